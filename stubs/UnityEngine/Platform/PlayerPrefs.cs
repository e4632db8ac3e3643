// Stand-in for UnityEngine.PlayerPrefs: int/float/string values kept in Application.persistentDataPath/playerprefs.json, written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly object s_Lock = new object();
        private static Store s_Store;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Store Data
        {
            get
            {
                if (s_Store == null)
                {
                    string path = FilePath;
                    try
                    {
                        s_Store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : null;
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
                    }
                    s_Store = s_Store ?? new Store();
                }
                return s_Store;
            }
        }

        internal static void Reload()
        {
            lock (s_Lock)
            {
                s_Store = null;
            }
        }

        private static void Set<T>(string key, T value, Dictionary<string, T> target)
        {
            lock (s_Lock)
            {
                DeleteFrom(key);
                target[key] = value;
                Write();
            }
        }

        private static void DeleteFrom(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        private static void Write()
        {
            string path = FilePath;
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(Data, Formatting.Indented));
            File.Move(temp, path, true);
        }

        public static void SetInt(string key, int value) { Set(key, value, Data.ints); }
        public static void SetFloat(string key, float value) { Set(key, value, Data.floats); }
        public static void SetString(string key, string value) { Set(key, value ?? string.Empty, Data.strings); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (s_Lock)
            {
                int value;
                return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            lock (s_Lock)
            {
                float value;
                return Data.floats.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (s_Lock)
            {
                string value;
                return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (s_Lock)
            {
                return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock)
            {
                DeleteFrom(key);
                Write();
            }
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                s_Store = new Store();
                Write();
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                Write();
            }
        }
    }
}
