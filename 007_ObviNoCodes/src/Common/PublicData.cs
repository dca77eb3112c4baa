/*
 * Holds process-wide settings and session state as static fields, so any code in the program reads
 * and writes the same values without passing them along. Some fields start with defaults, while
 * others stay null until assigned elsewhere, so readers must tolerate unset values.
 */
using Newtonsoft.Json.Linq;

namespace ObviNo.Codes.Common
{
    public class PublicData
    {
        public static string SiteID;
        public static string WeiboDB;
        public static string WxDB;
        public static string UserID;
        public static int IsSuccessOpenFunction = 0;
        public static string LrDataPath;
        public static string IsAdminPermission;
        public static bool IsOpenStopWatch = true;
        public static bool IsOpenEveryUpdateSqlAndWatch = false;
        public static string SN;
        public static string Serverurl = "";
        public static bool IsAdmin = false;
        public static string IsSeeHistory;
        public static JObject TagInfo = null;
        /// <summary>
        /// Starts as an empty array rather than null, unlike TagInfo, so it can be enumerated
        /// before anything fills it.
        /// </summary>
        public static JArray ChatTypeInfo = new JArray();
        public static string DBPwd = "";
        public static string DBName;
        public static string DBTemplatePath;   //数据库模板路径
        public static int SynchronizeTime = 300000;
        public static string SendAppid { get; set; }   //当前进行操作的公众号appid
        public static JObject JoAuthInfo { get; set; }
        public static string SwtArchivesHost;               //微数通主机地址 （授权界面，）
        public static string VisitorType { get; set; }      //微数通访问类型 （为 administrator 系统管理员  ,systemman公司系统管理员 ,"" 普通用户)
        public static string Operators { get; set; }        //本公司帐号
        public static bool isSitePastDue = false;           //该站点是否过期
        public static string CurrentAppid = "";             //当前登录微信后台公众号appid
        /// <summary>
        /// These are compile-time constants, so assemblies that reference them embed the values and
        /// must be rebuilt if they change.
        /// </summary>
        public const string WeChatBind = "42b27a42a09544a6a8057ac0d77ef4c7";    //绑定
        public const string WeChatUnBind = "42bb34da3b4f4a7f9bb2615d5cf11f46";  //解绑
        public const string WeChatSettingChange = "d622c084553c41e6a5675d0e2396663e";   //设置变化
    }
}
