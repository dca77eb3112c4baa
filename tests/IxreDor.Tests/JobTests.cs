// One test a job of issue 9, through the part's own handlers as frmMain puts them on the page, then tests of
// the rules and error paths that the jobs run through. Each test types the page call as the page would.
using System.Data.SQLite;
using System.IO;
using IxreDor.Common;
using Xunit;

[Collection("page")]
public class JobTests
{
    readonly PageFixture page;
    public JobTests(PageFixture page) { this.page = page; page.ClearLog(); }

    // Job 1: window functions, chart image, open a function.
    [Fact]
    public void ChartImageWithoutItsThreeArgumentsAnswersNull()
    {
        page.Call("SaveEchartsImage(\"data:image/png;base64,iVBORw0KGgo=\")");
        Assert.Contains("main> top.EchartsSaveImageResult(null);", page.WaitFor("EchartsSaveImageResult"));
    }

    [Fact]
    public void OpenFunctionNeedsCommandAndMessage()
    {
        Assert.Equal("\"Arguments\"", page.Call("SendOpenFunction(\"QuickApp\")"));
        Assert.Equal("\"\"", page.Call("SendOpenFunction(\"QuickApp\", \"please open\")"));
    }

    // Job 2: sync of archives, chats and messages; a second click while it runs only moves the progress on.
    [Fact]
    public void HistorySyncFromAServerWithNothingNewSucceeds()
    {
        page.Call("AsycDataBLL.GetHistoryData(\"2026-12-01\", \"2026-12-18\", \"\")");
        page.Call("AsycDataBLL.GetHistoryData(\"2026-12-01\", \"2026-12-18\", \"\")");
        var log = page.WaitFor("parent.msgdata=", 60);
        Assert.Contains("Frame_11> parent.updateProgressSize=1;", log);
        Assert.Contains("Frame_11> parent.msgdata=(\"+历史访客数据获取成功！\");void(0);", log);
    }

