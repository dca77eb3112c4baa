using System;
using System.IO;
using System.Linq;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 18, desk tools (jobs 6, 2, 3, 4): the service centre's templates, the
    /// customer page over a chat's archive, the robot server behind the Robot right, the voice-to-text notice.</summary>
    public class DeskToolsTests
    {
        /// <summary>The signed-in desk: the client account, the main window, seat agent1 signed in from the accounts page.</summary>
        static ModSwtPoolSyncItem SignIn(Desk desk, out frmMain main)
        {
            Assert.True(DaoAccount.Login("client1", "pass1", out _));
            main = new frmMain();
            Assert.NotEqual(IntPtr.Zero, main.Handle);   // the window, which the workers Invoke on
            main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
            Assert.True((bool)Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_DataLoad"))["success"]);
            return AsApplication.SwtTaskList.Get("LZA10000001", "agent1");
        }

        // job 6: the service centre's message templates of a seat and its status-change push; a template without a
        // receiver is not taken, a push of a template the centre does not hold is refused (nothing stored)
        [Fact]
        public void ServiceCentreTemplatesLoadAndTheSeatsStatusChangeIsPushed()
        {
            using (var desk = new Desk())
            {
                File.WriteAllText(Path.Combine(desk.Data, "servicecenter_templates.json"), "[{'ID':'" + DaoServiceCenter.SettingOperatorStatusChange
                    + "','ReceiveOperator':'agent1','SendWhere':'{\"data\":{\"thing34\":\"x\"}}','PushSite':'LZA10000001'},{'ID':'"
                    + DaoServiceCenter.ChatTimeOut + "','ReceiveOperator':'','SendWhere':'{\"data\":{\"thing1\":\"x\"}}'}]");
                var seat = SignIn(desk, out _);   // the seat's sign-in loads its templates (InitLoginData -> SwtItemWork)
                Assert.True(desk.Served("POST /api/ClientApi/Online/TemplatePush", 10));
                var pushes = JArray.Parse(File.ReadAllText(Path.Combine(desk.Data, "templatepushes.json")));
                Assert.Equal(DaoServiceCenter.SettingOperatorStatusChange, (string)pushes.Last["SId"]);
                Assert.Contains("初始化模版完成", (string)pushes.Last["Data"]);
                Assert.Null(DaoServiceCenter.GetModServiceCenterNotice(seat, DaoServiceCenter.ChatTimeOut));
                int count = pushes.Count;
                DaoServiceCenter.SendTemplateMsg(seat, "no-such-template", 1, "{}");
                Assert.Equal(count, JArray.Parse(File.ReadAllText(Path.Combine(desk.Data, "templatepushes.json"))).Count);
            }
        }

        // job 6: the leaving messages of the signed-in sites (DaoLeavingMessage, over the encrypted site list) and their read
        // mark (an unknown message is refused: it stays unread); a work order (DaoGongDan) with a title goes in, one without
        // is refused with the centre's text; the sites' pay-back notice
        [Fact]
        public void LeavingMessagesWorkOrdersAndNotices()
        {
            using (var desk = new Desk())
            {
                File.WriteAllText(Path.Combine(desk.Data, "leavingmessages.json"), "[{'id':1,'siteid':'LZA10000001','name':'访客1','content':'请回电'},"
                    + "{'id':2,'siteid':'LZA10000001','name':'访客2','content':'价格？'},{'id':3,'siteid':'LZB20000002','name':'访客3','content':'x'}]");
                var messages = DaoLeavingMessage.GetLeavingMessageCount("LZA10000001");
                Assert.Equal(new[] { 1, 2 }, messages.Select(m => (int)m["id"]).ToArray());
                DaoLeavingMessage.SetReadLeavingMessage(new JObject { ["id"] = 1, ["enterpriseId"] = "LZA10000001", ["siteidsName"] = "LZA10000001" });
                DaoLeavingMessage.SetReadLeavingMessage(new JObject { ["id"] = 9, ["enterpriseId"] = "LZA10000001", ["siteidsName"] = "LZA10000001" });
                Assert.Equal(new[] { 2 }, DaoLeavingMessage.GetLeavingMessageCount("LZA10000001").Select(m => (int)m["id"]).ToArray());
                Assert.Equal(2, DaoLeavingMessage.GetLeavingMessageCount("LZA10000001,LZB20000002").Count);

                Assert.True(DaoGongDan.SendGongDan(1, "LZA10000001", 1, "无法登录", "坐席登录后掉线", "张三", "13900000000", "", "", "", out string error));
                Assert.False(DaoGongDan.SendGongDan(1, "LZA10000001", 1, "", "没有标题", "张三", "", "", "", "", out error));
                Assert.Equal("标题和内容不能为空", error);
                Assert.Single(JArray.Parse(File.ReadAllText(Path.Combine(desk.Data, "gongdan.json"))));

                // the pay-back (freeze) notice of the sites (DaoNotice.GetNewNotice, read by CommonTask.4); an unknown site
                // gets an empty notice
                File.WriteAllText(Path.Combine(desk.Data, "notices.json"), "{'LZA10000001':{'0':'LZA10000001','1':'2','2':'2026-12-19 10:00'}}");
                var notice = DaoNotice.GetNewNotice(new System.Collections.Generic.List<string> { "LZA10000001" });
                Assert.Equal("2", (string)notice[((int)EllaTec.Codes.Common.EnumPayBackPush.FreezeNum).ToString()]);
                Assert.Empty(DaoNotice.GetNewNotice(new System.Collections.Generic.List<string> { "LZB99999999" }));
            }
        }

        // job 2: the customer page's functions over the current chat (CefAsyncCustom): a text goes to the chat page (the tag
        // stripping's patterns are hidden strings), a text over 150 characters and another session are refused, the visitor's archive reaches the page; the quick
        // page's archive of a visitor not cached comes from the archives server, an unknown chat is refused
        [Fact]
        public void TheCustomerPageSendsToTheCurrentChatAndGetsItsArchive()
        {
            using (var desk = new Desk())
            {
                File.WriteAllText(Path.Combine(desk.Data, "archives.json"), "[{'SiteId':'LZA10000001','VISITOR':'tvisitor2','CNAME':'李四','TEL':'13700000000'}]");
                SignIn(desk, out var main);
                AsApplication.ChatList.Add(new ModChatItem { SessionID = "TV2", AppID = "LZA10000001", AppUserId = "agent1", SwtVisitorInfo = new ModSwtVisitorInfo { VisitorID = "tvisitor2" } });
                var chat = new ModChatItem { SessionID = "TV1", AppID = "LZA10000001", AppUserId = "agent1", SwtVisitorInfo = new ModSwtVisitorInfo { VisitorID = "tvisitor1" } };
                AsApplication.ChatList.Add(chat);
                AsApplication.VisitorArchivesList.Add(new ModVisitorArchivesItem { ID = "tvisitor1", Name = "张三", Mobile = "13900000000" });
                AsApplication.CurrentChatInfo.SessionID = "TV1";
                try
                {
                    Assert.True(main.Call("CefAsyncCustom.GetLocalChatSid(\"TV1\", \"hello\")").BoolValue);
                    Assert.Equal("CefAsyncCustom.SendChatMessage> SendChatMessage(\"hello\");", desk.WaitFor("CefAsyncCustom.SendChatMessage>").TrimEnd());
                    Assert.False(main.Call("CefAsyncCustom.GetLocalChatSid(\"TV1\", \"" + new string('x', 151) + "\")").BoolValue);
                    desk.WaitFor("main> alert('发送内容不能超过150个字')");
                    Assert.False(main.Call("CefAsyncCustom.GetVisitArchivesData(\"TV2\")").BoolValue);
                    desk.WaitFor("main> alert('聊天框起始打开错误编号：101400')");
                    Assert.True(main.Call("CefAsyncCustom.GetVisitArchivesData(\"TV1\")").BoolValue);
                    var archive = Desk.Json(desk.WaitFor("CefAsyncCustom> GetVisitorArchivesData.ReciveTalk"));
                    Assert.Equal("张三", (string)archive["name"]);
                    // the archive of a visitor not cached comes from the archives server (CefAsyncQuick.5 -> DaoArchives.GetVisitorArchives)
                    main.Call("CefAsyncQuick.sts4UxdyPvc(\"{\\\"ChatKey\\\":\\\"TV2\\\"}\")");
                    var answer = Desk.Json(desk.WaitFor("sts4UxdyPvc> host.asyncArchives"));
                    Assert.True((bool)answer["status"]);
                    Assert.Equal("李四", (string)answer["archives"]["Name"]);
                    main.Call("CefAsyncQuick.sts4UxdyPvc(\"{\\\"ChatKey\\\":\\\"TV9\\\"}\")");
                    Assert.False((bool)Desk.Json(desk.WaitFor("sts4UxdyPvc> host.asyncArchives", 1))["status"]);
                }
                finally
                {
                    AsApplication.CurrentChatInfo.SessionID = "";
                    AsApplication.ChatList.DeleteByWhere(c => c.SessionID == "TV1" || c.SessionID == "TV2");
                    AsApplication.VisitorArchivesList.DeleteByWhere(a => a.ID == "tvisitor1" || a.ID == "tvisitor2");
                }
            }
        }

        // job 3: the robot server's knowledge-base sync (CommonTask Tick -> DaoRobot.GetServiceKnowledgeBase) stays behind the
        // Robot right (the stand-ins grant none); from behind it the seat's sync and its robot settings (queued by the
        // seat's sign-in with {siteId, userId}) ask the robot server; a seat that is not signed in asks nothing
        [Fact]
        public void TheRobotServerIsAskedOnlyBehindTheRobotRight()
        {
            using (var desk = new Desk())
            {
                var seat = SignIn(desk, out _);
                DaoRobot.GetServiceKnowledgeBase("");
                Assert.False(desk.Served("POST /robot/adm/3010/manual", 1));

                seat.SwtFunctionAuthList.Add(new ModSwtFunctionAuthItem { AuthKey = EnumSwtFunctionAuth.Robot, Isopen = 1, AuthMaxTime = DateTime.Now.AddDays(1) });
                DaoRobot.GetServiceKnowledgeBase("");
                Assert.True(desk.Served("POST /robot/adm/3010/manual", 5));

                DaoRobot.GetServiceSetting(new JObject { ["siteId"] = "LZA10000001", ["userId"] = "agent9" });
                Assert.False(desk.Served("POST /robot/adm/3960/time_stamp", 1));
                DaoRobot.GetServiceSetting(new JObject { ["siteId"] = "LZA10000001", ["userId"] = "agent1" });
                Assert.True(desk.Served("POST /robot/adm/3960/time_stamp", 5));
            }
        }

        // job 4: a voice message's text is handed to the seat's server (DaoSwtVoice.NoticeSwtServiceVideoToText, as
        // CefAsyncTalk.29 calls it); without a message id the server refuses; the translation
        [Fact]
        public void AVoiceTextReachesTheSeatsServerAndATextIsTranslated()
        {
            using (var desk = new Desk())
            {
                var seat = SignIn(desk, out _);
                Assert.True(DaoSwtVoice.NoticeSwtServiceVideoToText(seat, "V1", "m1", "你好"));
                Assert.True(DaoSwtVoice.NoticeSwtServiceVideoToText(seat, "V1", "m2", "在吗"));
                Assert.False(DaoSwtVoice.NoticeSwtServiceVideoToText(seat, "V1", "", "x"));
                var texts = JArray.Parse(File.ReadAllText(Path.Combine(desk.Data, "voicetexts.json")));
                Assert.Equal(new[] { "你好", "在吗" }, texts.Select(t => (string)t["text"]).ToArray());
                Assert.Equal("10000001", (string)texts[0]["siteid"]);
                // the third-party translation (DaoSwtTranslator, as CefAsyncTalk.16's translateText calls it): each line comes
                // back translated, an empty text gives nothing
                File.WriteAllText(Path.Combine(desk.Data, "translations.json"), "{'zh-en':{'你好':'Hello','在吗':'Are you there'}}");
                Assert.Equal("Hello\r\nAre you there", DaoSwtTranslator.Translator("你好\r\n在吗", "zh", "en"));
                Assert.Equal("", DaoSwtTranslator.Translator("", "zh", "en"));
            }
        }

        // job 3, round 8: a hosting robot's reply (DaoTuoGuanServer.SendSwtMsgTuoGuan, as the hosting loop CommonTask.5 calls it
        // behind the Robot right) goes through the wait-send list to the seat's send (DaoSwtServer.SendMsgToSwt, a robot
        // message). That send's page name is a hidden string joined to the host ("str_386754"): the request reaches the chat
        // server under the placeholder, which serves no such page. The script's "暂时不回复" (no reply for now) sends nothing.
        [Fact]
        public void AHostingReplyGoesThroughTheWaitSendListToTheSeatsSend()
        {
            using (var desk = new Desk())
            {
                var seat = SignIn(desk, out _);
                var chat = new ModChatItem { SessionID = "TV3", AppID = "LZA10000001", AppUserId = "agent1", RobotHuaShuInfo = new ModRobotHuaShuItem() };
                chat.RobotHuaShuInfo.HuaShu = "暂时不回复";
                DaoTuoGuanServer.SendSwtMsgTuoGuan(seat, chat, "您好，请问有什么可以帮您？");
                Assert.False(desk.Served("POST /str_386754", 2));
                chat.RobotHuaShuInfo.HuaShu = "{}";
                DaoTuoGuanServer.SendSwtMsgTuoGuan(seat, chat, "您好，请问有什么可以帮您？");
                Assert.True(desk.Served("POST /str_386754", 10));
            }
        }

        // job 6, round 8: the local send-message cache (DaoLocalSendMsg; Main loads it at the start with InitCache) is made from
        // the shipped template LocalSendMsg\localSendMsg.db in its per-install folder; saved texts come back from it and
        // their count goes down by one; an unknown id changes nothing. The local visitor-archives store (<site>_archives.db
        // from Data\archives.db) opens and pages (empty).
        [Fact]
        public void TheLocalSendMessageCacheAndTheArchivesStoreOpenFromTheirTemplates()
        {
            var placed = new System.Collections.Generic.List<string>();
            foreach (var name in new[] { "LocalSendMsg/localSendMsg.db", "Data/archives.db" })
            {
                var target = Path.Combine(System.Windows.Forms.Application.StartupPath, name);
                if (File.Exists(target)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), target);
                placed.Add(target);
            }
            try
            {
                AsApplication.SystemSettingInfo.Others_LocalSendMsgLocalFileName = "";
                Assert.NotNull(DaoLocalSendMsg.GetData());
                DaoLocalSendMsg.SavaData("您好，请问有什么可以帮您？");
                DaoLocalSendMsg.SavaData("请稍等");
                var rows = DaoLocalSendMsg.GetData().Rows.Cast<System.Data.DataRow>().ToList();
                Assert.Equal(new[] { "您好，请问有什么可以帮您？", "请稍等" }, rows.Select(r => (string)r["Content"]).ToArray());
                long id = Convert.ToInt64(rows[1]["ID"]);
                DaoLocalSendMsg.UpdateCishu(id);
                DaoLocalSendMsg.UpdateCishu(99999);
                rows = DaoLocalSendMsg.GetData().Rows.Cast<System.Data.DataRow>().ToList();
                Assert.Equal(new[] { 1L, 0L }, rows.Select(r => Convert.ToInt64(r["Cishu"])).ToArray());

                Assert.NotNull(DaoArchives.GetArchivesDataPage("LZA10000001", 1, 20, 0, "", "", "2000-01-01 00:00:00", "2100-01-01 00:00:00", out int total));
                Assert.Equal(0, total);
            }
            finally
            {
                foreach (var file in placed) File.Delete(file);
            }
        }
    }
}
