/*
 * Partial code for a window that hosts a Chromium page and links it to other processes. Page
 * script calls the handlers that take CfrV8HandlerExecuteEventArgs, and each answers by running a
 * named callback function in the page with a JSON object built from the PublicData singleton, from
 * SystemPara or from an HTTP reply. WM_COPYDATA messages from other processes are decoded in
 * WndProc and dispatched on their msgtype: some cases update PublicData and one is passed on to
 * the page. When the window is first shown it sends two RobotMessage requests whose callback names
 * match two of the msgtype cases that WndProc handles.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium;
using Chromium.Event;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.IO;
using System.Web;
using System.Diagnostics;
using System.Reflection;

namespace ZalneZo
{
    public partial class frmMain : HtmlUIForm
    {
        private void ContextMenuHandler_OnBeforeContextMenu(object sender, CfxOnBeforeContextMenuEventArgs e)
        {
            // Clearing the model removes Chromium's default menu items, so the right-click menu is
            // empty unless debug mode adds its single entry.
            e.Model.Clear();
            if (PublicData.Instance.IsDebug)
            {
                // The command id 300003 must match the id tested in
                // ContextMenuHandler_OnContextMenuCommand, or choosing the item does nothing.
                e.Model.AddItem(300003, "调试");
            }

        }

        private void ContextMenuHandler_OnContextMenuCommand(object sender, CfxOnContextMenuCommandEventArgs e)
        {
            // Any failure while opening the developer tools is swallowed, so a bad command never
            // reaches Chromium's event dispatch.
            try
            {
                var commandid = e.CommandId;
                if (commandid == 300003)//调试
                {
                    this.ShowDevTools();
                }
            }
            catch { }

        }
        /// <summary>
        /// 显示调试窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (this != null) { this.ShowDevTools(); }
        }
        /// <summary>
        /// 获取机器人参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetAuthMaxTime(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject neworderdata = null;
            string authMaxTime = "", siteId = "", memberArea = "", version = "";
            char[] chars;
            bool IspUserPurview = false;
            bool isgroupadministrator = false;
            // The object is created before the try, so the finally block can always fill it and
            // send it to the page, even when reading the settings throws; fields that were not
            // reached keep their empty or false defaults.
            neworderdata = new JObject();
            try
            {
                memberArea = PublicData.Instance.lng;
                authMaxTime = SystemPara.AuthMaxTime;
                siteId = (string)PublicData.Instance.InitData.Siteid;
                version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // A null or empty permission string leaves both permission flags false.
                if (!string.IsNullOrEmpty(PublicData.Instance.UserPurview_new))
                {
                    chars = PublicData.Instance.UserPurview_new.ToCharArray();
                    // Permission strings shorter than 40 characters carry no chat-log flag, so the
                    // admin marker is used instead; for example, isadmin "1" gives true and any
                    // other value gives false.
                    if (chars.Length < 40)
                    {
                        IspUserPurview = (PublicData.Instance.isadmin == "1");
                    }
                    else
                    {
                        // Index 39 is the 40th character. A 45-character string with '1' at index
                        // 39 and '0' at index 42 sets IspUserPurview true and isgroupadministrator
                        // false.
                        IspUserPurview = chars[39] == '1';
                        if (chars.Length >= 43)
                        {
                            isgroupadministrator = chars[42] == '1';
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("未知异常：" + "错误" + ex.ToString());
            }
            finally
            {
                // The key pUserPurview takes isgroupadministrator and ischatlogmanage takes
                // IspUserPurview; page script reads these exact keys, so keep the mapping when
                // renaming.
                neworderdata.Add("pUserPurview", isgroupadministrator);
                neworderdata.Add("ischatlogmanage", IspUserPurview);
                neworderdata.Add("AuthMaxTime", authMaxTime);
                neworderdata.Add("siteid", siteId);
                neworderdata.Add("version", version);
                neworderdata.Add("lng", memberArea);
                neworderdata.Add("ErrorType", SystemPara.ErrorType);
                neworderdata.Add("leavingmessagecount", PublicData.Instance.leavingmessagecount);
                neworderdata.Add("isadmin", PublicData.Instance.isadmin);
                neworderdata.Add("issuccessopenfunction", PublicData.Instance.issuccessopenfunction);
                neworderdata.Add("MainAppVersion", PublicData.Instance.MainAppVersion);
                // The JObject is turned into its JSON text by concatenation, so the callback
                // receives an object literal as its argument.
                ExecuteJavascript("getAuthMaxTimeCallback(" + neworderdata + ");");

            }
        }

        /// <summary>
        ///  获取知识库数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetKnowledgeCount(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            // The HTTP request runs on a thread-pool thread so the page call returns at once; the
            // result comes back later through getKnowledgeCountCallback.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetKnowledgeCount), param);
        }
        /// <summary>
        /// 异步获取知识库数量
        /// </summary>
        /// <param name="param"></param>
        private void AsynGetKnowledgeCount(object param)
        {
            JObject AutoReplysetting = new JObject();
            string formdata = "";
            bool IsReSeting = false;
            JObject formdataObj = new JObject();
            formdataObj.Add("siteid", (string)PublicData.Instance.InitData.Siteid);
            string RequestData = formdataObj.ToString(Formatting.None);
            string ResponseMsg = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/wtbot/get_knowledge_count", RequestData, 30000);
            // An empty reply is treated as a failure: the page gets success false and an empty
            // data string.
            bool iscallback = ResponseMsg.Length == 0;
            if (iscallback)
            {
                MyDebug.debug("获取知识库数量返回为空");
            }
            else
            {
                JObject responseObj = JObject.Parse(ResponseMsg);
                // The reply must carry a boolean success field and, when it is false, a msg field;
                // when it is true, data is passed to the page as a string.
                if (!bool.Parse(responseObj["success"].ToString()))
                {
                    MyDebug.debug("获取知识库数量失败：" + responseObj["msg"].ToString());
                }
                else
                {
                    formdata = responseObj["data"].ToString();
                    IsReSeting = true;
                }
            }
            AutoReplysetting.Add("success", IsReSeting);
            AutoReplysetting.Add("data", formdata);
            ExecuteJavascript("getKnowledgeCountCallback(" + AutoReplysetting + ");");

        }
        /// <summary>
        /// 保存图片文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveEchartsImage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string path, prefix, data, extensions;
            byte[] buff;
            SaveFileDialog sfg;
            // Exactly three arguments are expected: the base64 image, the file-name prefix and the
            // extension.
            if (e.Arguments.Length != 3)
            {
                ExecuteJavascript("saveEchartsImageCallback('fail');");
                return;
            }
            path = e.Arguments[0].ToString();
            prefix = e.Arguments[1].ToString();
            data = e.Arguments[2].ToString();
            // The data-URL header is stripped and "%2B" is turned back into '+', because a
            // URL-encoded plus would break base64 decoding.
            path = path.Replace("data:image/png;base64,", "");
            path = path.Replace("%2B", "+");
            buff = null;
            try
            {
                // Malformed base64 throws here; the empty catch leaves buff null, and the next
                // check reports the failure.
                buff = Convert.FromBase64String(path);
            }
            catch (Exception)
            {
            }
            if (buff == null)
            {
                ExecuteJavascript("saveEchartsImageCallback('fail');");
                return;
            }
            sfg = new SaveFileDialog();
            sfg.Filter = "PNG|*.png";
            extensions = "";
            // Only the extension ".png" is accepted; any other value sends the fail callback
            // before a dialog is shown.
            if (data == ".png")
            {
                extensions = ".png";
            }
            if (extensions.Length == 0)
            {
                ExecuteJavascript("saveEchartsImageCallback('fail');");
                return;
            }
            // The dialog proposes prefix plus extension, for example "report" and ".png" give
            // "report.png".
            sfg.FileName = prefix + extensions;
            try
            {
                if (sfg.ShowDialog() == DialogResult.OK)
                {
                    string fileName = sfg.FileName;
                    using (FileStream fs = new FileStream(fileName, FileMode.Create))
                    {
                        fs.Write(buff, 0, buff.Length);
                    }
                    // After a successful write the saved file is opened with the program
                    // associated with its type; cancelling the dialog writes nothing and sends no
                    // callback.
                    Process.Start(fileName);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                // Write or open errors are logged and shown through showErrorMessage in the frame
                // named "main"; the message text is JSON-serialized so it is quoted safely as a
                // script string.
                this.Chromium.Browser.GetFrame("main").ExecuteJavaScript("showErrorMessage(" + JsonConvert.SerializeObject("保存图片失败") + ");");
            }

        }
        /// <summary>
        /// 重写WndProc方法
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            try
            {
                if (m.Msg == ImportFromDLL.WM_COPYDATA)
                {
                    ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
                    Type t = cds.GetType();
                    // The lParam of a WM_COPYDATA message points to a COPYDATASTRUCT that is
                    // marshalled into the managed struct to reach lpData.
                    cds = (ImportFromDLL.COPYDATASTRUCT)m.GetLParam(t);
                    // lpData is first decoded by PublicClass.DeString and then URL-decoded, and
                    // must yield a JSON object with "para" and "taginfo" members.
                    JObject jsonData = JObject.Parse(HttpUtility.UrlDecode(PublicClass.DeString(cds.lpData, "DESTRING_KEY_PLACEHOLDER", EnumLrPointKey.OldSwtKey)));
                    // para is itself JSON held as a string, so it is parsed a second time to read
                    // msgtype and msgdata.
                    JObject para = JObject.Parse((string)PublicClass.ToObjectString(jsonData["para"]));
                    string msgtype = para["msgtype"].ToString();
                    string msgdata = para["msgdata"].ToString();
                    string tag = (string)PublicClass.ToObjectString(jsonData["taginfo"]);
                    JObject taginfoJson = new JObject();
                    // Non-empty msgdata must also be valid JSON; when it is empty, taginfoJson
                    // stays an empty object.
                    if (!string.IsNullOrEmpty(msgdata)) taginfoJson = JObject.Parse((string)PublicClass.ToObjectString(msgdata));
                    switch (msgtype)
                    {
                        case "SetOperatorInfo_New"://设置操作员信息
                        case "SetProcessData":
                            // These two types read a nested msgdata field inside the parsed
                            // msgdata, one level deeper than the other cases.
                            PublicData.Instance.SetProcessData(taginfoJson["msgdata"].ToString());
                            break;
                        case "SetOperatorInfo"://设置操作员信息
                            JObject operatorInfo = JObject.Parse(para["msgdata"].ToString());
                            PublicData.Instance.operatortb = (string)operatorInfo["operatortb"].ToString();
                            break;
                        case "UserTagAndExtensionInfoChange"://用户标签和扩展信息变化
                            JObject user = JObject.Parse(para["msgdata"].ToString());
                            // The logged tag and the stored tag both come from the same msgdata
                            // text; the stored one is parsed again into a JObject.
                            MyDebug.debug("用户标签和扩展信息变化:" + taginfoJson["tag"].ToString());
                            PublicData.Instance.InitData.tagInfo = JObject.Parse(user["tag"].ToString());
                            break;
                        case "UpdateRobotParams":
                            // This case has its own try, so a parse error is logged without
                            // skipping the base handler.
                            try
                            {
                                taginfoJson = JObject.Parse((string)PublicClass.ToObjectString(msgdata));
                                ExecuteJavascript("updateRobotParams(" + taginfoJson.ToString() + ");");
                            }
                            catch (Exception ex)
                            {
                                MyDebug.debug("UpdateRobotParams" + ex);
                            }
                            break;

                        default:
                            break;
                    }
                }
                //当父窗体移动时多嵌入窗体执行重绘操作，否者透明部分会出现残影
                else if (m.Msg == WM_MOVE)
                {
                    // BrowserHost is null until the browser exists, so moves before that are
                    // ignored.
                    if (this.Chromium.BrowserHost != null)
                    {
                        this.Chromium.BrowserHost.NotifyMoveOrResizeStarted();
                    }
                }
                // The base handler runs inside the try, so an exception in the WM_COPYDATA parsing
                // is logged and that message never reaches base.WndProc.
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                MyDebug.debug("未知异常：" + "错误" + ex.ToString());
            }
        }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Other processes are told that this window closed, using the fixed event name
            // "frmMain_close".
            PublicClass.NotificationEllaTec("frmMain_close", "");
        }
        /// <summary>
        /// 窗体显示之后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_Shown(object sender, EventArgs e)
        {
            JObject jsonData = null;
            JObject param = null;
            ProcessMessage pm = null;
            PublicClass.NotificationEllaTec("zooslray", "");
            jsonData = new JObject();
            jsonData["msgtype"] = "RobotLogin";
            param = new JObject();
            param.Add("siteid", (string)PublicData.Instance.InitData.Siteid);
            param.Add("userid", (string)PublicData.Instance.InitData.Userid);
            // msgdata is stored as a JSON string inside the outer object, the same nesting that
            // WndProc unpacks for incoming messages.
            jsonData["msgdata"] = param.ToString(Formatting.None);
            pm = new ProcessMessage();
            pm.msgtype = "RobotMessage";
            pm.msgtext = JsonConvert.SerializeObject(jsonData);
            // The main window handle is sent as text to identify this window as the sender.
            pm.sendid = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToString();
            // The callback name matches the SetOperatorInfo case in WndProc, where the reply fills
            // PublicData.Instance.operatortb.
            pm.callbackfunction = "SetOperatorInfo";
            SendProcessMessage.Send(pm);
            JObject p = new JObject();
            p["msgtype"] = "GetUserTagInfo";
            param = new JObject();
            param.Add("siteid", (string)PublicData.Instance.InitData.Siteid);
            param.Add("userid", (string)PublicData.Instance.InitData.Userid);
            p["msgdata"] = param.ToString(Formatting.None);

            pm = new ProcessMessage();
            pm.msgtype = "RobotMessage";
            pm.msgtext = JsonConvert.SerializeObject(p);
            pm.sendid = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToString();
            // The reply to this request is expected as UserTagAndExtensionInfoChange, whose
            // WndProc case replaces InitData.tagInfo.
            pm.callbackfunction = "UserTagAndExtensionInfoChange";
            SendProcessMessage.Send(pm);

        }
        /// <summary>
        /// 大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // The page receives the enum name, such as 'Normal', 'Minimized' or 'Maximized';
                // errors such as the page not being ready are ignored.
                this.ExecuteJavascript("windowStateChanged('" + this.WindowState.ToString() + "');");
            }
            catch { }
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_Load(object sender, EventArgs e)
        {
            // The title set at load replaces the designer title and starts with the site id.
            this.Text = (string)PublicData.Instance.InitData.Siteid + "_活体LR中文版_礼仪员版";
        }
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal; the base class then
            // releases the form and browser.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.SuspendLayout();
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1038, 594);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1060, 650);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "全景互动";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.SizeChanged += new System.EventHandler(this.frmMain_SizeChanged);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
