namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// 定制站点 98595596：登录时取站点的访客来源配置（DaoSwtServer.7）。
    /// </summary>
    public class PGT98595596BusinessUtil
    {
        /// <summary>
        /// The site's visitor-source configuration (setting VisitorSourceConfigurationShare), as Init last received it.
        /// </summary>
        public static string VisitorSourceConfig { get; private set; } = string.Empty;

        /// <summary>
        /// Exact ordinal match on one site ID; null or padded input returns false.
        /// </summary>
        public static bool IsSiteMatch(string siteId)
        {
            return siteId == "98595596";
        }

        /// <summary>
        /// 取站点配置来源
        /// </summary>
        public static void Init(string visitorSourceConfig)
        {
            VisitorSourceConfig = visitorSourceConfig ?? string.Empty;
        }
    }
}
