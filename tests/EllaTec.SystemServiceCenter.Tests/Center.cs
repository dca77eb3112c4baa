using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Chromium.Remote;
using DorreBex;
using DorreBex.Code;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The service centre as Main leaves it (start data set, main window made), with the server stand-in on the port
/// that the tests' App.config names. The page functions' names are hidden strings: they are called under their
/// placeholders, as the page would call them.
/// </summary>
public class Center : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "dorrebex-" + Guid.NewGuid().ToString("N"));
    readonly string log = Path.GetTempFileName();
    readonly Process server;
    public readonly frmMain Form;

    public Center()
    {
        Directory.CreateDirectory(Data);
        File.WriteAllText(Path.Combine(Data, "dorrebex_operators.json"),
            "[{'#14482':'alice','#6606':'b1','#14496':'oa','#14512':'Alice','#14532':'','#14556':1}," +
            " {'#14482':'bob','#6606':'b2','#14496':'ob','#14512':'Bob','#14532':'','#14556':0}," +
            " {'#14482':'zed','#6606':'b9','#14496':'oz','#14512':'Zed','#14532':'','#14556':1}]");
        var bin = Path.GetDirectoryName(new Uri(typeof(AsApplication).Assembly.CodeBase).LocalPath);   // not the shadow copy
        server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Server.exe") + "\" 18011 \"" + Data + "\"")
        { UseShellExecute = false, RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();   // listening
        Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        AsApplication.SiteID = "5001";
        AsApplication.UserID = "agent1";
        AsApplication.SN = "SN-1";
        AsApplication.SendAppid = "0";
        Form = new frmMain();
    }

    public void Dispose()
    {
        server.Kill();
    }

    /// <summary>Calls a function of the page object as the page would, and gives what it returned.</summary>
    public CfrV8Value Call(string function, params object[] args)
    {
        var f = (JSFunction)typeof(JSObject).GetMethod("Find", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(Form.GlobalObject, new object[] { "CefAsyncHome", function });
        return (CfrV8Value)typeof(JSFunction).GetMethod("Invoke", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(f, new object[] { args.Select(CfrV8Value.FromObject).ToArray() });
    }

    /// <summary>
    /// Waits for the next page callback that starts with the given function and gives its result part and its data
    /// (try{NAME{result}#1320("data")}catch(e){}).
    /// </summary>
    public Tuple<JObject, JToken> Callback(string function, int after)
    {
        for (int i = 0; i < 100; i++)
        {
            var line = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)).ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Skip(after).FirstOrDefault(l => l.StartsWith("main> try{" + function + "{"));
            if (line != null)
            {
                var rest = line.Substring(("main> try{" + function).Length);
                var result = JObject.Parse(rest.Substring(0, rest.IndexOf("}#1320(") + 1));
                var data = rest.Substring(rest.IndexOf("}#1320(") + 7);
                data = data.Substring(0, data.Length - "}catch(e){}".Length - 1);
                var text = data == "" ? "" : (string)JToken.Parse(data);
                return Tuple.Create(result, text.StartsWith("{") || text.StartsWith("[") ? JToken.Parse(text) : (JToken)text);
            }
            Thread.Sleep(100);
        }
        throw new TimeoutException("no callback " + function);
    }

    public int LogLines => new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)).ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries).Length;

    /// <summary>Sends the window a WM_COPYDATA message as EllaTec does: the JSON URL-encoded, then LrPoint-encoded.</summary>
    public void Message(string workId, JObject metaData)
    {
        var message = new JObject
        {
            ["siteId"] = AsApplication.SiteID, ["appId"] = "1", ["action"] = "",
            ["content"] = new JObject { ["workId"] = workId, ["metaData"] = metaData.ToString() }.ToString()
        };
        var cds = new frmMain.COPYDATASTRUCT { lpData = LrPoint.EnString(HttpUtility.UrlEncode(message.ToString()), BelnoRix.ItdoDC) };
        cds.cbData = cds.lpData.Length + 1;
        var p = Marshal.AllocHGlobal(Marshal.SizeOf(cds));
        Marshal.StructureToPtr(cds, p, false);
        var m = System.Windows.Forms.Message.Create(IntPtr.Zero, CsDefihe.WM_COPYDATA, IntPtr.Zero, p);
        typeof(frmMain).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { m });
        Marshal.FreeHGlobal(p);
    }

    public JArray Stored(string name)
    {
        var file = Path.Combine(Data, name + ".json");
        return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
    }
}

[CollectionDefinition("Center", DisableParallelization = true)]
public class CenterCollection : ICollectionFixture<Center> { }
