/*
 * Handles message (留言) and visitor-profile requests from a script bridge. Each public method reads
 * its parameters as JSON from args[1], works against SQLite files in the site's BDTiny data folder
 * or a remote endpoint, and returns compact JSON. That JSON has an "action" callback name and a
 * "text" field, which holds a second object serialized as a string, so the receiver must parse
 * twice. GetMessage reads pages of messages through DaoLocalDB. SetMessage first posts a status
 * change to the server and writes the merged remark history locally only after the server accepts
 * it. The red-dot pair reads the shared LRPara.LEAVINGMESSAGECOUNT, and UpSystemParaMessageInfor
 * clears it. GetInFoByCid and SetInFoByCid read and update tb_clients, and GetVisitorArchives
 * returns archive data with the operator list.
 */
extern alias IxreDorExe;
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using ObviNor.Common;

namespace ObdaNor
{
    internal partial class FrmJSAPI_Info
    {
        /// <summary>
        /// 获取留言 getmessage
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetMessage(List<string> args)
        {
            // jobj_rs is the outer envelope, jobj_return becomes its "text" string, and jobj_data
            // is nested inside jobj_return as "data".
            JObject jobj_rs = new JObject();
            JObject jobj_data = new JObject();
            JObject jobj_return = new JObject();

            string result_mse = string.Empty;//执行结果 true/false

            bool success = false;
            bool issyncdata = false;
            int totalcount = 0;
            // Collects one JObject per message row; it becomes the "list" array of the data
            // object.
            JArray varr = new JArray(); 
            try
            {
                // Every key read below must be present: a missing key yields null, the JValue
                // cast's ToString throws, and control jumps to the outer catch.
                JObject jobj = JObject.Parse(args[1]);

                //提取查询条件
                string startTime = ((JValue)jobj["startTime"]).ToString() + "  00:00:00";
                // Date-only inputs are widened to whole-day bounds: a day D becomes "D  00:00:00"
                // for the start and "D  23:59:59" for the end, and Convert.ToDateTime parses both
                // forms.
                string endTime = ((JValue)jobj["endTime"]).ToString() + "  23:59:59";
                string id = ((JValue)jobj["id"]).ToString();
                // int.Parse throws on empty or non-numeric paging values, which the outer catch
                // logs.
                int pagesize = int.Parse(((JValue)jobj["pagesize"]).ToString());
                int pageindex = int.Parse(((JValue)jobj["pageindex"]).ToString());
                string status = ((JValue)jobj["status"]).ToString();
                string count = ((JValue)jobj["count"]).ToString();
                string remark = ((JValue)jobj["remark"]).ToString();

                // Turns the 1-based page number into a row offset to skip: pagesize 20 with
                // pageindex 3 gives (3-1)*20 = 40. Page 0 gives a negative offset.
                pageindex = (pageindex - 1) * pagesize;

                try
                {
                    // Messages live in tb_message.config under the current site's BDTiny folder.
                    string dbFile = CommonClass.GetDataPath(LRPara.SITEID + @"\BDTiny", "tb_message.config");
                    DataSet ds = DaoLocalDB.GetMessAge(dbFile, id, Convert.ToDateTime(startTime), Convert.ToDateTime(endTime), pagesize, pageindex, status, count, remark);

                    // Expected shape: table 0 holds one cell with the total count, and table 1
                    // holds the rows of the requested page. With a null result or fewer tables,
                    // jobj_data stays empty.
                    if (ds != null && ds.Tables.Count >= 2)
                    {
                        // Throws if table 0 has no rows; the inner catch then records the failure.
                        totalcount = Int32.Parse(ds.Tables[0].Rows[0][0].ToString());

                        for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                        {
                            var row = ds.Tables[1].Rows[i];

                            // Each column is copied as a string; a row lacking any of these
                            // columns makes the indexer throw, which fails the whole page.
                            JObject jarr = new JObject();
                            jarr.Add("id", row["id"].ToString());
                            jarr.Add("visitorid", row["visitorid"].ToString());
                            jarr.Add("oname", row["oname"].ToString());
                            jarr.Add("appid", row["appid"].ToString());
                            jarr.Add("apptype", row["apptype"].ToString());

                            jarr.Add("name", row["name"].ToString());
                            jarr.Add("phone", row["phone"].ToString());
                            jarr.Add("weixin", row["weixin"].ToString());
                            jarr.Add("qq", row["qq"].ToString());
                            jarr.Add("email", row["email"].ToString());

                            jarr.Add("title", row["title"].ToString());
                            jarr.Add("content", row["content"].ToString());
                            jarr.Add("device", row["device"].ToString());
                            jarr.Add("useragent", row["useragent"].ToString());
                            jarr.Add("ip", row["ip"].ToString());
                            jarr.Add("region", row["region"].ToString());
                            jarr.Add("addtime", row["addtime"].ToString());
                            jarr.Add("status", row["status"].ToString());
                            jarr.Add("statuschangetime", row["statuschangetime"].ToString());
                            jarr.Add("statuschangeuser", row["statuschangeuser"].ToString());
                            jarr.Add("tick", row["tick"].ToString());
                            jarr.Add("remarks", row["remarks"].ToString());
                            jarr.Add("p1", row["p1"].ToString());
                            jarr.Add("p2", row["p2"].ToString());
                            jarr.Add("p3", row["p3"].ToString());
                            jarr.Add("p4", row["p4"].ToString());
                            varr.Add(jarr);
                        }

                        // issyncdata is true only when the reported total is zero or less; it is
                        // sent back alongside an otherwise successful, empty list.
                        if (totalcount <= 0)
                        {
                            issyncdata = true;
                        }
                        success = true;
                        // "success" is written to jobj_data only here or in the inner catch, and
                        // the reply-building code below reads it back.
                        jobj_data.Add("success", success);
                        jobj_data.Add("issyncdata", issyncdata);
                        jobj_data.Add("error", "");
                        jobj_data.Add("totalcount", totalcount);
                        jobj_data.Add("list", varr);
                    }
                }
                catch (Exception e)
                {
                    // The error text stays in jobj_data, which is attached to the reply only when
                    // success is true, so the reply carries just success false.
                    success = false;
                    jobj_data.Add("success", success);
                    jobj_data.Add("error", "获取数据失败：" + e.Message);
                }


            }
            catch (Exception e)
            {
                MyDebug.debug("FrmJSAPI_Info_GetMessage" + e.ToString());
            }

            // The full data object, with total and list, is nested under "data" only on success.
            if (Convert.ToBoolean(((JValue)jobj_data["success"]).ToString()))
            {
                jobj_return.Add("data", jobj_data);
            }

            // Success is also repeated at the top level of the text object, so the caller can test
            // it without opening "data".
            jobj_return.Add("success", Convert.ToBoolean(((JValue)jobj_data["success"]).ToString()));

            jobj_rs.Add("action", "GetMessageCallBack");
            jobj_rs.Add("text", jobj_return.ToString(Newtonsoft.Json.Formatting.None));

            return jobj_rs.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// 更新留言 setmessage
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String SetMessage(List<string> args)
        {
            // Only jobj_return reaches the caller; the error text the catch adds to jobj_data is
            // not part of the reply.
            JObject jobj_rs = new JObject();
            JObject jobj_data = new JObject();
            JObject jobj_return = new JObject();

            string result_mse = string.Empty;//执行结果 true/false

            bool success = false;
            JArray arrarr = new JArray();

            try
            {
                try
                {

                    // Requires id, status, remarks and addtime. arryremark is handled separately
                    // below, so its absence or bad form does not fail the call.
                    JObject jobj = JObject.Parse(args[1]);
                    JArray remarkarr = new JArray();

                    string id = ((JValue)jobj["id"]).ToString().Trim();
                    string status = ((JValue)jobj["status"]).ToString().Trim();
                    string remark = ((JValue)jobj["remarks"]).ToString().Trim();
                    // addtime is reused: it is parsed as a date and then rewritten as a year-month
                    // key for the server payload.
                    string toremarks = ((JValue)jobj["addtime"]).ToString().Trim();
                    string remarks = "";
                    DateTime toworkdate = Convert.ToDateTime(toremarks);
                    // Builds yyyyMM with a two-digit month: month 7 gives the year followed by
                    // "07", while month 11 gives the year followed by "11".
                    toremarks = toworkdate.Year.ToString() + (toworkdate.Month.ToString().Length == 1 ? "0" + toworkdate.Month.ToString() : toworkdate.Month.ToString());

                    // Builds the remark history. The existing arryremark array is parsed, and the
                    // new remark is appended as {time, user, remark} using local time and
                    // LRPara.USERID. An empty new remark adds nothing.
                    try
                    {
                        // A missing arryremark makes this line throw before parsing, and a
                        // non-array value makes JArray.Parse throw. Either way the catch starts a
                        // fresh array holding only the new remark.
                        if (JArray.Parse(jobj["arryremark"].ToString()).Count != 0)
                        {
                            remarkarr = JArray.Parse(jobj["arryremark"].ToString());
                            if (remark != "")
                            {
                                JObject jr = new JObject();
                                jr.Add("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                jr.Add("user", (string)LRPara.USERID);
                                jr.Add("remark", remark);
                                remarkarr.Add(jr);
                            }
                            // This compact JSON array is what gets stored locally; an empty
                            // history serializes as "[]".
                            remarks = remarkarr.ToString(Newtonsoft.Json.Formatting.None);
                        }
                        else
                        {
                            if (remark != "")
                            {
                                JObject jr = new JObject();
                                jr.Add("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                jr.Add("user", (string)LRPara.USERID);
                                jr.Add("remark", remark);
                                remarkarr.Add(jr);
                            }
                            remarks = remarkarr.ToString(Newtonsoft.Json.Formatting.None);
                        }
                    }
                    catch (Exception e)
                    {
                        // Fallback path: it produces the same single-entry array as the
                        // empty-history branch above.
                        if (remark != "")
                        {
                            JObject jr = new JObject();
                            jr.Add("time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            jr.Add("user", (string)LRPara.USERID);
                            jr.Add("remark", remark);
                            remarkarr.Add(jr);
                        }
                        remarks = remarkarr.ToString(Newtonsoft.Json.Formatting.None);
                    }

                    // The server payload carries only the latest remark text, not the history,
                    // plus the yyyyMM key built above.
                    JObject CurrentMessage = new JObject();
                    CurrentMessage.Add("id", id);
                    CurrentMessage.Add("status", status);
                    CurrentMessage.Add("statuschangeuser", (string)LRPara.USERID);
                    CurrentMessage.Add("remarks", remark);
                    CurrentMessage.Add("yearmonth", toremarks);

                    string siteid = (string)LRPara.SITEID;

                    // apptype 6 appears both in the query string and as the leading part of the
                    // encryption key, so the two must change together.
                    int apptype = 6;
                    // The query identifies the site as appid and asks for the updatestatus action
                    // on the message endpoint under LRPara.ServerUrl.
                    string url = string.Format("{0}{1}?apptype={2}&appid={3}&act={4}", LRPara.ServerUrl("http://leavingmsg.example/"), "api/postmsgapi.ashx", apptype, siteid, "updatestatus");
                    string key = apptype.ToString() + "KEY_PLACEHOLDER" + siteid;
                    // The JSON body goes through LRPoint.EnString with the composed key before
                    // posting. The reply is expected to be JSON with resultcode and data fields,
                    // otherwise parsing throws.
                    string result = HttpUtil.SendHttpPost(url, LRPoint.EnString(CurrentMessage.ToString(Newtonsoft.Json.Formatting.None), key, EnumLrPointKey.NewSwtKey));

                    JObject chatresult = JObject.Parse(result);

                    // Only resultcode "0" continues. Any other code leaves success false and adds
                    // no error text.
                    if (((JValue)chatresult["resultcode"]).ToString() == "0")
                    {
                        // data is converted to a string and re-parsed, so it works whether the
                        // server sends a nested object or a JSON-encoded string.
                        JObject chatobject = JObject.Parse(chatresult["data"].ToString());


                        string dbFile = CommonClass.GetDataPath(LRPara.SITEID + @"\BDTiny", "tb_message.config");
                        // The local update uses the id and ticks from the server's reply, not the
                        // request's id. Success is whatever UpdateMessAge returns.
                        success = DaoLocalDB.UpdateMessAge(dbFile, ((JValue)chatobject["id"]).ToString(), (string)LRPara.USERID, remarks, ((JValue)chatobject["ticks"]).ToString(), status);
                    }

                }
                catch (Exception e)
                {
                    success = false;
                    jobj_data.Add("error", "更新数据失败：" + e.Message);
                }


            }
            catch (Exception e)
            {
                MyDebug.debug("FrmJSAPI_Info_GetMessage" + e.ToString());
            }

            // The reply text holds only the success flag.
            jobj_return.Add("success", success);
            jobj_rs.Add("action", "SetMessageCallBack");
            jobj_rs.Add("text", jobj_return.ToString(Newtonsoft.Json.Formatting.None));
            return jobj_rs.ToString(Newtonsoft.Json.Formatting.None);
        }
        /// <summary>
        /// 留言红点
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetMessageRed(List<string> args)
        {
            JObject jobj_rs = new JObject();
            JObject jobj_data = new JObject();
            bool success = false;
            try
            {
             // Here "success" carries the red-dot indicator itself: true when the shared
             // unread-message counter is positive, not whether the call worked.
             success=  LRPara.LEAVINGMESSAGECOUNT > 0 ? true : false;
            }
            catch (Exception e)
            {
                MyDebug.debug("LevelMessageIfShowRedFDot Error：" , e);
            }
            jobj_data.Add("success", success);
            jobj_rs.Add("action", "GetMessageRedCallBack");
            jobj_rs.Add("text", jobj_data.ToString(Newtonsoft.Json.Formatting.None));
            return jobj_rs.ToString(Newtonsoft.Json.Formatting.None);
        }
        /// <summary>
        /// 系统参数(留言)信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetSystemParaMessageInfor(List<string> args)
        {
            JObject jobj_rs = new JObject();
            JObject jobj_data = new JObject();
            bool success = false;
            try
            {
                // Same test as GetMessageRed on the same counter, reported under a different
                // action name.
                if (LRPara.LEAVINGMESSAGECOUNT > 0)
                {
                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception e)
            {
                MyDebug.debug("GetSystemParaMessageInfor Error：" ,e);
            }
            jobj_data.Add("success", success);
            jobj_rs.Add("action", "GetSystemParaMessageInfor");
            jobj_rs.Add("text", jobj_data.ToString(Newtonsoft.Json.Formatting.None));
            return jobj_rs.ToString(Newtonsoft.Json.Formatting.None);
        }
        /// <summary>
        /// 修改系统参数(留言) 将提示设置为0
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String UpSystemParaMessageInfor(List<string> args)
        {
            JObject jobj_rs = new JObject();
            JObject jobj_data = new JObject();
            bool success = false;
            try
            {
                // The counter is cleared before DealingwithMessages runs. If that call throws, the
                // counter stays zero while the reply reports success false.
                LRPara.LEAVINGMESSAGECOUNT = 0;
                {
                    // Passes the "setleavemessageread" command to DealingwithMessages, which is
                    // defined in another part of this class.
                    DealingwithMessages("setleavemessageread");
                }
                success = true;
            }
            catch (Exception e)
            {
                MyDebug.debug("GetSystemParaMessageInfor Error：", e);
            }
            jobj_data.Add("success", success);
            jobj_rs.Add("action", "UpSystemParaMessageInfor");
            jobj_rs.Add("text", jobj_data.ToString(Newtonsoft.Json.Formatting.None));
            return jobj_rs.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// 获取客户资料 getinfobycid
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetInFoByCid(List<string> args)
        {
            JObject jobj_rs = new JObject();
            JObject jobj_data = new JObject();
            // success starts true and nothing sets it false, so failed lookups appear only as an
            // empty clientinfo or msglist.
            bool success = true;

            string result_mse = string.Empty;//执行结果 true/false
            JObject clientinfo = new JObject();
            JArray msglist = new JArray();

            try
            {

                //查询参数
                JObject jobj = JObject.Parse(args[1]);
                // Both cid, used for the profile, and sid, used for the chat history, are
                // required; a missing one sends control to the outer catch with nothing loaded.
                string cid = ((JValue)jobj["cid"]).ToString();
                string sid = ((JValue)jobj["sid"]).ToString();


                //查询客户信息
                {
                    // Client profiles are read from tb_clients.config in the site's BDTiny folder,
                    // through a parameterized query on cid.
                    string dbFile = CommonClass.GetDataPath(LRPara.SITEID + @"\BDTiny", "tb_clients.config");
                    SQLiteConnection dbConn = new SQLiteConnection("data source=" + dbFile);
                    try
                    {
                        //查询客户资料
                        dbConn.Open();
                        SQLiteCommand cmd = new SQLiteCommand(dbConn);
                        cmd.CommandText = "select * from tb_clients where cid=@cid";
                        SQLiteParameter paraCid = new SQLiteParameter("@cid", cid);
                        cmd.Parameters.Add(paraCid);
                        SQLiteDataReader dr = cmd.ExecuteReader();

                        // Expects at most one row per cid. A second row would repeat keys, which
                        // JObject.Add rejects by throwing, ending the read in the empty catch with
                        // only the first row's fields kept.
                        while (dr.Read())
                        {
                            clientinfo.Add("remark", dr["remark"].ToString());
                            clientinfo.Add("mobile", dr["mobile"].ToString());
                            clientinfo.Add("wechatcode", dr["wechatcode"].ToString());
                            // Several columns are returned under different names: userheadurl
                            // becomes avatarurl, username becomes nickname, position becomes
                            // region and gender becomes sex.
                            clientinfo.Add("avatarurl", dr["userheadurl"].ToString());
                            clientinfo.Add("nickname", dr["username"].ToString());
                            clientinfo.Add("region", dr["position"].ToString());
                            clientinfo.Add("age", dr["age"].ToString());
                            clientinfo.Add("qq", dr["qq"].ToString());
                            clientinfo.Add("sex", dr["gender"].ToString());

                            //处理Mark1中的消息内容
                            string str_mark1 =  Convert.ToString(dr["mark1"]);
                            bool isrt = false;
                            

                            //跟进日期
                            //gj
                           JArray mark1jarr = new JArray();
                            // Length above 2 skips null, empty and "[]" values, so mark1jarr stays
                            // empty and is returned as "[]".
                            if (str_mark1 != null && str_mark1.Length > 2)
                            {
                                mark1jarr = JArray.Parse(str_mark1);
                                for (int i = 0; i < mark1jarr.Count; i++)
                                {
                                    // Each follow-up entry is read as an object. A missing
                                    // formidcreatetime converts to "" and the entry is skipped.
                                    JObject chatobject = JObject.Parse(mark1jarr[i].ToString());

                                     string ds = Convert.ToString((chatobject["formidcreatetime"]));
                                    if (ds.Length > 0)
                                    {

                                        DateTime dEnd = DateTime.Parse(ds);
                                        DateTime dBegin = System.DateTime.Now;
                                        TimeSpan dt = dBegin.Subtract(dEnd);
                                        // Days is the whole-day part of now minus the entry time.
                                        // An entry under 6 full days old, or one dated in the
                                        // future (negative days), marks a return visit.
                                        int ddc = dt.Days;
                                        if (ddc < 6)
                                        {
                                            isrt = true;
                                           
                                            // Only the first qualifying entry is removed, and the
                                            // loop stops right after removing it, so the shifted
                                            // indexes are never used. The change affects only the
                                            // returned copy; the database row is not updated.
                                            mark1jarr.Remove(mark1jarr[i]);
                                            break;
                                        }
                                    }
                                    else
                                    { 
                                      
                                    }

                                }
                              
                            }
                            //gj

                            clientinfo.Add("isreturnvisit", isrt);
                            // mark1 is returned as a JSON string, not a nested array; ToString
                            // here uses the library's default indented layout.
                            clientinfo.Add("mark1", mark1jarr.Count == 0 ? "[]" : mark1jarr.ToString());

                        }
                    }
                    catch (Exception e)
                    {
                    }
                    finally
                    {
                        // The profile connection is closed in finally, so it closes whether or not
                        // the read succeeds.
                        dbConn.Close();
                    }
                }

                //查询对话信息
                {
                    // Chat history comes from tb_msg in baiduapp.config, filtered by sid and
                    // ordered newest first by tick.
                    string dbFile = CommonClass.GetDataPath(LRPara.SITEID + @"\BDTiny", "baiduapp.config");
                    SQLiteConnection dbConn = new SQLiteConnection("data source=" + dbFile);
                    try
                    {
                        dbConn.Open();
                        SQLiteCommand cmd = new SQLiteCommand(dbConn);
                        cmd.CommandText = "SELECT createtime,content,source,msgtype,tick,username FROM tb_msg WHERE sid=@sid ORDER BY tick desc ";
                        SQLiteParameter paraCid = new SQLiteParameter("@sid", sid);
                        cmd.Parameters.Add(paraCid);
                        SQLiteDataReader dr = cmd.ExecuteReader();

                        while (dr.Read())
                        {
                            JObject content = new JObject();
                            content.Add("createtime", dr["createtime"].ToString());

                            string contents = dr["content"].ToString();
                            //处理表情
                            if (dr["msgtype"].ToString().Equals("0"))
                            {
                                contents = IxreDorExe::IxreDor.Common.EmojiHelper.GetEmojiString(contents);
                            }
                            content.Add("content", contents);
                            content.Add("source", dr["source"].ToString());
                            content.Add("msgtype", dr["msgtype"].ToString());
                            content.Add("username", dr["username"].ToString());
                            content.Add("tick", dr["tick"].ToString());
                            msglist.Add(content);
                        }
                    }
                    catch (Exception e)
                    {
                        MyDebug.debug("FrmJSAPI_Info_GetReportList" + e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                MyDebug.debug("FrmJSAPI_Info_GetReportList" + e.ToString());
            }

            jobj_data.Add("clientinfo", clientinfo);
            jobj_data.Add("msglist", msglist);
            jobj_data.Add("success", success);

            jobj_rs.Add("action", "GetInFoByCidCallBack");
            jobj_rs.Add("text", jobj_data.ToString(Newtonsoft.Json.Formatting.None));
            return jobj_rs.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// 更新客户资料 setinfobycid
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String SetInFoByCid(List<string> args)
        {
            JObject jobj_rs = new JObject();
            JObject jobj_data = new JObject();
            bool success = false;

            string result_mse = string.Empty;//执行结果 true/false

            try
            {

                //查询参数
                JObject jobj = JObject.Parse(args[1]);
                // All six fields are required; a missing key throws, and the catch leaves success
                // false.
                string cid = ((JValue)jobj["cid"]).ToString();
                string mobile = ((JValue)jobj["mobile"]).ToString();
                string wechat = ((JValue)jobj["wechat"]).ToString();
                string remark = ((JValue)jobj["remark"]).ToString();
                string age = ((JValue)jobj["age"]).ToString();
                string qq = ((JValue)jobj["qq"]).ToString();


                // UpDoc runs first, and the local table is touched only when it returns true;
                // otherwise the reply reports false.
                bool rst = UpDoc(cid, mobile, wechat, remark, age, qq);

                if (rst)
                {

                    //查询客户信息是否存在
                    string dbFile = CommonClass.GetDataPath(LRPara.SITEID + @"\BDTiny", "tb_clients.config");
                    SQLiteConnection dbConn = new SQLiteConnection("data source=" + dbFile);
                    dbConn.Open();
                    SQLiteCommand cmd2 = new SQLiteCommand(dbConn);
                    cmd2.CommandText = "select * from tb_clients where cid=@cid";
                    SQLiteParameter paraCid2 = new SQLiteParameter("@cid", cid);
                    cmd2.Parameters.Add(paraCid2);
                    SQLiteDataReader dr2 = cmd2.ExecuteReader();
                    bool isRst = false;
                    // The reader only checks existence. With no row for the cid, the exception
                    // below is logged and success stays false.
                    while (dr2.Read())
                    {
                        isRst = true;
                    }

                    if (!isRst)
                    {
                        //客户信息不存在 返回提示
                        throw new Exception("当前对话未生成档案!");
                    }

                    //更新客户信息
                    SQLiteCommand cmd = new SQLiteCommand(dbConn);
                    // Only mobile, wechatcode, remark, age and qq change; the other profile
                    // columns keep their values.
                    cmd.CommandText = "update tb_clients set mobile=@mobile,wechatcode=@wechatcode,remark=@remark,age=@age,qq=@qq where cid=@cid";
                    SQLiteParameter paraMobile = new SQLiteParameter("@mobile", mobile);
                    SQLiteParameter paraWechatCode = new SQLiteParameter("@wechatcode", wechat);
                    SQLiteParameter paraRemark = new SQLiteParameter("@remark", remark);
                    SQLiteParameter paraCid = new SQLiteParameter("@cid", cid);

                    SQLiteParameter paraAge = new SQLiteParameter("@age", age);
                    SQLiteParameter paraQQ = new SQLiteParameter("@qq", qq);

                    cmd.Parameters.Add(paraMobile);
                    cmd.Parameters.Add(paraWechatCode);
                    cmd.Parameters.Add(paraRemark); 
                    cmd.Parameters.Add(paraCid);
                    cmd.Parameters.Add(paraAge);
                    cmd.Parameters.Add(paraQQ);
                    int dr = cmd.ExecuteNonQuery();
                    // success becomes true only when at least one row was updated.
                    if (dr > 0)
                    {
                        success = true;
                    }

                    dbConn.Close();
                }

                



            }
            catch (Exception e)
            {
                MyDebug.debug("FrmJSAPI_Info_SetInFoByCid" + e.ToString());
            }

            jobj_data.Add("success", success);
            jobj_rs.Add("action", "SetInFoByCidCallBack");
            jobj_rs.Add("text", jobj_data.ToString(Newtonsoft.Json.Formatting.None));
            return jobj_rs.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// 访客档案中获取会话详情
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public String GetVisitorArchives(List<string> args)
        {
            JObject jobj_rs = new JObject();
            JObject jobj_data = new JObject();
            // success stays true here even when the lookup throws; visitor is then returned as an
            // empty string.
            bool success = true;
            string result_mse = string.Empty;//执行结果 true/false
            JObject clientinfo = new JObject();
            JArray msglist = new JArray();
            string visitor="";
            // type_name and color_rgb are never assigned here, so the reply always carries them as
            // empty strings.
            string type_name = "";
            string color_rgb = "";
            
            try
            {
                //查询参数
                JObject jobj = JObject.Parse(args[1]);
                string cid = ((JValue)jobj["cid"]).ToString();
                HttpGetVisitorArchives(cid);
                // visitor starts empty, so this second call always runs and its result becomes the
                // visitor value. The result of the call on the line above is not kept.
                if(String.IsNullOrEmpty(visitor))visitor = HttpGetVisitorArchives(cid);
            }
            catch (Exception e)
            {
                MyDebug.debug("FrmJSAPI_Info_GetReportList" + e.ToString());
            }
            jobj_data.Add("visitor", visitor);
            jobj_data.Add("type_name", type_name);
            jobj_data.Add("color_rgb", color_rgb);
            // When OPERATORS is set it is parsed as a JSON array and sent back as a string in the
            // library's default indented layout; when it is null, an empty string is sent.
            jobj_data.Add("operators", LRPara.OPERATORS!=null? JArray.Parse((string)LRPara.OPERATORS).ToString(): "");//当前账户下所有客服
            jobj_data.Add("success", success);//是否成功
            // The callback name differs from the method name; the receiver dispatches on
            // BindVisitorArchivesCallBack.
            jobj_rs.Add("action", "BindVisitorArchivesCallBack");
            jobj_rs.Add("text", jobj_data.ToString(Newtonsoft.Json.Formatting.None));
            return jobj_rs.ToString(Newtonsoft.Json.Formatting.None);
        }        
    }
}
