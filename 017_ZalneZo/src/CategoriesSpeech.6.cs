/*
 * Sends site-scoped requests to the WTBot speech API and pushes each outcome back into the browser
 * page. DeletePhoneObtained is the V8 handler: it checks its first argument and passes it to
 * AsynDeletePhoneObtained on a thread pool thread. AsynDeletePhoneCorpus works the same way
 * against a different endpoint. Each worker posts siteId and the caller's msgId with a 30 second
 * timeout, builds a success/message/obj reply, writes an operation log entry and calls
 * _lrobotBridge('lrReceive', ...) in frame "0-0" of the hosting HtmlUIForm.
 */
using System;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;


namespace ZalneZo
{
    internal partial class CategoriesSpeech : JSObject
    {
        /// <summary>
        /// 删除话术异步接口函数
        /// </summary>
        /// <param name="param">参数</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynDeletePhoneCorpus(object param)
        {
            // The defaults describe a failure: success false, an empty message and an empty obj
            // array. Any path that misses the success branch still yields a complete reply object.
            JObject joResult = new JObject();
            JArray ja = new JArray();
            string result = "";
            bool success = false;
            // The parameter must be JSON containing msgId. It is parsed before the try block, so a
            // malformed parameter throws here instead of producing a failure reply.
            JObject joPara = JObject.Parse(param.ToString());
            JObject json = new JObject();
            json.Add("siteId", PublicData.Instance.InitData.Siteid);
            json.Add("msgId", joPara["msgId"].ToString());
            string postData = json.ToString(Newtonsoft.Json.Formatting.None);
            // Posts to powerGetCatListAll, using the same body shape as the obtained-list request
            // below.
            string url = SystemPara.WTBotUrl + "/wtapi/speech/powerGetCatListAll";
            try
            {
                string sendResult = HttpUtil.SendHttpPost(url, postData, 30000);
                // An empty response string is treated as no reply from the server.
                if (sendResult.Length == 0)
                {
                    MyDebug.debug("listObtained==0");
                    result = "发送话术库话术获取请求http消息无回复";
                }
                else
                {
                    JObject joPara0 = JObject.Parse(sendResult);
                    // The server's success field is read with bool.Parse, so a missing or
                    // non-boolean value throws and lands in the catch.
                    if (!bool.Parse(joPara0["success"].ToString()))
                    {
                        MyDebug.debug("@@@" + joPara0["message"].ToString());
                        // The literal "limited" selects the platform-restriction message; any
                        // other failure text maps to the generic failure message.
                        if (joPara0["message"].ToString() == "limited")
                        {
                            result = "发送话术库话术获取请求被平台限制";
                        }
                        else
                        {
                            result = "删除话术库自动回复内容失败";
                        }
                    }
                    else
                    {
                        // On success, obj is parsed as an array and passed to the page unchanged.
                        ja = JArray.Parse(joPara0["obj"].ToString());
                        success = true;
                    }
                }
            }
            catch (Exception exception)
            {
                // An exception leaves the message empty, and its detail goes only to the debug
                // log.
                success = false;
                MyDebug.debug("删除话术库自动回复内容发送http消息异常：" + exception.ToString());
            }
            joResult.Add("success", success);
            joResult.Add("message", result);
            joResult.Add("obj", ja);
            // The log entry and the script call run on every path inside this method, including
            // after a caught exception.
            OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.HUASHUKU, "");
            ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("0-0").ExecuteJavaScript("_lrobotBridge('lrReceive', " + joResult.ToString() + ", null)");
        }

        /// <summary>
        /// Called from JavaScript, this handler returns at once; the result arrives later through
        /// _lrobotBridge.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeletePhoneObtained(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // A call with no argument, a null string value or an empty string form is ignored, and
            // the page gets no reply.
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                return;
            }
            param = e.Arguments[0].StringValue;
            // Queuing the work keeps the V8 callback from blocking for up to the 30 second HTTP
            // timeout.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynDeletePhoneObtained), param);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynDeletePhoneObtained(object param)
        {
            JObject joResult = new JObject();
            JArray ja = new JArray();
            string result = "";
            bool success = false;
            JObject joPara = JObject.Parse(param.ToString());
            JObject json = new JObject();
            json.Add("siteId", PublicData.Instance.InitData.Siteid);
            json.Add("msgId", joPara["msgId"].ToString());
            string postData = json.ToString(Newtonsoft.Json.Formatting.None);
            // The flow is the same as AsynDeletePhoneCorpus; only the powerListObtained endpoint
            // and the exception log text differ.
            string url = SystemPara.WTBotUrl + "/wtapi/speech/powerListObtained";
            try
            {
                string sendResult = HttpUtil.SendHttpPost(url, postData, 30000);
                if (sendResult.Length == 0)
                {
                    MyDebug.debug("listObtained==0");
                    result = "发送话术库话术获取请求http消息无回复";
                }
                else
                {
                    JObject joPara0 = JObject.Parse(sendResult);
                    if (!bool.Parse(joPara0["success"].ToString()))
                    {
                        MyDebug.debug("@@@" + joPara0["message"].ToString());
                        if (joPara0["message"].ToString() == "limited")
                        {
                            result = "发送话术库话术获取请求被平台限制";
                        }
                        else
                        {
                            result = "删除话术库自动回复内容失败";
                        }
                    }
                    else
                    {
                        ja = JArray.Parse(joPara0["obj"].ToString());
                        success = true;
                    }
                }
            }
            catch (Exception exception)
            {
                success = false;
                MyDebug.debug("发送话术库话术获取请求http消息异常：" + exception.ToString());
            }
            joResult.Add("success", success);
            joResult.Add("message", result);
            joResult.Add("obj", ja);
            // The reply JSON is written inline as a script argument and executed from the worker
            // thread.
            OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.HUASHUKU, "");
            ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("0-0").ExecuteJavaScript("_lrobotBridge('lrReceive', " + joResult.ToString() + ", null)");
        }
    }
}
