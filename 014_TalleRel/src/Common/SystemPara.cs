using Newtonsoft.Json.Linq;
using System;

namespace TalleRel.Common
{
    /// <summary>
    /// Shared static session state for the whole process. Every form reads and writes these fields
    /// with no locking, so changes are visible everywhere at once.
    /// </summary>
    public class SystemPara
    {
        /// <summary>
        /// Where the servers that the code names are answered (appSettings "ServerHost", e.g. the stand-in
        /// on 127.0.0.1 with a path prefix); empty = the addresses as the code names them.
        /// </summary>
        public static string ServerHost = System.Configuration.ConfigurationManager.AppSettings["ServerHost"];

        /// <summary>
        /// A server address as the code names it, moved to ServerHost when that is set; otherwise as it is.
        /// </summary>
        public static string ServerUrl(string url)
        {
            if (string.IsNullOrEmpty(ServerHost))
                return url;
            return ServerHost.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        // 服务器变量
        public const string ServerAddress = "https://service.example/api/";
        /// <summary>
        /// A Weixin endpoint that ends in the access_token query key. Callers append the token
        /// value directly to this string.
        /// </summary>
        public const string SYSTEM_NeedVeryMuchCodeURL = "https://api.weixin.qq.com/wxa/getwxacodeunlimit?access_token=";

        /// <summary>
        /// 版本
        /// </summary>
        public static string Version = "1.25.11.21";


        /// <summary>
        /// 允许公司资料下发的时限
        /// </summary>
        public static string CompanyMsxTime = "";

        /// <summary>
        /// 公司ID
        /// </summary>
        public static string Siteid = "SITE_ID_PLACEHOLDER";

        /// <summary>
        /// 当前用户名
        /// </summary>
        public static string UserName = "";

        /// <summary>
        /// 序列号
        /// </summary>
        public static string SN = "";

        /// <summary>
        /// 操作员
        /// </summary>
        public static string OPERATORS = "[\"张三\",\"李四\", \"王五\",\"孙六\",\"周七\"]";

        /// <summary>
        /// 发信渠道
        /// </summary>
        public static string SendappId = "";

        /// <summary>
        /// 所有操作员信息
        /// </summary>
        public static JArray Users = new JArray();

        /// <summary>
        /// 错误日志路径
        /// </summary>
        public static string ErrorPath = "C:\\Users\\用户\\Documents\\LR_Data";

        /// <summary>
        /// 错误日志
        /// </summary>
        public static string Error = "";

        /// <summary>
        /// 消息界面是否第一次加载
        /// </summary>
        public static string IfFristJoinMessagePage = "1";

        /// <summary>
        /// 主页界面是否第一次加载
        /// </summary>
        public static string IfFristJoinHomePage = "1";

        /// <summary>
        /// 是否显示红点
        /// </summary>
        public static bool BisIfShowHongDian = false;

        /// <summary>
        /// 留言消息是否显示红点
        /// </summary>
        public static bool BisLeaveMessageShowHongDian = false;

        /// <summary>
        /// 是否完成所有功能页面加载
        /// </summary>
        public static string BisSuccessOpenFunction = "";

        /// <summary>
        /// 历史消息权限
        /// </summary>
        public static string strLookHisAuth = "0";

        /// <summary>
        /// 是否点击过最大化
        /// </summary>
        public static bool BisClickMinMax = false;

        /// <summary>
        /// This base address is plain http, unlike ServerAddress, which uses https.
        /// </summary>
        public static string SwtArchivesServerurl = "http://archives.example/";
    }
}
