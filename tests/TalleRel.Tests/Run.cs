using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

// One run at a time: each starts its own program and server.
[Xunit.CollectionDefinition("program", DisableParallelization = true)]
public class ProgramCollection { }

/// <summary>One start of TalleRel.exe from its Main (a copy beside its own config, whose ServerHost points at the
/// server stand-in on a free port), with the page calls typed through the page stand-in; the page log comes back.</summary>
public sealed class Run : IDisposable
{
    public readonly string Dir;
    public string Data => Path.Combine(Dir, "data");
    public string Log = "";
    static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(TalleRel.Common.SystemPara).Assembly.CodeBase).LocalPath);
    public const string Start = "{\"siteid\":\"1001\",\"sendappid\":\"0\",\"sn\":\"SN1\",\"userid\":\"agent1\",\"lrdata\":\"DATA\",\"swtfunctionauth\":{\"isopen\":1,\"authmaxtime\":\"2099-01-01\"},\"isadmin\":1,\"leavingmessagecount\":2,\"issuccessopenfunction\":\"0\"}";

    /// <summary>seed: server collection name, JSON, ...</summary>
    public Run(string[] script, string start = Start, params string[] seed)
        : this(Path.Combine(Path.GetTempPath(), "tallerel-" + Guid.NewGuid().ToString("N")), script, start, seed) { }

    Run(string dir, string[] script, string start, string[] seed)
    {
        Dir = dir;
        Directory.CreateDirectory(Path.Combine(Dir, "server"));
        for (int i = 0; i + 1 < seed.Length; i += 2)
            File.WriteAllText(Path.Combine(Dir, "server", seed[i] + ".json"), seed[i + 1]);
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var server = Process.Start(new ProcessStartInfo("mono", Q(Path.Combine(Bin, "Server.exe")) + " " + port + " " + Q(Path.Combine(Dir, "server")))
        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        try
        {
            server.StandardOutput.ReadLine();
            File.Copy(Path.Combine(Bin, "TalleRel.exe"), Path.Combine(Dir, "TalleRel.exe"), true);
            File.WriteAllText(Path.Combine(Dir, "TalleRel.exe.config"), File.ReadAllText(Path.Combine(Bin, "TalleRel.exe.config"))
                .Replace("http://127.0.0.1:8080/", "http://127.0.0.1:" + port + "/"));
            File.WriteAllLines(Path.Combine(Dir, "script.txt"), script);
            var arg = ObviNor.Common.LrPoint.EnString(start.Replace("DATA", Data.Replace("\\", "\\\\")), "TalleRel");
            var psi = new ProcessStartInfo("mono", Q(Path.Combine(Dir, "TalleRel.exe")) + " TalleRel " + Q(arg)) { UseShellExecute = false };
            psi.EnvironmentVariables["MONO_PATH"] = Bin;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["HTMLUI_SCRIPT"] = Path.Combine(Dir, "script.txt");
            psi.EnvironmentVariables["HTMLUI_LOG"] = Path.Combine(Dir, "page.log");
            psi.EnvironmentVariables["HTMLUI_EXIT"] = "1";
            var program = Process.Start(psi);
            if (!program.WaitForExit(120000)) { program.Kill(); throw new TimeoutException("TalleRel.exe did not finish"); }
            Log = File.Exists(Path.Combine(Dir, "page.log")) ? File.ReadAllText(Path.Combine(Dir, "page.log")) : "";
        }
        finally { try { server.Kill(); } catch { } }
    }

    static string Q(string s) => "\"" + s + "\"";

    public string ServerFile(string name) => File.ReadAllText(Path.Combine(Dir, "server", name + ".json"));

    public long Count(string file, string sql)
    {
        using (var c = new SQLiteConnection("data source=" + Path.Combine(Data, "NorraRioProgramData", "1001", "TinyProgram", file)))
        {
            c.Open();
            using (var cmd = new SQLiteCommand(sql, c)) return Convert.ToInt64(cmd.ExecuteScalar());
        }
    }

    public void Dispose() { try { Directory.Delete(Dir, true); } catch { } }
}
