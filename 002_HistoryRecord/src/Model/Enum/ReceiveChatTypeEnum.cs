namespace HistoryRecord.Model.Enum
{
    /// <summary>
    /// Uses the same 1001 to 1004 range as QuDaoRobotChatTypeEnum, so the number alone doesn't say
    /// which enum it came from.
    /// </summary>
    public enum ReceiveChatTypeEnum
    {
        CSReceive = 1001,
        SWTRobotReceive = 1002,
        TGRobotReceive = 1003,
        ChannelRobotReceive = 1004,

        // Who asked for the chat (the search filters of PublicClass.2 use these); their numbers are not in the repo.
        CustomerRequest,
        OtherRequest,
        BlackListRequest,
        SelfRequest
    }
}
