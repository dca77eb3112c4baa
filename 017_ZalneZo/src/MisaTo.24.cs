/*
 * Connects JavaScript calls from an embedded Chromium page to remote services that hold switch
 * data and TX settings. Some V8 handlers send their request directly on the handler's thread.
 * Others queue an Async worker on the thread pool, passing the page's first string argument.
 * Requests carry the shop token and user id, either as wwHttp headers with a UTC tick timestamp or
 * as query parameters. Results go back into the "webview1" frame of the form held in pForm,
 * through BasicCallBack or updateSwitchParams, or through showError when an exception is caught.
 */
using System;
using HistoryRecord.Common.Http;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Chromium.Remote;
using System.Windows.Forms;
using System.Threading;
using Chromium;
using System.Timers;
using System.Web;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        /// <summary>
        /// Sends the request synchronously instead of queueing it. The first argument, URL-encoded,
        /// travels in the Para header. No callback reaches the page, so a failure shows only in the
        /// debug log.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetZhiHuiBaoSwitchData_SG(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The BRATATO build skips this switch entirely, so nothing is sent and nothing is logged.
            if (PublicData.Instance.APPName == "BRATATO")
            {
                return;
            }
            string sgid = string.Empty;
            string res = "";
            try
            {
                // The null and length checks come before indexing, so a call with no usable first
                // argument sends nothing.
                if ((e.Arguments) != null && (e.Arguments).Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    sgid = e.Arguments[0].ToString();
                    wwHttp httpHandler = new wwHttp();
                    httpHandler.Timeout = 2;
                    httpHandler.KeepAlive = true;
                    // 添加头部验证信息
                    httpHandler.AddHeader("Shoptoken", SystemPara.GetToken());
                    httpHandler.AddHeader("Para", HttpUtility.UrlEncode(sgid));
                    httpHandler.AddHeader("Destoken", SystemPara.GetUserId());
                    // Timestamp is the current UTC time as a count of 100-nanosecond ticks.
                    httpHandler.AddHeader("Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                    // The endpoint name is appended directly to SystemPara.SG_URL, so that base
                    // value has to supply any trailing slash.
                    string url = string.Format("{0}SetZhiHuiBaoSwitchData_SG", SystemPara.SG_URL);
                    res = httpHandler.GetUrl(url);
                    // A failure flagged through Error is logged with ErrorMsg. Exceptions thrown
                    // while building or sending the request go to the catch below.
                    if (httpHandler.Error)
                    {
                        MyDebug.debug("设置失败：" + httpHandler.ErrorMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }

        /// <summary>
        /// Fetches the TX setting for the shop, user and device serial number. The {0} in the
        /// format string receives the TXSetting_URL app setting, or a fixed fallback when that key
        /// is absent. An empty body leaves ret as an empty object, giving BasicCallBack({}). A body
        /// of JSON null makes ret null, and the concatenation drops it, giving BasicCallBack(). A
        /// body that is not a JSON object makes the cast throw, and the page receives showError.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncGetTXSetting(object param)
        {
            JObject ret = new JObject();
            string resStr;
            try
            {
                string url = string.Format("{0}api/TXAPI/GetTXSetting?Shoptoken=" + SystemPara.GetToken()
                    + "&destoken=" + HttpUtility.UrlEncode(SystemPara.GetUserId())
                    + "&sn=" + PublicData.Instance.sn, System.Configuration.ConfigurationManager.AppSettings["TXSetting_URL"] ?? "http://api.example/");
                resStr = HttpUtil.SendHttpGet(url);
                bool hasData = resStr.Length != 0;
                if (hasData)
                {
                    ret = (JObject)JsonConvert.DeserializeObject(resStr);
                }
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("webview1").ExecuteJavascript("BasicCallBack(" + (ret == null ? null : ret.ToString()) + ")");
            }
            catch (Exception ex)
            {
                // JsonConvert.ToString turns the fixed message into a quoted JavaScript string
                // literal, so it can be spliced into the showError call.
                MyDebug.debug("保存失败，请去王明提示！：", ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("webview1").ExecuteJavascript("showError(" + JsonConvert.ToString("获取设置失败") + ")");
            }
        }

        /// <summary>
        /// Posts the page's first argument, wrapped as {"data": ...}, to SaveTXSetting on the same
        /// base address as AsyncGetTXSetting. The post runs synchronously on the handler's thread.
        /// The response is passed to BasicCallBack in the same way as in AsyncGetTXSetting,
        /// including the empty-body and null cases.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveTXSettingpara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jo = new JObject();
            bool ok = false;
            string res;
            string url;
            try
            {
                JObject para = new JObject();
                if ((e.Arguments) == null || (e.Arguments).Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // Returning here skips both the operation log and any page callback, so the
                    // page gets no reply to a missing or empty argument.
                    return;
                }
                para.Add("data", e.Arguments[0].StringValue.ToString());
                url = string.Format("{0}api/ConfigAPI/SaveTXSetting?Shoptoken=" + SystemPara.GetToken()
                    + "&destoken=" + HttpUtility.UrlEncode(SystemPara.GetUserId())
                    + "&sn=" + PublicData.Instance.sn, System.Configuration.ConfigurationManager.AppSettings["TXSetting_URL"] ?? "http://api.example/");
                res = HttpUtil.SendHttpPost(url, para.ToString(), 30000);
                ok = res.Length != 0;
                if (ok)
                {
                    jo = (JObject)JsonConvert.DeserializeObject(res);
                }
                // The operation log entry is written once the post returns, even when the response
                // body was empty.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.TENGXUNGUANGGAO, "");
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("webview1").ExecuteJavascript("BasicCallBack(" + (jo == null ? null : jo.ToString()) + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug("保存失败，请去王明提示！：", ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("webview1").ExecuteJavascript("showError(" + JsonConvert.ToString("系统异常") + ")");
            }
        }

        /// <summary>
        /// Returns at once and leaves the HTTP call to AsyncGetSgData on a pool thread. The empty
        /// para is only the work item's state object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetSgData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            ThreadPool.QueueUserWorkItem(AsyncGetSgData, para);
        }

        /// <summary>
        /// Takes the first argument when it is a non-empty string, and otherwise an empty string.
        /// It queues AsyncSetSgData either way, so the write still goes out with an empty value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetSgData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para = string.Empty;
            if ((e.Arguments).Length > 0)
            {
                if (e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    para = e.Arguments[0].StringValue.ToString();
                }
            }
            ThreadPool.QueueUserWorkItem(AsyncSetSgData, para);
        }

        /// <summary>
        /// Reads switch data from GetBaiduSwitchData_SG under SG_URL, passes the body through
        /// Robot.Decrypt, parses it and adds authMaxTime. On an Error flag, the page instead
        /// receives {"errorStatus": false, "errorMsg": ...} through the same updateSwitchParams
        /// callback, without authMaxTime.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncGetSgData(object sender)
        {
            string txtCustomerList = string.Empty;
            JObject jsonObject = new JObject();
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.Timeout = 2;
                httpHandler.KeepAlive = true;
                // 添加头部验证信息
                httpHandler.AddHeader("Shoptoken", SystemPara.GetToken());
                httpHandler.AddHeader("Destoken", SystemPara.GetUserId());
                httpHandler.AddHeader("Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string menthorUrl = string.Format("{0}GetBaiduSwitchData_SG", SystemPara.SG_URL);
                txtCustomerList = httpHandler.GetUrl(menthorUrl);
                if (httpHandler.Error)
                {
                    jsonObject.Add("errorStatus", false);
                    jsonObject.Add("errorMsg", httpHandler.ErrorMsg);
                }
                else
                {
                    // If parsing gives null, the Add below throws and the catch sends showError. A
                    // parsed value that is not an object fails at the cast in the same way.
                    jsonObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(txtCustomerList));
                    jsonObject.Add("authMaxTime", SystemPara.AuthMaxTime);
                }
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("webview1").ExecuteJavascript("updateSwitchParams(" + (jsonObject == null ? null : jsonObject.ToString()) + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("webview1").ExecuteJavascript("showError(" + JsonConvert.ToString("获取开关数据失败") + ")");
            }
        }

        /// <summary>
        /// SetSgData always passes a string here, which goes URL-encoded in the Para header. The
        /// decrypted response goes to updateSwitchParams in the same shape as AsyncGetSgData's, but
        /// without authMaxTime.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSetSgData(object para)
        {
            JObject jsonObject = new JObject();
            string txtCustomerList = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.Timeout = 2;
                httpHandler.KeepAlive = true;
                // 添加头部验证信息
                httpHandler.AddHeader("Shoptoken", SystemPara.GetToken());
                httpHandler.AddHeader("Para", HttpUtility.UrlEncode(para.ToString()));
                httpHandler.AddHeader("Destoken", SystemPara.GetUserId());
                httpHandler.AddHeader("Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string url = string.Format("{0}SetBaiduSwitchData_SG", SystemPara.SG_URL);
                txtCustomerList = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jsonObject.Add("errorStatus", false);
                    jsonObject.Add("errorMsg", httpHandler.ErrorMsg);
                }
                else
                {
                    jsonObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(txtCustomerList));
                }
                // This runs in both branches, so a change is logged even when the request reported
                // an error.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.SOUGOUZIXUN, "");
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("webview1").ExecuteJavascript("updateSwitchParams(" + (jsonObject == null ? null : jsonObject.ToString()) + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("webview1").ExecuteJavascript("showError(" + JsonConvert.ToString("系统异常") + ")");
            }
        }

        /// <summary>
        /// Same BRATATO exclusion as the other _SG entry point; other builds queue the write on the
        /// thread pool with the first string argument or an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetSwitchData_SG(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicData.Instance.APPName == "BRATATO")
            {
                return;
            }
            string param = string.Empty;
            if ((e.Arguments).Length > 0)
            {
                if (e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    param = e.Arguments[0].StringValue.ToString();
                }
            }
            ThreadPool.QueueUserWorkItem(AsyncSetSwitchData_SG, param);
        }
    }
}
