/*
 * Handlers here receive calls from JavaScript in a Chromium-hosted page, take an optional first
 * string argument and queue it for a thread-pool worker, so the browser callback returns without
 * waiting on the network. Each worker builds a wwHttp GET carrying token, user_id and timestamp
 * headers, plus a URL-encoded robot_name where an argument is passed, to an endpoint added onto a
 * base URL from SystemPara. The reply or the transport error becomes a JObject. Only the ShenMa
 * fetch pushes that object back to the page, through shenmaCloud; an exception in a worker is
 * logged and reported by calling created with "#ERROR02".
 */
using HistoryRecord.Common.Http;
using Chromium;
using Chromium.Remote.Event;
using Microsoft.Win32;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class MisaTo : JSObject
    {
        #region Tecent

        /// <summary>
        /// 异步删除机器人分类
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelCategoriesSpeech_Tecent(object param)
        {
            // The whole request sits inside try because an unhandled exception on a ThreadPool
            // thread would end the process; here a failure such as a bad reply body only logs and
            // notifies the page.
            try
            {
                JObject errInfo = new JObject();
                string backstr = string.Empty;
                var H = new wwHttp();
                H.KeepAlive = true;
                H.AddHeader("token", SystemPara.GetToken());
                // HttpUtility.UrlEncode keeps the header value ASCII: spaces become '+' and
                // non-ASCII characters become %XX UTF-8 bytes, so "a b" is sent as "a+b".
                H.AddHeader("robot_name", HttpUtility.UrlEncode(param.ToString()));
                H.AddHeader("user_id", SystemPara.GetUserId());
                // The timestamp is taken when the request is built, not when the handler was
                // invoked, so queueing delay on the pool shows up in it.
                H.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now).ToString());
                string url = SystemPara.Tecent_URL + "delRobot";
                backstr = H.GetUrl(url);

                // IsError is checked before the body is parsed. A failed request puts bsuccess =
                // false and the raw H.ErrorMsg under pub_error instead.
                bool isError = H.Error;
                if (isError)
                {
                    errInfo.Add("bsuccess", false);
                    errInfo.Add("pub_error", H.ErrorMsg);
                }
                else
                {
                    // The cast to JObject throws if the body is a JSON array or scalar, and
                    // JToken.Parse throws on non-JSON text; both land in the catch, so the page
                    // gets created("#ERROR02") rather than a result.
                    errInfo = (JObject)JToken.Parse(backstr);
                }
            }
            catch (Exception err) { MyDebug.debug(err); ((frmMain)this.pForm).ExecuteJavascript("created" + "(" + JsonConvert.SerializeObject("#ERROR02") + ")"); }
        }
        /// <summary>
        /// 删除机器人分类的槽数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelCategoriesData_Tecent(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // No arguments, a null first argument or the literal text "undefined" all leave param
            // as the empty string. The worker is still queued, so a bare call from JavaScript
            // sends an empty robot_name header rather than being rejected.
            if (e.Arguments.Length == 0 || ((Object[])e.Arguments)[0] == null || ((Object[])e.Arguments)[0].ToString() == "undefined")
            { }
            else
            {
                param = ((Object[])e.Arguments)[0].ToString();
            }
            // The argument travels as the WaitCallback state object; because param is never null
            // here, the worker's param.ToString() cannot throw for a missing argument.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDelCategoriesData_Tecent), param);
        }
        /// <summary>
        /// 异步删除机器人分类的槽数据
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelCategoriesData_Tecent(object param)
        {
            try
            {
                // As in the other workers, errInfo holds either the error pair or the parsed
                // reply, and this method does not pass it on to the page.
                JObject errInfo = new JObject();
                string backstr = string.Empty;
                var H = new wwHttp();
                H.KeepAlive = true;
                H.AddHeader("token", SystemPara.GetToken());
                H.AddHeader("robot_name", HttpUtility.UrlEncode(param.ToString()));
                H.AddHeader("user_id", SystemPara.GetUserId());
                H.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now).ToString());
                string url = SystemPara.Tecent_URL + "delRobot";
                backstr = H.GetUrl(url);

                bool isError = H.Error;
                if (isError)
                {
                    errInfo.Add("bsuccess", false);
                    errInfo.Add("pub_error", H.ErrorMsg);
                }
                else
                {
                    errInfo = (JObject)JToken.Parse(backstr);
                }
            }
            catch (Exception err) { MyDebug.debug(err); ((frmMain)this.pForm).ExecuteJavascript("created" + "(" + JsonConvert.SerializeObject("#ERROR02") + ")"); }
        }
        #endregion

        #region Tecent
        /// <summary>
        /// 设置置顶回复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetZhiHuiBaoSwitchData_Tecent(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // Same argument rule as the delete handler: a missing or "undefined" first argument
            // becomes an empty string that is still sent.
            if (e.Arguments.Length == 0 || ((Object[])e.Arguments)[0] == null || ((Object[])e.Arguments)[0].ToString() == "undefined")
            { }
            else
            {
                param = ((Object[])e.Arguments)[0].ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetZhiHuiBaoSwitchData_Tecent), param);
        }
        /// <summary>
        /// 异步设置置顶回复
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetZhiHuiBaoSwitchData_Tecent(object param)
        {
            try
            {
                JObject errInfo = new JObject();
                string backstr = string.Empty;
                var H = new wwHttp();
                H.KeepAlive = true;
                H.AddHeader("token", SystemPara.GetToken());
                H.AddHeader("robot_name", HttpUtility.UrlEncode(param.ToString()));
                H.AddHeader("user_id", SystemPara.GetUserId());
                H.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now).ToString());
                // Only the endpoint name differs from the delete workers; headers, error handling
                // and parsing are the same.
                string url = SystemPara.Tecent_URL + "setZhihuibao";
                backstr = H.GetUrl(url);

                bool isError = H.Error;
                if (isError)
                {
                    errInfo.Add("bsuccess", false);
                    errInfo.Add("pub_error", H.ErrorMsg);
                }
                else
                {
                    errInfo = (JObject)JToken.Parse(backstr);
                }
            }
            catch (Exception err) { MyDebug.debug(err); ((frmMain)this.pForm).ExecuteJavascript("created" + "(" + JsonConvert.SerializeObject("#ERROR02") + ")"); }
        }

        #endregion

        #region SM
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetData_ShenMa(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // This handler reads none of the JavaScript arguments; the empty string is passed only
            // to fill the WaitCallback state, and the worker ignores it.
            string param = string.Empty;
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetData_ShenMa), param);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncGetData_ShenMa(object sender)
        {
            string backstr = string.Empty;
            try
            {
                JObject errInfo = new JObject();
                var H = new wwHttp();
                H.KeepAlive = true;
                H.AddHeader("token", SystemPara.GetToken());
                H.AddHeader("user_id", SystemPara.GetUserId());
                H.AddHeader("timestamp", TimeHelper.GetTimeStamp(DateTime.Now).ToString());
                string url = SystemPara.ShenMa_URL + "get_auth";
                backstr = H.GetUrl(url);

                // Unlike the Tecent workers, this result is sent back to the page:
                // JObject.ToString() yields a JSON object literal, which is valid JavaScript, so
                // shenmaCloud receives an object, whether the error pair or the server reply.
                bool isError = H.Error;
                if (isError)
                {
                    errInfo.Add("bsuccess", false);
                    errInfo.Add("pub_error", H.ErrorMsg);
                }
                else
                {
                    errInfo = (JObject)JToken.Parse(backstr);
                    // maxTime is added only on success, so the page can treat its presence as a
                    // parsed reply. JObject.Add throws if the reply already has a maxTime
                    // property, which would route to the catch and the "#ERROR02" call.
                    errInfo.Add("maxTime", SystemPara.AuthMaxTime);
                }

                ((frmMain)this.pForm).ExecuteJavascript("shenmaCloud" + "(" + errInfo?.ToString() + ")");
            }
            catch (Exception err) { MyDebug.debug(err); ((frmMain)this.pForm).ExecuteJavascript("created" + "(" + JsonConvert.SerializeObject("#ERROR02") + ")"); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetData_ShenMa(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // Same argument rule as the other handlers: missing, null or "undefined" yields an
            // empty string.
            if (e.Arguments.Length == 0 || ((Object[])e.Arguments)[0] == null || ((Object[])e.Arguments)[0].ToString() == "undefined")
            { }
            else
            {
                param = ((Object[])e.Arguments)[0].ToString();
            }
            // The chosen string is handed to AsyncSetData_ShenMa on a pool thread, keeping the V8
            // callback from blocking.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetData_ShenMa), param);
        }
        #endregion
    }
}
