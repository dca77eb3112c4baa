using System;
using System.Diagnostics;
using System.IO;
using System.Web;
using EllaTec.Codes.Pool;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>The client sign-in as Main shows it (frmLogin, the login page's JsLogin) against the server stand-in on
    /// the port that the tests' App.config names, over an accounts file made here.</summary>
    public class ClientSignInTests : IDisposable
    {
        readonly string data = Path.Combine(Path.GetTempPath(), "ellatec-" + Guid.NewGuid().ToString("N"));
        readonly string log = Path.GetTempFileName();
        readonly Process server;

        public ClientSignInTests()
        {
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "clientaccounts.json"),
                "[{'account':'client1','pwd':'pass1','siteid':'LZA10000001'},{'account':'client2','pwd':'pass2','siteid':'LZB20000002'}]");
            var bin = Path.GetDirectoryName(new Uri(typeof(AsApplication).Assembly.CodeBase).LocalPath);
            server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Server.exe") + "\" 18018 \"" + data + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();
            Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        }

        public void Dispose() => server.Kill();

        [Fact]
        public void AWrongPasswordIsShownOnThePageAndTheRightOneSignsIn()
        {
            var form = new frmLogin("", "");
            form.Call("JsLogin(\"client2\", \"pass1\")");
            Assert.Contains("showerrorinfo(\"client2\",\"" + HttpUtility.UrlEncode("账号或密码错误"), File.ReadAllText(log));
            Assert.True(string.IsNullOrEmpty(AsApplication.UserInfo.AccountUserID));

            form.Call("JsLogin(\"client2\", \"pass2\")");
            Assert.Equal("client2", AsApplication.UserInfo.AccountUserID);
            Assert.Equal("LZB20000002", AsApplication.UserInfo.AccountSiteID);
            Assert.True(AsApplication.AccountPlatformLoginResult.Item1);
        }
    }
}
