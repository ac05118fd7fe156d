// Stand-in for the network underneath the web clients (UnityWebRequest, RestClient, IndexerClient): the one
// place where a request is "sent". For now no request reaches any host: every request ends, on a later frame,
// as a connection error, as it would with no network.
using System;
using System.Collections.Generic;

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
        /// <summary>
        /// Sends one request. <paramref name="done"/> runs on the main loop on a later frame, never inside this call.
        /// Until the stand-in services are wired in, every request answers as a connection error.
        /// </summary>
        internal static void Send(string method, string url, IDictionary<string, string> headers, byte[] body,
            Action<WebReply> done)
        {
            WebReply reply = WebReply.ConnectionError();
            EngineHost.Post(() => done(reply));
        }
    }
}
