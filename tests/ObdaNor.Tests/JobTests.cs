using System;
using System.IO;
using ObdaNor;
using ObdaNor.Model;
using Xunit;

// One page at a time: the program's state (LRPara, PublicData) is static.
[CollectionDefinition("page", DisableParallelization = true)]
public class PageCollection { }

static class Seed
{
    public const string Clients = "[{\"cid\":\"c1\",\"username\":\"张三\",\"gender\":\"1\",\"tick\":\"1000\",\"mobile\":\"13800000001\",\"remark\":\"\",\"wechatcode\":\"zs\",\"createtime\":\"2026-12-01 10:00:00\",\"age\":\"30\",\"mark1\":\"[]\"},"
        + "{\"cid\":\"c2\",\"username\":\"李四\",\"gender\":\"2\",\"tick\":\"1001\",\"mobile\":\"13800000002\",\"remark\":\"老客\",\"wechatcode\":\"\",\"createtime\":\"2026-12-02 11:00:00\",\"age\":\"41\",\"mark1\":\"[]\"}]";
    const string ChatFields = "\"Keyword\":\"\",\"IP\":\"1.2.3.4\",\"IPMark\":\"\",\"Trails\":\"\",\"LastCusName\":\"agent1\",\"Sysmsgcount\":\"0\",\"IsMobile\":\"1\",\"VisCount\":\"1\",\"Ots\":\"0\",\"Scene\":\"1001\",";
    public const string Chats = "[{" + ChatFields + "\"Sid\":\"9001\",\"Tick\":\"5001\",\"Cid\":\"c1\",\"CreateTime\":\"2026-12-01 10:01:00\",\"EndTime\":\"2026-12-01 10:09:00\",\"CusMsgCount\":\"2\",\"VisMsgCount\":\"1\",\"NowCusName\":\"agent1\",\"Siteid\":\"SITE\",\"Source\":\"0\"},"
        + "{" + ChatFields + "\"Sid\":\"9002\",\"Tick\":\"5002\",\"Cid\":\"c2\",\"CreateTime\":\"2026-12-02 11:01:00\",\"EndTime\":\"2026-12-02 11:05:00\",\"CusMsgCount\":\"0\",\"VisMsgCount\":\"1\",\"NowCusName\":\"agent2\",\"Siteid\":\"SITE\",\"Source\":\"0\"},"
        + "{" + ChatFields + "\"Sid\":\"9003\",\"Tick\":\"4001\",\"Cid\":\"c2\",\"CreateTime\":\"2026-10-20 09:00:00\",\"EndTime\":\"2026-10-20 09:03:00\",\"CusMsgCount\":\"1\",\"VisMsgCount\":\"1\",\"NowCusName\":\"agent2\",\"Siteid\":\"SITE\",\"Source\":\"0\"}]";
    public const string Msgs = "[{\"msgid\":\"m1\",\"sid\":\"9001\",\"cid\":\"c1\",\"tick\":\"6001\",\"createtime\":\"2026-12-01 10:01:10\",\"source\":\"0\",\"msgtype\":\"0\",\"content\":\"你好(正午)\",\"username\":\"张三\"}]";
    public const string Messages = "[{\"id\":\"L1\",\"visitorid\":\"c1\",\"oname\":\"\",\"appid\":\"SITE\",\"apptype\":\"6\",\"name\":\"王五\",\"phone\":\"139\",\"weixin\":\"\",\"qq\":\"\",\"email\":\"\",\"title\":\"咨询\",\"content\":\"请回电\",\"device\":\"\",\"useragent\":\"\",\"ip\":\"\",\"region\":\"\",\"addtime\":\"2026-12-03 08:00:00\",\"status\":\"0\",\"statuschangetime\":\"2026-12-03 08:00:00\",\"statuschangeuser\":\"\",\"ticks\":\"7001\",\"remarks\":\"\",\"p1\":\"\",\"p2\":\"\",\"p3\":\"\",\"p4\":\"\"},"
        + "{\"id\":\"L2\",\"visitorid\":\"c2\",\"oname\":\"\",\"appid\":\"SITE\",\"apptype\":\"6\",\"name\":\"赵六\",\"phone\":\"138\",\"weixin\":\"\",\"qq\":\"\",\"email\":\"\",\"title\":\"预约\",\"content\":\"明天\",\"device\":\"\",\"useragent\":\"\",\"ip\":\"\",\"region\":\"\",\"addtime\":\"2026-12-04 09:00:00\",\"status\":\"0\",\"statuschangetime\":\"2026-12-04 09:00:00\",\"statuschangeuser\":\"\",\"ticks\":\"7002\",\"remarks\":\"\",\"p1\":\"\",\"p2\":\"\",\"p3\":\"\",\"p4\":\"\"}]";

