// ImportFromDLL (SendMessage/FindWindow/SetForegroundWindow and COPYDATASTRUCT) stands in part 004 (CymeRia, referenced).
using ImportFromDLL = CymeRia.Code.ImportFromDLL;
using Chromium.Event;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.ScreenLayout;

namespace EllaTec
{
    public partial class frmLogin : HtmlUIForm
    {
        /// <summary>
        /// Set once the local login page has loaded, so webLoadComplate is sent only once.
        /// </summary>
        private bool dvrozM8bLF;

        /// <summary>
        /// The monitor the window was last laid out for.
        /// </summary>
        private Screen TjWojqFY5A;

        /// <summary>
        /// Saved window layouts by monitor device name.
        /// </summary>
        private Dictionary<string, FormLayoutInfo> fCcoHimiCh;

        private System.ComponentModel.IContainer kJ2TbkZELv = null;

        /// <summary>
        /// Account and password from the command line (both empty when the user types them).
        /// </summary>
        private readonly string account;
        private readonly string password;

        /// <summary>
        /// The order matters. The designer layout is built first, then the starting monitor and the
        /// shared layout table are captured for the Move handler. Next the page-callable functions
        /// and browser handlers are hooked up. LoadUrl runs last, so all of them are in place
        /// before the login page starts loading.
        /// </summary>
        public frmLogin(string account, string password)
        {
            this.InitializeComponent();
            this.account = account;
            this.password = password;
            // This is the baseline monitor. frmLogin_Move compares against it to notice when the
            // window crosses onto another display.
            this.TjWojqFY5A = Screen.FromControl(this);
            // This holds a reference to the application-wide layout table, keyed by monitor device
            // name. ApplyScreenLayout and JsResetZoom both read from it.
            this.fCcoHimiCh = EllaTec.Codes.Pool.AsApplication.psScreenLayout;
            // Each AddFunction name is the identifier the login page calls from script, and each
            // one runs the matching Js* handler below. Renaming a string here breaks the page call
            // that uses it.
            base.GlobalObject.AddFunction("JsResetZoom").Execute += this.JsResetZoom;
            base.GlobalObject.AddFunction("JsSetZoom").Execute += this.JsSetZoom;
            base.GlobalObject.AddFunction("JsShowErrorInfo").Execute += this.JsShowErrorInfo;
            base.GlobalObject.AddFunction("JsClearAccount").Execute += this.JsClearAccount;
            base.GlobalObject.AddFunction("JsAction1").Execute += this.JsAction1;
            base.GlobalObject.AddFunction("JsAction2").Execute += this.JsAction2;
            base.GlobalObject.AddFunction("JsAction3").Execute += this.JsAction3;
            base.GlobalObject.AddFunction("JsAction4").Execute += this.JsAction4;
            base.GlobalObject.AddFunction("JsLogin").Execute += this.JsLogin;
            this.Shown += this.frmLogin_Shown;
            base.RequestHandler.OnResourceResponse += this.Chromium_OnResourceResponse;
            base.RequestHandler.OnResourceLoadComplete += this.Chromium_OnResourceLoadComplete;
            base.ContextMenuHandler.OnBeforeContextMenu += this.ContextMenuHandler_OnBeforeContextMenu;
            base.ContextMenuHandler.OnContextMenuCommand += this.ContextMenuHandler_OnContextMenuCommand;
            base.LoadUrl(LoginPageUrl);
        }

        private const string LoginPageUrl = "file:///HtmlUI/docking/demo/login.htm";

