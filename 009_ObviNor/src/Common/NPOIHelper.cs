/*
 * Builds and reads legacy .xls workbooks through NPOI's HSSF classes. An instance owns one
 * in-memory workbook, either loaded from a template file or created blank with document properties
 * attached. Export methods add sheets from DataTables or write single cells into it. SaveAsFile
 * then writes the workbook to SaveFile, or DataSetToExcelStream returns it in memory. The static
 * Import methods work apart from any instance and read the first sheet of a file into a DataTable,
 * taking column names from the sheet's row 0.
 */
using System;
using System.Data;
using System.IO;
using System.Collections;
using NPOI.HPSF;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using System.Runtime.CompilerServices;

namespace ObviNor.Common
{
    /// <summary>
    /// 支持NPOI的Excel的导入与导出操作
    /// </summary>
    public class NPOIHelper
    {
        #region 变量,构造函数及属性
        /// <summary>
        /// Set only by the template constructor; it stays null for a blank workbook.
        /// </summary>
        private string _TempletFile;                //导出文件所用的EXCEL模板文件
        /// <summary>
        /// Must be non-empty before SaveAsFile or DataSetToExcelFile is called, or they throw.
        /// </summary>
        private string _SaveFile;                   //保存的文件名及地址
        /// <summary>
        /// Read only by SetDocumentProperty, which runs inside the parameterless constructor while
        /// this is still "". Setting Company later leaves the written properties unchanged.
        /// </summary>
        private string _Company;                    //EXCEL文件中的公司信息
        private string _Subject;                    //EXCEL中的主题信息
        /// <summary>
        /// The single workbook that every export and formatting method reads and modifies.
        /// </summary>
        private HSSFWorkbook NPOIExcel;          //POI中关于EXCEL文件的类
        /// <summary>
        /// Rebound by each per-sheet call, so it only refers to the sheet most recently touched.
        /// </summary>
        private ISheet _CurrentSheet;               //在导入及导出时暂时保存对当前工作表的引用                


