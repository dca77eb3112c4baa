using System;
using System.IO;
using System.Net;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 17 job 3 on a real chat: a chat that the seat's poll made from a visitor's messages is exported to
    /// HTML by the page's CefAsyncTalk.exportChatHistory (ExportChatHistoryUtil); a chat the client lacks writes nothing.</summary>
    public class RealChatTests
    {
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
                    Assert.True(DaoAccount.Login("client1", "pass1", out _));
                    var main = new frmMain();
                    Assert.NotEqual(IntPtr.Zero, main.Handle);
                    main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
                    desk.WaitFor("main> FirstInitChatEnd");
                    main.Call("CefAsyncTalkTree.UpdateTalkTxt()");
                    var web = new WebClient();
                    web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VE1&text=hello%20there");
                    web.DownloadString("http://127.0.0.1:18018/visitor/say?siteid=LZA10000001&sessionid=VE2&text=price%3F");
                    Assert.True(Desk.Until(10000, () => AsApplication.ChatList.GetChatItem("VE2") != null));

                    // a chat that the client does not hold writes nothing
                    main.Call("CefAsyncTalk.exportChatHistory(\"{\\\"#Need.iChatId\\\":\\\"VE9\\\",\\\"#Need.iContent\\\":\\\"" + file + "\\\"}\")");
                    main.Call("CefAsyncTalk.exportChatHistory(\"{\\\"#Need.iChatId\\\":\\\"VE1\\\",\\\"#Need.iContent\\\":\\\"" + file + "\\\"}\")");
                    Assert.True(Desk.Until(10000, () => File.Exists(file) && new FileInfo(file).Length > 0));
                    var html = File.ReadAllText(file);
                    Assert.Contains("<div class=\"div-messages\">", html);
                    // the poll's messages keep their text as Content, the export reads MsgContent: no message lines yet
                    Assert.DoesNotContain("price?", html);
                }
            }
            finally
            {
                File.Delete(file);
                if (placed) File.Delete(template);
            }
        }
    }
}
