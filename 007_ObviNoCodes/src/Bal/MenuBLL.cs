/*
 * Lets the page's JavaScript fetch and create menus through a remote service without blocking the
 * browser. Each of the two functions registered in the constructor takes a JSON string. Its
 * handler passes that string to a thread-pool method, which calls ServiceHelper and sends the
 * result back by running script in a browser frame. Failures are logged and reported to the page
 * through errmsg.
 */
using System;
using System.Threading;
using Chromium.Remote.Event;
using ObviNo.Codes.Common;
using ObviNo.Codes.Model;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;

namespace ObviNo.Codes.Bal
{
    public partial class MenuBLL : JSObject
    {
        /// <summary>
        /// Form whose Chromium browser receives every reply; it is set once in the constructor.
        /// </summary>
        private frmMain pForm;

        internal MenuBLL(frmMain parentForm)
        {
            pForm = parentForm;
            // Function names come from the string table, and each handler queues its matching
            // background method.
            AddFunction(Text(41012)).Execute += new CfrV8HandlerExecuteEventHandler(GetMenu);
            AddFunction(Text(41030)).Execute += new CfrV8HandlerExecuteEventHandler(CreateMenu);
        }

        private static string Text(int id)
        {
            return StringTable.Get(id);
        }

        private void GetMenu(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = null;
            // With no arguments the handler returns without queuing work, so the page gets no
            // reply.
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }
            param = e.Arguments[0].ToString();
            // Queuing lets the V8 handler return without waiting for the service call.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetMenu), param);
        }

        public void AsyncGetMenu(object obj)
        {
            SetParaResultModel result = new SetParaResultModel();
            try
            {
                // Invalid JSON or a result of another type throws, which the catch below handles.
                result = (SetParaResultModel)ServiceHelper.LrclientAPI(Text(41054), JObject.Parse(obj.ToString()));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, Text(41072));
                // The default result carries the error message, so the page still gets a reply.
                result.errmsg = ex.Message;
            }
            // Script is the result JSON wrapped between two string-table fragments; it runs after
            // failures too.
            pForm.Chromium.Browser.GetFrame(Text(274)).ExecuteJavaScript(Text(41116) + result.GetJson()?.ToString() + Text(1446));
        }

        private void CreateMenu(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = null;
            if (e.Arguments == null || e.Arguments.Length == 0)
            {
                return;
            }
            param = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncCreateMenu), param);
        }

        public void AsyncCreateMenu(object obj)
        {
            SetParaResultModel result = new SetParaResultModel();
            try
            {
                result = (SetParaResultModel)ServiceHelper.LrclientAPI(Text(41162), JObject.Parse(obj.ToString()));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, Text(41072));
                result.errmsg = ex.Message;
            }
            // Same reply path as the fetch, with a different leading script fragment.
            pForm.Chromium.Browser.GetFrame(Text(274)).ExecuteJavaScript(Text(41186) + result.GetJson()?.ToString() + Text(1446));
        }
    }
}
