/*
 * Passes two script actions from the browser page to the bot service. A JavaScript handler takes
 * its first argument as a JSON string and hands it to a thread-pool worker, so the V8 call returns
 * at once. Each worker builds a compact JSON body with the site id as access_token plus userid and
 * scriptid (the update also adds scriptype), posts it to the bot URL with a 30000 timeout, and
 * turns the reply into a result flag and message. The outcome goes back by running a named
 * callback inside the channel-editor-frame frame, so the page there must define
 * addChannelScriptCallback and updateChannelScriptCallback.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium;
using Chromium.Remote;
using ZalneZo;
using ZalneZo.Common;
using ZalneZo.BusinessLogic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    internal partial class Speech : JSObject
    {
        /// <summary>
        /// Handler for the add call from JavaScript; it only normalises the argument and queues the
        /// work.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddChannelScript(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string str;
            // A missing, null or empty first argument becomes an empty string. The worker's
            // JObject.Parse then throws, and its catch block still calls back to the page.
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                str = e.Arguments[0].StringValue.ToString();
            }
            else
            {
                str = string.Empty;
            }

            // Queued rather than run inline, so the HTTP round trip does not block the handler
            // thread. No return value is set on e, so the JavaScript caller gets its outcome only
            // through the callback.
            ThreadPool.QueueUserWorkItem(AsyncAddChannelScript, str);
        }
        /// <summary>
        /// Runs on a thread-pool thread. Every outcome, including exceptions, ends in one call to
        /// addChannelScriptCallback.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncAddChannelScript(Object param)
        {
            JObject data = new JObject();
            // bRet and strErr keep these defaults unless the service reply changes them.
            bool bRet = false;
            string strErr = "";
            try
            {
                // JObject.Parse accepts only a JSON object. Empty or other text throws and is
                // routed to the catch block.
                JObject jmGet = (JObject)JObject.Parse(param.ToString());
                JObject jmPost = new JObject();
                jmPost.Add("access_token", PublicData.Instance.InitData.Siteid);
                // A missing userid or scriptid key gives null here, and ToString then throws, so
                // both keys are effectively required.
                jmPost.Add("userid", jmGet["userid"].ToString());
                jmPost.Add("scriptid", jmGet["scriptid"].ToString());
                string strjmpost = jmPost.ToString(Formatting.None);

                string strBack = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/addscript", strjmpost, 30000);
                string strReason = "";
                if (jmGet["userid"].ToString().Length > 0)
                {
                    JObject jmBack = (JObject)JObject.Parse(jmGet["userid"].ToString());
                    if (jmBack["reason"] != null)
                    {
                        strReason = jmBack["reason"].ToString();
                    }
                }


                // An empty reply is reported as a connection failure rather than parsed.
                if (strBack.Length == 0)
                {
                    MyDebug.debug("内置机器人连接失败.url:");
                    strErr = "内置机器人连接失败";
                }
                else
                {
                    JObject jmBack = (JObject)JObject.Parse(strBack);
                    // bool.Parse accepts the True/False text that JToken.ToString gives for a JSON
                    // boolean. A missing result key throws into the catch block.
                    if (!bool.Parse(jmBack["result"].ToString()))
                    {
                        MyDebug.debug("返回信息:" + jmBack["message"].ToString());
                        // Only this exact message maps to the script-exists error. Every other
                        // failure message becomes the generic failure text.
                        if (jmBack["message"].ToString() == "已经存在")
                        {
                            strErr = "脚本已经存在";
                        }
                        else
                        {
                            strErr = "添加失败";
                        }
                    }
                    else
                    {
                        bRet = true;
                    }
                }

                // The JObject is concatenated as its JSON text, so the page receives an object
                // literal with result, message and reason.
                data["result"] = bRet;
                data["message"] = strErr;
                data["reason"] = strReason;
                // 执行JS回调。
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("channel-editor-frame").ExecuteJavaScript("addChannelScriptCallback(" + data + ")");
            }
            catch (Exception ex)
            {
                // Here the callback receives a JSON-encoded string instead of the result object,
                // so the page function has to cope with both shapes.
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("channel-editor-frame").ExecuteJavaScript("addChannelScriptCallback(" + JsonConvert.SerializeObject("后台错误，请联系客服") + ")");
            }
        }

        /// <summary>
        /// Handler for the update call. It uses the same argument handling as AddChannelScript and
        /// feeds AsyncUpdateChannelScript.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateChannelScript(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string str;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                str = e.Arguments[0].StringValue.ToString();
            }
            else
            {
                str = string.Empty;
            }
            ThreadPool.QueueUserWorkItem(AsyncUpdateChannelScript, str);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncUpdateChannelScript(Object param)
        {
            JObject data = new JObject();
            bool bRet = false;
            string strErr = "";
            try
            {
                JObject jmGet = (JObject)JObject.Parse(param.ToString());
                JObject jmPost = new JObject();
                jmPost.Add("access_token", PublicData.Instance.InitData.Siteid);
                jmPost.Add("userid", jmGet["userid"].ToString());
                jmPost.Add("scriptid", jmGet["scriptid"].ToString());

                // scriptype defaults to 1 when absent, and a negative value is raised to 0. For
                // example, -3 is sent as 0, while 5 passes through unchanged.
                int nscordetype = 1;
                if (jmGet["scriptype"] != null)
                {
                    nscordetype = BelnoRix.ToInt(jmGet["scriptype"]);
                    if (nscordetype < 0)
                        nscordetype = 0;
                }

                jmPost.Add("scriptype", nscordetype);

                string strReason = "";
                if (jmGet["userid"].ToString().Length > 0)
                {
                    JObject jmBack = (JObject)JObject.Parse(jmGet["userid"].ToString());
                    if (jmBack["reason"] != null)
                    {
                        strReason = jmBack["reason"].ToString();
                    }
                }
               
                string strjmpost = jmPost.ToString(Formatting.None);

                // Unlike the add path, this posts to /updatescript, and the body also carries
                // scriptype as a number.
                string strBack = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/updatescript", strjmpost, 30000);
                if (strBack.Length == 0)
                {
                    MyDebug.debug("内置机器人连接失败.url:");
                    strErr = "内置机器人连接失败";
                }
                else
                {
                    JObject jmBack = (JObject)JObject.Parse(strBack);
                    // Reply handling matches the add path, including the same message texts.
                    if (!bool.Parse(jmBack["result"].ToString()))
                    {
                        MyDebug.debug("返回信息:" + jmBack["message"].ToString());
                        if (jmBack["message"].ToString() == "已经存在")
                        {
                            strErr = "脚本已经存在";
                        }
                        else
                        {
                            strErr = "添加失败";
                        }
                    }
                    else
                    {
                        bRet = true;
                    }
                }


                data["result"] = bRet;
                data["message"] = strErr;
                data["reason"] = strReason;
                // 执行JS回调。
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("channel-editor-frame").ExecuteJavaScript("updateChannelScriptCallback(" + data + ")");
            }
            catch (Exception ex)
            {
                // As in the add path, the catch block sends a plain JSON string to
                // updateChannelScriptCallback instead of the result object.
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("channel-editor-frame").ExecuteJavaScript("updateChannelScriptCallback(" + JsonConvert.SerializeObject("后台错误，请联系客服") + ")");
            }
        }
    }
}
