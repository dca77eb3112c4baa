/*
 * Serves requests from the embedded Chromium page: V8 handler callbacks and the GetDta entry
 * points read arguments, then do the work off the calling thread through
 * ThreadPool.QueueUserWorkItem or Task.Run. Chat records are read by cid from the M_chat table of
 * the current site's user.db, turned into HTML by MakeRightHtml.MakeChatHtml and pushed back by
 * running js_showMessageNeDialogHtml in the frame named "php". Study words and segmented words
 * return the same way through outPutStudyWord and outPutSegmentWord, followed by loadJsTipClose.
 * Every result reaches the page through pForm.Chromium.Browser, so pForm must hold a loaded
 * browser before any of these run.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Chromium;
using Chromium.Remote.Event;
using ZalneZo.Common;
namespace ZalneZo
{
    //获取聊天记录
    public partial class GetChat : Net.HtmlUI.JSObject
    {

        /// <summary>
        /// Loads and shows the chat for cid with no count filter; the HTML is escaped with
        /// JavaScriptStringEncode so it can sit inside the single-quoted JS literal.
        /// </summary>
        public async void GetDtaOLD(String strStartTime, String strEndTime, String cid, String keyword,
            String ismobile, String nowcusname,String cusmsgcount,String cusmsgcountmax,String vismsgcount,String vismsgcountmax,String isstydy,String producttype)
        {
            await Task.Run(() =>
            {
                //获取聊天记录
                List<ModMakeChatHtml> chatlist = GetChatData(cid);


                string newHtml = MakeRightHtml.MakeChatHtml(chatlist, "");
                //php下
                pForm.Chromium.Browser.GetFrame("php").ExecuteJavaScript("js_showMessageNeDialogHtml('" + HttpUtility.JavaScriptStringEncode(newHtml) + "','1');");

            });
        }
        public async void GetDta(String strStartTime, String strEndTime, String cid, String keyword,
           String ismobile, String nowcusname, String cusmsgcount, String cusmsgcountmax, String vismsgcount, String vismsgcountmax, String isstydy, String producttype)
        {
            await Task.Run(() =>
            {
                // keyword is read as a message count here; each value goes through
                // PublicClass.Check_Int before the range test.
                int msgcnt = PublicClass.Check_Int(keyword);
                int cusmsgcntmin = PublicClass.Check_Int(cusmsgcount),
                    cusmsgcntmax = PublicClass.Check_Int(cusmsgcountmax),
                    vismsgcntmin = PublicClass.Check_Int(vismsgcount),
                    vismsgcntmax = PublicClass.Check_Int(vismsgcountmax);

                // && binds tighter than ||, so this reads (count in customer range) or (count in
                // visitor range). Example: keyword "5" with customer bounds 3 and 10 returns at
                // once, and no dialog is shown.
                if (msgcnt >= cusmsgcntmin
                    && msgcnt <= cusmsgcntmax
                    || msgcnt >= vismsgcntmin
                    && msgcnt <= vismsgcntmax
                    ) return;//符合条件的不给查看

                //获取聊天记录
                List<ModMakeChatHtml> chatlist = GetChatData(cid);


                string newHtml = MakeRightHtml.MakeChatHtml(chatlist, "");


                // The second argument '1' is passed to the page function as a string literal.
                pForm.Chromium.Browser.GetFrame("php").ExecuteJavaScript("js_showMessageNeDialogHtml('" + HttpUtility.JavaScriptStringEncode(newHtml) + "','1');");

            });
        }
        /// <summary>
        /// Copies five arguments into a JArray only when the first two are non-empty; otherwise the
        /// array is queued empty.
        /// </summary>
        private void GetRightDetailInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JArray jarr = new JArray();
            if (e.Arguments != null
                && e.Arguments.Length != 0
                && !string.IsNullOrEmpty(e.Arguments[0].ToString())
                && !string.IsNullOrEmpty(e.Arguments[1].ToString()))
            {
                jarr.Add(e.Arguments[0].ToString());
                jarr.Add(e.Arguments[1].ToString());
                jarr.Add(e.Arguments[2].ToString());
                jarr.Add(e.Arguments[3].ToString());
                jarr.Add(e.Arguments[4].ToString());
            }

            // The V8 callback returns at once; the lookup and the page update run on a pool
            // thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetRightDetailInfo), jarr);
        }


        private async void AsynGetRightDetailInfo(Object para)
        {
            await Task.Run(() =>
            {

                JArray jarr = (JArray)para;
                
              
                // Index 2, the third argument from the page, is used as the cid.
                string s = jarr[2].ToString();
                List<ModMakeChatHtml> chatlist = GetChatData(s);
                string newHtml = MakeRightHtml.MakeChatHtml(chatlist, "");
                pForm.Chromium.Browser.GetFrame("php").ExecuteJavaScript("js_showMessageNeDialogHtml('" + Newtonsoft.Json.JsonConvert.SerializeObject(newHtml, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml }) + "',1)");




            });
        }
        /// <summary>
        /// Returns one ModMakeChatHtml per M_chat row whose cid matches, in the order the reader
        /// yields them; on any exception it logs, shows an error dialog and returns null instead of
        /// a list.
        /// </summary>
        private List<ModMakeChatHtml> GetChatData(string cid)
        {
            // The database path is built from the static PublicClass.currentSiteId, so the result
            // depends on which site is current when this runs.
            string filepath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + "\\", "user.db");
            List<ModMakeChatHtml> chats = new List<ModMakeChatHtml>();
            try
            {
                using (SQLiteConnection con = new SQLiteConnection("data source=" + filepath))
                {
                    con.Open();

                    // The read runs inside a transaction that is committed after the reader has
                    // been fully consumed.
                    using (SQLiteTransaction tx = con.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(con))
                        {
                            cmd.CommandText = "select * from M_chat where cid=@cid";
                            // cid is bound as a parameter rather than joined into the SQL text.
                            cmd.Parameters.AddWithValue("@cid", cid);
                            using (var rdr = cmd.ExecuteReader())
                            {
                                while (rdr.Read())
                                {
                                    ModMakeChatHtml mc = new ModMakeChatHtml();
                                    mc.MsgId = rdr["msgid"].ToString();
                                    // Check_DateTime and Check_Int convert the raw column values;
                                    // msgid, content and cusname are taken through ToString.
                                    mc.CreateTime = PublicClass.Check_DateTime(rdr["createtime"]);
                                    mc.Source = PublicClass.Check_Int(rdr["source"]);
                                    mc.MsgType = PublicClass.Check_Int(rdr["msgtype"]);
                                    mc.MsgContent = rdr["content"].ToString();
                                    mc.IsQuickMsg = PublicClass.Check_Int(rdr["isquickmsg"]);
                                    mc.CusName = rdr["cusname"].ToString();
                                    chats.Add(mc);

                                }
                            }
                        }
                        tx.Commit();
                    }
                }
                return chats;
            }
            catch (Exception e)
            {
                MyDebug.debug("GetRightDetailInfo", e);

                pForm.Chromium.Browser.GetFrame("php").ExecuteJavaScript("js_showMessageNeDialogHtml('" + Newtonsoft.Json.JsonConvert.SerializeObject("右键获取聊天消息出错") + "')");
                return null;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Stops silently on a missing, null or empty first argument; otherwise queues it as the
        /// study word.
        /// </summary>
        private void GetStudyWord(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            if (e.Arguments == null)
                return;
            if (e.Arguments.Length == 0)
                return;
            if (e.Arguments[0] == null)
                return;
            if (string.IsNullOrEmpty(e.Arguments[0].ToString()))
                return;
            string key = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetStudyWord), key);

        }
        private async void AsyncGetStudyWord(Object param)
        {
            await Task.Run(() =>
            {
                string word = param.ToString();


                try
                {
                    if (!string.IsNullOrEmpty(word))
                    {
                 
                        // The word is URL-encoded as UTF-8 and then JSON-serialized, so the page
                        // receives a quoted JS string literal.
                        this.pForm.Chromium.Browser.GetFrame("php").ExecuteJavaScript("outPutStudyWord(" + Newtonsoft.Json.JsonConvert.SerializeObject(HttpUtility.UrlEncode(word, Encoding.UTF8)) + ")");
                    }
                }

                catch (Exception ex)
                {
                    MyDebug.debug("AsyncGetStudyWord error:", ex);
                    this.pForm.Chromium.Browser.GetFrame("php").ExecuteJavaScript("js_showMessageNeDialogHtml('" + Newtonsoft.Json.JsonConvert.SerializeObject("获取学习话术出错") + "')");
                }
                finally
                {
                    // Runs whether or not the call above threw, so the page is told to close its
                    // loading tip on both paths.
                    this.pForm.Chromium.Browser.GetFrame("php").ExecuteJavaScript("loadJsTipClose");
                }

            });
        }

        /// <summary>
        /// 返回分词
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetSegmentWord(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            // Same guard chain as GetStudyWord: the first argument must be present and non-empty
            // before work is queued.
            if (e.Arguments == null)
                return;
            if (e.Arguments.Length == 0)
                return;
            if (e.Arguments[0] == null)
                return;
            if (string.IsNullOrEmpty(e.Arguments[0].ToString()))
                return;
            string key = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetSegmentWord), key);
        }
        /// <summary>
        /// 异步
        /// </summary>
        /// <param name="param"></param>
        private void AsyncGetSegmentWord(object param)
        {
            try
            {

                string content = param.ToString();
                // The segmentation result arrives as a JArray and is serialized straight into the
                // outPutSegmentWord call as a JSON array literal.
                JArray jarr = BaiduQieCi.GetSegmentWord(content);
                pForm.Chromium.Browser.GetFrame("php").ExecuteJavaScript("outPutSegmentWord(" + Newtonsoft.Json.JsonConvert.SerializeObject(jarr) + ")");

            }
            catch (Exception x)
            {
                MyDebug.debug(x);
                // On failure the dialog is sent an empty serialized string as its message.
                pForm.Chromium.Browser.GetFrame("php").ExecuteJavaScript("js_showMessageNeDialogHtml('" + Newtonsoft.Json.JsonConvert.SerializeObject("") + "')");
            }
            finally
            {
                pForm.Chromium.Browser.GetFrame("php").ExecuteJavaScript("loadJsTipClose");
            }

        }



        /// <summary>
        /// Requires the first two arguments to be non-empty, packs the first four into a JArray and
        /// hands them to AsyncUpdateChat on the thread pool.
        /// </summary>
        private void UpdateChat(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JArray jarr = new JArray();
            if (e.Arguments == null)
                return;
            if (e.Arguments.Length == 0)
                return;
            if (string.IsNullOrEmpty(e.Arguments[0].ToString()))
                return;
            if (string.IsNullOrEmpty(e.Arguments[1].ToString()))
                return;
            jarr.Add(e.Arguments[0].ToString());
            jarr.Add(e.Arguments[1].ToString());
            jarr.Add(e.Arguments[2].ToString());
            jarr.Add(e.Arguments[3].ToString());

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncUpdateChat), jarr);
        }
    }
}
