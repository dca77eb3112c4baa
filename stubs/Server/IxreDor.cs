// 008 IxreDor (quick-app service console): the quick-app server's endpoints that its jobs call, over the data
// folder. Settings are kept per site in 008-parameters.json ({site: {key: value}}); the reply, tag, guess-like,
// red-packet, blacklist, mass-push and weekly-task lists per site in 008-<list>.json ({site: [items]}), each item
// with an "id" that the server gives. The site check, the authorisation date and the robot authorisation are
// licence/expiry endpoints: they always answer not authorised.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    static class IxreDor008
    {
        static string Ok(JObject o = null) { o = o ?? new JObject(); o["success"] = true; if (o["result"] == null) o["result"] = true; return o.ToString(); }
        static string Fail(string error) => new JObject { ["success"] = false, ["result"] = false, ["error"] = error }.ToString();
        static string Site(Request r) => r["siteid"] ?? "";

        static JArray List(string name, string site) => (JArray)(Store.Read("008-" + name, new JObject())[site] ?? new JArray());

        static void SaveList(string name, string site, JArray items)
        {
            var all = (JObject)Store.Read("008-" + name, new JObject());
            all[site] = items;
            Store.Write("008-" + name, all);
        }

        /// <summary>Adds the posted item (without siteid) to a site's list under a new id.</summary>
        /// <summary>A body with a "msgdata" array adds each of its elements.</summary>
        static string Add(string name, Request r)
        {
            if (!(r.Json is JObject body)) return Fail("no JSON body");
            var items = List(name, Site(r));
            var added = new JArray();
            foreach (JObject source in body["msgdata"] is JArray many && many.Count > 0 ? many.OfType<JObject>() : new[] { body })
            {
                var item = (JObject)source.DeepClone();
                item.Remove("siteid");
                item.Remove("msgdata");
                item["id"] = items.Select(i => (int?)i["id"] ?? 0).DefaultIfEmpty(0).Max() + 1;
                items.Add(item);
                added.Add(item);
            }
            SaveList(name, Site(r), items);
            return Ok(new JObject { ["data"] = added });
        }

        static string Update(string name, Request r)
        {
            var items = List(name, Site(r));
            var old = items.FirstOrDefault(i => (string)i["id"] == r["id"]);
            if (old == null) return Fail("no item " + r["id"]);
            if (!(r.Json is JObject body)) return Fail("no JSON body");
            var item = (JObject)body.DeepClone();
            item.Remove("siteid");
            item.Remove("msgdata");
            old.Replace(item);
            SaveList(name, Site(r), items);
            return Ok();
        }

        static string Delete(string name, Request r)
        {
            var items = List(name, Site(r));
            var old = items.FirstOrDefault(i => (string)i["id"] == r["id"]);
            if (old == null) return Fail("no item " + r["id"]);
            old.Remove();
            SaveList(name, Site(r), items);
            return Ok();
        }

        // Licence and expiry: never authorised.
        [Route("/QuickApp/CheckLRIDIsQickApp")] static string CheckSite(Request r) => Fail("not authorised");
        [Route("/ECLRAPI/api/Admin/Set_GetAuthMaxTime")] static string AuthMaxTime(Request r) => Fail("not authorised");
        [Route("/clientapi/jsonp_robot_auth")] static string RobotAuth(Request r) => new JObject { ["success"] = true, ["data"] = new JArray() }.ToString();

        // Page settings: keys asked for are read back, keys saved are stored.
        [Route("/MnSettings/GetParameter")]
        static string GetParameter(Request r)
        {
            var stored = (JObject)(Store.Read("008-parameters", new JObject())[Site(r)] ?? new JObject());
            var values = new JObject();
            foreach (var key in (r.Json?["keys"] as JArray ?? new JArray()).Select(k => (string)k))
                values[key] = stored[key] ?? "";
            return Ok(new JObject { ["data"] = new JArray(values), ["list"] = new JArray(values.DeepClone()) });
        }

        [Route("/MnSettings/SetParameter")]
        static string SetParameter(Request r)
        {
            var all = (JObject)Store.Read("008-parameters", new JObject());
            var site = (JObject)(all[Site(r)] ?? (all[Site(r)] = new JObject()));
            var settings = r.Json?["settings"] as JArray;
            if (settings == null || settings.Count == 0) return Fail("no settings");
            foreach (var s in settings) site[(string)s["key"]] = s["value"];
            Store.Write("008-parameters", all);
            return Ok();
        }

        /// <summary>An uploaded picture is kept in the data folder; its name comes back as imgurl.</summary>
        [Route("/system/imgup")]
        static string UploadImage(Request r)
        {
            var data = r["imgbase64"];
            if (string.IsNullOrEmpty(data)) return Fail("no image");
            byte[] bytes;
            try { bytes = Convert.FromBase64String(data); } catch (FormatException) { return Fail("not base64"); }
            var name = Site(r) + "-" + DateTime.Now.Ticks + "." + (r["fileex"] ?? "png").TrimStart('.');
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Store.Folder, "008-images"));
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(Store.Folder, "008-images", name), bytes);
            return Ok(new JObject { ["imgurl"] = name });
        }

        // The domain and page settings of Setting (QuickApp_Server_URL + "/QuickAppServices/...": the doubled slash is the same path).
        [Route("/QuickAppServices/SetDoMainUrl.ashx")]
        static string SetDomain(Request r)
        {
            if (string.IsNullOrWhiteSpace(r["url"])) return Fail("no url");
            return SetParameter(new Request { Json = new JObject { ["siteid"] = Site(r), ["settings"] = new JArray(new JObject { ["key"] = "xyldomainurl", ["value"] = r["url"] }) } });
        }

        [Route("/QuickAppServices/SetSetting.ashx")]
        static string SetSetting(Request r) =>
            SetParameter(new Request { Json = new JObject { ["siteid"] = Site(r), ["settings"] = new JArray(new JObject { ["key"] = "setting", ["value"] = r["setting"] }) } });

        // Push-app binding of the site (QuickApp_TuiSong_Server_URL): method=getbind lists, bind adds the posted order
        // number, unbind removes by id; "success" is the text "true"/"false" that SetBindInfoBLL compares.
        [Route("/api/SimpleForward.ashx")]
        static string SimpleForward(Request r)
        {
            var binds = List("binds", Site(r));
            switch (r["method"])
            {
                case "getbind":
                    return new JObject { ["errcode"] = 0, ["data"] = binds }.ToString();
                case "bind":
                    var ordersn = (r.Body ?? "").Trim();
                    if (ordersn.Length == 0) return new JObject { ["success"] = "false", ["error"] = "no order number" }.ToString();
                    binds.Add(new JObject { ["id"] = binds.Select(i => (int?)i["id"] ?? 0).DefaultIfEmpty(0).Max() + 1, ["qaid"] = ordersn });
                    SaveList("binds", Site(r), binds);
                    return new JObject { ["success"] = "true" }.ToString();
                case "unbind":
                    var old = binds.FirstOrDefault(i => (string)i["id"] == r["uid"]);
                    if (old == null) return new JObject { ["success"] = "false" }.ToString();
                    old.Remove();
                    SaveList("binds", Site(r), binds);
                    return new JObject { ["success"] = "true" }.ToString();
            }
            return new JObject { ["errcode"] = 1, ["success"] = "false", ["error"] = "unknown method" }.ToString();
        }

        /// <summary>The bind code of the site's push app: its bound apps (qaid), as Setting reads them.</summary>
        [Route("/RunPushServer/GetBindCodeInfo")]
        static string BindCode(Request r) => new JObject { ["errcode"] = 0, ["data"] = List("binds", r["webSiteId"] ?? "") }.ToString();

        // Auto replies ("parameter"), tags, guess-like and red-packet replies ("Result").
        [Route("/GetSiteReplyInfo")] static string GetReplies(Request r) => Ok(new JObject { ["parameter"] = List("replies", Site(r)).ToString() });
        [Route("/SetSiteReplyInfo")] static string AddReply(Request r) => Add("replies", r);
        [Route("/UpdateSiteReplyInfo")] static string UpdateReply(Request r) => Update("replies", r);
        [Route("/DeleteSiteReplyInfo")] static string DeleteReply(Request r) => Delete("replies", r);
        [Route("/GetSiteTagInfo")] static string GetTags(Request r) => Ok(new JObject { ["Result"] = List("tags", Site(r)).ToString() });
        [Route("/SetSiteTagInfo")] static string AddTag(Request r) => Add("tags", r);
        [Route("/UpdateSiteTagInfo")] static string UpdateTag(Request r) => Update("tags", r);
        [Route("/DeleteSiteTagInfo")] static string DeleteTag(Request r) => Delete("tags", r);
        [Route("/GetSiteGuessLikeInfo")] static string GetGuess(Request r) => Ok(new JObject { ["Result"] = List("guesslike", Site(r)).ToString() });
        [Route("/SetSiteGuessLikeInfo")] static string AddGuess(Request r) => Add("guesslike", r);
        [Route("/DeleteSiteGuessLikeInfo")] static string DeleteGuess(Request r) => Delete("guesslike", r);
        [Route("/dalrenexRedInfo")] static string GetRed(Request r) => Ok(new JObject { ["Result"] = List("redpacket", Site(r)).ToString() });
        [Route("/dalrenexSetRedInfo")] static string AddRed(Request r) => Add("redpacket", r);
        [Route("/dalrenexDeleteRedInfo")] static string DeleteRed(Request r) => Delete("redpacket", r);

        // Blacklist ("data") and mass push.
        [Route("/BlackListForClient/GetBlackListInfo")] static string GetBlack(Request r) => Ok(new JObject { ["data"] = List("blacklist", Site(r)).ToString() });
        [Route("/BlackListForClient/AddBlackListInfo")] static string AddBlack(Request r) => Add("blacklist", r);
        [Route("/BlackListForClient/DeleteBlackListInfo")] static string DeleteBlack(Request r) => Delete("blacklist", r);
        /// <summary>A mass push is recorded as sent to nobody yet (state "0"), its ticks the time it came.</summary>
        [Route("/CustomsMassForServer/AddCustomsMassInfo")]
        static string AddMass(Request r)
        {
            if (string.IsNullOrWhiteSpace(r["content"])) return Fail("no content");
            var body = (JObject)r.Json;
            body["name"] = ""; body["sendtime"] = body["crtime"]; body["state"] = "0"; body["sendtotal"] = "0";
            body["lrcids"] = ""; body["sendremark"] = ""; body["ticks"] = DateTime.Now.Ticks.ToString();
            return Add("customsmass", r);
        }

        /// <summary>The site's mass pushes (or their send details) after the client's largest ticks.</summary>
        [Route("/CustomsMassForServer/AutoSycnTable")] static string MassTable(Request r) => Ok(new JObject { ["data"] = AfterTicks("customsmass", r).ToString() });
        [Route("/CustomsMassForServer/AutoSycnTableSub")] static string MassSubTable(Request r) => Ok(new JObject { ["data"] = AfterTicks("customsmasssend", r).ToString() });
        [Route("/CustomsMassForServer/AutoSycnAllVisitDataSub")] static string MassSubCount(Request r) => Ok(new JObject { ["data"] = AfterTicks("customsmasssend", r).Count.ToString() });

        static JArray AfterTicks(string name, Request r)
        {
            decimal.TryParse(r["ticks"], out var ticks);
            return new JArray(List(name, Site(r)).Where(i => decimal.TryParse((string)i["ticks"], out var t) && t > ticks));
        }
        [Route("/CustomsMassForServer/GetCustomsWeekMassList")] static string GetWeek(Request r) => Ok(new JObject { ["data"] = List("weekmass", Site(r)) });
        [Route("/CustomsMassForServer/AddCustomsWeekMass")] static string AddWeek(Request r) => Add("weekmass", r);
        [Route("/CustomsMassForServer/UpdateCustomsWeekMass")] static string UpdateWeek(Request r) => Update("weekmass", r);

        // Return visit: a push to one visitor is recorded.
        [Route("/QuickApp/OpenClient")]
        static string OpenClient(Request r)
        {
            if (string.IsNullOrEmpty(r["cid"]) || string.IsNullOrEmpty(r["content"])) return Fail("cid and content are needed");
            Add("returnvisits", r);
            return Ok();
        }

        // Visitor archive update: stored by cid.
        [Route("/Interface/UpdateArchive")]
        static string UpdateArchive(Request r)
        {
            if (string.IsNullOrEmpty(r["cid"])) return Fail("no cid");
            var items = List("archives", Site(r));
            items.Where(i => (string)i["cid"] == r["cid"]).ToList().ForEach(i => i.Remove());
            var item = (JObject)((JObject)r.Json).DeepClone();
            item.Remove("siteid");
            items.Add(item);
            SaveList("archives", Site(r), items);
            return Ok();
        }

        // Sync of archives, chats and messages (008-archives/-chats/-msgs.json hold what the site's visitors left):
        // the rows after the client's largest tick, a page at a time; chats and messages of one month.
        static JArray After(string name, Request r, bool byMonth)
        {
            long.TryParse(r["maxtick"], out var maxtick);
            int.TryParse(r["pagesize"], out var size);
            var rows = List(name, Site(r)).Where(i => ((long?)i["tick"] ?? (long?)i["Tick"] ?? 0) > maxtick);
            if (byMonth)
                rows = rows.Where(i => DateTime.TryParse((string)(i["createtime"] ?? i["CreateTime"]), out var t) && t.Year.ToString() == r["year"] && t.Month.ToString() == r["month"]);
            rows = rows.OrderBy(i => (long?)i["tick"] ?? (long?)i["Tick"] ?? 0);
            return new JArray(size > 0 ? rows.Take(size) : rows);
        }

        [Route("/Interface/GetArchiveListData")] static string ArchiveCount(Request r) => Ok(new JObject { ["result"] = After("archives", r, false).Count });
        [Route("/Interface/GetChatDataCount")] static string ChatCount(Request r) => Ok(new JObject { ["result"] = After("chats", r, true).Count });
        [Route("/Interface/GetMsgDataCount")] static string MsgCount(Request r) => Ok(new JObject { ["result"] = After("msgs", r, true).Count });
        [Route("/Interface/GetVisitDataCount")] static string VisitCount(Request r) => Ok(new JObject { ["result"] = List("customsmass", Site(r)).Count });
        [Route("/Interface/GetArchiveData")]
        static string Archives(Request r) => new JObject { ["success"] = true, ["error"] = "", ["sendtime"] = "", ["list"] = After("archives", r, false) }.ToString();
        [Route("/Interface/GetChatData")]
        static string Chats(Request r) => new JObject { ["Success"] = true, ["Error"] = "", ["List"] = After("chats", r, true) }.ToString();
        [Route("/Interface/GetMsgData")]
        static string Msgs(Request r)
        {
            var list = After("msgs", r, true);
            return new JObject { ["Success"] = true, ["Error"] = "", ["List"] = list, ["newticks"] = list.Count > 0 ? list.Last()["tick"] : r["maxtick"] }.ToString();
        }

        // Phone-push and wake statistics: the stored days between startdate and enddate (yyyyMMdd).
        [Route("/Interface/GetPhoneStatisticData")] static string PhoneStatistic(Request r) => Days("phonestatistic", r);
        [Route("/Interface/GetPhoneWakeStatisticData")] static string WakeStatistic(Request r) => Days("wakestatistic", r);

        static string Days(string name, Request r)
        {
            string from = (r["startdate"] ?? "").Replace("-", "").Replace("/", ""), to = (r["enddate"] ?? "").Replace("-", "").Replace("/", "");
            var days = List(name, Site(r)).Where(d => string.CompareOrdinal((string)d["statisticsdate"], from) >= 0 && string.CompareOrdinal((string)d["statisticsdate"], to) <= 0)
                .OrderBy(d => (string)d["statisticsdate"]);
            return Ok(new JObject { ["data"] = new JArray(days) });
        }
    }
}
