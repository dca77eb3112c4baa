// One frmMain as Main builds it after the start data is read (its constructor puts the page objects on the page
// and starts the dispatcher), used from behind the start-up site check that stays in force (frmMain_Load is not
// run). The server stand-in (bin/Server.exe) runs on a free port over a fresh data folder. Page calls come from a
// script thread as the page stand-in makes them; what the program runs in the page is read from HTMLUI_LOG.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using IxreDor;
using IxreDor.Common;
using IxreDor.Model;
using Xunit;

public sealed class PageFixture : IDisposable
{
    public readonly string Site = "t008" + Guid.NewGuid().ToString("N").Substring(0, 6);
    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "ixredor-tests-" + Guid.NewGuid().ToString("N"));
    public readonly string LogFile;
    public readonly string ServerUrl;
    public readonly frmMain Form;
    readonly Process server;

    public PageFixture()
    {
        Directory.CreateDirectory(DataFolder);
        LogFile = Path.Combine(DataFolder, "page.log");
        Environment.SetEnvironmentVariable("HTMLUI_LOG", LogFile);
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        ServerUrl = "http://127.0.0.1:" + port + "/";
        // The stand-in beside the program; IXREDOR_TEST_SERVER names another build of it (one with 008's endpoints before they reach bin/).
        var exe = Environment.GetEnvironmentVariable("IXREDOR_TEST_SERVER") ?? Path.Combine(Path.GetDirectoryName(new Uri(typeof(frmMain).Assembly.CodeBase).LocalPath), "Server.exe");
        server = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" {port} \"{Path.Combine(DataFolder, "server")}\"") { UseShellExecute = false, RedirectStandardOutput = true });
        if (server.StandardOutput.ReadLine() == null) throw new InvalidOperationException("the server stand-in did not start: " + exe);

        PublicData.Instance.InitData = new FastAppInitData
        {
            WebSiteID = Site, LoginName = "agent", SendAppid = "0", leavingmessagecount = 3,
            QuickApp_Server_URL = ServerUrl, QuickApp_TuiSong_Server_URL = ServerUrl,
        };
        PublicClass.currentSiteId = Site;
        PublicClass.isAdmin = "1";
        PublicClass.chatAndMsgDbFileName = "FastChatAndMsg.db";
        PublicClass.clientsDbFileName = "FastClientsTemp.db";
        PublicClass.customsMassDbFileName = "FastCustomsMassData.db";
        Form = new frmMain();
    }

    /// <summary>Types one page call on a script thread and answers what it returned.</summary>
    public string Call(string line)
    {
        string result = null;
        var t = new Thread(() => result = Form.Call(line)?.ToJson());
        t.Start();
        t.Join();
        return result;
    }

    /// <summary>The page log from now on, until it holds the text or the time is up.</summary>
    public string WaitFor(string text, int seconds = 60)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        string log = "";
        while (DateTime.Now < until)
        {
            log = File.Exists(LogFile) ? new StreamReader(new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)).ReadToEnd() : "";
            if (log.Contains(text)) break;
            Thread.Sleep(200);
        }
        return log;
    }

    public void ClearLog() { if (File.Exists(LogFile)) File.Delete(LogFile); }

    public void Dispose()
    {
        PublicData.Instance._SystemBackgroundThread.EndThread();
        try { server.Kill(); } catch (InvalidOperationException) { }
        Form.Dispose();
        // The program's paths are Windows paths (Documents\IxreDor\{site}...\file); without MONO_IOMAP each is one file
        // name beside the home folder: remove this run's.
        var personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        var prefix = personal + "\\IxreDor\\" + Site;
        foreach (var f in Directory.GetFiles(Path.GetDirectoryName(personal) ?? "/"))
            if (f.StartsWith(prefix)) File.Delete(f);
        // With MONO_IOMAP the same paths are folders under Documents/IxreDor: remove this run's.
        var folder = Path.Combine(personal, "IxreDor");
        if (Directory.Exists(folder)) foreach (var d in Directory.GetDirectories(folder, Site + "*")) Directory.Delete(d, true);
    }
}

[CollectionDefinition("page")]
public class PageCollection : ICollectionFixture<PageFixture> { }
