/*
 * Builds an Excel .xlsx workbook in memory from a delimited text payload and returns its bytes, or
 * null when there is nothing to export. GetExcelByte splits the payload into rows on one control
 * character and into fields on another, then picks a sheet name from the report type. It writes a
 * merged title row, one or two header rows and the data rows. Header layouts fall into four
 * families: a flat single header row, a two-level header for the chat reports, fixed two-level
 * layouts for three operator reports, and a keyword layout that drops each data row's first field.
 * Column widths come from the byte length of header text and, for most layouts, of data text; one
 * report type is passed whole to a separate builder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Net.HtmlUI;
using System.Web;
using System.Data;
using CymeRia.Code.ReportModel;
using NPOI;
using NPOI.HSSF;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.XSSF;
using NPOI.XSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS;
using NPOI.Util;
using NPOI.SS;
using NPOI.SS.Util;
using NPOI.SS.UserModel;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        /// <summary>
        /// 获取报表Excel字节数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private byte[] GetExcelByte(ReportType type, string strData,string strTime)
        {
            // A null, empty or whitespace-only payload yields null instead of an empty workbook,
            // so every caller must handle a null result. The check runs before any other work, so
            // no workbook is allocated for such input.
            if (strData == null || strData.Trim().Length == 0)
            {
                return null;
            }

            //百度质检报表
            if (type == ReportType.BaiduQualityDetail)
            {
                // The detail quality report has its own builder and its own payload format, so it
                // returns here before the shared separator parsing below. Whatever that builder
                // returns, including null, is passed straight back to the caller.
                return GetBaiduQualityDetailExcelByte(strData, strTime);
            }

            //列分割符
            byte[] arrySplit = new byte[] { 8 };
            // UTF-8 decoding of a single byte below 0x80 gives a one-character string with that
            // same code point. Splitting on its ToCharArray therefore splits on exactly that one
            // control character, which is unlikely to appear in report text.
            string strSplit = System.Text.Encoding.UTF8.GetString(arrySplit);

            //行分割符
            byte[] arryRowsSplit = new byte[] { 27 };
            // Rows use a different control character from fields. Because of this, a row can be
            // split into fields without first having to strip row separators from it.
            string strRowsSplit = System.Text.Encoding.UTF8.GetString(arryRowsSplit);

            // RemoveEmptyEntries drops the empty strings produced by leading, trailing or doubled
            // row separators, so blank rows never reach the sheet. Field splits later pass no such
            // option, so empty fields are kept and column positions stay aligned with the header.
            string[] arrayData = strData.Split(strRowsSplit.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // The payload held only row separators. Element 0 is read as the header row everywhere
            // below, so at least one row must exist before going on.
            if (arrayData.Length == 0)
            {
                return null;
            }

            //报表名称
            string strReportName = "";
            //列表数据
            List<List<string>> listData = new List<List<string>>();


            // strReportName starts empty and stays empty for any type without a case here. It is
            // used both as the sheet name and as part of the title text, and an empty name later
            // makes the method return null.
            switch (type)
            {
                //流量分析统计报表
                case ReportType.FluxSource:
                    strReportName = "流量分析_按来路统计";
                    break;
                case ReportType.FluxDomain:
                    strReportName = "流量分析_按域名统计";
                    break;
                case ReportType.FluxArea:
                    strReportName = "流量分析_按地区统计";
                    break;

                //对话分析统计报表
                case ReportType.ChatSource:
                    {
                        // For the chat reports, row 0 carries two header parts joined by the field
                        // separator: part 0 lists the group titles and part 1 lists the
                        // sub-titles, each comma-separated. A name is given only when both lists
                        // have at least six entries. Example: five group titles leave the name
                        // empty, and the method then returns null.
                        string[] arrayHeadRow = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead = arrayHeadRow[0].Split(',');
                        string[] arraySubHead = arrayHeadRow[1].Split(',');
                        if (arrayHead.Length >= 6 && arraySubHead.Length >= 6)
                        {
                            strReportName = "对话分析_按来路统计";
                        }
                        break;
                    }
                case ReportType.ChatTalkPage:
                    {
                        string[] arrayHeadRow = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead = arrayHeadRow[0].Split(',');
                        string[] arraySubHead = arrayHeadRow[1].Split(',');
                        if (arrayHead.Length >= 6 && arraySubHead.Length >= 6)
                        {
                            strReportName = "对话分析_按对话页统计";
                        }
                        break;
                    }
                case ReportType.ChatArea:
                    {
                        string[] arrayHeadRow = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead = arrayHeadRow[0].Split(',');
                        string[] arraySubHead = arrayHeadRow[1].Split(',');
                        if (arrayHead.Length >= 6 && arraySubHead.Length >= 6)
                        {
                            strReportName = "对话分析_按地区统计";
                        }
                        break;
                    }
                case ReportType.ChatDepartment:
                    {
                        string[] arrayHeadRow = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead = arrayHeadRow[0].Split(',');
                        string[] arraySubHead = arrayHeadRow[1].Split(',');
                        if (arrayHead.Length >= 6 && arraySubHead.Length >= 6)
                        {
                            strReportName = "对话分析_按部门统计";
                        }
                        break;
                    }

                //客服分析统计报表
                case ReportType.OperatorQuality:
                    strReportName = "客服分析_客服素质统计";
                    break;
                case ReportType.OperatorTalkEvaluate:
                    strReportName = "客服分析_对话评价统计";
                    break;
                case ReportType.OperatorTalkMark:
                    {
                        // The three two-level operator reports need at least four group titles and
                        // six sub-titles. This is a lower threshold for group titles than the chat
                        // reports use, because these layouts have fewer leading single columns.
                        string[] arrayHeadRow = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead = arrayHeadRow[0].Split(',');
                        string[] arraySubHead = arrayHeadRow[1].Split(',');
                        if (arrayHead.Length >= 4 && arraySubHead.Length >= 6)
                        {
                            strReportName = "客服分析_客服对话打分报表";
                        }
                        break;
                    }
                case ReportType.OperatorFirstNew:
                    {
                        string[] arrayHeadRow = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead = arrayHeadRow[0].Split(',');
                        string[] arraySubHead = arrayHeadRow[1].Split(',');
                        if (arrayHead.Length >= 4 && arraySubHead.Length >= 6)
                        {
                            strReportName = "客服分析_初次接待统计";
                        }
                        break;
                    }
                case ReportType.OperatorInNew:
                    {
                        string[] arrayHeadRow = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead = arrayHeadRow[0].Split(',');
                        string[] arraySubHead = arrayHeadRow[1].Split(',');
                        if (arrayHead.Length >= 4 && arraySubHead.Length >= 6)
                        {
                            strReportName = "客服分析_参与接待统计";
                        }
                        break;
                    }


                //综合分析统计报表
                case ReportType.IntegratedSource:
                    strReportName = "综合分析_按来路统计";
                    break;
                case ReportType.IntegratedDomain:
                    strReportName = "综合分析_按域名统计";
                    break;
                case ReportType.IntegratedDepartment:
                    strReportName = "综合分析_按部门统计";
                    break;
                case ReportType.IntegratedArea:
                    strReportName = "综合分析_按地区统计";
                    break;
                
                case ReportType.KeywordAnalysis:
                    strReportName = "关键词分析";
                    break;


                //按时段统计报表
                case ReportType.FluxDay:
                    strReportName = "流量分析_按日期统计";
                    break;
                case ReportType.FluxTime:
                    strReportName = "流量分析_按时段统计";
                    break;

                case ReportType.ChatDay:
                    {
                        string[] arrayHeadRow = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead = arrayHeadRow[0].Split(',');
                        string[] arraySubHead = arrayHeadRow[1].Split(',');
                        if (arrayHead.Length >= 6 && arraySubHead.Length >= 6)
                        {
                            strReportName = "对话分析_按日期统计";
                        }
                        break;
                    }
                case ReportType.ChatTime:
                    {
                        string[] arrayHeadRow = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead = arrayHeadRow[0].Split(',');
                        string[] arraySubHead = arrayHeadRow[1].Split(',');
                        if (arrayHead.Length >= 6 && arraySubHead.Length >= 6)
                        {
                            strReportName = "对话分析_按时段统计";
                        }
                        break;
                    }
                case ReportType.IntegratedDay:
                    strReportName = "综合分析_按日期统计";
                    break;
                case ReportType.IntegratedTime:
                    strReportName = "综合分析_按时段统计";
                    break;
                case ReportType.VoiceDay:
                    strReportName = "语音分析_按日期统计";
                    break;
                case ReportType.VoiceTime:
                    strReportName = "语音分析_按时段统计";
                    break;
                case ReportType.VoiceDomain:
                    strReportName = "语音分析_按域名统计";
                    break;
                case ReportType.VoiceSource:
                    strReportName = "语音分析_按来路统计";
                    break;


                //百度质检报表
                case ReportType.BaiduQualityDay:
                    strReportName = "百度质检_按日期统计";
                    break;
                case ReportType.BaiduQualityAccount:
                    strReportName = "百度质检_按推广账户ID统计";
                    break;
                case ReportType.BaiduQualityArea:
                    strReportName = "百度质检_按地区统计";
                    break;
                case ReportType.BaiduQualityOperatorFirst:
                    strReportName = "百度质检_按初始接待客服统计";
                    break;
                case ReportType.BaiduQualityAllOperator:
                    strReportName = "百度质检_按参与接待客服统计";
                    break;
            }


            // XSSFWorkbook produces the Office Open XML (.xlsx) format, so the bytes returned at
            // the end are an .xlsx file. The workbook lives only in memory until it is written to
            // the stream.
            IWorkbook workbook = new XSSFWorkbook();        
            // The sheet name is the report name from the switch above; the title row also repeats
            // this name after strTime.
            ISheet data = workbook.CreateSheet(strReportName);

            // GetSheet looks the sheet up by the name just used to create it, so data and sheet
            // both refer to the same worksheet. Rows created through either variable land in one
            // sheet.
            ISheet sheet = workbook.GetSheet(strReportName);
            // An empty name means the type had no case in the name switch, or a two-level header
            // failed its column-count test. In either case no file is produced.
            if (strReportName.Trim().Length == 0)
            {
                return null;
            }

            // bHaveTitle marks a two-level header. It shifts the first data row from index 2 to 3,
            // because row 0 is the title and rows 1 and 2 hold the two header levels. iCount is
            // set only by the keyword layout, where it holds the header column count used to check
            // data rows.
            bool bHaveTitle = false;
            int iCount = 0;

            // Each case builds the title row and header rows for one layout family. The flat and
            // chat cases also collect parsed data rows into listData, while the keyword case
            // leaves its data for the final block. Only one case runs per call, so each case
            // creates its own fonts and styles.
            switch (type)
            {
                case ReportType.FluxSource:
                case ReportType.FluxDomain:
                case ReportType.FluxArea:
                case ReportType.OperatorQuality:
                case ReportType.OperatorTalkEvaluate:
                case ReportType.IntegratedSource:
                case ReportType.IntegratedDomain:
                case ReportType.IntegratedDepartment:
                case ReportType.IntegratedArea:
                case ReportType.FluxDay:
                case ReportType.FluxTime:
                case ReportType.IntegratedDay:
                case ReportType.IntegratedTime:
                case ReportType.VoiceDay:
                case ReportType.VoiceTime:
                case ReportType.VoiceDomain:
                case ReportType.VoiceSource:
                case ReportType.BaiduQualityDay:
                case ReportType.BaiduQualityAccount:
                case ReportType.BaiduQualityArea:
                case ReportType.BaiduQualityOperatorFirst:
                case ReportType.BaiduQualityAllOperator:
                    {  
                        // Flat layout: row 0 is a single list of column headers, with one field
                        // per column and no comma grouping.
                        List<string> arrayHead = new List<string>();
                        //添加Excel表头
                        arrayHead = arrayData[0].Split(strSplit.ToCharArray()).ToList<string>();
                        // arrayHeadLengths holds one running width per column, measured in bytes.
                        // It is seeded from the header text and raised by any longer data cell.
                        // Its length also sets how far the title merge reaches.
                        int[] arrayHeadLengths = new int[arrayHead.Count];
                        for (int h = 0; h < arrayHead.Count; h++)
                        {
                            // Code page 936 encodes each Chinese character as two bytes and each
                            // ASCII character as one. The byte count therefore works as a rough
                            // measure of display width. Example: a header of four Chinese
                            // characters measures 8.
                            arrayHeadLengths[h] = System.Text.Encoding.GetEncoding(936).GetBytes(arrayHead[h]).Length;
                        }
                        //添加Excel数据
                        if (arrayData.Length > 1)
                        {
                            for (int i = 1; i < arrayData.Length; i++)
                            {
                                List<string> arrayItem = arrayData[i].Split(strSplit.ToCharArray()).ToList<string>();
                                // A data row whose field count differs from the header's is
                                // dropped entirely rather than padded or cut. This keeps every
                                // written row aligned with its column headers and keeps the width
                                // lookup below within the array.
                                if (arrayItem.Count != arrayHead.Count)
                                {
                                    continue;
                                }
                                for (int ii = 0; ii < arrayItem.Count; ii++)
                                {
                                    int n = System.Text.Encoding.GetEncoding(936).GetBytes(arrayItem[ii]).Length;
                                    if (n > arrayHeadLengths[ii])
                                    {
                                        arrayHeadLengths[ii] = n;
                                    }
                                }
                                // listData keeps only the rows that passed the count check. The
                                // generic data loop near the end writes them in order, so skipped
                                // rows leave no gaps in the sheet.
                                listData.Add(arrayItem);
                            }
                        }

                        //表头样式
                        //表头1
                        IRow DataRow11 = sheet.CreateRow(0);
                        // Row 0 is the title row; 25 points is taller than the header rows so that
                        // the 16-point title font fits.
                        DataRow11.HeightInPoints = 25;
                        // The title text is strTime followed directly by the report name, with no
                        // separator added between them.
                        DataRow11.CreateCell(0).SetCellValue(strTime + strReportName);

                        // The title style centres the text both ways and draws thin borders on all
                        // four sides. It is applied to cell 0, which becomes the visible cell of
                        // the merged title region.
                        ICellStyle styleTitle1 = workbook.CreateCellStyle();
                        styleTitle1.Alignment = HorizontalAlignment.Center;
                        styleTitle1.VerticalAlignment = VerticalAlignment.Center;
                        styleTitle1.BorderBottom = BorderStyle.Thin;
                        styleTitle1.BorderLeft = BorderStyle.Thin;
                        styleTitle1.BorderRight = BorderStyle.Thin;
                        styleTitle1.BorderTop = BorderStyle.Thin;
                        IFont fontTitle1 = workbook.CreateFont();
                        fontTitle1.FontHeightInPoints = 16;
                        fontTitle1.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle1.FontName = "宋体";
                        styleTitle1.SetFont(fontTitle1);
                        DataRow11.GetCell(0).CellStyle = styleTitle1;

                        // The title spans column 0 to the last column. Example: five header
                        // columns give the region (0, 0, 0, 4), which covers A1:E1.
                        CellRangeAddress region11 = new CellRangeAddress(0, 0, 0, arrayHeadLengths.Length - 1);
                        sheet.AddMergedRegion(region11);

                        //表头2
                        IRow DataRow21 = data.CreateRow(1);
                        // Header row 1 uses a bold 10-point font with thin borders. This style is
                        // built once and shared by every header cell in this layout.
                        ICellStyle styleTitle21 = workbook.CreateCellStyle();
                        styleTitle21.Alignment = HorizontalAlignment.Center;
                        styleTitle21.BorderBottom = BorderStyle.Thin;
                        styleTitle21.BorderLeft = BorderStyle.Thin;
                        styleTitle21.BorderRight = BorderStyle.Thin;
                        styleTitle21.BorderTop = BorderStyle.Thin;
                        IFont fontTitle21 = workbook.CreateFont();
                        fontTitle21.FontHeightInPoints = 10;
                        fontTitle21.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle21.FontName = "宋体";
                        styleTitle21.SetFont(fontTitle21);

                        for (int i = 0; i < arrayHead.Count; i++)
                        {
                            // Header text is URL-decoded before it is written, so encoded
                            // characters in the payload appear as plain text in the sheet.
                            DataRow21.CreateCell(i).SetCellValue(HttpUtility.UrlDecode(arrayHead[i]));
                            DataRow21.GetCell(i).CellStyle = styleTitle21;
                            // NPOI column widths are in 1/256ths of a character width. Example: a
                            // widest entry of 8 bytes gives (8 + 1) * 256 = 2304, about nine
                            // characters; the extra unit leaves a little margin.
                            sheet.SetColumnWidth(i, (arrayHeadLengths[i] + 1) * 256);
                        }

                        break;
                    }

                case ReportType.ChatSource:
                case ReportType.ChatTalkPage:
                case ReportType.ChatArea:
                case ReportType.ChatDepartment:
                case ReportType.ChatDay:
                case ReportType.ChatTime:
                    {
                        // Chat layout: four leading columns, such as row labels, each span both
                        // header rows, followed by grouped columns whose group title sits in row 1
                        // above sub-titles in row 2.
                        bHaveTitle = true;
                        string[] arrayHead = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead_P = arrayHead[0].Split(','); //大标题
                        string[] arrayHead_C = arrayHead[1].Split(','); //小标题
                        // The four leading columns take their headings from group titles 0 to 3.
                        // Every sub-title gets its own column after them, so the sheet has
                        // sub-title count + 4 columns. Example: nine sub-titles give 13 columns,
                        // indexed 0 to 12.
                        int[] arrayHeadLengths = new int[arrayHead_C.Length + 4];

                        for (int h = 0; h < arrayHead_C.Length + 4; h++)
                        {
                            if (h < 4)
                            {
                                // For the leading four columns the starting width comes from the
                                // group title, because that is the only heading shown in those
                                // columns.
                                arrayHeadLengths[h] = System.Text.Encoding.GetEncoding(936).GetBytes(arrayHead_P[h]).Length;
                            }
                            else
                            {
                                arrayHeadLengths[h] = System.Text.Encoding.GetEncoding(936).GetBytes(arrayHead_C[h - 4]).Length;
                            }
                        }

                        //添加Excel数据
                        if (arrayData.Length > 1)
                        {
                            for (int i = 1; i < arrayData.Length; i++)
                            {
                                // Each data row raises the recorded width of any column where its
                                // text is longer than what was seen so far. The row is then kept
                                // for the generic data loop near the end.
                                List<string> arrayItem = arrayData[i].Split(strSplit.ToCharArray()).ToList<string>();
                                for (int ii = 0; ii < arrayItem.Count; ii++)
                                {
                                    int n = System.Text.Encoding.GetEncoding(936).GetBytes(arrayItem[ii]).Length;
                                    if (n > arrayHeadLengths[ii])
                                    {
                                        arrayHeadLengths[ii] = n;
                                    }
                                }
                                listData.Add(arrayItem);
                            }
                        }

                        //表头样式
                        //表头1
                        IRow DataRow11 = sheet.CreateRow(0);
                        DataRow11.HeightInPoints = 25;
                        DataRow11.CreateCell(0).SetCellValue(strTime + strReportName);

                        ICellStyle styleTitle1 = workbook.CreateCellStyle();
                        styleTitle1.Alignment = HorizontalAlignment.Center;
                        styleTitle1.VerticalAlignment = VerticalAlignment.Center;
                        styleTitle1.BorderBottom = BorderStyle.Thin;
                        styleTitle1.BorderLeft = BorderStyle.Thin;
                        styleTitle1.BorderRight = BorderStyle.Thin;
                        styleTitle1.BorderTop = BorderStyle.Thin;
                        IFont fontTitle1 = workbook.CreateFont();
                        fontTitle1.FontHeightInPoints = 16;
                        fontTitle1.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle1.FontName = "宋体";
                        styleTitle1.SetFont(fontTitle1);
                        DataRow11.GetCell(0).CellStyle = styleTitle1;

                        // The title merge uses the full column count worked out above. Example:
                        // nine sub-titles give columns 0 to 12.
                        CellRangeAddress region11 = new CellRangeAddress(0, 0, 0, arrayHeadLengths.Length - 1);
                        sheet.AddMergedRegion(region11);
                        // These four regions merge rows 1 and 2 in each of the first four columns,
                        // so the leading headings stand alone over both header rows.
                        CellRangeAddress region2_1 = new CellRangeAddress(1, 2, 0, 0);
                        sheet.AddMergedRegion(region2_1);
                        CellRangeAddress region2_2 = new CellRangeAddress(1, 2, 1, 1);
                        sheet.AddMergedRegion(region2_2);
                        CellRangeAddress region2_3 = new CellRangeAddress(1, 2, 2, 2);
                        sheet.AddMergedRegion(region2_3);
                        CellRangeAddress region2_4 = new CellRangeAddress(1, 2, 3, 3);
                        sheet.AddMergedRegion(region2_4);
                        // Group title 4 spans columns 4 to 6 and group title 5 spans columns 7 to
                        // 9, so the first six sub-titles fall under these two groups, three under
                        // each.
                        CellRangeAddress region2_5 = new CellRangeAddress(1, 1, 4, 6);
                        sheet.AddMergedRegion(region2_5);
                        CellRangeAddress region2_6 = new CellRangeAddress(1, 1, 7, 9);
                        sheet.AddMergedRegion(region2_6);
                        //客服分析 -> 对话分析
                        if (arrayHead_P.Length > 6)
                        {
                            // A seventh group title covers every sub-title from the seventh
                            // onward. Example: nine sub-titles give the span 10 to 10 + (9 - 7) =
                            // 12, which matches sub-titles 6 to 8 in columns 10 to 12.
                            CellRangeAddress region2_7 = new CellRangeAddress(1, 1, 10, 10 + (arrayHead_C.Length - 7));
                            sheet.AddMergedRegion(region2_7);
                        }

                        //表头2
                        IRow DataRow21 = data.CreateRow(1);
                        ICellStyle styleTitle21 = workbook.CreateCellStyle();
                        styleTitle21.Alignment = HorizontalAlignment.Center;
                        styleTitle21.VerticalAlignment = VerticalAlignment.Center;
                        styleTitle21.BorderBottom = BorderStyle.Thin;
                        styleTitle21.BorderLeft = BorderStyle.Thin;
                        styleTitle21.BorderRight = BorderStyle.Thin;
                        styleTitle21.BorderTop = BorderStyle.Thin;
                        IFont fontTitle21 = workbook.CreateFont();
                        fontTitle21.FontHeightInPoints = 10;
                        fontTitle21.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle21.FontName = "宋体";
                        styleTitle21.SetFont(fontTitle21);
                        // Widths for the four leading columns are set here, because the sub-title
                        // loop below sets widths only from column 4 onward.
                        DataRow21.CreateCell(0).SetCellValue(arrayHead_P[0]);
                        DataRow21.GetCell(0).CellStyle = styleTitle21;
                        sheet.SetColumnWidth(0, (arrayHeadLengths[0] + 1) * 256);
                        DataRow21.CreateCell(1).SetCellValue(arrayHead_P[1]);
                        DataRow21.GetCell(1).CellStyle = styleTitle21;
                        sheet.SetColumnWidth(1, (arrayHeadLengths[1] + 1) * 256);
                        DataRow21.CreateCell(2).SetCellValue(arrayHead_P[2]);
                        DataRow21.GetCell(2).CellStyle = styleTitle21;
                        sheet.SetColumnWidth(2, (arrayHeadLengths[2] + 1) * 256);
                        DataRow21.CreateCell(3).SetCellValue(arrayHead_P[3]);
                        DataRow21.GetCell(3).CellStyle = styleTitle21;
                        sheet.SetColumnWidth(3, (arrayHeadLengths[3] + 1) * 256);
                        
                        DataRow21.CreateCell(4).SetCellValue(arrayHead_P[4]);
                        DataRow21.GetCell(4).CellStyle = styleTitle21;
                        // Blank cells inside a merged group still get the bordered style. A merged
                        // region's outline is drawn from the styles of all the cells it covers, so
                        // without them the border would show only around the first cell.
                        DataRow21.CreateCell(5);
                        DataRow21.GetCell(5).CellStyle = styleTitle21;
                        DataRow21.CreateCell(6);
                        DataRow21.GetCell(6).CellStyle = styleTitle21;

                        DataRow21.CreateCell(7).SetCellValue(arrayHead_P[5]);
                        DataRow21.GetCell(7).CellStyle = styleTitle21;
                        DataRow21.CreateCell(8);
                        DataRow21.GetCell(8).CellStyle = styleTitle21;
                        DataRow21.CreateCell(9);
                        DataRow21.GetCell(9).CellStyle = styleTitle21;

                        //客服分析 -> 对话分析
                        if (arrayHead_P.Length > 6)
                        {
                            // The extra group title goes at column 10, and the blank cells after
                            // it (11 up to 10 + sub-titles - 7) carry the border across its merged
                            // span.
                            DataRow21.CreateCell(10).SetCellValue(arrayHead_P[6]);
                            DataRow21.GetCell(10).CellStyle = styleTitle21;
                            if (arrayHead_C.Length > 7)
                            {
                                for (int k = 0; k < arrayHead_C.Length - 7; k++)
                                {
                                    DataRow21.CreateCell(11 + k);
                                    DataRow21.GetCell(11 + k).CellStyle = styleTitle21;
                                }
                            }
                        }

                        //表头3
                        IRow DataRow31 = data.CreateRow(2);
                        // Row 2 needs styled blank cells under the four vertically merged leading
                        // columns so that their borders reach the bottom of the header block.
                        DataRow31.CreateCell(0);
                        DataRow31.GetCell(0).CellStyle = styleTitle21;
                        DataRow31.CreateCell(1);
                        DataRow31.GetCell(1).CellStyle = styleTitle21;
                        DataRow31.CreateCell(2);
                        DataRow31.GetCell(2).CellStyle = styleTitle21;
                        DataRow31.CreateCell(3);
                        DataRow31.GetCell(3).CellStyle = styleTitle21;

                        for (int i = 0; i < arrayHead_C.Length; i++)
                        {
                            // Sub-title i lands in column i + 4, past the four leading columns.
                            // Its width is set here because each of these columns shows a
                            // sub-title rather than a group title.
                            int t = i + 4;
                            DataRow31.CreateCell(t).SetCellValue(arrayHead_C[i]);
                            DataRow31.GetCell(t).CellStyle = styleTitle21;
                            sheet.SetColumnWidth(t, (arrayHeadLengths[t] + 1) * 256);
                        }

                        break;
                    }

                case ReportType.OperatorTalkMark:
                    {
                        bHaveTitle = true;
                        string[] arrayHead = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead_P = arrayHead[0].Split(','); //大标题
                        string[] arrayHead_C = arrayHead[1].Split(','); //小标题
                        // Dialogue-mark operator layout: two leading columns span both header
                        // rows, and sub-titles start at column 2. The column count is therefore
                        // the sub-title count + 2.
                        int[] arrayHeadLengths = new int[arrayHead_C.Length + 2];

                        for (int h = 0; h < arrayHead_C.Length + 2; h++)
                        {
                            if (h < 2)
                            {
                                arrayHeadLengths[h] = System.Text.Encoding.GetEncoding(936).GetBytes(arrayHead_P[h]).Length;
                            }
                            else
                            {
                                arrayHeadLengths[h] = System.Text.Encoding.GetEncoding(936).GetBytes(arrayHead_C[h - 2]).Length;
                            }
                        }

                        //添加Excel数据
                        if (arrayData.Length > 1)
                        {
                            for (int i = 1; i < arrayData.Length; i++)
                            {
                                List<string> arrayItem = arrayData[i].Split(strSplit.ToCharArray()).ToList<string>();
                                for (int ii = 0; ii < arrayItem.Count; ii++)
                                {
                                    int n = System.Text.Encoding.GetEncoding(936).GetBytes(arrayItem[ii]).Length;
                                    if (n > arrayHeadLengths[ii])
                                    {
                                        arrayHeadLengths[ii] = n;
                                    }
                                }
                                listData.Add(arrayItem);
                            }
                        }

                        //表头样式
                        //表头1
                        IRow DataRow11 = sheet.CreateRow(0);
                        DataRow11.HeightInPoints = 25;
                        DataRow11.CreateCell(0).SetCellValue(strTime + strReportName);

                        ICellStyle styleTitle1 = workbook.CreateCellStyle();
                        styleTitle1.Alignment = HorizontalAlignment.Center;
                        styleTitle1.VerticalAlignment = VerticalAlignment.Center;
                        styleTitle1.BorderBottom = BorderStyle.Thin;
                        styleTitle1.BorderLeft = BorderStyle.Thin;
                        styleTitle1.BorderRight = BorderStyle.Thin;
                        styleTitle1.BorderTop = BorderStyle.Thin;
                        IFont fontTitle1 = workbook.CreateFont();
                        fontTitle1.FontHeightInPoints = 16;
                        fontTitle1.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle1.FontName = "宋体";
                        styleTitle1.SetFont(fontTitle1);
                        DataRow11.GetCell(0).CellStyle = styleTitle1;

                        CellRangeAddress region11 = new CellRangeAddress(0, 0, 0, arrayHeadLengths.Length - 1);
                        sheet.AddMergedRegion(region11);
                        // Columns 0 and 1 merge vertically. Group title 2 spans columns 2 to 4 and
                        // group title 3 spans columns 5 to 7, so six sub-titles fill the first two
                        // groups.
                        CellRangeAddress region2_1 = new CellRangeAddress(1, 2, 0, 0);
                        sheet.AddMergedRegion(region2_1);
                        CellRangeAddress region2_2 = new CellRangeAddress(1, 2, 1, 1);
                        sheet.AddMergedRegion(region2_2);
                        CellRangeAddress region2_3 = new CellRangeAddress(1, 1, 2, 4);
                        sheet.AddMergedRegion(region2_3);
                        CellRangeAddress region2_4 = new CellRangeAddress(1, 1, 5, 7);
                        sheet.AddMergedRegion(region2_4);
                        //客服分析 -> 对话分析
                        if (arrayHead_P.Length > 4)
                        {
                            // A fifth group title starts at column 8 and covers the remaining
                            // sub-titles. Example: nine sub-titles span 8 to 8 + (9 - 7) = 10,
                            // which matches sub-titles 6 to 8 in columns 8 to 10.
                            CellRangeAddress region2_5 = new CellRangeAddress(1, 1, 8, 8 + (arrayHead_C.Length - 7));
                            sheet.AddMergedRegion(region2_5);
                        }

                        //表头2
                        IRow DataRow21 = data.CreateRow(1);
                        ICellStyle styleTitle21 = workbook.CreateCellStyle();
                        styleTitle21.Alignment = HorizontalAlignment.Center;
                        styleTitle21.VerticalAlignment = VerticalAlignment.Center;
                        styleTitle21.BorderBottom = BorderStyle.Thin;
                        styleTitle21.BorderLeft = BorderStyle.Thin;
                        styleTitle21.BorderRight = BorderStyle.Thin;
                        styleTitle21.BorderTop = BorderStyle.Thin;
                        IFont fontTitle21 = workbook.CreateFont();
                        fontTitle21.FontHeightInPoints = 10;
                        fontTitle21.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle21.FontName = "宋体";
                        styleTitle21.SetFont(fontTitle21);
                        // Only the two leading columns get their width here; the sub-title loop
                        // below sets widths from column 2 onward.
                        DataRow21.CreateCell(0).SetCellValue(arrayHead_P[0]);
                        DataRow21.GetCell(0).CellStyle = styleTitle21;
                        sheet.SetColumnWidth(0, (arrayHeadLengths[0] + 1) * 256);
                        DataRow21.CreateCell(1).SetCellValue(arrayHead_P[1]);
                        DataRow21.GetCell(1).CellStyle = styleTitle21;
                        sheet.SetColumnWidth(1, (arrayHeadLengths[1] + 1) * 256);
                        DataRow21.CreateCell(2).SetCellValue(arrayHead_P[2]);
                        DataRow21.GetCell(2).CellStyle = styleTitle21;
                        DataRow21.CreateCell(3);
                        DataRow21.GetCell(3).CellStyle = styleTitle21;
                        DataRow21.CreateCell(4);
                        DataRow21.GetCell(4).CellStyle = styleTitle21;

                        DataRow21.CreateCell(5).SetCellValue(arrayHead_P[3]);
                        DataRow21.GetCell(5).CellStyle = styleTitle21;
                        DataRow21.CreateCell(6);
                        DataRow21.GetCell(6).CellStyle = styleTitle21;
                        DataRow21.CreateCell(7);
                        DataRow21.GetCell(7).CellStyle = styleTitle21;

                        //客服分析 -> 对话分析
                        if (arrayHead_P.Length > 4)
                        {
                            DataRow21.CreateCell(8).SetCellValue(arrayHead_P[4]);
                            DataRow21.GetCell(8).CellStyle = styleTitle21;
                            if (arrayHead_C.Length > 7)
                            {
                                for (int k = 0; k < arrayHead_C.Length - 7; k++)
                                {
                                    // Blank bordered cells from column 9 onward fill the optional
                                    // group's merged span, just as the fixed groups are filled at
                                    // columns 3, 4, 6 and 7.
                                    DataRow21.CreateCell(9 + k);
                                    DataRow21.GetCell(9 + k).CellStyle = styleTitle21;
                                }
                            }
                        }

                        //表头3
                        IRow DataRow31 = data.CreateRow(2);
                        DataRow31.CreateCell(0);
                        DataRow31.GetCell(0).CellStyle = styleTitle21;
                        DataRow31.CreateCell(1);
                        DataRow31.GetCell(1).CellStyle = styleTitle21;
                        DataRow31.CreateCell(2);
                        DataRow31.GetCell(2).CellStyle = styleTitle21;
                        DataRow31.CreateCell(3);
                        DataRow31.GetCell(3).CellStyle = styleTitle21;

                        for (int i = 0; i < arrayHead_C.Length; i++)
                        {
                            // Sub-title i lands in column i + 2, so it writes over the blank cells
                            // made for columns 2 and 3 just above it.
                            int t = i + 2;
                            DataRow31.CreateCell(t).SetCellValue(arrayHead_C[i]);
                            DataRow31.GetCell(t).CellStyle = styleTitle21;
                            sheet.SetColumnWidth(t, (arrayHeadLengths[t] + 1) * 256);
                        }

                        break;
                    }

                case ReportType.OperatorInNew:
                    {
                        bHaveTitle = true;
                        string[] arrayHead = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead_P = arrayHead[0].Split(','); //大标题
                        string[] arrayHead_C = arrayHead[1].Split(','); //小标题
                        // Joint-reception operator layout: two leading columns followed by fixed
                        // groups. Sub-titles start at column 2 and the column count is the
                        // sub-title count + 2.
                        int[] arrayHeadLengths = new int[arrayHead_C.Length + 2];
                      
                        for (int h = 0; h < arrayHead_C.Length + 2; h++)
                        {
                            if (h < 2)
                            {
                                arrayHeadLengths[h] = System.Text.Encoding.GetEncoding(936).GetBytes(arrayHead_P[h]).Length;
                            }
                            else
                            {
                                arrayHeadLengths[h] = System.Text.Encoding.GetEncoding(936).GetBytes(arrayHead_C[h - 2]).Length;
                            }
                        }

                        //添加Excel数据
                        if (arrayData.Length > 1)
                        {
                            for (int i = 1; i < arrayData.Length; i++)
                            {
                                List<string> arrayItem = arrayData[i].Split(strSplit.ToCharArray()).ToList<string>();
                                for (int ii = 0; ii < arrayItem.Count; ii++)
                                {
                                    int n = System.Text.Encoding.GetEncoding(936).GetBytes(arrayItem[ii]).Length;
                                    if (n > arrayHeadLengths[ii])
                                    {
                                        arrayHeadLengths[ii] = n;
                                    }
                                }
                                listData.Add(arrayItem);
                            }
                        }

                        //表头样式
                        //表头1
                        IRow DataRow11 = sheet.CreateRow(0);
                        DataRow11.HeightInPoints = 25;
                        DataRow11.CreateCell(0).SetCellValue(strTime + strReportName);

                        ICellStyle styleTitle1 = workbook.CreateCellStyle();
                        styleTitle1.Alignment = HorizontalAlignment.Center;
                        styleTitle1.VerticalAlignment = VerticalAlignment.Center;
                        styleTitle1.BorderBottom = BorderStyle.Thin;
                        styleTitle1.BorderLeft = BorderStyle.Thin;
                        styleTitle1.BorderRight = BorderStyle.Thin;
                        styleTitle1.BorderTop = BorderStyle.Thin;
                        IFont fontTitle1 = workbook.CreateFont();
                        fontTitle1.FontHeightInPoints = 16;
                        fontTitle1.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle1.FontName = "宋体";
                        styleTitle1.SetFont(fontTitle1);
                        DataRow11.GetCell(0).CellStyle = styleTitle1;

                        CellRangeAddress region11 = new CellRangeAddress(0, 0, 0, arrayHeadLengths.Length - 1);
                        sheet.AddMergedRegion(region11);
                        // Fixed spans: columns 0 and 1 merge vertically, group 2 covers columns 2
                        // to 4, group 3 covers only column 5, and group 4 covers columns 6 to 9.
                        // The layout thus assumes eight sub-titles in columns 2 to 9.
                        CellRangeAddress region2_1 = new CellRangeAddress(1, 2, 0, 0);
                        sheet.AddMergedRegion(region2_1);
                        CellRangeAddress region2_2 = new CellRangeAddress(1, 2, 1, 1);
                        sheet.AddMergedRegion(region2_2);
                        CellRangeAddress region2_3 = new CellRangeAddress(1, 1, 2, 4);
                        sheet.AddMergedRegion(region2_3);
                        CellRangeAddress region2_4 = new CellRangeAddress(1, 1, 5, 5);
                        sheet.AddMergedRegion(region2_4);
                        CellRangeAddress region2_5 = new CellRangeAddress(1, 1, 6, 9);
                        sheet.AddMergedRegion(region2_5);

                        //表头2
                        IRow DataRow21 = data.CreateRow(1);
                        ICellStyle styleTitle21 = workbook.CreateCellStyle();
                        styleTitle21.Alignment = HorizontalAlignment.Center;
                        styleTitle21.VerticalAlignment = VerticalAlignment.Center;
                        styleTitle21.BorderBottom = BorderStyle.Thin;
                        styleTitle21.BorderLeft = BorderStyle.Thin;
                        styleTitle21.BorderRight = BorderStyle.Thin;
                        styleTitle21.BorderTop = BorderStyle.Thin;
                        IFont fontTitle21 = workbook.CreateFont();
                        fontTitle21.FontHeightInPoints = 10;
                        fontTitle21.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle21.FontName = "宋体";
                        styleTitle21.SetFont(fontTitle21);
                        DataRow21.CreateCell(0).SetCellValue(arrayHead_P[0]);
                        DataRow21.GetCell(0).CellStyle = styleTitle21;
                        sheet.SetColumnWidth(0, (arrayHeadLengths[0] + 1) * 256);
                        DataRow21.CreateCell(1).SetCellValue(arrayHead_P[1]);
                        DataRow21.GetCell(1).CellStyle = styleTitle21;
                        sheet.SetColumnWidth(1, (arrayHeadLengths[1] + 1) * 256);
                        DataRow21.CreateCell(2).SetCellValue(arrayHead_P[2]);
                        DataRow21.GetCell(2).CellStyle = styleTitle21;
                        DataRow21.CreateCell(3);
                        DataRow21.GetCell(3).CellStyle = styleTitle21;
                        DataRow21.CreateCell(4);
                        DataRow21.GetCell(4).CellStyle = styleTitle21;

                        DataRow21.CreateCell(5).SetCellValue(arrayHead_P[3]);
                        DataRow21.GetCell(5).CellStyle = styleTitle21;
                        // Group title 4 sits at column 6, and the blank bordered cells 7 to 9 fill
                        // the rest of its span.
                        DataRow21.CreateCell(6).SetCellValue(arrayHead_P[4]);
                        DataRow21.GetCell(6).CellStyle = styleTitle21;
                        DataRow21.CreateCell(7);
                        DataRow21.GetCell(7).CellStyle = styleTitle21;
                        DataRow21.CreateCell(8);
                        DataRow21.GetCell(8).CellStyle = styleTitle21;
                        DataRow21.CreateCell(9);
                        DataRow21.GetCell(9).CellStyle = styleTitle21;

                        //表头3
                        IRow DataRow31 = data.CreateRow(2);
                        DataRow31.CreateCell(0);
                        DataRow31.GetCell(0).CellStyle = styleTitle21;
                        DataRow31.CreateCell(1);
                        DataRow31.GetCell(1).CellStyle = styleTitle21;
                        DataRow31.CreateCell(2);
                        DataRow31.GetCell(2).CellStyle = styleTitle21;
                        DataRow31.CreateCell(3);
                        DataRow31.GetCell(3).CellStyle = styleTitle21;

                        for (int i = 0; i < arrayHead_C.Length; i++)
                        {
                            int t = i + 2;
                            DataRow31.CreateCell(t).SetCellValue(arrayHead_C[i]);
                            DataRow31.GetCell(t).CellStyle = styleTitle21;
                            sheet.SetColumnWidth(t, (arrayHeadLengths[t] + 1) * 256);
                        }

                        break;
                    }

                case ReportType.OperatorFirstNew:
                    {
                        bHaveTitle = true;
                        string[] arrayHead = arrayData[0].Split(strSplit.ToCharArray());
                        string[] arrayHead_P = arrayHead[0].Split(','); //大标题
                        string[] arrayHead_C = arrayHead[1].Split(','); //小标题
                        // First-reception operator layout: three leading columns span both header
                        // rows, and sub-titles start at column 3. The column count is therefore
                        // the sub-title count + 3.
                        int[] arrayHeadLengths = new int[arrayHead_C.Length + 3];
                       
                        for (int h = 0; h < arrayHead_C.Length + 3; h++)
                        {
                            if (h < 3)
                            {
                                arrayHeadLengths[h] = System.Text.Encoding.GetEncoding(936).GetBytes(arrayHead_P[h]).Length;
                            }
                            else
                            {
                                arrayHeadLengths[h] = System.Text.Encoding.GetEncoding(936).GetBytes(arrayHead_C[h - 3]).Length;
                            }
                        }

                        //添加Excel数据
                        if (arrayData.Length > 1)
                        {
                            for (int i = 1; i < arrayData.Length; i++)
                            {
                                List<string> arrayItem = arrayData[i].Split(strSplit.ToCharArray()).ToList<string>();
                                for (int ii = 0; ii < arrayItem.Count; ii++)
                                {
                                    int n = System.Text.Encoding.GetEncoding(936).GetBytes(arrayItem[ii]).Length;
                                    if (n > arrayHeadLengths[ii])
                                    {
                                        arrayHeadLengths[ii] = n;
                                    }
                                }
                                listData.Add(arrayItem);
                            }
                        }

                        //表头样式
                        //表头1
                        IRow DataRow11 = sheet.CreateRow(0);
                        DataRow11.HeightInPoints = 25;
                        DataRow11.CreateCell(0).SetCellValue(strTime + strReportName);

                        ICellStyle styleTitle1 = workbook.CreateCellStyle();
                        styleTitle1.Alignment = HorizontalAlignment.Center;
                        styleTitle1.VerticalAlignment = VerticalAlignment.Center;
                        styleTitle1.BorderBottom = BorderStyle.Thin;
                        styleTitle1.BorderLeft = BorderStyle.Thin;
                        styleTitle1.BorderRight = BorderStyle.Thin;
                        styleTitle1.BorderTop = BorderStyle.Thin;
                        IFont fontTitle1 = workbook.CreateFont();
                        fontTitle1.FontHeightInPoints = 16;
                        fontTitle1.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle1.FontName = "宋体";
                        styleTitle1.SetFont(fontTitle1);
                        DataRow11.GetCell(0).CellStyle = styleTitle1;

                        CellRangeAddress region11 = new CellRangeAddress(0, 0, 0, arrayHeadLengths.Length - 1);
                        sheet.AddMergedRegion(region11);
                        // Fixed spans: columns 0 to 2 merge vertically, group 3 covers columns 3
                        // to 5, group 4 covers column 6, group 5 covers columns 7 to 10, and group
                        // 6 covers columns 11 to 15. The sheet thus expects thirteen sub-titles in
                        // columns 3 to 15.
                        CellRangeAddress region2_1 = new CellRangeAddress(1, 2, 0, 0);
                        sheet.AddMergedRegion(region2_1);
                        CellRangeAddress region2_2 = new CellRangeAddress(1, 2, 1, 1);
                        sheet.AddMergedRegion(region2_2);
                        CellRangeAddress region2_3 = new CellRangeAddress(1, 2, 2, 2);
                        sheet.AddMergedRegion(region2_3);
                        CellRangeAddress region2_4 = new CellRangeAddress(1, 1, 3, 5);
                        sheet.AddMergedRegion(region2_4);
                        CellRangeAddress region2_5 = new CellRangeAddress(1, 1, 6, 6);
                        sheet.AddMergedRegion(region2_5);
                        CellRangeAddress region2_6 = new CellRangeAddress(1, 1, 7, 10);
                        sheet.AddMergedRegion(region2_6);
                        CellRangeAddress region2_7 = new CellRangeAddress(1, 1, 11, 15);
                        sheet.AddMergedRegion(region2_7);
                        //表头2
                        IRow DataRow21 = data.CreateRow(1);
                        ICellStyle styleTitle21 = workbook.CreateCellStyle();
                        styleTitle21.Alignment = HorizontalAlignment.Center;
                        styleTitle21.VerticalAlignment = VerticalAlignment.Center;
                        styleTitle21.BorderBottom = BorderStyle.Thin;
                        styleTitle21.BorderLeft = BorderStyle.Thin;
                        styleTitle21.BorderRight = BorderStyle.Thin;
                        styleTitle21.BorderTop = BorderStyle.Thin;
                        IFont fontTitle21 = workbook.CreateFont();
                        fontTitle21.FontHeightInPoints = 10;
                        fontTitle21.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle21.FontName = "宋体";
                        styleTitle21.SetFont(fontTitle21);
                        DataRow21.CreateCell(0).SetCellValue(arrayHead_P[0]);
                        DataRow21.GetCell(0).CellStyle = styleTitle21;
                        sheet.SetColumnWidth(0, (arrayHeadLengths[0] + 1) * 256);
                        DataRow21.CreateCell(1).SetCellValue(arrayHead_P[1]);
                        DataRow21.GetCell(1).CellStyle = styleTitle21;
                        sheet.SetColumnWidth(1, (arrayHeadLengths[1] + 1) * 256);
                        DataRow21.CreateCell(2).SetCellValue(arrayHead_P[2]);
                        DataRow21.GetCell(2).CellStyle = styleTitle21;
                        DataRow21.CreateCell(3).SetCellValue(arrayHead_P[3]);
                        DataRow21.GetCell(3).CellStyle = styleTitle21;
                        DataRow21.CreateCell(4);
                        DataRow21.GetCell(4).CellStyle = styleTitle21;
                        DataRow21.CreateCell(5);
                        DataRow21.GetCell(5).CellStyle = styleTitle21;
                        DataRow21.CreateCell(6).SetCellValue(arrayHead_P[4]);
                        DataRow21.GetCell(6).CellStyle = styleTitle21;
                        DataRow21.CreateCell(7).SetCellValue(arrayHead_P[5]);
                        DataRow21.GetCell(7).CellStyle = styleTitle21;
                        DataRow21.CreateCell(8);
                        DataRow21.GetCell(8).CellStyle = styleTitle21;
                        DataRow21.CreateCell(9);
                        DataRow21.GetCell(9).CellStyle = styleTitle21;
                        DataRow21.CreateCell(10);
                        DataRow21.GetCell(10).CellStyle = styleTitle21;

                        // Group title 6 at column 11 heads the last span, and the blank bordered
                        // cells 12 to 15 fill it.
                        DataRow21.CreateCell(11).SetCellValue(arrayHead_P[6]);
                        DataRow21.GetCell(11).CellStyle = styleTitle21;
                        DataRow21.CreateCell(12);
                        DataRow21.GetCell(12).CellStyle = styleTitle21;
                        DataRow21.CreateCell(13);
                        DataRow21.GetCell(13).CellStyle = styleTitle21;
                        DataRow21.CreateCell(14);
                        DataRow21.GetCell(14).CellStyle = styleTitle21;
                        DataRow21.CreateCell(15);
                        DataRow21.GetCell(15).CellStyle = styleTitle21;

                        //表头3
                        IRow DataRow31 = data.CreateRow(2);
                        DataRow31.CreateCell(0);
                        DataRow31.GetCell(0).CellStyle = styleTitle21;
                        DataRow31.CreateCell(1);
                        DataRow31.GetCell(1).CellStyle = styleTitle21;
                        DataRow31.CreateCell(2);
                        DataRow31.GetCell(2).CellStyle = styleTitle21;
                        DataRow31.CreateCell(3);
                        DataRow31.GetCell(3).CellStyle = styleTitle21;

                        for (int i = 0; i < arrayHead_C.Length; i++)
                        {
                            int t = i + 3;
                            DataRow31.CreateCell(t).SetCellValue(arrayHead_C[i]);
                            DataRow31.GetCell(t).CellStyle = styleTitle21;
                            // This layout adds two units of margin instead of one. Example: a
                            // 6-byte widest entry gives (6 + 2) * 256 = 2048.
                            sheet.SetColumnWidth(t, (arrayHeadLengths[t] + 2) * 256);
                        }

                        break;
                    }

                //关键词分析
                case ReportType.KeywordAnalysis:
                    {
                        // Keyword layout: a single flat header row. Data rows are not read here;
                        // they are written in the final block, so column widths come from the
                        // header text alone.
                        List<string> arrayHead = new List<string>();
                        //添加Excel表头
                        arrayHead = arrayData[0].Split(strSplit.ToCharArray()).ToList<string>();
                        int[] arrayHeadLengths = new int[arrayHead.Count];
                        for (int h = 0; h < arrayHead.Count; h++)
                        {
                            arrayHeadLengths[h] = System.Text.Encoding.GetEncoding(936).GetBytes(arrayHead[h]).Length;
                        }
        
                        // iCount keeps the header column count. The final block accepts only data
                        // rows with exactly one more field than this, because each data row
                        // carries a leading field that is not shown in the sheet.
                        iCount = arrayHead.Count;

                        //表头样式
                        //表头1
                        IRow DataRow11 = sheet.CreateRow(0);
                        DataRow11.HeightInPoints = 25;
                        DataRow11.CreateCell(0).SetCellValue(strTime + strReportName);

                        ICellStyle styleTitle1 = workbook.CreateCellStyle();
                        styleTitle1.Alignment = HorizontalAlignment.Center;
                        styleTitle1.VerticalAlignment = VerticalAlignment.Center;
                        styleTitle1.BorderBottom = BorderStyle.Thin;
                        styleTitle1.BorderLeft = BorderStyle.Thin;
                        styleTitle1.BorderRight = BorderStyle.Thin;
                        styleTitle1.BorderTop = BorderStyle.Thin;
                        IFont fontTitle1 = workbook.CreateFont();
                        fontTitle1.FontHeightInPoints = 16;
                        fontTitle1.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle1.FontName = "宋体";
                        styleTitle1.SetFont(fontTitle1);
                        DataRow11.GetCell(0).CellStyle = styleTitle1;

                        // Title-row cells after cell 0 are created with the title style so that
                        // the merged title region shows borders beyond its first cell.
                        for(int i=1;i<arrayHeadLengths.Length-1;i++)
                        {
                            DataRow11.CreateCell(i);
                            DataRow11.GetCell(i).CellStyle = styleTitle1;
                        }

                        // The title merge spans every header column. Example: four headers give
                        // (0, 0, 0, 3).
                        CellRangeAddress region11 = new CellRangeAddress(0, 0, 0, arrayHeadLengths.Length - 1);
                        sheet.AddMergedRegion(region11);

                        //表头2
                        IRow DataRow21 = data.CreateRow(1);
                        ICellStyle styleTitle21 = workbook.CreateCellStyle();
                        styleTitle21.Alignment = HorizontalAlignment.Center;
                        styleTitle21.BorderBottom = BorderStyle.Thin;
                        styleTitle21.BorderLeft = BorderStyle.Thin;
                        styleTitle21.BorderRight = BorderStyle.Thin;
                        styleTitle21.BorderTop = BorderStyle.Thin;
                        IFont fontTitle21 = workbook.CreateFont();
                        fontTitle21.FontHeightInPoints = 10;
                        fontTitle21.Boldweight = (short)NPOI.SS.UserModel.FontBoldWeight.Bold;
                        fontTitle21.FontName = "宋体";
                        styleTitle21.SetFont(fontTitle21);

                        for (int i = 0; i < arrayHead.Count; i++)
                        {
                            // As in the flat layout, header text is URL-decoded before it is
                            // written and each width uses one unit of margin.
                            DataRow21.CreateCell(i).SetCellValue(HttpUtility.UrlDecode(arrayHead[i]));
                            DataRow21.GetCell(i).CellStyle = styleTitle21;
                            sheet.SetColumnWidth(i, (arrayHeadLengths[i] + 1) * 256);
                        }

                        break;
                    }
            }

            //数据行样式
            ICellStyle styleData1 = workbook.CreateCellStyle();
            // One data style is created and shared by every data cell, so the workbook gains a
            // single style however many cells are written.
            styleData1.BorderBottom = BorderStyle.Thin;
            styleData1.BorderLeft = BorderStyle.Thin;
            styleData1.BorderRight = BorderStyle.Thin;
            styleData1.BorderTop = BorderStyle.Thin;
            IFont fontData1 = workbook.CreateFont();
            fontData1.FontHeightInPoints = 10;
            fontData1.FontName = "宋体";
            styleData1.SetFont(fontData1);

            // Keyword rows are parsed here from the raw payload rather than from listData, which
            // the keyword case never fills.
            if (type == ReportType.KeywordAnalysis)
            {
                Dictionary<int, int> arrayMaxCount = new Dictionary<int, int>();
                if (arrayData.Length > 1)
                {
                    int iRow = 0;
                    for (int i = 1; i < arrayData.Length; i++)
                    {
                        List<string> arrayItem = arrayData[i].Split(strSplit.ToCharArray()).ToList<string>();
                        // Example: with three header columns, only rows of four fields pass. A row
                        // of three or five fields is skipped whole.
                        if (arrayItem.Count != iCount + 1)
                        {
                            continue;
                        }

                        // iRow counts only the rows that were accepted, so skipped rows leave no
                        // gaps. With no two-level header the first accepted row lands at index 2,
                        // just below header row 1.
                        IRow DataRow31 = sheet.CreateRow(iRow + (bHaveTitle ? 3 : 2));
                        for (int t = 1; t < arrayItem.Count; t++)
                        {
                            // Field 0 is not written; field t goes to column t - 1, so the
                            // remaining fields line up under the header columns.
                            DataRow31.CreateCell(t - 1).SetCellValue(arrayItem[t]);
                            DataRow31.GetCell(t - 1).CellStyle = styleData1;
                        }

                        iRow++;
                    }
                }
            }
            else
            {
                //添加数据行
                for (int i = 0; i < listData.Count; i++)
                {
                    // Rows from listData start just below the header block: at index 3 after a
                    // two-level header, or at index 2 after a single header row.
                    IRow DataRow31 = sheet.CreateRow(i + (bHaveTitle ? 3 : 2));
                    for (int t = 0; t < listData[i].Count; t++)
                    {
                        // Every value is written as a string cell, so numbers in the payload are
                        // stored as text rather than as numeric cells.
                        DataRow31.CreateCell(t).SetCellValue(listData[i][t]);
                        DataRow31.GetCell(t).CellStyle = styleData1;
                    }
                }
            }

            //Byte数据
            MemoryStream ms = new MemoryStream();
            // Writing serialises the whole workbook, with all its sheets, styles and merged
            // regions, into the memory stream as .xlsx bytes.
            workbook.Write(ms);
            // ToArray copies the stream contents into a new array of exactly the written length,
            // which is the byte array the caller receives.
            byte[] excelByte = ms.ToArray();
            return excelByte;
        }
    }
}
