/*
 * Gives the report form a set of internal static one-step helpers, each of which forwards a single
 * call, cast or member access to its arguments. Six of them pass fetch-and-save requests for day
 * and hour ranges straight on to FluxData, ChatData and ColligateData. Others read and write
 * fields of report rows, DynamicCol entries and Properties.Settings, or wrap NPOI workbook, sheet,
 * row, cell, style and font calls. The rest cover StringBuilder, string, form, control and
 * BackgroundWorker members. No member keeps state of its own, and behaviour on null or bad input
 * is whatever the wrapped call does.
 */
using CymeRia.Code;
using CymeRia.Code.ReportData;
using CymeRia.Code.ReportModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CymeRia
{
    public partial class frmLRReport : Net.HtmlUI.HtmlUIForm
    {
        /// <summary>
        /// Passes all four arguments unchanged to FluxData; the hour variant and the Chat and
        /// Colligate pairs below follow the same pattern.
        /// </summary>
        internal static void GetAndSaveFluxDay(string keyword, DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            Code.ReportData.FluxData.GetAndSaveFluxDay(keyword, fromTime, toTime, worker);
        }

        internal static void GetAndSaveFluxHour(string keyword, DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            Code.ReportData.FluxData.GetAndSaveFluxHour(keyword, fromTime, toTime, worker);
        }

        /// <summary>
        /// The result is negative when right is later, e.g. 3 Jan minus 1 Jan gives 2 days, while
        /// the reverse gives minus 2 days.
        /// </summary>
        internal static TimeSpan SubtractDates(DateTime left, DateTime right)
        {
            return left - right;
        }

        internal static void GetAndSaveChatDay(string keyword, DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            Code.ReportData.ChatData.GetAndSaveChatDay(keyword, fromTime, toTime, worker);
        }

        internal static void GetAndSaveChatHour(string keyword, DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            Code.ReportData.ChatData.GetAndSaveChatHour(keyword, fromTime, toTime, worker);
        }

        internal static void GetAndSaveColligateDay(string keyword, DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            Code.ReportData.ColligateData.GetAndSaveColligateDay(keyword, fromTime, toTime, worker);
        }

        internal static void GetAndSaveColligateHour(string keyword, DateTime fromTime, DateTime toTime, BackgroundWorker worker)
        {
            Code.ReportData.ColligateData.GetAndSaveColligateHour(keyword, fromTime, toTime, worker);
        }

        /// <summary>
        /// A null list throws NullReferenceException rather than returning zero; the same holds for
        /// every Count helper here.
        /// </summary>
        internal static int GetFluxDateCount(List<FluxDate> list) { return list.Count; }

        internal static DateTime GetFluxDateDaytime(FluxDate item) { return item.daytime; }

        /// <summary>
        /// Writes the field directly, with no check that the value lies in the report's time range.
        /// </summary>
        internal static void SetFluxDateDaytime(FluxDate item, DateTime value) { item.daytime = value; }

        /// <summary>
        /// Each Flux setter stores the value as given, so negative or out-of-range counts are kept
        /// unchanged.
        /// </summary>
        internal static void SetFluxVc(Flux item, int value) { item.vc = value; }

        internal static void SetFluxUv(Flux item, int value) { item.uv = value; }

        internal static void SetFluxIp(Flux item, int value) { item.ip = value; }

        internal static void SetFluxPv(Flux item, int value) { item.pv = value; }

        internal static void SetFluxBr(Flux item, int value) { item.br = value; }

        internal static void SetFluxStay(Flux item, int value) { item.stay = value; }

        internal static int GetChatDateCount(List<ChatDate> list) { return list.Count; }

        internal static DateTime GetChatDateDaytime(ChatDate item) { return item.daytime; }

        internal static void SetChatDateDaytime(ChatDate item, DateTime value) { item.daytime = value; }

        /// <summary>
        /// The Chat setters, like the Colligate ones below, assign one field each without
        /// validation.
        /// </summary>
        internal static void SetChatVc(Chat item, int value) { item.vc = value; }

        internal static void SetChatCc(Chat item, int value) { item.cc = value; }

        internal static void SetChatGcc(Chat item, int value) { item.gcc = value; }

        internal static void SetChatBcc(Chat item, int value) { item.bcc = value; }

        internal static void SetChatEcc(Chat item, int value) { item.ecc = value; }

        internal static void SetChatVnm(Chat item, int value) { item.vnm = value; }

        internal static void SetChatSnm(Chat item, int value) { item.snm = value; }

        internal static void SetChatSna(Chat item, int value) { item.sna = value; }

        internal static int GetColligateDateCount(List<ColligateDate> list) { return list.Count; }

        internal static DateTime GetColligateDateDaytime(ColligateDate item) { return item.daytime; }

        internal static void SetColligateDateDaytime(ColligateDate item, DateTime value) { item.daytime = value; }

        internal static void SetColligateVc(Colligate item, int value) { item.vc = value; }

        internal static void SetColligateUv(Colligate item, int value) { item.uv = value; }

        internal static void SetColligatePv(Colligate item, int value) { item.pv = value; }

        internal static void SetColligateRc(Colligate item, int value) { item.rc = value; }

        internal static void SetColligateIc(Colligate item, int value) { item.ic = value; }

        internal static void SetColligateEc(Colligate item, int value) { item.ec = value; }

        /// <summary>
        /// Turns a handle from a typeof expression back into its Type.
        /// </summary>
        internal static Type TypeFromHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        /// <summary>
        /// Returns the enum's values as an array typed as object, meant to feed GetArrayEnumerator.
        /// </summary>
        internal static object GetEnumValues(Type enumType)
        {
            return Enum.GetValues(enumType);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the object is not an array; the result must be
        /// cast to IEnumerator before the two helpers below can use it.
        /// </summary>
        internal static object GetArrayEnumerator(object array) { return ((Array)array).GetEnumerator(); }

        /// <summary>
        /// Only valid after MoveEnumeratorNext has returned true; reading Current on an array
        /// enumerator before that, or after it returns false, throws InvalidOperationException.
        /// </summary>
        internal static object GetEnumeratorCurrent(IEnumerator enumerator) { return enumerator.Current; }

        internal static bool MoveEnumeratorNext(IEnumerator enumerator) { return enumerator.MoveNext(); }

        internal static int GetDynamicColCount(List<DynamicCol> list) { return list.Count; }

        internal static void SetDynamicColKey(DynamicCol item, int value) { item.ColumnKey = value; }

        internal static void SetDynamicColName(DynamicCol item, string value) { item.ColumnName = value; }

        internal static string GetExceptionMessage(Exception ex) { return ex.Message; }

        /// <summary>
        /// Hands back the stored setting typed as object, so callers must cast it to the type the
        /// setting holds.
        /// </summary>
        internal static object GetDynamicCols(Properties.Settings settings) { return settings.DynamicCols; }

        internal static string UrlEncode(string text)
        {
            return PublicClass.UrlEncode(text);
        }

        /// <summary>
        /// Yields the chosen file's name and extension without its directory path.
        /// </summary>
        internal static string GetSafeFileName(OpenFileDialog dialog) { return dialog.SafeFileName; }

        internal static void DisposeComponent(Component component) { component.Dispose(); }

        internal static object GetTempTypeName(SeniorKeywordData.TempTypeAttribute attribute) { return attribute.Name; }

        /// <summary>
        /// Returns the same builder it was given, so calls can be chained.
        /// </summary>
        internal static StringBuilder AppendText(StringBuilder builder, string text) { return builder.Append(text); }

        internal static int GetBuilderLength(StringBuilder builder) { return builder.Length; }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when startIndex plus length exceeds the length; for a
        /// builder holding "a,b," (length 4), RemoveFromBuilder(b, 4 - 1, 1) leaves "a,b".
        /// </summary>
        internal static StringBuilder RemoveFromBuilder(StringBuilder builder, int startIndex, int length) { return builder.Remove(startIndex, length); }

        /// <summary>
        /// On .NET Framework this runs the action on a thread-pool thread and then calls callback;
        /// on .NET Core and later, delegate BeginInvoke throws PlatformNotSupportedException.
        /// </summary>
        internal static IAsyncResult BeginInvokeAction(Action action, AsyncCallback callback, object state) { return action.BeginInvoke(callback, state); }

        /// <summary>
        /// With RemoveEmptyEntries, "a,,b" split on ',' gives two pieces, "a" and "b"; with None it
        /// gives three, including an empty one.
        /// </summary>
        internal static string[] SplitText(string text, char[] separator, StringSplitOptions options) { return text.Split(separator, options); }

        internal static Type GetObjectType(object value) { return value.GetType(); }

        internal static FormWindowState GetWindowState(Form form) { return form.WindowState; }

        internal static void SetWindowState(Form form, FormWindowState state) { form.WindowState = state; }

        internal static void BringControlToFront(Control control) { control.BringToFront(); }

        internal static void ActivateForm(Form form) { form.Activate(); }

        internal static void CloseForm(Form form) { form.Close(); }

        internal static string TrimText(string text) { return text.Trim(); }

        internal static char[] ToCharArray(string text) { return text.ToCharArray(); }

        /// <summary>
        /// Sheet names must be unique within a workbook, so pairing this with GetSheet avoids
        /// creating the same name twice.
        /// </summary>
        internal static ISheet CreateSheet(IWorkbook workbook, string name) { return workbook.CreateSheet(name); }

        /// <summary>
        /// Returns null when no sheet has that name.
        /// </summary>
        internal static ISheet GetSheet(IWorkbook workbook, string name) { return workbook.GetSheet(name); }

        internal static int GetStringListCount(List<string> list) { return list.Count; }

        /// <summary>
        /// Throws when the code page is unknown or not available on the running platform.
        /// </summary>
        internal static Encoding GetEncoding(int codepage)
        {
            return Encoding.GetEncoding(codepage);
        }

        internal static IRow CreateRow(ISheet sheet, int rowIndex) { return sheet.CreateRow(rowIndex); }

        /// <summary>
        /// Height is in points, not pixels.
        /// </summary>
        internal static void SetRowHeight(IRow row, float height) { row.HeightInPoints = height; }

        internal static ICell CreateCell(IRow row, int column) { return row.CreateCell(column); }

        internal static void SetCellValue(ICell cell, string value) { cell.SetCellValue(value); }

        /// <summary>
        /// A style belongs to the whole workbook and applies to every cell it is assigned to, so
        /// later changes to it show on all of those cells.
        /// </summary>
        internal static ICellStyle CreateCellStyle(IWorkbook workbook) { return workbook.CreateCellStyle(); }

        internal static void SetAlignment(ICellStyle style, NPOI.SS.UserModel.HorizontalAlignment alignment) { style.Alignment = alignment; }

        internal static void SetVerticalAlignment(ICellStyle style, NPOI.SS.UserModel.VerticalAlignment alignment) { style.VerticalAlignment = alignment; }

        internal static void SetBorderBottom(ICellStyle style, NPOI.SS.UserModel.BorderStyle border) { style.BorderBottom = border; }

        internal static void SetBorderLeft(ICellStyle style, NPOI.SS.UserModel.BorderStyle border) { style.BorderLeft = border; }

        internal static void SetBorderRight(ICellStyle style, NPOI.SS.UserModel.BorderStyle border) { style.BorderRight = border; }

        internal static void SetBorderTop(ICellStyle style, NPOI.SS.UserModel.BorderStyle border) { style.BorderTop = border; }

        internal static IFont CreateFont(IWorkbook workbook) { return workbook.CreateFont(); }

        internal static void SetFontHeight(IFont font, short height) { font.FontHeightInPoints = height; }

        internal static void SetFontBoldweight(IFont font, short weight) { font.Boldweight = weight; }

        internal static void SetFontName(IFont font, string name) { font.FontName = name; }

        /// <summary>
        /// The font takes effect on every cell that uses this style.
        /// </summary>
        internal static void SetStyleFont(ICellStyle style, IFont font) { style.SetFont(font); }

        /// <summary>
        /// Returns null for a cell that was never created in the row.
        /// </summary>
        internal static ICell GetCell(IRow row, int column) { return row.GetCell(column); }

        internal static void SetCellStyle(ICell cell, ICellStyle style) { cell.CellStyle = style; }

        /// <summary>
        /// The returned number is the index of the new merged region within the sheet.
        /// </summary>
        internal static int AddMergedRegion(ISheet sheet, CellRangeAddress region) { return sheet.AddMergedRegion(region); }

        /// <summary>
        /// Width is measured in 1/256 of a character, so 20 characters is 20 * 256 = 5120.
        /// </summary>
        internal static void SetColumnWidth(ISheet sheet, int column, int width) { sheet.SetColumnWidth(column, width); }

        internal static int GetRowListCount(List<List<string>> rows) { return rows.Count; }

        /// <summary>
        /// Writes the whole workbook to the stream in its file format.
        /// </summary>
        internal static void WriteWorkbook(IWorkbook workbook, Stream stream) { workbook.Write(stream); }

        /// <summary>
        /// ToArray copies the stream's full contents no matter where its position is.
        /// </summary>
        internal static byte[] StreamToArray(MemoryStream stream) { return stream.ToArray(); }

        /// <summary>
        /// Throws FormatException when the text is not valid Base64.
        /// </summary>
        internal static byte[] FromBase64(string text)
        {
            return Convert.FromBase64String(text);
        }

        internal static string GetChatTalkType(Properties.Settings settings) { return settings.ChatTalkType; }

        /// <summary>
        /// Assigning changes only the in-memory setting until Settings.Save is called.
        /// </summary>
        internal static void SetChatTalkType(Properties.Settings settings, string value) { settings.ChatTalkType = value; }

        internal static string GetIntegrateColumn(Properties.Settings settings) { return settings.IntegrateColumn; }

        internal static void SetIntegrateColumn(Properties.Settings settings, string value) { settings.IntegrateColumn = value; }

        internal static string GetKeywordColumn(Properties.Settings settings) { return settings.KeywordColumn; }

        internal static void SetKeywordColumn(Properties.Settings settings, string value) { settings.KeywordColumn = value; }

        /// <summary>
        /// On .NET Framework this is the system's ANSI code page; on .NET Core and later it is
        /// UTF-8.
        /// </summary>
        internal static Encoding GetDefaultEncoding()
        {
            return Encoding.Default;
        }

        internal static IntPtr ToIntPtr(int value)
        {
            return (IntPtr)value;
        }

        /// <summary>
        /// Every int converts to double exactly, so no rounding occurs.
        /// </summary>
        internal static double ToDouble(int value)
        {
            return Convert.ToDouble(value);
        }

        /// <summary>
        /// The format may use {0} to {2}; a placeholder such as {3} throws FormatException.
        /// </summary>
        internal static string FormatText(string format, object arg0, object arg1, object arg2)
        {
            return string.Format(format, arg0, arg1, arg2);
        }

        internal static void DisposeForm(frmLRReport form, bool disposing) { form.Dispose(disposing); }

        /// <summary>
        /// Layout stays suspended until a matching ResumeLayout call on the same control.
        /// </summary>
        internal static void SuspendControlLayout(Control control) { control.SuspendLayout(); }

        /// <summary>
        /// Without this set to true, a CancelAsync call on the worker throws
        /// InvalidOperationException.
        /// </summary>
        internal static void SetWorkerSupportsCancellation(BackgroundWorker worker, bool value) { worker.WorkerSupportsCancellation = value; }

        /// <summary>
        /// Handlers must be attached before RunWorkerAsync, because DoWork is raised once per run.
        /// </summary>
        internal static void AddDoWork(BackgroundWorker worker, DoWorkEventHandler handler) { worker.DoWork += handler; }

        internal static void AddRunWorkerCompleted(BackgroundWorker worker, RunWorkerCompletedEventHandler handler) { worker.RunWorkerCompleted += handler; }

        /// <summary>
        /// AutoScaleDimensions is the size the form was designed at, and AutoScaleMode decides
        /// whether scaling follows font or DPI.
        /// </summary>
        internal static void SetAutoScaleDimensions(ContainerControl control, SizeF dimensions) { control.AutoScaleDimensions = dimensions; }

        internal static void SetAutoScaleMode(ContainerControl control, AutoScaleMode mode) { control.AutoScaleMode = mode; }
    }
}
