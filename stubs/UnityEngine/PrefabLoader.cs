// Stand-in for the Unity engine: builds a prefab template GameObject from its JSON data (Resources/<path>.json):
// object tree, components by class name, field values, {"ref"} to objects of the same prefab, {"asset"} loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        static Dictionary<string, Type> componentTypes;
        static int indexedAssemblies;

        // onCreated sees the template before its fields are set, so {"asset"} loads of itself find it in the cache.
        internal static GameObject Build(JsonElement data, string defaultName, Action<GameObject> onCreated)
        {
            List<KeyValuePair<object, JsonElement>> pending = new List<KeyValuePair<object, JsonElement>>();
            GameObject root = BuildObject(data, defaultName, null, pending);
            onCreated(root);
            foreach (KeyValuePair<object, JsonElement> item in pending)
            {
                SetMembers(item.Key, item.Value, root);
            }
            return root;
        }

        static GameObject BuildObject(JsonElement data, string defaultName, GameObject parent,
            List<KeyValuePair<object, JsonElement>> pending)
        {
            JsonElement v;
            GameObject go = new GameObject(data.TryGetProperty("name", out v) ? v.GetString() : defaultName, false);
            if (parent != null)
            {
                go.transform.parentTransform = parent.transform;
                parent.transform.children.Add(go.transform);
            }
            if (data.TryGetProperty("active", out v))
            {
                go.activeFlag = v.GetBoolean();
            }
            if (data.TryGetProperty("tag", out v))
            {
                go.tag = v.GetString();
            }
            if (data.TryGetProperty("components", out v))
            {
                foreach (JsonElement c in v.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = FindComponentType(typeName);
                    if (type == null)
                    {
                        Debug.LogError("Prefab " + go.name + ": unknown component type " + typeName);
                        continue;
                    }
                    pending.Add(new KeyValuePair<object, JsonElement>(go.AddComponentNoLifecycle(type), c));
                }
            }
            if (data.TryGetProperty("position", out v))
            {
                go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
            }
            if (data.TryGetProperty("rotation", out v))
            {
                go.transform.localRotation = (Quaternion)Convert(v, typeof(Quaternion), null);
            }
            if (data.TryGetProperty("scale", out v))
            {
                go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null);
            }
            if (data.TryGetProperty("children", out v))
            {
                foreach (JsonElement child in v.EnumerateArray())
                {
                    BuildObject(child, "GameObject", go, pending);
                }
            }
            return go;
        }

        static void SetMembers(object target, JsonElement data, GameObject root)
        {
            foreach (JsonProperty p in data.EnumerateObject())
            {
                if (p.Name != "type")
                {
                    // "field:NAME" sets a field whose name is a reserved key (a field called type).
                    SetMember(target, p.Name.StartsWith("field:", StringComparison.Ordinal) ? p.Name.Substring(6) : p.Name, p.Value, root);
                }
            }
        }

        // A serialized field (in base classes too), or a settable property of an engine type.
        static void SetMember(object target, string name, JsonElement value, GameObject root)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                {
                    if (!Cloner.IsSerializedField(f))
                    {
                        Debug.LogWarning("Prefab " + root.name + ": " + t.Name + "." + name + " is not a serialized field");
                        return;
                    }
                    f.SetValue(target, Convert(value, f.FieldType, root));
                    return;
                }
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite && t.Assembly == typeof(Object).Assembly)
                {
                    p.SetValue(target, Convert(value, p.PropertyType, root));
                    return;
                }
            }
            Debug.LogWarning("Prefab " + root.name + ": no field " + name + " on " + target.GetType().Name);
        }

        static object Convert(JsonElement v, Type t, GameObject root)
        {
            JsonElement inner;
            switch (v.ValueKind)
            {
                case JsonValueKind.Null:
                    return t.IsValueType ? Activator.CreateInstance(t) : null;
                case JsonValueKind.Object:
                    if (v.TryGetProperty("ref", out inner))
                    {
                        int index = v.TryGetProperty("index", out JsonElement i) ? i.GetInt32() : 0;
                        return ResolveRef(root, inner.GetString(), index, t);
                    }
                    if (v.TryGetProperty("asset", out inner))
                    {
                        bool typed = typeof(Object).IsAssignableFrom(t) && t != typeof(Object);
                        return Resources.Load(inner.GetString(), typed ? t : null);
                    }
                    object instance = Cloner.CreateInstance(t);
                    SetMembers(instance, v, root);
                    return instance;
                case JsonValueKind.Array:
                    return ConvertArray(v, t, root);
                case JsonValueKind.String:
                    if (t.IsEnum)
                    {
                        return Enum.Parse(t, v.GetString(), true);
                    }
                    if (t == typeof(char))
                    {
                        return v.GetString()[0];
                    }
                    return v.GetString();
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return v.GetBoolean();
                default:
                    long whole;
                    if (t.IsEnum)
                    {
                        return Enum.ToObject(t, v.GetInt64());
                    }
                    if (t == typeof(object))
                    {
                        return v.TryGetInt64(out whole) ? (object)whole : v.GetDouble();
                    }
                    return v.TryGetInt64(out whole) ? System.Convert.ChangeType(whole, t)
                        : System.Convert.ChangeType(v.GetDouble(), t);
            }
        }

        // Arrays and lists, or a value struct from its numbers (Vector2/3/4, Color with alpha 1, Rect...);
        // a Quaternion from Euler angles.
        static object ConvertArray(JsonElement v, Type t, GameObject root)
        {
            int n = v.GetArrayLength();
            if (t.IsArray)
            {
                Array array = Array.CreateInstance(t.GetElementType(), n);
                int i = 0;
                foreach (JsonElement item in v.EnumerateArray())
                {
                    array.SetValue(Convert(item, t.GetElementType(), root), i++);
                }
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement item in v.EnumerateArray())
                {
                    list.Add(Convert(item, t.GetGenericArguments()[0], root));
                }
                return list;
            }
            List<float> numbers = new List<float>();
            foreach (JsonElement item in v.EnumerateArray())
            {
                numbers.Add(item.GetSingle());
            }
            if (t == typeof(Quaternion))
            {
                return Quaternion.Euler(numbers[0], numbers[1], numbers[2]);
            }
            foreach (ConstructorInfo c in t.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length == n && Array.TrueForAll(ps, p => p.ParameterType == typeof(float)))
                {
                    object[] args = new object[n];
                    for (int i = 0; i < n; i++)
                    {
                        args[i] = numbers[i];
                    }
                    return c.Invoke(args);
                }
            }
            Debug.LogWarning("Prefab " + (root == null ? "" : root.name) + ": cannot read a " + t.Name + " from " + v.GetRawText());
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        // {"ref": "A/B", "index": n}: the object at that path from the prefab root, its Transform or its n-th
        // component of the field's type.
        static object ResolveRef(GameObject root, string path, int index, Type t)
        {
            Transform found = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (found == null)
            {
                Debug.LogError("Prefab " + root.name + ": no object at " + path);
                return null;
            }
            GameObject go = found.owner;
            if (t == typeof(GameObject) || t == typeof(Object) || t == typeof(object))
            {
                return go;
            }
            int n = 0;
            foreach (Component c in go.components)
            {
                if (t.IsInstanceOfType(c) && n++ == index)
                {
                    return c;
                }
            }
            Debug.LogError("Prefab " + root.name + ": no " + t.Name + " at " + path);
            return null;
        }

        // A component class by simple (or full) name in any loaded assembly that uses the engine; top-level first.
        static Type FindComponentType(string name)
        {
            Type found;
            if (componentTypes == null || indexedAssemblies != AppDomain.CurrentDomain.GetAssemblies().Length)
            {
                IndexTypes();
            }
            if (!componentTypes.TryGetValue(name, out found))
            {
                LoadReferencedAssemblies();
                IndexTypes();
                componentTypes.TryGetValue(name, out found);
            }
            return found;
        }

        static void IndexTypes()
        {
            Dictionary<string, Type> index = new Dictionary<string, Type>();
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly asm in assemblies)
            {
                if (!UsesEngine(asm))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t == null || t.IsAbstract || !typeof(Component).IsAssignableFrom(t))
                    {
                        continue;
                    }
                    Type existing;
                    if (!index.TryGetValue(t.Name, out existing) || (existing.IsNested && !t.IsNested))
                    {
                        index[t.Name] = t;
                    }
                    index[t.FullName] = t;
                }
            }
            componentTypes = index;
            indexedAssemblies = assemblies.Length;
        }

        static bool UsesEngine(Assembly asm)
        {
            if (asm == typeof(Object).Assembly)
            {
                return true;
            }
            foreach (AssemblyName n in asm.GetReferencedAssemblies())
            {
                if (n.Name == "UnityEngine")
                {
                    return true;
                }
            }
            return false;
        }

        static void LoadReferencedAssemblies()
        {
            HashSet<string> loaded = new HashSet<string>();
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                loaded.Add(asm.GetName().Name);
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (AssemblyName n in asm.GetReferencedAssemblies())
                {
                    if (loaded.Add(n.Name))
                    {
                        try
                        {
                            Assembly.Load(n);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
