/*
 * Hosts a Chromium-based page in a WinForms window, exposes handler methods that page script
 * calls, and exchanges JSON messages with a separate app process. On Shown the form records its
 * window handle and asks the other app for the operator list. Replies arrive as Windows messages
 * in WndProc, are decoded and dispatched on their "action" field, and update LRPara or call back
 * into the page. Requests and replies are matched only by callback names such as
 * "getoperators_callback", which WndProc must recognize. Closing the form sends a
 * "closeappcallback" notification to the other process.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Drawing;
using System.Web;
using Chromium;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObdaNor.Model;
using ObdaNor.BusinessLogic;
using Net.HtmlUI;
using Chromium.Remote;
using Chromium.Remote.Event;
using ObviNor.Common;

namespace ObdaNor
{
    public partial class frmMain : HtmlUIForm
    {

        #region 通知唤醒通
        /// <summary>
        /// 通知唤醒通关闭程序
        /// </summary>
        private void NotificationEllaTec(string strAction)
        {
            // The payload is nested twice: "text" is compact JSON stored as a string inside the
            // outer object, which is itself serialized into msgtext. The receiver therefore parses
            // twice, as WndProc does for incoming messages. Failures are only logged, so a send
            // error never blocks the form from closing.
            try
            {
                JObject obj = new JObject();
                obj["action"] = strAction;
                JObject objText = new JObject();
                objText.Add("siteid", LRPara.SITEID);
                objText.Add("userid", LRPara.USERID);
                objText.Add("appname", "ObdaNor");
                obj["text"] = objText.ToString(Formatting.None);
                ProcessMessage result = new ProcessMessage();
                result.msgtype = "ObdaNor";
                result.msgtext = JsonConvert.SerializeObject(obj);
                // The main window handle is sent as a decimal string, and it is "0" when the
                // process has no main window.
                result.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                SendProcessMessage.Send(result);
            }
            catch (Exception ex)
            {

                MyDebug.debug("ObdaNor-frmMain:" + ex.ToString());
            }
       
        }
        #endregion

        #region 获取授权到期时间(GetAuthMaxTime)
        /// <summary>
        /// 获取授权到期时间(GetAuthMaxTime)
        /// </summary>
        private void GetAuthMaxTime(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Nothing is returned to the caller; the values are pushed into the page by calling
            // GetAuthMaxRender with a JSON object.
            JObject objArgs = new JObject();
            string strMaxTime = LRPara.AuthMaxTime;
            string strSiteId = LRPara.SITEID;
            int leavingMessageCount = LRPara.LEAVINGMESSAGECOUNT;
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            objArgs.Add("siteid", strSiteId);
            objArgs.Add("version", version);
            objArgs.Add("leavingmessagecount", leavingMessageCount);
            objArgs.Add("time", strMaxTime);
            objArgs.Add("isadmin", LRPara.ISADMIN);
            // JObject.ToString() yields indented JSON, which is also a valid JavaScript object
            // literal, so it can be spliced straight into the call.
            ExecuteJavascript("GetAuthMaxRender(" + objArgs.ToString() + ")");
        }
        #endregion

        #region 复制文本CopentyCont
        /// <summary>
        /// 复制文本CopentyCont
        /// </summary>
        public void CopentyCont(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Exactly one argument is accepted; with any other count the page shows an alert and
            // nothing is copied.
            if (e.Arguments.Length != 1)
            {
                ExecuteJavascript("AlertParaErrorMsg(\"url为空\")");
                return;
            }
            string text = e.Arguments[0].ToString();
            try
            {
                // Passing true keeps the text on the clipboard after this process exits.
                Clipboard.SetDataObject(text,true);
                // The feedback toast runs in the frame named "main-iframe", not in the top-level
                // page.
                Chromium.Browser.GetFrame("main-iframe").
                ExecuteJavaScript("layer.msg('复制成功！', { icon: 1, time: 1000 })");
            }
            catch (Exception)
            {
                Chromium.Browser.GetFrame("main-iframe").
                ExecuteJavaScript("layer.msg('复制失败！', { icon: 1, time: 1000 })");
            }
        }
        #endregion

        #region 公司是否允许开启历史记录及历史记录选项设定
        /// <summary>
        /// 公司是否允许开启历史记录及历史记录选项设定
        /// </summary>
        public void CheckCompanyWhetherOpeningHistory(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The value is returned synchronously to the calling script.
            e.SetReturnValue(SystemPara.strLookHisAuth);
        }
        #endregion


        #region 获取公司是否开通商务通
        /// <summary>
        /// 获取公司是否开通商务通
        /// </summary>
        private void GetConmmpanyBisOpen(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // This holds "1" once WndProc has received "sendopenfunctionmsg_callback".
                e.SetReturnValue(LRPara.BisSuccessOpenFunction);
            }
            catch (Exception ex)
            {
                MyDebug.debug("GetConmmpanyBisOpen：" + ex.ToString());
            }
        }
        #endregion
        #region 申请商务通功能
        /// <summary>
        /// 申请商务通功能
        /// </summary>
        private void SendOpenFunction(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Two arguments are required: the contact name and then the phone number. The
                // message string is returned to the caller instead of throwing.
                if (e.Arguments == null || e.Arguments.Length != 2)
                {
                    e.SetReturnValue("参数不全！");
                    return;
                }

                JObject objArgs = new JObject();
                objArgs.Add("siteid", LRPara.SITEID);
                objArgs.Add("userid", LRPara.USERID);
                objArgs.Add("apptype", "10014");
                objArgs.Add("linkman", e.Arguments[0].StringValue);
                objArgs.Add("linkmanphone", e.Arguments[1].StringValue);
                // The request is asynchronous, and its reply is handled in WndProc under
                // "sendopenfunctionmsg_callback". The empty return value means only that the
                // request was sent, not that it was accepted.
                AppSendParaUtil.SendToLRAppPara(LRPara.SWT_APPID.ToString(), "sendopenfunctionmsg", JsonConvert.SerializeObject(objArgs), "sendopenfunctionmsg_callback");
                e.SetReturnValue("");
            }
            catch (Exception ex)
            {
                MyDebug.debug("SendOpenFunction：" + ex.ToString());
            }
        }

        #endregion
        #region 选择目录
        /// <summary>
        /// 选择目录
        /// </summary>
        public string SelectDirUrlMainData()
        {
            // The path is cleared first so that a cancelled dialog returns "". Invoke runs the
            // dialog on the UI thread and blocks until it closes, so the field is already set when
            // it is read.
            m_SelectDirPath = "";
            this.Invoke(new DeleSelectDir(SelectDirFunRul));
            return m_SelectDirPath;
        }

        private void SelectDirFunRul()
        {
            bool flag = false;
            try
            {
                FolderBrowserDialog curFolder = new FolderBrowserDialog();
                curFolder.Description = "请选择存放位置";
                // Only an OK result stores a path; the loop runs at most once.
                flag = curFolder.ShowDialog() == DialogResult.OK;
                while (flag)
                {
                    m_SelectDirPath = curFolder.SelectedPath;
                    break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            NotificationEllaTec("closeappcallback");
        }

        #region 接收逻辑客户端数据
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Message 74 carries a COPYDATASTRUCT in lParam and is handled entirely here; every
            // other message goes to the base form.
            if (m.Msg == 74)
            {
                ImportFromDLL.COPYDATASTRUCT cdata = (ImportFromDLL.COPYDATASTRUCT)m.GetLParam(typeof(ImportFromDLL.COPYDATASTRUCT));
                try
                {
                    // lpData is decoded by LRPoint.DeString, then URL-decoded, then parsed. If any
                    // step fails, or if action or text is missing, the outer catch logs the error
                    // and drops the message.
                    JObject objcdata = JObject.Parse(HttpUtility.UrlDecode(LRPoint.DeString(cdata.lpData, "EllaTec", EnumLrPointKey.OldSwtKey)));
                    string msgtype = ConvertTo.ToObjectString(objcdata["msgtype"]);
                    JObject objmsgtext = JObject.Parse(ConvertTo.ToObjectString(objcdata["msgtext"]));
                    string action = objmsgtext["action"].ToString();
                    string text = objmsgtext["text"].ToString();
                    string sendid = ConvertTo.ToObjectString(objcdata["sendid"]);
                    string callbackfunction = ConvertTo.ToObjectString(objcdata["callbackfunction"]);

                    JObject objText = new JObject();
                    string reTxt = "";
                    // Actions not listed here are ignored.
                    switch (action)
                    {
                        case "getoperators_callback":
                            try
                            {
                                objText = JObject.Parse(text);
                                // The operator list is kept as a raw string in LRPara.OPERATORS.
                                LRPara.OPERATORS = ConvertTo.ToObjectString(objText["operators"]);
                            }
                            catch (Exception ex)
                            {
                                MyDebug.debug("getoperators_callback" + ex.Message);
                            }
                            break;
                        case "sendopenfunctionmsg_callback":
                            try
                            {
                                objText = JObject.Parse(text);
                                this.ExecuteJavascript("AsyncSendOpenFunctionMsgCallBack(" + objText.ToString() + ")");
                                // Setting this flag makes later calls to GetConmmpanyBisOpen
                                // report "1" to the page.
                                LRPara.BisSuccessOpenFunction = "1";
                                MyDebug.debug("sendopenfunctionmsg_callback：" + (objText == null ? null : objText.ToString()));
                            }
                            catch (Exception ex)
                            {
                                MyDebug.debug("sendopenfunctionmsg_callback" + ex.Message);
                            }
                            break;
                        default:
                            break;
                    }
                    if (!string.IsNullOrEmpty(reTxt))
                        this.ExecuteJavascript(reTxt);
                }
                catch (Exception ex)
                {
                    MyDebug.debug("frmMain WndProc Error:" + ex.Message);
                }
                // Returning here means the base class never sees this message, even when decoding
                // failed.
                return;
            }
            try
            {
                // Exceptions from the base handler are logged rather than rethrown.
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                MyDebug.debug("frmMain WndProc Error:" + ex.Message);
            }
        }
        #endregion

        private void frmMain_Shown(object sender, EventArgs e)
        {
            // The handle can be 0 at this point. The fallback finds the window by its title, which
            // must match the Text set in InitializeComponent.
            SystemPara.CurrentAppid = Process.GetCurrentProcess().MainWindowHandle.ToString();
            if (SystemPara.CurrentAppid == "0" || string.IsNullOrEmpty(SystemPara.CurrentAppid))
            {
                IntPtr aa = ImportFromDLL.FindWindow(null, "唤醒通");
                SystemPara.CurrentAppid = aa.ToString();
            }
            JObject objText = new JObject();
            objText.Add("siteid", LRPara.SITEID);
            objText.Add("userid", LRPara.USERID);
            // This starts the operator request; the reply is stored by the "getoperators_callback"
            // case in WndProc.
            AppSendParaUtil.SendToLRAppPara(LRPara.SWT_APPID.ToString(), "getoperators", JsonConvert.SerializeObject(objText), "getoperators_callback");
        }

        protected override void Dispose(bool disposing)
        {
            // components holds designer-created items and is disposed only on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the FormClosed, Shown and Resize events to the handlers in this file; the minimum
        /// size stops the page layout from being squeezed too far.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.SuspendLayout();
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(696, 408);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.MinimumSize = new System.Drawing.Size(712, 446);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "唤醒通";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.Resize += new System.EventHandler(this.WindowSize);
            this.ResumeLayout(false);
        }

        #region 界面变化
        /// <summary>
        /// 主界面右上角按钮切换
        /// </summary>
        private void WindowSize(object sender, EventArgs e)
        {
            try
            {
                // The page gets "min" when the window is maximized and "max" otherwise, so it can
                // pick the icon for the next toggle. Errors are swallowed so that resizing never
                // fails.
                string strMaxFlag = "max";
                while (this.WindowState == FormWindowState.Maximized)
                {
                    strMaxFlag = "min";
                    break;
                }
                this.Chromium.ExecuteJavascript("ChangeFrameMinMaxBtnIcon('" + strMaxFlag + "')");
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
