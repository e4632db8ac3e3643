// Stand-in for UnityEngine.SystemInfo: this machine seen as a phone; the unique id is made once and kept in persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string s_DeviceId;

        public static string deviceModel { get { return "Stand-in Phone"; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int processorFrequency { get { return 2000; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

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
