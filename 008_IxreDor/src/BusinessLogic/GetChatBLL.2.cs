/*
 * Reads chat history, unread chat rows and consultation trails from a local SQLite database, and
 * handles two script calls from the embedded browser: playing audio and opening a return-visit
 * session. The four static query methods build the same database path from the user's Documents
 * folder, the site id and the PublicClass names. They pass SQL text to
 * SQLiteDataHelper.QueryCommand and return its DataTable. ReturnVisit loads the cached visitor
 * through GetArchive, which reads a separate clients database, sends it to
 * ServiceHelper.OpenClient, and reports the JSON reply by running script in the iframe2 frame.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model;
using IxreDor.Model.Jsons;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Data;
using System.Data.OleDb;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Collections.Concurrent;
using System.Data.SqlClient;

namespace IxreDor.BusinessLogic
{
    public partial class GetChatBLL : JSObject
    {
        /// <summary>
        /// 历史聊天
        /// </summary>
        /// <param name="btime"></param>
        /// <param name="etime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DataTable GetSwtHistoryData(string btime, string etime)
        {
            // The path is Documents\TordeLio\<WebSiteID>\<swtHistoryDBName>.db, the same file used
            // by the trail and talk queries below.
            string dbloaction = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TordeLio\\" + PublicData.Instance.InitData.WebSiteID + "\\" + PublicClass.swtHistoryDBName + ".db";
            // FailIfMissing=false lets SQLite create an empty file rather than fail when the
            // database is absent, so a missing file yields an empty result or a missing-table
            // error rather than a file error.
            string ConString = string.Format("Data Source={0}; Pooling=true;FailIfMissing=false;version=3", PublicClass.swtHistoryDBPw);
            string sqlconn = "Data Source=" + dbloaction + ConString;
            // Both bounds go through DateTime.Parse and are rewritten as fixed-width text, so 8:03
            // becomes 08:03:00 and string comparison follows time order for addtime values stored
            // the same way. Input that does not parse throws FormatException, which this method
            // does not catch. The range is inclusive at both ends and the newest ID comes first.
            string sql = string.Format(@"SELECT * FROM Meetingtalk WHERE addtime>='{0}' and addtime<='{1}'  ORDER BY ID DESC", DateTime.Parse(btime).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Parse(etime).ToString("yyyy-MM-dd HH:mm:ss"));

            DataTable dt = SQLiteDataHelper.QueryCommand(sql, sqlconn);
            return dt;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DataTable GetSwtHistoryDataNew(string btime, string etime)
        {
            string dbloaction = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TordeLio\\" + PublicData.Instance.InitData.WebSiteID + "\\" + PublicClass.swtHistoryDBName + ".db";
            string ConString = string.Format("Data Source={0}; Pooling=true;FailIfMissing=false;version=3", PublicClass.swtHistoryDBPw);
            string sqlconn = "Data Source=" + dbloaction + ConString;
            // Same as GetSwtHistoryData, but only rows whose isAccRead is '0' or an empty string
            // are kept. Rows where it is NULL match neither test in SQL and are left out.
            string sql = string.Format(@"SELECT * FROM Meetingtalk WHERE addtime>='{0}' and addtime<='{1}'  and (isAccRead='0' or isAccRead='') ORDER BY ID DESC", DateTime.Parse(btime).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Parse(etime).ToString("yyyy-MM-dd HH:mm:ss"));

            DataTable dt = SQLiteDataHelper.QueryCommand(sql, sqlconn);
            return dt;
        }

        /// <summary>
        /// 咨询轨迹
        /// </summary>
        /// <param name="cid"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DataTable GetSwtTrailsData(string cid)
        {
            DataTable dt = new DataTable();
            try
            {
                // An empty id returns an empty table without opening the database. A null id
                // throws here and ends in the catch, with the same empty result.
                if (cid.Length == 0)
                {
                    return dt;
                }
                string dbloaction = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TordeLio\\" + PublicData.Instance.InitData.WebSiteID + "\\" + PublicClass.swtHistoryDBName + ".db";
                string ConString = string.Format("Data Source={0}; Pooling=true;FailIfMissing=false;version=3", PublicClass.swtHistoryDBPw);
                string sqlconn = "Data Source=" + dbloaction + ConString;
                // Doubling single quotes keeps the id inside the SQL string literal, so O'Brien
                // becomes O''Brien. Trail rows come newest first.
                string sql = string.Format(@"SELECT * FROM Meetingrecord WHERE cid='{0}' order by addtime desc", cid.Replace("'", "''"));
                dt = SQLiteDataHelper.QueryCommand(sql, sqlconn);
                return dt;
            }
            catch (Exception ex)
            {
                // On failure the caller still gets an empty DataTable, which looks the same as no
                // matching rows, so the log is the only sign of an error.
                ErrorLog.AddDebug(nameof(GetSwtTrailsData), ex);
                return dt;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DataTable GetTalkData(string sid)
        {
            DataTable dt = new DataTable();
            try
            {
                string dbloaction = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\TordeLio\\" + PublicData.Instance.InitData.WebSiteID + "\\" + PublicClass.swtHistoryDBName + ".db";
                string ConString = string.Format("Data Source={0}; Pooling=true;FailIfMissing=false;version=3", PublicClass.swtHistoryDBPw);
                string sqlconn = "Data Source=" + dbloaction + ConString;
                // Unlike the trail query there is no empty-id guard, so an empty sid queries
                // serviceid='' directly. Messages come oldest first so they read in conversation
                // order.
                string sql = string.Format(@"SELECT * FROM Meetingtalk WHERE serviceid='{0}' order by addtime asc", sid.Replace("'", "''"));
                dt = SQLiteDataHelper.QueryCommand(sql, sqlconn);
                return dt;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug(nameof(GetTalkData), ex);
                return dt;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GetChatBLL()
        {
        }

        /// <summary>
        /// 播放语音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PlayAudio(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Nothing plays unless the first argument is present and non-empty. The URL arrives
            // URL-encoded from the page and is decoded before AudioPlayer.PlayAcc gets it.
            if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                string url = HttpUtility.UrlDecode(e.Arguments[0].ToString());
                AudioPlayer.PlayAcc(url);

            }
        }

        /// <summary>
        /// 回访开启新会话（不需历史消息）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReturnVisit(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // The arguments are read by position: session id, message content, visit mode
                    // and visit batch. Only the first is checked before the others are indexed.
                    string cid = e.Arguments[0].ToString(); //会话ID
                    string content = e.Arguments[1].ToString();
                    string vmode = e.Arguments[2].ToString(); //回访类型
                    string vmoreid = e.Arguments[3].ToString();//回访批次
                    // An empty or whitespace visit mode makes the call do nothing, with no message
                    // shown to the page.
                    if (!string.IsNullOrWhiteSpace(vmode))
                    {
                        //得到缓存的访客信息
                        var archive = GetArchive(cid);
                        if (archive != null)
                        {
                            // GetArchive returns a model with a null brand when no cached row
                            // exists, so this check also covers an unknown cid.
                            if (archive.brand != null)
                            {
                                archive.cid = cid;
                                archive.content = content;
                                // The title keeps the first 10 characters of the content plus an
                                // ellipsis, so a 12-character message becomes its first 10
                                // characters followed by "..."; content of 10 characters or fewer
                                // is used unchanged.
                                archive.title = content.Length > 10 ? content.Substring(0, 10) + "..." : content;
                                //打开会话接口
                                string msg = ServiceHelper.OpenClient(archive);
                                JObject jo = JObject.Parse(msg);
                                // A reply without a success field, or with a value that is not a
                                // boolean, throws here and is reported through the catch block.
                                if (bool.Parse(jo["success"].ToString()))
                                {
                                    pForm.Chromium.Browser.GetFrame("iframe2").ExecuteJavaScript("Common.Tip({msg:'回访会话开启成功'})");
                                    pForm.Chromium.Browser.GetFrame("iframe2").ExecuteJavaScript("$('#inviteupload2').html('');");
                                    // The cid is JavaScript-string-encoded so that quotes in it
                                    // cannot break the script literal that raises the item-change
                                    // event.
                                    pForm.Chromium.Browser.GetFrame("iframe2").ExecuteJavaScript("Common.GlobalEvent({types:'item-change',para:{cid:'" + HttpUtility.JavaScriptStringEncode(cid) + "',gid:0}});");
                                    ClientVisitBLLWeek.AutoSycnAllVisitDataDetail(0, null);//关闭回访会话表，马上请求
                                }
                                else
                                {
                                    // Code 61006 is shown as the visitor exceeding the agent's
                                    // reception limit. Any other failure code gets a generic
                                    // open-session error.
                                    if (jo["code"].ToString() == "61006")
                                    {
                                        pForm.Chromium.Browser.GetFrame("iframe2").ExecuteJavaScript("Common.Error({msg:'打开会话失败：该客户超过你的接待上限！'})");
                                    }
                                    else
                                    {
                                        pForm.Chromium.Browser.GetFrame("iframe2").ExecuteJavaScript("Common.Error({msg:'打开会话失败：打开会话异常！',onClose:function(){  } })");
                                    }
                                }
                            }
                            else
                            {
                                pForm.Chromium.Browser.GetFrame("iframe2").ExecuteJavaScript("Common.Error({msg:'打开会话失败：该客户找不到回访品牌！',onClose:function(){  } })");
                            }
                        }
                        else
                        {
                            // A null archive means the lookup threw. It shows the same
                            // missing-brand message as a row without a brand.
                            pForm.Chromium.Browser.GetFrame("iframe2").ExecuteJavaScript("Common.Error({msg:'打开会话失败：该客户找不到回访品牌！',onClose:function(){  } })");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the handler, including a bad OpenClient reply, is shown in the
                // page with its message encoded for the JavaScript string.
                pForm.Chromium.Browser.GetFrame("iframe2").ExecuteJavaScript("Common.Error({msg:'回访开启新会话异常：" + HttpUtility.JavaScriptStringEncode(ex.Message) + "',onClose:function(){  } })");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private OpenClientModel GetArchive(string cid)
        {
            var result = new OpenClientModel();
            try
            {

                // This is a separate clients database keyed by the current site id plus an
                // underscore, not the chat-history file used above.
                string dbloaction = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "_", PublicClass.clientsDbFileName);
                using (SQLiteConnection c = new SQLiteConnection("Data Source=" + dbloaction))
                {
                    c.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(c))
                    {
                        cmd.CommandText = string.Format("SELECT * FROM cacheclient WHERE cid=@CID");
                        var p2 = new SQLiteParameter("@CID", cid);
                        cmd.Parameters.Add(p2);
                        p2.Value = cid;
                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            // If several cached rows share the cid, each one overwrites the fields
                            // and the last row read wins. With no rows, only the defaults of the
                            // new model remain and siteid is left unset.
                            while (dr.Read())
                            {
                                result.siteid = PublicClass.currentSiteId.ToString();
                                result.brand = dr["brand"].ToString();
                                result.qaid = dr["qaid"].ToString();
                                result.pushid = dr["pushid"].ToString();
                                result.sourcepageid = dr["sourcepageid"].ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("获取客户信息失败：", ex);
                // Returning null instead of the partly filled model tells ReturnVisit that the
                // lookup failed.
                return null;
            }
            return result;
        }
    }
}