    public static Page Synced()
    {
        var page = new Page("bd_clients", Clients, "bd_chats", Chats, "bd_msgs", Msgs, "bd_messages", Messages);
        page.GetData("GetHistoryData", "{\"startTime\":\"2026-10-01\",\"endTime\":\"2026-12-31\"}", "GetCompanyInfoCallBack");
        return page;
    }

    public const string Search = "{\"starttime\":\"2026-10-01\",\"endtime\":\"2026-12-31\",\"receptioncus\":\"\",\"talktype\":\"\",\"talksource\":\"\",\"mobile\":\"MOBILE\",\"cid\":\"\",\"talkevaluate\":\"\",\"wechat\":\"\",\"qrcode\":\"\",\"remark\":\"\",\"historymsg\":\"\",\"pagesize\":\"10\",\"pageindex\":\"1\"}";
}

[Collection("page")]
public class SyncTests
{
    [Fact]
    public void HistorySyncStoresVisitorsChatsOfEveryMonthAndMessages()
    {
        using (var page = Seed.Synced())
        {
            Assert.Equal(2, page.Count("tb_clients.config", "select count(*) from tb_clients"));
            Assert.Equal(3, page.Count("baiduapp.config", "select count(*) from tb_chat"));
            Assert.Equal(1, page.Count("baiduapp.config", "select count(*) from tb_msg"));
        }
    }

    [Fact]
    public void ASecondSyncAddsOnlyWhatIsNewer()
    {
        using (var page = Seed.Synced())
        {
            page.GetData("GetHistoryData", "{\"startTime\":\"2026-10-01\",\"endTime\":\"2026-12-31\"}", "GetCompanyInfoCallBack");
            Assert.Equal(2, page.Count("tb_clients.config", "select count(*) from tb_clients"));
            Assert.Equal(1, page.Count("baiduapp.config", "select count(*) from tb_msg"));
        }
    }

    [Fact]
    public void LeavingMessagesAreSyncedIntoTheLocalTable()
    {
        using (var page = new Page("bd_messages", Seed.Messages))
        {
            Assert.Contains("\\\"success\\\":true", page.GetData("GetOfflineMsg", "{\"startTime\":\"2026-12-01\",\"endTime\":\"2026-12-31\"}", "GetOfflineMsgCallBack"));
            Assert.Equal(2, page.Count("tb_message.config", "select count(*) from tb_message"));
        }
    }
}

[Collection("page")]
public class HistoryTests
{
    [Fact]
    public void SearchByPhoneKeepsOnlyThatVisitorsChats()
    {
        using (var page = Seed.Synced())
        {
            var all = page.GetData("GetChatWithPagingSyn", Seed.Search.Replace("MOBILE", ""), "GetChatWithPagingSynCallBack");
            Assert.Contains("9001", all);
            var one = page.GetData("GetChatWithPagingSyn", Seed.Search.Replace("MOBILE", "0002"), "GetChatWithPagingSynCallBack");
            Assert.Contains("9002", one);
            Assert.DoesNotContain("9001", one);
        }
    }

    [Fact]
    public void ASearchWithoutItsFieldsFails()
    {
        using (var page = new Page())
            Assert.Contains("\\\"success\\\":false", page.GetData("GetChatWithPagingSyn", "{\"starttime\":\"2026-10-01\"}", "GetChatWithPagingSynCallBack"));
    }

    [Fact]
    public void ExportTaskWritesTheWorkbookAndCallsBack()
    {
        using (var page = new Page())
        {
            var file = Path.Combine(page.Data, "history.xls");
            var jalist = "{\"jalist\":[{\"sid\":\"9001\",\"cid\":\"c1\",\"source\":\"1\",\"content\":\"你好\",\"createtime\":\"2026-12-01\",\"endtime\":\"2026-12-01\",\"vismsgcount\":\"1\",\"cusmsgcount\":\"2\"}]}";
            var request = new Newtonsoft.Json.Linq.JObject { ["jalist"] = jalist, ["filepath"] = file };
            PublicData.Instance.InitData.ProcessingTasks.AddTask(new ModThreadBack { TaskName = "GetTalkexcelall", RequestPara = request.ToString() });
            Assert.Contains("\"success\": true", page.Wait("TalkexcelallCallback("));
            Assert.True(new FileInfo(file).Length > 0);
        }
    }
}

