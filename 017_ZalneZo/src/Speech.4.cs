/*
 * Handlers called from JavaScript in an embedded Chromium page take a JSON argument holding a
 * question and an answer, post them with a Unix timestamp to the bot service at
 * SystemPara.WTBotUrl, and report a success flag and message back to the page by running a script
 * in a browser frame. AddSpeech does all of this on the calling thread. AddSpeechNew and
 * UpdateusingNew only copy the first argument string and queue a worker on the thread pool. Each
 * reply goes through pForm, which must be an HtmlUIForm.
 */
using ZalneZo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Web;

namespace ZalneZo
{
    internal partial class Speech : Net.HtmlUI.JSObject
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddSpeech(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // success and message keep these defaults unless the service reply sets them, so any
            // path that skips the reply check reports failure.
            JObject result = new JObject();
            bool success = false;
            string message = "";
            string json = string.Empty;
            try
            {
                // Without a usable first argument json stays empty, and any failure while parsing
                // it lands in the catch block.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    json = e.Arguments[0].ToString();
                }
                // The cast throws if the top-level JSON is not an object, which the catch block
                // also handles.
                JObject speech = (JObject)JsonConvert.DeserializeObject(json);
                string question = speech[""].ToString();
                string answer = speech[""].ToString();
                JObject request = new JObject();
                request[""] = answer;
                request[""] = question;
                // The local time is converted with its own offset, so the value is seconds since
                // the Unix epoch in UTC whatever the machine's time zone.
                request[""] = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds().ToString();
                string requestJson = request.ToString(Formatting.None);
                // This call returns the response text synchronously, so the handler waits for the
                // service before the page gets any result.
                string response = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "", requestJson, 30000);
                // An empty response counts as a failure and the reply is never parsed.
                if (response.Length == 0)
                {
                    MyDebug.debug("");
                    message = "";
                }
                else
                {
                    JObject reply = (JObject)JsonConvert.DeserializeObject(response);
                    // bool.Parse accepts only true or false text in any case, so a malformed or
                    // missing status field throws and reaches the catch block.
                    if (!bool.Parse(reply[""].ToString()))
                    {
                        MyDebug.debug("" + reply[""].ToString());
                        // A second reply field chooses which failure message the page receives.
                        if (reply[""].ToString() == "")
                        {
                            message = "";
                        }
                        else
                        {
                            message = "";
                        }
                    }
                    else
                    {
                        success = true;
                    }
                }
                // An operation log entry is written only when the request text contains the given
                // substring, whether or not the post succeeded.
                if (json.Contains(""))
                {
                    OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.MORENHUASHU, "");
                }
                result[""] = success;
                result[""] = message;
                ((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame("").ExecuteJavascript("" + result.ToString() + "");
            }
            catch (Exception ex)
            {
                // JavaScriptStringEncode escapes quotes and backslashes so the error text can sit
                // inside a script string literal.
                MyDebug.debug(ex);
                ((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame("").ExecuteJavascript("" + HttpUtility.JavaScriptStringEncode("") + "");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddSpeechNew(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // The handler returns as soon as the work is queued, so the JavaScript call does not
            // wait for the HTTP round trip.
            string param = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].StringValue.ToString();
            }
            // The copied string is handed to the worker as its state object.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncAddSpeechNew), param);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsyncAddSpeechNew(object param)
        {
            // Same steps as AddSpeech, but on a thread-pool thread, so the page script is also
            // executed from that thread.
            JObject result = new JObject();
            bool success = false;
            string message = "";
            try
            {
                // param is always a string here because the queuing handler passes one, and is
                // empty when no argument was given.
                JObject speech = (JObject)JsonConvert.DeserializeObject(param.ToString());
                string question = speech[""].ToString();
                string answer = speech[""].ToString();
                JObject request = new JObject();
                request[""] = answer;
                request[""] = question;
                request[""] = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds().ToString();
                string requestJson = request.ToString(Formatting.None);
                string response = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "", requestJson, 30000);
                if (response.Length == 0)
                {
                    MyDebug.debug("");
                    message = "";
                }
                else
                {
                    JObject reply = (JObject)JsonConvert.DeserializeObject(response);
                    if (!bool.Parse(reply[""].ToString()))
                    {
                        MyDebug.debug("" + reply[""].ToString());
                        if (reply[""].ToString() == "")
                        {
                            message = "";
                        }
                        else
                        {
                            message = "";
                        }
                    }
                    else
                    {
                        success = true;
                    }
                }
                // Checks the raw parameter text, matching the check AddSpeech makes on its json
                // string.
                if (param.ToString().Contains(""))
                {
                    OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.MORENHUASHU, "");
                }
                result[""] = success;
                result[""] = message;
                ((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame("").ExecuteJavascript("" + result.ToString() + "");
            }
            catch (Exception ex)
            {
                // Failures on the worker thread cannot reach the caller, so this script call is
                // the page's only signal.
                MyDebug.debug(ex);
                ((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame("").ExecuteJavascript("" + HttpUtility.JavaScriptStringEncode("") + "");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateusingNew(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Same argument handling as AddSpeechNew, with a different worker queued.
            string param = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncUpdateusingNew), param);
        }
    }
}
