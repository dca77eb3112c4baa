// 007 (ObviNo, official-account tool): the WeChat server's one page index.php?s=/jqsvr/index&action=...&sid&uid&sn
// (AsApplication.WechatServerUrl, appSettings key WechatServerUrl), over the data folder, rows per site (sid):
// obvino_binds (bound accounts: id, app_id, nick_name, head_portrait, service_type_info, kefu), obvino_automsg,
// obvino_keywords, obvino_material (auto-replies, keywords, materials), obvino_templates (the account's templates),
// obvino_templatesends (template messages sent), obvino_highmass (mass sends), obvino_history (chat history rows: id,
// wxname = the account's app_id, visitorname, chattype = type codes "3,9", phone, wx1..wx3, passtime, adminname,
// pullvisitorname, keywords, pkfname, customtag). Answers {code, errmsg, data}; code 0 is done.
// No message reaches WeChat: a sent template or mass message is stored, a template sync reads back the stored list, and a
// history or follower sync finds the stored history rows (their count).
// The archives server (start data SwtArchivesHost + /WXBizBindingAPI): {CODE, ARGS}, ARGS DES-encrypted with the CODE as
// key (IV "87654321"); SEARCH_CUST_ARCHIVE_OWNER answers RESULT 0 and the archive encrypted with the site id as key,
// UPDATE_CUST_ARCHIVE_OWNER stores it (RESULT "1"); archives in obvino_archives ({SID: [ {KEYVALUE, NAME, ...} ]}).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ObviNoServer
    {
        static readonly string[] Paging = { "page", "pageindex", "pagesize", "limit", "sid", "uid", "sn" };

        static string Answer(int code, string errmsg, JToken data) =>
            new JObject { ["code"] = code, ["errmsg"] = errmsg, ["data"] = data?.ToString(Formatting.None) }.ToString(Formatting.None);

        static JArray Rows(string name, string sid) => Store.Read(name, new JObject())[sid] as JArray ?? new JArray();

        static void Save(string name, string sid, JArray rows)
        {
            var all = (JObject)Store.Read(name, new JObject());
            all[sid] = rows;
            Store.Write(name, all);
        }

        /// <summary>The rows whose fields equal every plain value that the call gives (paging keys aside).</summary>
        static JArray Find(JArray rows, JObject body) => new JArray(rows.Children<JObject>().Where(row =>
            body.Properties().Where(p => !Paging.Contains(p.Name.ToLowerInvariant()) && p.Value is JValue && row[p.Name] != null)
                .All(p => (string)row[p.Name] == (string)p.Value)));

        static string Add(string name, string sid, JObject body)
        {
            var rows = Rows(name, sid);
            var row = (JObject)body.DeepClone();
            row["id"] = rows.Select(x => (int?)x["id"] ?? 0).DefaultIfEmpty(0).Max() + 1;
            row["createtime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            rows.Add(row);
            Save(name, sid, rows);
            return Answer(0, "", new JObject { ["id"] = row["id"] });
        }

        static string Update(string name, string sid, JObject body)
        {
            var rows = Rows(name, sid);
            var row = rows.Children<JObject>().FirstOrDefault(x => (string)x["id"] == (string)body["id"]);
            if (row == null) return Answer(1, "no such id " + body["id"], null);
            row.Merge(body);
            Save(name, sid, rows);
            return Answer(0, "", new JObject { ["id"] = row["id"] });
        }

        static string Delete(string name, string sid, JObject body)
        {
            var ids = ((string)body["ids"] ?? (string)body["id"] ?? "").Split(',');
            var rows = Rows(name, sid);
            var gone = rows.Children<JObject>().Where(x => ids.Contains((string)x["id"])).ToList();
            if (gone.Count == 0) return Answer(1, "no such id " + string.Join(",", ids), null);
            gone.ForEach(x => x.Remove());
            Save(name, sid, rows);
            return Answer(0, "", new JObject { ["count"] = gone.Count });
        }

        [Route("/index.php")]
        static string Index(Request r)
        {
            var sid = r["sid"] ?? "";
            var body = r.Json as JObject ?? new JObject();
            // the code joins "?action=" to an address that has a query already: the action is then the tail of "s"
            var action = r.Values["action"] ?? (r.Values["s"] ?? "").Split(new[] { "action=" }, 2, StringSplitOptions.None).ElementAtOrDefault(1) ?? "";
            switch (action)
            {
                case "WxBindGetlist": return Answer(0, "", Rows("obvino_binds", sid));
                case "WxBindDelete":
                {
                    var rows = Rows("obvino_binds", sid);
                    var row = rows.Children<JObject>().FirstOrDefault(x => (string)x["app_id"] == (string)body["wqqName"] || (string)x["id"] == (string)body["wxid"]);
                    if (row == null) return Answer(1, "no such account " + body["wqqName"], null);
                    row.Remove();
                    Save("obvino_binds", sid, rows);
                    return Answer(0, "", null);
                }
                case "WxBindFenpei":
                {
                    var rows = Rows("obvino_binds", sid);
                    var row = rows.Children<JObject>().FirstOrDefault(x => (string)x["app_id"] == (string)body["wqqName"]);
                    if (row == null) return Answer(1, "no such account " + body["wqqName"], null);
                    foreach (var p in body.Properties().Where(p => p.Name != "wqqName" && p.Name != "SN")) row[p.Name] = p.Value;
                    Save("obvino_binds", sid, rows);
                    return Answer(0, "", null);
                }
                case "GetAutoMsgByServer": return Answer(0, "", Find(Rows("obvino_automsg", sid), body));
                case "AddAutoMsgByServer": return Add("obvino_automsg", sid, body);
                case "UpdateAutoMsgByServer":
                case "AutoMsgSetIsEnableByServer": return Update("obvino_automsg", sid, body);
                case "DelAutoMsgByServer": return Delete("obvino_automsg", sid, body);
                case "GetKeywordsList": return Answer(0, "", Find(Rows("obvino_keywords", sid), body));
                case "AddKeywords": return Add("obvino_keywords", sid, body);
                case "UpdateKeywords": return Update("obvino_keywords", sid, body);
                case "DeleteKeywords": return Delete("obvino_keywords", sid, body);
                case "GetMaterialList": return Answer(0, "", Find(Rows("obvino_material", sid), body));
                case "AddMaterial": return Add("obvino_material", sid, body);
                case "UpdateMaterial": return Update("obvino_material", sid, body);
                case "DeleteMaterial": return Delete("obvino_material", sid, body);
                case "pelnotiaal.member.getTestWxMemberTemplate": return Add("obvino_templatesends", sid, body);
                case "pelnotiaal.member.getTestWxMemberTemplateDesc":
                case "pelnotiaal.member.MemberTemplate.SynchronizeTemplatelist": return Answer(0, "", Rows("obvino_templates", sid));
                case "pelnotiaal.member.MemberTemplate.TemplataList": return Answer(0, "", Find(Rows("obvino_templatesends", sid), body));
                case "v3/company.do?method=saveHighMassMsg": return Add("obvino_highmass", sid, body);
                case "v3/company.do?method=getHighMassMsg": return Answer(0, "", Find(Rows("obvino_highmass", sid), body));
                case "SyncHistoryMsg": return Answer(0, "", new JObject { ["count"] = Rows("obvino_history", sid).Count });
                case "SyncFansData":
                    return Answer(0, "", new JObject { ["count"] = Rows("obvino_history", sid).Count(x => (string)x["wxname"] == (string)body["appid"]) });
                case "GetHistoryList":
                {
                    // one page (page from 1, limit rows) of the rows of one account (openID) or of all, and their count
                    var rows = Find(Rows("obvino_history", sid), body).Children<JObject>()
                        .Where(x => string.IsNullOrEmpty((string)body["openID"]) || (string)x["wxname"] == (string)body["openID"]).ToList();
                    int page = (int?)body["page"] ?? 1, limit = (int?)body["limit"] ?? rows.Count;
                    return Answer(0, "", new JObject { ["count"] = rows.Count, ["list"] = new JArray(rows.Skip((page - 1) * limit).Take(limit)) });
                }
                case "setpararesult": return Update("obvino_history", sid, body);
                case "AddVisitoriInfoLoca": return Add("obvino_visitorinfo", sid, body);
            }
            return Answer(1, "unknown action " + action, null);
        }

        static byte[] Pad(string s) { var b = new byte[8]; var u = Encoding.UTF8.GetBytes(s ?? ""); Array.Copy(u, b, Math.Min(8, u.Length)); return b; }

        static string Des(string text, string key, bool encrypt)
        {
            var des = new DESCryptoServiceProvider { Key = Pad(key), IV = Pad("87654321") };
            var data = encrypt ? Encoding.UTF8.GetBytes(text) : Convert.FromBase64String(text);
            var done = (encrypt ? des.CreateEncryptor() : des.CreateDecryptor()).TransformFinalBlock(data, 0, data.Length);
            return encrypt ? Convert.ToBase64String(done) : Encoding.UTF8.GetString(done);
        }

        [Route("/WXBizBindingAPI")]
        static string Archives(Request r)
        {
            var code = (string)r.Json?["CODE"];
            JObject args;
            try { args = JObject.Parse(Des((string)r.Json?["ARGS"] ?? "", code, false)); }
            catch (Exception) { return new JObject { ["RESULT"] = "-1", ["MSG"] = "bad ARGS" }.ToString(Formatting.None); }
            var sid = (string)args["SID"] ?? "";
            var rows = Rows("obvino_archives", sid);
            var row = rows.Children<JObject>().FirstOrDefault(x => (string)x["KEYVALUE"] == (string)args["KEYVALUE"]);
            if (code == "SEARCH_CUST_ARCHIVE_OWNER")
                return row == null ? new JObject { ["RESULT"] = 1, ["MSG"] = "no archive " + args["KEYVALUE"] }.ToString(Formatting.None)
                    : new JObject { ["RESULT"] = 0, ["ARGS"] = Des(row.ToString(Formatting.None), sid, true) }.ToString(Formatting.None);
            if (code != "UPDATE_CUST_ARCHIVE_OWNER") return new JObject { ["RESULT"] = "-1", ["MSG"] = "unknown CODE " + code }.ToString(Formatting.None);
            if (row == null) rows.Add(row = new JObject());
            row.Merge(args);
            Save("obvino_archives", sid, rows);
            return new JObject { ["RESULT"] = "1" }.ToString(Formatting.None);
        }
    }
}
