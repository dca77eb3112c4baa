
/*
 * Holds the client's global settings as mutable static fields with built-in defaults, read and
 * written across the program. CommonClass reads CDNHTTP, SN and SITEPV from here and may overwrite
 * SITEPV. The two log URLs come from the application config file when their keys exist.
 */
namespace SyvoNo
{
    class LRPara
    {
        /// <summary>
        /// Most settings are strings, used for example in URL concatenation.
        /// </summary>
        public static string SITEID = "";
        public static string USERID = "";
        public static string ISADMIN = "1";
        public static string LRDATAPATH = "";
        public static string LRPATH = "";
        public static string LRDataName = "LR_Data";
        /// <summary>
        /// Appended to query strings by CdnQuery and CdnQuery2 only while CDNHTTP is true.
        /// </summary>
        public static string SN = "";
        public static string SWT_SERVER_HOST = "http://test.vendor.example/";
        public static string SWT_WEBSHOWHOST = "http://test.vendor.example/";
        public static bool CDNHTTP = false;
        public static string LNG = "cn";
        /// <summary>
        /// Bit mask tested by CheckSitePurview; if it is ever set to zero, the next check replaces
        /// it with a fixed mask.
        /// </summary>
        public static long SITEPV = 3571909357307L;
        public static bool ISBRILADORUSER = false;
        public static string OPERATORS = "";
        public static long OPERATOR_PURVIEW = 27040846733902555L;
        public static int SWT_APPID = 330054;
        public static string SWT_INTERNAL_SERVER = "http://test.vendor.example/LM/loginM.aspx?act=ref";
        public static string SWT_WXVERIFY_APPID = "YOUR_WECHAT_APPID";
        public static string SWT_WXVERIFY_SERVER_HOST = "https://lroauth.vendor.example/";//授权信息域名
        public static string ACCOUNTUSERID = "";
        public static string ACCOUNTSN = "";
        public static bool ISFORCEWXBIND = false;
        public static string KFVERISON = "";
        public static bool ISMORESITE = false;
        public static string PAGETYPE = "default";//页面类型,default-常规 big-大字体
        public static string SWT_ARCHIVES_SERVER_HOST = "";
        public static string SWT_SecurityProtection_HOST = "";//安全卫士WebAPI域名
        public static long UserPurview = 0;
        public static string UserPurview_new = "";
        public static string MainAppVersion = "";
        public static int Purview_new19 = 0;//空间
        /// <summary>
        /// Read once when the type is first used. A missing AppSettings key falls back to the
        /// built-in address, and later config edits are not picked up.
        /// </summary>
        public static string LogSystem_URL = System.Configuration.ConfigurationManager.AppSettings["LogSystem_URL"] ?? "http://logsystem.vendorsoft.example/api/operation.ashx"; //日志api
        public static string Log_AllDataSystem_URL = System.Configuration.ConfigurationManager.AppSettings["Log_AllDataSystem_URL"] ?? "http://logsystem.vendorsoft.example/api/Modular.ashx"; //全部数据接口  
        public static bool isDebugMode = false; // 是否是调试模式



        /// <summary>
        /// All members are static, so instances carry no state of their own.
        /// </summary>
        public LRPara()
        {
        }
    }
}
