/*
 * Holds the process-wide static state that the rest of the program reads and writes, such as the
 * login user, chat and visitor lists, the seat task list, settings, screen layouts and monitor
 * list, together with the calls that bring the application up and down. Init runs its setup block
 * once, guarded by IsSystemLoad. That block raises thread-pool limits, loads configuration, saves
 * old action data, and on Windows 10 or 11 sets DPI awareness from whatever SystemSettingInfo
 * holds at that moment before listing the monitors. StartTask then records the main form and
 * starts every seat task, and Exit or Restart stop them. GetRunHistoryRecordInitData packs one
 * seat's data into the start data for a helper program.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.ScreenLayout;
using EllaTec.Codes.DingZhi.ZENNETEC;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Pool
{
    public partial class AsApplication
    {
        /// <summary>
        /// Becomes true only after Init's one-time block finishes; an exception before that leaves
        /// it false, so the next Init call runs the whole block again.
        /// </summary>
        public static bool IsSystemLoad = false;
        public static ModLoginUserInfo UserInfo = new ModLoginUserInfo();
        public static ModChatList ChatList = new ModChatList();
        public static TaskTest TaskInitData;
        public static ModVisitorArchivesList VisitorArchivesList = new ModVisitorArchivesList();
        public static ModSwtPoolSyncList SwtTaskList = new ModSwtPoolSyncList();
        public static ModSwtQuickList SwtQuickList = new ModSwtQuickList();
        public static System.Media.SoundPlayer SoundPlayer = new System.Media.SoundPlayer();
        public static ModLocalSendMsgList LocalSendMsgList = new ModLocalSendMsgList();
        public static string Menu_SystemShowRightMenuDataInfo = "";
        public static string Menu_SystemDataInfo = "";
        public static EnumContextMenuType Menu_VisotorFilterType = EnumContextMenuType.ViewAllVisitor;
        public static string CurrentMachineMacAddress = string.Empty;

        public static EllatecWatcherUtil ellatecWatcherUtil { get; set; }

        /// <summary>The main form (DaoSwtServer, CefAsyncTalk.2/.8, CommonTask.10 invoke on it; StartTask sets it); it stood in no piece.</summary>
        public static frmMain MainForm;

        public static string TalkPageSearchSessionKey = "";
        public static DateTime TalkPageSearchSessionKeyEditTime = DateTime.MinValue;
        public static EnumPageShowChatType TalkPageSearchShowType = EnumPageShowChatType.Home;

        public static Dictionary<string, string> DicOtherAppOpenInfo = new Dictionary<string, string>();

        public static ModSystemSettingInfo SystemSettingInfo = new ModSystemSettingInfo();

        public static ModSwtNoticeMsgList NoticeMsgList = new ModSwtNoticeMsgList();

        public static DateTime CalibrateClockTime { get; set; } = DateTime.Now;

        public static ModCurrentChatInfo CurrentChatInfo = new ModCurrentChatInfo();

        public static List<MonitorInfo> MonitorList = new List<MonitorInfo>();

        public static EllaTec.Codes.Tasks.AsyncHttpTrackerTaskSpace.CacheHttpTrackerList cacheHttpTrackerList;

        public static List<string> RepeateRemoveSessionId = new List<string>();

        public static Dictionary<string ,string > ShieldChatList = new Dictionary<string ,string > () ;

        public static ModSendBodyList SendBodyList = new ModSendBodyList();

        public static OSVersionUtil.EnumOSVersion OSVersion = OSVersionUtil.EnumOSVersion.Unknown;


        public static Tuple<bool, string> AccountPlatformLoginResult = null;
        public static bool isNeedForcePropModifyPWD = false;
        // read by their callers: frmMain (layout restore), ModChatItem.8 (custom notices), AppSendParaUtil.3/.8
        public static Dictionary<string, FormLayoutInfo> psScreenLayout = new Dictionary<string, FormLayoutInfo>();
        public static Newtonsoft.Json.Linq.JObject DingZhiData = new Newtonsoft.Json.Linq.JObject();
        public static string CurrentAloneLoginId = string.Empty;
        public static DateTime LastLoginTime = DateTime.MinValue;

        /// <summary>
        /// 系统初始化加载数据
        /// </summary>
        public static bool Init()
        {
            bool result = false;
            try
            {
                if (!IsSystemLoad)
                {
                     //提高线程池的最大线程数
                    ThreadPool.SetMaxThreads(1000, 1000);

                    EllaTec.Codes.Common.AppConfigClass.Load("");

                    ActionDataInfoUtil.SaveOldActionDataInfo();

                    OSVersion = OSVersionUtil.GetWindowsVersion();
                    if (OSVersion == OSVersionUtil.EnumOSVersion.Windows10 || OSVersion == OSVersionUtil.EnumOSVersion.Windows11)
                    {
                        // Fallback used when the stored setting does not parse into the enum.
                        MonitorUtil.ProcessDpiAwareness DpiValue = MonitorUtil.ProcessDpiAwareness.ProcessDPIUnaware;

                        int srtingDpiValue = SystemSettingInfo.GlobalParaSetting_DpiAwareness;
                        //通过这种方式传入要设置的枚举值


                        bool v = (Enum.TryParse(srtingDpiValue.ToString(), out MonitorUtil.ProcessDpiAwareness realValue));
                        if (v)
                        {
                            DpiValue = realValue;
                        }
                        // Awareness is set before EnumerateMonitors runs, so the monitor list is
                        // read under the chosen mode; on other OS versions MonitorList keeps its
                        // prior value.
                        MonitorUtil.SetProcessDpiAwarenessFunc(DpiValue);

                        MonitorList = MonitorUtil.EnumerateMonitors();
                    }

                    // Init returns true only on the pass that does the setup; later calls return
                    // false even though nothing failed.
                    result = true;
                    IsSystemLoad = true;
                }
                // Outside the guard, so every Init call replaces the tracker cache with a new
                // instance, but only when the block above did not throw.
                cacheHttpTrackerList = new EllaTec.Codes.Tasks.AsyncHttpTrackerTaskSpace.CacheHttpTrackerList();
            }
            catch (Exception ex)
            {
                // The exception is logged and dropped; the caller learns of it only through the
                // false result.
                ErrorLog.AddErrorLog(ex, "Application初始化出现异常");
            }

            return result;
        }

        public static void StartTask(frmMain parent)
        {
            // Set before the tasks start, so tasks that invoke on MainForm already find it
            // assigned.
            MainForm = parent;
            SwtTaskList.StartAll(parent);
        }
        /// <summary>
        /// Stops the seat tasks and clears CommonTask.IsStart; the empty catch lets
        /// Application.Exit run even if stopping fails, though IsStart then stays set.
        /// </summary>
        public static void Exit()
        {
            try
            {
 
                SwtTaskList.ExitAll();

                CommonTask.IsStart = false;


            }
            catch
            {

            }
            Application.Exit();
        }

        /// <summary>
        /// Unlike Exit, this leaves CommonTask.IsStart untouched, and if ExitAll throws, the
        /// restart is skipped and the error is dropped.
        /// </summary>
        public static void Restart()
        {
            try
            {
                SwtTaskList.ExitAll();
                Application.Restart();
            }
            catch
            {

            }
        }

        /// <summary>
        /// The start data of the history/report programs (HistoryRecord, CymeRia, IxreDor ...) for one seat, as
        /// AppSendParaUtil hands it on: the seat's site and login, its server and SN, its history database and password,
        /// its language, chat kinds, IP list, visitor colour kinds and purview.
        /// </summary>
        public static ModRunHistoryRecordInitData GetRunHistoryRecordInitData(ModSwtPoolSyncItem swtItem, EnumOtherAppName appName)
        {
            ModRunHistoryRecordInitData data = new ModRunHistoryRecordInitData();
            // The current process id fills both the main and the parent process fields.
            string processId = System.Diagnostics.Process.GetCurrentProcess().Id.ToString();
            data.exeName = (int)appName;
            data.swtMainProcessId = processId;
            data.parentProcessId = processId;
            data.IsTopMost = SystemSettingInfo.SystemParaSetting_IsTopMost;
            data.swtArchivesServerurl = SystemPara.SWT_ARCHIVES_SERVER_HOST;
            // With no seat, the data carries only the program kind, process ids, top-most flag and
            // archive server address.
            if (swtItem == null)
            {
                return data;
            }
            data.websiteid = swtItem.SiteId;
            data.loginname = swtItem.UserID;
            data.sn = swtItem.SN;
            data.serverurl = swtItem.Host;
            data.lng = swtItem.Lng;
            data.isAdmin = swtItem.IsAdmin;
            // canExport and the other history rights stay false: no purview of the seat shows them.
            data.dataPath = SystemPara.LocalDataPath + swtItem.SiteId;
            data.dbHistoryFileName = SqlLiteUtil.GetHisSqliteFullPath(swtItem.SiteId);
            data.chatCategoryList = swtItem.ChatKindList.GetList();
            data.ipList = swtItem.SwtIPList.GetList();
            // Without a login result, the history password, robot name, server kinds, purview and
            // colour kinds keep their defaults.
            if (swtItem.SwtLoginResult != null)
            {
                data.dbHistoryPWD = swtItem.SwtLoginResult.HistoryPWD;
                data.robotName = swtItem.SwtLoginResult.RobotName;
                data.ServerKinds = swtItem.SwtLoginResult.ServerKinds;
                data.Purview = swtItem.SwtLoginResult.PurviewNew;
                data.customerTypeList = new List<CustomerColorType>();
                // ColorKind0 supplies the colour indexes and ColorKind1 the URL-encoded names,
                // paired by position; a missing list counts as empty.
                List<string> kinds = swtItem.SwtLoginResult.ColorKind0 ?? new List<string>();
                List<string> names = swtItem.SwtLoginResult.ColorKind1 ?? new List<string>();
                // The index list drives the loop, so extra names are ignored; for example, kinds
                // ["1","2"] with names ["a%20b"] gives (1, "a b") and (2, "").
                for (int i = 0; i < kinds.Count; i++)
                {
                    data.customerTypeList.Add(new CustomerColorType { colorIndex = kinds[i], colorName = i < names.Count ? System.Web.HttpUtility.UrlDecode(names[i]) : "" });
                }
            }
            return data;
        }

        public static string GetOtherAppProcessName(EnumOtherAppName appName)
        {
            // The names of EnumOtherAppName are the programs' process names (SyvoNo, IxreDor, CymeRia, HistoryRecord ...).
            return appName.ToString();
        }

        /// <summary>
        /// Returns the full path of the per-user roaming-and-local config file; on a configuration
        /// error it returns the file name the exception reports, and on any other error it logs and
        /// returns an empty string.
        /// </summary>
        public static string GetUserConfigPath()
        {
            try
            {//获取用户配置文件路径
                Configuration userSetting = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                string fileName = userSetting.FilePath;
                fileName = Path.GetFullPath(fileName);
                return fileName;
            }
            catch (ConfigurationErrorsException kk)
            {
                return kk.Filename;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "初始化获取转置化路径出现异常");
                return string.Empty;
            }
        }

    }

    /// <summary>A common page of the site: its address (FIRST) and its name (SECOND), as the chat packet labels a region link with it.</summary>
    public class ModSwtVPCommonPage
    {
        public string VPCOMMONPAGE_FIRST { get; set; }
        public string VPCOMMONPAGE_SECOND { get; set; }
    }

    /// <summary>
    /// The common pages that the chat packet (ModChatItem.GetJsonForSwtBodyChat) labels a region link with.
    /// </summary>
    public partial class AsApplication
    {
        /// <summary>The common pages of the sites (empty until loaded).</summary>
        public static List<ModSwtVPCommonPage> SwtVPCommonPageList = new List<ModSwtVPCommonPage>();
    }
}
