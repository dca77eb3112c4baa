/*
 * Exposes keyword-group get, add, update and delete as functions callable from page script in the
 * embedded Chromium browser, and forwards each to its own endpoint under SystemPara.WTBotUrl.
 * Every request body carries the Siteid from PublicData.Instance.InitData plus fields read from
 * the script's first argument. Each server reply becomes a JSON object with Result and Msg, plus
 * Data for the read. That object goes back to the page by running a named callback in the owning
 * form's "loadFrame" frame. The read is queued to the thread pool, while the three writes run
 * inside the handler call itself.
 */
using System;
using Chromium.Remote.Event;
using Chromium;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using Net.HtmlUI;
using System.Threading;

namespace ZalneZo
{
    /// <summary>
    /// Script-callable object whose members are the four functions registered in the constructor,
    /// each wired to one private handler below.
    /// </summary>
    class KeyWordGroup : JSObject
    {
        /// <summary>
        /// Set once in the constructor and cast to HtmlUIForm at every call site to reach its
        /// browser frame.
        /// </summary>
        object pForm; 
        internal KeyWordGroup(frmMain parentForm)
        {
            pForm = parentForm; 
            // These registration names are what page script calls; the callbacks pushed back use
            // separate names inside each handler, so renaming either side means changing the
            // matching page code.
            this.AddFunction("GetKeywordGroup").Execute += GetKeywordGroup;
            this.AddFunction("AddKeywordGroup").Execute += AddKeywordGroup;
            this.AddFunction("UpdKeywordGroup").Execute += UpdKeywordGroup;
            this.AddFunction("DelKeywordGroup").Execute += DelKeywordGroup; 
        }


        /// <summary>
        /// 获取关键词组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetKeywordGroup(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // No arguments from e are read; the empty string only fills the work item's state
            // parameter.
            string param = string.Empty;
            // Returns to script at once; the result arrives later through getKeywordGroup in the
            // page, which is run together with closing layerLoading.
            System.Threading.ThreadPool.QueueUserWorkItem(AsynGetKeywordGroup, param);
        }

