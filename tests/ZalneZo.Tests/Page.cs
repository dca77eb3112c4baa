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
        PublicClass.currentSiteId = "ZLZ12345678";
        PublicData.Instance.isadmin = isadmin;
        PublicData.Instance.UserPurview_new = purview;
        PublicData.Instance.lng = "zh";
        // the local files (Documents/<LRDataName>/RobotData/<siteid>) of this page only
        PublicData.Instance.LRDataName = "zalnezo-test-" + Guid.NewGuid().ToString("N");
        Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        Form = new frmMain();
    }

    /// <summary>A local data file of the site, as the program names it, its folder made.</summary>
    public string DataFile(string name, string folder = "ZLZ12345678")
    {
        var file = PublicClass.GetRobotDataPath(folder, name).Replace('\\', '/');
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        return file;
    }

    /// <summary>A local SQLite file made with the given statements.</summary>
    public string MakeDb(string file, params string[] sql)
    {
        using (var conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + file))
        {
            conn.Open();
            foreach (var s in sql) new System.Data.SQLite.SQLiteCommand(s, conn).ExecuteNonQuery();
        }
        return file;
    }

    /// <summary>Types one page call, then waits until a script line with the callback appears in the log.</summary>
    public string Call(string line, string callback) => CallUntil(line, l => IsScript(l, callback), callback);

    /// <summary>As Call, for scripts whose function name is a hidden string (no "(" after it): waits for a script line
    /// that holds the text.</summary>
    public string CallFor(string line, string text) => CallUntil(line, l => !l.StartsWith("call> ") && l.Contains(text), text);

    string CallUntil(string line, Func<string, bool> wanted, string what)
    {
        int before = Lines().Count(wanted);
        // as the page stand-in types a line: on a thread of its own, outside the form's synchronization context
        new Thread(() => Form.Call(line)) { IsBackground = true }.Start();
        for (int i = 0; i < 200; i++)
        {
            var found = Lines().Where(wanted).Skip(before).FirstOrDefault();
            if (found != null) return found;
            Thread.Sleep(50);
        }
        throw new TimeoutException(what + " never came: " + string.Join("\n", Lines()) + DebugLog());
    }

    static string DebugLog()
    {
        var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), PublicData.Instance.LRDataName);
        return Directory.Exists(dir) ? string.Join("\n", Directory.GetFiles(dir, "*.txt", SearchOption.AllDirectories).Select(File.ReadAllText)) : "";
    }

    static bool IsScript(string line, string callback) => !line.StartsWith("call> ") && line.Contains(callback + "(");

    /// <summary>A data file of the server stand-in once it holds the text (the calls run on pool threads).</summary>
    public string Stored(string name, string text)
    {
        var file = Path.Combine(Data, name + ".json");
        string all = "";
        for (int i = 0; i < 100 && !all.Contains(text); i++, Thread.Sleep(50))
            if (File.Exists(file))
                using (var r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))) all = r.ReadToEnd();
        return all;
    }

    // the page stand-in writes the log as it goes: read it shared (File.ReadAllText collides with its writes under Mono)
    string[] Lines() => File.Exists(log) ? Shared(log).Replace("\r", "").Split(new[] { "\n" }, StringSplitOptions.None)
        .Aggregate(new System.Collections.Generic.List<string>(), (a, l) => { if (l.Contains("> ") && !l.StartsWith(" ")) a.Add(l); else if (a.Count > 0) a[a.Count - 1] += l; return a; }).ToArray() : new string[0];

    static string Shared(string file)
    {
        using (var r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))) return r.ReadToEnd();
    }

    public void Dispose()
    {
        Form.Dispose();
        try { server.Kill(); server.WaitForExit(); } catch { }
        try { File.Delete(log); Directory.Delete(Data, true); } catch { }
        try { Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), PublicData.Instance.LRDataName), true); } catch { }
    }
}
