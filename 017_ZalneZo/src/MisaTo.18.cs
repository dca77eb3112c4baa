/*
 * Bridges calls from the embedded Chromium page to a signed HTTP API. The V8 handlers take the
 * first script argument as a string and return at once when the app name contains "zhbSwitch";
 * otherwise they hand the string to a thread-pool worker. Each worker signs a payload with MD5Hex,
 * adds token, user id and timestamp headers to a new wwHttp, calls GetUrl on an address from
 * SystemPara.GetApiUrl with "zhbApi", and decrypts a successful reply with Robot.Decrypt into a
 * JObject. A worker's exceptions are logged through MyDebug and shown on the page by calling
 * showErrorMsg in the "main" frame.
 */
using System;
using HistoryRecord.Common.Http;
using System.Collections.Generic;
using System.Windows.Forms;

using Net.HtmlUI;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Threading;

using System.Runtime.CompilerServices;

namespace ZalneZo
{
    internal partial class MisaTo : JSObject
    {

        #region 分支绑定授权模块

        /// <summary>
        /// Worker that reads module binding info. param must be a JSON object string whose optional
        /// "tagid" is logged and then stripped before signing; an empty or non-object string makes
        /// the parse or the cast fail and ends in the catch block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetCategoriesData_DY(object param)
        {
            JObject jResult = new JObject() { };
            string sid = string.Empty;
            string tagid = string.Empty;

            try
            {
                JObject jRoot = (JObject)JsonConvert.DeserializeObject(param.ToString());
                if (jRoot["tagid"] != null)
                {
                    tagid = jRoot.GetValue("tagid").ToString();
                    // Removing tagid first keeps it out of the signed text below, so for
                    // {"tagid":"7","a":1} the sign header is MD5Hex of the object holding only
                    // "a".
                    jRoot.Remove("tagid");
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, tagid);
                }
                wwHttp hh = new wwHttp();
                hh.AddHeader("authKey", SystemPara.GetToken());
                hh.AddHeader("sign", MD5Hex(jRoot.ToString()));
                hh.AddHeader("userId", SystemPara.GetUserId());
                // The timestamp is taken from the current time converted to UTC, so it does not
                // depend on the machine's time zone.
                hh.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());

