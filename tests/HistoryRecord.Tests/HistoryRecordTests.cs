using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using HistoryRecord;
using HistoryRecord.Common;
using HistoryRecord.Model.Jsons;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace HistoryRecord.Tests
{
    /// <summary>
    /// One site: start data as EllaTec hands it on, and its history database (view V_visitors over visitors,
    /// SearchRecord, ReportCategory) with the report list, in a temp folder.
    /// </summary>
    public class Site : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "hr002-" + Guid.NewGuid().ToString("N"));
        public HistoryFrm Form;
        public string Log;

        /// <summary>
        /// Hands the window a WM_COPYDATA as EllaTec sends it (AppSendParaUtil.SendToLRAppPara on its side): the JSON
        /// {"data":{"cmd","msg"}}, UrlEncoded and encrypted with LrPoint under MainAppProductName.
        /// </summary>
        public void FromEllaTec(string cmd, JObject msg)
        {
            var json = new JObject { ["data"] = new JObject { ["cmd"] = cmd, ["msg"] = msg.ToString(Formatting.None) } };
            var data = new HistoryFrm.COPYDATASTRUCT
            {
                lpData = LRHistoryRecordExtend.Common.LrPoint.EnString(System.Web.HttpUtility.UrlEncode(json.ToString(Formatting.None)), PublicData.Instance.HistoryInitData.MainAppProductName)
            };
            data.cbData = data.lpData.Length;
            var ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(data));
            try
            {
                System.Runtime.InteropServices.Marshal.StructureToPtr(data, ptr, false);
                var m = System.Windows.Forms.Message.Create(IntPtr.Zero, HistoryFrm.WM_COPYDATA, IntPtr.Zero, ptr);
                var wndProc = typeof(HistoryFrm).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                wndProc.Invoke(Form, new object[] { m });
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
            }
        }

        /// <summary>Waits for a line of the page log (scripts the program ran in the page) that contains the text.</summary>
        public string WaitForPage(string text)
        {
            for (int i = 0; i < 30; i++)
            {
                if (File.Exists(Log))
                {
                    // The page stand-in writes the log while the program runs: read it shared (not ReadAllLines).
                    string all;
                    using (var r = new StreamReader(new FileStream(Log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))) all = r.ReadToEnd();
                    foreach (var line in all.Split('\n'))
                        if (line.Contains(text)) return line.TrimEnd('\r');
                }
                // Handlers that await resume on the form's thread (this one): let them run.
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            return null;
        }

        /// <summary>Runs the body with the server stand-in (bin/Server.exe) on a free port as the site's serverurl.</summary>
        public void WithServer(Action<string> body)
        {
            var bin = Path.GetDirectoryName(new Uri(typeof(HistoryFrm).Assembly.CodeBase).LocalPath);
            var data = Path.Combine(Folder, "server");
            var port = FreePort();
            using (var server = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + Path.Combine(bin, "Server.exe") + "\" " + port + " \"" + data + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                try
                {
                    server.StandardOutput.ReadLine();   // listening
                    PublicData.Instance.HistoryInitData.serverurl = "http://127.0.0.1:" + port + "/";
                    body(data);
                }
                finally
                {
                    server.Kill();
                }
            }
        }

        /// <summary>A free local port for a server stand-in of one test.</summary>
        public static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            var port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public Site()
        {
            Directory.CreateDirectory(Folder);
            PublicData.Instance.HistoryInitData = JsonConvert.DeserializeObject<HistoryRecordInitData>(
                "{\"websiteid\":\"LRW12345678901\",\"loginname\":\"agent1\",\"sn\":\"SN1\",\"serverurl\":\"http://127.0.0.1:1\"," +
                "\"dataPath\":" + JsonConvert.ToString(Folder) + ",\"dbHistoryFileName\":\"history.db\",\"dbHistoryPWD\":\"pw1\",\"isAdmin\":true}");
            PublicData.Instance.DefaultReportName = null;
            var db = DBConn.GetLRDataPath("LRW12345678901", "history.db");
            Directory.CreateDirectory(Path.GetDirectoryName(db));
            using (var c = new SQLiteConnection(DBConn.GetSQLiteConnectionString(db, "pw1")))
            {
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = "CREATE TABLE visitors(id INTEGER PRIMARY KEY AUTOINCREMENT, cid TEXT, cname TEXT, ip TEXT, vtime TEXT, sid TEXT, sidkind TEXT, peldetra_id TEXT);" +
                    "CREATE VIEW V_visitors AS SELECT * FROM visitors;" +
                    "CREATE TABLE SearchRecord(id INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, starttime datetime NOT NULL, endtime datetime NOT NULL, urlparam text NOT NULL, visitortotal int NOT NULL);" +
                    "CREATE TABLE visitorchats(id INTEGER PRIMARY KEY AUTOINCREMENT, vid TEXT, sid TEXT, customerid TEXT, CName TEXT, AdminNote TEXT, IsBlock INTEGER, Score TEXT, Push TEXT, Remarks TEXT, SidKind TEXT, StartTime datetime, EndTime datetime);" +
                    "INSERT INTO visitorchats(vid, sid, customerid, SidKind) VALUES('v1', 's1', 'c1', 1);" +
                    "INSERT INTO visitors(cid, cname, ip, vtime) VALUES('c1', 'Alice', '1.2.3.4', '2026-12-01 10:00:00');" +
                    "CREATE TABLE ReportCategory(CategoryID INTEGER PRIMARY KEY AUTOINCREMENT, CategoryName TEXT, istrue TEXT, OrderNumber INTEGER);";
                cmd.ExecuteNonQuery();
            }
            File.WriteAllText(PublicData.Instance.SelfReportPath,
                "[{\"id\":1,\"name\":\"官方报表\",\"isDefault\":true,\"defaultCategory\":0,\"subCategory\":0,\"searchCondition\":\"\"}," +
                "{\"id\":2,\"name\":\"星速回访报表\",\"isDefault\":false,\"defaultCategory\":1,\"subCategory\":0,\"searchCondition\":\"\"}]");
            Log = Path.Combine(Folder, "page.log");
            Environment.SetEnvironmentVariable("HTMLUI_LOG", Log);
            if (AutoMapperReady.Once) { }
            Form = new HistoryFrm();
            Form.RegisterPage();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HTMLUI_LOG", null);
            Form.Dispose();
            try { Directory.Delete(Folder, true); } catch { }
        }
    }

    static class AutoMapperReady
    {
        public static readonly bool Once = Init();
        static bool Init()
        {
            AutoMapper.Mapper.Initialize(c => c.CreateMap<Model.SqliteModel.Chart.V_visitors, Model.Dtos.V_visitorsOutputDto>());
            return true;
        }
    }

    public class HistoryRecordTests
    {
        [Fact]
        public void Search_saves_the_conditions_and_restoreCondition_gives_them_back()
        {
            using (var site = new Site())
            {
                site.Form.Call("hostFrm.test(\"{\\\"starttime\\\":\\\"2026-12-01 00:00:00\\\",\\\"endtime\\\":\\\"2026-12-03 00:00:00\\\",\\\"urlparam\\\":\\\"q=1\\\",\\\"visitortotal\\\":\\\"2\\\"}\")");
                string last = null;
                for (int i = 0; i < 50 && string.IsNullOrEmpty(last); i++)
                {
                    System.Threading.Thread.Sleep(100);
                    last = site.Form.Call("hostFrm.restoreCondition()")?.StringValue;
                }
                var saved = JObject.Parse(last);
                Assert.Equal("q=1", (string)saved["urlparam"]);
                Assert.Equal(2, (int)saved["visitortotal"]);
            }
        }

        [Fact]
        public void RestoreCondition_without_any_search_gives_no_text()
        {
            using (var site = new Site())
                Assert.Null(site.Form.Call("hostFrm.restoreCondition()").StringValue);
        }

        [Fact]
        public void Export_needs_purview_k39_and_admin_comes_from_the_start_data()
        {
            using (var site = new Site())
            {
                Assert.False(site.Form.Call("CEFCheckExportDataAuth()").BoolValue);
                Assert.True(site.Form.Call("CEFCheckIsAdmin()").BoolValue);
            }
        }

        [Fact]
        public void Saving_a_report_category_makes_it_the_default_report()
        {
            using (var site = new Site())
            {
                site.Form.Call("CEFSaveReportCategory(\"星速回访报表\")");
                Assert.Equal("星速回访报表", PublicData.Instance.DefaultReportName);
                var reports = ComReportConfig.GetAllReport();
                Assert.True(reports.Find(r => r.name == "星速回访报表").isDefault);
                Assert.False(reports.Find(r => r.name == "官方报表").isDefault);
            }
        }

        [Fact]
        public void SearchIPLocation_takes_the_first_range_that_holds_the_ip()
        {
            using (var site = new Site())
            {
                PublicData.Instance.HistoryInitData.ipList = new List<IPItem>
                {
                    new IPItem { ID = "a", IP1 = CheckData.IpToInt("1.0.0.0"), IP2 = CheckData.IpToInt("1.255.255.255"), IPFrom1 = "First" },
                    new IPItem { ID = "b", IP1 = CheckData.IpToInt("1.2.0.0"), IP2 = CheckData.IpToInt("1.2.255.255"), IPFrom1 = "Second" },
                };
                Assert.Equal("First", PublicClass.SearchIPLocation("1.2.3.4", null).IPFrom1);
                Assert.Null(PublicClass.SearchIPLocation("9.9.9.9", null));
                PublicData.Instance.HistoryInitData.ipList = new List<IPItem>();
                Assert.Null(PublicClass.SearchIPLocation("1.2.3.4", null));
            }
        }
    
        [Fact]
        public void SetBlock_refuses_a_visitor_whose_channel_is_unknown_without_asking_the_server()
        {
            using (var site = new Site())
            {
                site.Form.Call("SetBlock.SetBlock(\"{\\\"cid\\\":\\\"c1\\\",\\\"sid\\\":\\\"s1\\\",\\\"blockReason\\\":\\\"spam\\\"}\")");
                var line = site.WaitForPage("SetBlockBackCall");
                Assert.Contains("\"success\":false", line);
            }
        }

        [Fact]
        public void SetCutomerInfo_with_unreadable_data_tells_the_page_it_failed()
        {
            using (var site = new Site())
            {
                site.Form.Call("SetCutomerInfo.SetCutomerInfo(\"not json\")");
                var line = site.WaitForPage("#postResult");
                Assert.StartsWith("result> ", line);
                Assert.Contains(".val('1')", line);
            }
        }
    
        [Fact]
        public void CEFInitData_switches_only_to_an_account_of_the_site_list()
        {
            using (var site = new Site())
            {
                var current = PublicData.Instance.HistoryInitData;
                PublicData.Instance.SwtSiteList.Clear();
                PublicData.Instance.SwtSiteList.Add(current);
                site.Form.Call("CEFInitData(\"{\\\"websiteid\\\":\\\"OTHER\\\",\\\"loginname\\\":\\\"x\\\"}\")");
                Assert.Null(site.WaitForPage("main> InitData("));
                site.Form.Call("CEFInitData(\"{\\\"websiteid\\\":\\\"LRW12345678901\\\",\\\"loginname\\\":\\\"agent1\\\"}\")");
                Assert.Contains("InitData({\"websiteid\":\"LRW12345678901\"", site.WaitForPage("main> InitData("));
                Assert.Same(current, PublicData.Instance.HistoryInitData);
            }
        }
    
        [Fact]
        public void Download_progress_from_EllaTec_reaches_the_page_and_service_not_authorised_is_told_once()
        {
            using (var site = new Site())
            {
                site.FromEllaTec("LRHistoryRecordSyncLRData-成功", new JObject { ["value"] = 150, ["msg"] = "downloading" });
                Assert.Contains("NotifyLRHistoryRecordSyncLRData_Finished(100,", site.WaitForPage("NotifyLRHistoryRecordSyncLRData_Finished"));
                site.FromEllaTec("LRHistoryRecordSyncLRData-服务未授权", new JObject { ["msg"] = "not authorised" });
                site.FromEllaTec("LRHistoryRecordSyncLRData-服务未授权", new JObject { ["msg"] = "not authorised" });
                var shown = File.ReadAllLines(site.Log);
                Assert.Single(shown, l => l.Contains("ShowMsgBox(") && l.Contains("not authorised"));
            }
        }
    
        [Fact]
        public void SetChatScore_is_saved_on_the_server_then_in_the_database()
        {
            using (var site = new Site())
            {
                site.WithServer(data =>
                {
                    site.Form.Call("SetChatScore.SetChatScore(\"{\\\"chatid\\\":\\\"s1\\\",\\\"visitorid\\\":\\\"v1\\\",\\\"score\\\":\\\"8\\\",\\\"remark\\\":\\\"good\\\",\\\"chatdate\\\":\\\"2026-12-01 10:00:00\\\"}\")");
                    Assert.Equal("f_chatdetails> SetChatscoreCallback(1);", site.WaitForPage("SetChatscoreCallback"));
                    var saved = JObject.Parse(File.ReadAllText(Path.Combine(data, "historyrecord_scores.json")));
                    Assert.Equal(8, (int)saved["12345678"]["s1"]["score"]);
                    using (var c = new SQLiteConnection(DBConn.GetSQLiteConnectionString(DBConn.GetLRDataPath("LRW12345678901", "history.db"), "pw1")))
                    {
                        c.Open();
                        var cmd = c.CreateCommand();
                        cmd.CommandText = "select Score from visitorchats where vid='v1' and sid='s1'";
                        Assert.Equal("8", Convert.ToString(cmd.ExecuteScalar()));
                    }
                });
            }
        }
    
        [Fact]
        public void BaiduNM_auth_page_is_the_admin_one_only_for_an_admin()
        {
            using (var site = new Site())
            {
                site.Form.Call("BaiduNM.BaiduNM_getAuthUrl(\"\")");
                Assert.Equal("main> baidunm.authurl('01');", site.WaitForPage("baidunm.authurl"));
                PublicData.Instance.HistoryInitData.isAdmin = false;
                File.Delete(site.Log);
                site.Form.Call("BaiduNM.BaiduNM_getAuthUrl(\"\")");
                Assert.Equal("main> baidunm.authurl('02');", site.WaitForPage("baidunm.authurl"));
            }
        }
    }
}
