// Stand-in for Unity's PlayerPrefs: int/float/string keys kept in
// "<Application.persistentDataPath>/PlayerPrefs.json", loaded lazily (again when the folder
// changes) and written on every set, delete and Save, so values survive a restart. A null key is
// the empty one, as in Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_File;

        static Dictionary<string, object> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values != null && file == s_File) return s_Values;
                s_File = file; s_Values = new Dictionary<string, object>();
                if (File.Exists(file) && EngineJson.Parse(File.ReadAllText(file)) is Dictionary<string, object> root)
                    foreach (var kv in root)
                    {
                        if (!(kv.Value is Dictionary<string, object> e) || !e.TryGetValue("type", out var t) || !e.TryGetValue("value", out var v)) continue;
                        string text = v?.ToString() ?? "";
                        s_Values[kv.Key] = (string)t == "int" ? int.Parse(text, CultureInfo.InvariantCulture)
                            : (string)t == "float" ? (object)float.Parse(text, CultureInfo.InvariantCulture) : text;
                    }
                return s_Values;
            }
        }
        internal static void ClearCache() { s_Values = null; s_File = null; }

        public static void Save()
        {
            var root = new Dictionary<string, object>();
            foreach (var kv in Values)
                root[kv.Key] = new Dictionary<string, object>
                {
                    ["type"] = kv.Value is int ? "int" : kv.Value is float ? "float" : "string",
                    ["value"] = kv.Value is string s ? (object)s : new EngineJson.Num(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))
                };
            var sb = new StringBuilder(); EngineJson.Write(sb, root, true, 0);
            File.WriteAllText(s_File, sb.ToString());
        }

        /// <summary>
        /// Every set writes the whole file here. Unity keeps changes in memory until Save or
        /// application quit.
        /// </summary>
        static void Set(string key, object value) { Values[key ?? ""] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key ?? "", out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
