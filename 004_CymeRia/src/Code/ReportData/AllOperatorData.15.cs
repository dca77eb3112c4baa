/*
 * Gathers static helpers on AllOperatorData. Each helper takes loosely typed object arguments,
 * casts them to a concrete type and performs one operation. The operations include reading or
 * writing a counter or name on the operator report models, running a string or date operation,
 * driving an SQLite command, reader or transaction, or coordinating threads through monitors and
 * wait handles. The helpers keep no state of their own; state lives in the objects passed in or in
 * the static classes they forward to. Every argument is cast explicitly, so passing the wrong
 * runtime type raises InvalidCastException at the call rather than failing at compile time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using CymeRia.Code.ReportModel;
using System.Threading;

namespace CymeRia.Code.ReportData
{
    public partial class AllOperatorData
    {
        /// <summary>
        /// Casting null to string succeeds, but Trim then throws NullReferenceException, so callers
        /// must pass a non-null string.
        /// </summary>
        internal static object TrimString(object e) => ((string)e).Trim();
        internal static int GetStringLength(object e) => ((string)e).Length;
        /// <summary>
        /// The separator must arrive as a char[]. Splitting "a,,b" on ',' yields three elements
        /// with StringSplitOptions.None and two with RemoveEmptyEntries.
        /// </summary>
        internal static object SplitString(object e, object f, StringSplitOptions g) => ((string)e).Split((char[])f, g);
        /// <summary>
        /// The AllOperator getters and setters access a single member each. An increment done as a
        /// get followed by a set is therefore not atomic, and instances shared across threads need
        /// an outer lock such as EnterMonitor.
        /// </summary>
        internal static int GetAllOperatorYxTalkCount(object e) => ((AllOperator)e).yxtalkcount;
        internal static void SetAllOperatorYxTalkCount(object e, int value) => ((AllOperator)e).yxtalkcount = value;
        internal static int GetAllOperatorTalkCount(object e) => ((AllOperator)e).talkcount;
        internal static void SetAllOperatorTalkCount(object e, int value) => ((AllOperator)e).talkcount = value;
        internal static int GetAllOperatorPCount(object e) => ((AllOperator)e).pcount;
        internal static void SetAllOperatorPCount(object e, int value) => ((AllOperator)e).pcount = value;
        internal static int GetAllOperatorHCount(object e) => ((AllOperator)e).hcount;
        internal static void SetAllOperatorHCount(object e, int value) => ((AllOperator)e).hcount = value;
        internal static int GetAllOperatorJCount(object e) => ((AllOperator)e).jcount;
        internal static void SetAllOperatorJCount(object e, int value) => ((AllOperator)e).jcount = value;
        internal static void SetAllOperatorKDate(object e, System.DateTime value) => ((AllOperator)e).kdate = value;
        internal static void SetAllOperatorName(object e, object f) => ((AllOperator)e).operatorname = (string)f;
        /// <summary>
        /// Advances the reader by one row and returns false once rows run out, which is what ends a
        /// caller's read loop.
        /// </summary>
        internal static bool ReadReader(object e) => ((System.Data.Common.DbDataReader)e).Read();
        /// <summary>
        /// Accepts any IDisposable, such as a reader, command or connection; a value that does not
        /// implement it fails the cast.
        /// </summary>
        internal static void DisposeObject(object e) => ((IDisposable)e).Dispose();
        internal static DateTime GetAllOperatorKDate(object e) => ((AllOperator)e).kdate;
        internal static object GetAllOperatorName(object e) => ((AllOperator)e).operatorname;
        /// <summary>
        /// The transaction must be attached before ExecuteCommandNonQuery runs, so that the write
        /// belongs to the transaction that CommitTransaction later commits.
        /// </summary>
        internal static void SetCommandTransaction(object e, object f) => ((SQLiteCommand)e).Transaction = (SQLiteTransaction)f;
        internal static int ExecuteCommandNonQuery(object e) => ((System.Data.Common.DbCommand)e).ExecuteNonQuery();
        /// <summary>
        /// Empties the parameter collection, so the same command can be executed again with a fresh
        /// set of values.
        /// </summary>
        internal static void ClearParameters(object e) => ((System.Data.Common.DbParameterCollection)e).Clear();
        internal static int GetDateListCount(object e) => ((List<DateTime>)e).Count;
        /// <summary>
        /// DateTime.Parse uses the current culture, so the day and month order of ambiguous text
        /// depends on machine settings, and unparseable text throws FormatException.
        /// </summary>
        internal static DateTime ParseDate(object e)
        {
            return DateTime.Parse((string)e);
        }

        /// <summary>
        /// Passes the open connection and transaction on to FlagData.UpdateFlags, so the flag
        /// update shares the fate of the surrounding work; UpdateFlagsDirect further down omits
        /// them.
        /// </summary>
        internal static bool UpdateFlagsInTransaction(DateTime datamonth, object e, DateTime lasttime, object f, object g)
        {
            return FlagData.UpdateFlags(datamonth, (string)e, lasttime, (SQLiteConnection)f, (SQLiteTransaction)g);
        }

        internal static void CommitTransaction(object e) => ((System.Data.Common.DbTransaction)e).Commit();
        internal static object ConcatTwo(object e, object f)
        {
            return string.Concat((string)e, (string)f);
        }

        internal static void WriteDebug(object e)
        {
            MyDeBug.debug((string)e);
        }

        /// <summary>
        /// Forwards to PublicClass.LockFlagExit, a different method from the class's own
        /// LockFlagExit that ExitLockFlag wraps.
        /// </summary>
        internal static void PublicLockFlagExit()
        {
            PublicClass.LockFlagExit();
        }

        internal static bool ReturnTrue() => true;
        internal static bool ReturnFalse() => false;
        /// <summary>
        /// The separator comes first and the array second: joining ["a","b","c"] with "," gives
        /// "a,b,c".
        /// </summary>
        internal static object JoinStrings(object e, object f)
        {
            return string.Join((string)e, (string[])f);
        }

        internal static object ConcatThree(object e, object f, object g)
        {
            return string.Concat((string)e, (string)f, (string)g);
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query yields no rows, so
        /// callers must check the result before casting it.
        /// </summary>
        internal static object ExecuteCommandScalar(object e) => ((System.Data.Common.DbCommand)e).ExecuteScalar();
        /// <summary>
        /// IsEarlier, IsSameDate and IsLater compare Ticks only, so two values with equal ticks but
        /// different Kind count as the same moment.
        /// </summary>
        internal static bool IsEarlier(DateTime e, DateTime f)
        {
            return e < f;
        }

        internal static int GetContrastTalkCount(object e) => ((AllOperatorContrast)e).talkcount;
        internal static void SetContrastTalkCount(object e, int value) => ((AllOperatorContrast)e).talkcount = value;
        internal static int GetContrastYxTalkCount(object e) => ((AllOperatorContrast)e).yxtalkcount;
        internal static void SetContrastYxTalkCount(object e, int value) => ((AllOperatorContrast)e).yxtalkcount = value;
        internal static int GetContrastPCount(object e) => ((AllOperatorContrast)e).pcount;
        internal static void SetContrastPCount(object e, int value) => ((AllOperatorContrast)e).pcount = value;
        internal static int GetContrastHCount(object e) => ((AllOperatorContrast)e).hcount;
        internal static void SetContrastHCount(object e, int value) => ((AllOperatorContrast)e).hcount = value;
        internal static int GetContrastJCount(object e) => ((AllOperatorContrast)e).jcount;
        internal static void SetContrastJCount(object e, int value) => ((AllOperatorContrast)e).jcount = value;
        internal static void SetContrastType(object e, int value) => ((AllOperatorContrast)e).type = value;
        internal static void SetContrastOperatorName(object e, object f) => ((AllOperatorContrast)e).operatorname = (string)f;
        /// <summary>
        /// EnterMonitor and ExitMonitor must be paired on the same object and the same thread.
        /// Monitor.Exit on a lock the thread does not hold throws SynchronizationLockException.
        /// </summary>
        internal static void EnterMonitor(object e)
        {
            Monitor.Enter(e);
        }

        internal static void ExitMonitor(object e)
        {
            Monitor.Exit(e);
        }

        internal static bool IsSameDate(DateTime e, DateTime f)
        {
            return e == f;
        }

        internal static bool IsLater(DateTime e, DateTime f)
        {
            return e > f;
        }

        /// <summary>
        /// Passes f to the thread's start delegate. The thread must have been built with a
        /// ParameterizedThreadStart or Start throws InvalidOperationException, and starting a
        /// thread twice throws ThreadStateException.
        /// </summary>
        internal static void StartThread(object e, object f) => ((System.Threading.Thread)e).Start(f);
        /// <summary>
        /// Copies the handle list into an array, the form WaitHandle.WaitAll requires.
        /// </summary>
        internal static object WaitHandlesToArray(object e) => ((List<EventWaitHandle>)e).ToArray();
        /// <summary>
        /// Blocks until every handle is signalled. WaitAll throws NotSupportedException for more
        /// than 64 handles or when called on an STA thread, so the number of workers must stay
        /// within that limit.
        /// </summary>
        internal static bool WaitAllHandles(object e)
        {
            return WaitHandle.WaitAll((WaitHandle[])e);
        }

        internal static DateTime GetChatDayDate(object e) => ((OperatorChatDay)e).sdate;
        internal static object GetChatDayName(object e) => ((OperatorChatDay)e).oname;
        internal static int GetChatDayVisitorCount(object e) => ((OperatorChatDay)e).visitorcount;
        internal static int GetChatDayTalkCount(object e) => ((OperatorChatDay)e).talkcount;
        internal static int GetChatDayTalkTime(object e) => ((OperatorChatDay)e).talktime;
        internal static int GetChatDayMsgCount(object e) => ((OperatorChatDay)e).msgcount;
        internal static int GetChatDayPCount(object e) => ((OperatorChatDay)e).pcount;
        internal static int GetChatDayHCount(object e) => ((OperatorChatDay)e).hcount;
        internal static int GetChatDayJCount(object e) => ((OperatorChatDay)e).jcount;
        internal static int GetChatDayFkNoCount(object e) => ((OperatorChatDay)e).fknocount;
        internal static int GetChatDayKfNoCount(object e) => ((OperatorChatDay)e).kfnocount;
        internal static int GetChatDayKfNotAccepted(object e) => ((OperatorChatDay)e).kfnotaccepted;
        /// <summary>
        /// The count helpers cast to the exact generic types shown, so a dictionary or list with
        /// other type arguments fails the cast.
        /// </summary>
        internal static int GetIntDictionaryCount(object e) => ((Dictionary<int, int>)e).Count;
        internal static int GetStringDictionaryCount(object e) => ((Dictionary<string, int>)e).Count;
        internal static void SetChatDayVisitorCount(object e, int value) => ((OperatorChatDay)e).visitorcount = value;
        internal static void SetChatDayTalkCount(object e, int value) => ((OperatorChatDay)e).talkcount = value;
        internal static void SetChatDayTalkTime(object e, int value) => ((OperatorChatDay)e).talktime = value;
        internal static void SetChatDayMsgCount(object e, int value) => ((OperatorChatDay)e).msgcount = value;
        internal static void SetChatDayPCount(object e, int value) => ((OperatorChatDay)e).pcount = value;
        internal static void SetChatDayHCount(object e, int value) => ((OperatorChatDay)e).hcount = value;
        internal static void SetChatDayJCount(object e, int value) => ((OperatorChatDay)e).jcount = value;
        internal static void SetChatDayFkNoCount(object e, int value) => ((OperatorChatDay)e).fknocount = value;
        internal static void SetChatDayKfNoCount(object e, int value) => ((OperatorChatDay)e).kfnocount = value;
        internal static void SetChatDayKfNotAccepted(object e, int value) => ((OperatorChatDay)e).kfnotaccepted = value;
        /// <summary>
        /// Calls the overload of FlagData.UpdateFlags that takes no connection or transaction.
        /// </summary>
        internal static bool UpdateFlagsDirect(DateTime datamonth, object e, DateTime lasttime)
        {
            return FlagData.UpdateFlags(datamonth, (string)e, lasttime);
        }

        /// <summary>
        /// Signals one handle; a thread blocked in WaitAllHandles resumes only after all of its
        /// handles have been set this way.
        /// </summary>
        internal static bool SetWaitHandle(object e) => ((EventWaitHandle)e).Set();
        /// <summary>
        /// Hands both word counts unchanged to PublicClass.GetTalkCountType, which decides the
        /// classification.
        /// </summary>
        internal static int GetTalkCountKind(int nWordCount, int nOWordCount)
        {
            return PublicClass.GetTalkCountType(nWordCount, nOWordCount);
        }

        internal static void SetChatDayDate(object e, DateTime value) => ((OperatorChatDay)e).sdate = value;
        internal static void SetChatDayName(object e, object f) => ((OperatorChatDay)e).oname = (string)f;
        /// <summary>
        /// Forces a blocking collection of all generations, which can pause every thread in the
        /// process.
        /// </summary>
        internal static void CollectGarbage()
        {
            GC.Collect();
        }

        /// <summary>
        /// EnterLockFlag and ExitLockFlag wrap the class's own LockFlagEnter and LockFlagExit and
        /// belong in pairs around the guarded work.
        /// </summary>
        internal static void EnterLockFlag()
        {
            LockFlagEnter();
        }

        internal static void ExitLockFlag()
        {
            LockFlagExit();
        }

        internal static int GetQualityTalkCount(object e) => ((OperatorQuality)e).talkcount;
        internal static void SetQualityTalkCount(object e, int value) => ((OperatorQuality)e).talkcount = value;
        internal static int GetQualityTalkTime(object e) => ((OperatorQuality)e).talktime;
        internal static void SetQualityTalkTime(object e, int value) => ((OperatorQuality)e).talktime = value;
        internal static int GetQualityMsgCount(object e) => ((OperatorQuality)e).msgcount;
        internal static void SetQualityMsgCount(object e, int value) => ((OperatorQuality)e).msgcount = value;
        internal static void SetQualityName(object e, object f) => ((OperatorQuality)e).oname = (string)f;
        /// <summary>
        /// The online, busy and away values on OperatorQuality are doubles, unlike the int
        /// counters, so fractional amounts survive.
        /// </summary>
        internal static void SetQualityOnlineCount(object e, double value) => ((OperatorQuality)e).onlinecount = value;
        internal static void SetQualityBusyCount(object e, double value) => ((OperatorQuality)e).busycount = value;
        internal static void SetQualityAwayCount(object e, double value) => ((OperatorQuality)e).awaycount = value;
        /// <summary>
        /// ToUpper follows the current culture, so some letters convert differently by locale.
        /// StringsEqual compares ordinally and case-sensitively, so both sides need upper-casing
        /// first to compare without regard to case.
        /// </summary>
        internal static object ToUpperString(object e) => ((string)e).ToUpper();
        internal static bool StringsEqual(object e, object f)
        {
            return (string)e == (string)f;
        }

        internal static double GetQualityOnlineCount(object e) => ((OperatorQuality)e).onlinecount;
        /// <summary>
        /// Returns e minus f, which is negative when e is the earlier value. Two values three hours
        /// apart give plus three hours in one order and minus three in the other.
        /// </summary>
        internal static TimeSpan SubtractDates(DateTime e, DateTime f)
        {
            return e - f;
        }

        internal static double GetQualityBusyCount(object e) => ((OperatorQuality)e).busycount;
        internal static double GetQualityAwayCount(object e) => ((OperatorQuality)e).awaycount;
        /// <summary>
        /// Returns local wall-clock time, so a difference taken across a daylight-saving change can
        /// be off by an hour.
        /// </summary>
        internal static DateTime GetNow()
        {
            return DateTime.Now;
        }

        internal static int GetTupleListCount(object e) => ((List<Tuple<string, int, DateTime>>)e).Count;
        internal static int GetListDictionaryCount(object e) => ((Dictionary<string, List<int>>)e).Count;
        internal static int GetIntListCount(object e) => ((List<int>)e).Count;
        internal static int GetQualityListCount(object e) => ((List<OperatorQuality>)e).Count;
        internal static object GetQualityName(object e) => ((OperatorQuality)e).oname;
        /// <summary>
        /// The actual encoding is performed by PublicClass.UrlEncode.
        /// </summary>
        internal static object UrlEncodeString(object e)
        {
            return PublicClass.UrlEncode((string)e);
        }

        /// <summary>
        /// Concatenates the elements with no separator, and null elements contribute nothing.
        /// </summary>
        internal static object ConcatArray(object e)
        {
            return string.Concat((string[])e);
        }

        internal static int GetBuilderLength(object e) => ((StringBuilder)e).Length;
        /// <summary>
        /// Removes g characters starting at index f and returns the same builder. Indexes beyond
        /// Length throw ArgumentOutOfRangeException; to drop one trailing character, pass
        /// GetBuilderLength minus one and 1.
        /// </summary>
        internal static object RemoveFromBuilder(object e, int f, int g) => ((StringBuilder)e).Remove(f, g);
        /// <summary>
        /// Name values are cast to string on assignment, so a non-string argument throws
        /// InvalidCastException.
        /// </summary>
        internal static void SetEvaliateName(object e, object f) => ((OperatorEvaliate)e).oname = (string)f;
        internal static void SetEvaliateDayDate(object e, DateTime value) => ((OperatorEvaliateDay)e).sdate = value;
        internal static void SetEvaliateDayName(object e, object f) => ((OperatorEvaliateDay)e).oname = (string)f;
        internal static int GetEvaliateListCount(object e) => ((List<OperatorEvaliate>)e).Count;
        internal static object GetEvaliateName(object e) => ((OperatorEvaliate)e).oname;
    }
}
