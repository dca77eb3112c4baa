// 018 (EllaTec): stands in for a site's chat server where it hands a seat's quick replies (快捷回复) to the client:
// {seat host}/api/client/loaddata (Dal/DaoSwtQuick.DownLoadQuickFromServer / GetQuickFromServer: ot = site id without its
// first three characters, ut = "skill" (a seat) or "master" (the site's shared ones, userid ""), userid, UpdateTicks).
// quickreplies.json in the data folder: {"LZA10000001": {"ticks": 638700000000000000, "replies": [{"id": 1, "title":
// "问候", "pid": "", "html": "", "level": 0, "userid": "agent1"}, {"id": 2, "title": "你好", "pid": "1", "html": "您好",
// "level": 0, "userid": "agent1"}]}}: the answer is one line per reply of that owner, eight space-separated URL-encoded
// fields (id, title, parent id, code, modifiers, keys, html, level), deflate-packed with Content-Encoding gzip (the form
// the caller unpacks), and the header ServerTimeTicks = "ticks" (the version the client stamps on its file; the seat's
// sign-in answer "cannt" should give the same value).
// And the archives server's tags of a seat pulled at login: {SWT_ARCHIVES_SERVER_HOST}/Lr/GetTagById (Dal/DaoTag.InitTag:
// {"appcode": "LR_CLIENT", "data": LrPoint DES of {"tag": seat, "id": sn, "websiteid": site}, key = the appcode, IV the
// client's ArchivesServer key "87654321", Base64}): tags.json {"LZA10000001": {"rows": [{"id": 1, "name": "意向", "dsflag":
// "0", "ordernum": 1}], "cat_rows": [...]}} gives {"code": "0000", "data": the site's object, DES with the site id as key};
// a site without tags: code "1001".
using System;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecQuickServer
    {
        [Route("/api/client/loaddata")]
        static string LoadQuick(Request r)
        {
            string ot = r["ot"] ?? "", owner = r["userid"] ?? "";
            var site = ((JObject)Store.Read("quickreplies", new JObject())).Properties()
                .FirstOrDefault(p => p.Name.Length > 3 && p.Name.Substring(3) == ot)?.Value as JObject ?? new JObject();
            var lines = string.Concat(((site["replies"] as JArray) ?? new JArray()).OfType<JObject>()
                .Where(q => ((string)q["userid"] ?? "") == owner)
                .Select(q => string.Join(" ", new[] { "id", "title", "pid", "code", "modifiers", "keys", "html", "level" }
                    .Select(k => HttpUtility.UrlEncode((string)q[k] ?? ""))) + "\n"));
            var packed = new System.IO.MemoryStream();
            using (var z = new System.IO.Compression.DeflateStream(packed, System.IO.Compression.CompressionMode.Compress, true))
            {
                var bytes = System.Text.Encoding.UTF8.GetBytes(lines);
                z.Write(bytes, 0, bytes.Length);
            }
            r.ReplyHeaders["ServerTimeTicks"] = ((long?)site["ticks"] ?? 0).ToString();
            r.ReplyHeaders["Content-Encoding"] = "gzip";
            r.ReplyBody = packed.ToArray();
            return "";
        }
    
        [Route("/Lr/GetTagById")]
        static string GetTags(Request r)
        {
            JObject args;
            try { args = JObject.Parse(EllaTecTools.Open((string)r.Json?["data"] ?? "", (string)r.Json?["appcode"], "87654321")); }
            catch (Exception) { return new JObject { ["code"] = "1002", ["msg"] = "bad data" }.ToString(Newtonsoft.Json.Formatting.None); }
            string site = (string)args["websiteid"] ?? "";
            var tags = Store.Read("tags", new JObject())[site] as JObject;
            if (tags == null) return new JObject { ["code"] = "1001", ["msg"] = "no tags for " + site }.ToString(Newtonsoft.Json.Formatting.None);
            return new JObject { ["code"] = "0000", ["data"] = EllaTecTools.Seal(tags.ToString(Newtonsoft.Json.Formatting.None), site, "87654321") }.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
