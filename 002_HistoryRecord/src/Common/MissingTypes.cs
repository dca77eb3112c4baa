using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;

namespace HistoryRecord.Common
{
    /// <summary>
    /// The settings holder that Dal.cs reads its hosts and keys from (its file is not in this part). Each host is an
    /// appSettings key of HistoryRecord.exe.config; without one it is the history server of the start data.
    /// </summary>
    public class HardwareEventListener
    {
        public static readonly HardwareEventListener Default = new HardwareEventListener();

        static string Setting(string key) => ConfigurationManager.AppSettings[key] ?? PublicData.Instance.HistoryInitData.serverurl;

        public string DEFAULT_URL_RemortUrl => Setting("DEFAULT_URL_RemortUrl");
        public SwtSettingInfo SwtSetting { get; } = new SwtSettingInfo();
        public GlobalSettingInfo GlobalSetting { get; } = new GlobalSettingInfo();

        /// <summary>The history is SQLite here (the MySQL branches are for another store).</summary>
        public bool IsMySQLMode() => false;

        /// <summary>History rows waiting to be written; this program keeps none, so a delete marks nothing.</summary>
        public List<HistoryDataCacheItem> HistoryDataCache { get; } = new List<HistoryDataCacheItem>();

        public class SwtSettingInfo
        {
            public string AppAuthKey => PublicData.Instance.HistoryInitData.sn;
        }

        public class GlobalSettingInfo
        {
            public UrlConfigInfo UrlConfig { get; } = new UrlConfigInfo();
        }

        public class UrlConfigInfo
        {
            public string VipDomain_BASE_URL => Setting("VipDomain_BASE_URL");
        }

        public class HistoryDataCacheItem
        {
            public HistoryDataParam m_strParam { get; set; } = new HistoryDataParam();
            public bool Bdel { get; set; }
        }

        public class HistoryDataParam
        {
            public string VisitorId { get; set; }
        }
    }

    /// <summary>
    /// Times a block (using): a block slower than its limit is written to the log.
    /// </summary>
    public struct LrStopwatch : IDisposable
    {
        readonly long start;
        readonly string name;
        readonly long timeout;
        readonly Utils.EnumStopwatchSourceType source;

        public LrStopwatch(Utils.EnumStopwatchSourceType sourceType, string sourceValue, long timeout = 3000)
        {
            start = Stopwatch.GetTimestamp();
            name = sourceValue;
            this.timeout = timeout;
            source = sourceType;
        }

        public void Dispose()
        {
            var ms = (Stopwatch.GetTimestamp() - start) * 1000 / Stopwatch.Frequency;
            if (ms > timeout) Logger.debug("[" + source + "] " + name + " took " + ms + " ms");
        }
    }

    /// <summary>Where the chat of a Baidu visitor came from (search conditions of PublicClass.3).</summary>
    public enum PeldetraChatFromTypeEnum
    {
        CS,
        Baidu,
        BaiduBaike,
        WenWenWoDa
    }

    /// <summary>The kind of a Baidu NM result item in a chat line ("...|Product|...").</summary>
    public enum NMResultItemType
    {
        Product,
        Coupon,
        DiaryBook
    }

    /// <summary>The kinds of Baidu chat lines that PeldetraManager tells apart.</summary>
    public enum WLFWType
    {
        DiaryBookWL,
        KFMsgWL
    }

    /// <summary>The answer of ClientMessage.ashx to a leave-message operation.</summary>
    public class LeaveMsgOperateOutPut
    {
        public string Result { get; set; }
    }

    /// <summary>
    /// The online operation log address (OnLineOptLog): appSettings key baseOnLineSendHttp of HistoryRecord.exe.config,
    /// else the history server of the start data.
    /// </summary>
    public static class Config
    {
        public static string baseOnLineSendHttp => ConfigurationManager.AppSettings["baseOnLineSendHttp"] ?? PublicData.Instance.HistoryInitData.serverurl + "/OnLineOptLog";
    }
}

