// Members that the report pieces call as their classes' own and that no piece holds, written from their callers:
// locks, the small holder classes that the decompiler named (an/ao/ap, TmpInfoForQuery, AllOperatorDataObj,
// DomainVisitorsList), the JSON writers of FluxData.17/.18 and the SQLite function RootDomain that FluxData.cs registers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        private static readonly AutoResetEvent m_Handle = new AutoResetEvent(true);
        private static readonly Mutex m_listIntegratedAreaDayLock = new Mutex();
        private static readonly object m_listIntegratedSourceDayLock = new object();
    }

    public partial class FluxData
    {
        private static readonly ReaderWriterLockSlim g = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>The ranked domains of FluxData.9's report.</summary>
        private class DomainVisitorsList
        {
            internal List<DomainVisitors> listOrder = new List<DomainVisitors>();
        }

        /// <summary>One hour of FluxData.17's time report, named by getTimeName.</summary>
        private static string GetFluxTimeItemJSON(FluxTime p, Func<int, string> getTimeName)
        {
            return JsonConvert.SerializeObject(new
            {
                name = getTimeName(p.Time),
                attempts = p.Attempts,
                totalattempts = p.TotalAttempts,
                totalusers = p.TotalUsers,
                ips = p.Ips,
                cid = p.listCid == null ? 0 : p.listCid.Count,
                ip = p.listIP == null ? 0 : p.listIP.Count
            });
        }

        /// <summary>One day of FluxData.18's day report.</summary>
        private static string FluxDayTimeToJSON(FluxDayTime d)
        {
            return JsonConvert.SerializeObject(new { day = d.day, id = d.id, vst = d.vst, pv = d.pv, bk = d.bk });
        }

        /// <summary>RootDomain(time, url, source), the SQLite function FluxData.cs groups by: the host of the source,
        /// or of the url when there is no source.</summary>
        [System.Data.SQLite.SQLiteFunction(Name = "RootDomain", Arguments = 3, FuncType = System.Data.SQLite.FunctionType.Scalar)]
        public class CustomSubStr : System.Data.SQLite.SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                string source = Convert.ToString(args[2]);
                string text = string.IsNullOrEmpty(source) ? Convert.ToString(args[1]) : source;
                Uri uri;
                return Uri.TryCreate(text, UriKind.Absolute, out uri) ? uri.Host : text;
            }
        }
    }

    public partial class VoiceData
    {
        /// <summary>The sum of a record's counters, by which VoiceData.8 ranks sources.</summary>
        private static class Context
        {
            public static int SUM(object record)
            {
                if (record == null)
                {
                    return 0;
                }
                return record.GetType().GetProperties().Where(p => p.PropertyType == typeof(int)).Sum(p => (int)p.GetValue(record, null));
            }
        }
    }

    public partial class AllOperatorData
    {
        /// <summary>The page type of one row of AllOperatorData.3's query.</summary>
        private class TmpInfoForQuery
        {
            public int nType;
        }

        /// <summary>The ranked agents of AllOperatorData.8's talk-mark report.</summary>
        private class AllOperatorDataObj
        {
            public List<OperatorTalkMark> listOrder = new List<OperatorTalkMark>();
        }

        /// <summary>The state of AllOperatorData.6's quality report: the ranked operators and their response times.</summary>
        private class an
        {
            public List<OperatorQuality> listOrder = new List<OperatorQuality>();
            public Dictionary<string, List<int>> dicFirst;
            public Dictionary<string, List<int>> dicResponse;
            public Func<Dictionary<string, List<int>>, string, int> GetSecondAVG;
            /// <summary>An operator's average response in seconds, as the report lists it.</summary>
            public string sr(OperatorQuality p)
            {
                return GetSecondAVG(dicResponse, p.oName).ToString();
            }
        }

        /// <summary>One day of that report.</summary>
        private class ao
        {
            public an ss;
            public DateTime item;
        }

        /// <summary>One operator of that day: matches the operator's chat record of the day.</summary>
        private class ap
        {
            public ao st;
            public int i;
            public bool su(OperatorChatDay p)
            {
                return p.oName == st.ss.listOrder[i].oName && p.ctTime.Date == st.item.Date;
            }
            public bool sv(OperatorChatDay p)
            {
                return su(p);
            }
        }
    }
}

