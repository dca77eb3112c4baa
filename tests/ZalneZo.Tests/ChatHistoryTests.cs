using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Threading;
using Xunit;
using ZalneZo;

/// <summary>Chat history (GetChat): tag comparison, marking a chat edited (robot server
/// wtbot_v_sendsessionedittor, then the site's local file), the hidden phone number and the detail panel.</summary>
[Collection("page")]
public class ChatHistoryTests
{
    [Fact]
    public void TagsCompareWithoutOrderButWithRepeats()
    {
        using (var page = new Page())
        {
            Assert.Equal(true, page.Form.Call("GetChat.CompareTag(\"b,a\",\"a,b\")").Value);
            Assert.Equal(false, page.Form.Call("GetChat.CompareTag(\"a,a\",\"a\")").Value);
            Assert.Equal(true, page.Form.Call("GetChat.CompareTag(\"a\",\"\")").Value);    // one empty side counts as a match
        }
    }

    [Fact]
    public void AnEditedChatIsMarkedInTheSitesFileOnceTheRobotServerTakesIt()
    {
        var file = Path.Combine(Environment.CurrentDirectory, "ZLZ12345678.db");
        try
        {
            using (var page = new Page())
            {
                page.MakeDb(file, "create table T_HistoryMessageDetail(VisitorId text, SessionId text, EditFlag int)",
                    "insert into T_HistoryMessageDetail values('v1','s1',0),('v1','s2',0)");
                Assert.Contains("'true'", page.Call("GetChat.UpdateChat(\"v1\",\"s1\",\"c1\",\"1\")", "Common.updateChatState"));
                Assert.Contains("'false'", page.Call("GetChat.UpdateChat(\"v9\",\"s9\",\"c1\",\"1\")", "Common.updateChatState"));
                using (var conn = new SQLiteConnection("Data Source=" + file))
                {
                    conn.Open();
                    Assert.Equal("s1", new SQLiteCommand("select group_concat(SessionId) from T_HistoryMessageDetail where EditFlag=1", conn).ExecuteScalar());
                }
                Assert.Contains("\"sessionid\": \"s9\"", File.ReadAllText(Path.Combine(page.Data, "zalnezo_chatedits.json")));
            }
        }
        finally { SQLiteConnection.ClearAllPools(); File.Delete(file); }
    }

    [Fact]
    public void AHiddenNumberIsShownOnlyWhenTheServerKnowsIt()
    {
        using (var page = new Page())
        {
            File.WriteAllText(Path.Combine(page.Data, "zalnezo_hiddentels.json"), "[{\"tel_id\":\"t1\",\"nums\":\"13800000000\"}]");
            Assert.Contains("('13800000000')", page.Call("GetChat.GetHiddenTel(\"{\\\"tel_id\\\":\\\"t1\\\",\\\"endtick\\\":\\\"1\\\",\\\"type\\\":\\\"1\\\"}\")", "Common.getHiddenTelCallBack"));
            Assert.Contains("('')", page.Call("GetChat.GetHiddenTel(\"{\\\"tel_id\\\":\\\"t2\\\",\\\"endtick\\\":\\\"1\\\",\\\"type\\\":\\\"1\\\"}\")", "Common.getHiddenTelCallBack"));
        }
    }

    [Fact]
    public void TheDetailPanelShowsTheMessagesOfThatChatOnly()
    {
        using (var page = new Page())
        {
            page.MakeDb(page.DataFile("user.db"), "create table M_chat(msgid text, cid text, createtime text, source int, msgtype int, content text, isquickmsg int, cusname text)",
                "insert into M_chat values('m1','cid1','2026-12-01 10:00:00',1,0,'你好',0,'A'),('m2','cid1','2026-12-01 10:00:05',2,0,'在的',0,'A'),('m3','cid2','2026-12-01 11:00:00',1,0,'别的',0,'B')");
            var line = page.Call("GetChat.GetRightDetailInfo(\"a\",\"b\",\"cid1\",\"d\",\"e\")", "js_showMessageNeDialogHtml");
            Assert.Contains("你好", line);
            Assert.Contains("在的", line);
            Assert.DoesNotContain("别的", line);
        }
    }
}
