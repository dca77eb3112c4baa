/*
 * Wraps one NPOI HSSF workbook (the .xls format) that is either loaded from a template file or
 * created empty, then filled and written out. Writers either export whole DataSets, one sheet per
 * DataTable with a header row of column names, or place single strings into named sheets and
 * cells. The result is then saved to SaveFile or returned as a MemoryStream. Every instance method
 * works on the same _xssfworkbook, so sheets added by earlier calls are still there in later
 * saves. The two static Import methods stand apart: they read the first sheet of an .xls file back
 * into a DataTable of trimmed strings.
 */
using System;
using System.Data;
using System.IO;

using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using System.Data.OleDb;
using NPOI.HPSF;

namespace HistoryRecord.Common
{
    /// <summary>
    /// 操作Excel 公共类
    /// </summary>
    public class NPOIHelper
    {
        /// <summary>
        /// 模板文件的物理路径,如(@"C:\user\plans\plan.xls" 
        /// </summary>
        public string TempletFile
        {
            get { return _templetFile; }
        }

        /// <summary>
        /// 另存为的文件的名称路径,如(@"C:\user\plans\plan.xls" )
        /// </summary>
        public string SaveFile
        {
            get { return _saveFile; }
            set { _saveFile = value; }
        }

        /// <summary>
        /// 公司名称,如果公司名称为"",请设置 公司名称===》属性属性==》说明
        /// </summary>
        public string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }

        /// <summary>
        /// 主题
        /// </summary>
        public string Subject
        {
            get { return _Subject; }
            set { _Subject = value; }
        }

        /// <summary>
        /// 根据提供的EXCEL模板创建EXCEL文件
        /// </summary>
        /// <param name="templetFile">EXCEL模板名称(@"File/Plans.xls")</param>
        public NPOIHelper(string templetFile)
        {
            _Company = "";
            _Subject = "";
            _xssfworkbook = null;
            _sheet = null;
            // An empty path or a file that does not exist throws the localized message for key
            // 06001021 before any file is opened.
            if (templetFile == "" || !System.IO.File.Exists(templetFile))
                throw new Exception(Logger.getLanWords("06001021"));
            FileStream file = new FileStream(templetFile, FileMode.Open,FileAccess.Read);
            // The workbook is parsed from the template, but saves go to SaveFile, so the template
            // is only overwritten if SaveFile names the same path. Unlike the parameterless
            // constructor, no summary information is set here.
            _xssfworkbook = new HSSFWorkbook(file);
            _templetFile = templetFile;

        }


		/// <summary>
		/// 创建新的表格文件
		/// </summary>
        /// <summary>The workbook being written (ExportFrmBLL.4 creates its sheets on it).</summary>
        public HSSFWorkbook Workbook
        {
            get { return _xssfworkbook; }
        }

        /// <summary>Excel column letters of a 0-based column index: 0 -> "A", 25 -> "Z", 26 -> "AA".</summary>
        public static string GetExcelColumn(int index)
        {
            string name = "";
            // n is the 1-based column number; each pass takes the last letter from (n-1)%26 and
            // continues with (n-1)/26. For 27: n=28 gives 'B', then n=1 gives 'A', then n=0 stops,
            // so the result is "AB". A negative index makes n<=0 and returns an empty string.
            for (int n = index + 1; n > 0; n = (n - 1) / 26)
                name = (char)('A' + (n - 1) % 26) + name;
            return name;
        }

		public NPOIHelper()
		{
			_Company = "";
			_Subject = "";
			_xssfworkbook = null;
			_sheet = null;
			_xssfworkbook = new HSSFWorkbook();
            // SetSummaryInfo runs only here, after the workbook exists, so the document summary
            // records Company as it is at this moment; setting Company later does not update it.
            SetSummaryInfo();
		
		}


        /// <summary>
        /// 用指定数据集填充文档,使文档拥有指定数据集中存在的表格，表格将忽略数据集中的结
        /// 构，仅将数据导出，添加完成表格后，文档将自动保存。
        /// </summary>
        /// <param name="ds">提供数据的数据集对象</param>
        public void DataSetToExcelFile(DataSet ds)
        {
            int i = ds.Tables.Count;
            // An empty DataSet gets the three blank sheets of CreateNewSheet. Otherwise each table
            // becomes a sheet named after its TableName.
            if (ds.Tables.Count == 0)
            {
                this.CreateNewSheet();
            }
            else
            {
                foreach (DataTable dt in ds.Tables)
                {
                    this.AddSheetFromDataTable(dt);
                }
            }
            // SaveFile must be set beforehand; otherwise SaveAsFile throws after the sheets have
            // already been added to the workbook.
            this.SaveAsFile();

        }
        /// <summary>
        /// 用指定数据集填充文档,并将文档导出成Stream
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public MemoryStream DataSetToExcelStream(DataSet ds)
        {
            int i = ds.Tables.Count;
            if (ds.Tables.Count == 0)
            {
                this.CreateNewSheet();
            }
            else
            {
                foreach (DataTable dt in ds.Tables)
                {
                    this.AddSheetFromDataTable(dt);
                }
            }
            // Builds the sheets the same way as DataSetToExcelFile, but nothing goes to disk and
            // SaveFile is not needed. Position is not reset here, so a caller reading the stream
            // has to seek to the start first.
            MemoryStream ms = new MemoryStream();
            _xssfworkbook.Write(ms);
            return ms;
        }

