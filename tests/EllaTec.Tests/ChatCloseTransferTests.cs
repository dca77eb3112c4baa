using System;
using System.IO;
using System.Linq;
using System.Net;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 17 job 2 on real chats from the page: a chat that the seat's poll made is transferred to another seat
    /// of the site (CefAsyncTalkTree.setTransfer), another is invited to rate the seat (inviteEvaluation) and closed
    /// (CefAsyncTalk.closeChat41); the chat server stand-in holds all three; a chat the client lacks is refused.</summary>
    public class ChatCloseTransferTests
    {
        [Fact]
        public void AChatIsTransferredAndAnotherClosedFromThePage()
        {
            using (var desk = new Desk())
            {
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                Assert.NotEqual(IntPtr.Zero, main.Handle);
                main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
                desk.WaitFor("main> FirstInitChatEnd");
                main.Call("CefAsyncTalkTree.UpdateTalkTxt()");
                var web = new WebClient();
                web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VT1&text=hello");
                web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VT2&text=price%3F");
                Assert.True(Desk.Until(10000, () => AsApplication.ChatList.GetChatItem("VT2") != null && AsApplication.ChatList.GetChatItem("VT1") != null));

                // transfer: without the target seat the request is refused; with it the chat goes to agent2
                main.Call("CefAsyncTalkTree.setTransfer(\"{\\\"cid\\\":\\\"VT2\\\",\\\"userclass\\\":\\\"agent1\\\"}\")");
                Assert.False((bool)Desk.Json(desk.WaitFor("main> parent.Chat.AjaxReturn.Exec("))["state"]);
                main.Call("CefAsyncTalkTree.setTransfer(\"{\\\"cid\\\":\\\"VT2\\\",\\\"userclass\\\":\\\"agent1\\\",\\\"userclassto\\\":\\\"agent2\\\"}\")");
                Assert.True((bool)Desk.Json(desk.WaitFor("main> parent.Chat.AjaxReturn.Exec(", 1))["state"]);
                Assert.Equal("agent2", AsApplication.ChatList.GetChatItem("VT2").Operator);

                // the visitor of VT1 is invited to rate the seat (no request for a chat the client lacks)
                main.Call("CefAsyncTalk.inviteEvaluation(\"{\\\"chat_id\\\":\\\"VT9\\\"}\")");
                main.Call("CefAsyncTalk.inviteEvaluation(\"{\\\"chat_id\\\":\\\"VT1\\\"}\")");
                Assert.True(Desk.Until(10000, () => File.ReadAllText(Path.Combine(desk.Data, "chats.json")).Contains("evaluations")));

                // close: a chat the client lacks is refused, VT1 leaves the page's list
                main.Call("CefAsyncTalk.closeChat41(\"VT9\", \"agent1\")");
                Assert.False((bool)Desk.Json(desk.WaitFor("chat> HandleCloseChat("))["Result"]);
                main.Call("CefAsyncTalk.closeChat41(\"VT1\", \"agent1\")");
                desk.WaitFor("chatList> RemoveChatItem('VT1')");

                var chats = JArray.Parse(File.ReadAllText(Path.Combine(desk.Data, "chats.json")));
                var vt1 = chats.First(c => (string)c["sessionid"] == "VT1");
                var vt2 = chats.First(c => (string)c["sessionid"] == "VT2");
                Assert.Equal(10, (int)vt1["status"]);
                Assert.Equal("agent1", (string)vt1["evaluations"][0]["by"]);
                Assert.Null(chats.First(c => (string)c["sessionid"] == "VT2")["evaluations"]);
                Assert.Equal("agent2", (string)vt2["userid"]);
                Assert.Equal(7, (int)vt2["status"]);
            }
        }
    }
}