        /// <summary>
        /// This runs after every resource request finishes. A file-scheme resource that did not
        /// load successfully is logged with its scheme, host, path, status, response status and
        /// status text. The page is then told setWebLoadComplate(true). Any exception, including
        /// one from parsing the URL into a Uri, is caught and logged rather than thrown into the
        /// browser callback.
        /// </summary>
        private void Chromium_OnResourceLoadComplete(object sender, CfxOnResourceLoadCompleteEventArgs e)
        {
            try
            {
                Uri uri = new Uri(e.Request.Url);
                if ((e.Request.Url.StartsWith("file://") || e.Request.Url.StartsWith("file://")) && e.Status != CfxUrlRequestStatus.Success)
                {
                    ErrorLog.AddLog(string.Format("url:{0}://{1}{2} Status:{3} QueryString:{4} StatusText:{5}", uri.Scheme, uri.Host, uri.AbsolutePath, e.Status, e.Response.Status, e.Response.StatusText));
                    ExecuteJavascript("ExportChromium.setWebLoadComplate(true);");
                }
                bool isDebug = EllaTec.Codes.Pool.SystemPara.IsDebug;
                if (isDebug)
                {
                    bool isLoginUrl = uri.Host == "file:///HtmlUI/docking/demo/login.htm";
                    if (isLoginUrl)
                    {
                        ErrorLog.AddLog(string.Format("url:{0} Status:{1} QueryString:{2} StatusText:{3}", e.Request.Url, e.Status, e.Response.Status, e.Response.StatusText));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "资源加载完成处理异常");
            }
        }
        /// <summary>
        /// This runs for each resource response, and the order of the checks matters. A 200
        /// response from the binding address is handled first, even though it is not a file URL.
        /// After that, non-file URLs and non-200 file responses are ignored. Only the first
        /// successful file response passes the flag check and raises webLoadComplate.
        /// </summary>
        private void Chromium_OnResourceResponse(object sender, CfxOnResourceResponseEventArgs e)
        {
            string url = e.Request.Url;
            //主框架URL为微信服务器的用于微信绑定的URL
            if (url.StartsWith("https://wxbind.example/") && e.Response.Status == 200)
            {
                // The whole callback URL is sent as the "code" property, not a parsed query value.
                // The page receives it as {"code":"<url>"} in the mainframe frame.
                JObject wbdts = new JObject();
                wbdts["code"] = url;
                // Clearing the flag here means the next successful file response fires
                // webLoadComplate again, once more.
                dvrozM8bLF = false;
                ErrorLog.AddLog("微信绑定回调：" + url);
                ExecuteJavascript("webViewJscriptObj.wxBindCallback(" + wbdts.ToString(Formatting.None) + ");", "mainframe");
                return;
            }
            if (!url.StartsWith("file://") && !url.StartsWith("file://"))
            {
                return;
            }
            if (e.Response.Status != 200) { return; }
            if (dvrozM8bLF) { return; }
            dvrozM8bLF = true;
            ErrorLog.AddLog("内置Web加载完成");
            // JsonConvert.ToString wraps the URL as a quoted, escaped JavaScript string literal,
            // so quotes or backslashes in it cannot break the script.
            ExecuteJavascript("webViewJscriptObj.webLoadComplate(" + JsonConvert.ToString(url ?? "") + ");");
        }

        /// <summary>
        /// The script runs only when a frame name is given and that frame exists with a URL other
        /// than about:blank. Otherwise nothing happens. Script errors from the browser call are
        /// logged instead of thrown.
        /// </summary>
        public void ExecuteJavascript(string execjs, string iframename)
        {
            try
            {
                if (BelnoRix.IsNotEmpty(iframename))
                {
                    CfxFrame frame = this.Chromium.Browser.GetFrame(iframename);
                    if (frame != null && frame.Url != "about:blank")
                    {
                        frame.ExecuteJavaScript(execjs);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "执行脚本异常，iframe：" + iframename);
            }
        }

        /// <summary>
        /// Command 100000 is the item added in ContextMenuHandler_OnBeforeContextMenu. The two ids
        /// must stay equal for the menu entry to open the developer tools.
        /// </summary>
        private void ContextMenuHandler_OnContextMenuCommand(object sender, CfxOnContextMenuCommandEventArgs e)
        {
            // 菜单选中了开启开发人员模式
            if (e.CommandId == 100000)
            {
                // 显示浏览器开发工具
                ShowDevTools();
            }
        }
        /// <summary>
        /// 开发工具菜单
        /// </summary>
        private void ContextMenuHandler_OnBeforeContextMenu(object sender, CfxOnBeforeContextMenuEventArgs e)
        {
            // The default browser menu is always emptied. In a non-debug build, right-clicking
            // shows no items at all.
            e.Model.Clear();
            if (EllaTec.Codes.Pool.SystemPara.IsDebug)
            {
                e.Model.AddItem(100000, "审查元素(N)");
            }
        }

        #region InvokeArchitecture.
        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWindow()
        {
            // Invoke runs CloseForm on the thread that owns the form and blocks the caller until
            // it finishes, so CloseWindow can be called from a browser thread.
            Invoke(new EventHandler(CloseForm));
        }

        private void CloseForm(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        #region ShowWXBind
        public void ShowWXBind(string strSiteID, string strUserId)
        {
            // The dialog is shown through Invoke on the UI thread. The calling thread waits until
            // the modal dialog closes and the page has been notified.
            Invoke(new Action<string, string>(ShowWXBindDialog), strSiteID, strUserId);
        }

        /// <summary>
        /// Closing the dialog with OK reports wxBindSuccess. Any other result reports
        /// verifyCallback with result false and a cancellation message, so the page always receives
        /// exactly one of the two callbacks.
        /// </summary>
        private void ShowWXBindDialog(string strSiteID, string strUserId)
        {
            frmSwtVerifyFrm bindForm = new frmSwtVerifyFrm(true, strSiteID, strUserId, "", false);
            if (bindForm.ShowDialog(this) == DialogResult.OK)
            {
                ExecuteJavascript("webViewJscriptObj.wxBindSuccess();");
                return;
            }
            JObject result = new JObject();
            result["result"] = false;
            result["msg"] = "微信绑定已取消";
            // result.ToString() is indented JSON, which is still a valid object literal when
            // placed inside the script call.
            ExecuteJavascript("webViewJscriptObj.verifyCallback(" + result.ToString() + ");");
        }
        #endregion

        #region ShowVerify
        public void ShowVerify(string siteid, string userid, string adminmobile)
        {
            Invoke(new Action<string, string, string>(ShowVerifyDialog), siteid, userid, adminmobile);
        }

        private void ShowVerifyDialog(string siteid, string userid, string adminmobile)
        {
            frmSwtVerifyFrm verifyForm = new frmSwtVerifyFrm(false, siteid, userid, adminmobile, false);
            if (verifyForm.ShowDialog(this) == DialogResult.OK)
            {
                // The token is passed as a quoted JSON string. The nickname is URL-encoded
                // instead, so the page must decode it. For example, a space arrives as "+".
                ExecuteJavascript("webViewJscriptObj.verifySuccess(" + JsonConvert.ToString(verifyForm.OAuthToken ?? "") + ",\"" + HttpUtility.UrlEncode(verifyForm.NickName) + "\");");
                return;
            }
            JObject result = new JObject();
            result.Add("result", false);
            result.Add("msg", "验证已取消");
            ExecuteJavascript("webViewJscriptObj.verifyCallback(" + result.ToString() + ");");
        }

        #endregion

        #region Form events.
        /// <summary>
        /// If no account user id is set when the window closes, no login completed, and the whole
        /// application exits rather than leaving a process with no window.
        /// </summary>
        private void frmLogin_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (string.IsNullOrEmpty(EllaTec.Codes.Pool.AsApplication.UserInfo.AccountUserID))
            {
                EllaTec.Codes.Pool.AsApplication.Exit();
            }
        }

        private void frmLogin_Move(object sender, EventArgs e)
        {
            try
            {
                // Per-monitor relayout happens only when the DPI awareness setting is 2 and the
                // process is actually running DPI-aware. Otherwise the window keeps its size while
                // it is moved.
                if (EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.GlobalParaSetting_DpiAwareness == 2 && EllaTec.Codes.Common.ScreenLayout.MonitorUtil.IsRuntimeDpiAwareness())
                {
                    Screen screen = Screen.FromControl(this);
                    // Device names are compared, so moves within one monitor do nothing. Only
                    // crossing to a different display applies a new layout.
                    if (screen.DeviceName != this.TjWojqFY5A.DeviceName)
                    {
                        ApplyScreenLayout(screen);
                        // The new monitor is recorded after the layout is applied, so the next
                        // move is compared against the display the window is now on.
                        this.TjWojqFY5A = screen;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "窗口移动处理异常");
            }
        }

        /// <summary>
        /// This sets the saved window size and browser zoom level for the given monitor. A monitor
        /// missing from the table makes the dictionary indexer throw KeyNotFoundException. That
        /// exception is logged, and size and zoom stay as they were.
        /// </summary>
        private void ApplyScreenLayout(Screen screen)
        {
            try
            {
                FormLayoutInfo matchinfo = this.fCcoHimiCh[screen.DeviceName];
                if (matchinfo != null)
                {
                    this.Size = new System.Drawing.Size(matchinfo.FormWidth, matchinfo.FormHeight);
                    // The zoom is set only while the browser control is alive. During teardown the
                    // size change still applies but the zoom is skipped.
                    if (this.Chromium != null && !this.Chromium.IsDisposed)
                    {
                        this.Chromium.BrowserHost.ZoomLevel = matchinfo.CefZoomLevel;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "应用屏幕布局异常");
            }
        }

        /// <summary>
        /// This is true when the monitor has the same device name as the display the window was
        /// last laid out for.
        /// </summary>
        private bool IsCurrentMonitor(MonitorInfo monitor)
        {
            return monitor.DeviceName == this.TjWojqFY5A.DeviceName;
        }

        private bool IsOtherMonitor(MonitorInfo monitor)
        {
            return monitor.DeviceName != this.TjWojqFY5A.DeviceName;
        }

        #endregion

        #region JavaScript Bind Cef v90

        /// <summary>
        /// The zoom comes from the first layout the dictionary enumerates, not from the current
        /// monitor. NotifyScreenInfoChanged makes the browser re-read screen metrics after the
        /// change.
        /// </summary>
        private void JsResetZoom(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (this.fCcoHimiCh != null && this.fCcoHimiCh.Count > 0)
                {
                    KeyValuePair<string, FormLayoutInfo> firstLayout = this.fCcoHimiCh.FirstOrDefault();
                    FormLayoutInfo layoutInfo = firstLayout.Value;
                    if (layoutInfo != null && this.Chromium != null && this.Chromium.BrowserHost != null)
                    {
                        this.Chromium.BrowserHost.ZoomLevel = layoutInfo.CefZoomLevel;
                        this.Chromium.BrowserHost.NotifyScreenInfoChanged();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "重置缩放异常");
            }
        }

        /// <summary>
        /// The page passes a scale factor as a string, which is turned into a browser zoom level:
        /// log of the factor in base 1.2. For example, "1.44" gives c = 144 and d =
        /// log(1.44)/log(1.2) = 2. "1" gives 0, the default zoom. Any argument count other than one
        /// is ignored.
        /// </summary>
        private void JsSetZoom(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            double c = 0;
            double d = 0;
            if (e.Arguments.Length == 1)
            {
                c = BelnoRix.ToDouble(e.Arguments[0].StringValue) * 100;
                d = Math.Log(c / 100.0) / Math.Log(1.2);
                if (this.Chromium == null || this.Chromium.IsDisposed)
                {
                    return;
                }
                this.Chromium.BrowserHost.ZoomLevel = d;
                this.Chromium.BrowserHost.NotifyScreenInfoChanged();
            }
        }

        /// <summary>
        /// The handler acts only with exactly three arguments: code, name and message. Code 1000
        /// forwards the name as a JSON string and the message URL-encoded to the page's
        /// showerrorinfo. Codes 1001 to 1005 are only logged, under three grouped labels. Any other
        /// code is silently ignored.
        /// </summary>
        private void JsShowErrorInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            int type1 = 0;
            string name1 = "";
            string message1 = "";
            if (e.Arguments.Length == 3)
            {
                type1 = BelnoRix.ToInt(e.Arguments[0].StringValue);
                name1 = (string)e.Arguments[1].StringValue;
                message1 = (string)e.Arguments[2].StringValue;
                if (type1 == 1000)
                {
                    EllaTec.Codes.Common.ErrorLog.AddLog("内置Web：显示错误信息");
                    ExecuteJavascript("webViewJscriptObj.showerrorinfo(" + JsonConvert.ToString(name1 ?? "") + ",\"" + HttpUtility.UrlEncode(message1) + "\");");
                }
                else
                {
                    switch (type1)
                    {
                        case 1001:
                        case 1005:
                            EllaTec.Codes.Common.ErrorLog.AddLog(string.Format("内置Web1：{0}", type1));
                            break;
                        case 1002:
                            EllaTec.Codes.Common.ErrorLog.AddLog(string.Format("内置Web11：{0}", type1));
                            break;
                        case 1003:
                        case 1004:
                            EllaTec.Codes.Common.ErrorLog.AddLog(string.Format("内置Web12：{0}", type1));
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// This logs the request, then asks the page to clear its remembered account through
        /// logoutOpt.clearAccount.
        /// </summary>
        private void JsClearAccount(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            EllaTec.Codes.Common.ErrorLog.AddLog("内置Web，清除记录");
            ExecuteJavascript("logoutOpt.clearAccount()");
        }
        /// <summary>
        /// JsAction1 and JsAction4 both end in the page's refresh function. JsAction2 and JsAction3
        /// call the page's callback2 and callback3.
        /// </summary>
        private void JsAction1(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            EllaTec.Codes.Common.ErrorLog.AddLog("内置Web，回调操作1");
            ExecuteJavascript("webViewJscriptObj.refresh();");
        }

        private void JsAction2(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            EllaTec.Codes.Common.ErrorLog.AddLog("内置Web，回调操作2");
            ExecuteJavascript("webViewJscriptObj.callback2();");
        }

        private void JsAction3(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            EllaTec.Codes.Common.ErrorLog.AddLog("内置Web，回调操作3");
            ExecuteJavascript("webViewJscriptObj.callback3();");
        }

        private void JsAction4(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            EllaTec.Codes.Common.ErrorLog.AddLog("内置Web，回调操作4");
            ExecuteJavascript("webViewJscriptObj.refresh();");
        }
        #endregion

        /// <summary>
        /// The designer component container is disposed only on an explicit Dispose call. The base
        /// form then releases the browser and window resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.kJ2TbkZELv != null)
                {
                    this.kJ2TbkZELv.Dispose();
                }
            }

            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLogin));
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(616, 684);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "登录";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmLogin_FormClosed);
            this.Move += new System.EventHandler(this.frmLogin_Move);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
