/*
 * Builds a JSON string of per-operator daily RealHot figures for a date range, such as for a
 * chart. A local lambda first expands the range into one midnight date per day. Rows are then read
 * from HOTDATA in the SQLite cache file; each row feeds both a per-day record list and a
 * per-operator running total. Operators are ranked by their total's allCount in descending order,
 * and at most ten of them become the value columns for every day.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        private static List<OperatorChatDay> m_listOperatorChatDay = new List<OperatorChatDay>();
        private static List<OperatorFirstDay> m_listOperatorFirstDay = new List<OperatorFirstDay>();
        private static List<OperatorInDay> m_listOperatorInDay = new List<OperatorInDay>();
        private static readonly object o_SourceVisitors = new object();

        public string GetOperatorInJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {          
            List<OperatorIn> listOrder;
            int searchNumber = 10;
 
            // Both bounds are typed as Date parameters and bound in this order to @StartDate and
            // @EndDate in the query text below.
            var cn = new SQLiteParameter[2] { new SQLiteParameter("@StartDate", System.Data.DbType.Date),
            new SQLiteParameter("@EndDate",System.Data.DbType.Date)};
            cn[0].Value = dtStart;
            cn[1].Value = dtEnd;
            // Returns every calendar day from the earlier to the later argument, inclusive, each
            // at midnight. For example, a start at 10:30 and an end at 09:00 two days later yield
            // three dates. Because the loop condition is inclusive, the list always holds at least
            // one date.
            Func<DateTime, DateTime, List<DateTime> > fun = (dtOne, dtTwo) =>
            {
                List<DateTime> lsDateList = new List<DateTime>();//时间段内时间列表
                int day = 0;
                // Formatting to yyyy-MM-dd and parsing it back drops the time of day, so the loop
                // steps by whole days.
                DateTime tempStart = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime tempEnd = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                // Swaps reversed bounds, so callers may pass them in either order.
                if (tempStart > tempEnd)
                {
                    var tempTime = tempStart;
                    tempStart = tempEnd;
                    tempEnd = tempTime;
                }
                while (tempEnd >= tempStart)
                {
                    day++;
                    if (!lsDateList.Contains(tempStart))
                    {
                        lsDateList.Add(tempStart);
                    }
                    tempStart = tempStart.AddDays(1);
                }
                return lsDateList;

            };

            var listDay = fun(dtStart, dtEnd);

            var sb = new StringBuilder();
            sb.Append(@"SELECT distinct Date as Month from HOTDATA  WHERE Date >=@StartDate and Date<=@EndDate  order by Month DESC ");

            // These two collections are filled together in one pass over the rows. The dictionary
            // keys running totals by operator name, and the list keeps one record per dated row.
            var dicOperatorIn = new Dictionary<string, OperatorIn>();
            var listOperatorInDay = new List<OperatorInDay>();
            try
            {
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile())))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = sb.ToString();
                        cmd.CommandType = System.Data.CommandType.Text;
                        foreach (var p in cn)
                        {
                            cmd.Parameters.Add(p);
                        }
                        using (var dr = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // ToString turns a database null into an empty string, so both
                                // null and blank names are skipped by the check below.
                                var operatorName = dr["UtilityName"].ToString();
                                if (operatorName == null || operatorName.Trim().Length == 0)
                                {
                                    continue;
                                }

                                int realHot, firstDay, firstThird, firstLrt, firstPay, today, bugTransNum, last;
                                // A value that fails to parse leaves its counter at 0 rather than
                                // aborting the row.
                                int.TryParse(dr["RealHot"].ToString(), out realHot);
                                int.TryParse(dr["FirstDay"].ToString(), out firstDay);
                                int.TryParse(dr["FirstThird"].ToString(), out firstThird);
                                int.TryParse(dr["FirstLrt"].ToString(), out firstLrt);
                                int.TryParse(dr["FirstPay"].ToString(), out firstPay);
                                int.TryParse(dr["Today"].ToString(), out today);
                                int.TryParse(dr["BugTransNum"].ToString(), out bugTransNum);
                                int.TryParse(dr["Last"].ToString(), out last);

                                var sDate = dr["Date"].ToString();
                                DateTime dtDate = DateTime.MinValue;
                                if (sDate.Length > 0)
                                {
                                    DateTime.TryParse(sDate, out dtDate);
                                }

                                // Only rows with a parsable date get a per-day record. A row
                                // without one still adds to the operator's totals below.
                                if (dtDate != DateTime.MinValue)
                                {
                                    OperatorInDay operatorInDay = new OperatorInDay();
                                    operatorInDay.dtimeData = dtDate;
                                    operatorInDay.sOperatorName = operatorName;
                                    operatorInDay.dAllRealHot = realHot;
                                    operatorInDay.dAllFirstDay = firstDay;
                                    operatorInDay.dAllFirstThird = firstThird;
                                    operatorInDay.dAllFirstLrt = firstLrt;
                                    operatorInDay.dAllFirstPay = firstPay;
                                    operatorInDay.dallToday = today;
                                    operatorInDay.dbugTransNum = bugTransNum;
                                    operatorInDay.dAllLast = last;
                                    listOperatorInDay.Add(operatorInDay);
                                }

                                // The first row for a name creates its entry, and every later row
                                // for that name adds its eight counters into it.
                                if (dicOperatorIn.ContainsKey(operatorName))
                                {
                                    OperatorIn prevOperatorIn = dicOperatorIn[operatorName];
                                    prevOperatorIn.dAllRealHot += realHot;
                                    prevOperatorIn.dAllFirstDay += firstDay;
                                    prevOperatorIn.dAllFirstThird += firstThird;
                                    prevOperatorIn.dAllFirstLrt += firstLrt;
                                    prevOperatorIn.dAllFirstPay += firstPay;
                                    prevOperatorIn.dallToday += today;
                                    prevOperatorIn.dbugTransNum += bugTransNum;
                                    prevOperatorIn.dAllLast += last;
                                }
                                else
                                {
                                    OperatorIn operatorIn = new OperatorIn();
                                    operatorIn.sOperatorName = operatorName;
                                    operatorIn.dAllRealHot = realHot;
                                    operatorIn.dAllFirstDay = firstDay;
                                    operatorIn.dAllFirstThird = firstThird;
                                    operatorIn.dAllFirstLrt = firstLrt;
                                    operatorIn.dAllFirstPay = firstPay;
                                    operatorIn.dallToday = today;
                                    operatorIn.dbugTransNum = bugTransNum;
                                    operatorIn.dAllLast = last;
                                    dicOperatorIn.Add(operatorName, operatorIn);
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
                // The error is logged and the method carries on. The JSON is then built from
                // whatever rows were collected before the failure, possibly none.
                MyDeBug.debug("表HOTDATA数据库查询出错" + ex.ToString());
            }

            // The order here decides which operators fill the value columns and in what order the
            // names appear.
            listOrder = dicOperatorIn.Values.ToList().OrderByDescending(p => p.allCount).ToList();    //按照排序来输出操作数据 

            // The names array lists every ranked operator, not just the ones used as columns. Each
            // name is wrapped in single quotes and is not URL-encoded.
            var values = string.Join(",", listOrder.Select(p => "'" + p.sOperatorName + "'"));

            var all = new StringBuilder();

            // Caps the columns at searchNumber. With 4 operators t is 4, and with 25 operators t
            // is 10.
            int t = searchNumber > listOrder.Count ? listOrder.Count : searchNumber;
            // Each day yields an object shaped as {"date":"MM-dd","values":{name:count,...}}, with
            // the days in ascending date order.
            foreach (var item in listDay)
            {
                all.Append("{\"date\":\"" + item.ToString("MM-dd") + "\",\"values\":{");
                var row = new StringBuilder();
                for (int index = 0; index < t; index++)
                {
                    int dd = 0;
                    // The match needs exact equality with the midnight date from the lambda. If a
                    // day has no record for an operator, that operator gets 0 for that day.
                    if (listOperatorInDay.Any(p => p.dtimeData == item && p.sOperatorName == listOrder[index].sOperatorName))
                    {
                        dd = listOperatorInDay.Find(p => p.dtimeData == item && p.sOperatorName == listOrder[index].sOperatorName).dAllRealHot;
                    }
                    // Keys are the URL-encoded operator names, listed in ranking order.
                    row.Append("\"" + PublicClass.UrlEncode(listOrder[index].sOperatorName) + "\":" + dd.ToString() + ",");
                }
                // Strips the trailing comma. When t is 0 the row stays empty, so values becomes
                // {}.
                if (row.Length > 0)
                {
                    row.Remove(row.Length - 1, 1);
                }
                all.Append(row.ToString());
                all.Append("}},");
            }
            // The day list is never empty, so this always removes the final comma after the last
            // day object.
            if (all.Length > 0)
            {
                all.Remove(all.Length - 1, 1);
            }

            // The result has the shape {"names":[...],"days":[...]}.
            return "{\"names\":[" + values + "],\"days\":[" + all.ToString() + "]}";
        }
    }
}
