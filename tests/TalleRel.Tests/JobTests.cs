using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

static class Seed
{
    public const string Clients = "[{\"siteid\":\"1001\",\"cid\":\"LRWT_A1\",\"mobile\":\"13800000001\",\"nickName\":\"Ann\",\"city\":\"Hangzhou\",\"province\":\"Zhejiang\",\"country\":\"CN\",\"gender\":\"1\",\"age\":\"30\",\"source\":\"wx\",\"remark\":\"\",\"wechatcode\":\"\",\"createtime\":\"2026-12-01 10:00:00\",\"tick\":\"101\"},"
        + "{\"siteid\":\"1001\",\"cid\":\"LRWT_B2\",\"mobile\":\"\",\"nickName\":\"Bo\",\"city\":\"Suzhou\",\"province\":\"Jiangsu\",\"country\":\"CN\",\"gender\":\"2\",\"age\":\"41\",\"source\":\"wx\",\"remark\":\"vip\",\"wechatcode\":\"bo_wx\",\"createtime\":\"2026-12-02 11:00:00\",\"tick\":\"102\"}]";
    public const string Chats = "[{\"siteid\":\"1001\",\"sid\":\"S1\",\"tick\":\"201\",\"cid\":\"LRWT_A1\",\"createtime\":\"2026-12-01 10:01:00\",\"endtime\":\"2026-12-01 10:09:00\",\"ip\":\"1.2.3.4\",\"ipmark\":\"Hangzhou\",\"trails\":\"\",\"lastcusname\":\"agent1\",\"nowcusname\":\"agent1\",\"cusmsgcount\":\"2\",\"vismsgcount\":\"2\",\"sysmsgcount\":\"0\",\"visitcount\":\"1\",\"ots\":\"\",\"source\":\"wx\",\"xcxtype\":\"1\"},"
        + "{\"siteid\":\"1001\",\"sid\":\"S2\",\"tick\":\"202\",\"cid\":\"LRWT_B2\",\"createtime\":\"2026-12-02 11:01:00\",\"endtime\":\"2026-12-02 11:05:00\",\"ip\":\"5.6.7.8\",\"ipmark\":\"Suzhou\",\"trails\":\"\",\"lastcusname\":\"agent1\",\"nowcusname\":\"agent1\",\"cusmsgcount\":\"1\",\"vismsgcount\":\"1\",\"sysmsgcount\":\"0\",\"visitcount\":\"2\",\"ots\":\"\",\"source\":\"wx\",\"xcxtype\":\"1\"}]";
    public const string Msgs = "[{\"siteid\":\"1001\",\"msgid\":\"M1\",\"sid\":\"S1\",\"cid\":\"LRWT_A1\",\"tick\":\"301\",\"createtime\":\"2026-12-01 10:01:10\",\"source\":\"1\",\"msgtype\":\"text\",\"content\":\"hello\"},"
        + "{\"siteid\":\"1001\",\"msgid\":\"M2\",\"sid\":\"S1\",\"cid\":\"LRWT_A1\",\"tick\":\"302\",\"createtime\":\"2026-12-01 10:01:30\",\"source\":\"2\",\"msgtype\":\"text\",\"content\":\"hi\"}]";
    public const string Messages = "[{\"id\":\"G1\",\"visitorid\":\"LRWT_A1\",\"oname\":\"\",\"appid\":\"1001\",\"apptype\":\"5\",\"name\":\"Ann\",\"phone\":\"138\",\"weixin\":\"\",\"qq\":\"\",\"email\":\"\",\"title\":\"price\",\"content\":\"call me\",\"device\":\"\",\"useragent\":\"\",\"ip\":\"\",\"region\":\"\",\"addtime\":\"2026-12-05 09:00:00\",\"status\":\"0\",\"statuschangetime\":\"\",\"statuschangeuser\":\"\",\"ticks\":\"501\",\"remarks\":\"\",\"p1\":\"\",\"p2\":\"\",\"p3\":\"\",\"p4\":\"\"},"
        + "{\"id\":\"G2\",\"visitorid\":\"LRWT_B2\",\"oname\":\"\",\"appid\":\"1001\",\"apptype\":\"5\",\"name\":\"Bo\",\"phone\":\"\",\"weixin\":\"bo\",\"qq\":\"\",\"email\":\"\",\"title\":\"hours\",\"content\":\"when open\",\"device\":\"\",\"useragent\":\"\",\"ip\":\"\",\"region\":\"\",\"addtime\":\"2026-12-06 09:00:00\",\"status\":\"0\",\"statuschangetime\":\"\",\"statuschangeuser\":\"\",\"ticks\":\"502\",\"remarks\":\"\",\"p1\":\"\",\"p2\":\"\",\"p3\":\"\",\"p4\":\"\"}]";
    public const string Sync = "AsycDataBLL.AsycChat(\"2026-12-01\", \"2026-12-31\")";
    public static Run Synced(params string[] script) =>
        new Run(new[] { "wait 300", Sync }.Concat(script), Run.Start, "tr_clients", Clients, "tr_chats", Chats, "tr_msgs", Msgs);
    static string[] Concat(this string[] a, string[] b) { var r = new string[a.Length + b.Length]; a.CopyTo(r, 0); b.CopyTo(r, a.Length); return r; }
}

