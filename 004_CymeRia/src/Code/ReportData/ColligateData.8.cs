/*
 * Runs as a worker-thread procedure that reads one kind of integration record (SidKind 190) from
 * the SQLite history database and builds daily per-position totals for a date range. The range is
 * split into one query window per calendar day, and the rows of each window are grouped by
 * position name in a dictionary. Each day's groups go into a thread-local list, which is merged
 * into the shared m_listIntegratedSourceDay under m_listIntegratedSourceDayLock. The thread then
 * signals the caller's wait handle; the early exits on cancellation also signal it, so a waiting
 * caller is released on those paths too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Data;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using System.ComponentModel;
using System.Data.SQLite;
namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        //多线程分日查询
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetIntegratedSourceDataDay(object obj)
        {
            StringBuilder sb = new StringBuilder();
            // The argument must be a tuple of start time, end time, the BackgroundWorker used for
            // cancellation checks, and the handle to signal when done; any other object makes this
            // cast throw before the try block, so the handle is never set.
            var parameter = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime curDate = parameter.Item1;
            DateTime endDate = parameter.Item2;
            BackgroundWorker worker = parameter.Item3;
            // Effective is computed in SQL as 1 when the 13th character of strsid is '1',
            // otherwise 0. The same command text is reused for every day, with only the two time
            // parameters changing.
            sb.Append(@"SELECT  SidKind,position,value,strsid,(case substr(strsid,13,1) when '1' then 1 else 0 end) as 'Effective' 
                        FROM IntegrationData");
            sb.Append(@"
                        WHERE SidKind = '190' AND MarkTime>=@StartTime AND MarkTime<@EndTime;");

            List<IntegratedSourceDay> m_list = new List<IntegratedSourceDay>();
            try
            {
                // The connection, command and reader are all created and disposed inside this
                // method, so each thread has its own connection.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Cancellation is checked once before any query is run; this path returns
                    // without touching the shared list but still sets the handle so the caller is
                    // not left waiting.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        EventWaitHandle arrResetEvents = parameter.Item4;
                        arrResetEvents.Set();
                        return;
                    }
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        // Turns off synchronous writes for this connection before the day loop
                        // runs.
                        command.CommandText = "PRAGMA synchronous = OFF;";
                        command.ExecuteNonQuery();
                        command.CommandType = CommandType.Text;
                        command.CommandText = sb.ToString();
                        // Each pass covers the part of one calendar day that lies between curDate
                        // and endDate.
                        while (curDate < endDate)
                        {
                            //生成list数据缓存
                            var T_listIntegratedSourceDay = new Dictionary<string, IntegratedSourceDay>();
                            command.Parameters.Clear();
                            DateTime date = curDate.AddDays(1);
                            // The window ends one second before the next midnight. For example, a
                            // curDate of 08:00 on some day gives a newEnd of 23:59:59 that same
                            // day.
                            DateTime newEnd = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0).AddSeconds(-1);
                            // Caps the final window at the requested end, so if endDate is 12:00
                            // on the last day, the last window ends at 12:00.
                            if (newEnd > endDate) newEnd = endDate;
                            SQLiteParameter[] parameters = new[]
                            {
                            new SQLiteParameter("@StartTime", DbType.Date),
                            new SQLiteParameter("@EndTime",DbType.Date)
                            };
                            parameters[0].Value = curDate;
                            parameters[1].Value = newEnd;
                            foreach (SQLiteParameter item in parameters)
                            {
                                command.Parameters.Add(item);
                            }

                            using (var reader = (SQLiteDataReader)command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // Cancellation is also checked per row. Returning here skips
                                    // the merge below, so all rows gathered by this thread so far
                                    // are dropped and only the handle is set.
                                    if (worker.CancellationPending)
                                    {
                                        reader.Close();
                                        conn.Close();
                                        EventWaitHandle arrResetEvents = parameter.Item4;
                                        arrResetEvents.Set();
                                        return;
                                    }
                                    IntegratedSourceDay _IntegratedSourceDay = new IntegratedSourceDay();
                                    // Every group in a window is dated to midnight of newEnd's
                                    // day, which is the day being queried.
                                    DateTime daynow1 = new DateTime(newEnd.Year, newEnd.Month, newEnd.Day, 0, 0, 0);
                                    string posname = PublicClass.GetPositionName(reader["position"].ToString());
                                    _IntegratedSourceDay.MarkDate = daynow1;
                                    _IntegratedSourceDay.Position = posname;
                                    string sidkind = reader["SidKind"].ToString();
                                    string strsid = reader["strsid"].ToString();
                                    string eff_str = reader["Effective"].ToString();
                                    string sta_str = reader["value"].ToString();
                                    int eff = 0;
                                    int mode = 0;
                                    int sta = 0;
                                    // Values that fail to parse stay 0. A mode of 1 is left out of
                                    // SIP_Amount, and only modes 5 to 7 count toward
                                    // Effective_Amount. An eff of 1 counts toward Effective_LQ and
                                    // an eff of 2 toward Effective_HF.
                                    int.TryParse(sidkind, out mode);
                                    int.TryParse(eff_str, out eff);
                                    int.TryParse(sta_str, out sta);
                                    // GetSidKind derives a list of integers from strsid. These are
                                    // tallied per position in the turneffect dictionary.
                                    List<int> turnfx = GetSidKind(strsid);
                                    // Rows are grouped by the resolved position name, so different
                                    // raw position values that map to the same name are merged
                                    // into one group.
                                    if (T_listIntegratedSourceDay.ContainsKey(posname))
                                    {
                                        T_listIntegratedSourceDay[posname].Amount = T_listIntegratedSourceDay[posname].Amount + 1;
                                        T_listIntegratedSourceDay[posname].SIP_Amount = T_listIntegratedSourceDay[posname].SIP_Amount + (mode == 1 ? 0 : 1);
                                        T_listIntegratedSourceDay[posname].Time = T_listIntegratedSourceDay[posname].Time + sta;
                                        T_listIntegratedSourceDay[posname].Effective_LQ = T_listIntegratedSourceDay[posname].Effective_LQ + (eff == 1 ? 1 : 0);
                                        T_listIntegratedSourceDay[posname].Effective_HF = T_listIntegratedSourceDay[posname].Effective_HF + (eff == 2 ? 1 : 0);
                                        T_listIntegratedSourceDay[posname].Effective_Amount = T_listIntegratedSourceDay[posname].Effective_Amount + (mode >= 5 && mode <= 7 ? 1 : 0);
                                        // For a position already seen, every value in turnfx adds
                                        // 1 to its count, including repeats within the same row.
                                        foreach (int i in turnfx)
                                        {
                                            if (T_listIntegratedSourceDay[posname].turneffect.ContainsKey(i))
                                            {
                                                T_listIntegratedSourceDay[posname].turneffect[i] = T_listIntegratedSourceDay[posname].turneffect[i] + 1;
                                            }
                                            else
                                            {
                                                T_listIntegratedSourceDay[posname].turneffect.Add(i, 1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The first row for a position creates its group with all
                                        // counts taken from that row alone.
                                        IntegratedSourceDay _T_T_listIntegratedSourceDay = new IntegratedSourceDay();
                                        _T_T_listIntegratedSourceDay.MarkDate = daynow1;
                                        _T_T_listIntegratedSourceDay.Position = posname;
                                        _T_T_listIntegratedSourceDay.Amount = 1;
                                        _T_T_listIntegratedSourceDay.SIP_Amount = mode == 1 ? 0 : 1;
                                        _T_T_listIntegratedSourceDay.Time = sta;
                                        _T_T_listIntegratedSourceDay.Effective_LQ = eff == 1 ? 1 : 0;
                                        _T_T_listIntegratedSourceDay.Effective_HF = eff == 2 ? 1 : 0;
                                        _T_T_listIntegratedSourceDay.Effective_Amount = mode >= 5 && mode <= 7 ? 1 : 0;
                                        _T_T_listIntegratedSourceDay.turneffect = new Dictionary<int, int>();
                                        // In this first row, a value repeated within turnfx is
                                        // counted only once, so each distinct value starts at 1.
                                        foreach (int i in turnfx)
                                        {
                                            bool iseffectcontainskey = _T_T_listIntegratedSourceDay.turneffect.ContainsKey(i);
                                            if (iseffectcontainskey)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                _T_T_listIntegratedSourceDay.turneffect.Add(i, 1);
                                            }
                                        }
                                        T_listIntegratedSourceDay.Add(posname, _T_T_listIntegratedSourceDay);
                                    }
                                }
                                reader.Close();
                            }
                            // The next window starts one second after newEnd, which is the
                            // following midnight for a full day.
                            curDate = newEnd.AddSeconds(1);
                            // A day's groups are kept only after its reader finishes without
                            // cancellation.
                            m_list.AddRange(T_listIntegratedSourceDay.Values.ToList());
                            // Forces a garbage collection after each day's batch.
                            GC.Collect();//强制回收资源

                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("获取互联网分析数据失败：" + ex.ToString());
            }
            try
            {
                // The shared list is filled by several threads, so the append is done under the
                // lock. The lock is released in finally even if AddRange throws.
                System.Threading.Monitor.Enter(m_listIntegratedSourceDayLock);
                m_listIntegratedSourceDay.AddRange(m_list);
            }
            finally
            {
                System.Threading.Monitor.Exit(m_listIntegratedSourceDayLock);
            }

            // Signals completion on the normal path and after a caught exception, so the caller
            // waiting on the handle can continue.
            EventWaitHandle arrResetEvent = parameter.Item4;
            arrResetEvent.Set();
        }
    }
}
