// Stand-in for Unity's UnityEngine.PlayerPrefs: typed values in memory, kept in <PLAYER_DATA_DIR>/playerprefs.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static partial class PlayerPrefs
    {
        // key -> (type "int" | "float" | "string", value as text)
        static Dictionary<string, (string type, string value)> s_Values;

        static string FilePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "save");
                return Path.Combine(dir, "playerprefs.json");
            }
        }

        static Dictionary<string, (string type, string value)> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, (string, string)>();
                if (File.Exists(FilePath))
                {
                    using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath));
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        s_Values[p.Name] = (p.Value.GetProperty("type").GetString(), p.Value.GetProperty("value").GetString());
                }
                return s_Values;
            }
        }

        static string Get(string key, string type) => Values.TryGetValue(key, out var v) && v.type == type ? v.value : null;

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Get(key, "int") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) =>
            Get(key, "float") is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, "string") ?? defaultValue;

        public static void SetInt(string key, int value) => Values[key] = ("int", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Values[key] = ("float", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Values[key] = ("string", value ?? "");

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            if (s_Values == null) return;
            var data = new SortedDictionary<string, Dictionary<string, string>>(StringComparer.Ordinal);
            foreach (var kv in s_Values)
                data[kv.Key] = new Dictionary<string, string> { ["type"] = kv.Value.type, ["value"] = kv.Value.value };
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(data, new JsonSerializerOptions
            { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }
}
