/*
 * Exports chat messages from the local chat database into a spreadsheet through the helper. The
 * JSON in para supplies a begin and end time plus optional filters, which become one parameterized
 * query over T_SocketMessageState. For each message row returned, the visitor is looked up in the
 * account database, and every message of that visitor in the time range is written as one
 * spreadsheet row. When a visitor-side filter is present, each row is first checked against
 * T_Visitor. Data fills sheets named Sheet1, Sheet2 and so on, 10000 rows each, and the method
 * returns "OK", "Error" or "Lack".
 */
using System;
using System.Linq;
using Net.HtmlUI;
using System.Web;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using IxreDor.Common;
using NPOIHelper = ObviNor.Common.NPOIHelper;
using IxreDor.BusinessLogic;
using Newtonsoft.Json;

namespace IxreDor.BusinessLogic
{
    public partial class GetChatBLL : JSObject
    {
        /// <summary>
        /// 将聊天记录保存为EXCEL
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SetExcelGaoMessageServer(string para, string filepath2)
        {
            // Parsing happens before the try block, so malformed JSON in para propagates to the
            // caller as an exception instead of producing the "Error" result.
            JObject a = JObject.Parse(para);
            // Becomes "OK" only after a reader loop finishes and SaveAsFile has been called. A
            // search whose outer query returns no message rows, or whose visitor filters match
            // nothing, therefore returns "Error" even though no exception occurred.
            string result = "Error";
            // Sender label of the current message row, set from sendtype inside the message loops
            // and written to column 1.
            string shangping = "";
            // SaveFile is assigned once, before any cell is written, and is not changed later in
            // this method. Every SaveAsFile call below runs on this one helper instance.
            NPOIHelper npo = new NPOIHelper();
            npo.SaveFile = filepath2;
            // This first header row goes to a sheet named "Sheet". Data rows go to "Sheet" plus
            // the sheet number, starting at 1, and those sheets get their own copy of the header
            // inside the message loops.
            npo.WriteToCell("Sheet", 0, 0, "按网站编号");
            npo.WriteToCell("Sheet", 0, 1, "网站账号");
            npo.WriteToCell("Sheet", 0, 2, "对方账号");
            npo.WriteToCell("Sheet", 0, 3, "对方真实账号");
            npo.WriteToCell("Sheet", 0, 4, "对方昵称");
            npo.WriteToCell("Sheet", 0, 5, "对方说");
            npo.WriteToCell("Sheet", 0, 6, "日期");
            npo.WriteToCell("Sheet", 0, 7, "时间");
            npo.WriteToCell("Sheet", 0, 8, "受访时间");
            npo.WriteToCell("Sheet", 0, 9, "IP");
            npo.WriteToCell("Sheet", 0, 10, "IP归属地");
            npo.WriteToCell("Sheet", 0, 11, "终端");
            npo.WriteToCell("Sheet", 0, 12, "分组");
            npo.WriteToCell("Sheet", 0, 13, "备注");
            npo.WriteToCell("Sheet", 0, 14, "一致留下：诺聊客服系统");

            // A missing key gives a null token, and Convert.ToString of a null object returns an
            // empty string. Each optional filter below treats an empty value as "no condition".
            // Only begintime and endtime must be present, because they are converted to dates
            // later.
            string c = Convert.ToString(a["begintime"]);
            string d = Convert.ToString(a["endtime"]);
            string toUsUserInfoId = Convert.ToString(a["toususerinfoid"]);
            string fromVisitorName = Convert.ToString(a["fromvisitorname"]);
            // This value is read under the Chinese key for "date" and is matched exactly against
            // the message table's date column of the same name.
            string msgDate = Convert.ToString(a["日期"]);
            string msgTimeValue = Convert.ToString(a["msgtime"]);
            // The p-prefixed values are raw filter inputs. p3 is later replaced in place by a SQL
            // fragment, and the others are bound as parameters only when they are non-empty.
            string p3 = Convert.ToString(a["phonetype"]);
            string p4 = Convert.ToString(a["uatype"]);
            string p5 = Convert.ToString(a["fromvisitorid"]);
            string p1 = Convert.ToString(a["visitorip"]);
            string visitorAreaInfo = Convert.ToString(a["visitorareainfo"]);
            string p6 = Convert.ToString(a["visitorgroupid"]);
            string p7 = Convert.ToString(a["websiteid"]);
            string p8 = Convert.ToString(a["visitorid"]);
            string p9 = Convert.ToString(a["userinfoid"]);
            string p10 = Convert.ToString(a["keyword"]);
            // Nickname through clienttype are visitor-side filters. They are applied to T_Visitor
            // in the account database, not to the message table, and any non-empty one switches
            // the row loop into its filtering branch.
            string nickNameValue = Convert.ToString(a["Nickname"]);
            string realNameValue = Convert.ToString(a["realname"]);
            string spreadValue = Convert.ToString(a["spread"]);
            string groupValue = Convert.ToString(a["groupname"]);
            string remarksValue = Convert.ToString(a["备注"]);
            string inNumberValue = Convert.ToString(a["innumber"]);
            string clientTypeValue = Convert.ToString(a["clienttype"]);
            // msgTypeValue is also replaced in place by a SQL fragment further down, so after that
            // point it no longer holds the caller's value.
            string msgTypeValue = Convert.ToString(a["msgtype"]);
            // The three like flags select exact match for "0" and substring match for "1". Any
            // other value leaves that filter out, even when its value is supplied.
            string ipLike = Convert.ToString(a["iplike"]);
            string areaLike = Convert.ToString(a["arealike"]);
            string visitTimeLike = Convert.ToString(a["visittimelike"]);
            // visittime is read here as a filter input and later overwritten with each visitor's
            // visit time for column 9. The filter value is copied into sSpreadValue before that
            // happens, so the overwrite does not change the bound filter.
            string visittime = Convert.ToString(a["visittime"]);

            // Display values for the visitor currently being exported. They are declared once for
            // the whole export and change only when a T_Visitor row is read, so without such a row
            // the previous values carry over.
            string visitorIp = "";
            string nickName = "";
            string realName = "";
            string clientTypeString = "";
            string clientInfo = "";
            string groupName = "";
            string remarks = "";
            string inNumber = "";

            // eyu is the data sheet number appended to "Sheet". excrow is the row index inside
            // that sheet, where row 0 is the header and data starts at 1.
            int eyu = 1;//表序号
            int excrow = 0;

            // Values copied from the outer message row and written unchanged on every spreadsheet
            // row produced for that visitor.
            string visitorid1 = "";
            string msgDay = "";
            string msgTime = "";

            //终端类型
            if (p3 == "0")
            {
                // phonetype is honoured only for "0" or "2", each mapped to a fixed literal
                // fragment, so no caller text enters the SQL here. Any other value, including
                // empty, removes the condition.
                p3 = " and phonetype='0'";
            }
            else if (p3 == "2")
            {
                p3 = " and phonetype='2'";
            }
            else
            {
                p3 = "";
            }
            // Each of the IP, area and visit-time filters produces a where-fragment and the value
            // bound to its placeholder. Both stay empty unless the input is non-empty and its like
            // flag is "0" or "1".
            string sIpWhere = "";
            string sIpValue = "";
            string sAreaWhere = "";
            string sAreaValue = "";
            string sSpreadWhere = "";
            string sSpreadValue = "";
            if (p1 != "")
            {
                // For example, iplike "1" with visitorip "abc" binds "%abc%" so any IP containing
                // abc matches, while iplike "0" binds "abc" for exact equality.
                if (ipLike == "0")
                {
                    sIpWhere = " and (visitorip = @ipwhere)";
                    sIpValue = p1;
                }
                else if (ipLike == "1")
                {
                    sIpWhere = " and (visitorip like @ipwhere)";
                    sIpValue = "%" + p1 + "%";
                }
            }
            // The area filter follows the same rule as the IP filter. For example, arealike "1"
            // with "north" binds "%north%" to @areawhere.
            if (visitorAreaInfo != "")
            {
                if (areaLike == "0")
                {
                    sAreaWhere = " and (visitorareainfo = @areawhere)";
                    sAreaValue = visitorAreaInfo;
                }
                else if (areaLike == "1")
                {
                    sAreaWhere = " and (visitorareainfo like @areawhere)";
                    sAreaValue = "%" + visitorAreaInfo + "%";
                }
            }
            // The visit-time fragment is not added to the message query. It is appended to the
            // T_Visitor query, and its presence alone forces the visitor-filter branch in the row
            // loop.
            if (visittime != "")
            {
                if (visitTimeLike == "0")
                {
                    sSpreadWhere = " and (visittime = @visittimewhere)";
                    sSpreadValue = visittime;
                }
                else if (visitTimeLike == "1")
                {
                    sSpreadWhere = " and (visittime like @visittimewhere)";
                    sSpreadValue = "%" + visittime + "%";
                }
            }
            //消息类型
            if (msgTypeValue == "0")
            {
                // The message-type filter follows the phonetype rule: only "0" and "2" become
                // literal fragments, and anything else drops the condition.
                msgTypeValue = " and MsgType='0'";
            }
            else if (msgTypeValue == "2")
            {
                msgTypeValue = " and MsgType='2'";
            }
            else
            {
                msgTypeValue = "";
            }

            // The chat database path is built from PublicClass.currentSiteId. The account database
            // opened later uses PublicData.Instance.InitData.WebSiteID instead.
            string sDbPath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "\\", PublicClass.chatAndMsgDbFileName);
            // Date conversion, every query and the parsing of message JSON all run inside this
            // try. Any such failure ends the export through the catch below with "Lack" or
            // "Error".
            try
            {
                using (SQLiteConnection con2 = new SQLiteConnection("data source=" + sDbPath))
                {
                    con2.Open();
                    // The statements in this transaction only read from the chat database; nothing
                    // in this method writes to it.
                    using (SQLiteTransaction mytransction2 = con2.BeginTransaction())
                    {
                        using (SQLiteCommand sqCommand2 = new SQLiteCommand(con2))
                        {
                            // The time range and sendstate='1' always apply. The literal fragments
                            // for message type, phonetype, IP and area are joined before
                            // formatting. Each of the eleven placeholders {0} to {10} adds a
                            // condition only when its value is non-empty. Rows come back with the
                            // highest ID first, and each condition added here needs the matching
                            // parameter added below.
                            sqCommand2.CommandText = string.Format("select * from T_SocketMessageState where (msgtime>=@begintime and msgtime<=@endtime) and sendstate='1'" + msgTypeValue + p3 + sIpWhere + sAreaWhere + "{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10} order by ID desc",
                                string.IsNullOrEmpty(toUsUserInfoId) ? "" : " and ToUsUserInfoId=@toususerinfoid",
                                string.IsNullOrEmpty(fromVisitorName) ? "" : " and FromVisitorName=@fromvisitorname",
                                string.IsNullOrEmpty(msgDate) ? "" : " and 日期=@msgdate",
                                string.IsNullOrEmpty(msgTimeValue) ? "" : " and msgtime=@msgtime",
                                string.IsNullOrEmpty(p4) ? "" : " and UaType=@uatype",
                                string.IsNullOrEmpty(p5) ? "" : " and FromVisitorId=@fromvisitorid",
                                string.IsNullOrEmpty(p6) ? "" : " and VisitorGroupId=@visitorgroupid",
                                string.IsNullOrEmpty(p7) ? "" : " and WebSiteId=@websiteid",
                                string.IsNullOrEmpty(p8) ? "" : " and VisitorId=@msgvisitorid",
                                string.IsNullOrEmpty(p9) ? "" : " and UserInfoId=@userinfoid",
                                string.IsNullOrEmpty(p10) ? "" : " and msgcontent like '%' || @keyword || '%'");
                            // Convert.ToDateTime throws a FormatException on an empty or
                            // unparseable string. A missing begintime or endtime therefore reaches
                            // the catch and returns "Error" before any query runs.
                            SQLiteParameter begintime = new SQLiteParameter("@begintime", Convert.ToDateTime(c));
                            SQLiteParameter endtime = new SQLiteParameter("@endtime", Convert.ToDateTime(d));
                            sqCommand2.Parameters.Add(begintime);
                            sqCommand2.Parameters.Add(endtime);
                            // Each parameter is added under the same IsNullOrEmpty test as its
                            // fragment in the format call, which keeps the placeholders in the SQL
                            // and the bound parameters in step. A change to one test needs the
                            // same change to the other.
                            if (!string.IsNullOrEmpty(toUsUserInfoId))
                            {
                                SQLiteParameter toususerinfoid = new SQLiteParameter("@toususerinfoid", toUsUserInfoId);
                                sqCommand2.Parameters.Add(toususerinfoid);
                            }
                            if (!string.IsNullOrEmpty(fromVisitorName))
                            {
                                SQLiteParameter fromvisitorname = new SQLiteParameter("@fromvisitorname", fromVisitorName);
                                sqCommand2.Parameters.Add(fromvisitorname);
                            }
                            if (!string.IsNullOrEmpty(msgDate))
                            {
                                SQLiteParameter msgdate = new SQLiteParameter("@msgdate", msgDate);
                                sqCommand2.Parameters.Add(msgdate);
                            }
                            if (!string.IsNullOrEmpty(msgTimeValue))
                            {
                                SQLiteParameter msgtime = new SQLiteParameter("@msgtime", msgTimeValue);
                                sqCommand2.Parameters.Add(msgtime);
                            }
                            if (!string.IsNullOrEmpty(p4))
                            {
                                SQLiteParameter uatype = new SQLiteParameter("@uatype", p4);
                                sqCommand2.Parameters.Add(uatype);
                            }
                            if (!string.IsNullOrEmpty(p5))
                            {
                                SQLiteParameter fromvisitorid = new SQLiteParameter("@fromvisitorid", p5);
                                sqCommand2.Parameters.Add(fromvisitorid);
                            }
                            if (!string.IsNullOrEmpty(p6))
                            {
                                SQLiteParameter visitorgroupid = new SQLiteParameter("@visitorgroupid", p6);
                                sqCommand2.Parameters.Add(visitorgroupid);
                            }
                            if (!string.IsNullOrEmpty(p7))
                            {
                                SQLiteParameter websiteid = new SQLiteParameter("@websiteid", p7);
                                sqCommand2.Parameters.Add(websiteid);
                            }
                            if (!string.IsNullOrEmpty(p8))
                            {
                                SQLiteParameter msgvisitorid = new SQLiteParameter("@msgvisitorid", p8);
                                sqCommand2.Parameters.Add(msgvisitorid);
                            }
                            if (!string.IsNullOrEmpty(p9))
                            {
                                SQLiteParameter userinfoid = new SQLiteParameter("@userinfoid", p9);
                                sqCommand2.Parameters.Add(userinfoid);
                            }
                            // The SQL joins the wildcards around the bound value with ||, so the
                            // caller's text is bound unchanged. For example, "hello" matches a
                            // message containing "say hello there".
                            if (!string.IsNullOrEmpty(p10))
                            {
                                SQLiteParameter keyword = new SQLiteParameter("@keyword", p10);
                                sqCommand2.Parameters.Add(keyword);
                            }
                            // The IP and area parameters depend on whether a fragment was built,
                            // not on the raw input. This matters because a value with an
                            // unrecognised like flag produces no fragment and must produce no
                            // parameter.
                            if (sIpWhere != "")
                            {
                                sqCommand2.Parameters.Add(new SQLiteParameter("@ipwhere", sIpValue));
                            }
                            if (sAreaWhere != "")
                            {
                                sqCommand2.Parameters.Add(new SQLiteParameter("@areawhere", sAreaValue));
                            }
                            // Each outer row is one message. Only its visitor id, date, time, IP
                            // and area are used, and they drive the export of that visitor's
                            // messages.
                            using (SQLiteDataReader drx = sqCommand2.ExecuteReader())
                            {
                                while (drx.Read())
                                {
                                    // The filtering branch runs when any of the seven visitor
                                    // fields is non-empty or a visit-time fragment exists.
                                    // Otherwise the else branch exports the row's visitor without
                                    // checking T_Visitor.
                                    if (!(string.IsNullOrEmpty(nickNameValue) && string.IsNullOrEmpty(realNameValue) && string.IsNullOrEmpty(spreadValue) && string.IsNullOrEmpty(groupValue) && string.IsNullOrEmpty(remarksValue) && string.IsNullOrEmpty(inNumberValue) && string.IsNullOrEmpty(clientTypeValue)) || !string.IsNullOrEmpty(sSpreadWhere))
                                    {
                                        //按访客条件筛选
                                        string accountDbPath = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + "\\", "TordeLioAccount.db");
                                        using (SQLiteConnection conn2 = new SQLiteConnection("data source=" + accountDbPath))
                                        {
                                            conn2.Open();
                                            using (SQLiteTransaction mytransc2 = conn2.BeginTransaction())
                                            {
                                                using (SQLiteCommand sqc2 = new SQLiteCommand(conn2))
                                                {
                                                    // "where 1=1" lets each optional fragment start with
                                                    // " and". The visit-time fragment is appended after
                                                    // formatting, and its parameter is bound separately
                                                    // below. When the row has no ToVisitorId, the id
                                                    // condition is left out, so any visitor meeting the
                                                    // other filters counts as a match.
                                                    sqc2.CommandText = string.Format("select * from T_Visitor where 1=1{0}{1}{2}{3}{4}{5}{6}{7}" + sSpreadWhere,
                                                        string.IsNullOrEmpty(drx["ToVisitorId"].ToString()) ? "" : " and visitorid=@visitorid",
                                                        string.IsNullOrEmpty(nickNameValue) ? "" : " and Nickname=@nickname",
                                                        string.IsNullOrEmpty(realNameValue) ? "" : " and realname=@realname",
                                                        string.IsNullOrEmpty(spreadValue) ? "" : " and spread=@spread",
                                                        string.IsNullOrEmpty(groupValue) ? "" : " and groupname=@groupname",
                                                        string.IsNullOrEmpty(remarksValue) ? "" : " and 备注=@remarks",
                                                        string.IsNullOrEmpty(inNumberValue) ? "" : " and innumber=@innumber",
                                                        string.IsNullOrEmpty(clientTypeValue) ? "" : " and clienttype=@clienttype");
                                                    // The visitor id comes from the current outer row,
                                                    // so this query checks whether that message's
                                                    // visitor passes the visitor-side filters.
                                                    if (!string.IsNullOrEmpty(drx["ToVisitorId"].ToString()))
                                                    {
                                                        SQLiteParameter visitorid = new SQLiteParameter("@visitorid", drx["ToVisitorId"].ToString());
                                                        sqc2.Parameters.Add(visitorid);
                                                    }
                                                    if (!string.IsNullOrEmpty(nickNameValue))
                                                    {
                                                        SQLiteParameter nickname = new SQLiteParameter("@nickname", nickNameValue);
                                                        sqc2.Parameters.Add(nickname);
                                                    }
                                                    if (!string.IsNullOrEmpty(realNameValue))
                                                    {
                                                        SQLiteParameter realname = new SQLiteParameter("@realname", realNameValue);
                                                        sqc2.Parameters.Add(realname);
                                                    }
                                                    if (!string.IsNullOrEmpty(spreadValue))
                                                    {
                                                        SQLiteParameter spread = new SQLiteParameter("@spread", spreadValue);
                                                        sqc2.Parameters.Add(spread);
                                                    }
                                                    if (!string.IsNullOrEmpty(groupValue))
                                                    {
                                                        SQLiteParameter groupname = new SQLiteParameter("@groupname", groupValue);
                                                        sqc2.Parameters.Add(groupname);
                                                    }
                                                    if (!string.IsNullOrEmpty(remarksValue))
                                                    {
                                                        SQLiteParameter remarksParam = new SQLiteParameter("@remarks", remarksValue);
                                                        sqc2.Parameters.Add(remarksParam);
                                                    }
                                                    if (!string.IsNullOrEmpty(inNumberValue))
                                                    {
                                                        SQLiteParameter innumber = new SQLiteParameter("@innumber", inNumberValue);
                                                        sqc2.Parameters.Add(innumber);
                                                    }
                                                    if (!string.IsNullOrEmpty(clientTypeValue))
                                                    {
                                                        SQLiteParameter clienttype = new SQLiteParameter("@clienttype", clientTypeValue);
                                                        sqc2.Parameters.Add(clienttype);
                                                    }
                                                    // sSpreadValue holds the caller's filter value fixed
                                                    // before visittime was reused. For example, it is
                                                    // "%abc%" when visittimelike is "1" and visittime is
                                                    // "abc".
                                                    if (sSpreadWhere != "")
                                                    {
                                                        sqc2.Parameters.Add(new SQLiteParameter("@visittimewhere", sSpreadValue));
                                                    }
                                                    using (SQLiteDataReader dr2 = sqc2.ExecuteReader())
                                                    {
                                                        // Each T_Visitor row that passes the filters
                                                        // triggers one full export of the outer row's
                                                        // visitor: a lookup, a save, then all of that
                                                        // visitor's messages in range.
                                                        while (dr2.Read())
                                                        {
                                                            // These values are taken from the outer message row
                                                            // drx, not from the filter row dr2.
                                                            visitorid1 = drx["ToVisitorId"].ToString();
                                                            msgDay = drx["日期"].ToString();
                                                            msgTime = drx["msgtime"].ToString();
                                                            // IP and area share one cell, joined by "^". For
                                                            // example, "a" and "b" become "a^b" in column 8.
                                                            visitorIp = drx["visitorip"].ToString() + "^" + drx["visitorareainfo"].ToString();
                                                            // A second lookup by id alone fills the display
                                                            // fields. It runs on the account connection while
                                                            // dr2 is still open on that connection.
                                                            using (SQLiteCommand sqc = new SQLiteCommand(conn2))
                                                            {
                                                                sqc.CommandText = "select * from T_Visitor where visitorid=@visitorid";
                                                                sqc.Parameters.Add(new SQLiteParameter("@visitorid", visitorid1));
                                                                using (SQLiteDataReader dr = sqc.ExecuteReader())
                                                                {
                                                                    // When several rows share the id, the last one read
                                                                    // supplies the values. When none match, the display
                                                                    // fields keep their earlier values.
                                                                    while (dr.Read())
                                                                    {
                                                                        nickName = dr["Nickname"].ToString();
                                                                        realName = dr["realname"].ToString();
                                                                        visittime = dr["visittime"].ToString();
                                                                        // clienttype "0" maps to the PC label and "1" to the
                                                                        // mobile label. Any other value leaves column 10
                                                                        // empty.
                                                                        if (dr["clienttype"].ToString() == "0")
                                                                        {
                                                                            clientTypeString = "PC端";
                                                                        }
                                                                        else if (dr["clienttype"].ToString() == "1")
                                                                        {
                                                                            clientTypeString = "手机端";
                                                                        }
                                                                        else
                                                                        {
                                                                            clientTypeString = "";
                                                                        }
                                                                        clientInfo = dr["spread"].ToString();
                                                                        groupName = dr["groupname"].ToString();
                                                                        remarks = dr["备注"].ToString();
                                                                        inNumber = dr["innumber"].ToString();
                                                                    }
                                                                    // The save here comes right after the lookup, before
                                                                    // this visitor's messages are written, and it
                                                                    // already sets the result to "OK".
                                                                    npo.SaveAsFile();
                                                                    result = "OK";
                                                                }
                                                            }
                                                            // This runs on the outer chat connection while drx
                                                            // is still reading from it. It filters only by
                                                            // visitor id and the same begin and end range, so
                                                            // sendstate, message type and the other outer
                                                            // conditions do not restrict the rows written.
                                                            using (SQLiteCommand sqcMsg = new SQLiteCommand(con2))
                                                            {
                                                                sqcMsg.CommandText = "select * from T_SocketMessageState where ToVisitorId=@tovisitorid and (msgtime>=@begintime and msgtime<=@endtime)";
                                                                sqcMsg.Parameters.Add(new SQLiteParameter("@tovisitorid", visitorid1));
                                                                // The bounds are converted again from c and d. The
                                                                // same strings already converted at the outer query,
                                                                // so this cannot fail where that one succeeded.
                                                                SQLiteParameter begintime2 = new SQLiteParameter("@begintime", Convert.ToDateTime(c));
                                                                SQLiteParameter endtime2 = new SQLiteParameter("@endtime", Convert.ToDateTime(d));
                                                                sqcMsg.Parameters.Add(begintime2);
                                                                sqcMsg.Parameters.Add(endtime2);
                                                                using (SQLiteDataReader drMsg = sqcMsg.ExecuteReader())
                                                                {
                                                                    while (drMsg.Read())
                                                                    {
                                                                        // sendtype "2" maps to the agent label and "0" to
                                                                        // the customer label. Every other value, including
                                                                        // empty, maps to the system-message label.
                                                                        if (drMsg["sendtype"].ToString() == "2")
                                                                        {
                                                                            shangping = "客服说";
                                                                        }
                                                                        else if (drMsg["sendtype"].ToString() == "0")
                                                                        {
                                                                            shangping = "客户说";
                                                                        }
                                                                        else
                                                                        {
                                                                            shangping = "系统消息";
                                                                        }
                                                                        // Display text by MsgType: "0" is parsed as JSON
                                                                        // unless the text ends in "amr", which is shown raw;
                                                                        // "1" is always parsed; "3" starting with "<i"
                                                                        // becomes the image placeholder; other kinds are
                                                                        // shown raw. Invalid JSON, or JSON without a
                                                                        // "content" key, throws and ends the export in the
                                                                        // catch.
                                                                        string msgKind = drMsg["MsgType"].ToString();
                                                                        string msgContent = drMsg["msgcontent"].ToString();
                                                                        string showContent = msgContent;
                                                                        if (msgKind == "0")
                                                                        {
                                                                            if (!msgContent.EndsWith("amr", StringComparison.Ordinal))
                                                                            {
                                                                                showContent = JObject.Parse(msgContent)["content"].ToString();
                                                                            }
                                                                        }
                                                                        else if (msgKind == "1")
                                                                        {
                                                                            showContent = JObject.Parse(msgContent)["content"].ToString();
                                                                        }
                                                                        else if (msgKind == "3")
                                                                        {
                                                                            if (msgContent.StartsWith("<i", StringComparison.Ordinal))
                                                                            {
                                                                                showContent = "[图片]";
                                                                            }
                                                                        }
                                                                        // excrow starts at 0, so the first message lands on
                                                                        // row 1. A message that arrives while excrow is
                                                                        // 10000 increments eyu and goes to row 1 of the next
                                                                        // sheet. For example, message 10001 is written to
                                                                        // Sheet2 row 1, so each data sheet holds rows 1 to
                                                                        // 10000.
                                                                        if (excrow >= 10000)
                                                                        {
                                                                            eyu++;
                                                                            excrow = 1;
                                                                        }
                                                                        else
                                                                        {
                                                                            excrow++;
                                                                        }
                                                                        // Each message fills fifteen columns, 0 to 14.
                                                                        // Column 3 comes from the message row's begintime
                                                                        // column, and columns 4 to 14 come from the stored
                                                                        // row and visitor values.
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 0, visitorid1);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 1, shangping);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 2, showContent);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 3, drMsg["begintime"].ToString());
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 4, nickName);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 5, realName);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 6, msgDay);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 7, msgTime);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 8, visitorIp);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 9, visittime);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 10, clientTypeString);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 11, clientInfo);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 12, groupName);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 13, remarks);
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 14, inNumber);
                                                                        // The header row of the current sheet is rewritten
                                                                        // on every message. This gives any sheet that
                                                                        // receives data, including one just started by the
                                                                        // rollover, the same header as the initial "Sheet".
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 0, "按网站编号");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 1, "网站账号");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 2, "对方账号");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 3, "对方真实账号");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 4, "对方昵称");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 5, "对方说");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 6, "日期");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 7, "时间");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 8, "受访时间");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 9, "IP");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 10, "IP归属地");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 11, "终端");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 12, "分组");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 13, "备注");
                                                                        npo.WriteToCell("Sheet" + eyu.ToString(), 0, 14, "一致留下：诺聊客服系统");
                                                                    }
                                                                    // SaveAsFile runs after each visitor's messages are
                                                                    // written, so it is called repeatedly during one
                                                                    // export, not once at the end.
                                                                    npo.SaveAsFile();
                                                                    result = "OK";
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // The commit ends the account-database transaction
                                                // before the connection is disposed. This
                                                // transaction only runs the T_Visitor selects.
                                                mytransc2.Commit();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This branch applies no visitor-side filter. The outer
                                        // row's values are copied first, and the visitor is then
                                        // looked up only to fill the display columns.
                                        visitorid1 = drx["ToVisitorId"].ToString();
                                        msgDay = drx["日期"].ToString();
                                        msgTime = drx["msgtime"].ToString();
                                        visitorIp = drx["visitorip"].ToString() + "^" + drx["visitorareainfo"].ToString();
                                        string accountDbPath = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + "\\", "TordeLioAccount.db");
                                        // As in the filtering branch, each outer message row opens
                                        // its own account-database connection.
                                        using (SQLiteConnection conn = new SQLiteConnection("data source=" + accountDbPath))
                                        {
                                            conn.Open();
                                            using (SQLiteTransaction mytransc = conn.BeginTransaction())
                                            {
                                                using (SQLiteCommand sqc = new SQLiteCommand(conn))
                                                {
                                                    sqc.CommandText = "select * from T_Visitor where visitorid=@visitorid";
                                                    sqc.Parameters.Add(new SQLiteParameter("@visitorid", visitorid1));
                                                    using (SQLiteDataReader dr = sqc.ExecuteReader())
                                                    {
                                                        // The same field mapping as the filtering branch:
                                                        // the last matching row wins, and with no match the
                                                        // previous visitor's values remain.
                                                        while (dr.Read())
                                                        {
                                                            nickName = dr["Nickname"].ToString();
                                                            realName = dr["realname"].ToString();
                                                            visittime = dr["visittime"].ToString();
                                                            // The clienttype mapping is the same as above: "0"
                                                            // gives the PC label, "1" the mobile label, and
                                                            // anything else an empty cell.
                                                            if (dr["clienttype"].ToString() == "0")
                                                            {
                                                                clientTypeString = "PC端";
                                                            }
                                                            else if (dr["clienttype"].ToString() == "1")
                                                            {
                                                                clientTypeString = "手机端";
                                                            }
                                                            else
                                                            {
                                                                clientTypeString = "";
                                                            }
                                                            clientInfo = dr["spread"].ToString();
                                                            groupName = dr["groupname"].ToString();
                                                            remarks = dr["备注"].ToString();
                                                            inNumber = dr["innumber"].ToString();
                                                        }
                                                        // The save and the "OK" result come before this
                                                        // visitor's messages are written, matching the order
                                                        // in the filtering branch.
                                                        npo.SaveAsFile();
                                                        result = "OK";
                                                    }
                                                }
                                                mytransc.Commit();
                                            }
                                        }
                                        // This query runs on the chat connection after the account
                                        // connection is closed. It again uses only the visitor id
                                        // and the begin and end range.
                                        using (SQLiteCommand sqcMsg = new SQLiteCommand(con2))
                                        {
                                            sqcMsg.CommandText = "select * from T_SocketMessageState where ToVisitorId=@tovisitorid and (msgtime>=@begintime and msgtime<=@endtime)";
                                            sqcMsg.Parameters.Add(new SQLiteParameter("@tovisitorid", visitorid1));
                                            SQLiteParameter begintime2 = new SQLiteParameter("@begintime", Convert.ToDateTime(c));
                                            SQLiteParameter endtime2 = new SQLiteParameter("@endtime", Convert.ToDateTime(d));
                                            sqcMsg.Parameters.Add(begintime2);
                                            sqcMsg.Parameters.Add(endtime2);
                                            using (SQLiteDataReader drMsg = sqcMsg.ExecuteReader())
                                            {
                                                while (drMsg.Read())
                                                {
                                                    // The sender label rules match the filtering branch:
                                                    // "2" is the agent, "0" the customer, and anything
                                                    // else a system message.
                                                    if (drMsg["sendtype"].ToString() == "2")
                                                    {
                                                        shangping = "客服说";
                                                    }
                                                    else if (drMsg["sendtype"].ToString() == "0")
                                                    {
                                                        shangping = "客户说";
                                                    }
                                                    else
                                                    {
                                                        shangping = "系统消息";
                                                    }
                                                    // The content decoding repeats the filtering branch
                                                    // case by case. Any change to the rules for "0", "1"
                                                    // or "3" has to be made in both places, or the two
                                                    // branches produce different text.
                                                    string msgKind = drMsg["MsgType"].ToString();
                                                    string msgContent = drMsg["msgcontent"].ToString();
                                                    string showContent = msgContent;
                                                    if (msgKind == "0")
                                                    {
                                                        if (!msgContent.EndsWith("amr", StringComparison.Ordinal))
                                                        {
                                                            showContent = JObject.Parse(msgContent)["content"].ToString();
                                                        }
                                                    }
                                                    else if (msgKind == "1")
                                                    {
                                                        showContent = JObject.Parse(msgContent)["content"].ToString();
                                                    }
                                                    else if (msgKind == "3")
                                                    {
                                                        if (msgContent.StartsWith("<i", StringComparison.Ordinal))
                                                        {
                                                            showContent = "[图片]";
                                                        }
                                                    }
                                                    // The rollover counters are shared with the
                                                    // filtering branch, so both branches continue one
                                                    // sheet and row sequence.
                                                    if (excrow >= 10000)
                                                    {
                                                        eyu++;
                                                        excrow = 1;
                                                    }
                                                    else
                                                    {
                                                        excrow++;
                                                    }
                                                    // The column layout is identical to the filtering
                                                    // branch. The two copies have to stay aligned with
                                                    // the header text written below.
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 0, visitorid1);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 1, shangping);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 2, showContent);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 3, drMsg["begintime"].ToString());
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 4, nickName);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 5, realName);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 6, msgDay);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 7, msgTime);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 8, visitorIp);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 9, visittime);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 10, clientTypeString);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 11, clientInfo);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 12, groupName);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 13, remarks);
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), excrow, 14, inNumber);
                                                    // As in the filtering branch, the header row of the
                                                    // current sheet is rewritten on every message.
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 0, "按网站编号");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 1, "网站账号");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 2, "对方账号");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 3, "对方真实账号");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 4, "对方昵称");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 5, "对方说");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 6, "日期");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 7, "时间");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 8, "受访时间");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 9, "IP");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 10, "IP归属地");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 11, "终端");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 12, "分组");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 13, "备注");
                                                    npo.WriteToCell("Sheet" + eyu.ToString(), 0, 14, "一致留下：诺聊客服系统");
                                                }
                                                // This second save comes after the visitor's
                                                // messages and sets "OK" again. Together with the
                                                // earlier one, each exported visitor causes two
                                                // saves.
                                                npo.SaveAsFile();
                                                result = "OK";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged before the result is chosen, whichever of the two result
                // values follows.
                ErrorLog.AddDebug("给EXCL插入记录发生异常", ex);
                // Only an exception whose Message equals this exact text maps to "Lack". Any other
                // text, including other wording of a similar error, maps to "Error".
                if (ex.Message == "SQL逻辑错误或缺少数据库")
                {
                    result = "Lack";
                }
                else
                {
                    result = "Error";
                }
            }
            // The result is "OK" once any save has run and no exception followed. It is "Lack" or
            // "Error" after a caught exception, and "Error" when nothing was exported.
            return result;
        }
    }
}
