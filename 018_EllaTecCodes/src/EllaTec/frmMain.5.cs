/*
 * Connects the hosted HTML page to file dialogs, the tray icon and its blinking, balloon tips and
 * a few window events. The file picker returns either a plain path or, for pictures, a JSON string
 * with the picture bytes as hex, a thumbnail path, the file path and the size in KB. Tray blinking
 * is shared state: IsNotifyFlash says whether it runs, and the timer tick alternates the icon
 * using btnhide. Public entry points that touch controls go through Invoke so the work runs on the
 * UI thread, and the flash entry points first check that the window handle exists.
 */
using System;
using Net.HtmlUI;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

using AP = EllaTec.Codes.Pool.AsApplication;
using CC = EllaTec.Codes.Common;
using EllaTec.Codes.Common;
using Chromium.Remote.Event;


namespace EllaTec
{
    public partial class frmMain : HtmlUIForm
    {
        //选择文件,返回文件名(文件名包含路径)
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string SelectFileForOpen(int filetype)
        {
            //0-img,1-file
            
            string filepath = "";
            // A cancelled dialog leaves filepath empty, so new FileInfo("") throws. The catch then
            // logs it and returns an empty string, the same result the caller gets for any other
            // failure in the dialog, copy, thumbnail or JSON steps.
            try
            {
                OpenFileDialog fileDialog;
                fileDialog = new OpenFileDialog();
                fileDialog.Title = "Select File ";
                //文件类型限定：图片，文本
                if (filetype == 0)
                {
                    // With any filetype other than 0 or 1 no filter is set, so the dialog lists
                    // every file.
                    fileDialog.Filter =
                       "Picture Files(*.bmp,*.png,*.jpg,*.gif,*.jpeg)|*.bmp;*.png;*.jpg;*.gif;*.jpeg";
                }
                else if(filetype == 1)
                {
                    fileDialog.Filter = "All Files (*.*)|*.*";
                }
                bool res = fileDialog.ShowDialog() == DialogResult.OK;
                if (res) filepath = fileDialog.FileName;  //全路径和文件名

                // FileInfo is taken from the chosen file, so the reported size is that of the
                // original and not of the copy.
                FileInfo fi = new FileInfo(filepath);

                if (filetype == 0)
                {
                    // Only the file name is kept, so two pictures with the same name from
                    // different folders land on the same path in MyPics and the later one replaces
                    // the earlier one.
                    string picurl = EllaTec.Codes.Pool.SystemPara.LocalDataPath + @"\MyPics\" + System.IO.Path.GetFileName(filepath);    //图片文件的新路径
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(picurl));

                    // File.Copy without the overwrite flag throws when the target exists, so an
                    // old copy is removed first.
                    if (File.Exists(picurl)) File.Delete(picurl);
                    File.Copy(filepath, picurl);

                    JObject jo = new JObject();

                    // BitConverter.ToString gives "0A-FF-…", and removing the dashes leaves two
                    // upper-case hex characters per byte: bytes 0x0A, 0xFF become "0AFF". The
                    // string is twice the file's length.
                    jo.Add("allowAttachPic", BitConverter.ToString(File.ReadAllBytes(picurl)).Replace("-", ""));
                    // The thumbnail is made from the copy by ImageUtil.MakeThumbnail beside it, and
                    // its path is what the web UI gets back.
                    jo.Add("allowAttachPicThumbnail", MakeThumbnailFile(picurl));
                    jo.Add("allowAttachFile", picurl);
                    // The size is bytes divided by 1024, rounded to two places: 1536 bytes gives
                    // 1.5, and 1000 bytes gives 0.9765625, which becomes 0.98.
                    jo.Add("allowAttachFileSize", Math.Round((fi.Length / 1024d), 2));    //KB
                    // The JSON text replaces the path in the return value, so callers must tell a
                    // JSON object from a plain path.
                    filepath = jo.ToString();
                }
                else
                {
                    // The extension is lower-cased before the lookup, so ".PNG" matches but ".tif"
                    // does not. A picture picked this way gets the same JSON, but it points at the
                    // original file with no copy made. Any other file returns its bare path.
                    if (Array.IndexOf(new string[] { ".bmp", ".png", ".jpg", ".gif", ".jpeg" }, fi.Extension.ToLower()) >= 0)  //是图片
                    {
                        JObject jo = new JObject();
                        jo.Add("allowAttachPic", BitConverter.ToString(File.ReadAllBytes(filepath)).Replace("-", ""));
                        jo.Add("allowAttachPicThumbnail", MakeThumbnailFile(filepath));
                        jo.Add("allowAttachFileSize", Math.Round((fi.Length / 1024d), 2));    //KB
                        jo.Add("allowAttachFile", filepath);
                        filepath = jo.ToString();
                    }
                }
                return filepath;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "选择文件出错");
                return "";
            }
        }

        //选择保存文件
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public string SelectFileForSave(int filetype, string filename)
        {
            // This method has no try, so dialog exceptions reach the caller. A cancelled dialog
            // returns an empty string.
            string filepath = "";
            SaveFileDialog fileDialog;
            fileDialog = new SaveFileDialog();
            fileDialog.Title = "Save File ";
            //文件类型限定：图片，文本
            if (filetype == 0)
            {
                fileDialog.Filter =
                   "Picture Files(*.bmp,*.png,*.jpg,*.gif,*.jpeg)|*.bmp;*.png;*.jpg;*.gif;*.jpeg";
            }
            else if (filetype == 1)
            {
                fileDialog.Filter = "All Files (*.*)|*.*";
            }
            else if (filetype == 2)
            {
                fileDialog.Filter = "Text Files(*.txt)|*.txt;";
            }
            // The given name is preset in the dialog as the suggested file name.
            fileDialog.FileName = filename;

            bool res = fileDialog.ShowDialog() == DialogResult.OK;
            if (res) filepath = fileDialog.FileName;

            return filepath;
        }

        //打开Form
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ShowForm()
        {
            // Visibility is read before the activation runs on the UI thread. The checks below
            // then tell whether this call turned a hidden window into a visible one.
            bool wasVisible = this.Visible;
            this.Invoke(new DelegateShowWindow(ActivateMainWindow));

            #region 根据登陆情况,决定是否显示Form
            if (!this.Visible)
            {
                return;
            }
            // The page is only told to show its window when the form went from hidden to visible
            // and a current chat exists. A window that was already visible gets no second call.
            if (wasVisible == this.Visible)
            {
                return;
            }
            // CurrentChatInfo's text is inserted into the script as a property name under window.
            if (AP.CurrentChatInfo == null)
            {
                return;
            }
            #endregion
            //显示窗口
            ExecuteJavascript($@"window.{AP.CurrentChatInfo}.parent.Bridge('Login', 'showWindow', '')", "");
        }

        //托盘菜单-点击菜单
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        /// <summary>
        /// Writes the thumbnail of a picture beside it ("name_thumb.ext") and gives its path.
        /// </summary>
        private static string MakeThumbnailFile(string picpath)
        {
            // The thumbnail name is built beside the picture, so C:\x\a.png becomes
            // C:\x\a_thumb.png, and an existing thumbnail there is the target of MakeThumbnail.
            string thumbpath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(picpath), System.IO.Path.GetFileNameWithoutExtension(picpath) + "_thumb" + System.IO.Path.GetExtension(picpath));
            // Image.FromFile keeps the file open until the image is disposed. The using block
            // releases it once the thumbnail is written.
            using (Image img = Image.FromFile(picpath))
            {
                ImageUtil.MakeThumbnail(img, thumbpath);
            }
            return thumbpath;
        }

        private void MenuItem_Click(object a, EventArgs c)
        {
            //调出窗口
            ShowForm();

            // Only menu items carrying a Tag are forwarded; the tag text becomes part of the
            // page function's name, e.g. a tag of 3 calls "MenuItem_Click_3()".
            ToolStripMenuItem item = a as ToolStripMenuItem;
            if (item == null || item.Tag == null)
            {
                return;
            }

            ExecuteJavascript($@"MenuItem_Click_{item.Tag.ToString()}()");
        }

        //设置托盘菜单状态
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetTrayMenuCurrentState(int state)
        {
            // Invoke blocks the caller until SetMenuVisibility has run with the given state on the
            // UI thread.
            this.Invoke(new DelegateShowNitTrayMenuCurrentState(SetMenuVisibility),state);
        }

        /// <summary>
        /// NotifyFlashEvent sets this and NotifyStopFlash clears it. The timer tick reads it to
        /// decide whether to blink or to restore the plain icon.
        /// </summary>
        public bool IsNotifyFlash { get; set; } = false;

        /// <summary>
        /// This is the blink phase, flipped on every tick while flashing. It is not reset when
        /// flashing stops, so a new blink may start in either phase.
        /// </summary>
        private bool btnhide = false;
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool btnhide_zoos()
        {
            return btnhide;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void btnhide_zoos(bool value)
        {
            btnhide = value;
        }

        //托盘图标闪烁
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void niTrayFlashTimer_Tick(object a, EventArgs c)
        {
            // The timer may still tick after flashing is turned off. It then just puts back the
            // standard notify icon.
            if (!IsNotifyFlash)
            {
                this.niTray.Icon = Properties.Resources.notify;
                return;
            }
            // Phase false shows the account icon via SetTrayIcon and phase true shows the empty
            // icon. One full on/off blink therefore takes two timer intervals.
            if (!btnhide_zoos())
            {
                SetTrayIcon();
            }
            else
            {
                this.niTray.Icon = Properties.Resources.notify_empty;
            }
            btnhide_zoos(!btnhide_zoos());
        }

        //托盘双击
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void niTray_MouseDoubleClick(object a, EventArgs c)
        {
            try
            {
                // Flashing is stopped before the form is shown, so opening from the tray also
                // clears the new-message blink.
                NotifyStopFlash();
                ShowForm();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "托盘双击事件");
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void niTray_MouseUp(object a, System.Windows.Forms.MouseEventArgs c)
        {
            try
            {
                // Right and middle buttons are ignored here. Any other button is treated like a
                // double click: it stops the flashing and shows the form.
                if (c.Button == System.Windows.Forms.MouseButtons.Right || c.Button == System.Windows.Forms.MouseButtons.Middle)
                {
                    return;
                }
                NotifyStopFlash();
                ShowForm();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "托盘鼠标事件error");
            }
        }

        //托盘闪烁事件
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void NotifyFlashEvent()
        {
            try
            {
                // Because of this guard, repeated flash requests while already flashing do not
                // restart the timer.
                if (IsNotifyFlash == true)
                {
                    return;
                }
                else
                {
                    IsNotifyFlash = true;
                }
              
                //闪
                niTrayFlashTimer.Enabled = true;
                niTrayFlashTimer.Start();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "闪烁出错");
            }
        }

        //托盘停止闪烁
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void NotifyStopFlash()
        {
            try
            {
                // When not flashing there is nothing to undo, so the icon is left as it is.
                if (!IsNotifyFlash)
                {
                    return;
                }
                else
                {
                    IsNotifyFlash = false;
                }

                SetTrayIcon();//目的是为了让托盘显示的账户是当前的账户,因为可能在收到消息闪烁时,其中的账户被切换了
                // The timer stops after the icon is set, so no later tick can leave the empty icon
                // showing. A tick that does come reads IsNotifyFlash as false and restores the
                // notify icon.
                niTrayFlashTimer.Stop();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "闪烁停止出错");
            }
        }

        //托盘设置图标
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SetTrayIcon()
        {
            // Invoke blocks until SetTrayIconEvent finishes. When called from the timer tick,
            // which is already on the UI thread, it runs directly.
            this.Invoke(new DelegateSetTrayIcon(SetTrayIconEvent));
        }

        //开始托盘闪烁
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void StartNiTrayFlashDelegate()
        {
            try
            {
                // Invoke throws before the form has a window handle, so flash requests made
                // earlier are dropped without logging.
                bool isHandleCreated = this.IsHandleCreated;
                if (!isHandleCreated)
                {
                    return;
                }
                this.Invoke(new DelegateNiTrayFlash(NotifyFlashEvent));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "开始窗口闪烁Delegate");
            }
        }

        //停止托盘闪烁
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void StopNiTrayFlashDelegate()
        {
            try
            {
                bool isHandleCreated = this.IsHandleCreated;
                if (!isHandleCreated)
                {
                    return;
                }

                this.Invoke(new DelegateNiTrayFlash(NotifyStopFlash));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "停止窗口闪烁delegate");
            }
        }

        //显示托盘图标
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ShowNiTray()
        {
            this.niTray.Visible = true;
        }

        /// <summary>
        /// Called by a seat's poll (ModSwtPoolSyncItem.8) after it has taken in the news of one poll (new chats, messages,
        /// states): the page reloads its chat list, as it does when the list is first loaded (CefAsyncTalkTree
        /// UpdateTalkTxt), and asks the client for the chats again (getChatTree). It stood nowhere.
        /// </summary>
        public void UpdateChatList(EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem seat)
        {
            ExecuteJavascript("reloadTalkList()");
        }

        //弹出托盘提示信息
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ShowBalloonTipDelegate(int showballoon_timeout, string content)
        {
            // The timeout and text are passed through Invoke, and the caller waits until the
            // balloon has been requested on the UI thread.
            DelegateShowNotification dsn = new DelegateShowNotification(SetTipText);
            this.Invoke(dsn, new object[] { showballoon_timeout, content });
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SetTipText(int showballoon_timeout, string content)
        {
            try
            {
                // The timeout is given in seconds and converted to milliseconds, so 5 becomes
                // 5000.
                this.niTray.ShowBalloonTip(showballoon_timeout * 1000, "正规圈通知", content, ToolTipIcon.Info);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "托盘提示信息");
            }
        }

        //写消息flashlist
        private frmMessageNotice writeMsgNotice = null;
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void winflashlist_MouseDown(object a, System.Windows.Forms.MouseEventArgs c)
        {
            try
            {
                // One notice form is created on first use and shown again on later clicks.
                if (writeMsgNotice == null)
                {
                    writeMsgNotice = new frmMessageNotice(this);
                }
                writeMsgNotice.Show();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "窗口有闪烁点击.");
            }
        }

        //等待坐席初始化
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void AlertGuestsTimeout(object a, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            try
            {
                // A new notice is made when none exists or the previous one was disposed, for
                // example after it was closed. Otherwise the existing one is brought forward.
                if (destoryform == null || destoryform.IsDisposed)
                {
                    destoryform = new frmGuestsWaitTimeoutNotice(this);
                }
                destoryform.BringToFront();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "等待坐席初始化出错");
            }
        }

        //闪屏
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void StartFlashWindow()
        {
            // FlashWindowUtil.Start runs on the UI thread with this form and the two numeric
            // arguments given here.
            this.Invoke(new DelegateStartFlashWindow(FlashWindowUtil.Start), new object[] { this, 5, 100 });
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void frmMain_FormClosed(object a, FormClosedEventArgs c)
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void frmMain_FormClosing(object a, FormClosingEventArgs c)
        {
            try
            {
                // Any error from disposing closingResource is logged and swallowed, so it does not
                // stop the form from closing.
                if (closingResource != null)
                {
                    closingResource.Dispose();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "窗口关闭");
            }
        }
    }
}
