using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using SyvoNo;
using Xunit;

/// <summary>Jobs 6, 7, 9, 10 and 13, as GetData dispatches them (10: the local cache behind the log download).</summary>
[Collection("site")]
public class MoreJobTests
{
    readonly Site site;
    public MoreJobTests(Site site) { this.site = site; }

    static List<string> Args(params string[] a) => new List<string>(a);

    static JObject Data(string result, string method)
    {
        var r = JObject.Parse(result);
        Assert.Equal(method, (string)r["method"]);
        return JObject.Parse((string)r["data"]);
    }

    /// <summary>A site of its own (the local SQLite files go under Documents/LR_Data/SITEID) and a start folder holding
    /// the SQLite templates that the code copies (not in the repo; their tables as the code reads and writes them).</summary>
    static void OwnSite()
    {
        LRPara.SITEID = "TST" + new Random().Next(10000000, 99999999);
        LRPara.LRPATH = Path.Combine(Path.GetTempPath(), "syvono-start-" + Guid.NewGuid().ToString("N"));
        var data = Path.Combine(LRPara.LRPATH, "data", "SyvoNo");
        Directory.CreateDirectory(data);
        Template(Path.Combine(data, "ipdata.config"), "CREATE TABLE tb_ips(id INTEGER PRIMARY KEY, ip1 INTEGER, ip2 INTEGER, ip3 TEXT, ip4 TEXT, " +
            "ipfrom1 TEXT, ipfrom2 TEXT, tick INTEGER, state INTEGER, lng TEXT, oname TEXT, jtime DATETIME, oip TEXT, oipfrom TEXT); CREATE TABLE tb_ticks(rticks INTEGER)");
        Template(Path.Combine(data, "historysql.config"), "CREATE TABLE LastWriteTick(datamonth DATETIME, tick01 INTEGER DEFAULT 0, tick02 INTEGER DEFAULT 0, " +
            "tick03 INTEGER DEFAULT 0, tick04 INTEGER DEFAULT 0, tick05 INTEGER DEFAULT 0, tick06 INTEGER DEFAULT 0, tick07 INTEGER DEFAULT 0, tick08 INTEGER DEFAULT 0, " +
            "tick09 INTEGER DEFAULT 0); CREATE TABLE ActList(id INTEGER PRIMARY KEY, oname TEXT, ip TEXT, ipfrom TEXT, vtime DATETIME, actkind INTEGER, klknum TEXT, " +
            "maclist TEXT, iplist TEXT, weixinname TEXT); CREATE TABLE LoadActListLogs(id INTEGER PRIMARY KEY, ip TEXT, ip1 TEXT, ip2 TEXT, type TEXT, log1 TEXT, " +
            "log2 TEXT, log3 TEXT, log4 TEXT, log5 TEXT, log6 TEXT, oname TEXT, dotime DATETIME, klknum TEXT)");
    }

    static void Template(string file, string sql)
    {
        using (var db = new SQLiteConnection("Data Source=" + file))
        {
            db.Open();
            using (var cmd = new SQLiteCommand(sql, db)) cmd.ExecuteNonQuery();
        }
    }

    [Fact]
    public void InvitationCountsGoToTheSiteOperatorsOnceEllaTecNamedThem()
    {
        var sys = new FrmJSAPI_Sys();
        var keep = LRPara.OPERATORS;
        try
        {
            Assert.Equal("true", (string)Data(sys.SysSetInviteCount(Args("Sys_SetInviteCount", "{'invitcount':{'a':{'name':'kf1','yq':'20','dh':'5'}}}")), "SysSetInviteCountCallBack")["success"]);
            LRPara.OPERATORS = "";   // EllaTec has not answered getoperatorsstate yet
            Assert.Equal("没有获取到数据", (string)Data(sys.SysGetInviteCount(Args("Sys_GetInviteCount", "")), "SysGetInviteCountCallBack")["errormsg"]);
            LRPara.OPERATORS = "admin,kf1";
            var counts = Data(sys.SysGetInviteCount(Args("Sys_GetInviteCount", "")), "SysGetInviteCountCallBack")["invitcount"];
            Assert.Equal("20", (string)counts["kf1"]["yq"]);
            Assert.Equal("0", (string)counts["admin"]["yq"]);   // an operator without a saved count
        }
        finally { LRPara.OPERATORS = keep; }
    }

