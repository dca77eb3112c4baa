// 017 (ZalneZo), chat history (GetChat, issue 16 job 2): the robot server's chat calls (WTBotUrl) and the archives
// server's submit (the start JSON's archives url). Data folder: zalnezo_chatedits (one row a conversation marked as
// edited: siteid, sessionid, visitorid, consultid, new_message_flag), zalnezo_hiddentels (rows tel_id, nums: the
// numbers behind masked phone numbers; put there by hand), zalnezo_clientsigns (the tag pairs a page sends),
// zalnezo_archives (the archives as the client posts them: h, r; r stays encrypted); zalnezo_history (the robot's
// conversations, rows as ModChat: Siteid, Sid, Tick, Cid, Keyword, CreateTime "yyyy-MM-dd HH:mm:ss", ...; put there by
// hand), answered by bot/chat (history sync, job 3) gzip-compressed as base64, as the client reads it.
// AI settings (BaiduAISettings, job 7; the client posts to WTBotUrl + "/api/ai/...", so the paths carry "api" twice):
// zalnezo_ai (one object a type: the settings saved last, userid inside), zalnezo_aimodes (one array a type: the
// models open to the account; put there by hand). A call without a token answers "token 无效".
// The landing-page channel's robot package type (setting LandingBriretro_URL + "/api/Remote/InsertRobotLog", the data
// in request headers): zalnezo_packagetypes (rows: channel, packageType, requestSystem); no access_token: errcode 40001.
// The DY channel (MisaTo.19, setting DY_URL = .../api/dy): form fields userid, token, timestamp and paramData, the JSON
// base64-encoded (Robot.Encrypt); answers are base64 JSON too. zalnezo_dy: one object a userid (speechFilter: the
// filtered copies, settings, huashuSwitch); no token: {"success":false,"message":"token"}.
// The Tencent ads channel (MisaTo.33, setting Tecent_URL = .../api/tecent/): headers Authorization (token), UserId,
// Timestamp and, to save, Data (base64 JSON); answers base64 JSON. zalnezo_tecent: one object a user id (data, switch,
// huashu). The XHS categories (MisaTo.12, XHS_URL + /wx_one/shareapi/czhihui_category/get_txt_list: form fields userid,
// id, token, timestamp): zalnezo_xhs_categories (rows userid, id); answers base64 JSON {resCode, resMsg}.
// The ShenMa category scripts (MisaTo.39 posts form fields lrscuid, cuid (the user id, base64), data, timestamp to
// ShenMa_URL itself): zalnezo_shenma (rows cuid, data); answers {"State":true}, or State false without data.
// The JL server (MisaTo.22, appSettings key "saat" = .../api/jl): headers X-UserID, X-Token, X-Timestamp, X-Data (the
// JSON, URL-encoded); answers URL-encoded JSON {success, msg}. zalnezo_jl: rows user, path, data; no token: success false.
// The 360 channel's domain reply scripts (MisaTo.30, setting Briretro_360URL = .../api/360/): form fields userId, token,
// timestamp, hsmessage (the JSON, URL-encoded); answers URL-encoded JSON {success}. zalnezo_360: rows userId, what, data.
// The 360 data (MisaTo.29 posts userid, token, timestamp and, to save, id (the JSON, URL-encoded) to Briretro_360URL
// itself): zalnezo_360data, one object a user; a call without id reads it back: {result, data}.
// The ShenMa reply scripts (MisaTo.37: ShenMa_URL + hushu | config?auth=1 | hushuhs; form fields token, userid, timestamp,
// data = base64 JSON; answers base64 JSON {type, msg}): zalnezo_shenma_huashu, one object a user (data, switch, huashu).
// Tencent reply scripts and robots (MisaTo.34: Tecent_URL + /api/HuaShu/SaveDomainConfig|DelDomainConfig|SaveKeyWordConfig,
// form username, token, time, param = URL-encoded JSON, answer URL-encoded JSON {status}; MisaTo.35: Tecent_URL itself,
// headers Client, sogou_Cookie, Order (JSON), args; MisaTo.36: Tecent_URL + delRobot|setZhihuibao, headers token,
// user_id, timestamp, robot_name): zalnezo_tecent_ops (rows what, user, data). The ShenMa authorisation (MisaTo.36,
// ShenMa_URL + get_auth) always answers not authorised.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ZalneZoChat
    {
        static string J(JObject o) => o.ToString(Formatting.None);

        [Route("/api/wtbot_v_sendsessionedittor")]
        static string EditSession(Request r)
        {
            if (string.IsNullOrEmpty(r["sessionid"]) || string.IsNullOrEmpty(r["visitorid"]))
                return J(new JObject { ["success"] = false, ["msg"] = "sessionid and visitorid are required" });
            var rows = (JArray)Store.Read("zalnezo_chatedits");
            rows.Add(new JObject
            {
                ["siteid"] = r["siteid"], ["sessionid"] = r["sessionid"], ["visitorid"] = r["visitorid"],
                ["consultid"] = r["consultid"], ["new_message_flag"] = r["new_message_flag"]
            });
            Store.Write("zalnezo_chatedits", rows);
            return J(new JObject { ["success"] = true });
        }

        [Route("/api/http_get_hidden_tel_v")]
        static string HiddenTel(Request r)
        {
            var row = ((JArray)Store.Read("zalnezo_hiddentels")).Children<JObject>().FirstOrDefault(o => (string)o["tel_id"] == r["tel_id"]);
            return row == null
                ? J(new JObject { ["code"] = 1, ["msg"] = "no such number" })
                : J(new JObject { ["code"] = 0, ["data"] = new JObject { ["nums"] = row["nums"] } });
        }

        [Route("/api/AddClientSign")]
        static string AddClientSign(Request r)
        {
            if (!(r.Json is JArray pair) || pair.Count == 0)
                return J(new JObject { ["success"] = false });
            var rows = (JArray)Store.Read("zalnezo_clientsigns");
            rows.Add(pair);
            Store.Write("zalnezo_clientsigns", rows);
            return J(new JObject { ["success"] = true });
        }

        [Route("/archivesSubmitAsync")]
        static string ArchivesSubmit(Request r)
        {
            if (string.IsNullOrEmpty(r["r"]))
                return J(new JObject { ["RetCode"] = "400" });
            var rows = (JArray)Store.Read("zalnezo_archives");
            rows.Add(new JObject { ["h"] = r["h"], ["r"] = r["r"] });
            Store.Write("zalnezo_archives", rows);
            return J(new JObject { ["RetCode"] = "200" });
        }
    
        /// <summary>The site's conversations of the month of "tick" (yyyy/MM/dd) from that day on and after maxtick:
        /// {Success, Error, List}, "No Data." when there are none; gzip + base64.</summary>
        [Route("/api/bot/chat")]
        static string BotChat(Request r)
        {
            DateTime from;
            if (!DateTime.TryParse(r["tick"], out from))
                return Zip(J(new JObject { ["Success"] = false, ["Error"] = "bad tick", ["List"] = new JArray() }));
            long after; long.TryParse(r["maxtick"], out after);
            var rows = ((JArray)Store.Read("zalnezo_history")).Children<JObject>().Where(o =>
            {
                DateTime t;
                return string.Equals((string)o["Siteid"], r["siteid"], StringComparison.OrdinalIgnoreCase)
                    && DateTime.TryParse((string)o["CreateTime"], out t) && t >= from && t.Year == from.Year && t.Month == from.Month
                    && ((long?)o["Tick"] ?? 0) > after;
            }).ToArray();
            return Zip(J(rows.Length == 0
                ? new JObject { ["Success"] = false, ["Error"] = "No Data.", ["List"] = new JArray() }
                : new JObject { ["Success"] = true, ["Error"] = "", ["List"] = new JArray(rows) }));
        }

        static string Zip(string text)
        {
            using (var ms = new MemoryStream())
            {
                using (var gz = new GZipStream(ms, CompressionMode.Compress))
                {
                    var data = Encoding.UTF8.GetBytes(text);
                    gz.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    
        static string NoToken(Request r) =>
            string.IsNullOrEmpty(r["token"]) ? J(new JObject { ["success"] = false, ["msg"] = "token 无效" }) : null;

        [Route("/api/api/ai/settings")]
        static string AiSettings(Request r)
        {
            var bad = NoToken(r); if (bad != null) return bad;
            var all = Store.Read("zalnezo_ai", new JObject()) as JObject ?? new JObject();
            var rows = all[r["type"] ?? ""];
            return rows == null
                ? J(new JObject { ["success"] = false, ["msg"] = "no settings for type " + r["type"] })
                : J(new JObject { ["success"] = true, ["msg"] = "", ["rows"] = rows });
        }

        [Route("/api/api/ai/savesettings")]
        static string AiSaveSettings(Request r)
        {
            var bad = NoToken(r); if (bad != null) return bad;
            if (!((r.Json as JObject)?["settings"] is JObject settings) || string.IsNullOrEmpty(r["type"]))
                return J(new JObject { ["success"] = false, ["msg"] = "type and settings are required" });
            var all = Store.Read("zalnezo_ai", new JObject()) as JObject ?? new JObject();
            all[r["type"]] = settings;
            Store.Write("zalnezo_ai", all);
            return J(new JObject { ["success"] = true, ["msg"] = "" });
        }

        [Route("/api/api/query")]
        static string AiModes(Request r)
        {
            var bad = NoToken(r); if (bad != null) return bad;
            var all = Store.Read("zalnezo_aimodes", new JObject()) as JObject ?? new JObject();
            return J(new JObject { ["success"] = true, ["msg"] = "", ["rows"] = all[r["type"] ?? ""] ?? new JArray() });
        }
    
        [Route("/api/ldy/api/Remote/InsertRobotLog")]
        static string LandingPackageType(Request r)
        {
            if (string.IsNullOrEmpty(r.Headers["access_token"]))
                return J(new JObject { ["errcode"] = "40001", ["code"] = "40001" });
            var rows = (JArray)Store.Read("zalnezo_packagetypes");
            rows.Add(new JObject
            {
                ["channel"] = "landing", ["packageType"] = System.Web.HttpUtility.UrlDecode(r.Headers["DataUisObject"] ?? ""),
                ["requestSystem"] = r.Headers["requestSystem"]
            });
            Store.Write("zalnezo_packagetypes", rows);
            return J(new JObject { ["errcode"] = "0", ["code"] = "0" });
        }
    
        static string B64(JObject o) => Convert.ToBase64String(Encoding.UTF8.GetBytes(J(o)));

        static string Dy(Request r, Action<JObject, JToken> change)
        {
            if (string.IsNullOrEmpty(r["token"])) return B64(new JObject { ["success"] = false, ["message"] = "token" });
            JToken data;
            try { data = JToken.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(r["paramData"] ?? ""))); }
            catch (Exception) { return B64(new JObject { ["success"] = false, ["message"] = "paramData" }); }
            var all = Store.Read("zalnezo_dy", new JObject()) as JObject ?? new JObject();
            var user = all[r["userid"] ?? ""] as JObject ?? new JObject();
            change(user, data);
            all[r["userid"] ?? ""] = user;
            Store.Write("zalnezo_dy", all);
            return B64(new JObject { ["success"] = true, ["message"] = "" });
        }

        [Route("/api/dy/content/api/filter-setting/speech/bcl")]
        static string DyFilterAdd(Request r) => Dy(r, (u, d) => { var l = u["speechFilter"] as JArray ?? new JArray(); l.Add(d); u["speechFilter"] = l; });

        [Route("/api/dy/content/api/filter-setting/speech")]
        static string DyFilterRemove(Request r) => Dy(r, (u, d) =>
        {
            var l = u["speechFilter"] as JArray ?? new JArray();
            foreach (var t in l.Where(x => JToken.DeepEquals(x, d)).ToList()) t.Remove();
            u["speechFilter"] = l;
        });

        [Route("/api/dy/content/api/douyin/setting")]
        static string DySetting(Request r) => Dy(r, (u, d) => u["settings"] = d);

        [Route("/api/dy/content/api/douyin/huashu-switch")]
        static string DyHuaShuSwitch(Request r) => Dy(r, (u, d) => u["huashuSwitch"] = d);
    
        static string Tecent(Request r, string key)
        {
            if (string.IsNullOrEmpty(r.Headers["Authorization"])) return B64(new JObject { ["b_result"] = false, ["s_result"] = "token" });
            var all = Store.Read("zalnezo_tecent", new JObject()) as JObject ?? new JObject();
            var user = all[r.Headers["UserId"] ?? ""] as JObject ?? new JObject();
            if (key != null)
            {
                try { user[key] = JToken.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(r.Headers["Data"] ?? r["Data"] ?? ""))); }
                catch (Exception) { return B64(new JObject { ["b_result"] = false, ["s_result"] = "Data" }); }
                all[r.Headers["UserId"] ?? ""] = user;
                Store.Write("zalnezo_tecent", all);
            }
            return B64(new JObject { ["b_result"] = true, ["s_result"] = "", ["data"] = user["data"] });
        }

        [Route("/api/tecent/tecent/getdata")] static string TecentGet(Request r) => Tecent(r, null);
        [Route("/api/tecent/tecent/setdata")] static string TecentSet(Request r) => Tecent(r, "data");
        [Route("/api/tecent/tecent/setswitch")] static string TecentSwitch(Request r) => Tecent(r, "switch");
        [Route("/api/tecent/tecent/savehuashu")] static string TecentHuaShu(Request r) => Tecent(r, "huashu");

        [Route("/api/xhs/wx_one/shareapi/czhihui_category/get_txt_list")]
        static string XhsCategories(Request r)
        {
            if (string.IsNullOrEmpty(r["token"])) return B64(new JObject { ["resCode"] = false, ["resMsg"] = "token" });
            var rows = (JArray)Store.Read("zalnezo_xhs_categories");
            rows.Add(new JObject { ["userid"] = r["userid"], ["id"] = r["id"] });
            Store.Write("zalnezo_xhs_categories", rows);
            return B64(new JObject { ["resCode"] = true, ["resMsg"] = "" });
        }
    
        [Route("/api/shenma/")]
        static string ShenMaCategories(Request r)
        {
            // MisaTo.44 posts the private/public categories here too: clientCode, c_key (the JSON, base64), RandomCode,
            // GetTime; kept in zalnezo_shenma_private, answered as base64 JSON {ok}
            if (r["c_key"] != null)
            {
                var kept = (JArray)Store.Read("zalnezo_shenma_private");
                string data;
                try { data = Encoding.UTF8.GetString(Convert.FromBase64String(r["c_key"])); }
                catch (Exception) { return B64(new JObject { ["ok"] = false, ["msg"] = "c_key" }); }
                kept.Add(new JObject { ["clientCode"] = r["clientCode"], ["data"] = data });
                Store.Write("zalnezo_shenma_private", kept);
                return B64(new JObject { ["ok"] = true });
            }
            if (string.IsNullOrEmpty(r["data"])) return J(new JObject { ["State"] = false, ["Code"] = "data" });
            string cuid;
            try { cuid = Encoding.UTF8.GetString(Convert.FromBase64String(r["cuid"] ?? "")); }
            catch (Exception) { return J(new JObject { ["State"] = false, ["Code"] = "cuid" }); }
            var rows = (JArray)Store.Read("zalnezo_shenma");
            rows.Add(new JObject { ["cuid"] = cuid, ["data"] = System.Web.HttpUtility.UrlDecode(r["data"]) });
            Store.Write("zalnezo_shenma", rows);
            return J(new JObject { ["State"] = true });
        }
    
        static string Jl(Request r, string what)
        {
            if (string.IsNullOrEmpty(r.Headers["X-Token"]))
                return System.Web.HttpUtility.UrlEncode(J(new JObject { ["success"] = false, ["msg"] = "token" }));
            var rows = (JArray)Store.Read("zalnezo_jl");
            rows.Add(new JObject { ["user"] = r.Headers["X-UserID"], ["what"] = what, ["data"] = System.Web.HttpUtility.UrlDecode(r.Headers["X-Data"] ?? "") });
            Store.Write("zalnezo_jl", rows);
            return System.Web.HttpUtility.UrlEncode(J(new JObject { ["success"] = true, ["msg"] = "" }));
        }

        [Route("/api/jl/api/baidu/juliang")] static string JlData(Request r) => Jl(r, "data");
        [Route("/api/jl/api/baidu/juliang/apikeys")] static string JlSwitch(Request r) => Jl(r, "huashuSwitch");
        [Route("/api/jl/api/baidu/juliang/https")] static string JlDelCategories(Request r) => Jl(r, "delCategories");
        [Route("/api/jl/api/sogou/juliang/https")] static string JlDelSpeech(Request r) => Jl(r, "delSpeech");
    
        static string Q360(Request r, string what)
        {
            if (string.IsNullOrEmpty(r["token"]))
                return System.Web.HttpUtility.UrlEncode(J(new JObject { ["success"] = false, ["error"] = "token" }));
            var rows = (JArray)Store.Read("zalnezo_360");
            rows.Add(new JObject { ["userId"] = r["userId"], ["what"] = what, ["data"] = System.Web.HttpUtility.UrlDecode(r["hsmessage"] ?? "") });
            Store.Write("zalnezo_360", rows);
            return System.Web.HttpUtility.UrlEncode(J(new JObject { ["success"] = true }));
        }

        [Route("/api/360/save.ashx")] static string Save360(Request r) => Q360(r, "huashu");
        [Route("/api/360/TokenSave.ashx")] static string Domain360(Request r) => Q360(r, "domain");
        [Route("/api/360/TokenDel.ashx")] static string DelDomain360(Request r) => Q360(r, "delDomain");
    
        [Route("/api/360/")]
        static string Data360(Request r)
        {
            // MisaTo.44 posts the 360 private/public categories here (clientCode, c_key = base64 JSON): zalnezo_360_private,
            // answered as base64 JSON {ok}
            if (r["c_key"] != null)
            {
                var kept = (JArray)Store.Read("zalnezo_360_private");
                string sent;
                try { sent = Encoding.UTF8.GetString(Convert.FromBase64String(r["c_key"])); }
                catch (Exception) { return B64(new JObject { ["ok"] = false, ["msg"] = "c_key" }); }
                kept.Add(new JObject { ["clientCode"] = r["clientCode"], ["data"] = sent });
                Store.Write("zalnezo_360_private", kept);
                return B64(new JObject { ["ok"] = true });
            }
            if (string.IsNullOrEmpty(r["token"])) return J(new JObject { ["result"] = false, ["msg"] = "token" });
            var all = Store.Read("zalnezo_360data", new JObject()) as JObject ?? new JObject();
            var user = r["userid"] ?? "";
            if (string.IsNullOrEmpty(r["id"]))
                return J(new JObject { ["result"] = true, ["data"] = all[user] ?? new JObject() });
            JToken data;
            try { data = JToken.Parse(System.Web.HttpUtility.UrlDecode(r["id"])); }
            catch (Exception) { data = System.Web.HttpUtility.UrlDecode(r["id"]); }
            all[user] = data;
            Store.Write("zalnezo_360data", all);
            return J(new JObject { ["result"] = true });
        }
    
        static string ShenMaHuaShu(Request r, string key)
        {
            if (string.IsNullOrEmpty(r["token"])) return B64(new JObject { ["type"] = false, ["msg"] = "token" });
            JToken data;
            try { data = JToken.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(r["data"] ?? ""))); }
            catch (Exception) { return B64(new JObject { ["type"] = false, ["msg"] = "data" }); }
            var all = Store.Read("zalnezo_shenma_huashu", new JObject()) as JObject ?? new JObject();
            var user = all[r["userid"] ?? ""] as JObject ?? new JObject();
            user[key] = data;
            all[r["userid"] ?? ""] = user;
            Store.Write("zalnezo_shenma_huashu", all);
            return B64(new JObject { ["type"] = true, ["msg"] = "" });
        }

        [Route("/api/shenma/hushu")] static string ShenMaData(Request r) => ShenMaHuaShu(r, "data");
        [Route("/api/shenma/config")] static string ShenMaSwitch(Request r) => ShenMaHuaShu(r, "switch");
        [Route("/api/shenma/hushuhs")] static string ShenMaSave(Request r) => ShenMaHuaShu(r, "huashu");
    
        static string TecentOp(string what, string user, string data, bool ok)
        {
            var rows = (JArray)Store.Read("zalnezo_tecent_ops");
            if (ok) { rows.Add(new JObject { ["what"] = what, ["user"] = user, ["data"] = data }); Store.Write("zalnezo_tecent_ops", rows); }
            return J(new JObject { ["status"] = ok, ["success"] = ok, ["bsuccess"] = ok, ["msg"] = ok ? "" : "token" });
        }

        [Route("/api/tecent/api/HuaShu/SaveDomainConfig")]
        static string TecentSaveDomain(Request r) => System.Web.HttpUtility.UrlEncode(TecentOp("saveDomain", r["username"], System.Web.HttpUtility.UrlDecode(r["param"] ?? ""), !string.IsNullOrEmpty(r["token"])));
        [Route("/api/tecent/api/HuaShu/DelDomainConfig")]
        static string TecentDelDomain(Request r) => System.Web.HttpUtility.UrlEncode(TecentOp("delDomain", r["username"], System.Web.HttpUtility.UrlDecode(r["param"] ?? ""), !string.IsNullOrEmpty(r["token"])));
        [Route("/api/tecent/api/HuaShu/SaveKeyWordConfig")]
        static string TecentSaveKeyWord(Request r) => System.Web.HttpUtility.UrlEncode(TecentOp("saveKeyWord", r["username"], System.Web.HttpUtility.UrlDecode(r["param"] ?? ""), !string.IsNullOrEmpty(r["token"])));
        [Route("/api/tecent/")]
        static string TecentOrder(Request r) => TecentOp("order", r.Headers["args"], r.Headers["Order"], !string.IsNullOrEmpty(r.Headers["sogou_Cookie"]));
        [Route("/api/tecent/delRobot")]
        static string TecentDelRobot(Request r) => TecentOp("delRobot", r.Headers["user_id"], System.Web.HttpUtility.UrlDecode(r.Headers["robot_name"] ?? ""), !string.IsNullOrEmpty(r.Headers["token"]));
        [Route("/api/tecent/setZhihuibao")]
        static string TecentZhiHuiBao(Request r) => TecentOp("setZhihuibao", r.Headers["user_id"], System.Web.HttpUtility.UrlDecode(r.Headers["robot_name"] ?? ""), !string.IsNullOrEmpty(r.Headers["token"]));
        [Route("/api/shenma/get_auth")]
        static string ShenMaAuth(Request r) => J(new JObject { ["bsuccess"] = false, ["pub_error"] = "not authorised" });
    }
}
