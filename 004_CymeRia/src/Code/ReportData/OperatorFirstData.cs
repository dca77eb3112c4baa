/*
 * Builds per-operator count reports from two SQLite databases: a password-protected history file
 * that holds Report_OperatorFirst rows, and a local cache file that the plain report query reads.
 * StartSyncOperatorFirstData splits a date range into months and calls SyncOperatorFirstData for
 * each one. That method compares a stored flag time with the newest kdate in the history file,
 * copies newer rows into the cache inside one transaction, and then moves the flag forward.
 * GetOperatorFirstJSON reads only the cache. GetAdvancedQueryData and GetOperatorFirstContrast
 * query the history file directly, with optional referer, address and landing-page filters. The
 * query methods return hand-built strings of comma-separated arrays, and the long-running methods
 * poll a BackgroundWorker so they can return early when a cancel is pending.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using CymeRia.Code.ReportModel;
using System.Linq;
namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// Keeps no fields, and each method opens and closes its own connections. State shared across
    /// calls lives outside the class: the per-month sync flag kept by FlagData, and the lock taken
    /// through PublicClass around cache writes.
    /// </summary>
    public class OperatorFirstData
    {
        #region Ö´ÐÐÊý¾Ý²éÑ¯

        /// <summary>
        /// »ñÈ¡²Ù×÷Ê¦°éÌ¸Á¿Êý¾Ý
        /// </summary>
        private List<OperatorFirst> GetOperatorFirstData(DateTime dtStart, DateTime dtEnd)
        {
            // Reads the cache file, not the history file, so it only sees rows that an earlier
            // sync has copied. It returns one summed row per non-empty operator for kdate in the
            // half-open range [dtStart, dtEnd), ordered by summed yxtalkcount descending.
            var lstLst = new List<OperatorFirst>();
            var data = new StringBuilder();
            data.Append("SELECT firstoperator,sum(yxtalkcount) as yxtalkcount,sum(talkcount) as talkcount,sum(pcount) as pcount,sum(hcount) as hcount,sum(jcount) as jcount ");
            data.Append("from Report_OperatorFirst where  firstoperator!='' and kdate>=@Start and kdate<@End group by firstoperator order by yxtalkcount desc");

            // Both bounds are bound as DbType.Date parameters instead of being formatted into the
            // SQL text, so the same statement text is used for any range.
            var parameterlist = new[] { 
                new SQLiteParameter("@Start",DbType.Date), 
                new SQLiteParameter("@End",DbType.Date)
            };
            parameterlist[0].Value = dtStart;
            parameterlist[1].Value = dtEnd;
            try
            {
                string cachefile = PublicClass.GetCacheFile();
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(cachefile)))
                {
                    conn.Open();
                    using (var command = new SQLiteCommand(conn))
                    {
                        command.CommandText = data.ToString();
                        command.CommandType = CommandType.Text;
                        foreach (var parameter in parameterlist)
                        {
                            command.Parameters.Add(parameter);
                        }
                        using (var dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                var l = new OperatorFirst();
                                var firstoperator = dr["firstoperator"].ToString();
                                l.firstoperator = firstoperator;
                                int yxtalkcount = 0;
                                int talkcount = 0;
                                int pcount = 0;
                                int hcount = 0;
                                int jcount = 0;
                                // A value that fails to parse, such as an empty or non-numeric
                                // string, leaves the count at 0 instead of throwing. A bad cell
                                // therefore zeroes that one field but keeps the operator's row.
                                int.TryParse(dr["yxtalkcount"].ToString(), out yxtalkcount);
                                int.TryParse(dr["talkcount"].ToString(), out talkcount);
                                int.TryParse(dr["pcount"].ToString(), out pcount);
                                int.TryParse(dr["hcount"].ToString(), out hcount);
                                int.TryParse(dr["jcount"].ToString(), out jcount);
                                l.yxtalkcount = yxtalkcount;
                                l.talkcount = talkcount;
                                l.pcount = pcount;
                                l.hcount = hcount;
                                l.jcount = jcount;

                                lstLst.Add(l);
                            }
                            dr.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception E)
            {
                // Errors are only logged. The caller gets whatever rows were read before the
                // failure, possibly an empty list, and cannot tell this from an empty range.
                MyDeBug.debug("¶ÁÈ¡Êý¾Ý¿â³ö´í£º" + E.ToString());
            }
            return lstLst;
        }

        /// <summary>
        /// Syncs the month containing dtMonth, using the window from the first day of that month at
        /// 00:00 up to the first day of the next month. It returns false on cancellation, on any
        /// exception, or when an insert or update touches no row. It returns true otherwise,
        /// including when nothing needed copying. The flag moves only after the cache transaction
        /// commits, so a failed or cancelled run leaves the flag in place and the next run reads
        /// from the same point.
        /// </summary>
        private bool SyncOperatorFirstData(DateTime dtMonth, BackgroundWorker worker)
        {
            bool bSync = true;
            //»ñÈ¡ÁéÐ¡´¥·¢¿àÁ¦ÉÏÒ»´ÎÍ¬²½ºóµÄÊý¾Ý
            DateTime dtFlag = dtMonth;
            // The flag holds the newest kdate recorded by the last successful sync of this month.
            // When there is none, meaning null or MinValue, the copy starts at dtMonth itself.
            var flag = FlagData.GetFlag(dtMonth, ReportType.OperatorFirst, TimeType.Date);
            if (flag != null && (DateTime)flag != DateTime.MinValue)
            {
                dtFlag = (DateTime)flag;
            }
            // For example, any day in March gives dtStart on the first of March at midnight and
            // dtEnd on the first of April at midnight. The month window is therefore half-open and
            // does not depend on the time of day in dtMonth.
            DateTime dtStart = new DateTime(dtMonth.Year, dtMonth.Month, 1, 0, 0, 0);//¿ªÊ¼Ê±¼ä
            DateTime dtEnd = dtStart.AddMonths(1);//½áÊøÊ±¼ä

            var lstLst = new List<OperatorFirst>();
            DateTime dtLast = DateTime.MinValue;

            /**ÁéÐ¡´¥·¢¿àÁ¦Êý¾ÝÍ¬²½**/
            var data1 = new StringBuilder();
            data1.Append("select kdate,firstoperator,yxtalkcount,talkcount,pcount,hcount,jcount ");
            // This copy query starts at dtFlag, not at the month start, so only rows at or after
            // the last synced time are fetched. Because the test is >=, rows whose kdate equals
            // dtFlag are fetched again.
            data1.Append("from Report_OperatorFirst where kdate>=@Start and kdate<@End");
            var parameterlist1 = new[] { 
                new SQLiteParameter("@Start",DbType.Date), 
                new SQLiteParameter("@End",DbType.Date)
            };
            parameterlist1[0].Value = dtFlag;
            parameterlist1[1].Value = dtEnd;

            /**»ñÈ¡Ê×´°Ç§Áè»ò°Ù¾Ý±íÖÐ×îºóÒ»ÌõÊý¾ÝÊ±¼ä**/
            var data = new StringBuilder();
            // Finds the newest kdate anywhere in the month of the history file. That value becomes
            // dtLast and, after a successful copy, the new flag.
            data.Append("SELECT kdate as hometime FROM  Report_OperatorFirst where 1=1 ");
            data.Append("and kdate>=@Start and kdate<@End");
            data.Append(" order by kdate DESC limit 1 ");
            var parameterlist = new[] { 
                new SQLiteParameter("@Start",DbType.Date), 
                new SQLiteParameter("@End",DbType.Date)
            };
            parameterlist[0].Value = dtStart;
            parameterlist[1].Value = dtEnd;

            try
            {
                // The history file is opened with its password. Both the change check and the copy
                // query run on this one connection.
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // A cancel already pending after opening returns false before any query runs.
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        bSync = false;
                        return bSync;
                    }
                    using (var command = new SQLiteCommand(conn))
                    {
                        command.CommandText = data.ToString();
                        command.CommandType = CommandType.Text;
                        foreach (var parameter in parameterlist)
                        {
                            command.Parameters.Add(parameter);
                        }
                        using (var dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Only the first row of the descending query is used. An empty
                                // month leaves dtLast at MinValue.
                                if (dr["hometime"] != null && dr["hometime"].ToString().Length > 0)
                                {
                                    dtLast = DateTime.Parse(dr["hometime"].ToString());
                                }
                                break;
                            }
                            dr.Close();
                        }
                    }

                    // If nothing is newer than the last sync, the method returns true without
                    // touching the cache or the flag. With no stored flag, dtFlag is dtMonth,
                    // which equals dtLast only if the newest row sits exactly at that time.
                    if (dtLast == dtFlag)
                    {
                        conn.Close();
                        return bSync;
                    }
                    if (worker.CancellationPending)
                    {
                        conn.Close();
                        bSync = false;
                        return bSync;
                    }

                    using (var command = new SQLiteCommand(conn))
                    {
                        command.CommandText = data1.ToString();
                        command.CommandType = CommandType.Text;
                        foreach (var parameter in parameterlist1)
                        {
                            command.Parameters.Add(parameter);
                        }
                        using (var dr = command.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Cancelling mid-read returns false while the rows are still only
                                // in memory, so nothing has been written to the cache.
                                if (worker.CancellationPending)
                                {
                                    dr.Close();
                                    conn.Close();
                                    bSync = false;
                                    return bSync;
                                }
                                OperatorFirst op = new OperatorFirst();//ÁéÐ¡´¥·¢¿àÁ¦

                                // Rows with an empty kdate, or with an operator that is empty
                                // after trimming, are skipped. An unparsable non-empty kdate is
                                // kept as MinValue by TryParse.
                                string strKdate = dr["kdate"].ToString();
                                string firstoperator = dr["firstoperator"].ToString().Trim();//²Ù×÷Ê¦ÓÃ»§Ãû
                                if (strKdate.Length == 0 || firstoperator.Length == 0)
                                {
                                    continue;
                                }

                                int yxtalkcount = 0;//ÓÐÐ§Á½·½°éÌ¸
                                int talkcount = 0;//Á½·½°éÌ¸
                                int pcount = 0;//µç»°
                                int hcount = 0;
                                int jcount = 0;

                                DateTime kdate = DateTime.MinValue;//ºÍ¹Ù·½ÍêÈ«Ò»ÑùµÄÊ±¼ä

                                DateTime.TryParse(strKdate, out kdate);
                                op.kdate = kdate;
                                op.firstoperator = firstoperator;
                                int.TryParse(dr["yxtalkcount"].ToString(), out yxtalkcount);
                                int.TryParse(dr["talkcount"].ToString(), out talkcount);
                                int.TryParse(dr["pcount"].ToString(), out pcount);
                                int.TryParse(dr["hcount"].ToString(), out hcount);
                                int.TryParse(dr["jcount"].ToString(), out jcount);

                                op.yxtalkcount = yxtalkcount;
                                op.talkcount = talkcount;
                                op.pcount = pcount;
                                op.hcount = hcount;
                                op.jcount = jcount;

                                lstLst.Add(op);
                            }
                            dr.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception E)
            {
                // Any failure while reading the history file returns false before the cache or the
                // flag is touched.
                MyDeBug.debug("»ñÈ¡ÏÂÏßÊ×´°Ç§Áè»ò°Ù¾ÝÊý¾ÝÊ±¼ä³ö´í£º" + E.ToString());
                bSync = false;
                return bSync;
            }

            // Checked again between reading and writing, so a cancel that arrives after the read
            // skips the cache write and leaves the flag unchanged.
            if (worker.CancellationPending)
            {
                bSync = false;
                return bSync;
            }

            /**»ñÈ¡Í¬²½ÅúÁ¿Êý¾Ý²åÈë±¾µØ**/
            try
            {
                // The flag lock is taken inside the try, so the finally releases it even when
                // opening the cache or any command throws.
                PublicClass.LockFlagEnter();
                string cachefile = PublicClass.GetCacheFile();
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(cachefile)))
                {
                    conn.Open();
                    // All inserts and updates for the month share one transaction. A cancel or a
                    // zero-row result rolls back every row written so far for this month.
                    var tran = conn.BeginTransaction();
                    int i = 0;
                    for (i = 0; i < lstLst.Count; i++)
                    {
                        bool isTrue = true;
                        // Checked once per fetched row, so a cancel during the write loop rolls
                        // back the whole month and returns false.
                        if (worker.CancellationPending)
                        {
                            tran.Rollback();
                            conn.Close();
                            bSync = false;
                            return bSync;
                        }
                        var data2_parameterlist = new[] { 
                            new SQLiteParameter("@ksdate",DbType.Date), 
                            new SQLiteParameter("@firstoperator",DbType.String)
                        };
                        // Each fetched row is matched in the cache by the exact pair of kdate and
                        // firstoperator.
                        data2_parameterlist[0].Value = lstLst[i].kdate;
                        data2_parameterlist[1].Value = lstLst[i].firstoperator;
                        var data2 = new StringBuilder();
                        data2.Append("SELECT kdate,firstoperator,yxtalkcount as yxtalkcount,talkcount as talkcount,pcount as pcount,hcount as hcount,jcount as jcount FROM Report_OperatorFirst where ");
                        data2.Append("kdate=@ksdate and firstoperator=@firstoperator");
                        using (var command = new SQLiteCommand(conn))
                        {
                            command.Transaction = tran;
                            command.CommandText = data2.ToString();
                            command.CommandType = CommandType.Text;
                            foreach (var parameter in data2_parameterlist)
                            {
                                command.Parameters.Add(parameter);
                            }
                            using (var dr = command.ExecuteReader())
                            {
                                // When the pair already exists, the cache's counts are added onto
                                // the fetched row, and the update below writes that sum back. For
                                // example, a cache yxtalkcount of 3 plus a history value of 2
                                // leaves 5 in the cache. Only the first matching cache row is
                                // read.
                                if (dr.Read())
                                {
                                    int yxtalkcount = 0;
                                    int talkcount = 0;
                                    int pcount = 0;
                                    int hcount = 0;
                                    int jcount = 0;
                                    int.TryParse(dr["yxtalkcount"].ToString(), out yxtalkcount);
                                    int.TryParse(dr["talkcount"].ToString(), out talkcount);
                                    int.TryParse(dr["pcount"].ToString(), out pcount);
                                    int.TryParse(dr["hcount"].ToString(), out hcount);
                                    int.TryParse(dr["jcount"].ToString(), out jcount);

                                    lstLst[i].yxtalkcount += yxtalkcount;
                                    lstLst[i].talkcount += talkcount;
                                    lstLst[i].pcount += pcount;
                                    lstLst[i].hcount += hcount;
                                    lstLst[i].jcount += jcount;

                                    // Sends this row to the update branch instead of the insert
                                    // branch.
                                    isTrue = false;

                                }
                                dr.Close();
                            }
                        }

                        if (isTrue)
                        {
                            var data3_parameterlist = new[] { 
                                new SQLiteParameter("@ksdate",DbType.Date), 
                                new SQLiteParameter("@firstoperator",DbType.String), 
                                new SQLiteParameter("@yxtalkcount",DbType.Int32),
                                new SQLiteParameter("@talkcount",DbType.Int32),
                                new SQLiteParameter("@pcount",DbType.Int32),
                                new SQLiteParameter("@hcount",DbType.Int32),
                                new SQLiteParameter("@jcount",DbType.Int32)
                            };
                            data3_parameterlist[0].Value = lstLst[i].kdate;
                            data3_parameterlist[1].Value = lstLst[i].firstoperator;
                            data3_parameterlist[2].Value = lstLst[i].yxtalkcount;
                            data3_parameterlist[3].Value = lstLst[i].talkcount;
                            data3_parameterlist[4].Value = lstLst[i].pcount;
                            data3_parameterlist[5].Value = lstLst[i].hcount;
                            data3_parameterlist[6].Value = lstLst[i].jcount;
                            var data3 = new StringBuilder();
                            data3.Append(" Insert Into Report_OperatorFirst (kdate,firstoperator,yxtalkcount,talkcount,pcount,hcount,jcount)");
                            data3.Append("VALUES (@ksdate,@firstoperator,@yxtalkcount,@talkcount,@pcount,@hcount,@jcount)");
                            using (var command = new SQLiteCommand(conn))
                            {
                                command.Transaction = tran;
                                command.CommandText = data3.ToString();
                                command.CommandType = CommandType.Text;
                                foreach (var parameter in data3_parameterlist)
                                {
                                    command.Parameters.Add(parameter);
                                }
                                int result = command.ExecuteNonQuery();
                                command.Parameters.Clear();
                                // An insert that reports no affected row rolls back the
                                // transaction, so the whole month returns false and the flag stays
                                // unchanged.
                                if (result == 0)
                                {
                                    tran.Rollback();
                                    conn.Close();
                                    bSync = false;
                                    return bSync;
                                }
                            }

                        }
                        else
                        {
                            var data4_parameterlist = new[] { 
                                new SQLiteParameter("@ksdate",DbType.Date), 
                                new SQLiteParameter("@firstoperator",DbType.String), 
                                new SQLiteParameter("@yxtalkcount",DbType.Int32),
                                new SQLiteParameter("@talkcount",DbType.Int32),
                                new SQLiteParameter("@pcount",DbType.Int32),
                                new SQLiteParameter("@hcount",DbType.Int32),
                                new SQLiteParameter("@jcount",DbType.Int32)
                            };
                            data4_parameterlist[0].Value = lstLst[i].kdate;
                            data4_parameterlist[1].Value = lstLst[i].firstoperator;
                            data4_parameterlist[2].Value = lstLst[i].yxtalkcount;
                            data4_parameterlist[3].Value = lstLst[i].talkcount;
                            data4_parameterlist[4].Value = lstLst[i].pcount;
                            data4_parameterlist[5].Value = lstLst[i].hcount;
                            data4_parameterlist[6].Value = lstLst[i].jcount;
                            var data4 = new StringBuilder();
                            // The update uses the same pair as the lookup. Every cache row with
                            // that pair receives the summed counts held in the list entry.
                            data4.Append(" update Report_OperatorFirst set ");
                            data4.Append(" yxtalkcount=@yxtalkcount,talkcount=@talkcount,pcount=@pcount,hcount=@hcount,jcount=@jcount ");
                            data4.Append("where kdate=@ksdate and firstoperator=@firstoperator");
                            using (var command = new SQLiteCommand(conn))
                            {
                                command.Transaction = tran;
                                command.CommandText = data4.ToString();
                                command.CommandType = CommandType.Text;
                                foreach (var parameter in data4_parameterlist)
                                {
                                    command.Parameters.Add(parameter);
                                }
                                int result = command.ExecuteNonQuery();
                                command.Parameters.Clear();
                                // An update that touches no row also rolls back the month and
                                // returns false.
                                if (result == 0)
                                {
                                    tran.Rollback();
                                    conn.Close();
                                    bSync = false;
                                    return bSync;
                                }
                            }

                        }
                    }
                    // The commit happens only after every fetched row has been written, so the
                    // cache gets all of a month's rows or none of them.
                    tran.Commit();
                    conn.Close();
                }
            }
            catch (Exception E)
            {
                MyDeBug.debug("²Ù×÷Ê¦°éÌ¸Á¿Êý¾Ý²åÈë±¾µØÊý¾Ý¿â³ö´í£º" + E.ToString());
                bSync = false;
                return bSync;
            }
            finally
            {
                // Releases the flag lock on every exit from the try, including the early returns
                // for cancellation and zero-row results.
                PublicClass.LockFlagExit();
            }

            //¸üÐÂÍ¬²½Ê±¼ä
            FlagData.UpdateFlags(dtMonth, PublicClass.OperatorFirst, dtLast);

            // Reached only after the cache transaction committed and the flag was set to dtLast.
            // dtLast is MinValue when the month had no history rows, and the next run treats that
            // as having no flag.
            return bSync;
        }

        #endregion
        /// <summary>
        /// »ñÈ¡JSONÊý¾Ý
        /// </summary>
        public string GetOperatorFirstJSON(DateTime dtStart, DateTime dtEnd)
        {
            // Reads only the synced cache, so rows that StartSyncOperatorFirstData has not copied
            // yet do not appear.
            List<OperatorFirst> lstLst = GetOperatorFirstData(dtStart, dtEnd);
            // Each operator becomes ["name",yxtalkcount,talkcount,pcount,hcount,jcount], with the
            // name passed through PublicClass.UrlEncode and the database order kept (summed
            // yxtalkcount descending). Example: two operators give ["a",3,5,1,0,2],["b",1,2,0,0,0]
            // here, and the outer brackets are added next.
            string r = string.Join(",", lstLst.Select(l => "[\"" + PublicClass.UrlEncode(l.firstoperator) + "\"," + l.yxtalkcount.ToString() + "," + l.talkcount.ToString() + "," + l.pcount.ToString() + "," + l.hcount.ToString() + "," + l.jcount.ToString() + "]").ToArray());
            // Wraps the list in outer brackets, so an empty range returns [].
            return "[" + r + "]";
        }
        /// <summary>
        /// ¾Ù×Ó»¥ÄÜ²Ù×÷Ê¦°éÌ¸Á¿Êý¾Ý
        /// </summary>
        public void StartSyncOperatorFirstData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Turns the two dates into a list of first-of-month values that covers both months
            // inclusively and runs in ascending order, whichever argument is later. Example: a
            // start in late March and an end in early May give the first of March, the first of
            // April and the first of May.
            Func<DateTime, DateTime, List<DateTime>> YearMonthFunc = (dtOne, dtTwo) =>
            {
                var lstMonth = new List<DateTime>();
                // Formatting to year-month and parsing back drops the day and the time. The loop
                // therefore steps in whole months, and the comparison ignores the day.
                DateTime dtFirst = Convert.ToDateTime(dtOne.ToString("yyyy-MM"));
                DateTime dtSecond = Convert.ToDateTime(dtTwo.ToString("yyyy-MM"));
                // Swapping here means reversed arguments still produce an ascending list instead
                // of an empty one.
                if (dtFirst > dtSecond)
                {
                    DateTime dtTemp = dtFirst;
                    dtFirst = dtSecond;
                    dtSecond = dtTemp;
                }
                // The loop runs while dtFirst has not passed dtSecond, so two dates in the same
                // month give a single entry.
                for (; dtSecond >= dtFirst; dtFirst = dtFirst.AddMonths(1))
                {
                    if (!lstMonth.Contains(dtFirst))
                    {
                        lstMonth.Add(dtFirst);
                    }
                }
                return lstMonth;
            };

            var l = YearMonthFunc(dtStart, dtEnd);
            foreach (var i in l)
            {
                // A pending cancel stops before the next month starts. Months already synced stay
                // committed.
                if (worker.CancellationPending)
                {
                    break;
                }
                // The returned flag is not checked, so a month that fails still lets the later
                // months run. SyncOperatorFirstData also polls the same worker and returns early
                // on cancel.
                SyncOperatorFirstData(i, worker);
            }
        }


        /// <summary>
        /// ¸ß¼¶²éÑ¯²Ù×÷Ê¦İ°Ì¸Á¿Êý¾Ý
        /// </summary>
        public string GetAdvancedQueryData(DateTime dtStart, DateTime dtEnd, string strRefer, string strAddress, string strLandPage, BackgroundWorker worker)
        {
            // Returns an empty string on cancellation or on any exception. Otherwise it returns a
            // comma-joined list of per-operator arrays without outer brackets, unlike
            // GetOperatorFirstJSON.
            var r = "";
            /**»ñÈ¡²éÑ¯Êý¾Ý**/
            var data = new StringBuilder();

            data.Append("select kdate,firstoperator,yxtalkcount,talkcount,pcount,hcount,jcount ");
            data.Append("from Report_OperatorFirst where kdate>=@Start and kdate<@End");

            // Each filter clause is appended only when its string is non-empty. A null filter
            // string throws here, before the try.
            var IsRefer = strRefer.Length > 0;
            var IsAddress = strAddress.Length > 0;
            var IsLandPage = strLandPage.Length > 0;


            if (IsRefer)
            {
                // The value bound to @Refer is already wrapped in % below, so the pattern becomes
                // %%text%%. LIKE matches that the same way as %text%. The address and landing-page
                // clauses follow the same pattern.
                data.Append(" and referer like '%'||@Refer||'%'");
            }
            if (IsAddress)
            {
                data.Append(" and address like '%'||@Address||'%'");
            }
            if (IsLandPage)
            {
                data.Append(" and landingpage like '%'||@LandingPage||'%'");
            }

            // The query text is built once and reused for every window. Only the parameter values
            // change between windows.
            data.Append(" and firstoperator!=''");
            var l = new Dictionary<string, OperatorFirst>();
            // Window size in days. The range is queried in slices of this length rather than in
            // one pass, and the totals are added up in memory.
            int nDays = 5;

            try
            {
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // Turns off synchronous writes for this connection only. It runs before the
                    // transaction is opened.
                    new SQLiteCommand("PRAGMA synchronous = OFF", conn).ExecuteScalar();
                    var tran = conn.BeginTransaction();
                    // A cancel before the first window commits the empty transaction and returns
                    // an empty string.
                    if (worker.CancellationPending)
                    {
                        tran.Commit();
                        conn.Close();
                        return "";
                    }
                    using (var command = new SQLiteCommand(conn))
                    {
                        command.Transaction = tran;
                        command.CommandType = CommandType.Text;
                        command.CommandText = data.ToString();
                        DateTime dtDay = dtStart;
                        // Slices [dtStart, dtEnd) into half-open windows of nDays. Example: a
                        // range from day 1 to day 12 gives [1,6), [6,11) and [11,12), with the
                        // last window cut at dtEnd. If dtStart is at or after dtEnd, no window
                        // runs and the result is an empty string.
                        while (dtDay < dtEnd)
                        {
                            // The same command is reused for every window, so the previous
                            // window's parameters are cleared before the new set is added.
                            command.Parameters.Clear();
                            var parameterlist = new[] { 
                                new SQLiteParameter("@Start",DbType.Date), 
                                new SQLiteParameter("@End",DbType.Date) ,
                                new SQLiteParameter("@Refer",DbType.String) ,
                                new SQLiteParameter("@Address",DbType.String),
                                new SQLiteParameter("@LandingPage",DbType.String)
                            };
                            parameterlist[0].Value = dtDay;
                            parameterlist[1].Value = dtDay.AddDays(nDays) < dtEnd ? dtDay.AddDays(nDays) : dtEnd;
                            parameterlist[2].Value = "%" + strRefer + "%";
                            parameterlist[3].Value = "%" + strAddress + "%";
                            parameterlist[4].Value = "%" + strLandPage + "%";
                            foreach (var parameter in parameterlist)
                            {
                                command.Parameters.Add(parameter);
                            }
                            using (var dr = command.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // A cancel while reading returns an empty string at once, and
                                    // the partial totals are dropped.
                                    if (worker.CancellationPending)
                                    {
                                        dr.Close();
                                        conn.Close();
                                        return "";
                                    }
                                    string firstoperator = dr["firstoperator"].ToString();//²Ù×÷Ê¦ÓÃ»§Ãû
                                    // Rows whose operator is empty or only whitespace are skipped.
                                    // The SQL filter excludes only strings that are exactly empty.
                                    if (firstoperator.Trim().Length == 0)
                                    {
                                        continue;
                                    }

                                    int yxtalkcount = 0;//ÓÐÐ§Á½·½°éÌ¸
                                    int talkcount = 0;//Á½·½°éÌ¸
                                    int pcount = 0;//µç»°
                                    int hcount = 0;
                                    int jcount = 0;

                                    int.TryParse(dr["yxtalkcount"].ToString(), out yxtalkcount);
                                    int.TryParse(dr["talkcount"].ToString(), out talkcount);
                                    int.TryParse(dr["pcount"].ToString(), out pcount);
                                    int.TryParse(dr["hcount"].ToString(), out hcount);
                                    int.TryParse(dr["jcount"].ToString(), out jcount);

                                    // Totals are keyed by the untrimmed operator string, so names
                                    // that differ only in surrounding spaces stay separate
                                    // entries.
                                    if (l.ContainsKey(firstoperator))
                                    {
                                        l[firstoperator].yxtalkcount += yxtalkcount;
                                        l[firstoperator].talkcount += talkcount;
                                        l[firstoperator].pcount += pcount;
                                        l[firstoperator].hcount += hcount;
                                        l[firstoperator].jcount += jcount;
                                    }
                                    else
                                    {
                                        // The firstoperator field of the stored object is not set.
                                        // The dictionary key carries the name into the output.
                                        OperatorFirst op = new OperatorFirst();//ÁéÐ¡´¥·¢¿àÁ¦
                                        op.yxtalkcount = yxtalkcount;
                                        op.talkcount = talkcount;
                                        op.pcount = pcount;
                                        op.hcount = hcount;
                                        op.jcount = jcount;
                                        l.Add(firstoperator, op);
                                    }
                                }
                                dr.Close();
                            }
                            dtDay = dtDay.AddDays(nDays);
                        }
                    }
                    // The transaction wraps only reads here, so committing simply ends it.
                    tran.Commit();
                    conn.Close();
                }

            }
            catch (Exception E)
            {
                MyDeBug.debug("ÁéÐ¡´¥·¢¿àÁ¦Çå¿ÕÁÙÊ±±íÊý¾ÝÊ±³ö´í£º" + E.ToString());
                return "";
            }

            // Entries are sorted by operator name with the default string comparer. Each entry is
            // ["name",yxtalkcount,talkcount,pcount,hcount,jcount] with a URL-encoded name.
            r = string.Join(",", l.OrderBy(p => p.Key).Select(p => "[\"" + PublicClass.UrlEncode(p.Key) + "\"," + p.Value.yxtalkcount.ToString() + "," + p.Value.talkcount.ToString() + "," + p.Value.pcount.ToString() + "," + p.Value.hcount.ToString() + "," + p.Value.jcount.ToString() + "]").ToArray());
            return r;
        }


        /// <summary>
        /// ¸ß¼¶²éÑ¯²Ù×÷Ê¦°éÌ¸Á¿¶Ô±ÈÊý¾Ý
        /// </summary>
        public string GetOperatorFirstContrast(DateTime dtStartOne, DateTime dtEndOne, DateTime dtStartTwo, DateTime dtEndTwo, string strRefer, string strAddress, string strLandPage, BackgroundWorker worker)
        {
            // Compares two periods: each operator ends up with one entry of type 1, for the first
            // range, and one of type 2, for the second range. Both ranges include their end value
            // (<=), unlike the other queries here, which stop before the end. Returns an empty
            // string on cancellation or on any exception.
            var lstLst = new List<OperatorFirstContrast>();

            /**»ñÈ¡²éÑ¯Êý¾Ý**/
            var data = new StringBuilder();

            var IsRefer = strRefer.Length > 0;
            var IsAddress = strAddress.Length > 0;
            var IsLandPage = strLandPage.Length > 0;

            // The literal 1 or 2 in the type column tags which period a row came from. UNION ALL
            // keeps both result sets even when the two ranges overlap.
            data.Append("select kdate,firstoperator,sum(yxtalkcount) as yxtalkcount,sum(talkcount) as talkcount,sum(pcount) as pcount,sum(hcount) as hcount,sum(jcount) as jcount,1 type ");
            data.Append("from Report_OperatorFirst where kdate>=@StartOne and kdate<=@EndOne ");

            if (IsRefer)
            {
                data.Append(" and referer like '%'||@Refer||'%'");
            }
            if (IsAddress)
            {
                data.Append(" and address like '%'||@Address||'%'");
            }
            if (IsLandPage)
            {
                data.Append(" and landingpage like '%'||@LandingPage||'%'");
            }

            // Grouping by operator and type gives at most one summed row per operator in each
            // period.
            data.Append(" and firstoperator!='' group by firstoperator,type ");
            data.Append(" union all ");

            data.Append("select kdate,firstoperator,sum(yxtalkcount) as yxtalkcount,sum(talkcount) as talkcount,sum(pcount) as pcount,sum(hcount) as hcount,sum(jcount) as jcount,2 type ");
            data.Append("from Report_OperatorFirst where kdate>=@StartTwo and kdate<=@EndTwo ");

            if (IsRefer)
            {
                data.Append(" and referer like '%'||@Refer||'%'");
            }
            if (IsAddress)
            {
                data.Append(" and address like '%'||@Address||'%'");
            }
            if (IsLandPage)
            {
                data.Append(" and landingpage like '%'||@LandingPage||'%'");
            }

            data.Append(" and firstoperator!='' group by firstoperator,type ");

            var parameterlist = new[] { 
                new SQLiteParameter("@StartOne",DbType.Date), 
                new SQLiteParameter("@EndOne",DbType.Date), 
                new SQLiteParameter("@StartTwo",DbType.Date), 
                new SQLiteParameter("@EndTwo",DbType.Date) ,
                new SQLiteParameter("@Refer",DbType.String) ,
                new SQLiteParameter("@Address",DbType.String),
                new SQLiteParameter("@LandingPage",DbType.String)
            };
            parameterlist[0].Value = dtStartOne;
            parameterlist[1].Value = dtEndOne;
            parameterlist[2].Value = dtStartTwo;
            parameterlist[3].Value = dtEndTwo;
            // The filter parameters are wrapped in % here, and the SQL wraps them again. Each
            // clause appears in both halves of the union, so each name is referenced twice when
            // its clause is present.
            parameterlist[4].Value = "%" + strRefer + "%";
            parameterlist[5].Value = "%" + strAddress + "%";
            parameterlist[6].Value = "%" + strLandPage + "%";

            {
                try
                {
                    using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                    {
                        conn.Open();
                        if (worker.CancellationPending)
                        {
                            conn.Close();
                            return "";
                        }
                        using (var command = new SQLiteCommand(conn))
                        {
                            command.CommandText = "PRAGMA synchronous = OFF";
                            command.ExecuteScalar();
                            command.CommandText = data.ToString();
                            command.CommandType = CommandType.Text;
                            foreach (var parameter in parameterlist)
                            {
                                command.Parameters.Add(parameter);
                            }
                            using (var dr = command.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    if (worker.CancellationPending)
                                    {
                                        dr.Close();
                                        conn.Close();
                                        return "";
                                    }
                                    // The name is trimmed before matching, so names that differ
                                    // only in surrounding spaces are merged into one entry per
                                    // period.
                                    string firstoperator = dr["firstoperator"].ToString().Trim();//²Ù×÷Ê¦ÓÃ»§Ãû
                                    if (firstoperator.Length == 0)
                                    {
                                        continue;
                                    }

                                    int yxtalkcount = 0;//ÓÐÐ§Á½·½°éÌ¸
                                    int talkcount = 0;//Á½·½°éÌ¸
                                    int pcount = 0;//µç»°
                                    int hcount = 0;
                                    int jcount = 0;

                                    int.TryParse(dr["yxtalkcount"].ToString(), out yxtalkcount);
                                    int.TryParse(dr["talkcount"].ToString(), out talkcount);
                                    int.TryParse(dr["pcount"].ToString(), out pcount);
                                    int.TryParse(dr["hcount"].ToString(), out hcount);
                                    int.TryParse(dr["jcount"].ToString(), out jcount);
                                    int type = 0;
                                    int.TryParse(dr["type"].ToString(), out type);

                                    // The first row seen for an operator creates its entry plus a
                                    // zero-count entry for the other period. When the other
                                    // period's row arrives later, it matches that placeholder, and
                                    // its counts are added into it. Example: operator a with
                                    // talkcount 4 only in period 2 yields [1,"a",0,0,0,0,0] and
                                    // [2,"a",4,...].
                                    if (lstLst.Any(p => p.type == type && p.firstoperator == firstoperator))
                                    {
                                        var l = lstLst.Find(p => p.type == type && p.firstoperator == firstoperator);
                                        l.talkcount += talkcount;
                                        l.yxtalkcount += yxtalkcount;
                                        l.pcount += pcount;
                                        l.hcount += hcount;
                                        l.jcount += jcount;
                                    }
                                    else
                                    {
                                        var l = new OperatorFirstContrast();
                                        l.type = type;
                                        l.firstoperator = firstoperator;
                                        l.talkcount = talkcount;
                                        l.yxtalkcount = yxtalkcount;
                                        l.pcount = pcount;
                                        l.hcount = hcount;
                                        l.jcount = jcount;
                                        lstLst.Add(l);

                                        var other = new OperatorFirstContrast();
                                        // Type 1 maps to 2, and any other value, including a type
                                        // that failed to parse as 0, maps to 1.
                                        other.type = type == 1 ? 2 : 1;
                                        other.firstoperator = firstoperator;
                                        other.talkcount = 0;
                                        other.yxtalkcount = 0;
                                        other.pcount = 0;
                                        other.hcount = 0;
                                        other.jcount = 0;
                                        lstLst.Add(other);
                                    }
                                }
                                dr.Close();
                            }
                        }
                        conn.Close();
                    }

                }
                catch (Exception E)
                {
                    MyDeBug.debug("ÁéÐ¡´¥·¢¿àÁ¦ÇåÀíÊý¾ÝÊ±³ö´í£º" + E.ToString());
                    return "";
                }
            }

            // Entries are sorted by name and then by type. Each entry is
            // [type,"name",talkcount,yxtalkcount,pcount,hcount,jcount], so talkcount comes before
            // yxtalkcount here, the reverse of the other outputs, and the name is written as is
            // without UrlEncode. No outer brackets are added.
            string strLst = string.Join(",", lstLst.OrderBy(p => p.firstoperator).ThenBy(p => p.type).Select(p => "[" + p.type + ",\"" + p.firstoperator + "\"," + p.talkcount + "," + p.yxtalkcount + "," + p.pcount + "," + p.hcount + "," + p.jcount + "]").ToArray());
            return strLst;
        }
    }
}
