using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using ObviNo;
using ObviNo.Codes;
using ObviNo.Codes.Common;

// the program's state (PublicData, the server address, the page log) is one per process: one test at a time
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The program as Main leaves it (start data in PublicData, frmMain with its page objects), the page log in a
/// file, and the server stand-in (bin/Server.exe) on a free port over a fresh data folder as the WeChat and archives server.</summary>
public sealed class Page : IDisposable
{
    public const string Site = "LZA10000001";
    public readonly frmMain Form;
    public readonly string Data = Path.Combine(Path.GetTempPath(), "obvino-data-" + Guid.NewGuid().ToString("N"));
    readonly string log = Path.Combine(Path.GetTempPath(), "obvino-" + Guid.NewGuid().ToString("N") + ".log");
    readonly Process server;

    public Page(string rows = "{}", bool isAdmin = true)
    {
        Directory.CreateDirectory(Data);
        foreach (var p in JObject.Parse(rows).Properties())
            File.WriteAllText(Path.Combine(Data, p.Name + ".json"), new JObject { [Site] = p.Value }.ToString());
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var dir = Path.GetDirectoryName(new Uri(typeof(frmMain).Assembly.CodeBase).LocalPath);
        server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "Server.exe") + "\" " + port + " \"" + Data + "\"")
        { UseShellExecute = false, RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();
        AsApplication.WechatServerUrl = "http://127.0.0.1:" + port + "/index.php?s=/jqsvr/index";
        PublicData.SwtArchivesHost = "http://127.0.0.1:" + port + "/";
        PublicData.SiteID = Site;
        PublicData.UserID = "agent1";
        PublicData.SN = "SN1";
        PublicData.IsAdmin = isAdmin;
        PublicData.isSitePastDue = false;
        PublicData.JoAuthInfo = new JObject();
        PublicData.ChatTypeInfo = new JArray();
        AsApplication.WeChatList.AddList(new JArray());
        Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        Form = new frmMain();
    }

    /// <summary>Types one page call and gives back what the handler returned.</summary>
    public string Return(string line) => Form.Call(line)?.ToString();

    /// <summary>Types one page call, then waits for the script that starts with "frame> callback" and gives back
    /// the JSON object in it.</summary>
    public JObject Call(string line, string script)
    {
        int before = Scripts(script).Length;
        new Thread(() => Form.Call(line)) { IsBackground = true }.Start();
        for (int i = 0; i < 200; i++, Thread.Sleep(50))
        {
            var found = Scripts(script).Skip(before).FirstOrDefault();
            if (found != null)
            {
                var json = found.Substring(found.IndexOf('{'), found.LastIndexOf('}') - found.IndexOf('{') + 1);
                // plain JSON as it is; JSON inside a script string literal unescaped
                try { return JObject.Parse(json); }
                catch (Newtonsoft.Json.JsonReaderException) { return JObject.Parse(json.Replace("\\n", "\n").Replace("\\\"", "\"")); }
            }
        }
        throw new TimeoutException(script + " never came");
    }

    string[] Scripts(string script) => System.Text.RegularExpressions.Regex
        .Split(ReadLog(), @"\n(?=[^\s>]+> )").Where(l => l.StartsWith(script)).ToArray();

    string ReadLog()
    {
        if (!File.Exists(log)) return "";
        using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            return reader.ReadToEnd();
    }

    public JArray Rows(string name) => (JArray)JObject.Parse(File.ReadAllText(Path.Combine(Data, name + ".json")))[Site];

    public void Dispose()
    {
        try { server.Kill(); } catch (InvalidOperationException) { }
        Form.Dispose();
    }
}
