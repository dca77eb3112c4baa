/*
 * Builds a JSON array of per-day traffic totals for a date range, read from the SQLite cache file.
 * A dictionary keyed by day is first filled with one zeroed entry per calendar day from start to
 * end. Each row of the view is then added to the entry for its creation day, or to a new entry if
 * that day has none. Finally the entries are sorted by day and each one is turned into JSON with
 * FluxDayTimeToJSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SQLite;
using CymeRia.Code.ReportModel;
using System.ComponentModel;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {

        public string GetFluxDayJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            SQLiteParameter[] p = new SQLiteParameter[]{ 
                new SQLiteParameter("minDate",DbType.Date),
                new SQLiteParameter("maxDate",DbType.Date)
                };
            // Both bounds go into an inclusive BETWEEN on the [date] column.
            p[0].Value = dtStart;
            p[1].Value = dtEnd;
            #region cache
            // Pre-filling means days with no rows still appear in the output with zero counts and
            // empty lists.
            var rFluxDay = new Dictionary<DateTime, FluxDayTime>();
            int i = 0;
            // A do-while always adds at least one entry, so even when dtEnd is before dtStart the
            // result holds dtStart and is never an empty array. A start and end two days apart
            // gives three keys.
            do
            {
                DateTime dt = dtStart.AddDays(i);
                FluxDayTime rl;
                rl = new FluxDayTime();
                rl.day = dt;
                rl.id = 0;
                rl.listCid = new List<string>();
                rl.listIP = new List<string>();
                rl.vst = 0;
                rl.pv = 0;
                rl.bk = 0;
                // Keys are dtStart plus whole days and keep any time part of dtStart. Rows are
                // keyed at midnight, so they match these entries only when dtStart has no time
                // part; otherwise they create entries of their own.
                rFluxDay.Add(dtStart.AddDays(i), rl);
                i++;
            }
            while (dtStart.AddDays(i) <= dtEnd);
            #endregion
            #region 每日流量统计
            StringBuilder fluxData = new StringBuilder();
            fluxData.Append("SELECT cid,url,id,ctm ");
            fluxData.Append("FROM v ");
            fluxData.Append("WHERE (1=1) AND  [date] BETWEEN @minDate AND @maxDate "); 
            try
            {
                SQLiteConnectionStringBuilder scsb = new SQLiteConnectionStringBuilder((string)PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile(), ""));
                using (SQLiteConnection conn = new SQLiteConnection(scsb.ToString()))
                {
                    conn.Open();
                    using (SQLiteCommand fluxDayCmd = new SQLiteCommand(conn))
                    {
                        fluxDayCmd.CommandText = fluxData.ToString();
                        fluxDayCmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter param in p) fluxDayCmd.Parameters.Add(param);
                        using (SQLiteDataReader fluxDayRsp = (SQLiteDataReader)fluxDayCmd.ExecuteReader())
                        {
                            while (fluxDayRsp.Read())
                            {
                                #region cache
                                string cid;
                                string url;
                                int id;
                                int bk;
                                int pv;
                                int ec;
                                cid = fluxDayRsp["cid"].ToString();
                                url = fluxDayRsp["url"].ToString();
                                // A value that fails to parse leaves its variable at 0, so a bad
                                // cell adds nothing to the totals.
                                int.TryParse(fluxDayRsp["id"].ToString(), out id);
                                int.TryParse(fluxDayRsp["vst"].ToString(), out bk);
                                int.TryParse(fluxDayRsp["liu"].ToString(), out pv);
                                int.TryParse(fluxDayRsp["jen"].ToString(), out ec);
                                DateTime.TryParse(fluxDayRsp["ctm"].ToString(), out DateTime time);
                                DateTime tt;
                                // A creation time that cannot be parsed comes back as
                                // DateTime.MinValue, and the row is skipped.
                                if (time == DateTime.MinValue)
                                    continue;
                                else
                                    tt = new DateTime(time.Year, time.Month, time.Day, 0, 0, 0);
                                // ToString on a database null gives an empty string, so the trim
                                // check also treats whitespace-only values as absent.
                                bool hasCid = cid != null && cid.Trim().Length > 0;
                                bool hasUrl = url != null && url.Trim().Length > 0;
                                bool isExists;
                                FluxDayTime rl;
                                isExists = rFluxDay.ContainsKey(tt);
                                if (isExists)
                                {
                                    rl = rFluxDay[tt];
                                    rl.id += id;
                                    rl.vst += pv;
                                    rl.pv += ec;
                                    rl.bk += bk;
                                    if (hasCid)
                                        rl.listCid.AddRange(cid.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    if (hasUrl)
                                        rl.listIP.AddRange(url.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                }
                                else
                                {
                                    rl = new FluxDayTime();
                                    rl.day = tt;
                                    rl.listCid = new List<string>();
                                    rl.listIP = new List<string>();
                                    if (hasCid)
                                        rl.listCid.AddRange(cid.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    if (hasUrl)
                                        rl.listIP.AddRange(url.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    rl.id = id;
                                    rl.vst = pv;
                                    rl.pv = ec;
                                    rl.bk = bk;
                                    // New entries are stored under the midnight key, so later rows
                                    // from the same day add to this entry.
                                    rFluxDay.Add(tt, rl);
                                }

                                // Removing duplicates after every row keeps each list holding
                                // unique values across all rows of that day.
                                rl.listCid = rl.listCid.Distinct().ToList();

                                rl.listIP = rl.listIP.Distinct().ToList();
                                #endregion
                            }
                            fluxDayRsp.Close();
                        }
                    }
                    conn.Close();
                }

            }
            catch (Exception ex)
            {
                // Any failure, including one partway through reading, is only logged. The method
                // still returns whatever days were built up to that point.
                MyDeBug.debug("流量时间分析数据统计" + ex.ToString());
            }
            #endregion
            // Dictionary order is not guaranteed, so the values are sorted by day to give
            // chronological output.
            List<FluxDayTime> fluxDayTimes = rFluxDay.Values.ToList().OrderBy(d => d.day).ToList();
            string lines = string.Join(",", fluxDayTimes.Select(FluxDayTimeToJSON));
            // The comma-joined items are wrapped in brackets to form a single JSON array string.
            string resp = "[" + lines + "]";
            return resp;
        }
    }
}
