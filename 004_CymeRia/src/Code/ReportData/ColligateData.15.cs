/*
 * Builds chart JSON of per-department daily figures from the local SQLite cache, and walks a date
 * range day by day to run the per-day sync. GetIntegratedDepartmentJSON reads each row of the
 * integrated department view once. It keeps a per-day record and also adds the row into one
 * running total per department. It then ranks the departments and writes a time axis that covers
 * every calendar day of the range. StartSyncIntegratedDepartmentData expands the same range into
 * days and hands each day to SyncIntegratedDepartmentData until the worker asks to cancel.
 * CheckAreaName swaps two area names and passes any other value through.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Text;
using System.Data.SQLite;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        #region"一体化数据展示"

        /// <summary>
        /// 返回一体化科室数据的JSON
        /// </summary>
        /// <param name="dtStart">起始时间</param>
        /// <param name="dtEnd">结束时间</param>
        /// <param name="worker">异步线程</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetIntegratedDepartmentJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // key为科室id，用于合并数据
            Dictionary<int, IntegratedDepartment> dictDepartment = new Dictionary<int, IntegratedDepartment>();
            // 科室的所有日期的数据
            List<IntegratedDepartmentDay> lstDepartmentDay = new List<IntegratedDepartmentDay>();

            List<IntegratedDepartment> listOrder;
            Func<int, string> getDepartmentName;
            StringBuilder sbSql = new StringBuilder();
            // Both bounds are inclusive and bound as Date parameters, so a single day is fetched
            // when dtStart equals dtEnd.
            sbSql.Append(@"select dt_time,department_id,inactive_yield,
                            active_grades,expense_pro,
                            avg_time,inactive_yield_grades,
                            avg_money,bq_rule,positive_yield_grades,
                            avg_tubiao,avg_score from v_integrated_department_and_day
                            where dt_time>=@dtStart and dt_time<=@dtEnd ");
            SQLiteParameter[] newParameters = new SQLiteParameter[] {
            new SQLiteParameter("@dtStart", System.Data.DbType.Date),
            new SQLiteParameter("@dtEnd", System.Data.DbType.Date)
        };
            newParameters[0].Value = dtStart;
            newParameters[1].Value = dtEnd;

            try
            {
                // The cache file value is passed unchanged as the connection string, so
                // GetCacheFile must return a full connection string rather than a bare path.
                string dbPath = PublicClass.GetCacheFile();
                string connectionString = dbPath;
                using (SQLiteConnection con = new SQLiteConnection(connectionString))
                {
                    con.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(con))
                    {

                        cmd.CommandText = sbSql.ToString();
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in newParameters)
                        {
                            cmd.Parameters.Add(parameter);
                        }
                        using (SQLiteDataReader reader = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Every failed int.TryParse leaves its value at 0, so a blank or
                                // non-numeric department_id is grouped under department 0 and a
                                // blank metric adds nothing.
                                string dt = reader["department_id"].ToString();
                                int department_id = 0;

                                int.TryParse(dt, out department_id);
                                int inactive_yield = 0;
                                int active_grades = 0;
                                int expense_pro = 0;
                                int avg_time = 0;
                                int inactive_yield_grades = 0;
                                int avg_money = 0;
                                int.TryParse(reader["inactive_yield"].ToString(), out inactive_yield);
                                int.TryParse(reader["active_grades"].ToString(), out active_grades);
                                int.TryParse(reader["expense_pro"].ToString(), out expense_pro);
                                int.TryParse(reader["avg_time"].ToString(), out avg_time);
                                int.TryParse(reader["inactive_yield_grades"].ToString(), out inactive_yield_grades);
                                int.TryParse(reader["avg_money"].ToString(), out avg_money);
                                string s = reader["turneffect"].ToString();
                                Dictionary<int, int> dictTurnEffect = GetTurnEffecatValue(s);
                                string dtstr = reader["dt_time"].ToString();
                                DateTime dtTime = DateTime.MinValue;
                                // An empty or unparsable dt_time leaves DateTime.MinValue. That
                                // row gets no per-day record, but it is still added into its
                                // department total below.
                                if (dtstr.Length > 0)
                                {
                                    DateTime.TryParse(dtstr, out dtTime);
                                }
                                if (dtTime != DateTime.MinValue)
                                {
                                    IntegratedDepartmentDay depDay = new IntegratedDepartmentDay();
                                    depDay.dt_time = dtTime;
                                    depDay.department_id = department_id;
                                    depDay.inactive_yield = inactive_yield;
                                    depDay.active_grades = active_grades;
                                    depDay.expense_pro = expense_pro;
                                    depDay.avg_time = avg_time;
                                    depDay.inactive_yield_grades = inactive_yield_grades;
                                    depDay.avg_money = avg_money;
                                    depDay.turneffect = dictTurnEffect;
                                    lstDepartmentDay.Add(depDay);
                                }
                                //先按科室组装
                                if (dictDepartment.ContainsKey(department_id))
                                {
                                    dictDepartment[department_id].inactive_yield += inactive_yield;
                                    dictDepartment[department_id].active_grades += active_grades;
                                    dictDepartment[department_id].expense_pro += expense_pro;
                                    dictDepartment[department_id].avg_time += avg_time;
                                    dictDepartment[department_id].inactive_yield_grades += inactive_yield_grades;
                                    dictDepartment[department_id].avg_money += avg_money;
                                    // Turn-effect counts merge by key: new keys are added and
                                    // existing keys are summed, so {1:2} merged with {1:3, 2:1}
                                    // gives {1:5, 2:1}.
                                    if (dictTurnEffect.Count > 0)
                                    {
                                        foreach (KeyValuePair<int, int> p in dictTurnEffect)
                                        {
                                            if (!dictDepartment[department_id].turneffect.ContainsKey(p.Key))
                                            {
                                                dictDepartment[department_id].turneffect.Add(p.Key, p.Value);
                                            }
                                            else
                                            {
                                                Dictionary<int, int> departmentTurnEffect = dictDepartment[department_id].turneffect;
                                                departmentTurnEffect[p.Key] = departmentTurnEffect[p.Key] + p.Value;
                                            }


                                        }
                                    }
                                }
                                else
                                {

                                    IntegratedDepartment entry = new IntegratedDepartment();
                                    entry.department_id = department_id;
                                    entry.inactive_yield = inactive_yield;
                                    entry.active_grades = active_grades;
                                    entry.expense_pro = expense_pro;
                                    entry.avg_time = avg_time;
                                    entry.inactive_yield_grades = inactive_yield_grades;
                                    entry.avg_money = avg_money;
                                    // The first row's dictionary is stored directly rather than
                                    // copied. Later rows of the same department add into this
                                    // object, which is also held by that row's day record.
                                    entry.turneffect = dictTurnEffect;

                                    dictDepartment.Add(department_id, entry);
                                }
                            }
                            reader.Close();
                        }
                    }
                    con.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. Whatever rows were read before the failure still go on
                // to build the JSON, and with no rows the result has empty lists.
                MyDeBug.debug("Error GetIntegratedDepartmentJSON:" + ex.ToString());
            }
            {
                // Department ids are turned into display names through ChatData.ServerKindName
                // when each column is written.
                getDepartmentName = p => new ChatData().ServerKindName(p);
                // Departments are ranked in descending order of GetFieldValue, and this order
                // decides both the id list and which departments become chart columns.
                listOrder = dictDepartment.Values.ToList().OrderByDescending(p => p.GetFieldValue()).ToList();
            }

            // All ranked department ids go into the id list, not only the ten that are charted.
            string departIds = string.Join(",", listOrder.Select(d => d.department_id.ToString()));

            List<DateTime> lstTime;

            {
                // Expands two dates into every day between them, both ends included. Each date is
                // first reformatted with DbTimeShortFormat and converted back, and the dates are
                // swapped if they are given in reverse order.
                Func<DateTime, DateTime, List<DateTime>> lstTimeOf = (dtOne, dtTwo) =>
                {
                    List<DateTime> dtLst = new List<DateTime>();
                    int maxValue = 0;
                    DateTime minTime = Convert.ToDateTime(dtOne.ToString(GlobalDefine.DbTimeShortFormat));
                    DateTime maxTime = Convert.ToDateTime(dtTwo.ToString(GlobalDefine.DbTimeShortFormat));

                    if (minTime > maxTime)
                    {
                        DateTime tmp = minTime;
                        minTime = maxTime;
                        maxTime = tmp;
                    }

                    // For example, day 5 to day 3 is swapped to day 3 to day 5 and yields three
                    // dates.
                    for (DateTime i = minTime; i <= maxTime; i = i.AddDays(1))
                    {
                        maxValue++;
                        if (!dtLst.Contains(i))
                        {
                            dtLst.Add(i);
                        }
                    }
                    return dtLst;
                };

                lstTime = lstTimeOf(dtStart, dtEnd);
            }

            //时间序列为横轴，缺少的补0，使用时间对齐原则
            StringBuilder timeSeries = new StringBuilder();
            {
                // Only the ten highest-ranked departments become columns, or fewer when fewer
                // exist.
                int departmentCount = listOrder.Count < 10 ? listOrder.Count : 10;
                foreach (DateTime day in lstTime)
                {
                    timeSeries.Append("{\"dt_time\":\"" + day.ToString("yyyy-MM-dd") + "\",");
                    StringBuilder sbDay = new StringBuilder();
                    for (int i = 0; i < departmentCount; ++i)
                    {
                        int value = 0;
                        // A day with no stored record for a department is written as 0, so every
                        // day object carries the same keys. The match needs dt_time to equal the
                        // generated day exactly.
                        if (lstDepartmentDay.Any(x => x.dt_time == day && x.department_id == listOrder[i].department_id))
                        {
                            // Only inactive_yield is charted. The other summed metrics do not
                            // appear in this JSON.
                            value = lstDepartmentDay.Find(x => x.dt_time == day && x.department_id == listOrder[i].department_id).inactive_yield;
                        }
                        // Department names are put between quotes as they are, so a name
                        // containing a quote or backslash would change the JSON.
                        sbDay.Append("\"" + getDepartmentName(listOrder[i].department_id) + "\":" + value.ToString() + ",");
                    }
                    if (sbDay.Length > 0)
                    {
                        // Removes the comma after the last department. It is skipped when no
                        // departments exist, which leaves objects such as {"dt_time":"...",}.
                        sbDay.Remove(sbDay.Length - 1, 1);
                    }
                    timeSeries.Append(sbDay.ToString());
                    timeSeries.Append("},");
                }
                if (timeSeries.Length > 0)
                {
                    // Removes the comma after the last day object, and is skipped when the range
                    // produced no days.
                    timeSeries.Remove(timeSeries.Length - 1, 1);
                }
            }
            // With ids 7 and 3 and one day, the result looks like
            // {"colgroups":{"json":[7,3]},"timeSeries":[{"dt_time":"yyyy-MM-dd","NameA":12,"NameB":0}]}.
            string JSONData = "{\"colgroups\":{\"json\":[" + departIds + "]},\"timeSeries\":[" + timeSeries.ToString() + "]}";

            return JSONData;


        }
        /// <summary>
        /// 定时更新数据库使用的业务
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="worker"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncIntegratedDepartmentData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Uses the same inclusive, order-insensitive day expansion as the JSON method, so the
            // sync covers the same days that the chart shows.
            Func<DateTime, DateTime, List<DateTime>> lstTimeOf = (dtOne, dtTwo) =>
            {
                List<DateTime> dtLst = new List<DateTime>();
                int maxValue = 0;
                DateTime minTime = Convert.ToDateTime(dtOne.ToString(GlobalDefine.DbTimeShortFormat));
                DateTime maxTime = Convert.ToDateTime(dtTwo.ToString(GlobalDefine.DbTimeShortFormat));

                if (minTime > maxTime)
                {
                    DateTime tmp = minTime;
                    minTime = maxTime;
                    maxTime = tmp;
                }

                for (DateTime i = minTime; i <= maxTime; i = i.AddDays(1))
                {
                    maxValue++;
                    if (!dtLst.Contains(i))
                    {
                        dtLst.Add(i);
                    }
                }
                return dtLst;
            };
            List<DateTime> lstTime = lstTimeOf(dtStart, dtEnd);
            foreach (DateTime item in lstTime)
            {
                // Cancellation is checked before each day, so a day already started finishes, and
                // the remaining days are skipped. The worker is dereferenced here and must not be
                // null.
                if (worker.CancellationPending) return;
                // Days are processed one at a time, from the earliest date to the latest.
                SyncIntegratedDepartmentData(item, worker);
            }
        }
        #endregion
        #region"调优趋势"
        /// <summary>
        /// Exchanges "检验科" and "检验一部" in both directions and returns the ToString of any other
        /// value. The comparison uses object.Equals, so a non-string argument never matches either
        /// name, and a null argument throws before any comparison.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CheckAreaName(object strArea)
        {
            string returnStr = "";
            if (strArea.Equals("检验科"))
            {
                returnStr = "检验一部";
            }
            else if (strArea.Equals("检验一部"))
            {
                returnStr = "检验科";
            }
            else
            {
                returnStr = strArea.ToString();
            }
            return returnStr;
        }
        #endregion

    }
}
