/*
 * Gathers small static adapters that each take loosely typed object arguments, cast them to a
 * concrete type and make one call: BackgroundWorker, Task, Stopwatch, DataSet and DataTable
 * access, Json.NET tokens, string formatting, an HTTP client and a SQLite data-access object. No
 * adapter keeps state or checks its input, so a wrong runtime type fails with InvalidCastException
 * before the wrapped call runs, and a null instance argument throws NullReferenceException when
 * its member is used. Results declared as object come back boxed or untyped, so the caller has to
 * cast them again, usually by passing them to another adapter here.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using ZenteTo.Common;
using ZenteTo.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenteTo
{
    partial class SynData
    {
        #region C# Methods

        /// <summary>
        /// Returns a fixed value and reads no state; AlwaysFalse below is the matching constant.
        /// </summary>
        internal static bool AlwaysTrue()
        {
            return true;
        }
        internal static bool AlwaysFalse()
        {
            return false;
        }
        /// <summary>
        /// CancelAsync only raises a cancellation request that the DoWork code has to poll, and it
        /// throws InvalidOperationException when WorkerSupportsCancellation is false.
        /// </summary>
        internal static void CancelWorker(object e)
        {
            ((BackgroundWorker)e).CancelAsync();
        }
        /// <summary>
        /// IsBusy stays true while the worker runs, and RunWorkerAsync throws
        /// InvalidOperationException on a busy worker, so this check is what lets RunWorker be
        /// called safely again.
        /// </summary>
        internal static bool IsWorkerBusy(object obj)
        {
            return ((BackgroundWorker)obj).IsBusy;
        }
        internal static void RunWorker(object obj)
        {
            ((BackgroundWorker)obj).RunWorkerAsync();
        }
        /// <summary>
        /// string.Format turns null arguments into empty text but throws FormatException when the
        /// format uses an index past the two arguments, for example "{0}-{2}".
        /// </summary>
        internal static object FormatWith2(object arg0, object arg1, object arg2)
        {
            return string.Format((string)arg0, arg1, arg2);
        }
        /// <summary>
        /// With a single argument only {0} is valid, so "{0}{1}" throws FormatException.
        /// </summary>
        internal static object FormatWith1(object arg0, object arg1)
        {
            return string.Format((string)arg0, arg1);
        }
        /// <summary>
        /// The script text is passed as a string, and the bool comes straight from
        /// HtmlUIForm.ExecuteJavascript.
        /// </summary>
        internal static bool ExecuteScript(object obj, object v)
        {
            return ((HtmlUIForm)obj).ExecuteJavascript((string)v);
        }
        internal static Guid CreateGuid()
        {
            return Guid.NewGuid();
        }
        internal static int GetStringListCount(object obj)
        {
            return ((List<string>)obj).Count;
        }
        internal static int GetJObjectListCount(object obj)
        {
            return ((List<JObject>)obj).Count;
        }
        /// <summary>
        /// Task.Factory uses the default scheduler; StartTask queues the Action through StartNew
        /// and returns the started Task as object so that WaitTask can take it.
        /// </summary>
        internal static object GetTaskFactory()
        {
            return Task.Factory;
        }
        internal static object StartTask(object obj, object action)
        {
            return ((TaskFactory)obj).StartNew((Action)action);
        }
        /// <summary>
        /// Wait blocks the calling thread until the action ends, and an exception thrown inside the
        /// action is rethrown here wrapped in AggregateException.
        /// </summary>
        internal static void WaitTask(object obj)
        {
            ((Task)obj).Wait();
        }
        /// <summary>
        /// A value of 0 gives up the rest of the time slice, -1 blocks forever, and any other
        /// negative value throws ArgumentOutOfRangeException.
        /// </summary>
        internal static void SleepFor(int millisecondsTimeout)
        {
            System.Threading.Thread.Sleep(millisecondsTimeout);
        }
        /// <summary>
        /// Start resumes timing, StopStopwatch pauses it without clearing, and ResetStopwatch stops
        /// it and sets it to zero; Elapsed adds up every running span, so 2 s running, a stop, then
        /// 3 s more reads 5 s.
        /// </summary>
        internal static void StartStopwatch(object obj)
        {
            ((Stopwatch)obj).Start();
        }
        /// <summary>
        /// This and the following Dac table-creation adapters up to DacCreateTableIndex each cast
        /// to DataAccessSqlite and call one method that returns nothing, so any failure reaches the
        /// caller only as an exception.
        /// </summary>
        internal static void DacCreateCountTable(object obj)
        {
            ((DataAccessSqlite)obj).CreateCountTable();
        }
        internal static void DacCreateStatisticsEventTable(object obj)
        {
            ((DataAccessSqlite)obj).CreateStatisticsEventTable();
        }
        internal static void DacCreateStatisticsFensiTypeTable(object obj)
        {
            ((DataAccessSqlite)obj).CreateStatisticsFensiTypeTable();
        }
        internal static void DacCreateCustomerTable(object obj)
        {
            ((DataAccessSqlite)obj).CreateCustomerTable();
        }
        internal static void DacCreateUpdateTempDataTable(object obj)
        {
            ((DataAccessSqlite)obj).CreateUpdateTempDataTable();
        }
        internal static void DacCreateConcatDataTable(object obj)
        {
            ((DataAccessSqlite)obj).CreateConcatDataTable();
        }
        internal static void DacCreateStatisticsQueryDataTempDataTable(object obj)
        {
            ((DataAccessSqlite)obj).CreateStatisticsQueryDataTempDataTable();
        }
        internal static void DacCreateUpdateFieldTempTable(object obj)
        {
            ((DataAccessSqlite)obj).CreateUpdateFieldTempTable();
        }
        internal static void DacCreateTableIndex(object obj)
        {
            ((DataAccessSqlite)obj).CreateTableIndex();
        }
        internal static void StopStopwatch(object obj)
        {
            ((Stopwatch)obj).Stop();
        }
        internal static TimeSpan GetElapsed(object obj)
        {
            return ((Stopwatch)obj).Elapsed;
        }
        /// <summary>
        /// string.Concat(object, object) calls ToString on each argument and treats null as empty,
        /// so (null, 5) gives "5".
        /// </summary>
        internal static object ConcatObjects(object arg0, object arg1)
        {
            return string.Concat(arg0, arg1);
        }
        internal static object DacExecuteGetDataSql(object obj, object v)
        {
            return ((DataAccessSqlite)obj).ExecuteGetDataSql((string)v);
        }
        internal static object GetTables(object obj)
        {
            return ((DataSet)obj).Tables;
        }
        /// <summary>
        /// DataTableCollection and DataRowCollection both derive from InternalDataCollectionBase,
        /// so this single adapter counts either tables or rows.
        /// </summary>
        internal static int GetCollectionCount(object obj)
        {
            return ((InternalDataCollectionBase)obj).Count;
        }
        /// <summary>
        /// The index is zero-based, and an index outside 0..Count-1 throws.
        /// </summary>
        internal static object GetTableAt(object obj, int index)
        {
            return ((DataTableCollection)obj)[index];
        }
        internal static object GetRows(object obj)
        {
            return ((DataTable)obj).Rows;
        }
        internal static object GetRowAt(object obj, int index)
        {
            return ((DataRowCollection)obj)[index];
        }
        /// <summary>
        /// A missing column name throws ArgumentException, and a database NULL comes back as
        /// DBNull.Value; casting that to string, as IsNullOrEmptyString and ParseLong do, throws
        /// InvalidCastException.
        /// </summary>
        internal static object GetRowValue(object obj, object v)
        {
            return ((DataRow)obj)[(string)v];
        }
        internal static bool IsNullOrEmptyString(object value)
        {
            return string.IsNullOrEmpty((string)value);
        }
        /// <summary>
        /// long.Parse uses the current culture: "abc" throws FormatException and
        /// "9223372036854775808" throws OverflowException.
        /// </summary>
        internal static long ParseLong(object v)
        {
            return long.Parse((string)v);
        }
        internal static void ClearJObjectDictionary(object obj)
        {
            ((Dictionary<string, JObject>)obj).Clear();
        }
        /// <summary>
        /// JContainer.Add checks the content: a JObject accepts only JProperty items and throws
        /// ArgumentException for anything else.
        /// </summary>
        internal static void AddToContainer(object obj, object v)
        {
            ((JContainer)obj).Add(v);
        }
        /// <summary>
        /// The string indexer returns null for a missing property instead of throwing.
        /// </summary>
        internal static object GetJObjectValue(object obj, object v)
        {
            return ((JObject)obj)[(string)v];
        }
        internal static void ClearJObjectList(object obj)
        {
            ((List<JObject>)obj).Clear();
        }
        internal static object ConcatStrings(object arg0, object arg1)
        {
            return string.Concat((string)arg0, (string)arg1);
        }
        internal static object JObjectListToArray(object obj)
        {
            return ((List<JObject>)obj).ToArray();
        }
        /// <summary>
        /// MoveNext returns false once no item is left, and Current is not read here; if the
        /// enumerator implements IDisposable it can then be released through DisposeObject.
        /// </summary>
        internal static bool MoveNextItem(object obj)
        {
            return ((IEnumerator)obj).MoveNext();
        }
        internal static void DisposeObject(object obj)
        {
            ((IDisposable)obj).Dispose();
        }
        /// <summary>
        /// The int from ExecuteSql is passed back unboxed.
        /// </summary>
        internal static int DacExecuteSql(object obj, object v)
        {
            return ((DataAccessSqlite)obj).ExecuteSql((string)v);
        }
        internal static object LocalGetMaxCountDate(object v)
        {
            return GetLocalData.GetMaxCountDate(v);
        }
        internal static object LocalGetDateInterval(object v)
        {
            return GetLocalData.GetDateInterval(v);
        }
        internal static object LocalGetLastSynDataDate(object v)
        {
            return GetLocalData.GetLastSynDataDate(v);
        }
        internal static void ResetStopwatch(object obj)
        {
            ((Stopwatch)obj).Reset();
        }
        /// <summary>
        /// DateTime.Parse uses the current culture and throws FormatException on text it cannot
        /// read.
        /// </summary>
        internal static DateTime ParseDateTime(object v)
        {
            return DateTime.Parse((string)v);
        }
        /// <summary>
        /// This is local wall-clock time, so it follows system clock changes, unlike the Stopwatch
        /// adapters.
        /// </summary>
        internal static DateTime GetNow()
        {
            return DateTime.Now;
        }
        /// <summary>
        /// The cast accepts a string[] through array covariance, and the elements fill {0}, {1} and
        /// so on, so "{0}/{1}" with {"a","b"} gives "a/b".
        /// </summary>
        internal static object FormatWithArray(object arg0, object arg1)
        {
            return string.Format((string)arg0, (object[])arg1);
        }
        /// <summary>
        /// Append returns the same StringBuilder, so repeated calls on the returned value keep
        /// adding to one buffer.
        /// </summary>
        internal static object AppendText(object arg0, object arg1)
        {
            return ((StringBuilder)arg0).Append((string)arg1);
        }
        internal static object FormatWith3(object arg0, object arg1, object arg2, object arg3)
        {
            return string.Format((string)arg0, arg1, arg2, arg3);
        }
        /// <summary>
        /// GetFrame returns null when the index is at or past FrameCount, and passing that null to
        /// GetFrameMethod then throws NullReferenceException.
        /// </summary>
        internal static object GetStackFrame(object obj, int index)
        {
            return ((StackTrace)obj).GetFrame(index);
        }
        internal static object GetFrameMethod(object obj)
        {
            return ((StackFrame)obj).GetMethod();
        }
        internal static object GetMemberName(object obj)
        {
            return ((System.Reflection.MemberInfo)obj).Name;
        }
        internal static object ConcatThreeObjects(object arg0, object arg1, object arg2)
        {
            return string.Concat(arg0, arg1, arg2);
        }
        /// <summary>
        /// Only one format argument is given, so "{1}" throws FormatException.
        /// </summary>
        internal static object AppendFormatted(object arg0, object arg1, object arg2)
        {
            return ((StringBuilder)arg0).AppendFormat((string)arg1, arg2);
        }
        internal static object ToObjectString(object v)
        {
            return ConvertTo.ToObjectString(v);
        }
        /// <summary>
        /// EndsWith(string) compares under the current culture, while StringContains, StringEquals
        /// and ReplaceText compare ordinally.
        /// </summary>
        internal static bool StringEndsWith(object arg0, object arg1)
        {
            return ((string)arg0).EndsWith((string)arg1);
        }
        /// <summary>
        /// An empty char array makes TrimEnd strip trailing whitespace instead, and {','} turns
        /// "a,b,," into "a,b".
        /// </summary>
        internal static object TrimStringEnd(object arg0, object arg1)
        {
            return ((string)arg0).TrimEnd((char[])arg1);
        }
        internal static object GetModelConfigInfo(object obj)
        {
            return ((SynchronizeDataModel)obj).ConfigInfo;
        }
        internal static object GetModelTbName(object obj)
        {
            return ((SynchronizeDataModel)obj).TbName;
        }
        internal static void SetModelExecuteState(object obj, bool value)
        {
            ((SynchronizeDataModel)obj).ExecuteState = value;
        }
        /// <summary>
        /// Monitor.Exit has to run on the thread that entered the lock on this same object,
        /// otherwise it throws SynchronizationLockException.
        /// </summary>
        internal static void ExitMonitor(object obj)
        {
            System.Threading.Monitor.Exit(obj);
        }
        /// <summary>
        /// Uses Json.NET's string-to-JToken conversion, which wraps the text in a JValue.
        /// </summary>
        internal static object ToJToken(object obj)
        {
            return (JToken)(string)obj;
        }
        /// <summary>
        /// Assigning through the indexer replaces an existing property or adds a new one, whereas
        /// AddJObjectProperty throws ArgumentException on a duplicate name.
        /// </summary>
        internal static void SetJObjectValue(object obj, object arg1, object arg2)
        {
            ((JObject)obj)[(string)arg1] = (JToken)arg2;
        }
        internal static void SetHttpPostMode(object obj, int value)
        {
            ((wwHttp)obj).PostMode = value;
        }
        internal static void SetHttpKeepAlive(object obj, bool value)
        {
            ((wwHttp)obj).KeepAlive = value;
        }
        internal static void SetHttpTimeout(object obj, int value)
        {
            ((wwHttp)obj).Timeout = value;
        }
        /// <summary>
        /// Adds a string value; AddHttpPostBytes below calls the byte[] overload of the same
        /// AddPostKey.
        /// </summary>
        internal static void AddHttpPostKey(object obj, object arg1, object arg2)
        {
            ((wwHttp)obj).AddPostKey((string)arg1, (string)arg2);
        }
        internal static object GetUtf8Encoding()
        {
            return Encoding.UTF8;
        }
        internal static object CompressString(object v)
        {
            return GzipHelper.GZipCompressString(v);
        }
        /// <summary>
        /// GetBytes never writes a byte-order mark.
        /// </summary>
        internal static object GetEncodedBytes(object arg0, object arg1)
        {
            return ((Encoding)arg0).GetBytes((string)arg1);
        }
        internal static void AddHttpPostBytes(object obj, object arg1, object arg2)
        {
            ((wwHttp)obj).AddPostKey((string)arg1, (byte[])arg2);
        }
        internal static object HttpGetUrl(object arg0, object arg1)
        {
            return ((wwHttp)arg0).GetUrl((string)arg1);
        }
        internal static object DecompressString(object v)
        {
            return GzipHelper.GZipDecompressString(v);
        }
        /// <summary>
        /// Without a target type, DeserializeObject returns a JObject or JArray for object or array
        /// text and a plain value for scalar JSON.
        /// </summary>
        internal static object DeserializeJson(object v)
        {
            return JsonConvert.DeserializeObject((string)v);
        }
        internal static void CallAddNewJObject(object _1, object _2, object _3)
        {
            AddNewJObject(_1, _2, _3);
        }
        internal static object GetModelDASqlite(object obj)
        {
            return ((SynchronizeDataModel)obj).DASqlite;
        }
        internal static object GetExceptionMessage(object obj)
        {
            return ((Exception)obj).Message;
        }
        internal static int GetContainerCount(object obj)
        {
            return ((JContainer)obj).Count;
        }
        internal static object GetPropertyName(object obj)
        {
            return ((JProperty)obj).Name;
        }
        internal static object ConcatThreeStrings(object arg0, object arg1, object arg2)
        {
            return string.Concat((string)arg0, (string)arg1, (string)arg2);
        }
        /// <summary>
        /// Equals is an instance call, so a null first argument throws NullReferenceException;
        /// IsSameString uses == instead, which accepts null on either side and also compares
        /// ordinally.
        /// </summary>
        internal static bool StringEquals(object obj, object value)
        {
            return ((string)obj).Equals((string)value);
        }
        internal static bool IsSameString(object obj, object v)
        {
            return (string)obj == (string)v;
        }
        internal static object GetPropertyValue(object obj)
        {
            return ((JProperty)obj).Value;
        }
        /// <summary>
        /// Replaces every occurrence; an empty search string throws ArgumentException and a null
        /// one throws ArgumentNullException.
        /// </summary>
        internal static object ReplaceText(object obj, object arg1, object arg2)
        {
            return ((string)obj).Replace((string)arg1, (string)arg2);
        }
        internal static DateTime ToDateTimeValue(object v)
        {
            return ConvertTo.ToDateTime(v);
        }
        internal static bool StringContains(object arg0, object arg1)
        {
            return ((string)arg0).Contains((string)arg1);
        }
        /// <summary>
        /// Add throws ArgumentException when the object already has a property with that name.
        /// </summary>
        internal static void AddJObjectProperty(object obj, object arg1, object arg2)
        {
            ((JObject)obj).Add((string)arg1, (JToken)arg2);
        }
        internal static object FetchFensiTypeInfo()
        {
            return CommonClass.GetFensiTypeInfoFromServer();
        }
        /// <summary>
        /// Text that is valid JSON but not an array, such as "{}", makes JArray.Parse throw
        /// JsonReaderException.
        /// </summary>
        internal static object ParseJArray(object v)
        {
            return JArray.Parse((string)v);
        }
        /// <summary>
        /// On a JObject the key is a property name and on a JArray an int index; a JValue throws
        /// InvalidOperationException.
        /// </summary>
        internal static object GetTokenValue(object obj, object v)
        {
            return ((JToken)obj)[v];
        }

        #endregion
    }
}
