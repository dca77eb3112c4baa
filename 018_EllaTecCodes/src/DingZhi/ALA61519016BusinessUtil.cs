namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// 客户 ALA61519016 的定制：访客自定义页面（CefAsyncCustom.LaunchVisitorCustomPage）。
    /// The chat info that its page receives is the one PWT71499393BusinessUtil.GetChatInfo builds.
    /// </summary>
    public class ALA61519016BusinessUtil
    {
        /// <summary>
        /// Exact ordinal match on one site ID; null or padded input returns false.
        /// </summary>
        public static bool IsSiteIdMatch(string siteId)
        {
            return siteId == "61519016";
        }
    }
}
