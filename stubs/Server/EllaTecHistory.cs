// Stand-in for the seat host's history download (ModSwtDownHistory: POST {host}/chatproj/serhis.aspx?sn=..., the
// automatic sync /chatproj/sermainhis.aspx), read from the chat relay's store chats.json (written by EllaTecChat.cs).
// The request carries a zlib-packed file field "histick": the site (8 characters after the prefix) and the month's
// first day (ticks), each encrypted with the program's SystemPara.EncryptKey (LREncrypt: DES, key and IV from the MD5
// of the key; the key is the decrypt of a placeholder, "" in this build), then the step (chat_first, chat, history,
// loginlog, count), the step's saved tick, line and file, an empty line and the seat's sn.
// The answer's Content-Type is the control code the downloader reads: "application/chat-octet-stream" with one
// package of the month's chats (headers FileCount, FileIndex, LineCount, histick; body zlib-packed UTF-8 lines, one a
// message: sid cid cname operator kind ticks text, each field HTML-encoded with its spaces as &#32;, as
// DaoSwtDownHistory.SaveData reads them), or "409-skip-<step>" when a step has nothing (no chats newer than the saved
// tick, and always for history, loginlog and count, which the stand-in does not keep). A request whose histick cannot
// be read gets no Content-Type (the downloader stops with "没有Content-Type").
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecHistory
    {
        /// <summary>SystemPara.EncryptKey of this build (the decrypt of a placeholder cipher gives "").</summary>
        const string EncryptKey = "";

        [Route("/chatproj/serhis.aspx")]
        [Route("/chatproj/sermainhis.aspx")]
        static string Download(Request r)
        {
            string[] lines;
            string site;
            DateTime month;
            try
            {
                lines = Unpack(r.Files["histick"]).Replace("\r", "").Split('\n');
                site = Decrypt(lines[0]);
                month = new DateTime(long.Parse(Decrypt(lines[1])));
            }
            catch (Exception)
            {
                return "histick missing or unreadable";
            }
            string step = lines[2];
            if (!step.StartsWith("chat"))
            {
                r.ReplyHeaders["Content-Type"] = "409-skip-" + step;
                return "";
            }
            // the saved chat tick is the id of the last message delivered: only newer ones are sent
            long.TryParse(lines.Length > 3 ? lines[3] : "0", out long lastId);
            var body = new StringBuilder();
            int count = 0;
            long maxId = lastId;
            foreach (var chat in Store.Read("chats").OfType<JObject>().Where(c => ((string)c["siteid"] ?? "").Length > 3
                && ((string)c["siteid"]).Substring(3) == site && InMonth((string)c["start"], month)))
            {
                foreach (var m in (chat["messages"] as JArray ?? new JArray()).OfType<JObject>().Where(m => (long)m["id"] > lastId).OrderBy(m => (long)m["id"]))
                {
                    var from = (string)m["from"];
                    body.Append(string.Join(" ", new[] {
                        Field((string)chat["sessionid"]), Field((string)chat["sessionid"]), Field((string)chat["visitor"]),
                        Field(from == "operator" ? (string)m["name"] : (string)chat["userid"]), ((int?)m["kind"] ?? 0).ToString(),
                        DateTime.Parse((string)m["time"]).Ticks.ToString(), Field((string)m["text"]) })).Append("\n");
                    count++;
                    maxId = Math.Max(maxId, (long)m["id"]);
                }
            }
            if (count == 0)
            {
                r.ReplyHeaders["Content-Type"] = "409-skip-chat";
                return "";
            }
            r.ReplyHeaders["Content-Type"] = "application/chat-octet-stream";
            r.ReplyHeaders["FileCount"] = "1";
            r.ReplyHeaders["FileIndex"] = "1";
            r.ReplyHeaders["LineCount"] = count.ToString();
            r.ReplyHeaders["histick"] = maxId.ToString();
            r.ReplyBody = Pack(body.ToString());
            return "";
        }

        static bool InMonth(string start, DateTime month)
        {
            DateTime t;
            return DateTime.TryParse(start, out t) && t.Year == month.Year && t.Month == month.Month;
        }

        /// <summary>HTML-encoded, spaces as &#32; (the lines are split on single spaces).</summary>
        static string Field(string s) => HttpUtility.HtmlEncode(s ?? "").Replace(" ", "&#32;");

        static string Decrypt(string text)
        {
            using (var des = Des())
            {
                var data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        static DES Des()
        {
            var hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(EncryptKey));
            var des = DES.Create();
            des.Key = hash.Take(8).ToArray();
            des.IV = hash.Skip(8).Take(8).ToArray();
            return des;
        }

        /// <summary>The zlib form that the program's ZipClass writes: a two-byte header, then deflate data.</summary>
        static string Unpack(byte[] zlib)
        {
            using (var z = new DeflateStream(new MemoryStream(zlib, 2, zlib.Length - 2), CompressionMode.Decompress))
            using (var sr = new StreamReader(z, Encoding.UTF8))
                return sr.ReadToEnd();
        }

        static byte[] Pack(string text)
        {
            var ms = new MemoryStream();
            ms.WriteByte(0x78);
            ms.WriteByte(0x9C);
            using (var z = new DeflateStream(ms, CompressionMode.Compress, true))
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                z.Write(bytes, 0, bytes.Length);
            }
            return ms.ToArray();
        }
    }
}
