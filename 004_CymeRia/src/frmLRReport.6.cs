/*
 * Converts a report's delimited text into an .xlsx workbook with NPOI and returns the file bytes.
 * GetExcelByte splits the text into lines and fields and picks a sheet name from the report type.
 * It then writes a merged title row, one or two styled header rows and the data rows, sizing each
 * column from the widest text it saw. CreateReportStyle supplies every cell style the method
 * assigns; each call adds a new style and font to the workbook, so each style is built once and
 * reused across a row or the whole data area. Blank input, or a type that yields no sheet name,
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using Net.HtmlUI;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using CymeRia.Code.ReportModel;
namespace CymeRia
{
    /// <summary>
    /// Form class derived from HtmlUIForm; the members here turn report text into an Excel workbook
    /// and build its cell styles.
    /// </summary>
    public class frmLRReport:HtmlUIForm
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] GetExcelByte(ReportType type, string strData, string strTime) 
        {
            // Whitespace-only input is treated the same as null and produces no workbook.
            if (strData == null || strData.Trim().Length == 0)
            {
                return null;
            }
            // Builds one-character separator strings from ASCII codes. Fields within a line are
            // split on the character with code 8, and lines are split on the character with code
            // 27.
            byte[] buffer = new byte[1];
            buffer[0] = 8;
            String splitChar = Encoding.ASCII.GetString(buffer);
            buffer[0] = 27;
            String lineChar = Encoding.ASCII.GetString(buffer);
            // Empty entries are dropped here, so consecutive or trailing line separators give no
            // blank rows. The field splits below keep empty entries, so an empty field still takes
            // a column.
            String[] lines = strData.Split(lineChar.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // Only reachable when the text holds nothing but line separators.
            if (lines.Length == 0)
            {
                return null;
            }
            // Column widths are measured as byte counts under code page 936 rather than character
            // counts. A character that encodes to two bytes therefore widens its column twice as
            // much as one that encodes to one byte.
            Encoding gbk = Encoding.GetEncoding(936);
            String reportName = "";
            String[] headers;
            String[] header1;
            String[] header2;
            // Collects the split data rows for every type except KeywordAnalysis, which reads its
            // rows straight from lines during the fill step.
            List<List<string>> data = new List<List<string>>();

            #region 报表名称
            switch (type)
            {
                case ReportType.ChatDay:
                    headers = lines[0].Split(splitChar.ToCharArray());
                    header1 = headers[0].Split(',');
                    header2 = headers[1].Split(',');
                    // The chat header row later reads top headers 0 to 5 with no further length
                    // check, which six entries cover.
                    if (header1.Length >= 6 && header2.Length >= 6)
                    {
                        reportName = "ChatDay";
                    }
                    break;
                case ReportType.ChatTime:
                    headers = lines[0].Split(splitChar.ToCharArray());
                    header1 = headers[0].Split(',');
                    header2 = headers[1].Split(',');
                    if (header1.Length >= 6 && header2.Length >= 6)
                    {
                        reportName = "ChatTime";
                    }
                    break;
                case ReportType.ChatArea:
                case ReportType.ChatDepartment:
                case ReportType.ChatTalkPage:
                    headers = lines[0].Split(splitChar.ToCharArray());
                    header1 = headers[0].Split(',');
                    header2 = headers[1].Split(',');
                    if (header1.Length >= 6 && header2.Length >= 6)
                    {
                        reportName = "ChatArea";
                    }
                    break;
                case ReportType.ChatSource:
                    headers = lines[0].Split(splitChar.ToCharArray());
                    header1 = headers[0].Split(',');
                    header2 = headers[1].Split(',');
                    if (header1.Length >= 6 && header2.Length >= 6)
                    {
                        reportName = "ChatSource";
                    }
                    break;
                case ReportType.OperatorTalkMark:
                    headers = lines[0].Split(splitChar.ToCharArray());
                    header1 = headers[0].Split(',');
                    header2 = headers[1].Split(',');
                    if (header1.Length >= 4 && header2.Length >= 6)
                    {
                        reportName = "OperatorTalkMark";
                    }
                    break;
                case ReportType.OperatorInNew:
                    headers = lines[0].Split(splitChar.ToCharArray());
                    header1 = headers[0].Split(',');
                    header2 = headers[1].Split(',');
                    if (header1.Length >= 4 && header2.Length >= 6)
                    {
                        reportName = "OperatorInNew";
                    }
                    break;
                case ReportType.OperatorFirstNew:
                    headers = lines[0].Split(splitChar.ToCharArray());
                    header1 = headers[0].Split(',');
                    header2 = headers[1].Split(',');
                    if (header1.Length >= 4 && header2.Length >= 6)
                    {
                        reportName = "OperatorFirstNew";
                    }
                    break;
                case ReportType.FluxArea:
                    reportName = "FluxArea";
                    break;
                case ReportType.IntegratedArea:
                    reportName = "IntegratedArea";
                    break;
                case ReportType.VoiceSource:
                    reportName = "VoiceSource";
                    break;
                case ReportType.FluxDay:
                    reportName = "FluxDay";
                    break;
                case ReportType.VoiceDay:
                    reportName = "VoiceDay";
                    break;
                case ReportType.KeywordAnalysis:
                    reportName = "KeywordAnalysis";
                    break;
                case ReportType.VoiceDomain:
                    reportName = "VoiceDomain";
                    break;
                case ReportType.IntegratedDay:
                    reportName = "IntegratedDay";
                    break;
                case ReportType.OperatorTalkEvaluate:
                    reportName = "OperatorTalkEvaluate";
                    break;
                case ReportType.OperatorQuality:
                    reportName = "OperatorQuality";
                    break;
                case ReportType.FluxSource:
                    reportName = "FluxSource";
                    break;
                case ReportType.FluxDomain:
                    reportName = "FluxDomain";
                    break;
                case ReportType.VoiceTime:
                    reportName = "VoiceTime";
                    break;
                case ReportType.IntegratedTime:
                    reportName = "IntegratedTime";
                    break;
                case ReportType.IntegratedDomain:
                    reportName = "IntegratedDomain";
                    break;
                case ReportType.FluxTime:
                    reportName = "FluxTime";
                    break;
                case ReportType.IntegratedSource:
                    reportName = "IntegratedSource";
                    break;
                case ReportType.IntegratedDepartment:
                    reportName = "IntegratedDepartment";
                    break;
                default:
                    break;
            }
            #endregion

            // Unknown types and failed header checks both end here with null, before any workbook
            // is created.
            if (reportName.Trim().Length == 0)
            {
                return null;
            }

            #region 初始化工作簿
            // XSSFWorkbook writes the .xlsx format. headSheet and sheet both refer to the sheet
            // just created, so rows written through either land on the same sheet.
            IWorkbook workbook = new XSSFWorkbook();
            ISheet headSheet = workbook.CreateSheet(reportName);
            ISheet sheet = workbook.GetSheet(reportName);
            // isTwoHeaderRows decides where data starts: row 3 after a title and two header rows,
            // otherwise row 2. columnCount is used only by the KeywordAnalysis path.
            bool isTwoHeaderRows = false;
            int columnCount = 0;
            #endregion

            #region 表头区域
            // Writes the title and header rows. Except for KeywordAnalysis, it also collects the
            // data rows into data while widening the columns.
            switch (type)
            {
                case ReportType.FluxSource:
                case ReportType.FluxDomain:
                case ReportType.FluxArea:
                case ReportType.FluxDay:
                case ReportType.FluxTime:
                case ReportType.OperatorQuality:
                case ReportType.OperatorTalkEvaluate:
                case ReportType.IntegratedSource:
                case ReportType.IntegratedDomain:
                case ReportType.IntegratedDepartment:
                case ReportType.IntegratedArea:
                case ReportType.IntegratedDay:
                case ReportType.IntegratedTime:
                case ReportType.VoiceDay:
                case ReportType.VoiceTime:
                case ReportType.VoiceDomain:
                case ReportType.VoiceSource:
                    {
                        List<string> headerNames = lines[0].Split(splitChar.ToCharArray()).ToList();
                        // Each column starts at its header's byte width and grows to the widest
                        // data value in it.
                        int[] widths = new int[headerNames.Count];
                        for (int h = 0; h < headerNames.Count; h++)
                        {
                            widths[h] = gbk.GetBytes(headerNames[h]).Length;
                        }
                        if (lines.Length > 1)
                        {
                            for (int r = 1; r < lines.Length; r++)
                            {
                                List<string> rowData = lines[r].Split(splitChar.ToCharArray()).ToList();
                                // A row whose field count differs from the header count is dropped
                                // here, so it is neither measured nor written later.
                                if (rowData.Count != headerNames.Count)
                                {
                                    continue;
                                }
                                for (int c = 0; c < rowData.Count; c++)
                                {
                                    int width = gbk.GetBytes(rowData[c]).Length;
                                    if (width > widths[c])
                                    {
                                        widths[c] = width;
                                    }
                                }
                                data.Add(rowData);
                            }
                        }

                        // Title row: strTime followed by the sheet name, 25 points high, bold
                        // 16-point, centred both ways and merged across every column.
                        IRow titleRow = sheet.CreateRow(0);
                        titleRow.HeightInPoints = 25;
                        titleRow.CreateCell(0).SetCellValue(strTime + reportName);
                        titleRow.GetCell(0).CellStyle = CreateReportStyle(workbook, true, true, 16, true);
                        sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, widths.Length - 1));

                        IRow headerRow = headSheet.CreateRow(1);
                        // Header cells are centred horizontally only. Header text is HTML-decoded
                        // before it is written, while widths were measured on the undecoded text.
                        ICellStyle headerStyle = CreateReportStyle(workbook, true, false, 10, true);
                        for (int c = 0; c < headerNames.Count; c++)
                        {
                            headerRow.CreateCell(c).SetCellValue(HttpUtility.HtmlDecode(headerNames[c]));
                            headerRow.GetCell(c).CellStyle = headerStyle;
                            // Column width is set in 1/256ths of a character, so (bytes + 1) * 256
                            // leaves one character of padding. For example, a column whose widest
                            // text is 9 bytes gets (9 + 1) * 256 = 2560.
                            sheet.SetColumnWidth(c, (widths[c] + 1) * 256);
                        }
                    }
                    break;
                case ReportType.ChatSource:
                case ReportType.ChatTalkPage:
                case ReportType.ChatArea:
                case ReportType.ChatDepartment:
                case ReportType.ChatDay:
                case ReportType.ChatTime:
                    {
                        // Chat layout: columns 0 to 3 carry the first four top headers, each
                        // spanning both header rows. From column 4 on, each subheader gets its own
                        // column under a top header group.
                        isTwoHeaderRows = true;
                        String[] chatHeaders = lines[0].Split(splitChar.ToCharArray());
                        String[] topHeader = chatHeaders[0].Split(',');
                        String[] subHeader = chatHeaders[1].Split(',');
                        // widths holds four leading columns plus one per subheader; for example, 9
                        // subheaders give 13 columns, numbered 0 to 12.
                        int[] widths = new int[subHeader.Length + 4];
                        for (int c = 0; c < subHeader.Length + 4; c++)
                        {
                            if (c < 4)
                            {
                                widths[c] = gbk.GetBytes(topHeader[c]).Length;
                            }
                            else
                            {
                                widths[c] = gbk.GetBytes(subHeader[c - 4]).Length;
                            }
                        }
                        if (lines.Length > 1)
                        {
                            for (int r = 1; r < lines.Length; r++)
                            {
                                List<string> rowData = lines[r].Split(splitChar.ToCharArray()).ToList();
                                // Unlike the single-row case, data rows are not checked against
                                // the column count. Every field index must be below widths.Length,
                                // so a row may have fewer fields than the header defines but not
                                // more.
                                for (int c = 0; c < rowData.Count; c++)
                                {
                                    int width = gbk.GetBytes(rowData[c]).Length;
                                    if (width > widths[c])
                                    {
                                        widths[c] = width;
                                    }
                                }
                                data.Add(rowData);
                            }
                        }

                        IRow titleRow = sheet.CreateRow(0);
                        titleRow.HeightInPoints = 25;
                        titleRow.CreateCell(0).SetCellValue(strTime + reportName);
                        titleRow.GetCell(0).CellStyle = CreateReportStyle(workbook, true, true, 16, true);
                        sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, widths.Length - 1));
                        // Columns 0 to 3 each span rows 1 and 2. On row 1, top header 4 spans
                        // columns 4 to 6 and top header 5 spans columns 7 to 9.
                        sheet.AddMergedRegion(new CellRangeAddress(1, 2, 0, 0));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 2, 1, 1));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 2, 2, 2));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 2, 3, 3));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 1, 4, 6));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 1, 7, 9));
                        // A seventh top header spans column 10 through the last column. With 9
                        // subheaders the last column is 4 + 8 = 12, and 10 + (9 - 7) = 12.
                        if (topHeader.Length > 6)
                        {
                            sheet.AddMergedRegion(new CellRangeAddress(1, 1, 10, 10 + (subHeader.Length - 7)));
                        }

                        // The header style is centred both ways, so the vertically merged top
                        // headers sit in the middle of their two rows.
                        IRow headerRow = headSheet.CreateRow(1);
                        ICellStyle headerStyle = CreateReportStyle(workbook, true, true, 10, true);
                        for (int c = 0; c < 4; c++)
                        {
                            headerRow.CreateCell(c).SetCellValue(topHeader[c]);
                            headerRow.GetCell(c).CellStyle = headerStyle;
                            // Only the four leading columns get their widths here; the subheader
                            // columns are sized in the row 2 loop.
                            sheet.SetColumnWidth(c, (widths[c] + 1) * 256);
                        }
                        // Cells 5, 6, 8 and 9 are created empty but styled, so the border style
                        // covers every cell inside each merged group.
                        headerRow.CreateCell(4).SetCellValue(topHeader[4]);
                        headerRow.GetCell(4).CellStyle = headerStyle;
                        headerRow.CreateCell(5);
                        headerRow.GetCell(5).CellStyle = headerStyle;
                        headerRow.CreateCell(6);
                        headerRow.GetCell(6).CellStyle = headerStyle;
                        headerRow.CreateCell(7).SetCellValue(topHeader[5]);
                        headerRow.GetCell(7).CellStyle = headerStyle;
                        headerRow.CreateCell(8);
                        headerRow.GetCell(8).CellStyle = headerStyle;
                        headerRow.CreateCell(9);
                        headerRow.GetCell(9).CellStyle = headerStyle;
                        if (topHeader.Length > 6)
                        {
                            headerRow.CreateCell(10).SetCellValue(topHeader[6]);
                            headerRow.GetCell(10).CellStyle = headerStyle;
                            // Fills the rest of the seventh group with styled empty cells, from
                            // column 11 to the last column. With 9 subheaders, that is columns 11
                            // and 12.
                            if (subHeader.Length > 7)
                            {
                                for (int c = 0; c < subHeader.Length - 7; c++)
                                {
                                    headerRow.CreateCell(11 + c);
                                    headerRow.GetCell(11 + c).CellStyle = headerStyle;
                                }
                            }
                        }

                        // Row 2 gets styled empty cells under the vertically merged columns 0 to
                        // 3, then the subheaders from column 4. The subheader column widths are
                        // set here because row 1 left them unset.
                        IRow subHeaderRow = headSheet.CreateRow(2);
                        for (int c = 0; c < 4; c++)
                        {
                            subHeaderRow.CreateCell(c);
                            subHeaderRow.GetCell(c).CellStyle = headerStyle;
                        }
                        for (int d = 0; d < subHeader.Length; d++)
                        {
                            int column = d + 4;
                            subHeaderRow.CreateCell(column).SetCellValue(subHeader[d]);
                            subHeaderRow.GetCell(column).CellStyle = headerStyle;
                            sheet.SetColumnWidth(column, (widths[column] + 1) * 256);
                        }
                    }
                    break;
                case ReportType.OperatorTalkMark:
                    {
                        // OperatorTalkMark layout: columns 0 and 1 carry top headers 0 and 1
                        // across both header rows. Subheaders start at column 2, under three
                        // groups: top header 2 over columns 2 to 4, top header 3 over columns 5 to
                        // 7, and an optional fifth top header from column 8 onward.
                        isTwoHeaderRows = true;
                        String[] markHeaders = lines[0].Split(splitChar.ToCharArray());
                        String[] topHeader = markHeaders[0].Split(',');
                        String[] subHeader = markHeaders[1].Split(',');
                        // Two leading columns plus one per subheader.
                        int[] widths = new int[subHeader.Length + 2];
                        for (int c = 0; c < subHeader.Length + 2; c++)
                        {
                            if (c < 2)
                            {
                                widths[c] = gbk.GetBytes(topHeader[c]).Length;
                            }
                            else
                            {
                                widths[c] = gbk.GetBytes(subHeader[c - 2]).Length;
                            }
                        }
                        if (lines.Length > 1)
                        {
                            for (int r = 1; r < lines.Length; r++)
                            {
                                List<string> rowData = lines[r].Split(splitChar.ToCharArray()).ToList();
                                // As in the chat case, a data row may not have more fields than
                                // widths holds.
                                for (int c = 0; c < rowData.Count; c++)
                                {
                                    int width = gbk.GetBytes(rowData[c]).Length;
                                    if (width > widths[c])
                                    {
                                        widths[c] = width;
                                    }
                                }
                                data.Add(rowData);
                            }
                        }

                        IRow titleRow = sheet.CreateRow(0);
                        titleRow.HeightInPoints = 25;
                        titleRow.CreateCell(0).SetCellValue(strTime + reportName);
                        titleRow.GetCell(0).CellStyle = CreateReportStyle(workbook, true, true, 16, true);
                        sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, widths.Length - 1));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 2, 0, 0));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 2, 1, 1));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 1, 2, 4));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 1, 5, 7));
                        // The fifth top header group runs from column 8 to the last column. With 9
                        // subheaders the last column is 2 + 8 = 10, and 8 + (9 - 7) = 10.
                        if (topHeader.Length > 4)
                        {
                            sheet.AddMergedRegion(new CellRangeAddress(1, 1, 8, 8 + (subHeader.Length - 7)));
                        }

                        IRow headerRow = headSheet.CreateRow(1);
                        ICellStyle headerStyle = CreateReportStyle(workbook, true, true, 10, true);
                        headerRow.CreateCell(0).SetCellValue(topHeader[0]);
                        headerRow.GetCell(0).CellStyle = headerStyle;
                        sheet.SetColumnWidth(0, (widths[0] + 1) * 256);
                        headerRow.CreateCell(1).SetCellValue(topHeader[1]);
                        headerRow.GetCell(1).CellStyle = headerStyle;
                        sheet.SetColumnWidth(1, (widths[1] + 1) * 256);
                        headerRow.CreateCell(2).SetCellValue(topHeader[2]);
                        headerRow.GetCell(2).CellStyle = headerStyle;
                        // Styled empty cells fill the merged groups at columns 3 to 4 and 6 to 7.
                        headerRow.CreateCell(3);
                        headerRow.GetCell(3).CellStyle = headerStyle;
                        headerRow.CreateCell(4);
                        headerRow.GetCell(4).CellStyle = headerStyle;
                        headerRow.CreateCell(5).SetCellValue(topHeader[3]);
                        headerRow.GetCell(5).CellStyle = headerStyle;
                        headerRow.CreateCell(6);
                        headerRow.GetCell(6).CellStyle = headerStyle;
                        headerRow.CreateCell(7);
                        headerRow.GetCell(7).CellStyle = headerStyle;
                        if (topHeader.Length > 4)
                        {
                            headerRow.CreateCell(8).SetCellValue(topHeader[4]);
                            headerRow.GetCell(8).CellStyle = headerStyle;
                            // Styled empty cells from column 9 to the last column complete the
                            // fifth group.
                            if (subHeader.Length > 7)
                            {
                                for (int c = 0; c < subHeader.Length - 7; c++)
                                {
                                    headerRow.CreateCell(9 + c);
                                    headerRow.GetCell(9 + c).CellStyle = headerStyle;
                                }
                            }
                        }

                        IRow subHeaderRow = headSheet.CreateRow(2);
                        // Styled empty cells are created for columns 0 to 3; the loop below then
                        // writes the subheaders starting at column 2.
                        for (int c = 0; c < 4; c++)
                        {
                            subHeaderRow.CreateCell(c);
                            subHeaderRow.GetCell(c).CellStyle = headerStyle;
                        }
                        for (int d = 0; d < subHeader.Length; d++)
                        {
                            int column = d + 2;
                            subHeaderRow.CreateCell(column).SetCellValue(subHeader[d]);
                            subHeaderRow.GetCell(column).CellStyle = headerStyle;
                            sheet.SetColumnWidth(column, (widths[column] + 1) * 256);
                        }
                    }
                    break;
                case ReportType.OperatorFirstNew:
                case ReportType.OperatorInNew:
                    {
                        // OperatorFirstNew and OperatorInNew share a fixed layout. Columns 0 and 1
                        // span both header rows, top header 2 covers columns 2 to 4, top header 3
                        // sits over column 5 alone, and top header 4 covers columns 6 to 9.
                        // Subheaders start at column 2, so eight subheaders fill exactly columns 2
                        // to 9.
                        isTwoHeaderRows = true;
                        String[] newHeaders = lines[0].Split(splitChar.ToCharArray());
                        String[] topHeader = newHeaders[0].Split(',');
                        String[] subHeader = newHeaders[1].Split(',');
                        int[] widths = new int[subHeader.Length + 2];
                        for (int c = 0; c < subHeader.Length + 2; c++)
                        {
                            if (c < 2)
                            {
                                widths[c] = gbk.GetBytes(topHeader[c]).Length;
                            }
                            else
                            {
                                widths[c] = gbk.GetBytes(subHeader[c - 2]).Length;
                            }
                        }
                        if (lines.Length > 1)
                        {
                            for (int r = 1; r < lines.Length; r++)
                            {
                                List<string> rowData = lines[r].Split(splitChar.ToCharArray()).ToList();
                                for (int c = 0; c < rowData.Count; c++)
                                {
                                    int width = gbk.GetBytes(rowData[c]).Length;
                                    if (width > widths[c])
                                    {
                                        widths[c] = width;
                                    }
                                }
                                data.Add(rowData);
                            }
                        }

                        IRow titleRow = sheet.CreateRow(0);
                        titleRow.HeightInPoints = 25;
                        titleRow.CreateCell(0).SetCellValue(strTime + reportName);
                        titleRow.GetCell(0).CellStyle = CreateReportStyle(workbook, true, true, 16, true);
                        sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, widths.Length - 1));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 2, 0, 0));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 2, 1, 1));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 1, 2, 4));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 1, 5, 5));
                        sheet.AddMergedRegion(new CellRangeAddress(1, 1, 6, 9));

                        IRow headerRow = headSheet.CreateRow(1);
                        ICellStyle headerStyle = CreateReportStyle(workbook, true, true, 10, true);
                        headerRow.CreateCell(0).SetCellValue(topHeader[0]);
                        headerRow.GetCell(0).CellStyle = headerStyle;
                        sheet.SetColumnWidth(0, (widths[0] + 1) * 256);
                        headerRow.CreateCell(1).SetCellValue(topHeader[1]);
                        headerRow.GetCell(1).CellStyle = headerStyle;
                        sheet.SetColumnWidth(1, (widths[1] + 1) * 256);
                        headerRow.CreateCell(2).SetCellValue(topHeader[2]);
                        headerRow.GetCell(2).CellStyle = headerStyle;
                        headerRow.CreateCell(3);
                        headerRow.GetCell(3).CellStyle = headerStyle;
                        headerRow.CreateCell(4);
                        headerRow.GetCell(4).CellStyle = headerStyle;
                        headerRow.CreateCell(5).SetCellValue(topHeader[3]);
                        headerRow.GetCell(5).CellStyle = headerStyle;
                        headerRow.CreateCell(6).SetCellValue(topHeader[4]);
                        headerRow.GetCell(6).CellStyle = headerStyle;
                        headerRow.CreateCell(7);
                        headerRow.GetCell(7).CellStyle = headerStyle;
                        headerRow.CreateCell(8);
                        headerRow.GetCell(8).CellStyle = headerStyle;
                        headerRow.CreateCell(9);
                        headerRow.GetCell(9).CellStyle = headerStyle;

                        IRow subHeaderRow = headSheet.CreateRow(2);
                        for (int c = 0; c < 4; c++)
                        {
                            subHeaderRow.CreateCell(c);
                            subHeaderRow.GetCell(c).CellStyle = headerStyle;
                        }
                        // Subheader d goes to column d + 2 and sets that column's width from
                        // widths.
                        for (int d = 0; d < subHeader.Length; d++)
                        {
                            int column = d + 2;
                            subHeaderRow.CreateCell(column).SetCellValue(subHeader[d]);
                            subHeaderRow.GetCell(column).CellStyle = headerStyle;
                            sheet.SetColumnWidth(column, (widths[column] + 1) * 256);
                        }
                    }
                    break;
                case ReportType.KeywordAnalysis:
                    {
                        // KeywordAnalysis uses one header row like the single-row case, but its
                        // widths come from the headers alone, because its data rows are read only
                        // later in the fill step.
                        List<string> headerNames = lines[0].Split(splitChar.ToCharArray()).ToList();
                        int[] widths = new int[headerNames.Count];
                        for (int h = 0; h < headerNames.Count; h++)
                        {
                            widths[h] = gbk.GetBytes(headerNames[h]).Length;
                        }
                        // Lets the fill step keep only rows with exactly one more field than there
                        // are headers.
                        columnCount = headerNames.Count;

                        IRow titleRow = sheet.CreateRow(0);
                        titleRow.HeightInPoints = 25;
                        titleRow.CreateCell(0).SetCellValue(strTime + reportName);
                        ICellStyle titleStyle = CreateReportStyle(workbook, true, true, 16, true);
                        titleRow.GetCell(0).CellStyle = titleStyle;
                        // Styled empty cells are added to the title row before merging. The loop
                        // stops at widths.Length - 2, so the last title column gets no cell.
                        for (int c = 1; c < widths.Length - 1; c++)
                        {
                            titleRow.CreateCell(c);
                            titleRow.GetCell(c).CellStyle = titleStyle;
                        }
                        sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, widths.Length - 1));

                        IRow headerRow = headSheet.CreateRow(1);
                        ICellStyle headerStyle = CreateReportStyle(workbook, true, false, 10, true);
                        for (int c = 0; c < headerNames.Count; c++)
                        {
                            headerRow.CreateCell(c).SetCellValue(HttpUtility.HtmlDecode(headerNames[c]));
                            headerRow.GetCell(c).CellStyle = headerStyle;
                            sheet.SetColumnWidth(c, (widths[c] + 1) * 256);
                        }
                    }
                    break;
                default:
                    break;
            }
            #endregion

            #region 数值填充
            // One shared style for all data cells: default alignment, 10-point, not bold, with
            // thin borders.
            ICellStyle dataStyle = CreateReportStyle(workbook, false, false, 10, false);
            if (type == ReportType.KeywordAnalysis)
            {
                if (lines.Length > 1)
                {
                    // rowIndex counts only the rows actually written, so skipped rows leave no
                    // gaps in the sheet.
                    int rowIndex = 0;
                    for (int r = 1; r < lines.Length; r++)
                    {
                        List<string> rowData = lines[r].Split(splitChar.ToCharArray()).ToList();
                        // Each kept row has a leading field with no header, which is dropped while
                        // the remaining fields shift one column left. For example, with 3 headers,
                        // a row of 4 fields x, a, b, c writes a, b and c to columns 0 to 2.
                        if (rowData.Count != columnCount + 1)
                        {
                            continue;
                        }
                        // KeywordAnalysis never sets isTwoHeaderRows, so its data always starts at
                        // row 2.
                        IRow dataRow = sheet.CreateRow(rowIndex + (isTwoHeaderRows ? 3 : 2));
                        for (int c = 1; c < rowData.Count; c++)
                        {
                            dataRow.CreateCell(c - 1).SetCellValue(rowData[c]);
                            dataRow.GetCell(c - 1).CellStyle = dataStyle;
                        }
                        rowIndex++;
                    }
                }
            }
            else
            {
                // Other types write the rows collected above, in order, with every field stored as
                // a text cell.
                for (int r = 0; r < data.Count; r++)
                {
                    IRow dataRow = sheet.CreateRow(r + (isTwoHeaderRows ? 3 : 2));
                    for (int c = 0; c < data[r].Count; c++)
                    {
                        dataRow.CreateCell(c).SetCellValue(data[r][c]);
                        dataRow.GetCell(c).CellStyle = dataStyle;
                    }
                }
            }
            #endregion

            byte[] data6;
            // The workbook is serialized into memory and the bytes are returned; nothing is
            // written to disk.
            using (MemoryStream ms = new MemoryStream())
            {
                workbook.Write(ms);
                data6 = ms.ToArray();
            }
            return data6;
        }

        /// <summary>
        /// Builds a new cell style with its own font on each call, so every call adds one style and
        /// one font to the workbook; callers keep the result and assign it to many cells.
        /// horizontalCenter and verticalCenter each turn on centring for one axis only. Every style
        /// gets thin borders on all four sides.
        /// </summary>
        private static ICellStyle CreateReportStyle(IWorkbook workbook, bool horizontalCenter, bool verticalCenter, short fontHeight, bool bold)
        {
            ICellStyle cellStyle = workbook.CreateCellStyle();
            if (horizontalCenter)
            {
                cellStyle.Alignment = HorizontalAlignment.CENTER;
            }
            if (verticalCenter)
            {
                cellStyle.VerticalAlignment = VerticalAlignment.CENTER;
            }
            cellStyle.BorderTop = BorderStyle.THIN;
            cellStyle.BorderBottom = BorderStyle.THIN;
            cellStyle.BorderLeft = BorderStyle.THIN;
            cellStyle.BorderRight = BorderStyle.THIN;
            IFont font = workbook.CreateFont();
            font.FontHeightInPoints = fontHeight;
            if (bold)
            {
                // 700 is the bold weight; without bold, the font keeps its default weight.
                font.Boldweight = 700;
            }
            font.FontName = "ReportFont";
            cellStyle.SetFont(font);
            return cellStyle;
        }
    }
}
