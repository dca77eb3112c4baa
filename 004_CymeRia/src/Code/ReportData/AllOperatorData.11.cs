/*
 * Builds the JSON for a daily work-time chart of operators from a SQLite cache database. One
 * grouped query returns a row per operator per day in the range; each row is kept as a day record
 * and also added into a running total per operator name. Operators are ranked by their total
 * WeightSum, and every calendar day in the range then gets an object holding the WorkLongTime of
 * up to the top ten operators, with 0 for an operator who has no row that day. Query errors are
 * logged and swallowed, so the JSON is still built from whatever rows were read before the
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.ComponentModel;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        //统计时间段内每天每个操作人的工作数据，生成图表用的JSON
        public string GetOperatorFirstJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            List<OperatorFirst> listOrder = null;
            StringBuilder sql = new StringBuilder();
            // COUNT(StartTime) counts only rows whose StartTime is not null, and Direction '1' or
            // '2' adds to WeightSum, so WeightSum always equals inPutNumber plus outPutNumber for
            // the row.
            sql.Append(@"SELECT  a.OperatorName as name ,date(a.FinshTime) as rdate,COUNT(StartTime) as shipmentSum");
            sql.Append(@" ,SUM((case when Direction='1' then 1 else 0 end)) as inPutNumber,SUM((case when Direction='2' then 1 else 0 end)) as outPutNumber ");
            sql.Append(@" ,SUM((case when Direction='3' then 1 else 0 end)) as IsSign");
            sql.Append(@" ,SUM((case when Direction='1' then 1 else 0 end) + (case when Direction='2' then 1 else 0 end)) as WeightSum");
            sql.Append(@" ,SUM(ifnull(a.LongTime,0)) as WorkLongTime,SUM((case when Direction not in ('1','2','3') then 1 else 0 end)) as otherNumber");
            // This subquery matches on date alone, not on operator, so every operator row for the
            // same day carries the same orderNumber.
            sql.Append(@" ,(select count(*) from shellOutlibraryRecord b where date(b.ReceiptDate) = date(a.FinshTime) and b.OutType='出库' and b.ContainerIndex_OUT!='') as orderNumber");
            // Both bounds are inclusive, and rows without an operator name are left out before
            // grouping.
            sql.Append(@" from reportM2 a where  a.FinshTime >= @startTime and a.FinshTime <= @endTime and a.OperatorName is not null ");
            // Grouping by name and date(FinshTime) gives at most one row per operator per day,
            // which the day lookup further down relies on.
            sql.Append(@" group by a.OperatorName,date(a.FinshTime) order by a.OperatorName desc ");

            SQLiteParameter[] parameters = new SQLiteParameter[]{
                new SQLiteParameter("@startTime",DbType.Date),
                new SQLiteParameter("@endTime", DbType.Date)
            };
            parameters[0].Value = dtStart;
            parameters[1].Value = dtEnd;
            Dictionary<string, OperatorFirst> dict = new Dictionary<string, OperatorFirst>();
            List<OperatorFirstDay> listDay = new List<OperatorFirstDay>();
            try
            {
                // Every call opens its own connection to the cache file and disposes of it through
                // the using blocks.
                string strConn = PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile());
                using (SQLiteConnection conn = new SQLiteConnection(strConn))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = sql.ToString();
                        cmd.CommandType = CommandType.Text;
                        foreach (var parameter in parameters)
                        {
                            cmd.Parameters.Add(parameter);
                        }
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string name = reader["name"].ToString();
                                // A null name column becomes an empty string through ToString, so
                                // blank names are skipped here and never reach the totals or the
                                // chart.
                                if (name == null || name.Trim().Length == 0)
                                {
                                    continue;
                                }
                                int inPutNumber = 0;
                                int outPutNumber = 0;
                                int weightSum = 0;
                                int WorkLongTime = 0;
                                int shipmentSum = 0;
                                int IsSign = 0;
                                int otherNumber = 0;
                                int orderNumber = 0;
                                // TryParse sets the out value to 0 when it fails, so a null sum or
                                // a value that is not integer text counts as 0 rather than
                                // throwing.
                                int.TryParse(reader["inPutNumber"].ToString(), out inPutNumber);
                                int.TryParse(reader["outPutNumber"].ToString(), out outPutNumber);
                                int.TryParse(reader["WeightSum"].ToString(), out weightSum);
                                int.TryParse(reader["WorkLongTime"].ToString(), out WorkLongTime);
                                int.TryParse(reader["shipmentSum"].ToString(), out shipmentSum);
                                int.TryParse(reader["IsSign"].ToString(), out IsSign);
                                int.TryParse(reader["otherNumber"].ToString(), out otherNumber);
                                int.TryParse(reader["orderNumber"].ToString(), out orderNumber);
                                string str2 = reader["rdate"].ToString();
                                DateTime starttime = DateTime.MinValue;
                                // date() returns yyyy-MM-dd text, which parses to midnight; an
                                // empty or unparsable value leaves MinValue.
                                if (str2.Length > 0)
                                {
                                    DateTime.TryParse(str2, out starttime);
                                }
                                // A row without a usable date is kept out of the per-day list but
                                // still counts toward the operator totals below.
                                if (starttime != DateTime.MinValue)
                                {
                                    OperatorFirstDay mm = new OperatorFirstDay
                                    {
                                        rdate = starttime,
                                        name = name,
                                        inPutNumber = inPutNumber,
                                        outPutNumber = outPutNumber,
                                        WeightSum = weightSum,
                                        WorkLongTime = WorkLongTime,
                                        shipmentSum = shipmentSum,
                                        IsSign = IsSign,
                                        otherNumber = otherNumber,
                                        orderNumber = orderNumber
                                    };
                                    listDay.Add(mm);
                                }
                                // The first row for a name creates its totals and later rows add
                                // to them; for example, WeightSum 3 on one day and 5 on another
                                // gives a total of 8.
                                if (!dict.ContainsKey(name))
                                {
                                    OperatorFirst model = new OperatorFirst
                                    {
                                        name = name,
                                        inPutNumber = inPutNumber,
                                        outPutNumber = outPutNumber,
                                        WeightSum = weightSum,
                                        WorkLongTime = WorkLongTime,
                                        shipmentSum = shipmentSum,
                                        IsSign = IsSign,
                                        otherNumber = otherNumber,
                                        orderNumber = orderNumber
                                    };
                                    dict.Add(name, model);
                                }
                                else
                                {
                                    OperatorFirst model = dict[name];
                                    model.inPutNumber += inPutNumber;
                                    model.outPutNumber += outPutNumber;
                                    model.WeightSum += weightSum;
                                    model.WorkLongTime += WorkLongTime;
                                    model.shipmentSum += shipmentSum;
                                    model.IsSign += IsSign;
                                    model.otherNumber += otherNumber;
                                    model.orderNumber += orderNumber;
                                }
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // After an exception the method does not return early, so the partly filled dict
                // and listDay are still used.
                MyDeBug.debug("统计错误：" + ex.ToString());
            }

            // The ranking uses total WeightSum, although the chart values are WorkLongTime.
            listOrder = dict.Values.ToList().OrderByDescending(p => p.WeightSum).ToList();
            // strName lists every operator in ranked order, not only the ten charted below.
            string strName = string.Join(",", listOrder.Select(p => p.name));

            // This inline function returns every calendar day from start to end inclusive; for
            // example, a start on day 3 at 15:00 and an end on day 5 at 08:00 give days 3, 4 and
            // 5.
            List<DateTime> list = new Func<DateTime, DateTime, List<DateTime>>((dtOne, dtTwo) =>
            {
                List<DateTime> dates = new List<DateTime>();
                int timeSpan = 0;
                // Formatting and parsing again drops the time of day, so the loop steps whole days
                // and each entry is at midnight, the same form as rdate.
                DateTime s = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime e = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                // Swapping reversed bounds means the list is never empty, though the query above
                // still uses the bounds in their given order.
                if (s > e)
                {
                    DateTime tmp = s;
                    s = e;
                    e = tmp;
                }
                while (e >= s)
                {
                    timeSpan++;
                    if (!dates.Contains(s))
                    {
                        dates.Add(s);
                    }
                    s = s.AddDays(1);
                }
                return dates;
            })(dtStart, dtEnd);

            StringBuilder htmlStr = new StringBuilder();
            // The chart is capped at ten series; 14 ranked operators give 10 columns per day, and
            // 4 give 4.
            int first = listOrder.Count >= 10 ? 10 : listOrder.Count;

            foreach (var item in list)
            {
                htmlStr.Append(string.Concat("{\"date\":\"", item.ToString("yyyy-MM-dd"), "\","));
                StringBuilder str = new StringBuilder();
                for (int i = 0; i < first; i++)
                {
                    int dayValue = 0;
                    // Matching needs the exact name and the exact midnight date; when no day
                    // record matches, the value stays 0.
                    if (listDay.Any(p => p.name == listOrder[i].name && p.rdate == item))
                    {
                        dayValue = listDay.Find(p => p.name == listOrder[i].name && p.rdate == item).WorkLongTime;
                    }
                    str.Append(string.Concat(new string[] { "\"", listOrder[i].name.ToString(), "\":", dayValue.ToString(), "," }));
                }
                // Drops the trailing comma after the last name:value pair of the day.
                if (str.Length > 0)
                {
                    str.Remove(str.Length - 1, 1);
                }
                htmlStr.Append(str.ToString());
                htmlStr.Append("},");
            }
            // Drops the comma after the final day object before the array is closed.
            if (htmlStr.Length > 0)
            {
                htmlStr.Remove(htmlStr.Length - 1, 1);
            }
            // The result has the shape
            // {"names":"A,B","data":[{"date":"yyyy-MM-dd","A":120,"B":0},...]}, with names given
            // as one comma-joined string.
            string jsonContext = string.Concat(new string[] { "{\"names\":\"", strName, "\",\"data\":[", htmlStr.ToString(), "]}" });
            return jsonContext;
        }
    }
}
