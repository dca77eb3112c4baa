namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// BlackListEndCaht means the chat was closed because the visitor is on the blacklist, not by
    /// the operator.
    /// </summary>
    public enum EnumEndChatType
    {
        /// <summary>
        /// 默认结束会话
        /// </summary>
        DefaultEndChat = 0,
        /// <summary>
        /// 坐席手工结束会话
        /// </summary>
        OperatorEndChat = 1,
        /// <summary>
        /// 因黑名单而自动结束
        /// </summary>
        BlackListEndCaht =2
    }
}
