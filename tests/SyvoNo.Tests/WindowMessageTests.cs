using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using LRPoint = ObdaNor.LRPoint;
using EnumLrPointKey = ObdaNor.EnumLrPointKey;
using SyvoNo;
using Xunit;

/// <summary>EllaTec's answers over WM_COPYDATA, as frmMain.WndProc takes them.</summary>
[Collection("site")]
public class WindowMessageTests
{
    static void Deliver(frmMain form, string msgtype, JObject body)
    {
        var text = new JObject { ["msgtype"] = msgtype, ["msgtext"] = body.ToString() }.ToString();
        var data = new ImportFromDLL.COPYDATASTRUCT { lpData = LRPoint.EnString(HttpUtility.UrlEncode(text), SystemPara.ProcessName, EnumLrPointKey.NewSwtKey) };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(data));
        try
        {
            Marshal.StructureToPtr(data, ptr, false);
            var args = new object[] { Message.Create(IntPtr.Zero, ImportFromDLL.WM_COPYDATA, IntPtr.Zero, ptr) };
            typeof(frmMain).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }
        finally { Marshal.FreeHGlobal(ptr); }
    }

    [Fact]
    public void OperatorsAnswerIsKeptOtherAnswersGoToThePageForeignOnesAreDropped()
    {
        var log = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        try
        {
            var form = new frmMain();
            Deliver(form, "EllaTec", new JObject { ["action"] = "GetOperatorsCallBack", ["text"] = "{'operators':'admin,kf1'}" });
            Assert.Equal("admin,kf1", LRPara.OPERATORS);
            Deliver(form, "Other", new JObject { ["action"] = "GetOperatorsCallBack", ["text"] = "{'operators':'x'}" });
            Assert.Equal("admin,kf1", LRPara.OPERATORS);
            Deliver(form, "EllaTec", new JObject { ["action"] = "get_remind", ["text"] = "on" });
            Assert.Contains("main> IframeCallBackFromLR({\"action\":\"get_remind\",\"text\":\"on\"})", File.ReadAllText(log));
        }
        finally { Environment.SetEnvironmentVariable("HTMLUI_LOG", null); }
    }

    [Fact]
    public void NewSerialNumberFromEllaTecReplacesTheSitesSn()
    {
        try
        {
            Deliver(new frmMain(), "EllaTec", new JObject { ["action"] = "GetNewSnCallBack", ["text"] = "{'sn':'SN2'}" });
            Assert.Equal("SN2", LRPara.SN);
        }
        finally { LRPara.SN = "SN1"; }
    }
}
