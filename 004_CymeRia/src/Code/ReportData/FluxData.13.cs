/*
 * Builds a JSON report of visitor counts per area per day from the SQLite cache database. One
 * grouped query over flux_area for the date range returns one row per area and day. Each row is
 * stored twice: once in a per-day list, and once added into a per-area dictionary of running
 * totals. Areas are then ranked by total guest count. Every calendar day from start to end gets an
 * entry holding a count for each of the top ten areas, with zero where that area has no row for
 * the day. Read errors are logged and swallowed, so the JSON is built from whatever rows were read
 * before the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 文件名：FluxData.cs
    /// 功能描述：流量统计数据访问类
    /// </summary>
    public partial class FluxData
    {
        /// <summary>
        /// 区域访客数量统计列表数据 JSON信息
        /// </summary>
        /// <param name="dtStart">开始时间</param>
        /// <param name="dtEnd">截止时间</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAreaVisitorsJSON(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            string strSQL = "";
            StringBuilder sbSql = new StringBuilder();
            // Only rows with uid>0 are counted. Count0 sums the cnt column, Count1 counts rows,
            // and Count2 and Count3 count distinct uid and ip values. GROUP_CONCAT joins cid and
            // ip with '|' so the C# code can split them back into lists.
            sbSql.Append("SELECT [AreaName], [Stay],\r\n" +
                         "\tSUM([cnt]) AS Count0,\r\n" +
                         "\tCOUNT(AreaID) AS Count1,\r\n" +
                         "\tCOUNT(DISTINCT uid) AS Count2,\r\n" +
                         "\tCOUNT(DISTINCT ip) AS Count3,\r\n" +
                         "\tGROUP_CONCAT(cid, '|') AS CidList,\r\n" +
                         "\tGROUP_CONCAT(ip, '|') AS IPList\r\n" +
                         "FROM flux_area\r\n" +
                         "WHERE uid>0 \r\n" +
                         "AND STAY BETWEEN @dtStart_Std AND @dtEnd_Std\r\n" +
                         "Group by AreaName, Stay\r\n");
            //SQLite参数数组
            SQLiteParameter[] sqlParams = new SQLiteParameter[]{
                    new SQLiteParameter("@dtStart_Std", DbType.Date),
                    new SQLiteParameter("@dtEnd_Std",DbType.Date)
                };
            // Both bounds are typed DbType.Date and compared with BETWEEN, so a Stay equal to
            // either bound is included.
            sqlParams[0].Value = dtStart;
            sqlParams[1].Value = dtEnd;
            // dicData is keyed by area name and sums values across all days. ListAreaVisitorSday
            // keeps one entry per area-and-day row and later supplies the per-day counts.
            Dictionary<string, AreaVisitors> dicData = new Dictionary<string, AreaVisitors>();
            List<AreaVisitorsDay> ListAreaVisitorSday = new List<AreaVisitorsDay>(); //区域访客数量按天统计
            strSQL = sbSql.ToString();

            //执行Sql_Select
            //---------------------------
            try
            {
                // The nested using blocks dispose the reader, command and connection even when an
                // exception jumps to the catch below.
                using (SQLiteConnection conData = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile())))
                {
                    conData.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conData))
                    {
                        cmd.CommandText = strSQL;   //查询语句
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter para in sqlParams)
                        {
                            cmd.Parameters.Add(para);
                        }
                        using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // A DBNull area name becomes an empty string here. Blank names are
                                // mapped to "未知" so they all land in one bucket.
                                string strArea = dr["AreaName"].ToString();  //区域名
                                if (strArea == null || strArea.Trim().Length == 0)
                                {
                                    strArea = "未知";
                                }
                                int guestCount = 0;
                                int visitCount = 0;
                                int userCount = 0;
                                int ipCount = 0;
                                // TryParse leaves the count at 0 when the text is not an integer,
                                // for example when the column value is DBNull.
                                int.TryParse(dr["Count0"].ToString(), out guestCount);
                                int.TryParse(dr["Count1"].ToString(), out visitCount);
                                int.TryParse(dr["Count2"].ToString(), out userCount);
                                int.TryParse(dr["Count3"].ToString(), out ipCount);
                                string strCids = dr["CidList"].ToString();
                                string strIPs = dr["IPList"].ToString();
                                string strStay = dr["Stay"].ToString();
                                // The date stays MinValue when Stay is empty or cannot be parsed.
                                // Such rows are still added to the area totals below, but they get
                                // no per-day entry and so never appear in any day's counts.
                                DateTime date = DateTime.MinValue;
                                if (strStay.Length > 0)
                                {
                                    DateTime.TryParse(strStay, out date);
                                }

                                //区域访客数量按天统计
                                if (date != DateTime.MinValue)
                                {
                                    AreaVisitorsDay tempAreaDay = new AreaVisitorsDay();
                                    tempAreaDay.Day = date;
                                    tempAreaDay.AreaName = strArea;
                                    tempAreaDay.listCid = new List<string>();
                                    tempAreaDay.listIP = new List<string>();
                                    if (strCids != null && strCids.Trim().Length > 0)
                                    {
                                        tempAreaDay.listCid.AddRange(strCids.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    if (strIPs != null && strIPs.Trim().Length > 0)
                                    {
                                        tempAreaDay.listIP.AddRange(strIPs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    tempAreaDay.GuestCount = guestCount;
                                    tempAreaDay.UserCount = userCount;
                                    tempAreaDay.IPCount = ipCount;
                                    tempAreaDay.VisitCount = visitCount;
                                    // Distinct drops cids or IPs that repeat within the same area
                                    // and day.
                                    tempAreaDay.listCid = tempAreaDay.listCid.Distinct().ToList();
                                    tempAreaDay.listIP = tempAreaDay.listIP.Distinct().ToList();
                                    ListAreaVisitorSday.Add(tempAreaDay);
                                }

                                // Per-area merge. For example, rows for area A with guest counts 3
                                // on one day and 5 on the next give A a GuestCount of 8. UserCount
                                // and IPCount are per-day distinct counts added together, so a
                                // user seen on both days is counted twice. The cid and IP lists
                                // are unioned and deduplicated.
                                if (dicData.ContainsKey(strArea))
                                {
                                    //累加地区访客数量
                                    dicData[strArea].GuestCount = dicData[strArea].GuestCount + guestCount;
                                    dicData[strArea].UserCount = dicData[strArea].UserCount + userCount;
                                    dicData[strArea].IPCount = dicData[strArea].IPCount + ipCount;
                                    dicData[strArea].VisitCount = dicData[strArea].VisitCount + visitCount;
                                    if (strCids != null && strCids.Trim().Length > 0)
                                    {
                                        dicData[strArea].listCid.AddRange(strCids.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    if (strIPs != null && strIPs.Trim().Length > 0)
                                    {
                                        dicData[strArea].listIP.AddRange(strIPs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    dicData[strArea].listCid = dicData[strArea].listCid.Distinct().ToList();
                                    dicData[strArea].listIP = dicData[strArea].listIP.Distinct().ToList();
                                }
                                else
                                {
                                    AreaVisitors tempAreaVisitors = new AreaVisitors();
                                    tempAreaVisitors.AreaName = strArea;
                                    tempAreaVisitors.listCid = new List<string>();
                                    tempAreaVisitors.listIP = new List<string>();
                                    if (strCids != null && strCids.Trim().Length > 0)
                                    {
                                        tempAreaVisitors.listCid.AddRange(strCids.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    if (strIPs != null && strIPs.Trim().Length > 0)
                                    {
                                        tempAreaVisitors.listIP.AddRange(strIPs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    tempAreaVisitors.GuestCount = guestCount;
                                    tempAreaVisitors.UserCount = userCount;
                                    tempAreaVisitors.IPCount = ipCount;
                                    tempAreaVisitors.VisitCount = visitCount;
                                    tempAreaVisitors.listCid = tempAreaVisitors.listCid.Distinct().ToList();
                                    tempAreaVisitors.listIP = tempAreaVisitors.listIP.Distinct().ToList();
                                    dicData.Add(strArea, tempAreaVisitors);
                                }
                            }
                            dr.Close();
                        }//使用完成后自动调用Dispose()方法释放相关资源
                    }
                    conData.Close();
                }
            }
            catch (Exception ex)
            {
                // After logging, execution continues with whatever dicData and the day list held
                // when the error occurred.
                MyDeBug.debug("流量统计数据访问函数责GetAreaVisitorsJSON时发生异常：" + ex.ToString());
            }

            // Areas are sorted by total GuestCount, highest first. Joining the names with ","
            // means the surrounding quotes on the return line turn strT into a JSON string array:
            // names A and B give A","B, which becomes ["A","B"]. strT lists every area, not only
            // the ten used in the counts.
            List<AreaVisitors> listOrder = dicData.Values.ToList().OrderByDescending(p => p.GuestCount).ToList();
            string strT = string.Join("\",\"", listOrder.Select(p => p.AreaName));
            // Both ends are cut to midnight by formatting and reparsing, and swapped if given in
            // reverse order. Every day between them, inclusive, is listed. For example, from the
            // 3rd at 15:00 to the 5th at 09:00 gives the 3rd, the 4th and the 5th.
            Func<DateTime, DateTime, List<DateTime>> FomatDateFunc = delegate(DateTime dtOne, DateTime dtTwo)
            {
                int count = 0;
                List<DateTime> ListTime = new List<DateTime>();
                DateTime dateStart = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime dateEnd = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                if (dateStart > dateEnd) { DateTime dtTemp = dateStart; dateStart = dateEnd; dateEnd = dtTemp; }
                while (dateEnd >= dateStart)
                {
                    ++count;
                    if (!ListTime.Contains(dateStart)) ListTime.Add(dateStart);
                    dateStart = dateStart.AddDays(1);
                }
                return ListTime;
            };
            List<DateTime> DayLst = FomatDateFunc(dtStart, dtEnd);//时间序列
            StringBuilder sbJson = new StringBuilder();
            // Each day's counts array holds at most the first ten areas of listOrder.
            int areaCount = listOrder.Count >= 10 ? 10 : listOrder.Count; //最多取前10个区域

            foreach (DateTime item in DayLst)
            {
                sbJson.Append("{\"day\":\"" + item.ToString("yyyy-MM-dd") + "\",\"counts\":[");
                StringBuilder modifySbSql = new StringBuilder();
                for (int i = 0; i < areaCount; ++i)
                {
                    int intCount = 0;
                    // A match needs Day to equal the midnight value from the series, so a Stay
                    // parsed with a time of day is never found. Find returns the first match;
                    // grouping by area and Stay normally leaves just one.
                    if (ListAreaVisitorSday.Any(p => p.Day == item && p.AreaName == listOrder[i].AreaName))
                    {
                        intCount = ListAreaVisitorSday.Find(p => p.Day == item && p.AreaName == listOrder[i].AreaName).GuestCount;
                    }
                    // Area names are written into the JSON exactly as stored, between quotes.
                    modifySbSql.Append("{\"area\":\"" + listOrder[i].AreaName + "\",\"count\":" + intCount.ToString() + "},");
                }
                // This removes the trailing comma. When there are no areas nothing was appended,
                // so counts stays an empty array.
                if (modifySbSql.Length > 0) modifySbSql.Remove(modifySbSql.Length - 1, 1);
                sbJson.Append(modifySbSql.ToString());
                sbJson.Append("]},");
            }
            // This removes the trailing comma after the last day object. The list of days is never
            // empty, because the loop always yields at least one date.
            if (sbJson.Length > 0) sbJson.Remove(sbJson.Length - 1, 1);

            // The result has the shape
            // {"areas":[...],"days":[{"day":"yyyy-MM-dd","counts":[{"area":name,"count":n},...]},...]}.
            return "{\"areas\":[\"" + strT + "\"],\"days\":[" + sbJson.ToString() + "]}";
        }
    }
}
