// Stand-in for the network underneath the web clients (UnityWebRequest, RestClient, IndexerClient): the one place
// where a request is sent. Every origin the game's code names is replaced by the stand-in services' origin in the
// SERVICES_URL environment variable (a loopback address such as http://127.0.0.1:5080), keeping path and query, and
// the request is made over real HTTP off the main loop. When SERVICES_URL is unset or not a loopback address, no
// request leaves the machine: each ends as a connection error, as with no network. Either way the answer reaches the
// caller on the main loop on a later frame; answers to requests sent before an engine reset are dropped.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>What came back for one request: either no connection, or a status code with a body.</summary>
    internal sealed class WebReply
    {
        internal const string CannotConnect = "Cannot connect to destination host";

        internal bool connected;
        internal long statusCode;
        internal string statusText;
        internal byte[] body;

        internal string Text => body == null ? "" : System.Text.Encoding.UTF8.GetString(body);

        internal static WebReply ConnectionError()
        {
            return new WebReply { connected = false, statusCode = 0, statusText = CannotConnect };
        }
    }

    /// <summary>Sends requests for every web client stand-in and calls back on the main loop on a later frame.</summary>
    internal static class WebTransport
    {
        internal const string Setting = "SERVICES_URL";

        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static int generation;

        static WebTransport()
        {
            EngineHost.Resetting += () => generation++;
        }

        /// <summary>
        /// Sends one request. <paramref name="done"/> runs on the main loop on a later frame, never inside this call.
        /// </summary>
        internal static void Send(string method, string url, IDictionary<string, string> headers, byte[] body,
            Action<WebReply> done)
        {
            int sent = generation;
            if (!Uri.TryCreate(Environment.GetEnvironmentVariable(Setting), UriKind.Absolute, out Uri origin) ||
                !origin.IsLoopback)
            {
                Answer(sent, done, WebReply.ConnectionError());
                return;
            }
            HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method),
                origin.GetLeftPart(UriPartial.Authority) + new Uri(url).PathAndQuery);
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
            }
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (!header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                else if (request.Content != null)
                {
                    request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                }
            }
            Task.Run(async () =>
            {
                WebReply reply;
                try
                {
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        reply = new WebReply
                        {
                            connected = true,
                            statusCode = (long)response.StatusCode,
                            statusText = response.ReasonPhrase,
                            body = await response.Content.ReadAsByteArrayAsync()
                        };
                    }
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
                {
                    reply = WebReply.ConnectionError();
                }
                Answer(sent, done, reply);
            });
        }

        private static void Answer(int sent, Action<WebReply> done, WebReply reply)
        {
            EngineHost.Post(() =>
            {
                if (sent == generation)
                {
                    done(reply);
                }
            });
        }
    }
}
