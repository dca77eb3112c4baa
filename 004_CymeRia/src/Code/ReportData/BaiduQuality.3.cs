/*
 * Builds day-by-day quality score JSON from the local cache database, and copies per-account
 * quality totals from the password-protected history database into the cache one month at a time.
 * StartSyncBaiduQualityAccountData turns a date range into first-of-month values and calls
 * SyncBaiduQualityAccountData for each month. That method reads a saved resume time, compares it
 * with the latest history timestamp in the month, and splits the rest of the month into day
 * chunks. Each chunk runs on its own thread and signals a wait handle when done. The field
 * m_listBaiduQualityeAccount is replaced with an empty list before the threads start and is read
 * only after every handle is set. Its rows are then merged into tb_baiduquality_account in one
 * transaction under the flag lock, and the resume time is advanced only after that commit.
 */
using CymeRia.Code.ReportModel;
using Net.HtmlUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    public partial class BaiduQuality
    {
        /// <summary>
        /// Returns {"data":[...]} with one object per day, ordered by date, holding the summed
        /// scores for that day. Both ends of the range are inclusive. Days with no rows still
        /// appear with zeros. If the query fails, the method still returns the days it already has.
        /// The worker argument is not read here.
        /// </summary>
        public string GetBaiduQualityDayJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            StringBuilder strSql = new StringBuilder();

            // Both bounds are inclusive and are compared with values bound as DbType.Date. Several
            // rows for the same day are all returned and are summed below.
            strSql.Append(" SELECT * FROM tb_baiduquality_day WHERE sdate>=@StartDate AND sdate<=@EndTime ");

            SQLiteParameter[] parameters = 
            { 
                new SQLiteParameter("@StartDate", System.Data.DbType.Date), 
                new SQLiteParameter("@EndTime", System.Data.DbType.Date) 
            };
            parameters[0].Value = dtStart;
            parameters[1].Value = dtEnd;

            // The dictionary is keyed by day so that rows for one date fold into a single entry.
            // It is pre-filled so that days with no data still reach the JSON with zero scores.
            Dictionary<DateTime, BaiduQualityDay> DicDay = new Dictionary<DateTime, BaiduQualityDay>();

            int iDays = 0;
            // Because this is a do-while, dtStart is always added, even when dtEnd is earlier.
            // With dtEnd two days after dtStart, the loop adds keys dtStart, dtStart+1 and
            // dtStart+2 and then stops. The keys keep whatever time of day dtStart carries.
            do
            {
                BaiduQualityDay objDay = new BaiduQualityDay()
                { 
                    sdate = dtStart.AddDays(iDays),

                    service_score = 0,
                    quality_score = 0,
                    aver_time_score = 0,
                    first_time_score = 0,
                    max_time_score = 0,
                    lose_num_score = 0,
                    service_bad_score = 0,
                    service_negative_score = 0,
                    service_satisfied_score = 0,
                    reply_duplicate_score = 0,
                    reply_more_contact_score = 0,
                    reply_invalid_score = 0,
                    reply_satisfied_score = 0,
                    totalnum = 0
                };

                DicDay.Add(dtStart.AddDays(iDays), objDay);
                iDays++;
            }
            while (dtStart.AddDays(iDays) <= dtEnd);

            try
            {
                // This reads the same cache file that SyncBaiduQualityAccountData writes its
                // account rows into.
                string strConnectionString = PublicClass.GetCacheFile();
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strConnectionString)))
                {
                    conn.Open();

                    using (SQLiteCommand comm = new SQLiteCommand(conn))
                    {
                        comm.CommandText = strSql.ToString();
                        comm.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in parameters)
                        {
                            comm.Parameters.Add(parameter);
                        }
                        using (DbDataReader dr = comm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Each column is read through its string form. A null or
                                // unparsable value makes TryParse leave the out variable at zero,
                                // so that column adds nothing instead of throwing. The same
                                // pattern repeats for every score and for totalnum.
                                decimal service_score;
                                decimal.TryParse(dr["service_score"].ToString(), out service_score);

                                decimal quality_score;
                                decimal.TryParse(dr["quality_score"].ToString(), out quality_score);

                                decimal aver_time_score;
                                decimal.TryParse(dr["aver_time_score"].ToString(), out aver_time_score);

                                decimal first_time_score;
                                decimal.TryParse(dr["first_time_score"].ToString(), out first_time_score);

                                decimal max_time_score;
                                decimal.TryParse(dr["max_time_score"].ToString(), out max_time_score);

                                decimal lose_num_score;
                                decimal.TryParse(dr["lose_num_score"].ToString(), out lose_num_score);

                                decimal service_bad_score;
                                decimal.TryParse(dr["service_bad_score"].ToString(), out service_bad_score);

                                decimal service_negative_score;
                                decimal.TryParse(dr["service_negative_score"].ToString(), out service_negative_score);

                                decimal service_satisfied_score;
                                decimal.TryParse(dr["service_satisfied_score"].ToString(), out service_satisfied_score);

                                decimal reply_duplicate_score;
                                decimal.TryParse(dr["reply_duplicate_score"].ToString(), out reply_duplicate_score);

                                decimal reply_more_contact_score;
                                decimal.TryParse(dr["reply_more_contact_score"].ToString(), out reply_more_contact_score);

                                decimal reply_invalid_score;
                                decimal.TryParse(dr["reply_invalid_score"].ToString(), out reply_invalid_score);

                                decimal reply_satisfied_score;
                                decimal.TryParse(dr["reply_satisfied_score"].ToString(), out reply_satisfied_score);

                                int totalnum;
                                int.TryParse(dr["totalnum"].ToString(), out totalnum);

                                // An empty sdate skips the parse. An empty or unparsable value
                                // leaves MinValue, and the next check drops the row.
                                string strtime = dr["sdate"].ToString();
                                DateTime dtTime = DateTime.MinValue;
                                if (strtime.Length > 0)
                                {
                                    DateTime.TryParse(strtime, out dtTime);
                                }

                                if (dtTime == DateTime.MinValue)
                                {
                                    continue;
                                }
                                // The time of day is cut off, so rows stamped at any hour land on
                                // their day's key.
                                DateTime dt = new DateTime(dtTime.Year, dtTime.Month, dtTime.Day, 0, 0, 0);
                                // A day seen before has each field added to its running total. For
                                // example, two rows of 3 and 4 for one day give 7.
                                if (DicDay.ContainsKey(dt))
                                {
                                    DicDay[dt].service_score += service_score;
                                    DicDay[dt].quality_score += quality_score;
                                    DicDay[dt].aver_time_score += aver_time_score;
                                    DicDay[dt].first_time_score += first_time_score;
                                    DicDay[dt].max_time_score += max_time_score;
                                    DicDay[dt].lose_num_score += lose_num_score;
                                    DicDay[dt].service_bad_score += service_bad_score;
                                    DicDay[dt].service_negative_score += service_negative_score;
                                    DicDay[dt].service_satisfied_score += service_satisfied_score;
                                    DicDay[dt].reply_duplicate_score += reply_duplicate_score;
                                    DicDay[dt].reply_more_contact_score += reply_more_contact_score;
                                    DicDay[dt].reply_invalid_score += reply_invalid_score;
                                    DicDay[dt].reply_satisfied_score += reply_satisfied_score;
                                    DicDay[dt].totalnum += totalnum;
                                }
                                else
                                {
                                    // A date with no pre-filled key gets a new entry built from
                                    // this row alone. Later rows for the same date then sum into
                                    // that entry.
                                    BaiduQualityDay objDay = new BaiduQualityDay()
                                    {
                                        sdate = dt,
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
                                        totalnum = totalnum
                                    };
                                    DicDay.Add(dt, objDay);
                                }
                            }
                            dr.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // Errors are only logged. Control falls through to the JSON build, so the caller
                // gets whatever was summed before the failure, plus zeros for the remaining days.
                MyDeBug.debug("GetVoiceDayJSON:" + e.ToString());
            }

            // Dictionary enumeration order is not defined, so the entries are sorted by date
            // before output.
            List<BaiduQualityDay> lstDay = DicDay.Values.ToList().OrderBy(p => p.sdate).ToList();
            // The JSON is built by hand. Every number is written as a quoted string using its
            // default ToString, and dates use the yyyy-MM-dd format. The pre-fill guarantees at
            // least one object, so the array is never empty.
            string strDT = string.Join(",",lstDay.Select(p => 
                "{\"dt\":\"" + p.sdate.ToString("yyyy-MM-dd") + 
                "\", \"service_score\":\"" + p.service_score.ToString() + 
                "\", \"quality_score\":\"" + p.quality_score.ToString() + 
                "\", \"aver_time_score\":\"" + p.aver_time_score.ToString() + 
                "\",\"first_time_score\":\"" + p.first_time_score.ToString() + 
                "\", \"max_time_score\":\"" + p.max_time_score.ToString() + 
                "\", \"lose_num_score\":\"" + p.lose_num_score.ToString() + 
                "\", \"service_bad_score\":\"" + p.service_bad_score.ToString() + 
                "\", \"service_negative_score\":\"" + p.service_negative_score.ToString()  + 
                "\", \"service_satisfied_score\":\"" + p.service_satisfied_score.ToString() + 
                "\", \"reply_duplicate_score\":\"" + p.reply_duplicate_score.ToString() + 
                "\" , \"reply_more_contact_score\":\"" + p.reply_more_contact_score.ToString() + 
                "\", \"reply_invalid_score\":\"" + p.reply_invalid_score.ToString() + 
                "\", \"reply_satisfied_score\":\"" + p.reply_satisfied_score.ToString() + 
                "\", \"totalnum\":\"" + p.totalnum.ToString() + 
                "\"}"
                ));


            // Wraps the comma-joined day objects in a top-level object under the key data.
            string strRes = "{\"data\":[" + strDT +
                  "]}";
            return strRes;
        }

        /// <summary>
        /// Syncs each calendar month that the range touches, one after another, on the caller's
        /// thread. The bool from each month's sync is not examined, so a failed month does not stop
        /// the later months. Cancellation is checked before each month starts.
        /// </summary>
        public void StartSyncBaiduQualityAccountData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Returns the first day of every month from the earlier date's month through the later
            // one's. For example, a start late in one month and an end early two months later
            // yields three month starts.
            Func<DateTime, DateTime, List<DateTime>> funcGetDate = (dtOne, dtTwo) =>
            {
                List<DateTime> lstMonth = new List<DateTime>();

                int iMonths = 0;

                // Formatting as yyyy-MM and parsing back gives midnight on the first of that
                // month, so the day of month and time of day are dropped.
                DateTime dt1 = Convert.ToDateTime(dtOne.ToString("yyyy-MM"));
                DateTime dt2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM"));
                // The dates are swapped so that a reversed range still yields its months in
                // ascending order.
                if (dt1 > dt2)
                {
                    DateTime dtTmp = dt1;
                    dt1 = dt2;
                    dt2 = dtTmp;
                }

                // The comparison is inclusive, so dt2's own month is part of the list. Because dt1
                // only moves forward, each month is added once.
                while (dt2 >= dt1)
                {
                    iMonths++;
                    if (!lstMonth.Contains(dt1))
                    {
                        lstMonth.Add(dt1);
                    }
                    dt1 = dt1.AddMonths(1);
                }
                return lstMonth;
            };
            List<DateTime> lstMonth = funcGetDate(dtStart, dtEnd);

            foreach (DateTime dt in lstMonth)
            {
                // Cancellation is only seen between months here. A month that has already started
                // relies on its own checks and returns false on its own.
                if (worker.CancellationPending)
                {
                    return;
                }
                SyncBaiduQualityAccountData(dt, worker);
            }
        }

        /// <summary>
        /// Returns true when the month has no timestamp newer than the resume point, or after all
        /// rows are committed and the flag is advanced. Returns false on cancellation, on any
        /// caught exception, or when an insert or update affects no row. In each of those false
        /// cases the flag stays as it was, so a later call starts again from the same point.
        /// </summary>
        public bool SyncBaiduQualityAccountData(DateTime dtMonth, BackgroundWorker worker)
        {
            DateTime dtStart = dtMonth;

            DateTime dtLastTime = DateTime.MinValue;
            // The saved flag is the time this month was last synced up to. When it is missing or
            // MinValue, the work starts at dtMonth and dtLastTime stays MinValue, which later
            // sends every row straight to the insert path.
            object dtObject = FlagData.GetFlag(dtMonth, ReportType.BaiduQualityAccount, TimeType.Date);
            if (dtObject != null && (DateTime)dtObject != DateTime.MinValue)
            {
                dtStart = (DateTime)dtObject;

                dtLastTime = (DateTime)dtObject;
            }

            // The month window runs from midnight on the first of the month up to, but not
            // including, the first of the next month.
            DateTime dtStartTime = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime dtEndTime = dtStartTime.AddMonths(1);

            DateTime dtMaxTime = DateTime.MinValue;

            // Gets the latest history timestamp in the month. It serves both as the "nothing new"
            // test and as the flag saved after a successful commit.
            string strSql = "SELECT MAX(vtime) AS maxtime FROM BaiduQuality WHERE vtime>=@StartTime AND vtime<@EndTime";
            SQLiteParameter[] parameters = 
            { 
                new SQLiteParameter("@StartTime", System.Data.DbType.Date), 
                new SQLiteParameter("@EndTime", System.Data.DbType.Date)
            };
            parameters[0].Value = dtStartTime;
            parameters[1].Value = dtEndTime;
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
                        // Enlarges SQLite's page cache for this connection before the aggregate
                        // query runs.
                        comm.CommandText = "PRAGMA cache_size=8000;";
                        comm.ExecuteScalar();
                        comm.CommandText = strSql;
                        comm.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in parameters)
                        {
                            comm.Parameters.Add(parameter);
                        }
                        using (DbDataReader dr = comm.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                // With no rows in the month, MAX returns NULL, which comes back as
                                // DBNull with an empty string form, so dtMaxTime stays MinValue.
                                if (dr["maxtime"] != null && dr["maxtime"].ToString().Length > 0)
                                {
                                    dtMaxTime = Convert.ToDateTime(dr["maxtime"].ToString());
                                }
                            }
                            dr.Close();
                        }
                    }
                    // If the latest timestamp equals the resume point, there is nothing newer to
                    // fetch. The method returns true without starting threads or touching the
                    // flag.
                    if (dtMaxTime == dtStart)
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
                // A failure here ends the month with false before any thread is started or any row
                // is written.
                MyDeBug.debug("SyncBaiduQualityAccountData------GetData:" + e.ToString());
                return false;
            }

            // This value is used below as a day offset for each chunk, not as a count of threads.
            int intThreadCount = 5;

            //将数据平均分配给线程
            m_listBaiduQualityeAccount = new List<BaiduQualityAccount>();

            //记录线程标识
            List<EventWaitHandle> lstWaitHandle = new List<EventWaitHandle>();

            // Each pass starts one thread for the next slice of the month, from dtStart up to the
            // end of the day five days later. When the walk begins at midnight on the first, a
            // 30-day month gives slices starting on days 1, 7, 13, 19 and 25, and a 31-day month
            // adds a sixth slice for day 31.
            while (dtStart < dtEndTime)
            {
                DateTime dtThreadEndTime = dtStart.AddDays(intThreadCount);

                DateTime dtTemp = new DateTime(dtThreadEndTime.Year, dtThreadEndTime.Month, dtThreadEndTime.Day, 0, 0, 0, 0);
                dtTemp = dtTemp.AddDays(1);
                // Worked example: dtStart at midnight on day 1 gives dtThreadEndTime on day 6,
                // dtTemp at midnight on day 7, and dtStartNext at 23:59:59 on day 6. So one slice
                // spans six calendar days.
                DateTime dtStartNext = dtTemp.AddSeconds(-1);

                // The last slice is clamped to the month end. That makes its end exactly midnight
                // on the next month's first, whereas earlier slices end one second before a
                // midnight.
                if (dtStartNext > dtEndTime)
                {
                    dtStartNext = dtEndTime;
                }

                //记录当前线程标识
                ManualResetEvent waitHandle = new ManualResetEvent(false);
                // One handle is kept per slice, so the wait below covers every thread started
                // here. WaitAll accepts at most 64 handles, and a month splits into about six
                // slices when it starts at the first.
                lstWaitHandle.Add(waitHandle);

                Thread thread = new Thread(new ParameterizedThreadStart(ThreadGetBaiduQualityAccount));
                // Each thread receives its slice bounds, the worker for cancellation checks, and
                // the handle it is given to signal.
                thread.Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(dtStart, dtStartNext, worker, waitHandle));

                // The next slice starts one second after this one ends, which is midnight of the
                // following day. Slices therefore neither overlap nor leave gaps at whole-second
                // resolution.
                dtStart = dtStartNext.AddSeconds(1);
            }


            WaitHandle[] waitHandlesSql = lstWaitHandle.ToArray();
            // This blocks until every handle is set. If any thread never sets its handle, this
            // call does not return.
            WaitHandle.WaitAll(waitHandlesSql);

            // A cancellation seen after the threads finish discards the collected rows. Nothing is
            // written and the flag keeps its old value.
            if (worker.CancellationPending)
            {
                return false;
            }

            try
            {
                // The lock is released in the finally block, so each return and exception inside
                // this try still releases it.
                PublicClass.LockFlagEnter();

                string strConnectionString = PublicClass.GetCacheFile();
                StringBuilder strSelect = new StringBuilder();
                StringBuilder strInsert = new StringBuilder();
                StringBuilder strUpdate = new StringBuilder();

                // This lookup is used only on the merge path. A cache row is identified by the
                // pair of date and account ID.
                strSelect.Append(" SELECT * FROM tb_baiduquality_account WHERE sdate=@sdate AND Baidu_AccountID=@Baidu_AccountID  ");
                strInsert.Append(" INSERT INTO tb_baiduquality_account ([sdate],[service_score],[quality_score],[aver_time_score],[first_time_score],[max_time_score],[lose_num_score],[service_bad_score],[service_negative_score],[service_satisfied_score],[reply_duplicate_score],[reply_more_contact_score],[reply_invalid_score],[reply_satisfied_score],[totalnum],[Baidu_AccountID] ) values(@sdate,@service_score,@quality_score,@aver_time_score,@first_time_score ,@max_time_score,@lose_num_score ,@service_bad_score,@service_negative_score,@service_satisfied_score ,@reply_duplicate_score ,@reply_more_contact_score,@reply_invalid_score ,@reply_satisfied_score,@totalnum,@Baidu_AccountID ) ");
                strUpdate.Append(" UPDATE tb_baiduquality_account SET service_score=@service_score,quality_score=@quality_score,aver_time_score=@aver_time_score,first_time_score =@first_time_score ,max_time_score=@max_time_score,lose_num_score =@lose_num_score ,service_bad_score=@service_bad_score,service_negative_score=@service_negative_score,service_satisfied_score =@service_satisfied_score ,reply_duplicate_score =@reply_duplicate_score ,reply_more_contact_score=@reply_more_contact_score,reply_invalid_score =@reply_invalid_score ,reply_satisfied_score=@reply_satisfied_score,totalnum =@totalnum  WHERE sdate=@sdate AND Baidu_AccountID=@Baidu_AccountID ");



                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strConnectionString)))
                {
                    conn.Open();

                    using (SQLiteCommand comInit = new SQLiteCommand(conn))
                    {
                        // Turning off SQLite's synchronous writes speeds up this batch, at the
                        // cost of durability if the process or machine fails mid-write.
                        comInit.CommandText = "PRAGMA synchronous = OFF;";
                        comInit.ExecuteScalar();
                    }

                    // All inserts and updates go into one transaction, so a month's batch is
                    // either committed whole or rolled back whole.
                    SQLiteTransaction tra = conn.BeginTransaction();

                    foreach (BaiduQualityAccount qualityInfo in m_listBaiduQualityeAccount)
                    {
                        Boolean isInsert = true;

                        // Cancellation is checked per row. It rolls back everything written so far
                        // in this batch.
                        if (worker.CancellationPending)
                        {
                            tra.Rollback();
                            conn.Close();
                            return false;
                        }
                        // Rows dated more than one day after the resume time are inserted
                        // directly; rows on or near that day may already have stored totals.
                        // Worked example: with dtLastTime at 14:00 on day 10, a row for day 11 at
                        // midnight fails the test (day 11 14:00 is not earlier), so it is merged.
                        // A row for day 12 passes the test and is inserted.
                        if (dtLastTime == DateTime.MinValue || dtLastTime.AddDays(1) < qualityInfo.sdate)
                        {
                            using (SQLiteCommand comm = new SQLiteCommand(conn))
                            {
                                comm.Transaction = tra;
                                comm.CommandText = strInsert.ToString();
                                comm.CommandType = CommandType.Text;
                                comm.Parameters.AddWithValue("@sdate", qualityInfo.sdate);
                                comm.Parameters.AddWithValue("@service_score", qualityInfo.service_score);
                                comm.Parameters.AddWithValue("@quality_score", qualityInfo.quality_score);
                                comm.Parameters.AddWithValue("@aver_time_score", qualityInfo.aver_time_score);
                                comm.Parameters.AddWithValue("@first_time_score", qualityInfo.first_time_score);
                                comm.Parameters.AddWithValue("@max_time_score", qualityInfo.max_time_score);
                                comm.Parameters.AddWithValue("@lose_num_score", qualityInfo.lose_num_score);
                                comm.Parameters.AddWithValue("@service_bad_score", qualityInfo.service_bad_score);
                                comm.Parameters.AddWithValue("@service_negative_score", qualityInfo.service_negative_score);
                                comm.Parameters.AddWithValue("@service_satisfied_score", qualityInfo.service_satisfied_score);
                                comm.Parameters.AddWithValue("@reply_duplicate_score", qualityInfo.reply_duplicate_score);
                                comm.Parameters.AddWithValue("@reply_more_contact_score", qualityInfo.reply_more_contact_score);
                                comm.Parameters.AddWithValue("@reply_invalid_score", qualityInfo.reply_invalid_score);
                                comm.Parameters.AddWithValue("@reply_satisfied_score", qualityInfo.reply_satisfied_score);
                                comm.Parameters.AddWithValue("@totalnum", qualityInfo.totalnum);
                                comm.Parameters.AddWithValue("@Baidu_AccountID", qualityInfo.Baidu_AccountID);

                                int iCount = comm.ExecuteNonQuery();
                                comm.Parameters.Clear();

                                // An insert that affects no row aborts the whole month. The flag
                                // is unchanged, so the next call repeats the same range.
                                if (iCount == 0)
                                {
                                    tra.Rollback();
                                    conn.Close();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // The row's date and account ID are bound as parameters to find an
                            // existing cache row for the same pair.
                            SQLiteParameter[] rowParameters = 
                            { 
                                new SQLiteParameter("@sdate", System.Data.DbType.Date),
                                new SQLiteParameter("@Baidu_AccountID", System.Data.DbType.String)
                            };
                            rowParameters[0].Value = qualityInfo.sdate;
                            rowParameters[1].Value = qualityInfo.Baidu_AccountID;
                            using (SQLiteCommand comm = new SQLiteCommand(conn))
                            {
                                comm.Transaction = tra;
                                comm.CommandText = strSelect.ToString();
                                comm.CommandType = CommandType.Text;
                                foreach (SQLiteParameter parameter in rowParameters)
                                {
                                    comm.Parameters.Add(parameter);
                                }
                                using (DbDataReader dr = comm.ExecuteReader())
                                {
                                    // A stored row exists, so this record is switched from insert
                                    // to update. The stored totals are read with the same TryParse
                                    // pattern, where any unparsable value counts as zero.
                                    if (dr.Read())
                                    {
                                        isInsert = false;
 
                                        decimal service_score;
                                        decimal.TryParse(dr["service_score"].ToString(), out service_score);

                                        decimal quality_score;
                                        decimal.TryParse(dr["quality_score"].ToString(), out quality_score);

                                        decimal aver_time_score;
                                        decimal.TryParse(dr["aver_time_score"].ToString(), out aver_time_score);

                                        decimal first_time_score;
                                        decimal.TryParse(dr["first_time_score"].ToString(), out first_time_score);

                                        decimal max_time_score;
                                        decimal.TryParse(dr["max_time_score"].ToString(), out max_time_score);

                                        decimal lose_num_score;
                                        decimal.TryParse(dr["lose_num_score"].ToString(), out lose_num_score);

                                        decimal service_bad_score;
                                        decimal.TryParse(dr["service_bad_score"].ToString(), out service_bad_score);

                                        decimal service_negative_score;
                                        decimal.TryParse(dr["service_negative_score"].ToString(), out service_negative_score);

                                        decimal service_satisfied_score;
                                        decimal.TryParse(dr["service_satisfied_score"].ToString(), out service_satisfied_score);

                                        decimal reply_duplicate_score;
                                        decimal.TryParse(dr["reply_duplicate_score"].ToString(), out reply_duplicate_score);

                                        decimal reply_more_contact_score;
                                        decimal.TryParse(dr["reply_more_contact_score"].ToString(), out reply_more_contact_score);

                                        decimal reply_invalid_score;
                                        decimal.TryParse(dr["reply_invalid_score"].ToString(), out reply_invalid_score);

                                        decimal reply_satisfied_score;
                                        decimal.TryParse(dr["reply_satisfied_score"].ToString(), out reply_satisfied_score);

                                        int totalnum;
                                        int.TryParse(dr["totalnum"].ToString(), out totalnum);

                                        // The stored totals are added onto the freshly collected
                                        // ones, and the update below writes the sum. Because the
                                        // fetch began at the saved resume time, the stored values
                                        // cover the earlier part of a day that was only partly
                                        // synced. For example, a stored 5 plus a new 2 becomes 7.
                                        qualityInfo.service_score += service_score;
                                        qualityInfo.quality_score += quality_score;
                                        qualityInfo.aver_time_score += aver_time_score;
                                        qualityInfo.first_time_score += first_time_score;
                                        qualityInfo.max_time_score += max_time_score;
                                        qualityInfo.lose_num_score += lose_num_score;
                                        qualityInfo.service_bad_score += service_bad_score;
                                        qualityInfo.service_negative_score += service_negative_score;
                                        qualityInfo.service_satisfied_score += service_satisfied_score;
                                        qualityInfo.reply_duplicate_score += reply_duplicate_score;
                                        qualityInfo.reply_more_contact_score += reply_more_contact_score;
                                        qualityInfo.reply_invalid_score += reply_invalid_score;
                                        qualityInfo.reply_satisfied_score += reply_satisfied_score;
                                        qualityInfo.totalnum += totalnum;
                                    }
                                    dr.Close();
                                }
                            }

                            // No stored row exists for this date and account pair, so the totals
                            // are inserted as collected.
                            if (isInsert)
                            {
                                using (SQLiteCommand comm = new SQLiteCommand(conn))
                                {
                                    comm.Transaction = tra;
                                    comm.CommandText = strInsert.ToString();
                                    comm.CommandType = CommandType.Text;
                                    comm.Parameters.AddWithValue("@sdate", qualityInfo.sdate);
                                    comm.Parameters.AddWithValue("@service_score", qualityInfo.service_score);
                                    comm.Parameters.AddWithValue("@quality_score", qualityInfo.quality_score);
                                    comm.Parameters.AddWithValue("@aver_time_score", qualityInfo.aver_time_score);
                                    comm.Parameters.AddWithValue("@first_time_score", qualityInfo.first_time_score);
                                    comm.Parameters.AddWithValue("@max_time_score", qualityInfo.max_time_score);
                                    comm.Parameters.AddWithValue("@lose_num_score", qualityInfo.lose_num_score);
                                    comm.Parameters.AddWithValue("@service_bad_score", qualityInfo.service_bad_score);
                                    comm.Parameters.AddWithValue("@service_negative_score", qualityInfo.service_negative_score);
                                    comm.Parameters.AddWithValue("@service_satisfied_score", qualityInfo.service_satisfied_score);
                                    comm.Parameters.AddWithValue("@reply_duplicate_score", qualityInfo.reply_duplicate_score);
                                    comm.Parameters.AddWithValue("@reply_more_contact_score", qualityInfo.reply_more_contact_score);
                                    comm.Parameters.AddWithValue("@reply_invalid_score", qualityInfo.reply_invalid_score);
                                    comm.Parameters.AddWithValue("@reply_satisfied_score", qualityInfo.reply_satisfied_score);
                                    comm.Parameters.AddWithValue("@totalnum", qualityInfo.totalnum);
                                    comm.Parameters.AddWithValue("@Baidu_AccountID", qualityInfo.Baidu_AccountID);

                                    int iCount = comm.ExecuteNonQuery();
                                    comm.Parameters.Clear();

                                    if (iCount == 0)
                                    {
                                        tra.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                using (SQLiteCommand comm = new SQLiteCommand(conn))
                                {
                                    comm.Transaction = tra;
                                    // The update overwrites every score for the date and account
                                    // pair with the merged sums computed above.
                                    comm.CommandText = strUpdate.ToString();
                                    comm.CommandType = CommandType.Text;
                                    comm.Parameters.AddWithValue("@sdate", qualityInfo.sdate);
                                    comm.Parameters.AddWithValue("@service_score", qualityInfo.service_score);
                                    comm.Parameters.AddWithValue("@quality_score", qualityInfo.quality_score);
                                    comm.Parameters.AddWithValue("@aver_time_score", qualityInfo.aver_time_score);
                                    comm.Parameters.AddWithValue("@first_time_score", qualityInfo.first_time_score);
                                    comm.Parameters.AddWithValue("@max_time_score", qualityInfo.max_time_score);
                                    comm.Parameters.AddWithValue("@lose_num_score", qualityInfo.lose_num_score);
                                    comm.Parameters.AddWithValue("@service_bad_score", qualityInfo.service_bad_score);
                                    comm.Parameters.AddWithValue("@service_negative_score", qualityInfo.service_negative_score);
                                    comm.Parameters.AddWithValue("@service_satisfied_score", qualityInfo.service_satisfied_score);
                                    comm.Parameters.AddWithValue("@reply_duplicate_score", qualityInfo.reply_duplicate_score);
                                    comm.Parameters.AddWithValue("@reply_more_contact_score", qualityInfo.reply_more_contact_score);
                                    comm.Parameters.AddWithValue("@reply_invalid_score", qualityInfo.reply_invalid_score);
                                    comm.Parameters.AddWithValue("@reply_satisfied_score", qualityInfo.reply_satisfied_score);
                                    comm.Parameters.AddWithValue("@totalnum", qualityInfo.totalnum);
                                    comm.Parameters.AddWithValue("@Baidu_AccountID", qualityInfo.Baidu_AccountID);

                                    int iCount = comm.ExecuteNonQuery();
                                    comm.Parameters.Clear();

                                    // An update that matches no row rolls back the batch and
                                    // returns false, exactly as a failed insert does.
                                    if (iCount == 0)
                                    {
                                        tra.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                        }
                    }

                    // The commit is reached only after every record has been written without
                    // cancellation or a zero-row result.
                    tra.Commit();

                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // Any exception ends the month with false. The commit and the flag update below
                // are both skipped, so nothing from this batch is treated as synced.
                MyDeBug.debug("SyncBaiduQualityAccountData------UpdateData:" + e.ToString());
                return false;
            }
            finally
            {
                // This releases the lock taken before the cache writes, on every path out of the
                // try.
                PublicClass.LockFlagExit();
            }

            // The resume point moves to the latest history timestamp found before the threads ran.
            // When the month had no history rows, this saves MinValue, which the top of this
            // method treats the same as having no flag.
            FlagData.UpdateFlags(dtMonth, "tb_baiduquality_account", dtMaxTime);

            return true;
        }
    }
}
