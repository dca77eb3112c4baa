// ImportFromDLL (SendMessage/FindWindow/SetForegroundWindow and COPYDATASTRUCT) stands in part 004 (CymeRia, referenced).
using ImportFromDLL = CymeRia.Code.ImportFromDLL;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Bal;
using EllaTec.Codes.Bal;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Enum;
using EllaTec.Properties;

namespace EllaTec
{
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// Owns the tray icon, the tray menu and the three timers, because each is created with
        /// this container, so disposing the container disposes them all.
        /// </summary>
        private IContainer components = null;
        private NotifyIcon niTray;
        private ContextMenuStrip trayMenu;
        private ToolStripMenuItem menuItem1;
        private ToolStripMenuItem menuItem2;
        private ToolStripMenuItem menuItem3;
        private ToolStripMenuItem menuItem4;
        private ToolStripMenuItem menuItem5;
        private ToolStripMenuItem menuItem6;
        private ToolStripSeparator separator1;
        private ToolStripSeparator separator2;
        private ToolStripSeparator separator3;
        /// <summary>
        /// Ticks every 500 ms into niTrayFlashTimer_Tick.
        /// </summary>
        private Timer niTrayFlashTimer;
        /// <summary>
        /// Ticks every 5000 ms (5 s) into Timer_SwtRecordSync_Tick.
        /// </summary>
        private Timer timer2;
        /// <summary>
        /// Ticks every 300000 ms, which is 5 minutes, into syncTimer_Tick.
        /// </summary>
        private Timer timer3;

        /// <summary>
        /// When true, OnToggleMaximize puts the window back to restoreSize and restoreLocation
        /// instead of calling SetMax.
        /// </summary>
        private bool isMaximized;
        private Size restoreSize;
        private Point restoreLocation;
        /// <summary>
        /// The state ActivateMainWindow restores when the window is minimized; it starts as Normal.
        /// </summary>
        private FormWindowState lastWindowState = FormWindowState.Normal;
        private bool beLoaded;
        private int lastMinute = -1;
        private IDisposable closingResource;
        // The monitor the window was last laid out for (frmMain_LocationChanged).
        private Screen currentScreen;
        private frmGuestsWaitTimeoutNotice destoryform;

        // The page objects; each is put on the page under its class name.
        private CefAsyncHome cefAsyncHome;
        private CefAsyncTalk cefAsyncTalk;
        private CefAsyncTalkTree cefAsyncTalkTree;
        private CefAsyncQuick cefAsyncQuick;
        private CefAsyncAccounts cefAsyncAccounts;
        private CefAsyncCustom cefAsyncCustom;

        /// <summary>
        /// Loaded as the last step of the constructor, after every page function and object has
        /// been registered.
        /// </summary>
        private const string MainPageUrl = "file:///HtmlUI/docking/demo/main.htm";

        /// <summary>
        /// 74 is 0x4A, the Windows message number of WM_COPYDATA.
        /// </summary>
        private const int WM_COPYDATA = 74;

        private delegate void DelegateShowWindow();
        private delegate void DelegateShowNitTrayMenuCurrentState(int state);
        private delegate void DelegateSetTrayIcon();
        private delegate void DelegateNiTrayFlash();
        private delegate void DelegateShowNotification(int showballoon_timeout, string content);
        private delegate void DelegateStartFlashWindow(Form form, int count, int timeout);

        /// <summary>
        /// Puts the normal tray icon back (the one the flash timer leaves when it stops).
        /// </summary>
        private void SetTrayIconEvent()
        {
            this.niTray.Icon = Resources.notify;
        }

