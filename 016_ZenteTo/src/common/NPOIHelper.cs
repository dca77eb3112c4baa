/*
 * Builds new Excel workbooks in the older .xls (HSSF) or newer .xlsx (XSSF) format from DataSets
 * or single-cell writes, and reads the first sheet of an existing file back into a DataTable. The
 * instance keeps both a 2003 and a 2007 workbook/sheet pair, but only the pair that matches
 * excelVersionType is ever created; every method branches on that number (1 or 2). A caller
 * constructs the helper, optionally writes cells or tables and sets widths, then saves through
 * SaveAsFile (which needs SaveFile set) or takes a MemoryStream. The static Import and Import_Ext
 * methods work alone and pick a reader from the file extension.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using System.Collections.Generic;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using System.Runtime.CompilerServices;

namespace ZenteTo.Common
{
    /// <summary>
    /// NPOI组件帮助类
    /// </summary>
    public class NPOIHelper
    {

        #region 属性
        /// <summary>
        /// Format selector shared by every method: 1 means the HSSF (.xls) members are in use, 2
        /// means the XSSF (.xlsx) members are; the constructors start it at 1.
        /// </summary>
        private int excelVersionType;
        /// <summary>
        /// 1:03,2:07,三个版本就这两种格式
        /// </summary>
        public int ExcelVersionType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return excelVersionType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                excelVersionType = value;
            }
        }
        /// <summary>
        /// Target path for SaveAsFile; the constructors set it to the empty string, not to the path
        /// they are given.
        /// </summary>
        private string _SaveFile;
        public string SaveFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _SaveFile;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _SaveFile = value;
            }
        }
        /// <summary>
        /// Read only by SetDocumentProperty, which runs inside the constructors while this is still
        /// the empty string.
        /// </summary>
        private string _Company;
        public string Company
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Company;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _Company = value;
            }
        }
        /// <summary>
        /// Only one workbook of the two is created per instance; the other stays null, so any call
        /// must go through the excelVersionType branches.
        /// </summary>
        private HSSFWorkbook NPOIExcel03;
        /// <summary>
        /// The two current-sheet fields are overwritten by every cell write and every width or
        /// height setter, and hold the last sheet those calls looked up.
        /// </summary>
        private HSSFSheet _CurrentSheet03;
        private XSSFWorkbook NPOIExcel07;
        private XSSFSheet _CurrentSheet07;
        public ISheet CurrentSheet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                ISheet CurrentSheet = null;
                // Returns the sheet of the active format, which is null until a cell write or a
                // width/height setter has run, and again null after a setter looks up a sheet name
                // that does not exist.
                if (2 == excelVersionType)
                {
                    CurrentSheet = _CurrentSheet07;
                }
                else
                {
                    CurrentSheet = _CurrentSheet03;
                }
                return CurrentSheet;
            }
        }

        #endregion

        #region 构造方法,重新加载Excel,重新设置属性
        /// <summary>
        /// NPOI需要在构造方法中初始化当前相关属性,那么该子类在实例化时就必须有一个构造方法初始化当前实体的所有属性
        /// </summary>
        /// <param name="filePath">写入数据文件全路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NPOIHelper(string filePath)
        {
            #region 変数定義
            string ext = "";
            #endregion
            // 変数初期化
            this._SaveFile = string.Empty;
            this._Company = string.Empty;
            this.NPOIExcel03 = null;
            this._CurrentSheet03 = null;
            this.NPOIExcel07 = null;
            this._CurrentSheet07 = null;
            // Defaults to 1, so a null or empty path, a missing extension or any extension other
            // than .xls/.xlsx (for example ".csv") all produce a 2003 workbook.
            this.excelVersionType = 1;

            #region Excel版数を確認
            // Any exception from reading the extension is swallowed and leaves the type at 1. The
            // comparison is done on the lower-cased extension, so "Report.XLSX" gives 2.
            try
            {
                if (!string.IsNullOrEmpty(filePath))
                {
                    ext = Path.GetExtension(filePath);
                    if (!string.IsNullOrEmpty(ext))
                    {
                        ext = ext.ToLower();
                        if (ext == ".xls")
                        {
                            this.excelVersionType = 1;
                        }
                        else if (ext == ".xlsx")
                        {
                            this.excelVersionType = 2;
                        }
                    }
                }
            }
            catch
            {
            }
            #endregion

            #region Excel file生成
            // Only the workbook that matches the detected type is created; because the type can
            // only be 1 or 2 here, exactly one of the two branches runs.
            if (1 == this.excelVersionType)
            {
                // Excel file（2003）生成の場合
                this.NPOIExcel03 = new HSSFWorkbook();
                SetDocumentProperty();
            }
            else if (2 == this.excelVersionType)
            {
                // Excel file（2007）生成の場合
                this.NPOIExcel07 = new XSSFWorkbook();
                SetDocumentProperty();
            }
            #endregion
        }

        /// <summary>
        /// NPOI是创建全新xls和xlsx的良器，NPOIHelper构造方法初始化所有属性
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NPOIHelper()
        {
            // Parameterless form: always a 2003 workbook with an empty SaveFile, so SaveFile must
            // be assigned before DataSetToExcelFile or SaveAsFile is called.
            NPOIExcel03 = null;
            _CurrentSheet03 = null;
            NPOIExcel07 = null;
            _CurrentSheet07 = null;
            excelVersionType = 1;
            this.ExcelVersionType = 1;
            _SaveFile = string.Empty;
            _Company = string.Empty;
            NPOIExcel03 = new HSSFWorkbook();
            SetDocumentProperty();
        }
        #endregion

        #region 数据由 DataSet 转换成 Excel file
        /// <summary>
        /// 数据由 DataSet 转换成 Excel file
        /// </summary>
        /// <param name="ds">DataSet</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataSetToExcelFile(DataSet ds)
        {
            // With no tables in the DataSet, fixed placeholder sheets are created instead, so the
            // saved workbook is never sheetless.
            if (ds.Tables.Count == 0)
            {
                CreateNewExcel();
            }
            else
            {
                foreach (DataTable dt in ds.Tables)  //把datatable存入excel
                {
                    // Tables whose TableName already exists as a sheet are skipped inside
                    // WriteDataTableToSheet, so with duplicate names only the first table is
                    // written.
                    WriteDataTableToSheet(dt);  //把数据表写入sheet里
                }
            }
            // Writes to SaveFile; this throws if SaveFile was never set, after the sheets have
            // already been added in memory.
            SaveAsFile();
        }
        #endregion
        #region 数据由 DataSet 转换成 Excel 内存流
        /// <summary>
        /// 数据由 DataSet 转换成 Excel 内存流
        /// </summary>
        /// <param name="ds">DataSet</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryStream DataSetToExcelStream(DataSet ds)
        {
            // Same sheet-building steps as DataSetToExcelFile, but the workbook is written to
            // memory rather than to disk, so SaveFile is not needed.
            MemoryStream ms = null;

            if (ds.Tables.Count == 0)
            {
                // ワークシート無し
                CreateNewExcel();
            }
            else
            {
                foreach (DataTable dt in ds.Tables)
                {
                    // 把数据表写入sheet里
                    WriteDataTableToSheet(dt);
                }
            }

            // The stream is not rewound after Write, so a caller reading it must reset Position to
            // 0 first.
            ms = new MemoryStream();
            if (1 == excelVersionType)
            {
                NPOIExcel03.Write(ms);
            }
            else if (2 == excelVersionType)
            {
                NPOIExcel07.Write(ms);
            }

            return ms;
        }
        #endregion

        #region 将DataTable中的值写到一个指定的Sheet中,下面是几个关键方法
        /// <summary>
        /// 把数据表写入sheet里
        /// </summary>
        /// <param name="dt"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteDataTableToSheet(DataTable dt)
        {
            // The sheet name is taken from the DataTable name; the layout is one header row of
            // column names followed by one sheet row per DataRow.
            string st = dt.TableName;
            if (1 == excelVersionType)
            {  // 2003
                // A sheet with this name already exists, so the table is ignored rather than
                // merged or renamed.
                if (NPOIExcel03.GetSheetIndex(st) != -1)
                {
                    return;
                }
                HSSFSheet targetSheet = (HSSFSheet)NPOIExcel03.CreateSheet(st);
                int columnCount = dt.Columns.Count;
                int rowCount = dt.Rows.Count;
                // Row 0 holds the column names. For a table with 3 columns and 2 rows, sheet rows
                // 0, 1 and 2 are created, and each has cells 0 to 2.
                HSSFRow rowH = (HSSFRow)targetSheet.CreateRow(0);
                for (int c = 0; c < columnCount; c++)
                {
                    rowH.CreateCell(c).SetCellValue(dt.Columns[c].ColumnName.ToString());
                }

                // Sheet row i holds DataRow i - 1, because row 0 is taken by the header; the loop
                // runs to rowCount inclusive for that reason.
                for (int i = 1; i <= rowCount; i++)
                {
                    HSSFRow row = (HSSFRow)targetSheet.CreateRow(i);
                    for (int j = 0; j < columnCount; j++)
                    {
                        // Every value is stored as text through ToString, so numbers and dates
                        // become string cells and DBNull becomes an empty string.
                        row.CreateCell(j).SetCellValue(dt.Rows[i - 1][j].ToString());
                    }
                }
            }
            else if (2 == excelVersionType)
            {  // 2007
                // The 2007 branch mirrors the 2003 one step for step; a change to the layout must
                // be made in both.
                if (NPOIExcel07.GetSheetIndex(st) != -1)
                {
                    return;
                }
                XSSFSheet targetSheet = (XSSFSheet)NPOIExcel07.CreateSheet(st);
                int columnCount = dt.Columns.Count;
                int rowCount = dt.Rows.Count;
                XSSFRow rowH = (XSSFRow)targetSheet.CreateRow(0);
                for (int j = 0; j < columnCount; j++)
                {
                    rowH.CreateCell(j).SetCellValue(dt.Columns[j].ColumnName.ToString());
                }

                for (int i = 1; i <= rowCount; i++)
                {
                    XSSFRow row = (XSSFRow)targetSheet.CreateRow(i);
                    for (int j = 0; j < columnCount; j++)
                    {
                        row.CreateCell(j).SetCellValue(dt.Rows[i - 1][j].ToString());
                    }
                }
            }
        }
        #endregion

        #region 将数据写到指定的单元格

        #region 单元格写入数值型或者字符型数据
        /// <summary>
        /// 写入数值型
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteToCellNum(string sheetName, int row, int col, long value)
        {
            // Writes a numeric cell. The sheet and the row are created on demand, so writing to a
            // new sheet name adds that sheet to the workbook.
            bool bEdit03 = (1 == excelVersionType);
            bool bCalc03007 = (2 == excelVersionType);
            if (bEdit03)
            {
                _CurrentSheet03 = (HSSFSheet)NPOIExcel03.GetSheet(sheetName);
                if (_CurrentSheet03 == null)
                {
                    _CurrentSheet03 = (HSSFSheet)NPOIExcel03.CreateSheet(sheetName);
                }
                // The existing row is reused, so other cells already written in this row are kept.
                HSSFRow cr = (HSSFRow)_CurrentSheet03.GetRow(row);
                if (cr == null)
                {
                    cr = (HSSFRow)_CurrentSheet03.CreateRow(row);
                }
                // A new cell is created at col on each call and given the long value as a numeric
                // cell value.
                cr.CreateCell(col).SetCellValue(value);
            }
            else if (bCalc03007)
            {
                _CurrentSheet07 = (XSSFSheet)NPOIExcel07.GetSheet(sheetName);
                if (_CurrentSheet07 == null)
                {
                    _CurrentSheet07 = (XSSFSheet)NPOIExcel07.CreateSheet(sheetName);
                }
                XSSFRow cr = (XSSFRow)_CurrentSheet07.GetRow(row);
                if (cr == null)
                {
                    cr = (XSSFRow)_CurrentSheet07.CreateRow(row);
                }
                cr.CreateCell(col).SetCellValue(value);
            }
        }

        /// <summary>
        /// 把数据写入到指定sheet指定行和列的单元格中，数据可以为各种类型
        /// </summary>
        /// <param name="sheetName">要写入的sheet</param>
        /// <param name="row">该sheet中第几行</param>
        /// <param name="col">该sheet中第几列</param>
        /// <param name="value">写入该单元格中的值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteToCell(string sheetName, int row, int col, string value)
        {
            // Same lookup-or-create path as WriteToCellNum, but the value is stored as a string
            // cell.
            bool bEdit03 = (1 == excelVersionType);
            bool bCalc03007 = (2 == excelVersionType);
            if (bEdit03)
            {
                // This also becomes the sheet that CurrentSheet returns after the call.
                _CurrentSheet03 = (HSSFSheet)NPOIExcel03.GetSheet(sheetName);
                if (_CurrentSheet03 == null)
                {
                    _CurrentSheet03 = (HSSFSheet)NPOIExcel03.CreateSheet(sheetName);
                }
                HSSFRow cr = (HSSFRow)_CurrentSheet03.GetRow(row);
                if (cr == null)
                {
                    cr = (HSSFRow)_CurrentSheet03.CreateRow(row);
                }
                // Row and col are zero-based sheet positions; for example row 0, col 2 is the
                // third cell of the first row.
                cr.CreateCell(col).SetCellValue(value);

            }
            else if (bCalc03007)
            {
                _CurrentSheet07 = (XSSFSheet)NPOIExcel07.GetSheet(sheetName);
                if (_CurrentSheet07 == null)
                {
                    _CurrentSheet07 = (XSSFSheet)NPOIExcel07.CreateSheet(sheetName);
                }
                XSSFRow cr = (XSSFRow)_CurrentSheet07.GetRow(row);
                if (cr == null)
                {
                    cr = (XSSFRow)_CurrentSheet07.CreateRow(row);
                }
                cr.CreateCell(col).SetCellValue(value);
            }
        }

        /// <summary>
        /// 单元格写入字符串(带“）
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="value"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteToCellN(string sheetName, int row, int col, string value)
        {
            // Same lookup-or-create path as WriteToCell, with one change to the stored text.
            bool bEdit03 = (1 == excelVersionType);
            bool bCalc03007 = (2 == excelVersionType);
            if (bEdit03)
            {
                _CurrentSheet03 = (HSSFSheet)NPOIExcel03.GetSheet(sheetName);
                if (_CurrentSheet03 == null)
                {
                    _CurrentSheet03 = (HSSFSheet)NPOIExcel03.CreateSheet(sheetName);
                }
                HSSFRow cr = (HSSFRow)_CurrentSheet03.GetRow(row);
                if (cr == null)
                {
                    cr = (HSSFRow)_CurrentSheet03.CreateRow(row);
                }
                // A double-quote character is put in front of the value; for example "123" is
                // stored as the four characters "123 preceded by a quote.
                cr.CreateCell(col).SetCellValue("\"" + value);
            }
            else if (bCalc03007)
            {
                _CurrentSheet07 = (XSSFSheet)NPOIExcel07.GetSheet(sheetName);
                if (_CurrentSheet07 == null)
                {
                    _CurrentSheet07 = (XSSFSheet)NPOIExcel07.CreateSheet(sheetName);
                }
                XSSFRow cr = (XSSFRow)_CurrentSheet07.GetRow(row);
                if (cr == null)
                {
                    cr = (XSSFRow)_CurrentSheet07.CreateRow(row);
                }
                cr.CreateCell(col).SetCellValue("\"" + value);
            }
        }
        #endregion

        #endregion

        #region 设置指定的列的宽度
        /// <summary>
        /// 设置指定的列的宽度
        /// </summary>
        /// <param name="sheetName">sheet名称</param>
        /// <param name="width">宽度</param>
        /// <param name="col">第几个列</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetColumnWidth(string sheetName, int width, int col)
        {
            // Unlike the cell writers, the width and height setters never create a sheet; an
            // unknown sheet name makes them do nothing.
            bool bEdit03 = (1 == excelVersionType);
            bool bCalc03007 = (2 == excelVersionType);
            bool ShowExcelColumns;
            bool bCondition;
            if (bEdit03)
            {
                // When the name is not found, the current-sheet field becomes null, so
                // CurrentSheet returns null afterwards.
                _CurrentSheet03 = (HSSFSheet)NPOIExcel03.GetSheet(sheetName);
                ShowExcelColumns = (null != _CurrentSheet03);
                if (ShowExcelColumns)
                {
                    // The NPOI column width is in units of 1/256 of a character width, so 256 * 20
                    // gives a column about 20 characters wide.
                    _CurrentSheet03.SetColumnWidth(col, width);
                }
            }
            else if (bCalc03007)
            {
                _CurrentSheet07 = (XSSFSheet)NPOIExcel07.GetSheet(sheetName);
                bCondition = (null != _CurrentSheet07);
                if (bCondition)
                {
                    _CurrentSheet07.SetColumnWidth(col, width);
                }
            }
        }
        #endregion

        #region 设置全部默认的列宽
        /// <summary>
        /// 设置全部默认的列宽
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="width"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultColumnWidth(string sheetName, int width)
        {
            // Sets the sheet-wide default width used by columns that have no explicit width from
            // SetColumnWidth.
            bool bEdit03 = (1 == excelVersionType);
            bool bCalc03007 = (2 == excelVersionType);
            bool ShowExcelColumns;
            bool bCondition;
            if (bEdit03)
            {
                _CurrentSheet03 = (HSSFSheet)NPOIExcel03.GetSheet(sheetName);
                ShowExcelColumns = (null != _CurrentSheet03);
                if (ShowExcelColumns)
                {
                    // This default is given in characters, not in the 1/256 units used by
                    // SetColumnWidth.
                    _CurrentSheet03.DefaultColumnWidth = width;
                }
            }
            else if (bCalc03007)
            {
                _CurrentSheet07 = (XSSFSheet)NPOIExcel07.GetSheet(sheetName);
                bCondition = (null != _CurrentSheet07);
                if (bCondition)
                {
                    _CurrentSheet07.DefaultColumnWidth = width;
                }
            }
        }
        #endregion

        #region 设置列高
        /// <summary>
        /// 设置默认的行高
        /// </summary>
        /// <param name="sheetName"></param>
        /// <param name="height"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultRowHeight(string sheetName, short height)
        {
            // Sets the sheet-wide default height for rows that have no explicit height; the value
            // is passed straight through to NPOI.
            bool bEdit03 = (1 == excelVersionType);
            bool bCalc03007 = (2 == excelVersionType);
            bool ShowExcelColumns;
            bool bCondition;
            if (bEdit03)
            {
                _CurrentSheet03 = (HSSFSheet)NPOIExcel03.GetSheet(sheetName);
                ShowExcelColumns = (null != _CurrentSheet03);
                if (ShowExcelColumns)
                {
                    // NPOI takes the default row height in twips (1/20 of a point), so 20 * 15
                    // gives 15-point rows.
                    _CurrentSheet03.DefaultRowHeight = height;
                }
            }
            else if (bCalc03007)
            {
                _CurrentSheet07 = (XSSFSheet)NPOIExcel07.GetSheet(sheetName);
                bCondition = (null != _CurrentSheet07);
                if (bCondition)
                {
                    _CurrentSheet07.DefaultRowHeight = height;
                }
            }
        }
        #endregion

        #region 保存至 Excel file
        /// <summary>
        /// 保存至 Excel file
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        #region SaveAsFile保存文件
        public void SaveAsFile()
        {
            // Writes the active workbook to SaveFile and replaces any file that already exists
            // there.
            FileStream fs;
            // SaveFile must be set between construction and saving; both constructors leave it
            // empty, and an empty or null value ends here with an exception.
            if (string.IsNullOrEmpty(_SaveFile))
            {
                throw new System.Exception("导入文件生成失败,请验证数据格式是否文理部地球及文件路径是否正确");
            }
            // FileMode.Create truncates an existing file, so the previous content at that path is
            // lost even if the write that follows fails.
            fs = new FileStream(SaveFile, FileMode.Create);
            if (1 == excelVersionType)
            {
                NPOIExcel03.Write(fs);
            }
            else if (2 == excelVersionType)
            {
                NPOIExcel07.Write(fs);
            }
            // The file handle is released only when both the open and the write succeed.
            fs.Close();
        }
        #endregion
        #endregion

        #region 设置Excel的属性信息
        /// <summary>
        /// 设置文档属性(DocumentSummaryInformation),公司名称
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        #region 设置NPOI框架的相关属性
        private void SetDocumentProperty()
        {
            // Runs only from the constructors, right after the workbook is created; it reads the
            // Company value present at that moment.
            bool bEdit03 = (1 == excelVersionType);
            bool bCalc03007 = (2 == excelVersionType);
            //属性一:设置Excel属性信息
            if (bEdit03)
            {
                // Document summary properties are set only for the 2003 format; the 2007 branch is
                // empty, so .xlsx files get no Company value from here.
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = this.Company;
                NPOIExcel03.DocumentSummaryInformation = dsi;

                // An empty summary information set is attached as well, next to the document
                // summary.
                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                NPOIExcel03.SummaryInformation = si;
            }
            else if (bCalc03007)
            {

            }
        }
        #endregion
        #endregion

        #region 创建excel2003或者2007文件
        /// <summary>
        /// 创建新的 excel 文档
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateNewExcel()
        {
            //创建sheet
            bool bEdit03 = (1 == excelVersionType);
            // Called when a DataSet has no tables, to give the workbook a fixed set of sheets
            // before it is saved or written to a stream.
            bool bCalc03007 = (2 == excelVersionType);
            if (bEdit03)
            {
                // Three sheets with fixed names are added in this order; because sheet names must
                // be unique, a second call on the same workbook would fail.
                NPOIExcel03.CreateSheet("信微健康登录密码已经围绕恶魔");
                NPOIExcel03.CreateSheet("Sheet1");
                NPOIExcel03.CreateSheet("welrerex");
            }
            else if (bCalc03007)
            {
                NPOIExcel07.CreateSheet("信微健康登录密码已经围绕恶魔");
                NPOIExcel07.CreateSheet("Sheet1");
                NPOIExcel07.CreateSheet("welrerex");
            }
        }
        #endregion

        #region 导入Excel文件，返回DataTable
        /// <summary>
        /// 导入Excel文件，返回DataTable，通过生成EXCEL2003/2007
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable Import(string strFileName)
        {
            // Reads the first sheet of a file into a DataTable of strings, taking header names
            // from row 0; any failure is rethrown as a plain Exception with only the message.
            try
            {
                // Defaults to the 2003 reader, so any extension other than .xlsx, including a
                // missing one, is opened as .xls.
                int c = 1;
                string ext;
                try
                {
                    if (!string.IsNullOrEmpty(strFileName))
                    {
                        ext = Path.GetExtension(strFileName);
                        if (!string.IsNullOrEmpty(ext))
                        {
                            ext = ext.ToLower();
                            if (ext == ".xls")
                            {
                                c = 1;
                            }
                            else if (ext == ".xlsx")
                            {
                                c = 2;
                            }
                        }
                    }
                }
                catch
                {
                }
                DataTable dt = new DataTable();

                if (1 == c)
                {
                    #region 2003
                    // The file is opened read-only and closed by the using block even when parsing
                    // throws.
                    using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                    {
                        HSSFWorkbook workbook = new HSSFWorkbook(fs);
                        // Only sheet index 0 is read; other sheets are ignored.
                        HSSFSheet sheet = (HSSFSheet)workbook.GetSheetAt(0);   ////读取第一个sheet，当然也可以循环读取每个sheet
                        IEnumerator rows = sheet.GetRowEnumerator();
                        //规定：第一行为列名
                        HSSFRow headerRow = (HSSFRow)sheet.GetRow(0);
                        int cellCount = headerRow.LastCellNum - 1;

                        // Header cells are read from column 0 and stop at the first null cell, so
                        // a gap in the header row ends the column list.
                        for (int j = 0; j < cellCount; j++)
                        {
                            HSSFCell cell = (HSSFCell)headerRow.GetCell(j);
                            if (cell != null)
                            {
                                dt.Columns.Add(cell.ToString());
                            }
                            else
                            {
                                break;
                            }
                        }
                        // Data starts one row after the first physical row and runs through
                        // LastRowNum, which is inclusive.
                        for (int i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                        {
                            HSSFRow row = (HSSFRow)sheet.GetRow(i);
                            DataRow dr = dt.NewRow();

                            // Physically missing rows (null from GetRow) are skipped, not added as
                            // empty DataRows, so the DataTable can hold fewer rows than the sheet
                            // spans.
                            if (row != null)
                            {
                                // Cells start at the row's own first cell; null cells are left as
                                // DBNull in the DataRow, and the others are stored as trimmed text
                                // from ToString.
                                for (int j = row.FirstCellNum; j < cellCount; j++)
                                {
                                    if (row.GetCell(j) != null)
                                        dr[j] = row.GetCell(j).ToString().Trim();
                                }

                                dt.Rows.Add(dr);
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    #region 2007
                    // The .xlsx path repeats the .xls path exactly with the XSSF types.
                    using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                    {
                        XSSFWorkbook xssfworkbook = new XSSFWorkbook(fs as Stream);
                        XSSFSheet sheet = (XSSFSheet)xssfworkbook.GetSheetAt(0);
                        IEnumerator rows = sheet.GetRowEnumerator();
                        XSSFRow headerRow = (XSSFRow)sheet.GetRow(0);
                        int cellCount = headerRow.LastCellNum - 1;

                        for (int j = 0; j < cellCount; j++)
                        {
                            XSSFCell cell = (XSSFCell)headerRow.GetCell(j);
                            if (cell != null)
                            {
                                dt.Columns.Add(cell.ToString());
                            }
                            else
                            {
                                break;
                            }
                        }
                        for (int i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                        {
                            XSSFRow row = (XSSFRow)sheet.GetRow(i);
                            DataRow dr = dt.NewRow();

                            if (row != null)
                            {
                                for (int j = row.FirstCellNum; j < cellCount; j++)
                                {
                                    if (row.GetCell(j) != null)
                                        dr[j] = row.GetCell(j).ToString().Trim();
                                }

                                dt.Rows.Add(dr);
                            }
                        }
                    }
                    #endregion
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception type and stack trace are not
                // passed on to the caller.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 导入Excel文件，返回DataTable，通过生成EXCEL2003/2007
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable Import_Ext(string strFileName)
        {
            // Same reading steps as Import; the difference is the column bound, which here is
            // inclusive.
            try
            {
                int c = 1;
                string ext;
                try
                {
                    if (!string.IsNullOrEmpty(strFileName))
                    {
                        ext = Path.GetExtension(strFileName);
                        if (!string.IsNullOrEmpty(ext))
                        {
                            ext = ext.ToLower();
                            if (ext == ".xls")
                            {
                                c = 1;
                            }
                            else if (ext == ".xlsx")
                            {
                                c = 2;
                            }
                        }
                    }
                }
                catch
                {
                }
                DataTable dt = new DataTable();

                if (1 == c)
                {
                    #region 2003
                    using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                    {
                        HSSFWorkbook workbook = new HSSFWorkbook(fs);
                        HSSFSheet sheet = (HSSFSheet)workbook.GetSheetAt(0);   ////读取第一个sheet，当然也可以循环读取每个sheet
                        IEnumerator rows = sheet.GetRowEnumerator();
                        //规定：第一行为列名
                        short cellCount;
                        HSSFRow headerRow;
                        headerRow = (HSSFRow)sheet.GetRow(0);
                        // LastCellNum is one past the last cell index, so cellCount is the last
                        // index. For a header with cells 0 to 3, LastCellNum is 4, cellCount is 3,
                        // and the loop reads columns 0, 1, 2 and 3.
                        cellCount = (short)(headerRow.LastCellNum - 1);

                        int j;
                        // The header loop still stops at the first null cell, so the column count
                        // can be lower than cellCount + 1.
                        for (j = 0; j <= cellCount; j++)
                        {
                            HSSFCell cell = (HSSFCell)headerRow.GetCell(j);
                            if (cell != null)
                            {
                                dt.Columns.Add(cell.ToString());
                            }
                            else
                            {
                                break;
                            }
                        }
                        int i;
                        // Row numbering is the same as in Import: data starts one row after
                        // FirstRowNum and includes LastRowNum.
                        for (i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                        {
                            HSSFRow row = (HSSFRow)sheet.GetRow(i);
                            DataRow dr = dt.NewRow();

                            if (row != null)
                            {
                                // j reaches cellCount inclusive here, so a data row is read up to
                                // the last header column index.
                                for (j = row.FirstCellNum; j <= cellCount; j++)
                                {
                                    if (row.GetCell(j) != null)
                                        dr[j] = row.GetCell(j).ToString().Trim();
                                }

                                // Only non-null sheet rows become DataRows; cells that are missing
                                // stay DBNull.
                                dt.Rows.Add(dr);
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    #region 2007
                    using (FileStream fs = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                    {
                        XSSFWorkbook xssfworkbook = new XSSFWorkbook(fs as Stream);
                        XSSFSheet sheet = (XSSFSheet)xssfworkbook.GetSheetAt(0);
                        IEnumerator rows = sheet.GetRowEnumerator();
                        short cellCount;
                        XSSFRow headerRow;
                        headerRow = (XSSFRow)sheet.GetRow(0);
                        // The same arithmetic as in the .xls branch: LastCellNum 4 gives cellCount
                        // 3, which is the last column index.
                        cellCount = (short)(headerRow.LastCellNum - 1);

                        int j;
                        for (j = 0; j <= cellCount; j++)
                        {
                            XSSFCell cell = (XSSFCell)headerRow.GetCell(j);
                            if (cell != null)
                            {
                                dt.Columns.Add(cell.ToString());
                            }
                            else
                            {
                                break;
                            }
                        }
                        int i;
                        for (i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                        {
                            XSSFRow row = (XSSFRow)sheet.GetRow(i);
                            DataRow dr = dt.NewRow();

                            if (row != null)
                            {
                                for (j = row.FirstCellNum; j <= cellCount; j++)
                                {
                                    if (row.GetCell(j) != null)
                                        dr[j] = row.GetCell(j).ToString().Trim();
                                }

                                dt.Rows.Add(dr);
                            }
                        }
                    }
                    #endregion
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Only the message is carried over into the new Exception.
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region 设置Excel样式
        /// <summary>
        /// 指示列样式
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICellStyle CreateCellStyle_Instruction()
        {
            // Returns a new, unformatted style from the active workbook; a style only works on
            // cells of the workbook that created it.
            ICellStyle style = null;
            bool bEdit03 = (1 == excelVersionType);
            bool bCalc03007 = (2 == excelVersionType);
            //属性二:注意事项样式
            if (bEdit03)
            {
                #region 2003
                style = NPOIExcel03.CreateCellStyle();
                #endregion
            }
            else if (bCalc03007)
            {
                #region 2007
                style = NPOIExcel07.CreateCellStyle();
                #endregion
            }
            return style;
        }

        /// <summary>
        /// 标题Level1样式
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICellStyle CreateCellStyle_TitleLevel1()
        {
            // Creates a new style, centred both horizontally and vertically, with its own new
            // font; each call adds one style and one font to the workbook.
            ICellStyle style = null;
            IFont fontStyle = null;
            bool bEdit03 = (1 == excelVersionType);
            bool bCalc03007 = (2 == excelVersionType);

            if (bEdit03)
            {
                #region 2003
                style = NPOIExcel03.CreateCellStyle();
                style.Alignment = HorizontalAlignment.Center;
                style.VerticalAlignment = VerticalAlignment.Center;

                fontStyle = NPOIExcel03.CreateFont();
                // The font weight is set to 700 directly on the new font, which is then attached
                // to the style.
                fontStyle.Boldweight = 700;
                style.SetFont(fontStyle);
                #endregion
            }
            else if (bCalc03007)
            {
                #region 2007
                style = NPOIExcel07.CreateCellStyle();
                style.Alignment = HorizontalAlignment.Center;
                style.VerticalAlignment = VerticalAlignment.Center;

                fontStyle = NPOIExcel07.CreateFont();
                fontStyle.Boldweight = 700;
                style.SetFont(fontStyle);
                #endregion
            }
            else
            {
                // This branch cannot be reached while excelVersionType is only ever 1 or 2.
                style = null;
            }
            return style;
        }

        /// <summary>
        /// 标题Level2样式
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ICellStyle CreateCellStyle_TitleLevel2()
        {
            // Builds the same settings as TitleLevel1 (centred, font weight 700), but as a
            // separate style object, so one can be changed without affecting the other.
            ICellStyle style = null;
            IFont fontStyle = null;
            bool bEdit03 = (1 == excelVersionType);
            bool bCalc03007 = (2 == excelVersionType);
            if (bEdit03)
            {
                style = NPOIExcel03.CreateCellStyle();
                style.Alignment = HorizontalAlignment.Center;
                style.VerticalAlignment = VerticalAlignment.Center;

                fontStyle = NPOIExcel03.CreateFont();
                fontStyle.Boldweight = 700;
                style.SetFont(fontStyle);
            }
            else if (bCalc03007)
            {
                style = NPOIExcel07.CreateCellStyle();
                style.Alignment = HorizontalAlignment.Center;
                style.VerticalAlignment = VerticalAlignment.Center;

                fontStyle = NPOIExcel07.CreateFont();
                fontStyle.Boldweight = 700;
                style.SetFont(fontStyle);
            }
            return style;
        }

        #endregion

    }
}
