using Models;
using Net.HtmlUI.ChromiumCore;
using Net.HtmlUI.ChromiumCore.Data;
using Net.HtmlUI.ChromiumCore.JSInterop;
using Net.HtmlUI.ChromiumCore.JSInterface.Attribute;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Chromium.Remote.Event;
using BLL;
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

               if (e.Arguments != null && e.Arguments.Length != 0)
               {
                   string requestParam = e.Arguments[0].StringValue;

                   // JObject.Parse runs on the calling thread, before any background work starts.
                   // Text that is not a JSON object throws here, and no reply is sent to the page.
                   JObject jObject = JObject.Parse(requestParam);
                   // The work runs on a thread-pool task so the page's call returns at once. The
                   // result comes back later through a named JS callback and not as a return
                   // value, so the page must define that callback.
                   Task.Factory.StartNew(() =>
                   {
                       GetCustomerChatTab(jObject);
                   });


                   return;
               }
               else
               {
                   // If no argument is given, the call is ignored silently and no callback runs.
                   return;

               }
           }), true);
            // The reply arrives through the page function UpdateCustomerInfo, which has the same
            // name as this registered function. Both names must stay in step with the page.
            this.RegisterAsyncJsFunction("UpdateCustomerInfo", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;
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
            // The reply arrives through InitHistoryList.
            this.RegisterAsyncJsFunction("GetHistoryList", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;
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

            // Each HuiFang* entry below forwards to the method of the same name. Each method
            // answers through that name plus "CallBack".
            this.RegisterAsyncJsFunction("HuiFang", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    string requestParam = e.Arguments[0].StringValue;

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

            // The reply arrives through UpdateKaiChangBaiCallBack.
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
            // This is the only registered function that answers synchronously through
            // SetReturnValue. It uses no task and no callback.
            this.RegisterAsyncJsFunction("UpdateChatMessage", new CfrV8HandlerExecuteEventHandler(delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    // An argument that BelnoRix.IsEmpty treats as empty returns with no value set.
                    // The page then gets no result and no error.
                    if (BelnoRix.IsEmpty(e.Arguments[0].StringValue))
                    {
                        return;
                    }
                    string timestamp = (string)e.Arguments[0].StringValue;
                    // This repeats the emptiness check. It only matters if BelnoRix.IsEmpty
                    // accepts a string that string.IsNullOrEmpty rejects.
                    bool flag = string.IsNullOrEmpty(timestamp);
                    if (!flag)
                    {
                        // Adds 48 hours to the parsed time and returns it as "yyyy-MM-dd
                        // HH:mm:ss". For example, "2020-03-01 10:00:00" becomes "2020-03-03
                        // 10:00:00". DateTime.Parse uses the current culture and throws on text it
                        // cannot read.
                        e.SetReturnValue((CfrV8Value)DateTime.Parse(timestamp).AddHours(48.0).ToString("yyyy-MM-dd HH:mm:ss"));
                    }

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
        /// <summary>
        /// 根据切换的chatTab加载对应的聊天信息
        /// </summary>
        /// <param name="jObject"></param>
        private void GetCustomerChatTab(JObject jObject)
        {
            // A null result from ChatMessageSend is reported as a failure JSON. The page therefore
            // always gets one InitBulidTabMsg call per request, provided no exception is thrown.
            ChatMessageSend chat = new ChatMessageSend();
            JObject result = chat.GetCustomerChatTab(jObject);
            if (result != null)
            {
                this.RunAsyncJSMethod("InitBulidTabMsg", result);
            }
            else
            {
                this.RunAsyncJSMethod("InitBulidTabMsg", Code.HttpResponseHelper.ResponseJson(false, "未获取到该客户信息"));
            }
        }
        private void UpdateCustomerInfo(JObject jObject)
        {
            ChatMessageSend chat = new ChatMessageSend();
            JObject result = chat.UpdateCustomerInfo(jObject);
            if (result != null)
            {
                this.RunAsyncJSMethod("UpdateCustomerInfo", result);
            }
            else
            {
                this.RunAsyncJSMethod("UpdateCustomerInfo", Code.HttpResponseHelper.ResponseJson(false, "客户信息保存失败"));
            }
        }
        private void GetHistoryList(JObject jObject)
        {
            // The trailing bool arguments change how Helper.GetAgentObject reads each key. Keep
            // them as they are for each field.
            string kfObjectId = Helper.GetAgentObject(jObject, "kfObjectId", false);
            string openKfObjectId = Helper.GetAgentObject(jObject, "openKfObjectId", false, true);
            string clusterObjectId = Helper.GetAgentObject(jObject, "clusterObjectId");
            string pageIndex = Helper.GetAgentObject(jObject, "pageIndex");
            // pageIndex is passed on as a string. The pageSize field declared on this class is not
            // used in this path.
            JObject result = HistoryData.GetHistoryList(kfObjectId, openKfObjectId, clusterObjectId, pageIndex);
            if (result != null)
            {
                this.RunAsyncJSMethod("InitHistoryList", result);
            }
            else
            {
                // A null history result reuses the "save failed" message text. The page should not
                // rely on the message to tell calls apart.
                this.RunAsyncJSMethod("InitHistoryList", Code.HttpResponseHelper.ResponseJson(false, "客户信息保存失败"));
            }
        }

        #region 回访

        /// <summary>
        /// 回访客户
        /// </summary>
        /// <param name="data"></param>
        public void HuiFang(JObject data)
        {
            // Each call builds its own HuiFangData, so no state is shared between concurrent
            // callbacks on this class.
            HuiFangData phuiFangData = new HuiFangData();
            JObject result = phuiFangData.HuiFang(data);
            if (result != null)
            {
                // HuiFangCallBack receives either the data-layer JObject or a ResponseJson(false,
                // ...) failure object. The page must handle both shapes.
                this.RunAsyncJSMethod("HuiFangCallBack", result);
            }
            else
            {
                this.RunAsyncJSMethod("HuiFangCallBack", Code.HttpResponseHelper.ResponseJson(false, "创建回访内容失败，请重试"));
            }
        }

        /// <summary>
        /// 处理回访记录
        /// </summary>
        /// <param name="data"></param>
        public void HuiFangRecord(JObject data)
        {
            HuiFangData phuiFangData = new HuiFangData();
            JObject result = phuiFangData.HuiFangRecord(data);
            if (result != null)
            {
                this.RunAsyncJSMethod("HuiFangRecordCallBack", result);
            }
            else
            {
                this.RunAsyncJSMethod("HuiFangRecordCallBack", Code.HttpResponseHelper.ResponseJson(false, "处理回访内容失败，请重试"));
            }
        }

        /// <summary>
        /// 回访记录（重新创建回访）
        /// </summary>
        /// <param name="data"></param>
        public void HuiFangRecordSub(JObject data)
        {
            HuiFangData phuiFangData = new HuiFangData();
            JObject result = phuiFangData.HuiFangRecordSub(data);
            if (result != null)
            {
                this.RunAsyncJSMethod("HuiFangRecordSubCallBack", result);
            }
            else
            {
                this.RunAsyncJSMethod("HuiFangRecordSubCallBack", Code.HttpResponseHelper.ResponseJson(false, "重新创建回访内容失败，请重试"));
            }
        }
        /// <summary>
        /// 回访客户-终止回访
        /// </summary>
        /// <param name="data"></param>
        public void HuiFangTerm(JObject data)
        {
            HuiFangData phuiFangData = new HuiFangData();
            JObject result = phuiFangData.HuiFangTerm(data);
            if (result != null)
            {
                this.RunAsyncJSMethod("HuiFangTermCallBack", result);
            }
            else
            {
                this.RunAsyncJSMethod("HuiFangTermCallBack", Code.HttpResponseHelper.ResponseJson(false, "回访终止，创建回访记录失败，请重试"));
            }
        }

        /// <summary>
        /// 回访批量记录
        /// </summary>
        /// <param name="data"></param>
        public void HuiFangBatch(JObject data)
        {
            HuiFangData phuiFangData = new HuiFangData();
            JObject result = phuiFangData.HuiFangBatch(data);
            if (result != null)
            {
                this.RunAsyncJSMethod("HuiFangBatchCallBack", result);
            }
            else
            {
                this.RunAsyncJSMethod("HuiFangBatchCallBack", Code.HttpResponseHelper.ResponseJson(false, "批量回访内容创建失败，请重试"));
            }
        }

        #endregion
        public void UpdateKaiChangBai(JObject data)
        {
            // A null result is reported as "opening message send failed" through the same callback
            // as a success.
            ChatMessageSend chat = new ChatMessageSend();
            JObject result = chat.UpdateKaiChangBai(data);
            if (result != null)
            {
                this.RunAsyncJSMethod("UpdateKaiChangBaiCallBack", result);
            }
            else
            {
                this.RunAsyncJSMethod("UpdateKaiChangBaiCallBack", Code.HttpResponseHelper.ResponseJson(false, "开场白发送失败"));
            }
        }


        #region j 注册方法
        /// <summary>
        /// 处理批量回访记录
        /// </summary>
        /// <param name="data"></param>

        public void HuiFangBatchRecord(JObject data)
        {

            string errmsg = null;

            // The batch call receives nulls for both inputs. Any errmsg it fills in is not passed
            // back to the page.
            int result = tbchatcustomerBll.instance.HuiFangBatch(null, null, ref errmsg);
            // Only a positive count counts as success. Zero or a negative count goes down the
            // failure path.
            if (result > 0)
            {
                // On success the callback receives a plain string. On failure it receives a JSON
                // object, so the page sees two different reply types.
                this.RunAsyncJSMethod("HuiFangBatchRecordCallBack", "批量回访成功");
            }
            else
            {
                this.RunAsyncJSMethod("HuiFangBatchRecordCallBack", Code.HttpResponseHelper.ResponseJson(false, "批量回访失败，请重试"));
            }

        }


        #endregion
        #endregion
    }
}
