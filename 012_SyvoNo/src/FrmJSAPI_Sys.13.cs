/*
 * Small helper objects that back the form's JSON handling and Excel file dialogs. Selector and
 * matcher classes read fields from JSON tokens, with parent ids compared as strings. The dialog
 * classes show a save or open picker for .xls files and keep the chosen path in foldPath; the open
 * pickers also raise isCancel when the user backs out. QuickReplyMatcher reads bigid from an
 * OpenExcelImporter, so the import dialog's state feeds the reply filter.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Management;
using System.Management.Instrumentation;
using SyvoNo;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data.SQLite;
using System.Data.SqlClient;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;

namespace SyvoNo
{
    internal partial class FrmJSAPI_Sys
    {
		[Serializable]
		private sealed class OrderJsonSelectors
		{
			/// <summary>
			/// Runs once per process before first use, so Instance is a single shared object that
			/// the selector delegates can point at.
			/// </summary>
			static OrderJsonSelectors()
			{
				OrderJsonSelectors.Instance = new OrderJsonSelectors();
			}

			public OrderJsonSelectors()
			{
			}

			/// <summary>
			/// On a JObject a missing key yields null rather than throwing, so callers may receive
			/// null.
			/// </summary>
			internal JToken SelectId(JToken o)
			{
				return o["id"];
			}

			internal JToken SelectOrderType(JToken j)
			{
				return j["ordertype"];
			}

			public static readonly FrmJSAPI_Sys.OrderJsonSelectors Instance;

			public static Func<JToken, JToken> IdSelector;

			public static Func<JToken, JToken> OrderTypeSelector;
		}

		private sealed class ParentIdMatcher
		{
			public ParentIdMatcher()
			{
			}

			/// <summary>
			/// Compares the text forms of both sides: a JSON parentid of 5 gives "5" and matches
			/// bigoldpid 5, but a string value "05" does not. A token without parentid gives null,
			/// and ToString on it throws.
			/// </summary>
			internal bool Matches(JToken o)
			{
				return o["parentid"].ToString() == this.bigoldpid.ToString();
			}

			public int bigoldpid;
		}

		private sealed class ParentIdFilter
		{
			public ParentIdFilter()
			{
			}

			/// <summary>
			/// Applies the same string-form parentid comparison as ParentIdMatcher, including the
			/// throw when parentid is absent.
			/// </summary>
			internal bool Matches(JToken o)
			{
				return o["parentid"].ToString() == this.bigoldpid.ToString();
			}

			public int bigoldpid;
		}

		private sealed partial class DialogAccessors
		{
			/// <summary>
			/// These accessors take plain objects and cast them, so passing a non-dialog or a
			/// non-string throws InvalidCastException.
			/// </summary>
			internal static void SetFilter(object dialog, object filter)
			{
				((FileDialog)dialog).Filter = (string)filter;
			}

			internal static object ConcatStrings(object first, object second)
			{
				return string.Concat((string)first, (string)second);
			}

			internal static object FormatString(object format, object arg0, object arg1)
			{
				return string.Format((string)format, arg0, arg1);
			}

			internal static void SetFileName(object dialog, object fileName)
			{
				((FileDialog)dialog).FileName = (string)fileName;
			}

			internal static DialogResult ShowPicker(object dialog)
			{
				return ((CommonDialog)dialog).ShowDialog();
			}

			internal static object GetFileName(object dialog)
			{
				return ((FileDialog)dialog).FileName;
			}
		}

		private sealed class ExcelSaveDialog
		{
			public ExcelSaveDialog()
			{
			}

			/// <summary>
			/// foldPath changes only on OK; on cancel it keeps its earlier value, which is null on
			/// a fresh instance.
			/// </summary>
			internal void PromptSavePath()
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = "Excel File(*.xls)|*.xls";
				bool flag = saveFileDialog.ShowDialog() == DialogResult.OK;
				if (flag)
				{
					this.foldPath = (saveFileDialog.FileName as string);
				}
			}

			public string foldPath;
		}

		private sealed class DateRangeParams
		{
			public DateRangeParams()
			{
			}

			public string strStrTime;

			public string strEndTime;
		}

		private sealed class LoginLogExporter
		{
			public LoginLogExporter()
			{
			}

			internal void ExportLog()
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = "Excel File(*.xls)|*.xls";
				// DateRange must be assigned first. With start "A" and end "B", the suggested name
				// becomes 客服登录日志A_B.xls.
				saveFileDialog.FileName = string.Format("客服登录日志{0}_{1}.xls", this.DateRange.strStrTime, this.DateRange.strEndTime);
				bool flag = saveFileDialog.ShowDialog() == DialogResult.OK;
				if (flag)
				{
					this.foldPath = (saveFileDialog.FileName as string);
				}
			}

			public string foldPath;

			public FrmJSAPI_Sys.DateRangeParams DateRange;
		}

		private sealed class ParamsBox
		{
			public ParamsBox()
			{
			}

			public object[] Values;
		}

		private sealed class CustomIpExporter
		{
			public CustomIpExporter()
			{
			}

			internal void ExportIpRecords()
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = "Excel File(*.xls)|*.xls";
				saveFileDialog.FileName = "自定义IP记录.xls";
				// On cancel or an empty path, Params.Values is left as it was, so callers can tell
				// that nothing was chosen.
				if (saveFileDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				this.foldPath = (saveFileDialog.FileName as string);
				if (string.IsNullOrEmpty(this.foldPath))
				{
					return;
				}
				// Params must be assigned beforehand; the result is a one-element array holding
				// the chosen path.
				this.Params.Values = new object[]
				{
					this.foldPath
				};
			}

			public string foldPath;

			public FrmJSAPI_Sys.ParamsBox Params;
		}

		private sealed class FileOpenPicker
		{
			public FileOpenPicker()
			{
			}

			internal void PickFile()
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = "Excel File(*.xls)|*.xls";
				bool flag = openFileDialog.ShowDialog() == DialogResult.OK;
				if (flag)
				{
					this.foldPath = (openFileDialog.FileName as string);
				}
				else
				{
					// isCancel is only ever set to true here, so reusing one instance keeps an
					// earlier cancel.
					this.isCancel = true;
				}
			}

			public string foldPath;

			public bool isCancel;
		}

		private sealed class OpenExcelImporter
		{
			public OpenExcelImporter()
			{
			}

			internal void ImportExcel()
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = "Excel File(*.xls)|*.xls";
				bool flag = openFileDialog.ShowDialog() == DialogResult.OK;
				if (flag)
				{
					this.foldPath = (openFileDialog.FileName as string);
				}
				else
				{
					this.isCancel = true;
				}
			}

			public string foldPath;

			public bool isCancel;

			/// <summary>
			/// bigid is not set by ImportExcel itself; QuickReplyMatcher reads it as the parent id
			/// to match.
			/// </summary>
			public int bigid;
		}

		private sealed partial class QuickReplyMatcher
		{
			public QuickReplyMatcher()
			{
			}

			internal bool IsMatch(FrmJSAPI_Sys.QuickReply p)
			{
				// Importer must be set before matching. The title uses ordinal string equality, so case
				// differences do not match.
				return p.title == this.strTypeName && p.parentid == this.Importer.bigid;
			}

			/// <summary>
			/// Uses the same predicate as IsMatch, with the same dependency on Importer.
			/// </summary>
			internal bool IsMatchRecheck(FrmJSAPI_Sys.QuickReply p)
			{
				return p.title == this.strTypeName && p.parentid == this.Importer.bigid;
			}

			public string strTypeName;

			public FrmJSAPI_Sys.OpenExcelImporter Importer;
		}
	}
}
