/*
 * Rebuilds one month's per-day traffic totals in the cache database from the history database. It
 * first reads the last-sync flag for the month and the newest analysis_Flux start time; if those
 * match, there is nothing new to do. Otherwise it resets m_listFluxDayTime, splits the range from
 * the flag (or the month's first day) to the month's end into day chunks, and runs
 * ThreadGetFluxDayTime once per chunk, waiting for all of them. It then writes each collected day
 * into report_FluxDayTime in one transaction, merging with rows already stored near the last sync
 * point. Finally it stores the newest start time as the new flag.
 */
using CymeRia.Code.ReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        /// <summary>
        /// Returns true when the month is already current or is saved in full, and false on
        /// cancellation, any exception, or an insert or update that affects no rows; in each false
        /// case nothing is committed and no flag is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SyncFluxDayTimeData(DateTime dtMonth, BackgroundWorker worker)
        {
            // Without a usable flag, the scan starts at dtMonth as passed and dtLastSync stays
            // MinValue, which later sends every day down the plain-insert path.
            DateTime dtMin = dtMonth;
            DateTime dtLastSync = DateTime.MinValue;
            object objMinTime = FlagData.GetFlag(dtMonth, ReportType.FluxDay, TimeType.Date);
            if (objMinTime != null && (DateTime)objMinTime != DateTime.MinValue)
            {
                dtMin = (DateTime)objMinTime;
                dtLastSync = (DateTime)objMinTime;
            }

            DateTime dtStart = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime dtNextMonth = dtStart.AddMonths(1);
            DateTime dtMax = DateTime.MinValue;

            // The @StartTime and @EndTime parameters added below do not appear in this SQL, so the
            // maximum is taken over the whole table rather than just this month.
            string maxTimeSql = "select MAX(startTime) i from analysis_Flux where StartTime is not null and StatType <> 4";
            SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@StartTime", DbType.Date), new SQLiteParameter("@EndTime", DbType.Date) };
            parameters[0].Value = dtStart;
            parameters[1].Value = dtNextMonth;

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        return false;
                    }

                    using (SQLiteCommand comm = new SQLiteCommand(conn))
                    {
                        // Turns off SQLite's waits for disk syncs on this connection, which speeds
                        // up the read.
                        comm.CommandText = "PRAGMA synchronous = OFF";
                        comm.ExecuteNonQuery();
                        comm.CommandText = maxTimeSql;
                        comm.CommandType = CommandType.Text;
                        foreach (SQLiteParameter p in parameters)
                            comm.Parameters.Add(p);

                        using (SQLiteDataReader sdr = (SQLiteDataReader)comm.ExecuteReader())
                        {
                            if (sdr.Read())
                            {
                                // A DBNull result, which MAX returns for an empty table, turns
                                // into an empty string, so dtMax stays MinValue.
                                if (sdr["i"] != null && sdr["i"].ToString().Length > 0)
                                    dtMax = Convert.ToDateTime(sdr["i"].ToString());
                            }
                            sdr.Close();
                        }
                    }

                    // Equal values mean the newest source row is the same one recorded at the last
                    // sync, so the stored totals are treated as current and true is returned
                    // without starting any workers.
                    if (dtMax == dtMin)
                    {
                        conn.Close();
                        return true;
                    }
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        return false;
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                MyDeBug.debug("SyncFluxDayTimeData read error: " + e.ToString());
                return false;
            }

            int nthreadnum = 5;

            // The list is replaced before the workers start and is read only after all of them
            // have signalled.
            m_listFluxDayTime = new List<FluxDayTime>();

            List<EventWaitHandle> handlers = new List<EventWaitHandle>();
            ManualResetEvent hManul;

            DateTime d = dtMin;
            while (d < dtNextMonth)
            {
                // Each chunk runs from d to the last second of the day five days later. For
                // example, d = 1 Mar 00:00 gives next = 6 Mar 23:59:59, and the next chunk starts
                // at 7 Mar 00:00, so a 31-day month from its first day produces six threads.
                DateTime former = d.AddDays(nthreadnum);
                DateTime next = new DateTime(former.Year, former.Month, former.Day, 0, 0, 0).AddDays(1).AddSeconds(-1);
                // This caps the final chunk at the first instant of the next month. On a 31-day
                // month, the chunk starting 31 Mar would otherwise run to 5 Apr.
                if (next > dtNextMonth)
                    next = dtNextMonth;
                hManul = new ManualResetEvent(false);
                handlers.Add(hManul);
                Thread t = new Thread(new ParameterizedThreadStart(ThreadGetFluxDayTime));
                // Each worker gets its range, the worker for cancellation checks, and its own
                // event, which it must set when done or WaitAll below never returns.
                t.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(d, next, worker, hManul));
                d = next.AddSeconds(1);
            }

            // This blocks until every chunk's event is set, so the save below sees results from
            // all ranges.
            WaitHandle.WaitAll(handlers.ToArray());
            if (worker.CancellationPending)
            {
                return false;
            }

            try
            {
                GC.WaitForPendingFinalizers();
                string reportFile = PublicClass.GetCacheFile();
                StringBuilder sbSelect = new StringBuilder();
                StringBuilder sbInsert = new StringBuilder();
                StringBuilder sbUpdate = new StringBuilder();
                sbSelect.Append("select PV,UV,Visits,NewVisitors,Cids,IPs from report_FluxDayTime where StatDate = @Date");
                sbInsert.Append("insert into report_FluxDayTime(StatDate,PV,UV,Cids,IPs,Visits,NewVisitors) values (@Date,@PV,@UV,@Cids,@IPs,@Visits,@NewVisitors)");
                sbUpdate.Append("update report_FluxDayTime set PV = @PV,UV = @UV,Cids = @Cids,IPs = @IPs,Visits = @Visits,NewVisitors = @NewVisitors where StatDate = @Date");

                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(reportFile)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // The cache file may be new, so the table is created before the
                        // transaction starts.
                        cmd.CommandText = "CREATE TABLE IF NOT EXISTS report_FluxDayTime (StatDate date NOT NULL, PV int, UV int, Cids text, IPs text, Visits int, NewVisitors int)";
                        cmd.ExecuteNonQuery();
                    }

                    SQLiteTransaction tran = (SQLiteTransaction)conn.BeginTransaction();

                    // Returns the affected-row count. The ID and IP lists are de-duplicated and
                    // joined with '|' into single text columns, the same format the merge branch
                    // later splits.
                    Func<FluxDayTime, string, int> saveFluxDayTime = (item, commandText) =>
                    {
                        SQLiteParameter[] dayParams = new SQLiteParameter[]
                        {
                            new SQLiteParameter("@Date", DbType.Date),
                            new SQLiteParameter("@PV", DbType.Int32),
                            new SQLiteParameter("@UV", DbType.Int32),
                            new SQLiteParameter("@Cids", DbType.String),
                            new SQLiteParameter("@IPs", DbType.String),
                            new SQLiteParameter("@Visits", DbType.Int32),
                            new SQLiteParameter("@NewVisitors", DbType.Int32)
                        };
                        dayParams[0].Value = item.Date;
                        dayParams[1].Value = item.PV;
                        dayParams[2].Value = item.UV;
                        dayParams[3].Value = string.Join("|", item.listCid.Distinct().ToList().ToArray());
                        dayParams[4].Value = string.Join("|", item.listIP.Distinct().ToList().ToArray());
                        dayParams[5].Value = item.Visits;
                        dayParams[6].Value = item.NewVisitors;

                        using (SQLiteCommand comm = new SQLiteCommand(conn))
                        {
                            comm.Transaction = tran;
                            comm.CommandText = commandText;
                            comm.CommandType = CommandType.Text;
                            foreach (SQLiteParameter dp in dayParams)
                                comm.Parameters.Add(dp);
                            int count = comm.ExecuteNonQuery();
                            comm.Parameters.Clear();
                            return count;
                        }
                    };

                    foreach (FluxDayTime tt in m_listFluxDayTime)
                    {
                        bool isNew = true;
                        // A cancellation during the save rolls back every row written so far for
                        // this month.
                        if (worker.CancellationPending)
                        {
                            tran.Rollback();
                            conn.Close();
                            return false;
                        }

                        // Days more than one day past the last sync are assumed to have no stored
                        // row and are inserted directly. For example, with a last sync of 10 Mar
                        // 14:30, a day of 12 Mar is inserted, while 11 Mar goes to the lookup
                        // below.
                        if (dtLastSync == DateTime.MinValue || dtLastSync.AddDays(1) < tt.Date)
                        {
                            if (saveFluxDayTime(tt, sbInsert.ToString()) == 0)
                            {
                                tran.Rollback();
                                conn.Close();
                                return false;
                            }
                        }
                        else
                        {
                            SQLiteParameter[] dateParams = new SQLiteParameter[] { new SQLiteParameter("@Date", DbType.Date) };
                            dateParams[0].Value = tt.Date;
                            using (SQLiteCommand comm = new SQLiteCommand(conn))
                            {
                                comm.Transaction = tran;
                                comm.CommandText = sbSelect.ToString();
                                comm.CommandType = CommandType.Text;
                                foreach (SQLiteParameter dp in dateParams)
                                    comm.Parameters.Add(dp);

                                using (SQLiteDataReader sdr = (SQLiteDataReader)comm.ExecuteReader())
                                {
                                    // If a row exists for the date, its stored counts are added to
                                    // the new ones and its ID and IP lists are appended, so the
                                    // update writes combined totals rather than replacing them.
                                    if (sdr.Read())
                                    {
                                        isNew = false;
                                        int pv = 0;
                                        int uv = 0;
                                        int visits = 0;
                                        int newVisitors = 0;
                                        int.TryParse(sdr["PV"].ToString(), out pv);
                                        int.TryParse(sdr["UV"].ToString(), out uv);
                                        int.TryParse(sdr["Visits"].ToString(), out visits);
                                        int.TryParse(sdr["NewVisitors"].ToString(), out newVisitors);
                                        string cids = sdr["Cids"].ToString();
                                        string ips = sdr["IPs"].ToString();
                                        // Empty or blank stored columns are skipped, and
                                        // RemoveEmptyEntries drops blank segments between
                                        // separators.
                                        if (cids != null && cids.Trim().Length > 0)
                                            tt.listCid.AddRange(cids.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                        if (ips != null && ips.Trim().Length > 0)
                                            tt.listIP.AddRange(ips.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                        tt.PV = tt.PV + pv;
                                        tt.Visits = tt.Visits + visits;
                                        tt.NewVisitors = tt.NewVisitors + newVisitors;
                                        tt.UV = tt.UV + uv;
                                    }
                                    sdr.Close();
                                }
                            }

                            // When no stored row was found, the day is inserted instead of
                            // updated, so an update that matches nothing does not return zero and
                            // abort the save.
                            if (saveFluxDayTime(tt, isNew ? sbInsert.ToString() : sbUpdate.ToString()) == 0)
                            {
                                tran.Rollback();
                                conn.Close();
                                return false;
                            }
                        }
                    }
                    // All days for the month become visible together; any earlier return leaves
                    // the cache table unchanged.
                    tran.Commit();
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                MyDeBug.debug("SyncFluxDayTimeData save error: " + e.ToString());
                return false;
            }
            finally
            {
                // Runs on success, cancellation and exceptions alike, after the transaction has
                // ended.
                GC.Collect();
            }

            // The flag is written only after a successful commit. Its value is the newest source
            // start time, which the dtMax == dtMin check compares against on the next call.
            FlagData.UpdateFlags(dtMonth, "FluxDayTime", dtMax);
            return true;
        }
    }
}
