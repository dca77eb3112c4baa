/*
 * Builds hourly usage statistics from the SQLite history database for a date range. A
 * worker-thread routine walks the range one calendar day at a time. It turns each joined login
 * record into counters for that record's login hour, appends the results to the shared
 * m_listIntegratedDayTime list, and signals a wait handle when it finishes or is cancelled.
 * Another method steps through a list of dates and passes each one to SyncIntegratedDayTimeData,
 * checking the BackgroundWorker for cancellation between dates. The JSON method totals the
 * IntegratedList table per hour of day, pads the result to all 24 hours and formats it as
 * comma-separated JSON objects.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Web;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        /// <summary>
        /// Thread entry point; obj must be a Tuple of start time, end time, BackgroundWorker and
        /// EventWaitHandle, or the cast throws before anything is signalled. After the cast, the
        /// handle in Item4 is set on every exit: normal completion, cancellation and a logged
        /// exception. A thread waiting on it is therefore released in each of those cases.
        /// </summary>
        private static void ThreadGetIntegratedDayTimeData(object obj)
        {
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> tuple = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime dtStart = tuple.Item1;
            DateTime dtEnd = tuple.Item2;
            BackgroundWorker worker = tuple.Item3;
            StringBuilder sb = new StringBuilder();
            // Joins each IntegratedList row to its Down_History record by wid and login time,
            // passing the history time through DATETIME so both sides compare in the same text
            // form. It also joins to userinfo for wname and kind. Because these are inner joins,
            // rows with no matching history or user record are dropped.
            sb.Append(@"SELECT inte.*,user.wname,user.kind,dhistory.sOnlineTime ");
            sb.Append(@"FROM IntegratedList AS inte ");
            sb.Append(@"INNER JOIN ");
            sb.Append(@"(SELECT wid,sLoginTime,sOnlineTime FROM Down_History ) AS dhistory ");
            sb.Append(@"ON inte.wid = dhistory.wid AND inte.sLoginTime = DATETIME(dhistory.sLoginTime) ");
            sb.Append(@"INNER JOIN ");
            sb.Append(@"(SELECT wid,wname,kind FROM userinfo ) AS user ");
            sb.Append(@"ON inte.wid = user.wid ");
            sb.Append(@"WHERE inte.sLoginTime>=@dtStartDate AND inte.sLoginTime<=@dtEndDate ORDER BY inte.sLoginTime; ");
            // Per-hour records from every day collect here and reach the shared list only after
            // the loop, so a cancelled run adds nothing.
            List<IntegratedDayTime> listDayTime = new List<IntegratedDayTime>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.historyfile + PublicClass.historyfilepwd))
                {
                    conn.Open();
                    // Cancellation is checked here and again for every row read; each check sets
                    // the handle and returns before the results are published.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        tuple.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        command.CommandText = "";
                        command.Prepare();
                        command.CommandType = System.Data.CommandType.Text;
                        command.CommandText = sb.ToString();
                        // Each pass handles one calendar-day window, starting at dtStart and
                        // ending at the last second of that day.
                        while (dtStart <= dtEnd)
                        {
                            // A new dictionary per day keyed by the login hour, so the same hour
                            // on different days yields separate entries.
                            Dictionary<DateTime, IntegratedDayTime> dict = new Dictionary<DateTime, IntegratedDayTime>();
                            // The same command is reused for every day, so the previous day's
                            // parameters must be removed first.
                            command.Parameters.Clear();
                            DateTime dtElm = dtStart.AddDays(1);
                            // Midnight of the next day minus one second; a start of 14:30 gives a
                            // window ending 23:59:59 on the same day, and the final day is cut off
                            // at dtEnd.
                            DateTime dtEnd2 = new DateTime(dtElm.Year, dtElm.Month, dtElm.Day, 0, 0, 0).AddSeconds(-1);
                            if (dtEnd2 > dtEnd)
                                dtEnd2 = dtEnd;
                            SQLiteParameter[] param = new SQLiteParameter[]
                            {
                                new SQLiteParameter("dtStartDate",System.Data.DbType.Date),
                                new SQLiteParameter("dtEndDate",System.Data.DbType.Date)
                            };
                            param[0].Value = dtStart;
                            param[1].Value = dtEnd2;
                            foreach (var p in param)
                            {
                                command.Parameters.Add(p);
                            }
                            using (SQLiteDataReader reader = command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    if (worker.CancellationPending)
                                    {
                                        reader.Close();
                                        conn.Close();
                                        tuple.Item4.Set();
                                        return;
                                    }
                                    string strLoginTime = reader["sLoginTime"].ToString();
                                    // Rows whose login time is empty or does not parse are
                                    // skipped; a failed TryParse leaves MinValue, which the next
                                    // check catches.
                                    if ((strLoginTime).Length == 0)
                                        continue;
                                    DateTime dtLoginTime = DateTime.MinValue;
                                    DateTime.TryParse(strLoginTime, out dtLoginTime);
                                    if (dtLoginTime == DateTime.MinValue) continue;
                                    IntegratedDayTime intger = new IntegratedDayTime();
                                    // Truncates the login time to its hour, e.g. 08:47:15 becomes
                                    // 08:00:00, which is the grouping key.
                                    DateTime dt = new DateTime(dtLoginTime.Year, dtLoginTime.Month, dtLoginTime.Day, dtLoginTime.Hour, 0, 0);
                                    intger.GetinTime = dt;
                                    string serviceid = reader["ServiceId"].ToString();
                                    string vlanid = reader["VlanId"].ToString();
                                    string sOnlinetime = reader[@"sOnlineTime"].ToString();
                                    string sTurnOnEffect = reader["sTurnOnEffect"].ToString();
                                    string area = reader["dipLsrId"].ToString();
                                    // A blank area becomes an empty string but is still added to
                                    // listCid below.
                                    if (area == null || (area.Trim()).Length == 0) area = "";
                                    // Values that do not parse as integers count as 0 in every
                                    // counter.
                                    int vid = 0;
                                    int service = 0;
                                    int online = 0;
                                    int.TryParse(serviceid, out service);
                                    int.TryParse(vlanid, out vid);
                                    int.TryParse(sOnlinetime, out online);
                                    List<int> efvlue = GetSidKind(sTurnOnEffect);
                                    // DownCount counts rows and DHuanSi counts rows whose service
                                    // id is not 1. DInternet sums online time, DBuffer and DTV
                                    // count VlanId 1 and 2, and DOther counts service ids 5 to 7.
                                    // For example, service 6 with VlanId 2 adds one each to
                                    // DHuanSi, DTV and DOther.
                                    if (dict.ContainsKey(dt))
                                    {
                                        dict[dt].DownCount += 1;
                                        dict[dt].DHuanSi += (service == 1) ? 0 : 1;
                                        dict[dt].DInternet += online;
                                        dict[dt].DBuffer += (vid == 1) ? 1 : 0;
                                        dict[dt].DTV += (vid == 2) ? 1 : 0;
                                        dict[dt].DOther += (service >= 5 && service <= 7) ? 1 : 0;
                                        // One area entry per row, duplicates included.
                                        dict[dt].listCid.Add(area);
                                        // Each code from GetSidKind adds one to its count, and a
                                        // code not seen before in this hour starts at 1.
                                        foreach (var r in efvlue)
                                        {
                                            if (!dict[dt].turneffect.ContainsKey(r))
                                            {
                                                dict[dt].turneffect.Add(r, 1);
                                                continue;
                                            }
                                            dict[dt].turneffect[r] = dict[dt].turneffect[r] + 1;
                                        }
                                    }
                                    else
                                    {
                                        dict.Add(dt, new IntegratedDayTime()
                                        {
                                            GetinTime = dt
                                                ,
                                            DownCount = 1
                                                ,
                                            DHuanSi = (service == 1) ? 0 : 1
                                                ,
                                            DInternet = online
                                                ,
                                            DBuffer = (vid == 1) ? 1 : 0,
                                            DTV = (vid == 2) ? 1 : 0,
                                            DOther = (service >= 5 && service <= 7) ? 1 : 0,
                                            listCid = new List<string>() { area },
                                            turneffect = new Dictionary<int, int>()
                                            {}
                                        });
                                        // The first row of an hour records each of its codes with
                                        // count 1, so a code listed twice in that row is counted
                                        // once.
                                        foreach (var r in efvlue)
                                        {
                                            if (!dict[dt].turneffect.ContainsKey(r))
                                            {
                                                dict[dt].turneffect.Add(r, 1);
                                            }
                                        }
                                    }
                                }
                                reader.Close();
                            }
                            // The next window starts at the following midnight; the loop ends once
                            // the start passes dtEnd.
                            dtStart = dtEnd2.AddSeconds(1);
                            // The day's hourly entries are added only after its reader has been
                            // fully read.
                            listDayTime.AddRange(dict.Values.ToList());
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex) { MyDeBug.debug("获取统计分析基础数据发生异常！" + ex.ToString()); }
            // An exception above is only logged, so days completed before it remain in listDayTime
            // and are still published here.
            try
            {
                // BeginCriticalRegion notifies the host that an interruption here could affect
                // other tasks; it is not a lock on m_listIntegratedDayTime.
                System.Threading.Thread.BeginCriticalRegion();
                m_listIntegratedDayTime.AddRange(listDayTime);
            }
            finally
            {
                System.Threading.Thread.EndCriticalRegion();
            }
            // Signalled only after the shared list has been extended, so a waiter sees this
            // thread's results.
            tuple.Item4.Set();
        }

        /// <summary>
        /// 开启同步用户综合分析统计基础数据
        /// </summary>
        public void StartSyncIntegratedDayTimeData(DateTime dtStart
            , DateTime dtEnd, BackgroundWorker worker)
        {
            /// 使用笛卡尔积生成按天计算的同步时间段数据
            List<DateTime> list = PublicClass.GetDateList(dtStart, dtEnd);
            // Cancellation is checked here only between dates, before each call.
            foreach (var dtSub in list)
            {
                bool isCancellation = worker.CancellationPending;
                if (isCancellation)
                    return;
                SyncIntegratedDayTimeData(dtSub, worker);
            }
        }

        /// <summary>
        /// 获取用户综合分析统计基础数据
        /// </summary>
        /// <param name="dtStart">统计日期始</param>
        /// <param name="dtEnd">统计日期止</param>
        public string GetIntegratedTimeJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Groups IntegratedList rows by the hour of sLoginTime, with CASE turning '' into 0
            // before summing. vlanCount, sid and dipPortCount sum the stored values themselves,
            // while userCount and turneffect count non-empty rows. group_concat joins the area ids
            // and effect codes with '|'.
            StringBuilder sb = new StringBuilder();
            sb.Append(@"SELECT ");
            sb.Append(@"strftime('%H', sLoginTime ) AS gettime ");
            sb.Append(@",sum(CASE VlanId WHEN '' THEN 0 ELSE VlanId END) AS vlanCount ");
            sb.Append(@",sum(CASE ServiceId WHEN '' THEN 0 ELSE ServiceId END) AS sid ");
            sb.Append(@",sum(CASE dipPort WHEN '' THEN 0 ELSE dipPort END) AS dipPortCount ");
            sb.Append(@",sum(CASE dtAdslUserName WHEN '' THEN 0 ELSE 1 END) AS userCount ");
            sb.Append(@",sum(CASE sTurnOnEffect WHEN '' THEN 0 ELSE 1 END) AS turneffect ");
            sb.Append(@",group_concat(dipLsrId,'|') AS cids ");
            sb.Append(@",group_concat(sTurnOnEffect,'|') AS turnEffect ");
            sb.Append(@",max(sLoginTime) AS maxGetTime ");
            sb.Append(@"FROM IntegratedList ");
            sb.Append(@"WHERE sLoginTime >=@dtStartDate ");
            sb.Append(@"AND sLoginTime <=@dtEndDate ");
            sb.Append(@"GROUP BY strftime('%H', sLoginTime ) ");
            sb.Append(@"ORDER BY gettime ");
            // Keyed by hour of day, 0 to 23.
            Dictionary<int, IntegratedTime> dict = new Dictionary<int, IntegratedTime>();
            List<IntegratedTime> listJson = null;
            try
            {
                SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd));
                using (SQLiteCommand command = new SQLiteCommand(conn))
                {
                    command.CommandText = sb.ToString();
                    command.CommandType = System.Data.CommandType.Text;
                    SQLiteParameter[] param = new SQLiteParameter[]
                        {
                            new SQLiteParameter("dtStartDate",System.Data.DbType.Date),
                            new SQLiteParameter("dtEndDate",System.Data.DbType.Date)
                        };
                    param[0].Value = dtStart;
                    param[1].Value = dtEnd;
                    foreach (var p in param)
                    {
                        command.Parameters.Add(p);
                    }
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int pcount = 0;
                            int tvcount = 0;
                            int itnetcount = 0;
                            int otherCount = 0;
                            int guestcount = 0;
                            // Column-to-field mapping: userCount to UserCount, vlanCount to
                            // Internet, sid to TV, dipPortCount to Other, and turneffect to
                            // EffectTerminalCount. A value that does not parse stays 0.
                            int.TryParse(reader["userCount"].ToString(), out pcount);
                            int.TryParse(reader["vlanCount"].ToString(), out itnetcount);
                            int.TryParse(reader["sid"].ToString(), out tvcount);
                            int.TryParse(reader["dipPortCount"].ToString(), out otherCount);
                            int.TryParse(reader["turneffect"].ToString(), out guestcount);
                            string cidStr = reader["cids"].ToString();
                            string efstr = reader["turnEffect"].ToString();
                            // Converts the '|'-joined effect codes into the dictionary whose
                            // values are later summed for the output.
                            Dictionary<int, int> dic = GetTurnEffecatValue(efstr);
                            string getTime = reader["maxGetTime"].ToString();
                            DateTime dt = DateTime.MinValue;
                            if ((getTime).Length > 0)
                                DateTime.TryParse(getTime, out dt);
                            // Groups without a parseable latest login time are skipped.
                            if (dt == DateTime.MinValue) continue;
                            // The latest login in a group falls in that group's own hour, so the
                            // key matches the SQL grouping.
                            int key = dt.Hour;
                            // This merge branch runs only if two result rows produce the same
                            // hour; counters add and codes add their counts.
                            if (dict.ContainsKey(key))
                            {
                                dict[key].UserCount += pcount;
                                dict[key].Internet += itnetcount;
                                dict[key].TV += tvcount;
                                dict[key].Other += otherCount;
                                dict[key].EffectTerminalCount += guestcount;
                                dict[key].OutMaxPacketSize += 0;
                                dict[key].OutMinPacketSize += 0;
                                // Area ids are split on '|' with empty pieces dropped, then
                                // de-duplicated so listCid holds each area once.
                                if (cidStr != null && (cidStr.Trim()).Length > 0)
                                    dict[key].listCid.AddRange(cidStr.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                dict[key].listCid = dict[key].listCid.Distinct().ToList();
                                if (dic.Count > 0)
                                {
                                    foreach (var r in dic)
                                    {
                                        bool isCon = dict[key].turneffect.ContainsKey(r.Key);
                                        if (!isCon)
                                        {
                                            dict[key].turneffect.Add(r.Key, r.Value);
                                            continue;
                                        }
                                        int rt = 0;
                                        rt = r.Key;
                                        dict[key].turneffect[rt] = dict[key].turneffect[rt] + r.Value;
                                    }
                                }
                            }
                            else
                            {
                                // A new hour keeps the dictionary from GetTurnEffecatValue itself
                                // as its turneffect.
                                dict.Add(key, new IntegratedTime()
                                {
                                    GetTime = key
                                    ,
                                    UserCount = pcount
                                    ,
                                    Internet = itnetcount
                                    ,
                                    TV = tvcount
                                    ,
                                    Other = otherCount
                                    ,
                                    EffectTerminalCount = guestcount
                                    ,
                                    OutMaxPacketSize = 0
                                    ,
                                    OutMinPacketSize = 0
                                    ,
                                    listCid = new List<string>()
                                    ,
                                    turneffect = dic
                                });
                                if (cidStr != null && (cidStr.Trim()).Length > 0)
                                    dict[key].listCid.AddRange(cidStr.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                dict[key].listCid = dict[key].listCid.Distinct().ToList();
                            }
                        }
                        reader.Close();
                    }
                }
            }
            catch (Exception ex) { MyDeBug.debug("获取统计分析基础数据发生异常！" + ex.ToString()); }
            listJson = dict.Values.ToList().OrderBy(p => p.GetTime).ToList();
            // Adds zeroed entries for hours with no data. Keys are always dt.Hour, so afterwards
            // dict holds exactly 24 entries, even when the query failed and dict was empty.
            for (int i = 0; i < 24; i++)
            {

                if (listJson.Count(p => p.GetTime == i) <= 0)
                {
                    IntegratedTime integ = new IntegratedTime()
                    {
                        GetTime = i
                            ,
                        UserCount = 0
                            ,
                        Internet = 0
                            ,
                        TV = 0
                            ,
                        Other = 0
                            ,
                        EffectTerminalCount = 0
                            ,
                        OutMaxPacketSize = 0
                            ,
                        OutMinPacketSize = 0
                            ,
                        listCid = new List<string>()
                            ,
                        turneffect = new Dictionary<int, int>()
                    };
                    dict.Add(i, integ);
                }
            }
            // Sorted again because the padded hours were added after listJson was built.
            List<IntegratedTime> listSort = dict.Values.ToList().OrderBy(p => p.GetTime).ToList();
            // Pads the hour to two digits, e.g. 7 gives "07" and 15 stays "15".
            Func<int, string> func = (t) =>
            {
                if (t < 10)
                    return "0" + t.ToString();
                else
                    return t.ToString();
            };
            // Every value is written as a JSON string. dip is the count of distinct areas,
            // turneffect is the sum of code counts, Other is output as DIPPORTCount and TV as
            // OTTClient. For example, hour 9 with 3 areas and codes {1:2, 4:1} gives
            // {"dip":"3","turneffect":"3","name":"09",...}.
            string jsonstr = string.Join(",", listSort.Select(p => "{\"dip\":\"" + p.listCid.Distinct().Count() + "\"" +
                        ",\"turneffect\":\"" + p.turneffect.Sum(q => q.Value) + "\"" +
                        ",\"name\":\"" + func(p.GetTime) + "\"" +
                        ",\"UserCount\":\"" + (p.UserCount) + "\"" +
                        ",\"Internet\":\"" + (p.Internet) + "\"" +
                        ",\"DIPPORTCount\":\"" + (p.Other) + "\"" +
                        ",\"OTTClient\":\"" + (p.TV) + "\"}"));
            // The objects are joined with commas and no enclosing brackets, so the string is not
            // itself a JSON array.
            return jsonstr;
        }
    }
}
