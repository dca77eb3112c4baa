// Stand-in endpoints of 009 (ObviNor, channel forms): the form-system server (LrApi/*.aspx: chats, remark updates,
// form visits, chat status and content, channel groups), the visitor-archive server (/1.0.0/visitor/ob_getvisitors)
// and the site settings (/setting). Data: fs_chats, fs_formvisits (seeded by hand: what the site collected),
// fs_status ({sid, remark1, ip, newstatus}), fs_groups, fs_subgroups, fs_archives, fs_settings ({siteid: {key: value}}).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class ObviNorServer
    {
        static long Tick(JToken t) => long.TryParse((string)t ?? "0", out var v) ? v : 0;

        static JObject Ok(JObject o = null) { o = o ?? new JObject(); o["success"] = true; o["error"] = ""; o["message"] = ""; return o; }
        static string Fail(string why) => new JObject { ["success"] = false, ["error"] = why, ["message"] = why }.ToString();

        /// <summary>A month's page of records after the client's tick: {success, error, total, list}.</summary>
        static string Page(string store, Request r)
        {
            var j = (JObject)r.Json;
            int size = Math.Max(1, (int?)j["pagesize"] ?? 2), index = Math.Max(1, (int?)j["pageindex"] ?? 1);
            var all = ((JArray)Store.Read(store)).Where(x => Tick(x["tick"]) > Tick(j["tick"]) &&
                DateTime.TryParse((string)x["createtime"], out var d) && d.Year.ToString() == (string)j["year"] && d.Month.ToString() == (string)j["month"])
                .OrderBy(x => Tick(x["tick"])).ToList();
            return Ok(new JObject { ["total"] = all.Count, ["list"] = new JArray(all.Skip((index - 1) * size).Take(size)) }).ToString();
        }

        [Route("/LrApi/GetChatDataV2.aspx")]
        static string Chats(Request r) => Page("fs_chats", r);

        [Route("/LrApi/GetChannelFormVisitDataV2.aspx")]
        static string FormVisits(Request r) => Page("fs_formvisits", r);

        /// <summary>Remarks changed after the client's largest updatetick.</summary>
        [Route("/LrApi/GetRemarkUpdateData.aspx")]
        static string RemarkUpdates(Request r)
        {
            var list = new JArray(((JArray)Store.Read("fs_chats")).Where(x => Tick(x["updatetick"]) > Tick(r.Json["tick"]))
                .Select(x => new JObject { ["guid"] = x["guid"], ["recontent"] = x["fremark"], ["updatetick"] = x["updatetick"] }));
            return Ok(new JObject { ["list"] = list }).ToString();
        }

        /// <summary>The visitor's answer (fremark) of a chat, kept on the server too.</summary>
        [Route("/LrApi/SetChatContent.aspx")]
        static string SetChatContent(Request r)
        {
            var chats = (JArray)Store.Read("fs_chats");
            var c = chats.FirstOrDefault(x => (string)x["guid"] == (string)r.Json["guid"]);
            if (c == null) return Fail("no chat " + r.Json["guid"]);
            c["fremark"] = r.Json["fremark"];
            c["updatetick"] = DateTime.Now.Ticks;
            Store.Write("fs_chats", chats);
            return Ok().ToString();
        }

        [Route("/LrApi/GetChatStatusByApi.aspx")]
        static string ChatStatus(Request r) =>
            Ok(new JObject { ["data"] = new JArray(((JArray)Store.Read("fs_status")).Select(x => new JObject { ["sid"] = x["sid"], ["remark1"] = x["remark1"] })) }).ToString();

        [Route("/LrApi/SetChatStatusByApi.aspx")]
        static string SetChatStatus(Request r)
        {
            var status = (JArray)Store.Read("fs_status");
            var mine = status.Where(x => (string)x["sid"] == (string)r.Json["sid"]).ToList();
            foreach (var s in mine) s["remark1"] = r.Json["remark1"];
            Store.Write("fs_status", status);
            return Ok(new JObject { ["data"] = new JArray(mine.Select(x => new JObject { ["ip"] = x["ip"], ["newstatus"] = x["newstatus"] })) }).ToString();
        }

        // Channel groups and their sub-groups (the forms of a channel).
        static string Groups(Request r, string store, string idKey, string parentKey, Func<JObject, JObject> make)
        {
            var j = (JObject)r.Json;
            var all = (JArray)Store.Read(store);
            var site = (string)j["siteId"];
            var path = r.Path.ToLowerInvariant();
            if (path.Contains("/get"))
                return Ok(new JObject { ["data"] = new JArray(all.Where(x => (string)x["siteId"] == site && (parentKey == null || (string)x[parentKey] == (string)j[parentKey]))) }).ToString();
            if (path.Contains("/add"))
            {
                var o = make(j);
                o["siteId"] = site;
                o[idKey] = (all.Select(x => (int?)x[idKey] ?? 0).DefaultIfEmpty(0).Max() + 1).ToString();
                all.Add(o);
                Store.Write(store, all);
                return Ok(new JObject { ["data"] = o }).ToString();
            }
            var old = all.FirstOrDefault(x => (string)x["siteId"] == site && (string)x[idKey] == (string)j[idKey]);
            if (old == null) return Fail("no " + idKey + " " + j[idKey]);
            // A group that still holds sub-groups is not deleted: hasItem tells the page.
            bool hasItem = store == "fs_groups" && path.Contains("/del") &&
                ((JArray)Store.Read("fs_subgroups")).Any(x => (string)x["siteId"] == site && (string)x["groupId"] == (string)j[idKey]);
            if (hasItem) return Ok(new JObject { ["hasItem"] = "True" }).ToString();
            if (path.Contains("/del")) old.Remove(); else foreach (var p in make(j).Properties()) old[p.Name] = p.Value;
            Store.Write(store, all);
            return Ok(new JObject { ["hasItem"] = "False" }).ToString();
        }

        [Route("/LrApi/GetGroupList.aspx"), Route("/LrApi/AddGroupItem.aspx"), Route("/LrApi/UpdateGroupItem.aspx"), Route("/LrApi/DelGroupItem.aspx")]
        static string Group(Request r) => Groups(r, "fs_groups", "groupId", null, j => new JObject { ["groupName"] = j["groupName"] });

        [Route("/LrApi/GetGroupSubList.aspx"), Route("/LrApi/AddGroupSubItem.aspx"), Route("/LrApi/UpdateGroupSubItem.aspx"), Route("/LrApi/DelGroupSubItem.aspx")]
        static string SubGroup(Request r) => Groups(r, "fs_subgroups", "subId", r.Path.ToLowerInvariant().Contains("/get") ? "groupId" : null,
            j => new JObject { ["groupId"] = j["groupId"], ["formName"] = j["channelName"], ["formSrc"] = j["channelContent"] });

        static byte[] Pad(string s) { var b = new byte[8]; var u = Encoding.UTF8.GetBytes(s); Array.Copy(u, b, Math.Min(8, u.Length)); return b; }

        /// <summary>Visitor archives: "data" is DES with key "/1.0.0" and the client's archive IV placeholder; a read
        /// (no realname) answers the record encrypted with the site id as key, an update stores the posted fields.</summary>
        [Route("/1.0.0/visitor/ob_getvisitors")]
        static string Archives(Request r)
        {
            var iv = Pad("<ARCHIVES_IV_PLACEHOLDER>");
            var raw = Convert.FromBase64String((string)r.Json["data"]);
            var des = new DESCryptoServiceProvider { Key = Pad((string)r.Json["nsp"] ?? "/1.0.0"), IV = iv };
            var j = JObject.Parse(Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(raw, 0, raw.Length)));
            var all = (JArray)Store.Read("fs_archives");
            var site = (string)j["siteid"];
            var old = all.FirstOrDefault(x => (string)x["siteid"] == site && (string)x["visitor_id"] == (string)j["visitor_id"]);
            if (j["realname"] == null)
            {
                if (old == null) return new JObject { ["sys_result"] = "-1" }.ToString();
                var data = Encoding.UTF8.GetBytes(old.ToString(Formatting.None));
                var enc = new DESCryptoServiceProvider { Key = Pad(site), IV = iv }.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
                return new JObject { ["sys_result"] = "0", ["data"] = Convert.ToBase64String(enc) }.ToString();
            }
            if (old == null) all.Add(old = new JObject());
            foreach (var p in j.Properties()) old[p.Name] = p.Value;
            Store.Write("fs_archives", all);
            return new JObject { ["sys_result"] = "0" }.ToString();
        }

        /// <summary>Site settings read by key (multipart fields): deflated "key value" lines, values URL-encoded,
        /// Content-Encoding gzip as the client checks. The site is the id without its first three characters.</summary>
        [Route("/setting")]
        static string Setting(Request r)
        {
            var all = (JObject)Store.Read("fs_settings", new JObject());
            var site = all[r["siteid"] ?? ""] as JObject ?? new JObject();
            var lines = r.Values.AllKeys.Where(k => k != null && site[k] != null).Select(k => k + " " + HttpUtility.UrlEncode((string)site[k]));
            var ms = new MemoryStream();
            using (var z = new DeflateStream(ms, CompressionLevel.Optimal, true))
            {
                var b = Encoding.UTF8.GetBytes(string.Join("\n", lines));
                z.Write(b, 0, b.Length);
            }
            r.ReplyBody = ms.ToArray();
            r.ReplyHeaders["Content-Encoding"] = "gzip";
            return "";
        }
    }
}
