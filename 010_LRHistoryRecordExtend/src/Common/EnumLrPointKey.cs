namespace LRHistoryRecordExtend.Common
{
    /// <summary>
    /// 公共数据及接口服务访问相关Key
    /// </summary>
    public enum EnumLrPointKey
    {
        /// <summary>
        /// 当前系统访问Key
        /// </summary>
        CurrentSystemKey = 0,

        /// <summary>
        /// 老省网上Key
        /// </summary>
        OldSwtKey = 1,

        /// <summary>
        /// 跨域接口Key
        /// </summary>
        KyjKey = 2,

        /// <summary>
        /// 档案系统接口Key
        /// </summary>
        ArchivesServer = 3,

        /// <summary>
        /// Every member has an explicit number, so renumbering this one would change which key an
        /// integer already saved or sent maps back to.
        /// </summary>
        QQKF = 4,

        /// <summary>
        /// 客户端文件上传
        /// </summary>
        ClientSyncBaiduQualityData = 5,
    }
}
