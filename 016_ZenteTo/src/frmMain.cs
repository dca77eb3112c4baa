/*
 * A WinForms window hosting an HTML/Chromium UI that exchanges JSON messages with another
 * application identified by PublicData.SendAppid. When first shown it announces itself (login data
 * plus its window handle) and requests the friends list and the operation history. Incoming
 * copy-data window messages are decoded, and their "act" value chooses whether to store friends,
 * store operators or run a script in the page. On close it sends a matching uninit message. Two
 * helpers create and test a "removeflag" marker file that signals the local database should be
 * deleted.
 */
using System;
using System.IO;
using System.Web;
using System.Windows.Forms;
using ZenteTo.Common;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ImportFromDLL = ZenteTo.Common.ImportFromDLL;

namespace ZenteTo
{
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// Creates an empty "removeflag" file under LrDataPath/LrID/Send/WeiboDB.
        /// IsExistDelFlagFile tests the same path, so both methods must build it identically. Close
        /// releases the handle File.Create returns, so the file is not left locked. Any failure,
        /// such as a missing folder, is silently ignored.
        /// </summary>
        private void CreateRemoveFlagFile()
        {
            try
            {
                string text = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "Send", PublicData.WeiboDB,
                    "removeflag");
                File.Create(text).Close();
            }
            catch { }
        }

        /// <summary>
        /// 判断是否需要删除本地数据库。
        /// </summary>
        /// <returns>
        /// 布尔类型值，如果需要删除本地数据库，则返回真。
        /// </returns>
        private bool IsExistDelFlagFile()
        {
            bool result = false;
            try
            {
                string text = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "Send", PublicData.WeiboDB,
                    "removeflag");
                string text2 =
                    Path.Combine(PublicData.LrDataPath, PublicData.LrID, "Send", PublicData.WeiboDB);
                // When the Send/WeiboDB folder is absent it is created and false is returned at
                // once, since a new folder cannot hold the flag; this also prepares the folder
                // CreateRemoveFlagFile writes into.
                if (!Directory.Exists(text2))
                {
                    Directory.CreateDirectory(text2);
                    return false;
                }
                result = File.Exists(text);
            }
            catch
            {
                // Any exception while checking is treated as "no flag", so the database is kept.
                result = false;
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // Only new clients send the uninit notice.
                if (PublicData.IsNewClient)
                {
                    JObject jobject = new JObject();
                    jobject.Add("lrid", (JToken)(string)PublicData.LrID);
                    jobject.Add("loginname", (JToken)(string)PublicData.LoginName);
                    jobject.Add("PLACEHOLDER_KEY", (JToken)"PLACEHOLDER_VALUE");
                    // This message pairs with LR_InitData_NEW sent from frmMain_Shown; the last
                    // argument is empty here.
                    AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "LR_UnInitData_NEW", ((JContainer)jobject).ToString(Formatting.None), string.Empty);
                }
            }
            catch { }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void frmMain_SizeChanged(object sender, EventArgs e)
        {
            // The WindowState name is inserted unquoted, so a maximized window runs
            // doResize(Maximized,-1,-1).
            try
            {
                ((HtmlUIForm)this).ExecuteJavascript(string.Concat("doResize(", ((Form)this).WindowState.ToString(), ",-1,-1)"));
            }
            catch { }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            try
            {
                // This message carries a COPYDATASTRUCT in LParam, which is marshalled into that
                // struct type.
                if (m.Msg == 74)
                {
                    object lParam = m.GetLParam(((object)new ImportFromDLL.COPYDATASTRUCT()).GetType());
                    ImportFromDLL.COPYDATASTRUCT copydatastruct;
                    copydatastruct = (ImportFromDLL.COPYDATASTRUCT)lParam;
                    // lpData is passed through LrPoint.DeString with the current-system key and
                    // then URL-decoded; an empty result ends handling.
                    string text = HttpUtility.UrlDecode(LrPoint.DeString(copydatastruct.lpData, "", EnumLrPointKey.CurrentSystemKey));
                    if (string.IsNullOrEmpty(text))
                    {
                        return;
                    }
                    JObject jobject = JObject.Parse(text);
                    if (jobject == null || ((JContainer)jobject).Count == 0)
                    {
                        return;
                    }
                    // The payload is nested: the outer object's "data" member is itself a JSON
                    // string holding "act" and "para".
                    string a = ConvertTo.ToObjectString(jobject["data"]);
                    if (string.IsNullOrEmpty(a))
                    {
                        return;
                    }
                    JObject jobject2 = JObject.Parse(a);
                    if (jobject2 == null || ((JContainer)jobject2).Count == 0)
                    {
                        return;
                    }
                    // A missing "act" member throws here, and the outer catch ends handling of the
                    // message.
                    string text2 = jobject2["act"].ToString();
                    string text3 = jobject2["para"].ToString();
                    JObject jobject3 = new JObject();
                    // "para" is parsed into its own object; if it is empty or unparsable, jobject3
                    // stays an empty object, so the branches below find no keys.
                    if (!string.IsNullOrEmpty(text3))
                    {
                        try
                        {
                            jobject3 = JObject.Parse(ConvertTo.ToObjectString(text3));
                        }
                        catch { }
                    }
                    string a2 = text2;
                    // Dispatch on act: SNS_GetFriends stores Friends, SNS_GetOperationHistory
                    // stores Operators, LR_HideScript runs page script, and any other act does
                    // nothing.
                    if (!(a2 == "SNS_GetFriends"))
                    {
                        if (!(a2 == "SNS_GetOperationHistory"))
                        {
                            // The para JSON, with the given substring removed, is spliced into the
                            // script text, followed by ",-1,-1)".
                            if (a2 == "LR_HideScript")
                            {
                                try
                                {
                                    ((HtmlUIForm)this).ExecuteJavascript(string.Concat("PLACEHOLDER_SCRIPT_PREFIX", ConvertTo.ToObjectString(jobject3).Replace("PLACEHOLDER_REMOVE", ""), ",-1,-1)"));
                                }
                                catch { }
                            }
                        }
                        else
                        {
                            try
                            {
                                // The value is kept as a string; a missing or unreadable key is
                                // swallowed and leaves the previous value.
                                PublicData.Operators = ConvertTo.ToObjectString(jobject3["Operators"]);
                            }
                            catch { }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Same handling as Operators: stored as a string, and failures are
                            // ignored.
                            PublicData.Friends = ConvertTo.ToObjectString(jobject3["Friends"]);
                        }
                        catch { }
                    }
                }
                else if (m.Msg == 3)
                {
                    ((HtmlUIForm)this).Chromium.BrowserHost.NotifyMoveOrResizeStarted();
                }
                // Messages that reach this point, including handled copy-data ones, get default
                // window processing.
                base.WndProc(ref m);
            }
            catch { }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void frmMain_Shown(object sender, EventArgs e)
        {
            try
            {
                // Requires a target app id as well as a new client; otherwise nothing is sent.
                if (PublicData.IsNewClient && !string.IsNullOrEmpty(PublicData.SendAppid))
                {
                    JObject jobject = new JObject();
                    jobject.Add("lrid", (JToken)(string)PublicData.LrID);
                    jobject.Add("loginname", (JToken)(string)PublicData.LoginName);
                    jobject.Add("PLACEHOLDER_KEY", (JToken)"PLACEHOLDER_VALUE");
                    // The current process's main window handle is included, cast to int.
                    jobject.Add("hwnd", (JToken)(int)System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle);
                    AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "LR_InitData_NEW", ((JContainer)jobject).ToString(Formatting.None), string.Empty);

                    JObject jobject2 = new JObject();
                    jobject2.Add("lrid", (JToken)(string)PublicData.LrID);
                    jobject2.Add("loginname", (JToken)(string)PublicData.LoginName);
                    // The fourth argument equals the act names that WndProc dispatches on, which
                    // links each request to its handling branch; both requests reuse the same
                    // lrid/loginname body.
                    AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "PLACEHOLDER_FRIENDS_ACTION", ((JContainer)jobject2).ToString(Formatting.None), "SNS_GetFriends");
                    AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "PLACEHOLDER_HISTORY_ACTION", ((JContainer)jobject2).ToString(Formatting.None), "SNS_GetOperationHistory");
                }
            }
            catch { }
        }

        /// <summary>
        /// Standard designer disposal: the components container is disposed only when disposing
        /// explicitly, then the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                ((IDisposable)components).Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the form's size, icon, title and centering, and wires the Shown, SizeChanged and
        /// FormClosed handlers; layout is suspended while these are applied.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager;
            componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            ((Control)this).SuspendLayout();
            ((ContainerControl)this).AutoScaleDimensions = new System.Drawing.SizeF(9f, 18f);
            ((ContainerControl)this).AutoScaleMode = AutoScaleMode.Font;
            ((Form)this).ClientSize = new System.Drawing.Size(1566, 918);
            ((Form)this).Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
            ((Form)this).Margin = new Padding(4);
            ((Control)this).Name = "frmMain";
            ((Form)this).StartPosition = FormStartPosition.CenterScreen;
            ((Control)this).Text = "灵蜂引擎-微博";
            ((Form)this).FormClosed += new FormClosedEventHandler(frmMain_FormClosed);
            ((Form)this).Shown += new EventHandler(frmMain_Shown);
            ((Control)this).SizeChanged += new EventHandler(frmMain_SizeChanged);
            ((Control)this).ResumeLayout(false);
        }
    }
}
