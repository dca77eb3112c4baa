/*
 * Builds a paged list of fans with their chat statistics for an embedded Chromium page, and
 * answers a few other JavaScript callbacks from that page. GetRightDetails takes the page's JSON
 * argument, runs GetHistoryExport on a background task, then calls onLoaded_ResultV8History on the
 * form's thread with the rows, total count and first nickname. GetHistoryExport builds extra
 * filter clauses, queries the site's chat SQLite file for fans named in type 8 messages inside a
 * time range, and adds tag and message data to each row. The other handlers convert map
 * coordinates, reply to a fans-info request, and pass audio messages to MsgAudioConverter.
 */
namespace ObviNo.Codes.Bal
{
    using Chromium;
    using Chromium.Event;
    using Chromium.Remote;
    using Chromium.Remote.Event;
    using ObviNo.Codes.Common;
    using ObviNo.Codes.Dal;
    using Net.HtmlUI;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Web;
    using System.Windows.Forms;

    using static DorreBex.Code.BelnoRix;
    /// <summary>
    /// 历史消息业务层
    /// </summary>
    internal partial class HistoryBLL : JSObject
    {
        /// <summary>
        /// 获取历史消息列表
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        JArray GetHistoryExport(string para, out int count)
        {
            // Returned as is, with count 0, when no rows match or any step throws; the catch only
            // logs the message and never rethrows.
            JArray jaHistory = new JArray();
            count = 0;
            try
            {
                JObject joPara = para.ToJObject(true);
                int pageSize = joPara["PageSize"].ToInt(), pageIndex = joPara["PageIndex"].ToInt();
                string txtbKey = joPara["TxtbKeyText"].ToString();
                // TxtbKeyText holds "start|end" and empty parts are dropped, so with fewer than
                // two non-empty parts the [1] index throws and the empty array is returned.
                string[] startEndTime = txtbKey.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                // txtbKey is reused for the end bound; SqlLiteral leaves integers bare, so
                // "1700000000" stays numeric while "abc" becomes 'abc'.
                txtbKey = SqlLiteral(startEndTime[1]);
                string startTime = SqlLiteral(startEndTime[0]);

                string TagName = joPara["TagName"].ToString();
                string GroupTagName = joPara["GroupTagName"].ToString();
                string FansTagName = joPara["FansTagName"].ToString();
                int cbLabelindex = joPara["cbLabelindex"].ToInt();
                string Craeter = joPara["Craeter"].ToString();
                string Provinces = joPara["Provinces"].ToString();
                string Citys = joPara["Citys"].ToString();
                string FansOrderBy = joPara["FansOrderBy"].ToString();
                string cbAescOrDesc = joPara["cbAescOrDesc"].ToString();
                string FansKeyword = joPara["FansKeyword"].ToString();
                string cbKeyType = joPara["cbKeyTypeText"].ToString();
                string cbOrderBy = joPara["cbOrderBy"].ToString();
                string siteSourceTagName = ChatData.GetChatDbPath(PublicData.SiteID + "\\", PublicClass.ChatAndMsgDbFileName);
                // Each clause starts with " and" and is appended right after the IN subquery in
                // both statements, so the page query and the count query apply the same filters.
                string nickNameWhere = "";
                if (TagName.NotNullAndEmpty())
                    nickNameWhere += $" and f.`SubscribeSceneNote` in('{SqlEscape(TagName)}')";
                if (GroupTagName.NotNullAndEmpty())
                    nickNameWhere += $" and f.`Reference` = '{SqlEscape(GroupTagName)}'";
                // Non-admins see only rows whose TagId is linked to the current UserID in
                // admintaguser.
                if (!PublicData.IsAdmin)
                    nickNameWhere += $" and TagId in(select TagId from `admintaguser` where UserID={PublicData.UserID})";
                // The fans table is searched only when a fan filter is set, with cbLabelindex -1
                // meaning no label filter. Page 1 with size 100000000 takes every match, and the
                // nicknames found limit the result. If the search finds nothing, no clause is
                // added.
                if (cbLabelindex != -1 || Craeter.NotNullAndEmpty() || Provinces.NotNullAndEmpty() || Citys.NotNullAndEmpty() || FansOrderBy.NotNullAndEmpty() || cbAescOrDesc.NotNullAndEmpty() || FansKeyword.NotNullAndEmpty() || FansTagName.NotNullAndEmpty())
                {
                    DataTable fans = DaoFans.GetDataPager(out int _, 1, 100000000,
                        TagName, FansTagName, cbLabelindex, Craeter, Provinces, Citys, FansOrderBy, cbAescOrDesc, FansKeyword, "", "", "");

                    if (fans != null && fans.Rows.Count > 0)
                        nickNameWhere +=
                            $" and nickName in('{fans.AsEnumerable().Select(x => SqlEscape(x["nickName"].ToString())).ToListString("','")}')";
                }
                // Admins only: the DataTable from Tools.Retry(cbKeyType) supplies usernames, and
                // an empty result adds an always-false clause so no rows come back.
                if (PublicData.IsAdmin)
                    if (cbKeyType.NotNullAndEmpty())
                    {
                        DataTable users = (DataTable)Tools.Retry(cbKeyType);
                        if (users != null && users.Rows.Count > 0)
                            nickNameWhere += $" and username in('{users.AsEnumerable().Select(x => SqlEscape(x["username"].ToString())).ToListString("','")}')";
                        else
                            nickNameWhere += "and 1!=1";
                    }
                string sqlStr;
                // "地图距离" orders by cre_time ascending and pages again in memory below; any other
                // value orders by actual_time descending. The offset is (pageIndex-1)*pageSize, so
                // page 3 of 20 gives "limit 40, 20". Placeholders {5} to {7} repeat the bounds and
                // filter for the count statement.
                if (cbOrderBy == "地图距离")
                    sqlStr = string.Format(@"SELECT * 
                         from `fans` as f
                         LEFT JOIN `contact` as g
                         ON f.nickName = g.UserName
                         where f.nickName in(
                        SELECT DISTINCT StrContent from `message`
                         where Type = 8 and CreateTime >= {0} and CreateTime <= {1}){2} ORDER BY f.cre_time limit {3}, {4};
                         SELECT count(1) from `fans` as f where f.nickName in(
                    SELECT DISTINCT StrContent from `message`
                     where Type = 8 and CreateTime >= {5} and CreateTime <= {6}){7}; ",
                        startTime, txtbKey, nickNameWhere, (pageIndex - 1) * pageSize, pageSize, startTime, txtbKey, nickNameWhere);
                else
                    sqlStr = string.Format(@"SELECT * 
                         from `fans` as f
                         LEFT JOIN `contact` as g
                         ON f.nickName = g.UserName
                         where f.nickName in(
                        SELECT DISTINCT StrContent from `message`
                         where Type = 8 and CreateTime >= {0} and CreateTime <= {1}){2} ORDER BY f.actual_time desc limit {3}, {4};
                         SELECT count(1) from `fans` as f where f.nickName in(
                    SELECT DISTINCT StrContent from `message`
                     where Type = 8 and CreateTime >= {5} and CreateTime <= {6}){7}; ",
                        startTime, txtbKey, nickNameWhere, (pageIndex - 1) * pageSize, pageSize, startTime, txtbKey, nickNameWhere);

                // Both statements run in one call: table 0 holds the page rows and table 1 holds
                // the single count value.
                DataSet ds = (DataSet)SQLiteExtend.GetSqlDataSet("Data Source=" + siteSourceTagName, sqlStr);
                if (ds != null && ds.Tables.Count >= 2)
                {

                    DataTable dt = ds.Tables[0];
                    DataTable dtc = ds.Tables[1];

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // These columns are filled for each row in the loop below, from the tag
                        // lookup and from the message table.
                        dt.Columns.Add("fansMsgCount", typeof(int));
                        dt.Columns.Add("fansMsgReceivedCount", typeof(int));
                        dt.Columns.Add("fansMsgReceivedLastNum", typeof(string));
                        dt.Columns.Add("Reference", typeof(string));
                        dt.Columns.Add("SubscribeSceneNote", typeof(string));
                        dt.Columns.Add("FansMsgLast", typeof(string));


                        // Messages for every UserName on the page are loaded in one call, then
                        // counted per row in memory instead of one query per fan.
                        DataTable dtChat = DaoChat.GetMsgInfoBySessionids(dt.AsEnumerable().Select(x => x["UserName"].ToString()).ToList());

                        // One query fetches the tag rows for all TagIds on the page, with quotes
                        // escaped inside the IN list.
                        DataTable tags = (DataTable)SQLiteExtend.GetSqlDataTable($"select * from `admintaguser` where TagId in('{dt.AsEnumerable().Select(x => SqlEscape(x["TagId"].ToString())).ToListString("','")}')");


                        foreach (DataRow TABLE in dt.Rows)
                        {
                            if (tags != null)
                            {
                                // DataTable.Select filters in memory; only the first matching tag
                                // row is used.
                                var tagL = tags.Select($"TagId='{TABLE["TagId"]}'");
                                if (tagL.Length != 0)
                                {
                                    string TagNameOfRow = tagL[0]["TagName"].ToString();
                                    string nickName = TABLE["nickName"].ToString();

                                    // A non-empty tag name is put before the nickname, for example
                                    // "VIP,alice". This changed name goes to SetChatDetailMsg and
                                    // is the first-row value that GetRightDetails sends back.
                                    TABLE["nickName"] = TagNameOfRow.NotNullAndEmpty() ? TagNameOfRow + "," + nickName : nickName;
                                    TABLE["SubscribeSceneNote"] = tagL[0]["SubscribeSceneNote"].ToString();
                                    // RestChatSetHttpUrl is read as a JSON array of
                                    // chatId/chatName objects. A note equal to a chatId is shown
                                    // as that chatName, and the last match wins.
                                    if (JsonExtend.RestChatSetHttpUrl.ToJArray(false).Count > 0 && tagL[0]["SubscribeSceneNote"].ToString().NotNullAndEmpty())
                                    {
                                        foreach (JObject jAO in JsonExtend.RestChatSetHttpUrl.ToJArray(false))
                                        {
                                            if (jAO["chatId"].ToString() == tagL[0]["SubscribeSceneNote"].ToString())
                                                TABLE["SubscribeSceneNote"] = jAO["chatName"].ToString();
                                        }
                                    }
                                }
                            }
                            if (dtChat != null)
                            {
                                // Rows match on StrTalker equal to UserName; the received count
                                // keeps only messages with IsSend 0.
                                TABLE["fansMsgCount"] = dtChat.AsEnumerable().Count(p => p["StrTalker"].ToString() == TABLE["UserName"].ToString());
                                TABLE["fansMsgReceivedCount"] = dtChat.AsEnumerable().Count(x => x["IsSend"].ToInt() == 0 && x["StrTalker"].ToString() == TABLE["UserName"].ToString());

                                // Distinct CreateTime values of this fan's messages are joined
                                // with "|", for example "100|250".
                                TABLE["fansMsgReceivedLastNum"] = dtChat.AsEnumerable().Where(x => x["StrTalker"].ToString() == TABLE["UserName"].ToString()).Select(o => o["CreateTime"].ToString()).Distinct().ToListString("|");
                                TABLE["FansMsgLast"] = SetChatDetailMsg(dtChat.AsEnumerable().Where(x => x["StrTalker"].ToString() == TABLE["UserName"].ToString()), TABLE["nickName"].ToString());
                            }
                            else
                            {
                                // When the message lookup returns null, every row gets zero counts
                                // and empty strings, so the JSON keeps the same shape.
                                TABLE["fansMsgCount"] = 0;
                                TABLE["fansMsgReceivedCount"] = 0;
                                TABLE["fansMsgReceivedLastNum"] = "";
                                TABLE["FansMsgLast"] = "";
                            }
                        }

                        DataTable dtN = new DataTable();
                        DataTable dtDistance = new DataTable();
                        dtDistance = dt.Clone();
                        // In the map-distance branch only rows with Sex '男' are kept, and those
                        // rows are paged in memory. Page 2 of size 10 with 25 such rows copies
                        // rows 10 to 19. With only 8 rows, start stays 0 and all 8 are copied.
                        // CopyToDataTable throws when nothing matches, which the catch handles.
                        // Here count is the number of kept rows.
                        if (cbOrderBy == "地图距离")
                        {
                            int start = 0, end = 0;
                            dtN = dt.Select("Sex = '男'").CopyToDataTable();
                            if (dtN?.Rows.Count > (pageIndex - 1) * pageSize)
                                start = (pageIndex - 1) * pageSize;
                            end = pageSize * pageIndex < dtN.Rows.Count ? pageSize * pageIndex : dtN.Rows.Count;
                            for (int j = start; j < end; j++)
                            {
                                dtDistance.ImportRow(dtN.Rows[j]);
                            }
                            jaHistory = dtDistance.ToJsonStrWithDeraultWay().ToJArray(false);
                            count = dtN.Rows.Count;
                        }
                        else
                        {
                            // The other orderings return the SQL page as is, and the total comes
                            // from the count statement.
                            jaHistory = dt.ToJsonStrWithDeraultWay().ToJArray(false);
                            count = dtc.Rows[0][0].ToInt();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Message.Error();
            }
            return jaHistory;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal, so "a'b" becomes
        /// "a''b"; null is returned as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Integer text is parsed invariantly and written back bare, so "-5" or " 42" gives -5 or
        /// 42. Any other text is escaped and wrapped in single quotes.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            long number;
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                return number.ToString(CultureInfo.InvariantCulture);
            return "'" + SqlEscape(value) + "'";
        }

        /// <summary>
        /// 获取左侧列表聊天记录
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void GetRightDetails(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Only a non-empty first argument, the JSON parameter string, starts the query.
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                var para = "";
                para = e.Arguments[0].ToString();

                // The query runs on a task so the V8 handler returns at once, and the result
                // reaches the page through Control_SafeInvoke on pForm.
                Task.Factory.StartNew(() =>
                {
                    JArray jaHistory = GetHistoryExport(para, out int count);
                    var userNameHome = "";
                    if (!jaHistory.IsNullOrEmpty())
                    {
                        // The first row's nickName, which may carry its tag prefix, is sent as the
                        // third argument inside single quotes.
                        userNameHome = jaHistory.FirstOrDefault()["nickName"].ToString();
                    }
                    WinFormExtend.Control_SafeInvoke(pForm as Form,
                        () => HtmlUI.GetContext(HtmlUI._HistoryCtrl).GetBrowser().MainFrame.ExecuteJavaScript(@"onLoaded_ResultV8History(" + jaHistory.ToString() + "," + count + ",'" + userNameHome + "')", string.Empty, 0));
                });
            }
        }

        /// <summary>
        /// 修改粉丝备注
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void UpdateFansInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                var para = "";
                para = e.Arguments[0].ToString();
                // No data is read or written here; the page callback gets count 0.
                Task.Factory.StartNew(() =>
                {
                    int count = 0;

                    WinFormExtend.Control_SafeInvoke(pForm as Form,
                        () => HtmlUI.GetContext(HtmlUI._HistoryCtrl).GetBrowser().MainFrame.ExecuteJavaScript(@"onLoadSuccess_PutDetailByKeyData(" + "" + "," + count + ")", string.Empty, 0));
                });
            }
        }

        #region

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void GetMapInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Arguments 0 and 1 are WGS84 longitude and latitude, converted to BD09 and
                // returned as camelCase JSON with lng11 and lat11. Missing or unparsable arguments
                // end in the catch, which returns an empty string.
                double lng = e.Arguments[0].ToDouble();
                double lat = e.Arguments[1].ToDouble();
                MapConverter.WGS84ToBD09(lng, lat, out double lng11, out double lat11);
                e.SetReturnValue(new { lng11, lat11 }.ToCamelCaseJsonString());
            }
            catch (Exception ex)
            {
                ex.Message.Error();
                e.SetReturnValue((""));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void PlayAudio(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The argument must be a JSON object; its TmpContent and chat path fields go to
            // HandleAudio together with pForm.
            if (e.Arguments != null && e.Arguments.Length > 0 && e.Arguments[0].ToString().NotNullAndEmpty())
            {
                string arg = e.Arguments[0].ToString();
                var obj = arg.ToJObject(true);
                MsgAudioConverter.HandleAudio(obj["TmpContent"].ToString(), obj["WechatChatPath"].ToString(), pForm);
            }
        }
        #endregion
    }
}
