using EllaTec.Codes;
using System;
using System.Windows.Forms;
using Chromium;
using Chromium.Event;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using ObdaRa.Code;
using System.IO;
using System.Web;
using System.Diagnostics;
using ObdaRa.Properties;


namespace ObdaRa
{
    public partial class frmMain : HtmlUIForm
    {
        public string SelectFileForOpen()
        {
            string file = "";
            try
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                fileDialog.Title = "请选择文件";
                fileDialog.Filter = "所有文件(*.*)|*.*";
                if (fileDialog.ShowDialog() == DialogResult.OK)  //弹出“打开文件”对话框
                {
                    file = fileDialog.FileName;   //通过FileDialog的FileName属性获取文件路径
                }
                // If the dialog is cancelled, file stays empty and FileInfo throws, so the page
                // receives "" instead of JSON.
                FileInfo fi = new FileInfo(file);
                JObject jo1 = new JObject();
                // Size is in whole kilobytes, rounded up. For example, 1500 bytes gives 1500/1024
                // ≈ 1.46, which becomes 2; 0 bytes stays 0.
                jo1.Add("size", Math.Ceiling(fi.Length / 1024.0));
                jo1.Add("name", file);
                // The file is also passed to ImageUtil as a base64 image for the page's preview.
                jo1.Add("img", ImageUtil.GetBase64Image(file));
                return jo1.ToString();
            }
            catch (Exception ep)
            {
                ErrorLog.AddErrorLog(ep, "选择文件");
                return "";
            }
        }
        public void ExecuteJavascript(string execjs, string iframename)
        {
            try
            {                
                // Without a frame name nothing is run.
                if (!iframename.IsNotEmpty())
                {
                    return;
                }
                CfxFrame frm = Chromium.Browser.GetFrame(iframename);
                // A frame that is missing or still at about:blank has no page script to call, so
                // the call is dropped.
                if (frm is null || frm.Url == "about:blank")
                {
                    return;
                }
                frm.ExecuteJavaScript(execjs);
            }
            catch(Exception ep)
            {
                ErrorLog.AddErrorLog(ep, "javascript执行错误"+ iframename);
            }
        }

