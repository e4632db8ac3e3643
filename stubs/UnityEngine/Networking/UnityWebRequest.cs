// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through System.Net.Http, finished on the player loop (PlayerLoop.Post).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        private static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> m_ResponseHeaders;
        private CancellationTokenSource m_Cancel;
        private UnityWebRequestAsyncOperation m_Operation;

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool chunkedTransfer { get; set; }
        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public ulong downloadedBytes { get; private set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
        public static UnityWebRequest Head(string uri) { return new UnityWebRequest(uri, kHttpVerbHEAD); }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? string.Empty)); }

        public static UnityWebRequest Post(string uri, string postData)
        {
            UploadHandler upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? string.Empty)));
            upload.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public void SetRequestHeader(string name, string value) { m_RequestHeaders[name] = value; }

        public Dictionary<string, string> GetResponseHeaders() { return m_ResponseHeaders; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its fields cannot be altered");
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Cancel = new CancellationTokenSource();
            if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                PlayerLoop.Post(() => Finish(0, null, null, "Cannot resolve destination host"));
                return m_Operation;
            }
            Task.Run(SendAsync);
            return m_Operation;
        }

        private async Task SendAsync()
        {
            try
            {
                using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url))
                {
                    if (uploadHandler != null && uploadHandler.data != null)
                    {
                        message.Content = new ByteArrayContent(uploadHandler.data);
                        if (uploadHandler.contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    foreach (KeyValuePair<string, string> header in m_RequestHeaders)
                    {
                        if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            if (message.Content == null) continue;
                            message.Content.Headers.Remove(header.Key);
                            message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                        else
                        {
                            message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = await s_Client.SendAsync(message, m_Cancel.Token))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers) headers[h.Key] = string.Join(", ", h.Value);
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                        int code = (int)response.StatusCode;
                        string httpError = code >= 400 ? "HTTP/1.1 " + code + " " + response.ReasonPhrase : null;
                        PlayerLoop.Post(() => Finish(code, body, headers, httpError));
                    }
                }
            }
            catch (Exception e)
            {
                string message = e is OperationCanceledException ? (m_Cancel.IsCancellationRequested && timeout > 0 ? "Request timeout" : "Request aborted") : e.Message;
                PlayerLoop.Post(() => Finish(0, null, null, message));
            }
        }

        private void Finish(long code, byte[] body, Dictionary<string, string> headers, string failure)
        {
            if (isDone) return;
            responseCode = code;
            m_ResponseHeaders = headers;
            isNetworkError = code == 0;
            error = failure;
            if (body != null)
            {
                downloadedBytes = (ulong)body.Length;
                if (downloadHandler != null)
                {
                    downloadHandler.m_Data = body;
                    downloadHandler.isDone = true;
                }
            }
            isDone = true;
            m_Operation.Complete();
        }

        public void Abort()
        {
            if (m_Cancel != null && !isDone) m_Cancel.Cancel();
        }

        public void Dispose()
        {
            Abort();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
        }
    }
}
