// 017 (ZalneZo, robot console): the robot server (SystemPara.WTBotUrl, appSettings key WTBotUrl) over the data folder:
// zalnezo_keywordgroups, zalnezo_domaingroups, zalnezo_intentions, zalnezo_pubknowledge, zalnezo_operatorlog,
// zalnezo_worklog (rows that the robot's tasks write; read back by the operation log), zalnezo_log, zalnezo_phones,
// zalnezo_settings (one settings object a site), zalnezo_offlinemsgs (the leaving messages, rows as ModelOfflineMsg:
// SiteId, Cid, Sid, CreateTime, Tick ...). The message API (appSettings key RobotMessageUrl) takes a body that the
// client encodes (DES, PublicClass.EnString) with the key "<type>KEY_PART_PLACEHOLDER<siteid>": it is decoded here.
// zalnezo_keywords: the keyword library (rows: id, siteid, keywordname and the fields the client sends, state
// "open"/"close"); zalnezo_categories (setting categories), zalnezo_keywordlog (the question log: id, time, ...);
// zalnezo_phonecorpus (the phone corpus of each user: tel, section, industry, mobiles); zalnezo_speeches (reply
// scripts: status "1" = in use), zalnezo_templates (script templates: dept_id).
// Rows carry the site id they belong to; each call sees its own site. WTBotUrl ends in "api/" and some callers add
// "/x": the doubled slash is taken as one (Server.cs). The public-knowledge trial and key (WenTu) always answer "unauthorized".
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ZalneZo
    {
        static string J(JObject o) => o.ToString(Formatting.None);
        static JArray Rows(string name) => (JArray)Store.Read(name);
        static JObject[] Site(JArray rows, string key, string site) =>
            rows.Children<JObject>().Where(o => string.Equals((string)o[key], site, StringComparison.OrdinalIgnoreCase)).ToArray();

        /// <summary>The number of keyword groups of the site stands for its knowledge count.</summary>
        [Route("/api/wtbot/get_knowledge_count")]
        static string KnowledgeCount(Request r) =>
            J(new JObject { ["success"] = true, ["data"] = Site(Rows("zalnezo_keywordgroups"), "Siteid", r["siteid"]).Length.ToString() });

        // Keyword groups: {Result, Msg, Data}.
        static string Group(bool ok, string msg, JArray data = null) =>
            J(new JObject { ["Result"] = ok, ["Msg"] = msg, ["Data"] = data ?? new JArray() });

        [Route("/api/keyword/opentask")]
        static string GetGroups(Request r) =>
            Group(true, "", new JArray(Site(Rows("zalnezo_keywordgroups"), "Siteid", r["Siteid"]).OrderBy(o => (int?)o["Sequence"] ?? 0)));

        [Route("/api/keyword/addkeyworkgroup")]
        static string AddGroup(Request r)
        {
            var rows = Rows("zalnezo_keywordgroups");
            if (string.IsNullOrWhiteSpace(r["Name"])) return Group(false, "名称不能为空");
            if (Site(rows, "Siteid", r["Siteid"]).Any(o => (string)o["Name"] == r["Name"])) return Group(false, "名称已存在");
            int seq; int.TryParse(r["Sequence"], out seq);
            rows.Add(new JObject
            {
                ["Id"] = string.IsNullOrEmpty(r["Id"]) ? Guid.NewGuid().ToString("N") : r["Id"],
                ["Siteid"] = r["Siteid"], ["Name"] = r["Name"], ["Sequence"] = seq, ["Title"] = r["Title"]
            });
            Store.Write("zalnezo_keywordgroups", rows);
            return Group(true, "");
        }

        [Route("/api/keyword/editkeyworkgroup")]
        static string EditGroup(Request r)
        {
            var rows = Rows("zalnezo_keywordgroups");
            var row = Site(rows, "Siteid", r["Siteid"]).FirstOrDefault(o => (string)o["Id"] == r["Id"]);
            if (row == null) return Group(false, "分组不存在");
            int seq; int.TryParse(r["Sequence"], out seq);
            row["Name"] = r["Name"]; row["Sequence"] = seq; row["Title"] = r["Title"];
            Store.Write("zalnezo_keywordgroups", rows);
            return Group(true, "");
        }

        [Route("/api/keyword/delkeyworkgroup")]
        static string DelGroup(Request r)
        {
            var rows = Rows("zalnezo_keywordgroups");
            var row = Site(rows, "Siteid", r["Siteid"]).FirstOrDefault(o => (string)o["Id"] == r["Id"]);
            if (row == null) return Group(false, "分组不存在");
            row.Remove();
            Store.Write("zalnezo_keywordgroups", rows);
            return Group(true, "");
        }

        // Domain groups: {isSuccess, msg, result}.
        static string Domain(bool ok, string msg, JArray result = null) =>
            J(new JObject { ["isSuccess"] = ok, ["msg"] = msg, ["result"] = result ?? new JArray() });

        [Route("/api/gettedomionname")]
        static string GetDomains(Request r) => Domain(true, "", new JArray(Site(Rows("zalnezo_domaingroups"), "siteId", r["siteId"])));

        [Route("/api/addedtionname")]
        static string AddDomain(Request r)
        {
            var rows = Rows("zalnezo_domaingroups");
            if (string.IsNullOrWhiteSpace(r["groupName"])) return Domain(false, "分组名称不能为空");
            if (Site(rows, "siteId", r["siteId"]).Any(o => (string)o["groupName"] == r["groupName"])) return Domain(false, "分组名称已存在");
            rows.Add(new JObject
            {
                ["id"] = string.IsNullOrEmpty(r["id"]) ? Guid.NewGuid().ToString("N") : r["id"],
                ["siteId"] = r["siteId"], ["groupName"] = r["groupName"], ["remark"] = r["remark"], ["state"] = r["state"]
            });
            Store.Write("zalnezo_domaingroups", rows);
            return Domain(true, "");
        }

        [Route("/api/moditedomainname")]
        static string EditDomain(Request r)
        {
            var rows = Rows("zalnezo_domaingroups");
            var row = Site(rows, "siteId", r["siteId"]).FirstOrDefault(o => (string)o["id"] == r["id"]);
            if (row == null) return Domain(false, "分组不存在");
            row["groupName"] = r["groupName"]; row["remark"] = r["remark"]; row["state"] = r["state"];
            Store.Write("zalnezo_domaingroups", rows);
            return Domain(true, "");
        }

        [Route("/api/deletedomainname")]
        static string DelDomain(Request r)
        {
            var rows = Rows("zalnezo_domaingroups");
            var row = Site(rows, "siteId", r["siteId"]).FirstOrDefault(o => (string)o["id"] == r["id"]);
            if (row == null) return Domain(false, "分组不存在");
            row.Remove();
            Store.Write("zalnezo_domaingroups", rows);
            return Domain(true, "");
        }

        // Intents, per site ("action" is the site id): {status, message, data}.
        static string Intent(bool ok, string msg, JArray data = null) =>
            J(new JObject { ["status"] = ok, ["message"] = msg, ["data"] = data ?? new JArray() });

        [Route("/api/testitem/getintention")]
        static string GetIntents(Request r) => Intent(true, "", new JArray(Site(Rows("zalnezo_intentions"), "action", r["action"])));

        [Route("/api/testitem/addintention")]
        static string AddIntent(Request r)
        {
            var rows = Rows("zalnezo_intentions");
            if (string.IsNullOrWhiteSpace(r["site"])) return Intent(false, "网址不能为空");
            rows.Add(new JObject
            {
                ["action"] = r["action"], ["site"] = r["site"], ["username"] = r["username"], ["password"] = r["password"],
                ["author"] = r["author"], ["intention"] = Guid.NewGuid().ToString("N")
            });
            Store.Write("zalnezo_intentions", rows);
            return Intent(true, "");
        }

        [Route("/api/testitem/modifyintention")]
        static string EditIntent(Request r)
        {
            var rows = Rows("zalnezo_intentions");
            var row = Site(rows, "action", r["action"]).FirstOrDefault(o => (string)o["intention"] == r["intention"]);
            if (row == null) return Intent(false, "意图不存在");
            row["site"] = r["site"]; row["username"] = r["username"]; row["password"] = r["password"]; row["author"] = r["author"];
            Store.Write("zalnezo_intentions", rows);
            return Intent(true, "");
        }

        [Route("/api/testitem/delintention")]
        static string DelIntent(Request r)
        {
            var rows = Rows("zalnezo_intentions");
            var row = Site(rows, "action", r["action"]).FirstOrDefault(o => (string)o["intention"] == r["intention"]);
            if (row == null) return Intent(false, "意图不存在");
            row.Remove();
            Store.Write("zalnezo_intentions", rows);
            return Intent(true, "");
        }

        /// <summary>"data" is the text of an array of intent ids (or of objects with "intention").</summary>
        [Route("/api/testitem/batchdelintention")]
        static string BatchDelIntents(Request r)
        {
            var rows = Rows("zalnezo_intentions");
            var ids = JArray.Parse(r["data"] ?? "[]").Select(t => t.Type == JTokenType.Object ? (string)t["intention"] : (string)t).ToList();
            var gone = Site(rows, "action", r["action"]).Where(o => ids.Contains((string)o["intention"])).ToList();
            foreach (var o in gone) o.Remove();
            Store.Write("zalnezo_intentions", rows);
            return Intent(true, "");
        }

        /// <summary>The import template: the intents that no site owns.</summary>
        [Route("/api/testitem/getintentiontmp")]
        static string IntentTemplate(Request r) => Intent(true, "", new JArray(Site(Rows("zalnezo_intentions"), "action", "")));

        [Route("/api/testitem/getimportintention")]
        static string ImportIntents(Request r)
        {
            var rows = Rows("zalnezo_intentions");
            foreach (var t in Site(rows, "action", "")) { var copy = (JObject)t.DeepClone(); copy["action"] = r["action"]; copy["intention"] = Guid.NewGuid().ToString("N"); rows.Add(copy); }
            Store.Write("zalnezo_intentions", rows);
            return Intent(true, "");
        }

        // Public knowledge (WenTu): the list of public accounts is read; the trial, the auth and the key always refuse.
        [Route("/api/case/getwentuallgzh")]
        static string PubList(Request r) => J(new JObject { ["status"] = true, ["msg"] = "", ["data"] = Rows("zalnezo_pubknowledge") });

        [Route("/api/case/wentuauthstart")]
        [Route("/api/case/getwentuauth")]
        [Route("/api/case/setwentukey")]
        static string PubAuth(Request r) => J(new JObject { ["status"] = false, ["msg"] = "unauthorized" });

        // Logs: the operator log is stored; the work log is read back per site and date range.
        [Route("/api/log/addoperatorlog")]
        static string AddOperatorLog(Request r)
        {
            var rows = Rows("zalnezo_operatorlog");
            var row = (JObject)(r.Json ?? new JObject()).DeepClone();
            row["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            rows.Add(row);
            Store.Write("zalnezo_operatorlog", rows);
            return J(new JObject { ["Result"] = true, ["Msg"] = "" });
        }

        [Route("/api/log/log/add")]
        static string AddLog(Request r)
        {
            var rows = Rows("zalnezo_log");
            rows.Add((r.Json ?? new JObject()).DeepClone());
            Store.Write("zalnezo_log", rows);
            return J(new JObject { ["Result"] = true });
        }

        [Route("/api/senditem/task/getworkoperationlog")]
        static string WorkLog(Request r)
        {
            DateTime from, to;
            bool hasFrom = DateTime.TryParse(r["sdate"], out from), hasTo = DateTime.TryParse(r["edate"], out to);
            var rows = Site(Rows("zalnezo_worklog"), "siteid", r["siteid"]).Where(o =>
            {
                DateTime t; if (!DateTime.TryParse((string)o["execTime"], out t)) return true;
                return (!hasFrom || t >= from) && (!hasTo || t < to.AddDays(1));
            }).Where(o => string.IsNullOrEmpty(r["taskName"]) || ((string)o["edate"] ?? "").Contains(r["taskName"]));
            return J(new JObject { ["isSucess"] = true, ["errMsg"] = "", ["keyxed"] = "", ["Result"] = new JArray(rows) });
        }

        // General settings (/Conf): phone numbers and the site's settings, {isSuccess, msg, data}.
        static string Conf(bool ok, string msg, JToken data = null) =>
            J(new JObject { ["isSuccess"] = ok, ["msg"] = msg, ["data"] = data ?? new JArray() });

        [Route("/api/conf/getphone")]
        static string GetPhones(Request r) => Conf(true, "", new JArray(Site(Rows("zalnezo_phones"), "siteid", r["Siteid"] ?? r["siteid"])));

        [Route("/api/conf/addphone")]
        [Route("/api/conf/updatephone")]
        static string SavePhone(Request r)
        {
            var rows = Rows("zalnezo_phones");
            var body = (JObject)r.Json;
            if (body == null || body.Properties().All(p => p.Name == "id" || p.Name == "siteid")) return Conf(false, "参数错误");
            var id = (string)body["id"];
            var row = string.IsNullOrEmpty(id) ? null : Site(rows, "siteid", (string)body["siteid"]).FirstOrDefault(o => (string)o["id"] == id);
            if (!string.IsNullOrEmpty(id) && row == null) return Conf(false, "号码不存在");
            if (row == null) { body["id"] = Guid.NewGuid().ToString("N"); rows.Add(body); }
            else row.Replace(body);
            Store.Write("zalnezo_phones", rows);
            return Conf(true, "");
        }

        [Route("/api/conf/delphone")]
        static string DelPhone(Request r)
        {
            var rows = Rows("zalnezo_phones");
            var row = Site(rows, "siteid", r["siteid"]).FirstOrDefault(o => (string)o["id"] == r["id"]);
            if (row == null) return Conf(false, "号码不存在");
            row.Remove();
            Store.Write("zalnezo_phones", rows);
            return Conf(true, "");
        }

        /// <summary>The saved settings of the site, the asked fields that were never saved left out; ConnectionInfo is a list.</summary>
        [Route("/api/conf/settings")]
        static string GetSettings(Request r)
        {
            var all = (JObject)Store.Read("zalnezo_settings", new JObject());
            var saved = (JObject)all[r["siteid"] ?? ""] ?? new JObject();
            var data = new JObject { ["ConnectionInfo"] = saved["ConnectionInfo"] ?? new JArray() };
            foreach (var p in saved.Properties()) if (p.Name != "ConnectionInfo") data[p.Name] = p.Value;
            return Conf(true, "", data.ToString(Formatting.None));
        }

        /// <summary>settingInfo is the text of the changed fields: they are merged into the site's settings.</summary>
        [Route("/api/conf/savesettings")]
        static string SaveSettings(Request r)
        {
            JObject changed;
            try { changed = JObject.Parse(r["settingInfo"] ?? ""); } catch (JsonException) { return Conf(false, "参数错误"); }
            var all = (JObject)Store.Read("zalnezo_settings", new JObject());
            var saved = (JObject)all[r["siteid"] ?? ""] ?? new JObject();
            foreach (var p in changed.Properties()) saved[p.Name] = p.Value;
            all[r["siteid"] ?? ""] = saved;
            Store.Write("zalnezo_settings", all);
            return Conf(true, "");
        }

        // Leaving messages of a month, newer than the last tick the client holds.
        static JObject[] Messages(string site, string month, string maxTick) =>
            Site(Rows("zalnezo_offlinemsgs"), "SiteId", site)
                .Where(o => ((string)o["Tick"] ?? "").Replace("-", "").StartsWith(month) || ((string)o["CreateTime"] ?? "").Replace("-", "").StartsWith(month))
                .Where(o => string.CompareOrdinal((string)o["Tick"] ?? "", maxTick ?? "0") > 0)
                .OrderBy(o => (string)o["Tick"]).ToArray();

        [Route("/api/offlinemessage.ashx")]
        static string OfflineMessages(Request r)
        {
            var list = Messages(r["SiteId"], r["Year"] + r["Month"], r["MaxTick"]).Take(200).ToArray();
            if (list.Length == 0) return J(new JObject { ["Success"] = false, ["Error"] = "NoData", ["List"] = new JArray() });
            return J(new JObject { ["Success"] = true, ["Error"] = "", ["List"] = new JArray(list) });
        }

        /// <summary>type 8: the leaving messages; body {maxTick, pageSize, ChatFile: yyyyMM}, encoded. Rows in the
        /// camel-case names that OfflineMessage reads (cid, sid, createTime, tick, iP, iPmark, ...).</summary>
        [Route("/api/message")]
        static string MessageApi(Request r)
        {
            JObject body;
            try { body = JObject.Parse(Decode(r.Body.Trim(), r["type"] + "KEY_PART_PLACEHOLDER" + r["siteid"])); }
            catch (Exception) { return J(new JObject { ["status"] = "1", ["msg"] = "bad request" }); }
            int size; if (!int.TryParse((string)body["pageSize"], out size) || size <= 0) size = 200;
            var rows = Messages(r["siteid"], (string)body["ChatFile"], (string)body["maxTick"]).Take(size).Select(o =>
            {
                var row = new JObject();
                foreach (var p in o.Properties().Where(p => p.Name != "SiteId"))
                    row[p.Name == "IP" ? "iP" : p.Name == "IPMark" ? "iPmark" : p.Name == "QQ" ? "qq" : char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1)] = p.Value;
                return row;
            });
            return J(new JObject { ["status"] = "0", ["data"] = new JArray(rows) });
        }

        /// <summary>PublicClass.DeString with the NewSwtKey vector: DES, key and vector the first 8 bytes (zero padded).</summary>
        static string Decode(string text, string key)
        {
            byte[] Eight(string s) { var b = new byte[8]; var k = Encoding.UTF8.GetBytes(s); Array.Copy(k, b, Math.Min(8, k.Length)); return b; }
            var des = new DESCryptoServiceProvider { Key = Eight(key), IV = Eight("a1231B3455YDHrfgf") };
            var data = Convert.FromBase64String(text);
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write)) cs.Write(data, 0, data.Length);
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        // The keyword library: add, update, delete {success, errmsg}; the site is the "projectid".
        static string Kw(bool ok, string err) => J(new JObject { ["success"] = ok, ["errmsg"] = err });

        [Route("/api/add-keyword")]
        static string AddKeyword(Request r)
        {
            var rows = Rows("zalnezo_keywords");
            var body = (JObject)r.Json;
            if (body == null || string.IsNullOrWhiteSpace((string)body["keywordname"]) || (string)body["keywordname"] == "\"\"") return Kw(false, "关键词不能为空");
            if (Site(rows, "siteid", r["projectid"]).Any(o => (string)o["keywordname"] == (string)body["keywordname"])) return Kw(false, "关键词已存在");
            var row = (JObject)body.DeepClone();
            row.Remove("projectid");
            row["id"] = Guid.NewGuid().ToString("N"); row["siteid"] = r["projectid"]; row["state"] = "close";
            rows.Add(row);
            Store.Write("zalnezo_keywords", rows);
            return Kw(true, "");
        }

        [Route("/api/update-keyword")]
        static string UpdateKeyword(Request r)
        {
            var rows = Rows("zalnezo_keywords");
            var row = Site(rows, "siteid", r["projectid"]).FirstOrDefault(o => (string)o["id"] == r["ykeywordid"]);
            if (row == null) return Kw(false, "not-found");
            foreach (var p in ((JObject)r.Json).Properties().Where(p => p.Name != "projectid" && p.Name != "ykeywordid")) row[p.Name] = p.Value;
            Store.Write("zalnezo_keywords", rows);
            return Kw(true, "");
        }

        [Route("/api/delete-keyword")]
        static string DeleteKeyword(Request r)
        {
            var rows = Rows("zalnezo_keywords");
            var row = Site(rows, "siteid", r["projectid"]).FirstOrDefault(o => (string)o["id"] == r["ykeywordid"]);
            if (row == null) return Kw(false, "not-found");
            row.Remove();
            Store.Write("zalnezo_keywords", rows);
            return Kw(true, "");
        }

        /// <summary>Batch publish (open) and close: {Key: site, Val: "[ids]"} -> {Success, Message}.</summary>
        [Route("/api/batchpublishpositionbyids")]
        static string BatchOpen(Request r) => SetState(r, "open");

        [Route("/api/publishbatchcloseposition")]
        static string BatchClose(Request r) => SetState(r, "close");

        static string SetState(Request r, string state)
        {
            var rows = Rows("zalnezo_keywords");
            var ids = JArray.Parse(r["Val"] ?? "[]").Select(t => (string)t).ToList();
            var hit = Site(rows, "siteid", r["Key"]).Where(o => ids.Contains((string)o["id"])).ToList();
            if (hit.Count == 0) return J(new JObject { ["Success"] = false, ["Message"] = "没有可操作的关键词" });
            foreach (var o in hit) o["state"] = state;
            Store.Write("zalnezo_keywords", rows);
            return J(new JObject { ["Success"] = true, ["Message"] = "" });
        }

        /// <summary>Search and count {Key: site, Keyword} -> {Code, Msg, Data | KeywordCount}.</summary>
        [Route("/api/client/selectkeyword")]
        static string SearchKeywords(Request r)
        {
            var hit = Site(Rows("zalnezo_keywords"), "siteid", r["Key"]).Where(o => ((string)o["keywordname"] ?? "").Contains(r["Keyword"] ?? "")).ToArray();
            return J(new JObject { ["Code"] = hit.Length > 0, ["Msg"] = hit.Length > 0 ? "" : "没有匹配的关键词", ["Data"] = new JArray(hit) });
        }

        [Route("/api/client/getkeywordcount")]
        static string CountKeywords(Request r) =>
            J(new JObject { ["Code"] = true, ["Msg"] = "", ["KeywordCount"] = Site(Rows("zalnezo_keywords"), "siteid", r["Key"]).Length.ToString() });

        // Setting categories of the user: {success, msg, data}.
        [Route("/api/job_getsettingcategories")]
        static string GetCategories(Request r) =>
            J(new JObject { ["success"] = true, ["msg"] = "", ["data"] = new JArray(Site(Rows("zalnezo_categories"), "user_id", r["user_id"])).ToString(Formatting.None) });

        [Route("/api/job_addsettingcategories")]
        static string AddCategory(Request r)
        {
            var rows = Rows("zalnezo_categories");
            if (string.IsNullOrWhiteSpace(r["cbp_name"])) return J(new JObject { ["success"] = false, ["msg"] = "分类名称不能为空" });
            if (Site(rows, "user_id", r["user_id"]).Any(o => (string)o["cbp_name"] == r["cbp_name"]))
                return J(new JObject { ["success"] = false, ["msg"] = "~分类名称已存在~" });
            var row = (JObject)r.Json.DeepClone(); row["id"] = Guid.NewGuid().ToString("N");
            rows.Add(row);
            Store.Write("zalnezo_categories", rows);
            return J(new JObject { ["success"] = true, ["msg"] = "" });
        }

        // The question log: a page of the entries between st and et, and deleting by ids {retCode, retObj, total}.
        [Route("/api/getkeywordlog")]
        static string KeywordLog(Request r)
        {
            DateTime st, et; bool hasSt = DateTime.TryParse(r["st"], out st), hasEt = DateTime.TryParse(r["et"], out et);
            int index, size; int.TryParse(r["pageIndex"], out index); if (!int.TryParse(r["pageSize"], out size) || size <= 0) size = 20;
            var rows = Rows("zalnezo_keywordlog").Children<JObject>().Where(o =>
            {
                DateTime t; if (!DateTime.TryParse((string)o["time"], out t)) return true;
                return (!hasSt || t >= st) && (!hasEt || t < et.AddDays(1));
            }).ToArray();
            return J(new JObject { ["retCode"] = "0", ["total"] = rows.Length.ToString(), ["retObj"] = new JArray(rows.Skip(Math.Max(index, 0) * size).Take(size)) });
        }

        [Route("/api/delkeywordlog")]
        static string DelKeywordLog(Request r)
        {
            var rows = Rows("zalnezo_keywordlog");
            var text = r["ids"] ?? "";
            var ids = text.TrimStart().StartsWith("[") ? JArray.Parse(text).Select(t => (string)t).ToList() : text.Split(',').ToList();
            var gone = rows.Children<JObject>().Where(o => ids.Contains((string)o["id"])).ToList();
            if (gone.Count == 0) return J(new JObject { ["retCode"] = "1", ["retMsg"] = "没有要删除的记录" });
            foreach (var o in gone) o.Remove();
            Store.Write("zalnezo_keywordlog", rows);
            return J(new JObject { ["retCode"] = "0" });
        }

        // Phone corpus: added per user ("tel"), read back per user ("userId").
        [Route("/api/baidu/veltafenparasiri/addphonecorpus")]
        static string AddPhoneCorpus(Request r)
        {
            var rows = Rows("zalnezo_phonecorpus");
            if (string.IsNullOrWhiteSpace(r["mobiles"])) return J(new JObject { ["flag"] = false, ["message"] = "号码不能为空" });
            var row = new JObject { ["id"] = Guid.NewGuid().ToString("N"), ["tel"] = r["tel"], ["section"] = r["section"], ["industry"] = r["industry"], ["mobiles"] = r["mobiles"] };
            rows.Add(row);
            Store.Write("zalnezo_phonecorpus", rows);
            return J(new JObject { ["flag"] = true, ["message"] = "", ["body"] = new JArray(Site(rows, "tel", r["tel"])).ToString(Formatting.None) });
        }

        [Route("/api/restparasite_service.asmx/getphonecorpus")]
        static string GetPhoneCorpus(Request r)
        {
            var rows = Site(Rows("zalnezo_phonecorpus"), "tel", r["userId"]);
            if (rows.Length == 0) return J(new JObject { ["success"] = false, ["msg"] = "无数据" });
            return J(new JObject { ["success"] = true, ["msg"] = "", ["data"] = new JArray(rows).ToString(Formatting.None) });
        }

        /// <summary>The script endpoint ("speeck"): type 0 = the scripts in use (status "1"), type 1 = the templates of a
        /// department; none gives Msg "-60002" (no data). {IsSuccess, Msg, info: text of the array}.</summary>
        [Route("/api/speeck")]
        static string Scripts(Request r)
        {
            JObject[] rows;
            if (r["type"] == "0") rows = Site(Rows("zalnezo_speeches"), "status", r["status"]);
            else if (r["type"] == "1") rows = Site(Rows("zalnezo_templates"), "dept_id", r["dept_id"]);
            else return J(new JObject { ["IsSuccess"] = false, ["Msg"] = "unknown type" });
            if (rows.Length == 0) return J(new JObject { ["IsSuccess"] = false, ["Msg"] = "-60002" });
            return J(new JObject { ["IsSuccess"] = true, ["Msg"] = "", ["info"] = new JArray(rows).ToString(Formatting.None) });
        }
    }
}
