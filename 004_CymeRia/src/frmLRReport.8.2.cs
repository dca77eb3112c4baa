/*
 * Connects the report form's embedded HTML page with a separate receiving application. Handlers
 * called from page JavaScript save a column setting, open a URL or push version data back into the
 * page, while helper methods drive a sync progress window through ExecuteJavascript. Each message
 * to the other application goes through SendToLRAppPara, which wraps an action and its JSON text,
 * URL-encodes and DES-encrypts them with LrPoint.EnString, and delivers the result with
 * WM_COPYDATA to the window handle held in PublicClass.LRAppID. SyncLRData opens the progress
 * window, RefreshProgressBar updates it and FinishSyncLRData closes it.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;

using Net.HtmlUI;
using CymeRia.Code;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Web;
using Chromium.Remote.Event;

namespace CymeRia
{
    public partial class frmLRReport : Net.HtmlUI.HtmlUIForm
    {
        /// <summary>
        /// Stores the first argument, or "" when none is passed, in the BaiduShowColumn setting,
        /// persists the settings, then saves the analysis config for the current site.
        /// </summary>
        private void EditBaiduQualityShowColumn(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string verifierImageScale = "";

            if (e.Arguments.Length > 0)
            {
                verifierImageScale = e.Arguments[0].ToString();
            }

            Properties.Settings.Default.BaiduShowColumn = verifierImageScale;
            Properties.Settings.Default.Save();

            PublicClass.SaveAnalysisConfig(PublicClass.websiteid);
        }

        /// <summary>
        /// 结束同步，关闭小窗口
        /// </summary>
        private void FinishSyncLRData()
        {
            // Clears the sync flag, then asks the page to close its sync window.
            this.m_bIsSyncLRData = false;

            ExecuteJavascript("CloseSyncLRDataWindow()");

        }

        /// <summary>
        /// 设置缓存进度
        /// </summary>
        /// <param name="nFileCount"></param>
        /// <param name="nDownloadFileCount"></param>
        /// <param name="strDate"></param>
        private void RefreshProgressBar(int nFileCount, int nDownloadFileCount, string strDate)
        {
            // Percent is saved files divided by total files times 100, left at 0 if either count
            // is 0 and capped at 100. For example, 3 of 7 gives 42.857…, shown as "42.86", and 10
            // of 8 gives 125, shown as "100".
            double f = 0;

            if (nFileCount > 0 && nDownloadFileCount > 0)
            {
                f = Convert.ToDouble(nDownloadFileCount) / nFileCount * 100;
            }

            if (f > 100)
            {
                f = 100;
            }

            string strPercent = "";
            if (f > 0)
            {
                strPercent = f.ToString("0.##");
            }
            else
            {
                strPercent = "0";
            }

            // {0} is the file count, {1} the number of the file being saved and {2} the date being
            // cached.
            string strTemp = "正在缓存{2}的数据,共有{0}个数据文件,正在保存第{1}个,请耐心等候...";
            string statusText = String.Format(strTemp, nFileCount.ToString(), nDownloadFileCount.ToString(), strDate);

            // Both values are placed inside double-quoted JavaScript string literals in the call
            // text.
            ExecuteJavascript("RefreshSyncLRDataWindow(\"" + strPercent + "\", \"" + statusText + "\")");



        }

        /// <summary>
        /// 发送启动参数
        /// </summary>
        /// <param name="action"></param>
        /// <param name="text"></param>
        public static void SendToLRAppPara(string RecvWindowID, string action, string text)
        {
            try
            {
                // The ID is parsed as a decimal int handle; a non-numeric ID throws, and the catch
                // below logs it.
                IntPtr HWND_LRAPP = (IntPtr)int.Parse(RecvWindowID);
                // The current process handle is sent both as wParam and as sendid in the payload.
                IntPtr HWND_CYMERIA = Process.GetCurrentProcess().Handle;

                JObject o = new JObject
                {
                    ["action"] = action,
                    ["text"] = text
                };

                JObject jo = new JObject();
                jo.Add("msgtype", "CymeRia");
                jo.Add("msgtext", o);
                jo.Add("sendid", HWND_CYMERIA.ToString());

                // The compact JSON {msgtype, msgtext:{action, text}, sendid} is URL-encoded first,
                // then turned into DES and Base64 text by LrPoint.EnString.
                string str = HttpUtility.UrlEncode(jo.ToString(Newtonsoft.Json.Formatting.None));
                string webPra = LrPoint.EnString(str, "<DES_KEY>");

                ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
                cds.lpData = webPra;
                cds.cbData = System.Text.Encoding.Unicode.GetBytes(webPra).Length;

                // SendMessage blocks until the receiving window has processed WM_COPYDATA.
                ImportFromDLL.SendMessage(HWND_LRAPP, WM_COPYDATA, HWND_CYMERIA, ref cds);

            }
            catch (Exception fe)
            {
                MyDeBug.debug("AppSendParaUtil-SendToLRAppPara Error:" + fe.ToString());

            }

        }

        /// <summary>
        /// 统计分析启动，通知一路回
        /// </summary>
        private void WindowLoadCompleted()
        {

            // LRAppID 0 means there is no receiving application, so nothing is sent.
            if(PublicClass.LRAppID == 0)
            {
            }
            else
            {
                JObject jo = new JObject();
                jo.Add("siteid", PublicClass.websiteid);
                jo.Add("userid", PublicClass.loginname);
                jo.Add("appname", "CymeRia");
                // formid carries this process's main window handle cast to int.
                jo.Add("formid", (int)Process.GetCurrentProcess().MainWindowHandle );

                SendToLRAppPara(PublicClass.LRAppID.ToString(), "openappcallback", jo.ToString(Newtonsoft.Json.Formatting.None));
            }

        }


        /// <summary>
        /// 窗口关闭时，左下通知一路回
        /// </summary>
        private void WindowClose()
        { 
            // Unlike WindowLoadCompleted, this does not check LRAppID before sending.
            JObject jo = new JObject();
            jo.Add("siteid", PublicClass.websiteid);
            jo.Add("userid", PublicClass.loginname);
            jo.Add("appname", "CymeRia");

            SendToLRAppPara(PublicClass.LRAppID.ToString(), "closeappcallback", jo.ToString(Newtonsoft.Json.Formatting.None));

        }


        /// <summary>
        /// 通知一路回和保底区同步数据
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        private void SyncLRData(DateTime dtStart, DateTime dtEnd)
        {

            try
            {
                // Without a receiving application the sync ends at once: the flag is cleared and
                // the window closed, with no message sent.
                if (PublicClass.LRAppID == 0)
                {
                    FinishSyncLRData();
                    return;
                }


                JObject jo = new JObject();
                // Both bounds are sent as DateTime tick counts (100-ns units since 0001-01-01) in
                // string form.
                jo.Add("startTime", dtStart.Ticks.ToString());
                jo.Add("endTime", dtEnd.Ticks.ToString());
                jo.Add("siteid", PublicClass.websiteid);
                jo.Add("userid", PublicClass.loginname);

                SendToLRAppPara(PublicClass.LRAppID.ToString(), "CymeRiaSyncLRData", jo.ToString(Newtonsoft.Json.Formatting.None));

                // The progress window opens only after SendMessage returns. Because
                // SendToLRAppPara logs its own exceptions instead of throwing them, the window
                // opens even when sending fails.
                ExecuteJavascript("OpenSyncLRDataWindow()");
            }
            catch (Exception e)
            {
                MyDeBug.debug(e.ToString());
            }

        }

        private void OpenBrowser(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Calls with no argument or a null string are ignored.
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null) return;

            string attr = e.Arguments[0].StringValue.ToString();
            // The page passes the URL encoded, so it is decoded before opening.
            PublicClass.OpenBrowser(HttpUtility.UrlDecode(attr));

        }

        private void InitVersion(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The delegate runs on a pool thread and only posts back to the UI thread with the
            // form's BeginInvoke. ExecuteJavascript therefore runs on the UI thread, and
            // InitVersion returns without waiting.
            Action action = () =>
            {
                try
                {
                    BeginInvoke(new Action(() =>
                    {
                        // Built by string concatenation as a JSON object literal, so BindVersion
                        // receives an object rather than a string.
                        var sersion = "{\"siteid\":\"" + PublicClass.websiteid + "\",\"version\":\"" + PublicClass.CymeRiaVersion + "\"}";
                        ExecuteJavascript("BindVersion(" + sersion + ")");
                    }));
                }
                catch (Exception)
                {

                }
            };

            action.BeginInvoke(null, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // 使用 COPYDATASTRUCT 传递字符串

        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// Pointer-sized dwData, then cbData, then lpData marshaled as a pointer to an ANSI
            /// string.
            /// </summary>
            public IntPtr dwData;
            public int cbData;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPStr)]
            public string lpData;
        }


        /// <summary>
        /// bgw_analysis allows cancellation and is wired to its DoWork and completion handlers; the
        /// Load, Shown and FormClosed handlers are attached to the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLRReport));
            this.bgw_analysis = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // bgw_analysis
            // 
            this.bgw_analysis.WorkerSupportsCancellation = true;
            this.bgw_analysis.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgw_fluxAnalysis_DoWork);
            this.bgw_analysis.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgw_fluxAnalysis_RunWorkerCompleted);
            // 
            // frmLRReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1312, 872);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "frmLRReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "统计分析";
            this.Load += new System.EventHandler(this.frmLRReport_Load);
            this.Shown += new System.EventHandler(this.frmLRReport_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmLRReport_Closed);
            this.ResumeLayout(false);

        }

    }
}
