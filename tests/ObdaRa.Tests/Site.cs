using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ObdaRa;
using ObdaRa.Code;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Site S1001 with the server stand-in on a free port (its data folder holds what the WeChat side collected this
/// month: two customers, one chat, two messages, one service account), the program's start data as Program.Main
/// sets them, licensed (the jobs are tried behind the licence check), and the program's form, on which the tests
/// call the page functions. One instance for all tests: the start data are static.
/// </summary>
public class Site : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "obdara-" + Guid.NewGuid().ToString("N"));
    public readonly string Host;
    public readonly string Bin = Path.GetDirectoryName(new Uri(typeof(frmMain).Assembly.CodeBase).LocalPath);   // not the shadow copy
    public readonly string Log;
    public readonly frmMain Form;
    readonly Process server;

    public Site()
    {
        var server = Path.Combine(Data, "server");
        Directory.CreateDirectory(server);
        var month = DateTime.Now.ToString("yyyy-MM");
        File.WriteAllText(Path.Combine(server, "kf_customers.json"), "[" +
            "{'SiteID':'S1001','id':'c1','externaluserid':'wm1','nickname':'Alice','guishu':'440100','ticks':101}," +
            "{'SiteID':'S1001','id':'c2','externaluserid':'wm2','nickname':'Bob','guishu':'440300','ticks':102}," +
            "{'SiteID':'OTHER','id':'c9','nickname':'Eve','ticks':103}]");
        File.WriteAllText(Path.Combine(server, "kf_chats.json"), "[{'SiteID':'S1001','id':'chat1','customerid':'c1','starttime':'" + month + "-02 10:00:00','ticks':201}]");
        File.WriteAllText(Path.Combine(server, "kf_msgs.json"), "[" +
            "{'SiteID':'S1001','id':'m1','chatid':'chat1','content':'hello','sendtime':'" + month + "-02 10:00:05','ticks':301}," +
            "{'SiteID':'S1001','id':'m2','chatid':'chat1','content':'hi','msgsource':1,'name':'kf01','sendtime':'" + month + "-02 10:00:09','ticks':302}]");
        File.WriteAllText(Path.Combine(server, "kf_accounts.json"), "[{'SiteID':'S1001','id':'1','kfaccount':'kf01'}]");
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Host = "http://127.0.0.1:" + port;
        this.server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "Server.exe") + "\" " + port + " \"" + server + "\"")
        { UseShellExecute = false, RedirectStandardOutput = true });
        this.server.StandardOutput.ReadLine();   // listening

        Log = Path.Combine(Data, "page.log");
        Environment.SetEnvironmentVariable("HTMLUI_LOG", Log);
        Config.DBFilePath = Path.Combine(Data, "db");
        AsApplication.Config.SiteID = "S1001";
        AsApplication.Config.UserID = "u1";
        AsApplication.Config.SN = "sn1";
        AsApplication.Config.SendAppid = "0";
        AsApplication.Config.MainServerHost = Host;
        AsApplication.Config.ArchivesHost = Host;
        AsApplication.Config.IsAuth = true;   // behind the licence check (the stand-in refuses the licence)
        AsApplication.Config.OpenTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        ErrorLog.FilePath = Data;
        Form = new frmMain();
    }

    /// <summary>Calls a page function as the page would and returns the log offset before the call.</summary>
    public long Page(string call)
    {
        var offset = File.Exists(Log) ? new FileInfo(Log).Length : 0;
        Form.Call(call);
        return offset;
    }

    /// <summary>The first page script line after offset that starts with the prefix (the program answers in the background).</summary>
    public string WaitFor(long offset, string prefix, int seconds = 30)
    {
        for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(100))
        {
            string text;
            using (var r = new StreamReader(new FileStream(Log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                r.BaseStream.Seek(offset, SeekOrigin.Begin);
                text = r.ReadToEnd();
            }
            foreach (var line in text.Split('\n'))
                if (line.StartsWith(prefix)) return line.Substring(prefix.Length).TrimEnd('\r');
        }
        throw new TimeoutException("no '" + prefix + "' in the page log");
    }

    long? synced;

    /// <summary>Runs the sync call once for all tests (a second sync of the same rows stops on a message box) and returns its log offset.</summary>
    public long Sync(Func<long> call)
    {
        lock (this) return (synced = synced ?? call()).Value;
    }

    public void Dispose()
    {
        server.Kill();
        Form.Dispose();
    }
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }
