/*
 * Hosts a Chromium page in a fixed-size dialog that either verifies a WeChat login or forces a
 * WeChat bind, depending on IsForcebind. The constructor stores the site, user and phone, exposes
 * a set of named functions to the page's global object, and loads the URL built by GetVerifyUrl.
 * The page reports its outcome by calling those functions: success handlers set DialogResult,
 * cancel handlers close the form, and retry handlers rebuild and reload the same URL. The SMS path
 * hides this form and runs frmSmsCheck modally, copying its token, nickname and result back here
 * so the caller reads one set of properties either way.
 */
using Chromium.Event;
using System;
using System.Web;
using System.Drawing;
using System.IO.Compression;
using System.ComponentModel;
using System.Windows.Forms;
using EllaTec.Codes;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Common;

using System.Data.SQLite;

using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;

namespace EllaTec
{
    /// <summary>
    ///舒服通验证
    /// </summary>
    public class frmSwtVerifyFrm : HtmlUIForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// SiteID, UserId and AdminPhone are set once in the constructor and reused on every reload
        /// and by the SMS check.
        /// </summary>
        private string SiteID { get; set; }
        private string UserId { get; set; }
        private string AdminPhone { get; set; }
        /// <summary>
        /// Chooses the page mode: when false, GetVerifyUrl also looks up the nickname; it also
        /// selects the URL branch.
        /// </summary>
        public bool IsForcebind { get; set; }
        public string OAuthToken { get; set; }
        public string NickName { get; set; }
        /// <summary>
        /// Only consulted when IsForcebind is false, where it chooses between the last two URL
        /// branches.
        /// </summary>
        public bool IsHistory { get; set; }
        /// <summary>
        /// The bound account (mobile) and its id that the caller reports to the page after a bind.
        /// </summary>
        public string WXBindAcount { get; set; }
        public string WXBindCid { get; set; }
        /// <summary>
        /// Set when the check went the SMS way; the caller then reports nothing to the page.
        /// </summary>
        public bool TrySms { get; set; }

        /// <summary>
        /// isForcebind: WeChat bind (true) or verify (false); adminPhone: the number the SMS check
        /// sends its code to.
        /// </summary>
        public frmSwtVerifyFrm(bool isForcebind, string siteId, string userId, string adminPhone, bool isHistory)
        {
            this.InitComponent();
            this.IsForcebind = isForcebind;
            this.SiteID = siteId;
            this.UserId = userId;
            this.AdminPhone = adminPhone;
            this.IsHistory = isHistory;
            // Each AddFunction call makes a named function callable from page script, routed to
            // the handler below; all are registered before the page is loaded on the last line of
            // the constructor.
            base.GlobalObject.AddFunction("JSSmsVerify").Execute += this.JSSmsVerify;
            base.GlobalObject.AddFunction("JSVerifySuccess").Execute += this.JSVerifySuccess;
            base.GlobalObject.AddFunction("JSVerifyRetry").Execute += this.JSVerifyRetry;
            base.GlobalObject.AddFunction("JSVerifyCancel").Execute += this.JSVerifyCancel;
            base.GlobalObject.AddFunction("JSBindSuccess").Execute += this.JSBindSuccess;
            base.GlobalObject.AddFunction("JSBindCancel").Execute += this.JSBindCancel;
            base.GlobalObject.AddFunction("JSBindRetry").Execute += this.JSBindRetry;
            base.GlobalObject.AddFunction("JSForceBindSuccess").Execute += this.JSForceBindSuccess;
            base.GlobalObject.AddFunction("JSForceBindRetry").Execute += this.JSForceBindRetry;
            base.GlobalObject.AddFunction("JSForceBindCancel").Execute += this.JSForceBindCancel;
            base.GlobalObject.AddFunction("JSForceBindHideTip").Execute += this.JSForceBindHideTip;
            // Watches resource responses so the form can react when the WeChat QR-connect page has
            // loaded.
            base.RequestHandler.OnResourceResponse += this.RequestHandler_OnResourceResponse;
            // The two context-menu handlers work as a pair: the first builds the menu, the second
            // acts on the chosen command id.
            base.ContextMenuHandler.OnBeforeContextMenu += this.OnBeforeContextMenu;
            base.ContextMenuHandler.OnContextMenuCommand += this.OnContextMenuCommand;
            this.Chromium.LoadUrl(GetVerifyUrl(this.IsForcebind, this.SiteID, this.UserId, this.IsHistory));
        }

