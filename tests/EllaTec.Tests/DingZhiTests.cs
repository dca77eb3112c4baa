using System;
using System.IO;
using System.Reflection;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 19 job 4: a customer's own code runs when the signed-in site's id is the customer's. Here the CYDENIX
    /// robot (CYDENIXBusinessUtil.IsDingZhiRobot): an agent's keyword answer to a visitor (CefAsyncTalk.submitKeyWord) is
    /// saved on the robot server and, on a CYDENIX seat only, also taught to the customer's robot (StudyQA).</summary>
    public class DingZhiTests
    {
        static void Chat(string site, string session)
        {
            var chat = new ModChatItem { AppID = site, AppUserId = "agent1", SessionID = session, Operator = "agent1", AppType = EnumAppType.SWT,
                Status = EnumChatState.Chating, CustomID = session, StartTime = DateTime.Now, MsgList = new ModChatMsgList(),
                SwtVisitorInfo = new ModSwtVisitorInfo { VisitorID = "v-" + session } };
            AsApplication.ChatList.Add(chat);
        }

        [Fact]
        public void ACydenixSeatTeachesItsRobotAndAnotherSiteDoesNot()
        {
            using (var desk = new Desk())
            {
                // a CYDENIX seat beside LZA's, and its seat-host row (prefix CYD)
                File.WriteAllText(Path.Combine(desk.Data, "accounts.json"), "[{'siteid':'LZA10000001','userid':'agent1','pwd':'secret','oname':'agent1','expire':30},"
                    + "{'siteid':'CYDENIX','userid':'agent1','pwd':'secret','oname':'agent1','expire':30}]");
                var key = (string)typeof(SwtServerHostUtil).GetField("ServerListKey", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
                var hosts = new ServerKindDS();
                foreach (var prefix in new[] { "LZA", "CYD" })
                    hosts.ServerList.Rows.Add(LREncrypt.Encrypt(prefix, key), false, LREncrypt.Encrypt("127.0.0.1:18018", key));
                var xml = new MemoryStream();
                hosts.WriteXml(xml);
                ZipClass.CompressFile(xml, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "server.xml"));

                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                Assert.NotEqual(IntPtr.Zero, main.Handle);
                foreach (var site in new[] { "LZA10000001", "CYDENIX" })
                    main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"" + site + "\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
                Assert.True(Desk.Until(15000, () => AsApplication.SwtTaskList.Get("CYDENIX", "agent1") != null && AsApplication.SwtTaskList.Get("LZA10000001", "agent1") != null));
                Chat("LZA10000001", "L1");
                Chat("CYDENIX", "C1");

                // another site: the keyword is saved for the seat (its site id and user id), nothing more
                main.Call("CefAsyncTalk.submitKeyWord(\"{\\\"ChatGlobalID\\\":\\\"L1\\\",\\\"ChildID\\\":\\\"hi there\\\",\\\"ReceiveID\\\":\\\"hello\\\",\\\"ResponseReceiveID\\\":\\\"hello\\\"}\")");
                var other = Desk.Json(desk.WaitFor("main> AsyncTalkCallbackKV(CefAsyncTalk.SubmitKeyWord"));
                Assert.True((bool)other["result"]);
                Assert.Equal("", (string)other["msg"]);
                var saved = (JObject)JArray.Parse(File.ReadAllText(Path.Combine(desk.Data, "robotkeywords.json")))[0];
                Assert.Equal("LZA10000001", (string)saved["siteid"]);
                Assert.Equal("agent1", (string)saved["userid"]);

                // CYDENIX: the keyword is saved, then the customer's robot is to learn the answer; its request id is a GUID in a
                // hidden format ("#157418" here), so the call fails before it is sent and the page is told so
                main.Call("CefAsyncTalk.submitKeyWord(\"{\\\"ChatGlobalID\\\":\\\"C1\\\",\\\"ChildID\\\":\\\"100 yuan\\\",\\\"ReceiveID\\\":\\\"price\\\",\\\"ResponseReceiveID\\\":\\\"how much\\\"}\")");
                var cydenix = Desk.Json(desk.WaitFor("main> AsyncTalkCallbackKV(CefAsyncTalk.SubmitKeyWord", 1));
                Assert.StartsWith("添加到七巴答系统失败", (string)cydenix["msg"]);
                Assert.Equal(2, JArray.Parse(File.ReadAllText(Path.Combine(desk.Data, "robotkeywords.json"))).Count);
            }
        }
    }
}
