using System;
using System.ComponentModel;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using CymeRia.Code;
using CymeRia.Code.ReportData;
using Xunit;

/// <summary>
/// Keyword analysis (job 5), the ad-keyword report import (job 6) and voice analysis (job 7), each from behind the
/// step that hidden strings or the page's argument shape hold back: the cache read of the keyword report, the
/// import of a report file as the worker hands it over, and the voice collection over the history's call records.
/// </summary>
[Collection("site")]
public class DataTests
{
    readonly Site site;
    public DataTests(Site site) { this.site = site; }

    static void Run(string connection, string sql)
    {
        using (var c = new SQLiteConnection(connection))
        {
            c.Open();
            new SQLiteCommand(sql, c).ExecuteNonQuery();
        }
    }

    static string History { get { return PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd); } }

    [Fact]
    public void KeywordReportSumsEachKeywordOfTheRangeMostSearchedFirst()
    {
        Run(PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile()),
            "CREATE TABLE IF NOT EXISTS t_session(sessionid TEXT, time DATETIME);" +
            "CREATE TABLE IF NOT EXISTS t_keyword_search(sessionid TEXT, keyword TEXT, searchcount INTEGER, talkcount INTEGER, profitcount INTEGER, holdcount INTEGER, jumpcount INTEGER);" +
            "DELETE FROM t_session; DELETE FROM t_keyword_search;" +
            "INSERT INTO t_session VALUES ('s1','2024-01-02 10:00:00'),('s2','2024-01-03 11:00:00'),('s3','2024-03-01 09:00:00');" +
            "INSERT INTO t_keyword_search VALUES ('s1','chat',5,2,1,0,0),('s2','chat',3,1,0,1,0),('s2','help',10,0,0,0,1),('s3','chat',100,9,9,9,9);");

        string json = new KeywordData().GetKeywordJSON(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31, 23, 59, 59));

        Assert.Equal("[[\"help\",10,0,0,0,1],[\"chat\",8,3,1,1,0]]", json);
    }

    /// <summary>The import reads the file's period, then asks the history which ad sources of that period are
    /// keyword tables by device; that SQL names @ndevice, which the code never binds, so System.Data.SQLite refuses it
    /// ("Insufficient parameters") and the import answers "" (logged), before any row is summed.</summary>
    [Fact]
    public void AdKeywordReportFileStopsAtTheDeviceQueryItNeverBinds()
    {
        Run(History,
            "CREATE TABLE IF NOT EXISTS LRPlus_Ad_DataRecord(MaDataSourceID INTEGER, BeginDate TEXT, EndDate TEXT);" +
            "CREATE TABLE IF NOT EXISTS LRPlus_Ad_MADataSource(nID INTEGER, nADChannelID INTEGER, AdChannel TEXT, strADVersion TEXT, ndevice INTEGER);" +
            "CREATE TABLE IF NOT EXISTS LRPlus_Ad_ChannelOption(nID INTEGER, strchildname TEXT, strParentName TEXT);" +
            "CREATE TABLE IF NOT EXISTS LRPlus_Ad_MenuTableName(nADChannelID INTEGER, strChildName TEXT, strTableType TEXT);");
        string file = Path.Combine(site.Folder, "baidu.csv");
        File.WriteAllText(file, "日期,关键词,展现,点击,消费,平均点击价格\n" +
                                "2024-01-01至2024-01-31,chat,1000,50,120.5,2.41\n" +
                                "2024-01-01至2024-01-31,,7,7,7,7\n" +
                                "2024-01-01至2024-01-31,help,400,20,30,1.5\n", Encoding.Default);

        string result = new SeniorKeywordData().GetSeniorKeywordData(file, (int)SeniorKeywordData.TempType.BaiduKeyWord, new BackgroundWorker { WorkerSupportsCancellation = true });

        Assert.Equal("", result);
    }

    [Fact]
    public void VoiceCallsAreCountedPerDayWithTheirOutcomes()
    {
        Run(History,
            "CREATE TABLE IF NOT EXISTS t(st TEXT, t1990rescode INTEGER, t1046agentsid TEXT, t1010innerport TEXT, t1217f INTEGER, t1218g INTEGER, t2001wr INTEGER, t2003yt INTEGER, t1213i INTEGER, t1244z INTEGER);" +
            "DELETE FROM t;" +
            "INSERT INTO t VALUES ('2024-01-02 10:15:00',1,'a','',3,4,2,0,0,0),('2024-01-02 10:40:00',2,'b','',0,0,0,1,0,0),('2024-01-03 09:00:00',1,'a','',5,0,1,0,0,0),('',1,'x','',1,1,1,1,0,0);");
        var collect = typeof(VoiceData).GetMethod("ThreadGetVoiceDayTime", BindingFlags.NonPublic | BindingFlags.Static);
        var list = typeof(VoiceData).GetField("m_listVoiceDayTime", BindingFlags.NonPublic | BindingFlags.Static);
        list.SetValue(null, Activator.CreateInstance(list.FieldType));
        var done = new ManualResetEvent(false);
        var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
        DateTime from = new DateTime(2024, 1, 1), to = new DateTime(2024, 1, 31, 23, 59, 59);
        collect.Invoke(null, new object[] { Tuple.Create(from, to, worker, (EventWaitHandle)done) });
        Assert.True(done.WaitOne(0));

        Assert.Equal("[{\"date\":\"2024-01-02\",\"totall\":2,\"abandonsec\":1,\"abandonerr\":0,\"abandoncol\":0,\"abandonidl\":0,\"totalwr\":7,\"totalyt\":2,\"seatdial\":1,\"seatinagent\":1}," +
                     "{\"date\":\"2024-01-03\",\"totall\":1,\"abandonsec\":0,\"abandonerr\":0,\"abandoncol\":0,\"abandonidl\":0,\"totalwr\":5,\"totalyt\":1,\"seatdial\":0,\"seatinagent\":1}]",
                     new VoiceData().GetVoiceDayJSON(from, to, worker));
    }
}
