using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 17 jobs 2 and 3 on real chats (chats that the seat's poll made from a visitor's messages): the page's
    /// CefAsyncTalk.exportChatHistory writes the chat's messages to HTML (ExportChatHistoryUtil; a chat the client lacks
    /// writes nothing); the agent's image reply (asynSendMessge -> DaoSwtServer.SendFile) reaches the stand-in and comes
    /// back in the next poll as the seat's image message (a missing image file is refused); the local history finds the
    /// poll's chat by its OuName.</summary>
    public class RealChatTests
    {
        static frmMain SignIn(Desk desk)
        {
            Assert.True(DaoAccount.Login("client1", "pass1", out _));
            var main = new frmMain();
            Assert.NotEqual(IntPtr.Zero, main.Handle);
            main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
            desk.WaitFor("main> FirstInitChatEnd");
            main.Call("CefAsyncTalkTree.UpdateTalkTxt()");
            return main;
        }

        [Fact]
        public void AChatMadeByThePollIsExportedToHtmlFromThePage()
        {
            // the export's page template is read beside the program (Application.StartupPath: the test host's folder)
            var template = Path.Combine(System.Windows.Forms.Application.StartupPath, "Template/ExportChatHistoryBrowserHtmlTemplate.html");
            bool placed = !File.Exists(template);
            if (placed)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(template));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Template/ExportChatHistoryBrowserHtmlTemplate.html"), template);
            }
            var file = Path.Combine(Path.GetTempPath(), "desk17-VE1.html");
            File.Delete(file);
            try
            {
                using (var desk = new Desk())
                {
                    var main = SignIn(desk);
                    var web = new WebClient();
                    web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VE1&text=hello%20there");
                    web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VE1&text=do%20you%20ship%3F");
                    web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VE2&text=price%3F");
                    Assert.True(Desk.Until(10000, () => AsApplication.ChatList.GetChatItem("VE2") != null));

                    // a chat that the client does not hold writes nothing
                    main.Call("CefAsyncTalk.exportChatHistory(\"{\\\"#Need.iChatId\\\":\\\"VE9\\\",\\\"#Need.iContent\\\":\\\"" + file + "\\\"}\")");
                    main.Call("CefAsyncTalk.exportChatHistory(\"{\\\"#Need.iChatId\\\":\\\"VE1\\\",\\\"#Need.iContent\\\":\\\"" + file + "\\\"}\")");
                    Assert.True(Desk.Until(10000, () => File.Exists(file) && new FileInfo(file).Length > 0));
                    var html = File.ReadAllText(file);
                    Assert.Contains("<div class=\"div-messages\">", html);
                    Assert.Contains("hello there", html);
                    Assert.Contains("do you ship?", html);
                    Assert.DoesNotContain("price?", html);   // the other chat's message
                }
            }
            finally
            {
                File.Delete(file);
                if (placed) File.Delete(template);
            }
        }

        [Fact]
        public void TheAgentsImageReplyReachesTheServerAndComesBackByThePoll()
        {
            var image = Path.Combine(Path.GetTempPath(), "desk17-reply.png");
            File.WriteAllBytes(image, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 });
            var placed = new System.Collections.Generic.List<string>();
            foreach (var name in new[] { "ChatSQL.db", "WebData/ChatSQL.db" })
            {
                var target = Path.Combine(System.Windows.Forms.Application.StartupPath, name);
                if (File.Exists(target)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), target);
                placed.Add(target);
            }
            try
            {
                using (var desk = new Desk())
                {
                    var main = SignIn(desk);
                    new WebClient().DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VI1&text=a%20photo%3F");
                    Assert.True(Desk.Until(10000, () => AsApplication.ChatList.GetChatItem("VI1") != null));
                    var chat = AsApplication.ChatList.GetChatItem("VI1");
                    Assert.Equal("VI1", chat.OuName);

                    // a missing image file: nothing leaves, the page is told
                    main.Call("CefAsyncTalk.asynSendMessge(\"{\\\"sessionUID\\\":\\\"VI1\\\",\\\"msgText\\\":\\\"x\\\",\\\"msgImgPath\\\":\\\"/tmp/no-such-image.png\\\",\\\"currentMsgIsFromHistory\\\":\\\"0\\\"}\")");
                    Assert.False((bool)Desk.Json(desk.WaitFor("main> SendMsgCallback"))["blSuccess"]);
                    main.Call("CefAsyncTalk.asynSendMessge(\"{\\\"sessionUID\\\":\\\"VI1\\\",\\\"msgText\\\":\\\"our catalogue\\\",\\\"msgImgPath\\\":\\\"" + image + "\\\",\\\"currentMsgIsFromHistory\\\":\\\"0\\\"}\")");
                    Assert.True((bool)Desk.Json(desk.WaitFor("main> SendMsgCallback", 1))["blSuccess"]);
                    Assert.True(Desk.Until(10000, () => chat.MsgList.GetCountAll() == 2));
                    var reply = chat.MsgList.GetList().Last();
                    Assert.Equal(EnumMsgSource.Operator, reply.MsgSource);
                    Assert.Equal(EnumMsgType.Image, reply.MsgType);   // the note followed by the image (GetMsgItem's kind-3 image branch)
                    Assert.True(File.Exists(Path.Combine(desk.Data, "uploads", reply.MsgID + "_desk17-reply.png")));

                    // the local history reads the poll's chat by its OuName (the session, as the history keeps it); its
                    // database is made from the template beside the program (as HistoryTests places it)
                    var seat = AsApplication.SwtTaskList.Get("LZA10000001", "agent1");
                    File.Delete(SqlLiteUtil.GetHisSqliteFullPath(seat.SiteId));
                    var lines = "VI1 VI1 Guest agent1 2 " + DateTime.Now.Ticks + " a&#32;photo?\n";
                    Assert.Equal("0", DaoSwtDownHistory.SaveData(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(lines)), 0, out _, seat, false, "chat"));
                    Assert.Equal(new[] { "a photo?" }, DaoSwtDownHistory.GetChatHistoryByVisitorID(chat, seat).Rows.Cast<DataRow>().Select(r => (string)r["MESSAGE"]));
                }
            }
            finally
            {
                File.Delete(image);
                foreach (var file in placed) File.Delete(file);
            }
        }
    }
}
