/*
 * A set of small static helpers on ModSwtDownHistory2 that each take loosely typed object
 * arguments, cast them to a concrete type and make one framework or project call. They cover file
 * and text I/O, the process list, BackgroundWorker progress, result and cancellation, string
 * formatting and logging, fields of DownHistoryProcessAuditInfo, reads from a wwHttp handler, byte
 * streams and zip archives, and the DaoSwtDownHistory2 save calls. Every method carries
 * NoInlining, so the JIT keeps each one as a separate call. They hold no state of their own, so
 * any call order comes from the caller. A wrong runtime type fails at the cast with
 * InvalidCastException, not at the call inside.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using C1.C1Zip;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Http;
using EllaTec.Codes.JsonEntity.SwtDownHistory;
using EllaTec.Codes.Model.Enum;
using System.Collections.Specialized;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 历史消息下载主线程
    /// </summary>
    public partial class ModSwtDownHistory2
    {
        /// <summary>
        /// File.Delete does nothing when the file is already gone, but it throws when the folder is
        /// missing or the path is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteFile(object path)
        {
            File.Delete((string)path);
        }

        /// <summary>
        /// Returns a UTF-8 StreamReader that the caller owns; it stays open until DisposeObject or
        /// CloseReader is called on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenTextFile(object path)
        {
            return File.OpenText((string)path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadTextLine(object reader)
        {
            // ReadLine returns null once the stream is exhausted, so a read loop must stop on null
            // rather than on an empty line.
            return ((TextReader)reader).ReadLine();
        }

        /// <summary>
        /// A null argument casts to a null IDisposable and then throws NullReferenceException on
        /// Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object disposable)
        {
            ((IDisposable)disposable).Dispose();
        }

        /// <summary>
        /// The Process[] comes back typed as object. GetProcessId and GetProcessName each take one
        /// element of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAllProcesses()
        {
            return Process.GetProcesses();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetProcessId(object process)
        {
            return ((Process)process).Id;
        }

        /// <summary>
        /// String == compares by value and ordinally, so two nulls are equal and a null never
        /// equals "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object left, object right)
        {
            return (string)left == (string)right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProcessName(object process)
        {
            return ((Process)process).ProcessName;
        }

        /// <summary>
        /// Returns false instead of throwing for a null or malformed path, or when access is
        /// denied, so false does not prove absence.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileExists(object path)
        {
            return File.Exists((string)path);
        }

        /// <summary>
        /// ReportProgress throws InvalidOperationException unless the worker has
        /// WorkerReportsProgress set. The state object comes back through GetProgressUserState in
        /// the ProgressChanged handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReportWorkerProgressWithState(object worker, int percent, object userState)
        {
            ((BackgroundWorker)worker).ReportProgress(percent, userState);
        }

        /// <summary>
        /// Reads the Result set so far inside DoWork. Whatever is stored there when DoWork returns
        /// becomes the RunWorkerCompletedEventArgs.Result read by GetCompletedResult.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDoWorkResult(object args)
        {
            return ((DoWorkEventArgs)args).Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SerializeToJson(object value)
        {
            // A null value serialises to the text "null", not to an empty string.
            return JsonConvert.SerializeObject(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatWithOneArg(object format, object arg0)
        {
            // The format may only use {0}; a {1} placeholder throws FormatException because only
            // one argument is supplied.
            return string.Format((string)format, arg0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteDailyLog(object message)
        {
            ErrorLog.AddLogOneDay((string)message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSyncItemParentWindow(object syncItem)
        {
            return ((ModSwtPoolSyncItem)syncItem).GetParentWindow();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartMainDownHisCountTimer(object mainForm)
        {
            ((frmMain)mainForm).StartDownHisCountTimerDelegate();
        }

        /// <summary>
        /// Same call as ReportWorkerProgressWithState but with no user state, so
        /// GetProgressUserState would give null for this report.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReportWorkerProgress(object worker, int percent)
        {
            ((BackgroundWorker)worker).ReportProgress(percent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetNow()
        {
            // Local time. DateTimeEquals and DateTimeNotEquals compare ticks only and ignore Kind,
            // so a UTC and a local value with the same ticks count as equal.
            return DateTime.Now;
        }

        /// <summary>
        /// Set this before DoWork returns. Anything set after that never reaches the completed
        /// handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDoWorkResult(object args, object result)
        {
            ((DoWorkEventArgs)args).Result = result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DateTimeEquals(DateTime left, DateTime right)
        {
            return left == right;
        }

        /// <summary>
        /// DoWorkEventArgs derives from CancelEventArgs. Setting Cancel to true in DoWork makes the
        /// completed event report Cancelled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCancel(object args, bool cancel)
        {
            ((CancelEventArgs)args).Cancel = cancel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCancellationPending(object worker)
        {
            // This becomes true only after CancelAsync. The loop must poll it and then call
            // SetCancel, because nothing stops the work on its own.
            return ((BackgroundWorker)worker).CancellationPending;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAutoDownHistoryEnabled(object settingInfo)
        {
            return ((ModSystemSettingInfo)settingInfo).SystemParaSetting_autodownhistory;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SleepFor(int milliseconds)
        {
            // Blocks the calling thread. Zero only yields the rest of the time slice, and a
            // negative value other than -1 throws.
            Thread.Sleep(milliseconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TimeSpan DateTimeDifference(DateTime left, DateTime right)
        {
            // Left minus right. For example, 10:05 minus 10:00 gives +5 minutes, and swapping the
            // arguments gives -5 minutes.
            return left - right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetAutoSyncHistoryTimes(object settingInfo)
        {
            return ((ModSystemSettingInfo)settingInfo).Others_AutoSync_SwtHistory_Times;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime ParseDateTime(object value)
        {
            // Parses with the current culture, so the same text can fail on another locale. A null
            // string gives DateTime.MinValue, while unreadable text throws FormatException.
            return Convert.ToDateTime((string)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatWithThreeArgs(object format, object arg0, object arg1, object arg2)
        {
            // Needs at least three arguments to cover {0} through {2}. A {3} placeholder throws
            // FormatException.
            return string.Format((string)format, arg0, arg1, arg2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Guid CreateGuid()
        {
            return Guid.NewGuid();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateTextFile(object path)
        {
            // Creates the file, or overwrites it if it exists, and returns a UTF-8 StreamWriter
            // that the caller must flush and close.
            return File.CreateText((string)path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentProcessInfo()
        {
            return Process.GetCurrentProcess();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteTextLine(object writer, object line)
        {
            ((TextWriter)writer).WriteLine((string)line);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void FlushWriter(object writer)
        {
            ((TextWriter)writer).Flush();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseWriter(object writer)
        {
            ((TextWriter)writer).Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSyncItemHost(object syncItem)
        {
            return ((ModSwtPoolSyncItem)syncItem).Host;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringOf(object text, int startIndex, int length)
        {
            // Throws ArgumentOutOfRangeException when startIndex plus length runs past the end.
            // For example, "abcdef" with 2 and 3 gives "cde", but 4 and 3 throws.
            return ((string)text).Substring(startIndex, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLoginCdnHttp(object loginResult)
        {
            return ((ModSwtPoolLoginResult)loginResult).IsCdnHttp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHistoryUrl(object host, bool iscdn)
        {
            return DaoSwtDownHistory2.GetHistoryURL((string)host, iscdn);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StartsWithComparison(object text, object value, StringComparison comparison)
        {
            // The comparison mode is passed in. TextStartsWith, by contrast, uses the current
            // culture's rules.
            return ((string)text).StartsWith((string)value, comparison);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAuditHttpIsSuccess(object auditInfo, bool value)
        {
            ((DownHistoryProcessAuditInfo)auditInfo).HttpIsSucces = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HasHttpError(object handler)
        {
            // Error and ErrorMsg are read straight off the wwHttp handler after a request.
            // GetHttpErrorMsg reads the matching text.
            return ((wwHttp)handler).Error;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAuditHisException(object auditInfo)
        {
            return ((DownHistoryProcessAuditInfo)auditInfo).HisException;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHttpErrorMsg(object handler)
        {
            return ((wwHttp)handler).ErrorMsg;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAuditHisException(object auditInfo, object value)
        {
            ((DownHistoryProcessAuditInfo)auditInfo).HisException = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHttpHeaders(object handler)
        {
            return ((wwHttp)handler).Headers;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHeaderValue(object headers, object name)
        {
            // The NameValueCollection indexer returns null for a missing header and joins repeated
            // values with commas.
            return ((NameValueCollection)headers)[(string)name];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAuditR(object auditInfo, object value)
        {
            ((DownHistoryProcessAuditInfo)auditInfo).R = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAuditNextStep(object auditInfo, object value)
        {
            ((DownHistoryProcessAuditInfo)auditInfo).NextStep = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TextEndsWith(object text, object value)
        {
            // Uses the culture-sensitive overload. An empty value always matches, so EndsWith("")
            // is true.
            return ((string)text).EndsWith((string)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool TextStartsWith(object text, object value)
        {
            // Culture-sensitive like TextEndsWith, and likewise true for an empty prefix.
            return ((string)text).StartsWith((string)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CheckInt(object value)
        {
            return CheckDataUtil.Check_Int(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAuditF(object auditInfo, int value)
        {
            ((DownHistoryProcessAuditInfo)auditInfo).F = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAuditFC(object auditInfo, int value)
        {
            ((DownHistoryProcessAuditInfo)auditInfo).FC = value;
        }

        /// <summary>
        /// GetContentLength casts what this returns back to wwHttp, so the two must be used as a
        /// pair on the same handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHttpWebResponse(object handler)
        {
            // The stand-in wwHttp keeps the response's length on itself (wwHttp.ContentLength), so the
            // handler stands for its response here.
            return handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetContentLength(object response)
        {
            // The length is read from the handler's own ContentLength property.
            return ((wwHttp)response).ContentLength;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAuditG(object auditInfo, object value)
        {
            ((DownHistoryProcessAuditInfo)auditInfo).G = (string)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUtf8Encoding()
        {
            // Encoding.UTF8 writes a byte-order mark when a writer asks for a preamble.
            return Encoding.UTF8;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaseStream(object reader)
        {
            // Reading the base stream bypasses the reader's buffer. If the reader has already
            // read, the stream position is past what the reader has handed out.
            return ((StreamReader)reader).BaseStream;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadFromStream(object stream, object buffer, int offset, int count)
        {
            // May return fewer bytes than count, and returns 0 only at the end of the stream. A
            // full read therefore needs a loop that advances offset by each return value.
            return ((Stream)stream).Read((byte[])buffer, offset, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyArray(object source, long sourceIndex, object destination, long destinationIndex, long length)
        {
            // Long indexes: for example, source index 0, destination index 5 and length 3 fill
            // destination[5] to [7]. Any range past either array's end throws.
            Array.Copy((Array)source, sourceIndex, (Array)destination, destinationIndex, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int LongToInt32(long value)
        {
            // Throws OverflowException when the value is outside the Int32 range, for example
            // 3,000,000,000.
            return Convert.ToInt32(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseReader(object reader)
        {
            ((TextReader)reader).Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double GetRemainder(double dividend, double divisor)
        {
            // IEEERemainder rounds the quotient to the nearest integer rather than truncating. So
            // 10 rem 3 is 1, but 11 rem 3 is -1 (11/3 ≈ 3.67 rounds to 4, and 11 − 12 = −1). A
            // zero divisor gives NaN.
            return Math.IEEERemainder(dividend, divisor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatWithArgs(object format, object args)
        {
            // The arguments must arrive as an object[]. A null array throws ArgumentNullException,
            // and too few elements for the placeholders throws FormatException.
            return string.Format((string)format, (object[])args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringNotEquals(object left, object right)
        {
            return (string)left != (string)right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ExpandZipBytes(object data, object output)
        {
            return EllaTec.Codes.Common.SwtHost.ZipClass.ExpandBytes((byte[])data, (Stream)output);
        }

        /// <summary>
        /// Rewinding to 0 lets a stream that was just written be read again from the start. Streams
        /// that are not seekable throw NotSupportedException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStreamPosition(object stream, long position)
        {
            ((Stream)stream).Position = position;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAuditResponseParsingCompleted(object auditInfo, bool value)
        {
            ((DownHistoryProcessAuditInfo)auditInfo).ResponseParsingCompleted = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long CheckLong(object value)
        {
            return CheckDataUtil.Check_Long(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SaveChatTick(DateTime ctime, object values, object syncItem)
        {
            return DaoSwtDownHistory2.UpdateChatTick(ctime, (object[])values, (ModSwtPoolSyncItem)syncItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetBaiduQualityActivated(object instance)
        {
            return ((ModSwtDownHistory2)instance).IsBaiduQualityActivated;
        }

        /// <summary>
        /// Debug.WriteLine is compiled only when DEBUG is defined, so in other builds this method
        /// writes nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteDebugLine(object message)
        {
            Debug.WriteLine((string)message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseStream(object stream)
        {
            ((Stream)stream).Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatWithTwoArgs(object format, object arg0, object arg1)
        {
            return string.Format((string)format, arg0, arg1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyZipStream(object source, object destination)
        {
            EllaTec.Codes.Common.SwtHost.ZipClass.StreamCopy((Stream)source, (Stream)destination);
        }

        /// <summary>
        /// Open must run before GetZipEntries. Entries are then read by index from 0 to
        /// GetZipEntryCount minus 1, and each is read through the stream from OpenZipEntryReader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OpenZipFile(object zipFile, object path)
        {
            ((C1ZipFile)zipFile).Open((string)path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetZipEntries(object zipFile)
        {
            return ((C1ZipFile)zipFile).Entries;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetZipEntryCount(object entries)
        {
            return ((C1ZipEntryCollection)entries).Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetZipEntryAt(object entries, int index)
        {
            return ((C1ZipEntryCollection)entries)[index];
        }

        /// <summary>
        /// The returned reader stream belongs to the caller and should be closed, for example with
        /// CloseStream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OpenZipEntryReader(object entry)
        {
            return ((C1ZipEntry)entry).OpenReader();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SaveChatFileTick(DateTime ctime, object values, object syncItem)
        {
            return DaoSwtDownHistory2.UpdateChatFileTick(ctime, (object[])values, (ModSwtPoolSyncItem)syncItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAuditDatabaseOperationCompleted(object auditInfo, bool value)
        {
            ((DownHistoryProcessAuditInfo)auditInfo).DatabaseOperationCompleted = value;
        }

        /// <summary>
        /// The stream-taking saves (history, login log, count) and the tick saves that take a time
        /// and an object[] both forward to DaoSwtDownHistory2. The values argument must really be
        /// an object[], or the cast throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SaveHistory(object stream, object syncItem)
        {
            return DaoSwtDownHistory2.UpdateHistory((Stream)stream, (ModSwtPoolSyncItem)syncItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SaveHistoryTick(DateTime ctime, object values, object syncItem)
        {
            return DaoSwtDownHistory2.UpdateHistoryTick(ctime, (object[])values, (ModSwtPoolSyncItem)syncItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SaveLoginLogData(object stream, object syncItem)
        {
            return DaoSwtDownHistory2.SaveLoginLog((Stream)stream, (ModSwtPoolSyncItem)syncItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SaveLoginTick(DateTime ctime, object values, object syncItem)
        {
            return DaoSwtDownHistory2.UpdateLoginTick(ctime, (object[])values, (ModSwtPoolSyncItem)syncItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SaveCountData(object stream, object syncItem)
        {
            return DaoSwtDownHistory2.SaveCount((Stream)stream, (ModSwtPoolSyncItem)syncItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SaveCountTick(DateTime ctime, object values, object syncItem)
        {
            return DaoSwtDownHistory2.UpdateCountTick(ctime, (object[])values, (ModSwtPoolSyncItem)syncItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object exception)
        {
            return ((Exception)exception).Message;
        }

        /// <summary>
        /// Check Cancelled and Error before GetCompletedResult. RunWorkerCompletedEventArgs.Result
        /// rethrows when the work was cancelled or failed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCancelled(object args)
        {
            return ((AsyncCompletedEventArgs)args).Cancelled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCompletedError(object args)
        {
            return ((AsyncCompletedEventArgs)args).Error;
        }

        /// <summary>
        /// The value comes from SetDoWorkResult. The getters for ErrMessage, STime and ErrCode then
        /// cast it to DoWorkResultDto.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCompletedResult(object args)
        {
            return ((RunWorkerCompletedEventArgs)args).Result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResultErrMessage(object result)
        {
            return ((DoWorkResultDto)result).ErrMessage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsBlank(object text)
        {
            // True for null, for an empty string and for whitespace only, such as "   ".
            return string.IsNullOrWhiteSpace((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareStrings(object left, object right)
        {
            // Culture-sensitive ordering where null sorts before any string. Test only the sign of
            // the result, because it need not be exactly -1 or 1.
            return string.Compare((string)left, (string)right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetResultSTime(object result)
        {
            return ((DoWorkResultDto)result).STime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResultErrCode(object result)
        {
            return ((DoWorkResultDto)result).ErrCode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DateTimeNotEquals(DateTime left, DateTime right)
        {
            return left != right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProgressUserState(object args)
        {
            return ((ProgressChangedEventArgs)args).UserState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartUpdateProgressbar(object progress)
        {
            ((ModUpdateDownProgress2)progress).StartProgressbar();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetProgressPercentage(object args)
        {
            // The percentage is whatever was passed to ReportProgress, without any range check
            // here.
            return ((ProgressChangedEventArgs)args).ProgressPercentage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IntToInt32(int value)
        {
            // An int converts to itself unchanged, so this returns its argument.
            return Convert.ToInt32(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaiduQualityInstance()
        {
            return ModSwtDownBaiduQuality.DownInstance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetBeginningTime(object instance)
        {
            return ((ModSwtDownHistory2)instance).BeginningTime;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartBaiduQualityDownload(EnumDownBaiduQualityDataType _callForm, DateTime startTime, DateTime endTime, object syncItem)
        {
            ModSwtDownBaiduQuality.StartDownload(_callForm, startTime, endTime, (ModSwtPoolSyncItem)syncItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLoginOName(object loginResult)
        {
            return ((ModSwtPoolLoginResult)loginResult).OName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToJToken(int value)
        {
            // The int is converted implicitly to a JValue holding an integer.
            return (JToken)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddJsonProperty(object json, object name, object value)
        {
            ((JObject)json).Add((string)name, (JToken)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCurrentFileCount(object instance)
        {
            return ((ModSwtDownHistory2)instance).CurrentFileCount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UrlEncodeText(object text)
        {
            // Spaces become "+" and other unsafe characters become %XX escapes, and a null input
            // returns null.
            return HttpUtility.UrlEncode((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetProductName()
        {
            // Comes from the entry assembly's product attribute, or from the executable name when
            // that attribute is absent.
            return Application.ProductName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSettingInfo(object setting, EnumSwtSettingParaKey key)
        {
            return ((ModSwtSetting)setting).GetSwtKeySettingsInfo(key);
        }
    }
}
