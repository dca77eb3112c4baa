using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;

// the program's state (AsApplication, the seat pool, the page log) is one per process: one test at a time
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace EllaTec.Tests
{
    static class Settings
    {
        /// <summary>Under Mono's test host the first HttpUtility.UrlEncode/HtmlEncode switches the configuration system to
        /// System.Web's, and AppSettings is empty after it: the program's classes that read App.config once are started
        /// before any test, as EllaTec.exe reads them.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ReadFirst()
        {
            foreach (var type in new[] { typeof(SystemPara), typeof(SystemPara).Assembly.GetType("EllaTec.Codes.Dal.LrData"), typeof(EllaTec.Codes.Dal.DaoGongDan), typeof(EllaTec.Codes.Dal.DaoSwtTranslator) })
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }
    }

    /// <summary>The server stand-in on the port that the tests' App.config names (the service centre and the seats' chat
    /// server), over a data folder made here: client accounts, seats and bound seats; server.xml (the seat-host list,
    /// packed and encrypted by the program's own classes) points sites LZA... at it. The page log goes to a file.</summary>
    public sealed class Desk : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "ellatec-" + Guid.NewGuid().ToString("N"));
        readonly string log = Path.GetTempFileName();
        readonly Process server;

        public Desk(string boundSeats = "[]")
        {
            Directory.CreateDirectory(Data);
            File.WriteAllText(Path.Combine(Data, "clientaccounts.json"),
                "[{'account':'client1','pwd':'pass1','siteid':'LZA10000001'},{'account':'client2','pwd':'pass2','siteid':'LZB20000002'}]");
            File.WriteAllText(Path.Combine(Data, "accounts.json"),
                "[{'siteid':'LZA10000001','userid':'agent1','pwd':'secret','oname':'agent1','expire':30},{'siteid':'LZA10000001','userid':'agent2','pwd':'other','oname':'agent2','expire':0},"
                + "{'siteid':'LZA10000001','userid':'agent3','pwd':'third','oname':'agent3','expire':30,'adminphone':'13800000000'}]");
            File.WriteAllText(Path.Combine(Data, "boundseats.json"), boundSeats);
            var bin = Path.GetDirectoryName(new Uri(typeof(AsApplication).Assembly.CodeBase).LocalPath);
            // the code reads server.xml beside the running program or in the user's application data; under the test host
            // the program is not in bin/, so it goes there
            var key = (string)typeof(SwtServerHostUtil).GetField("ServerListKey", BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
            var hosts = new ServerKindDS();
            hosts.ServerList.Rows.Add(LREncrypt.Encrypt("LZA", key), false, LREncrypt.Encrypt("127.0.0.1:18018", key));
            var xml = new MemoryStream();
            hosts.WriteXml(xml);
            ZipClass.CompressFile(xml, HostList);
            server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Server.exe") + "\" 18018 \"" + Data + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true });
            var listening = server.StandardOutput.ReadLine();
            if (listening == null || !listening.StartsWith("listening")) throw new InvalidOperationException("the server stand-in did not start: " + listening);
            new Thread(() => { string line; while ((line = server.StandardOutput.ReadLine()) != null) lock (requests) requests.Add(line); }) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
            AsApplication.Init();
        }

        static readonly string HostList = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "server.xml");

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();   // the next Desk takes the same port
            File.Delete(HostList);
            foreach (var seat in AsApplication.SwtTaskList.GetList().ToList()) AsApplication.SwtTaskList.Remove(seat.SiteId, seat.UserID);
            AsApplication.ChatList.DeleteByWhere(c => true);
        }

        readonly System.Collections.Generic.List<string> requests = new System.Collections.Generic.List<string>();

        /// <summary>Waits until the stand-in has answered a request that starts with the given text ("GET /Compare.xml").</summary>
        public bool Served(string request, int seconds) => Until(seconds * 1000, () => { lock (requests) return requests.Any(r => r != null && r.StartsWith(request)); });

        /// <summary>Waits until done or the time is up, handling the windows' messages meanwhile (the workers Invoke or
        /// BeginInvoke on the window's thread, as the tray icon and the SMS window do); gives done's last answer.</summary>
        public static bool Until(int milliseconds, Func<bool> done)
        {
            for (int i = 0; i < milliseconds / 50; i++, Thread.Sleep(50))
            {
                System.Windows.Forms.Application.DoEvents();
                if (done()) return true;
            }
            return done();
        }

        public string Log => new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)).ReadToEnd();

        /// <summary>Waits for the next page script that starts with the given text, after the first skip of them.</summary>
        public string WaitFor(string start, int skip = 0)
        {
            string line = null;
            if (Until(10000, () => (line = Log.Split('\n').Where(l => l.StartsWith(start)).Skip(skip).FirstOrDefault()) != null)) return line;
            throw new TimeoutException(start + " never came; the page log:\n" + Log);
        }

        /// <summary>The JSON object of a page callback line (name(...{json})).</summary>
        public static JObject Json(string line) => JObject.Parse(line.Substring(line.IndexOf('{'), line.LastIndexOf('}') - line.IndexOf('{') + 1));
    }
}
