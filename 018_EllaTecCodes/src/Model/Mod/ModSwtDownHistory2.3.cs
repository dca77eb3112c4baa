/*
 * Runs on a BackgroundWorker to pull one month of history data for SwtItem from a remote system
 * and store it. After guard checks and an optional wait for automatic sync, it fixes the month
 * (mDate), writes a per-run mark file, and then drives a step loop: Check and FoundOk fetch
 * numbered data files, IE11, IE12 and IE13 each fetch one further data set, and Finish ends the
 * loop. In each pass CheckFirst performs the request and refreshes myHttpHandler and sReader by
 * ref, the Result header picks the next step, and the body is read in full, decompressed if needed
 * and handed to the save helpers. Each pass closes its audit record through
 * DownHistoryProcessAuditInfo结束一机构, and outcomes are reported through SetDoWorkResult or e.Cancel.
 */
using System;
using System.IO;
using System.Threading;
using System.ComponentModel;
using EllaTec.Codes.Http;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.JsonEntity.SwtDownHistory;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtDownHistory2
    {
        /// <summary>
        /// e.Argument must be a ModSwtDownHistory2 instance; the item to download is taken from it.
        /// Some cancel paths only set e.Cancel and report no DoWorkResultDto, so a caller must
        /// check both.
        /// </summary>
        private void ThreadDownHistory(BackgroundWorker bgThread, DoWorkEventArgs e)
        {
            // This runs before the try block, so an argument of another type throws out of this
            // method instead of reaching the catch below.
            var SwtItem = ((ModSwtDownHistory2)e.Argument).SwtItem;
            // Declared outside the try so the finally block can close whatever reader CheckFirst
            // last handed back, whichever path exits.
            StreamReader sReader = null;
            try
            {
                // The form is optional; when none is found the run goes on without touching it.
                var frmMain = GetFrmMain(SwtItem);
                if (frmMain != null)
                    SetRtbTest(frmMain);
                // When CheckDownTimes refuses the run, progress is completed at 100 and an empty
                // status is reported, so the caller sees a finished run with nothing downloaded.
                if (!CheckDownTimes())
                {
                    ChangeProgress(bgThread, 100);
                    SetDoWorkResult(e, new DoWorkResultDto("", DateTime.Now));
                    return;
                }
                // Stays null until CheckFirst fills it by ref on the first pass of the step loop.
                wwHttp myHttpHandler = null;
                // With neither bound set there is no month to work on, so the worker is cancelled
                // without a result object.
                if (StartTime == DateTime.MinValue && EndTime == DateTime.MinValue)
                {
                    e.Cancel = true;
                    return;
                }
                #region 等待[防止同一账户下载页面冲突]
                // In automatic sync mode with no start time, this polls every 10 seconds while the
                // Minutes component of the time elapsed since EndTime is within the DownLrDataTime
                // setting, ending early on cancellation or when automatic sync is switched off.
                while (CallFormCmd == EnumDownHistoryType.LRMainAutoSyncLRData && StartTime == DateTime.MinValue && (DateTime.Now - EndTime).Minutes <= AsApplication.SystemSettingInfo.DownLrDataTime)
                {
                    if (bgThread.CancellationPending)
                    {
                        WriteDebugLog("已经取消");
                        e.Cancel = true;
                        return;
                    }
                    if (!AsApplication.SystemSettingInfo.AutoDownNewSwtHistory)
                    {
                        WriteDebugLog("已经停止自动同步");
                        e.Cancel = true;
                        return;
                    }
                    // Sleeping blocks the worker thread, so a cancel request can be noticed up to
                    // about 10 seconds late.
                    Thread.Sleep(10000);
                }
                #endregion
                // Automatic sync without a start time reaches back six months and snaps to
                // midnight on the 1st; a call on the 15th of a month starts at the 1st of the
                // month six months earlier.
                if (CallFormCmd == EnumDownHistoryType.LRMainAutoSyncLRData && StartTime == DateTime.MinValue)
                    StartTime = Convert.ToDateTime(DateTime.Now.AddMonths(-6).ToString("yyyy-MM-01 00:00:00"));
                CustomLog.AddCodeLineLog(CustomLog.LogChannel.下载历史记录, $"同步向导，Type={CallFormCmd},BeginTime={StartTime},EndTime={EndTime}");
                // The working month comes from StartTime, or from EndTime when no start is set; a
                // value on the 20th at 14:30 becomes the 1st at 00:00 of the same month, and this
                // value labels every result below.
                DateTime mDate = StartTime;
                if (mDate == DateTime.MinValue)
                    mDate = EndTime;
                mDate = new DateTime(mDate.Year, mDate.Month, 1);
                // A time-based mark names this run's mark file and is checked against the item's
                // file version.
                FileMark = DateTime.Now.Ticks.ToString();
                // The body always returns, so this runs at most once: a false CheckFileMark ends
                // the run with a "Cancel" result.
                while (!CheckFileMark(FileMark, SwtItem.SwtFileVersion))
                {
                    SetDoWorkResult(e, new DoWorkResultDto("Cancel", mDate));
                    return;
                }
                //创建本次同步文件
                StreamWriter sw = new StreamWriter(HisFilePath + FileMark + "__mark.tmp", false);
                try
                {
                    // The mark file holds two lines: SwtNo passed through an integer conversion,
                    // then HistoryZipPwd.
                    int fileHead = ConvertHelper.ToInt32(SwtItem.SwtNo);
                    string Ver = fileHead.ToString();
                    string PwdError = SwtItem.HistoryZipPwd;
                    sw.WriteLine(Ver); //文件的版本号
                    sw.WriteLine(PwdError);
                    sw.Flush();
                    sw.Close();
                }
                finally
                {
                    sw.Close(); //关闭文件
                }
                // Checked after the mark file is written, so a run stopped here still leaves that
                // file behind.
                if (SwtItem.HistoryPwdError || StopDown)
                {
                    SetDoWorkResult(e, new DoWorkResultDto("Cancel", mDate));
                    return;
                }
                //重置标记
                ServerFileCount = 0;
                // These counters are reset per run; FirstFile and CompletedLine together decide
                // the start line passed to SaveData for DataFile content.
                CurrentFileCount = 0;
                FirstFile = 0;
                CompletedLine = 0;
                // MonthString is used only in progress texts.
                MonthString = mDate.ToString("yyyy年MM月");
                string msg = null;
                string downResult = string.Empty;
                // Seeded from the stored result and passed to CheckFirst on every pass.
                downResult = SwtItem.HistoryDownResult;
                // Normal order is Check, then FoundOk once per further file, then IE11, IE12, IE13
                // and Finish; the server can also jump ahead with a To… message.
                string step = "Check";
                while (step != "Finish")
                {
                    // CancelDown is tested at the top of every pass and again while the body is
                    // being read.
                    if (CancelDown)
                    {
                        SetDoWorkResult(e, new DoWorkResultDto("CancelDown", mDate));
                        return;
                    }
                    #region 检查未开始或未完成
                    if (String.IsNullOrEmpty(downResult))
                    {
                        // When empty, the value is rebuilt from eight characters of SwtFileVersion
                        // starting at index 3 plus "True" or "False"; a shorter version string
                        // makes Substring throw into the catch below.
                        downResult = $"{SwtItem.SwtFileVersion.Substring(3, 8)}{Convert.ToBoolean(SwtItem.SwtLoginResult)}";
                        // The rebuilt value is kept only when it starts with "01" or "03";
                        // otherwise the stored HistoryDownResult is used, and if that is empty the
                        // rebuild runs again on the next pass.
                        if (String.IsNullOrEmpty(downResult) || (!downResult.StartsWith("01", StringComparison.OrdinalIgnoreCase) && !downResult.StartsWith("03", StringComparison.OrdinalIgnoreCase)))
                            downResult = SwtItem.HistoryDownResult;
                    }
                    // A fresh audit record per pass; every exit from the pass below closes it.
                    DownHistoryProcessAuditInfo infoAudit = new DownHistoryProcessAuditInfo();
                    // CheckFirst sends the request for the current step and updates the handler,
                    // reader and audit record by ref; Item1 false ends the run with Item2 as the
                    // result.
                    var tup = CheckFirst(SwtItem, ref myHttpHandler, ref sReader, mDate, downResult, step, ref infoAudit);
                    //走配置载入流程
                    if (tup.Item1 == false)
                    {
                        DownHistoryProcessAuditInfo结束一机构(infoAudit);
                        SetDoWorkResult(e, tup.Item2);
                        return;
                    }
                    else
                        infoAudit.StepConfigResult = tup.Item1;
                    //结果判断
                    if (myHttpHandler.StepLoginResult.IsSuccessStatusCode == false)
                    {
                        // A non-success HTTP status ends the run with an "Exception" result
                        // carrying the status code.
                        infoAudit.StepConfigResult = false;
                        infoAudit.StepExceptMsg += "网络状态码=" + myHttpHandler.StepLoginResult.StatusCode;
                        DownHistoryProcessAuditInfo结束一机构(infoAudit);
                        SetDoWorkResult(e, new DoWorkResultDto("Exception", mDate,
                            myHttpHandler.StepLoginResult.StatusCode.ToString(),
                            SimpleString.Format("访问系统错误,网络状态码={0}", myHttpHandler.StepLoginResult.StatusCode)));
                        return;
                    }
                    // These headers drive everything below: Result, FileIndex, FileCount, Length,
                    // ZipType, RowCount and DataGroup.
                    var headers = myHttpHandler.StepLoginResult.Headers;
                    msg = headers["Result"];
                    infoAudit.StepLoginMsg = msg;
                    // A missing or empty Result header aborts before any body is read.
                    if (String.IsNullOrEmpty(msg))
                    {
                        infoAudit.StepExceptMsg += "(登录前,首页返回null)";
                        DownHistoryProcessAuditInfo结束一机构(infoAudit);
                        SetDoWorkResult(e, new DoWorkResultDto("Exception", mDate,
                            "登录前,首页返回null",
                            "0x0007检测到登录前系统业务返回null,放弃下载"));
                        return;
                    }
                    #endregion
                    #region 分别处理不同结果
                    // The To… messages only change step and restart the loop without reading the
                    // body; ToFinish makes the loop condition fail, so control reaches the final
                    // result after the loop.
                    switch (msg)
                    {
                        case "帐号或密码错误":
                            infoAudit.StepExceptMsg += "(登录后)";
                            DownHistoryProcessAuditInfo结束一机构(infoAudit);
                            SetDoWorkResult(e, new DoWorkResultDto("帐号或密码错误", mDate,
                                "帐号或密码错误",
                                "0x0007 权限中使用的账号填写错误,请更正账户信息后继续下载"));
                            return;
                        case "ToIE11":
                            step = "IE11";
                            infoAudit.StepProcessing = step;
                            DownHistoryProcessAuditInfo结束一机构(infoAudit);
                            continue;
                        case "ToIE12":
                            step = "IE12";
                            infoAudit.StepProcessing = step;
                            DownHistoryProcessAuditInfo结束一机构(infoAudit);
                            continue;
                        case "ToIE13":
                            step = "IE13";
                            infoAudit.StepProcessing = step;
                            DownHistoryProcessAuditInfo结束一机构(infoAudit);
                            continue;
                        case "ToFinish":
                            step = "Finish";
                            infoAudit.StepProcessing = step;
                            DownHistoryProcessAuditInfo结束一机构(infoAudit);
                            continue;
                    }
                    #endregion
                    // Any other message not starting with "Data" leaves the loop with break and is
                    // reported as the final message.
                    if (!msg.StartsWith("Data"))
                    {
                        DownHistoryProcessAuditInfo结束一机构(infoAudit);
                        break;
                    }
                    #region 开始下载数据
                    // FileIndex is read for Check and FoundOk, but FileCount only on Check, so the
                    // total stays fixed across later files.
                    if (step == "Check" || step == "FoundOk")
                    {
                        CurrentFileCount = ConvertHelper.ToInt32(headers["FileIndex"]);
                        if (step == "Check")
                            ServerFileCount = ConvertHelper.ToInt32(headers["FileCount"]);
                        infoAudit.CurrentFileCount = CurrentFileCount;
                        infoAudit.ServerFileCount = ServerFileCount;
                    }
                    // The response length is used unless SwtLoginResult is true, in which case the
                    // Length header is parsed instead.
                    long contentLength = Convert.ToInt64(myHttpHandler.StepLoginResult.ContentLength);
                    if (Convert.ToBoolean(SwtItem.SwtLoginResult))
                        contentLength = ConvertHelper.ToInt32(headers["Length"]);
                    infoAudit.ContentLength = contentLength.ToString();
                    // No reader or a non-positive length reports "Exception", then break reaches
                    // the code after the loop, which calls SetDoWorkResult again with "Cancel" and
                    // msg.
                    if (sReader == null || contentLength <= 0L)
                    {
                        infoAudit.StepExceptMsg += "(step错误)";
                        SetDoWorkResult(e, new DoWorkResultDto(@"Exception", mDate,
                            @"step错误",
                            @"检索过程中未发现网站中让继续下一步操作"));
                        DownHistoryProcessAuditInfo结束一机构(infoAudit);
                        break;
                    }
                    // The whole body is buffered in memory and filled in 1024-byte blocks.
                    byte[] buffer = new byte[contentLength];
                    long blockSize = 1024L;
                    byte[] block = new byte[blockSize];
                    long readCount = 1L;
                    long position = 0L;
                    // Reading stops at contentLength or when Read returns 0; for a length of 2500,
                    // the requested sizes are 1024, 1024 and 452, though Read may return fewer
                    // bytes and take more rounds.
                    while (readCount > 0L && position < contentLength)
                    {
                        int toRead = (int)Math.Min(blockSize, contentLength - position);
                        readCount = sReader.BaseStream.Read(block, 0, toRead);
                        if (readCount > 0L)
                        {
                            Array.Copy(block, 0L, buffer, position, readCount);
                            position += readCount;
                            // Integer division on longs: 1024 bytes of 2500 gives 102400 / 2500 =
                            // 40 percent.
                            int percent = Convert.ToInt32(position * 100L / contentLength);
                            if (CancelDown)
                            {
                                infoAudit.StepExceptMsg += "(下载中取消)";
                                sReader.Close();
                                sReader = null;
                                SetDoWorkResult(e, new DoWorkResultDto("CancelDown", mDate, "", "下载已取消"));
                                DownHistoryProcessAuditInfo结束一机构(infoAudit);
                                return;
                            }
                            // Progress is posted only on multiples of 20; a percent skipped
                            // between two reads posts nothing, and one repeated across reads posts
                            // again.
                            if (percent % 20 == 0)
                                RecordProcess(bgThread, percent, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, percent, MonthString));
                            if (bgThread.CancellationPending)
                            {
                                infoAudit.StepExceptMsg += "(任务取消)";
                                sReader.Close();
                                sReader = null;
                                e.Cancel = true;
                                SetDoWorkResult(e, new DoWorkResultDto("CancelDown", mDate, "", "任务取消"));
                                DownHistoryProcessAuditInfo结束一机构(infoAudit);
                                return;
                            }
                        }
                    }
                    RecordProcess(bgThread, 100, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                    sReader.Close();
                    sReader = null;
                    if (CancelDown)
                    {
                        infoAudit.StepExceptMsg += "(下载中取消)";
                        SetDoWorkResult(e, new DoWorkResultDto("CancelDown", mDate, "", "下载已取消"));
                        DownHistoryProcessAuditInfo结束一机构(infoAudit);
                        return;
                    }
                    // A ZipType other than "zip", including a missing header, means a compressed
                    // stream that ZipHelper expands into memory; "zip" content stays as an archive
                    // and is opened from disk later.
                    MemoryStream dataStream;
                    if (headers["ZipType"] != "zip")
                    {
                        dataStream = new MemoryStream();
                        ZipHelper.Decompress(buffer, dataStream);
                        dataStream.Position = 0L;
                    }
                    else
                        dataStream = new MemoryStream(buffer);
                    infoAudit.StreamReceived = true;
                    // Drops the reference to the large buffer now that dataStream holds the
                    // content.
                    buffer = null;
                    // Numbered data files from the Check and FoundOk steps are saved here.
                    if (step == "Check" || step == "FoundOk")
                    {
                        RecordProcess(bgThread, 0, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 0, MonthString));
                        RecordProcess(bgThread, 0, "3秒后开始下载数据");
                        if (msg == "DataRecord")
                        {
                            // CheckRecordLog decides from RowCount and DataGroup whether this
                            // block is saved; when it returns false the file is skipped.
                            if (CheckRecordLog(mDate, new object[] { ConvertHelper.ToInt32(headers["RowCount"]), headers["DataGroup"] }, SwtItem))
                            {
                                int savedLines = 0;
                                DaoSwtDownHistory2.SaveData(dataStream, 0, out savedLines, SwtItem, db, "DataRecord");
                                // A row count that differs from the header is only logged; the run
                                // continues.
                                if (savedLines != ConvertHelper.ToInt32(headers["RowCount"]))
                                {
                                    WriteExceptionLog("超过1000行记录，可能数据库中数据已经是最新了");
                                }
                                dataStream.Close();
                                RecordProcess(bgThread, 0, "下载完毕");
                                RecordProcess(bgThread, 100, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                            }
                            else
                                SkipCurrentFile();
                        }
                        else if (msg == "DataFile")
                        {
                            // The value SaveData returns here is stored by SaveRecordLog together
                            // with the file index and DataGroup.
                            int beginLine2 = 0;
                            // The archive is written to a file because the zip reader opens it by
                            // path; the location is the Personal folder or the configured
                            // HistoryDownPath, named with the file version and current ticks.
                            if (headers["ZipType"] == "zip")
                            {
                                string zipPath = string.Empty;
                                if (String.IsNullOrEmpty(AsApplication.SystemSettingInfo.HistoryDownPath))
                                    zipPath = string.Concat(new string[] { Environment.GetFolderPath(Environment.SpecialFolder.Personal), "\\", SwtItem.SwtFileVersion, "_", DateTime.Now.Ticks.ToString() });
                                else
                                    zipPath = AsApplication.SystemSettingInfo.HistoryDownPath + string.Format("\\{0}_{1}.zip", SwtItem.SwtFileVersion, DateTime.Now.Ticks);
                                using (FileStream zipFile = new FileStream(zipPath, FileMode.Create))
                                {
                                    dataStream.WriteTo(zipFile);
                                }
                                dataStream.Close();
                                using (C1ZipFile zip = new C1ZipFile())
                                {
                                    zip.Open(zipPath);
                                    if (zip.Entries.Count > 0)
                                    {
                                        using (Stream entryStream = zip.Entries[0].OpenReader())
                                        {
                                            DaoSwtDownHistory2.SaveData(entryStream, FirstFile == CurrentFileCount ? CompletedLine : 0, out beginLine2, SwtItem, db, "DataFileZip");
                                            RecordProcess(bgThread, 0, "下载完毕");
                                            RecordProcess(bgThread, 100, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                                        }
                                    }
                                }
                                // The temporary archive is removed once its first entry has been
                                // saved.
                                if (File.Exists(zipPath))
                                    File.Delete(zipPath);
                            }
                            else
                            {
                                DaoSwtDownHistory2.SaveData(dataStream, FirstFile == CurrentFileCount ? CompletedLine : 0, out beginLine2, SwtItem, db, "DataFile");
                                dataStream.Close();
                                RecordProcess(bgThread, 0, "下载完毕");
                                RecordProcess(bgThread, 100, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                            }
                            // If the download record cannot be saved the file is skipped and the
                            // audit notes it, and the loop still continues.
                            if (!SaveRecordLog(mDate, new object[] { CurrentFileCount, headers["DataGroup"], beginLine2 }, SwtItem))
                            {
                                SkipCurrentFile();
                                infoAudit.StepExceptMsg += "(保存下载记录失败)";
                            }
                        }
                        RecordProcess(bgThread, 100, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                        #region 配置处理
                        // With FileCount 3, FileIndex 3 moves on to IE11 while FileIndex 1 goes to
                        // FoundOk to fetch the next file; a FileCount of 0 also moves to IE11.
                        if (ServerFileCount == 0 || CurrentFileCount == ServerFileCount)
                        {
                            step = "IE11";
                            infoAudit.StepProcessing = step;
                        }
                        else
                        {
                            step = "FoundOk";
                            infoAudit.StepProcessing = step;
                        }
                        infoAudit.DownFinished = true;
                        DownHistoryProcessAuditInfo结束一机构(infoAudit);
                        #endregion
                    }
                    else if (step == "IE11")
                    {
                        // Each IE step bumps CurrentFileCount for progress numbering, saves its
                        // data set, logs rows only when the message matches the step, and advances
                        // to the next step.
                        CurrentFileCount += 1;
                        RecordProcess(bgThread, 0, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 0, MonthString));
                        RecordProcess(bgThread, 0, "3秒后开始下载数据");
                        SaveIE11Data(dataStream, SwtItem);
                        if (msg == "DataIE11")
                            SaveIE11Log(mDate, new object[] { ConvertHelper.ToInt32(headers["RowCount"]), headers["DataGroup"] }, SwtItem);
                        step = "IE12";
                        infoAudit.StepProcessing = step;
                        RecordProcess(bgThread, 0, "下载完毕");
                        RecordProcess(bgThread, 0, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                        infoAudit.DownFinished = true;
                        DownHistoryProcessAuditInfo结束一机构(infoAudit);
                    }
                    else if (step == "IE12")
                    {
                        CurrentFileCount += 1;
                        RecordProcess(bgThread, 0, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 0, MonthString));
                        RecordProcess(bgThread, 0, "3秒后开始下载数据");
                        SaveIE12Data(dataStream, SwtItem);
                        if (msg == "DataIE12")
                            SaveIE12Log(mDate, new object[] { ConvertHelper.ToInt32(headers["RowCount"]), headers["DataGroup"] }, SwtItem);
                        step = "IE13";
                        infoAudit.StepProcessing = step;
                        RecordProcess(bgThread, 0, "下载完毕");
                        RecordProcess(bgThread, 0, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                        infoAudit.DownFinished = true;
                        DownHistoryProcessAuditInfo结束一机构(infoAudit);
                    }
                    else if (step == "IE13")
                    {
                        CurrentFileCount += 1;
                        RecordProcess(bgThread, 0, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 0, MonthString));
                        RecordProcess(bgThread, 0, "3秒后开始下载数据");
                        SaveIE13Data(dataStream, SwtItem);
                        if (msg == "DataIE13")
                            SaveIE13Log(mDate, new object[] { ConvertHelper.ToInt32(headers["RowCount"]), headers["DataGroup"] }, SwtItem);
                        // Moving to Finish makes the loop end after this pass.
                        step = "Finish";
                        infoAudit.StepProcessing = step;
                        RecordProcess(bgThread, 0, "下载完毕");
                        RecordProcess(bgThread, 0, string.Format("正在定位第{0}/{1}个{3}数据表,完成{2}%", ServerFileCount + 3, CurrentFileCount, 100, MonthString));
                        infoAudit.DownFinished = true;
                        DownHistoryProcessAuditInfo结束一机构(infoAudit);
                    }
                    #endregion
                }
                // Reached after Finish or a break; the run is reported as "Cancel" with the last
                // server message as detail.
                WriteDebugLog(String.Format("下载结果:{0}", msg));
                ChangeProgress(bgThread, 100);
                SetDoWorkResult(e, new DoWorkResultDto("Cancel", mDate, msg));
            }
            catch (Exception ex)
            {
                // Any exception is reported with the current time rather than the working month.
                SetDoWorkResult(e, new DoWorkResultDto("Exception", DateTime.Now, ex.getExString(), SimpleString.Format("线程{0}发生错误", ex.getExString())));
            }
            finally
            {
                // Runs on every exit from the try, including early returns, posting the final
                // progress text and closing a reader still left open.
                RecordProcess(bgThread, 0, "下载完毕");
                if (sReader != null)
                {
                    sReader.Close();
                    sReader = null;
                }
            }
        }
    }
}
