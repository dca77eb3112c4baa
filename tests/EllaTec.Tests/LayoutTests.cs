using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EllaTec.Codes.Common.ScreenLayout;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 18 job 5 (per-monitor layout): the account's saved window layout (ScreenLayoutUtil, ScreenLayout.json)
    /// is read back by the main window's Load (frmMain.7). Nothing in the code saves it (frmMain.11's SetScreenLayoutConfig
    /// is called by nothing), so the save is done from behind, as that proxy does.</summary>
    public class LayoutTests
    {
        static frmMain Loaded()
        {
            var main = new frmMain();
            typeof(Form).GetMethod("OnLoad", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { System.EventArgs.Empty });
            return main;
        }

        [Fact]
        public void TheSavedLayoutIsReadBackByTheMainWindowAndAnOffScreenOneIsNot()
        {
            using (var desk = new Desk())
            {
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                string site = AsApplication.UserInfo.AccountSiteID, user = AsApplication.UserInfo.AccountUserID;
                ScreenLayoutUtil.DelConfig(site, user);
                Assert.Null(ScreenLayoutUtil.GetConfig(site, user));
                Assert.Equal(FormWindowState.Maximized, Loaded().WindowState);

                var first = new frmMain();
                first.WindowState = FormWindowState.Normal;
                first.Location = new Point(40, 30);
                ScreenLayoutUtil.SetConfig(site, user, first);
                FormLayoutInfo saved = ScreenLayoutUtil.GetConfig(site, user);
                Assert.True(saved.IsNormal);
                Assert.Equal(40, saved.FormLeft);
                Assert.Equal(30, saved.FormTop);
                Assert.Equal(first.Width, saved.FormWidth);
                Assert.Same(AsApplication.psScreenLayout[Screen.FromControl(first).DeviceName], AsApplication.psScreenLayout[saved.ScreenDeviceName]);
                Assert.Null(ScreenLayoutUtil.GetConfig(site, "someone-else"));

                var second = Loaded();
                Assert.Equal(FormWindowState.Normal, second.WindowState);
                Assert.Equal(new Point(40, 30), second.Location);

                first.Location = new Point(-5000, 30);
                ScreenLayoutUtil.SetConfig(site, user, first);
                Assert.Equal(FormWindowState.Maximized, Loaded().WindowState);
                ScreenLayoutUtil.DelConfig(site, user);
                Assert.Null(ScreenLayoutUtil.GetConfig(site, user));
            }
        }
    }
}
