/*
 * Forwards requests raised from the embedded Chromium page's JavaScript to a remote HTTP API on
 * thread-pool threads. Each V8 handler checks an application-name gate, takes its first argument
 * as a string and queues a matching worker. Each worker builds a `wwHttp` request carrying the
 * user id, the URL-encoded payload, a token and a UTC timestamp in headers, calls a fixed API
 * path, and parses the URL-decoded reply as JSON or records the error into a local `JObject`. All
 * failures are caught and written to the debug log, so no exception leaves a pool thread.
 */
using Newtonsoft.Json;
using HistoryRecord.Common.Http;
using ZalneZo;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.Web;
using System.Windows.Forms;
using Chromium.Remote;
using Chromium.Remote.Event;
using System.Threading;
using System.Collections.Generic;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {
        /// <summary>
        /// Expects `para.ToString()` to be JSON object text; for example `{"enable":1,"a":2}` gives
        /// `strEnable` "1" and sends `{"a":2}` as the payload.
        /// </summary>
        private void AsyncSetData_JL(object para)
        {
            JObject join, datas;
            string str, strEnable;
            wwHttp httphandler;
            string url;
            bool enable;
            bool isError;

            join = new JObject();
            str = string.Empty;
            strEnable = string.Empty;

            try
            {
                // A JSON array or scalar makes this cast throw, and a null `para` throws too; both
                // end in the catch below.
                datas = (JObject)JsonConvert.DeserializeObject(para.ToString());
                // Only the key's presence is tested, not its value.
                enable = datas["enable"] != null;

                if (enable)
                {
                    strEnable = datas["enable"].ToString();
                    // Removing the flag keeps it out of the `X-Data` header; it is recorded in the
                    // operation log instead.
                    datas.Remove("enable");
                }

                httphandler = new wwHttp();
                httphandler.KeepAlive = true;

                httphandler.AddHeader("X-UserID", SystemPara.GetUserId());
                // The payload travels in a header, so it is URL-encoded to carry JSON quotes,
                // braces and non-ASCII text safely.
                httphandler.AddHeader("X-Data", HttpUtility.UrlEncode(datas.ToString()));
                httphandler.AddHeader("X-Token", SystemPara.GetToken());
                httphandler.AddHeader("X-Timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                url = SystemPara.GetApiUrl("api/baidu/juliang", "saat");
                // The reply is cast to string, so a non-string return would throw into the catch.
                str = (string)httphandler.GetUrl(url);

                // Failure is reported through the `Error` flag rather than an exception; in that
                // case `join` becomes `{"success":false,"msg":...}`.
                isError = httphandler.Error;
                if (isError)
                {
                    join["success"] = false;
                    join["msg"] = httphandler.ErrorMsg;
                }
                else
                {
                    // The reply is URL-decoded before parsing; an empty reply makes
                    // `DeserializeObject` return null, which the null check on the debug line
                    // handles.
                    join = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(str));
                }

                // Runs whether or not the HTTP call failed; `strEnable` stays empty when the
                // request had no `enable` key.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.JULIANG, strEnable);

                MyDebug.debug("结果：" + (join == null ? null : join.ToString()) + "\r\n");
            }
            catch (Exception ex)
            {
                // Any throw earlier in the try skips the operation-log entry, so only the debug
                // log records the attempt.
                MyDebug.debug(ex);
                MyDebug.debug("错误：" + "#SaveJLDataFailed" + "\r\n");
            }
        }

        private void SetJLHuaShuSwitch(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            String strDatas;
            bool delay;

            // When the application name contains this substring, the handler returns at once and
            // nothing is queued or sent.
            delay = PublicData.Instance.APPName.Contains("juliangPowerOff");
            if (delay)
            {
                return;
            }

            strDatas = "";
            // Only the first argument is used; with no usable argument the worker still runs and
            // sends an empty payload.
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                strDatas = e.Arguments[0].StringValue;
            }

            // Queuing lets the V8 callback return without waiting on the network call.
            ThreadPool.QueueUserWorkItem(AsyncSetJLHuaShuSwitch, strDatas);
        }

        private void AsyncSetJLHuaShuSwitch(object param)
        {
            JObject join;
            string str, url;
            wwHttp httphandler;
            bool isError;

            join = new JObject();
            str = string.Empty;

            try
            {
                httphandler = new wwHttp();
                httphandler.KeepAlive = true;

                httphandler.AddHeader("X-UserID", SystemPara.GetUserId());
                httphandler.AddHeader("X-Data", HttpUtility.UrlEncode(param.ToString()));
                httphandler.AddHeader("X-Token", SystemPara.GetToken());
                httphandler.AddHeader("X-Timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                // Uses the same header scheme as `AsyncSetData_JL`, but the payload is sent as is,
                // with no `enable` extraction.
                url = SystemPara.GetApiUrl("api/baidu/juliang/apikeys", "saat");
                str = (string)httphandler.GetUrl(url);

                isError = httphandler.Error;
                if (isError)
                {
                    join["success"] = false;
                    join["msg"] = httphandler.ErrorMsg;
                }
                else
                {
                    join = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(str));
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception text, including the stack, as a string.
                MyDebug.debug("AsyncSetJLHuaShuSwitch error: " + ex.ToString());
                MyDebug.debug("错误：" + "#SaveJLDataFailed" + "\r\n");
            }
        }

        private void DelCategoriesData_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            String strDatas;
            bool delay;

            // This is the same application-name gate as in `SetJLHuaShuSwitch`; when it matches,
            // no request is made.
            delay = PublicData.Instance.APPName.Contains("juliangPowerOff");
            if (delay)
            {
                return;
            }

            strDatas = "";
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                strDatas = e.Arguments[0].StringValue;
            }

            // The worker gets the raw argument string, or "" when the first argument was missing
            // or empty.
            ThreadPool.QueueUserWorkItem(AsyncDelCategoriesData_JL, strDatas);
        }

        private void AsyncDelCategoriesData_JL(object param)
        {
            JObject join;
            string str, url;
            bool isError;
            wwHttp httphandler;

            join = new JObject();
            str = string.Empty;

            try
            {
                httphandler = new wwHttp();
                httphandler.KeepAlive = true;

                httphandler.AddHeader("X-UserID", SystemPara.GetUserId());
                httphandler.AddHeader("X-Data", HttpUtility.UrlEncode(param.ToString()));
                httphandler.AddHeader("X-Token", SystemPara.GetToken());
                httphandler.AddHeader("X-Timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                // The path here is the only difference from the other workers' request setup.
                url = SystemPara.GetApiUrl("api/baidu/juliang/https", "saat");
                str = (string)httphandler.GetUrl(url);

                isError = httphandler.Error;
                if (isError)
                {
                    join["success"] = false;
                    join["msg"] = httphandler.ErrorMsg;
                }
                else
                {
                    join = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(str));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                MyDebug.debug("错误：" + "#DelJLCategoriesFailed" + "\r\n");
            }
        }

        private void DelCategoriesSpeech_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            String strDatas;
            bool delay;

            delay = PublicData.Instance.APPName.Contains("juliangPowerOff");
            if (delay)
            {
                return;
            }

            strDatas = "";
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                strDatas = e.Arguments[0].StringValue;
            }

            ThreadPool.QueueUserWorkItem(AsyncDelCategoriesSpeech_JL, strDatas);
        }

        private void AsyncDelCategoriesSpeech_JL(object param)
        {
            JObject join;
            string str, url;
            bool isError;
            wwHttp httphandler;

            join = new JObject();
            str = string.Empty;

            try
            {
                httphandler = new wwHttp();
                httphandler.KeepAlive = true;

                httphandler.AddHeader("X-UserID", SystemPara.GetUserId());
                httphandler.AddHeader("X-Data", HttpUtility.UrlEncode(param.ToString()));
                httphandler.AddHeader("X-Token", SystemPara.GetToken());
                httphandler.AddHeader("X-Timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                // Differs from `AsyncDelCategoriesData_JL` only in this path and in the failure
                // tag written to the log.
                url = SystemPara.GetApiUrl("api/sogou/juliang/https", "saat");
                str = (string)httphandler.GetUrl(url);

                isError = httphandler.Error;
                if (isError)
                {
                    join["success"] = false;
                    join["msg"] = httphandler.ErrorMsg;
                }
                else
                {
                    join = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(str));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                MyDebug.debug("错误：" + "#DelJLSpeechFailed" + "\r\n");
            }
        }
    }
}
