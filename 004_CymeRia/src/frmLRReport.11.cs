/*
 * Static pass-through helpers for the report form, each forwarding its arguments unchanged to one
 * call and returning that call's result. Most take a report-data object, a date range and a
 * BackgroundWorker, grouped as Sync and Get pairs per data type; the rest wrap the clock, string
 * joining, worker state, event-argument results, file dialogs, streams, date parsing and process
 * launch. No fields are declared, so nothing is shared between calls. No argument is checked here,
 * so a null data object, worker, dialog or stream raises NullReferenceException at the forwarded
 * call.
 */
using System;
using Net.HtmlUI;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;
using CymeRia.Code;
using CymeRia.Code.ReportData;
using CymeRia.Code.ReportModel;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        /// <summary>
        /// nTempType is passed through as a plain number, and only the data object gives it
        /// meaning. The result comes back as object, so the caller must cast it to whatever
        /// GetSeniorKeywordData returns.
        /// </summary>
        internal static object QuerySeniorKeywordData(SeniorKeywordData data, string keyword, int nTempType, BackgroundWorker worker)
        {
            return data.GetSeniorKeywordData(keyword, nTempType, worker);
        }

        /// <summary>
        /// Joins with the + operator, so a null part counts as empty instead of throwing: ("a",
        /// null, "c") gives "ac".
        /// </summary>
        internal static string ConcatThree(string first, string second, string third)
        {
            return first + second + third;
        }

        /// <summary>
        /// Returns local wall-clock time with Kind Local, not UTC, so it changes when the machine
        /// clock or time zone changes.
        /// </summary>
        internal static DateTime GetNow()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Compares ticks strictly and ignores Kind. Equal times give false here and in IsEarlier,
        /// so IsLater(t, t) and IsEarlier(t, t) are both false, and a range check that must accept
        /// its endpoints needs a separate equality test.
        /// </summary>
        internal static bool IsLater(DateTime first, DateTime second)
        {
            return first > second;
        }

        /// <summary>
        /// Blocks the calling thread for the whole period; called from the UI thread, the form
        /// stops repainting until it returns. Zero only gives up the rest of the time slice, -1
        /// waits forever, and any other negative value throws ArgumentOutOfRangeException.
        /// </summary>
        internal static void SleepFor(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// Starts the FluxData pairs: each void Sync call and its matching Get call take the same
        /// range and worker. They are paired by name only, and nothing here forces Sync before Get
        /// or dtStart before dtEnd.
        /// </summary>
        internal static void SyncSourceVisitors(FluxData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncSourceVisitorsData(dtStart, dtEnd, worker);
        }

        /// <summary>
        /// The misspelled callee GetSourveVisitorsJSON is the data object's own member name and has
        /// to stay spelled that way; callers only see this wrapper's name.
        /// </summary>
        internal static object GetSourceVisitorsJson(FluxData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetSourveVisitorsJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncDomainVisitors(FluxData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncDomainVisitorsData(dtStart, dtEnd, worker);
        }

        internal static object GetDomainVisitorsJson(FluxData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetDomainVisitorsJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncAreaVisitors(FluxData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncAreaVisitorsData(dtStart, dtEnd, worker);
        }

        internal static object GetAreaVisitorsJson(FluxData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetAreaVisitorsJSON(dtStart, dtEnd, worker);
        }

        /// <summary>
        /// ChatData wrappers follow the same Sync-then-Get pattern as the FluxData ones, with chat
        /// sources, talk pages, areas and departments as the groupings.
        /// </summary>
        internal static void SyncSourceChat(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncSourceChatData(dtStart, dtEnd, worker);
        }

        internal static object GetSourceChatJson(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetSourceChatJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncTalkPageChat(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncTalkPageChatData(dtStart, dtEnd, worker);
        }

        internal static object GetTalkPageChatJson(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetTalkPageChatJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncAreaChat(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncAreaChatData(dtStart, dtEnd, worker);
        }

        internal static object GetAreaChatJson(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetAreaChatJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncDepartmentChat(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncDepartmentChatData(dtStart, dtEnd, worker);
        }

        internal static object GetDepartmentChatJson(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetDepartmentChatJSON(dtStart, dtEnd, worker);
        }

        /// <summary>
        /// AllOperatorData has one Sync call for chat data, read back by three separate getters
        /// (quality, evaluate, talk mark) over the same range.
        /// </summary>
        internal static void SyncOperatorChat(AllOperatorData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncOperatorChatData(dtStart, dtEnd, worker);
        }

        internal static object GetOperatorQualityJson(AllOperatorData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetOperatorQualityJSON(dtStart, dtEnd, worker);
        }

        internal static object GetOperatorEvaluateJson(AllOperatorData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetOperatorEvaluateJSON(dtStart, dtEnd, worker);
        }

        internal static object GetOperatorTalkMarkJson(AllOperatorData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetOperatorTalkMarkJSON(dtStart, dtEnd, worker);
        }

        /// <summary>
        /// The First and In pairs on AllOperatorData are separate from the chat sync above, each
        /// with its own Start call.
        /// </summary>
        internal static void SyncOperatorFirst(AllOperatorData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncOperatorFirstData(dtStart, dtEnd, worker);
        }

        internal static object GetOperatorFirstJson(AllOperatorData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetOperatorFirstJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncOperatorIn(AllOperatorData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncOperatorInData(dtStart, dtEnd, worker);
        }

        internal static object GetOperatorInJson(AllOperatorData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetOperatorInJSON(dtStart, dtEnd, worker);
        }

        /// <summary>
        /// ColligateData pairs cover source, domain, department and area, mirroring the split used
        /// by the FluxData and ChatData wrappers.
        /// </summary>
        internal static void SyncIntegratedSource(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncIntegratedSourceData(dtStart, dtEnd, worker);
        }

        internal static object GetIntegratedSourceJson(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetIntegratedSourceJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncIntegratedDomain(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncIntegratedDomainData(dtStart, dtEnd, worker);
        }

        internal static object GetIntegratedDomainJson(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetIntegratedDomainJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncIntegratedDepartment(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncIntegratedDepartmentData(dtStart, dtEnd, worker);
        }

        internal static object GetIntegratedDepartmentJson(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetIntegratedDepartmentJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncIntegratedArea(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncIntegratedAreaData(dtStart, dtEnd, worker);
        }

        internal static object GetIntegratedAreaJson(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetIntegratedAreaJSON(dtStart, dtEnd, worker);
        }

        /// <summary>
        /// Keyword analysis is synced by date range only; the filter strings and ordering arrive
        /// only when the JSON is fetched below.
        /// </summary>
        internal static void SyncKeywordAnalysis(KeywordData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncKeywordAnalysisData(dtStart, dtEnd, worker);
        }

        /// <summary>
        /// The three strings and nOrder/nOrderType are handed on in the same positions. Their
        /// meaning and allowed values are decided by KeywordData, not here.
        /// </summary>
        internal static object GetKeywordAnalysisJson(KeywordData data, DateTime dtStart, DateTime dtEnd, string first, string second, string third, int nOrder, int nOrderType, BackgroundWorker worker)
        {
            return data.GetKeywordAnalysisJSON(dtStart, dtEnd, first, second, third, nOrder, nOrderType, worker);
        }

        /// <summary>
        /// One Sync call serves two getters, GetFluxDayJson and GetFluxTimeJson, which read the
        /// same range. The chat, integrated and voice day/time groups below follow this shape.
        /// </summary>
        internal static void SyncFluxDayTime(FluxData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncFluxDayTimeData(dtStart, dtEnd, worker);
        }

        internal static object GetFluxDayJson(FluxData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetFluxDayJSON(dtStart, dtEnd, worker);
        }

        internal static object GetFluxTimeJson(FluxData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetFluxTimeJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncChatDayTime(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncChatDayTimeData(dtStart, dtEnd, worker);
        }

        internal static object GetChatDayJson(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetChatDayJSON(dtStart, dtEnd, worker);
        }

        internal static object GetChatTimeJson(ChatData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetChatTimeJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncIntegratedDayTime(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncIntegratedDayTimeData(dtStart, dtEnd, worker);
        }

        internal static object GetIntegratedDayJson(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetIntegratedDayJSON(dtStart, dtEnd, worker);
        }

        internal static object GetIntegratedTimeJson(ColligateData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetIntegratedTimeJSON(dtStart, dtEnd, worker);
        }

        /// <summary>
        /// VoiceData pairs repeat the day/time, source and domain pattern used for the other data
        /// types.
        /// </summary>
        internal static void SyncVoiceDayTime(VoiceData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncVoiceDayTimeData(dtStart, dtEnd, worker);
        }

        internal static object GetVoiceDayJson(VoiceData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetVoiceDayJSON(dtStart, dtEnd, worker);
        }

        internal static object GetVoiceTimeJson(VoiceData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetVoiceTimeJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncVoiceSource(VoiceData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncVoiceSourceData(dtStart, dtEnd, worker);
        }

        internal static object GetVoiceSourceJson(VoiceData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetVoiceSourceJSON(dtStart, dtEnd, worker);
        }

        internal static void SyncVoiceDomain(VoiceData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            data.StartSyncVoiceDomainData(dtStart, dtEnd, worker);
        }

        internal static object GetVoiceDomainJson(VoiceData data, DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            return data.GetVoiceDomainJSON(dtStart, dtEnd, worker);
        }

        /// <summary>
        /// Advanced queries skip the Sync step and go straight to GetAdvancedQueryData with three
        /// filter strings.
        /// </summary>
        internal static object QueryKeywordAdvanced(KeywordData data, DateTime dtStart, DateTime dtEnd, string first, string second, string third, BackgroundWorker worker)
        {
            return data.GetAdvancedQueryData(dtStart, dtEnd, first, second, third, worker);
        }

        /// <summary>
        /// Same null handling as ConcatThree: ("x", null, "y", "z") gives "xyz".
        /// </summary>
        internal static string ConcatFour(string first, string second, string third, string fourth)
        {
            return first + second + third + fourth;
        }

        /// <summary>
        /// This and the AllOperatorData overload below call a method of the same name on different
        /// types. The compiler picks which one from the static type of data.
        /// </summary>
        internal static object QueryOperatorFirstAdvanced(OperatorFirstData data, DateTime dtStart, DateTime dtEnd, string first, string second, string third, BackgroundWorker worker)
        {
            return data.GetAdvancedQueryData(dtStart, dtEnd, first, second, third, worker);
        }

        internal static object QueryAllOperatorAdvanced(AllOperatorData data, DateTime dtStart, DateTime dtEnd, string first, string second, string third, BackgroundWorker worker)
        {
            return data.GetAdvancedQueryData(dtStart, dtEnd, first, second, third, worker);
        }

        /// <summary>
        /// Takes two date ranges, One and Two, plus the same three filter strings, so the data
        /// object can contrast the two periods.
        /// </summary>
        internal static object CompareOperatorFirst(OperatorFirstData data, DateTime dtStartOne, DateTime dtEndOne, DateTime dtStartTwo, DateTime dtEndTwo, string first, string second, string third, BackgroundWorker worker)
        {
            return data.GetOperatorFirstContrast(dtStartOne, dtEndOne, dtStartTwo, dtEndTwo, first, second, third, worker);
        }

        internal static object CompareAllOperator(AllOperatorData data, DateTime dtStartOne, DateTime dtEndOne, DateTime dtStartTwo, DateTime dtEndTwo, string first, string second, string third, BackgroundWorker worker)
        {
            return data.GetAllOperatorContrast(dtStartOne, dtEndOne, dtStartTwo, dtEndTwo, first, second, third, worker);
        }

        /// <summary>
        /// Becomes true only after CancelAsync on a worker whose WorkerSupportsCancellation is set.
        /// Long-running work has to poll this value to stop early.
        /// </summary>
        internal static bool IsCancellationPending(BackgroundWorker worker)
        {
            return worker.CancellationPending;
        }

        /// <summary>
        /// The value stored here is what RunWorkerCompletedEventArgs.Result later returns in the
        /// completed handler, unless the work was cancelled or threw.
        /// </summary>
        internal static void SetWorkResult(DoWorkEventArgs args, object result)
        {
            args.Result = result;
        }

        /// <summary>
        /// Takes the base AsyncCompletedEventArgs, so RunWorkerCompletedEventArgs can be passed in.
        /// It is true when the DoWork handler set e.Cancel.
        /// </summary>
        internal static bool IsCancelled(AsyncCompletedEventArgs args)
        {
            return args.Cancelled;
        }

        /// <summary>
        /// Reading Result throws InvalidOperationException if the work was cancelled and
        /// TargetInvocationException if DoWork threw, so IsCancelled and Error need checking first.
        /// </summary>
        internal static object GetWorkResult(RunWorkerCompletedEventArgs args)
        {
            return args.Result;
        }

        /// <summary>
        /// The filter must be description|pattern pairs, for example "Excel|*.xls|All|*.*". An odd
        /// number of '|'-separated parts throws ArgumentException.
        /// </summary>
        internal static void SetDialogFilter(FileDialog dialog, string filter)
        {
            dialog.Filter = filter;
        }

        /// <summary>
        /// Presets the name shown in the dialog. After ShowDialogBox returns OK, GetDialogFileName
        /// reads back the path the user chose.
        /// </summary>
        internal static void SetDialogFileName(FileDialog dialog, string fileName)
        {
            dialog.FileName = fileName;
        }

        /// <summary>
        /// Modal: blocks until the user closes the dialog and returns OK on confirmation, usually
        /// Cancel otherwise.
        /// </summary>
        internal static DialogResult ShowDialogBox(CommonDialog dialog)
        {
            return dialog.ShowDialog();
        }

        internal static string GetDialogFileName(FileDialog dialog)
        {
            return dialog.FileName;
        }

        /// <summary>
        /// Writes count bytes starting at buffer[offset]. If offset + count runs past the buffer,
        /// ArgumentException is thrown and nothing is written.
        /// </summary>
        internal static void WriteToStream(Stream stream, byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }

        /// <summary>
        /// Pushes buffered bytes to the underlying store. Disposing the stream is still left to the
        /// caller.
        /// </summary>
        internal static void FlushStream(Stream stream)
        {
            stream.Flush();
        }

        /// <summary>
        /// Given a file path, Process.Start opens it with its associated program when shell
        /// execution is in effect. It may return null when no new process is started, so the result
        /// can be null.
        /// </summary>
        internal static Process StartProcess(string fileName)
        {
            return Process.Start(fileName);
        }

        /// <summary>
        /// These three getters take no worker, so they cannot be cancelled through one and run to
        /// the end on the calling thread.
        /// </summary>
        internal static object GetKeywordJson(KeywordData data, DateTime dtStart, DateTime dtEnd)
        {
            return data.GetKeywordJSON(dtStart, dtEnd);
        }

        internal static object GetFirstOperatorJson(OperatorFirstData data, DateTime dtStart, DateTime dtEnd)
        {
            return data.GetOperatorFirstJSON(dtStart, dtEnd);
        }

        internal static object GetAllOperatorJson(AllOperatorData data, DateTime dtStart, DateTime dtEnd)
        {
            return data.GetAllOperatorJSON(dtStart, dtEnd);
        }

        /// <summary>
        /// Uses the current culture, so the same text can parse differently on another machine.
        /// Null throws ArgumentNullException, bad text throws FormatException, and a date-only
        /// string yields midnight.
        /// </summary>
        internal static DateTime ParseDate(string text)
        {
            return DateTime.Parse(text);
        }

        /// <summary>
        /// Only requests cancellation by setting CancellationPending; the running work must notice
        /// it. It throws InvalidOperationException if WorkerSupportsCancellation is false.
        /// </summary>
        internal static void CancelWorker(BackgroundWorker worker)
        {
            worker.CancelAsync();
        }

        internal static bool IsEarlier(DateTime first, DateTime second)
        {
            return first < second;
        }

        /// <summary>
        /// A static call on FlagData, so no data instance is needed; month, report type and time
        /// type are passed through unchanged.
        /// </summary>
        internal static object GetReportFlag(DateTime month, ReportType rt, TimeType tt)
        {
            return FlagData.GetFlag(month, rt, tt);
        }

        /// <summary>
        /// Returns object, so callers get PublicClass's text without a cast. Pair it with
        /// ToDayEndText to build a start/end text pair for one period.
        /// </summary>
        internal static object ToDayStartText(DateTime dt)
        {
            return PublicClass.ToDateStart_Str(dt);
        }

        /// <summary>
        /// The result is whatever PublicClass.LastDayOfMonth computes for the given value; it can
        /// be fed to ToDayEndText to close a month range.
        /// </summary>
        internal static DateTime GetLastDayOfMonth(DateTime datetime)
        {
            return PublicClass.LastDayOfMonth(datetime);
        }

        /// <summary>
        /// Counterpart of ToDayStartText, also returned as object, for the closing bound of a
        /// range.
        /// </summary>
        internal static object ToDayEndText(DateTime dt)
        {
            return PublicClass.ToDateEnd_Str(dt);
        }
    }
}
