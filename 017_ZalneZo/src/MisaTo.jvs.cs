/*
 * Each handler in this part of MisaTo sends one GET request to the service at
 * SystemPara.Bilibili_URL, choosing the action with a functype query value. The V8 handlers take
 * the page's first argument as a string and queue a worker on the thread pool, so the HTTP call
 * never blocks the browser callback. Each worker sets token, user id and timestamp headers on a
 * new wwHttp. It then turns the reply into a JObject, or into a failure object when the request
 * errs or returns HTML. The Get and Set workers hand that object to a named JavaScript function in
 * the "JSBackCallFun" frame, while every worker reports exceptions through ShowError there.
 */
using HistoryRecord.Common.Http;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Web;
using System.Threading;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        /// <summary>
        /// Asks for the config list with a fixed query: sortType=2, page 1, and every date and
        /// filter field left empty, so the page cannot narrow the results through this call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncGetBilibiliData(object sender)
        {
            string huaShuResult = string.Empty;
            JObject jObject = new JObject();
            try
            {
                wwHttp httpHandler = new wwHttp();
                // Two retries are allowed when the connection drops, so a single request may reach
                // the service up to three times.
                // Login token and UID travel in the X-Requested-With and Referer headers; these
                // must be set before GetSite is called or the request goes out without them.
                httpHandler.AddHeader("X-Requested-With", SystemPara.GetToken());
                httpHandler.AddHeader("Referer", SystemPara.GetUserId());
                // The User-Agent header carries a timestamp of the current UTC time, not a browser
                // name, so each request sends a different value.
                httpHandler.AddHeader("User-Agent", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                // The functype text is placed straight after the base URL with no separator added,
                // so the base value itself must end where a query parameter can begin.
                string bilibili_URL = string.Format("{0}functype=getimgsignconfig&from=web&startTime=&endTime=&dateSlt=&sortType=2&current=1&stationArea=&bottomArea=&imgbelongIndustry=&imgbelongIndustryName=&agency=&transmit=&fileMd5=&picSampleName=&sampleKind=", SystemPara.Bilibili_URL);
                huaShuResult = httpHandler.GetUrl(bilibili_URL);
                // When the request fails or the service answers with a web page instead of JSON, a failure object with
                // the page kind as message is sent in place of parsed data.
                bool flag = httpHandler.Error || huaShuResult.TrimStart().StartsWith("<");
                if (flag)
                {
                    jObject["Success"] = false;
                    jObject["Msg"] = (httpHandler.Error ? httpHandler.ErrorMsg : "html");
                }
                else
                {
                    // The body is HTML-decoded before parsing. A top-level JSON array makes the
                    // cast throw. A body of "null" gives a null jObject, so the next line throws.
                    // Either way control goes to the catch block and the page gets ShowError
                    // instead of GetBilibiliData.
                    jObject = (JObject)JsonConvert.DeserializeObject(HttpUtility.HtmlDecode(huaShuResult));
                    // AuthMaxTime is added only on the success path, so page code must not expect
                    // it on failure objects.
                    jObject["AuthMaxTime"] = SystemPara.AuthMaxTime;
                }
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("JSBackCallFun").ExecuteJavascript(string.Concat("GetBilibiliData(", jObject?.ToString(), ")"));
            }
            catch (Exception ex)
            {
                // JsonConvert.ToString wraps the fixed error text in quotes and escapes it, so it
                // reaches ShowError as a valid JavaScript string literal.
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("JSBackCallFun").ExecuteJavascript(string.Concat("ShowError(", JsonConvert.ToString("错误,63"), ")"));
            }
        }

        /// <summary>
        /// Sends the record id in an "id" header rather than in the query, URL-encoded from
        /// para.ToString(). A null para throws here and ends in ShowError.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetBilibiliData(object para)
        {
            JObject jObject = new JObject();
            string text = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.AddHeader("X-Requested-With", SystemPara.GetToken());
                httpHandler.AddHeader("id", HttpUtility.UrlEncode(para.ToString()));
                httpHandler.AddHeader("Referer", SystemPara.GetUserId());
                httpHandler.AddHeader("User-Agent", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string bilibili_URL = string.Format("{0}functype=updRcd&type=-2", SystemPara.Bilibili_URL);
                text = httpHandler.GetUrl(bilibili_URL);
                bool flag = httpHandler.Error || text.TrimStart().StartsWith("<");
                if (flag)
                {
                    jObject["Success"] = false;
                    jObject["Msg"] = (httpHandler.Error ? httpHandler.ErrorMsg : "html");
                }
                else
                {
                    // If the body parses to null, the ?. operator below leaves the argument empty,
                    // so the page receives SetBilibiliData() with no argument.
                    jObject = (JObject)JsonConvert.DeserializeObject(HttpUtility.HtmlDecode(text));
                }
                // Both the failure and success branches reach this log entry, so a rejected update
                // is logged as a change too. Only an exception skips it.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.BILIBILI, "");
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("JSBackCallFun").ExecuteJavascript(string.Concat("SetBilibiliData(", jObject?.ToString(), ")"));
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("JSBackCallFun").ExecuteJavascript(string.Concat("ShowError(", JsonConvert.ToString("错误,120"), ")"));
            }
        }

        /// <summary>
        /// Runs as a V8 callback and returns at once, so the page gets no return value and must
        /// wait for the worker's callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetBilibiliHuaShuSwitch(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string pValue;
            // The Length test comes first so that Arguments[0] is never read from an empty array.
            // A missing, null or empty argument becomes an empty string, which the worker still
            // sends as the id.
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                pValue = e.Arguments[0].StringValue.ToString();
            }
            else
            {
                pValue = string.Empty;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetBilibiliHuaShuSwitch), pValue);
        }

        /// <summary>
        /// Calls functype=imgUpdSign with the switch value in the URL-encoded "id" header.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetBilibiliHuaShuSwitch(object param)
        {
            JObject jObject = new JObject();
            string text = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.AddHeader("X-Requested-With", SystemPara.GetToken());
                httpHandler.AddHeader("id", HttpUtility.UrlEncode(param.ToString()));
                httpHandler.AddHeader("Referer", SystemPara.GetUserId());
                httpHandler.AddHeader("User-Agent", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string bilibili_URL = string.Format("{0}functype=imgUpdSign", SystemPara.Bilibili_URL);
                text = httpHandler.GetUrl(bilibili_URL);
                // Same failure rule as the other workers: a transport error gives its ErrorMsg,
                // and a reply whose first non-space character is "<" gives "html".
                if (httpHandler.Error || text.TrimStart().StartsWith("<"))
                {
                    jObject["Success"] = false;
                    jObject["Msg"] = (httpHandler.Error ? httpHandler.ErrorMsg : "html");
                }
                else
                {
                    jObject = (JObject)JsonConvert.DeserializeObject(HttpUtility.HtmlDecode(text));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("JSBackCallFun").ExecuteJavascript(string.Concat("ShowError(", JsonConvert.ToString("错误,120"), ")"));
            }
        }

        /// <summary>
        /// Same argument handling as SetBilibiliHuaShuSwitch, forwarding the text to the
        /// message-saving worker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveBilibiliHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string pPara;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                pPara = e.Arguments[0].StringValue.ToString();
            }
            else
            {
                pPara = string.Empty;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveHuaShuMsg_Bilibili), pPara);
        }

        /// <summary>
        /// Calls functype=updSignMsg and sends the message text from the page in the URL-encoded
        /// "id" header. Long texts therefore travel as a header value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSaveHuaShuMsg_Bilibili(object param)
        {
            JObject jObject = new JObject();
            string text = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.AddHeader("X-Requested-With", SystemPara.GetToken());
                httpHandler.AddHeader("id", HttpUtility.UrlEncode(param.ToString()));
                httpHandler.AddHeader("Referer", SystemPara.GetUserId());
                httpHandler.AddHeader("User-Agent", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string bilibili_URL = string.Format("{0}functype=updSignMsg", SystemPara.Bilibili_URL);
                text = httpHandler.GetUrl(bilibili_URL);
                if (httpHandler.Error || text.TrimStart().StartsWith("<"))
                {
                    jObject["Success"] = false;
                    jObject["Msg"] = (httpHandler.Error ? httpHandler.ErrorMsg : "html");
                }
                else
                {
                    jObject = (JObject)JsonConvert.DeserializeObject(HttpUtility.HtmlDecode(text));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("JSBackCallFun").ExecuteJavascript(string.Concat("ShowError(", JsonConvert.ToString("错误,120"), ")"));
            }
        }

        /// <summary>
        /// Treats the first argument as a URL string, with an empty string when it is missing, and
        /// passes it on to a thread-pool worker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DomainBilibiliHuaShuMsgConfigData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string _url;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                _url = e.Arguments[0].StringValue.ToString();
            }
            else
            {
                _url = string.Empty;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDomainBilibiliHuaShuMsgConfigData), _url);
        }
    }
}
