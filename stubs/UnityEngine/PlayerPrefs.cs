// Stand-in for the Unity engine's PlayerPrefs (plain replacement written for this project; not Unity's code).
// Keys live in memory and in "PlayerPrefs.json" under Application.persistentDataPath; every change is written at once.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void Save()
        {
            if (string.IsNullOrEmpty(Application.persistentDataPath)) return;
            var json = new JObject();
            foreach (var kv in values) json[kv.Key] = JToken.FromObject(kv.Value);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, json.ToString());
        }

        /// <summary>
        /// Every Set writes the whole file at once through Save, unlike Unity, which keeps changes
        /// in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }

        internal static void Reload()
        {
            values.Clear();
            if (string.IsNullOrEmpty(Application.persistentDataPath) || !File.Exists(FilePath)) return;
            foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
            {
                switch (p.Value.Type)
                {
                    case JTokenType.Integer: values[p.Name] = p.Value.Value<int>(); break;
                    case JTokenType.String: values[p.Name] = p.Value.Value<string>(); break;
                }
            }
        }
    }
}
