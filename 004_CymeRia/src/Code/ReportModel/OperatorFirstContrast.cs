namespace CymeRia.Code.ReportModel
{
    /// <summary>
    /// Same counts as OperatorFirst, keyed by compared period instead of by date.
    /// </summary>
    public class OperatorFirstContrast
    {
        public OperatorFirstContrast()
        {
            // type -1 means no period is set; every count starts at -1 until filled, so zero stays
            // a real value.
            type = -1;
            firstoperator = null;
            talkcount = -1;
            yxtalkcount = -1;
            pcount = -1;
            hcount = -1;
            jcount = -1;
        }

        /// <summary>
        /// 对比时间段
        /// </summary>
        public int type { get; set; }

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
