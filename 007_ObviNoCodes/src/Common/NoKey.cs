namespace ObviNo.Codes.Common
{
    /// <summary>
    /// 历史消息同步回页面时用的名字（页面不在仓库中：各名字即其值）
    /// </summary>
    public class NoKey
    {
        public const string SyncDBERrorKey = "HistoryBLL";
        public const string NoSocketFrame = "NoSocketFrame";
        public const string OnChromeVisitEvent = "OnChromeVisitEvent";
        public const string GetWxHistoryCallback = "GetWxHistoryCallback";
    }
}
