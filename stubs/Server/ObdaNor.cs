// Stand-in endpoints of 006 (ObdaNor, the mini-program console): the mini-program server (MnSettings, Client,
// AppletService, ReturnVisit, QrCode), the leaving-message server (postmsgapi) and the visitor-archive server
// (swtapi). Data: bd_clients, bd_chats, bd_msgs (seeded by hand: what the mini-program collected),
// bd_messages (leaving messages), bd_card, bd_para, bd_qrcodes, bd_returnvisits, bd_archives.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ObdaNorServer
    {
        static long Tick(JToken t) => long.TryParse((string)t ?? "0", out var v) ? v : 0;

        static JArray After(string name, JToken tick, string tickKey, Func<JToken, bool> filter, int limit) =>
            new JArray(((JArray)Store.Read(name)).Where(x => Tick(x[tickKey]) > Tick(tick) && filter(x))
                .OrderBy(x => Tick(x[tickKey])).Take(limit));

        static bool InMonth(JToken x, string key, JToken year, JToken month) =>
            DateTime.TryParse((string)x[key], out var d) && d.Year.ToString() == (string)year && d.Month.ToString() == (string)month;

        static JObject Ok(JObject o = null) { o = o ?? new JObject(); o["success"] = true; o["error"] = ""; return o; }

        [Route("/api/MnSettings.ashx")]
        static string MnSettings(Request r)
        {
            var j = r.Json as JObject ?? new JObject();
            switch (r["action"])
            {
                case "csyncdoc":
                {
                    var list = After("bd_clients", j["maxarchivetick"], "tick", x => true, (int?)j["pagesize"] ?? 200);
                    return new JObject { ["error"] = list.Count == 0 ? "no file" : "", ["list"] = list }.ToString();
                }
                case "csynchischat":
                case "csynchismsg":
                {
                    bool chat = r["action"] == "csynchischat";
                    var list = After(chat ? "bd_chats" : "bd_msgs", j["tick"], chat ? "Tick" : "tick",
                        x => InMonth(x, chat ? "CreateTime" : "createtime", j["year"], j["month"]), (int?)j["limit"] ?? 200);
                    return new JObject { ["retMsg"] = list.Count == 0 ? "no file" : "", ["List"] = list }.ToString();
                }
                case "upimg":
                {
                    var name = (string)j["siteid"] + "/" + Guid.NewGuid().ToString("N") + (string)j["fileex"];
                    var images = (JArray)Store.Read("bd_images");
                    images.Add(new JObject { ["imgurl"] = name, ["bytes"] = ((string)j["file"] ?? "").Length * 3 / 4 });
                    Store.Write("bd_images", images);
                    return new JObject { ["success"] = true, ["imgurl"] = name }.ToString();
                }
                case "savepara":
                {
                    var para = (JObject)Store.Read("bd_para", new JObject());
                    foreach (var s in (JArray)j["settings"] ?? new JArray()) para[(string)s["key"]] = s["value"];
                    Store.Write("bd_para", para);
                    return Ok().ToString();
                }
                case "getpara":
                {
                    var para = (JObject)Store.Read("bd_para", new JObject());
                    var o = new JObject();
                    foreach (var k in (JArray)j["keys"] ?? new JArray()) o[(string)k] = para[(string)k] ?? "";
                    return o.ToString();
                }
                case "getcard":
                    return Store.Read("bd_card", new JObject()).ToString();
                case "upcard":
                case "upfirstmsg":
                {
                    var card = (JObject)Store.Read("bd_card", new JObject());
                    foreach (var p in j.Properties()) card[p.Name] = p.Value;
                    Store.Write("bd_card", card);
                    return Ok().ToString();
                }
                case "getparanew":   // 012: a site's robot settings (the keys asked); a site the data folder does not hold is "no site"
                case "saveparanew":  // 012: stores the settings JSON of a held site
                {
                    var robots = (JObject)Store.Read("syvono_robot", new JObject());
                    var site = robots[(string)j["siteid"] ?? ""] as JObject;
                    if (site == null) return new JObject { ["success"] = false, ["error"] = "no site" }.ToString();
                    if (r["action"] == "saveparanew")
                    {
                        robots[(string)j["siteid"]] = JObject.Parse((string)j["settings"]);
                        Store.Write("syvono_robot", robots);
                        return Ok().ToString();
                    }
                    var o = Ok();
                    foreach (var k in (JArray)j["keys"] ?? new JArray()) o[(string)k] = site[(string)k] ?? "";
                    return o.ToString();
                }
            }
            return new JObject { ["success"] = false, ["error"] = "unknown action" }.ToString();
        }

        [Route("/api/Client.ashx")]
        static string Client(Request r)
        {
            var j = (JObject)r.Json;
            var clients = (JArray)Store.Read("bd_clients");
            var c = clients.FirstOrDefault(x => (string)x["cid"] == (string)j["cid"]);
            if (c == null) return new JObject { ["success"] = false, ["error"] = "no visitor " + j["cid"] }.ToString();
            foreach (var k in new[] { "mobile", "wechatcode", "remark", "qq", "age", "tick" }) c[k] = j[k];
            Store.Write("bd_clients", clients);
            return Ok().ToString();
        }

        [Route("/api/AppletService.ashx")]
        static string AppletService(Request r)
        {
            var visits = (JArray)Store.Read("bd_returnvisits");
            var v = (JObject)r.Json.DeepClone();
            v["createtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            visits.Add(v);
            Store.Write("bd_returnvisits", visits);
            var mine = new JArray(visits.Where(x => (string)x["cid"] == (string)v["cid"] && (string)x["siteid"] == (string)v["siteid"])
                .Select(x => new JObject { ["title"] = x["title"], ["content"] = x["content"], ["formidcreatetime"] = x["createtime"], ["user"] = x["username"] }));
            return Ok(new JObject { ["huifangon"] = v["createtime"], ["mark1"] = mine.ToString(Formatting.None), ["huifangcount"] = mine.Count }).ToString();
        }

        [Route("/api/ReturnVisit.ashx")]
        static string ReturnVisit(Request r)
        {
            var visits = (JArray)Store.Read("bd_returnvisits");
            if (r["action"] == "batchpushservice")
            {
                var v = (JObject)r.Json.DeepClone();
                v["createtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                v["batch"] = true;
                visits.Add(v);
                Store.Write("bd_returnvisits", visits);
                return Ok().ToString();
            }
            var site = (string)r.Json?["siteid"];
            var list = new JArray(visits.Where(x => (string)x["siteid"] == site));
            return Ok(new JObject { ["list"] = list, ["total"] = list.Count }).ToString();
        }

        [Route("/api/QrCode.ashx")]
        static string QrCode(Request r)
        {
            var j = r.Json as JObject ?? new JObject();
            var codes = (JArray)Store.Read("bd_qrcodes");
            switch (r["action"])
            {
                case "getqrcode":
                {
                    int size = Math.Max(1, (int?)j["pagesize"] ?? (int?)j["limit"] ?? 10), page = Math.Max(1, (int?)j["curpage"] ?? (int?)j["pageindex"] ?? 1);
                    var mine = codes.Where(x => (string)x["siteid"] == (string)j["siteid"]).ToList();
                    return Ok(new JObject { ["total"] = mine.Count, ["totalPage"] = (mine.Count + size - 1) / size,
                        ["list"] = new JArray(mine.Skip((page - 1) * size).Take(size)) }).ToString();
                }
                case "addqrcode":
                    codes.Add(j); Store.Write("bd_qrcodes", codes); return Ok().ToString();
                case "editqrcode":
                case "delqrcode":
                {
                    var key = (string)j["guid"] ?? (string)j["id"];
                    var old = codes.FirstOrDefault(x => ((string)x["guid"] ?? (string)x["id"]) == key);
                    if (old == null) return new JObject { ["success"] = false, ["error"] = "no qr code " + key }.ToString();
                    if (r["action"] == "editqrcode") foreach (var p in j.Properties()) old[p.Name] = p.Value; else old.Remove();
                    Store.Write("bd_qrcodes", codes);
                    return Ok().ToString();
                }
                case "getqransdata":
                    return Ok(new JObject { ["list"] = new JArray(((JArray)Store.Read("bd_qrscans")).Where(x => (string)x["siteid"] == r["siteid"])) }).ToString();
            }
            return new JObject { ["success"] = false, ["error"] = "unknown action" }.ToString();
        }

        // The body is LRPoint-encrypted: DES, key = apptype + the client's key placeholder for the act + appid (first 8 bytes), IV = first
        // 8 bytes of the client's LRPoint key (NewSwtKey), base64.
        static string Decrypt(string body, string key)
        {
            var des = new DESCryptoServiceProvider { Key = Pad(key), IV = Pad("12345678") };
            var data = Convert.FromBase64String(body.Trim());
            return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }
        static byte[] Pad(string s) { var b = new byte[8]; var u = Encoding.UTF8.GetBytes(s); Array.Copy(u, b, Math.Min(8, u.Length)); return b; }

        [Route("/api/postmsgapi.ashx")]
        static string PostMsg(Request r)
        {
            var messages = (JArray)Store.Read("bd_messages");
            var j = JObject.Parse(Decrypt(r.Body, r["apptype"] + (r["act"] == "synchistory" ? "SIGN_KEY_PLACEHOLDER" : "KEY_PLACEHOLDER") + r["appid"]));
            if (r["act"] == "synchistory")
            {
                var ym = (string)j["yearmonth"];
                var list = new JArray(messages.Where(x => Tick(x["ticks"]) > Tick(j["ticks"]) &&
                    DateTime.TryParse((string)x["addtime"], out var d) && d.ToString("yyyyMM") == ym).OrderBy(x => Tick(x["ticks"])).Take((int?)j["limit"] ?? 200));
                return new JObject { ["resultcode"] = "0", ["data"] = list.ToString(Formatting.None) }.ToString();
            }
            var m = messages.FirstOrDefault(x => (string)x["id"] == (string)j["id"]);
            if (m == null) return new JObject { ["resultcode"] = "1", ["msg"] = "no message " + j["id"] }.ToString();
            foreach (var p in j.Properties()) m[p.Name] = p.Value;
            m["ticks"] = DateTime.Now.Ticks.ToString();
            Store.Write("bd_messages", messages);
            return new JObject { ["resultcode"] = "0", ["data"] = m.ToString(Formatting.None) }.ToString();
        }

        static string Encrypt(string text, string key, string iv)
        {
            var des = new DESCryptoServiceProvider { Key = Pad(key), IV = Pad(iv) };
            var data = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
        }

        // Visitor archives: "info" is LRPoint-encrypted with the act as key (old key placeholder as IV); the
        // record comes back encrypted with the site id as key.
        [Route("/api/swtapi.ashx")]
        static string SwtApi(Request r)
        {
            var act = (string)r.Json?["act"];
            var des = new DESCryptoServiceProvider { Key = Pad(act ?? ""), IV = Pad("swt87654367812345rs11python") };
            var raw = Convert.FromBase64String((string)r.Json?["info"] ?? "");
            var info = JObject.Parse(Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(raw, 0, raw.Length)));
            var archives = (JArray)Store.Read("bd_archives");
            var site = (string)info["siteid"];
            var old = archives.FirstOrDefault(x => (string)x["siteid"] == site && (string)x["id"] == (string)info["id"]);
            if (act == "get")
                return old == null ? new JObject { ["resultcode"] = "1", ["msg"] = "no archive " + info["id"] }.ToString()
                    : new JObject { ["resultcode"] = "0", ["info"] = Encrypt(old.ToString(Formatting.None), site, "swt87654367812345rs11python") }.ToString();
            if (old == null) archives.Add(old = new JObject());
            foreach (var p in info.Properties()) old[p.Name] = p.Value;
            Store.Write("bd_archives", archives);
            return new JObject { ["resultcode"] = "0" }.ToString();
        }
    }
}
