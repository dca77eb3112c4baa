/*
 * Writes tabular data with NPOI into a new .xlsx workbook, from either a JSON array or a
 * DataTable. Both ExportToExcel overloads lay the sheet out the same way: an optional merged,
 * centred title row, then an optional row of column titles, then one row per record with every
 * value stored as text. Getcellstyle supplies the cell styles. The JSON overload also pushes
 * progress to a page script in the form's embedded browser while it fills cells. Failures are
 * logged through ErrorLog and make the method return false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;

using static DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Common
{
    public class ExcelUtils
    {
        /// <summary>
        /// 完美导出convert_excel
        /// </summary>
        /// <param name="titleList"></param>
        /// <param name="ja"></param>
        /// <param name="head"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExportToExcel(List<string> titleList, JArray ja, string head, string sheetName, string filePath, frmMain pForm)
        {
            // Stays false unless the workbook is fully written to disk; any exception below is
            // logged and this false is returned.
            bool r = false;
            try
            {
                IWorkbook workbook = new XSSFWorkbook();//创建工作簿
                sheetName = string.IsNullOrEmpty(sheetName) ? "可导出Excel" : sheetName;
                ISheet sheet = workbook.CreateSheet(sheetName);
                // Index of the next sheet row to create; skipping the optional title and
                // column-title rows, data starts at row 0, 1 or 2.
                int currentRowNum = 0;
                if (head.IsNotEmpty())
                {
                    sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, ja.Count - 1));
                    IRow headerRow = sheet.CreateRow(currentRowNum); //创建标题行
                    // Height is in twips, so 400 gives a 20-point row.
                    headerRow.Height = 400;
                    ICell headerCell = headerRow.CreateCell(0);
                    headerCell.CellStyle = Getcellstyle(workbook, "标题");
                    headerCell.SetCellValue(head);
                    currentRowNum++;
                }
                if (titleList.Count > 0)
                {
                    IRow headerCol = sheet.CreateRow(currentRowNum); //创建标题行
                    headerCol.Height = 400;
                    int num = 0;
                    foreach (var title in titleList)
                    {
                        ICell headcell = headerCol.CreateCell(num);
                        headcell.CellStyle = Getcellstyle(workbook, "");
                        headcell.SetCellValue(title);
                        // Width is in 1/256ths of a character, so 4024 is about 15.7 characters
                        // for each titled column.
                        sheet.SetColumnWidth(num, 4024);
                        num++;
                    }
                    currentRowNum++;
                }
                foreach (var item1 in ja)
                {
                    JObject item = item1.ToObjectString().ToJObject(false);
                    IRow dataRow = sheet.CreateRow(currentRowNum);
                    int currentCell = 0;
                    // Cells follow each object's own property order, not titleList, so objects
                    // with different or extra properties produce rows that do not line up with the
                    // titles.
                    var pArray = item.Properties();
                    foreach (var item2 in pArray)
                    {
                        ICell newCell = dataRow.CreateCell(currentCell);
                        newCell.CellStyle = Getcellstyle(workbook, "");
                        // Every value is stored as a string cell, so numbers and dates reach Excel
                        // as text.
                        string drValue = item2.Value == null ? "" : item2.Value.ToObjectString();
                        newCell.SetCellValue(drValue);
                        currentCell++;

                        var obj1 = new JObject();
                        obj1["CurrentRowIndex"] = currentRowNum;
                        obj1["TotalRowIndex"] = ja.Count;
                        // Progress is sent after every cell, not every row, and CurrentRowIndex is
                        // the sheet row including title rows, so with both present the first data
                        // row reports 2 while TotalRowIndex is ja.Count; any exception from this
                        // call aborts the export with false.
                        pForm.Chromium.Browser.GetFrame("activeframe").ExecuteJavaScript("getPgeus(" + obj1.ToString(Formatting.None) + ")");
                    }
                    currentRowNum++;
                }

                // File.Create replaces an existing file at filePath, and the workbook is
                // serialized only here, so nothing is written if an earlier step threw.
                using (FileStream file = System.IO.File.Create(filePath))//如果目标文件不存在会自动创建//如果当前路径权限不足导出会出现异常
                {
                    workbook.Write(file);
                }
                r = true;
            }
            catch (Exception e) { ErrorLog.AddErrorLog(e, "生成excel方法"); }
            return r;
        }

        /// <summary>
        /// 完美导出convert_excel
        /// </summary>
        /// <param name="titleList"></param>
        /// <param name="head"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExportToExcel(List<string> titleList, DataTable dataTable, string head, string sheetName, string filePath)
        {
            bool r = false;
            try
            {
                IWorkbook workbook = new XSSFWorkbook();//创建工作簿
                sheetName = string.IsNullOrEmpty(sheetName) ? "可导出Excel" : sheetName;
                ISheet sheet = workbook.CreateSheet(sheetName);
                int currentRowNum = 0;
                if (head.IsNotEmpty())
                {
                    // The title merges row 0 from column 0 to the last column index, for example 0
                    // to 4 for a five-column table.
                    sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, dataTable.Columns.Count - 1));
                    IRow headerRow = sheet.CreateRow(currentRowNum); //创建标题行
                    headerRow.Height = 400;
                    ICell headerCell = headerRow.CreateCell(0);
                    headerCell.CellStyle = Getcellstyle(workbook, "标题");
                    headerCell.SetCellValue(head);
                    currentRowNum++;
                }
                if (titleList.Count > 0)
                {
                    IRow headerCol = sheet.CreateRow(currentRowNum); //创建标题行
                    headerCol.Height = 400;
                    int num = 0;
                    foreach (var title in titleList)
                    {
                        ICell headcell = headerCol.CreateCell(num);
                        headcell.CellStyle = Getcellstyle(workbook, "");
                        headcell.SetCellValue(title);
                        sheet.SetColumnWidth(num, 4024);
                        num++;
                    }
                    currentRowNum++;
                }
                foreach (DataRow item in dataTable.Rows)
                {
                    IRow dataRow = sheet.CreateRow(currentRowNum);
                    int currentCell = 0;
                    // Cells come from every DataTable column in column order, read by column name;
                    // titleList only labels the header and neither selects nor reorders columns.
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        ICell newCell = dataRow.CreateCell(currentCell);
                        newCell.CellStyle = Getcellstyle(workbook, "");
                        string drValue = item[column.ColumnName] == null ? "" : item[column.ColumnName].ToObjectString();
                        newCell.SetCellValue(drValue);
                        currentCell++;
                    }
                    currentRowNum++;
                }
                using (FileStream file = System.IO.File.Create(filePath))//如果目标文件不存在会自动创建//如果当前路径权限不足导出会出现异常
                {
                    workbook.Write(file);
                }
                r = true;
            }
            catch (Exception e) { ErrorLog.AddErrorLog(e, "生成excel方法"); }
            return r;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ICellStyle Getcellstyle(object wb, object type)
        {
            // Both parameters are typed object and cast directly, so wb must be an IWorkbook; each
            // call creates a fresh style and font, so every cell gets its own style object.
            ICellStyle normalcellStyle = (ICellStyle)((IWorkbook)wb).CreateCellStyle();
            IFont normalfont = ((IWorkbook)wb).CreateFont();
            // Both variants use the same 10-point 宋体 font and differ only in horizontal alignment.
            normalfont.FontName = "宋体";
            normalfont.FontHeightInPoints = 10;
            normalcellStyle.Alignment = HorizontalAlignment.Left;
            normalcellStyle.VerticalAlignment = VerticalAlignment.Center;
            normalcellStyle.WrapText = false;
            normalcellStyle.Indention = 0;
            string _type = (string)type;
            // Only the exact string 标题 selects centred alignment; any other value, including an
            // empty string, keeps the left-aligned body style.
            if (_type == "标题")
            {
                normalcellStyle.SetFont(normalfont);
                normalcellStyle.Alignment = HorizontalAlignment.Center;
            }
            else
            {
                normalcellStyle.SetFont(normalfont);
            }
            return normalcellStyle;

        }


    }
}
