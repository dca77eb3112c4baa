/*
 * Builds the HTML header pieces for exporting chat history, and acts as a JSObject that exposes
 * export functions to a Chromium-hosted page. The constructor keeps the parent form and
 * data-access object, then maps five script-callable names to handler methods of this class. The
 * static MakeHtmlHeader writes the document prologue, a style block and the top of a 1024px table.
 * That table top shows the site, the time range, the record count, the report kind and every
 * active search filter, all read from the PublicData.Instance singleton. MakeHtmlHeaderColName
 * then adds the column-title row, and GetvisitornameText builds a site-and-time-range caption from
 * the same shared state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;


using Newtonsoft.Json;
using System.Windows.Forms;
using HistoryRecord.Common;
using System.Web;
using Net.HtmlUI;
using HistoryRecord.Model;
using Chromium.Remote.Event;
using HistoryRecord.Services.ServicesInterfaces;
using HistoryRecord.Model.Dtos;
using System.Web.UI.WebControls;
using HistoryRecord.Model.Jsons.ExportHtmlOrExcel;
using HistoryRecord.Common.Enums;
using Dapper;

namespace HistoryRecord.BusinessLogic
{
    public partial class ExportFrmBLL : JSObject
    {
        /// <summary>
        /// Parent history form supplied by the constructor and kept for the registered handlers; it
        /// is the only reference to the window this object serves.
        /// </summary>
        private HistoryFrm historyForm;
        /// <summary>
        /// Data-access object injected at construction; readonly, so every handler uses the same
        /// instance for the object's lifetime.
        /// </summary>
        private readonly IDal _dal;

        /// <summary>
        /// Registration happens once per instance. After it, script in the hosted page can call the
        /// five names, and each call raises the matching Execute event on this object.
        /// </summary>
        internal ExportFrmBLL(HistoryFrm parentForm, IDal iDal)
        {
            this._dal = iDal;
            this.historyForm = parentForm;
            // The string passed to AddFunction is the name page script uses, so renaming it here
            // without changing the page breaks that call.
            this.AddFunction("BeginExportHtml").Execute += new CfrV8HandlerExecuteEventHandler(this.BeginExportHtml);
            this.AddFunction("BeginExportExcel").Execute += new CfrV8HandlerExecuteEventHandler(this.BeginExportExcel);
            this.AddFunction("ExportExcel_SelectSavePath").Execute += new CfrV8HandlerExecuteEventHandler(this.ExportExcel_SelectSavePath);
            this.AddFunction("ExportHtml_SelectSavePath").Execute += new CfrV8HandlerExecuteEventHandler(this.ExportHtml_SelectSavePath);
            this.AddFunction("BeginExportChatWords").Execute += new CfrV8HandlerExecuteEventHandler(this.BeginExportChatWords);
        }
        /// <summary>
        /// 在文本后追加站点与时间范围
        /// </summary>
        /// <param name="text"></param>
        /// <param name="condition"></param>
        /// <param name="suffix"></param>
        /// <returns></returns>
        private string GetvisitornameText(string text ,ExportHtmlOrExcelInitCondition_input condition, string suffix) {
            // Site count decides whether the site id appears. With more than one entry in
            // SwtSiteList the caption names the current website; with one or none, only the time
            // range is appended.
            if (PublicData.Instance.SwtSiteList.Count > 1)
            {
                // For example, site "ABC", 2023-01-01 00:00:00 to 2023-01-31 23:59:59 and suffix
                // "" give "&nbsp;&nbsp;&nbsp;&nbsp;abc&nbsp;&nbsp;&nbsp;&nbsp;2023-01-01 00:00:00
                // 至 2023-01-31 23:59:59". The id is always lower-cased.
                text += "&nbsp;&nbsp;&nbsp;&nbsp;" + PublicData.Instance.HistoryInitData.websiteid.ToLower() + "&nbsp;&nbsp;&nbsp;&nbsp;" + condition.StartTime.ToString("yyyy-MM-dd HH:mm:ss") + " 至 " + condition.EndTime.ToString("yyyy-MM-dd HH:mm:ss")  +  suffix;
            }
            else {
                // Example: text "Report", 2023-01-01 00:00:00 to 2023-01-31 23:59:59 and suffix
                // "<br>" give "Report&nbsp;&nbsp;&nbsp;&nbsp;2023-01-01 00:00:00 至 2023-01-31
                // 23:59:59<br>".
                text += "&nbsp;&nbsp;&nbsp;&nbsp;" + condition.StartTime.ToString("yyyy-MM-dd HH:mm:ss") + " 至 " + condition.EndTime.ToString("yyyy-MM-dd HH:mm:ss")  +  suffix;
            }
            // A new string is returned; the caller's original text is not modified because strings
            // are immutable.
            return text;
        }

        /// <summary>
        /// 生成Html页表头
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="count">总数</param>
        /// <returns></returns>
        public static string MakeHtmlHeader(string startTime, string endTime, int count, string orderby, int radiokind)
        {
            // The builder is created outside the try, so if a later step throws, whatever was
            // appended up to that point is still returned.
            StringBuilder stringBuilder = new StringBuilder();
            try
            {
                //字体名称
                Font font = new Font("宋体", 9);
                string fonfamily = font.Name;
                // Six widths separated by '|'. After Split, every element except the first keeps
                // its leading space, e.g. b[1] is " 64px".
                string 聊天列宽 = "368px| 64px| 340px| 89px| 119px| 88px";
                string[] b = 聊天列宽.Split('|');

                stringBuilder.AppendLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">");
                stringBuilder.AppendLine("<html><head><title>易达Live文字客服系统</title></head>");
                // The length check protects the b[0]..b[5] indexing below. With the six-entry
                // literal above it always passes, so the style block is always written.
                if (b.Length > 5)
                {
                    // Width indices are not in order: n1←b[4], n2←b[1], n3←b[0], n4←b[3], n5←b[2],
                    // n6←b[5]. Changing column order means editing this mapping, not the width
                    // string.
                    stringBuilder.Append("<style type=\"text/css\"> .n1{width:" + b[4] + "px;font-family:" + fonfamily + "}.n2{width:" + b[1] + "px;font-family:" + fonfamily + "} .n3{width:" + b[0] + "px;font-family:" + fonfamily + "}.n4{width:" + b[3] + "px;font-family:" + fonfamily + "}.n5{width:" + b[2] + "px;font-family:" + fonfamily + "}.n6{width:" + b[5] + "px;font-family:" + fonfamily + "}body {width:1024px;scrollbar-3dlight-color: #000000; scrollbar-arrow-color: #000000; scrollbar-base-color:#808080; scrollbar-face-color: #808080; scrollbar-darkshadow-color: #000000; scrollbar-highlight-color:#999999; scrollbar-shadow-color: #999999}</style>");
                }
                // Blank lines push the report table down from the top of the page.
                stringBuilder.AppendLine("<br /><br /><br /><br />");
                // Outer table width matches the 1024px body width set in the style block; its grey
                // background shows through the zero cell spacing.
                stringBuilder.AppendLine("<table style=\"width:1024px; background:#808080\" border=\"0\" cellpadding=\"0\" cellspacing=\"0\"  align=\"center\">");
                // Logo cell spans 3 columns and the right-hand cell spans 7, giving the first row
                // 10 columns.
                stringBuilder.AppendLine("  <tr style=\"background:#FFFFFF\"><td colspan=\"3\" align=\"left\"><img src=\"images/top-tltle-logo.gif\" width=\"281\" height=\"49\" border=\"0\" alt=\"beldeno\"></td>");
                stringBuilder.AppendLine("    <td colspan=\"7\" align=\"right\"><table border=\"0\" cellspacing=\"0\" cellpadding=\"0\">");
                stringBuilder.AppendLine("      <tr>");

                // IsMinusVersion replaces the generation timestamp with a red notice line; only
                // one of the two is ever written.
                if (PublicData.Instance.HistoryInitData.IsMinusVersion)
                {
                    stringBuilder.AppendLine("        <td colspan=\"6\" align=\"right\"><font  style=\"font-size:9pt;color:#f00\">");
                    stringBuilder.AppendLine("          此为易达历史聊天记录(免费用户)");
                }
                else
                {
                    stringBuilder.AppendLine("        <td colspan=\"6\" align=\"right\"><font  style=\"font-size:9pt;color:#072C54\">");
                    // DateTime.Now is local machine time at the moment of export, not the query
                    // range.
                    stringBuilder.AppendLine("          生成日期：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                stringBuilder.AppendLine("          &nbsp</font></td></tr>");
                stringBuilder.AppendLine("      <tr>");
                stringBuilder.AppendLine("        <td colspan=\"6\" align=\"right\"><font  style=\"font-size:9pt;color:#072C54\">");

                // Site line built from UiLang lookups around the lower-cased website id. startTime
                // and endTime are inserted exactly as the caller formatted them; no date
                // formatting happens here.
                stringBuilder.AppendLine(PublicData.Instance.UiLang["辉煌"] + "&nbsp;&nbsp;" + PublicData.Instance.HistoryInitData.websiteid.ToLower() +
                                         PublicData.Instance.UiLang["16980"] + startTime + PublicData.Instance.UiLang["16951"] + endTime + "&nbsp;");
                // The total is written only for a positive count; 0 or a negative count omits the
                // line entirely.
                if (count > 0)
                {
                    stringBuilder.AppendLine(PublicData.Instance.UiLang["13343"] + count + PublicData.Instance.UiLang["我们"]);
                }

                stringBuilder.AppendLine("        </font></td></tr>");

                // radiokind 1–6 each add one row naming a ReportChatType member; ToString yields
                // the enum member's identifier. Any other value, such as 0, adds no report-kind
                // row.
                if (radiokind == 1) { //有效
                
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["我们45"] + ReportChatType.只显示有效对话.ToString() + "</font></td></tr>");
                } else if (radiokind == 2) {//错失
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["我们45"] + ReportChatType.只显示错失对话.ToString() + "</font></td></tr>");
                } else if (radiokind == 3) { //搜索引擎
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["我们45"] + ReportChatType.只显示来自搜索引擎.ToString() + "</font></td></tr>");
                } else if (radiokind == 4) {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["我们45"] + ReportChatType.只显示来自友情链接.ToString() + "</font></td></tr>");
                } else if (radiokind == 5) {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["我们45"] + ReportChatType.只显示有效对话和错失对话.ToString() + "</font></td></tr>");
                } else if (radiokind == 6) {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["我们45"] + ReportChatType.只显示内部对话.ToString() + "</font></td></tr>");
                }

                // Numeric filters (chatkind, startkind, endkind) appear only when greater than 0.
                // String filters below appear only when not null or empty. Each one that appears
                // adds one right-aligned row.
                if (PublicData.Instance.HisSearchFilters.chatkind > 0)
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["我们60"] + PublicClass.ChatkindToText(PublicData.Instance.HisSearchFilters.chatkind) + "</font></td></tr>");
                }
                if (PublicData.Instance.HisSearchFilters.startkind > 0)
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["主动方式"] + PublicClass.StartkindToString(PublicData.Instance.HisSearchFilters.startkind) + "</font></td></tr>");
                }
                if (PublicData.Instance.HisSearchFilters.endkind > 0)
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["结束方式"] + PublicClass.EndkindToString(PublicData.Instance.HisSearchFilters.endkind) + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.cname))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["访客名称"] + ":" + PublicData.Instance.HisSearchFilters.cname + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.friendlink))
                {
                    // When friendlink is literally two single quotes, an extra row with
                    // UiLang["其它"] is written. The row with the raw value follows in both cases,
                    // so that input yields two rows.
                    if (PublicData.Instance.HisSearchFilters.friendlink == "''")
                    {
                        stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["来源链接"] + ":" + PublicData.Instance.UiLang["其它"] + "</font></td></tr>");
                    }
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["来源链接"] + ":" + PublicData.Instance.HisSearchFilters.friendlink + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.searchlink))
                {
                    // Same rule as friendlink: the two-single-quote value adds the UiLang["其它"]
                    // row before the raw-value row.
                    if (PublicData.Instance.HisSearchFilters.searchlink == "''")
                    {
                        stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["来自搜索引擎"] + ":" + PublicData.Instance.UiLang["其它"] + "</font></td></tr>");
                    }
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["来自搜索引擎"] + ":" + PublicData.Instance.HisSearchFilters.searchlink + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.searchkey))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["搜索关键字"] + ":" + PublicData.Instance.HisSearchFilters.searchkey + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_friendlink))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["最先进入链接"] + ":" + PublicData.Instance.HisSearchFilters.visitorfirstmsg_friendlink + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_pageurl))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["第一个页面"] + ":" + PublicData.Instance.HisSearchFilters.visitorfirstmsg_pageurl + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchkey))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["最早搜索关键字"] + ":" + PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchkey + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchlink))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["最早搜索链接"] + ":" + PublicData.Instance.HisSearchFilters.visitorfirstmsg_searchlink + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.info))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["易达都知道了多少"] + ":" + PublicData.Instance.HisSearchFilters.info + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.sessionid))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["易达记录编号"] + ":" + PublicData.Instance.HisSearchFilters.sessionid + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.explain))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["客户说明"] + ":" + PublicData.Instance.HisSearchFilters.explain + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.pingjia))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["客户评价"] + ":" + PublicData.Instance.HisSearchFilters.pingjia + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.ipfrom))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["客户IP"] + ":" + PublicData.Instance.HisSearchFilters.ipfrom + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.lng))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["客户语言"] + ":" + PublicData.Instance.HisSearchFilters.lng + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.theoperator))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["分配给"] + ":" + PublicData.Instance.HisSearchFilters.theoperator + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.operators))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["接待人员"] + ":" + PublicData.Instance.HisSearchFilters.operators + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.pageurl))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["初始页面"] + ":" + PublicData.Instance.HisSearchFilters.pageurl + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.track))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["浏览轨迹"] + ":" + PublicData.Instance.HisSearchFilters.track + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.words))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["聊天关键字"] + ":" + PublicData.Instance.HisSearchFilters.words + "</font></td></tr>");
                }
                if (!string.IsNullOrEmpty(PublicData.Instance.HisSearchFilters.colorname))
                {
                    stringBuilder.AppendLine("      <tr><td colspan=\"6\" align=\"right\" >" + PublicData.Instance.UiLang["聊天颜色"] + ":" + PublicData.Instance.HisSearchFilters.colorname + "</font></td></tr>");
                }
                // Closes the inner right-hand table, its cell and the first row of the outer
                // table. The outer table itself stays open for the rows appended after this
                // header.
                stringBuilder.AppendLine("    </table></td>\r\n  </tr>");
            }
            catch (Exception e)
            {
                // Any exception is only logged at debug level. The caller receives the partial
                // HTML built so far instead of an exception.
                Logger.debug(e.Message, e);
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// 生成Html页表头(保存HTML时 在HTML表中添加列名称)
        /// </summary>
        /// <returns></returns>
        public string MakeHtmlHeaderColName(List<HistoryMainTableColumn> colums)
        {
            // Built independently of MakeHtmlHeader. Its output is meant to follow that header,
            // since it starts a new row inside the still-open outer table.
            StringBuilder stringBuilder = new StringBuilder();
            try
            {
                stringBuilder.AppendLine("  <tr>");
                // Leading spacer cell, 35px high, sets the height of the title row.
                stringBuilder.AppendLine("    <td height=\"35\">&nbsp;</td>");
                // Only visible columns get a title cell, in list order. Example: columns A
                // (visible), B (hidden), C (visible) give spacer, A, C, spacer: four cells. A null
                // list makes Where throw, which the catch below handles after the first two lines
                // are already appended.
                foreach (var col in colums.Where(s => s.visible))
                {
                    // col.title is inserted as-is with white 9pt text on dark grey.
                    stringBuilder.AppendLine("    <td bgcolor=\"#454545\" align=\"center\"><font style=\"font-size:9pt;color:#FFFFFF\">" + col.title + "</font></td>");
                }
                // Trailing spacer cell mirrors the leading one so titles sit between two empty
                // cells.
                stringBuilder.AppendLine("    <td>&nbsp;</td>");
            }
            catch (Exception e)
            {
                // Logged with a fixed message; the partial row text built before the failure is
                // still returned.
                Logger.debug("生成Html页表头(列名称)", e);
            }
            return stringBuilder.ToString();
        }
    }
}
