// Stand-in for UnityEngine.Resources, TextAsset and the data folder: a text asset loads from src/Data by its key; other assets are blank placeholders.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text => content;
        public override string ToString() => content;
    }

    public static class DataFolder
    {
        // src/Data, copied beside the assemblies by the build; else found by walking up to the checkout.
        public static string Path
        {
            get
            {
                string here = System.IO.Path.Combine(AppContext.BaseDirectory, "Data");
                if (Directory.Exists(here)) return here;
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                {
                    string p = System.IO.Path.Combine(d.FullName, "src", "Data");
                    if (Directory.Exists(p)) return p;
                }
                return here;
            }
        }

        public static string FindFile(string key)
        {
            string root = Path;
            if (!Directory.Exists(root)) return null;
            foreach (var ext in new[] { "", ".txt", ".tsv", ".json", ".csv", ".bytes" })
            {
                string p = System.IO.Path.Combine(root, key + ext);
                if (File.Exists(p)) return p;
            }
            // Failing exact paths, any file with that name anywhere under the folder is taken;
            // Unity's Resources.Load needs the path relative to a Resources folder.
            string name = System.IO.Path.GetFileName(key);
            return Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories)
                .FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f) == name || System.IO.Path.GetFileName(f) == name);
        }

        // A text asset from the data folder, a blank placeholder for any other asset type, or null when unknown.
        public static Object Load(string key, Type type)
        {
            string file = FindFile(key);
            if (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object))
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = System.IO.Path.GetFileNameWithoutExtension(file) };
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null) return null;
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so, true);
                so.name = System.IO.Path.GetFileNameWithoutExtension(file);
                return so;
            }
            if (file == null) return null;
            // Each load builds a new inactive GameObject named by the key; Unity returns the same
            // prefab asset on every load.
            if (type == typeof(GameObject)) { var go = new GameObject(key); go.SetActive(false); return go; }
            if (typeof(Component).IsAssignableFrom(type)) { var go = new GameObject(key); go.SetActive(false); return go.AddComponent(type); }
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = key;
            return o;
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)DataFolder.Load(path, typeof(T));
    }
}
