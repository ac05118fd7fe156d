// Stand-in for every outside web service the game calls (player server, game backend, Algorand indexer, REST JSON
// store, match backend): one HTTP server on 127.0.0.1 with its state in memory. Requests are answered one at a
// time, each connection closed after its answer; each service takes the paths it knows, anything else is 404.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace WebServices
{
    /// <summary>One request as a service sees it.</summary>
    internal sealed class Call
    {
        internal string Method;
        internal string Path;
        internal string Body;

        /// <summary>The body read as application/x-www-form-urlencoded fields.</summary>
        internal NameValueCollection Form => HttpUtility.ParseQueryString(Body);

        /// <summary>The body read as a JSON object; null when it is not one.</summary>
        internal JsonObject Json
        {
            get
            {
                try
                {
                    return JsonNode.Parse(Body) as JsonObject;
                }
                catch (JsonException)
                {
                    return null;
                }
            }
        }
    }

    /// <summary>A status code with a body.</summary>
    internal sealed class Reply
    {
        internal int Status = 200;
        internal string Type = "application/json";
        internal string Body;

        internal static Reply Text(string text) => new Reply { Type = "text/plain", Body = text };
        private static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static Reply Json(JsonNode json, int status = 200) => new Reply { Status = status, Body = json.ToJsonString(Plain) };
    }

    public sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Ledger ledger = new Ledger();
        private readonly Func<Call, Reply>[] services;
        private readonly MatchBackend matches = new MatchBackend();

        private Server(int port)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            GameBackend backend = new GameBackend(ledger, () => Version);
            services = new Func<Call, Reply>[]
            {
                new PlayerServer().Answer, backend.Answer, new Indexer(ledger).Answer, new JsonStore().Answer,
                matches.Answer
            };
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            Task.Run(Listen);
        }

        /// <summary>Where the services answer, e.g. http://127.0.0.1:5080 (no trailing slash).</summary>
        public string BaseUrl { get; }

        /// <summary>The version the game backend answers; SERVICES_VERSION, else 1.0 (the engine's Application.version).</summary>
        public string Version { get; set; } = Environment.GetEnvironmentVariable("SERVICES_VERSION") is { Length: > 0 } v ? v : "1.0";

        /// <summary>What the match backend keeps for a game (players, type, statistics); null for an unknown id.</summary>
        public (string players, string type, string statistics)? Game(string gameId)
        {
            lock (ledger) return matches.Game(gameId);
        }

        /// <summary>Starts the services on 127.0.0.1; port 0 takes a free port.</summary>
        public static Server Start(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            return new Server(port);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }
                using (HttpListenerResponse response = context.Response)
                {
                    Reply reply;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        string raw = context.Request.RawUrl ?? "/";
                        Call call = new Call
                        {
                            Method = context.Request.HttpMethod,
                            Path = raw.Split('?')[0],
                            Body = reader.ReadToEnd()
                        };
                        reply = Answer(call);
                    }
                    byte[] body = Encoding.UTF8.GetBytes(reply.Body ?? "");
                    response.KeepAlive = false;
                    response.StatusCode = reply.Status;
                    response.ContentType = reply.Type + "; charset=utf-8";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
            }
        }

        private Reply Answer(Call call)
        {
            lock (ledger)
            {
                foreach (Func<Call, Reply> service in services)
                {
                    Reply reply = service(call);
                    if (reply != null)
                    {
                        return reply;
                    }
                }
            }
            return Reply.Json(new JsonObject { ["message"] = "no route " + call.Method + " " + call.Path }, 404);
        }
    }
}
