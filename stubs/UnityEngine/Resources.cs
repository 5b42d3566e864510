// Stand-in for the Unity engine (UnityEngine): Resources, loading data files from the project's Resources/ folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset() : this(new byte[0]) { }

        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public byte[] bytes { get { return m_bytes; } }

        public string text { get { return Encoding.UTF8.GetString(m_bytes); } }

        public override string ToString() { return text; }
    }

    /// <summary>
    /// Loads what lies under the Resources folder (by default the nearest "Resources" folder above the
    /// working directory or the program), by path without extension. A path with no file gives a blank
    /// placeholder for a prefab, a component or art, and null for a TextAsset.
    /// </summary>
    public static class Resources
    {
        static string s_root;
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static string root
        {
            get { return s_root ?? (s_root = findRoot(Directory.GetCurrentDirectory()) ?? findRoot(AppContext.BaseDirectory)); }
            set { s_root = value; s_loaded.Clear(); }
        }

        static string findRoot(string from)
        {
            for (DirectoryInfo d = new DirectoryInfo(from); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "Resources");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        internal static void reset() { s_loaded.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path;
            if (s_loaded.TryGetValue(key, out Object cached) && !Object.isNull(cached)) return cached;
            Object loaded = load(path, systemTypeInstance);
            if (loaded != null) s_loaded[key] = loaded;
            return loaded;
        }

        static Object load(string path, Type type)
        {
            string file = findFile(path);
            string name = Path.GetFileName(path);
            // Any file found, whatever its kind, loads as a TextAsset of its bytes when Object is
            // asked for, where Unity gives an asset of the file's own type, such as a Texture2D
            // for an image.
            if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (type == typeof(TextAsset)) return null;
            // Unity returns null for a path with no asset of the type asked for, while here a
            // prefab, component or other asset gives a blank placeholder.
            if (type == typeof(Object) || type == typeof(GameObject)) return GameObject.placeholderAsset(name);
            if (typeof(Component).IsAssignableFrom(type))
                return Placeholders.canMake(type) ? GameObject.placeholderAsset(name).GetComponent(type) : null;
            if (type.IsAbstract) return null;
            var blank = (Object)Cloner.createLike(type);
            blank.name = name;
            return blank;
        }

        static string findFile(string path)
        {
            if (root == null) return null;
            string full = Path.Combine(root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string baseName = Path.GetFileName(full);
            foreach (string f in Directory.GetFiles(dir))
                if (Path.GetFileNameWithoutExtension(f) == baseName && !f.EndsWith(".meta")) return f;
            return null;
        }
    }
}
