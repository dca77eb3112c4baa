using System.IO;
using System.Web;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>The client sign-in as Main shows it (frmLogin's page function JsLogin), the seat sign-in of the accounts
    /// page (CefAsyncAccounts.DoLogin) and the background sign-in of the bound seats at start (DaoLoginServer).</summary>
    public class DeskSignInTests
    {
        [Fact]
        public void AWrongPasswordIsShownOnTheLoginPageAndTheRightOneSignsIn()
        {
            using (var desk = new Desk())
            {
                var form = new frmLogin("", "");
                form.Call("JsLogin(\"client2\", \"pass1\")");
                Assert.Contains("showerrorinfo(\"client2\",\"" + HttpUtility.UrlEncode("账号或密码错误"), desk.Log);
                Assert.NotEqual("client2", AsApplication.UserInfo.AccountUserID);

                form.Call("JsLogin(\"client2\", \"pass2\")");
                Assert.Equal("client2", AsApplication.UserInfo.AccountUserID);
                Assert.Equal("LZB20000002", AsApplication.UserInfo.AccountSiteID);
                Assert.True(AsApplication.AccountPlatformLoginResult.Item1);
            }
        }

        [Fact]
        public void TheAccountsPageRefusesTheFixedPairsAndBindsASeatThatSignsIn()
        {
            using (var desk = new Desk())
            {
                File.WriteAllText(Path.Combine(desk.Data, "seatsettings.json"), "{'LZA10000001':{'RobotGlobalTrusteeship':'1','TreeIDVisitorArea1':'Beijing'}}");
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                Assert.NotEqual(System.IntPtr.Zero, main.Handle);   // the window, which the workers Invoke on
                main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"test\\\",\\\"pwd\\\":\\\"test\\\"}\")");
                Assert.Equal("该账号禁止登录", (string)Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_DataLoad"))["msg"]);

                main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
                var answer = Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_DataLoad", 1));
                Assert.True((bool)answer["success"]);
                Assert.True(AsApplication.SwtTaskList.Get("LZA10000001", "agent1").SwtLoginResult.IsResultOK);
                Assert.Contains("\"agent1\"", File.ReadAllText(Path.Combine(desk.Data, "boundseats.json")));
                // the seat's settings are pulled at sign-in (DaoSwtServer.InitLoginData -> GetSettings)
                var settings = AsApplication.SwtTaskList.Get("LZA10000001", "agent1").SwtSettingInfo;
                Desk.Until(5000, () => settings.ContainsKey(EnumSwtSettingParaKey.RobotGlobalTrusteeship));
                Assert.Equal("1", settings.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.RobotGlobalTrusteeship));
            }
        }

        [Fact]
        public void BoundSeatsSignInAtStartAndAWrongPasswordIsReported()
        {
            using (var desk = new Desk("[{'account':'client1','siteid':'LZA10000001','userid':'agent1','pwd':'secret'},"
                + "{'account':'client1','siteid':'LZA10000001','userid':'agent2','pwd':'stale'},{'account':'client2','siteid':'LZA10000001','userid':'agent9','pwd':'x'}]"))
            {
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                Assert.Equal(2, AsApplication.SwtTaskList.GetList().Count);
                var main = new frmMain();
                Assert.NotEqual(System.IntPtr.Zero, main.Handle);   // the window, which the workers Invoke on
                DaoLoginServer.AsyncLoginServer(main);
                Assert.Equal("LZA10000001", (string)Desk.Json(desk.WaitFor("main> LoginServerSyncResult"))["SiteId"]);
                Assert.True(AsApplication.SwtTaskList.Get("LZA10000001", "agent1").SwtLoginResult.IsResultOK);
                Assert.Equal("agent2", (string)Desk.Json(desk.WaitFor("fail> LoginServerFailResult"))["UserID"]);
            }
        }
    }
}
