using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// 定制站点 BRIBETIX（日志通道“北京清析”）：登录时取站点的访客来源配置（DaoSwtServer.7），提交档案时加账户ID和购买词
    /// （ModSubmitArchive），页面请求出错时记日志（frmMain.9）。
    /// </summary>
    public class BRIBETIXBusinessUtil
    {
        /// <summary>
        /// The site's visitor-source configuration (setting VisitorSourceConfigurationShare), as Init last received it.
        /// </summary>
        public static string VisitorSourceConfig { get; private set; } = string.Empty;

        /// <summary>
        /// 判断是否匹配当前站点ID. The customer's site id is not in the repo: the check compares with a placeholder that no
        /// site id matches, so this customisation stays off.
        /// </summary>
        public static bool IsSiteMatch(string siteId)
        {
            return siteId == "#BRIBETIXBusinessUtil.SiteId";
        }

        /// <summary>
        /// 保存站点配置的访客来源（登录刷新站点配置时调用）
        /// </summary>
        public static void Init(string visitorSourceConfig)
        {
            VisitorSourceConfig = visitorSourceConfig ?? string.Empty;
        }

        /// <summary>
        /// 访客的广告账户ID（百度推广信息），没有时为空
        /// </summary>
        public static string GetAccountId(ModChatItem chatItem)
        {
            return chatItem.BaiDuTuiGuangInfo?.AdUserID ?? string.Empty;
        }

        /// <summary>
        /// 访客的购买词（百度推广信息），没有时为空
        /// </summary>
        public static string GetBuyKey(ModChatItem chatItem)
        {
            return chatItem.BaiDuTuiGuangInfo?.BuyKey ?? string.Empty;
        }

        /// <summary>
        /// 记录页面返回的错误
        /// </summary>
        public static void ReportError(JToken error)
        {
            CustomLog.AddLog(CustomLog.LogChannel.北京清析, error == null ? string.Empty : error.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}
