/*
 * Keeps a local SQLite chat-history database in step with a remote HTTP API, and answers the UI's
 * JSON queries against that database. SyncHistoryData drives the sync. It reads the largest local
 * tick and splits the date range into months. For each month, GetChatData and
 * GetChannelFormVisitData page through the API recursively and hand each page to SaveChatData or
 * SaveChannelFormVisitData, which build one multi-row INSERT with quotes doubled by EscapeSql.
 * SyncRemarkUpdateData then applies remark edits newer than the largest local updatetick. The
 * query methods take a JSON string of filters, run SQL on their own SQLiteConnection and return a
 * JSON string. Most database work sits between LockHistoryClass.LockFlagEnter and a LockFlagExit
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObviNor.Common;
using ObviNor.Model;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using ObviNor.Model.AsycData;
using Newtonsoft.Json;
using System.Web;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Threading;
namespace ObviNor.Dal
{
    /// <summary>
    /// Holds no fields. The methods share only the SQLite files, the SystemPara settings and the
    /// lock reached through LockHistoryClass.
    /// </summary>
    public class DaoHistorical
    {
        /// <summary>
        /// Returns the largest tick in tableName as text, or "" when the query throws.
        /// SyncHistoryData sends this value to the API as the lower bound, so only newer records
        /// are requested.
        /// </summary>
        public static string GetMaxTick(string tableName, string dbFileName)
        {
            // Entered before the try and released in the finally, so the lock is freed even when
            // the query throws.
            LockHistoryClass.LockFlagEnter();
            try
            {
                SQLiteDataHelper DBConn1 = SQLiteDataHelper.GetDBConn(dbFileName);

                // An always-true condition, because GetQuery takes a where clause and the maximum
                // must cover every row.
                string strWhere = "1= 1";
                // The aggregate comes back through GetQuery and is turned into text with ToString.
                string maxtick = DBConn1.GetQuery(tableName, "max(tick) as tick", strWhere).ToString();
                return maxtick;
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取表中最大tick值异常", ex);
                // An empty string marks failure. Both GetChatData and SyncHistoryData turn it into
                // a zero tick before sending.
                return "";
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }
        /// <summary>
        /// Same as GetMaxTick but over updatetick, the column that SyncRemarkUpdateData raises when
        /// a remark changes. Its result tells the server which remark edits are still missing
        /// locally.
        /// </summary>
        public static string GetMaxUpdateTick(string tableName, string dbFileName)
        {
            LockHistoryClass.LockFlagEnter();
            try
            {
                SQLiteDataHelper DBConn1 = SQLiteDataHelper.GetDBConn(dbFileName);

                string strWhere = "1= 1";
                string maxtick = DBConn1.GetQuery(tableName, "max(updatetick) as updatetick", strWhere).ToString();
                return maxtick;
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取表中最大updatetick值异常", ex);
                return "";
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }
        /// <summary>
        /// Counts calendar-month boundaries between the two times and ignores the days. For
        /// example, November of one year to February of the next gives 1*12 + (2-11) = 3. The
        /// result is 0 within the same month and negative when endTime falls in an earlier month.
        /// </summary>
        public static int GetMonth(DateTime startTime, DateTime endTime)
        {
            try
            {
                int year1 = startTime.Year;
                int year2 = endTime.Year;

                int month1 = startTime.Month;
                int month2 = endTime.Month;

                int MonthDiff = (year2 - year1) * 12 + (month2 - month1);
                return MonthDiff;

            }
            catch (Exception ex)
            {
                MyDebug.debug("获取两个时间相差月份异常.", ex);
                // Rethrows after logging, so the catch in SyncHistoryData decides the outcome.
                throw;
            }
        }
        /// <summary>
        /// 保存获取到的数据到本地数据库
        /// </summary>
        public static int SaveChatData(List<ChatModel> chatDataList)
        {
            // Null or empty input returns 0, the same value as a failed insert.
            if (chatDataList == null || chatDataList.Count == 0)
            {
                return 0;
            }

            // The connection helper is obtained before the lock. The lock covers only the
            // statement building and the insert.
            SQLiteDataHelper DBConn1 = SQLiteDataHelper.GetDBConn("ChatHistory");


            LockHistoryClass.LockFlagEnter();
            try
            {
                // values collects one parenthesised tuple per model, each followed by a comma. The
                // trailing comma is trimmed before the insert.
                StringBuilder values = new StringBuilder();
                StringBuilder names = new StringBuilder();
                // There are 34 column names, and the format string below has 34 placeholders in
                // the same order. Adding or moving a column means editing both lists.
                names.Append("guid,cid,sid,ip,area,keyWord,trail,fname,fsex,fage,fwechat,fqq,femail,fmobile,ftel,fcontent,fremark,tick,recontent,createtime,updatetick,gid,formid,cuspara,remark1,remark2,remark3,remark4,remark5,remark6,remark7,remark8,remark9,remark10");
                foreach (ChatModel model in chatDataList)
                {
                    // Text fields are wrapped in single quotes after EscapeSql doubles any quote
                    // inside them. sid, fage, tick and updatetick ({2}, {9}, {17}, {20}) are
                    // written bare, as numbers. fremark is URL-encoded before escaping, so it is
                    // stored in encoded form. remark1 to remark10 always receive empty strings.
                    values.AppendFormat("('{0}','{1}',{2},'{3}','{4}','{5}','{6}','{7}','{8}',{9},'{10}','{11}','{12}','{13}','{14}','{15}','{16}',{17},'{18}','{19}',{20},'{21}','{22}','{23}','{24}','{25}','{26}','{27}','{28}','{29}','{30}','{31}','{32}','{33}'),",
                        EscapeSql(model.guid),
                        EscapeSql(model.cid),
                        model.sid,
                        EscapeSql(model.ip),
                        EscapeSql(model.area),
                        EscapeSql(model.keyWord),
                        EscapeSql(model.trail),
                        EscapeSql(model.fname),
                        EscapeSql(model.fsex),
                        model.fage,
                        EscapeSql(model.fwechat),
                        EscapeSql(model.fqq),
                        EscapeSql(model.femail),
                        EscapeSql(model.fmobile),
                        EscapeSql(model.ftel),
                        EscapeSql(model.fcontent),
                        EscapeSql(HttpUtility.UrlEncode(model.fremark)),
                        model.tick,
                        EscapeSql(model.recontent),
                        EscapeSql(model.createtime),
                        model.updatetick,
                        EscapeSql(model.gid),
                        EscapeSql(model.formid),
                        EscapeSql(model.cuspara),
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        "",
                        "");
                }

                // All rows go in as one multi-row INSERT, and the return value is whatever Insert
                // reports; GetChatData treats 0 as failure. names has no trailing comma, so its
                // TrimEnd leaves it unchanged. The last argument is a condition string passed to
                // Insert as it stands.
                return DBConn1.Insert("tblChatHistory", values.ToString().TrimEnd(new char[] { ',' }), names.ToString().TrimEnd(new char[] { ',' }), "sid in (select sid from tblChatHistory)");
            }
            catch (Exception ex)
            {

                MyDebug.debug("保存记录到本地数据库异常.", ex);
                // Any exception, including a failing insert, comes back as 0.
                return 0;
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }
        /// <summary>
        /// 获取指定年月的记录
        /// </summary>
        /// <param name="time">年月</param>
        /// <param name="chatTick">本地最大tick值</param>
        /// <param name="pageindex">请求的页码</param>
        public static bool GetChatData(DateTime time, string chatTick, int pageindex)
        {
            // With a page size of 2, a month with n records costs about n/2 requests, each
            // followed by a 100 ms pause.
            int pageSize = 2;
            try
            {
                // The request carries site, user and serial from SystemPara, plus the year, the
                // month, the tick lower bound and the page position.
                AsycDataRequestModel requestModel = new AsycDataRequestModel();
                requestModel.siteid = SystemPara.Siteid;
                requestModel.userid = SystemPara.UserName;
                requestModel.year = time.Year.ToString();
                requestModel.month = time.Month.ToString();
                requestModel.sn = SystemPara.SN;
                // An empty tick is sent as "0". SyncHistoryData already maps an empty tick to
                // DateTime.MinValue.Ticks, which is also 0.
                requestModel.tick = (chatTick == "") ? "0" : chatTick;
                requestModel.pagesize = pageSize;
                requestModel.pageindex = pageindex;

                // Serialized with Json.NET defaults, so property names go out exactly as they are
                // declared on AsycDataRequestModel.
                string paramJson = JsonConvert.SerializeObject(requestModel);


                // Posted as a JSON body to the chat-data endpoint under LrApiHost.
                string backget = WebServiceUrl.LrApiHost + "/LrApi/GetChatDataV2.aspx";
                string retStr = HttpUtil.SendHttpPost(backget, paramJson);
                // A 100 ms pause follows every request, including each recursive page.
                Thread.Sleep(100);
                AsycChatDataResult aycChatResult = JsonConvert.DeserializeObject<AsycChatDataResult>(retStr);

                // Two reply shapes end the month with success and without saving. One is a failed
                // reply carrying that exact error text. The other is a successful reply with an
                // empty error and an empty list.
                if ((aycChatResult.success == false && aycChatResult.error == "获取数据为0") || (aycChatResult.success == true && aycChatResult.error == "" && aycChatResult.list.Count == 0))
                {
                    return true;
                }

                // A positive total leads to saving and possibly more pages. A zero or negative
                // total that missed the early exit falls through to return true with nothing
                // saved.
                if (aycChatResult.total > 0)
                {
                    int result = SaveChatData(aycChatResult.list);
                    // A page that saves nothing stops the recursion and reports failure for this
                    // month.
                    if (result == 0)
                        return false;

                    //如果当前页小于总页数，递归获取要的数据
                    int totalCount = aycChatResult.total / pageSize;
                    // Integer division. A total of 5 gives totalCount 2, so pages 1, 2 and 3 are
                    // requested, and at page 3 the check 3 <= 2 fails and paging stops. A total of
                    // 4 also gives 2, so page 3 is requested too; it comes back empty and takes
                    // the early exit. chatTick is passed on unchanged, so every page uses the same
                    // lower bound even as saved pages raise the local maximum.
                    if (pageindex <= totalCount)
                        return GetChatData(time, chatTick, pageindex + 1);

                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取指定年月的记录异常.", ex);
                // HTTP failures, unparsable replies and save exceptions all end here as false.
                return false;
            }
            // Reached when total is not positive or the last page has been processed.
            return true;
        }
        /// <summary>
        /// 同步本地数据库
        /// </summary>
        public static string SyncHistoryData(DateTime startTime, DateTime endTime)
        {
            // The result is "OK" only when the final form-visit call succeeds; an exception
            // anywhere leaves "NO".
            string result = "NO";
            try
            {

                List<DateTime> timeList = new List<DateTime>();

                // For example, monthDiff 3 adds startTime plus 1, 2 and 3 months, four entries in
                // all. A value of 0 or less adds only startTime, so a reversed range syncs just
                // the start month.
                int monthDiff = GetMonth(startTime, endTime);

                if (monthDiff > 0)
                {
                    for (int i = 0; i <= monthDiff; i++)
                    {
                        // AddMonths keeps the day of the month where it exists and clamps it
                        // otherwise, so a start on the 31st still lands inside each following
                        // month.
                        timeList.Add(startTime.AddMonths(i));
                    }
                }
                else
                {
                    timeList.Add(startTime);
                }

                // One tick is read before the loop and reused for every month, so the lower bound
                // does not move as earlier months are saved.
                string tick = GetMaxTick("tblChatHistory", "ChatHistory");


                // flag is overwritten on every pass of both loops. The chat results of all months,
                // and the form results of all but the last month, are discarded.
                bool flag = false;
                foreach (DateTime dt in timeList)
                {
                    flag = GetChatData(dt, string.IsNullOrEmpty(tick) ? DateTime.MinValue.Ticks.ToString() : tick, 1);
                }


                //获取表单参数数据
                string tick2 = GetMaxTick("tblChannelFormVisit", "ChatHistory");
                // Form-visit records are synced month by month in the same order, using their own
                // maximum tick from tblChannelFormVisit.
                foreach (DateTime dt in timeList)
                {
                    flag = GetChannelFormVisitData(dt, string.IsNullOrEmpty(tick2) ? DateTime.MinValue.Ticks.ToString() : tick2, 1);
                }


                // Remark updates are requested once, for the first month in the list only, and
                // their result does not affect the returned string. The list always has at least
                // one entry, so FirstOrDefault never yields the default.
                SyncRemarkUpdateData(timeList.FirstOrDefault());

                // Only the outcome of the last GetChannelFormVisitData call decides "OK".
                if (flag)
                    result = "OK";

            }
            catch (Exception ex)
            {
                MyDebug.debug("同步本地数据库异常", ex);
            }
            return result;
        }
        /// <summary>
        /// 更新记录保存
        /// </summary>
        public static bool SyncRemarkUpdateData(DateTime time)
        {
            try
            {
                string updatetick = GetMaxUpdateTick("tblChatHistory", "ChatHistory");
                AsycRemarkUpdateRequest requestModel = new AsycRemarkUpdateRequest();
                requestModel.siteid = SystemPara.Siteid;
                requestModel.userid = SystemPara.UserName;
                requestModel.year = time.Year.ToString();
                requestModel.month = time.Month.ToString();
                requestModel.sn = SystemPara.SN;
                // An empty updatetick, whether from an empty table or a failed read, is sent as
                // "0".
                requestModel.tick = (updatetick == "") ? "0" : updatetick;
                string paramJson = JsonConvert.SerializeObject(requestModel);


                string backget = WebServiceUrl.LrApiHost + "/LrApi/GetRemarkUpdateData.aspx";
                string retStr = HttpUtil.SendHttpPost(backget, paramJson);

                AsycRemarkUpdateResult aycResult = JsonConvert.DeserializeObject<AsycRemarkUpdateResult>(retStr);
                // The same two "nothing to do" reply shapes as in GetChatData return true.
                if ((aycResult.success == false && aycResult.error == "获取数据为0") || (aycResult.success == true && aycResult.error == "" && aycResult.list.Count == 0))
                    return true;

                List<RemarkUpdate> dList = aycResult.list;
                // One helper connection serves all the row updates below.
                SQLiteDataHelper DBConn1 = SQLiteDataHelper.GetDBConn("ChatHistory");
                // Each row is updated on its own. A failing row is logged and skipped, so the
                // remaining rows still apply and the method still returns true.
                foreach (RemarkUpdate model in dList)
                {
                    try
                    {

                        // The server's recontent goes into the local fremark column, and
                        // updatetick takes the server value, which raises the maximum the next
                        // sync starts from. Text values are quote-doubled, and updatetick is
                        // written bare.
                        DBConn1.Update("tblChatHistory", "fremark='" + EscapeSql(model.recontent) + "',updatetick=" + model.updatetick + "", "guid='" + EscapeSql(model.guid) + "'");
                    }
                    catch (Exception ex)
                    {

                        // The exception is appended to the message text instead of being passed as
                        // a separate argument.
                        MyDebug.debug("同步备注数据" + model.guid + "异常" + ex);
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取更新后的数据异常", ex);
                // Errors before the loop, such as a failed HTTP call or unparsable JSON, give
                // false.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取聊天记录，支持分页功能
        /// </summary>
        /// <param name="paras">查询条件(JSON格式)</param>
        public static string GetChatWithPaging(string paras)
        {
            // jObject2 becomes the reply. jObject1 and jObject hold the two kinds of cloud reply.
            // jArray collects the local rows, and jArray1 and jArray2 hold the cloud data arrays.
            JObject jObject = new JObject();
            JObject jObject1 = new JObject();
            JObject jObject2 = new JObject();
            JArray jArray = new JArray();
            JArray jArray1 = new JArray();
            JArray jArray2 = new JArray();
            string errMsg = "";
            bool livestatus = false;

            // Stays "0" when the count query is never reached.
            string pagetotal = "0";

            try
            {
                JObject jObject3 = JObject.Parse(paras);
                string beginDate = jObject3["beginDate"].ToString();
                string endDate = jObject3["endDate"].ToString();
                string area = jObject3["area"].ToString();
                string fsex = jObject3["fsex"].ToString();
                string fname = jObject3["fname"].ToString();
                string trail = jObject3["trail"].ToString();
                string keyWord = jObject3["keyWord"].ToString();
                string fage = jObject3["fage"].ToString();
                string fwechat = jObject3["fwechat"].ToString();
                string fqq = jObject3["fqq"].ToString();
                string femail = jObject3["femail"].ToString();
                string fmobile = jObject3["fmobile"].ToString();
                string ftel = jObject3["ftel"].ToString();
                string fremark = jObject3["fremark"].ToString();
                string cusPara = jObject3["cuspara"].ToString();
                // pageTotal is the page size and currPage is 1-based. Both must parse as int or
                // the whole call fails.
                int pageTotal = int.Parse(jObject3["pageTotal"].ToString());
                int currPage = int.Parse(jObject3["currPage"].ToString());
                string fnostatus = jObject3["fnostatus"].ToString();
                string ssourceid = jObject3["ssourceid"].ToString();
                string bsourceid = jObject3["bsourceid"].ToString();
                // fquestion is URL-encoded because fcontent is matched in its stored, encoded
                // form; it is decoded only when the rows are read back below.
                string fquestion = HttpUtility.UrlEncode(jObject3["fquestion"].ToString());

                // The lock is taken after parsing. From here to the finally, every step runs while
                // it is held, including the cloud HTTP calls.
                LockHistoryClass.LockFlagEnter();

                string DbFileName = PublicClass.GetTordeLioDataPath("/History/ChatHistory.sqlite");

                // Opens the database file with its own SQLiteConnection. Every filter value is
                // bound on the command created next.
                SQLiteConnection con = new SQLiteConnection("Data Source=" + DbFileName);
                con.Open();

                SQLiteCommand cmd = new SQLiteCommand(con);

                //查询条件
                string saWhere = "";
                // Each active filter appends " <clause> and" and binds its parameter, and the
                // trailing "and" is cut off once at the end. In SQLite, substr(createtime,0,11)
                // yields the first ten characters, which are compared as text with beginDate.
                if (beginDate.Length > 0)
                {
                    saWhere += " substr(createtime,0,11) >= @beginDate and";
                    SQLiteParameter par = new SQLiteParameter("@beginDate", beginDate + "");
                    cmd.Parameters.Add(par);
                }

                if (endDate.Length > 0)
                {
                    saWhere += " substr(createtime,0,11) <= @endDate and";
                    SQLiteParameter par = new SQLiteParameter("@endDate", endDate + "");
                    cmd.Parameters.Add(par);
                }
                if (area.Length > 0)
                {
                    // Most text filters wrap the value in % for a substring LIKE. fwechat, fqq and
                    // fremark use exact equality instead.
                    saWhere += " area like @area and";
                    SQLiteParameter par = new SQLiteParameter("@area", "%" + area + "%");
                    cmd.Parameters.Add(par);
                }
                if (fsex.Length > 0)
                {
                    saWhere += " fsex like @fsex and";
                    SQLiteParameter par = new SQLiteParameter("@fsex", "%" + fsex + "%");
                    cmd.Parameters.Add(par);
                }
                if (fname.Length > 0)
                {
                    saWhere += " fname like @fname and";
                    SQLiteParameter par = new SQLiteParameter("@fname", "%" + fname + "%");
                    cmd.Parameters.Add(par);
                }
                if (trail.Length > 0)
                {
                    saWhere += " trail like @trail and";
                    SQLiteParameter par = new SQLiteParameter("@trail", "%" + trail + "%");
                    cmd.Parameters.Add(par);
                }
                if (keyWord.Length > 0)
                {
                    saWhere += " keyWord like @keyWord and";
                    SQLiteParameter par = new SQLiteParameter("@keyWord", "%" + keyWord + "%");
                    cmd.Parameters.Add(par);
                }
                if (fquestion.Length > 0)
                {
                    saWhere += " fcontent like @fquestion and";
                    SQLiteParameter par = new SQLiteParameter("@fquestion", "%" + fquestion + "%");
                    cmd.Parameters.Add(par);
                }
                if (fage.Length > 0)
                {
                    saWhere += " fage like @fage and";
                    SQLiteParameter par = new SQLiteParameter("@fage", "%" + fage + "%");
                    cmd.Parameters.Add(par);
                }
                // Exact match, unlike the LIKE filters around it.
                if (fwechat.Length > 0)
                {
                    saWhere += " fwechat = @fwechat and";
                    SQLiteParameter par = new SQLiteParameter("@fwechat", fwechat);
                    cmd.Parameters.Add(par);
                }
                if (fqq.Length > 0)
                {
                    saWhere += " fqq = @fqq and";
                    SQLiteParameter par = new SQLiteParameter("@fqq", fqq);
                    cmd.Parameters.Add(par);
                }
                if (femail.Length > 0)
                {
                    saWhere += " femail like @femail and";
                    SQLiteParameter par = new SQLiteParameter("@femail", "%" + femail + "%");
                    cmd.Parameters.Add(par);
                }
                if (fmobile.Length > 0)
                {
                    saWhere += " fmobile like @fmobile and";
                    SQLiteParameter par = new SQLiteParameter("@fmobile", "%" + fmobile + "%");
                    cmd.Parameters.Add(par);
                }
                if (ftel.Length > 0)
                {
                    saWhere += " ftel like @ftel and";
                    SQLiteParameter par = new SQLiteParameter("@ftel", "%" + ftel + "%");
                    cmd.Parameters.Add(par);
                }
                if (fremark.Length > 0)
                {
                    saWhere += " fremark = @fremark and";
                    SQLiteParameter par = new SQLiteParameter("@fremark", fremark);
                    cmd.Parameters.Add(par);
                }
                if (cusPara.Length > 0)
                {
                    saWhere += " cuspara like @cusPara and";
                    SQLiteParameter par = new SQLiteParameter("@cusPara", "%" + cusPara + "%");
                    cmd.Parameters.Add(par);
                }

                // fnostatus "0" keeps rows whose remark1 is empty, and "1" keeps rows whose
                // remark1 is not empty. Any other value adds no filter. Both branches bind
                // @remark1, which works because only one branch can run.
                if (fnostatus.Length > 0)
                {
                    if (fnostatus == "0")
                    {
                        string status = "";
                        saWhere += " remark1 = @remark1 and";
                        SQLiteParameter par1 = new SQLiteParameter("@remark1", status);
                        cmd.Parameters.Add(par1);

                    }
                    else if (fnostatus == "1")
                    {
                        string status = "";
                        saWhere += " remark1 <> @remark1 and";
                        SQLiteParameter par1 = new SQLiteParameter("@remark1", status);
                        cmd.Parameters.Add(par1);
                    }
                }

                if (ssourceid.Length > 0)
                {
                    // ssourceid "0" means no source filter, the same as an empty value; bsourceid
                    // follows the same rule below.
                    if (ssourceid != "0")
                    {
                        saWhere += " ssourceid like @ssourceid and";
                        SQLiteParameter par1 = new SQLiteParameter("@ssourceid", "%" + ssourceid + "%");
                        cmd.Parameters.Add(par1);
                    }
                }
                if (bsourceid.Length > 0)
                {
                    if (bsourceid != "0")
                    {
                        saWhere += " bsourceid like @bsourceid and";
                        SQLiteParameter par1 = new SQLiteParameter("@bsourceid", "%" + bsourceid + "%");
                        cmd.Parameters.Add(par1);
                    }
                }

                if (saWhere.Length > 0)
                {
                    // Drops the last three characters, the dangling "and". With only an area
                    // filter, " area like @area and" becomes "where  area like @area ". With no
                    // filters, saWhere stays empty and no where is added.
                    saWhere = "where " + saWhere.Substring(0, saWhere.Length - 3);
                }

                // limit and offset are bound as parameters too. For example, currPage 3 with
                // pageTotal 20 skips 40 rows and returns up to 20, newest createtime first.
                string sOrderBy = " ORDER BY createtime desc limit @limit offset @offset";
                SQLiteParameter parLimit = new SQLiteParameter("@limit", pageTotal);
                SQLiteParameter parOffset = new SQLiteParameter("@offset", (currPage - 1) * pageTotal);
                cmd.Parameters.Add(parLimit);
                cmd.Parameters.Add(parOffset);

                cmd.CommandText = "select * from tblChatHistory " + saWhere + sOrderBy;

                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        // remark1 and newstatus start empty on every row and are filled only by
                        // the cloud merge below; the stored remark1 column is not copied into the
                        // reply.
                        JObject jObject4 = new JObject();
                        jObject4.Add("guid", reader["guid"].ToString());
                        jObject4.Add("area", reader["area"].ToString());
                        jObject4.Add("cid", reader["cid"].ToString());
                        jObject4.Add("trail", reader["trail"].ToString());
                        jObject4.Add("keyWord", reader["keyWord"].ToString());
                        jObject4.Add("fname", reader["fname"].ToString());
                        jObject4.Add("fsex", reader["fsex"].ToString());
                        jObject4.Add("fage", reader["fage"].ToString());
                        jObject4.Add("fwechat", reader["fwechat"].ToString());
                        jObject4.Add("fqq", reader["fqq"].ToString());
                        jObject4.Add("femail", reader["femail"].ToString());
                        jObject4.Add("fmobile", reader["fmobile"].ToString());
                        jObject4.Add("ftel", reader["ftel"].ToString());
                        jObject4.Add("fgroup", reader["fgroup"].ToString());
                        jObject4.Add("fid", reader["fid"].ToString());
                        jObject4.Add("cuspara", reader["cuspara"].ToString());
                        // fcontent is URL-decoded for display. The other fields are returned as
                        // stored.
                        jObject4.Add("fcontent", HttpUtility.UrlDecode(reader["fcontent"].ToString()));
                        jObject4.Add("recontent", reader["recontent"].ToString());
                        jObject4.Add("fremark", reader["fremark"].ToString());
                        jObject4.Add("createtime", reader["createtime"].ToString());
                        jObject4.Add("gid", reader["gid"].ToString());
                        jObject4.Add("sid", reader["sid"].ToString());
                        jObject4.Add("ip", reader["ip"].ToString());
                        jObject4.Add("title", reader["title"].ToString());
                        jObject4.Add("remark1", "");
                        jObject4.Add("newstatus", "");
                        jArray.Add(jObject4);
                    }
                    reader.Close();
                }

                // Reuses cmd with its bound parameters and the same where text, so total is the
                // full filtered count across all pages. It is returned as a string.
                cmd.CommandText = "select count(*) as count from tblChatHistory " + saWhere;
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        pagetotal = reader["count"].ToString();
                    }
                    reader.Close();
                }


                // Local reads end here. The rest only calls the API and updates rows already in
                // jArray.
                con.Close();


                //连接云端，进行接待状态同步
                JObject jObjectPost = new JObject();
                // The status request identifies only the site, the user and the serial, with no
                // row ids.
                jObjectPost.Add("siteid", SystemPara.Siteid);
                jObjectPost.Add("userid", SystemPara.UserName);
                jObjectPost.Add("sn", SystemPara.SN);

                string postdjosn = jObjectPost.ToString(Formatting.None);
                string backget = WebServiceUrl.LrApiHost + "/LrApi/GetChatStatusByApi.aspx";
                string retStr = HttpUtil.SendHttpPost(backget, postdjosn);

                // An empty reply is logged and leaves every row with empty statuses. Success can
                // still be true.
                if (retStr.Length == 0)
                {
                    MyDebug.debug("获取云端数据 返回值为空");
                }
                else
                {
                    jObject1 = JObject.Parse(retStr);
                    bool isSuccess = bool.Parse(jObject1["success"].ToString());
                    if (isSuccess == false)
                    {
                        MyDebug.debug("获取云端数据为空===" + jObject1["error"].ToString());
                        errMsg = "获取云端数据失败";
                    }
                    else
                    {
                        // Every cloud item is compared with every row on this page by sid, so the
                        // cost is cloud items times page rows, plus one HTTP call per match.
                        jArray1 = JArray.Parse(jObject1["data"].ToString());
                        for (int i = 0; i < jArray1.Count; i++)
                        {
                            for (int j = 0; j < jArray.Count; j++)
                            {
                                if (jArray[j]["sid"].ToString() == jArray1[i]["sid"].ToString())
                                {
                                    // The cloud value replaces the empty placeholder set when the
                                    // row was read.
                                    jArray[j]["remark1"] = jArray1[i]["remark1"];
                                    // For each matched row, a set-status request is sent with
                                    // remark1 "2" for that sid. Entries in that reply's data array
                                    // with the same ip as the row supply its newstatus.
                                    JObject jObject5 = new JObject();
                                    jObject5.Add("siteid", SystemPara.Siteid);
                                    jObject5.Add("userid", SystemPara.UserName);
                                    jObject5.Add("sn", SystemPara.SN);
                                    jObject5.Add("sid", jArray[j]["sid"].ToString());
                                    jObject5.Add("remark1", "2");
                                    jObject5.Add("fnewstatus", "");
                                    jObject5.Add("jsonpara", "");
                                    string postdjosn1 = jObject5.ToString(Formatting.None);
                                    string backget1 = WebServiceUrl.LrApiHost + "/LrApi/SetChatStatusByApi.aspx";
                                    string retStr1 = HttpUtil.SendHttpPost(backget1, postdjosn1);
                                    if (retStr1.Length == 0)
                                    {
                                        MyDebug.debug("获取云端数据 返回值为空");
                                        // Failures in these calls only set errMsg. The loops
                                        // continue, and success stays true unless an exception is
                                        // thrown.
                                        errMsg = "获取云端状态返回值为空";
                                    }
                                    else
                                    {
                                        jObject = JObject.Parse(retStr1);
                                        if (bool.Parse(jObject["success"].ToString()) == false)
                                        {
                                            MyDebug.debug("获取云端数据为空===" + jObject["error"].ToString());
                                            errMsg = "获取云端数据失败";
                                        }
                                        else
                                        {
                                            jArray2 = JArray.Parse(jObject["data"].ToString());
                                            for (int k = 0; k < jArray2.Count; k++)
                                            {
                                                if (jArray[j]["ip"].ToString() == jArray2[k]["ip"].ToString())
                                                {
                                                    jArray[j]["newstatus"] = jArray2[k]["newstatus"];
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }


                // Reached only without an exception. errMsg may still carry a cloud failure text,
                // so callers need to read both fields.
                livestatus = true;
            }
            catch (Exception ex)
            {
                // An exception leaves success false. Rows already read into jArray before the
                // failure are still returned.
                MyDebug.debug("查询聊天记录方法(GetChatWithPaging)", ex);

            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }


            // The reply always has the same four keys, whatever happened above.
            jObject2.Add("success", livestatus);
            jObject2.Add("error", errMsg);
            jObject2.Add("list", jArray);
            jObject2.Add("total", pagetotal);
            return jObject2.ToString();

        }
        #region Method.表单参数访问记录数据
        /// <summary>
        /// 增加表单访问记录
        /// </summary>
        public static int SaveChannelFormVisitData(List<ChannelFormVisitModel> dataList)
        {
            if (dataList == null || dataList.Count == 0)
            {
                return 0;
            }

            // As in SaveChatData, the helper is obtained before the lock is entered.
            SQLiteDataHelper DBConn1 = SQLiteDataHelper.GetDBConn("ChatHistory");
            LockHistoryClass.LockFlagEnter();

            try
            {
                StringBuilder values = new StringBuilder();
                foreach (ChannelFormVisitModel model in dataList)
                {
                    // siteid and remark2 to remark4 ({1}, {8}, {9}, {10}) are written bare, as
                    // numbers. The others are quoted after EscapeSql.
                    values.AppendFormat("('{0}',{1},'{2}','{3}','{4}','{5}','{6}','{7}',{8},{9},{10}),",
                        EscapeSql(model.guid),
                        model.siteid,
                        EscapeSql(model.ip),
                        EscapeSql(model.tick),
                        EscapeSql(model.createtime),
                        EscapeSql(model.gid),
                        EscapeSql(model.formid),
                        EscapeSql(model.remark1),
                        model.remark2,
                        model.remark3,
                        model.remark4,
                        model.remark5);

                }

                // Only the table name and the values are passed, whereas the chat insert also
                // passes column names and a condition.
                return DBConn1.Insert("tblChannelFormVisit", values.ToString().TrimEnd(new char[] { ',' }));
            }
            catch (Exception ex)
            {

                MyDebug.debug("保存表单采集记录到本地数据库异常.", ex);
                return 0;
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
        }
        /// <summary>
        /// 获取指定年月的表单访问记录
        /// </summary>
        /// <param name="time">年月</param>
        /// <param name="chatTick">本地最大tick值</param>
        /// <param name="pageindex">请求的页码</param>
        public static bool GetChannelFormVisitData(DateTime time, string chatTick, int pageindex)
        {
            // The same page size of 2, with a 100 ms pause after each request.
            int pageSize = 2;
            try
            {
                AsycDataRequestModel requestModel = new AsycDataRequestModel();
                requestModel.siteid = SystemPara.Siteid;
                requestModel.userid = SystemPara.UserName;
                requestModel.year = time.Year.ToString();
                requestModel.month = time.Month.ToString();
                requestModel.sn = SystemPara.SN;
                requestModel.tick = (chatTick == "") ? "0" : chatTick;
                requestModel.pagesize = pageSize;
                requestModel.pageindex = pageindex;

                string paramJson = JsonConvert.SerializeObject(requestModel);

                string backget = WebServiceUrl.LrApiHost + "/LrApi/GetChannelFormVisitDataV2.aspx";
                string retStr = HttpUtil.SendHttpPost(backget, paramJson);
                Thread.Sleep(100);
                AsycChannelFormVisitDataResult aycChatResult = JsonConvert.DeserializeObject<AsycChannelFormVisitDataResult>(retStr);

                // Same two "nothing to fetch" reply shapes as the chat sync.
                if ((aycChatResult.success == false && aycChatResult.error == "获取数据为0") || (aycChatResult.success == true && aycChatResult.error == "" && aycChatResult.list.Count == 0))
                {
                    return true;
                }

                if (aycChatResult.total > 0)
                {
                    // A save returning 0 ends this month with false.
                    int result = SaveChannelFormVisitData(aycChatResult.list);
                    if (result == 0)
                        return false;

                    //如果当前页小于总页数，递归获取要的数据
                    int totalCount = aycChatResult.total / pageSize;
                    // For example, a total of 3 gives totalCount 1, so pages 1 and 2 are
                    // requested.
                    if (pageindex <= totalCount)
                        return GetChannelFormVisitData(time, chatTick, pageindex + 1);


                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取指定年月的表单访问记录异常.", ex);
                return false;
            }
            return true;
        }
        #endregion
        /// <summary>
        /// 保存反馈回来的数据
        /// </summary>
        public static string SetChatContent(String paras)
        {
            JObject jObject = new JObject();
            String errMsg = "";
            bool livestatus = false;

            string guid = "";
            string fremark = "";
            string from = "";

            try
            {
                // Taken inside the try, so a parse failure that follows still reaches the finally
                // that releases the lock.
                LockHistoryClass.LockFlagEnter();
                JObject jObject2 = JObject.Parse(paras);
                guid = jObject2["guid"].ToString();
                fremark = jObject2["fremark"].ToString();
                string jsonpara = jObject2["jsonpara"].ToString();
                string recontent = jObject2["recontent"].ToString();
                from = jObject2["from"].ToString();
                // JObject.Add throws if the key already exists, so paras must not already contain
                // siteid, userid or sn. Otherwise the call ends in the catch with success false.
                jObject2.Add("siteid", SystemPara.Siteid);
                jObject2.Add("userid", SystemPara.UserName);
                jObject2.Add("sn", SystemPara.SN);
                // The @ only marks a verbatim identifier. This is the same jObject2, now carrying
                // the three extra keys.
                string postString = @jObject2.ToString();

                string backget = WebServiceUrl.LrApiHost + "/LrApi/SetChatContent.aspx";
                string retStr = HttpUtil.SendHttpPost(backget, postString);

                if (retStr.Length == 0)
                {
                    errMsg = "修改客户回应内容数据出错！";
                }
                else
                {
                    // The remote call has already been accepted when this local write runs.
                    SQLiteDataHelper DBConn1 = SQLiteDataHelper.GetDBConn("ChatHistory");
                    // Success requires at least one local row to be updated. An unknown guid gives
                    // the local error even though the remote side accepted the change.
                    if (DBConn1.Update("tblChatHistory", "fremark='" + EscapeSql(fremark) + "'", "guid='" + EscapeSql(guid) + "'") > 0)
                    {
                        livestatus = true;
                    }
                    else
                    {
                        errMsg = "修改本地客户回应内容数据出错！";
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("查询聊天记录方法(SetChatContent)", ex);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }


            jObject.Add("success", livestatus);
            jObject.Add("error", errMsg);
            // from is returned unchanged. It is empty if parsing failed before it was read.
            jObject.Add("from", from);
            return jObject.ToString();
        }



        /// <summary>
        /// 接待日志分析
        /// </summary>
        public static string GetLeavingMessageAnalysis(String paras)
        {
            JObject jObject = new JObject();
            string errMsg = "";
            string dateType = "";
            bool livestatus = false;
            JArray jArray = new JArray();
            string total = "0";
            bool isdayshow = true;
            try
            {
                JObject jObject2 = JObject.Parse(paras);
                // Both dates must convert with Convert.ToDateTime; pageSize and currPage must be
                // integers.
                DateTime startTime = Convert.ToDateTime(jObject2["beginDate"].ToString());
                DateTime endTime = Convert.ToDateTime(jObject2["endDate"].ToString());
                Int32 pageSize = Convert.ToInt32(jObject2["pageSize"].ToString());
                Int32 currPage = Convert.ToInt32(jObject2["currPage"].ToString());
                // dateType is only returned, as statisticsType.
                dateType = Convert.ToString(jObject2["dateType"].ToString());

                TimeSpan sp = endTime.Subtract(startTime);
                string timeType = "day";
                // TimeSpan.Days truncates, so 3 days 20 hours gives 3. Anything under 24 hours
                // gives 0, which switches to hourly mode with isdayshow false.
                int dayDiff = sp.Days;
                if (dayDiff == 0)
                {
                    timeType = "hour";
                    isdayshow = false;
                }

                LockHistoryClass.LockFlagEnter();
                string DbFileName = PublicClass.GetTordeLioDataPath("/History/ChatHistory.sqlite");
                // The connection and the transaction sit in using blocks, so both are disposed on
                // every path.
                using (SQLiteConnection con = new SQLiteConnection("Data Source=" + DbFileName))
                {
                    con.Open();
                    // Both selects run inside one transaction, which is committed after the reads
                    // without any writes.
                    using (SQLiteTransaction transaction = con.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(con))
                        {
                            StringBuilder timeSB = new StringBuilder();
                            String strQuery = "", strCount = "", strUnion = "";
                            strQuery = "select t.createTime as createTime, ifnull(c.fcount, 0) as fcount from (";
                            strCount = "select count(*) as fcount from (";

                            if (timeType == "day")
                            {
                                // For example, dayDiff 3 produces four labels, startTime plus 0 to
                                // 3 days, each formatted as yyyy-MM-dd.
                                for (int i = 0; i < dayDiff + 1; i++)
                                {
                                    timeSB.Append(strUnion + "select '" + startTime.AddDays(i).ToString("yyyy-MM-dd") + "' as createTime");
                                    strUnion = " union all ";
                                }
                            }
                            else
                            {

                                for (int i = 0; i < 24; i++)
                                {
                                    string j = "";
                                    // Hours 0 to 9 get a leading zero so every label is 13
                                    // characters long. For example, i = 7 gives "yyyy-MM-dd 07",
                                    // which matches substr(createtime,1,13) on the join side.
                                    if (i < 10)
                                    {
                                        j = " 0" + i.ToString();
                                    }
                                    else
                                    {
                                        j = " " + i.ToString();
                                    }
                                    timeSB.Append(strUnion + "select '" + startTime.ToString("yyyy-MM-dd") + j + "' as createTime");
                                    strUnion = " union all ";
                                }

                            }
                            timeSB.Append(") t ");
                            timeSB.Append("left join (select ");
                            // The case compares the inlined timeType literal with 'day', so SQLite
                            // groups by the 10-character day prefix or the 13-character hour
                            // prefix. Rows join only when createtime begins in that same text
                            // layout.
                            timeSB.Append("case '" + timeType + "' when 'day' then substr(createtime,1,10) else substr(createtime,1,13) end as createTime, count(*) as fcount from tblChatHistory ");
                            timeSB.Append("group by case '" + timeType + "' when 'day' then substr(createtime,1,10) else substr(createtime,1,13) end) c on t.createTime = c.createTime");

                            string sLimit = "";
                            // Paging applies only in day mode, so the hourly view always returns
                            // all 24 rows. On bools, & evaluates both sides but gives the same
                            // result as &&.
                            if (dayDiff > 0 & isdayshow)
                            {
                                sLimit = " limit " + pageSize.ToString() + " offset " + ((currPage - 1) * pageSize).ToString();
                            }

                            cmd.CommandText = strQuery + timeSB.ToString() + sLimit;

                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    JObject jData = new JObject();
                                    jData.Add("createTime", reader["createTime"].ToString());
                                    jData.Add("fcount", reader["fcount"].ToString());
                                    jArray.Add(jData);
                                }

                                reader.Close();
                            }

                            // Counts the rows of the label set, not chat records. total therefore
                            // equals the number of labels, dayDiff + 1 or 24.
                            cmd.CommandText = strCount + timeSB.ToString();
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    total = reader["fcount"].ToString();
                                }

                                reader.Close();
                            }
                            transaction.Commit();
                        }


                    }

                    con.Close();
                }

                livestatus = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("查询在线客服日志记录方法(GetLeavingMessageAnalysis)", ex);
                // The exception message goes into error, unlike the paging query methods, which
                // leave error empty.
                errMsg = ex.Message;
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }

            jObject.Add("success", livestatus);
            jObject.Add("error", errMsg);
            // isdayshow tells the caller whether the list is daily and paged, or hourly.
            jObject.Add("isdayshow", isdayshow);
            jObject.Add("statisticsType", dateType);
            jObject.Add("list", jArray);
            jObject.Add("total", total);
            return jObject.ToString();

        }

        /// <summary>
        /// 终端分析统计
        /// </summary>
        public static string GetChannelAnalysis(String paras)
        {
            JObject jObject = new JObject();
            string errMsg = "";
            string dateType = "";
            bool livestatus = false;
            JArray jArray = new JArray();
            string total = "0";
            bool isdayshow = true;
            string sourceid = "";
            try
            {
                JObject jObject2 = JObject.Parse(paras);
                DateTime startTime = Convert.ToDateTime(jObject2["beginDate"].ToString());
                DateTime endTime = Convert.ToDateTime(jObject2["endDate"].ToString());
                Int32 pageSize = Convert.ToInt32(jObject2["pageSize"].ToString());
                Int32 currPage = Convert.ToInt32(jObject2["currPage"].ToString());
                sourceid = Convert.ToString(jObject2["sourceid"].ToString());
                dateType = Convert.ToString(jObject2["dateType"].ToString());

                TimeSpan sp = endTime.Subtract(startTime);
                string timeType = "day";
                int dayDiff = sp.Days;
                if (dayDiff == 0)
                {
                    timeType = "hour";
                    isdayshow = false;
                }

                LockHistoryClass.LockFlagEnter();
                string DbFileName = PublicClass.GetTordeLioDataPath("/History/ChatHistory.sqlite");
                // Opens its own connection on the same database file, inside a using block.
                using (SQLiteConnection con = new SQLiteConnection("Data Source=" + DbFileName))
                {
                    con.Open();
                    using (SQLiteTransaction transaction = con.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(con))
                        {
                            StringBuilder timeSB = new StringBuilder();
                            String strQuery = "", strCount = "", strUnion = "";
                            strQuery = "select t.createTime as createTime, ifnull(c.fcount, 0) as fcount from (";
                            strCount = "select count(*) as fcount from (";

                            if (timeType == "day")
                            {
                                for (int i = 0; i < dayDiff + 1; i++)
                                {
                                    timeSB.Append(strUnion + "select '" + startTime.AddDays(i).ToString("yyyy-MM-dd") + "' as createTime");
                                    strUnion = " union all ";
                                }
                            }
                            else
                            {
                                for (int i = 0; i < 24; i++)
                                {
                                    string j = "";
                                    if (i < 10)
                                    {
                                        j = " 0" + i.ToString();
                                    }
                                    else
                                    {
                                        j = " " + i.ToString();
                                    }
                                    timeSB.Append(strUnion + "select '" + startTime.ToString("yyyy-MM-dd") + j + "' as createTime");
                                    strUnion = " union all ";
                                }
                            }
                            timeSB.Append(") t ");
                            timeSB.Append("left join (select ");
                            timeSB.Append("case '" + timeType + "' when 'day' then substr(createtime,1,10) else substr(createtime,1,13) end as createTime, count(*) as fcount from tblChatHistory ");
                            // An empty sourceid counts all chats. Otherwise the value is bound as
                            // @sourceid.
                            if (sourceid != "")
                            {
                                // Only here does the command carry a parameter, and the count
                                // query below reuses it.
                                timeSB.Append("where vsourceid = @sourceid group by case '" + timeType + "' when 'day' then substr(createtime,1,10) else substr(createtime,1,13) end) c on t.createTime = c.createTime");
                                cmd.Parameters.Add(new SQLiteParameter("@sourceid", sourceid));
                            }
                            else
                            {
                                timeSB.Append("group by case '" + timeType + "' when 'day' then substr(createtime,1,10) else substr(createtime,1,13) end) c on t.createTime = c.createTime");
                            }

                            string sLimit = "";
                            if (dayDiff > 0 & isdayshow)
                            {
                                sLimit = " limit " + pageSize.ToString() + " offset " + ((currPage - 1) * pageSize).ToString();
                            }

                            cmd.CommandText = strQuery + timeSB.ToString() + sLimit;

                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    JObject jData = new JObject();
                                    jData.Add("createTime", reader["createTime"].ToString());
                                    jData.Add("fcount", reader["fcount"].ToString());
                                    jArray.Add(jData);
                                }

                                reader.Close();
                            }

                            // As in GetLeavingMessageAnalysis, total counts the labels, not chats.
                            cmd.CommandText = strCount + timeSB.ToString();
                            using (SQLiteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    total = reader["fcount"].ToString();
                                }

                                reader.Close();
                            }
                            transaction.Commit();
                        }
                    }

                    con.Close();
                }

                livestatus = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("查询终端分析方法(GetChannelAnalysis)", ex);
                errMsg = ex.Message;
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }

            jObject.Add("success", livestatus);
            jObject.Add("error", errMsg);
            jObject.Add("isdayshow", isdayshow);
            jObject.Add("statisticsType", dateType);
            jObject.Add("list", jArray);
            jObject.Add("total", total);

            return jObject.ToString();

        }

        /// <summary>
        /// 查询聊天记录(分组).
        /// </summary>
        public static string GetChatWithPagingGroupBy(String paras)
        {
            JObject jObject = new JObject();
            JArray jArray = new JArray();
            string errMsg = "";
            bool livestatus = false;

            string total = "0";

            try
            {
                JObject jObject3 = JObject.Parse(paras);
                string beginDate = jObject3["beginDate"].ToString();
                string endDate = jObject3["endDate"].ToString();

                LockHistoryClass.LockFlagEnter();

                string DbFileName = PublicClass.GetTordeLioDataPath("/History/ChatHistory.sqlite");


                // Opened without a using block and closed explicitly after both reads.
                SQLiteConnection con = new SQLiteConnection("Data Source=" + DbFileName);
                con.Open();

                SQLiteCommand cmd = new SQLiteCommand(con);



                //查询条件
                string saWhere = "";


                if (beginDate.Length > 0)
                {
                    saWhere += " substr(createtime,0,11) >= @beginDate and";
                    SQLiteParameter par = new SQLiteParameter("@beginDate", beginDate + "");
                    cmd.Parameters.Add(par);
                }

                if (endDate.Length > 0)
                {
                    saWhere += " substr(createtime,0,11) <= @endDate and";
                    SQLiteParameter par = new SQLiteParameter("@endDate", endDate + "");
                    cmd.Parameters.Add(par);
                }



                if (saWhere.Length > 0)
                {
                    // Same trimming of the trailing "and" as in GetChatWithPaging.
                    saWhere = "where " + saWhere.Substring(0, saWhere.Length - 3);
                }



                // There is no leading space here, but the trimmed where clause ends in a space and
                // the subquery ends with ") ", so the SQL text stays separated.
                string sOrderBy = "ORDER BY createtime desc";

                // A chat matching several visit-log rows appears once per match, while total below
                // counts tblChatHistory rows alone, so the list length and total can differ.
                cmd.CommandText = "SELECT * FROM (SELECT aa.createtime AS createtime, aa.formid AS formid FROM tblChatHistory aa left join tblPageVisitLog bb ON substr(aa.sid,1,length(bb.sid))=bb.sid) " + saWhere + sOrderBy;
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        JObject jObject4 = new JObject();
                        jObject4.Add("createtime", reader["createtime"].ToString());
                        jObject4.Add("formid", reader["formid"].ToString());
                        jArray.Add(jObject4);
                    }
                    reader.Close();
                }

                // Counted on tblChatHistory with the same where text and parameters.
                cmd.CommandText = "select count(*) as count from tblChatHistory " + saWhere;
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        total = reader["count"].ToString();
                    }
                    reader.Close();
                }

                con.Close();

                livestatus = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("查询聊天记录方法(GetChatWithPagingGroupBy)", ex);

            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }

            jObject.Add("success", livestatus);
            jObject.Add("error", errMsg);
            jObject.Add("list", jArray);
            jObject.Add("total", total);
            return jObject.ToString();
        }


        /// <summary>
        /// 朋友圈的时候查询聊天记录(分组)
        /// </summary>
        public static string GetChatWithPagingGroupByF(String paras)
        {
            JObject jObject = new JObject();
            JArray jArray = new JArray();
            string errMsg = "";
            bool livestatus = false;

            string total = "0";

            try
            {
                JObject jObject3 = JObject.Parse(paras);
                string beginDate = jObject3["beginDate"].ToString();
                string endDate = jObject3["endDate"].ToString();

                LockHistoryClass.LockFlagEnter();

                string DbFileName = PublicClass.GetTordeLioDataPath("/History/ChatHistory.sqlite");


                SQLiteConnection con = new SQLiteConnection("Data Source=" + DbFileName);
                con.Open();

                SQLiteCommand cmd = new SQLiteCommand(con);



                //查询条件
                string saWhere = "";


                if (beginDate.Length > 0)
                {
                    saWhere += " substr(createtime,0,11) >= @beginDate and";
                    SQLiteParameter par = new SQLiteParameter("@beginDate", beginDate + "");
                    cmd.Parameters.Add(par);
                }

                if (endDate.Length > 0)
                {
                    saWhere += " substr(createtime,0,11) <= @endDate and";
                    SQLiteParameter par = new SQLiteParameter("@endDate", endDate + "");
                    cmd.Parameters.Add(par);
                }



                if (saWhere.Length > 0)
                {
                    saWhere = "where " + saWhere.Substring(0, saWhere.Length - 3);
                }

                string sOrderBy = "ORDER BY createtime desc";
                // The join adds no selected columns, so it only affects how many times each chat
                // appears.
                cmd.CommandText = "SELECT * FROM (SELECT ch.createtime AS createtime, ch.formid AS formid FROM tblChatHistory ch left join tblPageVisitLog cp ON ch.fid=cp.guid) " + saWhere + sOrderBy;
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        JObject jObject4 = new JObject();
                        jObject4.Add("createtime", reader["createtime"].ToString());
                        jObject4.Add("formid", reader["formid"].ToString());
                        jArray.Add(jObject4);
                    }
                    reader.Close();
                }

                cmd.CommandText = "select count(*) as count from tblChatHistory " + saWhere;
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        total = reader["count"].ToString();
                    }
                    reader.Close();
                }

                con.Close();

                livestatus = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("查询聊天记录方法(GetChatWithPagingGroupByF)", ex);

            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }

            jObject.Add("success", livestatus);
            jObject.Add("error", errMsg);
            jObject.Add("list", jArray);
            jObject.Add("total", total);
            return jObject.ToString();
        }

        /// <summary>
        /// 表单进来的访问记录(分组统计信息)
        /// </summary>
        public static string GetChannelFormVisitPagingGroupByF(String paras)
        {
            JObject jObject = new JObject();
            JArray jArray = new JArray();
            string errMsg = "";
            bool livestatus = false;

            string total = "0";

            try
            {
                JObject jObject3 = JObject.Parse(paras);
                string beginDate = jObject3["beginDate"].ToString();
                string endDate = jObject3["endDate"].ToString();

                LockHistoryClass.LockFlagEnter();

                string DbFileName = PublicClass.GetTordeLioDataPath("/History/ChatHistory.sqlite");


                SQLiteConnection con = new SQLiteConnection("Data Source=" + DbFileName);
                con.Open();

                SQLiteCommand cmd = new SQLiteCommand(con);



                //查询条件
                string saWhere = "";


                if (beginDate.Length > 0)
                {
                    saWhere += " substr(createtime,0,11) >= @beginDate and";
                    SQLiteParameter par = new SQLiteParameter("@beginDate", beginDate + "");
                    cmd.Parameters.Add(par);
                }

                if (endDate.Length > 0)
                {
                    saWhere += " substr(createtime,0,11) <= @endDate and";
                    SQLiteParameter par = new SQLiteParameter("@endDate", endDate + "");
                    cmd.Parameters.Add(par);
                }



                if (saWhere.Length > 0)
                {
                    saWhere = "where " + saWhere.Substring(0, saWhere.Length - 3);
                }

                string sOrderBy = "ORDER BY createtime desc";
                // The alias cp lets the where text follow the table name with a space.
                cmd.CommandText = "SELECT cp.createtime, cp.formid FROM tblChannelFormVisit cp " + saWhere + sOrderBy;
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        JObject jObject4 = new JObject();
                        jObject4.Add("createtime", reader["createtime"].ToString());
                        jObject4.Add("formid", reader["formid"].ToString());
                        jArray.Add(jObject4);
                    }
                    reader.Close();
                }

                // Counted with the same alias and where text, so total matches the list length.
                cmd.CommandText = "select count(*) as count from tblChannelFormVisit cp " + saWhere;
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        total = reader["count"].ToString();
                    }
                    reader.Close();
                }

                con.Close();

                livestatus = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("表单记录分组统计方法(GetChannelFormVisitPagingGroupByF)", ex);

            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }



            jObject.Add("success", livestatus);
            jObject.Add("error", errMsg);
            jObject.Add("list", jArray);
            jObject.Add("total", total);
            return jObject.ToString();
        }

        /// <summary>
        /// 查询聊天记录(分页).
        /// </summary>
        public static string GetChatWithPagingGroupByTrend(String paras)
        {
            JObject jObject = new JObject();
            JArray jArray1 = new JArray();
            string errMsg = "";
            bool livestatus = false;

            string total = "0";

            try
            {
                JObject jObject3 = JObject.Parse(paras);
                string beginDate = jObject3["beginDate"].ToString();
                string endDate = jObject3["endDate"].ToString();
                int pageTotal = int.Parse(jObject3["pageTotal"].ToString());
                int currPage = int.Parse(jObject3["currPage"].ToString());
                string formid = jObject3["formid"].ToString();

                LockHistoryClass.LockFlagEnter();

                string DbFileName = PublicClass.GetTordeLioDataPath("/History/ChatHistory.sqlite");

                SQLiteConnection con = new SQLiteConnection("Data Source=" + DbFileName);
                con.Open();


                SQLiteCommand cmd = new SQLiteCommand(con);



                //查询条件
                string saWhere = "";


                if (beginDate.Length > 0)
                {
                    saWhere += " substr(createtime,0,11) >= @beginDate and";
                    SQLiteParameter par = new SQLiteParameter("@beginDate", beginDate + "");
                    cmd.Parameters.Add(par);
                }

                if (endDate.Length > 0)
                {
                    saWhere += " substr(createtime,0,11) <= @endDate and";
                    SQLiteParameter par = new SQLiteParameter("@endDate", endDate + "");
                    cmd.Parameters.Add(par);
                }
                // formid "0" or empty means all forms.
                if (formid != "0" && formid != "")
                {
                    saWhere += " formid = @formid and";
                    SQLiteParameter par = new SQLiteParameter("@formid", formid);
                    cmd.Parameters.Add(par);
                }
                // Always appended, so saWhere is never empty and "where" is always added. The trim
                // below removes the "and" after 1=1; with no other filters, the result is "where
                // 1=1 ".
                saWhere += " 1=1 and";

                if (saWhere.Length > 0)
                {
                    saWhere = "where " + saWhere.Substring(0, saWhere.Length - 3);
                }

                string sOrderBy = " ORDER BY createtime desc limit @limit offset @offset";
                SQLiteParameter parLimit = new SQLiteParameter("@limit", pageTotal);
                // For example, currPage 2 with pageTotal 10 skips 10 rows.
                SQLiteParameter parOffset = new SQLiteParameter("@offset", (currPage - 1) * pageTotal);
                cmd.Parameters.Add(parLimit);
                cmd.Parameters.Add(parOffset);

                // Newest first, at most pageTotal rows.
                cmd.CommandText = "select * from tblChatHistory " + saWhere + sOrderBy;

                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        JObject jObject4 = new JObject();
                        jObject4.Add("guid", reader["guid"].ToString());
                        jObject4.Add("area", reader["area"].ToString());
                        jObject4.Add("cid", reader["cid"].ToString());
                        jObject4.Add("trail", reader["trail"].ToString());
                        jObject4.Add("keyWord", reader["keyWord"].ToString());
                        jObject4.Add("fname", reader["fname"].ToString());
                        jObject4.Add("fsex", reader["fsex"].ToString());
                        jObject4.Add("fage", reader["fage"].ToString());
                        jObject4.Add("fwechat", reader["fwechat"].ToString());
                        jObject4.Add("fqq", reader["fqq"].ToString());
                        jObject4.Add("femail", reader["femail"].ToString());
                        jObject4.Add("fmobile", reader["fmobile"].ToString());
                        jObject4.Add("ftel", reader["ftel"].ToString());
                        jObject4.Add("fgroup", reader["fgroup"].ToString());
                        jObject4.Add("fid", reader["fid"].ToString());
                        jObject4.Add("cuspara", reader["cuspara"].ToString());
                        jObject4.Add("fcontent", HttpUtility.UrlDecode(reader["fcontent"].ToString()));
                        jObject4.Add("recontent", reader["recontent"].ToString());
                        jObject4.Add("fremark", reader["fremark"].ToString());
                        jObject4.Add("createtime", reader["createtime"].ToString());
                        jObject4.Add("gid", reader["gid"].ToString());
                        jObject4.Add("sid", reader["sid"].ToString());
                        jObject4.Add("ip", reader["ip"].ToString());
                        jObject4.Add("title", reader["title"].ToString());
                        jArray1.Add(jObject4);
                    }
                    reader.Close();
                }

                // The count reuses the same where text, so total covers every page.
                cmd.CommandText = "select count(*) as count from tblChatHistory " + saWhere;
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        total = reader["count"].ToString();
                    }
                    reader.Close();
                }

                con.Close();
                livestatus = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("查询聊天记录方法(GetChatWithPagingGroupByTrend)", ex);

            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }

            jObject.Add("success", livestatus);
            jObject.Add("error", errMsg);
            jObject.Add("list", jArray1);
            jObject.Add("total", total);
            return jObject.ToString();
        }

        /// <summary>
        /// 导出聊天记录到Excel.
        /// </summary>
        public static string GetTalkexcelall(String paras)
        {
            JObject jObject = new JObject();
            JArray jArray = new JArray();

            string errMsg = "";
            bool livestatus = false;

            int ccount = 0;

            try
            {
                JObject jObject2 = JObject.Parse(paras);
                // strdata is itself a JSON array held as a string and is parsed again below.
                // savefile is the output path given to NPOIHelper.
                string strdata = jObject2["strdata"].ToString();
                string savefile = jObject2["savefile"].ToString();

                // Each item must have all 18 keys read below, including remark1 and newstatus,
                // which GetChatWithPaging adds to its rows. A missing key throws before the file
                // is saved.
                jArray = JArray.Parse(strdata);

                NPOIHelper npoinow = new NPOIHelper();
                npoinow.SaveFile = savefile;
                // Header cells are written to "Sheet1" by name, the same name the data rows build
                // from sheetNo.
                npoinow.WriteToCell("Sheet1", 0, 0, "logo信息");
                npoinow.WriteToCell("Sheet1", 0, 1, "名称");
                npoinow.WriteToCell("Sheet1", 0, 2, "英文名");
                npoinow.WriteToCell("Sheet1", 0, 3, "简介");
                npoinow.WriteToCell("Sheet1", 0, 4, "定制图片");
                npoinow.WriteToCell("Sheet1", 0, 5, "定制文字");
                npoinow.WriteToCell("Sheet1", 0, 6, "特色信息定制");
                npoinow.WriteToCell("Sheet1", 0, 7, "在线皮肤");
                npoinow.WriteToCell("Sheet1", 0, 8, "首显皮肤");
                npoinow.WriteToCell("Sheet1", 0, 9, "手机回电必选");
                npoinow.WriteToCell("Sheet1", 0, 10, "云端同步设置");
                npoinow.WriteToCell("Sheet1", 0, 11, "云端调用图标");
                npoinow.WriteToCell("Sheet1", 0, 12, "云端插件地址");
                npoinow.WriteToCell("Sheet1", 0, 13, "分组浏览已读标志");
                npoinow.WriteToCell("Sheet1", 0, 14, "完整对话框");
                npoinow.WriteToCell("Sheet1", 0, 15, "初始窗口");
                npoinow.WriteToCell("Sheet1", 0, 16, "关键词屏蔽");
                npoinow.WriteToCell("Sheet1", 0, 17, "排除IP包");

                // sheetNo stays 1, so every row goes to Sheet1. ccount is the data row index,
                // shifted by one to leave room for the header.
                int sheetNo = 1;

                for (int i = 0; i < jArray.Count; i++)
                {
                    // The cell index fixes the column order, which runs from area in column 0 to
                    // ftel in column 17.
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 0, jArray[i]["area"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 1, jArray[i]["createtime"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 2, jArray[i]["fsex"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 3, jArray[i]["cuspara"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 4, jArray[i]["fcontent"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 5, jArray[i]["fname"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 6, jArray[i]["remark1"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 7, jArray[i]["newstatus"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 8, jArray[i]["trail"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 9, jArray[i]["keyWord"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 10, jArray[i]["fage"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 11, jArray[i]["fid"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 12, jArray[i]["fgroup"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 13, jArray[i]["fwechat"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 14, jArray[i]["fqq"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 15, jArray[i]["femail"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 16, jArray[i]["fmobile"].ToString());
                    npoinow.WriteToCell("Sheet" + sheetNo.ToString(), ccount + 1, 17, jArray[i]["ftel"].ToString());
                    ccount++;
                }
                // The file is written only after every cell has been set.
                npoinow.SaveAsFile();

                livestatus = true;
            }
            catch (Exception ex)
            {
                // Compares the message with one exact localized exception text, the one the
                // runtime gives when the target file is held open elsewhere. Only that case sets a
                // user-facing error; other failures are logged and leave error empty.
                if (ex.Message == "由于文件已打开，进程无法访问。")
                {
                    errMsg = "企业聊天记录保存Excel为打开状态，请先关闭";
                }
                else
                {
                    MyDebug.debug("获取聊天记录方法(GetTalkexcelall)", ex);
                }
            }


            jObject.Add("success", livestatus);
            jObject.Add("error", errMsg);

            return jObject.ToString();

        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal; for example,
        /// it's becomes it''s. Null stays null, and AppendFormat renders it as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Overload for values that are not strings. Convert.ToString turns a null object into an
        /// empty string, and the string overload then escapes the result.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return EscapeSql(Convert.ToString(value));
        }

    }
}
