using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;
using SyvoNo;
using Xunit;

/// <summary>The page jobs as GetData dispatches them (its targets take the page arguments, command first).</summary>
[Collection("site")]
public class JobTests
{
    readonly Site site;
    public JobTests(Site site) { this.site = site; }

    static List<string> Args(params string[] a) => new List<string>(a);

    /// <summary>The data part of a handler's RecordResult ({method, data}).</summary>
    static JObject Data(string result, string method)
    {
        var r = JObject.Parse(result);
        Assert.Equal(method, (string)r["method"]);
        return JObject.Parse((string)r["data"]);
    }

    [Fact]
    public void StartDataFromTheLauncherJson()
    {
        var json = "{'siteid':'abc99','userid':'u','isadmin':'1','lrdata':'d','host':'h/','webShowHost':'w','lrstartpath':'p','sn':'s'," +
                   "'lng':'','sitepv':'5','cdn':'1','isyiaitaouser':'1','operatorpurview':'7','sendappid':'9','wxverify_appid':'a'," +
                   "'swt_internal_server':'i','swt_wxverify_server_host':'x','accountsn':'as','accountuserid':'au','isforcewxbind':'0'," +
                   "'kfverison':'k','ismoresite':'true','pagetype':'big','swt_archives_server_host':'r','swt_securityprotection_host':'q'," +
                   "'userpurview':'3','userpurviewnew':'n','MainAppVersion':'7.10.1','newrobotserverdomain':'bot.test'}";
        var init = typeof(LRPara).Assembly.GetType("SyvoNo.Program").GetMethod("LRParaInit", BindingFlags.NonPublic | BindingFlags.Static);
        try
        {
            init.Invoke(null, new object[] { json });
            Assert.Equal("ABC99", LRPara.SITEID);
            Assert.Equal("cn", LRPara.LNG);   // an empty lng falls back to cn
            Assert.True(LRPara.CDNHTTP && LRPara.ISBRILADORUSER && LRPara.ISMORESITE);
            Assert.Equal(9, LRPara.SWT_APPID);
            Assert.Equal("LR_Fans_Data", LRPara.LRDataName);   // a 7.10 main client
            Assert.Equal("https://bot.test/", SystemPara.RobotSettings_URL);
            // a missing key stops the start
            var e = Assert.Throws<TargetInvocationException>(() => init.Invoke(null, new object[] { "{'siteid':'x'}" }));
            Assert.IsType<NullReferenceException>(e.InnerException);
        }
        finally { site.Apply(); }
    }

    [Fact]
    public void SiteChatParametersAreSavedAndReadBack()
    {
        var para = new FrmJSAPI_Para();
        var saved = Data(para.ParaSetSettings(Args("Para_SetSettings", "{'chatwin_title_share':'Hello%20World','autoinvite_share':'1'}")), "ParaSetSettingsCallBack");
        Assert.Equal(0, (int)saved["res"]["code"]);
        var read = Data(para.ParaGetSettings(Args("Para_GetSettings", "chatwin_title_share|autoinvite_share|unknown_share")), "ParaGetSettingsCallBack");
        Assert.Equal(0, (int)read["code"]);
        Assert.Equal("Hello World", (string)read["settings"]["chatwin_title_share"]);   // the page's URL-encoding is undone
        Assert.Null(read["settings"]["unknown_share"]);
    }

    [Fact]
    public void PageTitlesAreSavedAndAnEntryWithoutItsNameIsRefused()
    {
        var para = new FrmJSAPI_Para();
        Assert.Equal(0, (int)Data(para.ParaSetPageTitle(Args("Para_SetPageTitle", "www.a.com/home|Home#www.a.com/buy|Buy")), "ParaSetPageTitleCallBack")["code"]);
        var titles = Data(para.ParaGetPageTitle(Args("Para_GetPageTitle", "")), "ParaGetPageTitleCallBack");
        Assert.Equal(new[] { "Home", "Buy" }, ((JArray)titles["data"]).Select(t => (string)t["name"]));
        Assert.Equal(5, (int)Data(para.ParaSetPageTitle(Args("Para_SetPageTitle", "www.a.com/nameless")), "ParaSetPageTitleCallBack")["code"]);
    }

