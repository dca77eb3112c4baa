/*
 * Forwards JSON edits from the embedded browser page to a remote service, one endpoint per action:
 * saving and deleting domain scripts and saving and deleting keyword scripts. Each page-facing
 * handler takes the first script argument as a string and queues the matching Async worker on the
 * thread pool, so the page call returns before any network traffic. Each worker builds a fresh
 * wwHttp with the token, the user id, a UTC timestamp and the URL-encoded payload as headers, then
 * calls GetUrl on SystemPara.Bilibili_URL plus an endpoint suffix. Both save workers strip
 * "to_path" from the payload and record it in the operation log.
 */
using System.Web;
using HistoryRecord.Common.Http;
#pragma warning disable 1591

namespace ZalneZo
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    internal partial class MisaTo : Net.HtmlUI.JSObject
    {

        /// <summary>
        /// Runs on a thread-pool thread, so any exception is caught and written to the debug log
        /// rather than reaching the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDomainBilibiliHuaShuMsgConfigData(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            string toPath = string.Empty;
            try
            {
                // The direct cast means any payload that is not a JSON object, such as an array,
                // throws here, and the catch below only logs it.
                JObject data = (JObject) JsonConvert.DeserializeObject(param.ToString());
                // "to_path" is only used for the operation log and is not sent. For example
                // {"id":1,"to_path":"x"} sends {"id":1} and logs "x".
                if (data.Property("to_path") != null)
                {
                    toPath = data["to_path"].ToString();
                    data.Remove("to_path");
                }
                // A new wwHttp per call keeps the headers and the Error flag of concurrent workers
                // apart.
                wwHttp handler = new wwHttp();
                handler.KeepAlive = true;
                handler.AddHeader("Authorization", SystemPara.GetToken());
                // The request carries the whole remaining JSON, URL-encoded, in this header rather
                // than in a body.
                handler.AddHeader("Content-Type", HttpUtility.UrlEncode(data.ToString()));
                handler.AddHeader("X-Requested-With", SystemPara.GetUserId());
                // The header value is TimeHelper's timestamp of the current UTC time, not a byte
                // count.
                handler.AddHeader("Content-Length", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.Bilibili_URL + "domain_bilibili_save";
                response = handler.GetUrl(url);
                // On a transport error, result holds IsSuccess false and the handler's ErrorMsg.
                // Otherwise it is replaced by the server reply, URL-decoded and then parsed as a
                // JSON object.
                if (handler.Error)
                {
                    result.Add("IsSuccess", false);
                    result.Add("Msg", handler.ErrorMsg);
                }
                else
                {
                    result = (JObject) JsonConvert.DeserializeObject(HttpUtility.UrlDecode(response));
                }
                // This line follows the if/else, so the save is logged even when handler.Error is
                // set. It is skipped only when an earlier line throws.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.YUMINGHUASHU, toPath);
            }
            catch (Exception exception)
            {
                MyDebug.debug(exception);
                // The bracketed tag marks which action failed, next to the exception that was just
                // logged.
                MyDebug.debug(string.Concat("[", "#domain_huashu_error", "]"));
            }
        }

        /// <summary>
        /// Page callback for deleting a domain script. It does no parsing itself and hands the raw
        /// string to the worker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelDomainBilibiliHuaShuMsgConfigData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string POST_DATA = string.Empty;
            // POST_DATA stays empty unless a first argument exists and has a non-empty string
            // value, so the worker always gets a non-null string.
            if (((e.Arguments.Length > 0) && (e.Arguments[0].StringValue != null)) && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                POST_DATA = e.Arguments[0].StringValue;
            }
            // Queuing keeps the HTTP call off the thread that runs the page's script handler.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelDomainBilibiliHuaShuMsgConfigData), POST_DATA);
        }

        /// <summary>
        /// Unlike the save worker, it sends the payload exactly as received, without parsing it or
        /// removing "to_path", and writes no operation log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelDomainBilibiliHuaShuMsgConfigData(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                wwHttp handler = new wwHttp();
                handler.KeepAlive = true;
                handler.AddHeader("Authorization", SystemPara.GetToken());
                handler.AddHeader("Content-Type", HttpUtility.UrlEncode(param.ToString()));
                handler.AddHeader("X-Requested-With", SystemPara.GetUserId());
                handler.AddHeader("Content-Length", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                // The delete goes to the domain_bilibili_del suffix of the shared base URL.
                string url = SystemPara.Bilibili_URL + "domain_bilibili_del";
                response = handler.GetUrl(url);
                if (handler.Error)
                {
                    result.Add("IsSuccess", false);
                    result.Add("Msg", handler.ErrorMsg);
                }
                else
                {
                    result = (JObject) JsonConvert.DeserializeObject(HttpUtility.UrlDecode(response));
                }
            }
            catch (Exception exception)
            {
                MyDebug.debug(exception);
                MyDebug.debug(string.Concat("[", "#domain_huashu_error", "]"));
            }
        }

        /// <summary>
        /// Page callback for saving a keyword script. It mirrors the domain delete callback but
        /// queues the keyword save worker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveBilibiliKeyWordHuaShuMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string POST_DATA = string.Empty;
            if (((e.Arguments.Length > 0) && (e.Arguments[0].StringValue != null)) && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                POST_DATA = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveBilibiliKeyWordHuaShuMsg), POST_DATA);
        }

        /// <summary>
        /// Same flow as the domain save worker, differing only in endpoint, log content type and
        /// the missing error tag in the catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSaveBilibiliKeyWordHuaShuMsg(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            string toPath = string.Empty;
            try
            {
                JObject data = (JObject) JsonConvert.DeserializeObject(param.ToString());
                if (data.Property("to_path") != null)
                {
                    toPath = data["to_path"].ToString();
                    data.Remove("to_path");
                }
                wwHttp handler = new wwHttp();
                handler.KeepAlive = true;
                handler.AddHeader("Authorization", SystemPara.GetToken());
                handler.AddHeader("Content-Type", HttpUtility.UrlEncode(data.ToString()));
                handler.AddHeader("X-Requested-With", SystemPara.GetUserId());
                handler.AddHeader("Content-Length", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                // Keyword saves use the keyword_bilibili_save suffix.
                string url = SystemPara.Bilibili_URL + "keyword_bilibili_save";
                response = handler.GetUrl(url);
                if (handler.Error)
                {
                    result.Add("IsSuccess", false);
                    result.Add("Msg", handler.ErrorMsg);
                }
                else
                {
                    result = (JObject) JsonConvert.DeserializeObject(HttpUtility.UrlDecode(response));
                }
                // Logged under the keyword content type with the removed "to_path" value, which
                // stays empty when the payload had none.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GUANJIANCIHUASHU, toPath);
            }
            catch (Exception exception)
            {
                MyDebug.debug(exception);
            }
        }

        /// <summary>
        /// Page callback for deleting a keyword script. It uses the same argument check and queuing
        /// as the other callbacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteBilibiliKeyWordHuaShuMsg(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string POST_DATA = string.Empty;
            if (((e.Arguments.Length > 0) && (e.Arguments[0].StringValue != null)) && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                POST_DATA = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDeleteBilibiliKeyWordHuaShuMsg), POST_DATA);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDeleteBilibiliKeyWordHuaShuMsg(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                wwHttp handler = new wwHttp();
                handler.KeepAlive = true;
                handler.AddHeader("Authorization", SystemPara.GetToken());
                handler.AddHeader("Content-Type", HttpUtility.UrlEncode(param.ToString()));
                handler.AddHeader("X-Requested-With", SystemPara.GetUserId());
                handler.AddHeader("Content-Length", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                // Keyword deletion is sent to domain_bilibili_del2, a domain-prefixed suffix
                // distinct from the one the domain delete uses.
                string url = SystemPara.Bilibili_URL + "domain_bilibili_del2";
                response = handler.GetUrl(url);
                if (handler.Error)
                {
                    result.Add("IsSuccess", false);
                    result.Add("Msg", handler.ErrorMsg);
                }
                else
                {
                    result = (JObject) JsonConvert.DeserializeObject(HttpUtility.UrlDecode(response));
                }
            }
            catch (Exception exception)
            {
                MyDebug.debug(exception);
                // Tags the failure as a keyword action, unlike the domain tag used by the other
                // catch blocks.
                MyDebug.debug(string.Concat("[", "#keyword_huashu_error", "]"));
            }
        }
    }
}
