/*
 * Exposes functions to the page's script through a JSObject tied to the form's Chromium browser,
 * and answers calls by running script back in the page. Four handlers take the first call argument
 * as JSON text and queue it on the thread pool. The paired Async method forwards it to
 * ServiceHelper.LrclientAPI under a fixed service name. The result, or an error message if the
 * call throws, is serialized and passed to the page's CallFront function with 'LRWxClient_Error'
 * as the first argument. GetTemplateSendListPager instead slices a list the page supplies and
 * replies at once on the calling thread.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using ObviNo.Codes.Bal;
using ObviNo.Codes.Common;
using ObviNo.Codes.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading;

using static DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Bal
{
    /// <summary>
    /// 页面事件方法
    /// </summary>
    public class TemplataBLL : JSObject
    {
        /// <summary>
        /// Form that receives every reply; each time a result is sent, the form is cast to
        /// HtmlUIForm and its Chromium to ChromiumBrowser.
        /// </summary>
        private frmMain pForm;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="parentForm"></param>
        internal TemplataBLL(frmMain parentForm)
        {
            this.pForm = parentForm;

            #region 测试模板

            // Each AddFunction name is what page script calls; the Execute handler receives that
            // call's arguments in CfrV8HandlerExecuteEventArgs.
            this.AddFunction("SendTemplate").Execute += SendTemplate;
            this.AddFunction("GetTemplata").Execute += GetTemplata;
            #endregion

            #region 模板库处理

            this.AddFunction("GetTemplateSendList").Execute += GetTemplateSendList;
            this.AddFunction("GetTemplateSendListPager").Execute += GetTemplateSendListPager;
           
            #endregion

            #region 模板库处理
            this.AddFunction("SynchronizeTemplatelist").Execute += SynchronizeTemplatelist;
            #endregion
        }

        /// <summary>
        /// Json.NET turns the string into a single-quoted JavaScript literal, with quotes and
        /// control characters escaped, so reply text cannot end the quoted argument early; null
        /// becomes the empty literal ''.
        /// </summary>
        private static string JsStringLiteral(string value)
        {
            return JsonConvert.ToString(value ?? string.Empty, '\'');
        }

        #region 测试模板 


        /// <summary>
        /// 测试模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendTemplate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The loop body runs at most once: it returns when there is no argument and breaks
            // after queueing, so a call without arguments gets no reply.
            while (true)
            {
                if (e == null || e.Arguments == null || e.Arguments.Length == 0)
                {
                    return;
                }

                // Only the first argument is used, and it is passed on as text, so parsing happens
                // on the worker thread.
                string json = e.Arguments[0].ToString();
                //使用线程池 执行
                ThreadPool.QueueUserWorkItem(this.AsyncSendTemplate, json);
                break;
            }
        }
        /// <summary>
        /// Runs on a thread-pool thread with the JSON text queued by SendTemplate. The page always
        /// gets a reply, either the service result or a default result that carries the exception
        /// message.
        /// </summary>
        public void AsyncSendTemplate(object obj)
        {
            SetParaResultModel result = new SetParaResultModel();
            try
            {
                // Parsing is inside the try, so malformed JSON, a failed service call, or a result
                // that is not a SetParaResultModel are all logged and reported through errmsg.
                result = (SetParaResultModel)ServiceHelper.LrclientAPI("pelnotiaal.member.getTestWxMemberTemplate", JObject.Parse(obj.ToString()));
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "TemplataBLL.AsyncGetTemplataList");
                // The result is still the fresh model created above, so only errmsg differs from
                // its defaults.
                result.errmsg = e.Message;
            }
            //状态
            ((CfxFrame)((ChromiumBrowser)((HtmlUIForm)this.pForm).Chromium).Browser.GetFrame("")).ExecuteJavaScript("CallFront('LRWxClient_Error', " + JsStringLiteral(result.GetJson()?.ToString()) + ")");
        }
        
        /// <summary>
        /// Same queue-and-reply pattern as SendTemplate, but it forwards to the template
        /// description service.
        /// </summary>
        private void GetTemplata(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            while (true)
            {
                if (e == null || e.Arguments == null || e.Arguments.Length == 0)
                {
                    return;
                }

                string json = e.Arguments[0].ToString();
                //使用线程池 执行
                ThreadPool.QueueUserWorkItem(this.AsyncGetTemplata, json);
                break;
            }
        }
        public void AsyncGetTemplata(object obj)
        {
            SetParaResultModel result = new SetParaResultModel();
            try
            {
                result = (SetParaResultModel)ServiceHelper.LrclientAPI("pelnotiaal.member.getTestWxMemberTemplateDesc", JObject.Parse(obj.ToString()));
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "TemplataBLL.AsyncGetTemplata");
                result.errmsg = e.Message;
            }
            //状态
            ((CfxFrame)((ChromiumBrowser)((HtmlUIForm)this.pForm).Chromium).Browser.GetFrame("")).ExecuteJavaScript("CallFront('LRWxClient_Error', " + JsStringLiteral(result.GetJson()?.ToString()) + ")");
        }

        #endregion

        #region 模板库处理
        private void GetTemplateSendList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            while (true)
            {
                if (e == null || e.Arguments == null || e.Arguments.Length == 0)
                {
                    return;
                }

                string json = e.Arguments[0].ToString();
                //使用线程池 执行
                ThreadPool.QueueUserWorkItem(this.AsyncGetTemplateSendList, json);
                break;
            }
        }
        /// <summary>
        /// Forwards the page's query to the template list service and reports the outcome the same
        /// way as AsyncSendTemplate.
        /// </summary>
        public void AsyncGetTemplateSendList(object obj)
        {
            SetParaResultModel result = new SetParaResultModel();
            try
            {
                result = (SetParaResultModel)ServiceHelper.LrclientAPI("pelnotiaal.member.MemberTemplate.TemplataList", JObject.Parse(obj.ToString()));
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "TemplataBLL.AsyncGetTemplateSendList");
                result.errmsg = e.Message;
            }
            //状态
            ((CfxFrame)((ChromiumBrowser)((HtmlUIForm)this.pForm).Chromium).Browser.GetFrame("")).ExecuteJavaScript("CallFront('LRWxClient_Error', " + JsStringLiteral(result.GetJson()?.ToString()) + ")");
        }

        /// <summary>
        /// Runs synchronously and calls no service. The argument must be a JSON object with total,
        /// pagerSize and an items array. No try block surrounds this code, so a parse failure or a
        /// missing items key throws out of the handler.
        /// </summary>
        private void GetTemplateSendListPager(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject objReturn = new JObject();
            while (true)
            {
                if (e == null || e.Arguments == null || e.Arguments.Length == 0)
                {
                    return;
                }

                string json = e.Arguments[0].ToString();
                JObject obj = (JObject)JObject.Parse(json);
                var itemsGet = new JArray();

                // A total above 1 gives page index total - 1; any other total gives 1. For
                // example, total 3 with pagerSize 10 skips 20 items and takes items 21 to 30,
                // while total 0 or 1 skips the first 10.
                int total = obj["total"].ToInt();
                int pagerSize = obj["pagerSize"].ToInt();
                int pageNum = 1;
                if (total > 1)
                {
                    pageNum = total - 1;
                }

                // Skip and Take stop at the end of the array, so a page past the end yields an
                // empty items list.
                foreach (var item in obj["items"].Skip(pageNum * pagerSize).Take(pagerSize).ToList())
                {
                    itemsGet.Add(item);
                }

                JObject objParam = new JObject();
                objParam.Add("items", itemsGet);

                objReturn = new JObject();
                // totalCount is always 0 and contextParam is always empty; only data.items carries
                // the slice.
                objReturn.Add("totalCount", 0);
                objReturn.Add("contextParam", "");
                objReturn.Add("data", objParam);

                ((CfxFrame)((ChromiumBrowser)((HtmlUIForm)this.pForm).Chromium).Browser.GetFrame("")).ExecuteJavaScript("CallFront('LRWxClient_Error', " + JsStringLiteral(objReturn?.ToString()) + ")");
                break;
            }
        }

        #endregion

        #region 模板库处理
        /// <summary>
        /// Queues the page's argument for template synchronization, behind the same once-only guard
        /// as the other handlers.
        /// </summary>
        private void SynchronizeTemplatelist(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            while (true)
            {
                if (e == null || e.Arguments == null || e.Arguments.Length == 0)
                {
                    return;
                }

                string json = e.Arguments[0].ToString();
                //使用线程池 执行
                ThreadPool.QueueUserWorkItem(this.AsyncSynchronizeTemplatelist, json);
                break;
            }
        }
        public void AsyncSynchronizeTemplatelist(object obj)
        {
            SetParaResultModel result = new SetParaResultModel();
            try
            {
                // Forwards to the synchronization service. As in the other Async methods, failures
                // are logged under this method's name and returned as errmsg.
                result = (SetParaResultModel)ServiceHelper.LrclientAPI("pelnotiaal.member.MemberTemplate.SynchronizeTemplatelist", JObject.Parse(obj.ToString()));
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "TemplataBLL.AsyncSynchronizeTemplatelist");
                result.errmsg = e.Message;
            }
            //状态
            ((CfxFrame)((ChromiumBrowser)((HtmlUIForm)this.pForm).Chromium).Browser.GetFrame("")).ExecuteJavaScript("CallFront('LRWxClient_Error', " + JsStringLiteral(result.GetJson()?.ToString()) + ")");
        }

        #endregion

    }
}
