/*
 * Brings the per-month operator first-use totals in the report cache up to date for one month. It
 * reads the last processed day from the flag store, asks the history database for the latest
 * insert day in the month, and stops early when that day equals the start already reached.
 * Otherwise it splits the remaining span into day ranges and runs ThreadGetOperatorFirstDataDay on
 * its own thread for each, passing the worker and a wait handle. After all threads finish it reads
 * m_listOperatorFirstDay and merges those rows into the cache in one transaction under the flag
 * lock. Finally it writes the new last day back as a flag.
 */
using CymeRia.Code.ReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;


namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        /// <summary>
        /// 取得分析首次对象数据集
        /// </summary>
        /// <param name="dtMonth"></param>
        /// <param name="worker"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SyncOperatorFirstData(DateTime dtMonth, BackgroundWorker worker)
        {
            DateTime dtStart = dtMonth;
            DateTime dtLastReport = DateTime.MinValue;

            // A flag that is non-null and not MinValue becomes both the scan start and
            // dtLastReport. If dtLastReport stays at MinValue, every collected row is later
            // inserted without looking for an existing one.
            object objLastReport = FlagData.GetFlag(dtMonth, ReportType.OperatorFirstNew, TimeType.Date);
            if (objLastReport != null && (DateTime)objLastReport != DateTime.MinValue)
            {
                dtStart = (DateTime)objLastReport;
                dtLastReport = (DateTime)objLastReport;
            }

            // The month bounds are half-open: for any day in March, the start is 1 March 00:00 and
            // the end is 1 April 00:00. The end also clamps the day ranges below.
            DateTime dtMonthMonStart = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime dtMonthMonEnd = dtMonthMonStart.AddMonths(1);
            DateTime dtLastDay = DateTime.MinValue;

            string sql = Properties.Resources.SqlGetOperatorFirstLastDay;
            // The parameter named by the logTime resource carries the month start, and the one
            // named by queryTime carries the month end.
            SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter(Properties.Resources.logTime, DbType.Date), new SQLiteParameter(Properties.Resources.queryTime, DbType.Date) };
            parameters[0].Value = dtMonthMonStart;
            parameters[1].Value = dtMonthMonEnd;

            #region 计算第一个，和最后一个数据
            try
            {
                using (SQLiteConnection conHistory = new SQLiteConnection(string.Format(Properties.Resources.system_temp_file_pwd2conn, PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conHistory.Open();

                    // Cancellation is checked right after opening, so a cancelled worker does no
                    // query work; false tells the caller the sync did not complete.
                    if (worker.CancellationPending == true)
                    {
                        conHistory.Close();
                        return false;
                    }

                    using (SQLiteCommand command = new SQLiteCommand(conHistory))
                    {
                        //清理残留数据
                        command.CommandText = Properties.Resources.SqlDelTemp;
                        command.ExecuteNonQuery();

                        command.CommandText = sql;
                        command.CommandType = CommandType.Text;

                        foreach (SQLiteParameter p in parameters)
                        {
                            command.Parameters.Add(p);
                        }

                        using (SQLiteDataReader reader = (SQLiteDataReader)command.ExecuteReader())
                        {
                            // Only the first row is read. A missing row, or a null or empty
                            // insertDay, leaves dtLastDay at MinValue.
                            bool b = reader.Read();
                            if (b && reader[Properties.Resources.insertDay] != null && reader[Properties.Resources.insertDay].ToString().Length > 0)
                            {
                                dtLastDay = DateTime.Parse(reader[Properties.Resources.insertDay].ToString());
                            }
                            reader.Close();
                        }
                    }
                    // When the latest insert day equals the start, there is nothing new, so the
                    // method returns true without starting threads or touching the flags.
                    if (dtLastDay == dtStart)
                    {
                        conHistory.Close();
                        return true;
                    }
                    if (worker.CancellationPending == true)
                    {
                        conHistory.Close();
                        return false;
                    }
                    conHistory.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure opening or querying the history file is written to debug output and
                // reported as false.
                Debug.WriteLine("从虚拟表获取单位流量的预设数据时失败，缺失：" + ex.ToString());
                return false;
            }
            #endregion

            // Each range runs from its start through 23:59:59 on the date ten days later, so a
            // range spans eleven calendar dates.
            int intSingleTaskDays = 10;
            // The shared result list is replaced before any thread starts, so rows from an earlier
            // call are not merged again.
            m_listOperatorFirstDay = new List<OperatorFirstDay>();
            List<EventWaitHandle> list = new List<EventWaitHandle>();

            #region 计算每天
            DateTime dtTemp = dtStart;
            // Example: from 1 March 00:00 the loop yields 1 to 11 March 23:59:59, then 12 to 22
            // March 23:59:59, then 23 March to 1 April 00:00 after clamping. The next start, 1
            // April 00:00:01, ends the loop.
            while (dtTemp < dtMonthMonEnd)
            {
                DateTime dtNext = dtTemp.AddDays(intSingleTaskDays);
                // Truncating to midnight, adding a day and taking away one second gives 23:59:59
                // on the date of dtNext.
                DateTime dtDayEnd = new DateTime(dtNext.Year, dtNext.Month, dtNext.Day, 0, 0, 0);
                dtDayEnd = dtDayEnd.AddDays(1);
                dtDayEnd = dtDayEnd.AddSeconds(-1);
                if (dtDayEnd > dtMonthMonEnd)
                {
                    dtDayEnd = dtMonthMonEnd;
                }

                // Each range gets its own unsignaled ManualResetEvent, handed to the thread in the
                // tuple together with the range bounds and the worker.
                ManualResetEvent waitEvent = new ManualResetEvent(false);
                list.Add(waitEvent);
                new Thread(new ParameterizedThreadStart(ThreadGetOperatorFirstDataDay)).Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtTemp, dtDayEnd, worker, waitEvent));

                // The next range starts one second after this end, so adjacent ranges do not
                // overlap.
                dtTemp = dtDayEnd.AddSeconds(1);
            }

            WaitHandle[] waits = list.ToArray();
            // This blocks until every handle is set, so m_listOperatorFirstDay is read only after
            // this returns. WaitAll accepts at most 64 handles, and a month in eleven-day ranges
            // produces far fewer.
            WaitHandle.WaitAll(waits);
            #endregion

            // A cancel requested while the threads ran stops the method before any cache write.
            if (worker.CancellationPending == true)
            {
                return false;
            }

            #region 计算新用户
            try
            {
                // The flag lock is released in the finally block, so every return inside this try,
                // including the rollbacks, releases it.
                PublicClass.LockFlagEnter();

                // Rows are written to the cache file, not to the history file read above.
                string reportFile = PublicClass.GetCacheFile();
                StringBuilder m1 = new StringBuilder(), m2 = new StringBuilder(), update2 = new StringBuilder();
                m1.Append(Properties.Resources.SqlGetOperatorFirstListVM1);
                m2.Append(Properties.Resources.SqlAddOperatorFirstDay);
                update2.Append(Properties.Resources.SqlSetOperatorFirstMonthD);

                using (SQLiteConnection conReport = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(reportFile)))
                {
                    conReport.Open();

                    using (SQLiteCommand command = new SQLiteCommand(conReport))
                    {
                        command.CommandText = Properties.Resources.SqlSetSyncLock;
                        command.ExecuteNonQuery();
                    }

                    // All inserts and updates share one transaction, so a cancel or a failed write
                    // rolls back every row of this run.
                    SQLiteTransaction tran = conReport.BeginTransaction();

                    foreach (OperatorFirstDay w in m_listOperatorFirstDay)
                    {
                        bool isNew = true;

                        if (worker.CancellationPending == true)
                        {
                            tran.Rollback();
                            conReport.Close();
                            return false;
                        }

                        // An existing row is looked up only when a previous report exists and the
                        // row's month is no later than one day after it. For example, with
                        // dtLastReport on 10 March, a row dated 11 March is looked up, while one
                        // dated 12 March goes straight to insert.
                        if (!(dtLastReport == DateTime.MinValue || dtLastReport.AddDays(1) < w.m_dtInsertMonth))
                        {
                            SQLiteParameter[] ss5 = new SQLiteParameter[] { new SQLiteParameter(Properties.Resources.insertMonth, DbType.Date), new SQLiteParameter(Properties.Resources.operatorType, DbType.String) };
                            ss5[0].Value = w.m_dtInsertMonth;
                            ss5[1].Value = w.m_typeOperator;
                            using (SQLiteCommand command = new SQLiteCommand(conReport))
                            {
                                command.Transaction = tran;
                                command.CommandText = m1.ToString();
                                command.CommandType = CommandType.Text;

                                foreach (SQLiteParameter p in ss5)
                                {
                                    command.Parameters.Add(p);
                                }

                                using (SQLiteDataReader reader = (SQLiteDataReader)command.ExecuteReader())
                                {
                                    bool reader_b = reader.Read();

                                    if (reader_b)
                                    {
                                        isNew = false;

                                        int tempCount = 0;
                                        // Stored counts are added onto the freshly collected ones,
                                        // so the update writes the summed totals. A value that
                                        // does not parse adds 0, because TryParse sets tempCount
                                        // to 0 on failure.
                                        int.TryParse(reader[Properties.Resources.IMOperatoNum].ToString(), out tempCount);
                                        w.m_intIMOperatoNum += tempCount;

                                        int.TryParse(reader[Properties.Resources.IMOperatoNumA].ToString(), out tempCount);
                                        w.m_intIMOperatoNumA += tempCount;

                                        int.TryParse(reader[Properties.Resources.IMOperatoNumB].ToString(), out tempCount);
                                        w.m_intIMOperatoNumB += tempCount;

                                        int.TryParse(reader[Properties.Resources.IMOperatoNumC].ToString(), out tempCount);
                                        w.m_intIMOperatoNumC += tempCount;

                                        int.TryParse(reader[Properties.Resources.OMOperatoNum].ToString(), out tempCount);
                                        w.m_intOMOperatoNum += tempCount;

                                        int.TryParse(reader[Properties.Resources.OMOperatoNumA].ToString(), out tempCount);
                                        w.m_intOMOperatoNumA += tempCount;

                                        int.TryParse(reader[Properties.Resources.OMOperatoNumB].ToString(), out tempCount);
                                        w.m_intOMOperatoNumB += tempCount;

                                        int.TryParse(reader[Properties.Resources.OMOperatoNumC].ToString(), out tempCount);
                                        w.m_intOMOperatoNumC += tempCount;
                                    }
                                    reader.Close();
                                }
                            }
                        }

                        // The ten parameters are filled from the entry in a fixed order: month,
                        // operator type, the four IM counts, then the four OM counts.
                        SQLiteParameter[] ss = new SQLiteParameter[]{
                            new SQLiteParameter(Properties.Resources.insertMonth,DbType.Date),
                            new SQLiteParameter(Properties.Resources.operatorType,DbType.String),
                            new SQLiteParameter(Properties.Resources.IM_intOperatoNum,DbType.Int32),
                            new SQLiteParameter(Properties.Resources.IM_intOperatoNumA,DbType.Int32),
                            new SQLiteParameter(Properties.Resources.IM_intOperatoNumB,DbType.Int32),
                            new SQLiteParameter(Properties.Resources.IM_intOperatoNumC,DbType.Int32),
                            new SQLiteParameter(Properties.Resources.OM_intOperatoNum,DbType.Int32),
                            new SQLiteParameter(Properties.Resources.OM_intOperatoNumA,DbType.Int32),
                            new SQLiteParameter(Properties.Resources.OM_intOperatoNumB,DbType.Int32),
                            new SQLiteParameter(Properties.Resources.OM_intOperatoNumC,DbType.Int32)
                        };
                        ss[0].Value = w.m_dtInsertMonth;
                        ss[1].Value = w.m_typeOperator;
                        ss[2].Value = w.m_intIMOperatoNum;
                        ss[3].Value = w.m_intIMOperatoNumA;
                        ss[4].Value = w.m_intIMOperatoNumB;
                        ss[5].Value = w.m_intIMOperatoNumC;
                        ss[6].Value = w.m_intOMOperatoNum;
                        ss[7].Value = w.m_intOMOperatoNumA;
                        ss[8].Value = w.m_intOMOperatoNumB;
                        ss[9].Value = w.m_intOMOperatoNumC;

                        using (SQLiteCommand command = new SQLiteCommand(conReport))
                        {
                            command.Transaction = tran;
                            // The insert text is used when no stored row was found or none was
                            // looked for; otherwise the update text writes the summed counts.
                            command.CommandText = isNew ? m2.ToString() : update2.ToString();
                            command.CommandType = CommandType.Text;

                            foreach (SQLiteParameter p in ss)
                            {
                                command.Parameters.Add(p);
                            }

                            int count = command.ExecuteNonQuery();
                            command.Parameters.Clear();

                            // A write that changes no row aborts the whole run: the transaction is
                            // rolled back and false is returned.
                            if (0 == count)
                            {
                                tran.Rollback();
                                conReport.Close();
                                return false;
                            }
                        }
                    }

                    // The commit is reached only after every entry was written.
                    tran.Commit();
                    conReport.Close();
                }
            }
            catch (Exception ex)
            {
                // An exception here is logged and returns false without a commit; the finally
                // below still releases the flag lock.
                Debug.WriteLine(Properties.Resources.failedToGetTempData + ex.ToString());
                return false;
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            #endregion

            // The month's flag under the SUM key is set to the latest insert day from the history
            // query. This runs only after the transaction committed.
            FlagData.UpdateFlags(dtMonth, Properties.Resources.SUM, dtLastDay);

            return true;
        }

    }
}
