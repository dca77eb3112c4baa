using System;

namespace CymeRia.Code.ReportModel
{
    /// <summary>
    /// Per-keyword daily counts for one report row.
    /// </summary>
    public class Keyword
    {
        public Keyword()
        {
            // MinValue and -1 mark fields not yet filled, so a real count of zero stays distinct
            // from a missing one.
            kdate = DateTime.MinValue;
            keyword = null;
            searchcount = -1;
            talkcount = -1;
            pcount = -1;
            hcount = -1;
            jcount = -1;
        }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime kdate { get; set; }

        /// <summary>
        /// 关键词
        /// </summary>
        public string keyword { get; set; }

        /// <summary>
        /// 搜索次数
        /// </summary>
        public int searchcount { get; set; }

        /// <summary>
        /// 新会话量
        /// </summary>
        public int talkcount { get; set; }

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
        // Members that the report pieces use and no copy of this class held, written from their callers.
        public string KeyWord { get; set; }
        public DateTime ReportTime { get; set; }
        public int ZbRoadSums { get; set; }
        public int ZbSums { get; set; }
        public int ZhCitySums { get; set; }
        public int ZhRegionSums { get; set; }
        public int ZhTySums { get; set; }
    }
}
