using System;
using System.Data.SQLite;
using System.IO;
using ChatSQL0020Upgrader;
using Xunit;

public class UpgraderTests
{
    static string NewDb(params string[] sql)
    {
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        using (var conn = new SQLiteConnection("Data Source=" + file + ";Version=3;"))
        {
            conn.Open();
            foreach (var s in sql) new SQLiteCommand(s, conn).ExecuteNonQuery();
        }
        return "Data Source=" + file + ";Version=3;";
    }

    [Fact]
    public void UpgradeAddsMissingTableAndColumnThenFindsNoDifference()
    {
        var template = NewDb("CREATE TABLE chat (id INTEGER, msg TEXT, sender TEXT)", "CREATE TABLE visitor (id INTEGER, name TEXT)");
        var target = NewDb("CREATE TABLE chat (id INTEGER, msg TEXT)");

        var upgrader = new Upgrader(target, template);
        Assert.True(upgrader.IsDataBaseHasDifference().Item1);
        upgrader.DoUpgrade();
        Assert.Empty(upgrader.sumExcetion);
        Assert.Equal(EnumUpgraderStatus.Done, upgrader.status);

        var again = new Upgrader(target, template);
        Assert.False(again.IsDataBaseHasDifference().Item1, again.sbLog.ToString());
    }

    [Fact]
    public void OutdatedIndexIsDroppedAndCreatedAnew()
    {
        var template = NewDb("CREATE TABLE chat (id INTEGER, msg TEXT)", "CREATE INDEX ix_chat ON chat (id, msg)");
        var target = NewDb("CREATE TABLE chat (id INTEGER, msg TEXT)", "CREATE INDEX ix_chat ON chat (id)");

        var upgrader = new Upgrader(target, template);
        Assert.True(upgrader.IsDataBaseHasDifference().Item1);
        upgrader.DoUpgrade();
        Assert.Contains(upgrader.sumSQL, s => s.StartsWith("Drop index ix_chat;"));
        Assert.False(new Upgrader(target, template).IsDataBaseHasDifference().Item1);
    }

    [Fact]
    public void UnreadableTargetIsLoggedAndNothingIsUpgraded()
    {
        var template = NewDb("CREATE TABLE chat (id INTEGER)");
        var missing = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "x.db") + ";Version=3;";

        var upgrader = new Upgrader(missing, template);
        var result = upgrader.IsDataBaseHasDifference();
        Assert.NotEmpty(upgrader.sumExcetion);
        Assert.Contains("连接数据库失败", result.Item2);
    }
}
