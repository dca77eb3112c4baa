/*
 * Computes per-day statistics from the EffectSms table of the history SQLite database on a worker
 * thread and merges them into the class's shared m_listIntegratedDomainDay list. The caller passes
 * a start, an end, a BackgroundWorker and an EventWaitHandle in one tuple. The range is read one
 * calendar day at a time, and each row is grouped by a date computed in SQL, with counters summed
 * per group. Progress goes out through the worker, the shared list is guarded by m_Handle, and the
 * tuple's handle is set when the thread finishes or is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Data;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 综合运行情况数据类
    /// </summary>
    public partial class ColligateData
    {
        /// <summary>
        /// 读取平台综合统计
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetIntegratedDomainDataDay(object obj)
        {
            // The cast throws if obj is not exactly this tuple type; Item1 and Item2 stay
            // untouched for the progress calculation, since startdt is advanced in the loop.
            var tupleObj = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime startdt = tupleObj.Item1;
            DateTime enddt = tupleObj.Item2;

            BackgroundWorker bw = tupleObj.Item3;
            List<IntegratedDomainDay> listIdd = new List<IntegratedDomainDay>();

            StringBuilder sbSQLPart = new StringBuilder();
            // If the hour text at positions 12-13 is '00' or '01', the row keeps its own date;
            // otherwise it moves to the next day. For example, '2010-03-26 14:05:00' gives
            // '2010-03-27' and '2010-03-26 01:30:00' gives '2010-03-26'. The comparison is on
            // text, so it relies on a zero-padded 'yyyy-MM-dd HH' prefix.
            sbSQLPart.Append("case when substr(eventtime,12,2)<='01' then substr(eventtime,1,10) else date(substr(eventtime,1,10), '+1 day') end");
            try
            {
                using (var sqliteConn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    sqliteConn.Open();
                    // A cancel seen right after opening still sets the caller's handle, so a
                    // waiting thread is released, but nothing is merged into the shared list.
                    if (bw.CancellationPending)
                    {
                        sqliteConn.Close();
                        tupleObj.Item4.Set();
                        return;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(sqliteConn))
                    {
                        // The command is built once and reused for every day slice; only its
                        // parameters change.
                        cmd.CommandText = "select " + sbSQLPart.ToString() + " d,treatedresult,clientskind,sendtype,turncount from EffectSms " +
                                                "where eventtime>=@p_start and eventtime<=@p_end ";
                        cmd.CommandType = CommandType.Text;

                        // Each pass covers one slice, from startdt to the last second of that
                        // calendar day or to enddt if that comes first.
                        while (startdt <= enddt)
                        {
                            Dictionary<string, IntegratedDomainDay> dicNewModuleAlarmMail = new Dictionary<string, IntegratedDomainDay>();
                            // Clearing first keeps the previous slice's @p_start and @p_end from
                            // being added a second time.
                            cmd.Parameters.Clear();
                            DateTime ndt = startdt.AddDays(1);
                            // For startdt 2010-03-26 08:00:00, ndt is 2010-03-27 08:00:00 and e
                            // becomes 2010-03-26 23:59:59.
                            DateTime e = new DateTime(ndt.Year, ndt.Month, ndt.Day, 0, 0, 0).AddSeconds(-1);//统计是按北京时间，所以这里需要按北京（+1天）。
                            if (e > enddt)
                                e = enddt;
                            SQLiteParameter[] pm ={new SQLiteParameter("@p_start", DbType.Date),
                                                        new SQLiteParameter("@p_end", DbType.Date)};
                            pm[0].Value = startdt;
                            pm[1].Value = e;
                            foreach (SQLiteParameter p in pm)
                                cmd.Parameters.Add(p);

                            SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader();

                            try
                            {
                                while (sdr.Read())
                                {
                                    // Cancellation is checked per row. The early return skips the
                                    // merge, so a cancelled run adds nothing to
                                    // m_listIntegratedDomainDay, and the finally block below still
                                    // disposes the reader.
                                    if (bw.CancellationPending)
                                    {
                                        sdr.Close();
                                        sqliteConn.Close();
                                        tupleObj.Item4.Set();
                                        return;
                                    }

                                    IntegratedDomainDay idd = new IntegratedDomainDay();
                                    DateTime date = new DateTime(e.Year, e.Month, e.Day, 0, 0, 0);//SQLite的Parameter会默认给时间加上最小到秒，DateTime.ToString反而读取不出来，这里从新定义时间如 2010-03-26 00:00:00，以便后边的格式化输出
                                    // The grouping key is the date string from the SQL expression,
                                    // so one slice can produce up to two entries when its rows
                                    // fall on both sides of the 01 hour boundary.
                                    string date2 = sdr["d"].ToString().Trim();
                                    idd.setDate(date);
                                    idd.setDomain(date2);

                                    string treatedresult = sdr["treatedresult"].ToString(); //处理结果
                                    string clientskind = sdr["clientskind"].ToString(); //终端类型
                                    string sendtype = sdr["sendtype"].ToString();
                                    string turncount = sdr["turncount"].ToString();
                                    int sendtypeValue = 0;
                                    int treatedresultValue = 0;
                                    int turncountValue = 0;
                                    // A value that fails to parse, including an empty column,
                                    // counts as 0.
                                    int.TryParse(treatedresult, out treatedresultValue);
                                    int.TryParse(sendtype, out sendtypeValue);
                                    int.TryParse(turncount, out turncountValue);
                                    List<int> sidkinds = GetSidKind(clientskind);
                                    if (dicNewModuleAlarmMail.ContainsKey(date2))
                                    {
                                        // total counts rows and effmails counts rows whose
                                        // treatedresult is not 1. clientdaynum and clientdaynum2
                                        // count sendtype 1 and 2, interceptmails counts
                                        // treatedresult 5 through 7 inclusive, and turnnum sums
                                        // turncount.
                                        dicNewModuleAlarmMail[date2].total += 1;
                                        dicNewModuleAlarmMail[date2].effmails += treatedresultValue == 1 ? 0 : 1;
                                        dicNewModuleAlarmMail[date2].turnnum += turncountValue;
                                        dicNewModuleAlarmMail[date2].clientdaynum += sendtypeValue == 1 ? 1 : 0;
                                        dicNewModuleAlarmMail[date2].clientdaynum2 += sendtypeValue == 2 ? 1 : 0;
                                        dicNewModuleAlarmMail[date2].interceptmails += (treatedresultValue < 5 || treatedresultValue > 7) ? 0 : 1;
                                        // turneffect tallies how many rows carried each sid that
                                        // GetSidKind returns for the row's clientskind.
                                        foreach (int sid in sidkinds)
                                        {
                                            if (dicNewModuleAlarmMail[date2].turneffect.ContainsKey(sid))
                                            {
                                                Dictionary<int, int> turneffect = dicNewModuleAlarmMail[date2].turneffect;
                                                turneffect[sid] = turneffect[sid] + 1;
                                            }
                                            else
                                            {
                                                dicNewModuleAlarmMail[date2].turneffect.Add(sid, 1);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        IntegratedDomainDay idd1 = new IntegratedDomainDay();
                                        idd1.setDate(date);
                                        idd1.setDomain(date2);
                                        idd1.total = 1;
                                        idd1.effmails = treatedresultValue == 1 ? 0 : 1;
                                        idd1.turnnum = turncountValue;
                                        idd1.clientdaynum = sendtypeValue == 1 ? 1 : 0;
                                        idd1.clientdaynum2 = sendtypeValue == 2 ? 1 : 0;
                                        idd1.interceptmails = (treatedresultValue < 5 || treatedresultValue > 7) ? 0 : 1;
                                        // A new entry starts each distinct sid in the list at 1.
                                        idd1.turneffect = new Dictionary<int, int>();
                                        foreach (int sid in sidkinds)
                                        {
                                            if (!idd1.turneffect.ContainsKey(sid))
                                            {
                                                idd1.turneffect.Add(sid, 1);
                                            }
                                        }
                                        dicNewModuleAlarmMail.Add(date2, idd1);
                                    }
                                }
                                sdr.Close();
                            }
                            finally
                            {
                                if (sdr != null) sdr.Dispose();
                            }
                            // Adding one second to e lands on midnight of the next day, so slices
                            // neither overlap nor skip a second.
                            startdt = e.AddSeconds(1);


                            // Results are appended per slice, and entries are not combined across
                            // slices; each carries the date taken from its slice's e.
                            listIdd.AddRange(dicNewModuleAlarmMail.Values.ToList());

                            // Progress is the share of the full range's seconds already covered.
                            // For a range from 03-26 00:00:00 to 03-28 23:59:59, after the first
                            // slice it is 100*86400/259199, about 33.
                            bw.ReportProgress((int)(100 * (startdt - tupleObj.Item1).TotalSeconds / (tupleObj.Item2 - tupleObj.Item1).TotalSeconds));
                        }
                    }

                    sqliteConn.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and any slices finished before the error are
                // still merged below.
                MyDeBug.debug("读取处理结果统计数据出错-" + ex.ToString());
            }

            try
            {
                // m_Handle acts as a lock on the shared static list: WaitOne takes it and Set in
                // the finally block releases it, so concurrent threads append one at a time.
                m_Handle.WaitOne();
                m_listIntegratedDomainDay.AddRange(listIdd);
            }
            finally
            {
                m_Handle.Set();
            }
            // The caller's handle is set only after the merge, so a thread waiting on it sees this
            // run's entries in the shared list.
            tupleObj.Item4.Set();
        }
    }
}
