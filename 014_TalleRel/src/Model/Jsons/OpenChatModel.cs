namespace TalleRel.Model.Jsons
{
    /// <summary>
    /// 推送一条消息的请求（client.ashx?action=pushmsg）
    /// </summary>
    public class OpenChatModel
    {
        public string siteid { get; set; }
        public string cid { get; set; }
        public string content { get; set; }
    }
}
