// 002 (HistoryRecord), second pass: the chat category of a visitor (SetChatCategory: inittagvisitor / GetPeldetraKind /
// uptagvisitor) and the Baidu audit that follows it, over the data folder: historyrecord_categories
// ({siteid: {sid: category}}), historyrecord_audits ([{siteid, cid, sid, chatKind, auditstate, ...}]).
// SetChatCategoryBLL reads its result from the reply header "state" ("ok", else the text is shown as the error).
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class HistoryRecord002b
    {
        /// <summary>
        /// Category of a chat (serverurl + "/webchat/PageHistory/SetVisitorChatCategory.ashx", form siteid, meid, ty,
        /// sid_cid, t, sn): stored, then "state: ok"; without sid_cid or ty the state names what is missing.
        /// </summary>
        [Route("/webchat/PageHistory/SetVisitorChatCategory.ashx"), Route("//webchat/PageHistory/SetVisitorChatCategory.ashx")]
        static string SetVisitorChatCategory(Request r)
        {
            if (string.IsNullOrEmpty(r["sid_cid"])) { r.ReplyHeaders["state"] = "no sid_cid"; return ""; }
            if (string.IsNullOrEmpty(r["ty"])) { r.ReplyHeaders["state"] = "no ty"; return ""; }
            var all = (JObject)Store.Read("historyrecord_categories", new JObject());
            var site = r["siteid"] ?? "";
            if (!(all[site] is JObject o)) all[site] = o = new JObject();
            o[r["sid_cid"]] = r["ty"];
            Store.Write("historyrecord_categories", all);
            r.ReplyHeaders["state"] = "ok";
            return "";
        }

        /// <summary>Audit of a Baidu chat (PeldetraManager.SubmitAuditData, peldetraKFMsgDomain + "audit", JSON body): stored.</summary>
        [Route("/audit")]
        static string Audit(Request r)
        {
            var list = (JArray)Store.Read("historyrecord_audits", new JArray());
            list.Add(r.Json ?? new JObject());
            Store.Write("historyrecord_audits", list);
            return "ok";
        }
    }
}
