/*
 * Hosts the HTML interface in a Chromium form and bridges it to native features. It offers
 * clipboard copy, saving a downloaded image, folder and file pickers, and dev tools. It also
 * receives WM_COPYDATA messages from another process and decodes them like the launch payload.
 * Those messages either push output to the page or update shared SystemPara state. On first show
 * it announces startup through AppSendParaUtil, and on resize it tells the page whether the window
 * is maximized. The pickers run on the UI thread through Invoke and pass their results back
 * through instance fields, so two picker calls must not overlap.
 */
using System;
using System.Windows.Forms;
using ObviNor.Common;
using Chromium;
using Chromium.Remote.Event;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using ObviNor.Model;
using System.Web;
using System.Drawing.Imaging;
using System.Diagnostics;
using Net.HtmlUI;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Linq;

namespace ObviNor
{
    /// <summary>
    /// html主页面
    /// </summary>
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// 打开文件夹初始选中的路径
        /// </summary>
        private string m_SelectDirPath;
        /// <summary>
        /// 移动窗口动作标识
        /// </summary>
        private static int WM_MOVE = 3;
        /// <summary>
        /// Adapts the parameterless ShowDevTools to the sender/arguments signature used by
        /// JavaScript handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (this != null)
                ShowDevTools();
        }
        /// <summary>
        /// 拉取文件
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetBytesFromUrl(string url)
        {
            // Stays null unless the read completes, which callers such as SaveqQrImage treat as
            // "not ready".
            byte[] b = null;
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                WebResponse webResponse = httpWebRequest.GetResponse();
                Stream stream = webResponse.GetResponseStream();
                using (var br = new BinaryReader(stream))
                {
                    // Reads at most 500,000 bytes; a longer response is truncated silently.
                    b = br.ReadBytes(500 * 1000);
                    br.Close();
                }
                webResponse.Close();
                return b;
            }
            catch (Exception ex)
            {
                return b;
            }
        }

        private int m_SelectFileType;
        private string m_SelectFilePath;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopentyCont(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Exactly one argument, the text to copy, is required.
            if (e.Arguments.Length != 1)
            {
                //前端js使用错误 停止执行
                base.ExecuteJavascript("ljConsole('前端辅助系统使用错误，请检查!',4)");
                return;
            }
            string SQ = e.Arguments[0].ToString();

            try
            {
                // Passing true keeps the copied text on the clipboard after the process exits.
                Clipboard.SetDataObject(SQ, true);
                base.Chromium.Browser.GetFrame("").ExecuteJavaScript("ljConsole('复制成功!',1)");
            }
            catch (Exception ex)
            {
                base.Chromium.Browser.GetFrame("").ExecuteJavaScript("ljConsole('复制失败!',2)");
            }
        }
        /// <summary>
        /// 显示是否最大化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WindowSize(object sender, System.EventArgs e)
        {
            try
            {
                // The value is inserted as a bare JavaScript literal, so the page function
                // receives a boolean, not a string.
                string maximized = "";
                if (base.WindowState == FormWindowState.Maximized)
                {
                    maximized = "true";
                }
                else {
                    maximized = "false";
                }
                // The typeof guard avoids a script error when the loaded page does not define the
                // handler.
                base.Chromium.ExecuteJavascript("if(typeof lrBrowerChangeWinSize === \"function\"){lrBrowerChangeWinSize(" + maximized + ");}");
            }
            catch (Exception ex) {

            }
        }


        /// <summary>
        /// Delegate type used with Invoke so the folder dialog runs on the form's thread.
        /// </summary>
        delegate void DeleSelectDir();
        /// <summary>
        /// 打开文件夹对话框
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelectDirUrlMainData()
        {
            // Reset first so a cancelled or failed dialog returns "".
            m_SelectDirPath = "";
            // Invoke blocks until SelectDirFunRul returns, so the field is filled before it is
            // read.
            base.Invoke(new DeleSelectDir(SelectDirFunRul));
            return m_SelectDirPath;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectDirFunRul()
        {
            try
            {
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                fbd.Description = "请选择文件路径";
                //选了不才能返回
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    m_SelectDirPath = fbd.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("打开文件夹对话框出错" + ex.Message);
            }
        }
        /// <summary>
        /// Managed mirror of the Win32 COPYDATASTRUCT read from a WM_COPYDATA lParam; lpData is
        /// marshaled as an ANSI string.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            // 0x004A is WM_COPYDATA. These messages are consumed here and never passed to
            // base.WndProc.
            if (m.Msg == 0x004A)   //表明收到消息
            {
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                Type mytype = cds.GetType();
                cds = (COPYDATASTRUCT)m.GetLParam(mytype);
                try
                {
                    // The payload is decrypted with SystemPara.Key and URL-decoded like the launch
                    // argument. Its "msg" field is itself JSON text, whose "Msg" is parsed again
                    // into Jmsg, giving three parse levels.
                    JObject Jresult = JObject.Parse(HttpUtility.UrlDecode(LrPoint.DeString(cds.lpData, SystemPara.Key)));
                    string msgid = Convert.ToString(Jresult["msgid"]);
                    JObject JMsg = JObject.Parse(Convert.ToString(Jresult["msg"]));
                    string MsgType = ((JValue)JMsg["MsgType"]).ToString();
                    string Msg = ((JValue)JMsg["Msg"]).ToString();
                    string sendtime = Convert.ToString(Jresult["time"]);
                    string from = Convert.ToString(Jresult["from"]);
                    JObject Jmsg = new JObject();
                    string jscode = "";
                    Jmsg = JObject.Parse(Msg);
                    switch (MsgType)
                    {
                        //弹出对话框
                        case SendWindowsMessageParaType.ShowDialog:
                            try
                            {
                                // The parsed message object is placed inside a JavaScript array
                                // literal and shown through the page's output channel.
                                base.Chromium.ExecuteJavascript("lr_outputChannel.show('log',[" + Jmsg.ToString() + ",'from'])");
                                SystemPara.BisSuccessOpenFunction = "true";
                                MyDebug.debug("输出测试报文---------------------------" + Jmsg);
                            }
                            catch (Exception ex)
                            {
                                MyDebug.debug("ShowMain" + ex.Message);
                            }
                            break;
                        //设置报文
                        case SendWindowsMessageParaType.SetTagInfo:
                            // Replaces the shared TagInfo with the parsed object.
                            SystemPara.TagInfo = JObject.Parse(Jmsg["TagInfo"].ToString());
                            break;
                        //设置操作员
                        case SendWindowsMessageParaType.GetOperatorList:
                            // Expects OperatorList to be a JSON array of strings; anything else
                            // throws into the catch below.
                            List<string> OperatorList = JsonConvert.DeserializeObject<List<string>>(Jmsg["OperatorList"].ToString());
                            SystemPara.OperatorList = OperatorList;
                            break;
                        default:
                            break;
                    }
                    if (!string.IsNullOrEmpty(jscode))
                    {
                        base.ExecuteJavascript(jscode);
                    }

                }
                catch (Exception ex)
                {
                    MyDebug.debug("发生错误—________————" + ex.Message);
                }
            }
            else
            {
                //移动窗口的时候会卡死，需要管理所有区域的弹出层
                if (m.Msg == WM_MOVE)
                {
                    // BrowserHost may be null before the browser is created, so the notification
                    // is skipped then.
                    if (Chromium.BrowserHost != null)
                    {
                        //通知浏览器窗口开始移动
                        Chromium.BrowserHost.NotifyMoveOrResizeStarted();
                    }
                }
                try
                {
                    // Exceptions from normal message handling are logged and swallowed so the
                    // message loop keeps running.
                    base.WndProc(ref m);
                }
                catch (Exception ex)
                {
                    MyDebug.debug("2发生错误—________————" + ex.Message);
                }
            }
        }
        delegate void DeleSelectFile();
        private void SelectFileFun()
        {
            try
            {
                // Runs on the UI thread through SelectFile; the result is handed back through
                // m_SelectFilePath.
                m_SelectFilePath = SelectFileType(m_SelectFileType);
            }
            catch (Exception ex)
            {
                MessageBox.Show("选择文件或文件夹出错" + ex.Message);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SelectFileType(int type)
        {
            string selectFilePath = "";
            OpenFileDialog selFile = new OpenFileDialog();
            // Types 0–7 pick a title and filter; any other value opens the dialog with default
            // title and no filter. Types 1 and 4 behave identically.
            if (type == 0)
            {
                selFile.Title = "请选择导入格式设置文件(xml)";
                selFile.Filter = "xml文件(*.xml)|*.xml";
            }
            else if (type == 1)
            {
                selFile.Title = "请选择导入的文件(xls、xlsx)";
                selFile.Filter = "Excel文件(*.xls;*.xlsx)|*.xls;*.xlsx";
            }
            else if (type == 2)
            {
                selFile.Title = "请选择要上传的文件夹设置文件(xml)";
                selFile.Filter = "xml文件(*.xml)|*.xml";
            }
            else if (type == 3)
            {
                selFile.Title = "请选择智能分诊标记的数据按钮(jpg\\png)";
                selFile.Filter = "图片文件(*.png;*.jpg)|*.png;*.jpg";
            }
            else if (type == 4)
            {
                selFile.Title = "请选择导入的文件(xls、xlsx)";
                selFile.Filter = "Excel文件(*.xls;*.xlsx)|*.xls;*.xlsx";
            }
            else if (type == 5)
            {
                selFile.Title = "请选择分诊加载规则文件(zip)";
                selFile.Filter = "所有文件(*.*)|*.*";
            }
            else if (type == 6)
            {
                selFile.Title = "请选择要上传的文件夹设置文件(xml)";
                selFile.Filter = "xml文件(*.xml)|*.xml";
            }
            else if (type == 7)
            {
                selFile.Title = "请选择导入的文件(xls、xlsx)";
                selFile.Filter = "npsx(*.npsx)|*.npsx";
            }
            // A cancelled dialog leaves the result as "".
            if (selFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                selectFilePath = selFile.FileName;

            return selectFilePath;
        }

        /// <summary>
        /// 打开扫描信息选择对话框
        /// 0、选择设置结果类型
        /// 1、导入结果
        /// 2、选择井文件夹设置文件
        /// </summary>
        /// <param name="type">
        ///  0、选择设置结果类型
        ///  1、导入结果
        ///  2、选择井文件夹设置文件
        /// </param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SelectFile(int type)
        {
            // The type is stored in a field because the Invoke delegate takes no parameters.
            m_SelectFilePath = "";
            m_SelectFileType = type;
            base.Invoke(new DeleSelectFile(SelectFileFun));
            return m_SelectFilePath;
        }

        /// <summary>
        /// 窗体首次加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void frmMain_Load(object sender, EventArgs e)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void frmMain_Shown(object sender, EventArgs e)
        {
            // Replaces the placeholder title from InitializeComponent with the site id.
            this.Text = SystemPara.Siteid + " - 智能分诊系统";

            AppSendParaUtil.SendToLRAppPara("加载成功");
            JObject Po = new JObject();
            Po.Add("siteid", SystemPara.Siteid);
            Po.Add("from", SystemPara.UserName);
            // The process main window handle, cast to int, is sent as dsthwnd together with the
            // site and user in an AppStart message.
            Po.Add("dsthwnd", (int)Process.GetCurrentProcess().MainWindowHandle);
            Po.Add("appId", SendWindowsMessageParaAppId.TransferAppid);
            AppSendParaUtil.SendToLRAppPara(SystemPara.SendappId, SendWindowsMessageParaType.AppStart, Po.ToString(Newtonsoft.Json.Formatting.None), "publish");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveqQrImage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Expects two arguments: the image URL and a default file name.
            if (e.Arguments.Length != 2)
            {
                //前端js使用错误 停止执行
                base.ExecuteJavascript("ljConsole('前端辅助系统使用错误，请检查!',4)");
                return;
            }
            //拼接图片路径
            string filePath = e.Arguments[0].ToString();
            string defaultName = e.Arguments[1].ToString();
            if (defaultName == "")
            {
                // An empty name falls back to "1.jpg".
                defaultName = "1.jpg";
            }
            string filename = defaultName;
            byte[] Picture = GetBytesFromUrl(filePath);
            // A null download result, from a failed or unfinished request, is reported as the
            // image still loading.
            if (Picture == null)
            {
                base.ExecuteJavascript("ljConsole('请等待二维码加载完成!',4)");
                return;
            }
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "图片文件(*.jpg)|*.jpg";
            //文件名
            if (filename.Length == 0)
            {
                base.ExecuteJavascript("ljConsole('请等待二维码加载完成!',4)");
                return;
            }
            sfd.FileName = filename;
            try
            {
                //判断 是不是保存文件
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string HeaderFilename = sfd.FileName;
                    // FileMode.Create overwrites an existing file at the chosen path.
                    using (FileStream fs = new FileStream(HeaderFilename, FileMode.Create))
                    {
                        fs.Write(Picture, 0, Picture.Length);
                    }
                    // Opens the saved file with its associated application.
                    System.Diagnostics.Process.Start(HeaderFilename);

                }
            }
            catch (Exception ex)
            {
                base.Chromium.Browser.GetFrame("").ExecuteJavaScript("ljConsole(" + JsonConvert.SerializeObject("文件保存失败!") + ",2)");
            }
        }

        /// <summary>
        /// Disposes designer components only on explicit disposal, then lets the base form release
        /// the browser host.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets size and minimum size and wires Load, Shown and Resize. WindowSize on Resize keeps
        /// the page informed of maximize changes.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.SuspendLayout();
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1068, 668);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MinimumSize = new System.Drawing.Size(1057, 639);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = " - 智能分诊系统";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.Resize += new System.EventHandler(this.WindowSize);
            this.ResumeLayout(false);
        }
    }
}
