using System;

namespace CymeRia.Code.ReportModel
{
    /// <summary>
    /// Per-day counts grouped by the first agent who answered the conversation.
    /// </summary>
    public class OperatorFirst
    {
        public OperatorFirst()
        {
            // -1 and MinValue mean unset, so zero is kept as a real count; check for -1 before
            // summing or displaying.
            kdate = DateTime.MinValue;
            firstoperator = null;
            talkcount = -1;
            yxtalkcount = -1;
            pcount = -1;
            hcount = -1;
            jcount = -1;
        }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime kdate { get; set; }

        /// <summary>
        /// 首次应答坐席
        /// </summary>
        public string firstoperator { get; set; }

        /// <summary>
        /// 会话量
        /// </summary>
        public int talkcount { get; set; }

        /// <summary>
        /// 有效会话量
        /// </summary>
        public int yxtalkcount { get; set; }

        /// <summary>
        /// 坐席分配量
        /// </summary>
        public int pcount { get; set; }

        /// <summary>
        /// 留言量
        /// </summary>
        public int hcount { get; set; }

        /// <summary>
        /// 未应答量
        /// </summary>
        public int jcount { get; set; }
    }
}
