/*
 * Collects Baidu promotion quality scores and turns them into report data. A worker-thread routine
 * reads raw rows from the history database one calendar day at a time. It sums each account's
 * scores per day, counts the rows, and appends the results to a shared static list under a lock
 * flag. GetBaiduQualityAccountJSON reads per-day account rows from the cache database and totals
 * them per account. It then builds a JSON string with a totals array and a per-day chart of row
 * counts for up to ten accounts. StartSyncBaiduQualityAreaData splits a range into months and
 * calls SyncBaiduQualityAreaData once per month, stopping when the worker asks to cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SQLite;
using System.Data;
using System.Threading;
using System.ComponentModel;
using System.Text;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 百度推广 质量度
    /// </summary>
    public partial class BaiduQuality
    {
        /// <summary>
        ///  获取百度历史质量度
        /// </summary>
        private static void ThreadGetBaiduQualityAccount(object obj)
        {
            // The argument must be a Tuple of start time, end time, BackgroundWorker and
            // EventWaitHandle. Any other object makes this cast throw before any try block, so the
            // handle is not signalled.
            var arg = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)obj;
            DateTime dtStart = arg.Item1;
            DateTime dtEnd = arg.Item2;
            BackgroundWorker worker = arg.Item3;

            // The query text is built once and reused for every day slice; only the two parameter
            // values change from one pass to the next.
            StringBuilder builder = new StringBuilder();
            builder.Append(" SELECT * FROM BaiduQuality ");
            builder.Append(" WHERE vtime>=@StartTime AND vtime<=@EndTime ");
            // Collects the per-day account totals from all slices. It is merged into the shared
            // list in one step, after the database work ends or fails.
            List<BaiduQualityAccount> listData = new List<BaiduQualityAccount>();
            try
            {
                // Opens the history database file using the connection string and password from
                // PublicClass. If opening fails, the catch below logs it, and the thread still
                // merges an empty list and signals the handle.
                using (SQLiteConnection con = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    con.Open();
                    // A cancellation seen right after opening signals the handle and returns
                    // without touching the shared list.
                    if (worker.CancellationPending)
                    {
                        con.Close();
                        arg.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        // Sets the SQLite page cache size for this connection once, before the
                        // same command object is switched over to the range query.
                        cmd.CommandText = "PRAGMA cache_size=8000;";
                        cmd.ExecuteScalar();
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = builder.ToString();
                        // Each pass covers one calendar day, from dtStart up to 23:59:59 of that
                        // same day, or up to dtEnd if that comes first. Example: a start at 10:00
                        // gives a slice from 10:00 to 23:59:59, and the next pass starts at
                        // 00:00:00 of the following day. When a slice ends exactly at dtEnd,
                        // dtStart moves one second past it and the loop stops.
                        while (dtStart < dtEnd)
                        {
                            // Created fresh for each slice and keyed by account ID, so totals from
                            // two different days never mix.
                            Dictionary<string, BaiduQualityAccount> dicBaiduQuality = new Dictionary<string, BaiduQualityAccount>();
                            // The command object is reused across days, so the previous day's
                            // parameters must be removed before the two new ones are added.
                            cmd.Parameters.Clear();
                            DateTime dtDate = dtStart.AddDays(1);
                            // Moving to the next day, truncating to midnight and stepping back one
                            // second gives the last second of dtStart's day, whatever time of day
                            // dtStart has.
                            DateTime dtOne = new DateTime(dtDate.Year, dtDate.Month, dtDate.Day, 0, 0, 0).AddSeconds(-1);
                            if (dtOne > dtEnd)
                            {
                                dtOne = dtEnd;
                            }
                            // The bounds are this slice's start and end, so each query returns
                            // only that day's rows, inclusive at both ends.
                            SQLiteParameter[] para ={ 
                                                    new SQLiteParameter("@StartTime",DbType.Date),
                                                    new SQLiteParameter("@EndTime",DbType.Date) 
                                                      };
                            para[0].Value = dtStart;
                            para[1].Value = dtOne;
                            foreach (SQLiteParameter p in para)
                            {
                                cmd.Parameters.Add(p);
                            }
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // Cancelling mid-read returns before the merge below. A
                                    // cancelled run therefore adds no days at all to the shared
                                    // list, not even days already finished.
                                    if (worker.CancellationPending)
                                    {
                                        reader.Close();
                                        con.Close();
                                        arg.Item4.Set();
                                        return;
                                    }
                                    BaiduQualityAccount baiduQualityAccount = new BaiduQualityAccount();
                                    // Every row in this slice is stamped with midnight of the
                                    // slice's day, so all rows of one account in that day collapse
                                    // into a single record.
                                    DateTime dt = new DateTime(dtOne.Year, dtOne.Month, dtOne.Day, 0, 0, 0);
                                    string Baidu_AccountID = reader["Baidu_AccountID"].ToString();//推广账号
                                    baiduQualityAccount.sdate = dt;
                                    baiduQualityAccount.Baidu_AccountID = Baidu_AccountID;
                                    decimal service_score;//服务态度评分
                                    // TryParse leaves the value at zero when the column text is
                                    // empty or not a number. Such cells add nothing to the sums,
                                    // but the row still increments totalnum.
                                    decimal.TryParse(reader["service_score"].ToString(), out service_score);

                                    decimal quality_score;//质量度得分
                                    decimal.TryParse(reader["quality_score"].ToString(), out quality_score);

                                    decimal aver_time_score;//平均响应时长得分
                                    decimal.TryParse(reader["aver_time_score"].ToString(), out aver_time_score);

                                    decimal first_time_score;//（首次回复时长
                                    decimal.TryParse(reader["first_time_score"].ToString(), out first_time_score);

                                    decimal max_time_score;// 最大回复时长得分
                                    decimal.TryParse(reader["max_time_score"].ToString(), out max_time_score);

                                    decimal lose_num_score;// 流失客户
                                    decimal.TryParse(reader["lose_num_score"].ToString(), out lose_num_score);
                                    decimal service_bad_score;//服务态度差
                                    decimal.TryParse(reader["service_bad_score"].ToString(), out service_bad_score);

                                    decimal service_negative_score;//服务态度一般
                                    decimal.TryParse(reader["service_negative_score"].ToString(), out service_negative_score);

                                    decimal service_satisfied_score;//服务态度满意
                                    decimal.TryParse(reader["service_satisfied_score"].ToString(), out service_satisfied_score);

                                    decimal reply_duplicate_score;// 重复回复率
                                    decimal.TryParse(reader["reply_duplicate_score"].ToString(), out reply_duplicate_score);

                                    decimal reply_more_contact_score;// 过度索取联系方式
                                    decimal.TryParse(reader["reply_more_contact_score"].ToString(), out reply_more_contact_score);

                                    decimal reply_invalid_score;//无效回复
                                    decimal.TryParse(reader["reply_invalid_score"].ToString(), out reply_invalid_score);

                                    decimal reply_satisfied_score;// 回复合理满意
                                    decimal.TryParse(reader["reply_satisfied_score"].ToString(), out reply_satisfied_score);

                                    // Scores are summed, not averaged, and totalnum counts rows.
                                    // Example: two rows with quality_score 3 and 5 give
                                    // quality_score 8 and totalnum 2, so 8 divided by 2 is the
                                    // daily mean.
                                    if (dicBaiduQuality.ContainsKey(Baidu_AccountID))
                                    {
                                        dicBaiduQuality[Baidu_AccountID].service_score += service_score;
                                        dicBaiduQuality[Baidu_AccountID].quality_score += quality_score;
                                        dicBaiduQuality[Baidu_AccountID].aver_time_score += aver_time_score;
                                        dicBaiduQuality[Baidu_AccountID].first_time_score += first_time_score;
                                        dicBaiduQuality[Baidu_AccountID].max_time_score += max_time_score;
                                        dicBaiduQuality[Baidu_AccountID].lose_num_score += lose_num_score;
                                        dicBaiduQuality[Baidu_AccountID].service_bad_score += service_bad_score;
                                        dicBaiduQuality[Baidu_AccountID].service_negative_score += service_negative_score;
                                        dicBaiduQuality[Baidu_AccountID].service_satisfied_score += service_satisfied_score;
                                        dicBaiduQuality[Baidu_AccountID].reply_duplicate_score += reply_duplicate_score;
                                        dicBaiduQuality[Baidu_AccountID].reply_more_contact_score += reply_more_contact_score;
                                        dicBaiduQuality[Baidu_AccountID].reply_invalid_score += reply_invalid_score;
                                        dicBaiduQuality[Baidu_AccountID].reply_satisfied_score += reply_satisfied_score;
                                        dicBaiduQuality[Baidu_AccountID].totalnum += 1;
                                    }
                                    else
                                    {

                                        BaiduQualityAccount baiduQualityTemp = new BaiduQualityAccount()
                                        {
                                            sdate = dt,
                                            Baidu_AccountID = Baidu_AccountID,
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
                                        dicBaiduQuality.Add(Baidu_AccountID, baiduQualityTemp);
                                    }
                                }
                                reader.Close();
                            }
                            // Moves to 00:00:00 of the next day, one second after the slice end,
                            // so consecutive slices neither overlap nor skip a second.
                            dtStart = dtOne.AddSeconds(1);
                            // Adds this day's per-account records once the slice has been fully
                            // read. An account with no rows on a day gets no record for that day.
                            listData.AddRange(dicBaiduQuality.Values.ToList());
                            GC.Collect();
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged. Days completed before the failure remain in listData
                // and are still merged below.
                MyDeBug.debug("BaiduQuality------ThreadGetBaiduQualityAccount:" + ex.ToString());
            }
            try
            {
                // The shared static list is appended only between LockFlagEnter and LockFlagExit.
                // The exit sits in finally, so the flag is released even if the append throws.
                LockFlagEnter();
                m_listBaiduQualityeAccount.AddRange(listData);
            }
            finally
            {
                LockFlagExit();
            }
            // Signals the waiting caller, after the merge, that this thread has finished.
            arg.Item4.Set();
        }

        /// <summary>
        /// 获取选择日期内搜索引擎质量度
        /// </summary>
        /// <param name="dtStart">重置开始时间</param>
        /// <param name="dtEnd">重置结束时间</param>
        /// <param name="worker">线程状态</param>
        /// <returns>返回对应账户·建议·关键词的原始质量度分数Json</returns>
        public string GetBaiduQualityAccountJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Reads the stored per-day account records from the cache database, with both dates
            // inclusive.
            StringBuilder builder = new StringBuilder();
            builder.Append(" SELECT * FROM tb_baiduquality_account WHERE sdate>=@StartDate AND sdate<=@EndTime ");
            SQLiteParameter[] para ={ 
                                                    new SQLiteParameter("@StartDate",DbType.Date),
                                                    new SQLiteParameter("@EndTime",DbType.Date) 
                                                      };
            para[0].Value = dtStart;
            para[1].Value = dtEnd;
            // dicQualityAll holds per-account totals over the whole range. listSourceAccount keeps
            // each row that has a parseable date, for use in the per-day chart.
            Dictionary<string, BaiduQualityAccountAll> dicQualityAll = new Dictionary<string, BaiduQualityAccountAll>();
            List<BaiduQualityAccount> listSourceAccount = new List<BaiduQualityAccount>();
            try
            {
                string cachefile = PublicClass.GetCacheFile();
                using (SQLiteConnection con = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(cachefile)))
                {
                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        cmd.CommandText = builder.ToString();
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter p in para)
                        {
                            cmd.Parameters.Add(p);
                        }
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string Baidu_AccountID = reader["Baidu_AccountID"].ToString();//推广账号
                                // Rows with an empty or whitespace account ID are grouped under
                                // one placeholder key instead of an empty key.
                                if (Baidu_AccountID == null || Baidu_AccountID.Trim().Length == 0)
                                {
                                    Baidu_AccountID = "（无）";
                                }
                                decimal service_score;//服务态度评分
                                decimal.TryParse(reader["service_score"].ToString(), out service_score);

                                decimal quality_score;//质量度得分
                                decimal.TryParse(reader["quality_score"].ToString(), out quality_score);

                                decimal aver_time_score;//平均响应时长得分
                                decimal.TryParse(reader["aver_time_score"].ToString(), out aver_time_score);

                                decimal first_time_score;//（首次回复时长）
                                decimal.TryParse(reader["first_time_score"].ToString(), out first_time_score);

                                decimal max_time_score;// 最大回复时长得分
                                decimal.TryParse(reader["max_time_score"].ToString(), out max_time_score);

                                decimal lose_num_score;// 流失客户
                                decimal.TryParse(reader["lose_num_score"].ToString(), out lose_num_score);
                                decimal service_bad_score;//服务态度差
                                decimal.TryParse(reader["service_bad_score"].ToString(), out service_bad_score);

                                decimal service_negative_score;//服务态度一般
                                decimal.TryParse(reader["service_negative_score"].ToString(), out service_negative_score);

                                decimal service_satisfied_score;//服务态度满意
                                decimal.TryParse(reader["service_satisfied_score"].ToString(), out service_satisfied_score);

                                decimal reply_duplicate_score;// 重复回复率
                                decimal.TryParse(reader["reply_duplicate_score"].ToString(), out reply_duplicate_score);

                                decimal reply_more_contact_score;// 过度索取联系方式
                                decimal.TryParse(reader["reply_more_contact_score"].ToString(), out reply_more_contact_score);

                                decimal reply_invalid_score;//无效回复
                                decimal.TryParse(reader["reply_invalid_score"].ToString(), out reply_invalid_score);

                                decimal reply_satisfied_score;// 回复合理满意
                                decimal.TryParse(reader["reply_satisfied_score"].ToString(), out reply_satisfied_score);

                                int totalnum;//总计
                                // Unlike the history routine, totalnum here is read from the
                                // stored row, so the totals add up the counts saved with each day.
                                int.TryParse(reader["totalnum"].ToString(), out totalnum);

                                string strDate = reader["sdate"].ToString();
                                DateTime dt = DateTime.MinValue;
                                if (strDate.Length > 0)
                                {
                                    DateTime.TryParse(strDate, out dt);
                                }
                                // A row whose sdate is empty or cannot be parsed is left out of
                                // the chart data but still counted in the per-account totals
                                // below.
                                if (dt != DateTime.MinValue)
                                {
                                    BaiduQualityAccount baiduQualitySourceAccount = new BaiduQualityAccount()
                                    {
                                        sdate = dt,
                                        Baidu_AccountID = Baidu_AccountID,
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
                                    listSourceAccount.Add(baiduQualitySourceAccount);
                                }

                                // Summing works as in the history routine, except that totalnum
                                // adds the stored counts: two days with totalnum 4 and 6 give 10.
                                if (dicQualityAll.ContainsKey(Baidu_AccountID))
                                {
                                    dicQualityAll[Baidu_AccountID].service_score += service_score;
                                    dicQualityAll[Baidu_AccountID].quality_score += quality_score;
                                    dicQualityAll[Baidu_AccountID].aver_time_score += aver_time_score;
                                    dicQualityAll[Baidu_AccountID].first_time_score += first_time_score;
                                    dicQualityAll[Baidu_AccountID].max_time_score += max_time_score;
                                    dicQualityAll[Baidu_AccountID].lose_num_score += lose_num_score;
                                    dicQualityAll[Baidu_AccountID].service_bad_score += service_bad_score;
                                    dicQualityAll[Baidu_AccountID].service_negative_score += service_negative_score;
                                    dicQualityAll[Baidu_AccountID].service_satisfied_score += service_satisfied_score;
                                    dicQualityAll[Baidu_AccountID].reply_duplicate_score += reply_duplicate_score;
                                    dicQualityAll[Baidu_AccountID].reply_more_contact_score += reply_more_contact_score;
                                    dicQualityAll[Baidu_AccountID].reply_invalid_score += reply_invalid_score;
                                    dicQualityAll[Baidu_AccountID].reply_satisfied_score += reply_satisfied_score;
                                    dicQualityAll[Baidu_AccountID].totalnum += totalnum;
                                }
                                else
                                {
                                    BaiduQualityAccountAll baiduQualityAll= new BaiduQualityAccountAll()
                                    {
                                        Baidu_AccountID = Baidu_AccountID,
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
                                    dicQualityAll.Add(Baidu_AccountID, baiduQualityAll);
                                }
                            }
                            reader.Close();
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                // On a failure the error is logged, and the JSON is still built from whatever rows
                // were read before it, possibly none.
                MyDeBug.debug("GetBaiduQualityAccountJSON:" + ex.ToString());
            }
            // Descending order of the account ID string fixes both the order of the totals array
            // and which ten accounts appear in the chart.
            List<BaiduQualityAccountAll> listOrder = dicQualityAll.Values.ToList().OrderByDescending(p => p.Baidu_AccountID).ToList();

            // Every value, numbers included, is written as a quoted JSON string. An empty
            // dictionary yields an empty string here and so an empty data array.
            string strAccount = string.Join(",", listOrder.Select(p => "{\"Baidu_AccountID\":\"" + p.Baidu_AccountID.ToString()
                                                                        + "\", \"service_score\":\"" + p.service_score.ToString()
                                                                        + "\", \"quality_score\":\"" + p.quality_score.ToString()
                                                                        + "\", \"aver_time_score\":\"" + p.aver_time_score.ToString()
                                                                        + "\",\"first_time_score\":\"" + p.first_time_score.ToString()
                                                                        + "\", \"max_time_score\":\"" + p.max_time_score.ToString()
                                                                        + "\", \"lose_num_score\":\"" + p.lose_num_score.ToString()
                                                                        + "\", \"service_bad_score\":\"" + p.service_bad_score.ToString()
                                                                        + "\", \"service_negative_score\":\"" + p.service_negative_score.ToString()
                                                                        + "\", \"service_satisfied_score\":\"" + p.service_satisfied_score.ToString()
                                                                        + "\", \"reply_duplicate_score\":\"" + p.reply_duplicate_score.ToString() 
                                                                        + "\" , \"reply_more_contact_score\":\"" + p.reply_more_contact_score.ToString()
                                                                        + "\", \"reply_invalid_score\":\"" + p.reply_invalid_score.ToString()
                                                                        + "\", \"reply_satisfied_score\":\"" + p.reply_satisfied_score.ToString()
                                                                        + "\", \"totalnum\":\"" + p.totalnum.ToString()
                                                                        +"\"}"));

            // Lists every calendar day from the earlier date to the later one inclusive, ignoring
            // time of day; reversed arguments are swapped. Example: 10:00 on one day to 08:00 two
            // days later yields three dates, each at midnight.
            Func<DateTime, DateTime, List<DateTime>> funcDatePeriod = (dtOne, dtTwo) =>
            {
                List<DateTime> listDate = new List<DateTime>();
                int i = 0;
                // Formatting to yyyy-MM-dd and parsing back drops the time part, so these dates
                // compare equal to the midnight sdate values in listSourceAccount.
                DateTime startTime = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime endTime = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                if (startTime > endTime)
                {
                    DateTime dtTemp = startTime;
                    startTime = endTime;
                    endTime = dtTemp;
                }
                while (endTime >= startTime)
                {
                    i++;
                    if (!listDate.Contains(startTime))
                    {
                        listDate.Add(startTime);
                    }
                    startTime = startTime.AddDays(1);
                }
                return listDate;
            };

            List<DateTime> listDatePeriod = funcDatePeriod(dtStart, dtEnd);
            StringBuilder builderData = new StringBuilder();
            // The chart covers at most the first ten accounts of listOrder; with fewer accounts
            // all of them are charted.
            int accountCount = (listOrder.Count >= 10 ? 10 : listOrder.Count);
            foreach (DateTime dt in listDatePeriod)
            {
                // Each day becomes an object holding its MM-dd label and one name/value entry per
                // charted account, so every day has the same number of entries.
                builderData.Append("{\"time\":\"" + dt.ToString("MM-dd") + "\",\"data\":[ ");
                StringBuilder builderValue = new StringBuilder();
                for (int i = 0; i < accountCount; i++)
                {
                    int totalnum = 0;
                    // A day with no record for an account gets value 0. If several rows share the
                    // same date and account, Find returns the first one's totalnum.
                    if (listSourceAccount.Any(p => p.sdate == dt && p.Baidu_AccountID == listOrder[i].Baidu_AccountID))
                    {
                        totalnum = listSourceAccount.Find(p => p.sdate == dt && p.Baidu_AccountID == listOrder[i].Baidu_AccountID).totalnum;
                    }
                    // In the chart, names pass through PublicClass.UrlEncode, while the totals
                    // array above writes them as they are.
                    builderValue.Append("{\"name\":\"" + PublicClass.UrlEncode(listOrder[i].Baidu_AccountID) + "\",\"value\":\"" + totalnum + "\"},");
                }
                // Strips the trailing comma left by the loop. With no accounts nothing is removed,
                // and the day's data array stays empty.
                if (builderValue.Length > 0)
                {
                    builderValue.Remove(builderValue.Length - 1, 1);
                }
                builderData.Append(builderValue.ToString());
                builderData.Append("]},");
            }
            // The date list always holds at least one day, so this always removes the comma after
            // the last day object.
            if (builderData.Length > 0)
            {
                builderData.Remove(builderData.Length - 1, 1);
            }
            // The result is one object with a data array of per-account totals and a chart array
            // of per-day counts.
            string strResult = "{\"data\":[" + strAccount + "], \"chart\":[" + builderData.ToString() + "]}";
            return strResult;

        }
        /// <summary>
        /// Names beginning with 北京, 上海, 天津 or 重庆 are mapped to the full form ending in 市, so short
        /// and full spellings of these four give the same result. Any other name comes back
        /// unchanged. strArea must not be null, since StartsWith is called on it.
        /// </summary>
        private static string CheckAreaName(string strArea)
        {
            if (strArea.StartsWith("北京")) return "北京市";
            else if (strArea.StartsWith("上海")) return "上海市";
            else if (strArea.StartsWith("天津")) return "天津市";
            else if (strArea.StartsWith("重庆")) return "重庆市";
            else return strArea;
        }

        /// <summary>
        /// Syncs area data one month at a time across the range, calling SyncBaiduQualityAreaData
        /// once for each month in order.
        /// </summary>
        public void StartSyncBaiduQualityAreaData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Month version of the day list: both ends are cut to year and month and swapped if
            // reversed, and every month in between is listed, inclusive. Example: a start in the
            // middle of one month and an end early in the month two later give three months.
            Func<DateTime, DateTime, List<DateTime>> funcDatePeriod = (dtOne, dtTwo) =>
            {
                List<DateTime> listDate = new List<DateTime>();
                int i = 0;
                DateTime startTime = Convert.ToDateTime(dtOne.ToString("yyyy-MM"));
                DateTime endTime = Convert.ToDateTime(dtTwo.ToString("yyyy-MM"));
                if (startTime > endTime)
                {
                    DateTime dtTemp = startTime;
                    startTime = endTime;
                    endTime = dtTemp;
                }
                while (endTime >= startTime)
                {
                    i++;
                    if (!listDate.Contains(startTime))
                    {
                        listDate.Add(startTime);
                    }
                    startTime = startTime.AddMonths(1);
                }
                return listDate;
            };
            List<DateTime> listDatePeriod = funcDatePeriod(dtStart, dtEnd);
            foreach (DateTime dt in listDatePeriod)
            {
                // Cancellation is checked only between months. A month in progress finishes,
                // months already synced are kept, and the remaining months are skipped.
                if (worker.CancellationPending)
                {
                    return;
                }
                SyncBaiduQualityAreaData(dt, worker);
            }
        }
    }
}
