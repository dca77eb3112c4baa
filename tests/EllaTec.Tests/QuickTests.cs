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
    /// <summary>What a seat's sign-in pulls (issue 3 job 3: quick replies by the answer's "cannt", chat kinds by its "SDK")
    /// and the quick-reply page functions of CefAsyncQuick (issue 18 job 1), over the stand-in's /api/client/loaddata.</summary>
    public class QuickTests
    {
        const long Ticks = 638700000000000000;

        /// <summary>The seat's quick replies in the stand-in (two groups, two phrases, one shared reply of the site), a
        /// sign-in answer that names their version and two chat kinds, the site's tags (one of them switched off); no local
        /// quick file and no quick replies in memory.</summary>
        static void Seed(Desk desk)
        {
            File.WriteAllText(Path.Combine(desk.Data, "accounts.json"), "[{'siteid':'LZA10000001','userid':'agent1','pwd':'secret','oname':'agent1','expire':30,"
                + "'login':{'SDK':'1,VIP,2|2,Normal','cannt':'" + Ticks + "'}}]");
            File.WriteAllText(Path.Combine(desk.Data, "quickreplies.json"), "{'LZA10000001':{'ticks':" + Ticks + ",'replies':["
                + "{'id':1,'title':'问候','pid':'','html':'','userid':'agent1'},{'id':2,'title':'你好','pid':'1','html':'您好','userid':'agent1'},"
                + "{'id':3,'title':'再见','pid':'1','html':'再见','userid':'agent1'},{'id':4,'title':'地址','pid':'','html':'北京','level':1,'userid':'agent1'},"
                + "{'id':9,'title':'共享','pid':'','html':'全站','userid':''}]}}");
            File.WriteAllText(Path.Combine(desk.Data, "tags.json"), "{'LZA10000001':{'rows':[{'id':1,'name':'意向','dsflag':'0','ordernum':2},"
                + "{'id':2,'name':'已成交','dsflag':'0','ordernum':1},{'id':3,'name':'停用','dsflag':'1','ordernum':0}],'cat_rows':[{'id':10,'name':'客户','dsflag':'0','ordernum':1}]}}");
            DaoSwtQuick.RemoveQuickFile("LZA10000001", "agent1");
            AsApplication.SwtQuickList.RemoveBySiteId("LZA10000001");
        }

        static frmMain SignIn(Desk desk)
        {
            Assert.True(DaoAccount.Login("client1", "pass1", out _));
            var main = new frmMain();
            Assert.NotEqual(IntPtr.Zero, main.Handle);
            main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
            Assert.True((bool)Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_DataLoad"))["success"]);
            return main;
        }

        static int Replies() => AsApplication.SwtQuickList.GetListByWhere(q => q.SiteId == "LZA10000001" && q.BelongToUser == "agent1").Count;

        [Fact]
        public void TheSignInPullsTheSeatsQuickRepliesAndChatKindsAndTheNextSignInReadsTheFile()
        {
            using (var desk = new Desk())
            {
                Seed(desk);
                SignIn(desk);
                // the answer's version (cannt) is newer than the missing local file: downloaded at sign-in, stamped with it
                Assert.True(desk.Served("POST /api/client/loaddata", 10));
                Assert.True(Desk.Until(5000, () => Replies() == 4));
                Assert.Equal(Ticks, DaoSwtQuick.GetQuickLocalPathTicks("LZA10000001", "agent1"));
                var kinds = AsApplication.SwtTaskList.Get("LZA10000001", "agent1").ChatKindList.GetList();
                Assert.Equal(new[] { "VIP", "Normal" }, kinds.Select(k => k.Name));
                Assert.Equal(2, kinds[0].IconIndex);
                // the site's tags from the archives server (DaoTag.InitTag): the ones in use, by their order
                var seat = AsApplication.SwtTaskList.Get("LZA10000001", "agent1");
                Assert.True(Desk.Until(10000, () => seat.TagInfo?["rows"] != null));
                Assert.Equal(new[] { 2, 1 }, seat.TagInfo["rows"].Select(t => (int)t["id"]));
                // the function rights stay closed (their address and keys are hidden strings; the right checks refuse)
                Assert.Null(seat.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.Robot));

                // the next sign-in with the same version reads the local file (InitLoginData -> ReadQuickFromFile)
                AsApplication.SwtQuickList.RemoveBySiteId("LZA10000001");
                DaoSwtServer.InitLoginData(seat.Host, "LZA10000001", "agent1", seat.SwtLoginResult);
                Assert.True(Desk.Until(5000, () => Replies() == 4));
            }
        }

        [Fact]
        public void TheQuickPageListsTheRepliesAsTreeAndSeedAndRemovesThem()
        {
            using (var desk = new Desk())
            {
                Seed(desk);
                var main = SignIn(desk);
                Assert.True(Desk.Until(5000, () => Replies() == 4));

                main.Call("CefAsyncQuick.AsyncQuickSentence(\"LZA10000001\")");
                var sentences = Desk.Json(desk.WaitFor("about:blank> AsyncQuickSentenceCallBack"));
                Assert.True((bool)sentences["State"]);
                Assert.Equal(new[] { 1, 2, 3, 4 }, sentences["Data"].Select(d => (int)d["id"]));
                Assert.Equal("", (string)sentences["Data"][0]["html"]);          // a group carries no text
                Assert.Equal("LZA10000001,agent1", (string)sentences["QuickCenters"]);

                // the seed offsets the ids by 100000 in what it sends, the same on every call
                main.Call("CefAsyncQuick.Av54UwYfbIC(\"LZA10000001\")");
                main.Call("CefAsyncQuick.Av54UwYfbIC(\"LZA10000001\")");
                var seed = Desk.Json(desk.WaitFor("Av54UwYfbIC> host.asyncSeed", 1));
                Assert.Equal(new[] { 100001, 100002, 100003, 100004 }, seed["payload"].Select(d => (int)d["id"]));
                Assert.Equal(100001, (int)seed["payload"][1]["parentid"]);

                // mistakes the code checks: a list comparison with one argument, a lead menu for a chat that is not there
                Assert.False(main.Call("CefAsyncQuick.IsSettingListChanged(\"a,b\")").BoolValue);
                Assert.False(main.Call("CefAsyncQuick.IsSettingListChanged(\"a,b\", \"b,a\")").BoolValue);
                main.Call("CefAsyncQuick.AsyncQuickMenu(\"{\\\"State\\\":\\\"no-such-chat\\\",\\\"Data\\\":\\\"{}\\\"}\")");
                Assert.False((bool)Desk.Json(desk.WaitFor("about:blank> AsyncQuickMenuCallBack"))["State"]);

                Assert.True(main.Call("CefAsyncQuick.RemoveQuickBySiteId(\"LZA10000001\")").BoolValue);
                Assert.Equal(0, Replies());
            }
        }

        /// <summary>The common phrases of a chat's seat (CefAsyncTalkTree.3, kept in the site's ChangYongYaoQingYu.dat and read
        /// back at the seat's sign-in). Tried from behind a gap: the client never puts a chat from the poll into its pool
        /// (README, chat relay), so the chat is put there by hand, and the channel filter set to let its channel in.</summary>
        [Fact]
        public void TheCommonPhrasesOfAChatAreSavedAndReadBackAtSignIn()
        {
            using (var desk = new Desk())
            {
                Seed(desk);
                var main = SignIn(desk);
                var seat = AsApplication.SwtTaskList.Get("LZA10000001", "agent1");
                string filter = AsApplication.SystemSettingInfo.SessionFilter_AppType;
                AsApplication.ChatList.Add(new ModChatItem { SessionID = "Q1", AppID = "LZA10000001", AppUserId = "agent1", AppType = EnumAppType.SWT });
                AsApplication.SystemSettingInfo.SessionFilter_AppType = ((int)EnumAppType.SWT).ToString();
                try
                {
                    seat.ChangYongInviteMessage.Clear();
                    Assert.True(main.Call("CefAsyncTalkTree.setChangYongHuaItem(\"Q1\", 0, \"您好\")").BoolValue);
                    Assert.True(main.Call("CefAsyncTalkTree.setChangYongHuaItem(\"Q1\", 7, \"电话\")").BoolValue);   // past the end: appended
                    Assert.True(main.Call("CefAsyncTalkTree.setChangYongHuaItem(\"Q1\", 2, \"地址\")").BoolValue);
                    // mistakes the code checks: an empty phrase, a place that is not there, an unknown chat
                    Assert.False(main.Call("CefAsyncTalkTree.setChangYongHuaItem(\"Q1\", 0, \"\")").BoolValue);
                    Assert.False(main.Call("CefAsyncTalkTree.deleteChangYongHuaItem(\"Q1\", 9)").BoolValue);
                    Assert.False(main.Call("CefAsyncTalkTree.setChangYongHuaItem(\"no-such-chat\", 0, \"x\")").BoolValue);
                    Assert.True(main.Call("CefAsyncTalkTree.deleteChangYongHuaItem(\"Q1\", 1)").BoolValue);

                    // the next sign-in of the seat reads them from the site's file
                    seat.ChangYongInviteMessage.Clear();
                    DaoSwtServer.InitLoginData(seat.Host, "LZA10000001", "agent1", seat.SwtLoginResult);
                    Assert.Equal(new[] { "您好", "地址" }, seat.ChangYongInviteMessage);
                }
                finally
                {
                    AsApplication.SystemSettingInfo.SessionFilter_AppType = filter;
                    AsApplication.ChatList.DeleteByWhere(c => c.SessionID == "Q1");
                    File.Delete(SystemPara.LocalDataPath + "\\LZA10000001\\ChangYongYaoQingYu.dat");
                }
            }
        }
    }
}
