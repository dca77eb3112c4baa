/*
 * These are handlers that the embedded browser's JavaScript calls, plus the workers they hand off
 * to. Each handler reads the first V8 argument as text and queues a worker on the thread pool. The
 * worker posts that text, encrypted, to an endpoint under SystemPara.DY_URL, together with the
 * user id, token and a UTC tick timestamp, then decrypts the reply into a JObject. If an exception
 * is thrown, the worker logs it and calls showMessage in the "pform" frame. SetData_DY differs
 * from the others: it strips itemIds before sending, writes an operation log entry and hands the
 * reply to setDataDYCallback.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Threading;
using Net.HtmlUI;

namespace ZalneZo
{
    /// <summary>
    /// JS回调C#，类名称可以随便，但需要和JS交互代码对应上
    /// </summary>
    internal partial class MisaTo : JSObject
    {
        /// <summary>
        /// This worker runs on the thread pool and posts to the speech/bcl endpoint. It takes its
        /// payload as object and calls ToString() on it, so a string queued by a handler passes
        /// through unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesSpeechDYData(object param)
        {
            // The object starts empty so the error branch can add fields to it, while the success
            // branch replaces it entirely with the parsed reply.
            JObject jsonObject = new JObject();
            string result = string.Empty;
            try
            {
                var HH = new wwHttp();
                HH.AddPostKey("userid", SystemPara.GetUserId());
                // The payload is encrypted with Robot.Encrypt before it is posted, and the reply
                // is decrypted with Robot.Decrypt below.
                HH.AddPostKey("paramData", Robot.Encrypt(param.ToString()));
                HH.AddPostKey("token", SystemPara.GetToken());
                // Ticks are 100-nanosecond units, so a request sent one second later carries a
                // value larger by 10,000,000.
                HH.AddPostKey("timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string url = string.Format("{0}/content/api/filter-setting/speech/bcl", SystemPara.DY_URL);
                // The response text is only decrypted when Error is false, so on failure the raw
                // text is ignored.
                result = HH.GetUrl(url);
                // On error, success false plus ErrorMsg gives the result the same success/message
                // shape as a reply object.
                if (HH.Error)
                {
                    jsonObject.Add("success", false);
                    jsonObject.Add("message", HH.ErrorMsg);
                }
                else
                {
                    // Casting to JObject throws InvalidCastException when the decrypted JSON is an
                    // array or a scalar, and the catch below handles that case.
                    jsonObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether in encryption, the request or parsing, is logged under this
                // tag and the page shows a generic message. SerializeObject turns that message
                // into a quoted JS string literal.
                MyDebug.debug("视频文案禁用:" + ex.ToString());
                ((frmMain)pForm).Chromium.Browser.GetFrame("pform").ExecuteJavascript("showMessage(" + JsonConvert.SerializeObject("操作异常") + ")");
            }
        }

        #region 视频文案禁用
        /// <summary>
        /// 视频文案禁用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DelPrivatePublicCategoriesSpeechDYData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string result = "";
            // In TrialApp the handler returns before queueing, so no request is made.
            if (PublicData.Instance.APPName == "TrialApp")
                return;
            // No arguments, a null StringValue or empty text all become string.Empty, and the
            // worker is still queued with that empty payload.
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null ||
                string.IsNullOrEmpty(e.Arguments[0].ToString()))
                result = string.Empty;
            else
                result = e.Arguments[0].StringValue.ToString();

            // Queuing the work lets the V8 callback return at once; the network call happens on a
            // pool thread.
            ThreadPool.QueueUserWorkItem(AsyncDelPrivatePublicCategoriesSpeechDYData, result);
        }

        /// <summary>
        /// This worker follows the same steps as the set worker but posts to the speech path
        /// without bcl and logs under its own tag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncDelPrivatePublicCategoriesSpeechDYData(object param)
        {
            JObject jsonObject = new JObject();
            string result = string.Empty;
            try
            {
                var HH = new wwHttp();
                HH.AddPostKey("userid", SystemPara.GetUserId());
                HH.AddPostKey("paramData", Robot.Encrypt(param.ToString()));
                HH.AddPostKey("token", SystemPara.GetToken());
                HH.AddPostKey("timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string url = string.Format("{0}/content/api/filter-setting/speech", SystemPara.DY_URL);
                result = HH.GetUrl(url);
                if (HH.Error)
                {
                    jsonObject.Add("success", false);
                    jsonObject.Add("message", HH.ErrorMsg);
                }
                else
                {
                    jsonObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("视频文案取消禁用:" + ex.ToString());
                ((frmMain)pForm).Chromium.Browser.GetFrame("pform").ExecuteJavascript("showMessage(" + JsonConvert.SerializeObject("操作异常") + ")");
            }
            
        }
        #endregion

        #region 抖音 批量修改推荐
        /// <summary>
        /// 推广分享 批量关联素材
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetData_DY(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Unlike the other two handlers, this one has no TrialApp check, so it queues work in
            // every app mode.
            string result = "";
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null ||
           string.IsNullOrEmpty(e.Arguments[0].ToString()))
                result = string.Empty;
            else
                result = e.Arguments[0].StringValue.ToString();

            ThreadPool.QueueUserWorkItem(AsyncSetData_DY, result);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSetData_DY(object para)
        {
            JObject jsonObject = new JObject();
            string result = string.Empty;
            string itemIds = "";
            try
            {
                // The payload must be JSON object text; any other JSON shape makes the cast throw
                // into the catch.
                JObject pa = (JObject)JsonConvert.DeserializeObject(para.ToString());
                bool flag = false;
                // itemIds is removed before encryption, so the server never receives it; it is
                // kept only for the log. For example, {"itemIds":"1,2","x":1} posts {"x":1} and
                // logs "1,2".
                flag = (pa["itemIds"] != null);
                if (flag)
                {
                    itemIds = pa["itemIds"].ToString();
                    pa.Remove("itemIds");
                }
                wwHttp HH = new wwHttp();
                HH.AddPostKey("userid", SystemPara.GetUserId());
                HH.AddPostKey("paramData", Robot.Encrypt(pa.ToString()));
                HH.AddPostKey("token", SystemPara.GetToken());
                HH.AddPostKey("timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string url = string.Format("{0}/content/api/douyin/setting", SystemPara.DY_URL);
                result = HH.GetUrl(url);
                if (HH.Error)
                {
                    jsonObject.Add("success", false);
                    jsonObject.Add("message", HH.ErrorMsg);
                }
                else
                {
                    jsonObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
                }
                // The log entry is written whichever branch ran, including after an HTTP error,
                // and before the page callback. If itemIds was absent, it logs an empty string.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.DOUYIN, itemIds);
                ((frmMain)pForm).Chromium.Browser.GetFrame("pform").ExecuteJavascript("setDataDYCallback(" + (jsonObject == null ? null : jsonObject.ToString()) + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((frmMain)pForm).Chromium.Browser.GetFrame("pform").ExecuteJavascript("showMessage(" + JsonConvert.SerializeObject("操作异常") + ")");
            }
        }
        #endregion

        #region 修改抖音华数组件开关
        /// <summary>
        /// 修改抖音华数组件开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetDYHuaShuSwitch(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string result = "";
            // Trial mode returns early here, the same as the speech-disable handler.
            if (PublicData.Instance.APPName == "TrialApp")
                return;
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null || string.IsNullOrEmpty(e.Arguments[0].ToString()))
                result = string.Empty;
            else
                result = e.Arguments[0].StringValue.ToString();

            ThreadPool.QueueUserWorkItem(AsyncSetDYHuaShuSwitch, result);

        }
        /// <summary>
        /// This worker posts to the huashu-switch endpoint with the same post keys and the same
        /// encrypt/decrypt steps as the speech workers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncSetDYHuaShuSwitch(object param)
        {
            JObject jsonObject = new JObject();
            string result = string.Empty;
            try
            {
                var HH = new wwHttp();
                HH.AddPostKey("userid", SystemPara.GetUserId());
                HH.AddPostKey("paramData", Robot.Encrypt(param.ToString()));
                HH.AddPostKey("token", SystemPara.GetToken());
                HH.AddPostKey("timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
                string url = string.Format("{0}/content/api/douyin/huashu-switch", SystemPara.DY_URL);
                result = HH.GetUrl(url);
                if (HH.Error)
                {
                    jsonObject.Add("success", false);
                    jsonObject.Add("message", HH.ErrorMsg);
                }
                else
                {
                    jsonObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
                }
            }
            catch (Exception ex)
            {
                // The exception is logged under the huashu component tag, and the page shows the
                // same generic failure message.
                MyDebug.debug("抖音华数组件:" + ex.ToString());
                ((frmMain)pForm).Chromium.Browser.GetFrame("pform").ExecuteJavascript("showMessage(" + JsonConvert.SerializeObject("操作异常") + ")");
            }
        }
        #endregion
    }
}
