/*
 * Holds the program's settings as static fields: service base addresses, a timeout count, a
 * process name, an error type and a log site code. Most address fields read a key from the
 * application's appSettings through ConfigurationManager. They fall back to a built-in literal
 * only when the key is absent, because ?? replaces null but not an empty value. These initializers
 * run once, on first use of the type, so later changes to the configuration are not picked up. The
 * const fields are fixed at compile time and cannot be overridden by configuration.
 */
namespace ZalneZo
{
    public partial class SystemPara
    {
        //服务器URL
        public static string WTBotUrl = System.Configuration.ConfigurationManager.AppSettings["WTBotUrl"] ?? "http://192.168.88.201:9023/api/";

        /// <summary>
        /// Uses the same pattern: the configured value if the key exists, otherwise the literal.
        /// </summary>
        public static string BotImgUrl = System.Configuration.ConfigurationManager.AppSettings["BotImgUrl"] ?? "http://192.168.88.201:9024/api/";
        /// <summary>
        /// Save_URL and Load_URL are not read from configuration. Being static rather than const,
        /// they can still be reassigned at run time.
        /// </summary>
        public static string Save_URL = "http://192.168.88.201:9010/api/AdClick/New";

        public static string Load_URL = "http://www.zoosgo.com/Click/api/AdClick/Search";


        //超时次数
        public static int ConnectionTimeout = 60;
        //授权最大时间（分钟）
        public static string AuthMaxTime;
        //进程名字（单例模式）
        public static string ProcessName = "CYRINO_LR6Robot ";

        //百度点击URL
        public static string BdToBriretro_URL = System.Configuration.ConfigurationManager.AppSettings["BdToBriretro_URL"] ?? "http://telbezo.zoossoft.com/api/";            //百度
        //头条点击URL
        public static string TtToBriretro_URL = System.Configuration.ConfigurationManager.AppSettings["TtToBriretro_URL"] ?? "http://lrtt.zoossoft.com/api/";

        //留言拨打万能的URL
        public const string ServerMessage = "http://leavingmsg.robotsvc.example/";
        //落地页带入的巨量ipa包
        public static string LandingBriretro_URL = System.Configuration.ConfigurationManager.AppSettings["LandingBriretro_URL"] ?? "https://jsipa.leisu88.cn/api/";
        //小程序域名
        public const string HXTBriretro_URL = "https://bdxiaochengxu.robotsvc.example/api/";
        //小程序域名
        public const string LKBBriretro_URL = "http://lrqa.robotsvc.example/api/";
        //小程序域名
        public const string KYLBriretro_URL = "https://lrdyservice.robotsvc.example/api/";
        //小程序域名
        public const string WKBBriretro_URL = "https://wkbservice.shopsvc.example/api/";
        //授权验证token刷新地址

        public static string LRAuth_URL = System.Configuration.ConfigurationManager.AppSettings["LRAuth_URL"] ?? "http://192.168.88.201:9005/api/";


        //留资公众号地址
        public const string WXPublic_URL = "https://lrwxserver.robotsvc.example/";
        //抖音表单
        public const string DYPublic_URL = "http://douyin.robotsvc.example/";
        //快手积木表单
        public const string KWaiPublic_URL = "http://kwai.robotsvc.example/";
        //腾讯广告
        public const string TXAD_URL = "http://lreqq.robotsvc.example/api/";
        //错误类型
        public static string ErrorType = "TWO";
        //日志上传
        public static string LogSystem_URL = System.Configuration.ConfigurationManager.AppSettings["LogSystem_URL"] ?? "http://192.168.10.248:9775/api/Log/";
        //日志系统的站点代码 (the code of this program in the log system: EllaTec starts it as appcode robotsoft)
        public static string LogSystem_SiteCode = "robotsoft";

        /// <summary>
        /// 域名
        /// </summary>
        public static string SG_URL = System.Configuration.ConfigurationManager.AppSettings["SG_URL"] ?? "http://keepsa.zoossoft.com/api/";

        //360域名
        public static string Briretro_360URL = System.Configuration.ConfigurationManager.AppSettings["Briretro_360URL"] ?? "http://leavingservice-360.zoossoft.com/api/";



        /// <summary>
        /// The field name is kept as spelled, so configuration must use the key "Tecent_URL".
        /// </summary>
        public static string Tecent_URL = System.Configuration.ConfigurationManager.AppSettings["Tecent_URL"] ?? "http://leavingservice.zoossoft.com/api/";

        /// <summary>
        /// The appSettings key matches the field name, as for the other configurable addresses.
        /// </summary>
        public static string ShenMa_URL = System.Configuration.ConfigurationManager.AppSettings["ShenMa_URL"] ?? "http://leavingservice-heibu.zoossoft.com/api/";

        //小红书域名
        public static string XHS_URL = System.Configuration.ConfigurationManager.AppSettings["XHS_URL"] ?? "http://leavingservice-kh.zoossoft.com/api/";

        /// <summary>
        /// Const values are copied into the code that uses them, so changing one requires
        /// recompiling the callers.
        /// </summary>
        public const string JLYQPublic_URL = "http://juliang.robotsvc.example/";
        //B站
        public static string Bilibili_URL = "";
    }
}
