// Stand-in for Unity's engine (UnityEngine.PlayerPrefs), not the real engine.
// Preferences live in one JSON file in Application.persistentDataPath. They are loaded on first
// use (and again whenever that folder changes) and written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        /// <summary>Name of the preferences file inside Application.persistentDataPath.</summary>
        internal const string FileName = "PlayerPrefs.json";

        private sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly object s_Lock = new object();
        private static Store s_Store;
        private static string s_LoadedFrom;

        /// <summary>Full path of the preferences file for the current data folder.</summary>
        internal static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        private static Store Current()
        {
            string path = FilePath;
            if (s_Store != null && s_LoadedFrom == path) return s_Store;
            Store store = null;
            if (File.Exists(path))
            {
                try
                {
                    store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
                }
                catch (JsonException)
                {
                    store = null; // unreadable file: start empty, as after a fresh install
                }
                catch (IOException)
                {
                    store = null;
                }
            }
            store ??= new Store();
            store.ints ??= new Dictionary<string, int>();
            store.floats ??= new Dictionary<string, float>();
            store.strings ??= new Dictionary<string, string>();
            s_Store = store;
            s_LoadedFrom = path;
            return store;
        }

        private static void Write(Store store)
        {
            string path = s_LoadedFrom ?? FilePath;
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(store, Formatting.Indented));
            File.Move(temp, path, true);
        }

        private static void RemoveEverywhere(Store store, string key)
        {
            store.ints.Remove(key);
            store.floats.Remove(key);
            store.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (s_Lock)
            {
                Store store = Current();
                RemoveEverywhere(store, key);
                store.ints[key] = value;
                Write(store);
            }
        }

        public static void SetFloat(string key, float value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (s_Lock)
            {
                Store store = Current();
                RemoveEverywhere(store, key);
                store.floats[key] = value;
                Write(store);
            }
        }

        public static void SetString(string key, string value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (s_Lock)
            {
                Store store = Current();
                RemoveEverywhere(store, key);
                store.strings[key] = value ?? "";
                Write(store);
            }
        }

        /// <summary>The int stored under key; defaultValue when there is none (or it is not an int).</summary>
        public static int GetInt(string key, int defaultValue)
        {
            lock (s_Lock)
            {
                return key != null && Current().ints.TryGetValue(key, out int v) ? v : defaultValue;
            }
        }

        public static int GetInt(string key) => GetInt(key, 0);

        /// <summary>The float stored under key; defaultValue when there is none (or it is not a float).</summary>
        public static float GetFloat(string key, float defaultValue)
        {
            lock (s_Lock)
            {
                return key != null && Current().floats.TryGetValue(key, out float v) ? v : defaultValue;
            }
        }

        public static float GetFloat(string key) => GetFloat(key, 0f);

        /// <summary>Writes all preferences to disk (they are also written on every change).</summary>
        public static void Save()
        {
            lock (s_Lock)
            {
                Write(Current());
            }
        }
    }
}
