// 012 (SyvoNo, settings), second part: the day summaries and keyword traffic (Point_URL), the channel and security
// configuration (SWT_SecurityProtection_HOST, PeldetraSecuritySettings_URL) and the configuration backup
// (oc/sendfile, oc/downfile), over the data folder: syvono_daysummary ({siteid: {yyyy-MM-dd: [items]}}),
// syvono_keylog ({siteid: [{time, ...}]}), syvono_commonconfig and syvono_security ({siteid: paramdata}),
// syvono_backups/<siteid>-<oname>.zip.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SyvoNo2
    {
        static string Fail(string error) => new JObject { ["success"] = false, ["error"] = error }.ToString(Formatting.None);

        static JObject Sites(string store) => (JObject)Store.Read(store, new JObject());

        /// <summary>
        /// The day's summaries of a site ({siteid, date}; a date that is not yyyy-MM-dd is an error), and the WeChat
        /// accounts bound for notices (syvono_wxbinds {siteid: [{id, openid, nickname, loginname}]}, a binding made when
        /// its QR code is scanned): createqrcode, getbindstate (state 1 once bound), getnickname, delwechat.
        /// </summary>
        [Route("/Services/OpenApi.ashx")]
        static string OpenApi(Request r)
        {
            if (r["action"] != "getdaysummary") return WeChat(r);
            if (!DateTime.TryParseExact(r["date"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                return Fail("date");
            var list = Sites("syvono_daysummary")[r["siteid"] ?? ""]?[r["date"]] as JArray ?? new JArray();
            return new JObject { ["success"] = true, ["error"] = "", ["list"] = list, ["count"] = list.Count }.ToString(Formatting.None);
        }

        static string WeChat(Request r)
        {
            var binds = Sites("syvono_wxbinds");
            var site = binds[r["siteid"] ?? ""] as JArray ?? new JArray();
            var all = binds.Properties().SelectMany(p => ((JArray)p.Value).Children<JObject>());
            switch (r["action"])
            {
                case "createqrcode":
                    if (string.IsNullOrEmpty(r["id"]) || string.IsNullOrEmpty(r["loginname"])) return Fail("id, loginname");
                    return new JObject { ["success"] = true, ["error"] = "", ["data"] = "bind:" + r["siteid"] + ":" + r["loginname"] + ":" + r["id"] }.ToString(Formatting.None);
                case "getbindstate":
                    var bound = all.FirstOrDefault(b => (string)b["id"] == r["id"]);
                    return new JObject { ["success"] = true, ["error"] = "", ["state"] = bound == null ? 0 : 1, ["msg"] = bound == null ? "waiting" : "bound",
                        ["list"] = new JArray(all.Where(b => (string)b["id"] == r["id"])) }.ToString(Formatting.None);
                case "getnickname":
                    return new JObject { ["success"] = true, ["error"] = "", ["list"] = site }.ToString(Formatting.None);
                case "delwechat":
                    var gone = site.Children<JObject>().Where(b => (r["openid"] ?? "").Split(',').Contains((string)b["openid"])).ToList();
                    if (gone.Count == 0) return Fail("no such openid");
                    gone.ForEach(b => b.Remove());
                    binds[r["siteid"]] = site;
                    Store.Write("syvono_wxbinds", binds);
                    return new JObject { ["success"] = true, ["error"] = "", ["list"] = site }.ToString(Formatting.None);
            }
            return Fail("unknown action " + r["action"]);
        }

        /// <summary>Keyword traffic of a site between starttime and endtime, one page (pageindex from 1, pagesize).</summary>
        [Route("/Services/KeyLog.ashx")]
        static string KeyLog(Request r)
        {
            if (!DateTime.TryParse(r["starttime"], out var from) || !DateTime.TryParse(r["endtime"], out var to)) return Fail("time");
            var rows = (Sites("syvono_keylog")[r["siteid"] ?? ""] as JArray ?? new JArray()).Children<JObject>()
                .Where(o => DateTime.TryParse((string)o["time"], out var t) && t >= from && t <= to).ToList();
            int size = Math.Max(1, int.TryParse(r["pagesize"], out var s) ? s : 20), index = Math.Max(1, int.TryParse(r["pageindex"], out var i) ? i : 1);
            return new JObject
            {
                ["success"] = true, ["error"] = "", ["total"] = rows.Count, ["totalPage"] = (rows.Count + size - 1) / size,
                ["list"] = new JArray(rows.Skip((index - 1) * size).Take(size))
            }.ToString(Formatting.None);
        }

        static string KeepParam(Request r, string store)
        {
            var data = r["paramdata"];
            if (string.IsNullOrEmpty(data)) return Fail("paramdata");
            JToken parsed;
            try { parsed = JToken.Parse(data); } catch (JsonException) { return Fail("paramdata is not JSON"); }
            var all = Sites(store);
            all[r["siteid"] ?? ""] = parsed;
            Store.Write(store, all);
            return new JObject { ["success"] = true, ["data"] = parsed }.ToString(Formatting.None);
        }

        /// <summary>The site's channel configuration (act=setdata, paramdata JSON): stored and echoed.</summary>
        [Route("/api/CommonConfigData.ashx")]
        static string CommonConfigData(Request r) => r["act"] == "setdata" ? KeepParam(r, "syvono_commonconfig") : Fail("act");

        /// <summary>The site's security package: act=setdata stores paramdata, act=getdata reads it back.</summary>
        [Route("/api/MisaToSecurityData.ashx")]
        static string MisaToSecurityData(Request r)
        {
            if (r["act"] == "setdata") return KeepParam(r, "syvono_security");
            var data = Sites("syvono_security")[r["siteid"] ?? ""];
            return data == null ? Fail("nodata") : new JObject { ["success"] = true, ["data"] = data }.ToString(Formatting.None);
        }

        static string BackupFile(Request r) => Path.Combine(Store.Folder, "syvono_backups", (r["siteid"] ?? "") + "-" + (r["oname"] ?? "") + ".zip");

        /// <summary>A configuration backup (file File1) of an operator: kept as the operator's one backup.</summary>
        [Route("/oc/sendfile.aspx")]
        static string SendFile(Request r)
        {
            if (!r.Files.TryGetValue("File1", out var zip) || zip.Length == 0) { r.ReplyHeaders["r"] = "no file"; return ""; }
            Directory.CreateDirectory(Path.GetDirectoryName(BackupFile(r)));
            File.WriteAllBytes(BackupFile(r), zip);
            r.ReplyHeaders["r"] = "bakdata ok";
            return "";
        }

        /// <summary>The operator's backup back (act=restoredata); none yet is "nodata".</summary>
        [Route("/oc/downfile.aspx")]
        static string DownFile(Request r)
        {
            if (!File.Exists(BackupFile(r))) { r.ReplyHeaders["r"] = "nodata"; return ""; }
            r.ReplyHeaders["r"] = "ok";
            r.ReplyBody = File.ReadAllBytes(BackupFile(r));
            return "";
        }
    }
}
