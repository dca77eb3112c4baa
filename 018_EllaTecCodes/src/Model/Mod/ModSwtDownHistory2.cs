// ImportFromDLL (SendMessage/FindWindow/SetForegroundWindow and COPYDATASTRUCT) stands in part 004 (CymeRia, referenced).
using ImportFromDLL = CymeRia.Code.ImportFromDLL;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ChatSQL0020Upgrader;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.SwtDownHistory;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod;

public partial class ModSwtDownHistory2
{
    /// <summary>
    /// Backing field for DownInstance; it is created lazily on first read and can be replaced
    /// through the setter.
    /// </summary>
    private static ModSwtDownHistory2 instance;

    /// <summary>
    /// Runs the download off the calling thread. The constructor enables cancellation and progress
    /// reporting, and StartBackgroundDownload only launches it when it is not already busy.
    /// </summary>
    private BackgroundWorker worker;

    /// <summary>
    /// Sync item of the current job. StartDownload and StartBackgroundDownload assign it, and the
    /// CurrentFileCount setter reads it to refresh the task list.
    /// </summary>
    public ModSwtPoolSyncItem SwtItem;

    /// <summary>
    /// StartDownload resets this to 0, together with downloadCompleted set to false, before each
    /// new job.
    /// </summary>
    private int downloadStep;

    private bool downloadCompleted;

    /// <summary>
    /// StartDownload sets this to null so a new job does not reuse the previous job's
    /// function-group cache.
    /// </summary>
    public DaoSwtDownHistory2.FunctionGroupDomainCache2 CatcheFunGroupDomain = null;

    private int currentFileCount = 0;

    /// <summary>
    /// StartDownload sets this depending on which caller is starting the job; it is not cleared
    /// anywhere in this class.
    /// </summary>
    public bool CancelDown;

    /// <summary>
    /// Identifies the caller of the running job. StartDownload compares an incoming caller against
    /// it before overwriting it.
    /// </summary>
    public EnumDownHistoryType CallFormCmd = EnumDownHistoryType.LRHistoryRecordSyncLRData;

    public int ServerFileCount = 0;

    public int FirstFile = 0;

    public int CompletedLine = 0;

    public string MonthString = "";

    public string HisFilePath = "";

    public string FileMark = "";

    public int OnlineOperatorCount = 0;

    public DateTime StartTime;

    public DateTime EndTime;

    private DateTime beginningTime;

    private bool isBaiduQualityActivated;

    public DownHistoryProcessAuditCache auditCache = new DownHistoryProcessAuditCache();

    public Timer _auditLogTimer = null;

