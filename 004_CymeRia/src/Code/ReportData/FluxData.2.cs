/*
 * Reads hourly traffic rows from the password-protected history database, writes hourly and daily
 * traffic rows into the cache database, and reads them back by time range. GetAndSaveFluxHour_SS
 * builds a filtered query from Constants fragments and splits the rows it reads into two
 * caller-supplied lists. The AddTraffic methods batch every row into one command text, run it
 * once, and then call FlagData.UpdateFlags for the month. Writes to the cache hold PublicClass's
 * lock, but the readers do not take it. Failures are logged through MyDeBug.debug and not
 * rethrown, except where noted below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using CymeRia.Code.ReportModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using System.Data;
using NPOI.SS.UserModel;
using System.Threading;

using System.ComponentModel;
using CymeRia.Code.ReportData;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        /// <summary>
        /// 按小时取文件，有referurl
        /// </summary>
        /// <param name="hourlist"></param>
        /// <param name="fromTime"></param>
        /// <param name="toTime"></param>
        /// <param name="cfromTime"></param>
        /// <param name="ctoTime"></param>
        public static void GetAndSaveFluxHour_SS(DateTime fromTime, DateTime toTime, DateTime cfromTime, DateTime ctoTime,
            string source, string address, string landPage, ref List<FluxHour> hourlist, ref List<FluxHour> chourlist, BackgroundWorker worker)
        {
            // by and cc are reused for every row the reader returns.
            FluxHour by = null;
            int cc;
            try
            {
                // Each call opens its own connection to the history file with its password, and
                // the using blocks dispose it on every exit path.
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (var command = new SQLiteCommand(conn))
                    {
                        #region
                        // The four time parameters are bound by name before the SQL text exists;
                        // ToDateTime_Str turns each DateTime into the string that is stored as the
                        // value.
                        SQLiteParameter paraDataTimeFrom = new SQLiteParameter(Constants.DATA_TIME_FROM, DbType.DateTime);
                        paraDataTimeFrom.Value = PublicClass.ToDateTime_Str(fromTime);
                        command.Parameters.Add(paraDataTimeFrom);

                        SQLiteParameter paraDataTimeTo = new SQLiteParameter(Constants.DATA_TIME_TO, DbType.DateTime);
                        paraDataTimeTo.Value = PublicClass.ToDateTime_Str(toTime);
                        command.Parameters.Add(paraDataTimeTo);

                        SQLiteParameter paracfromTime = new SQLiteParameter(Constants.DATA_CTIME_FROM, DbType.DateTime);
                        paracfromTime.Value = PublicClass.ToDateTime_Str(cfromTime);
                        command.Parameters.Add(paracfromTime);

                        SQLiteParameter paractoTime = new SQLiteParameter(Constants.DATA_CTIME_TO, DbType.DateTime);
                        paractoTime.Value = PublicClass.ToDateTime_Str(ctoTime);
                        command.Parameters.Add(paractoTime);


                        //chain(link) filter
                        string sql = Constants.flux_address_ss;
                        // Each non-empty filter is pasted into the SQL as text, with single quotes
                        // doubled so the value stays inside its string literal; for example a'b
                        // becomes a''b.
                        if (!string.IsNullOrEmpty(source))
                        {
                            sql = sql + Constants._UTM_SOURCE + source.Replace("'", "''") + Constants._UTM_SOURCE_TAIL;
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            sql = sql + Constants._UTM_ADDRESS + address.Replace("'", "''") + Constants._UTM_SOURCE_TAIL;
                        }

                        if (!string.IsNullOrEmpty(landPage))
                        {
                            sql = sql + Constants._UTM_LANDPAGE + landPage.Replace("'", "''") + Constants._UTM_SOURCE_TAIL;
                        }

                        // This tail closes the first query segment before the CHANGE fragments
                        // begin the second.
                        sql = sql + Constants.flux_address_ss_tail;

                        //end with filter
                        sql = sql + Constants.CHANGE1;
                        sql = sql + Constants.CHANGE2;
                        sql = sql + Constants.CHANGE3;
                        //chain(end) filter
                        if (!string.IsNullOrEmpty(source))
                        {
                            // The same three filters are appended a second time, so the segment
                            // after CHANGE1–3 filters the same way; editing one filter block
                            // without the other makes the two segments disagree.
                            sql = sql + Constants._UTM_SOURCE + source.Replace("'", "''") + Constants._UTM_SOURCE_TAIL;
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            sql = sql + Constants._UTM_ADDRESS + address.Replace("'", "''") + Constants._UTM_SOURCE_TAIL;
                        }

                        if (!string.IsNullOrEmpty(landPage))
                        {
                            sql = sql + Constants._UTM_LANDPAGE + landPage.Replace("'", "''") + Constants._UTM_SOURCE_TAIL;
                        }

                        sql = sql + Constants.flux_address_ss_tail;

                        // The parameters added above are still attached, so both segments can
                        // refer to them.
                        command.CommandText = sql;

                        using (SQLiteDataReader Reader = (SQLiteDataReader)command.ExecuteReader())
                        {
                            // Both ref lists are replaced only once the query has run; if it
                            // throws, the caller's lists are left as they were.
                            hourlist = new List<FluxHour>();
                            chourlist = new List<FluxHour>();
                            while (Reader.Read())
                            {
                                // Cancellation is checked once per row, so a cancelled call leaves
                                // the caller with the rows read so far.
                                if (worker.CancellationPending)
                                {
                                    Reader.Close();
                                    conn.Close();
                                    return;
                                }
                                by = new FluxHour();
                                PublicClass.FillHourEntity(Reader, ref by);
                                /* 判断整段时间和结束时间段是否一致 */
                                cc = new DateTime((by.hourtime).Year, (by.hourtime).Month, 1).Day - by.hourtime.Day;
                                // The first day of any month has Day 1, so cc is 1 minus the row's
                                // day and is zero only for rows on day 1; a row on day 5 gives cc
                                // = -4 and goes to chourlist.
                                if (cc == 0)
                                {
                                    hourlist.Add(by);
                                }
                                else
                                {
                                    chourlist.Add(by);
                                }
                            }


                            conn.Close();

                        }
                        #endregion
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including a failed open or bad SQL, is logged and swallowed, so
                // the caller cannot tell a failure from an empty result.
                MyDeBug.debug("GetAndSaveFluxHour:" + e.ToString());
            }
        }

        // 抽调出此方法，用于一次写入所有缓存
        public static bool AddTrafficHour(SQLiteCommand mycommand, List<FluxHour> hourList, string datamonth, DateTime flag, BackgroundWorker worker)
        {
            // The command comes from the caller and must already have its connection; this
            // overload takes no lock and does not update any flag.
            bool result = false;

            #region 以一个命令修改
            StringBuilder chainSql = new StringBuilder();
            foreach (FluxHour f in hourList)
            {
                if (worker.CancellationPending)
                {
                    // On cancellation the caller's command is disposed, so the caller must not
                    // reuse it after this method returns.
                    mycommand.Dispose();
                    return false;
                }
                // Each row becomes Constants.value followed by the time string, the six counters
                // vc, uv, ip, pv, br and stay separated by commas, and a closing parenthesis; the
                // rows are simply joined one after another.
                chainSql.Append(Constants.value +
        PublicClass.ToDateTime_Str(f.hourtime) + //time
        "," + f.vc.ToString() +
        "," + f.uv.ToString() +
        "," + f.ip.ToString() +
        "," + f.pv.ToString() +
        "," + f.br.ToString() +
        "," + f.stay.ToString() + ") ");
            }


            mycommand.CommandText = chainSql.ToString();

            // The whole batch is sent as one command text, so the database is reached once per
            // call whatever the list size.
            int i = mycommand.ExecuteNonQuery();

            #endregion
            // result is never assigned after it is set to false, so this returns false even when
            // the insert ran.
            return result;
        }

        public static bool AddTrafficHour(List<FluxHour> hourList, string datamonth, DateTime flag, BackgroundWorker worker)
        {
            bool result = false;
            try
            {


                #region 以一个命令修改
                // The lock is taken inside the try so that finally always releases it, whether the
                // method writes, throws or is cancelled.
                PublicClass.LockFlagEnter();
                string strPathfile = PublicClass.GetCacheFile();

                // The cache file is opened without a password, unlike the history file.
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strPathfile)))
                {
                    conn.Open();
                    using (var command = new SQLiteCommand(conn))
                    {
                        StringBuilder chainSql = new StringBuilder();
                        foreach (FluxHour f in hourList)
                        {
                            // A cancelled batch writes nothing, because the command is built in
                            // full before it runs; returning here also skips the flag update after
                            // the try.
                            if (worker.CancellationPending)
                            {
                                conn.Close();
                                return false;
                            }
                            chainSql.Append(Constants.value +
            PublicClass.ToDateTime_Str(f.hourtime) + //time
            "," + f.vc.ToString() +
            "," + f.uv.ToString() +
            "," + f.ip.ToString() +
            "," + f.pv.ToString() +
            "," + f.br.ToString() +
            "," + f.stay.ToString() + ") ");
                        }


                        command.CommandText = chainSql.ToString();
                        // Every hourly row goes in one statement batch, built the same way as in
                        // the overload above.
                        int i = command.ExecuteNonQuery();
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // The error is only logged, so execution continues to the flag update below even
                // though the rows may not have been written.
                MyDeBug.debug("AddTrafficHour:" + e.ToString());
            }
            finally
            {
                PublicClass.LockFlagExit();
            }

            #endregion

            // This runs after the lock is released; DateTime.Parse is outside the try, so a
            // datamonth string it cannot parse throws a FormatException to the caller.
            FlagData.UpdateFlags(DateTime.Parse(datamonth), FlagId.BATCH_JOB_FLAG_SSH_CLF, flag);

            return result;
        }

        public static bool AddTrafficDate(List<FluxDate> dayList, string datamonth, DateTime flag, BackgroundWorker worker)
        {
            bool result = false;
            try
            {
                #region 以一个命令修改
                // This takes the same lock as AddTrafficHour, so hourly and daily writes to the
                // cache run one at a time.
                PublicClass.LockFlagEnter();
                string strPathfile = PublicClass.GetCacheFile();
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strPathfile)))
                {
                    conn.Open();
                    using (var command = new SQLiteCommand(conn))
                    {
                        #region
                        StringBuilder chainSql = new StringBuilder();
                        foreach (FluxDate f in dayList)
                        {
                            if (worker.CancellationPending)
                            {
                                conn.Close();
                                return false;
                            }
                            // Uses Constants.valueDate and daytime in place of the hourly prefix
                            // and hourtime; the column order is the same.
                            chainSql.Append(Constants.valueDate +
              PublicClass.ToDateTime_Str(f.daytime) + //time
              "," + f.vc.ToString() +
              "," + f.uv.ToString() +
              "," + f.ip.ToString() +
              "," + f.pv.ToString() +
              "," + f.br.ToString() +
              "," + f.stay.ToString() + ") ");
                        }
                        command.CommandText = chainSql.ToString();
                        int i = command.ExecuteNonQuery();
                        conn.Close();
                        #endregion
                    }
                }
            }
            catch (Exception e)
            {
                MyDeBug.debug("AddTrafficDate:" + e.ToString());
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            #endregion

            // Sets the daily job flag for the month, where the hourly writer sets
            // BATCH_JOB_FLAG_SSH_CLF.
            FlagData.UpdateFlags(DateTime.Parse(datamonth), FlagId.BATCH_JOB_FLAG_SSDATE_CLF, flag);

            return result;
        }

        public static List<FluxDate> GetTrafficDate(DateTime fromTime, DateTime toTime)
        {
            // The list is created before the try, so an error still returns a list, holding the
            // rows read so far or none.
            List<FluxDate> lists = new List<FluxDate>();
            try
            {
                // Reads take no lock, so they can run while another thread is writing to the
                // cache.
                string strPathfile = PublicClass.GetCacheFile();
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strPathfile)))
                {
                    conn.Open();
                    using (var command = new SQLiteCommand(conn))
                    {
                        SQLiteParameter paraDataTimeFrom = new SQLiteParameter(Constants.DATA_TIME_FROM, DbType.DateTime);
                        command.Parameters.Add(paraDataTimeFrom);
                        paraDataTimeFrom.Value = PublicClass.ToDateTime_Str(fromTime);

                        SQLiteParameter paraDataTimeTo = new SQLiteParameter(Constants.DATA_TIME_TO, DbType.DateTime);
                        command.Parameters.Add(paraDataTimeTo);
                        paraDataTimeTo.Value = PublicClass.ToDateTime_Str(toTime);

                        // The command text is set after the parameters; the values are read only
                        // when the command runs.
                        command.CommandText = Constants.GetFluxTrafficByDate;
                        using (SQLiteDataReader Reader = (SQLiteDataReader)command.ExecuteReader())
                        {
                            while (Reader.Read())
                            {
                                FluxDate fh = new FluxDate();
                                // FillDayEntity copies the current reader row into fh; a new
                                // object is made for each row so the list entries stay distinct.
                                PublicClass.FillDayEntity(Reader, ref fh);
                                lists.Add(fh);
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                MyDeBug.debug("GetTraffic:" + e.ToString());
            }

            return lists;
        }

        public static List<FluxHour> GetTrafficHour(DateTime fromTime, DateTime toTime)
        {
            List<FluxHour> lists = new List<FluxHour>();
            try
            {
                // Same path as GetTrafficDate, using the hourly query and FillHourEntity; its log
                // message is also the same.
                string strPathfile = PublicClass.GetCacheFile();
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strPathfile)))
                {
                    conn.Open();
                    using (var command = new SQLiteCommand(conn))
                    {
                        SQLiteParameter paraDataTimeFrom = new SQLiteParameter(Constants.DATA_TIME_FROM, DbType.DateTime);
                        command.Parameters.Add(paraDataTimeFrom);
                        paraDataTimeFrom.Value = PublicClass.ToDateTime_Str(fromTime);

                        SQLiteParameter paraDataTimeTo = new SQLiteParameter(Constants.DATA_TIME_TO, DbType.DateTime);
                        command.Parameters.Add(paraDataTimeTo);
                        paraDataTimeTo.Value = PublicClass.ToDateTime_Str(toTime);

                        command.CommandText = Constants.GetFluxTrafficByHour;
                        using (SQLiteDataReader Reader = (SQLiteDataReader)command.ExecuteReader())
                        {
                            while (Reader.Read())
                            {
                                FluxHour fh = new FluxHour();
                                PublicClass.FillHourEntity(Reader, ref fh);
                                lists.Add(fh);
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                MyDeBug.debug("GetTraffic:" + e.ToString());
            }

            return lists;
        }

        static void LockFlagEnter()
        {
            // Monitor.Enter is re-entrant on the same thread, and each Enter needs a matching
            // LockFlagExit on that thread, or Monitor.Exit throws SynchronizationLockException.
            Monitor.Enter(o_SourceVisitors);
        }

        static void LockFlagExit()
        {
            Monitor.Exit(o_SourceVisitors);
        }

        static string GetSourceURL(object strRefer)
        {
            string str;
            int index = -1;
            // The argument is cast to string, so a non-string object throws InvalidCastException
            // here; null and empty give an empty result.
            if (string.IsNullOrEmpty((string)strRefer))
            {
                str = "";
            }
            else
            {
                strRefer = strRefer.ToString().ToLower();
                if (((string)strRefer).Contains("."))
                {
                    // Replace removes every occurrence of each pattern, not just the leading one.
                    strRefer = ((string)strRefer).Replace("http://", "").Replace("www.", "");
                    index = ((string)strRefer).IndexOf("/", 0);
                    if (index == -1)
                    {
                        str = (string)strRefer;
                    }
                    else
                    {
                        str = ((string)strRefer).Substring(0, index);
                    }
                }
                else
                {
                    // A value with no dot is treated as having no host and gives an empty string.
                    str = "";
                }
            }
            return str;
        }
    }
}