    // Job 3: session search by keyword, over the sessions table that the page query reads.
    [Fact]
    public void SessionSearchKeepsTheSessionsWhoseKeywordMatches()
    {
        var file = PublicClass.GetTordeLioDataPath(page.Site + "Chat", "FastChatAndMsg.db");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (var con = new SQLiteConnection("Data Source=" + file))
        {
            con.Open();
            new SQLiteCommand(@"create table Chat(id, sid, ticks, cid, keyword, createtime, endtime, ip, ipmark, trails, nowcusname,
                CusMsgCount, VisMsgCount, VisCount, lr_sid, lr_cid, Page, vistype);
                insert into Chat values(1,'s1','t1','c1','price list','2026-12-05 10:00:00','','','','','',1,2,1,'','','0','1');
                insert into Chat values(2,'s2','t2','c2','opening hours','2026-12-06 10:00:00','','','','','',1,2,1,'','','0','1');", con).ExecuteNonQuery();
        }
        // The visitor's latest reply, read from the second sessions file for each session found.
        using (var con = new SQLiteConnection("Data Source=" + PublicClass.GetTordeLioDataPath(page.Site + "Chat", "Chats.db")))
        {
            con.Open();
            new SQLiteCommand(@"create table Chat(cid, Content, crtime, vistype, name, Page, viscount);
                insert into Chat values('c1','how much?','2026-12-05 10:01:00','1','Ann',1,3);", con).ExecuteNonQuery();
        }
        page.Call("GetChatBLL.getChatOpt(\"2026-12-01\", \"2026-12-18\", \"1\", \"20\", \"%price%\", \"\", \"\", \"8\")");
        var log = page.WaitFor("initChat(");
        Assert.Contains("\"keyword\":\"price list\"", log);
        Assert.Contains("\"viscount\":\"3\"", log);
        Assert.DoesNotContain("opening hours", log);
        Assert.Contains("],1,8,1,20);", log);
    }

    // Job 4: session detail; the copy to the clipboard decodes what the page sends.
    [Fact]
    public void SessionDetailSendsItsHtmlBackToThePage()
    {
        var file = PublicClass.GetTordeLioDataPath(page.Site + "Chat", "chats.db");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (var con = new SQLiteConnection("Data Source=" + file))
        {
            con.Open();
            new SQLiteCommand(@"create table Chat(cid, createtime, crtime, Page, content, name, his_service, lr_name);
                insert into Chat values('c5','2026-12-05 10:00:00','2026-12-05 10:00:00',0,'is it open today?','Ann','Bob','');
                insert into Chat values('c6','2026-12-05 10:01:00','2026-12-05 10:01:00',0,'another visitor','Cy','Bob','');", con).ExecuteNonQuery();
        }
        page.Call("GetChatBLL.getRightDetailInfo(\"c5\")");
        var log = page.WaitFor("getRightDetailInfoCallback");
        Assert.Contains("mainframe> getRightDetailInfoCallback(", log);
        Assert.Contains("is it open today?", log);
        Assert.DoesNotContain("another visitor", log);
    }

    // Job 4, the return-visit messages of a session (the pushed ones, page 1) and the copy to the clipboard.
    [Fact]
    public void ReturnVisitMessagesAreThePushedOnesAndCopiedTextIsDecoded()
    {
        var file = PublicClass.GetTordeLioDataPath(page.Site + "Chat", "FastClientsTemp.db");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (var con = new SQLiteConnection("Data Source=" + file))
        {
            con.Open();
            new SQLiteCommand(@"create table chat(cid, crtime, content, vistype, ticks, page);
                insert into chat values('c8','2026-12-05 10:00:00','we miss you','1','11','1');
                insert into chat values('c8','2026-12-05 09:00:00','a chat line','1','10','0');", con).ExecuteNonQuery();
        }
        page.Call("GetChatBLL.getReturnVisitMessage(\"c8\")");
        var log = page.WaitFor("getReturnVisitMessageCallback");
        Assert.Contains("we miss you", log);
        Assert.DoesNotContain("a chat line", log);
        page.Call("GetChatBLL.copyTextToClipboard(\"a%2Bb%20c\")");
        Assert.Contains("mainframe> OpenNotifyMessage(\"已复制成功！\");", page.WaitFor("OpenNotifyMessage"));
    }

    // Job 5: visitor archive update reaches the server, read back there by cid.
    [Fact]
    public void ArchiveUpdateIsPostedToTheServer()
    {
        page.Call("GetChatBLL.updateNotInformationOpt(\"{\\\"cid\\\":\\\"c9\\\",\\\"sex\\\":\\\"1\\\",\\\"age\\\":\\\"30\\\",\\\"mobile\\\":\\\"13800000000\\\"}\")");
        var file = Path.Combine(page.DataFolder, "server", "008-archives.json");
        for (int i = 0; i < 50 && !File.Exists(file); i++) System.Threading.Thread.Sleep(200);
        var stored = File.ReadAllText(file);
        Assert.Contains("\"c9\"", stored);
        Assert.Contains("13800000000", stored);
    }

    // Job 6: return visit: a visitor whose push brand the clients database knows gets the new session.
    [Fact]
    public void ReturnVisitOpensASessionForAKnownVisitor()
    {
        var file = PublicClass.GetTordeLioDataPath(page.Site + "_", "FastClientsTemp.db");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (var con = new SQLiteConnection("Data Source=" + file))
        {
            con.Open();
            new SQLiteCommand(@"create table if not exists cacheclient(cid, brand, qaid, pushid, sourcepageid);
                insert into cacheclient values('c7','huawei','qa1','push1','p1');", con).ExecuteNonQuery();
        }
        page.Call("GetChatBLL.returnVisitOpt(\"c7\", \"your order has shipped\", \"1\", \"b1\")");
        Assert.Contains("iframe2> Common.Tip({msg:'回访会话开启成功'})", page.WaitFor("Common.Tip"));
        Assert.Contains("your order has shipped", File.ReadAllText(Path.Combine(page.DataFolder, "server", "008-returnvisits.json")));
    }

    // The return visit needs the visitor's brand from the local clients database.
    [Fact]
    public void ReturnVisitWithoutTheVisitorsBrandIsRefused()
    {
        page.Call("GetChatBLL.returnVisitOpt(\"c1\", \"hello\", \"1\", \"b1\")");
        Assert.Contains("iframe2> Common.Error({msg:'打开会话失败：该客户找不到回访品牌！'", page.WaitFor("Common.Error"));
    }

    // Job 7: mass push; the server refuses one without content.
    [Fact]
    public void MassPushIsSavedAndOneWithoutContentIsRefused()
    {
        page.Call("ClientVisitBLL.CustomsMassSms(\"{\\\"content\\\":\\\"\\\",\\\"comefrom\\\":\\\"1\\\",\\\"where\\\":\\\"all\\\"}\")");
        Assert.Contains("main> groupMassSuccess('0');", page.WaitFor("groupMassSuccess"));
        page.ClearLog();
        page.Call("ClientVisitBLL.CustomsMassSms(\"{\\\"content\\\":\\\"sale\\\",\\\"comefrom\\\":\\\"1\\\",\\\"where\\\":\\\"all\\\"}\")");
        Assert.Contains("main> groupMassSuccess('1');", page.WaitFor("groupMassSuccess", 40));
    }

    // Job 8: phone statistics fill each day the server has no figures for with zeros.
    [Fact]
    public void PhoneStatisticsWithoutServerFiguresShowNoData()
    {
        page.Call("GetChatBLL.getPhoneStatisticData(\"{\\\"startdate\\\":\\\"2026/12/01\\\",\\\"enddate\\\":\\\"2026/12/03\\\"}\")");
        Assert.Contains("main> initStatisticNoDataF();", page.WaitFor("initStatisticNoDataF"));
    }

    [Fact]
    public void WakeStatisticsListEveryDayOfThePeriod()
    {
        page.Call("GetChatBLL.GetPhoneWakeStatisticData(\"{\\\"startdate\\\":\\\"2026/12/01\\\",\\\"enddate\\\":\\\"2026/12/03\\\"}\")");
        var log = page.WaitFor("initStatisticDataF");
        Assert.Contains("\"20261201\"", log);
        Assert.Contains("\"20261203\"", log);
        Assert.DoesNotContain("\"20261204\"", log);
    }

    // Job 9: Excel export of the sessions; the result words are those SetExcelGaoMessageServer answers.
    [Fact]
    public void ExportWithoutSessionsReportsFailure()
    {
        var folder = Path.Combine(page.DataFolder, "export");
        Directory.CreateDirectory(folder);
        var answer = IxreDor.BusinessLogic.GetChatBLL.SetExcelGaoMessageServer("{\"btime\":\"2026-12-01\",\"etime\":\"2026-12-18\"}", folder);
        Assert.Contains(answer, new[] { "Error", "Lack" });
    }

    // Job 10, leaving messages: the list of the period from the local table s_leaving (made by the hidden table
    // texts; made here as its own SQL reads it), unanswered first.
    [Fact]
    public void LeavingMessagesOfThePeriodAreListedUnansweredFirst()
    {
        var file = PublicClass.GetTordeLioDataPath(page.Site + "U", "FastChatAndMsg.db");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        using (var con = new SQLiteConnection("Data Source=" + file))
        {
            con.Open();
            new SQLiteCommand(@"create table s_leaving(id, stime, content, result, opertime, state, opman, huifang, isno, ticks, fansno);
                insert into s_leaving values(1,'2026-12-03 09:00:00','answered one','','','1','Bob','1','0',1,'');
                insert into s_leaving values(2,'2026-12-04 09:00:00','call me back','','','0','','0','0',2,'');
                insert into s_leaving values(3,'2026-11-20 09:00:00','too early','','','0','','0','0',3,'');", con).ExecuteNonQuery();
        }
        page.Call("ClientVisitBLL.CheckInitChatLogMssList(\"{\\\"stime\\\":\\\"2026-12-01\\\",\\\"etime\\\":\\\"2026-12-18\\\",\\\"pindex\\\":1,\\\"psize\\\":10}\")");
        var log = page.WaitFor("callBackFrmSearchLog");
        Assert.Contains("main> callBackFrmSearchLog(", log);
        Assert.True(log.IndexOf("call me back") < log.IndexOf("answered one"));
        Assert.DoesNotContain("too early", log);
        Assert.Contains(",JSON.parse(\"2\"));", log);
    }

    // Job 10: blacklist: add, delete, and deleting one that is not there.
    [Fact]
    public void BlacklistEntriesAreAddedAndDeleted()
    {
        page.Call("ClientVisitBLL.AddCommentDataRed(\"{\\\"key\\\":\\\"c1\\\",\\\"value\\\":\\\"spam\\\"}\")");
        Assert.Contains("main> groupMassSuccess('1');", page.WaitFor("groupMassSuccess"));
        page.ClearLog();
        page.Call("ClientVisitBLL.LoadPageBlack(\"{\\\"pageSize\\\":10,\\\"currentIndex\\\":0}\")");
        Assert.Contains("\"spam\"", page.WaitFor("callBackFrmCustomsMass"));
        page.ClearLog();
        page.Call("ClientVisitBLL.DelectBlankPage(\"99\")");
        Assert.Contains("main> deleteBackError();", page.WaitFor("deleteBack"));
    }

    // Job 11: page settings: the first message is saved and read back; a reply list must be an array.
    [Fact]
    public void FirstMessageIsSavedAndReadBack()
    {
        page.Call("SetCompanyFristMsg.demo_setParemeterValue(\"welcome\")");
        Assert.Contains("TsSendSuccess(\"上传成功\");", page.WaitFor("TsSendSuccess"));
        page.ClearLog();
        page.Call("SetCompanyFristMsg.demo_getParameterValue()");
        Assert.Contains("main> callBackMsgIniFm(\"welcome\");", page.WaitFor("callBackMsgIniFm"));
    }

    [Fact]
    public void AutoReplyThatIsNotAListIsNotSaved()
    {
        page.Call("AutoReply.InitAutoFrm(\"{\\\"name\\\":\\\"r1\\\"}\")");
        var log = page.WaitFor("initCompanyPage()");
        Assert.DoesNotContain("TsSendSuccess", log);
    }

    // The expiry gate stays in force in the handlers: an expired site gets no statistics.
    [Fact]
    public void ExpiredSiteGetsNoStatistics()
    {
        PublicClass.isSitePastDue = true;
        try
        {
            page.Call("GetChatBLL.getStatisticData(\"{\\\"btime\\\":\\\"2026-12-01\\\",\\\"etime\\\":\\\"2026-12-03\\\"}\")");
            Assert.Contains("ShowErrorMessage(jsErrorMessage);", page.WaitFor("ShowErrorMessage", 5));
        }
        finally { PublicClass.isSitePastDue = false; }
    }
}
