/*
 * Converts between ADO.NET data and legacy .xls workbooks through one NPOI HSSFWorkbook held for
 * the helper's lifetime. An instance starts either from a template file or from an empty workbook,
 * then takes sheets built from DataSet tables or single cell writes, and ends by saving to
 * SaveFile or writing to a memory stream. The helper methods set the shared _CurrentSheet to the
 * sheet they last looked up. The static Import methods read the first sheet of a file into a
 * DataTable, independently of any instance.
 */
using System;
using System.Data;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
namespace ObviNor.Common
{
	public class NPOIHelper
	{
		private string _TempletFile;
		private string _SaveFile;
		private HSSFWorkbook NPOIExcel;
		private ISheet _CurrentSheet;
		private string _Company = "";
		private string _Subject = "";
		public string TempletFile
		{
			get
			{
				return this._TempletFile;
			}
		}
		public string SaveFile
		{
			get
			{
				return this._SaveFile;
			}
			set
			{
				this._SaveFile = value;
			}
		}
		public string Company
		{
			get
			{
				return this._Company;
			}
			set
			{
				this._Company = value;
			}
		}
		public string Subject
		{
			get
			{
				return this._Subject;
			}
			set
			{
				this._Subject = value;
			}
		}
		public NPOIHelper(string templetFile)
		{
			System.IO.FileStream fileStream = null;
			try
			{
				// Refuses an empty path or a missing file before opening, so the workbook is never
				// left unset on this path.
				if (templetFile == "" || !File.Exists(templetFile))
				{
					throw new System.Exception("no file!");
				}
				// The stream is only needed while HSSFWorkbook parses it, so the finally block
				// disposes it right after loading.
				fileStream = new System.IO.FileStream(templetFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				this.NPOIExcel = new HSSFWorkbook(fileStream);
				this._TempletFile = templetFile;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Dispose();
				}
			}
		}
		public NPOIHelper()
		{
			this.NPOIExcel = new HSSFWorkbook();
			// Attaches fresh summary property sets to the new workbook, with the company taken
			// from the Company value at this moment.
			this.SetDocumentProperty();
		}
		public void DataSetToExcelFile(DataSet ds)
		{
			// An empty DataSet still yields a file with three blank sheets rather than one with no
			// sheets.
			if (ds.Tables.Count == 0)
			{
				this.CreateNewExcel();
			}
			else
			{
				foreach (DataTable dataTable in ds.Tables)
				{
					this.WriteDataTableToSheet(dataTable);
				}
			}
			// Throws unless SaveFile was set before this call.
			this.SaveAsFile();
		}
		public MemoryStream DataSetToExcelStream(DataSet ds)
		{
			if (ds.Tables.Count == 0)
			{
				this.CreateNewExcel();
			}
			else
			{
				foreach (DataTable dataTable in ds.Tables)
				{
					this.WriteDataTableToSheet(dataTable);
				}
			}
			MemoryStream result = new System.IO.MemoryStream();
			this.NPOIExcel.Write(result);
			return result;
		}
		private void WriteDataTableToSheet(DataTable dt)
		{
			string strSheetName = dt.TableName;
			// Tables whose name matches an existing sheet, such as one from the template, are
			// skipped entirely rather than merged.
			if (this.NPOIExcel.Workbook.GetSheetIndex(strSheetName) != -1)
			{
				return;
			}
			ISheet iSheet = this.NPOIExcel.CreateSheet(strSheetName);
			int num = dt.Columns.Count;
			int rowCount = dt.Rows.Count;
			// Row 0 holds column names and data row k goes to sheet row k+1, so a table with 2
			// rows and 3 columns fills sheet rows 0 to 2.
			IRow row = iSheet.CreateRow(0);
			for (int num2 = 0; num2 < num; num2++)
			{
				row.CreateCell(num2).SetCellValue(dt.Columns[num2].ColumnName.ToString());
			}
			for (int startRowIndex = 1; startRowIndex <= rowCount; startRowIndex++)
			{
				row = iSheet.CreateRow(startRowIndex);
				for (int startColumnIndex = 0; startColumnIndex < num; startColumnIndex++)
				{
					// Every value is written as text through ToString, so numbers and dates lose
					// their cell type and DBNull becomes an empty string.
					row.CreateCell(startColumnIndex).SetCellValue(dt.Rows[startRowIndex - 1][startColumnIndex].ToString());
				}
			}
		}
		public void WriteToCell(string sheetName, int row, int col, string value)
		{
			this._CurrentSheet = this.NPOIExcel.GetSheet(sheetName);
			if (this._CurrentSheet == null)
			{
				this._CurrentSheet = this.NPOIExcel.CreateSheet(sheetName);
			}
			IRow row2 = this._CurrentSheet.GetRow(row);
			if (row2 == null)
			{
				row2 = this._CurrentSheet.CreateRow(row);
			}
			// CreateCell puts a new cell at this column, so any earlier value or style there is
			// not kept.
			row2.CreateCell(col).SetCellValue(value);
		}
		public void WriteToCellN(string sheetName, int row, int col, string value)
		{
			this._CurrentSheet = this.NPOIExcel.GetSheet(sheetName);
			if (this._CurrentSheet == null)
			{
				this._CurrentSheet = this.NPOIExcel.CreateSheet(sheetName);
			}
			IRow row2 = this._CurrentSheet.GetRow(row);
			if (row2 == null)
			{
				row2 = this._CurrentSheet.CreateRow(row);
			}
			// Same as WriteToCell except that the stored text is the value with a single quote
			// prepended.
			row2.CreateCell(col).SetCellValue("'" + value);
		}
		public void SetColumnWidth(string sheetName, int width, int col)
		{
			this._CurrentSheet = this.NPOIExcel.GetSheet(sheetName);
			// When no sheet has this name the call does nothing; unlike the cell writers it never
			// creates one.
			if (this._CurrentSheet != null)
			{
				this._CurrentSheet.SetColumnWidth(col, width);
			}
		}
		public void SetDefaultColumnWidth(string sheetName, int width)
		{
			this._CurrentSheet = this.NPOIExcel.GetSheet(sheetName);
			if (this._CurrentSheet != null)
			{
				this._CurrentSheet.DefaultColumnWidth = width;
			}
		}
		public void SetDefaultRowHeight(string sheetName, short height)
		{
			this._CurrentSheet = this.NPOIExcel.GetSheet(sheetName);
			if (this._CurrentSheet != null)
			{
				this._CurrentSheet.DefaultRowHeight = height;
			}
		}
		public void SaveAsFile()
		{
			if (this._SaveFile == null || this._SaveFile == "")
			{
				throw new System.Exception("no file!");
			}
			// FileMode.Create replaces any file already at this path.
			System.IO.FileStream fileStream = new System.IO.FileStream(SaveFile, System.IO.FileMode.Create);
			this.NPOIExcel.Write(fileStream);
			fileStream.Close();
		}
		private void SetDocumentProperty()
		{
			DocumentSummaryInformation documentSummaryInformation = PropertySetFactory.CreateDocumentSummaryInformation();
			documentSummaryInformation.Company = this.Company;
			this.NPOIExcel.DocumentSummaryInformation = documentSummaryInformation;
			SummaryInformation summaryInformation = PropertySetFactory.CreateSummaryInformation();
			this.NPOIExcel.SummaryInformation = summaryInformation;
		}
		private void CreateNewExcel()
		{
			this.NPOIExcel.CreateSheet("Sheet1");
			this.NPOIExcel.CreateSheet("Sheet2");
			this.NPOIExcel.CreateSheet("Sheet3");
		}
		public static DataTable Import(string strFileName)
		{
			try
			{
				DataTable dataTable = new DataTable();
				System.IO.FileStream fileStream = new System.IO.FileStream(strFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				HSSFWorkbook hSSFWorkbook;
				try
				{
					hSSFWorkbook = new HSSFWorkbook(fileStream);
				}
				finally
				{
					if (fileStream != null)
					{
						fileStream.Dispose();
					}
				}
				// Only the first sheet is read, and its row 0 is taken as the header, so an empty
				// sheet fails here.
				ISheet sheetAt = hSSFWorkbook.GetSheetAt(0);
				IRow row = sheetAt.GetRow(0);
				int lastCellNum = row.LastCellNum;
				for (int num = 0; num < lastCellNum; num++)
				{
					ICell cell = row.GetCell(num);
					// A missing header cell makes ToString throw, and a repeated header name makes
					// Columns.Add throw.
					dataTable.Columns.Add(cell.ToString());
				}
				// Data starts one row after FirstRowNum, so the header row is not copied as data.
				int num2 = sheetAt.FirstRowNum + 1;
				while (num2 <= sheetAt.LastRowNum)
				{
					IRow row2 = sheetAt.GetRow(num2);
					DataRow dataRow = dataTable.NewRow();
					// Rows absent from the sheet are dropped, not added as empty rows.
					if (row2 != null)
					{
						// Cells at or beyond the header's LastCellNum are ignored, and missing
						// cells stay DBNull.
						for (int i = row2.FirstCellNum; i < lastCellNum; i++)
						{
							if (row2.GetCell(i) != null)
							{
								dataRow[i] = row2.GetCell(i).ToString().Trim();
							}
						}
						dataTable.Rows.Add(dataRow);
					}
					num2++;
				}
				return dataTable;
			}
			catch (System.Exception ex)
			{
				// Any failure is rethrown as a plain Exception carrying only the message, so the
				// original type and stack trace are lost to callers.
				throw new System.Exception(ex.Message);
			}
		}
		public static DataTable ImportNew(string strFileName)
		{
			try
			{
				DataTable dataTable = new DataTable();
				System.IO.FileStream fileStream = new System.IO.FileStream(strFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				HSSFWorkbook hSSFWorkbook;
				try
				{
					hSSFWorkbook = new HSSFWorkbook(fileStream);
				}
				finally
				{
					if (fileStream != null)
					{
						fileStream.Dispose();
					}
				}
				ISheet sheetAt = hSSFWorkbook.GetSheetAt(0);
				IRow row = sheetAt.GetRow(0);
				int lastCellNum = row.LastCellNum;
				for (int num = 0; num < lastCellNum; num++)
				{
					ICell cell = row.GetCell(num);
					// Convert.ToString turns a missing header cell into an empty name, which
					// Columns.Add replaces with a default column name instead of throwing.
					dataTable.Columns.Add(Convert.ToString(cell));
				}
				// Unlike Import this starts at FirstRowNum itself, so the header row is also added
				// as the table's first data row.
				int num2 = sheetAt.FirstRowNum;
				while (num2 <= sheetAt.LastRowNum)
				{
					IRow row2 = sheetAt.GetRow(num2);
					DataRow dataRow = dataTable.NewRow();
					if (row2 != null)
					{
						for (int i = row2.FirstCellNum; i < lastCellNum; i++)
						{
							if (row2.GetCell(i) != null)
							{
								dataRow[i] = row2.GetCell(i).ToString().Trim();
							}
						}
						dataTable.Rows.Add(dataRow);
					}
					num2++;
				}
				return dataTable;
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(ex.Message);
			}
		}
	}
}
