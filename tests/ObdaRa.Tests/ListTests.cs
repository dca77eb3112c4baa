using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>The customer list and a chat tab read back what the sync put into the local databases.</summary>
[Collection("site")]
public class ListTests
{
    readonly Site site;
    public ListTests(Site site) { this.site = site; }

    static JObject Arg(string call) => JObject.Parse(call.Substring(0, call.LastIndexOf(')')));

    static string Json(object o) => "\"" + HttpUtility.JavaScriptStringEncode(JObject.FromObject(o).ToString(Newtonsoft.Json.Formatting.None)) + "\"";

    /// <summary>un_getCustomerList after a sync, for one city (tbcustomer.guishu) and one keyword.</summary>
    JObject List(string cityCode, string keyword, bool syncData = false)
    {
        var request = new
        {
            pageIndex = 1, pageSize = 10, keyword, cityCode, syncData,
            param = new { var = new { managerCityOrRegion = "", unitName = "", comment = "", nickName = "", cusPhone = "", wechatID = "", cusType = "", friendCount = "", cusCreateTime = "", addCusTime = "" } }
        };
        var at = syncData ? site.Sync(() => site.Page("TelneFenClientManger.un_getCustomerList(" + Json(request) + ")")) : site.Page("TelneFenClientManger.un_getCustomerList(" + Json(request) + ")");
        var back = Arg(site.WaitFor(at, "main> KFCommon.BackInfo(", 60));
        Assert.Equal("1", (string)back["isSucess"]);
        return back;
    }

    [Fact]
    public void TheCustomerListHoldsTheCustomersOfTheCityThatMatchTheKeyword()
    {
        List("440100", "", true);   // synced
        var city = List("440100", "");
        Assert.Equal(new[] { "c1" }, JArray.Parse((string)city["tableData"]).Select(c => (string)c["id"]));
        Assert.Equal(1, (int)city["totalCount"]);
        Assert.Equal("[]", (string)List("440100", "Bob")["tableData"]);   // Bob lives in another city
        Assert.Equal(new[] { "c2" }, JArray.Parse((string)List("440300", "Bo")["tableData"]).Select(c => (string)c["id"]));   // nickname
    }

    [Fact]
    public void AChatTabListsTheMessagesAndMarksTheAgentsOnes()
    {
        List("440100", "", true);   // synced
        var at = site.Page("TelneFenClientManger.GetCustomerChatTab(" + Json(new { lyid = "", customerid = "c1" }) + ")");
        var tab = Arg(site.WaitFor(at, "main> callback("));
        Assert.Equal("True", (string)tab["ok"]);
        var list = JArray.Parse((string)tab["list"]);
        Assert.Equal(new[] { "hi", "hello" }, list.Select(m => (string)m["content"]));   // newest first
        Assert.Equal("-kf01", (string)list[0]["name"]);   // the agent's (msgsource 1) gets the account name in front; no account name is cached
        Assert.Equal("Alice", (string)JArray.Parse((string)tab["custinfo"])[0]["nickname"]);
    }
}
