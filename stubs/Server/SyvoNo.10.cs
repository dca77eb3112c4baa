// 012 (SyvoNo, settings), quick replies: oc/OperatorCann.aspx, act "save public" / "save private", stores the posted set
// (file "cann": deflated lines of 8 tab-separated URL-encoded fields id, title, parentid, code, modifiers, keys, html, level)
// as the site's public set or the operator's own set in syvono_quick.json ({siteid: {"public"|oname: [line, ...]}}).
// The client reads header "r" ("save ok").
// Images: oc/SendImg.aspx keeps the posted file File1 as syvono_images/<siteid>/<filename> (header r "upload ok").
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SyvoNoQuick
    {
        [Route("/oc/OperatorCann.aspx")]
        static string OperatorCann(Request r)
        {
            var act = r["act"] ?? "";
            if (act != "save public" && act != "save private") { r.ReplyHeaders["r"] = "unknown act"; return ""; }
            if (!r.Files.TryGetValue("cann", out var zip)) { r.ReplyHeaders["r"] = "no data"; return ""; }
            string text;
            using (var z = new DeflateStream(new MemoryStream(zip), CompressionMode.Decompress))
            using (var sr = new StreamReader(z, Encoding.UTF8)) text = sr.ReadToEnd();
            var lines = text.Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            if (lines.Any(l => l.Split('\t').Length != 8)) { r.ReplyHeaders["r"] = "bad data"; return ""; }
            var all = (JObject)Store.Read("syvono_quick", new JObject());
            var site = all[r["siteid"] ?? ""] as JObject ?? new JObject();
            site[act == "save public" ? "public" : (r["oname"] ?? "")] = new JArray(lines);
            all[r["siteid"] ?? ""] = site;
            Store.Write("syvono_quick", all);
            r.ReplyHeaders["r"] = "save ok";
            return "";
        }

        [Route("/oc/SendImg.aspx")]
        static string SendImg(Request r)
        {
            var name = Path.GetFileName(r["filename"] ?? "");
            if (!r.Files.TryGetValue("File1", out var data) || data.Length == 0 || name == "") { r.ReplyHeaders["r"] = "no file"; return ""; }
            var folder = Path.Combine(Store.Folder, "syvono_images", Path.GetFileName(r["siteid"] ?? ""));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, name), data);
            r.ReplyHeaders["r"] = "upload ok";
            return "";
        }
    }
}
