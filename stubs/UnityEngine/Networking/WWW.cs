// Stand-in for UnityEngine.WWW: a GET or POST over UnityWebRequest that a coroutine can yield on.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest m_Request;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST,
                new DownloadHandlerBuffer(), postData == null ? null : new UploadHandlerRaw(postData));
            if (postData != null) m_Request.uploadHandler.contentType = "application/x-www-form-urlencoded";
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers) m_Request.SetRequestHeader(header.Key, header.Value);
            }
            m_Request.SendWebRequest();
        }

        public string url { get { return m_Request.url; } }
        public bool isDone { get { return m_Request.isDone; } }
        public override bool keepWaiting { get { return !m_Request.isDone; } }
        public float progress { get { return m_Request.downloadProgress; } }
        public string error { get { return m_Request.isDone ? m_Request.error : null; } }
        public byte[] bytes { get { return m_Request.isDone && m_Request.downloadHandler.data != null ? m_Request.downloadHandler.data : new byte[0]; } }
        public string text { get { return m_Request.isDone ? m_Request.downloadHandler.text ?? string.Empty : string.Empty; } }

        public void Dispose() { m_Request.Dispose(); }
    }
}