        /// <summary>
        /// 用指定的数据源为文档添加一个表格，并以DataTable的TableName属性作为表格名称。
        /// </summary>
        /// <param name="dt">数据源</param>
        private void AddSheetFromDataTable(System.Data.DataTable dt)
        {
            string sheetName = dt.TableName;
            // GetSheetIndex gives -1 only when the name is absent; otherwise the whole table is
            // skipped, so two tables with the same TableName yield just the first one's sheet.
            if (_xssfworkbook.Workbook.GetSheetIndex(sheetName) != -1)
            {return;}

            HSSFSheet table = (HSSFSheet)_xssfworkbook.CreateSheet(sheetName);
            int cellCount = dt.Columns.Count;
            int rowCount = dt.Rows.Count;


            // Row 0 holds the column names, and table row k goes to sheet row k+1; for example, a
            // 2-row table fills sheet rows 0 to 2.
            HSSFRow row = (HSSFRow)table.CreateRow(0);


            for (int j = 0; j < cellCount; j++)
            {
                row.CreateCell(j).SetCellValue(dt.Columns[j].ColumnName.ToString());
            }
            for (int i = 1; i <= rowCount; i++)
            {
                HSSFRow rowtemp = (HSSFRow)table.CreateRow(i);
                for (int j = 0; j < cellCount; j++)
                {
                    // Every value is written as text through ToString, so numbers and dates arrive
                    // as strings and DBNull becomes an empty string.
                    rowtemp.CreateCell(j).SetCellValue(dt.Rows[i - 1][j].ToString());
                }
            }


        }
        /// <summary>
        /// 在用模板创建的新EXCEL表格中，向指定表格的指定单元格写入内容
        /// </summary>
        /// <param name="sheetName">表格名称</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <param name="Value">内容</param>
        public void WriteToCell(string sheetName, int row, int col, string value)
        {

            _sheet = (HSSFSheet)_xssfworkbook.GetSheet(sheetName);
            // A missing sheet is created on demand, so writing under a new name adds a sheet to
            // the workbook.
            if (_sheet == null) _sheet = (HSSFSheet)_xssfworkbook.CreateSheet(sheetName);
            HSSFRow _row = (HSSFRow)_sheet.GetRow(row);
            // An existing row is reused rather than created again, which keeps the other cells
            // already in that row; row and col are 0-based.
            if (_row == null) _row = (HSSFRow)_sheet.CreateRow(row);
            _row.CreateCell(col).SetCellValue(value);


        }
        /// <summary>
        /// 在用模板创建的新EXCEL表格中，向指定表格的指定单元格写入内容
        /// </summary>
        /// <param name="sheetName">表格名称</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <param name="Value">内容</param>
        public void WriteToCellN(string sheetName, int row, int col, string value)
        {
            _sheet = (HSSFSheet)_xssfworkbook.GetSheet(sheetName);
            if (_sheet == null) _sheet = (HSSFSheet)_xssfworkbook.CreateSheet(sheetName);
            HSSFRow _row = (HSSFRow)_sheet.GetRow(row);
            if (_row == null) _row = (HSSFRow)_sheet.CreateRow(row);
            // Same as WriteToCell, except that the stored text starts with a tab character before
            // value.
            _row.CreateCell(col).SetCellValue("\t" + value);
        }

        /// <summary>
        /// 设置指定表格列宽
        /// </summary>
        /// <param name="sheetName">表格明</param>
        /// <param name="width">列宽</param>
        public void SetColumnWidth(string sheetName, int width, int col)
        {
            // The argument order (width before col) is the reverse of NPOI's SetColumnWidth(col,
            // width), and width is in 1/256ths of a character width. An unknown sheet is silently
            // ignored here, whereas WriteToCell would create it.
            _sheet = (HSSFSheet)_xssfworkbook.GetSheet(sheetName);
            if (_sheet != null)
                _sheet.SetColumnWidth(col, width);
        }
        /// <summary>
        /// 设置表格的列的宽度
        /// </summary>
        /// <param name="sheetName">表格名称</param>
        /// <param name="width">宽度</param>
        public void SetDefaultColumnWidth(string sheetName, int width)
        {
            _sheet = (HSSFSheet)_xssfworkbook.GetSheet(sheetName);
            if (_sheet != null)
                _sheet.DefaultColumnWidth = width;
        }
        /// <summary>
        /// 设置默认行高
        /// </summary>
        /// <param name="sheetName">表格名称</param>
        /// <param name="height">高度</param>
        public void SetDefaultRowHeight(string sheetName, short height)
        {
            // height is in twentieths of a point, as NPOI's DefaultRowHeight expects; an unknown
            // sheet name does nothing.
            _sheet = (HSSFSheet)_xssfworkbook.GetSheet(sheetName);
            if (_sheet != null)
                _sheet.DefaultRowHeight = height;
        }
        /// <summary>
        /// 把文档保存到另一个文件
        /// </summary>
        public void SaveAsFile()
        {
            // Uses the same localized message as the template constructor when no target path is
            // set. FileMode.Create overwrites any existing file.
            if (SaveFile == null || SaveFile == "") throw new Exception(Logger.getLanWords("06001021"));
            FileStream file = new FileStream(SaveFile, FileMode.Create);
            _xssfworkbook.Write(file);
            file.Close();

        }

