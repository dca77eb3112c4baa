/*
 * Holds a client session's settings: server hosts, app ids, tenant and user identity, auth state,
 * and JSON arrays of apps, accounts, callback URLs, operators, users and companies. A new instance
 * starts with every string set to "" and every array empty, so readers never meet null before
 * values are filled in. LocalDataPath works out and creates the local chat-log folder from the
 * tenant id, and two static members hold settings shared by all instances.
 */
using Newtonsoft.Json.Linq;
using System;

namespace ObdaRa.Code
{
    /// <summary>
    /// 配置类
    /// </summary>
    public class Config
    {
        /// <summary>
        /// 是否开启调试模式
        /// </summary>
        public bool IsDebug { get; private set; }
        /// <summary>
        /// 是否开启开发者工具，线上不能开启
        /// </summary>
        public bool IsShowDevTool { get; private set; }
        /// <summary>
        /// 主服务器主机
        /// </summary>
        public String MainServerHost
        {
            // IsDebug and IsShowDevTool above have private setters, so in this class they stay
            // false, the value the constructor gives them.
            get;
            set;
        }
        /// <summary>
        /// 归档服务器
        /// </summary>
        public string ArchivesHost
        {
            get;
            set;
        }
        /// <summary>
        /// 发送消息的应用号
        /// </summary>
        public string SendAppid
        {
            get;
            set;
        }
        /// <summary>
        /// 消息行号收到的消息
        /// </summary>
        public string CurrentAppid
        {
            get;
            set;
        }
        /// <summary>
        /// 租户ID
        /// </summary>
        public string SiteID
        {
            get;
            set;
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserID
        {
            get;
            set;
        }
        /// <summary>
        /// 用户序列号
        /// </summary>
        public string SN
        {
            get;
            set;
        }
        /// <summary>
        /// 客户端打开时间
        /// </summary>
        public DateTime OpenTime { get; set; }

        /// <summary>
        /// 用户是否是管理员
        /// </summary>
        public bool IsAdmin
        {
            get;set;
        }

        /// <summary>
        /// 是否已经鉴权
        /// </summary>
        public bool IsAuth
        {
            get; set;
        }

        /// <summary>
        /// 鉴权最大时间
        /// </summary>
        public DateTime AuthMaxTime
        {
            get; set;
        }

        /// <summary>
        /// 企业ID
        /// </summary>
        public string CorpId { get; set; }
        /// <summary>
        /// 应用列表，即当前租户关联的应用；
        /// </summary>
        public JArray AppList { get; set; }
        /// <summary>
        /// 租户账号
        /// </summary>
        public JArray Accounts { get; set; }
        /// <summary>
        /// 租户回调的地址
        /// </summary>
        public JArray AccountUrls { get; set; }

        /// <summary>
        /// 客户服务
        /// </summary>
        public JArray Operators { get; set; }

        /// <summary>
        /// 同步客户时服务器返回的用户、公司列表
        /// </summary>
        public JArray UsersList { get; set; } = new JArray();
        /// <summary>
        /// Has no summary of its own: the one above covers both this list and UsersList. Both start
        /// empty through property initializers, not through the constructor.
        /// </summary>
        public JArray CompanyList { get; set; } = new JArray();

        /// <summary>
        /// 本地保存聊天记录用的数据库所在路径
        /// </summary>
        public string LocalDataPath
        {
            get
            {
                var p = "";
                // Reads SiteID from the shared AsApplication.Config instance, not from this
                // object, so the path follows the application-wide tenant even when read from
                // another Config.
                if (!string.IsNullOrEmpty(AsApplication.Config.SiteID))
                {
                    // Each tenant gets its own subfolder, e.g. SiteID "1001" gives
                    // "<Personal>/ObdaRa/1001", keeping chat logs of different tenants apart.
                    p = String.Format("{0}/ObdaRa/{1}", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), AsApplication.Config.SiteID);
                }
                else
                {
                    // With no tenant id this is the same folder as DBFilePath.
                    p = string.Format("{0}/ObdaRa", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                }
                // Each read can create the folder, so callers get a path that exists on disk;
                // CreateDirectory also creates any missing parent folders.
                if (!System.IO.Directory.Exists(p))
                {
                    System.IO.Directory.CreateDirectory(p);
                }
                return  p;
            }
        }
        /// <summary>
        /// 加载软件关所需的数据库的路径，如语言解析数据的（知道的软件方法会关联）;
        /// </summary>
        public static string DBFilePath = String.Format("{0}/ObdaRa", System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
        /// <summary>
        /// 是否开启同步对话记录
        /// </summary>
        public static bool IsOpenSyncDataLog = false;
        public Config()
        {
            this.ArchivesHost = "";
            this.SendAppid = "";
            this.IsAdmin = false;
            this.IsAuth = false;
            this.IsDebug = false;
            this.IsShowDevTool = false;
            this.MainServerHost = "";
            this.Accounts = new JArray();
            this.AccountUrls = new JArray();
            this.Operators = new JArray();
            this.AppList = new JArray();
            this.CurrentAppid = "";
            this.SiteID = "";
            this.UserID = "";
            this.SN = "";
            // OpenTime starts at the latest possible date, and AuthMaxTime on the next line starts
            // at the earliest. Compared with the current time, that AuthMaxTime is already in the
            // past.
            this.OpenTime = DateTime.MaxValue;
            this.AuthMaxTime = DateTime.MinValue;
            this.CorpId = "";
        }
    }
}
