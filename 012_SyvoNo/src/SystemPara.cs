/*
 * Holds process-wide settings in public static fields that the static constructor fills once,
 * before any member of the class is first used. Fixed defaults cover the process name, connection
 * timeout, page language and key strings, while each service address is read from application
 * settings with a built-in fallback. The shared operator object and name dictionary are also
 * created there, so every caller sees the same instances.
 */
namespace SyvoNo {
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// 系统配置常量参数类
    /// </summary>
    internal class SystemPara {
        /// <summary>
        /// All fields are public and mutable, so any code may reassign them after initialization
        /// and the change is seen process-wide.
        /// </summary>
        public static bool OldHttpVersion;
        public static string ProcessName;
        public static string PageLng;
        public static int ConnectionTimeout;
        public static string Qrname;
        public static string EncryptKey;
        public static string HistoryPWD;
        public static string OAuth_URL;
        public static string PeldetraSecuritySettings_URL;
        public static string RobotSettings_URL;
        public static string LRAuth_URL;
        public static string LRQA_URL;
        public static string Point_URL;
        public static string ServiceCenter_URL;
        public static string Landingpage_URL;
        public static string TXSecuritySettings_URL;
        public static OperatorsDS_Ext operatorsDS_Ext;
        /// <summary>
        /// Starts empty with the default case-sensitive string comparer; adding a key that already
        /// exists throws.
        /// </summary>
        public static Dictionary<string, string> SynOnames;
        public static string SmsAuth_URL;

        /// <summary>
        /// The runtime runs this once per process; if initialization throws, later uses of the
        /// class fail with TypeInitializationException.
        /// </summary>
        static SystemPara() {
            InitializeStaticFields();
        }

        private static void InitializeStaticFields() {
            // The service addresses below can be pointed elsewhere by appSettings keys of the same name (App.config).
            ProcessName = "EllaTec";
            ConnectionTimeout = 120;
            OldHttpVersion = false;
            PageLng = "cn";
            Qrname = "";
            EncryptKey = "CHANGEME";
            HistoryPWD = "CHANGEME";
            // The fallback is used only when the key is absent; a key present with an empty value
            // is kept as is.
            OAuth_URL = System.Configuration.ConfigurationManager.AppSettings["OAuth_URL"] ?? "https://oauth.chatnet.example/";
            LRAuth_URL = System.Configuration.ConfigurationManager.AppSettings["LRAuth_URL"] ?? "http://lrauth.vendorsoft.example/";
            SmsAuth_URL = System.Configuration.ConfigurationManager.AppSettings["SmsAuth_URL"] ?? "https://smsauth.chatnet.example/";
            Point_URL = System.Configuration.ConfigurationManager.AppSettings["Point_URL"] ?? "http://point.vendorsoft.example/";
            LRQA_URL = System.Configuration.ConfigurationManager.AppSettings["LRQA_URL"] ?? "http://lrqa.vendorsoft.example/";
            PeldetraSecuritySettings_URL = System.Configuration.ConfigurationManager.AppSettings["PeldetraSecuritySettings_URL"] ?? "http://bdtovendor.chatnet.example/";
            TXSecuritySettings_URL = System.Configuration.ConfigurationManager.AppSettings["TXSecuritySettings_URL"] ?? "http://tecenttoswtservice.vendorsoft.example/";
            Landingpage_URL = System.Configuration.ConfigurationManager.AppSettings["Landingpage_URL"] ?? "http://landingpage.chatnet.example/";
            ServiceCenter_URL = System.Configuration.ConfigurationManager.AppSettings["ServiceCenter_URL"] ?? "http://lrservicecenter.vendorsoft.example/";
            RobotSettings_URL = System.Configuration.ConfigurationManager.AppSettings["RobotSettings_URL"] ?? "http://lrbot.chatnet.example/";
            // Created once here and shared by every caller of the class.
            operatorsDS_Ext = new OperatorsDS_Ext();
            SynOnames = new Dictionary<string, string>();
        }
    }
}
