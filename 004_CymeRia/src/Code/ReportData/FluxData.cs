/*
 * Aggregates rows of the webhistory table in the SQLite history database over a time range,
 * grouping them by day, by hour of day, or by a source key. Each method opens its own connection,
 * binds the range bounds as parameters and can add optional equality filters. It then reads the
 * rows one at a time into entity objects filled by PublicClass helpers, checking the
 * BackgroundWorker's CancellationPending so it can stop early. The two methods without the _SS
 * suffix pass their rows to AddTrafficDate or AddTrafficHour along with the month and the latest
 * time found. The others return their lists or fill ref lists. Every method catches all exceptions
 * and logs them with MyDeBug.debug, so callers see empty or partial results instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using CymeRia.Code.ReportModel;
using System.Data.Common;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        #region     =================  GetAndSaveFluxDay  ==================
        /// <summary>
        /// 获取一段时间的流量信息，并保存到SQLite数据库
        /// </summary>
        /// <param name="month">年月，格式为yyyy-mm</param>
        /// <param name="fromTime">开始时间</param>
        /// <param name="toTime">结束时间</param>
        /// <param name="worker">用于显示进度和取消操作</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void GetAndSaveFluxDay(string month, DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            // Collects one entity per day group; if the range holds no rows it stays empty and
            // nothing is saved.
            List<FluxDate> entityList = new List<FluxDate>();
            // Any failure in opening, querying, filling or saving is logged below and swallowed,
            // so a caller cannot tell a failed run from an empty range.
            try
            {
                // The using blocks dispose the connection and reader even on the early
                // cancellation return, so the explicit Close calls are not the only cleanup.
                using (SQLiteConnection con = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    
                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        //防止sql注入，不用把from date tostr
                        SQLiteParameter para1 = new SQLiteParameter("@fromtime", DbType.DateTime);
                        cmd.Parameters.Add(para1);
                        // The Value is set after the parameter is added, which works because the
                        // collection holds the same parameter object. BETWEEN includes both ends,
                        // so a row stamped exactly at toTime is counted.
                        para1.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter para2 = new SQLiteParameter("@totime", DbType.DateTime);
                        cmd.Parameters.Add(para2);
                        para2.Value = PublicClass.ToDateTime_Str(toTime);

                        // DATE(time) reduces each timestamp to its calendar day, count(1) counts
                        // rows per day and is stored as uv, and the three sums add up the byte
                        // columns. For example, three rows on one day with sizes 10, 20 and 30
                        // give uv 3 and size 60. Days with no rows produce no group at all.
                        string cmdstr = "SELECT DATE(time) as day,\n"
                        + "count(1) as uv,\n"
                        + "sum(size) as size,\n"
                        + "sum(inbound_bytes) as inBytes,\n"
                        + "sum(outbound_bytes) as outBytes\n"
                        + "FROM  webhistory \n"
                        + "WHERE time BETWEEN @fromtime AND @totime \n"
                        + "GROUP BY day \n"
                        + "ORDER BY day";
                        // Only the range parameters are referenced, so both added parameters must
                        // keep the names @fromtime and @totime used in this text.
                        cmd.CommandText = cmdstr;

                        using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            // Cancellation is checked once per row before that row is converted.
                            while (sdr.Read())
                            {
                                //如果异步操作已经挂起，则返回true
                                //异步操作如果已经挂起，可以选择退出
                                if (worker.CancellationPending)
                                {
                                    sdr.Close();
                                    con.Close();
                                    return;
                                }
                                FluxDate dataEntity = new FluxDate();
                                // Copies the reader's current row into dataEntity through the ref
                                // argument.
                                PublicClass.FillDayEntity(sdr, ref dataEntity);
                                entityList.Add(dataEntity);
                            }
                        }
                        //将信息添加到数据库中
                        if (entityList.Count() > 0)
                        {
                            // Takes the latest day in the results regardless of list order. If the
                            // list holds the 1st, 2nd and 3rd of a month, maxday is the 3rd.
                            DateTime maxday = entityList.OrderByDescending(o => o.daytime).First().daytime;
                            // Saving happens inside the using blocks, while this connection is
                            // still open. The month string (yyyy-mm per the summary), the latest
                            // day and the worker are passed along.
                            AddTrafficDate(entityList, month, maxday, worker);
                        }
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception text, including the stack trace; no rethrow follows.
                MyDeBug.debug("获取流量信息出错:" + ex.ToString());
            }
        }
        #endregion
        #region     =================  GetAndSaveFluxHour  ==================
        /// <summary>
        /// 获取一段时间的流量信息，并保存到SQLite数据库
        /// </summary>
        /// <param name="month">年月，格式为yyyy-mm</param>
        /// <param name="fromTime">开始时间</param>
        /// <param name="toTime">结束时间</param>
        /// <param name="worker">用于显示进度和取消操作</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void GetAndSaveFluxHour(string month, DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            // Collects one entity per hour-of-day group.
            List<FluxHour> entityList = new List<FluxHour>();
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {

                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        SQLiteParameter para1 = new SQLiteParameter("@fromtime", DbType.DateTime);
                        cmd.Parameters.Add(para1);
                        para1.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter para2 = new SQLiteParameter("@totime", DbType.DateTime);
                        cmd.Parameters.Add(para2);
                        para2.Value = PublicClass.ToDateTime_Str(toTime);

                        // STRFTIME('%H', time) gives a two-digit hour from 00 to 23, so rows from
                        // different days fall into the same group. A range covering two days with
                        // rows at 09:10 on each day yields a single 09 group with uv 2. Zero
                        // padding makes the text ORDER BY sort in numeric order.
                        string cmdstr = "SELECT STRFTIME('%H', time) AS hour,\n"
                            + "count(1) as uv,\n"
                            + "sum(size) as size,\n"
                            + "sum(inbound_bytes) as inBytes,\n"
                            + "sum(outbound_bytes) as outBytes\n"
                            + "FROM webhistory \n"
                            + "WHERE time BETWEEN @fromtime AND @totime \n"
                            + "GROUP BY hour \n"
                            + "ORDER BY hour";
                        cmd.CommandText = cmdstr;

                        using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (sdr.Read())
                            {
                                //如果异步操作已经挂起，则返回true
                                //异步操作如果已经挂起，可以选择退出
                                if (worker.CancellationPending)
                                {
                                    sdr.Close();
                                    con.Close();
                                    return;
                                }
                                FluxHour dataEntity = new FluxHour();
                                PublicClass.FillHourEntity(sdr, ref dataEntity);
                                entityList.Add(dataEntity);
                            }
                        }
                        //将信息添加到数据库中
                        if (entityList.Count() > 0)
                        {
                            // Picks the entity with the latest hourtime as maxday; its value comes
                            // from FillHourEntity.
                            DateTime maxday = entityList.OrderByDescending(o => o.hourtime).First().hourtime;
                            // Runs only when at least one hour group was read, while the
                            // connection is still open.
                            AddTrafficHour(entityList, month, maxday, worker);
                        }
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and swallows the error; nothing from this run is saved when the failure
                // happens before AddTrafficHour.
                MyDeBug.debug("获取流量信息出错:" + ex.ToString());
            }
        }
        #endregion

        #region     =================  Get_SS  ==================
        /// <summary>
        /// 获取一段时间的流量信息,按天统计
        /// </summary>
        /// <param name="fromTime">开始时间</param>
        /// <param name="toTime">结束时间</param>
        /// <param name="worker">用于显示进度和取消操作</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<FluxDate> GetAndSaveFluxDay_SS(DateTime fromTime, DateTime toTime, string source, string address, string landPage, BackgroundWorker worker)
        {
            // Unlike GetAndSaveFluxDay, this list is returned to the caller instead of being
            // saved.
            List<FluxDate> entityList = new List<FluxDate>();
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {

                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        //防止sql注入，不用把from date tostr
                        SQLiteParameter para1 = new SQLiteParameter("@fromtime", DbType.DateTime);
                        cmd.Parameters.Add(para1);
                        para1.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter para2 = new SQLiteParameter("@totime", DbType.DateTime);
                        cmd.Parameters.Add(para2);
                        para2.Value = PublicClass.ToDateTime_Str(toTime);

                        // The base text ends with a space and newline so that optional AND clauses
                        // and the GROUP BY can be appended directly.
                        string cmdstr = "SELECT DATE(time) as day,\n"
                        + "count(1) as uv,\n"
                        + "sum(size) as size,\n"
                        + "sum(inbound_bytes) as inBytes,\n"
                        + "sum(outbound_bytes) as outBytes\n"
                        + "FROM  webhistory \n"
                        + "WHERE time BETWEEN @fromtime AND @totime \n";

                        // A null or empty filter adds no clause, so with all three empty the query
                        // matches the whole range. Each filter that is present adds one equality
                        // clause and binds its value as a parameter.
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdstr += " AND source = @source ";
                            cmd.Parameters.AddWithValue("@source", source);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            // The address argument is compared against the title column.
                            cmdstr += " AND title = @address ";
                            cmd.Parameters.AddWithValue("@address", address);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdstr += " AND url = @landPage ";
                            cmd.Parameters.AddWithValue("@landPage", landPage);
                        }

                        // GROUP BY and ORDER BY must come after every optional WHERE clause, so
                        // they are appended last.
                        cmdstr += "GROUP BY day \n"
                                 + "ORDER BY day";

                        cmd.CommandText = cmdstr;

                        using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (sdr.Read())
                            {
                                //如果异步操作已经挂起，则返回true
                                //异步操作如果已经挂起，可以选择退出
                                if (worker.CancellationPending)
                                {
                                    sdr.Close();
                                    con.Close();
                                    // On cancellation this returns the days read so far, a partial
                                    // list, rather than discarding them.
                                    return entityList;
                                }
                                FluxDate dataEntity = new FluxDate();
                                PublicClass.FillDayEntity(sdr, ref dataEntity);
                                entityList.Add(dataEntity);
                            }
                        }
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("获取流量信息出错:" + ex.ToString());
            }
            // After a logged exception the caller receives whatever rows were added before the
            // failure, possibly none.
            return entityList;
        }
        #endregion

        #region     =================  Get_SS  ==================
        /// <summary>
        /// These are static, so any value stored in them is shared by every caller and thread in
        /// the process.
        /// </summary>
        private static object o_SourceVisitors;
        private static List<SourceVisitorsDay> m_listSourceVisitorsDay;
        private static List<DomainVisitorsDay> m_listDomainVisitorsDay;
        private static List<AreaVisitorsDay> m_listAreaVisitorsDay;
        private static List<FluxDayTime> m_listFluxDayTime;

        /// <summary>
        /// 获取一段时间的流量信息,按小时统计
        /// </summary>
        /// <param name="fromTime">开始时间</param>
        /// <param name="toTime">结束时间</param>
        /// <param name="worker">用于显示进度和取消操作</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<FluxHour> GetAndSaveFluxHour_SS(DateTime fromTime, DateTime toTime, string source, string address, string landPage, BackgroundWorker worker)
        {
            // Collects the hour-of-day groups that match the range and optional filters; returned
            // to the caller.
            List<FluxHour> entityList = new List<FluxHour>();
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {

                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        //防止sql注入，不用把from date tostr
                        SQLiteParameter para1 = new SQLiteParameter("@fromtime", DbType.DateTime);
                        cmd.Parameters.Add(para1);
                        para1.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter para2 = new SQLiteParameter("@totime", DbType.DateTime);
                        cmd.Parameters.Add(para2);
                        para2.Value = PublicClass.ToDateTime_Str(toTime);

                        // Same hourly grouping as GetAndSaveFluxHour: rows from different days in
                        // the range merge into one row per hour of day.
                        string cmdstr = "SELECT STRFTIME('%H', time) AS hour,\n"
                                + "count(1) as uv,\n"
                                + "sum(size) as size,\n"
                                + "sum(inbound_bytes) as inBytes,\n"
                                + "sum(outbound_bytes) as outBytes\n"
                                + "FROM  webhistory \n"
                                + "WHERE time BETWEEN @fromtime AND @totime \n";

                        // Each non-empty filter narrows the WHERE clause with a bound parameter;
                        // null or empty filters are ignored.
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdstr += " AND source = @source ";
                            cmd.Parameters.AddWithValue("@source", source);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdstr += " AND title = @address ";
                            cmd.Parameters.AddWithValue("@address", address);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdstr += " AND url = @landPage ";
                            cmd.Parameters.AddWithValue("@landPage", landPage);
                        }

                        // Appended after the optional clauses; the previous fragment ends in a
                        // space, so the SQL stays well formed.
                        cmdstr += "GROUP BY hour \n"
                                  + "ORDER BY hour";
                        cmd.CommandText = cmdstr;

                        using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (sdr.Read())
                            {
                                //如果异步操作已经挂起，则返回true
                                //异步操作如果已经挂起，可以选择退出
                                if (worker.CancellationPending)
                                {
                                    sdr.Close();
                                    con.Close();
                                    // Returns the partial list of hours read before cancellation.
                                    return entityList;
                                }
                                FluxHour dataEntity = new FluxHour();
                                PublicClass.FillHourEntity(sdr, ref dataEntity);
                                entityList.Add(dataEntity);
                            }
                        }
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("获取流量信息出错:" + ex.ToString());
            }
            // Reached after normal completion or a logged exception; in the latter case the list
            // may be partial or empty.
            return entityList;
        }
        #endregion
        #region     =================  GetFluxSource  ==================
        /// <summary>
        /// 获取一段时间 来源top10 的流量信息
        /// </summary>
        /// <param name="fromTime">开始时间</param>
        /// <param name="toTime">结束时间</param>
        /// <param name="worker">用于显示进度和取消操作</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static List<FluxSource> GetFluxSource(DateTime fromTime, DateTime toTime, string source, string address, string landPage, BackgroundWorker worker)
        {
            // Receives one entity per source key, largest total first.
            List<FluxSource> entityList = new List<FluxSource>();
            try
            {
                // RootDomain is not a built-in SQLite function, so a custom function must be
                // registered before the connection below opens for the query to run. Registration
                // happens on every call.
                System.Data.SQLite.SQLiteFunction.RegisterFunction(typeof(CustomSubStr)); //注册自定义的函数;

                using (SQLiteConnection con = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {

                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        //防止sql注入，不用把from date tostr
                        SQLiteParameter para1 = new SQLiteParameter("@fromtime", DbType.DateTime);
                        cmd.Parameters.Add(para1);
                        para1.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter para2 = new SQLiteParameter("@totime", DbType.DateTime);
                        cmd.Parameters.Add(para2);
                        para2.Value = PublicClass.ToDateTime_Str(toTime);

                        // The inner query maps each row to a key from RootDomain(time, Url,
                        // Source) plus its size. The outer query sums the size per key. IFNULL
                        // turns a group whose sizes are all NULL into 0. For example, sizes 5 and
                        // 7 under one key and a single NULL size under another give 12 and 0. All
                        // groups are returned, ordered by flux descending.
                        string cmdstr = "SELECT  Source, IFNULL(SUM(流量), 0) AS flux\n"
                                + "FROM (\n"
                                + "        SELECT RootDomain(time,Url,Source) AS Source,\n"
                                + "        size 流量\n"
                                + "        FROM webhistory\n"
                                + "        WHERE time between @fromtime and @totime\n"
                                + ")\n"
                                + "GROUP BY Source\n"
                                + "ORDER BY flux DESC";

                        // Only the range parameters appear in this query; the source, address and
                        // landPage arguments are not applied here.
                        cmd.CommandText = cmdstr;

                        using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (sdr.Read())
                            {
                                //如果异步操作已经挂起，则返回true
                                //异步操作如果已经挂起，可以选择退出
                                if (worker.CancellationPending)
                                {
                                    sdr.Close();
                                    con.Close();
                                    // Cancellation returns the sources read so far.
                                    return entityList;
                                }
                                FluxSource dataEntity = new FluxSource();
                                // Copies the current row's Source and flux columns into the entity
                                // through the ref argument.
                                PublicClass.FillSourceEntity(sdr, ref dataEntity);
                                entityList.Add(dataEntity);
                            }
                        }
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("获取流量来源统计信息出错:" + ex.ToString());
            }
            // After an error the returned list contains only the rows read before the failure.
            return entityList;
        }
        #endregion

        #region     =================  Get_SS  ==================
        /// <summary>
        /// 获取一段时间的流量信息,按天统计
        /// </summary>
        /// <param name="fromTime">开始时间</param>
        /// <param name="toTime">结束时间</param>
        /// <param name="worker">用于显示进度和取消操作</param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void GetAndSaveFluxDay_SS(DateTime fromTime, DateTime toTime, DateTime cfromTime, DateTime ctoTime, string source, string address, string landPage, ref List<FluxDate> daylist, ref List<FluxDate> cdaylist, BackgroundWorker worker)
        {
            // Runs two daily queries, one for the main range and one for a comparison range, in a
            // single command. Results go to the two ref lists instead of a return value.
            try
            {
                using (SQLiteConnection con = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {
                        //防止sql注入，不用把from date tostr
                        SQLiteParameter para1 = new SQLiteParameter("@fromtime", DbType.DateTime);
                        cmd.Parameters.Add(para1);
                        para1.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter para2 = new SQLiteParameter("@totime", DbType.DateTime);
                        cmd.Parameters.Add(para2);
                        para2.Value = PublicClass.ToDateTime_Str(toTime);
                        // Setting Value before Add has the same effect as the reverse order used
                        // above.
                        SQLiteParameter para3 = new SQLiteParameter("@cfromtime", DbType.DateTime);
                        para3.Value = PublicClass.ToDateTime_Str(cfromTime);
                        cmd.Parameters.Add(para3);
                        SQLiteParameter para4 = new SQLiteParameter("@ctotime", DbType.DateTime);
                        para4.Value = PublicClass.ToDateTime_Str(ctoTime);
                        cmd.Parameters.Add(para4);

                        // First statement: daily totals for fromTime to toTime, read later into
                        // daylist.
                        string cmdstr = "SELECT DATE(time) as day,\n"
                        + "count(1) as uv,\n"
                        + "sum(size) as size,\n"
                        + "sum(inbound_bytes) as inBytes,\n"
                        + "sum(outbound_bytes) as outBytes\n"
                        + "FROM  webhistory \n"
                        + "WHERE time BETWEEN @fromtime AND @totime \n";

                        // These filter values are bound once and shared by both statements, since
                        // the parameters belong to the command, not to a single statement.
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdstr += " AND source = @source ";
                            cmd.Parameters.AddWithValue("@source", source);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdstr += " AND title = @address ";
                            cmd.Parameters.AddWithValue("@address", address);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdstr += " AND url = @landPage ";
                            cmd.Parameters.AddWithValue("@landPage", landPage);
                        }

                        cmdstr += "GROUP BY day \n"
                                 + "ORDER BY day";

                        // The semicolon separates the two statements so the reader returns two
                        // result sets, switched with NextResult below.
                        cmdstr += ";";

                        // Second statement: the same daily totals for cfromTime to ctoTime, read
                        // into cdaylist.
                        cmdstr += "SELECT DATE(time) as day,\n"
                        + "count(1) as uv,\n"
                        + "sum(size) as size,\n"
                        + "sum(inbound_bytes) as inBytes,\n"
                        + "sum(outbound_bytes) as outBytes\n"
                        + "FROM  webhistory \n"
                        + "WHERE time BETWEEN @cfromtime AND @ctotime \n";

                        // The same clauses are added without AddWithValue because the first block
                        // already bound @source, @address and @landPage. Both statements must test
                        // the same conditions so the two ranges stay comparable.
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdstr += " AND source = @source ";
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdstr += " AND title = @address ";
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdstr += " AND url = @landPage ";
                        }

                        // Each statement needs its own GROUP BY and ORDER BY, because they are
                        // aggregated separately.
                        cmdstr += "GROUP BY day \n"
                                + "ORDER BY day";


                        cmd.CommandText = cmdstr;

                        // Both statements run from the single ExecuteReader call.
                        using (SQLiteDataReader sdr = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            // daylist is replaced even when cancellation is already pending, so
                            // the caller always gets a new, possibly empty, list.
                            daylist = new List<FluxDate>();

                            //如果异步操作已经挂起，则返回true
                            //异步操作如果已经挂起，可以选择退出
                            if (!worker.CancellationPending)
                            {
                                while (sdr.Read())
                                {
                                    FluxDate dataEntity = new FluxDate();
                                    PublicClass.FillDayEntity(sdr, ref dataEntity);
                                    daylist.Add(dataEntity);
                                }
                                // cdaylist is replaced only on the non-cancelled path. If the
                                // second result set is missing, it stays empty.
                                cdaylist = new List<FluxDate>();
                                // NextResult moves the reader to the comparison range's rows; it
                                // returns false when there is no further result set.
                                if (sdr.NextResult())
                                {
                                    while (sdr.Read())
                                    {
                                        FluxDate dataEntity = new FluxDate();
                                        PublicClass.FillDayEntity(sdr, ref dataEntity);
                                        cdaylist.Add(dataEntity);
                                    }
                                }
                            }
                        }
                        con.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("获取流量信息出错:" + ex.ToString());
            }
        }
        #endregion
    }
}
