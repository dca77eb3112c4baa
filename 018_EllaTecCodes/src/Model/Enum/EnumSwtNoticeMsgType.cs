namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// The values are numbered 1 to 9, and each names the kind of list a server notice carries.
    /// </summary>
    public enum EnumSwtNoticeMsgType
    {
        /// <summary>
        /// 新的客户端信息通知
        /// </summary>
        NewClientInfos =1,
        /// <summary>
        /// 新的会话通知
        /// </summary>
        NewChats =2,
        /// <summary>
        /// 新的转接会话通知
        /// </summary>
        NewTransfers =3,
        /// <summary>
        /// 新的临时会话通知
        /// </summary>
        NewooChats = 4,
        /// <summary>
        /// 新的访客邀请通知
        /// </summary>
        NewVisitors =5,
        /// <summary>
        /// 已经接受机器人接待的会话
        /// </summary>
        NewRobotChats =6,
        /// <summary>
        /// 机器人转人工时，已发起邀请或已强制接入
        /// </summary>
        NewRobotToMeChats = 7,
        /// <summary>
        /// 未成功转接的会话自动回到座席端
        /// </summary>
        AutoTimeoutTransfers = 8,
        /// <summary>
        /// 访客离开时的联系方式收集
        /// </summary>
        GuestLeaveContact = 9,
        /// <summary>
        /// 访客等待超时（CommonTask.2 使用；服务器的编号不在仓库中）
        /// </summary>
        ChatTimeout = 10,
    }
}
