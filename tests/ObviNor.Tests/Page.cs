using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ObviNor;
using ObviNor.Common;
using ObviNor.Model;

/// <summary>The program as Program.Main leaves it: the start data in SystemPara (a new site, its data folder as the
/// error path), frmMain with its page objects, the page log in a file, and the server stand-in (bin/Server.exe) on a
/// free port as the form-system server (WebServiceUrl.LrApiHost), the archive server and the settings server.</summary>
public sealed class Page : IDisposable
{
    public readonly frmMain Form;
    public readonly string Data = Path.Combine(Path.GetTempPath(), "obvinor-data-" + Guid.NewGuid().ToString("N"));
    public readonly string Work = Path.Combine(Path.GetTempPath(), "obvinor-work-" + Guid.NewGuid().ToString("N")) + "/";
    readonly string log = Path.Combine(Path.GetTempPath(), "obvinor-" + Guid.NewGuid().ToString("N") + ".log");
    readonly Process server;

    public Page(params string[] seed)
    {
        Directory.CreateDirectory(Data);
        for (int i = 0; i + 1 < seed.Length; i += 2)
            File.WriteAllText(Path.Combine(Data, seed[i] + ".json"), seed[i + 1]);
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var dir = Path.GetDirectoryName(new Uri(typeof(frmMain).Assembly.CodeBase).LocalPath);   // not the shadow copy
        server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(dir, "Server.exe") + "\" " + port + " \"" + Data + "\"")
        { UseShellExecute = false, RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();   // "listening on ..."
        var host = "http://127.0.0.1:" + port;
        WebServiceUrl.LrApiHost = host;
        SystemPara.SWT_SERVER_HOST = host;
        SystemPara.SwtArchivesServerurl = host;

        SystemPara.Siteid = "FS1001";
        SystemPara.SN = "SN9";
        SystemPara.UserName = "示例医院";
        SystemPara.ErrorPath = Work;
        SystemPara.Error = "";
        SystemPara.CustomerTypeList = new List<CustomerColorType> { new CustomerColorType { colorIndex = "1", colorName = "重要" }, new CustomerColorType { colorIndex = "2", colorName = "普通" } };
        PublicData.Instance.InitData = new FastAppInitData();
        Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        Form = new frmMain();
    }

    public string HistoryDb => Path.Combine(Work, "Data", SystemPara.Siteid, "History", "ChatHistory.sqlite");

    public long Count(string sql)
    {
        using (var c = new System.Data.SQLite.SQLiteConnection("Data Source=" + HistoryDb))
        {
            c.Open();
            using (var cmd = new System.Data.SQLite.SQLiteCommand(sql, c)) return Convert.ToInt64(cmd.ExecuteScalar());
        }
    }

    /// <summary>Types one page call from a thread of its own, as the page does; returns what the handler returned.</summary>
    public void Call(string line)
    {
        var caller = new Thread(() => Form.Call(line));
        caller.Start();
        caller.Join();
    }

    public string Call(string line, string callback)
    {
        int before = Lines().Count(l => l.Contains(callback));
        Call(line);
        return Wait(callback, before);
    }

    public string Wait(string callback, int before = 0)
    {
        for (int i = 0; i < 400; i++)
        {
            var found = Lines().Where(l => l.Contains(callback)).Skip(before).FirstOrDefault();
            if (found != null) return found;
            Thread.Sleep(50);
        }
        throw new TimeoutException(callback + " never came: " + string.Join("\n", Lines()));
    }

    public static string Quote(string s) => Newtonsoft.Json.JsonConvert.ToString(s);

    /// <summary>The log entries; a script over several lines is one entry.</summary>
    string[] Lines()
    {
        var entries = new List<string>();
        string text = "";
        if (File.Exists(log))   // shared, as the page stand-in writes it
            using (var r = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))) text = r.ReadToEnd();
        foreach (var l in text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            if (System.Text.RegularExpressions.Regex.IsMatch(l, @"^[\w-]+> ") || entries.Count == 0) entries.Add(l);
            else entries[entries.Count - 1] += "\n" + l;
        return entries.ToArray();
    }

    public void Dispose()
    {
        Form.Dispose();
        try { server.Kill(); } catch { }
        try { Directory.Delete(Work, true); } catch { }
    }
}