    [Fact]
    public void QuickRepliesAreSavedAsTheSitesPublicSetAndAnIncompleteOneIsRefused()
    {
        var sys = new FrmJSAPI_Sys();
        var set = "{'ispublic':'1','lang':'cn','data':[{'id':1,'title':'Greetings','parentid':0,'modifiers':'','keys':'','html':'','level':0}," +
                  "{'id':2,'title':'Hello','parentid':1,'modifiers':'Ctrl','keys':'H','html':'Hello, how can I help?','level':1}]}";
        Assert.Null(sys.SysSetQuickReply(Args("Sys_SetQuickReply", set)));   // saved: the page hears of it through EllaTec (set_quick)
        var saved = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(site.Data, "syvono_quick.json")))["12345678"]["public"];
        Assert.Equal("2\tHello\t1\t\tCtrl\tH\tHello%2c+how+can+I+help%3f\t1", (string)saved[1]);
        var refused = Data(sys.SysSetQuickReply(Args("Sys_SetQuickReply", "{'ispublic':'0','lang':'cn','data':[{'id':1,'title':'no html'}]}")), "SysSetQuickReplyErrCallBack");
        Assert.False((bool)refused["success"]);
    }

    [Fact]
    public void IpListEntriesAreKeptLocallyFoundBySearchAndABadAddressIsRefused()
    {
        OwnSite();
        try
        {
            var sys = new FrmJSAPI_Sys();
            string Add(string ip3, string ip4, string from) => sys.SysGetConfigAddress(Args("Sys_GetConfigAddress",
                "{'type':'add','language':'cn','tbSearch':'','ip3':'" + ip3 + "','ip4':'" + ip4 + "','ipfrom1':'" + from + "','ipfrom2':'Beijing','lng':'cn'}"), null);
            Assert.True((bool)Data(Add("10.0.0.1", "10.0.0.255", "Office"), "SysConfigAddressAddCallBack")["success"]);
            Assert.True((bool)Data(Add("192.168.1.1", "192.168.1.9", "Lab"), "SysConfigAddressAddCallBack")["success"]);
            Assert.False((bool)Data(Add("not-an-ip", "1.2.3.4", "x"), "SysConfigAddressAddCallBack")["success"]);
            var found = Data(sys.SysGetConfigAddress(Args("Sys_GetConfigAddress", "{'type':'load','language':'cn','tbSearch':'Lab','dpage':'1','zrows':'10'}"), null), "SysConfigAddressCallBack");
            Assert.Equal("3232235777", (string)((JArray)found["data"]).Single()["ip"]);   // 192.168.1.1 as a number
        }
        finally { site.Apply(); }
    }

    [Fact]
    public void DownloadedLoginsAreFoundByTheLogSearchOfTheirDays()
    {
        OwnSite();
        try
        {
            // a batch as the login-log download inflates it: oname ip ipfrom1 ipfrom2 ticks actkind [operator ...]
            var at = new DateTime(2026, 12, 3, 9, 30, 0);
            var batch = "kf1 10.0.0.7 Beijing Office " + at.Ticks + " 1\n" +
                        "kf1 10.0.0.7 Beijing Office " + at.AddHours(8).Ticks + " 5 admin\n" +
                        "admin 10.0.0.8 Beijing Lab " + at.AddMonths(1).Ticks + " 4\n";
            Assert.Equal("ok", Log.savelogins(new MemoryStream(Encoding.UTF8.GetBytes(batch))));
            var day = Log.SearchLocal1(at.Date, at.Date.AddDays(1), "", "");
            Assert.Equal(new[] { "kf1" }, ((JArray)day["name"]).Select(n => (string)n));   // the logins of that day only
            Assert.Equal(new[] { "上线（登录）", "强制下线（操作员：admin)" }, ((JArray)day["dal"]).Select(d => (string)d["actkind"]));
        }
        finally { site.Apply(); }
    }

    [Fact]
    public void LandingPageIsSavedReadBackAndOneWithoutItsSiteIsRefused()
    {
        var keep = SystemPara.Landingpage_URL;
        SystemPara.Landingpage_URL = SystemPara.Point_URL;   // the server stand-in
        try
        {
            var dialog = new FrmJSAPI_Dialog();
            Assert.Equal(0, (int)Data(dialog.SetLandingPageInfo(Args("dialog_SetLandingPageInfo", "{'LRID':'ABC12345678','title':'Spring sale'}")), "SelfEditPassCallBack")["code"]);
            var got = Data(dialog.GetLandingPageInfo(Args("dialog_GetLandingPageInfo", "")), "GelfEditPassCallBack");
            Assert.Equal("Spring sale", (string)JObject.Parse((string)got["data"])["title"]);
            Assert.Equal(1, (int)Data(dialog.SetLandingPageInfo(Args("dialog_SetLandingPageInfo", "{'title':'no site'}")), "SelfEditPassCallBack")["code"]);
        }
        finally { SystemPara.Landingpage_URL = keep; }
    }
}
