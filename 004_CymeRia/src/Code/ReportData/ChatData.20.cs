using CymeRia.Code.ReportModel;
using System;
using System.Collections.Generic;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        /// <summary>
        /// Per-department tallies; unlike the day and slot records it also carries turneffect, so
        /// department reports are the only ones that can show how rounds relate to outcome.
        /// </summary>
        class DepartmentChat
        {
            /// <summary>
            /// 部门ID
            /// </summary>
            public int department { get; set; }
            /// <summary>
            /// 访问次数
            /// </summary>
            public int visitorcount { get; set; }
            /// <summary>
            /// 会话量
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// 主动邀请会话量
            /// </summary>
            public int pcount { get; set; }

            /// <summary>
            /// 主动询问会话量
            /// </summary>
            public int hcount { get; set; }

            /// <summary>
            /// 点击交谈量
            /// </summary>
            public int jcount { get; set; }

            /// <summary>
            /// 方块邀请数量
            /// </summary>
            public int fknocount { get; set; }

            /// <summary>
            /// 客服邀请量
            /// </summary>
            public int kfnocount { get; set; }

            /// <summary>
            /// 客服接受量
            /// </summary>
            public int kfnotaccepted { get; set; }

            /// <summary>
            /// 轮次对结果影响
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            /// <summary>
            /// The constructor leaves turneffect null, so any code filling the dictionary must
            /// create it first or adding an entry will throw.
            /// </summary>
            public DepartmentChat()
            {
            }
        }

        /// <summary>
        /// Per-calendar-day tallies keyed by a DateTime, holding the same counters as the
        /// department and slot records but no round data.
        /// </summary>
        class ChatDayTime
        {
            /// <summary>
            /// 日期
            /// </summary>
            public DateTime sdate { get; set; }
            /// <summary>
            /// 访问次数
            /// </summary>
            public int visitorcount { get; set; }
            /// <summary>
            /// 会话量
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// 主动邀请会话量
            /// </summary>
            public int pcount { get; set; }

            /// <summary>
            /// 主动询问会话量
            /// </summary>
            public int hcount { get; set; }

            /// <summary>
            /// 点击交谈量
            /// </summary>
            public int jcount { get; set; }

            /// <summary>
            /// 方块邀请数量
            /// </summary>
            public int fknocount { get; set; }

            /// <summary>
            /// 客服邀请量
            /// </summary>
            public int kfnocount { get; set; }

            /// <summary>
            /// 客服接受量
            /// </summary>
            public int kfnotaccepted { get; set; }

            /// <summary>
            /// No field is set here, so sdate stays at DateTime.MinValue until assigned; an
            /// unassigned record will sort before every real day.
            /// </summary>
            public ChatDayTime()
            {
            }
        }

        /// <summary>
        /// Per-time-slot tallies; here sdate is an int rather than a DateTime, so it identifies a
        /// slot number and should not be treated as a date.
        /// </summary>
        class ChatTime
        {
            /// <summary>
            /// 日期
            /// </summary>
            public int sdate { get; set; }
            /// <summary>
            /// 访问次数
            /// </summary>
            public int visitorcount { get; set; }
            /// <summary>
            /// 会话量
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// 主动邀请会话量
            /// </summary>
            public int pcount { get; set; }

            /// <summary>
            /// 主动询问会话量
            /// </summary>
            public int hcount { get; set; }

            /// <summary>
            /// 点击交谈量
            /// </summary>
            public int jcount { get; set; }

            /// <summary>
            /// 方块邀请数量
            /// </summary>
            public int fknocount { get; set; }

            /// <summary>
            /// 客服邀请量
            /// </summary>
            public int kfnocount { get; set; }

            /// <summary>
            /// 客服接受量
            /// </summary>
            public int kfnotaccepted { get; set; }

            /// <summary>
            /// All counters start at zero through default int values, so a slot with no rows
            /// reports zeros rather than missing values.
            /// </summary>
            public ChatTime()
            {

            }
        }
    }
}
