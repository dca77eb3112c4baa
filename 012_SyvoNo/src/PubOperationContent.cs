namespace SyvoNo
{
    /// <summary>
    /// Codes are explicit and consecutive from 1001001 to 1001010, so reordering keeps each value.
    /// A new subject would take 1001011 to continue the run.
    /// </summary>
    public enum PubOperationContent
    {
        /// <summary>
        /// 分配规则
        /// </summary>
        FENPEIGUIZE = 1001001,
        /// <summary>
        /// 客服权限
        /// </summary>
        KEFUQUANXIAN = 1001002,
        /// <summary>
        /// 访客疑
        /// </summary>
        FANGEYI = 1001003,
        /// <summary>
        /// 离线方案
        /// </summary>
        LIXIANFANGAN = 1001004,
        /// <summary>
        /// 域名绑定
        /// </summary>
        YUMINGBANGDING = 1001005,
        /// <summary>
        /// 敏感词
        /// </summary>
        MINGANCI = 1001006,
        /// <summary>
        /// 快捷回复
        /// </summary>
        QUICKREPLY = 1001007,
        /// <summary>
        /// 会话节点
        /// </summary>
        DIALOGUCATEGORY = 1001008,
        /// <summary>
        /// 访客节点
        /// </summary>
        GUESTCATEGORY = 1001009,
        /// <summary>
        /// 会话转接规则
        /// </summary>
        DUIHUAZHUANJIEGUIZE = 1001010
    }
}
