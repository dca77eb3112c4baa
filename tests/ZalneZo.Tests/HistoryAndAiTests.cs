using System;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using Xunit;
using ZalneZo;

/// <summary>History sync (AsycData: the robot server's bot/chat, month pieces into day files) and the AI settings
/// (BaiduAISettings: the robot server's ai/settings, ai/savesettings, query; the landing channel's package type).</summary>
[Collection("page")]
public class HistoryAndAiTests
{
    const string History = "[{\"Siteid\":\"ZLZ12345678\",\"Sid\":\"s1\",\"Tick\":\"1001\",\"Cid\":\"c1\",\"CreateTime\":\"2026-11-03 10:00:00\"}," +
        "{\"Siteid\":\"ZLZ12345678\",\"Sid\":\"s2\",\"Tick\":\"1002\",\"Cid\":\"c2\",\"CreateTime\":\"2026-11-20 09:00:00\"}," +
        "{\"Siteid\":\"ZLZ12345678\",\"Sid\":\"s3\",\"Tick\":\"1003\",\"Cid\":\"c3\",\"CreateTime\":\"2026-12-02 15:00:00\"}," +
        "{\"Siteid\":\"OTHER\",\"Sid\":\"x\",\"Tick\":\"1\",\"Cid\":\"x\",\"CreateTime\":\"2026-12-03 15:00:00\"}]";

    /// <summary>The sessions saved in a day file once it has any (the sync runs on a pool thread).</summary>
    static string Sessions(string file)
    {
        for (int i = 0; i < 100; i++, Thread.Sleep(50))
        {
            if (!File.Exists(file)) continue;
            try
            {
                using (var conn = new SQLiteConnection("Data Source=" + file))
                {
                    conn.Open();
                    var sids = new SQLiteCommand("select group_concat(sid) from chat", conn).ExecuteScalar();
                    if (sids is string s && s.Length > 0) return s;
                }
            }
            catch (SQLiteException) { }
        }
        return "";
    }

    [Fact]
    public void HistorySyncSavesEachMonthPieceInItsDayFileAndDeletesADayFile()
    {
        using (var page = new Page())
        {
            File.WriteAllText(Path.Combine(page.Data, "zalnezo_history.json"), History);
            // pieces 11-01..12-01 and 12-01..12-10, each saved in the day file of its start
            page.Form.Call("AsycData.save_history_data(\"2026-11-01\",\"2026-12-10\")");
            var nov = page.DataFile(".DB", "ZLZ12345678-2026-11-01");
            Assert.Equal("s1,s2", Sessions(nov));
            Assert.Equal("s3", Sessions(page.DataFile(".DB", "ZLZ12345678-2026-12-01")));   // OTHER's chat is not the site's
            Assert.Contains("'true'", page.Call("AsycData.delete_chat(\"2026-11-01\")", "delete_chat_callback"));
            Assert.False(File.Exists(nov));
            Assert.Contains("'false'", page.Call("AsycData.delete_chat(\"no date\")", "delete_chat_callback"));
        }
    }

    [Fact]
    public void AiSettingsAreSavedWithTheAgentAndReadBackWithTheOpenModels()
    {
        using (var page = new Page())
        {
            PublicData.Instance.sn = "sn1";
            File.WriteAllText(Path.Combine(page.Data, "zalnezo_aimodes.json"), "{\"qianfan\":[{\"id\":\"m1\",\"name\":\"ERNIE-4\"}]}");
            Assert.Contains("\"success\": true", page.Call("BaiduAISettings.setAISettings(\"{\\\"type\\\":\\\"qianfan\\\",\\\"formdata\\\":{\\\"apikey\\\":\\\"k1\\\"}}\")", "SetAISettingsJs"));
            var got = page.Call("BaiduAISettings.getAISettings(\"{\\\"aitype\\\":\\\"qianfan\\\"}\")", "GetAISettingsJs");
            Assert.Contains("\"success\": true", got);
            Assert.Contains("k1", got);
            Assert.Contains("agent1", got);                          // userid is put inside the settings
            Assert.Contains("ERNIE-4", page.Call("BaiduAISettings.getAIModes(\"{\\\"aitype\\\":\\\"qianfan\\\"}\")", "GetAIModesJs"));
        }
    }

    [Fact]
    public void TheLandingPackageTypeTravelsInAHeaderToTheChannelServer()
    {
        using (var page = new Page())
        {
            PublicData.Instance.sn = "sn1";
            SystemPara.LandingBriretro_URL = SystemPara.WTBotUrl + "ldy/";
            page.Form.Call("BaiduAISettings.setLandingRobotPackageTypeData(\"2 b\")");
            var file = Path.Combine(page.Data, "zalnezo_packagetypes.json");
            for (int i = 0; i < 100 && !File.Exists(file); i++) Thread.Sleep(50);
            Thread.Sleep(100);
            using (var r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains("\"packageType\": \"2 b\"", r.ReadToEnd());
        }
    }
}
