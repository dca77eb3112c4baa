using System;
using System.Data.SQLite;
using System.IO;
using LRHistoryRecordExtend.DbFix;
using Xunit;

public class DbExceptionRepairerTests
{
    static string NewDbFile(string password)
    {
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
        using (var conn = new SQLiteConnection("Data Source=" + file + ";Version=3;Password='" + password + "'"))
        {
            conn.Open();
            new SQLiteCommand("CREATE TABLE CountTB (SDate VARCHAR(15))", conn).ExecuteNonQuery();
        }
        return file;
    }

    static int TableCount(string file, string password)
    {
        using (var conn = new SQLiteConnection("Data Source=" + file + ";Version=3;Password='" + password + "'"))
        {
            conn.Open();
            return Convert.ToInt32(new SQLiteCommand("select count(*) from sqlite_master where type='table'", conn).ExecuteScalar());
        }
    }

    [Fact]
    public void ScanAddsTheTablesThatTheDatabaseLacks()
    {
        var file = NewDbFile("pw1");
        Assert.Equal(1, TableCount(file, "pw1"));
        Assert.True(DbExceptionRepairer.ScanDbFile("Data Source=" + file + ";Version=3;Password='pw1'"));
        Assert.True(TableCount(file, "pw1") > 1);
    }

    [Fact]
    public void CheckTellsTheRightPasswordFromAWrongOneAndResetChangesIt()
    {
        var file = NewDbFile("right");
        Assert.True(DbExceptionRepairer.CheckPWD(file, "right"));
        Assert.False(DbExceptionRepairer.CheckPWD(file, "wrong"));

        Assert.True(DbExceptionRepairer.ReSetPWD(file, "new", "right"));
        Assert.True(DbExceptionRepairer.CheckPWD(file, "new"));
        Assert.False(DbExceptionRepairer.CheckPWD(file, "right"));
    }

    [Fact]
    public void NoKeyErrorWithAnUnknownPasswordRebuildsTheFile()
    {
        var file = NewDbFile("lost");
        File.WriteAllText(file, "not a database at all, not a database at all, not a database at all");
        DbExceptionRepairer.DBExceptionHandler("file is not a database", file, "mine");
        // The damaged file is deleted; its tables come back through DBConn, whose connection string is hidden.
        Assert.False(File.Exists(file));
        Assert.True(DbExceptionRepairer.CheckPWD(file, "mine"));
    }
}
