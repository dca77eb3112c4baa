/*
 * Handles two page requests about setting categories by posting JSON to the WTBotUrl server and
 * replying through JavaScript callbacks in the "main" frame. GetSettingCategories hands the work
 * to a thread-pool thread, where AsynGetSettingCategories posts the user id and returns success,
 * message and the category array to getSettingCategoriesCallBack. AddSettingCategories runs on the
 * calling thread, forwards four fields from its first JavaScript argument plus the user id, logs
 * an operation on success and replies to addSettingCategoriesCallBack. Both read the server's
 * "success" and "msg" fields and turn a login-timeout reply into a prompt to log in again.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace ZalneZo
{
    partial class Keyword : JSObject
    {
        /// <summary>
        /// Ignores the JavaScript arguments and returns at once; the answer reaches the page later,
        /// from a pool thread, through getSettingCategoriesCallBack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetSettingCategories(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string state = string.Empty;
            // Queuing keeps the HTTP wait, up to 30000 ms, off the handler's thread.
            ThreadPool.QueueUserWorkItem(AsynGetSettingCategories, state);
        }

        /// <summary>
        /// 异步获取设置关键字分类列表
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynGetSettingCategories(object param)
        {
            // The reply always has success, msg and data keys; on any failure data stays an empty
            // array.
            JObject result = new JObject();
            JArray arr = new JArray();
            string message = "";
            JObject obj = new JObject();
            obj.Add("user_id", PublicData.Instance.InitData.Userid);
            bool bollTag = false;
            string str = obj.ToString(Formatting.None);
            try
            {
                string param1 = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/job_getsettingcategories", str, 30000);
                // An empty response is treated as no server reply, and success stays false.
                if (param1.Length == 0)
                {
                    MyDebug.debug("地址不正确");
                    message = "服务器无响应";
                }
                else
                {
                    JObject obj2 = (JObject)JsonConvert.DeserializeObject(param1);
                    // "success" is read as text and parsed, so "True" and "true" both count as
                    // success.
                    if (!Convert.ToBoolean(obj2["success"].ToString()))
                    {
                        MyDebug.debug("服务器返回：" + obj2["msg"].ToString());
                        // Only this exact text gives the re-login prompt; any other failure text
                        // is replaced with a fixed failure message.
                        if (obj2["msg"].ToString() == "登录超时")
                        {
                            message = "登录超时，请重新登录";
                        }
                        else
                        {
                            message = "获取设置分类失败";
                        }
                    }
                    else
                    {
                        // "data" must be a JSON array, or the cast throws and the catch below
                        // reports failure.
                        arr = (JArray)JsonConvert.DeserializeObject(obj2["data"].ToString());
                        bollTag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The page is still called back, with success false and whatever message was set
                // before the throw.
                bollTag = false;
                MyDebug.debug("异常：" + ex.ToString());
            }
            // The JSON is pasted into the call text, so the callback receives it as an object
            // literal.
            result.Add("success", bollTag);
            result.Add("msg", message);
            result.Add("data", arr);
            ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("getSettingCategoriesCallBack(" + result?.ToString() + ")");
        }

        /// <summary>
        /// 新增设置关键字分类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddSettingCategories(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string message = "";
            bool bollTag = false;
            JObject result = new JObject();
            try
            {
                // With no arguments or an empty first argument nothing is sent and no callback
                // runs.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // The argument must be a JSON object with all four keys read below; a missing
                    // key throws into the catch.
                    JObject param1 = (JObject)JsonConvert.DeserializeObject(e.Arguments[0].ToString());
                    JObject param = new JObject();
                    // An empty cbp_image_type replies with failure and an empty message without
                    // contacting the server.
                    if (param1["cbp_image_type"].ToString() == "")
                    {
                        result.Add("success", false);
                        result.Add("msg", "");
                        ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("addSettingCategoriesCallBack(" + result?.ToString() + ")");
                        return;
                    }
                    param.Add("user_id", PublicData.Instance.InitData.Userid);
                    param.Add("cbp_image_type", param1["cbp_image_type"].ToString());
                    param.Add("cbp_image", param1["cbp_image"].ToString());
                    param.Add("image_type", param1["image_type"].ToString());
                    param.Add("cbp_name", param1["cbp_name"].ToString());
                    string str = param.ToString(Formatting.None);
                    string returnvalues = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/job_addsettingcategories", str, 30000);
                    if (returnvalues.Length == 0)
                    {
                        MyDebug.debug("地址不正确");
                        message = "服务器无响应";
                    }
                    else
                    {
                        JObject obj2 = (JObject)JsonConvert.DeserializeObject(returnvalues);
                        if (!Convert.ToBoolean(obj2["success"].ToString()))
                        {
                            MyDebug.debug("服务器返回：" + obj2["msg"].ToString());
                            if (obj2["msg"].ToString() == "登录超时")
                            {
                                message = "登录超时，请重新登录";
                            }
                            else if (obj2["msg"].ToString().IndexOf("~") != -1)
                            {
                                message = obj2["msg"].ToString();
                            }
                            else
                            {
                                message = "新增设置分类失败";
                            }
                        }
                        else
                        {
                            bollTag = true;
                            // Only a successful add writes an operation log entry, with empty
                            // detail text.
                            OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.FENZHISHEZHI, "");
                        }
                    }
                    // Reached for both the empty-response path and the parsed-reply path, so the
                    // page hears back on each.
                    result.Add("success", bollTag);
                    result.Add("msg", message);
                    ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("addSettingCategoriesCallBack(" + result?.ToString() + ")");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only written to debug output; the page gets no callback on this
                // path.
                MyDebug.debug("异常：" + ex.ToString());
            }
        }
    }

}
