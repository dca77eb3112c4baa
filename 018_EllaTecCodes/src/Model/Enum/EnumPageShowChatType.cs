namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Values start at 1, so 0 does not match any page.
    /// </summary>
    public enum EnumPageShowChatType
    {
        /// <summary>
        /// 首页
        /// </summary>
        Home = 1,
        /// <summary>
        /// 待接待
        /// </summary>
        WaitRecept = 2,
        /// <summary>
        /// 我的会话
        /// </summary>
        MyChat = 3,
        /// <summary>
        /// 好友会话
        /// </summary>
        FriendsChat = 4,
        /// <summary>
        /// 邀请会话
        /// </summary>
        InviteChat = 5,
        /// <summary>
        /// 访客会话
        /// </summary>
        VisitingChat = 6,
        /// <summary>
        /// 终止会话
        /// </summary>
        TerminatedChat = 7,
        /// <summary>
        /// 可互动会话
        /// </summary>
        CanHuanXing = 8,
        /// <summary>
        /// 已挂会话
        /// </summary>
        JiangDang = 9,

        /// <summary>
        /// This is the page that lists chats received by the robot.
        /// </summary>
        RobotChat = 10,
    }
}
