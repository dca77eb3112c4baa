using System;
using System.Data.SQLite;
using System.IO;
using Xunit;

[Collection("page")]
public class SettingsTests
{
    [Fact]
    public void APhoneNumberIsAddedAndListedAndAnUnknownIdIsRefused()
    {
        using (var page = new Page())
        {
            Assert.Contains("\"isSuccess\":true", page.Call("Settings.AddUpdatePhoneNumber(\"{\\\"phone\\\":\\\"13800000000\\\"}\")", "ywCallBackToJsAddPhone"));
            Assert.Contains("\"msg\":\"号码不存在\"", page.Call("Settings.AddUpdatePhoneNumber(\"{\\\"id\\\":\\\"nope\\\",\\\"phone\\\":\\\"1\\\"}\")", "ywCallBackToJsAddPhone"));
            Assert.Contains("13800000000", page.Call("Settings.GetPhoneNumber(\"\")", "ywCallBackPhoneList"));
        }
    }

    [Fact]
    public void SavedSettingsAreReadBack()
    {
        using (var page = new Page())
        {
            Assert.Contains("\"isSuccess\": true", page.Call("Settings.SaveSettings(\"{\\\"field1\\\":\\\"on\\\"}\")", "ywCallBackToJsSaveSetting"));
            Assert.Contains("\"field1\": \"on\"", page.Call("Settings.GetSettings(\"\")", "ywCallBackToJsGetSetting"));
        }
    }
}

[Collection("page")]
public class LeavingMessageTests
{
    [Fact]
    public void TheMonthsLeavingMessagesAreStoredOnceInTheLocalFile()
    {
        using (var page = new Page())
        {
            File.WriteAllText(Path.Combine(page.Data, "zalnezo_offlinemsgs.json"),
                "[{\"SiteId\":\"ZLZ12345678\",\"Cid\":\"c1\",\"Sid\":\"s1\",\"CreateTime\":\"2026-12-02 09:00:00\",\"Tick\":\"2026-12-02 09:00:00\",\"IP\":\"1.1.1.1\",\"IPMark\":\"\",\"Note\":\"n\",\"Name\":\"a\",\"Telephone\":\"\",\"Wechat\":\"\",\"Email\":\"\",\"QQ\":\"\",\"Mark1\":\"\",\"Mark2\":\"\",\"Mark3\":\"\",\"Mark4\":\"\",\"Mark5\":\"\",\"Mark6\":\"\",\"Mark7\":\"\",\"Mark8\":\"\",\"Mark9\":\"\",\"Mark10\":\"\"}]");
            // Nothing in the code creates the messages table: the file must hold it (README).
            var file = page.DataFile("meaagedata");
            using (var conn = new SQLiteConnection("Data Source=" + file))
            {
                conn.Open();
                new SQLiteCommand("create table SystemMessage(cid,sid,createTime,tick,ip,ipmark,note,name,telephone,wechat,email,qq,mark1,mark2,mark3,mark4,mark5,mark6,mark7,mark8,mark9,mark10)", conn).ExecuteNonQuery();
            }
            Assert.Contains("加载完毕", page.Call("OfflineMessage.GetOfflineMessageOld(\"2026-12-01\",\"2026-12-31\")", "LoadingOffLineMsg"));
            Assert.Contains("加载完毕", page.Call("OfflineMessage.GetOfflineMessageOld(\"2026-12-01\",\"2026-12-31\")", "LoadingOffLineMsg"));
            using (var conn = new SQLiteConnection("Data Source=" + file))
            {
                conn.Open();
                Assert.Equal(1L, new SQLiteCommand("select count(*) from SystemMessage", conn).ExecuteScalar());
            }
        }
    }

    [Fact]
    public void WithoutTheMessagesTableLoadingFails()
    {
        using (var page = new Page())
            Assert.Contains("加载失败", page.Call("OfflineMessage.GetOfflineMessageOld(\"1999-01-01\",\"1999-01-02\")", "LoadingOffLineMsg"));
    }
}
