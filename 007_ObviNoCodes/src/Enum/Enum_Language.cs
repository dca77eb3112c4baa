namespace ObviNo.Codes.Enum
{
    /// <summary>
    /// 聊天记录 JSON 的键名（MakeChatHtmlModel.GetJson 用成员名作键）
    /// </summary>
    public enum Enum_Language
    {
        Message_WeChat_MsgId,
        Message_WeChat_NickName,
        Message_WeChat_CreateTime,
        Message_WeChat_ServiceUserName,
        Message_WeChat_Message,
        Message_WeChat_Source,
        Message_WeChat_MsgType
    }
}
