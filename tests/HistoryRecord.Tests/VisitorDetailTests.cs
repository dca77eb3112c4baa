using System.Data.SQLite;
using HistoryRecord.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace HistoryRecord.Tests
{
    /// <summary>Job 3, visitor detail (HistoryDetailInfoBLL.GetHtmlAllData): the visit of a visitor as the page's detail blocks.</summary>
    public class VisitorDetailTests
    {
        static Site NewSite()
        {
            var site = new Site();
            using (var c = new SQLiteConnection(DBConn.GetSQLiteConnectionString(DBConn.GetLRDataPath("LRW12345678901", "history.db"), "pw1")))
            {
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = "ALTER TABLE visitors ADD COLUMN lng TEXT; ALTER TABLE visitors ADD COLUMN Operators TEXT; ALTER TABLE visitors ADD COLUMN endtime TEXT;" +
                    "CREATE VIEW view_visitors AS SELECT * FROM visitors;" +
                    "CREATE TABLE view_qurl(Sessionid INTEGER, url TEXT, refer TEXT, searchkey TEXT, vtime datetime, ptitle TEXT, rtitle TEXT);" +
                    "CREATE TABLE view_lsjl(ID INTEGER, Sid TEXT, Sessionid TEXT, Cname TEXT, Vtime datetime, Endtime datetime, Kind INTEGER, Amendtime datetime, Text TEXT, Operator TEXT, wsid TEXT, wcid TEXT);" +
                    "INSERT INTO visitors(cid, cname, ip, vtime, sid, lng, Operators, endtime) VALUES('c2', 'Bob', '5.6.7.8', '2026-12-02 11:00:00', 's2', 'zh-cn', 'agent1', '2026-12-02 11:30:00');" +
                    "INSERT INTO view_lsjl VALUES(2, 's2', '2', 'Bob', '2026-12-02 11:00:00', '2026-12-02 11:30:00', 2, '2026-12-02 11:01:00', 'price%3F%20%3Cb%3Enow%3C%2Fb%3E', 'agent1', '', '');" +
                    "INSERT INTO view_lsjl VALUES(2, 's2', '2', 'Bob', '2026-12-02 11:00:00', '2026-12-02 11:30:00', 3, '2026-12-02 11:02:00', 'it%20is%2010', 'agent1', '', '');";
                cmd.ExecuteNonQuery();
            }
            return site;
        }

        static JObject Detail(Site site)
        {
            site.Form.Call("HistoryDetailInfo.GetHtmlAllData(\"{\\\"Id\\\":2,\\\"Cid\\\":\\\"c2\\\",\\\"Ip\\\":\\\"5.6.7.8\\\"}\")");
            var line = site.WaitForPage("HistoryScript.Details.ShowOtherHtml(");
            Assert.NotNull(line);
            var json = line.Substring(line.IndexOf('(') + 1);
            return JObject.Parse(json.Substring(0, json.LastIndexOf(')')));
        }

        [Fact]
        public void Detail_shows_the_chat_of_the_visitor_with_its_tags_as_text()
        {
            using (var site = NewSite())
            {
                var chat = (string)Detail(site)["ChatRecord"];
                Assert.Contains("price?&nbsp;&lt;b&gt;now&lt;/b&gt;", chat);     // the visitor's line (kind 2), shown, not parsed
                Assert.Contains("it&nbsp;is&nbsp;10", chat);                    // the agent's line
            }
        }

        [Fact]
        public void An_agent_who_may_not_see_other_agents_chats_gets_no_chat_of_another_agent()
        {
            using (var site = NewSite())
            {
                PublicData.Instance.HistoryInitData.canViewOtherChat = false;
                PublicData.Instance.HistoryInitData.loginname = "agent9";
                var chat = (string)Detail(site)["ChatRecord"];
                Assert.Contains("无聊天记录", chat);
                Assert.DoesNotContain("it&nbsp;is&nbsp;10", chat);
            }
        }
    }
}
