using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

// One run at a time: each starts its own program and server.
[Xunit.CollectionDefinition("program", DisableParallelization = true)]
public class ProgramCollection { }

/// <summary>One start of SolmeRel.exe from its Main (a copy beside its own config, whose ServerHost points at the
/// server stand-in on a free port), with the page calls typed through the page stand-in; the page log comes back.</summary>
public sealed class Run : IDisposable
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "solmerel-" + Guid.NewGuid().ToString("N"));
    public string Data => Path.Combine(Dir, "data") + Path.DirectorySeparatorChar;
    public string Log = "";
    static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(TalleRel.Common.SystemPara).Assembly.CodeBase).LocalPath);
    public const string Start = "{\"siteid\":\"1001\",\"sendappid\":\"0\",\"sn\":\"SN1\",\"userid\":\"agent1\",\"lrdata\":\"DATA\",\"swtfunctionauth\":{\"isopen\":1,\"authmaxtime\":\"2099-01-01\"},\"isadmin\":1,\"leavingmessagecount\":2,\"issuccessopenfunction\":\"0\"}";

    /// <summary>seed: server file (collection.json or voice/NAME), content, ...</summary>
    public Run(string[] script, string start = Start, params string[] seed)
    {
        Directory.CreateDirectory(Path.Combine(Dir, "server", "voice"));
        for (int i = 0; i + 1 < seed.Length; i += 2)
            File.WriteAllText(Path.Combine(Dir, "server", seed[i]), seed[i + 1], System.Text.Encoding.GetEncoding("ISO-8859-1"));
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        var server = Process.Start(new ProcessStartInfo("mono", Q(Path.Combine(Bin, "Server.exe")) + " " + port + " " + Q(Path.Combine(Dir, "server")))
        { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        try
        {
            server.StandardOutput.ReadLine();
            File.Copy(Path.Combine(Bin, "SolmeRel.exe"), Path.Combine(Dir, "SolmeRel.exe"), true);
            File.WriteAllText(Path.Combine(Dir, "SolmeRel.exe.config"), File.ReadAllText(Path.Combine(Bin, "SolmeRel.exe.config"))
                .Replace("http://127.0.0.1:8080/", "http://127.0.0.1:" + port + "/"));
            File.WriteAllLines(Path.Combine(Dir, "script.txt"), script);
            // no sound card here: Mono's SoundPlayer waits for ever on ALSA's default device unless it is the null device
            File.WriteAllText(Path.Combine(Dir, "alsa.conf"), "pcm.!default { type null }\n");
            var arg = ObviNor.Common.LrPoint.EnString(start.Replace("DATA", Data.Replace("\\", "\\\\")), "SolmeRel");
            var psi = new ProcessStartInfo("mono", Q(Path.Combine(Dir, "SolmeRel.exe")) + " SolmeRel " + Q(arg)) { UseShellExecute = false };
            psi.EnvironmentVariables["MONO_PATH"] = Bin;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["ALSA_CONFIG_PATH"] = Path.Combine(Dir, "alsa.conf");
            psi.EnvironmentVariables["HTMLUI_SCRIPT"] = Path.Combine(Dir, "script.txt");
            psi.EnvironmentVariables["HTMLUI_LOG"] = Path.Combine(Dir, "page.log");
            psi.EnvironmentVariables["HTMLUI_EXIT"] = "1";
            var program = Process.Start(psi);
            if (!program.WaitForExit(120000)) { program.Kill(); throw new TimeoutException("SolmeRel.exe did not finish"); }
            Log = File.Exists(Path.Combine(Dir, "page.log")) ? File.ReadAllText(Path.Combine(Dir, "page.log")).Replace("\r", "") : "";
        }
        finally { try { server.Kill(); } catch { } }
    }

    static string Q(string s) => "\"" + s + "\"";

    /// <summary>A count in one of the program's local databases: {lrdata}{site}\TinyProgram\TikTokClient\FILE.</summary>
    public long Count(string file, string sql)
    {
        using (var c = new SQLiteConnection("data source=" + Path.Combine(Data + "1001", "TinyProgram", "TikTokClient", file)))
        {
            c.Open();
            using (var cmd = new SQLiteCommand(sql, c)) return Convert.ToInt64(cmd.ExecuteScalar());
        }
    }

    public void Dispose() { try { Directory.Delete(Dir, true); } catch { } }
}
