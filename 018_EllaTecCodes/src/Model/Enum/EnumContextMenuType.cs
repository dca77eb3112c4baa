namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// No explicit values are set, so each member's number is its position in the list. Inserting
    /// or reordering members shifts every later number.
    /// </summary>
    public enum EnumContextMenuType
    {
        OnLine,//联机
        Busy,// 忙碌
        Leave,//暂离
        Logout,//注销

        RequestInternalChat, //临时对话
        ViewFriends,//查看好友

        FilterVisitor,//过滤访客
        ViewAllVisitor,//查看所有

        AllChat,//所有对话
        MyChat,//我的对话

        HideNoWordVisitor,//隐藏无对话访客
        CustomInviteChat,//自定义邀请
        ChangeChatKind,//修改会话类型

        FindVisitor,//查找访客
        ViewVisitorInfo, //查看访客信息
        ClassifyVisitor,//访客分类
        RemoveChat,//移除会话
        HideVisitor,//屏蔽访客
        Attack,//发起攻击
        BlackList,//黑名单……
        SendHtml,//推送网页
        SendInvite,//发送邀请
        SendFile,//发送文件
        TransferChat,//转接会话

        EndChat, //结束会话
        QuickInvite,//快速邀请
        DirectChat,//直接会话

        EnforceChat,//强制会话
        AcceptChat,//接受会话
        AcceptTransferChat, //接受转接
        RefuseChat,//拒绝会话

        /// <summary>
        /// Separator marks a divider line in a menu, not an action.
        /// </summary>
        Separator,

        /// <summary>
        /// 快捷回复
        /// </summary>
        Quick_SendMsg,

        /// <summary>
        /// These menu actions pin a session to the top and set message notification for it.
        /// </summary>
        SetSessionTop,
        SetMsgNotice,
        /// <summary>
        /// 会话交换
        /// </summary>
        HuanXingSession,
        /// <summary>
        /// 调试窗口
        /// </summary>
        DebugForm,

        /// <summary>
        /// These three copy actions work on the selected text, the link, and the link's source.
        /// </summary>
        CopyText,
        CopyLink,
        CopySourceLink,

        /// <summary>
        /// 打开所有树节点
        /// </summary>
        FriendChatTree_OpenAll,
        /// <summary>
        /// 关闭所有树节点
        /// </summary>
        FriendChatTree_CloseAll,
        /// <summary>
        /// These expand and collapse every node of the quick-reply tree, like the FriendChatTree
        /// pair above.
        /// </summary>
        QuickReplay_OpenAll,
        QuickReplay_CloseAll,

         SearchVisitor,

         SaveAsImage,
         /// <summary>
         /// These actions move a chat to robot reception or to hosted (TuoGuan) reception.
         /// </summary>
         TransfeRobotChat,
         TuoGuanChat,
         CopyImage,
         /// <summary>
         /// 显示工具窗口
         /// </summary>
         ShiShiGongJi,
         //快捷回复视图切换
         QuickReplay_TreeView,
         QuickReplay_AccordionView,

         /// <summary>
         /// These only stop or start third-party robot reception; they do not end the chat.
         /// </summary>
         RemoveBaiduRobotReception,//停止百度机器人的接待 
         Remove360IntelligentRobotReception,//停止360智能机器人的接待
         TransferTo360ZhiNengKFRobot,//转到360智能机器人的接待
    }
}