namespace CymeRia.Code.ReportData
{
    // Report methods that the worker (frmLRReport.2.2/3.2) calls and that no piece holds, written from their callers
    // and from the sibling methods of the same class (see each comment).
    public partial class ColligateData
    {
        /// <summary>Integrated figures by day for the advanced query: the day counterpart of ThreadGetColligateHour,
        /// over the day worker ThreadGetDayData (threads for long ranges, the direct query otherwise).</summary>
        public static List<CymeRia.Code.ReportModel.ColligateDate> ThreadGetColligateDay(DateTime dtStart, DateTime dtEnd, string strRefer, string strAddress, string strLandPage, List<CymeRia.Code.ReportModel.DynamicCol> dic, System.ComponentModel.BackgroundWorker worker)
        {
            if (dtStart.AddDays(_useThreadLine) < dtEnd)
            {
                Dictionary<DateTime, CymeRia.Code.ReportModel.ColligateDate> data = new Dictionary<DateTime, CymeRia.Code.ReportModel.ColligateDate>();
                object locker = new object();
                string[] param = new string[] { strRefer, strAddress, strLandPage };
                List<EventWaitHandle> allDone = new List<EventWaitHandle>();
                foreach (DateTime[] span in dtStart.SplitDateSpan(dtEnd, _eachThreadTimes))
                {
                    ManualResetEvent manualEvent = new ManualResetEvent(false);
                    allDone.Add(manualEvent);
                    Thread thd = new Thread(new ParameterizedThreadStart(ThreadGetDayData));
                    thd.Start(new CymeRia.Code.ReportModel.ThreadDayParam { From = span[0], To = span[1], Param = param, Cols = dic, Worker = worker, Handle = manualEvent, Data = data, LockObject = locker });
                }
                WaitHandle.WaitAll(allDone.ToArray());
                return data.Sort(true).Values.ToList();
            }
            return _GetAndSaveColligateDay_SS1(dtStart, dtEnd, strRefer, strAddress, strLandPage, dic, worker);
        }

        /// <summary>The day counterpart of ThreadGetColligateCompareHour: both periods, by day.</summary>
        public static void ThreadGetColligateCompareDay(DateTime fromTime, DateTime toTime, DateTime cfromTime, DateTime ctoTime, string strRefer, string strAddress, string strLandPage, ref List<CymeRia.Code.ReportModel.ColligateDate> daylist, ref List<CymeRia.Code.ReportModel.ColligateDate> cdaylist, List<CymeRia.Code.ReportModel.DynamicCol> dic, System.ComponentModel.BackgroundWorker worker)
        {
            daylist = ThreadGetColligateDay(fromTime, toTime, strRefer, strAddress, strLandPage, dic, worker);
            cdaylist = ThreadGetColligateDay(cfromTime, ctoTime, strRefer, strAddress, strLandPage, dic, worker);
        }
    }

    public partial class KeywordData
    {
        /// <summary>Syncs the keyword cache month by month (SyncKeywordData), as OperatorFirstData.StartSyncOperatorFirstData does.</summary>
        public void StartSyncKeywordData(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            foreach (DateTime month in PublicClass.GetRangeMonths(dtStart, dtEnd))
            {
                if (worker.CancellationPending)
                {
                    break;
                }
                SyncKeywordData(month, worker);
            }
        }

        /// <summary>The keyword report rows ["encoded keyword",searchcount,talkcount,pcount,hcount,jcount], as
        /// OperatorFirstData.GetOperatorFirstJSON writes its rows, from GetKeywordData.</summary>
        public string GetKeywordJSON(DateTime dtStart, DateTime dtEnd)
        {
            List<CymeRia.Code.ReportModel.Keyword> list = GetKeywordData(dtStart, dtEnd);
            string r = string.Join(",", list.Select(k => "[\"" + PublicClass.UrlEncode(k.keyword) + "\"," + k.searchcount + "," + k.talkcount + "," + k.pcount + "," + k.hcount + "," + k.jcount + "]").ToArray());
            return "[" + r + "]";
        }

        /// <summary>The advanced-query fragment (comma-separated JSON objects) of the keyword report; the keyword
        /// table has no source/area/landing-page columns, so the filters narrow nothing.</summary>
        public string GetAdvancedQueryData(DateTime dtStart, DateTime dtEnd, string strRefer, string strAddress, string strLandPage, System.ComponentModel.BackgroundWorker worker)
        {
            List<CymeRia.Code.ReportModel.Keyword> list = GetKeywordData(dtStart, dtEnd);
            return string.Join(",", list.Select(k => JsonConvert.SerializeObject(new { keyword = k.keyword, searchcount = k.searchcount, talkcount = k.talkcount, pcount = k.pcount, hcount = k.hcount, jcount = k.jcount })).ToArray());
        }

        /// <summary>One page of the keyword analysis that StartSyncKeywordAnalysisData collected, filtered by the
        /// keyword text: {"total":n,"rows":[...]}.</summary>
        public string GetKeywordAnalysisJSON(DateTime dtStart, DateTime dtEnd, string typeValue, string searchKeyword, string searchColumn, int totalCount, int pageCount, System.ComponentModel.BackgroundWorker worker)
        {
            List<KeywordAnalysisDay> all = (m_listKeywordAnalysisDay ?? new List<KeywordAnalysisDay>())
                .Where(k => string.IsNullOrEmpty(searchKeyword) || Convert.ToString(k.keyward).Contains(searchKeyword)).ToList();
            int size = totalCount > 0 ? totalCount : all.Count;
            int page = pageCount > 0 ? pageCount : 1;
            List<KeywordAnalysisDay> rows = all.Skip((page - 1) * size).Take(size).ToList();
            return JsonConvert.SerializeObject(new { total = all.Count, rows = rows });
        }
    }

