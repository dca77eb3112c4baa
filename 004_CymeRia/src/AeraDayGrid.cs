/*
 * Binds a grid's m_DGDataTable to a dgpDataGridPlus, sets fixed column widths, appends a "Details"
 * link column when the table has one, and can show "View Profile" in rows whose visitor has a
 * stored name. Two classes hold the same pair of static methods. The binding method first builds
 * one lookup key per table row from office name, agent, chat date and visitor, joined by
 * backslashes, and asks ED_WinVisitors for that key's "Name" value. The results are kept in row
 * order so that entry i matches grid row i. VisitorNameFromDGValue builds a similar key from the
 * grid's current row, but without the office prefix.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System.Drawing;
using System.Collections;
using System.Web;

using System.Data.SQLite;
using System.Data.Common;

using Net.HtmlUI;


using CymeRia;



namespace CymeRia
{
	public class MultiResourceChatlogsGrid
	{
		/// <summary>
		/// Read from frmChatlogs.DBLink when this class is first initialized, so later
		/// reassignments of that field are not seen here.
		/// </summary>
		public static DataBaseLink DBLink = CymeRia.frmChatlogs.DBLink;

		/// <summary>
		/// The caller fills m_DGDataTable first. With AddVisitorLink set, the table needs Agent,
		/// ChatDate and Visitor columns, and column index 7 of the grid must hold link cells or the
		/// cast below throws.
		/// </summary>
		public static void DGDataTableToRichGrid(dgpDataGridPlus dgResult, bool AddVisitorLink = false)
		{
			ArrayList HlinkArray = new ArrayList();
			if (AddVisitorLink)
			{
				HlinkArray = new ArrayList();
				for (int j = 0; j < dgResult.m_DGDataTable.Rows.Count; j++)
				{
					// Example: office "A" gives "A\<normalized agent>\<ChatDate>\<normalized
					// visitor>".
					string FQKey = DBLink.STOfficeName + "\\" + DataUtility.StringToNormForm(dgResult.m_DGDataTable.Rows[j]["Agent"]) + "\\" +
							dgResult.m_DGDataTable.Rows[j]["ChatDate"] + "\\" + DataUtility.StringToNormForm(dgResult.m_DGDataTable.Rows[j]["Visitor"]);
					// One entry is added per row, in row order, so HlinkArray[i] lines up with
					// dgResult.Rows[i] below.
					HlinkArray.Add(DBLink.MassKeywordAnalyzerForm.ED_WinVisitors.GetValueByFQKey(FQKey, "Name"));
				}
			}
			// Binding comes after the lookups because those read only the DataTable, not grid
			// rows.
			dgResult.DataSource = dgResult.m_DGDataTable;
			dgResult.ReadOnly = true;

			int ColNum = dgResult.Columns.Count;
			// If the bound table already produced a Details column, the count drops by one and the
			// last column keeps its default width.
			if (dgResult.Columns.Contains("Details"))
			{
				ColNum -= 1;
			}
			for (int i = 0; i < ColNum; i++)
			{
				dgResult.Columns[i].Width = 100;
			}
			// The link column is unbound and is added after the bound columns.
			// UseColumnTextForLinkValue makes every cell show the Text "Details".
			if (dgResult.m_DGDataTable.Columns.Contains("Details"))
			{
				DataGridViewLinkColumn DetailsButton = new DataGridViewLinkColumn();
				dgResult.Columns.Add(DetailsButton);
				DetailsButton.HeaderText = "Details";
				DetailsButton.Name = "Details";
				DetailsButton.Text = "Details";
				DetailsButton.UseColumnTextForLinkValue = true;
				DetailsButton.DefaultCellStyle.SelectionForeColor = Color.Blue;
				DetailsButton.DefaultCellStyle.ForeColor = Color.FromArgb(128, 128, 255);
			}
			if (AddVisitorLink)
			{
				for (int i = 0;i < dgResult.m_DGDataTable.Rows.Count;i++)
				{
					// A null lookup result also passes this test, because null is not equal to the
					// empty string.
					if ((string)HlinkArray[i] != "")
					{
						string LinkText = "View Profile";
						((DataGridViewLinkCell)dgResult.Rows[i].Cells[7]).Tag = LinkText;
						((DataGridViewLinkCell)dgResult.Rows[i].Cells[7]).Value = LinkText;
					}
				}
			}


		}


		/// <summary>
		/// Reads the current row, so it throws if no row is current.
		/// </summary>
		public static string VisitorNameFromDGValue(DataGridView DGGrid)
		{
			string FQKey = DataUtility.StringToNormForm(DGGrid.CurrentRow.Cells["Agent"].Value) + "\\" +
					DGGrid.CurrentRow.Cells["ChatDate"].Value + "\\" + DataUtility.StringToNormForm(DGGrid.CurrentRow.Cells["Visitor"].Value);
			return FQKey;
		}




	}



	/// <summary>
	/// Common Chatlog Grid, show Advstr(Smart/or Simple) Chatlog folder results
	/// </summary>
	public class CommonChatlogsGrid : Object
	{
		/// <summary>
		/// Initialized the same way as MultiResourceChatlogsGrid.DBLink.
		/// </summary>
		public static DataBaseLink DBLink = CymeRia.frmChatlogs.DBLink;

		/// <summary>
		/// Same steps and preconditions as MultiResourceChatlogsGrid.DGDataTableToRichGrid.
		/// </summary>
		public static void DGDataTableToRichGrid(dgpDataGridPlus dgResult, bool AddVisitorLink = false)
		{
			ArrayList HlinkArray = new ArrayList();
			if (AddVisitorLink)
			{
				HlinkArray = new ArrayList();
				for (int j = 0; j < dgResult.m_DGDataTable.Rows.Count; j++)
				{
					string FQKey = DBLink.STOfficeName + "\\" + DataUtility.StringToNormForm(dgResult.m_DGDataTable.Rows[j]["Agent"]) + "\\" +
							dgResult.m_DGDataTable.Rows[j]["ChatDate"] + "\\" + DataUtility.StringToNormForm(dgResult.m_DGDataTable.Rows[j]["Visitor"]);
					HlinkArray.Add(DBLink.MassKeywordAnalyzerForm.ED_WinVisitors.GetValueByFQKey(FQKey, "Name"));
				}
			}
			dgResult.DataSource = dgResult.m_DGDataTable;
			dgResult.ReadOnly = true;

			int ColNum = dgResult.Columns.Count;
			if (dgResult.Columns.Contains("Details"))
			{
				ColNum -= 1;
			}
			for (int i = 0; i < ColNum; i++)
			{
				dgResult.Columns[i].Width = 100;
			}
			if (dgResult.m_DGDataTable.Columns.Contains("Details"))
			{
				DataGridViewLinkColumn DetailsButton = new DataGridViewLinkColumn();
				dgResult.Columns.Add(DetailsButton);
				DetailsButton.HeaderText = "Details";
				DetailsButton.Name = "Details";
				DetailsButton.Text = "Details";
				DetailsButton.UseColumnTextForLinkValue = true;
				DetailsButton.DefaultCellStyle.SelectionForeColor = Color.Blue;
				DetailsButton.DefaultCellStyle.ForeColor = Color.FromArgb(128, 128, 255);
			}
			if (AddVisitorLink)
			{
				for (int i = 0; i < dgResult.m_DGDataTable.Rows.Count; i++)
				{
					if ((string)HlinkArray[i] != "")
					{
						string LinkText = "View Profile";
						((DataGridViewLinkCell)dgResult.Rows[i].Cells[7]).Tag = LinkText;
						((DataGridViewLinkCell)dgResult.Rows[i].Cells[7]).Value = LinkText;
					}
				}
			}


		}


		public static string VisitorNameFromDGValue(DataGridView DGGrid)
		{
			// The key is built in two appends, giving the same string as
			// MultiResourceChatlogsGrid.VisitorNameFromDGValue for the same row.
			string FQKey = "";
			FQKey += DataUtility.StringToNormForm(DGGrid.CurrentRow.Cells["Agent"].Value) + "\\";
			FQKey += DGGrid.CurrentRow.Cells["ChatDate"].Value + "\\" +
					DataUtility.StringToNormForm(DGGrid.CurrentRow.Cells["Visitor"].Value);
			return FQKey;
		}




	}







}
