// 012 (SyvoNo, settings), seventh part: the customer receive domains of a site (OC/*sitessettings.aspx), rows of ten
// space-separated fields "id domain window_title chatwin_log chatwin_long_link prologue0 prologue1 notewin_pls_fill
// notewin_prompt onames" in syvono_recvdomains ({siteid: [lines]}). Load answers "load ok" and the deflated lines;
// add takes the posted line "ww" (nine fields) and gives it the next id ("add ok"; "add err0" for a domain listed
// already); edit takes "ww" with the id last ("edit ok"); del takes the field id ("del ok").
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SyvoNo7
    {
        static JArray Rows(Request r, out JObject all)
        {
            all = (JObject)Store.Read("syvono_recvdomains", new JObject());
            return all[r["siteid"] ?? ""] as JArray ?? new JArray();
        }

        static string Save(Request r, JObject all, JArray rows, string answer)
        {
            all[r["siteid"] ?? ""] = rows;
            Store.Write("syvono_recvdomains", all);
            r.ReplyHeaders["r"] = answer;
            return "";
        }

        static string[] Posted(Request r) => r.Files.TryGetValue("ww", out var f) ? Encoding.UTF8.GetString(f).TrimEnd('\r', '\n').Split(' ') : new string[0];

        [Route("/OC/loadsitessettings.aspx")]
        static string Load(Request r)
        {
            var text = string.Join("\n", Rows(r, out _).Select(x => (string)x));
            var ms = new MemoryStream();
            using (var z = new DeflateStream(ms, CompressionLevel.Optimal, true)) { var b = Encoding.UTF8.GetBytes(text); z.Write(b, 0, b.Length); }
            r.ReplyBody = ms.ToArray();
            r.ReplyHeaders["r"] = "load ok";
            return "";
        }

        [Route("/OC/Addsitessettings.aspx")]
        static string Add(Request r)
        {
            var rows = Rows(r, out var all);
            var f = Posted(r);
            if (f.Length != 9 || f[0] == "") { r.ReplyHeaders["r"] = "add err1"; return ""; }
            if (rows.Any(x => ((string)x).Split(' ')[1] == f[0])) { r.ReplyHeaders["r"] = "add err0"; return ""; }
            var id = rows.Select(x => int.Parse(((string)x).Split(' ')[0])).DefaultIfEmpty(0).Max() + 1;
            rows.Add(id + " " + string.Join(" ", f));
            return Save(r, all, rows, "add ok");
        }

        [Route("/OC/Editsitessettings.aspx")]
        static string Edit(Request r)
        {
            var rows = Rows(r, out var all);
            var f = Posted(r);
            var row = f.Length == 10 ? rows.FirstOrDefault(x => ((string)x).Split(' ')[0] == f[9]) : null;
            if (row == null) { r.ReplyHeaders["r"] = "edit err"; return ""; }
            row.Replace(f[9] + " " + string.Join(" ", f.Take(9)));
            return Save(r, all, rows, "edit ok");
        }

        [Route("/OC/Delsitessettings.aspx")]
        static string Del(Request r)
        {
            var rows = Rows(r, out var all);
            var row = rows.FirstOrDefault(x => ((string)x).Split(' ')[0] == r["id"]);
            if (row == null) { r.ReplyHeaders["r"] = "del err"; return ""; }
            row.Remove();
            return Save(r, all, rows, "del ok");
        }
    }
}
