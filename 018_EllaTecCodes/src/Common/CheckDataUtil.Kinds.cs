namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 级别/对话质量 (仅客服端可见): the chat quality numbers that Chatkind_toString names.
    /// </summary>
    public enum ChatKind
    {
        未分类 = 0,
        仅访问 = 1,
        客服未接受 = 2,
        客服无讯息 = 3,
        客人无讯息 = 4,
        一般对话 = 5,
        较好对话 = 6,
        极佳对话 = 7,
        内部对话 = 8,
        已删除对话 = 9,
        有效对话 = 10
    }

    /// <summary>How a chat was started (Startkind_toString compares the names).</summary>
    public enum StartChatKind
    {
        Auto,
        HotKey,
        HtmlA,
        HtmlButton
    }

    /// <summary>How a chat ended (Endkind_toString compares the names).</summary>
    public enum EndChatKind
    {
        CloseWindow,
        HotKey,
        HtmlA,
        HtmlButton,
        IdleTimeout,
        MonitorTerminal,
        Other,
        ReplaceOldChat,
        VisitorOffline
    }
}