        #region Init

        private void InitComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            // Fixed client size with no resizing, maximize or minimize; the form centres on the
            // owner passed to ShowDialog.
            this.ClientSize = new System.Drawing.Size(356, 461);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSwtVerifyFrm";
            this.Resizable = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "舒服通验证";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Disposes the component container when present, then lets the base form release the
        /// browser.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 页面处理

        private void RequestHandler_OnResourceResponse(object sender, CfxOnResourceResponseEventArgs e)
        {
            // Runs the script only for a status-200 response to a request whose URL begins with
            // the QR-connect address; all other responses are ignored.
            if (e.Request.Url.StartsWith(@"https://open.weixin.qq.com/connect/qrconnect"))
            {
                if (e.Response.Status == 200)
                {
                    this.ExecuteJavascript("");
                }
            }
        }

        /// <summary>
        /// Builds the page URL by concatenation: the app id, the mode flag (1 for force bind, 0 for
        /// verify), the URL-encoded nickname and the two URL-encoded server hosts, then the site id
        /// and the Base64 of userId. For example, with isForcebind true the flag is "1" and no
        /// nickname lookup happens.
        /// </summary>
        private static string GetVerifyUrl(bool isForcebind, string siteId, string userId, bool isHistory)
        {
            string nickName = string.Empty;

            if (!isForcebind)
            {
                nickName = WxAuthHelper.GetNickName(siteId, userId);
            }

            // URL-encoded so that spaces or non-ASCII characters in the nickname cannot break the
            // query string.
            nickName = HttpUtility.UrlEncode(nickName);
            nickName = nickName.Replace("", "");

            string verifyUrl = string.Concat(new string[] {
                "", EllaTec.Codes.Pool.SystemPara.WXVerify_OldAppID,
                "", (isForcebind ? 1 : 0).ToString(),
                "", nickName,
                "", HttpUtility.UrlEncode(string.Concat(EllaTec.Codes.Pool.SystemPara.SWT_WXVERIFY_SERVER_HOST, "")),
                "", HttpUtility.UrlEncode(string.Concat(EllaTec.Codes.Pool.SystemPara.SWT_OLDWXVERIFY_SERVER_HOST, ""))
            });

            // Three tails follow: force bind, verify without history, and verify with history;
            // each appends siteId and the Base64-encoded userId.
            if (isForcebind)
            {
                verifyUrl = string.Concat(new string[] { verifyUrl, "", siteId, "", StringUtil.Base64Encode(userId) });
            }
            else if (!isHistory)
            {
                verifyUrl = string.Concat(new string[] { verifyUrl, "", siteId, "", StringUtil.Base64Encode(userId), "" });
            }
            else
            {
                verifyUrl = string.Concat(new string[] { verifyUrl, "", siteId, "", StringUtil.Base64Encode(userId), "" });
            }

            return verifyUrl;
        }
        #endregion

        #region 验证回调
        /// <summary>
        /// 短信验证
        /// </summary>
        private void JSSmsVerify(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Hidden rather than closed, so it stays the owner of the SMS dialog and can still
            // return a result. TrySms is set before the dialog opens, so the caller sees it even
            // if the SMS check is cancelled.
            this.Hide();
            this.TrySms = true;
            frmSmsCheck smsCheck = new frmSmsCheck();
            smsCheck.SiteID = this.SiteID;
            smsCheck.UserId = this.UserId;
            smsCheck.AdminPhone = this.AdminPhone;
            DialogResult result = smsCheck.ShowDialog(this);
            // Token and nickname are copied whatever the SMS result; assigning DialogResult then
            // ends this form's modal loop with the same result.
            this.OAuthToken = smsCheck.OAuthToken;
            this.NickName = smsCheck.NickName;
            this.DialogResult = result;
        }

