using System;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using ObdaRa;
using ObdaRa.Code;
using Xunit;

/// <summary>The page jobs, called on the program's form as the page calls them (TelneFenClientManger.*).</summary>
[Collection("site")]
public class JobTests
{
    readonly Site site;
    public JobTests(Site site) { this.site = site; }

    /// <summary>The argument of a page call such as FromCsharpEvent({...}).</summary>
    static JObject Arg(string call) => JObject.Parse(call.Substring(0, call.LastIndexOf(')')));

    static string Json(object o) => "\"" + HttpUtility.JavaScriptStringEncode(JObject.FromObject(o).ToString(Newtonsoft.Json.Formatting.None)) + "\"";

    [Fact]
    public void AppVersionsAreAddedAndAnUnknownOneIsNotDeleted()
    {
        var at = site.Page("TelneFenClientManger.un_addApp(" + Json(new { AppName = "客服工具", Version = "1.19.7" }) + ")");
        var added = Arg(site.WaitFor(at, "main> FromCsharpEvent("));
        Assert.Equal(0, (int)added["Code"]);
        var appId = (string)JObject.Parse((string)added["Info"])["AppID"];

        at = site.Page("TelneFenClientManger.un_deleteApp(\"999\")");
        var missing = Arg(site.WaitFor(at, "main> FromCsharpEvent("));
        Assert.Equal(1, (int)missing["Code"]);
        Assert.Equal("记录不存在", (string)missing["Info"]);

        at = site.Page("TelneFenClientManger.un_deleteApp(\"" + appId + "\")");
        Assert.Equal(0, (int)Arg(site.WaitFor(at, "main> FromCsharpEvent("))["Code"]);
    }

    [Fact]
    public void TheLicenceTokenCheckAnswersNotAuthorised()
    {
        var at = site.Page("TelneFenClientManger.un_authIsOK(\"token-1\")");
        var answer = Arg(site.WaitFor(at, "main> FromCsharpEvent("));
        Assert.True((bool)answer["status"]);    // the server answered
        Assert.False((bool)answer["auth"]);     // and refused
    }

    [Fact]
    public void ServiceAccountsAreAddedAndOneWithoutItsNameIsRefused()
    {
        var at = site.Page("TelneFenClientManger.un_addKFAccount(" + Json(new { kfaccount = "kf02", data = "售前", model = "https://work.weixin.example/kf" }) + ")");
        var added = Arg(site.WaitFor(at, "main> FromCsharpEvent("));
        Assert.True((bool)added["status"]);

        at = site.Page("TelneFenClientManger.un_addKFAccount(" + Json(new { kfaccount = "", data = "x" }) + ")");
        var refused = Arg(site.WaitFor(at, "main> FromCsharpEvent("));
        Assert.False((bool)refused["status"]);
        Assert.Equal("客服账号不能为空", (string)refused["msg"]);

        at = site.Page("TelneFenClientManger.un_getKFAccountUrl(" + Json(new { id = "1" }) + ")");
        var link = Arg(site.WaitFor(at, "main> FromCsharpEvent("));
        Assert.Equal("https://work.weixin.example/kfid/kf01", (string)link["data"]["url"]);
    }

    [Fact]
    public void CustomersChatsAndMessagesAreSyncedIntoTheLocalDatabases()
    {
        var request = new
        {
            pageIndex = 1, pageSize = 10, keyword = "", cityCode = "440100", syncData = true,
            param = new { var = new { managerCityOrRegion = "", unitName = "", comment = "", nickName = "", cusPhone = "", wechatID = "", cusType = "", friendCount = "", cusCreateTime = "", addCusTime = "" } }
        };
        var at = site.Sync(() => site.Page("TelneFenClientManger.un_getCustomerList(" + Json(request) + ")"));   // once for all tests
        var back = Arg(site.WaitFor(at, "main> KFCommon.BackInfo(", 60));
        Assert.Equal("1", (string)back["isSucess"]);
        site.WaitFor(at, "main> showSyncMsg('数据同步结束')");   // the last progress line

        int total;
        var customers = DP_tbcustomer.Instance().GetDBPageList(1, 10, "", "id", out total);
        Assert.Equal(new[] { "c1", "c2" }, customers.AsEnumerable().Select(r => r.Field<string>("id")));   // not the other site's
        Assert.Equal(new[] { "chat1" }, DP_tbchat.Instance().GetChatIdsByCustomerId("c1"));
        var messages = DP_tbchatmessage.Instance().GetChatMessageByChatIds(new[] { "chat1" }.ToList());
        Assert.Equal(new[] { "hi", "hello" }, messages.AsEnumerable().Select(r => r.Field<string>("content")));   // newest first

        // a synced customer's chat tab: Bob has no chat yet, his record comes with it
        at = site.Page("TelneFenClientManger.GetCustomerChatTab(" + Json(new { lyid = "", customerid = "c2" }) + ")");
        var tab = Arg(site.WaitFor(at, "main> callback("));
        Assert.Equal("True", (string)tab["ok"]);
        Assert.Equal("[]", (string)tab["list"]);
        Assert.Equal("Bob", (string)JArray.Parse((string)tab["custinfo"])[0]["nickname"]);
    }

