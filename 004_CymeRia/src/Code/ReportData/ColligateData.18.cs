/*
 * Builds a visitor report per scenic area from a local SQLite cache, and runs a day-by-day sync
 * over a date range. GetIntegratedAreaJSON runs one grouped UNION query for the date range. It
 * folds each result row into running totals per scenic name and into a day entry dated by the
 * row's earliest sandate. It then ranks the names by total count and writes a JSON string with an
 * xAxis of every name and a dataSource holding one entry per calendar day for up to ten top-ranked
 * names. StartSyncIntegratedAreaData calls SyncIntegratedAreaData once per day until the worker
 * asks to cancel.
 */
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using System.Data.SQLite;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Web;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        #region 景點人數統計


        /// <summary>
        /// 景點人數統計報表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetIntegratedAreaJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Builds every calendar day from dtStart to dtEnd, both ends included, with a lambda
            // that runs at once; an end three days after the start gives four entries, one per
            // day, which become the outer loop of the JSON output.
            List<DateTime> listtime = new Func<DateTime, DateTime, List<DateTime>>((dtOne, dtTwo) =>
            {
                List<DateTime> ListDateTime = new List<DateTime>();

                int result = 0;
                // Each bound is written as a yyyyMMdd string and converted back, and the loop
                // below then works only on these converted values.
                DateTime dtInput1 = Convert.ToDateTime(dtOne.ToString("yyyyMMdd"));
                DateTime dtInput2 = Convert.ToDateTime(dtTwo.ToString("yyyyMMdd"));

                DateTime ReDT;
                // Swaps the bounds when they arrive reversed, so the ascending loop still runs and
                // reversed arguments give the same list.
                if (dtInput1 > dtInput2)
                {
                    ReDT = dtInput1;
                    dtInput1 = dtInput2;
                    dtInput2 = ReDT;
                }

                // Steps one day at a time and includes the end day; the Contains check keeps the
                // list free of duplicates.
                for (DateTime dtCounter = dtInput1; dtCounter <= dtInput2; dtCounter = dtCounter.AddDays(1))
                {
                    result++;
                    if (!ListDateTime.Contains(dtCounter))
                        ListDateTime.Add(dtCounter);
                }

                return ListDateTime;
            }
               )(dtStart, dtEnd);

            StringBuilder sbSQL = new StringBuilder();

            // The first SELECT counts records that match a scenicMap row, grouped by scenic name,
            // id, turnstile and showorder. The second SELECT takes only records whose scenicid is
            // absent from scenicMap, so the joined scenicMap columns are null and ISNULL names
            // them '無設定'. UNION merges both into one result, and each row carries its counters
            // plus the earliest sandate of its group.
            sbSQL.Append(@"
            SELECT
                ISNULL(scenicMap.name,'無設定') as scenicname
                ,count(*) as quota
                ,SUM(CASE WHEN records.isturnover = '1' THEN 1 ELSE 0 END) as turnoverQuota
                ,SUM(CASE WHEN records.isturnover = '1' and records.guestitem =  '' THEN 1 ELSE 0 END) as turnoverQuotaZero
                ,SUM(CASE WHEN records.isreentry = 1 THEN 1 ELSE 0 END) as reentryQuota
                ,SUM(CASE WHEN records.isreentry = 1 AND records.ticketstation <> '' THEN 1 ELSE 0 END) as recountQuota

                 ,SUM(CASE WHEN {0} THEN 1 ELSE 0 END) as yesterdayQuota
                ,SUM(CASE WHEN records.isticket = 1 THEN 1 ELSE 0 END) as ticketcount
                ,scenicMap.scenicid as scenicid
                ,COUNT(CAST(records.sceniccounty as float)) as sceniccountycount
                ,SUM(CAST(records.sceniccounty as float)) as sceniccountyquota
                ,records.turnstile as turnstile
                ,(
                CASE WHEN ISNULL(scenicMap.showorder,0) =0 THEN 999 ELSE CAST(scenicMap.showorder as int) END 
                ) as showorder
                ,MIN(records.sandate) as minsandate
                ,if(records.pcount > 0,'有','') as ticketext
                ,scenicMap.name_two
                ,records.name as recordsname
                ,COUNT(0) cn FROM records
                    INNER JOIN scenicMap ON records.scenicid = scenicMap.scenicid
                WHERE records.sandate >= :S_SANDATE and records.sandate <= :E_SANDATE
                GROUP BY scenicMap.name, scenicMap.scenicid, records.turnstile
                    , scenicMap.showorder
                UNION
                SELECT
                    ISNULL(scenicMap.name,'無設定') as scenicname
                    ,count(*) as quota
                    ,SUM(CASE WHEN records.isturnover = '1' THEN 1 ELSE 0 END) as turnoverQuota
                    ,SUM(CASE WHEN records.isturnover = '1' and records.guestitem =  '' THEN 1 ELSE 0 END) as turnoverQuotaZero
                    ,SUM(CASE WHEN records.isreentry = 1 THEN 1 ELSE 0 END) as reentryQuota
                    ,SUM(CASE WHEN records.isreentry = 1 AND records.ticketstation <> '' THEN 1 ELSE 0 END) as recountQuota

                   
                    ,SUM(CASE WHEN {0} THEN 1 ELSE 0 END) as yesterdayQuota

                    ,SUM(CASE WHEN records.isticket = 1 THEN 1 ELSE 0 END) as ticketcount
                    ,scenicMap.scenicid as scenicid
                    ,COUNT(CAST(records.sceniccounty as float)) as sceniccountycount
                    ,SUM(CAST(records.sceniccounty as float)) as sceniccountyquota
                    ,records.turnstile as turnstile
                    ,(
                        CASE WHEN ISNULL(scenicMap.showorder,0) =0 THEN 999 ELSE CAST(scenicMap.showorder as int) END 
                        ) as showorder
                    ,MIN(records.sandate) as minsandate
                    ,if(records.pcount > 0,'有','') as ticketext
                    ,scenicMap.name_two
                    ,records.name as recordsname
                    ,COUNT(0) cn
                FROM records
                    LEFT JOIN scenicMap ON records.scenicid = scenicMap.scenicid
                WHERE records.sandate >= :S_SANDATE and records.sandate <= :E_SANDATE
                    AND records.scenicid NOT IN (SELECT scenicid FROM scenicMap)
                GROUP BY scenicMap.name, scenicMap.scenicid, records.turnstile
                    , scenicMap.showorder, scenicMap.name_two
            ");

            // Both halves of the UNION use the same :S_SANDATE and :E_SANDATE names, so this one
            // pair of Date-typed parameters binds the range for the whole query.
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("S_SANDATE", DbType.Date),
                new SQLiteParameter("E_SANDATE", DbType.Date)
            };
            parameters[0].Value = dtStart;
            parameters[1].Value = dtEnd;

            // dict merges rows by display name, so groups that share a name but differ in scenicid
            // or turnstile add into one total; listAllDay keeps one unmerged entry per result row.
            Dictionary<string, IntegratedArea> dict = new Dictionary<string, IntegratedArea>();
            List<IntegratedAreaDay> listAllDay = new List<IntegratedAreaDay>();

            try
            {
                // The connection string is built from the cache file path that PublicClass
                // returns, and everything below reads only from that file.
                string projectPath = PublicClass.GetCacheFile();

                using (SQLiteConnection sqlite_conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(projectPath)))
                {
                    sqlite_conn.Open();
                    //使用using把DbCommand包起來，離開using時會自動呼叫DbCommand.Dispose()
                    using (SQLiteCommand sqlite_cmd = new SQLiteCommand(sqlite_conn))
                    {
                        sqlite_cmd.CommandText = sbSQL.ToString();
                        sqlite_cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in parameters)
                            sqlite_cmd.Parameters.Add(parameter);
                        using (SQLiteDataReader reader = sqlite_cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A null column comes back as an empty string here, so blank or
                                // whitespace names are grouped under "未知".
                                string scenicname = reader["scenicname"].ToString();
                                if (scenicname == null || scenicname.Trim().Length == 0)
                                    scenicname = "未知";

                                int quota = 0;
                                int turnoverQuota = 0;
                                int turnoverQuotaZero = 0;
                                int reentryQuota = 0;
                                int recountQuota = 0;

                                int _ticketcount = 0;
                                // TryParse leaves a counter at 0 when its column text is not an
                                // integer, for example an empty string from a null SUM.
                                int.TryParse(reader["quota"].ToString(), out quota);
                                int.TryParse(reader["turnoverQuota"].ToString(), out turnoverQuota);
                                int.TryParse(reader["turnoverQuotaZero"].ToString(), out turnoverQuotaZero);
                                int.TryParse(reader["reentryQuota"].ToString(), out reentryQuota);
                                int.TryParse(reader["recountQuota"].ToString(), out recountQuota);
                                int.TryParse(reader["ticketcount"].ToString(), out _ticketcount);

                                string _turnstile = reader["turnstile"].ToString();
                                // The turnstile text is turned by GetTurnEffecatValue into an
                                // int-to-int map, which is merged into the totals below.
                                Dictionary<int, int> turnstile = GetTurnEffecatValue(_turnstile);

                                string recordminsandate = reader["minsandate"].ToString();
                                DateTime minSandate = DateTime.MinValue;

                                // Parsing is tried only for non-empty text; a value that does not
                                // parse leaves minSandate at MinValue.
                                if (recordminsandate.Length > 0) DateTime.TryParse(recordminsandate, out minSandate);

                                // A row without a usable date still adds to the name totals but
                                // gets no day entry, so it shows as 0 on every day of the chart.
                                if (minSandate.CompareTo(DateTime.MinValue) != 0)
                                {
                                    // The query does not group by date, so a group that spans
                                    // several days puts its whole count on its earliest day.
                                    IntegratedAreaDay day = new IntegratedAreaDay();
                                    day.date = minSandate;
                                    day.scenicname = scenicname;
                                    day.count = quota;
                                    day.turnover = turnoverQuota;
                                    day.turnoverzero = turnoverQuotaZero;
                                    day.reentry = reentryQuota;
                                    day.recount = recountQuota;

                                    day.fullpricecount = _ticketcount;
                                    day.turneffect = turnstile;

                                    listAllDay.Add(day);
                                }


                                //轉成景點人數統計 Model
                                if (dict.ContainsKey(scenicname))
                                {
                                    // A name seen before gets this row's counters added to its
                                    // existing total.
                                    IntegratedArea integrateArea = dict[scenicname];
                                    integrateArea.count += quota;
                                    integrateArea.turnover += turnoverQuota;
                                    integrateArea.turnoverzero += turnoverQuotaZero;
                                    integrateArea.reentry += reentryQuota;
                                    integrateArea.recount += recountQuota;
                                    integrateArea.fullpricecount += _ticketcount;
                                    
                                    if(turnstile.Count > 0)
                                    {
                                        // Merges turnstile counts key by key: an existing {1:5}
                                        // plus a row's {1:2, 3:4} becomes {1:7, 3:4}.
                                        foreach (KeyValuePair<int, int> pair in turnstile)
                                        {
                                            if (integrateArea.turneffect.ContainsKey(pair.Key) == true)
                                                integrateArea.turneffect[pair.Key] = integrateArea.turneffect[pair.Key] + pair.Value;
                                            else
                                                integrateArea.turneffect.Add(pair.Key, pair.Value);
                                        }
                                    }
                                   
                                }
                                else
                                {
                                    IntegratedArea integrateArea = new IntegratedArea();
                                    integrateArea.scenicname = scenicname;
                                    integrateArea.count = quota;
                                    integrateArea.turnover = turnoverQuota;
                                    integrateArea.turnoverzero = turnoverQuotaZero;
                                    integrateArea.reentry = reentryQuota;
                                    integrateArea.recount = recountQuota;
                                    integrateArea.fullpricecount =_ticketcount;

                                    // The map from this row is stored by reference, and the same
                                    // object is also held by this row's day entry, so later merges
                                    // change what both of them see.
                                    integrateArea.turneffect = turnstile;

                                    dict.Add(scenicname, integrateArea);
                                }
                            }
                            reader.Close();
                        }
                    }
                    sqlite_conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; the method goes on with whatever rows
                // were read, so a failed query still returns status 1 with an empty xAxis and
                // empty data arrays per day.
                MyDeBug.debug(string.Concat("GetIntegratedAreaJSON(ex)", ex.ToString()));
            }

            // Ranks names by total count, highest first; OrderByDescending is stable, so ties keep
            // the order in which dict lists them.
            List<IntegratedArea> listOrder = dict.Values.ToList().OrderByDescending(p => p.count).ToList();

            // xAxis lists every name, not only the top ten, each wrapped in single quotes.
            List<string> xAxis = listOrder.Select(p => string.Format("'{0}'", p.scenicname)).ToList();

            StringBuilder sbdata = new StringBuilder();
            // The chart series is capped at ten names: with 14 names topCount is 10, and with 3 it
            // is 3.
            int topCount = listOrder.Count >= 10 ? 10 : listOrder.Count;

            foreach (DateTime item in listtime)
            {
                sbdata.Append(string.Concat("{\"date\":\"", item.ToString("yyyy/MM/dd"), "\",\"data\":["));

                StringBuilder sbItem = new StringBuilder();
                for (int i = 0; i < topCount; i++)
                {
                    int value = 0;
                    // A day entry matches only on exact DateTime equality with the calendar day
                    // and on the same name; with no match the value stays 0.
                    if (listAllDay.Any(p => p.date == item && p.scenicname == listOrder[i].scenicname))
                        value = listAllDay.Find(p => p.date == item && p.scenicname == listOrder[i].scenicname).count;

                    // Names are escaped with JavaScriptStringEncode before going into the JSON
                    // string, and every item ends with a comma that is trimmed below.
                    sbItem.Append(string.Concat("{\"name\":\"", HttpUtility.JavaScriptStringEncode(listOrder[i].scenicname), "\",\"value\":", value.ToString(), "},"));
                }

                // Drops the trailing comma; when topCount is 0 the day's data array stays empty.
                if (sbItem.Length > 0)
                    sbItem.Remove(sbItem.Length - 1, 1);

                sbdata.Append(sbItem.ToString());
                sbdata.Append("]},");
            }

            // Drops the comma after the last day object; an empty date list gives an empty
            // dataSource.
            if (sbdata.Length > 0)
                sbdata.Remove(sbdata.Length - 1, 1);

            string xAxisStr = string.Join(",", xAxis);
            // Doubled braces in the format string produce literal JSON braces, and the doubled
            // quotes inside the verbatim string produce single quote marks.
            return string.Format(@" {{""status"":""1"",""description"":"""",""xAxis"":[{0}],""dataSource"":[{1}]}}", xAxisStr, sbdata.ToString());
        }
        #endregion


        #region 每日平均人次

        /// <summary>
        /// Runs SyncIntegratedAreaData for each day from PublicClass.GetDateList, in list order,
        /// one call per day.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncIntegratedAreaData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            List<DateTime> listtime = PublicClass.GetDateList(dtStart, dtEnd);

            foreach (var item in listtime)
            {
                // Cancellation is checked only between days, so a day already being synced
                // finishes; after the break the remaining days are skipped, and nothing is
                // returned to say how far the loop got.
                if (worker.CancellationPending == false)
                {
                    SyncIntegratedAreaData(item, worker);
                }
                else
                {
                    break;
                }
            }
        }

        #endregion
    }
}
