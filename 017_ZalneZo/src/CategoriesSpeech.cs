/*
 * Exposes a set of named functions to JavaScript in the embedded Chromium page and routes each
 * call to a handler here. Most handlers check the first argument, which is a JSON string, and pass
 * it to a worker on the thread pool or a task, so the page's call returns at once. The edit worker
 * posts a request built from the JSON to the bot service. It shows message boxes on failure,
 * writes an operation log, and reports the outcome back to the page by running a callback script
 * in the "frameMain" frame of the parent form.
 */
namespace ZalneZo
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Chromium.Remote.Event;
    using Net.HtmlUI;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    internal partial class CategoriesSpeech : JSObject
    {
        /// <summary>
        /// Holds the parent form as an object; the worker casts it back to frmMain only when it
        /// needs the browser to run the result callback.
        /// </summary>
        object pForm;

        #region API函数
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal CategoriesSpeech(frmMain parentForm)
        {
            // Each AddFunction name is what page script calls; the attached handler runs when the
            // page invokes that function.
            this.AddFunction("GetCategoriesSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.GetCategoriesSpeech);
            this.AddFunction("AddCategoriesSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.AddCategoriesSpeech);
            this.AddFunction("DeleteCategoriesSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.DeleteCategoriesSpeech);
            this.AddFunction("EditCategoriesGeneralSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.EditCategoriesGeneralSpeech);
            this.AddFunction("EditCategoriesGeneralSpeechNew").Execute += new CfrV8HandlerExecuteEventHandler(this.EditCategoriesGeneralSpeechNew);
            this.AddFunction("SearchCategoriesSpeech").Execute += new CfrV8HandlerExecuteEventHandler(this.SearchCategoriesSpeech);
            // Registered without "this" because SendRobotMsgMarkdown is static and uses no
            // instance state.
            this.AddFunction("SendRobotMsgMarkdown").Execute += new CfrV8HandlerExecuteEventHandler(SendRobotMsgMarkdown);
            this.AddFunction("GetAllPhoneList").Execute += new CfrV8HandlerExecuteEventHandler(this.GetAllPhoneList);
            this.AddFunction("AddPhoneCorpus").Execute += new CfrV8HandlerExecuteEventHandler(this.AddPhoneCorpus);
            this.AddFunction("UpdatePhoneCorpus").Execute += new CfrV8HandlerExecuteEventHandler(this.UpdatePhoneCorpus);
            this.AddFunction("GetPhoneCorpusList").Execute += new CfrV8HandlerExecuteEventHandler(this.GetPhoneCorpusList);
            this.AddFunction("DeletePhoneCorpus").Execute += new CfrV8HandlerExecuteEventHandler(this.DeletePhoneCorpus);
            this.AddFunction("GetPhoneObtainedCorpusList").Execute += new CfrV8HandlerExecuteEventHandler(this.GetPhoneObtainedCorpusList);
            this.AddFunction("AddObtainedPhoneCorpus").Execute += new CfrV8HandlerExecuteEventHandler(this.AddObtainedPhoneCorpus);
            this.AddFunction("UpdatePhoneObtained").Execute += new CfrV8HandlerExecuteEventHandler(this.UpdatePhoneObtained);
            this.AddFunction("DeletePhoneObtained").Execute += new CfrV8HandlerExecuteEventHandler(this.DeletePhoneObtained);
            // Set last, after all registrations; every callback that reaches the browser depends
            // on this field.
            this.pForm = parentForm;
        }
        #endregion

        #region 更新分类话术相关
        /// <summary>
        /// 手动播报话术
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SendRobotMsgMarkdown(object sender, object e)
        {
            // Reads the first argument with no length or null check, and JObject.Parse throws on
            // malformed JSON before any task starts.
            var jo = JObject.Parse(((CfrV8HandlerExecuteEventArgs)e).Arguments[0].StringValue.ToString());

            // The notification runs on a task, so the page gets no result or callback from this
            // call.
            Task.Factory.StartNew(() => {
                PublicClass.NotificationEllaTec("SendRobotMsgMarkdown", jo["content"].ToString());

            });
        }

        /// <summary>
        /// 添加客户话术
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditCategoriesGeneralSpeech(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Parsing happens on the calling thread, so bad JSON fails here. The worker receives
            // the re-serialised text and parses it again.
            var jo = JObject.Parse(e.Arguments[0].StringValue.ToString());
            Task.Factory.StartNew(() => {
                this.AsynEditCategoriesGeneralSpeechNew(jo.ToString());

            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EditCategoriesGeneralSpeechNew(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            var param = string.Empty;
            // Returns silently, with no callback, when no argument is given, its StringValue is
            // null, or its text is blank.
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null || string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                return;


            param = e.Arguments[0].StringValue.ToString();

            // The raw string goes to the worker unparsed; any JSON error surfaces on the pool
            // thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynEditCategoriesGeneralSpeechNew), param);


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsynEditCategoriesGeneralSpeechNew(object param)
        {
            var joSendData = new JObject();
            var resultArray = new JArray();

            var resultMessage = "";
            var sendMessage = "";
            bool flag = false;
            var reqObject = new JObject();

            // MsgType and wx_uid must be present. They are read before the try, so a missing key
            // throws outside the handler below and no callback is sent.
            var jo_param = JObject.Parse(param.ToString());
            var msg_type = jo_param["MsgType"].ToString();
            var wx_uid = jo_param["wx_uid"].ToString();
            // content is optional and is used only as the operation-log text; it is not part of
            // the request.
            if (jo_param["content"] != null)
            {
                sendMessage = jo_param["content"].ToString();
            }

            // A fresh uppercase GUID gives each request its own enid.
            reqObject.Add("enid", Guid.NewGuid().ToString().ToUpper());
            reqObject.Add("MsgType", msg_type);
            reqObject.Add("wx_uid", wx_uid);

            var jsonString = JsonConvert.SerializeObject(reqObject, Formatting.None);

            try
            {
                // Posts compact JSON to the bot URL plus "HuaShu/Send", passing 30000 as the
                // timeout argument.
                string str = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "HuaShu/Send", jsonString, 30000);

                if (str.Length == 0)
                {
                    System.Windows.Forms.MessageBox.Show("返回结果为空");
                    resultMessage = "返回结果为空";
                }
                else
                {
                    var jo = JObject.Parse(str);
                    // The response must carry a "result" that bool.Parse accepts, such as true or
                    // "True"; otherwise the exception goes to the catch.
                    if (!bool.Parse(jo["result"].ToString()))
                    {
                        System.Windows.Forms.MessageBox.Show("发送失败：" + jo["message"].ToString());
                        // A server message mentioning the balance is mapped to a balance-shortage
                        // text. Any other failure becomes a generic send-failure message.
                        if (jo["message"].ToString().Contains("余额"))
                        {
                            resultMessage = "您的账户余额不足";
                        }
                        else
                        {
                            resultMessage = "发送失败";
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                }

                // Logged after an empty, failed or successful response alike, but skipped when an
                // exception is thrown earlier.
                OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.FENZHIHUASHU, sendMessage);
            }
            catch (Exception err)
            {
                // After an exception, resultMessage keeps whatever was set before it, usually
                // empty.
                flag = false;
                System.Windows.Forms.MessageBox.Show("发送异常：" + err.ToString());
            }

            // The page always receives the same shape, for example {"result": true, "message": "",
            // "data": []}. data is always an empty array here.
            joSendData.Add("result", flag);
            joSendData.Add("message", resultMessage);
            joSendData.Add("data", resultArray);

            var frame = ((frmMain)pForm).Chromium.Browser.GetFrame("frameMain");
            // The JObject's JSON text is spliced in as an object literal for the page's shared
            // callback function.
            frame.ExecuteJavascript("top.CefSharp.CallEvent.Base.showCallbackFunction(" + joSendData + ");"); //回调方法
        }
        #endregion

        #region 话术模块相关
        /// <summary>
        /// 查询分类话术
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetCategoriesSpeech(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;

            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null || string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                return;

            param = e.Arguments[0].StringValue.ToString();

            // Hands the argument text to AsynGetCategoriesSpeech on a pool thread, after the same
            // blank-argument check as the other handlers.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetCategoriesSpeech), param);

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddCategoriesSpeech(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;

            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null || string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                return;


            param = e.Arguments[0].StringValue.ToString();

            // Same pattern as the query handler, queued to AsynAddCategoriesSpeech.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynAddCategoriesSpeech), param);


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteCategoriesSpeech(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;

            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null || string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                return;


            param = e.Arguments[0].StringValue.ToString();

            // Same pattern, queued to AsynDeleteCategoriesSpeech; an empty argument ends the call
            // with no callback.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynDeleteCategoriesSpeech), param);


        }
        #endregion
    }
}