                #region 获取分支绑定信息
                string sApi = "/tagsync/get-module-info";
                string sUrl = SystemPara.GetApiUrl(sApi, "zhbApi");
                // GetUrl returns the raw reply text, and success is judged afterwards from
                // hh.Error rather than from that text.
                sid = hh.GetUrl(sUrl);
                bool bPost = hh.Error;
                if (!bPost)//http请求成功
                {
                    // The reply arrives encrypted and is decrypted before parsing; a reply that
                    // does not parse to a JSON object throws here and is handled by the catch
                    // block.
                    jResult = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(sid));
                }
                else
                {
                    // On a transport error the result is built locally from hh.ErrorMsg instead of
                    // from the reply.
                    jResult.Add("success", false);
                    jResult.Add("error", hh.ErrorMsg);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The message goes through SerializeObject so that the script receives it as a
                // quoted, escaped string literal.
                MyDebug.debug("AsyncSetCategoriesData_DY:" + ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showErrorMsg(" + JsonConvert.SerializeObject("错误，获取分支绑定信息失败！") + ")");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetZhiHuiBaoSwitchData_DY(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Stays empty unless a usable first argument arrives, so the worker is never queued
            // with null.
            string param = string.Empty;
            // An edition whose app name holds "zhbSwitch" (the red-packet edition check, its helper not in the repo)
            // returns without sending a request.
            bool bRedPacketToday = PublicData.Instance.APPName.Contains("zhbSwitch");
            if (bRedPacketToday)
            {
                return;
            }
            // Zero arguments, a null first argument or an empty string all leave param as "". For
            // example, a script call with no arguments queues the worker with "".
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && (!string.IsNullOrEmpty(e.Arguments[0].ToString())))
            {
                param = e.Arguments[0].ToString();
            }
            // Queuing returns at once, so the script call does not wait for the network request.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetZhiHuiBaoSwitchData_DY), param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetZhiHuiBaoSwitchData_DY(object param)
        {
            JObject jResult = new JObject() { };
            string sid = string.Empty;
            try
            {
                wwHttp hh = new wwHttp();
                hh.AddHeader("authKey", SystemPara.GetToken());
                // Unlike the other workers, this one signs the raw argument string without parsing
                // it, so any text is accepted and signed exactly as given.
                hh.AddHeader("sign", MD5Hex(param.ToString()));
                hh.AddHeader("userId", SystemPara.GetUserId());
                hh.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                #region 获取任务分配情况
                string sApi = "/tagsync/module/info";
                string sUrl = SystemPara.GetApiUrl(sApi, "zhbApi");
                sid = hh.GetUrl(sUrl);
                bool bPost = hh.Error;
                if (!bPost)//http请求成功
                {
                    jResult = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(sid));
                }
                else
                {
                    jResult.Add("success", false);
                    jResult.Add("error", hh.ErrorMsg);
                }

                #endregion
            }
            catch (Exception ex)
            {
                // A failure here reports the same message as the binding-info worker, so the page
                // cannot tell the two apart.
                MyDebug.debug("AsyncSetZhiHuiBaoSwitchData_DY:" + ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showErrorMsg(" + JsonConvert.SerializeObject("错误，获取分支绑定信息失败！") + ")");
            }
        }

        /// <summary>
        /// zhihuibao切换数据到私有库和公共库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesDYData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // Uses the same "zhbSwitch" edition check as SetZhiHuiBaoSwitchData_DY.
            bool bRedPacketToday = PublicData.Instance.APPName.Contains("zhbSwitch");
            if (bRedPacketToday)
            {
                return;
            }
            // Same argument rule as the handler above: a missing, null or empty first argument
            // yields "".
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && (!string.IsNullOrEmpty(e.Arguments[0].ToString())))
            {
                param = e.Arguments[0].ToString();
            }
            // The worker parses this string as a JSON object, so the empty default ends in its
            // catch block.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesDYData), param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesDYData(object param)
        {
            JObject jResult = new JObject() { };
            string sid = string.Empty;
            string tagid = string.Empty;
            try
            {
                // As in AsyncSetCategoriesData_DY, the argument must be a JSON object string.
                JObject jRoot = (JObject)JsonConvert.DeserializeObject(param.ToString());
                if (jRoot["tagid"] != null)
                {
                    tagid = jRoot.GetValue("tagid").ToString();
                    jRoot.Remove("tagid");
                    // The log entry uses GONGGONGFENZHIHUASHU, which keeps this save apart from
                    // the binding-info worker's FENZHIHUASHU entry. The tagid is then left out of
                    // the signed text.
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GONGGONGFENZHIHUASHU, tagid);
                }
                wwHttp hh = new wwHttp();
                hh.AddHeader("authKey", SystemPara.GetToken());
                hh.AddHeader("sign", MD5Hex(jRoot.ToString()));
                hh.AddHeader("userId", SystemPara.GetUserId());
                hh.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                #region 获取项目数据处理方式
                // Although this path ends in "save", it is requested with GetUrl, like the two
                // read calls.
                string sApi = "/tagsync/platform/save";
                string sUrl = SystemPara.GetApiUrl(sApi, "zhbApi");
                sid = hh.GetUrl(sUrl);
                bool bPost = hh.Error;
                if (!bPost)//http请求是否成功
                {
                    jResult = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(sid));
                }
                else
                {
                    jResult.Add("success", false);
                    jResult.Add("error", hh.ErrorMsg);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Uses its own error text, distinct from the message the two read workers show.
                MyDebug.debug("AsyncSetPrivatePublicCategoriesDYData:" + ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("showErrorMsg(" + JsonConvert.SerializeObject("错误，保存采集项目存储结果信息！") + ")");
            }
        }

        /// <summary>
        /// zhihuibao切换数据到私有库和公共库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesSpeechDYData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // Shares the "zhbSwitch" edition check with the two handlers above.
            bool bRedPacketToday = PublicData.Instance.APPName.Contains("zhbSwitch");
            if (bRedPacketToday)
            {
                return;
            }

            // Same first-argument rule as the other handlers.
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && (!string.IsNullOrEmpty(e.Arguments[0].ToString())))
            {
                param = e.Arguments[0].ToString();
            }

            // AsyncSetPrivatePublicCategoriesSpeechDYData receives the string on a pool thread.
            // The string is "" when no usable argument came.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesSpeechDYData), param);
        }
        #endregion
    }
}
