// Stand-in for BestHTTP's HTTPManager over System.Net.Http: sends requests on worker threads
// (through the proxy and with the connection limit set here, and each request's own time-outs)
// and hands their progress and their end to the player loop, where HTTPUpdateDelegator calls
// OnUpdate once a frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Statistics;

namespace BestHTTP
{
    public static class HTTPManager
    {
        static readonly HttpRequestOptionsKey<HTTPRequest> RequestKey = new HttpRequestOptionsKey<HTTPRequest>("BestHTTP.Request");
        static readonly ConcurrentQueue<Action> onPlayerLoop = new ConcurrentQueue<Action>();
        static readonly object clientLock = new object();
        static readonly List<Task> underWay = new List<Task>();
        static HttpClient client;
        static HTTPProxy clientProxy;
        static byte clientMaxConnections;
        static int queued;
        static int processing;

        public static global::BestHTTP.Logger.DefaultLogger Logger { get; private set; }
        public static HTTPProxy Proxy { get; set; }
        public static byte MaxConnectionPerServer { get; set; }

        static HTTPManager()
        {
            Logger = new global::BestHTTP.Logger.DefaultLogger();
            MaxConnectionPerServer = 4;
        }

        public static GeneralStatistics GetGeneralStatistics(StatisticsQueryFlags queryFlags)
        {
            var statistics = new GeneralStatistics();
            statistics.RequestsInQueue = queued;
            statistics.ActiveConnections = processing;
            statistics.Connections = processing;
            return statistics;
        }

        /// <summary>Delivers, on the calling (player loop) thread, what the workers have finished.</summary>
        public static void OnUpdate()
        {
            Action action;
            while (onPlayerLoop.TryDequeue(out action))
            {
                action();
            }
        }

        internal static void SendRequest(HTTPRequest request)
        {
            HTTPUpdateDelegator.CheckInstance();
            request.State = HTTPRequestStates.Queued;
            Interlocked.Increment(ref queued);
            // Each request starts on its own task at once. Only the handler's per-server
            // connection limit holds requests back; nothing here queues or orders them as
            // BestHTTP's manager does.
            var task = Task.Run(() => Run(request));
            lock (underWay)
            {
                underWay.Add(task);
            }
        }

        /// <summary>Blocks until the requests under way have ended, or the time is out.</summary>
        internal static void WaitForRequests(TimeSpan timeout)
        {
            Task[] tasks;
            lock (underWay)
            {
                underWay.RemoveAll(task => task.IsCompleted);
                tasks = underWay.ToArray();
            }
            if (tasks.Length > 0)
            {
                Task.WaitAll(tasks, timeout);
            }
        }

        static HttpClient Client
        {
            get
            {
                lock (clientLock)
                {
                    if (client == null || clientProxy != Proxy || clientMaxConnections != MaxConnectionPerServer)
                    {
                        clientProxy = Proxy;
                        clientMaxConnections = MaxConnectionPerServer;
                        var handler = new SocketsHttpHandler();
                        handler.MaxConnectionsPerServer = Math.Max(1, (int)MaxConnectionPerServer);
                        handler.UseProxy = Proxy != null;
                        handler.Proxy = Proxy == null ? null : new WebProxy(Proxy.Address);
                        handler.ConnectCallback = Connect;
                        client = new HttpClient(handler);
                        client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                    }
                    return client;
                }
            }
        }

        static async ValueTask<Stream> Connect(SocketsHttpConnectionContext context, CancellationToken token)
        {
            HTTPRequest request;
            context.InitialRequestMessage.Options.TryGetValue(RequestKey, out request);
            using (var connectTimeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                if (request != null)
                {
                    connectTimeout.CancelAfter(request.ConnectTimeout);
                }
                var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                socket.NoDelay = true;
                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, connectTimeout.Token).ConfigureAwait(false);
                    return new NetworkStream(socket, true);
                }
                catch
                {
                    socket.Dispose();
                    throw;
                }
            }
        }

        static async Task Run(HTTPRequest request)
        {
            Interlocked.Decrement(ref queued);
            Interlocked.Increment(ref processing);
            request.State = HTTPRequestStates.Processing;
            HTTPResponse response = null;
            Exception error = null;
            var end = HTTPRequestStates.Finished;
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(request.Cancellation.Token))
            {
                timeout.CancelAfter(request.Timeout);
                try
                {
                    using (var message = request.CreateMessage())
                    {
                        message.Options.Set(RequestKey, request);
                        var uploadLength = message.Content == null ? 0 : message.Content.Headers.ContentLength ?? 0;
                        using (var reply = await Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, timeout.Token).ConfigureAwait(false))
                        {
                            if (request.OnUploadProgress != null)
                            {
                                // Upload progress is reported once, after the response headers
                                // arrive, and already complete (uploadLength of uploadLength);
                                // BestHTTP reports it as the body is sent.
                                onPlayerLoop.Enqueue(() => request.OnUploadProgress(request, uploadLength, uploadLength));
                            }
                            response = new HTTPResponse(await ReadBody(request, reply, timeout.Token).ConfigureAwait(false));
                        }
                    }
                }
                catch (Exception e)
                {
                    error = e;
                    end = request.Cancellation.IsCancellationRequested ? HTTPRequestStates.Aborted
                        : timeout.IsCancellationRequested ? HTTPRequestStates.TimedOut
                        : HTTPRequestStates.Error;
                    Logger.Error("HTTPRequest", request.Uri + ": " + end + ": " + e.Message);
                }
            }
            Interlocked.Decrement(ref processing);
            onPlayerLoop.Enqueue(() =>
            {
                request.Response = response;
                request.Exception = error;
                request.State = end;
                if (request.Callback != null)
                {
                    request.Callback(request, response);
                }
            });
        }

        static async Task<byte[]> ReadBody(HTTPRequest request, HttpResponseMessage reply, CancellationToken token)
        {
            var length = reply.Content.Headers.ContentLength;
            var body = new MemoryStream();
            var buffer = new byte[16 * 1024];
            using (var stream = await reply.Content.ReadAsStreamAsync(token).ConfigureAwait(false))
            {
                int read;
                while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false)) > 0)
                {
                    body.Write(buffer, 0, read);
                    if (request.OnProgress != null)
                    {
                        var downloaded = (int)body.Length;
                        var total = (int)(length ?? downloaded);
                        onPlayerLoop.Enqueue(() => request.OnProgress(request, downloaded, total));
                    }
                }
            }
            return body.ToArray();
        }
    }
}
