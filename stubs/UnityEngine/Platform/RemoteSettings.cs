// Stand-in for UnityEngine.RemoteSettings: no remote server; answers from its own kept values (set by the stand-in's Set) or the caller's default, and reports them loaded (from cache) once someone listens.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static UpdatedEventHandler s_Updated;
        private static bool s_LoadScheduled;

        public static event UpdatedEventHandler Updated
        {
            add
            {
                s_Updated += value;
                if (s_LoadScheduled) return;
                s_LoadScheduled = true;
                PlayerLoop.Post(ForceUpdate);
            }
            remove { s_Updated -= value; }
        }

        public static event Action BeforeFetchFromServer;
        public static event Action<bool, bool, int> Completed;

        public static void Set(string key, object value) { s_Values[key] = value; }

        public static void ForceUpdate()
        {
            if (BeforeFetchFromServer != null) BeforeFetchFromServer();
            if (s_Updated != null) s_Updated();
            if (Completed != null) Completed(false, false, 0);
        }

        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }

        private static T Get<T>(string key, T defaultValue)
        {
            object value;
            if (key == null || !s_Values.TryGetValue(key, out value) || value == null) return defaultValue;
            try
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static bool GetBool(string key, bool defaultValue = false) { return Get(key, defaultValue); }
    }
}
