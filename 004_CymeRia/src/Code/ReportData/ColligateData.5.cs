/*
 * Reads visitor statistics from the history SQLite database and writes results into the cache
 * database. The read methods aggregate the orders table per day or per hour, with optional
 * equality filters on source, client address and landing page. Each result row becomes a
 * ColligateDate or ColligateHour through PublicClass.FillDayEntity or FillHourEntity. The
 * two-range overloads run two aggregates joined by union all in a single query and split the rows
 * into two caller-supplied lists. The Add methods open the cache file under the lock taken by
 * PublicClass.LockFlagEnter, then record a flag through FlagData.UpdateFlags. Every method polls
 * the BackgroundWorker's CancellationPending and logs exceptions raised in its try block to
 * MyDeBug.debug instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.ComponentModel;
using CymeRia.Code.ReportModel;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        /// <summary>
        /// Returns one ColligateDate per calendar day that has rows in the window (fromTime,
        /// toTime]. Each of source, address and landPage narrows the rows only when it is
        /// non-empty, so passing null or "" for all three aggregates every row in the window. A
        /// list is returned even when the worker cancels or the query fails, so the caller gets a
        /// partial or empty list rather than an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ColligateDate> GetAndSaveColligateDay_SS(DateTime fromTime, DateTime toTime, string source, string address, string landPage, BackgroundWorker worker)
        {
            // Created before the try, so the cancellation path and the path after the catch both
            // return whatever rows were read so far.
            List<ColligateDate> dayList = new List<ColligateDate>();
            try
            {
                // The history file is opened with its password, and the using block disposes the
                // connection even if the query throws.
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // The bounds are bound as parameters, not spliced into the text, and their
                        // values come from PublicClass.ToDateTime_Str. The comparisons against 日期
                        // therefore use that formatted value.
                        SQLiteParameter parameter = new SQLiteParameter("@fromtime", System.Data.DbType.DateTime);
                        cmd.Parameters.Add(parameter);
                        parameter.Value = PublicClass.ToDateTime_Str(fromTime);
                        parameter = new SQLiteParameter("@totime", System.Data.DbType.DateTime);
                        cmd.Parameters.Add(parameter);
                        parameter.Value = PublicClass.ToDateTime_Str(toTime);
                        // In SQLite a comparison yields 1 or 0, so sum(是否新访客='是') counts
                        // new-visitor rows. For example, a day with rows marked 是, 否, 是 that share
                        // two cookies gives 新访客 2, 老访客 1, uv 2 and pv 3. The lower bound is strict
                        // here, so a row stamped exactly at fromTime is left out.
                        string cmdText = @"select strftime('%Y-%m-%d',日期) as 时间,
case sum(是否新访客='是') when null then 0 else sum(是否新访客='是') end as 新访客,
case sum(是否新访客='否') when null then 0 else sum(是否新访客='否') end as 老访客,
case count(distinct cookie) when null then 0 else count(distinct cookie) end as uv,
case count(*) when null then 0 else count(*) end as pv
 from orders
where 日期>@fromtime and 日期<=@totime";
                        // Each filter appends its clause and binds its parameter together, which
                        // keeps every placeholder in the text matched with a value.
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdText += " and 来源=@source";
                            cmd.Parameters.AddWithValue("@source", source);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdText += " and 客户端地址=@address";
                            cmd.Parameters.AddWithValue("@address", address);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdText += " and 着陆页面=@landpage";
                            cmd.Parameters.AddWithValue("@landpage", landPage);
                        }
                        // The group by has to follow every where clause, so it is appended last.
                        // It uses the same day format as the selected 时间 column, giving one row
                        // per day that has data and no row for empty days.
                        cmdText += " group by strftime('%Y-%m-%d',日期)";
                        cmd.CommandText = cmdText;
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Cancellation is checked before each row, so rows already added
                                // stay in the returned list.
                                if (worker.CancellationPending)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return dayList;
                                }
                                ColligateDate colligateDate = new ColligateDate();
                                // A fresh entity is created for each row, so every list entry is a
                                // separate object filled from the reader's current row.
                                PublicClass.FillDayEntity(reader, ref colligateDate);
                                dayList.Add(colligateDate);
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The tag written here is also used by the two-range day overload, so log entries
                // from the two methods look the same.
                MyDeBug.debug("  GetAndSaveColligateDay2：" + ex.ToString());
            }
            return dayList;
        }

        /// <summary>
        /// Works like the day method above, with the same filters, cancellation and error handling.
        /// Rows are bucketed by '%Y-%m-%d %H:00', so visits at 14:05 and 14:59 on one day fall into
        /// the same hour entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ColligateHour> GetAndSaveColligateHour_SS(DateTime fromTime, DateTime toTime, string source, string address, string landPage, BackgroundWorker worker)
        {
            List<ColligateHour> hourList = new List<ColligateHour>();
            try
            {
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        SQLiteParameter parameter = new SQLiteParameter("@fromtime", System.Data.DbType.DateTime);
                        cmd.Parameters.Add(parameter);
                        parameter.Value = PublicClass.ToDateTime_Str(fromTime);
                        parameter = new SQLiteParameter("@totime", System.Data.DbType.DateTime);
                        cmd.Parameters.Add(parameter);
                        parameter.Value = PublicClass.ToDateTime_Str(toTime);
                        // Unlike the day query, the lower bound uses >=, so a row stamped exactly
                        // at fromTime is counted in the hourly totals but not in the daily ones.
                        string cmdText = @"select strftime('%Y-%m-%d %H:00',日期) as 时间,
case sum(是否新访客='是') when null then 0 else sum(是否新访客='是') end as 新访客,
case sum(是否新访客='否') when null then 0 else sum(是否新访客='否') end as 老访客,
case count(distinct cookie) when null then 0 else count(distinct cookie) end as uv,
case count(*) when null then 0 else count(*) end as pv
 from orders
where 日期>=@fromtime and 日期<=@totime";
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdText += " and 来源=@source";
                            cmd.Parameters.AddWithValue("@source", source);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdText += " and 客户端地址=@address";
                            cmd.Parameters.AddWithValue("@address", address);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdText += " and 着陆页面=@landpage";
                            cmd.Parameters.AddWithValue("@landpage", landPage);
                        }
                        // Grouping by the same expression as 时间 gives one row per hour that has
                        // visits; hours with no rows produce no entry.
                        cmdText += " group by strftime('%Y-%m-%d %H:00',日期)";
                        cmd.CommandText = cmdText;
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                if (worker.CancellationPending)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return hourList;
                                }
                                ColligateHour colligateHour = new ColligateHour();
                                PublicClass.FillHourEntity(reader, ref colligateHour);
                                hourList.Add(colligateHour);
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // The hours read before the failure are still returned by the line below.
                MyDeBug.debug("  GetAndSaveColligateHour2：" + ex.ToString());
            }
            return hourList;
        }


        /// <summary>
        /// fromTime和toTime:中间数据日期早于库里数据日期，截取中间
        /// cfromTime和ctoTime:库里数据日期大于缓存数据日期，截取库里数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetAndSaveColligateDay_SS(DateTime fromTime, DateTime toTime, DateTime cfromTime, DateTime ctoTime,
            string source, string address, string landPage, ref List<ColligateDate> daylist, ref List<ColligateDate> cdaylist, BackgroundWorker worker)
        {

            // Fetches two windows in one round trip: (fromTime, toTime] and [cfromTime, ctoTime].
            // Both are aggregated per day with the same filters, and the rows are split between
            // daylist and cdaylist, which are replaced rather than appended to.
            try
            {
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        SQLiteParameter parameter = new SQLiteParameter("@fromtime", System.Data.DbType.DateTime);
                        cmd.Parameters.Add(parameter);
                        parameter.Value = PublicClass.ToDateTime_Str(fromTime);
                        parameter = new SQLiteParameter("@totime", System.Data.DbType.DateTime);
                        cmd.Parameters.Add(parameter);
                        parameter.Value = PublicClass.ToDateTime_Str(toTime);

                        // The second window gets its own parameter names. Setting Value before or
                        // after Add gives the same result, because the collection holds the same
                        // parameter object.
                        parameter = new SQLiteParameter("@cfromtime", System.Data.DbType.DateTime);
                        parameter.Value = PublicClass.ToDateTime_Str(cfromTime);
                        cmd.Parameters.Add(parameter);
                        parameter = new SQLiteParameter("@ctotime", System.Data.DbType.DateTime);
                        parameter.Value = PublicClass.ToDateTime_Str(ctoTime);
                        cmd.Parameters.Add(parameter);
                        string cmdText = @"select strftime('%Y-%m-%d',日期) as 时间,
case sum(是否新访客='是') when null then 0 else sum(是否新访客='是') end as 新访客,
case sum(是否新访客='否') when null then 0 else sum(是否新访客='否') end as 老访客,
case count(distinct cookie) when null then 0 else count(distinct cookie) end as uv,
case count(*) when null then 0 else count(*) end as pv
 from orders
where 日期>@fromtime and 日期<=@totime";
                        // The filter parameters are bound only here, once for the whole command.
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdText += " and 来源=@source";
                            cmd.Parameters.AddWithValue("@source", source);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdText += " and 客户端地址=@address";
                            cmd.Parameters.AddWithValue("@address", address);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdText += " and 着陆页面=@landpage";
                            cmd.Parameters.AddWithValue("@landpage", landPage);
                        }
                        cmdText += " group by strftime('%Y-%m-%d',日期)";

                        // union all keeps every row from both halves, so a day that falls in both
                        // windows produces two rows.
                        cmdText += " union all ";

                        cmdText += @"select strftime('%Y-%m-%d',日期) as 时间,
case sum(是否新访客='是') when null then 0 else sum(是否新访客='是') end as 新访客,
case sum(是否新访客='否') when null then 0 else sum(是否新访客='否') end as 老访客,
case count(distinct cookie) when null then 0 else count(distinct cookie) end as uv,
case count(*) when null then 0 else count(*) end as pv
 from orders
where 日期>=@cfromtime and 日期<=@ctotime";
                        // These clauses reuse the parameters bound in the first half. SQLite gives
                        // the same value to every occurrence of a named parameter, so both halves
                        // filter on the same source, address and landing page.
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdText += " and 来源=@source";
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdText += " and 客户端地址=@address";
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdText += " and 着陆页面=@landpage";
                        }
                        cmdText += " group by strftime('%Y-%m-%d',日期)";
                        cmd.CommandText = cmdText;
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // The ref lists are replaced only once the reader exists. If opening
                            // or executing fails, the caller's lists keep their previous contents;
                            // on cancellation they hold the rows routed so far.
                            daylist = new List<ColligateDate>();
                            //记录临时断的数据
                            cdaylist = new List<ColligateDate>();
                            while (reader.Read())
                            {
                                if (worker.CancellationPending)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return;
                                }
                                ColligateDate colligateDate = new ColligateDate();
                                PublicClass.FillDayEntity(reader, ref colligateDate);

                                // Each row is routed by converting its 时间 column to an integer. A
                                // non-zero value sends the entity to cdaylist and skips the rest
                                // of the loop; zero sends it to daylist. An exception here ends
                                // the loop in the catch below, and both lists keep what they
                                // already hold.
                                int dc = Convert.ToInt32(reader["时间"]);
                                //当两端的数据记录到临时变量中
                                if (dc != 0)
                                {
                                    cdaylist.Add(colligateDate);
                                    continue;
                                }

                                //更新内存里的日期数据
                                daylist.Add(colligateDate);
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the method returns nothing, so the caller
                // learns about a failure only from the lists' contents.
                MyDeBug.debug("  GetAndSaveColligateDay2：" + ex.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetAndSaveColligateHour_SS(DateTime fromTime, DateTime toTime, DateTime cfromTime, DateTime ctoTime,
            string source, string address, string landPage, ref List<ColligateHour> hourlist, ref List<ColligateHour> chourlist, BackgroundWorker worker)
        {
            // Works like the two-range day overload, with one parameter binding, a union all of
            // two hourly aggregates and routing by the converted 时间 value into hourlist and
            // chourlist. Here both windows include their lower bound.
            try
            {
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        SQLiteParameter parameter = new SQLiteParameter("@fromtime", System.Data.DbType.DateTime);
                        cmd.Parameters.Add(parameter);
                        parameter.Value = PublicClass.ToDateTime_Str(fromTime);
                        parameter = new SQLiteParameter("@totime", System.Data.DbType.DateTime);
                        cmd.Parameters.Add(parameter);
                        parameter.Value = PublicClass.ToDateTime_Str(toTime);

                        parameter = new SQLiteParameter("@cfromtime", System.Data.DbType.DateTime);
                        parameter.Value = PublicClass.ToDateTime_Str(cfromTime);
                        cmd.Parameters.Add(parameter);
                        parameter = new SQLiteParameter("@ctotime", System.Data.DbType.DateTime);
                        parameter.Value = PublicClass.ToDateTime_Str(ctoTime);
                        cmd.Parameters.Add(parameter);
                        string cmdText = @"select strftime('%Y-%m-%d %H:00',日期) as 时间,
case sum(是否新访客='是') when null then 0 else sum(是否新访客='是') end as 新访客,
case sum(是否新访客='否') when null then 0 else sum(是否新访客='否') end as 老访客,
case count(distinct cookie) when null then 0 else count(distinct cookie) end as uv,
case count(*) when null then 0 else count(*) end as pv
 from orders
where 日期>=@fromtime and 日期<=@totime";
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdText += " and 来源=@source";
                            cmd.Parameters.AddWithValue("@source", source);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdText += " and 客户端地址=@address";
                            cmd.Parameters.AddWithValue("@address", address);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdText += " and 着陆页面=@landpage";
                            cmd.Parameters.AddWithValue("@landpage", landPage);
                        }
                        cmdText += " group by strftime('%Y-%m-%d %H:00',日期)";

                        cmdText += " union all ";

                        // This second hourly aggregate uses the same hour format, so its 时间 values
                        // have the same shape as those of the first half.
                        cmdText += @"select strftime('%Y-%m-%d %H:00',日期) as 时间,
case sum(是否新访客='是') when null then 0 else sum(是否新访客='是') end as 新访客,
case sum(是否新访客='否') when null then 0 else sum(是否新访客='否') end as 老访客,
case count(distinct cookie) when null then 0 else count(distinct cookie) end as uv,
case count(*) when null then 0 else count(*) end as pv
 from orders
where 日期>=@cfromtime and 日期<=@ctotime";
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdText += " and 来源=@source";
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdText += " and 客户端地址=@address";
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdText += " and 着陆页面=@landpage";
                        }
                        cmdText += " group by strftime('%Y-%m-%d %H:00',日期)";
                        cmd.CommandText = cmdText;
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            // As in the day overload, the lists are replaced only after the query
                            // has started, so an early failure leaves the caller's lists
                            // untouched.
                            hourlist = new List<ColligateHour>();
                            //记录临时断的数据
                            chourlist = new List<ColligateHour>();

                            while (reader.Read())
                            {
                                if (worker.CancellationPending)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return;
                                }
                                ColligateHour colligateHour = new ColligateHour();
                                PublicClass.FillHourEntity(reader, ref colligateHour);

                                // A non-zero converted value sends the hour to chourlist; zero
                                // sends it to hourlist.
                                int hc = Convert.ToInt32(reader["时间"]);
                                //当两端的数据记录到临时变量中
                                if (hc != 0)
                                {
                                    chourlist.Add(colligateHour);
                                    continue;
                                }

                                //更新内存里的日期数据
                                hourlist.Add(colligateHour);
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("  GetAndSaveColligateHour2：" + ex.ToString());
            }
        }

        /// <summary>
        /// Works on the cache database while holding the lock taken by PublicClass.LockFlagEnter,
        /// then records flag for the month parsed from datamonth under cache_hour_history_flags.
        /// The cache file name comes from PublicClass.GetCacheFile and is opened without a
        /// password, unlike the history file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddColligateHour(List<ColligateHour> hourList, string datamonth, DateTime flag, BackgroundWorker worker)
        {
            bool bRet = false;
            try
            {
                // The lock is taken inside the try, so the finally releases it on every exit,
                // including the cancellation return and a caught exception.
                PublicClass.LockFlagEnter();
                string cacheFileName = PublicClass.GetCacheFile();
                using (var cachecnn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(cacheFileName)))
                {
                    cachecnn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(cachecnn))
                    {
                        StringBuilder sql = new StringBuilder();
                        // Each iteration polls for cancellation. A cancel returns false before the
                        // command runs; because that return is inside the try, the lock is
                        // released but the UpdateFlags call below is never reached.
                        foreach (ColligateHour record in hourList)
                        {
                            if (worker.CancellationPending)
                            {
                                cachecnn.Close();
                                return false;
                            }
                        }
                        cmd.CommandText = sql.ToString();
                        int bFlag = cmd.ExecuteNonQuery();

                        cachecnn.Close();
                    }//using (SQLiteCommand cmd = new SQLiteCommand(cachecnn))
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("  AddColligateHour：" + ex.ToString());
            }
            finally
            {
                // The lock is released before the flags are updated, so FlagData.UpdateFlags runs
                // outside it.
                PublicClass.LockFlagExit();
            }
            // This line runs after a caught exception as well as after success. DateTime.Parse is
            // outside the try, so a datamonth that does not parse throws to the caller.
            FlagData.UpdateFlags(DateTime.Parse(datamonth), "cache_hour_history_flags", flag);
            return bRet;
        }

        /// <summary>
        /// Does the same for days as AddColligateHour does for hours, with the same lock, cache
        /// file and cancellation handling, and records the flag under cache_day_history_flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddColligateDate(List<ColligateDate> dayList, string datamonth, DateTime flag, BackgroundWorker worker)
        {
            bool bRet = false;
            try
            {
                PublicClass.LockFlagEnter();
                string cacheFileName = PublicClass.GetCacheFile();
                using (var cachecnn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(cacheFileName)))
                {
                    cachecnn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(cachecnn))
                    {
                        StringBuilder sql = new StringBuilder();
                        foreach (ColligateDate record in dayList)
                        {
                            // Cancelling here also skips the flag update, while an exception in
                            // the block below still reaches it.
                            if (worker.CancellationPending)
                            {
                                cachecnn.Close();
                                return false;
                            }
                        }
                        cmd.CommandText = sql.ToString();
                        int bFlag = cmd.ExecuteNonQuery();
                        cachecnn.Close();
                    }//using (SQLiteCommand cmd = new SQLiteCommand(cachecnn))
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("  AddColligateDate：" + ex.ToString());
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            // DateTime.Parse here throws to the caller for an unparsable datamonth, after the lock
            // has already been released.
            FlagData.UpdateFlags(DateTime.Parse(datamonth), "cache_day_history_flags", flag);
            return bRet;
        }
    }
}
