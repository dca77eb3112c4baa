/*
 * Brings one month of per-day source and visitor statistics from the history database into the
 * cache database. SyncSourceVisitorsData first reads the latest record time of the month from the
 * history file and returns early when it equals the stored day flag. Otherwise it splits the range
 * from that point to the end of the month into blocks, runs ThreadGetSourceDataDay on its own
 * thread for each block, and waits on one event per block. The shared m_listSourceVisitorsDay list
 * is then written to the cache in one transaction under the PublicClass flag lock, merging with
 * existing rows for the same day. Finally the month's latest record time is saved as a flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ComponentModel;
using System.Threading;
using CymeRia.Code.ReportModel;
using System.Data.SQLite;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        /// <summary>
        /// 同步来源和访问数据
        /// </summary>
        /// <param name="dtMonth">月份</param>
        /// <returns></returns>
        public bool SyncSourceVisitorsData(DateTime dtMonth, BackgroundWorker worker)
        {
            // 按天查询
            DateTime dtStart = dtMonth;
            // Stays MinValue when no day flag exists, which turns off the merge test below so
            // every collected entry is inserted.
            DateTime dtDayLast = DateTime.MinValue;

            // 数据库中按天数据的最近日期
            object date = FlagData.GetFlag(dtMonth, ReportType.FluxSource, TimeType.Date);
            // A null or MinValue flag leaves the sync starting at dtMonth itself; otherwise it
            // resumes from the stored day, which is also kept in dtDayLast for the merge test.
            if (date != null && (DateTime)date != DateTime.MinValue)
            {
                dtStart = (DateTime)date;
                dtDayLast = (DateTime)date;
            }

            // 按月
            DateTime dtStartMonth = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            // Half-open month range, for example 1 March 00:00 up to 1 April 00:00; it bounds both
            // the history query and the thread blocks.
            DateTime dtEndMonth = dtStartMonth.AddMonths(1);

            // 月份中记录的最近时间
            DateTime dtLastimeMonth = DateTime.MinValue;

            SQLiteParameter[] queryParameter = new SQLiteParameter[]
            {
                new SQLiteParameter("@RecordTime1", DbType.Date),
                new SQLiteParameter("@RecordTime2", DbType.Date)
            };
            queryParameter[0].Value = dtStartMonth;
            queryParameter[1].Value = dtEndMonth;

            try
            {
                // The history file is opened with its password; this connection only finds the
                // month's latest record time and is closed before any thread starts.
                using (SQLiteConnection connHis = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    // Cancellation is polled after opening and again after the query; either stop
                    // returns false before any block thread is started.
                    connHis.Open();

                    // 超时后退出处理
                    if (worker.CancellationPending)
                    {
                        connHis.Close();
                        return false;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(connHis))
                    {
                        cmd.CommandText = SQLManager.InitHistorySql;
                        cmd.ExecuteNonQuery();
                        cmd.CommandText = SQLManager.SelectSourceVisitorsLastTimeSql;
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter p in queryParameter)
                            cmd.Parameters.Add(p);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // A null column reads as an empty string and leaves dtLastimeMonth
                                // at MinValue; a non-empty value that DateTime.Parse cannot read
                                // throws into the catch and returns false.
                                if (reader[SQLManager.fluxRecordTime] != null
                                    && reader[SQLManager.fluxRecordTime].ToString().Length > 0)
                                {
                                    dtLastimeMonth = DateTime.Parse(reader[SQLManager.fluxRecordTime].ToString());
                                }
                            }

                            reader.Close();
                        }
                    }

                    // 没有新的数据
                    if (dtLastimeMonth == dtStart)
                    {
                        // Exact equality is required; any other value, including MinValue when the
                        // month has no rows, goes on to resync from dtStart.
                        connHis.Close();
                        return true;
                    }

                    // 超时后退出处理
                    if (worker.CancellationPending)
                    {
                        connHis.Close();
                        return false;
                    }

                    connHis.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Failures while reading the history file are logged and end the sync before any
                // block is collected.
                MyDeBug.debug("同步来源和访问数据：" + ex.ToString());
                return false;
            }

            // 每个线程获取的分块天数
            int intBlockDay = 10;
            // Cleared before the threads start; the merge loop reads it only after WaitAll, once
            // every block has signalled.
            m_listSourceVisitorsDay = new List<SourceVisitorsDay>();
            List<EventWaitHandle> list_resetEvents = new List<EventWaitHandle>();

            while (dtStart < dtEndMonth)
            {
                DateTime dtBlockDay = dtStart.AddDays(intBlockDay);
                // Truncating to midnight, adding a day and subtracting a second gives 23:59:59 on
                // the tenth day after dtStart; 1 March 00:00 gives 11 March 23:59:59, so one block
                // spans eleven calendar days.
                DateTime dtEndDayThread = new DateTime(dtBlockDay.Year, dtBlockDay.Month, dtBlockDay.Day, 0, 0, 0);
                dtEndDayThread = dtEndDayThread.AddDays(1);
                dtEndDayThread = dtEndDayThread.AddSeconds(-1);
                // The last block is cut at the month's end so no thread reads into the next month.
                if (dtEndDayThread > dtEndMonth)
                {
                    dtEndDayThread = dtEndMonth;
                }

                // Each thread receives its own event in the tuple and has to set it, because
                // WaitAll below blocks until every event is signalled.
                ManualResetEvent manualResetEvent = new ManualResetEvent(false);
                list_resetEvents.Add(manualResetEvent);
                // 启动线程获取来源数据
                new Thread(ThreadGetSourceDataDay).Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtStart, dtEndDayThread, worker, manualResetEvent));

                // The next block starts at the following midnight: 12 March 00:00, then 23 March
                // 00:00, whose block is capped at 1 April 00:00; dtStart then becomes 1 April
                // 00:00:01 and the loop ends, so March starts three threads.
                dtStart = dtEndDayThread.AddSeconds(1);
            }

            // 等待所有线程完成
            WaitHandle.WaitAll(list_resetEvents.ToArray());

            // Checked once after all blocks finish, so a cancel during collection discards the
            // gathered entries without touching the cache.
            if (worker.CancellationPending)
            {
                return false;
            }

            // 同步数据
            PublicClass.LockFlagEnter();
            // The finally releases the flag lock on every exit from inside, including the early
            // returns on cancel and on failed writes.
            try
            {
                try
                {
                    // 使用事物处理批量插入或更新
                    using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile())))
                    {
                        conn.Open();

                        using (SQLiteCommand sqlDeleteCommand = new SQLiteCommand(conn))
                        {
                            // The delete runs before the transaction begins, so a later rollback
                            // does not restore the rows it removed.
                            sqlDeleteCommand.CommandText = SQLManager.DeleteSourceVisitorsDayAppSql;
                            sqlDeleteCommand.ExecuteNonQuery();
                        }

                        // All inserts and updates share this one transaction; each return false
                        // inside the loop rolls it back first.
                        SQLiteTransaction transaction = conn.BeginTransaction();
                        foreach (SourceVisitorsDay info in m_listSourceVisitorsDay)
                        {
                            bool bInsert = true;
                            if (worker.CancellationPending)
                            {
                                transaction.Rollback();
                                conn.Close();
                                return false;
                            }

                            // 已有按天数据时合并
                            if (!(dtDayLast == DateTime.MinValue || dtDayLast.AddDays(1) < info.RecordTime))
                            {
                                // Merging happens only when a day flag exists and the entry is no
                                // later than one day after it; with dtDayLast at 10 March 00:00,
                                // entries up to 11 March 00:00 look up an existing row, while 12
                                // March is inserted directly.
                                SQLiteParameter[] keyParameter = new SQLiteParameter[]
                                {
                                    new SQLiteParameter("@RecordTime1", DbType.Date),
                                    new SQLiteParameter("@AppName", DbType.String)
                                };
                                keyParameter[0].Value = info.RecordTime;
                                keyParameter[1].Value = info.AppName;

                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = transaction;
                                    cmd.CommandText = SQLManager.SelectSourceVisitorsDayAppSql;
                                    cmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter p in keyParameter)
                                        cmd.Parameters.Add(p);

                                    using (SQLiteDataReader reader = cmd.ExecuteReader())
                                    {
                                        // A found row switches the write to an update; its counts
                                        // and pipe-separated groups are folded into info so the
                                        // update stores combined values.
                                        if (reader.Read())
                                        {
                                            bInsert = false;
                                            int nVisitorsCount = 0;
                                            int nIPCount = 0;
                                            int nBrowseCount = 0;
                                            int nBounceCount = 0;
                                            // TryParse leaves 0 when a stored count is empty or
                                            // not a number, so such a column adds nothing to the
                                            // total.
                                            int.TryParse(reader[SQLManager.fluxVisitorsCount].ToString(), out nVisitorsCount);
                                            int.TryParse(reader[SQLManager.fluxIPCount].ToString(), out nIPCount);
                                            int.TryParse(reader[SQLManager.fluxBrowseCount].ToString(), out nBrowseCount);
                                            int.TryParse(reader[SQLManager.fluxBounceCount].ToString(), out nBounceCount);
                                            string strCidGroup = reader[SQLManager.fluxCidGroup].ToString();
                                            string strIPGroup = reader[SQLManager.fluxIPGroup].ToString();

                                            // Stored groups are appended after the newly collected
                                            // ones; duplicates are removed later by Distinct.
                                            if (strCidGroup != null && strCidGroup.Trim().Length > 0)
                                                info.listCid.AddRange(strCidGroup.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                            if (strIPGroup != null && strIPGroup.Trim().Length > 0)
                                                info.listIP.AddRange(strIPGroup.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));

                                            // Counts are added as stored, not recomputed from the
                                            // merged groups, so they can exceed the number of
                                            // distinct ids.
                                            info.nVisitorsCount = info.nVisitorsCount + nVisitorsCount;
                                            info.nBrowseCount = info.nBrowseCount + nBrowseCount;
                                            info.nBounceCount = info.nBounceCount + nBounceCount;
                                            info.nIPCount = info.nIPCount + nIPCount;
                                        }

                                        reader.Close();
                                    }
                                }
                            }

                            SQLiteParameter[] parameter = new SQLiteParameter[]
                            {
                                new SQLiteParameter("@RecordTime1", DbType.Date),
                                new SQLiteParameter("@AppName", DbType.String),

                                new SQLiteParameter("@VisitorsCount", DbType.Int32),
                                new SQLiteParameter("@IPCount", DbType.Int32),
                                new SQLiteParameter("@CidGroup", DbType.String),
                                new SQLiteParameter("@IPGroup", DbType.String),
                                new SQLiteParameter("@BrowseCount", DbType.Int32),
                                new SQLiteParameter("@BounceCount", DbType.Int32),
                            };
                            parameter[0].Value = info.RecordTime;
                            parameter[1].Value = info.AppName;
                            parameter[2].Value = info.nVisitorsCount;
                            parameter[3].Value = info.nIPCount;
                            // Distinct keeps first occurrences, so new ids come first: new [b, c]
                            // merged with stored a|b is written as b|c|a.
                            parameter[4].Value = string.Join("|", info.listCid.Distinct().ToArray());
                            parameter[5].Value = string.Join("|", info.listIP.Distinct().ToArray());
                            parameter[6].Value = info.nBrowseCount;
                            parameter[7].Value = info.nBounceCount;

                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                cmd.Transaction = transaction;
                                // 按天插入或更新
                                cmd.CommandText = bInsert ? SQLManager.InsertSourceVisitorsDayAppSql : SQLManager.UpdateSourceVisitorsDayAppSql;
                                cmd.CommandType = CommandType.Text;
                                foreach (SQLiteParameter p in parameter)
                                    cmd.Parameters.Add(p);

                                // Zero affected rows, for example an update whose key matches
                                // nothing, rolls back every write of this run and returns false.
                                int nCount = cmd.ExecuteNonQuery();
                                cmd.Parameters.Clear();
                                if (nCount == 0)
                                {
                                    transaction.Rollback();
                                    conn.Close();
                                    return false;
                                }
                            }
                        }
                        transaction.Commit();
                        conn.Close();
                    }
                }
                catch (System.Exception ex)
                {
                    // An exception here is logged and returns false, so the commit and the flag
                    // update are both skipped.
                    MyDeBug.debug("同步来源和访问数据：" + ex.ToString());
                    return false;
                }
            }
            finally
            {
                PublicClass.LockFlagExit();
            }

            // 统计天的最近更新时间
            FlagData.UpdateFlags(dtMonth, EnumConfigure.Config_FluxSourceVisitorsLastSync_Day, dtLastimeMonth);

            // Apart from the no-new-data return, this is the only path that returns true; it comes
            // after the commit and after the month's latest history record time has been saved as
            // the sync flag.
            return true;
        }
    }
}
