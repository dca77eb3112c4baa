/*
 * These handlers respond to JavaScript calls from the embedded Chromium page and carry out
 * keyword-group changes through the bot server. UpdateCategories and DeleteCategories parse a JSON
 * object from the first call argument and refuse an id of "0" at once. Otherwise they post compact
 * JSON to a path under SystemPara.WTBotUrl, read IsResult from the reply and log the operation.
 * They then hand an IsResult/Message object back to the page through SetKeyword or DelKeyword.
 * GetKeywordLog only moves its work onto the thread pool.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class Keyword :JSObject
    {
        /// <summary>
        /// Expects the first argument to be a JSON object carrying id, name, type and Keyword. The
        /// outcome goes back to the page's SetKeyword function as an object with IsResult and
        /// Message.
        /// </summary>
        private void UpdateCategories(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool bResult = false;
            string str = "";
            JObject jo = new JObject(); 

            try
            {
                // With no usable argument the method returns without calling SetKeyword, so the
                // page gets no reply.
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString())) return;
                var jParameters = (JObject)JsonConvert.DeserializeObject(e.Arguments[0].ToString());
                JObject js = new JObject();

                // A JSON number 0 and the string "0" both print as "0" here, so either one is
                // rejected. A missing id gives a null token, which throws and ends in the catch
                // block.
                if (jParameters["id"].ToString() == "0")
                {
                    jo.Add("IsResult", false);
                    jo.Add("Message", "请选择要修改的分组");
                    pForm.ExecuteJavascript("SetKeyword(" + jo.ToString() + ")");
                    return;
                }

                // DateTime.Now.Ticks counts 100-nanosecond intervals of local time since 1 January
                // 0001, sent as a decimal string.
                js.Add("timestamp", DateTime.Now.Ticks.ToString());
                js.Add("id", jParameters["id"].ToString());
                js.Add("name", jParameters["name"].ToString());
                js.Add("type", jParameters["type"].ToString());
                js.Add("Keyword", jParameters["Keyword"].ToString());

                string sendData = js.ToString(Newtonsoft.Json.Formatting.None);
                string strResultData = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Workbench/UpdateKeyWordParam", sendData, 30000);

                // An empty reply string takes the no-response branch and leaves bResult false.
                if (strResultData.Length == 0)
                {
                    MessageBox.Show("服务器无响应");
                    str = "服务器无响应,请稍后重试";
                }
                else
                {
                    JObject jResult = (JObject)JsonConvert.DeserializeObject(strResultData);
                    // The token is read as text and converted, so a JSON true becomes "True" and
                    // parses. A value that is not a boolean throws a FormatException, which the
                    // catch block handles.
                    if (Convert.ToBoolean(jResult["IsResult"].ToString()))
                    {
                        bResult = true;
                        OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHISHEZHI, "");
                    }
                    else
                    {
                        MessageBox.Show("操作失败:" + jResult["Message"].ToString());
                        // One specific server message becomes a prompt to log in again, and any
                        // other message becomes a generic failure text.
                        str = jResult["Message"].ToString() == "登录已过期" ? "登录已过期,请重新登录" : "修改失败";
                    }
                }

                // The success and failure branches both reach this point, so the page gets exactly
                // one SetKeyword call for each request that did not throw.
                jo.Add("IsResult", bResult);
                jo.Add("Message", str);
                pForm.ExecuteJavascript("SetKeyword(" + jo.ToString() + ")");
            }
            catch (Exception ex)
            {
               // An exception only shows a message box, and the page receives no SetKeyword
               // callback.
               MessageBox.Show("修改分组出错:" + ex.ToString());
            }
        }

        /// <summary>
        /// Works like UpdateCategories but sends only the timestamp and id, and replies through the
        /// page's DelKeyword function.
        /// </summary>
        private void DeleteCategories(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool bResult = false;
            string str = "";
            JObject jo = new JObject();

            try
            {
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString())) return;

                var jParameters = (JObject)JsonConvert.DeserializeObject(e.Arguments[0].ToString());
                JObject js = new JObject();

                if (jParameters["id"].ToString() == "0")
                {
                    jo.Add("IsResult", false);
                    jo.Add("Message", "请选择要删除的分组");
                    pForm.ExecuteJavascript("DelKeyword(" + jo.ToString() + ")");
                    return;
                }

                js.Add("timestamp", DateTime.Now.Ticks.ToString());
                js.Add("id", jParameters["id"].ToString());

                string sendData = js.ToString(Newtonsoft.Json.Formatting.None);
                string strResultData = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Workbench/DeletKeyWord", sendData, 30000);

                if (strResultData.Length == 0)
                {
                    MessageBox.Show("服务器无响应");
                    str = "服务器无响应,请稍后重试";
                }
                else
                {
                    JObject jResult = (JObject)JsonConvert.DeserializeObject(strResultData);
                    if (Convert.ToBoolean(jResult["IsResult"].ToString()))
                    {
                        // The text is serialized as a JSON string literal, so it reaches
                        // ShowMessage quoted and escaped.
                        pForm.ExecuteJavascript("ShowMessage(" + JsonConvert.SerializeObject("删除成功") + ")");

                        bResult = true;
                        OperationLog.AddOperationLog(OperationType.SHANCHU, OperationContent.FENZHISHEZHI, "");
                    }
                    else
                    {
                        MessageBox.Show("操作失败:" + jResult["Message"].ToString());
                        // If the server message is empty, str stays empty and the page gets
                        // IsResult false with an empty Message.
                        if (jResult["Message"].ToString() != "")
                        {
                            str = jResult["Message"].ToString() == "登录已过期" ? "登录已过期,请重新登录" : "删除失败";
                        }
                    }
                }

                jo.Add("IsResult", bResult);
                jo.Add("Message", str);
                pForm.ExecuteJavascript("DelKeyword(" + jo.ToString() + ")");
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除分组出错:" + ex.ToString());
            }
        }

        /// <summary>
        /// The id defaults to an empty string when no argument is given.
        /// </summary>
        private void GetKeywordLog(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string id = "";
            if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                id = e.Arguments[0].ToString();
            }
            // Queuing the work lets the V8 handler return at once. AsynGetKeywordLog receives the
            // id as its state object.
            ThreadPool.QueueUserWorkItem(AsynGetKeywordLog, id);
        }
    }
}
