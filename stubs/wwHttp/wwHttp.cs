// Stand-in for wwHttp, the outside form-posting HTTP helper that 002, 004, 017 and 018 call and that is not in the repo
// (004's notes and issue 5: one shared stand-in in stubs/). Namespace: the one 002 imports and 017 names in full.
// Keys are collected with AddPostKey, then GetUrl/GetUrlStream sends them (a GET when none were added),
// AddHeader's headers go with the request (User-Agent, Referer, Accept and Content-Type through the request's
// properties; Content-Length is the body's); PostMode 1 url-encoded, 2 multipart; the reply's headers are kept in Headers, a failure sets Error/ErrorMsg.
// jieya_Stream ("decompress stream") reads a reply body, unpacking a deflate body unless noz ("not zipped").
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Web;

namespace HistoryRecord.Common.Http
{
    public class wwHttp
    {
        readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();

        public int PostMode { get; set; } = 1;
        public bool KeepAlive { get; set; }
        public int Timeout { get; set; } = 30;
        public bool Error { get; private set; }
        public string ErrorMsg { get; set; } = "";
        /// <summary>How many more times a failed request is sent again.</summary>
        public int RetryTimes { get; set; }
        public bool EnableRedirect { get; set; } = true;
        /// <summary>The caller's net-status text (018's seat sync loop keeps "Offline" here).</summary>
        public string Status { get; set; } = "";
        // settings that 018's callers set and that this stand-in keeps without acting on them (the same request goes out)
        public bool HasAuth { get; set; }
        public bool BasicAuthen { get; set; }
        public HttpRequestType RequestType { get; set; }
        public bool HandleCookies { get; set; }
        public bool IsDecode { get; set; }
        public int BY { get; set; }
        public bool SYNC { get; set; }
        public bool IsSwtData { get; set; }
        public int ReqMode { get; set; }
        public int Method { get; set; }
        public WebHeaderCollection Headers { get; private set; } = new WebHeaderCollection();
        public long ContentLength { get; private set; }

        readonly WebHeaderCollection requestHeaders = new WebHeaderCollection();

        /// <summary>A header sent with the request (017's channel settings send their tokens and data in headers).</summary>
        public void AddHeader(string name, string value) => requestHeaders[name] = value ?? "";

        public void AddPostKey(string key, string value) => fields.Add(new KeyValuePair<string, object>(key, value ?? ""));

        /// <summary>A file field (multipart) read from disk; false, with ErrorMsg, when the file cannot be read.</summary>
        public bool AddPostFile(string key, string fileName)
        {
            try
            {
                fields.Add(new KeyValuePair<string, object>(key, new KeyValuePair<string, byte[]>(Path.GetFileName(fileName), File.ReadAllBytes(fileName))));
                return true;
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>A file field (multipart) from an already packed stream.</summary>
        public bool AddPostZipFile(string key, Stream data)
        {
            var ms = new MemoryStream();
            data.Position = 0;
            data.CopyTo(ms);
            fields.Add(new KeyValuePair<string, object>(key, new KeyValuePair<string, byte[]>(key + ".zip", ms.ToArray())));
            return true;
        }

        public string GetUrl(string url)
        {
            using (var sr = GetUrlStream(url))
                return sr == null ? "" : sr.ReadToEnd();
        }

        public StreamReader GetUrlStream(string url)
        {
            var reader = Send(url);
            for (int i = 0; reader == null && i < RetryTimes; i++) reader = Send(url);
            return reader;
        }

        StreamReader Send(string url)
        {
            Error = false;
            ErrorMsg = "";
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.KeepAlive = KeepAlive;
                request.AllowAutoRedirect = EnableRedirect;
                request.Timeout = Timeout * 1000;
                foreach (string name in requestHeaders)
                {
                    var value = requestHeaders[name];
                    switch (name.ToLowerInvariant())
                    {
                        case "user-agent": request.UserAgent = value; break;
                        case "referer": request.Referer = value; break;
                        case "accept": request.Accept = value; break;
                        case "content-type": request.ContentType = value; break;
                        case "content-length": break;
                        default: request.Headers[name] = value; break;
                    }
                }
                if (fields.Count > 0)
                {
                    request.Method = "POST";
                    byte[] body;
                    if (PostMode == 2)
                    {
                        var boundary = "----" + DateTime.Now.Ticks.ToString("x");
                        request.ContentType = "multipart/form-data; boundary=" + boundary;
                        var ms = new MemoryStream();
                        foreach (var f in fields)
                        {
                            var head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"";
                            byte[] data;
                            if (f.Value is KeyValuePair<string, byte[]> file)
                            {
                                head += "; filename=\"" + file.Key + "\"\r\nContent-Type: application/octet-stream";
                                data = file.Value;
                            }
                            else data = Encoding.UTF8.GetBytes((string)f.Value);
                            var h = Encoding.UTF8.GetBytes(head + "\r\n\r\n");
                            ms.Write(h, 0, h.Length);
                            ms.Write(data, 0, data.Length);
                            ms.Write(Encoding.ASCII.GetBytes("\r\n"), 0, 2);
                        }
                        var end = Encoding.ASCII.GetBytes("--" + boundary + "--\r\n");
                        ms.Write(end, 0, end.Length);
                        body = ms.ToArray();
                    }
                    else
                    {
                        request.ContentType = "application/x-www-form-urlencoded";
                        var sb = new StringBuilder();
                        foreach (var f in fields)
                            sb.Append(sb.Length > 0 ? "&" : "").Append(HttpUtility.UrlEncode(f.Key)).Append('=').Append(HttpUtility.UrlEncode(f.Value as string ?? ""));
                        body = Encoding.UTF8.GetBytes(sb.ToString());
                    }
                    request.ContentLength = body.Length;
                    using (var rs = request.GetRequestStream()) rs.Write(body, 0, body.Length);
                }
                var response = (HttpWebResponse)request.GetResponse();
                Headers = response.Headers;
                ContentLength = response.ContentLength;
                // The reply is read whole and the response closed: callers keep the reader open.
                var reply = new MemoryStream();
                using (response) using (var rs = response.GetResponseStream()) rs.CopyTo(reply);
                reply.Position = 0;
                return new StreamReader(reply, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                Error = true;
                ErrorMsg = ex.Message;
                Headers = new WebHeaderCollection();
                return null;
            }
        }

        public MemoryStream jieya_Stream(StreamReader sr, bool noz)
        {
            var raw = new MemoryStream();
            sr.BaseStream.CopyTo(raw);
            raw.Position = 0;
            if (noz) return raw;
            var result = new MemoryStream();
            if (raw.Length > 0)
                using (var z = new DeflateStream(raw, CompressionMode.Decompress, true)) z.CopyTo(result);
            result.Position = 0;
            return result;
        }
    }

    /// <summary>The body kind a caller asks for (018's callers name only Json).</summary>
    public enum HttpRequestType { Json }
}
