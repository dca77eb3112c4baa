/*
 * Reads the per-domain traffic rows of TBL_FLUX_DATA from the local SQLite cache for a date range
 * and turns them into a JSON grid of daily page views per domain. Each row feeds two structures: a
 * per-day record, kept only when its DT parses, and a per-domain running total merged by domain
 * name. The totals are ranked by GetHash in descending order. Their ToString text becomes the
 * column definitions, and the first ten ranked domains become the value fields of each day's row.
 * Every calendar day in the range gets a row, with 0 where no record exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 시청자 현황 기준 데이터
    /// </summary>
    public partial class FluxData
    {
        /// <summary>
        /// string 시구간기준탭의 기준 데이터
        /// </summary>
        /// <param name="dtStart">string 시작시간</param>
        /// <param name="dtEnd">string 종료시간</param>
        /// <returns>string 기준 데이터</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDomainVisitorsJSON(DateTime dtStart, DateTime dtEnd,BackgroundWorker worker )
        {
            string domainVisitors = "";


            FluxData.DomainVisitorsList list = new FluxData.DomainVisitorsList();

            StringBuilder sbQuery = new StringBuilder();
            // Both bounds are inclusive and are passed as parameters rather than concatenated into
            // the SQL text.
            sbQuery.Append(" SELECT  DOMAIN, CID, CIP, DT, PV, VISIT, IP_CNT, CID_CNT ");
            sbQuery.Append(" FROM   TBL_FLUX_DATA");
            sbQuery.Append(" WHERE DT >= @DtStart ");
            sbQuery.Append(" AND   DT <= @DtEnd ");

            SQLiteParameter[] sqlParams = {
                new SQLiteParameter("@DtStart", DbType.Date) 
                ,new SQLiteParameter("@DtEnd", DbType.Date) 
            };
            sqlParams[0].Value = dtStart;
            sqlParams[1].Value = dtEnd;

            // Keyed by domain name, so rows for the same domain on different days collapse into
            // one entry whose counts are summed.
            Dictionary<string, FluxData.DomainVisitors> temp = new Dictionary<string, FluxData.DomainVisitors>();
            // One entry per dated row; the grid below reads page views from here, not from the
            // totals.
            List<FluxData.DomainVisitorsDay> listDay = new List<FluxData.DomainVisitorsDay>();

            try
            {
                string dbPath = PublicClass.GetCacheFile();
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbPath)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = sbQuery.ToString();
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter param in sqlParams) cmd.Parameters.Add(param);

                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string domain = reader["DOMAIN"].ToString();
                                // Empty or whitespace-only domains are grouped under the
                                // placeholder label, so they share one total and one column.
                                if (domain == null || domain.Trim().Length == 0) domain = "(없음)";

                                int cidCount = 0;
                                int pageView = 0;
                                int visit = 0;
                                int ipCount = 0;
                                // TryParse leaves 0 on empty or non-numeric text, so a bad count
                                // adds nothing instead of throwing.
                                int.TryParse(reader["CID_CNT"].ToString(), out cidCount);
                                int.TryParse(reader["PV"].ToString(), out pageView);
                                int.TryParse(reader["VISIT"].ToString(), out visit);
                                int.TryParse(reader["IP_CNT"].ToString(), out ipCount);

                                string cids = reader["CID"].ToString();
                                string ips = reader["CIP"].ToString();
                                string date = reader["DT"].ToString();

                                DateTime day = DateTime.MinValue;
                                // An empty or unparseable DT leaves the value at MinValue, which
                                // marks the row as undated.
                                if (date.Length > 0) DateTime.TryParse(date, out day);

                                // Undated rows still count toward the domain totals below but
                                // produce no daily record, so they never show up as grid values.
                                if (day != DateTime.MinValue)
                                {
                                    FluxData.DomainVisitorsDay dayItem = new FluxData.DomainVisitorsDay();
                                    dayItem.Date = day;
                                    dayItem.Domain = domain;
                                    dayItem.listCid = new List<string>();
                                    dayItem.listIP = new List<string>();
                                    // CID and CIP hold '|' separated lists; empty pieces are
                                    // dropped, and duplicates are removed a few lines later.
                                    if (cids != null && cids.Trim().Length > 0) dayItem.listCid.AddRange(cids.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    if (ips != null && ips.Trim().Length > 0) dayItem.listIP.AddRange(ips.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    dayItem.CidCount = cidCount;
                                    dayItem.Visit = visit;
                                    dayItem.IpCount = ipCount;
                                    dayItem.PV = pageView;
                                    dayItem.listCid = dayItem.listCid.Distinct().ToList();
                                    dayItem.listIP = dayItem.listIP.Distinct().ToList();
                                    listDay.Add(dayItem);
                                }

                                // Counts are plain sums of the per-row counts, while the id and IP
                                // lists are merged and deduplicated. CidCount and IpCount can
                                // therefore differ from the number of distinct entries in the
                                // lists.
                                if (temp.ContainsKey(domain))
                                {
                                    FluxData.DomainVisitors pv = temp[domain];
                                    pv.CidCount += cidCount;
                                    pv.Visit += visit;
                                    pv.IpCount += ipCount;
                                    pv.PV += pageView;
                                    if (cids != null && cids.Trim().Length > 0) temp[domain].listCid.AddRange(cids.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    if (ips != null && ips.Trim().Length > 0) temp[domain].listIP.AddRange(ips.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    // Deduplicating after each merge keeps repeated ids and
                                    // addresses from accumulating across days.
                                    temp[domain].listCid = temp[domain].listCid.Distinct().ToList();
                                    temp[domain].listIP = temp[domain].listIP.Distinct().ToList();
                                }
                                else
                                {
                                    FluxData.DomainVisitors pv = new FluxData.DomainVisitors();
                                    pv.Domain = domain;
                                    pv.listCid = new List<string>();
                                    pv.listIP = new List<string>();
                                    if (cids != null && cids.Trim().Length > 0) pv.listCid.AddRange(cids.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    if (ips != null && ips.Trim().Length > 0) pv.listIP.AddRange(ips.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    pv.CidCount = cidCount;
                                    pv.Visit = visit;
                                    pv.IpCount = ipCount;
                                    pv.PV = pageView;
                                    pv.listCid = pv.listCid.Distinct().ToList();
                                    pv.listIP = pv.listIP.Distinct().ToList();
                                    temp.Add(domain, pv);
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
                // The error is only written to debug output; execution continues and builds the
                // JSON from whatever rows were read before the failure.
                Debug.WriteLine("GetDomainVisitorsJSON : " + ex.ToString());
            }
            // The descending GetHash order decides which domains fall into the first ten data
            // columns; the list itself keeps every domain.
            list.listOrder = temp.Values.ToList<FluxData.DomainVisitors>().OrderByDescending(p => p.GetHash()).ToList();

            // Column definitions are built from every ranked domain, not only the first ten.
            string columns = String.Join(",", list.listOrder.Select(c => c.ToString()).ToArray());

            // Returns every calendar day from one bound to the other, inclusive, as midnight
            // values.
            Func<DateTime, DateTime, List<DateTime>> processDate = (dtOne, dtTwo) =>
            {
                List<DateTime> listDate = new List<DateTime>();
                int i = 0;
                // The round trip through date-only text drops the time of day. Each generated day
                // is then a midnight value, which the per-day lookup compares against the parsed
                // DT.
                DateTime dt1 = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime dt2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                // Reversed bounds are swapped, so the list is always ascending.
                if (dt1 > dt2)
                {
                    DateTime temporary = dt1;
                    dt1 = dt2;
                    dt2 = temporary;
                }

                // A start late on one day and an end early two days later yields three dates,
                // because both ends are truncated to midnight before the inclusive loop.
                while (dt2 >= dt1)
                {
                    i++;
                    if (!listDate.Contains(dt1)) listDate.Add(dt1);
                    dt1 = dt1.AddDays(1);
                }

                return listDate;
            };

            var periods = processDate(dtStart, dtEnd);

            StringBuilder sbSQL = new StringBuilder();
            // For example, 14 domains give 10 value fields per row, and 4 domains give 4.
            int columnCount = list.listOrder.Count >= 10 ? 10 : list.listOrder.Count;

            foreach (var item in periods)
            {
                // Each day opens an object whose dt key matches the id of the fixed date column.
                sbSQL.Append("{\"dt\":\"" + item.ToString("yyyy-MM-dd") + "\",");

                StringBuilder sbRow = new StringBuilder();
                for (int i = 0; i < columnCount; i++)
                {
                    FluxData.DomainVisitors order = list.listOrder[i];
                    int visitors = 0;
                    // Dates must be equal exactly, including time of day. Find returns the first
                    // match, so when several rows share a domain and day, only the first row's PV
                    // is shown.
                    if (listDay.Any(d => d.Date == item && d.Domain == order.Domain))
                    {
                        visitors = listDay.Find(d => d.Date == item && d.Domain == order.Domain).PV;
                    }
                    // Values are written as JSON strings, keyed by the raw domain name.
                    sbRow.Append("\"" + order.Domain + "\":\"" + visitors.ToString() + "\",");
                }

                // Removes the comma after the last field. With no domains the row is empty, and
                // the object holds only dt.
                if (sbRow.Length > 0) sbRow.Remove(sbRow.Length - 1, 1);
                sbSQL.Append(sbRow.ToString());
                sbSQL.Append("},");
            }

            bool isSQL= sbSQL.Length > 0; 

            // Removes the comma after the last day object so the data array closes cleanly.
            if(isSQL) sbSQL.Remove(sbSQL.Length - 1, 1);

            // The date column always comes first, followed by the domain column text and then the
            // daily row objects.
            domainVisitors = "{"
                            + "    \"columns\" : ["
                            + "        {\"id\":\"dt\" , \"name\":\"일자\", \"toSum\" : \"false\", \"align\":\"center\", \"maxlength\":\"\"}"
                            + "       " + columns
                            + "    ],"
                            + "    \"data\" : ["
                            + "        " + sbSQL.ToString()
                            + "    ]"
                            + "}";

            return domainVisitors;
        }


    }
}
