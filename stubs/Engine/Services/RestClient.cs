// Stand-in for Proyecto26 RestClient (REST client with promises): sends JSON through WebTransport; the promise
// settles on the main loop on a later frame, resolved with the body read by Newtonsoft.Json or rejected with a
// RequestException.
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using RSG;
using UnityEngine.Networking;

namespace Proyecto26
{
    public static class RestClient
    {
        public static IPromise<T> Get<T>(string url)
        {
            return Send<T>("GET", url, null);
        }

        public static IPromise<T> Post<T>(string url, string bodyString)
        {
            return Send<T>("POST", url, bodyString);
        }

        public static IPromise<ResponseHelper> Put(string url, object body)
        {
            Promise<ResponseHelper> promise = new Promise<ResponseHelper>();
            Request("PUT", url, JsonConvert.SerializeObject(body), promise, reply => new ResponseHelper());
            return promise;
        }

        private static IPromise<T> Send<T>(string method, string url, string json)
        {
            Promise<T> promise = new Promise<T>();
            Request(method, url, json, promise, reply => JsonConvert.DeserializeObject<T>(reply.Text));
            return promise;
        }

        private static void Request<T>(string method, string url, string json, Promise<T> promise,
            Func<WebReply, T> read)
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            byte[] body = null;
            if (json != null)
            {
                headers["Content-Type"] = "application/json";
                body = Encoding.UTF8.GetBytes(json);
            }
            WebTransport.Send(method, url, headers, body, reply =>
            {
                if (!reply.connected)
                {
                    promise.Reject(new RequestException(reply.statusText));
                    return;
                }
                if (reply.statusCode >= 400)
                {
                    promise.Reject(new RequestException("HTTP/1.1 " + reply.statusCode + " " + reply.statusText));
                    return;
                }
                T result;
                try
                {
                    result = read(reply);
                }
                catch (Exception e)
                {
                    promise.Reject(e);
                    return;
                }
                promise.Resolve(result);
            });
        }
    }

    /// <summary>Why a request failed: no connection, or an error status.</summary>
    public class RequestException : Exception
    {
        internal RequestException(string message) : base(message)
        {
        }
    }

    /// <summary>The answer to a request whose body is not read into a type.</summary>
    public class ResponseHelper
    {
        internal ResponseHelper()
        {
        }
    }
}
