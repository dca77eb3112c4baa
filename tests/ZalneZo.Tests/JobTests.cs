using System.IO;
using System.Linq;
using Xunit;

// One page at a time: the program's state (PublicData, SystemPara) is static.
[CollectionDefinition("page", DisableParallelization = true)]
public class PageCollection { }

[Collection("page")]
public class WindowTests
{
    [Fact]
    public void RightsSummaryReadsChatLogManageAndGroupAdminFromThePurviewString()
    {
        // character 40 (index 39) = chat-log manage, character 43 (index 42) = group admin
        using (var page = new Page(purview: new string('0', 39) + "1" + "00" + "0", isadmin: "1"))
        {
            var line = page.Call("GetAuthMaxTime()", "getAuthMaxTimeCallback");
            Assert.Contains("\"ischatlogmanage\": true", line);
            Assert.Contains("\"pUserPurview\": false", line);
            Assert.Contains("\"siteid\": \"ZLZ12345678\"", line);
        }
    }

    [Fact]
    public void AShortPurviewStringFallsBackToTheAdminFlag()
    {
        using (var page = new Page(purview: "0101", isadmin: "0"))
            Assert.Contains("\"ischatlogmanage\": false", page.Call("GetAuthMaxTime()", "getAuthMaxTimeCallback"));
    }

    [Fact]
    public void SavingAChartImageFailsOnWrongArguments()
    {
        using (var page = new Page())
        {
            Assert.Contains("'fail'", page.Call("SaveEchartsImage(\"abc\",\"x\")", "saveEchartsImageCallback"));
            Assert.Contains("'fail'", page.Call("SaveEchartsImage(\"not base64!\",\"x\",\".png\")", "saveEchartsImageCallback"));
            Assert.Contains("'fail'", page.Call("SaveEchartsImage(\"aGVsbG8=\",\"x\",\".jpg\")", "saveEchartsImageCallback"));
        }
    }

    [Fact]
    public void KnowledgeCountComesFromTheRobotServer()
    {
        using (var page = new Page())
        {
            File.WriteAllText(Path.Combine(page.Data, "zalnezo_keywordgroups.json"),
                "[{\"Siteid\":\"ZLZ12345678\",\"Name\":\"a\"},{\"Siteid\":\"ZLZ12345678\",\"Name\":\"b\"},{\"Siteid\":\"OTHER\",\"Name\":\"c\"}]");
            var line = page.Call("GetKnowledgeCount()", "getKnowledgeCountCallback");
            Assert.Contains("\"success\": true", line);
            Assert.Contains("\"data\": \"2\"", line);
        }
    }
}

[Collection("page")]
public class GroupsAndKnowledgeTests
{
    [Fact]
    public void KeywordGroupsAreAddedListedAndADuplicateIsRefused()
    {
        using (var page = new Page())
        {
            Assert.Contains("\"Result\": true", page.Call("KeyWordGroup.AddKeywordGroup(\"{\\\"Name\\\":\\\"售前\\\",\\\"Sequence\\\":\\\"1\\\",\\\"Title\\\":\\\"t\\\"}\")", "addKeywordGroupCallback"));
            var dup = page.Call("KeyWordGroup.AddKeywordGroup(\"{\\\"Name\\\":\\\"售前\\\",\\\"Sequence\\\":\\\"2\\\",\\\"Title\\\":\\\"t\\\"}\")", "addKeywordGroupCallback");
            Assert.Contains("\"Msg\": \"数据获取失败！\"", dup);
            var list = page.Call("KeyWordGroup.GetKeywordGroup(\"\")", "getKeywordGroup");
            Assert.Contains("售前", list);
            Assert.Equal(1, list.Split(new[] { "售前" }, System.StringSplitOptions.None).Length - 1);
        }
    }

    [Fact]
    public void ADomainGroupWithoutANameIsReportedAsOtherFailure()
    {
        using (var page = new Page())
            Assert.Contains("\\\"msg\\\": \\\"-3\\\"", page.Call("DomainGroup.AddDomainGroup(\"{\\\"groupName\\\":\\\"\\\",\\\"remark\\\":\\\"\\\",\\\"state\\\":\\\"1\\\"}\")", "addDomainGroup"));
    }

