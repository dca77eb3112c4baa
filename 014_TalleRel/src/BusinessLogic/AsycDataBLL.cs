/*
 * Copies a site's client archives, chat records and messages from the web service into local
 * SQLite files, and checks whether the site is enabled. AutoHistoryData, or GetHistoryData when
 * the page calls it, first pulls archives, then splits the chosen date range into months and pulls
 * chats and then messages for each month. Each Get method reads the largest stored tick, posts it
 * with the site id, saves the returned page through a Save method, and calls itself again until
 * the service reports no more data or a page saves nothing. GetMaxTick and the Save methods hold
 * the LockHistoryClass lock while they work, and the shared asycState flag records whether every
 * step succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalleRel.Common;
using Net.HtmlUI;
using Chromium.Remote;
using Chromium.Remote.Event;
using TalleRel.Model;
using TalleRel.Model.Jsons;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalleRel.Model.Jsons.AsycArchiveData;
using System.Web;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// 描述：初始化HTML中的JS事件实现
    /// </summary>
    public partial class AsycDataBLL : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// 构造函数，初始化JS方法
        /// </summary>
        internal AsycDataBLL(frmMain parentForm)
        {
            // pForm is what GetHistoryData uses to open and close the wait window and to call the
            // main-iframe, so it must be set before the page can invoke the function below.
            pForm = parentForm;
            // Exposes a function named "AsycChat" to the page's JavaScript; each call from the
            // page raises GetHistoryData with the page's arguments.
            this.AddFunction("AsycChat").Execute += new CfrV8HandlerExecuteEventHandler(GetHistoryData);
            allMsgList = new List<MsgModel>();
            allChatList = new List<ChatModel>();
            allArchiveList = new List<ArchiveModel>();
            asycState = true;
        }

        private List<MsgModel> allMsgList;
        private List<ChatModel> allChatList;
        private List<ArchiveModel> allArchiveList;
        /// <summary>
        /// The drivers overwrite asycState with the archive result at the start of a run and then
        /// AND in each month's chat and message results; GetChatData and GetMsgData also set it to
        /// false directly when a page saves nothing.
        /// </summary>
        private bool asycState;

        /// <summary>
        /// Leaves pForm unset and registers no page function, so an instance built this way can
        /// only be driven through AutoHistoryData.
        /// </summary>
        internal AsycDataBLL()
        {
            allMsgList = new List<MsgModel>();
            allChatList = new List<ChatModel>();
            allArchiveList = new List<ArchiveModel>();
            asycState = true;
        }

        /// <summary>
        /// 把值转换为SQL字符串字面量中可用的文本
        /// </summary>
        private static string SqlText(object value)
        {
            // Doubling every single quote lets the text sit inside a '...' SQL literal, so O'Brien
            // becomes O''Brien; Convert.ToString turns a null value into an empty string.
            return Convert.ToString(value).Replace("'", "''");
        }

        #region 按月份去最大tick
        /// <summary>
        /// 获取tick，根据时间和表名去最大tick（这种情况是按月份去tick）
        /// </summary>
        /// <param name="time">时间</param>
        /// <param name="tableName">表名</param>
        /// <param name="filepath">数据库文件</param>
        /// <returns></returns>
        private string GetMaxTick(DateTime time, string tableName, string filepath)
        {
            // The history lock is taken before the database is opened and is released in finally,
            // so this read is serialized with the Save methods, which take the same lock.
            LockHistoryClass.LockFlagEnter();
            try
            {
                SQLiteDataHelper sqlLiteHelper = SQLiteDataHelper.GetSqlServer("data source=" + filepath);
                // The window is strict on both sides, so for time 2024-03-17 the filter is
                // createtime > '2024-03-01' and createtime < '2024-04-01'.
                string swhere = "datetime(createtime) >datetime('" + time.ToString("yyyy-MM-01") + "')";
                swhere += "and datetime(createtime) < datetime('" + time.AddMonths(1).ToString("yyyy-MM-01") + "')";
                // The maximum comes back as text; callers send "0" in its place when it is an
                // empty string.
                string maxtick = sqlLiteHelper.GetQuery(tableName, "MAX(tick)", swhere).ToString();
                return maxtick;
            }
            catch (Exception ex)
            {
                MyDebug.debug("按月份去最大tick异常", ex);
                // Returning an empty string on failure makes the caller request from tick 0, which
                // is the start of that month's data.
                return "";
            }
            finally { LockHistoryClass.LockFlagExit(); }
        }

        /// <summary>
        /// 获取tick，根据表名去最大tick
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="filepath">数据库文件</param>
        /// <returns></returns>
        private string GetMaxTick(string tableName, string filepath)
        {
            LockHistoryClass.LockFlagEnter();
            try
            {
                SQLiteDataHelper sqlLiteHelper = SQLiteDataHelper.GetSqlServer("data source=" + filepath);
                // An always-true filter makes the maximum span the whole table, because client
                // archives are not split by month.
                string swhere = "1=1";
                string maxtick = sqlLiteHelper.GetQuery(tableName, "MAX(tick)", swhere).ToString();
                return maxtick;
            }
            catch (Exception ex)
            {
                MyDebug.debug("按月份去最大tick异常", ex);
                return "";
            }
            finally { LockHistoryClass.LockFlagExit(); }
        } 
        #endregion
        /// <summary>
        /// 描述：保存消息数据
        /// </summary>
        #region 保存消息数据
        /// <summary>
        /// 保存消息数据
        /// </summary>
        /// <param name="msgDataList"></param>
        private int SaveMsgData(List<MsgModel> msgDataList)
        {
            // A null or empty page returns 0 without opening the database, and callers read 0 as
            // nothing saved.
            if (msgDataList == null || msgDataList.Count == 0) return 0;
            // Message rows go to tinyprogram.config, the same file that GetMaxTick reads for
            // tb_msg.
            string tinyProgrampath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tinyprogram.config");
            SQLiteDataHelper sqlLiteHelper = SQLiteDataHelper.GetSqlServer("data source=" + tinyProgrampath);
            LockHistoryClass.LockFlagEnter();
            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (MsgModel msg in msgDataList)
                {
                    // Only messages whose cid contains "LRWT_", does not contain "union" and is at
                    // most 40 characters become rows. The first column is written as NULL. In
                    // createtime, source, msgtype and content the quotes are removed rather than
                    // doubled, so any apostrophes in the stored text are lost.
                    if (!msg.cid.Contains("union") && msg.cid.Contains("LRWT_") && msg.cid.Length<=40)
                        sb.Append("(NULL,'" + SqlText(msg.msgid) + "','" + SqlText(msg.sid) + "','" + SqlText(msg.cid) + "','" + SqlText(msg.tick) + "','" + msg.createtime.Replace("'", "") + "','" + msg.source.Replace("'", "") + "','" + msg.msgtype.Replace("'", "") + "','" + msg.content.Replace("'", "") + "'),");

                }
                // Each row was followed by a comma, and TrimEnd removes the last one so the text
                // reads (...),(...); the count returned by Insert is what callers compare with 0.
                return sqlLiteHelper.Insert("tb_msg", sb.ToString().TrimEnd(new char[] { ',' }));
            }
            catch (Exception ex)
            {
                MyDebug.debug("保存信息数据异常", ex);
                // Any failure here, including a null field, reports 0 saved, and that stops the
                // caller's paging loop.
                return 0;
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }
        #endregion

        /// <summary>
        /// 描述：保存客户档案数
        /// </summary>
        #region 保存客户档案数
        /// <summary>
        /// 保存客户档案数
        /// </summary>
        /// <param name="archiveDataList"></param>
        private int SaveArchiveData(List<ArchiveModel> archiveDataList)
        {
            if (archiveDataList == null || archiveDataList.Count == 0) return 0;
            // Archives are stored in their own file, tb_clients.config, which is separate from
            // chats and messages.
            string tinyProgrampath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tb_clients.config");
            SQLiteDataHelper sqlLiteHelper = SQLiteDataHelper.GetSqlServer("data source=" + tinyProgrampath);
            LockHistoryClass.LockFlagEnter();
            try
            {
                StringBuilder sbvalue = new StringBuilder();
                StringBuilder sbwhere = new StringBuilder();
                // sbwhere collects the accepted cids as a parenthesized list, for example
                // ('LRWT_a','LRWT_b'), which is passed to Insert together with the column name
                // "cid".
                sbwhere.Append("(");
                foreach (ArchiveModel msg in archiveDataList)
                {
                    // Archives use the same cid rules as messages, but the length limit is 35
                    // characters instead of 40; nickName has its quotes removed rather than
                    // doubled.
                    if (! msg.cid.Contains("union") && msg.cid.Contains("LRWT_") && msg.cid.Length <= 35)
                    {
                        sbvalue.Append("(NULL,'" + SqlText(msg.mobile) + "','" + SqlText(msg.openid) + "','" + SqlText(msg.cid) + "','" + SqlText(msg.avatarurl) + "','" + SqlText(msg.city) + "','" + SqlText(msg.country) + "','" + SqlText(msg.gender) + "','" + SqlText(msg.language) + "','" + msg.nickName.Replace("'", "") + "','" + SqlText(msg.province) + "','" + SqlText(msg.age) + "','" + SqlText(msg.sex) + "','" + SqlText(msg.wechatcode) + "','" + SqlText(msg.qq) + "','" + SqlText(msg.groupid) + "','" + SqlText(msg.bisval) + "','" + SqlText(msg.tagval) + "','" + SqlText(msg.remark) + "','" + SqlText(msg.createtime) + "','" + SqlText(msg.tick) + "','" + SqlText(msg.type) + "','" + SqlText(msg.source) + "','" + SqlText(msg.mark1) + "','" + SqlText(msg.mark2) + "'),");
                        sbwhere.Append("'" + SqlText(msg.cid) + "',");
                    }
                }
                // If no archive passes the filter, the value text is empty and the cid list
                // becomes "()".
                return sqlLiteHelper.Insert("tb_clients", sbvalue.ToString().TrimEnd(new char[] { ',' }), sbwhere.ToString().TrimEnd(new char[] { ',' }) + ")","cid");
            }
            catch (Exception ex)
            {
                MyDebug.debug("保存客户档案数据异常", ex);
                return 0;
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }
        #endregion

        /// <summary>
        /// 描述：保存对话记录数据
        /// </summary>
        #region 保存对话记录数据
        /// <summary>
        /// 保存对话记录数据
        /// </summary>
        /// <param name="chatDataList"></param>
        private int SaveChatData(List<ChatModel> chatDataList)
        {
            if (chatDataList == null || chatDataList.Count == 0) return 0;
            // Chats share tinyprogram.config with messages.
            string tinyProgrampath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tinyprogram.config");
            SQLiteDataHelper sqlLiteHelper = SQLiteDataHelper.GetSqlServer("data source=" + tinyProgrampath);
            LockHistoryClass.LockFlagEnter();
            try
            {
                StringBuilder sbvalue = new StringBuilder();
                StringBuilder sbwhere = new StringBuilder();
                sbwhere.Append("(");
                foreach (ChatModel msg in chatDataList)
                {
                    // Chats are not filtered by cid, so every row in the page is written. The
                    // counters are written as text from ToString, and the time, IP, IP mark and
                    // trail fields have their quotes removed.
                    sbvalue.Append("(NULL,'" + SqlText(msg.Sid) + "','" + SqlText(msg.Tick) + "','" + SqlText(msg.Cid) + "','" + msg.CreateTime.Replace("'", "") + "','" + msg.EndTime.Replace("'", "") + "','" + msg.IP.Replace("'", "") + "','" + msg.IPMark.Replace("'", "") + "','" + msg.Trails.Replace("'", "") + "','" + SqlText(msg.Lastcusname) + "','" + SqlText(msg.Nowcusname) + "','" + msg.CusMsgCount.ToString() + "','" + msg.VisMsgCount.ToString() + "','" + SqlText(msg.Sysmsgcount) + "','" + msg.VisitCount.ToString() + "','" + SqlText(msg.Ots) + "','" + SqlText(msg.Siteid) + "','" + SqlText(msg.Source) + "','" + SqlText(msg.Xcxtype) +  "'),");
                    // The sid of every chat is collected into the list that goes to Insert
                    // together with the column name "sid".
                    sbwhere.Append("'"+ SqlText(msg.Sid) +"',");
                }
                return sqlLiteHelper.Insert("tb_chat", sbvalue.ToString().TrimEnd(new char[] { ',' }), sbwhere.ToString().TrimEnd(new char[] { ',' }) + ")", "sid");
            }
            catch (Exception ex)
            {
                MyDebug.debug("保存对话记录数据异常", ex);
                return 0;
            }
            finally{ LockHistoryClass.LockFlagExit(); }
        }
        #endregion

        /// <summary>
        /// 描述：获取时间内包含几个月份
        /// </summary>
        #region 获取时间内包含几个月份
        /// <summary>          
        /// 获取时间内包含几个月份     
        /// </summary>          
        /// <param name="startTime">开始时间</param>          
        /// <param name="endTime">结束时间</param>          
        /// <returns>时间月份总数</returns>       
        public int GetMonth(DateTime startTime, DateTime endTime)
        {
            int year;
            int month;
            int endyear;
            int endmount;
            int months = 0;
            try
            {
                year = startTime.Year;          //获取开始的年
                month = startTime.Month;                    //获取开始的月份
                endyear = endTime.Year;         //获取结束的年份
                endmount = endTime.Month;                   //获取结束月份
                // Only the calendar months are counted and the days are ignored. For example,
                // 2023-11-28 to 2024-02-01 gives 12*1 + (2-11) = 3, and an end date before the
                // start date gives a negative number.
                months = 12 * (endyear - year) + (endmount - month);       //获取月份总数
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取时间间隔的月份数异常", ex);
                // The error is logged and then thrown again, so the caller's catch decides what
                // happens next.
                throw;
            }
            return months;
        }
        #endregion

        /// <summary>
        /// 描述：获取档案数据
        /// </summary>
        #region 获取档案数据
        /// <summary>
        /// 获取客户档案数据
        /// </summary>
        private bool GetArchiveData()
        {
            string filepath;
            string maxtick;
            //数据库文件
            filepath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tb_clients.config");
            //获取最大tick
            maxtick = GetMaxTick("tb_clients", filepath);
            // GetMaxTick ran before this try and catches its own errors; the tick it returns
            // covers the whole tb_clients table.
            try
            {
                #region 请求档案数据

                AsycCustomerArchivesRequestModel reqModel = new AsycCustomerArchivesRequestModel();
                reqModel.siteid = SystemPara.Siteid;
                // The largest locally stored tick goes into each request, so every call reflects
                // what the previous page saved; an empty tick is sent as "0".
                reqModel.maxtick = (maxtick == "" ? "0" : maxtick);
                reqModel.pagesize = "2000";
                var reqStr = reqModel;
                var reqResult = string.Empty;
                var postResult = JsonConvert.SerializeObject(reqStr);
                // The archive request passes an explicit timeout of 50000 and asks for pages of
                // 2000 records, while chats and messages use 200.
                reqResult = HttpUtil.SendHttpPost("https://service.example/api/Client.ashx?action=csyncdoc", postResult, 50000);    //同步客户档案
                // Waits 500 ms after each archive request before the response is handled.
                System.Threading.Thread.Sleep(500);

                ArchiveRequestResult archiveDataResult = JsonConvert.DeserializeObject<ArchiveRequestResult>(reqResult);
                bool isFinished;
                // A successful reply with an empty list ends the sync. Any other reply ends it
                // only when error equals "no file", so a successful page with records goes on to
                // be saved.
                if (archiveDataResult.success && archiveDataResult.list.Count == 0)
                    isFinished = true;
                else
                    isFinished = archiveDataResult.error.Equals("no file");
                if (isFinished) return true;    //没有更多数据
                int result = SaveArchiveData(archiveDataResult.list);
                // If the page saves nothing, for example because every cid was filtered out, the
                // stored tick stays the same, and recursing would send the same request again;
                // returning false stops that.
                if (result == 0) return false;   //本地没有保存任何数据
                // Each saved page raises MAX(tick), so the recursive call asks for the next page,
                // and the call depth grows with the number of pages.
                return GetArchiveData();
                #endregion
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取客户档案数据", ex);
                // Errors in parsing or deserializing the reply end the archive sync with false.
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 描述：获取时间段内人对话记录数据
        /// </summary>
        #region 获取时间段内人对话记录数据
        /// <summary>
        /// 获取对话记录数据
        /// </summary>
        private bool GetChatData(DateTime time)
        {
            string filepath;
            string maxtick;
            //数据库文件
            filepath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tinyprogram.config");
            //获取最大tick
            maxtick = GetMaxTick(time, "tb_chat", filepath);
            // The tick used here comes only from chats created in the month of time, so each month
            // is paged on its own.
            try
            {
                #region 请求对话记录数据
                AsycDataRequestModel reqModel = new AsycDataRequestModel();
                reqModel.siteid = SystemPara.Siteid;
                // Year and month are sent as plain numbers without padding, for example "2024" and
                // "3".
                reqModel.year = time.Year.ToString();
                reqModel.month = time.Month.ToString();
                reqModel.maxtick = (maxtick == "" ? "0" : maxtick);
                reqModel.pagesize = "200";
                var reqStr = reqModel;
                var reqResult = string.Empty;
                var postResult = JsonConvert.SerializeObject(reqStr);
                reqResult = HttpUtil.SendHttpPost("https://service.example/api/Client.ashx?action=csynchischat", postResult);    //同步对话记录
                System.Threading.Thread.Sleep(500);

                AsycChatDataResult asycDataResult = JsonConvert.DeserializeObject<AsycChatDataResult>(reqResult);
                bool isFinished;
                // On a successful reply the sync ends only when error is empty and the list is
                // empty; on a failed reply it ends only for "no file".
                if (asycDataResult.Success)
                    isFinished = asycDataResult.Error == "" && asycDataResult.List.Count == 0;
                else
                    isFinished = asycDataResult.Error == "no file";
                if (isFinished) return true;    //没有更多数据
                // Phone numbers in listDoc are written to tb_clients before the chats are saved,
                // and this happens even when the chat save below stores nothing.
                UpDoc(asycDataResult.listDoc);
                int result = SaveChatData(asycDataResult.List);
                if (result == 0)    //本地没有保存任何数据
                {
                    // The shared flag is cleared as well as the result, so the run reports failure
                    // even if later months succeed.
                    asycState = false;
                    return false;
                }
                // Recursion continues with the same month, and the next request carries the higher
                // tick that the save just stored.
                return GetChatData(time);
                #endregion
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取对话记录", ex);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 描述：更新本地客户档案电话
        /// </summary>
        #region 更新返回给本地的电话
        /// <summary>
        /// 更新返回给本地的电话
        /// </summary>
        /// <param name="list">反向给本地的电话数组</param>
        private void UpDoc(List<JObject> list)
        {
            try
            {
                // A null or empty list returns without opening the database.
                if (list == null || list.Count == 0) return;
                string sql = "";
                // Each object adds one UPDATE statement, and a missing key becomes an empty
                // string. For example, {"mobile":"138","cid":"LRWT_1"} gives UPDATE tb_clients SET
                // mobile='138' WHERE cid='LRWT_1' ;, and all the statements run as one batch.
                for (int i = 0; i < list.Count; i++)
                    sql += "UPDATE tb_clients SET mobile='" + SqlText(list[i]["mobile"]?.ToString()) + "' WHERE cid='" + SqlText(list[i]["cid"]?.ToString()) + "' ;";
                if (sql.Length > 0)
                {
                    string tinyProgrampath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tb_clients.config");
                    SQLiteDataHelper sqlLiteHelper = SQLiteDataHelper.GetSqlServer("data source=" + tinyProgrampath);
                    // The updates run against tb_clients.config, the file that holds the archives,
                    // not the file that holds the chats.
                    sqlLiteHelper.QueryExecuteNonQuery(sql);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so GetChatData still goes on to save the chats.
                MyDebug.debug("更新本地客户电话", ex);
            }
        }
        #endregion

        /// <summary>
        /// 描述：获取消息数据
        /// </summary>
        #region 获取消息数据
        /// <summary>
        /// 获取消息数据
        /// </summary>
        private bool GetMsgData(DateTime time)
        {
            string filepath;
            string maxtick;
            //数据库文件
            filepath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tinyprogram.config");
            //获取最大tick
            maxtick = GetMaxTick(time, "tb_msg", filepath);
            // The tick used here comes from the tb_msg rows created in the month of time.
            try
            {
                //把数据打包，准备发送
                #region 请求消息数据
                AsycDataRequestModel reqModel = new AsycDataRequestModel();
                reqModel.siteid = SystemPara.Siteid;
                reqModel.year = time.Year.ToString();
                reqModel.month = time.Month.ToString();
                reqModel.maxtick = (maxtick == "" ? "0" : maxtick);
                reqModel.pagesize = "200";
                // These logs record the month, the tick and the request body for each message
                // page.
                MyDebug.debug("time:" + time.ToString("yyyy-MM-dd"));
                MyDebug.debug("获取消息数据:siteid" + SystemPara.Siteid + "  year:" + time.Year.ToString() + "  month:" + time.Month.ToString() + "  maxtick:" + maxtick);
                var reqStr = reqModel;
                var reqResult = string.Empty;
                var postResult =  JsonConvert.SerializeObject(reqStr);
                MyDebug.debug("sMsgBody:" + postResult);
                reqResult = HttpUtil.SendHttpPost("https://service.example/api/Client.ashx?action=csynchismsg", postResult);    //同步消息记录
                // Message pages wait 1000 ms after each request, which is twice as long as chats
                // and archives.
                System.Threading.Thread.Sleep(1000);
                MyDebug.debug("resultMsg:" + reqResult);
                JObject result = new JObject();
                AsycMsgDataResult asycMsgResult = new AsycMsgDataResult();
                JArray doList=default(JArray);  //返回的数据
                int i=0;
                int saveResult;
                MsgModel msgModel;
                bool isrepeat;
                bool isFinished;
                // An empty or invalid reply makes JObject.Parse throw, which ends in the catch
                // below with false.
                result = JObject.Parse(reqResult);
                #region 组装结果集
                asycMsgResult.Success = Convert.ToBoolean(result["success"]);
                asycMsgResult.Error = Convert.ToString(result["error"]);
                asycMsgResult.List = new List<MsgModel>();
                // The list is read by hand instead of through a deserializer, and a missing "list"
                // key throws here.
                doList = JArray.Parse(result["list"].ToString());
                while (i < doList.Count)
                {
                    msgModel = new MsgModel();
                    // Each field is read with ToString, so a record with any of these keys missing
                    // aborts the whole page.
                    msgModel.msgid = doList[i]["msgid"].ToString();
                    msgModel.sid = doList[i]["sid"].ToString();
                    msgModel.cid = doList[i]["cid"].ToString();
                    msgModel.tick = doList[i]["tick"].ToString();
                    msgModel.createtime = doList[i]["createtime"].ToString();
                    msgModel.source = doList[i]["source"].ToString();
                    msgModel.msgtype = doList[i]["msgtype"].ToString();
                    msgModel.content = doList[i]["content"].ToString();
                    asycMsgResult.List.Add(msgModel);
                    i++;
                }
                #endregion
                MyDebug.debug("同步到数据条数：" + asycMsgResult.List.Count.ToString());
                MyDebug.debug("asycMsgResult.Success：" + asycMsgResult.Success.ToString());
                MyDebug.debug("asycMsgResult.Error：" + asycMsgResult.Error);
                if (asycMsgResult.Success)
                    isFinished = asycMsgResult.Error == "" && asycMsgResult.List.Count == 0;
                else
                    isFinished = asycMsgResult.Error == "no file";
                if (isFinished)
                {
                    MyDebug.debug("1");
                    return true;    //没有更多数据
                }
                MyDebug.debug("2");
                saveResult = SaveMsgData(asycMsgResult.List); //保存消息数据
                MyDebug.debug("3：" + asycMsgResult.List.Count.ToString());
                // Saving nothing leaves the tick unchanged, so the recursion would repeat the same
                // request; asycState is cleared and the loop stops.
                isrepeat = (saveResult == 0);
                if (isrepeat)   //本地没有保存任何数据
                {
                    asycState = false;
                    return false;
                }
                // Each saved page raises the month's MAX(tick), so the next call asks for the
                // following page.
                return GetMsgData(time);    //还有数据，继续发请求
                #endregion
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取消息数据异常", ex);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 描述：服务器数据同步到本地
        /// </summary>
        #region 服务器数据同步到本地（入口）
        /// <summary>
        /// 自动同步历史记录
        /// </summary>
        /// <param name="para">starttime：起始时间；endtime：结束时间</param>
        /// <returns></returns>
        public bool AutoHistoryData(string para)
        {
            try
            {
                allMsgList.Clear();
                allChatList.Clear();
                allArchiveList.Clear ();
                // para must be JSON with "starttime" and "endtime" keys; a parse failure makes the
                // method return false.
                JObject paraObj = JObject.Parse(para);
                // Archives are synced first, and their result is the starting value of asycState
                // for the whole run.
                asycState = GetArchiveData();
                DateTime StartTimes;
                DateTime EndTimes;
                DateTime now = Convert.ToDateTime(paraObj["starttime"]);
                // The start time is cut back to midnight of its date.
                StartTimes = Convert.ToDateTime(now.ToString("yyyy-MM-dd") + " 00:00:00");
                now = Convert.ToDateTime(paraObj["endtime"]);
                // For example, an endtime of 2024-03-05 14:00 becomes an EndTimes of 2024-03-06
                // 00:00.
                now=now.AddDays(1);
                EndTimes = Convert.ToDateTime(now.ToString("yyyy-MM-dd") + " 00:00:00");    //加一天是为了把结束时间的那一天也查询出来

                List < DateTime> tlist = new List<DateTime>();
                // For a start of 2024-01-20 and an EndTimes of 2024-03-06, j = 2, so the months
                // are Jan 20, Feb 20 and Mar 20, and only their year and month are used. An end
                // date of 2024-01-31 moves to 2024-02-01, so February is included as well.
                int j = GetMonth(StartTimes, EndTimes);

                if (j > 0)
                {
                    // The loop bound is inclusive, so j months apart gives j+1 entries.
                    for (int i = 0; i <= j; i++)
                    {
                        tlist.Add(StartTimes.AddMonths(i));
                    }
                }
                else
                {
                    // When j is zero or negative, only the start month is synced.
                    tlist.Add (StartTimes);
                }
                foreach  (DateTime t in tlist) 
                {
                    // Each fetch call is placed to the left of &&, so every month is requested
                    // even after an earlier failure; with the operands the other way round,
                    // short-circuiting would skip the remaining months.
                    asycState = GetChatData(t) && asycState;
                    asycState = GetMsgData(t) && asycState;
                } 
                
                // A failed sync is only logged, and the method still returns true; it returns
                // false only when an exception reaches the catch.
                if (asycState == false)
                {
                    MyDebug.debug("启用线程自动同步数据同步失败（AutoHistoryData）" + asycState.ToString());
                }
                return true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("同步数据异常（AutoHistoryData）：", ex);
                return false;

            }
        }

        #endregion

        /// <summary>
        /// 描述：浏览历史记录
        /// </summary>
        #region 同步历史记录，按前台选择的时间获取
        /// <summary>
        /// 获取历史数据，按前台选择的时间获取
        /// 把选择的时间段按月份循环请求服务器
        /// </summary>
        /// <returns></returns>
        private async void GetHistoryData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The method contains no await, so even though it is async it runs to the end on the
            // thread that raised the page call.
            allMsgList.Clear();
            allChatList.Clear();
            allArchiveList.Clear();
            // The wait window is opened before any request is sent, and the finally block always
            // closes it.
            pForm.Chromium.ExecuteJavascript("OpenWaitWindow()"); //告诉打开等待、展示目前进度
            string message = string.Empty;
            try
            {
                DateTime StartTimes = default(DateTime);
                DateTime EndTimes = default(DateTime);
                // If the arguments are missing, both dates stay at DateTime.MinValue, GetMonth
                // returns 0, and January of year 1 is the only month requested. Only one argument
                // makes the index throw, which ends in the failure message.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()) && !string.IsNullOrEmpty(e.Arguments[1].ToString()))
                {
                    StartTimes = Convert.ToDateTime(e.Arguments[0].ToString()); //起始时间
                    EndTimes = Convert.ToDateTime(e.Arguments[1].ToString());   //结束时间
                }
               
                List<DateTime> tlist = new List<DateTime>();            //月份查询集合
                // Unlike AutoHistoryData, the times from the page are neither cut back to midnight
                // nor given an extra day before the months are counted.
                int j = GetMonth(StartTimes, EndTimes); //月份数
                if (j > 0)
                {
                    for (int i = 0; i <= j; i++)
                    {
                        tlist.Add(StartTimes.AddMonths(i));
                    }
                }
                else
                {
                    tlist.Add(StartTimes);
                }
                //加载客户档案
                asycState = GetArchiveData();
                //直到所有数据同步完成或者发生异常退出
                foreach (DateTime t in tlist) 
                {
                    // The call order matches AutoHistoryData: each fetch sits to the left of && so
                    // that no month is skipped after a failure.
                    asycState = GetChatData(t) && asycState;
                    asycState = GetMsgData(t)&&asycState;
                }
                if (!asycState)
                {
                    // The message depends only on the combined asycState of the archives and every
                    // month's chats and messages.
                    message = "数据同步失败";
                }
                else
                {
                    message = "数据同步成功";
                }
                tlist = null;
            }
            catch (Exception ex)
            {
                MyDebug.debug(" 同步历史记录，按前台选择的时间获取，把选择的时间段按月份循环请求服务器，客户档案数据是直接获取的不用按每个月分区获取", ex);
                // An exception, such as an unparseable date, reports failure to the page instead
                // of escaping the event handler.
                message = "数据同步失败";
            }
            finally {
                // These page calls run on success and on failure alike, so the wait window is
                // always closed and the query page always gets its button back.
                pForm.Chromium.ExecuteJavascript("CloseWaitWindow()"); //关闭等待窗口
                // Serializing the message with JsonConvert produces a quoted, escaped JavaScript
                // string literal that can be placed directly in the call.
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject(message) + ")");   //返回给查询页面数据同步成功还是失败
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("refresh(" + Newtonsoft.Json.JsonConvert.SerializeObject("0") + ")");  //让查档案的页面刷新
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("enableButton()");  //恢复查询页面的按钮
            }
        } 
        #endregion

        /// <summary>
        /// Asks the service whether the site is open and not expired. It returns an empty string
        /// when both checks pass and a readable message otherwise.
        /// </summary>
        public static string CheckLRIDIsQickApp()
        {
            string errorMsg="";
            try
            {
                JObject checksite = new JObject();
                // The request carries the site id and bisnew set to "1".
                checksite.Add("siteid", (JToken)SystemPara.Siteid);
                checksite.Add("bisnew", (JToken)"1");
                var posUrl = "https://service.example/api/Client.ashx?action=isopen";
                var postStr = checksite.ToString();
                string sMsgBody = HttpUtil.SendHttpPost(posUrl, postStr, 10000);
                bool success;
                // An empty reply is treated as a network timeout and is returned right away,
                // without the pause at the end.
                if (sMsgBody.Length == 0)
                {
                    return "网络超时,请重试！";
                }
                JObject isqicksite = JObject.Parse(sMsgBody);
                success = Convert.ToBoolean(isqicksite["success"].ToString());
                if (success)   //验证成功
                {
                    JArray sitelist = JArray.Parse(isqicksite["siteinfo"].ToString());
                    // Only the first siteinfo entry is checked, and a state of "1" means the site
                    // has not been opened.
                    bool isclosed = sitelist[0]["state"].ToString().Equals("1");
                    if (isclosed)
                    {
                        errorMsg = "该站点未开启，请联系客服开通。";
                    }
                    //检查当前时间是否大于最大的时间
                    bool isnew = Convert.ToDateTime(sitelist[0]["maxtime"].ToString()) < DateTime.Now;
                    if (isnew)
                    {
                        errorMsg = "商务通站点已过期，请联系客服延期。";
                    }
                    //保存最多查询时间
                    TalleRel.Common.SystemPara.CompanyMsxTime = DateTime.Parse(sitelist[0]["maxtime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    // When the check is not successful, the error text from the service is
                    // returned as it is.
                    errorMsg = isqicksite["error"].ToString();
                }
                System.Threading.Thread.Sleep(500);
                return errorMsg;

            }
            catch (Exception ex)
            {
                MyDebug.debug("验证当前站点ID是否启用异常", ex);
                // Any parse error or missing key in the reply produces this generic message
                // instead of an exception.
                errorMsg = "获取授权异常，请联系管理员！";
                return  errorMsg;
            }

        }
    }
}
