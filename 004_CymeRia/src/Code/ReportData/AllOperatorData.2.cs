/*
 * Builds per-operator report totals from SQLite and returns them as JSON text with a
 * totalResultsCount/Result envelope. StartSyncAllOperatorData walks a date list and hands each day
 * to SyncAllOperatorData under a BackgroundWorker. GetAllOperatorData sums counters grouped by
 * operator name from the cache file, and GetAllOperatorJSON wraps that list. GetAdvancedQueryData
 * reads the history file in five-day slices with optional filters. It then splits each row's
 * operator field on '|' and adds the row's counters into one running total per name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Windows.Forms;
using System.ComponentModel;
using CymeRia.Code.ReportModel;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
/**
 * 全局统计数据同步线程
 */
public void StartSyncAllOperatorData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
{
    // The worker is checked before each day, so a cancel stops before the next day starts, never
    // in the middle of one; days already synced are not undone.
    List<DateTime> dates = PublicClass.GetDateList(dtStart, dtEnd);

    foreach (DateTime date in dates)
    {
        if (worker.CancellationPending)
        {
            return;
        }
        this.SyncAllOperatorData(date, worker);
    }
}
/**
 * 获取统计数据
 */
private List<AllOperator> GetAllOperatorData(DateTime dtStart, DateTime dtEnd)
{
    // On a query or connection error the exception is only logged, and whatever rows were read
    // before the failure are returned, so callers may get an empty or partial list instead of an
    // exception.
    List<AllOperator> data = new List<AllOperator>();
    StringBuilder sql = new StringBuilder();
    // Each row is one operator with five counters summed over all dates in the inclusive range,
    // because the query groups by operatorname.
    sql.Append("SELECT operatorname,SUM(yxtalkcount) AS yxtalkcount,SUM(talkcount) AS talkcount,SUM(pcount) AS pcount,SUM(hcount) AS hcount,SUM(jcount) AS jcount FROM OrKFzBiXnBlNorUgxpak WHERE date>=@dtStart AND date<=@dtEnd GROUP BY operatorname");

    SQLiteParameter[] parameters = new SQLiteParameter[] { 
        new SQLiteParameter("@dtStart", System.Data.DbType.Date),
        new SQLiteParameter("@dtEnd", System.Data.DbType.Date)
    };
    parameters[0].Value = dtStart;
    parameters[1].Value = dtEnd;
    try
    {
        string sqliteFile = PublicClass.GetCacheFile();
        //使用System.Data.SQLite
        using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(sqliteFile)))
        {
            conn.Open();

            using (SQLiteCommand command = new SQLiteCommand(conn))
            {
                command.CommandText = sql.ToString();
                command.CommandType = System.Data.CommandType.Text;
                foreach (SQLiteParameter param in parameters)
                {
                    command.Parameters.Add(param);
                }

                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        AllOperator operatenode = new AllOperator();
                        string operatorname = reader["operatorname"].ToString();
                        operatenode.operatorname = operatorname;

                        int yxtalkcount;
                        int talkcount;
                        int pcount;
                        int hcount;
                        int jcount;
                        // A failed parse leaves the counter at 0. An empty or NULL SUM, or a text
                        // value that is not an int, therefore shows up as zero rather than an
                        // error.
                        Int32.TryParse(reader["yxtalkcount"].ToString(), out yxtalkcount);
                        Int32.TryParse(reader["talkcount"].ToString(), out talkcount);
                        Int32.TryParse(reader["pcount"].ToString(), out pcount);
                        Int32.TryParse(reader["hcount"].ToString(), out hcount);
                        Int32.TryParse(reader["jcount"].ToString(), out jcount);

                        operatenode.yxtalkcount = yxtalkcount;
                        operatenode.talkcount = talkcount;
                        operatenode.pcount = pcount;
                        operatenode.hcount = hcount;
                        operatenode.jcount = jcount;

                        data.Add(operatenode);
                    }
                    reader.Close();
                }
            }
            conn.Close();
        }
    }
    catch (Exception e)
    {
        MyDeBug.debug("查询报表统计数据出错：" + e.ToString());
    }
    return data;
}


