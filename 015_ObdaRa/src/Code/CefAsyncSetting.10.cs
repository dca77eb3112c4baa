/*
 * Binds C# handlers to a JavaScript object in the embedded Chromium page so page script can call
 * them by name. Most handlers read the first argument as JSON text, parse it on the calling thread
 * and pass the parsed object to a same-named method on a background task, returning no value to
 * the caller; any outcome reaches the page later through RunAsyncJSMethod. UpdateChatMessage
 * instead answers at once with a timestamp moved forward by 48 hours. HuiFangBatchRecord runs a
 * batch call and reports success or failure to the page function HuiFangBatchRecordCallBack.
 */
using EllaTec.Codes;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Chromium.Remote.Event;
using Chromium.Remote;
using System.Web.UI;
using System.Management;
using Newtonsoft.Json;

namespace ObdaRa.Code
{
    public partial class CefAsyncSetting:JSObject
    {

        /// <summary>
        /// Registers each page-callable function on the JS object the page sees as
        /// TelneFenClientManger. The page must call these names exactly as written, because any
        /// other spelling never reaches a handler.
        /// </summary>
        public CefAsyncSetting()
          : base("TelneFenClientManger", bindingOptions: BindingOptions.DefaultBinder)
        {
            this.RegisterAsyncJsFunction("GetCustomerChatTab", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
           {

               // A call with no arguments returns at once and nothing runs. Any arguments after
               // the first are ignored.
               if (e.Arguments != null && e.Arguments.Length != 0)
               {
                   string requestParam = e.Arguments[0].StringValue;

                   // Parsing happens here, before the task starts, so text that is not a JSON
                   // object makes JObject.Parse throw inside this handler rather than on the
                   // background thread.
                   JObject jObject = JObject.Parse(requestParam);
                   // The task is started and not awaited, so the handler returns while the work is
                   // still running. The page must wait for its reply function rather than read a
                   // return value.
                   Task.Factory.StartNew(() =>
                   {
                       GetCustomerChatTab(jObject);
                   });


                   return;
               }
               else
               {
                   return;

               }
           }), true);
            // The reply arrives through the page function saveUserinfoResult (CefAsyncSetting.4).
            this.RegisterAsyncJsFunction("UpdateCustomerInfo", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;
                    // Same order as above: parse on the calling thread first, then queue the work.
                    JObject jObject = JObject.Parse(requestParam);
                    Task.Factory.StartNew(() =>
                    {
                        UpdateCustomerInfo(jObject);
                    });

                    return;
                }
                else
                {
                    return;

                }
            }), true);
            // The reply arrives through the page function callback (CefAsyncSetting.3).
            this.RegisterAsyncJsFunction("GetHistoryList", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;
                    // Each call queues its own task, so two quick calls from the page can run
                    // GetHistoryList at the same time.
                    JObject jObject = JObject.Parse(requestParam);
                    Task.Factory.StartNew(() =>
                    {
                        GetHistoryList(jObject);
                    });

                    return;
                }
                else
                {
                    return;

                }
            }), true);

            // Each HuiFang* entry below forwards to the method of the same name (CefAsyncSetting.4/.5),
            // which answers through huiFangResult, huifangRecordResult, huifangRecordSubResult or,
            // for HuiFangTerm and HuiFangBatch, utilsCallback.
            this.RegisterAsyncJsFunction("HuiFang", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;

                    // The lambda captures this call's parsed object, so each queued task works on
                    // its own JObject.
                    JObject data = JObject.Parse(requestParam);
                    Task.Factory.StartNew(() =>
                    {
                        HuiFang(data);
                    });

                    return;
                }
                else
                {
                    return;

                }
            }), true);
            this.RegisterAsyncJsFunction("HuiFangRecord", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;

                    JObject data = JObject.Parse(requestParam);
                    Task.Factory.StartNew(() =>
                    {
                        HuiFangRecord(data);
                    });

                    return;
                }
                else
                {
                    return;

                }
            }), true);
            this.RegisterAsyncJsFunction("HuiFangRecordSub", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;

                    JObject data = JObject.Parse(requestParam);
                    Task.Factory.StartNew(() =>
                    {
                        HuiFangRecordSub(data);
                    });

                    return;
                }
                else
                {
                    return;

                }
            }), true);
            this.RegisterAsyncJsFunction("HuiFangTerm", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;

                    JObject data = JObject.Parse(requestParam);
                    Task.Factory.StartNew(() =>
                    {
                        HuiFangTerm(data);
                    });

                    return;
                }
                else
                {
                    return;

                }
            }), true);
            this.RegisterAsyncJsFunction("HuiFangBatch", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;

                    JObject data = JObject.Parse(requestParam);
                    Task.Factory.StartNew(() =>
                    {
                        HuiFangBatch(data);
                    });

                    return;
                }
                else
                {
                    return;

                }
            }), true);

            // The reply arrives through uptateKaiChangBaiResult (CefAsyncSetting.4).
            this.RegisterAsyncJsFunction("UpdateKaiChangBai", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {

                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;

                    JObject data = JObject.Parse(requestParam);
                    Task.Factory.StartNew(() =>
                    {
                        UpdateKaiChangBai(data);
                    });

                    return;
                }
                else
                {
                    return;

                }
            }), true);
            this.RegisterAsyncJsFunction("UpdateChatMessage", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                // Unlike the handlers above, this one does its work synchronously and sets a
                // return value the page can read straight from the call.
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    // An argument that BelnoRix.IsEmpty treats as empty returns with no value set.
                    // The page then gets no result and no error.
                    if (BelnoRix.IsEmpty(e.Arguments[0].StringValue))
                    {
                        return;
                    }
                    // The cast changes nothing, since StringValue is already assigned to a string
                    // without one elsewhere in this constructor.
                    string timestamp = (string)e.Arguments[0].StringValue;
                    // This repeats the emptiness check. It only matters if BelnoRix.IsEmpty
                    // accepts a string that string.IsNullOrEmpty rejects.
                    bool flag = string.IsNullOrEmpty(timestamp);
                    if (!flag)
                    {
                        // DateTime.Parse reads the text with the current culture and throws on
                        // text it cannot read. AddHours(48.0) adds exactly two days, so 23:30
                        // comes back as 23:30 two calendar days later, rolling over month or year
                        // ends as needed. The result uses a 24-hour clock and has no time-zone
                        // part.
                        e.SetReturnValue((CfrV8Value)DateTime.Parse(timestamp).AddHours(48.0).ToString("yyyy-MM-dd HH:mm:ss"));
                    }

                    // When the text is empty, the handler returns without a value, as in the
                    // earlier empty check.
                    return;
                }
                else
                {
                    return;

                }

            }), true);
        }
        #region js 注册的c#方法
        /**
         * 处理前端发送过来的js方法
         */
        int pageSize = 20;
        // GetCustomerChatTab, UpdateCustomerInfo, GetHistoryList, HuiFang, HuiFangRecord, HuiFangRecordSub,
        // HuiFangTerm, HuiFangBatch and UpdateKaiChangBai stand once, in CefAsyncSetting.3/.4/.5 (the fuller copies).
        #region j 注册方法
        /// <summary>
        /// 处理批量回访记录
        /// </summary>
        /// <param name="data"></param>

        public void HuiFangBatchRecord(JObject data)
        {

            // errmsg starts null and is passed by reference to the batch call, which may fill it.
            string errmsg = null;

            int result = tbchatcustomerBll.instance.HuiFangBatch(null, null, ref errmsg);
            // Only a result above zero counts as success. Zero and negative results both take the
            // failure branch.
            if (result > 0)
            {
                // On success the page function receives the bare message string.
                this.RunAsyncJSMethod("HuiFangBatchRecordCallBack", "批量回访成功");
            }
            else
            {
                // On failure it receives whatever ResponseJson builds from false and the retry
                // message, so the callback has to accept both this form and the plain string.
                this.RunAsyncJSMethod("HuiFangBatchRecordCallBack", Code.HttpResponseHelper.ResponseJson(false, "批量回访失败，请重试"));
            }

        }


        #endregion
        #endregion
    }
}
