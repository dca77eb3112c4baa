// 012 (SyvoNo, settings), fourth part: the site's IP address list (OC/IPUser.aspx), rows in syvono_ips
// ({siteid: [{id, ip3, ip4, ipfrom1, ipfrom2, tick, state, lng, oname}]}). act=load sends the rows newer than the
// client's tick as plain lines "id ip1 ip2 from1 from2 tick state lng oname jtime oip oipfrom" (ip1/ip2 the
// addresses as numbers, texts URL-encoded); add/edit take the posted deflated line "ww", del the fields id and state;
// the answer body holds "r|<new id>" (add) or "r|ok" (edit, del) and "t|<tick>"; a refusal is "r|err".
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SyvoNo4
    {
        static long IpNumber(string ip)
        {
            if (!IPAddress.TryParse(ip, out var a)) return 0;
            var b = a.GetAddressBytes();
            return ((long)b[0] << 24) | ((long)b[1] << 16) | ((long)b[2] << 8) | b[3];
        }

        static string Inflate(byte[] data)
        {
            using (var z = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var sr = new StreamReader(z, Encoding.UTF8)) return sr.ReadToEnd();
        }

        [Route("/OC/IPUser.aspx")]
        static string IPUser(Request r)
        {
            var siteid = r["siteid"] ?? "";
            var all = (JObject)Store.Read("syvono_ips", new JObject());
            var rows = all[siteid] as JArray ?? new JArray();
            var act = r["act"];
            if (act == "load")
            {
                long.TryParse(r["tick"], out var tick);
                r.ReplyHeaders["r"] = "ok";
                return string.Join("\n", rows.Children<JObject>().Where(o => (long)o["tick"] > tick).Select(o => string.Join(" ",
                    (string)o["id"], IpNumber((string)o["ip3"]), IpNumber((string)o["ip4"]), HttpUtility.UrlEncode((string)o["ipfrom1"]),
                    HttpUtility.UrlEncode((string)o["ipfrom2"]), (string)o["tick"], (string)o["state"], HttpUtility.UrlEncode((string)o["lng"]),
                    HttpUtility.UrlEncode((string)o["oname"]), DateTime.Now.Ticks, "", "")));
            }
            long next = rows.Children<JObject>().Select(o => (long)o["tick"]).DefaultIfEmpty(0).Max() + 1;
            if (act == "add" || act == "edit")
            {
                if (!r.Files.TryGetValue("ww", out var file)) { r.ReplyHeaders["r"] = "err"; return "r|err"; }
                var f = Inflate(file).Split(' ');
                if (act == "add")
                {
                    if (f.Length < 5 || IpNumber(f[0]) == 0 || IpNumber(f[1]) == 0) { r.ReplyHeaders["r"] = "err"; return "r|err"; }
                    var id = rows.Children<JObject>().Select(o => (int)o["id"]).DefaultIfEmpty(0).Max() + 1;
                    rows.Add(new JObject { ["id"] = id, ["ip3"] = f[0], ["ip4"] = f[1], ["ipfrom1"] = HttpUtility.UrlDecode(f[2]), ["ipfrom2"] = HttpUtility.UrlDecode(f[3]),
                        ["tick"] = next, ["state"] = 0, ["lng"] = HttpUtility.UrlDecode(f[4]), ["oname"] = r["oname"] });
                    r.ReplyHeaders["r"] = id.ToString();
                }
                else
                {
                    var row = rows.Children<JObject>().FirstOrDefault(o => (string)o["id"] == f[0]);
                    if (row == null || f.Length < 6) return "r|err";
                    row["ip3"] = f[1]; row["ip4"] = f[2]; row["ipfrom1"] = HttpUtility.UrlDecode(f[3]); row["ipfrom2"] = HttpUtility.UrlDecode(f[4]);
                    row["state"] = f[5]; row["tick"] = next;
                }
            }
            else if (act == "del")
            {
                var row = rows.Children<JObject>().FirstOrDefault(o => (string)o["id"] == r["id"]);
                if (row == null) return "r|err";
                row["state"] = r["state"]; row["tick"] = next;
            }
            else { r.ReplyHeaders["r"] = "err"; return "r|err"; }
            all[siteid] = rows;
            Store.Write("syvono_ips", all);
            return "r|" + (act == "add" ? r.ReplyHeaders["r"] : "ok") + "\nt|" + next;
        }
    }
}
