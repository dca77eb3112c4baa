/*
 * Wraps one NPOI HSSFWorkbook (the binary .xls format) held in a field, either loaded from a
 * template file or created empty. Instance methods write cells, set column and row sizes, and
 * export each table of a DataSet as its own sheet, either to the path in SaveFile or to a memory
 * stream. Each instance method looks up its sheet by name and stores it in _CurrentSheet before
 * acting on it. SaveFile must be set before SaveAsFile or DataSetToExcelFile runs. The two static
 * methods read the first sheet of an .xls file into a DataTable whose column names come from row
 * 0.
 */
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Newtonsoft.Json.Linq;

namespace ObviNor.Common
{
    /// <summary>
    /// Excel导入导出帮助类
    /// </summary>
    public class NPOIHelper
    {
        private string _TempletFile;
        private string _SaveFile;
        private string _Company;
        private string _Subject;
        /// <summary>
        /// The workbook every instance method acts on; it is set by either constructor and written
        /// out by SaveAsFile or DataSetToExcelStream.
        /// </summary>
        private HSSFWorkbook NPOIExcel;
        /// <summary>
        /// Every method that uses this overwrites it first, so it carries nothing from one call to
        /// the next.
        /// </summary>
        private ISheet _CurrentSheet;
        /// <summary>
        /// 模板文件
        /// </summary>
        public string TempletFile
        {
            get { return _TempletFile; }
        }
        /// <summary>
        /// 导出文件路径
        /// </summary>
        public string SaveFile
        {
            get { return _SaveFile; }
            set { _SaveFile = value; }
        }
        /// <summary>
        /// 公司名称
        /// </summary>
        public string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }
        /// <summary>
        /// 文件摘要
        /// </summary>
        public string Subject
        {
            get { return _Subject; }
            set { _Subject = value; }
        }
        /// <summary>
        /// 基于模板文件实例化
        /// </summary>
        /// <param name="templetFile">模板文件</param>
        public NPOIHelper(string templetFile)
        {
            _Company = "";
            _Subject = "";
            _CurrentSheet = null;
            // An empty path and a missing file raise the same generic exception.
            if (string.IsNullOrEmpty(templetFile))
            {
                throw new Exception("no file!");
            }
            if (!File.Exists(templetFile))
            {
                throw new Exception("no file!");
            }
            // The stream closes once the workbook is read into memory, so the template file is not
            // held open afterwards.
            using (FileStream fileStream = new FileStream(templetFile, FileMode.Open, FileAccess.Read))
            {
                NPOIExcel = new HSSFWorkbook(fileStream);
            }
            // This constructor skips SetDocumentProperty, so the document properties stay as the
            // template has them; saving writes to SaveFile, not to the template path.
            _TempletFile = templetFile;
        }
        /// <summary>
        /// 新创建的Excel文档
        /// </summary>
        public NPOIHelper()
        {
            NPOIExcel = null;
            _Company = "";
            _Subject = "";
            _CurrentSheet = null;

            // SetDocumentProperty runs while Company is still empty, and the Company setter does
            // not call it again, so a company set later is not written to the file.
            NPOIExcel = new HSSFWorkbook();
            SetDocumentProperty();
        }

