using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace TalleRel.Common
{
    /// <summary>
    /// 系统静态参数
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

        /// <summary>
        /// 版本
        /// </summary>
        public static string Version = "1.24.11.29";

        /// <summary>
        /// 记录最后一次系统加载坐席用户的时间
        /// </summary>
        public static string CompanyMsxTime = "";

        /// <summary>
        /// 此工具使用者标识
        /// </summary>
        public static string Siteid = "SITE_ID_PLACEHOLDER";

        /// <summary>
        /// 统计登录人
        /// </summary>
        public static string UserName = "";


        /// <summary>
        /// 授权码
        /// </summary>
        public static string SN = "";


        /// <summary>
        /// 工具授权控制人员
        /// </summary>
        public static string OPERATORS = "[\"张三\",\"李四\", \"王五\",\"孙七\",\"周八\"]";



        /// <summary>
        /// Every field here is static and mutable, so a value changed by one form is seen by every
        /// later request in the process.
        /// </summary>
        public static string SendappId = "";

        /// <summary>
        /// 坐席
        /// </summary>
        public static JArray Users = new JArray();

        /// <summary>
        /// 错误文件位置
        /// </summary>
        public static string ErrorPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\LR_Data\\";

        /// <summary>
        /// 错误标识，true有错误，false，无错误 APP中 会用到
        /// </summary>
        public static string Error = "";

        /// <summary>
        /// 是否是第一次进入消息页面
        /// </summary>
        public static string IfFristJoinMessagePage = "1";

        /// <summary>
        /// 是否第一次进入主页
        /// </summary>
        public static string IfFristJoinHomePage = "1";

        /// <summary>
        /// 是否显示主页的消息 红点
        /// </summary>
        public static bool BisIfShowHongDian = false;

        /// <summary>
        /// 是否反显留言消息的红点
        /// </summary>
        public static bool BisLeaveMessageShowHongDian = false;

        /// <summary>
        /// 判断点击操作是否成功
        /// </summary>
        public static string BisSuccessOpenFunction = "";

        /// <summary>
        /// 服务接口地址
        /// </summary>
        public const string ServerAddress = "https://service.example/api/";

        /// <summary>
        /// 字节授权URI
        /// </summary>
        public const string SYSTEM_NeedVeryMuchCodeURL = " https://developer.toutiao.com/api/apps/qrcode";

        /// <summary>
        /// Unlike ServerAddress, this is a writable static and not a const, so it can be reassigned
        /// at run time.
        /// </summary>
        public static string SwtArchivesServerurl = "http://archives.example/";
    }
}
