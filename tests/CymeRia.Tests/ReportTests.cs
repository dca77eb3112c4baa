using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Data.SQLite;
using CymeRia.Code;
using CymeRia.Code.ReportData;
using Newtonsoft.Json.Linq;
using Xunit;

// The tests build forms (Mono WinForms is not thread-safe) and share PublicClass's statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One site's start data, as Program.Main sets them from "-k": a history database in a temporary folder (the
/// promotion-quality rows the vendor's client downloads), the site's cache copied from the program's template and
/// the server stand-in (bin/Server.exe on a free port) holding the site's settings under its short id 98765432.
/// </summary>
public class Site : IDisposable
{
    public const string Id = "lrs98765432101";
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "cymeria-" + Guid.NewGuid().ToString("N"));
    readonly string cacheFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "网站统计", Id);

    readonly Process server;

    public Site()
    {
        Directory.CreateDirectory(Folder);
        File.WriteAllText(Path.Combine(Folder, "cymeria_settings.json"),
            "{'98765432':{'s':'baidu|www.baidu.com,sogou|www.sogou.com','k':'home|%2Findex.html','sidkind':'1,Presales|2,Aftersales'}}");
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var bin = Path.GetDirectoryName(new Uri(typeof(PublicClass).Assembly.CodeBase).LocalPath);
        server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Server.exe") + "\" " + port + " \"" + Folder + "\"")
        { UseShellExecute = false, RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();   // listening
        PublicClass.serverurl = "http://127.0.0.1:" + port;
        PublicClass.sn = "sn001";
        PublicClass.cdn = false;
        PublicClass.websiteid = Id;
        PublicClass.historyfile = Path.Combine(Folder, "history.db");
        PublicClass.historyfilepwd = "secret";
        // The site's cache is the template itself (no rekey): its key is the template password.
        PublicClass.cachefilepwd = "FFFaaahhh";
        Directory.CreateDirectory(cacheFolder);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "LRData.dLR"), Path.Combine(cacheFolder, "LRData0.dLR"), true);
        using (var c = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
        {
            c.Open();
            const string scores = "service_score,quality_score,aver_time_score,first_time_score,max_time_score,lose_num_score,service_bad_score," +
                                  "service_negative_score,service_satisfied_score,reply_duplicate_score,reply_more_contact_score,reply_invalid_score,reply_satisfied_score";
            new SQLiteCommand("CREATE TABLE BaiduQuality(vtime TEXT," + scores + ",ipfrom TEXT);" +
                "INSERT INTO BaiduQuality VALUES ('2024-01-02 10:00:00',90,80,70,60,50,40,1,2,3,4,5,6,7,'北京海淀')," +
                "('2024-01-02 15:00:00',70,60,50,40,30,20,1,0,1,0,1,0,1,'上海')," +
                "('2024-01-05 11:00:00',100,100,100,100,100,100,0,0,0,0,0,0,0,'北京朝阳')," +
                "('not-a-date',1,1,1,1,1,1,1,1,1,1,1,1,1,'');" +
                "CREATE TABLE Report_OperatorFirst(kdate DATETIME, firstoperator TEXT, yxtalkcount INTEGER, talkcount INTEGER, pcount INTEGER, hcount INTEGER, jcount INTEGER);" +
                "INSERT INTO Report_OperatorFirst VALUES ('2024-01-02 00:00:00','alice',5,6,1,0,2),('2024-01-03 00:00:00','alice',3,3,0,1,0)," +
                "('2024-01-03 00:00:00','bob',7,8,2,2,1),('2024-01-04 00:00:00','',9,9,9,9,9);", c).ExecuteNonQuery();
        }
    }

    public void Dispose()
    {
        server.Kill();
        SQLiteConnection.ClearAllPools();
        try { Directory.Delete(Folder, true); } catch { }
        try { Directory.Delete(cacheFolder, true); } catch { }
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }

[Collection("site")]
public class ReportTests
{
    readonly Site site;
    public ReportTests(Site site) { this.site = site; }

    [Fact]
    public void PromotionQualityByDaySumsEachDayAndSkipsRowsWithoutATime()
    {
        var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
        var report = new BaiduQuality();
        DateTime from = new DateTime(2024, 1, 1), to = new DateTime(2024, 1, 31, 23, 59, 59);
        report.StartSyncBaiduQualityDayData(from, to, worker);
        var days = (JArray)JObject.Parse(report.GetBaiduQualityDayJSON(from, to, worker))["data"];

        Assert.Equal(31, days.Count);
        var second = (JObject)days[1];
        Assert.Equal("2024-01-02", (string)second["dt"]);
        Assert.Equal("160", (string)second["service_score"]);
        Assert.Equal("2", (string)second["totalnum"]);
        Assert.Equal("1", (string)days[4]["totalnum"]);
        Assert.Equal("0", (string)days[0]["totalnum"]);
    }