/**
 * 获取统计总数据
 */
public string GetAllOperatorJSON(DateTime dtStart, DateTime dtEnd)
{
    List<AllOperator> data = GetAllOperatorData(dtStart, dtEnd);

    // The Result array holds the AllOperator objects as Json.NET serializes them, and
    // totalResultsCount is the number of grouped operator rows.
    string dataJSON = Newtonsoft.Json.JsonConvert.SerializeObject(data.ToArray());
    string result = "{\"totalResultsCount\":" + data.Count + ",\"Result\":" + dataJSON + "}";
    return result;
}

public string GetAdvancedQueryData(DateTime dtStart, DateTime dtEnd, string strRefer, string strAddress, string strLandPage, BackgroundWorker worker)
{
    StringBuilder sql = new StringBuilder();
    // Each filter clause is added only when its string is non-empty. The five parameters below are
    // still bound on every pass, whether or not the SQL names them.
    sql.Append("select * from OrKFzBiXnBlNorUgxpak where advedate between @dtStart and @dtEnd");

    if (strRefer.Length > 0)
        sql.Append(" AND referripcol=@referpath ");

    if (strAddress.Length > 0)
        sql.Append(" AND adlinkcol=@adlink ");

    if (strLandPage.Length > 0)
        sql.Append(" AND landingpagecol=@landpage ");

    // The date range is scanned in slices of this many days, not in one query. For a range of day
    // 0 to day 11, the slice bounds are 0–5, 5–10 and then 10–11, because the end is capped at
    // dtEnd. After the third slice dtIndex becomes 15, which is past dtEnd, so the loop stops.
    int maxDateSpan = 5;//每段查询的天数
    // The dictionary is keyed by operator name and holds the running totals across every slice and
    // row; its key count becomes totalResultsCount.
    Dictionary<string, AllOperator> data = new Dictionary<string, AllOperator>();

    string resultJSON = "";
    try
    {
        using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
        {
            conn.Open();
            System.Data.SQLite.SQLiteTransaction tranaction = conn.BeginTransaction();
            // A cancel that arrives before the command is built commits the still-empty
            // transaction and returns "". That is the same value returned on error, so callers
            // cannot tell the two cases apart.
            if (worker.CancellationPending) {
                tranaction.Commit();
                conn.Close();
                resultJSON = "";
                return resultJSON;
            }
            using (System.Data.SQLite.SQLiteCommand cmd = new SQLiteCommand(conn))
            {
                cmd.Transaction = tranaction;
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sql.ToString();

                //分段统计查询报表
                DateTime dtIndex = dtStart;//日期指针
                while (dtIndex <= dtEnd)
                {
                    // The parameters are cleared and rebuilt for each slice, because only the two
                    // date bounds change between iterations.
                    cmd.Parameters.Clear();
                    System.Data.SQLite.SQLiteParameter[] parameters = new SQLiteParameter[] { 
                        new SQLiteParameter("@dtStart", System.Data.DbType.Date),
                        new SQLiteParameter("@dtEnd", System.Data.DbType.Date),
                        new SQLiteParameter("@referpath", System.Data.DbType.String),
                        new SQLiteParameter("@adlink", System.Data.DbType.String),
                        new SQLiteParameter("@landpage", System.Data.DbType.String)
                    };
                    parameters[0].Value = dtIndex;
                    parameters[1].Value = dtIndex.AddDays(maxDateSpan) <= dtEnd ? dtIndex.AddDays(maxDateSpan) : dtEnd;
                    parameters[2].Value = "%" + strRefer + "%";
                    parameters[3].Value = "%" + strAddress + "%";
                    parameters[4].Value = "%" + strLandPage + "%";
                    foreach (System.Data.SQLite.SQLiteParameter param in parameters)
                    {
                        cmd.Parameters.Add(param);
                    }

                    using (System.Data.SQLite.SQLiteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Cancellation is checked for every row read, so a long slice can be
                            // abandoned mid-read. This path returns "" without committing the
                            // transaction, and partial totals are discarded.
                            if (worker.CancellationPending)//用户点取消
                            {
                                reader.Close();
                                conn.Close();
                                resultJSON = "";
                                return resultJSON;
                            }

                            // This field can list several operators separated by '|'. Every listed
                            // operator receives the row's full counters.
                            string operatorobj = reader["operatorinfocol"].ToString();//操盘手信息

                            int talkcount;
                            // Each counter defaults to 0 when its column text does not parse as an
                            // int.
                            Int32.TryParse(reader["havephone1col"].ToString(), out talkcount);
                            int yxtalkcount;
                            Int32.TryParse(reader["havephone0col"].ToString(), out yxtalkcount);
                            int pcount;
                            Int32.TryParse(reader["talkcountcol"].ToString(), out pcount);
                            int hcount;
                            Int32.TryParse(reader["comefromcol"].ToString(), out hcount);
                            int jcount;
                            Int32.TryParse(reader["yxtalkcount"].ToString(), out jcount);

                            // RemoveEmptyEntries drops empty segments. For example, "a||b" yields
                            // the two names a and b, and an empty field yields no names, so that
                            // row adds to no total.
                            string[] operator_array = operatorobj.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                            for (int i = 0; i < operator_array.Length; i++)
                            {
                                string str_operator = operator_array[i];//操盘手名称
                                // The first sighting of a name seeds its totals with this row's
                                // values. Later rows for that name add field by field to the same
                                // AllOperator instance held in the dictionary.
                                if (!data.ContainsKey(str_operator))
                                {
                                    AllOperator operatenode = new AllOperator();
                                    operatenode.yxtalkcount = yxtalkcount;
                                    operatenode.talkcount = talkcount;
                                    operatenode.pcount = pcount;
                                    operatenode.hcount = hcount;
                                    operatenode.jcount = jcount;
                                    data.Add(str_operator, operatenode);
                                }
                                else
                                {
                                    AllOperator operatenode = data[str_operator];
                                    operatenode.talkcount = operatenode.talkcount + talkcount;
                                    operatenode.yxtalkcount = operatenode.yxtalkcount + yxtalkcount;
                                    operatenode.pcount = operatenode.pcount + pcount;
                                    operatenode.hcount = operatenode.hcount + hcount;
                                    operatenode.jcount = operatenode.jcount + jcount;
                                }
                            }
                        }
                        reader.Close();
                    }
                    // The next slice starts at the previous slice's start plus maxDateSpan days,
                    // which is also the end bound the previous slice used when it was not capped.
                    dtIndex = dtIndex.AddDays(maxDateSpan);
                }
            }

            tranaction.Commit();
            conn.Close();
        }
    }
    catch (Exception e)
    {
        MyDeBug.debug("读取高级查询报表出错：" + Environment.NewLine + e.ToString());
        // Any failure in opening, reading or parsing is logged, and the method returns "" rather
        // than throwing.
        resultJSON = "";
        return resultJSON;
    }

    // Entries are sorted by operator name. Each one is hand-built as a JSON object string with the
    // name URL-encoded and the counters written as quoted strings. Serializing that string array
    // makes Result an array of JSON strings, each holding one escaped object text.
    string data_json = Newtonsoft.Json.JsonConvert.SerializeObject(data.OrderBy(p => p.Key).Select(p => "{\"operatorname\":\"" + PublicClass.UrlEncode(p.Key) + "\",\"yxtalkcount\":\"" + p.Value.yxtalkcount + "\",\"talkcount\":\"" + p.Value.talkcount + "\",\"pcount\":\"" + p.Value.pcount + "\",\"hcount\":\"" + p.Value.hcount + "\",\"jcount\":\"" + p.Value.jcount + "\"}" ).ToArray());
    resultJSON = "{\"totalResultsCount\":" + data.Count + ",\"Result\":" + data_json + "}";

    return resultJSON;
}
    }
}
