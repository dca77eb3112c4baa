using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>Issue 19 job 1: from Main, the page's RunAsyncUrlAction (CefAsyncHome.9) starts another part through its
    /// launcher (AppSendParaUtil): the seat and its login are checked, rights stay in force, and the part's exe beside the
    /// program gets the argument that its Main decodes. The launchers look beside the running program
    /// (Application.StartupPath), so EllaTec.exe runs as its own process from a folder holding it and the parts' exes.</summary>
    public class LaunchTests
    {
        static System.Collections.Generic.List<string> Answers(string log) =>
            !File.Exists(log) ? new System.Collections.Generic.List<string>()
            : new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)).ReadToEnd().Split('\n').Where(l => l.Contains("url-AsyncResult:")).ToList();

        [Fact]
        public void FromMainTheLaunchersCheckTheSeatAndRightsAndStartObdaNorWithItsArgument()
        {
            using (var desk = new Desk())
            {
                string bin = Path.GetDirectoryName(new Uri(typeof(AsApplication).Assembly.CodeBase).LocalPath);
                string app = Path.Combine(desk.Data, "app");
                Directory.CreateDirectory(app);
                foreach (var f in new[] { "EllaTec.exe", "ObdaNor.exe", "ObdaNor.exe.config", "HistoryRecord.exe", "HistoryRecord.exe.config" })
                    File.Copy(Path.Combine(bin, f), Path.Combine(app, f));
                File.WriteAllText(Path.Combine(app, "EllaTec.exe.config"),
                    Regex.Replace(File.ReadAllText(Path.Combine(bin, "EllaTec.exe.config")), @"127\.0\.0\.1:\d+", "127.0.0.1:18018"));
                string Url(string action) => "CefAsyncHome.RunAsyncUrlAction(\"{\\\"SWTNO\\\":\\\"LZA10000001\\\",\\\"NickName\\\":\\\"agent1\\\",\\\"IsSuccessful\\\":\\\"" + action + "\\\"}\")";
                string script = Path.Combine(desk.Data, "script.txt"), log = Path.Combine(desk.Data, "page.txt");
                File.WriteAllLines(script, new[] { "wait 3000", "JsLogin(\"client1\", \"pass1\")", "wait 4000", Url("bdx"),
                    "CefAsyncAccounts.DoLogin(\"{\\\"siteid\\\":\\\"LZA10000001\\\",\\\"userid\\\":\\\"agent1\\\",\\\"pwd\\\":\\\"secret\\\"}\")",
                    "wait 4000", Url("xhsrump"), Url("no-such-app"), Url("bdx"), "wait 4000" });
                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "EllaTec.exe") + "\"") { UseShellExecute = false, WorkingDirectory = app };
                start.EnvironmentVariables["MONO_PATH"] = bin;
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                start.EnvironmentVariables["HTMLUI_SCRIPT"] = script;
                start.EnvironmentVariables["HTMLUI_LOG"] = log;
                start.EnvironmentVariables["HTMLUI_EXIT"] = "1";
                string child = null;
                using (var main = Process.Start(start))
                {
                    // the started ObdaNor, seen by its command line while EllaTec runs
                    for (int i = 0; i < 900 && !main.HasExited && (child == null || Answers(log).Count < 4); i++, Thread.Sleep(100))
                        if (child == null)
                        child = Directory.GetDirectories("/proc").Select(d => { try { return File.ReadAllText(d + "/cmdline").Replace('\0', ' '); } catch { return ""; } })
                            .FirstOrDefault(c => c.Contains(Path.Combine(app, "ObdaNor.exe")) && c.Contains(" lrnew "));
                    if (!main.HasExited) main.Kill();
                }
                var answers = Answers(log);
                Assert.True(answers.Count == 4, string.Join("\n", answers));
                string all = string.Join("\n", answers);
                // the page calls run on their own threads: the answers come in any order
                Assert.True(answers.Any(a => a.Contains("无效的账户对象")), all);
                Assert.True(answers.Any(a => a.Contains("没有打开【HistoryRecord】的权限")), all);
                Assert.True(answers.Any(a => a.Contains("未知的url操作")), all);
                Assert.Single(answers, a => a.Contains("\\\"ReturnValue\\\":true"));
                Assert.NotNull(child);
                string arg = child.Split(new[] { " lrnew " }, StringSplitOptions.None)[1].Trim();
                string json = HttpUtility.UrlDecode(EllaTec.Codes.Common.LrPoint.DeString(arg, "ObdaNor", EnumLrPointKey.CurrentSystemKey));
                Assert.Contains("\"siteid\":\"LZA10000001\"", json);
                Assert.Contains("\"userid\":\"agent1\"", json);
                foreach (var p in Process.GetProcessesByName("mono").Concat(Process.GetProcessesByName("mono-sgen")))
                {
                    try { if (File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains(Path.Combine(app, "ObdaNor.exe"))) p.Kill(); } catch { }
                }
            }
        }
    }
}