        /// <summary>
        /// 验证成功
        /// </summary>
        public void JSVerifySuccess(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The page must pass exactly three arguments (code, token, nickname); any other count
            // is ignored and the form stays open.
            if (e.Arguments.Length != 3) return;

            string message = e.Arguments[0].StringValue; //返回码
            string AppToken = e.Arguments[1].StringValue; //access_token
            string nickName = e.Arguments[2].StringValue;

            int ret;

            // Only code 1000 counts as success: "1000" stores the token and nickname and returns
            // OK, while any other code leaves the form open with nothing changed.
            ret = EllaTec.Codes.BelnoRix.ToInt(message);
            bool hasNickName = (ret == 1000);

            if (hasNickName)
            {
                this.OAuthToken = AppToken;
                this.NickName = nickName;
                this.DialogResult = DialogResult.OK;
            }
        }
        #endregion

        #region 布局点击事件

        /// <summary>
        /// 安全服务器验证超时重试
        /// </summary>
        private void JSVerifyRetry(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // A retry rebuilds the URL from scratch, so in verify mode the nickname lookup runs
            // again.
            this.Chromium.LoadUrl(GetVerifyUrl(this.IsForcebind, this.SiteID, this.UserId, this.IsHistory));
        }

        /// <summary>
        /// 验证取消
        /// </summary>
        private void JSVerifyCancel(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Closing a modal form without setting DialogResult returns Cancel to the caller.
            this.Close();
        }
        #endregion

        #region 绑定回调
        //绑定成功
        public void JSBindSuccess(object sender, CfrV8HandlerExecuteEventArgs e)
        {
        }

        //绑定取消
        public void JSBindCancel(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            this.Close();
        }

        //绑定重试
        public void JSBindRetry(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            this.Chromium.LoadUrl(GetVerifyUrl(this.IsForcebind, this.SiteID, this.UserId, this.IsHistory));
        }
        #endregion

        #region 强制绑定回调
        //强制绑定成功
        public void JSForceBindSuccess(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // No arguments are read, so OAuthToken and NickName keep whatever they held before.
            this.DialogResult = DialogResult.OK;
        }

        //强制绑定重试
        public void JSForceBindRetry(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            this.Chromium.LoadUrl(GetVerifyUrl(this.IsForcebind, this.SiteID, this.UserId, this.IsHistory));
        }

        /// <summary>
        /// 强制绑定取消
        /// </summary>
        public void JSForceBindCancel(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            this.Close();
        }

        //强制绑定隐藏tip
        public void JSForceBindHideTip(object sender, CfrV8HandlerExecuteEventArgs e)
        {

        }
        #endregion

        #region 右键菜单实现
        //右键菜单添加命令
        private void OnBeforeContextMenu(object sender, CfxOnBeforeContextMenuEventArgs e)
        {
            // Clears the default menu so none of the browser's own items appear; only when
            // SystemPara.IsDebug is true is a single developer-tools item added.
            e.Model.Clear();
            if (EllaTec.Codes.Pool.SystemPara.IsDebug)
            {
                e.Model.AddItem(100000, "开发者工具");
            }
        }

        //右键菜单事件处理
        private void OnContextMenuCommand(object sender, CfxOnContextMenuCommandEventArgs e)
        {
            // The id must match the one added in OnBeforeContextMenu; any other command id does
            // nothing.
            if (e.CommandId == 100000)
            {
                this.ShowDevTools();
            }
        }
        #endregion
    }
}
