/*
 * Turns visitor statistics fetched through sbkdatacode into URL-encoded, JSON-like array text for
 * charts, sums selected statistics into FluxParam rows, and lays those rows out in an NPOI
 * worksheet. Methods that take a FluxTime treat type 0 as a month report: YearTimeLimit expands
 * the begin and end dates into month starts, and each month is queried on its own. Other types,
 * and the overloads without a time argument, request a single batch of records with no date list.
 * The source, domain and area reports share one pattern: pick one entry per key, then emit four
 * series per key, with a 0 wherever a period lacks that key. Every text result is built by string
 * concatenation and passed through PublicClass.UrlEncode as the last step.
 */
using CymeRia.Code.ReportModel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        /// <summary>
        /// 按天流量数据
        /// </summary>
        /// <param name="datacode"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetFluxTimeData(string datacode, FluxTime time)
        {
            // json collects the rows; when no row is added it stays empty and UrlEncode receives
            // the empty text.
            string json = @"";
            // Both bounds are parsed before the branch, although only the type 0 branch reads
            // them.
            var dtOne = PublicClass.StringToDateTime(time.begin_date);
            var dtTwo = PublicClass.StringToDateTime(time.end_date);
            // Type 0 reports by month, using the month starts from YearTimeLimit; any other type
            // reads one batch whose sdate values are passed to GetTimeName as hours.
            if (time.type == 0)
            {
                var listTimes = YearTimeLimit(time, dtOne, dtTwo);
                // Selector 86 and the whole month list go to sbkdatacode in one call; each
                // returned record becomes one chart row.
                var listVisitors = sbkdatacode.GetFluxTimeData(datacode, 86, listTimes, 0);
                if (listVisitors.Count > 0)
                {
                    foreach (var p in listVisitors)
                    {
                        // Each row is seven one-element arrays: date, visitors, views, jumps, stay
                        // time, then the distinct CID count and the distinct IP count. For a
                        // record whose listCid holds a, a, b the sixth array is [2]. Values are
                        // concatenated unquoted, so sdate appears exactly as its string form.
                        json += @"[[" + p.sdate + @"],[" + p.visitorcount + @"],[" + p.cpvCount + @"],[" + p.cpvJump + @"],[" + p.staytime + @"],[" + p.listCid.Distinct().ToList().Count + @"],[" + p.listIP.Distinct().ToList().Count + @"]],";
                    }
                    // Drops the comma after the last row; the Count check above means this never
                    // runs on an empty string.
                    json = json.Substring(0, json.Length - 1);
                }
            }
            else
            {
                // Begin and end are compared as raw strings: equal text selects 72 and different
                // text selects 73 in the query below.
                bool bMonth = time.begin_date == time.end_date;
                // Builds the x-axis label for an hour. Hour 9 gives 9时10时; hour 23 is matched
                // first and returns its own fixed label, so the general branch only sees hours
                // below 23.
                Func<int, string> GetTimeName = (nTimeHour) =>
                {
                    if (nTimeHour == 23)
                    {
                        return "23时~22时";
                    }
                    else
                    {
                        return nTimeHour + "时" + ((nTimeHour + 1) == 24 ? 0 : (nTimeHour + 1)) + "时";
                    }
                };
                // No date list is passed here, so the selector alone decides which records come
                // back.
                var listVisitors = sbkdatacode.GetFluxTimeData(datacode, bMonth ? 72 : 73, null, 0);
                foreach (var p in listVisitors)
                {
                    // Flat row: the quoted hour label followed by six numbers. A record at hour 9
                    // with 12 visitors, 30 views, 4 jumps, stay 95, 10 CIDs and 11 IPs gives
                    // ["9时10时",12,30,4,95,10,11].
                    json += @"[""" + GetTimeName(p.sdate) + @"""," + p.visitorcount + @"," + p.cpvCount + @"," + p.cpvJump + @"," + p.staytime + @"," + p.listCid.Distinct().ToList().Count + @"," + p.listIP.Distinct().ToList().Count + @"],";
                }
                // Trims only when at least one row was written, so an empty batch returns an empty
                // encoded string.
                if (json.Length > 0)
                    json = json.Substring(0, json.Length - 1);
            }

            // Encoding runs once on the finished text, after the separator has been trimmed from
            // the plain string.
            return PublicClass.UrlEncode(json);
        }

        /// <summary>
        /// 按天流量数据
        /// </summary>
        /// <param name="datacode"></param>
        /// <param name="listTimes"></param>
        /// <returns></returns>
        public string GetFluxDayData(string datacode, List<FluxDayTime> listTimes)
        {
            // Builds rows from the caller's list alone; no query is made in this method.
            string json = @"";
            
            // Rows keep the order of listTimes; an empty list yields an empty encoded string.
            foreach(var p in listTimes)
            {
                // Dates print as yyyy-MM-dd inside quotes, followed by visitors, views, jumps,
                // stay time and the distinct CID and IP counts; repeated CIDs or IPs are counted
                // once.
                json += @"[""" + p.sdate.ToString("yyyy-MM-dd") + @"""," + p.visitorcount + @"," + p.cpvCount + @"," + p.cpvJump + @"," + p.staytime + @"," + p.listCid.Distinct().ToList().Count + @"," + p.listIP.Distinct().ToList().Count + @"],";
            }
            // Removes the final comma only when at least one row exists.
            if (json.Length > 0)
                json = json.Substring(0, json.Length - 1);
            return PublicClass.UrlEncode(json);
        }

        /// <summary>
        /// 24小时流量来源
        /// </summary>
        /// <param name="datacode"></param> 
        /// <returns></returns>
        public string GetFluxHourSourceData(string datacode)
        {
            // Produces four series per traffic source over the records returned for selector 73,
            // one value per record in the order the records came back.
            string json = @"";
            var listVisitors = sbkdatacode.GetFluxTimeData(datacode, 73, null, 0);
            List<SourceVisitors> listOrder = new List<SourceVisitors>();
            // First pass: keep one representative record per source name, taken from whichever
            // record lists it first.
            foreach (var day in listVisitors)
            {
                // Distinct uses the equality defined for SourceVisitors; the Exists check below is
                // what keeps a single entry per source string.
                var listDistinct = day.listSourceVisitors.Distinct().ToList();
                foreach(var p in listDistinct)
                {
                    // Only the first record seen for a source is kept; later records with the same
                    // name are skipped here and read again in the second pass.
                    if (!listOrder.Exists(x => x.source == p.source))
                        listOrder.Add(p);
                }
            }
            // Series order follows the visitorcount of the representative record kept for each
            // source, highest first.
            listOrder = listOrder.OrderByDescending(x => x.visitorcount).ToList();
            // Second pass: for each source walk every record, so all four series of a source hold
            // exactly listVisitors.Count values.
            foreach (var p in listOrder)
            {
                string visitorcounts = "";
                string cpvCounts = "";
                string cpvJumps = "";
                string staytimes = "";
                foreach (var day in listVisitors)
                {
                    // Looks the source up inside this one record; FirstOrDefault cannot return
                    // null in the branch below because the Count check has already found a match.
                    var temp = day.listSourceVisitors.Where(x => x.source == p.source);
                    if (temp.Count() > 0)
                    {
                        visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                        cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                        cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                        staytimes += temp.FirstOrDefault().staytime + @",";
                    }
                    else
                    {
                        // A record without this source contributes 0 to keep every series aligned
                        // with record positions. With three records where only the second lists
                        // the source, the visitor series reads 0,n,0.
                        visitorcounts += "0,";
                        cpvCounts += "0,";
                        cpvJumps += "0,";
                        staytimes += "0,";
                    }
                }
                // Strips the trailing comma; the string is never empty here, because listOrder
                // only has entries when listVisitors has at least one record.
                visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                staytimes = staytimes.Substring(0, staytimes.Length - 1);

                // Emits four entries per source: a label of source name plus metric suffix, the
                // value array, and a trailing 1 for the three counts or 2 for stay time. Source X
                // over two records with 5 and 7 visitors starts with ["X访客数",[5,7],1].
                json += @"[""" + p.source + @"访客数"",[" + visitorcounts + @"],1]," +
                            @"[""" + p.source + @"浏览量"",[" + cpvCounts + @"],1]," +
                            @"[""" + p.source + @"跳出"",[" + cpvJumps + @"],1]," +
                            @"[""" + p.source + @"停留时间"",[" + staytimes + @"],2],";
            }
            
            // No sources means no groups, so an empty string is encoded.
            return PublicClass.UrlEncode(json);
        }

        /// <summary>
        /// 按天流量来源数据
        /// </summary>
        /// <param name="datacode"></param> 
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetFluxHourSourceData(string datacode, FluxTime time)
        {
            // Month mode queries source data once per month start; every other type repeats the
            // batch logic of the one-argument overload.
            string json = @"";

            var dtOne = PublicClass.StringToDateTime(time.begin_date);
            var dtTwo = PublicClass.StringToDateTime(time.end_date);
            // type 0 selects month-by-month source data; any other value takes the batch branch.
            if (time.type == 0)
            {
                // The month list also fixes the number and order of values in every series built
                // below.
                var listTimes = YearTimeLimit(time, dtOne, dtTwo);
                List<SourceVisitorsDay> listVisitors = new List<SourceVisitorsDay>();
                foreach (var item in listTimes)
                {
                    // Selector 100 with a single month start per call.
                    var temp2 = sbkdatacode.GetFluxTimeData(datacode, 100, item, 0);
                    if (temp2.Count > 0)
                    {
                        // Only temp2[0] is read; any further records returned for the same month
                        // are ignored.
                        var sourceVisitors = temp2[0].listSourceVisitors;
                        foreach(var p in sourceVisitors)
                        {
                            // Copies each source's metrics and stamps them with the month, so the
                            // series loop can match on both date and source.
                            listVisitors.Add(new SourceVisitorsDay()
                            {
                                sdate = item,
                                source = p.source,
                                visitorcount = p.visitorcount,
                                cpvCount = p.cpvCount,
                                cpvJump = p.cpvJump,
                                staytime = p.staytime
                            });
                        }
                    }
                }

                // Totals per source across all months: the first record of a source is placed in
                // listOrder, and each later record of that source adds its four metrics onto that
                // entry.
                List<SourceVisitors> listOrder = new List<SourceVisitors>();
                foreach (var p in listVisitors)
                {
                    // Where plus Count scans listOrder once for every record, so the cost grows
                    // with records times sources.
                    var temp = listOrder.Where(x => x.source == p.source);
                    if (temp.Count() > 0)
                    {
                        temp.FirstOrDefault().visitorcount += p.visitorcount;
                        temp.FirstOrDefault().cpvCount += p.cpvCount;
                        temp.FirstOrDefault().cpvJump += p.cpvJump;
                        temp.FirstOrDefault().staytime += p.staytime;
                    }
                    else
                    {
                        listOrder.Add(p);
                    }
                }
                
                // Sources keep the order in which they first appear across the months.
                foreach (var p in listOrder)
                {
                    string visitorcounts = "";
                    string cpvCounts = "";
                    string cpvJumps = "";
                    string staytimes = "";
                    // Walks listTimes rather than the records, so each series has one value per
                    // month even when a month returned nothing.
                    foreach (var t in listTimes)
                    {
                        // Matches month start and source; exact DateTime equality holds because
                        // sdate was copied from the same listTimes entry.
                        var temp = listVisitors.Where(x => x.sdate == t && x.source == p.source);
                        if (temp.Count() > 0)
                        {
                            visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                            cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                            cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                            staytimes += temp.FirstOrDefault().staytime + @",";
                        }
                        else
                        {
                            // A month without this source contributes 0. With months 1 to 3 and
                            // data only in month 2 the series reads 0,n,0.
                            visitorcounts += "0,";
                            cpvCounts += "0,";
                            cpvJumps += "0,";
                            staytimes += "0,";
                        }
                    }
                    // listTimes is non-empty whenever this loop runs, since sources exist only
                    // after at least one month was queried, so there is always a comma to remove.
                    visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                    cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                    cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                    staytimes = staytimes.Substring(0, staytimes.Length - 1);

                    // Same four-entry layout as the batch reports, with 1 after the count series
                    // and 2 after stay time.
                    json += @"[""" + p.source + @"访客数"",[" + visitorcounts + @"],1],[""" + p.source + @"浏览量"",[" + cpvCounts + @"],1],[""" + p.source + @"跳出"",[" + cpvJumps + @"],1],[""" + p.source + @"停留时间"",[" + staytimes + @"],2],";
                }
            }
            else
            {
                // Batch branch: selector 73 and no date list, the same steps as the one-argument
                // overload.
                var listVisitors = sbkdatacode.GetFluxTimeData(datacode, 73, null, 0);
                List<SourceVisitors> listOrder = new List<SourceVisitors>();
                foreach (var day in listVisitors)
                {
                    var listDistinct = day.listSourceVisitors.Distinct().ToList();
                    foreach (var p in listDistinct)
                    {
                        if (!listOrder.Exists(x => x.source == p.source))
                            listOrder.Add(p);
                    }
                }
                // Ordered by the visitorcount of the first record kept for each source, highest
                // first.
                listOrder = listOrder.OrderByDescending(x => x.visitorcount).ToList();
                foreach (var p in listOrder)
                {
                    string visitorcounts = "";
                    string cpvCounts = "";
                    string cpvJumps = "";
                    string staytimes = "";
                    // One value per returned record, 0 where the record does not list the source.
                    foreach (var day in listVisitors)
                    {
                        var temp = day.listSourceVisitors.Where(x => x.source == p.source);
                        if (temp.Count() > 0)
                        {
                            visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                            cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                            cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                            staytimes += temp.FirstOrDefault().staytime + @",";
                        }
                        else
                        {
                            visitorcounts += "0,";
                            cpvCounts += "0,";
                            cpvJumps += "0,";
                            staytimes += "0,";
                        }
                    }
                    // Each string holds at least one value here, so removing the last character
                    // only drops a comma.
                    visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                    cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                    cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                    staytimes = staytimes.Substring(0, staytimes.Length - 1);

                    json += @"[""" + p.source + @"访客数"",[" + visitorcounts + @"],1],[""" + p.source + @"浏览量"",[" + cpvCounts + @"],1],[""" + p.source + @"跳出"",[" + cpvJumps + @"],1],[""" + p.source + @"停留时间"",[" + staytimes + @"],2],";
                }
            }
            // Both branches end here; no sources in either branch yields an empty string before
            // encoding.
            return PublicClass.UrlEncode(json);
        }

        /// <summary>
        /// Lists the first day of every month from the earlier bound's month through the later
        /// bound's month, inclusive. Days are dropped by formatting as yyyy-MM-01 and parsing back,
        /// so a begin on day 15 of month 3 and an end on day 20 of month 5 give the first days of
        /// months 3, 4 and 5. Equal months give a single entry.
        /// </summary>
        private List<DateTime> YearTimeLimit(FluxTime time, DateTime dtOne, DateTime dtTwo)
        {
            List<DateTime> listTimes = new List<DateTime>();
            int nCount = 0;
            DateTime dtTime = Convert.ToDateTime(dtOne.ToString("yyyy-MM-01"));
            DateTime dtTimeTwo = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-01"));
            // Swaps reversed bounds so the loop always runs forward; without the swap a reversed
            // range would produce an empty list.
            if (dtTime > dtTimeTwo)
            {
                var temp = dtTime;
                dtTime = dtTimeTwo;
                dtTimeTwo = temp;
            }
            // Inclusive bound: the later month start itself is added. AddMonths(1) on the first of
            // a month lands on the first of the next month, so no month is skipped.
            while (dtTimeTwo >= dtTime)
            {
                nCount++;
                if (!listTimes.Contains(dtTime)) listTimes.Add(dtTime);
                dtTime = dtTime.AddMonths(1);
            }
            return listTimes;
        }


        /// <summary>
        /// 按天流量来源数据
        /// </summary>
        /// <param name="datacode"></param>
        /// <param name="listTimes"></param>
        /// <returns></returns>
        public string GetFluxDaySourceData(string datacode, List<DateTime> listTimes)
        {
            // Same pipeline as the type 0 branch of the FluxTime overload, but the caller's dates
            // are queried as given, with no reduction to month starts.
            string json = @"";
            List<SourceVisitorsDay> listVisitors = new List<SourceVisitorsDay>();
            foreach (var item in listTimes)
            {
                // One selector-100 query per supplied date; only the first returned record's
                // source list is read.
                var temp = sbkdatacode.GetFluxTimeData(datacode, 100, item, 0);
                if (temp.Count > 0)
                {
                    var sourceVisitors = temp[0].listSourceVisitors;
                    foreach(var p in sourceVisitors)
                    {
                        // Stamps each copy with the queried date, so later matching uses the
                        // caller's DateTime values exactly, time of day included.
                        listVisitors.Add(new SourceVisitorsDay()
                        {
                            sdate = item,
                            source = p.source,
                            visitorcount = p.visitorcount,
                            cpvCount = p.cpvCount,
                            cpvJump = p.cpvJump,
                            staytime = p.staytime
                        });
                    }
                    
                }
            }

            // Builds one total per source: the first record seen for a source becomes its entry,
            // and each later record for that source adds its four metrics to it.
            List<SourceVisitors> listOrder = new List<SourceVisitors>();
            foreach (var p in listVisitors)
            {
                var temp = listOrder.Where(x => x.source == p.source);
                if (temp.Count() > 0)
                {
                    temp.FirstOrDefault().visitorcount += p.visitorcount;
                    temp.FirstOrDefault().cpvCount += p.cpvCount;
                    temp.FirstOrDefault().cpvJump += p.cpvJump;
                    temp.FirstOrDefault().staytime += p.staytime;
                }
                else
                {
                    listOrder.Add(p);
                }
            }

            // Sources appear in the order they are first met across the supplied dates.
            foreach (var p in listOrder)
            {
                string visitorcounts = "";
                string cpvCounts = "";
                string cpvJumps = "";
                string staytimes = "";
                // One value per supplied date, in list order. A date listed twice is queried
                // twice, and both positions show the first matching record.
                foreach (var t in listTimes)
                {
                    var temp = listVisitors.Where(x => x.sdate == t && x.source == p.source);
                    if (temp.Count() > 0)
                    {
                        visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                        cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                        cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                        staytimes += temp.FirstOrDefault().staytime + @",";
                    }
                    else
                    {
                        // A date with no record for this source contributes 0 so positions stay
                        // aligned with listTimes.
                        visitorcounts += "0,";
                        cpvCounts += "0,";
                        cpvJumps += "0,";
                        staytimes += "0,";
                    }
                }
                // listTimes has at least one date whenever sources exist, so each string ends in a
                // comma that this removes.
                visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                staytimes = staytimes.Substring(0, staytimes.Length - 1);

                // Four entries per source, in the same label, array and trailing 1 or 2 layout as
                // the other source reports.
                json += @"[""" + p.source + @"访客数"",[" + visitorcounts + @"],1],[""" + p.source + @"浏览量"",[" + cpvCounts + @"],1],[""" + p.source + @"跳出"",[" + cpvJumps + @"],1],[""" + p.source + @"停留时间"",[" + staytimes + @"],2],";
            }
            // An empty listTimes leads to no sources and an empty encoded result.
            return PublicClass.UrlEncode(json);
        }


        /// <summary>
        /// 24小时流量受访域名
        /// </summary>
        /// <param name="datacode"></param>
        /// <returns></returns>
        public string GetFluxHourDomainData(string datacode)
        {
            // Domain counterpart of the one-argument source report: selector 74, keyed by the
            // domain string, with the same four-series layout.
            string json = @"";
            // Records come back as a batch without a date list; their order becomes the order of
            // values in every series.
            var listVisitors = sbkdatacode.GetFluxTimeData(datacode, 74, null, 0);
            List<DomainVisitors> listOrder = new List<DomainVisitors>();
            foreach (var day in listVisitors)
            {
                // Distinct uses DomainVisitors equality; uniqueness per domain string comes from
                // the Exists check below.
                var listDistinct = day.listDomainVisitors.Distinct().ToList();
                foreach (var p in listDistinct)
                {
                    // The first record listing a domain becomes its representative; later
                    // duplicates are only read again in the second pass.
                    if (!listOrder.Exists(x => x.domain == p.domain))
                        listOrder.Add(p);
                }
            }
            // Domains are ordered by the visitorcount of their representative record, highest
            // first.
            listOrder = listOrder.OrderByDescending(x => x.visitorcount).ToList();
            // Each domain yields four series, each holding one value per returned record.
            foreach (var p in listOrder)
            {
                string visitorcounts = "";
                string cpvCounts = "";
                string cpvJumps = "";
                string staytimes = "";
                foreach (var day in listVisitors)
                {
                    // FirstOrDefault is only read after the Count check has found a match, so it
                    // never returns null there.
                    var temp = day.listDomainVisitors.Where(x => x.domain == p.domain);
                    if (temp.Count() > 0)
                    {
                        visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                        cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                        cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                        staytimes += temp.FirstOrDefault().staytime + @",";
                    }
                    else
                    {
                        // A record lacking this domain contributes 0, keeping positions aligned
                        // across domains.
                        visitorcounts += "0,";
                        cpvCounts += "0,";
                        cpvJumps += "0,";
                        staytimes += "0,";
                    }
                }
                // At least one record exists whenever a domain does, so a trailing comma is always
                // present to strip.
                visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                staytimes = staytimes.Substring(0, staytimes.Length - 1);
                // Label is the domain plus a metric suffix; the trailing 1 follows the three count
                // series and 2 follows stay time.
                json += @"[""" + p.domain + @"访客数"",[" + visitorcounts + @"],1]," +
                            @"[""" + p.domain + @"浏览量"",[" + cpvCounts + @"],1]," +
                            @"[""" + p.domain + @"跳出"",[" + cpvJumps + @"],1]," +
                            @"[""" + p.domain + @"停留时间"",[" + staytimes + @"],2],";
            }

            // With no domains the encoded result is empty.
            return PublicClass.UrlEncode(json);
        }

        /// <summary>
        /// 按天流量受访域名数据
        /// </summary>
        /// <param name="datacode"></param> 
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetFluxHourDomainData(string datacode, FluxTime time)
        {
            // Month mode fetches domain data per month start with selector 103; other types reuse
            // the selector-74 batch logic.
            string json = @"";

            var dtOne = PublicClass.StringToDateTime(time.begin_date);
            var dtTwo = PublicClass.StringToDateTime(time.end_date);
            // Only type 0 uses the parsed bounds; every other value goes to the batch branch.
            if (time.type == 0)
            {
                // Month starts from YearTimeLimit set the length and order of every series.
                var listTimes = YearTimeLimit(time, dtOne, dtTwo);
                List<DomainVisitorsDay> listVisitors = new List<DomainVisitorsDay>();
                foreach (var item in listTimes)
                {
                    // One query per month start; only the first returned record's domain list is
                    // used.
                    var temp2 = sbkdatacode.GetFluxTimeData(datacode, 103, item, 0);
                    if (temp2.Count > 0)
                    {
                        // Further records returned for the same month are not read.
                        var domainVisitors = temp2[0].listDomainVisitors;
                        foreach (var p in domainVisitors)
                        {
                            // Each copy carries the month so the series loop can pick the value
                            // for a given month and domain.
                            listVisitors.Add(new DomainVisitorsDay()
                            {
                                sdate = item,
                                domain = p.domain,
                                visitorcount = p.visitorcount,
                                cpvCount = p.cpvCount,
                                cpvJump = p.cpvJump,
                                staytime = p.staytime
                            });
                        }
                    }
                }

                // Per-domain totals: the first record of a domain is placed in listOrder, and
                // later records of that domain add their metrics onto that entry.
                List<DomainVisitors> listOrder = new List<DomainVisitors>();
                foreach (var p in listVisitors)
                {
                    // Linear lookup in listOrder for every record; the work grows with records
                    // times domains.
                    var temp = listOrder.Where(x => x.domain == p.domain);
                    if (temp.Count() > 0)
                    {
                        temp.FirstOrDefault().visitorcount += p.visitorcount;
                        temp.FirstOrDefault().cpvCount += p.cpvCount;
                        temp.FirstOrDefault().cpvJump += p.cpvJump;
                        temp.FirstOrDefault().staytime += p.staytime;
                    }
                    else
                    {
                        listOrder.Add(p);
                    }
                }

                // Domains keep the order in which they first appear across the months.
                foreach (var p in listOrder)
                {
                    string visitorcounts = "";
                    string cpvCounts = "";
                    string cpvJumps = "";
                    string staytimes = "";
                    // Iterating listTimes guarantees one value per month even for months with no
                    // data.
                    foreach (var t in listTimes)
                    {
                        // Exact DateTime match works because sdate was copied from the same
                        // listTimes entry.
                        var temp = listVisitors.Where(x => x.sdate == t && x.domain == p.domain);
                        if (temp.Count() > 0)
                        {
                            visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                            cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                            cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                            staytimes += temp.FirstOrDefault().staytime + @",";
                        }
                        else
                        {
                            // Missing month for this domain contributes 0; months 1 to 3 with data
                            // only in month 3 give 0,0,n.
                            visitorcounts += "0,";
                            cpvCounts += "0,";
                            cpvJumps += "0,";
                            staytimes += "0,";
                        }
                    }
                    // listTimes is non-empty whenever a domain exists, so a comma is always there
                    // to remove.
                    visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                    cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                    cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                    staytimes = staytimes.Substring(0, staytimes.Length - 1);

                    // Same four-entry layout as the batch domain report.
                    json += @"[""" + p.domain + @"访客数"",[" + visitorcounts + @"],1],[""" + p.domain + @"浏览量"",[" + cpvCounts + @"],1],[""" + p.domain + @"跳出"",[" + cpvJumps + @"],1],[""" + p.domain + @"停留时间"",[" + staytimes + @"],2],";
                }
            }
            else
            {
                // Batch branch: selector 74 with no date list, the same steps as the one-argument
                // overload.
                var listVisitors = sbkdatacode.GetFluxTimeData(datacode, 74, null, 0);
                List<DomainVisitors> listOrder = new List<DomainVisitors>();
                foreach (var day in listVisitors)
                {
                    var listDistinct = day.listDomainVisitors.Distinct().ToList();
                    foreach (var p in listDistinct)
                    {
                        if (!listOrder.Exists(x => x.domain == p.domain))
                            listOrder.Add(p);
                    }
                }
                // Sorted by the representative record's visitorcount, highest first.
                listOrder = listOrder.OrderByDescending(x => x.visitorcount).ToList();
                foreach (var p in listOrder)
                {
                    string visitorcounts = "";
                    string cpvCounts = "";
                    string cpvJumps = "";
                    string staytimes = "";
                    // One value per returned record, 0 where that record does not list the domain.
                    foreach (var day in listVisitors)
                    {
                        var temp = day.listDomainVisitors.Where(x => x.domain == p.domain);
                        if (temp.Count() > 0)
                        {
                            visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                            cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                            cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                            staytimes += temp.FirstOrDefault().staytime + @",";
                        }
                        else
                        {
                            visitorcounts += "0,";
                            cpvCounts += "0,";
                            cpvJumps += "0,";
                            staytimes += "0,";
                        }
                    }
                    // Each string holds at least one value, so only the trailing comma is cut.
                    visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                    cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                    cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                    staytimes = staytimes.Substring(0, staytimes.Length - 1);
                    // Four entries per domain with the trailing 1 or 2 marker.
                    json += @"[""" + p.domain + @"访客数"",[" + visitorcounts + @"],1],[""" + p.domain + @"浏览量"",[" + cpvCounts + @"],1],[""" + p.domain + @"跳出"",[" + cpvJumps + @"],1],[""" + p.domain + @"停留时间"",[" + staytimes + @"],2],";
                }
            }
            // No domains in either branch yields an empty string before encoding.
            return PublicClass.UrlEncode(json);
        }

        /// <summary>
        /// 按天流量受访域名数据
        /// </summary>
        /// <param name="datacode"></param> 
        /// <param name="listTimes"></param>
        /// <returns></returns>
        public string GetFluxDayDomainData(string datacode, List<DateTime> listTimes)
        {
            // Caller-supplied dates drive the selector-103 queries directly, with no reduction to
            // month starts.
            string json = @"";
            List<DomainVisitorsDay> listVisitors = new List<DomainVisitorsDay>();
            // Dates are queried in list order; that order becomes the value order of every series.
            foreach (var item in listTimes)
            {
                // Only temp[0] is read from each query's result.
                var temp = sbkdatacode.GetFluxTimeData(datacode, 103, item, 0);
                if (temp.Count > 0)
                {
                    // listDomainVisitors of the first returned record supplies the domains for
                    // this date.
                    var domainVisitors = temp[0].listDomainVisitors;
                    foreach (var p in domainVisitors)
                    {
                        // The queried date is stamped on each copy, so matching later is by exact
                        // DateTime.
                        listVisitors.Add(new DomainVisitorsDay()
                        {
                            sdate = item,
                            domain = p.domain,
                            visitorcount = p.visitorcount,
                            cpvCount = p.cpvCount,
                            cpvJump = p.cpvJump,
                            staytime = p.staytime
                        });
                    }

                }
            }

            // Builds one total per domain: the first record seen becomes the entry and later
            // records add their metrics to it.
            List<DomainVisitors> listOrder = new List<DomainVisitors>();
            foreach (var p in listVisitors)
            {
                // Linear search of listOrder for each record.
                var temp = listOrder.Where(x => x.domain == p.domain);
                if (temp.Count() > 0)
                {
                    temp.FirstOrDefault().visitorcount += p.visitorcount;
                    temp.FirstOrDefault().cpvCount += p.cpvCount;
                    temp.FirstOrDefault().cpvJump += p.cpvJump;
                    temp.FirstOrDefault().staytime += p.staytime;
                }
                else
                {
                    listOrder.Add(p);
                }
            }

            // Domains appear in first-seen order across the supplied dates.
            foreach (var p in listOrder)
            {
                string visitorcounts = "";
                string cpvCounts = "";
                string cpvJumps = "";
                string staytimes = "";
                // One position per supplied date; a date listed twice yields two positions showing
                // the first matching record.
                foreach (var t in listTimes)
                {
                    // Matches date and domain; FirstOrDefault is read only after the Count check
                    // finds a match.
                    var temp = listVisitors.Where(x => x.sdate == t && x.domain == p.domain);
                    if (temp.Count() > 0)
                    {
                        visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                        cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                        cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                        staytimes += temp.FirstOrDefault().staytime + @",";
                    }
                    else
                    {
                        // A date without this domain contributes 0 so positions stay aligned with
                        // listTimes.
                        visitorcounts += "0,";
                        cpvCounts += "0,";
                        cpvJumps += "0,";
                        staytimes += "0,";
                    }
                }
                // Non-empty listTimes is implied by any domain existing, so a comma is always
                // stripped.
                visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                staytimes = staytimes.Substring(0, staytimes.Length - 1);

                // Same label, array and marker layout as the other domain reports.
                json += @"[""" + p.domain + @"访客数"",[" + visitorcounts + @"],1],[""" + p.domain + @"浏览量"",[" + cpvCounts + @"],1],[""" + p.domain + @"跳出"",[" + cpvJumps + @"],1],[""" + p.domain + @"停留时间"",[" + staytimes + @"],2],";
            }
            // Empty listTimes means no domains and an empty encoded string.
            return PublicClass.UrlEncode(json);
        }


        /// <summary>
        /// 24小时流量访问地区
        /// </summary>
        /// <param name="datacode"></param> 
        /// <returns></returns>
        public string GetFluxHourAreaData(string datacode)
        {
            // Area counterpart of the one-argument source report: selector 75, keyed by the area
            // string.
            string json = @"";
            // Batch of records without a date list; their order sets the value order of every
            // series.
            var listVisitors = sbkdatacode.GetFluxTimeData(datacode, 75, null, 0);
            List<AreaVisitors> listOrder = new List<AreaVisitors>();
            // First pass keeps one representative record per area.
            foreach (var day in listVisitors)
            {
                // Distinct uses AreaVisitors equality; the Exists check below enforces one entry
                // per area string.
                var listDistinct = day.listAreaVisitors.Distinct().ToList();
                foreach (var p in listDistinct)
                {
                    // Later records naming an already kept area are skipped here and read in the
                    // second pass.
                    if (!listOrder.Exists(x => x.area == p.area))
                        listOrder.Add(p);
                }
            }
            // Areas are ordered by their representative record's visitorcount, highest first.
            listOrder = listOrder.OrderByDescending(x => x.visitorcount).ToList();
            // Second pass builds four series per area, one value per record.
            foreach (var p in listOrder)
            {
                string visitorcounts = "";
                string cpvCounts = "";
                string cpvJumps = "";
                string staytimes = "";
                foreach (var day in listVisitors)
                {
                    // FirstOrDefault is read only after Count has found a match, so it does not
                    // return null there.
                    var temp = day.listAreaVisitors.Where(x => x.area == p.area);
                    if (temp.Count() > 0)
                    {
                        visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                        cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                        cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                        staytimes += temp.FirstOrDefault().staytime + @",";
                    }
                    else
                    {
                        // A record without this area contributes 0 to keep positions aligned.
                        visitorcounts += "0,";
                        cpvCounts += "0,";
                        cpvJumps += "0,";
                        staytimes += "0,";
                    }
                }
                // A record exists whenever an area does, so each string ends with a comma to
                // strip.
                visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                staytimes = staytimes.Substring(0, staytimes.Length - 1);

                // Area name plus metric suffix, value array, then 1 for counts or 2 for stay time.
                json += @"[""" + p.area + @"访客数"",[" + visitorcounts + @"],1]," +
                            @"[""" + p.area + @"浏览量"",[" + cpvCounts + @"],1]," +
                            @"[""" + p.area + @"跳出"",[" + cpvJumps + @"],1]," +
                            @"[""" + p.area + @"停留时间"",[" + staytimes + @"],2],";
            }

            // No areas means an empty string before encoding.
            return PublicClass.UrlEncode(json);
        }

        /// <summary>
        /// 按天流量访问地区数据
        /// </summary>
        /// <param name="datacode"></param> 
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetFluxHourAreaData(string datacode, FluxTime time)
        {
            // Month mode fetches area data with selector 102 per month start; other types reuse
            // the selector-75 batch logic.
            string json = @"";

            // The parsed bounds are only read by the type 0 branch.
            var dtOne = PublicClass.StringToDateTime(time.begin_date);
            var dtTwo = PublicClass.StringToDateTime(time.end_date);
            // type 0 selects month-by-month area data; any other value takes the batch branch.
            if (time.type == 0)
            {
                // Month starts from YearTimeLimit fix the length and order of every series.
                var listTimes = YearTimeLimit(time, dtOne, dtTwo);
                List<AreaVisitorsDay> listVisitors = new List<AreaVisitorsDay>();
                foreach (var item in listTimes)
                {
                    // One query per month start; only the first returned record is read.
                    var temp2 = sbkdatacode.GetFluxTimeData(datacode, 102, item, 0);
                    if (temp2.Count > 0)
                    {
                        // listAreaVisitors of that first record supplies the areas for the month.
                        var areaVisitors = temp2[0].listAreaVisitors;
                        foreach (var p in areaVisitors)
                        {
                            // Each copy is stamped with its month for the date-and-area lookup
                            // below.
                            listVisitors.Add(new AreaVisitorsDay()
                            {
                                sdate = item,
                                area = p.area,
                                visitorcount = p.visitorcount,
                                cpvCount = p.cpvCount,
                                cpvJump = p.cpvJump,
                                staytime = p.staytime
                            });
                        }
                    }
                }

                // Per-area totals: the first record of an area is placed in listOrder, and later
                // records of that area add their four metrics onto that entry.
                List<AreaVisitors> listOrder = new List<AreaVisitors>();
                foreach (var p in listVisitors)
                {
                    // Linear search over listOrder for each record.
                    var temp = listOrder.Where(x => x.area == p.area);
                    if (temp.Count() > 0)
                    {
                        temp.FirstOrDefault().visitorcount += p.visitorcount;
                        temp.FirstOrDefault().cpvCount += p.cpvCount;
                        temp.FirstOrDefault().cpvJump += p.cpvJump;
                        temp.FirstOrDefault().staytime += p.staytime;
                    }
                    else
                    {
                        listOrder.Add(p);
                    }
                }

                // Areas keep their first-seen order across the months.
                foreach (var p in listOrder)
                {
                    string visitorcounts = "";
                    string cpvCounts = "";
                    string cpvJumps = "";
                    string staytimes = "";
                    // Walking listTimes gives one value per month even where a month returned
                    // nothing.
                    foreach (var t in listTimes)
                    {
                        // Exact DateTime equality holds because sdate was copied from the
                        // listTimes entry.
                        var temp = listVisitors.Where(x => x.sdate == t && x.area == p.area);
                        if (temp.Count() > 0)
                        {
                            visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                            cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                            cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                            staytimes += temp.FirstOrDefault().staytime + @",";
                        }
                        else
                        {
                            // Months without this area contribute 0; months 1 to 2 with data only
                            // in month 1 give n,0.
                            visitorcounts += "0,";
                            cpvCounts += "0,";
                            cpvJumps += "0,";
                            staytimes += "0,";
                        }
                    }
                    // listTimes is non-empty whenever an area exists, so a trailing comma is
                    // always present.
                    visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                    cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                    cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                    staytimes = staytimes.Substring(0, staytimes.Length - 1);

                    // Same four-entry layout as the batch area report.
                    json += @"[""" + p.area + @"访客数"",[" + visitorcounts + @"],1],[""" + p.area + @"浏览量"",[" + cpvCounts + @"],1],[""" + p.area + @"跳出"",[" + cpvJumps + @"],1],[""" + p.area + @"停留时间"",[" + staytimes + @"],2],";
                }
            }
            else
            {
                // Batch branch: selector 75 with no date list, as in the one-argument overload.
                var listVisitors = sbkdatacode.GetFluxTimeData(datacode, 75, null, 0);
                // Holds one representative record per area for ordering.
                List<AreaVisitors> listOrder = new List<AreaVisitors>();
                foreach (var day in listVisitors)
                {
                    var listDistinct = day.listAreaVisitors.Distinct().ToList();
                    foreach (var p in listDistinct)
                    {
                        if (!listOrder.Exists(x => x.area == p.area))
                            listOrder.Add(p);
                    }
                }
                // Sorted by the representative record's visitorcount, highest first.
                listOrder = listOrder.OrderByDescending(x => x.visitorcount).ToList();
                foreach (var p in listOrder)
                {
                    string visitorcounts = "";
                    string cpvCounts = "";
                    string cpvJumps = "";
                    string staytimes = "";
                    // One value per returned record, 0 where the record lacks this area.
                    foreach (var day in listVisitors)
                    {
                        var temp = day.listAreaVisitors.Where(x => x.area == p.area);
                        if (temp.Count() > 0)
                        {
                            visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                            cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                            cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                            staytimes += temp.FirstOrDefault().staytime + @",";
                        }
                        else
                        {
                            visitorcounts += "0,";
                            cpvCounts += "0,";
                            cpvJumps += "0,";
                            staytimes += "0,";
                        }
                    }
                    // At least one value is present, so only the final comma is removed.
                    visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                    cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                    cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                    staytimes = staytimes.Substring(0, staytimes.Length - 1);
                    // Four entries per area with the trailing 1 or 2 marker.
                    json += @"[""" + p.area + @"访客数"",[" + visitorcounts + @"],1],[""" + p.area + @"浏览量"",[" + cpvCounts + @"],1],[""" + p.area + @"跳出"",[" + cpvJumps + @"],1],[""" + p.area + @"停留时间"",[" + staytimes + @"],2],";
                }
            }
            // No areas in either branch yields an empty string before encoding.
            return PublicClass.UrlEncode(json);
        }

        /// <summary>
        /// 按天流量访问地区数据
        /// </summary>
        /// <param name="datacode"></param> 
        /// <param name="listTimes"></param>
        /// <returns></returns>
        public string GetFluxDayAreaData(string datacode, List<DateTime> listTimes)
        {
            // Caller-supplied dates drive selector-102 queries directly, with no reduction to
            // month starts.
            string json = @"";
            List<AreaVisitorsDay> listVisitors = new List<AreaVisitorsDay>();
            // Dates are queried in list order, which becomes the value order of every series.
            foreach (var item in listTimes)
            {
                // Only temp[0] of each result is read.
                var temp = sbkdatacode.GetFluxTimeData(datacode, 102, item, 0);
                if (temp.Count > 0)
                {
                    // The first record's area list supplies the areas for this date.
                    var areaVisitors = temp[0].listAreaVisitors;
                    foreach (var p in areaVisitors)
                    {
                        // The queried date is stamped on each copy for exact matching later.
                        listVisitors.Add(new AreaVisitorsDay()
                        {
                            sdate = item,
                            area = p.area,
                            visitorcount = p.visitorcount,
                            cpvCount = p.cpvCount,
                            cpvJump = p.cpvJump,
                            staytime = p.staytime
                        });
                    }

                }
            }

            // Builds one total per area: the first record seen becomes the entry and later ones
            // add to it.
            List<AreaVisitors> listOrder = new List<AreaVisitors>();
            foreach (var p in listVisitors)
            {
                // Linear search of listOrder for each record.
                var temp = listOrder.Where(x => x.area == p.area);
                if (temp.Count() > 0)
                {
                    temp.FirstOrDefault().visitorcount += p.visitorcount;
                    temp.FirstOrDefault().cpvCount += p.cpvCount;
                    temp.FirstOrDefault().cpvJump += p.cpvJump;
                    temp.FirstOrDefault().staytime += p.staytime;
                }
                else
                {
                    listOrder.Add(p);
                }
            }

            // Areas appear in first-seen order across the supplied dates.
            foreach (var p in listOrder)
            {
                string visitorcounts = "";
                string cpvCounts = "";
                string cpvJumps = "";
                string staytimes = "";
                // One position per supplied date; a repeated date shows the first matching record
                // in both positions.
                foreach (var t in listTimes)
                {
                    // Matches date and area; FirstOrDefault is read only after Count finds a
                    // match.
                    var temp = listVisitors.Where(x => x.sdate == t && x.area == p.area);
                    if (temp.Count() > 0)
                    {
                        visitorcounts += temp.FirstOrDefault().visitorcount + @",";
                        cpvCounts += temp.FirstOrDefault().cpvCount + @",";
                        cpvJumps += temp.FirstOrDefault().cpvJump + @",";
                        staytimes += temp.FirstOrDefault().staytime + @",";
                    }
                    else
                    {
                        // A date without this area contributes 0 so positions stay aligned with
                        // listTimes.
                        visitorcounts += "0,";
                        cpvCounts += "0,";
                        cpvJumps += "0,";
                        staytimes += "0,";
                    }
                }
                // Any area implies a non-empty listTimes, so a comma is always stripped.
                visitorcounts = visitorcounts.Substring(0, visitorcounts.Length - 1);
                cpvCounts = cpvCounts.Substring(0, cpvCounts.Length - 1);
                cpvJumps = cpvJumps.Substring(0, cpvJumps.Length - 1);
                staytimes = staytimes.Substring(0, staytimes.Length - 1);

                // Same label, array and marker layout as the other area reports.
                json += @"[""" + p.area + @"访客数"",[" + visitorcounts + @"],1],[""" + p.area + @"浏览量"",[" + cpvCounts + @"],1],[""" + p.area + @"跳出"",[" + cpvJumps + @"],1],[""" + p.area + @"停留时间"",[" + staytimes + @"],2],";
            }
            // Empty listTimes means no areas and an empty encoded string.
            return PublicClass.UrlEncode(json);
        }


        /// <summary>
        /// 统计流量
        /// </summary>
        public List<FluxParam> GetVisitorCount(FluxTime time, string datacode, List<string> fieldsArray)
        {
            // Returns one FluxParam per month for type 0, or a single FluxParam spanning the
            // parsed begin and end otherwise.
            List<FluxParam> list = new List<FluxParam>();
            // Only one data code is queried; it is wrapped in a list to match the
            // GetStatisticPublicData parameter.
            List<string> listCodes = new List<string>();
            listCodes.Add(datacode);
            var dtOne = PublicClass.StringToDateTime(time.begin_date);
            var dtTwo = PublicClass.StringToDateTime(time.end_date);
            if (time.type == 0)
            {
                var listTimes = YearTimeLimit(time, dtOne, dtTwo);
                foreach(var p in listTimes)
                {
                    // beginDate and endDate both hold the same month start.
                    FluxParam model = new FluxParam()
                    {
                        beginDate = p,
                        endDate = p,
                        datocode = datacode
                    };
                    // Each selected field appends a comma and its code; names not checked here add
                    // nothing. Starting from an empty or null fieldsCode, visitorcount and
                    // staytime give ,72,78.
                    if(fieldsArray.Contains("visitorcount")) model.fieldsCode += @",72"; //访客数
                    if (fieldsArray.Contains("cpvCount")) model.fieldsCode += @",79"; //浏览量
                    if (fieldsArray.Contains("cpvJump")) model.fieldsCode += @",80"; //跳出
                    if (fieldsArray.Contains("staytime")) model.fieldsCode += @",78"; //停留时间
                    if (fieldsArray.Contains("cidCount")) model.fieldsCode += @",73"; //cid统计
                    if (fieldsArray.Contains("ipCount")) model.fieldsCode += @",94"; //ip统计
                    // With no field selected no query is made, and the model is still added
                    // without statistics.
                    if (!string.IsNullOrEmpty(model.fieldsCode))
                    {
                        // Substring(1) removes the leading comma, turning ,72,78 into 72,78.
                        model.fieldsCode = model.fieldsCode.Substring(1);
                        // The model carries the dates and field codes for the query.
                        var temp = sbkdatacode.GetStatisticPublicData(listCodes, model);
                        if (temp.Count > 0)
                        {
                            // Only the first result element is read; the break after its
                            // parameters ends the loop.
                            foreach (var o in temp)
                            {
                                foreach (var t in o.listParam)
                                {
                                    // Each returned code fills its matching property; any other
                                    // code replaces fieldsCode with that code's text.
                                    if (t.code == 72)
                                        model.visitorcount = t.val;
                                    else if (t.code == 79)
                                        model.cpvCount = t.val;
                                    else if (t.code == 80)
                                        model.cpvJump = t.val;
                                    else if (t.code == 78)
                                        model.staytime = t.val;
                                    else if (t.code == 73)
                                        model.cidCount = t.val;
                                    else if (t.code == 94)
                                        model.ipCount = t.val;
                                    else
                                        model.fieldsCode = t.code + "";
                                }
                                break;
                            }
                        }
                        
                    }
                    // Added whether or not the query returned data, so the list has one entry per
                    // month.
                    list.Add(model);
                }
            }
            else
            {
                {
                    // Non-month types use the parsed begin and end as one range and produce
                    // exactly one entry.
                    FluxParam model = new FluxParam()
                    {
                        beginDate = dtOne,
                        endDate = dtTwo,
                        datocode = datacode
                    };
                    // Same field-to-code mapping as the month branch, with a leading comma per
                    // selected field.
                    if (fieldsArray.Contains("visitorcount")) model.fieldsCode += @",72"; //访客数
                    if (fieldsArray.Contains("cpvCount")) model.fieldsCode += @",79"; //浏览量
                    if (fieldsArray.Contains("cpvJump")) model.fieldsCode += @",80"; //跳出
                    if (fieldsArray.Contains("staytime")) model.fieldsCode += @",78"; //停留时间
                    if (fieldsArray.Contains("cidCount")) model.fieldsCode += @",73"; //cid统计
                    if (fieldsArray.Contains("ipCount")) model.fieldsCode += @",94"; //ip统计
                    if (!string.IsNullOrEmpty(model.fieldsCode))
                    {
                        // Leading comma removed before the query.
                        model.fieldsCode = model.fieldsCode.Substring(1);
                        var temp = sbkdatacode.GetStatisticPublicData(listCodes, model);
                        if (temp.Count > 0)
                        {
                            foreach (var o in temp)
                            {
                                // Same code-to-property mapping as the month branch; only the
                                // first result element is read.
                                foreach (var t in o.listParam)
                                {
                                    if (t.code == 72)
                                        model.visitorcount = t.val;
                                    else if (t.code == 79)
                                        model.cpvCount = t.val;
                                    else if (t.code == 80)
                                        model.cpvJump = t.val;
                                    else if (t.code == 78)
                                        model.staytime = t.val;
                                    else if (t.code == 73)
                                        model.cidCount = t.val;
                                    else if (t.code == 94)
                                        model.ipCount = t.val;
                                    else
                                        model.fieldsCode = t.code + "";
                                }
                                break;
                            }
                        }
                       
                    }
                    // The single model is added even when no field was selected.
                    list.Add(model);
                }
            }
            return list;
        }

        /// <summary>
        /// EXCEL导出
        /// </summary>
        public void ToExcel(string file, List<string> strTitle, int[] arrayOpaque, List<FluxParam> listData)
        {
            // The target is an Excel folder under the application base directory; an existing file
            // with that name is deleted first.
            string tempPath = string.Format("{0}/Excel/{1}", System.AppDomain.CurrentDomain.BaseDirectory, file);
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }

            // data has a title row plus one row per FluxParam and one column per title; the fixed
            // writes to columns 0 to 6 below need at least 7 titles, or an
            // IndexOutOfRangeException is thrown.
            var data = new object[listData.Count + 1, strTitle.Count];

            for (int i = 0; i < strTitle.Count; i++)
            {
                data[0, i] = strTitle[i];
            }

            // Row i of data holds listData[i - 1]: dateString first, then the six statistics in
            // the order GetVisitorCount fills them.
            for (int i = 1; i < listData.Count + 1; i++)
            {
                data[i, 0] = listData[i - 1].dateString;
                data[i, 1] = listData[i - 1].visitorcount;
                data[i, 2] = listData[i - 1].cpvCount;
                data[i, 3] = listData[i - 1].cpvJump;
                data[i, 4] = listData[i - 1].staytime;
                data[i, 5] = listData[i - 1].cidCount;
                data[i, 6] = listData[i - 1].ipCount;
            }


            //使用Npoi插件 
            int x = data.GetUpperBound(0);
            // x is data's last row index, listData.Count, and y its last column index,
            // strTitle.Count - 1; with 7 titles and 3 data rows x is 3 and y is 6.
            int y = data.GetUpperBound(1);

            // An HSSF workbook is the binary .xls format; it gets one sheet.
            NPOI.HSSF.UserModel.HSSFWorkbook hssfworkbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
            NPOI.HSSF.UserModel.HSSFSheet sheet = (NPOI.HSSF.UserModel.HSSFSheet)hssfworkbook.CreateSheet();

            // style serves the header and, when arrayOpaque[0] is positive, the data cells; style2
            // is a plain left-aligned style with no fill.
            NPOI.SS.UserModel.ICellStyle style = hssfworkbook.CreateCellStyle();
            NPOI.SS.UserModel.ICellStyle style2 = hssfworkbook.CreateCellStyle();

            //调整单元格大小
            NPOI.HSSF.UserModel.HSSFRow row = (NPOI.HSSF.UserModel.HSSFRow)sheet.CreateRow(0);
            // Sheet row 0 only receives width changes: titles longer than 10 characters get
            // (length + 10) * 256 in units of 1/256 character width, so a 12-character title gets
            // 5632.
            for (int q = 0; q < strTitle.Count; q++)
            {
                if (strTitle[q].Length > 10)
                    sheet.SetColumnWidth(q, (strTitle[q].Length + 10) * 256);
            }

            // Titles go on sheet row 1 at a height of 25 points.
            row = (NPOI.HSSF.UserModel.HSSFRow)sheet.CreateRow(1);
            row.HeightInPoints = 25;

            //表头 
            style.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.CENTER;
            style.Alignment = NPOI.SS.UserModel.HorizontalAlignment.CENTER;
            style.FillPattern = NPOI.SS.UserModel.FillPattern.SolidForeground;
            // arrayOpaque[1] is the header fill colour index, so arrayOpaque needs at least two
            // elements.
            style.FillForegroundColor = arrayOpaque[1];//设置背景色  
            var headerFont = (NPOI.HSSF.UserModel.HSSFFont)hssfworkbook.CreateFont();
            // Header text is bold through this font.
            headerFont.Boldweight = (Int16)NPOI.SS.UserModel.FontBoldWeight.BOLD;
            style.SetFont(headerFont);

            style2.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.CENTER;
            style2.Alignment = NPOI.SS.UserModel.HorizontalAlignment.LEFT;
            style2.FillPattern = NPOI.SS.UserModel.FillPattern.NoFill;

            // Header cells run j from 0 to y - 1 and use style only when arrayOpaque[1] is
            // positive.
            for (int j = 0; j < y; j++)
            {
                NPOI.HSSF.UserModel.HSSFCell cell = (NPOI.HSSF.UserModel.HSSFCell)row.CreateCell(j);
                if (arrayOpaque[1] > 0)
                    cell.CellStyle = style;
                else
                    cell.CellStyle = style2;
                cell.SetCellValue(data[0, j].ToString());
            }

            //数据  1 <= 65535
            for (int i = 2; i < x + 1; i++)
            {
                // Sheet rows 2 to x are data rows, each taking data row i - 1; with x = 3, sheet
                // rows 2 and 3 show data rows 1 and 2.
                row = (NPOI.HSSF.UserModel.HSSFRow)sheet.CreateRow(i);
                row.HeightInPoints = 22;
                for (int j = 0; j < y; j++)
                {
                    NPOI.HSSF.UserModel.HSSFCell cell = (NPOI.HSSF.UserModel.HSSFCell)row.CreateCell(j);
                    if (arrayOpaque[0] > 0)
                    {
                        // At column 0 the fill of style switches: arrayOpaque[0] on odd sheet
                        // rows, white on even ones.
                        if (i % 2 == 1 && j == 0) style.FillForegroundColor = arrayOpaque[0];
                        if (i % 2 == 0 && j == 0) style.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.WHITE.index;
                        cell.CellStyle = style;
                    }
                    else
                        cell.CellStyle = style2;
                    // Every value is written as text through ToString, so numbers land as strings;
                    // a null dateString throws here.
                    cell.SetCellValue(data[i - 1, j].ToString());
                }
            }

            // The workbook is serialised into a memory stream that is closed inside the block.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {

                ms.Position = 0;
                // Position is set to 0 before Write and again after it.
                hssfworkbook.Write(ms);
                ms.Flush();
                ms.Position = 0;
                // Clearing the workbook reference before forcing collection lets the collector
                // reclaim it.
                hssfworkbook = null;

                //人为添加释放内存的方法 
                long initialMemory = System.GC.GetTotalMemory(false);
                // Forces a full collection and waits for finalizers; GetTotalMemory(true) also
                // collects before measuring.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
                long finalMemory = System.GC.GetTotalMemory(true);

                // Close and Dispose run here and Dispose runs again when the using block ends; a
                // MemoryStream accepts repeated disposal.
                ms.Close();
                ms.Dispose();

            }

        }

        #region 实体model

        /// <summary>
        /// Source record plus the date it was fetched for, so month or day series can match records
        /// by date and source.
        /// </summary>
        [Serializable]
        public class SourceVisitorsDay : SourceVisitors
        {
            /// <summary>
            /// Always set from the queried date list entry, not from the returned data.
            /// </summary>
            public DateTime sdate { get; set; }
        }

        /// <summary>
        /// Domain record plus its fetch date, used the same way as SourceVisitorsDay.
        /// </summary>
        [Serializable]
        public class DomainVisitorsDay : DomainVisitors
        {
            /// <summary>
            /// Set from the month start or caller date that was queried.
            /// </summary>
            public DateTime sdate { get; set; }
        }

        /// <summary>
        /// Area record plus its fetch date, matched by date and area in the series loops.
        /// </summary>
        [Serializable]
        public class AreaVisitorsDay : AreaVisitors
        {
            /// <summary>
            /// Set from the queried date, so equality against listTimes entries is exact.
            /// </summary>
            public DateTime sdate { get; set; }
        }

        #endregion
    }

}
