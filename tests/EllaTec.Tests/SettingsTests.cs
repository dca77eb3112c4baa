using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>The settings page (CefAsyncHome.OnSystemSetting / OnGetSystemSetting) over the signed-in account's own
    /// settings file.</summary>
    public class SettingsTests
    {
        [Fact]
        public void ASavedSettingIsReadBackFromTheAccountsFileAndAnEmptyOneIsRefused()
        {
            using (var desk = new Desk())
            {
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                bool topMost = AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost;
                main.Call("CefAsyncHome.OnSystemSetting(\"{\\\"SystemParaSetting_IsTopMost\\\":" + (!topMost).ToString().ToLower() + "}\")");
                Assert.True((bool)Desk.Json(desk.WaitFor("main> SystemSettingCallBack"))["result"]);

                AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost = topMost;
                AccountConfigClass.InitSystemSettingInfoItem(EnumAppConfigNodeType.SystemParaSetting);
                Assert.Equal(!topMost, AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost);

                main.Call("CefAsyncHome.OnSystemSetting(\"\")");
                Assert.Equal("参数为空", (string)Desk.Json(desk.WaitFor("main> SystemSettingCallBack", 1))["info"]);
            }
        }
    }
}
