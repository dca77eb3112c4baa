using System;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 所有客服数据
    /// </summary>
    public partial class AllOperatorData
    {
        /// <summary>
        /// Per-agent totals for a whole period. No check ties the counters together, so acceptcount
        /// plus refusecount is not guaranteed to stay within requestcount.
        /// </summary>
        public class OperatorIn
        {
            /// <summary>
            /// Defaults to null, and nothing here requires a value. Grouping or display code must
            /// handle a missing agent name.
            /// </summary>
            public string oname { get; set; }
            /// <summary>
            /// 邀请次数
            /// </summary>
            public int requestcount { get; set; }
            /// <summary>
            /// 拒绝邀请次数
            /// </summary>
            public int refusecount { get; set; }
            /// <summary>
            /// 接受邀请次数
            /// </summary>
            public int acceptcount { get; set; }
            /// <summary>
            /// 进入会话次数
            /// </summary>
            public int jcount { get; set; }
            /// <summary>
            /// 记录数
            /// </summary>
            public int Count { get; set; }
            /// <summary>
            /// p标记数
            /// </summary>
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int invitecount { get; set; }
            /// <summary>
            /// 对话数
            /// </summary>
            public int talkcount { get; set; }
        }
        /// <summary>
        /// 某日接受邀请数
        /// </summary>
        public class OperatorInDay
        {
            /// <summary>
            /// 统计日期
            /// </summary>
            public DateTime sdate { get; set; }
            /// <summary>
            /// 客服名
            /// </summary>
            public string oname { get; set; }
            /// <summary>
            /// 邀请次数
            /// </summary>
            public int requestcount { get; set; }
            /// <summary>
            /// 拒绝邀请次数
            /// </summary>
            public int refusecount { get; set; }
            /// <summary>
            /// 接受邀请次数
            /// </summary>
            public int acceptcount { get; set; }

            /// <summary>
            /// Every int counter starts at 0, so a missing figure reads as zero, not as unknown.
            /// </summary>
            public int invitecount { get; set; }
            /// <summary>
            /// 对话数
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// p标记数
            /// </summary>
            public int pcount { get; set; }
            /// <summary>
            /// 进入会话次数
            /// </summary>
            public int jcount { get; set; }
            public int hcount { get; set; }
        }

        /// <summary>
        /// First-contact figures for a period. The counters match OperatorIn except for Count, so
        /// code that copies between the two must leave Count out.
        /// </summary>
        public class OperatorFirst
        {
            public string oname { get; set; }
            /// <summary>
            /// 邀请次数
            /// </summary>
            public int requestcount { get; set; }
            /// <summary>
            /// 拒绝邀请次数
            /// </summary>
            public int refusecount { get; set; }
            /// <summary>
            /// 接受邀请次数
            /// </summary>
            public int acceptcount { get; set; }

            public int invitecount { get; set; }

            public int jcount { get; set; }
            /// <summary>
            /// 对话数
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// p标记数
            /// </summary>
            public int pcount { get; set; }

            public int hcount { get; set; }
            
        }


        /// <summary>
        /// Daily counterpart of OperatorFirst. It holds one row per sdate and oname pair, and the
        /// same pairing keeps it consistent with OperatorFirst.
        /// </summary>
        public class OperatorFirstDay
        {

            /// <summary>
            /// DateTime also carries a time of day. Daily rows should use a date with no time part,
            /// or rows from the same day will not group together.
            /// </summary>
            public DateTime sdate { get; set; }
            /// <summary>
            /// 客服名
            /// </summary>
            public string oname { get; set; }
            /// <summary>
            /// 邀请次数
            /// </summary>
            public int requestcount { get; set; }
            /// <summary>
            /// 拒绝邀请次数
            /// </summary>
            public int refusecount { get; set; }
            /// <summary>
            /// 接受邀请次数
            /// </summary>
            public int acceptcount { get; set; }

            public int invitecount { get; set; }

            public int jcount { get; set; }
            /// <summary>
            /// 对话数
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// p标记数
            /// </summary>
            public int pcount { get; set; }

            public int hcount { get; set; }

        }



        /// <summary>
        /// Per-agent talk-mark breakdown. Nothing here computes visitorcount from the other fields,
        /// so whatever fills this class must keep that sum consistent itself.
        /// </summary>
        public class OperatorTalkMark
        {
            /// <summary>
            /// Defaults to null, like oname in the other classes.
            /// </summary>
            public string oname { get; set; }
            /// <summary>
            /// 有效会话数(knocount 开始会话时没有轨迹的会话数 +  knotaccepted客服拒接邀请数)
            /// </summary>
            public int visitorcount { get; set; }
            /// <summary>
            /// 对话数
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// p标记数
            /// </summary>
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
        }

        /// <summary>
        /// Same fields as OperatorTalkMark plus sdate, so a period row and its daily rows can be
        /// compared field by field.
        /// </summary>
        public class OperatorTalkMarkDay
        {
            /// <summary>
            /// Same daily-date rule as the other Day classes: keep the time part at midnight.
            /// </summary>
            public DateTime sdate { get; set; }
            public string oname { get; set; }
            /// <summary>
            /// 有效会话数(knocount 开始会话时没有轨迹的会话数 +  knotaccepted客服拒接邀请数)
            /// </summary>
            public int visitorcount { get; set; }
            /// <summary>
            /// 对话数
            /// </summary>
            public int talkcount { get; set; }
            /// <summary>
            /// p标记数
            /// </summary>
            public int pcount { get; set; }
            public int hcount { get; set; }
            public int jcount { get; set; }
            public int fknocount { get; set; }
            public int kfnocount { get; set; }
            public int kfnotaccepted { get; set; }
        }



    }
}
