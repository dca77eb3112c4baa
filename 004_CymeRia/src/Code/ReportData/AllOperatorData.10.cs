/*
 * Reads type-10 History rows from the SQLite history database over a date range and tallies them
 * per operator and per day. The range is walked one calendar day at a time, and each day gets its
 * own operator dictionary. The daily tallies are appended under PublicClass.m_mutexAllOperatorData
 * to the shared m_listOperatorFirstDay, and the tuple's wait handle is then set so the waiting
 * caller can continue. StartSyncOperatorFirstData separately walks the dates from
 * PublicClass.GetDateList and calls SyncOperatorFirstData once per date until cancellation is
 * requested.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 计算全局数据
    /// </summary>
    public partial class AllOperatorData
    {
        #region 各人员首检数据

        /// <summary>
        /// 周期内每天的数据
        /// </summary>

        /// <summary>
        /// 抽取周期内各人员每天的首检数据
        /// </summary>
        /// <param name="obj">参数[开始日期,结束日期,进度条,线程赛马]</param>
        private static void ThreadGetOperatorFirstDataDay(object obj)
        {
            // The argument must be exactly this four-item tuple: start, end, worker and a wait
            // handle that is signalled on every exit path except an exception thrown before the
            // catch.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> t = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime dtRun = t.Item1, dtEnd = t.Item2;
            BackgroundWorker worker = t.Item3;
            Func<object, string> fn = o => Convert.ToString(o);

            // The two '?' placeholders are bound by position, so the parameters added later must
            // stay in start-then-end order whatever names they carry.
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT ReportTime,ReportData,Reserve1,Reserve2 ");
            sb.Append(" FROM History ");
            sb.Append(" WHERE ReportType=10 and ReportTime>=? and ReportTime<=? ");
            sb.Append(" ORDER BY ReportTime ASC");

            // This collects finished days only; it is merged into the shared list once, after the
            // connection is closed.
            List<OperatorFirstDay> listOperatorFirstDay = new List<OperatorFirstDay>();
            try
            {
                using (SQLiteConnection connHis = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    connHis.Open();
                    // Cancelling right after opening skips the merge but still sets the handle, so
                    // a thread waiting on it is not left blocked.
                    if (worker.CancellationPending)
                    {
                        connHis.Close();
                        t.Item4.Set();
                        return;
                    }
                    using (System.Data.SQLite.SQLiteCommand comm = new System.Data.SQLite.SQLiteCommand(connHis))
                    {
                        comm.CommandText = "PRAGMA case_sensitive_like = true;";
                        comm.ExecuteNonQuery();
                        comm.CommandType = CommandType.Text;
                        comm.CommandText = sb.ToString();
                        // Each pass covers one day window and then moves dtRun to the start of the
                        // next window, so the loop ends once dtRun passes dtEnd.
                        while (dtRun < dtEnd)
                        {
                            // A new dictionary per window keeps the tallies per day, keyed by
                            // operator text.
                            Dictionary<string, OperatorFirstDay> dicOperatorFirstDay = new Dictionary<string, OperatorFirstDay>();
                            // Parameters from the previous window must be cleared, otherwise the
                            // positional binding would pick up stale values.
                            comm.Parameters.Clear();
                            // This is the last second of dtRun's calendar day; a run starting at
                            // 08:30 gets an end of 23:59:59 on that same day.
                            DateTime dtEndDay = new DateTime(dtRun.Year, dtRun.Month, dtRun.Day).AddDays(1).AddSeconds(-1);
                            // This clamps the last window so that no row after the requested end
                            // is read.
                            if (dtEndDay > dtEnd)
                            {
                                dtEndDay = dtEnd;
                            }
                            SQLiteParameter[] parameters = {
                                new SQLiteParameter("@runTime", DbType.Date),
                                new SQLiteParameter("@endTime", DbType.Date)
                            };
                            parameters[0].Value = dtRun;
                            parameters[1].Value = dtEndDay;

                            foreach (SQLiteParameter parameter in parameters)
                            {
                                comm.Parameters.Add(parameter);
                            }

                            using (SQLiteDataReader dr = (SQLiteDataReader)comm.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Cancelling mid-read drops the current day and every day not
                                    // yet merged, but the handle is still set.
                                    if (worker.CancellationPending)
                                    {
                                        dr.Close();
                                        connHis.Close();
                                        t.Item4.Set();
                                        return;
                                    }

                                    string strOperator = fn(dr["ReportData"]);
                                    // Rows with an empty ReportData have no operator and are not
                                    // counted.
                                    if (strOperator.Length == 0)
                                    {
                                        continue;
                                    }
                                    string strReportSection = dr["Reserve1"].ToString();
                                    string strReportStation = dr["Reserve2"].ToString();
                                    string strReportPost = dr["Reserve3"].ToString();

                                    // A failed TryParse leaves 0, so malformed or empty reserve
                                    // fields count as code 0 in every comparison below.
                                    int iReportSection;
                                    int.TryParse(strReportSection, out iReportSection);

                                    int iReportStation;
                                    int.TryParse(strReportStation, out iReportStation);

                                    int iReportPost;
                                    int.TryParse(strReportPost, out iReportPost);

                                    int nReportWeek;
                                    int nReportDay;

                                    int.TryParse(dr["ReportWeek"].ToString(), out nReportWeek);
                                    int.TryParse(dr["ReportDay"].ToString(), out nReportDay);

                                    // Section codes 5 to 7 are replaced by the larger of
                                    // ReportWeek and ReportDay; for example, section 6 with week 0
                                    // and day 3 becomes 3.
                                    if (iReportSection > 4 && iReportSection < 8)
                                    {
                                        iReportSection = Math.Max(nReportWeek, nReportDay);
                                    }

                                    // The first row of an operator in this window creates the
                                    // record, and later rows add to it, so each operator appears
                                    // once per day.
                                    bool isNotFirst = dicOperatorFirstDay.ContainsKey(strOperator);

                                    if (!isNotFirst)
                                    {
                                        // CheckoutTime uses dtEndDay's date, which is the window's
                                        // day even when the window was clamped to dtEnd.
                                        OperatorFirstDay day = new OperatorFirstDay()
                                        {
                                            CheckoutTime = dtEndDay.Date,
                                            Operator = strOperator,
                                            morningNum = iReportSection == 1 ? 0 : 1,
                                            afternoonNum = iReportSection == 5 ? 1 : 0,
                                            nightNum = iReportSection == 6 ? 1 : 0,
                                            nightShiftNum = iReportSection == 7 ? 1 : 0,
                                            weekShiftNum = iReportStation == 2 ? 1 : 0,
                                            electricityNum = iReportPost == 2 ? 0 : 1,
                                            longitudinalPatchNum = iReportPost == 2 ? 1 : 0,
                                        };
                                        // This is set after the initializer but uses the same rule
                                        // as the accumulation below, adding 1 when the station
                                        // code is 1.
                                        day.assistPatchNum = iReportStation == 1 ? 1 : 0;
                                        dicOperatorFirstDay.Add(strOperator, day);
                                    }
                                    else
                                    {
                                        // The dictionary value is read and its counters are
                                        // changed directly; this updates the stored day only if
                                        // OperatorFirstDay is a reference type, which its
                                        // field-style mutation here assumes.
                                        OperatorFirstDay day = dicOperatorFirstDay[strOperator];
                                        day.morningNum += iReportSection == 1 ? 0 : 1;
                                        day.afternoonNum += iReportSection == 5 ? 1 : 0;
                                        day.nightNum += iReportSection == 6 ? 1 : 0;
                                        day.nightShiftNum += iReportSection == 7 ? 1 : 0;

                                        day.weekShiftNum += iReportStation == 2 ? 1 : 0;

                                        day.electricityNum += iReportPost == 2 ? 0 : 1;

                                        day.longitudinalPatchNum += iReportPost == 2 ? 1 : 0;

                                        day.assistPatchNum += iReportStation == 1 ? 1 : 0;
                                    }
                                }
                                dr.Close();
                            }

                            // Adding one second to 23:59:59 gives the next midnight; after a
                            // clamped last window the result passes dtEnd and ends the loop.
                            dtRun = dtEndDay.AddSeconds(1);
                            // Each window's per-operator records are appended in date order,
                            // matching the window sequence.
                            listOperatorFirstDay.AddRange(dicOperatorFirstDay.Values.ToList());
                        }
                    }
                    connHis.Close();
                }
            }
            catch (Exception ex)
            {
                // The error is shown and execution then continues, so the days already completed
                // are still merged and the handle is still set.
                System.Windows.Forms.MessageBox.Show("ReportData.AllOperatorData.ThreadGetOperatorFirstDataDay." + ex.ToString());
            }

            // The mutex serialises appends from several worker threads into the shared static
            // list; the finally block makes sure it is released even if AddRange throws.
            PublicClass.m_mutexAllOperatorData.WaitOne();
            try
            {
                m_listOperatorFirstDay.AddRange(listOperatorFirstDay);
            }
            finally
            {
                PublicClass.m_mutexAllOperatorData.ReleaseMutex();
            }
            // Setting the handle tells the coordinating thread that this range is finished.
            t.Item4.Set();
        }

        /// <summary>
        /// 开始计算员工首检数据
        /// </summary>
        /// <param name="dtStart">开始时间</param>
        /// <param name="dtEnd">结束时间</param>
        /// <param name="worker">进度条</param>
        public void StartSyncOperatorFirstData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Dates are processed one at a time and synchronously on the caller's thread, in the
            // order GetDateList returns them.
            List<DateTime> listDate = PublicClass.GetDateList(dtStart, dtEnd);
            foreach (DateTime dtRun in listDate)
            {
                // Cancellation is checked only between dates, so a date already in progress runs
                // to its own end.
                if (worker.CancellationPending)
                {
                    break;
                }
                this.SyncOperatorFirstData(dtRun, worker);
            }
        }
        #endregion;
    }
}
