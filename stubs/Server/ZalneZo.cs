// 017 (ZalneZo, robot console): the robot server (SystemPara.WTBotUrl, appSettings key WTBotUrl) over the data folder:
// zalnezo_keywordgroups, zalnezo_domaingroups, zalnezo_intentions, zalnezo_pubknowledge, zalnezo_operatorlog,
// zalnezo_worklog (rows that the robot's tasks write; read back by the operation log), zalnezo_log.
// Rows carry the site id they belong to; each call sees its own site. WTBotUrl ends in "api/" and some callers add
// "/x", so those paths arrive as "/api//x". The public-knowledge trial and key (WenTu) always answer "unauthorized".
using System;
using System.Linq;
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
        [Route("/api//wtbot/get_knowledge_count")]
        static string KnowledgeCount(Request r) =>
            J(new JObject { ["success"] = true, ["data"] = Site(Rows("zalnezo_keywordgroups"), "Siteid", r["siteid"]).Length.ToString() });

        // Keyword groups: {Result, Msg, Data}.
        static string Group(bool ok, string msg, JArray data = null) =>
            J(new JObject { ["Result"] = ok, ["Msg"] = msg, ["Data"] = data ?? new JArray() });

        [Route("/api//keyword/opentask")]
        static string GetGroups(Request r) =>
            Group(true, "", new JArray(Site(Rows("zalnezo_keywordgroups"), "Siteid", r["Siteid"]).OrderBy(o => (int?)o["Sequence"] ?? 0)));

        [Route("/api//keyword/addkeyworkgroup")]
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

        [Route("/api//keyword/editkeyworkgroup")]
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

        [Route("/api//keyword/delkeyworkgroup")]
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

        [Route("/api//testitem/getintention")]
        static string GetIntents(Request r) => Intent(true, "", new JArray(Site(Rows("zalnezo_intentions"), "action", r["action"])));

        [Route("/api//testitem/addintention")]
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

        [Route("/api//testitem/modifyintention")]
        static string EditIntent(Request r)
        {
            var rows = Rows("zalnezo_intentions");
            var row = Site(rows, "action", r["action"]).FirstOrDefault(o => (string)o["intention"] == r["intention"]);
            if (row == null) return Intent(false, "意图不存在");
            row["site"] = r["site"]; row["username"] = r["username"]; row["password"] = r["password"]; row["author"] = r["author"];
            Store.Write("zalnezo_intentions", rows);
            return Intent(true, "");
        }

        [Route("/api//testitem/delintention")]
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
        [Route("/api//testitem/batchdelintention")]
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
        [Route("/api//testitem/getintentiontmp")]
        static string IntentTemplate(Request r) => Intent(true, "", new JArray(Site(Rows("zalnezo_intentions"), "action", "")));

        [Route("/api//testitem/getimportintention")]
        static string ImportIntents(Request r)
        {
            var rows = Rows("zalnezo_intentions");
            foreach (var t in Site(rows, "action", "")) { var copy = (JObject)t.DeepClone(); copy["action"] = r["action"]; copy["intention"] = Guid.NewGuid().ToString("N"); rows.Add(copy); }
            Store.Write("zalnezo_intentions", rows);
            return Intent(true, "");
        }

        // Public knowledge (WenTu): the list of public accounts is read; the trial, the auth and the key always refuse.
        [Route("/api//case/getwentuallgzh")]
        static string PubList(Request r) => J(new JObject { ["status"] = true, ["msg"] = "", ["data"] = Rows("zalnezo_pubknowledge") });

        [Route("/api//case/wentuauthstart")]
        [Route("/api//case/getwentuauth")]
        [Route("/api//case/setwentukey")]
        static string PubAuth(Request r) => J(new JObject { ["status"] = false, ["msg"] = "unauthorized" });

        // Logs: the operator log is stored; the work log is read back per site and date range.
        [Route("/api//log/addoperatorlog")]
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
    }
}
