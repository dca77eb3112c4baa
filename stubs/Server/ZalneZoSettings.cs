// 017 (ZalneZo), channel settings (MisaTo, issue 20), the pieces that came in last. Each channel server keeps what it is
// sent in the data folder, one array of rows a channel (path, form fields, JSON body and the headers that carry the
// data), and answers in the shape its caller parses. Settings (bin/ZalneZo.exe.config, appSettings) point here:
// - "saat" = .../api/jl (MisaTo.21 and the JL private/public categories post method, platID, info to the server root):
//   zalnezo_jl_forms; answers {"result":"ok"}.
// - SG_URL = .../api/sg/ (MisaTo.24-.26): switches and data in the headers Shoptoken, Destoken, Para (URL-encoded);
//   GetBaiduSwitchData_SG and SetBaiduSwitchData_SG answer the switch data as base64 JSON; the reply scripts (.25, form
//   TokenID, Obj, UserKey, SoftName to the root) answer {"Success":true}; the voice categories (.26,
//   mirolixTTS/account/*) {"success":true}. zalnezo_sg (rows), zalnezo_sg_switch (one object a token). No token: refused.
// - "#26888" = .../api/dyp (MisaTo.17: the path is a hidden string, so every call reaches the root): a JSON body is the
//   DY public parameters (kept, answered {"success":true}); headers #2848 (from), #2864 (the data, base64) answer base64
//   JSON {"success":true}. zalnezo_dyp.
// - KSRobot_URL = .../api/ks, KSApi_URL = .../api/ks, KS_URL = .../api/ks/ (MisaTo.14-.16, Added/AsyncGetKSPublic):
//   form token/data/userid (data URL-encoded JSON) or a JSON body; GetKSPublicpara answers the parameters saved last
//   with SaveKSPublicpara. zalnezo_ks; no token: {"result":false,"msg":"token"}.
// - api_url_v8 = .../api/v8/index.php (MisaTo.20: act=deleteuserset|modhuashu, form sn, token, moduleKey|jin_param):
//   zalnezo_v8; answers {"code":0}, without token {"code":1,"msg":"token"}.
// - zhbApi = .../api/zhb (MisaTo.18: headers authKey, sign, userId, timestamp): zalnezo_zhb; base64 JSON {"success":true}.
// - XHS_URL = .../api/xhs/ (MisaTo.11 posts its public parameters to the root: the path is a hidden string): kept in
//   zalnezo_xhs_public by token (the field #2886); GetXHSPublic / GetXHSPublicNew (query token) read them back.
// - url1 = .../api/wx (official accounts, MisaTo.10 and the category deletes: /m/api/Article/command_*, form token,
//   test = base64 JSON): zalnezo_wx; answers base64 JSON {"IsSuccess":true}.
// - LandingBriretro_URL = .../api/ldy/ (MisaTo.7: the path is a hidden string, so the root; multipart messagestatus,
//   jsonstr, messagedata, appdata): zalnezo_ldy; answers base64 JSON {"runbool":true}.
// - BdToBriretro_URL = .../api/bd/ (MisaTo.4: BaiduRobotWithdraw/*, form fields named by hidden keys): zalnezo_bd_robot;
//   answers {"success":true}; the root (MisaTo.8's reply scripts and switches): zalnezo_bd_data, base64 JSON
//   {"ReqOK", "Result"}; submit/query (MisaTo.6's Baidu data): zalnezo_bd_submits.
// - TtToBriretro_URL = .../api/tt/ (MisaTo.23, ByteDance): zalnezo_tt, see ByteDance below.
// - Bilibili_URL = .../api/bili/ (MisaTo.28: headers X-CSRF-TOKEN, Sync-Method (URL-encoded data), Cross-domainToken):
//   zalnezo_bili; answers URL-encoded JSON {"Success":true}; MisaTo.45's /bratato/... (header ROBOT_KEY): plain JSON.
using System;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ZalneZoSettings
    {
        static string J(JObject o) => o.ToString(Formatting.None);
        static string B64(JObject o) => Convert.ToBase64String(Encoding.UTF8.GetBytes(J(o)));

        /// <summary>One row of what the call sent: its path, form fields, JSON body and the named headers.</summary>
        static JObject Keep(string file, Request r, params string[] headers) => Keep(file, r, null, headers);

        /// <summary>The same, with more fields filled in before the row is written (one write: a reader never sees half a row).</summary>
        static JObject Keep(string file, Request r, Action<JObject> fill, params string[] headers)
        {
            var row = new JObject { ["path"] = r.Path };
            var values = new JObject();
            foreach (string key in r.Values) if (key != null) values[key] = r.Values[key];
            if (values.Count > 0) row["form"] = values;
            if (r.Json != null) row["json"] = r.Json;
            foreach (var h in headers) if (r.Headers[h] != null) row[h] = HttpUtility.UrlDecode(r.Headers[h]);
            fill?.Invoke(row);
            var rows = Store.Read(file) as JArray ?? new JArray();
            rows.Add(row);
            Store.Write(file, rows);
            return row;
        }

        [Route("/api/jl/")]
        static string Jl(Request r)
        {
            if (string.IsNullOrEmpty(r["method"])) return J(new JObject { ["result"] = "no method" });
            Keep("zalnezo_jl_forms", r);
            return J(new JObject { ["result"] = "ok" });
        }

        [Route("/api/sg/")]
        static string Sg(Request r)
        {
            var path = r.Path.ToLowerInvariant();
            if (path.Contains("/mirolixtts/account/"))
            {
                if (string.IsNullOrEmpty(r["txtConfigPath"])) return J(new JObject { ["success"] = false, ["msg"] = "account" });
                Keep("zalnezo_sg", r);
                return J(new JObject { ["success"] = true });
            }
            if (path.EndsWith("_sg"))
            {
                var token = r.Headers["Shoptoken"];
                if (string.IsNullOrEmpty(token)) return "refused";
                var all = Store.Read("zalnezo_sg_switch", new JObject()) as JObject ?? new JObject();
                if (path.EndsWith("/setbaiduswitchdata_sg") || path.EndsWith("/setzhihuibaoswitchdata_sg"))
                {
                    var para = HttpUtility.UrlDecode(r.Headers["Para"] ?? "");
                    JToken value;
                    try { value = JToken.Parse(para); } catch (JsonException) { value = para; }
                    var mine = all[token] as JObject ?? new JObject();
                    mine[path.EndsWith("/setzhihuibaoswitchdata_sg") ? "zhihuibao" : "switch"] = value;
                    all[token] = mine;
                    Store.Write("zalnezo_sg_switch", all);
                    Keep("zalnezo_sg", r, "Para");
                }
                return B64(all[token] as JObject ?? new JObject());
            }
            if (string.IsNullOrEmpty(r["TokenID"])) return J(new JObject { ["Success"] = false, ["Message"] = "TokenID" });
            Keep("zalnezo_sg", r);
            return J(new JObject { ["Success"] = true });
        }

        [Route("/api/dyp/")]
        static string DyPublic(Request r)
        {
            if (r.Json is JObject)
            {
                Keep("zalnezo_dyp", r);
                return J(new JObject { ["success"] = true });
            }
            if (r.Headers["#2864"] == null) return "";
            Keep("zalnezo_dyp", r, row => row["data"] = Encoding.UTF8.GetString(Convert.FromBase64String(r.Headers["#2864"].Replace('.', '+').Replace('*', '/'))), "#2848", "#2886", "#2900");
            return B64(new JObject { ["success"] = true });
        }

        [Route("/api/ks/")]
        static string Ks(Request r)
        {
            var path = r.Path.ToLowerInvariant();
            if (path.EndsWith("/getkspublicpara"))
            {
                var saved = ((JArray)Store.Read("zalnezo_ks")).OfType<JObject>().LastOrDefault(x => ((string)x["path"]).ToLowerInvariant().EndsWith("/savekspublicpara"));
                return J(new JObject { ["result"] = true, ["publicpara"] = saved?["json"]?["publicpara"] });
            }
            if (path.EndsWith("/savekspublicpara"))
            {
                if (string.IsNullOrEmpty(r.Values["from"])) return J(new JObject { ["result"] = false, ["msg"] = "from" });
                Keep("zalnezo_ks", r);
                return J(new JObject { ["result"] = true });
            }
            if (string.IsNullOrEmpty(r["token"])) return J(new JObject { ["result"] = false, ["msg"] = "token" });
            Keep("zalnezo_ks", r);
            return J(new JObject { ["result"] = true });
        }

        [Route("/api/v8/index.php")]
        static string V8(Request r)
        {
            if (string.IsNullOrEmpty(r["token"])) return J(new JObject { ["code"] = 1, ["msg"] = "token" });
            Keep("zalnezo_v8", r);
            return J(new JObject { ["code"] = 0 });
        }

        [Route("/api/zhb/")]
        static string Zhb(Request r)
        {
            if (string.IsNullOrEmpty(r.Headers["authKey"])) return B64(new JObject { ["success"] = false, ["error"] = "authKey" });
            Keep("zalnezo_zhb", r, "authKey", "sign", "userId");
            return B64(new JObject { ["success"] = true });
        }

        [Route("/api/xhs/")]
        static string XhsPublic(Request r)
        {
            var all = Store.Read("zalnezo_xhs_public", new JObject()) as JObject ?? new JObject();
            var path = r.Path.ToLowerInvariant();
            if (path.EndsWith("/getxhspublic") || path.EndsWith("/getxhspublicnew"))
            {
                if (string.IsNullOrEmpty(r.Values["token"])) return J(new JObject { ["result"] = false, ["msg"] = "token" });
                return J(new JObject { ["result"] = true, ["data"] = all[r.Values["token"]] ?? new JObject() });
            }
            if (!(r.Json is JObject body)) return J(new JObject { ["result"] = false, ["msg"] = "no data" });
            // the saves put the settings in the field named by the hidden string #21618, as text, the token in #2886
            var settings = body["#21618"]?.ToString() ?? "";
            JToken value;
            try { value = JToken.Parse(settings); } catch (JsonException) { value = settings; }
            all[(string)body["#2886"] ?? ""] = value;
            Store.Write("zalnezo_xhs_public", all);
            return J(new JObject { ["result"] = true });
        }

        [Route("/api/wx/")]
        static string Wx(Request r)
        {
            if (string.IsNullOrEmpty(r["token"])) return B64(new JObject { ["IsSuccess"] = false, ["ErrorMessage"] = "token" });
            Keep("zalnezo_wx", r, row => { try { row["data"] = Encoding.UTF8.GetString(Convert.FromBase64String(r["test"] ?? "")); } catch (FormatException) { } });
            return B64(new JObject { ["IsSuccess"] = true });
        }

        [Route("/api/ldy/")]
        static string Landing(Request r)
        {
            if (string.IsNullOrEmpty(r["jsonstr"])) return B64(new JObject { ["runbool"] = false, ["runmsg"] = "jsonstr" });
            Keep("zalnezo_ldy", r);
            return B64(new JObject { ["runbool"] = true });
        }

        [Route("/api/bd/BaiduRobotWithdraw/")]
        static string BaiduRobot(Request r)
        {
            Keep("zalnezo_bd_robot", r);
            return J(new JObject { ["success"] = true });
        }

        [Route("/api/bili/")]
        static string Bilibili(Request r)
        {
            // MisaTo.45's private/public categories (Bilibili_URL + /bratato/..., the data in the ROBOT_KEY header): plain JSON
            if (r.Path.ToLowerInvariant().Contains("/bratato/"))
            {
                if (string.IsNullOrEmpty(r.Headers["Authorization"])) return J(new JObject { ["success"] = false, ["error"] = "Authorization" });
                Keep("zalnezo_bili", r, "ROBOT_KEY");
                return J(new JObject { ["success"] = true });
            }
            if (string.IsNullOrEmpty(r.Headers["X-CSRF-TOKEN"])) return HttpUtility.UrlEncode(J(new JObject { ["Success"] = false, ["Response"] = "token" }));
            Keep("zalnezo_bili", r, "Sync-Method", "Cross-domainToken");
            return HttpUtility.UrlEncode(J(new JObject { ["Success"] = true }));
        }

        /// <summary>The Baidu robot data (MisaTo.8 posts UserName, UserId, PassWord and Data = base64 JSON to the server root):
        /// zalnezo_bd_data, one object a user (the data saved last); a post without PassWord is refused.</summary>
        [Route("/api/bd/")]
        static string BaiduData(Request r)
        {
            if (r.Values["Data"] == null) return B64(new JObject { ["ReqOK"] = false, ["Result"] = "no stand-in for " + r.Path });
            if (string.IsNullOrEmpty(r.Values["PassWord"])) return B64(new JObject { ["ReqOK"] = false, ["Result"] = "PassWord" });
            var all = Store.Read("zalnezo_bd_data", new JObject()) as JObject ?? new JObject();
            JToken data;
            try { data = JToken.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(r.Values["Data"]))); }
            catch (Exception) { data = ""; }
            var user = r.Values["UserId"] ?? "";
            if (data is JObject o && o.Count > 0) { all[user] = data; Store.Write("zalnezo_bd_data", all); }
            return B64(new JObject { ["ReqOK"] = true, ["Result"] = all[user] ?? new JObject() });
        }

        /// <summary>The Baidu data (MisaTo.6, BdToBriretro_URL + "/submit" and "/query"): headers sg-device-iden,
        /// sg-sign (MD5 of the data, which itself is not sent), sg-pg-session (token); zalnezo_bd_submits keeps each
        /// submit; query answers how many there were. No session: ReqOK false.</summary>
        [Route("/api/bd/submit")]
        static string BaiduSubmit(Request r)
        {
            if (string.IsNullOrEmpty(r.Headers["sg-pg-session"])) return J(new JObject { ["ReqOK"] = false, ["Result"] = "session" });
            Keep("zalnezo_bd_submits", r, "sg-device-iden", "sg-sign", "sg-pg-session");
            return J(new JObject { ["ReqOK"] = true, ["Result"] = r.Headers["sg-sign"] });
        }

        [Route("/api/bd/query")]
        static string BaiduQuery(Request r)
        {
            if (string.IsNullOrEmpty(r.Headers["sg-pg-session"])) return J(new JObject { ["ReqOK"] = false, ["Result"] = "session" });
            return J(new JObject { ["ReqOK"] = true, ["Result"] = new JObject { ["submits"] = ((JArray)Store.Read("zalnezo_bd_submits")).Count } });
        }

        /// <summary>The ByteDance channel (MisaTo.23, TtToBriretro_URL + Huoshan | SetHuoShan | GetHuoShan | SetHuaShuMsg |
        /// SetHuaShuKeyWordMsg | DeleteHuaShuKeyWordMsg; headers account, token, data = base64 JSON): zalnezo_tt, one object
        /// an account and path (the data sent last); Huoshan reads SetHuoShan's back. Answers base64 JSON {type, content};
        /// no token: type false.</summary>
        [Route("/api/tt/")]
        static string ByteDance(Request r)
        {
            if (string.IsNullOrEmpty(r.Headers["token"])) return B64(new JObject { ["type"] = false, ["content"] = "token" });
            var what = r.Path.Substring(r.Path.LastIndexOf('/') + 1);
            var all = Store.Read("zalnezo_tt", new JObject()) as JObject ?? new JObject();
            var account = r.Headers["account"] ?? "";
            var mine = all[account] as JObject ?? new JObject();
            if (what.Equals("Huoshan", StringComparison.OrdinalIgnoreCase))
                return B64(new JObject { ["type"] = true, ["content"] = mine["SetHuoShan"] ?? new JObject() });
            JToken data;
            try { data = JToken.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(r.Headers["data"] ?? ""))); }
            catch (Exception) { return B64(new JObject { ["type"] = false, ["content"] = "data" }); }
            mine[what] = data;
            all[account] = mine;
            Store.Write("zalnezo_tt", all);
            return B64(new JObject { ["type"] = true, ["content"] = data });
        }
    }
}
