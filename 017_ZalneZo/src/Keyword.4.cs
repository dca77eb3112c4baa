/*
 * Forwards keyword batch-close, batch-open and fetch-all requests from JavaScript in the embedded
 * Chromium page to an HTTP service at SystemPara.WTBotUrl, keyed by the current Siteid. Each
 * handler builds a small JSON command, posts it, reads the service's Success and Message fields,
 * and sends a JSON result back to a named callback in the page's "main" frame. The two batch
 * handlers do this on the calling thread. GetKeywordAll hands the work to a thread-pool worker and
 * returns at once. Any exception, including malformed input or replies, ends in one fixed failure
 * call to a different page function.
 */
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
    /// <summary>
    /// 发布关键词
    /// </summary>
    partial class Keyword : JSObject
    {
        /// <summary>
        /// 批量下架关键词
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BatchClosePubKeyword(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Success stays false unless the service explicitly reports success, so every early or
            // unexpected path reports failure to the page.
            bool Success = false;
            string Message = "";
            string KeyIds = string.Empty;
            JObject objres;
            JArray kwAry;
            JObject wtObj;
            string wCmd, wtRes;
            JObject objRet;

            try
            {
                objres = new JObject();
                {
                    // The first script argument is expected to be a JSON array text of keyword
                    // ids. If it is missing or empty, KeyIds stays empty.
                    if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    {
                        KeyIds = e.Arguments[0].ToString();
                    }

                    // An empty KeyIds deserializes to null, so the ToString call below throws and
                    // the catch branch reports failure; text that is not a JSON array also throws
                    // here.
                    kwAry = JsonConvert.DeserializeObject<JArray>(KeyIds);
                    wtObj = new JObject();
                    wtObj["Key"] = PublicData.Instance.InitData.Siteid;
                    {
                        // Val carries the array as a compact JSON string, not a nested array:
                        // argument "[3,5]" gives a body of {"Key":<Siteid>,"Val":"[3,5]"}.
                        wtObj["Val"] = kwAry.ToString(Formatting.None);
                        wCmd = wtObj.ToString(Formatting.None);

                        // This blocks the script handler until the service answers or the 30000
                        // timeout passed to HttpUtil expires.
                        wtRes = HttpUtil.SendHttpPost($"{SystemPara.WTBotUrl}/PublishBatchClosePosition", wCmd, 30000);
                        // An empty reply is treated as failure, with an empty message.
                        if (wtRes.Length == 0)
                        {
                            MyDebug.debug("");
                            Message = "";
                        }
                        else
                        {
                            objRet = (JObject)JsonConvert.DeserializeObject(wtRes);
                            // Success is read through its string form. Newtonsoft prints a boolean
                            // as "True" or "False", which Convert.ToBoolean accepts. A missing
                            // Success field throws and lands in the catch branch.
                            if (Convert.ToBoolean(objRet["Success"].ToString()))
                            {
                                Success = true;
                            }
                            else
                            {
                                MyDebug.debug("其他错误：" + objRet["Message"].ToString());
                                // Only the service's "not currently started" reply gets a
                                // user-facing message, asking the user to retry because startup
                                // failed or is incomplete; other errors are only logged.
                                if (objRet["Message"].ToString() == "当前未启动")
                                {
                                    Message = "启动失败或尚未完全启动，请重试";
                                }
                                else
                                {
                                    Message = "";
                                }
                            }
                        }
                    }
                }
                objres["Success"] = Success;
                objres["Message"] = Message;

                // The result JSON is escaped so it can sit inside a single-quoted JavaScript
                // literal; the page callback receives it as a string to parse.
                pForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript($"Chromium_Index.VMaKJqHnFlLy6gitq03.callback.hqzDHRHbEPrriG1RZDB('{HttpUtility.JavaScriptStringEncode(objres.ToString())}');");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                // The exception details go only to the debug log; the page gets a fixed "call
                // failed" text through a separate global function.
                pForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript("CwkE5KHqSs('" + HttpUtility.JavaScriptStringEncode("调用失败：") + "');");
            }
        }



        /// <summary>
        /// 批量上架关键词
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BatchOpenPubKeyword(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool Success = false;
            string Message = "";
            string KeyIds = string.Empty;
            JObject objres;
            JArray kwAry;
            JObject wtObj;
            string wCmd, wtRes;
            JObject objRet;

            try
            {
                objres = new JObject();
                {
                    // Same input handling, request shape and reply parsing as
                    // BatchClosePubKeyword; only the endpoint and the page callback differ.
                    if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    {
                        KeyIds = e.Arguments[0].ToString();
                    }

                    kwAry = JsonConvert.DeserializeObject<JArray>(KeyIds);
                    wtObj = new JObject();
                    wtObj["Key"] = PublicData.Instance.InitData.Siteid;
                    {
                        wtObj["Val"] = kwAry.ToString(Formatting.None);
                        wCmd = wtObj.ToString(Formatting.None);

                        // The open request goes to a different endpoint but uses the same body
                        // layout, with the ids as a JSON string under Val.
                        wtRes = HttpUtil.SendHttpPost($"{SystemPara.WTBotUrl}/BatchPublishPositionByIds", wCmd, 30000);
                        if (wtRes.Length == 0)
                        {
                            MyDebug.debug("");
                            Message = "";
                        }
                        else
                        {
                            objRet = (JObject)JsonConvert.DeserializeObject(wtRes);
                            if (Convert.ToBoolean(objRet["Success"].ToString()))
                            {
                                Success = true;
                            }
                            else
                            {
                                MyDebug.debug("其他错误：" + objRet["Message"].ToString());
                                if (objRet["Message"].ToString() == "当前未启动")
                                {
                                    Message = "启动失败或尚未完全启动，请重试";
                                }
                                else
                                {
                                    Message = "";
                                }
                            }
                        }
                    }
                }
                objres["Success"] = Success;
                objres["Message"] = Message;

                // The result goes to the callback for the open operation, so the page can tell it
                // apart from the close result.
                pForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript($"Chromium_Index.VMaKJqHnFlLy6gitq03.callback.l4ou76QAlXMdcVpmaop('{HttpUtility.JavaScriptStringEncode(objres.ToString())}');");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                pForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript("CwkE5KHqSs('" + HttpUtility.JavaScriptStringEncode("调用失败：") + "');");
            }
        }

        /// <summary>
        /// Returns to the script at once and leaves the request and the page callback to a
        /// thread-pool worker; the queued empty string is ignored by the worker.
        /// </summary>
        void GetKeywordAll(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetKeywordAll), param);
        }

        /// <summary>
        /// Runs on a thread-pool thread. It posts only the Siteid and returns the ids, or an empty
        /// array on failure, together with Success and Message.
        /// </summary>
        void AsynGetKeywordAll(object param)
        {
            bool Success = false;
            string Message = "";
            JObject objres = new JObject();
            JArray Ids = new JArray();
            try
            {
                JObject wtObj = new JObject();
                wtObj["Key"] = PublicData.Instance.InitData.Siteid;

                string wCmd = wtObj.ToString(Formatting.None);

                // The body here is just {"Key":<Siteid>}, with no Val field.
                string response = HttpUtil.SendHttpPost($"{SystemPara.WTBotUrl}/GetServiceVal", wCmd, 30000);
                if (response.Length == 0)
                {
                    MyDebug.debug("");
                    Message = "";
                }
                else
                {
                    JObject res = (JObject)JsonConvert.DeserializeObject(response);
                    if (Convert.ToBoolean(res["Success"].ToString()))
                    {
                        // Ids is re-parsed from its string form. This accepts either a real array
                        // or a string holding array JSON. Any other value makes the JArray cast
                        // throw, which is reported through the catch branch.
                        Ids = (JArray)JsonConvert.DeserializeObject(res["Ids"].ToString());
                        Success = true;
                    }
                    else
                    {
                        MyDebug.debug("其他错误：" + res["Message"].ToString());
                        if (res["Message"].ToString() == "当前未启动")
                        {
                            Message = "启动失败或尚未完全启动，请重试";
                        }
                        else
                        {
                            Message = "";
                        }
                    }
                }

                objres["Success"] = Success;
                objres["Message"] = Message;
                // Ids is always present in the result. It is the empty array created above unless
                // the service reported success.
                objres["Ids"] = Ids;

                pForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript($"Chromium_Index.VMaKJqHnFlLy6gitq03.callback.Wt1XPfZVL3hAdjXKqvp('{HttpUtility.JavaScriptStringEncode(objres.ToString())}');");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                pForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript("CwkE5KHqSs('" + HttpUtility.JavaScriptStringEncode("调用失败：") + "');");
            }
        }
    }
}
