/*
 * Shows a local HTML page in an embedded Chromium view where an admin phone receives a login SMS
 * code and confirms it, and reports the outcome through the form's DialogResult. The page's
 * buttons call functions registered in the constructor. Sending and checking call the server on a
 * pool thread, then use BeginInvoke to return to the form's UI thread before running page script
 * or setting the result. SiteID, UserId and AdminPhone must be set before either call, since both
 * server requests read them. After a successful check, the caller reads OAuthToken and NickName
 * once the dialog closes.
 */
using Chromium.Event;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;

namespace EllaTec
{
    public class frmSmsCheck : HtmlUIForm
    {
        public string SiteID { get; set; }
        public string UserId { get; set; }
        public string AdminPhone { get; set; }
        /// <summary>
        /// Filled only by a successful check, with the server's errormsg text.
        /// </summary>
        public string OAuthToken { get; set; }
        public string NickName { get; set; }

        public frmSmsCheck()
        {
            this.InitializeComponent();
            // The page's buttons call these functions; the phone, site and user are set by the
            // caller before the dialog is shown.
            base.GlobalObject.AddFunction("btnPhone").Execute += this.btnPhone_Click;
            base.GlobalObject.AddFunction("btnVisit").Execute += this.btnVisit_Click;
            base.GlobalObject.AddFunction("btnVerify").Execute += this.btnVerify_Click;
            base.GlobalObject.AddFunction("btnCancel").Execute += this.btnCancel_Click;
            base.ContextMenuHandler.OnBeforeContextMenu += this.MenuModelHtmlUIForm_ContextMenu_OnBeforeContextMenu;
            base.ContextMenuHandler.OnContextMenuCommand += this.MenuModelHtmlUIForm_ContextMenu_OnContextMenuCommand;
            // Loaded after the functions are registered, so the page's script can call them.
            base.LoadUrl(SmsCheckPageUrl);
        }

        private void btnPhone_Click(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // Returns the admin phone with a trailing semicolon, e.g. "123" gives "123;".
            c.SetReturnValue(CfrV8Value.CreateString(PhonePrefix + this.AdminPhone + PhoneSuffix));
        }

        private void btnVisit_Click(object a, CfrV8HandlerExecuteEventArgs c)
        {
            try
            {
                // Runs Visit on a thread-pool thread so the page call returns without waiting for
                // the server; the catch sees only failures in starting it.
                new Action(this.Visit).BeginInvoke(null, null);
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "frmSmsCheck-btnVisit_Click");
            }
        }

