/*
 * Part of the main window that hosts an embedded Chromium page and bridges it to native WinForms
 * dialogs, the clipboard and timers. Methods that may be called off the UI thread go through
 * Control.Invoke, so the modal dialogs and the clipboard run on the form's thread while the caller
 * waits. Verification and binding dialogs report back by running script functions in the frame
 * named "ifWXBind". The Shown handler sets the startup order: it shows any forced password change
 * first, then login warnings, pending binding and hotkey initialisation, and sets beLoaded last.
 */
using Chromium.Event;
using System;
using System.Web;
using System.Data;
using EllaTec.Codes.Pool;
using System.Drawing;
using Net.HtmlUI;
using System.Net.NetworkInformation;
using System.Data.SQLite;
using System.Windows.Forms;
using System.Net.Sockets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Chromium;

namespace EllaTec
{
    public partial class frmMain : HtmlUIForm
    {
        #region Functions
        /// <summary>
        /// Executes the javascript.
        /// </summary>
        /// <param name='execjs'>
        /// Execjs.
        /// </param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ExecuteJavascript(string execjs, string iframename)
        {
            try
            {
                // A null or empty script returns at once, so nothing is looked up or logged.
                if (string.IsNullOrEmpty(execjs))
                    return;
                CfxFrame cfxFrame = null;
                // Only named frames are targeted. With a null or empty iframename nothing runs at
                // all, and no fallback to the main frame is made.
                if (!string.IsNullOrEmpty(iframename))
                {
                    cfxFrame = this.Chromium.Browser.GetFrame(iframename);

                    // GetFrame yields null when no frame has that name, for example before the
                    // iframe has loaded. The script is then dropped without an error.
                    if (cfxFrame != null && !string.IsNullOrEmpty(execjs))
                        cfxFrame.ExecuteJavaScript(execjs);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as the browser not being created yet, is logged with the frame
                // name and not rethrown to the caller.
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "ExecJs OUT:" + iframename);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowWXBind(string strSiteID, string strUserId, bool ishistory = false)
        {
            // Invoke is synchronous, so the calling thread blocks until the modal dialog below is
            // closed. The three arguments after the delegate are passed to the lambda's parameters
            // in order.
            Invoke(new DelegateOpenVeryifyFrom((strSite, strUser, isRec) =>
            {
                var StrForm = new frmSwtVerifyFrm(true, strSite, strUser, "", false);
                if (StrForm.ShowDialog(this) == DialogResult.OK)
                {
                    // When ishistory is true, a confirmed dialog sends nothing to the page. A
                    // cancelled dialog still calls wxbindcancel.
                    if (!isRec)
                    {
                        var objResult = new JObject();
                        objResult["mobile"] = StrForm.WXBindAcount;
                        objResult["cid"] = StrForm.WXBindCid;

                        // With Formatting.None the object becomes a single-line literal such as
                        // {"mobile":"…","cid":"…"}. That is a valid JavaScript expression, so it
                        // can be passed directly as the argument.
                        ExecuteJavascript("wxbindresult(" + JsonConvert.SerializeObject(objResult, Formatting.None) + ");", "ifWXBind");
                    }
                }
                else
                {
                    ExecuteJavascript("wxbindcancel()", "ifWXBind");
                }
            }), strSiteID, strUserId, ishistory);
        }

        /// <summary>
        /// Control.Invoke takes a Delegate, so each lambda needs a concrete delegate type whose
        /// signature matches the arguments passed after it.
        /// </summary>
        private delegate void DelegateOpenVeryifyFrom(string strSite, string strUser, bool isRec);
        private delegate void DelegateOpenVeryifyMobileFrom(string strSite, string strUser, string strMobile, bool isRec);
        private delegate void DelegateCopyContent();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowVerify(string siteid, string userid, string adminmobile, bool ishistory = false)
        {
            Invoke(new DelegateOpenVeryifyMobileFrom((strSite, strUser, strMobile, isRec) =>
            {
                var StrForm = new frmSwtVerifyFrm(false, strSite, strUser, strMobile, isRec);
                // Here isRec is handed to the dialog as well, unlike ShowWXBind, which always
                // passes false.
                if (StrForm.ShowDialog(this) == DialogResult.OK)
                {
                    // When TrySms is set after OK, neither branch runs and the page receives no
                    // result or cancel call.
                    if (!StrForm.TrySms)
                    {
                        if (isRec)
                        {
                            // In the history case the task list is queried for this site and user,
                            // and the return value is discarded. The page is not notified.
                            EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(strSite, strUser);
                        }
                        else
                        {
                            var objResult = new JObject();
                            objResult["mobile"] = StrForm.WXBindAcount;
                            objResult["cid"] = StrForm.WXBindCid;

                            ExecuteJavascript("wxbindresult(" + JsonConvert.SerializeObject(objResult, Formatting.None) + ");", "ifWXBind");
                        }
                    }
                }
                else
                {
                    ExecuteJavascript("wxbindcancel()", "ifWXBind");
                }
            }), siteid, userid, adminmobile, ishistory);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CopyContent(string txt)
        {
            try
            {
                // The clipboard must be set from an STA thread, so the call is marshalled to the
                // form's UI thread. An exception thrown inside comes back through Invoke and is
                // logged below.
                Invoke(new DelegateCopyContent(() =>
                {
                    Clipboard.SetText(txt);
                }));
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "CopyContent");
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void InitHook()
        {
            try
            {
                // The hook is installed at most once. A second call keeps the existing hook.
                // KeyboardHook (and the form's hook field) stand nowhere: if (key == null)
                // {
                //     key = new EllaTec.Codes.Common.KeyboardHook();
                //     key.SetHook(this);
                // }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "InitHook");
            }
        }
        /// <summary>
        /// Starts the down his count timer delegate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartDownHisCountTimerDelegate()
        {
            try
            {
                // Marshals the timer start to the UI thread, which owns niTrayFlashTimer.
                Invoke(new DelegateNiTrayFlash(DoworkNiTrayFlash));
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "StartDownHisCountTimerDelegate");
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DoworkNiTrayFlash()
        {
            try
            {
                // The guard makes repeated calls harmless: a timer that is already running is not
                // restarted.
                if (!niTrayFlashTimer.Enabled)
                {
                    niTrayFlashTimer.Enabled = true;
                    niTrayFlashTimer.Start();
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "DoworkNiTrayFlash");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Timer_SwtRecordSync_Tick(object sender, EventArgs e)
        {
            try
            {
                // Only the minute field is compared, so the body runs once per change of minute,
                // however often the timer ticks. Ticks at 10:05:10 and 10:05:40 run once, and the
                // next run is at the first tick in 10:06.
                if (lastMinute != (int)DateTime.Now.Minute)
                {
                    // The minute is stored before the work is done. If the work throws, the same
                    // minute is not retried.
                    lastMinute = (int)DateTime.Now.Minute;
                    {
                        var arr = AsApplication.SwtTaskList.GetList();
                        foreach (var item in arr)
                        {
                            // Every pending task is uploaded on each pass. If one upload throws,
                            // the remaining items are skipped until the next minute.
                            // ModSwtPoolSyncList.Upload stands nowhere: AsApplication.SwtTaskList.Upload(item.SiteId, item.UserID);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "定时任务下发同步");
            }
        }

        #endregion

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                System.Windows.Forms.CreateParams cp = base.CreateParams;
                // ORs an extended window-style bit into the base class's parameters, keeping every
                // style the base already set.
                cp.ExStyle |= 0x00000200;
                return cp;
            }
        }

        private void menu_SetPWD_Paddings_Click(object sender, EventArgs e)
        {
        }

        private void frmMain_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Runs on every resize, including minimise and restore. Failures are only logged,
                // so resizing never throws to the user.
                this.SetMax();
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "正在保存窗体大小错误");
            }
        }

        /// <summary>
        /// 验证地址是否在可见区域
        /// </summary>
        /// <param name="_point"></param>
        /// <returns></returns>
        private bool IsPointInScreen(System.Drawing.Point _point)
        {
            // The result starts as true and becomes false once any screen's working area contains
            // the point, with edges inclusive. For a working area of 0,0 to 1920,1040, point
            // (100,100) gives false and point (3000,100) gives true. With no screens it stays
            // true.
            bool bl = true;
            foreach (System.Windows.Forms.Screen varScreen in System.Windows.Forms.Screen.AllScreens)
            {
#region 在当前窗口进行判断
                if (_point.Y < varScreen.WorkingArea.Top)
                {
                    continue;
                }
                if (_point.X < varScreen.WorkingArea.Left)
                {
                    continue;
                }
                if (_point.X > varScreen.WorkingArea.Right)
                {
                    continue;
                }
                if (_point.Y > varScreen.WorkingArea.Bottom)
                {
                    continue;
                }
#endregion
                bl = false;
            }

            return bl;
        }

        private void frmMain_Shown(object sender, EventArgs e)
        {
            // The forced password dialog is modal and shown first, so the rest of startup waits
            // until it closes.
            if (AsApplication.isNeedForcePropModifyPWD)
            {
                try
                {
                    frmEditPassword frm = new frmEditPassword(null);
                    frm.IsForcePropFrm = true;
                    frm.ShowDialog(this);
                }
                catch (Exception ex)
                {
                    EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "frmMain_FormLoad980");
                }
            }

            // The tuple's first item marks whether the account platform login succeeded, and its
            // second is the message shown when it did not.
            if (!AsApplication.AccountPlatformLoginResult.Item1)
            {
                ShowMessage(AsApplication.AccountPlatformLoginResult.Item2);
            }

            // A null result means no pending task matches the site check, and no binding dialog
            // opens. Because this handler already runs on the UI thread, the Invoke in ShowWXBind
            // runs the dialog directly.
            var item = AsApplication.SwtTaskList.GetItem(
                x => EllaTec.Codes.DingZhi.PELVIFEN.PELVIFENBusinessUtil.IsSiteMatch(x.SiteId)
            );
            if (item != null)
            {
                ShowWXBind(item.SiteId, item.UserID);
            }

            System.Collections.Generic.List<EllaTec.Codes.Model.Mod.ModHotKeyItem> modHotKeys = EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Get_GlobalParaSetting_HotKeys();
            string strHotKeys = JsonConvert.SerializeObject(modHotKeys);
            // Hotkeys are serialized to a JSON array and passed as the argument to the page's init
            // function.
            ExecuteJavascript("init(" + strHotKeys + ");");
            CheckUserAccount();
            // Set only after every startup dialog and script call above has returned.
            this.beLoaded = true;
        }

        private void CheckUserAccount()
        {
            // A null or empty account user id makes the page run accountEmpty(). Otherwise nothing
            // is sent.
            if (string.IsNullOrEmpty(AsApplication.UserInfo.AccountUserID))
            {
                ExecuteJavascript("accountEmpty();");
            }
        }

        public void ShowDialogEditPasswordForm(JObject obj)
        {
            bool isForceEditPWD = AsApplication.isNeedForcePropModifyPWD;
            // Does nothing unless the forced password change flag is set. The JObject is passed to
            // the dialog's constructor, whereas the Shown handler passes null.
            if (!isForceEditPWD)
                return;
            try
            {
                frmEditPassword frm = new frmEditPassword(obj);
                frm.IsForcePropFrm = true;
                frm.ShowDialog(this);
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "frmMain_FormLoad980");
            }

        }
    }
}
