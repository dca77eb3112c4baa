/*
 * Builds per-day totals of quality scores for one month. SyncBaiduQualityDayData reads the resume
 * point stored by FlagData and looks up the newest vtime for the month in the history database's
 * BaiduQuality table. If nothing is newer, it returns early. Otherwise it splits the rest of the
 * month into sections of about six days and starts one ThreadGetBaiduQualityDay thread per
 * section. Each thread sums rows by calendar day, appends them to the shared static
 * m_listBaiduQualityeDay under the flag lock and sets its own event. The caller then merges every
 * day into tb_baiduquality_day in the cache database in one transaction, and saves the newest
 * vtime as the next resume point.
 */
namespace CymeRia.Code.ReportData
{
    using CymeRia.Code.ReportModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using System.Text;
    using System.Threading;

    public partial class BaiduQuality
    {

        /// <summary>
        /// Returns true when the cache is already current or was updated, and false on
        /// cancellation, on an exception or when an insert or update reports zero rows. The flag is
        /// only advanced on the successful path, so a failed run repeats the same range next time.
        /// The method blocks until all section threads finish, so it is meant to run on the
        /// BackgroundWorker's thread.
        /// </summary>
        public bool SyncBaiduQualityDayData(DateTime dtMonth, BackgroundWorker worker)
        {
            DateTime start = dtMonth;
            DateTime cachemax = DateTime.MinValue;
            // The flag holds the vtime saved by the last successful sync of this month. When
            // present, reading resumes there and cachemax remembers it, so the merge step knows
            // which days may already have rows in the cache. With no flag, start stays at dtMonth.
            object objFlag = FlagData.GetFlag(dtMonth, ReportType.BaiduQualityDay, TimeType.Date);
            if (objFlag != null && ((DateTime) objFlag) != DateTime.MinValue)
            {
                start = (DateTime) objFlag;
                cachemax = (DateTime) objFlag;
            }
            // DTStart and DTEnd bound the whole calendar month as a half-open range, for example
            // the 1st at 00:00 up to the 1st of the next month at 00:00.
            DateTime DTStart = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime DTEnd = DTStart.AddMonths(1);
            DateTime dtMaxTime = DateTime.MinValue;
            // MAX over an empty range yields NULL. The reader then returns DBNull, whose ToString
            // is empty, so the length check leaves dtMaxTime at MinValue.
            string sqlMaxTime = "SELECT MAX(vtime) AS maxtime FROM BaiduQuality WHERE vtime>=@StartTime AND vtime<@EndTime";
            SQLiteParameter[] CommandParameters = new SQLiteParameter[] { new SQLiteParameter("@StartTime", DbType.Date), new SQLiteParameter("@EndTime", DbType.Date) };
            CommandParameters[0].Value = DTStart;
            CommandParameters[1].Value = DTEnd;
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Cancellation is checked right after opening the connection and again after
                    // the query, so a cancelled worker stops before any section threads start.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        return false;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = "PRAGMA cache_size=8000;";
                        cmd.ExecuteScalar();
                        cmd.CommandText = sqlMaxTime;
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter cmdParms in CommandParameters)
                        {
                            cmd.Parameters.Add(cmdParms);
                        }
                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            if (dr.Read())
                            {
                                // The value is converted through its string form, so both a stored
                                // text value and a DateTime value pass through DateTime.Parse.
                                if (dr["maxtime"] != null && dr["maxtime"].ToString().Length > 0)
                                {
                                    dtMaxTime = DateTime.Parse(dr["maxtime"].ToString());
                                }
                            }
                            dr.Close();
                        }
                    }
                    // If the newest vtime equals the resume point, no row has arrived since the
                    // last sync and the cache is left untouched. When there is no flag and no
                    // data, dtMaxTime is MinValue and start is dtMonth, so this shortcut is not
                    // taken.
                    if (dtMaxTime == start)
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
                MyDeBug.debug("SyncBaiduQualityDayData------GetData:" + ex.ToString());
                return false;
            }
            // Section length in days beyond the start day. Each section runs from start to
            // 23:59:59 of the day five days later, so it covers six calendar days.
            int nDay = 5;
            // Reset before any thread starts, because every section thread appends into this
            // shared static list.
            m_listBaiduQualityeDay = new List<BaiduQualityDay>();
            // One ManualResetEvent per section thread. WaitAll below blocks on all of them. A
            // month gives at most six sections, well within the handle limit of
            // WaitHandle.WaitAll.
            List<EventWaitHandle> listEvent = new List<EventWaitHandle>();
            while (start < DTEnd)
            {
                DateTime DTEndSection;
                // Trace: start on the 1st at 10:30 gives temp on the 6th at 10:30. Truncating
                // gives the 6th at 00:00, adding a day gives the 7th at 00:00, and subtracting a
                // second ends the section on the 6th at 23:59:59. Later sections therefore always
                // start at midnight.
                DateTime temp = start.AddDays((double) nDay);
                temp = new DateTime(temp.Year, temp.Month, temp.Day, 0, 0, 0);
                temp = temp.AddDays(1.0);
                DTEndSection = temp.AddSeconds(-1.0);
                // The last section is clamped to the month end. The thread query uses <= on its
                // end, so the clamped end time itself is included.
                if (DTEndSection > DTEnd)
                {
                    DTEndSection = DTEnd;
                }
                ManualResetEvent mre = new ManualResetEvent(false);
                listEvent.Add(mre);
                // Each thread receives its section bounds, the worker for cancellation checks and
                // the event it must set when done. The Tuple is unpacked in
                // ThreadGetBaiduQualityDay in the same order.
                new Thread(new ParameterizedThreadStart(ThreadGetBaiduQualityDay)).Start(new Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>(start, DTEndSection, worker, mre));
                // The next section starts one second after this one ends, at midnight of the
                // following day, so sections never share a calendar day.
                start = DTEndSection.AddSeconds(1.0);
            }
            WaitHandle[] waits = listEvent.ToArray();
            // Blocks until every section thread has set its event, either after appending its
            // results or on a cancellation exit.
            WaitHandle.WaitAll(waits);
            // A thread that saw cancellation returns without appending its data, so the list may
            // be incomplete here. For that reason nothing is written.
            if (worker.CancellationPending)
            {
                return false;
            }
            try
            {
                // Held across the whole cache write and released in finally, including the early
                // returns inside the transaction.
                PublicClass.LockFlagEnter();
                string strCacheFile = PublicClass.GetCacheFile();
                StringBuilder sbSelect = new StringBuilder();
                StringBuilder sbInsert = new StringBuilder();
                StringBuilder sbUpdate = new StringBuilder();
                sbSelect.Append(" SELECT * FROM tb_baiduquality_day WHERE sdate=@sdate ");
                sbInsert.Append(" INSERT INTO tb_baiduquality_day ([sdate],[service_score],[quality_score],[aver_time_score],[first_time_score],[max_time_score],[lose_num_score],[service_bad_score],[service_negative_score],[service_satisfied_score],[reply_duplicate_score],[reply_more_contact_score],[reply_invalid_score],[reply_satisfied_score],[totalnum]) values(@sdate,@service_score,@quality_score,@aver_time_score,@first_time_score ,@max_time_score,@lose_num_score ,@service_bad_score,@service_negative_score,@service_satisfied_score ,@reply_duplicate_score ,@reply_more_contact_score,@reply_invalid_score ,@reply_satisfied_score,@totalnum ) ");
                sbUpdate.Append(" UPDATE tb_baiduquality_day SET service_score=@service_score,quality_score=@quality_score,aver_time_score=@aver_time_score,first_time_score =@first_time_score ,max_time_score=@max_time_score,lose_num_score =@lose_num_score ,service_bad_score=@service_bad_score,service_negative_score=@service_negative_score,service_satisfied_score =@service_satisfied_score ,reply_duplicate_score =@reply_duplicate_score ,reply_more_contact_score=@reply_more_contact_score,reply_invalid_score =@reply_invalid_score ,reply_satisfied_score=@reply_satisfied_score,totalnum =@totalnum  WHERE sdate=@sdate ");
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strCacheFile)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // Turns off fsync waits for this connection. Durability here rests on the
                        // single transaction being committed or rolled back.
                        cmd.CommandText = "PRAGMA synchronous = OFF;";
                        cmd.ExecuteScalar();
                    }
                    // All days of the month are written in one transaction. Any failure rolls
                    // everything back, so the cache never holds a partial merge for this run.
                    SQLiteTransaction tran = conn.BeginTransaction();
                    foreach (BaiduQualityDay model in m_listBaiduQualityeDay)
                    {
                        bool bInsert = true;
                        // Cancellation is checked before each day. A cancel rolls back days
                        // already written in this run.
                        if (worker.CancellationPending)
                        {
                            tran.Rollback();
                            conn.Close();
                            return false;
                        }
                        // Days after the day following cachemax cannot have cache rows from
                        // earlier runs, so they are inserted without a lookup. Trace: cachemax on
                        // the 10th at 15:00 gives a threshold of the 11th at 15:00. The 11th at
                        // 00:00 is not later, so it takes the lookup path, while the 12th at 00:00
                        // is inserted directly. On a first sync, cachemax is MinValue and every
                        // day is inserted.
                        if ((cachemax == DateTime.MinValue) || (cachemax.AddDays(1.0) < model.sdate))
                        {
                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                cmd.Transaction = tran;
                                cmd.CommandText = sbInsert.ToString();
                                cmd.CommandType = CommandType.Text;
                                cmd.Parameters.AddWithValue("@sdate", model.sdate);
                                cmd.Parameters.AddWithValue("@service_score", model.service_score);
                                cmd.Parameters.AddWithValue("@quality_score", model.quality_score);
                                cmd.Parameters.AddWithValue("@aver_time_score", model.aver_time_score);
                                cmd.Parameters.AddWithValue("@first_time_score", model.first_time_score);
                                cmd.Parameters.AddWithValue("@max_time_score", model.max_time_score);
                                cmd.Parameters.AddWithValue("@lose_num_score", model.lose_num_score);
                                cmd.Parameters.AddWithValue("@service_bad_score", model.service_bad_score);
                                cmd.Parameters.AddWithValue("@service_negative_score", model.service_negative_score);
                                cmd.Parameters.AddWithValue("@service_satisfied_score", model.service_satisfied_score);
                                cmd.Parameters.AddWithValue("@reply_duplicate_score", model.reply_duplicate_score);
                                cmd.Parameters.AddWithValue("@reply_more_contact_score", model.reply_more_contact_score);
                                cmd.Parameters.AddWithValue("@reply_invalid_score", model.reply_invalid_score);
                                cmd.Parameters.AddWithValue("@reply_satisfied_score", model.reply_satisfied_score);
                                cmd.Parameters.AddWithValue("@totalnum", model.totalnum);
                                int nRet = cmd.ExecuteNonQuery();
                                cmd.Parameters.Clear();
                                // Zero affected rows is treated as a failure of the whole sync.
                                if (nRet == 0)
                                {
                                    tran.Rollback();
                                    conn.Close();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // Days on or near the resume point may already have a row written by
                            // the previous run, which covered the same day up to cachemax.
                            SQLiteParameter[] dayParameters = new SQLiteParameter[] { new SQLiteParameter("@sdate", DbType.Date) };
                            dayParameters[0].Value = model.sdate;
                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                cmd.Transaction = tran;
                                cmd.CommandText = sbSelect.ToString();
                                cmd.CommandType = CommandType.Text;
                                foreach (SQLiteParameter cmdParms in dayParameters)
                                {
                                    cmd.Parameters.Add(cmdParms);
                                }
                                using (SQLiteDataReader dr = cmd.ExecuteReader())
                                {
                                    if (dr.Read())
                                    {
                                        // An existing row means the day was partly summed before.
                                        // The stored totals are added into the model, so the new
                                        // rows since cachemax are appended rather than overwriting
                                        // the earlier ones. A value that fails to parse adds zero.
                                        bInsert = false;
                                        decimal.TryParse(dr["service_score"].ToString(), out decimal nservice_score);
                                        decimal.TryParse(dr["quality_score"].ToString(), out decimal nquality_score);
                                        decimal.TryParse(dr["aver_time_score"].ToString(), out decimal naver_time_score);
                                        decimal.TryParse(dr["first_time_score"].ToString(), out decimal nfirst_time_score);
                                        decimal.TryParse(dr["max_time_score"].ToString(), out decimal nmax_time_score);
                                        decimal.TryParse(dr["lose_num_score"].ToString(), out decimal nlose_num_score);
                                        decimal.TryParse(dr["service_bad_score"].ToString(), out decimal nservice_bad_score);
                                        decimal.TryParse(dr["service_negative_score"].ToString(), out decimal nservice_negative_score);
                                        decimal.TryParse(dr["service_satisfied_score"].ToString(), out decimal nservice_satisfied_score);
                                        decimal.TryParse(dr["reply_duplicate_score"].ToString(), out decimal nreply_duplicate_score);
                                        decimal.TryParse(dr["reply_more_contact_score"].ToString(), out decimal nreply_more_contact_score);
                                        decimal.TryParse(dr["reply_invalid_score"].ToString(), out decimal nreply_invalid_score);
                                        decimal.TryParse(dr["reply_satisfied_score"].ToString(), out decimal nreply_satisfied_score);
                                        int.TryParse(dr["totalnum"].ToString(), out int ntotalnum);
                                        model.service_score += nservice_score;
                                        model.quality_score += nquality_score;
                                        model.aver_time_score += naver_time_score;
                                        model.first_time_score += nfirst_time_score;
                                        model.max_time_score += nmax_time_score;
                                        model.lose_num_score += nlose_num_score;
                                        model.service_bad_score += nservice_bad_score;
                                        model.service_negative_score += nservice_negative_score;
                                        model.service_satisfied_score += nservice_satisfied_score;
                                        model.reply_duplicate_score += nreply_duplicate_score;
                                        model.reply_more_contact_score += nreply_more_contact_score;
                                        model.reply_invalid_score += nreply_invalid_score;
                                        model.reply_satisfied_score += nreply_satisfied_score;
                                        model.totalnum += ntotalnum;
                                    }
                                    dr.Close();
                                }
                            }
                            // bInsert stays true when no stored row was found for the day, so the
                            // day is inserted as new.
                            if (bInsert)
                            {
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = tran;
                                    cmd.CommandText = sbInsert.ToString();
                                    cmd.CommandType = CommandType.Text;
                                    cmd.Parameters.AddWithValue("@sdate", model.sdate);
                                    cmd.Parameters.AddWithValue("@service_score", model.service_score);
                                    cmd.Parameters.AddWithValue("@quality_score", model.quality_score);
                                    cmd.Parameters.AddWithValue("@aver_time_score", model.aver_time_score);
                                    cmd.Parameters.AddWithValue("@first_time_score", model.first_time_score);
                                    cmd.Parameters.AddWithValue("@max_time_score", model.max_time_score);
                                    cmd.Parameters.AddWithValue("@lose_num_score", model.lose_num_score);
                                    cmd.Parameters.AddWithValue("@service_bad_score", model.service_bad_score);
                                    cmd.Parameters.AddWithValue("@service_negative_score", model.service_negative_score);
                                    cmd.Parameters.AddWithValue("@service_satisfied_score", model.service_satisfied_score);
                                    cmd.Parameters.AddWithValue("@reply_duplicate_score", model.reply_duplicate_score);
                                    cmd.Parameters.AddWithValue("@reply_more_contact_score", model.reply_more_contact_score);
                                    cmd.Parameters.AddWithValue("@reply_invalid_score", model.reply_invalid_score);
                                    cmd.Parameters.AddWithValue("@reply_satisfied_score", model.reply_satisfied_score);
                                    cmd.Parameters.AddWithValue("@totalnum", model.totalnum);
                                    int nRet = cmd.ExecuteNonQuery();
                                    cmd.Parameters.Clear();
                                    if (nRet == 0)
                                    {
                                        tran.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // The update writes the combined totals computed above, keyed on
                                // sdate.
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    cmd.Transaction = tran;
                                    cmd.CommandText = sbUpdate.ToString();
                                    cmd.CommandType = CommandType.Text;
                                    cmd.Parameters.AddWithValue("@sdate", model.sdate);
                                    cmd.Parameters.AddWithValue("@service_score", model.service_score);
                                    cmd.Parameters.AddWithValue("@quality_score", model.quality_score);
                                    cmd.Parameters.AddWithValue("@aver_time_score", model.aver_time_score);
                                    cmd.Parameters.AddWithValue("@first_time_score", model.first_time_score);
                                    cmd.Parameters.AddWithValue("@max_time_score", model.max_time_score);
                                    cmd.Parameters.AddWithValue("@lose_num_score", model.lose_num_score);
                                    cmd.Parameters.AddWithValue("@service_bad_score", model.service_bad_score);
                                    cmd.Parameters.AddWithValue("@service_negative_score", model.service_negative_score);
                                    cmd.Parameters.AddWithValue("@service_satisfied_score", model.service_satisfied_score);
                                    cmd.Parameters.AddWithValue("@reply_duplicate_score", model.reply_duplicate_score);
                                    cmd.Parameters.AddWithValue("@reply_more_contact_score", model.reply_more_contact_score);
                                    cmd.Parameters.AddWithValue("@reply_invalid_score", model.reply_invalid_score);
                                    cmd.Parameters.AddWithValue("@reply_satisfied_score", model.reply_satisfied_score);
                                    cmd.Parameters.AddWithValue("@totalnum", model.totalnum);
                                    int nRet = cmd.ExecuteNonQuery();
                                    cmd.Parameters.Clear();
                                    if (nRet == 0)
                                    {
                                        tran.Rollback();
                                        conn.Close();
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                    // Commit happens only after every day has been written, and the flag is
                    // updated only after the commit.
                    tran.Commit();
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SyncBaiduQualityDayData------UpdateData:" + ex.ToString());
                return false;
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            // Saves the newest vtime found before the threads ran as the resume point for this
            // month. Rows with that exact vtime are read again next time, because the thread query
            // starts with >=.
            FlagData.UpdateFlags(dtMonth, "tb_baiduquality_day", dtMaxTime);
            return true;
        }

        /// <summary>
        /// Worker for one section. It queries the history database one calendar day at a time,
        /// groups rows by day and sums every score column. totalnum counts the rows for the day. It
        /// appends the result to the shared list under the lock and then sets the event from the
        /// tuple. On cancellation it sets the event and returns without appending anything.
        /// </summary>
        private static void ThreadGetBaiduQualityDay(object obj)
        {
            // The tuple is unpacked in the order SyncBaiduQualityDayData builds it: begin, end,
            // worker, then completion event.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> input = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>) obj;
            DateTime DTBegin = input.Item1;
            DateTime DTEnd = input.Item2;
            BackgroundWorker worker = input.Item3;
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT * FROM BaiduQuality ");
            // Both bounds are inclusive here, unlike the half-open month query in the caller.
            sb.Append(" WHERE vtime>=@StartTime AND vtime<=@EndTime ");
            List<BaiduQualityDay> List_data = new List<BaiduQualityDay>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // The event must be set on this exit, or the caller's WaitAll would never
                    // return.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        input.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = "PRAGMA cache_size=8000;";
                        cmd.ExecuteScalar();
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = sb.ToString();
                        // Walks the section one day at a time, so each query returns at most one
                        // day of rows and the grouping dictionary stays small.
                        while (DTBegin < DTEnd)
                        {
                            Dictionary<DateTime, BaiduQualityDay> Dic_TMP = new Dictionary<DateTime, BaiduQualityDay>();
                            // The command object is reused for every day, so the previous day's
                            // parameters are removed before new ones are added.
                            cmd.Parameters.Clear();
                            DateTime DTBeginSec = DTBegin.AddDays(1.0);
                            // DTBeginSec is used only to find the next midnight. One second before
                            // it is 23:59:59 of DTBegin's day. Trace: DTBegin on the 1st at 10:30
                            // gives an end of the 1st at 23:59:59, and the next iteration starts
                            // on the 2nd at 00:00.
                            DateTime DTEndSec = new DateTime(DTBeginSec.Year, DTBeginSec.Month, DTBeginSec.Day, 0, 0, 0).AddSeconds(-1.0);
                            if (DTEndSec > DTEnd)
                            {
                                DTEndSec = DTEnd;
                            }
                            SQLiteParameter[] CommandParameters = new SQLiteParameter[] { new SQLiteParameter("@StartTime", DbType.Date), new SQLiteParameter("@EndTime", DbType.Date) };
                            CommandParameters[0].Value = DTBegin;
                            CommandParameters[1].Value = DTEndSec;
                            foreach (SQLiteParameter cmdParms in CommandParameters)
                            {
                                cmd.Parameters.Add(cmdParms);
                            }
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Cancellation is checked for every row. The reader and
                                    // connection are closed, and the event is set before leaving.
                                    if (worker.CancellationPending)
                                    {
                                        dr.Close();
                                        conn.Close();
                                        input.Item4.Set();
                                        return;
                                    }
                                    // Rows with an empty vtime, or one that DateTime.TryParse
                                    // cannot read, are skipped. Skipped rows add nothing to
                                    // totalnum.
                                    string sTime = dr["vtime"].ToString();
                                    if (sTime.Length == 0)
                                    {
                                        continue;
                                    }
                                    DateTime dtTime = DateTime.MinValue;
                                    DateTime.TryParse(sTime, out dtTime);
                                    if (dtTime == DateTime.MinValue)
                                    {
                                        continue;
                                    }
                                    BaiduQualityDay model = new BaiduQualityDay();
                                    // Truncating to midnight makes the date the grouping key and
                                    // the sdate written to the cache table.
                                    DateTime tmpSdate = new DateTime(dtTime.Year, dtTime.Month, dtTime.Day, 0, 0, 0);
                                    model.sdate = tmpSdate;
                                    // A score that fails to parse counts as zero but the row still
                                    // counts toward totalnum.
                                    decimal.TryParse(dr["service_score"].ToString(), out decimal nservice_score);
                                    decimal.TryParse(dr["quality_score"].ToString(), out decimal nquality_score);
                                    decimal.TryParse(dr["aver_time_score"].ToString(), out decimal naver_time_score);
                                    decimal.TryParse(dr["first_time_score"].ToString(), out decimal nfirst_time_score);
                                    decimal.TryParse(dr["max_time_score"].ToString(), out decimal nmax_time_score);
                                    decimal.TryParse(dr["lose_num_score"].ToString(), out decimal nlose_num_score);
                                    decimal.TryParse(dr["service_bad_score"].ToString(), out decimal nservice_bad_score);
                                    decimal.TryParse(dr["service_negative_score"].ToString(), out decimal nservice_negative_score);
                                    decimal.TryParse(dr["service_satisfied_score"].ToString(), out decimal nservice_satisfied_score);
                                    decimal.TryParse(dr["reply_duplicate_score"].ToString(), out decimal nreply_duplicate_score);
                                    decimal.TryParse(dr["reply_more_contact_score"].ToString(), out decimal nreply_more_contact_score);
                                    decimal.TryParse(dr["reply_invalid_score"].ToString(), out decimal nreply_invalid_score);
                                    decimal.TryParse(dr["reply_satisfied_score"].ToString(), out decimal nreply_satisfied_score);
                                    if (Dic_TMP.ContainsKey(tmpSdate))
                                    {
                                        Dic_TMP[tmpSdate].service_score += nservice_score;
                                        Dic_TMP[tmpSdate].quality_score += nquality_score;
                                        Dic_TMP[tmpSdate].aver_time_score += naver_time_score;
                                        Dic_TMP[tmpSdate].first_time_score += nfirst_time_score;
                                        Dic_TMP[tmpSdate].max_time_score += nmax_time_score;
                                        Dic_TMP[tmpSdate].lose_num_score += nlose_num_score;
                                        Dic_TMP[tmpSdate].service_bad_score += nservice_bad_score;
                                        Dic_TMP[tmpSdate].service_negative_score += nservice_negative_score;
                                        Dic_TMP[tmpSdate].service_satisfied_score += nservice_satisfied_score;
                                        Dic_TMP[tmpSdate].reply_duplicate_score += nreply_duplicate_score;
                                        Dic_TMP[tmpSdate].reply_more_contact_score += nreply_more_contact_score;
                                        Dic_TMP[tmpSdate].reply_invalid_score += nreply_invalid_score;
                                        Dic_TMP[tmpSdate].reply_satisfied_score += nreply_satisfied_score;
                                        // totalnum counts contributing rows for the day, while the
                                        // score fields hold sums, not averages.
                                        Dic_TMP[tmpSdate].totalnum += 1;
                                    }
                                    else
                                    {
                                        BaiduQualityDay dayNew = new BaiduQualityDay {
                                            sdate = tmpSdate,
                                            service_score = nservice_score,
                                            quality_score = nquality_score,
                                            aver_time_score = naver_time_score,
                                            first_time_score = nfirst_time_score,
                                            max_time_score = nmax_time_score,
                                            lose_num_score = nlose_num_score,
                                            service_bad_score = nservice_bad_score,
                                            service_negative_score = nservice_negative_score,
                                            service_satisfied_score = nservice_satisfied_score,
                                            reply_duplicate_score = nreply_duplicate_score,
                                            reply_more_contact_score = nreply_more_contact_score,
                                            reply_invalid_score = nreply_invalid_score,
                                            reply_satisfied_score = nreply_satisfied_score,
                                            totalnum = 1
                                        };
                                        Dic_TMP.Add(tmpSdate, dayNew);
                                    }
                                }
                                dr.Close();
                            }
                            // Advances to midnight of the next day, which ends the loop once past
                            // DTEnd.
                            DTBegin = DTEndSec.AddSeconds(1.0);
                            List_data.AddRange(Dic_TMP.Values.ToList<BaiduQualityDay>());
                            // Forces a full collection after each day's batch, trading time for a
                            // lower memory peak on long sections.
                            GC.Collect();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // After an exception, the days gathered before the failure are still appended
                // below and the event is still set, so the caller continues with partial data.
                MyDeBug.debug("BaiduQuality------ThreadGetBaiduQualityDay:" + ex.ToString());
            }
            // List<T> is not safe for concurrent writes, so the section threads append to the
            // shared list one at a time under this lock.
            try
            {
                LockFlagEnter();
                m_listBaiduQualityeDay.AddRange(List_data);
            }
            finally
            {
                LockFlagExit();
            }
            // Signals the caller that this section is done. It is set only after the append, so
            // the caller sees this thread's days once WaitAll returns.
            input.Item4.Set();
        }
    }
}
