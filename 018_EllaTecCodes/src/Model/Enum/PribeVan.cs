namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Each sub-code is 1014 (EnumMainHandle.EllaTec) followed by three digits; 1014003 is not used.
    /// </summary>
    public enum PribeVan
    {
        /// <summary>
        /// 我的会话页面切换同步给手机端
        /// </summary>
        UpdateChatType =1014001,
        /// <summary>
        /// 设置IP黑名单
        /// </summary>
        SetIPBlacklist =1014002,
        /// <summary>
        /// 会话过滤类型
        /// </summary>
        SetSessionFilter = 1014004,
        /// <summary>
        /// 设置恶意访客
        /// </summary>
        SetMaliciousVisitor = 1014005,
    }
}