[Collection("program")]
public class ShellAndAuthTests
{
    [Fact]
    public void SiteMessageShowsTheStartData()
    {
        using (var run = new Run(new[] { "wait 300", "JsFrmMainObject.getSiteMessage()" }))
            Assert.Contains("SynGetSiteMessage({\n  \"siteid\": \"1001\",\n  \"endtime\": \"2099-01-01\"", run.Log.Replace("\r", ""));
    }

    [Fact]
    public void ApplyingToOpenTheFunctionNeedsContactAndPhoneAndGoesToTheHost()
    {
        using (var run = new Run(new[] { "wait 300", "JsFrmMainObject.SendOpenFunction(\"Li Lei\")", "JsFrmMainObject.SendOpenFunction(\"Li Lei\", \"13800000009\")" }))
        {
            Assert.Contains("return> \"参数不全！\"", run.Log);
            Assert.Contains("\"action\":\"sendopenfunctionmsg\"", File.ReadAllText(Path.Combine(run.Data, "errlrtiny.txt")));
        }
    }

    [Fact]
    public void AnAgentWhoIsNoAdminGetsOnlyTheRefusal()
    {
        using (var run = new Run(new[] { "wait 300", "HomeDataBLL.GetHomeData(\"2026-12-01\", \"2026-12-31\")", "wait 500" }, Run.Start.Replace("\"isadmin\":1", "\"isadmin\":0")))
            Assert.Contains("UnifiedResponse('请使用管理员账号打开此程序！')", run.Log);
    }

    [Fact]
    public void TheRightsCheckRefusesAndHoldsBackLaterTasks()
    {
        using (var run = new Run(new[] { "wait 300", "SetCompanyInfo.GetAuth()", "wait 1500", "OtherSettings.GetPara(\"xcx_title\")", "wait 500" }))
        {
            Assert.Contains("UnifiedResponse('not authorised')", run.Log);
            Assert.DoesNotContain("SynGetPara", run.Log);
        }
    }
}

[Collection("program")]
public class SyncAndHistoryTests
{
    [Fact]
    public void SyncStoresClientsChatsAndMessages()
    {
        using (var run = Seed.Synced("wait 300"))
        {
            Assert.Contains("showMessage(\"数据同步成功\")", run.Log);
            Assert.Equal(2, run.Count("tb_clients.config", "select count(*) from tb_clients"));
            Assert.Equal(2, run.Count("tinyprogram.config", "select count(*) from tb_chat"));
            Assert.Equal(2, run.Count("tinyprogram.config", "select count(*) from tb_msg"));
        }
    }

    [Fact]
    public void AProfileWithoutAMiniProgramIdIsNotStoredAndTheSyncFails()
    {
        var bad = Seed.Clients.Replace("]", ",{\"siteid\":\"1001\",\"cid\":\"X_union_1\",\"nickName\":\"Eve\",\"createtime\":\"2026-12-03 10:00:00\",\"tick\":\"103\"}]");
        using (var run = new Run(new[] { "wait 300", Seed.Sync }, Run.Start, "tr_clients", bad))
        {
            Assert.Contains("showMessage(\"数据同步失败\")", run.Log);
            Assert.Equal(0, run.Count("tb_clients.config", "select count(*) from tb_clients where cid like 'X_%'"));
        }
    }