        /// <summary>
        /// EXCEL使用的模板文件地址
        /// </summary>
        public string TempletFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _TempletFile; }
        }

        /// <summary>
        /// 要保存的EXCEL文件的文件名
        /// </summary>
        public string SaveFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _SaveFile; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _SaveFile = value; }
        }

        /// <summary>
        /// 在文件中写入的公司名称
        /// </summary>
        public string Company
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Company; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this._Company = value; }
        }

        /// <summary>
        /// 在文件中写入的主题信息
        /// </summary>
        public string Subject
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _Subject; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _Subject = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="templetFile">导出所用的EXCEL文件</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NPOIHelper(string templetFile)
        {
            this._Company = "";
            this._Subject = "";
            this.NPOIExcel = null;
            this._CurrentSheet = null;

            // An empty or missing path throws before any file is opened. A null path fails
            // File.Exists and throws the same way.
            if (templetFile == "" || !File.Exists(templetFile))
            {
                throw new Exception("未设置EXCEL模板或指定的文件不存在！！");
            }
            // The stream is needed only while the workbook parses, and it is closed afterwards.
            // Document properties are not replaced for a template workbook.
            using (FileStream file = new FileStream(templetFile, FileMode.Open, FileAccess.Read))
            {
                this.NPOIExcel = new HSSFWorkbook(file);
            }
            this._TempletFile = templetFile;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NPOIHelper()
        {
            this._Company = "";
            this._Subject = "";
            this.NPOIExcel = null;
            this._CurrentSheet = null;

            //创建文件
            this.NPOIExcel = new HSSFWorkbook();
            SetDocumentProperty();
        }
        #endregion
        #region EXCEL导出
        /// <summary>
        /// 将DataSet中的各个表导出为Excel文件(需在构造函数中调用了创建新文档的构造函数)
        /// </summary>
        /// <param name="ds">要导出的DataSet</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DataSetToExcelFile(DataSet ds)
        {
            // An empty DataSet produces three blank sheets named Sheet1 to Sheet3 instead of a
            // workbook with no sheets.
            int i = ds.Tables.Count;
            if (ds.Tables.Count == 0)                  //如果DataSet中没有包含DataTable
            {
                CreateNewExcel();                   //创建新的Excel文件
            }
            else
            {
                foreach (DataTable dt in ds.Tables)    //向Excel文件中写入DataSet中包含的各个表
                {
                    WriteDataTableToSheet(dt);
                }
            }
            // Throws if SaveFile is unset; the new sheets remain in the workbook regardless.
            SaveAsFile();                               //保存EXCEL文件
        }
		
		/// <summary>
        /// 将DataSet中的各个表导出为Excel，返回内存流(需在构造函数中调用了创建新文档的构造函数)
        /// </summary>
        /// <param name="ds">要导出的DataSet</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryStream DataSetToExcelStream(DataSet ds)
        {
            int i = ds.Tables.Count;
            if (ds.Tables.Count == 0)                  //如果DataSet中没有包含DataTable
            {
                CreateNewExcel();                   //创建新的Excel文件
            }
            else
            {
                foreach (DataTable dt in ds.Tables)    //向Excel文件中写入DataSet中包含的各个表
                {
                    WriteDataTableToSheet(dt);
                }
            }
            MemoryStream ms = new MemoryStream();
            // After Write the stream position is at its end, so a reader must seek to 0 or use
            // ToArray.
            this.NPOIExcel.Write(ms);
            return ms;
        }
        
        /// <summary>
        /// 将DataTable中的数据写入到Excel的Sheet中
        /// </summary>
        /// <param name="dt">包含要导出数据的DataTable</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteDataTableToSheet(DataTable dt)
        {
            string tableName = dt.TableName;
            // A table whose name already exists as a sheet is skipped whole. This happens for two
            // tables with the same name, or when a template already has that sheet.
            if (NPOIExcel.Workbook.GetSheetIndex(tableName) != -1)
            {
                return;                     //如果当前的DataTable有重复，直接返回
            }
            ISheet sheet = this.NPOIExcel.CreateSheet(tableName);        //创建新的Sheet
            int ColsCount = dt.Columns.Count;             //DataTable中列的数目
            int RowsCount = dt.Rows.Count;                //DataTable中行的数目
            // Row 0 holds the column names, and DataTable row k goes to sheet row k + 1.
            IRow row = sheet.CreateRow(0);                      //创建第0行(列头)
            for (int i = 0; i < ColsCount; i++)
            {
                //赋列头
                row.CreateCell(i).SetCellValue(dt.Columns[i].ColumnName.ToString());
            }
            // For example, a table with 3 rows fills sheet rows 1 to 3 from dt.Rows[0] to
            // dt.Rows[2].
            for (int i = 1; i <= RowsCount; i++)
            {
                //创建后面的行
                row = sheet.CreateRow(i);
                for (int j = 0; j < ColsCount; j++)
                {
                    // Every value is stored as text through ToString. DBNull becomes an empty
                    // string, and numbers and dates lose their cell type.
                    row.CreateCell(j).SetCellValue(dt.Rows[i - 1][j].ToString());
                }
            }
        }

        /// <summary>
        /// 将EXCEL中的某个Cell赋值(可以指定Sheet的名称，也可以指定写入的行及列)
        /// </summary>
        /// <param name="sheetName">要写入的Sheet名</param>
        /// <param name="row">行数(0～65535)</param>
        /// <param name="col">列数(0～255)</param>
        /// <param name="value">要写入的值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteToCell(string sheetName, int row, int col, string value)
        {
            this._CurrentSheet = this.NPOIExcel.GetSheet(sheetName);
            // Writing to an unknown sheet name adds a new sheet at the end of the workbook.
            if (this._CurrentSheet == null)                                //如果指定名称的Sheet没有建立，则建立该Sheet
            {
                this._CurrentSheet = this.NPOIExcel.CreateSheet(sheetName);
            }
            IRow currentrow = this._CurrentSheet.GetRow(row);        //获取要进行操作的Row对象
            if (currentrow == null)                              //如果该Row对象没有被创建，则创建该Row对象
            {
                currentrow = this._CurrentSheet.CreateRow(row);
            }
            // A new cell is created at col, so an existing cell at that position, for example from
            // a template, is replaced rather than edited.
            currentrow.CreateCell(col).SetCellValue(value);     //在Row对象的指定列中创建Cell对象，
                                                                //并赋值
        }

        /// <summary>
        /// 将EXCEL中的某个Cell赋值(可以指定Sheet的名称，也可以指定写入的行及列)
        /// </summary>
        /// <param name="sheetName">要写入的Sheet名</param>
        /// <param name="row">行数(0～65535)</param>
        /// <param name="col">列数(0～255)</param>
        /// <param name="value">要写入的值</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteToCellN(string sheetName, int row, int col, string value)
        {
            this._CurrentSheet = this.NPOIExcel.GetSheet(sheetName);
            if (this._CurrentSheet == null)                                //如果指定名称的Sheet没有建立，则建立该Sheet
            {
                this._CurrentSheet = this.NPOIExcel.CreateSheet(sheetName);
            }
            IRow currentrow = this._CurrentSheet.GetRow(row);        //获取要进行操作的Row对象
            if (currentrow == null)                              //如果该Row对象没有被创建，则创建该Row对象
            {
                currentrow = this._CurrentSheet.CreateRow(row);
            }
            // Same as WriteToCell, except the stored text starts with a null character, making it
            // one character longer than value.
            currentrow.CreateCell(col).SetCellValue("\0" + value);     //在Row对象的指定列中创建Cell对象，
                                                                       //并赋值
        }

        /// <summary>
        /// 设置某列的宽度
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetColumnWidth(string sheetName, int width, int col)
        {
            this._CurrentSheet = this.NPOIExcel.GetSheet(sheetName);
            // An unknown sheet is silently ignored. Note the argument order: width comes before
            // col, and width is in NPOI's units of 1/256 of a character.
            if (this._CurrentSheet != null)                 //如果指定名称的Sheet没有建立，则直接返回
            {
                _CurrentSheet.SetColumnWidth(col, width);
            }
        }

        /// <summary>
        /// 设置缺省列的宽度
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultColumnWidth(string sheetName, int width)
        {
            this._CurrentSheet = this.NPOIExcel.GetSheet(sheetName);
            if (this._CurrentSheet != null)                 //如果指定名称的Sheet没有建立，则直接返回
            {
                // The width is measured in characters. An unknown sheet leaves the workbook
                // unchanged.
                _CurrentSheet.DefaultColumnWidth = width;
            }
        }

        /// <summary>
        /// 设置缺省行高
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDefaultRowHeight(string sheetName, short height)
        {
            this._CurrentSheet = this.NPOIExcel.GetSheet(sheetName);
            if (this._CurrentSheet != null)                 //如果指定名称的Sheet没有建立，则直接返回
            {
                // The height is in twips (1/20 of a point). An unknown sheet leaves the workbook
                // unchanged.
                _CurrentSheet.DefaultRowHeight = height;
            }
        }

        /// <summary>
        /// 保存文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveAsFile()
        {
            // Both null and "" are rejected. The exception message names the template even though
            // the cause is SaveFile.
            if (this._SaveFile == null || this._SaveFile == "")         //如果文件名为空时抛出异常
            {
                throw new Exception("未设置EXCEL模板或指定的文件不存在！！");
            }
            // FileMode.Create overwrites any existing file at SaveFile.
            FileStream file = new FileStream(this.SaveFile, FileMode.Create);//生成流
            this.NPOIExcel.Write(file);                                 //将NPOIExcel类中的文件写入到流
            file.Close();                                               //关闭流
        }

        /// <summary>
        /// 设置文件的属性信息(公司名称等)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetDocumentProperty()
        {
            DocumentSummaryInformation dsi
                = PropertySetFactory.CreateDocumentSummaryInformation();//文档信息类
            // Copies Company, which is still "" when the constructor calls this method.
            dsi.Company = this.Company;                                 //公司名称
            this.NPOIExcel.DocumentSummaryInformation = dsi;            //写入文档信息

            // Attaches an empty summary information set alongside the document summary.
            SummaryInformation _si = PropertySetFactory.CreateSummaryInformation();
            this.NPOIExcel.SummaryInformation = _si;                    //写入文件信息
        }

        /// <summary>
        /// 当DataSet中没有DataTable时，调用该方法创建新的Excel文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateNewExcel()
        {
            // Used only for an empty DataSet; these fixed names can later collide with table names
            // in WriteDataTableToSheet.
            this.NPOIExcel.CreateSheet("Sheet1");
            this.NPOIExcel.CreateSheet("Sheet2");
            this.NPOIExcel.CreateSheet("Sheet3");
        }
        #endregion
        #region EXCEL导入
        /// <summary>
        /// 将EXCEL中的内容导出到DataTable中
        /// </summary>
        /// <param name="strFileName">要导入的EXCEL文件名</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable Import(string strFileName)
        {
            DataTable dt = new DataTable();
            try
            {
                HSSFWorkbook hssfworkbook;
                using (FileStream file = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                {
                    hssfworkbook = new HSSFWorkbook(file);
                }
                // Only the first sheet is read; any others are ignored.
                ISheet sheet = hssfworkbook.GetSheetAt(0);
				System.Collections.IEnumerator rows = sheet.GetRowEnumerator();
                // If row 0 is empty, headerRow is null and the resulting error comes back through
                // the catch below.
                IRow headerRow = sheet.GetRow(0);


                //COLUMN名从第一行第一列开始读
                int cellCount = headerRow.LastCellNum;
                for (int j = 0; j < cellCount; j++)
                {
                    ICell cell = headerRow.GetCell(j);
                    // A missing header cell throws on ToString. A duplicate name makes Columns.Add
                    // throw, and an empty name gets a default such as Column1.
                    dt.Columns.Add(cell.ToString());
                }

                // Data starts one row after FirstRowNum, which skips the header when it sits at
                // row 0.
                for (int i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);
                    DataRow dr = dt.NewRow();
                    // Empty rows are skipped without adding the row made above, so the table can
                    // have fewer rows than the sheet.
                    if (row == null) continue;
                    // Cells beyond the header's column count are ignored. Missing cells stay
                    // DBNull, and all other values are stored as trimmed text.
                    for (int j = row.FirstCellNum; j < cellCount; j++)
                    {
                        if (row.GetCell(j) != null)
                            dr[j] = row.GetCell(j).ToString().Trim();
                    }
                    dt.Rows.Add(dr);
                }
                return dt;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }

        }
        /// <summary>
        /// Differs from Import in two ways: a missing header cell becomes an empty name that
        /// DataTable replaces with a default, and the loop below includes the header row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataTable ImportNew(string strFileName)
        {
            DataTable dt = new DataTable();
            try
            {
                HSSFWorkbook hssfworkbook;
                using (FileStream file = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
                {
                    hssfworkbook = new HSSFWorkbook(file);
                }
                ISheet sheet = hssfworkbook.GetSheetAt(0);
				System.Collections.IEnumerator rows = sheet.GetRowEnumerator();
                IRow headerRow = sheet.GetRow(0);


                //COLUMN名从第一行第一列开始读
                int cellCount = headerRow.LastCellNum;
                for (int j = 0; j < cellCount; j++)
                {
                    ICell cell = headerRow.GetCell(j);
                    dt.Columns.Add(Convert.ToString(cell));
                }

                // Starting at FirstRowNum makes the header row the first data row; for example, a
                // header "Name" gives row 0 the value "Name".
                for (int i = (sheet.FirstRowNum); i <= sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i);
                    DataRow dr = dt.NewRow();
                    if (row == null) continue;
                    for (int j = row.FirstCellNum; j < cellCount; j++)
                    {
                        if (row.GetCell(j) != null)
                            dr[j] = row.GetCell(j).ToString().Trim();
                    }
                    dt.Rows.Add(dr);
                }
                return dt;
            }
            catch (Exception ex)
            {
                // As in Import, only the original message survives the rethrow.
                throw new Exception(ex.Message);
            }

        }
        #endregion
    }
}