    public partial class AllOperatorData
    {
        /// <summary>The channel first-response report syncs the same first-response data (StartSyncOperatorFirstData).</summary>
        public void StartSyncChannelOperatorFirstData(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            StartSyncOperatorFirstData(dtStart, dtEnd, worker);
        }

        /// <summary>The channel first-response report: the first-response JSON; the history holds no channel role per
        /// operator, so the role type selects nothing more.</summary>
        public string GetChannelOperatorFirstJSON(DateTime dtStart, DateTime dtEnd, string strUserRoleType, System.ComponentModel.BackgroundWorker worker)
        {
            return GetOperatorFirstJSON(dtStart, dtEnd, worker);
        }
    }

    public partial class ChatData
    {
        /// <summary>Chat counts by day from what StartSyncChatDayTimeData collected (ChatData.16 fills CountSum and the
        /// per-status counts Count1..Count7 of each hour): [{"date","countsum","count1",...}].</summary>
        public string GetChatDayJSON(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            return ChatDayTimeJSON(dtStart, dtEnd, t => t.Date.ToString("yyyy-MM-dd"), "date");
        }

        /// <summary>The same counts by hour of day ("00" to "23").</summary>
        public string GetChatTimeJSON(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            return ChatDayTimeJSON(dtStart, dtEnd, t => t.Hour.ToString("00"), "hour");
        }

        private static string ChatDayTimeJSON(DateTime dtStart, DateTime dtEnd, Func<DateTime, string> key, string keyName)
        {
            List<ChatDayTime> list;
            PublicClass.LockFlagEnter();
            try
            {
                list = (m_listChatDayTimeDay ?? new List<ChatDayTime>()).Where(d => d.Time >= dtStart && d.Time <= dtEnd).ToList();
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            var rows = list.GroupBy(d => key(d.Time)).OrderBy(g => g.Key).Select(g => new Dictionary<string, object>
            {
                { keyName, g.Key }, { "countsum", g.Sum(d => d.CountSum) }, { "count1", g.Sum(d => d.Count1) }, { "count2", g.Sum(d => d.Count2) },
                { "count3", g.Sum(d => d.Count3) }, { "count4", g.Sum(d => d.Count4) }, { "count5", g.Sum(d => d.Count5) },
                { "count6", g.Sum(d => d.Count6) }, { "count7", g.Sum(d => d.Count7) }
            });
            return JsonConvert.SerializeObject(rows);
        }
    }

    public partial class VoiceData
    {
        /// <summary>Voice counts by day from what StartSyncVoiceDayTimeData collected (VoiceData.3 fills, per hour in
        /// time, the calls and their outcomes): [{"date","totall","abandonsec",...}].</summary>
        public string GetVoiceDayJSON(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            var days = (m_listVoiceDayTime ?? new List<VoiceDayTime>()).Where(d => d.time >= dtStart.Date && d.time <= dtEnd)
                .GroupBy(d => d.time.Date).OrderBy(g => g.Key)
                .Select(g => new { date = g.Key.ToString("yyyy-MM-dd"), totall = g.Sum(d => d.totall), abandonsec = g.Sum(d => d.abandonsec), abandonerr = g.Sum(d => d.abandonerr), abandoncol = g.Sum(d => d.abandoncol), abandonidl = g.Sum(d => d.abandonidl), totalwr = g.Sum(d => d.totalwr), totalyt = g.Sum(d => d.totalyt), seatdial = g.Sum(d => d.seatdial), seatinagent = g.Sum(d => d.seatinagent) });
            return JsonConvert.SerializeObject(days);
        }

        /// <summary>The same counts by hour of day (0-23).</summary>
        public string GetVoiceTimeJSON(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            var hours = (m_listVoiceDayTime ?? new List<VoiceDayTime>()).Where(d => d.time >= dtStart && d.time <= dtEnd)
                .GroupBy(d => d.time.Hour).OrderBy(g => g.Key)
                .Select(g => new { hour = g.Key, totall = g.Sum(d => d.totall), abandonsec = g.Sum(d => d.abandonsec), abandonerr = g.Sum(d => d.abandonerr), abandoncol = g.Sum(d => d.abandoncol), abandonidl = g.Sum(d => d.abandonidl), totalwr = g.Sum(d => d.totalwr), totalyt = g.Sum(d => d.totalyt), seatdial = g.Sum(d => d.seatdial), seatinagent = g.Sum(d => d.seatinagent) });
            return JsonConvert.SerializeObject(hours);
        }
    }
}
