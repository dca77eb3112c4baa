using System.IO;
using System.Linq;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 19 jobs 3 and 5: the ad channels' close notices (Dal/Dao*TG*, over ChannelNotice) reach the channel
    /// servers' stand-in; the update kit (frmMain.12 _UpdateKit, a page function) downloads the kit package.</summary>
    public class ChannelAndKitTests
    {
        [Fact]
        public void ClosedChatsAreReportedToTheirChannelsAndAnUnknownChannelPathIsOnlyLogged()
        {
            using (var desk = new Desk())
            {
                // the channel hosts, as the appSettings keys of the same names would set them
                SystemPara.SWT_BDTG_SERVER_HOST = "http://127.0.0.1:18018/bdtg";
                SystemPara.SWT_SOUGOU_SERVER_HOST = "http://127.0.0.1:18018/sogou";
                DaoBdtgServer.BaiDuTgClose(new JObject { ["ConversationID"] = "c1", ["AppType"] = 1, ["AppID"] = 3 });
                DaoSoGouTGServer.RemoveSwtLoginGroup(new JObject { ["AppType"] = 2, ["IsOverlapChat"] = false });
                Assert.True(desk.Served("POST /bdtg/BaiDuTgClose -> 200", 5));
                Assert.True(desk.Served("POST /sogou/RemoveSwtLoginGroup -> 200", 5));
                var reports = JArray.Parse(File.ReadAllText(Path.Combine(desk.Data, "channelreports.json")));
                Assert.Equal("c1", (string)reports.First(r => (string)r["notice"] == "BaiDuTgClose")["data"]["ConversationID"]);
                // a channel whose server has no such notice: 404 twice (one retry), nothing stored
                SystemPara.SWT_SHENMA_SERVER_HOST = "http://127.0.0.1:18018/nochannel";
                DaoShenMaTGServer.ChatForceStop(new JObject { ["ChatID"] = "c2" });
                Assert.True(desk.Served("POST /nochannel/ChatForceStop -> 404", 5));
                Assert.Equal(2, JArray.Parse(File.ReadAllText(Path.Combine(desk.Data, "channelreports.json"))).Count);
            }
        }

        [Fact]
        public void TheUpdateKitIsDownloadedFromThePageAndAMissingOneFails()
        {
            using (var desk = new Desk())
            {
                Directory.CreateDirectory(Path.Combine(desk.Data, "kits"));
                File.WriteAllBytes(Path.Combine(desk.Data, "kits", "WeekTools.zip"), new byte[] { 0x50, 0x4b, 5, 6, 1, 2 });
                Directory.CreateDirectory("WeekTools");
                File.Delete(Path.Combine("WeekTools", "WeekTools.zip"));
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                // the result text goes to frame "" (ExecuteJavascript runs nothing there), so the file and the server tell
                main.Call("_UpdateKit(\"http://127.0.0.1:18018/nokit\", \"g0\", \"m0\")");
                Assert.True(desk.Served("GET /nokit -> 404", 15), desk.Log);
                main.Call("_UpdateKit(\"http://127.0.0.1:18018/updatekit\", \"G-1\", \"EllaTec\")");
                Assert.True(desk.Served("GET /updatekit -> 200", 15));
                Assert.True(Desk.Until(15000, () => File.Exists(Path.Combine("WeekTools", "WeekTools.zip")) && new FileInfo(Path.Combine("WeekTools", "WeekTools.zip")).Length == 6));
            }
        }
    }
}