    [Fact]
    public void OperatorsLoadAndOnlyAKnownOperatorCanBeLoggedOut()
    {
        var sys = new FrmJSAPI_Sys();
        var operators = Data(sys.SysGetOperstor(Args("Sys_GetOperstor", "1")), "SysGetOperstorCallBack");
        Assert.Equal(new[] { "admin", "kf1" }, ((JArray)operators["obj"]["operator"]).Select(o => (string)o["name"]));
        Assert.True((bool)Data(sys.SysExitUser(Args("Sys_ExitUser", "kf1")), "SysExitUserCallBack")["success"]);
        Assert.False((bool)Data(sys.SysExitUser(Args("Sys_ExitUser", "nobody")), "SysExitUserCallBack")["success"]);
        Assert.Contains("kf1", File.ReadAllText(Path.Combine(site.Data, "syvono_logouts.json")));
    }

    [Fact]
    public void SitePermissionIsTheSiteValueMaskedByTheAskedBit()
    {
        var keep = LRPara.SITEPV;
        try
        {
            LRPara.SITEPV = (long)SitePurview.k36 | (long)SitePurview.k2;
            Assert.Equal((long)SitePurview.k36, (long)Data(new FrmJavaScriptAPI_Pub().GetPurview(LRPara.SITEPV, (long)SitePurview.k36), "GetPurviewCallBack")["isqx"]);
            Assert.False(CommonClass.CheckSitePurview(SitePurview.k3));
            LRPara.SITEPV = 0;   // no site value: the built-in default 65467 stands in
            Assert.True(CommonClass.CheckSitePurview(SitePurview.k1));
            Assert.Equal(65467, LRPara.SITEPV);
        }
        finally { LRPara.SITEPV = keep; }
    }

    [Fact]
    public void SearchEngineKeywordsAreSavedAndAWrongListIsRefused()
    {
        var sys = new FrmJSAPI_Sys();
        var set = Data(sys.SysSetEngine(Args("Sys_SetEngine", "[{'UrlName':'Baidu','Url':'www.baidu.com','SearchKey':'wd','ConsumePrice':'1.5','Icons':'b.png'}]")), "SysSetEngineCallBack");
        Assert.Equal("true", (string)set["success"]);
        var got = Data(sys.SysGetEngine(Args("Sys_GetEngine", "")), "SysGetEngineCallBack");
        Assert.Equal("wd", (string)got["keyword"][0]["SearchKey"]);
        Assert.Equal(1.5, (double)got["keyword"][0]["ConsumePrice"]);
        Assert.Equal("false", (string)Data(sys.SysSetEngine(Args("Sys_SetEngine", "{'UrlName':'x'}")), "SysSetEngineCallBack")["success"]);
    }

    [Fact]
    public void EndAllChatsSendsTheProtectionMode()
    {
        var ended = Data(new FrmJSAPI_Para().ParaEndALL(Args("Para_EndALL", "{'fanghu_mode_share':'2'}")), "ParaEndALLCallBack");
        Assert.Equal(0, (int)ended["code"]);
        Assert.Contains("\"mode\": \"2\"", File.ReadAllText(Path.Combine(site.Data, "syvono_endall.json")));
    }
    [Fact]
    public void DaySummaryOfADayAndAWrongDateIsAFailure()
    {
        var para = new FrmJSAPI_Para();
        var day = Data(para.ParaGetDaySummary(Args("Para_GetDaySummary", "2026-12-01")), "ParaGetDaySummaryCallBack");
        Assert.True((bool)day["success"]);
        Assert.Equal(2, ((JArray)day["list"]).Count);
        Assert.False((bool)Data(para.ParaGetDaySummary(Args("Para_GetDaySummary", "01/12/2026")), "ParaGetDaySummaryCallBack")["success"]);
    }

