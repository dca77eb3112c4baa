using LRWarehouse;

namespace SyvoNo
{
    class LRPara
    {
        /// <summary>
        /// Most settings are typed object and are used as strings, for example in URL
        /// concatenation.
        /// </summary>
        public static object SITEID = "";
        public static object USERID = "";
        public static object ISADMIN = "1";
        public static object LRDATAPATH = "";
        public static object LRPATH = "";
        public static object LRDataName = "LR_Data";
        public static object SN = "";
        public static object SWT_SERVER_HOST = "http://test.vendor.example/";
        public static object SWT_WEBSHOWHOST = "http://test.vendor.example/";
        /// <summary>
        /// Turns on the sn parameter that CdnQuery and CdnQuery2 add to CDN requests.
        /// </summary>
        public static bool CDNHTTP = false;
        public static object LNG = "cn";
        /// <summary>
        /// This default is nonzero, so the 65467 fallback in CheckSitePurview is used only if the
        /// value is later set to 0.
        /// </summary>
        public static long SITEPV = 3571909357307L;
        public static bool ISBRILADORUSER = false;
        public static object OPERATORS = "";
        public static long OPERATOR_PURVIEW = 27040846733902555L;
        public static int SWT_APPID = 330054;
        public static object SWT_INTERNAL_SERVER = "http://test.vendor.example/LM/loginM.aspx?act=ref";
        public static object SWT_WXVERIFY_APPID = "YOUR_WECHAT_APPID";
        public static object SWT_WXVERIFY_SERVER_HOST = "https://lroauth.vendor.example/";//授权信息域名
        public static object ACCOUNTUSERID = "";
        public static object ACCOUNTSN = "";
        public static bool ISFORCEWXBIND = false;
        public static object KFVERISON = "";
        public static bool ISMORESITE = false;
        /// <summary>
        /// Valid values are "default" for the normal page and "big" for large fonts.
        /// </summary>
        public static object PAGETYPE = "default";//页面类型,default-常规 big-大字体
        public static object SWT_ARCHIVES_SERVER_HOST = "";
        public static object SWT_SecurityProtection_HOST = "";//安全卫士WebAPI域名
        /// <summary>
        /// Combine with system permissions through GetPurview, which ANDs the two values.
        /// </summary>
        public static long UserPurview = 0;
        public static object UserPurview_new = "";
        public static object MainAppVersion = "";
        public static int Purview_new19 = 0;//空间
        public static object LogSystem_URL = "http://logsystem.vendorsoft.example/api/operation.ashx"; //日志api
        public static object Log_AllDataSystem_URL = "http://logsystem.vendorsoft.example/api/Modular.ashx"; //全部数据接口  
        public static bool isDebugMode = false; // 是否是调试模式



        public LRPara()
        {
        }
    }
}
