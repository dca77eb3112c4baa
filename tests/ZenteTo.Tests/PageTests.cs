using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenteTo.Common;

namespace ZenteTo.Tests
{
    // The jobs through the page bridge (FrmJavaScriptFun.GetData and the other page functions), as the page calls them.
    // Started: ZenteTo.exe from its Main with the start file that EllaTec writes, the calls in HTMLUI_SCRIPT.
    // Behind: every server address is a hidden string, so the domain answer that would set Initcomplete and the
    // accounts (GetServiceDomin) never comes; those jobs run on the program's own form with PublicData set as that
    // answer sets it, the calls typed into the page stand-in (HtmlUIForm.Call).
    [Collection("PublicData")]
    public class PageTests
    {
        const string Para = "{\"chatsoft\":\"swt\",\"datakey\":\"1001\",\"version\":11,\"bbsid\":\"0\",\"userid\":\"agent1\",\"loginresult\":1,\"colorlist\":[],\"isadmin\":1,\"funauth\":{\"AuthMaxTime\":\"2030-01-01\"},\"funauthresult\":true}";

        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "zenteto-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string ReadShared(string file)
        {
            if (!File.Exists(file)) return "";
            using (var r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                return r.ReadToEnd();
        }

        /// <summary>Starts bin/ZenteTo.exe with a start file in dir and the page calls; the page log when it has closed.</summary>
        static string Started(string dir, string para, params string[] calls)
        {
            string start = Path.Combine(dir, "WeiBoManage.chat");
            File.WriteAllText(start, LrPoint.EnString(para, "ZenteTo", EnumLrPointKey.CurrentSystemKey));
            string script = Path.Combine(dir, "script.txt"), log = Path.Combine(dir, "page.log");
            File.WriteAllLines(script, calls.Concat(new[] { "wait 3000" }));
            var psi = new ProcessStartInfo("mono", "ZenteTo.exe \"" + start + "\"")
            {
                WorkingDirectory = Path.GetDirectoryName(typeof(Program).Assembly.Location),
                UseShellExecute = false,
            };
            psi.EnvironmentVariables["HTMLUI_SCRIPT"] = script;
            psi.EnvironmentVariables["HTMLUI_LOG"] = log;
            psi.EnvironmentVariables["HTMLUI_EXIT"] = "1";
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                if (!p.WaitForExit(90000)) { p.Kill(); }
            }
            return ReadShared(log);
        }

        /// <summary>The program's form with the domain answer's state set; each call typed into the page, waiting for its CallBack.</summary>
        static string Behind(string dir, params string[] calls)
        {
            string log = Path.Combine(dir, "page.log");
            Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
            try
            {
                using (var form = new frmMain())
                {
                    foreach (string call in calls)
                    {
                        int before = Count(ReadShared(log));
                        form.Call(call);
                        if (call.Contains("GetData(")) WaitFor(() => Count(ReadShared(log)) > before);
                    }
                }
                return ReadShared(log);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HTMLUI_LOG", null);
            }
        }

        static int Count(string log) => log.Split('\n').Count(l => l.StartsWith("main> CallBack(") || l.Contains("数据已缓存"));