        private void ContextMenuHandler_OnBeforeContextMenu(object sender, CfxOnBeforeContextMenuEventArgs e)
        {
            // The default Chromium menu is always cleared. The developer-tools entry is the only
            // item, and it appears only when IsShowDevTool is set.
            e.Model.Clear();
            if (!AsApplication.Config.IsShowDevTool)
            {
                return;
            }
            if (e.Model.Count > 0)
            {
                e.Model.AddSeparator();
            }
            e.Model.AddItem((int)EnumContextMenuType.DebugForm, "显示开发者工具");
        }
        private void ContextMenuHandler_OnContextMenuCommand(object sender, CfxOnContextMenuCommandEventArgs e)
        {
            // CommandId is cast straight to the enum, so ids outside it fall through the switch
            // and do nothing.
            EnumContextMenuType type = (EnumContextMenuType)e.CommandId; ;
            try
            {
                EnumContextMenuType commandType = type;
                switch (commandType)
                {
                    case EnumContextMenuType.DebugForm:
                        {
                            this.ShowDevTools();
                        }
                        break;               
                }
            }
            catch(Exception ep)
            {
                ErrorLog.AddErrorLog(ep,"菜单类型"+type.ToString());
            }
            
            
        }

        
        private void frmMain_Shown(object sender, EventArgs e)
        {
            try
            {
                // The main window handle serves as this client's app id. FindWindow by the form
                // title is the fallback when the id reads "none" or is empty.
                AsApplication.Config.CurrentAppid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                if (AsApplication.Config.CurrentAppid == "none" || AsApplication.Config.CurrentAppid.IsEmpty())
                {
                    AsApplication.Config.CurrentAppid = ImportFromDLL.FindWindow(null, this.Text).ToString();
                }
                JObject p1 = new JObject()
                {
                    { "Site", AsApplication.Config.SiteID },
                    { "User", AsApplication.Config.UserID },
                    { "State", "login" },
                    { "wnd", (int)Process.GetCurrentProcess().MainWindowHandle }
                };
                // The login notice goes out first. The three requests after it each name the
                // callend that WndProc expects in the reply.
                AppSendParaUtil.SendToLRAppPara(AsApplication.Config.SendAppid, "onLRNotify", p1.ToString(Formatting.None), "");
                JObject p2 = new JObject()
                {
                    { "Site", AsApplication.Config.SiteID },
                    { "User", AsApplication.Config.UserID },
                };
                AppSendParaUtil.SendToLRAppPara(AsApplication.Config.SendAppid, "onInitFrame", p2.ToString(Formatting.None), "response");
                AppSendParaUtil.SendToLRAppPara(AsApplication.Config.SendAppid, "onWndMsg", p2.ToString(Formatting.None), "sendqrcode");
                AppSendParaUtil.SendToLRAppPara(AsApplication.Config.SendAppid, "onShowMsg", p2.ToString(Formatting.None), "show");
            }
            catch (Exception ep)
            {
                MessageBox.Show(ep.Message);
            }
            
        }
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            JObject p1 = new JObject();
            p1.Add("Site", AsApplication.Config.SiteID);
            p1.Add("User", AsApplication.Config.UserID);
            p1.Add("State", "login");
            // The closing notice carries Site and User like the login notice, but has no "wnd"
            // field.
            JObject p = p1;
            AppSendParaUtil.SendToLRAppPara(AsApplication.Config.SendAppid, "onLRNotify", p.ToString(Formatting.None), "");

        }
        

        protected override void WndProc(ref Message m)
        {
            // 74 is WM_COPYDATA, the channel the companion host application uses to send requests
            // to this window.
            if (m.Msg == 74)
            {
                ImportFromDLL.COPYDATASTRUCT cds = (ImportFromDLL.COPYDATASTRUCT)m.GetLParam(typeof(ImportFromDLL.COPYDATASTRUCT));
                try
                {
                    // The payload is decrypted, then URL-decoded, then parsed. Its "data" member
                    // holds a second JSON text whose "callend" picks the handler below and whose
                    // "data" is that handler's argument.
                    JObject josn = HttpUtility.UrlDecode(MyPoint.MainExeDeString(cds.lpData, "YOUR_DECRYPT_KEY")).ToJObject();
                    JObject datajson = josn["data"].ToObjectString().ToJObject();

                    string callend = datajson["callend"].ToString();
                    string data = datajson["data"].ToString();
                    JObject p = new JObject();
                    // The callend names match the last argument passed to SendToLRAppPara in
                    // frmMain_Shown, so each reply comes back to its own case.
                    switch (callend)
                    {
                        case "response":
                            {
                                try
                                {
                                    p = data.ToJObject();
                                    // The operator list replaces the one in the shared config. A
                                    // bad payload is only logged, and the old list stays.
                                    AsApplication.Config.Operators = p["operators"].ToObjectString().ToJArray();
                                }
                                catch(Exception ep)
                                {
                                    ErrorLog.AddErrorLog(ep,"response");
                                }
                                break; 
                            }

                        case "alert":
                            {
                                try
                                {
                                    p = JObject.Parse(data);
                                    this.ExecuteJavascript($"alertMessage({p.ToString()})");
                                }
                                catch (Exception ep)
                                {
                                    ErrorLog.AddErrorLog(ep, "alert");
                                }
                                break;
                            }
                        case "show":
                            {
                                try
                                {
                                    p = data.ToJObject();
                                    bool b= p["show"].ToBool();
                                    if (!b)
                                    {
                                        ErrorLog.AddLog($"show,{data}");
                                    }
                                }
                                catch (Exception ep)
                                {
                                    ErrorLog.AddErrorLog(ep, $"show,{data}");
                                }
                                break;
                            }
                        case "sendqrcode":
                            {
                                try
                                {
                                    p = data.ToJObject();
                                    bool b = p["show"].ToBool();
                                    if (!b)
                                    {
                                        ErrorLog.AddLog($"show,{data}");
                                    }
                                }
                                catch (Exception ep)
                                {
                                    ErrorLog.AddErrorLog(ep, $"sendqrcode,{data}");
                                }
                                break;
                            }
                        default:
                            break;
                    }
                    // A handled WM_COPYDATA returns here without reaching base.WndProc. Only a
                    // decoding failure in the outer try falls through to the default handling.
                    return;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "WndProc2");
                }
            }
            else
            {
                //检测窗口移动消息
                bool moveOrResize = (m.Msg == ImportFromDLL.WM_MOVE);
                if (moveOrResize && Chromium.BrowserHost != null)
                {
                    // Telling the browser host that a move started lets Chromium place its popups
                    // at the window's new position.
                    Chromium.BrowserHost.NotifyMoveOrResizeStarted();
                }
            }
           
            try
            {
                // Exceptions from the default window procedure are logged and swallowed so that
                // one bad message does not stop the message loop.
                base.WndProc(ref m);
            }            
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "WndProc3");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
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
            this.ClientSize = new System.Drawing.Size(857, 469);
            // frmMain.resx (the icon) is not in the repo: the form keeps the default icon.
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "星云客服";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.ResumeLayout(false);

        }

        private void RequestHandler_OnResourceLoadComplete(object sender, CfxOnResourceLoadCompleteEventArgs e)
        {
            if (e.Request.Url.StartsWith("file:///"))
            {
                this.ExecuteJavascript("$.isquerylrapi=false;", "none");
            }
            
                
        }

        private void SelectFile_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateString(SelectFileForOpen()));
        }

        private void SaveFile_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // A missing or empty url returns the string "false" to the page without opening a
            // dialog.
            if (e.Arguments == null || e.Arguments.Length == 0 || e.Arguments[0].StringValue.IsEmpty())
            {
                e.SetReturnValue(CfrV8Value.CreateString("false"));
                return;
            }
            string url = e.Arguments[0].StringValue;
            try
            {
                string tempstr = url.Substring(url.LastIndexOf("/") + 1);

                string sfilepath = "";
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Title = "请选择文件保存地址";
                sfd.Filter = "所有文件(*.*)|*.*";

                sfd.FileName = tempstr;

                bool bcheck = sfd.ShowDialog() == DialogResult.OK;
                sfilepath = sfd.FileName;


                // On cancel, no return value is set and saveFileEnd is not called.
                if (!bcheck)
                {
                    return;
                }
                // The download runs on a worker task so the dialog's caller is not blocked. The
                // page learns the outcome only through saveFileEnd.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    string ErrorMessage;
                    bool result = FileUtil.DownLoadFile(url, sfilepath, out ErrorMessage);
                    if (result)
                    {
                        this.Chromium.ExecuteJavascript($"{"saveFileEnd"}(true,'')");
                    }
                    else
                    {
                        // JavaScriptStringEncode escapes quotes and line breaks so the message
                        // stays inside the single-quoted argument.
                        this.Chromium.ExecuteJavascript($"{"saveFileEnd"}(false,'{HttpUtility.JavaScriptStringEncode(ErrorMessage)}')");
                    }
                });

            }
            catch (Exception ep)
            {
                ErrorLog.AddErrorLog(ep, "保存文件");
                this.Chromium.ExecuteJavascript($"{"saveFileEnd"}(false,'')");
            }
            
        }

        


        #endregion
    }
}
