namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// One piece of a message to a Weibo visitor (WeiboManage.GetSendToVisitorMsgListByContent: MsgType "1" text,
    /// "10002" image url): the class stands nowhere in this part; written from that caller.
    /// </summary>
    public class MsgModelInfo
    {
        public string MsgType { get; set; }
        public string MsgContent { get; set; }
    }
}
