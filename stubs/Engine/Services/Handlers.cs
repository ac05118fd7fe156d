// Stand-in for UnityEngine.Networking upload and download handlers: hold the bytes sent and received.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] data { get; set; }
        internal string contentType { get; set; }

        public void Dispose()
        {
        }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler : IDisposable
    {
        private byte[] received;

        public byte[] data => received;

        /// <summary>The received bytes as UTF-8 text; empty when nothing was received.</summary>
        public string text => received == null ? "" : Encoding.UTF8.GetString(received);

        internal void ReceiveData(byte[] bytes)
        {
            received = bytes;
        }

        public void Dispose()
        {
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
