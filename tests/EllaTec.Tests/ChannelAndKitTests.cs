using System;
using System.IO;
using System.Linq;
using System.Net;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 19 jobs 3 and 5: the ad channels' close notices (Dal/Dao*TG*, over ChannelNotice) and the search-SSID
    /// reports of the page (CefAsyncHome.Infrastructure) reach the channel servers' stand-in; the update kit (frmMain.12
    /// _UpdateKit, a page function) downloads the kit package.</summary>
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

        [Fact]
        public void ThePageReportsAPromotionChatsSearchSsidAndNotAnOrdinaryChats()
        {
            using (var desk = new Desk())
            {
                SystemPara.SWT_BDTG_SERVER_HOST = "http://127.0.0.1:18018/bdtg";
                SystemPara.SWT_360TG_SERVER_HOST = "http://127.0.0.1:18018/360tg";
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                Assert.NotEqual(IntPtr.Zero, main.Handle);
                main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
                desk.WaitFor("main> FirstInitChatEnd");
                main.Call("CefAsyncTalkTree.UpdateTalkTxt()");
                var web = new WebClient();
                web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VB1&text=hello");
                web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VB2&text=price%3F");
                web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VQ1&text=hi");
                Assert.True(Desk.Until(10000, () => AsApplication.ChatList.GetChatItem("VQ1") != null), desk.Log);
                // the poll makes every chat an ordinary (SWT) one: the part that reads a chat's promotion data (ModSwtPoolSyncItem.4
                // SaveShopMsg) is called by nothing, so the test gives two chats what it would: their channel and the visitor's summary
                var baidu = AsApplication.ChatList.GetChatItem("VB1");
                baidu.AppType = EnumAppType.BDTG;
                baidu.SummaryValue = "推广 SSID=abc123?a SSID=def456?b";
                var tg360 = AsApplication.ChatList.GetChatItem("VQ1");
                tg360.AppType = EnumAppType.TG360;
                tg360.SummaryValue = "360";

                // an ordinary chat (a mistake the check catches) and an unknown one: nothing is sent
                main.Call("CefAsyncHome.PreTaskJob(\"VB2\")");
                main.Call("CefAsyncHome.PreTaskJob(\"NOSUCH\")");
                main.Call("CefAsyncHome.PreTaskJob(\"VB1\")");
                Assert.True(desk.Served("POST /bdtg/SendBaiduSearchSSID -> 200", 10), desk.Log);
                main.Call("CefAsyncHome.GetChatSearchSSIDExplainJobJustUpdate(\"VQ1\")");
                Assert.True(desk.Served("POST /360tg/SendSearchSSID2JOBMode", 10), desk.Log);
                var reports = JArray.Parse(File.ReadAllText(Path.Combine(desk.Data, "channelreports.json")));
                var ssid = reports.Single(r => (string)r["notice"] == "SendBaiduSearchSSID");
                // the last SSID of the summary, for the chat's site
                Assert.Equal("def456", (string)ssid["data"]["ssid"]);
                Assert.Equal("VB1", (string)ssid["data"]["chatid"]);
                Assert.Equal("LZA10000001", (string)ssid["data"]["account"]);
                Assert.Equal("VQ1", (string)reports.Single(r => (string)r["notice"] == "SendSearchSSID2JOBMode")["data"]["ChatIdKey"]);
                Assert.Equal(2, reports.Count);
            }
        }
    }
}
