namespace HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis
{
    /// <summary>
    /// 连接信息定义
    /// </summary>
    public class LinkType
    {
        /// <summary>
        /// 来源位置/走向位置名称
        /// </summary>
        public string fristName { get; set; }
        /// <summary>
        /// 来源位置/走向位置标题
        /// </summary>
        public string titile { get; set; }
        /// <summary>
        /// 来源位置/走向位置链接Url
        /// </summary>
        public string linkUrl { get; set; }
        /// <summary>
        /// Newtonsoft.Json fills this from a "value" key matched by property name, and leaves it
        /// null when that key is absent.
        /// </summary>
        public string value { get; set; }
    }
}