[Collection("page")]
public class VisitorTests
{
    [Fact]
    public void ProfileUpdateGoesToTheServerAndTheLocalTable()
    {
        using (var page = Seed.Synced())
        {
            Assert.Contains("\\\"success\\\":true", page.GetData("SetInFoByCid", "{\"cid\":\"c1\",\"mobile\":\"13900000009\",\"wechat\":\"w9\",\"remark\":\"意向强\",\"qq\":\"5\",\"age\":\"31\"}", "SetInFoByCidCallBack"));
            Assert.Contains("13900000009", page.GetData("GetInFoByCid", "{\"cid\":\"c1\",\"sid\":\"9001\"}", "GetInFoByCidCallBack"));
            Assert.Contains("\\\"success\\\":false", page.GetData("SetInFoByCid", "{\"cid\":\"nobody\",\"mobile\":\"1\",\"wechat\":\"\",\"remark\":\"\",\"qq\":\"\",\"age\":\"\"}", "SetInFoByCidCallBack"));
        }
    }

    [Fact]
    public void ArchiveIsUpdatedThenReadBackThroughTheEncryptedArchiveApi()
    {
        using (var page = new Page())
        {
            Assert.Contains("\\\"success\\\":true", page.GetData("UpdateVisitorArchives", "{\"id\":\"c1\",\"visitorid\":\"c1\",\"name\":\"张三\",\"mobile\":\"138\",\"tag\":\"种植\",\"address\":\"北京\"}", "UpdateVisitorArchivesCallBack"));
            var back = page.GetData("GetVisitorArchives", "{\"cid\":\"c1\"}", "BindVisitorArchivesCallBack");
            Assert.Contains("种植", back);
            Assert.Contains("agent2", back);
        }
    }

    [Fact]
    public void AReturnVisitCountsForTheVisitor()
    {
        using (var page = Seed.Synced())
        {
            Assert.Contains("\\\"huifangcount\\\":1", page.GetData("AddReturnVisitSyn", "{\"title\":\"回访\",\"content\":\"活动\",\"cid\":\"c1\",\"mark1\":\"[]\",\"huifangcount\":\"0\"}", "AddReturnVisitSynCallBack"));
            var list = page.GetData("GetReturnVisitFriendsInfor", "{\"cid\":\"c1\",\"nickname\":\"\",\"position\":\"\",\"startage\":\"\",\"endage\":\"\",\"gender\":\"\",\"qrguid\":\"\"}", "GetReturnVisitFriendsInforCallBack");
            Assert.Contains("\\\"callbacktimes\\\":1", list);
            Assert.Contains("\\\"total\\\":\\\"1\\\"", page.GetData("QueryVisitFriendsInfor", "{}", "QueryVisitFriendsInforCallBack"));
        }
    }
}

[Collection("page")]
public class MessageTests
{
    [Fact]
    public void StatusChangeIsStoredAndAnUnknownMessageIsRefused()
    {
        using (var page = new Page("bd_messages", Seed.Messages))
        {
            page.GetData("GetOfflineMsg", "{\"startTime\":\"2026-12-01\",\"endTime\":\"2026-12-31\"}", "GetOfflineMsgCallBack");
            Assert.Contains("\\\"success\\\":true", page.GetData("SetMessage", "{\"id\":\"L1\",\"status\":\"1\",\"remarks\":\"已回电\",\"addtime\":\"2026-12\",\"arryremark\":\"[]\"}", "SetMessageCallBack"));
            Assert.Equal(1, page.Count("tb_message.config", "select count(*) from tb_message where id='L1' and status='1'"));
            Assert.Contains("\\\"success\\\":false", page.GetData("SetMessage", "{\"id\":\"L9\",\"status\":\"1\",\"remarks\":\"\",\"addtime\":\"2026-12\",\"arryremark\":\"[]\"}", "SetMessageCallBack"));
        }
    }

    [Fact]
    public void UnreadCountIsClearedOnce()
    {
        using (var page = new Page())
        {
            Assert.Contains("true", page.GetData("GetSystemParaMessageInfor", null, "GetSystemParaMessageInfor"));
            page.GetData("UpSystemParaMessageInfor", null, "UpSystemParaMessageInfor");
            Assert.Equal(0, LRPara.LEAVINGMESSAGECOUNT);
        }
    }
}

