/*
 * Builds chart-ready JSON of per-domain integrated counts over a date range from a local SQLite
 * cache file, and drives a day-by-day sync over a range. GetIntegratedDomainJSON reads the
 * IntegratedDomain rows between the two dates. It keeps each dated row for the per-day series and
 * sums every row into per-domain totals used for ranking. It then writes a legend of all domains
 * and a per-day data array limited to the ten highest-ranked domains.
 * StartSyncIntegratedDomainData expands a range into calendar days the same way and calls
 * SyncIntegratedDomainData for each day in ascending order, stopping once the worker asks to
 * cancel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        #region 获得区间内域名变化数据

        /// <summary>
        /// 获得 整合域名数据
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetIntegratedDomainJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Expands two timestamps into each calendar day between them, inclusive, dropping the
            // time of day by round-tripping through a yyyy-MM-dd string; reversed bounds are
            // swapped first, so the 5th at 18:00 and the 3rd at 09:00 give the 3rd, 4th and 5th.
            Func<DateTime, DateTime, List<DateTime>> getOderDayList = (dtOne, dtTwo) =>
            {
                List<DateTime> listDay = new List<DateTime>();
                DateTime dayFrom = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime dayTo = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                if (dayFrom > dayTo)
                {
                    DateTime dayTemp = dayFrom;
                    dayFrom = dayTo;
                    dayTo = dayTemp;
                }
                for (; dayTo >= dayFrom; dayFrom = dayFrom.AddDays(1))
                {
                    if (!listDay.Contains(dayFrom))
                        listDay.Add(dayFrom);
                }
                return listDay;
            };

            // These days drive the output rows, so a day with no stored data still appears, with
            // every shown domain at zero; the list always holds at least one day.
            List<DateTime> listDate = getOderDayList(dtStart, dtEnd);

            StringBuilder sbEffect = new StringBuilder();

            List<IntegratedDomain> listOrder = null;
            // One entry per row whose dt parses, used to look up each day's value for a domain.
            List<IntegratedDomainDay> lstEffect = new List<IntegratedDomainDay>();
            // Running totals per main domain name, which decide the ranking and the legend order.
            Dictionary<string, IntegratedDomain> dicDomain = new Dictionary<string, IntegratedDomain>();

            StringBuilder strSql = new StringBuilder();
            strSql.Append("SELECT * FROM IntegratedDomain WHERE dt >= @dtStart AND dt <= @dtEnd");

            SQLiteParameter[] parameters = {
					    new SQLiteParameter("@dtStart",DbType.Date),
					    new SQLiteParameter("@dtEnd",DbType.Date)
					 };

            // The query bounds are the timestamps exactly as passed, time of day included, while
            // the day list above works on whole dates.
            parameters[0].Value = dtStart;
            parameters[1].Value = dtEnd;
            try
            {

                // Reads from the cache file resolved by PublicClass, not from a shared connection.
                string sdbDataPath = PublicClass.GetCacheFile();
                string strSDBConnString = PublicClass.GetSQLiteConnectionString(sdbDataPath);
                using (System.Data.SQLite.SQLiteConnection Conn = new System.Data.SQLite.SQLiteConnection(strSDBConnString))
                {
                    Conn.Open();
                    using (System.Data.SQLite.SQLiteCommand Cmd = new System.Data.SQLite.SQLiteCommand(Conn))
                    {
                        Cmd.CommandText = strSql.ToString();
                        Cmd.CommandType = System.Data.CommandType.Text;
                        foreach (SQLiteParameter parm in parameters)
                            Cmd.Parameters.Add(parm);
                        using (System.Data.SQLite.SQLiteDataReader dr = (System.Data.SQLite.SQLiteDataReader)Cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Rows with an empty main domain are grouped under the
                                // noDomainName placeholder, so they share one bucket and one
                                // legend entry.
                                string strDomainMaster = dr[enumIntegratedDomain.mainDomain].ToString();
                                if (strDomainMaster == null || strDomainMaster.Length == 0)
                                    strDomainMaster = enumIntegratedDomain.noDomainName;
                                int totalCount = 0;
                                int abComputerCount = 0;
                                int abDomainCount = 0;
                                int abAccountCount = 0;
                                int noDataDomainCount = 0;
                                int losstotalCount = 0;
                                // A field that is empty or not a whole number leaves its count at
                                // 0, so it adds nothing to the totals.
                                int.TryParse(dr[enumIntegratedDomain.totalCount].ToString(), out totalCount);
                                int.TryParse(dr[enumIntegratedDomain.abComputerCount].ToString(), out abComputerCount);
                                int.TryParse(dr[enumIntegratedDomain.abDomainCount].ToString(), out abDomainCount);
                                int.TryParse(dr[enumIntegratedDomain.abAccountCount].ToString(), out abAccountCount);
                                int.TryParse(dr[enumIntegratedDomain.noDataDomainCount].ToString(), out noDataDomainCount);
                                int.TryParse(dr[enumIntegratedDomain.losstotalCount].ToString(), out losstotalCount);

                                string tempEffect = dr[enumIntegratedDomain.effectTime].ToString();
                                // The effectTime text is converted into int-keyed counts that are
                                // merged per domain further down.
                                Dictionary<int, int> tureffect = GetTurnEffecatValue(tempEffect);

                                string sdrDt = dr[enumIntegratedDomain.dt].ToString();
                                DateTime dtDrDt = DateTime.MinValue;
                                // A missing or unparseable dt stays at MinValue, which keeps the
                                // row out of the per-day list but still counts it in the domain
                                // totals below.
                                if (sdrDt.Length > 0)
                                    DateTime.TryParse(sdrDt, out dtDrDt);
                                if (dtDrDt != DateTime.MinValue)
                                {
                                    IntegratedDomainDay objEach = new IntegratedDomainDay();
                                    objEach.dt = dtDrDt;
                                    objEach.domainName = strDomainMaster;
                                    objEach.totalCount = totalCount;
                                    objEach.abComputerCount = abComputerCount;
                                    objEach.abDomainCount = abDomainCount;
                                    objEach.abAccountCount = abAccountCount;
                                    objEach.losscount = losstotalCount;
                                    objEach.noDataDomainCount = noDataDomainCount;
                                    objEach.turneffect = tureffect;

                                    lstEffect.Add(objEach);
                                }
                                // Later rows for a known domain add each count, and add turneffect
                                // values key by key; existing {2:3} plus a row's {2:1, 5:4}
                                // becomes {2:4, 5:4}.
                                if (dicDomain.ContainsKey(strDomainMaster))
                                {
                                    dicDomain[strDomainMaster].totalCount += totalCount;
                                    dicDomain[strDomainMaster].abComputerCount += abComputerCount;
                                    dicDomain[strDomainMaster].abDomainCount += abDomainCount;
                                    dicDomain[strDomainMaster].abAccountCount += abAccountCount;
                                    dicDomain[strDomainMaster].losstotalCount += losstotalCount;
                                    dicDomain[strDomainMaster].noDataDomainCount += noDataDomainCount;

                                    if (tureffect.Count > 0)
                                    {
                                        foreach (var temp in tureffect)
                                        {
                                            if (!dicDomain[strDomainMaster].turneffect.ContainsKey(temp.Key))
                                            {
                                                dicDomain[strDomainMaster].turneffect.Add(temp.Key, temp.Value);
                                            }
                                            else
                                            {
                                                int index = temp.Key;
                                                dicDomain[strDomainMaster].turneffect[index] = dicDomain[strDomainMaster].turneffect[index] + temp.Value;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    var objDomain = new IntegratedDomain();
                                    objDomain.domainName = strDomainMaster;
                                    objDomain.totalCount = totalCount;
                                    objDomain.abComputerCount = abComputerCount;
                                    objDomain.abDomainCount = abDomainCount;
                                    objDomain.abAccountCount = abAccountCount;
                                    objDomain.noDataDomainCount = noDataDomainCount;
                                    objDomain.losstotalCount = losstotalCount;

                                    // The first row's dictionary instance is stored here; when
                                    // that row also had a valid dt, its IntegratedDomainDay holds
                                    // the same instance, so later merges are seen through both.
                                    objDomain.turneffect = tureffect;

                                    dicDomain.Add(strDomainMaster, objDomain);
                                }
                            }
                            dr.Close();
                        }
                    }

                    Conn.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; whatever was read before the failure still
                // builds the JSON, and a failure before any read gives an empty legend and dates
                // with no domain values.
                MyDeBug.debug(string.Format("获取数据库数据整合域名数据：{0}", ex.ToString()));
            }
            // Domains are ranked by MyValue, largest first; this order fixes both the legend and
            // which domains get per-day values.
            listOrder = dicDomain.Values.ToList().OrderByDescending(p => p.MyValue).ToList();

            // The legend names every domain found, not just the ten shown in the data.
            string strLegend = string.Join(",", listOrder.Select(p => "\"" + p.domainName + "\""));

            // At most ten domains get per-day values; with four domains, all four are shown.
            int showCount = listOrder.Count >= 10 ? 10 : listOrder.Count;

            foreach (var item in listDate)
            {
                sbEffect.Append("{\"date\":\"" + item.ToString("yyyy-MM-dd") + "\",");
                StringBuilder sbEffectEach = new StringBuilder();
                for (int index = 0; index < showCount; index++)
                {
                    int value = 0;
                    // The value is taken from the first entry matching this exact date and domain,
                    // or is 0 when that domain has no row for the day.
                    if (lstEffect.Any(p => p.dt == item && p.domainName == listOrder[index].domainName))
                        value = lstEffect.Find(p => p.dt == item && p.domainName == listOrder[index].domainName).MyValue;
                    sbEffectEach.Append("\"" + listOrder[index].domainName + "\":" + value.ToString() + ",");
                }

                // Drops the comma after the last domain pair of this day.
                if (sbEffectEach.Length > 0)
                    sbEffectEach.Remove(sbEffectEach.Length - 1, 1);

                sbEffect.Append(sbEffectEach.ToString());
                sbEffect.Append("},");
            }

            // Drops the comma after the last day object.
            if (sbEffect.Length > 0)
                sbEffect.Remove(sbEffect.Length - 1, 1);

            // The shape is {"legend":[names],"data":[{"date":"yyyy-MM-dd","name":value,...},...]},
            // with days in ascending order.
            string strEffectReturn = "{\"legend\":[" + strLegend + "],\"data\":[" + sbEffect.ToString() + "]}";
            return strEffectReturn;
        }

        /// <summary>
        /// 同步区间内每天的整合域名数据
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="worker"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncIntegratedDomainData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            Func<DateTime, DateTime, List<DateTime>> getOderDayList = (dtOne, dtTwo) =>
            {
                List<DateTime> listDay = new List<DateTime>();
                DateTime dayFrom = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime dayTo = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                if (dayFrom > dayTo)
                {
                    DateTime dayTemp = dayFrom;
                    dayFrom = dayTo;
                    dayTo = dayTemp;
                }
                for (; dayTo >= dayFrom; dayFrom = dayFrom.AddDays(1))
                {
                    if (!listDay.Contains(dayFrom))
                        listDay.Add(dayFrom);
                }
                return listDay;
            };

            List<DateTime> listDate = getOderDayList(dtStart, dtEnd);

            // Cancellation is checked only between days, so a day already being synced runs to
            // completion before the loop stops.
            foreach (var item in listDate)
            {
                if (worker.CancellationPending)
                    break;
                // The worker is passed on so the per-day sync can use the same BackgroundWorker.
                SyncIntegratedDomainData(item, worker);
            }
        }

        #endregion
    }
}