        public frmMain()
        {
            // Runs first so the tray icon, menu and timers exist before any handler can use them;
            // the starting screen is taken from where the form is created.
            this.InitializeComponent();
            this.currentScreen = Screen.FromControl(this);
            // Each AddFunction puts a function of the given name on the page's global object, and
            // its Execute handler runs when the page calls it. All of these are added before
            // LoadUrl, so the page finds them when it first runs.
            base.GlobalObject.AddFunction("callH5GetOSisWin10").Execute += this.callH5GetOSisWin10;
            base.GlobalObject.AddFunction("callH5GetScreenLayout").Execute += this.callH5GetScreenLayout;
            base.GlobalObject.AddFunction("callI").Execute += this.callI;
            base.GlobalObject.AddFunction("callI1").Execute += this.callI1;
            base.GlobalObject.AddFunction("callI2").Execute += this.callI2;
            base.GlobalObject.AddFunction("OnToggleMaximize").Execute += this.OnToggleMaximize;
            base.GlobalObject.AddFunction("AlertGuestsTimeout").Execute += this.AlertGuestsTimeout;
            // The [ApiMethod] methods of frmMain.12 read their values as properties of one object:
            // the page's arguments are handed over in that shape.
            base.GlobalObject.AddFunction("SendOthersTemplate").Execute += (sender, e) =>
                this.SendOthersTemplate(new { nid = e.Arguments.Length > 0 ? e.Arguments[0].StringValue : "", data = e.Arguments.Length > 1 ? e.Arguments[1].StringValue : "" });
            base.GlobalObject.AddFunction("CpCidToClipboard").Execute += (sender, e) =>
                this.CpCidToClipboard(new { cid = e.Arguments.Length > 0 ? e.Arguments[0].StringValue : "" });
            // the update kit (frmMain.12: _UpdateKit(Url, GUID, Model)) was put on the page by nothing
            base.GlobalObject.AddFunction("_UpdateKit").Execute += (sender, e) =>
                this._UpdateKit(e.Arguments.Length > 0 ? e.Arguments[0].StringValue : "", e.Arguments.Length > 1 ? e.Arguments[1].StringValue : "", e.Arguments.Length > 2 ? e.Arguments[2].StringValue : "");
            // Runs callUDinitSDK for each resource response the browser receives.
            base.RequestHandler.OnResourceResponse += this.callUDinitSDK;
            base.ContextMenuHandler.OnBeforeContextMenu += this.Browser_OnBeforeContextMenu;
            base.ContextMenuHandler.OnContextMenuCommand += this.OnBrowserContextMenuCommand;

            // Each page object gets this form as its owner and is then added to the global object
            // under its class name.
            this.cefAsyncHome = new CefAsyncHome(this);
            this.cefAsyncTalk = new CefAsyncTalk(this);
            this.cefAsyncTalkTree = new CefAsyncTalkTree(this);
            this.cefAsyncQuick = new CefAsyncQuick(this);
            this.cefAsyncAccounts = new CefAsyncAccounts(this);
            this.cefAsyncCustom = new CefAsyncCustom(this);
            base.GlobalObject.Add("CefAsyncHome", this.cefAsyncHome);
            base.GlobalObject.Add("CefAsyncTalk", this.cefAsyncTalk);
            base.GlobalObject.Add("CefAsyncTalkTree", this.cefAsyncTalkTree);
            base.GlobalObject.Add("CefAsyncQuick", this.cefAsyncQuick);
            base.GlobalObject.Add("CefAsyncAccounts", this.cefAsyncAccounts);
            base.GlobalObject.Add("CefAsyncCustom", this.cefAsyncCustom);
            base.LoadUrl(MainPageUrl);
        }

