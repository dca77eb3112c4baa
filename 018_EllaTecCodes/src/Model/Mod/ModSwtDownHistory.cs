// ImportFromDLL (SendMessage/FindWindow/SetForegroundWindow and COPYDATASTRUCT) stands in part 004 (CymeRia, referenced).
using ImportFromDLL = CymeRia.Code.ImportFromDLL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using C1.C1Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ChatSQL0020Upgrader;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Singleton that downloads one site's chat history one month per BackgroundWorker run.
    /// StartDownload fills the shared fields and calls RunDownload. The worker walks the chat,
    /// history, loginlog and count steps for that month. bck_RunWorkerCompleted reads the object[]
    /// result, whose first slot is the status, and then retries, moves to the next month or
    /// finishes. Status and progress go either to a separate progress window, found by window title
    /// or by process name, or to the hosting page's script.
    /// </summary>
    public class ModSwtDownHistory
    {
        #region 属性
        /// <summary>
        /// 实例
        /// </summary>
        private static ModSwtDownHistory mInstance;
        /// <summary>
        /// 异步下载对象
        /// </summary>
        private BackgroundWorker bck;
        /// <summary>
        /// 失败重试次数
        /// </summary>
        private int failTryTimes = 0;
        /// <summary>
        /// 错误登陆过
        /// </summary>
        private bool isHistoryPwdError;
        /// <summary>
        /// 当前下载
        /// </summary>
        public ModSwtPoolSyncItem SwtItem;
        /// <summary>
        /// 域名缓存
        /// </summary>
        public DaoSwtDownHistory.FunctionGroupDomainCache CatcheFunGroupDomain;
        /// <summary>
        /// 是否取消下载
        /// </summary>
        public bool CancelDown;
        /// <summary>
        /// 调用模式
        /// </summary>
        public EnumDownHistoryType CallFormCmd;
        /// <summary>
        /// 服务器文件数
        /// </summary>
        public int ServerFileCount;
        /// <summary>
        /// 启始文件
        /// </summary>
        public int FirstFile;
        /// <summary>
        /// 已下载行
        /// </summary>
        public int CompletedLine;
        /// <summary>
        /// 月字符串
        /// </summary>
        public string MonthString;
        /// <summary>
        /// 历史记录文件本地路径
        /// </summary>
        public string HisFilePath;
        /// <summary>
        /// 文件标记
        /// </summary>
        public string FileMark;
        /// <summary>
        /// 在线客服数
        /// </summary>
        public int OnlineOperatorCount;
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime;
        /// <summary>
        /// 当前文件数
        /// </summary>
        private int currentFileCount;
        /// <summary>
        /// The setter records a download count for SwtItem's site and user on every assignment,
        /// including the reset to 0 and each += 1 in DownloadHistory. IsDownloadAllowed reads that
        /// count back through GetMinuteDownHisCount. SwtItem must already be set before any
        /// assignment, because the setter dereferences it.
        /// </summary>
        public int CurrentFileCount
        {
            get => currentFileCount;
            set
            {
                currentFileCount = value;
                //生成分钟级别的下载记录统计
                EllaTec.Codes.Pool.AsApplication.SwtTaskList.AddMinuteDownHisCount(SwtItem.SiteId, SwtItem.UserID);
            }
        }
        /// <summary>
        /// 缓存时间
        /// </summary>
        private DateTime BeginningTime_;
        public DateTime BeginningTime
        {
            get => BeginningTime_;
            set => BeginningTime_ = value;
        }
        /// <summary>
        /// 百度质检
        /// </summary>
        private bool IsBaiduQualityActivated_;
        public bool IsBaiduQualityActivated
        {
            get { return IsBaiduQualityActivated_; }
            set { IsBaiduQualityActivated_ = value; }
        }
        /// <summary>
        /// 实例值
        /// </summary>
        public static ModSwtDownHistory DownInstance
        {
            get
            {

                // The instance is created on first read. Code here reads and writes DownInstance
                // and mInstance as the same object, so replacing it through the setter changes
                // which object every static entry point and the progress helpers use.
                return mInstance == null ? mInstance = new ModSwtDownHistory() : mInstance; ;
            }
            set { mInstance = value; }
        }
        #endregion

        #region 构造函数

        /// <summary>
        /// Cancellation and progress reporting are switched on because DownloadHistory polls
        /// CancellationPending and drives the progress bar through ReportProgress. The three
        /// handlers are attached once here, and every later RunWorkerAsync reuses them. CancelDown,
        /// StartTime and EndTime keep their type defaults, so a fresh instance starts with no
        /// cancel request and MinValue times.
        /// </summary>
        public ModSwtDownHistory()
        {
            currentFileCount = 0;
            CatcheFunGroupDomain = null;
            CallFormCmd = EnumDownHistoryType.LRHistoryRecordSyncLRData;
            ServerFileCount = 0;
            FirstFile = 0;
            CompletedLine = 0;
            MonthString = "";
            HisFilePath = "";
            FileMark = "";
            OnlineOperatorCount = 0;
            bck = new BackgroundWorker();
            bck.WorkerSupportsCancellation = true;
            bck.WorkerReportsProgress = true;
            bck.DoWork += new DoWorkEventHandler(bck_DoWork);
            bck.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bck_RunWorkerCompleted);
            bck.ProgressChanged += new ProgressChangedEventHandler(bck_ProgressChanged);
        }
        #endregion

        #region public开放类
        /// <summary>
        /// 启动下载
        /// </summary>
        /// <param name="_callForm">调用模式</param>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="swtItem">下载实体</param>
        public static void StartDownload(EnumDownHistoryType _callForm, DateTime startTime, DateTime endTime, ModSwtPoolSyncItem swtItem)
        {
            // A second auto-sync request while the singleton is already in auto mode raises
            // CancelDown, so a running loop stops with user_cancel at its next check. Every
            // non-auto request raises it too. The user_cancel branch of bck_RunWorkerCompleted
            // clears the flag and then falls through to RunDownload, so the download continues
            // with the fields written below.
            if (_callForm == DownInstance.CallFormCmd && _callForm == EnumDownHistoryType.LRMainAutoSyncLRData)
            {
                CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "自动同步已在进行，取消上一次下载");
                DownInstance.CancelDown = true;
            }

            if (_callForm != EnumDownHistoryType.LRMainAutoSyncLRData)
            {
                CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "START 历史记录同步数据");
                DownInstance.CancelDown = true;
            }

            try
            {
                //检查数据库结构是否需要升级
                string historyFile = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
                string historyConnection = SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(historyFile, swtItem.SwtLoginResult.HistoryPWD);
                string templateConnection = SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(Application.StartupPath + "\\WebData\\ChatSQL.db", LREncrypt.Decrypt("ENCRYPTED_PASSWORD_PLACEHOLDER", SystemPara.EncryptKey));

                Upgrader upgrade = new Upgrader(historyConnection, templateConnection);
                Tuple<bool, string> result = upgrade.IsDataBaseHasDifference();
                if (result.Item1)
                {
                    ErrorLog.AddLog("数据库迁移非事务升级[" + swtItem.SiteId + "]开始");
                    upgrade.DoUpgrade();
                    if (upgrade.sumExcetion.Count == 0)
                    {
                        ErrorLog.AddLog("数据库迁移非事务升级[" + swtItem.SiteId + "]成功");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "Buile历史记录时发生错误");
            }

            // Any progress bar left running by an earlier run is stopped before the shared state
            // is reset for the new request.
            ModUpdateDownProgress.DownProgressInstance.StopProgressbar();

            // All per-request state is reset here, before RunDownload reads it. StartTime is
            // advanced one month at a time by the completion handler. BeginningTime keeps the
            // original start so FinishDownload can pass the full range on. failTryTimes and
            // isHistoryPwdError are cleared so an earlier run's failures do not carry over.
            DownInstance.failTryTimes = 0;
            DownInstance.isHistoryPwdError = false;
            DownInstance.StartTime = startTime;
            DownInstance.BeginningTime = startTime;
            DownInstance.EndTime = endTime;
            DownInstance.CallFormCmd = _callForm;
            DownInstance.SwtItem = swtItem;
            DownInstance.CatcheFunGroupDomain = null;
            DownInstance.RunDownload(swtItem);

            // RunDownload returns as soon as the worker is queued, or at once if it is already
            // busy. The time recorded here is therefore the start of the request, and
            // FinishDownload records it again when the last month completes.
            DaoSwtDownHistory.SetLastHistorySyncTime(swtItem.SiteId);
        }
        /// <summary>
        /// 同步取消
        /// </summary>
        /// <param name="jobj"></param>
        public static void CancelDownloadJob(JObject jobj)
        {
            //给进度条发送取消消息
            try
            {
                CustomLog.AddDevLog(CustomLog.LogChannel.下载历史记录, "CancelDownloadJob:发送指令给进度条");
                CustomLog.AddDevLog(CustomLog.LogChannel.下载历史记录, jobj.ToString(Formatting.Indented));
                // Only requests cancellation. DownloadHistory acts on it solely where it polls
                // CancellationPending: the auto-sync wait loop and the chunked read loop. In the
                // chunked read loop the result is e.Cancel, and the completion handler then stops
                // without chaining another month.
                DownInstance.CancelWorker();
                // Without both siteid and userid the job only cancels the worker, and no message
                // reaches the progress window. The title built below uses the job's userid as its
                // third segment, whereas the other helpers use SwtLoginResult.OName.
                if (jobj != null && jobj.ContainsKey("siteid") && jobj.ContainsKey("userid"))
                {
                    string siteid = jobj.GetValue("siteid").ToString();
                    string userid = jobj.GetValue("userid").ToString();
                    // Window titles have the form "<window class>||siteid||userid". If that exact
                    // title is missing, the first EllaTecDownProgress process that has a main
                    // window is used instead.
                    int h_down_progress = (int)ImportFromDLL.FindWindow(null, mInstance.GetProgressWindowTitle() + "||" + siteid + "||" + userid);
                    if (h_down_progress == 0)
                    {
                        try
                        {
                            //按进程查找进度窗口
                            Process[] cproc = Process.GetProcessesByName("EllaTecDownProgress");
                            foreach (Process proc in cproc)
                            {
                                if (proc.MainWindowHandle != IntPtr.Zero)
                                {
                                    h_down_progress = (int)proc.MainWindowHandle;
                                    ErrorLog.AddLog("找到下载进度窗口");
                                    break;
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                    // The cancel message is sent only when a handle was found. It carries the same
                    // siteid and userid with ctype cancel_down_swt_his under the setdownhis key.
                    // Failures anywhere in this method are logged by the outer catch and never
                    // thrown to the caller.
                    if (h_down_progress != 0)
                    {
                        JObject jobjdown = new JObject();
                        jobjdown["siteid"] = siteid;
                        jobjdown["userid"] = userid;
                        jobjdown["ctype"] = "cancel_down_swt_his";
                        var jsonstr = jobjdown.ToString(Formatting.None);
                        AppSendParaUtil.SendToLRAppPara(h_down_progress.ToString(), "setdownhis", jsonstr);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "取消下载历史记录出错");
            }
        }
        #endregion

        #region private内部执行
        /// <summary>
        /// 下载文件
        /// </summary>
        private void RunDownload(ModSwtPoolSyncItem a)
        {
            // When a run is already in progress, nothing is queued and the call returns. The
            // running worker keeps its own month, and the completion handler later decides the
            // next run from whatever StartTime, EndTime and CallFormCmd hold at that moment.
            if (bck.IsBusy)
            {
                return;
            }

            //如果有自定义目录
            if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath))
            {
                HisFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\BellaZa\\LrTt\\EllaTec\\";
            }
            else
            {
                HisFilePath = AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath;
            }

            if (!Directory.Exists(HisFilePath))
            {
                Directory.CreateDirectory(HisFilePath);
            }

            HisFilePath = HisFilePath + a.SiteId + "\\ChatSQL\\";

            if (!Directory.Exists(HisFilePath))
            {
                Directory.CreateDirectory(HisFilePath);
            }

            HisFilePath = HisFilePath + "db\\";

            if (!Directory.Exists(HisFilePath))
            {
                Directory.CreateDirectory(HisFilePath);
            }

            // The visitors table fields and the quality-check tables are prepared before the
            // worker starts. The quality-activation flag read here is then passed to every
            // SaveData call of this run.
            DaoSwtDownHistory.FixTableVisitorsField(a);

            //检查百度质检升级情况
            DaoBaiduQualityServer db = new DaoBaiduQualityServer();
            mInstance.IsBaiduQualityActivated = db.IsBaiduQualityActivated;
            db.InitBaiduVisitors(a);
            db.InitBaiduQuality(a);

            // DoWork ignores the argument and reads SwtItem. Both callers have already stored the
            // same item in SwtItem, so setting it after the start does not change what the worker
            // sees.
            bck.RunWorkerAsync(a);
            SwtItem = a;
        }

        /// <summary>
        /// Safe to call when the worker is idle or when no run was ever started. It only raises
        /// CancellationPending; the running code decides when to stop.
        /// </summary>
        private void CancelWorker()
        {
            if (bck != null)
            {
                bck.CancelAsync();
            }
        }

        /// <summary>
        /// 准备下载目录，检查是否有其它进程正在使用
        /// </summary>
        private bool PrepareLockFolder(string fileMark, string siteId)
        {
            // Rebuilds the same db folder path as RunDownload and leaves it in HisFilePath. The
            // lock file written by DownloadHistory and its deletion in bck_RunWorkerCompleted both
            // rely on that value.
            try
            {
                //如果有自定义目录
                if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath))
                {
                    HisFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\BellaZa\\LrTt\\EllaTec\\";
                }
                else
                {
                    HisFilePath = AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath;
                }

                if (!Directory.Exists(HisFilePath))
                {
                    Directory.CreateDirectory(HisFilePath);
                }

                HisFilePath = HisFilePath + siteId + "\\ChatSQL\\";

                if (!Directory.Exists(HisFilePath))
                {
                    Directory.CreateDirectory(HisFilePath);
                }

                HisFilePath = HisFilePath + "db\\";

                if (!Directory.Exists(HisFilePath))
                {
                    Directory.CreateDirectory(HisFilePath);
                }

                // Lock protocol: the db folder holds the lock file of the process that is
                // downloading. An empty folder is free. Only the first entry returned by
                // Directory.GetFiles is inspected. If it is this run's own lock name, compared
                // without case, every file is deleted and the folder counts as free.
                string[] allFiles = Directory.GetFiles(HisFilePath);

                if (allFiles.Length == 0)
                    return true;

                string sqlFile = allFiles[0];

                if (string.Compare(HisFilePath + fileMark + ".lock", sqlFile, true) == 0)
                {
                    foreach (var a in allFiles)
                    {
                        File.Delete(a);//删除所有文件
                    }
                    return true;
                }

                // The lock file's first line is a process id and its second line is a process
                // name, matching what DownloadHistory writes. Example: a file holding 1234 and App
                // blocks the folder only while a running process has id 1234 and the name App. A
                // file with either line missing is treated as stale.
                string process_id = "";
                string process_name = "";
                using (var reader = File.OpenText(sqlFile))
                {
                    string line = reader.ReadLine();
                    if (line != null)
                    {
                        process_id = line;
                    }
                    line = reader.ReadLine();
                    if (line != null)
                    {
                        process_name = line;
                    }
                }

                bool bProcessIDExist = false;

                if (!string.IsNullOrEmpty(process_id) && !string.IsNullOrEmpty(process_name))
                {
                    //比较进程序号
                    var processlist = Process.GetProcesses();

                    for (int i = 0; i < processlist.Length; i++)
                    {
                        if (processlist[i].Id.ToString() == process_id && processlist[i].ProcessName == process_name)
                        {
                            bProcessIDExist = true;
                            break;
                        }
                    }
                }

                // Another live process owns the folder, so nothing is deleted and the caller gives
                // up on this run.
                if (bProcessIDExist)
                    return false;

                // A stale lock leads to deleting every file in the db folder, not only .lock
                // files, before the folder is reported free.
                foreach (var a in allFiles)
                {
                    if (File.Exists(a))
                        File.Delete(a);//删除所有文件
                }

                return true;
            }
            catch (Exception ex)
            {
                // The exception goes up to DownloadHistory, whose catch turns it into a fileinuse
                // result, and the completion handler then retries it.
                throw ex;
            }
        }

        /// <summary>
        /// 异步下载记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bck_DoWork(object sender, DoWorkEventArgs e)
        {
            // down_start is reported before any work, so the progress handler starts the progress
            // bar. The result is logged even when the run set e.Cancel.
            BackgroundWorker worker = sender as BackgroundWorker;
            worker.ReportProgress(0, "down_start");
            DownloadHistory(worker, e);
            ErrorLog.AddLogOneDay(string.Format("完成的下载结果:{0}", JsonConvert.SerializeObject(e.Result)));
        }

        /// <summary>
        /// 按步骤下载当月的聊天记录、历史、登录日志和统计
        /// </summary>
        private void DownloadHistory(BackgroundWorker worker, DoWorkEventArgs e)
        {
            // Each run handles exactly one month and leaves e.Result as object[] { status, month,
            // optional detail }. The statuses are test_fail, down_done, user_cancel, fileinuse and
            // 409-history-pwd. bck_RunWorkerCompleted uses the status to decide between a retry,
            // the next month, finishing or stopping. When e.Cancel is set, no follow-up run is
            // started.
            StreamReader reader = null;
            ErrorLog.AddLogOneDay("开始下载历史记录");
            try
            {
                try
                {
                    frmMain parentWindow = (frmMain)SwtItem.GetParentWindow();
                    if (parentWindow != null)
                    {
                        parentWindow.StartDownHisCountTimerDelegate();//更新进度条右上角状态
                    }

                    // A blocked download is reported as test_fail, and the completion handler
                    // turns that into DownloadNotAllowed. ReportProgress with no user state is
                    // ignored by bck_ProgressChanged, so only the worker's final percentage
                    // changes, with no window message.
                    if (!IsDownloadAllowed())
                    {
                        worker.ReportProgress(100);
                        e.Result = new object[] { "test_fail", DateTime.Now };
                        return;
                    }

                    ModSwtPoolSyncItem item = DownInstance.SwtItem;
                    wwHttp http = null;

                    // With both times at MinValue there is no month to compute, so the run is
                    // cancelled, and the completion handler stops without chaining.
                    if (StartTime == DateTime.MinValue && EndTime == DateTime.MinValue)
                    {
                        e.Cancel = true;
                        return;
                    }

                    //自动下载，等待到同步间隔
                    while (CallFormCmd == EnumDownHistoryType.LRMainAutoSyncLRData && StartTime == DateTime.MinValue
                        && !((DateTime.Now - EndTime).TotalMinutes > AsApplication.SystemSettingInfo.Others_AutoSync_SwtHistory_Times))
                    {
                        if (worker.CancellationPending)
                        {
                            ErrorLog.AddLogOneDay("用户取消历史记录下载");
                            e.Cancel = true;
                            return;
                        }
                        if (!AsApplication.SystemSettingInfo.SystemParaSetting_autodownhistory)
                        {
                            ErrorLog.AddLogOneDay("用户关闭历史记录自动下载");
                            e.Cancel = true;
                            return;
                        }
                        Thread.Sleep(10000);
                    }

                    if (CallFormCmd == EnumDownHistoryType.LRMainAutoSyncLRData && StartTime == DateTime.MinValue)
                    {
                        // The first auto sync starts six months back on the first day of the month
                        // at midnight. Example: running in August sets StartTime to 1 February.
                        StartTime = Convert.ToDateTime(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-01 00:00:00"));
                    }

                    CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, string.Format("当前下载模式是 {0}:开始于{1},结束于{2}", CallFormCmd.ToString(), StartTime.ToString(), EndTime.ToString()));

                    //计算出当前起止月份
                    DateTime cusTime = StartTime;
                    if (cusTime == DateTime.MinValue)
                    {
                        cusTime = EndTime;
                    }
                    cusTime = new DateTime(cusTime.Year, cusTime.Month, 1);
                    FileMark = Guid.NewGuid().ToString();

                    // The loop body always returns, so it acts as a single check. A folder held by
                    // a live process yields down_done, which the completion handler handles as it
                    // does a finished month.
                    while (!PrepareLockFolder(FileMark, item.SiteId))
                    {
                        e.Result = new object[] { "down_done", cusTime };
                        return;
                    }

                    //写入当前进程的占用标记
                    using (StreamWriter sw = File.CreateText(HisFilePath + FileMark + ".lock"))
                    {
                        int processId = Process.GetCurrentProcess().Id;
                        string processIdText = processId.ToString();
                        string processName = Process.GetCurrentProcess().ProcessName;
                        sw.WriteLine(processIdText);//进程号
                        sw.WriteLine(processName);
                        sw.Flush();
                        sw.Close();
                    }

                    // isHistoryPwdError is set when a previous run got no tick record. In that
                    // case, and when the item reports a password error, the month is closed as
                    // down_done without contacting the server.
                    if (item.HistoryPwdError || isHistoryPwdError)
                    {
                        e.Result = new object[] { "down_done", cusTime };
                        return;
                    }

                    // The counters start from zero for each month. The CurrentFileCount assignment
                    // also adds one to the per-minute download count.
                    ServerFileCount = 0;
                    CurrentFileCount = 0;
                    FirstFile = 0;
                    CompletedLine = 0;
                    MonthString = cusTime.ToString("yyyy-MM");

                    string content = null;
                    string lastRw = string.Empty;
                    lastRw = item.Host;
                    // Step order is chat_first, then chat repeated once per further chat file,
                    // then history, loginlog, count and end. A 409-skip-* Content-Type jumps
                    // straight to the following step without data.
                    string step = "chat_first";

                    while (step != "end")
                    {
                        CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, string.Format("下载步骤:{0},服务器文件数:{1},当前文件:{2},起始文件:{3},已下载行:{4},月份:{5}", step, ServerFileCount, CurrentFileCount, FirstFile, CompletedLine, MonthString));

                        if (CancelDown)
                        {
                            e.Result = new object[] { "user_cancel", cusTime };
                            return;
                        }

                        if (string.IsNullOrEmpty(lastRw))
                        {
                            lastRw = DaoSwtDownHistory.GetHistoryURL(item.SiteId.Substring(3, 8), item.SwtLoginResult.IsCdnHttp);// 正式的主域名

                            if (string.IsNullOrEmpty(lastRw) || !lastRw.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !lastRw.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                            {
                                lastRw = item.Host;
                            }
                        }

                        // One wwHttp object is created per run and reused for every step of the
                        // month, with keep-alive on.
                        if (http == null)
                        {
                            http = new wwHttp();
                            http.Timeout = 60;
                            http.PostMode = 2;
                            http.KeepAlive = true;
                        }
                        else
                        {
                            http.AddPostKey("Referer", "");
                        }

                        string url;
                        //生成加密文本
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (StreamWriter tw = new StreamWriter(ms))
                            {
                                tw.WriteLine(LREncrypt.Encrypt(item.SiteId.Substring(3, 8), SystemPara.EncryptKey));
                                tw.WriteLine(LREncrypt.Encrypt(cusTime.Ticks.ToString(), SystemPara.EncryptKey));
                                tw.WriteLine(step);

                                // The tick record is fetched again on every step, so each step
                                // sees what the previous step's Update...Tick call stored. A null
                                // record yields fileinuse and sets isHistoryPwdError. The retry
                                // that follows therefore returns down_done at the password check,
                                // and the month is closed instead of retried.
                                object[] tick = (object[])DaoSwtDownHistory.GetDowntick(cusTime, item);
                                if (tick == null)
                                {
                                    e.Result = new object[] { "fileinuse", cusTime, "获取下载位置失败" };
                                    isHistoryPwdError = true;
                                    return;
                                }

                                if (item.HistoryPwdError)
                                {
                                    e.Result = new object[] { "down_done", cusTime };
                                    return;
                                }

                                // Tick slots by step: chat sends [8], [0] and [7]; history sends
                                // [2] and [1]; loginlog sends [6] and [5]; count sends [4] and
                                // [3]. Non-chat steps pad with an empty line. For chat, [7]
                                // becomes FirstFile and [0] becomes CompletedLine, and the
                                // chatfile save uses both later.
                                if (step.StartsWith("chat"))
                                {
                                    FirstFile = CheckDataUtil.Check_Int(tick[7]);
                                    CompletedLine = CheckDataUtil.Check_Int(tick[0]);
                                    tw.WriteLine(tick[8]);
                                    tw.WriteLine(tick[0]);
                                    tw.WriteLine(tick[7]);
                                }
                                else if (step == "history")
                                {
                                    tw.WriteLine(tick[2]);
                                    tw.WriteLine(tick[1]);
                                    tw.WriteLine("");
                                }
                                else if (step == "loginlog")
                                {
                                    tw.WriteLine(tick[6]);
                                    tw.WriteLine(tick[5]);
                                    tw.WriteLine("");
                                }
                                else if (step == "count")
                                {
                                    tw.WriteLine(tick[4]);
                                    tw.WriteLine(tick[3]);
                                    tw.WriteLine("");
                                }

                                tw.WriteLine("");
                                tw.WriteLine(item.SN);
                                tw.Flush();

                                MemoryStream zipStream = new MemoryStream();
                                ZipClass.CompressStream(ms, zipStream);
                                http.AddPostZipFile("histick", zipStream);
                            }
                        }

                        // Auto sync posts to sermainhis.aspx. Every other mode posts to
                        // serhis.aspx, and the CDN query from CdnQurey is appended at the request.
                        url = lastRw + (CallFormCmd == EnumDownHistoryType.LRMainAutoSyncLRData ? "/chatproj/sermainhis.aspx?sn=" : "/chatproj/serhis.aspx?sn=");

                        // On serhis.aspx, every step after chat_first waits one second per online
                        // operator, capped at 10 seconds. Example: 4 operators wait 4 s; 25
                        // operators wait 10 s. CancelDown is checked again after the wait.
                        if (url.IndexOf("/serhis.aspx") > -1 && string.Compare("chat_first", step) != 0)
                        {
                            OnlineOperatorCount = item.SwtOperatorList.GetList().Count();
                            Thread.Sleep(1000 * (OnlineOperatorCount > 10 ? 10 : OnlineOperatorCount));

                            if (CancelDown)
                            {
                                e.Result = new object[] { "user_cancel", cusTime };
                                return;
                            }
                        }

                        CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "获取历史记录:" + url + CheckDataUtil.CdnQurey(item.SwtLoginResult.IsCdnHttp, item.SN) + "||CallCmd:" + DownInstance.CallFormCmd.ToString());

                        reader = (StreamReader)http.GetUrlStream(url + CheckDataUtil.CdnQurey(item.SwtLoginResult.IsCdnHttp, item.SN));

                        // A transport error ends the run as fileinuse with the error text. The
                        // completion handler then retries the same month until the retry limit is
                        // reached.
                        if (http.Error)
                        {
                            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "连接到下载服务器失败(" + http.ErrorMsg + ")");
                            e.Result = new object[] { "fileinuse", cusTime, http.ErrorMsg };
                            return;
                        }

                        // The Content-Type header decides what happens next. Empty gives
                        // fileinuse. 409-history-pwd leads to HistoryPasswordError. 409-skip-*
                        // values move the step on. Values ending in octet-stream carry data. Any
                        // other value leaves the loop.
                        content = http.Headers["Content-Type"];
                        if (string.IsNullOrEmpty(content))
                        {
                            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "没有添加Content-Type，返回..");
                            e.Result = new object[] { "fileinuse", cusTime, "没有Content-Type，返回.." };
                            return;
                        }

                        if (content == "409-history-pwd")
                        {
                            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "409-history-pwd");
                            e.Result = new object[] { "409-history-pwd", cusTime, "没有Content-Type，返回.." };
                            return;
                        }

                        if (content == "409-skip-chat")
                        {
                            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "409-skip-chat");
                            step = "history";
                        }
                        else if (content == "409-skip-history")
                        {
                            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "409-skip-history");
                            step = "loginlog";
                        }
                        else if (content == "409-skip-loginlog")
                        {
                            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "409-skip-loginlog");
                            step = "count";
                        }
                        else if (content == "409-skip-count")
                        {
                            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "409-skip-count");
                            step = "end";
                        }
                        else if (content.EndsWith("octet-stream"))
                        {
                            if (step.StartsWith("chat"))
                            {
                                // On chat steps, the FileIndex header becomes CurrentFileCount,
                                // and each of these assignments also counts toward the per-minute
                                // limit. The total FileCount is taken only from the chat_first
                                // response.
                                CurrentFileCount = CheckDataUtil.Check_Int(http.Headers["FileIndex"]);
                                if (step == "chat_first")
                                {
                                    ServerFileCount = CheckDataUtil.Check_Int(http.Headers["FileCount"]);
                                }
                            }

                            // The body size is ContentLength, or the FileLength header when the
                            // login uses CDN HTTP. A missing reader or a size of zero or less
                            // takes the no-data branch below.
                            long length = http.ContentLength;
                            if (item.SwtLoginResult.IsCdnHttp)
                                length = CheckDataUtil.Check_Int(http.Headers["FileLength"]);

                            if (reader != null && length > 0)
                            {
                                byte[] data;
                                long bufferSize = 1024;
                                byte[] buffer = new byte[bufferSize];
                                long readCount = 1;
                                long total = 0;
                                MemoryStream dataStream;
                                MemoryStream receivedStream = new MemoryStream();

                                // Reads at most 1024 bytes per pass and never more than remains.
                                // The percentage is integer division, and progress is reported
                                // only at multiples of 20. Example: length 2500 reads 1024, 1024
                                // and 452. Those give 40, 81 and 100 percent, so 40 and 100 are
                                // reported and 81 is not.
                                while (readCount > 0 && total < length)
                                {
                                    readCount = reader.BaseStream.Read(buffer, 0, (int)Math.Min(bufferSize, length - total));
                                    if (readCount > 0)
                                    {
                                        receivedStream.Write(buffer, 0, (int)readCount);
                                        total += readCount;
                                        int percent = Convert.ToInt32(total * 100 / length);

                                        // CancelDown ends the run as user_cancel, after which the
                                        // completion handler restarts the download. A worker
                                        // cancel instead sets e.Cancel, which stops the chain of
                                        // runs.
                                        if (CancelDown)
                                        {
                                            reader.Close();
                                            reader = null;
                                            e.Result = new object[] { "user_cancel", cusTime };
                                            return;
                                        }

                                        if (Math.IEEERemainder(percent, 20d) == 0d)
                                        {
                                            // The total shown is ServerFileCount + 3: the chat
                                            // files plus the history, loginlog and count steps,
                                            // each of which adds 1 to CurrentFileCount.
                                            worker.ReportProgress(percent, string.Format("正在下载第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, percent, MonthString));
                                        }

                                        if (worker.CancellationPending)
                                        {
                                            reader.Close();
                                            reader = null;
                                            e.Cancel = true;
                                            return;
                                        }
                                    }
                                }

                                worker.ReportProgress(100, string.Format("完成下载第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                                reader.Close();
                                reader = null;
                                data = receivedStream.ToArray();
                                receivedStream.Close();

                                if (CancelDown)
                                {
                                    e.Result = new object[] { "user_cancel", cusTime };
                                    return;
                                }

                                dataStream = null;
                                // Unless the Compress header is zip, the body is expanded with
                                // ZipClass.ExpandBytes. A zip body is kept as raw bytes, and the
                                // chatfile branch treats it as an archive on disk.
                                if (http.Headers["Compress"] != "zip")
                                {
                                    dataStream = new MemoryStream();
                                    ZipClass.ExpandBytes(data, dataStream);
                                    dataStream.Position = 0;
                                }
                                else
                                {
                                    dataStream = new MemoryStream(data);
                                }
                                data = null;

                                if (step.StartsWith("chat"))
                                {
                                    worker.ReportProgress(0, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 0, MonthString));
                                    worker.ReportProgress(0, "down_start");

                                    // For a whole chat block, the chat tick is updated first from
                                    // the LineCount and histick headers. Rows are saved only when
                                    // that update succeeds. Otherwise FailDownload raises
                                    // CancelDown, so the loop ends with user_cancel at its next
                                    // check. A saved-line count that differs from LineCount is
                                    // only written to debug output.
                                    if (content == "application/chat-octet-stream")
                                    {
                                        bool tickUpdated = DaoSwtDownHistory.UpdateChatTick(cusTime, new object[] { CheckDataUtil.Check_Int(http.Headers["LineCount"]), CheckDataUtil.Check_Long(http.Headers["histick"]) }, item);
                                        if (tickUpdated)
                                        {
                                            int savedLines = 0;
                                            DaoSwtDownHistory.SaveData(dataStream, 0, out savedLines, item, mInstance.IsBaiduQualityActivated, "chat");
                                            if (!(savedLines == CheckDataUtil.Check_Int(http.Headers["LineCount"])))
                                            {
                                                Debug.WriteLine("保存的行数与服务器行数不一致");
                                            }
                                            dataStream.Close();
                                            worker.ReportProgress(0, "down_end");
                                            worker.ReportProgress(100, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                                        }
                                        else
                                        {
                                            FailDownload();
                                        }
                                    }
                                    else if (content == "application/chatfile-octet-stream")
                                    {
                                        int savedLines = 0;
                                        if (http.Headers["Compress"] == "zip")
                                        {
                                            // The archive is written under ChatSQL with a GUID
                                            // name, one level above db, so PrepareLockFolder never
                                            // sees it. Only the first entry of the archive is
                                            // read, and the temporary file is deleted afterwards.
                                            string zipPath = string.Empty;
                                            if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath))
                                            {
                                                zipPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\BellaZa\\LrTt\\EllaTec\\" + item.SiteId + "\\ChatSQL\\" + Guid.NewGuid().ToString();
                                            }
                                            else
                                            {
                                                zipPath = AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath + string.Format("{0}\\ChatSQL\\{1}", item.SiteId, Guid.NewGuid());
                                            }

                                            using (FileStream fs = new FileStream(zipPath, FileMode.Create))
                                            {
                                                ZipClass.StreamCopy(fs, dataStream);
                                            }
                                            dataStream.Close();

                                            using (C1ZipFile zip = new C1ZipFile())
                                            {
                                                zip.Open(zipPath);
                                                if (zip.Entries.Count > 0)
                                                {
                                                    using (Stream entryStream = zip.Entries[0].OpenReader())
                                                    {
                                                        // CompletedLine is passed instead of 0 only for the
                                                        // file where the stored tick left off. Example: tick
                                                        // FirstFile 3 and CompletedLine 120 make FileIndex 3
                                                        // pass 120, while FileIndex 4 passes 0.
                                                        DaoSwtDownHistory.SaveData(entryStream, FirstFile == CurrentFileCount ? CompletedLine : 0, out savedLines, item, mInstance.IsBaiduQualityActivated, "chatzip");
                                                        worker.ReportProgress(0, "down_end");
                                                        worker.ReportProgress(100, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                                                    }
                                                }
                                            }

                                            if (File.Exists(zipPath))
                                            {
                                                File.Delete(zipPath);
                                            }
                                        }
                                        else
                                        {
                                            DaoSwtDownHistory.SaveData(dataStream, FirstFile == CurrentFileCount ? CompletedLine : 0, out savedLines, item, mInstance.IsBaiduQualityActivated, "chatfile");
                                            dataStream.Close();
                                            worker.ReportProgress(0, "down_end");
                                            worker.ReportProgress(100, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                                        }

                                        // The file index, histick and saved line count are stored
                                        // after every chatfile save. A failed update calls
                                        // FailDownload, which ends the loop through CancelDown.
                                        bool fileTickUpdated = DaoSwtDownHistory.UpdateChatFileTick(cusTime, new object[] { CurrentFileCount, CheckDataUtil.Check_Long(http.Headers["histick"]), savedLines }, item);
                                        if (!fileTickUpdated)
                                        {
                                            FailDownload();
                                        }
                                    }

                                    worker.ReportProgress(100, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 100, MonthString));

                                    // Chat files are requested until the returned FileIndex equals
                                    // FileCount. Example: with FileCount 3, index 3 moves on to
                                    // history, and index 1 or 2 requests another chat file. A
                                    // FileCount of 0 skips straight to history.
                                    if (ServerFileCount == 0 || CurrentFileCount == ServerFileCount)
                                    {
                                        step = "history";
                                    }
                                    else
                                    {
                                        step = "chat";
                                    }
                                }
                                else if (step == "history")
                                {
                                    // The history, loginlog and count steps each add one to
                                    // CurrentFileCount and save the data whatever the exact
                                    // octet-stream type. Their tick is updated only for the exact
                                    // application/history-octet-stream, loginlog or count type.
                                    CurrentFileCount += 1;
                                    worker.ReportProgress(0, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 0, MonthString));
                                    worker.ReportProgress(0, "down_start");
                                    DaoSwtDownHistory.UpdateHistory(dataStream, item);
                                    if (content == "application/history-octet-stream")
                                    {
                                        DaoSwtDownHistory.UpdateHistoryTick(cusTime, new object[] { CheckDataUtil.Check_Int(http.Headers["LineCount"]), CheckDataUtil.Check_Long(http.Headers["histick"]) }, item);
                                    }
                                    step = "loginlog";
                                    worker.ReportProgress(0, "down_end");
                                    worker.ReportProgress(0, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                                }
                                else if (step == "loginlog")
                                {
                                    CurrentFileCount += 1;
                                    worker.ReportProgress(0, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 0, MonthString));
                                    worker.ReportProgress(0, "down_start");
                                    DaoSwtDownHistory.SaveLoginLog(dataStream, item);
                                    if (content == "application/loginlog-octet-stream")
                                    {
                                        DaoSwtDownHistory.UpdateLoginTick(cusTime, new object[] { CheckDataUtil.Check_Int(http.Headers["LineCount"]), CheckDataUtil.Check_Long(http.Headers["histick"]) }, item);
                                    }
                                    step = "count";
                                    worker.ReportProgress(0, "down_end");
                                    worker.ReportProgress(0, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                                }
                                else if (step == "count")
                                {
                                    CurrentFileCount += 1;
                                    worker.ReportProgress(0, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 0, MonthString));
                                    worker.ReportProgress(0, "down_start");
                                    DaoSwtDownHistory.SaveCount(dataStream, item);
                                    if (content == "application/count-octet-stream")
                                    {
                                        DaoSwtDownHistory.UpdateCountTick(cusTime, new object[] { CheckDataUtil.Check_Int(http.Headers["LineCount"]), CheckDataUtil.Check_Long(http.Headers["histick"]) }, item);
                                    }
                                    step = "end";
                                    worker.ReportProgress(0, "down_end");
                                    worker.ReportProgress(0, string.Format("正在保存第{1}/{0}个文件 {2}% [{3}月]", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                                }
                            }
                            else
                            {
                                e.Result = new object[] { "fileinuse", cusTime, "没有下载到数据" };
                                break;
                            }
                        }
                        else
                        {
                            // An unrecognised Content-Type ends the loop. The month is then
                            // reported as down_done with that value in the third slot.
                            // bck_RunWorkerCompleted checks the third slot for can_up_stop_date.
                            break;
                        }
                    }

                    ErrorLog.AddLogOneDay(string.Format("下载完成:{0}", content));
                    worker.ReportProgress(100);
                    e.Result = new object[] { "down_done", cusTime, content };
                }
                catch (Exception ex)
                {
                    // Any exception becomes fileinuse. The second slot holds the current time
                    // instead of the month, and the completion handler retries the run.
                    e.Result = new object[] { "fileinuse", DateTime.Now, ex.Message };
                }
            }
            finally
            {
                // Always reports down_end, so the progress bar stops on every exit path, and
                // closes a reader left open by an early return.
                worker.ReportProgress(0, "down_end");
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }
        }

        /// <summary>
        /// 异步完返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bck_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ErrorLog.AddLogOneDay("历史记录下载线程结束");

            // The lock file is removed before the result is examined, so the next chained run
            // finds the db folder free. HisFilePath still points at the db folder set by
            // PrepareLockFolder.
            if (!string.IsNullOrEmpty(FileMark))
            {
                if (File.Exists(HisFilePath + FileMark + ".lock"))
                    File.Delete(HisFilePath + FileMark + ".lock");
                FileMark = "";
            }

            try
            {
                // e.Result must not be read for a cancelled run, because BackgroundWorker throws
                // on that access. A cancelled run therefore returns here, and no further month is
                // started.
                if (e.Cancelled)
                {
                    return;
                }

                // DownloadHistory catches its own exceptions, so an error reaches here only from
                // bck_DoWork itself. Setting failTryTimes to 20 records the failure as final, and
                // no further run is started.
                if (e.Error != null)
                {
                    failTryTimes = 20;
                    DownInstance.CancelWorker();
                    ErrorLog.AddLog("历史记录:下载历史记录出错->" + e.Error.ToString());
                    return;
                }
                object[] obj = (object[])e.Result;

                // can_up_stop_date arrives as the Content-Type stored in slot 2 at the end of
                // DownloadHistory. Non-auto modes report it through DownloadNotAllowed, and
                // dispatch on the status then continues.
                if (obj.Length == 3 && string.Compare("can_up_stop_date", obj[2].ToString()) == 0)
                {
                    if (CallFormCmd != EnumDownHistoryType.LRMainAutoSyncLRData)
                    {
                        DownloadNotAllowed();
                    }
                }

                // Each fileinuse adds one to failTryTimes. Below 20, control falls through and the
                // same month is run again, because StartTime is unchanged. Starting from 0, the
                // 20th consecutive failure calls FailDownload, so a month is retried 19 times.
                if (obj[0].ToString() == "fileinuse")
                {
                    if (obj[1].ToString() == "stop_retry")
                    {
                        failTryTimes = 20;
                    }
                    failTryTimes++;

                    if (!(failTryTimes < 20))
                    {
                        FailDownload();
                        return;
                    }
                }
                else
                {
                    if (obj[0].ToString() == "409-history-pwd")
                    {
                        HistoryPasswordError();
                        return;
                    }
                    if (obj[0].ToString() == "test_fail")
                    {
                        DownloadNotAllowed();
                        return;
                    }
                    // After clearing the counter and CancelDown, control falls through to the
                    // restart logic below. This is how a CancelDown raised by StartDownload
                    // replaces a running download with the newly stored request.
                    if (obj[0].ToString() == "user_cancel")
                    {
                        failTryTimes = 0;
                        CancelDown = false;
                        ErrorLog.AddLog("发送了历史记录取消的指令，但是如果客户端目前使用的是历史库，那么需要从主数据库窗口重新点击才能重新下载");
                        DownInstance.CancelWorker();
                    }
                    else if (obj[0].ToString() == "down_done")
                    {
                        failTryTimes = 0;
                        // Moves to the next month while StartTime's month is before EndTime's
                        // month. Example: StartTime 1 March and EndTime 20 May run March, April
                        // and May, then call FinishDownload.
                        if (StartTime.Year < EndTime.Year || StartTime.Year == EndTime.Year && StartTime.Month < EndTime.Month)
                        {
                            //下载下一个月的文件
                            StartTime = StartTime.AddMonths(1);
                            RunDownload(SwtItem);
                            return;
                        }
                        FinishDownload();
                        return;
                    }
                }

                // Reached after a fileinuse retry, user_cancel or an unhandled status. Auto sync
                // moves EndTime to now. A manual range whose StartTime has passed EndTime's month
                // finishes and switches the singleton to auto mode with StartTime MinValue. That
                // auto mode waits for the next sync interval only when another download is
                // started.
                if (CallFormCmd == EnumDownHistoryType.LRMainAutoSyncLRData)
                {
                    EndTime = DateTime.Now;
                }
                else if (StartTime != DateTime.MinValue && EndTime != DateTime.MinValue)
                {
                    if (StartTime.Year > EndTime.Year ||
                        (StartTime.Year == EndTime.Year && StartTime.Month > EndTime.Month))
                    {
                        FinishDownload();
                        StartTime = DateTime.MinValue;
                        EndTime = DateTime.Now;
                        CallFormCmd = EnumDownHistoryType.LRMainAutoSyncLRData;
                        return;
                    }
                }
                RunDownload(SwtItem);
            }
            catch (Exception ex)
            {
                // An exception while dispatching ends the chain through FailDownload, which raises
                // CancelDown.
                ErrorLog.AddErrorLog(ex, "下载历史记录完成处理出错");
                FailDownload();
            }
            finally
            {

            }
        }

        /// <summary>
        /// 异步进行进度报表处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bck_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports with no state, such as the final 100 percent, are ignored. down_start and
            // down_end control the progress bar. Any other state is treated as a string, its text
            // is discarded, and only the percentage is pushed. A non-string state would throw at
            // the cast.
            if (e.UserState == null)
            {
                return;
            }

            if ((string)e.UserState == "down_start")
            {
                CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "down_start");
                ModUpdateDownProgress.DownProgressInstance.StartProgressbar();//启动进度条
                return;
            }

            if ((string)e.UserState == "down_end")
            {
                CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "down_end");
                ModUpdateDownProgress.DownProgressInstance.StopProgressbar();
                return;
            }

            PushDownInfo(Convert.ToInt32(e.ProgressPercentage));
        }

        /// <summary>
        /// 向进度条发送进度消息
        /// </summary>
        public void PushDownInfo(int process)
        {
            // The title is <class>||SiteId||OName. When it is not found, the first
            // EllaTecDownProgress process with a main window is used, and lookup errors are
            // ignored.
            string title = GetProgressWindowTitle() + "||" + DownInstance.SwtItem.SiteId + "||" + DownInstance.SwtItem.SwtLoginResult.OName;
            int h_down_progress = (int)ImportFromDLL.FindWindow(null, title);

            if (h_down_progress == 0)
            {
                try
                {
                    Process[] cproc = Process.GetProcessesByName("EllaTecDownProgress");
                    foreach (Process proc in cproc)
                    {
                        if (proc.MainWindowHandle != IntPtr.Zero)
                        {
                            h_down_progress = (int)proc.MainWindowHandle;
                            ErrorLog.AddLog("找到下载进度窗口");
                            break;
                        }
                    }
                }
                catch
                {
                }
            }

            if (h_down_progress != 0)
            {
                JObject jobj = new JObject();
                // The message ctype is total/current/month. Example: ServerFileCount 2 and
                // CurrentFileCount 1 give 5/1/ followed by MonthString. For one window class only,
                // the JSON is URL-encoded and passed through LrPoint.EnString. Every other class
                // receives plain JSON.
                if (GetProgressWindowTitle() == "DownFrm_Ut_v20200106_001")
                {
                    jobj.Add("Process", process);
                    jobj.Add("ctype", "进度:" + (DownInstance.ServerFileCount + 3).ToString() + "/" + DownInstance.CurrentFileCount.ToString() + "/" + DownInstance.MonthString);
                    string valUrl = HttpUtility.UrlEncode(jobj.ToString(Formatting.None));
                    string enValue = LrPoint.EnString(valUrl, Application.ProductName, EnumLrPointKey.CurrentSystemKey);
                    AppSendParaUtil.SendToLRAppPara(h_down_progress.ToString(), "setdownhisreport", enValue);
                    return;
                }

                jobj.Add("Process", process);
                jobj.Add("ctype", "进度:" + (DownInstance.ServerFileCount + 3).ToString() + "/" + DownInstance.CurrentFileCount.ToString() + "/" + DownInstance.MonthString);
                AppSendParaUtil.SendToLRAppPara(h_down_progress.ToString(), "setdownhisreport", jobj.ToString(Formatting.None));
                return;
            }

            // With no progress window, modes other than the home-page and auto modes cancel the
            // worker, which stops at its next CancellationPending check. Those two modes send
            // total and current to the page's __downHistoryProgress. The script's own try/catch
            // covers a missing function.
            if (DownInstance.CallFormCmd != EnumDownHistoryType.HomePageRefreshData && DownInstance.CallFormCmd != EnumDownHistoryType.LRMainAutoSyncLRData)
            {
                ErrorLog.AddLog("没有找到下载进度窗口，取消下载");
                DownInstance.CancelWorker();
                return;
            }

            SwtItem.ExecuteJavaScript(string.Format("try{{window.__downHistoryProgress({0},{1});}}catch(ex){{}}", DownInstance.ServerFileCount + 3, DownInstance.CurrentFileCount), "");
        }

        /// <summary>
        /// 检查当前是否允许下载
        /// </summary>
        private bool IsDownloadAllowed()
        {
            // Three site settings can block a download: forbidden time windows, a limit on active
            // chats and a per-minute download limit. Each one that is empty, or 0 or [], allows
            // the download. The method returns false only from the three explicit returns. Every
            // other path, including any exception, returns true.
            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "检查是否允许下载历史记录");
            bool isNowAllowed = false;

            try
            {
                string historyTime = SwtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.History_Time_Stop);
                string historyNum = SwtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.History_Num_Stop);
                string historyCount = SwtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.History_Count);
                if (string.IsNullOrWhiteSpace(historyTime) || historyTime == "[]")
                {
                    isNowAllowed = true;
                }
                else
                {
                    DateTime now_t = DateTime.Now;
                    // 禁止下载的时间段
                    var items = JsonConvert.DeserializeObject<List<DownHisTimeSpan>>(historyTime);
                    if (items != null && items.Count > 0)
                    {
                        foreach (var it in items)
                        {
                            try
                            {
                                int sh = int.Parse(it.sHour);
                                int sm = int.Parse(it.sMinute);
                                int eh = int.Parse(it.eHour);
                                int em = int.Parse(it.eMinute);

                                DateTime start = new DateTime(now_t.Year, now_t.Month, now_t.Day, sh, sm, now_t.Second);
                                DateTime end = new DateTime(now_t.Year, now_t.Month, now_t.Day, eh, em, now_t.Second);

                                if (start <= now_t && now_t <= end)
                                {
                                    ErrorLog.AddLog(string.Format("此次下载因为处于禁止下载时段停止 {0}-{1},{2},{3}", start, end, SwtItem.SiteId, SwtItem.UserID));
                                    return false;
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.AddErrorLog(ex, "下载时间格式错误，默认可用");
                                isNowAllowed = true;
                            }
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(historyNum) || historyNum == "0")
                {
                    isNowAllowed = true;
                }
                else
                {
                    // Counts chats for this site that are neither removed nor terminated, and
                    // blocks once the count reaches the limit. Example: limit 5 allows 4 chats and
                    // blocks at 5. A non-numeric setting parses to 0, so any count blocks.
                    var otherDowCount = AsApplication.ChatList.GetList().Where(c => c.IsRemove == false && c.AppID == SwtItem.SiteId && c.Status != EnumChatState.Terminated).ToList();
                    int hisCount = 0;
                    int.TryParse(historyNum, out hisCount);

                    if (!(otherDowCount.Count < hisCount))
                    {
                        ErrorLog.AddLog(string.Format("此次下载因为当前服务在作为主设备存在并且正在进行接待，停止 要求小于{0},现在大小{1},{2},{3}", hisCount, otherDowCount.Count, SwtItem.SiteId, SwtItem.UserID));
                        return false;
                    }

                    isNowAllowed = true;
                }

                if (string.IsNullOrWhiteSpace(historyCount) || historyCount == "0")
                {
                    isNowAllowed = true;
                }
                else
                {
                    // The count returned by GetMinuteDownHisCount, fed by the CurrentFileCount
                    // setter, is compared with the setting plus 3. Example: a setting of 10 blocks
                    // once the count reaches 13. A non-numeric setting gives a limit of 3.
                    var otherAppCount = AsApplication.SwtTaskList.GetMinuteDownHisCount(SwtItem.SiteId, SwtItem.UserID);
                    int hisCount = 0;
                    int.TryParse(historyCount, out hisCount);
                    hisCount += 3;
                    if (!(otherAppCount < hisCount))
                    {
                        ErrorLog.AddLog(string.Format("此次下载因为当前网站此分钟的下载数量超过限制 要求小于{0},现在大小{1},{2},{3}", hisCount, otherAppCount, SwtItem.SiteId, SwtItem.UserID));
                        return false;
                    }

                    isNowAllowed = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "判断下载频率出错，默认可用");
                isNowAllowed = true;
            }
            return isNowAllowed;
        }

        /// <summary>
        /// 进度窗体标题
        /// </summary>
        /// <returns></returns>
        private string GetProgressWindowTitle()
        {
            // The value is the first segment of the <class>||SiteId||user title that every
            // progress-window lookup uses. It is read from DownInstance, not from this instance.
            // The home-page mode, the plain sync mode and any unlisted mode share the default
            // class.
            string classValue = string.Empty;

            switch (DownInstance.CallFormCmd)
            {
                case EnumDownHistoryType.LRHistoryRecordSyncLRDataForSG:
                    classValue = "DownFrm_SG_v20200106_001";
                    break;
                case EnumDownHistoryType.LRHisSyncLRDataForTencentTG:
                    classValue = "DownFrm_Tencent_v20200106_001";
                    break;
                case EnumDownHistoryType.LRHisSyncLRDataForBilibiliTG:
                    classValue = "DownFrm_Bilibili_v20200106_001";
                    break;
                case EnumDownHistoryType.LRHistoryRecordSyncLRDataForTT:
                    classValue = "DownFrm_TT_v20200106_001";
                    break;
                case EnumDownHistoryType.CymeRiaSyncLRData:
                    classValue = "DownFrm_Ut_v20200106_001";
                    break;
                case EnumDownHistoryType.LRHistoryRecordSyncLRDataForNM:
                    classValue = "DownFrm_NM_v20200106_001";
                    break;
                case EnumDownHistoryType.LRHistoryRecordSyncLRDataForALiOcpc:
                    classValue = "DownFrm_ALiOcpc_v20200106_001";
                    break;
                case EnumDownHistoryType.LRHistoryRecordSyncLRDataFor360Ocpc:
                    classValue = "DownFrm_360Ocpc_v20200106_001";
                    break;
                case EnumDownHistoryType.LRHistoryRecordSyncLRDataForPeldetra:
                    classValue = "DownFrm_Peldetra_v20200106_001";
                    break;
                case EnumDownHistoryType.HomePageRefreshData:
                case EnumDownHistoryType.LRHistoryRecordSyncLRData:
                default:
                    classValue = "DownFrm_LiveRc_v20200106_001";
                    break;
            }
            return classValue;
        }

        #endregion private

        #region 下载结束处理
        /// <summary>
        /// 全部月份下载完成
        /// </summary>
        private void FinishDownload()
        {
            // The sync time is recorded again at completion, in addition to the record made when
            // the request started.
            DaoSwtDownHistory.SetLastHistorySyncTime(SwtItem.SiteId);

            if (DownInstance.CallFormCmd == EnumDownHistoryType.HomePageRefreshData)
            {
                SwtItem.ExecuteJavaScript("try{window.__devlog(document.title);}catch(ex){}", "");
            }
            else if (DownInstance.CallFormCmd == EnumDownHistoryType.CymeRiaSyncLRData)
            {
                // In this mode, finishing starts a follow-up quality-data download over the
                // original range from BeginningTime to EndTime. Its failure is only logged.
                try
                {
                    //向访客分析发送消息
                    ModSwtDownBaiduQuality.DownInstance.CallFormCmd = EnumDownBaiduQualityDataType.CymeRiaSyncLRData;
                    ModSwtDownBaiduQuality.StartDownload(EnumDownBaiduQualityDataType.CymeRiaSyncLRData, DownInstance.BeginningTime, DownInstance.EndTime, DownInstance.SwtItem);
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "QQ访客没有开启");
                }
            }
            else
            {
                // Other modes send setdownhisdone to the progress window, found by exact title or
                // by the process fallback. Nothing is sent when neither finds a window.
                int h_down_progress = (int)ImportFromDLL.FindWindow(null, GetProgressWindowTitle() + "||" + SwtItem.SiteId + "||" + SwtItem.SwtLoginResult.OName);
                if (h_down_progress == 0)
                {
                    try
                    {
                        Process[] cproc = Process.GetProcessesByName("EllaTecDownProgress");
                        foreach (Process proc in cproc)
                        {
                            if (proc.MainWindowHandle != IntPtr.Zero)
                            {
                                h_down_progress = (int)proc.MainWindowHandle;
                                ErrorLog.AddLog("找到下载进度窗口");
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (h_down_progress != 0)
                {
                    AppSendParaUtil.SendToLRAppPara(h_down_progress.ToString(), "setdownhisdone", "");
                }
            }

            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "取消所有下载记录的进度显示");
            // Only a cancel request is issued. The worker normally has already finished when this
            // runs from the completion handler.
            DownInstance.CancelWorker();
        }

        /// <summary>
        /// 下载失败
        /// </summary>
        private void FailDownload()
        {
            // Unlike the other notifiers, this one uses only the exact window title, with no
            // process-name fallback. If the window is not found, no status is sent.
            if (DownInstance.CallFormCmd == EnumDownHistoryType.HomePageRefreshData)
            {
                SwtItem.ExecuteJavaScript("try{window.__downHistoryFailed();}catch(ex){}", "");
            }
            else
            {
                int bwindowhwd = (int)ImportFromDLL.FindWindow(null, GetProgressWindowTitle() + "||" + SwtItem.SiteId + "||" + SwtItem.SwtLoginResult.OName);
                if (bwindowhwd != 0)
                {
                    JObject jobjdown = new JObject();
                    jobjdown["Process"] = "";
                    jobjdown["ctype"] = "down_his_fail";
                    var jsonstr = jobjdown.ToString(Formatting.None);
                    AppSendParaUtil.SendToLRAppPara(bwindowhwd.ToString(), "setdownhisstatus", jsonstr);
                }
            }

            // Raising CancelDown makes a running loop end with user_cancel at its next check. This
            // matters when FailDownload is called from the worker during a chat save.
            DownInstance.CancelDown = true;
            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "下载历史记录失败，停止下载");
            DownInstance.CancelWorker();
        }

        /// <summary>
        /// 历史记录密码错误
        /// </summary>
        private void HistoryPasswordError()
        {
            // The home-page script receives the site id, and the progress window receives a
            // setdownhispwd message whose ctype starts with the site id. CancelDown and a cancel
            // request then stop the current run.
            if (DownInstance.CallFormCmd == EnumDownHistoryType.HomePageRefreshData)
            {
                SwtItem.ExecuteJavaScript("try{window.__historyPwdError('" + SwtItem.SiteId + "');}catch(ex){}", "");
            }
            else
            {
                int bwindowhwd = (int)ImportFromDLL.FindWindow(null, GetProgressWindowTitle() + "||" + SwtItem.SiteId + "||" + SwtItem.SwtLoginResult.OName);
                if (bwindowhwd == 0)
                {
                    try
                    {
                        Process[] cproc = Process.GetProcessesByName("EllaTecDownProgress");
                        foreach (Process proc in cproc)
                        {
                            if (proc.MainWindowHandle != IntPtr.Zero)
                            {
                                bwindowhwd = (int)proc.MainWindowHandle;
                                ErrorLog.AddLog("找到下载进度窗口");
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (bwindowhwd != 0)
                {
                    JObject jobjdown = new JObject();
                    jobjdown["Process"] = "";
                    jobjdown["ctype"] = SwtItem.SiteId + "历史记录密码错误";
                    var jsonstr = jobjdown.ToString(Formatting.None);
                    AppSendParaUtil.SendToLRAppPara(bwindowhwd.ToString(), "setdownhispwd", jsonstr);
                }
            }

            DownInstance.CancelDown = true;
            ErrorLog.AddLog("历史记录密码错误，停止下载");
            DownInstance.CancelWorker();
        }

        /// <summary>
        /// 当前不允许下载
        /// </summary>
        private void DownloadNotAllowed()
        {
            // Used both for a test_fail result and for a can_up_stop_date reply outside auto mode.
            // It sends down_his_not_allow, or calls the page script, and then raises CancelDown
            // and requests cancellation.
            if (DownInstance.CallFormCmd == EnumDownHistoryType.HomePageRefreshData)
            {
                SwtItem.ExecuteJavaScript("try{window.__downHistoryNotAllowed();}catch(ex){}", "");
            }
            else
            {
                int bwindowhwd = (int)ImportFromDLL.FindWindow(null, GetProgressWindowTitle() + "||" + SwtItem.SiteId + "||" + SwtItem.SwtLoginResult.OName);
                if (bwindowhwd == 0)
                {
                    try
                    {
                        Process[] cproc = Process.GetProcessesByName("EllaTecDownProgress");
                        foreach (Process proc in cproc)
                        {
                            if (proc.MainWindowHandle != IntPtr.Zero)
                            {
                                bwindowhwd = (int)proc.MainWindowHandle;
                                ErrorLog.AddLog("找到下载进度窗口");
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (bwindowhwd != 0)
                {
                    JObject jobjdown = new JObject();
                    jobjdown["Process"] = "";
                    jobjdown["ctype"] = "down_his_not_allow";
                    var jsonstr = jobjdown.ToString(Formatting.None);
                    AppSendParaUtil.SendToLRAppPara(bwindowhwd.ToString(), "setdownhisstatus", jsonstr);
                }
            }

            DownInstance.CancelDown = true;
            ErrorLog.AddLog("当前不允许下载历史记录");
            DownInstance.CancelWorker();
        }
        #endregion
    }
}
