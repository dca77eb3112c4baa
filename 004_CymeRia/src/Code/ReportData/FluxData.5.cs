/*
 * Builds a per-day chart payload of link counts from the SQLite cache file. GetSourveVisitorsJSON
 * reads T_Event rows whose local date falls in the requested range, each with two sums looked up
 * from S_EVENT and S_IP. Each row is kept twice: as a per-day entry in listDays, and folded into a
 * per-link total in dictLinks. The totals are ranked by countCid, and for every calendar day in
 * the range the method emits up to ten link/value pairs. Each value is looked up in listDays, with
 * 0 used where no entry matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        /// <summary>
        /// Any exception while reading is written to the console and swallowed. The JSON is then
        /// still built from whatever rows were read before the failure, and every day of the range
        /// still gets a row.
        /// </summary>
        public string GetSourveVisitorsJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            var listOrder = new List<SourceVisitors>();
            var query = new StringBuilder();
            // countCid sums S_EVENT.Count for the event's local day and the first ANALYTICS ID
            // whose ID_BASE equals IDMEMVAL with type 2 and value type 3. countIP sums S_IP.Count
            // for that day and IDMEMVAL directly. IFNULL turns a missing sum into 0, and BETWEEN
            // makes both ends of the range inclusive.
            query.Append("SELECT e.MyAllValues AS link, IFNULL((select sum(s.Count) FROM S_EVENT s WHERE s.KEY=DATE(e.LogTime1,'localtime') AND s.ID=(SELECT ID FROM ANALYTICS a WHERE a.ID_BASE = e.IDMEMVAL AND a.FK_ID_TYPE = 2 AND a.FK_ID_VALUE_TYPE = 3 LIMIT 1)),0) AS countCid, IFNULL((select sum(i.Count) FROM S_IP i WHERE i.KEY=DATE(e.LogTime1,'localtime') AND i.ID=e.IDMEMVAL),0) as countIP, DATE(e.LogTime1,'localtime') as dt, e.LogIPGen AS ip from T_Event e WHERE DATE(e.LogTime1,'localtime') between @dtStart and @dtEnd");

            var parameters = new[]
            {
                new SQLiteParameter("@dtStart", DbType.Date),
                new SQLiteParameter("@dtEnd", DbType.Date)
            };
            parameters[0].Value = dtStart;
            parameters[1].Value = dtEnd;

            // dictLinks holds one aggregate per distinct link text. listDays holds one entry per
            // row with a readable date, so the same link and day can appear in it more than once.
            var dictLinks = new Dictionary<string, SourceVisitors>();
            var listDays = new List<SourceVisitorsDay>();

            try
            {
                string dbFile = PublicClass.GetCacheFile();
                using (var connection = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbFile)))
                {
                    connection.Open();
                    using (var command = new SQLiteCommand(connection))
                    {
                        command.CommandText = query.ToString();
                        command.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in parameters) command.Parameters.Add(parameter);

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string link = reader["link"].ToString();
                                // Blank or whitespace-only links are grouped under "(none)". A
                                // NULL column yields an empty string from ToString, so NULL links
                                // land there too.
                                if (link == null || link.Trim().Length == 0)
                                    link = "(none)";

                                int countCid = 0;
                                int countIP = 0;
                                int countClick = 0;
                                int countVisit = 0;
                                // TryParse leaves the count at 0 when the text is not an integer.
                                int.TryParse(reader["countCid"].ToString(), out countCid);
                                int.TryParse(reader["countIP"].ToString(), out countIP);
                                int.TryParse(reader["countClick"].ToString(), out countClick);
                                int.TryParse(reader["countVisit"].ToString(), out countVisit);

                                string cids = reader["cid"].ToString();
                                string ips = reader["ip"].ToString();
                                string date = reader["dt"].ToString();

                                // A row whose dt is empty or unparseable keeps MinValue and gets
                                // no per-day entry. Its counts are still added to the link totals
                                // below.
                                DateTime day = DateTime.MinValue;
                                if (date.Length > 0)
                                    DateTime.TryParse(date, out day);

                                if (day != DateTime.MinValue)
                                {
                                    var visitorsDay = new SourceVisitorsDay();
                                    visitorsDay.date = day;
                                    visitorsDay.link = link;
                                    visitorsDay.listCid = new List<string>();
                                    visitorsDay.listIP = new List<string>();
                                    // The text is split on '|' with empty pieces dropped, then
                                    // deduplicated a few lines below, so "a||b|a" becomes [a, b].
                                    if (cids != null && cids.Trim().Length > 0)
                                        visitorsDay.listCid.AddRange(cids.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    if (ips != null && ips.Trim().Length > 0)
                                        visitorsDay.listIP.AddRange(ips.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    visitorsDay.countCid = countCid;
                                    visitorsDay.countClick = countClick;
                                    visitorsDay.countVisit = countVisit;
                                    visitorsDay.countIP = countIP;
                                    visitorsDay.listCid = visitorsDay.listCid.Distinct().ToList();
                                    visitorsDay.listIP = visitorsDay.listIP.Distinct().ToList();
                                    listDays.Add(visitorsDay);
                                }

                                // Counts are summed across rows of the same link. The lists are
                                // appended and then deduplicated again on every row, so listCid
                                // and listIP stay distinct per link.
                                if (dictLinks.ContainsKey(link))
                                {
                                    dictLinks[link].countCid += countCid;
                                    dictLinks[link].countClick += countClick;
                                    dictLinks[link].countVisit += countVisit;
                                    dictLinks[link].countIP += countIP;
                                    if (cids != null && cids.Trim().Length > 0)
                                        dictLinks[link].listCid.AddRange(cids.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    if (ips != null && ips.Trim().Length > 0)
                                        dictLinks[link].listIP.AddRange(ips.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    dictLinks[link].listCid = dictLinks[link].listCid.Distinct().ToList();
                                    dictLinks[link].listIP = dictLinks[link].listIP.Distinct().ToList();
                                }
                                else
                                {
                                    var visitors = new SourceVisitors();
                                    visitors.link = link;
                                    visitors.listCid = new List<string>();
                                    visitors.listIP = new List<string>();
                                    if (cids != null && cids.Trim().Length > 0)
                                        visitors.listCid.AddRange(cids.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    if (ips != null && ips.Trim().Length > 0)
                                        visitors.listIP.AddRange(ips.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    visitors.countCid = countCid;
                                    visitors.countClick = countClick;
                                    visitors.countVisit = countVisit;
                                    visitors.countIP = countIP;
                                    visitors.listCid = visitors.listCid.Distinct().ToList();
                                    visitors.listIP = visitors.listIP.Distinct().ToList();
                                    dictLinks.Add(link, visitors);
                                }
                            }
                            reader.Close();
                        }
                    }
                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error: " + ex);
            }

            // Links are ranked by total countCid, highest first. OrderByDescending is stable, so
            // ties keep the order in which the dictionary's Values enumerate them.
            listOrder = dictLinks.Values.ToList().OrderByDescending(p => p.countCid).ToList();

            // This lists every link in rank order, not only the ten that get columns below.
            var orderBY = string.Join(",", listOrder.Select(p => p.link));

            // Both ends are cut to midnight by formatting and reparsing, and swapped if given in
            // reverse. Every day from first to last inclusive is returned, so a start on day 3 and
            // an end on day 5 yield days 3, 4 and 5.
            Func<DateTime, DateTime, List<DateTime>> incrementDate = (dtOne, dtTwo) =>
            {
                var dates = new List<DateTime>();
                var first = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                var last = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                if (first > last)
                {
                    var temp = first;
                    first = last;
                    last = temp;
                }
                for (; last >= first; first = first.AddDays(1d))
                {
                    if (!dates.Contains(first)) dates.Add(first);
                }
                return dates;
            };

            var listDates = incrementDate(dtStart, dtEnd);
            var sb = new StringBuilder();
            // Only the top ten links, or fewer if there are fewer, get a pair in each day's row.
            var count = listOrder.Count < 10 ? listOrder.Count : 10;
            foreach (var item in listDates)
            {
                sb.Append("[\"" + item.ToString("yyyy-MM-dd") + "\",");
                var sb2 = new StringBuilder();

                for (int i = 0; i < count; i++)
                {
                    int value = 0;
                    // Parsed "yyyy-MM-dd" dates carry no time, so they compare equal to these
                    // midnight days. Only the first matching entry's countCid is used. A link with
                    // several rows on one day shows just one of them here, while its total counts
                    // them all.
                    if (listDays.Any(p => p.link == listOrder[i].link && p.date == item))
                        value = listDays.Find(p => p.link == listOrder[i].link && p.date == item).countCid;

                    sb2.Append("[\"" + listOrder[i].link + "\"," + value + "],");
                }

                // The trailing comma after the last pair is removed.
                if (sb2.Length > 0) sb2.Remove(sb2.Length - 1, 1);
                sb.Append(sb2.ToString());
                sb.Append("],");
            }

            // The trailing comma after the last day's row is removed.
            if (sb.Length > 0) sb.Remove(sb.Length - 1, 1);

            // The result has the form {"links":[…],"rows":[["day",["link",n],…],…]}, with one row
            // per day in date order.
            return "{\"links\":[" + orderBY + "],\"rows\":[" + sb + "]}";
        }
    }
}
