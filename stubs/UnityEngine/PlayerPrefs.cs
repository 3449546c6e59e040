// Stand-in for the Unity engine's PlayerPrefs: kept in a JSON file (PLAYERPREFS_PATH, default ./playerprefs.json), written on each change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string path;

        static PlayerPrefs() { Reload(); }

        /// <summary>
        /// Unity's PlayerPrefs has no Reload; here it rereads PLAYERPREFS_PATH and the file, so a
        /// new path takes effect only after this call.
        /// </summary>
        public static void Reload()
        {
            path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            if (string.IsNullOrEmpty(path)) path = "playerprefs.json";
            store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
        }

        public static void Save() => File.WriteAllText(path, JsonSerializer.Serialize(store));

        static void Remove(string key) { store.ints.Remove(key); store.strings.Remove(key); }

        public static void SetInt(string key, int value) { Remove(key); store.ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); store.strings[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => store.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => store.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => store.ints.ContainsKey(key) || store.strings.ContainsKey(key);
        public static void DeleteKey(string key) { Remove(key); Save(); }
    }
}
