// Stand-in for UnityEngine.Networking.DownloadHandler: keeps the received body.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data { get { return m_Data; } }
        public string text { get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); } }
        public bool isDone { get; internal set; }

        public void Dispose() { }
    }
}