    [Fact]
    public void ProfileShowsTheVisitorsMessagesAndAnUnknownVisitorCannotBeEdited()
    {
        using (var run = Seed.Synced("HistoricalRecordBLL.GetInFoByCid(\"LRWT_A1\", \"S1\")", "HistoricalRecordBLL.SetInFoByCid(\"LRWT_ZZ\", \"1\", \"2\", \"3\")", "wait 1500"))
        {
            Assert.Contains("\"nickname\": \"Ann\"", run.Log);
            Assert.Contains("\"content\": \"hi\"", run.Log);
            Assert.Contains("\"error\": \"修改服务器档案失败!\"", run.Log);
        }
    }

    [Fact]
    public void SavedReportFilterComesBack()
    {
        // the filter is kept in Documents\NorraRioProgramData\{site}\Report.txt: a site of its own
        var site = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
        try
        {
            using (var run = new Run(new[] { "wait 300", "HistoricalRecordBLL.SetReportList(\"[{\\\"name\\\":\\\"wx\\\"}]\")", "HistoricalRecordBLL.GetReportList()" },
                Run.Start.Replace("\"siteid\":\"1001\"", "\"siteid\":\"" + site + "\"")))
                Assert.Contains("GetReportResult([{\"name\":\"wx\"}])", run.Log);
        }
        finally
        {
            try { Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "NorraRioProgramData", site), true); } catch { }
        }
    }
}

public class ExportTests
{
    [Fact]
    public void ExportWritesOneRowAMessageWithItsKindAndTrail()
    {
        var file = Path.Combine(Path.GetTempPath(), "tallerel-" + Guid.NewGuid().ToString("N") + ".xls");
        var rows = new JArray(new JObject { ["sid"] = "S1", ["cid"] = "LRWT_A1", ["source"] = "1", ["content"] = "hi", ["trails"] = "[\"a\",\"b\"]",
            ["createtime"] = "2026-12-01 10:01:00", ["endtime"] = "2026-12-01 10:09:00", ["vismsgcount"] = "2", ["cusmsgcount"] = "2", ["lastcusname"] = "agent1", ["nowcusname"] = "agent1" });
        try
        {
            var result = JObject.Parse(TalleRel.Dal.DaoHistorical.GetTalkexcelall(new JObject { ["jalist"] = rows.ToString(), ["filepath"] = file }.ToString()));
            Assert.True((bool)result["success"]);
            using (var s = File.OpenRead(file))
            {
                var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(s).GetSheetAt(0);
                Assert.Equal("客服:", sheet.GetRow(1).GetCell(2).StringCellValue);
                Assert.Equal("轨迹：由a==>b", sheet.GetRow(1).GetCell(4).StringCellValue);
            }
        }
        finally { File.Delete(file); }
    }
}

[Collection("program")]
public class ArchiveAndReturnVisitTests
{
    [Fact]
    public void VisitorArchiveIsReadAndUpdatedOnTheArchiveServer()
    {
        var archives = "[{\"siteid\":\"1001\",\"id\":\"LRWT_A1\",\"name\":\"Ann\",\"mobile\":\"138\",\"visitortype\":\"1\"}]";
        using (var run = new Run(new[] { "wait 300", "HistoricalRecordBLL.GetVisitorArchives(\"LRWT_A1\")", "wait 800",
            "HistoricalRecordBLL.UpdateVisitorArchives(\"{\\\"visitorid\\\":\\\"LRWT_A1\\\",\\\"name\\\":\\\"Ann Li\\\"}\")", "wait 1200" }, Run.Start, "tr_archives", archives))
        {
            Assert.Contains("\\\"name\\\":\\\"Ann\\\"", run.Log);
            Assert.Contains("UpdateVisitorArchivesCallback({\n  \"success\": true", run.Log.Replace("\r", ""));
            Assert.Contains("\"name\": \"Ann Li\"", run.ServerFile("tr_archives"));
            Assert.Contains("\"visitortype\": \"1\"", run.ServerFile("tr_archives"));
        }
    }

    [Fact]
    public void ReturnVisitCountsTheVisitorsRecentPushesAndDeletingAnUnknownItemFails()
    {
        using (var run = Seed.Synced("HistoricalRecordBLL.AddReturnVisit(\"Come back\", \"20% off\", \"LRWT_A1\")", "ReturnVisitRecord.DeleteCacheItem(\"{\\\"cid\\\":\\\"LRWT_NONE\\\"}\")", "wait 1500"))
        {
            Assert.Contains("\"returnnum\": 1", run.Log);
            Assert.Equal(1, run.Count("tb_clients.config", "select count(*) from tb_clients where cid='LRWT_A1' and mark1 like '%Come back%'"));
            Assert.Contains("\"error\": \"no cache item LRWT_NONE\"", run.Log);
        }
    }
}

