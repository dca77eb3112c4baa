/*
 * Holds the startup settings for the history-record code as an object bound by Json.NET: server
 * addresses, database file names and passwords, the operator's identity, language and category
 * lists, and a set of permission flags. Most collections start empty, so a missing JSON key leaves
 * an empty list, while Friends, historyTimeStopShare and Purview stay null unless the JSON
 * supplies them. Several read-only properties derive their values from MainAppVersion by testing
 * one fixed prefix. historyDataPath is rebuilt on every read from websiteid and dbHistoryFileName
 * and is skipped during serialization. CheckOperatorPurview reads the Purview map and allows an
 * action unless the map holds a non-positive value for its key.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HistoryRecord.Model.Jsons
{
    /// <summary>
    /// Members without an initializer keep their type default when the JSON omits their key, so
    /// reference-typed ones such as baiDuAppKey, tagInfo or swtFunctionAuth can be null and need a
    /// check before use.
    /// </summary>
    public class HistoryRecordInitData
    {

        /// <summary>
        /// 数据文件位置
        /// </summary>
        public string dataPath { get; set; }

        /// <summary>
        /// Full path of this site's history database (data folder, site, dbHistoryFileName), where the repair code looks.
        /// </summary>
        [JsonIgnore]
        public string historyDataPath => HistoryRecord.Common.DBConn.GetLRDataPath(websiteid, dbHistoryFileName);

        /// <summary>
        /// 更新压缩包服务器地址
        /// </summary>
        public string swtArchivesServerurl { get; set; }

        /// <summary>
        /// 客户端错误日志提交服务器
        /// </summary>
        public string submitArchivesServerurl { get; set; }
        /// <summary>
        /// 安全文件管理地址
        /// </summary>
        public string swtSecurityProtectionServerurl { get; set; }


        public BaiDuAppKey baiDuAppKey { get; set; }

        /// <summary>
        /// 恶意访客数据库密码
        /// </summary>
        public string dbMaliciousPWD { get; set; }

        /// <summary>
        /// ip列表
        /// </summary>
        public List<IPItem> ipList { get; set; } = new List<IPItem>();

        public string serverZone { get; set; }

        /// <summary>
        /// 客服登录账号列表
        /// </summary>
        public List<string> operatorList { get; set; } = new List<string>();

        /// <summary>
        /// Kept as a raw JObject rather than a typed class, so callers read its keys by name and
        /// must handle a null value when the key is absent.
        /// </summary>
        public JObject tagInfo { get; set; }

        public bool showExportSessionid { get; set; }

        public string robotName { get; set; }

        public string serverurl { get; set; }

        public bool cdn { get; set; }

        /// <summary>
        /// Together with dbHistoryFileName, this value feeds historyDataPath on each read, so
        /// changing either one changes the database path returned afterwards.
        /// </summary>
        public string websiteid { get; set; }

        public string loginname { get; set; }

        public string swtMainProcessId { get; set; }

        /// <summary>
        /// Starts as an empty string rather than null, so string calls on it are safe unless the
        /// JSON explicitly sets it to null.
        /// </summary>
        public string parentProcessId { get; set; } = string.Empty;

        /// <summary>
        /// 数据库解压缩密码
        /// </summary>
        public string dbHistoryPWD { get; set; }

        /// <summary>
        /// 上次同步聊天记录时间
        /// </summary>
        public DateTime lastSyncHisTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 聊天数据的文件名称
        /// </summary>
        public string dbHistoryFileName { get; set; }

        /// <summary>
        /// 用户序列号
        /// </summary>
        public string sn { get; set; }

        /// <summary>
        /// 语言代码
        /// </summary>
        public string lng { get; set; }

        /// <summary>
        /// 用户配置
        /// </summary>
        public List<CustomerColorType> customerTypeList { get; set; } = new List<CustomerColorType>();

        /// <summary>
        /// 用户配置
        /// </summary>
        public List<ModSwtChatKindItem> chatCategoryList { get; set; } = new List<ModSwtChatKindItem>();

        /// <summary>
        /// 语言包
        /// </summary>
        public List<LngCategory> lngList { get; set; } = new List<LngCategory>();

        /// <summary>
        /// 管理员账号
        /// </summary>
        public bool isAdmin { get; set; }

        /// <summary>
        /// 可查看已删除聊天记录
        /// </summary>
        public bool canViewDelHistory { get; set; }

        /// <summary>
        /// 可删除聊天记录
        /// </summary>
        public bool canDeleteHistory { get; set; }

        /// <summary>
        /// 可查看聊天记录来源信息
        /// </summary>
        public bool canViewOrigin { get; set; }

        /// <summary>
        /// 可查看他人的聊天记录
        /// </summary>
        public bool canViewOtherChat { get; set; }

        public bool canSetChatCategory { get; set; }

        /// <summary>
        /// 可以查看聊天记录中右侧聊天对象的IP地址和IP授权信息
        /// </summary>
        public bool canShowIpAuthority { get; set; }

        /// <summary>
        /// 是否具有导出聊天记录的权限
        /// </summary>
        public bool canExport { get; set; }

        /// <summary>
        /// 是否具有查看搜索关键词
        /// </summary>
        public bool canViewSearchKeyWord { get; set; }

        /// <summary>
        /// This is a public field, not a property. Json.NET still binds public fields by default,
        /// but code that reflects only over properties will not see it, and the same holds for
        /// canUseSearchRecord.
        /// </summary>
        public bool canShowArea;

        /// <summary>
        /// 是否可以浏览他部门的留言角标
        /// </summary>
        public bool canViewOtherDepartmentLeaveMsg { get; set; }

        /// <summary>
        /// 是否可以删除客户请求查看电话号码中登记的留言
        /// </summary>
        public bool canDelLeaveMsg { get; set; }

        /// <summary>
        /// 是否可以查看客户请求查看电话号码中登记的留言
        /// </summary>
        public bool canViewLeaveMsg { get; set; }

        /// <summary>
        /// 是否可以查看客户请求查看手机号码的右侧客户资料
        /// </summary>
        public bool canViewPhoneNum { get; set; }


        /// <summary>
        /// 可查看的聊天记录类型
        /// </summary>
        public HistoryChatType historyChatType { get; set; } = new HistoryChatType();

        /// <summary>
        /// 是否可以标记/取消标记恶意访客
        /// </summary>
        public bool canSetMaliciousVisitor { get; set; }

        /// <summary>
        /// 是否可以查看搜索过滤记录
        /// </summary>
        public bool canUseSearchRecord = false;

        /// <summary>
        /// swt_function_auth字段
        /// </summary>
        public JObject swtFunctionAuth { get; set; }

        /// <summary>
        /// 座席提交申请状态（0：未提交, 1：已提交, 2：已填写, 3：审核通过, 4:审核拒绝）
        /// </summary>
        public int applyInfoState { get; set; }

        /// <summary>
        /// 座席列表
        /// </summary>
        public List<string> Friends { get; set; }

        /// <summary>
        /// 在极速模式下储存的其他程序需要的配置数据
        /// </summary>
        public Dictionary<string, JToken> OtherAppParams { get; set; } = new Dictionary<string, JToken>();

        /// <summary>
        /// 管理员设置的查看共享聊天记录的时间范围,超过这个日期的记录面板不会显示
        /// </summary>
        public List<DownHisTimeSpan> historyTimeStopShare { get; set; }

        /// <summary>
        /// 服务器类型，多种类型用,分开
        /// </summary>
        public string ServerKinds { get; set; }

        /// <summary>
        /// 以前旧的配置权序值
        /// </summary>
        public long OldPurview { get; set; } = 0L;

        /// <summary>
        /// 新配置权序值
        /// </summary>
        public Dictionary<string, int> Purview { get; set; }

        /// <summary>
        /// 用户个性化的设置
        /// </summary>
        public string HistoryPersonalUsageSettings { get; set; }

        /// <summary>
        /// Initialized to a new instance, so it is not null after construction and only becomes
        /// null if the JSON sets it to null.
        /// </summary>
        public TecentOpenPlatform TecentOpenPlatform { get; set; } = new TecentOpenPlatform();

        /// <summary>
        /// 主程序版本
        /// </summary>
        public string MainAppVersion { get; set; }

        /// <summary>
        /// 是否为专属版:类型
        /// </summary>
        public string MainAppName
        {
            get
            {
                if(!string.IsNullOrEmpty(MainAppVersion) && MainAppVersion.StartsWith("专属版-"))
                {
                    return "专属版";
                }
                else
                {
                    return "专属版";
                }
            }
        }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string MainAppProductName
        {
            get
            {
                if (!string.IsNullOrEmpty(MainAppVersion) && MainAppVersion.StartsWith("专属版-"))
                {
                    return "WalkInn_专属版";
                }
                else
                {
                    return "WalkInn_专属版";
                }
            }
        }

        /// <summary>
        /// 是否为负版
        /// </summary>
        public bool IsMinusVersion
        {
            get
            {
                // A null or empty MainAppVersion gives false. The one-argument StartsWith compares
                // using the current culture.
                if (!string.IsNullOrEmpty(MainAppVersion) && MainAppVersion.StartsWith("专属版-"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 语录数据文件名称
        /// </summary>
        public string LRDataName
        {
            get
            {
                // The same prefix test selects the file name. A version that begins with the
                // prefix gives the prefixed file name, while an empty version, or one without the
                // prefix, gives the plain name.
                if (!string.IsNullOrEmpty(MainAppVersion) && MainAppVersion.StartsWith("专属版-"))
                {
                    return "语录_专属版.data";
                }
                else
                {
                    return "语录.data";
                }
            }
        }

        /// <summary>
        /// 检查管理员当前操作是否具备权限
        /// </summary>
        /// <param name="key">权序Key</param>
        public bool CheckOperatorPurview(string key)
        {
            // Every path returns a value, and any exception falls through to the catch block, so
            // callers never see an exception from this check.
            try
            {
                // A null map and a missing key are both treated as allowed. Only a key that is
                // present can deny the action.
                if (Purview != null && Purview.ContainsKey(key))
                {
                    int value = Purview[key];
                    // For example, with Purview {"export": 0}, the check returns false. A stored
                    // value of 3 returns true, and -1 returns false.
                    return value > 0;
                }
                else
                {
                    // Having no entry means no restriction, so a newly added key that the server
                    // has not sent yet grants the action.
                    return true;
                }
            }
            catch (Exception err)
            {
                Logger.debug("检查管理员当前操作是否具备权限时出错", err);
                // After the Logger.debug call, this returns true, so an error grants the
                // permission just as a missing key does.
                return true;
            }
        }
    }
}
