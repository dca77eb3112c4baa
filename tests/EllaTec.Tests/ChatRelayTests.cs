using System.IO;
using System.Linq;
using System.Net;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>The seat's state (issue 3 job 2: the accounts page's DoSetState over DaoSwtServer.SetOperatorState) and a
    /// conversation through the seat's session (issue 17 job 2: a visitor's message reaches the seat's SYNC.aspx poll;
    /// closing, transferring and accepting reach the chat server's store), over the stand-in's relay (EllaTecChat.cs).</summary>
    public class ChatRelayTests
    {
        /// <summary>Signs agent1 in from the accounts page and lets its session poll go on after the first load (the page's
        /// UpdateTalkTxt, as the chat page calls it once it has drawn the list).</summary>
        static frmMain SignInAgent1(Desk desk)
        {
            Assert.True(DaoAccount.Login("client1", "pass1", out _));
            var main = new frmMain();
            Assert.NotEqual(System.IntPtr.Zero, main.Handle);
            main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
            Assert.True((bool)Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_DataLoad"))["success"]);
            desk.WaitFor("main> FirstInitChatEnd");
            main.Call("CefAsyncTalkTree.UpdateTalkTxt()");
            return main;
        }

        static JToken Read(Desk desk, string name) => JToken.Parse(File.ReadAllText(Path.Combine(desk.Data, name + ".json")));

        static int Cursor(Desk desk) => File.Exists(Path.Combine(desk.Data, "syncstate.json")) ? (int?)Read(desk, "syncstate")["LZA10000001|agent1"] ?? 0 : 0;

        static JObject Chat(Desk desk, string sessionid) => Read(desk, "chats").OfType<JObject>().Single(c => (string)c["sessionid"] == sessionid);

        [Fact]
        public void TheSeatsStateIsSetAtTheServerAndComesBackThroughThePoll()
        {
            using (var desk = new Desk())
            {
                var main = SignInAgent1(desk);
                main.Call("CefAsyncAccounts.DoSetState(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"state\\\":2}\")");
                var answer = Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_SetState"));
                Assert.True((bool)answer["success"]);
                Assert.Equal("busy", (string)Read(desk, "operatorstates")["LZA10000001|agent1"]["name"]);
                // the site's seats hear it at their next poll (a "userid 11 state" line): the seat's operator list holds it
                var seat = AsApplication.SwtTaskList.Get("LZA10000001", "agent1");
                Assert.True(Desk.Until(10000, () => seat.SwtOperatorList.Get("agent1")?.States == 2));

                // a state the code has no address for (5) is refused by the code
                main.Call("CefAsyncAccounts.DoSetState(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"state\\\":5}\")");
                answer = Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_SetState", 1));
                Assert.False((bool)answer["success"]);
                Assert.Equal("设置状态失败", (string)answer["msg"]);
                Assert.Equal("busy", (string)Read(desk, "operatorstates")["LZA10000001|agent1"]["name"]);
            }
        }

        [Fact]
        public void AVisitorsMessageReachesThePollAndTheAgentsCloseAndTransferReachTheServer()
        {
            using (var desk = new Desk())
            {
                File.WriteAllText(Path.Combine(desk.Data, "accounts.json"), "[{'siteid':'LZA10000001','userid':'agent1','pwd':'secret','oname':'agent1','expire':30},"
                    + "{'siteid':'LZB20000002','userid':'agent5','pwd':'fifth','oname':'agent5','expire':30}]");
                SignInAgent1(desk);
                var seat = AsApplication.SwtTaskList.Get("LZA10000001", "agent1");
                var said = JObject.Parse(new WebClient().DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=V1&name=Guest&text=hello"));
                Assert.Equal("1", (string)said["code"]);
                Assert.True(Desk.Until(10000, () => Cursor(desk) >= (int)said["id"]));

                Assert.True(DaoSwtServer.CloseChat(seat, "V1", out _));
                Assert.Equal(10, (int)Chat(desk, "V1")["status"]);
                int closed = (int)Chat(desk, "V1")["messages"].Last()["id"];
                Assert.True(Desk.Until(10000, () => Cursor(desk) >= closed));
                // closing it again: the server answers "offline", which the code shows as 访客已经离线
                Assert.False(DaoSwtServer.CloseChat(seat, "V1", out string error));
                Assert.Equal("访客已经离线", error);

                new WebClient().DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=V2&name=Guest2&text=price%3F");
                Assert.True(DaoSwtServer.TransferChatForOtherSite(seat, "V2", "LZB20000002", "agent5", "", "a price question"));
                Assert.Equal("agent5", (string)Chat(desk, "V2")["userid"]);
                Assert.Equal(7, (int)Chat(desk, "V2")["status"]);
                Assert.False(DaoSwtServer.TransferChatForOtherSite(seat, "V2", "LZB20000002", "nobody", "", ""));
                Assert.True(DaoSwtServer.AcceptTransferChat(seat, "V2", "LZB20000002"));
                Assert.Equal(8, (int)Chat(desk, "V2")["status"]);
            }
        }
    }
}