    [Fact]
    public void TheKnowledgeTrialStaysRefused()
    {
        using (var page = new Page())
        {
            Assert.Contains("\"msg\": \"授权已失效\"", page.Call("PubKnowledge.AuthKnowledgeProbation(\"gh_1\",\"公众号一\")", "AuthKnowledgeResult"));
            Assert.Contains("returnAddApp", page.Call("PubKnowledge.AuthKnowledgeProbation(\"\",\"\")", "returnAddApp"));
        }
    }

    [Fact]
    public void AnIntentIsAddedAndReadBackForItsSite()
    {
        using (var page = new Page())
        {
            Assert.Contains("\"status\": true", page.Call("IntentionSetting.intention_add(\"{\\\"site\\\":\\\"a.example\\\",\\\"username\\\":\\\"u\\\",\\\"password\\\":\\\"p\\\",\\\"author\\\":\\\"me\\\"}\")", "addIntentionCallBack"));
            Assert.Contains("a.example", page.Call("IntentionSetting.intention_get(\"\")", "getIntentionCallBack"));
        }
    }
}

[Collection("page")]
public class ReportTests
{
    [Fact]
    public void TheOperationLogListsTheSitesTaskRunsInTheDateRange()
    {
        using (var page = new Page())
        {
            File.WriteAllText(Path.Combine(page.Data, "zalnezo_worklog.json"),
                "[{\"siteid\":\"ZLZ12345678\",\"edate\":\"计划一\",\"execTime\":\"2026-12-01 10:00:00\"}," +
                "{\"siteid\":\"ZLZ12345678\",\"edate\":\"计划二\",\"execTime\":\"2026-11-01 10:00:00\"}," +
                "{\"siteid\":\"OTHER\",\"edate\":\"计划三\",\"execTime\":\"2026-12-02 10:00:00\"}]");
            var line = page.Call("GetOperationLog.GetOperationLogData(\"{\\\"sdate\\\":\\\"2026-12-01\\\",\\\"edate\\\":\\\"2026-12-31\\\",\\\"type\\\":\\\"\\\",\\\"taskName\\\":\\\"\\\",\\\"taskRange\\\":\\\"\\\",\\\"taskProductName\\\":\\\"\\\",\\\"sduijie\\\":\\\"\\\"}\")", "getOperationLogQuerySuccess");
            Assert.Contains("计划一", line);
            Assert.DoesNotContain("计划二", line);
            Assert.DoesNotContain("计划三", line);
        }
    }

    [Fact]
    public void ChatAnalysisCountsDistinctChatsPerHourInTheRange()
    {
        using (var page = new Page())
        {
            page.MakeDb(page.DataFile("Chat.db", "ZLZ12345678\\Data"), "create table Chat(Cid text, CreateTime text)",
                "insert into Chat values('c1','2026-12-01 09:10:00'),('c2','2026-12-01 09:40:00'),('c1','2026-12-01 09:50:00'),('c3','2026-11-01 09:00:00')");
            var line = page.Call("AnalysisChat.showReport(\"2026-12-01 00:00:00\",\"2026-12-31 23:59:59\")", "showReport");
            var hours = line.Split(new[] { "data: [" }, System.StringSplitOptions.None);
            Assert.Equal(25, hours.Length);
            Assert.StartsWith("2]", hours[10]);   // 09:00-09:59: c1 and c2
            Assert.Equal(23, hours.Count(h => h.StartsWith("0]")));
        }
    }

    [Fact]
    public void MonthAnalysisPutsEachDaysChatsInItsColumn()
    {
        using (var page = new Page())
        {
            page.MakeDb(page.DataFile("chat.db", "ZLZ12345678_data"), "create table ChatOnlineLog(Cid text, Hour int, UnixTime text)",
                "insert into ChatOnlineLog values('c1',1,'2026-12-01 09:00:00'),('c2',1,'2026-12-01 10:00:00'),('c3',3,'2026-12-03 10:00:00')");
            var line = page.Call("AnalysisMonthBLL.seldetailanalysismonth(\"2026-12-01\",\"2026-12-05\")", "switchHtmlanalysisDetail");
            Assert.Contains("<td></td><td>2</td><td>0</td><td>1</td><td>0</td>", line);
        }
    }
}
