using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ObdaNor;
using ObdaNor.Model;

/// <summary>The program as Program.Main leaves it: the start data in LRPara, the local databases of a new site,
/// frmMain with its page objects, the page log in a file, and the server stand-in (bin/Server.exe) on a free port
/// as the vendor's servers (LRPara.ServerHost, LRPara.SwtArchivesServerurl).</summary>
public sealed class Page : IDisposable
{
    public readonly frmMain Form;
    public readonly string Data = Path.Combine(Path.GetTempPath(), "obdanor-data-" + Guid.NewGuid().ToString("N"));
    public readonly string Site = "T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
    readonly string log = Path.Combine(Path.GetTempPath(), "obdanor-" + Guid.NewGuid().ToString("N") + ".log");
    readonly Process server;

    public Page(params string[] seed)
    {
        Directory.CreateDirectory(Data);
        for (int i = 0; i + 1 < seed.Length; i += 2)
            File.WriteAllText(Path.Combine(Data, seed[i] + ".json"), seed[i + 1].Replace("SITE", Site));
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var dir = Path.GetDirectoryName(new Uri(typeof(frmMain).Assembly.CodeBase).LocalPath);   // not the shadow copy
        server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "Server.exe") + "\" " + port + " \"" + Data + "\"")
        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        var first = server.StandardOutput.ReadLine();   // "listening on ..."
        if (first == null || !first.StartsWith("listening")) throw new Exception("server: " + first + server.StandardError.ReadToEnd());
        LRPara.ServerHost = "http://127.0.0.1:" + port;
        LRPara.SwtArchivesServerurl = "http://127.0.0.1:" + port + "/";

        LRPara.SITEID = Site;
        LRPara.USERID = "agent1";
        LRPara.SN = "SN1";
        LRPara.ISADMIN = "1";
        LRPara.OPERATORS = "[\"agent1\",\"agent2\"]";
        LRPara.LEAVINGMESSAGECOUNT = 2;
        LRPara.SYSTEM_ERRORMSG = "";
        DaoInitDB.CreateDB();
        PublicData.Instance.InitData = new FastAppInitData();
        Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        Form = new frmMain();
    }

    /// <summary>The site's local database file (baiduapp.config, tb_clients.config, tb_message.config).</summary>
    public string Db(string file) => CommonClassPath(file);
    static string CommonClassPath(string file) =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "LR_Data", LRPara.SITEID, "BDTiny", file);

    public long Count(string file, string sql) => Convert.ToInt64(SqliteHelper.ExecuteScalar(Db(file), sql));

    /// <summary>Types one page call, then waits until a script line with the callback appears in the log.</summary>
    public string Call(string line, string callback)
    {
        int before = Lines().Count(l => l.Contains(callback));
        // The page calls from its own thread, as the page stand-in does (the worker then reports back on
        // no message loop of the test thread).
        var caller = new Thread(() => Form.Call(line));
        caller.Start();
        caller.Join();
        return Wait(callback, before);
    }

    public string Wait(string callback, int before = 0)
    {
        for (int i = 0; i < 300; i++)
        {
            var found = Lines().Where(l => l.Contains(callback)).Skip(before).FirstOrDefault();
            if (found != null) return found;
            Thread.Sleep(50);
        }
        throw new TimeoutException(callback + " never came: " + string.Join("\n", Lines()));
    }

    /// <summary>A GetData call as the page makes it: action and its JSON argument.</summary>
    public string GetData(string action, string json, string callback) =>
        Call("FrmJSFun.GetData(" + Quote(action) + (json == null ? "" : ", " + Quote(json)) + ")", "\"action\":\"" + callback + "\"");

    public static string Quote(string s) => Newtonsoft.Json.JsonConvert.ToString(s);

    /// <summary>The log entries; a script over several lines is one entry.</summary>
    string[] Lines()
    {
        var entries = new System.Collections.Generic.List<string>();
        foreach (var l in File.Exists(log) ? new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)).ReadToEnd().Split('\n') : new string[0])
            if (System.Text.RegularExpressions.Regex.IsMatch(l, @"^[\w-]+> ") || entries.Count == 0) entries.Add(l);
            else entries[entries.Count - 1] += "\n" + l;
        return entries.ToArray();
    }

    public void Dispose()
    {
        Thread.Sleep(500);   // the page's worker list is static: let the last task leave it before the next page
        Form.Dispose();
        try { server.Kill(); } catch { }
        try { Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "LR_Data", Site), true); } catch { }
    }
}