    [Fact]
    public void AnArchiveIsSavedOnTheArchiveAndTheMainServer()
    {
        var at = site.Page("TelneFenClientManger.UpdateCustomerInfo(" + Json(new { id = "c1", ID = "c1", Name = "Alice", Mobile = "13800000000", urls = "u" }) + ")");
        var saved = Arg(site.WaitFor(at, "main> saveUserinfoResult("));
        Assert.True((bool)saved["ret"]);
        Assert.Equal("kf_c1", (string)JArray.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(site.Data, "server", "kf_archives.json")))[0]["VisitorID"]);
        Assert.Equal("Alice", (string)JArray.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(site.Data, "server", "kf_customerinfo.json")))[0]["user_name"]);
    }

    [Fact]
    public void TheOpeningGreetingIsSavedAndReadBack()
    {
        var at = site.Page("TelneFenClientManger.UpdateKaiChangBai(" + Json(new { content = "您好，请问有什么可以帮您？" }) + ")");
        Assert.True((bool)Arg(site.WaitFor(at, "main> uptateKaiChangBaiResult("))["ret"]);

        at = site.Page("TelneFenClientManger.GetKaiChangBaiAsync()");
        var read = Arg(site.WaitFor(at, "main> FromCsharpEvent("));
        Assert.Equal("您好，请问有什么可以帮您？", (string)JObject.Parse((string)read["Info"])["content"]);
    }

    [Fact]
    public void AReturnVisitIsRecordedAndListed()
    {
        // an empty visitorsId starts a visit, a given one asks for the visitor's records
        var at = site.Page("TelneFenClientManger.HuiFangRecordAsync(" + Json(new { visitorsId = "", content = "回访一次" }) + ")");
        Assert.Equal(0, (int)Arg(site.WaitFor(at, "main> FromCsharpEvent("))["Code"]);
        at = site.Page("TelneFenClientManger.HuiFang(" + Json(new { visitorsId = "v7", content = "第二次回访" }) + ")");
        Assert.True((bool)Arg(site.WaitFor(at, "main> huiFangResult("))["ret"]);

        at = site.Page("TelneFenClientManger.HuiFangRecord(" + Json(new { visitorsId = "v7" }) + ")");
        var records = Arg(site.WaitFor(at, "main> huifangRecordResult("));
        Assert.Equal("第二次回访", (string)records["cuteMessage"]);
        Assert.Single((JArray)records["historyVisitingRecords"]);
    }

    [Fact]
    public void SavingAFileWithoutItsAddressOpensNoDialog()
    {
        var at = site.Page("SaveFile(\"\")");
        Assert.Equal("\"false\"", site.WaitFor(at, "return> "));
    }

    [Fact]
    public void TheHostClientsOperatorListIsTaken()
    {
        var inner = new JObject { ["callend"] = "response", ["data"] = new JObject { ["operators"] = "[{\"id\":\"1\",\"name\":\"kf1\"}]" }.ToString() };
        var outer = new JObject { ["data"] = inner.ToString() };
        var cds = new ImportFromDLL.COPYDATASTRUCT { lpData = MyPoint.EnString(HttpUtility.UrlEncode(outer.ToString()), "YOUR_DECRYPT_KEY") };
        var p = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
        try
        {
            Marshal.StructureToPtr(cds, p, false);
            var m = Message.Create(site.Form.Handle, 74, IntPtr.Zero, p);
            typeof(frmMain).GetMethod("WndProc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(site.Form, new object[] { m });
        }
        finally { Marshal.FreeHGlobal(p); }
        Assert.Equal("kf1", (string)AsApplication.Config.Operators[0]["name"]);
    }
}
