// Stand-in of the Unity engine (not rebuilt): UnityEngine.WWW and WWWForm: real HTTP (WebTransfer.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly WebTransfer transfer;
        AssetBundle bundle;

        readonly string url;

        public WWW(string url) { transfer = new WebTransfer(url, "GET", null, null); this.url = url; }

        public bool isDone { get { return transfer.finished; } }
        /// <summary>
        /// Jumps from 0 to 1 at the end in this stub, while Unity also reports the download's
        /// progress in between.
        /// </summary>
        public float progress { get { return transfer.finished ? 1f : 0f; } }
        public string error { get { return transfer.finished ? transfer.error ?? transfer.httpError : null; } }
        public byte[] bytes { get { return transfer.finished ? transfer.data : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public int bytesDownloaded { get { return bytes.Length; } }
        // The image is not decoded: a blank placeholder texture named after the URL.
        public Texture2D texture { get { return isDone ? new Texture2D { name = url } : null; } }
        public AssetBundle assetBundle { get { return bundle ?? (bundle = isDone && error == null ? AssetBundle.FromBytes(bytes, url) : null); } }

        public override bool keepWaiting { get { return !transfer.finished; } }

        /// <summary>
        /// Empty in this stub, while Unity's Dispose aborts a download still running.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); }
        }
    }
}
