/*
 * Runs a dialog that sets a new password for either the logged-in user or an account passed in as
 * a JSON object. The Load handler fills the disabled job-number box from that account or from the
 * application's user info. The OK handler validates both entries with PasswordCheck and then calls
 * SubmitPassword. SubmitPassword posts the new password to the host found in the sync task list
 * and reduces the reply to a JObject with status and msg. The passwordChanged flag, set only after
 * a success, is what lets a forced dialog close.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec
{
    public partial class frmEditPassword : Form
    {
        /// <summary>
        /// Shown as the prompt label on load, and again whenever Cancel is pressed or a forced
        /// close is refused.
        /// </summary>
        private string tipMessage = "为了账号安全，请先修改密码。";
        /// <summary>
        /// When a caller sets this, the FormClosing handler refuses every close until a change has
        /// succeeded.
        /// </summary>
        public bool IsForcePropFrm = false;
        private bool passwordChanged = false;
        /// <summary>
        /// Null means the dialog edits the logged-in user from AsApplication.UserInfo; otherwise
        /// the UserID and SiteID tokens of this object are used for display and submission.
        /// </summary>
        private JObject account = null;

        /// <summary>
        /// Stores the account before InitializeComponent, so the Load handler, which runs later,
        /// can read it.
        /// </summary>
        public frmEditPassword(JObject obj = null)
        {
            if (obj != null)
            {
                account = obj;
            }
            InitializeComponent();
        }

        private void frmEditPassword_Load(object sender, EventArgs e)
        {
            if (account == null)
            {
                lblMessage.Text = tipMessage;
                txtJobNumber.Text = AsApplication.UserInfo.AccountUserID;
            }
            else
            {
                lblMessage.Text = tipMessage;
                txtJobNumber.Text = account.SelectToken("UserID").ToString();
                // Appends the site to the window title, giving the title text followed by " - "
                // and the SiteID.
                Text = Text + " - " + account.SelectToken("SiteID").ToString();
            }
        }

        private void frmEditPassword_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Setting Cancel keeps the dialog open, and the prompt explains why.
                if (IsForcePropFrm && !passwordChanged)
                {
                    e.Cancel = true;
                    MessageBox.Show(this, tipMessage);
                }
            }
            catch
            {
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Only shows the prompt; this handler never closes the dialog.
            MessageBox.Show(this, tipMessage);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Every check trims the entries, so spaces around the password are ignored, and
                // the trimmed text is what gets compared and submitted.
                if (string.IsNullOrEmpty(txtPassword.Text.Trim()))
                {
                    MessageBox.Show("请输入新密码！");
                    txtPassword.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(txtConfirm.Text.Trim()))
                {
                    MessageBox.Show("请再次输入新密码！");
                    txtConfirm.Focus();
                    return;
                }
                if (txtPassword.Text.Trim() != txtConfirm.Text.Trim())
                {
                    MessageBox.Show("两次输入的密码不一致！");
                    txtConfirm.Focus();
                    return;
                }
                if (!PasswordCheck(txtPassword.Text.Trim()))
                {
                    MessageBox.Show("密码至少6位，且不能全为相同字符或全为数字！");
                    txtConfirm.Focus();
                    return;
                }

                JObject result = SubmitPassword(txtPassword.Text.Trim());
                // A status of "success" is the only outcome treated as a change; on any other
                // status, msg carries the server's answer or the error text into the log.
                if (result.SelectToken("status").Value<string>() == "success")
                {
                    MessageBox.Show("密码修改成功！");
                    // Set before Close, so the FormClosing handler lets a forced dialog through.
                    passwordChanged = true;
                    Close();
                }
                else
                {
                    MessageBox.Show("密码修改失败！");
                    ErrorLog.AddLog("修改密码失败：" + result.SelectToken("msg").Value<string>());
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("修改密码出错！");
                ErrorLog.AddLog("修改密码异常：" + ex.ToString());
            }
        }

        /// <summary>
        /// Rejects passwords that are null, shorter than 6 characters, made of one repeated
        /// character or all digits. For example, "aaaaaa" fails, "123456" fails, "12345" fails on
        /// length, and "abc123" passes.
        /// </summary>
        public bool PasswordCheck(string pwd)
        {
            if (pwd == null || pwd.Length < 6)
            {
                return false;
            }

            // Acts as a flag that becomes 1 once any character differs from the first one.
            int differs = 0;
            char[] chars = pwd.ToCharArray();
            char first = chars[0];
            int digitCount = 0;
            foreach (char ch in chars)
            {
                if (ch != first)
                {
                    differs = 1;
                }
                if (char.IsDigit(ch))
                {
                    digitCount++;
                }
            }

            if (differs == 0)
            {
                return false;
            }
            if (digitCount == pwd.Length)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the suffix for the setpwd URL; with CDNHTTP true and sn "A1" it returns
        /// "?cdn=1&amp;sn=A1", otherwise an empty string.
        /// </summary>
        public string CdnQuery(bool CDNHTTP, string sn)
        {
            if (CDNHTTP)
            {
                return "?cdn=1&sn=" + sn + "";
            }
            return "";
        }

        /// <summary>
        /// Posts the password and returns a JObject whose status is "success" only when the
        /// response's Result header is exactly "OK"; exceptions are logged and folded into an error
        /// status.
        /// </summary>
        private JObject SubmitPassword(string password)
        {
            JObject result = new JObject();
            try
            {
                string siteId = string.Empty;
                string userId = string.Empty;
                string sn = string.Empty;

                // The sn is taken from UserInfo only for the logged-in user; for a passed-in
                // account it stays empty and comes from the task-list item below.
                if (account == null)
                {
                    siteId = AsApplication.UserInfo.AccountSiteID;
                    userId = AsApplication.UserInfo.AccountUserID;
                    sn = AsApplication.UserInfo.AccountSN;
                }
                else
                {
                    siteId = account.SelectToken("SiteID").ToString();
                    userId = account.SelectToken("UserID").ToString();
                }

                // The item supplies the host, the fallback sn and the CDN flag, so the request
                // cannot be built without it.
                ModSwtPoolSyncItem item = AsApplication.SwtTaskList.Get(siteId, userId);
                if (string.IsNullOrEmpty(sn))
                {
                    sn = item.SN;
                }

                wwHttp http = new wwHttp();
                http.PostMode = 1;
                http.KeepAlive = true;
                // The site id is sent without its first three characters, and the user id is sent
                // under both uid and userid.
                http.AddPostKey("siteid", siteId.Substring(3));
                http.AddPostKey("uid", userId);
                http.AddPostKey("userid", userId);
                http.AddPostKey("newpwd", password);
                http.AddPostKey("sn", sn);
                ErrorLog.AddLog("修改密码服务器：" + item.Host);
                http.GetUrl(item.Host + "/user/setpwd" + CdnQuery(item.SwtLoginResult.IsCdnHttp, sn));

                if (http.Error)
                {
                    result.Add("status", "error");
                    result.Add("msg", http.ErrorMsg);
                }
                else
                {
                    // The outcome is read from the Result response header, not the body; any value
                    // other than "OK" becomes the error message.
                    string answer = http.Headers["Result"];
                    if (answer == "OK")
                    {
                        result.Add("status", "success");
                        result.Add("msg", "");
                        result.Add("result", answer);
                    }
                    else
                    {
                        result.Add("status", "error");
                        result.Add("msg", answer);
                        result.Add("result", answer);
                    }
                }
            }
            catch (Exception ex)
            {
                result.Add("status", "error");
                result.Add("msg", ex.Message);
                ErrorLog.AddLog("提交新密码异常：" + ex.ToString());
            }
            return result;
        }
    }
}
