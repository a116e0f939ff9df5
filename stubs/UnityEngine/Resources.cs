// Stand-in for the Unity engine: Resources (prefab data -> template GameObjects, text files -> TextAsset,
// art and sound -> blank placeholders named after the path) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "Resources") : dir;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, null);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance == typeof(Object) ? null : systemTypeInstance;
            string key = path + "|" + (type == null ? "" : type.FullName);
            Object found;
            if (cache.TryGetValue(key, out found) && !Object.IsNull(found))
            {
                return found;
            }
            found = LoadUncached(path, type);
            if (found != null)
            {
                cache[key] = found;
            }
            return found;
        }

        static Object LoadUncached(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            bool wantsObject = type == null || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (wantsObject && File.Exists(file + ".json"))
            {
                GameObject template = LoadPrefab(path, file + ".json", type != null);
                if (template != null)
                {
                    return type == null || type == typeof(GameObject) ? template : template.GetComponent(type);
                }
            }
            if (type == null || type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".txt", ".bytes", ".json" })
                {
                    if (File.Exists(file + ext))
                    {
                        TextAsset asset = new TextAsset(File.ReadAllBytes(file + ext));
                        asset.name = Path.GetFileName(path);
                        return asset;
                    }
                }
                return null;
            }
            if (wantsObject)
            {
                return null;
            }
            // Any other type gets a blank object named after the file, even when nothing exists at
            // that path; Unity's Resources.Load returns null when it finds no asset.
            return Placeholder(type, Path.GetFileName(path));
        }

        // A prefab template (cached per path); untyped loads take only JSON with a prefab shape.
        static GameObject LoadPrefab(string path, string file, bool typed)
        {
            string key = path + "|prefab";
            Object cached;
            if (cache.TryGetValue(key, out cached) && !Object.IsNull(cached))
            {
                return (GameObject)cached;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions
            {
                CommentHandling = JsonCommentHandling.Skip,
                AllowTrailingCommas = true
            }))
            {
                JsonElement root = doc.RootElement;
                if (root.ValueKind != JsonValueKind.Object
                    || (!typed && !root.TryGetProperty("components", out _) && !root.TryGetProperty("children", out _)))
                {
                    return null;
                }
                return PrefabLoader.Build(root, Path.GetFileName(path), template => cache[key] = template);
            }
        }

        // A blank object of that type (a concrete subclass for an abstract one), named as given.
        internal static Object Placeholder(Type type, string name)
        {
            Type concrete = type;
            if (concrete.IsAbstract)
            {
                foreach (Type t in type.Assembly.GetTypes())
                {
                    if (!t.IsAbstract && type.IsAssignableFrom(t))
                    {
                        concrete = t;
                        break;
                    }
                }
            }
            Object o = (Object)Activator.CreateInstance(concrete, true);
            o.name = name;
            return o;
        }

        /// <summary>
        /// Gives a blank placeholder named after the path for any type and path, while Unity's
        /// version only finds its own built-in assets.
        /// </summary>
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            return (T)Placeholder(typeof(T), path);
        }

        /// <summary>
        /// Frees nothing and only returns a new AsyncOperation; Unity's version unloads the assets
        /// that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        internal static void ClearCache()
        {
            foreach (Object o in cache.Values)
            {
                if (o is GameObject go)
                {
                    List<GameObject> tree = new List<GameObject>();
                    EngineLoop.CollectTree(go, tree);
                    foreach (GameObject g in tree)
                    {
                        g.destroyed = true;
                        foreach (Component c in g.components)
                        {
                            c.destroyed = true;
                        }
                    }
                }
                o.destroyed = true;
            }
            cache.Clear();
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        TextAsset()
            : this(new byte[0])
        {
        }

        internal TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(StripBom(data)); }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        static byte[] StripBom(byte[] b)
        {
            if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
            {
                byte[] rest = new byte[b.Length - 3];
                Array.Copy(b, 3, rest, 0, rest.Length);
                return rest;
            }
            return b;
        }
    }
}
