/*
 * Builds the JSON behind a stacked daily chart from the encrypted SQLite history file, and drives
 * a per-day sync loop. GetAreaChatJSON reads aggregated rows whose "date" column serves as a
 * grouping key. It merges each key's counts into one AreaChat total and keeps per-row AreaChatDay
 * records when the row's eff_time parses as a DateTime. It then ranks keys by num_turn1 and emits,
 * for every calendar day in the range, the num_turn1 of the top ten keys. StartSyncAreaChatData
 * walks a date list and calls SyncAreaChatData once per day until the BackgroundWorker reports
 * cancellation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Data;
using System.ComponentModel;
using System.Dynamic;
using System.Runtime.CompilerServices;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System.Web;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {

        //-------获取区域密语的Json数据-------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAreaChatJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            StringBuilder sql = new StringBuilder();
            // DATE_START and DATE_END are typed as DbType.Date and take the caller's start and end
            // values unchanged.
            SQLiteParameter[] paras = new SQLiteParameter[] {
                new SQLiteParameter("DATE_START",DbType.Date),
                new SQLiteParameter("DATE_END",DbType.Date)
            };
            paras[0].Value = dtStart;
            paras[1].Value = dtEnd;

            // Keyed by the "date" column text, with one merged AreaChat per key; the key text
            // later becomes a property name in the JSON.
            Dictionary<string, AreaChat> dict = new Dictionary<string, AreaChat>();
            sql.Append("SELECT date,");
            // Each SUM(CASE …) counts the rows whose turn equals one value from 1 to 6.
            sql.Append("SUM(CASE WHEN turn =1 THEN 1 ELSE 0 END) as num_turn1,");
            sql.Append("SUM(CASE WHEN turn =2 THEN 1 ELSE 0 END) as num_turn2,");
            sql.Append("SUM(CASE WHEN turn =3 THEN 1 ELSE 0 END) as num_turn3,");
            sql.Append("SUM(CASE WHEN turn =4 THEN 1 ELSE 0 END) as num_turn4,");
            sql.Append("SUM(CASE WHEN turn =5 THEN 1 ELSE 0 END) as num_turn5,");
            sql.Append("SUM(CASE WHEN turn =6 THEN 1 ELSE 0 END) as num_turn6,");
            // The three job groups are counted separately into num_hw, num_prison and num_other.
            sql.Append("SUM(CASE WHEN job IN ('HW','HM','HH') THEN 1 ELSE 0 END) as num_hw,");
            sql.Append("SUM(CASE WHEN job IN ('XGWR','DDWR','HCWR','XZWR','JZWR') THEN 1 ELSE 0 END) as num_prison,");
            sql.Append("SUM(CASE WHEN job IN ('CJ','LR','FJYY') THEN 1 ELSE 0 END) as num_other,");
            // group_concat skips nothing here, since the CASE yields '' for turn below 7. eff_turn
            // therefore joins "turn," pieces, and eff_time joins the time values, both with
            // group_concat's default comma separator.
            sql.Append("group_concat(CASE WHEN turn >=7 THEN turn || ',' ELSE '' END) as eff_turn,");
            sql.Append("group_concat(CASE WHEN turn >=7 THEN time || '' ELSE '' END) as eff_time");

            // Collects only rows whose eff_time parsed to a DateTime; these supply the per-day
            // values written into the JSON.
            List<AreaChatDay> listTurnDay = new List<AreaChatDay>();

            try
            {
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = sql.ToString();
                        cmd.CommandType = CommandType.Text;
                        foreach (var p in paras)
                        {
                            cmd.Parameters.Add(p);
                        }
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A DBNull column gives an empty string from ToString, so blank
                                // keys are all grouped under "#N/A".
                                string date = reader["date"].ToString();
                                if (date == null || date.Trim().Length == 0)
                                {
                                    date = "#N/A";
                                }

                                int num_turn1, num_turn2, num_turn3, num_turn4, num_turn5, num_turn6;
                                int num_hw, num_prison, num_other;
                                // A failed parse, including an empty string from a NULL SUM,
                                // leaves the count at 0.
                                int.TryParse(reader["num_turn1"].ToString(), out num_turn1);
                                int.TryParse(reader["num_turn2"].ToString(), out num_turn2);
                                int.TryParse(reader["num_turn3"].ToString(), out num_turn3);
                                int.TryParse(reader["num_turn4"].ToString(), out num_turn4);
                                int.TryParse(reader["num_turn5"].ToString(), out num_turn5);
                                int.TryParse(reader["num_turn6"].ToString(), out num_turn6);
                                int.TryParse(reader["num_hw"].ToString(), out num_hw);
                                int.TryParse(reader["num_prison"].ToString(), out num_prison);
                                int.TryParse(reader["num_other"].ToString(), out num_other);
                                
                                string eff_turn = reader["eff_turn"].ToString();
                                // The returned dictionary is stored by reference below, in both
                                // the AreaChatDay and a new AreaChat. Later merges into that
                                // AreaChat's turneffect therefore also show through the
                                // AreaChatDay.
                                Dictionary<int, int> turneffect = GetTurnEffecatValue(eff_turn);
                                string eff_date = reader["eff_time"].ToString();
                                // Stays at DateTime.MinValue when eff_time is empty or fails to
                                // parse, and in that case the row is left out of listTurnDay.
                                DateTime listDate = DateTime.MinValue;
                                if (eff_date.Length > 0)
                                {
                                    DateTime.TryParse(eff_date, out listDate);
                                }
                                if (listDate != DateTime.MinValue)
                                {
                                    AreaChatDay areaChatDay = new AreaChatDay();
                                    areaChatDay.date = listDate;
                                    areaChatDay.day = date;

                                    areaChatDay.num_turn1 = num_turn1;
                                    areaChatDay.num_turn2 = num_turn2;
                                    areaChatDay.num_turn3 = num_turn3;
                                    areaChatDay.num_turn4 = num_turn4;
                                    areaChatDay.num_turn5 = num_turn5;
                                    areaChatDay.num_turn6 = num_turn6;
                                    areaChatDay.num_hw = num_hw;
                                    areaChatDay.num_prison = num_prison;
                                    areaChatDay.num_other = num_other;

                                    areaChatDay.turneffect = turneffect;
                                    listTurnDay.Add(areaChatDay);
                                }
                                // A repeated key adds this row's counts onto the existing total
                                // instead of replacing it.
                                if (dict.ContainsKey(date))
                                {
                                    dict[date].num_turn1 = dict[date].num_turn1 + num_turn1;
                                    dict[date].num_turn2 = dict[date].num_turn2 + num_turn2;
                                    dict[date].num_turn3 = dict[date].num_turn3 + num_turn3;
                                    dict[date].num_turn4 = dict[date].num_turn4 + num_turn4;
                                    dict[date].num_turn5 = dict[date].num_turn5 + num_turn5;
                                    dict[date].num_turn6 = dict[date].num_turn6 + num_turn6;
                                    dict[date].num_hw = dict[date].num_hw + num_hw;
                                    dict[date].num_prison = dict[date].num_prison + num_prison;
                                    dict[date].num_other = dict[date].num_other + num_other;

                                    if (turneffect.Count() > 0)
                                    {
                                        foreach (KeyValuePair<int, int> kvp in turneffect)
                                        {
                                            // turneffect entries are merged key by key, adding
                                            // values when the key already exists, for example
                                            // {7:2} plus {7:1, 8:1} gives {7:3, 8:1}.
                                            if (!dict[date].turneffect.ContainsKey(kvp.Key))
                                            {
                                                dict[date].turneffect.Add(kvp.Key, kvp.Value);
                                            }
                                            else
                                            {
                                                dict[date].turneffect[kvp.Key] += kvp.Value;
                                            }
                                        }
                                    }

                                }
                                else
                                {
                                    AreaChat areaChat = new AreaChat();
                                    areaChat.day = date;

                                    areaChat.num_turn1 = num_turn1;
                                    areaChat.num_turn2 = num_turn2;
                                    areaChat.num_turn3 = num_turn3;
                                    areaChat.num_turn4 = num_turn4;
                                    areaChat.num_turn5 = num_turn5;
                                    areaChat.num_turn6 = num_turn6;
                                    areaChat.num_hw = num_hw;
                                    areaChat.num_prison = num_prison;
                                    areaChat.num_other = num_other;

                                    areaChat.turneffect = turneffect;
                                    dict.Add(date, areaChat);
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
                // On any exception the error is logged and the method goes on with whatever rows
                // were read before the failure, so it can return a JSON with no keys.
                MyDeBug.debug(Handle.P0201 + ex.ToString());
            }

            // Keys are ranked by total num_turn1, highest first; LINQ ordering is stable, so ties
            // keep their first-seen order.
            List<AreaChat> listOrder = dict.Values.ToList().OrderByDescending(p => p.num_turn1).ToList();

            // The "area" field lists every ranked key, even though the per-day data below only
            // carries the first ten.
            string stackedArea = string.Join(",", listOrder.Select(p => p.day));

            // Returns each calendar day from the earlier to the later argument, inclusive, with
            // times stripped. For example, a start on day D at 15:00 and an end on D+2 at 09:00
            // give D, D+1 and D+2; reversed arguments give the same list.
            Func<DateTime, DateTime, List<DateTime>> getDateList = (dtOne, dtTwo) =>
            {
                List<DateTime> dates = new List<DateTime>();
                DateTime dayFrom = dtOne.Date;
                DateTime dayTo = dtTwo.Date;
                if (dayFrom > dayTo)
                {
                    DateTime temp = dayFrom;
                    dayFrom = dayTo;
                    dayTo = temp;
                }
                for (; dayTo >= dayFrom; dayFrom = dayFrom.AddDays(1))
                {
                    if (!dates.Contains(dayFrom))
                    {
                        dates.Add(dayFrom);
                    }
                }
                return dates;
            };
            List<DateTime> dateList = getDateList(dtStart, dtEnd);

            StringBuilder sbJson = new StringBuilder();
            
            // Caps the keys per day at ten, so 14 ranked keys give 10 and 3 keys give 3.
            int maxRow = listOrder.Count >= 10 ? 10: listOrder.Count;//前10条

            foreach (DateTime item in dateList)
            {
                sbJson.Append("{\"date\":\"" + item.ToString("yyyy-MM-dd") + "\",");
                StringBuilder sbArea = new StringBuilder();
                for (int i = 0; i < maxRow; i++)
                {
                    int value = 0;
                    // item is at midnight, so only an AreaChatDay whose parsed date equals exactly
                    // that midnight and whose key matches contributes a value. Anything else
                    // writes 0, and Find takes the first such entry.
                    if (listTurnDay.Any(p => p.day == listOrder[i].day && p.date == item))
                    {
                        value = listTurnDay.Find(p => p.day == listOrder[i].day && p.date == item).num_turn1;
                    }
                    sbArea.Append("\"" + listOrder[i].day + "\":" + value.ToString() + ",");
                }
                if (sbArea.Length > 0)
                {
                    // Drops the comma after the last "key":value pair.
                    sbArea.Remove(sbArea.Length - 1, 1);
                }
                sbJson.Append(sbArea.ToString());
                sbJson.Append("},");
            }

            if (sbJson.Length > 0)
            {
                // Drops the comma after the last day object.
                sbJson.Remove(sbJson.Length - 1, 1);
            }

            // The result has the shape
            // {"area":"A,B","data":[{"date":"yyyy-MM-dd","A":3,"B":0},…]}, with one data object
            // per day in the range.
            return "{\"area\":\"" + stackedArea + "\",\"data\":[" + sbJson.ToString() + "]}";
        }

        //-------生成区域每天密语-------
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncAreaChatData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Days come from PublicClass.GetDateList and are processed in the order it returns
            // them.
            var chatDates = PublicClass.GetDateList(dtStart, dtEnd);

            foreach (var logDate in chatDates)
            {
                // Cancellation is checked before each day, so a cancel request stops before the
                // next SyncAreaChatData call. Days already synced are left as written.
                if (worker.CancellationPending == true)
                {
                    return;
                }
                else
                {
                    SyncAreaChatData(logDate, worker);
                }
            }
        }
    }
}
