// Stand-in for Unity's UnityWebRequest: a real HTTP GET on a worker task. Every outside host is pointed at the local
// web stand-in (stubs/WebStandIn): http(s)://HOST/PATH is fetched as {WebStandIn}/HOST/PATH, so no run reaches outside.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        /// <summary>Where outside hosts are served from; the environment variable SOLNETIA_WEB overrides it.</summary>
        public static string WebStandIn = Environment.GetEnvironmentVariable("SOLNETIA_WEB") ?? "http://127.0.0.1:8089";
        /// <summary>
        /// Requests here give up after ten seconds and end as ConnectionError; Unity's
        /// UnityWebRequest has no timeout unless its timeout property is set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; protected set; } = new DownloadHandler();

        protected UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        internal static string Local(string uri)
        {
            var u = new Uri(uri);
            return WebStandIn.TrimEnd('/') + "/" + u.Host + u.PathAndQuery;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage response = await client.GetAsync(Local(url));
                    responseCode = (long)response.StatusCode;
                    byte[] data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) { result = Result.ProtocolError; error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}"; }
                    else if (!downloadHandler.Receive(data)) { result = Result.DataProcessingError; error = "Failed to decode the downloaded data"; }
                    else result = Result.Success;
                }
                catch (Exception e) { result = Result.ConnectionError; error = e.Message; }
                op.isDone = true;
            });
            return op;
        }

        /// <summary>
        /// Does nothing in this stub; Unity's Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
        internal virtual bool Receive(byte[] bytes) { data = bytes; return true; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D texture;

        /// <summary>Decodes the image's size from its header (PNG, GIF or JPEG); other data fails as Unity fails it.</summary>
        internal override bool Receive(byte[] b)
        {
            base.Receive(b);
            int w = 0, h = 0;
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P') { w = Be(b, 16, 4); h = Be(b, 20, 4); }
            else if (b.Length > 10 && b[0] == 'G' && b[1] == 'I') { w = b[6] | b[7] << 8; h = b[8] | b[9] << 8; }
            else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
                for (int i = 2; i + 9 < b.Length;)
                {
                    if (b[i] != 0xFF) return false;
                    byte m = b[i + 1];
                    if (m >= 0xC0 && m <= 0xC3) { h = Be(b, i + 5, 2); w = Be(b, i + 7, 2); break; }
                    i += 2 + Be(b, i + 2, 2);
                }
            if (w <= 0 || h <= 0) return false;
            texture = new Texture2D(w, h);
            return true;
        }

        static int Be(byte[] b, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | b[at + i]; return v; }

        /// <summary>
        /// Gives null when the request has another handler or has not finished; Unity throws
        /// InvalidOperationException in both cases.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new TextureRequest(uri);
        sealed class TextureRequest : UnityWebRequest
        {
            public TextureRequest(string uri) : base(uri) { downloadHandler = new DownloadHandlerTexture(); }
        }
    }
}
