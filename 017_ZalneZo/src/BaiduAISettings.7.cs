/*
 * Lets an embedded Chromium page read and save AI settings and list enabled models through an HTTP
 * backend. The V8 handlers take the page's first argument as JSON text and queue a thread-pool
 * worker, so the page's call returns at once. Each worker builds a compact JSON request carrying
 * the session token and POSTs it to a path under SystemPara.WTBotUrl with a 30000 timeout. It then
 * reads the backend's success, msg and rows fields and calls a JavaScript function in the "main"
 * frame with the outcome. Backend failures show a message box first, and exceptions are reported
 * through ShowErrorJs.
 */
using System.Threading;
using System;
using System.Net.Mail;
using System.Web;
using System.Drawing.Printing;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Web.UI;
using System.Net.Sockets;
using System.Net.Mime;
using System.Xml;
using Newtonsoft.Json.Linq;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Chromium.Event;
using Net.HtmlUI;

namespace ZalneZo
{
    /// <summary>
    /// 百度AI设置
    /// </summary>
    internal partial class BaiduAISettings : Net.HtmlUI.JSObject
    {
        #region 页面方法
        /// <summary>
        /// 获取百度AI的配置,异步方式
        /// <summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void GetAsyncAISettings(object param)
        {
            // param:{"aitype":值}
            // return:{"success":true,"msg":"","rows":""}
            var result = new JObject();  //返回的json结果
            // Stays false unless the backend reports success, so every early failure path still
            // sends "success": false to the page.
            var isok = false;  //是否执行成功
            var mess = "";   //提示信息
            var rows = "";   //下级接口返回的数据
            var outdata ="";  //调用下级接口的报文
            var backmsg ="";  //下级接口返回的结果
            var indata = new JObject();  //调用下级接口入参信息
            try
            {
                // The param is expected to be JSON text such as {"aitype":"x"}; that example
                // yields the request {"token":…,"type":"x"}. If this input or the backend reply
                // lacks an expected field, the indexer or cast throws and control lands in the
                // catch block.
                var para = (JObject)JsonConvert.DeserializeObject(param.ToString());
                var aitype = para["aitype"].ToString();
                indata.Add("token", SystemPara.GetToken());
                indata.Add("type", aitype);
                outdata = (string)JsonConvert.SerializeObject(indata, Newtonsoft.Json.Formatting.None);
                // Runs on a thread-pool thread, so this blocking POST does not hold up the browser
                // callback that queued it.
                backmsg = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/api/ai/settings", outdata, 30000);
                // An empty reply is handled apart from a failed one, because deserializing empty
                // text would not give an object to index.
                if (backmsg.Length == 0)
                {
                    MessageBox.Show("服务器返回为空");
                    mess = "服务器无返回数据";
                }
                else
                {
                    var idata = (JObject)JsonConvert.DeserializeObject(backmsg);
                    // The success token's text, such as "True" or "False", goes through
                    // Convert.ToBoolean. A missing success field makes the indexer return null and
                    // throws, which sends control to the catch block.
                    var isfail = !Convert.ToBoolean(idata["success"].ToString());
                    if (isfail == true)
                    {
                        MessageBox.Show("获取百度AI配置失败:" + idata["msg"].ToString());
                        // Only this exact message text switches the page message to the re-login
                        // prompt; any other failure gets the generic message.
                        var issu = (idata["msg"].ToString() == "token 无效");
                        if (issu ==true){
                            mess = "请重新登录";
                        }
                        else
                        {
                            mess = "获取百度AI配置失败";
                        }
                    }
                    else
                    {
                        // Rows are stored as the JSON text of the backend's rows value, so the
                        // page receives a string rather than a nested array or object.
                        rows = idata["rows"].ToString();
                        isok = true;
                    }
                }
                result.Add("success", isok);  //是否调用成功
                result.Add("msg", mess);
                result.Add("rows", rows);
                // The page's "main" frame is reached through pForm, which must be an HtmlUIForm or
                // the cast throws into the catch block.
                var frame = ((Net.HtmlUI.HtmlUIForm)pForm).ChromiumWebBrowser.Browser.GetFrame("main");
                // JObject.ToString() produces JSON text, which is also a valid JavaScript object
                // literal, so it is pasted directly as the call's argument.
                frame.ExecuteJavascript("GetAISettingsJs(" + result.ToString() + ")");
            }
            catch (Exception ex)
            {
                // This method only logs the exception before notifying the page, while the other
                // two workers also show it in a message box.
                MyDebug.debug(ex);
                ((Net.HtmlUI.HtmlUIForm)pForm).ChromiumWebBrowser.Browser.GetFrame("main").ExecuteJavascript("ShowErrorJs(" + JsonConvert.ToString("获取数据异常") + ")");
            }
        }

