/*
 * Runs the background side of requests from the embedded browser page. Each worker builds an HTTP
 * client with device, session and timestamp headers, calls a remote endpoint, and turns the reply
 * into a JObject. The JObject is pushed back into the page's "main" frame by calling a named
 * JavaScript callback. A transport error replaces the server reply with a locally built {ReqOK:
 * false, Result: message} object, while any exception is logged and reported through onError with
 * a fixed message. The submit workers strip UserName from the payload before signing it and write
 * it to the operation log; SetData_KS shows how a script call hands its first argument to a
 * thread-pool worker.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        /// <summary>
        /// 异步查询数据
        /// </summary>
        /// <param name="sender"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncGetData(object sender)
        {
            string strResulte = string.Empty;
            JObject resultJson = new JObject();
            String requestBodyHtml = "";
            try
            {
                // A new client is created per call, so headers added here belong to this request
                // only, and the session token is read again on every call.
                wwHttp httpHandlerInvoker=new wwHttp();
                httpHandlerInvoker.KeepAlive = true;
                httpHandlerInvoker.AddHeader("sg-device-iden", config.loginConfig.PCMac);
                httpHandlerInvoker.AddHeader("sg-pg-session", SystemPara.GetToken());
                // The timestamp header is the tick count (100-nanosecond units) of the current UTC
                // time written as a decimal string, not seconds.
                httpHandlerInvoker.AddHeader("sg-timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                requestBodyHtml = String.Format("{0}/query", SystemPara.BdToBriretro_URL);
                strResulte = (string)httpHandlerInvoker.GetUrl(requestBodyHtml);
                // On a transport error the reply text is ignored and the page receives an object
                // built here, shaped like {"ReqOK": false, "Result": "<error message>"}.
                if ( httpHandlerInvoker.Error)
                {
                    resultJson.Add("ReqOK", false);
                    resultJson.Add("Result", httpHandlerInvoker.ErrorMsg);
                }
                else
                {
                    // The trimmed reply must be a JSON object: a JSON array fails the cast, so
                    // control jumps to the catch block and the page gets onError instead of
                    // onGetData.
                    resultJson = (JObject)JsonConvert.DeserializeObject(strResulte.Trim());
                    // AuthMaxTime is appended to the server data; JObject.Add throws if the reply
                    // already contains that key, which also ends in onError.
                    resultJson.Add("AuthMaxTime", SystemPara.AuthMaxTime);
                }
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(
                    "onGetData(" + (resultJson == null ? null : resultJson.ToString()) + ")");

            } catch (Exception ex)
            {
                // The exception itself goes to MyDebug.debug, while the page only sees the fixed
                // failure text, quoted and escaped by JsonConvert.ToString.
                MyDebug.debug(ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(
                    "onError(" + JsonConvert.ToString("获取数据失败") + ")");
            }
        }
        /// <summary>
        /// 异步认证
        /// </summary>
        /// <param name="para"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetData(object para)
        {
           
            JObject resultJSON = new JObject();
            string name = "";
            string respHTML = string.Empty;
            try {
                // para is converted with ToString and parsed, so it must carry the JSON text of an
                // object for the cast to succeed.
                JObject paras = (JObject)JsonConvert.DeserializeObject(para.ToString());
                // Value<string> returns null when UserName is absent, leaving name empty. When it
                // is present it is removed before signing, so {"UserName":"a","x":1} signs only
                // {"x":1} and logs "a".
                if (paras.Value<string>("UserName") !=null) {
                       name=paras["UserName"].ToString();
                       paras.Remove("UserName");
                }

                wwHttp resubmitPage = new wwHttp();
                resubmitPage.KeepAlive = true;
                resubmitPage.AddHeader("sg-device-iden", config.loginConfig.PCMac);
                // The signature is MD5Hex of the indented JSON text of the remaining fields, so
                // both field order and formatting of paras affect the header value.
                resubmitPage.AddHeader("sg-sign", MD5Hex(paras.ToString()));
                resubmitPage.AddHeader("sg-pg-session", SystemPara.GetToken());
                resubmitPage.AddHeader("sg-timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string requestBodyHtml = (string)String.Format("{0}/submit", SystemPara.BdToBriretro_URL);
                respHTML = (string)resubmitPage.GetUrl(requestBodyHtml);
                if (resubmitPage.Error)
                {
                    resultJSON.Add("ReqOK", false);
                    resultJSON.Add("Result", resubmitPage.ErrorMsg);
                } else {
                    // If the reply text is the JSON literal null, resultJSON becomes null and the
                    // page is called as onSetData() with no argument, because concatenating a null
                    // string adds nothing.
                    resultJSON = (JObject)JsonConvert.DeserializeObject(respHTML.Trim());
                }
                // Logging happens after both a server reply and a transport error, but is skipped
                // when an exception is thrown earlier.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.BAIDUZIXUN, name);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(
                    "onSetData(" + (resultJSON == null ? null : resultJSON.ToString()) + ")");
            } catch (Exception exp)
            {
                MyDebug.debug(exp);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(
                    "onError(" + JsonConvert.ToString("提交数据失败") + ")");
            }
        }

        /// <summary>
        /// 带异步
        /// 提交数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetData_KS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // s stays empty when the script passed no argument, a null, or an empty value. The
            // worker then gets no object from parsing and reports onError.
            string s = string.Empty;
            #region 考虑到是跨越操作 增加下列判断
            // The length check comes first so that indexing Arguments[0] cannot go out of range.
            if (e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                //传递过来的实参默认为一个
                s = e.Arguments[0].ToString();
            }
            #endregion
            // The request runs on a thread-pool thread so the script callback returns at once; the
            // outcome reaches the page later through onSetDataKS or onError.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetData_KS), s);
        }

        /// <summary>
        /// Follows the same steps as AsyncSetData, but posts to a fixed resource submit address
        /// instead of the configured base URL. It logs under a different OperationContent value and
        /// answers through onSetDataKS.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetData_KS(object para)
        {
            JObject resultJSON = new JObject();
            string respHTML = string.Empty;
            string name = string.Empty;
            try
            {
                JObject paras = (JObject)JsonConvert.DeserializeObject(para.ToString());

                name = "";
                if (paras.Value<string>("UserName") != null)
                {
                    name = paras["UserName"].ToString();
                    paras.Remove("UserName");
                }


                wwHttp resubmitPage = new wwHttp();
                resubmitPage.KeepAlive = true;
                resubmitPage.AddHeader("sg-device-iden", config.loginConfig.PCMac);
                resubmitPage.AddHeader("sg-sign", MD5Hex(paras.ToString()));
                resubmitPage.AddHeader("sg-pg-session", SystemPara.GetToken());
                resubmitPage.AddHeader("sg-timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string requestBodyHtml = (string)String.Format("{0}/resource/submit", "https://zoos.example");
                respHTML = (string)resubmitPage.GetUrl(requestBodyHtml);
                if (resubmitPage.Error)
                {
                    resultJSON.Add("ReqOK", false);
                    resultJSON.Add("Result", resubmitPage.ErrorMsg);
                }
                else
                {
                    resultJSON = (JObject)JsonConvert.DeserializeObject(respHTML.Trim());
                }
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.KUAISHOU, name);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(
                    "onSetDataKS(" + (resultJSON == null ? null : resultJSON.ToString()) + ")");
            }
            catch (Exception exp)
            {
                MyDebug.debug(exp);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(
                    "onError(" + JsonConvert.ToString("提交数据失败") + ")");
            }
        }

        /// <summary>
        /// 异步获取落地页数据
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncGetLanding(object param)
        {
            string strResulte = string.Empty;
            JObject resultJson = new JObject();
            try
            {
                // The authorization check runs before any request. When GetAuthData rejects
                // "Landing", the page receives onGetLanding(null) and the method returns without
                // contacting the server.
                bool authOK = GetAuthData("Landing");
                if (!authOK)
                {
                    ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("onGetLanding(null)");
                    return;
                }
                wwHttp httpHandlerInvoker = new wwHttp();
                httpHandlerInvoker.KeepAlive = true;
                httpHandlerInvoker.AddHeader("sg-device-iden", config.loginConfig.PCMac);
                httpHandlerInvoker.AddHeader("sg-pg-session", SystemPara.GetToken());
                httpHandlerInvoker.AddHeader("sg-timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                // Landing data uses SystemPara.LandingBriretro_URL, not BdToZoos_URL.
                string requestBodyHtml = String.Format("{0}/landing", SystemPara.LandingBriretro_URL);
                strResulte = (string)httpHandlerInvoker.GetUrl(requestBodyHtml);
                if (httpHandlerInvoker.Error)
                {
                    resultJson.Add("ReqOK", false);
                    resultJson.Add("Result", httpHandlerInvoker.ErrorMsg);
                }
                else
                {
                    // As in AsyncGetData, a non-object reply or an existing AuthMaxTime key throws
                    // here and is reported through onError.
                    resultJson = (JObject)JsonConvert.DeserializeObject(strResulte.Trim());
                    resultJson.Add("AuthMaxTime", SystemPara.AuthMaxTime);
                }
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(
                    "onGetLanding(" + (resultJson == null ? null : resultJson.ToString()) + ")");
            }
            catch (Exception ex)
            {
                // Failures in the authorization check itself also end here, so the page gets
                // onError rather than onGetLanding.
                MyDebug.debug(ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(
                    "onError(" + JsonConvert.ToString("获取数据失败") + ")");
            }
        }
    }
}
