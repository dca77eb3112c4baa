using System;
using System.IO;
using System.Reflection;
using Chromium;
using Chromium.Event;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Tasks;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 17 jobs 1 and 4: the session tree and chat list of the main page (CefAsyncTalkTree), the right-click
    /// menu that frmMain puts on its page (frmMain.3/.4), and the alerts (the visitor-waiting timeout, the popup notice).
    /// The seat signs in through the accounts page; its chats are put into the chat list as the seat's sync would.</summary>
    public class ChatDeskTests
    {
        static frmMain SignedInDesk(Desk desk)
        {
            Assert.True(DaoAccount.Login("client1", "pass1", out _));
            var main = new frmMain();
            Assert.NotEqual(IntPtr.Zero, main.Handle);   // the window, which the workers Invoke on
            main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
            Assert.True((bool)Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_DataLoad"))["success"]);
            // the settings page chooses the tree's site and the chat filters: channels (1: SWT) and sites taken in, visiting
            // visitors shown
            main.Call("CefAsyncHome.OnSystemSetting(\"{\\\"SiteId\\\":\\\"LZA10000001\\\",\\\"SessionFilter_AppType\\\":\\\"1\\\",\\\"SessionFilter_SiteID\\\":\\\"LZA10000001\\\",\\\"IsAllowVisitingChat\\\":true}\")");
            return main;
        }

        /// <summary>A chat of seat agent1 with one visitor message, as the seat's sync keeps it.</summary>
        static ModChatItem Chat(string session, string visitor, EnumChatState state, DateTime said)
        {
            var chat = new ModChatItem { AppID = "LZA10000001", AppUserId = "agent1", SessionID = session, Operator = "agent1",
                AppType = EnumAppType.SWT, Status = state, CustomID = session, VisitorName = visitor, StartTime = said,
                MsgList = new ModChatMsgList(), SwtVisitorInfo = new ModSwtVisitorInfo { VisitorID = "v-" + session } };
            chat.MsgList.Add(new ModChatMsgItem { MsgID = session + "-1", MsgSource = EnumMsgSource.Visitor, MsgContent = "hello", MsgTime = said, ClientSideTime = said });
            AsApplication.ChatList.Add(chat);
            return chat;
        }

        static void Raise(frmMain main, string menuEvent, EventArgs args)
        {
            var handler = main.ContextMenuHandler;
            var raised = (Delegate)typeof(CfxContextMenuHandler).GetField(menuEvent, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler);
            raised.DynamicInvoke(main, args);
        }

        [Fact]
        public void TheTreeListsTheSeatAndItsChatsAndTheMenuSetsAChatOnTop()
        {
            using (var desk = new Desk())
            {
                var main = SignedInDesk(desk);
                // the tree shows the seats of the site chosen in the settings (SystemSettingInfo.SiteId)
                main.Call("CefAsyncTalkTree.loadTalkTree(\"\")");
                var tree = Desk.Json(desk.WaitFor("#5848> #97096"));
                Assert.Equal("agent1", (string)tree["#34234"][0]["#5728"]);

                Chat("V1", "Guest 1", EnumChatState.Chating, DateTime.Now);
                Chat("V2", "Guest 2", EnumChatState.Visiting, DateTime.Now);
                // a list request without its search key is refused by the code's own check
                main.Call("CefAsyncTalkTree.getChatTree(\"{\\\"pageIndex\\\":0,\\\"pageSize\\\":20}\")");
                Assert.False((bool)Desk.Json(desk.WaitFor("main> GetChatTreeCallback"))["isLoad"]);
                main.Call("CefAsyncTalkTree.getChatTree(\"{\\\"TalkPageSearchKey\\\":\\\"\\\",\\\"pageIndex\\\":0,\\\"pageSize\\\":20}\")");
                var list = Desk.Json(desk.WaitFor("main> GetChatTreeCallback", 1));
                Assert.True((bool)list["isLoad"]);
                Assert.Equal(2, ((JArray)list["Value"]).Count);
                // the search box finds the first chat whose messages hold the text
                main.Call("CefAsyncTalkTree.searchUnamesMsgs(\"{\\\"Filters\\\":\\\"hello\\\",\\\"IsFilterReceptionWord\\\":true}\")");
                Assert.Equal("V1", (string)Desk.Json(desk.WaitFor("#5848> #101582"))["SessionID"]);

                // right-click on chat V1 (the page hands the clicked item's data first), then "set on top"
                main.Call("CefAsyncHome.JSSetSystemShowRightMenuDataInfo(\"{\\\"#14842\\\":\\\"#15316\\\",\\\"#6546\\\":\\\"V1\\\",\\\"#15384\\\":\\\"agent1\\\"}\")");
                var menu = new CfxOnBeforeContextMenuEventArgs();
                Raise(main, "OnBeforeContextMenu", menu);
                Assert.True(menu.Model.Count >= 2);
                Assert.Equal("V1", (string)JObject.Parse(AsApplication.Menu_SystemDataInfo)["#6546"]);
                Raise(main, "OnContextMenuCommand", new CfxOnContextMenuCommandEventArgs { CommandId = (int)EnumContextMenuType.SetSessionTop });
                Assert.True(AsApplication.ChatList.GetChatItem("V1").IsTop);
                Assert.False(AsApplication.ChatList.GetChatItem("V2").IsTop);
                // "invite" finds the chat's seat and hands the chat's id to the page
                Raise(main, "OnContextMenuCommand", new CfxOnContextMenuCommandEventArgs { CommandId = (int)EnumContextMenuType.CustomInviteChat });
                desk.WaitFor("#5848> #16508V1#11890");
            }
        }

        [Fact]
        public void AVisitorWaitingTooLongIsAlertedAndNewNoticesPopUp()
        {
            using (var desk = new Desk())
            {
                // the site's waiting limit (seconds|sound|window) comes with the seat's settings at sign-in (its name is hidden:
                // Dou.DbParaName's placeholder)
                File.WriteAllText(Path.Combine(desk.Data, "seatsettings.json"), "{'LZA10000001':{'#EnumDbDataField.COLUMNS_CONTENT.message2':'60|0|0'}}");
                var main = SignedInDesk(desk);
                var seat = AsApplication.SwtTaskList.Get("LZA10000001", "agent1");
                Desk.Until(5000, () => seat.SwtSettingInfo.ContainsKey(EnumSwtSettingParaKey.VReplyTimeout_share));
                GuestsWaitReplyTimeoutAlertTask.Init(main);

                Chat("V3", "Guest 3", EnumChatState.Chating, DateTime.Now.AddSeconds(-10));
                GuestsWaitReplyTimeoutAlertTask.Tick("");
                Assert.DoesNotContain("VReply_Timeout_OnTimeout", desk.Log);   // 10 s of 60: not yet
                Chat("V4", "Guest 4", EnumChatState.Chating, DateTime.Now.AddSeconds(-90));
                GuestsWaitReplyTimeoutAlertTask.Tick("");
                desk.WaitFor("main> VReply_Timeout_OnTimeout();");

                // the popup notice lists the new notices (here of a visitor who has written but is not yet in a chat)
                Chat("V5", "Guest 5", EnumChatState.Visiting, DateTime.Now);
                AsApplication.NoticeMsgList.Add("LZA10000001", "V5", EnumSwtNoticeMsgType.NewClientInfos, false, "V5-1", DateTime.Now, "new message");
                var notice = new frmMessageNotice(main);
                notice.ShowPosition();
                Assert.True(notice.Visible);
            }
        }
    }
}
