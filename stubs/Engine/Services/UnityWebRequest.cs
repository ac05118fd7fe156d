// Stand-in for UnityEngine.Networking.UnityWebRequest (engine HTTP client): sends through WebTransport and
// finishes its operation on a later frame, so a coroutine waiting on SendWebRequest() resumes on the main loop.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        private readonly string url;
        private readonly string method;
        private UnityWebRequestAsyncOperation operation;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST");
            request.uploadHandler = new UploadHandlerRaw(formData.data)
            {
                contentType = formData.headers["Content-Type"]
            };
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        /// <summary>
        /// Unlike Unity, which checks the header name and throws once the request has been sent,
        /// this stub stores any pair. A header set after SendWebRequest is never sent, because
        /// SendWebRequest copied the headers when it sent.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            requestHeaders[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; create a new one");
            }
            operation = new UnityWebRequestAsyncOperation();
            Dictionary<string, string> headers = new Dictionary<string, string>(requestHeaders);
            byte[] body = uploadHandler?.data;
            if (uploadHandler != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type"))
            {
                headers["Content-Type"] = uploadHandler.contentType;
            }
            WebTransport.Send(method, url, headers, body, Complete);
            return operation;
        }

        private void Complete(WebReply reply)
        {
            responseCode = reply.statusCode;
            if (!reply.connected)
            {
                result = Result.ConnectionError;
                error = reply.statusText;
            }
            else
            {
                downloadHandler?.ReceiveData(reply.body);
                if (reply.statusCode >= 400)
                {
                    result = Result.ProtocolError;
                    error = "HTTP/1.1 " + reply.statusCode + " " + reply.statusText;
                }
                else
                {
                    result = Result.Success;
                }
            }
            isDone = true;
            operation.Finish();
        }

        /// <summary>
        /// Unlike Unity, where Dispose aborts a request still in flight, this stub only disposes
        /// the handlers. The answer still arrives on a later frame, sets result and error, and
        /// finishes the operation.
        /// </summary>
        public void Dispose()
        {
            uploadHandler?.Dispose();
            downloadHandler?.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }
}
