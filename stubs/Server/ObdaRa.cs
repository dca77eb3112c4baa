// Stand-in endpoints of 015 (ObdaRa, the WeChat customer-service tool): the licence/main server
// MainServerHost/api/TelneFenKF.ashx?action=... (body: the JSON encrypted with DES, key "ENCRYPT_" (the
// client's key placeholder), IV "12345678", base64), its account form posts MainServerHost/KFAccount/Add|Update,
// and the archive server ArchivesHost/Archives. Answers {Code, Info, Data} (Code 0 = done).
// The licence stays in force: action IsAuth always answers not authorised, IsAuthOK_V3.ashx status false.
// Data: kf_apps, kf_accounts, kf_kaichangbai, kf_huifang, kf_customerinfo, kf_archives; kf_customers,
// kf_chats, kf_msgs are seeded by hand (what the WeChat side collected; each row has "ticks").
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ObdaRaServer
    {
        const int PageSize = 200;

        static byte[] Pad(string s) { var b = new byte[8]; var u = Encoding.UTF8.GetBytes(s ?? ""); Array.Copy(u, b, Math.Min(8, u.Length)); return b; }

        static string Decrypt(string body, string key, string iv)
        {
            var des = new DESCryptoServiceProvider { Key = Pad(key), IV = Pad(iv) };
            var data = Convert.FromBase64String(body.Trim());
            return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
        }

        static string Encrypt(string text, string key, string iv)
        {
            var des = new DESCryptoServiceProvider { Key = Pad(key), IV = Pad(iv) };
            var data = Encoding.UTF8.GetBytes(text);
            return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
        }

        static string Answer(int code, string info, JToken data = null) =>
            new JObject { ["Code"] = code, ["Info"] = info ?? "", ["Data"] = data }.ToString(Formatting.None);

        static long Tick(JToken t) => long.TryParse((string)t ?? "0", out var v) ? v : 0;

        static JArray Site(string name, string site) => new JArray(((JArray)Store.Read(name)).Where(x => (string)x["SiteID"] == site));

        static JToken Find(JArray list, JObject j, params string[] keys) =>
            list.FirstOrDefault(x => keys.Any(k => j[k] != null && (string)x[k] == (string)j[k]));

        [Route("/api/TelneFenKF.ashx")]
        static string TelneFenKF(Request r)
        {
            JObject j;
            try { j = JObject.Parse(Decrypt(r.Body, "ENCRYPT_KEY_PLACEHOLDER", "12345678")); }
            catch (Exception) { return Answer(-1, "bad request body"); }
            var site = (string)j["SiteID"];
            switch (r["action"])
            {
                case "IsAuth":
                    return Answer(1, "未授权");
                case "IsAuthOK_V3.ashx":
                    return Answer(0, "", new JObject { ["status"] = false });
                case "GetAppList":
                    return Answer(0, Site("kf_apps", site).ToString(Formatting.None));
                case "AddApp":
                case "UpdateApp":
                case "DeleteApp":
                case "DelKFAccount":
                case "UpdateCustomerInfo":
                    return Change(r["action"], j, site);
                case "GetKFAccountList":
                    return Answer(0, "", Site("kf_accounts", site));
                case "GetKFAccountUrl":
                case "CreateKFAccountUrl":
                {
                    var account = Find(Site("kf_accounts", site), j, "id", "kfaccount");
                    if (account == null) return Answer(1, "客服账号不存在");
                    return Answer(0, "", new JObject { ["kfaccount"] = account["kfaccount"], ["url"] = "https://work.weixin.example/kfid/" + account["kfaccount"] });
                }
                case "GetKaiChangBai":
                    return Answer(0, (Store.Read("kf_kaichangbai", new JObject())[site] ?? new JObject()).ToString(Formatting.None));
                case "UpdateKaiChangBai":
                {
                    var all = (JObject)Store.Read("kf_kaichangbai", new JObject());
                    j.Remove("SiteID");
                    all[site] = j;
                    Store.Write("kf_kaichangbai", all);
                    return Answer(0, "");
                }
                case "HuiFang":
                case "HuiFangTerm":
                case "HuiFangBatch":
                {
                    var visits = (JArray)Store.Read("kf_huifang");
                    j["type"] = r["action"];
                    j["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    visits.Add(j);
                    Store.Write("kf_huifang", visits);
                    return Answer(0, "");
                }
                case "HuiFangRecord":
                case "HuiFangRecordSub":
                {
                    var records = new JArray(Site("kf_huifang", site).Where(x => j["visitorsId"] == null || (string)x["visitorsId"] == (string)j["visitorsId"]));
                    return Answer(0, new JObject { ["historyVisitingRecords"] = records.ToString(Formatting.None), ["cuteMessage"] = records.Count == 0 ? "" : (string)records.Last["content"] }.ToString(Formatting.None));
                }
                case "SyncDataCustomerDB":
                {
                    // "PageSize" carries the ticks that the client holds: rows after it, oldest first.
                    var rows = new JArray(Site("kf_customers", site).Where(x => Tick(x["ticks"]) > Tick(j["PageSize"])).OrderBy(x => Tick(x["ticks"])).Take(PageSize));
                    return Answer(0, new JObject { ["Users"] = new JArray(), ["Company"] = new JArray(), ["TotalCount"] = Site("kf_customers", site).Count,
                        ["PageCount"] = PageSize, ["data"] = rows }.ToString(Formatting.None));
                }
                case "SyncDataChatDB":
                {
                    // One month (of "currDateTime" ticks) a call: chats after endUpdateTick, messages after endUpdateTick_Msg.
                    var month = new DateTime(Tick(j["currDateTime"])).ToString("yyyy-MM");
                    Func<JToken, string, bool> inMonth = (x, key) => DateTime.TryParse((string)x[key], out var d) && d.ToString("yyyy-MM") == month;
                    var chats = new JArray(Site("kf_chats", site).Where(x => inMonth(x, "starttime") && Tick(x["ticks"]) > Tick(j["endUpdateTick"])).OrderBy(x => Tick(x["ticks"])).Take(PageSize));
                    var msgs = new JArray(Site("kf_msgs", site).Where(x => inMonth(x, "sendtime") && Tick(x["ticks"]) > Tick(j["endUpdateTick_Msg"])).OrderBy(x => Tick(x["ticks"])).Take(PageSize));
                    return Answer(0, new JObject { ["sql_c_idCount"] = PageSize, ["sql_idCount"] = PageSize, ["loopdata"] = chats, ["loopdata_msg"] = msgs }.ToString(Formatting.None));
                }
            }
            return Answer(1, "unknown action " + r["action"]);
        }

        static string Change(string action, JObject j, string site)
        {
            var name = action.Contains("App") ? "kf_apps" : action.Contains("KFAccount") ? "kf_accounts" : "kf_customerinfo";
            var list = (JArray)Store.Read(name);
            var old = list.Where(x => (string)x["SiteID"] == site).FirstOrDefault(x => (j["AppID"] != null && (string)x["AppID"] == (string)j["AppID"])
                || (j["id"] != null && (string)x["id"] == (string)j["id"]) || (j["kfaccount"] != null && (string)x["kfaccount"] == (string)j["kfaccount"]));
            if (action.StartsWith("Delete") || action.StartsWith("Del"))
            {
                if (old == null) return Answer(1, "记录不存在");
                old.Remove();
            }
            else if (action.StartsWith("Update") && name != "kf_customerinfo")
            {
                if (old == null) return Answer(1, "记录不存在");
                foreach (var p in j.Properties()) old[p.Name] = p.Value;
            }
            else if (old != null)
                foreach (var p in j.Properties()) old[p.Name] = p.Value;
            else
            {
                if (name == "kf_apps") j["AppID"] = (list.Select(x => (int?)x["AppID"] ?? 0).DefaultIfEmpty(0).Max() + 1).ToString();
                list.Add(old = j);
            }
            Store.Write(name, list);
            return Answer(0, old.ToString(Formatting.None));
        }

        // Account form posts (token = the agent's SN): add needs kfaccount; update needs the id of an account.
        [Route("/KFAccount/Add")]
        static string KFAccountAdd(Request r) => KFAccount(r, false);

        [Route("/KFAccount/Update")]
        static string KFAccountUpdate(Request r) => KFAccount(r, true);

        static string KFAccount(Request r, bool update)
        {
            if (string.IsNullOrEmpty(r["kfaccount"])) return Answer(1, "客服账号不能为空");
            var accounts = (JArray)Store.Read("kf_accounts");
            var old = update ? accounts.FirstOrDefault(x => (string)x["id"] == r["id"]) : null;
            if (update && old == null) return Answer(1, "客服账号不存在");
            if (old == null) accounts.Add(old = new JObject { ["id"] = (accounts.Count + 1).ToString() });
            old["kfaccount"] = r["kfaccount"];
            old["data"] = r["data"];
            old["token"] = r["token"];
            if (r["url"] != null) old["model"] = r["url"];
            Store.Write("kf_accounts", accounts);
            return Answer(0, "", old);
        }

        // Visitor archives: Data is encrypted with the action as key (IV "87654321"); the archive comes back
        // encrypted with the site id as key.
        [Route("/Archives")]
        static string Archives(Request r)
        {
            var action = (string)r.Json?["Action"];
            JObject data;
            try { data = JObject.Parse(Decrypt((string)r.Json?["Data"] ?? "", action, "87654321")); }
            catch (Exception) { return new JObject { ["ResultCode"] = "400", ["Message"] = "bad Data" }.ToString(); }
            var archives = (JArray)Store.Read("kf_archives");
            var site = (string)data["SiteID"];
            var old = archives.FirstOrDefault(x => (string)x["SiteID"] == site && (string)x["VisitorID"] == (string)data["VisitorID"]);
            if (action == "GetVisitorArchives")
                return old == null ? new JObject { ["ResultCode"] = 1, ["Message"] = "no archive" }.ToString()
                    : new JObject { ["ResultCode"] = 0, ["Data"] = Encrypt(old.ToString(Formatting.None), site, "87654321") }.ToString();
            if (old == null) archives.Add(old = new JObject());
            foreach (var p in data.Properties()) old[p.Name] = p.Value;
            Store.Write("kf_archives", archives);
            return new JObject { ["ResultCode"] = "200" }.ToString();
        }
    }
}
