/*
 * Copies per-day, per-province operator network-entry counts for one report month into the history
 * SQLite database, resuming from a stored sync flag. A first query reads a latest timestamp for
 * the month, and if it equals the start point the method stops with success. Otherwise the span
 * from the start point to the next month is split into roughly ten-day windows, each handed to its
 * own ThreadGetOperatorInDataDay thread with a ManualResetEvent, and the caller blocks until every
 * event is set. The rows in m_listOperatorInDay are then written in one transaction between
 * PublicClass.LockFlagEnter and LockFlagExit, inserting new days and merging counts into rows near
 * the last synced point. After a commit the flag is moved to the latest timestamp, and the
 * BackgroundWorker's CancellationPending is polled between stages so a cancel returns false.
 */
using CymeRia.Code.ReportModel;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        /// <summary>
        /// 运营商入网数提取入中间库
        /// </summary>
        /// <param name="dtMonth">报表月份起始日期</param>
        /// <param name="worker">后台工作线程，用于暂停当前线程任务和取消当前线程</param>
        /// <returns>true=完成，false=未完成</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SyncOperatorInData(DateTime dtMonth, System.ComponentModel.BackgroundWorker worker)
        {
            bool blnresult = false;
            //起始日期
            DateTime dtMinDate = dtMonth;
            // Stays MinValue when no flag exists, and the write loop then inserts every row
            // directly without looking for an existing one.
            DateTime dtLastDate = DateTime.MinValue;
            // The stored flag is the point a previous run reached. When it is present and not
            // MinValue it becomes both the start of the fetch windows and the last-synced date
            // that decides insert versus merge below. The cast assumes the flag comes back as a
            // boxed DateTime.
            object objResult = FlagData.GetFlag(dtMonth, ReportType.OperatorInNew, TimeType.Date);
            if (objResult != null && (DateTime)objResult != DateTime.MinValue)
            {
                dtMinDate = (DateTime)objResult;
                dtLastDate = (DateTime)objResult;
            }
            // Only dtMonth's year and month are used, so any day or time in it is dropped. A value
            // on the 15th at noon gives day 1 at 00:00, and the next line gives day 1 of the
            // following month, the exclusive end used by the window loop.
            var mindate = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            var maxdate = mindate.AddMonths(1);
            //时间段内最大创建时间，用于后面时间增量更新
            DateTime dtTagMaxDate = DateTime.MinValue;
            //运营商入网数SQL
            string strOperatorSql = DbManage.GetSqlFromID("OperatorData", "dtMinDate", "string");
            // Both parameters are declared as dates and carry the month start and the next month's
            // start. The SQL text from GetSqlFromID must use the names held in DateName and
            // ProvinceName.
            SQLiteParameter[] sqlLikeHistoryParameters = new SQLiteParameter[]
            {
                new SQLiteParameter(DateName, System.Data.DbType.Date),
                new SQLiteParameter(ProvinceName, System.Data.DbType.Date)
            };
            sqlLikeHistoryParameters[0].Value = mindate;
            sqlLikeHistoryParameters[1].Value = maxdate;
            try
            {
                // This reading connection uses the password overload of the connection string,
                // while the write phase opens the same file with the single-argument overload.
                using (SQLiteConnection historyConnection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    historyConnection.Open();
                    // Cancellation is checked here and again after the query, closing the
                    // connection before returning false.
                    if (worker.CancellationPending == true)
                    {
                        historyConnection.Close();
                        return false;
                    }
                    using (SQLiteCommand sqlyCommand = new SQLiteCommand(historyConnection))
                    {
                        sqlyCommand.CommandText = "Pragma journal_mode=memory";
                        sqlyCommand.ExecuteNonQuery();
                        sqlyCommand.CommandText = strOperatorSql;
                        sqlyCommand.CommandType = System.Data.CommandType.Text;
                        foreach (var item in sqlLikeHistoryParameters)
                        {
                            sqlyCommand.Parameters.Add(item);
                        }
                        using (SQLiteDataReader sqlReader = (SQLiteDataReader)sqlyCommand.ExecuteReader())
                        {
                            // Only the first row is read. An empty result or a null or empty
                            // ModeName leaves dtTagMaxDate at MinValue, which normally differs
                            // from dtMinDate, so the fetch goes ahead.
                            if (sqlReader.Read())
                            {
                                if (sqlReader[ModeName] != null && sqlReader[ModeName].ToString().Length > 0)
                                {
                                    // Parsed from text with Convert.ToDateTime, so the column's
                                    // text must be in a format the current culture can read. A bad
                                    // value throws into the catch below.
                                    dtTagMaxDate = Convert.ToDateTime(sqlReader[ModeName].ToString());
                                }
                            }
                            sqlReader.Close();
                        }
                    }
                    // When the latest timestamp equals the start point, nothing new is expected
                    // since the last run, so the method reports success without fetching, writing
                    // or moving the flag.
                    if (dtTagMaxDate == dtMinDate)
                    {
                        historyConnection.Close();
                        return true;
                    }
                    if (worker.CancellationPending == true)
                    {
                        historyConnection.Close();
                        return false;
                    }
                    historyConnection.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and reported as not completed; the using block has
                // already disposed the connection.
                System.Windows.Forms.MessageBox.Show("历史记录查询异常：" + ex.ToString());
                return false;
            }
            // Window length in days for each fetch thread.
            var thdResult = 10;
            // Reset before any thread starts. The write loop reads it only after WaitAll, once
            // every window's event has been set.
            m_listOperatorInDay = new List<OperatorInDay>();
            var threads = new List<EventWaitHandle>();
            #region 各入网数查询
            // Splits dtMinDate up to maxdate into windows that end at 23:59:59 of the day ten days
            // after each window's start. From day 1 at 00:00: eStopDate is day 11, eStopDay is day
            // 12 at 00:00, eDate1 is day 11 at 23:59:59, and the next window starts at day 12
            // 00:00. A 31-day month gives windows 1–11, 12–22 and 23 to the next month's start.
            for (var eDate = dtMinDate; eDate < maxdate;)
            {
                DateTime eStopDate = eDate.AddDays(thdResult);
                // Drops the time of day, so a start at day 5 14:30 still ends on day 15 at
                // 23:59:59.
                DateTime eStopDay = new DateTime(eStopDate.Year, eStopDate.Month, eStopDate.Day, 0, 0, 0);
                eStopDay = eStopDay.AddDays(1);
                DateTime eDate1 = eStopDay.AddSeconds(-1);
                // The last window is capped at maxdate itself, not a second before it. The next
                // eDate is then one second past maxdate and ends the loop.
                if (eDate1 > maxdate)
                {
                    eDate1 = maxdate;
                }
                // Each thread gets its own unsignalled event inside the tuple. WaitAll below
                // blocks until every one is set, so ThreadGetOperatorInDataDay must set it on all
                // paths, cancellation and errors included.
                ManualResetEvent ev = new ManualResetEvent(false);
                threads.Add(ev);
                Thread thread = new Thread(ThreadGetOperatorInDataDay);
                thread.Start(new Tuple<DateTime, DateTime, System.ComponentModel.BackgroundWorker, EventWaitHandle>(eDate, eDate1, worker, ev));
                eDate = eDate1.AddSeconds(1);
            }
            WaitHandle[] events = threads.ToArray();
            WaitHandle.WaitAll(events);
            // All threads share the same worker, so a cancel during the fetch is caught here
            // before anything is written.
            if (worker.CancellationPending == true)
                return false;
            #endregion
            #region 各指标信息统计
            try
            {
                try
                {
                    // Taken inside the inner try so the outer finally releases it whether the
                    // writes commit, roll back, return early or throw.
                    PublicClass.LockFlagEnter();
                    string strHistoryFile = PublicClass.historyfile;
                    StringBuilder sbCountSql = new StringBuilder();
                    StringBuilder sbInsertSql = new StringBuilder();
                    StringBuilder sbUpdateSql = new StringBuilder();
                    // Three fixed statements from DbManage: a lookup that returns the stored
                    // counts for a date and province, an insert and an update.
                    sbCountSql.Append(DbManage.strOperatorInCountFromHistory);
                    sbInsertSql.Append(DbManage.strOperatorInInsertIntoHistory);
                    sbUpdateSql.Append(DbManage.strOperatorInUpdateFromHistory);
                    using (SQLiteConnection historyConnection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strHistoryFile)))
                    {
                        historyConnection.Open();
                        using (SQLiteCommand sqlyCommand = new SQLiteCommand(historyConnection))
                        {
                            sqlyCommand.CommandText = "Pragma journal_mode=memory";
                            sqlyCommand.ExecuteNonQuery();
                        }
                        // One transaction covers every row, so a failed write or a cancel rolls
                        // back the whole batch, and the flag update at the end is never reached.
                        SQLiteTransaction transaction = (SQLiteTransaction)historyConnection.BeginTransaction();
                        foreach (OperatorInDay p in m_listOperatorInDay)
                        {
                            // Defaults to insert; only the merge branch clears it when a stored
                            // row is found.
                            bool blnInsert = true;
                            // Checked before each row; anything already written in this
                            // transaction is rolled back.
                            if (worker.CancellationPending == true)
                            {
                                transaction.Rollback();
                                historyConnection.Close();
                                return false;
                            }
                            // Rows dated more than one day after the last synced point are treated
                            // as new and inserted without a lookup, and with no flag every row
                            // goes this way. Example: with dtLastDate at day 10 08:00, a row for
                            // day 11 00:00 takes the merge branch, because day 11 08:00 is not
                            // earlier than it, while a row for day 12 is inserted.
                            if (dtLastDate == DateTime.MinValue || dtLastDate.AddDays(1) < p.d_date)
                            {
                                SQLiteParameter[] sqlInParameters = new SQLiteParameter[]
                                {
                                    new SQLiteParameter(DateName, System.Data.DbType.Date),//0
                                    new SQLiteParameter(ProvinceName, System.Data.DbType.String),//1
                                    new SQLiteParameter(OperatorInAllName, System.Data.DbType.Int32),//2
                                    new SQLiteParameter(OperatorInYDName, System.Data.DbType.Int32),//3
                                    new SQLiteParameter(OperatorInLTName, System.Data.DbType.Int32),//4
                                    new SQLiteParameter(OperatorInDXName, System.Data.DbType.Int32),//5
                                    new SQLiteParameter(OperatorInGWLTName, System.Data.DbType.Int32),//6
                                    new SQLiteParameter(OperatorInGWYDName, System.Data.DbType.Int32),//7
                                    new SQLiteParameter(OperatorInGWDXName, System.Data.DbType.Int32),//8
                                    new SQLiteParameter(OperatorInWBName, System.Data.DbType.Int32)//9
                                };
                                sqlInParameters[0].Value = p.d_date;
                                sqlInParameters[1].Value = p.s_province;
                                sqlInParameters[2].Value = p.n_all_operator;
                                sqlInParameters[3].Value = p.n_operator_yd;
                                sqlInParameters[4].Value = p.n_operator_lt;
                                sqlInParameters[5].Value = p.n_operator_dx;
                                sqlInParameters[6].Value = p.n_operator_gw_lt;
                                sqlInParameters[7].Value = p.n_operator_gw_yd;
                                sqlInParameters[8].Value = p.n_operator_gw_dx;
                                sqlInParameters[9].Value = p.n_operator_wb;
                                using (SQLiteCommand sqlyCommand = new SQLiteCommand(historyConnection))
                                {
                                    sqlyCommand.Transaction = transaction;
                                    sqlyCommand.CommandText = sbInsertSql.ToString();
                                    sqlyCommand.CommandType = System.Data.CommandType.Text;
                                    foreach (var item in sqlInParameters)
                                    {
                                        sqlyCommand.Parameters.Add(item);
                                    }
                                    // Zero affected rows counts as failure: the transaction is
                                    // rolled back and the method returns false, leaving the flag
                                    // unchanged.
                                    var number = sqlyCommand.ExecuteNonQuery();
                                    sqlyCommand.Parameters.Clear();
                                    if (number == 0)
                                    {
                                        transaction.Rollback();
                                        historyConnection.Close();
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                //判断当天数据是否存在
                                SQLiteParameter[] sqlLikeHistoryParameters2 = new SQLiteParameter[]
                                {
                                    new SQLiteParameter(DateName, System.Data.DbType.Date),//0
                                    new SQLiteParameter(ProvinceName, System.Data.DbType.String)//1
                                };
                                // The lookup runs inside the open transaction, so it also sees
                                // rows written earlier in this same loop.
                                sqlLikeHistoryParameters2[0].Value = p.d_date;
                                sqlLikeHistoryParameters2[1].Value = p.s_province;
                                using (SQLiteCommand sqlyCommand = new SQLiteCommand(historyConnection))
                                {
                                    sqlyCommand.Transaction = transaction;
                                    sqlyCommand.CommandText = sbCountSql.ToString();
                                    sqlyCommand.CommandType = System.Data.CommandType.Text;
                                    foreach (var item in sqlLikeHistoryParameters2)
                                    {
                                        sqlyCommand.Parameters.Add(item);
                                    }
                                    using (SQLiteDataReader sqlReader = (SQLiteDataReader)sqlyCommand.ExecuteReader())
                                    {
                                        // When a row is found, its stored counts are added to the
                                        // newly fetched ones, each converted from text with
                                        // TryToInt, so the update writes combined day totals. A
                                        // day partly synced by the last run keeps its earlier
                                        // counts this way.
                                        if (sqlReader.Read())
                                        {
                                            blnInsert = false;
                                            p.n_all_operator += sqlReader[OperatorInAllName2].ToString().TryToInt();
                                            p.n_operator_yd += sqlReader[OperatorInYDName2].ToString().TryToInt();
                                            p.n_operator_lt += sqlReader[OperatorInLTName2].ToString().TryToInt();
                                            p.n_operator_dx += sqlReader[OperatorInDXName2].ToString().TryToInt();
                                            p.n_operator_gw_lt += sqlReader[OperatorInGWLTName2].ToString().TryToInt();
                                            p.n_operator_gw_yd += sqlReader[OperatorInGWYDName2].ToString().TryToInt();
                                            p.n_operator_gw_dx += sqlReader[OperatorInGWDXName2].ToString().TryToInt();
                                            p.n_operator_wb += sqlReader[OperatorInWBName2].ToString().TryToInt();
                                        }
                                        sqlReader.Close();
                                    }
                                }
                                // No stored row: insert the fetched counts as they are, with the
                                // same zero-row check.
                                if (blnInsert)
                                {
                                    SQLiteParameter[] sqlInParameters2 = new SQLiteParameter[]
                                    {
                                        new SQLiteParameter(DateName, System.Data.DbType.Date),//0
                                        new SQLiteParameter(ProvinceName, System.Data.DbType.String),//1
                                        new SQLiteParameter(OperatorInAllName, System.Data.DbType.Int32),//2
                                        new SQLiteParameter(OperatorInYDName, System.Data.DbType.Int32),//3
                                        new SQLiteParameter(OperatorInLTName, System.Data.DbType.Int32),//4
                                        new SQLiteParameter(OperatorInDXName, System.Data.DbType.Int32),//5
                                        new SQLiteParameter(OperatorInGWLTName, System.Data.DbType.Int32),//6
                                        new SQLiteParameter(OperatorInGWYDName, System.Data.DbType.Int32),//7
                                        new SQLiteParameter(OperatorInGWDXName, System.Data.DbType.Int32),//8
                                        new SQLiteParameter(OperatorInWBName, System.Data.DbType.Int32)//9
                                    };
                                    sqlInParameters2[0].Value = p.d_date;
                                    sqlInParameters2[1].Value = p.s_province;
                                    sqlInParameters2[2].Value = p.n_all_operator;
                                    sqlInParameters2[3].Value = p.n_operator_yd;
                                    sqlInParameters2[4].Value = p.n_operator_lt;
                                    sqlInParameters2[5].Value = p.n_operator_dx;
                                    sqlInParameters2[6].Value = p.n_operator_gw_lt;
                                    sqlInParameters2[7].Value = p.n_operator_gw_yd;
                                    sqlInParameters2[8].Value = p.n_operator_gw_dx;
                                    sqlInParameters2[9].Value = p.n_operator_wb;
                                    using (SQLiteCommand sqlyCommand2 = new SQLiteCommand(historyConnection))
                                    {
                                        sqlyCommand2.Transaction = transaction;
                                        sqlyCommand2.CommandText = sbInsertSql.ToString();
                                        sqlyCommand2.CommandType = System.Data.CommandType.Text;
                                        foreach (var item in sqlInParameters2)
                                        {
                                            sqlyCommand2.Parameters.Add(item);
                                        }
                                        var number = sqlyCommand2.ExecuteNonQuery();
                                        sqlyCommand2.Parameters.Clear();
                                        if (number == 0)
                                        {
                                            transaction.Rollback();
                                            historyConnection.Close();
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    // Stored row found: overwrite it with the merged totals
                                    // through the update statement, keyed by the same date and
                                    // province values.
                                    SQLiteParameter[] sqlUpParameters = new SQLiteParameter[]
                                    {
                                        new SQLiteParameter(DateName, System.Data.DbType.Date),//0
                                        new SQLiteParameter(ProvinceName, System.Data.DbType.String),//1
                                        new SQLiteParameter(OperatorInAllName, System.Data.DbType.Int32),//2
                                        new SQLiteParameter(OperatorInYDName, System.Data.DbType.Int32),//3
                                        new SQLiteParameter(OperatorInLTName, System.Data.DbType.Int32),//4
                                        new SQLiteParameter(OperatorInDXName, System.Data.DbType.Int32),//5
                                        new SQLiteParameter(OperatorInGWLTName, System.Data.DbType.Int32),//6
                                        new SQLiteParameter(OperatorInGWYDName, System.Data.DbType.Int32),//7
                                        new SQLiteParameter(OperatorInGWDXName, System.Data.DbType.Int32),//8
                                        new SQLiteParameter(OperatorInWBName, System.Data.DbType.Int32)//9
                                    };
                                    sqlUpParameters[0].Value = p.d_date;
                                    sqlUpParameters[1].Value = p.s_province;
                                    sqlUpParameters[2].Value = p.n_all_operator;
                                    sqlUpParameters[3].Value = p.n_operator_yd;
                                    sqlUpParameters[4].Value = p.n_operator_lt;
                                    sqlUpParameters[5].Value = p.n_operator_dx;
                                    sqlUpParameters[6].Value = p.n_operator_gw_lt;
                                    sqlUpParameters[7].Value = p.n_operator_gw_yd;
                                    sqlUpParameters[8].Value = p.n_operator_gw_dx;
                                    sqlUpParameters[9].Value = p.n_operator_wb;
                                    using (SQLiteCommand sqlyCommand3 = new SQLiteCommand(historyConnection))
                                    {
                                        sqlyCommand3.Transaction = transaction;
                                        sqlyCommand3.CommandText = sbUpdateSql.ToString();
                                        sqlyCommand3.CommandType = System.Data.CommandType.Text;
                                        foreach (var item in sqlUpParameters)
                                        {
                                            sqlyCommand3.Parameters.Add(item);
                                        }
                                        var number = sqlyCommand3.ExecuteNonQuery();
                                        sqlyCommand3.Parameters.Clear();
                                        if (number == 0)
                                        {
                                            transaction.Rollback();
                                            historyConnection.Close();
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        // Commits only after every row succeeded; the connection is closed while
                        // the lock is still held.
                        transaction.Commit();
                        historyConnection.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the write phase ends here. The transaction was not
                    // committed, so disposing the connection discards its changes, and the finally
                    // below still releases the lock.
                    System.Windows.Forms.MessageBox.Show("运营商个数指标历史记录操作异常：" + ex.ToString());
                    return false;
                }
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            #endregion
            // Reached only after a successful commit. Stores the latest timestamp read at the
            // start under OperatorInSyncName for dtMonth.
            FlagData.UpdateFlags(dtMonth, OperatorInSyncName, dtTagMaxDate);
            blnresult = true;
            return blnresult;
        }
    }
}
