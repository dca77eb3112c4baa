using System.Collections.Generic;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        /// <summary>
        /// 访问来源日访问量
        /// </summary>
        private class SourceVisitorsDay
        {
            /// <summary>
            /// This field has the default DateTime value until set. The type does not strip the
            /// time of day, so grouping by day depends on what callers store here.
            /// </summary>
            public System.DateTime sdate
            {
                get;
                set;
            }
            public string source
            {
                get;
                set;
            }
            /// <summary>
            /// 访问人数
            /// </summary>
            public int visitorcount
            {
                // This value is stored, not computed, so it can differ from the number of entries
                // in listCid or listIP unless the caller keeps them matched.
                get;
                set;
            }
            /// <summary>
            /// 客户端号
            /// </summary>
            public List<string> listCid
            {
                // This list is not created by the constructor, so it is null until assigned.
                // Callers that add to it must create it first.
                get;
                set;
            }
            /// <summary>
            /// ip地址
            /// </summary>
            public List<string> listIP
            {
                // This list is null until assigned, like listCid. Nothing here keeps it in step
                // with listCid or with visitorcount.
                get;
                set;
            }
            /// <summary>
            /// 窗口数
            /// </summary>
            public int cpvCount
            {
                get;
                set;
            }
            /// <summary>
            /// 跳出窗口数
            /// </summary>
            public int cpvJump
            {
                // Nothing here stops this from going above cpvCount. A ratio of this value to
                // cpvCount needs a guard for when cpvCount is zero.
                get;
                set;
            }
            /// <summary>
            /// 平均滞留时间
            /// </summary>
            public int staytime
            {
                // This is stored as a whole number, so any fractional part of an average is lost
                // when assigned. It is held per record and is not recalculated from the other
                // fields.
                get;
                set;
            }

            /// <summary>
            /// The constructor leaves every property at its default, so listCid and listIP stay
            /// null until a caller assigns them, and the counts start at zero.
            /// </summary>
            public SourceVisitorsDay()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string AppName { get; set; }
            public System.DateTime RecordTime { get; set; }
            public int countCid { get; set; }
            public int countClick { get; set; }
            public int countIP { get; set; }
            public int countVisit { get; set; }
            public System.DateTime date { get; set; }
            public string link { get; set; }
            public int nBounceCount { get; set; }
            public int nBrowseCount { get; set; }
            public int nIPCount { get; set; }
            public int nVisitorsCount { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int Cid_runing { get; set; }
            public int IpNumber { get; set; }
            public int Ip_runing { get; set; }
            public string Referrerhost { get; set; }
            public System.DateTime VisitDate { get; set; }
            public int VisitNumber { get; set; }
        }

        /// <summary>
        /// 访问来源统计
        /// </summary>
        private class SourceVisitors
        {
            public string source
            {
                get;
                set;
            }
            /// <summary>
            /// 访问人数
            /// </summary>
            public int visitorcount
            {
                get;
                set;
            }
            /// <summary>
            /// 客户端号
            /// </summary>
            public List<string> listCid
            {
                get;
                set;
            }
            /// <summary>
            /// ip地址
            /// </summary>
            public List<string> listIP
            {
                get;
                set;
            }
            /// <summary>
            /// 窗口数
            /// </summary>
            public int cpvCount
            {
                get;
                set;
            }
            /// <summary>
            /// 跳出窗口数
            /// </summary>
            public int cpvJump
            {
                get;
                set;
            }
            /// <summary>
            /// 平均滞留时间
            /// </summary>
            public int staytime
            {
                get;
                set;
            }

            /// <summary>
            /// This is the same shape as SourceVisitorsDay but without sdate. Callers decide how
            /// daily records combine into it; this class does no merging.
            /// </summary>
            public SourceVisitors()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int countCid { get; set; }
            public int countClick { get; set; }
            public int countIP { get; set; }
            public int countVisit { get; set; }
            public string link { get; set; }
        }

        /// <summary>
        /// 域名日访问量
        /// </summary>
        private class DomainVisitorsDay
        {
            public System.DateTime sdate
            {
                get;
                set;
            }
            public string domain
            {
                get;
                set;
            }
            /// <summary>
            /// 访问人数
            /// </summary>
            public int visitorcount
            {
                get;
                set;
            }
            /// <summary>
            /// 客户端号
            /// </summary>
            public List<string> listCid
            {
                get;
                set;
            }
            /// <summary>
            /// ip地址
            /// </summary>
            public List<string> listIP
            {
                get;
                set;
            }
            /// <summary>
            /// 窗口数
            /// </summary>
            public int cpvCount
            {
                get;
                set;
            }
            /// <summary>
            /// 跳出窗口数
            /// </summary>
            public int cpvJump
            {
                get;
                set;
            }
            /// <summary>
            /// 平均滞留时间
            /// </summary>
            public int staytime
            {
                get;
                set;
            }

            /// <summary>
            /// As with the other records, the lists start out null and the counts start at zero.
            /// </summary>
            public DomainVisitorsDay()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int CidCount { get; set; }
            public int ClientNum { get; set; }
            public System.DateTime Date { get; set; }
            public System.DateTime DateTime { get; set; }
            public string Domain { get; set; }
            public int IpCount { get; set; }
            public int PV { get; set; }
            public string SecondDomain { get; set; }
            public int TrafficDown { get; set; }
            public int TrafficUp { get; set; }
            public int Visit { get; set; }
            public int Visitors { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int CookieCount { get; set; }
            public int ReqCount_C { get; set; }
            public int ReqCount_R { get; set; }
            public int VisitCount { get; set; }
            public string dRate { get; set; }
            public System.DateTime dRate_C { get; set; }
        }

        /// <summary>
        /// 域名访问量
        /// </summary>
        private class DomainVisitors
        {
            public string domain
            {
                get;
                set;
            }
            /// <summary>
            /// 访问人数
            /// </summary>
            public int visitorcount
            {
                get;
                set;
            }
            /// <summary>
            /// 客户端号
            /// </summary>
            public List<string> listCid
            {
                get;
                set;
            }
            /// <summary>
            /// ip地址
            /// </summary>
            public List<string> listIP
            {
                get;
                set;
            }
            /// <summary>
            /// 窗口数
            /// </summary>
            public int cpvCount
            {
                get;
                set;
            }
            /// <summary>
            /// 跳出窗口数
            /// </summary>
            public int cpvJump
            {
                get;
                set;
            }
            /// <summary>
            /// 平均滞留时间
            /// </summary>
            public int staytime
            {
                get;
                set;
            }

            /// <summary>
            /// This is the overall counterpart of DomainVisitorsDay, with no date field. Any totals
            /// come from callers.
            /// </summary>
            public DomainVisitors()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int CidCount { get; set; }
            public string Domain { get; set; }
            public int IpCount { get; set; }
            public int PV { get; set; }
            public int Visit { get; set; }
            // Accessor pairs that the report pieces call and no copy of this class held, written from their callers.
            private int m_Hash;
            public void SetHash(int value) { m_Hash = value; }
            public int GetHash() { return m_Hash; }
        }

        /// <summary>
        /// 地域分布日访问量
        /// </summary>
        private class AreaVisitorsDay
        {
            public System.DateTime sdate
            {
                get;
                set;
            }
            public string area
            {
                get;
                set;
            }
            /// <summary>
            /// 访问人数
            /// </summary>
            public int visitorcount
            {
                get;
                set;
            }
            /// <summary>
            /// 客户端号
            /// </summary>
            public List<string> listCid
            {
                get;
                set;
            }
            /// <summary>
            /// ip地址
            /// </summary>
            public List<string> listIP
            {
                get;
                set;
            }
            /// <summary>
            /// 窗口数
            /// </summary>
            public int cpvCount
            {
                get;
                set;
            }
            /// <summary>
            /// 跳出窗口数
            /// </summary>
            public int cpvJump
            {
                get;
                set;
            }
            /// <summary>
            /// 平均滞留时间
            /// </summary>
            public int staytime
            {
                get;
                set;
            }

            /// <summary>
            /// This record is keyed by area and sdate. The lists start out null and the counts
            /// start at zero.
            /// </summary>
            public AreaVisitorsDay()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string Area { get; set; }
            public string AreaName { get; set; }
            public int Count { get; set; }
            public System.DateTime Day { get; set; }
            public int GuestCount { get; set; }
            public int IPCount { get; set; }
            public int NewCount { get; set; }
            public int OnlineCount { get; set; }
            public int StayCount { get; set; }
            public int UserCount { get; set; }
            public int VisitCount { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int EnterCount { get; set; }
            public int EnterSum { get; set; }
            public int PeopleNumber { get; set; }
            public System.DateTime Time { get; set; }
            public int count { get; set; }
        }
    }
}
