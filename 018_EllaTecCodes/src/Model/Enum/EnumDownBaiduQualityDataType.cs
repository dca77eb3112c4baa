namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// These numbers match the first five and the tenth values of EnumDownHistoryType.
    /// </summary>
    public enum EnumDownBaiduQualityDataType
    {
        /// <summary>
        /// 主程序启动自动同步转化请求
        /// </summary>
        LRMainAutoSyncLRData = 1,
        /// <summary>
        /// LR历史记录同步LR数据
        /// </summary>
        LRHistoryRecordSyncBaiduQualityData = 2,

        /// <summary>
        /// 分析软件同步LR数据
        /// </summary>
        CymeRiaSyncLRData = 3,
        /// <summary>
        /// 分析软件访客基数同步盟浪数据
        /// </summary>
        LRHistoryRecordSyncBaiduQualityDataForPeldetra = 4,
        /// <summary>
        /// LR历史记录同步盟浪数据
        /// </summary>
        LRHistoryRecordSyncBaiduQualityDataForNM = 5,

        /// <summary>
        /// 首页同步数据
        /// </summary>
        HomePageRefreshData = 10,
    }
}
