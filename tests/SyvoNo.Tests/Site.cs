using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SyvoNo;
using Xunit;

/// <summary>
/// The program's start data for site ABC12345678 (operator admin) with the server stand-in on a free port, whose
/// data folder holds the site's two operators. One instance for all tests: the start data are static.
/// </summary>
public class Site : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "syvono-" + Guid.NewGuid().ToString("N"));
    readonly Process server;
    readonly string host;

    public Site()
    {
        Directory.CreateDirectory(Data);
        File.WriteAllText(Path.Combine(Data, "syvono_operators.json"), "{'12345678':'<OperatorsDS1>" +
            "<Operators><id>1</id><name>admin</name><password>p1</password><maxline>10</maxline><order>1</order></Operators>" +
            "<Operators><id>2</id><name>kf1</name><password>p2</password><maxline>5</maxline><order>2</order></Operators>" +
            "</OperatorsDS1>'}");
        File.WriteAllText(Path.Combine(Data, "syvono_daysummary.json"), "{'ABC12345678':{'2026-12-01':[{'title':'visits','value':12},{'title':'chats','value':5}]}}");
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        var port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        host = "http://127.0.0.1:" + port + "/";
        var bin = Path.GetDirectoryName(new Uri(typeof(LRPara).Assembly.CodeBase).LocalPath);   // not the shadow copy
        server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Server.exe") + "\" " + port + " \"" + Data + "\"")
        { UseShellExecute = false, RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();   // listening
        Apply();
    }

    /// <summary>The start data of the tests' site (a test that starts the program anew puts them back).</summary>
    public void Apply()
    {
        LRPara.SITEID = "ABC12345678";
        LRPara.USERID = "admin";
        LRPara.SN = "SN1";
        LRPara.LRDataName = "LR_Data";
        LRPara.CDNHTTP = false;
        LRPara.SWT_SERVER_HOST = LRPara.SWT_ARCHIVES_SERVER_HOST = host;
        LRPara.SWT_INTERNAL_SERVER = host + "LM/loginM.aspx?act=ref";
        SystemPara.Point_URL = SystemPara.PeldetraSecuritySettings_URL = host;
    }

    public void Dispose() => server.Kill();
}

[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site> { }
