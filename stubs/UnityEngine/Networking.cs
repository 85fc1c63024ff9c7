// Stand-in for the engine's web requests: file:// urls read the file system, others go through
// System.Net.Http. A request runs to its end when sent, so the returned operation is already done.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal void Finish() => Complete();
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        private static readonly HttpClient client = new HttpClient();

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }

        public UnityWebRequest(string url, string method = "GET", DownloadHandler downloadHandler = null)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler;
        }

        /// <summary>Escapes a string for a url, spaces as '+' (form encoding).</summary>
        public static string EscapeURL(string s) => s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            byte[] data = null;
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = url.Substring(5);
                    while (path.StartsWith("//")) path = path.Substring(1);
                    if (!File.Exists(path)) path = Uri.UnescapeDataString(path);
                    if (File.Exists(path)) data = File.ReadAllBytes(path);
                    else Fail(Result.ConnectionError, "Cannot connect to destination host");
                }
                else
                {
                    // Run off the caller's context so waiting here cannot block the continuation.
                    var response = Task.Run(() => client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url))).GetAwaiter().GetResult();
                    data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) Fail(Result.ProtocolError, $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}");
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is IOException || e is UriFormatException || e is UnauthorizedAccessException)
            {
                Fail(Result.ConnectionError, e.Message);
            }
            if (result == Result.InProgress)
            {
                string handlerError = downloadHandler?.Receive(data ?? new byte[0]);
                if (handlerError != null) Fail(Result.DataProcessingError, handlerError);
                else result = Result.Success;
            }
            op.Finish();
            return op;
        }

        private void Fail(Result r, string message) { result = r; error = message; }

        public void Dispose() { }
    }

    public abstract class DownloadHandler
    {
        public byte[] data { get; private set; }
        /// <summary>Takes the received bytes; returns an error message when they cannot be used.</summary>
        internal virtual string Receive(byte[] bytes) { data = bytes; return null; }
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        private readonly bool readable;
        private Texture2D texture;
        public DownloadHandlerTexture(bool readable = true) { this.readable = readable; }

        internal override string Receive(byte[] bytes)
        {
            base.Receive(bytes);
            var tex = new Texture2D(2, 2);
            if (!tex.LoadImage(bytes, !readable)) return "Failed to decode texture";
            texture = tex;
            return null;
        }

        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        private readonly string clipName;
        private AudioClip clip;
        public DownloadHandlerAudioClip(string uri, AudioType audioType) { clipName = Path.GetFileNameWithoutExtension(uri); }

        internal override string Receive(byte[] bytes)
        {
            base.Receive(bytes);
            // The bytes are not decoded and the audio type is not used, so every response that
            // gets this far yields an empty clip named after the url's file. Unity decodes the
            // data according to that type.
            clip = new AudioClip { name = clipName };
            return null;
        }

        public static AudioClip GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAudioClip)?.clip;
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri, bool nonReadable = false) =>
            new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(!nonReadable));
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, "GET", new DownloadHandlerAudioClip(uri, audioType));
    }
}
