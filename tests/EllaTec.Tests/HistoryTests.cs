using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using HistoryRecord.Common.Http;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 17 job 3: a chat's history. The day's download (CefAsyncAccounts.showSwtRunFrameStyleMode ->
    /// ModSwtDownHistory) into the site's history database, the local history read back from it, and the export of a
    /// chat to HTML. The download's tick read before its first request is a hidden SQL string (#314136), so the
    /// package is fetched and saved from behind it, as DownloadHistory does.</summary>
    public class HistoryTests : IDisposable
    {
        // The code reads its shipped files (the history database's template, the export's page) beside the program
        // (Application.StartupPath); under the test host that is the host's folder, not bin/: they are put there for
        // the tests and taken away after.
        static readonly string[] Shipped = { "ChatSQL.db", "WebData/ChatSQL.db", "Template/ExportChatHistoryBrowserHtmlTemplate.html" };
        readonly List<string> placed = new List<string>();

        public HistoryTests()
        {
            foreach (var name in Shipped)
            {
                var target = Path.Combine(System.Windows.Forms.Application.StartupPath, name);
                if (File.Exists(target)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), target);
                placed.Add(target);
            }
        }

        public void Dispose() { foreach (var file in placed) File.Delete(file); }

        static readonly string Day = DateTime.Now.ToString("yyyy-MM-dd");

        // two chats of the seat's site (one message with spaces, markup and an ampersand), one of another site
        static readonly string Chats = ("[{'sessionid':'V1','siteid':'LZA10000001','userid':'agent1','visitor':'Guest 1','status':10,'start':'DAYT09:00:00',"
            + "'messages':[{'id':1,'kind':2,'from':'visitor','name':'Guest 1','text':'hello, is the shop open?','time':'DAYT09:00:05'},"
            + "{'id':2,'kind':3,'from':'operator','name':'agent1','text':'Yes, <b>until 6pm</b> & weekends','time':'DAYT09:00:30'}]},"
            + "{'sessionid':'V2','siteid':'LZA10000001','userid':'agent1','visitor':'Guest 2','status':5,'start':'DAYT10:00:00',"
            + "'messages':[{'id':3,'kind':2,'from':'visitor','name':'Guest 2','text':'价格多少？','time':'DAYT10:00:02'}]},"
            + "{'sessionid':'W1','siteid':'LZB20000002','userid':'agent9','visitor':'Other','status':5,'start':'DAYT10:10:00',"
            + "'messages':[{'id':4,'kind':2,'from':'visitor','name':'Other','text':'not for LZA','time':'DAYT10:10:02'}]}]").Replace("DAY", Day);

        /// <summary>agent1 signed in through the accounts page, as the desk does it; its site's history database starts anew.</summary>
        static ModSwtPoolSyncItem SignIn(Desk desk)
        {
            Assert.True(DaoAccount.Login("client1", "pass1", out _));
            var main = new frmMain();
            Assert.NotEqual(IntPtr.Zero, main.Handle);
            main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
            Assert.True((bool)Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_DataLoad"))["success"]);
            var seat = AsApplication.SwtTaskList.Get("LZA10000001", "agent1");
            File.Delete(SqlLiteUtil.GetHisSqliteFullPath(seat.SiteId));
            return seat;
        }

        /// <summary>One step's request of ModSwtDownHistory.DownloadHistory, made as it makes it (the ticks are zero:
        /// nothing saved yet); the answer's body, expanded as it expands it.</summary>
        static MemoryStream Fetch(ModSwtPoolSyncItem seat, string step, wwHttp http)
        {
            http.Timeout = 60;
            http.PostMode = 2;
            var ms = new MemoryStream();
            var tw = new StreamWriter(ms);
            var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            tw.WriteLine(LREncrypt.Encrypt(seat.SiteId.Substring(3, 8), SystemPara.EncryptKey));
            tw.WriteLine(LREncrypt.Encrypt(month.Ticks.ToString(), SystemPara.EncryptKey));
            tw.WriteLine(step);
            tw.WriteLine(0); tw.WriteLine(0); tw.WriteLine(0); tw.WriteLine(""); tw.WriteLine(seat.SN);
            tw.Flush();
            var zip = new MemoryStream();
            ZipClass.CompressStream(ms, zip);
            http.AddPostZipFile("histick", zip);
            var reader = http.GetUrlStream(seat.Host + "/chatproj/serhis.aspx?sn=" + seat.SN);
            Assert.False(http.Error, http.ErrorMsg);
            var raw = new MemoryStream();
            reader.BaseStream.CopyTo(raw);
            var data = new MemoryStream();
            if (raw.Length > 0) ZipClass.ExpandBytes(raw.ToArray(), data);
            data.Position = 0;
            return data;
        }

        /// <summary>The local history of a chat (DaoSwtDownHistory.GetChatHistoryByVisitorID): its session's messages.</summary>
        static DataTable LocalHistory(ModSwtPoolSyncItem seat, string visitor)
        {
            var chat = new ModChatItem { OuName = visitor, SessionID = visitor, HistoryChatLoadIDList = new List<string>() };
            return DaoSwtDownHistory.GetChatHistoryByVisitorID(chat, seat);
        }

        [Fact]
        public void TheDaysChatsAreDownloadedIntoTheSiteDatabase()
        {
            using (var desk = new Desk())
            {
                File.WriteAllText(Path.Combine(desk.Data, "chats.json"), Chats);
                var seat = SignIn(desk);
                var http = new wwHttp();
                var package = Fetch(seat, "chat_first", http);
                Assert.Equal("application/chat-octet-stream", http.Headers["Content-Type"]);
                Assert.Equal("3", http.Headers["LineCount"]);   // the other site's chat is not sent
                Assert.Equal("0", DaoSwtDownHistory.SaveData(package, 0, out int saved, seat, false, "chat"));
                Assert.Equal(3, saved);
                Assert.True(File.Exists(SqlLiteUtil.GetHisSqliteFullPath(seat.SiteId)));   // made from the template
                Assert.Equal(new[] { "hello, is the shop open?", "Yes, <b>until 6pm</b> & weekends" },
                    LocalHistory(seat, "V1").Rows.Cast<DataRow>().Select(r => (string)r["MESSAGE"]));

                // the steps the stand-in keeps nothing for are skipped, as the downloader's control codes say
                Fetch(seat, "history", http = new wwHttp());
                Assert.Equal("409-skip-history", http.Headers["Content-Type"]);
            }
        }

        [Fact]
        public void TheLocalHistoryReadsOneChatAndSkipsWhatWasShown()
        {
            using (var desk = new Desk())
            {
                var seat = SignIn(desk);
                var t = new DateTime(2026, 12, 1, 9, 0, 0).Ticks;
                var lines = "V1 V1 Guest&#32;1 agent1 2 " + t + " first\nV1 V1 Guest&#32;1 agent1 3 " + (t + 1) + " second\n"
                    + "V2 V2 Guest&#32;2 agent1 2 " + (t + 2) + " other\n";
                Assert.Equal("0", DaoSwtDownHistory.SaveData(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(lines)), 0, out _, seat, false, "chat"));
                var v1 = LocalHistory(seat, "V1");
                Assert.Equal(new[] { "first", "second" }, v1.Rows.Cast<DataRow>().Select(r => (string)r["MESSAGE"]));
                Assert.Equal(new[] { 2, 3 }, v1.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["OPTYPE"])));
                Assert.Equal("other", (string)LocalHistory(seat, "V2").Rows[0]["MESSAGE"]);
                // a session already shown (HistoryChatLoadIDList) is not read again
                var chat = new ModChatItem { OuName = "V1", SessionID = "V1", HistoryChatLoadIDList = new List<string> { v1.Rows[0]["CHATID"].ToString() } };
                Assert.Empty(DaoSwtDownHistory.GetChatHistoryByVisitorID(chat, seat).Rows);
            }
        }

        [Fact]
        public void APackageWithABadLineSavesNothing()
        {
            using (var desk = new Desk())
            {
                var seat = SignIn(desk);
                var lines = "V1 V1 Guest agent1 2 " + DateTime.Now.Ticks + " kept?\nV1 V1 Guest agent1 two " + DateTime.Now.Ticks + " bad\n";
                Assert.Equal("-1", DaoSwtDownHistory.SaveData(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(lines)), 0, out int saved, seat, false, "chatfile"));
                Assert.Equal(0, saved);   // the position stays where it was
                Assert.Empty(LocalHistory(seat, "V1").Rows);
            }
        }

        [Fact]
        public void AChatIsExportedToHtmlAndAMissingTemplateIsReported()
        {
            // a web visitor's chat with the parts that the chat relay gives one (a bare ModChatItem lacks them)
            var chat = new ModChatItem { SessionID = "V1", AppType = EnumAppType.SWT, SwtVisitorInfo = new ModSwtVisitorInfo { CName = "Guest 1" }, MsgList = new ModChatMsgList(),
                SwtTrackInfos = new List<ModSwtTrackInfo>(), BaiduTuiGuangInfo = new ModBaiDuTuiGuangInfo(), TG360Info = new Mod360TGInfo(),
                ByteDanceTuiGuangInfo = new ModByteDanceTGInfo(), BaiduRobotIco = new BaiduRobotIco(), QuDaoRobotInfo = new ModelQuDaoRobotInfoItem() };
            chat.MsgList.Add(new ModChatMsgItem { MsgID = "1", MsgSource = EnumMsgSource.Visitor, MsgContent = "hello <there>", MsgTime = DateTime.Now });
            chat.MsgList.Add(new ModChatMsgItem { MsgID = "2", MsgSource = EnumMsgSource.Operator, MsgOperator = "agent1", MsgContent = "welcome", MsgTime = DateTime.Now });
            var file = Path.GetTempFileName();
            Assert.True(ExportChatHistoryUtil.ExportChatHistory(new ModSwtPoolSyncItem(), chat, file, out string error), error);
            var html = File.ReadAllText(file);
            Assert.Contains("<title>Guest 1网站</title>", html);
            Assert.Contains("welcome", html);
            Assert.Contains("data-msgid=\"1\"", html);

            var template = System.Windows.Forms.Application.StartupPath + "/Template/ExportChatHistoryBrowserHtmlTemplate.html";
            File.Move(template, template + ".away");
            try
            {
                Assert.False(ExportChatHistoryUtil.ExportChatHistory(new ModSwtPoolSyncItem(), chat, file, out error));
                Assert.Equal("模板文件不存在!", error);
            }
            finally { File.Move(template + ".away", template); }
        }
    }
}
