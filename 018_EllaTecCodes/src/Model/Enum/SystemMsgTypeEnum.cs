namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// These codes share their numbering with the chat-end types, so a new value must not reuse a
    /// number in that shared range.
    /// </summary>
    public enum SystemMsgTypeEnum
    {
        

        #region 【会话消息提示类型，和会话结束类型在一起了，添加时请参考】
        /// <summary>
        /// 访客复制的联系方式信息
        /// </summary>
        VisitorCopyWeChat = 10001,

        /// <summary>
        /// 访客输入的联系方式信息
        /// </summary>
        VisitorInputContactInfo = 10002,

        /// <summary>
        /// 访客进入通话的窗口
        /// </summary>
        VisitorInCallPhoneWindow = 10003,

        /// <summary>
        /// 机器人无法应答进入人工接待的原因： 自动分配
        /// </summary>
        RobotReceiveToCSReason_AutoFenPei = 10004,

        /// <summary>
        /// 机器人无法应答进入人工接待的原因： 抢答模式
        /// </summary>
        RobotReceiveToCSReason_CSMsgFenPei =10005,
        /// <summary>
        /// 机器人无法应答进入人工接待的原因： 双击强制获取会话
        /// </summary>
        RobotReceiveToCSReason_DoubleClickFenPei =10006
        #endregion

    }
}
