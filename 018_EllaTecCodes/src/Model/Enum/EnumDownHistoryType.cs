namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Each value names who asks for a history sync and for which channel. Values 1 to 12 are all
    /// used, and HomePageRefreshData keeps 10.
    /// </summary>
    public enum EnumDownHistoryType
    {
        /// <summary>
        /// 主程序启动自动同步转化请求
        /// </summary>
        LRMainAutoSyncLRData = 1,
        /// <summary>
        /// LR历史记录同步LR数据
        /// </summary>
        LRHistoryRecordSyncLRData = 2,

        /// <summary>
        /// 分析软件同步LR数据
        /// </summary>
        CymeRiaSyncLRData = 3,
        /// <summary>
        /// 分析软件访客基数同步访客系统数据
        /// </summary>
        LRHistoryRecordSyncLRDataForPeldetra = 4,
        /// <summary>
        /// LR历史记录同步盟浪数据
        /// </summary>
        LRHistoryRecordSyncLRDataForNM = 5,
        /// <summary>
        /// LR历史记录同步头条抖音数据
        /// </summary>
        LRHistoryRecordSyncLRDataForTT = 6,
        /// <summary>
        /// LR历史记录同步搜狗数据
        /// </summary>
        LRHistoryRecordSyncLRDataForSG = 7,
        /// <summary>
        /// LR历史记录同步神马数据
        /// </summary>
        LRHistoryRecordSyncLRDataForALiOcpc = 8,
        /// <summary>
        ///  LR历史记录同步腾讯推广数据
        /// </summary>
        LRHisSyncLRDataForTencentTG = 9,
        /// <summary>
        /// 首页同步数据
        /// </summary>
        HomePageRefreshData = 10,
        /// <summary>
        ///  LR历史记录同步360推广数据
        /// </summary>
        LRHistoryRecordSyncLRDataFor360Ocpc = 11,
        /// <summary>
        ///  LR历史记录同步Bilibili推广数据
        /// </summary>
        LRHisSyncLRDataForBilibiliTG = 12,
    }
}
