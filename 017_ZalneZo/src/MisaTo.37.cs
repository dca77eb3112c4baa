/*
 * Sends ShenMa settings and script data from the embedded Chromium page to the server at
 * SystemPara.ShenMa_URL. The V8 handlers read an optional first string argument and return early
 * when the application name matches the literal they compare against. Otherwise they queue a
 * worker on the ThreadPool so the HTTP call runs off the calling thread. Each worker encrypts the
 * JSON payload with Robot.Encrypt and posts it together with token, userid and timestamp keys,
 * then decrypts the reply into a JObject. On an HTTP error it builds a type=false, msg object
 * instead, and any exception is logged and reported to the page as error 13004.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Threading;
using Chromium.Remote;
using Chromium;
using System.Web;
using Newtonsoft.Json;
using Chromium.Remote.Event;
using Newtonsoft.Json.Linq;
namespace ZalneZo
{
    internal partial class MisaTo : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Thread-pool worker for the "hushu" endpoint. It is the only worker here that hands its
        /// result object to the page through Request.AsyncResult.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSetData_ShenMa(object para)
        {
            // This empty object is replaced by the decrypted reply, or filled with type and msg
            // when the request fails.
            JObject objResData = new JObject();
            string RequestResult = string.Empty; string RequestRetContent = "";
            try
            {
                // para must hold a JSON object. Any other input makes this cast or parse throw,
                // which sends the error 13004 message to the page.
                JObject o = (JObject)JsonConvert.DeserializeObject(para.ToString());
                // recordId is pulled out before the payload is encrypted. It then goes only to the
                // operation log and is never sent to the server.
                bool IsChinaUnionShenMaHuaShu = o["recordId"] != null;
                if (IsChinaUnionShenMaHuaShu)
                {
                    RequestRetContent = o["recordId"].ToString();
                    // Removing the key keeps it out of o.ToString() below. If recordId is absent,
                    // RequestRetContent stays empty and the log entry is written with an empty
                    // string.
                    o.Remove("recordId");
                }
                //调用会话
                wwHttp mHTTP = new wwHttp();
                mHTTP.KeepAlive = true;
                mHTTP.AddPostKey("token", SystemPara.GetToken());
                // Only the encrypted JSON text travels in "data"; the other keys are posted as
                // plain values.
                mHTTP.AddPostKey("data", Robot.Encrypt(o.ToString()));
                mHTTP.AddPostKey("userid", SystemPara.GetUserId());
                // The timestamp is taken from the current UTC time on every call, not cached.
                mHTTP.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = string.Format("{0}hushu", SystemPara.ShenMa_URL);
                RequestResult = mHTTP.GetUrl(url);
                // wwHttp reports failure through its Error flag rather than by throwing. Non-error
                // replies must decrypt to a JSON object, or the cast below throws into the catch.
                bool isError = mHTTP.Error;
                if (!isError)
                {
                    objResData = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(RequestResult));
                }
                else
                {
                    // This synthetic failure object has the same type and msg shape the page
                    // reads.
                    objResData.Add("type", false);
                    objResData.Add("msg", mHTTP.ErrorMsg);
                }
                // The log entry is written whether the request succeeded or not, but it is skipped
                // if an exception was thrown earlier.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.ZIXUNSHENMA, RequestRetContent);

                //调用返回结果
                ((frmMain)pForm).EvaluateJavascript("(function(){Request.AsyncResult(" + objResData + ");})();");
            }
            catch (Exception e)
            {
                // 输出异常日志。
                MyDebug.debug(e);
                ((frmMain)pForm).EvaluateJavascript("(function(){Request.AsyncResult('" + ErrorMessage.ERROR_MESSAGE + ErrorMessage.Get(13004) + "');})();");
            }
        }

        /// <summary>
        /// V8 callback for the switch setting. It passes the raw first argument to
        /// AsyncSetShenMaHuaShuSwitch without parsing it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetShenMaHuaShuSwitch(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // When the app name matches this literal, the call returns at once and no request is
            // made.
            var hasFunc = PublicData.Instance.APPName.Equals("呼数");
            if (hasFunc)
            {
                return;
            }
            string result = string.Empty;
            // A missing, null or whitespace-only first argument is queued as an empty string
            // instead.
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                result = e.Arguments[0].ToString();
            }
            // 执行线程操作。
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetShenMaHuaShuSwitch), result);
        }

        /// <summary>
        /// ThreadPool异步调用
        /// 呼数参数设置
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSetShenMaHuaShuSwitch(object param)
        {
            JObject objResData = new JObject();
            string RequestResult = string.Empty;
            try
            {
                //调用会话
                wwHttp mHTTP = new wwHttp();
                mHTTP.KeepAlive = true;
                mHTTP.AddPostKey("token", SystemPara.GetToken());
                mHTTP.AddPostKey("data", Robot.Encrypt(param.ToString()));
                mHTTP.AddPostKey("userid", SystemPara.GetUserId());
                mHTTP.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                // string.Format joins the base URL and path directly, so any separator has to come
                // from ShenMa_URL. The auth=1 query is part of this endpoint only.
                string url = string.Format("{0}config?auth=1", SystemPara.ShenMa_URL);
                RequestResult = mHTTP.GetUrl(url);
                // The decrypted reply or error object is assigned here but is only kept in the
                // local variable.
                bool isError = mHTTP.Error;
                if (!isError)
                {
                    objResData = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(RequestResult));
                }
                else
                {
                    objResData.Add("type", false);
                    objResData.Add("msg", mHTTP.ErrorMsg);
                }
            }
            catch (Exception e)
            {
                // 输出异常日志。
                MyDebug.debug(e);
                ((frmMain)pForm).EvaluateJavascript("(function(){Request.AsyncResult('" + ErrorMessage.ERROR_MESSAGE + ErrorMessage.Get(13004) + "');})();");
            }
        }

        /// <summary>
        /// V8 callback for saving the default script message, queuing AsyncSaveHuaShuMsg_ShenMa
        /// with the same argument rules as the other handlers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveShenMaHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            var hasFunc = PublicData.Instance.APPName.Equals("呼数");
            if (hasFunc)
            {
                return;
            }
            string result = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                result = e.Arguments[0].ToString();
            }
            // 执行线程操作。
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveHuaShuMsg_ShenMa), result);
        }

        /// <summary>
        /// This worker follows the same steps as AsyncSetData_ShenMa but posts to "hushuhs" and
        /// logs under MORENHUASHU.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSaveHuaShuMsg_ShenMa(object param)
        {
            JObject objResData = new JObject();
            string RequestResult = string.Empty; string RequestRetContent = string.Empty;
            try
            {
                // The payload is parsed here so recordId can be stripped before encryption.
                JObject o = (JObject)JsonConvert.DeserializeObject(param.ToString());
                bool IsChinaUnionShenMaHuaShu = o["recordId"] != null;
                if (IsChinaUnionShenMaHuaShu)
                {
                    RequestRetContent = o["recordId"].ToString();
                    o.Remove("recordId");
                }
                //调用会话
                wwHttp mHTTP = new wwHttp();//实例化请求类
                mHTTP.KeepAlive = true;
                mHTTP.AddPostKey("token", SystemPara.GetToken());
                mHTTP.AddPostKey("data", Robot.Encrypt(o.ToString()));
                mHTTP.AddPostKey("userid", SystemPara.GetUserId());
                mHTTP.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = string.Format("{0}hushuhs", SystemPara.ShenMa_URL);
                RequestResult = mHTTP.GetUrl(url);//请求会话
                bool isError = mHTTP.Error;
                if (!isError)
                {
                    objResData = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(RequestResult));
                }
                else
                {
                    objResData.Add("type", false);
                    objResData.Add("msg", mHTTP.ErrorMsg);
                }
                // The removed recordId is recorded as the log content, or an empty string if none
                // was given.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, RequestRetContent);
            }
            catch (Exception e)
            {
                // 输出异常日志。
                MyDebug.debug(e);
                ((frmMain)pForm).EvaluateJavascript("(function(){Request.AsyncResult('" + ErrorMessage.ERROR_MESSAGE + ErrorMessage.Get(13004) + "');})();");
            }
        }

        /// <summary>
        /// V8 callback for domain script configuration. It applies the same app-name check and
        /// first-argument handling, then queues AsyncDomainShenMaHuaShuMsgConfigData.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DomainShenMaHuaShuMsgConfigData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            var hasFunc = PublicData.Instance.APPName.Equals("呼数");
            if (hasFunc)
            {
                return;
            }
            string result = string.Empty;
            // Length is checked before indexing, so a call with no arguments safely yields an
            // empty string.
            if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
            {
                result = e.Arguments[0].ToString();
            }
            // 执行线程操作。
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDomainShenMaHuaShuMsgConfigData), result);
        }
    }
}
