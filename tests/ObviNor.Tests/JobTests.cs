using System.IO;
using Newtonsoft.Json.Linq;
using ObviNor.Common;
using ObviNor.Dal;
using ObviNor.Model;
using Xunit;

// One page at a time: the program's state (SystemPara, PublicData) is static.
[CollectionDefinition("page", DisableParallelization = true)]
public class PageCollection { }

static class Seed
{
    static string Chat(string guid, int sid, string name, string mobile, long tick, string time, string gid, string formid) =>
        "{\"guid\":\"" + guid + "\",\"cid\":\"c" + sid + "\",\"sid\":" + sid + ",\"ip\":\"1.1.1." + sid % 10 + "\",\"area\":\"北京\",\"keyWord\":\"种植\",\"trail\":\"\",\"fname\":\"" + name
        + "\",\"fsex\":\"男\",\"fage\":30,\"fwechat\":\"\",\"fqq\":\"\",\"femail\":\"\",\"fmobile\":\"" + mobile + "\",\"ftel\":\"\",\"fcontent\":\"咨询\",\"fremark\":\"\",\"tick\":" + tick
        + ",\"recontent\":\"\",\"createtime\":\"" + time + "\",\"updatetick\":0,\"gid\":\"" + gid + "\",\"formid\":\"" + formid + "\",\"cuspara\":\"\"}";

    public static readonly string Chats = "[" + Chat("g1", 101, "张三", "13800000001", 5001, "2026-12-01 10:00:00", "1", "f1") + ","
        + Chat("g2", 102, "李四", "13800000002", 5002, "2026-12-01 11:00:00", "1", "f2") + ","
        + Chat("g3", 103, "王五", "13800000003", 4001, "2026-11-15 09:00:00", "2", "f1") + "]";
    public const string Visits = "[{\"guid\":\"v1\",\"siteid\":1001,\"ip\":\"1.1.1.1\",\"tick\":\"6001\",\"createtime\":\"2026-12-01 09:59:00\",\"gid\":\"1\",\"formid\":\"f1\",\"remark1\":\"\",\"remark2\":0,\"remark3\":0,\"remark4\":0,\"remark5\":0}]";

    public static Page Synced()
    {
        var page = new Page("fs_chats", Chats, "fs_formvisits", Visits);
        Assert.Contains("\"OK\"", page.Call("HistoricalRecordBLL.SynchroData(\"2026-11-01,2026-12-31\")", "GetChatHistoryMessage("));
        return page;
    }
}

[Collection("page")]
public class HistoryTests
{
    [Fact]
    public void SyncStoresChatsOfEveryMonthAndFormVisits()
    {
        using (var page = Seed.Synced())
        {
            Assert.Equal(3, page.Count("select count(*) from tblChatHistory"));
            Assert.Equal(1, page.Count("select count(*) from tblChannelFormVisit"));
        }
    }

    [Fact]
    public void ARemarkChangedOnTheServerReachesTheLocalChatOnTheNextSync()
    {
        using (var page = Seed.Synced())
        {
            var chats = JArray.Parse(File.ReadAllText(Path.Combine(page.Data, "fs_chats.json")));
            chats[0]["fremark"] = "已到院";
            chats[0]["updatetick"] = 9000;
            File.WriteAllText(Path.Combine(page.Data, "fs_chats.json"), chats.ToString());
            page.Call("HistoricalRecordBLL.SynchroData(\"2026-12-01,2026-12-31\")", "GetChatHistoryMessage(");
            Assert.Equal(1, page.Count("select count(*) from tblChatHistory where guid='g1' and fremark='已到院' and updatetick=9000"));
        }
    }

    /// <summary>The JSON string that a worker callback such as GetChatWithPagingBack("...") carries.</summary>
    public static JObject Back(string line) => JObject.Parse((string)JToken.Parse(line.Substring(line.IndexOf('(') + 1).TrimEnd(')')));

