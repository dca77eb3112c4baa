/*
 * Hosts the application's embedded HTML page in a Chromium-based form and connects that page to
 * native code. The constructor starts the shared processing thread and registers named objects and
 * four functions that page script can call to reach the business-logic classes, save a downloaded
 * image, copy text, save a chart image or open developer tools. Once the form is shown, it sends a
 * getoperators request through AppSendParaUtil. WndProc handles WM_COPYDATA messages by decoding
 * them, parsing them as JSON and dispatching on their action. The page is also told about maximize
 * changes and can ask for a folder through a dialog run on the UI thread.
 */
extern alias ObviNorExe;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Chromium;
using Chromium.Remote.Event;
using IxreDor;
using IxreDor.Common;
using TalleRel.BusinessLogic;
using TalleRel.Common;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Web;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace TalleRel

{
    public partial class frmMain : HtmlUIForm
    {
        public frmMain()
            : base("embedded://solmerel/index.html")
        {
            InitializeComponent();
            // The thread is stored in shared PublicData, and pForm gives it a reference back to
            // this form.
            PublicData.Instance.InitData.ProcessingTasks = new ProcessingTasksThread { pForm = this };
            PublicData.Instance.InitData.ProcessingTasks.StartThread();
            // Each object added under a name becomes reachable from page script by that name, and
            // each is handed this form.
            GlobalObject.Add("JsFrmMainObject", new JsFrmMainObject(this));
            GlobalObject.Add("AsycDataBLL", new AsycDataBLL(this));
            GlobalObject.Add("HistoricalRecordBLL", new HistoricalRecordBLL(this));
            GlobalObject.Add("ArchiveBLL", new ArchiveBLL(this));
            GlobalObject.Add("ReturnVisitRecord", new ReturnVisitRecord(this));
            GlobalObject.Add("MessageRecordDataBLL", new MessageRecordDataBLL(this));
            GlobalObject.Add("HomeDataBLL", new HomeDataBLL(this));
            GlobalObject.Add("AnalysisDataBLL", new AnalysisDataBLL(this));
            GlobalObject.Add("SetCompanyInfo", new SetCompanyInfo(this));
            GlobalObject.Add("OtherSettings", new OtherSettings(this));
            GlobalObject.Add("SetBindInfoBLL", new SetBindInfoBLL(this));
            GlobalObject.Add("RobotBLL", new RobotBLL(this));
            // AddFunction exposes a global script function; when the page calls it, Execute is
            // raised on the handler, and the script arguments arrive in e.Arguments.
            GlobalObject.AddFunction("SaveqQrImage").Execute += new CfrV8HandlerExecuteEventHandler(SaveqQrImage);
            GlobalObject.AddFunction("CopentyCont").Execute += new CfrV8HandlerExecuteEventHandler(CopentyCont);
            GlobalObject.AddFunction("SaveEchartsImage").Execute += new CfrV8HandlerExecuteEventHandler(SaveEchartsImage);
            GlobalObject.AddFunction("ShowDevTools").Execute += new CfrV8HandlerExecuteEventHandler(ShowDevTools);
        }

        private void frmMain_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs after the form is first displayed, so the window handle exists before the request
        /// goes out.
        /// </summary>
        private void frmMain_Shown(object sender, EventArgs e)
        {
            # region 获取详情
            JObject para = new JObject();
            para.Add("siteid", SystemPara.Siteid);
            para.Add("userid", SystemPara.UserName);
            // The last argument names the reply action, and WndProc's getoperators_callback case
            // stores the operators field of that reply in SystemPara.OPERATORS.
            IxreDor.Common.AppSendParaUtil.SendToLRAppPara(SystemPara.SendappId.ToString(), "getoperators", para.ToString(Newtonsoft.Json.Formatting.None), "getoperators_callback");
            #endregion
        }



     

        /// <summary>
        /// 下载二维码图片保存到本地
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveqQrImage(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            // Page script must pass exactly two arguments, the image URL and a description; any
            // other count shows an error and nothing else happens.
            if (e.Arguments.Length != 2)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"url为空\")");
            }
            else
            {
                string uri = e.Arguments[0].ToString();
                string smsg = e.Arguments[1].ToString();//说明
                string strtitle = "二维码图片";    //默认下载文件标题
                // The image is fetched before the dialog opens, so a failed download ends the
                // method without showing a dialog.
                byte[] _imgbytes = GetBytesFromUrl(uri); //将转为stream流并下载至本地

                if (_imgbytes == null)
                {
                    this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                    return;
                }

                // An empty description keeps the default title as the suggested file name.
                if (!string.IsNullOrEmpty(smsg))
                {
                    strtitle = smsg;
                }
                SaveFileDialog dialog = new SaveFileDialog();//使用这个类，新建一个对话框。
                dialog.Filter = "png|*.png";//设置保存格式。
                dialog.FileName = strtitle;//设置默认文件标题
                // Errors from the dialog, the write or the opening step are reported in the page's
                // main-iframe frame instead of being thrown.
                try
                {
                    if (dialog.ShowDialog() == DialogResult.OK)//判断对话框是否是单击了“确定”。
                    {
                        string filename = dialog.FileName;//取得保存路径及文件名。
                        // FileMode.Create overwrites an existing file of the chosen name.
                        using (FileStream fs = new FileStream(filename, FileMode.Create))
                        {
                            fs.Write(_imgbytes, 0, _imgbytes.Length);//以流的形式保存methodresult，注意这里有两个参数。

                        }
                        // Opens the saved file with the shell's default program for its type.
                        Process.Start(filename);
                    }
                }
                catch (Exception ex)
                {
                    ((ChromiumBrowser)this.Chromium).Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage("+JsonConvert.SerializeObject("保存失败")+")");//执行js
                }
            }
        }

        /// <summary>
        /// 获取图片流
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetBytesFromUrl(string url)
        {
            byte[] bytes = null;
            try
            {
                bytes = null;
                // The URL from the page goes through SystemPara.ServerUrl before the request is
                // made.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SystemPara.ServerUrl(url));
                WebResponse response = request.GetResponse();
                System.IO.Stream stream = response.GetResponseStream();

                using (BinaryReader br = new BinaryReader(stream))
                {
                    // At most 500000 bytes are read; a shorter response yields a shorter array.
                    bytes = br.ReadBytes(500000);
                    br.Close();
                }
                response.Close();

                return bytes;
            }
            catch (Exception err)
            {
                // Any exception during the request or the read returns null, which SaveqQrImage
                // treats as a failed download.
                return bytes;
            }
        }


         


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopentyCont(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Exactly one argument, the text to copy, is required.
            if (e.Arguments.Length != 1)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"url为空\")");
                return;
            }
            string msg = e.Arguments[0].ToString();          
            try
            {
                // The true flag keeps the text on the clipboard after the application exits.
                System.Windows.Forms.Clipboard.SetDataObject(msg, true);
                ((ChromiumBrowser)this.Chromium).Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("复制成功") + ")");//执行js
            }
            catch (Exception err)
            {
                ((ChromiumBrowser)this.Chromium).Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("复制成功") + ")");//执行js
            }
        }
         
        #region 系统操作

        /// <summary>
        /// Matches the Win32 COPYDATASTRUCT layout so the lParam of a WM_COPYDATA message can be
        /// marshaled; lpData is read as a UTF-16 string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpData;
        }

        /// <summary>
        /// Win32 message id for data sent from another window with SendMessage.
        /// </summary>
        const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Win32 message id sent after the window has moved.
        /// </summary>
        static int WM_MOVE = 3;
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            try
            {
                // WM_COPYDATA is handled entirely here and returns without reaching base.WndProc.
                if (m.Msg == WM_COPYDATA)
                {
                    COPYDATASTRUCT MyCds = new COPYDATASTRUCT();
                    Type MyType = MyCds.GetType();
                    // GetLParam copies the sender's structure into a managed COPYDATASTRUCT,
                    // marshaling lpData into a string.
                    MyCds = (COPYDATASTRUCT)m.GetLParam(MyType);

                    #region //处理数据
                    try
                    {
                        // The payload is passed to LrPoint.DeString with a fixed key, then
                        // URL-decoded, then parsed. The outer JSON carries msgtype, sendid,
                        // callbackfunction and msgtext, and msgtext is itself a JSON string
                        // holding action and text.
                        JObject msgjosn = JObject.Parse(HttpUtility.UrlDecode(LrPoint.DeString(MyCds.lpData, "MSG_KEY_PLACEHOLDER")));
                        string msgtype = (string)Convert.ToString(msgjosn["msgtype"]);
                        JObject msgtext = JObject.Parse(Convert.ToString(msgjosn["msgtext"]));
                        // A missing action or text throws, and the catch below only logs it.
                        string action = msgtext["action"].ToString();  //消息类型
                        string str = msgtext["text"].ToString();  //接收过来的消息
                        string sendid = (string)Convert.ToString(msgjosn["sendid"]);  //获取发送唯一ID
                        string callbackfunction = (string)Convert.ToString(msgjosn["callbackfunction"]);  //获取回调函数名
                        JObject jsonobject = new JObject();
                        string strresult = ""; //处理结果 

                        #region 处理消息

                        // Any action other than the two handled cases is ignored.
                        switch (action)
                        {

                            case "getoperators_callback":
                                {
                                    try
                                    {
                                        // text is itself a JSON string, parsed again to read the
                                        // operators field.
                                        jsonobject = JObject.Parse(str);
                                        SystemPara.OPERATORS = (string)Convert.ToString(jsonobject["operators"]);

                                    }
                                    catch (Exception ex)
                                    {
                                        MyDebug.debug("getoperators_callback" + ex.Message);
                                    }

                                    break;
                                }
                            case "sendopenfunctionmsg_callback":
                                {
                                    try
                                    {
                                        jsonobject = JObject.Parse(str);
                                        ((ChromiumBrowser)this.Chromium).ExecuteJavascript("AsyncSendOpenFunctionMsgCallBack(" + jsonobject.ToString() + ")");
                                        // Set only after the page callback has been issued; if
                                        // parsing the reply throws, the flag is left unchanged.
                                        SystemPara.BisSuccessOpenFunction = "1";
                                        MyDebug.debug("sendopenfunctionmsg_callback：" + jsonobject);

                                    }
                                    catch (Exception ex)
                                    {
                                        MyDebug.debug("sendopenfunctionmsg_callback" + ex.Message);
                                    }

                                    break;
                                }

                        }
                        #endregion


                        if (!string.IsNullOrEmpty(strresult))
                        {
                            this.ExecuteJavascript(strresult);
                        }


                    }
                    catch (Exception err)
                    {
                        MyDebug.debug("frmMain WndProc Error:" + err.Message);
                    }

                    #endregion

                    return;
                }
                // After a move, the embedded browser is notified, and the message then continues
                // to the base handler.
                if (m.Msg == WM_MOVE)//窗体移动
                {
                    // BrowserHost can be null before the browser has been created.
                    if (((ChromiumBrowser)this.Chromium).BrowserHost != null)
                    {
                        ((ChromiumBrowser)this.Chromium).BrowserHost.NotifyMoveOrResizeStarted();
                    }
                }
                // Every message other than WM_COPYDATA reaches the base form handler.
                base.WndProc(ref m);
            }
            catch (Exception err)
            {
                // Exceptions from message handling are logged and not rethrown, so the message
                // loop keeps running.
                MyDebug.debug("frmMain WndProc Error:" + err.Message);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WindowSize(object sender, EventArgs e)
        {
            try
            {
                // A maximized window sends "min" and any other state, normal or minimized, sends
                // "max", so the page can switch its button icon.
                bool bMaxWinStatus = WindowState == FormWindowState.Maximized;
                string status = "max";
                if (bMaxWinStatus)
                {
                    status = "min";
                }
                else
                {
                    status = "max";
                }
                ((ChromiumBrowser)this.Chromium).ExecuteJavascript("ChangeFrameMinMaxBtnIcon('" + status + "')");
            }
            catch (Exception err)
            {

            }
        }

        #endregion


        #region 选择文件存储路径
 
        /// <summary>
        /// Can be called from a non-UI thread. Invoke runs the folder dialog on the UI thread and
        /// blocks until it closes, and the result is then read from m_SelectDirPath.
        /// </summary>
        public string SelectDirUrlMainData()
        {
            // Reset first so that a cancelled dialog does not return an earlier selection.
            m_SelectDirPath = "";
            this.Invoke(new DeleSelectDir(SelectDirFunRul));


            return m_SelectDirPath;

        }

        /// <summary>
        /// 选择存储位置
        /// </summary>
        private void SelectDirFunRul()
        {
            try
            {
                //打开文件夹选择框 
                System.Windows.Forms.FolderBrowserDialog dlg = new FolderBrowserDialog();
                dlg.Description = "请选择存放位置";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Only an OK result changes the shared field.
                    m_SelectDirPath = dlg.SelectedPath;
                }

            }
            catch (Exception err)
            {
                // Rethrown exceptions pass back through Invoke to the caller of
                // SelectDirUrlMainData.
                throw;
            }


        }
        #endregion


        #region 设计器自动生成的装码
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-created components only during an explicit dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }




        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.SuspendLayout();
            // 
            // frmMain
            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1392, 765);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.MinimumSize = new System.Drawing.Size(1229, 708);
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "头条抖音小程序";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Shown += new System.EventHandler(this.frmMain_Shown);
            this.Resize += new System.EventHandler(this.WindowSize);
            this.ResumeLayout(false);
        }

        #endregion

    }
}
