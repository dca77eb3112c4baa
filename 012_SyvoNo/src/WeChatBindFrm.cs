/*
 * Binds a WeChat account to the current user. The first path is a page in an embedded WebBrowser;
 * on request, a second path opens a scan page in the external browser and polls the server. The
 * embedded page reports its outcome through the public JS* methods, which scripts reach because
 * the form is ComVisible and set as ObjectForScripting. The polling path runs BeginBindCheck, then
 * the BackgroundWorker, then RunWorkerCompleted, which restarts the worker, sets DialogResult OK,
 * or shows the retry link while a one-second timer counts down. BeginBindCheck must set act and
 * currentcode before the worker starts, because DoWork reads both.
 */
using HistoryRecord.Common.Http;
using System;
using System.Windows.Forms;
using System.Web;
using System.Diagnostics;
using System.Security.Permissions;
using Newtonsoft.Json;
using System.Drawing;
using System.ComponentModel;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace SyvoNo
{
    /// <summary>
    /// 用户绑定微信界面
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public partial class WeChatBindFrm : Form
    {
        //强制绑定
        public bool ForceBind = false;
        /// <summary>
        /// Account name sent instead of LRPara.USERID when ForceBind is true, both in the scan URL
        /// (Base64 encoded) and in the poll's oname key.
        /// </summary>
        public string ForceBindName = string.Empty;
        //管理员绑定
        public bool AdminBind { get; set; }
        /// <summary>
        /// Filled either by JSBindSuccess from the embedded page or by bgw_DoWork from the poll
        /// response; callers read it together with Remark, NewBind and NickName after an OK result.
        /// </summary>
        public long BindID = 0;
        /// <summary>
        /// Created in code rather than in the designer file; it fills the form until tsslLink_Click
        /// hides it.
        /// </summary>
        WebBrowser webBrowser;
        public string Remark { get; set; }
        public bool NewBind = false;
        public string NickName = string.Empty;
        /// <summary>
        /// Seconds left in the scan countdown; BeginBindCheck sets it to 120 and timeCount_Tick
        /// decrements it.
        /// </summary>
        int count = 0;
        /// <summary>
        /// Poll action chosen by BeginBindCheck, either "bindcheck" or "forcebindcheck"; DoWork
        /// rejects any value not containing "bindcheck".
        /// </summary>
        string act = string.Empty;
        /// <summary>
        /// Per-attempt token that is put in the scan URL and sent as the poll's code key; a normal
        /// bind succeeds only if the server echoes it back.
        /// </summary>
        string currentcode = string.Empty;
        /// <summary>
        /// Created lazily on the first poll and then reused; whether it already exists also decides
        /// whether DoWork waits before polling.
        /// </summary>
        wwHttp loHttp = null;

        /// <summary>
        /// The browser is added after InitializeComponent, so mainPanel starts behind it until
        /// BeginBindCheck calls BringToFront.
        /// </summary>
        public WeChatBindFrm()
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
            //初始化页面
            ShowWebBrowser();
        }

        #region 初始化打开
        /// <summary>
        /// Builds the docked browser with shortcuts, context menu, scroll bars and script error
        /// dialogs turned off.
        /// </summary>
        private void ShowWebBrowser()
        {
            webBrowser = new WebBrowser();
            this.webBrowser.WebBrowserShortcutsEnabled = false;   //禁用快捷键
            this.webBrowser.IsWebBrowserContextMenuEnabled = false; //禁用右键菜单
            this.webBrowser.ScrollBarsEnabled = false;  //禁用滚动条
            this.webBrowser.ScriptErrorsSuppressed = true;  //禁用脚本错误
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(378, 578);
            this.webBrowser.TabIndex = 1;
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Location = new Point(0, 0);
            this.Controls.Add(this.webBrowser);
        }

        /// <summary>
        /// 浏览器版本
        /// </summary>
        public void SetIEVersion()
        {
            // Ver is used when the browser major version is 9 or cannot be parsed (0); RegVal is
            // used for any other major version.
            int Ver = 9999, RegVal = 8888;

            // Any exception, such as the key being unavailable for writing, is swallowed so form
            // loading continues.
            try
            {
                //将程序自己写入注册表
                string FileName = System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".exe";

                // Opened under HKLM for read/write; if the key is missing, OpenSubKey returns null
                // and nothing is written.
                RegistryKey LocalKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION",
                     RegistryKeyPermissionCheck.ReadWriteSubTree);
                System.Version ver = this.webBrowser.Version;
                int Value = Ver;
                string[] vers = ver.ToString().Split(new char[] { '.' });
                int ie = 0;
                // Takes the major version from the dotted string; for example "11.0.9600.16384"
                // gives 11, so Value becomes 8888.
                int.TryParse(vers[0], out ie);
                if (ie != 0 && ie != 9)
                    Value = RegVal;
                if (LocalKey != null)
                {
                    // Stored as a DWORD named after the running executable, for example "App.exe".
                    LocalKey.SetValue(FileName, Value, RegistryValueKind.DWord);
                    LocalKey.Close();
                }
            }
            catch
            {
            }
        }
        #endregion

        #region 信息
        /// <summary>
        /// 窗口_加载
        /// </summary>
        private void WeChatBindFrm_Load(object sender, EventArgs e)
        {
            //隐藏mainPanel
            this.mainPanel.Visible = false;
            //初始化微信Browser
            SetIEVersion();
            //固定大小
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            // Exposes this form's public methods to page script, which is how the JS* callbacks
            // are reached.
            this.webBrowser.ObjectForScripting = this;
            this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
            //开始绑定
            WXBind();
        }

        /// <summary>
        /// Starts the embedded flow; the state parameter packs site, Base64 user id, SN,
        /// URL-encoded remark, an optional "_admin" and a final "_b64".
        /// </summary>
        private void WXBind()
        {
            mainPanel.Visible = false;
            string urlPara = SystemPara.OAuth_URL + "API/Authorize.aspx?";
            urlPara = urlPara + "state=lr_wx_bind_" + LRPara.SITEID + "_" + CheckData.Base64Encode(LRPara.USERID) + "_" + LRPara.SN;
            urlPara = urlPara + "_" + HttpUtility.UrlEncode(Remark);

            //判断管理员  
            bool IsAdmin = LRPara.ISADMIN == "true";
            // The admin suffix depends on the exact string "true" in LRPara.ISADMIN.
            if (IsAdmin)
            {
                urlPara = urlPara + "_admin";
            }
            urlPara = urlPara + "_b64";
            // Appending the current tick count makes each request URL differ.
            urlPara = urlPara + "&_t=" + DateTime.Now.Ticks.ToString();

            webBrowser.Navigate(urlPara);
        }

        private void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                WebBrowser loWebBrowser = sender as WebBrowser;
                // Pages with no body or empty body HTML are ignored.
                if (loWebBrowser == null || loWebBrowser.Document == null || loWebBrowser.Document.Body == null || string.IsNullOrEmpty(loWebBrowser.Document.Body.InnerHtml))
                {
                    return;
                }
                // Mouse hooks are attached only on pages whose host contains open.weixin.qq.com.
                if (loWebBrowser.Name.CompareTo("webBrowser") == 0 && loWebBrowser.Url.Host.IndexOf("open.weixin.qq.com") > -1)
                {
                    webBrowser.Document.Body.MouseLeave += new HtmlElementEventHandler(Body_MouseLeave);
                    webBrowser.Document.Body.MouseOver += new HtmlElementEventHandler(Body_MouseOver);
                }
            }
            catch (Exception oerr)
            {
                MyDeBug.debug("WeChatBindFrm-webBrowser_DocumentCompleted:" + oerr.ToString());
            }
        }

        void Body_MouseOver(object sender, HtmlElementEventArgs e)
        {
            // Fades in the tip window 10 pixels to the right of this form, aligned with its top.
            WeChatVerifyTipFrm.Instance.Fadein(new Point(this.Location.X + this.Width + 10, this.Location.Y));
        }

        void Body_MouseLeave(object sender, HtmlElementEventArgs e)
        {
            WeChatVerifyTipFrm.Instance.Fadeout();
        }

        /// <summary>
        /// 提供给外部调用的方法
        /// </summary>
        public void JSBindSuccess(string bindid,string remark,string isnew, string nickname)
        {
            // isnew must parse to 1 for NewBind to be true; setting DialogResult last means the
            // fields are filled before the form's result is set.
            try
            {
                this.BindID = CheckData.Check_Long(bindid);
                this.Remark = remark;
                this.NewBind = CheckData.Check_Int( isnew) == 1;
                this.NickName = nickname;
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception oerr)
            {
                MyDeBug.debug("WeChatBindFrm-BindSuccess:" + oerr.ToString());
            }
        }

        /// <summary>
        /// 提供给外部调用的方法
        /// </summary>
        public void JSBindCancel()
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 提供给外部调用的方法
        /// </summary>
        public void JSBindRetry()
        {
            // Reloads the embedded page with a fresh URL.
            WXBind();
        }


        /// <summary>
        /// 提供给外部调用的方法
        /// </summary>
        public void JSForceBindSuccess()
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 提供给外部调用的方法
        /// </summary>
        public void JSForceBindRetry()
        {
            WXBind();
        }

        /// <summary>
        /// 提供给外部调用的方法
        /// </summary>
        public void JSForceBindCancel()
        {
            this.DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region 页面点击
        /// <summary>
        /// 链接
        /// </summary>
        private void tsslLink_Click(object sender, EventArgs e)
        {
            // Hides the status strip and browser so mainPanel's countdown view is what remains,
            // then switches to the external-browser scan.
            try
            {
                this.statusStrip1.Visible = false;
                this.webBrowser.Visible = false;
                WeChatVerifyTipFrm.Instance.Hide();
                BeginBindCheck();
            }
            catch (Exception oerr)
            {
                MyDeBug.debug("frmWXVerify-tsslLink_Click:" + oerr.ToString());
            }
        }

        /// <summary>
        /// 获取绑定QCcode,开始绑定
        /// </summary>  
        private void BeginBindCheck()
        {
            // If the worker is still busy, RunWorkerAsync throws InvalidOperationException; the
            // catch logs it and the scan page is not opened.
            try
            {
                // The "n" format gives 32 hex digits without hyphens, so the token adds no extra
                // separators to the underscore-joined state.
                currentcode = Guid.NewGuid().ToString("n");

                string urlPara = SystemPara.OAuth_URL + "API/Authorize.aspx?";
                if (ForceBind)
                {        //强制绑定
                    // The force-bind state carries the Base64 target name and the token but no SN,
                    // remark or "_b64" suffix.
                    urlPara = urlPara + "state=lr_wx_pageforcebind_" + LRPara.SITEID + "_" + CheckData.Base64Encode(ForceBindName);
                    urlPara = urlPara + "_" + currentcode;
                    act = "forcebindcheck";
                }
                else
                {
                    urlPara = urlPara + "state=lr_wx_pagebind_" + LRPara.SITEID + "_" + CheckData.Base64Encode(LRPara.USERID) + "_" + LRPara.SN;
                    // Unlike WXBind, the remark here is Base64 encoded rather than URL encoded.
                    urlPara = urlPara + "_" + CheckData.Base64Encode(Remark) + "_" + currentcode + "_b64";
                    act = "bindcheck";
                }
                urlPara = urlPara + "&_t=" + DateTime.Now.Ticks.ToString();

                this.labTip.Text = "正在浏览器中完成微信扫码登录...";
                // This replaces the designer's 60-second text; with the one-second timer the
                // dialog ends about 121 seconds later (120 ticks down to 0, one more tick to
                // cancel).
                count = 120;
                this.labTimeTip.Text = string.Format("请在{0}秒内完成扫码", count);
                this.mainPanel.Dock = DockStyle.Fill;
                mainPanel.Visible = true;
                this.labTimeTip.Visible = true;
                mainPanel.BringToFront();
                this.timeCount.Start();
                this.linkRetry.Visible = false;

                //线程开始
                this.bgw.RunWorkerAsync();
                //在浏览器中打开扫码页面
                OpenUrlUtil.OpenURL(urlPara);
            }
            catch (Exception oerr)
            {
                MyDeBug.debug("frmWXBind-BeginBindCheck:" + oerr.ToString());
            }
        }

        /// <summary>
        /// 重试
        /// </summary>
        private void linkRetry_Click(object sender, EventArgs e)
        {
            // Starting a busy BackgroundWorker again would throw, so retry is ignored while a poll
            // is running.
            if (!bgw.IsBusy)
            {
                this.BeginBindCheck();
            }
        }
        #endregion

        #region 按照定时器计时
        /// <summary>
        /// 扫码倒计时
        /// </summary>
        private void timeCount_Tick(object sender, EventArgs e)
        {
            // Worked trace: 120 on the first tick becomes 119, the 120th tick shows 0, and the
            // 121st tick reaches the timeout branch.
            bool ltimeOut = count <= 0;
            if (!ltimeOut)
            {
                count--;
                this.labTimeTip.Text = string.Format("请在{0}秒内完成扫码", count);
                return;
            }
            bool lIsBusy = this.bgw.IsBusy;
            if (lIsBusy)
            {
                // DoWork checks CancellationPending only at its start, so a poll already sleeping
                // or waiting on the request still runs to completion.
                this.bgw.CancelAsync();
            }
            // The dialog is given a Cancel result whether or not a poll was running.
            this.DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region 后台线程
        /// <summary>
        /// 后台线程
        /// </summary>
        private void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Each run makes one poll and returns a string array whose first item is a status code
            // read by bgw_RunWorkerCompleted; the worker does not loop by itself.
            try
            {
                BackgroundWorker worker = sender as BackgroundWorker;

                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                if (this.loHttp == null)
                {
                    this.loHttp = new wwHttp();
                    this.loHttp.PostMode = 2;
                    this.loHttp.KeepAlive = true;
                }
                else
                {
                    // Later polls wait two seconds first, so polling runs about every two seconds
                    // plus request time, also after a retry.
                    System.Threading.Thread.Sleep(2000);
                }
                loHttp.AddPostKey("RESET", "");
                // This check sits after the RESET key is added but before any other keys; an act
                // not containing "bindcheck", such as the empty start value, yields "err".
                if (act.IndexOf("bindcheck") < 0)
                {
                    e.Result = new string[] { "err" };
                    return;
                }
                loHttp.AddPostKey("act", act);
                loHttp.AddPostKey("siteid", LRPara.SITEID);
                if (ForceBind)
                {
                    loHttp.AddPostKey("oname", ForceBindName);
                }
                else
                {
                    loHttp.AddPostKey("oname", LRPara.USERID);
                }

                loHttp.AddPostKey("code", currentcode);

                // The POST carries act, siteid, oname and code.
                string ss = loHttp.GetUrl(SystemPara.OAuth_URL + "API/ClientCheck.ashx?_t=" + DateTime.Now.Ticks.ToString());
                if (loHttp.Error)
                {
                    MyDeBug.debug("frmWXBind-bgw_DoWork:ErrorMsg=" + loHttp.ErrorMsg);
                    e.Result = new string[] { "1001" };
                    return;
                }
                // Invalid JSON throws and ends in the catch as "err"; "1002" covers text that
                // parses to something other than an object, such as an array.
                JObject ljo = JsonConvert.DeserializeObject(ss) as JObject;
                if (ljo == null)
                {//结果解析失败
                    e.Result = new string[] { "1002" };
                    return;
                }
                if (CheckData.Check_Bool(ljo["IsError"]))
                {//错误信息
                    e.Result = new string[] { "1006", ljo["Message"].ToString() };
                    return;
                }
                // checkok 0 means keep polling, 2 means a server-supplied error message, 1 means
                // done, and any other value gives "err".
                int lcheckok = CheckData.Check_Int(ljo["Data"]["checkok"]);
                string lcode = ljo["Data"]["code"].ToString();
                if (lcheckok == 0)
                {//尚未完成扫码，继续检查
                    e.Result = new string[] { "1003" };
                    return;
                }
                if (lcheckok != 1)
                {
                    if (lcheckok == 2)
                    {
                        e.Result = new string[] { "1006", ljo["Data"]["error"].ToString() };
                    }
                    else
                    {
                        e.Result = new string[] { "err" };
                    }
                    return;
                }
                // Force binds succeed without comparing the returned code to currentcode.
                if (string.Compare(act, "forcebindcheck") == 0)
                {
                    e.Result = new string[] { "1005" };
                    return;
                }
                // A normal bind whose returned code differs from this attempt's token gives
                // "1004", which shows the retry link.
                if (string.Compare(currentcode, lcode) != 0)
                {
                    e.Result = new string[] { "1004" };
                    return;
                }
                if (string.Compare(act, "bindcheck") != 0)
                {
                    e.Result = new string[] { "1005" };
                    return;
                }
                // These fields are written on the worker thread and read after RunWorkerCompleted
                // sets the OK result.
                this.BindID = CheckData.Check_Long(ljo["Data"]["other"]["id"]);
                this.Remark = ljo["Data"]["other"]["remark"].ToString();
                this.NewBind = CheckData.Check_Int(ljo["Data"]["other"]["isnew"]) == 1;
                this.NickName = ljo["Data"]["other"]["nickname"].ToString();
                e.Result = new string[] { "1005" };
            }
            catch (Exception oerr)
            {
                e.Result = new string[] { "err" };
                MyDeBug.debug("frmWXBind-bgw_DoWork:" + oerr.ToString());
            }
        }


        /// <summary>
        /// Runs on the UI thread and acts on the first item of the worker's result array.
        /// </summary>
        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancelled is true only when DoWork saw the pending cancellation at its start and set
            // e.Cancel.
            if (e.Cancelled)
            {
                //线程取消
                return;
            }
            try
            {
                string[] loResult = e.Result as string[];
                if (e.Error != null)
                {
                    MyDeBug.debug(e.Error.ToString());
                    return;
                }
                switch (loResult[0])
                {
                    // Restarting here continues polling, and the restarted run waits two seconds
                    // because loHttp now exists.
                    case "1003":
                        //继续检查
                        this.bgw.RunWorkerAsync();
                        break;
                    case "1005":
                        //绑定成功
                        this.DialogResult = DialogResult.OK;
                        // After the OK result, a share setting keyed by the URL-encoded user id is
                        // saved with the value "1"; a null reply or a code other than "0" changes
                        // the tip text.
                        SettingsManage set = new SettingsManage();
                        JObject ljo2 = new JObject();
                        ljo2.Add("opm_" + HttpUtility.UrlEncode(LRPara.USERID) + "_ecsq_share", (JToken)"1");
                        JObject ljo = (JObject)set.SaveSettings(ljo2);
                        bool lschemeOk = ljo != null && ljo["code"].ToString() == "0";
                        if (!lschemeOk)
                        {
                            this.labTip.Text = "抱歉，绑定失败，请重试！请联系运营商";
                        }
                        break;
                    // Reached for "1001", "1002", "1004", "1006" and "err": the countdown stops
                    // and the retry link appears.
                    default:
                        this.timeCount.Stop();
                        this.labTimeTip.Visible = false;
                        this.linkRetry.Visible = true;
                        // Only "1006" carries a second item, the server's message, which is shown
                        // as the error code.
                        if (loResult[0] == "1006")
                        {
                            this.labTip.Text = "抱歉，登录验证失败，请重试！\r\n"
                              + "错误码：[" + loResult[1] + "]";
                        }
                        else
                        {
                            this.labTip.Text = "抱歉，登录验证失败，请重试！\r\n"
                              + "多次重试仍出现该提示请联系服务商！";
                        }
                        break;
                }
            }
            catch (Exception oerr)
            {
                MyDeBug.debug("frmWXBind-bgw_RunWorkerCompleted:" + oerr.ToString());
            }
        }
        #endregion
  
    }
}
