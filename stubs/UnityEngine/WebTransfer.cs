// Stand-in of the Unity engine (not rebuilt): a web transfer behind UnityWebRequest and WWW: real HTTP
// through System.Net.Http (file:// reads the file), seen done by the player loop, which polls it each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class WebTransfer : AsyncOperation
    {
        static readonly HttpClient client = new HttpClient();

        readonly Task<WebTransfer> task;
        public byte[] data = new byte[0];
        public string error;       // the transport failed
        public string httpError;   // the server answered an error status
        public long responseCode;
        public Action completed;

        public WebTransfer(string url, string method, byte[] body, IDictionary<string, string> headers)
        {
            task = Fetch(url, method, body, headers);
            lock (underWay) underWay.Add(task);
            Begin();
        }

        async Task<WebTransfer> Fetch(string url, string method, byte[] body, IDictionary<string, string> headers)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    data = await File.ReadAllBytesAsync(uri.LocalPath).ConfigureAwait(false);
                    responseCode = 200;
                    return this;
                }
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    string contentType = null;
                    if (body != null) request.Content = new ByteArrayContent(body);
                    if (headers != null)
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = h.Value; continue; }
                            request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    if (request.Content != null && contentType != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                    {
                        data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        responseCode = (long)response.StatusCode;
                        if (responseCode >= 400) httpError = (int)responseCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e is HttpRequestException && e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            return this;
        }

        static readonly List<Task> underWay = new List<Task>();

        // Blocks until the transfers under way have ended, or the time is out.
        internal static void WaitForAll(TimeSpan timeout)
        {
            Task[] tasks;
            lock (underWay) { underWay.RemoveAll(t => t.IsCompleted); tasks = underWay.ToArray(); }
            if (tasks.Length > 0) Task.WaitAll(tasks, timeout);
        }

        // Done as soon as the transfer has ended, as Unity's isDone is, so that code spinning on it (waiting for the
        // transfer within one frame) ends; its completion is then taken at once.
        internal bool finished
        {
            get
            {
                if (!isDone && task.IsCompleted) Poll();
                return isDone;
            }
        }

        internal override void Poll()
        {
            if (isDone || !task.IsCompleted) return;
            isDone = true;
            if (completed != null) completed();
        }
    }
}
