// 004 (CymeRia, reports): the settings and operator endpoints that PublicClass calls, over the data folder:
// cymeria_settings ({siteid: {key: value}}, the source and landing-page parameters and "sidkind", the chat kinds)
// and cymeria_operators ({siteid: {"departments": [{id, name}], "operators": [{name}]}}).
// The client posts multipart fields ("s" = sn first, then the keys; the source parameters are saved under "s" too,
// so a second "s" field is data), reads header "sint" (1 = data follows, 0 = saved)
// and a deflate-packed body: "key urlencoded-value" lines for settings, the OperatorsDS1 XML for operators.
// The site id is the path segment after the route, so these routes need Server.cs's prefix fallback (NOTE.txt).
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class CymeRia
    {
        static string Site(Request r, string route) => r.Path.Substring(route.Length).Split('/')[0];

        /// <summary>The data fields of a call: every field but the first "s" (the sn).</summary>
        static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>> Fields(Request r) =>
            r.Values.AllKeys.SelectMany(k => (r.Values.GetValues(k) ?? new string[0]).Skip(k == "s" ? 1 : 0)
                .Select(v => new System.Collections.Generic.KeyValuePair<string, string>(k, v)));

        static byte[] Deflate(string text)
        {
            var ms = new MemoryStream();
            using (var z = new DeflateStream(ms, CompressionLevel.Optimal, true)) { var b = Encoding.UTF8.GetBytes(text); z.Write(b, 0, b.Length); }
            return ms.ToArray();
        }

        [Route("/api/pullsettings/")]
        static string PullSettings(Request r)
        {
            var site = (Store.Read("cymeria_settings", new JObject())[Site(r, "/api/pullsettings/")] as JObject) ?? new JObject();
            var lines = Fields(r).Select(f => f.Key).Distinct().Where(k => site[k] != null).Select(k => k + " " + HttpUtility.UrlEncode((string)site[k]));
            r.ReplyHeaders["sint"] = "1";
            r.ReplyBody = Deflate(string.Join("\n", lines));
            return "";
        }

        [Route("/api/savesettings/")]
        static string SaveSettings(Request r)
        {
            var all = (JObject)Store.Read("cymeria_settings", new JObject());
            var id = Site(r, "/api/savesettings/");
            var site = (all[id] as JObject) ?? new JObject();
            foreach (var f in Fields(r)) site[f.Key] = f.Value;
            all[id] = site;
            Store.Write("cymeria_settings", all);
            r.ReplyHeaders["sint"] = "0";
            return "";
        }

        [Route("/api/pulloperators/")]
        static string PullOperators(Request r)
        {
            var site = (Store.Read("cymeria_operators", new JObject())[Site(r, "/api/pulloperators/")] as JObject) ?? new JObject();
            var xml = new XElement("OperatorsDS1",
                ((site["departments"] as JArray) ?? new JArray()).Select(d => new XElement("Serverkind", new XElement("id", (int)d["id"]), new XElement("name", (string)d["name"]))),
                ((site["operators"] as JArray) ?? new JArray()).Select(o => new XElement("Operators", new XElement("name", (string)o["name"]))));
            r.ReplyHeaders["sint"] = "1";
            r.ReplyBody = Deflate(xml.ToString());
            return "";
        }
    }
}
