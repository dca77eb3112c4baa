using System;
using System.Diagnostics;
using System.IO;
using System.Web;
using Newtonsoft.Json.Linq;
using ObdaRa.Code;
using Xunit;

/// <summary>The program started from its Main with the start argument made by its own encoder.</summary>
[Collection("site")]
public class StartTests
{
    readonly Site site;
    public StartTests(Site site) { this.site = site; }

    [Fact]
    public void StartedFromMainTheLicenceCheckRefusesTheServerJobs()
    {
        var start = new JObject
        {
            ["SiteID"] = "s1001", ["UserID"] = "u1", ["SN"] = "sn1", ["SendAppid"] = "0", ["IsAdmin"] = true,
            ["MainServerHost"] = site.Host, ["ArchivesHost"] = site.Host,
            ["AuthInfo"] = new JObject { ["IsAuth"] = true, ["AuthMaxTime"] = "2099-01-01 00:00:00" }.ToString()
        };
        var arg = MyPoint.EnString(HttpUtility.UrlEncode(start.ToString()), StaticConst.LrStaticConst.EncryptKey);
        var script = Path.Combine(site.Data, "start.script");
        var log = Path.Combine(site.Data, "start.log");
        File.WriteAllLines(script, new[]
        {
            "TelneFenClientManger.UpdateChatMessage(\"2020-03-01 10:00:00\")",
            "TelneFenClientManger.un_addApp(\"{\\\"AppName\\\":\\\"a\\\"}\")",
            "wait 1500"
        });
        var info = new ProcessStartInfo("mono", "\"" + Path.Combine(site.Bin, "ObdaRa.exe") + "\" Auth " + arg) { UseShellExecute = false };
        info.EnvironmentVariables["HTMLUI_SCRIPT"] = script;
        info.EnvironmentVariables["HTMLUI_LOG"] = log;
        info.EnvironmentVariables["HTMLUI_EXIT"] = "1";
        info.EnvironmentVariables["HOME"] = site.Data;   // the program's local data under Documents
        using (var program = Process.Start(info))
            Assert.True(program.WaitForExit(60000));
        var text = File.ReadAllText(log);
        Assert.Contains("return> \"2020-03-03 10:00:00\"", text);   // 48 hours later
        Assert.Contains("FromCsharpEvent({\"Code\":-2,\"Info\":\"软件未授权\"", text);   // the server said not licensed
    }
}
