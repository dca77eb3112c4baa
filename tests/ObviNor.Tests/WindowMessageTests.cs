using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using ObviNor;
using ObviNor.Common;
using Xunit;

[Collection("page")]
public class WindowMessageTests
{
    /// <summary>A WM_COPYDATA from EllaTec as frmMain.WndProc reads it: {msgid, msg:{MsgType, Msg}}, URL-encoded, under LrPoint with SystemPara.Key.</summary>
    static void Send(frmMain form, string type, JObject msg)
    {
        var outer = new JObject { ["msgid"] = "1", ["msg"] = new JObject { ["MsgType"] = type, ["Msg"] = msg.ToString() }.ToString(), ["time"] = "", ["from"] = "EllaTec" };
        var data = new frmMain.COPYDATASTRUCT { lpData = LrPoint.EnString(HttpUtility.UrlEncode(outer.ToString()), SystemPara.Key) };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(frmMain.COPYDATASTRUCT)));
        try
        {
            Marshal.StructureToPtr(data, ptr, false);
            var args = new object[] { Message.Create(IntPtr.Zero, 0x4A, IntPtr.Zero, ptr) };
            typeof(frmMain).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
        }
        finally { Marshal.FreeHGlobal(ptr); }
    }

    [Fact]
    public void TagsAndOperatorsFromEllaTecReachThePage()
    {
        using (var page = new Page())
        {
            Send(page.Form, SendWindowsMessageParaType.SetTagInfo, new JObject { ["TagInfo"] = "{\"tags\":[\"种植\",\"正畸\"]}" });
            Send(page.Form, SendWindowsMessageParaType.GetOperatorList, new JObject { ["OperatorList"] = "[\"agent1\",\"agent2\"]" });
            Assert.Contains("正畸", page.Call("VisitorArchivesBLL.GetTagInfo(\"all\")", "return> "));
            Assert.Contains("agent1,agent2", page.Call("VisitorArchivesBLL.GetVisitorArchives(\"c9\")", "GetArchiveCallBack("));
        }
    }
}
