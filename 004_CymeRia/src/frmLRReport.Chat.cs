/*
 * Builds chart payloads for the report page's traffic, chat and combined analyses, which run on a
 * BackgroundWorker, and supplies a handler that cancels that worker. Each analysis method splits
 * the search range into month spans and asks AnalysisService for records. It continues only when
 * CheckAnalysis(worker) returns false, then picks a date or hour converter by TimeType. The
 * converters fill an x-axis label list and a JSON data string through ref parameters; the hour
 * converters merge records that share an hour across days. The analysis method wraps both into a
 * JavaScript call string, or returns null when the range lies in the current month, the check
 * fails or no records came back.
 */
using Chromium.Event;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CymeRia.Code;
using CymeRia.Code.ReportModel;
using Net.HtmlUI;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        /// <summary>
        /// Invoked as a V8 handler callback, and its sender and arguments are not used.
        /// Cancellation is requested at most while the worker is running: if cancellation is
        /// already pending or the worker is idle, nothing happens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelBackGroundWorker(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            if (!bgw_analysis.CancellationPending)
            {
                if (bgw_analysis.IsBusy)
                {
                    bgw_analysis.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Returns a call such as fluxAnalysisA(labels,data) for the traffic chart, or null. The
        /// worker goes into the AnalysisService query, and the result is built only when
        /// CheckAnalysis(worker) returns false after the query returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FluxAnalysis(ReportModel.TimeType currentType,DateTime searchFrom, DateTime searchTo, BackgroundWorker worker)
        {
            string _Result = null;

            // Both values are computed up front; when the range is inside the current month the
            // span list goes unused and null is returned.
            var _IsInCurrentMonth = IsInCurrentMonth(searchFrom, searchTo);
            var _MonthSpanList = PublicClass.GetMonthSpan(searchFrom, searchTo);

            if (!_IsInCurrentMonth)
            {
                var _FluxHourList = AnalysisService.AnalysisFluxHourInfo(_MonthSpanList, searchFrom, searchTo, worker);
                if (!CheckAnalysis(worker))
                {
                    if (_FluxHourList != null && _FluxHourList.Count > 0)
                    {
                        var _XAxis = new List<string>();
                        string _AllData = null;
                        // A TimeType other than Date or Hour leaves _XAxis empty and _AllData
                        // null, and string.Format renders a null argument as an empty string,
                        // leaving the data slot blank.
                        if (currentType == ReportModel.TimeType.Date)
                        {
                            ToTrafficDateData(_FluxHourList, ref _XAxis, ref _AllData);
                        }
                        else if (currentType == ReportModel.TimeType.Hour)
                        {
                            ToTrafficHourData(_FluxHourList, ref _XAxis, ref _AllData);
                        }

                        // _AllData is already JSON and is inserted verbatim, while the label list
                        // is serialized here.
                        _Result = string.Format("fluxAnalysisA({0},{1})", CymeRia.Code.PublicClass.JsonSerializer(_XAxis), _AllData);
                    }
                }
            }

            return _Result;
        }

        /// <summary>
        /// 每次分析一个月的数据，掉多次
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ChatAnalysis(ReportModel.TimeType currentType,DateTime searchFrom, DateTime searchTo, BackgroundWorker worker)
        {
            string _Result = null;

            var _IsInCurrentMonth = IsInCurrentMonth(searchFrom, searchTo);
            var _MonthSpanList = PublicClass.GetMonthSpan(searchFrom, searchTo);

            if (!_IsInCurrentMonth)
            {
                var _Date_ChatList = AnalysisService.AnalysisChatDateInfo(_MonthSpanList, searchFrom, searchTo, worker);
                if (!CheckAnalysis(worker))
                {
                    if (_Date_ChatList != null && _Date_ChatList.Count > 0)
                    {
                        var _XAxis = new List<string>();
                        string _AllData = null;
                        if (currentType == ReportModel.TimeType.Date)
                        {
                            ToChatDateData(_Date_ChatList, ref _XAxis, ref _AllData);
                        }
                        else if (currentType == ReportModel.TimeType.Hour)
                        {
                            // The hour converter needs ChatHour items, so each element is cast;
                            // Enumerable.Cast throws InvalidCastException for any element that is
                            // not a ChatHour.
                            ToChatHourData(_Date_ChatList.Cast<ChatHour>().ToList(), ref _XAxis, ref _AllData);
                        }

                        // Chat results target chatAnalysisA, while the traffic and combined
                        // results target fluxAnalysisA.
                        _Result = string.Format("chatAnalysisA({0},{1})", PublicClass.JsonSerializer(_XAxis), _AllData);
                    }
                }
            }

            return _Result;
        }

        /// <summary>
        /// The Date path first rolls the hourly records up to per-date records with
        /// AnalysisColligateDateInfo and then reuses the traffic date converter. The Hour path
        /// merges records by hour instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ColligateAnalysis(ReportModel.TimeType currentType, DateTime searchFrom, DateTime searchTo, BackgroundWorker worker)
        {
            string _Result = null;

            var _IsInCurrentMonth = IsInCurrentMonth(searchFrom, searchTo);
            var _MonthSpanList = PublicClass.GetMonthSpan(searchFrom, searchTo);

            if (!_IsInCurrentMonth)
            {
                var _ColligateHourList = AnalysisService.AnalysisColligateHourInfo(_MonthSpanList, searchFrom, searchTo, worker);
                if (!CheckAnalysis(worker))
                {
                    if (_ColligateHourList != null && _ColligateHourList.Count > 0)
                    {
                        var _XAxis = new List<string>();
                        string _AllData = null;
                        if (currentType == ReportModel.TimeType.Date)
                        {
                            var _Date_ColligateList = AnalysisService.AnalysisColligateDateInfo(_ColligateHourList);
                            ToTrafficDateData(_Date_ColligateList, ref _XAxis, ref _AllData);
                        }
                        else if (currentType == ReportModel.TimeType.Hour)
                        {
                            ToColligateHourData(_ColligateHourList, ref _XAxis, ref _AllData);
                        }

                        // Emits the same fluxAnalysisA call name as the traffic report.
                        _Result = string.Format("fluxAnalysisA({0},{1})", CymeRia.Code.PublicClass.JsonSerializer(_XAxis), _AllData);
                    }
                }
            }

            return _Result;
        }

        #region private  method
        /// <summary>
        /// Merges hourly traffic records from several days into one Flux per distinct hourtime,
        /// summing vc, uv, ip, pv, br and stay. Groups come out in the order in which each hourtime
        /// first appears in hourList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToTrafficHourData(List<FluxHour> hourList, ref List<string> xAxis, ref string allData)
        {
            var _FluxList = new List<Flux>();
            if (hourList != null && hourList.Count > 0)
            {
                //组合数据 xAxis
                var _HourGroup = hourList.GroupBy(s => s.hourtime).ToList();
                foreach (var hourGroup in _HourGroup)
                {
                    //多日数据合并，返回list的数据格式，需求改变数据格式在这里修改，其他地方不用修改，易扩展  
                    var newFlux = new Flux() { vc = 0, uv = 0, ip = 0, pv = 0, br = 0, stay = 0 };
                    foreach (var m in hourGroup)
                    {
                        newFlux.hour = m.hourtime.ToHourSpan_Str();
                        // Every record appends its label, so a label repeats once per day. For
                        // example, hour 9 present on three days with pv 10, 20 and 5 adds its
                        // label three times and yields one Flux with pv 35.
                        if (xAxis != null)
                            xAxis.Add(newFlux.hour);
                        newFlux.vc += m.vc;
                        newFlux.uv += m.uv;
                        newFlux.ip += m.ip;
                        newFlux.pv += m.pv;
                        newFlux.br += m.br;
                        newFlux.stay += m.stay;
                    }
                    _FluxList.Add(newFlux);
                }

                if (xAxis != null)
                    xAxis = xAxis.Distinct().ToList();

            }
            //主要流量指标数据

            allData = CymeRia.Code.PublicClass.JsonSerializer(_FluxList);
        }

        /// <summary>
        /// Chat counterpart of the traffic hour merge: records are grouped by hourtime and the
        /// eight counters vc, cc, gcc, bcc, ecc, vnm, snm and sna are summed per hour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToChatHourData(List<ChatHour> hourList, ref List<string> xAxis, ref string allData)
        {
            List<Chat> _ChatList = new List<Chat>();
            if (hourList != null && hourList.Count > 0)
            {
                //组合数据 xAxis
                var _HourGroup = hourList.GroupBy(s => s.hourtime).ToList();
                foreach (var hourGroup in _HourGroup)
                {
                    //多日数据合并，返回list的数据格式，需求改变数据格式在这里修改，其他地方不用修改，易扩展  
                    var newChat = new Chat() { vc = 0, cc = 0, gcc = 0, bcc = 0, ecc = 0, vnm = 0, snm = 0, sna = 0 };
                    foreach (var m in hourGroup)
                    {
                        newChat.hour = m.hourtime.ToHourSpan_Str();
                        if (xAxis != null)
                            xAxis.Add(newChat.hour);

                        newChat.vc += m.vc;
                        newChat.cc += m.cc;
                        newChat.gcc += m.gcc;
                        newChat.bcc += m.bcc;
                        newChat.ecc += m.ecc;
                        newChat.vnm += m.vnm;
                        newChat.snm += m.snm;
                        newChat.sna += m.sna;
                    }
                    _ChatList.Add(newChat);
                }

                if (xAxis != null)
                    xAxis = xAxis.Distinct().ToList();
            }
            // An empty _ChatList is still serialized when hourList is null or empty.
            allData = CymeRia.Code.PublicClass.JsonSerializer(_ChatList);
        }

        /// <summary>
        /// Merges combined hourly records into one ColligateHour per hourtime, summing vc, uv, pv,
        /// rc, ic and ec.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToColligateHourData(List<ColligateHour> hourList, ref List<string> xAxis, ref string allData)
        {
            var _ColligateList = new List<ColligateHour>();
            if (hourList != null && hourList.Count > 0)
            {
                //组合数据 xAxis
                var _HourGroup = hourList.GroupBy(s => s.hourtime).ToList();
                foreach (var hourGroup in _HourGroup)
                {
                    //多日数据合并，返回list的数据格式，需求改变数据格式在这里修改，其他地方不用修改，易扩展  
                    var newColligate = new ColligateHour() { vc = 0, uv = 0, pv = 0, rc = 0, ic = 0, ec = 0 };
                    foreach (var m in hourGroup)
                    {
                        newColligate.hour = m.hourtime.ToHourSpan_Str();
                        if (xAxis != null)
                            xAxis.Add(newColligate.hour);
                        else
                            xAxis = new List<string>();

                        newColligate.vc += m.vc;
                        newColligate.uv += m.uv;
                        newColligate.pv += m.pv;
                        newColligate.rc += m.rc;
                        newColligate.ic += m.ic;
                        newColligate.ec += m.ec;

                        // sidkind is not summed but overwritten, so each merged entry keeps the
                        // sidkind of the last record in its group.
                        newColligate.sidkind = m.sidkind;
                    }
                    _ColligateList.Add(newColligate);
                }

                if (xAxis != null)
                    xAxis = xAxis.Distinct().ToList();
            }
            // Serialized through ColligateToJson with TimeType.Hour rather than through the
            // generic serializer used by the other converters.
            allData = ColligateToJson(ReportModel.TimeType.Hour, _ColligateList);
        }

        /// <summary>
        /// Passes the daily records through unchanged: the list is serialized as is and one date
        /// label per record is appended, in list order and with no deduplication. Both dayList and
        /// xAxis must be non-null, because the loop and Add would throw otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToTrafficDateData(List<FluxDate> dayList, ref List<string> xAxis, ref string allData)
        {
            allData = CymeRia.Code.PublicClass.JsonSerializer(dayList);
            foreach (var m in dayList)
            {
                xAxis.Add(m.daytime.ToDate_Str());
            }
        }

        /// <summary>
        /// Same pass-through pattern as the date converters, but each record's label is its source
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToFluxSourceData(List<FluxSource> list, ref List<string> xAxis, ref string allData)
        {
            allData = CymeRia.Code.PublicClass.JsonSerializer(list);
            foreach (var m in list)
            {
                xAxis.Add(m.source);
            }
        }


        /// <summary>
        /// Chat counterpart of the traffic date converter: the list is serialized unchanged and
        /// each record adds one date label. Like that converter, it requires a non-null dayList and
        /// xAxis.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToChatDateData(List<ChatDate> dayList, ref List<string> xAxis, ref string allData)
        {
            allData = CymeRia.Code.PublicClass.JsonSerializer(dayList);
            foreach (var m in dayList)
            {
                xAxis.Add(m.daytime.ToDate_Str());
            }
        }
        #endregion


    }



}