    [Fact]
    public void SearchIsPagedAndFiltersByPhone()
    {
        using (var page = Seed.Synced())
        {
            // The page's 21 filters: dates, area .. cuspara, page size, page number, fnostatus, ssourceid, bsourceid, fquestion.
            string Search(string mobile, int size) => page.Call("HistoricalRecordBLL.GetChatWithPaging(\"2026-11-01\",\"2026-12-31\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\""
                + mobile + "\",\"\",\"\",\"\",\"" + size + "\",\"1\",\"\",\"\",\"\",\"\")", "GetChatWithPagingBack(");
            var all = Back(Search("", 2));
            Assert.Equal("3", (string)all["total"]);
            Assert.Equal(2, ((JArray)all["list"]).Count);
            var one = Back(Search("0002", 10));
            Assert.Equal("g2", (string)one["list"][0]["guid"]);
        }
    }

    [Fact]
    public void AnswerIsSavedOnTheServerAndLocallyAndAnUnknownChatIsRefused()
    {
        using (var page = Seed.Synced())
        {
            Assert.True((bool)Back(page.Call("HistoricalRecordBLL.SetChatContent(\"g2\",\"明天到院\",\"\",\"\",\"list\")", "SetChatContentBack("))["success"]);
            Assert.Equal(1, page.Count("select count(*) from tblChatHistory where guid='g2' and fremark='明天到院'"));
            Assert.Contains("明天到院", File.ReadAllText(Path.Combine(page.Data, "fs_chats.json")));
            Assert.False((bool)Back(page.Call("HistoricalRecordBLL.SetChatContent(\"nope\",\"x\",\"\",\"\",\"list\")", "SetChatContentBack("))["success"]);
        }
    }

    [Fact]
    public void HistoryRequestedAsOneJsonComesBackAsTheSearchList()
    {
        using (var page = Seed.Synced())
        {
            var filters = new JObject();
            foreach (var k in "area fsex fname trail keyWord fage fwechat fqq femail fmobile ftel fremark cuspara fnostatus ssourceid bsourceid fquestion".Split(' ')) filters[k] = "";
            filters["beginDate"] = "2026-12-01"; filters["endDate"] = "2026-12-31"; filters["pageTotal"] = 10; filters["currPage"] = 1;
            var back = Back(page.Call("HistoricalRecordBLL.GetHisData(" + Page.Quote(filters.ToString()) + ")", "GetChatWithPagingBack("));
            Assert.Equal("2", (string)back["total"]);
        }
    }

    [Fact]
    public void ExportTaskWritesTheWorkbookAndCallsBack()
    {
        using (var page = new Page())
        {
            var file = Path.Combine(page.Data, "history.xls");
            var row = new JObject();
            foreach (var k in "area createtime cuspara fage fcontent femail fgroup fid fmobile fname fqq fsex ftel fwechat keyWord newstatus remark1 trail".Split(' ')) row[k] = k == "fname" ? "张三" : "";
            var para = new JObject { ["strdata"] = new JArray(row, row).ToString(), ["savefile"] = file };
            PublicData.Instance.InitData.ProcessingTasks.AddTask(new ModThreadBack { TaskName = "Talkexcelall", RequestPara = para.ToString() });
            page.Wait("TalkexcelallCallBack(");
            Assert.True(new FileInfo(file).Length > 0);
        }
    }
}

[Collection("page")]
public class AnalysisTests
{
    [Fact]
    public void ChatsAreCountedPerDay()
    {
        using (var page = Seed.Synced())
        {
            var line = page.Call("AnalysisDataBLL.GetLeavingMessageAnalysis(" + Page.Quote("{\"beginDate\":\"2026-12-01\",\"endDate\":\"2026-12-02\",\"pageSize\":10,\"currPage\":1,\"dateType\":\"day\"}") + ")", "GetLeavingMessageAnalysisCallBack(");
            var result = JObject.Parse(line.Substring(line.IndexOf('(') + 1).TrimEnd(')'));
            Assert.Equal("2", (string)result["list"][0]["fcount"]);
            Assert.Equal("2026-12-01", (string)result["list"][0]["createTime"]);
        }
    }
}

