/*
 * Writes a list of objects to a legacy .xls workbook with NPOI on a thread-pool task and returns
 * the target path, or an empty string if anything throws. Row 0 holds the merged heading and row 1
 * the column captions. One data row per item follows from row 2. Only properties marked with
 * TitleAttrbute become columns, in reflection order. The property array comes from the first item
 * and is reused for every row. Two styles built by Getcellstyle are shared by all cells: a centred
 * one for the heading and a left-aligned one elsewhere.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ZalneZo.Model;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace ZalneZo.Common
{
    /// <summary>
    /// excel工具类
    /// </summary>
    public class ExcelUtils
    {
        /// <summary>
        /// 导出excel异步
        /// </summary>
        /// <param name="data">数据源</param>
        /// <param name="head">表格抬头</param>
        /// <param name="sheetName">sheet名称</param>
        /// <param name="filePath">导出后的文件路径</param>
        /// <returns>导出成导后的文件路径</returns>
        public static async Task<string> ExportToExcel<T>(List<T> data, string head, string sheetName, string filePath)
        {
            // The whole export, including the file write, runs inside StartNew, so the caller
            // awaits it rather than blocking.
            string returnNmae = await Task.Factory.StartNew(() =>
            {
                //返回导出文件名
                try
                {
                    string exportFileName = filePath;
                    IWorkbook wb = new HSSFWorkbook();

                    sheetName = string.IsNullOrEmpty(sheetName) ? "Sheet1" : sheetName;

                    ISheet sheet = wb.CreateSheet(sheetName);

                    // Any type string other than the font-name literal, including "", yields the
                    // left-aligned style.
                    ICellStyle cellStyle = Getcellstyle(wb, "");

                    //单行序号标题样式
                    ICellStyle cellStyle1 = Getcellstyle(wb, "微软雅黑");

                    //序号
                    int index = 0;
                    // Stays null when data is empty, in which case the loop is skipped and an
                    // empty sheet is still written.
                    PropertyInfo[] proList = null;

                    //循环写入
                    foreach (var item in data)
                    {
                        if (proList == null)
                        {
                            // Uses the runtime type of the first item, not T, and every later item
                            // is read through these same PropertyInfo objects.
                            proList = item.GetType().GetProperties();
                        }
                        //判断单行序号添加
                        if (index == 0)
                        {
                            //row1为单行序号表格
                            sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, proList.Length - 1));
                            // The merge above covers one column per public property, counted
                            // before the attribute filter, e.g. 5 properties give columns 0 to 4.
                            IRow row1 = sheet.CreateRow(0);
                            // NPOI row height is in twentieths of a point, so 400 is 20 points.
                            row1.Height = 400;
                            ICell cell = row1.CreateCell(0);
                            cell.CellStyle = cellStyle1;
                            cell.SetCellValue(head);
                            IRow row2 = sheet.CreateRow(1);
                            //设置行高
                            row2.Height = 400;
                            // Kept apart from cellIndex so attributed columns pack leftwards, e.g.
                            // with A (marked), B (unmarked) and C (marked), captions go to columns
                            // 0 and 1.
                            int titleIndex = 0;
                            for (int cellIndex = 0; cellIndex < proList.Length; cellIndex++)
                            {
                                PropertyInfo prop = proList[cellIndex];
                                var title1 = prop.Name;
                                String value = string.Empty;
                                var temp = (TitleAttrbute)prop.GetCustomAttributes(true).Where(a => a.GetType().Equals(typeof(TitleAttrbute))).FirstOrDefault();
                                if (null != temp)
                                {
                                    value = temp.title;

                                    // The column width that follows is in 1/256 of a character, so
                                    // 4024 is about 15.7 characters.
                                    ICell titleCell = row2.CreateCell(titleIndex);
                                    titleCell.CellStyle = cellStyle;
                                    // An empty or null title falls back to the property name.
                                    titleCell.SetCellValue(string.IsNullOrEmpty(value) ? title1 : value);

                                    //设置列宽
                                    sheet.SetColumnWidth(titleIndex, 4024);
                                    titleIndex++;
                                }
                            }
                            // Data starts at row 2, and since index only grows afterwards, the
                            // header block runs once.
                            index = 2;
                        }
                        IRow rowa = sheet.CreateRow(index);
                        int cellindex = 0;
                        foreach (PropertyInfo prop in proList)
                        {
                            // The same attribute test as the header keeps data cells aligned under
                            // their captions.
                            var temp = (TitleAttrbute)prop.GetCustomAttributes(true).Where(a => a.GetType().Equals(typeof(TitleAttrbute))).FirstOrDefault();
                            var value = null != temp;
                            if (value)
                            {
                                ICell cell = rowa.CreateCell(cellindex);
                                cell.CellStyle = cellStyle;
                                // Every value is stored as text via ToString, and null becomes an
                                // empty cell.
                                var res = prop.GetValue(item, null) != null ? prop.GetValue(item, null).ToString() : "";
                                string right = res;
                                cell.SetCellValue(right);
                                cellindex++;
                            }
                        }
                        index++;
                    }
                    //写入excel
                    using (FileStream fs = File.Create(exportFileName))
                    {
                        // File.Create truncates an existing file at the same path.
                        wb.Write(fs);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including a file that can't be created, makes the task return
                    // an empty string instead of throwing.
                    filePath = string.Empty;
                    MyDebug.debug(ex);
                }
                return filePath;
            });
            return returnNmae;
        }


        /// <summary>
        /// Both arguments are cast, so a non-workbook wb or a non-string type throws, while a null
        /// type gives left alignment.
        /// </summary>
        private static ICellStyle Getcellstyle(object wb, object type)
        {
            ICellStyle cellStyle = ((IWorkbook)wb).CreateCellStyle();
            IFont font = ((IWorkbook)wb).CreateFont();

            string t = (string)type;
            if ("微软雅黑" == t)
            {
                cellStyle.Alignment = HorizontalAlignment.Center;
            }
            else
            {
                cellStyle.Alignment = HorizontalAlignment.Left;
            }

            // The two styles differ only in horizontal alignment and share this 10-point font.
            font.FontHeightInPoints = 10;

            font.FontName = "宋体";

            cellStyle.SetFont(font);

            cellStyle.WrapText = false;

            cellStyle.VerticalAlignment = VerticalAlignment.Center;

            cellStyle.Indention = 0;

            return cellStyle;
        }
    }
}
