/*
 * Builds day and hour visit statistics from the password-protected history SQLite file.
 * GetAndSaveColligateDay and GetAndSaveColligateHour each open their own connection and run one
 * aggregate query over a time range. They turn each row into a model through a PublicClass fill
 * helper, then pass the list and its latest timestamp to AddColligateDate or AddColligateHour, and
 * they stop early if the BackgroundWorker asks to cancel. The two _SS methods build a query with
 * optional filters, load it into a DataSet, and split the rows by sidkind into two lists returned
 * through ref parameters. Each method buckets times after adding eight hours to TimeStamp_Server,
 * and logs exceptions through MyDeBug.debug instead of rethrowing them.
 */
using CymeRia.Code.ReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;
namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so the exception text logged by the
        /// catch block always names it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetAndSaveColligateDay(string month, DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            // model is the fill target for the current row; after it is added to the list a fresh
            // instance replaces it, so no two list entries share one object.
            ColligateDate model = new ColligateDate();
            bool isCancel;
            // All rows are collected before anything is saved, so a cancel during the read leaves
            // nothing written by this call.
            List<ColligateDate> list = new List<ColligateDate>();
            try
            {
                // A new connection is opened per call; the using block disposes it on every exit
                // path, including the early cancel return and any exception.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    //打开Connection连接    
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        //SQL语句参数化
                        SQLiteParameter parameter0 = new SQLiteParameter("@FromTime", DbType.DateTime);
                        // Both bounds are bound as strings made by PublicClass.ToDateTime_Str and
                        // compared with BETWEEN, so rows stamped exactly at fromTime or toTime are
                        // included.
                        cmd.Parameters.Add(parameter0);
                        parameter0.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter parameter1 = new SQLiteParameter("@ToTime", DbType.DateTime);
                        cmd.Parameters.Add(parameter1);
                        parameter1.Value = PublicClass.ToDateTime_Str(toTime);
                        //SQL语句
                        string ColligateSQL = "select Count(0) as vc"
                            + ",UID as uv"
                            + ",PageIndex_Client  as pv"
                            + ",(select Count(0) from p where Domain_Source!='-' and Domain_Source!='') as rc "
                            + ",(select Count(0) from p where Domain_Source='-' or Domain_Source='') as ic "
                            + ",(select Count(0) from p where Domain_Source='-' or Domain_Source='') as ec "
                            + ",Sid "
                            + ",Sidkind "
                            + ",strftime('%Y-%m-%d 00:00' ,Date(TimeStamp_Server,'+8 hour' ))"
                            + " From (select *,case when SidKind=2 then (Sid/1000000)+'-'||Sid else Sid end as "
                            + "aSid from " + PublicClass.TableIndexName + " where TimeStamp_Server between @FromTime and @ToTime"
                            + ") p group by date(Datetime(TimeStamp_Server, '+8 hour') )";

                        //SQL脚本
                        cmd.CommandText = ColligateSQL;
                        // The query reads rows of PublicClass.TableIndexName in the range, adds
                        // eight hours to TimeStamp_Server and groups by the resulting date, so a
                        // server time of 17:30 counts toward the next day. vc is the row count per
                        // day, and the label is that shifted date with 00:00. uv, pv, Sid and
                        // Sidkind are bare columns, which SQLite fills from one row of the group.
                        // rc counts rows whose Domain_Source is neither '-' nor empty, and ic and
                        // ec count rows whose Domain_Source is '-' or empty.
                        using (SQLiteDataReader reader = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Cancellation is checked once per row, before the row is filled;
                                // on cancel the method returns without calling AddColligateDate,
                                // and the rows already read are dropped.
                                isCancel = worker.CancellationPending;
                                if (isCancel)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return;
                                }
                                // FillDayEntity copies the current reader row into model, which is
                                // passed by ref.
                                PublicClass.FillDayEntity(reader, ref model);
                                list.Add(model);
                                model = new ColligateDate();
                            }
                        }
                        // An empty range makes no call to AddColligateDate at all.
                        if (list.Count() > 0)
                        {
                            // The newest daytime in the list is passed on; e.g. if the rows hold
                            // days 1, 2 and 3 of a month, in any order, max is day 3.
                            DateTime max = list.OrderByDescending(o => o.daytime).First().daytime;
                            //添加数据
                            AddColligateDate(list, month, max, worker);
                        }
                        // Closed here before leaving the block; the enclosing using statements
                        // would dispose the connection anyway.
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure in opening, reading or saving is logged with its full text and
                // swallowed, so the caller gets no exception and cannot tell a failed run from an
                // empty one.
                MyDeBug.debug("天页面统计生成出错:" + e.ToString());
            }
        }//GetAndSaveColligateDay()

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetAndSaveColligateHour(string month, DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            // Uses the same fill-and-replace pattern as the day method, with ColligateHour models.
            ColligateHour model = new ColligateHour();
            bool isCancel;
            List<ColligateHour> list = new List<ColligateHour>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    //打开Connection连接    
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        //SQL语句参数化
                        SQLiteParameter parameter0 = new SQLiteParameter("@FromTime", DbType.DateTime);
                        cmd.Parameters.Add(parameter0);
                        parameter0.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter parameter1 = new SQLiteParameter("@ToTime", DbType.DateTime);
                        cmd.Parameters.Add(parameter1);
                        parameter1.Value = PublicClass.ToDateTime_Str(toTime);
                        // Unlike the day query, this one reads the IISLog table by name. The inner
                        // select groups the range by a year-month-day-hour key taken after adding
                        // eight hours, and the label is the shifted time cut to the hour; e.g. a
                        // server time of 23:45 gets the label 07:00 of the following day.
                        cmd.CommandText = "select Count(0) as vc"
                            + ",UID as uv"
                            + ",PageIndex_Client  as pv"
                            + ",(select Count(0) from p where Domain_Source!='-' and Domain_Source!='') as rc "
                            + ",(select Count(0) from p where Domain_Source='-' or Domain_Source='') as ic "
                            + ",(select Count(0) from p where Domain_Source='-' or Domain_Source='') as ec "
                            + ",Sid "
                            + ",Sidkind "
                            + ",strftime('%Y-%m-%d %H:00' ,Datetime(TimeStamp_Server,'+8 hour' )) " +
                            "From (select * from IISLog where TimeStamp_Server between @FromTime and @ToTime group by strftime('%Y%m%d%H' ,Datetime(TimeStamp_Server,'+8 hour' ))) p ";
                        using (SQLiteDataReader reader = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // As in the day method, a pending cancel returns before
                                // AddColligateHour, and the collected rows are discarded.
                                isCancel = worker.CancellationPending;
                                if (isCancel)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return;
                                }
                                // FillHourEntity copies the current reader row into the ref model.
                                PublicClass.FillHourEntity(reader, ref model);
                                list.Add(model);
                                model = new ColligateHour();
                            }
                        }
                        // No rows means AddColligateHour is never called.
                        if ( list.Count() > 0)
                        {
                            // The latest hourtime is passed on; e.g. rows for 08:00, 10:00 and
                            // 09:00 give 10:00.
                            DateTime max = list.OrderByDescending(o => o.hourtime).First().hourtime;
                            //添加数据
                            AddColligateHour(list, month, max, worker);
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception e)
            {
               // Errors are logged and swallowed here too, so the BackgroundWorker run still ends
               // normally.
               MyDeBug.debug("小时页面统计生成出错:" + e.ToString());
            }
        }//GetAndSaveColligateHour()

        //source	来源
        //address	地址
        //landPage	受访页

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void _GetAndSaveColligateDay_SS(DateTime fromTime, DateTime toTime, DateTime cfromTime, DateTime ctoTime, string source, string address, string landPage, ref List<ColligateDate> daylist, ref List<ColligateDate> cdaylist,System.Collections.Generic.List<DynamicCol> test, BackgroundWorker worker ) {
            // Reads rows for the range with optional substring filters and splits them into
            // daylist (sidkind 0) and cdaylist (sidkind 1), each summed per parsed aday value. The
            // results come back only through the ref lists. If anything throws before they are
            // reassigned, they keep the values the caller passed in.
            try {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd))) {
                    //打开Connection连接    
                    conn.Open();
                    // The read runs inside a transaction that is committed only after both lists
                    // are built; an exception skips the commit.
                    SQLiteTransaction trans = conn.BeginTransaction();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn)) {
                        //SQL语句参数化
                        SQLiteParameter parameter0 = new SQLiteParameter("@FromTime", DbType.DateTime);
                        cmd.Parameters.Add(parameter0);
                        parameter0.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter parameter1 = new SQLiteParameter("@ToTime", DbType.DateTime);
                        cmd.Parameters.Add(parameter1);
                        parameter1.Value = PublicClass.ToDateTime_Str(toTime);
                        // @CFromTime and @CToTime are bound to cfromTime and ctoTime in the same
                        // way as the main range.
                        SQLiteParameter parameter2 = new SQLiteParameter("@CFromTime", DbType.DateTime);
                        parameter2.Value = PublicClass.ToDateTime_Str(cfromTime);
                        cmd.Parameters.Add(parameter2);
                        SQLiteParameter parameter3 = new SQLiteParameter("@CToTime", DbType.DateTime);
                        parameter3.Value = PublicClass.ToDateTime_Str(ctoTime);
                        cmd.Parameters.Add(parameter3);
                        //SQL语句
                        string ColligateSQL = "select Count(0) as vc"
                            + ",UID as uv"
                            + ",PageIndex_Client  as pv"
                            + ",(select Count(0) from p where Domain_Source!='-' and Domain_Source!='') as rc "
                            + ",(select Count(0) from p where Domain_Source='-' or Domain_Source='') as ic "
                            + ",(select Count(0) from p where Domain_Source='-' or Domain_Source='') as ec "
                            + ",Sid "
                            + ",Sidkind "
                            + ",strftime('%Y-%m-%d %H:00' ,Datetime(TimeStamp_Server,'+8 hour' )) "
                            + " from (select *"
                            + ",case when SidKind=2 then (Sid/1000000)+'-'||Sid else Sid end as "
                            + "aSid"
                            + " from " + PublicClass.TableIndexName + " where TimeStamp_Server between @FromTime and @ToTime";
                        // A filter is added only for a non-empty argument, and its value is
                        // wrapped in % signs for a substring LIKE match; e.g. source "abc" binds
                        // "%abc%", which matches any Domain_Source containing abc. The text stays
                        // a parameter, though any % or _ in it still acts as a LIKE wildcard.
                        if (!string.IsNullOrEmpty(source)) {
                            ColligateSQL += " and Domain_Source like @Source";
                            SQLiteParameter parameter4 = new SQLiteParameter("@Source", DbType.String);
                            parameter4.Value = "%" + source + "%";
                            cmd.Parameters.Add(parameter4);
                        }
                        // address is matched against Request_Url in the same way.
                        if (!string.IsNullOrEmpty(address)) {
                            ColligateSQL += " and Request_Url like @Address";
                            SQLiteParameter parameter5 = new SQLiteParameter("@Address", DbType.String);
                            parameter5.Value = "%" + address + "%";
                            cmd.Parameters.Add(parameter5);
                        }
                        // landPage is matched against Refer_Url in the same way.
                        if (!string.IsNullOrEmpty(landPage)) {
                            ColligateSQL += " and Refer_Url like @LandPage";
                            SQLiteParameter parameter6 = new SQLiteParameter("@LandPage", DbType.String);
                            parameter6.Value = "%" + landPage + "%";
                            cmd.Parameters.Add(parameter6);
                        }
                        ColligateSQL += ")";
                        ColligateSQL += ") p group by strftime('%Y%m%d%H', Datetime(TimeStamp_Server, '+8 hour') )";
                        if (!string.IsNullOrEmpty(source)) {
                            ColligateSQL += " and Domain_Source like @Source";
                        }
                        if (!string.IsNullOrEmpty(address)) {
                            ColligateSQL += " and Request_Url like @Address";
                        }
                        if (!string.IsNullOrEmpty(landPage)) {
                            ColligateSQL += " and Refer_Url like @LandPage";
                        }
                        //SQL脚本
                        cmd.CommandText = ColligateSQL;
                        // The command is attached to the open transaction before the adapter
                        // executes it.
                        cmd.Transaction = trans;
                        DataSet dset = new DataSet();
                        // Fill runs the query and loads the result into a new table inside dset;
                        // the adapter is disposed at once, since only dset is read from here on.
                        SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                        sda.Fill(dset);
                        sda.Dispose();
                        // Both ref lists are replaced only when Fill produced a table; otherwise
                        // they keep the caller's values.
                        if (dset.Tables.Count > 0) {
                            DataTable dt = dset.Tables[0];
                            daylist = new List<ColligateDate>();
                            cdaylist = new List<ColligateDate>();
                            // Rows with sidkind 0 are grouped by their aday value parsed with
                            // DateTime.Parse, and each count column is summed after
                            // Convert.ToInt32. An empty or unparseable aday throws and lands in
                            // the catch, and so does an int Sum that passes Int32.MaxValue,
                            // through OverflowException.
                            var ss = dt.Select("sidkind=0").GroupBy(row => new { aday = DateTime.Parse(row["aday"].ToString()) })
                            .Select(g => new {
                                daytime = g.Key.aday
                                    ,
                                vc = g.Sum(r => Convert.ToInt32(r["vc"]))
                                    ,
                                uv = g.Sum(r => Convert.ToInt32(r["uv"]))
                                    ,
                                pv = g.Sum(r => Convert.ToInt32(r["pv"]))
                                    ,
                                rc = g.Sum(r => Convert.ToInt32(r["rc"]))
                                    ,
                                ic = g.Sum(r => Convert.ToInt32(r["ic"]))
                                    ,
                                ec = g.Sum(r => Convert.ToInt32(r["ec"]))
                                    ,
                                sidkind = g.GroupBy(r => r["Sid"].ToString()).ToDictionary(s => s.Key, s => s.Sum(r => Convert.ToInt32(r["vc"])))
                            });
                            // Inside each group, sidkind maps each Sid to the sum of its vc; e.g.
                            // rows (Sid 5, vc 3), (Sid 5, vc 2) and (Sid 7, vc 4) give {"5": 5,
                            // "7": 4}.
                            foreach (var i in ss) {
                                // daytime goes through PublicClass.ToDate_DT, and the summed
                                // totals and the Sid dictionary are copied across unchanged.
                                daylist.Add(new ColligateDate() {
                                    daytime = PublicClass.ToDate_DT(i.daytime)
            
                                        ,
                                    vc = i.vc
            
                                        ,
                                    uv = i.uv
            
                                        ,
                                    pv = i.pv
            
                                        ,
                                    rc = i.rc
            
                                        ,
                                    ic = i.ic
            
                                        ,
                                    ec = i.ec
            
                                        ,
                                    sidkind = i.sidkind
                                });//获取列表
                            }
                            // The same grouping over sidkind 1 rows feeds cdaylist, so rows with
                            // any other sidkind, such as 2, go into neither list.
                            var sss = dt.Select("sidkind=1").GroupBy(row => new { aday = DateTime.Parse(row["aday"].ToString()) })
                            .Select(g => new {
                                daytime = g.Key.aday
                                    ,
                                vc = g.Sum(r => Convert.ToInt32(r["vc"]))
                                    ,
                                uv = g.Sum(r => Convert.ToInt32(r["uv"]))
                                    ,
                                pv = g.Sum(r => Convert.ToInt32(r["pv"]))
                                    ,
                                rc = g.Sum(r => Convert.ToInt32(r["rc"]))
                                    ,
                                ic = g.Sum(r => Convert.ToInt32(r["ic"]))
                                    ,
                                ec = g.Sum(r => Convert.ToInt32(r["ec"]))
                                    ,
                                sidkind = g.GroupBy(r => r["Sid"].ToString()).ToDictionary(s => s.Key, s => s.Sum(r => Convert.ToInt32(r["vc"])))
                            });
                            // cdaylist gets one ColligateDate per distinct aday among the sidkind
                            // 1 rows.
                            foreach (var i in sss) {
                                cdaylist.Add(new ColligateDate() {
                                    daytime = PublicClass.ToDate_DT(i.daytime)
            
                                        ,
                                    vc = i.vc
            
                                        ,
                                    uv = i.uv
            
                                        ,
                                    pv = i.pv
            
                                        ,
                                    rc = i.rc
            
                                        ,
                                    ic = i.ic
            
                                        ,
                                    ec = i.ec
            
                                        ,
                                    sidkind = i.sidkind
                                });//获取列表
                            }
                        }
                        // The commit ends the read transaction once both lists are set.
                        trans.Commit();
                        conn.Close();
                    }
                }
            } catch (Exception e) {
                // Failures are logged and swallowed, so a caller must check the ref lists rather
                // than expect an exception.
                MyDeBug.debug("天页面统计生成出错:" + e.ToString());
            }
        }//_GetAndSaveColligateDay_SS()

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void _GetAndSaveColligateHour_SS(DateTime fromTime, DateTime toTime,DateTime cfromTime, DateTime ctoTime, string source, string address, string landPage, ref List<ColligateHour> hourlist,ref List<ColligateHour> chourlist, System.Collections.Generic.List<DynamicCol> test, BackgroundWorker worker) {
            // Follows the same pipeline as _GetAndSaveColligateDay_SS, but groups by the ahour
            // column and builds ColligateHour entries into hourlist (sidkind 0) and chourlist
            // (sidkind 1), again returned only through the ref parameters.
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    //打开Connection连接    
                    conn.Open();
                    // The transaction wraps the whole read and is committed only after both lists
                    // are built.
                    SQLiteTransaction trans = conn.BeginTransaction();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        //SQL语句参数化
                        SQLiteParameter parameter0 = new SQLiteParameter("@FromTime", DbType.DateTime);
                        cmd.Parameters.Add(parameter0);
                        parameter0.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter parameter1 = new SQLiteParameter("@ToTime", DbType.DateTime);
                        cmd.Parameters.Add(parameter1);
                        parameter1.Value = PublicClass.ToDateTime_Str(toTime);
                        // The second pair of bounds is bound from cfromTime and ctoTime alongside
                        // the main range.
                        SQLiteParameter parameter2 = new SQLiteParameter("@CFromTime", DbType.DateTime);
                        parameter2.Value = PublicClass.ToDateTime_Str(cfromTime);
                        cmd.Parameters.Add(parameter2);
                        SQLiteParameter parameter3 = new SQLiteParameter("@CToTime", DbType.DateTime);
                        parameter3.Value = PublicClass.ToDateTime_Str(ctoTime);
                        cmd.Parameters.Add(parameter3);
                        //SQL语句
                        string ColligateSQL = "select Count(0) as vc"
                            + ",UID as uv"
                            + ",PageIndex_Client  as pv"
                            + ",(select Count(0) from p where Domain_Source!='-' and Domain_Source!='') as rc "
                            + ",(select Count(0) from p where Domain_Source='-' or Domain_Source='') as ic "
                            + ",(select Count(0) from p where Domain_Source='-' or Domain_Source='') as ec "
                            + ",Sid "
                            + ",Sidkind "
                            + ",strftime('%Y-%m-%d %H:00' ,Datetime(TimeStamp_Server,'+8 hour' )) "
                            + " from (select *"
                            + ",case when SidKind=2 then (Sid/1000000)+'-'||Sid else Sid end as "
                            + "aSid"
                            + " from " + PublicClass.TableIndexName + " where TimeStamp_Server between @FromTime and @ToTime";
                        // Each optional filter adds its LIKE condition and a parameter only when
                        // its argument is non-empty; the value is wrapped in % for a substring
                        // match.
                        if (!string.IsNullOrEmpty(source))
                        {
                            ColligateSQL += " and Domain_Source like @Source";
                            SQLiteParameter parameter4 = new SQLiteParameter("@Source", DbType.String);
                            parameter4.Value = "%" + source + "%";
                            cmd.Parameters.Add(parameter4);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            ColligateSQL += " and Request_Url like @Address";
                            SQLiteParameter parameter5 = new SQLiteParameter("@Address", DbType.String);
                            parameter5.Value = "%" + address + "%";
                            cmd.Parameters.Add(parameter5);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            ColligateSQL += " and Refer_Url like @LandPage";
                            SQLiteParameter parameter6 = new SQLiteParameter("@LandPage", DbType.String);
                            parameter6.Value = "%" + landPage + "%";
                            cmd.Parameters.Add(parameter6);
                        }
                        ColligateSQL += ")";
                        ColligateSQL += ") p group by strftime('%Y%m%d%H', Datetime(TimeStamp_Server, '+8 hour') )";
                        if (!string.IsNullOrEmpty(source))
                        {
                            ColligateSQL += " and Domain_Source like @Source";
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            ColligateSQL += " and Request_Url like @Address";
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            ColligateSQL += " and Refer_Url like @LandPage";
                        }
                        //SQL脚本
                        cmd.CommandText = ColligateSQL;
                        // The command must be attached to the transaction before the adapter runs
                        // it.
                        cmd.Transaction = trans;
                        DataSet dset = new DataSet();
                        SQLiteDataAdapter sda = new SQLiteDataAdapter(cmd);
                        // Fill loads the query result into dset as its first table.
                        sda.Fill(dset);
                        sda.Dispose();
                        // The ref lists are reassigned only if a table came back; on failure
                        // before this point they keep the caller's contents.
                        if (dset.Tables.Count > 0)
                        {
                            DataTable dt = dset.Tables[0];
                            hourlist = new List<ColligateHour>();
                            chourlist = new List<ColligateHour>();
                            // Rows with sidkind 0 are grouped by ahour parsed with DateTime.Parse,
                            // the counts are summed as int, and sidkind maps each Sid to its
                            // summed vc; e.g. two rows of Sid 5 with vc 1 and 4 give {"5": 5}.
                            var ss = dt.Select("sidkind=0").GroupBy(row => new { ahour = DateTime.Parse(row["ahour"].ToString()) })
                            .Select(g => new
                            {
                                hour = g.Key.ahour,
                                vc = g.Sum(r => Convert.ToInt32(r["vc"])),
                                uv = g.Sum(r => Convert.ToInt32(r["uv"])),
                                pv = g.Sum(r => Convert.ToInt32(r["pv"])),
                                rc = g.Sum(r => Convert.ToInt32(r["rc"])),
                                ic = g.Sum(r => Convert.ToInt32(r["ic"])),
                                ec = g.Sum(r => Convert.ToInt32(r["ec"])),
                                sidkind = g.GroupBy(r => r["Sid"].ToString()).ToDictionary(s => s.Key, s => s.Sum(r => Convert.ToInt32(r["vc"])))
                            });
                            foreach (var i in ss)
                            {
                                // hourtime holds the hour as a DateTime from
                                // PublicClass.ToDateTime, and hour holds the same value as a
                                // string through ToDateTime_Str, so both fields describe one
                                // bucket.
                                hourlist.Add(new ColligateHour()
                                {
                                    hourtime = PublicClass.ToDateTime(i.hour)
                                    ,
                                    hour = PublicClass.ToDateTime_Str(PublicClass.ToDateTime(i.hour))
                                    ,
                                    vc = i.vc
                                    ,
                                    uv = i.uv
                                    ,
                                    pv = i.pv
                                    ,
                                    rc = i.rc
                                    ,
                                    ic = i.ic
                                    ,
                                    ec = i.ec
                                    ,
                                    sidkind = i.sidkind
                                });//获取列表
                            }
                            // The sidkind 1 rows go through the same grouping into chourlist, and
                            // rows of other sidkind values are left out of both lists.
                            var sss = dt.Select("sidkind=1").GroupBy(row => new { ahour = DateTime.Parse(row["ahour"].ToString()) })
                            .Select(g => new
                            {
                                hour = g.Key.ahour,
                                vc = g.Sum(r => Convert.ToInt32(r["vc"])),
                                uv = g.Sum(r => Convert.ToInt32(r["uv"])),
                                pv = g.Sum(r => Convert.ToInt32(r["pv"])),
                                rc = g.Sum(r => Convert.ToInt32(r["rc"])),
                                ic = g.Sum(r => Convert.ToInt32(r["ic"])),
                                ec = g.Sum(r => Convert.ToInt32(r["ec"])),
                                sidkind = g.GroupBy(r => r["Sid"].ToString()).ToDictionary(s => s.Key, s => s.Sum(r => Convert.ToInt32(r["vc"])))
                            });
                            foreach (var i in sss)
                            {
                                chourlist.Add(new ColligateHour()
                                {
                                    hourtime = PublicClass.ToDateTime(i.hour)
                                    ,
                                    hour = PublicClass.ToDateTime_Str(PublicClass.ToDateTime(i.hour))
                                    ,
                                    vc = i.vc
                                    ,
                                    uv = i.uv
                                    ,
                                    pv = i.pv
                                    ,
                                    rc = i.rc
                                    ,
                                    ic = i.ic
                                    ,
                                    ec = i.ec
                                    ,
                                    sidkind = i.sidkind
                                });//获取列表
                            }
                        }
                        // The commit comes last, so an exception during grouping leaves the
                        // transaction uncommitted.
                        trans.Commit();
                        conn.Close();
                    }
                }
            } catch (Exception e) {
                // The exception is logged with its full text and not rethrown to the caller.
                MyDeBug.debug("小时页面统计生成出错:" + e.ToString());
            }
        }//_GetAndSaveColligateHour_SS()
    }
}
