// Stand-in endpoints of 013/014 (TalleRel, the WeChat mini-program console). The program's setting ServerHost
// (App.config) moves every address it names (*.example, the leaving-message host, the WeChat API) under the
// prefix /tallerel, so these routes do not meet 006's handlers of the same page names.
// Data: tr_clients, tr_chats, tr_msgs (seeded by hand: what the mini-program collected), tr_sites (site state
// for isopen), tr_returnvisits, tr_subscribes, tr_para, tr_card, tr_binds, tr_images, tr_qrscans,
// tr_archives (visitor archive server), tr_messages (leaving messages).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class TalleRelServer
    {
        static long Tick(JToken t) => long.TryParse((string)t ?? "0", out var v) ? v : 0;
        static JObject Ok(JObject o = null) { o = o ?? new JObject(); o["success"] = true; o["error"] = ""; return o; }
        static string Fail(string error) => new JObject { ["success"] = false, ["error"] = error }.ToString();
        static JObject Body(Request r) => r.Json as JObject ?? new JObject();
        static bool InMonth(JToken x, string key, JObject j) =>
            DateTime.TryParse((string)x[key], out var d) && d.Year.ToString() == (string)j["year"] && d.Month.ToString() == (string)j["month"];

        // rows of a collection after maxtick, oldest first, one page
        static JArray Page(string name, JObject j, string tickKey, Func<JToken, bool> filter) =>
            new JArray(((JArray)Store.Read(name)).Where(x => (string)x["siteid"] == (string)j["siteid"] && Tick(x[tickKey]) > Tick(j["maxtick"]) && filter(x))
                .OrderBy(x => Tick(x[tickKey])).Take((int?)j["pagesize"] ?? 200));

        [Route("/tallerel/api/Client.ashx")]
        static string Client(Request r)
        {
            var j = Body(r);
            switch (r["action"])
            {
                case "csyncdoc":
                    return Ok(new JObject { ["list"] = Page("tr_clients", j, "tick", x => true) }).ToString();
                case "csynchischat":
                    return Ok(new JObject { ["list"] = Page("tr_chats", j, "tick", x => InMonth(x, "createtime", j)), ["listDoc"] = new JArray() }).ToString();
                case "csynchismsg":
                    return Ok(new JObject { ["list"] = Page("tr_msgs", j, "tick", x => InMonth(x, "createtime", j)) }).ToString();
                case "updoc":
                {
                    var clients = (JArray)Store.Read("tr_clients");
                    var c = clients.FirstOrDefault(x => (string)x["cid"] == (string)j["cid"] && (string)x["siteid"] == (string)j["siteid"]);
                    if (c == null) return Fail("no visitor " + j["cid"]);
                    foreach (var k in new[] { "mobile", "remark", "wechatcode" }) c[k] = j[k];
                    Store.Write("tr_clients", clients);
                    return Ok().ToString();
                }
                case "getcompanyappid":
                    return SolmeRelServer.CompanyAppid(r);
                case "isopen":      // the site's licence state: never authorised here
                    return Fail("not authorised");
                case "getclientinfor":
                {
                    var cids = ((JArray)j["cids"] ?? new JArray()).Select(x => (string)x).ToList();
                    return Ok(new JObject { ["list"] = new JArray(((JArray)Store.Read("tr_clients")).Where(x => cids.Count == 0 || cids.Contains((string)x["cid"]))) }).ToString();
                }
                case "ifexistshtmlpage":
                    return Ok(new JObject { ["result"] = ((JArray)Store.Read("tr_images")).Any(x => (string)x["siteid"] == (string)j["siteid"] && (string)x["kind"] == "publicity") ? "1" : "0" }).ToString();
                case "pushmsg":
                    return Fail("not authorised");
            }
            return Fail("unknown action");
        }

        [Route("/tallerel/api/AppletService.ashx")]
        static string AppletService(Request r)
        {
            var j = Body(r);
            switch (r["action"])
            {
                case "pushservice":
                {
                    var visits = (JArray)Store.Read("tr_returnvisits");
                    var v = (JObject)j.DeepClone();
                    v["formidcreatetime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    visits.Add(v);
                    Store.Write("tr_returnvisits", visits);
                    var mine = new JArray(visits.Where(x => (string)x["cid"] == (string)j["cid"]).Select(x => new JObject { ["title"] = x["title"], ["formidcreatetime"] = x["formidcreatetime"] }));
                    return Ok(new JObject { ["callBackTimes"] = mine.ToString(Formatting.None) }).ToString();
                }
                case "sendsubscribe":
                {
                    var subs = (JArray)Store.Read("tr_subscribes");
                    var v = (JObject)j.DeepClone();
                    v["createtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    subs.Add(v);
                    Store.Write("tr_subscribes", subs);
                    return Ok().ToString();
                }
                case "gettoken":    // the mini-program's WeChat access token (third-party platform)
                    return Ok(new JObject { ["access_token"] = "token-" + j["siteid"], ["effectivetime"] = DateTime.Now.AddHours(2).ToString("yyyy-MM-dd HH:mm:ss") }).ToString();
            }
            return Fail("unknown action");
        }

        [Route("/tallerel/api/ReturnVisit.ashx")]
        static string ReturnVisit(Request r)
        {
            var j = Body(r);
            var site = (string)j["siteid"] ?? r["siteid"];
            var visits = (JArray)Store.Read("tr_returnvisits");
            switch (r["action"])
            {
                case "query":
                case "getreviewabouttoexpireinfor":
                {
                    var list = new JArray(visits.Where(x => (string)x["siteid"] == site).GroupBy(x => (string)x["cid"]).Select(g => new JObject { ["cid"] = g.Key, ["count"] = g.Count() }));
                    return Ok(new JObject { ["list"] = list, ["total"] = list.Count }).ToString();
                }
                case "querysubscribe":
                    return Ok(new JObject { ["list"] = new JArray(((JArray)Store.Read("tr_subscribes")).Where(x => (string)x["siteid"] == site)) }).ToString();
                case "batchpushservice":
                case "atestartreturnvisit":
                {
                    var v = (JObject)j.DeepClone();
                    v["formidcreatetime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    v["batch"] = r["action"];
                    visits.Add(v);
                    Store.Write("tr_returnvisits", visits);
                    return Ok().ToString();
                }
                case "deletecacheitem":
                {
                    int before = visits.Count;
                    foreach (var x in visits.Where(x => (string)x["siteid"] == site && (string)x["cid"] == (string)j["cid"]).ToList()) x.Remove();
                    Store.Write("tr_returnvisits", visits);
                    return before == visits.Count ? Fail("no cache item " + j["cid"]) : Ok().ToString();
                }
                case "ifshowredfdot":
                    return Ok(new JObject { ["result"] = visits.Any(x => (string)x["siteid"] == site) ? "1" : "0" }).ToString();
            }
            return Fail("unknown action");
        }

        [Route("/tallerel/api/MnSettings.ashx")]
        static string MnSettings(Request r)
        {
            var j = Body(r);
            var all = (JObject)Store.Read("tr_para", new JObject());
            var site = (string)j["siteid"] ?? "";
            var para = all[site] as JObject ?? new JObject();
            switch (r["action"])
            {
                case "savepara":
                    foreach (var s in (JArray)j["settings"] ?? new JArray()) para[(string)s["key"]] = s["value"];
                    all[site] = para;
                    Store.Write("tr_para", all);
                    return Ok().ToString();
                case "getpara":
                    return Ok(new JObject { ["list"] = new JArray(((JArray)j["keys"] ?? new JArray()).Select(k => new JObject { ["key"] = k, ["value"] = para[(string)k] ?? "" })) }).ToString();
                case "uppublicitypageimg":
                    return Image(j, "publicity");
            }
            return Fail("unknown action");
        }

        static string Image(JObject j, string kind)
        {
            var images = (JArray)Store.Read("tr_images");
            var name = "PublicityPage/" + j["siteid"] + "/" + Guid.NewGuid().ToString("N") + ((string)j["fileex"] ?? ".png");
            images.Add(new JObject { ["siteid"] = j["siteid"], ["kind"] = kind, ["imgurl"] = name });
            Store.Write("tr_images", images);
            return Ok(new JObject { ["imgurl"] = name }).ToString();
        }

        [Route("/tallerel/api/Crad.ashx")]
        static string Card(Request r)
        {
            var j = Body(r);
            var cards = (JObject)Store.Read("tr_card", new JObject());
            var site = (string)j["siteid"] ?? "";
            var card = cards[site] as JObject ?? new JObject();
            if (r["action"] == "getcard") return Ok(new JObject { ["card"] = card }).ToString();
            if (r["action"] != "upcardpara" && r["action"] != "upfirstmsg") return Fail("unknown action");
            foreach (var p in j.Properties()) card[p.Name] = p.Value;
            cards[site] = card;
            Store.Write("tr_card", cards);
            return Ok().ToString();
        }

        [Route("/tallerel/api/Appbind.ashx")]
        static string Appbind(Request r)
        {
            var j = Body(r);
            var site = r["siteid"] ?? (string)j["siteid"];
            var binds = (JArray)Store.Read("tr_binds");
            switch (r["action"])
            {
                case "get":
                    return Ok(new JObject { ["list"] = new JArray(binds.Where(x => (string)x["siteid"] == site)) }).ToString();
                case "save":
                case "update":
                {
                    var old = binds.FirstOrDefault(x => (string)x["siteid"] == site && (string)x["guid"] == (string)j["guid"]);
                    if (r["action"] == "update" && old == null) return Fail("no binding " + j["guid"]);
                    if (r["action"] == "save" && old != null) return Fail("binding " + j["guid"] + " exists");
                    if (old == null) { old = new JObject { ["siteid"] = site, ["createtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }; binds.Add(old); }
                    foreach (var p in j.Properties()) old[p.Name] = p.Value;
                    Store.Write("tr_binds", binds);
                    return Ok().ToString();
                }
                case "del":
                {
                    var guids = ((string)j["guid"] ?? "").Split(',');
                    var gone = binds.Where(x => (string)x["siteid"] == site && guids.Contains((string)x["guid"])).ToList();
                    if (gone.Count == 0) return Fail("no binding " + j["guid"]);
                    foreach (var x in gone) x.Remove();
                    Store.Write("tr_binds", binds);
                    return Ok().ToString();
                }
                case "upqrcode":
                    return Image(j, "qrcode");
                case "getqransdata":
                    return Ok(new JObject { ["list"] = new JArray(((JArray)Store.Read("tr_qrscans")).Where(x => (string)x["siteid"] == site)) }).ToString();
            }
            return Fail("unknown action");
        }

        // the robot function of the site (a paid function): never open here
        [Route("/tallerel/api/open.ashx")]
        static string Open(Request r) => Ok(new JObject { ["list"] = new JArray() }).ToString();

        // WeChat's mini-program code (third-party platform): a PNG the size of the request
        [Route("/tallerel/wxa/getwxacodeunlimit")]
        static string WxaCode(Request r)
        {
            if (string.IsNullOrEmpty(r["access_token"])) return new JObject { ["errcode"] = 40001, ["errmsg"] = "invalid credential" }.ToString();
            r.ReplyBody = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
            return "";
        }

        // LrPoint: DES-CBC, key and IV = the first 8 bytes of the key text and of the client's IV placeholder, base64
        static DESCryptoServiceProvider Des(string key, string iv) => new DESCryptoServiceProvider { Key = Pad(key), IV = Pad(iv) };
        static byte[] Pad(string s) { var b = new byte[8]; var u = Encoding.UTF8.GetBytes(s); Array.Copy(u, b, Math.Min(8, u.Length)); return b; }
        static string Decrypt(string text, string key, string iv)
        {
            var data = Convert.FromBase64String(text.Trim());
            return Encoding.UTF8.GetString(Des(key, iv).CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }
        static string Encrypt(string text, string key, string iv)
        {
            var data = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(Des(key, iv).CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
        }

        // the visitor-archive server: info encrypted with key act ("get"/"update"), answer with key siteid
        [Route("/tallerel/api/swtapi.ashx")]
        static string SwtApi(Request r)
        {
            const string iv = "<ARCHIVES_IV_PLACEHOLDER>";
            var j = Body(r);
            var act = (string)j["act"];
            var info = JObject.Parse(Decrypt((string)j["info"], act, iv));
            var archives = (JArray)Store.Read("tr_archives");
            var a = archives.FirstOrDefault(x => (string)x["siteid"] == (string)info["siteid"] && (string)x["id"] == (string)info["id"]);
            if (a == null) return new JObject { ["resultcode"] = "1", ["msg"] = "no archive " + info["id"] }.ToString();
            if (act == "get") return new JObject { ["resultcode"] = "0", ["info"] = Encrypt(a.ToString(Formatting.None), (string)info["siteid"], iv) }.ToString();
            foreach (var p in info.Properties()) if (p.Name != "visitortype" || (string)p.Value != "-1") a[p.Name] = p.Value;
            Store.Write("tr_archives", archives);
            return new JObject { ["resultcode"] = "0" }.ToString();
        }

        // the leaving-message server: body encrypted with key apptype + the client's sign-salt placeholder + appid
        [Route("/tallerel/api/postmsgapi.ashx")]
        static string PostMsg(Request r)
        {
            // 014 signs with its salt placeholder, 013 (SolmeRel) with its own
            JObject j;
            try { j = JObject.Parse(Decrypt(r.Body, r["apptype"] + "YOUR_SIGN_SALT" + r["appid"], "<DES_IV_PLACEHOLDER>")); }
            catch (Exception) { j = JObject.Parse(Decrypt(r.Body, r["apptype"] + "YOUR_KEY_SALT" + r["appid"], "<DES_IV_PLACEHOLDER>")); }
            var messages = (JArray)Store.Read("tr_messages");
            if (r["act"] == "synchistory")
            {
                var ym = (string)j["yearmonth"];
                var list = new JArray(messages.Where(x => (string)x["appid"] == r["appid"] && Tick(x["ticks"]) > Tick(j["ticks"]) &&
                    DateTime.TryParse((string)x["addtime"], out var d) && d.ToString("yyyyMM") == ym).OrderBy(x => Tick(x["ticks"])).Take((int?)j["limit"] ?? 200));
                return new JObject { ["resultcode"] = "0", ["data"] = list.ToString(Formatting.None) }.ToString();
            }
            var m = messages.FirstOrDefault(x => (string)x["id"] == (string)j["id"]);
            if (m == null) return new JObject { ["resultcode"] = "1", ["msg"] = "no message " + j["id"] }.ToString();
            foreach (var p in j.Properties()) if (p.Name != "yearmonth") m[p.Name] = p.Value;
            m["ticks"] = DateTime.Now.Ticks.ToString();
            Store.Write("tr_messages", messages);
            return new JObject { ["resultcode"] = "0", ["data"] = m.ToString(Formatting.None) }.ToString();
        }
    }
}
