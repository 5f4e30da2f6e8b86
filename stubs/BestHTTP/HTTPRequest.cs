// Stand-in for BestHTTP's HTTPRequest over System.Net.Http: Send hands the request to HTTPManager,
// which runs it on a worker and delivers its progress and its end on the player loop. As an
// IEnumerator, a coroutine can wait on it until it ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using BestHTTP.Forms;

namespace BestHTTP
{
    public class HTTPRequest : IEnumerator
    {
        internal readonly Dictionary<string, string> Headers = new Dictionary<string, string>();
        internal readonly OnRequestFinishedDelegate Callback;
        internal readonly CancellationTokenSource Cancellation = new CancellationTokenSource();
        HTTPUrlEncodedForm form;

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; private set; }
        public bool IsKeepAlive { get; private set; }
        public bool DisableCache { get; private set; }
        public HTTPRequestStates State { get; internal set; }
        public HTTPResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
        public OnDownloadProgressDelegate OnProgress { get; set; }
        public OnUploadProgressDelegate OnUploadProgress { get; set; }
        /// <summary>
        /// Stored but never read in this stub; BestHTTP takes higher-priority queued requests
        /// first.
        /// </summary>
        public int Priority { get; set; }
        public byte[] RawData { get; set; }
        public TimeSpan Timeout { get; set; }
        public TimeSpan ConnectTimeout { get; set; }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
            : this(uri, methodType, true, false, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, bool isKeepAlive, bool disableCache, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            IsKeepAlive = isKeepAlive;
            DisableCache = disableCache;
            Callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
            ConnectTimeout = TimeSpan.FromSeconds(20);
        }

        public void SetHeader(string name, string value)
        {
            Headers[name] = value;
        }

        public void SetForm(HTTPUrlEncodedForm form)
        {
            this.form = form;
        }

        public HTTPRequest Send()
        {
            HTTPManager.SendRequest(this);
            return this;
        }

        public void Abort()
        {
            Cancellation.Cancel();
        }

        internal HttpRequestMessage CreateMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            if (form != null)
            {
                message.Content = new FormUrlEncodedContent(form.Fields);
            }
            else if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
            }
            message.Headers.ConnectionClose = !IsKeepAlive;
            if (DisableCache)
            {
                message.Headers.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue { NoCache = true };
            }
            foreach (var header in Headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        public object Current
        {
            get { return null; }
        }

        /// <summary>True until the request has ended and its callback has run.</summary>
        public bool MoveNext()
        {
            return State < HTTPRequestStates.Finished;
        }

        public void Reset()
        {
            throw new NotSupportedException();
        }

        public override string ToString()
        {
            return MethodType + " " + Uri + " (" + State + ")";
        }
    }
}
