using System.Linq;
using System.Threading;
using DorreBex.Code;
using Newtonsoft.Json.Linq;
using Xunit;

[Collection("Center")]
public class CenterTests
{
    readonly Center c;
    public CenterTests(Center center) { c = center; }

    static void Succeeded(System.Tuple<JObject, JToken> callback) => Assert.True((bool)callback.Item1["#1770"], callback.Item1.ToString());

    [Fact]
    public void IdentityTellsAdminAndSharedEdition()
    {
        AsApplication.IsAdmin = true;
        AsApplication.MainAppVersion = "2025.1.3";
        Assert.True(c.Call("#3432").BoolValue);
        Assert.True(c.Call("#3450").BoolValue);
        Assert.Equal("DorreBexEx", AsApplication.LRDataName);

        AsApplication.MainAppVersion = "2024.9";
        Assert.False(c.Call("#3450").BoolValue);
    }

    [Fact]
    public void OperatorListFromEllaTecSkipsBlanksAndRepeats()
    {
        c.Message("frmSetOperatorList", JObject.Parse("{success:true,data:['alice','bob','','alice','carol']}"));
        Assert.Equal(new[] { "alice", "bob", "carol" }, AsApplication.CacheOperatorList.GetList().Select(o => o.Oname));

        // a failed or empty list keeps the operators
        c.Message("frmSetOperatorList", JObject.Parse("{success:false,data:['dave']}"));
        c.Message("frmSetOperatorList", JObject.Parse("{success:true,data:[]}"));
        Assert.Equal(3, AsApplication.CacheOperatorList.GetList().Count);
    }

    [Fact]
    public void OperatorsAreBoundFromTheServerAndUnbound()
    {
        c.Message("frmSetOperatorList", JObject.Parse("{success:true,data:['alice','bob','carol']}"));
        int at = c.LogLines;
        c.Call("#3482");
        var list = c.Callback("#14642", at);
        Assert.True((bool)list.Item1["#1770"]);
        // every cached operator comes back; zed, whom the cache lacks, is left out
        Assert.Equal(new[] { "alice", "bob", "carol" }, list.Item2.Select(o => (string)o["oname"]));
        Assert.Equal("oa", (string)list.Item2[0]["openId"]);

        var bound = JArray.Parse(c.Call("#3530").StringValue);
        Assert.Equal(new[] { "alice", "bob" }, bound.Select(o => (string)o["oname"]));

        at = c.LogLines;
        c.Call("#3606", "b1");
        Succeeded(c.Callback("#14748", at));
        Assert.Equal("", AsApplication.CacheOperatorList.GetItem(o => o.Oname == "alice").OpenId);
        Assert.DoesNotContain(c.Stored("dorrebex_operators"), o => (string)o["#6606"] == "b1");

        at = c.LogLines;
        c.Call("#3606", "nobody");
        var refused = c.Callback("#14748", at).Item1;
        Assert.False((bool)refused["#1770"]);
        Assert.Equal("no binding nobody", (string)refused["#5172"]);
    }

    [Fact]
    public void BindQrcodeIsPolledUntilScanned()
    {
        int at = c.LogLines;
        c.Call("#3624", "carol");
        var code = c.Callback("#14806", at).Item2;
        var item = AsApplication.CacheQrcodeStateList.GetItem(q => q.ID == (string)code["#6606"]);
        Assert.Equal("carol", item.bindOname);
        Assert.Equal(0, item.State);

        // the operator scans: the server's state turns 1, and the 3-second poll tells the page
        var codes = c.Stored("dorrebex_qrcodes");
        codes.First(q => (string)q["id"] == item.ID)["state"] = 1;
        System.IO.File.WriteAllText(System.IO.Path.Combine(c.Data, "dorrebex_qrcodes.json"), codes.ToString());
        for (int i = 0; i < 80 && item.State == 0; i++) Thread.Sleep(100);
        Assert.Equal(1, item.State);
    }

    [Fact]
    public void NoticeSettingIsSavedLoggedAndReadBackWithKnownOperators()
    {
        c.Message("frmSetOperatorList", JObject.Parse("{success:true,data:['alice','bob','carol']}"));
        int at = c.LogLines;
        c.Call("#3692", "Editor_LeaveElectricSubmit", "alice,ghost,bob", "1", true);
        Succeeded(c.Callback("#15232", at));
        var entry = c.Stored("dorrebex_operationlogs").Last();
        Assert.Equal("1016030", (string)entry["opercontent"]);
        Assert.Equal("客服IDagent1在对话设置_留电提醒中进行操作", (string)entry["remarks"]);

        at = c.LogLines;
        c.Call("#3646", "Editor_LeaveElectricSubmit");
        var setting = (JObject)c.Callback("#15094", at).Item2;
        Assert.Equal("alice,ghost,bob", (string)setting["#14908"]);
        Assert.Equal(new[] { "alice", "bob" }, JArray.Parse((string)setting["#1788"]).Select(o => (string)o["oname"]));
        Assert.True((bool)setting["#14936"]);
    }

    [Fact]
    public void UnknownNoticeIdIsSavedButNotLogged()
    {
        int logs = c.Stored("dorrebex_operationlogs").Count;
        int at = c.LogLines;
        c.Call("#3692", "NoSuchNotice", "alice", "1");
        Succeeded(c.Callback("#15232", at));   // the log entry would be posted before this callback
        Assert.Equal(logs, c.Stored("dorrebex_operationlogs").Count);
    }

    [Fact]
    public void WebhookRobotsAreAddedListedUpdatedTestedAndDeleted()
    {
        int at = c.LogLines;
        c.Call("#3850", "{RobotType:1,RobotName:'ops',WebHookUrl:'https://hook.example/1'}");
        Succeeded(c.Callback("#5186", at));
        Assert.Equal("1016029", (string)c.Stored("dorrebex_operationlogs").Last()["opercontent"]);

        at = c.LogLines;
        c.Call("#3850", "{RobotType:2,RobotName:'no url',WebHookUrl:''}");
        var refused = c.Callback("#5186", at).Item1;
        Assert.False((bool)refused["#1770"]);
        Assert.Equal("#4224robot name and webhook URL are required", (string)refused["#5172"]);

        at = c.LogLines;
        c.Call("#3816");
        var robot = (JObject)c.Callback("#4028", at).Item2.Single(r => (string)r["RobotName"] == "ops");
        Assert.Single(JArray.Parse(c.Call("#3564", 1).StringValue), r => (string)r["robotName"] == "ops");
        Assert.Empty(JArray.Parse(c.Call("#3564", 2).StringValue));

        robot["RobotName"] = "ops2";
        at = c.LogLines;
        c.Call("#3876", robot.ToString());
        Succeeded(c.Callback("#5186", at));

        at = c.LogLines;
        c.Call("#3940", robot.ToString());
        Succeeded(c.Callback("#5230", at));
        robot["WebHookUrl"] = "ftp://hook";
        at = c.LogLines;
        c.Call("#3940", robot.ToString());
        Assert.False((bool)c.Callback("#5230", at).Item1["#1770"]);

        at = c.LogLines;
        c.Call("#3908", robot.ToString());
        Succeeded(c.Callback("#5186", at));
        at = c.LogLines;
        c.Call("#3816");
        Assert.DoesNotContain(c.Callback("#4028", at).Item2, r => (string)r["ID"] == (string)robot["ID"]);
        Assert.True(AsApplication.CacheWebHookList.GetItem(r => r.ID == (string)robot["ID"]).IsDeleted);
    }
}