        /// <summary>
        /// 保存百度AI的配置
        /// <summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAISettings(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            var parent = "";

            // Without a usable first argument, parent stays an empty string. The worker then fails
            // to parse it and reports through ShowErrorJs.
            if (e.Arguments.Length != 0)
                if (e.Arguments[0] != null)
                    if (string.IsNullOrEmpty(e.Arguments[0].ToString()) == false)
                        parent = e.Arguments[0].ToString();

            // Queues the save so the HTTP round trip, up to the 30000 timeout, happens off the V8
            // handler.
            ThreadPool.QueueUserWorkItem(new WaitCallback(SetAsyncAISettings), parent);
        }
        /// <summary>
        /// 保存百度AI的配置,异步方式
        /// <summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAsyncAISettings(object param)
        {
            // param: {"type":值,"formdata":{字段:值,字段:值}}
            // return: {"success":true/false, "msg":""}
            var result = new JObject();
            var isok = false;
            var mess = "";
            var ptable = new JObject();
            var outdata ="";  //调用下级接口的报文
            var backmsg ="";  //下级接口返回的结果
            var indata = new JObject();  //调用下级接口入参信息
            try
            {
                var paramObj = (JObject)JsonConvert.DeserializeObject(param.ToString());
                // Re-parses formdata from its text, giving an independent object to extend. If the
                // form already holds a "userid" field, the Add below throws on the duplicate name
                // and the catch path runs.
                ptable = (JObject)JsonConvert.DeserializeObject(((JObject)paramObj)["formdata"].ToString());
                var aitype = paramObj["type"].ToString();

                indata.Add("token", SystemPara.GetToken());
                ptable.Add("userid", SystemPara.GetUserId());
                // The request nests the form fields under "settings", alongside the token and the
                // type taken from the page's "type" key.
                indata.Add("settings", ptable);
                indata.Add("type", aitype);
                outdata = (string)JsonConvert.SerializeObject(indata, Newtonsoft.Json.Formatting.None);
                backmsg = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/api/ai/savesettings", outdata, 30000);
                if (backmsg.Length == 0)
                {
                    MessageBox.Show("服务器返回为空");
                    mess = "服务器无返回数据";
                }
                else
                {
                    var idata = (JObject)JsonConvert.DeserializeObject(backmsg);
                    var isfail = !Convert.ToBoolean(idata["success"].ToString());
                    if (isfail == true)
                    {
                        MessageBox.Show("调用接口失败:" + idata["msg"].ToString());
                        var issu = (idata["msg"].ToString() == "token 无效");
                        if (issu ==true){
                            mess = "请重新登录";
                        }
                        else
                        {
                            mess = "保存百度AI配置失败";
                        }
                    }
                    else
                    {
                        // A successful save sends no rows, so SetAISettingsJs gets only success
                        // and msg.
                        isok = true;
                    }
                }
                result.Add("success", isok);  //是否调用成功
                result.Add("msg", mess);
                var frame = ((Net.HtmlUI.HtmlUIForm)pForm).ChromiumWebBrowser.Browser.GetFrame("main");
                frame.ExecuteJavascript("SetAISettingsJs(" + result.ToString() + ")");
            }
            catch (Exception ex)
            {
                // The full exception text appears in the dialog, but the page only receives a
                // fixed message.
                MessageBox.Show("保存百度AI配置异常:" + ex.ToString());
                ((Net.HtmlUI.HtmlUIForm)pForm).ChromiumWebBrowser.Browser.GetFrame("main").ExecuteJavascript("ShowErrorJs(" + JsonConvert.ToString("保存百度AI配置异常") + ")");
            }
        }