    [Fact]
    public void FirstResponseIsCopiedToTheCacheAndRankedByEffectiveTalksWithoutUnnamedAgents()
    {
        var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
        var report = new OperatorFirstData();
        DateTime from = new DateTime(2024, 1, 1), to = new DateTime(2024, 1, 31, 23, 59, 59);
        report.StartSyncOperatorFirstData(from, to, worker);
        Assert.Equal("[[\"alice\",8,9,1,1,2],[\"bob\",7,8,2,2,1]]", report.GetOperatorFirstJSON(from, to));
    }

    [Fact]
    public void PromotionQualityByAreaJoinsCityDistrictsUnderTheirCity()
    {
        var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
        var report = new BaiduQuality();
        DateTime from = new DateTime(2024, 1, 1), to = new DateTime(2024, 1, 31, 23, 59, 59);
        report.StartSyncBaiduQualityAreaData(from, to, worker);
        var areas = (JArray)JObject.Parse(report.GetBaiduQualityAreaJSON(from, to, worker))["data"];

        Assert.Equal(2, areas.Count);
        var beijing = areas.Single(a => (string)a["area"] == "北京市");
        Assert.Equal("2", (string)beijing["totalnum"]);
        Assert.Equal("190", (string)beijing["service_score"]);
        Assert.Equal("1", (string)areas.Single(a => (string)a["area"] == "上海市")["totalnum"]);
    }

    [Fact]
    public void FirstResponseAdvancedQuerySumsEachAgentOverTheRange()
    {
        var worker = new BackgroundWorker { WorkerSupportsCancellation = true };
        DateTime from = new DateTime(2024, 1, 1), to = new DateTime(2024, 1, 31, 23, 59, 59);
        Assert.Equal("[\"alice\",8,9,1,1,2],[\"bob\",7,8,2,2,1]", new OperatorFirstData().GetAdvancedQueryData(from, to, "", "", "", worker));
    }

    [Fact]
    public void SourceAndLandingPageParametersAreSavedOnTheServerAndReadBack()
    {
        Assert.True(PublicClass.ResetParameter());
        Assert.Equal("www.sogou.com", PublicClass.SourceParameter["sogou"]);
        Assert.Equal("/index.html", PublicClass.LandPageParameter["home"]);

        var saved = new Dictionary<int, Dictionary<string, string>>
        {
            { (int)EnumPointType.Source, new Dictionary<string, string> { { "so360", "www.so.com" } } },
            { (int)EnumPointType.LandPage, new Dictionary<string, string> { { "promo", "/promo" } } },
        };
        Assert.True(PublicClass.UpdateParameter(saved));
        Assert.True(PublicClass.ResetParameter());
        Assert.Equal(new[] { "so360" }, PublicClass.SourceParameter.Keys);
        Assert.Equal("/promo", PublicClass.LandPageParameter["promo"]);
        Assert.Equal("1,Presales|2,Aftersales", PublicClass.GetSidKind());
        Assert.False(PublicClass.UpdateParameter(new Dictionary<int, Dictionary<string, string>>()));
    }

    [Fact]
    public void PreferencesAreSavedToTheSiteConfigAndLoadedBack()
    {
        var settings = (System.Configuration.ApplicationSettingsBase)typeof(PublicClass).Assembly
            .GetType("CymeRia.Properties.Settings").GetProperty("Default").GetValue(null, null);
        settings["ChatTalkType"] = "1|3";
        PublicClass.SaveAnalysisConfig(Site.Id);
        settings["ChatTalkType"] = "2";
        PublicClass.LoadAnalysisConfig(Site.Id);
        Assert.Equal("1|3", (string)settings["ChatTalkType"]);
    }
}

public class RuleTests
{
    [Fact]
    public void TalkTypeFollowsTheSixWordCountThresholds()
    {
        PublicClass.JJDHWordCount = 5; PublicClass.JJDHOWordCount = 5;
        PublicClass.JHDHWordCount = 3; PublicClass.JHDHOWordCount = 3;
        PublicClass.PTDHWordCount = 1; PublicClass.PTDHOWordCount = 1;
        Assert.Equal(7, PublicClass.GetTalkCountType(6, 6));
        Assert.Equal(6, PublicClass.GetTalkCountType(6, 4));
        Assert.Equal(5, PublicClass.GetTalkCountType(2, 2));
        Assert.Equal(9, PublicClass.GetTalkCountType(1, 9));
    }

    [Fact]
    public void DateRangeEndsAtTheLastSecondOfItsDayAndAnOtherSeparatorIsRefused()
    {
        DateTime from, to;
        PublicClass.SplitDateRange("2024-01-01^2024-01-31", out from, out to);
        Assert.Equal(new DateTime(2024, 1, 1), from);
        Assert.Equal(new DateTime(2024, 1, 31, 23, 59, 59), to);
        Assert.ThrowsAny<FormatException>(() => PublicClass.SplitDateRange("2024-01-01 - 2024-01-31", out from, out to));
    }
}
