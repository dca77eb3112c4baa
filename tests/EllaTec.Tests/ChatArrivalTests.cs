using System.Linq;
using System.Net;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 17 job 2: a visitor's message that the seat's SYNC.aspx poll brings makes the chat in the client
    /// (ModSwtPoolSyncItem.ChatWordsItemOperation) with its messages (text kept as MsgContent, which the page and export read);
    /// a visitor's image (a kind 15 line, GetMsgItem's image branch) arrives as an image message; the chat's end comes back
    /// through the poll too.</summary>
    public class ChatArrivalTests
    {
        [Fact]
        public void AVisitorsMessagesMakeTheChatInTheClientsList()
        {
            using (var desk = new Desk())
            {
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                Assert.NotEqual(System.IntPtr.Zero, main.Handle);
                main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
                desk.WaitFor("main> FirstInitChatEnd");
                main.Call("CefAsyncTalkTree.UpdateTalkTxt()");
                var web = new WebClient();
                Assert.Equal("1", (string)JObject.Parse(web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VA1&name=Guest&text=hello%20there"))["code"]);
                web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VA1&text=do%20you%20ship%3F");

                Assert.True(Desk.Until(10000, () => AsApplication.ChatList.GetChatItem("VA1")?.MsgList?.GetCountAll() == 2));
                var chat = AsApplication.ChatList.GetChatItem("VA1");
                Assert.Equal("LZA10000001", chat.AppID);
                Assert.Equal("agent1", chat.AppUserId);
                Assert.Equal(EnumChatState.Chating, chat.Status);
                Assert.Equal(new[] { "hello there", "do you ship?" }, chat.MsgList.GetList().Select(m => m.MsgContent).ToArray());
                // a visitor's image: an image message whose content is the image's JSON (its address is read by a hidden
                // pattern, StringUtil.GetHtmlImgTagUrl #441142, so ImgOrg is empty in this build)
                Assert.Equal("1", (string)JObject.Parse(web.DownloadString("http://127.0.0.1:18018/visitor/file?siteid=LZA10000001&sessionid=VA1&url=http%3A%2F%2Fcdn.example%2Fphoto.jpg"))["code"]);
                Assert.True(Desk.Until(10000, () => chat.MsgList.GetCountAll() == 3));
                var image = chat.MsgList.GetList().Last();
                Assert.Equal(EnumMsgType.Image, image.MsgType);
                Assert.Equal(EnumMsgSource.Visitor, image.MsgSource);
                Assert.NotNull(JObject.Parse(image.MsgContent)["ImgOrg"]);
                // the chat list shows it once the settings take the site's SWT chats (as the settings page sets them)
                main.Call("CefAsyncHome.OnSystemSetting(\"{\\\"SiteId\\\":\\\"LZA10000001\\\",\\\"SessionFilter_AppType\\\":\\\"1\\\",\\\"SessionFilter_SiteID\\\":\\\"LZA10000001\\\"}\")");
                desk.WaitFor("main> SystemSettingCallBack");
                string why = "";
                Assert.True(chat.IsShowChat(null, ref why, false), why);

                var seat = AsApplication.SwtTaskList.Get("LZA10000001", "agent1");
                Assert.True(DaoSwtServer.CloseChat(seat, "VA1", out _));
                Assert.True(Desk.Until(10000, () => chat.Status == EnumChatState.Terminated));
            }
        }
    }
}
