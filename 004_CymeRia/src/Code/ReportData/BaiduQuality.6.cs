/*
 * Builds per-operator Baidu quality statistics as partial-class members of BaiduQuality.
 * ThreadGetBaiduQualityOperatorFirstData runs on a worker thread. It reads raw rows from the
 * history SQLite database one day at a time, sums the score columns per operator and day, and
 * appends the results to the shared m_listBaiduQualityOperatorFirst list under the class lock.
 * GetBaiduQualityOperatorFirstJSON reads per-day operator totals from the cache database's
 * tb_baiduquality_operatorfirst table and returns them as a JSON string with an overall "data"
 * table and a per-day "chart" series. StartSyncBaiduQualityAllOperatorData splits a date range
 * into calendar months and calls SyncBaiduQualityAllOperatorData once per month, stopping when the
 * BackgroundWorker is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Data.SQLite;
using System.Data;
using System.Data.Common;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    ///  2014-05-26  百度质量报表统计.
    ///  
    /// </summary>
    public partial class BaiduQuality
    {
        /// <summary>
        /// 线程通用-按天汇总各运营商百度质量数据 --2014-05-26.
        /// </summary>
        /// <param name="o"></param>
        private static void ThreadGetBaiduQualityOperatorFirstData(object o)
        {
            // The argument must be a Tuple of (range start, range end, BackgroundWorker,
            // EventWaitHandle), or the cast throws before any work starts. Item4 is set on each
            // cancellation return and at the normal end, so a thread waiting on it is released.
            Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle> _tuple = (Tuple<DateTime, DateTime, BackgroundWorker, EventWaitHandle>)o;
            DateTime dt = _tuple.Item1;
            DateTime endTime = _tuple.Item2;
            BackgroundWorker worker = _tuple.Item3;
            // Turns a reader value into trimmed text and maps null to an empty string. A row whose
            // Operator field gives empty text is skipped further down.
            Func<object, string> safeObject = (_o) =>
            {
                if (_o == null)
                {
                    return "";
                }
                else
                {
                    return _o.ToString().Trim();
                }
            };
            // 数据库操作.
            StringBuilder sbSQLite = new StringBuilder();
            // The same command text is reused for every day slice, and only the two time
            // parameters change per iteration.
            sbSQLite.Append(" SELECT * FROM BaiduQuality ");
            sbSQLite.Append(" WHERE vtime>=@StartTime AND vtime<=@EndTime ");
            // 统计结果集
            List<BaiduQualityOperatorFirst> DataList = new List<BaiduQualityOperatorFirst>();
            try
            {
                // On any exception inside this block, the error is only logged. Execution then
                // continues to the merge below, so the day slices completed before the failure are
                // still published.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // A cancellation seen here returns before anything is merged into the shared
                    // list.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        _tuple.Item4.Set();
                        return;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // Sets SQLite's page cache for this connection to 8000 pages before the
                        // long series of range queries.
                        cmd.CommandText = "PRAGMA cache_size=8000;";
                        cmd.ExecuteScalar();
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = sbSQLite.ToString();
                        // Walks the range in day slices. The first slice runs from the start time
                        // to 23:59:59 of that day, and every later slice starts at midnight. If
                        // the start is not earlier than the end, no query runs and an empty list
                        // is merged.
                        while (dt < endTime)
                        {
                            // A fresh dictionary for each slice keeps one summed record per
                            // operator per day instead of per whole range.
                            Dictionary<string, BaiduQualityOperatorFirst> dic = new Dictionary<string, BaiduQualityOperatorFirst>();
                            // Parameters from the previous slice must be cleared, because the
                            // command object is shared across iterations.
                            cmd.Parameters.Clear();
                            DateTime dtemp = dt.AddDays(1);
                            // Gives the last second of dt's day. For example, dt at 10:00 on day D
                            // gives dtemp at 10:00 on D+1, midnight of D+1, and then 23:59:59 on
                            // D.
                            DateTime sEnd = new DateTime(dtemp.Year, dtemp.Month, dtemp.Day, 0, 0, 0).AddSeconds(-1);
                            // Caps the final slice at the requested end. For example, an end of
                            // 15:00 on day D turns the slice 00:00–23:59:59 into 00:00–15:00.
                            if (sEnd > endTime)
                            {
                                sEnd = endTime;
                            }
                            SQLiteParameter[] parames = {
                                               new SQLiteParameter("@StartTime",DbType.Date),
                                               new SQLiteParameter("@EndTime",DbType.Date)
                                };
                            parames[0].Value = dt;
                            parames[1].Value = sEnd;
                            foreach (SQLiteParameter parameter in parames)
                            {
                                cmd.Parameters.Add(parameter);
                            }
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Cancellation is checked for every row. The rows summed so
                                    // far are dropped, and the shared list is left unchanged.
                                    if (worker.CancellationPending)
                                    {
                                        dr.Close();
                                        conn.Close();
                                        _tuple.Item4.Set();
                                        return;
                                    }
                                    BaiduQualityOperatorFirst temp = new BaiduQualityOperatorFirst();
                                    // Tags each record with midnight of the slice's day. sEnd
                                    // always lies on the same day as dt, so this is the day being
                                    // summed.
                                    DateTime SdateOne = new DateTime(sEnd.Year, sEnd.Month, sEnd.Day, 0, 0, 0);
                                    string operatorone = safeObject(dr["Operator"]);
                                    // Blank operators are skipped before counting, so they add
                                    // neither scores nor totalnum.
                                    if (operatorone.Length == 0)
                                    { continue; }
                                    temp.sdate = SdateOne;
                                    temp.oname = operatorone;
                                    decimal serviceone = 0;
                                    decimal qualityone = 0;
                                    decimal avertimeone = 0;
                                    decimal firsttimeone = 0;
                                    decimal maxtimeone = 0;
                                    decimal loseone = 0;
                                    decimal servicebadone = 0;
                                    decimal servicenegativeone = 0;
                                    decimal servicesatisfiedone = 0;
                                    decimal replyduplicateone = 0;
                                    decimal replymorecontactone = 0;
                                    decimal replyinvalidone = 0;
                                    decimal replysatisfiedone = 0;
                                    // decimal.TryParse leaves the out value at 0 when a field is
                                    // empty or not numeric, so such a field adds nothing to the
                                    // sums.
                                    decimal.TryParse(dr["service_score"].ToString(), out serviceone);
                                    decimal.TryParse(dr["quality_score"].ToString(), out qualityone);
                                    decimal.TryParse(dr["aver_time_score"].ToString(), out avertimeone);
                                    decimal.TryParse(dr["first_time_score"].ToString(), out firsttimeone);
                                    decimal.TryParse(dr["max_time_score"].ToString(), out maxtimeone);
                                    decimal.TryParse(dr["lose_num_score"].ToString(), out loseone);
                                    decimal.TryParse(dr["service_bad_score"].ToString(), out servicebadone);
                                    decimal.TryParse(dr["service_negative_score"].ToString(), out servicenegativeone);
                                    decimal.TryParse(dr["service_satisfied_score"].ToString(), out servicesatisfiedone);
                                    decimal.TryParse(dr["reply_duplicate_score"].ToString(), out replyduplicateone);
                                    decimal.TryParse(dr["reply_more_contact_score"].ToString(), out replymorecontactone);
                                    decimal.TryParse(dr["reply_invalid_score"].ToString(), out replyinvalidone);
                                    decimal.TryParse(dr["reply_satisfied_score"].ToString(), out replysatisfiedone);

                                    // Repeat rows for the same operator on the same day are added
                                    // into the existing record. totalnum counts how many raw rows
                                    // were merged.
                                    if (dic.ContainsKey(operatorone))
                                    {
                                        dic[operatorone].service_score += serviceone;
                                        dic[operatorone].quality_score += qualityone;
                                        dic[operatorone].aver_time_score += avertimeone;
                                        dic[operatorone].first_time_score += firsttimeone;
                                        dic[operatorone].max_time_score += maxtimeone;
                                        dic[operatorone].lose_num_score += loseone;
                                        dic[operatorone].service_bad_score += servicebadone;
                                        dic[operatorone].service_negative_score += servicenegativeone;
                                        dic[operatorone].service_satisfied_score += servicesatisfiedone;
                                        dic[operatorone].reply_duplicate_score += replyduplicateone;
                                        dic[operatorone].reply_more_contact_score += replymorecontactone;
                                        dic[operatorone].reply_invalid_score += replyinvalidone;
                                        dic[operatorone].reply_satisfied_score += replysatisfiedone;
                                        dic[operatorone].totalnum += 1;
                                    }
                                    else
                                    {
                                        // The first row of an operator on this day starts its
                                        // record with totalnum 1.
                                        BaiduQualityOperatorFirst mode = new BaiduQualityOperatorFirst()
                                        {
                                            sdate = SdateOne,
                                            oname = operatorone,
                                            service_score = serviceone,
                                            quality_score = qualityone,
                                            aver_time_score = avertimeone,
                                            first_time_score = firsttimeone,
                                            max_time_score = maxtimeone,
                                            lose_num_score = loseone,
                                            service_bad_score = servicebadone,
                                            service_negative_score = servicenegativeone,
                                            service_satisfied_score = servicesatisfiedone,
                                            reply_duplicate_score = replyduplicateone,
                                            reply_more_contact_score = replymorecontactone,
                                            reply_invalid_score = replyinvalidone,
                                            reply_satisfied_score = replysatisfiedone,
                                            totalnum = 1
                                        };
                                        dic.Add(operatorone, mode);
                                    }
                                }
                                dr.Close();
                            }
                            // The next slice starts one second after this one ends, which is
                            // midnight of the following day, so no timestamp falls into two
                            // slices.
                            dt = sEnd.AddSeconds(1);
                            // Each operator appears at most once per day in DataList, because the
                            // dictionary is keyed by the operator.
                            DataList.AddRange(dic.Values.ToList());
                            GC.Collect();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("ThreadGetBaiduQualityOperatorFirstData------GetOperatorFirstJSON:" + ex.ToString());
            }
            try
            {
                // The shared list is only added to inside the class lock. LockFlagExit runs in
                // finally, so the lock is released even if AddRange throws.
                LockFlagEnter();
                m_listBaiduQualityOperatorFirst.AddRange(DataList);
            }
            finally
            {
                LockFlagExit();
            }
            // Signals completion after the merge, so a waiter sees the data already in
            // m_listBaiduQualityOperatorFirst.
            _tuple.Item4.Set();
        }

        /// <summary>
        /// 统计各运营商百度质量数据 --2014-05-26.
        /// </summary>
        /// <param name="dtStart">开始时间</param>
        /// <param name="dtEnd">结束时间</param>
        /// <param name="worker">多线程参数</param>
        /// <returns></returns>
        public string GetBaiduQualityOperatorFirstJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            StringBuilder sbPLSQL = new StringBuilder();
            // Reads per-day operator records from the cache database. The bounds are compared
            // inclusively against the stored sdate values.
            sbPLSQL.Append(" SELECT * FROM tb_baiduquality_operatorfirst WHERE sdate>=@StartDate AND sdate<=@EndTime ");
            SQLiteParameter[] comParameters = {
                                new SQLiteParameter("@StartDate",DbType.Date),
                                new SQLiteParameter("@EndTime",DbType.Date)
            };
            comParameters[0].Value = dtStart;
            comParameters[1].Value = dtEnd;

            // dic accumulates one overall total per operator across all days in the range. list
            // keeps the individual per-day records that feed the chart.
            Dictionary<string, BaiduQualityOperatorFirstAll> dic = new Dictionary<string, BaiduQualityOperatorFirstAll>();
            List<BaiduQualityOperatorFirst> list = new List<BaiduQualityOperatorFirst>();
            try
            {
                string cachefile = PublicClass.GetCacheFile();
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(cachefile)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = sbPLSQL.ToString();
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in comParameters)
                        {
                            cmd.Parameters.Add(parameter);
                        }
                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Rows with an empty or whitespace operator name are ignored by
                                // both the totals and the chart.
                                string oneoname = dr["oname"].ToString();
                                if (oneoname == null || oneoname.Trim().Length == 0)
                                { continue; }
                                decimal serviceone = 0;
                                decimal qualityone = 0;
                                decimal avertimeone = 0;
                                decimal firsttimeone = 0;
                                decimal maxtimeone = 0;
                                decimal loseone = 0;
                                decimal servicebadone = 0;
                                decimal servicenegativeone = 0;
                                decimal servicesatisfiedone = 0;
                                decimal replyduplicateone = 0;
                                decimal replymorecontactone = 0;
                                decimal replyinvalidone = 0;
                                decimal replysatisfiedone = 0;
                                int totalnumone = 0;
                                decimal.TryParse(dr["service_score"].ToString(), out serviceone);
                                decimal.TryParse(dr["quality_score"].ToString(), out qualityone);
                                decimal.TryParse(dr["aver_time_score"].ToString(), out avertimeone);
                                decimal.TryParse(dr["first_time_score"].ToString(), out firsttimeone);
                                decimal.TryParse(dr["max_time_score"].ToString(), out maxtimeone);
                                decimal.TryParse(dr["lose_num_score"].ToString(), out loseone);
                                decimal.TryParse(dr["service_bad_score"].ToString(), out servicebadone);
                                decimal.TryParse(dr["service_negative_score"].ToString(), out servicenegativeone);
                                decimal.TryParse(dr["service_satisfied_score"].ToString(), out servicesatisfiedone);
                                decimal.TryParse(dr["reply_duplicate_score"].ToString(), out replyduplicateone);
                                decimal.TryParse(dr["reply_more_contact_score"].ToString(), out replymorecontactone);
                                decimal.TryParse(dr["reply_invalid_score"].ToString(), out replyinvalidone);
                                decimal.TryParse(dr["reply_satisfied_score"].ToString(), out replysatisfiedone);
                                // The stored totalnum is a row count per day. Here these counts
                                // are summed, so the overall totalnum is the row count across the
                                // whole range.
                                int.TryParse(dr["totalnum"].ToString(), out totalnumone);
                                string sdatestr = dr["sdate"].ToString();
                                DateTime sdate = DateTime.MinValue;
                                // An empty or unparseable sdate leaves DateTime.MinValue. Such a
                                // row is left out of the per-day list but still counted in the
                                // overall totals below.
                                if (sdatestr.Length > 0)
                                {
                                    DateTime.TryParse(sdatestr, out sdate);
                                }
                                if (sdate != DateTime.MinValue)
                                {
                                    BaiduQualityOperatorFirst modeFirs = new BaiduQualityOperatorFirst()
                                    {
                                        oname = oneoname,
                                        service_score = serviceone,
                                        quality_score = qualityone,
                                        aver_time_score = avertimeone,
                                        first_time_score = firsttimeone,
                                        max_time_score = maxtimeone,
                                        lose_num_score = loseone,
                                        service_bad_score = servicebadone,
                                        service_negative_score = servicenegativeone,
                                        service_satisfied_score = servicesatisfiedone,
                                        reply_duplicate_score = replyduplicateone,
                                        reply_more_contact_score = replymorecontactone,
                                        reply_invalid_score = replyinvalidone,
                                        reply_satisfied_score = replysatisfiedone,
                                        totalnum = totalnumone,
                                        sdate = sdate
                                    };
                                    list.Add(modeFirs);
                                }
                                // Overall totals are added up per operator name, whatever the day.
                                if (dic.ContainsKey(oneoname))
                                {
                                    dic[oneoname].service_score += serviceone;
                                    dic[oneoname].quality_score += qualityone;
                                    dic[oneoname].aver_time_score += avertimeone;
                                    dic[oneoname].first_time_score += firsttimeone;
                                    dic[oneoname].max_time_score += maxtimeone;
                                    dic[oneoname].lose_num_score += loseone;
                                    dic[oneoname].service_bad_score += servicebadone;
                                    dic[oneoname].service_negative_score += servicenegativeone;
                                    dic[oneoname].service_satisfied_score += servicesatisfiedone;
                                    dic[oneoname].reply_duplicate_score += replyduplicateone;
                                    dic[oneoname].reply_more_contact_score += replymorecontactone;
                                    dic[oneoname].reply_invalid_score += replyinvalidone;
                                    dic[oneoname].reply_satisfied_score += replysatisfiedone;
                                    dic[oneoname].totalnum += totalnumone;
                                }
                                else
                                {
                                    BaiduQualityOperatorFirstAll mode = new BaiduQualityOperatorFirstAll()
                                    {
                                        oname = oneoname,
                                        service_score = serviceone,
                                        quality_score = qualityone,
                                        aver_time_score = avertimeone,
                                        first_time_score = firsttimeone,
                                        max_time_score = maxtimeone,
                                        lose_num_score = loseone,
                                        service_bad_score = servicebadone,
                                        service_negative_score = servicenegativeone,
                                        service_satisfied_score = servicesatisfiedone,
                                        reply_duplicate_score = replyduplicateone,
                                        reply_more_contact_score = replymorecontactone,
                                        reply_invalid_score = replyinvalidone,
                                        reply_satisfied_score = replysatisfiedone,
                                        totalnum = totalnumone
                                    };
                                    dic.Add(oneoname, mode);
                                }
                            }
                            dr.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. The JSON is then built from whatever rows were read
                // before the failure, or from empty collections.
                MyDeBug.debug("GetBaiduQualityOperatorFirstJSON:" + ex.ToString());
            }
            // Operators are ordered by name in descending order. This order fixes both the "data"
            // table and which operators appear in the chart.
            List<BaiduQualityOperatorFirstAll> listOrder = dic.Values.ToList().OrderByDescending(p => p.oname).ToList();

            // Each operator becomes one JSON object. Every number is written as a quoted string,
            // and the name is URL-encoded through PublicClass.UrlEncode. With no operators, the
            // "data" array is empty.
            string JsonText = string.Join(",", listOrder.Select(p => "{\"oname\":\"" + PublicClass.UrlEncode(p.oname) + "\", \"service_score\":\"" + p.service_score.ToString() + "\", \"quality_score\":\"" + p.quality_score.ToString() + "\", \"aver_time_score\":\"" + p.aver_time_score.ToString() + "\",\"first_time_score\":\"" + p.first_time_score.ToString() + "\", \"max_time_score\":\"" + p.max_time_score.ToString() + "\", \"lose_num_score\":\"" + p.lose_num_score.ToString() + "\", \"service_bad_score\":\"" + p.service_bad_score.ToString() + "\", \"service_negative_score\":\"" + p.service_negative_score.ToString() + "\", \"service_satisfied_score\":\"" + p.service_satisfied_score.ToString() + "\", \"reply_duplicate_score\":\"" + p.reply_duplicate_score.ToString() + "\" , \"reply_more_contact_score\":\"" + p.reply_more_contact_score.ToString() + "\", \"reply_invalid_score\":\"" + p.reply_invalid_score.ToString() + "\", \"reply_satisfied_score\":\"" + p.reply_satisfied_score.ToString() + "\", \"totalnum\":\"" + p.totalnum.ToString() + "\"}"));
            // Lists each calendar day from the earlier to the later bound, both included, with
            // times dropped to midnight. Reversed bounds are swapped. For example, 23:00 on day D
            // and 01:00 on D+2 give D, D+1 and D+2.
            Func<DateTime, DateTime, List<DateTime>> func = (dtOne, dtTwo) =>
            {
                List<DateTime> listDate = new List<DateTime>();
                int i = 0;
                DateTime dtone = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime dttwo = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                if (dtone > dttwo)
                {
                    DateTime dttemp = dtone;
                    dtone = dttwo;
                    dttwo = dttemp;
                }
                for (; dttwo >= dtone; dtone = dtone.AddDays(1))
                {
                    i++;
                    if (!listDate.Contains(dtone))
                    {
                        listDate.Add(dtone);
                    }
                }
                return listDate;
            };
            List<DateTime> listPeriod = func(dtStart, dtEnd);
            StringBuilder sb = new StringBuilder();
            // The chart shows at most ten operators, the first ten in the descending-name order,
            // not the ten with the largest counts.
            int maxcount = listOrder.Count >= 10 ? 10 : listOrder.Count;
            foreach (DateTime item in listPeriod)
            {
                // Every day in the period gets an entry, even one with no stored data, and its
                // label is formatted as month-day.
                sb.Append("{\"time\":\"" + item.ToString("MM-dd") + "\",\"data\":[ ");
                StringBuilder sbAS = new StringBuilder();
                for (int i = 0; i < maxcount; i++)
                {
                    int add = 0;
                    // Matching uses exact DateTime equality with midnight of the chart day. A
                    // stored sdate that carries another time of day never matches, and its value
                    // shows as 0.
                    if (list.Any(p => p.sdate == item && p.oname == listOrder[i].oname))
                    {
                        // If several stored rows match the same operator and day, only the first
                        // one's totalnum is used.
                        add = list.Find(p => p.sdate == item && p.oname == listOrder[i].oname).totalnum;
                    }
                    sbAS.Append("{\"name\":\"" + PublicClass.UrlEncode(listOrder[i].oname) + "\",\"value\":\"" + add.ToString() + "\"},");
                }
                // Removes the trailing comma after the last name/value pair. When there are no
                // operators, nothing is appended, and the day's data array stays empty.
                if (sbAS.Length > 0)
                {
                    sbAS.Remove(sbAS.Length - 1, 1);
                }
                sb.Append(sbAS.ToString());
                sb.Append("]},");
            }
            // Drops the comma after the last day object. listPeriod always holds at least one day,
            // so there is always at least one chart entry.
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            // The resulting shape is {"data":[operator totals], "chart":[{"time":...,
            // "data":[{"name":..., "value":...}]}]}.
            string result = "{\"data\":[" + JsonText + "], \"chart\":[" + sb.ToString() + "]}";
            return result;
        }
        /// <summary>
        /// 同步百度质量统计数据---2014-06-03百度线下质量数据.
        /// </summary>
        /// <param name="dtStart">开始时间</param>
        /// <param name="dtEnd">结束时间</param>
        /// <param name="worker">线程参数</param>
        public void StartSyncBaiduQualityAllOperatorData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Lists the first day of each month from the earlier to the later bound, both
            // included, and swaps reversed bounds. For example, a start in mid-March and an end in
            // early May give March 1, April 1 and May 1.
            Func<DateTime, DateTime, List<DateTime>> func = (dtOne, dtTwo) =>
            {
                List<DateTime> listDate = new List<DateTime>();
                int i = 0;
                DateTime dtone = Convert.ToDateTime(dtOne.ToString("yyyy-MM"));
                DateTime dttwo = Convert.ToDateTime(dtTwo.ToString("yyyy-MM"));
                if (dtone > dttwo)
                {
                    DateTime dttemp = dtone;
                    dtone = dttwo;
                    dttwo = dttemp;
                }
                for (; dttwo >= dtone; dtone = dtone.AddMonths(1))
                {
                    i++;
                    if (!listDate.Contains(dtone))
                    {
                        listDate.Add(dtone);
                    }
                }
                return listDate;
            };

            List<DateTime> listPeriod = func(dtStart, dtEnd);
            // 每月统计
            foreach (var item in listPeriod)
            {
                // Cancellation is checked only between months, so a month whose sync has already
                // started is not stopped here.
                if (worker.CancellationPending == true)
                {
                    return;
                }
                // Each month is synced in turn through SyncBaiduQualityAllOperatorData, which
                // receives the month's first day and the same worker.
                this.SyncBaiduQualityAllOperatorData(item, worker);
            }
        }
    }
}
