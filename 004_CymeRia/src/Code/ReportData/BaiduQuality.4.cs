/*
 * Builds per-day, per-area totals of the BaiduQuality history rows for one month and merges them
 * into the tb_baiduquality_area table of the cache database. SyncBaiduQualityAreaData reads the
 * resume flag and the month's newest vtime, splits the rest of the month into chunks, and starts
 * one ThreadGetBaiduQualityArea thread per chunk. Each thread reads its chunk one day at a time,
 * groups rows by area and appends its results to the shared m_listBaiduQualityArea under a lock,
 * then signals its own event. After all events are set, the caller writes the list in one
 * transaction, inserting new rows or adding to stored ones, and finally saves the newest vtime as
 * the next flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Threading;
using System.ComponentModel;

namespace CymeRia.Code.ReportData
{
    public partial class BaiduQuality
    {
        /// <summary>
        /// Returns true when the cache is up to date, and false on cancellation, on any caught
        /// exception, or when a write touches zero rows. The work runs in a fixed order: read the
        /// flag, query MAX(vtime), fetch in parallel, write to the cache, update the flag. The flag
        /// is updated only after the cache transaction commits.
        /// </summary>
        public bool SyncBaiduQualityAreaData(DateTime dtMonth, BackgroundWorker worker)
        {
            // Without a stored flag the fetch starts at dtMonth itself, not at the first of the
            // month, and maxTimeFlag stays MinValue, which later sends every row straight to the
            // insert path.
            DateTime queryStartTime = dtMonth;
            DateTime maxTimeFlag = DateTime.MinValue;

            object objFlag = FlagData.GetFlag(dtMonth, Code.ReportModel.ReportType.BaiduQualityArea, Code.ReportModel.TimeType.Date);
            // A non-null, non-MinValue flag is the newest vtime saved by an earlier run, so both
            // the fetch start and the merge test resume from it.
            if (objFlag != null && (DateTime)objFlag != DateTime.MinValue)
            {
                queryStartTime = (DateTime)objFlag;
                maxTimeFlag = (DateTime)objFlag;
            }

            // The month window is half-open, for example dtMonth Mar 17 10:00 gives startday Mar 1
            // 00:00 and endday Apr 1 00:00.
            DateTime startday = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0);
            DateTime endday = startday.AddMonths(1);//不包含该条数据

            DateTime maxtime = DateTime.MinValue;

            // MAX over no rows yields NULL, which the reader returns as DBNull with an empty
            // ToString, so the length test below leaves maxtime at MinValue for an empty month.
            string sql = "SELECT MAX(vtime) AS maxtime FROM BaiduQuality WHERE vtime>=@StartTime AND vtime<@EndTime";
            SQLiteParameter[] parameters ={
                    new SQLiteParameter("@StartTime",DbType.Date),
                    new SQLiteParameter("@EndTime",DbType.Date)};
            parameters[0].Value = startday;
            parameters[1].Value = endday;
            try
            {
                // The history database is opened with its password. The using block disposes the
                // connection on every exit, including the early returns.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Cancellation is checked once the connection is open, before any query runs.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        return false;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {

                        cmd.CommandText = "PRAGMA cache_size=8000;";
                        cmd.ExecuteScalar();

                        cmd.CommandText = sql;
                        cmd.CommandType = CommandType.Text;

                        foreach (SQLiteParameter pm in parameters)
                        {
                            cmd.Parameters.Add(pm);
                        }
                        using (SQLiteDataReader sdr = cmd.ExecuteReader())
                        {
                            if (sdr.Read())
                            {
                                // This guards both a missing value and the DBNull case before
                                // parsing.
                                if (sdr["maxtime"] != null && sdr["maxtime"].ToString().Length > 0)
                                {
                                    maxtime = DateTime.Parse(sdr["maxtime"].ToString());
                                }
                            }
                            sdr.Close();
                        }
                    }
                    //如果没有最新数据更新，直接返回
                    if (maxtime == queryStartTime)
                    {
                        // maxtime equal to the resume point means nothing newer has arrived since
                        // the last run, so the method returns true without touching the cache or
                        // the flag. With no flag and an empty month, maxtime is MinValue and the
                        // fetch still runs and finds nothing.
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
                // The failure is logged and false returned before any worker thread has been
                // started.
                MyDeBug.debug("SyncBaiduQualityAreaData------GetData:" + ex.ToString());
                return false;
            }

            // Each chunk runs from its start to 23:59:59 of the day five days later, so a chunk
            // that begins at midnight spans six calendar days.
            int days = 5;//每个线程按天查询的数量


            // The shared list is replaced before any thread starts, so results of an earlier call
            // are dropped. Workers only append to it, and only while holding the lock.
            m_listBaiduQualityArea = new List<BaiduQualityArea>();
            // Each thread gets its own event, so WaitAll below returns only after every chunk has
            // signalled.
            List<EventWaitHandle> allMres = new List<EventWaitHandle>();
            while (queryStartTime < endday)
            {
                // Example: start Mar 1 00:00 gives middleday Mar 6 00:00 and queryEndTime Mar 7
                // 00:00, so middletime is Mar 6 23:59:59. A mid-day start such as Mar 10 14:30
                // still ends at Mar 15 23:59:59.
                DateTime middleday = queryStartTime.AddDays(days);
                DateTime queryEndTime = new DateTime(middleday.Year, middleday.Month, middleday.Day, 0, 0, 0);
                queryEndTime = queryEndTime.AddDays(1);
                DateTime middletime = queryEndTime.AddSeconds(-1);
                // The last chunk is cut at endday. For March, the chunk starting Mar 31 would end
                // Apr 5 23:59:59 and becomes Apr 1 00:00. The thread's strict day loop stops
                // before reading that instant.
                if (middletime > endday)
                    middletime = endday;

                ManualResetEvent mre = new ManualResetEvent(false);
                allMres.Add(mre);
                Thread thrd = new Thread(new ParameterizedThreadStart(ThreadGetBaiduQualityArea));
                // The tuple order (start, end, worker, event) must match the unpacking in
                // ThreadGetBaiduQualityArea.
                thrd.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(queryStartTime, middletime, worker, mre));

                // The next chunk starts one second after the previous inclusive end, so chunks
                // never overlap. After a clamped chunk the start is endday plus one second and the
                // loop ends.
                queryStartTime = middletime.AddSeconds(1);
            }

            WaitHandle[] waitHandle = allMres.ToArray();
            // This blocks until every worker sets its event. Every exit path in the worker,
            // including cancellation and exceptions, sets it.
            WaitHandle.WaitAll(waitHandle);

            // On cancellation the workers may have returned early with part of their data, so
            // nothing is written and the flag is left unchanged.
            if (worker.CancellationPending)
            {
                return false;
            }

            try
            {
                // The lock is held for the whole cache write and released in the finally block,
                // including on the early returns inside the loop.
                PublicClass.LockFlagEnter();
                string cachefilename = PublicClass.GetCacheFile();

                StringBuilder str_select = new StringBuilder();
                StringBuilder str_insert = new StringBuilder();
                StringBuilder str_update = new StringBuilder();
                //缓存文件进行更新
                str_select.Append(" SELECT * FROM tb_baiduquality_area WHERE sdate=@sdate AND area=@area  ");
                str_insert.Append(" INSERT INTO tb_baiduquality_area ([sdate],[service_score],[quality_score],[aver_time_score],[first_time_score],[max_time_score],[lose_num_score],[service_bad_score],[service_negative_score],[service_satisfied_score],[reply_duplicate_score],[reply_more_contact_score],[reply_invalid_score],[reply_satisfied_score],[totalnum],[area] ) values(@sdate,@service_score,@quality_score,@aver_time_score,@first_time_score ,@max_time_score,@lose_num_score ,@service_bad_score,@service_negative_score,@service_satisfied_score ,@reply_duplicate_score ,@reply_more_contact_score,@reply_invalid_score ,@reply_satisfied_score,@totalnum,@area ) ");
                // sdate and area act as the row key. The update rewrites every total but never
                // those two columns.
                str_update.Append(" UPDATE tb_baiduquality_area SET service_score=@service_score,quality_score=@quality_score,aver_time_score=@aver_time_score,first_time_score =@first_time_score ,max_time_score=@max_time_score,lose_num_score =@lose_num_score ,service_bad_score=@service_bad_score,service_negative_score=@service_negative_score,service_satisfied_score =@service_satisfied_score ,reply_duplicate_score =@reply_duplicate_score ,reply_more_contact_score=@reply_more_contact_score,reply_invalid_score =@reply_invalid_score ,reply_satisfied_score=@reply_satisfied_score,totalnum =@totalnum  WHERE sdate=@sdate AND area=@area ");

                // The cache database is opened without a password, unlike the history file.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(cachefilename)))
                {
                    conn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {

                        // Turning synchronous off stops SQLite from waiting for the disk to flush
                        // on this connection, so the writes below run faster.
                        cmd.CommandText = "PRAGMA synchronous = OFF;";
                        cmd.ExecuteScalar();
                    }

                    // All inserts and updates share this transaction, so a run either commits
                    // every record or rolls back on the first cancellation or zero-row write.
                    SQLiteTransaction tran = conn.BeginTransaction();
                    
                        // Chunks end at day boundaries and each day is grouped by area, so each
                        // (sdate, area) pair occurs once in the list.
                        foreach (BaiduQualityArea baiduquality in m_listBaiduQualityArea)
                        {
                            bool isnew = true;
                            // Cancellation during the write rolls back everything written in this
                            // run.
                            if (worker.CancellationPending)
                            {
                                tran.Rollback();
                                conn.Close();
                                return false;
                            }
                            //不连续数据，直接插入
                            if (maxTimeFlag == DateTime.MinValue || maxTimeFlag.AddDays(1) < baiduquality.sdate)
                            {
                                // This path is taken when there is no flag, or when the record's
                                // day is more than one day past the flag. With flag Mar 10 14:30,
                                // the test value is Mar 11 14:30, so Mar 12 00:00 is inserted
                                // directly while Mar 10 and Mar 11 take the merge path below.
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = tran;
                                    cmd.CommandText = str_insert.ToString();
                                    cmd.CommandType = CommandType.Text;

                                    cmd.Parameters.AddWithValue("@sdate", baiduquality.sdate);
                                    cmd.Parameters.AddWithValue("@service_score", baiduquality.service_score);
                                    cmd.Parameters.AddWithValue("@quality_score", baiduquality.quality_score);
                                    cmd.Parameters.AddWithValue("@aver_time_score", baiduquality.aver_time_score);
                                    cmd.Parameters.AddWithValue("@first_time_score", baiduquality.first_time_score);
                                    cmd.Parameters.AddWithValue("@max_time_score", baiduquality.max_time_score);
                                    cmd.Parameters.AddWithValue("@lose_num_score", baiduquality.lose_num_score);
                                    cmd.Parameters.AddWithValue("@service_bad_score", baiduquality.service_bad_score);
                                    cmd.Parameters.AddWithValue("@service_negative_score", baiduquality.service_negative_score);
                                    cmd.Parameters.AddWithValue("@service_satisfied_score", baiduquality.service_satisfied_score);
                                    cmd.Parameters.AddWithValue("@reply_duplicate_score", baiduquality.reply_duplicate_score);
                                    cmd.Parameters.AddWithValue("@reply_more_contact_score", baiduquality.reply_more_contact_score);
                                    cmd.Parameters.AddWithValue("@reply_invalid_score", baiduquality.reply_invalid_score);
                                    cmd.Parameters.AddWithValue("@reply_satisfied_score", baiduquality.reply_satisfied_score);
                                    cmd.Parameters.AddWithValue("@totalnum", baiduquality.totalnum);
                                    cmd.Parameters.AddWithValue("@area", baiduquality.area);

                                    // A zero count is treated as failure. The whole transaction is
                                    // rolled back and false is returned, so the flag is not
                                    // advanced.
                                    int rcount = cmd.ExecuteNonQuery();
                                    cmd.Parameters.Clear();
                                    if (rcount == 0)
                                    {
                                        tran.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // These are days the previous run may already have stored, so the
                                // existing row for the same day and area is looked up first.
                                SQLiteParameter[] rowParameters ={
				    	        new SQLiteParameter("@sdate",DbType.Date),
                                new SQLiteParameter("@area",DbType.String)};
                                rowParameters[0].Value = baiduquality.sdate;
                                rowParameters[1].Value = baiduquality.area;

                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = tran;
                                    cmd.CommandText = str_select.ToString();
                                    cmd.CommandType = CommandType.Text;
                                    foreach (SQLiteParameter pm in rowParameters)
                                    {
                                        cmd.Parameters.Add(pm);
                                    }

                                    using (SQLiteDataReader sdr = cmd.ExecuteReader())
                                    {
                                        if (sdr.Read())
                                        {
                                            // A found row means the new totals are only the part
                                            // after the flag. Stored values that fail to parse
                                            // count as zero.
                                            isnew = false;
                                            decimal service_score;
                                            decimal.TryParse(sdr["service_score"].ToString(), out service_score);
                                            decimal quality_score;
                                            decimal.TryParse(sdr["quality_score"].ToString(), out quality_score);
                                            decimal aver_time_score;
                                            decimal.TryParse(sdr["aver_time_score"].ToString(), out aver_time_score);
                                            decimal first_time_score;
                                            decimal.TryParse(sdr["first_time_score"].ToString(), out first_time_score);
                                            decimal max_time_score;
                                            decimal.TryParse(sdr["max_time_score"].ToString(), out max_time_score);
                                            decimal lose_num_score;
                                            decimal.TryParse(sdr["lose_num_score"].ToString(), out lose_num_score);
                                            decimal service_bad_score;
                                            decimal.TryParse(sdr["service_bad_score"].ToString(), out service_bad_score);
                                            decimal service_negative_score;
                                            decimal.TryParse(sdr["service_negative_score"].ToString(), out service_negative_score);
                                            decimal service_satisfied_score;
                                            decimal.TryParse(sdr["service_satisfied_score"].ToString(), out service_satisfied_score);
                                            decimal reply_duplicate_score;
                                            decimal.TryParse(sdr["reply_duplicate_score"].ToString(), out reply_duplicate_score);
                                            decimal reply_more_contact_score;
                                            decimal.TryParse(sdr["reply_more_contact_score"].ToString(), out reply_more_contact_score);
                                            decimal reply_invalid_score;
                                            decimal.TryParse(sdr["reply_invalid_score"].ToString(), out reply_invalid_score);
                                            decimal reply_satisfied_score;
                                            decimal.TryParse(sdr["reply_satisfied_score"].ToString(), out reply_satisfied_score);
                                            int totalnum;
                                            int.TryParse(sdr["totalnum"].ToString(), out totalnum);

                                            // The stored totals are added into the in-memory
                                            // record, so the update below writes the combined
                                            // sums, and totalnum becomes the combined row count.
                                            baiduquality.service_score += service_score;
                                            baiduquality.quality_score += quality_score;
                                            baiduquality.aver_time_score += aver_time_score;
                                            baiduquality.first_time_score += first_time_score;
                                            baiduquality.max_time_score += max_time_score;
                                            baiduquality.lose_num_score += lose_num_score;
                                            baiduquality.service_bad_score += service_bad_score;
                                            baiduquality.service_negative_score += service_negative_score;
                                            baiduquality.service_satisfied_score += service_satisfied_score;
                                            baiduquality.reply_duplicate_score += reply_duplicate_score;
                                            baiduquality.reply_more_contact_score += reply_more_contact_score;
                                            baiduquality.reply_invalid_score += reply_invalid_score;
                                            baiduquality.reply_satisfied_score += reply_satisfied_score;
                                            baiduquality.totalnum += totalnum;
                                        }
                                        sdr.Close();
                                    }
                                }
                                // No stored row exists for this day and area, for example the day
                                // after the flag, so it is inserted like a new record.
                                if (isnew)
                                {
                                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                    {
                                        cmd.Transaction = tran;
                                        cmd.CommandText = str_insert.ToString();
                                        cmd.CommandType = CommandType.Text;

                                        cmd.Parameters.AddWithValue("@sdate", baiduquality.sdate);
                                        cmd.Parameters.AddWithValue("@service_score", baiduquality.service_score);
                                        cmd.Parameters.AddWithValue("@quality_score", baiduquality.quality_score);
                                        cmd.Parameters.AddWithValue("@aver_time_score", baiduquality.aver_time_score);
                                        cmd.Parameters.AddWithValue("@first_time_score", baiduquality.first_time_score);
                                        cmd.Parameters.AddWithValue("@max_time_score", baiduquality.max_time_score);
                                        cmd.Parameters.AddWithValue("@lose_num_score", baiduquality.lose_num_score);
                                        cmd.Parameters.AddWithValue("@service_bad_score", baiduquality.service_bad_score);
                                        cmd.Parameters.AddWithValue("@service_negative_score", baiduquality.service_negative_score);
                                        cmd.Parameters.AddWithValue("@service_satisfied_score", baiduquality.service_satisfied_score);
                                        cmd.Parameters.AddWithValue("@reply_duplicate_score", baiduquality.reply_duplicate_score);
                                        cmd.Parameters.AddWithValue("@reply_more_contact_score", baiduquality.reply_more_contact_score);
                                        cmd.Parameters.AddWithValue("@reply_invalid_score", baiduquality.reply_invalid_score);
                                        cmd.Parameters.AddWithValue("@reply_satisfied_score", baiduquality.reply_satisfied_score);
                                        cmd.Parameters.AddWithValue("@totalnum", baiduquality.totalnum);
                                        cmd.Parameters.AddWithValue("@area", baiduquality.area);

                                        int rcount = cmd.ExecuteNonQuery();
                                        cmd.Parameters.Clear();
                                        if (rcount == 0)
                                        {
                                            tran.Rollback();
                                            conn.Close();
                                            return false;
                                        }
                                    }
                                }
                                else
                                {
                                    // The update writes the combined totals back to the existing
                                    // row.
                                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                    {
                                        cmd.Transaction = tran;
                                        cmd.CommandText = str_update.ToString();
                                        cmd.CommandType = CommandType.Text;

                                        cmd.Parameters.AddWithValue("@sdate", baiduquality.sdate);
                                        cmd.Parameters.AddWithValue("@service_score", baiduquality.service_score);
                                        cmd.Parameters.AddWithValue("@quality_score", baiduquality.quality_score);
                                        cmd.Parameters.AddWithValue("@aver_time_score", baiduquality.aver_time_score);
                                        cmd.Parameters.AddWithValue("@first_time_score", baiduquality.first_time_score);
                                        cmd.Parameters.AddWithValue("@max_time_score", baiduquality.max_time_score);
                                        cmd.Parameters.AddWithValue("@lose_num_score", baiduquality.lose_num_score);
                                        cmd.Parameters.AddWithValue("@service_bad_score", baiduquality.service_bad_score);
                                        cmd.Parameters.AddWithValue("@service_negative_score", baiduquality.service_negative_score);
                                        cmd.Parameters.AddWithValue("@service_satisfied_score", baiduquality.service_satisfied_score);
                                        cmd.Parameters.AddWithValue("@reply_duplicate_score", baiduquality.reply_duplicate_score);
                                        cmd.Parameters.AddWithValue("@reply_more_contact_score", baiduquality.reply_more_contact_score);
                                        cmd.Parameters.AddWithValue("@reply_invalid_score", baiduquality.reply_invalid_score);
                                        cmd.Parameters.AddWithValue("@reply_satisfied_score", baiduquality.reply_satisfied_score);
                                        cmd.Parameters.AddWithValue("@totalnum", baiduquality.totalnum);
                                        cmd.Parameters.AddWithValue("@area", baiduquality.area);

                                        int rcount = cmd.ExecuteNonQuery();
                                        cmd.Parameters.Clear();
                                        if (rcount == 0)
                                        {
                                            tran.Rollback();
                                            conn.Close();
                                            return false;
                                        }
                                    }
                                }
                            }
                        }

                        // Commit happens only after every record has been written without a
                        // failure.
                        tran.Commit();
                        conn.Close();
                    }
                
            }
            catch (Exception ex)
            {
                // The exception is logged and false returned. The lock is still released in
                // finally, and the flag is not updated, so the next run resumes from the old
                // point.
                MyDeBug.debug("SyncBaiduQualityAreaData------UpdateData:" + ex.ToString());
                return false;
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            // The newest vtime of the month becomes the resume point and merge threshold for the
            // next call.
            FlagData.UpdateFlags(dtMonth, "tb_baiduquality_area", maxtime);

            return true;

        }
        /// <summary>
        /// Worker thread for one chunk. It reads the chunk from the history database one day at a
        /// time and sums each score column per area into one BaiduQualityArea per day. It adds the
        /// results to the shared list under the lock and always sets the tuple's event at the end,
        /// so the waiting caller can continue.
        /// </summary>
        private static void ThreadGetBaiduQualityArea(object obj)
        {
            // The cast relies on the exact tuple type built by SyncBaiduQualityAreaData.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> t = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime queryStartTime = t.Item1;
            DateTime queryEndTime = t.Item2;
            BackgroundWorker worker = t.Item3;

            StringBuilder str_sql = new StringBuilder();
            //获取数据放入缓存文件中
            str_sql.Append(" SELECT * FROM BaiduQuality ");
            // Both bounds are inclusive, which is why each day's end is set to 23:59:59 rather
            // than the next midnight.
            str_sql.Append(" WHERE vtime>=@StartTime AND vtime<=@EndTime ");

            // Results stay in a local list until the end, so the shared list is locked only once
            // per thread.
            List<BaiduQualityArea> list_result = new List<BaiduQualityArea>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // The event must be set before returning, or WaitAll in the caller would block
                    // forever.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        t.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // As in the caller, the page cache is enlarged for this connection. The
                        // SQL text is set once and only the parameters change per day.
                        cmd.CommandText = "PRAGMA cache_size=8000;";
                        cmd.ExecuteScalar();

                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = str_sql.ToString();

                        // Example: chunk Mar 1 00:00 to Mar 6 23:59:59 runs six passes, Mar 1
                        // 00:00–23:59:59 through Mar 6 00:00–23:59:59. The strict test then stops
                        // at Mar 7 00:00.
                        while (queryStartTime < queryEndTime)
                        {
                            // A fresh dictionary per day keeps the grouping to one day, so each
                            // area yields at most one record per day.
                            Dictionary<string, BaiduQualityArea> dt_dict = new Dictionary<string, BaiduQualityArea>();
                            // The previous day's parameter objects are removed before the new pair
                            // is added.
                            cmd.Parameters.Clear();

                            DateTime middleday = queryStartTime.AddDays(1);
                            // middletime is 23:59:59 of the day containing queryStartTime, for
                            // example Mar 10 14:30 gives Mar 10 23:59:59, and it is then cut at
                            // the chunk end.
                            DateTime middletime = new DateTime(middleday.Year, middleday.Month, middleday.Day, 0, 0, 0).AddSeconds(-1);
                            if (middletime > queryEndTime)
                                middletime = queryEndTime;

                            SQLiteParameter[] parameters ={
                                new SQLiteParameter("@StartTime",DbType.Date),
                                new SQLiteParameter("@EndTime",DbType.Date)};
                            parameters[0].Value = queryStartTime;
                            parameters[1].Value = middletime;

                            foreach (SQLiteParameter pm in parameters)
                            {
                                cmd.Parameters.Add(pm);
                            }
                            using (SQLiteDataReader sdr = cmd.ExecuteReader())
                            {
                                while (sdr.Read())
                                {
                                    // Cancellation is checked on every row, and the event is set
                                    // before returning early.
                                    if (worker.CancellationPending)
                                    {
                                        sdr.Close();
                                        conn.Close();
                                        t.Item4.Set();
                                        return;
                                    }

                                    BaiduQualityArea baiduquality = new BaiduQualityArea();
                                    // Every row in this pass is stamped with midnight of the day
                                    // being read, which is the sdate used as the day key in the
                                    // cache table.
                                    DateTime dt_vtime = new DateTime(middletime.Year, middletime.Month, middletime.Day, 0, 0, 0);
                                    // The area key comes from CheckAreaName applied to the row's
                                    // ipfrom value, so rows whose values map to the same name are
                                    // summed together.
                                    string area = CheckAreaName(sdr["ipfrom"].ToString());

                                    baiduquality.sdate = dt_vtime;
                                    baiduquality.area = area;

                                    decimal service_score;
                                    // TryParse leaves a value at zero when the column is null or
                                    // not numeric, so such rows add nothing to that score but
                                    // still count in totalnum.
                                    decimal.TryParse(sdr["service_score"].ToString(), out service_score);
                                    decimal quality_score;
                                    decimal.TryParse(sdr["quality_score"].ToString(), out quality_score);
                                    decimal aver_time_score;
                                    decimal.TryParse(sdr["aver_time_score"].ToString(), out aver_time_score);
                                    decimal first_time_score;
                                    decimal.TryParse(sdr["first_time_score"].ToString(), out first_time_score);
                                    decimal max_time_score;
                                    decimal.TryParse(sdr["max_time_score"].ToString(), out max_time_score);
                                    decimal lose_num_score;
                                    decimal.TryParse(sdr["lose_num_score"].ToString(), out lose_num_score);
                                    decimal service_bad_score;
                                    decimal.TryParse(sdr["service_bad_score"].ToString(), out service_bad_score);
                                    decimal service_negative_score;
                                    decimal.TryParse(sdr["service_negative_score"].ToString(), out service_negative_score);
                                    decimal service_satisfied_score;
                                    decimal.TryParse(sdr["service_satisfied_score"].ToString(), out service_satisfied_score);
                                    decimal reply_duplicate_score;
                                    decimal.TryParse(sdr["reply_duplicate_score"].ToString(), out reply_duplicate_score);
                                    decimal reply_more_contact_score;
                                    decimal.TryParse(sdr["reply_more_contact_score"].ToString(), out reply_more_contact_score);
                                    decimal reply_invalid_score;
                                    decimal.TryParse(sdr["reply_invalid_score"].ToString(), out reply_invalid_score);
                                    decimal reply_satisfied_score;
                                    decimal.TryParse(sdr["reply_satisfied_score"].ToString(), out reply_satisfied_score);

                                    // Scores are summed per area, and totalnum counts source rows.
                                    // Two rows for one area on one day give totalnum 2 with each
                                    // score the sum of both.
                                    if (dt_dict.ContainsKey(area))
                                    {
                                        dt_dict[area].service_score += service_score;
                                        dt_dict[area].quality_score += quality_score;
                                        dt_dict[area].aver_time_score += aver_time_score;
                                        dt_dict[area].first_time_score += first_time_score;
                                        dt_dict[area].max_time_score += max_time_score;
                                        dt_dict[area].lose_num_score += lose_num_score;
                                        dt_dict[area].service_bad_score += service_bad_score;
                                        dt_dict[area].service_negative_score += service_negative_score;
                                        dt_dict[area].service_satisfied_score += service_satisfied_score;
                                        dt_dict[area].reply_duplicate_score += reply_duplicate_score;
                                        dt_dict[area].reply_more_contact_score += reply_more_contact_score;
                                        dt_dict[area].reply_invalid_score += reply_invalid_score;
                                        dt_dict[area].reply_satisfied_score += reply_satisfied_score;
                                        dt_dict[area].totalnum += 1;
                                    }
                                    else
                                    {
                                        BaiduQualityArea bqtmp = new BaiduQualityArea()
                                        {
                                            sdate = dt_vtime,
                                            area = area,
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
                                        dt_dict.Add(area, bqtmp);
                                    }
                                }
                                sdr.Close();
                            }
                            // The next pass starts one second after this day's 23:59:59, which is
                            // the following midnight.
                            queryStartTime = middletime.AddSeconds(1);
                            // The day's per-area records are appended only after the day's reader
                            // has finished.
                            list_result.AddRange(Enumerable.ToList(dt_dict.Values));
                            // A full garbage collection is forced after each day's pass.
                            GC.Collect();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. Days already finished remain in
                // list_result and are still merged below, so a failed chunk can yield partial
                // data.
                MyDeBug.debug("BaiduQuality------ThreadGetBaiduQualityArea:" + ex.ToString());
            }

            try
            {
                // The shared list is appended to under the lock, because other worker threads may
                // be appending at the same time.
                LockFlagEnter();
                m_listBaiduQualityArea.AddRange(list_result);
            }
            finally
            {
                LockFlagExit();
            }

            // This signal releases the caller's WaitAll once every other chunk has also signalled.
            t.Item4.Set();
        }

    }
}
