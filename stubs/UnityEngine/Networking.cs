// Stand-in for Unity's web requests (UnityEngine.Networking): real HTTP through System.Net.Http; the operation is done when the response is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public string url;
        public string method;
        // Seconds; 0 waits forever.
        public int timeout;
        public DownloadHandler downloadHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }

        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandler() }; }

        /// <summary>
        /// Each call here starts a new request and replaces the stored operation, whereas Unity
        /// throws an InvalidOperationException when the same request is sent a second time.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            operation = new UnityWebRequestAsyncOperation(this);
            cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            CancellationToken token = cancel.Token;
            Task.Run(() => Run(token));
            return operation;
        }

        async Task Run(CancellationToken token)
        {
            try
            {
                using (var message = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    using (HttpResponseMessage response = await client.SendAsync(message, token))
                    {
                        byte[] data = await response.Content.ReadAsByteArrayAsync(token);
                        if (downloadHandler != null) downloadHandler.data = data;
                        responseCode = (long)response.StatusCode;
                        if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException) { isNetworkError = true; error = "Request timeout"; }
            catch (Exception e) { isNetworkError = true; error = e.Message; }
            operation.Done();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; private set; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        internal void Done() { Interlocked.MemoryBarrier(); isDone = true; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        // The downloaded image as a texture, or null when nothing was downloaded.
        public static Texture2D GetContent(UnityWebRequest www)
        {
            byte[] bytes = www.downloadHandler == null ? null : www.downloadHandler.data;
            if (www.isNetworkError || www.isHttpError || bytes == null) return null;
            var tex = new Texture2D(2, 2);
            tex.LoadImage(bytes);
            return tex;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() }; }
    }
}
