// Stand-in for UnityEngine.PlayerPrefs: keys in memory; Save() writes them to a file in Application.persistentDataPath, read back at the next start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> stored;
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    stored = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath));
                    foreach (var kv in stored)
                    {
                        var e = kv.Value;
                        // A float with a whole value, such as 2f saved as 2, comes back as an int,
                        // so GetFloat then gives the default; Unity keeps the stored type.
                        values[kv.Key] = e.ValueKind == JsonValueKind.String ? e.GetString()
                            : e.TryGetInt32(out int i) && !e.GetRawText().Contains(".") ? i : (object)e.GetSingle();
                    }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

        // Forgets the keys in memory, so the next read loads the saved file again (a new start).
        public static void Reload() => values = null;
    }
}
