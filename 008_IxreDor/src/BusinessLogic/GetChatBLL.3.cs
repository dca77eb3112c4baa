/*
 * Serves chat-history requests from the embedded Chromium page: arguments arrive through
 * CfrV8HandlerExecuteEventArgs, are read from local SQLite files, and go back as JavaScript calls
 * on a named frame. GetChatWithPaging reads one page of session rows and a matching total count
 * from the site's chat database. For each row it looks up the newest Page 1 entry in Chats.db,
 * then passes the list to initChat. GetRightDetailInfo loads one session's messages through
 * GetChatData, renders them with MakeRightHtml and returns the HTML to getRightDetailInfoCallback.
 * SearchCustomsMassDetail is a static lookup that uses the same path helper and shares no state
 * with the others. Every call opens and disposes its own connections, and paths come from static
 * settings in PublicClass and PublicData.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using IxreDor.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Linq;
using System.Runtime.CompilerServices;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using IxreDor.Common;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;

namespace IxreDor.BusinessLogic
{
    /// <summary>
    /// 加载聊天记录
    /// </summary>
    public partial class GetChatBLL: JSObject
    {
        #region 聊天信息查询

        /// <summary>
        /// 获取聊天信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetChatWithPaging(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returns before any database work when the site is flagged past due or isAdmin equals
            // "2", so the page then gets no initChat call at all.
            if (PublicClass.isSitePastDue  || PublicClass.isAdmin=="2") //非管理员不能操作
            { return; }

            // Only argument 0 is checked here, but indexes 1 to 7 are read below. Callers must
            // pass all eight values, or indexing throws before the try block is reached.
            if (e.Arguments != null && e.Arguments.Length > 0 && !String.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                // The dates are parsed with Convert.ToDateTime, and Page and PageSize with
                // int.Parse, inside the try. Malformed text is therefore logged rather than sent
                // back to the page.
                string start_time = e.Arguments[0].ToString();
                string end_time = e.Arguments[1].ToString();
                string Page = e.Arguments[2].ToString();

                string PageSize = e.Arguments[3].ToString();

                string key_word = e.Arguments[4].ToString();//关键词
                string kFROMtype = e.Arguments[5].ToString();//来路
                string ssType = e.Arguments[6].ToString();//搜索类型
                // The timezone text is inserted into the initChat script unchanged, so it must
                // already be a valid JavaScript expression.
                string timezone = e.Arguments[7].ToString();//时区


                List<Model.Chat> chatinfolist = new List<Model.Chat>();

                // Stays 0 if the count query returns no row, so the page then receives an empty
                // list with a total of zero.
                int total_records = 0;
                // The session list and the count are read from this file, which is keyed by
                // currentSiteId. The per-row lookup below uses a different folder key
                // (InitData.WebSiteID) and a fixed file name.
                string dbpath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "Chat", PublicClass.chatAndMsgDbFileName);
                try
                {
                    using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbpath))
                    {
                        conn.Open();
                        // Both the page query and the count query run inside this one transaction,
                        // which is committed only after the count has been read.
                        using (SQLiteTransaction transaction = conn.BeginTransaction())
                        {
                            //查询聊天信息
                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                // The inner query filters Page '0' rows by date range and optional
                                // filters, ordered by Id descending. GROUP BY ticks then collapses
                                // rows that share a ticks value into one, and the outer query
                                // sorts by createtime and takes the page window. Each {n} slot is
                                // filled only when its argument is non-empty, and the parameters
                                // below follow the same checks, so any new filter must change both
                                // places together.
                                cmd.CommandText = string.Format(@"SELECT *
FROM (SELECT * FROM Chat
WHERE Page = '0' AND createtime >= @start_time AND createtime < @end_time {0} {1} {2} order by Id desc)
GROUP BY ticks
ORDER BY createtime desc LIMIT @start_page, @page_size ",
                                        string.IsNullOrEmpty(key_word) ? "" : @" AND keyword like @key_word", //关键字
                                        string.IsNullOrEmpty(kFROMtype) ? "" : @" AND trails like @kFROMtype",  //FROM类型
                                        string.IsNullOrEmpty(ssType) ? "" : @" AND vistype = @ssType" //搜索类型
                                  );


                                SQLiteParameter st = new SQLiteParameter("@start_time", Convert.ToDateTime(start_time));
                                // One day is added so the whole end day is included: an end of
                                // midnight on day D becomes midnight on day D+1, and any
                                // createtime during day D still passes createtime < @end_time.
                                SQLiteParameter et = new SQLiteParameter("@end_time", Convert.ToDateTime(end_time).AddDays(1));
                                // Page is 1-based and becomes the LIMIT offset. For example, Page
                                // 3 with PageSize 20 gives offset (3-1)*20 = 40, so rows 41 to 60
                                // are returned. Page 0 would give a negative offset.
                                SQLiteParameter sp = new SQLiteParameter("@start_page", (int.Parse(Page) - 1) * int.Parse(PageSize));
                                SQLiteParameter pg = new SQLiteParameter("@page_size", PageSize);
                                cmd.Parameters.Add(st);
                                cmd.Parameters.Add(et);
                                cmd.Parameters.Add(sp);
                                cmd.Parameters.Add(pg);

                                // The filter values are bound exactly as received; no wildcard
                                // characters are added, so LIKE matches only what the caller put
                                // in the text.
                                if (!String.IsNullOrEmpty(key_word))
                                {
                                    SQLiteParameter p = new SQLiteParameter("@key_word", key_word);
                                    cmd.Parameters.Add(p);
                                }
                                if (!String.IsNullOrEmpty(kFROMtype))
                                {
                                    SQLiteParameter p = new SQLiteParameter("@kFROMtype", kFROMtype);//来路类型
                                    cmd.Parameters.Add(p);
                                }
                                if (!String.IsNullOrEmpty(ssType))
                                {
                                    SQLiteParameter p = new SQLiteParameter("@ssType", ssType);//搜索类型
                                    cmd.Parameters.Add(p);
                                }

                                // A second connection is opened and closed for every row of this
                                // reader. One page of N sessions therefore costs N extra opens of
                                // Chats.db while the outer reader stays open.
                                using (SQLiteDataReader reader = cmd.ExecuteReader())
                                {

                                    //循环访客聊天信息
                                    while (reader.Read())
                                    {
                                        // Reset for each outer row. It decides below whether this
                                        // session has already been added from the lookup or still
                                        // needs the fallback entry.
                                        bool haschat = false;
                                        string dbpath2 = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + "Chat", "Chats.db");
                                        using (SQLiteConnection conn2 = new SQLiteConnection("Data Source=" + dbpath2))
                                        {
                                            conn2.Open();
                                            using (SQLiteTransaction transaction2 = conn2.BeginTransaction())
                                            {

                                                //查询聊天信息
                                                using (SQLiteCommand cmd2 = new SQLiteCommand(conn2))
                                                {
                                                    // LIMIT 0,1 returns at most the newest Page 1 row.
                                                    // When the session's cid is empty no cid condition
                                                    // is added, so the newest Page 1 row of the whole
                                                    // table is used.
                                                    cmd2.CommandText = string.Format(@"select cid,Content,crtime,vistype,name,viscount from Chat 
where Page=1 {0} order by crtime desc LIMIT 0,1",
                                                        string.IsNullOrEmpty(reader["cid"].ToString()) ? "" : "AND cid = @cid"
                                                    );


                                                    if (!String.IsNullOrEmpty(reader["cid"].ToString()))
                                                    {
                                                        SQLiteParameter p = new SQLiteParameter("@cid", reader["cid"].ToString());
                                                        cmd2.Parameters.Add(p);
                                                    }
                                                    using (SQLiteDataReader reader2 = cmd2.ExecuteReader())
                                                    {
                                                        // This loop runs at most once because of the LIMIT.
                                                        // Together with the fallback below, each outer row
                                                        // adds exactly one Chat to the list.
                                                        while (reader2.Read())
                                                        {
                                                            Model.Chat no = new Model.Chat();
                                                            no.id = reader["id"].ToString();
                                                            no.sid = reader["sid"].ToString();
                                                            no.tick = reader["ticks"].ToString();
                                                            no.cid = reader["cid"].ToString();
                                                            no.keyword = reader["keyword"].ToString();
                                                            no.createtime = reader["createtime"].ToString();
                                                            no.endtime = reader["endtime"].ToString();

                                                            no.ip = reader["ip"].ToString();
                                                            no.ipmark = reader["ipmark"].ToString();
                                                            no.trails = reader["trails"].ToString();
                                                            no.nowcusname = reader["nowcusname"].ToString();

                                                            no.cusmsgcount = reader["CusMsgCount"].ToString();
                                                            no.vismsgcount = reader["VisMsgCount"].ToString();
                                                            // viscount is the only field taken from the lookup
                                                            // row; every other field comes from the session row.
                                                            no.viscount = reader2["viscount"].ToString();
                                                            no.lr_sid = reader["lr_sid"].ToString();
                                                            no.lr_cid = reader["lr_cid"].ToString();

                                                            chatinfolist.Add(no);
                                                            haschat = true;
                                                        }
                                                        // With no matching Page 1 row, the session is still
                                                        // listed and its visit count comes from the session
                                                        // row's own VisCount column.
                                                        if (!haschat)
                                                        {
                                                            Model.Chat no = new Model.Chat();
                                                            no.id = reader["id"].ToString();
                                                            no.sid = reader["sid"].ToString();
                                                            no.tick = reader["ticks"].ToString();
                                                            no.cid = reader["cid"].ToString();
                                                            no.keyword = reader["keyword"].ToString();
                                                            no.createtime = reader["createtime"].ToString();
                                                            no.endtime = reader["endtime"].ToString();

                                                            no.ip = reader["ip"].ToString();
                                                            no.ipmark = reader["ipmark"].ToString();
                                                            no.trails = reader["trails"].ToString();
                                                            no.nowcusname = reader["nowcusname"].ToString();

                                                            no.cusmsgcount = reader["CusMsgCount"].ToString();
                                                            no.vismsgcount = reader["VisMsgCount"].ToString();
                                                            no.viscount = reader["VisCount"].ToString();
                                                            no.lr_sid = reader["lr_sid"].ToString();
                                                            no.lr_cid = reader["lr_cid"].ToString();

                                                            chatinfolist.Add(no);

                                                        }
                                                    }
                                                }
                                                // The transaction only wraps reads, so committing
                                                // just ends it before the connection is disposed.
                                                transaction2.Commit();
                                            }
                                        }
                                    }
                                }
                            }

                            //查询记录总数
                            using (SQLiteCommand cmd = new SQLiteCommand(conn))
                            {
                                // Uses the same filters as the page query but no LIMIT, and counts
                                // the groups produced by GROUP BY ticks. For example, 45 distinct
                                // ticks values with PageSize 20 gives a total of 45, which the
                                // page can split into 3 pages.
                                cmd.CommandText = string.Format(@"SELECT count(1) viscount 
FROM (SELECT * FROM Chat
WHERE Page = '0' AND createtime >= @start_time AND createtime < @end_time {0} {1} {2} group by ticks)",
                                        string.IsNullOrEmpty(key_word) ? "" : @" AND keyword like @key_word", //关键字
                                        string.IsNullOrEmpty(kFROMtype) ? "" : @" AND trails like @kFROMtype",  //FROM类型
                                        string.IsNullOrEmpty(ssType) ? "" : @" AND vistype = @ssType" //搜索类型
                                  );

                                // Parameters cannot be shared across commands, so the date bounds
                                // are built again with the same one-day extension as above.
                                SQLiteParameter st = new SQLiteParameter("@start_time", Convert.ToDateTime(start_time));
                                SQLiteParameter et = new SQLiteParameter("@end_time", Convert.ToDateTime(end_time).AddDays(1));
                                cmd.Parameters.Add(st);
                                cmd.Parameters.Add(et);

                                if (!String.IsNullOrEmpty(key_word))
                                {
                                    SQLiteParameter p = new SQLiteParameter("@key_word", key_word);
                                    cmd.Parameters.Add(p);
                                }

                                if (!String.IsNullOrEmpty(kFROMtype))
                                {
                                    SQLiteParameter p = new SQLiteParameter("@kFROMtype", kFROMtype);
                                    cmd.Parameters.Add(p);
                                }

                                if (!String.IsNullOrEmpty(ssType))
                                {
                                    SQLiteParameter p = new SQLiteParameter("@ssType", ssType);
                                    cmd.Parameters.Add(p);
                                }

                                using (SQLiteDataReader reader = cmd.ExecuteReader())
                                {
                                    // count() returns a single row, so this loop assigns the total
                                    // once.
                                    while (reader.Read())
                                    {
                                        total_records = int.Parse(reader["viscount"].ToString());//总记录数
                                    }
                                }
                                transaction.Commit();
                            }
                        }
                    }

                    // Reached only if both queries succeed. The list is serialized as JSON, and
                    // the total, timezone, Page and PageSize are placed into the script as raw
                    // text, in the argument order initChat expects.
                    pForm.Chromium.Browser.GetFrame("page").ExecuteJavaScript($@" initChat({JsonConvert.SerializeObject(chatinfolist)},{total_records.ToString()},{timezone},{Page},{PageSize});");
                }
                catch (Exception ex)
                {
                    // On any failure the error is only logged, so the page keeps its previous
                    // state and initChat is not called.
                    ErrorLog.AddDebug("载入聊天数据失败", ex);
                }


            }
        }


        #endregion

        #region 右侧详情

        /// <summary>
        /// 获取右侧信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void GetRightDetailInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Argument 0 is the session's cid. An empty or missing value ends the call without any
            // callback to the page.
            if (e.Arguments != null && e.Arguments.Length > 0 && e.Arguments[0] != null && !String.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                string sid = e.Arguments[0].ToString();

                //左侧html和 js
                var leftlistchatinfo = GetChatData(sid);

                string result_html = MakeRightHtml.MakeChatHtml(leftlistchatinfo);

                string jsc = "";
                // A null render result is sent as an empty string, so the page always receives a
                // string argument once this point is reached.
                if (result_html != null)
                {
                    jsc = "getRightDetailInfoCallback(" + JsonConvert.SerializeObject(result_html) + ");";
                }
                else jsc = "getRightDetailInfoCallback(\"\");";
                // The HTML goes back to the page in the frame where its other session callbacks land.
                pForm.Chromium.Browser.GetFrame("mainframe").ExecuteJavaScript(jsc);
            }
        }

        /// <summary>
        /// 获取客户库详情
        /// </summary>
        /// <param name="cid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Model.Jsons.CustomsMass.CustomsDetailMassModel> SearchCustomsMassDetail(string cid)
        {
            // The caller must tell the two outcomes apart: the list is empty when nothing matches,
            // and the method returns null when any exception occurs.
            List<Model.Jsons.CustomsMass.CustomsDetailMassModel> CustomsMassDetails = new List<Model.Jsons.CustomsMass.CustomsDetailMassModel>();

            try
            {

                // Reads the clients database file in the site folder keyed by currentSiteId. No
                // transaction is opened because only one read runs.
                string dbpath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "Chat", PublicClass.clientsDbFileName);


                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + dbpath))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {

                        // Returns the newest 500 Page '1' rows for this cid at most, in descending
                        // crtime order.
                        cmd.CommandText = string.Format(@"select * from chat where cid = @cid and page = '1' order by crtime desc limit 0,500");
                        cmd.Parameters.Add(new SQLiteParameter("@cid", cid));


                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {

                            //循环数据
                            while (reader.Read())
                            {
                                Model.Jsons.CustomsMass.CustomsDetailMassModel CustomsMassDetail = new Model.Jsons.CustomsMass.CustomsDetailMassModel();
                                CustomsMassDetail.cid = reader["cid"].ToString();
                                CustomsMassDetail.crtime = reader["crtime"].ToString();
                                CustomsMassDetail.content = reader["content"].ToString();
                                CustomsMassDetail.vistype = reader["vistype"].ToString();
                                CustomsMassDetail.ticks = reader["ticks"].ToString();
                                CustomsMassDetails.Add(CustomsMassDetail);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Returning null means a partly filled list is never handed back after an error.
                ErrorLog.AddDebug("根据id查客户库失败", ex);
                return null;
            }

            return CustomsMassDetails;
        }



        /// <summary>
        /// 获取左侧消息集合
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<Model.Jsons.MakeRightHtml.MakeChatHtmlModel> GetChatData(string sid)
        {

            // This is the same site folder as the per-row lookup in GetChatWithPaging, keyed by
            // InitData.WebSiteID.
            string chatfilename = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + "Chat", "chats.db");
            List<Model.Jsons.MakeRightHtml.MakeChatHtmlModel> leftlistchatinfo = new List<Model.Jsons.MakeRightHtml.MakeChatHtmlModel>();

            //左侧
            try
            {
                using (SQLiteConnection conn2 = new SQLiteConnection("Data Source=" + chatfilename))
                {
                    conn2.Open();
                    using (SQLiteTransaction transaction2 = conn2.BeginTransaction())
                    {
                        using (SQLiteCommand cmd2 = new SQLiteCommand(conn2))
                        {

                            // A single parameter is bound inside IN, so sid is compared as one
                            // value and the condition acts like cid = @sid. Rows come back newest
                            // first by crtime.
                            cmd2.CommandText = string.Format(@"SELECT  * from Chat WHERE cid in (@sid) order by crtime desc");
                            cmd2.Parameters.Add(new SQLiteParameter("@sid", sid));

                            using (SQLiteDataReader reader2 = cmd2.ExecuteReader())
                            {

                                while (reader2.Read())
                                {
                                    Model.Jsons.MakeRightHtml.MakeChatHtmlModel model2 = new Model.Jsons.MakeRightHtml.MakeChatHtmlModel();

                                    model2.Time = reader2["createtime"].ToString();//时间
                                    // Type and MsgType are both read from the Page column, once
                                    // through Convert.ToInt32 and once by parsing its text. A
                                    // value that is not a whole number throws and is handled by
                                    // the catch below.
                                    model2.Type = Convert.ToInt32(reader2["Page"]);//是否为客户的消息？ 0 =>客户发送 1 =>客服发送
                                    model2.Message = reader2["content"].ToString();//内容
                                    model2.VisitorName = reader2["name"].ToString();//客户姓名
                                    model2.ServiceName = reader2["his_service"].ToString();//历史客服昵称
                                    model2.MsgType = int.Parse(reader2["page"].ToString());//类型病数据库为推荐类型
                                    model2.SWTUserName = reader2["lr_name"].ToString();//带来人昵称

                                    leftlistchatinfo.Add(model2);
                                }
                            }

                        }
                        // The transaction only wraps one read; committing ends it before the
                        // connection is disposed.
                        transaction2.Commit();
                    }
                }

                return leftlistchatinfo;
            }
            catch (Exception msg)
            {
                ErrorLog.AddDebug("加载聊天数据失败", msg);
                // Rethrowing keeps the original stack trace after logging and hands the failure to
                // GetRightDetailInfo instead of returning an empty list.
                throw;
            }
        }



        #endregion
    }
}
