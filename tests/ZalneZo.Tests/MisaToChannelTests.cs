using System;
using System.IO;
using System.Threading;
using Xunit;
using ZalneZo;

/// <summary>MisaTo.19/.33/.12/.39/.29 (channel settings): DY and Tencent ads exchange base64 JSON (Robot.Encrypt/Decrypt) with
/// their servers, the XHS categories post form fields, the ShenMa category scripts and the 360 data post to their server's address itself.</summary>
[Collection("page")]
public class MisaToChannelTests
{
    static Page Open()
    {
        var page = new Page();
        PublicData.Instance.sn = "sn1";
        PublicData.Instance.APPName = "";
        SystemPara.DY_URL = SystemPara.WTBotUrl + "dy";
        SystemPara.Tecent_URL = SystemPara.WTBotUrl + "tecent/";
        SystemPara.XHS_URL = SystemPara.WTBotUrl + "xhs/";
        SystemPara.ShenMa_URL = SystemPara.WTBotUrl + "shenma/";
        SystemPara.Briretro_360URL = SystemPara.WTBotUrl + "360/";
        return page;
    }

    [Fact]
    public void TheDySettingsReachTheServerEncodedAndABadArgumentIsReported()
    {
        using (var page = Open())
        {
            Assert.Contains("\"success\": true", page.Call("MisaTo.#9660(\"{\\\"itemIds\\\":\\\"1,2\\\",\\\"recommend\\\":\\\"on\\\"}\")", "setDataDYCallback"));
            var dy = page.Stored("zalnezo_dy", "recommend");
            Assert.Contains("\"recommend\": \"on\"", dy);
            Assert.DoesNotContain("itemIds", dy);                      // kept for the operation log only
            Assert.Contains("操作异常", page.Call("MisaTo.#9660(\"not json\")", "showMessage"));
        }
    }

    [Fact]
    public void TencentDataAreSavedWithoutTheLogNoteAndAnEmptyCallFails()
    {
        using (var page = Open())
        {
            var line = page.Call("MisaTo.#13946(\"{\\\"budget\\\":100,\\\"oUserData\\\":\\\"改预算\\\"}\")", "onSetData_Tecent");
            Assert.Contains("\"budget\": 100", line);
            Assert.DoesNotContain("oUserData", line);
            Assert.Contains("onError", page.Call("MisaTo.#13946(\"\")", "onError"));
        }
    }

    [Fact]
    public void AnXhsCategoryIsPostedWithoutItsStatisticsField()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#11932(\"{\\\"idx\\\":\\\"7\\\",\\\"cat\\\":\\\"文章\\\"}\")");
            var rows = page.Stored("zalnezo_xhs_categories", "文章");
            Assert.Contains("agent1", rows);
            Assert.DoesNotContain("idx", rows);
        }
    }

    [Fact]
    public void AShenMaCategoryGoesToTheServerUnderTheDecodedUser()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#15958(\"{\\\"Data\\\":\\\"分组A\\\",\\\"cat\\\":\\\"A\\\"}\")");
            var rows = page.Stored("zalnezo_shenma", "cat");
            Assert.Contains("\"cuid\": \"agent1\"", rows);
            Assert.DoesNotContain("分组A", rows);
        }
    }

    [Fact]
    public void The360DataAreSavedWithoutTheStatisticsFieldAndReadBack()
    {
        using (var page = Open())
        {
            Assert.Contains("\"result\": true", page.Call("MisaTo.#13284(\"{\\\"budget\\\":5,\\\"IQYParams\\\":\\\"p\\\"}\")", "JSUpdata360Callback"));
            var line = page.Call("MisaTo.#13260()", "JSGetData360Callback");
            Assert.Contains("\"budget\": 5", line);
            Assert.DoesNotContain("IQYParams", line);
            Assert.Contains("JSShowErrorMsg", page.Call("MisaTo.#13284(\"\")", "JSShowErrorMsg"));
        }
    }

    [Fact]
    public void TencentCategoriesTravelOnOneHeaderLineAndTheShenMaAuthorisationStaysRefused()
    {
        using (var page = Open())
        {
            page.Form.Call("MisaTo.#14486(\"{\\\"name\\\":\\\"分组\\\",\\\"cat\\\":\\\"c2\\\"}\")");
            var ops = page.Stored("zalnezo_tecent_ops", "c2");
            Assert.Contains("{\\\"cat\\\":\\\"c2\\\"}", ops);                 // the name goes to the operation log only
            Assert.Contains("\"bsuccess\": false", page.Call("MisaTo.#15388()", "shenmaCloud"));
        }
    }
}
