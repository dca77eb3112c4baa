/*
 * Brings one month of per-day, per-area visitor rows into the cache database in three phases: a
 * check against the password-protected history file, parallel collection, and one transactional
 * write. The start day is read from a flag; if no flag is set, the start is the month passed in.
 * The end is the first instant of the next month. Worker threads each take a slice of days while
 * the caller blocks until every slice's event is set. The merged rows are then inserted or
 * combined with stored rows under a process lock, and the flag is updated afterwards. Any
 * cancellation or failure returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Threading;
using System.ComponentModel;

using System.Data.OleDb;
using System.Data.SQLite;
using System.Data;
using System.Data.Common;
using CymeRia.Code;
using CymeRia.Code.ReportModel;
using Net.HtmlUI;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        #region <==SyncAreaVisitorsData(multi-threaded)==>

        /// <summary>
        /// 同步指定月份的区域访客按天数据
        /// </summary>
        /// <param name="dtMonth">指定月日</param>
        /// <param name="worker">后台任务</param>
        /// <returns>执行是否成功</returns>
        public bool SyncAreaVisitorsData(DateTime dtMonth, BackgroundWorker worker)
        {
            //0.同步数据起始日
            DateTime dtBegin = dtMonth;
            // Stays MinValue when no flag exists, which later sends every collected day down the
            // plain insert path without looking for stored rows.
            DateTime dtLastSyncDay = DateTime.MinValue;

            //获取指定月日文件中的最新下载数据日
            object objLastSyncDay = FlagData.GetFlag(dtMonth, ReportType.FluxArea, TimeType.Date);//读取最新下载数据的月日
            // A null or MinValue flag leaves dtBegin at dtMonth, so the month is collected from
            // the day given by the caller.
            if (objLastSyncDay != null && (DateTime)objLastSyncDay != DateTime.MinValue)
            {
                // Collection resumes at the last synced day itself rather than the day after, so
                // that day is collected again and merged into its stored row below.
                dtBegin = (DateTime)objLastSyncDay;
                dtLastSyncDay = (DateTime)objLastSyncDay;
            }

            //1.同步数据截止日
            DateTime dtMonthBegin = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            // dtFinish is midnight on the first of the following month; for any day in March it is
            // April 1 00:00:00.
            DateTime dtFinish = dtMonthBegin.AddMonths(1);
            DateTime dtHistoryLatest = DateTime.MinValue;

            // Only the first returned row is read below; its tsum text is parsed as a date into
            // dtHistoryLatest.
            string sqlHistory = @"SELECT tsum FROM area_visitors_day WHERE DATE(tday) >= DATE(@d1) AND DATE(tday) < DATE(@d2)";

            System.Data.SQLite.SQLiteParameter[] parameters = new System.Data.SQLite.SQLiteParameter[] {
                new System.Data.SQLite.SQLiteParameter(ReportConst.ARGS_DATE_START, DbType.Date),
                new System.Data.SQLite.SQLiteParameter(ReportConst.ARGS_DATE_FINISH, DbType.Date)
            };
            // The two parameters bound here frame the whole calendar month, whatever dtBegin is.
            parameters[0].Value = dtMonthBegin;
            parameters[1].Value = dtFinish;

            #region <<== 历史区域按天数据 ==>>
            try
            {
                // Reads from the history file with its password; the writes further down go to a
                // different file, the cache file from GetCacheFile.
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();

                    //进度查询并检查
                    if (worker.CancellationPending == true)
                    {
                        conn.Close();
                        return false;
                    }

                    using (SQLiteCommand sqlCmd = new SQLiteCommand(conn))
                    {
                        sqlCmd.CommandText = "BEGIN;";
                        sqlCmd.ExecuteNonQuery();

                        //执行检索
                        sqlCmd.CommandText = sqlHistory;
                        sqlCmd.CommandType = CommandType.Text;

                        foreach (SQLiteParameter parameter in parameters)
                        {
                            sqlCmd.Parameters.Add(parameter);
                        }

                        using (var reader = (SQLiteDataReader)sqlCmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                if (reader["tsum"] != null && reader["tsum"].ToString().Length > 0)
                                {
                                    // Convert.ToDateTime throws on text it cannot parse, and the
                                    // catch below turns that into a false return before any thread
                                    // starts.
                                    dtHistoryLatest = Convert.ToDateTime(reader["tsum"].ToString());
                                }
                            }
                            reader.Close();
                        }
                    }

                    //历史数据已到起始日则无需同步
                    if (dtHistoryLatest == dtBegin)
                    {
                        conn.Close();
                        return true;
                    }

                    //进度查询并检查
                    if (worker.CancellationPending == true)
                    {
                        conn.Close();
                        return false;
                    }

                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // Any failure in the history phase is logged and ends the call before collection;
                // no rows are written.
                MyDeBug.debug(ReportCollection.Msg_ErrorSyncAreaVisitorData + e.ToString());
                return false;
            }
            #endregion

            #region <<== 多线程计算区域按天数据 ==>>
            // Each thread gets a span that reaches the end of the day nDaysPerThread days after
            // its start, so 10 yields 11 calendar days per thread.
            int nDaysPerThread = 10;//每个线程计算的天数

            //根据时间跨度建立区域天数据类
            m_listAreaVisitorsDay = new List<AreaVisitorsDay>();

            //数据处理线程组
            List<EventWaitHandle> listWaitThread = new List<EventWaitHandle>();

            while (dtBegin < dtFinish)
            {
                // Example for a March run starting on the 1st: dtStep is Mar 11, dtNextDay becomes
                // Mar 12 00:00, and dtEnd is Mar 11 23:59:59.
                DateTime dtStep = dtBegin.AddDays(nDaysPerThread);
                // Dropping the time part means a start day carrying a time from the flag still
                // ends its slice at a day boundary.
                DateTime dtNextDay = new DateTime(dtStep.Year, dtStep.Month, dtStep.Day, 0, 0, 0);
                dtNextDay = dtNextDay.AddDays(1);

                DateTime dtEnd = dtNextDay.AddSeconds(-1);
                // Clamping keeps the last slice inside the month: Mar 23 would reach Apr 2
                // 23:59:59 but is cut to dtFinish, Apr 1 00:00:00.
                if (dtEnd > dtFinish)
                {
                    dtEnd = dtFinish;
                }

                // One unsignaled event per slice; WaitAll below blocks until each one is set, so
                // each thread has to set the event it is handed.
                ManualResetEvent mreDayStatistics = new ManualResetEvent(false);
                listWaitThread.Add(mreDayStatistics);

                //创建线程
                Thread thread = new Thread(new ParameterizedThreadStart(ThreadGetAreaDataDay));
                // The tuple carries the slice bounds, the worker for cancellation checks and the
                // event to set; the worker method has to unpack these four in this order.
                thread.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtBegin, dtEnd, worker, mreDayStatistics));

                // The next slice begins one second after dtEnd, at midnight, so slices neither
                // overlap nor leave gaps. After the clamped slice the start is Apr 1 00:00:01,
                // which stops the loop.
                dtBegin = dtEnd.AddSeconds(1);
            }

            //等待全部线程执行完
            WaitHandle[] waitHandles = listWaitThread.ToArray();
            // The calling thread blocks here; m_listAreaVisitorsDay was reset before the threads
            // started and is only read after this wait returns.
            WaitHandle.WaitAll(waitHandles);

            //进度查询并检查
            if (worker.CancellationPending == true)
            {
                // A cancellation seen after the threads finish discards the collected data without
                // opening the cache file.
                return false;
            }
            #endregion

            #region <<== 区域按天数据写入 ==>>
            try
            {
                // The lock is taken inside try, so the finally block releases it on every exit,
                // including the early returns and exceptions.
                PublicClass.LockFlagEnter();

                string dbFile = PublicClass.GetCacheFile();

                StringBuilder sbSelect = new StringBuilder();
                StringBuilder sbInsert = new StringBuilder();
                StringBuilder sbUpdate = new StringBuilder();
                sbSelect.Append("SELECT tcount,tnew,tstay,tonline,cids,ips FROM area_visitors_day WHERE tday=@tday AND area=@area");
                sbInsert.Append("INSERT INTO area_visitors_day (tday,area,tcount,tnew,cids,ips,tstay,tonline) VALUES (@tday,@area,@tcount,@tnew,@cids,@ips,@tstay,@tonline)");
                sbUpdate.Append("UPDATE area_visitors_day SET tcount=@tcount,tnew=@tnew,cids=@cids,ips=@ips,tstay=@tstay,tonline=@tonline WHERE tday=@tday AND area=@area");

                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbFile)))
                {
                    conn.Open();

                    SQLiteTransaction transaction;
                    using (SQLiteCommand sqlCmd = new SQLiteCommand(conn))
                    {
                        // With synchronous OFF, SQLite does not wait for each write to reach disk
                        // on this connection, which speeds up the many single-row statements
                        // below.
                        sqlCmd.CommandText = "PRAGMA synchronous = OFF";
                        sqlCmd.ExecuteNonQuery();
                    }

                    // All inserts and updates share this one transaction; any early return rolls
                    // it back, so a failed run leaves none of its rows in the cache file.
                    transaction = conn.BeginTransaction();

                    foreach (AreaVisitorsDay areaDay in m_listAreaVisitorsDay)
                    {
                        bool bIsNew = true;

                        //进度查询并检查
                        if (worker.CancellationPending == true)
                        {
                            // Cancellation is checked once per row, so a long write can stop
                            // partway through, and the rollback undoes the rows already written.
                            transaction.Rollback();
                            conn.Close();
                            return false;
                        }

                        // Days more than one day after the last synced day are inserted without a
                        // lookup. With a last sync of Mar 10, rows for Mar 10 and Mar 11 go to the
                        // merge path, while Mar 12 and later are inserted directly.
                        if (dtLastSyncDay == DateTime.MinValue || dtLastSyncDay.AddDays(1) < areaDay.Day)
                        {
                            //新的日期直接添加
                            System.Data.SQLite.SQLiteParameter[] parametersInsert = new System.Data.SQLite.SQLiteParameter[] {
                                new System.Data.SQLite.SQLiteParameter("@tday", DbType.Date),
                                new System.Data.SQLite.SQLiteParameter("@area", DbType.String),
                                new System.Data.SQLite.SQLiteParameter("@tcount", DbType.Int32),
                                new System.Data.SQLite.SQLiteParameter("@tnew", DbType.Int32),
                                new System.Data.SQLite.SQLiteParameter("@cids", DbType.String),
                                new System.Data.SQLite.SQLiteParameter("@ips", DbType.String),
                                new System.Data.SQLite.SQLiteParameter("@tstay", DbType.Int32),
                                new System.Data.SQLite.SQLiteParameter("@tonline", DbType.Int32)
                            };
                            parametersInsert[0].Value = areaDay.Day;
                            parametersInsert[1].Value = areaDay.Area;
                            parametersInsert[2].Value = areaDay.Count;
                            parametersInsert[3].Value = areaDay.NewCount;
                            // Ids are de-duplicated and joined with '|'; the merge path below
                            // splits stored values on the same character.
                            parametersInsert[4].Value = string.Join("|", areaDay.listCid.Distinct().ToList().ToArray());
                            parametersInsert[5].Value = string.Join("|", areaDay.listIP.Distinct().ToList().ToArray());
                            parametersInsert[6].Value = areaDay.StayCount;
                            parametersInsert[7].Value = areaDay.OnlineCount;

                            using (SQLiteCommand sqlCmd = new SQLiteCommand(conn))
                            {
                                sqlCmd.Transaction = transaction;
                                sqlCmd.CommandText = sbInsert.ToString();
                                sqlCmd.CommandType = CommandType.Text;
                                foreach (SQLiteParameter parameter in parametersInsert)
                                {
                                    sqlCmd.Parameters.Add(parameter);
                                }

                                // A zero row count is treated as a failed write: the whole
                                // transaction is rolled back and the method returns false.
                                int nRows = sqlCmd.ExecuteNonQuery();
                                sqlCmd.Parameters.Clear();
                                if (nRows == 0)
                                {
                                    transaction.Rollback();
                                    conn.Close();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            //已有日期则合并原有数据
                            System.Data.SQLite.SQLiteParameter[] parametersSelect = new System.Data.SQLite.SQLiteParameter[] {
                                new System.Data.SQLite.SQLiteParameter("@tday", DbType.Date),
                                new System.Data.SQLite.SQLiteParameter("@area", DbType.String)
                            };
                            parametersSelect[0].Value = areaDay.Day;
                            parametersSelect[1].Value = areaDay.Area;

                            using (SQLiteCommand sqlCmd = new SQLiteCommand(conn))
                            {
                                sqlCmd.Transaction = transaction;
                                sqlCmd.CommandText = sbSelect.ToString();
                                sqlCmd.CommandType = CommandType.Text;
                                foreach (SQLiteParameter parameter in parametersSelect)
                                {
                                    sqlCmd.Parameters.Add(parameter);
                                }

                                // The select runs inside the same transaction, so it also sees
                                // rows already written earlier in this loop.
                                using (SQLiteDataReader reader = (SQLiteDataReader)sqlCmd.ExecuteReader())
                                {
                                    if (reader.Read())
                                    {
                                        bIsNew = false;

                                        int nCount = 0;
                                        int nNewCount = 0;
                                        int nStayCount = 0;
                                        int nOnlineCount = 0;
                                        // TryParse leaves 0 for empty or non-numeric stored
                                        // values, so those columns add nothing to the sums below.
                                        int.TryParse(reader["tcount"].ToString(), out nCount);
                                        int.TryParse(reader["tnew"].ToString(), out nNewCount);
                                        int.TryParse(reader["tstay"].ToString(), out nStayCount);
                                        int.TryParse(reader["tonline"].ToString(), out nOnlineCount);

                                        string strCids = reader["cids"].ToString();
                                        string strIPs = reader["ips"].ToString();

                                        if (strCids != null && strCids.Trim().Length > 0)
                                        {
                                            // Stored ids are appended after the new ones, and
                                            // Distinct at write time collapses repeats. For
                                            // example, new [b, c] plus stored "a|b" gives [b, c,
                                            // a, b], which is written as "b|c|a".
                                            areaDay.listCid.AddRange(strCids.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                        }
                                        if (strIPs != null && strIPs.Trim().Length > 0)
                                        {
                                            areaDay.listIP.AddRange(strIPs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                        }

                                        // Counts are summed, not de-duplicated: a stored tcount of
                                        // 5 plus a collected 3 writes 8, even when the id lists
                                        // overlap.
                                        areaDay.Count = areaDay.Count + nCount;
                                        areaDay.StayCount = areaDay.StayCount + nStayCount;
                                        areaDay.OnlineCount = areaDay.OnlineCount + nOnlineCount;
                                        areaDay.NewCount = areaDay.NewCount + nNewCount;
                                    }
                                    reader.Close();
                                }
                            }

                            // If no stored row is found for this day and area, the merge path
                            // falls back to an insert with the collected values unchanged.
                            if (bIsNew)
                            {
                                //没有数据则添加
                                System.Data.SQLite.SQLiteParameter[] parametersInsert = new System.Data.SQLite.SQLiteParameter[] {
                                    new System.Data.SQLite.SQLiteParameter("@tday", DbType.Date),
                                    new System.Data.SQLite.SQLiteParameter("@area", DbType.String),
                                    new System.Data.SQLite.SQLiteParameter("@tcount", DbType.Int32),
                                    new System.Data.SQLite.SQLiteParameter("@tnew", DbType.Int32),
                                    new System.Data.SQLite.SQLiteParameter("@cids", DbType.String),
                                    new System.Data.SQLite.SQLiteParameter("@ips", DbType.String),
                                    new System.Data.SQLite.SQLiteParameter("@tstay", DbType.Int32),
                                    new System.Data.SQLite.SQLiteParameter("@tonline", DbType.Int32)
                                };
                                parametersInsert[0].Value = areaDay.Day;
                                parametersInsert[1].Value = areaDay.Area;
                                parametersInsert[2].Value = areaDay.Count;
                                parametersInsert[3].Value = areaDay.NewCount;
                                parametersInsert[4].Value = string.Join("|", areaDay.listCid.Distinct().ToList().ToArray());
                                parametersInsert[5].Value = string.Join("|", areaDay.listIP.Distinct().ToList().ToArray());
                                parametersInsert[6].Value = areaDay.StayCount;
                                parametersInsert[7].Value = areaDay.OnlineCount;

                                using (SQLiteCommand sqlCmd = new SQLiteCommand(conn))
                                {
                                    sqlCmd.Transaction = transaction;
                                    sqlCmd.CommandText = sbInsert.ToString();
                                    sqlCmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter parameter in parametersInsert)
                                    {
                                        sqlCmd.Parameters.Add(parameter);
                                    }

                                    int nRows = sqlCmd.ExecuteNonQuery();
                                    sqlCmd.Parameters.Clear();
                                    if (nRows == 0)
                                    {
                                        transaction.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                //已有数据则更新
                                System.Data.SQLite.SQLiteParameter[] parametersUpdate = new System.Data.SQLite.SQLiteParameter[] {
                                    new System.Data.SQLite.SQLiteParameter("@tday", DbType.Date),
                                    new System.Data.SQLite.SQLiteParameter("@area", DbType.String),
                                    new System.Data.SQLite.SQLiteParameter("@tcount", DbType.Int32),
                                    new System.Data.SQLite.SQLiteParameter("@tnew", DbType.Int32),
                                    new System.Data.SQLite.SQLiteParameter("@cids", DbType.String),
                                    new System.Data.SQLite.SQLiteParameter("@ips", DbType.String),
                                    new System.Data.SQLite.SQLiteParameter("@tstay", DbType.Int32),
                                    new System.Data.SQLite.SQLiteParameter("@tonline", DbType.Int32)
                                };
                                // The update keys on tday and area, the same pair the select
                                // matched, so it rewrites exactly the row whose values were just
                                // merged in.
                                parametersUpdate[0].Value = areaDay.Day;
                                parametersUpdate[1].Value = areaDay.Area;
                                parametersUpdate[2].Value = areaDay.Count;
                                parametersUpdate[3].Value = areaDay.NewCount;
                                parametersUpdate[4].Value = string.Join("|", areaDay.listCid.Distinct().ToList().ToArray());
                                parametersUpdate[5].Value = string.Join("|", areaDay.listIP.Distinct().ToList().ToArray());
                                parametersUpdate[6].Value = areaDay.StayCount;
                                parametersUpdate[7].Value = areaDay.OnlineCount;

                                using (SQLiteCommand sqlCmd = new SQLiteCommand(conn))
                                {
                                    sqlCmd.Transaction = transaction;
                                    sqlCmd.CommandText = sbUpdate.ToString();
                                    sqlCmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter parameter in parametersUpdate)
                                    {
                                        sqlCmd.Parameters.Add(parameter);
                                    }

                                    int nRows = sqlCmd.ExecuteNonQuery();
                                    sqlCmd.Parameters.Clear();
                                    if (nRows == 0)
                                    {
                                        transaction.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                        }
                    }

                    //执行数据写入
                    transaction.Commit();
                    // Commit makes every row from this run visible at once; an exception before
                    // this point is logged below and returns false.
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("区域访客按天数据写入出错：" + ex.ToString());
                return false;
            }
            finally
            {
                // Releasing here pairs with LockFlagEnter on every path, so a failed write does
                // not leave later callers waiting on the lock.
                PublicClass.LockFlagExit();
            }
            #endregion

            //记录最新同步日
            FlagData.UpdateFlags(dtMonth, "FluxArea", dtHistoryLatest);

            return true;
        }

        #endregion
    }
}
