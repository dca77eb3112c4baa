/*
 * Gives pages in the Chromium browser a set of handlers that send data to a remote API. Each V8
 * handler stops at once when PublicData.Instance.APPName equals one given string. Otherwise it
 * takes the first script argument as a string and queues a worker on the ThreadPool. Each worker
 * POSTs four keys to a URL from SystemPara.GetApiUrl: the user id, the payload encrypted by
 * Robot.Encrypt, the token and a UTC timestamp. It then decrypts and parses the reply. Workers
 * share only the main form's browser, where any exception makes them run a script in a named
 * frame.
 */
namespace ZalneZo
{
    using Chromium.Remote.Event;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using HistoryRecord.Common.Http;
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Web;
    using System.Windows.Forms;

    internal partial class MisaTo : Net.HtmlUI.JSObject
    {

        /// <summary>
        /// Worker that takes a JSON object as a string and may strip one property from it before
        /// posting. If the payload holds the property named by key 0x4752, its value is logged as
        /// the target id of an XIUGAI / GONGGONGFENZHIHUASHU operation. For example, a value of
        /// "42" is logged as "42" and is not sent to the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesWXPublicData(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                // The explicit cast requires the payload to be a JSON object; an array or scalar
                // throws here, and the catch below handles it.
                JObject data = (JObject) JsonConvert.DeserializeObject(param.ToString());
                if (data.Property(GetString(0x4752)) != null)
                {
                    string id = data[GetString(0x4752)].ToString();
                    // The property is removed before Robot.Encrypt runs, so the encrypted payload
                    // holds only the remaining properties.
                    data.Remove(GetString(0x4752));
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GONGGONGFENZHIHUASHU, id);
                }
                // The same four POST keys and the same order appear in every worker below; only
                // the first GetApiUrl argument and the debug prefix differ.
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddPostKey(GetString(0xb20), SystemPara.GetUserId());
                httpHandler.AddPostKey(GetString(0xb30), Robot.Encrypt(data.ToString()));
                httpHandler.AddPostKey(GetString(0xb46), SystemPara.GetToken());
                // The timestamp is taken from UTC time, so its value does not depend on the
                // machine's time zone.
                httpHandler.AddPostKey(GetString(0xb54), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.GetApiUrl(GetString(0x5a30), GetString(0x56bc));
                response = httpHandler.GetUrl(url);
                // On success the reply body is itself encrypted and must pass through
                // Robot.Decrypt before it can be parsed as a JSON object.
                if (!httpHandler.Error)
                {
                    result = (JObject) JsonConvert.DeserializeObject(Robot.Decrypt(response));
                }
                else
                {
                    // On a transport error, result is built locally as an object with a false flag
                    // and wwHttp's error message, matching the shape a failed reply would have.
                    result[GetString(0xc5a)] = false;
                    result[GetString(0xc6c)] = httpHandler.ErrorMsg;
                }
            }
            catch (Exception exception)
            {
                // Any exception, whether from parsing, the cast or the request, is written to the
                // debug log. Then a script runs in the named frame of the main form's browser.
                // JsonConvert.SerializeObject turns the message into a quoted, escaped JavaScript
                // string literal, so it can sit between the two script fragments.
                MyDebug.debug(GetString(0x24de) + exception.ToString());
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(0x662)).ExecuteJavaScript(GetString(0x67c) + JsonConvert.SerializeObject(GetString(0x4a20)) + GetString(0x6a4));
            }
        }

        /// <summary>
        /// Worker that posts the handler's string unchanged and unparsed, encrypted as one value,
        /// to the endpoint chosen by key 0x5acc.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetPrivatePublicCategoriesSpeechWXPublicData(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddPostKey(GetString(0xb20), SystemPara.GetUserId());
                // Unlike the first worker, the payload is not checked as JSON here, so an empty
                // string from the handler is still encrypted and sent.
                httpHandler.AddPostKey(GetString(0xb30), Robot.Encrypt(param.ToString()));
                httpHandler.AddPostKey(GetString(0xb46), SystemPara.GetToken());
                httpHandler.AddPostKey(GetString(0xb54), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.GetApiUrl(GetString(0x5acc), GetString(0x56bc));
                response = httpHandler.GetUrl(url);
                if (!httpHandler.Error)
                {
                    result = (JObject) JsonConvert.DeserializeObject(Robot.Decrypt(response));
                }
                else
                {
                    result[GetString(0xc5a)] = false;
                    result[GetString(0xc6c)] = httpHandler.ErrorMsg;
                }
            }
            catch (Exception exception)
            {
                MyDebug.debug(GetString(0x5b6c) + exception.ToString());
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(0x662)).ExecuteJavaScript(GetString(0x67c) + JsonConvert.SerializeObject(GetString(0x4a20)) + GetString(0x6a4));
            }
        }

        /// <summary>
        /// Worker with the same request flow as the other workers, sent to the endpoint chosen by
        /// key 0x5bca; its log prefix is key 0x5c6a.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncDelPrivatePublicCategoriesSpeechWXPublicData(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddPostKey(GetString(0xb20), SystemPara.GetUserId());
                httpHandler.AddPostKey(GetString(0xb30), Robot.Encrypt(param.ToString()));
                httpHandler.AddPostKey(GetString(0xb46), SystemPara.GetToken());
                httpHandler.AddPostKey(GetString(0xb54), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.GetApiUrl(GetString(0x5bca), GetString(0x56bc));
                response = httpHandler.GetUrl(url);
                if (!httpHandler.Error)
                {
                    result = (JObject) JsonConvert.DeserializeObject(Robot.Decrypt(response));
                }
                else
                {
                    result[GetString(0xc5a)] = false;
                    result[GetString(0xc6c)] = httpHandler.ErrorMsg;
                }
            }
            catch (Exception exception)
            {
                MyDebug.debug(GetString(0x5c6a) + exception.ToString());
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(0x662)).ExecuteJavaScript(GetString(0x67c) + JsonConvert.SerializeObject(GetString(0x4a20)) + GetString(0x6a4));
            }
        }

        /// <summary>
        /// V8 callback from page script. It runs on the browser callback thread, so it only reads
        /// the argument and hands the network work to the ThreadPool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelPrivatePublicCategoriesSpeechWXPublicData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // When the app name matches, the call ends here, no request is queued and the page
            // gets nothing back.
            if (string.Equals(PublicData.Instance.APPName, GetString(0x46a6)))
            {
                return;
            }
            string str = string.Empty;
            // Falls back to an empty string when there is no argument, the argument's StringValue
            // is null, or its text form is empty. The worker is queued in every case past the name
            // check.
            if (e.Arguments.Length != 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                str = e.Arguments[0].StringValue.ToString();
            }
            // The queued worker runs later on a pool thread, so this handler returns before the
            // request is made.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelPrivatePublicCategoriesSpeechWXPublicData), str);
        }

        /// <summary>
        /// Same gate and argument rules as the delete handler; it queues the set worker for the
        /// categories speech data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesSpeechWXPublicData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (string.Equals(PublicData.Instance.APPName, GetString(0x46a6)))
            {
                return;
            }
            string str = string.Empty;
            if (e.Arguments.Length != 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                str = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetPrivatePublicCategoriesSpeechWXPublicData), str);
        }

        /// <summary>
        /// Same gate and argument rules as the handlers above; it queues
        /// AsyncSetWXPublicHuaShuSwitch with the first argument's text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetWXPublicHuaShuSwitch(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (string.Equals(PublicData.Instance.APPName, GetString(0x46a6)))
            {
                return;
            }
            string str = string.Empty;
            if (e.Arguments.Length != 0
                && e.Arguments[0].StringValue != null
                && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                str = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetWXPublicHuaShuSwitch), str);
        }

        /// <summary>
        /// Worker that posts the switch payload as given to the endpoint chosen by key 0x5cc8,
        /// following the same encrypt, post and decrypt steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetWXPublicHuaShuSwitch(object param)
        {
            JObject result = new JObject();
            string response = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.AddPostKey(GetString(0xb20), SystemPara.GetUserId());
                httpHandler.AddPostKey(GetString(0xb30), Robot.Encrypt(param.ToString()));
                httpHandler.AddPostKey(GetString(0xb46), SystemPara.GetToken());
                httpHandler.AddPostKey(GetString(0xb54), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.GetApiUrl(GetString(0x5cc8), GetString(0x56bc));
                response = httpHandler.GetUrl(url);
                if (!httpHandler.Error)
                {
                    result = (JObject) JsonConvert.DeserializeObject(Robot.Decrypt(response));
                }
                else
                {
                    result[GetString(0xc5a)] = false;
                    result[GetString(0xc6c)] = httpHandler.ErrorMsg;
                }
            }
            catch (Exception exception)
            {
                // Logs with its own prefix, key 0x5d30, so failures can be told apart from the
                // other workers, then runs the same frame script as they do.
                MyDebug.debug(GetString(0x5d30) + exception.ToString());
                ((frmMain)this.pForm).Chromium.Browser.GetFrame(GetString(0x662)).ExecuteJavaScript(GetString(0x67c) + JsonConvert.SerializeObject(GetString(0x4a20)) + GetString(0x6a4));
            }
        }
    }
}