        /// <summary>
        /// The programs that EllaTec starts answer with WM_COPYDATA: a ProcessMessage
        /// ({msgtype, msgtext, sendid}) as URL-encoded JSON, encrypted with the key "EllaTec".
        /// The page takes it, as it takes the other IPC events, in frame jsCallNet; DoPartsMessage (frmMain.PartsTalk)
        /// acts on the part's request.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // WM_COPYDATA is handled here and is never passed on to the base form.
            if (m.Msg == WM_COPYDATA)
            {
                try
                {
                    // Marshals the COPYDATASTRUCT from the pointer carried in lParam.
                    ImportFromDLL.COPYDATASTRUCT cds = (ImportFromDLL.COPYDATASTRUCT)m.GetLParam(typeof(ImportFromDLL.COPYDATASTRUCT));
                    // The steps run in a fixed order: decrypt lpData, then URL-decode it, then
                    // parse the JSON. A failure at any step throws, and the catch below logs the
                    // exception and drops the message.
                    JObject message = JObject.Parse(HttpUtility.UrlDecode(LrPoint.DeString(cds.lpData, "EllaTec", EnumLrPointKey.OldSwtKey)));
                    // Formatting.None writes the JSON on one line, and that text serves directly
                    // as a JavaScript object literal argument.
                    this.ExecuteJavascript("NetTalk.DoIPCPreEvent(" + message.ToString(Formatting.None) + ")", "jsCallNet");
                    // The page is told first, then the same parsed object goes to DoPartsMessage.
                    this.DoPartsMessage(message);
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "frmMain WndProc");
                }
                // Returns even after a failure, so the base WndProc never sees a WM_COPYDATA.
                return;
            }
            // Every other message goes to the standard form handling.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Builds the tray icon with its nine-entry menu, in which all six items share
        /// MenuItem_Click, and sets up the three timers. The form starts maximized and centred,
        /// with a minimum size of 806 by 445, and its load, show, size, location and closing events
        /// are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
            this.niTray = new NotifyIcon(this.components);
            this.trayMenu = new ContextMenuStrip(this.components);
            this.menuItem1 = new ToolStripMenuItem();
            this.menuItem2 = new ToolStripMenuItem();
            this.menuItem3 = new ToolStripMenuItem();
            this.separator1 = new ToolStripSeparator();
            this.menuItem4 = new ToolStripMenuItem();
            this.separator2 = new ToolStripSeparator();
            this.menuItem5 = new ToolStripMenuItem();
            this.separator3 = new ToolStripSeparator();
            this.menuItem6 = new ToolStripMenuItem();
            this.niTrayFlashTimer = new Timer(this.components);
            this.timer2 = new Timer(this.components);
            this.timer3 = new Timer(this.components);
            this.trayMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.niTray.ContextMenuStrip = this.trayMenu;
            this.niTray.Icon = (Icon)resources.GetObject("notifyIcon.Icon");
            this.niTray.Text = "Main";
            this.niTray.MouseUp += new MouseEventHandler(this.niTray_MouseUp);
            this.niTray.MouseDoubleClick += new MouseEventHandler(this.niTray_MouseDoubleClick);
            // 
            // trayMenu
            // 
            this.trayMenu.ImageScalingSize = new Size(15, 15);
            this.trayMenu.Items.AddRange(new ToolStripItem[] {
                this.menuItem1,
                this.menuItem2,
                this.menuItem3,
                this.separator1,
                this.menuItem4,
                this.separator2,
                this.menuItem5,
                this.separator3,
                this.menuItem6});
            this.trayMenu.Name = "trayMenu";
            this.trayMenu.Size = new Size(101, 154);
            // 
            // menuItem1
            // 
            this.menuItem1.Image = Resources.menuItem1;
            this.menuItem1.Name = "menuItem1";
            this.menuItem1.Size = new Size(100, 22);
            this.menuItem1.Tag = "menuItem1";
            this.menuItem1.Text = "menuItem1";
            this.menuItem1.Click += new EventHandler(this.MenuItem_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Image = Resources.menuItem2;
            this.menuItem2.Name = "menuItem2";
            this.menuItem2.Size = new Size(100, 22);
            this.menuItem2.Tag = "menuItem2";
            this.menuItem2.Text = "menuItem2";
            this.menuItem2.Click += new EventHandler(this.MenuItem_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Image = Resources.menuItem3;
            this.menuItem3.Name = "menuItem3";
            this.menuItem3.Size = new Size(100, 22);
            this.menuItem3.Tag = "menuItem3";
            this.menuItem3.Text = "menuItem3";
            this.menuItem3.Click += new EventHandler(this.MenuItem_Click);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            this.separator1.Size = new Size(97, 6);
            // 
            // menuItem4
            // 
            this.menuItem4.Image = (Image)resources.GetObject("menuItem4.Image");
            this.menuItem4.Name = "menuItem4";
            this.menuItem4.Size = new Size(100, 22);
            this.menuItem4.Text = "menuItem4";
            this.menuItem4.ToolTipText = "menuItem4";
            this.menuItem4.Click += new EventHandler(this.MenuItem_Click);
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            this.separator2.Size = new Size(97, 6);
            // 
            // menuItem5
            // 
            this.menuItem5.Image = Resources.menuItem5;
            this.menuItem5.Name = "menuItem5";
            this.menuItem5.Size = new Size(100, 22);
            this.menuItem5.Tag = "menuItem5";
            this.menuItem5.Text = "menuItem5";
            this.menuItem5.Click += new EventHandler(this.MenuItem_Click);
            // 
            // separator3
            // 
            this.separator3.Name = "separator3";
            this.separator3.Size = new Size(97, 6);
            // 
            // menuItem6
            // 
            this.menuItem6.Image = Resources.menuItem6;
            this.menuItem6.Name = "menuItem6";
            this.menuItem6.Size = new Size(100, 22);
            this.menuItem6.Tag = "menuItem6";
            this.menuItem6.Text = "menuItem6";
            this.menuItem6.Click += new EventHandler(this.MenuItem_Click);
            // 
            // niTrayFlashTimer
            // 
            this.niTrayFlashTimer.Interval = 500;
            this.niTrayFlashTimer.Tick += new EventHandler(this.niTrayFlashTimer_Tick);
            // 
            // timer2
            // 
            this.timer2.Interval = 5000;
            this.timer2.Tick += new EventHandler(this.Timer_SwtRecordSync_Tick);
            // 
            // timer3
            // 
            this.timer3.Interval = 300000;
            this.timer3.Tick += new EventHandler(this.syncTimer_Tick);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(896, 474);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(2);
            this.MinimumSize = new Size(806, 445);
            this.Name = "frmMain";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Main";
            this.WindowState = FormWindowState.Maximized;
            this.FormClosing += new FormClosingEventHandler(this.frmMain_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new EventHandler(this.frmMain_Load);
            this.Shown += new EventHandler(this.frmMain_Shown);
            this.SizeChanged += new EventHandler(this.frmMain_SizeChanged);
            this.LocationChanged += new EventHandler(this.frmMain_LocationChanged);
            this.trayMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region others

        /// <summary>
        /// Posts a text message to the main page (as a web view's PostWebMessageAsString does): the
        /// page takes it with its "message" listener, e.g. "url-AsyncResult:{...}" from the
        /// launchers of CefAsyncHome.9.
        /// </summary>
        public void PostMessage(string message)
        {
            // JsonConvert.ToString turns the text into a quoted, escaped JavaScript string, so a"b
            // becomes "a\"b" and quotes or line breaks cannot break the script; '*' allows any
            // target origin.
            this.ExecuteJavascript("window.postMessage(" + JsonConvert.ToString(message) + ", '*');");
        }

        /// <summary>
        /// Brings the window of a helper program that is already running (AppSendParaUtil) to the
        /// front: restored (SW_RESTORE) when show is true, hidden (SW_HIDE) otherwise.
        /// </summary>
        public void ShowOtherAppWindow(IntPtr handle, bool show)
        {
            // The window is brought to the foreground only when it is shown, not when it is
            // hidden.
            ImportFromDLL.ShowWindowAsync(handle, show ? 9 : 0);
            if (show)
            {
                ImportFromDLL.SetForegroundWindow(handle);
            }
        }

        /// <summary>
        /// The client user group of the signed-in agent, which the launchers hand to ZenteTo and
        /// ObdaNor as "ugid": the account's site, user and relation key.
        /// </summary>
        public JObject GetUserGroupInfoJobj()
        {
            // Each of the three values is read from AsApplication.UserInfo at the time of the
            // call.
            JObject group = new JObject();
            group["AccountSiteID"] = AsApplication.UserInfo.AccountSiteID;
            group["AccountUserID"] = AsApplication.UserInfo.AccountUserID;
            group["AccountRelationKey"] = AsApplication.UserInfo.AccountRelationKey;
            return group;
        }

        /// <summary>
        /// Called before the debug window (CacheTest) opens from the right-click menu: the cached
        /// chat list it shows is read as it is, so only the opening is written to the log.
        /// </summary>
        private void PrepareDebugForm()
        {
            // The log line carries the count returned by GetCountAll.
            ErrorLog.AddLog("DebugForm: CacheTest " + AsApplication.ChatList.GetCountAll());
        }


        void OnToggleMaximize(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool isMax = isMaximized;
            // When the window is already maximized, the flag is cleared and the saved size and
            // location are set back; otherwise SetMax does the maximizing.
            if (isMax)
            {
                isMaximized = false;
                this.Size = restoreSize;
                this.Location = restoreLocation;
                return;
            }
            else
            {
                SetMax();
            }
        }

        void ActivateMainWindow()
        {
            // The window is only un-minimized here, back to lastWindowState; any other state is
            // left as it is.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = lastWindowState;
            }

            // Setting TopMost on and then straight off raises the window above the others without
            // leaving it topmost, and this is done only when the form lacks focus.
            if (!this.Focused)
            {
                this.TopMost = true;
                this.TopMost = false;
            }
            // Uses the process's main window handle, not this form's Handle.
            ImportFromDLL.SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
            this.Visible = true;
        }

        void SetMenuVisibility(int a)
        {
            // All three items are shown first, then at most one is hidden. For example, a = 3
            // hides menuItem1, 2 hides menuItem2 and 1 hides menuItem3, while any other value
            // leaves all three visible.
            menuItem1.Visible = menuItem2.Visible = menuItem3.Visible = true;
            if (a == 3)
            {
                menuItem1.Visible = false;
            }
            else if (a == 2)
            {
                menuItem2.Visible = false;
            }
            else if (a == 1)
            {
                menuItem3.Visible = false;
            }
        }

        #endregion
    }
}
