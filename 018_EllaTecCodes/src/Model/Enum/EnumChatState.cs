namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// The numbers have gaps (2, 4 and 9 are unused). ReVisit is used when a visitor writes again
    /// after SessionEnd.
    /// </summary>
    public enum EnumChatState
    {
        /// <summary>No state yet: the default of a new chat (ModChatItem.2); it stood in no piece.</summary>
        NoWork = -1,
        Visiting = 0,//仅访问 Visitor
        Inviting = 1, //邀请中 Visitor ,Operator 
        WaitResponse = 3, //等待响应 Visitor ,Operator
        Chating = 5, //连接中
        OoChating = 6, //强制会话
        Transfering = 7, //转接中 Visitor ,Operator 
        Transfered = 8, //转接成功 Visitor ,Operator 
        Terminated = 10, //终止会话 User, Visitor
        SessionEnd = 11, //会话终止
        ReVisit = 12, //用于会话终止之后的访客再次发送信息时 与SessionEnd对应
        RobotReception = 13, //机器人接待
        Connecting = 14, //连接中（CefAsyncTalkTree.6 按名称使用；服务器的编号不在仓库中）
    }
}
