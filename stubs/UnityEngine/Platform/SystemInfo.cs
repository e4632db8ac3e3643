// Stand-in for UnityEngine.SystemInfo: this machine seen as a phone; the unique id is made once and kept in persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string s_DeviceId;

        public static string deviceModel { get { return "Stand-in Phone"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return "Android OS (" + Environment.OSVersion.VersionString + ")"; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int processorFrequency { get { return 2000; } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
        public static string graphicsDeviceVendor { get { return "Stand-in"; } }
        public static int graphicsShaderLevel { get { return 35; } }
        public static bool supportsVibration { get { return true; } }

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId == null)
                {
                    string path = Path.Combine(Application.persistentDataPath, "device_id");
                    s_DeviceId = File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
                    if (s_DeviceId.Length == 0)
                    {
                        s_DeviceId = Guid.NewGuid().ToString("N");
                        File.WriteAllText(path, s_DeviceId);
                    }
                }
                return s_DeviceId;
            }
        }
    }
}