[Collection("page")]
public class ChannelTests
{
    [Fact]
    public void GroupsAreAddedRenamedAndAGroupWithFormsIsKept()
    {
        using (var page = new Page())
        {
            Assert.Contains("\"groupId\": \"1\"", page.Call("ChannelSettingBLL.AddGroupItem(" + Page.Quote("[{\"groupName\":\"百度\"}]") + ")", "OnAddGroupItem("));
            page.Call("ChannelSettingBLL.AddGroupItem(" + Page.Quote("[{\"groupName\":\"抖音\"}]") + ")", "OnAddGroupItem(");
            page.Call("ChannelSettingBLL.UpdateGroupItem(" + Page.Quote("[{\"groupName\":\"百度SEM\"},{\"groupId\":\"1\"}]") + ")", "OnUpdateGroupItem(");
            page.Call("ChannelSettingBLL.AddGroupSubItem(" + Page.Quote("[{\"groupId\":\"1\"},{\"formName\":\"表单1\"},{\"formSrc\":\"http://a/f1\"}]") + ")", "OnAddGroupSubItem(");
            Assert.Contains("\"hasItem\": true", page.Call("ChannelSettingBLL.DelGroupItem(" + Page.Quote("[{\"groupId\":\"1\"}]") + ")", "OnDelGroupItem("));
            Assert.Contains("\"hasItem\": false", page.Call("ChannelSettingBLL.DelGroupItem(" + Page.Quote("[{\"groupId\":\"2\"}]") + ")", "OnDelGroupItem("));
            var list = page.Call("ChannelSettingBLL.GetGroupList(\"\")", "OnGetGroupList(");
            Assert.Contains("百度SEM", list);
            Assert.DoesNotContain("抖音", list);
            Assert.Contains("http://a/f1", page.Call("ChannelSettingBLL.GetGroupSubList(" + Page.Quote("[{\"groupId\":\"1\"},{\"begintime\":\"\"},{\"endtime\":\"\"},{\"periodType\":\"day\"}]") + ")", "OnGetGroupSubList("));
        }
    }

    // Groups and forms on the server; the chats (formid f1, f1, f2 in Seed) and the visit (f1) are counted per id.
    const string Groups = "[{\"siteId\":\"FS1001\",\"groupId\":\"f1\",\"groupName\":\"百度\",\"groupTrend\":\"up\"},{\"siteId\":\"FS1001\",\"groupId\":\"f2\",\"groupName\":\"抖音\"},{\"siteId\":\"FS1001\",\"groupId\":\"f3\",\"groupName\":\"微信\"}]";

    static JObject Report(Page page, string call, string callback)
    {
        var line = page.Call(call, callback);
        return JObject.Parse(line.Substring(line.IndexOf('(') + 1).TrimEnd(';').TrimEnd(')'));
    }

    [Fact]
    public void GroupReportCountsTheChatsOfEachGroupInTheRange()
    {
        using (var page = Seed.Synced())
        {
            File.WriteAllText(Path.Combine(page.Data, "fs_groups.json"), Groups);
            var data = Report(page, "ChannelSettingBLL.GetGroupListGroupBy(" + Page.Quote("[{\"begintime\":\"2026-12-01\"},{\"endtime\":\"2026-12-31\"}]") + ")", "OnGetGroupListGroupBy(")["data"];
            Assert.Equal(1, (int)data[0]["count"]);   // g3 of f1 is from November
            Assert.Equal(1, (int)data[1]["count"]);
            Assert.Null(data[2]["count"]);
        }
    }

    [Fact]
    public void FormReportCountsChatsAndVisitsOfEachForm()
    {
        using (var page = Seed.Synced())
        {
            File.WriteAllText(Path.Combine(page.Data, "fs_subgroups.json"), "[{\"siteId\":\"FS1001\",\"groupId\":\"1\",\"subId\":\"f1\",\"formName\":\"表单1\",\"formSrc\":\"\"},{\"siteId\":\"FS1001\",\"groupId\":\"1\",\"subId\":\"f2\",\"formName\":\"表单2\",\"formSrc\":\"\"}]");
            var data = Report(page, "ChannelSettingBLL.GetGroupSubListGroupBy(" + Page.Quote("[{\"groupId\":\"1\"},{\"begintime\":\"\"},{\"endtime\":\"\"},{\"begintime\":\"2026-11-01\"},{\"endtime\":\"2026-12-31\"}]") + ")", "OnGetGroupSubListGroupBy(")["data"];
            Assert.Equal(2, (int)data[0]["count"]);
            Assert.Equal(1, (int)data[0]["visitcount"]);
            Assert.Equal(1, (int)data[1]["count"]);
            Assert.Null(data[1]["visitcount"]);
        }
    }

