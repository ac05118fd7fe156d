// Stand-in for UnityEngine.WWWForm (engine web form): collects fields and gives them as url-encoded form bytes.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        /// <summary>The fields as application/x-www-form-urlencoded bytes.</summary>
        public byte[] data
        {
            get
            {
                StringBuilder text = new StringBuilder();
                foreach (KeyValuePair<string, string> pair in fields)
                {
                    if (text.Length > 0)
                    {
                        text.Append('&');
                    }
                    // Spaces become %20 here, while Unity's WWWForm encodes them as '+'; this stub
                    // also builds no multipart body for file fields.
                    text.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
                }
                return Encoding.UTF8.GetBytes(text.ToString());
            }
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
            }
        }
    }
}