        #region Public 公共方法
        /// <summary>
        /// Excel的一行指定列写入报表
        /// </summary>
        /// <param name="sheetName">工作表名，不存在时新建</param>
        /// <param name="row">行号</param>
        /// <param name="col">列号</param>
        /// <param name="value">写入值</param>
        public void WriteToCell(string sheetName, int row, int col, string value)
        {
            // The sheet is looked up by name and created if missing; GetRow returns null for a row
            // that was never created, so that row is created here.
            _CurrentSheet = NPOIExcel.GetSheet(sheetName);
            if (_CurrentSheet == null)
            {
                _CurrentSheet = NPOIExcel.CreateSheet(sheetName);
            }
            IRow currentRow = _CurrentSheet.GetRow(row);
            if (currentRow == null)
            {
                currentRow = _CurrentSheet.CreateRow(row);
            }
            // A fresh cell is created at col and the value is stored as text, even when it looks
            // numeric.
            currentRow.CreateCell(col).SetCellValue(value);
        }
        /// <summary>
        /// Works like WriteToCell, but the apostrophe becomes part of the stored text: "0012" is
        /// stored as "'0012".
        /// </summary>
        public void WriteToCellN(string sheetName, int row, int col, string value)
        {
            _CurrentSheet = NPOIExcel.GetSheet(sheetName);
            if (_CurrentSheet == null)
            {
                _CurrentSheet = NPOIExcel.CreateSheet(sheetName);
            }
            IRow currentRow = _CurrentSheet.GetRow(row);
            if (currentRow == null)
            {
                currentRow = _CurrentSheet.CreateRow(row);
            }
            currentRow.CreateCell(col).SetCellValue("'" + value);
        }
        /// <summary>
        /// 设置列的宽度
        /// </summary>
        /// <param name="sheetName">sheet名</param>
        /// <param name="width">宽度值</param>
        /// <param name="col">列号</param>
        public void SetColumnWidth(string sheetName, int width, int col)
        {
            // Unlike the write methods, the sizing methods do nothing when the sheet does not
            // exist. NPOI measures this width in 1/256 of a character, so 20 characters is 5120.
            _CurrentSheet = NPOIExcel.GetSheet(sheetName);
            if (_CurrentSheet == null)
            {
                return;
            }
            _CurrentSheet.SetColumnWidth(col, width);
        }
        /// <summary>
        /// 设置默认的列宽度
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="width"></param>
        public void SetDefaultColumnWidth(string sheetName, int width)
        {
            _CurrentSheet = NPOIExcel.GetSheet(sheetName);
            if (_CurrentSheet == null)
            {
                return;
            }
            // This default width is counted in whole characters, not in 1/256 units.
            _CurrentSheet.DefaultColumnWidth = width;
           
        }
        /// <summary>
        /// 设置缺省行高
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="height"></param>
        public void SetDefaultRowHeight(string sheetName, short height)
        {
            _CurrentSheet = NPOIExcel.GetSheet(sheetName);
            if (_CurrentSheet == null)
            {
                return;
            }
            // The height is in twips (1/20 point): 300 gives 15-point rows.
            _CurrentSheet.DefaultRowHeight = height;

        }
        /// <summary>
        /// 保存
        /// </summary>
        public void SaveAsFile()
        {
            FileStream FS;
            if (string.IsNullOrEmpty(_SaveFile))
            {
                throw new Exception("no file!");
            }
            // FileMode.Create truncates a file that already exists at SaveFile.
            FS = new FileStream(SaveFile, FileMode.Create);
            NPOIExcel.Write(FS);
            FS.Close();
        }
        private void SetDocumentProperty()
        {
            //sheet信息设置
            DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            // Reads Company at the moment of the call; later changes to the property are not
            // copied into dsi.
            dsi.Company = Company;
            NPOIExcel.DocumentSummaryInformation = dsi;
            //文件摘要信息设置
            SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
            NPOIExcel.SummaryInformation = si;
        }
        private void CreateNewExcel()
        {
            // Used when the DataSet has no tables, so the written workbook still contains sheets.
            NPOIExcel.CreateSheet("Sheet1");
            NPOIExcel.CreateSheet("Sheet2");
            NPOIExcel.CreateSheet("Sheet3");
        }
        #endregion

        #region Private
        /// <summary>
        /// 基于DataSet,导出数据至Excel.将DataSet中的Tables[0]，tables[1]，。。。。分布并入第一个sheet，第二个sheet，。
		/// 表的名称并不改变。
        /// </summary>
        /// <param name="ds"></param>
        public void DataSetToExcelFile(DataSet ds)
        {
            //第一步：创建文件
            if (ds.Tables.Count <= 0)
            {
                CreateNewExcel();
            }
            else
            {
                IEnumerator allTables;
                allTables = ds.Tables.GetEnumerator();
                // Tables are taken in collection order, and each becomes a sheet named after its
                // TableName.
                while (allTables.MoveNext())
                {
                    DataTable t = (DataTable)allTables.Current;
                    WriteDataTableToSheet(t);
                }
            }
            // Throws if SaveFile is unset, but only after all the sheets have been built in
            // memory.
            SaveAsFile();

        }

        /// <summary>
        /// 获取Ds的Excel的stream
        /// </summary>
        /// <param name="ds"></param>
        /// <returns>内存流</returns>
        public MemoryStream DataSetToExcelStream(DataSet ds)
        {
            //第一步：创建文件
            if (ds.Tables.Count <= 0)
            {
                CreateNewExcel();
            }
            else
            {
                IEnumerator allTables;
           
                allTables = ds.Tables.GetEnumerator();
                while (allTables.MoveNext())
                {
                    DataTable t = (DataTable)allTables.Current;
                    WriteDataTableToSheet(t);
                }
            }
            //模拟文件
            MemoryStream ms = new MemoryStream();
            // After Write the stream's position is at its end, so a caller reading it should seek
            // to 0 first.
            NPOIExcel.Write(ms);
            return ms;

        }
        private void WriteDataTableToSheet(DataTable dt)
        {
            int i, j, tableColumns;
            string tableName;
            IRow currentRow;

            tableName = dt.TableName;
            // A table whose name already exists as a sheet, from the template or from an earlier
            // export call, is skipped with none of its data written. This means a repeated export
            // adds no duplicate sheets.
            if (NPOIExcel.Workbook.GetSheetIndex(tableName) != -1)
            {
                return;
            }
            ISheet currentSheet = NPOIExcel.CreateSheet(tableName);
            tableColumns = dt.Columns.Count;
            int rows = dt.Rows.Count;
            // Row 0 holds the column names, and data row i-1 goes to sheet row i: a table with 3
            // rows fills sheet rows 1 to 3.
            currentRow = currentSheet.CreateRow(0);

            for (i = 0; i < tableColumns; i++)
            {
                currentRow.CreateCell(i).SetCellValue(dt.Columns[i].ColumnName);
            }
            i = 1;
            while (i <= rows)
            {
                currentRow = currentSheet.CreateRow(i);
                for (j = 0; j < tableColumns; j++)
                {
                    // Every value is written as text through ToString, so numbers and dates lose
                    // their type and DBNull becomes an empty string.
                    currentRow.CreateCell(j).SetCellValue(dt.Rows[i - 1][j].ToString());
                }
                i++;
            }
        }


