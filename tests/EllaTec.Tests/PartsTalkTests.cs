using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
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

        static int CountOf(string text, string part)
        {
            int n = 0;
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
            return n;
        }
    }
}
