using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using ObviNo.Codes.Common;
using Xunit;

// Job 7 (chat history, HistoryBLL) and job 3 (custom menu, MenuBLL, whose page names are hidden strings).
public class HistoryTests
{
    const string History = "{\"obvino_binds\":[{\"id\":1,\"app_id\":\"wxapp1\",\"nick_name\":\"Shop A\"},{\"id\":2,\"app_id\":\"wxapp2\",\"nick_name\":\"Shop B\"}]," +
        "\"obvino_history\":[{\"id\":1,\"customtag\":\"&lt;vip\",\"visitorname\":\"Li\",\"chattype\":\"3,9\",\"wxname\":\"wxapp1\"}," +
        "{\"id\":2,\"customtag\":\"\",\"visitorname\":\"Wang\",\"chattype\":\"4\",\"wxname\":\"wxapp2\"}," +
        "{\"id\":3,\"customtag\":\"\",\"visitorname\":\"Zhao\",\"chattype\":\"\",\"wxname\":\"wxapp1\"}]}";
    const string Sync = "NoSocketFrame> OnChromeVisitEvent(";

    [Fact]
    public void HistoryIsSyncedOnceAccountsAreBoundAndListedPerAccount()
    {
        using (var page = new Page(History))
        {
            var refused = page.Call("HistoryBLL.dwcSyncHistory('{\"openID\":\"\",\"page\":1,\"limit\":10}')", Sync);
            Assert.False((bool)refused["IsSuccess"]);
            Assert.NotEqual("", (string)refused["Msg"]);

            page.Call("WXBindInfoBLL.GetBindWXList()", "LR_MAIN_FRAME> OnWXBind(");
            var synced = page.Call("HistoryBLL.dwcSyncHistory('{\"openID\":\"wxapp1\",\"page\":1,\"limit\":10}')", Sync);
            Assert.True((bool)synced["IsSuccess"]);
            Assert.Equal(2, (int)synced["chlidCount"]);
            Assert.Equal(new[] { "Li", "Zhao" }, synced["data"].Select(r => (string)r["visitorname"]));
        }
    }

    [Fact]
    public void ChatTypeIsSetOnAChatAndAnUnknownChatIsRefused()
    {
        using (var page = new Page(History))
        {
            Assert.Equal(0, (int)page.Call("HistoryBLL.SetChatType('{\"id\":\"2\",\"chattype\":\"3\"}')", "main> JCallback(")["code"]);
            Assert.Equal("3", (string)page.Rows("obvino_history")[1]["chattype"]);
            Assert.NotEqual(0, (int)page.Call("HistoryBLL.SetChatType('{\"id\":\"9\",\"chattype\":\"3\"}')", "main> JCallback(")["code"]);
        }
    }

    [Fact]
    public void ExportNamesTheChatTypesItKnowsAndDropsTheRest()
    {
        // the save dialog's filter is a hidden string (#39632), so the export is called behind the dialog
        using (var page = new Page(History))
        {
            PublicData.ChatTypeInfo = JArray.Parse("[{\"id\":\"3\",\"name\":\"consult\"},{\"id\":\"4\",\"name\":\"booking\"}]");
            var file = Path.Combine(page.Data, "history.xlsx");
            var type = typeof(ObviNo.frmMain).Assembly.GetType("ObviNo.Codes.Bal.HistoryBLL");
            var history = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { page.Form }, null);
            // started off the form's thread: the export's await then needs no message loop
            Task.Run(() => (Task)type.GetMethod("Export_GetExcel").Invoke(history, new object[] { "{}", file })).Wait();

            var sheet = new XSSFWorkbook(file).GetSheetAt(0);
            Assert.Equal(3, sheet.LastRowNum);
            Assert.Equal(new[] { "consult", "booking", "" }, Enumerable.Range(1, 3).Select(i => sheet.GetRow(i).GetCell(3).StringCellValue));
            Assert.Equal("vip", sheet.GetRow(1).GetCell(1).StringCellValue);
        }
    }

    [Fact]
    public void AChatWithNoStoredMessagesSaysSo()
    {
        using (var page = new Page())
        {
            var answer = page.Call("HistoryBLL.GetMsgHtml('{\"ea58a7428b1ecc99\":\"o1\",\"9234116bba559eb0\":\"Li\"}')", "0abb7f348477cedc> setResult(");
            Assert.False((bool)answer["0c517e2b34862b71"]);
            Assert.Equal("暂无历史记录", (string)answer["7d3f1a92c4e8b056"]);
        }
    }

    [Fact]
    public void ANicknameIsSavedToTheArchivesAndFoundThere()
    {
        const string find = "HistoryBLL.GetUserNickNameInfo('{\"e41b9c07d2a6f385\":\"Wang\",\"9234116bba559eb0\":\"o2\"}')", found = "0abb7f348477cedc> getRemarkResult(";
        using (var page = new Page())
        {
            Assert.False((bool)page.Call(find, found)["0c517e2b34862b71"]);
            Assert.Equal(0, (int)page.Call("HistoryBLL.SaveUserNickName('{\"ID\":\"o2\",\"Name\":\"Wang\"}')", "0abb7f348477cedc> setRemarkResult(")["code"]);
            Assert.True((bool)page.Call(find, found)["0c517e2b34862b71"]);
        }
    }

    [Fact]
    public void MenuIsReachedUnderItsPlaceholderNames()
    {
        // the page names (#41012, #41030) and the server actions are hidden strings: the server knows no such action
        using (var page = new Page())
        {
            Assert.NotEqual(0, (int)page.Call("MenuBLL.#41012('{}')", "#274> #41116")["code"]);
            Assert.NotEqual(0, (int)page.Call("MenuBLL.#41030('{\"button\":[{\"name\":\"A\"}]}')", "#274> #41186")["code"]);
        }
    }
}
