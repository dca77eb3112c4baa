/*
 * Pulls per-record service quality scores for one month out of the history SQLite database, totals
 * them per operator and per day, and writes the totals into the tb_baiduquality_alloperator table
 * of the cache database. The public sync method first compares a stored progress flag with the
 * newest vtime in the month and returns early when nothing is new. Otherwise it splits the rest of
 * the month into chunks of about ten days and reads each chunk on its own thread. Each thread
 * appends its per-day, per-operator totals to the shared static list m_listBaiduQualityAllOperator
 * under a lock and then signals its own event. Once every event is set, the sync method writes the
 * list in one transaction, adds new data onto rows that may already hold part of a day, and
 * finally stores the newest vtime as the month's flag.
 */
using CymeRia.Code.ReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Threading;
using System.Data.SQLite;
using Newtonsoft.Json;

namespace CymeRia.Code.ReportData
{
    public partial class BaiduQuality
    {
        #region 全运营商百度服务质量评分

        /// <summary>
        /// Returns true when the month is already up to date or when all rows were written and the
        /// flag was updated. It returns false on cancellation, on any caught exception, or when an
        /// insert or update touches no row. The shared list is replaced on each call and filled by
        /// the worker threads, so two calls must not run at the same time.
        /// </summary>
        public bool SyncBaiduQualityAllOperatorData(DateTime dtMonth, BackgroundWorker worker)
        {
            // dtstart is where reading begins and dtlast is the last vtime handled by an earlier
            // run. MinValue in dtlast means there was no earlier run, and the write phase then
            // inserts every record without looking for existing rows.
            var dtstart = dtMonth;
            var dtlast = DateTime.MinValue;
            //获取抽取过的时间
            object obj = FlagData.GetFlag(dtMonth, ReportType.BaiduQualityAllOperator, TimeType.Date);
            // A stored flag moves the read start to the last vtime already synced, so only newer
            // source rows are aggregated. A missing flag or a MinValue flag leaves dtstart at
            // dtMonth.
            if (obj != null && ((DateTime)obj) != DateTime.MinValue)
            {
                dtstart = (DateTime)obj;
                dtlast = (DateTime)obj;
            }
            // The month window is half-open, from midnight on day 1 up to but not including
            // midnight on day 1 of the next month. It bounds both the MAX query and the chunk
            // loop.
            var dtbegin = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            var dtend = dtbegin.AddMonths(1);

            // Stays MinValue when the month has no source rows, because MAX then returns NULL.
            var dtLocalLast = DateTime.MinValue;
            var selectsql = "SELECT MAX(vtime) AS maxtime FROM BaiduQuality WHERE vtime>=@StartTime AND vtime<@EndTime";
            var parameters = new[]{
                                    new SQLiteParameter("@StartTime", DbType.Date),
                                    new SQLiteParameter("@EndTime", DbType.Date)
                                  };
            parameters[0].Value = dtbegin;
            parameters[1].Value = dtend;
            try
            {
                // The source data lives in the password-protected history file, and the aggregated
                // output goes to a separate cache file opened later.
                using (SQLiteConnection connection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    connection.Open();
                    // Cancellation is checked before any query, so a cancelled worker costs only
                    // the connection open.
                    if (worker.CancellationPending)
                    {
                        connection.Close();
                        return false;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    {
                        // Raises the SQLite page cache for this connection only. The same command
                        // object is then reused for the MAX query.
                        cmd.CommandText = "PRAGMA cache_size=8000;";
                        cmd.ExecuteScalar();

                        cmd.CommandText = selectsql;
                        cmd.CommandType = CommandType.Text;

                        foreach (var dbparameter in parameters)
                        {
                            cmd.Parameters.Add(dbparameter);
                        }
                        using (DbDataReader dataReader = cmd.ExecuteReader())
                        {
                            if (dataReader.Read())
                            {
                                // A NULL MAX comes back as DBNull, whose ToString is empty, so the
                                // length test keeps DateTime.Parse away from an empty month.
                                if ((dataReader["maxtime"] != null) && dataReader["maxtime"].ToString().Length > 0)
                                {
                                    dtLocalLast = DateTime.Parse(dataReader["maxtime"].ToString());
                                }//DBNull；
                            }
                            dataReader.Close();
                        }
                    }
                    // When the newest source vtime equals the flag stored by the last run, there
                    // is nothing new to aggregate. The method then reports success without
                    // touching the cache database or the flag.
                    if (dtLocalLast == dtstart)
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
            catch (Exception e)
            {
                // Any failure while reading the newest vtime aborts the sync before threads start
                // and before the flag changes.
                MyDeBug.debug("SyncBaiduQualityAllOperatorData------GetData:" + e.ToString());
                return false;
            }

            #region 多线程抽取临时数据
            // Each worker thread gets span days plus the rest of the day it starts in, so a whole
            // month needs only a handful of threads.
            var span = 10;//抽取时间间隔 天
            // Replaced before any thread starts, because the worker threads append to this shared
            // list and the write phase reads all of it.
            m_listBaiduQualityAllOperator = new List<BaiduQualityAllOperator>();
            var listEvents = new List<EventWaitHandle>();
            while (dtstart < dtend)
            {
                // The chunk end is 23:59:59 of the day span days after dtstart. For example, a
                // start at 00:00 on day 1 gives midnight of day 12 minus one second, which is
                // 23:59:59 on day 11. A start at 14:30 on day 5 ends at 23:59:59 on day 15.
                var dttemp = dtstart.AddDays(span);
                var dttemp2 = new DateTime(dttemp.Year, dttemp.Month, dttemp.Day, 0, 0, 0);
                dttemp2 = dttemp2.AddDays(1);
                var time2 = dttemp2.AddSeconds(-1);
                // The last chunk is cut at the month boundary, so no thread reads past the month.
                if (time2 > dtend)
                {
                    time2 = dtend;
                }
                // One unsignalled event per thread. The thread sets it when it finishes, when it
                // is cancelled, or after its reading fails, which lets WaitAll below return.
                var mre = new ManualResetEvent(false);
                listEvents.Add(mre);
                // The thread receives its inclusive start and end times, the worker for
                // cancellation checks, and its event, packed into one tuple because
                // ParameterizedThreadStart takes a single object.
                new Thread(new ParameterizedThreadStart(ThreadGetBaiduQualityAllOperatorData)).Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtstart, time2, worker, mre));

                // The next chunk starts one second after this one ends, for example at 00:00 on
                // day 12. Chunks therefore never overlap, and no day is aggregated by two threads.
                dtstart = time2.AddSeconds(1);
            }


            var eventArr = listEvents.ToArray();
            // Blocks until every thread has appended its results, so the write phase sees the
            // complete list.
            WaitHandle.WaitAll(eventArr);

            #endregion

            // Threads stop early on cancellation and leave partial totals behind, so nothing is
            // written in that case.
            if (worker.CancellationPending)
            {
                return false;
            }
            #region 更新database

            try
            {
                // The whole write phase runs under the shared flag lock. It is released in the
                // finally block even when the code returns early from inside the try.
                PublicClass.LockFlagEnter();
                // The aggregated table lives in the cache database, not in the history file the
                // data was read from.
                var filestr = PublicClass.GetCacheFile();
                var strSelect = new StringBuilder();
                var strInset = new StringBuilder();
                var strUpdate = new StringBuilder();

                // Finds an existing row for the same day and operator. Only records near the
                // previous sync point use this lookup.
                strSelect.Append(" SELECT * FROM tb_baiduquality_alloperator WHERE sdate=@sdate AND oname=@oname ");

                // One column list and parameter set is shared by both insert paths below.
                strInset.Append(" INSERT INTO tb_baiduquality_alloperator ([sdate],[service_score],[quality_score],[aver_time_score],[first_time_score],");
                strInset.Append("[max_time_score],[lose_num_score],[service_bad_score],[service_negative_score],[service_satisfied_score],[reply_duplicate_score],");
                strInset.Append("[reply_more_contact_score],[reply_invalid_score],[reply_satisfied_score],[totalnum],[oname] ) ");
                strInset.Append(" values(@sdate,@service_score,@quality_score,@aver_time_score,@first_time_score,");
                strInset.Append("@max_time_score,@lose_num_score,@service_bad_score,@service_negative_score,@service_satisfied_score,@reply_duplicate_score,");
                strInset.Append("@reply_more_contact_score,@reply_invalid_score,@reply_satisfied_score,@totalnum,@oname ) ");

                // Overwrites every score and totalnum of the day/operator row with the merged sums
                // computed before this statement runs.
                strUpdate.Append(" UPDATE tb_baiduquality_alloperator SET service_score=@service_score,quality_score=@quality_score,aver_time_score=@aver_time_score,");
                strUpdate.Append("first_time_score =@first_time_score ,max_time_score=@max_time_score,lose_num_score =@lose_num_score ,");
                strUpdate.Append("service_bad_score=@service_bad_score,service_negative_score=@service_negative_score,service_satisfied_score =@service_satisfied_score ,");
                strUpdate.Append("reply_duplicate_score =@reply_duplicate_score ,reply_more_contact_score=@reply_more_contact_score,reply_invalid_score =@reply_invalid_score ,");
                strUpdate.Append("reply_satisfied_score=@reply_satisfied_score,totalnum =@totalnum  WHERE sdate=@sdate AND oname=@oname ");
                using (SQLiteConnection connection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(filestr)))
                {
                    connection.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    {
                        // Turns off waiting for disk flushes on this connection, which speeds up
                        // the many single-row writes at the cost of durability if power is lost
                        // mid-write.
                        cmd.CommandText = "PRAGMA synchronous = OFF;";
                        cmd.ExecuteScalar();
                    }
                    // All rows of this run commit together. A cancellation or a write that touches
                    // no row rolls back everything, and the flag is not moved.
                    var dbTran = connection.BeginTransaction();
                    foreach (var baidu in m_listBaiduQualityAllOperator)
                    {
                        bool bInsert = true;
                        // Rolling back here leaves the cache table exactly as it was before the
                        // call.
                        if (worker.CancellationPending)
                        {
                            dbTran.Rollback();
                            connection.Close();
                            return false;
                        }
                        // Rows can already exist only for days the previous run may have touched.
                        // If the last synced vtime is 14:30 on day 5, then day 5 and day 6 (both
                        // at or before 14:30 on day 6) go through the lookup, while day 7 onward
                        // is inserted directly. Within one run each day/operator pair appears at
                        // most once in the list, so direct inserts cannot collide with each other.
                        if (dtlast == DateTime.MinValue || dtlast.AddDays(1) < baidu.sdate)
                        {
                            #region 直接insert数据
                            using (SQLiteCommand cmd = new SQLiteCommand(connection))
                            {
                                cmd.Transaction = dbTran;
                                cmd.CommandText = strInset.ToString();
                                cmd.CommandType = CommandType.Text;
                                cmd.Parameters.AddWithValue("@sdate", baidu.sdate);
                                cmd.Parameters.AddWithValue("@service_score", baidu.service_score);
                                cmd.Parameters.AddWithValue("@quality_score", baidu.quality_score);
                                cmd.Parameters.AddWithValue("@aver_time_score", baidu.aver_time_score);
                                cmd.Parameters.AddWithValue("@first_time_score", baidu.first_time_score);
                                cmd.Parameters.AddWithValue("@max_time_score", baidu.max_time_score);
                                cmd.Parameters.AddWithValue("@lose_num_score", baidu.lose_num_score);
                                cmd.Parameters.AddWithValue("@service_bad_score", baidu.service_bad_score);
                                cmd.Parameters.AddWithValue("@service_negative_score", baidu.service_negative_score);
                                cmd.Parameters.AddWithValue("@service_satisfied_score", baidu.service_satisfied_score);
                                cmd.Parameters.AddWithValue("@reply_duplicate_score", baidu.reply_duplicate_score);
                                cmd.Parameters.AddWithValue("@reply_more_contact_score", baidu.reply_more_contact_score);
                                cmd.Parameters.AddWithValue("@reply_invalid_score", baidu.reply_invalid_score);
                                cmd.Parameters.AddWithValue("@reply_satisfied_score", baidu.reply_satisfied_score);
                                cmd.Parameters.AddWithValue("@totalnum", baidu.totalnum);
                                cmd.Parameters.AddWithValue("@oname", baidu.oname);

                                // An insert that reports zero affected rows counts as a failure of
                                // the whole run.
                                var count = cmd.ExecuteNonQuery();
                                cmd.Parameters.Clear();
                                if (count == 0)
                                {
                                    dbTran.Rollback();
                                    connection.Close();
                                    return false;
                                }
                            }
                            #endregion
                            continue;
                        }
                        #region 特殊处理//如果sdate、oname相同的记录已存在则合并记录
                        // Typed key parameters for the existence check. sdate is always midnight,
                        // because the worker threads build it that way.
                        var keyParameters = new[]{
                                                new SQLiteParameter("@sdate", DbType.Date),
                                                new SQLiteParameter("@oname", DbType.String)
                                              };
                        keyParameters[0].Value = baidu.sdate;
                        keyParameters[1].Value = baidu.oname;
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            cmd.Transaction = dbTran;
                            cmd.CommandText = strSelect.ToString();
                            cmd.CommandType = CommandType.Text;
                            foreach (var dbparameter in keyParameters)
                            {
                                cmd.Parameters.Add(dbparameter);
                            }
                            using (DbDataReader dataReader = cmd.ExecuteReader())
                            {
                                // An existing row means part of this day was aggregated by an
                                // earlier run. Its sums are added onto the new partial totals so
                                // that the update stores the full-day figures.
                                if (dataReader.Read())
                                {
                                    bInsert = false;
                                    decimal service_score;
                                    // TryParse leaves zero in the out value when the stored text
                                    // is empty or not a number, so a bad column adds nothing to
                                    // the sum.
                                    decimal.TryParse(dataReader["service_score"].ToString(), out service_score);
                                    decimal quality_score;
                                    decimal.TryParse(dataReader["quality_score"].ToString(), out quality_score);
                                    decimal aver_time_score;
                                    decimal.TryParse(dataReader["aver_time_score"].ToString(), out aver_time_score);
                                    decimal first_time_score;
                                    decimal.TryParse(dataReader["first_time_score"].ToString(), out first_time_score);
                                    decimal max_time_score;
                                    decimal.TryParse(dataReader["max_time_score"].ToString(), out max_time_score);
                                    decimal lose_num_score;
                                    decimal.TryParse(dataReader["lose_num_score"].ToString(), out lose_num_score);
                                    decimal service_bad_score;
                                    decimal.TryParse(dataReader["service_bad_score"].ToString(), out service_bad_score);
                                    decimal service_negative_score;
                                    decimal.TryParse(dataReader["service_negative_score"].ToString(), out service_negative_score);
                                    decimal service_satisfied_score;
                                    decimal.TryParse(dataReader["service_satisfied_score"].ToString(), out service_satisfied_score);
                                    decimal reply_duplicate_score;
                                    decimal.TryParse(dataReader["reply_duplicate_score"].ToString(), out reply_duplicate_score);
                                    decimal reply_more_contact_score;
                                    decimal.TryParse(dataReader["reply_more_contact_score"].ToString(), out reply_more_contact_score);
                                    decimal reply_invalid_score;
                                    decimal.TryParse(dataReader["reply_invalid_score"].ToString(), out reply_invalid_score);
                                    decimal reply_satisfied_score;
                                    decimal.TryParse(dataReader["reply_satisfied_score"].ToString(), out reply_satisfied_score);
                                    int totalnum;
                                    int.TryParse(dataReader["totalnum"].ToString(), out totalnum);


                                    // Both sides are plain sums, so adding them is correct;
                                    // totalnum is also summed below so that any later averaging
                                    // stays consistent.
                                    baidu.service_score += service_score;
                                    baidu.quality_score += quality_score;
                                    baidu.aver_time_score += aver_time_score;
                                    baidu.first_time_score += first_time_score;
                                    baidu.max_time_score += max_time_score;
                                    baidu.lose_num_score += lose_num_score;
                                    baidu.service_bad_score += service_bad_score;
                                    baidu.service_negative_score += service_negative_score;
                                    baidu.service_satisfied_score += service_satisfied_score;
                                    baidu.reply_duplicate_score += reply_duplicate_score;
                                    baidu.reply_more_contact_score += reply_more_contact_score;
                                    baidu.reply_invalid_score += reply_invalid_score;
                                    baidu.reply_satisfied_score += reply_satisfied_score;
                                    baidu.totalnum += totalnum;
                                }
                                dataReader.Close();
                            }
                        }
                        // No stored row exists for this day and operator even though it lies in
                        // the overlap window, so it is inserted as new.
                        if (bInsert)
                        {
                            #region 直接insert数据 --新增
                            using (SQLiteCommand cmd = new SQLiteCommand(connection))
                            {
                                cmd.Transaction = dbTran;
                                cmd.CommandText = strInset.ToString();
                                cmd.CommandType = CommandType.Text;
                                cmd.Parameters.AddWithValue("@sdate", baidu.sdate);
                                cmd.Parameters.AddWithValue("@service_score", baidu.service_score);
                                cmd.Parameters.AddWithValue("@quality_score", baidu.quality_score);
                                cmd.Parameters.AddWithValue("@aver_time_score", baidu.aver_time_score);
                                cmd.Parameters.AddWithValue("@first_time_score", baidu.first_time_score);
                                cmd.Parameters.AddWithValue("@max_time_score", baidu.max_time_score);
                                cmd.Parameters.AddWithValue("@lose_num_score", baidu.lose_num_score);
                                cmd.Parameters.AddWithValue("@service_bad_score", baidu.service_bad_score);
                                cmd.Parameters.AddWithValue("@service_negative_score", baidu.service_negative_score);
                                cmd.Parameters.AddWithValue("@service_satisfied_score", baidu.service_satisfied_score);
                                cmd.Parameters.AddWithValue("@reply_duplicate_score", baidu.reply_duplicate_score);
                                cmd.Parameters.AddWithValue("@reply_more_contact_score", baidu.reply_more_contact_score);
                                cmd.Parameters.AddWithValue("@reply_invalid_score", baidu.reply_invalid_score);
                                cmd.Parameters.AddWithValue("@reply_satisfied_score", baidu.reply_satisfied_score);
                                cmd.Parameters.AddWithValue("@totalnum", baidu.totalnum);
                                cmd.Parameters.AddWithValue("@oname", baidu.oname);

                                var count = cmd.ExecuteNonQuery();
                                cmd.Parameters.Clear();
                                if (count == 0)
                                {
                                    dbTran.Rollback();
                                    connection.Close();
                                    return false;
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            #region 直接update数据 --修改
                            // The UPDATE matches on the same sdate and oname as the lookup, so
                            // zero affected rows means the row vanished between the two
                            // statements.
                            using (SQLiteCommand cmd = new SQLiteCommand(connection))
                            {
                                cmd.Transaction = dbTran;
                                cmd.CommandText = strUpdate.ToString();
                                cmd.CommandType = CommandType.Text;
                                cmd.Parameters.AddWithValue("@sdate", baidu.sdate);
                                cmd.Parameters.AddWithValue("@service_score", baidu.service_score);
                                cmd.Parameters.AddWithValue("@quality_score", baidu.quality_score);
                                cmd.Parameters.AddWithValue("@aver_time_score", baidu.aver_time_score);
                                cmd.Parameters.AddWithValue("@first_time_score", baidu.first_time_score);
                                cmd.Parameters.AddWithValue("@max_time_score", baidu.max_time_score);
                                cmd.Parameters.AddWithValue("@lose_num_score", baidu.lose_num_score);
                                cmd.Parameters.AddWithValue("@service_bad_score", baidu.service_bad_score);
                                cmd.Parameters.AddWithValue("@service_negative_score", baidu.service_negative_score);
                                cmd.Parameters.AddWithValue("@service_satisfied_score", baidu.service_satisfied_score);
                                cmd.Parameters.AddWithValue("@reply_duplicate_score", baidu.reply_duplicate_score);
                                cmd.Parameters.AddWithValue("@reply_more_contact_score", baidu.reply_more_contact_score);
                                cmd.Parameters.AddWithValue("@reply_invalid_score", baidu.reply_invalid_score);
                                cmd.Parameters.AddWithValue("@reply_satisfied_score", baidu.reply_satisfied_score);
                                cmd.Parameters.AddWithValue("@totalnum", baidu.totalnum);
                                cmd.Parameters.AddWithValue("@oname", baidu.oname);
                                var count = cmd.ExecuteNonQuery();
                                cmd.Parameters.Clear();
                                if (count == 0)
                                {
                                    dbTran.Rollback();
                                    connection.Close();
                                    return false;
                                }
                            }
                            #endregion
                        }
                        #endregion
                    }
                    // Reached only when every record was written successfully.
                    dbTran.Commit();
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                // A write failure is logged, the transaction is not committed, and the flag stays
                // where it was.
                MyDeBug.debug("SyncBaiduQualityAllOperatorData------UpdateData:" + e.ToString());
                return false;
            }
            finally
            {
                // Runs on every exit from the try, including the early returns after a rollback.
                PublicClass.LockFlagExit();
            }
            #endregion

            // Stores the newest source vtime seen before reading started as the month's flag,
            // which becomes dtstart and dtlast on the next call. For an empty month this is
            // MinValue, so the next run starts from dtMonth again.
            FlagData.UpdateFlags(dtMonth, "tb_baiduquality_alloperator", dtLocalLast);
            return true;
        }

        /// <summary>
        /// Worker body for one chunk. It reads the source rows one calendar day at a time and
        /// totals each day per operator. Every path through it, including a read failure, still
        /// appends whatever it collected and sets its event.
        /// </summary>
        private static void ThreadGetBaiduQualityAllOperatorData(object obj)
        {
            // The tuple holds the start, the inclusive end, the worker and the event, in that
            // order.
            var oo = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            var dtbegin = oo.Item1;
            var dtend = oo.Item2;
            var worker = oo.Item3;

            #region 输出格式

            // Turns a null into an empty string and trims everything else. DBNull also ends up
            // empty, because its ToString is empty.
            Func<object, string> FormatOutTrim = (_o) =>
            {
                if (_o == null)
                {
                    return "";
                }
                return _o.ToString().Trim();
            };

            #endregion

            #region sql语句段

            // Both bounds are inclusive, which matches chunk and day ends set at 23:59:59.
            StringBuilder _map = new StringBuilder();
            _map.Append(" SELECT * FROM BaiduQuality ");
            _map.Append(" WHERE vtime>=@StartTime AND vtime<=@EndTime ");

            #endregion

            // Results are gathered locally first, so the shared list is locked only once per
            // thread instead of once per row.
            List<BaiduQualityAllOperator> listBaiduQualityAllOperatorOnce = new List<BaiduQualityAllOperator>();
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    connection.Open();
                    // The event must be set before returning, otherwise WaitAll in the sync method
                    // would block forever.
                    if (worker.CancellationPending)
                    {
                        connection.Close();
                        oo.Item4.Set();
                        return;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(connection))
                    {
                        #region 获取指定时间范围的数据
                        // The same command is reused for every day. Only its parameters change on
                        // each pass of the loop.
                        cmd.CommandText = "PRAGMA cache_size=8000;";
                        cmd.ExecuteScalar();

                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = _map.ToString();
                        // Queries one day per pass, so each day yields its own set of per-operator
                        // totals.
                        while (dtbegin < dtend)
                        {
                            // Cleared each day, so a key identifies one operator within a single
                            // day.
                            Dictionary<string, BaiduQualityAllOperator> dictionaryMMSOperator = new Dictionary<string, BaiduQualityAllOperator>();
                            // Clears the previous day's parameters before this day's pair is
                            // added, otherwise duplicate names would build up on the command.
                            cmd.Parameters.Clear();
                            var tempday = dtbegin.AddDays(1);
                            // Day end is 23:59:59 of dtbegin's day. For example, a start at 14:30
                            // on day 5 reads up to 23:59:59 on day 5, and the next pass starts at
                            // 00:00 on day 6.
                            var time2 = new DateTime(tempday.Year, tempday.Month, tempday.Day, 0, 0, 0).AddSeconds(-1);
                            // Keeps the last day inside the chunk end. For the final chunk this
                            // stops before next month's first midnight.
                            if (time2 > dtend)
                            {
                                time2 = dtend;
                            }
                            var parameters = new[]{
                                            new SQLiteParameter("@StartTime", DbType.Date),
                                            new SQLiteParameter("@EndTime", DbType.Date)
                                          };
                            parameters[0].Value = dtbegin;
                            parameters[1].Value = time2;
                            foreach (var dbparameter in parameters)
                            {
                                cmd.Parameters.Add(dbparameter);
                            }

                            using (DbDataReader dataReader = cmd.ExecuteReader())
                            {
                                while (dataReader.Read())
                                {
                                    // Checked per row, so a large day can be abandoned midway. The
                                    // partial list is discarded because this path returns before
                                    // the merge.
                                    if (worker.CancellationPending)
                                    {
                                        dataReader.Close();
                                        connection.Close();
                                        oo.Item4.Set();
                                        return;
                                    }
                                    // sdate is midnight of the day being read. All rows of this
                                    // pass get the same date.
                                    var aaa = new DateTime(time2.Year, time2.Month, time2.Day, 0, 0, 0);
                                    string Operators = FormatOutTrim(dataReader["Operators"]);
                                    // Rows without any operator text are left out of every total.
                                    if (Operators.Length == 0)
                                    {
                                        continue;
                                    }
                                    // One source row may list several operators separated by '|'.
                                    // Empty pieces from doubled or trailing separators are
                                    // dropped.
                                    string[] Operator = Operators.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (Operator.Length == 0)
                                    {
                                        continue;
                                    }
                                    decimal service_score;
                                    // Unparsable or empty scores count as zero, as in the merge
                                    // step of the sync method.
                                    decimal.TryParse(dataReader["service_score"].ToString(), out service_score);
                                    decimal quality_score;
                                    decimal.TryParse(dataReader["quality_score"].ToString(), out quality_score);
                                    decimal aver_time_score;
                                    decimal.TryParse(dataReader["aver_time_score"].ToString(), out aver_time_score);
                                    decimal first_time_score;
                                    decimal.TryParse(dataReader["first_time_score"].ToString(), out first_time_score);
                                    decimal max_time_score;
                                    decimal.TryParse(dataReader["max_time_score"].ToString(), out max_time_score);
                                    decimal lose_num_score;
                                    decimal.TryParse(dataReader["lose_num_score"].ToString(), out lose_num_score);
                                    decimal service_bad_score;
                                    decimal.TryParse(dataReader["service_bad_score"].ToString(), out service_bad_score);
                                    decimal service_negative_score;
                                    decimal.TryParse(dataReader["service_negative_score"].ToString(), out service_negative_score);
                                    decimal service_satisfied_score;
                                    decimal.TryParse(dataReader["service_satisfied_score"].ToString(), out service_satisfied_score);
                                    decimal reply_duplicate_score;
                                    decimal.TryParse(dataReader["reply_duplicate_score"].ToString(), out reply_duplicate_score);
                                    decimal reply_more_contact_score;
                                    decimal.TryParse(dataReader["reply_more_contact_score"].ToString(), out reply_more_contact_score);
                                    decimal reply_invalid_score;
                                    decimal.TryParse(dataReader["reply_invalid_score"].ToString(), out reply_invalid_score);
                                    decimal reply_satisfied_score;
                                    decimal.TryParse(dataReader["reply_satisfied_score"].ToString(), out reply_satisfied_score);
                                    // Every listed operator receives the row's full scores, not a
                                    // share of them. A row for "A|B" adds its scores to both A and
                                    // B.
                                    foreach (var Op in Operator)
                                    {
                                        if (dictionaryMMSOperator.ContainsKey(Op))
                                        {

                                            dictionaryMMSOperator[Op].service_score += service_score;
                                            dictionaryMMSOperator[Op].quality_score += quality_score;
                                            dictionaryMMSOperator[Op].aver_time_score += aver_time_score;
                                            dictionaryMMSOperator[Op].first_time_score += first_time_score;
                                            dictionaryMMSOperator[Op].max_time_score += max_time_score;
                                            dictionaryMMSOperator[Op].lose_num_score += lose_num_score;
                                            dictionaryMMSOperator[Op].service_bad_score += service_bad_score;
                                            dictionaryMMSOperator[Op].service_negative_score += service_negative_score;
                                            dictionaryMMSOperator[Op].service_satisfied_score += service_satisfied_score;
                                            dictionaryMMSOperator[Op].reply_duplicate_score += reply_duplicate_score;
                                            dictionaryMMSOperator[Op].reply_more_contact_score += reply_more_contact_score;
                                            dictionaryMMSOperator[Op].reply_invalid_score += reply_invalid_score;
                                            dictionaryMMSOperator[Op].reply_satisfied_score += reply_satisfied_score;

                                            // totalnum counts the source rows that contributed to
                                            // this operator's sums for the day.
                                            dictionaryMMSOperator[Op].totalnum += 1;
                                        }
                                        else
                                        {
                                            // The first row for an operator on this day starts its
                                            // totals with a count of one.
                                            var Baidu = new BaiduQualityAllOperator()
                                            {
                                                sdate = aaa,
                                                oname = Op,
                                                service_score = service_score,
                                                quality_score = quality_score,
                                                aver_time_score = aver_time_score,
                                                first_time_score = first_time_score,
                                                max_time_score = max_time_score,
                                                lose_num_score = lose_num_score,
                                                service_bad_score = service_bad_score,
                                                service_negative_score = service_negative_score,
                                                service_satisfied_score = service_satisfied_score,
                                                reply_duplicate_score = reply_duplicate_score,
                                                reply_more_contact_score = reply_more_contact_score,
                                                reply_invalid_score = reply_invalid_score,
                                                reply_satisfied_score = reply_satisfied_score,
                                                totalnum = 1
                                            };
                                            dictionaryMMSOperator.Add(Op, Baidu);
                                        }
                                    }
                                }
                                dataReader.Close();
                            }
                            //抽取时间+1s
                            dtbegin = time2.AddSeconds(1);
                            // Adds this day's per-operator totals. Within a thread each pair of
                            // day and operator is added at most once.
                            listBaiduQualityAllOperatorOnce.AddRange(dictionaryMMSOperator.Values.ToList());
                            // Forces a collection after each day, so each day's reader and
                            // dictionary are freed before the next day is read.
                            GC.Collect();
                        }
                        #endregion
                    }
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                // A read failure is only logged. Totals from days that finished are still merged
                // below, and the event is still set.
                MyDeBug.debug("ThreadGetBaiduQualityAllOperatorData------GetOperatorInJSON:" + e.ToString());
            }
            try
            {
                // Several worker threads append to the same static list at the same time, so the
                // append is serialized by the class's lock.
                LockFlagEnter();
                m_listBaiduQualityAllOperator.AddRange(listBaiduQualityAllOperatorOnce);
            }
            finally
            {
                LockFlagExit();
            }
            // Signals the sync method that this chunk's results are in the shared list.
            oo.Item4.Set();
        }

        #endregion
    }
}
