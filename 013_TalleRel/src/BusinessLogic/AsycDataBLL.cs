/*
 * Pulls client archives, chat sessions and messages from a remote HTTP service in pages of 200
 * rows and appends them to local SQLite files under the site's TinyProgram folder. Each fetch
 * reads the largest stored tick from the local table and sends it as maxtick, saves the returned
 * page, then calls itself again. It stops when the service reports an empty list or the error "no
 * file", or when nothing gets saved. Archives are fetched once per run, while chats and messages
 * are fetched once for each calendar month in the chosen range. AutoHistoryData takes that range
 * from a JSON string; GetHistoryData takes it from the page's call to "AsycChat" and reports the
 * outcome back to the page. The shared asycState flag is ANDed across every step, and all database
 * work is wrapped in LockHistoryClass enter/exit pairs.
 */
using Chromium.Remote.Event;
using TalleRel.Common;
using TalleRel.Model;
using TalleRel.Model.Jsons.AsycArchiveData;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalleRel.BusinessLogic
{
    //同步数据
    public partial class AsycDataBLL : JSObject
    {
        #region 成员属性

        private List<Model.MsgModel> allMsgList;//消息数据
        private List<Model.ChatModel> allChatList;//对话记录
        private List<Model.Jsons.AsycArchiveData.ArchiveModel> allArchiveList;//客户档案数据
        /// <summary>
        /// Overall outcome of a sync run: set from GetArchiveData, ANDed with each month's chat and
        /// message result, and also forced to false inside GetChatData and GetMsgData when a page
        /// saves zero rows.
        /// </summary>
        private bool asycState;

        #endregion


        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        internal AsycDataBLL(frmMain parentForm)
        {
            allMsgList = new List<MsgModel>();
            allChatList = new List<ChatModel>();
            allArchiveList = new List<Model.Jsons.AsycArchiveData.ArchiveModel>(); //客户档案数据

            // Exposes a page-callable function named "AsycChat"; each call from the page raises
            // Execute, which runs the manual sync in GetHistoryData.
            this.AddFunction("AsycChat").Execute += new CfrV8HandlerExecuteEventHandler(GetHistoryData);
            this.pForm = parentForm;
            this.asycState = true;
        }
        /// <summary>
        /// No parent form is stored and no page function is registered here, so an instance built
        /// this way is driven through AutoHistoryData, which never touches the form.
        /// </summary>
        internal AsycDataBLL()
        {
            allMsgList = new List<MsgModel>();
            allChatList = new List<ChatModel>();
            allArchiveList = new List<Model.Jsons.AsycArchiveData.ArchiveModel>(); //客户档案数据
            this.asycState = true;
        }

        #endregion

        #region 自动同步数据
        /// <summary>
        /// 按月份去聊天记录最大tick值
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private string GetMaxTick(DateTime time, string tableName, string filepath)
        {
            // The lock is taken before the try so that the finally block only releases a lock that
            // was actually acquired.
            LockHistoryClass.LockFlagEnter();
            try
            {
                SQLiteDataHelper sqlserver = (TalleRel.Common.SQLiteDataHelper)SQLiteDataHelper.GetSqlServer("data source=" + filepath);
                // Limits the query to one calendar month: for a time anywhere in month M it keeps
                // rows whose createtime is strictly after the first of M and strictly before the
                // first of M+1, so only the year and month of the time matter.
                string where = "datetime(createtime) >datetime('" + time.ToString("yyyy-MM-01") + "')and datetime(createtime) < datetime('" + time.AddMonths(1).ToString("yyyy-MM-01") + "')";
                // Any exception yields "" instead, and every caller turns "" into maxtick "0".
                var o = sqlserver.GetQuery(tableName, "MAX(tick)", where).ToString();
                return o;
            }
            catch (Exception e)
            {
                MyDebug.debug("按月份去最大tick异常", e);
                return "";
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// Same as the monthly overload, but the "1=1" filter takes the maximum tick over the whole
        /// table; it is used for client archives, which are not split by month.
        /// </summary>
        private string GetMaxTick(string tableName, string filepath)
        {
            LockHistoryClass.LockFlagEnter();
            try
            {
                SQLiteDataHelper sqlserver = (TalleRel.Common.SQLiteDataHelper)SQLiteDataHelper.GetSqlServer("data source=" + filepath);
                string where = "1=1";
                var o = sqlserver.GetQuery(tableName, "MAX(tick)", where).ToString();
                return o;
            }
            catch (Exception e)
            {
                MyDebug.debug("按月份去最大tick异常", e);
                return "";
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(object value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal; null
            // becomes an empty literal. Fields that use Replace instead have their quotes stripped
            // rather than doubled.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 保存消息数据
        /// </summary>
        /// <param name="msgDataList"></param>
        /// <returns></returns>
        private int SaveMsgData(List<MsgModel> msgDataList)
        {
            // Returns 0 for an empty page; callers read 0 as "nothing saved" and stop paging with
            // a failure.
            if (msgDataList == null || msgDataList.Count == 0) return 0;
            // Messages and chats share the tinyprogram.config database file; client archives live
            // in tb_clients.config.
            var path = @PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tinyprogram.config");
            SQLiteDataHelper sqlserver = (SQLiteDataHelper)SQLiteDataHelper.GetSqlServer("data source=" + path);
            // Only the string building and the insert are under the lock; the path and helper are
            // obtained before it.
            LockHistoryClass.LockFlagEnter();
            try
            {
                StringBuilder strvalue = new StringBuilder();
                foreach (var item in msgDataList)
                {
                    // Each message becomes one "(NULL,'msgid','sid',...)," tuple, with NULL in the
                    // first column, so the whole page goes to the database in a single multi-row
                    // insert.
                    strvalue.Append("(NULL,'" + SqlEscape(item.msgid) + "','" + SqlEscape(item.sid) + "','" + SqlEscape(item.cid)
                         + "','" + SqlEscape(item.tick) + "','" + item.createtime.Replace("'", "")
                         + "','" + item.source.Replace("'", "") + "','" + item.msgtype.Replace("'", "")
                         + "','" + item.content.Replace("'", "") + "'),");
                }
                // TrimEnd drops the comma left after the last tuple. The row count from Insert is
                // what the paging loop checks, and an exception also gives 0.
                return sqlserver.Insert("tb_msg", strvalue.ToString().TrimEnd(','));
            }
            catch (Exception e)
            {
                MyDebug.debug("保存信息数据异常", e);
                return 0;
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// 保存客户档案数据
        /// </summary>
        /// <param name="archiveDataList"></param>
        /// <returns></returns>
        private int SaveArchiveData(List<Model.Jsons.AsycArchiveData.ArchiveModel> archiveDataList)
        {
            // Same empty-page rule as the message save: 0 rows means the caller stops and reports
            // failure.
            if (archiveDataList == null || archiveDataList.Count == 0) return 0;
            var path = @PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tb_clients.config");
            SQLiteDataHelper sqlserver = (SQLiteDataHelper)SQLiteDataHelper.GetSqlServer("data source=" + path);
            LockHistoryClass.LockFlagEnter();
            try
            {
                StringBuilder strvalue = new StringBuilder();
                StringBuilder strwhere = new StringBuilder();
                strwhere.Append("(");
                foreach (var item in archiveDataList)
                {
                    // The column order of this tuple must match the tb_clients table layout,
                    // starting with NULL in the first column.
                    strvalue.Append("(NULL,'" + SqlEscape(item.mobile) + "','" + SqlEscape(item.openid) + "','" + SqlEscape(item.cid)
                        + "','" + SqlEscape(item.avatarurl) + "','" + SqlEscape(item.city)
                        + "','" + SqlEscape(item.country) + "','" + SqlEscape(item.gender)
                        + "','" + SqlEscape(item.language) + "','" + item.nickName.Replace("'", "")
                        + "','" + SqlEscape(item.province) + "','" + SqlEscape(item.age)
                        + "','" + SqlEscape(item.sex) + "','" + item.wechatcode.Replace("'", "")
                        + "','" + SqlEscape(item.qq) + "','" + SqlEscape(item.groupid)
                        + "','" + SqlEscape(item.bisval) + "','" + SqlEscape(item.tagval)
                        + "','" + item.remark.Replace("'", "") + "','" + SqlEscape(item.createtime)
                        + "','" + SqlEscape(item.tick) + "','" + SqlEscape(item.type)
                        + "','" + SqlEscape(item.source) + "','" + SqlEscape(item.mark1) + "'),");
                    // Collects every cid on the page into a parenthesised, quoted list, for
                    // example ('a','b'), after the closing parenthesis is appended below.
                    strwhere.Append("'" + SqlEscape(item.cid) + "',");
                }
                // Passes the value tuples together with the cid list and the key column name "cid"
                // to the Insert overload.
                return sqlserver.Insert("tb_clients", strvalue.ToString().TrimEnd(','), strwhere.ToString().TrimEnd(',') + ")", "cid");
            }
            catch (Exception e)
            {
                MyDebug.debug("保存客户档案数据异常", e);
                return 0;
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// 保存聊天记录
        /// </summary>
        /// <param name="chatDataList"></param>
        /// <returns></returns>
        private int SaveChatData(List<ChatModel> chatDataList)
        {
            // Same empty-page rule as the other saves: 0 rows means the caller stops and reports
            // failure.
            if (chatDataList == null || chatDataList.Count == 0) return 0;
            var path = @PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tinyprogram.config");
            SQLiteDataHelper sqlserver = (SQLiteDataHelper)SQLiteDataHelper.GetSqlServer("data source=" + path);
            MyDebug.debug("SaveChatData 同步数据为：" + (chatDataList == null ? null : chatDataList.ToString()));
            LockHistoryClass.LockFlagEnter();
            try
            {
                StringBuilder strvalue = new StringBuilder();
                StringBuilder strwhere = new StringBuilder();
                strwhere.Append("(");
                foreach (var item in chatDataList)
                {
                    // Counts stored as numbers are written with ToString; the other fields go
                    // through SqlEscape or quote stripping, in the tb_chat column order.
                    strvalue.Append("(NULL,'" + SqlEscape(item.Sid) + "','" + SqlEscape(item.Tick)
                        + "','" + SqlEscape(item.Cid) + "','" + item.CreateTime.Replace("'", "")
                        + "','" + item.EndTime.Replace("'", "") + "','" + item.IP.Replace("'", "")
                        + "','" + item.IPMark.Replace("'", "") + "','" + item.Trails.Replace("'", "")
                        + "','" + SqlEscape(item.Lastcusname) + "','" + SqlEscape(item.Nowcusname) + "','" + item.CusMsgCount.ToString()
                        + "','" + item.VisMsgCount.ToString() + "','" + SqlEscape(item.Sysmsgcount) + "','" + item.VisitCount.ToString()
                        + "','" + SqlEscape(item.Ots) + "','" + SqlEscape(item.Siteid) + "','" + SqlEscape(item.Source) + "','" + SqlEscape(item.Xcxtype) + "'),");
                    // Builds the list of session ids that is passed with key column "sid", in the
                    // same way the archive save passes cids.
                    strwhere.Append("'" + SqlEscape(item.Sid) + "',");
                }
                // Returns the count of rows saved, or 0 on an exception, for GetChatData's paging
                // check.
                return sqlserver.Insert("tb_chat", strvalue.ToString().TrimEnd(','), strwhere.ToString().TrimEnd(',') + ")", "sid");
            }
            catch (Exception e)
            {
                MyDebug.debug("保存对话记录数据异常", e);
                return 0;
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }

        /// <summary>
        /// Counts calendar-month boundaries between two times and ignores the days: a start in
        /// November of one year and an end in February of the next give 12*1 + (2-11) = 3. The
        /// result is 0 inside one month and negative when the end falls before the start.
        /// </summary>
        public int GetMonth(DateTime startTime, DateTime endTime)
        {
            try
            {
                int syear = startTime.Year;
                int smonth, eyear, emonth;
                smonth = startTime.Month;
                eyear = endTime.Year;
                emonth = endTime.Month;
                int result = 12 * (eyear - syear) + (emonth - smonth);
                return result;
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取时间间隔的月份数异常", ex);
                throw;
            }
        }

        /// <summary>
        /// 获取客户档案数据
        /// </summary>
        private bool GetArchiveData()
        {
            // Archives are not split by month, so the cursor is the largest tick across the whole
            // local tb_clients table.
            string maxTick = "";
            string path = "";
            if (true)
            {
                path = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tb_clients.config");
                maxTick = this.GetMaxTick("tb_clients", path);
            }
            bool result = true;
            try
            {
                // The request asks for up to 200 rows with a tick beyond the local maximum; an
                // empty cursor is sent as "0" so the first run starts from the beginning.
                var _ArchiveRequestModel = new AsycCustomerArchivesRequestModel
                {
                    siteid = SystemPara.Siteid,
                    maxtick = maxTick == "" ? "0" : maxTick,
                    pagesize = "200"
                };
                string url = "https://dyservice.example/api/Client.ashx?action=csyncdoc";//客户档案
                // This request passes a timeout of 50000, while the chat and message requests use
                // the helper's default.
                string body = (string)HttpUtil.SendHttpPost(url, JsonConvert.SerializeObject(_ArchiveRequestModel), 50000);
                // Pauses between pages, so each recursive page costs at least half a second.
                System.Threading.Thread.Sleep(500);
                ArchiveRequestResult result1 = JsonConvert.DeserializeObject<ArchiveRequestResult>(body);
                // Finished when the service succeeded with an empty list, or when it reports "no
                // file". Any other failure falls through to the save, where a null or empty list
                // gives 0 and a false result.
                if ((result1.success && result1.list.Count == 0) || result1.error.Equals("no file"))
                {
                    result = true;
                }
                else
                {
                    int count = SaveArchiveData(result1.list);
                    if (count == 0)
                    {
                        result = false;
                    }
                    else
                    {
                        // After a page is saved the local maximum tick has grown, so the recursive
                        // call fetches the next page. Paging continues until an empty page, "no
                        // file", or a page that saves nothing.
                        result = this.GetArchiveData();
                    }
                }
            }
            catch (Exception e)
            {
                MyDebug.debug("获取客户档案数据", e);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Pages through one month's chat sessions; the month is taken from time's year and month,
        /// and the cursor is the largest tick already stored for that month.
        /// </summary>
        private bool GetChatData(DateTime time)
        {
            string path = "";
            if (true)
            {
                path = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tinyprogram.config");
            }
            string maxTick = this.GetMaxTick(time, "tb_chat", path);
            bool result = true;
            try
            {
                var _ChatRequestModel = new AsycDataRequestModel()
                {
                    siteid = SystemPara.Siteid,
                    year = time.Year.ToString(),
                    month = time.Month.ToString(),
                    maxtick = maxTick == "" ? "0" : maxTick,
                    pagesize = "200"
                };
                string url = "https://dyservice.example/api/Client.ashx?action=csynchischat";//历史记录
                // Unlike the archive request, no timeout is passed here.
                string body = (string)HttpUtil.SendHttpPost(url, JsonConvert.SerializeObject(_ChatRequestModel));
                System.Threading.Thread.Sleep(500);
                AsycChatDataResult result1 = JsonConvert.DeserializeObject<AsycChatDataResult>(body);
                bool finished;
                // On success the month is done only when there is no error text and the list is
                // empty. On failure only "no file" counts as done; any other error goes on to a
                // save of zero rows and ends as a failure.
                if (result1.Success)
                {
                    finished = result1.Error == "" && result1.List.Count == 0;
                }
                else
                {
                    finished = result1.Error == "no file";
                }
                if (!finished)
                {
                    // Client phone numbers carried with the chat page are written into tb_clients
                    // before the sessions themselves are saved; errors there are logged and do not
                    // affect the result.
                    UpDoc(result1.listDoc);
                    int count = SaveChatData(result1.List);
                    if (count == 0)
                    {
                        // Writes the failure into the shared flag directly. AutoHistoryData and
                        // GetHistoryData read the flag after this call returns, so the failure
                        // survives their AND.
                        this.asycState = false;
                        result = false;
                    }
                    else
                    {
                        // Recurses with the same month; the newly saved rows raise that month's
                        // maximum tick, so the next request returns the following page.
                        result = this.GetChatData(time);
                    }
                }
            }
            catch (Exception e)
            {
                MyDebug.debug("获取对话记录", e);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 更新客户电话
        /// </summary>
        /// <param name="list"></param>
        private void UpDoc(List<Newtonsoft.Json.Linq.JObject> list)
        {
            try
            {
                // A null or empty list is a no-op, which covers chat pages that carry no phone
                // updates.
                if (list == null || list.Count == 0) return;
                string sql = "";
                // Builds one UPDATE per entry, separated by semicolons, and sends the whole batch
                // in one call. A missing "cid" key escapes to '' and so matches only rows whose
                // cid is empty.
                for (int i = 0; i < list.Count; i++)
                {
                    sql += "UPDATE tb_clients SET mobile='" + SqlEscape(list[i]["mobile"]) + "' WHERE cid='" + SqlEscape(list[i]["cid"]) + "' ;";
                }
                if (sql.Length > 0)
                {
                    var path = @PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tb_clients.config");
                    SQLiteDataHelper sqlserver = (SQLiteDataHelper)SQLiteDataHelper.GetSqlServer("data source=" + path);

                    sqlserver.QueryExecuteNonQuery(sql);

                }
            }
            catch (Exception e)
            {
                MyDebug.debug("更新本地客户电话", e);
            }
        }

        /// <summary>
        /// Pages through one month's messages with the same cursor and stop rules as GetChatData,
        /// but parses the response by hand and waits a full second between pages.
        /// </summary>
        private bool GetMsgData(DateTime time)
        {
            string path = "";
            if (true)
            {
                path = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tinyprogram.config");
            }
            string maxTick = this.GetMaxTick(time, "tb_msg", path);
            bool result = true;

            try
            {
                var requestModel = new AsycDataRequestModel
                {
                    siteid = SystemPara.Siteid,
                    year = time.Year.ToString(),
                    month = time.Month.ToString(),
                    maxtick = maxTick == "" ? "0" : maxTick,
                    pagesize = "200"
                };
                MyDebug.debug("请求参数：" + requestModel);
                string sMsgBody = JsonConvert.SerializeObject(requestModel);
                MyDebug.debug("sMsgBody：" + sMsgBody);
                string url = "https://dyservice.example/api/Client.ashx?action=csynchismsg";//同步消息
                string body = (string)HttpUtil.SendHttpPost(url, sMsgBody);
                MyDebug.debug("resultMsg：" + body);
                System.Threading.Thread.Sleep(1000);

                JObject cs = new JObject();
                var asycMsgResult = new AsycMsgDataResult();
                // A body that is not valid JSON, including an empty body, throws here; the catch
                // below then logs it and returns false for this month.
                cs = JObject.Parse(body);
                asycMsgResult.Success = Convert.ToBoolean(cs["success"]);
                asycMsgResult.Error = Convert.ToString(cs["error"]);
                asycMsgResult.List = new List<MsgModel>();

                // The "list" token is re-parsed as an array. A response without "list" throws, and
                // so does any entry missing one of the eight fields read below, so one malformed
                // row fails the whole month.
                var list = (JArray)JArray.Parse(cs["list"].ToString());
                if (list != null && list.Count != 0)
                {
                    int i = 0;
                    while (i < list.Count)
                    {
                        MsgModel msg = new MsgModel();
                        msg.msgid = list[i]["msgid"].ToString();
                        msg.sid = list[i]["sid"].ToString();
                        msg.cid = list[i]["cid"].ToString();
                        msg.tick = list[i]["tick"].ToString();
                        msg.source = list[i]["source"].ToString();
                        msg.msgtype = list[i]["msgtype"].ToString();
                        msg.content = list[i]["content"].ToString();
                        msg.createtime = list[i]["createtime"].ToString();
                        asycMsgResult.List.Add(msg);
                        i++;
                    }
                }
                MyDebug.debug("同步到数据条数：" + asycMsgResult.List.Count.ToString());
                MyDebug.debug("asycMsgResult.Success：" + asycMsgResult.Success.ToString());
                MyDebug.debug("asycMsgResult.Error：" + asycMsgResult.Error);

                // Same completion rule as chats: success with no error and no rows, or failure
                // with "no file".
                bool finished;
                if (asycMsgResult.Success)
                {
                    finished = asycMsgResult.Error == "" && asycMsgResult.List.Count == 0;
                }
                else
                {
                    finished = asycMsgResult.Error == "no file";
                }
                if (!finished)
                {
                    // A page that arrives with an error but no rows reaches here and saves 0,
                    // which marks the run as failed.
                    int count = SaveMsgData(asycMsgResult.List);
                    if (count == 0)
                    {
                        this.asycState = false;
                        result = false;
                    }
                    else
                    {
                        // Recurses with the same month to fetch the page after the newly stored
                        // maximum tick.
                        result = this.GetMsgData(time);
                    }
                }
            }
            catch (Exception e)
            {
                MyDebug.debug("获取消息数据异常", e);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 统一请求函数
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public bool AutoHistoryData(string para)
        {
            // The return value says only whether an exception escaped; whether each step succeeded
            // is left in asycState.
            bool result;
            try
            {
                allMsgList.Clear();
                allChatList.Clear();
                allArchiveList.Clear();
                // para must be a JSON object with "starttime" and "endtime"; unparsable input
                // throws and makes the method return false.
                JObject json = (JObject)JObject.Parse(para);
                // Archives are synced once per run, before the month loop, and their result seeds
                // the shared flag.
                asycState = GetArchiveData();
                if (true)
                {

                    // The start is cut to midnight. The end is moved to midnight of the following
                    // day, so a range ending on the last day of a month reaches into the next
                    // month and adds one more month to the loop.
                    DateTime starttime = Convert.ToDateTime(json["starttime"]);
                    DateTime start = Convert.ToDateTime(starttime.ToString("yyyy-MM-dd") + " 00:00:00");
                    DateTime endtime = Convert.ToDateTime(json["endtime"]);
                    endtime = endtime.AddDays(1);
                    DateTime end = Convert.ToDateTime(endtime.ToString("yyyy-MM-dd") + " 00:00:00");
                    List<DateTime> dates = new List<DateTime>();

                    // With n month boundaries there are n+1 months to fetch. For example, a start
                    // on the 15th of January and an end in March give n = 2, so the list holds
                    // dates in January, February and March. The day of each date does not matter
                    // because only its year and month are used.
                    int months = GetMonth(start, end);
                    if (months > 0)
                    {
                        for (int i = 0; i <= months; i++)
                        {
                            dates.Add(start.AddMonths(i));
                        }
                    }
                    else
                    {
                        dates.Add(start);
                    }

                    foreach (var time in dates)
                    {
                        // The call comes before the && so that it always runs; with the flag
                        // first, a single earlier failure would skip every later month. Reading
                        // the flag after the call also keeps any false that GetChatData wrote into
                        // it.
                        asycState = GetChatData(time) && asycState;
                        asycState = GetMsgData(time) && asycState;
                    }

                }

                // Set whenever the loop completes, even if asycState ended false.
                result = true;
            }
            catch (Exception e)
            {
                result = false;
                MyDebug.debug("同步数据异常（AutoHistoryData）：", e);
            }
            return result;
        }
        #endregion

        #region 人工同步数据

        /// <summary>
        /// 同步历史记录
        /// </summary>
        private async void GetHistoryData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Runs on the page's "AsycChat" call: it shows a wait window, syncs archives and then
            // each month, and always closes the window and reports the outcome in the finally
            // block.
            allMsgList.Clear();
            allChatList.Clear();
            allArchiveList.Clear();//客户档案数据
            this.pForm.Chromium.ExecuteJavascript("OpenWaitWindow()");
            string tipStr = string.Empty;
            try
            {
                DateTime start = new DateTime();
                DateTime end = new DateTime();
                // The two arguments are taken as start and end dates. If no arguments are given,
                // both stay at the default DateTime, so exactly one month, January of year 1, is
                // requested.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()) && !string.IsNullOrEmpty(e.Arguments[1].ToString()))
                {
                    start = Convert.ToDateTime(e.Arguments[0].ToString());
                    end = Convert.ToDateTime(e.Arguments[1].ToString());
                }
                List<DateTime> dates = new List<DateTime>();

                // Unlike AutoHistoryData, the dates are not moved to midnight and the end is not
                // pushed to the next day, so the months run exactly from the start's month to the
                // end's month.
                int months = this.GetMonth(start, end);
                if (months > 0)
                {
                    for (int i = 0; i <= months; i++)
                    {
                        dates.Add(start.AddMonths(i));
                    }
                }
                else
                {
                    dates.Add(start);
                }
                this.asycState = this.GetArchiveData();
                foreach (var time in dates)
                {
                    // The sync call comes before the && so that every month is still fetched after
                    // a failure, just as in AutoHistoryData.
                    this.asycState = this.GetChatData(time) && this.asycState;
                    this.asycState = this.GetMsgData(time) && this.asycState;
                }
                // A single failed archive, chat or message step anywhere in the range turns the
                // whole run into a failure message.
                if (!this.asycState)
                {
                    tipStr = "数据同步失败";
                }
                else
                {
                    tipStr = "数据同步成功";
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(" 同步历史记录，按前台选择的时间获取，把选择的时间段按月份循环请求服务器，客户档案数据是直接获取的不用按每个月分区获取", ex);
                tipStr = "数据同步失败";
            }
            finally
            {
                // Runs on success and on failure alike, so the wait window always closes and the
                // page's button is always re-enabled.
                this.pForm.Chromium.ExecuteJavascript("CloseWaitWindow()");
                // Serializing the message as JSON makes it a quoted JavaScript string literal for
                // showMessage in the "main-iframe" frame.
                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject(tipStr) + ")");
                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("refresh(" + Newtonsoft.Json.JsonConvert.SerializeObject("0") + ")");
                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("enableButton()");
            }
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 验证当前站点ID是否启用
        /// </summary>
        /// <returns></returns>
        public static string CheckLRIDIsQickApp()
        {
            // An empty result means the site is enabled and not expired; any other value is a
            // message for the user.
            string result = "";
            try
            {
                JObject _TinyProgramIsOpenModel = new JObject();
                _TinyProgramIsOpenModel.Add("siteid", SystemPara.Siteid);
                _TinyProgramIsOpenModel.Add("bisnew", "1");
                string url = "https://dyservice.example/api/Client.ashx?action=isopen";//判断小程序是否开启
                // Posts the site id with bisnew "1" and a timeout of 10000.
                string resultMsg = (string)HttpUtil.SendHttpPost(url, _TinyProgramIsOpenModel.ToString(), 10000);
                // An empty response is treated as a network timeout and returned at once, without
                // the pause below.
                if (resultMsg.Length == 0)
                {
                    result = "网络超时,请重试！";
                    return result;
                }
                JObject json = (JObject)JObject.Parse(resultMsg);
                // Only the first siteinfo entry is checked: a state of "1" gives the not-enabled
                // message.
                bool success = Convert.ToBoolean(json["success"].ToString());
                if (success)
                {
                    var list = (JArray)JArray.Parse(json["siteinfo"].ToString());
                    bool bstime = list[0]["state"].ToString().Equals("1");
                    if (bstime)
                    {
                        result = "该站点未开启，请联系客服开通。";
                    }
                    // The expiry check runs after the state check and overwrites its message, so
                    // an expired maxtime always wins when both apply.
                    bool bsexpired = (Convert.ToDateTime(list[0]["maxtime"].ToString()) < System.DateTime.Now);
                    if (bsexpired)
                    {
                        result = "商务通站点已过期，请联系客服延期。";
                    }
                }
                else
                {
                    // When the service reports failure, its own error text is passed back to the
                    // user.
                    result = json["error"].ToString();
                }
                // This pause is reached only after a response has been parsed; the early timeout
                // return skips it.
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception e)
            {
                MyDebug.debug("验证当前站点ID是否启用异常", e);
                // Any parse or network exception becomes a generic authorization error message
                // rather than propagating to the caller.
                result = "获取授权异常，请联系管理员！";
            }
            return result;
        }

        #endregion

    }
}
