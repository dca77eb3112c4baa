// 002 (HistoryRecord), second pass: the colour tag of a visitor's chats (the page's Cache.UpdateVisitChat, CacheJSObject)
// over the data folder: historyrecord_colors ({siteid: {cid: {group, tag, vtime}}}). The caller reads its result from the
// reply header "PeldetraRepeat" ("1": accepted, then it updates its database).
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class HistoryRecord002b2
    {
        /// <summary>
        /// Colour tag of a visitor (serverurl + "/Csharp/service.aspx", form siteid, loginname, MTXgmkH8VG the colour value,
        /// tmxgaGH7N9 the colour names, cid, MySQLVtime, sn, checkSum): stored, then "PeldetraRepeat: 1"; without cid, or with a
        /// colour value that is not a number, "PeldetraRepeat: 0".
        /// </summary>
        [Route("/Csharp/service.aspx"), Route("//Csharp/service.aspx")]
        static string SetColor(Request r)
        {
            if (string.IsNullOrEmpty(r["cid"]) || !int.TryParse(r["MTXgmkH8VG"], out var group)) { r.ReplyHeaders["PeldetraRepeat"] = "0"; return ""; }
            var all = (JObject)Store.Read("historyrecord_colors", new JObject());
            var site = r["siteid"] ?? "";
            if (!(all[site] is JObject o)) all[site] = o = new JObject();
            o[r["cid"]] = new JObject { ["group"] = group, ["tag"] = r["tmxgaGH7N9"], ["vtime"] = r["MySQLVtime"] };
            Store.Write("historyrecord_colors", all);
            r.ReplyHeaders["PeldetraRepeat"] = "1";
            return "";
        }
    }
}
