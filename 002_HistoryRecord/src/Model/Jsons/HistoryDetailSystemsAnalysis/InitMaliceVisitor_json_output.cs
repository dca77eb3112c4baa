/*
 * Plain data holders with only auto-properties and no logic: one record gathers a visitor's
 * history strings, an attack flag and a nested search result, while the others carry search-engine
 * analysis rows, link entries, right-click filter criteria and page-visit tracks. No property has
 * an initializer or validation, so reference members start null, numbers at zero and dates at
 * DateTime.MinValue until a caller sets them.
 */
using System;
using System.Collections.Generic;

namespace HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis
{
    public class HistoryFromInfo_json_output
    {
        public string CidOrIp { get; set; }
        public string ChatRecord { get; set; }
        public string TrackRecord { get; set; }
        public string SystemAnlysisRecord { get; set; }
        public string VisitorInfoRecord { get; set; }

        /// <summary>
        /// Null until assigned, so readers must check it before reaching into its members.
        /// </summary>
        public Model.Jsons.SerachMaliceVisitor.SearchMaliceVisitor_json_output InitMaliceData { get; set; }

        /// <summary>
        /// 恶意用户分析记录
        /// </summary>
        public string MaliceAnlaysisInfo { get; set; }

        /// <summary>
        /// 恶意用户攻击状态
        /// </summary>
        public bool MaliceAttackState { get; set; }

        /// <summary>
        /// 百度搜索-记录
        /// </summary>
        public string BaiduQualityRecord { get; set; }
    }

    public class MaliceVisitorAnalysis
    {

        public int MaliceType { get; set; }

        /// <summary>
        /// These lists start null rather than empty, so iterate them only after a null check.
        /// </summary>
        public List<MaliceVisitorAnalysisForSearchEngine> MaliceVisitorAnalysisForSearchEngine { get; set; }

        /// <summary>
        /// This string and its matching list are separate values, and nothing here keeps them in
        /// step.
        /// </summary>
        public string OtherKeyword { get; set; }

        public List<LinkTypeForHtml> OtherKeywordList { get; set; }

        public List<LinkTypeForHtml> FriendLinkList { get; set; }

        public string FriendLink { get; set; }
    }

    public class LinkTypeForHtml
    {
        public string Time { get; set; }
        public string Refer { get; set; }
        public string Titile { get; set; }
        public string Value { get; set; }
    }

    public class MaliceVisitorAnalysisForSearchEngine
    {
        public string Skey { get; set; }

        public int Benchmark { get; set; }

        public string SearchEngine { get; set; }

        public string SearchKey { get; set; }

        /// <summary>
        /// There is no range check, so zero or negative counts are stored as given.
        /// </summary>
        public int ClickCount { get; set; }

        public string AnlayseResult { get; set; }
    }



    public class RightClickAnalysisMaliceVisitorModel
    {


        public int clickCount { get; set; }
        /// <summary>
        /// Nothing checks that startDate comes before endDate.
        /// </summary>
        public DateTime startDate { get; set; }

        public DateTime endDate { get; set; }

        public string keyword { get; set; }

        /// <summary>
        /// byIp and byCid are independent, so both may be true or both false at once.
        /// </summary>
        public bool byIp
        {
            get;
            set;
        }

        public bool byCid
        {
            get;
            set;
        }

        public string findContent
        {
            get;
            set;
        }

        public string searchEngine { get; set; }



    }


    public class TrackInfo
    {
            public int pid {get;set;}
            public string url {get;set;}
            public string refer {get;set;}
            public string searchkey {get;set;}
            /// <summary>
            /// No DateTimeKind is enforced, so whoever fills the value decides whether it is local
            /// or UTC.
            /// </summary>
            public DateTime vtime {get;set;}
            public string ptitle {get;set;}
            public string rtitle {get;set;}
    }
}