    /// <summary>
    /// Each assignment also refreshes the shared task list with the account name and task state, so
    /// a plain store has a UI-side effect.
    /// </summary>
    public int CurrentFileCount
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return currentFileCount;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            currentFileCount = value;
            RefreshTaskList(AsApplication.SwtTaskList, GetAccountName(SwtItem), GetTaskState(SwtItem));
        }
    }

    public DateTime BeginningTime
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return beginningTime;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            beginningTime = value;
        }
    }

    public bool IsBaiduQualityActivated
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return isBaiduQualityActivated;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            isBaiduQualityActivated = value;
        }
    }

    /// <summary>
    /// Handles the single timer tick. When nothing is pending in the audit cache and the worker is
    /// idle, it stops the timer and logs success. Otherwise it flushes the audit log on a new task.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AuditLogTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        try
        {
            int num = GetPendingCount(auditCache);
            // Both conditions are needed, because a zero pending count can occur while the worker
            // is still producing entries.
            if (num == 0 && !worker.IsBusy)
            {
                _auditLogTimer.Stop();
                WriteDownloadLog("下载历史记录处理：主表与检索表均处理成功");
            }
            else
            {
                new TaskFactory().StartNew(FlushAuditLog);
            }
        }
        catch (Exception ex)
        {
            // Failures are logged here and not rethrown to the timer.
            ErrorLog.AddErrorLog(ex, "启动下载历史记录单机版审计日志定时输出任务失败");
        }
    }

    /// <summary>
    /// Lazy singleton with an unguarded null check. Every static entry point in this class goes
    /// through this property.
    /// </summary>
    public static ModSwtDownHistory2 DownInstance
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            if (instance == null)
            {
                instance = new ModSwtDownHistory2();
            }
            return instance;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            instance = value;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ModSwtDownHistory2()
    {
        worker = new BackgroundWorker();
        worker.WorkerReportsProgress = true;
        worker.WorkerSupportsCancellation = true;
        worker.DoWork += Worker_DoWork;
        worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        worker.ProgressChanged += Worker_ProgressChanged;
        _auditLogTimer = new Timer();
        // 10000 ms gives 10 seconds. With AutoReset false, each Start yields at most one Elapsed
        // event.
        _auditLogTimer.Interval = 10000.0;
        _auditLogTimer.AutoReset = false;
        _auditLogTimer.Elapsed += AuditLogTimer_Elapsed;
    }

    /// <summary>
    /// Runs the steps in this order: set the cancel flag by caller, check the account database
    /// schema and upgrade it, kill the background task, reset per-job state, start the worker, then
    /// notify.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void StartDownload(EnumDownHistoryType _callForm, DateTime startTime, DateTime endTime, ModSwtPoolSyncItem swtItem)
    {
        // Example: an auto-sync request while the current job was also started by auto-sync sets
        // CancelDown. Any request from another caller sets it as well. An auto-sync request
        // arriving after a different caller's job leaves the flag unchanged.
        if (_callForm == DownInstance.CallFormCmd && _callForm == EnumDownHistoryType.LRMainAutoSyncLRData)
        {
            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "LR19BI01031：下载线程尚未停止，需要强制关闭");
            DownInstance.CancelDown = true;
        }
        else if (_callForm != EnumDownHistoryType.LRMainAutoSyncLRData)
        {
            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "LR19BI01027：下载历史记录任务线程已设置终止信号量，不需要启动新的Swt任务");
            DownInstance.CancelDown = true;
        }
        // Schema check or upgrade failures are only logged; the download still proceeds
        // afterwards.
        try
        {
            string accountFolder = CombinPath(GetAccountName(swtItem), GetAccountFolder(swtItem.SwtLoginResult));
            string sourceConnection = GetConnectionString(accountFolder, GetAccountFolder(swtItem.SwtLoginResult));
            // Compares the account's database against the ChatSQL0020.mdb file in the execution
            // folder, opened with a decrypted password.
            string targetConnection = GetConnectionString(Path.Combine(GetExecutionFolder(), "ChatSQL0020.mdb"), DecryptText("ENCRYPTED_PASSWORD_PLACEHOLDER", SystemPara.EncryptKey));
            Upgrader upgrader = new Upgrader(sourceConnection, targetConnection);
            Tuple<bool, string> tuple = upgrader.IsDataBaseHasDifference();
            bool item = tuple.Item1;
            if (item)
            {
                WriteTraceLog("历史记录数据库" + GetAccountName(swtItem) + "存在结构差异，开始升级");
                RunUpgrade(upgrader);
                // The upgrade is reported as complete only when upgrader.sumExcetion converts to
                // 0.
                bool sumExcetion = Convert.ToInt32(upgrader.sumExcetion) == 0;
                if (sumExcetion)
                {
                    WriteTraceLog("历史记录数据库" + GetAccountName(swtItem) + "升级完成");
                }
            }
        }
        catch (Exception e)
        {
            ErrorLog.AddErrorLog(e, "主窗口调用下载历史记录最终判断升级失败失败");
        }
        // The previous background task is killed before the shared fields below are reset and a
        // new worker run begins.
        ForceKillBackgroundTask(GetBackgroundTask());
        DownInstance.downloadStep = 0;
        DownInstance.downloadCompleted = false;
        DownInstance.StartTime = startTime;
        DownInstance.BeginningTime = startTime;
        DownInstance.EndTime = endTime;
        DownInstance.CallFormCmd = _callForm;
        DownInstance.SwtItem = swtItem;
        DownInstance.CatcheFunGroupDomain = null;
        DownInstance.StartBackgroundDownload(swtItem);
        NotifyDownloadStarted(GetAccountName(swtItem));
    }

    /// <summary>
    /// Cancels the local worker first. If the JSON carries both the account and period keys, it
    /// then locates the matching download window and signals it to cancel too.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void CancelDownloadJob(JObject jobj)
    {
        try
        {
            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "LR19BI01003:");
            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, jobj.ToString(Formatting.Indented));
            DownInstance.CancelWorker();
            if (jobj != null && ((IDictionary<string, JToken>)jobj).ContainsKey("公司帐套") && ((IDictionary<string, JToken>)jobj).ContainsKey("期间"))
            {
                string text = jobj["公司帐套"].ToString();
                string item = jobj["期间"].ToString();
                // Window caption is built as caption, account and period joined by " - ", e.g. "X
                // - A01 - P1".
                int windowHandle = ImportFromDLL.FindWindow(null, string.Concat(new string[] { GetWindowCaption(instance), " - ", text, " - ", item })).ToInt32();
                if (windowHandle == 0)
                {
                    try
                    {
                        // Fallback when no caption matches: the first process with this name whose
                        // main window passes IsDownloadWindow supplies the handle.
                        Process[] array = Process.GetProcessesByName("那财务软件");
                        if (array.Length != 0)
                        {
                            for (int num3 = 0; num3 < array.Length; num3++)
                            {
                                IntPtr hwnd = array[num3].MainWindowHandle;
                                bool result = IsDownloadWindow(hwnd, IntPtr.Zero);
                                if (result)
                                {
                                    windowHandle = hwnd.ToInt32();
                                    WriteTraceLog("查找品质版下载窗口：找到下载窗口");
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // No window found means only the local worker was cancelled.
                if (windowHandle != 0)
                {
                    JObject jObject = new JObject();
                    jObject.Add("公司帐套", text);
                    jObject.Add("期间", item);
                    jObject.Add("下载原因", "取消下载正在进行的历史记录");
                    JObject jObject2 = jObject;
                    // Sends compact JSON containing account, period and a cancel reason to the
                    // window found above.
                    SendTaskSignal(windowHandle.ToString(), "UI响应任务信号量", jObject2.ToString(Formatting.None));
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.AddErrorLog(ex, "取消下载历史记录任务失败");
        }
    }

    /// <summary>
    /// When the worker is idle, builds the folder chain base\account\DownHistory, creating each
    /// missing level. It then prepares the item, initialises the quality server and table, and
    /// starts the worker.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void StartBackgroundDownload(ModSwtPoolSyncItem a)
    {
        if (!worker.IsBusy)
        {
            // An empty configured history folder falls back to a HistoryRecord folder under the
            // user's Personal folder.
            if (string.IsNullOrEmpty(GetHistoryFolder(AsApplication.SystemSettingInfo)))
            {
                HisFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "HistoryRecord");
            }
            else
            {
                HisFilePath = GetHistoryFolder(AsApplication.SystemSettingInfo);
            }
            if (!Directory.Exists(HisFilePath))
            {
                Directory.CreateDirectory(HisFilePath);
            }
            // Appends the account name followed by a backslash by string concatenation.
            HisFilePath = HisFilePath + GetAccountName(a) + "\\";
            if (!Directory.Exists(HisFilePath))
            {
                Directory.CreateDirectory(HisFilePath);
            }
            HisFilePath = Path.Combine(HisFilePath, "DownHistory");
            if (!Directory.Exists(HisFilePath))
            {
                Directory.CreateDirectory(HisFilePath);
            }
            PrepareSyncItem(a);
            DaoBaiduQualityServer daoBaiduQualityServer = new DaoBaiduQualityServer();
            instance.IsBaiduQualityActivated = IsQualityActivated(daoBaiduQualityServer);
            InitBaiduQualityServer(daoBaiduQualityServer, a);
            ModSwtDownHistory2Service.InitModSwtDownHistoryTable(daoBaiduQualityServer, a);
            // The sync item is passed as the worker argument; SwtItem is assigned right after the
            // run starts.
            worker.RunWorkerAsync(a);
            SwtItem = a;
        }
        // Runs even when the worker was already busy, so a repeated call still resumes audit
        // flushing.
        if (!_auditLogTimer.Enabled)
        {
            _auditLogTimer.Start();
            WriteDownloadLog("LR19BI01041：历史记录导入本线程开始");
        }
    }

    /// <summary>
    /// Only requests cancellation; the running DoWork handler has to observe it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void CancelWorker()
    {
        worker.CancelAsync();
    }
}
