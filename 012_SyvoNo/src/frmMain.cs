/*
 * Hosts a Chromium settings page in a WinForms window and exchanges JSON messages with other
 * processes through WM_COPYDATA. When shown, it announces itself with "openappcallback" and asks
 * for the operators state. Replies arrive in WndProc: "GetOperatorsCallBack" fills
 * LRPara.OPERATORS, "GetNewSnCallBack" fills LRPara.SN, and any other action carrying this process
 * name is forwarded to the page's IframeCallBackFromLR function. Closing sends "closeappcallback",
 * and resizing reports the window state to the page.
 */
using ObdaNor;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Web;

using Net.HtmlUI;

using Chromium;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace SyvoNo
{
    public class frmMain : HtmlUIForm, System.Web.SessionState.IRequiresSessionState
    {
        private System.ComponentModel.IContainer components = null;

        // The page and its objects: the settings page from the embedded scheme, with the bridge on it.
        public frmMain()
            : base("embedded://syvono/index.html")
        {
            InitializeComponent();
            // Exposes the bridge to page script under the name FrmJavaScriptFun; the bridge holds
            // a reference to this form.
            GlobalObject.Add("FrmJavaScriptFun", new FrmJavaScriptFun(this));
        }

        //重写WndProc函数，接受进程间消息
        protected override void WndProc(ref Message m)
        {
            const int WM_COPYDATA = 0x4A;

            switch (m.Msg)
            {
                case WM_COPYDATA:
                    try
                    {
                        // The payload goes through three steps in order: LRPoint.DeString on
                        // lpData, keyed by the process name, then URL decoding, then JSON parsing.
                        // Any failure drops the message after logging it.
                        ImportFromDLL.COPYDATASTRUCT mystr = (ImportFromDLL.COPYDATASTRUCT)m.GetLParam(typeof(ImportFromDLL.COPYDATASTRUCT));
                        string strText = LRPoint.DeString(mystr.lpData, SystemPara.ProcessName, EnumLrPointKey.NewSwtKey);
                        strText = HttpUtility.UrlDecode(strText);
                        JObject jsonMessage = JObject.Parse(strText);

                        // Messages whose msgtype differs from SystemPara.ProcessName are ignored.
                        // A missing msgtype key throws, and the catch logs it.
                        bool isOwerMessage = jsonMessage["msgtype"].ToString() == SystemPara.ProcessName;//来自本系统的消息
                        if (isOwerMessage)
                        {
                            var jsonbody = JObject.Parse(jsonMessage["msgtext"].ToString());
                            // Only these two exact, case-sensitive action names update shared
                            // LRPara state. Their text field is itself a JSON string, so it is
                            // parsed a second time.
                            bool isCallback = (jsonbody["action"].ToString().Equals("GetNewSnCallBack"));
                            bool isget = (jsonbody["action"].ToString().Equals("GetOperatorsCallBack"));
                            if (isget)
                            {
                                var jsonResult = JObject.Parse(jsonbody["text"].ToString());
                                LRPara.OPERATORS = jsonResult["operators"].ToString();
                            }
                            else if (isCallback)
                            {
                                var jsonResult = JObject.Parse(jsonbody["text"].ToString());

                                LRPara.SN = jsonResult["sn"].ToString();
                            }
                            else
                            {
                                // Any other action passes the whole body to the page function as a
                                // literal argument, serialized on one line.
                                ExecuteJavascript("IframeCallBackFromLR(" + jsonbody.ToString(Newtonsoft.Json.Formatting.None) + ")");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MyDeBug.debug("frmSetting-WndProc:" + ex.Message);
                    }
                    // WM_COPYDATA returns here without calling base.WndProc, so the default
                    // handling never sees it.
                    return;
                default:
                    break;
            }
            // Per the existing note, this addresses the WM_MOVE position offset under DPI scaling.
            // The null check skips moves that happen before the browser host exists.
            if (m.Msg == 0x0003)//DPI拉伸后WM_MOVE位置偏移问题修复
            {
                if (this.Chromium.BrowserHost != null)
                {
                    this.Chromium.BrowserHost.NotifyMoveOrResizeStarted();
                }
            }
            try
            {
                // Exceptions from the base handling are logged and swallowed, so they do not
                // propagate out of the window procedure.
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("WndProc" + ex.ToString());
            }

        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            NotificationEllaTec("closeappcallback");
        }
        //通知自身并传递给ZooS
        private void NotificationEllaTec(string strAction)
        {
            try
            {
                JObject jsonForMain = new JObject();
                jsonForMain["action"] = strAction;
                JObject jo = new JObject();
                jo.Add("siteid", LRPara.SITEID);
                jo.Add("userid", LRPara.USERID);
                jo.Add("appname", "SyvoNo");
                // formid is the main window handle cast to int, and sendid below carries the same
                // handle as text. Both identify this window to the receiver.
                jo.Add("formid", (int)Process.GetCurrentProcess().MainWindowHandle);
                jsonForMain["text"] = jo.ToString(Newtonsoft.Json.Formatting.None);
                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SyvoNo";
                pm.msgtext = JsonConvert.SerializeObject(jsonForMain);
                pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                SendProcessMessage.Send(pm);     
            }
            catch (Exception ex)
            {
                // Send errors are only logged, so closing or showing the form continues.
                MyDeBug.debug("SyvoNo-frmMain:" + ex.ToString());
            }
        }

        private void frmMain_Shown(object sender, EventArgs e)
        {
            NotificationEllaTec("openappcallback");
            JObject jsonForMain = new JObject();
            jsonForMain["action"] = "getoperatorsstate";
            JObject jo = new JObject();
            jo.Add("siteid", LRPara.SITEID);
            jo.Add("userid", LRPara.USERID);
            jsonForMain["text"] = jo.ToString(Newtonsoft.Json.Formatting.None);

            ProcessMessage pm = new ProcessMessage();
            pm.msgtype = "SyvoNo";
            pm.msgtext = JsonConvert.SerializeObject(jsonForMain);
            pm.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
            // callbackfunction names the reply action, which is matched by the
            // GetOperatorsCallBack branch in WndProc.
            pm.callbackfunction = "GetOperatorsCallBack";
            SendProcessMessage.Send(pm);
            bool isDebug = LRPara.isDebugMode;
            // In debug mode, the developer tools open after both requests have been sent.
            if (isDebug)
                this.ShowDevTools();
        }

        private void frmMain_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Passes the state name, for example 'Maximized', as a quoted string to the page's
                // WindowStateChanged. Any error is ignored.
                ExecuteJavascript("WindowStateChanged('" + this.WindowState.ToString() + "')");
            }
            catch { }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // Sets the title to the site id followed by the settings label, replacing the title
            // set in InitializeComponent.
            this.Text = LRPara.SITEID + " 设置";
        }

        /// Clean up any resources being used.
        protected override void
        Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1038, 594);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MinimumSize = new System.Drawing.Size(1060, 650);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "设置";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.SizeChanged += new System.EventHandler(this.frmMain_SizeChanged);
            this.ResumeLayout(false);

        }
    }
}
