/*
 * Runs the background work of the report form: one DoWork handler reads a string array from the
 * worker argument and picks one of several paths. These are an Excel download, a single-range
 * analysis, a senior keyword import from an Excel file, or an export and comparison pass that may
 * first resync log data. The first element chooses the path by how it sorts against
 * PublicConst.cst_DownLoad and cst_DownLoad_Pic, and GetReportType turns an element into a
 * ReportType. The resync goes through SyncLRData and shares the m_bIsSyncLRData flag and the
 * m_dicSyncLRDataTime map with the rest of the form. Each path leaves its output in local strings
 * or bytes, which are packed with the parameters into a Tuple<string[], string, byte[]> as
 * e.Result unless cancellation is pending.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Net.HtmlUI;

using CymeRia.Code;
using CymeRia.Code.ReportData;
using CymeRia.Code.ReportModel;

namespace CymeRia
{
    /// <summary>
    /// 报表导出 窗体类
    /// </summary>
    public partial class frmLRReport : HtmlUIForm
    {
        #region 线程执行

        /// <summary>
        /// 流量分析 后台线程执行函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgw_fluxAnalysis_DoWork(object sender, DoWorkEventArgs e)
        {
            //判断需要同步的日志数据
            Func<DateTime, DateTime, List<DateTime>> fSyncLogInfo = new Func<DateTime, DateTime, List<DateTime>>((dtOne, dtTwo) =>
                {
                    //日期范围记录
                    List<DateTime> lstQueryDateTime = new List<DateTime>();

                    //开始日期
                    DateTime dtFrom = Convert.ToDateTime(dtOne.ToString(PublicConst.cst_Format_Date));

                    //结束日期
                    DateTime dtTo = Convert.ToDateTime(dtTwo.ToString(PublicConst.cst_Format_Date));

                    //处理日期输入时交叉的情况
                    if (dtFrom > dtTo)
                    {
                        // When the user enters the range backwards, the two ends are swapped, so
                        // the loop below always walks forward. For example, inputs of March and
                        // January give a January-to-March walk instead of an empty list.
                        DateTime dtTemp = dtFrom;
                        dtFrom = dtTo;
                        dtTo = dtTemp;
                    }

                    // Walks from the start in whole-month steps and keeps each step that is not
                    // past the end. The kept values keep the start's day of month. For example,
                    // normalized values 15 Jan and 10 Mar give 15 Jan and 15 Feb, because 15 Mar
                    // is past the end. Equal start and end give a single entry.
                    while (dtTo >= dtFrom)
                    {
                        // The Contains test keeps each date in the list at most once. The list is
                        // later used as the set of keys for the sync-time map.
                        if (!lstQueryDateTime.Contains(dtFrom))
                        {
                            lstQueryDateTime.Add(dtFrom);
                        }

                        // AddMonths clamps to the last valid day of a shorter month. Stepping from
                        // 31 Jan gives 28 or 29 Feb, and every later step keeps that smaller day.
                        dtFrom = dtFrom.AddMonths(1);
                    }

                    //判断返回
                    return lstQueryDateTime;
                });

            // The outer try only guards the step that builds the result. Failures during the
            // analysis are caught by the inner try, which logs them and lets the result step run
            // with whatever outputs were set before the failure.
            try
            {
                BackgroundWorker worker = sender as BackgroundWorker;
                // These four locals carry the output of whichever branch runs. strErrorMsg is set
                // only by the senior keyword import, strKeyword by the comparison reports,
                // arryByte by the Excel download, and strFluxAnalysis by the export reports. Any
                // that a branch does not set stay empty or null in the final tuple.
                string strErrorMsg = "";
                string strKeyword = "";
                byte[] arryByte = null;
                string strFluxAnalysis = "";

                try
                {
                    // The argument must be a string array. A wrong type throws here, is logged by
                    // the inner catch, and then throws again when the result step casts it a
                    // second time, where the outer catch logs it and no result is set.
                    string[] strArray = (string[])e.Argument;
                    if (strArray.Length > 0)
                    {
                        // string.CompareTo is a culture-aware ordering, so this branch runs when
                        // the first element sorts before cst_DownLoad. It is taken when CompareTo
                        // returns exactly -1. Elements that sort at or after it fall through to
                        // the analysis and export paths.
                        if (strArray[0].CompareTo(PublicConst.cst_DownLoad) == -1)
                        {
                            if (strArray.Length < 3)
                            {
                                // Returning here leaves e.Result unset, so the completion handler
                                // receives null instead of a tuple.
                                return;
                            }

                            // In the download path, element 1 names the report and element 2 holds
                            // the province ID. An empty ID also ends the work without a result.
                            ReportType reportType = GetReportType(strArray[1]);
                            string strProvinceID = strArray[2];

                            if (strProvinceID.Length == 0)
                            {
                                return;
                            }

                            string strChooseID = strArray[3];
                            if (strChooseID != null && strChooseID.Length > 0)
                            {
                                // Before the ID is passed to GetExcelByte, each cst_Dollar in the
                                // chosen-ID text is replaced with cst_UIR.
                                strChooseID = strChooseID.Replace(PublicConst.cst_Dollar, PublicConst.cst_UIR);
                            }

                            // Without the download permission, arryByte stays null and the tuple
                            // carries no workbook bytes, but a result is still produced.
                            if (PublicClass.LRDownLoadExcelPurview)
                            {
                                arryByte = GetExcelByte(reportType, strProvinceID, strChooseID);
                            }
                        }
                        else
                        {
                            ReportType reportType;
                            TimeType timeType;
                            DateTime dtBegin;
                            DateTime dtEnd;
                            List<DateTime> lstTime;
                            Action<string> actMsg;
                            // This path covers first elements that sort at or after cst_DownLoad
                            // but before cst_DownLoad_Pic. Here element 0 names the report,
                            // element 1 the time granularity and element 2 the date range.
                            if (strArray[0].CompareTo(PublicConst.cst_DownLoad_Pic) == -1)
                            {
                                reportType = GetReportType(strArray[0]);
                                // Only the exact text "0" selects daily grouping. Any other value,
                                // including an empty string, selects hourly grouping.
                                timeType = strArray[1].Equals("0") ? TimeType.Date : TimeType.Hour;
                                // SplitDateRange fills both ends from the single range text. The
                                // branches below test the results against DateTime.MinValue before
                                // running the flux, chat and colligate analyses.
                                PublicClass.SplitDateRange(strArray[2], out dtBegin, out dtEnd);

                                if (reportType == ReportType.Flux)
                                {
                                    // The analysis runs only when both ends are above
                                    // DateTime.MinValue. If either is not, this report type
                                    // produces no analysis, while the result tuple is still built
                                    // from the original arguments.
                                    if (dtBegin > DateTime.MinValue && dtEnd > DateTime.MinValue)
                                    {
                                        FluxAnalysis(timeType, dtBegin, dtEnd, worker);
                                    }
                                }
                                else if (reportType == ReportType.Chat)
                                {
                                    if (dtBegin > DateTime.MinValue && dtEnd > DateTime.MinValue)
                                    {
                                        ChatAnalysis(timeType, dtBegin, dtEnd, worker);
                                    }
                                }
                                else if (reportType == ReportType.Colligate)
                                {
                                    if (dtBegin > DateTime.MinValue && dtEnd > DateTime.MinValue)
                                    {
                                        ColligateAnalysis(timeType, dtBegin, dtEnd, worker);
                                    }
                                }
                                else if (reportType == ReportType.Keyword)
                                {
                                    // The keyword and operator analyses below take the parsed
                                    // dates without the MinValue test that guards the flux, chat
                                    // and colligate branches.
                                    KeywordData clsKeyword = new KeywordData();
                                    clsKeyword.KeywordAnalysis(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.OperatorFirst)
                                {
                                    OperatorFirstData clsOperator = new OperatorFirstData();
                                    clsOperator.OperatorFirstAnalysis(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.AllOperator)
                                {
                                    AllOperatorData clsOperator = new AllOperatorData();
                                    clsOperator.AllOperatorAnalysis(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.SeniorKeyword)
                                {
                                    // A three-element senior keyword request carries no file to
                                    // import. It only runs the cst_JS_Senior_Search script in the
                                    // main browser and returns without setting e.Result.
                                    if (strArray.Length == 3)
                                    {
                                        if (frmMainObj.CefBrowser != null)
                                        {
                                            frmMainObj.CefBrowser.ExecuteScriptAsync(PublicConst.cst_JS_Senior_Search, ResultType.Real);
                                        }
                                        return;
                                    }

                                    // Reports a senior keyword error to the user. It first waits,
                                    // polling every 100 ms, until UICommonMethod.IsFlashFormNull
                                    // reports true, and only then runs the search script and shows
                                    // an OK dialog. The loop has no timeout, so the calling thread
                                    // stays here as long as that check returns false.
                                    actMsg = new Action<string>((strMsg) =>
                                    {
                                        do
                                        {
                                            if (UICommonMethod.IsFlashFormNull())
                                            {
                                                if (frmMainObj.CefBrowser != null)
                                                {
                                                    frmMainObj.CefBrowser.ExecuteScriptAsync(PublicConst.cst_JS_Senior_Search, ResultType.Real);
                                                }

                                                UICommonMethod.ShowDialog(PublicConst.cst_ExecOperateWaitingFlashMsg,
                                                    strMsg,
                                                    FormMsgType.MsgBox_OK);
                                                return;
                                            }
                                            else
                                            {
                                                Thread.Sleep(100);
                                            }
                                        }
                                        while (true);
                                    });

                                    // For a file import, element 1 is the current SID and element
                                    // 2 is the Base64-encoded path of the Excel file.
                                    string strCurSID = strArray[1];
                                    string strKeywordDate = PublicClass.Base64Decode(strArray[2]);

                                    int nCurSID = 0;
                                    // TryParse leaves nCurSID at 0 when the text is not a valid
                                    // integer. Bad input and a literal "0" therefore take the same
                                    // error path below.
                                    Int32.TryParse(strCurSID, out nCurSID);

                                    // Each validation failure shows its own tip and then sets
                                    // e.Result to a tuple whose only parameter is
                                    // cst_Export_Error. Returning here skips the cancellation
                                    // check and the normal result assembly.
                                    if (nCurSID == 0)
                                    {
                                        actMsg(PublicConst.cst_MsgTips_ImportExcel);
                                        e.Result = new Tuple<string[], string, byte[]>(new string[] { PublicConst.cst_Export_Error }, strFluxAnalysis, arryByte);
                                        return;
                                    }

                                    if (strKeywordDate.Length == 0)
                                    {
                                        actMsg(PublicConst.cst_MsgTips_ImportExcel2);
                                        e.Result = new Tuple<string[], string, byte[]>(new string[] { PublicConst.cst_Export_Error }, strFluxAnalysis, arryByte);
                                        return;
                                    }

                                    if (!File.Exists(strKeywordDate))
                                    {
                                        actMsg(PublicConst.cst_MsgTips_ImportExcel3);
                                        e.Result = new Tuple<string[], string, byte[]>(new string[] { PublicConst.cst_Export_Error }, strFluxAnalysis, arryByte);
                                        return;
                                    }

                                    // Opens the file for reading with FileShare.None to test
                                    // whether any other process holds it. The stream is closed in
                                    // the finally block straight away, so afterwards fs is
                                    // non-null only if the open succeeded.
                                    FileStream fs = null;
                                    try
                                    {
                                        try
                                        {
                                            // Any exception from the constructor, such as a
                                            // locked, missing or denied file, is swallowed,
                                            // leaving fs null.
                                            fs = new FileStream(strKeywordDate, FileMode.Open, FileAccess.Read, FileShare.None);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    finally
                                    {
                                        if (fs != null)
                                        {
                                            fs.Close();
                                        }
                                    }

                                    // A null fs means the exclusive open failed, so the import
                                    // stops with the fourth tip and an error result instead of
                                    // trying to read a file that is in use.
                                    if (fs == null)
                                    {
                                        actMsg(PublicConst.cst_MsgTips_ImportExcel4);
                                        e.Result = new Tuple<string[], string, byte[]>(new string[] { PublicConst.cst_Export_Error }, strFluxAnalysis, arryByte);
                                        return;
                                    }

                                    // The page is told to go to the query view before the import
                                    // starts, so this script runs ahead of
                                    // SeniorQueryDataFromExcel.
                                    if (frmMainObj.CefBrowser != null)
                                    {
                                        frmMainObj.CefBrowser.ExecuteScriptAsync(PublicConst.cst_JS_PageGotoQueryID, ResultType.Real);
                                    }

                                    SeniorKeywordData clsSenior = new SeniorKeywordData();
                                    string strParam = clsSenior.SeniorQueryDataFromExcel(strKeywordDate, nCurSID, worker);

                                    // Packs the request name, the cst_Senior_Search marker and the
                                    // import's return value with cst_VBarVBar. When the result is
                                    // assembled, this string is split by cst_Sign_VHLine into the
                                    // parameter array the UI receives.
                                    strErrorMsg = strArray[0] + PublicConst.cst_VBarVBar + PublicConst.cst_Senior_Search + PublicConst.cst_VBarVBar + strParam;
                                }
                            }
                            else
                            {
                                // This path handles first elements that sort at or after
                                // cst_DownLoad_Pic: exports and comparison reports. Here element 2
                                // is always the main date range, and the month keys from
                                // fSyncLogInfo decide whether a resync is needed.
                                reportType = GetReportType(strArray[0]);
                                PublicClass.SplitDateRange(strArray[2], out dtBegin, out dtEnd);
                                lstTime = fSyncLogInfo(dtBegin, dtEnd);

                                bool blRefresh = false;
                                // A resync is needed when any month key has never been synced, or
                                // when its last sync is at least m_nSyncLRDataIntervalMinute
                                // minutes old. The loop stops at the first such key. For example,
                                // with a 30-minute interval, a key synced 45 minutes ago triggers
                                // a refresh.
                                foreach (DateTime t in lstTime)
                                {
                                    bool blIfExecute = !m_dicSyncLRDataTime.ContainsKey(t);

                                    if (blIfExecute)
                                    {
                                        blRefresh = true;
                                        break;
                                    }
                                    else if ((DateTime.Now - m_dicSyncLRDataTime[t]) >= TimeSpan.FromMinutes(m_nSyncLRDataIntervalMinute))
                                    {
                                        blRefresh = true;
                                        break;
                                    }
                                }

                                if (blRefresh)
                                {
                                    // The flag is raised before SyncLRData is called so the wait
                                    // below sees it as true. The loop relies on other code
                                    // clearing m_bIsSyncLRData when the sync finishes, and it
                                    // polls every 100 ms until then.
                                    m_bIsSyncLRData = true;

                                    this.SetDataStausLable(PublicConst.cst_SyncLRDataTips);

                                    SyncLRData(dtBegin, dtEnd);

                                    while (m_bIsSyncLRData)
                                    {
                                        Thread.Sleep(100);
                                    }

                                    // The status label is cleared only after the wait ends, so it
                                    // shows the sync tip for the whole time the worker is blocked.
                                    this.SetDataStausLable(PublicConst.cst_NullStr);

                                    // Every month key in the range, not just the stale ones, is
                                    // stamped with the current time. Another request for the same
                                    // range within the interval then skips the sync.
                                    foreach (DateTime t in lstTime)
                                    {
                                        if (!m_dicSyncLRDataTime.ContainsKey(t))
                                        {
                                            m_dicSyncLRDataTime.Add(t, DateTime.Now);
                                        }
                                        else
                                        {
                                            m_dicSyncLRDataTime[t] = DateTime.Now;
                                        }
                                    }
                                }

                                // Each export report below creates a fresh data object, calls its
                                // Analysis method and then the matching Export method on that same
                                // instance. The returned text becomes strFluxAnalysis, the second
                                // item of the result tuple.
                                if (reportType == ReportType.FluxSource)
                                {
                                    FluxData clsFluxData = new FluxData();
                                    clsFluxData.FluxSourceAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsFluxData.ExportFluxSource(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.FluxDomain)
                                {
                                    FluxData clsFluxData = new FluxData();
                                    clsFluxData.FluxDomainAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsFluxData.ExportFluxDomain(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.FluxArea)
                                {
                                    FluxData clsFluxData = new FluxData();
                                    clsFluxData.FluxAreaAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsFluxData.ExportFluxArea(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.ChatSource)
                                {
                                    ChatData clsChatData = new ChatData();
                                    clsChatData.ChatSourceAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsChatData.ExportChatSource(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.ChatTalkPage)
                                {
                                    ChatData clsChatData = new ChatData();
                                    clsChatData.ChatTalkPageAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsChatData.ExportChatTalkPage(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.ChatArea)
                                {
                                    ChatData clsChatData = new ChatData();
                                    clsChatData.ChatAreaAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsChatData.ExportChatArea(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.ChatDepartment)
                                {
                                    ChatData clsChatData = new ChatData();
                                    clsChatData.ChatDepartmentAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsChatData.ExportChatDepartment(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.OperatorQuality ||
                                    reportType == ReportType.OperatorTalkEvaluate ||
                                    reportType == ReportType.OperatorTalkMark)
                                {
                                    // The three operator quality reports share a single
                                    // OperatorQualityAnalysis call and differ only in which export
                                    // runs afterwards. A ReportType that is none of the first two
                                    // falls through to ExportOperatorTalkMark.
                                    AllOperatorData clsAllOperatorData = new AllOperatorData();
                                    clsAllOperatorData.OperatorQualityAnalysis(dtBegin, dtEnd, worker);

                                    if (reportType == ReportType.OperatorQuality)
                                    {
                                        strFluxAnalysis = clsAllOperatorData.ExportOperatorQuality(dtBegin, dtEnd, worker);
                                    }
                                    else if (reportType == ReportType.OperatorTalkEvaluate)
                                    {
                                        strFluxAnalysis = clsAllOperatorData.ExportOperatorTalkEvaluate(dtBegin, dtEnd, worker);
                                    }
                                    else
                                    {
                                        strFluxAnalysis = clsAllOperatorData.ExportOperatorTalkMark(dtBegin, dtEnd, worker);
                                    }
                                }
                                else if (reportType == ReportType.OperatorFirstNew)
                                {
                                    AllOperatorData clsOperatorAnalysis = new AllOperatorData();
                                    clsOperatorAnalysis.OperatorFirstNewAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsOperatorAnalysis.ExportOperatorFirstNew(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.OperatorInNew)
                                {
                                    AllOperatorData clsOperatorAnalysis = new AllOperatorData();
                                    clsOperatorAnalysis.OperatorInNewAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsOperatorAnalysis.ExportOperatorInNew(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.IntegratedSource)
                                {
                                    ColligateData clsColligate = new ColligateData();
                                    clsColligate.IntegratedSourceAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsColligate.ExportIntegratedSource(dtBegin, dtEnd, worker);

                                }
                                else if (reportType == ReportType.IntegratedDomain)
                                {
                                    ColligateData clsColligate = new ColligateData();
                                    clsColligate.IntegratedDomainAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsColligate.ExportIntegratedDomain(dtBegin, dtEnd, worker);

                                }
                                else if (reportType == ReportType.IntegratedDepartment)
                                {
                                    ColligateData clsColligate = new ColligateData();
                                    clsColligate.IntegratedDepartmentAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsColligate.ExportIntegratedDepartment(dtBegin, dtEnd, worker);

                                }
                                else if (reportType == ReportType.IntegratedArea)
                                {
                                    ColligateData clsColligate = new ColligateData();
                                    clsColligate.IntegratedAreaAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsColligate.ExportIntegratedArea(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.KeywordAnalysis)
                                {
                                    KeywordData clsKeyword = new KeywordData();
                                    clsKeyword.KeywordKeywordAnalysis(dtBegin, dtEnd, worker);

                                    // Keyword exports carry extra fields: element 3 is the parent
                                    // name, 4 the senior keyword, 5 the input text, 6 the text
                                    // length and 7 the order. Length and order fall back to 0 when
                                    // they are not valid integers.
                                    string strKeywordParentName = strArray[3];
                                    string strSeniorKeyword = strArray[4];
                                    string strInput = strArray[5];
                                    int nTextLength = 0;
                                    Int32.TryParse(strArray[6], out nTextLength);
                                    int nOrder = 0;
                                    Int32.TryParse(strArray[7], out nOrder);

                                    strFluxAnalysis = clsKeyword.KeywordExport(dtBegin, dtEnd, strKeywordParentName, strSeniorKeyword, strInput, nTextLength, nOrder, worker);
                                }
                                else if (reportType == ReportType.FluxDay || reportType == ReportType.FluxTime)
                                {
                                    // Day and hour reports of one family share a single time
                                    // analysis, and the ReportType then picks the daily or the
                                    // hourly export.
                                    FluxData clsFluxData = new FluxData();
                                    clsFluxData.FluxTimeAnalysis(dtBegin, dtEnd, worker);

                                    if (reportType == ReportType.FluxDay)
                                    {
                                        strFluxAnalysis = clsFluxData.ExportFluxDay(dtBegin, dtEnd, worker);
                                    }
                                    else
                                    {
                                        strFluxAnalysis = clsFluxData.ExportFluxTime(dtBegin, dtEnd, worker);
                                    }
                                }
                                else if (reportType == ReportType.ChatDay || reportType == ReportType.ChatTime)
                                {
                                    ChatData clsChatData = new ChatData();
                                    clsChatData.ChatTimeAnalysis(dtBegin, dtEnd, worker);

                                    if (reportType == ReportType.ChatDay)
                                    {
                                        strFluxAnalysis = clsChatData.ExportChatDay(dtBegin, dtEnd, worker);
                                    }
                                    else
                                    {
                                        strFluxAnalysis = clsChatData.ExportChatTime(dtBegin, dtEnd, worker);
                                    }
                                }
                                else if (reportType == ReportType.IntegratedDay || reportType == ReportType.IntegratedTime)
                                {
                                    ColligateData clsColligateData = new ColligateData();
                                    clsColligateData.IntegratedTimeAnalysis(dtBegin, dtEnd, worker);

                                    if (reportType == ReportType.IntegratedDay)
                                    {
                                        strFluxAnalysis = clsColligateData.ExportIntegratedDay(dtBegin, dtEnd, worker);
                                    }
                                    else
                                    {
                                        strFluxAnalysis = clsColligateData.ExportIntegratedTime(dtBegin, dtEnd, worker);
                                    }
                                }
                                else if (reportType == ReportType.VoiceDay || reportType == ReportType.VoiceTime)
                                {
                                    VoiceData clsVoiceData = new VoiceData();
                                    clsVoiceData.VoiceTimeAnalysis(dtBegin, dtEnd, worker);

                                    if (reportType == ReportType.VoiceDay)
                                    {
                                        strFluxAnalysis = clsVoiceData.ExportVoiceDay(dtBegin, dtEnd, worker);
                                    }
                                    else
                                    {
                                        strFluxAnalysis = clsVoiceData.ExportVoiceTime(dtBegin, dtEnd, worker);
                                    }
                                }
                                else if (reportType == ReportType.VoiceSource)
                                {
                                    VoiceData clsVoiceData = new VoiceData();
                                    clsVoiceData.VoiceSourceAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsVoiceData.ExportVoiceSource(dtBegin, dtEnd, worker);
                                }
                                else if (reportType == ReportType.VoiceDomain)
                                {
                                    VoiceData clsVoiceData = new VoiceData();
                                    clsVoiceData.VoiceDomainAnalysis(dtBegin, dtEnd, worker);

                                    strFluxAnalysis = clsVoiceData.ExportVoiceDomain(dtBegin, dtEnd, worker);
                                }
                                else
                                {
                                    // The remaining types are comparison reports, and the argument
                                    // count chooses the form. With six elements, elements 3 to 5
                                    // are three compare-date strings used with the main range
                                    // alone. Any other ReportType or element count leaves
                                    // strKeyword empty.
                                    if (strArray.Length == 6)
                                    {
                                        string strCompareDateOne = strArray[3];
                                        string strCompareDateTwo = strArray[4];
                                        string strCompareDateThree = strArray[5];

                                        if (reportType == ReportType.FluxSS)
                                        {
                                            // Only "0" means daily. The two branches below cover
                                            // both values of the ternary, so one of them always
                                            // runs for these report types.
                                            TimeType theSelectType = strArray[1].Equals("0") ? TimeType.Date : TimeType.Hour;

                                            if (theSelectType == TimeType.Date)
                                            {
                                                // The static GetAndSave method returns the daily
                                                // rows for the range and the three compare dates.
                                                // They are serialized to JSON and joined with the
                                                // request name and granularity, placing
                                                // cst_Sign_VHText between fields, into the string
                                                // that becomes the result parameters.
                                                List<FluxDate> lstReportOne = FluxData.GetAndSaveFluxDay_SS(dtBegin, dtEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, worker);

                                                string strReportOne = PublicClass.JsonSerializer(lstReportOne);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportOne });
                                            }
                                            else if (theSelectType == TimeType.Hour)
                                            {
                                                List<FluxHour> lstReportHour = FluxData.GetAndSaveFluxHour_SS(dtBegin, dtEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, worker);

                                                string strReportHour = PublicClass.JsonSerializer(lstReportHour);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportHour });
                                            }
                                        }
                                        else if (reportType == ReportType.ChatSS)
                                        {
                                            TimeType theSelectType = strArray[1].Equals("0") ? TimeType.Date : TimeType.Hour;

                                            if (theSelectType == TimeType.Date)
                                            {
                                                List<ChatDate> lstReportOne = ChatData.GetAndSaveChatDay_SS(dtBegin, dtEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, worker);

                                                string strReportOne = PublicClass.JsonSerializer(lstReportOne);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportOne });
                                            }
                                            else if (theSelectType == TimeType.Hour)
                                            {
                                                List<ChatHour> lstReportHour = ChatData.GetAndSaveChatHour_SS(dtBegin, dtEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, worker);

                                                string strReportHour = PublicClass.JsonSerializer(lstReportHour);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportHour });
                                            }
                                        }
                                        else if (reportType == ReportType.ColligateSS)
                                        {
                                            TimeType theSelectType = strArray[1].Equals("0") ? TimeType.Date : TimeType.Hour;

                                            if (theSelectType == TimeType.Date)
                                            {
                                                // Unlike the flux and chat comparisons, the
                                                // colligate queries also receive the form's _sidkind
                                                // value.
                                                List<ColligateDate> lstReportOne = ColligateData.ThreadGetColligateDay(dtBegin, dtEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, _sidkind, worker);

                                                string strReportOne = PublicClass.JsonSerializer(lstReportOne);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportOne });
                                            }
                                            else if (theSelectType == TimeType.Hour)
                                            {
                                                List<ColligateHour> lstReportHour = ColligateData.ThreadGetColligateHour(dtBegin, dtEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, _sidkind, worker);

                                                string strReportHour = PublicClass.JsonSerializer(lstReportHour);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportHour });
                                            }
                                        }
                                        else if (reportType == ReportType.KeywordSS)
                                        {
                                            KeywordData clsKeywordData = new KeywordData();
                                            string strParam = clsKeywordData.KeywordSSAnalysis(dtBegin, dtEnd, strCompareDateOne, strCompareDateTwo, strCompareDateThree, worker);

                                            // The keyword, first-operator and all-operator
                                            // comparisons wrap their returned parameter text
                                            // between cst_Sign_FourVHText and cst_Sign_FiveVHText
                                            // instead of serializing row lists. They do not
                                            // include the granularity element.
                                            strKeyword = string.Join(PublicConst.cst_VBarVBar, strArray[0], PublicConst.cst_Sign_FourVHText, strParam.ToString(), PublicConst.cst_Sign_FiveVHText);
                                        }
                                        else if (reportType == ReportType.OperatorFirstSS)
                                        {
                                            OperatorFirstData clsOperatorFirstData = new OperatorFirstData();
                                            string strParam = clsOperatorFirstData.OperatorFirstSSAnalysis(dtBegin, dtEnd, strCompareDateOne, strCompareDateTwo, strCompareDateThree, worker);

                                            strKeyword = string.Join(PublicConst.cst_VBarVBar, strArray[0], PublicConst.cst_Sign_FourVHText, strParam.ToString(), PublicConst.cst_Sign_FiveVHText);
                                        }
                                        else if (reportType == ReportType.AllOperatorSS)
                                        {
                                            AllOperatorData clsAllOperatorData = new AllOperatorData();
                                            string strParam = clsAllOperatorData.AllOperatorSSAnalysis(dtBegin, dtEnd, strCompareDateOne, strCompareDateTwo, strCompareDateThree, worker);

                                            strKeyword = string.Join(PublicConst.cst_VBarVBar, strArray[0], PublicConst.cst_Sign_FourVHText, strParam.ToString(), PublicConst.cst_Sign_FiveVHText);
                                        }
                                    }
                                    else if (strArray.Length == 7)
                                    {
                                        // With seven elements, element 3 is a second date range to
                                        // compare against the main one, and elements 4 to 6 are
                                        // the three compare-date strings.
                                        DateTime dtCompareBegin;
                                        DateTime dtCompareEnd;
                                        PublicClass.SplitDateRange(strArray[3], out dtCompareBegin, out dtCompareEnd);
                                        string strCompareDateOne = strArray[4];
                                        string strCompareDateTwo = strArray[5];
                                        string strCompareDateThree = strArray[6];

                                        if (reportType == ReportType.FluxSS)
                                        {
                                            TimeType theSelectType = strArray[1].Equals("0") ? TimeType.Date : TimeType.Hour;

                                            if (theSelectType == TimeType.Date)
                                            {
                                                List<FluxDate> lstReportOne = null;
                                                List<FluxDate> lstReportTwo = null;
                                                // The ref overload fills two lists, one for the main
                                                // range and one for the compare range, and both are
                                                // serialized. The daily form also appends both start
                                                // dates through DateTime.ToString, so their text
                                                // follows the current culture's default format.
                                                FluxData.GetAndSaveFluxDay_SS(dtBegin, dtEnd, dtCompareBegin, dtCompareEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, ref lstReportOne, ref lstReportTwo, worker);

                                                string strReportOne = PublicClass.JsonSerializer(lstReportOne);
                                                string strReportTwo = PublicClass.JsonSerializer(lstReportTwo);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportOne, PublicConst.cst_Sign_VHText, strReportTwo,
                                                    PublicConst.cst_Sign_VHText, dtBegin.ToString(), PublicConst.cst_Sign_VHText, dtCompareBegin.ToString() });
                                            }
                                            else if (theSelectType == TimeType.Hour)
                                            {
                                                // The hourly two-range form joins the two serialized
                                                // lists without the start dates that the daily form
                                                // adds.
                                                List<FluxHour> lstReportOne = null;
                                                List<FluxHour> lstReportTwo = null;
                                                FluxData.GetAndSaveFluxHour_SS(dtBegin, dtEnd, dtCompareBegin, dtCompareEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, ref lstReportOne, ref lstReportTwo, worker);

                                                string strReportOne = PublicClass.JsonSerializer(lstReportOne);
                                                string strReportTwo = PublicClass.JsonSerializer(lstReportTwo);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportOne, PublicConst.cst_Sign_VHText, strReportTwo });
                                            }
                                        }
                                        else if (reportType == ReportType.ChatSS)
                                        {
                                            TimeType theSelectType = strArray[1].Equals("0") ? TimeType.Date : TimeType.Hour;

                                            if (theSelectType == TimeType.Date)
                                            {
                                                List<ChatDate> lstReportOne = null;
                                                List<ChatDate> lstReportTwo = null;
                                                ChatData.GetAndSaveChatDay_SS(dtBegin, dtEnd, dtCompareBegin, dtCompareEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, ref lstReportOne, ref lstReportTwo, worker);

                                                string strReportOne = PublicClass.JsonSerializer(lstReportOne);
                                                string strReportTwo = PublicClass.JsonSerializer(lstReportTwo);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportOne, PublicConst.cst_Sign_VHText, strReportTwo,
                                                    PublicConst.cst_Sign_VHText, dtBegin.ToString(), PublicConst.cst_Sign_VHText, dtCompareBegin.ToString() });
                                            }
                                            else if (theSelectType == TimeType.Hour)
                                            {
                                                List<ChatHour> lstReportOne = null;
                                                List<ChatHour> lstReportTwo = null;
                                                ChatData.GetAndSaveChatHour_SS(dtBegin, dtEnd, dtCompareBegin, dtCompareEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, ref lstReportOne, ref lstReportTwo, worker);

                                                string strReportOne = PublicClass.JsonSerializer(lstReportOne);
                                                string strReportTwo = PublicClass.JsonSerializer(lstReportTwo);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportOne, PublicConst.cst_Sign_VHText, strReportTwo });
                                            }
                                        }
                                        else if (reportType == ReportType.ColligateSS)
                                        {
                                            TimeType theSelectType = strArray[1].Equals("0") ? TimeType.Date : TimeType.Hour;

                                            if (theSelectType == TimeType.Date)
                                            {
                                                List<ColligateDate> lstReportOne = null;
                                                List<ColligateDate> lstReportTwo = null;
                                                ColligateData.ThreadGetColligateCompareDay(dtBegin, dtEnd, dtCompareBegin, dtCompareEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, ref lstReportOne, ref lstReportTwo, _sidkind, worker);

                                                string strReportOne = PublicClass.JsonSerializer(lstReportOne);
                                                string strReportTwo = PublicClass.JsonSerializer(lstReportTwo);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportOne, PublicConst.cst_Sign_VHText, strReportTwo,
                                                    PublicConst.cst_Sign_VHText, dtBegin.ToString(), PublicConst.cst_Sign_VHText, dtCompareBegin.ToString() });
                                            }
                                            else if (theSelectType == TimeType.Hour)
                                            {
                                                List<ColligateHour> lstReportOne = null;
                                                List<ColligateHour> lstReportTwo = null;
                                                ColligateData.ThreadGetColligateCompareHour(dtBegin, dtEnd, dtCompareBegin, dtCompareEnd,
                                                    strCompareDateOne, strCompareDateTwo, strCompareDateThree, ref lstReportOne, ref lstReportTwo, _sidkind, worker);

                                                string strReportOne = PublicClass.JsonSerializer(lstReportOne);
                                                string strReportTwo = PublicClass.JsonSerializer(lstReportTwo);
                                                strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                    strArray[1], PublicConst.cst_Sign_VHText, strReportOne, PublicConst.cst_Sign_VHText, strReportTwo });
                                            }
                                        }
                                        else if (reportType == ReportType.OperatorFirstSS)
                                        {
                                            OperatorFirstData clsOperatorFirstData = new OperatorFirstData();
                                            string strParam = clsOperatorFirstData.OperatorFirstSSAnalysis(dtBegin, dtEnd, dtCompareBegin, dtCompareEnd,
                                                strCompareDateOne, strCompareDateTwo, strCompareDateThree, worker);

                                            // Two-range operator comparisons include the raw main
                                            // and compare range texts, elements 2 and 3, ahead of
                                            // the wrapped parameter text.
                                            strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                strArray[2], PublicConst.cst_Sign_VHText, strArray[3], PublicConst.cst_Sign_FourVHText, strParam.ToString(), PublicConst.cst_Sign_FiveVHText });
                                        }
                                        else if (reportType == ReportType.AllOperatorSS)
                                        {
                                            AllOperatorData clsAllOperatorData = new AllOperatorData();
                                            string strParam = clsAllOperatorData.AllOperatorSSAnalysis(dtBegin, dtEnd, dtCompareBegin, dtCompareEnd,
                                                strCompareDateOne, strCompareDateTwo, strCompareDateThree, worker);

                                            strKeyword = string.Join(PublicConst.cst_VBarVBar, new string[] { strArray[0], PublicConst.cst_Sign_VHText,
                                                strArray[2], PublicConst.cst_Sign_VHText, strArray[3], PublicConst.cst_Sign_FourVHText, strParam.ToString(), PublicConst.cst_Sign_FiveVHText });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Analysis failures are only logged here. Execution continues to the result
                    // step, so the UI still gets a tuple built from whatever was produced before
                    // the exception.
                    LogManager.WriteLog(LogFile.Error, "FluxAnalysis.error001:" + ex.ToString());
                }

                // When cancellation was requested, only e.Cancel is set and e.Result stays unset.
                // The completion handler must check Cancelled before it reads the result.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                }
                else
                {
                    string[] strArray = (string[])e.Argument;
                    // The argument is read again here because the earlier array is scoped to the
                    // inner try. Element 0 decides which packed string, if any, replaces the raw
                    // arguments as the parameter list.
                    ReportType reportType = GetReportType(strArray[0]);

                    string[] strParams;
                    if (reportType == ReportType.SeniorKeyword)
                    {
                        // For senior keyword imports, the parameters come from splitting the
                        // import summary. If the import did not run, strErrorMsg is empty, and
                        // splitting it gives one empty element.
                        strParams = strErrorMsg.Split(PublicConst.cst_Sign_VHLine);
                    }
                    else if (reportType == ReportType.SeniorKeywordSS
                        || reportType == ReportType.KeywordSS
                        || reportType == ReportType.FluxSS
                        || reportType == ReportType.ChatSS
                        || reportType == ReportType.ColligateSS
                        || reportType == ReportType.OperatorFirstSS
                        || reportType == ReportType.AllOperatorSS)
                    {
                        // Comparison reports return the split of strKeyword, so the UI receives
                        // the request name, the granularity and the JSON or parameter blocks as
                        // separate elements.
                        strParams = strKeyword.Split(PublicConst.cst_Sign_VHLine);
                    }
                    else
                    {
                        // All other reports echo the original argument array back, so the
                        // completion handler can tell which request produced the export text or
                        // workbook bytes in the other two tuple items.
                        strParams = strArray;
                    }

                    Tuple<string[], string, byte[]> result = new Tuple<string[], string, byte[]>(strParams, strFluxAnalysis, arryByte);
                    e.Result = result;
                }
            }
            catch (Exception ex)
            {
                // Catches failures in the result step itself, such as a bad argument cast. In that
                // case the error is logged and the handler finishes without setting e.Result.
                LogManager.WriteLog(LogFile.Error, "bgw_fluxAnalysis_DoWork.error:" + ex.ToString());
            }
        }

        #endregion
    }
}