[Collection("program")]
public class MessageDashboardSettingsTests
{
    [Fact]
    public void LeavingMessagesAreSyncedAndListedOnTheFirstStart()
    {
        var script = new[] { "wait 300", "MessageRecordDataBLL.SynMessageRecordData(\"{\\\"synstarttime\\\":\\\"2026-12-01\\\",\\\"synendtime\\\":\\\"2026-12-31\\\"}\")", "wait 1500",
            "MessageRecordDataBLL.GetMessageRecordData(\"2026-12-01\", \"2026-12-31\", \"1\", \"10\", \"\", \"\", \"\")", "wait 1000" };
        // the first start's new tb_clients.config gets tb_messages too (CheckDbFile)
        using (var run = new Run(script, Run.Start, "tr_messages", Seed.Messages))
        {
            Assert.DoesNotContain("同步数据失败", run.Log);
            Assert.Contains("\"total\": 2", run.Log);
            Assert.Equal(2, run.Count("tb_clients.config", "select count(*) from tb_messages"));
        }
    }

    [Fact]
    public void DashboardCountsVisitorsWithAPhoneAndChatsByProvince()
    {
        using (var run = Seed.Synced("HomeDataBLL.GetHomeData(\"2026-11-30\", \"2026-12-31\")", "AnalysisDataBLL.GetAysData(\"2026-12-01\", \"2026-12-31\", \"1\", \"\")", "wait 4000"))
        {
            Assert.Contains("\"forelectricitynum\": \"1\"", run.Log);
            Assert.Contains("{\"num\":\"1\",\"province\":\"Jiangsu\"},{\"num\":\"1\",\"province\":\"Zhejiang\"}", run.Log);
        }
    }

    [Fact]
    public void ASettingIsSavedAndReadBackAndOneWithoutAValueIsRefused()
    {
        using (var run = new Run(new[] { "wait 300", "OtherSettings.Save(\"{\\\"key\\\":\\\"xcx_title\\\",\\\"val\\\":\\\"Shop\\\"}\")", "wait 800",
            "OtherSettings.GetPara(\"xcx_title\")", "OtherSettings.Save(\"{\\\"key\\\":\\\"xcx_title\\\"}\")", "wait 1500" }))
        {
            Assert.Contains("\"value\": \"Shop\"", run.Log);
            Assert.Contains("SynSavePara({\n  \"success\": false", run.Log.Replace("\r", ""));
        }
    }

    [Fact]
    public void BindingGetsANewGuidWithItsMiniProgramCode()
    {
        using (var run = new Run(new[] { "wait 300", "SetBindInfoBLL.getGuid()", "wait 1500" }))
        {
            Assert.Contains("\"qrimage\": \"data:image/jpg;base64,", run.Log);
            Assert.Contains("GetGuidAndQRCodeCallback", run.Log);
            Assert.DoesNotContain("\"success\": false", run.Log);
        }
    }

    [Fact]
    public void ABindingIsAddedOnceListedAndDeletedOnce()
    {
        using (var run = new Run(new[] { "wait 300",
            "SetBindInfoBLL.setBindInfo(\"Front desk\", \"entrance\", \"g1\", \"agent1\", \"\", \"0\")", "wait 800",
            "SetBindInfoBLL.setBindInfo(\"Front desk\", \"entrance\", \"g1\", \"agent1\", \"\", \"0\")", "wait 800",
            "SetBindInfoBLL.deleteBindInfo(\"g1\")", "wait 800", "SetBindInfoBLL.deleteBindInfo(\"g1\")", "wait 1000" }))
        {
            Assert.Contains("\"error\": \"binding g1 exists\"", run.Log);
            Assert.Contains("DeleteBindInfoSyn({\n  \"success\": true", run.Log.Replace("\r", ""));
            Assert.Contains("\"error\": \"no binding g1\"", run.Log);
            Assert.Equal("[]", run.ServerFile("tr_binds").Trim());
        }
    }
}
