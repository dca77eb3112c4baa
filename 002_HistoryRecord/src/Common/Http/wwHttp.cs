using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Web;

namespace HistoryRecord.Common.Http
{
    /// <summary>
    /// The HTTP helper that the callers name wwHttp (its source is not in the repo), with the members they use:
    /// post keys gathered with AddPostKey are sent as a form (PostMode 1: url-encoded, 2: multipart), a GET when there
    /// are none; Error/ErrorMsg tell of a transport failure; Headers are the response headers.
    /// </summary>
    public class wwHttp
    {
        readonly List<KeyValuePair<string, string>> postKeys = new List<KeyValuePair<string, string>>();

        public int PostMode { get; set; } = 1;
        public bool KeepAlive { get; set; }
        public bool Error { get; set; }
        public string ErrorMsg { get; set; } = "";
        public WebHeaderCollection Headers { get; private set; } = new WebHeaderCollection();

        public void AddPostKey(string key, string value)
        {
            postKeys.Add(new KeyValuePair<string, string>(key, value ?? ""));
        }

        public StreamReader GetUrlStream(string url)
        {
            Error = false;
            ErrorMsg = "";
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.KeepAlive = KeepAlive;
                if (postKeys.Count > 0)
                {
                    request.Method = "POST";
                    byte[] body;
                    if (PostMode == 2)
                    {
                        string boundary = "-----------------------------" + DateTime.Now.Ticks.ToString("x");
                        request.ContentType = "multipart/form-data; boundary=" + boundary;
                        var sb = new StringBuilder();
                        foreach (var p in postKeys)
                            sb.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.Key + "\"\r\n\r\n" + p.Value + "\r\n");
                        sb.Append("--" + boundary + "--\r\n");
                        body = Encoding.UTF8.GetBytes(sb.ToString());
                    }
                    else
                    {
                        request.ContentType = "application/x-www-form-urlencoded";
                        var parts = new List<string>();
                        foreach (var p in postKeys)
                            parts.Add(HttpUtility.UrlEncode(p.Key) + "=" + HttpUtility.UrlEncode(p.Value));
                        body = Encoding.UTF8.GetBytes(string.Join("&", parts));
                    }
                    request.ContentLength = body.Length;
                    using (var s = request.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                var response = (HttpWebResponse)request.GetResponse();
                Headers = response.Headers;
                return new StreamReader(response.GetResponseStream(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Error = true;
                ErrorMsg = ex.Message;
                return null;
            }
        }

        public string GetUrl(string url)
        {
            using (var reader = GetUrlStream(url))
                return reader == null ? null : reader.ReadToEnd();
        }

        /// <summary>Unpacks a zlib-packed response body into memory (the reply of the leave-message download).</summary>
        public MemoryStream jieya_Stream(StreamReader reader, bool leaveOpen)
        {
            var packed = new MemoryStream();
            reader.BaseStream.CopyTo(packed);
            if (!leaveOpen) reader.Close();
            var result = new MemoryStream();
            if (packed.Length > 2)
            {
                packed.Position = 2; // zlib header
                using (var inflate = new DeflateStream(packed, CompressionMode.Decompress))
                    inflate.CopyTo(result);
            }
            result.Position = 0;
            return result;
        }
    }
}
