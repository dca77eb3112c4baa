/*
 * Lets the embedded browser page export chat records for a date range to an .xls file by calling
 * the JavaScript function "ExportExcel". The page passes fifteen positional arguments. The handler
 * asks for a save path and tells the page the export has started. It then builds a filtered query
 * over the current site's SQLite database, joining chat rows to visitor rows, and turns each
 * result row into a Chat object whose trails field holds a source label taken from the visitor's
 * trail text. The list, newest first by createtime text, goes to ExcelUtils.ExportToExcel, and a
 * finally block reports the outcome back to the page through window callbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using ZalneZo.Common;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Newtonsoft.Json;

namespace ZalneZo.BusinessLogic
{
    public partial class ExportFrmBLL : JSObject
    {
        /// <summary>
        /// The only state kept. It is used to reach the "frmMain" frame, which runs the progress
        /// and result callbacks.
        /// </summary>
        private frmMain pForm;
        internal ExportFrmBLL(frmMain parentForm)
        {
            pForm = parentForm;
            // The page calls the handler by this registered name. Arguments arrive positionally in
            // e.Arguments.
            this.AddFunction("ExportExcel").Execute += new CfrV8HandlerExecuteEventHandler(ExportExcel);
        }


        /// <summary>
        /// No return value is set on e. All results reach the page through the onExportStart,
        /// onExportFinish and onExportEnd script calls.
        /// </summary>
        async void ExportExcel(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Holds the outcome code sent to onExportEnd. If it stays empty, as when the dialog is
            // cancelled, onExportEnd is not called.
            string r = string.Empty;
            // The try/finally sits inside this check. When the first argument is missing or empty,
            // nothing runs and no callback reaches the page, not even onExportFinish.
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                try
                {

                    // A bad date string throws here. The catch block turns that into the failure
                    // message, and the finally block still reports it.
                    DateTime startTime = DateTime.Parse(e.Arguments[0].ToString());
                    DateTime endTime = DateTime.Parse(e.Arguments[1].ToString());
                    string sendType = e.Arguments[2].ToString();

                    // The agent name is URL-encoded before it is used in the LIKE filter, so
                    // matching is done on the encoded form; for example, a space becomes "+".
                    string agname = HttpUtility.UrlEncode(e.Arguments[3].ToString());
                    string oname = e.Arguments[4].ToString();
                    string vid = e.Arguments[5].ToString();
                    string q = (string)e.Arguments[6].ToString();
                    string replysid = e.Arguments[7].ToString();
                    string mobile = e.Arguments[8].ToString();
                    string convertype = e.Arguments[9].ToString();
                    string ip = e.Arguments[10].ToString();
                    string mark1 = e.Arguments[11].ToString();
                    string mark2 = e.Arguments[12].ToString();
                    string mark4 = e.Arguments[13].ToString();
                    string mark5 = e.Arguments[14].ToString();

                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = "报表文件|*.xls";
                    // The suggested file name carries both dates as yyyyMMdd, for example
                    // 聊天报表_20240101_20240131.xls.
                    sfd.FileName = "聊天报表_" + startTime.ToString("yyyyMMdd") + "_" + endTime.ToString("yyyyMMdd") + ".xls";
                    // If the dialog is cancelled, r stays empty. The finally block then calls only
                    // onExportFinish.
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        pForm.Chromium.Browser.GetFrame("frmMain").ExecuteJavaScript("window.onExportStart();");

                        List<Chat> chattList = new List<Chat>();
                        // The database file is found per site from the current site id, so each
                        // site's chats come from its own robot_users.db.
                        string filepath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "", "/robot_users.db");

                        DataSet ds = new DataSet();
                        using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + filepath))
                        {
                            conn.Open();

                            using (SQLiteTransaction tran = conn.BeginTransaction())
                            {
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    // The WHERE clause is built one condition at a time. Some
                                    // parameters are bound right beside their clause; sendtype,
                                    // agname, oname, vid and mark1 are bound after the command
                                    // text is set, under the same emptiness tests. Any new clause
                                    // needs a matching binding. Both date bounds are inclusive and
                                    // always present.
                                    string strsql = " where a.createtime>=@create and a.createtime<=@end ";
                                    bool hasmark1 = false;
                                    strsql += string.IsNullOrEmpty(sendType) ? "" : " and a.sendtype = @sendtype ";
                                    strsql += string.IsNullOrEmpty(agname) ? "" : " and a.agname like @agname ";
                                    if (!string.IsNullOrEmpty(convertype))
                                    {
                                        strsql += " and a.conver = @conver ";
                                        cmd.Parameters.Add(new SQLiteParameter("@conver", convertype));
                                    }
                                    if (!string.IsNullOrEmpty(ip))
                                    {
                                        strsql += " and (a.ip = @ip or a.unip=@ip) ";
                                        cmd.Parameters.Add(new SQLiteParameter("@ip", ip));
                                    }
                                    if (!string.IsNullOrEmpty(replysid))
                                    {
                                        strsql += " and a.replysid = @replysid ";
                                        cmd.Parameters.Add(new SQLiteParameter("@replysid", replysid));
                                    }
                                    if (!string.IsNullOrEmpty(mobile))
                                    {
                                        strsql += " and a.ismobile = @mobile ";
                                        cmd.Parameters.Add(new SQLiteParameter("@mobile", mobile));
                                    }
                                    if (!string.IsNullOrEmpty(mark4))
                                    {
                                        strsql += " and a.mark4 = @mark4 ";
                                        cmd.Parameters.Add(new SQLiteParameter("@mark4", replysid));
                                    }
                                    if (!string.IsNullOrEmpty(mark5))
                                    {
                                        strsql += " and a.mark5 = @mark5 ";
                                        cmd.Parameters.Add(new SQLiteParameter("@mark5", mobile));
                                    }
                                    // The @vid placeholder added here is bound further down, only
                                    // when vid is non-empty.
                                    strsql += string.IsNullOrEmpty(vid) ? "" : " and a.vid = @vid ";
                                    // A mark2 value of "是" keeps mobile chats only. Any other
                                    // non-empty value keeps non-mobile chats. Both choices also
                                    // exclude sendtype '1', and neither uses a parameter.
                                    if (!string.IsNullOrEmpty(mark2))
                                    {
                                        if (mark2.Equals("是"))
                                        {
                                            strsql += " and a.ismobile = '1' and a.sendtype<>'1' ";
                                        }
                                        else
                                        {
                                            strsql += " and a.ismobile = '0' and a.sendtype<>'1' ";
                                        }
                                    }
                                    // An empty mark1 adds no filter. "全部" keeps rows with a
                                    // non-empty mark1 and binds no parameter. "未标记" matches rows
                                    // whose mark1 equals that value or is NULL. Any other value
                                    // must match exactly. hasmark1 records whether @mark1 must be
                                    // bound.
                                    if (mark1 != "")
                                    {
                                        if (mark1 == "全部")
                                        {
                                            strsql += " and a.mark1<>'' ";
                                        }
                                        else if (mark1 == "未标记")
                                        {
                                            strsql += " and (a.mark1 = @mark1 or a.mark1 is null) ";
                                            hasmark1 = true;
                                        }
                                        else
                                        {
                                            strsql += " and a.mark1 = @mark1 ";
                                            hasmark1 = true;
                                        }
                                    }
                                    // An oname of "1" also matches rows whose oname is NULL or
                                    // empty, so "1" returns rows with '1', NULL or ''. Any other
                                    // non-empty value must match exactly, and an empty value adds
                                    // no filter.
                                    if (oname != "1")
                                    {
                                        strsql += string.IsNullOrEmpty(oname) ? "" : " and a.oname = @oname ";
                                    }
                                    else
                                    {
                                        strsql += string.IsNullOrEmpty(oname) ? "" : " and (a.oname = @oname or a.oname is null or a.oname = '') ";
                                    }
                                    // Grouping by cid leaves one row per conversation id. In
                                    // SQLite, the other selected columns of a group come from one
                                    // of its rows, not from an aggregate.
                                    string groupsql = " group by a.cid ";
                                    string selectsql = "SELECT  a.id,a.sid,a.tick,a.cid,a.keyword, a.viscount, a.createtime,a.endtime,a.ip,a.ipmark,a.nowcusname,a.sermsgcount,a.cusmsgcount,a.vismsgcount,a.ismobile ,a.mark1,a.mark2 ,a.mark4,a.mark5  , b.trails FROM chat as a LEFT JOIN visitor as b ON a.cid=b.cid " + strsql + groupsql + " ";

                                    cmd.CommandText = string.Format(selectsql);
                                    // These two bindings are always added, because the date clause
                                    // is always in the WHERE text.
                                    cmd.Parameters.Add(new SQLiteParameter("@create", PublicClass.Check_DateTime(startTime)));
                                    cmd.Parameters.Add(new SQLiteParameter("@end", PublicClass.Check_DateTime(endTime)));

                                    if (!string.IsNullOrEmpty(sendType))
                                    {
                                        cmd.Parameters.Add(new SQLiteParameter("@sendtype", sendType));
                                    }
                                    if (!string.IsNullOrEmpty(agname))
                                    {
                                        // The % wildcards on both sides make this a substring
                                        // match on the encoded agent name.
                                        cmd.Parameters.Add(new SQLiteParameter("@agname", "%" + agname + "%"));
                                    }
                                    if (!string.IsNullOrEmpty(oname))
                                    {
                                        cmd.Parameters.Add(new SQLiteParameter("@oname", oname));
                                    }
                                    if (!string.IsNullOrEmpty(vid))
                                    {
                                        cmd.Parameters.Add(new SQLiteParameter("@vid", vid));
                                    }
                                    if (hasmark1)
                                    {
                                        cmd.Parameters.Add(new SQLiteParameter("@mark1", mark1));
                                    }

                                    // Filling the DataSet on the open connection runs the query
                                    // and puts the result in its first table.
                                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd);
                                    adapter.Fill(ds);
                                }
                            }
                        }
                        // Every result row becomes one Chat. An empty result leaves chattList
                        // empty, which leads to the "none" outcome.
                        if (ds != null && ds.Tables.Count > 0)
                        {
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                // The source defaults to the application name. Each later matching
                                // check overwrites it, so the last matching key wins. For example,
                                // trails containing "source_key_10" also contain "source_key_1",
                                // but the check for key 10 comes later and gives source_name_10. A
                                // visitor row missing from the LEFT JOIN gives empty trails and
                                // keeps the default.
                                string source = PublicData.Instance.APPName;     //来源
                                string trails = row["trails"].ToString();        //浏览轨迹
                                if (trails.Contains("source_key_1"))
                                {
                                    source = "source_name_1";
                                }
                                if (trails.Contains("source_key_2"))
                                {
                                    source = "source_name_2";
                                }
                                if (trails.Contains("source_key_3"))
                                {
                                    source = "source_name_3";
                                }
                                if (trails.Contains("source_key_4"))
                                {
                                    source = "source_name_4";
                                }
                                if (trails.Contains("source_key_5"))
                                {
                                    source = "source_name_5";
                                }
                                if (trails.Contains("source_key_6"))
                                {
                                    source = "source_name_6";
                                }
                                if (trails.Contains("source_key_7"))
                                {
                                    source = "source_name_7";
                                }
                                if (trails.Contains("source_key_8"))
                                {
                                    source = "source_name_8";
                                }
                                if (trails.Contains("source_key_9"))
                                {
                                    source = "source_name_9";
                                }
                                if (trails.Contains("source_key_10"))
                                {
                                    source = "source_name_10";
                                }
                                // Two different keys lead to the same label here.
                                if (trails.Contains("source_key_11") || trails.Contains("source_key_12"))
                                {
                                    source = "source_name_11";
                                }
                                if (trails.Contains("source_key_13"))
                                {
                                    source = "source_name_12";
                                }
                                // The keyword is stored URL-encoded and is decoded for the report.
                                // An empty result or the text "none" becomes an empty cell.
                                string keyword = HttpUtility.UrlDecode(row["keyword"].ToString());
                                if (string.IsNullOrEmpty(keyword) || keyword == "none")
                                {
                                    keyword = "";
                                }
                                Chat chat = new Chat();
                                chat.id = row["id"].ToString();
                                chat.sid = row["sid"].ToString();
                                chat.tick = row["tick"].ToString();
                                chat.cid = row["cid"].ToString();
                                chat.keyword = keyword;
                                chat.viscount = row["viscount"].ToString();
                                chat.createtime = row["createtime"].ToString();
                                chat.endtime = row["endtime"].ToString();
                                chat.ip = row["ip"].ToString();
                                chat.ipmark = row["ipmark"].ToString();
                                chat.nowcusname = row["nowcusname"].ToString();
                                chat.sermsgcount = row["sermsgcount"].ToString();
                                chat.cusmsgcount = row["cusmsgcount"].ToString();
                                chat.vismsgcount = row["vismsgcount"].ToString();
                                // Only the text "1" becomes "是". Any other value, including NULL,
                                // which reads as empty text, becomes "否".
                                chat.ismobile = row["ismobile"].ToString().Equals("1") ? "是" : "否";
                                chat.mark1 = row["mark1"].ToString();
                                chat.mark2 = row["mark2"].ToString();
                                // A NULL column reads as empty text and so gives "否", the same as
                                // any value other than "1".
                                chat.mark4 = row["mark4"] == null ? "否" : (row["mark4"].ToString().Equals("1") ? "是" : "否");
                                chat.mark5 = row["mark5"].ToString();
                                // The trails field carries the derived source label, not the raw
                                // trail text.
                                chat.trails = source;
                                chattList.Add(chat);
                            }
                        }

                        // The export runs only when at least one row was read. Otherwise no file
                        // is written.
                        if (chattList.Count > 0)
                        {
                            // Sorting is by the createtime text, newest first, using string
                            // comparison. Any non-empty returned string counts as success.
                            string bl = await ExcelUtils.ExportToExcel<Chat>(chattList.OrderByDescending(p => p.createtime).ToList(), "robot_chat", "robot_chat", sfd.FileName);
                            if (!string.IsNullOrEmpty(bl))
                            {
                                r = "success";
                            }
                            else
                            {
                                r = "jsonNull";
                            }

                        }
                        else
                        {
                            // "none" tells the page that the filters matched no chats.
                            r = "none";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is logged and replaced by a user-facing failure message. This
                    // covers argument parsing, database access and the export.
                    MyDebug.debug(ex);
                    r = "报表导出失败,请联系客服";
                }
                finally
                {
                    // This runs on every path through the try, including cancel, no rows and
                    // errors, so the page can always leave its in-progress state.
                    pForm.Chromium.Browser.GetFrame("frmMain").ExecuteJavaScript("window.onExportFinish();");
                    if (!string.IsNullOrEmpty(r))
                    {
                        // JsonConvert wraps r in double quotes, so the page receives a JSON string
                        // literal. For example, success becomes onExportEnd('"success"'), and the
                        // page can parse the argument with JSON.parse.
                        pForm.Chromium.Browser.GetFrame("frmMain").ExecuteJavaScript("window.onExportEnd('" + JsonConvert.SerializeObject(r) + "');");
                    }
                }
            }
        }
    }
}
