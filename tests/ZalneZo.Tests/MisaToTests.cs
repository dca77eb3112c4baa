using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalneZo;

/// <summary>MisaTo (channel settings), Baidu channel: the page calls (hidden names, reached as "#n") post to the
/// Baidu channel server (SystemPara.BdToBriretro_URL, the server stand-in here), which keeps the account's data.</summary>
[Collection("page")]
public class MisaToTests
{
    static Page Open()
    {
        var page = new Page();
        SystemPara.BdToBriretro_URL = SystemPara.WTBotUrl + "bd/";
        SystemPara.XHS_URL = SystemPara.WTBotUrl + "xhs/";
        PublicData.Instance.APPName = "";
        return page;
    }

    /// <summary>The account's data on the channel server once it satisfies the condition (the handlers post on the caller's thread).</summary>
    static JObject Account(Page page, Func<JObject, bool> ready = null) => Stored(page, "zalnezo_baidu", "agent1", ready);

    /// <summary>A data file of the server stand-in (or one account's part of it) once it satisfies the condition.</summary>
    static JObject Stored(Page page, string name, string account, Func<JObject, bool> ready = null)
    {
        var file = Path.Combine(page.Data, name + ".json");
        JObject found = null;
        for (int i = 0; i < 100; i++)
        {
            if (File.Exists(file))
            {
                string text;
                using (var r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))) text = r.ReadToEnd();
                try { found = (JObject)(account == null ? JObject.Parse(text) : JObject.Parse(text)[account]); } catch (Newtonsoft.Json.JsonException) { found = null; }
                if (found != null && (ready == null || ready(found))) return found;
            }
            Thread.Sleep(50);
        }
        return found;
    }

    [Fact]
    public void CategoryScriptsAreSavedAndDeleted()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#12412(\"{\\\"id\\\":\\\"c1\\\",\\\"snapshotid\\\":\\\"s1\\\",\\\"talk\\\":\\\"您好\\\"}\")");
            page.Form.Call("MisaTo.#12412(\"{\\\"id\\\":\\\"c2\\\",\\\"talk\\\":\\\"请稍等\\\"}\")");
            page.Form.Call("MisaTo.#12450(\"c1\")");
            var talks = (JArray)Account(page, a => a["talks"].Count() == 1 && (string)a["talks"][0]["id"] == "c2")["talks"];
            Assert.Equal("c2", (string)talks.Single()["id"]);
        }
    }

    [Fact]
    public void TheSnapshotIdIsTakenOutAndANonObjectIsNotPosted()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#12412(\"[1,2]\")");
            page.Form.Call("MisaTo.#12412(\"{\\\"id\\\":\\\"c1\\\",\\\"snapshotid\\\":\\\"s1\\\"}\")");
            var talks = (JArray)Account(page, a => a["talks"].Any())["talks"];
            var row = (JObject)talks.Single();
            Assert.Equal("c1", (string)row["id"]);
            Assert.Null(row["snapshotid"]);
        }
    }

    [Fact]
    public void TheZhiHuiBaoSwitchAndVoiceScriptsAreSaved()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#12572(\"{\\\"open\\\":1}\")");
            page.Form.Call("MisaTo.#12488(\"{\\\"id\\\":\\\"v1\\\"}\")");
            page.Form.Call("MisaTo.#12488(\"{\\\"id\\\":\\\"v2\\\"}\")");
            page.Form.Call("MisaTo.#12530(\"v1,v9\")");
            var account = Account(page, a => a["voices"].Count() == 1 && (string)a["godCoin"] != "");
            Assert.Equal("{\"open\":1}", (string)account["godCoin"]);
            Assert.Equal("v2", (string)account["voices"].Single()["id"]);
        }
    }

    [Fact]
    public void TheBaiduEditionSendsNothing()
    {
        using (var page = Open())
        {
            PublicData.Instance.APPName = "BAIDU_LR";
            page.Form.Call("MisaTo.#12572(\"{\\\"open\\\":1}\")");
            page.Form.Call("MisaTo.#12412(\"{\\\"id\\\":\\\"c1\\\"}\")");
            PublicData.Instance.APPName = "";
            Assert.False(File.Exists(Path.Combine(page.Data, "zalnezo_baidu.json")));
        }
    }

    [Fact]
    public void XhsCategoryScriptsAreSavedAndDeleted()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#12024(\"{\\\"id\\\":\\\"p1\\\",\\\"text\\\":\\\"欢迎\\\"}\")");
            page.Form.Call("MisaTo.#12024(\"{\\\"id\\\":\\\"p2\\\"}\")");
            Stored(page, "zalnezo_xhs", null, a => a["speeches"].Count() == 2);
            page.Form.Call("MisaTo.#12176(\"p1\")");
            var xhs = Stored(page, "zalnezo_xhs", null, a => a["speeches"].Count() == 1);
            Assert.Equal("p2", (string)xhs["speeches"].Single()["id"]);
        }
    }

    [Fact]
    public void TheXhsReplyScriptSwitchIsSaved()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#11710(\"{\\\"open\\\":true}\")");
            Assert.Equal("{\"open\":true}", (string)Stored(page, "zalnezo_xhs", null, a => a["huashuSwitch"] != null)?["huashuSwitch"]);
        }
    }
}
