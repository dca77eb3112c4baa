using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ZalneZo;

/// <summary>The program as it starts: the start data in PublicData, frmMain with its page objects, the page log in a
/// file, and the server stand-in (bin/Server.exe) on a free port as the robot server.</summary>
public sealed class Page : IDisposable
{
    public readonly frmMain Form;
    readonly string log = Path.Combine(Path.GetTempPath(), "zalnezo-" + Guid.NewGuid().ToString("N") + ".log");
    readonly Process server;
    public readonly string Data = Path.Combine(Path.GetTempPath(), "zalnezo-data-" + Guid.NewGuid().ToString("N"));

    public Page(string purview = "", string isadmin = "1")
    {
        Directory.CreateDirectory(Data);
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var dir = Path.GetDirectoryName(new Uri(typeof(frmMain).Assembly.CodeBase).LocalPath);   // not the shadow copy
        server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "Server.exe") + "\" " + port + " \"" + Data + "\"")
        { UseShellExecute = false, RedirectStandardOutput = true });
        var first = server.StandardOutput.ReadLine();
        if (first == null || !first.StartsWith("listening")) throw new InvalidOperationException("server stand-in: " + first);
        SystemPara.WTBotUrl = "http://127.0.0.1:" + port + "/api/";

        PublicData.Instance.InitData = new RobotInitData { Siteid = "ZLZ12345678", Userid = "agent1" };
        PublicData.Instance.isadmin = isadmin;
        PublicData.Instance.UserPurview_new = purview;
        PublicData.Instance.lng = "zh";
        Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        Form = new frmMain();
    }

    /// <summary>Types one page call, then waits until a script line with the callback appears in the log.</summary>
    public string Call(string line, string callback)
    {
        int before = Lines().Count(l => l.Contains(callback + "("));
        Form.Call(line);
        for (int i = 0; i < 200; i++)
        {
            var found = Lines().Where(l => l.Contains(callback + "(")).Skip(before).FirstOrDefault();
            if (found != null) return found;
            Thread.Sleep(50);
        }
        throw new TimeoutException(callback + " never came: " + string.Join("\n", Lines()));
    }

    string[] Lines() => File.Exists(log) ? File.ReadAllText(log).Replace("\r", "").Split(new[] { "\n" }, StringSplitOptions.None)
        .Aggregate(new System.Collections.Generic.List<string>(), (a, l) => { if (l.Contains("> ") && !l.StartsWith(" ")) a.Add(l); else if (a.Count > 0) a[a.Count - 1] += l; return a; }).ToArray() : new string[0];

    public void Dispose()
    {
        Form.Dispose();
        try { server.Kill(); server.WaitForExit(); } catch { }
        try { File.Delete(log); Directory.Delete(Data, true); } catch { }
    }
}
