// Stand-in of the Unity engine (not rebuilt): UnityEngine.Networking: UnityWebRequest and its download
// handlers, real HTTP (WebTransfer.cs), done when the player loop sees the transfer end.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Send starts a WebTransfer, and the download handler gets the bytes only when that transfer
    /// completes. Until then isDone is false, error is null and downloadedBytes reads 0.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        byte[] body;
        WebTransfer transfer;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), body = formData.data };
            foreach (KeyValuePair<string, string> h in formData.headers) request.headers[h.Key] = h.Value;
            return request;
        }

        /// <summary>
        /// The crc is ignored here, while Unity checks the bundle against it when it is not zero.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) { return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle(uri) }; }

        public void SetRequestHeader(string name, string value) { headers[name] = value; }

        public AsyncOperation Send()
        {
            transfer = new WebTransfer(url, method, body, headers);
            transfer.completed = () => { if (downloadHandler != null) downloadHandler.Receive(transfer.data, transfer.error == null && transfer.httpError == null); };
            return transfer;
        }

        public bool isDone { get { return transfer != null && transfer.finished; } }
        // A transport failure only, as UnityWebRequest of that time: an error status's body is the download.
        public string error { get { return isDone ? transfer.error : null; } }
        public bool isError { get { return error != null; } }
        public ulong downloadedBytes { get { return isDone ? (ulong)transfer.data.Length : 0UL; } }

        /// <summary>
        /// An empty body: a transfer under way goes on, unlike Unity's Dispose, which aborts it.
        /// </summary>
        public void Dispose() { }
    }

    public abstract class DownloadHandler
    {
        byte[] received = new byte[0];

        public string text { get { return Encoding.UTF8.GetString(received); } }

        internal virtual void Receive(byte[] bytes, bool ok) { received = bytes; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string url;
        AssetBundle bundle;

        internal DownloadHandlerAssetBundle(string url) { this.url = url; }

        public AssetBundle assetBundle { get { return bundle; } }

        internal override void Receive(byte[] bytes, bool ok)
        {
            base.Receive(bytes, ok);
            if (ok) bundle = AssetBundle.FromBytes(bytes, url);
        }
    }
}
