/*
 * Handles calls from the embedded browser's JavaScript (V8 handler events) that save or delete
 * reply configuration for domains and keywords on the remote service. Each handler takes the first
 * JavaScript argument as a string and queues a worker on the thread pool, so the browser callback
 * returns at once without a result. The worker posts the user id, the URL-encoded parameter, the
 * token and a UTC tick timestamp to an endpoint under SystemPara.Tecent_URL, then URL-decodes the
 * reply and parses it as JSON. The save workers strip a "data" field before posting and record it
 * in the operation log afterwards.
 */
using HistoryRecord.Common.Http;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class MisaTo : Net.HtmlUI.JSObject
    {


        #region 类目数据维护
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DomainTecentHuaShuMsgConfigData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The parameter stays empty when no argument is passed, the first argument is null, or
            // its text is empty.
            string param = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
            }
            // Running on the thread pool keeps the blocking HTTP call off the browser's callback
            // thread.
            ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(AsyncDomainTecentHuaShuMsgConfigData), param);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDomainTecentHuaShuMsgConfigData(object param)
        {
            JObject responseJson = new JObject();
            string response = string.Empty;
            string responseContent = string.Empty;
            try
            {
                // The cast needs the parameter to be a JSON object; an array, a scalar or
                // malformed text throws and ends in the catch block.
                JObject requestJson = (JObject)JsonConvert.DeserializeObject(param.ToString());

                // Only the "data" field is taken out, for example {"id":1,"data":{"a":2}} is
                // posted as {"id":1} and {"a":2} is kept for the log.
                bool status = requestJson["data"] != null;
                if (status)
                {
                    responseContent = requestJson["data"].ToString();
                    requestJson.Remove("data");
                }

                wwHttp httpHandler = new wwHttp();
                httpHandler.AddPostKey("username", SystemPara.GetUserId());
                // The remaining JSON is URL-encoded so that it can travel as a single form value.
                httpHandler.AddPostKey("param", HttpUtility.UrlEncode(requestJson.ToString()));
                httpHandler.AddPostKey("token", SystemPara.GetToken());
                // The timestamp is UTC ticks, counted in 100-nanosecond units.
                httpHandler.AddPostKey("time", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string requestUrl = String.Format("{0}/api/HuaShu/SaveDomainConfig", SystemPara.Tecent_URL);
                response = (string)httpHandler.GetUrl(requestUrl);

                // A transport failure is recorded as status false with the handler's message;
                // otherwise the reply body is URL-decoded before it is parsed.
                if (httpHandler.Error)
                {
                    responseJson["status"] = false;
                    responseJson["msg"] = httpHandler.ErrorMsg;
                }
                else
                {
                    responseJson = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(response));
                }
                // The log entry is written whether or not the request failed, and holds an empty
                // string when the request had no "data" field.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.YUMINGHUASHU, responseContent);
            }
            catch (Exception err)
            {
                // Errors from parsing, casting or the request are sent to debug output and then
                // shown in a message box from the worker thread.
                MyDebug.debug(err);
                MessageBox.Show(((frmMain)pForm).Text + "\n", "提示：" + "#Exceptioninfo_msg" + "！");
            }

        }
        #endregion


        #region 删除

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelDomainTecentHuaShuMsgConfigData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(AsyncDelDomainTecentHuaShuMsgConfigData), param);

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelDomainTecentHuaShuMsgConfigData(object param)
        {
            JObject responseJson = new JObject();
            string response = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.AddPostKey("username", SystemPara.GetUserId());
                // Unlike the save paths, the delete sends the raw parameter text without parsing
                // it, removing "data" or writing an operation log entry.
                httpHandler.AddPostKey("param", HttpUtility.UrlEncode(param.ToString()));
                httpHandler.AddPostKey("token", SystemPara.GetToken());
                httpHandler.AddPostKey("time", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string requestUrl = String.Format("{0}/api/HuaShu/DelDomainConfig", SystemPara.Tecent_URL);
                response = (string)httpHandler.GetUrl(requestUrl);

                // The error flag picks the branch, as in the save worker.
                bool status = httpHandler.Error;
                if (status)
                {
                    responseJson["status"] = false;
                    responseJson["msg"] = httpHandler.ErrorMsg;
                }
                else
                {
                    responseJson = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(response));
                }

            }
            catch (Exception err)
            {
                MyDebug.debug(err);
                // The same message box as the domain save is shown on failure.
                MessageBox.Show(((frmMain)pForm).Text + "\n", "提示：" + "#Exceptioninfo_msg" + "！");
            }

        }
        #endregion



        #region 
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveTecentKeyWordHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(AsyncSaveTecentKeyWordHuaShuMsg), param);

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSaveTecentKeyWordHuaShuMsg(object param)
        {
            JObject responseJson = new JObject();
            string response = string.Empty;
            string responseContent = string.Empty;
            try
            {
                    // Follows the domain save path step by step, but posts to the keyword endpoint
                    // and logs under the keyword content type.
                    JObject requestJson = (JObject)JsonConvert.DeserializeObject(param.ToString());
                    bool status = requestJson["data"] != null;

                // As in the domain save, "data" is removed before posting and its text is kept for
                // the log.
                if (status)
                    {
                        responseContent = requestJson["data"].ToString();
                        requestJson.Remove("data");
                    }

                    wwHttp httpHandler = new wwHttp();
                    httpHandler.AddPostKey("username", SystemPara.GetUserId());
                    httpHandler.AddPostKey("param", HttpUtility.UrlEncode(requestJson.ToString()));
                    httpHandler.AddPostKey("token", SystemPara.GetToken());
                    httpHandler.AddPostKey("time", DateTime.Now.ToUniversalTime().Ticks.ToString());
                    string requestUrl = String.Format("{0}/api/HuaShu/SaveKeyWordConfig", SystemPara.Tecent_URL);
                    response = (string)httpHandler.GetUrl(requestUrl);

                if (httpHandler.Error)
                    {
                        responseJson["status"] = false;
                        responseJson["msg"] = httpHandler.ErrorMsg;
                    }
                    else
                    {
                        // The parsed reply is stored only in a local variable and is not passed
                        // back to the page.
                        responseJson = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(response));
                    }
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GUANJIANCIHUASHU, responseContent);
                
            }
            catch (Exception err)
            {
                // Here a failure goes only to debug output; no message box is shown.
                MyDebug.debug(err);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteTecentKeyWordHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // The argument is read with the same null and empty checks as the other handlers.
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].ToString();
            }
            // The keyword delete is queued the same way as the other operations.
            ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(AsyncDeleteTecentKeyWordHuaShuMsg), param);

        }

        #endregion 
    }
}