        /// <summary>
        /// 获取百度AI已开通的模型
        /// <summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void GetAIModes(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // param:{"aitype":值}
            var parent = string.Empty;
            if (e.Arguments.Length != 0)
            {
                if (e.Arguments[0] != null)
                {
                    if (string.IsNullOrEmpty(e.Arguments[0].ToString()) == false)
                    {
                        parent = e.Arguments[0].ToString();
                    }
                }
            }
            // Same argument rule as SetAISettings: a missing, null or empty first argument becomes
            // an empty string for the worker.
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetAsyncAIModes), parent);
        }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void GetAIModesNew(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            var parent = string.Empty;

            // Always queues an empty string, whatever arguments the page passed.
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetAsyncAIModesNew), parent);
        }
        /// <summary>
        /// 获取百度已开通的模型,异步方式
        /// <summary>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        private void GetAsyncAIModes(object param)
        {
            // param: {"aitype":值}
            // return:{"success":true,"rows":"","msg":""}
            var result = new JObject();  //返回的json结果
            var isok = false;  //是否执行成功
            var mess = "";   //提示信息
            var rows = "";   //模型列表
            var outdata ="";  //调用下级接口的报文
            var backmsg ="";  //下级接口返回的结果
            var indata = new JObject();  //调用下级接口入参信息
            try
            {
                var para = (JObject)JsonConvert.DeserializeObject(param.ToString());
                var aitype = para["aitype"].ToString();
                // 设置查询接口参数
                indata.Add("token", SystemPara.GetToken());
                indata.Add("type", aitype);
                // 发送post 请求
                outdata = (string)JsonConvert.SerializeObject(indata, Newtonsoft.Json.Formatting.None);
                // The model list comes from the backend's query endpoint, with the same
                // token-and-type body used for reading settings.
                backmsg = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/api/query", outdata, 30000);
                if (backmsg.Length == 0)
                {
                    MessageBox.Show("服务器返回为空");
                    mess = "服务器无返回数据";
                }
                else
                {
                    // A reply that is valid JSON but not an object makes this cast throw, so the
                    // page receives ShowErrorJs instead of GetAIModesJs.
                    var idata = (JObject)JsonConvert.DeserializeObject(backmsg);
                    var isfail = !Convert.ToBoolean(idata["success"].ToString());
                    if (isfail == true)
                    {
                        MessageBox.Show("调用接口失败:" + idata["msg"].ToString());
                        var issu = (idata["msg"].ToString() == "token 无效");
                        if (issu == true)
                        {
                            mess = "请重新登录";
                        }
                        else
                        {
                            mess = "查询已开通的模型失败!";
                        }
                    }
                    else
                    {
                        // Rows are kept as text, so the page must read the model list from a
                        // string value.
                        rows = idata["rows"].ToString();
                        isok = true;
                    }
                }
                result.Add("success", isok);  //是否调用成功
                result.Add("rows", rows);  //模型id，模型名称
                result.Add("msg", mess);
                var frame = ((Net.HtmlUI.HtmlUIForm)pForm).ChromiumWebBrowser.Browser.GetFrame("main");
                // The page gets a callback on both success and reported failure, and can tell them
                // apart by the success flag.
                frame.ExecuteJavascript("GetAIModesJs(" + result.ToString() + ")");
            }
            catch (Exception ex)
            {
                // The dialog shows the exception text, and the page receives the same fixed error
                // text that GetAsyncAISettings uses.
                MessageBox.Show("GetAIModesJs的返回结果:" + ex.ToString());
                ((Net.HtmlUI.HtmlUIForm)pForm).ChromiumWebBrowser.Browser.GetFrame("main").ExecuteJavascript("ShowErrorJs(" + JsonConvert.ToString("获取数据异常") + ")");
            }
        }

        #endregion
    }
}