[Collection("page")]
public class SettingsTests
{
    [Fact]
    public void CompanyProfileIsSavedAndReadBack()
    {
        using (var page = new Page())
        {
            Assert.Contains("\\\"success\\\":true", page.GetData("SetOpeningCompanyProfile", "{\"address\":\"北京\",\"brief\":\"诊所\",\"business\":\"9-18\",\"headurl\":\"http://img/h.png\",\"name\":\"示例诊所\",\"tag\":\"种植\"}", "SetInfoCallBack"));
            Assert.Contains("示例诊所", page.GetData("GetCompanyInfo", null, "GetCompanyInfoCallBack"));
        }
    }

    [Fact]
    public void AQrImageThatCannotBeFetchedIsReportedWithoutADialog()
    {
        using (var page = new Page())
        {
            var answer = page.GetData("downLoadImg", "{\"imgurl\":\"" + LRPara.ServerHost + "/nosuch.jpg\",\"name\":\"\"}", "downLoadImgCallBack");
            Assert.Contains("二维码图片地址错误", answer);
            Assert.Contains("\\\"success\\\":false", answer);
        }
    }

    [Fact]
    public void QrCodesAreAddedEditedAndDeleted()
    {
        using (var page = new Page())
        {
            foreach (var g in new[] { "g1", "g2" })
                Assert.Contains("\\\"success\\\":true", page.GetData("editQrCodeInfo", "{\"name\":\"渠道" + g + "\",\"remark\":\"\",\"qaid\":\"" + g + "\",\"userid\":\"agent1\",\"qrimg\":\"http://img/q.png\",\"type\":\"0\"}", "editQrCodeInfoCallBack"));
            page.GetData("editQrCodeInfo", "{\"name\":\"改名\",\"remark\":\"\",\"qaid\":\"g1\",\"userid\":\"agent1\",\"qrimg\":\"http://img/q.png\",\"type\":\"1\"}", "editQrCodeInfoCallBack");
            Assert.Contains("\\\"success\\\":true", page.Call("FrmJSFun.GetData(\"deleteBindInfo\", \"g2\")", "deleteBindInfoCallBack"));
            Assert.Contains("\\\"success\\\":false", page.Call("FrmJSFun.GetData(\"deleteBindInfo\", \"nosuch\")", "deleteBindInfoCallBack"));
            var list = page.GetData("InitQrCodeInfo", "{\"curpage\":\"1\",\"pagesize\":\"10\",\"guid\":\"\",\"name\":\"\",\"remark\":\"\",\"userids\":\"\"}", "InitQrCodeInfoCallBack");
            Assert.Contains("\\\"total\\\":\\\"1\\\"", list);
            Assert.Contains("改名", list);
        }
    }
}

[Collection("page")]
public class DashboardTests
{
    [Fact]
    public void HomeDataCountsValidAndInvalidChatsInTheRange()
    {
        using (var page = Seed.Synced())
        {
            var home = page.GetData("GetHomeData", "{\"starttime\":\"2026-10-01\",\"endtime\":\"2026-12-31\"}", "GetHomeDataCallBack");
            Assert.Contains("\\\"totalcall\\\":\\\"3\\\"", home);
            Assert.Contains("\\\"validtalk\\\":\\\"2\\\"", home);
            Assert.Contains("\\\"invalidtalk\\\":\\\"1\\\"", home);
        }
    }

    [Fact]
    public void CheckUpCountsThisWeeksChatsByGenderAcrossBothDatabases()
    {
        using (var page = Seed.Synced())
        {
            // one chat of this week, by the woman of the two visitors (the seeded chats are older)
            SqliteHelper.ExecuteNonQuery(page.Db("baiduapp.config"), "insert into tb_chat(sid, cid, createtime) values('9100', 'c2', '" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "')");
            var head = page.GetData("GetAysDataHead", null, "GetAysDataHeadCallBack");
            Assert.Contains("\\\"weektalkcount\\\":\\\"1\\\"", head);
            Assert.Contains("\\\"weekmancount\\\":\\\"0\\\",\\\"weekwomancount\\\":\\\"1\\\"", head);
            Assert.Contains("\\\"visitorcount\\\":\\\"2\\\"", head);
        }
    }

    [Fact]
    public void OperatorsAndRightsComeFromTheStartData()
    {
        using (var page = new Page())
        {
            Assert.Contains("agent2", page.GetData("GetCusInfor", null, "GetCusInforCallBack"));
            LRPara.OPERATORS = "";
            page.GetData("GetCusInfor", null, "GetCusInforErrCallBack");
            LRPara.SYSTEM_ERRORMSG = "该站点授权百度小程序已到期，请联系管理员！";
            Assert.Contains("已到期", page.GetData("GetJurisdiction", null, "GetJurisdictionCallBack"));
        }
    }
}
