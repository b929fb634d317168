// Stand-in for UnityEngine.PlayerPrefs (Unity engine): typed values kept in prefs.json under
// Application.persistentDataPath, loaded on first use (again after the path changes) and written
// on Save, at the end of each frame when changed, and on quit.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string k_FileName = "prefs.json";

        private sealed class Entry
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        private static Dictionary<string, Entry> s_Values;
        private static string s_LoadedFrom;
        private static bool s_Dirty;

        private static Dictionary<string, Entry> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, k_FileName);
                if (s_Values == null || s_LoadedFrom != file)
                {
                    s_Values = new Dictionary<string, Entry>();
                    s_LoadedFrom = file;
                    s_Dirty = false;
                    if (File.Exists(file))
                    {
                        s_Values = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(file)) ?? s_Values;
                    }
                }
                return s_Values;
            }
        }

        private static void Set(string key, string type, string value)
        {
            Entry entry = new Entry();
            entry.Type = type;
            entry.Value = value;
            Values[key] = entry;
            s_Dirty = true;
        }

        private static string Get(string key, string type)
        {
            Entry entry;
            if (Values.TryGetValue(key, out entry) && entry.Type == type)
            {
                return entry.Value;
            }
            return null;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value = Get(key, "int");
            return value == null ? defaultValue : int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string value = Get(key, "float");
            return value == null ? defaultValue : float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value ?? string.Empty);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, "string") ?? defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            s_Dirty = true;
        }

        public static void Save()
        {
            s_Dirty = true;
            Flush();
        }

        /// <summary>Writes the values if they changed since the last write.</summary>
        internal static void Flush()
        {
            // StandInEngine.Step calls this every frame, so changed values reach the file within a
            // frame, unlike Unity, which by default writes only on Save and on quit.
            if (s_Values == null || !s_Dirty)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(s_LoadedFrom));
            File.WriteAllText(s_LoadedFrom, JsonSerializer.Serialize(s_Values));
            s_Dirty = false;
        }

        /// <summary>Drops the values held in memory; the next use reads the file again.</summary>
        internal static void Unload()
        {
            s_Values = null;
            s_LoadedFrom = null;
            s_Dirty = false;
        }
    }
}
