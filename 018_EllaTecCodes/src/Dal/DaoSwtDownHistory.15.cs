/*
 * Thin static adapters: each method takes its arguments as object, casts them to a concrete type
 * and forwards to one member of that type. The types include SQLite commands and data readers,
 * DataTable and DataSet, the wwHttp handler, Json.NET tokens, string collections, ArrayList and
 * the visitor, chat and track models. The class holds no fields, so the helpers share no state;
 * order matters only where the wrapped API needs it, such as reading a row before taking its
 * values. A wrong argument type throws InvalidCastException at the cast rather than being
 * converted, while a null cast to string passes through as null.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        /// <summary>
        /// The returned reader keeps the command's connection busy until it is closed or disposed,
        /// so the caller must close it after reading.
        /// </summary>
        internal static object ExecuteCommandReader(object command) => ((SQLiteCommand)command).ExecuteReader();

        /// <summary>
        /// The index is zero-based and valid only after ReadReader has returned true; a database
        /// NULL comes back as DBNull.Value, not null.
        /// </summary>
        internal static object GetReaderValue(object reader, int index) =>
            ((DbDataReader)reader).GetValue(index);

        /// <summary>
        /// Advances to the next row and returns false once rows run out, so it must be called once
        /// before the first value is read.
        /// </summary>
        internal static bool ReadReader(object reader) => ((DbDataReader)reader).Read();

        internal static object GetHistorySqlitePath(object directory) =>
            SqlLiteUtil.GetHisSqliteFullPath((string)directory);

        internal static void WriteLog(object tag, object message) =>
            CustomLog.AddLog(tag, (string)message);

        internal static object GetTableColumns(object table) =>
            ((DataTable)table).Columns;

        internal static RuntimeTypeHandle ResolveTypeHandle(int token) =>
            KSC1dxCGkK6KMKgoBcL.VyGbwECgjHK0ZusDd6E.Ss3ZXrFs88Uqh(token);

        /// <summary>
        /// A default (empty) handle yields null rather than throwing.
        /// </summary>
        internal static Type TypeFromHandle(RuntimeTypeHandle handle) =>
            Type.GetTypeFromHandle(handle);

        /// <summary>
        /// Returns the new DataColumn; adding a name already present in the collection throws
        /// DuplicateNameException, because column names must be unique within a table.
        /// </summary>
        internal static object
            AddTableColumn(object columns, object name, Type type) =>
            ((DataColumnCollection)columns).Add((string)name, type);

        internal static long ConvertToLong(object value) => BelnoRix.ToLong(value);

        /// <summary>
        /// DataTable.Load reads the reader's current result set to the end and merges rows with the
        /// default PreserveChanges option; afterwards the reader sits on the next result set, if
        /// there is one.
        /// </summary>
        internal static void LoadTable(object table, object reader) =>
            ((DataTable)table).Load((IDataReader)reader);

        internal static void
            SetHttpPostMode(object handler, int value) =>
            ((wwHttp)handler).PostMode = value;

        internal static void
            SetHttpKeepAlive(object handler, bool value) =>
            ((wwHttp)handler).KeepAlive = value;

        internal static void
            SetHttpTimeout(object handler, int value) =>
            ((wwHttp)handler).Timeout = value;

        /// <summary>
        /// string.Concat treats null parts as empty, so ("a", null, "b", "c") gives "abc".
        /// </summary>
        internal static object
            ConcatFour(object first, object second, object third, object fourth) =>
            (object)string.Concat((string)first, (string)second, (string)third, (string)fourth);

        internal static object FetchUrl(object handler, object url) =>
            ((wwHttp)handler).GetUrl((string)url);

        internal static EnumChatState GetChatStatus(object chat) =>
            ((ModChatItem)chat).Status;

        internal static object GetChatVisitorInfo(object chat) =>
            ((ModChatItem)chat).SwtVisitorInfo;

        internal static object GetVisitorId(object visitorInfo) =>
            ((ModSwtVisitorInfo)visitorInfo).VisitorID;

        internal static object GetChatAppId(object chat) => ((ModChatItem)chat).AppID;

        /// <summary>
        /// Throws ArgumentOutOfRangeException when startIndex plus count runs past the end; for
        /// example, "abcdef" with (1, 2) gives "adef".
        /// </summary>
        internal static object
            RemoveText(object text, int startIndex, int count) =>
            (object)((string)text).Remove(startIndex, count);

        internal static object
            DecryptText(object text, object key) =>
            (object)EllaTec.Codes.Common.SwtHost.LREncrypt.Decrypt((string)text, (string)key);

        internal static object GetChatOperator(object chat) => ((ModChatItem)chat).Operator;

        internal static object GetChatSessionId(object chat) => ((ModChatItem)chat).SessionID;

        internal static void
            AddHistoryChatLoadId(object chatList, object first, object second) =>
            ((ModChatList)chatList).AddHistoryChatLoadID((string)first, (string)second);

        /// <summary>
        /// Unlike ExecuteCommandReader, this overload passes a CommandBehavior; with
        /// CloseConnection, for example, closing the reader also closes the command's connection.
        /// </summary>
        internal static object
            ExecuteCommandReaderWith(object command, CommandBehavior behavior) =>
            ((SQLiteCommand)command).ExecuteReader(behavior);

        internal static object GetChatIp(object chat) => ((ModChatItem)chat).GetIP();

        internal static object GetTableRows(object table) => ((DataTable)table).Rows;

        /// <summary>
        /// DataRowCollection, DataColumnCollection and DataTableCollection all derive from
        /// InternalDataCollectionBase, so this one helper counts rows, columns or tables.
        /// </summary>
        internal static int GetCollectionCount(object collection) =>
            ((InternalDataCollectionBase)collection).Count;

        internal static object GetDataSetTables(object dataSet) => ((DataSet)dataSet).Tables;

        /// <summary>
        /// Throws if the table already belongs to another DataSet or if its name clashes with a
        /// table already in this one.
        /// </summary>
        internal static void
            AddDataTable(object tables, object table) =>
            ((DataTableCollection)tables).Add((DataTable)table);

        /// <summary>
        /// Result sets are matched to tableNames in order: the first result set fills the first
        /// name and so on, creating tables that do not exist. LoadOption decides how incoming rows
        /// merge with rows already there.
        /// </summary>
        internal static void
            LoadDataSet(object dataSet, object reader, LoadOption loadOption, object tableNames) =>
            ((DataSet)dataSet).Load((IDataReader)reader, loadOption, (string[])tableNames);

        /// <summary>
        /// Zero-based; an index at or past the table count throws.
        /// </summary>
        internal static object GetTableAt(object tables, int index) =>
            ((DataTableCollection)tables)[index];

        /// <summary>
        /// The enumerator is non-generic, so each item arrives as object and must be cast, for
        /// example to DataRow when enumerating rows.
        /// </summary>
        internal static object GetCollectionEnumerator(object collection) =>
            ((InternalDataCollectionBase)collection).GetEnumerator();

        /// <summary>
        /// Throws ArgumentException when the row has no column of that name; a database NULL comes
        /// back as DBNull.Value.
        /// </summary>
        internal static object GetRowValue(object row, object columnName) =>
            ((DataRow)row)[(string)columnName];

        internal static DateTime ConvertToDateTime(object value) => BelnoRix.ToDateTime(value);

        internal static int ConvertToInt(object value) => BelnoRix.ToInt(value);

        /// <summary>
        /// Wraps the string in a JValue; a null string becomes a JSON null value rather than a null
        /// reference.
        /// </summary>
        internal static object StringToToken(object value) => (JToken)(string)value;

        /// <summary>
        /// The indexer overwrites an existing property or adds a new one, whereas AddObjectProperty
        /// throws on an existing name.
        /// </summary>
        internal static void
            SetObjectProperty(object jObject, object name, object value) =>
            ((JObject)jObject)[(string)name] = (JToken)value;

        internal static object DoubleToToken(double value) => (JToken)value;

        /// <summary>
        /// Appends at the end of the array.
        /// </summary>
        internal static void
            AddToArray(object array, object item) =>
            ((JArray)array).Add((JToken)item);

        internal static void
            SetCommandConnection(object command, object connection) =>
            ((SQLiteCommand)command).Connection = (SQLiteConnection)connection;

        internal static int ConvertToIntZero(object value) => BelnoRix.ToIntZero(value);

        /// <summary>
        /// Looks the column up by name; a name not in the result set throws instead of returning
        /// null.
        /// </summary>
        internal static object
            GetReaderField(object reader, object name) =>
            ((DbDataReader)reader)[(string)name];

        /// <summary>
        /// Returns the zero-based index of the added string; duplicates and null are accepted.
        /// </summary>
        internal static int
            AddString(object collection, object value) =>
            ((StringCollection)collection).Add((string)value);

        internal static int GetStringCount(object collection) =>
            ((StringCollection)collection).Count;

        internal static object GetStringEnumerator(object collection) =>
            ((StringCollection)collection).GetEnumerator();

        /// <summary>
        /// Current is valid only after MoveNextString has returned true; reading it before the
        /// first move or after the end throws InvalidOperationException.
        /// </summary>
        internal static object GetCurrentString(object enumerator) =>
            ((StringEnumerator)enumerator).Current;

        /// <summary>
        /// Returns null for a missing property. An explicit JSON null comes back as a JValue
        /// instead, so ObjectContainsKey is needed to tell "absent" from "null".
        /// </summary>
        internal static object GetObjectProperty(object jObject, object name) =>
            ((JObject)jObject)[(string)name];

        internal static void
            WriteIndented(object writer, object value, int indent) =>
            OG8e768lRs(writer, value, indent);

        internal static int MaxOf(int first, int second) => Math.Max(first, second);

        internal static int MinOf(int first, int second) =>
            Math.Min(first, second);

        /// <summary>
        /// Returns false once the collection is exhausted, which is the loop's stop signal for
        /// GetCurrentString.
        /// </summary>
        internal static bool MoveNextString(object enumerator) =>
            ((StringEnumerator)enumerator).MoveNext();

        internal static bool
            ObjectContainsKey(object jObject, object name) =>
            ((JObject)jObject).ContainsKey((string)name);

        /// <summary>
        /// Wraps the int as an integer JValue, as DoubleToToken does for doubles.
        /// </summary>
        internal static object IntToToken(int value) => (JToken)value;

        /// <summary>
        /// JObject.Add throws ArgumentException if the property name already exists; use
        /// SetObjectProperty to overwrite.
        /// </summary>
        internal static void
            AddObjectProperty(object jObject, object name, object value) =>
            ((JObject)jObject).Add((string)name, (JToken)value);

        /// <summary>
        /// Returns the index at which the item was stored; ArrayList accepts duplicates and null.
        /// </summary>
        internal static int AddToList(object list, object item) =>
            ((ArrayList)list).Add(item);

        internal static DateTime GetVisitorTime(object visitor) => ((V_visitors)visitor).vtime;

        /// <summary>
        /// Scans the list linearly using Equals, so boxed numbers and strings match by value and
        /// other objects by their own Equals.
        /// </summary>
        internal static bool
            ListContains(object list, object item) =>
            ((ArrayList)list).Contains(item);

        internal static object SearchVisitorCondition(int id) =>
            (object)CheckDataUtil.BuildSearchVisitorCondition(id);

        internal static object FormatDateTime(DateTime time, object format) =>
            (object)CheckDataUtil.DateTime_ToString(time, (string)format);

        /// <summary>
        /// Like the other SetInfo helpers, this assigns a VisitorInfo string field and throws
        /// InvalidCastException if the value is not a string; no conversion takes place.
        /// </summary>
        internal static void SetInfoTime(object info, object value) =>
            ((VisitorInfo)info).time = (string)value;

        internal static object GetVisitorOperator(object visitor) => ((V_visitors)visitor).Operator;

        internal static void
            SetInfoOperator(object info, object value) =>
            ((VisitorInfo)info).Operator = (string)value;

        internal static object GetVisitorLanguage(object visitor) => ((V_visitors)visitor).lng;

        internal static object CheckLanguageFromKey(object key) =>
            (object)CheckDataUtil.CheckLngFromKey((string)key);

        /// <summary>
        /// DisplayName follows the localization of the installed .NET runtime, not the culture
        /// being described.
        /// </summary>
        internal static object GetCultureDisplayName(object culture) =>
            ((CultureInfo)culture).DisplayName;

        internal static object GetVisitorExplain(object visitor) => ((V_visitors)visitor).explain;

        internal static void
            SetInfoExplain(object info, object value) =>
            ((VisitorInfo)info).explain = (string)value;

        internal static object GetVisitorIp(object visitor) => ((V_visitors)visitor).ip;

        /// <summary>
        /// The IP and the text are cast to string and the pool item to ModSwtPoolSyncItem before
        /// the lookup; the result is returned boxed, and the PLocation_json_input getters below
        /// read its fields.
        /// </summary>
        internal static object
            SearchIpLocation(object ip, object text, object poolItem) =>
            (object)CheckDataUtil.SearchIPLocation((string)ip, (string)text,
                (ModSwtPoolSyncItem)poolItem);

        internal static object GetIpFrom1(object location) =>
            ((PLocation_json_input)location).IPFrom1;

        internal static object GetIpFrom2(object location) =>
            ((PLocation_json_input)location).IPFrom2;

        internal static object GetIp3(object location) => ((PLocation_json_input)location).IP3;

        internal static object GetIp4(object location) => ((PLocation_json_input)location).IP4;

        internal static object GetLocationId(object location) => ((PLocation_json_input)location).ID;

        internal static object GetVisitorName(object visitor) => ((V_visitors)visitor).cname;

        internal static object GetVisitorCid(object visitor) => ((V_visitors)visitor).cid;

        internal static void
            SetInfoCid(object info, object value) =>
            ((VisitorInfo)info).cid = (string)value;

        internal static object ChatKindToString(object kind) =>
            (object)CheckDataUtil.Chatkind_toString(kind);

        internal static void
            SetInfoChatKind(object info, object value) =>
            ((VisitorInfo)info).chatkind = (string)value;

        internal static object StartKindToString(object kind) =>
            (object)CheckDataUtil.Startkind_toString(kind);

        internal static void
            SetInfoStartKind(object info, object value) =>
            ((VisitorInfo)info).startkind = (string)value;

        internal static object EndKindToString(object kind) =>
            (object)CheckDataUtil.Endkind_toString(kind);

        internal static void
            SetInfoEndKind(object info, object value) =>
            ((VisitorInfo)info).endkind = (string)value;

        internal static object GetVisitorRating(object visitor) => ((V_visitors)visitor).pingjia;

        internal static void
            SetInfoRating(object info, object value) =>
            ((VisitorInfo)info).pingjia = (string)value;

        internal static object GetVisitorEndTime(object visitor) => ((V_visitors)visitor).endtime;

        /// <summary>
        /// Takes the same argument shape as SearchIpLocation: name, text and a ModSwtPoolSyncItem.
        /// </summary>
        internal static object
            MaskVisitorName(object name, object text, object poolItem) =>
            (object)CheckDataUtil.HidePhoneNumberForVisitorName((string)name, (string)text,
                (ModSwtPoolSyncItem)poolItem);

        internal static void
            SetInfoName(object info, object value) =>
            ((VisitorInfo)info).cname = (string)value;

        internal static object GetVisitorUserName(object visitor) => ((V_visitors)visitor).username;

        internal static void
            SetInfoUserName(object info, object value) =>
            ((VisitorInfo)info).username = (string)value;

        internal static object GetVisitorUserNote(object visitor) => ((V_visitors)visitor).usernote;

        internal static object GetVisitorAdminNote(object visitor) =>
            ((V_visitors)visitor).adminnote;

        internal static object ConvertNoteToLi(object text) =>
            (object)CheckDataUtil.ConvertToLi((string)text);

        internal static void
            SetInfoAdminNote(object info, object value) =>
            ((VisitorInfo)info).adminnote = (string)value;

        internal static object GetVisitorColorNames(object visitor) => ((V_visitors)visitor).colornames;

        internal static void
            SetInfoColorNames(object info, object value) =>
            ((VisitorInfo)info).colornames = (string)value;

        internal static object GetVisitorSource(object visitor) => ((V_visitors)visitor).peldetra_source;

        internal static void
            SetInfoSource(object info, object value) =>
            ((VisitorInfo)info).peldetra_source = (string)value;

        internal static object GetVisitorExtendField3(object visitor) => ((V_visitors)visitor).extendfield3;

        internal static void
            SetInfoExtendField3(object info, object value) =>
            ((VisitorInfo)info).extendfield3 = (string)value;

        /// <summary>
        /// True for null, for the empty string and for text made only of whitespace, such as "  ".
        /// </summary>
        internal static bool IsBlank(object text) =>
            string.IsNullOrWhiteSpace((string)text);

        /// <summary>
        /// Only the pool item needs a cast; the kind and the two word counts are passed through
        /// unchanged as ints.
        /// </summary>
        internal static int GetChatKindValue(
            int kind,
            int vwordscount,
            int owordscount,
            object poolItem)
        {
            return CheckDataUtil.GetChatkind_toInt(kind, vwordscount, owordscount,
                (ModSwtPoolSyncItem)poolItem);
        }

        internal static DateTime GetTrackTime(object track) => ((TrackInfo)track).vtime;

        /// <summary>
        /// Both DateTime values are passed through unchanged; only the track and the pool item are
        /// cast before the call to GetTrackDataForHtml.
        /// </summary>
        internal static object
            BuildTrackHtml(object track, DateTime thetime, DateTime thetime0, object poolItem) =>
            (object)GetTrackDataForHtml((TrackInfo)track, thetime, thetime0,
                (ModSwtPoolSyncItem)poolItem);

        /// <summary>
        /// Returns the DateTime itself, unlike the neighbouring getters that return their values as
        /// object.
        /// </summary>
        internal static DateTime GetRecordTime(object record) => ((ChatRecord)record).Vtime;

        internal static object GetRecordText(object record) => ((ChatRecord)record).Text;

        internal static object GetRecordWsid(object record) => ((ChatRecord)record).wsid;
    }
}
