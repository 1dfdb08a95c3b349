// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in memory, read lazily from a
// JSON file at PlayerPrefs.path and written to it on Save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static string path = Environment.GetEnvironmentVariable("KM_PREFS") ?? "player.prefs";

        internal sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store s_Store;

        static Store store
        {
            get
            {
                if (s_Store == null)
                    s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                return s_Store;
            }
        }

        internal static void Reset() { s_Store = null; }

        public static void SetInt(string key, int value) { DeleteKey(key); store.ints[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); store.strings[key] = value; }

        public static int GetInt(string key, int defaultValue = 0) { return store.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return store.strings.TryGetValue(key, out string v) ? v : defaultValue; }

        public static bool HasKey(string key) { return store.ints.ContainsKey(key) || store.strings.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            store.ints.Remove(key);
            store.strings.Remove(key);
        }

        public static void DeleteAll() { s_Store = new Store(); }

        public static void Save() { File.WriteAllText(path, JsonSerializer.Serialize(store)); }
    }
}
