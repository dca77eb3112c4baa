/*
 * Reads visitor trace rows from the history SQLite database and folds them into per-hour or
 * per-day visit counts. The connection string comes from PublicClass.historyfile and
 * PublicClass.historyfilepwd. Source, address and landing page filters are optional and add LIKE
 * clauses. The thread entry point appends its rows to the list carried in its parameter object,
 * while the two public methods build and return a new list. Each method catches every exception
 * and logs it through MyDeBug.debug instead of passing it on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.ComponentModel;
using System.Data;
using Net.HtmlUI;
using CymeRia.Code.ReportModel;
using System.Runtime.CompilerServices;


namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        #region======获取聚合数据=====
        //线程获取
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThreadGetHourData(object obj)
        {
            // obj must be a ThreadHourParam whose Tuple is an object[] holding the source, address
            // and landing page strings at indices 0, 1 and 2. The method returns nothing; it
            // appends per-hour rows to the list in Data, so the caller reads results from that
            // same object.
            ThreadHourParam tuple = (ThreadHourParam)obj;
            string source = (string)((object[])(tuple.Tuple))[0];
            string address = (string)((object[])(tuple.Tuple))[1];
            string landpage = (string)((object[])(tuple.Tuple))[2];
            // Both bounds go through ToHour_DT, the same conversion used below for the grouping
            // key, so the range and the groups share one hour form.
            DateTime fromTime = PublicClass.ToHour_DT(tuple.FromTime);
            DateTime toTime = PublicClass.ToHour_DT(tuple.ToTime);
            // An empty string turns its filter off, and only a non-empty value adds a LIKE clause
            // to the WHERE text.
            bool s1 = (source.Length > 0);
            bool a1 = (address.Length > 0);
            bool l1 = (landpage.Length > 0);

            // Rows are written straight into the caller's list, so the caller owns it and sees
            // every added item.
            List<DynamicCol> test = tuple.Cols;
            Dictionary<DateTime, ColligateDate> da = new Dictionary<DateTime, ColligateDate>();
            List<ColligateHour> tmpLst = tuple.Data;
            // The parameters are built in a fixed order, so indices 0 to 4 below map to from time,
            // to time, source, address and landing page.
            SQLiteParameter[] parameters = new SQLiteParameter[] {
                new SQLiteParameter("@fromtime",DbType.Date),
                new SQLiteParameter("@totime",DbType.Date),
                new SQLiteParameter("@source",DbType.String),
                new SQLiteParameter("@address",DbType.String),
                new SQLiteParameter("@landpage",DbType.String)
            };
            parameters[0].Value = fromTime;
            parameters[1].Value = toTime;
            parameters[2].Value = source;
            parameters[3].Value = address;
            parameters[4].Value = landpage;
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append("SELECT visitortrace.sid,visitortrace.sidkind,visitortrace.datetimecol ,visitortrace.source ,visitortrace.address ,visitortrace.landingpage ,visitortrace.searchengine ,visitortrace.speed ,visitortrace.operatingsystem ,visitortrace.browser ,visitortrace.colordepth ,visitortrace.screenheight ,visitortrace.screenwidth ,visitortrace.ip ,visitortrace.area ,visitortrace.iplong ,visitortrace.accountnumber ");
                        // Each DynamicCol name is appended as an extra visitortrace column after
                        // the fixed list; a null list leaves only the fixed columns.
                        if (test != null)
                        {
                            for (int i = 0; i < test.Count; i++)
                            {
                                sb.Append(", visitortrace."); sb.Append(test[i].colName);
                            }
                        }
                        sb.Append(" FROM visitortrace ");
                        // Both bounds are inclusive. The optional clauses that follow can simply
                        // start with AND because this WHERE is always present.
                        sb.Append(" WHERE visitortrace.hour>=@fromtime AND visitortrace.hour<=@totime");
                        // LIKE receives the value exactly as given, so any % or _ wildcard must
                        // already be part of the string.
                        if (s1)
                        {
                            sb.Append(" AND visitortrace.source like @source");
                        }
                        if (a1)
                        {
                            sb.Append(" AND visitortrace.address like @address");
                        }
                        if (l1)
                        {
                            sb.Append(" AND visitortrace.landingpage like @landpage");
                        }
                        cmd.CommandText = sb.ToString();
                        // All five parameters are attached whether or not their clause was added.
                        foreach (SQLiteParameter p in parameters)
                        {
                            cmd.Parameters.Add(p);
                        }
                        DataSet ds = new DataSet();
                        SQLiteDataAdapter da1 = new SQLiteDataAdapter(cmd);
                        // Fill runs the query into the DataSet. The adapter is disposed right
                        // after because only the filled table is read from here on.
                        da1.Fill(ds);
                        da1.Dispose();
                        if (ds.Tables.Count > 0)
                        {
                            DataTable dt = ds.Tables[0];
                            // Rows are grouped by hour. vc counts distinct sid values, an empty
                            // sid included as one value. uv counts distinct ip values, pv counts
                            // rows with a non-empty sid, rc counts all rows and ic counts rows
                            // with a non-empty accountnumber. ec is fixed at 0, and sidkind maps
                            // each kind, with null read as "", to its row count. For example, rows
                            // with sid "a", "a", "" and ip 1, 1, 2 give vc 2, uv 2, pv 2 and rc 3.
                            var data = from t in dt.AsEnumerable()
                                       group t by new { hour = PublicClass.ToHour_DT(t.Field<DateTime>("hour")) } into g
                                       select new { hour = g.Key.hour, vc = g.Select(x => x.Field<string>("sid")).Distinct().Count(), uv = g.Select(x => x.Field<string>("ip")).Distinct().Count(), pv = g.Count(x => (x.Field<string>("sid").Length > 0)), rc = g.Count(), ic = g.Count(x => x.Field<string>("accountnumber").Length > 0), ec = 0, sidkind = g.GroupBy(x => x.Field<string>("sidkind") ?? "").ToDictionary(k => k.Key, k => k.Count()) };
                            foreach (var item in data)
                            {
                                // hourtime and the hour string come from the same group key, so
                                // both fields name the same hour.
                                tmpLst.Add(new ColligateHour
                                {
                                    hourtime = PublicClass.ToDateTime(item.hour),
                                    hour = PublicClass.ToDateTime_Str(PublicClass.ToDateTime(item.hour)),
                                    vc = item.vc,
                                    uv = item.uv,
                                    pv = item.pv,
                                    rc = item.rc,
                                    ic = item.ic,
                                    ec = item.ec,
                                    sidkind = item.sidkind                                    
                                });
                            }
                        }

                    }
                    conn.Close();
                }
            }
            catch (Exception exp)
            {
                // The error is logged and swallowed. Rows added before the failure stay in the
                // caller's list.
                MyDeBug.debug("从缓存库导出访客记录出错" + exp.ToString());
            }
        }
       

        /// <summary>
        /// Returns one ColligateDate per calendar day found among the matching visitortrace rows.
        /// The list is empty when nothing matches or the read fails early.
        /// </summary>
        public static List<ColligateDate> _GetAndSaveColligateDay_SS1(DateTime fromTime, DateTime toTime, string source, string address, string landPage, List<DynamicCol> test, BackgroundWorker worker)
        {
            List<ColligateDate> result = new List<ColligateDate>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    // The read runs inside a transaction, which is committed once the grouping has
                    // finished.
                    SQLiteTransaction trans = conn.BeginTransaction();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        SQLiteParameter p = new SQLiteParameter("@fromtime", DbType.DateTime);
                        cmd.Parameters.Add(p);
                        p.Value = PublicClass.ToDateTime_Str(fromTime);
                            SQLiteParameter p1 = new SQLiteParameter("@totime", DbType.DateTime);
                        cmd.Parameters.Add(p1);
                        p1.Value = PublicClass.ToDateTime_Str(toTime);
                        // datetimecol is aliased to datetime, and the grouping below reads the
                        // column under that alias; renaming one side alone breaks Field<DateTime>.
                        string cmdstr = " SELECT sid,sidkind,datetimecol datetime ,source,address ,landingpage ,iplong ,accountnumber  from visitortrace ";
                        // joiner starts as WHERE and becomes AND after the first added clause. For
                        // example, source and landPage alone give " WHERE source like @source  AND
                        // landingpage like @landpage ".
                        string joiner = " WHERE ";
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdstr += joiner + "source like @source ";
                            // A null or empty filter adds neither the clause nor its parameter.
                            cmd.Parameters.AddWithValue("@source", source);
                            joiner = " AND ";
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdstr += joiner + "address like @address ";
                            cmd.Parameters.AddWithValue("@address", address);
                            joiner = " AND ";
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdstr += joiner + "landingpage like @landpage ";
                            cmd.Parameters.AddWithValue("@landpage", landPage);
                        }
                        cmd.CommandText = cmdstr;
                        cmd.Transaction = trans;
                        DataSet ds = new DataSet();
                        SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                        da.Fill(ds);
                        da.Dispose();
                        if (ds.Tables.Count > 0)
                        {
                            DataTable dt = ds.Tables[0];
                            // Rows are grouped by day through ToDate_DT. The counts follow the
                            // hourly rule, except that uv counts distinct iplong values.
                            var data = from t in dt.AsEnumerable()
                                       group t by new { daytime = PublicClass.ToDate_DT(t.Field<DateTime>("datetime")) } into g
                                       select new { daytime = g.Key.daytime, vc = g.Select(x => x.Field<string>("sid")).Distinct().Count(), uv = g.Select(x => x.Field<string>("iplong")).Distinct().Count(), pv = g.Count(x => (x.Field<string>("sid").Length > 0)), rc = g.Count(), ic = g.Count(x => x.Field<string>("accountnumber").Length > 0), ec = 0, sidkind = g.GroupBy(x => x.Field<string>("sidkind") ?? "").ToDictionary(k => k.Key, k => k.Count()) };
                            foreach (var item in data)
                            {
                                // ToDate_DT is applied again to the group key when the day is
                                // stored.
                                result.Add(new ColligateDate
                                {
                                    daytime = PublicClass.ToDate_DT(item.daytime),
                                    vc = item.vc,
                                    uv = item.uv,
                                    pv = item.pv,
                                    rc = item.rc,
                                    ic = item.ic,
                                    ec = item.ec,
                                    sidkind = item.sidkind
                                });
                            }
                            
                        }
                        // Commit is reached only when no exception occurred; the catch below skips
                        // it.
                        trans.Commit();
                        conn.Close();
                    }
                }
            }
            catch (Exception exp)
            {
                // On failure, the method logs and returns whatever was collected, possibly an
                // empty list.
                MyDeBug.debug("从缓存库导出访客记录出错" + exp.ToString());
            }
            return result;
        }

        /// <summary>
        /// Same query and filter handling as the daily method, but the rows are grouped per hour.
        /// Each ColligateHour carries the hour both as a DateTime and as a string.
        /// </summary>
        public static List<ColligateHour> _GetAndSaveColligateHour_SS(DateTime fromTime, DateTime toTime, string source, string address, string landPage, List<DynamicCol> test, BackgroundWorker worker)
        {
            List<ColligateHour> result = new List<ColligateHour>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    SQLiteTransaction trans = conn.BeginTransaction();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        SQLiteParameter p = new SQLiteParameter("@fromtime", DbType.DateTime);
                        cmd.Parameters.Add(p);
                        p.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter p1 = new SQLiteParameter("@totime", DbType.DateTime);
                        cmd.Parameters.Add(p1);
                        p1.Value = PublicClass.ToDateTime_Str(toTime);
                        // The alias datetime must match the column name read by the grouping
                        // below.
                        string cmdstr = " SELECT  sidkind,sid ,datetimecol datetime ,source,address ,landingpage ,iplong ,accountnumber  from visitortrace ";
                        string joiner = " WHERE ";
                        if (!string.IsNullOrEmpty(source))
                        {
                            cmdstr += joiner + "source like @source ";
                            cmd.Parameters.AddWithValue("@source", source);
                            joiner = " AND ";
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            cmdstr += joiner + "address like @address ";
                            cmd.Parameters.AddWithValue("@address", address);
                            joiner = " AND ";
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            cmdstr += joiner + "landingpage like @landpage ";
                            cmd.Parameters.AddWithValue("@landpage", landPage);
                        }
                        cmd.CommandText = cmdstr;
                        cmd.Transaction = trans;
                        DataSet ds = new DataSet();
                        SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
                        da.Fill(ds);
                        da.Dispose();
                        if (ds.Tables.Count > 0)
                        {
                            DataTable dt = ds.Tables[0];
                            
                            // Rows are grouped by ToHour_DT of each row's time. uv counts distinct
                            // iplong values and ec stays 0.
                            var data = from t in dt.AsEnumerable()
                                       group t by new { hour = PublicClass.ToHour_DT(t.Field<DateTime>("datetime")) } into g
                                       select new { hour = g.Key.hour, vc = g.Select(x => x.Field<string>("sid")).Distinct().Count(), uv = g.Select(x => x.Field<string>("iplong")).Distinct().Count(), pv = g.Count(x => (x.Field<string>("sid").Length > 0)), rc = g.Count(), ic = g.Count(x => x.Field<string>("accountnumber").Length > 0), ec = 0, sidkind = g.GroupBy(x => x.Field<string>("sidkind") ?? "").ToDictionary(k => k.Key, k => k.Count()) };
                            foreach (var ts in data)
                            {
                                result.Add(new ColligateHour
                                {
                                    hourtime = PublicClass.ToDateTime(ts.hour),
                                    hour = PublicClass.ToDateTime_Str(PublicClass.ToDateTime(ts.hour)),
                                    vc = ts.vc,
                                    uv = ts.uv,
                                    pv = ts.pv,
                                    rc = ts.rc,
                                    ic = ts.ic,
                                    ec = ts.ec,
                                    sidkind = ts.sidkind
                                });
                            }
                           
                        }
                        trans.Commit();
                        conn.Close();
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception ends the read; the partial or empty result is still returned to
                // the caller.
                MyDeBug.debug("从缓存库导出访客记录出错" + exp.ToString());
            }
            return result;
        }

        #endregion
    }
}
