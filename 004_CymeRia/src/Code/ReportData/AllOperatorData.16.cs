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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int allCount { get; set; }
            public int dAllFirstDay { get; set; }
            public int dAllFirstLrt { get; set; }
            public int dAllFirstPay { get; set; }
            public int dAllFirstThird { get; set; }
            public int dAllLast { get; set; }
            public int dAllRealHot { get; set; }
            public int dallToday { get; set; }
            public int dbugTransNum { get; set; }
            public string sOperatorName { get; set; }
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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int CallMissCount { get; set; }
            public int CallSucCount { get; set; }
            public int ChuanCount { get; set; }
            public DateTime Date { get; set; }
            public int InCount { get; set; }
            public int JoinCount { get; set; }
            public string OperatorId { get; set; }
            public int OutCount { get; set; }
            public int RestCount { get; set; }
            public int TransCount { get; set; }
            public int dAllFirstDay { get; set; }
            public int dAllFirstLrt { get; set; }
            public int dAllFirstPay { get; set; }
            public int dAllFirstThird { get; set; }
            public int dAllLast { get; set; }
            public int dAllRealHot { get; set; }
            public DateTime d_date { get; set; }
            public int dallToday { get; set; }
            public int dbugTransNum { get; set; }
            public DateTime dtimeData { get; set; }
            public int n_all_operator { get; set; }
            public int n_operator_dx { get; set; }
            public int n_operator_gw_dx { get; set; }
            public int n_operator_gw_lt { get; set; }
            public int n_operator_gw_yd { get; set; }
            public int n_operator_lt { get; set; }
            public int n_operator_wb { get; set; }
            public int n_operator_yd { get; set; }
            public string sOperatorName { get; set; }
            public string s_province { get; set; }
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
            
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int IsSign { get; set; }
            public int WeightSum { get; set; }
            public int WorkLongTime { get; set; }
            public int inPutNumber { get; set; }
            public string name { get; set; }
            public int orderNumber { get; set; }
            public int otherNumber { get; set; }
            public int outPutNumber { get; set; }
            public int shipmentSum { get; set; }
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

            // Members that the report pieces use and no copy of this class held, written from their callers.
            public DateTime CheckoutTime { get; set; }
            public int IsSign { get; set; }
            public string Operator { get; set; }
            public int WeightSum { get; set; }
            public int WorkLongTime { get; set; }
            public int afternoonNum { get; set; }
            public int assistPatchNum { get; set; }
            public int electricityNum { get; set; }
            public int inPutNumber { get; set; }
            public int longitudinalPatchNum { get; set; }
            public System.DateTime m_dtInsertMonth { get; set; }
            public int m_intIMOperatoNum { get; set; }
            public int m_intIMOperatoNumA { get; set; }
            public int m_intIMOperatoNumB { get; set; }
            public int m_intIMOperatoNumC { get; set; }
            public int m_intOMOperatoNum { get; set; }
            public int m_intOMOperatoNumA { get; set; }
            public int m_intOMOperatoNumB { get; set; }
            public int m_intOMOperatoNumC { get; set; }
            public int m_typeOperator { get; set; }
            public int morningNum { get; set; }
            public string name { get; set; }
            public int nightNum { get; set; }
            public int nightShiftNum { get; set; }
            public int orderNumber { get; set; }
            public int otherNumber { get; set; }
            public int outPutNumber { get; set; }
            public DateTime rdate { get; set; }
            public int shipmentSum { get; set; }
            public int weekShiftNum { get; set; }
        }



        // OperatorTalkMark stands once, in AllOperatorData.17.cs (the fuller copy, with turneffect).

        // OperatorTalkMarkDay stands once, in AllOperatorData.17.cs (the fuller copy, with turneffect).



    }
}
