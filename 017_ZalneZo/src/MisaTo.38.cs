/*
 * Bridges calls from a page in the embedded Chromium browser to an HTTP back end for ShenMa domain
 * and keyword HuaShu messages. Each handler reads the page's first string argument, does nothing
 * when the app name is "DemoApp", and queues a worker on the thread pool so the browser callback
 * returns at once. Each worker posts the user id, token, site id and the URL-encoded payload to a
 * URL built from a literal prefix plus SystemPara.ShenMa_URL. It then parses the URL-decoded reply
 * into a JObject. The two save-style workers also remove the BDPROMOTIONGLOBALPLANFIX value from
 * the payload and record it in an operation log.
 */
using System.Web;
using HistoryRecord.Common.Http;
using Chromium.Remote.Event;
using ZalneZo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ZalneZo
{
    internal partial class MisaTo : Net.HtmlUI.JSObject
    {

        /// <summary>
        /// Worker for a domain HuaShu save, taking the JSON text as a plain object so it can run as
        /// a thread-pool callback.
        /// </summary>
        private void AsyncDomainShenMaHuaShuMsgConfigData(Object param)
        {
            JObject jobjectreturn = new JObject();
            string returnStr = string.Empty;
            string capaPlanFix = string.Empty;
            try
            {
                // A payload that is empty or is not a JSON object fails here or on the next
                // property lookup and ends in the catch block, so nothing is posted.
                JObject j = (JObject)JsonConvert.DeserializeObject(param.ToString());
                // The plan value is taken out before the payload is serialized, so the server
                // never receives it and only the operation log sees it.
                if (j.Property("BDPROMOTIONGLOBALPLANFIX") != null)
                {
                    capaPlanFix = j["BDPROMOTIONGLOBALPLANFIX"].ToString();
                    j.Remove("BDPROMOTIONGLOBALPLANFIX");
                }
                // The four post keys carry user id, token, encoded payload and site id in this
                // order; the payload goes in as j.ToString(), i.e. the JSON without the removed
                // property.
                wwHttp httpHandler = new wwHttp();
                httpHandler.AddPostKey("BDPROMOTIONGLOBALSTARTSTATUS", SystemPara.GetUserId());
                httpHandler.AddPostKey("BDPROMOTIONSOKEN", HttpUtility.UrlEncode(j.ToString()));
                httpHandler.AddPostKey("BDPROMOTIONGLOBALSTOPID", SystemPara.GetToken());
                httpHandler.AddPostKey("BDPROMOTIONGLOBALPLANFIXNAME", PublicData.Instance.InitData.Siteid);
                // Domain save, domain delete and keyword save all post to this same prefix; only
                // keyword delete uses a different one.
                string url = "JSONSEU_URL" + SystemPara.ShenMa_URL;
                returnStr = httpHandler.GetUrl(url);
                // On a transport error the reply is not parsed and the result object holds only
                // the failure flag and message.
                if (httpHandler.Error)
                {
                    jobjectreturn.Add("IsSuccess", false);
                    jobjectreturn.Add("Message", httpHandler.ErrorMsg);
                }
                else
                {
                    // The reply is URL-decoded before parsing; a body that is not a JSON object
                    // makes the cast throw into the catch block.
                    jobjectreturn = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(returnStr));
                }
                // Written after the if/else, so the change is logged even when the request failed;
                // it is skipped only when an exception was thrown above.
                AddOperationLog(OperationType.XIUGAI, OperationContent.YUMINGHUASHU, capaPlanFix);
            }
            catch (Exception ex)
            {
                // Besides the debug log, the page's "main" frame gets a showMessage call with a
                // fixed marker string rather than the exception text.
                MyDebug.debug(ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showMessage('" + "#ErrorMsg" + "');");
            }
        }

        /// <summary>
        /// JS-bound entry point for deleting a domain HuaShu message.
        /// </summary>
        private void DelDomainShenMaHuaShuMsgConfigData(Object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicData.Instance.APPName == "DemoApp")
            {
                return;
            }
            string param = string.Empty;

            // Length is tested first so the index is never read on an empty argument list; a
            // missing or null argument becomes an empty payload instead of throwing.
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = string.Empty;
            }
            else
            {
                param = e.Arguments[0].StringValue.ToString();
            }
            // The string is passed unchanged; the worker does not parse it before posting.
            ThreadPool.QueueUserWorkItem(AsyncDelDomainShenMaHuaShuMsgConfigData, param);
        }

        /// <summary>
        /// Unlike the save workers, the raw argument text is posted without JSON parsing, so an
        /// empty string is sent as an empty payload key.
        /// </summary>
        private void AsyncDelDomainShenMaHuaShuMsgConfigData(Object param)
        {
            JObject jobjectreturn = new JObject();
            string strP = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.AddPostKey("BDPROMOTIONGLOBALSTARTSTATUS", SystemPara.GetUserId());
                httpHandler.AddPostKey("BDPROMOTIONSOKEN", HttpUtility.UrlEncode(param.ToString()));
                httpHandler.AddPostKey("BDPROMOTIONGLOBALSTOPID", SystemPara.GetToken());
                httpHandler.AddPostKey("BDPROMOTIONGLOBALPLANFIXNAME", PublicData.Instance.InitData.Siteid);
                string url = "JSONSEU_URL" + SystemPara.ShenMa_URL;
                strP = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jobjectreturn.Add("IsSuccess", false);
                    jobjectreturn.Add("Message", httpHandler.ErrorMsg);
                    // The early return skips parsing the error-free reply; there is no operation
                    // log in either path.
                    return;
                }
                jobjectreturn = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(strP));
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showMessage('" + "#ErrorMsg" + "');");
            }
        }

        /// <summary>
        /// JS-bound entry point for saving a keyword HuaShu message; same argument rules as the
        /// domain handlers.
        /// </summary>
        private void SaveShenMaKeyWordHuaShuMsg(Object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicData.Instance.APPName == "DemoApp")
            {
                return;
            }
            string param = string.Empty;

            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = string.Empty;
            }
            else
            {
                param = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(AsyncSaveShenMaKeyWordHuaShuMsg, param);
        }

        /// <summary>
        /// Same steps as the domain save worker, but logs under the keyword content type.
        /// </summary>
        private void AsyncSaveShenMaKeyWordHuaShuMsg(Object param)
        {
            JObject jobjectreturn = new JObject();
            string returnStr = string.Empty;
            string capaPlanFix = string.Empty;
            try
            {
                JObject j = (JObject)JsonConvert.DeserializeObject(param.ToString());
                if (j.Property("BDPROMOTIONGLOBALPLANFIX") != null)
                {
                    capaPlanFix = j["BDPROMOTIONGLOBALPLANFIX"].ToString();
                    j.Remove("BDPROMOTIONGLOBALPLANFIX");
                }
                wwHttp httpHandler = new wwHttp();
                httpHandler.AddPostKey("BDPROMOTIONGLOBALSTARTSTATUS", SystemPara.GetUserId());
                httpHandler.AddPostKey("BDPROMOTIONSOKEN", HttpUtility.UrlEncode(j.ToString()));
                httpHandler.AddPostKey("BDPROMOTIONGLOBALSTOPID", SystemPara.GetToken());
                httpHandler.AddPostKey("BDPROMOTIONGLOBALPLANFIXNAME", PublicData.Instance.InitData.Siteid);
                string url = "JSONSEU_URL" + SystemPara.ShenMa_URL;
                returnStr = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jobjectreturn.Add("IsSuccess", false);
                    jobjectreturn.Add("Message", httpHandler.ErrorMsg);
                }
                else
                {
                    jobjectreturn = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(returnStr));
                }
                // As in the domain save, this runs whether or not the request reported an error.
                AddOperationLog(OperationType.XIUGAI, OperationContent.GUANJIANCIHUASHU, capaPlanFix);
            }
            catch (Exception ex)
            {
                // Only the debug log is written here; the page is not told about the failure.
                MyDebug.debug(ex);
            }
        }

        /// <summary>
        /// JS-bound entry point for deleting a keyword HuaShu message.
        /// </summary>
        private void DeleteShenMaKeyWordHuaShuMsg(Object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicData.Instance.APPName == "DemoApp")
            {
                return;
            }
            string param = string.Empty;

            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = string.Empty;
            }
            else
            {
                param = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(AsyncDeleteShenMaKeyWordHuaShuMsg, param);
        }

        /// <summary>
        /// Posts the raw argument text as the payload, like the domain delete worker.
        /// </summary>
        private void AsyncDeleteShenMaKeyWordHuaShuMsg(Object param)
        {
            JObject jobjectreturn = new JObject();
            string strP = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.AddPostKey("BDPROMOTIONGLOBALSTARTSTATUS", SystemPara.GetUserId());
                httpHandler.AddPostKey("BDPROMOTIONSOKEN", HttpUtility.UrlEncode(param.ToString()));
                httpHandler.AddPostKey("BDPROMOTIONGLOBALSTOPID", SystemPara.GetToken());
                httpHandler.AddPostKey("BDPROMOTIONGLOBALPLANFIXNAME", PublicData.Instance.InitData.Siteid);
                // The only worker that uses this prefix; the suffix is still the shared ShenMa
                // URL.
                string url = "DELETE_KEYWORD_URL" + SystemPara.ShenMa_URL;
                strP = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jobjectreturn.Add("IsSuccess", false);
                    jobjectreturn.Add("Message", httpHandler.ErrorMsg);
                    return;
                }
                jobjectreturn = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(strP));
            }
            catch (Exception ex)
            {
                // Uses a delete-specific marker in the page message, unlike the domain workers.
                MyDebug.debug(ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showMessage('" + "#DelErrorMsg" + "');");
            }
        }
    }
}
