/*
 * Hosts an HTML interface in an embedded Chromium browser and bridges page script, remote servers
 * and another local application. Methods taking CfrV8HandlerExecuteEventArgs answer script calls,
 * either through e.SetReturnValue or by calling top.* functions with ExecuteJavascript. On load,
 * the form checks the account and may exit, then sets PublicClass.robotid from the server's robot
 * setting. SendOpenFunction posts a command to the other application and names ReturnLoginMessage
 * as its reply. WndProc handles that reply, which arrives as WM_COPYDATA, passes it to the page
 * and sets PublicClass.IsSuccessOpenFunction, which GetAuthMaxTime later reports to the page.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Chromium;
using Chromium.Event;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IxreDor.Common;
using IxreDor.BusinessLogic;
using IxreDor.Dal;
using IxreDor.Model;
using System.IO;


namespace IxreDor
{
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// WndProc uses this Windows message number to catch data sent from another process as a
        /// COPYDATASTRUCT in lParam.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;

        #region
        /// <summary>
        /// 获取服务器设置
        /// </summary>
        private void GetAuthMaxTime(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            t<string, string> tp = new t<string, string>(PublicData.Instance.InitData.WebSiteID, "Set_GetAuthMaxTime");
            string ss = JsonConvert.SerializeObject(tp);
            string url = PublicData.Instance.InitData.QuickApp_Server_URL + "ECLRAPI/api/Admin/Set_GetAuthMaxTime";
            // The reply must be JSON with a "result" flag and an "obj" payload. When result is
            // false, nothing is sent back to the page.
            string responseData = HttpUtil.SendHttpPost(url, ss);
            JObject otemp = JObject.Parse(responseData);
            if (Convert.ToBoolean(otemp["result"].ToString()))
            {
                // The payload is turned into JSON text by LrPoint.DeString, keyed with the
                // upper-cased WebSiteID. Its "entity" value is itself JSON text, so it is parsed a
                // second time.
                string AuthMaxTime = LrPoint.DeString(otemp["obj"].ToString(), PublicData.Instance.InitData.WebSiteID.ToUpper(), 0);
                JObject ojsobj = JObject.Parse(AuthMaxTime);
                JObject ojsentity = JObject.Parse(ojsobj["entity"].ToString());
                string AuthMaxTimeString = ojsentity["SetAppMaxAuthDate"].ToString();
                JObject oContext = new JObject();
                string WebSiteID = PublicData.Instance.InitData.WebSiteID;
                string QuickAppVer = Application.ProductVersion;//越快版本 
                // An empty date is passed through as an empty string. A date earlier than now is
                // replaced by the fixed string below. A later date is passed on unchanged.
                if (string.IsNullOrEmpty(AuthMaxTimeString))
                {
                    oContext.Add("AuthMaxTime", AuthMaxTimeString);
                }

                else
                {
                    DateTime maxtim = DateTime.Parse(AuthMaxTimeString);
                    oContext.Add("AuthMaxTime", maxtim < DateTime.Now ? "2020-01-11" : AuthMaxTimeString);
                }


                oContext.Add("WebSiteID", WebSiteID);//网站号
                oContext.Add("QuickAppVer", QuickAppVer);//版本号
                oContext.Add("isAdmin", PublicClass.isAdmin);
                oContext.Add("IsSuccessOpenFunction", PublicClass.IsSuccessOpenFunction);
                // The JObject's text is valid JSON, so it can be placed directly into the script
                // call as an object literal.
                base.ExecuteJavascript("top.setAppServer(" + oContext + ");");
            }

        }
        private void IsDebug(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returns the flag to the calling script at once, instead of through a callback.
            var returnValue = CfrV8Value.CreateBool(PublicData.Instance.InitData.IsDebug);
            e.SetReturnValue(returnValue);
        }
        private void ContextMenuHandler_OnBeforeContextMenu(object sender, CfxOnBeforeContextMenuEventArgs e)
        {
            //清空右键里面的菜单
            e.Model.Clear();
        }
        /// <summary>
        /// 显示开发工具
        /// </summary>
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            if (this != null)
            {
                // Calls the parameterless ShowDevTools inherited from the base form.
                ShowDevTools();
            }

        }
        private void SaveEchartsImage(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            // Expects the data URL, the file name without extension, and the MIME type. Any other
            // count answers the page with null.
            if (e.Arguments.Length != 3)
            {
                base.ExecuteJavascript("top.EchartsSaveImageResult(null);");
                return;
            }

            string dataUrl = e.Arguments[0].ToString();
            string filename = e.Arguments[1].ToString();
            string type = e.Arguments[2].ToString();

            string exName = type;
            // Only PNG and JPEG data-URL prefixes are removed. Any other input must already be
            // bare base64, or decoding fails and the page gets null.
            dataUrl = dataUrl.Replace("data:image/png;base64,", "");
            dataUrl = dataUrl.Replace("data:image/jpeg;base64,", "");
            byte[] bytes = null;
            try
            {
                bytes = Convert.FromBase64String(dataUrl);
            }
            catch (Exception)
            {
            }
            if (bytes == null)
            {
                base.ExecuteJavascript("top.EchartsSaveImageResult(null);");
                return;
            }



            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.Filter = @"Jpg格式图片(*.jpg)|*.jpg|Bmp格式图片(*.bmp)|*.bmp|Png格式图片(*.png)|*.png|图片格式(*.jpg,*.png,*.bmp)|*.jpg; *.png; *.bmp";
            // The MIME type only picks the extension. For example, "image/jpeg" with filename
            // "chart" suggests "chart.jpg", and an unknown type answers null.
            switch (exName)
            {
                case "image/jpeg":
                    exName = ".jpg";
                    break;
                case "image/bmp":
                    exName = ".bmp";
                    break;
                case "image/png":
                    exName = ".png";
                    break;
                default:
                    exName = "";
                    break;
            }
            if (exName.Length == 0)
            {
                base.ExecuteJavascript("top.EchartsSaveImageResult(null);");
                return;
            }
            saveFileDlg.FileName = (filename + exName); ;
            try
            {
                // Cancelling the dialog, or saving successfully, sends no result to the page. Only
                // the failure path below calls it.
                if (saveFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string fash = saveFileDlg.FileName;
                    using (FileStream st2 = new FileStream(fash, FileMode.Create))
                    {
                        // The decoded bytes are written as they are. The chosen extension does not
                        // convert the image format.
                        st2.Write(bytes, 0, bytes.Length);
                    }
                    // Starting a file path opens it with the program associated with its
                    // extension.
                    Process.Start(fash);
                }

            }
            catch (Exception eto)
            {
                ErrorLog.AddDebug("Echarts导出图片失败", eto);
                // Failures after decoding answer with an empty JSON string rather than null, on
                // the frame named "main".
                base.Chromium.Browser.GetFrame("main").ExecuteJavaScript("top.EchartsSaveImageResult(" + JsonConvert.SerializeObject("") + ");");
            }


        }
        #endregion

        /// <summary>
        /// Matches the field order of the Win32 COPYDATASTRUCT so that Message.GetLParam can copy
        /// it. lpData is marshalled as an ANSI string read up to its terminator, and WndProc never
        /// reads cbData.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        #region
        private void frmMain_Load(object sender, EventArgs e)
        {
            int closeCore;
            // An empty message, or the text "LRIDNOMATCH", lets loading continue. Any other
            // message is shown as an error, and then the application exits.
            string checkLRIDIsQickAppMess = AsycDataBLL.CheckLRIDIsQickApp(out closeCore);
            if ((checkLRIDIsQickAppMess.Length > 0 && !checkLRIDIsQickAppMess.Equals("LRIDNOMATCH")))
            {
                DialogResult result = MessageBox.Show(checkLRIDIsQickAppMess, "警告", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // With only an OK button, the box returns OK, so this branch exits the application
                // after it is shown.
                if (result == DialogResult.OK)
                {
                    // Only when closeCore is 1 is a page opened in the external browser before
                    // exit.
                    if (closeCore == 1)
                    {
                        OpenBrowser.BrowserOpen(AppInitPara.LrHomeUrlQuickApp + "/index.php?c=LRQuickClick&a=QuickAppClickLogin");
                    }
                    Application.Exit();
                    return;
                }
            }
            this.Text = "关键词快手- V" + PublicData.Instance.InitData.SYSTEM_VERSION;
            /*初始化域名*/
            AsycDataBLL.GetBratatoDoMainUrl();
            string resultUrls = DaoRobot.GetRobotAuth();
            // A JSON boolean converts to "True" or "False", so {"isRobot":false} selects the first
            // value below.
            var com = JObject.Parse(resultUrls)["isRobot"].ToString();
            if (com == "False")
            {
                PublicClass.robotid = "1234";
            }
            else
            {
                PublicClass.robotid = "241736";
            }
        }
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {



        }
        private void SendOpenFunction(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Exactly two script arguments are required: the command and the message. Otherwise
            // the text "Arguments" is returned to the script.
            if (e.Arguments == null || e.Arguments.Length != 2)
            {
                e.SetReturnValue(CfrV8Value.CreateString("Arguments"));
                return;
            }
            JObject oredata = new JObject();
            oredata.Add("WebSiteID", PublicData.Instance.InitData.WebSiteID);//网站号
            oredata.Add("LoginName", PublicData.Instance.InitData.LoginName);//用户名
            oredata.Add("RequestID", "Client");//客服端交换数据 
            oredata.Add("CMD", e.Arguments[0].StringValue);//客服端交换数据 
            oredata.Add("Msg", e.Arguments[1].StringValue);//客服端交换数据 
            // ReturnLoginMessage names the reply. WndProc handles a WM_COPYDATA message whose cmd
            // has that name.
            AppSendParaUtil.SendToLRAppPara(PublicData.Instance.InitData.SendAppid, "0", oredata.ToString(Newtonsoft.Json.Formatting.None), "ReturnLoginMessage");
            // An empty string tells the script the send call completed.
            e.SetReturnValue(CfrV8Value.CreateString(""));
        }
        protected override void WndProc(ref Message m)
        {

            // WM_COPYDATA is handled entirely here and never passed to base.WndProc.
            if (m.Msg == WM_COPYDATA)
            {
                COPYDATASTRUCT cQuickInfno = new COPYDATASTRUCT();
                Type t = cQuickInfno.GetType();
                // Copies the structure that lParam points to. This is valid only while this
                // message is being handled.
                cQuickInfno = (COPYDATASTRUCT)m.GetLParam(t);
                try
                {
                    // lpData is turned by LrPoint.DeString and URL-decoding into JSON with
                    // "method", "arguments", "id" and "cookiestr". "arguments" is itself JSON
                    // text, and its "cmd" and "msg" fields are required.
                    string mess = LrPoint.DeString(cQuickInfno.lpData, ConstConfigValue.QuickAppInfno, 0);
                    JObject jtemp = JObject.Parse(System.Web.HttpUtility.UrlDecode(mess));
                    //方法
                    string obj = ConvertTo.ToObjectString(jtemp["method"]);
                    //方法的参数
                    JObject objarg = JObject.Parse(ConvertTo.ToObjectString(jtemp["arguments"]));
                    string sourceName = objarg["cmd"].ToString();
                    string sourceMsg = objarg["msg"].ToString();
                    //返回ID
                    string returnId = ConvertTo.ToObjectString(jtemp["id"]);
                    string cookiestr = ConvertTo.ToObjectString(jtemp["cookiestr"]);
                    //消息
                    JObject oReturnObj = new JObject();
                    string strcallBack = "";
                    string cmdl = sourceName;
                    // Only ReturnLoginMessage triggers any action. Other commands are parsed and
                    // then dropped.
                    switch (cmdl)
                    {
                        case "ReturnLoginMessage"://返回登录结果 
                            try
                            {
                                oReturnObj = JObject.Parse(sourceMsg);
                                base.ExecuteJavascript("top.ChromeCaptchaCodeReturnLoginMessage(" + oReturnObj.ToString() + ");");
                                // Set only after the message parses and the page call returns. If
                                // msg is not valid JSON, the flag keeps its previous value.
                                PublicClass.IsSuccessOpenFunction = "1234";
                            }
                            catch (Exception t1)
                            {
                                ErrorLog.AddDebug("ReturnLoginMessage" + t1.Message);

                            }
                            break;
                    }
                    if (!string.IsNullOrEmpty(strcallBack))
                    {
                        base.ExecuteJavascript(strcallBack);

                    }
                }
                catch (Exception ex)
                {
                    // Any decoding or parsing failure is logged, and the message is dropped
                    // without being handled elsewhere.
                    ErrorLog.AddDebug("UDPMessager_FormClosed" + ex.Message);

                }

            }
            else
            {

                try
                {
                    // Exceptions from the base handler are logged and swallowed, so they never
                    // leave WndProc.
                    base.WndProc(ref m);
                }
                catch (Exception t)
                {
                    ErrorLog.AddDebug("UDPMessager_FormClosed" + t.Message);

                }
            }
        }
        #endregion

    }
}
