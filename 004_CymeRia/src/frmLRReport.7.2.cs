/*
 * Holds the report window's handlers for calls made from the embedded browser page, plus a helper
 * that builds a detail workbook. Most handlers take the V8 callback's arguments, read or write
 * user settings and shared PublicClass state, and may answer by running a JavaScript function in
 * the page or in its "main-iframe" frame. The picker handlers merge saved selections from Settings
 * with the chat kinds in PublicClass.chatkinds into a JSON payload. The matching Edit handlers
 * store the page's raw string and persist it. Other code saves a chart image the page sends as
 * Base64 PNG, or turns quality detail rows into an .xlsx byte array with NPOI.
 */
using Chromium;
using Chromium.Remote.Event;
using CymeRia.Code;
using CymeRia.Code.ReportData;
using CymeRia.Code.ReportModel;
using CymeRia.Properties;
using Net.HtmlUI;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace CymeRia
{
	public partial class frmLRReport : HtmlUIForm
	{
		/// <summary>
		/// Tells the page whether the Excel download is allowed, passing "1" when
		/// PublicClass.LRDownLoadExcelPurview is true and "0" otherwise; the page function decides
		/// what to show.
		/// </summary>
		private void CheckDownExcelPurview(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			this.ExecuteJavascript("BindContentWindowDownExcelStyle(\"" + ((PublicClass.LRDownLoadExcelPurview ? "1" : "0")) + "\")");
		}

		/// <summary>
		/// Builds the detail workbook and returns it as .xlsx bytes. strData carries the filter
		/// values as groups split by the one-byte group separator, and strTime is the date range
		/// text used both for the query and in the title. The sheet has a merged title in row 0,
		/// bold headers in row 1 and data from row 2. Each column is sized to its widest header or
		/// value.
		/// </summary>
		private byte[] GetBaiduQualityDetailExcelByte(string strData, string strTime)
		{
			// Two single-byte strings act as item and group separators, matching the separators
			// the column-setting handlers below split on.
			byte[] separatorBytes = new byte[1]
			{
				8
			};
			string itemSeparator = Encoding.UTF8.GetString(separatorBytes);
			separatorBytes = new byte[1]
			{
				27
			};
			string groupSeparator = Encoding.UTF8.GetString(separatorBytes);
			string condition1 = string.Empty;
			string condition2 = string.Empty;
			string condition3 = string.Empty;
			string condition4 = string.Empty;
			string condition5 = string.Empty;
			string condition6 = string.Empty;
			string condition7 = string.Empty;
			// Turns one filter value into a URL-encoded query part: null or whitespace-only gives
			// "", and otherwise spaces come out as "%20" rather than "+" (for example "a b"
			// becomes "a%20b").
			Func<string, string> func = (string strURLValue) => (strURLValue != null) ? ((strURLValue.Trim().Length != 0) ? HttpUtility.UrlEncode(strURLValue).Replace("+", "%20") : "") : "";
			string[] array = (strData ?? "").Split(groupSeparator.ToCharArray());
			// All seven conditions are read only when there are at least seven groups; with fewer,
			// every condition stays empty and the query runs unfiltered by them.
			if (array.Length > 6)
			{
				condition1 = func(array[0]);
				condition2 = func(array[1]);
				condition3 = func(array[2]);
				condition4 = func(array[3]);
				condition5 = func(array[4]);
				condition6 = func(array[5]);
				condition7 = func(array[6]);
			}
			// The range text uses "~" between its two dates, and it is rewritten to " - " before
			// SplitDateRange parses it into start and end dates.
			PublicClass.SplitDateRange(strTime.Replace("~", " - "), out DateTime startDate, out DateTime endDate);
			BaiduQuality baiduQuality = new BaiduQuality();
			DataTable baiduQualityDetailData = baiduQuality.GetBaiduQualityDetailData(startDate, endDate, condition1, condition2, condition3, condition4, condition5, condition6, condition7);
			string text = "百度质检_质检明细";
			List<List<string>> list = new List<List<string>>();
			IWorkbook workbook = new XSSFWorkbook();
			ISheet createdSheet = workbook.CreateSheet(text);
			// GetSheet by the same name returns the sheet just created, so sheet and createdSheet
			// are the same sheet and both are written below.
			ISheet sheet = workbook.GetSheet(text);
			List<string> list2 = new List<string>();
			list2.Add("序号");
			list2.Add("百度会话ID");
			list2.Add("商务通cid");
			list2.Add("商务通sid");
			list2.Add("百度推广账号ID");
			list2.Add("地区");
			list2.Add("时间");
			list2.Add("初次接待客服");
			list2.Add("参与接待客服");
			list2.Add("客服服务评价评分");
			list2.Add("会话质检评分");
			list2.Add("平均响应时长得分");
			list2.Add("首次响应时长得分");
			list2.Add("最大响应时长得分");
			list2.Add("漏跟进行为得分");
			list2.Add("客服态度恶劣行为得分");
			list2.Add("客服服务消极行为得分");
			list2.Add("用户表示满意得分");
			list2.Add("客服重复发送内容得分");
			list2.Add("重复要求留联频次得分");
			list2.Add("答非所问行为得分");
			list2.Add("优质回复次数得分");
			// array2 holds each column's width measure, starting from the header's byte count in
			// code page 936 and raised below whenever a data value is longer.
			int[] array2 = new int[list2.Count];
			for (int i = 0; i < list2.Count; i++)
			{
				array2[i] = Encoding.GetEncoding(936).GetBytes(list2[i]).Length;
			}
			if (baiduQualityDetailData != null)
			{
				for (int j = 0; j < baiduQualityDetailData.Rows.Count; j++)
				{
					List<string> list3 = new List<string>();
					// The first cell is a one-based row number, so the data row at index 0 shows
					// "1"; the order of the following cells must match the header list above,
					// column for column.
					list3.Add((j + 1).ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["Baidu_SSID"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["SWT_CID"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["SWT_SID"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["Baidu_AccountID"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["ipfrom"].ToString());
					// A time that is missing or fails to parse leaves result3 at
					// DateTime.MinValue, which is written as an empty cell; a parsed time keeps
					// only its date part.
					DateTime result3 = DateTime.MinValue;
					if (baiduQualityDetailData.Rows[j]["vtime"] != null)
					{
						DateTime.TryParse(baiduQualityDetailData.Rows[j]["vtime"].ToString(), out result3);
					}
					list3.Add((result3 == DateTime.MinValue) ? "" : result3.ToString("yyyy-MM-dd"));
					list3.Add(baiduQualityDetailData.Rows[j]["Operator"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["Operators"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["service_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["quality_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["aver_time_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["first_time_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["max_time_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["lose_num_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["service_bad_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["service_negative_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["service_satisfied_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["reply_duplicate_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["reply_more_contact_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["reply_invalid_score"].ToString());
					list3.Add(baiduQualityDetailData.Rows[j]["reply_satisfied_score"].ToString());
					// The index k pairs each value with its header slot in array2, which only
					// works while each row has exactly as many cells as there are headers.
					for (int k = 0; k < list3.Count; k++)
					{
						int length = Encoding.GetEncoding(936).GetBytes(list3[k]).Length;
						if (length > array2[k])
						{
							array2[k] = length;
						}
					}
					list.Add(list3);
				}
			}
			// The title is strTime followed by the sheet name, merged across every header column
			// (0 through array2.Length - 1) and centred.
			IRow titleRow = sheet.CreateRow(0);
			titleRow.HeightInPoints = 25f;
			titleRow.CreateCell(0).SetCellValue(strTime + text);
			ICellStyle titleStyle = workbook.CreateCellStyle();
			titleStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
			titleStyle.VerticalAlignment = VerticalAlignment.Center;
			titleStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
			titleStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
			titleStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
			titleStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
			IFont titleFont = workbook.CreateFont();
			titleFont.FontHeightInPoints = 16;
			titleFont.Boldweight = 700;
			titleFont.FontName = "宋体";
			titleStyle.SetFont(titleFont);
			titleRow.GetCell(0).CellStyle = titleStyle;
			CellRangeAddress titleRegion = new CellRangeAddress(0, 0, 0, array2.Length - 1);
			sheet.AddMergedRegion(titleRegion);
			IRow headerRow = createdSheet.CreateRow(1);
			ICellStyle headerStyle = workbook.CreateCellStyle();
			headerStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
			headerStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
			headerStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
			headerStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
			headerStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
			IFont font = workbook.CreateFont();
			font.FontHeightInPoints = 10;
			font.Boldweight = 700;
			font.FontName = "宋体";
			headerStyle.SetFont(font);
			for (int l = 0; l < list2.Count; l++)
			{
				headerRow.CreateCell(l).SetCellValue(HttpUtility.UrlDecode(list2[l]));
				headerRow.GetCell(l).CellStyle = headerStyle;
				// Column width is in 1/256ths of a character, so a column whose widest text
				// measures 8 bytes gets (8 + 1) * 256 = 2304, nine characters wide with one spare.
				sheet.SetColumnWidth(l, (array2[l] + 1) * 256);
			}
			ICellStyle bodyStyle = workbook.CreateCellStyle();
			bodyStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
			bodyStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
			bodyStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
			bodyStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
			IFont font2 = workbook.CreateFont();
			font2.FontHeightInPoints = 10;
			font2.FontName = "宋体";
			bodyStyle.SetFont(font2);
			for (int m = 0; m < list.Count; m++)
			{
				// Data rows start at row 2 because rows 0 and 1 hold the title and the headers.
				IRow dataRow = sheet.CreateRow(m + 2);
				for (int n = 0; n < list[m].Count; n++)
				{
					dataRow.CreateCell(n).SetCellValue(list[m][n]);
					dataRow.GetCell(n).CellStyle = bodyStyle;
				}
			}
			// The workbook is written into memory and returned as a byte array; no file is created
			// here.
			using (MemoryStream memoryStream = new MemoryStream())
			{
				workbook.Write(memoryStream);
				return memoryStream.ToArray();
			}
		}

		/// <summary>
		/// Saves a chart image from the page. It expects exactly four arguments: a report-type
		/// parameter, the image as a PNG data URL, the date-range text and a chart kind. Wrong
		/// argument count, undecodable Base64 or an unlisted report type each make the page show
		/// AlertParaErrorMsg("0"). A chosen file is written and then opened with the system's
		/// default handler.
		/// </summary>
		private void SaveEchartsImage(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (e.Arguments.Length != 4)
			{
				this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
				return;
			}
			string parameter = ((object)e.Arguments[0]).ToString();
			string text = ((object)e.Arguments[1]).ToString();
			string text2 = ((object)e.Arguments[2]).ToString();
			string text3 = ((object)e.Arguments[3]).ToString();
			// " - " in the range becomes "~" so the range can sit at the front of the suggested
			// file name.
			if (text2 != null && text2.Length > 0)
			{
				text2 = text2.Replace(" - ", "~");
			}
			ReportType reportType = GetReportType(parameter);
			// Only the Base64 body is kept. Spaces are turned back into '+', which belongs to the
			// Base64 alphabet and would otherwise fail to decode.
			text = text.Replace("data:image/png;base64,", "");
			text = text.Replace(" ", "+");
			byte[] array = null;
			try
			{
				// A decoding failure is swallowed and leaves array null, which the next check
				// reports to the page.
				array = Convert.FromBase64String(text);
			}
			catch (Exception)
			{
			}
			if (array == null)
			{
				this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
				return;
			}
			SaveFileDialog saveFileDialog = new SaveFileDialog
			{
				Filter = "png|*.png"
			};
			string text4 = "";
			// The report type picks the file-name label. For most types a chart kind of "1" or "2"
			// appends one of two chart suffixes, and any other value adds none. The day, time,
			// voice and quality-by-day types never take a suffix.
			switch (reportType)
			{
			case ReportType.FluxSource:
				text4 = "流量分析_按来路统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.FluxDomain:
				text4 = "流量分析_按域名统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.FluxArea:
				text4 = "流量分析_按地区统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.ChatSource:
				text4 = "对话分析_按来路统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.ChatTalkPage:
				text4 = "对话分析_按对话页统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.ChatArea:
				text4 = "对话分析_按地区统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.ChatDepartment:
				text4 = "对话分析_按部门统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.OperatorQuality:
				text4 = "客服分析_客服素质统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.OperatorTalkEvaluate:
				text4 = "客服分析_对话评价统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.OperatorTalkMark:
				text4 = "客服分析_客服对话打分报表";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.OperatorFirstNew:
				text4 = "客服分析_初次接待统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.OperatorInNew:
				text4 = "客服分析_参与接待统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.IntegratedSource:
				text4 = "综合分析_按来路统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.IntegratedDomain:
				text4 = "综合分析_按域名统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.IntegratedDepartment:
				text4 = "综合分析_按部门统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.IntegratedArea:
				text4 = "综合分析_按地区统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.FluxDay:
				text4 = "流量分析_按日期统计";
				break;
			case ReportType.FluxTime:
				text4 = "流量分析_按时段统计";
				break;
			case ReportType.ChatDay:
				text4 = "对话分析_按日期统计";
				break;
			case ReportType.ChatTime:
				text4 = "对话分析_按时段统计";
				break;
			case ReportType.IntegratedDay:
				text4 = "综合分析_按日期统计";
				break;
			case ReportType.IntegratedTime:
				text4 = "综合分析_按时段统计";
				break;
			case ReportType.VoiceDay:
				text4 = "语音分析_按日期统计";
				break;
			case ReportType.VoiceTime:
				text4 = "语音分析_按时段统计";
				break;
			case ReportType.VoiceDomain:
				text4 = "语音分析_按域名统计";
				break;
			case ReportType.VoiceSource:
				text4 = "语音分析_按来路统计";
				break;
			case ReportType.BaiduQualityDay:
				text4 = "百度质检_按日期统计";
				break;
			case ReportType.BaiduQualityAccount:
				text4 = "百度质检_按推广账户ID统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.BaiduQualityArea:
				text4 = "百度质检_按地区统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.BaiduQualityOperatorFirst:
				text4 = "百度质检_按初始接待客服统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			case ReportType.BaiduQualityAllOperator:
				text4 = "百度质检_按参与接待客服统计";
				if (text3 == "1")
				{
					text4 += "_饼图";
				}
				else if (text3 == "2")
				{
					text4 += "_折线图";
				}
				break;
			}
			// An empty label means the report type matched no case, so nothing is saved.
			if (text4.Length == 0)
			{
				this.ExecuteJavascript("AlertParaErrorMsg(\"0\")");
				return;
			}
			// The suggested name is the range text followed by the label; the dialog's png filter
			// supplies the extension.
			saveFileDialog.FileName = text2 + text4;
			// Errors from the dialog, from writing the file or from opening it are swallowed, so
			// the page gets no answer on failure.
			try
			{
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					string fileName = saveFileDialog.FileName;
					using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
					{
						fileStream.Write(array, 0, array.Length);
					}
					System.Diagnostics.Process.Start(fileName);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Sends the talk-type picker to the "main-iframe" frame. Every chat kind in
		/// PublicClass.chatkinds becomes an entry, marked type "1" when its id is in the saved
		/// ChatTalkType list and "0" otherwise.
		/// </summary>
		private void GetChatTalkType(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			Dictionary<int, string> dictionary = new Dictionary<int, string>();
			List<int> listTalkType = new List<int>();
			// ChatTalkType is a "|"-separated list of ids; an entry that does not parse is added
			// as 0 rather than skipped.
			if (!string.IsNullOrEmpty(Settings.Default.ChatTalkType))
			{
				string[] array = Settings.Default.ChatTalkType.Split(new char[1]
				{
					'|'
				}, StringSplitOptions.RemoveEmptyEntries);
				if (array.Length != 0)
				{
					foreach (string text in array)
					{
						int.TryParse(text, out int result);
						listTalkType.Add(result);
					}
				}
			}
			if (PublicClass.chatkinds.Length > 0)
			{
				// Each chat kind is "id,name" with a URL-encoded name; entries with fewer than two
				// parts are skipped, and when an id repeats the first name wins.
				string[] array = PublicClass.chatkinds.Split('|');
				if (array.Length != 0)
				{
					foreach (string text2 in array)
					{
						string[] array3 = text2.Split(new char[1]
						{
							','
						}, StringSplitOptions.RemoveEmptyEntries);
						if (array3.Length >= 2)
						{
							int.TryParse(array3[0], out int result2);
							string value = HttpUtility.UrlDecode(array3[1]);
							if (!dictionary.ContainsKey(result2))
							{
								dictionary.Add(result2, value);
							}
						}
					}
				}
			}
			// The payload is hand-built JSON such as
			// {"data":[{"id":"3","name":"...","type":"1"}]}, so its field values go in without
			// escaping.
			string arg = string.Join(",", dictionary.Select((KeyValuePair<int, string> p) => "{\"id\":\"" + p.Key + "\",\"name\":\"" + p.Value + "\", \"type\":\"" + ((listTalkType.Contains(p.Key)) ? "1" : "0") + "\"}"));
			string arg2 = "{\"data\":[" + arg + "]}";
			// If the frame is absent nothing is sent and the page gets no reply.
			if (base.Chromium.Browser.GetFrame("main-iframe") != null)
			{
				base.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindTalkType(" + arg2 + ")");
			}
		}

		/// <summary>
		/// Stores the page's first argument as the saved talk-type list, or an empty string when no
		/// argument is passed. Settings are saved before SaveAnalysisConfig runs for the current
		/// PublicClass.websiteid.
		/// </summary>
		private void EditChatTalkType(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string text = "";
			if (e.Arguments.Length != 0)
			{
				text = ((object)e.Arguments[0]).ToString();
			}
			Settings.Default.ChatTalkType = text;
			Settings.Default.Save();
			PublicClass.SaveAnalysisConfig(PublicClass.websiteid);
		}

		/// <summary>
		/// Sends the column picker for the integrated report. IntegrateColumn holds two groups
		/// split by the group separator: the shown column numbers, then the selected talk-type ids,
		/// each split by the item separator. The reply carries the chat kinds as "data" and the
		/// shown columns as "fixed".
		/// </summary>
		private void GetIntegrateCustomerColumn(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			byte[] separatorBytes = new byte[1]
			{
				8
			};
			string itemSeparator = Encoding.UTF8.GetString(separatorBytes);
			separatorBytes = new byte[1]
			{
				27
			};
			string groupSeparator = Encoding.UTF8.GetString(separatorBytes);
			List<int> list = new List<int>();
			Dictionary<int, string> dictionary = new Dictionary<int, string>();
			List<int> listTalkType = new List<int>();
			if (!string.IsNullOrEmpty(Settings.Default.IntegrateColumn))
			{
				string[] array = Settings.Default.IntegrateColumn.Split(groupSeparator.ToCharArray());
				// A setting that is not empty but does not split into exactly two groups leaves
				// both lists empty; the default columns apply only when the setting is null or
				// empty.
				if (array.Length == 2)
				{
					string[] array2 = array[0].Split(itemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					string[] array3;
					foreach (string text in array2)
					{
						int result4;
						// Only numbers from 1 to 10 are kept, each once. For example, items 3, 1,
						// 3 and 12 give [3, 1], and 12 is dropped as out of range.
						if (int.TryParse(text, out result4) && result4 > 0 && result4 < 11 && !list.Contains(result4))
						{
							list.Add(result4);
						}
					}
					array3 = array[1].Split(itemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					if (array3.Length != 0)
					{
						foreach (string text2 in array3)
						{
							int.TryParse(text2, out int result5);
							listTalkType.Add(result5);
						}
					}
				}
			}
			else
			{
				// With nothing saved, columns 1 through 10 are all shown and no talk type is
				// selected.
				list.Add(1);
				list.Add(2);
				list.Add(3);
				list.Add(4);
				list.Add(5);
				list.Add(6);
				list.Add(7);
				list.Add(8);
				list.Add(9);
				list.Add(10);
			}
			if (PublicClass.chatkinds.Length > 0)
			{
				string[] array = PublicClass.chatkinds.Split('|');
				if (array.Length != 0)
				{
					foreach (string text3 in array)
					{
						string[] array3 = text3.Split(new char[1]
						{
							','
						}, StringSplitOptions.RemoveEmptyEntries);
						if (array3.Length >= 2)
						{
							int.TryParse(array3[0], out int result6);
							string value = HttpUtility.UrlDecode(array3[1]);
							if (!dictionary.ContainsKey(result6))
							{
								dictionary.Add(result6, value);
							}
						}
					}
				}
			}
			string arg = string.Join(",", dictionary.Select((KeyValuePair<int, string> p) => "{\"id\":\"" + p.Key + "\",\"name\":\"" + p.Value + "\", \"type\":\"" + ((listTalkType.Contains(p.Key)) ? "1" : "0") + "\"}"));
			// "fixed" lists the column numbers in ascending order as quoted strings, so [3, 1] is
			// sent as ["1","3"].
			string arg2 = "{\"data\":[" + arg + "], \"fixed\":[" + string.Join(",", from p in list.OrderBy((int p) => p)
			 select "\"" + p + "\"") + "]}";
			if (base.Chromium.Browser.GetFrame("main-iframe") != null)
			{
				base.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindIntegrateCustomer(" + arg2 + ")");
			}
		}

		/// <summary>
		/// Stores the page's first argument verbatim as IntegrateColumn, so the page must send the
		/// same two-group, separator-delimited format that GetIntegrateCustomerColumn parses.
		/// </summary>
		private void EditIntegrateCustomerColumn(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string text = "";
			if (e.Arguments.Length != 0)
			{
				text = ((object)e.Arguments[0]).ToString();
			}
			Settings.Default.IntegrateColumn = text;
			Settings.Default.Save();
			PublicClass.SaveAnalysisConfig(PublicClass.websiteid);
		}

		/// <summary>
		/// Works like the integrated-report picker but reads KeywordColumn and answers through
		/// BindKeywordCustomer.
		/// </summary>
		private void GetKeywordCustomerColumn(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			byte[] separatorBytes = new byte[1]
			{
				8
			};
			string itemSeparator = Encoding.UTF8.GetString(separatorBytes);
			separatorBytes = new byte[1]
			{
				27
			};
			string groupSeparator = Encoding.UTF8.GetString(separatorBytes);
			List<int> list = new List<int>();
			Dictionary<int, string> dictionary = new Dictionary<int, string>();
			List<int> listTalkType = new List<int>();
			if (!string.IsNullOrEmpty(Settings.Default.KeywordColumn))
			{
				string[] array = Settings.Default.KeywordColumn.Split(groupSeparator.ToCharArray());
				if (array.Length == 2)
				{
					string[] array2 = array[0].Split(itemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					string[] array3;
					foreach (string text in array2)
					{
						int result4;
						// Saved column numbers from 1 to 16 are accepted here, while the default
						// for an empty setting below still covers only 1 through 10.
						if (int.TryParse(text, out result4) && result4 > 0 && result4 < 17 && !list.Contains(result4))
						{
							list.Add(result4);
						}
					}
					array3 = array[1].Split(itemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					if (array3.Length != 0)
					{
						foreach (string text2 in array3)
						{
							int.TryParse(text2, out int result5);
							listTalkType.Add(result5);
						}
					}
				}
			}
			else
			{
				list.Add(1);
				list.Add(2);
				list.Add(3);
				list.Add(4);
				list.Add(5);
				list.Add(6);
				list.Add(7);
				list.Add(8);
				list.Add(9);
				list.Add(10);
			}
			if (PublicClass.chatkinds.Length > 0)
			{
				string[] array = PublicClass.chatkinds.Split('|');
				if (array.Length != 0)
				{
					foreach (string text3 in array)
					{
						string[] array3 = text3.Split(new char[1]
						{
							','
						}, StringSplitOptions.RemoveEmptyEntries);
						if (array3.Length >= 2)
						{
							int.TryParse(array3[0], out int result6);
							string value = HttpUtility.UrlDecode(array3[1]);
							if (!dictionary.ContainsKey(result6))
							{
								dictionary.Add(result6, value);
							}
						}
					}
				}
			}
			string arg = string.Join(",", dictionary.Select((KeyValuePair<int, string> p) => "{\"id\":\"" + p.Key + "\",\"name\":\"" + p.Value + "\", \"type\":\"" + ((listTalkType.Contains(p.Key)) ? "1" : "0") + "\"}"));
			string arg2 = "{\"data\":[" + arg + "], \"fixed\":[" + string.Join(",", from p in list.OrderBy((int p) => p)
			 select "\"" + p + "\"") + "]}";
			if (base.Chromium.Browser.GetFrame("main-iframe") != null)
			{
				base.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindKeywordCustomer(" + arg2 + ")");
			}
		}

		/// <summary>
		/// Stores the page's first argument verbatim as KeywordColumn, then persists settings and
		/// the analysis config in the same order as the other Edit handlers.
		/// </summary>
		private void EditKeywordCustomerColumn(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string text = "";
			if (e.Arguments.Length != 0)
			{
				text = ((object)e.Arguments[0]).ToString();
			}
			Settings.Default.KeywordColumn = text;
			Settings.Default.Save();
			PublicClass.SaveAnalysisConfig(PublicClass.websiteid);
		}

		/// <summary>
		/// Sends the picker for the quality score columns. Each of the thirteen score fields
		/// becomes an entry, keyed by its data column name with its display label, and marked type
		/// "1" when it is shown.
		/// </summary>
		private void GetBaiduQualityShowColumn(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("service_score", "客服服务评价评分");
			dictionary.Add("quality_score", "会话质检评分");
			dictionary.Add("aver_time_score", "平均响应时长得分");
			dictionary.Add("first_time_score", "首次响应时长得分");
			dictionary.Add("max_time_score", "最大响应时长得分");
			dictionary.Add("lose_num_score", "漏跟进行为得分");
			dictionary.Add("service_bad_score", "客服态度恶劣行为得分");
			dictionary.Add("service_negative_score", "客服服务消极行为得分");
			dictionary.Add("service_satisfied_score", "用户表示满意得分");
			dictionary.Add("reply_duplicate_score", "客服重复发送内容得分");
			dictionary.Add("reply_more_contact_score", "重复要求留联频次得分");
			dictionary.Add("reply_invalid_score", "答非所问行为得分");
			dictionary.Add("reply_satisfied_score", "优质回复次数得分");
			List<string> listShowColumn = new List<string>();
			// BaiduShowColumn is a "|"-separated list of field keys; keys are taken as they are,
			// without being checked against the field table.
			if (!string.IsNullOrEmpty(Settings.Default.BaiduShowColumn))
			{
				string[] array = Settings.Default.BaiduShowColumn.Split(new char[1]
				{
					'|'
				}, StringSplitOptions.RemoveEmptyEntries);
				if (array.Length != 0)
				{
					foreach (string item in array)
					{
						listShowColumn.Add(item);
					}
				}
			}
			// When nothing is saved, or the saved list has no entries, every field is treated as
			// shown.
			if (listShowColumn.Count == 0)
			{
				foreach (KeyValuePair<string, string> item2 in dictionary)
				{
					listShowColumn.Add(item2.Key);
				}
			}
			string arg = string.Join(",", dictionary.Select((KeyValuePair<string, string> p) => "{\"id\":\"" + p.Key + "\",\"name\":\"" + p.Value + "\", \"type\":\"" + ((listShowColumn.Contains(p.Key)) ? "1" : "0") + "\"}"));
			string arg2 = "{\"data\":[" + arg + "]}";
			if (base.Chromium.Browser.GetFrame("main-iframe") != null)
			{
				base.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BindBDShowColumn(" + arg2 + ")");
			}
		}
	}
}
