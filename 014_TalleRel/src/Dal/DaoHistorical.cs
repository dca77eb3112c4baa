/*
 * Serves a chat-history screen through static methods that take a JSON string of parameters and
 * return a JSON string. They read or write two local SQLite databases, one of visitor profiles
 * (tb_clients) and one of chats and their messages (tb_chat, tb_msg), kept under the site's
 * TinyProgram data folder, or they post JSON to remote services. GetChatWithPaging first collects
 * matching visitor cids from the profile database, then pages tb_chat and gathers message rows for
 * export; GetTalkexcelall later writes such rows to a spreadsheet. SetInFoByCid updates the remote
 * profile before the local row, and the archive entry points call HttpGetVisitorArchives or
 * HttpUpdateVisitorArchives with one retry. GetChatWithPaging, GetInFoByCid and SetInFoByCid call
 * LockHistoryClass.LockFlagEnter and pair it with LockFlagExit in a finally block.
 */
extern alias ObdaNorExe;
extern alias ObviNorExe;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using IxreDor.Common;
using UpdateVisitorArchivesRequest = ObdaNorExe::ObdaNor.UpdateVisitorArchivesRequest;
using ObviNor.Common;
using TalleRel.Common;
using TalleRel.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.Linq;
namespace TalleRel.Dal
{
    /// <summary>
    /// Holds no state of its own; every method is static and reads site, user and server settings
    /// from SystemPara.
    /// </summary>
    public class DaoHistorical
    {
        public DaoHistorical()
        {
        }
        /// <summary>
        /// Expects every key read below to be present, because a missing key makes ToString throw
        /// and the outer catch then returns success false. Returns one page of tb_chat rows, newest
        /// first, with the total count for the same filter and a listexport array of message rows.
        /// When no profile matches, the early return carries only success, error, list and total,
        /// with no listexport or siteid.
        /// </summary>
        public static string GetChatWithPaging(string paras)
        {
            JObject jsonOut = new JObject();
            string jsonstr = "";
            bool success = false;
            // Stays "0" unless the count query runs; total is then the count column's text, so
            // callers receive a string here and the number 0 on the early return.
            string totalstr = "0";
            JArray list = new JArray();
            JArray listexport = new JArray();
            try
            {
                JObject paraObj = (JObject)JObject.Parse(paras);
                string startTime = paraObj["startTime"].ToString();//开始时间
                string endTime = paraObj["endTime"].ToString();//结束时间
                string TalkType = paraObj["TalkType"].ToString();//对话类型
                string TalkSource = paraObj["TalkSource"].ToString();//对话发起方
                string Mobel = paraObj["Mobel"].ToString();//手机号
                string Cid = paraObj["Cid"].ToString();//临时身份ID
                string TalkEvaluate = paraObj["TalkEvaluate"].ToString();//对话评价
                string Wechat = paraObj["Wechat"].ToString();//微信号
                string QRCode = paraObj["QRCode"].ToString();//二维码进线
                string Remark = paraObj["Remark"].ToString();//访客备注
                string lastcusname = paraObj["lastcusname"].ToString();//上一次接待客服
                string nowcusname = paraObj["nowcusname"].ToString();//当前接待客服
                string vsicount = paraObj["vsicount"].ToString();//访客消息量
                string cuscount = paraObj["cuscount"].ToString();//客服消息量
                string xcxtype = paraObj["xcxtype"].ToString();//访客类型
                // int.Parse throws on a missing or non-numeric value, which the outer catch turns
                // into success false.
                int PageSize = int.Parse(paraObj["PageSize"].ToString());
                int PageIndex = int.Parse(paraObj["PageIndex"].ToString());
                string issavemobile = paraObj["issavemobile"].ToString();//访客手机号为空 1：有手机号，2：无手机号
                // The finally block of this try releases the lock, and it also runs on the early
                // return from the profile pass.
                LockHistoryClass.LockFlagEnter();
                string cids = "";
                // A profile pass runs when any visitor-side filter or either agent-name filter is
                // set. Only mobile, Wechat, Remark and issavemobile add conditions to the
                // tb_clients query. When only lastcusname or nowcusname is set, that query has no
                // where clause, so cids lists every cid in tb_clients and the chats are limited to
                // visitors that have a profile row.
                if ((Mobel.Length > 0 || Wechat.Length > 0 || Remark.Length > 0 || issavemobile.Length > 0 || lastcusname.Length > 0)|| nowcusname.Length>0)
                {
                    //读取访客资料
                    string clientsdb = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                    SQLiteConnection clientssqlconn = new SQLiteConnection("data source=" + clientsdb);
                    clientssqlconn.Open();
                    SQLiteCommand clientssqlcmd = new SQLiteCommand(clientssqlconn);
                    string where = "";
                    // The pattern has % on both sides, so it matches a substring; a Mobel of "138"
                    // matches any mobile containing 138.
                    if (Mobel.Length > 0)
                    {
                        where += (" mobile like @mobile and");
                        SQLiteParameter mysqlparameter0 = new SQLiteParameter("@mobile", "%" + Mobel + "%");
                        clientssqlcmd.Parameters.Add(mysqlparameter0);
                    }
                    if (Wechat.Length > 0)
                    {
                        where += (" wechatcode like @wechatcode and");
                        SQLiteParameter mysqlparameter1 = new SQLiteParameter("@wechatcode", "%" + Wechat + "%");
                        clientssqlcmd.Parameters.Add(mysqlparameter1);
                    }
                    if (Remark.Length > 0)
                    {
                        where += (" remark like @remark and");
                        SQLiteParameter mysqlparameter2 = new SQLiteParameter("@remark", "%" + Remark + "%");
                        clientssqlcmd.Parameters.Add(mysqlparameter2);
                    }
                    //访客手机号为空 1：有手机号，2：无手机号
                    if (issavemobile.Length > 0)
                    {
                        // Values other than "1" or "2" add no condition.
                        if (issavemobile.Equals("1"))
                        {
                            where += (" length(mobile) > 0 and");
                        } else if (issavemobile.Equals("2"))
                        {
                            where += (" length(mobile) = 0 and");
                        }
                    }
                    // Every condition ends in " and", so dropping the last three characters leaves
                    // a valid clause. For example " mobile like @mobile and" becomes " where
                    // mobile like @mobile ".
                    if (where.Length > 0)
                    {
                        where = " where " + where.Substring(0, where.Length - 3);
                    }
                    // GROUP BY cid makes each cid appear once in the list built below.
                    clientssqlcmd.CommandText = string.Format("select cid from tb_clients {0} GROUP BY cid", where);
                    SQLiteDataReader clientsdr = (SQLiteDataReader)clientssqlcmd.ExecuteReader();
                    while (clientsdr.Read())
                    {
                        // Builds a quoted, comma-separated list for an SQL IN clause, doubling
                        // single quotes because the values are put into the SQL text and not bound
                        // as parameters. Cids a and b'c give 'a','b''c',.
                        cids += "'" + clientsdr["cid"]?.ToString().Replace("'", "''") + "',";
                    }
                    clientssqlconn.Close();
                    // Removes the trailing comma. An empty list means no chat can match, so the
                    // method returns an empty page with total 0 at once.
                    if (cids.Length > 0)
                    {
                        cids = cids.Substring(0, cids.Length - 1);
                    } else
                    {
                        jsonOut.Add("success", true);
                        jsonOut.Add("error", "");
                        jsonOut.Add("list", new JArray());
                        jsonOut.Add("total", 0);
                        jsonstr = jsonOut.ToString();
                        return jsonstr;
                    }
                }

                string dbf = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.chatAndMsgDbFileName);
                SQLiteConnection sqlconn = new SQLiteConnection("data source=" + dbf);
                sqlconn.Open();
                SQLiteCommand myCmd = new SQLiteCommand(sqlconn);
                string Swhere = "";
                if (startTime.Length > 0)
                {
                    // A date-only startTime "D" becomes "D 00:00:00" and endTime becomes "D
                    // 23:59:59". Both comparisons are strict, so a chat created exactly at either
                    // bound is excluded.
                    Swhere += (" createtime>@createtime and");
                    SQLiteParameter mysqlparameter0 = new SQLiteParameter("@createtime", startTime + " 00:00:00");
                    myCmd.Parameters.Add(mysqlparameter0);
                }
                if (endTime.Length > 0)
                {
                    Swhere += (" createtime<@endtime and");
                    SQLiteParameter mysqlparameter0 = new SQLiteParameter("@endtime", endTime + " 23:59:59");
                    myCmd.Parameters.Add(mysqlparameter0);
                }
                if (lastcusname.Length > 0)
                {
                    Swhere += (" lastcusname like @lastcusname and");
                    SQLiteParameter mysqlparameter0 = new SQLiteParameter("@lastcusname", "%" + lastcusname + "%");
                    myCmd.Parameters.Add(mysqlparameter0);
                }
                if (nowcusname.Length > 0)
                {
                    Swhere += (" nowcusname like @nowcusname and");
                    SQLiteParameter mysqlparameter1 = new SQLiteParameter("@nowcusname", "%" + nowcusname + "%");
                    myCmd.Parameters.Add(mysqlparameter1);
                }
                if (TalkType.Length > 0)
                {
                    // TalkType picks an agent-message band, and each band also needs at least one
                    // visitor message: "1" means 10 or more, "2" means 5 to 9, "3" means 2 to 4.
                    // Any other value adds nothing.
                    if (TalkType.Equals("1"))
                    {
                        Swhere += (" cast(cusmsgcount as int) >= 10 and cast(vismsgcount as int) > 0 and");
                    } else if (TalkType.Equals("2"))
                    {
                        Swhere += (" cast(cusmsgcount as int) >= 5 and cast(cusmsgcount as int) < 10 and cast(vismsgcount as int) > 0 and");
                    } else if (TalkType.Equals("3"))
                    {
                        Swhere += (" cast(cusmsgcount as int) >= 2 and cast(cusmsgcount as int)< 5 and cast(vismsgcount as int) > 0 and");
                    }
                }
                if (vsicount.Length > 0)
                {
                    // The counts are cast to int before comparing, and both minimums are
                    // inclusive; a vsicount of "3" keeps chats with 3 or more visitor messages.
                    Swhere += (" cast(vismsgcount as int) >= @vsicount and");
                    SQLiteParameter mysqlparameter0 = new SQLiteParameter("@vsicount", vsicount);
                    myCmd.Parameters.Add(mysqlparameter0);
                }
                if (cuscount.Length > 0)
                {
                    Swhere += (" cast(cusmsgcount as int) >= @cuscount  and");
                    SQLiteParameter mysqlparameter0 = new SQLiteParameter("@cuscount", cuscount);
                    myCmd.Parameters.Add(mysqlparameter0);
                }
                if (Cid.Length > 0)
                {
                    Swhere += (" cid like @cid and");
                    SQLiteParameter mysqlparameter0 = new SQLiteParameter("@cid", "%" + Cid + "%");
                    myCmd.Parameters.Add(mysqlparameter0);
                }
                if (cids.Length > 0)
                {
                    // The cid list from the profile pass is placed directly into the SQL, already
                    // quoted and escaped at the point where it was built.
                    Swhere += (" cid in(" + cids + ") and");
                }
                if (QRCode.Length > 0)
                {
                    Swhere += (" source=@source and");
                    SQLiteParameter mysqlparameter2 = new SQLiteParameter("@source", QRCode);
                    myCmd.Parameters.Add(mysqlparameter2);
                }
                if (xcxtype.Length > 0)
                {
                    // An xcxtype of "1" keeps rows whose xcxtype is "xcxkefu", "0" keeps rows
                    // whose xcxtype is empty, and other values add no condition.
                    if (xcxtype.Equals("1"))
                    {
                        Swhere += " xcxtype=@xcxtype and";
                        SQLiteParameter mysqlparameter2 = new SQLiteParameter("@xcxtype", "xcxkefu");
                        myCmd.Parameters.Add(mysqlparameter2);
                    }
                    else if (xcxtype.Equals("0"))
                    {
                        Swhere += " xcxtype=@xcxtype and";
                        SQLiteParameter mysqlparameter2 = new SQLiteParameter("@xcxtype", "");
                        myCmd.Parameters.Add(mysqlparameter2);
                    }
                }
                if (Swhere.Length > 0)
                {
                    // No space follows "where" because every condition begins with one. " cid like
                    // @cid and" becomes "where cid like @cid ".
                    Swhere = "where" + Swhere.Substring(0, Swhere.Length - 3);
                }
                string limit = " ORDER BY createtime desc limit @pagesize OFFSET @pageindex";
                SQLiteParameter mysqlparameter3 = new SQLiteParameter("@pagesize", PageSize);
                // PageIndex is 1-based. With PageIndex 3 and PageSize 20 the offset is 40, which
                // returns rows 41 to 60 of the sorted result.
                SQLiteParameter mysqlparameter4 = new SQLiteParameter("@pageindex", (PageIndex - 1) * PageSize);
                myCmd.Parameters.Add(mysqlparameter3);
                myCmd.Parameters.Add(mysqlparameter4);
                myCmd.CommandText = "select * from tb_chat " + Swhere + limit;
                SQLiteDataReader dr = (SQLiteDataReader)myCmd.ExecuteReader();
                while (dr.Read())
                {
                    JObject job = new JObject();
                    job.Add("sysmsgcount", (dr["sysmsgcount"].ToString()));
                    job.Add("cusmsgcount", (dr["cusmsgcount"].ToString()));
                    // The reported visitor count is the sum of the visitor and system message
                    // counts; 4 and 2 give "6". An empty vismsgcount gives "", and an empty
                    // sysmsgcount alongside a filled vismsgcount would throw in Convert.ToInt32.
                    job.Add("vismsgcount", dr["vismsgcount"].ToString().Length==0?"": (Convert.ToInt32(dr["vismsgcount"]) + Convert.ToInt32(dr["sysmsgcount"])).ToString());
                    job.Add("createtime", (dr["createtime"].ToString()));
                    job.Add("endtime", (dr["endtime"].ToString()));
                    job.Add("sid", (dr["sid"].ToString()));
                    job.Add("cid", (dr["cid"].ToString()));
                    job.Add("trails", (dr["trails"].ToString()));
                    job.Add("ip", (dr["ip"].ToString()));
                    job.Add("ipmark", (dr["ipmark"].ToString()));
                    job.Add("lastcusname", (dr["lastcusname"].ToString()));
                    job.Add("nowcusname", (dr["nowcusname"].ToString()));
                    job.Add("xcxtype", (dr["xcxtype"].ToString()));
                    list.Add(job);
                }
                dr.Close();
                // Reuses the same command and its parameters, so the count uses exactly the page's
                // filter but without ORDER BY, LIMIT or OFFSET.
                myCmd.CommandText = "select count(*) as count from tb_chat " + Swhere;
                SQLiteDataReader drcount = (SQLiteDataReader)myCmd.ExecuteReader();
                while (drcount.Read())
                {
                    totalstr = drcount["count"].ToString();
                }
                drcount.Close();

                sqlconn.Close();
                // Success is set before the export query, so a failed export leaves success true
                // and listexport empty or partly filled.
                success = true;

                //对话记录导出使用
                try
                {
                    string dbfexport = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.chatAndMsgDbFileName);
                    SQLiteConnection sqlconnexport = new SQLiteConnection("data source=" + dbfexport);
                    sqlconnexport.Open();
                    SQLiteCommand myCmdexport = new SQLiteCommand(sqlconnexport);
                    string sqlwhereexport = "";
                    if (startTime.Length > 0)
                    {
                        sqlwhereexport += (" datetime(a.createtime)>@createtime and");
                        SQLiteParameter mysqlparameter0 = new SQLiteParameter("@createtime", startTime+" 00:00:00");
                        myCmdexport.Parameters.Add(mysqlparameter0);
                    }
                    if (endTime.Length > 0)
                    {
                        sqlwhereexport += (" datetime(a.endtime)<@endtime and");
                        SQLiteParameter mysqlparameter0 = new SQLiteParameter("@endtime", endTime+" 23:59:59");
                        myCmdexport.Parameters.Add(mysqlparameter0);
                    }
                    if (sqlwhereexport.Length > 0)
                    {
                        sqlwhereexport = "where" + sqlwhereexport.Substring(0, sqlwhereexport.Length - 3);
                    }
                    string sqlorderby = " ORDER BY a.createtime desc";
                    // Every tb_msg row is joined to its chat by sid and ordered by chat start
                    // time, newest first. A message whose sid has no chat row gets null chat
                    // columns and fails the date conditions whenever either date is given.
                    myCmdexport.CommandText = string.Format("select * from tb_msg b left join tb_chat a on a.sid = b.sid {0}", sqlwhereexport+sqlorderby);
                    SQLiteDataReader dr2 = (SQLiteDataReader)myCmdexport.ExecuteReader();
                    while (dr2.Read())
                    {
                        JObject job = new JObject();
                        job.Add("cid", (dr2["cid"].ToString()));
                        job.Add("content", (dr2["content"].ToString()));
                        job.Add("ipmark", (dr2["ipmark"].ToString()));
                        job.Add("sid", (dr2["sid"].ToString()));
                        job.Add("cusmsgcount", (dr2["cusmsgcount"].ToString()));
                        job.Add("vismsgcount", (dr2["vismsgcount"].ToString()));
                        job.Add("endtime", (dr2["endtime"].ToString()));
                        job.Add("lastcusname", (dr2["lastcusname"].ToString()));
                        job.Add("nowcusname", (dr2["nowcusname"].ToString()));
                        job.Add("source", (dr2["source"].ToString()));
                        job.Add("ip", (dr2["ip"].ToString()));
                        job.Add("createtime", (dr2["createtime"].ToString()));
                        job.Add("trails", (dr2["trails"].ToString()));
                        listexport.Add(job);
                    }
                    sqlconnexport.Close();
                }
                catch (Exception ex)
                {
                    // The export error is only logged; the paged result is still returned.
                    MyDebug.debug("FrmJSAPI_Info_GetChatWithPagingSyn 获取导出数据失败：" + ex.ToString());
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("历史记录获取表格数据异常",ex);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
            // Reached after success or failure of the main query, so list and total hold whatever
            // was read before any exception.
            jsonOut.Add("success", success);
            jsonOut.Add("error", "");
            jsonOut.Add("list", list);
            jsonOut.Add("listexport", listexport);
            jsonOut.Add("siteid", SystemPara.Siteid);
            jsonOut.Add("total", totalstr);
            jsonstr = jsonOut.ToString();
            return jsonstr;
        }