        private void btnVerify_Click(object a, CfrV8HandlerExecuteEventArgs c)
        {
            try
            {
                // The page passes the typed code as its first argument; with no argument, the
                // indexing throws and the catch below logs it.
                string vcode = c.Arguments[0].StringValue;
                new Action(delegate ()
                {
                    JObject joRes = DaoSwtServer.CheckLoginSmsCode(this.AdminPhone, this.SiteID, this.UserId, vcode);
                    int code = CheckDataUtil.Check_Int(joRes["errorno"]);
                    string msg = string.Empty;
                    this.BeginInvoke(new Action(delegate ()
                    {
                        code = CheckDataUtil.Check_Int(joRes["errorno"]);
                        if (joRes["errormsg"] != null)
                        {
                            msg = joRes["errormsg"].ToString();
                        }
                        // Errorno 0 means the code was accepted; errormsg then carries the token,
                        // and setting DialogResult closes the modal dialog.
                        if (code == 0)
                        {
                            this.OAuthToken = msg;
                            this.NickName = DefaultNickName;
                            this.DialogResult = DialogResult.OK;
                            return;
                        }
                        // Joins code and encoded message with "','" so the notice format yields
                        // two quoted script arguments, e.g. code 2 with msg Invalid gives
                        // showVerifyNotice('2','Invalid');. The comparisons below use the raw msg,
                        // not the encoded one.
                        string info = code.ToString() + ScriptArgSeparator + HttpUtility.JavaScriptStringEncode(msg);
                        // The checks run in a different order than in Visit, and "OK" with a
                        // nonzero code is handled like "Error" here. The seven format constants
                        // hold the same text, so the branch only decides which constant is used.
                        if (string.Compare(ServerMsgD, msg) == 0)
                        {
                            this.ExecuteJavascript(VerifyScriptPrefix + string.Format(NoticeFormat5, info) + ScriptSuffix);
                        }
                        else if (string.Compare(ServerMsgC, msg) == 0 || string.Compare(ServerMsgB, msg) == 0)
                        {
                            this.ExecuteJavascript(VerifyScriptPrefix + string.Format(NoticeFormat6, info) + ScriptSuffix);
                        }
                        else if (string.Compare(ServerMsgA, msg) == 0)
                        {
                            this.ExecuteJavascript(VerifyScriptPrefix + string.Format(NoticeFormat1, info) + ScriptSuffix);
                        }
                        else
                        {
                            this.ExecuteJavascript(VerifyScriptPrefix + string.Format(NoticeFormat7, info) + ScriptSuffix);
                        }
                    }));
                }).BeginInvoke(null, null);
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "frmSmsCheck-btnVerify_Click");
            }
        }

        private void btnCancel_Click(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // Closes the dialog with Cancel; OAuthToken and NickName stay as they were.
            base.DialogResult = DialogResult.Cancel;
        }

        private void MenuModelHtmlUIForm_ContextMenu_OnBeforeContextMenu(object a, CfxOnBeforeContextMenuEventArgs c)
        {
            // Clearing Chromium's default items leaves the menu empty outside debug mode; 100000
            // is this form's own command id, matched in the command handler below.
            c.Model.Clear();
            bool isDebug = SystemPara.IsDebug;
            if (isDebug)
            {
                c.Model.AddItem(100000, "开发工具");
            }
        }

        private void MenuModelHtmlUIForm_ContextMenu_OnContextMenuCommand(object a, CfxOnContextMenuCommandEventArgs c)
        {
            if (100000 == c.CommandId)
            {
                // Only the debug item added above carries this id.
                base.ShowDevTools();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(523, 420);
            this.Name = "frmSmsCheck";
            this.Text = "frmSmsCheck";
            this.ResumeLayout(false);
        }

        private void Visit()
        {
            // The server call blocks this pool thread; BeginInvoke then moves the handling to the
            // form's UI thread before any script runs.
            JObject joRes = DaoSwtServer.SendLoginSmsCode(this.AdminPhone, this.SiteID, this.UserId);
            int code = CheckDataUtil.Check_Int(joRes["errorno"]);
            string msg = string.Empty;
            this.BeginInvoke(new Action(delegate ()
            {
                // Errorno 0 means the code was sent; the page's smsSent function takes over and
                // errormsg is not read.
                if (code == 0)
                {
                    this.ExecuteJavascript(SendOkScript);
                    return;
                }
                if (joRes["errormsg"] != null)
                {
                    msg = joRes["errormsg"].ToString();
                }
                string info = code.ToString() + ScriptArgSeparator + HttpUtility.JavaScriptStringEncode(msg);
                // TimeOut and OK share the first format here, e.g. code 5 with msg OK gives
                // showSendNotice('5','OK');.
                if (string.Compare(ServerMsgA, msg) == 0 || string.Compare(ServerMsgB, msg) == 0)
                {
                    this.ExecuteJavascript(SendScriptPrefix + string.Format(NoticeFormat1, info) + ScriptSuffix);
                }
                else if (string.Compare(ServerMsgC, msg) == 0)
                {
                    this.ExecuteJavascript(SendScriptPrefix + string.Format(NoticeFormat2, info) + ScriptSuffix);
                }
                else if (string.Compare(ServerMsgD, msg) == 0)
                {
                    this.ExecuteJavascript(SendScriptPrefix + string.Format(NoticeFormat3, info) + ScriptSuffix);
                }
                else
                {
                    this.ExecuteJavascript(SendScriptPrefix + string.Format(NoticeFormat4, info) + ScriptSuffix);
                }
            }));
        }

        /// <summary>
        /// The page's script must define smsSent, showSendNotice and showVerifyNotice, which this
        /// form calls.
        /// </summary>
        private const string SmsCheckPageUrl = "file:///HtmlUI/docking/demo/smscheck.htm";

        private const string PhonePrefix = "";

        private const string PhoneSuffix = ";";

        private const string SendOkScript = "smsSent();";

        private const string SendScriptPrefix = "showSendNotice";

        private const string VerifyScriptPrefix = "showVerifyNotice";

        private const string ScriptSuffix = ";";

        /// <summary>
        /// Ends one quoted JavaScript string and starts the next, turning the single {0} in a
        /// notice format into two arguments.
        /// </summary>
        private const string ScriptArgSeparator = "','";

        /// <summary>
        /// The server message strings are compared exactly and case-sensitively against errormsg.
        /// </summary>
        private const string ServerMsgA = "TimeOut";

        private const string ServerMsgB = "OK";

        private const string ServerMsgC = "Error";

        private const string ServerMsgD = "Invalid";

        private const string NoticeFormat1 = "('{0}')";

        private const string NoticeFormat2 = "('{0}')";

        private const string NoticeFormat3 = "('{0}')";

        private const string NoticeFormat4 = "('{0}')";

        private const string NoticeFormat5 = "('{0}')";

        private const string NoticeFormat6 = "('{0}')";

        private const string NoticeFormat7 = "('{0}')";

        /// <summary>
        /// Nickname set after a successful check; the server reply supplies none.
        /// </summary>
        private const string DefaultNickName = "name";

        /// <summary>
        /// Designer container; InitializeComponent adds nothing to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
    }
}
