using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;
using ZalneZo;

/// <summary>MisaTo (channel settings), the pieces that came in with MisaTo.2: one test a job, through the page call and the
/// server stand-in (stubs/Server/ZalneZoSettings.cs).</summary>
[Collection("page")]
public class MisaToSettingsTests
{
    static Page Open()
    {
        var page = new Page();
        PublicData.Instance.sn = "sn1";
        PublicData.Instance.APPName = "";
        var api = SystemPara.WTBotUrl;
        SystemPara.SG_URL = api + "sg/";
        SystemPara.XHS_URL = api + "xhs/";
        SystemPara.BdToBriretro_URL = api + "bd/";
        Setting("saat", api + "jl");
        Setting("api_url_v8", api + "v8/index.php");
        Setting("zhbApi", api + "zhb");
        Setting("KS_URL", api + "ks/");
        Setting("KSRobot_URL", api + "ks");
        Setting("#26888", api + "dyp");
        Setting("url1", api + "wx");
        return page;
    }

    /// <summary>An appSettings key as the program's config file would hold it (the test host has its own config).</summary>
    static void Setting(string key, string value)
    {
        var settings = ConfigurationManager.AppSettings;
        typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(settings, false);
        settings[key] = value;
    }

    [Fact]
    public void JlCategoriesArePostedAsMethodsAndAFailedPostIsReported()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#10470(\"{\\\"seleCategoryId\\\":\\\"5\\\",\\\"name\\\":\\\"品牌\\\"}\")");
            page.Form.Call("MisaTo.#10558(\"{\\\"ids\\\":\\\"1,2\\\"}\")");
            Assert.Contains("LR_SyncBrandCategory", page.Stored("zalnezo_jl_forms", "LR_SyncBrandCategory"));
            Assert.Contains("LR_SetPrivatePublicCategoriesSpeech", page.Stored("zalnezo_jl_forms", "LR_SetPrivatePublicCategoriesSpeech"));
            Setting("saat", SystemPara.WTBotUrl + "nojl");             // a JL server that is not there: the page is told
            Assert.Contains("Error(logo:1)", page.Call("MisaTo.#10706(\"1,2\")", "alertDialog"));
        }
    }

    [Fact]
    public void DyDeletesAndJlScriptsAnswerThePageAndBadJsonIsReported()
    {
        using (var page = Open())
        {
            Assert.Contains("{\"code\":0}", page.Call("MisaTo.#9800(\"k1\")", "mydocform.delCategoriesByBaidu_DY"));
            Assert.Contains("(7)", page.Call("MisaTo.#10296(\"{\\\"data_id\\\":7,\\\"data_config\\\":\\\"欢迎语\\\"}\")", "mydocform.saveJLHuaShuMsgByLRD"));
            Assert.DoesNotContain("data_config", page.Stored("zalnezo_v8", "jin_param"));
            Assert.Contains("catch", page.Call("MisaTo.#10296(\"not json\")", "mydocform.showErrmsg"));
        }
    }

    [Fact]
    public void TheChannelAuthorisationStaysRefused()
    {
        using (var page = Open())
        {
            var line = page.Call("MisaTo.#18046()", "GetChannelAuthDataCallBack");
            Assert.Contains("\"open_baidu\":false", line);
            Assert.Contains("\"open_bilibili\":false", line);
        }
    }

    [Fact]
    public void DyZhiHuiBaoCategoriesCarryTheAccountAndAnEmptyCallIsReported()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#10062(\"{\\\"tagid\\\":\\\"t1\\\",\\\"x\\\":1}\")");
            Assert.Contains("\"authKey\": \"sn1\"", page.Stored("zalnezo_zhb", "platform"));
            Assert.Contains("错误", page.Call("MisaTo.#10062(\"\")", "showErrorMsg"));
        }
    }

    [Fact]
    public void SgSwitchesAreSavedAndReadBackAndABadDomainScriptShowsTheHiddenNotice()
    {
        using (var page = Open())
        {
            Assert.Contains("\"rate\": 3", page.Call("MisaTo.#12700(\"{\\\"switch\\\":\\\"on\\\",\\\"rate\\\":3}\")", "updateSwitchParams"));
            Assert.Contains("authMaxTime", page.Call("MisaTo.#12678()", "updateSwitchParams"));
            Assert.Contains("#superLRControll_LoadPageFunError_js_SG", page.CallFor("MisaTo.#12842(\"[1]\")", "#superLRControll"));
        }
    }

    [Fact]
    public void SgVoiceCategoriesPostTheIdAndTheEncodedAccount()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#13084(\"cat1\")");
            var rows = page.Stored("zalnezo_sg", "insertOrUpdateBaiduAcct");
            Assert.Contains("\"txtspeechid\": \"cat1\"", rows);
            Assert.Contains("\"txtConfigPath\": \"" + Robot.Encrypt("agent1") + "\"", rows);
        }
    }

    [Fact]
    public void BilibiliCategoryScriptsTravelInHeaders()
    {
        using (var page = Open())
        {
            SystemPara.Bilibili_URL = SystemPara.WTBotUrl + "bili/";
            page.Form.Call("MisaTo.#15094(\"{\\\"cat\\\":\\\"c1\\\"}\")");
            Assert.Contains("\"Sync-Method\": \"{\\\"cat\\\":\\\"c1\\\"}\"", page.Stored("zalnezo_bili", "speech_setcategories"));
        }
    }

    [Fact]
    public void KsParametersAreSavedAndReadBackAndANonObjectCategoryFails()
    {
        using (var page = Open())
        {
            Assert.Contains("\\\"result\\\": true", page.Call("MisaTo.#10834(\"{\\\"ks\\\":\\\"p1\\\"}\")", "updataMessage"));
            Assert.Contains("p1", page.Call("MisaTo.#10786()", "updataMessage"));
            page.Form.Call("MisaTo.#10930(\"{\\\"FenZhiName2\\\":\\\"分组\\\",\\\"a\\\":1}\")");
            Assert.DoesNotContain("FenZhiName2", page.Stored("zalnezo_ks", "SetFenZhiHuaShu"));
            Assert.Contains("#SetCategoriesFailed", page.Call("MisaTo.#10930(\"[1]\")", "showMessage"));
        }
    }

    [Fact]
    public void DyPublicParametersReachTheServerUnderTheHiddenKey()
    {
        using (var page = Open())
        {
            Assert.Contains("\"success\": true", page.CallFor("MisaTo.#9636(\"{\\\"dy\\\":\\\"p1\\\"}\")", "#20886"));
            Assert.Contains("{\\\"dy\\\":\\\"p1\\\"}", page.Stored("zalnezo_dyp", "p1"));
        }
    }

    [Fact]
    public void BaiduRobotDomainScriptsLeaveTheDefaultScriptOut()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#12258(\"{\\\"#jk_falseHuaShu\\\":\\\"默认\\\",\\\"domain\\\":\\\"a.com\\\"}\")");
            var rows = page.Stored("zalnezo_bd_robot", "a.com");
            Assert.Contains("SaveDomainHuaShuMsgConifg", rows);
            Assert.DoesNotContain("默认", rows);
        }
    }

    [Fact]
    public void BaiduDataAreSubmittedSignedAndCounted()
    {
        using (var page = Open())
        {
            Assert.Contains("\"ReqOK\": true", page.Call("MisaTo.#4846(\"{\\\"robot\\\":\\\"r1\\\"}\")", "onSetData"));
            Assert.Contains("\"submits\": 1", page.Call("MisaTo.#8222()", "onGetData"));
            Assert.Contains("提交数据失败", page.Call("MisaTo.#4846(\"[1]\")", "onError"));
        }
    }

    [Fact]
    public void XhsPublicParametersAreReadBackAfterASave()
    {
        using (var page = Open())
        {
            page.CallFor("MisaTo.#11652(\"{\\\"a\\\":\\\"old\\\"}\")", "#24644");
            Assert.Contains("\"a\": \"old\"", page.CallFor("MisaTo.#11590()", "\"data\""));
        }
    }

    [Fact]
    public void OfficialAccountCategoryDeletesPostTheIdsOnlyInTheirEdition()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#9116(\"9\")");                  // another edition: nothing is sent
            PublicData.Instance.APPName = "知会宝";
            page.Form.Call("MisaTo.#9116(\"1,2\")");
            var rows = page.Stored("zalnezo_wx", "command_delCategoriesData");
            Assert.Contains("\"data\": \"1,2\"", rows);
            Assert.DoesNotContain("\"9\"", rows);
            PublicData.Instance.APPName = "";
        }
    }

    [Fact]
    public void ShenMaAnd360PrivateCategoriesAreSentEncodedWithoutTheLogNote()
    {
        using (var page = Open())
        {
            SystemPara.ShenMa_URL = SystemPara.WTBotUrl + "shenma/";
            SystemPara.Briretro_360URL = SystemPara.WTBotUrl + "360/";
            page.Form.Call("MisaTo.#16268(\"{\\\"PrivateCateGories\\\":\\\"私有\\\",\\\"cat\\\":\\\"c1\\\"}\")");
            page.Form.Call("MisaTo.#16344(\"{\\\"cat\\\":\\\"c2\\\"}\")");
            var shenma = page.Stored("zalnezo_shenma_private", "c1");
            Assert.Contains("\"clientCode\": \"sn1\"", shenma);
            Assert.DoesNotContain("私有", shenma);
            Assert.Contains("c2", page.Stored("zalnezo_360_private", "c2"));
        }
    }

    [Fact]
    public void ByteDanceDataAreSavedWithoutTheKeywordAndReadBack()
    {
        using (var page = Open())
        {
            SystemPara.TtToBriretro_URL = SystemPara.WTBotUrl + "tt/";
            var saved = page.Call("MisaTo.#11330(\"{\\\"keyword\\\":\\\"火山\\\",\\\"budget\\\":5}\")", "onSetByteDanceData");
            Assert.Contains("\"budget\": 5", saved);
            Assert.DoesNotContain("火山", saved);
            Assert.Contains("\"budget\": 5", page.Call("MisaTo.#11294()", "onGetByteDanceData"));
            Assert.Contains("加载抖音数据失败", page.Call("MisaTo.#11330(\"[1]\")", "alertMsg"));
        }
    }

    [Fact]
    public void BilibiliPrivateCategoriesTravelOnOneHeaderLineWithoutTheLogId()
    {
        using (var page = Open())
        {
            SystemPara.Bilibili_URL = SystemPara.WTBotUrl + "bili/";
            page.Form.Call("MisaTo.#16414(\"{\\\"MPID\\\":\\\"m2\\\",\\\"cats\\\":[1,2]}\")");
            var rows = page.Stored("zalnezo_bili", "import_bilibili_kb");
            Assert.Contains("\"ROBOT_KEY\": \"{\\\"cats\\\":[1,2]}\"", rows);
            Assert.DoesNotContain("m2", rows);
        }
    }
}
