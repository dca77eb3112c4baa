/*
 * Two handlers called from script in a Chromium-hosted HTML page, each taking a JSON string as the
 * first argument, posting to WTBotUrl endpoints and answering the page by running script in
 * "frame_name". AddSpeech_NoOpen makes two requests in order: a violation-word check first, and
 * the speech is posted only once that check reports success. AddSpeech_NoOpenNew sends one
 * combined request and then writes an operation log picked by open_type. Each builds a
 * success/info object for its callback; any exception ends in a generic alert instead.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.Web;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using Net.HtmlUI;
using System.Security.Policy;



namespace ZalneZo
{
    partial class Speech : JSObject
    {

        /// <summary>
        /// Adding is gated on the check: if the violationWordsCheck request is empty or reports
        /// failure, speech_add_path is never called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddSpeech_NoOpen(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Holds the reply sent back to the page, not a URL; success and result start at false
            // and empty and change only on the branches below.
            JObject serverUrl = new JObject();
            bool success = false;
            string str = string.Empty;
            string result = "";

            try
            {
                // A missing, empty or non-JSON argument leaves nothing usable to parse, so the
                // field reads below fail and control falls to the catch block.
                if (e.Arguments != null && ((object[])e.Arguments).Length > 0 && !string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    str = ((object[])e.Arguments)[0].ToString();
                }
                var paramsJson = (JObject)JsonConvert.DeserializeObject(str);

                // All three keys are required: the JObject indexer yields null for an absent key,
                // and ToString on it throws into the catch.
                string speech = ((object)paramsJson["speech"]).ToString();
                string speechCategories = ((object)paramsJson["speechCategories"]).ToString();
                string keyWords = ((object)paramsJson["keyWords"]).ToString();

                JObject jsonObject1 = new JObject();
                JObject jsonObject11 = new JObject();
                // The check request carries speechCategories and keyWords, while the add request
                // carries only the speech text; both are tagged with the current user id.
                jsonObject1.Add("userId", PublicData.Instance.InitData.Userid);
                jsonObject1.Add("speechCategories", speechCategories);
                jsonObject1.Add("keyWords", keyWords);
                jsonObject11.Add("userId", PublicData.Instance.InitData.Userid);
                jsonObject11.Add("speech", speech);

                string json1 = JsonConvert.SerializeObject(jsonObject1, Newtonsoft.Json.Formatting.None);
                string json11 = JsonConvert.SerializeObject(jsonObject11, Newtonsoft.Json.Formatting.None);

                // Thirty-second timeout; an empty body is treated as a failed call rather than
                // parsed.
                string result1 = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "comment?opType=violationWordsCheck", json1, 30000);

                if (result1.Length == 0)
                {
                    MyDebug.debug("response is empty");
                    result = "empty_response_message";
                }
                else
                {
                    var result_1 = (JObject)JsonConvert.DeserializeObject(result1);

                    // The success token's text ("True"/"False") goes through Convert.ToBoolean; a
                    // missing token or other text throws and reaches the catch.
                    if (!Convert.ToBoolean(((object)result_1["success"]).ToString()))
                    {
                        MyDebug.debug("GETSPREECH_SETTING=>" + ((object)result_1["info"]).ToString());
                        if (((object)result_1["info"]).ToString() == "info_code_placeholder")
                        {
                            result = "info_code_message";
                        }
                        else
                        {
                            result = "读取失败";
                        }
                    }
                    else
                    {
                        // Set as soon as the check passes, before the add request is sent.
                        success = true;

                        // Sent only after a successful check, with the payload containing userId
                        // and speech.
                        string result11 = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "speech_add_path", json11, 30000);

                        if (result11.Length == 0)
                        {
                            MyDebug.debug("response is empty");
                            result = "empty_response_message";
                        }
                        else
                        {
                            var result_11 = (JObject)JsonConvert.DeserializeObject(result11);

                            // On a failed add, info gets a message and an alert is also raised, in
                            // addition to the callback sent after this block.
                            if (!Convert.ToBoolean(((object)result_11["success"]).ToString()))
                            {
                                MyDebug.debug("GETSPREECH_SETTING=>" + ((object)result_11["info"]).ToString());
                                if (((object)result_11["info"]).ToString() == "info_code_placeholder")
                                {
                                    result = "info_code_message";
                                }
                                else
                                {
                                    result = "speech_add_failed_message";
                                }
                                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("frame_name").ExecuteJavascript("alert_js_prefix" + HttpUtility.JavaScriptStringEncode("speech_add_failed_message") + "js_suffix");
                            }
                        }
                    }
                }

                // When both requests succeed, info stays empty, so the page receives
                // {"success":true,"info":""}.
                serverUrl.Add("success", success);
                serverUrl.Add("info", result);

                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("frame_name").ExecuteJavascript("call_back=>" + serverUrl.ToString() + "js_suffix");
            }
            catch (Exception ex)
            {
                // Errors are only logged and alerted; no callback is made here, so the page
                // receives no success/info object.
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("frame_name").ExecuteJavascript("alert_js_prefix" + HttpUtility.JavaScriptStringEncode("服务器异常") + "js_suffix");
            }
        }
        /// <summary>
        /// Sends speech, whole_text, keyWords and open_type in one request, with no separate
        /// violation check, then logs the change by open_type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddSpeech_NoOpenNew(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            JObject serverUrl = new JObject();
            bool success = false;
            string str = string.Empty;
            string result = "";

            try
            {
                // Same argument rule as the other handler: anything unusable ends in the catch
                // alert.
                if (e.Arguments != null && ((object[])e.Arguments).Length > 0 && !string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    str = ((object[])e.Arguments)[0].ToString();
                }
                JObject paramsJson = (JObject)JsonConvert.DeserializeObject(str);
                string pre_speech_text = "";

                string speech = ((object)paramsJson["speech"]).ToString();
                string whole_text = ((object)paramsJson["whole_text"]).ToString();
                string comment_word = ((object)paramsJson["keyWords"]).ToString();
                string open_type = ((object)paramsJson["open_type"]).ToString();

                // pre_speech is the only optional key; GetValue returns null when it is absent, so
                // pre_speech_text stays empty and is logged as such.
                if (paramsJson.GetValue("pre_speech") != null)
                {
                    pre_speech_text = ((object)paramsJson["pre_speech"]).ToString();
                }

                // The page's keyWords value is forwarded under the same key, while open_type is
                // also used locally below to choose the log entry.
                JObject jsonObject = new JObject();
                jsonObject.Add("userId", PublicData.Instance.InitData.Userid);
                jsonObject.Add("whole_text", whole_text);
                jsonObject.Add("keyWords", comment_word);
                jsonObject.Add("speech", speech);
                jsonObject.Add("open_type", open_type);

                string json = JsonConvert.SerializeObject(jsonObject, Newtonsoft.Json.Formatting.None);

                // One request does the whole add; an empty reply gives the empty-response message
                // with success still false.
                string result_content_wa = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "speech_add_new_path", json, 30000);

                if (result_content_wa.Length == 0)
                {
                    MyDebug.debug("response is empty");
                    result = "empty_response_message";
                }
                else
                {
                    var result_16f = (JObject)JsonConvert.DeserializeObject(result_content_wa);

                    // As in the first handler, a non-boolean success value throws; an info
                    // matching the placeholder code gets its own message, anything else the
                    // generic failure text.
                    if (!Convert.ToBoolean(((object)result_16f["success"]).ToString()))
                    {
                        MyDebug.debug("GETSPREECH_SETTING=>" + ((object)result_16f["info"]).ToString());
                        if (((object)result_16f["info"]).ToString() == "info_code_placeholder")
                        {
                            result = "info_code_message";
                        }
                        else
                        {
                            result = "读取失败";
                        }
                    }
                    else
                    {
                        success = true;
                    }
                }

                // Built before logging, so the reply reflects only the server answer.
                serverUrl.Add("success", success);
                serverUrl.Add("info", result);

                // The log entry is written whether or not the server call succeeded; an open_type
                // matching none of the three values writes no log.
                if (open_type == "open_type_default")
                {
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, pre_speech_text);
                }
                else if (open_type == "open_type_domain")
                {
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.YUMINGHUASHU, pre_speech_text);
                }
                else if (open_type == "open_type_keyword")
                {
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GUANJIANCIHUASHU, pre_speech_text);
                }

                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("frame_name").ExecuteJavascript("call_back_new=>" + serverUrl.ToString() + "js_suffix");
            }
            catch (Exception ex)
            {
                // Only the generic alert is shown, and no call_back_new reply is sent.
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("frame_name").ExecuteJavascript("alert_js_prefix" + HttpUtility.JavaScriptStringEncode("服务器异常") + "js_suffix");
            }
        }
    }
}
