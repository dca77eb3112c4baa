/*
 * Handles calls from page JavaScript into MisaTo. Each handler takes the first argument as a
 * string when one is present, returns at once, and hands that string to a thread-pool worker, so
 * the network request does not block the browser callback. The workers build a request from that
 * string plus the token, user id, a UTC timestamp and PublicData.Instance.sn, and send it to an
 * address under SystemPara.XHS_URL. They then write an operation log entry and, for the two
 * Publicpara workers, run a script in a named frame of the frmMain browser to pass the reply back.
 * In each of the three workers here, an exception is logged and answered with a fixed error
 * script.
 */
using Newtonsoft.Json;
using System.Web;
using HistoryRecord.Common.Http;
namespace ZalneZo
{
    using Chromium.Remote.Event;
    using Net.HtmlUI;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;

    internal partial class MisaTo : JSObject
    {

        /// <summary>
        /// Reads the first argument's string value, falling back to an empty string when there are
        /// no arguments or the value is null or empty. It then queues AsyncSaveXHSPublicparaNew
        /// with that string and returns without a result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveXHSPublicparaNew(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string text = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                text = e.Arguments[0].StringValue;
            }
            // The worker runs after this handler has returned, so the page learns the outcome only
            // through the script the worker runs later.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveXHSPublicparaNew), text);
        }

        /// <summary>
        /// Expects param to be JSON object text. A value under the GetString(18258) key is taken
        /// out as the log remark and removed before the rest is sent. An empty string deserializes
        /// to null, so indexing it throws and the catch path reports an error to the page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSaveXHSPublicparaNew(object param)
        {
            JObject obj4 = new JObject();
            string remark = "";
            try
            {
                JObject jObject = (JObject) JsonConvert.DeserializeObject(param.ToString());
                bool hasRemark = jObject[GetString(18258)] != null;
                if (hasRemark)
                {
                    remark = jObject[GetString(18258)].ToString();
                    jObject.Remove(GetString(18258));
                }
                JObject obj5 = new JObject();
                // The cleaned object goes into the body as a JSON string nested inside the outer
                // object, not as a nested object.
                obj5[GetString(21618)] = jObject.ToString();
                obj5[GetString(2886)] = SystemPara.GetToken();
                obj5[GetString(2900)] = TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString();
                // The query is built from alternating literal fragments and values: user id, then
                // token, then sn. The token therefore appears in both the URL and the body.
                string requestUrl = SystemPara.XHS_URL + string.Concat(new string[] { GetString(24544), SystemPara.GetUserId(), GetString(22174), SystemPara.GetToken(), GetString(22192), PublicData.Instance.sn });
                string str5 = HttpUtil.SendHttpPost(requestUrl, obj5.ToString(), 30000);
                // A reply is parsed only if it starts with '{' after leading whitespace. Otherwise
                // obj4 stays the empty object, and the page receives {}.
                bool flag = str5.TrimStart().StartsWith("{");
                if (flag)
                {
                    obj4 = (JObject) JsonConvert.DeserializeObject(str5);
                }
                // The log entry is written whether or not the reply was JSON.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.XIAOHONGSHU, remark);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(string.Concat(GetString(24644), obj4?.ToString(), GetString(1700)));
            }
            catch (Exception exception)
            {
                // Failures in deserialization, in the request or in the cast all end here, and the
                // page gets a fixed error script instead of the server reply.
                MyDebug.debug(GetString(20920), exception);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(string.Concat(GetString(1660), GetString(18976), GetString(1700)));
            }
        }

        /// <summary>
        /// Follows the same flow as SaveXHSPublicparaNew, but the worker receives the argument
        /// unchanged and extracts no remark.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveXHSPublicpara(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveXHSPublicpara), param);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSaveXHSPublicpara(object param)
        {
            JObject obj4 = new JObject();
            try
            {
                JObject obj2 = new JObject();
                // param is sent without parsing, so it need not be JSON. Because no remark can be
                // taken from it, the log remark below is empty.
                obj2[GetString(21618)] = param.ToString();
                obj2[GetString(2886)] = SystemPara.GetToken();
                obj2[GetString(2900)] = TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString();
                // Differs from the New variant only in the first URL fragment, so the request goes
                // to a different path.
                string str = SystemPara.XHS_URL + string.Concat(new string[] { GetString(24680), SystemPara.GetUserId(), GetString(22174), SystemPara.GetToken(), GetString(22192), PublicData.Instance.sn });
                string str2 = HttpUtil.SendHttpPost(str, obj2.ToString(), 30000);
                bool flag = str2.TrimStart().StartsWith("{");
                if (flag)
                {
                    obj4 = (JObject) JsonConvert.DeserializeObject(str2);
                }
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.XIAOHONGSHU, "");
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(string.Concat(GetString(24644), obj4?.ToString(), GetString(1700)));
            }
            catch (Exception exception)
            {
                MyDebug.debug(GetString(20920), exception);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(string.Concat(GetString(1660), GetString(18976), GetString(1700)));
            }
        }

        /// <summary>
        /// Returns without doing anything when the application name equals the GetString(18086)
        /// value. Otherwise it passes the first argument on like the other handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveXHSHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicData.Instance.APPName == GetString(18086))
            {
                return;
            }
            string text = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                text = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveXHSHuaShuMsg), text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSaveXHSHuaShuMsg(object param)
        {
            JObject obj4 = new JObject();
            string remark = "";
            try
            {
                JObject jObject = (JObject) JsonConvert.DeserializeObject(param.ToString());
                bool hasRemark = jObject[GetString(18258)] != null;
                if (hasRemark)
                {
                    remark = jObject[GetString(18258)].ToString();
                    jObject.Remove(GetString(18258));
                }
                // Uses wwHttp instead of HttpUtil, and all data travels in request headers. The
                // JSON is URL-encoded so that it fits in a header value.
                wwHttp client = new wwHttp();
                client.PostMode = 2;
                client.AddHeader(GetString(2848), SystemPara.GetUserId());
                client.AddHeader(GetString(2864), HttpUtility.UrlEncode(jObject.ToString()));
                client.AddHeader(GetString(2886), SystemPara.GetToken());
                client.AddHeader(GetString(2900), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string requestUrl = SystemPara.XHS_URL + GetString(24774);
                string responseResult = client.GetUrl(requestUrl);
                // wwHttp reports failure through Error and ErrorMsg rather than by throwing, so
                // the failure result is built by hand from false and the message.
                bool hasError = client.Error;
                if (hasError)
                {
                    obj4[GetString(3162)] = false;
                    obj4[GetString(3180)] = client.ErrorMsg;
                }
                else
                {
                    // A successful reply is passed through Robot.Decrypt before parsing. If the
                    // decrypted text is not a JSON object, the cast or parse throws and the catch
                    // path runs.
                    obj4 = (JObject) JsonConvert.DeserializeObject(Robot.Decrypt(responseResult));
                }
                // This entry is logged under MORENHUASHU rather than XIAOHONGSHU.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, remark);
            }
            catch (Exception exception)
            {
                // Here the exception is joined onto the message string instead of being passed as
                // a separate argument.
                MyDebug.debug(GetString(24880) + exception);
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(string.Concat(GetString(1660), GetString(18976), GetString(1700)));
            }
        }

        /// <summary>
        /// Applies the same application-name guard as SaveXHSHuaShuMsg, then queues the first
        /// argument string to AsyncSetCategoriesSpeech_XHS.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCategoriesSpeech_XHS(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicData.Instance.APPName == GetString(18086))
            {
                return;
            }
            string text = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                text = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetCategoriesSpeech_XHS), text);
        }
    }
}
