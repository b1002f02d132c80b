// Stand-in for the Unity engine: PlayerPrefs kept in memory. Save writes them to the JSON file named
// by the environment variable PLAYERPREFS_PATH when it is set; they are read back from it at first
// use. Ints, floats and strings are kept apart, as in Unity. Leaves out the registry / plist stores.
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly string[] Kinds = { "ints", "floats", "strings" };
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, object>();
                    string path = System.Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                    if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    {
                        JsonObject root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
                        foreach (string kind in Kinds)
                        {
                            if (root?[kind] is JsonObject section)
                            {
                                foreach (KeyValuePair<string, JsonNode> pair in section)
                                {
                                    prefs[pair.Key] = kind == "ints" ? pair.Value.GetValue<int>()
                                        : kind == "floats" ? pair.Value.GetValue<float>()
                                        : pair.Value.GetValue<string>();
                                }
                            }
                        }
                    }
                }
                return prefs;
            }
        }

        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static void DeleteAll() => Prefs.Clear();

        /// <summary>
        /// Nothing reaches the file unless Save is called. Unity, by contrast, also writes
        /// PlayerPrefs to disk when the application quits.
        /// </summary>
        public static void Save()
        {
            string path = System.Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            JsonObject root = new JsonObject();
            foreach (string kind in Kinds)
            {
                root[kind] = new JsonObject();
            }
            foreach (KeyValuePair<string, object> pair in Prefs)
            {
                if (pair.Value is int i)
                {
                    root["ints"][pair.Key] = i;
                }
                else if (pair.Value is float f)
                {
                    root["floats"][pair.Key] = f;
                }
                else
                {
                    root["strings"][pair.Key] = (string)pair.Value;
                }
            }
            File.WriteAllText(path, root.ToJsonString(new System.Text.Json.JsonSerializerOptions
            {
                WriteIndented = true,
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            }));
        }
    }
}
