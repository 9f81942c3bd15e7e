// Stand-in for the Unity engine (UnityEngine): Resources. The project ships no assets, so a load gives a blank
// placeholder of the asked type named after the path (a prefab is a placeholder GameObject that answers
// GetComponent with a blank component); the same path and type give the same object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache() { cache.Clear(); }

        // Without a type the asset's kind is read from its folders ("Images"/"Textures" hold textures,
        // "Materials" materials); anything else loads as a prefab (a placeholder GameObject).
        public static Object Load(string path) { return Load(path, KindOf(path)); }

        static Type KindOf(string path)
        {
            if (path == null) return typeof(GameObject);
            foreach (string part in path.ToLowerInvariant().Split('/'))
            {
                if (part == "images" || part == "image" || part == "textures" || part == "texture") return typeof(Texture2D);
                if (part == "materials") return typeof(Material);
            }
            return typeof(GameObject);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = systemTypeInstance.FullName + "|" + path;
            Object found;
            if (cache.TryGetValue(key, out found) && Object.IsAlive(found)) return found;
            string name = path;
            int slash = name.LastIndexOf('/');
            if (slash >= 0) name = name.Substring(slash + 1);
            Object asset = Engine.Placeholder(systemTypeInstance, name, null);
            if ((object)asset != null) cache[key] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, KindOf(path)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { m_Asset = Load(path, type) };
            request.Complete();
            return request;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        // A folder's contents are not known: nothing is found.
        public static Object[] LoadAll(string path) { return new Object[0]; }
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return new Object[0]; }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        public static void UnloadAsset(Object assetToUnload)
        {
            if ((object)assetToUnload == null) return;
            foreach (var pair in new List<KeyValuePair<string, Object>>(cache))
                if ((object)pair.Value == assetToUnload) cache.Remove(pair.Key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }
}
