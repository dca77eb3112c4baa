// ImportFromDLL (SendMessage/FindWindow/SetForegroundWindow and COPYDATASTRUCT) stands in part 004 (CymeRia, referenced).
using ImportFromDLL = CymeRia.Code.ImportFromDLL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Http;
using EllaTec.Codes.JsonEntity.BaiduQuality;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 百度质量数据同步
    /// </summary>
    public partial class ModSwtDownBaiduQuality
    {
        /// <summary>
        /// 访问实例
        /// </summary>
        private static ModSwtDownBaiduQuality downInstance;

        /// <summary>
        /// 访问实例
        /// </summary> 
        public static ModSwtDownBaiduQuality DownInstance
        {
            // Creates the shared instance on first read and returns the same object after that;
            // StartDownload and the worker methods all reach state through this property.
            get
            {
                if (downInstance == null)
                {
                    downInstance = new ModSwtDownBaiduQuality();
                }

                return downInstance;
            }
            // Replacing the instance does not move the running worker or its handlers, which stay
            // attached to the object that created them.
            set
            {
                downInstance = value;
            }
        }

        /// <summary>
        /// 自动同步所用的后台线程
        /// </summary>
        private BackgroundWorker bkWorker;

        /// <summary>
        /// 构造
        /// </summary>
        public ModSwtDownBaiduQuality()
        {
            //初始化计时器                   
            savedDataCount = 0;        //页保存数量
            // The counters are later set from each server response in SaveBaiduQualityData and
            // shown in PushDownInfo as total/saved/month.
            currentPageCount = 0;      //当前页序号
            currentDataCount = 0;       //月数据条数
            monthDataCount = 0;        //当月数据数量
            FileMark = "";
            MonthString = "";
            HisFilePath = "";
            CallFormCmd = EnumDownBaiduQualityDataType.LRHistoryRecordSyncBaiduQualityData;
            // MinValue lets the first request in DownBaiduQualityData go out without waiting for
            // the request spacing.
            LastHttpResponseTime = DateTime.MinValue;
            // Default spacing in seconds between requests; each successful response replaces it
            // with the server's sleeptimeinterval.
            HttpSleepTimeInterval = 3;
            OnlineOperatorCount = 0;

            // One worker per instance, so only one download runs at a time; SetHisFilePath returns
            // without starting anything while it is busy.
            bkWorker = new BackgroundWorker();
            // Progress reports drive bg_ProgressChanged, which starts or stops the progress bar
            // and pushes counts to the front-end window.
            bkWorker.WorkerReportsProgress = true;
            // Cancellation support is needed for CancelWork and for the wait loop in
            // DownBaiduQualityData, which checks CancellationPending.
            bkWorker.WorkerSupportsCancellation = true;
            bkWorker.DoWork += new DoWorkEventHandler(UpdateDownBackgroundProcess);
            // The completion handler decides whether to start the next month, retry, switch to
            // automatic mode or finish.
            bkWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(UpdateDownBackgroundProcessRunWorkerCompleted);
            bkWorker.ProgressChanged += new ProgressChangedEventHandler(bg_ProgressChanged);
        }

        /// <summary>
        /// 即时收取数据
        /// </summary>
        /// <param name="_callForm">调用来源</param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="swtItem"></param>
        public static void StartDownload(EnumDownBaiduQualityDataType _callForm, DateTime startTime, DateTime endTime, ModSwtPoolSyncItem swtItem)
        {
            // A second automatic-sync call while the stored mode is already automatic is logged as
            // a repeat, and the cancel flag is raised.
            if (_callForm == DownInstance.CallFormCmd && _callForm == EnumDownBaiduQualityDataType.LRMainAutoSyncLRData)
            {
                ErrorLog.AddLogAppendClassLine("StartDownload call repeat");
                DownInstance.CancelDown = true;
            }

            // Every non-automatic caller also raises the cancel flag before its own parameters are
            // stored.
            if (_callForm != EnumDownBaiduQualityDataType.LRMainAutoSyncLRData)
            {
                ErrorLog.AddLogAppendClassLine("StartDownload call");
                DownInstance.CancelDown = true;
            }

            // The progress bar is stopped before the new range is stored; the worker's
            // "BeforeWork" report starts it again.
            ModUpdateDownBaiduQualityProgress.DownProgressInstance.StopProgressbar();

            // The fields are written even when the worker is busy; the running job has already
            // read its range, but the completion handler reads these fields when it picks the next
            // step.
            DownInstance.StartTime = startTime;
            DownInstance.EndTime = endTime;
            DownInstance.CallFormCmd = _callForm;
            DownInstance.SwtItem = swtItem;

            // SetHisFilePath prepares the folders and starts the worker only if it is idle, so a
            // call made during a run does not start a second job.
            DownInstance.SetHisFilePath(swtItem);
        }

        #region 任务处理

        /// <summary>
        /// 当前同步的坐席
        /// </summary>
        public ModSwtPoolSyncItem SwtItem;

        /// <summary>
        /// 是否取消
        /// </summary>
        public Boolean CancelDown;

        //写入文件路径并启动后台任务
        private void SetHisFilePath(ModSwtPoolSyncItem swtItem)
        {
            // A running job is left alone, and the caller's new parameters stay in the fields for
            // the completion handler.
            if (bkWorker.IsBusy)
                return;

            // With no custom data path, the base folder is the user's Personal folder plus an
            // "LRData" subfolder ending with a separator.
            if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath))
            {
                HisFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\LRData\\";
            }
            else
            {
                // The custom path is joined to SiteId with no separator added, so the setting has
                // to end with a backslash to give a separate SiteId folder.
                HisFilePath = AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath;
            }

            if (!Directory.Exists(HisFilePath))
            {
                Directory.CreateDirectory(HisFilePath);
            }

            // Final layout is base\SiteId\lrapp\, created one level at a time so every parent
            // exists before its child.
            HisFilePath = HisFilePath + swtItem.SiteId + "\\";

            if (!Directory.Exists(HisFilePath))
            {
                Directory.CreateDirectory(HisFilePath);
            }

            HisFilePath = HisFilePath + "lrapp\\";

            if (!Directory.Exists(HisFilePath))
            {
                Directory.CreateDirectory(HisFilePath);
            }

            // The sync item is passed as the worker argument, but DoWork reads the SwtItem field
            // instead, which StartDownload has already set to the same item.
            bkWorker.RunWorkerAsync(swtItem);

            SwtItem = swtItem;
        }

        //取消后台任务
        private void CancelWork()
        {
            bkWorker.CancelAsync();
        }

        //标记
        private bool WriteTesStart(string fileMark, string siteId)
        {
            // Checks a marker folder before work starts and returns true when this caller may go
            // on, or false when a marker written by another live process is present.
            string[] iFile;
            string iPocessId;
            string iPocessName;

            Boolean rs = false;

            try
            {
                // The folder is built the same way as in SetHisFilePath, base\SiteId\lrapp\, and
                // HisFilePath is overwritten with it.
                if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath))
                {
                    HisFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\LRData\\";
                }
                else
                {
                    HisFilePath = AsApplication.SystemSettingInfo.GlobalParaSetting_CustomEllaTecDataPath;
                }

                if (!Directory.Exists(HisFilePath))
                {
                    Directory.CreateDirectory(HisFilePath);
                }

                HisFilePath = HisFilePath + siteId + "\\";

                if (!Directory.Exists(HisFilePath))
                {
                    Directory.CreateDirectory(HisFilePath);
                }

                HisFilePath = HisFilePath + "lrapp\\";

                if (!Directory.Exists(HisFilePath))
                {
                    Directory.CreateDirectory(HisFilePath);
                }

                iFile = Directory.GetFiles(HisFilePath);

                // An empty folder means no marker exists, so the caller may go on.
                if (iFile.Length == 0)
                {
                    return true;
                }

                // Only the first entry that Directory.GetFiles returns is read as the marker.
                string theLastFile = iFile[0];
                int i;
                // If the marker already carries this caller's name (compared without case), it
                // belongs to this caller, so all files are removed and true is returned.
                if (String.Compare(HisFilePath + fileMark + ".txt", theLastFile, true) == 0)
                {
                    foreach (string iFile2 in iFile)
                    {
                        File.Delete(iFile2);
                    }
                    return true;
                }
                iPocessId = "";
                iPocessName = "";
                // The marker's first line is taken as a process id and the second as a process
                // name; a missing line leaves that value empty.
                using (StreamReader sr = File.OpenText(theLastFile))
                {
                    String line = sr.ReadLine();
                    if (line != null)
                    {
                        iPocessId = line;
                    }

                    line = sr.ReadLine();
                    if (line != null)
                    {
                        iPocessName = line;
                    }
                }

                rs = false;

                // Both values must be present. A marker with either one missing is treated as
                // stale.
                if (!(string.IsNullOrEmpty(iPocessId) || string.IsNullOrEmpty(iPocessName)))
                {
                    Process[] expProcess = Process.GetProcesses();
                    for (i = 0; i < expProcess.Length; i++)
                    {
                        // A running process matches only if both the id and the name agree, so a
                        // reused id under another name does not count as the owner.
                        if (expProcess[i].Id.ToString() == iPocessId && expProcess[i].ProcessName == iPocessName)
                        {
                            rs = true;
                            break;
                        }
                    }
                }

                // A live owner blocks this caller, and the marker files are kept.
                if (rs)
                {
                    return false;
                }

                // With no live owner, the marker is stale, so every file in the folder is removed
                // and the caller may go on.
                foreach (string iFile2 in iFile)
                {
                    if (File.Exists(iFile2))
                    {
                        File.Delete(iFile2);
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// 后台任务入口
        /// </summary>
        private void UpdateDownBackgroundProcess(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread. It reports "BeforeWork" to start the progress bar,
            // then does the whole download for one month.
            ErrorLog.AddLogOneDay("自动更新百度质量数据 : 后台任务启动");

            BackgroundWorker senderWork = sender as BackgroundWorker;

            // ReportProgress hands the state to bg_ProgressChanged on the synchronization context
            // that was current when RunWorkerAsync was called.
            senderWork.ReportProgress(0, "BeforeWork");

            DownBaiduQualityData(senderWork, e);
        }

        /// <summary>
        /// 下载并保存百度质量数据
        /// </summary>
        private void DownBaiduQualityData(BackgroundWorker senderWork, DoWorkEventArgs e)
        {
            // Downloads one month of data page by page, starting at the month of StartTime, and
            // stores the outcome in e.Result as {kind, month, message} for the completion handler.
            ErrorLog.AddLogOneDay("自动更新百度质量数据 : 开始执行");

            try
            {
                try
                {
                    // Starts the main form's history-count timer through its delegate before any
                    // checks run.
                    frmMain mainForm = (frmMain)SwtItem.GetParentWindow();
                    if (mainForm != null)
                    {
                        mainForm.StartDownHisCountTimerDelegate();
                    }

                    // When the session-limit, task-limit or quiet-hours settings refuse, the
                    // result "NotRun" makes the completion handler call NoMoreFast.
                    bool needDown = NeedDownBaiduQualityData();
                    if (!needDown)
                    {
                        senderWork.ReportProgress(100);
                        e.Result = new object[] { "NotRun", DateTime.Now };
                        senderWork.ReportProgress(0, "AfterWork");
                        return;
                    }

                    // Setting e.Cancel makes the completion handler see Cancelled and finish
                    // through CancelDownAll without reading the Result set here.
                    if (StartTime == DateTime.MinValue && EndTime == DateTime.MinValue)
                    {
                        e.Cancel = true;
                        e.Result = new object[] { "Complete", StartTime };
                        senderWork.ReportProgress(0, "AfterWork");
                        return;
                    }

                    // An empty or reversed range ends the run in the same way.
                    if (StartTime >= EndTime)
                    {
                        e.Cancel = true;
                        e.Result = new object[] { "Complete", StartTime };
                        senderWork.ReportProgress(0, "AfterWork");
                        return;
                    }

                    // The end is clamped to now, so a later EndTime never asks for future data.
                    if (EndTime > DateTime.Now)
                    {
                        EndTime = DateTime.Now;
                    }

                    //当是自动同步的时候，等待到达同步间隔
                    while (CallFormCmd == EnumDownBaiduQualityDataType.LRMainAutoSyncLRData && StartTime == DateTime.MinValue && !((DateTime.Now - EndTime).TotalMinutes > AsApplication.SystemSettingInfo.Others_AutoSync_SwtHistory_Times))
                    {
                        // A CancelAsync from CancelWork is seen here, within one sleep step.
                        if (senderWork.CancellationPending)
                        {
                            ErrorLog.AddLogOneDay("自动更新百度质量数据 : 上层业务主动中止");
                            e.Cancel = true;
                            senderWork.ReportProgress(0, "AfterWork");
                            return;
                        }

                        // Turning off automatic download while waiting ends the run with Cancel
                        // set.
                        if (!AsApplication.SystemSettingInfo.SystemParaSetting_autodownhistory)
                        {
                            ErrorLog.AddLogOneDay("自动更新百度质量数据 : 没有开启自动下载");
                            e.Cancel = true;
                            senderWork.ReportProgress(0, "AfterWork");
                            return;
                        }

                        Thread.Sleep(10000);
                    }

                    DateTime dt;
                    string qr;
                    long createdTicks;
                    Boolean outFirstCall;
                    string loopMark;

                    if (CallFormCmd == EnumDownBaiduQualityDataType.LRMainAutoSyncLRData && StartTime == DateTime.MinValue)
                    {
                        // Automatic mode with no start goes back six months. The date-only string
                        // round trip drops the time, giving midnight of that day.
                        StartTime = Convert.ToDateTime(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd"));
                    }

                    ErrorLog.AddLogAppendClassLine(string.Format("UpdateDownBackgroundProcess : start, callformcmd = {0}, StartTime = {1}, EndTime = {2}", CallFormCmd.ToString(), StartTime.ToString(), EndTime.ToString()));

                    dt = StartTime;

                    // Without a start, the month comes from EndTime.
                    if (dt == DateTime.MinValue)
                    {
                        dt = EndTime;
                    }

                    // The month is the first day at midnight; for example, a start on the 17th at
                    // 10:00 becomes midnight on the 1st of that month.
                    dt = new DateTime(dt.Year, dt.Month, 1);

                    // A month later than the current one ends the run with Cancel set.
                    if (dt.Year > DateTime.Now.Year || (dt.Year == DateTime.Now.Year && dt.Month > DateTime.Now.Month))
                    {
                        e.Cancel = true;
                        e.Result = new object[] { "Complete", dt, "抓取数据的时间时间超出当前本机时间,任务已中止。" };
                        senderWork.ReportProgress(0, "AfterWork");
                        return;
                    }

                    // The first of the month is compared with now minus three years, so a month
                    // whose first day is more than three years ago ends the run.
                    if (dt < DateTime.Now.AddYears(-3))
                    {
                        e.Cancel = true;
                        e.Result = new object[] { "Complete", dt, "抓取数据的时间为三年前,任务已中止。" };
                        senderWork.ReportProgress(0, "AfterWork");
                        return;
                    }

                    //获取月份字符串
                    MonthString = dt.ToString("yyyy.MM");

                    qr = null;

                    //获取截至时间
                    createdTicks = DaoBaiduQualityServer.GetLastTicksByMonth(DownInstance.SwtItem, dt);
                    outFirstCall = true;
                    loopMark = "start";
                    DownInstance.savedDataCount = 0;
                    // Pages are requested until a paramerr status, a failed request, or a response
                    // whose current count is zero.
                    while (loopMark != "200001")
                    {
                        // Requests are spaced at least HttpSleepTimeInterval seconds after the
                        // previous response; until then, the iteration is skipped.
                        if (DateTime.Now < DownInstance.LastHttpResponseTime.AddSeconds(DownInstance.HttpSleepTimeInterval))
                        {
                            continue;
                        }

                        //发送请求
                        BaiduQualityJsonData parseResult = GetBaiduQualityData(dt, createdTicks, outFirstCall);
                        // The response time is taken after the call returns, so the spacing counts
                        // from the end of each request.
                        DownInstance.LastHttpResponseTime = DateTime.Now;

                        if (parseResult != null && parseResult.status == BaiduQualityJsonData.StatusCode.ok)
                        {
                            //Update parameter：sleepTimeInterval
                            DownInstance.HttpSleepTimeInterval = parseResult.data.sleeptimeinterval;

                            // Saving moves createdTicks to the last record of the page and clears
                            // outFirstCall, so the next request asks for the following page.
                            SaveBaiduQualityData(parseResult, ref createdTicks, ref outFirstCall);
                        }
                        else if (parseResult != null && parseResult.status == BaiduQualityJsonData.StatusCode.paramerr)
                        {
                            // A parameter error from the server ends the page loop normally, and
                            // merge and feedback still run.
                            loopMark = "200001";
                        }
                        else
                        {
                            // A null response, from a failed request or parse in
                            // GetBaiduQualityData, or any other status, returns at once with
                            // "Error". This skips the merge, and the completion handler counts the
                            // failure.
                            e.Result = new object[] { "Error", dt, "组合获取轨迹信息请求失败，更新任务已中止。" };
                            loopMark = "200001";
                            return;
                        }

                        // Saved count is the month total minus the server's current count; for
                        // example, a month total of 500 with a current count of 120 gives 380.
                        DownInstance.savedDataCount = DownInstance.monthDataCount - DownInstance.currentDataCount;

                        // The tag text is the user state of this report. bg_ProgressChanged does
                        // not read it and forwards only the percentage to PushDownInfo, which
                        // sends the counts from the fields.
                        senderWork.ReportProgress(0, string.Format("<BaiduQualityDataCurrentPageCount>{0}</BaiduQualityDataCurrentPageCount><BaiduQualityDataCurrentDataCount>{1}</BaiduQualityDataCurrentDataCount><BaiduQualityDataCurrentPageId>{2}</BaiduQualityDataCurrentPageId><BaiduQualityDataMonth>{3}</BaiduQualityDataMonth>", DownInstance.currentDataCount, currentDataCount, 0, MonthString));

                        // After each page, "BeforeWork" restarts the progress bar.
                        senderWork.ReportProgress(0, "BeforeWork");

                        // A zero current count ends the loop, and the saved count is set to the
                        // full month total so the final display shows the month as done.
                        if (DownInstance.currentDataCount == 0)
                        {
                            DownInstance.savedDataCount = DownInstance.monthDataCount;

                            loopMark = "200001";
                        }
                    }

                    // Merge and feedback run once per month, after all its pages are stored.
                    DaoBaiduQualityServer.MergeVisitorToQuality(DownInstance.SwtItem);

                    DaoBaiduQualityServer.QualityReadyFeedbackToVisitors(DownInstance.SwtItem);

                    senderWork.ReportProgress(100);

                    e.Result = new object[] { "Complete", dt, qr };
                }
                catch (Exception ex)
                {
                    // Any exception becomes an "Error" result stamped with the current time, which
                    // the completion handler counts toward the 20-failure limit.
                    e.Result = new object[] { "Error", DateTime.Now, ex.Message };
                }
            }
            finally
            {
                // AfterWork is reported on every exit path, so the progress bar is stopped even
                // after an error.
                senderWork.ReportProgress(0, "AfterWork");
            }
        }

        //完成后处理，继续下一个月或结束
        private void UpdateDownBackgroundProcessRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after DoWork ends. It reads e.Result and either steps to the next month,
            // restarts the worker, switches to automatic mode or finishes through one of the end
            // methods.
            ErrorLog.AddLogOneDay("百度质量数据后台任务结束");

            // When a marker name is held, its .txt file under HisFilePath is deleted and the name
            // cleared, before the outcome is handled.
            if (!string.IsNullOrEmpty(FileMark))
            {
                if (File.Exists(HisFilePath + FileMark + ".txt"))
                {
                    File.Delete(HisFilePath + FileMark + ".txt");
                }

                FileMark = "";
            }

            try
            {
                // Cancelled must be checked first, because reading Result on a cancelled run
                // throws.
                if (e.Cancelled)
                {
                    CancelDownAll();
                    return;
                }

                // An unhandled worker exception sets the counter to the limit and cancels the
                // worker without a restart.
                if (e.Error != null)
                {
                    DownTimeOutCount = 20;
                    DownInstance.CancelWork();
                    ErrorLog.AddLog("合并百度质量数据遇到下载失败，原因是：" + e.Error.ToString());
                    return;
                }

                //下载结果
                object[] iResult = (object[])e.Result;
                // Every result built in DoWork carries a DateTime in its second element.
                DateTime currentTime = (DateTime)iResult[1];

                if (iResult[0].ToString() == "Error")
                {
                    if (iResult[1].ToString() == "TimeOutError")
                    {
                        DownTimeOutCount = 20;
                    }

                    // Each error result adds one to the counter, and the worker restarts below
                    // until it reaches 20; for example, with 19 earlier errors, the next one calls
                    // DownTimeOutErr and stops.
                    DownTimeOutCount++;
                    if (!(DownTimeOutCount < 20))
                    {
                        DownTimeOutErr();
                        return;
                    }
                }
                else
                {
                    if (iResult[0].ToString() == "PushDownInfo")
                    {
                        PushDownInfoEnd();
                        return;
                    }

                    if (iResult[0].ToString() == "NotRun")
                    {
                        NoMoreFast();
                        return;
                    }

                    // A refresh resets the failure counter and cancel flag, then goes on to the
                    // restart logic below.
                    if (iResult[0].ToString() == "Refrash")
                    {
                        DownTimeOutCount = 0;
                        CancelDown = false;
                        ErrorLog.AddLogAppendClassLine("重新开始更新百度质量数据");
                        DownInstance.CancelWork();
                    }
                    else if (iResult[0].ToString() == "Complete")
                    {
                        // A completed month resets the failure counter, so only errors in a row
                        // count toward the limit.
                        DownTimeOutCount = 0;
                        // When the start month equals the end month, the last month is done and
                        // the run finishes.
                        if (StartTime.Year == EndTime.Year && StartTime.Month == EndTime.Month)
                        {
                            CancelDownAll();
                            return;
                        }

                        // An earlier start moves one month on and starts again; for example, a
                        // range from month 3 to month 5 runs 3, then 4, then 5, and then finishes.
                        if (StartTime.Year < EndTime.Year || (StartTime.Year == EndTime.Year && StartTime.Month < EndTime.Month))
                        {
                            StartTime = StartTime.AddMonths(1);
                            SetHisFilePath(SwtItem);
                            return;
                        }

                        CancelDownAll();
                        return;
                    }
                }

                // Reached after an error below the limit or a refresh. Automatic mode moves
                // EndTime to now and restarts, and the wait loop then delays the next pass.
                if (CallFormCmd == EnumDownBaiduQualityDataType.LRMainAutoSyncLRData)
                {
                    EndTime = DateTime.Now;
                }
                else if (StartTime != DateTime.MinValue && EndTime != DateTime.MinValue)
                {
                    // A manual range whose start has passed its end is finished, and the instance
                    // switches to automatic mode with no start, so the next run uses the wait loop
                    // and the six-month look-back.
                    if (StartTime.Year > EndTime.Year || (StartTime.Year == EndTime.Year && StartTime.Month > EndTime.Month))
                    {
                        CancelDownAll();
                        StartTime = DateTime.MinValue;
                        EndTime = DateTime.Now;
                        CallFormCmd = EnumDownBaiduQualityDataType.LRMainAutoSyncLRData;
                        return;
                    }
                }

                // Restarts the worker for the same item; the worker is idle here, so
                // SetHisFilePath does start it.
                SetHisFilePath(SwtItem);
            }
            catch (Exception ex)
            {
                // Any failure while handling the outcome closes the front-end loader through
                // UnknownErrorEnd.
                ErrorLog.AddErrorLog(ex, "百度质量数据下载完成处理异常");
                UnknownErrorEnd();
            }
        }

        /// <summary>
        /// 进度更新
        /// </summary>
        void bg_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A report without a user state, such as ReportProgress(100), is ignored here.
            if (e.UserState == null)
            {
                return;
            }

            // "BeforeWork" and "AfterWork" only start or stop the progress bar and push no counts.
            if (e.UserState.ToString() == "BeforeWork")
            {
                ErrorLog.AddLogAppendClassLine("BeforeWork");
                ModUpdateDownBaiduQualityProgress.DownProgressInstance.StartProgressbar();
                return;
            }

            if (e.UserState.ToString() == "AfterWork")
            {
                ErrorLog.AddLogAppendClassLine("AfterWork");
                ModUpdateDownBaiduQualityProgress.DownProgressInstance.StopProgressbar();
                return;
            }

            //写入数据
            PushDownInfo(e.ProgressPercentage);
        }


        #endregion

        #region 方法/函数/事件

        //文件路径
        public string HisFilePath;

        //文件名
        public string FileMark;

        //HTTP登陆的状态
        public int OnlineOperatorCount;

        //下载失败计数
        private int DownTimeOutCount;

        //属性重置标记
        private bool bRestSwithItemProperty;

        //本月全部数据量
        public int monthDataCount;

        //本次下载数据量
        public int currentDataCount;

        //当前页
        public int currentPageCount;

        //保存的总数
        public int savedDataCount;

        //当月标记
        public string MonthString;

        //此次下载开始时间节点
        public DateTime StartTime;
        /// <summary>
        /// End of the requested range; in automatic mode, DownBaiduQualityData waits until the
        /// configured interval has passed since this time.
        /// </summary>
        public DateTime EndTime;

        /// <summary>
        /// Time the last page response arrived; the page loop spaces requests from it.
        /// </summary>
        public DateTime LastHttpResponseTime;
        /// <summary>
        /// Minimum seconds between page requests, replaced by the server value after each
        /// successful response.
        /// </summary>
        public int HttpSleepTimeInterval;

        /// <summary>
        /// 启动的函数类型
        /// </summary>
        public EnumDownBaiduQualityDataType CallFormCmd;

        /// <summary>
        /// 获取前台窗口标题的前缀
        /// </summary>
        /// <returns>窗口标题前缀</returns>
        private string GetFuncType()
        {
            // The prefix plus SiteId and operator name forms the window title that the end methods
            // look for; any unlisted mode uses the same prefix as the history-record mode.
            string funcType = string.Empty;
            switch (DownInstance.CallFormCmd)
            {
                case EnumDownBaiduQualityDataType.LRHistoryRecordSyncBaiduQualityData:
                    funcType = "visitorhistory";
                    break;
                case EnumDownBaiduQualityDataType.CymeRiaSyncLRData:
                    funcType = "cymeria";
                    break;
                case EnumDownBaiduQualityDataType.LRHistoryRecordSyncBaiduQualityDataForPeldetra:
                    funcType = "visitorhistoryxst";
                    break;
                case EnumDownBaiduQualityDataType.LRHistoryRecordSyncBaiduQualityDataForNM:
                    funcType = "visitorhistorynm";
                    break;
                default:
                    funcType = "visitorhistory";
                    break;
            }

            return funcType;
        }

        /// <summary>
        /// 获取百度质量数据
        /// </summary>
        /// <param name="month">数据的月份</param>
        /// <param name="createdTicks">已抓取的最后时间</param>
        /// <param name="outFirstCall">是否第一次调用</param>
        private BaiduQualityJsonData GetBaiduQualityData(DateTime month, long createdTicks = 0, bool outFirstCall = true)
        {
            // Builds one page request for the given month and resume point, sends it, and returns
            // the parsed response, or null on any failure.
            try
            {
                string appID = SwtItem.SiteId;
                string operatorCode = SwtItem.SwtLoginResult.OName;
                string appVersion = Application.ProductVersion;

                JObject iJo = new JObject();
                iJo.Add("appid", appID);
                iJo.Add("operatorcode", operatorCode);
                iJo.Add("appversion", appVersion);
                // The month is added as a DateTime value, so it is serialized as a JSON date, not
                // as the "yyyy.MM" label.
                iJo.Add("month", month);
                iJo.Add("createdticks", createdTicks);
                iJo.Add("outfirstcall", outFirstCall);

                string jsonString = iJo.ToString();

                // A new id per request appears in both the query string and the encoding key, so
                // each request is encoded with its own key.
                string requestId = System.Guid.NewGuid().ToString("N");
                string pointKey = string.Format("{0}_{1}", requestId, "lrapp");

                //生成请求内容
                string lrPoint = LrPoint.EnString(jsonString, pointKey, EnumLrPointKey.ClientSyncBaiduQualityData);

                string serverUrl = "http://lrserver.example/";
                string requestUrl = serverUrl + "api/SyncBaiduQuality?requestid=" + requestId;

                string sr = HttpUtil.SendHttpPost(requestUrl, lrPoint);

                // The response body is a GZip-compressed string that is decompressed before JSON
                // parsing.
                return JsonConvert.DeserializeObject<BaiduQualityJsonData>(GZipHelper.GZipDecompressString(sr));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "访问同步百度用的服务器失败");
                // Returning null makes the page loop end the run with an "Error" result.
                return null;
            }
        }

        /// <summary>
        /// 过滤掉已移除和已结束的会话
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        private bool IsNotXizUsed(ModChatItem chatItem)
        {
            // Counts a session only if it is not removed, belongs to this item's SiteId and has
            // not ended; NeedDownBaiduQualityData uses it to count open sessions.
            return !chatItem.IsRemove && chatItem.AppID == SwtItem.SiteId && chatItem.Status != EnumChatState.Terminated;
        }

        #endregion 方法

        #region 下载后解析json

        /// <summary>
        /// 保存返回的数据
        /// </summary>
        /// <param name="jsonData"></param>
        /// <param name="createdTicks"></param>
        /// <param name="outFirstCall"></param>
        private int SaveBaiduQualityData(BaiduQualityJsonData jsonData, ref long createdTicks, ref bool outFirstCall)
        {
            // Stores one page and updates the shared counters. On a page with records, it moves
            // createdTicks and clears outFirstCall through the ref arguments so the next request
            // continues after this page.
            try
            {
                int savedCount = 0;

                // A null or non-ok response saves nothing and leaves the counters and resume point
                // as they were.
                if (jsonData == null)
                {
                    ErrorLog.AddLogOneDay("月份数据，请求月数据头NULL");
                    return savedCount;
                }

                if (jsonData.status != BaiduQualityJsonData.StatusCode.ok)
                {
                    ErrorLog.AddLog(string.Format("月份数据获取异常,code={0}", jsonData.status));
                    return savedCount;
                }

                ErrorLog.AddLogOneDay("月份数据，请求返回信息 : " + jsonData.msg);
                ErrorLog.AddLogOneDay("月份数据 : " + jsonData.data.monthdatadate);
                ErrorLog.AddLogOneDay(string.Format("月份数据 : {0}", jsonData.data.monthdatacount));
                ErrorLog.AddLogOneDay(string.Format("当前页数 : {0}", jsonData.data.currentpagecount));
                ErrorLog.AddLogOneDay(string.Format("当前起始时间 : {0}", jsonData.data.currentfromticks));
                ErrorLog.AddLogOneDay(string.Format("当前操作类型 : {0}", jsonData.data.currentactcodetype));
                ErrorLog.AddLogOneDay(string.Format("当前数值 : {0}", jsonData.data.currentdatacount));
                ErrorLog.AddLogOneDay(string.Format("已保存数量 : {0}", DownInstance.savedDataCount));

                //Update parameter：monthDataCount
                DownInstance.monthDataCount = jsonData.data.monthdatacount;

                //Update parameter：currentDataCount
                DownInstance.currentDataCount = jsonData.data.currentdatacount;

                //Update parameter：currentPageCount
                DownInstance.currentPageCount = jsonData.data.currentpagecount;

                // The page list is enumerated to count it, so a null list would throw and be
                // caught below, returning 0.
                bool iHaveInfo = jsonData.data.currentdatainfo.Count() > 0;
                if (iHaveInfo)
                {
                    //需要清空当月数据后重新保存
                    if (jsonData.data.currentactcodetype == EllaTec.Codes.JsonEntity.BaiduQuality.Data.ClientSyncBaiduQualityDataCodeEnum.clean)
                    {
                        DaoBaiduQualityServer.DeleteBaiduQualityByMonth(DownInstance.SwtItem, Convert.ToDateTime(jsonData.data.monthdatadate));
                    }

                    //Update parameter：createdTicks
                    createdTicks = jsonData.data.currentdatainfo.LastOrDefault().Ticks;

                    //更新第一次标记
                    outFirstCall = false;

                    savedCount = DaoBaiduQualityServer.AddBaiduQuality(SwtItem, jsonData.data.currentdatainfo);
                }

                // The count comes from AddBaiduQuality; the page loop tracks progress through the
                // counter fields, not through this value.
                return savedCount;

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "读取eventData信息到服务器出错,轨迹下载任务中止！");
                // A failure here returns 0, and the page loop goes on using the counters as they
                // stand.
                return 0;
            }
        }

        #region 推送下载进度

        /// <summary>
        /// 推送下载进度到前台窗口
        /// </summary>
        public void PushDownInfo(int process)
        {
            // Finds the front-end window by its exact title and falls back to the first process of
            // a fixed name that has a main window. It then sends the percentage and a
            // "total/saved/month" detail line.
            try
            {
                string iCid = GetFuncType() + "_" + DownInstance.SwtItem.SiteId + "_" + DownInstance.SwtItem.SwtLoginResult.OName;
                // FindWindow returns zero when no top-level window has this title.
                int h = (int)ImportFromDLL.FindWindow(null, iCid);

                if (h == 0)
                {
                    try
                    {
                        Process[] processes = Process.GetProcessesByName("LightRabbit");

                        for (int j = 0; j < processes.Length; j++)
                        {
                            IntPtr procwind = processes[j].MainWindowHandle;

                            if (procwind != IntPtr.Zero)
                            {
                                h = (int)procwind;
                                ErrorLog.AddLog("推送下载进度 : 未找到前台窗口，使用进程主窗口");
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // With no window found, nothing is sent; all errors here are swallowed so progress
                // reporting never stops the download.
                if (h != 0)
                {
                    JObject db = new JObject();
                    db.Add("process", process);
                    db.Add("detail", "BaiduQuality:" + DownInstance.monthDataCount.ToString() + "/" + DownInstance.savedDataCount.ToString() + "/" + DownInstance.MonthString);
                    AppSendParaUtil.SendToLRAppPara(h.ToString(), "uptrackingnew", db.ToString(Formatting.None));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 检查当前是否满足抓取条件
        /// </summary>
        /// <returns></returns>
        private bool NeedDownBaiduQualityData()
        {
            // Reads three per-item settings (quiet hours, session limit, task limit). Each check
            // either returns false or sets backBool to true, so the result is true exactly when no
            // check refuses.
            ErrorLog.AddLogAppendClassLine("检查当前是否满足抓取百度质量数据的条件");

            bool backBool = false;

            try
            {
                string iJei = SwtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EllaTec.Codes.Model.Enum.EnumSwtSettingParaKey.History_Time_Stop);
                string iNum = SwtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EllaTec.Codes.Model.Enum.EnumSwtSettingParaKey.History_Num_Stop);
                string iCount = SwtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EllaTec.Codes.Model.Enum.EnumSwtSettingParaKey.History_Count);

                //是否处于停止抓取的时间段
                if (string.IsNullOrWhiteSpace(iJei) || iJei == "不限时间")
                {
                    backBool = true;
                }
                else
                {
                    DateTime now = DateTime.Now;
                    DateTime sTime, eTime;
                    // The setting is a JSON list of windows, each holding start and end hour and
                    // minute as strings.
                    List<DownHisTimeSpan> objList = JsonConvert.DeserializeObject<List<DownHisTimeSpan>>(iJei);
                    //首先读取时间段
                    if (objList != null && objList.Count > 0)
                    {
                        foreach (DownHisTimeSpan iTimeSpan in objList)
                        {
                            try
                            {
                                int sH = int.Parse(iTimeSpan.sHour);
                                int sM = int.Parse(iTimeSpan.sMinute);
                                int eH = int.Parse(iTimeSpan.eHour);
                                int eM = int.Parse(iTimeSpan.eMinute);

                                // Both ends use today's date and the current second, and the match
                                // includes both ends; for example, a window from 12:00 to 13:30
                                // refuses at 12:45.
                                sTime = new DateTime(now.Year, now.Month, now.Day, sH, sM, now.Second);
                                eTime = new DateTime(now.Year, now.Month, now.Day, eH, eM, now.Second);

                                if (sTime <= now && now <= eTime)
                                {
                                    ErrorLog.AddLog(string.Format("抓取用户历史记录任务 : 当前处于停止抓取时间段 {0:HH:mm:ss} - {1:HH:mm:ss} , {2} , {3}", sTime, eTime, SwtItem.SiteId, SwtItem.UserID));
                                    return false;
                                }
                            }
                            catch (Exception e)
                            {
                                // A window that fails to parse is logged and skipped, and the
                                // other windows are still checked.
                                ErrorLog.AddErrorLog(e, "抓取用户历史记录，自动解析抓取用户历史记录任务出错");
                                backBool = true;
                            }
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(iNum) || iNum == "不限")
                {
                    backBool = true;
                }
                else
                {
                    //当前会话数量
                    List<ModChatItem> ListChatCount = Enumerable.ToList<ModChatItem>(Enumerable.Where<ModChatItem>(AsApplication.ChatList.GetList(), IsNotXizUsed));

                    int iNumBool = 0;
                    // A value that does not parse leaves the limit at 0, and since no count is
                    // below 0, this check then refuses.
                    int.TryParse(iNum, out iNumBool);

                    // Download is allowed only while open sessions are strictly below the limit;
                    // for example, with a limit of 3, three open sessions refuse.
                    if (!(ListChatCount.Count < iNumBool))
                    {
                        ErrorLog.AddLog(string.Format("抓取用户历史记录任务 : 坐席当前已有 {1} 个会话，不低于设定的 {0} 个会话，{2} , {3} 暂停抓取历史记录。", iNumBool, ListChatCount.Count, SwtItem.SiteId, SwtItem.UserID));
                        return false;
                    }

                    backBool = true;
                }

                if (string.IsNullOrWhiteSpace(iCount) || iCount == "不限")
                {
                    backBool = true;
                }
                else
                {
                    // Number of history-download tasks scheduled in the current minute for this
                    // site and user.
                    int new_count = AsApplication.SwtTaskList.GetMinuteDownHisCount(SwtItem.SiteId, SwtItem.UserID);

                    int iCountBool = 0;
                    int.TryParse(iCount, out iCountBool);

                    // The limit is raised by 3 over the setting; for example, a setting of 5
                    // allows up to 7 tasks, and an eighth refuses.
                    iCountBool = iCountBool + 3;

                    if (!(new_count < iCountBool))
                    {
                        ErrorLog.AddLog(string.Format("抓取用户历史记录任务 : 坐席当前已调度 {1} 个历史记录抓取任务，不低于设定的 {0} 个抓取任务，{2} , {3} 暂停抓取历史记录。", iCountBool, new_count, SwtItem.SiteId, SwtItem.UserID));
                        return false;
                    }

                    backBool = true;
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "读取自动时间内容异常");
                // Any error while reading the settings allows the download.
                backBool = true;
            }

            return backBool;
        }

        #endregion

        /// <summary>
        /// 全部下载完成
        /// </summary>
        private void CancelDownAll()
        {
            // Records the last sync time for the site, then notifies the front end in a way that
            // depends on the calling mode, then cancels the worker.
            DaoSwtDownHistory.SetLastHistorySyncTime(SwtItem.SiteId);

            try
            {
                if (DownInstance.CallFormCmd == EnumDownBaiduQualityDataType.HomePageRefreshData)
                {
                    // The home-page mode is notified by running script in the item's page to
                    // refresh the list and close the loader.
                    SwtItem.ExecuteJavaScript(@"(function(){mo.$('#MasterJs').dropSwtHistoryList();mo.$('#MasterJs').closeLoader();})();", "2.0", null);
                }
                else if (DownInstance.CallFormCmd == EnumDownBaiduQualityDataType.CymeRiaSyncLRData)
                {
                    // This mode sends its completion message only to the window with the exact
                    // title, with no process fallback.
                    int g = (int)ImportFromDLL.FindWindow(null, GetFuncType() + "_" + SwtItem.SiteId + "_" + SwtItem.SwtLoginResult.OName);

                    if (g != 0)
                    {
                        AppSendParaUtil.SendToLRAppPara(g.ToString(), "analysisdone", "");
                    }
                }
                else
                {
                    // The other modes use the titled window, or the first main window of the
                    // fixed-name process, to send the list-refresh message.
                    int h = (int)ImportFromDLL.FindWindow(null, GetFuncType() + "_" + SwtItem.SiteId + "_" + SwtItem.SwtLoginResult.OName);

                    if (h == 0)
                    {
                        try
                        {
                            Process[] processes = Process.GetProcessesByName("LightRabbit");

                            for (int j = 0; j < processes.Length; j++)
                            {
                                IntPtr procwind = processes[j].MainWindowHandle;

                                if (procwind != IntPtr.Zero)
                                {
                                    h = (int)procwind;
                                    ErrorLog.AddLog("同步完成 : 未找到前台窗口，使用进程主窗口");
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (h != 0)
                    {
                        AppSendParaUtil.SendToLRAppPara(h.ToString(), "dropswthistorylist", "");
                    }
                }
            }
            catch (Exception)
            {
            }

            ErrorLog.AddLogAppendClassLine("刷新百度质量数据完毕");

            // CancelWork sets the cancel request on the worker; RunWorkerAsync clears it again on
            // the next start.
            DownInstance.CancelWork();
        }

        /// <summary>
        /// 未知异常结束指令
        /// </summary>
        private void UnknownErrorEnd()
        {
            // Closes the front-end loader with an error detail. Only the titled window is tried
            // here, without the process fallback that the other end methods use.
            try
            {
                if (DownInstance.CallFormCmd == EnumDownBaiduQualityDataType.HomePageRefreshData)
                {
                    SwtItem.ExecuteJavaScript(@"(function(){mo.$('#MasterJs').closeLoader();})();", "2.0", null);
                }
                else
                {
                    int h = (int)ImportFromDLL.FindWindow(null, GetFuncType() + "_" + SwtItem.SiteId + "_" + SwtItem.SwtLoginResult.OName);

                    if (h != 0)
                    {
                        JObject db = new JObject();
                        db["process"] = "";
                        db["detail"] = "抓取百度质量数据异常";
                        AppSendParaUtil.SendToLRAppPara(h.ToString(), "closeloader", db.ToString(Formatting.None));
                    }
                }
            }
            catch (Exception)
            {
            }

            // The cancel flag and CancelWork end the automatic chain, because this path does not
            // call SetHisFilePath.
            DownInstance.CancelDown = true;

            ErrorLog.AddLogAppendClassLine("未知异常，当前函数结束所有指令");

            DownInstance.CancelWork();
        }

        /// <summary>
        /// 推送下载信息结束指令
        /// </summary>
        private void PushDownInfoEnd()
        {
            // Tells the front end that the site's data was updated: by page script in home-page
            // mode, otherwise by a window message. It then stops further work.
            try
            {
                if (DownInstance.CallFormCmd == EnumDownBaiduQualityDataType.HomePageRefreshData)
                {
                    // The SiteId is put straight into the script text as a quoted string argument.
                    SwtItem.ExecuteJavaScript("(function(){mo.$('#MasterJs').dropSwtHistoryList('" + SwtItem.SiteId + "');})();", "2.0", null);
                }
                else
                {
                    int h = (int)ImportFromDLL.FindWindow(null, GetFuncType() + "_" + SwtItem.SiteId + "_" + SwtItem.SwtLoginResult.OName);

                    if (h == 0)
                    {
                        try
                        {
                            Process[] processes = Process.GetProcessesByName("LightRabbit");

                            for (int j = 0; j < processes.Length; j++)
                            {
                                IntPtr procwind = processes[j].MainWindowHandle;

                                if (procwind != IntPtr.Zero)
                                {
                                    h = (int)procwind;
                                    ErrorLog.AddLog("推送下载信息 : 未找到前台窗口，使用进程主窗口");
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (h != 0)
                    {
                        JObject db = new JObject();
                        db["process"] = "";
                        db["detail"] = SwtItem.SiteId + " 百度质量数据已更新";
                        AppSendParaUtil.SendToLRAppPara(h.ToString(), "pushdowninfo", db.ToString(Formatting.None));
                    }
                }
            }
            catch (Exception)
            {
            }

            DownInstance.CancelDown = true;

            ErrorLog.AddLogAppendClassLine("推送下载信息完成，当前函数结束所有指令");

            DownInstance.CancelWork();
        }

        /// <summary>
        /// 不满足抓取条件时的结束指令
        /// </summary>
        private void NoMoreFast()
        {
            // Closes the front-end loader with a "conditions not met" detail when
            // NeedDownBaiduQualityData refused. It then stops further work.
            try
            {
                if (DownInstance.CallFormCmd == EnumDownBaiduQualityDataType.HomePageRefreshData)
                {
                    SwtItem.ExecuteJavaScript(@"(function(){mo.$('#MasterJs').closeLoader();})();", "2.0", null);
                }
                else
                {
                    int h = (int)ImportFromDLL.FindWindow(null, GetFuncType() + "_" + SwtItem.SiteId + "_" + SwtItem.SwtLoginResult.OName);

                    if (h == 0)
                    {
                        try
                        {
                            Process[] processes = Process.GetProcessesByName("LightRabbit");

                            for (int j = 0; j < processes.Length; j++)
                            {
                                IntPtr procwind = processes[j].MainWindowHandle;

                                if (procwind != IntPtr.Zero)
                                {
                                    h = (int)procwind;
                                    ErrorLog.AddLog("不满足抓取条件 : 未找到前台窗口，使用进程主窗口");
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (h != 0)
                    {
                        JObject db = new JObject();
                        db["process"] = "";
                        db["detail"] = "当前不满足抓取条件";
                        AppSendParaUtil.SendToLRAppPara(h.ToString(), "closeloader", db.ToString(Formatting.None));
                    }
                }
            }
            catch (Exception)
            {
            }

            DownInstance.CancelDown = true;

            ErrorLog.AddLogAppendClassLine("当前不满足抓取条件，当前函数结束所有指令");

            DownInstance.CancelWork();
        }

        /// <summary>
        /// 超时指令
        /// </summary>
        private void DownTimeOutErr()
        {
            // Reached once 20 errors have happened in a row. It refreshes the list and closes the
            // loader in home-page mode, or sends a time-out message to the window, and stops
            // further work.
            try
            {
                if (DownInstance.CallFormCmd == EnumDownBaiduQualityDataType.HomePageRefreshData)
                {
                    SwtItem.ExecuteJavaScript(@"(function(){mo.$('#MasterJs').dropSwtHistoryList();mo.$('#MasterJs').closeLoader();})();", "2.0", null);
                }
                else
                {
                    int h = (int)ImportFromDLL.FindWindow(null, GetFuncType() + "_" + SwtItem.SiteId + "_" + SwtItem.SwtLoginResult.OName);

                    if (h == 0)
                    {
                        try
                        {
                            Process[] processes = Process.GetProcessesByName("LightRabbit");

                            for (int j = 0; j < processes.Length; j++)
                            {
                                IntPtr procwind = processes[j].MainWindowHandle;

                                if (procwind != IntPtr.Zero)
                                {
                                    h = (int)procwind;
                                    ErrorLog.AddLog("下载超时 : 未找到前台窗口，使用进程主窗口");
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (h != 0)
                    {
                        JObject db = new JObject();
                        db["process"] = "";
                        db["detail"] = "抓取百度质量数据超时";
                        AppSendParaUtil.SendToLRAppPara(h.ToString(), "downtimeout", db.ToString(Formatting.None));
                    }
                }
            }
            catch (Exception)
            {
            }

            // After this, nothing restarts the worker until StartDownload is called again.
            DownInstance.CancelDown = true;

            ErrorLog.AddLogAppendClassLine("下载超时，当前函数结束所有指令");

            DownInstance.CancelWork();
        }
        #endregion
    }
}
