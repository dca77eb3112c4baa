// 002 (HistoryRecord), job 10: the customised site's sync service (SwtUploadJSObject -> SwtDataUploadJob posts each visit,
// its chat, its pages and its leave messages to CustomerHttpUtil.serverHost + "/SWT/Up..."), and the SWT leads service of the
// Tencent channel (TecentDal: SWT_TXTGGG_HOST + "api/HistoryRecord/get|add|update|upstatus", JSON LeadsInfo in the body).
// Data: historyrecord_uploads ({"UpVisit": [body, ...], "UpMsg": [...], ...}), historyrecord_leads ({websiteId: {SWTVisitID: lead}}).
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class HistoryRecord002Upload
    {
        [Route("/SWT/UpVisit")] static string UpVisit(Request r) => Up("UpVisit", r);
        [Route("/SWT/UpMsg")] static string UpMsg(Request r) => Up("UpMsg", r);
        [Route("/SWT/UpTrace")] static string UpTrace(Request r) => Up("UpTrace", r);
        [Route("/SWT/UpLeaveMsg")] static string UpLeaveMsg(Request r) => Up("UpLeaveMsg", r);

        /// <summary>Keeps the posted record under its kind; {"status":"1"}, or "0" when the body is not a JSON object with a siteid.</summary>
        static string Up(string kind, Request r)
        {
            if (!(r.Json is JObject record) || string.IsNullOrEmpty((string)record["siteid"])) return "{\"status\":\"0\"}";
            var all = (JObject)Store.Read("historyrecord_uploads", new JObject());
            if (!(all[kind] is JArray list)) all[kind] = list = new JArray();
            list.Add(record);
            Store.Write("historyrecord_uploads", all);
            return "{\"status\":\"1\"}";
        }

        /// <summary>The stored lead of a visitor (by SWTVisitID): {"Code":0,"Data":lead}, Data null when it is not a lead yet.</summary>
        [Route("/api/HistoryRecord/get")]
        static string LeadsGet(Request r)
        {
            var lead = r.Json as JObject;
            if (lead == null) return "{\"Code\":1}";
            var site = (JObject)Leads()[r["websiteId"] ?? ""];
            return new JObject { ["Code"] = 0, ["Data"] = site?[(string)lead["SWTVisitID"] ?? ""] }.ToString();
        }

        /// <summary>Adds a lead (Code 1 when the visitor is one already), numbering it; {"Code":0,"Data":lead}.</summary>
        [Route("/api/HistoryRecord/add")]
        static string LeadsAdd(Request r) => Save(r, true);

        /// <summary>Updates a stored lead's fields (Code 1 when there is none); {"Code":0,"Data":lead}.</summary>
        [Route("/api/HistoryRecord/update"), Route("/api/HistoryRecord/upstatus")]
        static string LeadsUpdate(Request r) => Save(r, false);

        static JObject Leads() => (JObject)Store.Read("historyrecord_leads", new JObject());

        static string Save(Request r, bool add)
        {
            var lead = r.Json as JObject;
            var visit = (string)lead?["SWTVisitID"];
            if (string.IsNullOrEmpty(visit)) return "{\"Code\":1,\"Msg\":\"SWTVisitID\"}";
            var all = Leads();
            var siteId = r["websiteId"] ?? "";
            if (!(all[siteId] is JObject site)) all[siteId] = site = new JObject();
            var stored = site[visit] as JObject;
            if (add == (stored != null)) return "{\"Code\":1}";
            if (add) { lead["ID"] = site.Count + 1; site[visit] = lead; stored = lead; }
            else foreach (var p in lead.Properties()) if (p.Name != "ID" && p.Value.Type != JTokenType.Null) stored[p.Name] = p.Value;
            Store.Write("historyrecord_leads", all);
            return new JObject { ["Code"] = 0, ["Data"] = stored }.ToString();
        }
    }
}
