// Stands in for UnityEngine.Networking.UnityWebRequest/DownloadHandler: real HTTP through HttpClient.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes;

        public byte[] data { get { return bytes; } }
        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        // Checked once a frame by the engine loop; done when the HTTP exchange has ended.
        internal override void Tick()
        {
            progress = webRequest.downloadProgress;
            if (webRequest.isDone) Complete();
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        private Task task;
        private UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        // Game time runs in fixed frames, so the first frame that asks waits for the HTTP exchange to end.
        public bool isDone
        {
            get
            {
                if (task == null) return false;
                task.Wait();
                return true;
            }
        }
        /// <summary>
        /// downloadProgress is only ever 0 or 1 here, unlike Unity, which reports partial progress
        /// while the body arrives.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the same operation here, unlike Unity, which throws
            // InvalidOperationException once a request has been sent.
            if (task == null)
            {
                task = Run();
                operation = new UnityWebRequestAsyncOperation { webRequest = this };
                EngineLoop.operations.Add(operation);
            }
            return operation;
        }

        public AsyncOperation Send() { return SendWebRequest(); }

        private async Task Run()
        {
            try
            {
                // A client per request, so the proxy and certificate trust settings in force at the time are used.
                using (var client = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = Trusted }))
                using (var request = new HttpRequestMessage(new HttpMethod(method), url))
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (downloadHandler != null)
                    {
                        downloadHandler.bytes = body;
                        downloadHandler.isDone = true;
                    }
                    responseCode = (long)response.StatusCode;
                    if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        // The process's certificate trust, as WebRequest keeps it: the system's checks, else ServicePointManager's callback.
        private static bool Trusted(HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors errors)
        {
            var callback = ServicePointManager.ServerCertificateValidationCallback;
            return errors == SslPolicyErrors.None || callback != null && callback(request, certificate, chain, errors);
        }

        /// <summary>
        /// Dispose does nothing here, unlike Unity's, which aborts a request still running and
        /// releases it and its handlers.
        /// </summary>
        public void Dispose() { }
    }
}