namespace HistoryRecord.Model.Jsons
{
    /// <summary>A date range as the page sends it (showinfo).</summary>
    public class StartTimeAndEndTime_input
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}

namespace HistoryRecord.Resources
{
    /// <summary>
    /// Display names of the Bilibili report columns. Its .resx is not in the repo: no resource is embedded, so a lookup
    /// fails and ComReportConfig keeps the default name.
    /// </summary>
    internal static class BilibiliDisplayNames
    {
        internal static System.Resources.ResourceManager ResourceManager { get; } =
            new System.Resources.ResourceManager("HistoryRecord.Resources.BilibiliDisplayNames", typeof(BilibiliDisplayNames).Assembly);
    }
}

namespace HistoryRecord.Model.SqliteModel.Chart
{
    /// <summary>One row of the table visitors as SetCutomerInfoBLL and SetChatCategoryBLL read it (vtime as a date).</summary>
    public class Visitors
    {
        public int id { get; set; }
        public string cid { get; set; }
        public string cname { get; set; }
        public string adminnote { get; set; }
        public DateTime? vtime { get; set; }
        public string sidkind { get; set; }
    }
}

namespace HistoryRecord.Common.WechatMP
{
    /// <summary>
    /// Pushes an operation record (export, delete) to the site's WeChat official account through the history server:
    /// appSettings key WechatMPPushUrl of HistoryRecord.exe.config, else serverurl + "/WechatMP/Push". A failure is
    /// only logged.
    /// </summary>
    public static class PushWechatMP
    {
        public static void Push(HistoryRecord.Model.Enum.WeChatMPPushType type, string text)
        {
            try
            {
                var url = ConfigurationManager.AppSettings["WechatMPPushUrl"] ?? PublicData.Instance.HistoryInitData.serverurl + "/WechatMP/Push";
                var body = new Newtonsoft.Json.Linq.JObject
                {
                    ["websiteid"] = PublicData.Instance.HistoryInitData.websiteid,
                    ["loginname"] = PublicData.Instance.HistoryInitData.loginname,
                    ["type"] = (int)type,
                    ["text"] = text
                };
                Http.HttpUtil.SendHttpPost(url, body.ToString(Newtonsoft.Json.Formatting.None));
            }
            catch (Exception ex)
            {
                Logger.debug("PushWechatMP", ex);
            }
        }
    }
}

namespace HistoryRecord.Common
{
    /// <summary>
    /// The site's blacklist of malicious visitors on the security-protection server (swtSecurityProtectionServerurl of
    /// the start data): Set adds a visitor, DeleteByCID removes one. The answer {"success":bool,"msg":text} comes back
    /// as (success, message).
    /// </summary>
    public static class SwtSecurityProtectionBLL
    {
        public static Tuple<bool, string> Set(Model.SecurityProtection.MaliciousVisitor visitor) => Post("/MaliciousVisitor/Set", visitor);

        public static Tuple<bool, string> DeleteByCID(Model.SecurityProtection.MaliciousVisitor visitor) => Post("/MaliciousVisitor/DeleteByCID", visitor);

        static Tuple<bool, string> Post(string path, Model.SecurityProtection.MaliciousVisitor visitor)
        {
            try
            {
                var body = new Newtonsoft.Json.Linq.JObject
                {
                    ["websiteid"] = PublicData.Instance.HistoryInitData.websiteid,
                    ["visitor"] = Newtonsoft.Json.Linq.JObject.FromObject(visitor)
                };
                var reply = Common.Http.HttpUtil.SendHttpPost(PublicData.Instance.HistoryInitData.swtSecurityProtectionServerurl + path, body.ToString(Newtonsoft.Json.Formatting.None));
                var jo = Newtonsoft.Json.Linq.JObject.Parse(string.IsNullOrEmpty(reply) ? "{}" : reply);
                return Tuple.Create((bool?)jo["success"] ?? false, (string)jo["msg"] ?? reply);
            }
            catch (Exception ex)
            {
                return Tuple.Create(false, ex.Message);
            }
        }
    }
}
