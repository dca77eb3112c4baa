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
        }
    }
}
