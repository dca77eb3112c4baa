/*
 * Exposes a set of named functions to the JavaScript running in the main window's embedded
 * Chromium browser, so page scripts can drive the host form and read site data. Each handler casts
 * the stored form back to frmMain and either changes the window, sends a message through
 * AppSendParaUtil, or builds a small JSON payload from SystemPara. Results go back to the page in
 * one of two ways: directly as the call's return value, or by running a named page function
 * through ExecuteJavascript. The data handlers catch any exception and report it by calling
 * showMessage in the page.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using TalleRel.Common;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// Script-callable object whose functions are registered once in the constructor and then run
    /// whenever page JavaScript calls them.
    /// </summary>
    class JsFrmMainObject : JSObject
    {
        /// <summary>
        /// Held as Object, so each handler casts it back to frmMain before using it.
        /// </summary>
        private Object pForm;

        /// <summary>
        /// The strings given to AddFunction are the exact names page scripts must call, spelling
        /// included, so renaming one breaks every existing caller in the page.
        /// </summary>
        internal JsFrmMainObject(frmMain parentForm)
        {
            pForm = parentForm;

            this.AddFunction("minWindow").Execute += new CfrV8HandlerExecuteEventHandler(minWindow);
            this.AddFunction("maxWindow").Execute += new CfrV8HandlerExecuteEventHandler(maxWindow);
            this.AddFunction("closeWindow").Execute += new CfrV8HandlerExecuteEventHandler(closeWindow);
            this.AddFunction("showDevTools").Execute += new CfrV8HandlerExecuteEventHandler(ShowDevTools);
            this.AddFunction("getSiteMessage").Execute += new CfrV8HandlerExecuteEventHandler(getSiteMessage);
            this.AddFunction("GetConmmpanyBisOpen").Execute += new CfrV8HandlerExecuteEventHandler(GetConmmpanyBisOpen);
            this.AddFunction("SendOpenFunction").Execute += new CfrV8HandlerExecuteEventHandler(SendOpenFunction);
            this.AddFunction("GetBottomInfoSyn").Execute += new CfrV8HandlerExecuteEventHandler(GetBottomInfoSyn);
        }

        private void minWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            frmMain m = (frmMain)pForm;
            // The check only matters when the constructor was given null, since the cast then
            // yields null.
            if (m != null)
            {
                m.WindowState = FormWindowState.Minimized;
            }
        }

        private void maxWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            frmMain m = (frmMain)pForm;
            if (m != null)
            {
                // Toggles the window state. If it is maximized, it becomes Normal and the page is
                // sent "max.png"; otherwise it becomes Maximized and the page is sent "min.png".
                bool isMax = m.WindowState == FormWindowState.Maximized;
                m.WindowState = isMax ? FormWindowState.Normal : FormWindowState.Maximized;

                string img = "max.png";
                if (!isMax)
                {
                    img = "min.png";
                }
                // Calls the page's SelImg so the button image matches the new window state.
                m.Chromium.ExecuteJavascript("SelImg('" + img + "')");
            }
        }

        private void closeWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            frmMain m = (frmMain)pForm;
            if (m != null)
            {
                // The close callback is sent first, and pending tasks are ended next. Only then is
                // the form closed, so both steps finish while the window still exists.
                AppSendParaUtil.SendToLRAppPara("closeappcallback");
                //处理最后任务
                PublicData.Instance.InitData.ProcessingTasks.Exit();
                //关闭主窗口
                m.Close();
            }
        }

        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            frmMain m = (frmMain)pForm;
            if (m != null)
            {
                m.ShowDevTools();
            }
        }

        //获取站点信息
        private void getSiteMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                JObject jsonObject = new JObject();
                // The same siteid, endtime and version payload is built again in GetBottomInfoSyn.
                jsonObject.Add("siteid", SystemPara.Siteid);
                jsonObject.Add("endtime", SystemPara.CompanyMsxTime);
                jsonObject.Add("version", SystemPara.Version);

                //回调到官方的js中，走js转发
                ((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetSiteMessage(" + jsonObject.ToString() + ")");
            }
            catch (Exception ex)
            {
                ((frmMain)pForm).Chromium.ExecuteJavascript("showMessage(\"获取站点信息失败\"" + ex.Message + ")");
            }
        }

        //获取物流公司统一开通信息
        private void GetConmmpanyBisOpen(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Returned synchronously, so the calling script gets the value as the result of
                // its call.
                e.SetReturnValue(SystemPara.BisSuccessOpenFunction);
            }
            catch (Exception ex)
            {
                ((frmMain)pForm).Chromium.ExecuteJavascript("showMessage(\"获取站点信息失败\"" + ex.Message + ")");
            }
        }

        //发送openfunction
        private void SendOpenFunction(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // 检查参数
                var args = e.Arguments;
                // Exactly two arguments are required: the contact name first, then the contact
                // phone. Any other count returns a text message instead of sending.
                if (args == null || args.Length != 2)
                {
                    e.SetReturnValue("参数不全！");
                    return;
                }

                JObject jsonObject = new JObject();
                // Fixed operation code that identifies this request to the receiving application.
                jsonObject.Add("apptype", "10017"); //操作指令,sendopenfunction
                jsonObject.Add("siteid", SystemPara.Siteid);
                jsonObject.Add("linkman", args[0].StringValue);
                jsonObject.Add("linkmanphone", args[1].StringValue);
                jsonObject.Add("userid", SystemPara.UserName);

                // Serialized without indentation so the payload travels as a single compact
                // string, with the named callback for the reply.
                AppSendParaUtil.SendToLRAppPara(SystemPara.SendappId, "sendopenfunctionmsg", jsonObject.ToString(Newtonsoft.Json.Formatting.None), "sendopenfunctionmsg_callback");
                // An empty string tells the calling script that the request was handed off.
                e.SetReturnValue("");
            }
            catch (Exception ex)
            {
                ((frmMain)pForm).Chromium.ExecuteJavascript("showMessage(\"获取站点信息失败\"" + ex.Message + ")");
            }
        }


        //获取底部边栏信息
        private void GetBottomInfoSyn(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Same payload as getSiteMessage, but it is delivered to the top-level page's
                // GetBottomInfoSyn rather than to the "main-iframe" frame.
                JObject jsonObject = new JObject();
                jsonObject.Add("siteid", SystemPara.Siteid);
                jsonObject.Add("endtime", SystemPara.CompanyMsxTime);
                jsonObject.Add("version", SystemPara.Version);

                //回调到官方的js中，走js转发
                ((frmMain)pForm).Chromium.ExecuteJavascript("GetBottomInfoSyn(" + jsonObject.ToString() + ")");
            }
            catch (Exception ex)
            {
                ((frmMain)pForm).Chromium.ExecuteJavascript("showMessage(\"获取站点信息失败\"" + ex.Message + ")");
            }
        }

    }
}
