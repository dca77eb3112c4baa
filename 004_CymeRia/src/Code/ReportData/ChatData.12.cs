/*
 * Brings one month of per-department daily chat statistics up to date in a local SQLite cache.
 * SyncDepartmentChatData reads a stored resume point and compares it with the newest day start in
 * the history database, returning early when they match. Otherwise it splits the rest of the month
 * into ranges of about eleven days, hands each range to ThreadGetDepartmentDataDay on its own
 * thread and waits for all of their events. It then writes every DepartmentChatDay in
 * m_listDepartmentChatDay inside one transaction, inserting new days and adding counters onto rows
 * near the resume point, and finally moves the resume flag. CreateDepartmentDayParams supplies the
 * named parameters that both write statements share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Text;
using System.Threading;
using CymeRia.Code.ReportModel;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        /// <summary>
        /// Returns true when there is nothing new, or when all rows were written and the flag
        /// moved. Returns false on cancellation, on any exception in the read or write phase, or
        /// when an insert or update affects no row. The worker is only polled through
        /// CancellationPending and is dereferenced directly, so it must not be null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SyncDepartmentChatData(DateTime dtMonth, BackgroundWorker worker)
        {
            DateTime dtCurrentTime = dtMonth;
            DateTime dtStartDay = DateTime.MinValue;
            // A null flag or DateTime.MinValue means this month has not been synced before, so the
            // scan starts at dtMonth itself. Otherwise both the scan start and dtStartDay take the
            // stored time, and dtStartDay later decides which days are merged rather than
            // inserted.
            object lastTime = FlagData.GetFlag(dtMonth, ReportType.ChatDepartment, TimeType.Date);
            if (lastTime != null && (DateTime)lastTime != DateTime.MinValue)
            {
                dtCurrentTime = (DateTime)lastTime;
                dtStartDay = (DateTime)lastTime;
            }
            //获取月份最后一天，确定循环的结束时间
            DateTime dtThisMonthStart = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            // This is the exclusive upper bound of the scan: midnight of day 1 of the following
            // month, whatever day of the month dtMonth falls on.
            DateTime dtMonthEnd = dtThisMonthStart.AddMonths(1);
            DateTime dtMaxTime = DateTime.MinValue;
            string strMaxSql = "select max(Def_DateStart) as Def_DateStart from CymeRia_TurnDataDepartmentDay_Table";
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@Def_DateStart", DbType.Date),
                new SQLiteParameter("@Def_DateEnd", DbType.Date)
            };
            parameters[0].Value = dtThisMonthStart;
            parameters[1].Value = dtMonthEnd;
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.historyfile + PublicClass.historyfilepwd))
                {
                    conn.Open();
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        return false;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = PublicClass.PRAGMA_KEY;
                        cmd.ExecuteNonQuery();

                        // The max query has no placeholders, so it returns the newest
                        // Def_DateStart in the whole table, not only this month's.
                        cmd.CommandText = strMaxSql;
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter p in parameters)
                            cmd.Parameters.Add(p);
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // An empty table yields NULL, which leaves dtMaxTime at
                                // DateTime.MinValue.
                                if (reader["Def_DateStart"] != null && reader["Def_DateStart"].ToString().Length > 0)
                                    dtMaxTime = DateTime.Parse(reader["Def_DateStart"].ToString());
                            }
                            reader.Close();
                        }
                    }
                    // Equality means the history table has no day newer than the last sync. The
                    // method then returns true without touching the cache or the flag.
                    if (dtMaxTime == dtCurrentTime)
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
            catch (Exception ex)
            {
                // The failure is logged with the exception text through MyDeBug.debug. Nothing has
                // been written at this point.
                MyDeBug.debug(string.Format("{0}:{1}", (object)"获取增量更新开始时间失败", (object)ex.ToString()));
                return false;
            }

            int stepDays = 10;
            // The list is recreated before any thread starts, and the write phase reads it only
            // after every event has been set.
            m_listDepartmentChatDay = new List<DepartmentChatDay>();
            List<EventWaitHandle> EventList = new List<EventWaitHandle>();
            while (dtCurrentTime < dtMonthEnd)
            {
                // Each range runs from dtCurrentTime to 23:59:59 on the day stepDays later.
                // Starting at day 1 00:00, dtStepEnd is day 11 00:00, dtEachDayStart becomes day
                // 12 00:00 and dtEachDayEnd becomes day 11 23:59:59, so the range covers eleven
                // calendar days.
                DateTime dtStepEnd = dtCurrentTime.AddDays(stepDays);
                DateTime dtEachDayStart = new DateTime(dtStepEnd.Year, dtStepEnd.Month, dtStepEnd.Day, 0, 0, 0);
                dtEachDayStart = dtEachDayStart.AddDays(1.0);
                DateTime dtEachDayEnd = dtEachDayStart.AddSeconds(-1.0);
                // The last range is cut to dtMonthEnd itself. In a 31-day month scanned from day
                // 1, the ranges are days 1-11, 12-22, and day 23 up to midnight of next month's
                // day 1. A start taken mid-day from the flag still ends its first range at
                // 23:59:59.
                if (dtEachDayEnd > dtMonthEnd)
                    dtEachDayEnd = dtMonthEnd;
                // Each thread receives its own ManualResetEvent inside the tuple. WaitAll below
                // blocks until all of them are set and accepts at most 64 handles; a month
                // produces only a few ranges.
                ManualResetEvent taskEvent = new ManualResetEvent(false);
                EventList.Add(taskEvent);
                new Thread(new ParameterizedThreadStart(ThreadGetDepartmentDataDay)).Start(
                    new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtCurrentTime, dtEachDayEnd, worker, taskEvent));
                // The next range starts one second after the previous end, so ranges neither
                // overlap nor leave a gap. After the clamped range, this value passes dtMonthEnd
                // and ends the loop.
                dtCurrentTime = dtEachDayEnd.AddSeconds(1.0);
            }
            WaitHandle[] waitHandles = EventList.ToArray();
            WaitHandle.WaitAll(waitHandles);
            // Cancellation is checked only after every thread has finished, and before anything is
            // written.
            if (worker.CancellationPending)
                return false;

            try
            {
                try
                {
                    // Pooled connections are released before the cache file is opened, and the
                    // finally block does this again on every exit from the write phase.
                    SQLiteConnection.ClearAllPools();
                    string connstr = PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile());
                    StringBuilder StrSelectDay = new StringBuilder();
                    StringBuilder StrInsertDay = new StringBuilder();
                    StringBuilder StrUpdateDay = new StringBuilder();

                    StrSelectDay.AppendLine("SELECT * FROM CymeRia_TurnDataDepartmentDay_Table" +
                        " WHERE Def_DateStart = @Def_DateStart AND Def_DepartmentID = @Def_DepartmentID");
                    StrInsertDay.AppendLine("INSERT INTO CymeRia_TurnDataDepartmentDay_Table" +
                        "(Def_DateStart,Def_DepartmentID,usetime,useCount,transCount,holdCount,confeCount," +
                        "Def_turnNumAccept,Def_turnNumPass,Def_TurnNumAccepted,Def_TurnEffect)" +
                        @"VALUES(@Def_DateStart,@Def_DepartmentID,@usetime,@useCount,@transCount," +
                        "@holdCount,@confeCount,@Def_turnNumAccept,@Def_turnNumPass,@Def_TurnNumAccepted" +
                        ",@Def_TurnEffect)");
                    StrUpdateDay.AppendLine("UPDATE [CymeRia_TurnDataDepartmentDay_Table] SET " +
                        "usetime = @usetime" +
                        ",useCount = @useCount" +
                        ",transCount = @transCount" +
                        ",holdCount =@holdCount" +
                        ",confeCount = @confeCount" +
                        ",Def_turnNumAccept = @Def_turnNumAccept" +
                        ",Def_turnNumPass = @Def_turnNumPass" +
                        ",Def_TurnNumAccepted = @Def_TurnNumAccepted" +
                        ",Def_TurnEffect = @Def_TurnEffect" +
                        " WHERE Def_DateStart = @Def_DateStart AND Def_DepartmentID = @Def_DepartmentID");

                    using (SQLiteConnection conn = new SQLiteConnection(connstr))
                    {
                        conn.Open();
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            cmd.CommandText = PublicClass.PRAGMA_KEY;
                            cmd.ExecuteNonQuery();
                        }
                        // A single transaction covers all days. A cancellation or a write that
                        // affects no row therefore rolls back every row saved in this call.
                        SQLiteTransaction trans = conn.BeginTransaction();
                        foreach (DepartmentChatDay dcd in m_listDepartmentChatDay)
                        {
                            bool needInsert = true;
                            if (worker.CancellationPending)
                            {
                                trans.Rollback();
                                conn.Close();
                                return false;
                            }
                            // Days up to one day past the resume point may already have rows from
                            // the earlier sync, so they are merged. For example, with dtStartDay
                            // at day 10 15:00, rows for day 10 and day 11 start no later than day
                            // 11 15:00 and take the lookup path, while day 12 onward is inserted
                            // directly. With no flag, every row is inserted without a lookup.
                            if (dtStartDay == DateTime.MinValue || dtStartDay.AddDays(1.0) < dcd.Def_DateStart)
                            {
                                SQLiteParameter[] insertparams = CreateDepartmentDayParams(dcd);
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = trans;
                                    cmd.CommandText = StrInsertDay.ToString();
                                    cmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter p1 in insertparams)
                                        cmd.Parameters.Add(p1);
                                    // An insert that reports zero affected rows is treated as a
                                    // failure of the whole sync.
                                    int ret1 = cmd.ExecuteNonQuery();
                                    cmd.Parameters.Clear();
                                    if (ret1 == 0)
                                    {
                                        trans.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // These parameters look up the existing row by its day and
                                // department, the same pair the UPDATE uses in its WHERE clause.
                                SQLiteParameter[] param = new SQLiteParameter[]
                                {
                                    new SQLiteParameter("@Def_DateStart", DbType.Date),
                                    new SQLiteParameter("@Def_DepartmentID", DbType.Int32)
                                };
                                param[0].Value = dcd.Def_DateStart;
                                param[1].Value = dcd.Def_DepartmentID;
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = trans;
                                    cmd.CommandText = StrSelectDay.ToString();
                                    cmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter p1 in param)
                                        cmd.Parameters.Add(p1);
                                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                                    {
                                        // When a row is found, the save switches to UPDATE and the
                                        // stored counters are added onto dcd, so the row ends up
                                        // holding the sum of old and new values. When no row is
                                        // found, needInsert stays true and the save falls back to
                                        // INSERT.
                                        if (reader.Read())
                                        {
                                            needInsert = false;
                                            int num1;
                                            // TryParse leaves 0 when a column is NULL or not an
                                            // integer, so such a field adds nothing to the sum.
                                            int.TryParse(reader["usetime"].ToString(), out num1);
                                            int num2;
                                            int.TryParse(reader["useCount"].ToString(), out num2);
                                            int num3;
                                            int.TryParse(reader["transCount"].ToString(), out num3);
                                            int num4;
                                            int.TryParse(reader["holdCount"].ToString(), out num4);
                                            int num5;
                                            int.TryParse(reader["confeCount"].ToString(), out num5);
                                            int num6;
                                            int.TryParse(reader["Def_turnNumAccept"].ToString(), out num6);
                                            int num7;
                                            int.TryParse(reader["Def_turnNumPass"].ToString(), out num7);
                                            int num8;
                                            int.TryParse(reader["Def_TurnNumAccepted"].ToString(), out num8);
                                            string str = reader["Def_TurnEffect"].ToString();
                                            // The stored turn-effect string is parsed into key and
                                            // count pairs. Counts for keys already in
                                            // dcd.turneffect are summed, keys present only in the
                                            // stored row are added, and dcd.turneffect is changed
                                            // in place.
                                            Dictionary<int, int> dictionary1 = GetTurnEffecatValue(str);
                                            if (dictionary1.Count > 0)
                                            {
                                                foreach (KeyValuePair<int, int> item in dictionary1)
                                                {
                                                    if (dcd.turneffect.ContainsKey(item.Key))
                                                        dcd.turneffect[item.Key] = dcd.turneffect[item.Key] + item.Value;
                                                    else
                                                        dcd.turneffect.Add(item.Key, item.Value);
                                                }
                                            }
                                            dcd.usetime = dcd.usetime + num1;
                                            dcd.useCount = dcd.useCount + num2;
                                            dcd.transCount = dcd.transCount + num3;
                                            dcd.holdCount = dcd.holdCount + num4;
                                            dcd.confeCount = dcd.confeCount + num5;
                                            dcd.Def_turnNumAccept = dcd.Def_turnNumAccept + num6;
                                            dcd.Def_turnNumPass = dcd.Def_turnNumPass + num7;
                                            dcd.Def_TurnNumAccepted = dcd.Def_TurnNumAccepted + num8;
                                        }
                                        reader.Close();
                                    }
                                }
                                // The parameters are built only after the merge, so they carry the
                                // summed values.
                                SQLiteParameter[] saveparams = CreateDepartmentDayParams(dcd);
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = trans;
                                    cmd.CommandText = needInsert ? StrInsertDay.ToString() : StrUpdateDay.ToString();
                                    cmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter p1 in saveparams)
                                        cmd.Parameters.Add(p1);
                                    int ret2 = cmd.ExecuteNonQuery();
                                    cmd.Parameters.Clear();
                                    if (ret2 == 0)
                                    {
                                        trans.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                        }
                        // The commit happens only after every day has been saved without a
                        // zero-row result.
                        trans.Commit();
                        conn.Close();
                    }
                }
                catch (Exception ex)
                {
                    // The transaction was never committed, so it is discarded when the connection
                    // is disposed. The cache keeps its previous contents and the flag is left
                    // unmoved.
                    MyDeBug.debug(string.Format("{0}:{1}", (object)"部门聊天服务考核插入失败", (object)ex.ToString()));
                    return false;
                }
            }
            finally
            {
                SQLiteConnection.ClearAllPools();
            }
            // This line is reached only after a successful commit. The flag moves to dtMaxTime,
            // the newest day start read from the history table before the threads ran, so the next
            // call resumes from there. An empty history table stores DateTime.MinValue, which the
            // next call treats as no flag.
            FlagData.UpdateFlags(dtMonth, "ChatDepartment", dtMaxTime);
            return true;
        }

        /// <summary>
        /// Builds a new set of eleven parameters on each call. Their names match both StrInsertDay
        /// and StrUpdateDay, so adding a column means changing this method and both statements
        /// together. The UPDATE uses Def_DateStart and Def_DepartmentID only in its WHERE clause.
        /// </summary>
        private SQLiteParameter[] CreateDepartmentDayParams(DepartmentChatDay dcd)
        {
            SQLiteParameter[] dayparams = new SQLiteParameter[]
            {
                new SQLiteParameter("@Def_DateStart", DbType.Date),
                new SQLiteParameter("@Def_DepartmentID", DbType.Int32),
                new SQLiteParameter("@usetime", DbType.Int32),
                new SQLiteParameter("@useCount", DbType.Int32),
                new SQLiteParameter("@transCount", DbType.Int32),
                new SQLiteParameter("@holdCount", DbType.Int32),
                new SQLiteParameter("@confeCount", DbType.Int32),
                new SQLiteParameter("@Def_turnNumAccept", DbType.Int32),
                new SQLiteParameter("@Def_turnNumPass", DbType.Int32),
                new SQLiteParameter("@Def_TurnNumAccepted", DbType.Int32),
                new SQLiteParameter("@Def_TurnEffect", DbType.String)
            };
            dayparams[0].Value = dcd.Def_DateStart;
            dayparams[1].Value = dcd.Def_DepartmentID;
            dayparams[2].Value = dcd.usetime;
            dayparams[3].Value = dcd.useCount;
            dayparams[4].Value = dcd.transCount;
            dayparams[5].Value = dcd.holdCount;
            dayparams[6].Value = dcd.confeCount;
            dayparams[7].Value = dcd.Def_turnNumAccept;
            dayparams[8].Value = dcd.Def_turnNumPass;
            dayparams[9].Value = dcd.Def_TurnNumAccepted;
            // The turn-effect dictionary is stored as a single string through GetTurnEffectResult.
            // The merge branch reads that string back through GetTurnEffecatValue.
            dayparams[10].Value = GetTurnEffectResult(dcd.turneffect);
            return dayparams;
        }
    }
}
