// Stand-in for the vendor's servers, which are not in the repo. It listens on 127.0.0.1 at the port that its
// command line gives (Server.exe PORT [DATA_FOLDER]) and answers only the endpoints that the code calls:
// each handler is a static method with [Route("/path")] in a file of this folder, doing the real work over
// the data folder of JSON files (what is saved is stored, what is asked for is read back or computed).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public string Path { get; }
        public RouteAttribute(string path) { Path = path.ToLowerInvariant(); }
    }

    /// <summary>One call: the query string and the form or JSON body, as one set of named values.</summary>
    public class Request
    {
        public string Path;
        public string Body;
        public NameValueCollection Values = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
        public JToken Json;
        /// <summary>The file fields of a multipart/form-data body, by field name.</summary>
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Headers of the answer (some callers read their result from a header such as "r").</summary>
        public NameValueCollection ReplyHeaders = new NameValueCollection();
        /// <summary>Headers of the call (some callers send their data in request headers).</summary>
        public NameValueCollection Headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
        /// <summary>A binary answer body; when set it is sent instead of the returned text.</summary>
        public byte[] ReplyBody;
        public string this[string name] => Values[name] ?? (Json as JObject)?[name]?.ToString();
    }

    /// <summary>The data folder: one JSON file a collection.</summary>
    public static class Store
    {
        public static string Folder = "server-data";
        static readonly object gate = new object();

        public static JToken Read(string name, JToken empty = null)
        {
            var file = Path.Combine(Folder, name + ".json");
            lock (gate) return File.Exists(file) ? JToken.Parse(File.ReadAllText(file)) : empty ?? new JArray();
        }

        public static void Write(string name, JToken value)
        {
            var file = Path.Combine(Folder, name + ".json");
            lock (gate)
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(file, value.ToString(Formatting.Indented));
            }
        }
    }

    public static class Server
    {
        static readonly Dictionary<string, MethodInfo> routes = typeof(Server).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .SelectMany(m => m.GetCustomAttributes<RouteAttribute>().Select(r => new { r.Path, m }))
            .ToDictionary(x => x.Path, x => x.m);

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? args[0] : "8080";
            if (args.Length > 1) Store.Folder = args[1];
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port + ", data in " + Path.GetFullPath(Store.Folder));
            while (true)
            {
                var context = listener.GetContext();
                try { Answer(context); }
                catch (Exception ex) { Console.WriteLine(ex); }
            }
        }

        static void Answer(HttpListenerContext context)
        {
            // a doubled slash (host + "/api/...") reaches the same page
            var request = new Request { Path = System.Text.RegularExpressions.Regex.Replace(context.Request.Url.AbsolutePath, "/{2,}", "/") };
            var raw = new MemoryStream();
            context.Request.InputStream.CopyTo(raw);
            request.Body = Encoding.UTF8.GetString(raw.ToArray());
            request.Headers.Add(context.Request.Headers);
            request.Values.Add(HttpUtility.ParseQueryString(context.Request.Url.Query));
            var body = request.Body.Trim();
            var type = context.Request.ContentType ?? "";
            if (type.StartsWith("multipart/form-data"))
                ReadMultipart(raw.ToArray(), type.Substring(type.IndexOf("boundary=") + 9), request);
            else if (body.StartsWith("{") || body.StartsWith("["))
                try { request.Json = JToken.Parse(body); } catch (JsonException) { }
            else if (body.Length > 0)
                request.Values.Add(HttpUtility.ParseQueryString(body));
            string answer;
            int status = 200;
            var handler = routes.TryGetValue(request.Path.ToLowerInvariant(), out var exact) ? exact
                : routes.Where(r => r.Key.EndsWith("/") && request.Path.ToLowerInvariant().StartsWith(r.Key)).OrderByDescending(r => r.Key.Length).Select(r => r.Value).FirstOrDefault();
            if (handler != null)
                answer = Convert.ToString(handler.Invoke(null, new object[] { request }));
            else { status = 404; answer = "no stand-in for " + request.Path; }
            Console.WriteLine(context.Request.HttpMethod + " " + request.Path + " -> " + status);
            var bytes = request.ReplyBody ?? Encoding.UTF8.GetBytes(answer ?? "");
            foreach (string key in request.ReplyHeaders) context.Response.AddHeader(key, request.ReplyHeaders[key]);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            // a route that names its own Content-Type keeps it (the history download reads its control codes there)
            if (request.ReplyHeaders["Content-Type"] == null) context.Response.ContentType = "text/plain; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
            /// <summary>Splits a multipart body: text fields go to Values, file fields (with a filename) to Files.</summary>
        static void ReadMultipart(byte[] data, string boundary, Request request)
        {
            var latin = Encoding.GetEncoding("ISO-8859-1");
            var text = latin.GetString(data);
            foreach (var part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                var split = part.IndexOf("\r\n\r\n");
                if (split < 0) continue;
                var head = part.Substring(0, split);
                var name = System.Text.RegularExpressions.Regex.Match(head, "name=\"([^\"]*)\"").Groups[1].Value;
                var value = latin.GetBytes(part.Substring(split + 4, Math.Max(0, part.Length - split - 6)));
                if (head.Contains("filename=")) request.Files[name] = value;
                else request.Values.Add(name, Encoding.UTF8.GetString(value));
            }
        }
    }
}