        /// <summary>
        /// Expects cid and sid. Returns userdoc, built from the first tb_clients row for cid, and
        /// msg, the messages of chat sid.
        /// </summary>
        public static string GetInFoByCid(string paras)
        {
            JObject jsonOut = new JObject();
            string srror = "";
            bool success = false;
            JObject userDoc = new JObject();
            JArray msg = new JArray();
            string jsonstr = "";
            try
            {
                // The inner catch records and logs failures. The outer try exists only so the lock
                // is released in its finally.
                try
                {
                    JObject paraObj = (JObject)JObject.Parse(paras);
                    string cid = paraObj["cid"].ToString();
                    string sid = paraObj["sid"].ToString();

                    LockHistoryClass.LockFlagEnter();
                    //读取访客档案资料
                    string clientsdb = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                    SQLiteConnection clientssqlconn = new SQLiteConnection("data source=" + clientsdb);
                    try
                    {
                        clientssqlconn.Open();
                        SQLiteCommand clientssqlcmd = new SQLiteCommand(clientssqlconn);
                        clientssqlcmd.CommandText = string.Format("select * from tb_clients where cid=@cid");
                        SQLiteParameter mysqlparameter0 = new SQLiteParameter("@cid", cid);
                        clientssqlcmd.Parameters.Add(mysqlparameter0);
                        SQLiteDataReader dr = (SQLiteDataReader)clientssqlcmd.ExecuteReader();
                        // Only the first matching row is used because the loop breaks after it.
                        while (dr.Read())
                        {
                            int callbacktimes = 0;//回访次数(6天之内)
                            userDoc.Add("remark", (dr["remark"].ToString()));
                            userDoc.Add("mobile", (dr["mobile"].ToString()));
                            userDoc.Add("wechatcode", (dr["wechatcode"].ToString()));
                            userDoc.Add("avatarurl", (dr["avatarurl"].ToString()));
                            userDoc.Add("nickname", (dr["nickname"].ToString()));
                            // Each stored code is passed through NationalProvinceCity.PlaceName
                            // and the names are joined with spaces. Trim applies only to the city
                            // name, so an empty city still leaves a trailing space.
                            userDoc.Add("region", (NationalProvinceCity.PlaceName(dr["country"].ToString()) + " " + NationalProvinceCity.PlaceName(dr["province"].ToString()) + " " + NationalProvinceCity.PlaceName(dr["city"].ToString()).Trim()));
                            userDoc.Add("sex", (dr["gender"] == null ? "" : dr["gender"].ToString()));
                            userDoc.Add("source", (dr["source"].ToString()));
                            string mark1 = dr["mark1"].ToString();
                            // mark1 holds a JSON array. The length test skips empty text and "[]"
                            // before parsing.
                            if (mark1.Length > 2)
                            {
                                DateTime now = DateTime.Now;
                                JArray arr = (JArray)JArray.Parse(mark1);
                                for (int j = 0; j < arr.Count; j++)
                                {
                                    JObject obj = (JObject)JObject.Parse(arr[j].ToString());
                                    // An entry without a parsable formidcreatetime throws. The
                                    // empty catch below swallows it, and userdoc keeps the fields
                                    // added so far, without callbacktimes or mark2.
                                    DateTime createDate = DateTime.Parse(obj["formidcreatetime"].ToString());
                                    TimeSpan timeSpan = now - createDate;
                                    // Hours are truncated, so an entry 166.9 hours old still
                                    // counts and one 167 hours old does not.
                                    int hours = (int)timeSpan.TotalHours;
                                    if (hours <= 166)
                                    {
                                        callbacktimes++;
                                    }
                                }
                            }
                            userDoc.Add("callbacktimes", callbacktimes);
                            userDoc.Add("mark2", (dr["mark2"].ToString()));
                            break;
                        }
                        dr.Close();
                        // With no matching row, or a failure before remark was added, these keys
                        // are filled with empty strings; callbacktimes is not added here.
                        if (userDoc["remark"] == null)
                        {
                            userDoc.Add("remark", (""));
                            userDoc.Add("mobile", (""));
                            userDoc.Add("wechatcode", (""));
                            userDoc.Add("avatarurl", (""));
                            userDoc.Add("nickname", (""));
                            userDoc.Add("region", (""));
                            userDoc.Add("sex", (""));
                            userDoc.Add("source", (""));
                            userDoc.Add("remark2", (""));
                        }
                    }
                    catch (Exception)
                    {

                    }
                    finally
                    {
                        clientssqlconn.Close();
                    }

                    //读取当前访客和游客对话记录
                    string dbf = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.chatAndMsgDbFileName);
                    SQLiteConnection sqlconn = new SQLiteConnection("data source=" + dbf);
                    try
                    {
                        sqlconn.Open();
                        SQLiteCommand myCmd = new SQLiteCommand(sqlconn);
                        // Messages come newest first, ordered by tick.
                        myCmd.CommandText = ("SELECT createtime,content,source,msgtype,tick FROM tb_msg WHERE sid=@sid ORDER BY tick desc ");
                        SQLiteParameter mysqlparameter0 = new SQLiteParameter("@sid", sid);
                        myCmd.Parameters.Add(mysqlparameter0);
                        SQLiteDataReader dr = (SQLiteDataReader)myCmd.ExecuteReader();
                        while (dr.Read())
                        {
                            JObject job = new JObject();
                            job.Add("createtime", (dr["createtime"].ToString()));
                            // Only content with msgtype "0" is passed through
                            // EmojiHelper.GetEmojiString; other types are returned as stored.
                            job.Add("content", (dr["msgtype"].ToString().Equals("0") ? EmojiHelper.GetEmojiString(dr["content"].ToString()) : dr["content"].ToString()));
                            job.Add("source", (dr["source"].ToString()));
                            job.Add("msgtype", (dr["msgtype"].ToString()));
                            job.Add("tick", (dr["tick"].ToString()));
                            msg.Add(job);
                        }
                        dr.Close();
                    }
                    catch (Exception ex)
                    {
                        // The message read error is returned in error, but success is still set to
                        // true below.
                        srror = ex.Message;
                    }
                    finally
                    {
                        sqlconn.Close();
                    }
                    success = true;
                }
                catch (Exception ex)
                {
                    srror = ex.Message;
                    success = false;
                    MyDebug.debug("根据cid获取档案信息异常",ex);
                }
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
            jsonOut.Add("success", success);
            jsonOut.Add("error", srror);
            jsonOut.Add("userdoc", userDoc);
            jsonOut.Add("msg", msg);
            jsonstr = jsonOut.ToString();
            return jsonstr;
        }
        /// <summary>
        /// Expects cid, mobile, Wechat and Remark. Updates the remote visitor profile first and the
        /// local tb_clients row only if that succeeds, so a remote failure leaves the local row
        /// unchanged.
        /// </summary>
        public static string SetInFoByCid(string para)
        {
            JObject jsonOut = new JObject();
            bool success = true;
            string srror = "";
            try
            {
                LockHistoryClass.LockFlagEnter();
                JObject paraObj = (JObject)JObject.Parse(para);
                string cid = paraObj["cid"].ToString();
                string mobile = paraObj["mobile"].ToString();
                string Wechat = paraObj["Wechat"].ToString();
                string Remark = paraObj["Remark"].ToString();
                // On a false result the local database is not opened, and the error text reports
                // that the server profile update failed.
                bool upres = UpDoc(cid,mobile,Wechat,Remark);
                if (upres)
                {
                    string clientsdb = PublicClass.GetTordeLioDataPath(SystemPara.Siteid+ "\\TinyProgram", PublicClass.clientsDbFileName);
               
                    SQLiteConnection clientssqlconn = new SQLiteConnection("data source="+clientsdb);
                    try
                    {
                        clientssqlconn.Open();
                        SQLiteCommand clientssqlcmd = new SQLiteCommand(clientssqlconn);
                        clientssqlcmd.CommandText = string.Format("select * from tb_clients where cid=@cid");
                        SQLiteParameter mysqlparameter0 = new SQLiteParameter("@cid", cid);
                        clientssqlcmd.Parameters.Add(mysqlparameter0);
                        SQLiteDataReader dr = (SQLiteDataReader)clientssqlcmd.ExecuteReader();
                        bool res = false;
                        // Only checks that a row exists. The thrown exception reaches the outer
                        // catch, which returns success false with its message.
                        while (dr.Read())
                        {
                            res = true;
                        }
                        if (!res)
                        {
                            throw new Exception("当前对话未生成档案!");
                        }
                        // The number of updated rows is not checked. The connection is closed in
                        // the inner finally and disposed in the outer one.
                        using (SQLiteCommand myCmd = new SQLiteCommand(clientssqlconn))
                        {
                            try
                            {
                                myCmd.CommandText = string.Format("update tb_clients set mobile=@mobile,wechatcode=@wechatcode,remark=@remark where cid=@cid");
                                SQLiteParameter mysqlparameter1 = new SQLiteParameter("@mobile", mobile);
                                SQLiteParameter mysqlparameter2 = new SQLiteParameter("@wechatcode", Wechat);
                                SQLiteParameter mysqlparameter3 = new SQLiteParameter("@remark", Remark);
                                SQLiteParameter mysqlparameter4 = new SQLiteParameter("@cid", cid);
                                myCmd.Parameters.Add(mysqlparameter1);
                                myCmd.Parameters.Add(mysqlparameter2);
                                myCmd.Parameters.Add(mysqlparameter3);
                                myCmd.Parameters.Add(mysqlparameter4);
                                int ret = myCmd.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                success = false;
                                srror = ex.Message;
                            }
                            finally
                            {
                                clientssqlconn.Close();
                            }
                        }
                    }
                    finally
                    {
                        clientssqlconn.Dispose();
                    }
                }
                else
                { 
                    success = false;
                    srror = "修改服务器档案失败!";
                }
            }
            catch (Exception ex)
            {
                success = false;
                srror = ex.Message;
                MyDebug.debug("设置档案信息异常",ex);
            }
            finally
            {
                LockHistoryClass.LockFlagExit();
            }
            jsonOut.Add("success", success);
            jsonOut.Add("error", srror);
            string jsonstr = jsonOut.ToString();
            return jsonstr;
        }
        /// <summary>
        /// 更新服务器访客档案
        /// </summary>
        /// <param name="cid"></param>
        /// <param name="mobile"></param>
        /// <param name="Wechat"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        private static bool UpDoc(object cid,object mobile, object Wechat, object Remark)
        {
            bool success = true;
            try
            {
                string JsonURL = "https://service.example/api/Client.ashx?action=updoc";
                JObject targe = new JObject();
                targe.Add("cid", (string)cid);
                targe.Add("mobile", (string)mobile);
                targe.Add("remark", (string)Remark);
                targe.Add("wechatcode", (string)Wechat);
                targe.Add("siteid",SystemPara.Siteid);
                string res = HttpUtil.SendHttpPost(JsonURL, targe.ToString());
                JObject jsonres = (JObject)JObject.Parse(res);
                if (!bool.Parse(jsonres["success"].ToString()))
                {
                    success = false;
                }
            }
            catch (Exception ex)
            {
                success = false;
                MyDebug.debug("修改服务器访客档案异常", ex);
            }
            return success;
        }
        /// <summary>
        /// Forwards the whole input unchanged to the remote push service and takes success and
        /// error from its reply. It then stores the reply's callBackTimes in the local mark1
        /// column, whatever the remote success was, and returns in returnnum how many of those
        /// entries were created within 166 hours.
        /// </summary>
        public static string AddReturnVisit(string para)
        {
            JObject jsonOut = new JObject();
            bool success = false;
            int returnnum = 0;
            string error = "";
            try
            {
                JObject _JObject = (JObject)JObject.Parse(para);
                string cid = _JObject["cid"].ToString();
                string JsonURL = "https://service.example/api/AppletService.ashx?action=pushservice";
                string res = HttpUtil.SendHttpPost(JsonURL, _JObject.ToString());
                JObject jsonres = (JObject)JObject.Parse(res);
                success = bool.Parse(jsonres["success"].ToString());
                // A reply without success or error throws here, and the outer catch returns
                // success false, returnnum 0 and the exception message.
                error = jsonres["error"].ToString();
                try
                {
                    // Opens the profile file by the literal name "tb_clients.config" through
                    // SQLiteDataHelper, not through PublicClass.clientsDbFileName.
                    string dbf = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tb_clients.config");
                    SQLiteDataHelper sql = SQLiteDataHelper.GetSqlServer("data source=" + dbf);
                    // A reply without callBackTimes throws here. The inner catch only logs it, so
                    // the remote result is still returned with returnnum 0.
                    string mark1 = jsonres["callBackTimes"].ToString();
                    // Trailing commas are trimmed, so "[...],," is stored as "[...]". Quotes are
                    // doubled because the values go straight into the SQL text. An Update result
                    // of 0 is treated as no row updated.
                    bool resmark1 = !(sql.Update("tb_clients", "mark1='" + mark1.TrimEnd(','.ToString().ToCharArray()).Replace("'", "''") + "'", "cid='" + cid.Replace("'", "''") + "'") == 0);
                    if (!resmark1)
                    {
                        MyDebug.debug("回访部分(更新本地数据库)失败！");
                    }
                    else
                    {
                        // The count uses the untrimmed mark1 text; the length test skips empty
                        // text and "[]".
                        bool hasCheck = mark1.Length > 2;
                        if (hasCheck)
                        {
                            DateTime now = DateTime.Now;
                            int i = 0;
                            JArray arr = (JArray)JArray.Parse(mark1);
                            bool hasMore = i < arr.Count;
                            // Counts entries by age. Entries created 10, 100 and 200 hours ago
                            // give a returnnum of 2, since hours are truncated and compared with
                            // 166 inclusive.
                            while (hasMore)
                            {
                                JObject obj = (JObject)JObject.Parse(arr[i].ToString());
                                DateTime createDate = DateTime.Parse(obj["formidcreatetime"].ToString());
                                TimeSpan timeSpan = now - createDate;
                                int hours = (int)timeSpan.TotalHours;
                                if (hours <= 166)
                                {
                                    returnnum++;
                                }
                                i++;
                                hasMore = i < arr.Count;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MyDebug.debug("回访部分(更新本地数据库)异常：", ex);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                MyDebug.debug("回访异常",ex);
            }
            jsonOut.Add("error", error);
            jsonOut.Add("returnnum", returnnum);
            jsonOut.Add("success", success);
            string jsonstr = jsonOut.ToString();
            return jsonstr;
        }
        /// <summary>
        /// 发送订阅消息
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SendSubscribe(string para)
        {
            JObject jsonOut = new JObject();
            bool success = false;
            string error = "";
            try
            {
                JObject _JObject = (JObject)JObject.Parse(para);
                string cid = _JObject["cid"].ToString();
                string JsonURL = "https://service.example/api/AppletService.ashx?action=sendsubscribe";
                string res = HttpUtil.SendHttpPost(JsonURL, _JObject.ToString());
                JObject jsonres = (JObject)JObject.Parse(res);
                success = bool.Parse(jsonres["success"].ToString());
                error = jsonres["error"].ToString();
                try
                {
                    // mark2 is cleared only after the remote send reports success.
                    if (success)
                    {
                        string dbf = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", "tb_clients.config");
                        SQLiteDataHelper sql = SQLiteDataHelper.GetSqlServer("data source=" + dbf);
                        bool resmark2 = !(sql.Update("tb_clients", "mark2=''", "cid='" + cid.Replace("'", "''") + "'") == 0);

                        if (!resmark2)
                        {
                            MyDebug.debug("发送订阅消息(更新本地数据库)失败！");
                        }
                    }
                }
                catch (Exception ex)
                {
                    MyDebug.debug("发送订阅消息(更新本地数据库)异常：", ex);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                MyDebug.debug("发送订阅消息异常", ex);
            }
            jsonOut.Add("error", error);
            jsonOut.Add("success", success);
            string jsonstr = jsonOut.ToString();
            return jsonstr;
        }
        /// <summary>
        /// 对话记录导出Excel
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        public static string GetTalkexcelall(string paras)
        {
            JObject jsonOut = new JObject();
            string srror = "";
            bool success = false;
            try
            {
                ///导出Excel列
                string NPOI_Excel_Title = "临时身份,永久身份,消息类型,消息内容,轨迹,对话开始时间,对话结束时间,客服消息总数,访客消息总数,初始接待客服,参与接待客服";
                // For this one site id the header gains a twelfth column, and the loop below fills
                // it with each row's ip.
                if (SystemPara.Siteid.Equals("SITE00000000"))
                {
                    NPOI_Excel_Title = "临时身份,永久身份,消息类型,消息内容,轨迹,对话开始时间,对话结束时间,客服消息总数,访客消息总数,初始接待客服,参与接待客服,IP";
                }
                JObject paraObj = (JObject)JObject.Parse(paras);
                string jalist = paraObj["jalist"].ToString();
                string filepath = paraObj["filepath"].ToString();
                JArray myJa = (JArray)JArray.Parse(jalist);
                NPOIHelper np = new NPOIHelper();
                np.SaveFile = filepath;
                // The header goes into row 0, one title per column, in the order of the
                // comma-separated list.
                string[] NPOI_Excel_Titles = NPOI_Excel_Title.Split(',');
                for (int j = 0; j < NPOI_Excel_Titles.Count(); j++)
                {
                    np.WriteToCell("sheet1", 0, j, NPOI_Excel_Titles[j]);
                }
                // si is never changed, so every row goes on sheet1, at row i+1 below the header.
                int si = 1;
                for (int i = 0; i < myJa.Count; i++)
                {
                    string constr = "";
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 0, myJa[i]["sid"].ToString());//临时身份
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 1, myJa[i]["cid"].ToString());//永久身份
                    // Maps source "0", "1", "2" and "3" to a sender label; any other value leaves
                    // the label empty.
                    if (myJa[i]["source"].ToString().Equals("0"))
                    {
                        constr = "客户:";
                    } else if (myJa[i]["source"].ToString().Equals("2"))
                    {
                        constr = "系统消息:";
                    } else if (myJa[i]["source"].ToString().Equals("1"))
                    {
                        constr = "客服:";
                    } else if (myJa[i]["source"].ToString().Equals("3"))
                    {
                        constr = "开场白消息:";
                    }
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 2, constr);//消息类型
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 3, myJa[i]["content"].ToString());//消息内容
                    string trname = "";
                    // Skips trails that are empty, "[]" or "[\"\"]", or no longer than two
                    // characters; longer text must parse as a JSON array.
                    if (myJa[i]["trails"].ToString() != "" && myJa[i]["trails"].ToString() != "[]" && myJa[i]["trails"].ToString() != "[\"\"]" && myJa[i]["trails"].ToString().Length > 2)
                    {
                        try
                        {
                            JArray japages = (JArray)JArray.Parse(myJa[i]["trails"].ToString());
                            int j = 0;
                            bool loop = j < japages.Count;
                            // Joins the pages in order. ["A","B","C"] becomes "轨迹：由A==>B==>C". On
                            // a parse error the cell is left empty and the error is logged.
                            while (loop)
                            {
                                if(j == 0)
                                {
                                    trname += ("轨迹：由" + japages[j].ToString());
                                }
                                else
                                {
                                    trname += ("==>" + japages[j].ToString());
                                }
                                j++;
                                loop = j < japages.Count;
                            }
                        } catch (Exception ex)
                        {
                            MyDebug.debug("解析轨迹信息异常：",ex);
                        }
                    }
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 4, trname);//轨迹
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 5, myJa[i]["createtime"].ToString());//对话开始时间
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 6, myJa[i]["endtime"].ToString());//对话结束时间
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 7, myJa[i]["vismsgcount"].ToString());//客服消息总数
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 8, myJa[i]["cusmsgcount"].ToString());//访客消息总数
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 9, myJa[i]["lastcusname"].ToString());//初始接待客服
                    np.WriteToCell("sheet" + si.ToString(), i + 1, 10, myJa[i]["nowcusname"].ToString());//参与接待客服
                    if (SystemPara.Siteid.Equals("SITE00000000"))
                    {
                        np.WriteToCell("sheet" + si.ToString(), i + 1, 11, myJa[i]["ip"].ToString());
                    }
                }
                // The file is written only after all rows are filled, so an exception in any row
                // means nothing is saved.
                np.SaveAsFile();
                success = true;
            }
            catch (Exception ex)
            {
                // An exception whose message is exactly "no file!" is reported as error "cancel".
                // Any other exception is logged, and error stays empty with success false.
                if (ex.Message.Equals("no file!"))
                {
                    srror = "cancel";
                    success = false;
                }
                else
                {
                    MyDebug.debug("历史记录获取表格数据异常",ex);
                }
            }
            jsonOut.Add("success", success);
            jsonOut.Add("error", srror);
            string jsonstr = jsonOut.ToString();
            return jsonstr;
        }

        /// <summary>
        /// Expects cid and returns the archive text from HttpGetVisitorArchives as the visitor
        /// field. success is always true, even when that text is empty.
        /// </summary>
        public static string GetVisitorArchives(string paras)
        {
            JObject jsonOut = new JObject();
            bool success = true;
            string cu = string.Empty;
            string jsonstr = "";
            try
            {
                JObject parameters = (JObject)JObject.Parse(paras);
                string hisID = parameters["cid"].ToString();
                // An empty result triggers one more attempt; a second empty result is returned as
                // is.
                cu = HttpGetVisitorArchives(hisID);
                if (string.IsNullOrEmpty(cu))
                {
                    cu = HttpGetVisitorArchives(hisID);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_GetReportList" + ex.ToString());
            }
            jsonOut.Add("visitor", cu);
            jsonOut.Add("type_name", "");
            jsonOut.Add("color_rgb", "");
            // SystemPara.OPERATORS is reparsed as a JSON array and returned as text, or "" when it
            // is null. This runs outside the try, so unparsable content throws to the caller.
            jsonOut.Add("operators", SystemPara.OPERATORS == null ? "" : JArray.Parse(SystemPara.OPERATORS.ToString()).ToString());
            jsonOut.Add("success", success);
            jsonstr = jsonOut.ToString();
            return jsonstr;
        }
        /// <summary>
        /// 访客归属
        /// </summary>
        /// <param name="visitor_id">对话中的cid</param>
        /// <returns></returns>
        public static string HttpGetVisitorArchives(string visitor_id)
        {
            string jsonstr = string.Empty, error = string.Empty;
            try
            {
                JObject jsON = new JObject();
                jsON.Add("act", "get");
                JObject info = new JObject();
                info.Add("userid", SystemPara.UserName);
                info.Add("sn", SystemPara.SN);
                info.Add("siteid", SystemPara.Siteid);
                info.Add("id", visitor_id);
                info.Add("apptype", "5");
                jsON.Add("info", LrPoint.EnBrariRelsString(info.ToString(Newtonsoft.Json.Formatting.None), "get"));
                string jsonResult = HttpUtil.SendHttpPost(SystemPara.SwtArchivesServerurl + "api/swtapi.ashx", jsON.ToString(Newtonsoft.Json.Formatting.None));
                if (!string.IsNullOrEmpty(jsonResult))
                {
                    JObject joResult = (JObject)JObject.Parse(jsonResult);
                    if (joResult != null && joResult.ContainsKey("resultcode"))
                    {
                        // Any resultcode other than "0" is logged and the result stays empty.
                        if (joResult["resultcode"].ToString() == "0")
                        {
                            jsonstr = LrPoint.DeBrariRelsString(joResult["info"].ToString(), SystemPara.Siteid);
                        }
                        else
                        {
                            error = "resultcode";
                        }
                    }
                    else
                    {
                        error = "joResult is null";
                    }
                }
                else
                {
                    error = "http result is null";
                }
                // Failures are logged but not returned; callers see only the empty string.
                if (!string.IsNullOrEmpty(error))
                {
                    MyDebug.debug("HttpGetVisitorArchives:" + error);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("HttpGetVisitorArchives:", ex);
            }
            return jsonstr;
        }

        /// <summary>
        /// Deserializes the input JSON into UpdateVisitorArchivesRequest with Json.NET, which by
        /// default ignores keys that have no matching member. Returns success from
        /// HttpUpdateVisitorArchives, trying once more if the first call returns false. Exceptions
        /// are logged and give success false.
        /// </summary>
        public static string UpdateVisitorArchives(string paras)
        {
            JObject jsonOut = new JObject();
            bool success = false;
            try
            {
                JObject parameters = (JObject)JObject.Parse(paras);
                UpdateVisitorArchivesRequest getModel = JsonConvert.DeserializeObject<UpdateVisitorArchivesRequest>(parameters.ToString());
                success = HttpUpdateVisitorArchives(getModel);
                if (!success)
                {
                    success = HttpUpdateVisitorArchives(getModel);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_SetInFoByCid" + ex.ToString());
            }
            jsonOut.Add("success", success);
            string jsonstr = jsonOut.ToString();
            return jsonstr;
        }

        /// <summary>
        /// Sends the archive fields as an "act":"update" request to the same endpoint as the get
        /// call. Returns true only when the reply has resultcode "0"; an empty, non-JSON or
        /// non-zero reply, or an exception, gives false.
        /// </summary>
        public static bool HttpUpdateVisitorArchives(UpdateVisitorArchivesRequest getModel)
        {
            bool res = false;
            string error = string.Empty;
            try
            {
                JObject info = new JObject();
                info.Add("act", "update");
                JObject archives = new JObject();
                archives.Add("apptype", "5");
                archives.Add("userid", SystemPara.UserName);
                archives.Add("sn", SystemPara.SN);
                archives.Add("siteid", SystemPara.Siteid);
                archives.Add("id", getModel.visitorid);
                archives.Add("name", getModel.name);
                archives.Add("mobile", getModel.mobile);
                archives.Add("wxcode", getModel.wxcode);
                // The keys sent do not always match the model's property names: tag is sent as
                // "tags" and address as "adress". Renaming a key changes what the server receives.
                archives.Add("guishuoperator", getModel.guishuoperator);
                archives.Add("remark", getModel.remark);
                archives.Add("qq", getModel.qq);
                archives.Add("email", getModel.email);
                archives.Add("tags", getModel.tag);
                archives.Add("age", getModel.age);
                archives.Add("adress", getModel.address);
                archives.Add("sex", getModel.sex);
                archives.Add("visitortype", getModel.visitortype);
                archives.Add("updateoperator", SystemPara.UserName);
                // The archive object is serialized compactly and passed through
                // LrPoint.EnBrariRelsString with "update", matching the "get" argument used for
                // reads.
                info.Add("info", LrPoint.EnBrariRelsString(archives.ToString(Newtonsoft.Json.Formatting.None), "update"));

                string message = HttpUtil.SendHttpPost(SystemPara.SwtArchivesServerurl + "api/swtapi.ashx", info.ToString(Newtonsoft.Json.Formatting.None));
                if (!string.IsNullOrEmpty(message))
                {
                    JObject joResult = (JObject)JObject.Parse(message);
                    if (joResult != null && joResult.ContainsKey("resultcode"))
                    {
                        if (joResult["resultcode"].ToString() == "0")
                        {
                            res = true;
                        }
                        else
                        {
                            error = "resultcode";
                        }
                    }
                    else
                    {
                        error = "joResult is null";
                    }
                }
                else
                {
                    error = "http result is null";
                }
                if (!string.IsNullOrEmpty(error))
                {
                    MyDebug.debug("HttpGetVisitorArchives:" + error);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
                MyDebug.debug("HttpUpdateVisitorArchives:", ex);
            }
            return res;
        }
    }
}
