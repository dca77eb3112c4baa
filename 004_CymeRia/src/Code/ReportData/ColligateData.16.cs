/*
 * Brings the integrated-area summary table of the history database up to date for one month.
 * SyncIntegratedAreaData reads the last sync date stored by FlagData and compares it with the
 * newest datadate in IntegratedAreaSummaryData, stopping early when nothing is newer. Otherwise it
 * splits the span from that date to the start of the next month into chunks and runs
 * ThreadGetIntegratedAreaDataDay on its own thread for each chunk. After waiting for every chunk's
 * handle, it writes the rows in m_listIntegratedAreaDay in one transaction, merging them into rows
 * already stored near the last save date. The BackgroundWorker is polled for cancellation between
 * stages, and a successful run ends by storing the newest date as the flag.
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
    public partial class ColligateData
    {
        /// <summary>
        /// 区域综合同步
        /// </summary>
        /// <param name="dtMonth"></param>
        /// <param name="worker"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SyncIntegratedAreaData(DateTime dtMonth, BackgroundWorker worker)
        {
            // dtSyncReportDate is the moving start of the next chunk. dtLastSaveDate stays
            // MinValue when no flag exists, and that later makes every computed row a plain insert
            // with no lookup.
            DateTime dtSyncReportDate = dtMonth;
            DateTime dtLastSaveDate = DateTime.MinValue;
            // The flag holds the date recorded by the last successful run of this report for the
            // month. A null or MinValue flag means syncing starts from dtMonth itself.
            object dtLastSyncMonth = FlagData.GetFlag(dtMonth, ReportType.IntegratedArea, TimeType.Date);
            if (dtLastSyncMonth != null && (DateTime)dtLastSyncMonth != DateTime.MinValue)
            {
                dtSyncReportDate = (DateTime)dtLastSyncMonth;
                dtLastSaveDate = (DateTime)dtLastSyncMonth;
            }

            //生成月的第一天
            DateTime dtFirstMonth = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            // dtNextMonth is the exclusive end of the chunk loop and the cap for the last chunk.
            // For example, any March date gives March 1 here and April 1 as the next month.
            DateTime dtNextMonth = dtFirstMonth.AddMonths(1);
            //最大查询数据时间
            DateTime dtMaxQueryDate = DateTime.MinValue;
            // MAX always yields one row, and its value is NULL when the table is empty. The reader
            // check below then leaves dtMaxQueryDate at MinValue.
            string sql = "SELECT MAX(datadate) AS dtLastDate FROM IntegratedAreaSummaryData";
            System.Data.SQLite.SQLiteParameter[] parameters = new System.Data.SQLite.SQLiteParameter[]{
				new System.Data.SQLite.SQLiteParameter("@therightDate", DbType.Date),
				new System.Data.SQLite.SQLiteParameter("@findDate", DbType.Date)
				};
            parameters[0].Value = dtFirstMonth;
            parameters[1].Value = dtNextMonth;

            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(
                PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    connection.Open();
                    // Checked right after the open, so a cancelled worker returns false without
                    // running the query.
                    if (worker.CancellationPending)
                    {
                        connection.Close();
                        return false;
                    }

                    using (SQLiteCommand comm = new SQLiteCommand(connection))
                    {
                        // Makes SQLite wait up to 30 seconds for a lock held by another connection
                        // instead of failing at once with a busy error.
                        comm.CommandText = "pragma busy_timeout = 30000";
                        comm.ExecuteNonQuery();
                        comm.CommandText = sql;
                        comm.CommandType = CommandType.Text;
                        foreach (SQLiteParameter param in parameters) comm.Parameters.Add(param);
                        using (SQLiteDataReader reader = comm.ExecuteReader())
                        {
                            // A NULL column reads as DBNull, whose ToString is empty, so the
                            // length test is what catches the empty-table case.
                            if (reader.Read() && reader["dtLastDate"] != null && reader["dtLastDate"].ToString().Length > 0)
                            {
                                dtMaxQueryDate = DateTime.Parse(reader["dtLastDate"].ToString());
                            }
                            reader.Close();
                        }
                    }

                    // Nothing newer than the sync start exists, so the method returns true and
                    // leaves the flag unchanged. This also happens when the table is empty,
                    // because MinValue is never later than any start.
                    if (dtMaxQueryDate <= dtSyncReportDate)
                    {
                        connection.Close();
                        return true;
                    }

                    if (worker.CancellationPending)
                    {
                        connection.Close();
                        return false;
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening, configuring or reading the database is logged and
                // reported as false before any chunk thread starts.
                MyDeBug.debug("同步统计数据失败，失败原因：" + ex.ToString());
                return false;
            }

            //同步统计数据
            int syncDays = 10;
            // The list is replaced before the threads start, so rows from an earlier call never
            // reach the save loop, which reads this list.
            m_listIntegratedAreaDay = new List<IntegratedAreaDay>();
            List<EventWaitHandle> listWaitHandle = new List<EventWaitHandle>();
            while (dtSyncReportDate < dtNextMonth)
            {
                // Each chunk runs from its start to the end of the day ten days later, so it spans
                // eleven calendar days. Starting at March 1 00:00, a chunk ends March 11 23:59:59
                // and the next one starts March 12 00:00.
                DateTime dtDay = dtSyncReportDate.AddDays(syncDays);
                DateTime dtSyncThreadLastDay = new DateTime(dtDay.Year, dtDay.Month, dtDay.Day, 0, 0, 0).AddDays(1).AddSeconds(-1);
                // The last chunk is capped at the first instant of the next month. A chunk from
                // March 23 would reach April 2 23:59:59 and is cut to April 1 00:00; the next
                // start becomes April 1 00:00:01 and the loop ends.
                if (dtSyncThreadLastDay > dtNextMonth)
                {
                    dtSyncThreadLastDay = dtNextMonth;
                }

                // Each thread receives its own ManualResetEvent, created unsignalled, through the
                // tuple. WaitAll below blocks until every one of them has been set.
                EventWaitHandle waitHandle = new ManualResetEvent(false);
                listWaitHandle.Add(waitHandle);
                Thread processIntegratedAreaTrendData = new Thread(new ParameterizedThreadStart(ThreadGetIntegratedAreaDataDay));
                processIntegratedAreaTrendData.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtSyncReportDate, dtSyncThreadLastDay, worker, waitHandle));
                // Adding one second moves 23:59:59 to the next midnight, so consecutive chunks
                // neither overlap nor leave a gap.
                dtSyncReportDate = dtSyncThreadLastDay.AddSeconds(1);
            }

            WaitHandle[] waiters = listWaitHandle.ToArray();
            // Blocks until all chunk threads have signalled, so the save stage begins only after
            // every chunk is done.
            WaitHandle.WaitAll(waiters);
            // Cancellation during computation discards the computed rows: nothing is written and
            // the flag is unchanged.
            if (worker.CancellationPending)
            {
                return false;
            }

            //保存综合地区数据
            try
            {
                try
                {
                    // Tells the runtime host that an abort or unhandled exception here could
                    // affect other work. The matching EndCriticalRegion sits in the outer finally,
                    // so it runs on every return and exception path.
                    System.Threading.Thread.BeginCriticalRegion();
                    string historyFile = PublicClass.historyfile;
                    StringBuilder sqlSelect = new StringBuilder();
                    StringBuilder sqlInsert = new StringBuilder();
                    StringBuilder sqlUpdate = new StringBuilder();
                    sqlSelect.Append("SELECT status, money, audiences, credits, clickrate, linkrate, turneffect FROM IntegratedAreaSummaryData "
                        + " WHERE datadate = @datadate AND datafrom = @datafrom");
                    sqlInsert.Append("INSERT INTO IntegratedAreaSummaryData (datadate, datafrom, status, money, audiences, "
                        + "credits, clickrate, linkrate, turneffect) "
                        + " VALUES (@datadate, @datafrom, @status, @money, "
                        + " @audiences, @credits, @clickrate, @linkrate, @turneffect)");
                    sqlUpdate.Append("UPDATE IntegratedAreaSummaryData SET status = @status, money = @money, audiences = @audiences,"
                        + " credits = @credits, clickrate = @clickrate, linkrate = @linkrate, turneffect = @turneffect "
                        + " WHERE datadate = @datadate AND datafrom = @datafrom");

                    using (SQLiteConnection connection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(historyFile)))
                    {
                        connection.Open();
                        using (SQLiteCommand comm = new SQLiteCommand(connection))
                        {
                            comm.CommandText = "pragma busy_timeout = 30000";
                            comm.ExecuteNonQuery();
                        }

                        // All inserts and updates share one transaction. A cancellation or a save
                        // that touches no row therefore rolls back everything written in this run.
                        SQLiteTransaction transaction = connection.BeginTransaction();
                        foreach (IntegratedAreaDay day in m_listIntegratedAreaDay)
                        {
                            bool isNew = true;
                            if (worker.CancellationPending)
                            {
                                transaction.Rollback();
                                connection.Close();
                                return false;
                            }

                            // Only days up to one day after the last saved date can already have a
                            // stored row, so only those are looked up and merged. A MinValue save
                            // date or a later day goes straight to INSERT. With a last save of
                            // March 10 08:00, a March 11 row is looked up, but a March 12 row is
                            // inserted.
                            if (!(dtLastSaveDate <= DateTime.MinValue || dtLastSaveDate.AddDays(1) < day.datadate))
                            {
                                System.Data.SQLite.SQLiteParameter[] parametersSelect = new System.Data.SQLite.SQLiteParameter[]{
                                    new System.Data.SQLite.SQLiteParameter("@datadate", DbType.Date),
                                    new System.Data.SQLite.SQLiteParameter("@datafrom", DbType.String)
                                };
                                parametersSelect[0].Value = day.datadate;
                                parametersSelect[1].Value = day.datafrom;

                                using (SQLiteCommand comm_select = new SQLiteCommand(connection))
                                {
                                    comm_select.Transaction = transaction;
                                    comm_select.CommandText = sqlSelect.ToString();
                                    comm_select.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter param in parametersSelect) comm_select.Parameters.Add(param);
                                    using (SQLiteDataReader reader = comm_select.ExecuteReader())
                                    {
                                        if (reader.Read())
                                        {
                                            isNew = false;
                                            int status = 0;
                                            int money = 0;
                                            int audiences = 0;
                                            int credits = 0;
                                            int clickrate = 0;
                                            int linkrate = 0;
                                            // A stored value that is NULL or not an integer string
                                            // leaves TryParse's output at 0, so it adds nothing to
                                            // the day's total.
                                            int.TryParse(reader["status"].ToString(), out status);
                                            int.TryParse(reader["money"].ToString(), out money);
                                            int.TryParse(reader["audiences"].ToString(), out audiences);
                                            int.TryParse(reader["credits"].ToString(), out credits);
                                            int.TryParse(reader["clickrate"].ToString(), out clickrate);
                                            int.TryParse(reader["linkrate"].ToString(), out linkrate);
                                            string turnEffect = reader["turneffect"].ToString();
                                            // The stored turneffect string is parsed into
                                            // key/count pairs and summed into the day's dictionary
                                            // key by key. Keys found only in the stored row are
                                            // added with their stored counts.
                                            Dictionary<int, int> dicTurnEffect = GetTurnEffecatValue(turnEffect);
                                            if (dicTurnEffect.Count > 0)
                                            {
                                                foreach (KeyValuePair<int, int> de in dicTurnEffect)
                                                {
                                                    if (day.turneffect.ContainsKey(de.Key))
                                                    {
                                                        day.turneffect[de.Key] += de.Value;
                                                    }
                                                    else
                                                    {
                                                        day.turneffect.Add(de.Key, de.Value);
                                                    }
                                                }
                                            }
                                            // The stored counters are added to the freshly
                                            // computed ones, so the UPDATE below writes the sum of
                                            // both.
                                            day.status += status;
                                            day.money += money;
                                            day.audiences += audiences;
                                            day.credits += credits;
                                            day.clickrate += clickrate;
                                            day.linkrate += linkrate;
                                        }
                                        reader.Close();
                                    }
                                }
                            }

                            System.Data.SQLite.SQLiteParameter[] parameters1 = new System.Data.SQLite.SQLiteParameter[]{
                                new System.Data.SQLite.SQLiteParameter("@datadate", DbType.Date),
                                new System.Data.SQLite.SQLiteParameter("@datafrom", DbType.String),
                                new System.Data.SQLite.SQLiteParameter("@status", DbType.Int32),
                                new System.Data.SQLite.SQLiteParameter("@money", DbType.Int32),
                                new System.Data.SQLite.SQLiteParameter("@audiences", DbType.Int32),
                                new System.Data.SQLite.SQLiteParameter("@credits", DbType.Int32),
                                new System.Data.SQLite.SQLiteParameter("@clickrate", DbType.Int32),
                                new System.Data.SQLite.SQLiteParameter("@linkrate", DbType.Int32),
                                new System.Data.SQLite.SQLiteParameter("@turneffect", DbType.String)
                            };
                            parameters1[0].Value = day.datadate;
                            parameters1[1].Value = day.datafrom;
                            parameters1[2].Value = day.status;
                            parameters1[3].Value = day.money;
                            parameters1[4].Value = day.audiences;
                            parameters1[5].Value = day.credits;
                            parameters1[6].Value = day.clickrate;
                            parameters1[7].Value = day.linkrate;
                            // GetTurnEffectResult turns the merged dictionary back into the string
                            // stored in the turneffect column.
                            parameters1[8].Value = GetTurnEffectResult(day.turneffect);

                            using (SQLiteCommand comm_save = new SQLiteCommand(connection))
                            {
                                comm_save.Transaction = transaction;
                                // isNew is false only when the lookup found a row, and that row is
                                // then updated by its datadate and datafrom. Otherwise a new row
                                // is inserted.
                                comm_save.CommandText = isNew ? sqlInsert.ToString() : sqlUpdate.ToString();
                                comm_save.CommandType = CommandType.Text;
                                foreach (SQLiteParameter param in parameters1) comm_save.Parameters.Add(param);
                                int count = comm_save.ExecuteNonQuery();
                                comm_save.Parameters.Clear();
                                // A save that touches no row aborts the whole run: the transaction
                                // is rolled back and false is returned without updating the flag.
                                if (count == 0)
                                {
                                    transaction.Rollback();
                                    connection.Close();
                                    return false;
                                }
                            }
                        }

                        transaction.Commit();
                        connection.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Errors while saving are logged and reported as false. The flag stays
                    // unchanged, so the next call starts again from the same date.
                    MyDeBug.debug("保存综合地区数据失败，失败原因：" + ex.ToString());
                    return false;
                }
            }
            finally
            {
                System.Threading.Thread.EndCriticalRegion();
            }

            // The flag is set to the newest datadate read before the threads ran, not to the end
            // of the month. The next call uses this date as its chunk start and as the edge of its
            // merge window.
            FlagData.UpdateFlags(dtMonth, "IntegratedArea", dtMaxQueryDate);
            return true;
        }
    }
}
