using Chromium.Remote;
using Chromium.Remote.Event;
using HistoryRecord.Common;
using HistoryRecord.Model;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.Jsons.ExportHtmlOrExcel;
using Net.HtmlUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;

namespace HistoryRecord.BusinessLogic
{
    /// <summary>
    /// What ExportFrmBLL.cs registers and no piece holds (written from the names and the pieces that do the work): the
    /// five page functions, the default file name that .5/.6 ask for, and the HTML rows that .6 writes under the column
    /// heads of MakeHtmlHeaderColName.
    /// </summary>
    public partial class ExportFrmBLL
    {
        /// <summary>The searched history as an Excel workbook (.5 ExportHistoryRecordExcel: visitors only).</summary>
        private void BeginExportExcel(object sender, CfrV8HandlerExecuteEventArgs e) => ExportHistoryRecordExcel(e);

        /// <summary>The searched history as HTML pages (.6 ExportWebPage).</summary>
        private void BeginExportHtml(object sender, CfrV8HandlerExecuteEventArgs e) => ExportWebPage(e);

        /// <summary>The searched history with each visitor's chat words (.5 ExportHistoryRecordHtml).</summary>
        private void BeginExportChatWords(object sender, CfrV8HandlerExecuteEventArgs e) => ExportHistoryRecordHtml(sender, e);

        /// <summary>Asks where an Excel export goes; returns the chosen path, "" when the dialog is cancelled.</summary>
        private void ExportExcel_SelectSavePath(object sender, CfrV8HandlerExecuteEventArgs e) =>
            SelectSavePath(e, "ExportHisExcel", ".xlsx", "Excel(*.xlsx)|*.xlsx");

        /// <summary>Asks where an HTML export goes; returns the chosen path, "" when the dialog is cancelled.</summary>
        private void ExportHtml_SelectSavePath(object sender, CfrV8HandlerExecuteEventArgs e) =>
            SelectSavePath(e, "ExportHis", ".html", "Html(*.html)|*.html");

        private void SelectSavePath(CfrV8HandlerExecuteEventArgs e, string prefix, string extension, string filter)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = filter;
            saveFileDialog.FileName = GetDefaultFileName(prefix, GetExportInitCondition(e), extension);
            e.SetReturnValue(CfrV8Value.CreateString(saveFileDialog.ShowDialog() == DialogResult.OK ? saveFileDialog.FileName : ""));
        }

        /// <summary>
        /// Default name of an export file: the prefix, the site and the searched range, e.g.
        /// "ExportHisExcel-lrw123-20240101-20240131.xlsx".
        /// </summary>
        private static string GetDefaultFileName(string prefix, ExportHtmlOrExcelInitCondition_input condition, string extension)
        {
            return prefix + "-" + PublicData.Instance.HistoryInitData.websiteid + "-" + condition.StartTime.ToString("yyyyMMdd") + "-" +
                   condition.EndTime.ToString("yyyyMMdd") + extension;
        }

        /// <summary>
        /// The rows of one HTML export page under the column heads (MakeHtmlHeaderColName leaves their row open): one row a
        /// visitor with the report's columns, and under a visitor's first row its chat (.7 GetExportChatHistoryForExcel)
        /// and pages (.7 GetExportTrackHistory).
        /// </summary>
        private async Task<string> MakeHtmlbody(List<V_visitorsOutputDto> totalList, DateTime startTime, DateTime endTime, List<HistoryMainTableColumn> gridview)
        {
            var html = new StringBuilder();
            html.AppendLine("  </tr>");
            var done = new HashSet<string>();
            foreach (var visitor in totalList)
            {
                html.AppendLine("  <tr>");
                html.AppendLine("    <td>&nbsp;</td>");
                foreach (var col in gridview)
                {
                    var value = typeof(V_visitorsOutputDto).GetProperty(col.field)?.GetValue(visitor, null) + "";
                    html.AppendLine("    <td bgcolor=\"#FFFFFF\"><font style=\"font-size:9pt\">" + HttpUtility.HtmlEncode(value) + "</font></td>");
                }
                html.AppendLine("    <td>&nbsp;</td>");
                html.AppendLine("  </tr>");
                if (string.IsNullOrEmpty(visitor.cid) || !done.Add(visitor.cid)) continue;
                var chat = await GetExportChatHistoryForExcel(visitor.cid, startTime, endTime, totalList);
                var track = await GetExportTrackHistory(visitor.cid, totalList);
                html.AppendLine("  <tr style=\"background:#FFFFFF\"><td>&nbsp;</td><td colspan=\"" + gridview.Count + "\">" + track + chat + "</td><td>&nbsp;</td></tr>");
            }
            return html.ToString();
        }
    }
}
