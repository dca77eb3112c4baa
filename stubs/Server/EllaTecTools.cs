// 018 (EllaTec): the desk tools' servers (issue 18, jobs 2, 3, 4, 6), plain stand-ins over the data folder:
// - the service centre's message templates and pushes (Dal/DaoServiceCenter: HostServiceCenter/api/ClientApi/Online|OnlineSign/...):
//   templates from servicecenter_templates.json [{"ID","ReceiveOperator","SendWhere","PushSite"...}], pushes kept in templatepushes.json;
// - the system notices (Dal/DaoNotice: SWT_INTERNAL_SERVER_HOST/lr/ajaxswt/ajax_internal.aspx, type gnew): notices.json {"<siteid+key>": {...}};
// - the leaving messages (Dal/DaoLeavingMessage: get_leaving.aspx, set_read_leaving.aspx): leavingmessages.json [{id, siteid, ..., read}];
// - work orders (Dal/DaoGongDan: /lr_briretro.aspx?MODE=send_gongdan): gongdan.json;
// - visitor archives (Dal/DaoArchives: SWT_ARCHIVES_SERVER_HOST/api/getdata, projects getavvinfo/setavvinfo): archives.json;
// - the robot server (Dal/DaoRobot.5/.6: SWT_LRROBOT_HOST/entrancerealize/..., /robot/adm/3010/manual, /robot/adm/3960/time_stamp):
//   robotknowledge.json [{siteid, keyword, answer, time}], robotchats.json, robotkeywords.json;
// - the third-party translation (Dal/DaoSwtTranslator: /api/translateAndAppend): a plain dictionary translations.json
//   {"<from>-<to>": {"<text>": "<translation>"}}, else the text marked with the target language;
// - the voice-to-text notice to the seat's server (Dal/DaoSwtVoice: /apiserver/patch/texttimeout): voicetexts.json.
// The encrypted bodies are the program's LrPoint form (DES, key = the first 8 bytes of the name the caller gives, IV = the
// key kind's vector, Base64), opened here the same way.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecTools
    {
        static byte[] Eight(string s) { var b = new byte[8]; var t = Encoding.UTF8.GetBytes(s ?? ""); Array.Copy(t, b, Math.Min(8, t.Length)); return b; }

        /// <summary>LrPoint.DeString: null when the text is not of that form (also the tags of EllaTecQuick).</summary>
        internal static string Open(string text, string key, string iv)
        {
            try
            {
                var des = new DESCryptoServiceProvider { Key = Eight(key), IV = Eight(iv) };
                var data = Convert.FromBase64String(text.Trim());
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
            catch { return null; }
        }

        /// <summary>LrPoint.EnString.</summary>
        internal static string Seal(string text, string key, string iv)
        {
            var des = new DESCryptoServiceProvider { Key = Eight(key), IV = Eight(iv) };
            var data = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
        }

        static JArray List(string name) => (JArray)Store.Read(name);
        static void Append(string name, JObject item) { var all = List(name); all.Add(item); Store.Write(name, all); }

        // ---- job 6: service centre -------------------------------------------------------------------------------

        [Route("/api/ClientApi/Online/GetAllNoticeMsg")]
        static string GetAllNoticeMsg(Request r)
        {
            if (string.IsNullOrEmpty(r["orgId"])) return new JObject { ["result"] = 1, ["msg"] = "orgId is needed" }.ToString();
            var nids = (r["nids"] ?? "").Split(',');
            var data = new JArray(List("servicecenter_templates").OfType<JObject>()
                .Where(t => nids.Contains((string)t["ID"]) && (t["PushSite"] == null || (string)t["PushSite"] == "" || (string)t["PushSite"] == r["orgId"])));
            return new JObject { ["result"] = 0, ["data"] = data.Count == 0 ? "" : data.ToString(Formatting.None) }.ToString();
        }

        [Route("/api/ClientApi/Online/TemplatePush")]
        [Route("/api/ClientApi/Online/TemplatePushVerificationCode")]
        [Route("/api/ClientApi/OnlineSign/TemplatePush")]
        [Route("/api/ClientApi/OnlineSign/TemplatePushVerificationCode")]
        static string TemplatePush(Request r)
        {
            var sid = (string)r.Json?["SId"];   // the query's "sid" (the chat) would shadow the body's "SId" (the template)
            if (!List("servicecenter_templates").OfType<JObject>().Any(t => (string)t["ID"] == sid))
                return new JObject { ["result"] = 1, ["msg"] = "模版不存在" }.ToString();
            if (r.Path.Contains("/OnlineSign/") && string.IsNullOrEmpty(r["Sign"]))
                return new JObject { ["result"] = 2, ["msg"] = "签名为空" }.ToString();
            Append("templatepushes", new JObject
            {
                ["path"] = r.Path, ["orgId"] = r["orgId"], ["userId"] = r["userId"], ["sid"] = r["sid"], ["SId"] = sid,
                ["Operators"] = r["Operators"], ["Data"] = r["Data"], ["SendType"] = r["SendType"], ["time"] = DateTime.Now.ToString("s")
            });
            return new JObject { ["result"] = 0 }.ToString();
        }

        // ---- job 6: system notices (pay-back freeze notice) -------------------------------------------------------

        [Route("/lr/ajaxswt/ajax_internal.aspx")]
        static string AjaxInternal(Request r)
        {
            if (r["type"] != "gnew") return new JObject { ["state"] = 1, ["msg"] = "unknown type" }.ToString();
            var para = Open(r["para"] ?? "", "gnew", "12345678");
            var sites = para == null ? null : (string)JObject.Parse(para)["siteid"];
            if (string.IsNullOrEmpty(sites)) return new JObject { ["state"] = 2, ["msg"] = "siteid is needed" }.ToString();
            var notices = Store.Read("notices", new JObject()) as JObject ?? new JObject();
            var hit = sites.Split(',').Select(s => notices[s] as JObject).FirstOrDefault(n => n != null);
            return new JObject { ["state"] = 0, ["para"] = (hit ?? new JObject()).ToString(Formatting.None) }.ToString();
        }

        // ---- job 6: leaving messages ------------------------------------------------------------------------------

        const string LeavingKey = "#LrData.Path_Appkey";   // LrData.Path_Appkey, the code's placeholder

        [Route("/get_leaving.aspx")]
        static string GetLeaving(Request r)
        {
            var sites = Open(r.Body, LeavingKey, "12345678");
            if (string.IsNullOrEmpty(sites)) return new JObject { ["message"] = "1", ["msg"] = "参数错误" }.ToString();
            var ids = sites.Split(',');
            var data = new JArray(List("leavingmessages").OfType<JObject>().Where(m => ids.Contains((string)m["siteid"]) && (bool?)m["read"] != true));
            return new JObject { ["message"] = "0", ["data"] = data.ToString(Formatting.None) }.ToString();
        }

        [Route("/set_read_leaving.aspx")]
        static string SetReadLeaving(Request r)
        {
            var text = Open(r.Body, LeavingKey, "12345678");
            if (text == null) return new JObject { ["message"] = "1", ["msg"] = "参数错误" }.ToString();
            var jo = JObject.Parse(text);
            var all = List("leavingmessages");
            var hit = all.OfType<JObject>().FirstOrDefault(m => (int?)m["id"] == (int?)jo["id"]);
            if (hit == null) return new JObject { ["message"] = "2", ["msg"] = "留言不存在" }.ToString();
            hit["read"] = true;
            Store.Write("leavingmessages", all);
            return new JObject { ["message"] = "0" }.ToString();
        }

        // ---- job 6: work orders -----------------------------------------------------------------------------------

        [Route("/lr_briretro.aspx")]
        static string GongDan(Request r)
        {
            if (r["MODE"] != "send_gongdan") return new JObject { ["code"] = 9, ["content"] = "unknown MODE" }.ToString();
            // the sign as DaoGongDan makes it (its key is the code's placeholder SIGN_KEY_PLACEHOLDER)
            var signText = r["product_id"] + r["siteid"] + r["times"] + ((r["title"] ?? "") + (r["content"] ?? "") + (r["ver"] ?? "")).Length + "SIGN_KEY_PLACEHOLDER";
            var sign = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(signText))).Replace("-", "").ToLower();
            if (sign != r["sign"]) return new JObject { ["code"] = 2, ["content"] = "签名错误" }.ToString();
            if (string.IsNullOrWhiteSpace(r["title"]) || string.IsNullOrWhiteSpace(r["content"])) return new JObject { ["code"] = 1, ["content"] = "标题和内容不能为空" }.ToString();
            var item = new JObject();
            foreach (var k in new[] { "product_id", "handtype", "siteid", "title", "content", "os", "ver", "contact_name", "contact_phone", "contact_weixin" }) item[k] = r[k];
            item["files"] = new JArray(r.Files.Keys.ToArray());
            Append("gongdan", item);
            return new JObject { ["code"] = 0, ["content"] = "提交成功" }.ToString();
        }

        // ---- job 2: visitor archives ------------------------------------------------------------------------------

        [Route("/api/getdata")]
        static string GetData(Request r)
        {
            var project = r["project"];
            var text = Open(r["para"] ?? "", project, "87654321");   // EnumLrPointKey.ArchivesServer
            if (text == null) return new JObject { ["status"] = "0", ["msg"] = "para error" }.ToString();
            var p = JObject.Parse(text);
            var site = (string)p["SiteId"]; var visitor = (string)p["VISITOR"];
            var all = List("archives");
            var hit = all.OfType<JObject>().FirstOrDefault(a => (string)a["SiteId"] == site && (string)a["VISITOR"] == visitor);
            if (project == "getavvinfo")
            {
                if (hit == null) return new JObject { ["status"] = "0", ["msg"] = "档案不存在" }.ToString();
                return new JObject { ["status"] = "1", ["para"] = Seal(hit.ToString(Formatting.None), site, "87654321") }.ToString();
            }
            if (project == "setavvinfo")
            {
                if (string.IsNullOrEmpty(visitor)) return new JObject { ["status"] = "0", ["msg"] = "VISITOR is needed" }.ToString();
                if (hit != null) hit.Remove();
                p["UPDATEDTIME"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                p["CREATEDTIME"] = hit?["CREATEDTIME"] ?? p["UPDATEDTIME"];
                all.Add(p);
                Store.Write("archives", all);
                return new JObject { ["status"] = "1" }.ToString();
            }
            return new JObject { ["status"] = "0", ["msg"] = "unknown project" }.ToString();
        }

        // ---- job 3: robot server ----------------------------------------------------------------------------------

        static string Flag(bool ok, string error = null) => ok ? new JObject { ["flag"] = true }.ToString() : new JObject { ["flag"] = false, ["error"] = error ?? "" }.ToString();

        [Route("/entrancerealize/toRobot")]
        static string ToRobot(Request r)
        {
            if (string.IsNullOrEmpty(r["sid"])) return Flag(false, "sid is needed");
            Append("robotchats", new JObject { ["siteid"] = r["siteid"], ["sid"] = r["sid"], ["cid"] = r["cid"], ["to"] = "robot", ["time"] = DateTime.Now.ToString("s") });
            return Flag(true);
        }

        [Route("/entrancerealize/toKefu")]
        static string ToKefu(Request r)
        {
            var onRobot = List("robotchats").OfType<JObject>().LastOrDefault(c => (string)c["sid"] == r["sid"]);
            if (onRobot == null || (string)onRobot["to"] != "robot") return Flag(false, "chat is not with the robot");
            Append("robotchats", new JObject { ["siteid"] = r["siteid"], ["sid"] = r["sid"], ["swtoid"] = r["swtoid"], ["to"] = "kefu", ["time"] = DateTime.Now.ToString("s") });
            return Flag(true);
        }

        [Route("/entrancerealize/getBaiduQieCi")]
        static string QieCi(Request r)
        {
            var text = r["userinput"];
            if (string.IsNullOrWhiteSpace(text)) return Flag(false, "userinput is needed");
            var words = new JArray(text.Split(new[] { ' ', ',', '，', '?', '？', '。' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => new JObject { ["wordach"] = w, ["keywordach"] = "n" }));
            return new JObject { ["flag"] = true, ["msg"] = new JObject { ["text"] = words } }.ToString();
        }

        [Route("/entrancerealize/saveKeyword")]
        static string SaveKeyword(Request r)
        {
            if (string.IsNullOrWhiteSpace(r["keyword"])) return Flag(false, "关键词不能为空");
            Append("robotkeywords", new JObject { ["siteid"] = r["siteid"], ["userid"] = r["userid"], ["keyword"] = r["keyword"], ["content"] = r["content"], ["mark"] = r["mark"] });
            return Flag(true);
        }

        [Route("/entrancerealize/crossSiteTransfer")]
        static string CrossSiteTransfer(Request r) => Flag(!string.IsNullOrEmpty(r["sid"]), "sid is needed");

        /// <summary>The knowledge base changed since the client's time stamp (3010 manual): status 1, the newer items and the latest stamp.</summary>
        [Route("/robot/adm/3010/manual")]
        static string Knowledge(Request r)
        {
            var since = (long?)r.Json?["time_stamp"] ?? 0;
            var flag = (string)r.Json?["robot_flag"];
            var items = List("robotknowledge").OfType<JObject>().Where(k => ((string)k["robot_flag"] ?? "") == (flag ?? "") && ((long?)k["time"] ?? 0) > since).ToList();
            return new JObject
            {
                ["status"] = 1, ["lastest_time_stamp"] = items.Count == 0 ? since : items.Max(k => (long)k["time"]),
                ["list"] = new JArray(items).ToString(Formatting.None)
            }.ToString();
        }

        [Route("/robot/adm/3960/time_stamp")]
        static string RobotConfig(Request r)
        {
            var config = Store.Read("robotconfig", new JObject()) as JObject ?? new JObject();
            return new JObject { ["status"] = 1, ["config"] = config.ToString(Formatting.None) }.ToString();
        }

        // ---- job 4: translation and voice -------------------------------------------------------------------------

        [Route("/api/translateAndAppend")]
        static string Translate(Request r)
        {
            string q = r["q"], from = r["from"], to = r["to"];
            if (string.IsNullOrEmpty(q) || string.IsNullOrEmpty(to)) return new JObject { ["error_code"] = "54000", ["error_msg"] = "PARAM_FROM_TO_OR_Q_EMPTY" }.ToString();
            var sign = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(r["appId"] + q + r["salt"] + "YOUR_TRANSLATE_APP_KEY"))).Replace("-", "").ToLower();
            if (!string.Equals(sign, r["sign"], StringComparison.OrdinalIgnoreCase)) return new JObject { ["error_code"] = "54001", ["error_msg"] = "Invalid Sign" }.ToString();
            var dict = (Store.Read("translations", new JObject()) as JObject)?[from + "-" + to] as JObject;
            var lines = q.Replace("\r\n", "\n").Split('\n');
            var result = new JArray(lines.Select(l => new JObject { ["src"] = l, ["dst"] = (string)dict?[l] ?? "[" + to + "] " + l }));
            return new JObject { ["from"] = from, ["to"] = to, ["trans_result"] = result }.ToString();
        }

        [Route("/apiserver/patch/texttimeout")]
        static string TextTimeout(Request r)
        {
            if (string.IsNullOrEmpty(r["sessionid"]) || string.IsNullOrEmpty(r["msgid"])) { r.ReplyHeaders["result"] = "fail"; return "sessionid and msgid are needed"; }
            Append("voicetexts", new JObject { ["siteid"] = r["swt_siteid"], ["user"] = r["swt_user"], ["sessionid"] = r["sessionid"], ["msgid"] = r["msgid"], ["text"] = r["text"] });
            r.ReplyHeaders["result"] = "success";
            return "";
        }
    }
}
