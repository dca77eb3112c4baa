namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// QuDaoChatWindow sits apart at 999, after the channel windows numbered 0 to 12.
    /// </summary>
    public enum EnumChatWindowType
    {
        /// <summary>Window not identified yet: the default of a new chat (ModChatItem.2); it stood in no piece.</summary>
        UnKnow = -1,
        SWTChatWindow = 0,
        WeiboChatWindow = 1,
        KeYunJuWeixinChatWindow = 2,
        LiuKeBaoChatWindow = 3,
        BaiduXiaoChengXuChatWindow = 4,
        WeiXinXiaoChengXuChatWindow = 5,
        BaiduChatWindow = 6,
        ByteDanceChatWindow = 7,
        Chat360ChatWindow = 8,
        LandPageChatWindow = 9,
        SoGouZNZXChatWindow = 10,
        TXAdvertTGZNZXChatWindow = 11,
        BilibiliAdvertTGZNZXChatWindow = 12,
        QuDaoChatWindow = 999
    }
}
