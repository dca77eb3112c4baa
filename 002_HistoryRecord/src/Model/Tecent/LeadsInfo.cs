using System;
using HistoryRecord.Model.Dtos;
using Newtonsoft.Json;

namespace HistoryRecord.Model.Tecent
{
    /// <summary>
    /// A Tencent lead as the SWT server keeps it (TecentDal posts it to api/HistoryRecord/get|add|update|upstatus and reads
    /// it back from "Data"; TecentLeadsCache keeps it by SWTVisitID; HistoryApiJSObject fills it from the page). Written
    /// from these callers: 018's JsonEntity/Tecent/OpenPlatform/LeadsInfo holds the same entity, built from EllaTec's chat
    /// item instead of a history row, and is out of 018's build.
    /// </summary>
    public class LeadsInfo
    {
        public long ID { get; set; }
        public string SWTID { get; set; }
        public string SWTVisitID { get; set; }
        public string SWTSessionID { get; set; }
        public string AduserID { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        [JsonProperty("outer_leads_id")]
        public string OuterLeadsId { get; set; }
        [JsonProperty("leads_action_time")]
        public DateTime LeadsActionTime { get; set; }

        public LeadsInfo()
        {
        }

        /// <summary>The lead asked for by a visit of the history (HttpGetLeadsByCid): the site, the visitor and the chat.</summary>
        public LeadsInfo(V_visitorsOutputDto visitor)
        {
            SWTID = Common.PublicData.Instance.HistoryInitData.websiteid;
            OuterLeadsId = visitor.cid;
            SWTVisitID = visitor.cid;
            SWTSessionID = visitor.sid;
            CreateTime = DateTime.Now;
            UpdateTime = DateTime.Now;
        }
    }
}
