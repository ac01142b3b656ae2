// Stand-in for Unity's Resources, ResourceRequest and TextAsset. Load<T>(path) reads files under
// Resources.RootPath: "<path>.json" becomes a ScriptableObject of the asked type
// (CreateInstance, then JsonUtility.FromJsonOverwrite); any "<path>.<ext>" text file loads as a
// TextAsset. Objects built in code (prefabs) can be placed at a path with Resources.Add - the
// stand-in's way of putting an asset into a Resources folder. Missing gives null. LoadAsync<T>
// completes on the next frame, or at once when .asset is read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> s_Added = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        public static void Add(string path, Object asset) { s_Added[Norm(path)] = asset; }
        internal static void ClearCache() { s_Cache.Clear(); s_Added.Clear(); }
        static string Norm(string p) => p.Replace('\\', '/').Trim('/');

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            path = Norm(path);
            if (s_Added.TryGetValue(path, out var added) && added) return Pick(added, type);
            if (s_Cache.TryGetValue((path, type), out var c) && c) return c;
            var o = LoadFile(path, type);
            if (o != null) s_Cache[(path, type)] = o;
            return o;
        }
        static Object Pick(Object o, Type type)
        {
            if (type.IsInstanceOfType(o)) return o;
            var go = o as GameObject ?? (o as Component)?.gameObject;
            return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go != null && type == typeof(GameObject) ? go : null;
        }

        static Object LoadFile(string path, Type type)
        {
            var full = Path.Combine(RootPath, path.Replace('/', Path.DirectorySeparatorChar));
            var dir = Path.GetDirectoryName(full); var stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string json = full + ".json", file = File.Exists(json) ? json : null;
            if (file == null) foreach (var f in Directory.GetFiles(dir, stem + ".*")) if (!f.EndsWith(".meta")) { file = f; break; }
            if (file == null) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
            {
                if (!file.EndsWith(".json")) return null;
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so); so.name = stem; return so;
            }
            if (type == typeof(Object) || type == typeof(TextAsset)) return new TextAsset(File.ReadAllBytes(file)) { name = stem };
            // Components and GameObjects come only from Add here; Unity also loads prefab files
            // from a Resources folder.
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type.IsAbstract) return null;
            // Any other concrete type gives a new empty instance named after the file without
            // reading its contents, where Unity returns the imported asset.
            var asset = (Object)Activator.CreateInstance(type, true); asset.name = stem; return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_Asset = Load(path, type) }; r.Track(); return r;
        }
        /// <summary>
        /// Returns a tracked operation that frees nothing here, unlike Unity, which unloads assets
        /// nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Track(); return op; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { Complete(); return m_Asset; } }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public override string ToString() => text;
    }
}
