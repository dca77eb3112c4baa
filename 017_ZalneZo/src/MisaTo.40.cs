/*
 * Bridges JavaScript calls from the embedded Chromium page to HTTP requests for category and
 * switch data. Each handler that takes CfrV8HandlerExecuteEventArgs reduces its first argument to
 * a string, turning a missing, null or empty argument into an empty string. It returns early when
 * PublicData.Instance.APPName contains "蓝蓝SEO", and otherwise queues a matching Async worker on
 * the thread pool. Each worker builds a wwHttp request in PostMode 2 with the request data, the
 * shared LRDataName and the registry safe code as headers, then parses the reply as a JObject. On
 * an exception, most workers log it and reload a page of the hosting HtmlUIForm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using HistoryRecord.Common.Http;

namespace ZalneZo
{
    internal partial class MisaTo : JSObject
    {
        #region 神马
        /// <summary>
        /// Runs on a thread-pool thread and sends the argument as the datatype header to the
        /// ShenMaTYData endpoint.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelCategoriesData_ShenMa(object param)
        {
            // jobject ends up holding either an error object (code false plus ErrorMsg) or the
            // parsed reply.
            JObject jobject = null;
            string text = string.Empty;
            try
            {
                jobject = new JObject();
                text = string.Empty;
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddHeader("datatype", param.ToString());
                // names and code are read from shared state when the worker runs, not when the
                // call was queued, so a change in between is picked up.
                httpHandler.AddHeader("names", PublicData.Instance.LRDataName);
                httpHandler.AddHeader("code", RegeditHelper.CreateInstance().Get_SafeCode());

                // The endpoint name is appended directly to SystemPara.ShenMa_URL, so that base
                // must already end with whatever separator the server expects.
                string url = SystemPara.ShenMa_URL + "ShenMaTYData";

                text = httpHandler.GetUrl(url);

                // When wwHttp reports an error, the method returns with code=false and the message
                // in jobject, and skips JSON parsing of a reply that may not be JSON.
                if (httpHandler.Error)
                {
                    jobject["code"] = false;
                    jobject["msg"] = httpHandler.ErrorMsg;
                    return;
                }
                // A reply that is JSON but not an object, such as an array, fails this cast with
                // InvalidCastException and lands in the catch below.
                jobject = (JObject)JsonConvert.DeserializeObject(text);
            }
            catch (Exception ex)
            {
                // Any failure, including malformed JSON, is logged, and the form navigates to the
                // index page with page=蓝蓝SEO; LoadUrl is called from the worker thread.
                MyDebug.debug(ex);
                ((HtmlUIForm)this.pForm).LoadUrl(EncryptedStrings.Get(100416) + "://index.html?page=蓝蓝SEO");
            }
        }
        /// <summary>
        /// Returns at once and leaves the request to AsyncSetZhiHuiBaoSwitchData_ShenMa, so the
        /// calling thread is not held during the HTTP call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetZhiHuiBaoSwitchData_ShenMa(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string text;
            // Three checks fold no argument, a null argument and an empty string into "", so the
            // worker always gets a non-null string; for example, a call with no arguments queues
            // the worker with "".
            if (e.Arguments.Length == 0)
            {
                text = "";
            }
            else if (e.Arguments[0] == null)
            {
                text = "";
            }
            else if (e.Arguments[0].ToString() == "")
            {
                text = "";
            }
            else
            {
                text = e.Arguments[0].ToString();
            }
            // When the application name contains 蓝蓝SEO, the call is ignored and nothing is queued.
            if (PublicData.Instance.APPName.Contains("蓝蓝SEO"))
            {
                return;
            }
            // Fire-and-forget: the handler returns before the request finishes, and no result is
            // set on e.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetZhiHuiBaoSwitchData_ShenMa), text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetZhiHuiBaoSwitchData_ShenMa(object param)
        {
            JObject jobject = null;
            string text = string.Empty;
            try
            {
                jobject = new JObject();
                text = string.Empty;

                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                // param.ToString() would throw on null, but the handler that queues this worker
                // always passes a string, at worst "".
                httpHandler.AddHeader("datatype", param.ToString());
                httpHandler.AddHeader("names", PublicData.Instance.LRDataName);
                httpHandler.AddHeader("code", RegeditHelper.CreateInstance().Get_SafeCode());

                // Same request shape as the ShenMaTYData worker, aimed at ShenMaBakData instead.
                string url = SystemPara.ShenMa_URL + "ShenMaBakData";
                text = httpHandler.GetUrl(url);

                if (httpHandler.Error)
                {
                    jobject["code"] = false;
                    jobject["msg"] = httpHandler.ErrorMsg;
                    return;
                }
                jobject = (JObject)JsonConvert.DeserializeObject(text);
            }
            catch (Exception value)
            {
                MyDebug.debug(value);
                ((HtmlUIForm)this.pForm).LoadUrl(EncryptedStrings.Get(100416) + "://index.html?page=蓝蓝SEO");
            }
        }

        /// <summary>
        /// Pairs with AsyncSetZhiHuiBaoSwitchDataNew_ShenMa; its argument handling and 蓝蓝SEO guard
        /// match SetZhiHuiBaoSwitchData_ShenMa.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetZhiHuiBaoSwitchDataNew_ShenMa(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string text;
            if (e.Arguments.Length == 0)
            {
                text = "";
            }
            else if (e.Arguments[0] == null)
            {
                text = "";
            }
            else if (e.Arguments[0].ToString() == "")
            {
                text = "";
            }
            else
            {
                text = e.Arguments[0].ToString();
            }
            if (PublicData.Instance.APPName.Contains("蓝蓝SEO"))
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetZhiHuiBaoSwitchDataNew_ShenMa), text);
        }
        /// <summary>
        /// Posts to ShenMaNewBakData. Its catch only logs and reloads no page, so on failure the
        /// page stays where it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetZhiHuiBaoSwitchDataNew_ShenMa(object param)
        {
            JObject jobject = null;
            string text = string.Empty;
            try
            {
                jobject = new JObject();
                text = string.Empty;
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddHeader("datatype", param.ToString());
                httpHandler.AddHeader("names", PublicData.Instance.LRDataName);
                httpHandler.AddHeader("code", RegeditHelper.CreateInstance().Get_SafeCode());

                string url = SystemPara.ShenMa_URL + "ShenMaNewBakData";

                text = httpHandler.GetUrl(url);

                if (httpHandler.Error)
                {
                    jobject["code"] = false;
                    jobject["msg"] = httpHandler.ErrorMsg;
                    return;
                }
                jobject = (JObject)JsonConvert.DeserializeObject(text);
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }

        /// <summary>
        /// The argument is expected to be a JSON object string, which
        /// AsyncSetPrivatePublicCategoriesData parses on a pool thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string text;
            if (e.Arguments.Length == 0)
            {
                text = "";
            }
            else if (e.Arguments[0] == null)
            {
                text = "";
            }
            else if (e.Arguments[0].ToString() == "")
            {
                text = "";
            }
            else
            {
                text = e.Arguments[0].ToString();
            }
            if (PublicData.Instance.APPName.Contains("蓝蓝SEO"))
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetPrivatePublicCategoriesData), text);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesData(object param)
        {
            JObject jobject = null;
            string text = string.Empty;
            try
            {
                jobject = new JObject();
                string text2 = "";
                text = string.Empty;
                // A JSON value that is not an object fails the cast and goes to the catch, which
                // reloads the 补充设置 page.
                JObject json = (JObject)JsonConvert.DeserializeObject(param.ToString());
                // The 私有板块划分 key is split off: its value goes only to the operation log, and it is
                // removed so it is not sent in the datatype header. For example,
                // {"私有板块划分":"x","a":1} logs x and sends {"a":1}.
                if (json["私有板块划分"] != null)
                {
                    text2 = json["私有板块划分"].ToString();
                    json.Remove("私有板块划分");
                    // Logged before the HTTP call, so the log entry is written even when the
                    // request later fails.
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GONGGONGFENZHIHUASHU, text2);
                }
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                // Formatting.None writes the remaining object on one line, since a header value
                // cannot contain line breaks.
                httpHandler.AddHeader("datatype", json.ToString(Formatting.None));
                httpHandler.AddHeader("names", PublicData.Instance.LRDataName);
                httpHandler.AddHeader("code", RegeditHelper.CreateInstance().Get_SafeCode());

                // Unlike the ShenMa workers, this one targets the SystemPara.BdToBriretro_URL
                // base.
                string url = SystemPara.BdToBriretro_URL + "SetPrivatePublicCategoriesData";

                text = httpHandler.GetUrl(url);

                if (httpHandler.Error)
                {
                    jobject["code"] = false;
                    jobject["msg"] = httpHandler.ErrorMsg;
                    return;
                }
                jobject = (JObject)JsonConvert.DeserializeObject(text);
            }
            catch (Exception ex)
            {
                // On failure the form goes to the 补充设置 page instead of the 蓝蓝SEO page used by the
                // ShenMa workers.
                MyDebug.debug(ex);
                ((HtmlUIForm)this.pForm).LoadUrl(EncryptedStrings.Get(100416) + "://index.html?page=补充设置");
            }
            finally
            {
            }
        }
        /// <summary>
        /// Uses the same argument handling and 蓝蓝SEO guard as the other handlers, and queues its
        /// work to AsyncDelPrivatePublicCategoriesData.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelPrivatePublicCategoriesData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string text;
            if (e.Arguments.Length == 0)
            {
                text = "";
            }
            else if (e.Arguments[0] == null)
            {
                text = "";
            }
            else if (e.Arguments[0].ToString() == "")
            {
                text = "";
            }
            else
            {
                text = e.Arguments[0].ToString();
            }
            if (PublicData.Instance.APPName.Contains("蓝蓝SEO"))
            {
                return;
            }
            // The worker receives text, which is "" when the page passed no usable argument.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelPrivatePublicCategoriesData), text);
        }
        #endregion
    }
}
