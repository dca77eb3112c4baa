using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using HistoryRecord.Common;
using HistoryRecord.Model.Jsons;
using Newtonsoft.Json.Linq;
using Xunit;

namespace HistoryRecord.Tests
{
    /// <summary>Job 5, colour tag of a visitor's chats (CacheJSObject: the page's Cache.GetAll, Cache.UpdateVisitChat).</summary>
    public class ColorTagTests
    {
        static Site NewSite()
        {
            var site = new Site();
            PublicData.Instance.HistoryInitData.customerTypeList = new List<CustomerColorType>
            {
                new CustomerColorType { colorIndex = "1", colorName = "new" },
                new CustomerColorType { colorIndex = "3", colorName = "asked" },
            };
            using (var c = new SQLiteConnection(DBConn.GetSQLiteConnectionString(DBConn.GetLRDataPath("LRW12345678901", "history.db"), "pw1")))
            {
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = "ALTER TABLE visitorchats ADD COLUMN Colors INTEGER; ALTER TABLE visitorchats ADD COLUMN ColorNames TEXT;";
                cmd.ExecuteNonQuery();
            }
            return site;
        }

        [Fact]
        public void The_colour_list_checks_the_colour_of_the_chat()
        {
            using (var site = NewSite())
            {
                site.Form.Call("Cache.GetAll(\"{\\\"cid\\\":\\\"c1\\\",\\\"colors\\\":\\\"asked\\\"}\")");
                var line = site.WaitForPage("Cache.initWfJSON(");
                var list = JArray.Parse(line.Substring(line.IndexOf('(') + 1).TrimEnd(';', ')'));
                Assert.Equal(0, (int)list[0]["checked"]);
                Assert.Equal(1, (int)list[1]["checked"]);
            }
        }

        [Fact]
        public void The_colour_is_saved_on_the_server_then_in_the_database_and_a_bad_value_is_refused()
        {
            using (var site = NewSite())
            {
                site.WithServer(data =>
                {
                    site.Form.Call("Cache.UpdateVisitChat(\"{\\\"cid\\\":\\\"c1\\\",\\\"sid\\\":\\\"s1\\\",\\\"vtime\\\":\\\"2026-12-01 10:00:00\\\",\\\"MTXgmkH8VG\\\":\\\"3\\\",\\\"tmxgaGH7N9\\\":\\\"asked\\\"}\")");
                    Assert.Equal("main> Cache.updateVisitChatBack('',1);", site.WaitForPage("updateVisitChatBack"));
                    var saved = JObject.Parse(File.ReadAllText(Path.Combine(data, "historyrecord_colors.json")));
                    Assert.Equal("asked", (string)saved["12345678"]["c1"]["tag"]);
                    using (var c = new SQLiteConnection(DBConn.GetSQLiteConnectionString(DBConn.GetLRDataPath("LRW12345678901", "history.db"), "pw1")))
                    {
                        c.Open();
                        var cmd = c.CreateCommand();
                        cmd.CommandText = "select Colors || ' ' || ColorNames from visitorchats where customerid='c1'";
                        Assert.Equal("3 asked", Convert.ToString(cmd.ExecuteScalar()));
                    }
                    File.Delete(site.Log);
                    site.Form.Call("Cache.UpdateVisitChat(\"{\\\"cid\\\":\\\"c1\\\",\\\"sid\\\":\\\"s1\\\",\\\"vtime\\\":\\\"2026-12-01 10:00:00\\\",\\\"MTXgmkH8VG\\\":\\\"x\\\",\\\"tmxgaGH7N9\\\":\\\"asked\\\"}\")");
                    Assert.Equal("main> Cache.updateVisitChatBack('设置标签失败',2);", site.WaitForPage("updateVisitChatBack"));
                });
            }
        }
    }
}