        private void SetSummaryInfo()
        {
            // The document summary carries Company. The plain summary is created empty, so Subject
            // is not written into it.
            var  di1 = PropertySetFactory.CreateDocumentSummaryInformation();
            di1.Company = Company;
            _xssfworkbook.DocumentSummaryInformation = di1;
            var  di2 = PropertySetFactory.CreateSummaryInformation();
            _xssfworkbook.SummaryInformation  = di2;
            
        }



        /// <summary>
        /// 初始化一个没有数据的空文档，建立了“Sheet1”、“Sheet2”、“Sheet3”三个标签页
        /// </summary>
        private void CreateNewSheet()
        {
            this._xssfworkbook.CreateSheet("Sheet1");
            this._xssfworkbook.CreateSheet("Sheet2");
            this._xssfworkbook.CreateSheet("Sheet3");

        }
        /// <summary>
        /// 导入Excel
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        public static DataTable Import(string strFileName)
        {
            try
             {
            DataTable dt = new DataTable();
            HSSFWorkbook workbook;
            // The file stream is closed as soon as the workbook is parsed; after that only the
            // first sheet is read.
            using (FileStream file = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
            {
                workbook = new HSSFWorkbook(file);
            }
            HSSFSheet sheet = (HSSFSheet)workbook.GetSheetAt(0);
            System.Collections.IEnumerator rows =  sheet.GetRowEnumerator();

            // Row 0 supplies the column names, and the header scan stops at the first empty header
            // cell. Duplicate header text makes Columns.Add throw, and that error surfaces through
            // the catch below.
            HSSFRow headerRow = (HSSFRow)sheet.GetRow(0);
            int cellCount = headerRow.LastCellNum - 1;

            for(int j=0;j<cellCount;j++)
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
            // Rows missing from the sheet are skipped without adding a DataRow. Missing cells stay
            // DBNull, and present ones are stored as trimmed text.
            for (int  i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
            {
                HSSFRow row = (HSSFRow)sheet.GetRow(i);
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
                 // Any failure (missing file, no header row, a bad cast) comes out as a plain
                 // Exception that keeps only the message.
                 throw new Exception(ex.Message);
             }


            
        }
		/// <summary>
		/// 导入Excel 自动换行功能
		/// </summary>
		/// <param name="strFileName"></param>
		/// <returns></returns>
		public static DataTable Import_Ext(string strFileName)
		{
			try
			{
				DataTable dt = new DataTable();
				HSSFWorkbook workbook;
				using (FileStream file = new FileStream(strFileName, FileMode.Open, FileAccess.Read))
				{
					workbook = new HSSFWorkbook(file);
				}
				HSSFSheet sheet = (HSSFSheet)workbook.GetSheetAt(0);
				System.Collections.IEnumerator rows = sheet.GetRowEnumerator();


				HSSFRow headerRow = (HSSFRow)sheet.GetRow(0);
				// LastCellNum is one past the last used cell index, so cellCount is that last
				// index and the loops run inclusively. Header cells A to D give LastCellNum 4,
				// cellCount 3 and columns 0 to 3.
				int cellCount = headerRow.LastCellNum-1;

				for (int j = 0; j <= cellCount; j++)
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
				for (int i = (sheet.FirstRowNum + 1); i <= sheet.LastRowNum; i++)
				{
					HSSFRow row = (HSSFRow)sheet.GetRow(i);
					DataRow dr = dt.NewRow();
					if (row == null) continue;
					for (int j = row.FirstCellNum; j <= cellCount; j++)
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
				throw new Exception(ex.Message);
			}



		}

        /// <summary>
        /// The one workbook that all instance methods read and write: loaded from file by the
        /// template constructor, created empty by the other one.
        /// </summary>
        private HSSFWorkbook _xssfworkbook;
        /// <summary>
        /// A scratch reference that every cell and size method reassigns before use, so no value
        /// carries over between calls.
        /// </summary>
        private HSSFSheet _sheet;
        private string _templetFile;
        private string _saveFile;
        private string _Company;
        private string _Subject;
       
    }
}
