/*
 * Exposes named functions to the page's JavaScript through a JSObject, each wired to a handler
 * method of this partial class. The two handlers shown post a JSON body with a numeric request
 * type to the bot service's "speeck" endpoint and read an IsSuccess/Msg/info reply. Each handler
 * turns that reply into one result object and passes it to a page callback, speech.setSpeechLists
 * or speech.getTemplateResult. The list fetch runs on a thread-pool thread, while the template
 * fetch runs inside the handler call, and both reach the page through the form held in pForm.
 */
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    internal partial class Speech : JSObject
    {
        /// <summary>
        /// Typed as object and cast to HtmlUIForm at each use, so the form given to the constructor
        /// must be one.
        /// </summary>
        private object pForm;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Speech(frmMain parentForm)
        {
            // Each string is the name the page calls, and the handler reads pForm only when it is
            // invoked, so registering getTemplate before pForm is assigned has no effect on it.
            this.AddFunction("getTemplate").Execute += new CfrV8HandlerExecuteEventHandler(this.GetTemplate);
            this.pForm = parentForm;
            this.AddFunction("usingSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.UsingSpeech);
            this.AddFunction("updateusingNew").Execute += new CfrV8HandlerExecuteEventHandler(this.UpdateusingNew);
            this.AddFunction("updateusing").Execute += new CfrV8HandlerExecuteEventHandler(this.Updateusing);
            this.AddFunction("updateChannelScript").Execute += new CfrV8HandlerExecuteEventHandler(this.UpdateChannelScript);
            this.AddFunction("usingTemplate").Execute += new CfrV8HandlerExecuteEventHandler(this.UsingTemplate);
            this.AddFunction("addChannelScript").Execute += new CfrV8HandlerExecuteEventHandler(this.AddChannelScript);
            this.AddFunction("getSpeechList").Execute += new CfrV8HandlerExecuteEventHandler(this.GetSpeechList);
            this.AddFunction("delSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.DelSpeech);
            this.AddFunction("getChannelScript").Execute += new CfrV8HandlerExecuteEventHandler(this.GetChannelScript);
            this.AddFunction("addSpeech_NoOpenNew").Execute += new CfrV8HandlerExecuteEventHandler(this.AddSpeech_NoOpenNew);
            this.AddFunction("impKey").Execute += new CfrV8HandlerExecuteEventHandler(this.ImpKey);
            this.AddFunction("addSpeechKey").Execute += new CfrV8HandlerExecuteEventHandler(this.AddSpeechKey);
            this.AddFunction("addSpeechNew").Execute += new CfrV8HandlerExecuteEventHandler(this.AddSpeechNew);
            this.AddFunction("addSpeech_NoOpen").Execute += new CfrV8HandlerExecuteEventHandler(this.AddSpeech_NoOpen);
            this.AddFunction("addSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.AddSpeech);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetSpeechList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returns at once without setting a return value; the list reaches the page later
            // through speech.setSpeechLists. The empty-string state is not read by the worker.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(this.AsyncGetSpeechList), "");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncGetSpeechList(object sender)
        {
            JObject jObject = new JObject();
            JArray jArray = new JArray();
            // These defaults make every reply carry IsSuccess, Msg and info, with info an empty
            // array whenever the fetch fails.
            bool flag = false;
            string msg = "";
            try
            {
                JObject jObject2 = new JObject();
                // Builds a body such as {"type":N,"status":"1"}, where N is the integer value of
                // the enum member.
                jObject2.Add("type", Convert.ToInt32(WebRequestType.getScript));
                jObject2.Add("status", "1");
                string format = JsonConvert.SerializeObject(jObject2, Formatting.None, new JsonConverter[0]);
                // Waits up to 30000 for the reply; an empty or null reply is reported as a network
                // problem rather than as an exception.
                string value = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "speeck", format, 30000);
                if (string.IsNullOrEmpty(value))
                {
                    MyDebug.debug("微信机器人为空值");
                    msg = "请检查网络";
                }
                else
                {
                    JObject jObject3 = (JObject)JsonConvert.DeserializeObject(value);
                    // IsSuccess is read through its string form, so a missing key throws and is
                    // handled by the catch block.
                    if (!Convert.ToBoolean(jObject3["IsSuccess"].ToString()))
                    {
                        MyDebug.debug("微信机器人error:" + jObject3["Msg"].ToString());
                        // A Msg of exactly "-60002" gets the no-data message, and any other error
                        // text gets the generic retry message. In both cases IsSuccess stays
                        // false.
                        if ("-60002".Equals(jObject3["Msg"].ToString()))
                        {
                            msg = "暂无数据";
                        }
                        else
                        {
                            msg = "通讯异常，请稍延后重试";
                        }
                    }
                    else
                    {
                        // info is parsed again from its string form and must be a JSON array, or
                        // the cast throws into the catch block.
                        jArray = (JArray)JsonConvert.DeserializeObject(jObject3["info"].ToString());
                        flag = true;
                    }
                }
                jObject.Add("IsSuccess", flag);
                jObject.Add("Msg", msg);
                jObject.Add("info", jArray);
                ((HtmlUIForm)pForm).ExecuteJavascript("speech.setSpeechLists(" + jObject.ToString() + ");");
            }
            catch (Exception ex)
            {
                // The fallback object carries the exception message, so the page callback still
                // runs once on any failure.
                MyDebug.debug(ex.ToString());
                ((HtmlUIForm)pForm).ExecuteJavascript("speech.setSpeechLists(" + new JObject { ["IsSuccess"] = false, ["Msg"] = "Error:" + ex.Message, ["info"] = new JArray() } + ");");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetTemplate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jObject = new JObject();
            JArray jArray = new JArray();
            bool flag = false;
            string msg = "";
            string text = string.Empty;
            try
            {
                // Uses the first argument only when it exists and is not blank, and otherwise text
                // stays empty.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                {
                    text = e.Arguments[0].ToString();
                }
                // The argument must be a JSON object with dept_id. For example, {"dept_id":"12"}
                // produces the request {"type":N,"dept_id":"12"}.
                JObject template = (JObject)JsonConvert.DeserializeObject(text);
                JObject jObject2 = new JObject();
                string value = template["dept_id"].ToString();
                jObject2.Add("type", Convert.ToInt32(WebRequestType.getTemplate));
                jObject2.Add("dept_id", value);
                string format = JsonConvert.SerializeObject(jObject2, Formatting.None, new JsonConverter[0]);
                string value2 = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "speeck", format, 30000);
                if (string.IsNullOrEmpty(value2))
                {
                    MyDebug.debug("微信机器人为空值");
                    msg = "请检查网络";
                }
                else
                {
                    JObject jObject3 = (JObject)JsonConvert.DeserializeObject(value2);
                    if (!Convert.ToBoolean(jObject3["IsSuccess"].ToString()))
                    {
                        MyDebug.debug("微信机器人error:" + jObject3["Msg"].ToString());
                        if ("-60002".Equals(jObject3["Msg"].ToString()))
                        {
                            msg = "暂无数据";
                        }
                        else
                        {
                            msg = "通讯异常，请稍延后重试";
                        }
                    }
                    else
                    {
                        jArray = (JArray)JsonConvert.DeserializeObject(jObject3["info"].ToString());
                        flag = true;
                    }
                }
                // Builds the same result shape as the list handler but delivers it synchronously
                // to the focused frame rather than through ExecuteJavascript.
                jObject.Add("IsSuccess", flag);
                jObject.Add("Msg", msg);
                jObject.Add("info", jArray);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFocusedFrame().ExecuteJavaScript("speech.getTemplateResult(" + jObject.ToString() + ");");
            }
            catch (Exception ex)
            {
                // On failure the page receives only IsSuccess false, with no Msg or info fields.
                MyDebug.debug(ex.ToString());
                ((HtmlUIForm)pForm).Chromium.Browser.GetFocusedFrame().ExecuteJavaScript("speech.getTemplateResult(" + new JObject { ["IsSuccess"] = false } + ");");
            }
        }
    }
}