    [Fact]
    public void TrendListsTheGroupsChatsWithTheServersTrendAndAShortRequestIsAnError()
    {
        using (var page = Seed.Synced())
        {
            File.WriteAllText(Path.Combine(page.Data, "fs_groups.json"), Groups);
            var r = Report(page, "ChannelSettingBLL.GetGroupHistorical(" + Page.Quote("[{\"begintime\":\"2026-11-01\"},{\"endtime\":\"2026-12-31\"},{\"pageTotal\":\"1\"},{\"currPage\":\"2\"},{\"groupId\":\"f1\"}]") + ")", "OnGetGroupHistorical(");
            Assert.Equal("2", (string)r["trend"]);
            Assert.Equal("g3", (string)r["data"][0]["guid"]);
            Assert.Equal("up", (string)r["data"][0]["groupTrend"]);
            Assert.Contains("Error(", page.Call("ChannelSettingBLL.GetGroupHistorical(" + Page.Quote("[{\"begintime\":\"2026-11-01\"}]") + ")", "MainFrame> Error("));
        }
    }
}

[Collection("page")]
public class VisitorTests
{
    [Fact]
    public void ArchiveIsUploadedWithTheTypesIndexAndReadBack()
    {
        using (var page = new Page())
        {
            Assert.Contains("\\\"sys_result\\\":\\\"1\\\"", page.Call("VisitorArchivesBLL.UpLoadShepherdArhives(" + Page.Quote("{\"id\":\"c1\",\"visitorid\":\"c1\",\"name\":\"张三\",\"mobile\":\"138\",\"visitortype\":\"重要\",\"tag\":\"种植\",\"age\":\"30\",\"address\":\"北京\",\"sex\":\"男\"}") + ")", "UpdateArchiveCallBack("));
            var back = page.Call("VisitorArchivesBLL.GetVisitorArchives(\"c1\")", "GetArchiveCallBack(");
            Assert.Contains("张三", back);
            Assert.Contains("visitortype\\\\\\\":\\\\\\\"1", back);
        }
    }
}

[Collection("page")]
public class SettingsTests
{
    [Fact]
    public void FormSwitchIsOnOnlyForAUserWithASetting()
    {
        using (var page = new Page("fs_settings", "{\"001\":{\"agent1\":\"1\"}}"))
        {
            Assert.Contains("\"True\"", page.Call("HistoricalRecordBLL.CheckGetFormOpen(\"agent1\")", "return> "));
            Assert.Contains("\"False\"", page.Call("HistoricalRecordBLL.CheckGetFormOpen(\"agent9\")", "return> "));
        }
    }

    [Fact]
    public void SiteMessageCarriesTheLicenceExpiry()
    {
        using (var page = new Page())
        {
            SystemPara.CompanyMsxTime = "2099-12-31";
            Assert.Contains("2099-12-31", page.Call("hostFrmMain.getSiteMessage()", "main> getSiteMessage("));
        }
    }
}

[Collection("page")]
public class TagTests
{
    [Fact]
    public void TagsAreComparedRegardlessOfOrder()
    {
        using (var page = new Page())
        {
            Assert.EndsWith("false", page.Call("VisitorArchivesBLL.CompareTag(\"1,2\", \"2,1\")", "return> "));
            Assert.EndsWith("true", page.Call("VisitorArchivesBLL.CompareTag(\"1\", \"2\")", "return> "));
            Assert.EndsWith("true", page.Call("VisitorArchivesBLL.CompareTag(\"\", \"3\")", "return> "));
        }
    }
}
