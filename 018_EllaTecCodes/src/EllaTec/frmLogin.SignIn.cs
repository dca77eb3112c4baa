using System;
using System.Web;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;

namespace EllaTec
{
    /// <summary>
    /// The client sign-in that Program waits for: the login page calls JsLogin(account, password),
    /// or the window signs in by itself when Program handed it an account and a password (the two
    /// start arguments). DaoAccount.Login asks the service centre and, when it lets the account in,
    /// fills AsApplication.UserInfo; the window then closes and Program goes on. A refusal is shown
    /// on the page as the other errors are (webViewJscriptObj.showerrorinfo).
    /// </summary>
    public partial class frmLogin : HtmlUIForm
    {
        private void JsLogin(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length < 2)
            {
                return;
            }
            this.SignIn(e.Arguments[0].StringValue, e.Arguments[1].StringValue);
        }

        private void frmLogin_Shown(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.account) && !string.IsNullOrEmpty(this.password))
            {
                this.SignIn(this.account, this.password);
            }
        }

        private void SignIn(string signInAccount, string signInPassword)
        {
            string message = "";
            try
            {
                if (DaoAccount.Login(signInAccount, signInPassword, out message))
                {
                    ErrorLog.AddLog("客户端账号登录：" + signInAccount);
                    this.CloseWindow();
                    return;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "客户端账号登录异常");
                message = ex.Message;
            }
            this.ExecuteJavascript("webViewJscriptObj.showerrorinfo(" + JsonConvert.ToString(signInAccount ?? "") + ",\"" + HttpUtility.UrlEncode(message ?? "") + "\");");
        }
    }
}
