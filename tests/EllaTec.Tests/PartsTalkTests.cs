using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 19 job 2: frmMain's receiver (WndProc) of what a started part sends by WM_COPYDATA. Mono has no
    /// user32 to deliver the message, so it is handed to the receiver as Windows would: Msg 74, LParam a COPYDATASTRUCT.</summary>
    public class PartsTalkTests
    {
        static void Deliver(frmMain main, string lpData)
        {
            var cds = new CymeRia.Code.ImportFromDLL.COPYDATASTRUCT { cbData = lpData.Length, lpData = lpData };
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
            try
            {
                Marshal.StructureToPtr(cds, p, false);
                var args = new object[] { Message.Create(main.Handle, 74, IntPtr.Zero, p) };
                typeof(frmMain).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, args);
            }
            finally { Marshal.FreeHGlobal(p); }
        }

        [Fact]
        public void AClosingPartsMessageReachesThePageAndAForeignOneIsDropped()
        {
            using (var desk = new Desk())
            {
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                // ObdaNor's close notice as its frmMain sends it: a ProcessMessage, URL-encoded, key "EllaTec", OldSwtKey
                string close = "{\"msgtype\":\"ObdaNor\",\"msgtext\":\"{\\\"action\\\":\\\"closeappcallback\\\",\\\"text\\\":\\\"{\\\\\\\"siteid\\\\\\\":\\\\\\\"LZA10000001\\\\\\\",\\\\\\\"userid\\\\\\\":\\\\\\\"agent1\\\\\\\",\\\\\\\"appname\\\\\\\":\\\\\\\"ObdaNor\\\\\\\"}\\\"}\",\"sendid\":\"0\"}";
                Deliver(main, EllaTec.Codes.Common.LrPoint.EnString(HttpUtility.UrlEncode(close), "EllaTec", EnumLrPointKey.OldSwtKey));
                string line = desk.WaitFor("jsCallNet> NetTalk.DoIPCPreEvent(");
                Assert.Equal("ObdaNor", (string)Desk.Json(line)["msgtype"]);
                Assert.Contains("closeappcallback", (string)Desk.Json(line)["msgtext"]);
                // a message under another key (EllaTec's own sender, CurrentSystemKey) is not read: nothing more reaches the page
                Deliver(main, EllaTec.Codes.Common.LrPoint.EnString(HttpUtility.UrlEncode(close), "EllaTec", EnumLrPointKey.CurrentSystemKey));
                Deliver(main, "not encrypted");
                Assert.False(Desk.Until(1500, () => desk.Log.Split('\n').Length > 0 && CountOf(desk.Log, "NetTalk.DoIPCPreEvent(") > 1));
            }
        }

        /// <summary>A part's message in the form its sender builds ({msgtype, msgtext{action, text}, sendid}, URL-encoded, key
        /// "EllaTec", OldSwtKey).</summary>
        static string PartsMessage(string part, string action, JObject text, string callback = "")
        {
            var message = new JObject { { "msgtype", part }, { "msgtext", new JObject { { "action", action }, { "text", text.ToString(Newtonsoft.Json.Formatting.None) } } }, { "sendid", "0" }, { "callbackfunction", callback } };
            return EllaTec.Codes.Common.LrPoint.EnString(HttpUtility.UrlEncode(message.ToString(Newtonsoft.Json.Formatting.None)), "EllaTec", EnumLrPointKey.OldSwtKey);
        }

        [Fact]
        public void APartsOpenCloseAndHistorySyncRequestsAreActedOn()
        {
            using (var desk = new Desk())
            {
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                var main = new frmMain();
                Assert.NotEqual(IntPtr.Zero, main.Handle);
                main.Call("CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")");
                Assert.True((bool)Desk.Json(desk.WaitFor("accounts> AccountsForm._L_UcEvent_DataLoad"))["success"]);
                var seat = new JObject { { "siteid", "LZA10000001" }, { "userid", "agent1" }, { "appname", "CymeRia" } };
                // CymeRia's window announces itself: the launchers and FindServiceWindow find it afterwards
                Deliver(main, PartsMessage("CymeRia", "openappcallback", new JObject(seat) { { "formid", 4242 } }));
                Assert.Equal("LZA10000001agent1", AsApplication.DicOtherAppOpenInfo["CymeRia"]);
                Assert.Equal("4242", AsApplication.DicOtherAppOpenInfo["CymeRiaLZA10000001agent1"]);
                Deliver(main, PartsMessage("CymeRia", "closeappcallback", seat));
                Assert.False(AsApplication.DicOtherAppOpenInfo.ContainsKey("CymeRia"));
                Assert.False(AsApplication.DicOtherAppOpenInfo.ContainsKey("CymeRiaLZA10000001agent1"));
                // ObdaNor asks for the seat's operators: the answer (the seat's operator names, under its callback name) goes
                // to sendid by SendToLRAppPara, which Mono delivers nowhere; the receiver logs it
                // (the seat's operator list, as the settings' OperatorDeptment fills it: the stand-in sends none)
                AsApplication.SwtTaskList.Get("LZA10000001", "agent1").SwtOperatorList.Add(new ModSwtOperatorStatesItem { OperatorName = "agent2" });
                Deliver(main, PartsMessage("ObdaNor", "getoperators", new JObject { { "siteid", "LZA10000001" }, { "userid", "agent1" } }, "getoperators_callback"));
                string errorLog = System.IO.Path.Combine(EllaTec.Codes.Common.ErrorLog.m_FilePath.Replace('\\', '/'), DateTime.Now.ToString("yyyyMMdd") + ".txt");
                Assert.Contains("getoperators LZA10000001 agent1 -> 0 getoperators_callback: {\"operators\":\"[\\\"agent2\\\"]\"}", System.IO.File.ReadAllText(errorLog));
                // a sync request for a seat that is not signed in (a mistake) starts nothing
                var day = DateTime.Today;
                var range = new JObject { { "startTime", day.AddDays(-2).Ticks.ToString() }, { "endTime", day.Ticks.ToString() }, { "siteid", "LZA10000001" }, { "userid", "nobody" } };
                Deliver(main, PartsMessage("CymeRia", "CymeRiaSyncLRData", range));
                Assert.NotEqual(EnumDownHistoryType.CymeRiaSyncLRData, ModSwtDownHistory.DownInstance.CallFormCmd);
                // CymeRia's sync request for the seat starts the history download over its range
                range["userid"] = "agent1";
                Deliver(main, PartsMessage("CymeRia", "CymeRiaSyncLRData", range));
                try
                {
                    Assert.Equal(EnumDownHistoryType.CymeRiaSyncLRData, ModSwtDownHistory.DownInstance.CallFormCmd);
                    Assert.Equal(day.AddDays(-2), ModSwtDownHistory.DownInstance.StartTime);
                    Assert.Same(AsApplication.SwtTaskList.Get("LZA10000001", "agent1"), ModSwtDownHistory.DownInstance.SwtItem);
                }
                finally { EndDownload(); }
            }
        }

        /// <summary>Cancels the download the test started and waits for its worker to end, so that its progress timer (whose
        /// FindWindow Mono lacks) does not tick in a later test.</summary>
        static void EndDownload()
        {
            ModSwtDownHistory.CancelDownloadJob(null);
            var worker = (System.ComponentModel.BackgroundWorker)typeof(ModSwtDownHistory).GetField("bck", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ModSwtDownHistory.DownInstance);
            for (int i = 0; i < 400 && worker.IsBusy; i++)
            {
                ModUpdateDownProgress.DownProgressInstance.StopProgressbar();
                try { Application.DoEvents(); } catch (EntryPointNotFoundException) { }
                System.Threading.Thread.Sleep(50);
            }
            for (int i = 0; i < 10; i++)
            {
                try { Application.DoEvents(); } catch (EntryPointNotFoundException) { }
                System.Threading.Thread.Sleep(20);
            }
            ModUpdateDownProgress.DownProgressInstance.StopProgressbar();
        }

        static int CountOf(string text, string part)
        {
            int n = 0;
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
            return n;
        }
    }
}
