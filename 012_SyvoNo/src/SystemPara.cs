namespace SyvoNo {
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// 系统配置常量参数类
    /// </summary>
    internal class SystemPara {
        public static bool OldHttpVersion;
        public static object ProcessName;
        public static object PageLng;
        public static int ConnectionTimeout;
        public static object Qrname;
        public static object EncryptKey;
        public static object HistoryPWD;
        public static object OAuth_URL;
        public static object PeldetraSecuritySettings_URL;
        public static object RobotSettings_URL;
        public static object LRAuth_URL;
        public static object LRQA_URL;
        public static object Point_URL;
        public static object ServiceCenter_URL;
        public static object Landingpage_URL;
        public static object TXSecuritySettings_URL;
        public static object operatorsDS_Ext;
        public static Dictionary<string, string> SynOnames;
        public static object SmsAuth_URL;

        /// <summary>
        /// Every field is assigned here before first use of the class, so readers never see the
        /// default null or zero for these members.
        /// </summary>
        static SystemPara() {
            InitializeStaticFields();
        }

        private static void InitializeStaticFields() {
            // Held as object, so code reading it as a string has to cast or call ToString().
            ProcessName = "EllaTec";
            // The timeout is a bare number with no unit shown; the code only defines it as 120.
            ConnectionTimeout = 120;
            OldHttpVersion = false;
            PageLng = "cn";
            Qrname = "";
            EncryptKey = "CHANGEME";
            HistoryPWD = "CHANGEME";
            OAuth_URL = "https://oauth.chatnet.example/";
            LRAuth_URL = "http://lrauth.vendorsoft.example/";
            SmsAuth_URL = "https://smsauth.chatnet.example/";
            Point_URL = "http://point.vendorsoft.example/";
            LRQA_URL = "http://lrqa.vendorsoft.example/";
            PeldetraSecuritySettings_URL = "http://bdtovendor.chatnet.example/";
            TXSecuritySettings_URL = "http://tecenttoswtservice.vendorsoft.example/";
            Landingpage_URL = "http://landingpage.chatnet.example/";
            ServiceCenter_URL = "http://lrservicecenter.vendorsoft.example/";
            RobotSettings_URL = "http://lrbot.chatnet.example/";
            // Created at type initialization, so every user of SystemPara shares this one
            // OperatorsDS_Ext instance.
            operatorsDS_Ext = new OperatorsDS_Ext();
            // Starts empty; lookups by a missing key throw until entries are added.
            SynOnames = new Dictionary<string, string>();
        }
    }
}
