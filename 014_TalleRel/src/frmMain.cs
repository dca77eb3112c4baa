/*
 * Hosts an HTML page in a Chromium-based form and links it to a separate desktop application and
 * to local Windows features. At startup the form sends a "getoperators" request through
 * AppSendParaUtil and names "getoperators_callback" as the reply action. WndProc receives window
 * messages numbered 74, reads the JSON inside them and, depending on the action, stores results in
 * SystemPara or forwards them to page script. The remaining public handlers take
 * CfrV8HandlerExecuteEventArgs from page script and save chart or QR images, copy text, pick a
 * folder or copy a bundled archive. They report back by running JavaScript in the page or in its
 * "main-iframe" frame.
 */
extern alias ObviNorExe;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using COPYDATASTRUCT = ObviNorExe::ObviNor.Common.ImportFromDLL.COPYDATASTRUCT;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using TalleRel.Common;
using TalleRel.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Schema;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium.Event;
using System.Net;
using System.IO;
using System.Web;
using TalleRel.BusinessLogic;
using System.Reflection.Emit;
namespace TalleRel
{
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// Window message sent after the form moves; WndProc passes it on to the embedded browser
        /// before the normal handling.
        /// </summary>
        static Int32 WM_MOVE = 0x0003;
        public string ModifyDataJs = "";

        /// <summary>
        /// Handles custom message 74 completely here and returns without calling base.WndProc for
        /// it. Every other message goes to the base form, and any exception from that call is
        /// logged rather than thrown.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 74)
            {
                // The LParam of message 74 points to a COPYDATASTRUCT, and this line marshals that
                // structure into a managed copy.
                COPYDATASTRUCT cds = new COPYDATASTRUCT();
                Type mytype = cds.GetType();
                cds = (COPYDATASTRUCT)m.GetLParam(mytype);
                try
                {
                    string strText = cds.lpData;
                    string MsgText = "";
                    // The payload is unwrapped in three steps: LrPoint.DeString with a fixed key,
                    // then URL-decoding, then JSON parsing. A failure at any step goes to the
                    // outer catch and the message is dropped.
                    JObject ajb = JObject.Parse(HttpUtility.UrlDecode(LrPoint.DeString(strText, "YOUR_MESSAGE_KEY")));
                    string msgtype = (string)ajb["msgtype"];
                    // "msgtext" holds a JSON string, not an object, so it is parsed a second time.
                    // Its "action" chooses the case below, and its "text" is yet another JSON
                    // string. For example, text {"operators":"a,b"} under action
                    // getoperators_callback stores "a,b". If "action" is missing, ToString throws
                    // and the outer catch logs it.
                    JObject msgtext = JObject.Parse((string)ajb["msgtext"]);
                    string action = msgtext["action"].ToString();
                    string result = msgtext["text"].ToString();
                    string sendid = (string)ajb["sendid"];
                    string callback = (string)ajb["callbackfunction"];
                    JObject jsonresult = new JObject();
                    switch (action)
                    {
                        //调用微客宝开发工具接口，获取当前微小程序操作小二返回
                        case "getoperators_callback":
                            try
                            {
                                jsonresult = JObject.Parse(result);
                                // Stores the operators value for later use by the rest of the
                                // program, or null if the key is absent.
                                SystemPara.OPERATORS = (string)jsonresult["operators"];
                            }
                            catch (Exception ex)
                            {
                                MyDebug.debug("getoperators_callback" + ex.Message);
                            }
                            break;
                        //调用微客宝开发工具接口，执行数据结果处理
                        case "sendopenfunctionmsg_callback":
                            try
                            {
                                jsonresult = JObject.Parse(result);
                                // The parsed reply is inserted as an object literal into the page
                                // function call. BisSuccessOpenFunction is set to "1" only when
                                // parsing and the script call both succeed.
                                Chromium.ExecuteJavascript("AsyncSendOpenFunctionMsgCallBack(" + jsonresult.ToString() + ")");
                                SystemPara.BisSuccessOpenFunction = "1";
                                MyDebug.debug("sendopenfunctionmsg_callback：" + jsonresult);
                            }
                            catch (Exception ex)
                            {
                                MyDebug.debug("sendopenfunctionmsg_callback" + ex.Message);
                            }
                            break;

                        default:
                            break;
                    }

                    if (!string.IsNullOrEmpty(MsgText))
                    {
                        this.ExecuteJavascript(MsgText);
                    }
                }
                catch (Exception ex)
                {
                    MyDebug.debug("frmMain WndProc Error:" + ex.Message);
                }
                return;
            }

