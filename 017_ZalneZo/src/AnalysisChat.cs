/*
 * Exposes a JavaScript function, showReport, to a Chromium page and answers it with an hourly
 * chart of chat activity. A call with a start and end time is handed to the thread pool. That work
 * counts distinct Cid values in the Chat table of the site's Chat.db, grouped by the hour of
 * CreateTime. It places the counts in a 24-slot array and calls showReport in the "_chat" frame
 * with a series object. Database access runs between LockHistoryClass.LockFlagEnter and
 * LockFlagExit, and query errors are logged and leave hours at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Net.HtmlUI;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace ZalneZo
{
    public partial class AnalysisChat : JSObject
    {
        private frmMain pForm;
        internal AnalysisChat(frmMain parentForm)
        {
            pForm = parentForm;
            // Registers the handler under the name showReport so page script can call it.
            AddFunction("showReport").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(showReport);
        }

        private void showReport(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Both arguments must be present and non-empty; otherwise the call is silently ignored
            // and the page gets no reply.
            if (e.Arguments == null
                || e.Arguments.Length < 2
                || string.IsNullOrEmpty(e.Arguments[0].ToString())
                || string.IsNullOrEmpty(e.Arguments[1].ToString()))
            {
                return;
            }

            JArray para = new JArray();
            para.Add(e.Arguments[0].StringValue);
            para.Add(e.Arguments[1].StringValue);

            // The V8 handler returns at once; the two strings travel as a JArray and are parsed
            // again from its text in AsyncshowReport.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncshowReport), para);
        }

        private async void AsyncshowReport(object para)
        {
            #region 参数设置
            DateTime startTime = new DateTime();
            DateTime watteTime = new DateTime();
            var para1 = (JArray)JArray.Parse(para.ToString());
            // Both strings are parsed with Convert.ToDateTime under the current culture.
            startTime = (Convert.ToDateTime(para1[0].ToString()));  
            watteTime = (Convert.ToDateTime(para1[1].ToString()));
            #endregion

            try
            {
                var list = await GetChatAnalysis(startTime, watteTime);
                var cidlisttemp = new List<OutputAnalysisChatJson>();
                cidlisttemp = list;
                list = null;
                list = cidlisttemp.OrderBy(x => x.Hour).ToList();

                string title = "语聊统计";
                string seriesparam = "";
                // Indexed by hour 0–23, and hours with no rows stay 0. Rows (9, 5) and (14, 2)
                // give CidCount[9] = 5 and CidCount[14] = 2, with every other slot 0.
                int[] CidCount = new int[24];//显示会话数
                foreach (var inp in list)
                {
                    CidCount[inp.Hour] = inp.CidCount;//显示会话数
                }

                for (int i = 0; i < CidCount.Count(); i++)
                {
                    // Emits one series per hour, each named CidCount with a single data point, so
                    // the page always receives 24 series; hour 9 above yields
                    // "{name:'CidCount',data: [5]},".
                    seriesparam = seriesparam + "{name:'" + "CidCount" + "',data: [" + CidCount[i].ToString() + "]},";
                }
                // Drops the trailing comma left by the loop.
                seriesparam = seriesparam.TrimEnd(new []{',' });


                // The result is a JavaScript object literal with unquoted keys and single-quoted
                // strings, not strict JSON; it is evaluated as the argument of the page's
                // showReport.
                string querystr = "{series:[" + seriesparam + "],title2:'" + title + "'}";
                pForm.Chromium.Browser.GetFrame("_chat").ExecuteJavaScript("showReport(" + querystr + ")");
                list = null;
                title = null;
                seriesparam = null;
                CidCount = null;
                querystr = null;
            }
            catch (Exception Ex)
            {
                MyDebug.debug(Ex);
            }
        }

        private async Task<List<OutputAnalysisChatJson>> GetChatAnalysis(DateTime startTime, DateTime endTime)
        {
            var list = new List<OutputAnalysisChatJson>();
            string filepath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "\\Data", "Chat.db");
            return await Task.Factory.StartNew(() =>
            {
                // Paired with LockFlagExit in finally, so the flag is released even when the query
                // throws.
                LockHistoryClass.LockFlagEnter();
                try
                {
                    // Bounds use the yyyy-MM-dd HH:mm:ss format, so SQLite's text comparison with
                    // CreateTime is chronological when stored the same way; both ends are
                    // inclusive. The group by clause rides in the condition because it is placed
                    // after where.
                    list = GetListByCondition("Chat",
                                              "strftime('%H', CreateTime) as Hour, count(distinct Cid) as CidCount",
                                              "CreateTime >= '" + startTime.ToString("yyyy-MM-dd HH:mm:ss")
                                              + "' and CreateTime <= '" + endTime.ToString("yyyy-MM-dd HH:mm:ss")
                                              + "' group by Hour",
                                              filepath);
                    // If the query fails, the empty list is returned, and the chart shows all
                    // zeros.
                    return list;
                }
                catch (Exception)
                {
                    return list;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });
        }

        // Begin Chat表查询数据据
        public List<OutputAnalysisChatJson> GetListByCondition(string tableName, string field, string condition, string filepath)
        {
            var list = new List<OutputAnalysisChatJson>();
            try
            {
                using (SQLiteConnection cnn = new SQLiteConnection("Data Source=" + filepath))
                {
                    cnn.Open();
                    using (var transaction = cnn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(cnn))
                        {
                            // Pieces are inserted verbatim into the SQL text; nothing is
                            // parameterised.
                            cmd.CommandText = string.Format(@"select {0} from {1} where {2}",
                                                              field,
                                                              tableName,
                                                              condition);
                            using (var dataReader = cmd.ExecuteReader())
                            {
                                while (dataReader.Read())
                                {
                                    OutputAnalysisChatJson model = new OutputAnalysisChatJson();
                                    // Columns are read by the aliases CidCount and Hour, so the
                                    // field argument must define both.
                                    model.CidCount = Convert.ToInt32(dataReader["CidCount"]);
                                    model.Hour = Convert.ToInt32(dataReader["Hour"]);
                                    list.Add(model);
                                }
                            }
                        }
                        // Commits the read-only transaction after the reader is disposed.
                        transaction.Commit();
                    }
                }
            }
            catch (Exception error)
            {
                MyDebug.debug(error);
            }
            // On error, returns the rows read before the failure, possibly none.
            return list;
        }
        // End Chat表查询数据据
    }
}
