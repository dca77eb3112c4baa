/*
 * Exports chat messages that match a JSON filter into an Excel workbook through NPOIHelper and
 * reports the outcome as a status string. The one static method first writes a header row to a
 * sheet named 消息索引. It then queries the Chats table of a SQLite file for chats in a time window,
 * optionally narrowed by user ID, visitor ID and user name. For each chat row it reads
 * conversation records from a second SQLite file keyed by that row's UserID, then reads Messages
 * rows addressed to the same UserID and writes one spreadsheet row per message, mixing message
 * columns with the values kept from the chat and conversation records. Rows go to sheets named
 * 消息索引#1, 消息索引#2 and so on, the workbook is saved after each inner query, and any exception inside
 * the database work ends the export with a failure status.
 */
using IxreDor.BusinessLogic;
using System;
using System.Linq;
using Microsoft.Win32;
using System.Media;
using System.Web;
using System.Web.UI.WebControls;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using IxreDor.Common;
using NPOIHelper = ObviNor.Common.NPOIHelper;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace IxreDor.BusinessLogic
{
    public partial class GetChatBLL : Net.HtmlUI.JSObject
    {

        #region 导出Excel
        /// <summary>
        /// 按条件把聊天消息导出到Excel文件
        /// </summary>
        /// <param name="para">查询条件(JSON)</param>
        /// <param name="filepath2">Excel保存路径</param>
        /// <returns>导出结果</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SetExcelMessageServer(string para, string filepath2)
        {
            #region 变量
            // Parsing happens before the try block, so a malformed para throws straight to the
            // caller instead of producing a status string.
            JObject ReJson = JObject.Parse(para);//传入的内容
            JObject spaceJson = new JObject();
            // Stays 失败 unless some SaveAsFile call runs; if no Chats row matches the filter,
            // neither save is reached and the method returns 失败.
            string ifSucceed = "失败";
            // Speaker label worked out from Messages.Source for each message row and written to
            // column 1.
            string strmsg = "";//发言类型
            string strAllTimeSlot = "消息转储时间段：" + DateTime.Now.ToString("yyyy年MM月dd日") + "，操作账号：";
            #endregion

            #region 创建excel
            // One NPOIHelper collects the cells of every sheet; SaveFile is set here because the
            // later SaveAsFile calls take no path argument.
            NPOIHelper excel2 = new NPOIHelper();
            excel2.SaveFile = filepath2;
            #region excel头文件
            // Header row 0 of the 消息索引 sheet, columns 0 to 14; data rows never go to this sheet,
            // only to the numbered 消息索引#n sheets, which get the same 15 labels again further down.
            excel2.WriteToCell("消息索引", 0, 0, "索引#");
            excel2.WriteToCell("消息索引", 0, 1, "序列您的最爱装备总监");
            excel2.WriteToCell("消息索引", 0, 2, "创建时间");
            excel2.WriteToCell("消息索引", 0, 3, "用户ID");
            excel2.WriteToCell("消息索引", 0, 4, "聊天ID");
            excel2.WriteToCell("消息索引", 0, 5, "账户ID");
            excel2.WriteToCell("消息索引", 0, 6, "WebSiteID");
            excel2.WriteToCell("消息索引", 0, 7, "网站名");
            excel2.WriteToCell("消息索引", 0, 8, "用户名");
            excel2.WriteToCell("消息索引", 0, 9, "用户IP");
            excel2.WriteToCell("消息索引", 0, 10, "账户名");
            excel2.WriteToCell("消息索引", 0, 11, "账号地址");
            excel2.WriteToCell("消息索引", 0, 12, "系统URL");
            excel2.WriteToCell("消息索引", 0, 13, "URL");
            excel2.WriteToCell("消息索引", 0, 14, "REF");
            #endregion
            #endregion

            #region 条件
            // Number appended to the sheet name; starts at 1 and grows by one each time a sheet
            // has taken 10000 data rows.
            int i = 1;
            // A missing key gives an empty string here, and Convert.ToDateTime on an empty or
            // unparsable value throws inside the try, so the method then returns 失败.
            string StartTime = Convert.ToString(ReJson["StartTime"]);//时间
            string EndTime = Convert.ToString(ReJson["EndTime"]);//时间


            string strAccountID = Convert.ToString(ReJson["AccountID"]);//账号ID


            // An empty value means no UserID filter; the variable is later overwritten with each
            // chat's UserID, which does not change the filter because the parameters are bound
            // before the reader runs.
            string strUserID = Convert.ToString(ReJson["UserID"]);//访客ID
            string strVisitorID = Convert.ToString(ReJson["VisitorID"]);//账号访问ID
            string strthename = Convert.ToString(ReJson["Thename"]);//昵称

            // Row counter within the current numbered sheet; it is not reset between chats, so one
            // sheet can hold messages from several chats.
            int strNumber = 0;//序号
            // Incremented once per conversation record read in the second database.
            int AICScount = 0;//成功的条数
            // The values from here down to strref are overwritten per chat and per conversation
            // record and are never cleared, so a chat whose lookups return no rows keeps the
            // previous chat's values in these columns.
            string strDate = "";//时间
            string strSource = "";//消息内容
            string strFontColor = "";//文字颜色
            string strFace = "";//表情
            string strAccname2 = "";//网站ID
            string strAccountAddress = "";//对话对象ID
            string strUsername = "";//用户ID
            string strIPaddress = "";//用户IP
            string strsysurl = "";//系统URL
            string strurl = "";//URL
            string strref = "";//REF
            // Path of the database holding the Chats and Messages tables, built from
            // currentSiteId; the conversation database further down uses a different site ID
            // source.
            string strwebUrl = Common.PublicClass.GetTordeLioDataPath(Common.PublicClass.currentSiteId + @"\IxreDor", Common.PublicClass.chatAndMsgDbFileName);
            #endregion


            #region 根据条件查询访客UserID字段的值（可能有重复值）
            // Everything that touches the databases or writes cells is inside this try, so one
            // failing row stops the whole export; saves already made for earlier chats have run by
            // then.
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(@"Data Source=" + strwebUrl))
                {
                    conn.Open();
                    using (System.Data.SQLite.SQLiteTransaction tran = conn.BeginTransaction())
                    {
                        // The query text is built with string.Format so that each optional filter
                        // clause appears only when its value is non-empty, while the values go in
                        // as parameters; for example UserID "u1" with the other two empty yields
                        // "... between @StartTime and @EndTime)  And UserID=@strUserID order by
                        // CreateTime desc", newest chats first.
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            //根据条件查询访客UserID字段的值（可能有重复值）
                            cmd.CommandText = string.Format(@"select UserName, UserID,VisitorID,WebSiteID , WebName ,CreateTime,UserIP from Chats where (CreateTime between @StartTime and @EndTime) {0}{1}{2}order by CreateTime desc",
                                string.IsNullOrEmpty(strUserID) ? "" : @" And UserID=@strUserID ", string.IsNullOrEmpty(strVisitorID) ? "" : @" And VisitorID=@strVisitorID ", string.IsNullOrEmpty(strthename) ? "" : @" And Username = @strthename ");


                            // SQLite BETWEEN includes both ends, so chats created exactly at
                            // StartTime or EndTime are included.
                            SQLiteParameter paras1 = new SQLiteParameter("@StartTime", Convert.ToDateTime(StartTime));
                            SQLiteParameter paras2 = new SQLiteParameter("@EndTime", Convert.ToDateTime(EndTime));

                            cmd.Parameters.Add(paras1);
                            cmd.Parameters.Add(paras2);
                            // Parameters are added under the same three conditions as the clauses
                            // above, so every placeholder in the query text has a matching
                            // parameter.
                            if (!string.IsNullOrEmpty(strUserID))
                            {
                                SQLiteParameter paras3 = new SQLiteParameter("@strUserID", strUserID);
                                cmd.Parameters.Add(paras3);
                            }
                            if (!string.IsNullOrEmpty(strVisitorID))
                            {
                                SQLiteParameter paras4 = new SQLiteParameter("@strVisitorID", strVisitorID);
                                cmd.Parameters.Add(paras4);
                            }
                            if (!string.IsNullOrEmpty(strthename))
                            {
                                SQLiteParameter paras5 = new SQLiteParameter("@strthename", strthename);
                                cmd.Parameters.Add(paras5);
                            }
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    Common.ErrorLog.AddLogOneDay(dr);

                                    #region 获取UserID访客的聊天信息
                                    // From here on strUserID holds the current chat's UserID; it
                                    // is used as TalkID and ToID in both inner queries and is
                                    // written to column 0 of every message row.
                                    strUserID = dr["UserID"].ToString();
                                    strAccname2 = dr["WebSiteID"].ToString();
                                    strIPaddress = dr["UserIP"].ToString();
                                    // Joins WebName and UserName with a dash, for example "Shop"
                                    // and "alice" become "Shop—alice", written to column 8.
                                    strsysurl = dr["WebName"].ToString() + "—" + dr["UserName"].ToString();

                                    // The conversation database path is built from
                                    // PublicData.Instance.InitData.WebSiteID, not from
                                    // currentSiteId, and the file is opened again for every chat
                                    // row.
                                    string strwebUrl1 = Common.PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + @"\IxreDor", "TordeLio.Msg.dll");
                                    using (SQLiteConnection conn1 = new SQLiteConnection(@"Data Source=" + strwebUrl1))
                                    {
                                        conn1.Open();
                                        using (SQLiteTransaction tran1 = conn1.BeginTransaction())
                                        {
                                            using (SQLiteCommand cmd1 = new SQLiteCommand(conn1))
                                            {
                                                //根据对话ID查询consult_message
                                                cmd1.CommandText = @"select  TalkSource , MessageXML , SendDate from consult_message where (TalkID=@TalkID) order by SendDate desc";
                                                // Concatenating with empty strings leaves the value
                                                // unchanged, so TalkID is compared with the chat's
                                                // UserID as text.
                                                SQLiteParameter talkPara = new SQLiteParameter("@TalkID", "" + strUserID + "");
                                                cmd1.Parameters.Add(talkPara);
                                                using (SQLiteDataReader dr1 = cmd1.ExecuteReader())
                                                {
                                                    while (dr1.Read())
                                                    {
                                                        Common.ErrorLog.AddLogOneDay(dr1);
                                                        // Each record overwrites these values, and because
                                                        // the query orders by SendDate descending, the
                                                        // values left after the loop come from the record
                                                        // with the earliest SendDate.
                                                        strDate = dr1["SendDate"].ToString();
                                                        strSource = dr1["MessageXML"].ToString();
                                                        strFace = dr1["Face"].ToString();
                                                        // TalkSource "0" maps to 蓝色, "1" to 白色 and anything
                                                        // else to an empty string; the result ends up in
                                                        // column 10.
                                                        if (dr1["TalkSource"].ToString() == "0")
                                                        {
                                                            strFontColor = "蓝色";
                                                        }
                                                        else if (dr1["TalkSource"].ToString() == "1")
                                                        {
                                                            strFontColor = "白色";
                                                        }
                                                        else
                                                        {
                                                            strFontColor = "";
                                                        }
                                                        strref = dr1["AppName"].ToString();
                                                        strurl = dr1["URL"].ToString();
                                                        strUsername = dr1["UserID"].ToString();
                                                        strAccountAddress = dr1["TalkToID"].ToString();
                                                        AICScount++;
                                                    }
                                                    // Runs once per chat after its conversation records,
                                                    // even when none were read, so reaching this line
                                                    // alone marks the export as 成功.
                                                    excel2.SaveAsFile();
                                                    ifSucceed = "成功";
                                                }
                                            }
                                            // Commits the transaction that wrapped the
                                            // conversation read.
                                            tran1.Commit();
                                        }
                                    }
                                    #endregion

                                    #region 根据访客UserID查询消息表(Messages)并写入excel
                                    // This command runs on the outer connection conn while the
                                    // Chats reader is still open, and selects messages by
                                    // recipient only, with no ORDER BY, so row order is whatever
                                    // SQLite returns.
                                    using (System.Data.SQLite.SQLiteCommand cmd1 = new System.Data.SQLite.SQLiteCommand(conn))
                                    {
                                        cmd1.CommandText = @"select  Source , MsgType, FontFamily , FontColor , FontSize, MsgContent , CreateTime from Messages where (ToID=@ToID)";
                                        SQLiteParameter msgParas1 = new SQLiteParameter("@StartTime", Convert.ToDateTime(StartTime));
                                        SQLiteParameter msgParas2 = new SQLiteParameter("@EndTime", Convert.ToDateTime(EndTime));
                                        SQLiteParameter toIdPara = new SQLiteParameter("@ToID", "" + strUserID + "");
                                        cmd1.Parameters.Add(msgParas1);
                                        cmd1.Parameters.Add(msgParas2);
                                        cmd1.Parameters.Add(toIdPara);
                                        using (SQLiteDataReader dr1 = cmd1.ExecuteReader())
                                        {
                                            while (dr1.Read())
                                            {
                                                Common.ErrorLog.AddLogOneDay(dr1);
                                                // Source "0" maps to 客服发言, "1" to 访客发言 and any other
                                                // value, including an empty one, to 系统消息.
                                                if (dr1["Source"].ToString() == "0")
                                                {
                                                    strmsg = "客服发言";
                                                }
                                                else if (dr1["Source"].ToString() == "1")
                                                {
                                                    strmsg = "访客发言";
                                                }
                                                else
                                                {
                                                    strmsg = "系统消息";
                                                }

                                                // Sheet paging: while strNumber is below 10000 the
                                                // row goes to row strNumber + 1, since row 0 is the
                                                // header; traced, strNumber 0 to 9999 fill rows 1 to
                                                // 10000 of sheet #1, then 10000 sends the next
                                                // message to the else branch, which starts sheet #2
                                                // at row 1, and the following message goes to row 2
                                                // with strNumber 1, so every sheet holds 10000 data
                                                // rows.
                                                if (strNumber < 10000)
                                                {
                                                    // Column 0 gets the chat's UserID and column 1 the
                                                    // speaker label.
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 0, strUserID);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 1, strmsg);
                                                    // MsgType "0": content ending in "???" is written as
                                                    // it stands, any other content is parsed as JSON and
                                                    // its Text field is written; content shorter than
                                                    // three characters makes Substring throw, which ends
                                                    // the export with 失败.
                                                    if (dr1["MsgType"].ToString() == "0")
                                                    {
                                                        if (dr1["MsgContent"].ToString().Substring(dr1["MsgContent"].ToString().Length - 3) != "???")
                                                        {
                                                            JObject MessageString = JObject.Parse(dr1["MsgContent"].ToString());
                                                            excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 2, MessageString["Text"].ToString());
                                                        }
                                                        else
                                                        {
                                                            excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 2, dr1["MsgContent"].ToString());
                                                        }
                                                    }
                                                    else if (dr1["MsgType"].ToString() == "1")
                                                    {
                                                        // MsgType "1" content is always parsed as JSON;
                                                        // content that is not JSON, or JSON without a Text
                                                        // field, throws and ends the export.
                                                        JObject MessageString = JObject.Parse(dr1["MsgContent"].ToString());
                                                        excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 2, MessageString["Text"].ToString());
                                                    }
                                                    else if (dr1["MsgType"].ToString() == "2")
                                                    {
                                                        // MsgType "2": content starting with "xx" is
                                                        // replaced by fixed HTML image markup and other
                                                        // content is written as it stands; content shorter
                                                        // than two characters makes Substring throw.
                                                        if (dr1["MsgContent"].ToString().Substring(0, 2) == "xx")
                                                        {
                                                            excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 2, "<img src=\"/LRTK4/TordeLio/Content/Images/2016-11-23 22-55.png\" alt=\"窗口震动\" onclick=\"ExpshowNotice('窗口震动','/TordeLio/Content/Images/2016-11-23 22-55.png');\" height=\"45\" width=\"45\">");
                                                        }
                                                        else
                                                        {
                                                            excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 2, dr1["MsgContent"].ToString());
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Any other MsgType: only content longer than two
                                                        // characters that starts with "fj" goes through the
                                                        // emoticon mapping below; everything else is written
                                                        // unchanged.
                                                        if (dr1["MsgContent"].ToString().Length > 2)
                                                        {
                                                            if (dr1["MsgContent"].ToString().Substring(0, 2) == "fj")
                                                            {
                                                                string strEmoji = "";
                                                                // The content is passed through GetEmoticonsContent
                                                                // and then EmojiHelper.GetEmojiString, and the
                                                                // resulting string is searched for image file names.
                                                                string strBre = EmojiHelper.GetEmojiString(GetEmoticonsContent(dr1["MsgContent"].ToString()));

                                                                // The checks run in this order and the first file
                                                                // name found picks the text, so content naming both
                                                                // smile.gif and cry.gif yields Ojbk。; "sleep.gif" is
                                                                // not a substring of "sleepy.gif", so those two
                                                                // checks do not overlap.
                                                                if (strBre.IndexOf("smile.gif") != -1)
                                                                {
                                                                    strEmoji = "Ojbk。";
                                                                }
                                                                else if (strBre.IndexOf("tongue.gif") != -1)
                                                                {
                                                                    strEmoji = "吐舌头，";
                                                                }
                                                                else if (strBre.IndexOf("sad.gif") != -1)
                                                                {
                                                                    strEmoji = "不开心,";
                                                                }
                                                                else if (strBre.IndexOf("biggrin.gif") != -1)
                                                                {
                                                                    strEmoji = "大笑，";
                                                                }
                                                                else if (strBre.IndexOf("wink.gif") != -1)
                                                                {
                                                                    strEmoji = "眨眼睛，";
                                                                }
                                                                else if (strBre.IndexOf("struggle.gif") != -1)
                                                                {
                                                                    strEmoji = "挣扎，";
                                                                }
                                                                else if (strBre.IndexOf("hate.gif") != -1)
                                                                {
                                                                    strEmoji = "讨厌，";
                                                                }
                                                                else if (strBre.IndexOf("cry.gif") != -1)
                                                                {
                                                                    strEmoji = "大哭，";
                                                                }
                                                                else if (strBre.IndexOf("awkward.gif") != -1)
                                                                {
                                                                    strEmoji = "囧，";
                                                                }
                                                                else if (strBre.IndexOf("lol.gif") != -1)
                                                                {
                                                                    strEmoji = "偷笑，";
                                                                }
                                                                else if (strBre.IndexOf("shutup.gif") != -1)
                                                                {
                                                                    strEmoji = "闭嘴，";
                                                                }
                                                                else if (strBre.IndexOf("sleepy.gif") != -1)
                                                                {
                                                                    strEmoji = "睡觉了。";
                                                                }
                                                                else if (strBre.IndexOf("sweat.gif") != -1)
                                                                {
                                                                    strEmoji = "太难了，";
                                                                }
                                                                else if (strBre.IndexOf("sleep.gif") != -1)
                                                                {
                                                                    strEmoji = "困了，";
                                                                }
                                                                else if (strBre.IndexOf("funeral.gif") != -1)
                                                                {
                                                                    strEmoji = "抽泣，";
                                                                }
                                                                else if (strBre.IndexOf("loveliness.gif") != -1)
                                                                {
                                                                    strEmoji = "求求了!";
                                                                }
                                                                // When none of the listed file names occurs,
                                                                // strEmoji is still empty and an empty cell is
                                                                // written.
                                                                excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 2, strEmoji);
                                                            }
                                                            else
                                                            {
                                                                excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 2, dr1["MsgContent"].ToString());
                                                            }
                                                        }
                                                        else
                                                        {
                                                            excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 2, dr1["MsgContent"].ToString());
                                                        }
                                                    }
                                                    // Column 3 gets the message's CreateTime; columns 4
                                                    // to 14 repeat the values kept from the chat row and
                                                    // the last conversation record read (SendDate,
                                                    // MessageXML, WebSiteID, IP, site and user name,
                                                    // Face, font color, conversation UserID, TalkToID,
                                                    // URL, AppName), so every message of one chat shares
                                                    // them.
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 3, dr1["CreateTime"].ToString());
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 4, strDate);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 5, strSource);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 6, strAccname2);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 7, strIPaddress);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 8, strsysurl);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 9, strFace);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 10, strFontColor);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 11, strUsername);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 12, strAccountAddress);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 13, strurl);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber + 1, 14, strref);
                                                    // Only this branch advances the counter; the else
                                                    // branch sets it to 1 and leaves the increment to
                                                    // the next message, which then lands on row 2.
                                                    strNumber++;
                                                }
                                                else
                                                {
                                                    // Starts the next sheet: the suffix grows by one and
                                                    // the first data row of the new sheet is row 1.
                                                    i++;
                                                    strNumber = 1;
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 0, strUserID);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 1, strmsg);
                                                    // Decodes types "0", "1" and "2" the same way as the
                                                    // branch above, but every other type is written raw
                                                    // here, so the "fj" emoticon mapping is not applied
                                                    // to the first row of a new sheet.
                                                    if (dr1["MsgType"].ToString() == "0")
                                                    {
                                                        if (dr1["MsgContent"].ToString().Substring(dr1["MsgContent"].ToString().Length - 3) != "???")
                                                        {
                                                            JObject MessageString = JObject.Parse(dr1["MsgContent"].ToString());
                                                            excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 2, MessageString["Text"].ToString());
                                                        }
                                                        else
                                                        {
                                                            excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 2, dr1["MsgContent"].ToString());
                                                        }
                                                    }
                                                    else if (dr1["MsgType"].ToString() == "1")
                                                    {
                                                        JObject MessageString = JObject.Parse(dr1["MsgContent"].ToString());
                                                        excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 2, MessageString["Text"].ToString());
                                                    }
                                                    else if (dr1["MsgType"].ToString() == "2")
                                                    {
                                                        if (dr1["MsgContent"].ToString().Substring(0, 2) == "xx")
                                                        {
                                                            excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 2, "<img src=\"/LRTK4/TordeLio/Content/Images/2016-11-23 22-55.png\" alt=\"窗口震动\" onclick=\"ExpshowNotice('窗口震动','/TordeLio/Content/Images/2016-11-23 22-55.png');\" height=\"45\" width=\"45\">");
                                                        }
                                                        else
                                                        {
                                                            excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 2, dr1["MsgContent"].ToString());
                                                        }
                                                    }
                                                    else
                                                    {
                                                        excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 2, dr1["MsgContent"].ToString());
                                                    }
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 3, dr1["CreateTime"].ToString());
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 4, strDate);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 5, strSource);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 6, strAccname2);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 7, strIPaddress);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 8, strsysurl);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 9, strFace);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 10, strFontColor);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 11, strUsername);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 12, strAccountAddress);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 13, strurl);
                                                    excel2.WriteToCell("消息索引#" + i.ToString(), strNumber, 14, strref);
                                                }
                                                // The header row of the current numbered sheet is
                                                // rewritten after every message with the same 15
                                                // labels, so each sheet has its header once it holds
                                                // at least one data row.
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 0, "索引#");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 1, "序列您的最爱装备总监");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 2, "创建时间");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 3, "用户ID");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 4, "聊天ID");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 5, "账户ID");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 6, "WebSiteID");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 7, "网站名");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 8, "用户名");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 9, "用户IP");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 10, "账户名");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 11, "账号地址");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 12, "系统URL");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 13, "URL");
                                                excel2.WriteToCell("消息索引#" + i.ToString(), 0, 14, "REF");
                                            }
                                            // Saves after each chat's messages, even when none
                                            // were read, and sets 成功 again, so the status reflects
                                            // only that the last reached save did not throw.
                                            excel2.SaveAsFile();
                                            ifSucceed = "成功";
                                        }
                                    }

                                    #endregion
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is compared as text; a message equal to 已锁定 is passed
                // through as the status, any other failure becomes 失败.
                if (ex.Message == "已锁定")
                {
                    ifSucceed = "已锁定";
                }
                else
                {
                    ifSucceed = "失败";
                }
            }
            #endregion

            // Returns 成功, 失败 or 已锁定; exceptions thrown before the try block, such as from
            // JObject.Parse, are not turned into a status.
            return ifSucceed;
        }

        #endregion
    }
}
