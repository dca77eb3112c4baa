/*
 * Builds per-day trend statistics for a report from visitor records in a SQLite history database
 * opened with the path and password held in PublicClass. Records are limited to a UseTime range
 * and, optionally, to a source, a province and a landing page. GetAndSaveColligateDay_SS copies
 * fixed and caller-chosen columns into a DataTable keyed by time text. _GetAndSaveColligateDay_SS
 * reads whole records, adds them up per calendar day (record count, page views, IsNewVisitor and
 * PullType counts, distinct IPs) and turns each day into a ColligateDate. Both check a
 * BackgroundWorker for cancellation before each record, and they log and swallow exceptions. Two
 * helpers count, within one group, the members whose named column equals a preset value.
 */
using CymeRia.Code.ReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        #region 变量
        /** <summary>
         * 开启的并行执行线程数
         * </summary> */
        private static int _useThreadLine = 0;
        /** <summary>
         * 每个线程要执行的次数
         * </summary> */
        private static int _eachThreadTimes = 0;
        /** <summary>
         * 源访客集合
         * </summary> */
        private static Object o_SourceVisitors = null;
        /** <summary>
         * 整合的渠道天数据集合
         * </summary> */
        private static List<IntegratedSourceDay> m_listIntegratedSourceDay = null;
        /** <summary>
         * 整合的域名天数据集合
         * </summary> */
        private static List<IntegratedDomainDay> m_listIntegratedDomainDay = null;
        /** <summary>
         * 整合的区域天数据集合
         * </summary> */
        private static List<IntegratedDepartmentDay> m_listIntegratedDepartmentDay = null;
        /** <summary>
         * 整合的城市天数据集合
         * </summary> */
        private static List<IntegratedAreaDay> m_listIntegratedAreaDay = null;
        /** <summary>
         * 整合的时段天数据集合
         * </summary> */
        private static List<IntegratedDayTime> m_listIntegratedDayTime = null;
        #endregion
        #region 新方法
        #region 60秒执行一次逻辑
        /// <summary>
        /// 根据updateIntegratedLists的返回 进行的遍历
        /// </summary>
        /// <param name="g"></param>
        /// <param name="arr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, int> GroupForeach(IGrouping<string, Visitors> g, List<DynamicCol> array)
        {
            // Counts are keyed by DynamicCol.ColumnName, and Dictionary.Add throws
            // ArgumentException on a repeat, so ColumnName must be unique among entries that have
            // HaveGroup set.
            Dictionary<string, int> dic = new Dictionary<string, int>();
            // Only columns flagged HaveGroup produce an entry; with none flagged, or an empty
            // array, the result is an empty dictionary.
            foreach (var i in array.FindAll(j => j.HaveGroup))
            {
                // For each flagged column the group is listed and filtered to visitors whose
                // property named ColumnName, read through getPropertyValue, equals PresetValue.
                // Example: a group of 5 visitors, 2 of them matching, gives an entry of 2 under
                // that column name.
                dic.Add(i.ColumnName, g.ToList().FindAll(j => j.getPropertyValue(i.ColumnName).Equals(i.PresetValue)).Count);
            }
            return dic;
        }
        /// <summary>
        /// 根据grotDataTable的返回值进行遍历
        /// </summary>
        /// <param name="g"></param>
        /// <param name="arr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, int> GroupDataTableForeach(IGrouping<object, DataRow> g, List<DynamicCol> array)
        {
            // Mirrors GroupForeach but works on groups of DataRow keyed by object.
            Dictionary<string, int> dic = new Dictionary<string, int>();
            foreach (var i in array.FindAll(j => j.HaveGroup))
            {
                // The row indexer reads the column by name and throws ArgumentException if the
                // table lacks it. Because cells are compared with object.Equals, a DBNull cell, or
                // a value of another boxed type such as Int64 against Int32, never matches
                // PresetValue.
                dic.Add(i.ColumnName, g.ToList().FindAll(j => j[i.ColumnName].Equals(i.PresetValue)).Count);
            }
            return dic;
        }
        #endregion
        /// <summary>
        /// 查询台账趋势图数据并返回 每次从数据库DataReader
        /// </summary>
        /// <param name="fromTime"></param>
        /// <param name="toTime"></param>
        /// <param name="source"></param>
        /// <param name="address"></param>
        /// <param name="landPage"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ColligateDate> GetAndSaveColligateDay_SS(DateTime fromTime, DateTime toTime, string source, string address, string landPage, Dictionary<string,string> test, BackgroundWorker worker)
        {
            List<ColligateDate> list = new List<ColligateDate>();
            try
            {
                // The table holds one row per UseTime text, because daytime is a string primary
                // key and a second row with the same text would violate it; the six fixed counters
                // are Int32.
                DataTable data = new DataTable();
                DataColumn mydc = null;
                mydc = data.Columns.Add("daytime", Type.GetType("System.String"));
                data.PrimaryKey = new DataColumn[] { data.Columns["daytime"] };
                mydc = data.Columns.Add("vc", Type.GetType("System.Int32"));
                mydc = data.Columns.Add("uv", Type.GetType("System.Int32"));
                mydc = data.Columns.Add("pv", Type.GetType("System.Int32"));
                mydc = data.Columns.Add("rc", Type.GetType("System.Int32"));
                mydc = data.Columns.Add("ic", Type.GetType("System.Int32"));
                mydc = data.Columns.Add("ec", Type.GetType("System.Int32"));
                // Each value of test becomes an extra Int32 column, added once even when several
                // keys share a value or a value repeats a fixed name such as pv.
                foreach (string item in test.Values)
                {
                    if (!data.Columns.Contains(item))
                    {
                        mydc = data.Columns.Add(item, Type.GetType("System.Int32"));
                    }
                }

                // The using blocks dispose the command and the connection on every exit path,
                // including the early return on cancellation.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        // Both bounds are passed as text formatted by PublicClass.ToDateTime_Str,
                        // and the WHERE clause includes both ends, so a record at exactly toTime
                        // is read.
                        SQLiteParameter param = new SQLiteParameter("@fromTime", DbType.DateTime);
                        command.Parameters.Add(param);
                        param.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter param2 = new SQLiteParameter("@toTime", DbType.DateTime);
                        command.Parameters.Add(param2);
                        param2.Value = PublicClass.ToDateTime_Str(toTime);
                        // Each test entry appends key.value to the column list, e.g.
                        // {"t":"Region"} adds ",t.Region". The result column takes the value's
                        // name, which is how reader[test[item]] finds it later. Keys and values
                        // are written into the SQL text, while the filter values below are bound
                        // as parameters.
                        string sql = "SELECT UseTime,SessionID,GUID,Channel,StayTime,IsNewVisitor,IsNewSession,SessionFirstPage,SessionLastPage,IsBounce";
                        foreach (string item in test.Keys)
                        {
                            sql += ","+item+"."+test[item];
                        }
                        sql+= " FROM " + PublicClass.SqlTableName + "";
                        sql += " WHERE UseTime>=@fromTime AND UseTime<=@toTime";
                        // A null or empty filter adds no condition, so with all three empty every
                        // record in the range is read; each non-empty filter narrows the query
                        // with AND.
                        if (!string.IsNullOrEmpty(source))
                        {
                            sql += " AND Source=@source";
                            command.Parameters.AddWithValue("@source", source);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            sql += " AND ProvinceCn=@address";
                            command.Parameters.AddWithValue("@address", address);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            sql += " AND SessionFirstPage=@landPage";
                            command.Parameters.AddWithValue("@landPage", landPage);
                        }
                        sql += " order by usetime asc ";
                        command.CommandText = sql;

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Cancellation is checked before each record; the method then
                                // returns the list as it stands and drops the table rows built so
                                // far.
                                if (worker.CancellationPending)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return list;
                                }

                                // One table row per record, with daytime holding UseTime as text;
                                // values go through PublicClass.ToInt before being stored.
                                DataRow row = data.NewRow();
                                row["daytime"] = reader["UseTime"].ToString();
                                row["vc"] = PublicClass.ToInt(reader["vc"]);
                                row["uv"] = PublicClass.ToInt(reader["uv"]);
                                row["pv"] = PublicClass.ToInt(reader["pv"]);
                                row["rc"] = PublicClass.ToInt(reader["rc"]);
                                row["ic"] = PublicClass.ToInt(reader["ic"]);
                                row["ec"] = PublicClass.ToInt(reader["ec"]);
                                foreach (string item in test.Keys)
                                {
                                    // Dynamic columns are read and written under the alias value,
                                    // the name the key.value expression carries in the result set.
                                    row[test[item]] = PublicClass.ToInt((reader[test[item]]));
                                }
                                data.Rows.Add(row);
                            }
                        }
                        conn.Close();
                    }
                }
                string str = PublicClass.JsonSerializer<System.Data.DataTable>(data);
            }
            catch (Exception ex)
            {
                // Any exception, such as a duplicate daytime key or a failed open, is logged
                // through MyDeBug and swallowed, so the caller receives the list instead of an
                // exception.
                MyDeBug.debug("err in Call_Func001 =        " + ex.ToString());
            }
            return list;
        }
        /// <summary>
        /// 查询台账趋势图数据并返回 每次从数据库DataTable
        /// </summary>
        /// <param name="fromTime"></param>
        /// <param name="toTime"></param>
        /// <param name="source"></param>
        /// <param name="address"></param>
        /// <param name="landPage"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ColligateDate> _GetAndSaveColligateDay_SS(DateTime fromTime, DateTime toTime, string source, string address, string landPage, Dictionary<string, string> test, BackgroundWorker worker)
        {
            // Start time for the elapsed-time log written after a successful run.
            DateTime curr = DateTime.Now;

            List<ColligateDate> list = new List<ColligateDate>();
            try
            {

                DataTable data = new DataTable();
                DataColumn mydc = null;

                // Same table shape as in GetAndSaveColligateDay_SS, but here daytime holds a
                // calendar-day string, so there is one row per day that has records; days without
                // records get no row.
                mydc = data.Columns.Add("daytime", Type.GetType("System.String"));
                data.PrimaryKey = new DataColumn[] { data.Columns["daytime"] };
                mydc = data.Columns.Add("vc", Type.GetType("System.Int32"));
                mydc = data.Columns.Add("uv", Type.GetType("System.Int32"));
                mydc = data.Columns.Add("pv", Type.GetType("System.Int32"));
                mydc = data.Columns.Add("rc", Type.GetType("System.Int32"));
                mydc = data.Columns.Add("ic", Type.GetType("System.Int32"));
                mydc = data.Columns.Add("ec", Type.GetType("System.Int32"));
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        SQLiteParameter param = new SQLiteParameter("@fromTime", DbType.DateTime);
                        command.Parameters.Add(param);
                        param.Value = PublicClass.ToDateTime_Str(fromTime);
                        SQLiteParameter param2 = new SQLiteParameter("@toTime", DbType.DateTime);
                        command.Parameters.Add(param2);
                        param2.Value = PublicClass.ToDateTime_Str(toTime);
                        // Every column is selected because the loop reads daytime, IP, PageCount,
                        // IsNewVisitor and PullType by name; the range and the optional filters
                        // work as in the other method.
                        string sql = "select * from " + PublicClass.SqlTableName + " where UseTime>=@fromTime and UseTime<=@toTime ";
                        if (!string.IsNullOrEmpty(source))
                        {
                            sql += " AND Source=@source";
                            command.Parameters.AddWithValue("@source", source);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            sql += " AND ProvinceCn=@address";
                            command.Parameters.AddWithValue("@address", address);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            sql += " AND SessionFirstPage=@landPage";
                            command.Parameters.AddWithValue("@landPage", landPage);
                        }
                        command.CommandText = sql;

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            // Maps each day string to a '|'-joined run of the IP values seen that
                            // day, used after the loop to count distinct IPs.
                            Dictionary<string, string> t = new Dictionary<string, string>();
                            while (reader.Read())
                            {

                                // The result list is filled only after the loop, so a run
                                // cancelled here returns an empty list.
                                if (worker.CancellationPending)
                                {
                                    reader.Close();
                                    conn.Close();
                                    return list;
                                }
                                // The record's daytime is parsed and cut to its date part, so all
                                // records of one day share the key tm.
                                var tm = PublicClass.ToDate_Str(PublicClass.ToDateTime(reader["daytime"]));
                                //算出 独立ip 
                                if (t.Keys.Contains(tm))
                                {
                                    // A DBNull IP adds only "|", since DBNull.ToString gives an
                                    // empty string, and the later split with RemoveEmptyEntries
                                    // drops it; such records therefore add nothing to the
                                    // distinct-IP count.
                                    t[tm] = t[tm] + reader["IP"]?.ToString() + "|";
                                }
                                else
                                {
                                    t.Add(tm, reader["IP"]?.ToString() + "|");
                                }
                                // Finds the day's row through a filter expression that puts tm in
                                // single quotes.
                                DataRow[] rows = data.Select("daytime = '" + tm + "'");
                                if (rows.Length > 0)
                                {
                                    DataRow r = rows[0];
                                    // For an existing day, uv counts records and pv sums
                                    // PageCount. rc counts IsNewVisitor 1, ic counts IsNewVisitor
                                    // 2, and ec counts PullType 5, 6 or 7; any other value leaves
                                    // those counters as they are.
                                    r.SetField<int>("uv", PublicClass.ToInt(r["uv"]) + 1);
                                    r.SetField<int>("pv", PublicClass.ToInt(r["pv"]) + PublicClass.ToInt(reader["PageCount"]));
                                    r.SetField<int>("rc", PublicClass.ToInt(reader["IsNewVisitor"]) == 1 ? PublicClass.ToInt(r["rc"]) + 1 : PublicClass.ToInt(r["rc"]));
                                    r.SetField<int>("ic", PublicClass.ToInt(reader["IsNewVisitor"]) == 2 ? PublicClass.ToInt(r["ic"]) + 1 : PublicClass.ToInt(r["ic"]));
                                    r.SetField<int>("ec", (PublicClass.ToInt(reader["PullType"]) == 5 || PublicClass.ToInt(reader["PullType"]) == 6 || PublicClass.ToInt(reader["PullType"]) == 7) ? PublicClass.ToInt(r["ec"]) + 1 : PublicClass.ToInt(r["ec"]));
                                }
                                else
                                {
                                    // The first record of a day seeds the counters with its own
                                    // values; vc stays unset until the pass after the loop.
                                    DataRow r = data.NewRow();
                                    r["daytime"] = tm;
                                    r["uv"] = 1;
                                    r["pv"] = PublicClass.ToInt(reader["PageCount"]);
                                    r["rc"] = PublicClass.ToInt(reader["IsNewVisitor"]) == 1 ? 1 : 0;
                                    r["ic"] = PublicClass.ToInt(reader["IsNewVisitor"]) == 2 ? 1 : 0;
                                    r["ec"] = (PublicClass.ToInt(reader["PullType"]) == 5 || PublicClass.ToInt(reader["PullType"]) == 6 || PublicClass.ToInt(reader["PullType"]) == 7) ? 1 : 0;
                                    data.Rows.Add(r);
                                }

                            }

                            // Sets vc to the number of distinct non-empty IPs for each day.
                            // Example: records with IPs a, b, a and one empty IP build "a|b|a||",
                            // which splits to a, b, a and gives a distinct count of 2, while uv
                            // for that day is 4.
                            foreach (DataRow row in data.Rows)
                            {
                                // The lookup in t always finds the day, because every table row
                                // was created from a record that also added its day to t.
                                row.SetField<int>("vc", t[row["daytime"].ToString()].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Distinct().Count());
                            }
                            
                        }
                        string str = PublicClass.JsonSerializer<System.Data.DataTable>(data);

                        // Each day row becomes one ColligateDate in table row order, which is the
                        // order in which days first came from the reader, since this query has no
                        // ORDER BY.
                        foreach (DataRow r in data.Rows)
                        {
                            // The fields cross over: ColligateDate.vc gets the record count from
                            // the uv column, and ColligateDate.uv gets the distinct-IP count from
                            // vc. With the example above, vc is 4 and uv is 2.
                            list.Add(new ColligateDate()
                            {
                                daytime = PublicClass.ToDateTime(r["daytime"]),
                                vc = PublicClass.ToInt(r["uv"]),
                                uv = PublicClass.ToInt(r["vc"]),
                                pv = PublicClass.ToInt(r["pv"]),
                                rc = PublicClass.ToInt(r["rc"]),
                                ic = PublicClass.ToInt(r["ic"]),
                                ec = PublicClass.ToInt(r["ec"])
                            });


                        }
                        // Elapsed time as TimeSpan text, logged only when the whole run succeeds.
                        string callfunctiontime = (DateTime.Now - curr).ToString();
                        MyDeBug.debug("+++++=============     _GetAndSaveColligateDay_SS 函数 消耗时间测试（完成）in seconds" + callfunctiontime);
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; list keeps any entries added before the
                // failure.
                MyDeBug.debug("err in Call_Func001 =        " + ex.ToString());
            }
            return list;
        }
        #endregion
    }
}
