// ImportFromDLL (SendMessage/FindWindow/SetForegroundWindow and COPYDATASTRUCT) stands in part 004 (CymeRia, referenced).
using ImportFromDLL = CymeRia.Code.ImportFromDLL;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Http;
using EllaTec.Codes.JsonEntity.SwtDownHistory;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtDownHistory2
    {
		/// <summary>
		/// Builds, posts and follows up one history-download request, and reacts when the
		/// background download worker reports progress or finishes. DoDown gets a zipped request
		/// body from DownHistoryRequestGetMemoryStream, posts it and hands the response stream back
		/// through the ref parameter rs. Both request methods return a Tuple whose Item1 says
		/// whether to go on and whose Item2 carries the result code. OnDownWorkerCompleted branches
		/// on that code to retry, move to the next month, finish or stop. NotifyDownFinished and
		/// StopDownOnError tell the caller (page script, quality sync or a window found by title),
		/// and each one releases the worker.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Tuple<bool, DoWorkResultDto> DoDown(ModSwtPoolSyncItem item, ref wwHttp http, ref StreamReader rs, DateTime staticsTime, string fileMark, string act, ref DownHistoryProcessAuditInfo auditInfo)
        {
            // Stays false unless the request is actually sent, so every early return reports
            // failure along with the DoWorkResultDto built so far.
            bool result = false;
            DoWorkResultDto doWorkResultDto = new DoWorkResultDto();
            auditInfo.IsCdnHttp = SwtItem.SwtLoginResult.IsCdnHttp;
            auditInfo.Act = act;
            auditInfo.STime = staticsTime;
            auditInfo.StartTime = StartTime;
            auditInfo.EndTime = EndTime;
            // Only a newly created client gets the 60 timeout, zip post mode and keep-alive; a
            // client passed in through ref keeps its earlier settings and is reused by the caller
            // on the next call.
            if (http == null)
            {
                http = new wwHttp() { Timeout = 60, PostMode = wwHttp.PostModeEnum.Zip, KeepAlive = true };
            }
            else
            {
                http.AddPostKey("__VIEWSTATE", "");
            }
            // When building the body fails, the helper's DoWorkResultDto (code "0" or "A", or
            // exception details) is passed back unchanged and nothing is posted.
            Tuple<bool, DoWorkResultDto> tuple = DownHistoryRequestGetMemoryStream(item, staticsTime, act, out MemoryStream ms, ref auditInfo);
            if (!tuple.Item1)
            {
                doWorkResultDto = tuple.Item2;
                return new Tuple<bool, DoWorkResultDto>(result, doWorkResultDto);
            }
            http.AddPostZipFile("file", ms);
            // Example: with fileMark "Page.aspx" and CallFormCmd LRMainAutoSyncLRData, text
            // becomes "Page.aspx?IsLRMainAutoSyncLRData=True", because bool.ToString yields
            // "True".
            string text = fileMark + ((CallFormCmd == EnumDownHistoryType.LRMainAutoSyncLRData) ? ("?IsLRMainAutoSyncLRData=" + true.ToString()) : "");
            // The wait applies only to VisitSharePage URLs and never to the
            // DownHistoryRecordExistFlg check.
            if (text.IndexOf("VisitSharePage", StringComparison.CurrentCulture) > -1 && string.Compare("DownHistoryRecordExistFlg", act) != 0)
            {
                OnlineOperatorCount = item.SwtOperatorList.GetList().Count();
                // Waits one second per online operator, capped at ten: 4 operators give 4000 ms,
                // and 25 operators give 10000 ms.
                Thread.Sleep(1000 * ((OnlineOperatorCount <= 10) ? OnlineOperatorCount : 10));
                // CancelDown is checked after the sleep so a cancel raised during the wait takes
                // effect; code "C" makes OnDownWorkerCompleted reset its counter and download
                // again.
                if (CancelDown)
                {
                    doWorkResultDto = new DoWorkResultDto("C", staticsTime);
                    return new Tuple<bool, DoWorkResultDto>(result, doWorkResultDto);
                }
            }
            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "下载历史记录:" + text + CheckDataUtil.CdnQurey(item.SwtLoginResult.IsCdnHttp, item.SN) + "CDN开关:" + DownInstance.CallFormCmd.ToString());
            // Ownership of the returned stream passes to the caller through rs; result becomes
            // true only after this call returns without throwing.
            rs = http.GetUrlStream(text + CheckDataUtil.CdnQurey(item.SwtLoginResult.IsCdnHttp, item.SN));
            result = true;
			return new Tuple<bool, DoWorkResultDto>(result, doWorkResultDto);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		private Tuple<bool, DoWorkResultDto> DownHistoryRequestGetMemoryStream(ModSwtPoolSyncItem item, DateTime staticsTime, string act, out MemoryStream ms, ref DownHistoryProcessAuditInfo auditInfo)
		{
			// Becomes true only once the compressed body is in ms; every other path leaves ms
			// null.
			bool instanceTask1 = false;
			DoWorkResultDto doWorkResultDto = new DoWorkResultDto
			{
				STime = staticsTime
			};
			ms = null;
			try
			{
                // The body is plain text, one value per line: encrypted site id, encrypted ticks,
                // act, three checkpoint lines, a blank line and the SN. The text is then zipped
                // into a separate stream.
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (StreamWriter streamWriter = new StreamWriter(memoryStream))
                    {
                        // Takes 8 characters starting at index 3; a shorter SiteId throws, and the
                        // catch below turns that into a false result with ErrCode "0".
                        streamWriter.WriteLine(LREncrypt.Encrypt(item.SiteId.Substring(3, 8), SystemPara.EncryptKey));
                        streamWriter.WriteLine(LREncrypt.Encrypt(staticsTime.Ticks.ToString(), SystemPara.EncryptKey));
                        streamWriter.WriteLine(act);
                        // The returned array holds the stored checkpoints for each record kind,
                        // read at fixed indexes below. A null array means they could not be read,
                        // and the request is dropped.
                        object[] downtick = DaoSwtDownHistory2.GetDowntick(staticsTime, item);
                        if (downtick == null)
                        {
                            doWorkResultDto = new DoWorkResultDto("0", staticsTime, "");
                            Lbdq4Y9OCh = true;
                            auditInfo.HisException = "最后记录信息读取错误";
                            instanceTask1 = false;
                            return new Tuple<bool, DoWorkResultDto>(instanceTask1, doWorkResultDto);
                        }
                        else
                        {
                            // A known bad history password gives code "A", which
                            // OnDownWorkerCompleted treats like a finished month and moves on.
                            if (item.HistoryPwdError)
                            {
                                auditInfo.HisException = "无效的登陆密码";
                                instanceTask1 = false;
                                doWorkResultDto = new DoWorkResultDto("A", staticsTime);
                                return new Tuple<bool, DoWorkResultDto>(instanceTask1, doWorkResultDto);
                            }
                            // Call records match by prefix and send three values: index 8
                            // (last-modify ticks), 0 (rows already downloaded) and 7 (files
                            // already downloaded). FirstFile and CompletedLine keep index 7 and
                            // index 0 as ints.
                            if (act.StartsWith("sendCallRecordFile"))
                            {
                                FirstFile = CheckDataUtil.Check_Int(downtick[7]);
                                CompletedLine = CheckDataUtil.Check_Int(downtick[0]);
                                streamWriter.WriteLine(downtick[8]);
                                streamWriter.WriteLine(downtick[0]);
                                streamWriter.WriteLine(downtick[7]);
                                auditInfo.RequestData_LastModifyDate = StringUtil.TickObjectToDateTimeString(downtick[8]);
                                auditInfo.RequestData_DownloadedRowsCount = downtick[0].ToString();
                                auditInfo.RequestData_DownloadedFilesCount = downtick[7].ToString();
                            }
                            else if (act == "sendMailLogRecordFile")
                            {
                                streamWriter.WriteLine(downtick[2]);
                                streamWriter.WriteLine(downtick[1]);
                                streamWriter.WriteLine("");
                                auditInfo.RequestData_LastModifyDate = StringUtil.TickObjectToDateTimeString(downtick[2]);
                                auditInfo.RequestData_DownloadedRowsCount = downtick[1].ToString();
                            }
                            else if (act == "sendCheckSheetRecordFile")
                            {
                                streamWriter.WriteLine(downtick[6]);
                                streamWriter.WriteLine(downtick[5]);
                                streamWriter.WriteLine("");
                                auditInfo.RequestData_LastModifyDate = StringUtil.TickObjectToDateTimeString(downtick[6]);
                                auditInfo.RequestData_DownloadedRowsCount = downtick[5].ToString();
                            }
                            else if (act == "ReadSwtLogRecord")
                            {
                                streamWriter.WriteLine(downtick[4]);
                                streamWriter.WriteLine(downtick[3]);
                                streamWriter.WriteLine("");
                                auditInfo.RequestData_LastModifyDate = StringUtil.TickObjectToDateTimeString(downtick[4]);
                                auditInfo.RequestData_DownloadedRowsCount = downtick[3].ToString();
                            }
                            // Any act that matches no branch writes no checkpoint lines, so its
                            // body goes straight from act to the blank line and SN.
                            streamWriter.WriteLine("");
                            streamWriter.WriteLine(item.SN);
                            // Flush pushes the StreamWriter's buffered text into memoryStream
                            // before it is compressed; without it the zip could miss trailing
                            // lines.
                            streamWriter.Flush();
                            ms = new MemoryStream();
                            ZipClass.CompressStream(memoryStream, ms);
                            instanceTask1 = true;
                        }
                    }
                }
            }
			catch (Exception ex)
			{
				instanceTask1 = false;
				// Any exception while building the body is reported with code "0", so it counts
				// toward the retry limit in OnDownWorkerCompleted.
				doWorkResultDto.ErrCode = "0";
				doWorkResultDto.ErrMessage = ex.Message;
				doWorkResultDto.Info = " exception:" + ex.Message;
				ErrorLog.AddErrorLog(ex, "下载历史通知文件请求异常");
				auditInfo.HisException = " exception:" + ex.Message;
			}
			return new Tuple<bool, DoWorkResultDto>(instanceTask1, doWorkResultDto);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDownWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            WriteDebug("下载线程结束");
            // The temporary history file for the finished run is deleted and FileMark cleared
            // before the result is looked at, so this happens on cancel, error and success alike.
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
                if (e.Cancelled)
                {
                    return;
                }
                // A worker exception sets the counter to 20 and releases the worker without
                // starting another pass.
                if (e.Error != null)
                {
                    MtWqbiOLEW = 20;
                    ReleaseWorker(DownInstance);
                    ShowStatus("正在重试...异常发生：" + e.Error.ToString());
                    return;
                }
                DoWorkResultDto doWorkResultDto = e.Result as DoWorkResultDto;
                // An "ok" message ends the download unless running in auto-sync mode, which keeps
                // looping.
                if (doWorkResultDto != null && !string.IsNullOrEmpty(doWorkResultDto.ErrMessage) && string.Compare("ok", doWorkResultDto.ErrMessage) == 0 && CallFormCmd != EnumDownHistoryType.LRMainAutoSyncLRData)
                {
                    EndDown();
                }
                // Code "0" is a failure. Each one adds 1 to MtWqbiOLEW, and the run stops once it
                // reaches 20. A "checkpwd" message first sets it to 20, so the increment gives 21
                // and the run stops at once.
                if (doWorkResultDto.ErrCode == "0")
                {
                    if (doWorkResultDto.ErrMessage == "checkpwd")
                    {
                        MtWqbiOLEW = 20;
                    }
                    MtWqbiOLEW++;
                    if (MtWqbiOLEW >= 20)
                    {
                        StopDownOnError();
                        return;
                    }
                }
                else if(doWorkResultDto.ErrCode == "I")
                {
                    ProcessImportResult();
                    return;
                }
                else if (doWorkResultDto.ErrCode == "E")
                {
                    EndDown();
                    return;
                }
                else if (doWorkResultDto.ErrCode == "C")
                {
                    MtWqbiOLEW = 0;
                    CancelDown = false;
                    ShowStatus("正在重新下载...");
                    ReleaseWorker(DownInstance);
                }
                else if (doWorkResultDto.ErrCode == "A")
                {
                    MtWqbiOLEW = 0;
                    // Example: a start in month 11 of year N and an end in month 2 of year N+1
                    // moves the start to month 12 and reruns. Once the start reaches month 2 of
                    // year N+1, the download is reported finished.
                    if (StartTime.Year < EndTime.Year || (StartTime.Year == EndTime.Year && StartTime.Month < EndTime.Month))
                    {
                        StartTime = StartTime.AddMonths(1);
                        ExecuteAnaylysis(item: SwtItem);
                        return;
                    }
                    NotifyDownFinished();
                    return;
                }
				// In auto-sync mode each pass moves EndTime to now, so the next pass covers up to
				// the current time.
				if (CallFormCmd == EnumDownHistoryType.LRMainAutoSyncLRData)
				{
					EndTime = DateTime.Now;
				}
				else if (StartTime != DateTime.MinValue && EndTime != DateTime.MinValue && (StartTime.Year > EndTime.Year || (StartTime.Year == EndTime.Year && StartTime.Month > EndTime.Month)))
				{
					NotifyDownFinished();
					StartTime = DateTime.MinValue;
					EndTime = DateTime.Now;
					CallFormCmd = EnumDownHistoryType.LRMainAutoSyncLRData;
					return;
				}
				ExecuteAnaylysis(SwtItem);
            }
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "下载完毕");
				StopDownOnError();
            }
            finally
            {
                ;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDownProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState == null)
            {
                return;
            }
            // The two fixed UserState strings tell the UI thread to open or send the history file;
            // any other non-null state only pushes the percentage.
            if ((string)e.UserState == "opencallhistoryfile")
            {
                CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "opencallhistoryfile");
                OpenHistoryFile(GetDownOwner());
                return;
            }
            if ((string)e.UserState == "sendcallhistoryfile")
            {
                CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "sendcallhistoryfile");
                SendHistoryFile(GetDownOwner());
                return;
            }
            PushDownInfo(e.ProgressPercentage.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void NotifyDownFinished()
		{
            // The site is released before the caller is notified, whichever notification branch
            // runs.
            ReleaseSite(SwtItem.SN);
            if (DownInstance.CallFormCmd == EnumDownHistoryType.HomePageRefreshData)
            {
                SwtItem.ExecuteJavaScript("downHistoryCompleted();", "", null);
            }
            else if (DownInstance.CallFormCmd == EnumDownHistoryType.CymeRiaSyncLRData)
            {
                // After a CymeRia sync the quality-data download runs for the same StartTime to
                // EndTime range; a failure there is logged and does not block the release below.
                try
                {
                    ModSwtDownBaiduQuality.DownInstance.CallFormCmd = EnumDownBaiduQualityDataType.CymeRiaSyncLRData;
                    ModSwtDownBaiduQuality.ExecuteDown(EnumDownBaiduQualityDataType.CymeRiaSyncLRData, DownInstance.StartTime, DownInstance.EndTime, DownInstance.SwtItem);
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "同步质量数据异常");
                }
            }
            else
            {
                // Looks for the caller window by its exact title: prefix, SN and UserID joined
                // with underscores.
                int handle = ImportFromDLL.FindWindow(null, string.Concat(new string[] { GetWindowTitlePrefix(), "_", SwtItem.SN, "_", SwtItem.SwtLoginResult.UserID })).ToInt32();
                if (handle == 0)
                {
                    // If no window has that title, the first LRDataTool process with a main window
                    // is used; errors while listing processes are ignored, leaving handle 0 and
                    // sending no message.
                    try
                    {
                        Process[] processesByName = Process.GetProcessesByName("LRDataTool");
                        for (int i = 0; i < processesByName.Length; i++)
                        {
                            IntPtr mainWindowHandle = processesByName[i].MainWindowHandle;
                            if (mainWindowHandle != IntPtr.Zero)
                            {
                                handle = mainWindowHandle.ToInt32();
                                ShowStatus("找到数据处理窗口。");
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // With no window found, finish is only logged, and the worker is still released.
                if (handle != 0)
                {
                    SendWindowMessage(handle.ToString(), "下载历史记录完毕", "");
                }
            }
			CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "通知呼叫前台下载完毕。");
            ReleaseWorker(DownInstance);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void StopDownOnError()
		{
            if (DownInstance.CallFormCmd == EnumDownHistoryType.HomePageRefreshData)
            {
                SwtItem.ExecuteJavaScript("downHistoryStopped();", "", null);
            }
            else
            {
                int handle = ImportFromDLL.FindWindow(null, string.Concat(new string[] { GetWindowTitlePrefix(), "_", SwtItem.SN, "_", SwtItem.SwtLoginResult.UserID })).ToInt32();
                if (handle != 0)
                {
                    // The message body is JSON: {"Status":"","StatusMessage":"下载历史记录失败"}.
                    JObject status = new JObject();
                    status.Add("Status", "");
                    status.Add("StatusMessage", "下载历史记录失败");
                    SendWindowMessage(handle.ToString(), "下载历史记录失败", JsonConvert.SerializeObject(status, Formatting.None));
                }
            }
            // CancelDown is set on DownInstance before the release, so a DoDown still waiting on
            // the share-page delay returns code "C".
            DownInstance.CancelDown = true;
            CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, "下载历史记录已停止。");
            ReleaseWorker(DownInstance);
		}
	}
}
