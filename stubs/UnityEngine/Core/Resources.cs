// Stand-in for Unity's Resources: registered prefabs first, then blank assets named after the
// placeholder files of the Resources folder whose path without extension matches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static string s_Root;

        internal static void Reset()
        {
            s_Prefabs.Clear();
            s_Loaded.Clear();
        }

        internal static string Normal(string path) { return path.Replace('\\', '/').Trim('/'); }

        // "Resources" beside the running program, else src/Resources found upward from it.
        static string Root
        {
            get
            {
                if (s_Root != null) return s_Root;
                string beside = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(beside)) return s_Root = beside;
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources"))) return s_Root = Path.Combine(d.FullName, "src", "Resources");
                return s_Root = beside;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        static Object Load(string path, Type type)
        {
            path = Normal(path);
            // If the asked type is a component, a registered prefab gives null here, while Unity
            // returns that component from the prefab's root.
            if (s_Prefabs.TryGetValue(path, out GameObject prefab)) return type.IsInstanceOfType(prefab) ? prefab : null;
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path) || file.EndsWith(".meta")) continue;
                Object asset = Asset(path, Path.GetExtension(file), type);
                if (asset != null) return asset;
            }
            return null;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)).ToArray(); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        // Everything under the folder, subfolders too, in path order.
        static List<Object> LoadAll(string folder, Type type)
        {
            folder = Normal(folder);
            string prefix = folder.Length == 0 ? "" : folder + "/";
            SortedDictionary<string, Object> found = new SortedDictionary<string, Object>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, GameObject> p in s_Prefabs)
                if (p.Key.StartsWith(prefix) && type.IsInstanceOfType(p.Value)) found[p.Key] = p.Value;
            string dir = Path.Combine(Root, folder);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    if (file.EndsWith(".meta")) continue;
                    string rel = Normal(Path.GetRelativePath(Root, file));
                    string path = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                    Object asset = found.ContainsKey(path) ? null : Asset(path, Path.GetExtension(file), type);
                    if (asset != null) found[path] = asset;
                }
            return found.Values.ToList();
        }

        // One blank asset per path and type: the asked type, or the type the file extension implies
        // when that one fits the request.
        static Object Asset(string path, string extension, Type type)
        {
            string typeName;
            switch (extension.ToLowerInvariant())
            {
                case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": typeName = "AudioClip"; break;
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".tif": case ".tiff": case ".exr": typeName = "Texture2D"; break;
                case ".mat": typeName = "Material"; break;
                // A .prefab file that was not registered loads as nothing here, whereas Unity
                // would load the prefab stored in it.
                case ".prefab": return null;
                default: typeName = null; break;
            }
            Type implied = typeName == null ? null : typeof(Object).Assembly.GetType("UnityEngine." + typeName);
            Type make = implied != null && type.IsAssignableFrom(implied) ? implied : type;
            if (make.IsAbstract || make == typeof(GameObject) || typeof(Component).IsAssignableFrom(make)) return null;
            if (implied != null && !make.IsAssignableFrom(implied) && !implied.IsAssignableFrom(make)) return null;
            string key = path + "|" + make.FullName;
            if (!s_Loaded.TryGetValue(key, out Object asset))
            {
                // The asset is a blank instance that holds only its name, while Unity loads the
                // file's contents into it.
                asset = (Object)Activator.CreateInstance(make, true);
                asset.m_Name = Path.GetFileName(path);
                s_Loaded[key] = asset;
            }
            return asset;
        }
    }
}
