// Stand-in for UnityEngine.Networking: a real, synchronous HTTP GET; ROLL_WEB_HOST (e.g. 127.0.0.1:8000) redirects every URL to http://that-host.
using System;
using System.Net.Http;

namespace UnityEngine.Networking {
    public class UnityWebRequest {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private readonly string url;

        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        private UnityWebRequest(string url) {
            this.url = url;
            downloadHandler = new DownloadHandler();
        }

        public static UnityWebRequest Get(string url) {
            return new UnityWebRequest(url);
        }

        // Does the whole request now; the operation is already done.
        public UnityWebRequestAsyncOperation SendWebRequest() {
            var target = MapHost(url);
            try {
                using (var response = client.GetAsync(target).GetAwaiter().GetResult()) {
                    responseCode = (long)response.StatusCode;
                    isHttpError = responseCode >= 400;
                    Console.WriteLine("[Web] GET " + target + " -> " + responseCode);
                    var data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (downloadHandler != null) downloadHandler.ReceiveData(data);
                }
            } catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is InvalidOperationException || e is UriFormatException) {
                isNetworkError = true;
                Console.WriteLine("[Web] GET " + target + " -> network error: " + e.Message);
            }
            var op = new UnityWebRequestAsyncOperation();
            op.isDone = true;
            return op;
        }

        // The response is read whole in SendWebRequest; nothing stays open.
        public void Dispose() {
        }

        private static string MapHost(string url) {
            var host = Environment.GetEnvironmentVariable("ROLL_WEB_HOST");
            Uri uri;
            if (string.IsNullOrEmpty(host) || !Uri.TryCreate(url, UriKind.Absolute, out uri)) return url;
            return "http://" + host + uri.PathAndQuery;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation {
    }

    public class DownloadHandler {
        public string text { get; private set; }

        internal virtual void ReceiveData(byte[] data) {
            text = System.Text.Encoding.UTF8.GetString(data);
        }
    }

    public class DownloadHandlerTexture : DownloadHandler {
        public Texture2D texture { get; private set; }

        public DownloadHandlerTexture(bool readable) {
        }

        // Width and height from the PNG IHDR header (bytes 16..23, big-endian); not a PNG: an 8x8 texture, as Unity's "?" image.
        internal override void ReceiveData(byte[] data) {
            base.ReceiveData(data);
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            var isPng = data.Length >= 24;
            for (int i = 0; isPng && i < png.Length; i++) isPng = data[i] == png[i];
            if (!isPng) {
                Console.WriteLine("[Web] not a PNG: 8x8 texture");
                texture = new Texture2D(8, 8);
                return;
            }
            texture = new Texture2D(BigEndian(data, 16), BigEndian(data, 20));
        }

        private static int BigEndian(byte[] b, int at) {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }
}
