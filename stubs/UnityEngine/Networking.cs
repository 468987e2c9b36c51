// Stand-in for the engine's web requests, for the local files the game reads: a file:// address (or
// a plain path) is read on the next frame; any other address fails as an unreachable host does.
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        readonly string url;
        readonly Func<string, object> decode;
        internal object content;
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        internal UnityWebRequest(string url, Func<string, object> decode) { this.url = url; this.decode = decode; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, File.ReadAllBytes);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
            int frame = Time.frameCount;
            op.work = () => { if (Time.frameCount <= frame) return false; Complete(); return true; };
            Engine.Track(op);
            return op;
        }

        void Complete()
        {
            if (isDone) return;
            isDone = true;
            string path = url;
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                if (!uri.IsFile) { Fail(Result.ConnectionError, "Cannot resolve destination host"); return; }
                path = uri.LocalPath;
            }
            if (!File.Exists(path)) { Fail(Result.ConnectionError, "Cannot connect to destination host"); return; }
            try
            {
                content = decode(path);
                if (content is byte[] bytes) downloadHandler.data = bytes;
                responseCode = 200; result = Result.Success;
            }
            catch (Exception e) { Fail(Result.DataProcessingError, e.Message); }
        }
        void Fail(Result r, string message) { result = r; error = message; }
        public void Dispose() { }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
    }

    public static class UnityWebRequestTexture
    {
        /// <summary>
        /// nonReadable is ignored in this stub, whereas Unity then keeps the texture unreadable
        /// from scripts.
        /// </summary>
        public static UnityWebRequest GetTexture(string uri, bool nonReadable = false) => new UnityWebRequest(uri, LoadTexture);
        public static UnityWebRequest GetTexture(Uri uri, bool nonReadable = false) => GetTexture(uri.AbsoluteUri, nonReadable);
        static object LoadTexture(string path)
        {
            Texture2D t = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(path) };
            if (!t.LoadImage(File.ReadAllBytes(path))) throw new InvalidDataException("not an image: " + path);
            return t;
        }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// audioType is ignored here; Unity uses it to pick the decoder.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new UnityWebRequest(uri, AudioClip.FromFile);
        public static UnityWebRequest GetAudioClip(Uri uri, AudioType audioType) => GetAudioClip(uri.AbsoluteUri, audioType);
    }

    public static class DownloadHandlerTexture
    {
        public static Texture2D GetContent(UnityWebRequest www) => www.content as Texture2D;
    }

    public static class DownloadHandlerAudioClip
    {
        public static AudioClip GetContent(UnityWebRequest www) => www.content as AudioClip;
    }
}
