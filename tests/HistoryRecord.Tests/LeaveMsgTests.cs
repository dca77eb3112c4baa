using System.Data.SQLite;
using HistoryRecord.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace HistoryRecord.Tests
{
    /// <summary>Job 9, leaving messages (LeaveMsgManagement) over the site's leave-message database (table tb_LeaveMsgs).</summary>
    public class LeaveMsgTests
    {
        static Site NewSite()
        {
            var site = new Site();
            // The file name and password are hidden strings: the stand-ins give their placeholders.
            var db = DBConn.GetLRDataPath("LRW12345678901", DBStr.DBFileName_LeaveMessage);
            using (var c = new SQLiteConnection(DBConn.GetSQLiteConnectionString(db, DBStr.DBPwd_LeaveMessage)))
            {
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = "CREATE TABLE tb_LeaveMsgs(id TEXT, kind TEXT, bm TEXT, state TEXT, time datetime, name TEXT, lianxi TEXT, email TEXT, ip TEXT, shuoming TEXT, frompage TEXT, note TEXT, actnote TEXT, cid TEXT, oname INTEGER, createtime datetime, serverkind TEXT);" +
                    "INSERT INTO tb_LeaveMsgs(id, kind, state, time, name, shuoming, cid) VALUES('1', '1', '未查', '2026-12-01 09:00:00', 'Carol', '<b>call me</b> back', 'c1');" +
                    "INSERT INTO tb_LeaveMsgs(id, kind, state, time, name, shuoming, cid) VALUES('2', '2', '已查', '2026-12-02 09:00:00', 'Dan', 'undefined', 'c2');";
                cmd.ExecuteNonQuery();
            }
            return site;
        }

        static JArray List(Site site, string state)
        {
            site.Form.Call("LeaveMsgManagement.GetLeaveMsgList(\"{\\\"kind\\\":\\\"0\\\",\\\"state\\\":\\\"" + state + "\\\",\\\"startTime\\\":\\\"2026-11-01 00:00:00\\\",\\\"endTime\\\":\\\"2026-12-31 00:00:00\\\",\\\"pageIndex\\\":1,\\\"pageSize\\\":20}\")");
            var line = site.WaitForPage("Html.FillLeaveMsgList(");
            Assert.NotNull(line);
            var json = line.Substring(line.IndexOf('(') + 1);
            return (JArray)JObject.Parse(json.Substring(0, json.LastIndexOf(')')))["leaveMsgList"];
        }

        [Fact]
        public void The_list_is_newest_first_with_tags_and_undefined_taken_out_of_the_text()
        {
            using (var site = NewSite())
            {
                var list = List(site, "2");     // 2: every state
                Assert.Equal(new[] { "Dan", "Carol" }, new[] { (string)list[0]["name"], (string)list[1]["name"] });
                Assert.Equal("", (string)list[0]["shuoming"]);
                Assert.Equal("call me back", (string)list[1]["shuoming"]);
            }
        }

        [Fact]
        public void The_unread_filter_leaves_out_the_messages_already_read()
        {
            using (var site = NewSite())
            {
                var list = List(site, "1");
                Assert.Single(list);
                Assert.Equal("Carol", (string)list[0]["name"]);
            }
        }
    }
}
