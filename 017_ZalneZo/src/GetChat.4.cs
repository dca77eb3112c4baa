/*
 * Runs a paged, filtered search over the local chat history database and sends the result to the
 * HTML front end. AsynGetChatWithPagingNew reads a JSON array of filter values and builds one
 * WHERE clause. Three SQL statements reuse that clause: a count, the requested page, and the
 * messages quoted by matching rows. It merges the quoted rows into the page, can keep only senders
 * who belong to given groups, and maps each row to a Chat. It also builds the visible column list,
 * then calls insertAndbindDataHistory with status "2" on success or "0" on failure, and then with
 * "-1".
 */
using ZalneZo.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ZalneZo
{
    public partial class GetChat : JSObject
    {
        /// <summary>
        /// Expects para to be the text of a JSON array holding at least 19 values in a fixed order.
        /// The results go only through the insertAndbindDataHistory callback, never through a
        /// return value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynGetChatWithPagingNew(object para)
        {
            // Parsing happens before the try, so malformed input throws out of the method and
            // sends neither the "0" nor the "-1" callback.
            JArray objects = JArray.Parse(para.ToString());
            try
            {
                try
                {
                    // Each value is read by position. An array shorter than 19 entries throws
                    // here, and the catch below turns that into the "0" reply.
                    string StartTime = objects[0].ToString();
                    string EndTime = objects[1].ToString();
                    // index is a 1-based page number and PageSize is the number of rows per page.
                    // Both are converted to integers further down.
                    string index = objects[2].ToString();
                    string PageSize = objects[3].ToString();
                    string SessionID = objects[4].ToString();
                    string keyword = objects[5].ToString().Trim();
                    string ChatType = objects[6].ToString();
                    string MemberId = objects[7].ToString();
                    // requestIndex is not used for filtering. It is copied unchanged into the
                    // success reply, so the caller can tell which request the reply answers.
                    string requestIndex = objects[8].ToString();
                    string fromId = objects[9].ToString();
                    string receiver = objects[10].ToString();
                    string bizType = objects[11].ToString();
                    string msgType = objects[12].ToString();
                    string sendType = objects[13].ToString();
                    string type = objects[14].ToString();
                    string custFieldName = objects[15].ToString();
                    string custFieldValues = objects[16].ToString();
                    string groupIds = objects[17].ToString();
                    string msgids = objects[18].ToString();
                    List<Chat> resultList = new List<Chat>();
                    string TotalCount = "69";
                    GetDta(StartTime, EndTime, SessionID, keyword, ChatType, MemberId, fromId, receiver, bizType, msgType, type, sendType);
                    // The database file is resolved for the current site, so each site searches
                    // its own history.db.
                    string dbFile = "Data Source=" + CoreHelper.GetMessageDBPath(PublicClass.currentSiteId, "history.db");
                    DataSet dataSet = new DataSet();
                    // The second and third statements select this same column list, so their
                    // tables share a schema and can be merged later.
                    string fields = @"m.chatid, m.userid, m.siteid, m.msgtime, m.sessionid, m.chatcontent, m.msgtype, m.isactive, m.biztype, m.sendtype, m.chatcontent1,
                             m.fromid, m.fromname, m.receiver, m.receivername, u.nickname, u.alias, u.avatarformat, u.hasavatar, m.chanttype, u.remark";
                    string sql = "";
                    using (SQLiteConnection conn = new SQLiteConnection(dbFile))
                    {
                        conn.Open();
                        using (SQLiteTransaction tran = conn.BeginTransaction())
                        {
                            using (SQLiteCommand command = new SQLiteCommand(conn))
                            {
                                // Both time bounds are inclusive. Each optional filter adds its
                                // clause only when its value is non-empty, and its parameter is
                                // added here or after the SQL is assembled. All three statements
                                // use this one clause and the one parameter set.
                                string where = " where m.msgtime>=@msgtime and m.msgtime<=@endtime";
                                where += string.IsNullOrEmpty(SessionID) ? "" : " and m.sessionid=@sessionid";
                                where += string.IsNullOrEmpty(keyword) ? "" : " and (m.chatcontent like @keyword or m.chatcontent1 like @keyword)";
                                if (!string.IsNullOrEmpty(bizType))
                                {
                                    where += " and m.biztype=@biztype";
                                    command.Parameters.Add(new SQLiteParameter("@biztype", bizType));
                                }
                                if (!string.IsNullOrEmpty(msgType))
                                {
                                    where += " and m.msgtype=@msgtype";
                                    command.Parameters.Add(new SQLiteParameter("@msgtype", msgType));
                                }
                                if (!string.IsNullOrEmpty(fromId))
                                {
                                    where += " and m.fromid=@fromid";
                                    command.Parameters.Add(new SQLiteParameter("@fromid", fromId));
                                }
                                if (!string.IsNullOrEmpty(receiver))
                                {
                                    where += " and m.receiver=@receiver";
                                    command.Parameters.Add(new SQLiteParameter("@receiver", receiver));
                                }
                                if (!string.IsNullOrEmpty(custFieldName))
                                {
                                    where += " and m.userid=@userid";
                                    command.Parameters.Add(new SQLiteParameter("@userid", fromId));
                                }
                                if (!string.IsNullOrEmpty(custFieldValues))
                                {
                                    where += " and m.userid<>@touserid";
                                    command.Parameters.Add(new SQLiteParameter("@touserid", receiver));
                                }
                                where += string.IsNullOrEmpty(MemberId) ? "" : " and (m.fromid=@memberid or m.receiver=@memberid)";
                                if (!string.IsNullOrEmpty(type))
                                {
                                    if (type == "69")
                                        where += " and m.isactive=1";
                                    else
                                        where += " and m.isactive=0";
                                }
                                // A comma-separated id list becomes numbered parameters. For
                                // example, "12,'15'" gives "in (@msgid0,@msgid1)" with the values
                                // 12 and 15.
                                if (!string.IsNullOrEmpty(msgids))
                                {
                                    where += " and m.chatid in (" + AddListParameters(command, "@msgid", msgids) + ")";
                                }
                                // The value "all" accepts any sendtype of 0 or more. Any other
                                // non-empty value is treated as a comma-separated list for an IN
                                // clause.
                                if (sendType != "")
                                {
                                    if (sendType == "all")
                                        where += " and m.sendtype>=0";
                                    else
                                        where += " and m.sendtype in (" + AddListParameters(command, "@sendtype", sendType) + ")";
                                }
                                // An empty ChatType adds no filter. "1" matches chanttype values
                                // at or above the parameter, and any other value needs an exact
                                // match.
                                if (ChatType != "1")
                                    where += string.IsNullOrEmpty(ChatType) ? "" : " and m.chanttype=@chattype";
                                else
                                    where += string.IsNullOrEmpty(ChatType) ? "" : " and m.chanttype>=@chattype";
                                // SQLite's "limit offset,count" form. The ordering and paging
                                // apply only to the second statement, so the newest messages come
                                // first.
                                string order = " order by m.msgtime desc limit @pageindex,@pagesize";
                                // The first statement counts every matching row in the range, not
                                // just the rows on the requested page.
                                sql = "select count(1) as TotalCount from historymessage m" + where + ";";
                                sql = sql + "select " + fields + " from historymessage m left join member u on m.userid=u.userid" + where + order + ";";
                                // Fetches messages whose chatid is the quoteid of any matching
                                // row, across the whole filter and not only the current page. Rows
                                // that already match the filter are excluded, so nothing is
                                // fetched twice.
                                sql = sql + "select " + fields + " from historymessage m left join member u on m.userid=u.userid where m.chatid in (select m.quoteid from historymessage m" + where + ") and m.chatid not in (select m.chatid from historymessage m" + where + ");";
                                command.CommandText = string.Format(sql, new object[0]);
                                command.Parameters.Add(new SQLiteParameter("@msgtime", Convert.ToDateTime(StartTime)));
                                command.Parameters.Add(new SQLiteParameter("@endtime", Convert.ToDateTime(EndTime)));
                                // Converts the page number into a row offset. For example, index 3
                                // with PageSize 20 gives (3-1)*20 = 40, so the page is rows 41 to
                                // 60.
                                command.Parameters.Add(new SQLiteParameter("@pageindex", (Convert.ToInt32(index) - 1) * Convert.ToInt32(PageSize)));
                                command.Parameters.Add(new SQLiteParameter("@pagesize", PageSize));
                                if (!string.IsNullOrEmpty(SessionID))
                                {
                                    command.Parameters.Add(new SQLiteParameter("@sessionid", SessionID));
                                }
                                if (!string.IsNullOrEmpty(keyword))
                                {
                                    // The keyword is wrapped in % wildcards, so it matches
                                    // anywhere inside either content column.
                                    command.Parameters.Add(new SQLiteParameter("@keyword", "%" + keyword + "%"));
                                }
                                if (!string.IsNullOrEmpty(ChatType))
                                {
                                    command.Parameters.Add(new SQLiteParameter("@chattype", ChatType));
                                }
                                if (!string.IsNullOrEmpty(MemberId))
                                {
                                    command.Parameters.Add(new SQLiteParameter("@memberid", MemberId));
                                }
                                SQLiteDataAdapter sda = new SQLiteDataAdapter(command);
                                // The command text holds three statements, so Fill creates
                                // Tables[0] (count), Tables[1] (page) and Tables[2] (quoted
                                // messages).
                                sda.Fill(dataSet);
                            }
                        }
                    }
                    if (dataSet != null && dataSet.Tables[2].Rows.Count > 0)
                    {
                        if (dataSet.Tables[2].Rows.Count > 0)
                        {
                            // Appends the quoted messages to the page table, so they are returned
                            // together with the page rows.
                            dataSet.Tables[1].Merge(dataSet.Tables[2]);
                        }
                        // The total grows by the number of quoted rows. For example, 57 matches
                        // plus 3 quoted messages gives 60.
                        dataSet.Tables[0].Rows[0]["TotalCount"] = (Convert.ToInt32(dataSet.Tables[0].Rows[0]["TotalCount"]) + dataSet.Tables[2].Rows.Count).ToString();
                    }
                    if (dataSet != null && dataSet.Tables.Count > 1)
                    {
                        TotalCount = dataSet.Tables[0].Rows[0]["TotalCount"].ToString();
                        string AvatarUrl = "default-user.jpg";
                        string default_kehu = "default-guest.jpg";
                        // When group ids are given, each row is kept only if its user belongs to
                        // one of those groups. That takes one lookup query per row.
                        if (groupIds.Length > 0)
                        {
                            using (SQLiteConnection conn = new SQLiteConnection(dbFile))
                            {
                                conn.Open();
                                using (SQLiteTransaction tran = conn.BeginTransaction())
                                {
                                    using (SQLiteCommand command = new SQLiteCommand(conn))
                                    {
                                        foreach (DataRow dr in dataSet.Tables[1].Rows)
                                        {
                                            bool isExist = false;
                                            // The same command is reused for every row. Clearing
                                            // first stops the @groupid and @userid parameters from
                                            // piling up, and AddListParameters adds the group
                                            // parameters again each time.
                                            command.Parameters.Clear();
                                            command.CommandText = "select avatar from member where userid=@userid and groupid in (" + AddListParameters(command, "@groupid", groupIds) + ")";
                                            command.Parameters.Add(new SQLiteParameter("@userid", dr["userid"].ToString()));
                                            using (SQLiteDataReader dataReader = command.ExecuteReader())
                                            {
                                                if (dataReader.Read())
                                                {
                                                    isExist = true;
                                                }
                                            }
                                            // A row whose userid has no member record in any
                                            // listed group is dropped from the result.
                                            if (isExist == false)
                                            { continue; }
                                            Chat ch = new Chat();
                                            ch.id = dr["chatid"].ToString();
                                            ch.userId = dr["userid"].ToString();
                                            ch.siteid = dr["siteid"].ToString();
                                            ch.msgTime = dr["msgtime"].ToString();
                                            ch.sessionId = dr["sessionid"].ToString();
                                            ch.chatContent = dr["chatcontent"].ToString();
                                            ch.msgType = dr["msgtype"].ToString();
                                            ch.isActive = dr["isactive"].ToString();
                                            ch.bizType = dr["biztype"].ToString();
                                            ch.sendtype = dr["sendtype"].ToString();
                                            ch.chatContent1 = dr["chatcontent1"].ToString();
                                            ch.fromId = dr["fromid"].ToString();
                                            ch.fromName = dr["fromname"].ToString();
                                            ch.receiver = dr["receiver"].ToString();
                                            ch.receiverName = dr["receivername"].ToString();
                                            ch.nickName = dr["nickname"].ToString();
                                            ch.alias = dr["alias"].ToString();
                                            ch.avatarformat = dr["avatarformat"].ToString();
                                            // A hasavatar value of "1" gives the user image, and
                                            // anything else gives the guest image. A database NULL
                                            // turns into an empty string, so it also gives the
                                            // guest image.
                                            ch.avatar = dr["hasavatar"] == null ? default_kehu : dr["hasavatar"].ToString() == "1" ? AvatarUrl : default_kehu;
                                            ch.chanttype = dr["chanttype"].ToString();
                                            ch.remark = dr["remark"].ToString();
                                            resultList.Add(ch);
                                        }

                                        // With the group filter on, the reported total becomes the
                                        // number of rows kept from this page (including quoted
                                        // rows), not the database count.
                                        TotalCount = resultList.Count().ToString();
                                    }
                                    tran.Commit();
                                }
                            }
                        }
                        else
                        {
                            // Without group ids, every page row and every merged quoted row
                            // becomes a Chat.
                            foreach (DataRow dr in dataSet.Tables[1].Rows)
                            {
                                Chat ch = new Chat();
                                ch.id = dr["chatid"].ToString();
                                ch.userId = dr["userid"].ToString();
                                ch.siteid = dr["siteid"].ToString();
                                ch.msgTime = dr["msgtime"].ToString();
                                ch.sessionId = dr["sessionid"].ToString();
                                ch.chatContent = dr["chatcontent"].ToString();
                                ch.msgType = dr["msgtype"].ToString();
                                ch.isActive = dr["isactive"].ToString();
                                ch.bizType = dr["biztype"].ToString();
                                ch.sendtype = dr["sendtype"].ToString();
                                ch.chatContent1 = dr["chatcontent1"].ToString();
                                ch.fromId = dr["fromid"].ToString();
                                ch.fromName = dr["fromname"].ToString();
                                ch.receiver = dr["receiver"].ToString();
                                ch.receiverName = dr["receivername"].ToString();
                                ch.nickName = dr["nickname"].ToString();
                                ch.alias = dr["alias"].ToString();
                                ch.avatarformat = dr["avatarformat"].ToString();
                                ch.avatar = dr["hasavatar"] == null ? default_kehu : dr["hasavatar"].ToString() == "1" ? AvatarUrl : default_kehu;
                                ch.chanttype = dr["chanttype"].ToString();
                                ch.remark = dr["remark"].ToString();
                                resultList.Add(ch);
                            }
                        }
                    }
                    resultList = resultList.Select(item =>
                    {
                        return item;
                    }).ToList();
                    // Builds the column descriptions for the front end. A Chat property becomes a
                    // column only when a config entry has the same key and ShowInChatRecord set.
                    PropertyInfo[] jsOneCustomerProps = typeof(Chat).GetProperties();
                    ReportXMLModel rpCustomerConfig = new ReportXMLModel();
                    List<HistoryMainTableColumn> oneCustomer = new List<HistoryMainTableColumn>();
                    for (int j = 0; j < jsOneCustomerProps.Length; j++)
                    {
                        for (int k = 0; k < rpCustomerConfig.ColumnList.Count; k++)
                        {
                            if (jsOneCustomerProps[j].Name == rpCustomerConfig.ColumnList[k].Key && rpCustomerConfig.ColumnList[k].ShowInChatRecord == true)
                            {
                                // The chanttype column is shown only under the zh-CN and zh-TW UI
                                // cultures.
                                if (Thread.CurrentThread.CurrentUICulture.Name != "zh-CN" && Thread.CurrentThread.CurrentUICulture.Name != "zh-TW" && rpCustomerConfig.ColumnList[k].Key == "chanttype")
                                    continue;
                                // The column title comes from the property's TitleAttrbute. A
                                // matching property without that attribute makes the cast yield
                                // null, and reading Value then throws into the catch.
                                oneCustomer.Add(new HistoryMainTableColumn()
                                {
                                    Key = rpCustomerConfig.ColumnList[k].Key,
                                    Title = ((TitleAttrbute)jsOneCustomerProps[j].GetCustomAttributes(true).FirstOrDefault(item => item is TitleAttrbute)).Value,
                                    Valtype = "string",
                                    Sort = rpCustomerConfig.ColumnList[k].Sort,
                                });
                            }
                        }
                    }
                    // Columns are ordered by their configured Sort value, whatever order the
                    // properties were found in.
                    oneCustomer = oneCustomer.OrderBy(a => a.Sort).ToList();
                    // The reply is a JSON array of the form ["2", chats, total, requestIndex,
                    // columns]. The total and requestIndex are inserted as raw text, not
                    // serialized.
                    this.MainForm.Invoke("insertAndbindDataHistory",
                        new object[] {
                       ("[\"2\"," + JsonConvert.SerializeObject(resultList) + "," + TotalCount.ToString() + "," + requestIndex + "," + JsonConvert.SerializeObject(oneCustomer) + "]"),
                    });
                }
                catch (Exception ex)
                {
                    LogError(ex);
                    // On any failure inside the try, the front end gets status "0" with the
                    // configured error message instead of data.
                    MainForm.Invoke("insertAndbindDataHistory", new object[] { "[\"0\"," + JsonConvert.SerializeObject(Program.hintmsg.error) + "]" });
                }
            }
            finally
            {
                // Status "-1" is sent after both success and failure, which tells the front end
                // the request has finished.
                MainForm.Invoke("insertAndbindDataHistory", new object[] { "[\"-1\",\"\"]" });
            }
        }

        /// <summary>
        /// Splits a comma-separated string into one parameter per item, adds the parameters to the
        /// command, and returns their names joined for an IN clause. An empty string still yields
        /// one parameter holding an empty value.
        /// </summary>
        private static string AddListParameters(SQLiteCommand command, string prefix, string values)
        {
            List<string> names = new List<string>();
            string[] items = values.Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string name = prefix + i;
                // Surrounding spaces and single quotes are removed, so " 'a'" and "a" bind the
                // same value.
                command.Parameters.Add(new SQLiteParameter(name, items[i].Trim().Trim('\'')));
                names.Add(name);
            }
            // For prefix "@sendtype" and values "1,2", this returns "@sendtype0,@sendtype1".
            return string.Join(",", names.ToArray());
        }
    }
}
