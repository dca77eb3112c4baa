/*
 * Runs month-by-month flux, chat and colligate analysis on a BackgroundWorker and turns stored
 * results into chart data. For each analysis, GetMonthSpan splits the search range into months.
 * FlagData.GetFlag tells whether a month was never analysed or how far it got, so each month is
 * either analysed from its start, resumed one second after the flag, or skipped. The To*Data
 * converters serialise query results to JSON and fill an x-axis label list. The Validate* methods
 * pad the current-period and comparison-period lists to equal length so both series line up on one
 * axis. ColligateToJson writes colligate JSON by hand so that each sidkind entry becomes its own
 * property.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using CymeRia.Code;
using CymeRia.Code.ReportData;
using CymeRia.Code.ReportModel;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Windows.Forms;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        /// <summary>
        /// Has the signature of a V8 function handler and only asks bgw_analysis to stop. The stop
        /// is cooperative: the analysis loops below see it through worker.CancellationPending at
        /// the start of each month, so the month being processed runs on until that check.
        /// </summary>
        private void CancelBackGroundWorker(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // A cancel that is already pending is not requested again, so repeated calls from the
            // page do nothing extra.
            if (bgw_analysis.CancellationPending)
            {
                return;
            }
            // When the worker is idle the call does nothing, so no cancel is left pending for the
            // next run.
            if (bgw_analysis.IsBusy)
            {
                bgw_analysis.CancelAsync();
            }
        }

        #region 流量分析
        /// <summary>
        /// 指定周期的流量分析
        /// </summary>
        /// <param name="currentType"></param>
        /// <param name="searchFrom">分析开始时间</param>
        /// <param name="searchTo">分析结束时间</param>
        /// <param name="worker">后台线程</param>
        /// <returns></returns>
        private string FluxAnalysis(TimeType currentType, DateTime searchFrom, DateTime searchTo, BackgroundWorker worker)
        {
            // Returns the elapsed time as a string, or null if the worker was cancelled. t1 is
            // taken before any work, so a skipped or empty range still returns a small elapsed
            // time.
            DateTime t1 = DateTime.Now;


            // With searchFrom equal to or later than searchTo, no month is visited and only the
            // timing is returned.
            if (searchFrom < searchTo)
            {
                //计算出指定周期内的月同步口数据
                List<string> monthSpan = PublicClass.GetMonthSpan(searchFrom, searchTo);
                // Months are handled one at a time, and each reads its own flag, so months
                // finished in an earlier run cost only a flag lookup.
                foreach (string month in monthSpan)
                {
                    // Returning null rather than the elapsed-time string is how the caller can
                    // tell a cancelled run from a finished one; months before this point stay
                    // analysed.
                    if (worker.CancellationPending)
                        return null;

                    //查询此月的同步口状态
                    object flagType = FlagData.GetFlag(DateTime.Parse(month), ReportType.Flux, currentType);

                    DateTime beginDate;
                    DateTime endDate;

                    // For a never-analysed month, the window is the month's first day from its day
                    // start to its last day's end, built from month + "-01". For a flagged month
                    // at 13:00:00 on the 20th, the window starts at 13:00:01 on the 20th and ends
                    // at the end of the last day of beginDate's month.
                    if (flagType == null) //该月从未统计计算
                    {
                        //从个月起始日期开始计算
                        beginDate = DateTime.Parse(PublicClass.ToDateStart_Str(DateTime.Parse(month + "-01")));
                        //计算至个月结束
                        endDate = DateTime.Parse(PublicClass.ToDateEnd_Str(PublicClass.LastDayOfMonth(beginDate)));
                    }
                    else
                    {
                        //从上次统计计算后开始
                        beginDate = DateTime.Parse(flagType.ToString()).AddSeconds(1);
                        //计算至个月结束
                        endDate = DateTime.Parse(PublicClass.ToDateEnd_Str(PublicClass.LastDayOfMonth(beginDate)));
                    }


                    // maxDate is the point already covered. With no flag it is the month start,
                    // which is always before endDate, so the month is analysed.
                    DateTime maxDate = flagType == null ? beginDate : DateTime.Parse(flagType.ToString());//最大统计时点
                    // A flagged month is skipped once its flag has reached or passed the end of
                    // the month.
                    if (maxDate < endDate)
                    {
                        // Only Date and Hour granularities do any work; any other TimeType reads
                        // the flag but analyses nothing.
                        if (currentType == TimeType.Date)
                        {
                            FluxData.GetAndSaveFluxDay(month, beginDate, endDate, worker); //流量统计分析
                        }
                        else if (currentType == TimeType.Hour)
                        {
                            FluxData.GetAndSaveFluxHour(month, beginDate, endDate, worker); //流量统计分析
                        }

                    }
                    else
                    {
                        //已统计的则不统计
                    }
                }
            }

            // The TimeSpan's default string form, in hours, minutes, seconds and fraction, is what
            // the caller receives.
            string doneTime = (DateTime.Now - t1).ToString();

            // Of the three analysis methods, only the flux one writes its timing to the debug log.
            MyDeBug.debug("Flux 耗时:" + doneTime);

            return doneTime;
        }
        #endregion



        #region 监控分析
        /// <summary>
        /// 指定周期的监控分析
        /// </summary>
        /// <param name="currentType"></param>
        /// <param name="searchFrom">分析开始时间</param>
        /// <param name="searchTo">分析结束时间</param>
        /// <param name="worker">后台线程</param>
        /// <returns></returns>
        private string ChatAnalysis(TimeType currentType, DateTime searchFrom, DateTime searchTo, BackgroundWorker worker)
        {
            // Same flow and return rules as FluxAnalysis: null on cancel, elapsed time otherwise.
            DateTime t1 = DateTime.Now;


            if (searchFrom < searchTo)
            {
                //计算出指定周期内的月同步口数据
                List<string> monthSpan = PublicClass.GetMonthSpan(searchFrom, searchTo);
                foreach (string month in monthSpan)
                {
                    if (worker.CancellationPending)
                        return null;

                    //查询此月的同步口状态
                    object flagType = FlagData.GetFlag(DateTime.Parse(month), ReportType.Chat, currentType);

                    DateTime beginDate;
                    DateTime endDate;

                    if (flagType == null) //该月从未统计计算
                    {
                        //从个月起始日期开始计算
                        beginDate = DateTime.Parse(PublicClass.ToDateStart_Str(DateTime.Parse(month + "-01")));
                        //计算至个月结束
                        endDate = DateTime.Parse(PublicClass.ToDateEnd_Str(PublicClass.LastDayOfMonth(beginDate)));
                    }
                    else
                    {
                        //从上次统计计算后开始
                        beginDate = DateTime.Parse(flagType.ToString()).AddSeconds(1);
                        //计算至个月结束
                        endDate = DateTime.Parse(PublicClass.ToDateEnd_Str(PublicClass.LastDayOfMonth(beginDate)));
                    }


                    DateTime maxDate = flagType == null ? beginDate : DateTime.Parse(flagType.ToString());//最大统计时点
                    // Same skip rule as the flux analysis: a month is only analysed while its flag
                    // is before the month's end.
                    if (maxDate < endDate)
                    {
                        if (currentType == TimeType.Date)
                        {
                            ChatData.GetAndSaveChatDay(month, beginDate, endDate, worker);    //监控统计分析
                        }
                        else if (currentType == TimeType.Hour)
                        {
                            ChatData.GetAndSaveChatHour(month, beginDate, endDate, worker); //监控统计分析
                        }

                    }
                    else
                    {
                        //已统计的则不统计
                    }
                }
            }

            string doneTime = (DateTime.Now - t1).ToString();

            // No debug log is written here.
            return doneTime;
        }
        #endregion

        #region 综合分析
        /// <summary>
        /// 指定周期的综合分析
        /// </summary>
        /// <param name="currentType"></param>
        /// <param name="searchFrom">分析开始时间</param>
        /// <param name="searchTo">分析结束时间</param>
        /// <param name="worker">后台线程</param>
        /// <returns></returns>
        private string ColligateAnalysis(TimeType currentType, DateTime searchFrom, DateTime searchTo, BackgroundWorker worker)
        {
            // Same flow and return rules as FluxAnalysis, using ReportType.Colligate flags and the
            // ColligateData day or hour analysis.
            DateTime t1 = DateTime.Now;


            if (searchFrom < searchTo)
            {
                //计算出指定周期内的月同步口数据
                List<string> monthSpan = PublicClass.GetMonthSpan(searchFrom, searchTo);
                foreach (string month in monthSpan)
                {
                    if (worker.CancellationPending)
                        return null;

                    //查询此月的同步口状态
                    object flagType = FlagData.GetFlag(DateTime.Parse(month), ReportType.Colligate, currentType);

                    DateTime beginDate;
                    DateTime endDate;

                    if (flagType == null) //该月从未统计计算
                    {
                        //从个月起始日期开始计算
                        beginDate = DateTime.Parse(PublicClass.ToDateStart_Str(DateTime.Parse(month + "-01")));
                        //计算至个月结束
                        endDate = DateTime.Parse(PublicClass.ToDateEnd_Str(PublicClass.LastDayOfMonth(beginDate)));
                    }
                    else
                    {
                        //从上次统计计算后开始
                        beginDate = DateTime.Parse(flagType.ToString()).AddSeconds(1);
                        //计算至个月结束
                        endDate = DateTime.Parse(PublicClass.ToDateEnd_Str(PublicClass.LastDayOfMonth(beginDate)));
                    }


                    // An unflagged month is always analysed; a flagged one only while its flag is
                    // before endDate.
                    DateTime maxDate = flagType == null ? beginDate : DateTime.Parse(flagType.ToString());//最大统计时点
                    if (maxDate < endDate)
                    {
                        if (currentType == TimeType.Date)
                        {
                            ColligateData.GetAndSaveColligateDay(month, beginDate, endDate, worker);   //综合统计分析
                        }
                        else if (currentType == TimeType.Hour)
                        {
                            ColligateData.GetAndSaveColligateHour(month, beginDate, endDate, worker);   //综合统计分析
                        }

                    }
                    else
                    {
                        //已统计的则不统计
                    }
                }
            }


            // Only the elapsed time is returned, with no debug log.
            string doneTime = (DateTime.Now - t1).ToString();


            return doneTime;
        }
        #endregion


        /// <summary>
        /// 转为流量小时数据
        /// </summary>
        /// <param name="hourList"></param>
        /// <param name="xAxis"></param>
        /// <param name="allData"></param>
        private void ToTrafficHourData(List<FluxHour> hourList, ref List<string> xAxis, ref string allData)
        {
            // Merges hourly flux rows that share the same hour key into one Flux per hour by
            // summing all six counters. The merged list is returned as JSON through allData. When
            // xAxis is given, one label per distinct hour is returned through it. A null or empty
            // hourList leaves xAxis untouched and serialises an empty list.
            List<Flux> hourDataListNew = new List<Flux>();

            if (hourList != null && hourList.Count > 0)
            {
                // GroupBy keys on the hour field, so rows from different days with the same hour
                // fall into one group.
                IEnumerable<IGrouping<string, FluxHour>> list = hourList.GroupBy(o => o.hour);

                foreach (var item in list)
                {
                    // Counters start at zero so the loop below can add each row of the group into
                    // them.
                    Flux flux = new Flux { vc = 0, uv = 0, ip = 0, pv = 0, br = 0, stay = 0 };
                    foreach (var val in item)
                    {
                        // The label comes from each row's hourtime and is overwritten row by row,
                        // so the group's last row decides the label.
                        flux.hour = PublicClass.ToHourSpan_Str(val.hourtime);
                        // xAxis may be null; then labels are not collected at all.
                        if (xAxis != null)
                        {
                            // One label is added per row, not per group, so duplicates are
                            // expected here and removed after the loop.
                            xAxis.Add(flux.hour);
                        }

                        //求和
                        flux.vc += val.vc;
                        flux.uv += val.uv;
                        flux.ip += val.ip;
                        flux.pv += val.pv;
                        flux.br += val.br;
                        flux.stay += val.stay;

                    }
                    hourDataListNew.Add(flux);
                }
                if (xAxis != null)
                {
                    // Distinct builds a new list, which is why xAxis is passed by ref: the
                    // caller's variable is replaced, not the list it passed in.
                    xAxis = xAxis.Distinct().ToList();
                }
            }
            // Serialisation runs even when nothing was grouped, so allData is always assigned.
            allData = PublicClass.JsonSerializer<List<Flux>>(hourDataListNew);
        }

        /// <summary>
        /// 转为监控小时数据
        /// </summary>
        /// <param name="hourList"></param>
        /// <param name="xAxis"></param>
        /// <param name="allData"></param>
        private void ToChatHourData(List<ChatHour> hourList, ref List<string> xAxis, ref string allData)
        {
            // Same grouping, labelling and summing as the flux hour conversion, applied to the
            // eight chat counters.
            List<Chat> hourDataListNew = new List<Chat>();

            if (hourList != null && hourList.Count > 0)
            {
                // Rows are grouped by their hour field, and each group is summed into one Chat.
                IEnumerable<IGrouping<string, ChatHour>> list = hourList.GroupBy(o => o.hour);

                foreach (var item in list)
                {
                    Chat chat = new Chat { vc = 0, cc = 0, gcc = 0, bcc = 0, ecc = 0, vnm = 0, snm = 0, sna = 0 };
                    foreach (var val in item)
                    {
                        chat.hour = PublicClass.ToHourSpan_Str(val.hourtime);
                        if (xAxis != null)
                        {
                            xAxis.Add(chat.hour);
                        }

                        //求和
                        chat.vc += val.vc;
                        chat.cc += val.cc;
                        chat.gcc += val.gcc;
                        chat.bcc += val.bcc;
                        chat.ecc += val.ecc;
                        chat.vnm += val.vnm;
                        chat.snm += val.snm;
                        chat.sna += val.sna;

                    }
                    hourDataListNew.Add(chat);
                }
                // The caller's xAxis is replaced by a de-duplicated copy, as in the flux version.
                if (xAxis != null)
                {
                    xAxis = xAxis.Distinct().ToList();
                }
            }
            allData = PublicClass.JsonSerializer<List<Chat>>(hourDataListNew);
        }

        /// <summary>
        /// 转为综合小时数据
        /// </summary>
        /// <param name="hourList"></param>
        /// <param name="xAxis"></param>
        /// <param name="allData"></param>
        private void ToColligateHourData(List<ColligateHour> hourList, ref List<string> xAxis, ref string allData)
        {
            // Groups colligate hour rows by hour and sums vc, uv, pv, rc, ic and ec. The result is
            // kept as ColligateHour so that sidkind can be written out by ColligateToJson.
            List<ColligateHour> hourDataListNew = new List<ColligateHour>();

            if (hourList != null && hourList.Count > 0)
            {
                IEnumerable<IGrouping<string, ColligateHour>> list = hourList.GroupBy(o => o.hour);

                foreach (var item in list)
                {
                    ColligateHour chat = new ColligateHour { vc = 0, uv = 0, pv = 0, rc = 0, ic = 0, ec = 0 };
                    foreach (var val in item)
                    {
                        chat.hour = PublicClass.ToHourSpan_Str(val.hourtime);
                        if (xAxis != null)
                        {
                            xAxis.Add(chat.hour);
                        }
                        else
                        {
                            xAxis = new List<string>();
                        }

                        //求和
                        chat.vc += val.vc;
                        chat.uv += val.uv;
                        chat.pv += val.pv;
                        chat.rc += val.rc;
                        chat.ic += val.ic;
                        chat.ec += val.ec;

                        // sidkind is not summed: each row overwrites it, so the group keeps the
                        // last row's dictionary.
                        chat.sidkind = val.sidkind;

                    }
                    hourDataListNew.Add(chat);
                }
                if (xAxis != null)
                {
                    xAxis = xAxis.Distinct().ToList();
                }
            }
            // ColligateToJson writes sidkind entries as extra properties, which
            // PublicClass.JsonSerializer would not lay out that way.
            allData = ColligateToJson<ColligateHour>(TimeType.Hour, hourDataListNew);
        }

        /// <summary>
        /// 转为流量日数据
        /// </summary>
        /// <param name="dayList"></param>
        /// <param name="xAxis"></param>
        /// <param name="allData"></param>
        private void ToTrafficDateData(List<FluxDate> dayList, ref List<string> xAxis, ref string allData)
        {
            // Daily rows need no merging: the list is serialised as it is, and one date label per
            // row is added to xAxis. Here xAxis must already be a list, because Add is called
            // without a null check.
            allData = PublicClass.JsonSerializer<List<FluxDate>>(dayList);
            foreach (FluxDate item in dayList)
            {
                // Labels follow the list order, so the chart's x axis matches the order of the
                // serialised rows.
                xAxis.Add(PublicClass.ToDate_Str(item.daytime));
            }
        }

        /// <summary>
        /// 转为流量来源数据
        /// </summary>
        /// <param name="list"></param>
        private void ToFluxSourceData(List<FluxSource> list, ref List<string> xAxis, ref string allData)
        {
            // Each source row is serialised as it is, and its source string becomes the x-axis
            // label.
            allData = PublicClass.JsonSerializer<List<FluxSource>>(list);
            foreach (FluxSource item in list)
            {
                xAxis.Add(item.source);
            }
        }

        /// <summary>
        /// 转为监控日数据
        /// </summary>
        /// <param name="dayList"></param>
        /// <param name="xAxis"></param>
        /// <param name="allData"></param>
        private void ToChatDateData(List<ChatDate> dayList, ref List<string> xAxis, ref string allData)
        {
            // Same as the flux day conversion, for chat rows.
            allData = PublicClass.JsonSerializer<List<ChatDate>>(dayList);
            foreach (ChatDate item in dayList)
            {
                xAxis.Add(PublicClass.ToDate_Str(item.daytime));
            }
        }

        /// <summary>
        /// 转为综合日数据
        /// </summary>
        /// <param name="dayList"></param>
        /// <param name="xAxis"></param>
        /// <param name="allData"></param>
        private void ToColligateDateData(List<ColligateDate> dayList, ref List<string> xAxis, ref string allData)
        {
            // Colligate day rows go through ColligateToJson so that their sidkind entries appear
            // as properties; labels are one date per row.
            allData = ColligateToJson<ColligateDate>(TimeType.Date, dayList);
            foreach (ColligateDate item in dayList)
            {
                xAxis.Add(PublicClass.ToDate_Str(item.daytime));
            }
        }

        /// <summary>
        /// 验证数据集的小时数是否相同
        /// </summary>
        /// <param name="hl">本期数据</param>
        /// <param name="chl">同期数据</param>
        /// <param name="xAxis">X轴坐标数据</param>
        private void ValidateHourList<T>(ref string hl, ref string chl, ref List<string> xAxis) where T : class
        {
            // Deserialises the current and comparison JSON as Flux, Chat or Colligate, picked by
            // T. Only when their counts differ, it rebuilds xAxis from the longer list and adds a
            // zero row to the shorter list for each hour it lacks. For any other T nothing
            // happens. Both strings are written back through ref even when the counts were equal.
            if (typeof(T) == typeof(Flux))
            {
                List<Flux> currentHourList = PublicClass.JsonDeserialize<List<Flux>>(hl);
                List<Flux> contrastHourList = PublicClass.JsonDeserialize<List<Flux>>(chl);
                // Example: current hours 09,10,11 and comparison hour 10 give xAxis 09,10,11, and
                // the comparison list becomes 10,09,11. Padding is appended rather than sorted
                // into place.
                if (currentHourList.Count > contrastHourList.Count)
                {
                    xAxis.Clear();//清空
                    foreach (Flux item in currentHourList)
                    {
                        xAxis.Add(item.hour);
                        // The match is on the hour string, so hours must be labelled the same way
                        // in both lists to count as present.
                        if (contrastHourList.Find(o => o.hour == item.hour) == null)
                        {
                            Flux currentHour = new Flux { hour = item.hour, vc = 0, uv = 0, ip = 0, pv = 0, br = 0, stay = 0 };
                            contrastHourList.Add(currentHour);
                        }
                    }
                }
                else if (currentHourList.Count < contrastHourList.Count)
                {
                    xAxis.Clear();//清空
                    foreach (Flux item in contrastHourList)
                    {
                        xAxis.Add(item.hour);
                        if (currentHourList.Find(o => o.hour == item.hour) == null)
                        {
                            Flux contrastHour = new Flux { hour = item.hour, vc = 0, uv = 0, ip = 0, pv = 0, br = 0, stay = 0 };
                            currentHourList.Add(contrastHour);
                        }
                    }
                }
                // Both lists are serialised back whatever branch ran, so the caller always gets
                // rewritten JSON.
                hl = PublicClass.JsonSerializer<List<Flux>>(currentHourList);
                chl = PublicClass.JsonSerializer<List<Flux>>(contrastHourList);

            }
            else if (typeof(T) == typeof(Chat))
            {
                // Same alignment for chat rows, with all eight counters zeroed in the padded rows.
                List<Chat> currentHourList = PublicClass.JsonDeserialize<List<Chat>>(hl);
                List<Chat> contrastHourList = PublicClass.JsonDeserialize<List<Chat>>(chl);
                if (currentHourList.Count > contrastHourList.Count)
                {
                    xAxis.Clear();//清空

                    foreach (Chat item in currentHourList)
                    {
                        xAxis.Add(item.hour);
                        if (contrastHourList.Find(o => o.hour == item.hour) == null)
                        {
                            Chat currentHour = new Chat { hour = item.hour, vc = 0, cc = 0, gcc = 0, bcc = 0, ecc = 0, vnm = 0, snm = 0, sna = 0 };
                            contrastHourList.Add(currentHour);
                        }
                    }
                }
                else if (currentHourList.Count < contrastHourList.Count)
                {
                    xAxis.Clear();//清空

                    foreach (Chat item in contrastHourList)
                    {
                        xAxis.Add(item.hour);
                        if (currentHourList.Find(o => o.hour == item.hour) == null)
                        {
                            Chat contrastHour = new Chat { hour = item.hour, vc = 0, cc = 0, gcc = 0, bcc = 0, ecc = 0, vnm = 0, snm = 0, sna = 0 };
                            currentHourList.Add(contrastHour);
                        }
                    }
                }
                hl = PublicClass.JsonSerializer<List<Chat>>(currentHourList);
                chl = PublicClass.JsonSerializer<List<Chat>>(contrastHourList);
            }
            else if (typeof(T) == typeof(Colligate))
            {
                // Colligate rows are padded with zero counters only; no sidkind is set on the
                // added rows.
                List<Colligate> currentHourList = PublicClass.JsonDeserialize<List<Colligate>>(hl);
                List<Colligate> contrastHourList = PublicClass.JsonDeserialize<List<Colligate>>(chl);
                if (currentHourList.Count > contrastHourList.Count)
                {
                    xAxis.Clear();//清空

                    foreach (Colligate item in currentHourList)
                    {
                        xAxis.Add(item.hour);
                        if (contrastHourList.Find(o => o.hour == item.hour) == null)
                        {
                            Colligate currentHour = new Colligate { hour = item.hour, vc = 0, uv = 0, pv = 0, rc = 0, ic = 0, ec = 0 };
                            contrastHourList.Add(currentHour);
                        }
                    }
                }
                else if (currentHourList.Count < contrastHourList.Count)
                {
                    xAxis.Clear();//清空

                    foreach (Colligate item in contrastHourList)
                    {
                        xAxis.Add(item.hour);
                        if (currentHourList.Find(o => o.hour == item.hour) == null)
                        {
                            Colligate contrastHour = new Colligate { hour = item.hour, vc = 0, uv = 0, pv = 0, rc = 0, ic = 0, ec = 0 };
                            currentHourList.Add(contrastHour);
                        }
                    }
                }
                hl = PublicClass.JsonSerializer<List<Colligate>>(currentHourList);
                chl = PublicClass.JsonSerializer<List<Colligate>>(contrastHourList);
            }
        }

        /// <summary>
        /// 验证数据集的天数是否相同
        /// </summary>
        /// <param name="tdl">本期数据</param>
        /// <param name="ctdl">同期数据</param>
        /// <param name="from">本期开始日期</param>
        /// <param name="cfrom">同期开始日期</param>
        private void ValidateTrafficDateList(ref List<FluxDate> tdl, ref List<FluxDate> ctdl, DateTime from, DateTime cfrom)
        {
            // Makes both daily lists the same length by adding zero-filled days after the last day
            // of the shorter one. Only counts are compared, so lists of equal length are left as
            // they are. The lists are changed in place.
            if (tdl.Count > ctdl.Count)
            {
                //相差天数
                int dcount = tdl.Count - ctdl.Count;
                //最大日期
                DateTime bigdate = ctdl.Count > 0 ? ctdl.Last().daytime : cfrom;
                // Example: current has 5 days and comparison has 3 ending on day D, so D+1 and D+2
                // are added. If comparison is empty, padding starts at cfrom plus one day, because
                // i starts at 1.
                for (int i = 1; i <= dcount; i++)
                {
                    FluxDate item = new FluxDate() { daytime = bigdate.AddDays(i), vc = 0, uv = 0, ip = 0, pv = 0, br = 0, stay = 0 };
                    ctdl.Add(item);
                }
            }
            else if (tdl.Count < ctdl.Count)
            {
                //相差天数
                int dcount = ctdl.Count - tdl.Count;
                //最大日期
                DateTime bigdate = tdl.Count > 0 ? tdl.Last().daytime : from;
                // Here the current list is shorter; padding continues from its last day, or from
                // the day after from if it is empty.
                for (int i = 1; i <= dcount; i++)
                {
                    FluxDate item = new FluxDate() { daytime = bigdate.AddDays(i), vc = 0, uv = 0, ip = 0, pv = 0, br = 0, stay = 0 };
                    tdl.Add(item);
                }
            }
        }

        /// <summary>
        /// 验证数据集的天数是否相同
        /// </summary>
        /// <param name="tdl">本期数据</param>
        /// <param name="ctdl">同期数据</param>
        /// <param name="from">本期开始日期</param>
        /// <param name="cfrom">同期开始日期</param>
        private void ValidateChatDateList(ref List<ChatDate> tdl, ref List<ChatDate> ctdl, DateTime from, DateTime cfrom)
        {
            // Same padding rule as ValidateTrafficDateList, for chat rows with eight zeroed
            // counters.
            if (tdl.Count > ctdl.Count)
            {
                //相差天数
                int dcount = tdl.Count - ctdl.Count;
                //最大日期
                DateTime bigdate = ctdl.Count > 0 ? ctdl.Last().daytime : cfrom;
                for (int i = 1; i <= dcount; i++)
                {
                    ChatDate item = new ChatDate() { daytime = bigdate.AddDays(i), vc = 0, cc = 0, gcc = 0, bcc = 0, ecc = 0, vnm = 0, snm = 0, sna = 0 };
                    ctdl.Add(item);
                }
            }
            else if (tdl.Count < ctdl.Count)
            {
                //相差天数
                int dcount = ctdl.Count - tdl.Count;
                //最大日期
                DateTime bigdate = tdl.Count > 0 ? tdl.Last().daytime : from;
                for (int i = 1; i <= dcount; i++)
                {
                    ChatDate item = new ChatDate() { daytime = bigdate.AddDays(i), vc = 0, cc = 0, gcc = 0, bcc = 0, ecc = 0, vnm = 0, snm = 0, sna = 0 };
                    tdl.Add(item);
                }
            }
        }

        /// <summary>
        /// 验证数据集的天数是否相同
        /// </summary>
        /// <param name="tdl">本期数据</param>
        /// <param name="ctdl">同期数据</param>
        /// <param name="from">本期开始日期</param>
        /// <param name="cfrom">同期开始日期</param>
        private void ValidateColligateDateList(ref List<ColligateDate> tdl, ref List<ColligateDate> ctdl, DateTime from, DateTime cfrom)
        {
            // Same padding rule for colligate rows; the added days have no sidkind.
            if (tdl.Count > ctdl.Count)
            {
                //相差天数
                int dcount = tdl.Count - ctdl.Count;
                //最大日期
                DateTime bigdate = ctdl.Count > 0 ? ctdl.Last().daytime : cfrom;
                for (int i = 1; i <= dcount; i++)
                {
                    ColligateDate item = new ColligateDate() { daytime = bigdate.AddDays(i), vc = 0, uv = 0, pv = 0, rc = 0, ic = 0, ec = 0 };
                    ctdl.Add(item);
                }
            }
            else if (tdl.Count < ctdl.Count)
            {
                //相差天数
                int dcount = ctdl.Count - tdl.Count;
                //最大日期
                DateTime bigdate = tdl.Count > 0 ? tdl.Last().daytime : from;
                for (int i = 1; i <= dcount; i++)
                {
                    ColligateDate item = new ColligateDate() { daytime = bigdate.AddDays(i), vc = 0, uv = 0, pv = 0, rc = 0, ic = 0, ec = 0 };
                    tdl.Add(item);
                }
            }
        }

        /// <summary>
        /// 转为JSON
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="coll"></param>
        /// <returns></returns>
        private string ColligateToJson<T>(TimeType t, List<T> coll) where T : Colligate, new()
        {
            // Builds the JSON array by hand so that each sidkind key becomes a property next to
            // vc, uv, pv, rc, ic and ec, and its value is written unquoted. For example, a row
            // with sidkind entry A=2 ends with "ec":0,"A":2. A TimeType other than Date or Hour
            // returns the empty string.
            string json = string.Empty;
            if (t == TimeType.Date)
            {
                // For Date, coll is read as a List<ColligateDate>, so the caller must pass that
                // list type with TimeType.Date.
                List<ColligateDate> list = coll as List<ColligateDate>;
                json = "[";
                foreach (ColligateDate item in list)
                {
                    json += "{";
                    // daytime is written with DateTime.ToString(), which follows the current
                    // culture's format.
                    json += "\"daytime\":\"" + item.daytime.ToString() + "\",";
                    json += "\"vc\":" + item.vc.ToString() + ",";
                    json += "\"uv\":" + item.uv.ToString() + ",";
                    json += "\"pv\":" + item.pv.ToString() + ",";
                    json += "\"rc\":" + item.rc.ToString() + ",";
                    json += "\"ic\":" + item.ic.ToString() + ",";
                    json += "\"ec\":" + item.ec.ToString() + ",";
                    // A null sidkind just means no extra properties for that row.
                    if (item.sidkind != null)
                    {
                        foreach (var vale in item.sidkind)
                        {
                            json += "\"" + vale.Key + "\":" + vale.Value.ToString() + ",";
                        }
                    }
                    // Every property ends in a comma, so TrimEnd removes the last one before the
                    // object is closed.
                    json = json.TrimEnd(',');
                    json += "},";
                }
                // This removes the comma after the last object. An empty list gives "[" plus "]",
                // which is "[]".
                json = json.TrimEnd(',');
                json += "]";
            }
            else if (t == TimeType.Hour)
            {
                // For Hour, coll is read as a List<ColligateHour>, and the hour label string is
                // written in place of daytime.
                List<ColligateHour> list = coll as List<ColligateHour>;
                json = "[";
                foreach (ColligateHour item in list)
                {
                    json += "{";
                    json += "\"hour\":\"" + item.hour + "\",";
                    json += "\"vc\":" + item.vc.ToString() + ",";
                    json += "\"uv\":" + item.uv.ToString() + ",";
                    json += "\"pv\":" + item.pv.ToString() + ",";
                    json += "\"rc\":" + item.rc.ToString() + ",";
                    json += "\"ic\":" + item.ic.ToString() + ",";
                    json += "\"ec\":" + item.ec.ToString() + ",";
                    if (item.sidkind != null)
                    {
                        foreach (var vale in item.sidkind)
                        {
                            json += "\"" + vale.Key + "\":" + vale.Value.ToString() + ",";
                        }
                    }
                    json = json.TrimEnd(',');
                    json += "},";
                }
                json = json.TrimEnd(',');
                json += "]";
            }
            // The string is returned as built, with no check that it parses.
            return json;
        }

        /// <summary>
        /// Maps a string holding a ReportType's integer value, for example "1", to that member. A
        /// member name, a null or an unmatched value falls back to ReportType.Flux.
        /// </summary>
        private Code.ReportModel.ReportType GetReportType(string value)
        {
            Code.ReportModel.ReportType currentReportType = Code.ReportModel.ReportType.Flux;
            foreach (Code.ReportModel.ReportType item in Enum.GetValues(typeof(Code.ReportModel.ReportType)))
            {
                // The loop does not stop at a match, so if two members share a value, the one
                // enumerated last wins.
                if (((int)item).ToString() == value)
                {
                    currentReportType = item;
                }
            }
            return currentReportType;
        }

    }
}
