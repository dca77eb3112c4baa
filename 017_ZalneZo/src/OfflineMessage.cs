/*
 * Fetches offline messages for a date range from a remote service, month by month and page by
 * page, and stores them in the local SystemMessage table. It reports progress to page script
 * through LoadingOffLineMsg in the iframe_0 frame. Two page-callable functions start the work: the
 * older path runs on the browser callback itself, while the current path copies the two dates and
 * continues on the thread pool. For each month, the largest stored Tick in that month's window
 * sets the resume point, a request fetches the rows after it, and those rows are inserted. A month
 * is requested again while a pass returns 200. Both paths share allMsgList and the same
 * month-splitting logic.
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using ZalneZo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using ZalneZo;
namespace ZalneZo
{
    class OfflineMessage:Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Owning form, used only to reach the Chromium browser and run script in its iframe_0
        /// frame.
        /// </summary>
        frmMain pForm;
        /// <summary>
        /// Buffer shared by both flows; Msg appends a fetched page here, saves the whole list, and
        /// clears it only after a successful save.
        /// </summary>
        List<ModelOfflineMsg> allMsgList = new List<ModelOfflineMsg>();
        /// <summary>
        /// The page name "GetOfflineMessage" is bound to the current _new implementation, and the
        /// older one stays reachable as "GetOfflineMessageOld".
        /// </summary>
        internal OfflineMessage(frmMain parentForm)
        {
            pForm = parentForm;
            this.AddFunction("GetOfflineMessageOld").Execute += this.GetOfflineMessage;
            //new
            this.AddFunction("GetOfflineMessage").Execute += this.GetOfflineMessage_new;
        }
        private void GetOfflineMessage_new(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // With no arguments the call returns silently and no status is sent to the page.
            if (e.Arguments == null || e.Arguments.Length == 0)
                return;
            if (string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()) || string.IsNullOrEmpty(((object[])e.Arguments)[1].ToString()))
                return;
            // The two date strings are copied into a JArray so that the pool thread gets plain
            // text rather than the V8 argument objects.
            JArray jj = new JArray();  
            jj.Add(JToken.FromObject(e.Arguments[0].StringValue.ToString()));
            jj.Add(JToken.FromObject(e.Arguments[1].StringValue.ToString()));
            // Queues the work on the thread pool, so the script call returns before any network or
            // database work starts.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetOfflineMessage_new), jj);
        }
        /// <summary>
        /// Older flow for a [start, end] date pair. It runs on the browser callback and reports its
        /// result through the page once every month has been tried.
        /// </summary>
        private async void GetOfflineMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
//['2015-06-10','2015-07-10']
            var ret = true;
            var msg = string.Empty;
            

            try
            {
                // The buffer is cleared at the start so that rows left over from a failed earlier
                // run are not saved again.
                this.allMsgList.Clear();

                DateTime time1 = new DateTime();
                DateTime time2 = new DateTime();

                // If either date is missing, both stay at DateTime's default value, GetMonth gives
                // 0, and a single month at that default date is requested.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()) && !string.IsNullOrEmpty(((object[])e.Arguments)[1].ToString()))
                {
                    time1 = Convert.ToDateTime(((object[])e.Arguments)[0].ToString());
                    time2 = Convert.ToDateTime(((object[])e.Arguments)[1].ToString());
                }
                List<DateTime> monthList = new List<DateTime>();
                // GetMonth counts calendar months and ignores days. For example, 2015-06-10 to
                // 2015-07-10 gives 1, so the loop queues 2015-06-10 and 2015-07-10.
                int num = GetMonth(time1, time2);
                if (num > 0)
                {

                    for (int i = 0; i <= num; i++)
                    {
                        monthList.Add(time1.AddMonths(i));
                    }
                }
                else
                {
                    // A zero or negative span, meaning the same month or an end before the start,
                    // still fetches the start month.
                    monthList.Add(time1);
                }
                foreach ( var time in monthList)
                {
                    // The non-short-circuit & still awaits every month after one fails, and ret
                    // stays false once any month has failed.
                    ret = await GetOfflineMsg(time) & ret;
                }
                MyDebug.debug(this.allMsgList.Count);
                if (!ret)
                {
                    msg = "加载失败";
                }
                else
                {

                    // On success the status names the whole range in yyyy-MM-dd form. Any failed
                    // month replaces it with the failure text.
                    msg = time1.ToString("yyyy-MM-dd")+ "到"+ time2.ToString("yyyy-MM-dd")+"加载完毕";

                }
                monthList = null;

            }
            catch (Exception)
            {
              msg= "加载失败";
            }
            finally
            {
                // This block runs after success and after exceptions alike. It sends the status
                // text, then the loading label, then a call with no argument, in that order.
                // SerializeObject turns each text into a quoted, escaped JavaScript string
                // literal.
                pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg("
                                            + JsonConvert.SerializeObject(msg)
                                            + ")");
                pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg("
                                            + JsonConvert.SerializeObject("加载离线消息")
                                            + ")");
                pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg()");
            }


        }
        /// <summary>
        /// Pool-thread body of the current flow. para is the JArray built in GetOfflineMessage_new,
        /// and the month splitting here matches the older flow.
        /// </summary>
        private async void AsynGetOfflineMessage_new(object para)
        {
            var ret = true;
            var msg = string.Empty;


            try
            {
                this.allMsgList.Clear();

                // para.ToString() gives the array's JSON text, which is parsed back into a JArray.
                JArray ja = JArray.Parse(para.ToString());
                DateTime time1 = new DateTime();
                DateTime time2 = new DateTime();

                if (ja != null && ja.Count > 0 && !string.IsNullOrEmpty(ja[0].ToString()) && !string.IsNullOrEmpty(ja[1].ToString()))
                {
                    time1 = Convert.ToDateTime(ja[0].ToString());
                    time2 = Convert.ToDateTime(ja[1].ToString());
                }
                List<DateTime> monthList = new List<DateTime>();
                int num = GetMonth(time1, time2);
                if (num > 0)
                {

                    for (int i = 0; i <= num; i++)
                    {
                        monthList.Add(time1.AddMonths(i));
                    }
                }
                else
                {
                    monthList.Add(time1);
                }
                foreach (var time in monthList)
                {
                    // The & operator keeps fetching the remaining months after a failure, as in
                    // the older flow.
                    ret = await GetOfflineMsg_new(time) & ret;
                }
                MyDebug.debug(this.allMsgList.Count);
                if (!ret)
                {
                    msg = "加载失败";
                }
                else
                {

                    msg = time1.ToString("yyyy-MM-dd") + "到" + time2.ToString("yyyy-MM-dd") + "加载完毕";

                }
                ja = null;
                monthList = null;

            }
            catch (Exception)
            {
                msg = "加载失败";
            }
            finally
            {
                pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg("
                                            + JsonConvert.SerializeObject(msg)
                                            + ")");
                pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg("
                                            + JsonConvert.SerializeObject("加载离线消息")
                                            + ")");
                pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg()");
            }
        }
        /// <summary>
        /// Doubles single quotes so a value fits inside a '...' SQL literal. Null becomes an empty
        /// string, so the column is still written.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        /// <summary>
        /// 批量导入离线消息到数据库
        /// </summary>
        private async Task<int> SaveOfflineMsg(List<ModelOfflineMsg> leavingMsgList)
        {
            // Runs on a pool task. It writes every item as one multi-row VALUES list of 22 quoted
            // columns and returns what BalChatMsg.Insert returns, or 0 on any exception.
            return await Task.Factory.StartNew<int>(() =>
            {
                try
                {
                    var filepath = PublicClass.GetRobotDataPath(PublicData.Instance.InitData.Siteid.ToString(), "meaagedata");
                    StringBuilder strSb = new StringBuilder();
                    foreach (var item in leavingMsgList)
                    {
                        // CreateTime and IP have their quotes removed instead of doubled, and they
                        // do not go through the null handling in SqlText.
                        strSb.Append("('" + SqlText(item.Cid) + "','" + SqlText(item.Sid) + "','" + item.CreateTime.Replace("'", "") + "','"
                           + SqlText(item.Tick) + "','" + item.IP.Replace("'", "") + "','"
                           + SqlText(item.IPMark) + "','"
                           + SqlText(item.Note) + "','" + SqlText(item.Name) + "','"
                           + SqlText(item.Telephone) + "','"
                           + SqlText(item.Wechat) + "','" + SqlText(item.Email) + "','"
                           + SqlText(item.QQ) + "','"
                           + SqlText(item.Mark1) + "','" + SqlText(item.Mark2) + "','" + SqlText(item.Mark3) + "','"
                           + SqlText(item.Mark4) + "','"
                           + SqlText(item.Mark5) + "','" + SqlText(item.Mark6) + "','" + SqlText(item.Mark7) + "','"
                           + SqlText(item.Mark8) + "','"
                           + SqlText(item.Mark9) + "','" + SqlText(item.Mark10)

                           + "'),"
                         );
                    }
                    // TrimEnd drops the comma after the last row group. For example,
                    // "(...),(...)," becomes "(...),(...)".
                    var ret = BalChatMsg.Insert(filepath, "SystemMessage", strSb.ToString().TrimEnd(','));
                    return ret;
                }
                catch (Exception ex)
                {
                    MyDebug.debug(ex);
                    pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg("
                                                   + JsonConvert.SerializeObject("加载失败")
                                                   + ")");
                    // A result of 0 is the failure signal, which Msg turns into -1.
                    return 0;
                }
                finally
                {
                }
            });
        }
        /// <summary>
        /// Saves one page of the JSON rows returned by Msg_new. Callers pass only non-empty arrays.
        /// A missing key makes ToString throw on null, and the catch then returns 0.
        /// </summary>
        private async Task<int> SaveOfflineMsg_new(JArray ja)
        {
            return await Task.Factory.StartNew<int>(() =>
            {
                try
                {
                    var filepath = PublicClass.GetRobotDataPath(PublicData.Instance.InitData.Siteid.ToString(), "meaagedata");
                    StringBuilder strSb = new StringBuilder();
                    
                    for (int i = 0; i < ja.Count; i++)
                    {
                        var tick = ja[i]["tick"].ToString();
                        // Any stored row with the same tick is deleted first, so a page fetched
                        // again replaces those rows instead of adding copies. Deletes run one by
                        // one, before the single insert.
                        var ret = BalChatMsg.Delete(filepath, "SystemMessage", "tick='" + tick.Replace("'", "''") + "'");
                        // Each of the 22 fields has its quotes doubled and is then URL-encoded
                        // before it goes into the literal. Readers of this table get encoded text.
                        strSb.AppendFormat("('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}','{10}','{11}','{12}','{13}','{14}','{15}','{16}','{17}','{18}','{19}','{20}','{21}'),",
                           System.Web.HttpUtility.UrlEncode(ja[i]["cid"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["sid"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["createTime"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["tick"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["iP"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["iPmark"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["note"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["name"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["telephone"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["wechat"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["email"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["qq"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["mark1"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["mark2"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["mark3"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["mark4"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["mark5"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["mark6"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["mark7"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["mark8"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["mark9"].ToString().Replace("'", "''")),
                           System.Web.HttpUtility.UrlEncode(ja[i]["mark10"].ToString().Replace("'", "''"))
                         );
                    }
                    return BalChatMsg.Insert(filepath, "SystemMessage", strSb.ToString().TrimEnd(','));
                }
                catch (Exception ex)
                {
                    MyDebug.debug(ex);
                    pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg("
                                                   + JsonConvert.SerializeObject("加载失败")
                                                   + ")");
                    return 0;
                }
                finally
                {
                }
            });
        }
        /// <summary>
        /// Repeats Msg for one month while it returns 200. A negative code means failure, and 0 or
        /// any other positive value ends the month as a success.
        /// </summary>
        private async Task<bool> GetOfflineMsg( DateTime time)
        {
            var ChatAndMsgFilePath = PublicClass.GetRobotDataPath(PublicData.Instance.InitData.Siteid.ToString(), "meaagedata");
            int ret = 200;
            while (ret == 200)
            {
                ret = await this.Msg(time, ChatAndMsgFilePath);
            }
            // -1 (save failed), -2 (bad status in the new path) and -88 (exception) all end up
            // here.
            if (ret < 0)
                return false;
            return true;
        }
        /// <summary>
        /// Same paging loop as GetOfflineMsg, driving Msg_new. It keeps requesting while a pass
        /// returns 200, which matches the pageSize that Msg_new sends.
        /// </summary>
        private async Task<bool> GetOfflineMsg_new( DateTime time)
        {
            var ChatAndMsgFilePath = PublicClass.GetRobotDataPath(PublicData.Instance.InitData.Siteid.ToString(), "meaagedata");
            int ret = 200;
            while (ret == 200)
            {
                ret = await this.Msg_new(time, ChatAndMsgFilePath);
            }
            if (ret < 0)
                return false;
            return true;
        }


        private async Task<int> Msg( DateTime time,string ChatAndMsgFilePath)
        {
            try
            {
                var tableName= "SystemMessage";
                // An empty result, including the "" returned when GetMaxTick fails, is sent as
                // "0".
                var maxTick = await this.GetMaxTick(time, tableName, ChatAndMsgFilePath);

                string sendJson = string.Empty;
                JObject sendObj = new JObject();
                sendObj.Add("SiteId", PublicData.Instance.InitData.Siteid);
                sendObj.Add("Year", time.Year.ToString());
                // Month is zero-padded, so June is sent as "06".
                sendObj.Add("Month", time.ToString("MM"));
                sendObj.Add("MaxTick", maxTick == "" ? "0" : maxTick);
                sendObj.Add("CommandName", "GetOfflineMessage");
                sendJson = sendObj.ToString(Formatting.None);
                string url = SystemPara.WTBotUrl + "OfflineMessage.ashx";
                string response = HttpUtil.SendHttpPost(url, sendJson);
                // Waits 500 ms on a pool task after each request before handling the response.
                await Task.Factory.StartNew(() => Thread.Sleep(500));

                var asycOfflineMsgResult = JsonConvert.DeserializeObject<AsycOfflineMsgResult>(response);
                // Two results count as "nothing more" and return 0 to end the month: an
                // unsuccessful response with Error "NoData", or a successful one with no error and
                // an empty list.
                if ((!asycOfflineMsgResult.Success && asycOfflineMsgResult.Error == "NoData")
                    || (asycOfflineMsgResult.Success && asycOfflineMsgResult.Error == "" && asycOfflineMsgResult.List.Count == 0))
                    return 0;
                this.allMsgList.AddRange(asycOfflineMsgResult.List);

                // The whole buffer is saved, so rows kept after an earlier failed save in the same
                // run are written along with this page.
                var ret = await SaveOfflineMsg(this.allMsgList);
                if (ret == 0)
                    return -1;
                this.allMsgList.Clear();
                return ret;
            }
            catch (Exception ex) {

                MyDebug.debug(ex);
                pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg("
                                               + JsonConvert.SerializeObject("加载失败")
                                               + ")");
                // -88 marks an exception. The page has already been sent the failure text before
                // GetOfflineMsg turns this into false.
                return -88;

            }
        }
        /// <summary>
        /// Current fetch for one month. It posts the resume tick and a page size of 200 to the
        /// configured message endpoint, then saves the returned rows. It returns the save result, 0
        /// for no data, -1 for a failed save, -2 for a non-zero status and -88 for an exception.
        /// </summary>
        private async Task<int> Msg_new( DateTime time,string ChatAndMsgFilePath)
        {
            try
            {
                var tableName= "SystemMessage";
                var maxTick = await this.GetMaxTick_new(time, tableName, ChatAndMsgFilePath);

                JObject sendObj = new JObject();
                sendObj.Add("maxTick", maxTick == "" ? "0" : maxTick);
                sendObj.Add("pageSize", 200);
                // ChatFile is the year followed by the two-digit month. For example, June 2015
                // becomes "201506".
                sendObj.Add("ChatFile", time.Year.ToString() + (time.Month.ToString().Length != 1 ? time.Month.ToString() : "0" + time.Month.ToString()));
                string siteId = PublicData.Instance.InitData.Siteid;
                int type = 8;
                // The endpoint comes from the RobotMessageUrl app setting, with a built-in
                // fallback, and carries type 8 and the site id in the query string.
                string url = string.Format("{0}?type={1}&siteid={2}", System.Configuration.ConfigurationManager.AppSettings["RobotMessageUrl"] ?? "https://robot.example/api/message", type, siteId);
                // The key joins the type number, a fixed literal and the site id, so it is
                // different for each site.
                string key = type.ToString() + "KEY_PART_PLACEHOLDER" + siteId;
                // The JSON body is passed through PublicClass.EnString with this key before
                // posting. The response is read as plain JSON.
                string response = HttpUtil.SendHttpPost(url, PublicClass.EnString(sendObj.ToString(Formatting.None), key, EnumLrPointKey.NewSwtKey));
                JObject robj = JObject.Parse(response);

                // Only status "0" carries rows, in data. Any other status gives -2, and the month
                // is counted as failed.
                if (robj["status"].ToString() == "0")
                {
                    JArray ja = JArray.Parse(robj["data"].ToString());
                    if (ja.Count == 0)
                        return 0;

                    var ret = await SaveOfflineMsg_new(ja);
                    if (ret == 0)
                        return -1;
                    return ret;
                }
                else
                    return -2;
            }
            catch (Exception ex) {

                MyDebug.debug(ex);
                pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg("
                                               + JsonConvert.SerializeObject("加载失败")
                                               + ")");
                // Same -88 exception code as Msg, after the failure text has been sent to the
                // page.
                return -88;

            }
        }
        /// <summary>
        /// Returns, as text, the largest Tick in the local table between the given date and one
        /// month later, compared as strings. For example, 2015-06-10 gives the window '2015-06-10'
        /// to '2015-07-10'. On error it returns "", which the caller sends as "0".
        /// </summary>
        private async Task<string> GetMaxTick(DateTime time, string tableName, string filepath)
        {
            return await Task.Factory.StartNew<string>(() =>
            {
                // Access to the history database is held under LockHistoryClass for the query, and
                // the finally block releases it even when the query throws.
                LockHistoryClass.LockFlagEnter();
                try
                {
                    // Ordering Tick descending with limit 1 selects the newest row in the window.
                    // The window starts on the given day, not on the first of the month.
                    return BalChatMsg.GetQuery(filepath, tableName,
                    "",
                    "Tick > '" + time.ToString("yyyy-MM-dd") + "' and Tick < '" + time.AddMonths(1).ToString("yyyy-MM-dd") + "' order by Tick desc limit 1"
                ).ToString();
                }
                catch (Exception ex)
                {
                    MyDebug.debug(ex);
                    pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg("
                                                   + JsonConvert.SerializeObject("加载失败!")
                                                   + ")");
                    return "";
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });
        }
        /// <summary>
        /// Same max-tick query as GetMaxTick, used by the current flow. Msg_new sends an empty
        /// result as "0".
        /// </summary>
        private async Task<string> GetMaxTick_new(DateTime time, string tableName, string filepath)
        {
            return await Task.Factory.StartNew<string>(() =>
            {
                LockHistoryClass.LockFlagEnter();
                try
                {
                    return BalChatMsg.GetQuery(filepath, tableName,
                    "",
                    "Tick > '" + time.ToString("yyyy-MM-dd") + "' and Tick < '" + time.AddMonths(1).ToString("yyyy-MM-dd") + "' order by Tick desc limit 1"
                ).ToString();
                }
                catch (Exception ex)
                {
                    MyDebug.debug(ex);
                    pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript("LoadingOffLineMsg("
                                                   + JsonConvert.SerializeObject("加载失败!")
                                                   + ")");
                    return "";
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }

            });
        }

        /// <summary>
        /// Counts whole calendar months from start to end, ignoring days. For example, 2015-11-20
        /// to 2016-02-01 gives 12*1 + (2 - 11) = 3. An end before the start gives a negative
        /// number.
        /// </summary>
        public int GetMonth( DateTime startTime, DateTime endTime)
        {
            try
            {
                
                int y = startTime.Year;
                int endY = endTime.Year;
                int mon = startTime.Month;
                int m = endTime.Month;
               

                return 12 * (endY - y) + (m - mon);
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                pForm.Chromium.Browser.GetFrame("iframe_0").ExecuteJavaScript(
                            "LoadingOffLineMsg("
                            + JsonConvert.SerializeObject("加载失败!")
                            + ")");
                return 0;
            }
        }

    }
}
