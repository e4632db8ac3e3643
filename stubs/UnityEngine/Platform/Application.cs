// Stand-in for UnityEngine.Application: an Android player with its data folders on this machine.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        private static string s_PersistentDataPath;
        private static SystemLanguage? s_SystemLanguage;

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.example.tankstars";
        public static string productName { get; set; } = "Tank Stars";
        public static string companyName { get; set; } = "Example";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; private set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string dataPath { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), companyName, productName);
                    }
                    Directory.CreateDirectory(path);
                    s_PersistentDataPath = path;
                }
                return s_PersistentDataPath;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                if (s_SystemLanguage == null)
                {
                    CultureInfo culture = CultureInfo.CurrentUICulture;
                    while (!culture.IsNeutralCulture && culture.Parent != CultureInfo.InvariantCulture && culture != CultureInfo.InvariantCulture) culture = culture.Parent;
                    SystemLanguage language;
                    if (culture.Name.StartsWith("zh")) language = culture.Name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    else if (!Enum.TryParse(culture.EnglishName, out language)) language = SystemLanguage.English;
                    s_SystemLanguage = language;
                }
                return s_SystemLanguage.Value;
            }
        }

        public static void SetInternetReachability(NetworkReachability reachability) { internetReachability = reachability; }

        public static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            s_PersistentDataPath = path;
            PlayerPrefs.Reload();
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit()
        {
            if (quitting != null) quitting();
            PlayerPrefs.Save();
            PlayerLoop.Quit();
        }

        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            if (delegateMethod == null) return false;
            PlayerLoop.Post(() => delegateMethod(string.Empty, false, "Advertising identifier is not available on this device"));
            return true;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }
    }
}
