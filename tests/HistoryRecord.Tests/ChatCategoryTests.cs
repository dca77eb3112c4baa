using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using HistoryRecord.Common;
using HistoryRecord.Model.Jsons;
using Newtonsoft.Json.Linq;
using Xunit;

// The tests share PublicData.Instance (one program state): one test after another, never side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HistoryRecord.Tests
{
    /// <summary>Job 5, chat category (SetChatCategoryBLL): the history server first, then the local database.</summary>
    public class ChatCategoryTests
    {
        const string Chat7 = "\"Id\":7,\"Sid\":\"7\",\"Cid\":\"c7\",\"Chatkind\":\"1\",\"Vtime\":\"2026-12-01 10:00:00\",\"StartTime\":\"2026-12-01 10:00:00\",\"EndTime\":\"2026-12-01 10:20:00\"";

        static Site NewSite()
        {
            var site = new Site();
            PublicData.Instance.HistoryInitData.chatCategoryList = new List<ModSwtChatKindItem>
            {
                new ModSwtChatKindItem { ID = 1, IconIndex = 1, Name = "new" },
                new ModSwtChatKindItem { ID = 2, IconIndex = 2, Name = "asked" },
            };
            Sql("INSERT INTO visitors(cid, sid, sidkind, vtime) VALUES('c7', '7', '1|', '2026-12-01 10:00:00');" +
                "INSERT INTO visitorchats(vid, sid, customerid, SidKind, StartTime, EndTime) VALUES('v7', '7', 'c7', 1, '2026-12-01 10:00:00', '2026-12-01 10:20:00');");
            return site;
        }

        static object Sql(string sql)
        {
            using (var c = new SQLiteConnection(DBConn.GetSQLiteConnectionString(DBConn.GetLRDataPath("LRW12345678901", "history.db"), "pw1")))
            {
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = sql;
                return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void Category_is_saved_on_the_server_then_in_the_database()
        {
            using (var site = NewSite())
                site.WithServer(data =>
                {
                    site.Form.Call("SetChatCategory.inittagvisitor(\"{\\\"Id\\\":7}\")");
                    var list = JArray.Parse(site.WaitForPage("initAutoCompleteSwitch").Split(new[] { "initAutoCompleteSwitch(" }, StringSplitOptions.None)[1].TrimEnd(';', ')'));
                    Assert.True((bool)list[0]["IsChecked"]);    // the chat's category "1|" is checked
                    Assert.False((bool)list[1]["IsChecked"]);
                    site.Form.Call("SetChatCategory.GetPeldetraKind(\"{" + Chat7.Replace("\"", "\\\"") + ",\\\"Category\\\":\\\"2|\\\"}\")");
                    Assert.Contains("initSubmitAudit('请求成功','success')", site.WaitForPage("initSubmitAudit"));
                    var saved = JObject.Parse(File.ReadAllText(Path.Combine(data, "historyrecord_categories.json")));
                    Assert.Equal("2|", (string)saved["12345678"]["7"]);
                    Assert.Equal("2|", Convert.ToString(Sql("select SidKind from visitorchats where sid='7'")));
                });
        }

        [Fact]
        public void An_unchanged_category_is_not_written_again()
        {
            using (var site = NewSite())
                site.WithServer(data =>
                {
                    site.Form.Call("SetChatCategory.inittagvisitor(\"{\\\"Id\\\":7}\")");
                    Assert.NotNull(site.WaitForPage("initAutoCompleteSwitch"));
                    Sql("update visitorchats set SidKind='x' where sid='7'");
                    site.Form.Call("SetChatCategory.GetPeldetraKind(\"{" + Chat7.Replace("\"", "\\\"") + ",\\\"Category\\\":\\\"1|\\\"}\")");
                    Assert.Contains("initSubmitAudit('没有修改','success')", site.WaitForPage("initSubmitAudit"));
                    Assert.Equal("x", Convert.ToString(Sql("select SidKind from visitorchats where sid='7'")));
                });
        }

        [Fact]
        public void When_the_server_cannot_be_reached_the_page_gets_an_error_and_nothing_is_saved()
        {
            using (var site = NewSite())
            {
                PublicData.Instance.HistoryInitData.serverurl = "http://127.0.0.1:" + Site.FreePort() + "/";
                site.Form.Call("SetChatCategory.GetPeldetraKind(\"{" + Chat7.Replace("\"", "\\\"") + ",\\\"Category\\\":\\\"2|\\\"}\")");
                var line = site.WaitForPage("initSubmitAudit");
                Assert.EndsWith("','error')", line);
                Assert.Equal("1", Convert.ToString(Sql("select SidKind from visitorchats where sid='7'")));
            }
        }
    }
}
