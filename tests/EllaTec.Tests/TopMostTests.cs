using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 18 job 5 (topmost): the page's CefAsyncHome_ExecSwitchWindowTopMost toggles the main window's
    /// TopMost, saves it in the account's settings file and answers the new value; ExecApplyWindowTopMost re-applies it.</summary>
    public class TopMostTests
    {
        [Fact]
        public void TheTopMostSwitchTogglesTheWindowAndIsSavedForTheAccount()
        {
            using (var desk = new Desk())
            {
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                bool before = AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost;
                Assert.Contains((!before).ToString().ToLower(), main.Call("CefAsyncHome.CefAsyncHome_ExecSwitchWindowTopMost()").ToString().ToLower());
                Assert.Equal(!before, main.TopMost);
                // read back from the account's file
                AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost = before;
                AccountConfigClass.InitSystemSettingInfoItem(EnumAppConfigNodeType.SystemParaSetting);
                Assert.Equal(!before, AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost);
                main.TopMost = before;
                main.Call("CefAsyncHome.CefAsyncHome_ExecApplyWindowTopMost()");
                Assert.Equal(!before, main.TopMost);
                main.Call("CefAsyncHome.CefAsyncHome_ExecSwitchWindowTopMost()");
                Assert.Equal(before, main.TopMost);
            }
        }
    }
}