        #endregion

        #region public static

        /// <summary>
        /// 将excel中的数据导入到DataTable中
        /// </summary>
        /// <param name="strFileName">excel文件路径</param>
        /// <returns>返回的DataTable</returns> 
        public static DataTable Import(string strFileName)
        {
            try
            {
                DataTable dt = new DataTable();
                HSSFWorkbook hssfworkbook;
                using (FileStream file = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                {
                    hssfworkbook = new HSSFWorkbook(file);
                }
                ISheet sheet = hssfworkbook.GetSheetAt(0);//默认sheetName=1
                IEnumerator rows = sheet.GetRowEnumerator();

                IRow headerRow = sheet.GetRow(0);
                // LastCellNum is one past the last cell index, so a header filling columns A to C
                // gives 3 columns.
                int cellCount = headerRow.LastCellNum;

                for (int j = 0; j < cellCount; j++)
                {
                    ICell cell = headerRow.GetCell(j);
                    // A missing header cell inside that range makes cell.ToString() throw. Two
                    // headers with the same text make Columns.Add throw DuplicateNameException.
                    dt.Columns.Add(cell.ToString());
                }
                // Data starts on the row after FirstRowNum. Rows that were never created come back
                // null and are skipped, so they add no blank DataRow.
                for (int i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);
                    DataRow dataRow = dt.NewRow();

                    if (row != null)
                    {
                        // Cells before FirstCellNum stay DBNull, and cells at or beyond the header
                        // width are dropped; values are stored as trimmed strings.
                        for (int j = row.FirstCellNum; j < cellCount; j++)
                        {
                            if (row.GetCell(j) != null)
                                dataRow[j] = row.GetCell(j).ToString().Trim();
                        }

                        dt.Rows.Add(dataRow);
                    }
                }

                return dt;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception type and stack trace are lost
                // to callers.
                throw new Exception(ex.Message);
            }
        }
        /// <summary>
        /// 将excel中的数据导入到DataTable中
        /// </summary>
        /// <param name="strFileName">excel文件路径</param>
        /// <returns>返回的DataTable</returns> 
        public static DataTable ImportNew(string strFileName)
        {
            try
            {
                DataTable dt = new DataTable();
                HSSFWorkbook hssfworkbook;
                using (FileStream file = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                {
                    hssfworkbook = new HSSFWorkbook(file);
                }
                ISheet sheet = hssfworkbook.GetSheetAt(0);//默认sheetName=1
                IEnumerator rows = sheet.GetRowEnumerator();

                IRow headerRow = sheet.GetRow(0);
                int cellCount = headerRow.LastCellNum;

                for (int j = 0; j < cellCount; j++)
                {
                    ICell cell = headerRow.GetCell(j);
                    // Convert.ToString turns a missing header cell into "", and Columns.Add then
                    // gives it a default name such as "Column1" instead of throwing.
                    dt.Columns.Add(Convert.ToString(cell));
                }
                // The loop starts at FirstRowNum itself, so when that is 0 the header row is also
                // added as the first data row. A header plus 2 data rows yields 3 DataRows.
                for (int i = (sheet.FirstRowNum); i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);
                    DataRow dataRow = dt.NewRow();

                    if (row != null)
                    {
                        for (int j = row.FirstCellNum; j < cellCount; j++)
                        {
                            if (row.GetCell(j) != null)
                                dataRow[j] = row.GetCell(j).ToString().Trim();
                        }

                        dt.Rows.Add(dataRow);
                    }
                }

                return dt;
            }
            catch (Exception ex)
            {
                // As in Import, only the message survives the rethrow.
                throw new Exception(ex.Message);
            }
        }
        #endregion    

   

    }
}
