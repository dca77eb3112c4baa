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
        partial class DepartmentChat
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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int ActiveTime { get; set; }
            public int CallMessageNum { get; set; }
            public int ChatMessageNum { get; set; }
            public int Count1 { get; set; }
            public int Count2 { get; set; }
            public int Count3 { get; set; }
            public int Count4 { get; set; }
            public int Count5 { get; set; }
            public int Count6 { get; set; }
            public int Count7 { get; set; }
            public int CountSum { get; set; }
            public int FileMessageNum { get; set; }
            public int ForwardMessageNum { get; set; }
            public int GifMessageNum { get; set; }
            public int GroupHour { get; set; }
            public int ImageMessageNum { get; set; }
            public DateTime SendDate { get; set; }
            // The hour that ChatData.16 stamps on each entry; no copy of this class held it.
            public DateTime Time { get; set; }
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
