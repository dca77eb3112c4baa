/*
 * Runs the report work for the form's background worker, choosing the job from the first element
 * of the string array passed as its argument: an Excel export, one of the older analyses, or a
 * report whose data is synced and returned as JSON. For the JSON reports, a cache of per-month
 * sync times decides whether a full data sync runs first. While that sync runs, the page shows a
 * sync window and the worker polls a shared flag. Each report branch builds a fresh data object,
 * usually calls its StartSync method before the matching Get method, and stores the outcome in one
 * of three locals. At the end these locals are packed into a Tuple for the completed handler,
 * unless cancellation was requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Web;
using CymeRia.Code;
using CymeRia.Code.ReportData;
using CymeRia.Code.ReportModel;

namespace CymeRia
{
    public partial class frmLRReport : Net.HtmlUI.HtmlUIForm
    {
        /// <summary>
        /// Expects e.Argument to be a string[] whose element 0 is a report code read by
        /// GetReportType, or -1 for an export; the meaning and count of the later elements depend
        /// on that code. Every early return inside the inner try leaves the whole handler, not just
        /// the branch, so e.Result is never assigned on those paths and the completed handler sees
        /// no Result.
        /// </summary>
        private void bgw_fluxAnalysis_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            //处理时间所在月连续包含
            Func<DateTime, DateTime, List<DateTime>> GetAllMonth = (dtOne, dtTwo) =>
            {
                // Formatting to year-month and parsing the text back drops the day and the time,
                // so every value lands on midnight of the 1st. The parse uses the current culture.
                // This normalization is what lets these values act as keys in m_dicSyncLRDataTime,
                // where an unnormalized date would never match a stored month.
                DateTime dt1 = Convert.ToDateTime(dtOne.ToString("yyyy-MM"));
                DateTime dt2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM"));
                List<DateTime> lstDate = new List<DateTime>();
                // Swap so that the loop always walks forward; two dates in the same month give a
                // single entry.
                if (dt1 > dt2)
                {
                    DateTime datetemp = dt1;
                    dt1 = dt2;
                    dt2 = datetemp;
                }
                // The end month is included. AddMonths on a 1st always lands on the next 1st, so
                // dt1 passes dt2 and the loop ends.
                while (dt2 >= dt1)
                {
                    if (!lstDate.Contains(dt1))
                    {
                        lstDate.Add(dt1);
                    }
                    dt1 = dt1.AddMonths(1);
                }
                return lstDate;
            };
            try
            {
                // This is null when the sender is not a BackgroundWorker. The later
                // CancellationPending read then throws, and the outer handler catches it.
                BackgroundWorker bkWorker = sender as BackgroundWorker;

                // result carries the senior keyword reply and result2 the advanced query replies;
                // both are split on '|' at the end. returnList holds JSON for the synced reports.
                // Each keeps its empty start value when its branch does not run.
                string result = "", result2 = "";
                // Stays null unless the export branch runs with download permission.
                byte[] excelbyte = null;
                string returnList = "";

                try
                {
                    // An argument that is not a string[] throws here and is logged by the inner
                    // catch. The result stage then casts again, fails, and lands in the outer
                    // catch.
                    string[] arInfor = ((string[])e.Argument);

                    // An empty array skips every branch. It falls through to the result stage,
                    // where reading element 0 throws into the outer catch.
                    if (arInfor.Length > 0)
                    {
                        // Code -1 requests an Excel export. Element 1 is the report code, element
                        // 2 the condition and element 3 extra info.
                        if (PublicClass.ToInt(arInfor[0]) == -1)
                        {
                            // Fewer than three elements, or an empty condition below, ends the
                            // handler without setting a result.
                            if (arInfor.Length < 3)
                            {
                                return;
                            }
                            ReportType reportType = GetReportType(arInfor[1]);
                            String condition = arInfor[2];
                            if (condition.Length == 0)
                            {
                                return;
                            }
                            // ainfo is read from index 3, so this path expects at least four
                            // elements.
                            string ainfo = arInfor[3];
                            if (ainfo != null && ainfo.Length > 0)
                            {
                                // Every " - " separator becomes "~" before the text goes to
                                // GetExcelByte, so a value such as "a - b" arrives as "a~b". A
                                // null or empty ainfo is passed on unchanged.
                                ainfo = ainfo.Replace(" - ", "~");
                            }
                            // Without the download permission flag, excelbyte stays null, and the
                            // third item of the Tuple is null.
                            if (PublicClass.LRDownLoadExcelPurview)
                            {
                                excelbyte = GetExcelByte(reportType, condition, ainfo);
                            }
                        }
                        else
                        {
                            // Codes below 7 with exactly four elements take the older analysis
                            // path: code, time type, date range and one extra element. Any other
                            // shape goes to the else branch further down, even when the code is
                            // low. A non-numeric code is handled by PublicClass.ToInt, whose
                            // result decides the branch.
                            if (PublicClass.ToInt(arInfor[0]) < 7 && arInfor.Length == 4)
                            {
                                ReportType reportType = GetReportType(arInfor[0]);
                                // Only an exact match with the numeric text of TimeType.Date
                                // selects Date. Any other value in element 1, including an empty
                                // one, selects Hour.
                                TimeType typeTime = (TimeType)(arInfor[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour);

                                DateTime startDate, endDate;
                                // Element 2 holds the whole range as one string; the start and end
                                // come back through the out parameters.
                                PublicClass.SplitDateRange(arInfor[2], out startDate, out endDate);

                                // The flux, chat and colligate analyses run only when both dates
                                // differ from default(DateTime). The keyword and operator analyses
                                // below receive the dates unchecked. None of these older branches
                                // fills returnList, so the result stage only echoes the argument
                                // array back.
                                if (reportType == ReportType.Flux)
                                {
                                    if (startDate != default(DateTime) && endDate != default(DateTime))
                                    {
                                        FluxAnalysis(typeTime, startDate, endDate, bkWorker);
                                    }
                                }
                                else if (reportType == ReportType.Chat)
                                {
                                    if (startDate != default(DateTime) && endDate != default(DateTime))
                                    {
                                        ChatAnalysis(typeTime, startDate, endDate, bkWorker);
                                    }
                                }
                                else if (reportType == ReportType.Colligate)
                                {
                                    if (startDate != default(DateTime) && endDate != default(DateTime))
                                    {
                                        ColligateAnalysis(typeTime, startDate, endDate, bkWorker);
                                    }
                                }
                                else if (reportType == ReportType.Keyword)
                                {
                                    // The data objects in every branch are locals created for this
                                    // run, so nothing they hold outlives the handler call.
                                    KeywordData keywordData = new KeywordData();
                                    keywordData.StartSyncKeywordData(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.OperatorFirst)
                                {
                                    OperatorFirstData oper = new OperatorFirstData();
                                    oper.StartSyncOperatorFirstData(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.AllOperator)
                                {
                                    AllOperatorData all = new AllOperatorData();
                                    all.StartSyncAllOperatorData(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.SeniorKeyword)
                                {
                                    // Both the error alert and the return depend on the
                                    // main-iframe frame being present. When the frame is missing,
                                    // execution continues past this check.
                                    if (arInfor.Length != 3)
                                    {
                                        if (Chromium.Browser.GetFrame("main-iframe") != null)
                                        {
                                            Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("AlertErrorMsg(\"参数错误！\")");
                                            return;
                                        }
                                    }
                                    // Wraps the message in an AlertErrorMsg call run inside the
                                    // main-iframe frame and appends a full-width exclamation mark.
                                    // When the frame is missing, it does nothing. The message is
                                    // concatenated directly into the script text.
                                    Action<string> ShowErrorMSG = (strErrorMsg) =>
                                    {
                                        if (Chromium.Browser.GetFrame("main-iframe") != null)
                                        {
                                            Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("AlertErrorMsg(\"" + strErrorMsg + "！\")");
                                        }
                                    };

                                    // Element 1 is the template id and element 2 the URL-encoded
                                    // file path, which is decoded before use.
                                    string seniorIDvalue = arInfor[1];
                                    String condition = HttpUtility.UrlDecode(arInfor[2]);//解码

                                    int nseniorID;
                                    // An unparsable id leaves 0, so both text and an explicit zero
                                    // fail the template check below.
                                    int.TryParse(seniorIDvalue, out nseniorID);
                                    if (nseniorID == 0)
                                    {
                                        ShowErrorMSG("请选择模板！");
                                        // Each validation failure sets e.Cancel and then returns
                                        // from the handler. The completed handler therefore sees a
                                        // cancelled run with no Result.
                                        e.Cancel = true;
                                        return;
                                    }
                                    if (condition.Length == 0)
                                    {
                                        ShowErrorMSG("请选择文件！");
                                        e.Cancel = true;
                                        return;
                                    }
                                    // The path must exist before the lock probe below can tell a
                                    // missing file from a file in use.
                                    if (!File.Exists(condition))
                                    {
                                        ShowErrorMSG("文件不存在！");
                                        e.Cancel = true;
                                        return;
                                    }
                                    // Probes for an exclusive lock: opening with FileShare.None
                                    // fails while another process holds the file open. The stream
                                    // is closed at once in finally, but the variable keeps its
                                    // reference. So fs is null afterwards only when the
                                    // constructor threw.
                                    FileStream fs = null;
                                    try
                                    {
                                        fs = new FileStream(condition, FileMode.Open, FileAccess.Read, FileShare.None);
                                    }
                                    catch { }
                                    finally
                                    {
                                        if (fs != null)
                                        {
                                            fs.Close();
                                        }
                                    }
                                    // Any open failure reaches this message, not only a sharing
                                    // conflict; a permission error reports the same text.
                                    if (fs == null)
                                    {
                                        ShowErrorMSG("文件被占用，无法操作！");
                                        e.Cancel = true;
                                        return;
                                    }

                                    // Tells the page that the analysis has started before the
                                    // possibly long GetSeniorKeywordData call blocks this thread.
                                    if (Chromium.Browser.GetFrame("main-iframe") != null)
                                    {
                                        Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("StartAnalysisData()");
                                    }
                                    SeniorKeywordData keywordData = new SeniorKeywordData();
                                    // The worker is passed along with the path and template id.
                                    string seniorKeywordData = keywordData.GetSeniorKeywordData(condition, nseniorID, bkWorker);

                                    // The report code is prefixed with '|' so that the result
                                    // stage can split the string back into code and data. Any '|'
                                    // inside the data adds more pieces to that split.
                                    result = arInfor[0] + '|' + seniorKeywordData;
                                }
                            }
                            else
                            {
                                // This path takes every other code and array length. The time type
                                // in element 1 is read only by the advanced query branches.
                                ReportType reportType = GetReportType(arInfor[0]);

                                DateTime startDate, endDate;
                                // As in the older path, element 2 is the range.
                                PublicClass.SplitDateRange(arInfor[2], out startDate, out endDate);

                                //处理时间所在月连续包含
                                List<DateTime> ListDate = GetAllMonth.Invoke(startDate, endDate);

                                // A sync is needed when any covered month has never been synced,
                                // or was last synced more than m_nSyncLRDataIntervalMinute minutes
                                // ago. With an interval of 30 and a month stamped 40 minutes ago,
                                // the second test is true and the loop stops at that month.
                                bool bIsSyncData = false;
                                foreach (DateTime dtTemp in ListDate)
                                {
                                    if (!m_dicSyncLRDataTime.ContainsKey(dtTemp))
                                    {
                                        bIsSyncData = true;
                                        break;
                                    }
                                    else if (DateTime.Now > m_dicSyncLRDataTime[dtTemp].AddMinutes(m_nSyncLRDataIntervalMinute))
                                    {
                                        bIsSyncData = true;
                                        break;
                                    }
                                }

                                if (bIsSyncData)
                                {
                                    // The flag is set before SyncLRData starts. Other code must
                                    // clear it to end the wait below.
                                    m_bIsSyncLRData = true;
                                    // Shows the sync window on the page for the length of the
                                    // wait.
                                    ExecuteJavascript("OpenSyncLRDataWindow()");
                                    SyncLRData(startDate, endDate);

                                    // Polls every 100 ms on this worker thread, so the report
                                    // waits until the sync reports completion. Cancellation is not
                                    // checked while waiting.
                                    while (m_bIsSyncLRData)
                                    {
                                        Thread.Sleep(100);
                                    }
                                    // The window is closed only after the flag clears.
                                    ExecuteJavascript("CloseSyncLRDataWindow()");

                                    // Every covered month is stamped with the current time after
                                    // the sync, whether it was stale or not. The next request for
                                    // these months within the interval therefore skips the sync.
                                    foreach (DateTime dtTemp in ListDate)
                                    {
                                        if (!m_dicSyncLRDataTime.ContainsKey(dtTemp))
                                        {
                                            m_dicSyncLRDataTime.Add(dtTemp, DateTime.Now);
                                        }
                                        else
                                        {
                                            m_dicSyncLRDataTime[dtTemp] = DateTime.Now;
                                        }
                                    }
                                }


                                // From here on, each branch creates a new data object, calls its
                                // StartSync method for the range and then the matching Get...JSON
                                // method, which leaves the JSON in returnList. The Baidu detail
                                // branch and the advanced query branches do not make the StartSync
                                // call.
                                if (reportType == ReportType.FluxSource)
                                {
                                    FluxData flowSource = new FluxData();
                                    flowSource.StartSyncSourceVisitorsData(startDate, endDate, bkWorker);
                                    returnList = flowSource.GetSourveVisitorsJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.FluxDomain)
                                {
                                    FluxData fluxDomain = new FluxData();
                                    fluxDomain.StartSyncDomainVisitorsData(startDate, endDate, bkWorker);
                                    returnList = fluxDomain.GetDomainVisitorsJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.FluxArea)
                                {
                                    FluxData fluxArea = new FluxData();
                                    fluxArea.StartSyncAreaVisitorsData(startDate, endDate, bkWorker);
                                    returnList = fluxArea.GetAreaVisitorsJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.ChatSource)
                                {
                                    ChatData chatSource = new ChatData();
                                    chatSource.StartSyncSourceChatData(startDate, endDate, bkWorker);
                                    returnList = chatSource.GetSourceChatJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.ChatTalkPage)
                                {
                                    ChatData chatTalk = new ChatData();
                                    chatTalk.StartSyncTalkPageChatData(startDate, endDate, bkWorker);
                                    returnList = chatTalk.GetTalkPageChatJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.ChatArea)
                                {
                                    ChatData chatArea = new ChatData();
                                    chatArea.StartSyncAreaChatData(startDate, endDate, bkWorker);
                                    returnList = chatArea.GetAreaChatJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.ChatDepartment)
                                {
                                    ChatData chatDept = new ChatData();
                                    chatDept.StartSyncDepartmentChatData(startDate, endDate, bkWorker);
                                    returnList = chatDept.GetDepartmentChatJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.OperatorQuality || reportType == ReportType.OperatorTalkEvaluate || reportType == ReportType.OperatorTalkMark)
                                {
                                    AllOperatorData allOperator = new AllOperatorData();
                                    allOperator.StartSyncOperatorChatData(startDate, endDate, bkWorker);
                                    if (reportType == ReportType.OperatorQuality)
                                    {
                                        returnList = allOperator.GetOperatorQualityJSON(startDate, endDate, bkWorker);
                                    }
                                    else if (reportType == ReportType.OperatorTalkEvaluate)
                                    {
                                        returnList = allOperator.GetOperatorEvaluateJSON(startDate, endDate, bkWorker);
                                    }
                                    else
                                    {
                                        returnList = allOperator.GetOperatorTalkMarkJSON(startDate, endDate, bkWorker);
                                    }
                                }
                                else if (reportType == ReportType.OperatorFirstNew)
                                {
                                    // Element 3 is optional here. A missing, non-numeric, zero or
                                    // negative role type selects the general first-response data;
                                    // a positive one selects channel data, and the raw text is
                                    // passed on as given.
                                    string strUserRoleTYpe = "";
                                    if (arInfor.Length > 3)
                                        strUserRoleTYpe = arInfor[3].ToString();
                                    int nUserRoleType;
                                    int.TryParse(strUserRoleTYpe, out nUserRoleType);
                                    AllOperatorData all = new AllOperatorData();
                                    if (nUserRoleType <= 0)
                                    {
                                        all.StartSyncOperatorFirstData(startDate, endDate, bkWorker);
                                        returnList = all.GetOperatorFirstJSON(startDate, endDate, bkWorker);
                                    }
                                    else
                                    {
                                        all.StartSyncChannelOperatorFirstData(startDate, endDate, bkWorker);
                                        returnList = all.GetChannelOperatorFirstJSON(startDate, endDate, strUserRoleTYpe, bkWorker);
                                    }
                                }
                                else if (reportType == ReportType.OperatorInNew)
                                {
                                    AllOperatorData all = new AllOperatorData();
                                    all.StartSyncOperatorInData(startDate, endDate, bkWorker);
                                    returnList = all.GetOperatorInJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.IntegratedSource)
                                {
                                    ColligateData integratedSource = new ColligateData();
                                    integratedSource.StartSyncIntegratedSourceData(startDate, endDate, bkWorker);
                                    returnList = integratedSource.GetIntegratedSourceJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.IntegratedDomain)
                                {
                                    ColligateData integratedDomain = new ColligateData();
                                    integratedDomain.StartSyncIntegratedDomainData(startDate, endDate, bkWorker);
                                    returnList = integratedDomain.GetIntegratedDomainJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.IntegratedDepartment)
                                {
                                    ColligateData integratedDept = new ColligateData();
                                    integratedDept.StartSyncIntegratedDepartmentData(startDate, endDate, bkWorker);
                                    returnList = integratedDept.GetIntegratedDepartmentJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.IntegratedArea)
                                {
                                    ColligateData integratedArea = new ColligateData();
                                    integratedArea.StartSyncIntegratedAreaData(startDate, endDate, bkWorker);
                                    returnList = integratedArea.GetIntegratedAreaJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.KeywordAnalysis)
                                {
                                    //关键词分析
                                    KeywordData keywordData = new KeywordData();
                                    // The sync runs before the extra elements are read, so it
                                    // happens even when the array turns out to be too short.
                                    keywordData.StartSyncKeywordAnalysisData(startDate, endDate, bkWorker);

                                    // This branch reads elements 3 to 7, so it expects at least
                                    // eight elements. An unparsable total or page count leaves 0.
                                    string typeValue = arInfor[3];
                                    string searchKeyword = arInfor[4];
                                    string searchColumn = arInfor[5];

                                    int totalCount;
                                    int.TryParse(arInfor[6], out totalCount);
                                    int pageCount;
                                    int.TryParse(arInfor[7], out pageCount);

                                    returnList = keywordData.GetKeywordAnalysisJSON(startDate, endDate, typeValue, searchKeyword, searchColumn, totalCount, pageCount, bkWorker);
                                }
                                else if (reportType == ReportType.FluxDay || reportType == ReportType.FluxTime)
                                {
                                    //流量分析--时间
                                    FluxData fluxTime = new FluxData();
                                    // One sync serves both the day view and the time view; the
                                    // report code picks only the getter.
                                    fluxTime.StartSyncFluxDayTimeData(startDate, endDate, bkWorker);

                                    if (reportType == ReportType.FluxDay)
                                    {
                                        returnList = fluxTime.GetFluxDayJSON(startDate, endDate, bkWorker);
                                    }
                                    else
                                    {
                                        returnList = fluxTime.GetFluxTimeJSON(startDate, endDate, bkWorker);
                                    }
                                }
                                else if (reportType == ReportType.ChatDay || reportType == ReportType.ChatTime)
                                {
                                    //会话分析--时间
                                    ChatData chatTime = new ChatData();
                                    // Same pattern as the flux time branch: one sync, then the day
                                    // or time getter.
                                    chatTime.StartSyncChatDayTimeData(startDate, endDate, bkWorker);

                                    if (reportType == ReportType.ChatDay)
                                    {
                                        returnList = chatTime.GetChatDayJSON(startDate, endDate, bkWorker);
                                    }
                                    else
                                    {
                                        returnList = chatTime.GetChatTimeJSON(startDate, endDate, bkWorker);
                                    }
                                }
                                else if (reportType == ReportType.IntegratedDay || reportType == ReportType.IntegratedTime)
                                {
                                    //综合分析--时间
                                    ColligateData integratedTime = new ColligateData();
                                    // Same shared-sync pattern for the colligate day and time
                                    // views.
                                    integratedTime.StartSyncIntegratedDayTimeData(startDate, endDate, bkWorker);

                                    if (reportType == ReportType.IntegratedDay)
                                    {
                                        returnList = integratedTime.GetIntegratedDayJSON(startDate, endDate, bkWorker);
                                    }
                                    else
                                    {
                                        returnList = integratedTime.GetIntegratedTimeJSON(startDate, endDate, bkWorker);
                                    }
                                }
                                else if (reportType == ReportType.VoiceDay || reportType == ReportType.VoiceTime)
                                {
                                    //语音分析-时间
                                    VoiceData voiceTime = new VoiceData();
                                    // Same shared-sync pattern for the voice day and time views.
                                    voiceTime.StartSyncVoiceDayTimeData(startDate, endDate, bkWorker);

                                    if (reportType == ReportType.VoiceDay)
                                    {
                                        returnList = voiceTime.GetVoiceDayJSON(startDate, endDate, bkWorker);
                                    }
                                    else
                                    {
                                        returnList = voiceTime.GetVoiceTimeJSON(startDate, endDate, bkWorker);
                                    }
                                }
                                else if (reportType == ReportType.VoiceSource)
                                {
                                    //语音分析-来源
                                    VoiceData voiceSource = new VoiceData();
                                    voiceSource.StartSyncVoiceSourceData(startDate, endDate, bkWorker);
                                    returnList = voiceSource.GetVoiceSourceJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.VoiceDomain)
                                {
                                    //语音分析-域名
                                    VoiceData voiceDomain = new VoiceData();
                                    voiceDomain.StartSyncVoiceDomainData(startDate, endDate, bkWorker);
                                    returnList = voiceDomain.GetVoiceDomainJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.BaiduQualityDetail)
                                {
                                    //百度直通车质检管理--->质检结果
                                    //数据明细
                                    BaiduQuality baiduQualityDetail = new BaiduQuality();
                                    // Returns an empty string for null or blank input. Otherwise
                                    // it URL-encodes the text and turns the '+' that
                                    // HttpUtility.UrlEncode writes for a space into %20, so "a b"
                                    // becomes "a%20b".
                                    Func<string, string> GetStringURLValue = (strURLValue) =>
                                    {
                                        if (strURLValue == null)
                                            return "";

                                        if (strURLValue.Trim().Length == 0)
                                            return "";

                                        strURLValue = HttpUtility.UrlEncode(strURLValue);
                                        strURLValue = strURLValue.Replace("+", "%20");
                                        return strURLValue;
                                    };
                                    // Elements 3 to 11 are read, so this branch needs at least
                                    // twelve entries.
                                    string condition1 = GetStringURLValue(arInfor[3]);
                                    string condition2 = GetStringURLValue(arInfor[4]);
                                    string condition3 = GetStringURLValue(arInfor[5]);

                                    int timeout;
                                    // Element 6 feeds timeout and element 7 feeds starttime. They
                                    // are passed to the getter in the order starttime, then
                                    // timeout. Unparsable text gives 0.
                                    int.TryParse(arInfor[6], out timeout);
                                    int starttime;
                                    int.TryParse(arInfor[7], out starttime);
                                    string condition4 = GetStringURLValue(arInfor[8]);
                                    string condition5 = GetStringURLValue(arInfor[9]);
                                    string condition6 = GetStringURLValue(arInfor[10]);
                                    string condition7 = GetStringURLValue(arInfor[11]);
                                    // This paged query runs without a StartSync call before it.
                                    returnList = baiduQualityDetail.GetBaiduQualityDetailJSONPager(startDate, endDate, condition1, condition2, condition3, starttime, timeout, condition4, condition5, condition6, condition7, bkWorker);
                                }
                                else if (reportType == ReportType.BaiduQualityDay)
                                {
                                    //天统计
                                    BaiduQuality baiduQualityDay = new BaiduQuality();
                                    // The day, account, area, first-response and all-operator
                                    // Baidu reports follow the usual sync-then-get pair.
                                    baiduQualityDay.StartSyncBaiduQualityDayData(startDate, endDate, bkWorker);
                                    returnList = baiduQualityDay.GetBaiduQualityDayJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.BaiduQualityAccount)
                                {
                                    //账户统计
                                    BaiduQuality baiduQualityAccount = new BaiduQuality();
                                    baiduQualityAccount.StartSyncBaiduQualityAccountData(startDate, endDate, bkWorker);
                                    returnList = baiduQualityAccount.GetBaiduQualityAccountJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.BaiduQualityArea)
                                {
                                    //地区统计
                                    BaiduQuality baiduQualityArea = new BaiduQuality();
                                    baiduQualityArea.StartSyncBaiduQualityAreaData(startDate, endDate, bkWorker);
                                    returnList = baiduQualityArea.GetBaiduQualityAreaJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.BaiduQualityOperatorFirst)
                                {
                                    //客服首次响应统计
                                    BaiduQuality baiduQualityOperatorFirst = new BaiduQuality();
                                    baiduQualityOperatorFirst.StartSyncBaiduQualityOperatorFirstData(startDate, endDate, bkWorker);
                                    returnList = baiduQualityOperatorFirst.GetBaiduQualityOperatorFirstJSON(startDate, endDate, bkWorker);
                                }
                                else if (reportType == ReportType.BaiduQualityAllOperator)
                                {
                                    //客服响应监控统计
                                    BaiduQuality baiduQualityAllOperator = new BaiduQuality();
                                    baiduQualityAllOperator.StartSyncBaiduQualityAllOperatorData(startDate, endDate, bkWorker);
                                    returnList = baiduQualityAllOperator.GetBaiduQualityAllOperatorJSON(startDate, endDate, bkWorker);
                                }
                                else
                                {
                                    // Advanced queries. Six elements mean a single range with an
                                    // id, a name and a condition; seven add a second range in
                                    // element 3 for comparison. Any other length leaves result2
                                    // empty.
                                    if (arInfor.Length == 6)
                                    {
                                        string IDvalue = arInfor[3];
                                        string nameValue = arInfor[4];
                                        String condition = arInfor[5];

                                        if (reportType == ReportType.FluxSS)
                                        {
                                            //流量分析
                                            TimeType typeTime = (TimeType)(arInfor[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour);

                                            if (typeTime == TimeType.Date)
                                            {
                                                //高级查询-获取流量数据(按天)
                                                List<FluxDate> fluxDate = FluxData.GetAndSaveFluxDay_SS(startDate, endDate, IDvalue, nameValue, condition, bkWorker);
                                                // The reply is code|time type|JSON list, split back
                                                // into three pieces at the end.
                                                string listFluxDate = PublicClass.JsonSerializer(fluxDate);
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listFluxDate;
                                            }
                                            else if (typeTime == TimeType.Hour)
                                            {
                                                // 高级查询-获取流量数据(按时)
                                                List<FluxHour> FluxHour = FluxData.GetAndSaveFluxHour_SS(startDate, endDate, IDvalue, nameValue, condition, bkWorker);
                                                string listFluxHour = PublicClass.JsonSerializer(FluxHour);
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listFluxHour;
                                            }
                                        }
                                        else if (reportType == ReportType.ChatSS)
                                        {
                                            //会话分析
                                            TimeType typeTime = (TimeType)(arInfor[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour);

                                            if (typeTime == TimeType.Date)
                                            {
                                                //高级查询-获取会话数据(按天)
                                                List<ChatDate> chatDate = ChatData.GetAndSaveChatDay_SS(startDate, endDate, IDvalue, nameValue, condition, bkWorker);
                                                string listChatDate = PublicClass.JsonSerializer(chatDate);
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listChatDate;
                                            }
                                            else if (typeTime == TimeType.Hour)
                                            {
                                                // 高级查询-获取会话数据(按时)
                                                List<ChatHour> ChatHour = ChatData.GetAndSaveChatHour_SS(startDate, endDate, IDvalue, nameValue, condition, bkWorker);
                                                string listChatHour = PublicClass.JsonSerializer(ChatHour);
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listChatHour;
                                            }
                                        }
                                        else if (reportType == ReportType.ColligateSS)
                                        {
                                            //综合分析
                                            TimeType typeTime = (TimeType)(arInfor[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour);

                                            if (typeTime == TimeType.Date)
                                            {
                                                //高级查询-获取综合数据(按天)
                                                List<ColligateDate> colligateDate = ColligateData.ThreadGetColligateDay(startDate, endDate, IDvalue, nameValue, condition, _sidkind, bkWorker);
                                                string listCcolligateDate = PublicClass.JsonSerializer(colligateDate);
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listCcolligateDate;
                                            }
                                            else if (typeTime == TimeType.Hour)
                                            {
                                                // 高级查询-获取综合数据(按时)
                                                List<ColligateHour> colligateHour = ColligateData.ThreadGetColligateHour(startDate, endDate, IDvalue, nameValue, condition, _sidkind, bkWorker);
                                                string listCcolligateHour = PublicClass.JsonSerializer(colligateHour);
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listCcolligateHour;
                                            }
                                        }
                                        else if (reportType == ReportType.KeywordSS)
                                        {
                                            //关键字高级查询
                                            KeywordData keywordData = new KeywordData();
                                            string infor = keywordData.GetAdvancedQueryData(startDate, endDate, IDvalue, nameValue, condition, bkWorker);
                                            // The getter's text is wrapped into a data array. The
                                            // reply is code|JSON, with no time type piece.
                                            result2 = arInfor[0] + "|" + "{\"data\":[" + infor.ToString() + "]}";
                                        }
                                        else if (reportType == ReportType.OperatorFirstSS)
                                        {
                                            //首次响应---搜索
                                            OperatorFirstData aa = new OperatorFirstData();
                                            string hjj = aa.GetAdvancedQueryData(startDate, endDate, IDvalue, nameValue, condition, bkWorker);
                                            // Same code|JSON shape as the keyword query.
                                            result2 = arInfor[0] + "|" + "{\"data\":[" + hjj.ToString() + "]}";
                                        }
                                        else if (reportType == ReportType.AllOperatorSS)
                                        {
                                            // 客服响应统计---搜索
                                            AllOperatorData aa = new AllOperatorData();
                                            string hjj = aa.GetAdvancedQueryData(startDate, endDate, IDvalue, nameValue, condition, bkWorker);
                                            result2 = arInfor[0] + "|" + "{\"data\":[" + hjj.ToString() + "]}";
                                        }
                                    }
                                    else if (arInfor.Length == 7)
                                    {
                                        DateTime dateIDvalue, dateNameValue;
                                        // Element 3 is the comparison range. Its two ends are
                                        // passed as dateIDvalue and dateNameValue alongside the
                                        // main range.
                                        PublicClass.SplitDateRange(arInfor[3], out dateIDvalue, out dateNameValue);
                                        string IDvalue = arInfor[4];
                                        string nameValue = arInfor[5];
                                        String condition = arInfor[6];

                                        if (reportType == ReportType.FluxSS)
                                        {
                                            //流量分析
                                            TimeType typeTime = (TimeType)(arInfor[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour);

                                            if (typeTime == TimeType.Date)
                                            {
                                                // 高级查询-获取流量数据(按天)(对比)
                                                List<FluxDate> fluxDate = null;
                                                List<FluxDate> dateIDDate = null;

                                                // The lists for the main range and the comparison
                                                // range come back through ref parameters that start
                                                // as null.
                                                FluxData.GetAndSaveFluxDay_SS(startDate, endDate, dateIDvalue, dateNameValue, IDvalue, nameValue, condition, ref fluxDate, ref dateIDDate, bkWorker);
                                                string listFluxDate = PublicClass.JsonSerializer(fluxDate);
                                                string listDateIDDate = PublicClass.JsonSerializer(dateIDDate);
                                                // Day comparisons append both range starts in
                                                // DateTime.ToString form, which depends on the
                                                // current culture. The hour comparisons below append
                                                // no dates.
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listFluxDate + "|" + listDateIDDate + "|" + startDate.ToString() + "|" + dateIDvalue.ToString();
                                            }
                                            else if (typeTime == TimeType.Hour)
                                            {
                                                // 高级查询-获取流量数据(按时)(对比)
                                                List<FluxHour> firstFluxHour = null;
                                                List<FluxHour> secondFluxHour = null;

                                                FluxData.GetAndSaveFluxHour_SS(startDate, endDate, dateIDvalue, dateNameValue, IDvalue, nameValue, condition, ref firstFluxHour, ref secondFluxHour, bkWorker);
                                                string listFirstFluxHour = PublicClass.JsonSerializer(firstFluxHour);
                                                string listSecondFluxHour = PublicClass.JsonSerializer(secondFluxHour);
                                                // Only the two serialized lists follow the code and
                                                // the time type.
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listFirstFluxHour + "|" + listSecondFluxHour;
                                            }
                                        }
                                        else if (reportType == ReportType.ChatSS)
                                        {
                                            //会话分析
                                            TimeType typeTime = (TimeType)(arInfor[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour);

                                            if (typeTime == TimeType.Date)
                                            {
                                                // 高级查询-获取会话数据(按天)(对比)
                                                List<ChatDate> chatDate = null;
                                                List<ChatDate> dateIDDate = null;

                                                ChatData.GetAndSaveChatDay_SS(startDate, endDate, dateIDvalue, dateNameValue, IDvalue, nameValue, condition, ref chatDate, ref dateIDDate, bkWorker);
                                                string listChatDate = PublicClass.JsonSerializer(chatDate);
                                                string listDateIDDate = PublicClass.JsonSerializer(dateIDDate);
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listChatDate + "|" + listDateIDDate + "|" + startDate.ToString() + "|" + dateIDvalue.ToString();
                                            }
                                            else if (typeTime == TimeType.Hour)
                                            {
                                                // 高级查询-获取会话数据(按时)(对比)
                                                List<ChatHour> firstChatHour = null;
                                                List<ChatHour> secondChatHour = null;

                                                ChatData.GetAndSaveChatHour_SS(startDate, endDate, dateIDvalue, dateNameValue, IDvalue, nameValue, condition, ref firstChatHour, ref secondChatHour, bkWorker);
                                                string listFirstChatHour = PublicClass.JsonSerializer(firstChatHour);
                                                string listSecondChatHour = PublicClass.JsonSerializer(secondChatHour);
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listFirstChatHour + "|" + listSecondChatHour;
                                            }
                                        }
                                        else if (reportType == ReportType.ColligateSS)
                                        {
                                            //综合分析
                                            TimeType typeTime = (TimeType)(arInfor[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour);

                                            if (typeTime == TimeType.Date)
                                            {
                                                //高级查询-获取综合数据(按天)(对比)
                                                List<ColligateDate> colligateDate = null;
                                                List<ColligateDate> dateIDColligateDate = null;

                                                // The colligate comparisons fill both lists by ref,
                                                // as the flux and chat ones do, and also take
                                                // _sidkind.
                                                ColligateData.ThreadGetColligateCompareDay(startDate, endDate, dateIDvalue, dateNameValue, IDvalue, nameValue, condition, ref colligateDate, ref dateIDColligateDate, _sidkind, bkWorker);
                                                string listColligateDate = PublicClass.JsonSerializer(colligateDate);
                                                string listdateIDColligateDate = PublicClass.JsonSerializer(dateIDColligateDate);
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listColligateDate + "|" + listdateIDColligateDate + "|" + startDate.ToString() + "|" + dateIDvalue.ToString();
                                            }
                                            else if (typeTime == TimeType.Hour)
                                            {
                                                //高级查询-获取综合数据(按时)(对比)
                                                List<ColligateHour> firstColligateHour = null;
                                                List<ColligateHour> secondColligateHour = null;

                                                ColligateData.ThreadGetColligateCompareHour(startDate, endDate, dateIDvalue, dateNameValue, IDvalue, nameValue, condition, ref firstColligateHour, ref secondColligateHour, _sidkind, bkWorker);
                                                string listFirstColligateHour = PublicClass.JsonSerializer(firstColligateHour);
                                                string listSecondColligateHour = PublicClass.JsonSerializer(secondColligateHour);
                                                result2 = arInfor[0] + "|" + arInfor[1] + "|" + listFirstColligateHour + "|" + listSecondColligateHour;
                                            }
                                        }
                                        else if (reportType == ReportType.OperatorFirstSS)
                                        {
                                            //首次响应--对比
                                            OperatorFirstData aa = new OperatorFirstData();
                                            string hjj = aa.GetOperatorFirstContrast(startDate, endDate, dateIDvalue, dateNameValue, IDvalue, nameValue, condition, bkWorker);
                                            // Operator comparisons echo the raw range strings from
                                            // elements 2 and 3 before the JSON, instead of a time
                                            // type.
                                            result2 = arInfor[0] + "|" + arInfor[2] + "|" + arInfor[3] + "|" + "{\"data\":[" + hjj.ToString() + "]}";
                                        }
                                        else if (reportType == ReportType.AllOperatorSS)
                                        {
                                            // 客服响应统计--对比
                                            AllOperatorData aa = new AllOperatorData();
                                            string hjj = aa.GetAllOperatorContrast(startDate, endDate, dateIDvalue, dateNameValue, IDvalue, nameValue, condition, bkWorker);
                                            result2 = arInfor[0] + "|" + arInfor[2] + "|" + arInfor[3] + "|" + "{\"data\":[" + hjj.ToString() + "]}";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e2)
                {
                    // Logs the failure and carries on. The result stage still runs and returns
                    // whatever locals had been set before the exception.
                    MyDeBug.debug("Traffic Error:" + e2.ToString());
                }

                // 将返回值赋给事件参数
                if (bkWorker.CancellationPending)
                {
                    // A pending cancel overrides any computed result, and e.Result is left unset.
                    e.Cancel = true;
                }
                else
                {
                    // The argument is read again outside the inner try, so a malformed argument
                    // throws here into the outer catch.
                    string[] arInfor = ((string[])e.Argument);
                    ReportType reportType = GetReportType(arInfor[0]);
                    string[] returnParameters;
                    if (reportType == ReportType.SeniorKeyword)
                    {
                        // Senior keyword replies split into the code followed by the data pieces.
                        returnParameters = result.Split('|');
                    }
                    else if (reportType == ReportType.AllOperatorSS || reportType == ReportType.ChatSS || reportType == ReportType.ColligateSS || reportType == ReportType.FluxSS || reportType == ReportType.KeywordSS || reportType == ReportType.OperatorFirstSS || reportType == ReportType.SeniorKeywordSS)
                    {
                        // Advanced query codes use result2. When no branch filled it, as with
                        // SeniorKeywordSS on this path, Split yields one empty element.
                        returnParameters = result2.Split('|');
                    }
                    else
                    {
                        // Every other code echoes its own argument array back, and its data
                        // travels in returnList.
                        returnParameters = arInfor;
                    }
                    // Item 1 holds the parameters, item 2 the JSON string (empty when unset), and
                    // item 3 the Excel bytes or null.
                    Tuple<string[], string, byte[]> ret = new Tuple<string[], string, byte[]>(returnParameters, returnList, excelbyte);
                    e.Result = ret;
                }
            }
            catch (Exception ex)
            {
                // Catches faults in the result stage, such as a null worker or a bad argument. In
                // that case e.Result stays unset.
                MyDeBug.debug("do-work:" + ex.ToString());
            }
        }
    }
}
