/*
 * Bridges calls from the embedded Chromium page into background HTTP posts to the configured robot
 * service. Each V8 handler first checks the application name, then copies the first JavaScript
 * argument into a string (empty when it is missing) and queues a worker on the thread pool, so the
 * browser callback returns at once. Each worker shown builds a form post with the token,
 * URL-encoded data, user id and a UTC timestamp, and sends it to an endpoint under the KSRobot_URL
 * setting. On an exception, the worker asks the page's main frame to show a failure message key.
 */
using System;
using HistoryRecord.Common.Http;
using System.Threading;
using System.Web;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Chromium.Remote;
using Chromium.Remote.Event;
using System.Data.SQLite;
using System.Windows.Forms;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        /// <summary>
        /// Entry point bound to a JavaScript function; it does no network work itself and passes
        /// the argument text to AsyncSetCategoriesData_KS.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetCategoriesData_KS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string value;
            bool NewAssistantMode;

            // When the application name matches exactly, the call is ignored: nothing is queued
            // and the page gets no reply. The same check opens every handler here.
            NewAssistantMode = PublicData.Instance.APPName == "ZhanDianAssistantKS";
            if (NewAssistantMode)
            {
                return;
            }
            value = string.Empty;
            // The argument must exist, have a string value and render non-empty; otherwise value
            // stays empty and the worker receives "", which it cannot parse into an object.
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                value = e.Arguments[0].StringValue.ToString();
            }
            // Queueing moves the HTTP call off the browser callback thread, so the worker runs
            // later and in no set order relative to other queued workers.
            ThreadPool.QueueUserWorkItem(AsyncSetCategoriesData_KS, value);
        }

        /// <summary>
        /// Runs on a thread-pool thread and expects param to be JSON text for an object; any
        /// failure from parsing through the request ends in the catch.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSetCategoriesData_KS(object param)
        {
            JObject jsonResult;
            string rsp;
            string requestResult;
            wwHttp handler;
            string requestUrl;
            bool hasName;
            bool hasError;

            jsonResult = new JObject();
            rsp = string.Empty;
            requestResult = string.Empty;
            try
            {
                // A JSON array or scalar fails this cast, and empty text yields null so the next
                // line throws; both cases reach the catch.
                JObject json = (JObject)JsonConvert.DeserializeObject(param.ToString());
                // FenZhiName2 is taken out before sending, so it is logged locally but never
                // posted. Example: {"a":1,"FenZhiName2":"x"} logs "x" and posts {"a":1}.
                hasName = json.Property("FenZhiName2") != null;
                if (hasName)
                {
                    requestResult = json["FenZhiName2"].ToString();
                    json.Remove("FenZhiName2");
                    // The log entry is written before the request, so it is recorded even when the
                    // post later fails.
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, requestResult);
                }

                handler = new wwHttp();
                handler.KeepAlive = true;
                handler.AddPostKey("token", SystemPara.GetToken());
                // The object is reserialized with Json.NET's default indented formatting and then
                // URL-encoded as the data field.
                handler.AddPostKey("data", HttpUtility.UrlEncode(json.ToString()));
                handler.AddPostKey("userid", SystemPara.GetUserId());
                handler.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                // The base address comes from the KSRobot_URL app setting, with a built-in default
                // when the setting is absent; the path is appended after a slash, so a setting
                // that ends in a slash yields a double slash.
                requestUrl = string.Format("{0}/WebConfigAgtControl/SetFenZhiHuaShu", System.Configuration.ConfigurationManager.AppSettings["KSRobot_URL"] ?? "https://api.robot.example");
                rsp = handler.GetUrl(requestUrl);
                hasError = handler.Error;
                // On a reported transport error, the worker stores the message in its local result
                // and returns without calling into the page.
                if (hasError)
                {
                    jsonResult.Add("result", false);
                    jsonResult.Add("message", handler.ErrorMsg);
                    return;
                }
                // The response must be a JSON object; other text throws here, and the catch then
                // shows the failure message.
                jsonResult = (JObject)JsonConvert.DeserializeObject(rsp.Trim());
            }
            catch (Exception ext)
            {
                // The catch runs on the pool thread, casts the owning form to frmMain and runs
                // showMessage in the frame named "main" with the key #SetCategoriesFailed.
                MyDebug.debug("AsyncSetCategoriesData_KS: " + ext);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showMessage('" + "#SetCategoriesFailed" + "');");
            }
        }

        /// <summary>
        /// Same gate and argument handling as the other handlers; the text goes to
        /// AsyncSetPrivatePublicCategoriesKSData on the thread pool.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesKSData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string value;
            bool NewAssistantMode;

            NewAssistantMode = PublicData.Instance.APPName == "ZhanDianAssistantKS";
            if (NewAssistantMode)
            {
                return;
            }
            value = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                value = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(AsyncSetPrivatePublicCategoriesKSData, value);
        }

        /// <summary>
        /// Forwards the first argument unchanged to AsyncDelCategoriesData_KS; a missing or empty
        /// argument becomes "".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DelCategoriesData_KS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string value;
            bool NewAssistantMode;

            NewAssistantMode = PublicData.Instance.APPName == "ZhanDianAssistantKS";
            if (NewAssistantMode)
            {
                return;
            }
            value = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                value = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(AsyncDelCategoriesData_KS, value);
        }

        /// <summary>
        /// Unlike the set-categories worker, this one does not parse param: the raw text is
        /// URL-encoded and posted as is, so an empty argument posts an empty data field.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncDelCategoriesData_KS(object param)
        {
            JObject jsonResult;
            string rsp;
            string requestUrl;
            bool hasError;

            jsonResult = new JObject();
            rsp = string.Empty;
            try
            {
                wwHttp handler = new wwHttp();
                handler.KeepAlive = true;
                handler.AddPostKey("token", SystemPara.GetToken());
                handler.AddPostKey("data", HttpUtility.UrlEncode(param.ToString()));
                handler.AddPostKey("userid", SystemPara.GetUserId());
                handler.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                // Targets the WebPref/DelCategories path under the same configured base address.
                requestUrl = string.Format("{0}/WebPref/DelCategories", System.Configuration.ConfigurationManager.AppSettings["KSRobot_URL"] ?? "https://api.robot.example");
                rsp = handler.GetUrl(requestUrl);
                hasError = handler.Error;
                if (hasError)
                {
                    jsonResult.Add("result", false);
                    jsonResult.Add("message", handler.ErrorMsg);
                    return;
                }
                jsonResult = (JObject)JsonConvert.DeserializeObject(rsp.Trim());
            }
            catch (Exception ext)
            {
                // Unlike the other workers, this one logs the exception alone, with no worker name.
                MyDebug.debug(ext);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showMessage('" + "#RequestFailed" + "');");
            }
        }

        /// <summary>
        /// Forwards the switch argument text to AsyncSetZhiHuiBaoSwitchData_KS after the same
        /// application-name check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetZhiHuiBaoSwitchData_KS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string value;
            bool NewAssistantMode;

            NewAssistantMode = PublicData.Instance.APPName == "ZhanDianAssistantKS";
            if (NewAssistantMode)
            {
                return;
            }
            value = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                value = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(AsyncSetZhiHuiBaoSwitchData_KS, value);
        }

        /// <summary>
        /// Posts the raw argument text to the ChangeKS2 path, as the delete worker does; failures
        /// show #RequestFailed rather than the categories-specific key.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSetZhiHuiBaoSwitchData_KS(object param)
        {
            JObject jsonResult;
            string rsp;
            string requestUrl;
            bool hasError;

            jsonResult = new JObject();
            rsp = string.Empty;
            try
            {
                wwHttp handler = new wwHttp();
                handler.KeepAlive = true;
                handler.AddPostKey("token", SystemPara.GetToken());
                handler.AddPostKey("data", HttpUtility.UrlEncode(param.ToString()));
                handler.AddPostKey("userid", SystemPara.GetUserId());
                handler.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                requestUrl = string.Format("{0}/WebConfigAgtControlAc7ftm/ChangeKS2", System.Configuration.ConfigurationManager.AppSettings["KSRobot_URL"] ?? "https://api.robot.example");
                rsp = handler.GetUrl(requestUrl);
                hasError = handler.Error;
                if (hasError)
                {
                    jsonResult.Add("result", false);
                    jsonResult.Add("message", handler.ErrorMsg);
                    return;
                }
                jsonResult = (JObject)JsonConvert.DeserializeObject(rsp.Trim());
            }
            catch (Exception ext)
            {
                MyDebug.debug("AsyncSetZhiHuiBaoSwitchData_KS: " + ext);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showMessage('" + "#RequestFailed" + "');");
            }
        }

        /// <summary>
        /// Queues AsyncSetPrivatePublicCategoriesSpeechKSData with the argument text, or with ""
        /// when no usable argument was passed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesSpeechKSData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string value;
            bool NewAssistantMode;

            NewAssistantMode = PublicData.Instance.APPName == "ZhanDianAssistantKS";
            if (NewAssistantMode)
            {
                return;
            }
            value = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                value = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(AsyncSetPrivatePublicCategoriesSpeechKSData, value);
        }
    }
}
