/*
 * JsFrmMainObject gives page script six callable functions, each mapped to one handler on the
 * owning frmMain. Two handlers push values into window.vueData by running a script string in the
 * form's browser, and three change the window state. The close handler sends IM_CloseWebSocket and
 * ends the shared background thread before it closes the form.
 */
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using IxreDor.Common;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using IxreDor.Model.Jsons.CrmHeartbeat;
using Net.HtmlUI;

namespace IxreDor.BusinessLogic
{
#region 主窗体JS接口
    /// <summary>
    /// JS调C#对象
    /// </summary>
    internal class JsFrmMainObject : JSObject
    {
        /// <summary>
        /// The owning form, set once by the constructor and used by every handler.
        /// </summary>
        frmMain pForm;

        internal JsFrmMainObject(frmMain parentForm)
        {
            this.pForm = parentForm;

            // The string passed to AddFunction is the name page script calls, so renaming one
            // breaks the matching script call.
            this.AddFunction("showDevTools").Execute += this.ShowDevTools;
            this.AddFunction("vueShowEditionid").Execute += this.showEditionid;
            this.AddFunction("showRobotid").Execute += this.showRobotid;
            this.AddFunction("closeFunc").Execute +=this.closeWindow;
            this.AddFunction("maxFunc").Execute +=this.maxWindow;
            this.AddFunction("minFunc").Execute +=this.minWindow;
        }

        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (this.pForm != null)
                this.pForm.ShowDevTools();
        }
        /// <summary>
        /// Page script calls this function by the name vueShowEditionid.
        /// </summary>
        private void showEditionid(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Only version is wrapped in quotes, so messageNumber and robotId are inserted as raw
            // script values; an editionid of 3.1, a count of 5 and a robotid of 7 give
            // version='3.1';…messageNumber=5;…robotId=7.
            this.pForm.GlobalObject.Browser.ExecuteJavascript("window.vueData.version='" + PublicClass.editionid + "';window.vueData.messageNumber=" + PublicData.Instance.InitData.leavingmessagecount.ToString() + ";window.vueData.robotId=" + PublicClass.robotid+"");
        }
        private void showRobotid(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            this.pForm.GlobalObject.Browser.ExecuteJavascript("window.vueData.robotId=" + PublicClass.robotid + ";");
        }
        /// <summary>
        /// Toggles the form: Maximized goes to Normal, and any other state, including Minimized,
        /// goes to Maximized.
        /// </summary>
        private void maxWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (this.pForm != null)
            {
                if (this.pForm.WindowState == FormWindowState.Maximized)
                {
                    this.pForm.WindowState = FormWindowState.Normal;
                }
                else
                    this.pForm.WindowState = FormWindowState.Maximized;
            }
        }
        private void closeWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (this.pForm != null)
            {
                JObject mo = new JObject();
                mo.Add("WebSiteID", PublicData.Instance.InitData.WebSiteID);
                mo.Add("LoginName", PublicData.Instance.InitData.LoginName);
                mo.Add("IM_Message_ID", "STOPUSE");
                // The socket-close message and the end of the background thread both happen before
                // Close, so they run while the form still exists.
                AppSendParaUtil.SendToLRAppPara("IM_CloseWebSocket");
                PublicData.Instance._SystemBackgroundThread.EndThread();
                this.pForm.Close();
            }
        }
        private void minWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (this.pForm != null)
            {
                this.pForm.WindowState=FormWindowState.Minimized;
            }
        }
    }
#endregion
}
