using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalneZo;

/// <summary>MisaTo.41/.40 (channel settings): the robot template series (Baidu robot, landing pages) and the voice scripts of
/// the private/public categories post to the channel servers (the server stand-in, file zalnezo_robot: one object a robot id);
/// the ShenMa switches and the private/public categories send their data in headers (file zalnezo_channel: one object an app data name).</summary>
[Collection("page")]
public class MisaToRobotTests
{
    static Page Open()
    {
        var page = new Page();
        SystemPara.BdToBriretro_URL = SystemPara.WTBotUrl + "bd/";
        SystemPara.LandingBriretro_URL = SystemPara.WTBotUrl + "ldy/";
        SystemPara.ShenMa_URL = SystemPara.WTBotUrl + "shenma/";
        PublicData.Instance.APPName = "";
        return page;
    }

    /// <summary>One robot's data on the server stand-in once it satisfies the condition (the calls run on pool threads).</summary>
    static JObject Robot(Page page, string robot, Func<JObject, bool> ready, string name = "zalnezo_robot")
    {
        var file = Path.Combine(page.Data, name + ".json");
        JObject found = null;
        for (int i = 0; i < 100; i++)
        {
            if (File.Exists(file))
            {
                string text;
                using (var r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))) text = r.ReadToEnd();
                try { found = JObject.Parse(text)[robot] as JObject; } catch (Newtonsoft.Json.JsonException) { found = null; }
                if (found != null && ready(found)) return found;
            }
            Thread.Sleep(50);
        }
        return found;
    }

    [Fact]
    public void TheTemplateSeriesOfTheRobotTheCallNamesIsChanged()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#16494(\"{\\\"type\\\":\\\"series2\\\",\\\"robotid\\\":\\\"r7\\\"}\")");
            page.Form.Call("MisaTo.#16550(\"{\\\"type\\\":\\\"ldy3\\\",\\\"robotid\\\":\\\"r7\\\"}\")");
            var robot = Robot(page, "r7", o => o["series"] != null && o["seriesLdy"] != null);
            Assert.Equal("series2", (string)robot["series"]);
            Assert.Equal("ldy3", (string)robot["seriesLdy"]);
        }
    }

    [Fact]
    public void VoiceScriptCallsPostTheSitesRobotAndAnEmptyArgumentIsDropped()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#17730(\"\")");
            page.Form.Call("MisaTo.#17216(\"{\\\"id\\\":\\\"v1\\\"}\")");
            var robot = Robot(page, "ZLZ12345678", o => o["voiceEdited"] != null);
            Assert.Equal(13, ((string)robot["voiceEdited"]).Length);
            Assert.Null(robot["voiceDeleted"]);
        }
    }

    [Fact]
    public void TheLrEditionSendsNothing()
    {
        using (var page = Open())
        {
            PublicData.Instance.APPName = "xlr";
            page.Form.Call("MisaTo.#16494(\"{\\\"type\\\":\\\"series2\\\",\\\"robotid\\\":\\\"r7\\\"}\")");
            page.Form.Call("MisaTo.#17730(\"v1\")");
            PublicData.Instance.APPName = "";
            Thread.Sleep(500);
            Assert.False(File.Exists(Path.Combine(page.Data, "zalnezo_robot.json")));
        }
    }

    [Fact]
    public void ShenMaSwitchesAreSavedUnderTheAppDataName()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#15898(\"{\\\"open\\\":1}\")");
            page.Form.Call("MisaTo.#16062(\"{\\\"open\\\":2}\")");
            var app = Robot(page, PublicData.Instance.LRDataName, o => o["shenmaSwitch"] != null && o["shenmaSwitchNew"] != null, "zalnezo_channel");
            Assert.Equal("{\"open\":1}", (string)app["shenmaSwitch"]);
            Assert.Equal("{\"open\":2}", (string)app["shenmaSwitchNew"]);
        }
    }

    [Fact]
    public void PrivatePublicCategoriesGoWithoutTheirLogFieldAndTheirDeleteNamesTheRobot()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#16128(\"{\\\"私有板块划分\\\":\\\"x\\\",\\\"a\\\":1}\")");
            page.Form.Call("MisaTo.#8392(\"c1\")");
            var app = Robot(page, PublicData.Instance.LRDataName, o => o["privatePublicCategories"] != null, "zalnezo_channel");
            Assert.Equal("{\"a\":1}", (string)app["privatePublicCategories"]);
            Assert.NotNull(Robot(page, "ZLZ12345678", o => o["categoryDeleted"] != null)["categoryDeleted"]);
        }
    }
}
