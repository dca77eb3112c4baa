/*
 * Holds process-wide settings and shared state as static fields: login and permission values, the
 * database name, password and table list, service addresses, and synchronization limits. The
 * static constructor fills every field once, before first access. It takes most strings from
 * GetString by numeric id and one flag from the application config. Other code reads and writes
 * these fields directly, so a value changed at runtime is seen everywhere. Reading JsonSetting1
 * also installs a global Json.NET default that hands out the same shared settings object.
 */
namespace ZenteTo
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;

    internal class PublicData
    {
        public static string LrID;
        public static bool IsDebugType;
        public static string WeiboDB;
        public static string LoginName;
        public static string LrDataPath;
        public static bool Permission;
        public static string IsAdminPermission;
        public static bool IsOpenStopWatch;
        public static bool IsOpenEveryUpdateSqlAndWatch;
        public static string SN;
        public static string Serverurl;
        public static string Lng;
        public static string Userpower;
        public static string Sitepower;
        public static bool Cdnhttp;
        public static string Friends;
        public static string Operators;
        public static string Chatkind;
        public static string DBPwd;
        public static bool Initcomplete;
        public static bool IsFirstUseSqliteDBFile;
        public static string MainServiceDomin;
        public static string TestServiceURL;
        public static string WeiboAutoMsgFlagConfig;
        public static string AutoMsgRuleAPI;
        public static string GetAutoMsgArticlesAndImagesAPI;
        public static string ArticlesManageAPI;
        public static string SetCustomerInfoAPI;
        public static string MenuConfigAPI;
        public static string MainServiceURL;
        public static string SendMessageURL;
        public static string WeiboBindInfoURL;
        public static string WeiboConfigURL;
        public static string WeiboRecvMsgTypeURL;
        public static string WeiboDetailInfoConfigURL;
        public static string SetReceiveKFAPI;
        public static string SynchronizeSqliteDBData;
        public static string CheckIsNeedSynchronizeSqliteDBData;
        public static string SetStatusStatisticsData;
        public static string MainPageURL;
        public static List<JObject> ConfigWeibo;
        public static string DBName;
        public static string DBTemplatePath;
        public static List<string> DBTableNames;
        public static string WeiboHeadImageURL;
        /// <summary>
        /// Kept as object and cast at each use. The static constructor creates it as a
        /// JsonSerializerSettings, and both JsonSetting1 and the default-settings delegate hand out
        /// this single instance.
        /// </summary>
        private static object jsonSetting1;
        public static int SynchronizeTime;
        public static int SynchronizeCount;
        public static string SendAppid { get; set; }
        public static bool IsNewClient;
        public static JObject LastHistoryArgs { get; set; }
        public static bool NoPerviewViewHistory { get; set; }
        public static bool IsShowApplyInfo { get; set; }
        public static string ApplyInfoState { get; set; }
        public static DateTime AuthMaxtime { get; set; }
        public static string SwtArchivesHost;
        /// <summary>Post key of the account cookie (FrmJavaScriptAPI.PublishMenuList); not set in the first commit.</summary>
        public static string Cookie = "";

        /// <summary>
        /// Each read reassigns JsonConvert.DefaultSettings, so JsonConvert calls without explicit
        /// settings use this object from then on. The delegate runs on each such call and writes
        /// the Microsoft date handling and the format from GetString(6814) into the shared
        /// instance. The object returned here therefore carries those date values only after the
        /// default has been used at least once.
        /// </summary>
        public static JsonSerializerSettings JsonSetting1
        {
            get
            {
                JsonConvert.DefaultSettings = delegate
                {
                    JsonSerializerSettings settings = (JsonSerializerSettings)jsonSetting1;
                    settings.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
                    settings.DateFormatString = (string)GetString(6814);
                    return settings;
                };
                return (JsonSerializerSettings)jsonSetting1;
            }
        }

        /// <summary>
        /// Runs once, before the first use of any PublicData member, and assigns the fields in
        /// declaration order. Creating jsonSetting1 here means JsonSetting1 never casts null after
        /// initialization. An exception here, such as from the config read below, makes every later
        /// access to the type throw TypeInitializationException.
        /// </summary>
        static PublicData()
        {
            LrID = "";
            IsDebugType = false;
            WeiboDB = GetString(19846);
            LoginName = "";
            LrDataPath = "";
            Permission = false;
            IsAdminPermission = GetString(2020);
            IsOpenStopWatch = true;
            IsOpenEveryUpdateSqlAndWatch = false;
            SN = "";
            Serverurl = "";
            Lng = "";
            Userpower = "";
            Sitepower = "";
            Cdnhttp = false;
            Friends = "";
            Operators = "";
            Chatkind = "";
            DBPwd = GetString(19864);
            Initcomplete = false;
            IsFirstUseSqliteDBFile = true;
            MainServiceDomin = GetString(19920);
            TestServiceURL = GetString(19980);
            WeiboAutoMsgFlagConfig = GetString(20020);
            AutoMsgRuleAPI = GetString(20108);
            GetAutoMsgArticlesAndImagesAPI = GetString(20180);
            ArticlesManageAPI = GetString(20284);
            SetCustomerInfoAPI = GetString(20362);
            MenuConfigAPI = GetString(20442);
            MainServiceURL = GetString(20512);
            SendMessageURL = GetString(20588);
            WeiboBindInfoURL = GetString(20654);
            WeiboConfigURL = GetString(20736);
            WeiboRecvMsgTypeURL = GetString(20808);
            WeiboDetailInfoConfigURL = GetString(20896);
            SetReceiveKFAPI = GetString(20982);
            SynchronizeSqliteDBData = GetString(21056);
            CheckIsNeedSynchronizeSqliteDBData = GetString(21146);
            SetStatusStatisticsData = GetString(21258);
            MainPageURL = GetString(21348);
            ConfigWeibo = new List<JObject>();
            DBName = GetString(21412);
            DBTemplatePath = GetString(2894);
            // Seven table names in a fixed order. This class neither deduplicates nor checks them.
            DBTableNames = new List<string> { (string)GetString(21430), (string)GetString(21470), (string)GetString(21500), (string)GetString(21538), (string)GetString(21578), (string)GetString(21614), (string)GetString(21656) };
            WeiboHeadImageURL = GetString(21702);
            jsonSetting1 = new JsonSerializerSettings();
            // Starting values only. As plain public fields they may be changed by other code after
            // initialization.
            SynchronizeTime = 300000;
            SynchronizeCount = 5000;
            // Convert.ToBoolean returns false for a null config value and accepts "true" or
            // "false" ignoring case and surrounding white space. Any other text throws
            // FormatException inside the static constructor.
            IsNewClient = Convert.ToBoolean((string)CommonClass.GetAppConfig((string)GetString(21814)));
            SwtArchivesHost = GetString(21840);
        }

        /// <summary>
        /// All data members are static, so an instance carries no state of its own.
        /// </summary>
        public PublicData()
        {
        }

        /// <summary>Result states of OutRet answers ("0": nothing found, as the other failures answer).</summary>
        internal static class ReturnCode
        {
            public const string WEIBOFIND_NOTFIND = "0";
        }

        /// <summary>Kinds of Weibo post in history answers ("1": a normal post, the state of a data answer).</summary>
        internal static class WeiboType
        {
            public const string NORMAL = "1";
        }

        /// <summary>
        /// The key put before the Base64 request text of the domain request (dompara). Its value is not in the
        /// first commit, so the request carries the Base64 text alone.
        /// </summary>
        public static string EncryptKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// Every string setting taken by id in this class goes through here. The id is passed
        /// unchanged to btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA, and its result is returned
        /// as is.
        /// </summary>
        internal static string GetString(int id)
        {
            return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
