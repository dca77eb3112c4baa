/*
 * Builds report JSON for per-area quality scores and syncs per-operator quality data into a local
 * cache database. GetBaiduQualityAreaJSON reads tb_baiduquality_area rows for a date range, sums
 * them per area for a table section, and builds a per-day chart section for up to ten areas.
 * StartSyncBaiduQualityOperatorFirstData walks month by month and calls
 * SyncBaiduQualityOperatorFirstData for each month, stopping when the BackgroundWorker asks to
 * cancel. The monthly sync resumes from a stored flag time and first checks the history database's
 * latest record time for the month. It splits the rest of the month into chunks run on separate
 * threads, resets m_listBaiduQualityOperatorFirst before they start and reads it after waiting on
 * every chunk's event. It then writes the list into tb_baiduquality_operatorfirst in one
 * transaction under the flag lock, and stores the month's latest record time as the new flag.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading;
using CymeRia.Code.ReportModel;

namespace CymeRia.Code.ReportData
{
    public partial class BaiduQuality
    {
        /// <summary>
        /// Returns a single JSON string of the form {"data":[...], "chart":[...]}; on a database
        /// error the error is logged and the JSON is built from whatever rows were read before the
        /// failure, so callers always get a string and never an exception from the query stage.
        /// </summary>
        public string GetBaiduQualityAreaJSON(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            StringBuilder strSql = new StringBuilder();
            // Both bounds are inclusive on sdate, so rows dated exactly dtEnd are included.
            strSql.Append(" SELECT * FROM tb_baiduquality_area WHERE sdate>=@StartDate AND sdate<=@EndTime ");

            SQLiteParameter[] parameters = {
                                               new SQLiteParameter("@StartDate", System.Data.DbType.Date),
                                               new SQLiteParameter("@EndTime", System.Data.DbType.Date)
                                           };
            // Both parameters are typed as Date, and the same DateTime values are used again later
            // to build the list of chart days.
            parameters[0].Value = dtStart;
            parameters[1].Value = dtEnd;

            Dictionary<string, BaiduQualityAreaAll> dictArea = new Dictionary<string, BaiduQualityAreaAll>();
            List<BaiduQualityArea> listAll = new List<BaiduQualityArea>();
            try
            {
                // The area table is read from the local cache file, not from the
                // password-protected history file the sync method uses.
                string strcachefile = PublicClass.GetCacheFile();
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strcachefile)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = strSql.ToString();
                        cmd.CommandType = System.Data.CommandType.Text;
                        foreach (SQLiteParameter parameter in parameters)
                            cmd.Parameters.Add(parameter);
                        using (SQLiteDataReader data = cmd.ExecuteReader())
                        {
                            while (data.Read())
                            {
                                string strArea = data["area"].ToString();
                                // Null, empty or whitespace-only areas all map to one fixed
                                // placeholder label, so such rows are grouped under a single key
                                // in the per-area totals and in the chart lookup.
                                if (strArea == null || strArea.Trim().Length == 0)
                                {
                                    strArea = "（无）";
                                }

                                decimal decserviceScore;
                                // decimal.TryParse leaves the value at 0 when the column is empty
                                // or not a number, so a bad cell adds nothing to the totals
                                // instead of aborting the read; parsing follows the current
                                // culture.
                                decimal.TryParse(data["service_score"].ToString(), out decserviceScore);
                                decimal decqualityScore;
                                decimal.TryParse(data["quality_score"].ToString(), out decqualityScore);
                                decimal decaverTimeScore;
                                decimal.TryParse(data["aver_time_score"].ToString(), out decaverTimeScore);
                                decimal decfirstTimeScore;
                                decimal.TryParse(data["first_time_score"].ToString(), out decfirstTimeScore);
                                decimal decmaxTimeScore;
                                decimal.TryParse(data["max_time_score"].ToString(), out decmaxTimeScore);
                                decimal decloseNumScore;
                                decimal.TryParse(data["lose_num_score"].ToString(), out decloseNumScore);
                                decimal decserviceBadScore;
                                decimal.TryParse(data["service_bad_score"].ToString(), out decserviceBadScore);
                                decimal decserviceNegativeScore;
                                decimal.TryParse(data["service_negative_score"].ToString(),
                                                 out decserviceNegativeScore);
                                decimal decserviceSatisfiedScore;
                                decimal.TryParse(data["service_satisfied_score"].ToString(),
                                                 out decserviceSatisfiedScore);
                                decimal decreplyDuplicateScore;
                                decimal.TryParse(data["reply_duplicate_score"].ToString(), out decreplyDuplicateScore);
                                decimal decreplyMoreContactScore;
                                decimal.TryParse(data["reply_more_contact_score"].ToString(),
                                                 out decreplyMoreContactScore);
                                decimal decreplyInvalidScore;
                                decimal.TryParse(data["reply_invalid_score"].ToString(), out decreplyInvalidScore);
                                decimal decreplySatisfiedScore;
                                decimal.TryParse(data["reply_satisfied_score"].ToString(), out decreplySatisfiedScore);

                                int inttotalnum;
                                // A missing or non-numeric totalnum likewise becomes 0.
                                int.TryParse(data["totalnum"].ToString(), out inttotalnum);

                                string strtime = data["sdate"].ToString();
                                DateTime dateTime = DateTime.MinValue;
                                // An empty sdate leaves dateTime at MinValue, and a failed
                                // TryParse also sets it to MinValue, so both cases are treated
                                // alike by the check below.
                                if (strtime != null && strtime.Length>0)
                                {
                                    DateTime.TryParse(strtime, out dateTime);
                                }

                                // Rows without a usable date are kept out of listAll and so never
                                // show in the per-day chart, but they still fall through to the
                                // per-area sums below and count in the data section.
                                if (dateTime != DateTime.MinValue)
                                {
                                    BaiduQualityArea dataarea = new BaiduQualityArea
                                       {
                                           sdate = dateTime,
                                           area = strArea,
                                           service_score = decserviceScore,
                                           quality_score = decqualityScore,
                                           aver_time_score = decaverTimeScore,
                                           first_time_score = decfirstTimeScore,
                                           max_time_score = decmaxTimeScore,
                                           lose_num_score = decloseNumScore,
                                           service_bad_score = decserviceBadScore,
                                           service_negative_score = decserviceNegativeScore,
                                           service_satisfied_score = decserviceSatisfiedScore,
                                           reply_duplicate_score = decreplyDuplicateScore,
                                           reply_more_contact_score = decreplyMoreContactScore,
                                           reply_invalid_score = decreplyInvalidScore,
                                           reply_satisfied_score = decreplySatisfiedScore,
                                           totalnum = inttotalnum,
                                       };

                                    // listAll keeps one entry per dated row and is searched later
                                    // by exact date and area to fill each chart point.
                                    listAll.Add(dataarea);
                                }

                                // Every score and totalnum is summed across all rows of the same
                                // area; for example two rows for one area with totalnum 3 and 5
                                // give a total of 8, and scores are summed the same way, not
                                // averaged.
                                if (dictArea.ContainsKey(strArea))
                                {
                                    dictArea[strArea].service_score += decserviceScore;
                                    dictArea[strArea].quality_score += decqualityScore;
                                    dictArea[strArea].aver_time_score += decaverTimeScore;
                                    dictArea[strArea].first_time_score += decfirstTimeScore;
                                    dictArea[strArea].max_time_score += decmaxTimeScore;
                                    dictArea[strArea].lose_num_score += decloseNumScore;
                                    dictArea[strArea].service_bad_score += decserviceBadScore;
                                    dictArea[strArea].service_negative_score += decserviceNegativeScore;
                                    dictArea[strArea].service_satisfied_score += decserviceSatisfiedScore;
                                    dictArea[strArea].reply_duplicate_score += decreplyDuplicateScore;
                                    dictArea[strArea].reply_more_contact_score += decreplyMoreContactScore;
                                    dictArea[strArea].reply_invalid_score += decreplyInvalidScore;
                                    dictArea[strArea].reply_satisfied_score += decreplySatisfiedScore;
                                    dictArea[strArea].totalnum += inttotalnum;
                                }
                                else
                                {
                                    // The first row seen for an area seeds its totals object with
                                    // that row's values.
                                    BaiduQualityAreaAll dataarea = new BaiduQualityAreaAll
                                        {
                                            area = strArea,
                                            service_score = decserviceScore,
                                            quality_score = decqualityScore,
                                            aver_time_score = decaverTimeScore,
                                            first_time_score = decfirstTimeScore,
                                            max_time_score = decmaxTimeScore,
                                            lose_num_score = decloseNumScore,
                                            service_bad_score = decserviceBadScore,
                                            service_negative_score = decserviceNegativeScore,
                                            service_satisfied_score = decserviceSatisfiedScore,
                                            reply_duplicate_score = decreplyDuplicateScore,
                                            reply_more_contact_score = decreplyMoreContactScore,
                                            reply_invalid_score = decreplyInvalidScore,
                                            reply_satisfied_score = decreplySatisfiedScore,
                                            totalnum = inttotalnum,
                                        };

                                    dictArea.Add(strArea, dataarea);
                                }
                            }
                            data.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged; execution continues so the JSON is still produced
                // from the partial data.
                MyDeBug.debug("GetBaiduQualityAccountJSON:" + ex.ToString());
            }

            // Areas are ordered by name in descending order, not by any score, and this order
            // decides both the data section order and which ten areas appear in the chart.
            List<BaiduQualityAreaAll> listOrder = dictArea.Values.ToList().OrderByDescending(p => p.area).ToList();




            // Each area becomes one JSON object whose numeric fields are written as quoted strings
            // using the default decimal and int formatting; objects are comma-joined, so with no
            // rows strData is empty and the data array is [].
            string strData = string.Join(",",
                         listOrder.Select(
                             p =>
                             "{\"area\":\"" + p.area
                             + "\", \"service_score\":\"" + p.service_score
                             + "\", \"quality_score\":\"" + p.quality_score
                             + "\", \"aver_time_score\":\"" + p.aver_time_score
                             + "\",\"first_time_score\":\"" + p.first_time_score
                             + "\", \"max_time_score\":\"" + p.max_time_score
                             + "\", \"lose_num_score\":\"" + p.lose_num_score
                             + "\", \"service_bad_score\":\"" + p.service_bad_score
                             + "\", \"service_negative_score\":\"" + p.service_negative_score
                             + "\", \"service_satisfied_score\":\"" + p.service_satisfied_score
                             + "\", \"reply_duplicate_score\":\"" + p.reply_duplicate_score
                             + "\" , \"reply_more_contact_score\":\"" + p.reply_more_contact_score
                             + "\", \"reply_invalid_score\":\"" + p.reply_invalid_score
                             + "\", \"reply_satisfied_score\":\"" + p.reply_satisfied_score
                             + "\", \"totalnum\":\"" + p.totalnum
                             + "\"}"));


            // Returns every calendar day from the earlier to the later date inclusive at midnight;
            // for example a start of the 3rd at 15:00 and an end of the 5th at 09:00 yields the
            // 3rd, 4th and 5th, and reversed arguments are swapped first so the list is never
            // empty.
            Func<DateTime, DateTime, List<DateTime>> GetDifferenceDay = (DateTime dtOne, DateTime dtTwo) =>
                {
                    List<DateTime> listReturn = new List<DateTime>();
                    int inttotalday = 0;
                    // Formatting to yyyy-MM-dd and parsing back drops the time part, so the loop
                    // compares whole days.
                    DateTime dtOneStart = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                    DateTime dtTwoEnd = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                    if (dtOneStart > dtTwoEnd)
                    {
                        DateTime dtChange = dtOneStart;
                        dtOneStart = dtTwoEnd;
                        dtTwoEnd = dtChange;
                    }
                    while (dtTwoEnd >= dtOneStart)
                    {
                        inttotalday++;
                        if (!listReturn.Contains(dtOneStart))
                            listReturn.Add(dtOneStart);
                        dtOneStart = dtOneStart.AddDays(1);
                    }
                    return listReturn;
                };
            List<DateTime> listDate = GetDifferenceDay(dtStart, dtEnd);
            StringBuilder strAllChart = new StringBuilder();
            // The chart holds at most the first ten areas of listOrder; with three areas,
            // totaljson is 3.
            int totaljson = listOrder.Count >= 10 ? 10 : listOrder.Count;
            // One chart object is written per day in the range, even for days with no rows, with
            // the day shown as MM-dd.
            foreach (var item in listDate)
            {
                strAllChart.Append("{\"time\":\"");
                strAllChart.Append(item.ToString("MM-dd"));
                strAllChart.Append("\",\"data\":[ ");
                StringBuilder strItemChart = new StringBuilder();

                for (int jsonindex = 0; jsonindex < totaljson; jsonindex++)
                {
                    int intstatusvalue = 0;
                    // The match needs sdate to equal the day at midnight exactly, so a stored
                    // sdate with a time part never matches; when several rows share a day and
                    // area, Find returns only the first one's totalnum, and days with no match
                    // report 0.
                    if (listAll.Any(p => p.sdate == item && p.area == listOrder[jsonindex].area))
                    {
                        intstatusvalue = listAll.Find(
                            p => p.sdate == item && p.area == listOrder[jsonindex].area).totalnum;
                    }
                    // The area name is URL-encoded here but written as-is in the data section, so
                    // the two sections carry the name in different forms.
                    strItemChart.Append("{\"name\":\"" + PublicClass.UrlEncode(listOrder[jsonindex].area) + "\",\"value\":\""
                                        + intstatusvalue
                                        + "\"},");
                }


                // Drops the trailing comma after the last point; with no areas nothing was
                // appended and the array stays as "[ ]".
                if (strItemChart.Length > 0)
                {
                    strItemChart.Remove(strItemChart.Length - 1, 1);
                }
                strAllChart.Append(strItemChart.ToString());
                strAllChart.Append("]},");
            }

            // Drops the trailing comma after the last day object; the day list always has at least
            // one entry, so this always runs.
            if (strAllChart.Length > 0)
            {
                strAllChart.Remove(strAllChart.Length - 1, 1);
            }



            // Joins the table array and the chart array into the final JSON object.
            string strjson = "{\"data\":[" + strData + "], \"chart\":[" + strAllChart.ToString() + "]}";




            return strjson;
        }

        /// <summary>
        /// 开始同步所有数据
        /// </summary>
        /// <param name="dtStart">开始时间</param>
        /// <param name="dtEnd">截至时间</param>
        /// <param name="worker">操作线程</param>
        public void StartSyncBaiduQualityOperatorFirstData(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            // Returns the first day of each month from the earlier to the later date inclusive;
            // for example mid-January to early March gives the first of January, February and
            // March, because parsing a yyyy-MM string yields day 1 at midnight.
            Func<DateTime, DateTime, List<DateTime>> GetDifferenceMonth = (DateTime dtOne, DateTime dtTwo) =>
            {
                List<DateTime> listReturn = new List<DateTime>();
                int inttotalday = 0;
                DateTime dtOneStart = Convert.ToDateTime(dtOne.ToString("yyyy-MM"));
                DateTime dtTwoEnd = Convert.ToDateTime(dtTwo.ToString("yyyy-MM"));
                if (dtOneStart > dtTwoEnd)
                {
                    DateTime dtChange = dtOneStart;
                    dtOneStart = dtTwoEnd;
                    dtTwoEnd = dtChange;
                }
                while (dtTwoEnd >= dtOneStart)
                {
                    inttotalday++;
                    if (!listReturn.Contains(dtOneStart))
                        listReturn.Add(dtOneStart);
                    dtOneStart = dtOneStart.AddMonths(1);
                }
                return listReturn;
            };
            List<DateTime> listDate = GetDifferenceMonth(dtStart, dtEnd);
            // Months are synced in order; each month's result is ignored, so a failed month does
            // not stop later months, while cancellation stops before the next month starts.
            foreach (var item in listDate)
            {
                if (worker.CancellationPending)
                {
                    return;
                }
                SyncBaiduQualityOperatorFirstData(item, worker);
            }
        }

        /// <summary>
        /// 同步指定月份数据
        /// </summary>
        /// <param name="dtMonth">指定月份</param>
        /// <param name="worker">控制器</param>
        public bool SyncBaiduQualityOperatorFirstData(DateTime dtMonth, System.ComponentModel.BackgroundWorker worker)
        {
            // dtStart starts at the value passed in, which from the caller above is the first of
            // the month at midnight, and is moved forward to the stored flag time when one exists.
            DateTime dtStart = dtMonth;
            DateTime dtFlagTime = DateTime.MinValue;
            // The flag is the latest record time saved by a previous successful sync of this
            // month; dtFlagTime keeps it to decide later between direct inserts and merges.
            object dateTime = FlagData.GetFlag(dtMonth, ReportType.BaiduQualityOperatorFirst, TimeType.Date);
            if (dateTime != null && (DateTime)dateTime != DateTime.MinValue)
            {
                dtStart = (DateTime)dateTime;
                dtFlagTime = (DateTime)dateTime;
            }

            // The month window is half-open: from the first of the month at midnight up to, but
            // not including, the first of the next month.
            DateTime dtSyncBeginTime = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0, 0);
            DateTime dtSyncEndTime = dtSyncBeginTime.AddMonths(1);
            DateTime dtRecordMaxTime = DateTime.MinValue;
            // Finds the newest vtime in the history BaiduQuality table for the month, which
            // becomes the new flag once the month is written.
            string strSqlS = "SELECT MAX(vtime) AS maxtime FROM BaiduQuality WHERE vtime>=@StartTime AND vtime<@EndTime";
            SQLiteParameter[] parametersS = {
                                               new SQLiteParameter("@StartTime", System.Data.DbType.Date),
                                               new SQLiteParameter("@EndTime", System.Data.DbType.Date)
                                           };

            parametersS[0].Value = dtSyncBeginTime;
            parametersS[1].Value = dtSyncEndTime;
            try
            {
                // The source rows come from the password-protected history file, separate from the
                // cache file the results are written to.
                using (SQLiteConnection connS = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    connS.Open();
                    if (worker.CancellationPending)
                    {
                        connS.Close();
                        return false;
                    }

                    using (SQLiteCommand cmd = new SQLiteCommand(connS))
                    {
                        // Raises the SQLite page cache for this connection before the MAX query
                        // runs.
                        cmd.CommandText = "PRAGMA cache_size=8000;";
                        cmd.ExecuteScalar();

                        cmd.CommandText = strSqlS;
                        cmd.CommandType = System.Data.CommandType.Text;
                        foreach (SQLiteParameter parameter in parametersS)
                            cmd.Parameters.Add(parameter);
                        using (SQLiteDataReader data = cmd.ExecuteReader())
                        {
                            if (data.Read())
                            {
                                // MAX over no rows returns a NULL that reads as an empty string,
                                // so a month with no records leaves dtRecordMaxTime at MinValue; a
                                // value that cannot be parsed throws and is caught below.
                                if (data["maxtime"] != null && data["maxtime"].ToString().Length > 0)
                                {
                                    dtRecordMaxTime = DateTime.Parse(data["maxtime"].ToString());
                                }
                            }
                            data.Close();
                        }
                    }
                    // When the newest record time equals the resume point, nothing new exists
                    // since the last sync, so the month counts as done without touching the cache
                    // or the flag.
                    if (dtRecordMaxTime == dtStart)
                    {
                        connS.Close();
                        return true;
                    }
                    if (worker.CancellationPending)
                    {
                        connS.Close();
                        return false;
                    }
                    connS.Close();
                }
            }
            catch (Exception ex)
            {
                // A read failure returns false before any thread starts, so the cache and flag
                // stay as they were.
                MyDeBug.debug("SyncBaiduQualityOperatorFirstData------GetData:" + ex.ToString());
                return false;
            }

            //开始分批次处理
            int intperthreadday = 10;
            // The shared list is replaced before the threads start; it is read below only after
            // every chunk's event has been waited on.
            m_listBaiduQualityOperatorFirst = new List<BaiduQualityOperatorFirst>();

            List<EventWaitHandle> eventList = new List<EventWaitHandle>();

            // The range from dtStart to the month end is cut into chunks: each runs from dtStart
            // to 23:59:59 of the day ten days later, and the next starts one second after; from
            // the 1st at midnight that gives the 1st to the 11th, the 12th to the 22nd, then the
            // 23rd up to the month end.
            while (dtStart < dtSyncEndTime)
            {
                DateTime dtItemStart = dtStart.AddDays(intperthreadday);
                DateTime dtItemEndTemp = new DateTime(dtItemStart.Year, dtItemStart.Month, dtItemStart.Day, 0, 0, 0); ;
                dtItemEndTemp = dtItemEndTemp.AddDays(1);
                DateTime dtItemEnd = dtItemEndTemp.AddSeconds(-1);
                // The last chunk's end is clipped to the first of the next month at midnight,
                // after which dtStart moves one second past it and the loop ends.
                if (dtItemEnd > dtSyncEndTime)
                {
                    dtItemEnd = dtSyncEndTime;
                }

                // Each chunk gets its own unset ManualResetEvent, passed in the tuple together
                // with its start, end and the worker.
                ManualResetEvent eventX = new ManualResetEvent(false);
                eventList.Add(eventX);
                Thread thread1 = new Thread(new ParameterizedThreadStart(ThreadGetBaiduQualityOperatorFirstData));
                thread1.Start(new Tuple<DateTime, DateTime,
                                        System.ComponentModel.BackgroundWorker, EventWaitHandle>(dtStart, dtItemEnd, worker, eventX));

                dtStart = dtItemEnd.AddSeconds(1);
            }

            WaitHandle[] waitHandles = eventList.ToArray();
            // Blocks until every chunk's event has been set; only then is
            // m_listBaiduQualityOperatorFirst read.
            WaitHandle.WaitAll(waitHandles);
            // A cancellation during the fetch returns before anything is written, so the cache and
            // the flag keep their previous state.
            if (worker.CancellationPending)
            {
                return false;
            }
            try
            {
                // The flag lock is held for the whole cache write and released in the finally
                // block, including on early returns and exceptions.
                PublicClass.LockFlagEnter();

                string strCacheFile = PublicClass.GetCacheFile();

                StringBuilder strSelect = new StringBuilder();
                StringBuilder strInsert = new StringBuilder();
                StringBuilder strUpdate = new StringBuilder();

                // All three statements key a row by sdate and oname, so each operator has at most
                // one row per date as long as only these statements write the table.
                strSelect.Append(" SELECT * FROM tb_baiduquality_operatorfirst WHERE sdate=@sdate AND oname=@oname ");
                strInsert.Append(" INSERT INTO tb_baiduquality_operatorfirst ([sdate],[service_score],[quality_score],[aver_time_score],[first_time_score],[max_time_score],[lose_num_score],[service_bad_score],[service_negative_score],[service_satisfied_score],[reply_duplicate_score],[reply_more_contact_score],[reply_invalid_score],[reply_satisfied_score],[totalnum],[oname] ) values(@sdate,@service_score,@quality_score,@aver_time_score,@first_time_score ,@max_time_score,@lose_num_score ,@service_bad_score,@service_negative_score,@service_satisfied_score ,@reply_duplicate_score ,@reply_more_contact_score,@reply_invalid_score ,@reply_satisfied_score,@totalnum,@oname ) ");
                strUpdate.Append(" UPDATE tb_baiduquality_operatorfirst SET service_score=@service_score,quality_score=@quality_score,aver_time_score=@aver_time_score,first_time_score =@first_time_score ,max_time_score=@max_time_score,lose_num_score =@lose_num_score ,service_bad_score=@service_bad_score,service_negative_score=@service_negative_score,service_satisfied_score =@service_satisfied_score ,reply_duplicate_score =@reply_duplicate_score ,reply_more_contact_score=@reply_more_contact_score,reply_invalid_score =@reply_invalid_score ,reply_satisfied_score=@reply_satisfied_score,totalnum =@totalnum  WHERE sdate=@sdate AND oname=@oname ");


                using (SQLiteConnection connection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strCacheFile)))
                {
                    connection.Open();
                    //设置提高速度

                    using (SQLiteCommand cmdpragma = new SQLiteCommand(connection))
                    {
                        // Turning synchronous off speeds up the writes on this connection at the
                        // cost of durability if the machine stops mid-write.
                        cmdpragma.CommandText = "PRAGMA synchronous = OFF;";
                        cmdpragma.ExecuteScalar();
                    }

                    // One transaction covers the whole month, so any failed row rolls back every
                    // row written so far for this month.
                    SQLiteTransaction trans = connection.BeginTransaction();
                    foreach (BaiduQualityOperatorFirst item in m_listBaiduQualityOperatorFirst)
                    {
                        bool inserttype = true;

                        // Cancellation mid-write rolls back the partial month and leaves the flag
                        // unchanged.
                        if (worker.CancellationPending)
                        {
                            trans.Rollback();
                            connection.Close();
                            return false;
                        }

                        // Without a flag, or when the row's date is more than one day after the
                        // flag, the row is inserted straight away; rows dated at most a day after
                        // the flag go through select-then-merge, so a day already written by an
                        // earlier run gets the new values added to its stored ones, for example a
                        // flag at 15:00 on the 10th sends the 11th to the merge path and the 12th
                        // to a direct insert.
                        if (dtFlagTime == DateTime.MinValue || dtFlagTime.AddDays(1) < item.sdate)
                        {
                            using (SQLiteCommand update = new SQLiteCommand(connection))
                            {
                                update.Transaction = trans;
                                update.CommandText = strInsert.ToString();
                                update.CommandType = System.Data.CommandType.Text;
                                update.Parameters.AddWithValue("@sdate", item.sdate);
                                update.Parameters.AddWithValue("@service_score", item.service_score);
                                update.Parameters.AddWithValue("@quality_score", item.quality_score);
                                update.Parameters.AddWithValue("@aver_time_score", item.aver_time_score);
                                update.Parameters.AddWithValue("@first_time_score", item.first_time_score);
                                update.Parameters.AddWithValue("@max_time_score", item.max_time_score);
                                update.Parameters.AddWithValue("@lose_num_score", item.lose_num_score);
                                update.Parameters.AddWithValue("@service_bad_score", item.service_bad_score);
                                update.Parameters.AddWithValue("@service_negative_score", item.service_negative_score);
                                update.Parameters.AddWithValue("@service_satisfied_score", item.service_satisfied_score);
                                update.Parameters.AddWithValue("@reply_duplicate_score", item.reply_duplicate_score);
                                update.Parameters.AddWithValue("@reply_more_contact_score", item.reply_more_contact_score);
                                update.Parameters.AddWithValue("@reply_invalid_score", item.reply_invalid_score);
                                update.Parameters.AddWithValue("@reply_satisfied_score", item.reply_satisfied_score);
                                update.Parameters.AddWithValue("@totalnum", item.totalnum);
                                update.Parameters.AddWithValue("@oname", item.oname);

                                int intresult = update.ExecuteNonQuery();
                                update.Parameters.Clear();
                                // An insert that affects no row aborts the whole month with a
                                // rollback and returns false.
                                if (intresult == 0)
                                {
                                    trans.Rollback();
                                    connection.Close();
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // Typed parameters for looking up an existing row with the same date
                            // and operator name.
                            SQLiteParameter[] parameters = {
                                               new SQLiteParameter("@sdate", System.Data.DbType.Date),
                                               new SQLiteParameter("@oname", System.Data.DbType.String)
                                           };

                            parameters[0].Value = item.sdate;
                            parameters[1].Value = item.oname;
                            using (SQLiteCommand update = new SQLiteCommand(connection))
                            {
                                update.Transaction = trans;
                                update.CommandText = strSelect.ToString();
                                update.CommandType = System.Data.CommandType.Text;
                                foreach (SQLiteParameter parameter in parameters)
                                    update.Parameters.Add(parameter);
                                using (SQLiteDataReader data =  update.ExecuteReader())
                                {
                                    // A found row switches this item to an update and adds the
                                    // stored values into the item.
                                    if (data.Read())
                                    {
                                        inserttype = false;

                                        decimal decserviceScore;
                                        decimal.TryParse(data["service_score"].ToString(), out decserviceScore);
                                        decimal decqualityScore;
                                        decimal.TryParse(data["quality_score"].ToString(), out decqualityScore);
                                        decimal decaverTimeScore;
                                        decimal.TryParse(data["aver_time_score"].ToString(), out decaverTimeScore);
                                        decimal decfirstTimeScore;
                                        decimal.TryParse(data["first_time_score"].ToString(), out decfirstTimeScore);
                                        decimal decmaxTimeScore;
                                        decimal.TryParse(data["max_time_score"].ToString(), out decmaxTimeScore);
                                        decimal decloseNumScore;
                                        decimal.TryParse(data["lose_num_score"].ToString(), out decloseNumScore);
                                        decimal decserviceBadScore;
                                        decimal.TryParse(data["service_bad_score"].ToString(), out decserviceBadScore);
                                        decimal decserviceNegativeScore;
                                        decimal.TryParse(data["service_negative_score"].ToString(),
                                                         out decserviceNegativeScore);
                                        decimal decserviceSatisfiedScore;
                                        decimal.TryParse(data["service_satisfied_score"].ToString(),
                                                         out decserviceSatisfiedScore);
                                        decimal decreplyDuplicateScore;
                                        decimal.TryParse(data["reply_duplicate_score"].ToString(),
                                                         out decreplyDuplicateScore);
                                        decimal decreplyMoreContactScore;
                                        decimal.TryParse(data["reply_more_contact_score"].ToString(),
                                                         out decreplyMoreContactScore);
                                        decimal decreplyInvalidScore;
                                        decimal.TryParse(data["reply_invalid_score"].ToString(), out decreplyInvalidScore);
                                        decimal decreplySatisfiedScore;
                                        decimal.TryParse(data["reply_satisfied_score"].ToString(),
                                                         out decreplySatisfiedScore);

                                        int inttotalnum;
                                        int.TryParse(data["totalnum"].ToString(), out inttotalnum);

                                        // The stored values are added to the fetched ones, so the
                                        // update writes running totals; for example a stored
                                        // totalnum of 4 and a fetched 3 write 7.
                                        item.service_score += decserviceScore;
                                        item.quality_score += decqualityScore;
                                        item.aver_time_score += decaverTimeScore;
                                        item.first_time_score += decfirstTimeScore;
                                        item.max_time_score += decmaxTimeScore;
                                        item.lose_num_score += decloseNumScore;
                                        item.service_bad_score += decserviceBadScore;
                                        item.service_negative_score += decserviceNegativeScore;
                                        item.service_satisfied_score += decserviceSatisfiedScore;
                                        item.reply_duplicate_score += decreplyDuplicateScore;
                                        item.reply_more_contact_score += decreplyMoreContactScore;
                                        item.reply_invalid_score += decreplyInvalidScore;
                                        item.reply_satisfied_score += decreplySatisfiedScore;
                                        item.totalnum += inttotalnum;

                                    }
                                    data.Close();
                                }
                            }
                            // No existing row for the date and operator means the item is inserted
                            // as-is, like the direct insert path.
                            if (inserttype)
                            {
                                using (SQLiteCommand update = new SQLiteCommand(connection))
                                {
                                    update.Transaction = trans;
                                    update.CommandText = strInsert.ToString();
                                    update.CommandType = System.Data.CommandType.Text;
                                    update.Parameters.AddWithValue("@sdate", item.sdate);
                                    update.Parameters.AddWithValue("@service_score", item.service_score);
                                    update.Parameters.AddWithValue("@quality_score", item.quality_score);
                                    update.Parameters.AddWithValue("@aver_time_score", item.aver_time_score);
                                    update.Parameters.AddWithValue("@first_time_score", item.first_time_score);
                                    update.Parameters.AddWithValue("@max_time_score", item.max_time_score);
                                    update.Parameters.AddWithValue("@lose_num_score", item.lose_num_score);
                                    update.Parameters.AddWithValue("@service_bad_score", item.service_bad_score);
                                    update.Parameters.AddWithValue("@service_negative_score", item.service_negative_score);
                                    update.Parameters.AddWithValue("@service_satisfied_score", item.service_satisfied_score);
                                    update.Parameters.AddWithValue("@reply_duplicate_score", item.reply_duplicate_score);
                                    update.Parameters.AddWithValue("@reply_more_contact_score", item.reply_more_contact_score);
                                    update.Parameters.AddWithValue("@reply_invalid_score", item.reply_invalid_score);
                                    update.Parameters.AddWithValue("@reply_satisfied_score", item.reply_satisfied_score);
                                    update.Parameters.AddWithValue("@totalnum", item.totalnum);
                                    update.Parameters.AddWithValue("@oname", item.oname);

                                    int intresult = update.ExecuteNonQuery();
                                    update.Parameters.Clear();
                                    if (intresult == 0)
                                    {
                                        trans.Rollback();
                                        connection.Close();
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // The update rewrites every score and totalnum with the merged
                                // values, matching on sdate and oname.
                                using (SQLiteCommand update = new SQLiteCommand(connection))
                                {
                                    update.Transaction = trans;
                                    update.CommandText = strUpdate.ToString();
                                    update.CommandType = System.Data.CommandType.Text;
                                    update.Parameters.AddWithValue("@sdate", item.sdate);
                                    update.Parameters.AddWithValue("@service_score", item.service_score);
                                    update.Parameters.AddWithValue("@quality_score", item.quality_score);
                                    update.Parameters.AddWithValue("@aver_time_score", item.aver_time_score);
                                    update.Parameters.AddWithValue("@first_time_score", item.first_time_score);
                                    update.Parameters.AddWithValue("@max_time_score", item.max_time_score);
                                    update.Parameters.AddWithValue("@lose_num_score", item.lose_num_score);
                                    update.Parameters.AddWithValue("@service_bad_score", item.service_bad_score);
                                    update.Parameters.AddWithValue("@service_negative_score", item.service_negative_score);
                                    update.Parameters.AddWithValue("@service_satisfied_score", item.service_satisfied_score);
                                    update.Parameters.AddWithValue("@reply_duplicate_score", item.reply_duplicate_score);
                                    update.Parameters.AddWithValue("@reply_more_contact_score", item.reply_more_contact_score);
                                    update.Parameters.AddWithValue("@reply_invalid_score", item.reply_invalid_score);
                                    update.Parameters.AddWithValue("@reply_satisfied_score", item.reply_satisfied_score);
                                    update.Parameters.AddWithValue("@totalnum", item.totalnum);
                                    update.Parameters.AddWithValue("@oname", item.oname);
                                    int intresult = update.ExecuteNonQuery();
                                    update.Parameters.Clear();

                                    // An update that affects no row also rolls back the whole
                                    // month and returns false.
                                    if (intresult == 0)
                                    {
                                        trans.Rollback();
                                        connection.Close();
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                    // All rows for the month become visible together once the commit succeeds.
                    trans.Commit();
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception during the write is logged and returns false; the flag is not
                // moved, so the next run starts from the same point.
                MyDeBug.debug("SyncBaiduQualityOperatorFirstData------UpdateData:" + ex.ToString());
                return false;
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            // The flag is set to the newest history record time only after a successful commit,
            // and outside the lock; a month with no records stores MinValue, which the next run
            // treats as no flag.
            FlagData.UpdateFlags(dtMonth, "tb_baiduquality_operatorfirst", dtRecordMaxTime);
            return true;
        }

    }
}
