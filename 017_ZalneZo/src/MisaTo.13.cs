/*
 * Forwards XHS script and switch requests from the embedded Chromium page to a remote service.
 * Each JavaScript-bound handler returns at once when the app name is "zf" (in any case). Otherwise
 * it takes its first argument as a string payload and queues the matching Async worker on the
 * thread pool, so the handler returns before the request completes. Every worker builds a fresh
 * wwHttp client, packs the payload and the collect configuration into request headers, and issues
 * a GET to an endpoint under SystemPara.XHS_URL. A successful reply is parsed as a JSON object, a
 * transport error becomes data=false plus the message, and any exception is logged and reported to
 * the page's "main" frame.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using HistoryRecord.Common.Http;

namespace ZalneZo
    {
    internal partial class MisaTo : JSObject
        {

        #region 快团团小绿书-私域标签
        /// <summary>
        /// 小红书-添加话术
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesXHSData(object param)
            {
            // Starts empty so the error branch can add its keys without a null check.
            JObject result = new JObject();
            string json = string.Empty;
            try
                {
                // The payload must be a JSON object. Any other JSON shape makes this cast throw,
                // and the catch below reports it to the page.
                JObject obj = (JObject)JsonConvert.DeserializeObject(param.ToString());

                string title = string.Empty;
                // The requestId key is taken out before sending. For example,
                // {"requestId":"r1","name":"a"} is logged with title "r1", and only {"name":"a"}
                // is forwarded.
                if (obj["requestId"] != null)
                    {
                    title = obj["requestId"].ToString();
                    obj.Remove("requestId");
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, title);
                    }

                wwHttp http = new wwHttp();
                http.AddHeader("collect-url", PublicData.Instance.CollectConfig.Url);
                // The payload travels in a header rather than the URL. UrlEncode turns spaces,
                // quotes and non-ASCII text into percent escapes so the header value stays plain
                // ASCII.
                http.AddHeader("collect-data", HttpUtility.UrlEncode(obj.ToString()));
                http.AddHeader("collect-type", PublicData.Instance.CollectConfig.Type);
                // The timestamp is taken from the current time converted to UTC, so it does not
                // depend on the machine's time zone.
                http.AddHeader("collect-time", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                // The endpoint name is the only thing that differs between this worker and the
                // other three.
                string url = string.Format("{0}/setPrivatePublicCategories", SystemPara.XHS_URL);
                json = http.GetUrl(url);

                // Error is read after GetUrl has returned, so it reflects this request alone.
                bool hasError = http.Error;
                if (!hasError)
                    {
                    // Surrounding whitespace is trimmed before parsing. A reply that is not a JSON
                    // object throws on the cast and ends in the catch.
                    result = (JObject)JsonConvert.DeserializeObject(json.Trim());
                    }
                else
                    {
                    // This mirrors the reply shape with data=false and msg holding the transport
                    // error text.
                    result["data"] = false;
                    result["msg"] = http.ErrorMsg;
                    }
                }
            catch (Exception ex)
                {
                // The exception is logged with the operation label, and the page is sent the fixed
                // OperationError key rather than the exception text.
                MyDebug.debug("XHS-添加话术" + ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showMessage('" + "OperationError" + "');");
                }
            }

        /// <summary>
        /// 小红书-添加终控话术
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesSpeechXHSData(object sender, CfrV8HandlerExecuteEventArgs e)
            {
            string param = null;

            // The comparison ignores case, so "ZF" and "Zf" also skip the request entirely.
            bool isZf = string.Equals(PublicData.Instance.APPName, "zf", StringComparison.OrdinalIgnoreCase);
            if (isZf)
                return;

            param = string.Empty;
            // Missing, null or whitespace-only arguments leave param as an empty string rather
            // than null. For example, "   " still queues a request with an empty collect-data
            // header.
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                param = e.Arguments[0].StringValue.ToString();

            // The handler returns right after queuing, so the script receives no result from this
            // call.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesSpeechXHSData), param);
            }

        /// <summary>
        /// This worker sends the payload exactly as received, unlike the requestId-stripping worker
        /// above, and writes no operation log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesSpeechXHSData(object param)
            {
            JObject result = new JObject();
            string json = string.Empty;
            try
                {
                wwHttp http = new wwHttp();
                http.AddHeader("collect-url", PublicData.Instance.CollectConfig.Url);
                // param is always a string here, never null, because the handler substitutes an
                // empty string.
                http.AddHeader("collect-data", HttpUtility.UrlEncode(param.ToString()));
                http.AddHeader("collect-type", PublicData.Instance.CollectConfig.Type);
                http.AddHeader("collect-time", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                // It targets the setPrivatePublicCategoriesSpeech endpoint, and the headers are
                // built the same way as in the other workers.
                string url = string.Format("{0}/setPrivatePublicCategoriesSpeech", SystemPara.XHS_URL);
                json = http.GetUrl(url);

                bool hasError = http.Error;
                if (!hasError)
                    {
                    result = (JObject)JsonConvert.DeserializeObject(json.Trim());
                    }
                else
                    {
                    result["data"] = false;
                    result["msg"] = http.ErrorMsg;
                    }
                }
            catch (Exception ex)
                {
                // The error flow matches the other workers, and only the log label changes.
                MyDebug.debug("XHS-添加终控话术" + ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showMessage('" + "OperationError" + "');");
                }
            }

        /// <summary>
        /// 小红书-删除指定话术
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelPrivatePublicCategoriesSpeechXHSData(object sender, CfrV8HandlerExecuteEventArgs e)
            {
            string param = null;

            // The "zf" app name is excluded here as well, with the same case-insensitive check.
            bool isZf = string.Equals(PublicData.Instance.APPName, "zf", StringComparison.OrdinalIgnoreCase);
            if (isZf)
                return;

            param = string.Empty;
            // The argument checks follow the same rule as the add handler, with empty string as
            // the fallback payload.
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                param = e.Arguments[0].StringValue.ToString();

            // The delete call runs on a pool thread, so its order relative to a queued add is not
            // guaranteed.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDelPrivatePublicCategoriesSpeechXHSData), param);
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelPrivatePublicCategoriesSpeechXHSData(object param)
            {
            JObject result = new JObject();
            string json = string.Empty;
            try
                {
                wwHttp http = new wwHttp();
                http.AddHeader("collect-url", PublicData.Instance.CollectConfig.Url);
                http.AddHeader("collect-data", HttpUtility.UrlEncode(param.ToString()));
                http.AddHeader("collect-type", PublicData.Instance.CollectConfig.Type);
                http.AddHeader("collect-time", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                // Only the path differs from the add worker; the payload and headers are identical
                // in form.
                string url = string.Format("{0}/delPrivatePublicCategoriesSpeech", SystemPara.XHS_URL);
                json = http.GetUrl(url);

                bool hasError = http.Error;
                if (!hasError)
                    {
                    result = (JObject)JsonConvert.DeserializeObject(json.Trim());
                    }
                else
                    {
                    result["data"] = false;
                    result["msg"] = http.ErrorMsg;
                    }
                }
            catch (Exception ex)
                {
                // Failures are logged under their own label but show the page the same
                // OperationError message.
                MyDebug.debug("XHS-删除终控话术" + ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showMessage('" + "OperationError" + "');");
                }
            }

        /// <summary>
        /// This JavaScript-bound handler forwards the switch setting, using the same "zf" skip,
        /// argument fallback and thread-pool hand-off as the script handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetXHSHuaShuSwitch(object sender, CfrV8HandlerExecuteEventArgs e)
            {
            string param = null;

            bool isZf = string.Equals(PublicData.Instance.APPName, "zf", StringComparison.OrdinalIgnoreCase);
            if (isZf)
                return;

            param = string.Empty;
            // Only the first argument is read, and any further arguments are ignored.
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                param = e.Arguments[0].StringValue.ToString();

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetXHSHuaShuSwitch), param);
            }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetXHSHuaShuSwitch(object param)
            {
            JObject result = new JObject();
            string json = string.Empty;
            try
                {
                wwHttp http = new wwHttp();
                http.AddHeader("collect-url", PublicData.Instance.CollectConfig.Url);
                // The switch payload is passed through as-is, URL-encoded for the header.
                http.AddHeader("collect-data", HttpUtility.UrlEncode(param.ToString()));
                http.AddHeader("collect-type", PublicData.Instance.CollectConfig.Type);
                http.AddHeader("collect-time", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                // The endpoint name matches the method name, which makes the request easy to find
                // on the server side.
                string url = string.Format("{0}/setXHSHuaShuSwitch", SystemPara.XHS_URL);
                json = http.GetUrl(url);

                bool hasError = http.Error;
                if (!hasError)
                    {
                    result = (JObject)JsonConvert.DeserializeObject(json.Trim());
                    }
                else
                    {
                    // On transport failure the same data=false and msg pair is built as in the
                    // other workers.
                    result["data"] = false;
                    result["msg"] = http.ErrorMsg;
                    }
                }
            catch (Exception ex)
                {
                // This is the last worker's exception path, which logs and then notifies the
                // "main" frame.
                MyDebug.debug("XHS-设置花束" + ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showMessage('" + "OperationError" + "');");
                }
            }
        #endregion
        }
    }
