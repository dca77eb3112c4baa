/*
 * Exports a list of objects to an .xlsx workbook on a background task, one row per item, by
 * reading each item's public properties through reflection. Row 0 holds the merged head text, row
 * 1 the column titles from each property's LocalizedDisplayName attribute, and data starts at row
 * 2. A shared flag in PublicData decides whether every attributed property gets a title or only
 * those marked as minus fields. ExportStyle creates a new cell style for every cell written.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using HistoryRecord.Common;
using HistoryRecord.Common.CustomAttributes;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace HistoryRecord.Common
{
    public class ExcelUtils
    {
        /// <summary>
        /// Returns filePath whether or not the write worked, because ret is set before any work and
        /// any exception is only logged. The work runs inside Task.Factory.StartNew, so the awaited
        /// string is the value the inner lambda returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<string> ExportToExcel<T>(List<T> data, string head, string sheetName, string filePath)
        {
            string result = await Task.Factory.StartNew(() =>
            {
                string ret = String.Empty;
                try
                {
                    ret = filePath;
                    var book = new XSSFWorkbook();
                    // A null or empty sheet name falls back to "Sheet1".
                    sheetName = string.IsNullOrEmpty(sheetName) ? "Sheet1" : sheetName;
                    var sheet = book.CreateSheet(sheetName);
                    var count = 0;
                    PropertyInfo[] pinfos = null;
                    // When data is empty the loop never runs, so the file holds one empty sheet
                    // with no head or title rows.
                    foreach (var item in data)
                    {
                        // Properties come from the first item's runtime type and are reused for
                        // every later row.
                        if (pinfos == null)
                            pinfos = item.GetType().GetProperties();
                        if (count == 0)
                        {
                            // The head spans column 0 to one less than the count of all
                            // properties, whether or not they carry the attribute.
                            sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, pinfos.Length - 1));
                            IRow headRow = sheet.CreateRow(0);
                            // Row height is in twentieths of a point, so 400 gives a 20-point row.
                            headRow.Height = 400;
                            ICell cell = headRow.CreateCell(0);
                            cell.CellStyle = ExportStyle(book, "true");
                            cell.SetCellValue(head);
                            IRow titleRow = sheet.CreateRow(1);
                            titleRow.Height = 400;
                            var index = 0;
                            foreach (var info in pinfos)
                            {
                                var defTitle = info.Name;
                                var title = String.Empty;
                                LocalizedDisplayName dAttribute = (LocalizedDisplayName)info
                                    .GetCustomAttributes(true)
                                    .Where(a => a.GetType().Equals(typeof(LocalizedDisplayName)))
                                    .FirstOrDefault();
                                // index advances only when a title cell is written, so skipped
                                // properties leave no gap. With three properties where only the
                                // first and third qualify, the titles land in columns 0 and 1.
                                if (!PublicData.Instance.HistoryInitData.IsMinusVersion)
                                {
                                    if (dAttribute != null)
                                    {
                                        title = dAttribute.ZhcnName;
                                        ICell titleCell = titleRow.CreateCell(index);
                                        titleCell.CellStyle = ExportStyle(book, "");
                                        if (!string.IsNullOrEmpty(title))
                                            titleCell.SetCellValue(title);
                                        else
                                            titleCell.SetCellValue(defTitle);
                                        // Width is in 1/256ths of a character, so 4024 is about
                                        // 15.7 characters.
                                        sheet.SetColumnWidth(index, 4024);
                                        index++;
                                    }
                                }
                                else
                                {
                                    if (dAttribute != null && dAttribute.IsMinusField)
                                    {
                                        title = dAttribute.ZhcnName;
                                        ICell titleCell = titleRow.CreateCell(index);
                                        titleCell.CellStyle = ExportStyle(book, "");
                                        if (!string.IsNullOrEmpty(title))
                                            titleCell.SetCellValue(title);
                                        else
                                            titleCell.SetCellValue(defTitle);
                                        sheet.SetColumnWidth(index, 4024);
                                        index++;
                                    }
                                }
                            }

                            // Rows 0 and 1 hold the headers, so the first item goes to row 2 and
                            // each later item one row lower.
                            count = 2;
                        }

                        var row1 = sheet.CreateRow(count);
                        var cellIndex = 0;
                        foreach (var info in pinfos)
                        {
                            // cellIndex advances only for properties with the attribute, so data
                            // cells are packed from column 0.
                            var cAttriubte = (LocalizedDisplayName)info
                                .GetCustomAttributes(true)
                                .Where(a => a.GetType().Equals(typeof(LocalizedDisplayName)))
                                .FirstOrDefault();
                            if (cAttriubte != null)
                            {
                                ICell cell = row1.CreateCell(cellIndex);
                                cell.CellStyle = ExportStyle(book, "");
                                // Null values become empty strings and all others their ToString
                                // text, so every cell is stored as text.
                                string cellValue = info.GetValue(item, null) == null ? "" : info.GetValue(item, null).ToString();
                                cell.SetCellValue(cellValue);
                                cellIndex++;
                            }
                        }

                        count++;
                    }

                    using (FileStream fs = File.Create(ret))
                    {
                        book.Write(fs);
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("导出====excel异常：",ex);
                }
                return ret;
            });
            return result;
        }


        /// <summary>
        /// Each call adds a new style and font to the workbook, 10 points and vertically centred.
        /// Only the exact string "true" centres the text horizontally, and any other value keeps it
        /// left-aligned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ICellStyle ExportStyle(IWorkbook workbook, string isHeadStyle)
        {
            ICellStyle style = workbook.CreateCellStyle();
            IFont font = workbook.CreateFont();
            font.FontName = "宋体";
            font.FontHeightInPoints = 10;
            style.Alignment = HorizontalAlignment.Left;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.WrapText = false;
            style.Indention = 0;
            switch (isHeadStyle)
            {
                case "true":
                    style.SetFont(font);
                    style.Alignment = HorizontalAlignment.Center;
                    break;
                default:
                    style.SetFont(font);
                    break;
            }

            return style;
        }
    }
}
