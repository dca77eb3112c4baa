using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Reflection;
using HistoryRecord.BusinessLogic;
using HistoryRecord.Common;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace HistoryRecord.Tests
{
    /// <summary>
    /// Job 8, export (ExportFrmBLL). The searched list comes from the hidden search SQL (the list exports stop there, as
    /// job 1 does), so the workbook is tried on the visitors that the search would give; the page's own checks are tried
    /// through the page function.
    /// </summary>
    public class ExportTests
    {
        [Fact]
        public void The_workbook_has_the_report_columns_and_each_visitors_chat_in_the_cell_after_them()
        {
            using (var site = new Site())
            {
                File.WriteAllText(PublicData.Instance.SelfReportPath,
                    "[{\"id\":1,\"name\":\"官方报表\",\"isDefault\":true,\"ColumnList\":[{\"name\":\"cname\",\"order\":1,\"visible\":true},{\"name\":\"ip\",\"order\":2,\"visible\":true}]}]");
                using (var c = new SQLiteConnection(DBConn.GetSQLiteConnectionString(DBConn.GetLRDataPath("LRW12345678901", "history.db"), "pw1")))
                {
                    c.Open();
                    var cmd = c.CreateCommand();
                    cmd.CommandText = "CREATE TABLE chatwords(id INTEGER PRIMARY KEY AUTOINCREMENT, visitoridsort INTEGER, kind INTEGER, amendtime datetime, text TEXT, cw_operator TEXT);" +
                        "INSERT INTO chatwords(visitoridsort, kind, amendtime, text, cw_operator) VALUES(1, 3, '2026-12-01 10:02:00', 'at 9<script>alert(1)</script>', 'agent1');" +
                        "INSERT INTO chatwords(visitoridsort, kind, amendtime, text, cw_operator) VALUES(1, 2, '2026-12-01 10:01:00', 'when?', '');" +
                        "INSERT INTO chatwords(visitoridsort, kind, amendtime, text, cw_operator) VALUES(1, 1, '2026-12-01 10:00:00', 'welcome', '');";
                    cmd.ExecuteNonQuery();
                }
                var export = (ExportFrmBLL)System.Activator.CreateInstance(typeof(ExportFrmBLL), BindingFlags.Instance | BindingFlags.NonPublic, null,
                    new object[] { site.Form, new Dal() }, null);
                var npoi = new NPOIHelper();
                var visitors = new List<V_visitors>
                {
                    new V_visitors { id = 1, cid = "c1", cname = "Alice", ip = "1.2.3.4", vtime = "2026-12-01 10:00:00" },
                    new V_visitors { id = 2, cid = "c2", cname = "Bob", ip = "5.6.7.8", vtime = "2026-12-02 11:00:00" },
                };
                Assert.True(export.ConverSearchChatHistoryToHtmlAndExport(1, npoi, visitors, true, "2026-12-01", "2026-12-31").Result);

                var sheet = npoi.Workbook.GetSheet("Sheet1");
                Assert.Equal("当前条件 开始时间：2026-12-01 结束时间：2026-12-31", sheet.GetRow(1).GetCell(0).StringCellValue);
                Assert.Equal("Alice", sheet.GetRow(3).GetCell(0).StringCellValue);
                Assert.Equal("1.2.3.4", sheet.GetRow(3).GetCell(1).StringCellValue);
                // Kind 2 is the visitor, kind 3 the agent, in time order, scripts removed; the system line (kind 1) is left out.
                Assert.Equal("访客说(2026-12-01 10:01:00)when?\r\n\r\n客户说(agent1)(2026-12-01 10:02:00)at 9\r\n\r\n",
                    sheet.GetRow(3).GetCell(2).StringCellValue);
                Assert.Equal("Bob", sheet.GetRow(4).GetCell(0).StringCellValue);
                Assert.Equal("", sheet.GetRow(4).GetCell(2).StringCellValue);
            }
        }

        [Fact]
        public void The_html_export_refuses_an_empty_list_and_pages_over_1000_rows_before_asking_for_a_file()
        {
            using (var site = new Site())
            {
                PublicData.Instance.HistoryInitData.canExport = true;
                site.Form.Call("ExportFrm.BeginExportHtml(\"{\\\"RowsCount\\\":0,\\\"PageSize\\\":50}\")");
                Assert.Contains("{\"Type\":\"#146012\",\"Message\":\"#146020\"}", site.WaitForPage("#10600"));
                site.Form.Call("ExportFrm.BeginExportHtml(\"{\\\"RowsCount\\\":2,\\\"PageSize\\\":1001}\")");
                Assert.NotNull(site.WaitForPage("{\"Type\":\"#146012\",\"Message\":\"#146082\"}"));
            }
        }
    }
}
