// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject (Unity engine): text assets
// read from data/Resources beside the program; prefabs made as content whose root carries the
// game script named like the asset; other assets (art, sound, fonts) are blank placeholders, and a
// folder of sprites is one blank sprite for each placeholder file in it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "data", "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.FullName + "|" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached)
            {
                return cached;
            }
            string file = Path.Combine(Folder, path.Replace('/', Path.DirectorySeparatorChar) + ".txt");
            Object asset = LoadAsset(Path.GetFileName(path), systemTypeInstance, File.Exists(file) ? file : null);
            if (!ReferenceEquals(asset, null))
            {
                s_Cache[key] = asset;
            }
            return asset;
        }

        /// <summary>
        /// An asset by name and type, shared with asset bundles: a TextAsset from its file (null
        /// without one), a prefab for GameObject or a component type, a blank placeholder of other
        /// asset types; untyped, a text file, else a prefab of a game script of that name, else null.
        /// </summary>
        internal static Object LoadAsset(string name, Type type, string textFile)
        {
            if (textFile != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                return TextAsset.FromFile(name, textFile);
            }
            if (type == typeof(TextAsset))
            {
                return null;
            }
            if (type == typeof(Object))
            {
                return Content.FindGameComponentType(name) == null ? null : Content.MakePrefab(name);
            }
            if (type == typeof(GameObject))
            {
                return Content.MakePrefab(name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return Content.MakePrefab(name).GetComponent(type);
            }
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            Object placeholder = (Object)Activator.CreateInstance(type);
            placeholder.name = name;
            return placeholder;
        }

        /// <summary>
        /// A folder of sprites: a blank Sprite named for each placeholder file "<name>.png" in
        /// data/Resources/<path>/, in name order; other asset types, or no such folder, give none.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Folder, path.Replace('/', Path.DirectorySeparatorChar));
            if (typeof(T) != typeof(Sprite) || !Directory.Exists(folder))
            {
                return new T[0];
            }
            List<string> files = new List<string>(Directory.GetFiles(folder, "*.png"));
            files.Sort(StringComparer.Ordinal);
            T[] sprites = new T[files.Count];
            for (int i = 0; i < files.Count; i++)
            {
                Sprite sprite = new Sprite();
                sprite.name = Path.GetFileNameWithoutExtension(files[i]);
                sprites[i] = (T)(Object)sprite;
            }
            return sprites;
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }
    }

    public class TextAsset : Object
    {
        private byte[] m_Bytes = new byte[0];
        private string m_Text = string.Empty;

        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            m_Text = text ?? string.Empty;
            m_Bytes = Encoding.UTF8.GetBytes(m_Text);
        }

        public string text
        {
            get { return m_Text; }
        }

        internal static TextAsset FromFile(string name, string file)
        {
            TextAsset asset = new TextAsset();
            asset.m_Bytes = File.ReadAllBytes(file);
            asset.m_Text = new UTF8Encoding(false).GetString(asset.m_Bytes).TrimStart('\uFEFF');
            asset.name = name;
            return asset;
        }

        public override string ToString()
        {
            return m_Text;
        }
    }

    public class ScriptableObject : Object
    {
    }
}
