/*
 * Exposes named functions to JavaScript in an embedded Chromium page. Calling one of them runs the
 * matching C# handler registered in the constructor. The two handlers defined here each read an
 * optional string argument and queue it on the thread pool. A worker then posts the string with
 * the current user id and token to a fixed endpoint, parses the JSON reply and writes the result
 * to the debug log. The page gets no result back, because the handler returns before the request
 * is sent.
 */
using System.Windows.Forms;
using HistoryRecord.Common.Http;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using System.Threading;
using System.Web;
using System;
namespace ZalneZo
{
    internal partial class BaiduAISettings : JSObject
    {
        /// <summary>
        /// Set from the constructor argument and kept as a plain object; none of the handlers shown
        /// here read it.
        /// </summary>
        private Object pForm;
        /// <summary>
        /// Each AddFunction call gives the page a function under the quoted name, and its Execute
        /// event calls the C# handler. A page that calls a name not listed here has no function to
        /// call.
        /// </summary>
        internal BaiduAISettings(frmMain parentForm)
        {
            pForm = parentForm;
            // 设置发包类型
            AddFunction("setBaiduRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetBaiduRobotPackageTypeData);
            AddFunction("setWXRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetWXRobotPackageTypeData);
            AddFunction("setDouYinRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetDouYinRobotPackageTypeData);
            AddFunction("setKWaiRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetKWaiRobotPackageTypeData);
            AddFunction("set360RobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(Set360RobotPackageTypeData);
            AddFunction("setLandingRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetLandingRobotPackageTypeData);
            AddFunction("setTecentRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetTecentRobotPackageTypeData);
            AddFunction("setShenMaRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetShenMaRobotPackageTypeData);
            AddFunction("setWKBRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetWKBRobotPackageTypeData);
            AddFunction("setBDXiaoCXRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetBDXiaoCXRobotPackageTypeData);
            AddFunction("setKYLRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetKYLRobotPackageTypeData);
            AddFunction("setTTRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetTTRobotPackageTypeData);
            AddFunction("getAISettings").Execute += new CfrV8HandlerExecuteEventHandler(GetAISettings);
            AddFunction("setAISettings").Execute += new CfrV8HandlerExecuteEventHandler(SetAISettings);
            AddFunction("getAIModes").Execute += new CfrV8HandlerExecuteEventHandler(GetAIModes);
            AddFunction("sendAITestMsg").Execute += new CfrV8HandlerExecuteEventHandler(SendAITestMsg);
            AddFunction("setXHSRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetXHSRobotPackageTypeData);
            AddFunction("setBilibiliRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetBilibiliRobotPackageTypeData);
            AddFunction("setJLYQRobotPackageTypeData").Execute += new CfrV8HandlerExecuteEventHandler(SetJLYQRobotPackageTypeData);
            AddFunction("getAIModesNew").Execute += new CfrV8HandlerExecuteEventHandler(GetAIModesNew);
        }

        /// <summary>        
        /// 设置百度文心发包类型        
        /// </summary>        
        private void SetBaiduRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string postDataStr = "";
            // The first argument is only used when it exists and both StringValue and ToString
            // give non-empty text. A call with no argument, or with a null or empty one, still
            // goes ahead and posts an empty string.
            if ((e.Arguments.Length > 0) && (e.Arguments[0].StringValue != null) && (!string.IsNullOrEmpty(e.Arguments[0].ToString())))
            {
                postDataStr = e.Arguments[0].StringValue;
            }
            else
            {
                postDataStr = "";
            }
            // The string is passed as the work item's state object, so the worker's param is
            // always a string, at worst "". The JavaScript call returns here without waiting for
            // the HTTP round trip.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSetBaiduRobotPackageTypeData), postDataStr);
        }

        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread, so nothing here reports back to the
        /// page. Every outcome, success or failure, ends up only in the debug log (MyDebug).
        /// </summary>
        private void AsynSetBaiduRobotPackageTypeData(Object param)
        {
            string strBaseXML = "", strMessage = "", postURL;
            bool bFlag, bHasCode, bExpired;
            JObject joBaseMsg;
            try
            {
                // A new wwHttp is built for each call, so the post keys from one request never
                // carry over to another.
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddPostKey("@USER", SystemPara.GetUserId());
                // The payload is URL-encoded before it is added. For example, "a b&c" becomes
                // "a+b%26c", so spaces and ampersands cannot split the form data.
                httpHandler.AddPostKey("@POSTDATA", HttpUtility.UrlEncode(param.ToString()));
                httpHandler.AddPostKey("@AT", SystemPara.GetToken());
                // RequestType is sent as its integer value: the request mode set above, "2".
                httpHandler.AddPostKey("REQUEST_TYPE", httpHandler.PostMode.ToString());
                postURL = string.Concat("https://robot-api.example/", SystemPara.BdToBriretro_URL);
                strBaseXML = httpHandler.GetUrl(postURL);
                // An empty reply is logged as "返回数据为空" and no parsing is attempted.
                bFlag = strBaseXML.Length == 0;

                if (!bFlag)
                {
                    // The cast assumes the reply is a JSON object. A JSON array or other token
                    // makes the cast throw, and the catch below logs it.
                    joBaseMsg = (JObject)JsonConvert.DeserializeObject(strBaseXML);
                    // A reply with no "code" property makes the indexer return null, and ToString
                    // then throws; that case ends in the catch block as well. A non-empty code
                    // sends the branch on to log the server message.
                    bHasCode = !string.IsNullOrEmpty(joBaseMsg["code"].ToString());
                    if (bHasCode)
                    {
                        // When the message contains the token-expiry text, the log gets a fixed
                        // placeholder string instead of the server text.
                        bExpired = joBaseMsg["message"].ToString().Contains("当前loginInfo设置的AT已经过期");
                        if (bExpired)
                        {
                            strMessage = "获取AT[待商榷]";
                        }
                        else
                        {
                            strMessage = joBaseMsg["message"].ToString();
                        }
                        // Each log line starts with the user id in brackets, then the local time,
                        // with slashes in the culture-formatted date turned into dashes. The
                        // bracketed tag that follows tells this handler's entries apart from those
                        // of the 360 handler.
                        MyDebug.debug("[" + SystemPara.GetUserId() + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[alAIHePkrg]设置百度文心发包类型：" + strMessage);
                    }
                    else
                    {
                        // This branch runs when "code" is present but empty. The empty code value
                        // is then added to the end of the failure line.
                        MyDebug.debug("[" + SystemPara.GetUserId() + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[alAIHePkrg]设置百度文心发包类型失败：" + joBaseMsg["code"].ToString());
                    }
                }
                else
                {
                    MyDebug.debug("[" + SystemPara.GetUserId() + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[alAIHePkrg]设置百度文心发包类型：返回数据为空");
                }
            }
            catch (Exception ex)
            {
                // Network, parse and null-property exceptions all end here, so none of them reach
                // the thread pool or crash the process. The full exception text, including the
                // stack trace, is logged under this handler's tag.
                MyDebug.debug("[云帆数据导入异常][alAIHePkrg]:" + Convert.ToString(ex));
            }
        }

        /// <summary>        
        /// 设置360智脑发包类型        
        /// </summary>        
        private void Set360RobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string postDataStr = "";
            // Same argument rule as the Baidu handler: a missing, null or empty first argument is
            // posted as an empty string.
            if ((e.Arguments.Length > 0) && (e.Arguments[0].StringValue != null) && (!string.IsNullOrEmpty(e.Arguments[0].ToString())))
            {
                postDataStr = e.Arguments[0].StringValue;
            }
            else
            {
                postDataStr = "";
            }
            // Queued like the Baidu work item. The two handlers share no state, so calls to them
            // can run at the same time on separate pool threads.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynSet360RobotPackageTypeData), postDataStr);
        }

        /// <summary>
        /// Same flow as AsynSetBaiduRobotPackageTypeData, except it posts to SystemPara.Briretro_360URL
        /// and uses its own log tag. If you change one of these handlers, change the other to
        /// match.
        /// </summary>
        private void AsynSet360RobotPackageTypeData(Object param)
        {
            string strBaseXML = "", strMessage = "", postURL;
            bool bFlag, bHasCode, bExpired;
            JObject joBaseMsg;
            try
            {
                // Builds the same four post keys in the same order as the Baidu worker, with mode
                // 2 and REQUEST_TYPE "2".
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddPostKey("@USER", SystemPara.GetUserId());
                httpHandler.AddPostKey("@POSTDATA", HttpUtility.UrlEncode(param.ToString()));
                httpHandler.AddPostKey("@AT", SystemPara.GetToken());
                httpHandler.AddPostKey("REQUEST_TYPE", httpHandler.PostMode.ToString());
                // The endpoint path is appended directly to the base URL. SystemPara.Briretro_360URL
                // must therefore not start with '/', or the URL ends up with a double slash.
                postURL = string.Concat("https://robot-api.example/", SystemPara.Briretro_360URL);
                strBaseXML = httpHandler.GetUrl(postURL);
                bFlag = strBaseXML.Length == 0;

                if (!bFlag)
                {
                    // Same parsing rules as the Baidu worker. A non-object reply or a missing
                    // "code" property throws into the catch below, not into the else branch.
                    joBaseMsg = (JObject)JsonConvert.DeserializeObject(strBaseXML);
                    bHasCode = !string.IsNullOrEmpty(joBaseMsg["code"].ToString());
                    if (bHasCode)
                    {
                        // The expiry check matches a substring, so any longer server message that
                        // contains this text is also replaced by the placeholder.
                        bExpired = joBaseMsg["message"].ToString().Contains("当前loginInfo设置的AT已经过期");
                        if (bExpired)
                        {
                            strMessage = "获取AT[待商榷]";
                        }
                        else
                        {
                            strMessage = joBaseMsg["message"].ToString();
                        }
                        MyDebug.debug("[" + SystemPara.GetUserId() + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[sT1tbqu4Mgu8]设置360智脑发包类型：" + strMessage);
                    }
                    else
                    {
                        MyDebug.debug("[" + SystemPara.GetUserId() + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[sT1tbqu4Mgu8]设置360智脑发包类型失败：" + joBaseMsg["code"].ToString());
                    }
                }
                else
                {
                    MyDebug.debug("[" + SystemPara.GetUserId() + "]" + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + "[sT1tbqu4Mgu8]设置360智脑发包类型：返回数据为空");
                }
            }
            catch (Exception ex)
            {
                // Logged with the same prefix as the Baidu worker's exceptions. Only the bracketed
                // tag shows which handler failed.
                MyDebug.debug("[云帆数据导入异常][sT1tbqu4Mgu8]:" + Convert.ToString(ex));
            }
        }
    }
}
