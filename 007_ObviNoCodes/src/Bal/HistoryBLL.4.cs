/*
 * Serves callbacks from the embedded Chromium page and builds the chat-history HTML. SetChatType
 * and ExportHistory each read the page's first string argument and quit if it is missing or empty.
 * They then move the slow work (SetParaResult, Export_GetExcel) onto thread-pool tasks so the V8
 * handler returns at once. SetChatDetailMsg turns a sequence of message rows into one concatenated
 * HTML fragment. ExportHistory asks for a target file on the calling thread before any background
 * work starts, and reports cancellation or failure back to the page through pForm's browser frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Chromium.Remote;
using Chromium.Remote.Event;

using IO = System.IO;

using ObviNo.Codes.Common;
using ObviNo.Codes.Model;

using Net.HtmlUI;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.Util;

using System.Data;
using System.Web;
using System.Threading.Tasks;
using static DorreBex.Code.BelnoRix;
using BelnoRix = DorreBex.Code.BelnoRix;
using static ObviNo.Codes.Pool.PoolWeChatItem;

namespace ObviNo.Codes.Bal
{
	partial class HistoryBLL : JSObject
    {
		/// <summary>
		/// The argument is copied into a local first, so the lambda captures only that string.
		/// SetParaResult's result and any exception it throws are not awaited here.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void SetChatType(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (e.Arguments.Length == 0 || BelnoRix.IsEmpty((string)e.Arguments[0].StringValue))
			{
				return;
			}
			string para = (string)e.Arguments[0].StringValue;
			Task.Factory.StartNew(() => SetParaResult(para));
		}

		/// <summary>
		/// Rows are grouped by the value of the StringTable.Get(13102) column and then by the
		/// StringTable.Get(1468) column, and each case appends its own markup. Rows matching no
		/// case add nothing. An empty sequence returns "".
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private string SetChatDetailMsg(IEnumerable<DataRow> dataRow, string nickname)
		{
			string text = "";
			// The nickname is HTML-encoded once, so every row in the first group shares the same
			// encoded name. The text3 and text2 values are appended without this encoding.
			nickname = HttpUtility.HtmlEncode(nickname);
			try
			{
				foreach (DataRow dataRow2 in dataRow)
				{
					// Decoding runs before the replace, so URL-encoded occurrences of
					// WechatServerUrlMoni are also swapped for WechatServerUrl. Tags are stripped
					// last, from the decoded text.
					string text2 = WXFaceHelper.RemoveHtmlTag(HttpUtility.UrlDecode(dataRow2[StringTable.Get(13084)].ToObjectString()).Replace(AsApplication.WechatServerUrlMoni, AsApplication.WechatServerUrl));
					string text3 = dataRow2[StringTable.Get(32876)].ToObjectString();
					// The first group accepts either of two values in the StringTable.Get(13102)
					// column and labels its rows with the caller's nickname.
					if (string.Equals(BelnoRix.ToObjectString(dataRow2[StringTable.Get(13102)]), StringTable.Get(21824)) || string.Equals(BelnoRix.ToObjectString(dataRow2[StringTable.Get(13102)]), StringTable.Get(39050)))
					{
						string text4 = BelnoRix.ToObjectString(dataRow2[StringTable.Get(1468)]);
						if (text4 == StringTable.Get(39056))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + nickname + text3 + "</div></td><td class=\"tdxxx\"><div width=\"100%\">" + text2 + "</div></td>";
						}
						else if (text4 == StringTable.Get(39066))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + nickname + text3 + StringTable.Get(39166);
						}
						else if (text4 == StringTable.Get(39076))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + nickname + text3 + StringTable.Get(39188) + text2 + "</div></td>";
						}
						else if (text4 == StringTable.Get(39086))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + nickname + text3 + StringTable.Get(39208);
						}
						else if (text4 == StringTable.Get(39096))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + nickname + text3 + StringTable.Get(39230) + text2 + StringTable.Get(39256);
						}
						else if (text4 == StringTable.Get(39106))
						{
							// JObject.Parse throws if text2 is not JSON. The catch below then
							// stops the whole loop, so later rows are dropped.
							JObject jobject = JObject.Parse(text2);
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + nickname + text3 + StringTable.Get(39264) + BelnoRix.ToObjectString(jobject[StringTable.Get(24534)]) + StringTable.Get(39256);
						}
						else if (text4 == StringTable.Get(39116))
						{
							// This value and the next one produce identical markup.
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + nickname + text3 + StringTable.Get(39286);
						}
						else if (text4 == StringTable.Get(39136))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + nickname + text3 + StringTable.Get(39286);
						}
					}
					else if (dataRow2[StringTable.Get(13102)].ToString() == StringTable.Get(33850))
					{
						string text5 = BelnoRix.ToObjectString(dataRow2[StringTable.Get(1468)]);
						// Unlike the first group, the name here comes from each row's own
						// StringTable.Get(13050) column and is encoded per row.
						string senderName = HttpUtility.HtmlEncode(BelnoRix.ToObjectString(dataRow2[StringTable.Get(13050)]));
						if (text5 == StringTable.Get(39056))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + senderName + text3 + "</div></td><td class=\"tdxxx\"><div width=\"100%\">" + text2 + "</div></td>";
						}
						else if (text5 == StringTable.Get(39066))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + senderName + text3 + StringTable.Get(39166);
						}
						else if (text5 == StringTable.Get(39076))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + senderName + text3 + StringTable.Get(39188) + text2 + "</div></td>";
						}
						else if (text5 == StringTable.Get(39086))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + senderName + text3 + StringTable.Get(39208);
						}
						else if (text5 == StringTable.Get(39308))
						{
							text = text + "<tr><td class=\"tdxxx\" width=\"19%\"><div width=\"100%\">" + senderName + text3 + StringTable.Get(39318);
						}
						else
						{
							// Any other value appends the cleaned body alone, with no surrounding
							// cell markup.
							text += text2;
						}
					}
					else if (dataRow2[StringTable.Get(13102)].ToString() == StringTable.Get(39340))
					{
						// Only one value of the StringTable.Get(1468) column emits anything here.
						// Rows with other values are skipped silently.
						if (string.Equals(BelnoRix.ToObjectString(dataRow2[StringTable.Get(1468)]), StringTable.Get(1520)))
						{
							text = text + StringTable.Get(39346) + text3 + "</div></td><td class=\"tdxxx\"><div width=\"100%\">" + text2 + "</div></td>";
						}
					}
					else
					{
						// In this fallback group, the leading cell markup comes from StringTable
						// entries rather than from a sender name.
						string text6 = BelnoRix.ToObjectString(dataRow2[StringTable.Get(1468)]);
						if (text6 == StringTable.Get(39056))
						{
							text = text + StringTable.Get(39400) + text3 + "</div></td><td class=\"tdxxx\"><div width=\"100%\">" + text2 + "</div></td>";
						}
						else if (text6 == StringTable.Get(39096))
						{
							text = text + StringTable.Get(39418) + text3 + "</div></td><td class=\"tdxxx\"><div width=\"100%\">" + text2 + "</div></td>";
						}
						else if (text6 == StringTable.Get(39066))
						{
							text = text + StringTable.Get(39400) + text3 + StringTable.Get(39440);
						}
						else if (text6 == StringTable.Get(39076))
						{
							text = text + StringTable.Get(39460) + text3 + "</div></td><td class=\"tdxxx\"><div width=\"100%\">" + text2 + "</div></td>";
						}
						else if (text6 == StringTable.Get(39308))
						{
							text = text + StringTable.Get(39460) + text3 + StringTable.Get(39318);
						}
						else if (text6 == StringTable.Get(39360))
						{
							text = text + StringTable.Get(39482) + text3 + StringTable.Get(39496);
						}
						else if (text6 == StringTable.Get(39370))
						{
							text = text + StringTable.Get(39482) + text3 + StringTable.Get(39516);
						}
						else if (text6 == StringTable.Get(39380))
						{
							text = text + StringTable.Get(39482) + text3 + StringTable.Get(39540);
						}
						else if (text6 == StringTable.Get(39390))
						{
							text = text + StringTable.Get(39482) + text3 + StringTable.Get(39558);
						}
						else if (text6 != StringTable.Get(39086))
						{
							text = text + text2 + "</div></td>";
						}
					}
				}
			}
			catch (Exception ex)
			{
				// After logging, the fragment built up to the failing row is still returned, so
				// callers get partial HTML rather than an exception.
				ErrorLog.AddErrorLog(ex, StringTable.Get(39578));
			}
			return text;
		}

		/// <summary>
		/// The modal SaveFileDialog runs on the calling thread. Only after OK is the workbook
		/// export moved to a background task that gets both the page argument and the chosen path.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void ExportHistory(object sender, CfrV8HandlerExecuteEventArgs e)
        {
			if (e.Arguments.Length == 0 || BelnoRix.IsEmpty((string)e.Arguments[0].StringValue))
			{
				return;
			}
			string para = (string)e.Arguments[0].StringValue;
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = StringTable.Get(39632);
			saveFileDialog.Title = StringTable.Get(39648);
			// SiteID fills placeholder {0} and the current local time fills {1} of the format
			// string from StringTable.Get(39674).
			saveFileDialog.FileName = string.Format(StringTable.Get(39674), PublicData.SiteID, DateTime.Now);
			string exportFileName = "";
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				exportFileName = saveFileDialog.FileName;
			}
			else
			{
				// a cancelled dialog ends here (the export used to run on with no file name)
				pForm.Chromium.Browser.GetFrame(StringTable.Get(274)).ExecuteJavaScript(StringTable.Get(39754));
				return;
			}
			// This try guards only the scheduling of the task. Exceptions thrown inside
			// Export_GetExcel occur on the task and never reach this catch.
			try
			{
				Task.Factory.StartNew(() => Export_GetExcel(para, exportFileName));
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, StringTable.Get(29928));
				// The same script used on the cancel path runs here, so the page gets the same
				// signal whether the user cancelled or scheduling failed.
				pForm.Chromium.Browser.GetFrame(StringTable.Get(274)).ExecuteJavaScript(StringTable.Get(39754));
			}
		}
    }
}
