namespace HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis
{
    /// <summary>
    /// 为H5准备的数据模型
    /// </summary>
    public class SystemAnalysisForHtml
    {
        /// <summary>
        /// 访问页面数(废弃)
        /// </summary>
        public int visitPageCount { get; set; }
    }
}
