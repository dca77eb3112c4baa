namespace HistoryRecord.Common.Enums
{
    /// <summary>
    /// 发送讯息的身份类型
    /// </summary>
    public enum ChatWordKind
    {
        /// <summary>
        /// 系统发的消息，对客户显示
        /// </summary>
        SysWordForGuest = 1,
        /// <summary>
        /// 客人发送的讯息
        /// </summary>
        VisitorWord = 2,
        /// <summary>
        /// 客服发送的讯息
        /// </summary>
        OperatorWord = 3,
        /// <summary>
        /// This member has no description; keep the value unchanged because it is the server's
        /// code.
        /// </summary>
        ServerKindTick = 5,
        /// <summary>
        /// 文件
        /// </summary>
        FileUpload = 15,
        /// <summary>
        /// 留下联系方式
        /// </summary>
        GuestTel = 26,
        /// <summary>
        /// 机器人提问
        /// </summary>
        RobotQuestion = 35,
        /// <summary>
        /// 机器人回复
        /// </summary>
        RobotQuestionAnswer = 36,
        /// <summary>
        /// 留言
        /// </summary>
        LiuYan = 58,
        /// <summary>
        /// 百度访客带过来的消息
        /// </summary>
        BaiduAutoMsg = 990,
        /// <summary>
        /// 隐藏的系统消息，对客户不显示
        /// </summary>
        HiddenMsg = -8,
        /// <summary>
        /// 系统发的消息，仅客服显示
        /// </summary>
        SysWordForOperator = 31
    }
}
