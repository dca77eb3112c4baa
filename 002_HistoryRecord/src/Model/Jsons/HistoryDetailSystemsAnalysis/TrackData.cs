namespace HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis
{
    /// <summary>
    /// 跟踪数据
    /// </summary>
    public class TrackData
    {
        /// <summary>
        /// 第一次浏览页面时间
        /// </summary>
        public string frist { get; set; }
        /// <summary>
        /// 停留时间
        /// </summary>
        public string residenceTime { get; set; }
        /// <summary>
        /// 浏览页面时间
        /// </summary>
        public string vTime { get; set; }
        /// <summary>
        /// 最后一次浏览页面时间
        /// </summary>
        public string fristEnd { get; set; }
        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string searchkey { get; set; }
        /// <summary>
        /// 来源位置
        /// </summary>
        public LinkType from { get; set; }
        /// <summary>
        /// 走向位置
        /// </summary>
        public LinkType enter { get; set; }
    }
}
