/*
 * Handles activation of the main form and raising another window. On activation it restores a
 * minimized window and replays any pending flash notice for the current chat. A popup chat window
 * is then brought forward and records itself as the active window before returning early.
 * Otherwise the form goes back to its pre-minimize state, and if shown normally, its size limit
 * and the page layout are refreshed. OpenOtherFormTop runs its Win32 calls on this form's UI
 * thread.
 */
using System;
using System.Windows.Forms;
using EllaTec;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec
{
    public partial class frmMain : Net.HtmlUI.HtmlUIForm
    {
        #region  窗口模式处理
        private void WindowModelAll(object sender, EventArgs e)
        {
            #region 激活时根据判断点击左下角图标，判断当前窗口是否是最小化状态，若是变为正常窗口状态()
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            #endregion

            #region 激活后，判断闪动消息是否存在，如果存在激活执行
            // The notice list is keyed by the value MessageDeal.DealCurrentMag derives from the
            // current chat info, and the same key is used again for the lookup.
            if (ClientManage.AsApplication.NoticeMsgList.ContainsKey(MessageDeal.DealCurrentMag(ClientManage.AsApplication.CurrentChatInfo)))
            {
                FormNoticeMsg.NoticeHandle(ClientManage.AsApplication.NoticeMsgList[MessageDeal.DealCurrentMag(ClientManage.AsApplication.CurrentChatInfo)], false);
            }
            #endregion

            #region 如果是弹出窗口，则执行本窗口回到最上面
            if (IsChatMsgWindow == 1)
            {
                this.FromShow();
                #region 记录窗口句柄值|FormHandle11
                if (!String.IsNullOrEmpty(WordManage.AsWord.HandInfo))
                {
                    try
                    {
                        bool isdo = true;
                        if (isdo)
                        {
                            #region 双人沟通，多人沟通窗口记录模式
                            // Recording needs a created window handle, and it only happens when
                            // the OS active window is not this form.
                            if (this.Handle != IntPtr.Zero)
                            {
                                if (Win32Functions.GetActiveWindow() != this.Handle)
                                {
                                    HwndManage.SetCurrentActiveWindow(this);
                                    // HwndManage records this form first, then NoOnceHwndManage
                                    // updates its own record.
                                    NoOnceHwndManage.SetCurrentActiveWindow();
                                }
                            }
                            #endregion
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "判断窗口记录激活失败");
                    }
                }
                #endregion
                // Popup windows return here, so they skip the minimize-state restore and the page
                // resize below.
                return;
            }
            #endregion

            #region 激活时根据判断左下角图标，判断上一次窗口是否是最小窗口，如果是，则变为最小化窗口状态，如果不是，则变为正常窗口状态()
            // BeforeWindowState decides whether activation leaves the form minimized.
            if (this.BeforeWindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Minimized;
                return;
            }
            this.WindowState = FormWindowState.Normal;
            #endregion

            #region 如果激活后窗口状态是正常窗口状态,则意味着可以重新获取窗口大小，重新渲染它
            if (this.WindowState != FormWindowState.Maximized)
            {

                // When no size limit has been set yet, the border is made resizable before a limit
                // is applied.
                if (this.MaximumSize.IsEmpty)
                {
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                }
                this.MaximumSize = GetFormSize.GetActiveScreenSize(this.Handle);
                // The script receives the client pixel size, for example 800 by 600, sets
                // imTop.MaxWidth and imTop.MaxHeight, then calls indexRe() to lay the page out
                // again.
                this.GetWebKitBrowser().ExecuteJavascript("imTop.MaxWidth = " + this.ClientSize.Width.ToString() + ";  imTop.MaxHeight =" + this.ClientSize.Height.ToString() + "; indexRe();");


            }
            ///即将清除下第一次激活的状态
            FirstStatus = 0;
            #endregion
        }
        #endregion

        #region 当前窗口隐藏后，其他窗口置顶|5.12
        /// <summary>
        /// 当前窗口隐藏后，其他窗口置顶|5.12
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="fAltTab"></param>
        public void OpenOtherFormTop(IntPtr hWnd, bool fAltTab)
        {
            try
            {
                // Invoke runs the delegate on this form's UI thread and blocks until it finishes.
                this.Invoke(new MethodInvoker(delegate
                {
                    Win32Functions.ShowWindow(hWnd, Win32Functions.WM_SETREDRAW);
                    Win32Functions.SetForegroundWindow(hWnd);
                }));
            }
            catch
            {

            }
        }
        #endregion
    }
}
