/*
 * Brings one month of per-source daily figures from the history database into the month rows of
 * the cache database, resuming from the date stored in the month's sync flag. It first asks the
 * history database for the newest day it holds in the month and stops early when that equals the
 * resume point. Otherwise it splits the span from the resume point to the next month's start into
 * ten-day slices, runs ThreadGetIntegratedSourceDataDay on one thread per slice and waits on one
 * ManualResetEvent per thread. It then writes each entry of m_listIntegratedSourceDay into
 * IntegratedSourceData_month inside one transaction, adding to rows that may already exist near
 * the last sync date, while holding PublicClass.LockFlagEnter until LockFlagExit. Pending
 * cancellation, an exception in either database phase, or a write that changes no row makes it
 * return false without moving the flag forward.
 */
using CymeRia.Code.ReportModel;
using Newtonsoft.Json;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        #region 同步数据源综合数据
        /// <summary>
        /// 同步数据来源综合表
        /// </summary>
        /// <returns></returns>
        public bool SyncIntegratedSourceData(DateTime dtMonth, System.ComponentModel.BackgroundWorker worker)
        {
            bool isCompleted = true;
            string syncSql;
            DateTime dtSyncStart;
            DateTime dtTemp1, dtTemp2, dtMaxDay, dtLastSync, dtMaxDayThreadGetData;

            // dtTemp1 is the start of the span still to fetch: the passed dtMonth, unless the flag
            // holds a last-sync time, in which case fetching resumes there and dtLastSync keeps it
            // for the merge test in the write loop.
            dtTemp1 = dtMonth;
            dtLastSync = System.DateTime.MinValue;
            object lastSync = FlagData.GetFlag(dtMonth, CymeRia.Code.ReportModel.ReportType.IntegratedSource, CymeRia.Code.ReportModel.TimeType.Date);
            // A null flag or one equal to DateTime.MinValue counts as never synced; both leave
            // dtLastSync at MinValue, which later sends every entry down the plain insert path.
            if (lastSync != null && (DateTime)lastSync != System.DateTime.MinValue)
            {
                dtTemp1 = (DateTime)lastSync;
                dtLastSync = (DateTime)lastSync;
            }

            // dtSyncStart is day 1 at 00:00 of dtMonth's month and dtTemp2 is day 1 at 00:00 of
            // the following month; together they bound both the probe query and the thread slices.
            dtSyncStart = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            dtTemp2 = dtSyncStart.AddMonths(1);
            dtMaxDayThreadGetData = System.DateTime.MinValue;

            // BETWEEN is inclusive at both ends, and MAX returns one row even when nothing
            // matches, with NULL in itemdate.
            syncSql = "SELECT MAX(itemdate) AS itemdate FROM IntegratedSourceData_day WHERE itemdate BETWEEN @SourceMonth AND @Itemdate";
            SQLiteParameter[] dbParameter = new SQLiteParameter[] {
                    new SQLiteParameter("@SourceMonth",DbType.Date),
                    new SQLiteParameter("@Itemdate",DbType.Date)
                };
            dbParameter[0].Value = dtSyncStart;
            dbParameter[1].Value = dtTemp2;

            //判断是否有当月数据存在
            try
            {
                // The history connection string is the file setting followed directly by the
                // password setting.
                using (SQLiteConnection con = new SQLiteConnection(CymeRia.Code.PublicClass.historyfile + CymeRia.Code.PublicClass.historyfilepwd))
                {
                    con.Open();
                    // Cancellation is checked after the open and again after the probe, so a
                    // cancelled worker stops before any thread is started.
                    if (worker.CancellationPending)
                    {
                        con.Close();
                        return false;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        cmd.CommandText = "PRAGMA synchronous = OFF";
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = syncSql;
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter item in dbParameter)
                            cmd.Parameters.Add(item);
                        using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                // MAX over no rows gives NULL, which reads as DBNull whose
                                // ToString is empty, so the length test leaves
                                // dtMaxDayThreadGetData at MinValue instead of letting
                                // DateTime.Parse throw.
                                if (dr["itemdate"] != null && dr["itemdate"].ToString().Length > 0)
                                    dtMaxDayThreadGetData = DateTime.Parse(dr["itemdate"].ToString());
                            }
                            dr.Close();
                        }
                    }

                    //如果月份全都获取完成，那么不需要再次获取
                    if (dtMaxDayThreadGetData == dtTemp1)
                    {
                        con.Close();
                        return true;
                    }

                    if (worker.CancellationPending)
                    {
                        con.Close();
                        return false;
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                // A failure while probing the history database is shown to the user and ends the
                // sync as incomplete, before any thread starts or any cache row is written.
                MessageBox.Show(string.Format(Resources.Strings.strQueryDbInterfaceException, ex.ToString()));
                return false;
            }

            // Each slice covers ten days past its start plus the rest of the last day;
            // m_listIntegratedSourceDay is replaced with an empty list before the threads start,
            // so entries from an earlier call are not written again.
            int addDay = 10;
            //初始化日数据集合
            m_listIntegratedSourceDay = new List<IntegratedSourceDay>();

            List<EventWaitHandle> eventArray = new List<EventWaitHandle>();
            EventWaitHandle handle;
            WaitHandle[] waitHandleArray;
            //按时间段分线程获取
            while (DateTime.Compare(dtTemp1, dtTemp2) < 0)
            {
                DateTime dtEndDay = dtTemp1.AddDays(addDay);
                // dtMaxDay is the last second of the day ten days after the slice start, clamped
                // to dtTemp2. For a 31-day month starting at day 1 00:00, slices end at day 11
                // 23:59:59, day 22 23:59:59, then day 2 of the next month 23:59:59 clamped to next
                // month's day 1 00:00, giving three threads.
                dtMaxDay = new DateTime(dtEndDay.Year, dtEndDay.Month, dtEndDay.Day, 0, 0, 0).AddDays(1).AddSeconds(-1);
                if (dtMaxDay > dtTemp2)
                    dtMaxDay = dtTemp2;

                // Each thread gets its own ManualResetEvent in the tuple with the slice bounds and
                // the worker; WaitAll below returns only when every handle has been set, so the
                // thread method has to set its handle on every path or this method never gets past
                // the wait.
                handle = new ManualResetEvent(false);
                eventArray.Add(handle);
                new Thread(new ParameterizedThreadStart(ThreadGetIntegratedSourceDataDay)).Start(new Tuple<DateTime, DateTime, System.ComponentModel.BackgroundWorker, EventWaitHandle>(dtTemp1, dtMaxDay, worker, handle));

                // The next slice starts one second after this end, at midnight of the following
                // day; after the clamped last slice this lands past dtTemp2 and ends the loop.
                dtTemp1 = dtMaxDay.AddSeconds(1);
            }

            // The handles are collected in a list and then passed to WaitAll as one array; WaitAll
            // accepts at most 64 handles.
            waitHandleArray = eventArray.ToArray();
            //WaitHandle.WaitAll等待所有线程执行完毕
            WaitHandle.WaitAll(waitHandleArray);

            // All threads share this worker, so a cancellation requested while they ran is caught
            // here before anything is written to the cache.
            if (worker.CancellationPending)
                return false;

            SQLiteParameter[] dbUpdateParameter;

            // Finds the month-table row for a day and source; INSTR is a substring test, so it
            // matches when @SourceFrom appears anywhere inside the stored SourceFrom, not only on
            // equality.
            string sqlCheckExist = @"
        SELECT * FROM IntegratedSourceData_month
        WHERE
        SourceMonth=@SourceMonth
        AND INSTR(SourceFrom,@SourceFrom)>0";

            // Inserts one row per entry; SourceMonth receives the entry's date isd.date, so rows
            // are stored per day.
            string sqlUpdate = @"INSERT
        INTO IntegratedSourceData_month
        (
        SourceMonth,
        SourceFrom,
        Newusers,
        power,
        Buyusers,
        buypower,
        Novistors,
        novipower,
        TurnEffect
        )
        VALUES
        (
        @SourceMonth,
        @SourceFrom,
        @Newusers,
        @power,
        @Buyusers,
        @buypower,
        @Novistors,
        @novipower,
        @TurnEffect
        )";

            // Overwrites the counters of every row matched by the same date and substring test
            // with the already merged totals, and rewrites SourceFrom with the entry's source.
            string sqlUpdateExist = @"
        UPDATE IntegratedSourceData_month 
        SET 
        SourceFrom=@SourceFrom,
        Newusers=@Newusers,
        power=@power,
        Buyusers=@Buyusers,
        buypower=@buypower,
        Novistors=@Novistors,
        novipower=@novipower,
        TurnEffect=@TurnEffect
        WHERE 
        SourceMonth=@SourceMonth 
        AND INSTR(SourceFrom,@SourceFrom)>0";

            try
            {
                try
                {
                    // LockFlagEnter is paired with LockFlagExit in the outer finally, so the lock
                    // is released on the early returns inside the loop and after exceptions as
                    // well.
                    PublicClass.LockFlagEnter();
                    string monthDbFile = PublicClass.GetCacheFile();

                    #region 更新本月的数据源综合数据
                    // All cache writes share this one connection and one transaction, so a failure
                    // part way through leaves none of this call's rows applied.
                    using (SQLiteConnection mcon = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(monthDbFile)))
                    {
                        mcon.Open();

                        SQLiteTransaction msTran;

                        using (SQLiteCommand cmd = new SQLiteCommand(mcon))
                        {
                            // Skipping SQLite's disk syncs speeds up the many writes, trading
                            // durability on power loss for speed.
                            cmd.CommandText = "PRAGMA synchronous = OFF";
                            cmd.ExecuteNonQuery();
                        }

                        msTran = mcon.BeginTransaction();

                        foreach (IntegratedSourceDay isd in m_listIntegratedSourceDay)
                        {
                            // True here means no matching month row was found; the lookup sets it
                            // to false when a row exists, and that selects the update statement
                            // instead of the insert.
                            bool newUserDayExistOnMonth = true;
                            // Cancelling mid-loop rolls back every row written so far in this call
                            // and skips the flag update.
                            if (worker.CancellationPending)
                            {
                                msTran.Rollback();
                                mcon.Close();
                                isCompleted = false;
                                return isCompleted;
                            }

                            #region 更新数据
                            // A never-synced month, or an entry more than one day past dtLastSync,
                            // is inserted without a lookup. With dtLastSync at day 10 00:00, the
                            // limit is day 11 00:00: an entry dated day 12 is inserted directly,
                            // while day 10 or day 11 is looked up and merged first.
                            if (dtLastSync == System.DateTime.MinValue || dtLastSync.AddDays(1) < isd.date)
                            {
                                dbUpdateParameter = new SQLiteParameter[] {
                                            new SQLiteParameter("@SourceMonth",DbType.Date),
                                            new SQLiteParameter("@SourceFrom",DbType.String),
                                            new SQLiteParameter("@Newusers",DbType.Int32),
                                            new SQLiteParameter("@power",DbType.Int32),
                                            new SQLiteParameter("@Buyusers",DbType.Int32),
                                            new SQLiteParameter("@buypower",DbType.Int32),
                                            new SQLiteParameter("@Novistors",DbType.Int32),
                                            new SQLiteParameter("@novipower",DbType.Int32),
                                            new SQLiteParameter("@TurnEffect",DbType.String)
                                        };
                                dbUpdateParameter[0].Value = isd.date;
                                dbUpdateParameter[1].Value = isd.source;
                                dbUpdateParameter[2].Value = isd.GetNewUsers();
                                dbUpdateParameter[3].Value = isd.GetNewUserPower();
                                dbUpdateParameter[4].Value = isd.GetBuyUsers();
                                dbUpdateParameter[5].Value = isd.GetBuyUserPower();
                                dbUpdateParameter[6].Value = isd.GetNoVisitorsUsers();
                                dbUpdateParameter[7].Value = isd.GetNoVisitorsPower();
                                // GetTurnEffectResult turns the entry's turneffect dictionary into
                                // the string stored in the TurnEffect column.
                                dbUpdateParameter[8].Value = GetTurnEffectResult(isd.turneffect);

                                using (SQLiteCommand cmd = new SQLiteCommand(mcon))
                                {
                                    cmd.Transaction = msTran;
                                    cmd.CommandText = sqlUpdate;
                                    cmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter item in dbUpdateParameter)
                                        cmd.Parameters.Add(item);
                                    int affectedRows = cmd.ExecuteNonQuery();
                                    cmd.Parameters.Clear();
                                    // An insert that changes no row counts as failure: the whole
                                    // transaction is rolled back and the method returns false.
                                    if (affectedRows == 0)
                                    {
                                        msTran.Rollback();
                                        mcon.Close();
                                        isCompleted = false;
                                        return isCompleted;
                                    }
                                }
                            }
                            else
                            {
                                dbUpdateParameter = new SQLiteParameter[] {
                                            new SQLiteParameter("@SourceMonth",DbType.Date),
                                            new SQLiteParameter("@SourceFrom",DbType.String)
                                        };
                                dbUpdateParameter[0].Value = isd.date;
                                dbUpdateParameter[1].Value = isd.source;

                                using (SQLiteCommand cmd = new SQLiteCommand(mcon))
                                {
                                    cmd.Transaction = msTran;
                                    cmd.CommandText = sqlCheckExist;
                                    cmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter item in dbUpdateParameter)
                                        cmd.Parameters.Add(item);
                                    using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                                    {
                                        // Only the first matching row is read; its counts are
                                        // added onto this entry, so the later update stores old
                                        // plus new, e.g. stored Newusers 5 and entry 3 give 8.
                                        if (dr.Read())
                                        {
                                            newUserDayExistOnMonth = false;
                                            int intNewusers = 0;
                                            int intNewUsersPower = 0;
                                            int intBuyUsers = 0;
                                            int intBuyUserPower = 0;
                                            int intNoVisitors = 0;
                                            int intNoVisitorsPower = 0;
                                            // TryParse yields 0 when a column is NULL or not
                                            // numeric, so such a column adds nothing to the total.
                                            int.TryParse(dr["Newusers"].ToString(), out intNewusers);
                                            int.TryParse(dr["power"].ToString(), out intNewUsersPower);
                                            int.TryParse(dr["Buyusers"].ToString(), out intBuyUsers);
                                            int.TryParse(dr["buypower"].ToString(), out intBuyUserPower);
                                            int.TryParse(dr["Novistors"].ToString(), out intNoVisitors);
                                            int.TryParse(dr["novipower"].ToString(), out intNoVisitorsPower);
                                            string strTurnEffect = dr["TurnEffect"].ToString();
                                            // Turn-effect counts are merged key by key into
                                            // isd.turneffect, which is changed in place: stored
                                            // {2:4} with entry {2:1,3:2} gives {2:5,3:2}, and keys
                                            // found only in the stored string are added as they
                                            // are.
                                            Dictionary<int, int> turneffect = GetTurnEffecatValue(strTurnEffect);
                                            if (turneffect.Count > 0)
                                            {
                                                foreach (KeyValuePair<int, int> pair in turneffect)
                                                {
                                                    if (isd.turneffect.ContainsKey(pair.Key))
                                                    {
                                                        int key = pair.Key;
                                                        isd.turneffect[key] = isd.turneffect[key] + pair.Value;
                                                    }
                                                    else
                                                    {
                                                        isd.turneffect.Add(pair.Key, pair.Value);
                                                    }
                                                }
                                            }

                                            isd.SetNewUsers(isd.GetNewUsers() + intNewusers);
                                            isd.SetNewUserPower(isd.GetNewUserPower() + intNewUsersPower);
                                            isd.SetBuyUsers(isd.GetBuyUsers() + intBuyUsers);
                                            isd.SetBuyUserPower(isd.GetBuyUserPower() + intBuyUserPower);
                                            isd.SetNoVisitorsUsers(isd.GetNoVisitorsUsers() + intNoVisitors);
                                            isd.SetNoVisitorsPower(isd.GetNoVisitorsPower() + intNoVisitorsPower);
                                        }
                                        dr.Close();
                                    }
                                }

                                dbUpdateParameter = new SQLiteParameter[] {
                                            new SQLiteParameter("@SourceMonth",DbType.Date),
                                            new SQLiteParameter("@SourceFrom",DbType.String),
                                            new SQLiteParameter("@Newusers",DbType.Int32),
                                            new SQLiteParameter("@power",DbType.Int32),
                                            new SQLiteParameter("@Buyusers",DbType.Int32),
                                            new SQLiteParameter("@buypower",DbType.Int32),
                                            new SQLiteParameter("@Novistors",DbType.Int32),
                                            new SQLiteParameter("@novipower",DbType.Int32),
                                            new SQLiteParameter("@TurnEffect",DbType.String)
                                        };
                                dbUpdateParameter[0].Value = isd.date;
                                dbUpdateParameter[1].Value = isd.source;
                                dbUpdateParameter[2].Value = isd.GetNewUsers();
                                dbUpdateParameter[3].Value = isd.GetNewUserPower();
                                dbUpdateParameter[4].Value = isd.GetBuyUsers();
                                dbUpdateParameter[5].Value = isd.GetBuyUserPower();
                                dbUpdateParameter[6].Value = isd.GetNoVisitorsUsers();
                                dbUpdateParameter[7].Value = isd.GetNoVisitorsPower();
                                dbUpdateParameter[8].Value = GetTurnEffectResult(isd.turneffect);

                                using (SQLiteCommand cmd1 = new SQLiteCommand(mcon))
                                {
                                    cmd1.Transaction = msTran;
                                    //当月不存在该来源则新增，否则更新
                                    cmd1.CommandText = newUserDayExistOnMonth ? sqlUpdate : sqlUpdateExist;
                                    cmd1.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter item in dbUpdateParameter)
                                        cmd1.Parameters.Add(item);
                                    // Zero affected rows from either the insert or the update
                                    // rolls back the whole call and returns false.
                                    int affectedRows = cmd1.ExecuteNonQuery();
                                    cmd1.Parameters.Clear();
                                    if (affectedRows == 0)
                                    {
                                        msTran.Rollback();
                                        mcon.Close();
                                        isCompleted = false;
                                        return isCompleted;
                                    }
                                }
                            }
                            #endregion
                        }

                        // The commit comes only after every entry has been written, so the month
                        // table changes in one step.
                        msTran.Commit();
                        mcon.Close();
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    // Exceptions from the cache write are shown to the user, and the method
                    // returns before UpdateFlags, so the next call starts again from the old flag.
                    MessageBox.Show(string.Format(Resources.Strings.strRealTimeDatabaseException, ex.ToString()));
                    isCompleted = false;
                    return isCompleted;
                }
            }
            finally
            {
                // Runs on every exit from the cache-write block, including the returns inside the
                // loop.
                PublicClass.LockFlagExit();
            }

            // The flag gets dtMaxDayThreadGetData, the newest day the history database held when
            // the probe ran (MinValue if it held none), not a date produced by the threads; the
            // next call resumes from it and compares it with the newest day again.
            FlagData.UpdateFlags(dtMonth, CymeRia.Code.ReportModel.ReportType.IntegratedSource.ToString(), dtMaxDayThreadGetData);

            isCompleted = true;
            return isCompleted;
        }
        #endregion
    }
}