        // The bridge's worker hands its result back on the form's thread: its messages are pumped while waiting.
        static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++) { System.Windows.Forms.Application.DoEvents(); Thread.Sleep(50); }
        }

        /// <summary>The account state of a domain answer: one bound Weibo account, initialisation complete.</summary>
        static string Ready()
        {
            string dir = NewFolder();
            PublicData.LrDataPath = dir;
            PublicData.LrID = "1001";
            PublicData.LoginName = "agent1";
            PublicData.Initcomplete = true;
            PublicData.ConfigWeibo = new List<JObject> { JObject.Parse("{\"StationID\":\"st1\",\"CompanyUID\":\"c1\",\"WeiboName\":\"\",\"sina_uid\":\"u1\",\"sina_id\":\"s1\",\"SIGN\":\"weibo\"}") };
            return dir;
        }

        /// <summary>The JSON that the page's CallBack received for a result whose first key is key.</summary>
        static JObject CallBack(string log, string key, string value)
        {
            string line = log.Split('\n').Select(l => l.TrimEnd('\r')).LastOrDefault(l => l.StartsWith("main> CallBack({\"" + key + "\":" + value));
            Assert.True(line != null, "no CallBack of " + key + ":" + value + " in:\n" + log);
            return JObject.Parse(line.Substring("main> CallBack(".Length, line.Length - "main> CallBack(".Length - 2));
        }

        // job 1: the start, the licence and the domain request
        [Fact]
        public void StartedProgramAnswersThePageAndTheDomainRequestFailsWithoutItsHiddenAddress()
        {
            string log = Started(NewFolder(), Para,
                "FrmJavaScriptFun.GetConfigInfo()",
                "FrmJavaScriptFun.ApplyTestUse(\"only one\")",
                "FrmJavaScriptFun.GetData(\"SYF_GetServiceDomin\")");
            Assert.Contains("\\\"RUF_BrowserType\\\": false", log);   // licence until 2030: not expired
            Assert.Contains("return> \"RUF_ParaError\"", log);
            JObject ret = CallBack(log, "Success", "true");
            Assert.Equal("Failed", (string)JObject.Parse((string)ret["Data"])["OpType"]);
        }

        [Fact]
        public void StartWithoutAnExpiryCountsAsExpired()
        {
            string log = Started(NewFolder(), Para.Replace("\"AuthMaxTime\":\"2030-01-01\"", ""), "FrmJavaScriptFun.GetConfigInfo()");
            Assert.Contains("\\\"RUF_BrowserType\\\": true", log);
        }

        // job 2: the cache sync, with its progress on the page
        [Fact]
        public void SyncMakesTheLocalTablesAndShowsItsProgress()
        {
            string dir = Ready();
            string log = Behind(dir, "FrmJavaScriptFun.GetData(\"18E214EED09E012FF80A82CFB408A491\")");
            Assert.Contains("SetNotify('提示..正在同步数据..')", log);
            Assert.Contains("SetNotify('数据已缓存..')", log);
            var tables = new DataAccessSqlite().ExecuteGetDataSql("select name from sqlite_master where type='table'").Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0]).ToList();
            Assert.Contains("Weibo_StatusCountInfo", tables);
            Assert.Contains("srm_khmx", tables);
        }

        // job 3: history search, and its export page rereads the last search
        [Fact]
        public void HistoryExportRereadsTheLastSearch()
        {
            string log = Behind(Ready(),
                "FrmJavaScriptFun.GetData(\"LRF_StatisticalInformationShow\", \"{\\\"WeiboName\\\":\\\"\\\",\\\"page\\\":2}\")",
                "FrmJavaScriptFun.GetData(\"317B3FB242AA1203E289E193EE0C12C1\")");
            JObject args = JObject.Parse((string)CallBack(log, "CallBackApiName", "\"GetHistoryArgsOk\"")["CallBackArgs"]);
            Assert.Equal("ok", (string)args["status"]);
            Assert.Equal(2, (int)args["CallBackArgs"]["page"]);
        }

        // job 4: statistics: which posts are bound for statistics
        [Fact]
        public void StatusListShowsWhichPostsAreBoundForStatistics()
        {
            string dir = Ready();
            Behind(dir, "FrmJavaScriptFun.GetData(\"18E214EED09E012FF80A82CFB408A491\")");
            var db = new DataAccessSqlite();
            db.ExecuteSql("INSERT INTO Weibo_StatusInfo (Company_UID, Status_ID, Status_Text, Status_CreateTime) VALUES ('c1','s1','old','2026-01-01'), ('c1','s2','new','2026-02-01'), ('c2','s3','other','2026-03-01')");
            db.ExecuteSql("INSERT INTO Weibo_StatusCountInfo (Company_UID, Status_ID, Status_SimpleName, CountDate, State) VALUES ('c1','s1','tracked','2026-01-02','1')");
            string log = Behind(dir, "FrmJavaScriptFun.GetData(\"SYF_WorkStat_Status\", \"{\\\"CompanyUID\\\":\\\"c1\\\"}\")");
            JArray rows = (JArray)JObject.Parse((string)CallBack(log, "state", "\"success\"")["data"])["data"];
            Assert.Equal(new[] { "s2", "s1" }, rows.Select(r => (string)r["Status_ID"]));
            Assert.Equal(new[] { "2", "1" }, rows.Select(r => (string)r["BindState"]));
        }

        // job 5: auto-reply rules, articles, menu: the articles of an account that the domain answer did not bind
        [Fact]
        public void ArticlesOfAnUnboundAccountAreRefused()
        {
            string log = Behind(Ready(), "FrmJavaScriptFun.GetData(\"d53a26fd80de122ae3becad19bcc5137\", \"{\\\"CompanyUID\\\":\\\"c9\\\"}\")");
            Assert.Equal("监测参数配置错误", (string)JObject.Parse((string)CallBack(log, "result", "\"ArticlesManage\"")["data"])["msg"]);
        }

        // job 6: customers: their short names, in pinyin order
        [Fact]
        public void CustomersComeInPinyinOrder()
        {
            string dir = Ready();
            Behind(dir, "FrmJavaScriptFun.GetData(\"18E214EED09E012FF80A82CFB408A491\")");
            new DataAccessSqlite().ExecuteSql("INSERT INTO srm_khmx (kh_sname, allpy, laber) VALUES ('张三','zhangsan','a'), ('李四','lisi','b')");
            string log = Behind(dir, "FrmJavaScriptFun.GetData(\"RUF_Station_ThePGC_SY\", \"{}\")");
            JArray rows = (JArray)JObject.Parse((string)CallBack(log, "state", "\"success\"")["data"])["data"];
            Assert.Equal(new[] { "李四", "张三" }, rows.Select(r => (string)r["kh_sname"]));
        }

        // job 7: quick phrases from the operator's CSV, and the operators
        [Fact]
        public void StartedProgramReadsTheQuickPhrasesCsv()
        {
            string dir = NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "MsgRecLogsNew", "1001"));
            File.WriteAllLines(Path.Combine(dir, "MsgRecLogsNew", "1001", "1001_agent1.csv"), new[]
            {
                "20261218 agent1 1 x hello group1 log1 0",
                "20261218 agent1  x bye group1 log2 0",
                "too short line",
            });
            string log = Started(dir, Para, "FrmJavaScriptFun.GetData(\"BA0FC6E888595669A08B79F577DFE506\", \"{\\\"name\\\":\\\"\\\"}\")");
            JArray rows = JArray.Parse((string)CallBack(log, "resultcode", "\"0\"")["retdata"]);
            Assert.Equal(new[] { "hello", "bye" }, rows.Select(r => (string)r["content"]));
        }

        // job 8: the dispatch targets joined under their names: sending without a reachable service, the voice loader
        [Fact]
        public void MessageWithoutAReachableServiceReportsANetworkFault()
        {
            string log = Behind(Ready(), "FrmJavaScriptFun.GetData(\"SYF_PostWeiboMsg\", \"{\\\"text\\\":\\\"hi\\\"}\")");
            Assert.Equal("网络故障", (string)JObject.Parse((string)CallBack(log, "result", "\"SendMsg\"")["data"])["msg"]);
        }

        [Fact]
        public void VoiceOutsideTheWebIsRefused()
        {
            string log = Started(NewFolder(), Para, "FrmJavaScriptFun.GetData(\"SYS_LoadVoice\", \"{\\\"url\\\":\\\"file:///etc/passwd\\\"}\")");
            Assert.Equal("参数不对", (string)JObject.Parse((string)CallBack(log, "CallBackApiName", "\"PlayVoiceOk\"")["CallBackArgs"])["msg"]);
        }
    }
}
