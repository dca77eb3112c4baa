using System.Linq;
using Xunit;

// Each job of the official-account tool, typed as the page calls it, with the result that comes back on the page.
public class JobTests
{
    const string Binds = "{\"obvino_binds\":[{\"id\":1,\"app_id\":\"wxapp1\",\"nick_name\":\"Shop A\"},{\"id\":2,\"app_id\":\"wxapp2\",\"nick_name\":\"Shop B\"}]}";

    [Fact]
    public void BoundAccountsAreListedAssignedAndUnbound()
    {
        using (var page = new Page(Binds))
        {
            var list = page.Call("WXBindInfoBLL.GetBindWXList()", "LR_MAIN_FRAME> OnWXBind(");
            Assert.Equal(new[] { "wxapp1", "wxapp2" }, list["data"].Select(a => (string)a["app_id"]));

            Assert.Equal(0, (int)page.Call("WXBindInfoBLL.FenpeiKefu('{\"wqqName\":\"wxapp1\",\"kefu\":\"agent2\"}')", "LR_MAIN_FRAME> OnWXFenpei(")["code"]);
            Assert.Equal("agent2", (string)page.Rows("obvino_binds")[0]["kefu"]);

            Assert.Equal(0, (int)page.Call("WXBindInfoBLL.UnBindWX('{\"wxid\":\"2\",\"wqqName\":\"wxapp2\"}')", "LR_MAIN_FRAME> OnWXUnBind(")["code"]);
            Assert.Single(page.Rows("obvino_binds"));
        }
    }

    [Fact]
    public void UnbindingAnAccountThatIsNotBoundIsRefused()
    {
        using (var page = new Page(Binds))
        {
            var answer = page.Call("WXBindInfoBLL.UnBindWX('{\"wxid\":\"9\",\"wqqName\":\"wxnone\"}')", "LR_MAIN_FRAME> OnWXUnBind(");
            Assert.NotEqual(0, (int)answer["code"]);
            Assert.Equal(2, page.Rows("obvino_binds").Count);
        }
    }

    [Fact]
    public void BindCountComesFromTheLicenceDataElseThree()
    {
        using (var page = new Page())
        {
            Assert.Equal("3", page.Return("WXBindInfoBLL.GetCanBindCount()"));
            ObviNo.Codes.Common.PublicData.JoAuthInfo["wxbind"] = 5;
            Assert.Equal("5", page.Return("WXBindInfoBLL.GetCanBindCount()"));
        }
    }

    [Fact]
    public void AutoRepliesAreAddedFoundAndAnUnknownOneIsNotDeleted()
    {
        using (var page = new Page())
        {
            page.Call("QuickReplyMsgBLL.addautomsg('{\"wxid\":\"wxapp1\",\"types\":1,\"material_data\":\"hello\",\"keyword\":\"hi\"}')", "frame> layer.alert(");
            page.Call("QuickReplyMsgBLL.addautomsg('{\"wxid\":\"wxapp1\",\"types\":1,\"material_data\":\"bye\",\"keyword\":\"bye\"}')", "frame> layer.alert(");
            var found = page.Call("QuickReplyMsgBLL.getautomsg('{\"keyword\":\"bye\"}')", "frame> layer.alert(");
            Assert.Equal("bye", (string)found["data"].Single()["material_data"]);
            Assert.NotEqual(0, (int)page.Call("QuickReplyMsgBLL.delautomsg('{\"id\":\"7\"}')", "frame> layer.alert(")["code"]);
            Assert.Equal(2, page.Rows("obvino_automsg").Count);
        }
    }

    [Fact]
    public void TemplateMessagesAreSentAndListed()
    {
        using (var page = new Page("{\"obvino_templates\":[{\"template_id\":\"T1\"},{\"template_id\":\"T2\"}]}"))
        {
            Assert.Equal(2, page.Call("TemplataBLL.GetTemplata('{}')", "main> CallFront(")["data"].Count());
            page.Call("TemplataBLL.SendTemplate('{\"template_id\":\"T1\",\"openid\":\"o1\"}')", "main> CallFront(");
            var sent = page.Call("TemplataBLL.GetTemplateSendList('{}')", "main> CallFront(");
            Assert.Equal("o1", (string)sent["data"].Single()["openid"]);
        }
    }

    [Fact]
    public void MassSendIsSavedAndReadBack()
    {
        using (var page = new Page())
        {
            page.Call("HighMassBLL.jsCrHighMassMsg('{\"content\":\"sale\"}')", "lr_main7> ");
            var list = page.Call("HighMassBLL.jsHighMassBLLPress('{}')", "lr_main7> ");
            Assert.Equal("sale", (string)list["data"].Single()["content"]);
        }
    }

    [Fact]
    public void IsAuthTellsAPastDueSiteFromAnAdminAndAUser()
    {
        using (var page = new Page(isAdmin: false))
        {
            Assert.Contains("\"IsSuccess\": 2", page.Return("JsFrmMainObject.IsAuth()"));
            ObviNo.Codes.Common.PublicData.isSitePastDue = true;
            Assert.Contains("\"IsSuccess\": 1", page.Return("JsFrmMainObject.IsAuth()"));
        }
    }
}
