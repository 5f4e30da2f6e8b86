// Stand-in of the game's server (not rebuilt): an HTTP server (System.Net.HttpListener) on the loopback address
// and port that the client's settings name. A call is POSTed to /<method>, form encoded: "txn", "session_token"
// and "data" (the request's fields as JSON); the reply is the response's JSON, computed from the request and from
// what the server keeps of the player (Store). GET serves the files the client fetches (Content): the config, the
// data manifest and game data, the bundle manifest and bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Func<Call, JObject>> methods = new Dictionary<string, Func<Call, JObject>>();
        readonly object gate = new object();
        Thread thread;

        public readonly string baseUrl;
        public readonly Store store;
        public readonly Content content;

        /// <summary>Where the server says what it does, one line a call (the host prints it).</summary>
        public Action<string> log = delegate { };

        /// <summary>
        /// contentRoot: the folder of the files it serves and of the new player's start (Content); stateFile: where
        /// it keeps its players and matches between runs, or null to keep them in memory only.
        /// </summary>
        public Server(string contentRoot, string host, int port, string stateFile = null)
        {
            baseUrl = "http://" + host + ":" + port + "/";
            content = new Content(contentRoot, baseUrl);
            store = Store.Load(stateFile);
            new AccountCalls(this).Register(methods);
            new ItemCalls(this).Register(methods);
            new MatchCalls(this).Register(methods);
            new ShopCalls(this).Register(methods);
            new ProfileCalls(this).Register(methods);
            new BattleCalls(this).Register(methods);
            listener.Prefixes.Add(baseUrl);
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Dispose()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'));
            byte[] reply;
            string type = "application/json";
            try
            {
                if (context.Request.HttpMethod == "POST")
                {
                    string body;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                    reply = Encoding.UTF8.GetBytes(Answer(path, HttpUtility.ParseQueryString(body)).ToString(Newtonsoft.Json.Formatting.None));
                }
                else
                {
                    reply = content.Get(path);
                    type = "application/octet-stream";
                    log("GET /" + path + (reply == null ? ": not found" : ""));
                    if (reply == null) context.Response.StatusCode = 404;
                }
            }
            catch (Exception e)
            {
                log("/" + path + " failed: " + e);
                context.Response.StatusCode = 500;
                reply = Encoding.UTF8.GetBytes(e.Message);
            }
            try
            {
                context.Response.ContentType = type;
                if (reply != null) context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// One call at a time: the reply of the method named by the path, or a failure when there is no such method.
        /// An unknown session token is no player's: a call that needs one fails, one that needs none is answered.
        /// </summary>
        internal JObject Answer(string method, System.Collections.Specialized.NameValueCollection form)
        {
            lock (gate)
            {
                Call call = new Call(method, JObject.Parse(string.IsNullOrEmpty(form["data"]) ? "{}" : form["data"]));
                string token = form["session_token"];
                string playerId;
                if (!string.IsNullOrEmpty(token) && store.sessions.TryGetValue(token, out playerId))
                {
                    call.token = token;
                    call.player = store.players[playerId];
                }
                Func<Call, JObject> answer;
                if (!methods.TryGetValue(method, out answer)) return Log(call, Fail("unknown_method", "No method " + method));
                JObject reply = answer(call);
                store.Save();
                return Log(call, reply);
            }
        }

        JObject Log(Call call, JObject reply)
        {
            log("POST /" + call.method + (call.player != null ? " (" + call.player.id + ")" : "") + ": "
                + ((bool)reply["ack"] ? "ok" : "failed, " + reply["return_code"]));
            return reply;
        }

        public static JObject Ok()
        {
            return new JObject { ["ack"] = true };
        }

        public static JObject Fail(string code, string info)
        {
            return new JObject { ["ack"] = false, ["return_code"] = code, ["return_info"] = info, ["error"] = info };
        }

        /// <summary>The failure of a call that needs a player when no session token was sent.</summary>
        public static JObject NoSession()
        {
            return Fail("invalid_session", "No session token");
        }

        /// <summary>A call that only a player with a session may make.</summary>
        public static Func<Call, JObject> PlayerOnly(Func<Call, JObject> answer)
        {
            return call => call.player == null ? NoSession() : answer(call);
        }
    }
}
