/*
 * Exposes two JavaScript functions to the embedded browser page: one saves data through the
 * saveHighMassMsg API method and one fetches it through getHighMassMsg. Each handler takes the
 * first script argument as text and hands it to a thread-pool worker, so the V8 callback returns
 * at once. The worker parses that text as a JSON object, posts it to the API, and runs the
 * result's JSON as script in frame lr_main7.
 */
using Chromium.Remote.Event;
using ObviNo.Codes.Common;
using ObviNo.Codes.Model;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ObviNo.Codes.Bal {
    public partial class HighMassBLL : JSObject {
        /// <summary>
        /// Owning form; its Chromium browser receives the results, and is reached from worker
        /// threads.
        /// </summary>
        private frmMain pForm;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parentForm"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]

        internal HighMassBLL(frmMain parentForm) {
            pForm = parentForm;
            // Registers the names the page can call: jsHighMassBLLPress fetches and
            // jsCrHighMassMsg saves.
            var jsBarAddress = this.AddFunction("jsHighMassBLLPress");
            jsBarAddress.Execute += new CfrV8HandlerExecuteEventHandler(GetHighMassMsg);
            var jsBarAddress1 = this.AddFunction("jsCrHighMassMsg");
            jsBarAddress1.Execute += new CfrV8HandlerExecuteEventHandler(CrHighMassMsg);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void CrHighMassMsg(object sender, CfrV8HandlerExecuteEventArgs e) {
            string Parameter = "";
            // Calls with no arguments are dropped silently, so nothing is sent back to the page.
            if (e.Arguments == null || e.Arguments.Length == 0) {
                return;
            }
            Parameter = e.Arguments[0].ToString();
            // Queued to the thread pool so the network call does not block the V8 handler; only
            // argument 0 is used and extra arguments are ignored.
            ThreadPool.QueueUserWorkItem(AsyncCrHighMassMsg, Parameter);
        }
        /// <summary>
        /// 获取群发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetHighMassMsg(object sender, CfrV8HandlerExecuteEventArgs e) {
            string Parameter = "";
            if (e.Arguments == null || e.Arguments.Length == 0) {
                return;
            }
            Parameter = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(AsyncGetHighMassMsg, Parameter);
        }

        /// <summary>
        /// 异步 保存
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AsyncCrHighMassMsg(object obj) {
            SetParaResultModel jsResult;
            // Built up front so the catch block has an object to set errmsg on when parsing or the
            // call fails.
            jsResult = new SetParaResultModel();
            try {
                // Throws if the argument is not a JSON object, for example a plain number string;
                // the cast expects the helper to return a SetParaResultModel.
                jsResult = (SetParaResultModel)ServiceHelper.LrclientAPI("v3/company.do?method=saveHighMassMsg", JObject.Parse(obj.ToString()));
            } catch (System.Exception ex) {
                ErrorLog.AddErrorLog(ex, "异步群发保存出错");
                jsResult.errmsg = ex.Message;
            }
            // A null GetJson result formats to an empty string, so an empty script runs.
            pForm.Chromium.Browser.GetFrame("lr_main7").ExecuteJavaScript(string.Format(@"{0}", jsResult.GetJson()?.ToString()));
        }

        /// <summary>
        /// 异步 获取群发
        /// </summary>
        /// <param name="obj"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AsyncGetHighMassMsg(object obj) {
            SetParaResultModel jsResult;
            jsResult = new SetParaResultModel();
            try {
                jsResult = (SetParaResultModel)ServiceHelper.LrclientAPI("v3/company.do?method=getHighMassMsg", JObject.Parse(obj.ToString()));
            }
            catch (System.Exception ex) {
                ErrorLog.AddErrorLog(ex, "异步群发保存出错");
                jsResult.errmsg = ex.Message;
            }
            // Uses the same reply path as saving: the fetched data or the error text goes to frame
            // lr_main7.
            pForm.Chromium.Browser.GetFrame("lr_main7").ExecuteJavaScript(string.Format(@"{0}", jsResult.GetJson()?.ToString()));
        }
    }
}