            if (m.Msg == WM_MOVE)
            {
                // Before the browser is created BrowserHost is null, so a move at that point is
                // simply ignored.
                if (Chromium.BrowserHost != null)
                {
                    Chromium.BrowserHost.NotifyMoveOrResizeStarted();
                }
            }

            try
            {
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                MyDebug.debug("frmMain WndProc Error:" + ex.Message);
            }
        }


        //窗体载入
        private void frmMain_Shown(object sender, EventArgs e)
        {
            
            // The request body carries the current user and site identifiers, serialized without
            // indentation.
            JObject MsgPara = new JObject();
            MsgPara["userid"]= SystemPara.UserName;
            MsgPara["siteid"] = SystemPara.Siteid;
          
       
            TalleRel.Common.AppSendParaUtil.SendToLRAppPara(SystemPara.SendappId.ToString(), "getoperators", MsgPara.ToString(Newtonsoft.Json.Formatting.None), "getoperators_callback");
        }

        /// <summary>
        /// Page-script handler that takes three arguments: a PNG data URL, a task name and a chart
        /// title. A wrong argument count, bad Base64 or an unknown title shows
        /// AlertParaErrorMsg("0") and saves nothing.
        /// </summary>
        private void SaveEchartsImage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length != 3)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                return;
            }


            string Content = ((object[])e.Arguments)[0].ToString();
            string taskName = ((object[])e.Arguments)[1].ToString();
            string Img = ((object[])e.Arguments)[2].ToString();
            // Strips the data-URL prefix so that only the Base64 part is left. Each space is then
            // treated as '+' before decoding.
            Content = Content.Replace("data:image/png;base64,", "");
            Content = Content.Replace(" ", "+");
            byte[] bytes = null;

            try
            {
                bytes = Convert.FromBase64String(Content);  //转成byte[] 
            }
            catch (Exception ex)
            {
            }


            if (bytes == null)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "png|*.png";

            string devName ="";

            string exportCell = Img;

            // Accepts only the four listed chart titles. Any other value leaves devName empty,
            // which the check below rejects.
            switch (exportCell)
            {
                case "对话统计":
                    devName = "对话统计";
                    break;
                case "访客统计":
                    devName = "访客统计";
                    break;
                case "访客来源统计":
                    devName = "访客来源统计";
                    break;
                case "对话类别饼状图统计":
                    devName = "对话类别饼状图统计";
                    break;
                default:
                    break;
            }

            bool bRet = (devName.Length == 0);
            if (bRet)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                return;
            }
            // The suggested file name is the task name followed by the chart title. For example,
            // task "A" with "访客统计" suggests "A访客统计".
            sfd.FileName = taskName + devName;

            try
            {
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string localFilePath = sfd.FileName.ToString();
                    // FileMode.Create overwrites an existing file at the chosen path. The finally
                    // block closes the stream even if the write fails.
                    FileStream fs = new FileStream(localFilePath, FileMode.Create);
                    try
                    {
                        fs.Write(bytes, 0, bytes.Length);
                    }
                    finally
                    {
                        fs.Dispose();
                    }
                    OpenSavedImage(localFilePath);
                }
            }
            catch
            {
                // Any failure in the dialog, the write or the opening step shows "保存失败" in the
                // main-iframe frame. SerializeObject turns the text into a quoted and escaped
                // JavaScript string.
                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + (JsonConvert.SerializeObject("保存失败")) + ")");
            }
        }


        /// <summary>
        /// Page-script handler that takes an image URL and a suggested file name, and uses "二维码图片"
        /// when the name is empty. It downloads the image with GetBytesFromUrl and then saves it
        /// the same way SaveEchartsImage does.
        /// </summary>
        public void SaveqQrImage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length != 2)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"url为空\")");
                return;
            }
            string imageurl = ((object[])e.Arguments)[0].ToString();
            string strPath = ((object[])e.Arguments)[1].ToString();
            string devName = strPath;
            switch (strPath)
            {
                case "":
                    devName = "二维码图片";
                    break;
                default:
                    break;
            }
            byte[] bytes = GetBytesFromUrl(imageurl);
            if (bytes == null)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                return;
            }
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "png|*.png";
            bool bRet = (devName.Length == 0);
            if (bRet)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                return;
            }
            sfd.FileName = devName;
            try
            {
                if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string localFilePath = sfd.FileName.ToString();
                    FileStream fs = new FileStream(localFilePath, FileMode.Create);
                    try
                    {
                        fs.Write(bytes, 0, bytes.Length);
                    }
                    finally
                    {
                        fs.Dispose();
                    }
                    OpenSavedImage(localFilePath);
                }
            }
            catch
            {
                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + (JsonConvert.SerializeObject("保存失败")) + ")");
            }
        }

        /// <summary>
        /// 打开已保存的png图片
        /// </summary>
        private void OpenSavedImage(string localFilePath)
        {
            // Opens the file with its associated program only when its extension is .png, ignoring
            // case. A file saved under another extension is written but not opened.
            if (string.Equals(Path.GetExtension(localFilePath), ".png", StringComparison.OrdinalIgnoreCase))
            {
                System.Diagnostics.Process.Start(localFilePath);
            }
        }

        /// <summary>
        /// 通过远程Url获取其图片的byte数组
        /// </summary>
        /// <param name="url">指定Url网址</param>
        /// <returns></returns>
        public byte[] GetBytesFromUrl(string url)
        {
            // Returns null when the request or the read throws. A successful but empty response
            // gives an empty array, not null.
            byte[] b = null;
            try
            {
                //获取远程图片
                HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(SystemPara.ServerUrl(url));
                WebResponse myRes = myReq.GetResponse();
                Stream stream = myRes.GetResponseStream();
                BinaryReader br = new BinaryReader(stream);
                // Reads at most 1000 * 500 = 500,000 bytes, so only that much of a longer response
                // is kept.
                b = br.ReadBytes(1000 * 500);
                br.Close();
                myRes.Close();
                return b;
            }
            catch (Exception ex)
            {
                return b;
            }
        }

        //复制
        public void CopentyCont(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length != 1)
            {
                this.ExecuteJavascript("AlertParaErrorMsg(\"url为空\")");
                return;
            }
            string url = ((object[])e.Arguments)[0].ToString();
            try
            {
                Clipboard.SetDataObject(url, true);
                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("layer.msg('复制成功！', { icon: 1, time: 1000 })");
            }
            catch (Exception ex)
            {
                Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("layer.msg('复制失败！', { icon: 1, time: 1000 })");
            }
        }
         

        /// <summary>
        /// 特规下更改窗体状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowSize(object sender, EventArgs e)
        {
            try
            {
                string btnName = "max";
                if (this.WindowState == FormWindowState.Maximized)
                {
                    btnName = "min";
                }
                else
                {
                    btnName = "max";
                }
                Chromium.ExecuteJavascript("ChangeFrameMinMaxBtnIcon('" + btnName + "')");
            }
            catch (Exception ex)
            {


            }


        }



        /// <summary>
        /// Page-script handler that opens the browser developer tools for this form.
        /// </summary>
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            this.ShowDevTools();
        }

        /// <summary>
        /// 选择文件目录获取文件目录
        /// </summary>
        /// <returns></returns>
        public string SelectDirUrlMainData()
        {
            string RetUrl = "";
            DeleSelectDir m_DeleSelectDir = new DeleSelectDir(SelectDirFunRul);
            m_SelectDirPath = "";

            this.Invoke(m_DeleSelectDir);//窗体线程调用       
            RetUrl = m_SelectDirPath;
            return RetUrl;
        }


        /// <summary>
        /// 线程方法
        /// </summary>
        private void SelectDirFunRul()
        {
            bool isOk = false;
            try
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();

                dialog.Description = "请选择存放位置";
                isOk = dialog.ShowDialog() == DialogResult.OK;
                if (isOk)
                {
                    m_SelectDirPath = dialog.SelectedPath;
                }

            }
            catch (Exception ex)
            {

                // Rethrows dialog errors, so they reach the caller through Invoke.
                throw;
            }

        }

        //拷贝文件
        public int CopyFile(string url)
        {
            int ObjectRet = 0;

            try
            {
                string filename = System.Windows.Forms.Application.StartupPath + "\\ZenneMex.rar";
                string dowmload = url + "\\ZenneMex.rar";
                bool bRet = File.Exists(filename);

                if (bRet)
                {
                    File.Copy(filename, dowmload, true);
                }
                ObjectRet = 1;
            }
            catch (Exception ex)
            {
                MyDebug.debug("下载文件失败：" + @ex.Message);
            }
            return ObjectRet;
        }


    }


}
