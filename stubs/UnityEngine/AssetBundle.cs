// Stand-in for the Unity engine: AssetBundle (a bundle's bytes are UTF-8 text, one asset name a line; assets are blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly string[] assetNames;

        AssetBundle(string[] assetNames)
        {
            this.assetNames = assetNames;
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            List<string> names = new List<string>();
            foreach (string line in Encoding.UTF8.GetString(binary).Split('\n'))
            {
                if (line.Trim().Length > 0)
                {
                    names.Add(line.Trim());
                }
            }
            return new AssetBundleCreateRequest(names.Count == 0 ? null : new AssetBundle(names.ToArray()));
        }

        public string[] GetAllAssetNames()
        {
            return (string[])assetNames.Clone();
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (Array.IndexOf(assetNames, name) < 0)
            {
                return null;
            }
            T asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileNameWithoutExtension(name);
            return asset;
        }

        /// <summary>
        /// Does nothing, whereas Unity frees the bundle here and, when given true, also destroys
        /// the assets already loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle assetBundle)
        {
            this.assetBundle = assetBundle;
        }

        public AssetBundle assetBundle { get; private set; }
    }
}
