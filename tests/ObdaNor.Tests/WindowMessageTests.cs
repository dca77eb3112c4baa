using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using ObdaNor;
using ObviNor.Common;
using Xunit;

[Collection("page")]
public class WindowMessageTests
{
    /// <summary>A WM_COPYDATA from EllaTec as frmMain.WndProc reads it: URL-encoded JSON under LRPoint ("EllaTec", OldSwtKey).</summary>
    static void Send(frmMain form, string action, JObject text)
    {
        var msgtext = new JObject { ["action"] = action, ["text"] = text.ToString() };
        var outer = new JObject { ["msgtype"] = "EllaTec", ["msgtext"] = msgtext.ToString(), ["sendid"] = "1", ["callbackfunction"] = "" };
        var data = new ImportFromDLL.COPYDATASTRUCT { lpData = LRPoint.EnString(HttpUtility.UrlEncode(outer.ToString()), "EllaTec", EnumLrPointKey.OldSwtKey) };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ImportFromDLL.COPYDATASTRUCT)));
        try
        {
            Marshal.StructureToPtr(data, ptr, false);
            var m = Message.Create(IntPtr.Zero, 74, IntPtr.Zero, ptr);
            var args = new object[] { m };
            typeof(frmMain).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
        }
        finally { Marshal.FreeHGlobal(ptr); }
    }

    [Fact]
    public void OperatorsFromEllaTecReachTheOperatorList()
    {
        using (var page = new Page())
        {
            LRPara.OPERATORS = "";
            Send(page.Form, "getoperators_callback", new JObject { ["operators"] = "[\"agent7\",\"agent8\"]" });
            Assert.Contains("agent8", page.GetData("GetCusInfor", null, "GetCusInforCallBack"));
        }
    }

    [Fact]
    public void AnOpenFunctionAnswerMarksTheFunctionOpened()
    {
        using (var page = new Page())
        {
            LRPara.BisSuccessOpenFunction = "0";
            Send(page.Form, "sendopenfunctionmsg_callback", new JObject { ["result"] = "ok" });
            Assert.Equal("1", LRPara.BisSuccessOpenFunction);
        }
    }
}
