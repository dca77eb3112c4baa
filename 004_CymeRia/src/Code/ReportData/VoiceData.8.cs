/*
 * Builds a chart payload of voice-source counts from the cached SQLite database for a date range.
 * The query rows are merged two ways: into one running total per name (cbSources) and into one
 * entry per row with a parsed date (listSourceDays). The totals are ranked by Context.SUM, and the
 * first ten names become the series list. Every calendar day in the range then gets a value for
 * each of those names, taken from the per-day entries or 0. The result is a string holding a names
 * array and an array of per-day objects.
 */
namespace CymeRia.Code.ReportData
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SQLite;
    using System.Linq;
    using System.Text;
    using System.Web;

    public partial class VoiceData
    {
        public string GetVoiceSourceJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Stays null until the ranking step after the read; only cbSources is filled during
            // the read.
            List<VoiceSource> listOrder = null;
            var builder = new StringBuilder();
            // Counts result rows per TRSF020/TRSF080/TRSF180/TRSF190 group between the two bounds.
            // SUBSTR keeps the first ten characters of RECD_DATE so only its date part is
            // returned. Rows come newest day first, then by count.
            builder.Append(@"
                SELECT TRSF020,TRSF080,TRSF180,TRSF190,count(1) AS cnt,SUBSTR(RECD_DATE,1,10) AS RECD_DATE,TURNEFFECT
                  FROM LPR_RESULT_INFO
                 WHERE RECD_DATE >= @DATE_S
                   AND RECD_DATE <= @DATE_E
                   AND { 1=1 }
                 GROUP BY TRSF020,TRSF080,TRSF180,TRSF190
                 ORDER BY RECD_DATE DESC,cnt DESC;

                ");
            // Both bounds are typed as dates, and both comparisons in the WHERE clause are
            // inclusive.
            SQLiteParameter[] para = new[]
            {
                new SQLiteParameter("@DATE_S", DbType.Date),
                new SQLiteParameter("@DATE_E", DbType.Date)
            };
            para[0].Value = dtStart;
            para[1].Value = dtEnd;
            // Holds one accumulated VoiceSource per distinct name, which is used for the overall
            // ranking.
            Dictionary<string, VoiceSource> cbSources = new Dictionary<string, VoiceSource>();
            // Holds one entry per dated row with no merging, so one name on one day can appear
            // more than once.
            List<VoiceSourceDay> listSourceDays = new List<VoiceSourceDay>();
            try
            {
                string dbPath = PublicClass.GetCacheFile();
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbPath)))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        command.CommandText = builder.ToString();
                        command.CommandType = CommandType.Text;
                        foreach (SQLiteParameter p in para)
                        {
                            command.Parameters.Add(p);
                        }
                        using (SQLiteDataReader reader = (SQLiteDataReader)command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Rows with a blank or whitespace-only name share one fixed
                                // fallback label, so they are totalled as a single source.
                                string revSelect = reader["NAME"].ToString();
                                if (revSelect == null || revSelect.Trim().Length == 0)
                                {
                                    revSelect = "其他";
                                }
                                int intTRSF020;
                                // TryParse sets the out value to 0 when parsing fails, so a
                                // missing or non-numeric column adds nothing instead of throwing.
                                int.TryParse(reader["TRSF020"].ToString(), out intTRSF020);
                                int intTRSF080;
                                int.TryParse(reader["TRSF080"].ToString(), out intTRSF080);
                                int intTRSF180;
                                int.TryParse(reader["TRSF180"].ToString(), out intTRSF180);
                                int intTRSF190;
                                int.TryParse(reader["TRSF190"].ToString(), out intTRSF190);
                                int intTRSF200;
                                int.TryParse(reader["TRSF200"].ToString(), out intTRSF200);
                                int intTRSF210;
                                int.TryParse(reader["TRSF210"].ToString(), out intTRSF210);
                                int intTRSF090;
                                int.TryParse(reader["TRSF090"].ToString(), out intTRSF090);
                                int intTRSF100;
                                int.TryParse(reader["TRSF100"].ToString(), out intTRSF100);
                                int intTRSF110;
                                int.TryParse(reader["TRSF110"].ToString(), out intTRSF110);
                                int cnt;
                                int.TryParse(reader["cnt"].ToString(), out cnt);
                                string strTurnEffect = reader["TURNEFFECT"].ToString();
                                Dictionary<int, int> TurnEffect = GetTurnEffecatValue(strTurnEffect);
                                string strCreateTime = reader["RECD_DATE"].ToString();
                                // MinValue marks "no date": an empty string skips parsing, and a
                                // failed TryParse also leaves MinValue.
                                DateTime createTime = DateTime.MinValue;
                                if (strCreateTime.Length > 0)
                                {
                                    DateTime.TryParse(strCreateTime, out createTime);
                                }
                                // Undated rows are left out of the per-day list but still reach
                                // the name totals below, so ranking can include counts that no day
                                // shows.
                                if (createTime != DateTime.MinValue)
                                {
                                    VoiceSourceDay day = new VoiceSourceDay();
                                    day.createTime = createTime;
                                    day.name = revSelect;
                                    day.TRSF020 = intTRSF020;
                                    day.TRSF080 = intTRSF080;
                                    day.TRSF180 += intTRSF180;
                                    day.cnt += cnt;
                                    day.TRSF190 += intTRSF190;
                                    day.TRSF200 += intTRSF200;
                                    day.TRSF210 += intTRSF210;
                                    day.TRSF090 += intTRSF090;
                                    day.TRSF100 += intTRSF100;
                                    day.TRSF110 += intTRSF110;
                                    day.turneffect = TurnEffect;
                                    listSourceDays.Add(day);
                                }
                                // Merges the row into the existing total for this name by adding
                                // every numeric field and the count.
                                if (cbSources.ContainsKey(revSelect))
                                {
                                    cbSources[revSelect].TRSF020 += intTRSF020;
                                    cbSources[revSelect].TRSF080 += intTRSF080;
                                    cbSources[revSelect].TRSF180 += intTRSF180;
                                    cbSources[revSelect].TRSF190 += intTRSF190;
                                    cbSources[revSelect].TRSF200 += intTRSF200;
                                    cbSources[revSelect].TRSF210 += intTRSF210;
                                    cbSources[revSelect].TRSF090 += intTRSF090;
                                    cbSources[revSelect].TRSF100 += intTRSF100;
                                    cbSources[revSelect].TRSF110 += intTRSF110;
                                    cbSources[revSelect].cnt += cnt;
                                    // Turn-effect values are merged key by key, with matching keys
                                    // added together. For example, an existing {2:3} merged with
                                    // {2:1,5:4} gives {2:4,5:4}.
                                    if (TurnEffect.Count > 0)
                                    {
                                        foreach (KeyValuePair<int, int> kv in TurnEffect)
                                        {
                                            if (cbSources[revSelect].turneffect.ContainsKey(kv.Key))
                                            {
                                                Dictionary<int, int> dictEffect = cbSources[revSelect].turneffect;
                                                dictEffect[kv.Key] = dictEffect[kv.Key] + kv.Value;
                                            }
                                            else
                                            {
                                                cbSources[revSelect].turneffect.Add(kv.Key, kv.Value);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The first row for a name seeds its total. Its TurnEffect
                                    // dictionary is stored directly, so later merges for that name
                                    // write into that same dictionary object.
                                    VoiceSource source = new VoiceSource();
                                    source.name = revSelect;
                                    source.TRSF020 = intTRSF020;
                                    source.TRSF080 = intTRSF080;
                                    source.TRSF180 += intTRSF180;
                                    source.TRSF190 += intTRSF190;
                                    source.TRSF200 += intTRSF200;
                                    source.TRSF210 += intTRSF210;
                                    source.TRSF090 += intTRSF090;
                                    source.TRSF100 += intTRSF100;
                                    source.TRSF110 += intTRSF110;
                                    source.turneffect = TurnEffect;
                                    source.cnt += cnt;
                                    cbSources.Add(revSelect, source);
                                }
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // Any failure while reading is only logged. The method goes on and builds output
                // from whatever rows were collected, possibly none.
                MyDeBug.debug("LPR@DASH=BOARD" + e.ToString());
            }
            // Ranks all sources from highest to lowest by the value Context.SUM returns for each
            // total.
            listOrder = cbSources.Values.ToList().OrderByDescending(p => Context.SUM(p)).ToList();
            // Builds a comma-separated list of double-quoted, JavaScript-escaped names for every
            // ranked source, not just the first ten.
            string names = string.Join(",", listOrder.Select(p => "\"" + HttpUtility.JavaScriptStringEncode(p.name) + "\""));
            Func<DateTime, DateTime, List<DateTime>> GetDateRange = (dtOne, dtTwo) =>
            {
                List<DateTime> list = new List<DateTime>();
                // The round trip through a date-only string drops the time of day. A start late on
                // one day and an end early two days later therefore yield three midnights.
                DateTime currentDate = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime dateEnd = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                // Reversed bounds are swapped so the loop still runs forward.
                if (currentDate > dateEnd)
                {
                    DateTime tmp = currentDate;
                    currentDate = dateEnd;
                    dateEnd = tmp;
                }
                // Inclusive on both ends, one entry per day. Equal dates give a single entry.
                for (; dateEnd >= currentDate; currentDate = currentDate.AddDays(1))
                {
                    if (!list.Contains(currentDate))
                    {
                        list.Add(currentDate);
                    }
                }
                return list;
            };
            List<DateTime> listDateRange = GetDateRange(dtStart, dtEnd);
            StringBuilder top10Flag = new StringBuilder();
            // Caps the series at ten. With four sources, each day gets four keys.
            int topCount = listOrder.Count >= 10 ? 10 : listOrder.Count;
            foreach (var item in listDateRange)
            {
                // Each day object starts with its date in yyyy/MM/dd form under an unquoted
                // createTime key.
                top10Flag.Append("{createTime:'" + item.ToString("yyyy/MM/dd") + "',");
                StringBuilder sb = new StringBuilder();
                for (var i = 0; i < topCount; i++)
                {
                    int intCarSum = 0;
                    // Matches on calendar day and name. Find returns only the first matching
                    // entry, so only that entry's Context.SUM value is used. A day with no entry
                    // for the name gets 0.
                    if (listSourceDays.Any(p => { return p.createTime.ToString("yyyyMMdd") == item.ToString("yyyyMMdd") && p.name == listOrder[i].name; }))
                    {
                        intCarSum = Context.SUM(listSourceDays.Find(p => { return p.createTime.ToString("yyyyMMdd") == item.ToString("yyyyMMdd") && p.name == listOrder[i].name; }));
                    }
                    // Keys are single-quoted, escaped names that follow the ranking order, so
                    // every day object has the same keys.
                    sb.Append("'" + HttpUtility.JavaScriptStringEncode(listOrder[i].name) + "':" + intCarSum.ToString() + ",");
                }
                if (sb.Length > 0)
                {
                    // Drops the trailing comma after the last name. With zero sources nothing was
                    // appended, so this is skipped.
                    sb.Remove(sb.Length - 1, 1);
                }
                top10Flag.Append(sb.ToString());
                top10Flag.Append("},");
            }
            if (top10Flag.Length > 0)
            {
                // Drops the comma after the last day object. An empty range leaves the array
                // empty.
                top10Flag.Remove(top10Flag.Length - 1, 1);
            }
            // The outer keys use double quotes while the inner day objects use single quotes and
            // an unquoted key. The string is therefore shaped as a JavaScript object literal.
            string strData = "{\"cbData\":[" + names + "],\"listDateRange\":[" + top10Flag.ToString() + "]}";
            return strData;
        }
    }
}
