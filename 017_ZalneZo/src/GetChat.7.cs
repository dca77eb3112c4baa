/*
 * Thin static helpers, each taking its arguments as object, casting them to one concrete type and
 * doing a single operation on it. The operations cover Chromium V8 return values, string and JSON
 * handling, SQLite connections, commands and transactions, DataSet and DataRow access, field
 * setters on Chat, column metadata, saved settings, and debug and operation logging. No helper
 * keeps state, so callers supply the order: open a connection before starting a transaction or
 * running a command, call MoveNext before Current, and assign a setting before saving. A
 * mismatched argument type throws InvalidCastException at the cast rather than failing later.
 */
using Chromium;
using ZalneZo.Model;
using Net.HtmlUI;
using System;
using System.Windows.Forms;
using Chromium.Remote;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using ZalneZo.Common;
using Chromium.Remote.Event;
using System.Web;
using System.Data;
using Newtonsoft.Json;
using System.Collections.Specialized;
using System.Reflection;
using System.Configuration;
using System.Data.SQLite;

namespace ZalneZo
{
    public partial class GetChat : JSObject
    {
        /// <summary>
        /// Each helper carries NoInlining, so the JIT keeps it as its own call frame instead of
        /// folding it into the caller. Here the first argument must be the handler's execute event
        /// args and the second a CfrV8Value, which becomes the value the JavaScript call receives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetReturnValue(object a, object e)
        {
            ((CfrV8HandlerExecuteEventArgs)a).SetReturnValue((CfrV8Value)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTagInfo(object a)
        {
            return ((RobotInitData)a).tagInfo;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateBoolValue(bool a)
        {
            return CfrV8Value.CreateBool(a);
        }
        /// <summary>
        /// Uses the string operator, which compares by value and accepts nulls, so two nulls give
        /// false and one null against any text gives true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringNotEquals(object a, object e)
        {
            return ((string)a != (string)e);
        }
        /// <summary>
        /// A null or empty separator array splits on whitespace, and empty entries are kept, so
        /// "a,,b" split on ',' yields three items, the middle one empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SplitString(object a, object e)
        {
            return ((string)a).Split((char[])e);
        }
        /// <summary>
        /// Throws JsonReaderException when the text is not valid JSON or its root is not an array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ParseJArray(object a)
        {
            return JArray.Parse((string)a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitDefaultReport()
        {
            PublicClass.InitDefaultReport();
        }
        /// <summary>
        /// An index past the end of the array throws ArgumentOutOfRangeException; it does not
        /// return null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetJArrayItem(object a, int e)
        {
            return ((JArray)a)[e];
        }
        /// <summary>
        /// Spaces become '+' and reserved characters become %XX escapes, so "a b&amp;c" becomes
        /// "a+b%26c".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UrlEncode(object a)
        {
            return HttpUtility.UrlEncode((string)a);
        }
        /// <summary>
        /// String concatenation treats a null operand as empty, so ConcatTwo(null, "x") returns
        /// "x".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatTwo(object a, object e)
        {
            return ((string)a + (string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRobotDataPath(object a, object e)
        {
            return PublicClass.GetRobotDataPath((string)a, (string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void OpenConnection(object a)
        {
            ((System.Data.Common.DbConnection)a).Open();
        }
        /// <summary>
        /// Needs a connection already opened through OpenConnection; the caller owns the returned
        /// transaction and must commit it and then dispose it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object BeginTransaction(object a)
        {
            return ((SQLiteConnection)a).BeginTransaction();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetParameters(object a)
        {
            return ((SQLiteCommand)a).Parameters;
        }
        /// <summary>
        /// Returns the position of the parameter in the collection, so the first one added gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AddParameter(object a, object e)
        {
            return ((SQLiteParameterCollection)a).Add((SQLiteParameter)e);
        }
        /// <summary>
        /// Unlike StringNotEquals this calls the instance Equals, so a null first argument throws
        /// NullReferenceException, while a null second argument just gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object a, object e)
        {
            return ((string)a).Equals((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatFour(object a, object e, object l, object m)
        {
            return ((string)a + (string)e + (string)l + (string)m);
        }
        /// <summary>
        /// Null elements count as empty strings, but a null array throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatArray(object a)
        {
            return string.Concat((string[])a);
        }
        /// <summary>
        /// A placeholder index at or past the array length, such as {2} with two arguments, throws
        /// FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatArgs(object a, object e)
        {
            return string.Format((string)a, (object[])e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCommandText(object a, object e)
        {
            ((System.Data.Common.DbCommand)a).CommandText = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime CheckDateTime(object a)
        {
            return PublicClass.Check_DateTime(a);
        }
        /// <summary>
        /// Accepts an optional sign and surrounding whitespace only, so "42" gives 42. "4.2" throws
        /// FormatException, "2147483648" throws OverflowException and null throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ParseInt(object a)
        {
            return int.Parse((string)a);
        }
        /// <summary>
        /// The adapter opens and closes its own connection if needed, and the return value is the
        /// number of rows added to the DataSet.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int FillDataSet(object a, object e)
        {
            return ((System.Data.Common.DataAdapter)a).Fill((DataSet)e);
        }
        /// <summary>
        /// Used for connections, commands, readers and transactions alike; disposing an uncommitted
        /// transaction rolls it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object a)
        {
            ((IDisposable)a).Dispose();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTables(object a)
        {
            return ((DataSet)a).Tables;
        }
        /// <summary>
        /// Index 0 is the first result table; an index past the count throws
        /// IndexOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTable(object a, int e)
        {
            return ((System.Data.DataTableCollection)a)[e];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRows(object a)
        {
            return ((DataTable)a).Rows;
        }
        /// <summary>
        /// The cast accepts any of the System.Data collections that share this base, so the same
        /// helper counts tables, rows or columns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCollectionCount(object a)
        {
            return ((System.Data.InternalDataCollectionBase)a).Count;
        }
        /// <summary>
        /// Rows of the second table are added to the first; when both share a primary key, matching
        /// rows are overwritten instead of duplicated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void MergeTable(object a, object e)
        {
            ((DataTable)a).Merge((DataTable)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRow(object a, int e)
        {
            return ((DataRowCollection)a)[e];
        }
        /// <summary>
        /// An unknown column name throws ArgumentException, and a database NULL comes back as
        /// DBNull.Value rather than null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRowValue(object a, object e)
        {
            return ((DataRow)a)[(string)e];
        }
        /// <summary>
        /// null converts to 0 but DBNull.Value throws InvalidCastException. Numeric strings are
        /// parsed, and fractions round to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ConvertToInt32(object a)
        {
            return Convert.ToInt32(a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRowValue(object a, object e, object l)
        {
            ((DataRow)a)[(string)e] = (object)l;
        }
        /// <summary>
        /// Counts UTF-16 code units, so a character outside the Basic Multilingual Plane adds 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object a)
        {
            return ((string)a).Length;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCollectionEnumerator(object a)
        {
            return ((System.Data.InternalDataCollectionBase)a).GetEnumerator();
        }
        /// <summary>
        /// Valid only after MoveNextItem has returned true; reading Current before that, or after
        /// the end, is not defined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumeratorCurrent(object a)
        {
            return ((System.Collections.IEnumerator)a).Current;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatTwo(object a, object e, object l)
        {
            return string.Format((string)a, e, l);
        }
        /// <summary>
        /// Requires an open connection; the reader holds it busy until disposed, so dispose the
        /// reader before running another command on the same connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ExecuteReader(object a)
        {
            return ((SQLiteCommand)a).ExecuteReader();
        }
        /// <summary>
        /// Must be called once before the first row is read, and returns false once the rows run
        /// out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReadReader(object a)
        {
            return ((System.Data.Common.DbDataReader)a).Read();
        }
        /// <summary>
        /// This and the following Chat setters cast with (string), which passes null through but
        /// throws InvalidCastException for DBNull.Value or any non-string, so row values must be
        /// converted before reaching them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatId(object a, object e)
        {
            ((Chat)a).id = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatSid(object a, object e)
        {
            ((Chat)a).sid = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatTick(object a, object e)
        {
            ((Chat)a).tick = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatCid(object a, object e)
        {
            ((Chat)a).cid = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatKeyword(object a, object e)
        {
            ((Chat)a).keyword = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatCreateTime(object a, object e)
        {
            ((Chat)a).createtime = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatEndTime(object a, object e)
        {
            ((Chat)a).endtime = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatIp(object a, object e)
        {
            ((Chat)a).ip = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatIpMark(object a, object e)
        {
            ((Chat)a).ipmark = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatTrails(object a, object e)
        {
            ((Chat)a).trails = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatNowCusName(object a, object e)
        {
            ((Chat)a).nowcusname = ((string)e);
        }
        /// <summary>
        /// The message-count fields are strings too, so counts read from the database must be
        /// turned into text first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatSerMsgCount(object a, object e)
        {
            ((Chat)a).sermsgcount = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatCusMsgCount(object a, object e)
        {
            ((Chat)a).cusmsgcount = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatVisMsgCount(object a, object e)
        {
            ((Chat)a).vismsgcount = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatIsMobile(object a, object e)
        {
            ((Chat)a).ismobile = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatVisCount(object a, object e)
        {
            ((Chat)a).viscount = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatMark1(object a, object e)
        {
            ((Chat)a).mark1 = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatMark2(object a, object e)
        {
            ((Chat)a).mark2 = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatMark4(object a, object e)
        {
            ((Chat)a).mark4 = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatMark5(object a, object e)
        {
            ((Chat)a).mark5 = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatMark6(object a, object e)
        {
            ((Chat)a).mark6 = ((string)e);
        }
        /// <summary>
        /// Returns false at the end of the collection; modifying the underlying collection while
        /// looping makes the next call throw InvalidOperationException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNextItem(object a)
        {
            return ((System.Collections.IEnumerator)a).MoveNext();
        }
        /// <summary>
        /// After Commit the transaction cannot be committed or rolled back again; only disposing it
        /// remains.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CommitTransaction(object a)
        {
            ((System.Data.Common.DbTransaction)a).Commit();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle a)
        {
            return Type.GetTypeFromHandle(a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetReportById(int id)
        {
            return PublicClass.GetReportById(id);
        }
        /// <summary>
        /// Returns only the simple name of the member, without its declaring type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMemberName(object a)
        {
            return ((MemberInfo)a).Name;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetColumnName(object a)
        {
            return ((Colunm)a).name;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetColumnVisible(object a)
        {
            return ((Colunm)a).visible;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSiteId(object a)
        {
            return ((RobotInitData)a).Siteid;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTableColumnField(object a, object e)
        {
            ((HistoryMainTableColumn)a).field = ((string)e);
        }
        /// <summary>
        /// The bool decides whether attributes inherited from base members are included; the result
        /// is an object array of mixed attribute types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCustomAttributes(object a, bool e)
        {
            return ((MemberInfo)a).GetCustomAttributes(e);
        }
        /// <summary>
        /// The argument must already be known to be a TitleAttrbute, because other attribute types
        /// from GetCustomAttributes throw InvalidCastException at the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAttributeTitle(object a)
        {
            return ((TitleAttrbute)a).title;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTableColumnTitle(object a, object e)
        {
            ((HistoryMainTableColumn)a).title = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTableColumnAlign(object a, object e)
        {
            ((HistoryMainTableColumn)a).align = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetColumnOrder(object a)
        {
            return ((Colunm)a).order;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTableColumnOrder(object a, int value)
        {
            ((HistoryMainTableColumn)a).order = value;
        }
        /// <summary>
        /// The cast requires exactly a List of Colunm; other list types are rejected even when they
        /// hold the same items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetColumnListCount(object a)
        {
            return ((System.Collections.Generic.List<Colunm>)a).Count;
        }
        /// <summary>
        /// A null argument serializes to the text "null", and the default settings apply, so no
        /// indentation is added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SerializeObject(object a)
        {
            return JsonConvert.SerializeObject(a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DebugException(object a)
        {
            MyDebug.debug((Exception)a);
        }
        /// <summary>
        /// Forwards the text unchanged to GetSegmentWord and returns whatever it produces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSegmentWord(object a)
        {
            return BaiduQieCi.GetSegmentWord((string)a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DebugMessage(object a)
        {
            MyDebug.debug((string)a);
        }
        /// <summary>
        /// Throws JsonReaderException when the text is invalid or its root is not an object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ParseJObject(object a)
        {
            return JObject.Parse((string)a);
        }
        /// <summary>
        /// A missing property name returns null instead of throwing, so callers must check before
        /// using the token.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetJObjectValue(object a, object e)
        {
            return ((JObject)a)[(string)e];
        }
        /// <summary>
        /// Accepts only "true" or "false", ignoring case and surrounding whitespace; "1", "yes" and
        /// null throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ParseBool(object a)
        {
            return bool.Parse((string)a);
        }
        /// <summary>
        /// Returns the number of rows changed by INSERT, UPDATE or DELETE statements.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ExecuteNonQuery(object a)
        {
            return ((System.Data.Common.DbCommand)a).ExecuteNonQuery();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddOperationLog(OperationType type, OperationContent content, object a)
        {
            OperationLog.AddOperationLog(type, content, (string)a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDisplayColumnName(object a, object e)
        {
            ((DisplayColumn)a).name = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDisplayColumnOrder(object a, int value)
        {
            ((DisplayColumn)a).order = value;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDisplayColumnVisible(object a, object e)
        {
            ((DisplayColumn)a).visible = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDisplayColumnText(object a, object e)
        {
            ((DisplayColumn)a).text = ((string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetColumnOrder(object a, int value)
        {
            ((Colunm)a).order = value;
        }
        /// <summary>
        /// Returns the index at which the string was placed; duplicates are allowed and appended
        /// again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int AddToStringCollection(object a, object e)
        {
            return ((StringCollection)a).Add((string)e);
        }
        /// <summary>
        /// Returns the single shared settings instance, so changes made through it are seen by
        /// every later caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDefaultSettings()
        {
            return Properties.Settings.Default;
        }
        /// <summary>
        /// Only replaces the value in memory; nothing is written to disk until SaveSettings runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDynamicCols(object a, object e)
        {
            ((Properties.Settings)a).DynamicCols = ((StringCollection)e);
        }
        /// <summary>
        /// Writes user-scoped settings such as DynamicCols to the user configuration file, so
        /// SetDynamicCols must come before this call to be saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveSettings(object a)
        {
            ((SettingsBase)a).Save();
        }
        /// <summary>
        /// Returns only the top-level message; inner exceptions and the stack trace are not
        /// included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object a)
        {
            return ((Exception)a).Message;
        }
    }
}
