/*
 * Reads per-day chat counts for a date range from a local SQLite cache and turns them into one
 * JSON string for a chart. Each row is kept twice: as a per-day record, and folded into a per-page
 * total that ranks the pages. The ranked pages become the category list. Each day in the range
 * becomes a series holding the day's sum for up to ten top-ranked pages. A day-by-day loop drives
 * a per-day sync and stops when the worker asks to cancel, and a helper reduces a referrer string
 * to a page key.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using System.Web.UI;
using System.Runtime.CompilerServices;
using System.Data;
using System.ComponentModel;

using CymeRia.Code;

using System.Data.SQLite;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {
        #region 獲得資料

        /// <summary>
        /// Builds the JSON in two passes: first it reads every row in the range, then it walks each
        /// calendar day and looks up that day's record per ranked page. If the query fails, a
        /// message box is shown and the JSON is built from whatever rows were read before the
        /// error, possibly none, giving empty categories and empty data arrays.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSourceChatJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            string strJSONResult;
            List<SourceChat> listOrder = null;
            StringBuilder l_sql_sb = new StringBuilder();
            // Rows come out newest day first, then by page, which fixes the order in which pages
            // first enter the totals dictionary.
            l_sql_sb.Append("SELECT targetDate, TalkPageURL, AddCount, ReplyCount, LikeCount, SadCount, AngryCount, LoveCount, WowCount, HahaCount, FNoReply1ToCount FROM SourceChat WHERE targetDate BETWEEN @sDate AND @eDate ORDER BY targetDate DESC, TalkPageURL");
            SQLiteParameter[] arys = new SQLiteParameter[] {
                new SQLiteParameter("@sDate", DbType.Date),
                new SQLiteParameter("@eDate", DbType.Date)
            };
            arys[0].Value = dtStart;
            arys[1].Value = dtEnd;

            Dictionary<string, SourceChat> dicSourceChat = new Dictionary<string, SourceChat>();
            List<SourceChatDay> listSourceChatDay = new List<SourceChatDay>();

            try
            {
                string strDataPath = PublicClass.GetCacheFile();

                using (SQLiteConnection con = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strDataPath)))
                {
                    con.Open();

                    using (SQLiteCommand com = new SQLiteCommand(con))
                    {
                        com.CommandText = l_sql_sb.ToString();
                        com.CommandType = CommandType.Text;
                        foreach (SQLiteParameter ary in arys)
                        {
                            com.Parameters.Add(ary);
                        }

                        using (SQLiteDataReader reader = com.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A blank or whitespace page value is grouped under one fixed
                                // fallback key, so all such rows merge into a single chart
                                // category.
                                string strTalkPageURL = reader["TalkPageURL"].ToString();
                                if (strTalkPageURL == null || strTalkPageURL.Trim().Length == 0)
                                {
                                    strTalkPageURL = "其他";//不明連結
                                }

                                // A failed parse leaves the out value at 0, so a non-numeric or
                                // NULL cell counts as zero rather than stopping the read.
                                int.TryParse(reader["AddCount"].ToString(), out int iAddCount);
                                int.TryParse(reader["ReplyCount"].ToString(), out int iAnswer);
                                int.TryParse(reader["LikeCount"].ToString(), out int iLike);
                                int.TryParse(reader["SadCount"].ToString(), out int iSad);
                                int.TryParse(reader["AngryCount"].ToString(), out int iAngry);
                                int.TryParse(reader["LoveCount"].ToString(), out int iLove);
                                int.TryParse(reader["WowCount"].ToString(), out int iWow);
                                int.TryParse(reader["HahaCount"].ToString(), out int iHaHa);
                                string strTEffect = reader["FNoReply1ToCount"].ToString();
                                Dictionary<int, int> dicTEffect = GetTurnEffecatValue(strTEffect);
                                string strDay = reader["targetDate"].ToString();
                                DateTime dtDay = DateTime.MinValue;
                                if (strDay.Length > 0)
                                    DateTime.TryParse(strDay, out dtDay);

                                // Rows whose date is empty or unparsable are left out of the daily
                                // series, but the code below still adds them to the page totals.
                                if (dtDay != DateTime.MinValue)
                                {
                                    SourceChatDay objChat = new SourceChatDay();
                                    objChat.targetDate = dtDay;
                                    objChat.TalkPageURL = strTalkPageURL;
                                    objChat.AddCount = iAddCount;
                                    objChat.AnswerCount = iAnswer;
                                    objChat.LikeCount = iLike;
                                    objChat.SadCount = iSad;
                                    objChat.AngryCount = iAngry;
                                    objChat.LoveCount = iLove;
                                    objChat.WowCount = iWow;
                                    objChat.HahaCount = iHaHa;
                                    objChat.turneffect = dicTEffect;

                                    listSourceChatDay.Add(objChat);
                                }

                                //pie 資料
                                if (dicSourceChat.ContainsKey(strTalkPageURL))
                                {
                                    dicSourceChat[strTalkPageURL].AddCount += iAddCount;
                                    dicSourceChat[strTalkPageURL].AnswerCount += iAnswer;
                                    dicSourceChat[strTalkPageURL].LikeCount += iLike;
                                    dicSourceChat[strTalkPageURL].SadCount += iSad;
                                    dicSourceChat[strTalkPageURL].AngryCount += iAngry;
                                    dicSourceChat[strTalkPageURL].LoveCount += iLove;
                                    dicSourceChat[strTalkPageURL].WowCount += iWow;
                                    dicSourceChat[strTalkPageURL].HahaCount += iHaHa;
                                    // Per-key merge: for example, a running map {1:2} plus a row
                                    // map {1:3, 2:1} becomes {1:5, 2:1}.
                                    if (dicTEffect.Count > 0)
                                    {
                                        foreach (KeyValuePair<int, int> item in dicTEffect)
                                        {
                                            bool b2;
                                            int key;
                                            Dictionary<int, int> dicEffect;

                                            b2 = dicSourceChat[strTalkPageURL].turneffect.ContainsKey(item.Key);

                                            if (b2)
                                            {
                                                dicEffect = dicSourceChat[strTalkPageURL].turneffect;
                                                key = item.Key;
                                                dicEffect[key] = dicEffect[key] + item.Value;
                                            }
                                            else
                                            {
                                                dicSourceChat[strTalkPageURL].turneffect.Add(item.Key, item.Value);
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    SourceChat obj = new SourceChat();
                                    obj.TalkPageURL = strTalkPageURL;
                                    obj.AddCount = iAddCount;
                                    obj.AnswerCount = iAnswer;
                                    obj.LikeCount = iLike;
                                    obj.SadCount = iSad;
                                    obj.AngryCount = iAngry;
                                    obj.LoveCount = iLove;
                                    obj.WowCount = iWow;
                                    obj.HahaCount = iHaHa;
                                    // The first row's map object becomes the running total for
                                    // this page, so later merges change that same dictionary
                                    // instance, which the first row's day record also references.
                                    obj.turneffect = dicTEffect;
                                    dicSourceChat.Add(strTalkPageURL, obj);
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
                MessageBox.Show("目前沒有任何資料可查詢：" + ex.ToString());
            }

            // The ranking runs largest sum first. OrderByDescending is stable, so pages with equal
            // sums keep the order in which they were first read.
            listOrder = dicSourceChat.Values.ToList().OrderByDescending(p => p.SumChatCount).ToList();
            // Each page name is JavaScript-escaped and quoted, and the names are joined in ranked
            // order to form the categories array.
            string strDayRangeOrder = string.Join(",", listOrder.Select(p => "\"" + HttpUtility.JavaScriptStringEncode(p.TalkPageURL) + "\"").ToArray());

            // The helper cuts off the time of day by formatting each date as year/month/day text
            // and parsing it back, and it swaps the ends if they are reversed. For example, an end
            // date on the 5th and a start date on the 3rd yield three midnight dates, from the 3rd
            // through the 5th.
            Func<DateTime, DateTime, List<DateTime>> funcDaysOfRange = (dtOne, dtTwo) =>
            {
                List<DateTime> listDays = new List<DateTime>();
                DateTime dtFrom = Convert.ToDateTime(dtOne.ToString("yyyy/MM/dd"));
                DateTime dtTo = Convert.ToDateTime(dtTwo.ToString("yyyy/MM/dd"));
                if (dtFrom > dtTo)
                {
                    DateTime dtSwap = dtFrom;
                    dtFrom = dtTo;
                    dtTo = dtSwap;
                }
                for (; dtTo >= dtFrom; dtFrom = dtFrom.AddDays(1d))
                {
                    if (!listDays.Contains(dtFrom))
                        listDays.Add(dtFrom);
                }
                return listDays;
            };

            List<DateTime> listDayRange = funcDaysOfRange(dtStart, dtEnd);
            StringBuilder l_report_sb = new StringBuilder();

            //只取前 10 名
            int intTopCount;
            // For example, fourteen ranked pages give 10 here, while three pages give 3.
            if (listOrder.Count >= 10)
                intTopCount = 10;
            else
                intTopCount = listOrder.Count;

            // Days run oldest first, the reverse of the query order, so the series appear in
            // chronological order.
            foreach (DateTime item in listDayRange)
            {
                l_report_sb.Append("{\"name\":\"" + item.ToString("yyyy/M/d") + "\",\"data\":[");
                StringBuilder l_day_sb = new StringBuilder();

                for (int i = 0; i < intTopCount; i++)
                {
                    int intCount = 0;
                    // The match uses exact DateTime equality against midnight, so a stored date
                    // that carries a time of day gives 0 for that page. If several rows share a
                    // day and page, only the first one found is counted.
                    if (listSourceChatDay.Any(p => p.targetDate == item && p.TalkPageURL == listOrder[i].TalkPageURL))
                    {
                        intCount = listSourceChatDay.Find(p => p.targetDate == item && p.TalkPageURL == listOrder[i].TalkPageURL).SumChatCount;
                    }
                    l_day_sb.Append("{\"name\":\"" + HttpUtility.JavaScriptStringEncode(listOrder[i].TalkPageURL) + "\",\"y\":" + intCount.ToString() + "},");
                }

                // The trailing comma left by the loop is removed. When no page is ranked, nothing
                // was appended and the data array stays empty.
                if (l_day_sb.Length > 0)
                {
                    l_day_sb.Remove(l_day_sb.Length - 1, 1);
                }
                l_report_sb.Append(l_day_sb.ToString());
                l_report_sb.Append("]},");
            }

            // The same trailing-comma trim is applied to the list of day series.
            if (l_report_sb.Length > 0)
            {
                l_report_sb.Remove(l_report_sb.Length - 1, 1);
            }

            strJSONResult = "{\"categories\":[" + strDayRangeOrder + "],\"series\":[" + l_report_sb.ToString() + "]}";
            return strJSONResult;
        }

        /// <summary>
        /// Syncs one day at a time over the list built from the range. Cancellation is checked only
        /// before each day starts, so a day already in progress always finishes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncSourceChatData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            bool cancel;

            List<DateTime> listAll = PublicClass.GetDateList(dtStart, dtEnd);
            foreach (DateTime item in listAll)
            {
                cancel = worker.CancellationPending;
                if (cancel)
                    break;
                SyncSourceChatData(item, worker);
            }
        }

        /// <summary>
        /// Returns an empty string for a null or empty input and for any text that, after
        /// percent-decoding and trimming, does not start with "Talk:". Otherwise it returns the
        /// text with a fixed query wrapper stripped. The cast throws if the object is a non-string
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetTalkPageURL(object strRefer)
        {
            string strResult;
            string strURL = (string)strRefer;
            int intP;
            bool b1;

            if (string.IsNullOrEmpty(strURL))
                return "";

            // Decoding happens before the prefix test, so an encoded colon such as "Talk%3A" still
            // passes the check.
            strURL = Uri.UnescapeDataString(strURL).Trim();
            b1 = strURL.StartsWith("Talk:");
            if (!b1)
                return "";

            // Both the fixed lead-in and the trailing parameter are removed wherever they occur in
            // the string, not only at its ends.
            strURL = strURL.Replace("https://chart-data.example/data/next-social-network-completion/manager/?url_prefix=",
                "").Replace(@"&source_module=TalkPageURL",
                "");

            // If the second fixed address appears, everything from its start onward is dropped.
            // For example, "Talk:Xabc" followed by that address gives "Talk:Xabc", and input
            // without it is returned unchanged.
            intP = strURL.IndexOf("https://chart-data.example/data/image-chart", 0);
            if (intP == -1)
            {
                strResult = strURL;
            }
            else
            {
                strResult = strURL.Substring(0, intP);
            }

            return strResult;

        }

        #endregion


    }
}
