using System;
using System.Data.SQLite;
using System.IO;
using HistoryRecord.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace HistoryRecord.Tests
{
    /// <summary>
    /// Job 6, delete chats (DeleteHistoryJsObject): the server first, then the local rows of the chats it deleted. The
    /// page function's name is a hidden string: the page stand-in reaches it under its placeholder "#115728".
    /// </summary>
    public class DeleteHistoryTests
    {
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
        public void Only_the_chats_the_server_deleted_are_deleted_here()
        {
            using (var site = new Site())
            {
                Sql("CREATE TABLE visitormessages(id INTEGER PRIMARY KEY AUTOINCREMENT, vid TEXT, sid TEXT);" +
                    "CREATE TABLE privatechats(id INTEGER PRIMARY KEY AUTOINCREMENT, vid TEXT, sid TEXT);" +
                    "CREATE TABLE privatemessages(id INTEGER PRIMARY KEY AUTOINCREMENT, vid TEXT, sid TEXT);" +
                    "INSERT INTO visitorchats(vid, sid, customerid) VALUES('v2', '', 'c2');" +
                    "INSERT INTO visitormessages(vid, sid) VALUES('v1', 's1');");
                site.WithServer(data =>
                {
                    // v2 has no sid: the server refuses it (retflag 0), so the result is partial.
                    site.Form.Call("DeleteHistory.#115728(\"[{\\\"id\\\":\\\"v1\\\",\\\"sid\\\":\\\"s1\\\",\\\"vtime\\\":\\\"2026-12-01 10:00:00\\\"},{\\\"id\\\":\\\"v2\\\",\\\"sid\\\":\\\"\\\",\\\"vtime\\\":\\\"2026-12-02 11:00:00\\\"}]\")");
                    Assert.Equal("#5696> #159226\"#159124\",#35548)", site.WaitForPage("#159226"));
                    var deleted = JObject.Parse(File.ReadAllText(Path.Combine(data, "historyrecord_deleted.json")));
                    Assert.Equal("s1|" + new DateTime(2026, 12, 1, 10, 0, 0).Ticks, (string)deleted["12345678"][0]);
                    Assert.Equal("v2", Convert.ToString(Sql("select group_concat(vid) from visitorchats")));
                    Assert.Equal(0L, Sql("select count(*) from visitormessages"));
                });
            }
        }
    }
}
