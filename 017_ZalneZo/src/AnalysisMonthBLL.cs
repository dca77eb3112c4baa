/*
 * Exposes a browser-callable function that builds a table of chat counts for a date range and
 * sends it back to the page. The page calls it with two date strings, and showReport hands them to
 * a thread-pool worker. The worker reads per-Hour counts from the site's SQLite chat database
 * under a shared history lock. It then lays the counts out as HTML cells, one column per whole day
 * in the range, and pushes the markup into the page's "content" frame through a JavaScript call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Threading;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ZalneZo
{
    class AnalysisMonthBLL : JSObject
    {
        /// <summary>
        /// Kept as object and cast back to frmMain when the result is sent, to reach its Chromium
        /// browser.
        /// </summary>
        private Object pForm;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal AnalysisMonthBLL(frmMain parentForm)
        {
            pForm = parentForm;
            // Calls from page script to "seldetailanalysismonth" are routed to showReport.
            this.AddFunction("seldetailanalysismonth").Execute += new CfrV8HandlerExecuteEventHandler(showReport);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void showReport(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // With no arguments, nothing is queued and the page gets no reply.
            if (e.Arguments == null || e.Arguments.Length == 0) return;

            if (!string.IsNullOrEmpty(e.Arguments[0].ToString()) && !string.IsNullOrEmpty(e.Arguments[1].ToString()))
            {
                // Both date strings travel to the worker as one JArray, which AsyncshowReport
                // re-parses from its JSON text.
                JArray jArray = new JArray();
                jArray.Add((JToken)((string)e.Arguments[0].StringValue));
                jArray.Add((JToken)((string)e.Arguments[1].StringValue));
                // Queued on the thread pool so the browser callback returns without waiting for
                // the database.
                ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncshowReport), jArray);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void AsyncshowReport(object para)
        {
            JArray jArray = (JArray)JArray.Parse(para.ToString());
            DateTime startTime = new DateTime();
            DateTime endTime = new DateTime();

            startTime = Convert.ToDateTime((string)jArray[0].ToString());
            endTime = Convert.ToDateTime((string)jArray[1].ToString());


            try
            {
                var list = await GetChatAnalysis(startTime, endTime);
                // Sorting by Hour keeps the rows in ascending order, though each one is later
                // placed by its Hour index.
                list = list.OrderBy(l => l.Hour).ToList();

                string result = null;
                string colname = null;
                int colNum = 0;
                TimeSpan sdt2 = new TimeSpan(startTime.Ticks);
                TimeSpan edt2 = new TimeSpan(endTime.Ticks);
                // Duration makes the order of the two dates irrelevant, and Days keeps only whole
                // days, so a gap of 30 days and 12 hours gives 30.
                TimeSpan ts2 = sdt2.Subtract(edt2).Duration();
                // Appending the int to the null string yields its decimal text, for example "30",
                // which is parsed back into colNum.
                colname += ts2.Days;

                colNum = int.Parse(colname);

                //full column
                for (int i = 1; i <= colNum; i++)
                {
                    if (i == colNum)
                    {
                        result = result + "<td>" + i + "<td>";
                    }
                    else
                    {
                        result = result + "<td>" + i + "</td>";
                    }
                }

                var list1 = "";
                // One slot per day column, and each starts at zero, so a day with no row shows 0.
                var list2 = new int[colNum]; ;
                foreach (var item in list)
                {
                    // The Hour value is 1-based against the 0-based array, so a row with Hour 5
                    // and CidCount 7 puts 7 in slot 4, under header column 5.
                    list2[item.Hour - 1] = item.CidCount;
                }

                for (int k = 0; k < list2.Count(); k++)
                {
                    list1 = list1 + "<td>" + list2[k] + "</td>";
                }
                list1 = list1.TrimEnd(',');

                // The body row opens with an empty cell, which sits under the leading header text.
                var str = string.Concat(new string[]{
                    
                    "<tbody><tr>",
                        "<td></td>",
                             list1,
                "</tr></tbody>"
                ,"<thead>"
                    ,"<tr>"
                        , "第一列文本"
                        , result,
                         "</tr>"
                    ,"</thead>",
                   

                }

                );
                frmMain fo = (frmMain)pForm;
                // The markup is passed as a single-quoted JavaScript string argument to
                // switchHtmlanalysisDetail in the "content" frame.
                fo.Chromium.Browser.GetFrame("content").ExecuteJavaScript("switchHtmlanalysisDetail('"+ str+"')");
            }
            catch (Exception e)
            {
                // On any failure the error is logged and the page is not updated.
                MyDebug.debug(e);
            }
        }


        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private async Task<List<OutputAnalysisChatJson>> GetChatAnalysis(DateTime startTime, DateTime endTime)
        {
            List<OutputAnalysisChatJson> chatList = new List<OutputAnalysisChatJson>();
            // Each site has its own data folder, chosen by the current site id.
            string filepath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "_data", "chat.db");
            var list = await Task.Factory.StartNew<List<OutputAnalysisChatJson>>(() =>
            {
                // The lock is released in finally, so the shared history lock is freed on success
                // and on error.
                LockHistoryClass.LockFlagEnter();
                try
                {
                    string tableName = "ChatOnlineLog";
                    // Both bounds are inclusive, and the dates are compared as "yyyy-MM-dd
                    // HH:mm:ss" text. GROUP BY Hour returns one count row per distinct Hour value.
                    string condition = "where UnixTime >= '" + startTime.ToString("yyyy-MM-dd HH:mm:ss") + "' and UnixTime<='" + endTime.ToString("yyyy-MM-dd HH:mm:ss") + "' GROUP BY Hour";
                    chatList = GetListByCondition(tableName, "distinct count(Cid) CidCount,Hour", condition, filepath);
                    return chatList;
                }
                catch (Exception)
                {
                    // An exception here returns the list as it stood before the query, which is
                    // empty.
                    return chatList;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });
            return list;
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public List<OutputAnalysisChatJson> GetListByCondition(string tableName, string field, string condition, string filepath)
        {
            List<OutputAnalysisChatJson> list = new List<OutputAnalysisChatJson>();
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + filepath))
                {
                    conn.Open();
                    // The read runs inside a transaction that is committed once the reader has
                    // closed.
                    using (SQLiteTransaction tx = conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // The field list, table and condition are joined unchanged into a
                            // single SELECT statement.
                            cmd.CommandText = string.Format("SELECT {0} FROM {1} {2}", field, tableName, condition);
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    OutputAnalysisChatJson outputAnalysis = new OutputAnalysisChatJson();
                                    // The columns are read by their alias names, so the field list
                                    // must name its results CidCount and Hour.
                                    outputAnalysis.CidCount = Convert.ToInt32(reader["CidCount"]);
                                    outputAnalysis.Hour = Convert.ToInt32(reader["Hour"]);
                                    list.Add(outputAnalysis);
                                }
                            }
                        }
                        tx.Commit();
                    }
                }
            }
            catch (Exception e)
            {
                // An error is logged and the method returns whatever rows it had read before the
                // failure.
                MyDebug.debug(e);
            }

            return list;


        }

    }
}
