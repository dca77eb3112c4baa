using System;
using System.IO;
using System.Windows.Forms;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>The SMS check of a seat that the chat server asks to verify: the accounts page hears "verify", the SMS
    /// window (frmSmsCheck, the one the verify window opens) sends a code and takes only the code that was sent, and the
    /// token it gets lets the seat in. The verify window itself cannot be made: its address is built from emptied
    /// strings (README), so the SMS window is made here as it would make it.</summary>
    public class SmsCheckTests
    {
        [Fact]
        public void AVerifiedSeatSignsInOnlyWithTheTokenOfTheCodeThatWasSent()
        {
            using (var desk = new Desk())
            {
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                Assert.NotEqual(IntPtr.Zero, main.Handle);
                main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent3\\\",\\\"pwd\\\":\\\"third\\\"}\")");
                var asked = Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_DataLoad"));
                Assert.Equal("verify", (string)asked["msg"]);
                Assert.Equal("13800000000", (string)asked["adminPhone"]);

                var sms = new frmSmsCheck { SiteID = "LZA10000001", UserId = "agent3", AdminPhone = "13800000000" };
                Assert.NotEqual(IntPtr.Zero, sms.Handle);
                sms.Call("btnVisit()");
                string codes = Path.Combine(desk.Data, "smscodes.json"), code = null;
                Desk.Until(5000, () => (code = File.Exists(codes) ? (string)JObject.Parse(File.ReadAllText(codes))["13800000000"] : null) != null);
                Assert.NotNull(code);

                sms.Call("btnVerify(\"" + (code == "111111" ? "222222" : "111111") + "\")");
                Desk.Until(2000, () => false);
                Assert.Equal(DialogResult.None, sms.DialogResult);
                sms.Call("btnVerify(\"" + code + "\")");
                Desk.Until(5000, () => sms.DialogResult == DialogResult.OK);
                Assert.Equal(DialogResult.OK, sms.DialogResult);

                main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent3\\\",\\\"pwd\\\":\\\"third\\\",\\\"auth\\\":\\\"" + sms.OAuthToken + "\\\"}\")");
                Assert.True((bool)Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_DataLoad", 1))["success"]);
                Assert.True(AsApplication.SwtTaskList.Get("LZA10000001", "agent3").SwtLoginResult.IsResultOK);
            }
        }
    }
}
