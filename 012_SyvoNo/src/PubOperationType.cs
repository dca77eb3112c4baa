namespace SyvoNo
{
    /// <summary>
    /// Explicit codes 1000 apart keep each value fixed whatever the member order.
    /// </summary>
    public enum PubOperationType
    {
        /// <summary>
        /// 添加
        /// </summary>
        TIANJIE = 11000,
        /// <summary>
        /// 修改
        /// </summary>
        XIUGAI=12000,
        /// <summary>
        /// 删除
        /// </summary>
        SHANCHU=13000
    }
}