    [Fact]
    public void SecurityPackageIsSavedReadBackAndAnEmptyOneRefused()
    {
        var para = new FrmJSAPI_Para();
        Assert.Equal(0, (int)Data(para.ParaMisaToSecurityData_Set(Args("Para_MisaToSecurityData_Set", "{'trap':'on'}")), "ParaMisaToSecurityDataSetCallBack")["code"]);
        var got = Data(para.ParaMisaToSecurityData_Get(Args("Para_MisaToSecurityData_Get")), "ParaMisaToSecurityDataGetCallBack");
        Assert.Equal("on", (string)got["data"]["trap"]);
        Assert.Equal(5, (int)Data(para.ParaMisaToSecurityData_Set(Args("Para_MisaToSecurityData_Set", "")), "ParaMisaToSecurityDataSetCallBack")["code"]);
    }
    [Fact]
    public void TagsGoToTheirGroupAndARepeatedTagIsRefused()
    {
        var sys = new FrmJSAPI_Sys();
        Assert.True((bool)Data(sys.SysSetTagsGroup(Args("Sys_SetTagsGroup", "{'name':'Intent','type':'1','ordertype':'0'}")), "SysSetTagsGroupCallBack")["success"]);
        var gid = (string)JObject.Parse((string)Data(sys.SysGetTags(Args("Sys_GetTags", "")), "SysGetTagsCallBack")["data"])["taggroup"][0]["gid"];
        var tag = "{'name':'Hot lead','remark':'r','color':'red','gid':'" + gid + "'}";
        Assert.True((bool)Data(sys.SysSetTags(Args("Sys_SetTags", tag)), "SysSetTagsCallBack")["success"]);
        var again = Data(sys.SysSetTags(Args("Sys_SetTags", tag)), "SysSetTagsCallBack");
        Assert.False((bool)again["success"]);
        Assert.Equal("该标签已存在", (string)again["erro"]);
    }
    [Fact]
    public void AccountsAreAddedListedAndARepeatedPhoneIsRefused()
    {
        var para = new FrmJSAPI_Para();
        Assert.True((bool)Data(para.ParaAddUser(Args("Para_AddUser", "{'phone':'13900000001','pwd':'p1','uname':'Li'}")), "ParaAddUserCallBack")["success"]);
        Assert.False((bool)Data(para.ParaAddUser(Args("Para_AddUser", "{'phone':'13900000001','pwd':'p2','uname':'Again'}")), "ParaAddUserCallBack")["success"]);
        var list = JArray.Parse((string)Data(para.ParaGetUser(Args("Para_GetUser", "")), "ParaGetUserCallBack")["data"]["userlist"]);
        Assert.Equal("Li", (string)list.Single()["uname"]);
    }
    [Fact]
    public void ReceiveDomainsAreAddedListedAndADomainListedAlreadyIsRefused()
    {
        var para = new FrmJSAPI_Para();
        Assert.Equal(0, (int)Data(para.ParaAddCustomerRecvDomain(Args("Para_AddCustomerRecvDomain", "shop.a.com#kf1")), "ParaAddCustomerRecvDomainCallBack")["code"]);
        Assert.Equal(6, (int)Data(para.ParaAddCustomerRecvDomain(Args("Para_AddCustomerRecvDomain", "shop.a.com#admin")), "ParaAddCustomerRecvDomainCallBack")["code"]);
        var list = (JArray)Data(para.ParaGetCustomerRecvDomain(Args("Para_GetCustomerRecvDomain", "")), "ParaGetCustomerRecvDomainCallBack")["data"];
        Assert.Equal("shop.a.com", (string)list.Single()["domain"]);
        Assert.Equal("kf1", (string)list.Single()["onames"]);
    }
}
