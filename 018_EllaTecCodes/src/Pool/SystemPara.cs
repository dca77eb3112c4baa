/*
 * Holds process-wide configuration and shared run-time state as static members of one class:
 * service hosts, endpoint paths and URL format strings, regular-expression patterns, feature
 * switches, timestamps paired with busy flags for periodic work, and local data folder paths.
 * Values from the application's appSettings are read once, when the type is first initialized, and
 * fall back to fixed strings when a key is absent. Host getters that test IsDebug are evaluated on
 * every read, so changing IsDebug changes their answers from then on. The folder getters build
 * paths under the user's Documents folder and create any missing directories on each call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using EllaTec.Codes.Common.SwtHost;

namespace EllaTec.Codes.Pool
{
    /// <summary>
    ///　系统参数
    /// 　SystemPara.IsDebug
    /// 　保存非可设置密码的系统参数，如：　软件使用Guid
    /// </summary>
    public class SystemPara
    {
        /// <summary>
        /// The key text of the messages between EllaTec and the programs it starts (LrPoint, EnumLrPointKey.CurrentSystemKey):
        /// the main program's product name, the one those programs decrypt with (HistoryRecord: MainAppProductName; the
        /// helpers' "EllaTec" key). It stood in no piece.
        /// </summary>
        public static string CurrentSystemKey = "EllaTec";

        /// <summary>The key of the result code in the Tencent advert platform's JSON answers (DaoTencentAdvert: 0 is
        /// success); it stood in no piece.</summary>
        public static string QQAdvertTGResponseResultCodeName = "code";

        /// <summary>
        /// 　是否调试模式
        /// </summary>
        public static bool IsDebug = false;

        /// <summary>
        /// 　开发环境标记缓存
        /// </summary>
        private static bool? devEnvironment;

        /// <summary>
        /// 　是否开发环境，由环境变量决定
        /// </summary>
        public static bool IsDevelopEnvironment
        {
            // Computes the answer once and caches it in devEnvironment, so every later read
            // returns the cached value. Changing the environment variable after the first read has
            // no effect.
            get
            {
                if (devEnvironment.HasValue)
                    return devEnvironment.Value;
                try
                {
                    // Reads the environment variable named IsDebug. This is separate from the
                    // IsDebug field, which this getter neither reads nor sets.
                    var configValue = Environment.GetEnvironmentVariable("IsDebug");
                    // Only a value beginning with the character 1 counts. For example, "1" and
                    // "10" give true, while "true", "0", an empty value or a missing variable give
                    // false.
                    if (!string.IsNullOrEmpty(configValue) && configValue.StartsWith("1"))
                    {
                        devEnvironment = true;
                        return devEnvironment.Value;
                    }
                    else
                    {
                        devEnvironment = false;
                        return devEnvironment.Value;
                    }
                }
                catch
                {
                    // If reading the variable throws, false is cached, so the failing read is not
                    // retried on later calls.
                    devEnvironment = false;
                    return devEnvironment.Value;
                }
            }
        }

        /// <summary>
        /// 　加载聊天消息数量
        /// </summary>
        public static int LoadChatMsgCount
        {
            // A fixed count with no setter, so every read returns 100.
            get
            {
                return 100;
            }
        }

        /// <summary>
        /// 　已弃用字段
        /// 　使用程序是否进入重构版本调用的服务接口
        /// </summary>
        public static bool IsRefactoringMode = false;

        /// <summary>
        /// 　是否启用全局的代理服务IP和端口
        /// </summary>
        public static bool IsUseGlobalProxyValue = false;

        /// <summary>
        /// 　每隔60秒，向服务端验证企信通客户端本地默认登录账户登录名和密码信息修改时间并获取授权信息
        /// </summary>
        public static DateTime NMAM_last_sync_auth_time = DateTime.Now;
        /// <summary>
        /// 　是否正在同步授权信息
        /// </summary>
        public static bool NMAM_is_sync_auth = false;

        #region 系统同步机器人附加功能数据
        /// <summary>
        /// 　上次一键设置结束时间
        /// </summary>
        public static DateTime SyncRobotKnowledgeBase_LastTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 　是否正在一键设置中
        /// </summary>
        public static bool SyncRobotKnowledgeBase_ING { get; set; } = false;
        #endregion

        #region 同步功能数据
        /// <summary>
        /// 　上次同步功能数据结束时间
        /// </summary>
        public static DateTime SyncFunctionData_Time { get; set; } = DateTime.Now;

        /// <summary>
        /// 　是否正在同步中
        /// </summary>
        public static bool SyncFunctionData_ING { get; set; } = false;

        // Times and running flags of CommonTask.4's background jobs (clearing click files, pay-back notices, client
        // info), kept like SyncFunctionData_Time/_ING.
        public static DateTime ClearClickFile_Time { get; set; } = DateTime.Now;
        public static bool ClearClickFile_ING { get; set; } = false;
        public static DateTime PayBackNotice_Time { get; set; } = DateTime.Now;
        public static bool PayBackNotice_ING { get; set; } = false;
        public static DateTime ClientInfo_Time { get; set; } = DateTime.Now;
        public static bool ClientInfo_ING { get; set; } = false;
        #endregion

        #region 每日定时清理缓存话术日期
        /// <summary>
        /// 　清理缓存话术日期
        /// </summary>
        public static DateTime ClearCacheHuaShuDateTime { get; set; } = DateTime.Now;
        #endregion

        #region 系统同步清理图片
        /// <summary>
        /// 　上次同步清理图片结束时间
        /// </summary>
        public static DateTime SyncClearImage_Time { get; set; } = DateTime.Now;

        /// <summary>
        /// 　是否正在同步中
        /// </summary>
        public static bool SyncClearImage_ING { get; set; } = false;
        #endregion

        #region 系统同步抖音最新视频数据
        /// <summary>
        /// 　上次同步抖音最新视频数据结束时间
        /// </summary>
        public static DateTime SyncDouYinVideo_LastTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 　是否正在同步抖音最新视频数据中
        /// </summary>
        public static bool SyncDouYinVideo_ING { get; set; } = false;
        #endregion

        #region 同步公告数据
        /// <summary>
        /// 　上次同步公告数据结束时间
        /// </summary>
        public static DateTime SyncNotice_LastTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 　是否正在同步中
        /// </summary>
        public static bool SyncNotice_ING { get; set; } = false;
        #endregion

        #region 版本更新
        /// <summary>
        /// 　主要是由进度对话框加载更新包信息前赋值
        /// 　软件版本更新时间，启动时赋初值为　DateTime.MaxValue
        /// 　系统参数　当前版本日期
        /// 　BaseForm.VersionConfirm()
        /// 　FrmStart.Start()
        /// 　LoadProgressForm.LoadUpdateFileInfo()
        /// </summary>
        public static DateTime Version_LoadUpdateRarTime { get; set; } = DateTime.MaxValue;
        /// <summary>
        /// 　启动时为空
        /// 　BaseForm.VersionConfirm()
        /// 　FrmStart.Start()
        /// 　LoadProgressForm.LoadUpdateFileInfo()
        /// </summary>
        public static bool Version_IsLoad { get; set; } = false;
        /// <summary>
        /// 　系统参数　最后一次检测时间
        /// 　启动时赋初值DateTime.MinValue
        /// 　BaseForm.VersionConfirm()
        /// 　FrmStart.Start()
        /// 　LoadProgressForm.LoadUpdateFileInfo()
        /// </summary>
        public static DateTime Version_AutoCheck { get; set; } = DateTime.MinValue;

        /// <summary>
        /// 　新版安装包下载路径
        /// 　启动时为空
        /// </summary>
        public static string Version_UpdateUrl { get; set; }
        /// <summary>
        /// 　是否强制更新
        /// </summary>
        public static bool Version_ForceUpdate { get; set; } = false;
        #endregion

        #region 接口URL地址+IP端口
        /////////////////　接口URL地址+IP端口Start
        /// <summary>
        /// 　账号登录接口
        /// </summary>
        public const string ACCOUNT_LOGIN_INTERFACE = "userlogin";
        /// <summary>
        /// 　账号授权接口
        /// </summary>
        public const string ACCOUNT_AUTHORIZE_INTERFACE = "authorize";
        /// <summary>
        /// 　删除账号授权接口
        /// </summary>
        public const string ACCOUNT_DELETEAUTHORIZE_INTERFACE = "deleteauthorize";
        /// <summary>
        /// 　启用多账号接口时间记录
        /// </summary>
        public static DateTime Account_InsertActionTime = DateTime.MaxValue;
        /// <summary>
        /// 　保存本地数据中
        /// </summary>
        public static DateTime Save_Local_ActionTime = DateTime.MinValue;
        /// <summary>
        /// 　企信通工具服务端URL
        /// </summary>
        public static string Version_ServiceUrl = System.Configuration.ConfigurationManager.AppSettings["Version_ServiceUrl"] ?? "ver.example/ver8.0";

        /// <summary>The appSettings key HostServiceCenter (App.config: the server stand-in); empty: the hosts below.</summary>
        static readonly string HostServiceCenterSetting = System.Configuration.ConfigurationManager.AppSettings["HostServiceCenter"];

        /// <summary>
        /// 　内部服务域名，代替frp域名;合并备用
        /// </summary>
        private static string _internalServerHost = System.Configuration.ConfigurationManager.AppSettings["SWT_INTERNAL_SERVER_HOST"];
        /// <summary>
        /// 　内部服务域名，代替frp域名;合并备用
        /// </summary>
        public static string SWT_INTERNAL_SERVER_HOST
        {
            // Starts as the SWT_INTERNAL_SERVER_HOST appSettings value read at type
            // initialization, which is null when that key is missing.
            get
            {
                return _internalServerHost;
            }
            // Assigning replaces the configured value for the rest of the process. Nothing here
            // checks the new value, so null or empty is stored as given.
            set
            {
                _internalServerHost = value;
            }
        }

        /// <summary>
        /// 　GetServiceInfo()调用UrlDefaultIp()方法获取域名服务IP地址
        /// </summary>
        public const string SWT_INTERNAL_INTERFACE = "LM/loginM.aspx?act=ref";

        /// <summary>
        /// These hosts start as empty strings rather than null and keep that value until run-time
        /// code assigns them.
        /// </summary>
        public static string SWT_DOWNLOAD_PATH = "";
        public static string SWT_WXVERIFY_SERVER_HOST = "";
        public static string SWT_WKB_SERVER_HOST = "";
        /// <summary>
        /// The ?? fallback applies only when the key is absent. A key present with an empty value
        /// also yields an empty string, so callers see both cases the same way.
        /// </summary>
        public static string SWT_WXBIZ_SERVER_HOSTMoni = System.Configuration.ConfigurationManager.AppSettings["SWT_WXBIZ_SERVER_HOSTMoni"] ?? "";
        public static string SWT_BDTT_SERVER_HOST = "";
        public static string SWT_LKB_SERVER_HOST = "";
        public static string SWT_BDMA_SERVER_HOST = "";
        public static string SWT_FEEDBACK_SERVER_HOST = "";
        public static string SWT_OLDWXVERIFY_SERVER_HOST = "";
        public static string SWT_SENDSMS_HOST = System.Configuration.ConfigurationManager.AppSettings["SWT_SENDSMS_HOST"] ?? "";

        /// <summary>
        /// 　客户端机器人
        /// </summary>
        public static string HostServiceCenter
        {
            // Resolution order: a non-empty HostServiceCenter appSetting wins; otherwise IsDebug
            // picks between the two fixed hosts. The setting is cached at type initialization, so
            // while running only IsDebug can change the result.
            get
            {
                if (!string.IsNullOrEmpty(HostServiceCenterSetting))
                {
                    return HostServiceCenterSetting;
                }
                if (IsDebug)
                {
                    return "distest.example";
                }
                else
                {
                    return "hostcenter.example";
                }
            }
        }

        /// <summary>
        /// 　情报经济系统服务端URL
        /// </summary>
        public static string SWT_LOG_SYSTEMSERVER
        {
            // Fixed addresses that ignore IsDebug and have no setter, unlike HostServiceCenter and
            // SWT_WXBIZ_SERVER_HOST.
            get
            {
                return "http://bdata.example";
            }
        }

        /// <summary>
        /// 　商情
        /// </summary>
        public static string SWT_QQKF_SYSTEMSERVER
        {
            get
            {
                return "http://crm.example/QQKFV3WInterface";
            }
        }

        /// <summary>
        /// 　商情
        /// </summary>
        public static string SWT_DATA_STATISTIC
        {
            get
            {
                return "http://statistic.example";
            }
        }

        /// <summary>
        /// 　微信
        /// </summary>
        public static string SWT_WXBIZ_SERVER_HOST
        {
            // Computed on each read from IsDebug. It is independent of the
            // SWT_WXBIZ_SERVER_HOSTMoni field, which comes from appSettings.
            get
            {
                if (IsDebug)
                    return "cgi.example/api";
                return "talk.example/CS/WeiChat/api";
            }
        }

        /// <summary>
        /// 企信通客服端上传认证错误日志
        /// </summary>
        static readonly string ArchivesServerHostSetting = System.Configuration.ConfigurationManager.AppSettings["SWT_ARCHIVES_SERVER_HOST"];
        public static string SWT_ARCHIVES_SERVER_HOST
        {
            get
            {
                // Unlike HostServiceCenter, this uses ?? instead of an empty test. A missing key
                // falls back to the built-in address, but a key present with an empty value
                // returns an empty string.
                return ArchivesServerHostSetting ?? "https://archive2.example";
            }
        }

        /// <summary>
        /// 　客服云域名首次请求返回域名存储对象
        /// </summary>
        public static RobotServerDomainIndexer SWT_LRROBOT_HOST { get; set; } = new RobotServerDomainIndexer();

        public static string SWT_NEWFILESERVER_HOST = "";
        // Hosts of the promotion channels' own chat servers (Baidu TG, 知道, Sogou, QQ 广告, 360, ShenMa), as the message item links to them; appSettings key of the same name, "" by default.
        public static string SWT_BDTG_SERVER_HOST = System.Configuration.ConfigurationManager.AppSettings["SWT_BDTG_SERVER_HOST"] ?? "";
        public static string SWT_ZD_SERVER_HOST = System.Configuration.ConfigurationManager.AppSettings["SWT_ZD_SERVER_HOST"] ?? "";
        public static string SWT_SOUGOU_SERVER_HOST = System.Configuration.ConfigurationManager.AppSettings["SWT_SOUGOU_SERVER_HOST"] ?? "";
        /// <summary>
        /// SWT_QQG_SERVER_HOST, SWT_XiaoHS_HOST and SWT_XYXK_HOST are not read from appSettings.
        /// They start empty and change only by assignment at run time.
        /// </summary>
        public static string SWT_QQG_SERVER_HOST = "";
        public static string SWT_360TG_SERVER_HOST = System.Configuration.ConfigurationManager.AppSettings["SWT_360TG_SERVER_HOST"] ?? "";
        public static string SWT_SHENMA_SERVER_HOST = System.Configuration.ConfigurationManager.AppSettings["SWT_SHENMA_SERVER_HOST"] ?? "";
        public static string SWT_XiaoHS_HOST = "";
        public static string SWT_XYXK_HOST = "";

        /// <summary>
        /// 　抖音
        /// </summary>
        public static string SWT_DOUYINKF_HOST
        {
            // In debug mode this points at a local service on port 6001; otherwise it points at
            // the fixed production host. It is evaluated on each read.
            get
            {
                if (IsDebug)
                {
                    return "http://localhost:6001";
                }
                else
                {
                    return "https://kehu.example";
                }
            }
        }

        /// <summary>
        /// 　快手
        /// </summary>
        public static string SWT_KuaiShou_HOST
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// 　巨量
        /// </summary>
        public static string SWT_JuLiang_HOST
        {
            get
            {
                return "";
            }
        }

        public static string SWT_TXTGGG_HOST
        {
            get
            {
                return "";
            }
        }

        // The Tencent-ad (TXTGGG) endpoints of DaoTencentAdvert: the first four are paths put after SWT_TXTGGG_HOST,
        // the last three format strings taking (host, siteId, userId, version, sn).
        public const string SWT_TXTGGG_BAIDUAIROBOT_RECEIVEBAIDUAISDK = "/txtggg/baiduairobot/receivebaiduaisdk";
        public const string SWT_TXTGGG_MESSAGE = "/txtggg/message";
        public const string SWT_TXTGGG_ENDCHAT = "/txtggg/endchat";
        public const string SWT_TXTGGG_CHATMARK = "/txtggg/chatmark";
        /// <summary>
        /// These are used with string.Format and five arguments: host, siteId, userId, version and
        /// key. For example, "h", "s1", "u2", "3", "k" gives
        /// "h/txtggg/chattransfertorobot?siteid=s1&amp;kfid=u2&amp;ver=3&amp;key=k". Fewer than
        /// five arguments makes string.Format throw FormatException. Values are inserted verbatim,
        /// so a value containing &amp; or = must be encoded before formatting.
        /// </summary>
        public const string SWT_TXTGGG_CHATTRANSFERTOROBOT = "{0}/txtggg/chattransfertorobot?siteid={1}&kfid={2}&ver={3}&key={4}";
        public const string SWT_TXTGGG_CHATTRANSFERTOCS = "{0}/txtggg/chattransfertocs?siteid={1}&kfid={2}&ver={3}&key={4}";
        public const string SWT_TXTGGG_CHATSTOPROBOTAUTOMSG = "{0}/txtggg/chatstoprobotautomsg?siteid={1}&kfid={2}&ver={3}&key={4}";

        public static string SWT_BilibiliTG_KF_HOST
        {
            get
            {
                if (IsDebug)
                {
                    return "";
                }
                else
                {
                    return "";
                }
            }
        }

        public static string SWT_BilibiliTG_bilibili_HOST
        {
            get
            {
                if (IsDebug)
                {
                    return "";
                }
                else
                {
                    return "";
                }
            }
        }

        public static string SWT_SecurityProtection_HOST
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// 　最新消息数量
        /// </summary>
        public static int TrackTotalCount { get; set; } = 0;
        /// <summary>
        /// 　最新消息数据
        /// </summary>
        public static List<string> ListVisitorTotal { get; set; } = new List<string>();
        /////////////////　接口URL地址+IP端口End
        #endregion

        public static bool IsLoadCustomTheme = false;
        /// <summary>
        /// Starts empty; whatever is assigned stays in memory for the life of the process.
        /// </summary>
        public static string LoginAccountDynamicPwd = "";
        public static bool IsSavePwd = false;
        public static bool IsAutoLogin = false;

        /// <summary>
        /// 　LoadProgressForm.LoadUpdateFileInfo()
        /// </summary>
        public static bool IsCancelLogin { get; set; } = false;

        #region 提示音相关路径Start
        /// <summary>
        /// 本地数据目录
        /// Setting.Instance()
        /// </summary>
        public static string LocalDataPath
        {
            get
            {
                // Built on each call from the current user's Personal (Documents) folder.
                // Directory.CreateDirectory also creates missing parent folders. File-system
                // exceptions, such as denied access, are not caught here and reach the caller.
                string fileName = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "\\Ralbeza\\LR_V3_Data");
                if (!Directory.Exists(fileName))
                {
                    Directory.CreateDirectory(fileName);
                }
                return fileName;
            }
        }

        /// <summary>
        /// 自定义表情图片存储路径
        /// ChatRecordRichControl.SelectCustomImage()
        /// </summary>
        public static string CustomExpressionImagePath
        {
            // Reading this also runs LocalDataPath, so both the data root and the Image\Custom
            // folder under it are created if missing.
            get
            {
                string fileName = string.Format(LocalDataPath + "\\Image\\Custom", new object[0]);
                if (!Directory.Exists(fileName))
                {
                    Directory.CreateDirectory(fileName);
                }
                return fileName;
            }
        }

        /// <summary>
        /// 企信通客户端下载或保存的大图保存于本地的路径
        /// </summary>
        public static string DownLoadBigImagePath(string siteId)
        {
            // Returns a directory, not a file. For siteId "1001", the folder
            // Image\UserChatHis\1001.add under LocalDataPath is created if missing and its path
            // returned. A null siteId concatenates as an empty string, giving a folder named just
            // ".add".
            string imgPath = LocalDataPath + "\\Image\\UserChatHis\\" + siteId + ".add";

            if (!Directory.Exists(imgPath))
            {
                Directory.CreateDirectory(imgPath);
            }
            return imgPath;
        }

        /// <summary>
        /// 获取指定坐席的QRCode存储文件夹路径
        /// ChatWindow.SelectQRCodeImage()
        /// </summary>
        public static string GetGeRenQrcodePath(string siteId, string userid, string ext)
        {
            // Only composes a path from its parts and touches no disk; unlike the other helpers,
            // it creates no folder. ext is appended as given, so ".png" makes the name end in the
            // userid followed by .png.
            return LocalDataPath + siteId + "\\GeRenQrcode\\" + userid + ext;
        }

        /// <summary>
        /// 　企信通客户端下载或保存的文件(如：图片、录音、视频等文件)保存于本地的路径
        /// </summary>
        public static string DownLoadFilePath
        {
            get
            {
                // Like LocalDataPath, this creates the File folder when missing and checks the
                // disk again on every read.
                string fileName = string.Concat(LocalDataPath, "\\File");
                if (!Directory.Exists(fileName))
                {
                    Directory.CreateDirectory(fileName);
                }
                return fileName;
            }
        }

        /// <summary>
        /// 动作数据
        /// </summary>
        public static string ActionDataFilePath
        {
            get
            {
                // Same pattern for the Action folder: the data root and Action under it are
                // created on demand each time this is read.
                string fileName = string.Concat(LocalDataPath, "\\Action");
                if (!Directory.Exists(fileName))
                {
                    Directory.CreateDirectory(fileName);
                }
                return fileName;
            }
        }

        /// <summary>
        /// 获取机器人话术缓存路径
        /// </summary>
        public static string GetChatRobitHuaShuCachePath(string siteid)
        {
            string filePath = "";
            // Any exception, including one from LocalDataPath itself, is swallowed. If it happens
            // before the assignment, the method returns an empty string. If it happens in
            // CreateDirectory, the method still returns the path, even though the folder may not
            // exist.
            try
            {
                filePath = LocalDataPath + siteid + "\\RobitHuaShuCache";
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
            }
            catch
            {
            }
            return filePath;
        }


        /// <summary>
        /// 常用地址存储路径
        /// </summary>
        public static string GetChangYongFilePath(string siteid, string userid)
        {
            string filePath = "";
            try
            {
                // Failures are swallowed as in the script-cache helper. The result is a directory
                // whose name is the userid followed by .add, not a file.
                filePath = LocalDataPath + siteid + "\\ChangYong\\" + userid + ".add";
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
            }
            catch
            {
            }
            return filePath;
        }
        #endregion

        /// <summary>
        /// 　分隔符
        /// </summary>
        public const char SplitChar = '\u001A';
        public static bool IsOpenUpdateLocationFlag = true;

        #region 正则表达式
        public const string RegexPhone = "[0-9]{7}<a target=_blank href=http://help.example/gettelhelp.aspx#LRhiddenTel";
        /// <summary>
        /// Unanchored: a nonzero digit followed by 4 to 9 digits, so 5 to 10 digits in all. It also
        /// matches inside longer digit runs, for example the first ten digits of a twelve-digit
        /// number.
        /// </summary>
        public const string RegexQQ = "[1-9]([0-9]{4,9})";
        public const string RegexEmail = "\\w+?@\\w+?.com";
        /// <summary>
        /// Unanchored: a letter followed by one or more groups of 5 to 19 letters, digits, hyphens
        /// or underscores. The shortest match is therefore six characters, for example "a12345".
        /// </summary>
        public const string RegexWeiXin = "[a-zA-Z]([-_a-zA-Z0-9]{5,19})+";
        /// <summary>
        /// Matches one tag from &lt; to the next &gt;. Regex.Replace with an empty string therefore
        /// strips markup but keeps the text between tags.
        /// </summary>
        public const string RegexHtmlTag = "<[^>]*>";
        /// <summary>
        /// Matches a whole script element in any letter case, because each letter is spelled as a
        /// character class. The lazy body stops at the first closing tag, so two script blocks
        /// match separately instead of as one span.
        /// </summary>
        public const string RegexScriptTag = "<[sS][cC][rR][iI][pP][tT][^>]*>([\\s\\S]*?)<\\/[sS][cC][rR][iI][pP][tT]>";
        #endregion

        /// <summary>
        /// 　历史记录默认密码
        /// </summary>
        public const string DefaultHistoryPWD = "HISTORY_DB_PASSWORD_PLACEHOLDER";
        /// <summary>
        /// 　表单系统消息前缀
        /// </summary>
        public const string BiaoDanSystemMsgPrefix = "lr_form|";
        public static string HistoryDbFileName = "ChatSQL.db";
        /// <summary>
        /// Evaluated during static initialization of SystemPara. If LREncrypt.Decrypt throws, the
        /// runtime wraps the error in TypeInitializationException, and every later use of any
        /// SystemPara member fails the same way.
        /// </summary>
        public static string EncryptKey = LREncrypt.Decrypt("ENCRYPTED_KEY_PLACEHOLDER", "DECRYPT_KEY_PLACEHOLDER");
        public static string SwtChatWindowName = "";
        public static DateTime GetPoliceSafe = DateTime.MinValue;
        /// <summary>
        /// This clock and the next three start at DateTime.Now, so an elapsed-time check against
        /// them waits a full interval after the type is first used. The DateTime.MinValue clocks
        /// below make such a check pass on the first try.
        /// </summary>
        public static DateTime GetServiceLeavingMessageTime = DateTime.Now;
        public static DateTime LaseVerifyAccountTime = DateTime.Now;
        public static DateTime GetServiceVisitorArchivesTime = DateTime.Now;
        public static DateTime LastCleanFrontEndChatListTime = DateTime.Now;
        // the timer's own clocks and busy flags (CommonTask.2 reads and sets them)
        public static DateTime SystemSetting_LastGetTime = DateTime.MinValue;
        /// <summary>
        /// A plain static bool. A job sets it while running and clears it when done, so a later
        /// tick can see that a run is still in progress and not start another.
        /// </summary>
        public static bool IsSystemSettingGeting = false;
        public static DateTime LastCheckServiceVerTime = DateTime.MinValue;
        public static DateTime GetSessionChatTime = DateTime.MinValue;
        public static bool IsgetSessionChat = false;
        public static DateTime GetOperationStateCountTime = DateTime.MinValue;
        public static bool IsGetOperationStateCountIng = false;
        public static DateTime AutoOpenConverenceTime = DateTime.MinValue;
        public static bool AutoOpenConverenceIng = false;
        public static DateTime ChatCacheCheckTime = DateTime.MinValue;
        public static DateTime GetForbidByIPAddressOrUserNumber = DateTime.MinValue;
        public static string ActionInfoFileName = "";
        public static string WXVerify_AppID = "";
        public static string WXVerify_OldAppID = "YOUR_OLD_WX_APP_ID";
        public static bool IsOpenUpdateLocationUseLocationServiceData = true;
        public static string LiveHelp = "";
        public static string FaceDomainInfo = string.Empty;
        /// <summary>
        /// The server kind chosen at sign-in: its row in ServerPara.ini gives the face-image domain
        /// (CheckDataUtil.ChecKServerUrlOnlyDomain fills FaceDomainInfo from it). Empty: no row.
        /// </summary>
        public static string ServerKind = "";
        /// <summary>The index a robot script (话术) sentence list starts from (ModRobotHuaShuItem).</summary>
        public static int Swt_HuaSuo_RobotStartIndex = 0;
        /// <summary>Whether a robot script sentence may be chosen again once sent (ModRobotHuaShuItem).</summary>
        public static bool Swt_HuaSuo_RobotChangeTableListIsChoiceChongFu = false;
        /// <summary>Whether the robot also matches the other keyword scope (ModRobotHuaShuItem).</summary>
        public static bool Swt_IsUserRobotOtherKeyWordScope = false;
        /// <summary>The site ids that get the help-company customisation, tested with ToLower().Contains(siteid) (WELRIRELBusinessUtil); empty: none.</summary>
        public static string HelpCompany = "";
        public static bool IsUseKeHuOwnBaiduTranslateFunc = true;
        /// <summary>
        /// One shared instance is created at type initialization, and all code using it sees the
        /// same entries. The field is not readonly, so the whole dictionary can also be replaced.
        /// </summary>
        public static Dictionary<string, string> dicKeHuOwnBaiduTranslateData = new Dictionary<string, string>();
        /// <summary>
        /// 　图片通用样式
        /// </summary>
        public const string CommonImgStyle = "min-height: 100px; max-height: 300px;min-width: 100px; max-width: 300px;border:none;";
        /// <summary>
        /// 　托管机器人消息标记
        /// </summary>
        public const string TuoGuanRobotMsgFlag = "ACT_ROBOT_LOCAL|";
        public static bool IsOpenTuoGuanRobotSwitchedFenZhiCountFunc = true;
        /// <summary>
        /// 　图片最大字节数
        /// </summary>
        public const int MaxImageLength = 5242880;
        /// <summary>
        /// From here on are on/off switches with fixed start values. Nothing in this class reads
        /// them, and none is const or readonly, so they can be changed at run time.
        /// </summary>
        public static bool IsSaveHttpTrackerToDB = false;
        public static bool IsSaveNoticeRecordToDB = true;
        public static bool IsUseQuDaoHuaShuForTGRobot = true;
        public static bool IsOpenCheckSameHuaShuIDDataHasChanged = true;
        /// <summary>
        /// The three IsReOpenRobotAutoMsgRadomSwitch fields are independent; setting one does not
        /// affect the suffixed variants.
        /// </summary>
        public static bool IsReOpenRobotAutoMsgRadomSwitch = true;
        public static bool IsReOpenRobotAutoMsgRadomSwitch_TaoDian = true;
        public static bool IsReOpenRobotAutoMsgRadomSwitch_AlreadyTaoDian = true;
        public static bool IsOpenChangeRobotAutoMsgRadomWhenCycleDataSwitch_TaoDian = true;
        public static bool IsOpenReInChatUseNewKeyWordMatchHuaShuSwitch = true;
        public static bool IsOpenReInChatContinueSendHuaShuWhenHangUpSwitch = true;
        public static bool IsOpenRecvVisitorMsgStopHuaShuSwitch = true;
        /// <summary>
        /// In this final group of switches, only this one and IsSaveHttpTrackerToDB start as false.
        /// </summary>
        public static bool IsOpenRecvVisitorMsgStopHuaShuSwitch_ManualTuoGuan = false;
        public static bool IsOpenTuoGuanChatWhenNeedVisitorMsgSendHuaShuData = true;
    }
}
