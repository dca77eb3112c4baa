/*
 * Builds a JSON report of the top sources per day from a cached SQLite table, and drives a
 * day-by-day incremental sync over a date range. GetIntegratedSourceJSON first queries and totals
 * rows per area into a dictionary, keeping dated rows in a per-day list. It then expands the
 * requested range into whole calendar days. Finally it writes, for each day, the uvreal of each
 * ranked area, defaulting to zero. StartSyncIntegratedSourceData expands a range the same way and
 * hands each day to SyncIntegratedSourceData in order, stopping early when the BackgroundWorker
 * asks to cancel. GetDomainURL reduces an http or https referrer to its host part.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
using CymeRia.Code;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        #region 综合来源增量计算 增量计算到每天
        /// <summary>
        /// 获取前X个综合热门来源 JSON
        /// </summary>
        /// <param name="dtStart">统计开始时间</param>
        /// <param name="dtEnd">统计结束时间</param>
        /// <param name="worker">异步更新状态变量</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string GetIntegratedSourceJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            List<IntegratedSource> listOrder;
            StringBuilder strSql;
            SQLiteParameter[] paramCollection;
            Dictionary<string, IntegratedSource> dctSource;
            List<IntegratedSourceDay> ListDay;
            string strTitle;
            string strReturn = "";
            List<DateTime> lstDate;
            StringBuilder strData;
            int count;

            #region 鑾峰彇TOP10

            // The query sums Uv per non-empty area over the inclusive date range and keeps the ten
            // largest sums; in SQLite, LIMIT 0,10 means offset 0, count 10.
            strSql = new StringBuilder();
            strSql.AppendFormat("select  t.area,sum(t.[Uv]) as total from integratedsourceperday t ");
            strSql.Append("where t.[date]>=@statedate and t.[date]<=@endDate  ");
            strSql.AppendFormat("and t.area <> '' ");
            strSql.AppendFormat("group by t.area ");
            strSql.AppendFormat("order by total desc ");
            strSql.AppendFormat("limit 0,10 ");

            // Both bounds are bound as DbType.Date and compared with >= and <=, so rows on the
            // start and end dates are both included.
            paramCollection = new SQLiteParameter[]{
                new SQLiteParameter("@statedate", DbType.Date) ,
                new SQLiteParameter("@endDate", DbType.Date)
             };
            paramCollection[0].Value = dtStart;
            paramCollection[1].Value = dtEnd;

            // dctSource holds one running-total entry per area. ListDay holds one entry per row
            // that has a usable createtime, and is searched later for the per-day figures.
            dctSource = new Dictionary<string, IntegratedSource>();
            ListDay = new List<IntegratedSourceDay>();

            try
            {
                // Any exception from here through the reader is caught below and only logged. The
                // method still returns JSON built from whatever rows were collected before the
                // failure, which may be none.
                string strPath = PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile());
                using (SQLiteConnection conn = new SQLiteConnection(strPath))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = strSql.ToString();
                        cmd.CommandType = CommandType.Text;
                        foreach (var v in paramCollection) cmd.Parameters.Add(v);
                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                string strSource = dr["area"].ToString();
                                // DBNull converts to an empty string, so blank or whitespace-only
                                // areas all fall into this single fallback label and are totalled
                                // together.
                                if (strSource == null || strSource.Trim().Length == 0) strSource = "直接输入网址/书签/其他";
                                int intPageView = 0;
                                int intUVReal = 0;
                                int bossNum = 0;
                                int newspaperNum = 0;
                                int wapUv = 0;
                                int turnVolume = 0;
                                // A failed TryParse leaves the value at 0, so a missing or
                                // non-numeric cell counts as zero instead of rejecting the row.
                                int.TryParse(dr["PV"].ToString(), out intPageView);
                                int.TryParse(dr["Uv"].ToString(), out intUVReal);
                                int.TryParse(dr["bossNum"].ToString(), out bossNum);
                                int.TryParse(dr["newspaperNum"].ToString(), out newspaperNum);
                                int.TryParse(dr["wapUv"].ToString(), out wapUv);
                                int.TryParse(dr["turnVolume"].ToString(), out turnVolume);
                                string areaCount = dr["turneffectData"].ToString();
                                Dictionary<int, int> dicTurn = GetTurnEffecatValue(areaCount);
                                string strTime = dr["createtime"].ToString();
                                DateTime _dateTime = DateTime.MinValue;
                                // A row whose createtime is empty or cannot be parsed keeps
                                // MinValue and is kept out of ListDay, but its counts still reach
                                // the area totals below.
                                if (strTime.Length > 0) DateTime.TryParse(strTime, out _dateTime);
                                if (_dateTime != DateTime.MinValue)
                                {
                                    IntegratedSourceDay day = new IntegratedSourceDay();
                                    day.date = _dateTime;
                                    day.area = strSource;
                                    day.pagevisit = intPageView;
                                    day.uvreal = intUVReal;
                                    day.bossnum = bossNum;
                                    day.newspapernum = newspaperNum;
                                    day.wapuv = wapUv;
                                    day.turnvolume = turnVolume;
                                    day.turneffect = dicTurn;
                                    ListDay.Add(day);
                                }
                                // A repeated area adds onto its existing totals, and turneffect
                                // keys are merged by summing. For example, an existing {1:3}
                                // merged with {1:2, 4:5} becomes {1:5, 4:5}.
                                if (dctSource.ContainsKey(strSource))
                                {

                                    dctSource[strSource].pagevisit += intPageView;
                                    dctSource[strSource].uvreal += intUVReal;
                                    dctSource[strSource].bossnum += bossNum;
                                    dctSource[strSource].newspapernum += newspaperNum;
                                    dctSource[strSource].wapuv += wapUv;
                                    dctSource[strSource].turnvolume += turnVolume;
                                    if (dicTurn.Count > 0)
                                    {
                                        foreach (var v in dicTurn)
                                        {
                                            if (dctSource[strSource].turneffect.ContainsKey(v.Key))
                                            {
                                                dctSource[strSource].turneffect[v.Key] = dctSource[strSource].turneffect[v.Key] + v.Value;
                                            }
                                            else
                                            {
                                                dctSource[strSource].turneffect.Add(v.Key, v.Value);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    IntegratedSource _right = new IntegratedSource();
                                    _right.area = strSource;
                                    _right.pagevisit = intPageView;
                                    _right.uvreal = intUVReal;
                                    _right.bossnum = bossNum;
                                    _right.newspapernum = newspaperNum;
                                    _right.wapuv = wapUv;
                                    _right.turnvolume = turnVolume;
                                    // The row's own dictionary object becomes the area's
                                    // turneffect. Later merges for this area therefore write into
                                    // the same dictionary that the row's IntegratedSourceDay also
                                    // holds.
                                    _right.turneffect = dicTurn;
                                    dctSource.Add(strSource, _right);
                                }
                            }
                            dr.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (System.Exception ex)
            {
                MyDeBug.debug("ColligateData  Error:" + ex.ToString());
            }

            // The final order is by summed pagevisit, descending, not by the Uv sum the query
            // ranked on. strTitle is the area names joined with commas in that order.
            listOrder = dctSource.Values.ToList().OrderByDescending(p => p.pagevisit).ToList();
            strTitle = string.Join(",", listOrder.Select(p => p.area));
            #endregion

            #region 拼装
            // Both ends are cut to midnight by a yyyy-MM-dd round trip and swapped if reversed,
            // then every day is listed inclusively. For example, 3rd 15:00 back to 1st 09:00 gives
            // the 1st, 2nd and 3rd.
            Func<DateTime, DateTime, List<DateTime>> databaseFunc = ((dtOne, dtTwo) =>
            {
                List<DateTime> lstDate2 = new List<DateTime>();

                DateTime dtStart2 = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime dtEnd2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));

                if (dtStart2 > dtEnd2)
                {
                    DateTime dtTemp = dtStart2;
                    dtStart2 = dtEnd2;
                    dtEnd2 = dtTemp;
                }
                while (dtEnd2 >= dtStart2)
                {
                    if (!lstDate2.Contains(dtStart2)) lstDate2.Add(dtStart2);
                    dtStart2 = dtStart2.AddDays(1);
                }
                return lstDate2;
            });

            lstDate = databaseFunc(dtStart, dtEnd);
            #endregion

            #region 分布

            strData = new StringBuilder();

            // At most ten areas are written per day; with fewer ranked areas, all of them are
            // used.
            count = listOrder.Count() >= 10 ? 10 : listOrder.Count();
            foreach (var v in lstDate)
            {
                strData.Append(string.Concat("{\"date\":\"", v.ToString("yyyy-MM-dd"), "\",\"areacount\":["));
                StringBuilder strItem = new StringBuilder();
                for (int i = 0; i < count; i++)
                {
                    int uvReal = 0;
                    // The lookup matches ListDay by exact DateTime equality with the midnight day
                    // value. Only rows whose createtime parsed to midnight of that day are found,
                    // and any other day reports uvreal 0. Find returns the first match.
                    if (ListDay.Any(p => p.date == v && p.area == listOrder[i].area))
                    {
                        uvReal = ListDay.Find(p => p.date == v && p.area == listOrder[i].area).uvreal;
                    }
                    strItem.Append(string.Concat(new string[] { "{\"area\":\"", listOrder[i].area, "\",\"uvreal\":", uvReal.ToString(), "}," }));
                }
                // This drops the trailing comma after the last area object; with no ranked areas,
                // areacount stays an empty array.
                if (strItem.Length > 0) strItem.Remove(strItem.Length - 1, 1);
                strData.Append(strItem.ToString());
                strData.Append("]},");
            }

            // The day list always holds at least one day, so a trailing comma is always present
            // here to remove.
            if (strData.Length > 0) strData.Remove(strData.Length - 1, 1);

            #endregion

            #region 返回值

            // The shape is
            // {"lstOrder":"a,b","lstDay":[{"date":"yyyy-MM-dd","areacount":[{"area":"a","uvreal":n}]}]}.
            // lstOrder is one comma-joined string rather than an array.
            strReturn = string.Concat(new string[] { "{\"lstOrder\":\"", strTitle, "\",\"lstDay\":[", strData.ToString(), "]}" });

            #endregion

            return strReturn;

        }
        #endregion

        #region 综合来源增量计算 主流程
        /// <summary>
        /// 增量计算综合来源参数指定日期
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartSyncIntegratedSourceData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // This is the same day expansion as in the report method: midnight-truncated,
            // order-corrected and inclusive of both ends.
            Func<DateTime, DateTime, List<DateTime>> databaseFunc = ((dtOne, dtTwo) =>
            {
                List<DateTime> lstDate2 = new List<DateTime>();

                DateTime dtStart2 = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime dtEnd2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));

                if (dtStart2 > dtEnd2)
                {
                    DateTime dtTemp = dtStart2;
                    dtStart2 = dtEnd2;
                    dtEnd2 = dtTemp;
                }
                while (dtEnd2 >= dtStart2)
                {
                    if (!lstDate2.Contains(dtStart2)) lstDate2.Add(dtStart2);
                    dtStart2 = dtStart2.AddDays(1);
                }
                return lstDate2;
            });
            List<DateTime> lstDate = databaseFunc.Invoke(dtStart, dtEnd);
            foreach (DateTime s in lstDate)
            {
                // Cancellation is checked only between days, so a day already running finishes,
                // and the method then returns without reporting that it stopped early.
                if (worker.CancellationPending)
                {
                    return;
                }
                // Days are processed oldest first, one call per calendar day, each given the same
                // worker.
                SyncIntegratedSourceData(s, worker);
            }

        }
        #endregion

        #region 综合来源增量计算 辅助方法
        #region 获取域名也URL
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetDomainURL(string strRefer)
        {
            if (string.IsNullOrEmpty(strRefer))
            {
                return "";
            }
            strRefer = strRefer.ToLower().Trim();
            if (!strRefer.StartsWith("http"))
            {
                return "";
            }
            strRefer = strRefer.Replace("http://", "").Replace("https://", "");
            int number = strRefer.IndexOf("/", 0);
            if (number == -1)
            {
                return strRefer;
            }
            return strRefer.Substring(0, number);
        }
        #endregion
        #endregion
    }
}
