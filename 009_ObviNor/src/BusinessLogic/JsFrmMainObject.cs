/*
 * Exposes a JavaScript-callable object to the page in the main form's Chromium browser, with the
 * constructor binding each script-visible function name to a handler. The window handlers act on
 * the form through the stored form reference and do nothing when it is null. The data handlers
 * either return a value straight to the calling script or build a JSON object from SystemPara and
 * push it back by running a named page function. Failures in the data handlers appear to the user
 * as a page alert holding the exception message.
 */
using System;
using System.Web;
using Chromium.Remote.Event;
using Net.HtmlUI;
using ObviNor.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObviNor.BusinessLogic;

namespace ObviNor.BusinessLogic
{
    class JsFrmMainObject : JSObject
    {
        /// <summary>
        /// Set once in the constructor; every handler reaches the form and its browser through it.
        /// </summary>
        private frmMain pForm;
        /// <summary>
        /// 构造函数.
        /// </summary>
        /// <param name="parentForm">主窗体指针.</param>
        internal JsFrmMainObject(frmMain parentForm)
        {
            pForm = parentForm;
            // The strings passed to AddFunction are the names page scripts call, so renaming one
            // breaks the matching script call even though the C# still compiles.
            AddFunction("showdevtools").Execute += ShowDevTools;//显示调试
            AddFunction("minWindow").Execute += minWindow;//最小化
            AddFunction("maxWindow").Execute += maxWindow;//放大缩小
            AddFunction("closeWindow").Execute += closeWindow;//关闭窗口
            AddFunction("GetConmmpanyBisOpen").Execute += GetConmmpanyBisOpen;
            AddFunction("SendOpenFunction").Execute += SendOpenFunction;//送app打开文档
            AddFunction("getSiteMessage").Execute += getSiteMessage;//申请页面所用参数
            AddFunction("GetBottomInfoSyn").Execute += GetBottomInfoSyn;//获取版本号

        }
        private void minWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                pForm.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            }
        }

        private void maxWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                // Toggles the window: Maximized becomes Normal, and any other state, including
                // Minimized, becomes Maximized.
                if (pForm.WindowState == System.Windows.Forms.FormWindowState.Maximized)
                {
                    pForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
                }
                else
                {
                    pForm.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                }
            }
        }
        private void closeWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            if (pForm != null)
            {
                // Exit on the shared task processor is called before Close, so it runs while the
                // form still exists.
                PublicData.Instance.InitData.ProcessingTasks.Exit();
                pForm.Close();

            }
        }
        /// <summary>
        /// 显示开发者工具.
        /// </summary>
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null) pForm.ShowDevTools();
        }
        private void GetConmmpanyBisOpen(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Answers the script synchronously with the current SystemPara value, without any
                // round trip to the page.
                e.SetReturnValue(SystemPara.BisSuccessOpenFunction);
            }
            catch (System.Exception ex)
            {
                // JavaScriptStringEncode escapes quotes and line breaks so the message stays
                // inside the single-quoted literal; a raw apostrophe would otherwise end the
                // string and break the alert call.
                pForm.Chromium.ExecuteJavascript("alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')");
            }
        }
        private void SendOpenFunction(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Exactly two arguments are required, the function name then its parameter; any
                // other count returns an error-message string instead of sending.
                if (e.Arguments == null || e.Arguments.Length != 2)
                {
                    e.SetReturnValue("参数个数错误");
                    return;
                }
                // The request carries the site, the user name as employeeId, the fixed repository
                // "ViewFile", and the two script arguments.
                JObject sparam =new JObject();
                sparam.Add("siteId", SystemPara.Siteid);
                sparam.Add("employeeId", SystemPara.UserName);
                sparam.Add("repoNum", "ViewFile");
                sparam.Add("functionName", e.Arguments[0].StringValue);
                sparam.Add("functionParam", e.Arguments[1].StringValue);
                // The JSON is serialized without indentation and sent under the ReceiptManage
                // module name with message type "repoFuncRequest"; the empty string returned next
                // tells the script the send went through.
                AppSendParaUtil.SendToLRAppPara(SystemPara.SendappId, ModuleEnum.ReceiptManage.ToString(), sparam.ToString(Formatting.None), "repoFuncRequest");
                e.SetReturnValue("");
            }
            catch (System.Exception ex)
            {
                pForm.Chromium.ExecuteJavascript("alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')");
            }
        }
        private void getSiteMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Returns nothing to the caller; instead it runs the page's own getSiteMessage
                // function with the JSON passed as an encoded string argument, so that function
                // must exist on the page.
                JObject ob = new JObject();
                ob.Add("siteId", SystemPara.Siteid);
                ob.Add("uid", SystemPara.CompanyMsxTime);
                ob.Add("tcVer", SystemPara.Version);
                pForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("getSiteMessage('" + HttpUtility.JavaScriptStringEncode(ob.ToString()) + "')");
            }
            catch (System.Exception ex)
            {
                pForm.Chromium.ExecuteJavascript("alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')");
            }
        }
        private void GetBottomInfoSyn(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                JObject ob = new JObject();
                ob.Add("siteId", SystemPara.Siteid);
                ob.Add("uid", SystemPara.CompanyMsxTime);
                ob.Add("tcVer", SystemPara.Version);
                // Builds the same three fields as getSiteMessage but delivers them to the page
                // function GetBottomInfoSyn through the Chromium helper.
                pForm.Chromium.ExecuteJavascript("GetBottomInfoSyn('" + HttpUtility.JavaScriptStringEncode(ob.ToString()) + "')");
            }
            catch (System.Exception ex)
            {
                pForm.Chromium.ExecuteJavascript("alert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "')");
            }
        }
    }

}
