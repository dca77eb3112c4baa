using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using BrariRel.Codes;
using BrariRel.Codes.Common;
using Xunit;

// Main runs in one process for all tests: they take turns.
[CollectionDefinition("Main", DisableParallelization = true)]
public class MainCollection { }

[Collection("Main")]
public class StartTests
{
    /// <summary>A link as the system makes it: the JSON URL-encoded, then encoded with LrPoint and the link key.</summary>
    static string Link(string json) => LrPoint.EnString(HttpUtility.UrlEncode(json), "<LINK_KEY>");

    /// <summary>
    /// Runs Program.Main on a UI thread with the page stand-in closing the window after its script; a message box
    /// that Main shows is closed too, and its title is returned.
    /// </summary>
    static string RunMain(params string[] args)
    {
        var script = Path.GetTempFileName();
        File.WriteAllText(script, "wait 50\n");
        Environment.SetEnvironmentVariable("HTMLUI_SCRIPT", script);
        Environment.SetEnvironmentVariable("HTMLUI_EXIT", "1");
        string shownBox = null;
        var main = typeof(AsApplication).Assembly.EntryPoint;
        var ui = new Thread(() => main.Invoke(null, new object[] { args }));
        ui.SetApartmentState(ApartmentState.STA);
        ui.Start();
        while (!ui.Join(100))
        {
            var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "提示");
            if (box != null)
            {
                shownBox = box.Text;
                box.BeginInvoke((Action)box.Close);
            }
        }
        return shownBox;
    }

    [Fact]
    public void ValidLinkOpensTheWindowAndPairsIdsWithVisitorTypes()
    {
        var box = RunMain("lr_link", Link("{\"SendAppid\":\"201,202,201\",\"Siteid\":\"5001\",\"Userid\":\"agent1\",\"SN\":\"SN-1\",\"Host\":\"\",\"Visitors\":\"%E6%96%B0%E5%AE%A2,%E8%80%81%E5%AE%A2,x\"}"));

        Assert.Null(box);
        Assert.Equal("5001", AsApplication.Siteid);
        Assert.Equal("agent1", AsApplication.Userid);
        Assert.Equal("新客", AsApplication.DicVisitorType["201"]);   // a repeated id keeps its first type
        Assert.Equal("老客", AsApplication.DicVisitorType["202"]);
    }

    [Fact]
    public void LinkWithoutUseridIsRefusedWithTheParameterMessage()
    {
        var box = RunMain("lr_link", Link("{\"SendAppid\":\"301\",\"Siteid\":\"5001\",\"Userid\":\"\",\"Visitors\":\"a\"}"));

        Assert.Equal("提示", box);
        var log = File.ReadAllText(AsApplication.LocalDataPath + @"\ErrorLog.log");   // as ErrorLog names it
        Assert.Contains("解析启动参数时出现异常\r\n参数错误", log);
    }

    [Fact]
    public void IdAndVisitorListsOfDifferentLengthStoreNoPairs()
    {
        RunMain("lr_link", Link("{\"SendAppid\":\"401,402\",\"Siteid\":\"5001\",\"Userid\":\"agent1\",\"Visitors\":\"a\"}"));

        Assert.Equal("401,402", AsApplication.SendAppid);
        Assert.False(AsApplication.DicVisitorType.ContainsKey("401"));
    }

    [Fact]
    public void AStartWithoutTheLinkWordIsRefused()
    {
        AsApplication.Siteid = null;
        var box = RunMain("open", Link("{\"SendAppid\":\"501\",\"Siteid\":\"5002\",\"Userid\":\"agent1\"}"));

        Assert.Equal("提示", box);
        Assert.Null(AsApplication.Siteid);
    }
}
