/*
 * Handles the end of a background report job and turns its tuple result into a saved Excel file or
 * into JavaScript calls on the "main-iframe" frame of the embedded Chromium browser. The first
 * string parameter chooses the path: -1 means download, a code below 7 with exactly four
 * parameters means a fresh chart query through the data classes, and anything else is sent on by
 * report type. That last path either draws charts from JSON the page already supplied or binds
 * quick-view tables from the tuple's second item. Chart paths convert their lists through the
 * To...Data helpers into a label list and a series string, build one Bind...Chart call in
 * ResultData and run it at the end, while table paths call the frame directly. Parameter and
 * permission problems are reported through AlertParaErrorMsg codes, and exceptions are logged, not
 * rethrown.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Windows.Forms;
using Net.HtmlUI;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Drawing.Imaging;
using CymeRia.Code.ReportData;
using CymeRia.Code.ReportModel;
using CymeRia.Code;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        #region 事件
        /// <summary>
        /// 查询结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bgw_fluxAnalysis_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Everything, including the cast of e.Result and any DateTime.Parse or JSON failure
            // below, is caught at the bottom and only logged, so a bad result never reaches the
            // WinForms message loop as an unhandled exception.
            try
            {
                // The worker itself is kept because the colligate queries take it as an argument;
                // it is the only use of secondSender, and it is null if the sender is not a
                // BackgroundWorker.
                BackgroundWorker secondSender = sender as BackgroundWorker;
                //如果有异步调用，则取消查询操作
                if (e.Cancelled)
                {
                    // A cancelled run must return before e.Result is read, because
                    // RunWorkerCompletedEventArgs.Result throws InvalidOperationException when
                    // Cancelled is set; the same property also throws when the worker ended with
                    // an error, which then lands in the catch block.
                    ExecuteJavascript("CloseWaitWindow()");
                    return;
                }

                // The result is expected as a tuple of the request parameters, a ready-made script
                // payload for the quick-view tables, and the bytes of an exported file; any other
                // type fails this cast and is logged.
                var Items = (Tuple<string[], string,byte[]>)e.Result;

                #region 数据加载
                // mPara carries the request: slot 0 is the action or report type code and the
                // meaning of the later slots depends on the branch taken below.
                var mPara = Items.Item1;
                // With zero or one parameter nothing at all happens, not even closing the wait
                // window.
                if (mPara.Length > 1)
                {
                    // These holders are filled by reference in the To...Data helpers: the label
                    // list becomes the chart's x-axis and the string holds the series data, while
                    // the Original pair is used only for the comparison charts.
                    List<string> lstFluxDate = new List<string>(); string strFluxData = string.Empty;
                    List<string> lstFluxDateOriginal = new List<string>();
                    string strFluxDataOriginal = string.Empty;
                    // Chart branches put their finished script call here so it is run once at the
                    // end; branches that bind tables call the frame themselves and leave it empty.
                    string ResultData = string.Empty;
                    // Code -1 means save the exported file; here the wait window is closed first
                    // so it is gone whatever check below fails.
                    if (PublicClass.ToInt(mPara[0]) == -1)//下载
                    {
                        ExecuteJavascript("CloseWaitWindow()");
                        // At least three parameters are needed for the type and logo checks; error
                        // code "0" is used for every parameter problem in this branch.
                        if (mPara.Length < 3)
                        {
                            ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                            return;
                        }

                        // In the download request the report type sits in slot 1, not slot 0 as in
                        // the other branches.
                        ReportType rType = GetReportType(mPara[1]);
                        string logo = mPara[2];//logo
                        // The logo value has to be non-empty or the download stops with error "0".
                        if (logo.Length == 0)
                        {
                            ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                            return;
                        }
                        // The prefix becomes the start of the suggested file name; a range written
                        // as "A - B" turns into "A~B", which keeps the spaced dash out of the
                        // name.
                        string prefix = mPara[3];
                        if (prefix != null && prefix.Length > 0)
                        {
                            prefix = prefix.Replace(" - ", "~");
                        }


                        // The permission check comes before the file bytes are looked at, so a
                        // user without the right sees error "2" even when a file was produced.
                        if (!PublicClass.LRDownLoadExcelPurview)
                        {
                            ExecuteJavascript("AlertParaErrorMsg(\"2\")");
                            return;
                        }

                        // Item3 holds the already-built workbook bytes; without them there is
                        // nothing to write.
                        if (Items.Item3 == null)
                        {
                            ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                            return;
                        }
                        // The filter offers xlsx first, so the dialog proposes that extension by
                        // default.
                        SaveFileDialog sFD = new SaveFileDialog();
                        sFD.Filter = "xlsx|*.xlsx|All|*.*";
                        string Define = "";
                        // Each downloadable report type maps to a Chinese base name made of a
                        // category and the grouping; any type not listed here leaves Define empty
                        // and ends with error "0" below.
                        switch (rType)
                        {
                            #region 流量
                            // Flux reports grouped by source, domain and area.
                            case ReportType.FluxSource:
                                Define = "流量分析_按来路统计";
                                break;
                            case ReportType.FluxDomain:
                                Define = "流量分析_按域名统计";
                                break;
                            case ReportType.FluxArea:
                                Define = "流量分析_按地区统计";
                                break;
                            #endregion
                            #region 对话
                            // Chat reports grouped by source, chat page, area and department.
                            case ReportType.ChatSource:
                                Define = "对话分析_按来路统计";
                                break;
                            case ReportType.ChatTalkPage:
                                Define = "对话分析_按对话页统计";
                                break;
                            case ReportType.ChatArea:
                                Define = "对话分析_按地区统计";
                                break;
                            case ReportType.ChatDepartment:
                                Define = "对话分析_按部门统计";
                                break;
                            #endregion
                            #region 客服
                            // Operator quality, evaluation and score reports.
                            case ReportType.OperatorQuality:
                                Define = "客服分析_客服素质统计";
                                break;
                            case ReportType.OperatorTalkEvaluate:
                                Define = "客服分析_对话评价统计";
                                break;
                            case ReportType.OperatorTalkMark:
                                Define = "客服分析_客服对话打分报表";
                                break;

                            // Only the New operator types have a file name; OperatorFirst and
                            // AllOperator are not listed, so a download request for them stops at
                            // the empty-name check.
                            case ReportType.OperatorFirstNew:
                                Define = "客服分析_初次接待统计";
                                break;
                            case ReportType.OperatorInNew:
                                Define = "客服分析_参与接待统计";
                                break;
                            #endregion
                            #region 综合
                            // Integrated reports by source, domain, department and area.
                            case ReportType.IntegratedSource:
                                Define = "综合分析_按来路统计";
                                break;
                            case ReportType.IntegratedDomain:
                                Define = "综合分析_按域名统计";
                                break;
                            case ReportType.IntegratedDepartment:
                                Define = "综合分析_按部门统计";
                                break;
                            case ReportType.IntegratedArea:
                                Define = "综合分析_按地区统计";
                                break;
                            // Keyword analysis and the day and time variants of flux, chat and
                            // integrated reports sit in this region, but each still gets its own
                            // category prefix in the name.
                            case ReportType.KeywordAnalysis:
                                Define = "关键词分析";
                                break;
                            case ReportType.FluxDay:
                                Define = "流量分析_按日期统计";
                                break;
                            case ReportType.FluxTime:
                                Define = "流量分析_按时段统计";
                                break;
                            case ReportType.ChatDay:
                                Define = "对话分析_按日期统计";
                                break;
                            case ReportType.ChatTime:
                                Define = "对话分析_按时段统计";
                                break;
                            case ReportType.IntegratedDay:
                                Define = "综合分析_按日期统计";
                                break;
                            case ReportType.IntegratedTime:
                                Define = "综合分析_按时段统计";
                                break;
                            #endregion
                            #region 语音
                            // Voice reports by day, time, source and domain.
                            case ReportType.VoiceDay:
                                Define = "语音分析_按日期统计";
                                break;
                            case ReportType.VoiceTime:
                                Define = "语音分析_按时段统计";
                                break;
                            case ReportType.VoiceSource:
                                Define = "语音分析_按来路统计";
                                break;
                            case ReportType.VoiceDomain:
                                Define = "语音分析_按域名统计";
                                break;
                            #endregion
                            #region 百度质检
                            // Baidu quality reports by day, account ID, area, first and all
                            // operators, and the detail list.
                            case ReportType.BaiduQualityDay:
                                Define = "百度质检_按日期统计";
                                break;
                            case ReportType.BaiduQualityAccount:
                                Define = "百度质检_按推广账户ID统计";
                                break;
                            case ReportType.BaiduQualityArea:
                                Define = "百度质检_按地区统计";
                                break;
                            case ReportType.BaiduQualityOperatorFirst:
                                Define = "百度质检_按初始接待客服统计";
                                break;
                            case ReportType.BaiduQualityAllOperator:
                                Define = "百度质检_按参与接待客服统计";
                                break;
                            case ReportType.BaiduQualityDetail:
                                Define = "百度质检_质检明细";
                                break;
                                #endregion
                        }
                        // Reached only for a report type with no case above.
                        if (Define.Length == 0)
                        {
                            ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                            return;
                        }
                        // Example: prefix "A~B" and type FluxSource suggest the name
                        // "A~B流量分析_按来路统计", to which the dialog adds the xlsx extension.
                        sFD.FileName = prefix + Define;
                        // If the user cancels the dialog the method ends silently with no message.
                        if (sFD.ShowDialog() == DialogResult.OK)
                        {
                            // The path comes from the dialog, so the user may have changed the
                            // name or the extension.
                            string path = sFD.FileName;
                            // FileMode.Create replaces an existing file of the same name instead
                            // of appending to it.
                            using (FileStream sw = new FileStream(path, FileMode.Create))
                            {
                                // The whole byte array is written in one call, from offset 0 for
                                // its full length.
                                sw.Write(Items.Item3, 0, Items.Item3.Length);
                                sw.Flush();
                            }
                            // Process.Start with a document path asks the shell to open the saved
                            // file in the program registered for its extension.
                            Process.Start(path);
                        }
                    }
                    else if (PublicClass.ToInt(mPara[0]) < 7 && mPara.Length == 4)
                    {
                        // This branch runs a new query: slot 0 is the report type, slot 1 the time
                        // grouping, slot 2 a date range and slot 3 a chart condition.
                        ReportType rType = GetReportType(mPara[0]);
                        // Only an exact match with the numeric text of TimeType.Date picks daily
                        // grouping; every other value, including an empty or unknown one, falls to
                        // hourly.
                        TimeType tType = mPara[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour;
                        string mChartCondition = string.Empty;
                        DateTime startTime, endTime;
                        // The single range text in slot 2 is split into the start and end times
                        // that every query below uses.
                        PublicClass.SplitDateRange(mPara[2], out startTime, out endTime);
                        mChartCondition = mPara[3];
                        // Flux, chat and colligate each query by date or hour, convert the rows
                        // into labels plus series, and leave one Bind...Chart call in ResultData
                        // for the end of the method.
                        if (rType == ReportType.Flux)
                        {


                            if (tType == TimeType.Date)
                            {
                                // Daily rows are fetched from FluxData for the range and converted
                                // into date labels and the series string.
                                List<FluxDate> lstFlux = FluxData.GetTrafficDate(startTime, endTime);
                                ToTrafficDateData(lstFlux, ref lstFluxDate, ref strFluxData);
                            }
                            else if (tType == TimeType.Hour)
                            {
                                // Hourly rows use the hour converter, so the labels are hours
                                // instead of dates.
                                List<FluxHour> lstFlux = FluxData.GetTrafficHour(startTime, endTime);
                                ToTrafficHourData(lstFlux, ref lstFluxDate, ref strFluxData);
                            }
                            // The call passes the labels through PublicClass.ToJsStringArry while
                            // the series string is pasted in as it is, so the converter has to
                            // produce a valid script expression.
                            ResultData = "BindFluxChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + ")";
                        }
                        else if (rType == ReportType.Chat)
                        {
                            if (tType == TimeType.Date)
                            {
                                // Chat works like flux, with ChatData for the rows and
                                // BindChatChart on the page.
                                List<ChatDate> lstChat = ChatData.GetChatDate(startTime, endTime);
                                ToChatDateData(lstChat, ref lstFluxDate, ref strFluxData);
                            }
                            else if (tType == TimeType.Hour)
                            {
                                List<ChatHour> lstChat = ChatData.GetChatHour(startTime, endTime);
                                ToChatHourData(lstChat, ref lstFluxDate, ref strFluxData);
                            }
                            ResultData = "BindChatChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + ")";
                        }
                        else if (rType == ReportType.Colligate)
                        {
                            if (tType == TimeType.Date)
                            {
                                // Colligate queries are the only ones given the worker instance.
                                List<ColligateDate> lstColligate = ColligateData.GetColligateDate(startTime, endTime, secondSender);
                                ToColligateDateData(lstColligate, ref lstFluxDate, ref strFluxData);
                            }
                            else if (tType == TimeType.Hour)
                            {
                                List<ColligateHour> lstColligate = ColligateData.GetColligateHour(startTime, endTime, secondSender);
                                ToColligateHourData(lstColligate, ref lstFluxDate, ref strFluxData);
                            }
                            // Unlike the colligate trend charts built from page data below, this
                            // call sends no dynamic column list.
                            ResultData = "BindColligateChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + ")";
                        }
                        else if (rType == ReportType.Keyword)
                        {

                            #region 关键词

                            // The keyword, operator and senior keyword types bind a table directly
                            // on the frame and leave ResultData empty.
                            KeywordData kType = new KeywordData();

                            // The JSON is placed into the script call unquoted, so it must be a
                            // valid script literal.
                            string data = kType.GetKeywordJSON(startTime, endTime);


                            // If the frame is not loaded the data is dropped without notice.
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindKeywordData(" + data + ")");
                            }
                            #endregion
                        }
                        else if (rType == ReportType.OperatorFirst)
                        {
                            #region 客服统计数据
                            // First-reception operator statistics for the parsed range are sent as
                            // JSON to BindOperatorFirstData.
                            OperatorFirstData OFD = new OperatorFirstData();

                            string data = OFD.GetOperatorFirstJSON(startTime, endTime);


                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindOperatorFirstData(" + data + ")");
                            }

                            #endregion
                        }
                        else if (rType == ReportType.AllOperator)
                        {
                            #region 客服统计数据
                            // All-operator statistics follow the same pattern with
                            // BindAllOperatorData.
                            AllOperatorData AOD = new AllOperatorData();

                            string data = AOD.GetAllOperatorJSON(startTime, endTime);


                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindAllOperatorData(" + data + ")");
                            }

                            #endregion
                        }
                        else if (rType == ReportType.SeniorKeyword)
                        {
                            #region 高级关键词
                            // The senior keyword payload is read from slot 1 and pasted into the
                            // call as it is; the dates parsed above are not used for it.
                            string keywordstr = mPara[1];
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindSeniorKeywordData(" + keywordstr + ")");
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // In this branch slot 0 is always the report type; the SS types draw
                        // charts from JSON the page sent back, and the other types bind the
                        // quick-view payload held in Item2.
                        ReportType rType = GetReportType(mPara[0]);
                        if (rType == ReportType.FluxSS)
                        {
                            // The time grouping is read from slot 1 with the same rule: only the
                            // Date code gives daily, everything else hourly.
                            TimeType tType = mPara[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour;

                            if (tType == TimeType.Date)
                            {
                                // Three parameters mean a single trend chart; any other count is
                                // taken as a comparison that uses slots 3 to 5.
                                if (mPara.Length == 3)
                                {
                                    #region 流量趋势
                                    // The current series arrives as JSON in slot 2 and is
                                    // deserialized into the same row type the query path uses, so
                                    // the same converter can handle it.
                                    List<FluxDate> lstFlux = PublicClass.JsonDeserialize<List<FluxDate>>(mPara[2]);



                                    ToTrafficDateData(lstFlux, ref lstFluxDate, ref strFluxData);

                                    ResultData = "BindFluxChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + ")";
                                    #endregion
                                }
                                else
                                {

                                    // For a comparison, slot 3 holds the earlier series, and slots
                                    // 4 and 5 are dates that are parsed and moved back one day
                                    // before both lists are checked; a slot 4 value on day 10 of a
                                    // month is passed on as day 9.
                                    List<FluxDate> lstFlux = PublicClass.JsonDeserialize<List<FluxDate>>(mPara[2]);
                                    List<FluxDate> lstFluxOriginal = PublicClass.JsonDeserialize<List<FluxDate>>(mPara[3]);
                                    // Both date lists are checked by reference before either is
                                    // converted, so the converters see the lists as the checking
                                    // step left them.
                                    ValidateTrafficDateList(ref lstFlux, ref lstFluxOriginal, DateTime.Parse(mPara[4]).AddDays(-1), DateTime.Parse(mPara[5]).AddDays(-1));
                                    ToTrafficDateData(lstFlux, ref lstFluxDate, ref strFluxData);
                                    ToTrafficDateData(lstFluxOriginal, ref lstFluxDateOriginal, ref strFluxDataOriginal);
                                    // The date comparison sends both label lists, because the two
                                    // periods have different dates.
                                    ResultData = "BindCompareFluxChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + PublicClass.ToJsStringArry(lstFluxDateOriginal) + "," + strFluxData + "," + strFluxDataOriginal + ")";

                                }
                            }
                            else if (tType == TimeType.Hour)
                            {
                                #region 流量趋势


                                if (mPara.Length == 3)
                                {

                                    List<FluxHour> lstFlux = PublicClass.JsonDeserialize<List<FluxHour>>(mPara[2]);



                                    ToTrafficHourData(lstFlux, ref lstFluxDate, ref strFluxData);

                                    ResultData = "BindFluxChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + ")";
                                }
                                else
                                {

                                    // In the hourly comparison the current list is converted first
                                    // and the check runs afterwards on the converted strings, not
                                    // on the lists.
                                    List<FluxHour> lstFlux = PublicClass.JsonDeserialize<List<FluxHour>>(mPara[2]);
                                    ToTrafficHourData(lstFlux, ref lstFluxDate, ref strFluxData);
                                    List<FluxHour> lstFluxOriginal = PublicClass.JsonDeserialize<List<FluxHour>>(mPara[3]);


                                    // The earlier series' label list is reset to null and is not
                                    // passed to the page; the hourly comparison sends only the
                                    // current labels.
                                    lstFluxDateOriginal = null;
                                    ToTrafficHourData(lstFluxOriginal, ref lstFluxDateOriginal, ref strFluxDataOriginal);
                                    // ValidateHourList checks both series strings and the label
                                    // list together after conversion, the reverse of the date
                                    // path's order.
                                    ValidateHourList<Flux>(ref strFluxData, ref strFluxDataOriginal, ref lstFluxDate);

                                    // Compared with the date comparison, this call has one label
                                    // argument fewer, so the page function receives labels,
                                    // current series and earlier series.
                                    ResultData = "BindCompareFluxChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + "," + strFluxDataOriginal + ")";


                                }

                                #endregion
                            }
                        }
                        else if (rType == ReportType.ChatSS)
                        {
                            // Chat trend charts follow the flux rules, with the chat row types and
                            // the chat converters.
                            TimeType tType = mPara[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour;
                            if (tType == TimeType.Date)
                            {
                                if (mPara.Length == 3)
                                {
                                    #region 对话趋势
                                    List<ChatDate> lstChatDate = PublicClass.JsonDeserialize<List<ChatDate>>(mPara[2]);

                                    ToChatDateData(lstChatDate, ref lstFluxDate, ref strFluxData);

                                    ResultData = "BindChatChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + ")";
                                    #endregion
                                }
                                else
                                {

                                    // The daily chat comparison checks both lists against the two
                                    // parsed dates, each moved back one day, before converting.
                                    List<ChatDate> lstChat = PublicClass.JsonDeserialize<List<ChatDate>>(mPara[2]);
                                    List<ChatDate> lstChatOriginal = PublicClass.JsonDeserialize<List<ChatDate>>(mPara[3]);
                                    ValidateChatDateList(ref lstChat, ref lstChatOriginal, DateTime.Parse(mPara[4]).AddDays(-1), DateTime.Parse(mPara[5]).AddDays(-1));

                                    ToChatDateData(lstChat, ref lstFluxDate, ref strFluxData);
                                    ToChatDateData(lstChatOriginal, ref lstFluxDateOriginal, ref strFluxDataOriginal);
                                    // Both label lists are sent because the two date ranges
                                    // differ.
                                    ResultData = "BindCompareChatChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + PublicClass.ToJsStringArry(lstFluxDateOriginal) + "," + strFluxData + "," + strFluxDataOriginal + ")";

                                }
                            }
                            else if (tType == TimeType.Hour)
                            {
                                if (mPara.Length == 3)
                                {
                                    #region 对话趋势
                                    List<ChatHour> lstChatHour = PublicClass.JsonDeserialize<List<ChatHour>>(mPara[2]);

                                    ToChatHourData(lstChatHour, ref lstFluxDate, ref strFluxData);

                                    ResultData = "BindChatChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + ")";
                                    #endregion
                                }
                                else
                                {

                                    // The hourly chat comparison has no checking step; both series
                                    // are converted as they arrived.
                                    List<ChatHour> lstChat = PublicClass.JsonDeserialize<List<ChatHour>>(mPara[2]);
                                    ToChatHourData(lstChat, ref lstFluxDate, ref strFluxData);
                                    List<ChatHour> lstChatOriginal = PublicClass.JsonDeserialize<List<ChatHour>>(mPara[3]);
                                    // As in the flux hour case, the earlier labels are reset and
                                    // only the current labels go to the page.
                                    lstFluxDateOriginal = null;
                                    ToChatHourData(lstChatOriginal, ref lstFluxDateOriginal, ref strFluxDataOriginal);

                                    ResultData = "BindCompareChatChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + "," + strFluxDataOriginal + ")";


                                }
                            }
                        }
                        else if (rType == ReportType.ColligateSS)
                        {
                            // Colligate trend charts also send the form's _sidkind column list,
                            // serialized as a List<DynamicCol>, as the last argument.
                            TimeType tType = mPara[1] == ((int)TimeType.Date).ToString() ? TimeType.Date : TimeType.Hour;
                            if (tType == TimeType.Date)
                            {
                                if (mPara.Length == 3)
                                {
                                    #region 整体趋势
                                    List<ColligateDate> lstColligateDate = PublicClass.JsonDeserialize<List<ColligateDate>>(mPara[2]);

                                    ToColligateDateData(lstColligateDate, ref lstFluxDate, ref strFluxData);

                                    // The column list follows the labels and the series so the
                                    // page knows which dynamic columns the series hold.
                                    ResultData = "BindColligateChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + "," + PublicClass.JsonSerializer<List<DynamicCol>>(_sidkind) + ")";
                                    #endregion
                                }
                                else
                                {

                                    // The daily colligate comparison checks both lists against the
                                    // parsed dates, each moved back one day, before converting.
                                    List<ColligateDate> lstColligate = PublicClass.JsonDeserialize<List<ColligateDate>>(mPara[2]);
                                    List<ColligateDate> lstColligateOriginal = PublicClass.JsonDeserialize<List<ColligateDate>>(mPara[3]);
                                    ValidateColligateDateList(ref lstColligate, ref lstColligateOriginal, DateTime.Parse(mPara[4]).AddDays(-1), DateTime.Parse(mPara[5]).AddDays(-1));

                                    ToColligateDateData(lstColligate, ref lstFluxDate, ref strFluxData);
                                    ToColligateDateData(lstColligateOriginal, ref lstFluxDateOriginal, ref strFluxDataOriginal);
                                    // The argument order is current labels, earlier labels,
                                    // current series, earlier series, then the column list.
                                    ResultData = "BindCompareColligateChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + PublicClass.ToJsStringArry(lstFluxDateOriginal) + "," + strFluxData + "," + strFluxDataOriginal + "," + PublicClass.JsonSerializer<List<DynamicCol>>(_sidkind) + ")";

                                }
                            }
                            else if (tType == TimeType.Hour)
                            {
                                if (mPara.Length == 3)
                                {
                                    #region 整体趋势
                                    List<ColligateHour> lstColligateHour = PublicClass.JsonDeserialize<List<ColligateHour>>(mPara[2]);

                                    ToColligateHourData(lstColligateHour, ref lstFluxDate, ref strFluxData);

                                    ResultData = "BindColligateChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + "," + PublicClass.JsonSerializer<List<DynamicCol>>(_sidkind) + ")";
                                    #endregion
                                }
                                else
                                {

                                    // The hourly colligate comparison has no checking step and,
                                    // unlike the flux and chat hour cases, does not reset the
                                    // earlier label list before conversion.
                                    List<ColligateHour> lstColligate = PublicClass.JsonDeserialize<List<ColligateHour>>(mPara[2]);
                                    List<ColligateHour> lstColligateOriginal = PublicClass.JsonDeserialize<List<ColligateHour>>(mPara[3]);
                                    ToColligateHourData(lstColligate, ref lstFluxDate, ref strFluxData);
                                    ToColligateHourData(lstColligateOriginal, ref lstFluxDateOriginal, ref strFluxDataOriginal);

                                    // Only the current labels are sent, followed by both series
                                    // and the column list.
                                    ResultData = "BindCompareColligateChart(" + PublicClass.ToJsStringArry(lstFluxDate) + "," + strFluxData + "," + strFluxDataOriginal + "," + PublicClass.JsonSerializer<List<DynamicCol>>(_sidkind) + ")";


                                }
                            }
                        }
                        #region 快速查看
                        else if (rType == ReportType.FluxSource)
                        {
                            // Quick-view types paste Item2 into their page function as it is, so
                            // Item2 must already be a valid script expression such as JSON; a
                            // missing frame drops it without notice.
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindFluxSourceData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.FluxDomain)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindFluxDomainData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.FluxArea)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindFluxAreaData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.ChatSource)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindChatSourceData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.ChatTalkPage)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindChatTalkPageData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.ChatArea)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindChatAreaData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.ChatDepartment)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindChatDepartmentData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.OperatorQuality)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindOperatorQualityData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.OperatorTalkEvaluate)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                // The page function names do not always follow the report type
                                // names: OperatorTalkEvaluate binds through
                                // BindOperatorEvaluateData.
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindOperatorEvaluateData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.OperatorTalkMark)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                // OperatorTalkMark binds through BindTalkMarkData.
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindTalkMarkData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.OperatorFirstNew)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                // OperatorFirstNew uses the same page function,
                                // BindOperatorFirstData, as the OperatorFirst query path.
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindOperatorFirstData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.OperatorInNew)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                // OperatorInNew binds through BindOperatorInData.
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindOperatorInData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.IntegratedSource)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindIntegratedSourceData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.IntegratedDomain)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindIntegratedDomainData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.IntegratedDepartment)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindIntegratedDepartmentData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.IntegratedArea)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindIntegratedAreaData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.KeywordAnalysis)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindKeywordAnalysisData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.FluxDay)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindFluxDayData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.FluxTime)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindFluxTimeData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.ChatDay)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindChatDayData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.ChatTime)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindChatTimeData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.IntegratedDay)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindIntegratedDayData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.IntegratedTime)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindIntegratedTimeData(" + Items.Item2 + ")");
                            }
                        }
                        //语音
                        else if (rType == ReportType.VoiceDay)
                        {
                            // The voice types follow the same one-call pattern with their own page
                            // functions.
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindVoiceDayData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.VoiceTime)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindVoiceTimeData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.VoiceDomain)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindVoiceDomainData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.VoiceSource)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindVoiceSourceData(" + Items.Item2 + ")");
                            }
                        }
                        //百度质检
                        else if (rType == ReportType.BaiduQualityDetail)
                        {
                            // The Baidu quality types also bind Item2 as it is, one page function
                            // per grouping.
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindBaiduQualityDetailData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.BaiduQualityDay)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindBaiduQualityDayData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.BaiduQualityAccount)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindBaiduQualityAccountData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.BaiduQualityArea)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindBaiduQualityAreaData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.BaiduQualityOperatorFirst)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindBaiduQualityOperatorFirstData(" + Items.Item2 + ")");
                            }
                        }
                        else if (rType == ReportType.BaiduQualityAllOperator)
                        {
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindBaiduQualityAllOperatorData(" + Items.Item2 + ")");
                            }
                        }
                        #endregion
                        #region 关键词快速选中
                        else if (rType == ReportType.KeywordSS)
                        {
                            // For the keyword quick selection the payload is in slot 1, not in
                            // Item2.
                            string keywordstr = mPara[1];
                            if (Chromium.Browser.GetFrame("main-iframe") != null)
                            {
                                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindKeywordData(" + keywordstr + ")");
                            }
                        }
                        #endregion
                        #region 客服快速选中
                        else if (rType == ReportType.OperatorFirstSS)
                        {
                            // Four parameters mean a comparison: slots 1 and 2 are placed inside
                            // double quotes as string arguments, while the operator data in slot 3
                            // is pasted unquoted.
                            if (mPara.Length == 4)
                            {
                                string startTime = mPara[1];
                                string endTime = mPara[2];
                                string operatorStr = mPara[3];
                                if (Chromium.Browser.GetFrame("main-iframe") != null)
                                {
                                    // The argument order is operator data, start, end; a quote
                                    // inside either time text would end the string early.
                                    Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindContrastOperatorFirstData(" + operatorStr + ",\"" + startTime + "\",\"" + endTime + "\")");
                                }
                            }
                            else
                            {
                                // With any other count, only slot 1 is used, as the operator data
                                // for the plain binding.
                                string operatorStr = mPara[1];
                                if (Chromium.Browser.GetFrame("main-iframe") != null)
                                {
                                    Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindOperatorFirstData(" + operatorStr + ")");
                                }
                            }
                        }
                        #endregion
                        #region 客服查看
                        else if (rType == ReportType.AllOperatorSS)
                        {
                            // All-operator selection follows the same four-parameter rule as
                            // first-reception selection, with its own pair of page functions.
                            if (mPara.Length == 4)
                            {
                                string startTime = mPara[1];
                                string endTime = mPara[2];
                                string operatorStr = mPara[3];
                                if (Chromium.Browser.GetFrame("main-iframe") != null)
                                {
                                    // Operator data first, then the quoted start and end.
                                    Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindContrastAllOperatorData(" + operatorStr + ",\"" + startTime + "\",\"" + endTime + "\")");
                                }
                            }
                            else
                            {
                                // The plain case again reads only slot 1.
                                string operatorStr = mPara[1];
                                if (Chromium.Browser.GetFrame("main-iframe") != null)
                                {
                                    Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindAllOperatorData(" + operatorStr + ")");
                                }
                            }
                        }
                        #endregion
                        #region 高级关键词快速选中
                        else if (rType == ReportType.SeniorKeywordSS)
                        {
                        }
                        #endregion
                    }

                    // Only chart branches fill ResultData, so this final call runs a chart script
                    // while the table branches have already done their work.
                    if (!string.IsNullOrEmpty(ResultData))
                    {
                        // The frame is looked up again here; if it is missing the chart is dropped
                        // without notice.
                        if (Chromium.Browser.GetFrame("main-iframe") != null)
                        {
                            Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript(ResultData);
                        }
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // The full exception text goes to the debug log only; the user sees no message
                // from this handler.
                MyDeBug.debug("worker completed:" + ex.ToString());
            }
        }
        #endregion


    }
}