        /// <summary>
        /// Posts the Siteid, checks the reply's Result flag and sends the page either the Data
        /// array or a message, all from a pool thread.
        /// </summary>
        private void AsynGetKeywordGroup(object param)
        {
            // These defaults describe a failure with an empty array, so every path that reaches
            // the callback sends all three keys.
            JObject jresult = new JObject();
            JArray jdataarray = new JArray();
            bool bsuccess = false;
            string msg = ""; 
            try
            {
                JObject jobj = new JObject();
                jobj.Add("Siteid", PublicData.Instance.InitData.Siteid);
                string sdata = jobj.ToString(Newtonsoft.Json.Formatting.None);
                // An empty reply string is handled apart from a reply whose Result is false; both
                // end with Result false in the callback.
                string sResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/keyword/OpenTask", sdata, 30000);
                if (sResult.Length == 0)
                {
                    MyDebug.debug("接口端无返回");
                    msg = "系统异常！" ;
                }
                else
                {
                    JObject jrevent = (JObject)JObject.Parse(sResult);
                    // bool.Parse works on the token's text, so a JSON true becomes "True" and
                    // parses; a missing Result key gives a null token whose ToString throws into
                    // the catch.
                    if (!bool.Parse(jrevent["Result"].ToString()))
                    {
                        MyDebug.debug("接口错误信息:"+jrevent["Msg"].ToString());
                        // Only this exact server message reaches the page unchanged; any other
                        // error text is logged and replaced with a generic failure message.
                        if (jrevent["Msg"].ToString() == "回话已过期，请重新登录")
                        {
                            msg = "回话已过期，请重新登录";
                        }
                        else
                        {
                            msg = "数据获取失败！";
                        }
                    }
                    else
                    {
                        // Data is parsed again from its text and must be a JSON array, otherwise
                        // parsing throws into the catch.
                        jdataarray = (JArray)JArray.Parse(jrevent["Data"].ToString());
                        bsuccess = true;
                    }
                }
                // Example: a reply {"Result":true,"Data":[{...}]} reaches the page as
                // {"Result":true,"Msg":"","Data":[{...}]}.
                jresult.Add("Result", bsuccess);
                jresult.Add("Msg", msg);
                jresult.Add("Data", jdataarray);
                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("loadFrame")).ExecuteJavaScript("closeLayer(layerLoading);getKeywordGroup(" + jresult.ToString() + ");");
            }
            catch (Exception err)
            {
                // This path reports through an alert instead of the callback, so closeLayer is not
                // run here.
                MyDebug.debug(err);
                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("loadFrame")).ExecuteJavaScript("alert(" + Newtonsoft.Json.JsonConvert.SerializeObject("订单信息[cef]") + ");");
            }
            finally
            { 
            }

        }

        /// <summary>
        /// 增加关键词组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddKeywordGroup(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool bsuccess = false;
            string msg = "";
            JObject jresult ;
            // When the first argument is missing or empty the handler returns without any callback
            // to the page.
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                return;
            }
            // Parsing happens before the try, so text that is not a JSON object throws out of this
            // handler rather than into the catch below.
            JObject jdata = (JObject)JObject.Parse(e.Arguments[0].ToString());
            try
            {
                // Name, Sequence and Title must be present; a missing key yields a null token and
                // ToString throws into the catch.
                string name = jdata["Name"].ToString();
                string sequence = jdata["Sequence"].ToString();
                string title = jdata["Title"].ToString();

                JObject joparam = new JObject();
                joparam.Add("Siteid", PublicData.Instance.InitData.Siteid);
                joparam.Add("Name", name);
                joparam.Add("Sequence", sequence);
                joparam.Add("Title", title);
                string id = "";
                // Id is optional when adding; if absent the empty string is sent, so the request
                // always has an Id key.
                if (jdata.Property("Id") != null)
                {
                    id = jdata["Id"].ToString();
                }
                joparam.Add("Id", id);
                string sdata = joparam.ToString(Newtonsoft.Json.Formatting.None);
                // Runs synchronously in the handler, unlike the read, so the script call waits for
                // the POST; 30000 is the third argument as in every call in this class.
                string sResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/keyword/AddKeyworkGroup", sdata, 30000);
                if (sResult.Length == 0)
                {
                    MyDebug.debug("接口端无返回");
                    msg = "系统异常！";
                }
                else
                {
                    JObject jrevent = (JObject)JObject.Parse(sResult);
                    if (!bool.Parse(jrevent["Result"].ToString()))
                    {
                        MyDebug.debug("接口错误信息:" + jrevent["Msg"].ToString());
                        if (jrevent["Msg"].ToString() == "回话已过期，请重新登录")
                        {
                            msg = "回话已过期，请重新登录";
                        }
                        else
                        {
                            msg = "数据获取失败！";
                        }
                    }
                    else
                    {
                        bsuccess = true;
                    }
                }
                // The log entry is written after the server call whether bsuccess ended true or
                // false.
                OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.GUANJIANCIHUASHU, "");
                // Example: a reply with Result false and any other message gives
                // {"Result":false,"Msg":"数据获取失败！"} to addKeywordGroupCallback.
                jresult = new JObject();
                jresult.Add("Result", bsuccess);
                jresult.Add("Msg", msg);
                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("loadFrame")).ExecuteJavaScript("addKeywordGroupCallback(" + jresult.ToString() + ");");
            }
            catch (Exception err)
            {
                MyDebug.debug(err);
                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("loadFrame")).ExecuteJavaScript("alert(" + Newtonsoft.Json.JsonConvert.SerializeObject("系统异常[cef]") + ");");
            }
            finally
            { 
            }
        } 

        /// <summary>
        /// 修改关键词组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdKeywordGroup(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool bsuccess = false;
            string msg = "";
            // Stays empty unless the page supplies retitle, and is then passed to the log entry
            // only.
            string retitle = "";
            JObject jresult ;
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                return;
            }
            JObject jdata = (JObject)JObject.Parse(e.Arguments[0].ToString());
            try
            {
                string name = jdata["Name"].ToString();
                string sequence = jdata["Sequence"].ToString();
                string title = jdata["Title"].ToString(); 
                // Unlike adding, updating reads Id directly, so a missing Id throws into the
                // catch.
                string id = jdata["Id"].ToString();
                // retitle is optional and is not included in the request body.
                if (jdata.Property("retitle") != null)
                {
                    retitle = jdata["retitle"].ToString();
                }

                JObject joparam = new JObject();
                joparam.Add("Siteid", PublicData.Instance.InitData.Siteid);
                joparam.Add("Name", name);
                joparam.Add("Sequence", sequence);
                joparam.Add("Title", title);
                joparam.Add("Id", id);
                string sdata = joparam.ToString(Newtonsoft.Json.Formatting.None);
                // Same request shape as adding, sent to the edit endpoint with Id always taken
                // from the page.
                string sResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/keyword/EditKeyworkGroup", sdata, 30000);
                if (sResult.Length == 0)
                {
                    MyDebug.debug("接口端无返回");
                    msg = "系统异常！";
                }
                else
                {
                    JObject jrevent = (JObject)JObject.Parse(sResult);
                    if (!bool.Parse(jrevent["Result"].ToString()))
                    {
                        MyDebug.debug("接口错误信息:" + jrevent["Msg"].ToString());
                        if (jrevent["Msg"].ToString() == "回话已过期，请重新登录")
                        {
                            msg = "回话已过期，请重新登录";
                        }
                        else
                        {
                            msg = "数据获取失败！";
                        }
                    }
                    else
                    {
                        bsuccess = true;
                    }
                }
                // Logged with retitle as its text, after the server call and regardless of its
                // outcome.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GUANJIANCIHUASHU, retitle);
                jresult = new JObject();
                // Only Result and Msg are returned; the page receives no updated data and must
                // reload it itself if needed.
                jresult.Add("Result", bsuccess);
                jresult.Add("Msg", msg);
                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("loadFrame")).ExecuteJavaScript("updKeywordGroupCallback(" + jresult.ToString() + ");");
            }
            catch (Exception err)
            {
                MyDebug.debug(err);
                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("loadFrame")).ExecuteJavaScript("alert(" + Newtonsoft.Json.JsonConvert.SerializeObject("系统异常[cef]") + ");");
            }
            finally
            { 
            }
        }

        /// <summary>
        /// 删除关键词组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelKeywordGroup(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool bsuccess = false;
            string msg = "";
            string retitle = "";
            JObject jresult ;
            // Same guard as the other write handlers: an empty first argument ends the call with
            // no reply to script.
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                return;
            }
            // Parsed outside the try, so malformed JSON is not turned into the alert below.
            JObject jdata = (JObject)JObject.Parse(e.Arguments[0].ToString());
            try
            {
                // Deletion needs only Id; with Siteid it forms the whole request body.
                string id = jdata["Id"].ToString();

                // retitle, when given, only labels the log entry.
                if (jdata.Property("retitle") != null)
                {
                    retitle = jdata["retitle"].ToString();
                }

                JObject joparam = new JObject();
                joparam.Add("Siteid", PublicData.Instance.InitData.Siteid);
                joparam.Add("Id", id);
                string sdata = joparam.ToString(Newtonsoft.Json.Formatting.None);
                string sResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/keyword/DelKeyworkGroup", sdata, 30000);
                if (sResult.Length == 0)
                {
                    MyDebug.debug("接口端无返回");
                    msg = "系统异常！";
                }
                else
                {
                    JObject jrevent = (JObject)JObject.Parse(sResult);
                    if (!bool.Parse(jrevent["Result"].ToString()))
                    {
                        MyDebug.debug("接口错误信息:" + jrevent["Msg"].ToString());
                        if (jrevent["Msg"].ToString() == "回话已过期，请重新登录")
                        {
                            msg = "回话已过期，请重新登录";
                        }
                        else
                        {
                            msg = "数据获取失败！";
                        }
                    }
                    else
                    {
                        bsuccess = true;
                    }
                }
                // Logs the delete with retitle, whether or not the server reported success.
                OperationLog.AddOperationLog(OperationType.SHANCHU, OperationContent.GUANJIANCIHUASHU, retitle);
                jresult = new JObject();
                // On success Msg stays empty, so the page can tell the outcome from Result alone.
                jresult.Add("Result", bsuccess);
                jresult.Add("Msg", msg);
                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("loadFrame")).ExecuteJavaScript("delKeywordGroupCallback(" + jresult.ToString() + ");");
            }
            catch (Exception err)
            {
                MyDebug.debug(err);
                (((HtmlUIForm)pForm).Chromium.Browser.GetFrame("loadFrame")).ExecuteJavaScript("alert(" + Newtonsoft.Json.JsonConvert.SerializeObject("系统异常[cef]") + ");");
            }
            finally
            { 
            }
        }


    }
}
