/*
 * Static one-line helpers that each cast loosely typed object arguments to a concrete type and
 * forward to a single library or project member, covering JSON handling, string work, file and
 * directory IO, DataTable building, wwHttp request setup, file dialogs, text readers and writers,
 * and SQLite access. Arguments and results are passed as object, so a wrong argument type fails
 * with InvalidCastException inside the helper rather than at compile time. Every method is marked
 * NoInlining, which keeps the JIT from folding it into its caller. Four private sealed matcher
 * classes each hold one public field that the caller assigns after construction, and each offers a
 * JObject predicate that compares one property of the item with that field.
 */
using HistoryRecord.Common.Http;
using ZenteTo.common;
using ZenteTo.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using System.Data;


namespace ZenteTo
{
	internal partial class FrmJavaScriptAPI
	{
		/// <summary>
		/// Deserializes without a target type, so the result is whatever Json.NET builds from the
		/// text, for example a JObject for an object literal or a JArray for an array; the caller
		/// must cast it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object DeserializeJson(object e)
		{
			return JsonConvert.DeserializeObject((string)e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearJObjectList(object e)
		{
			((List<JObject>)e).Clear();
		}

		/// <summary>
		/// The JObject indexer returns null for an absent key rather than throwing, so callers must
		/// check before dereferencing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetJObjectValue(object e, object m)
		{
            return ((JObject)e)[(string)m];
		}

		/// <summary>
		/// Used with GetCollectionEnumerator and GetCurrent: MoveNext must be called and return
		/// true before Current is read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool MoveNext(object e)
		{
			return ((System.Collections.IEnumerator)e).MoveNext();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Dispose(object e)
		{
			((IDisposable)e).Dispose();
		}

		/// <summary>
		/// Throws FormatException for non-numeric text and OverflowException past the int range,
		/// e.g. "42" gives 42 but "3000000000" throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ParseInt(object e)
		{
            return int.Parse((string)e);
		}

		/// <summary>
		/// The implicit conversion wraps the bool in a JValue so it can be stored in a JObject or
		/// JArray.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object BoolToJToken(bool e)
		{
            return (JToken)(bool)e;
		}

		/// <summary>
		/// Reads the shared static flag on each call, so a change to PublicData is seen on the next
		/// call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool GetIsShowApplyInfo()
		{
            bool b = PublicData.IsShowApplyInfo;
            return b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetApplyInfoState()
		{
            string s = PublicData.ApplyInfoState;
			return s;
		}

		/// <summary>
		/// Replaces every occurrence; an empty search string throws ArgumentException and a null
		/// source throws NullReferenceException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReplaceString(object e, object m, object o)
		{
            return ((string)e).Replace((string)m, (string)o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetExceptionMessage(object e)
		{
            string m = ((System.Exception)e).Message;
			return m;
		}

		/// <summary>
		/// Null is accepted here, unlike most string helpers in this class, which dereference their
		/// argument.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsNullOrEmpty(object e)
		{
            return string.IsNullOrEmpty((string)e);
		}

		/// <summary>
		/// Throws JsonReaderException when the text is not a JSON object, e.g. "[1]" fails even
		/// though it is valid JSON.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ParseJObject(object e)
		{
            return JObject.Parse((string)e);
		}

		/// <summary>
		/// Instance Equals throws NullReferenceException when e is null; StringEqualsOperator is
		/// the null-tolerant ordinal alternative.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StringEquals(object e, object m)
		{
            return ((string)e).Equals((string)m);
		}

		/// <summary>
		/// Only placeholders {0} to {2} are valid; a format naming {3} throws FormatException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Format3(object e, object m, object o, object q)
		{
            return string.Format((string)e, m, o, q);
		}

		/// <summary>
		/// No parameters are passed, so any values must already be embedded in the SQL text, for
		/// example through Format2 or Format3.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ExecuteSql(object e, object m)
		{
            return ((ZenteTo.Common.DataAccessSqlite)e).ExecuteSql((string)m);
		}

		/// <summary>
		/// The key type selects the lookup: a string addresses a JObject property and an int a
		/// JArray index.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTokenValue(object e, object m)
		{
            return ((JToken)e)[m];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AddPostFile(object e, object m, object o)
		{
            return ((wwHttp)e).AddPostFile((string)m, (string)o);
		}

		/// <summary>
		/// The value must already be a JToken; plain strings or numbers fail the cast, so
		/// IntToJToken or BoolToJToken is needed first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTokenValue(object e, object m, object o)
		{
            ((JToken)e)[m] = (JToken)o;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StartsWith(object e, object m)
		{
            return ((string)e).StartsWith((string)m);
		}

		/// <summary>
		/// If a later segment is rooted, earlier segments are dropped, e.g. "C:\a", "b", "C:\c",
		/// "d" combine to "C:\c\d".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CombinePath(object e, object m, object o, object q)
		{
            return Path.Combine((string)e, (string)m, (string)o, (string)q);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool DirectoryExists(object e)
		{
            return Directory.Exists((string)e);
		}

		/// <summary>
		/// Returns full paths of files in the top directory only; subdirectories are not searched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFiles(object e)
		{
            string[] m = Directory.GetFiles((string)e);
			return m;
		}

		/// <summary>
		/// No exception is raised when the file does not exist, but a missing directory in the path
		/// throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DeleteFile(object e)
		{
			File.Delete((string)e);
		}

		/// <summary>
		/// Empty entries are kept, e.g. "a,,b" split on ',' gives three items, the middle one
		/// empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SplitString(object e, object m)
		{
            return ((string)e).Split((char[])m);
		}

		/// <summary>
		/// Returns -1 when the character is absent; passing that straight into SubstringLength or
		/// SubstringFrom throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int IndexOfChar(object e, char m)
		{
			return ((string)e).IndexOf(m);
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException when start plus length exceeds the string, e.g. start
		/// 3 and length 5 on "abcdef".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SubstringLength(object e, int m, int o)
		{
            return ((string)e).Substring(m, o);
		}

		/// <summary>
		/// Throws FormatException for text that is not valid Base64, such as a length that is not a
		/// multiple of four after padding.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FromBase64(object e)
		{
            return Convert.FromBase64String((string)e);
		}

		/// <summary>
		/// Creates every missing parent directory and does not fail when the directory already
		/// exists.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateDirectory(object e)
		{
            DirectoryInfo m = Directory.CreateDirectory((string)e);
			return m;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReplaceChar(object e, char m, char o)
		{
            return ((string)e).Replace(m, o);
		}

		/// <summary>
		/// Null arguments are treated as empty strings, so the result is never null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Concat2(object e, object m)
		{
            return string.Concat((string)e, (string)m);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Concat3(object e, object m, object o)
		{
            return string.Concat((string)e, (string)m, (string)o);
		}

		/// <summary>
		/// Writes q bytes from array m starting at offset o; o plus q must not exceed the array
		/// length.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteStream(object e, object m, int o, int q)
		{
            ((System.IO.Stream)e).Write((byte[])m, o, q);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseStream(object e)
		{
			((System.IO.Stream)e).Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Format2(object e, object m, object o)
		{
            return string.Format((string)e, m, o);
		}

		/// <summary>
		/// Forwards the query text to DataAccessSqlite.Exists and returns its result unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool SqlExists(object e, object m)
		{
            return ((ZenteTo.Common.DataAccessSqlite)e).Exists((string)m);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Guid NewGuid()
		{
            Guid g = Guid.NewGuid();
            return g;
		}

		/// <summary>
		/// Local time with Kind set to Local; GetLastWriteTimeUtc returns UTC, so the two need
		/// converting before comparison.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DateTime GetNow()
		{
            System.DateTime now = System.DateTime.Now;
            return now;
		}

		/// <summary>
		/// The object array supplies the placeholder values, so element 0 fills {0}, element 1
		/// fills {1}, and so on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatArgs(object e, object m)
		{
            string text = string.Format((string)e, (object[])m);
			return text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ToObjectString(object e)
		{
            return ConvertTo.ToObjectString(e);
		}

		/// <summary>
		/// The filter uses description and pattern pairs separated by '|', e.g. "Text|*.txt"; a
		/// malformed string throws ArgumentException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDialogFilter(object e, object m)
		{
			((FileDialog)e).Filter = (string)m;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDialogFileName(object e, object m)
		{
			((FileDialog)e).FileName = (string)m;
		}

		/// <summary>
		/// Blocks until the dialog closes; FileName from GetDialogFileName is only meaningful when
		/// the result is DialogResult.OK.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowDialog(object e)
		{
            DialogResult d = ((System.Windows.Forms.CommonDialog)e).ShowDialog();
			return d;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDialogFileName(object e)
		{
			return ((FileDialog)e).FileName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReplaceWeiboEmoji(object e)
		{
            return WeiboEmoji.ReplaceWBEmoji(e);
		}

		/// <summary>
		/// Lowercases with the current culture, so results can differ between machine locales.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ToLower(object e)
		{
            return ((string)e).ToLower();
		}

		/// <summary>
		/// DataTable building runs in order: add columns through GetColumns and AddColumn, create a
		/// row with NewRow, fill it with SetRowValue, then attach it with GetRows and AddRow.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetColumns(object e)
		{
			return ((System.Data.DataTable)e).Columns;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddColumn(object e, object m)
		{
            ((System.Data.DataColumnCollection)e).Add((System.Data.DataColumn)m);
		}

		/// <summary>
		/// The new row has the table's schema but is not part of Rows until AddRow is called.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object NewRow(object e)
		{
            System.Data.DataRow m = ((System.Data.DataTable)e).NewRow();
			return m;
		}

		/// <summary>
		/// A '+' decodes to a space and %XX sequences are decoded as UTF-8.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object UrlDecode(object e)
		{
            return HttpUtility.UrlDecode((string)e);
		}

		/// <summary>
		/// The column name must exist in the table or ArgumentException is thrown.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetRowValue(object e, object m, object o)
		{
            ((System.Data.DataRow)e)[(string)m] = o;
		}

		/// <summary>
		/// The operator compares ordinally and accepts nulls on either side without throwing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StringNotEquals(object e, object m)
		{
			return (string)e != (string)m;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRows(object e)
		{
            System.Data.DataRowCollection m = ((System.Data.DataTable)e).Rows;
			return m;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddRow(object e, object m)
		{
			((System.Data.DataRowCollection)e).Add((System.Data.DataRow)m);
		}

		/// <summary>
		/// Returns null at end of input, which is the loop's stop condition before CloseReader.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReadLine(object e)
		{
            string m = ((System.IO.TextReader)e).ReadLine();
			return m;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseReader(object e)
		{
			((System.IO.TextReader)e).Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPostMode(object e, int value)
		{
			((wwHttp)e).PostMode = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetKeepAlive(object e, bool value)
		{
			((wwHttp)e).KeepAlive = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddPostKey(object e, object m, object o)
		{
            ((wwHttp)e).AddPostKey((string)m, (string)o);
		}

		/// <summary>
		/// Returns the timestamp in UTC regardless of the machine's time zone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DateTime GetLastWriteTimeUtc(object e)
		{
            DateTime d = File.GetLastWriteTimeUtc((string)e);
			return d;
		}

		/// <summary>
		/// A start index equal to the length gives an empty string; a larger one throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SubstringFrom(object e, int m)
		{
            string invalidFileName = ((string)e).Substring(m);
			return invalidFileName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUrlStream(object e, object m)
		{
            object m2 = ((wwHttp)e).GetUrlStream((string)m);
			return m2;
		}

		/// <summary>
		/// WebHeaderCollection derives from NameValueCollection, which is why GetHeaderValue can
		/// read from the returned object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetHeaders(object e)
		{
            System.Net.WebHeaderCollection m = ((wwHttp)e).Headers;
			return m;
		}

		/// <summary>
		/// Returns null for a missing header; repeated headers come back as one comma-joined
		/// string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetHeaderValue(object e, object m)
		{
			return ((NameValueCollection)e)[(string)m];
		}

		/// <summary>
		/// Culture-sensitive comparison, unlike the ordinal equality helpers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool EndsWith(object e, object m)
		{
			return ((string)e).EndsWith((string)m);
		}

		/// <summary>
		/// Forwards the reader and the flag to wwHttp.jieya_Stream and returns its result as
		/// object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object DecompressStream(object e, object m, bool noz)
		{
			object m2 = ((wwHttp)e).jieya_Stream((StreamReader)m, noz);
			return m2;
		}

		/// <summary>
		/// Returns false, rather than throwing, for null, invalid or inaccessible paths.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool FileExists(object e)
		{
            return File.Exists((string)e);
		}

		/// <summary>
		/// Overwrites any existing file and writes UTF-8; the writer is meant to be used with
		/// WriteLine, FlushWriter and CloseWriter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateText(object e)
		{
            StreamWriter m = File.CreateText((string)e);
			return m;
		}

		/// <summary>
		/// Works for both DataRowCollection and DataColumnCollection, since both derive from
		/// InternalDataCollectionBase; GetCollectionCount relies on the same base.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCollectionEnumerator(object e)
		{
			return ((System.Data.InternalDataCollectionBase)e).GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCurrent(object e)
		{
			return ((System.Collections.IEnumerator)e).Current;
		}

		/// <summary>
		/// Reads by column ordinal; an empty cell returns DBNull.Value, not null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRowValue(object e, int m)
		{
			return ((System.Data.DataRow)e)[m];
		}

		/// <summary>
		/// Spaces become '+' and non-ASCII characters are percent-encoded as UTF-8.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object UrlEncode(object e)
		{
            return HttpUtility.UrlEncode((string)e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetCollectionCount(object e)
		{
            int count = ((System.Data.InternalDataCollectionBase)e).Count;
			return count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteLine(object e, object m)
		{
			((System.IO.TextWriter)e).WriteLine((string)m);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void FlushWriter(object e)
		{
			((System.IO.TextWriter)e).Flush();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseWriter(object e)
		{
			((System.IO.TextWriter)e).Close();
		}

		/// <summary>
		/// Throws ArgumentException if the property already exists; ContainsKey or SetTokenValue
		/// avoid that.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddJObjectProperty(object e, object m, object o)
		{
            ((JObject)e).Add((string)m, (JToken)o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object IntToJToken(int e)
		{
            return (JToken)e;
		}

		/// <summary>
		/// Formatting.Indented produces multi-line output and Formatting.None compact output; the
		/// converter array may be empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object TokenToString(object e, Formatting m, object o)
		{
			return ((JToken)e).ToString(m, (JsonConverter[])o);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ContainsKey(object e, object m)
		{
			return ((JObject)e).ContainsKey((string)m);
		}

		/// <summary>
		/// Null-tolerant ordinal equality, e.g. two null strings compare equal here, whereas
		/// StringEquals throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StringEqualsOperator(object e, object m)
		{
			return (string)e == (string)m;
		}

		/// <summary>
		/// Null elements in the array are treated as empty strings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatArray(object e)
		{
			return string.Concat((string[])e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.SKGYHu7zJVJej();
		}

		/// <summary>
		/// Holds a request JObject in reqObj and tests list items against it; the constructor runs
		/// InitializeRuntime and then fDRTRaXRPQj35oToucH on the new instance, so reqObj must be
		/// set after construction and before MatchesRequest is used.
		/// </summary>
		private sealed class RequestMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public RequestMatcher()
			{
                InitializeRuntime();
                fDRTRaXRPQj35oToucH(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesRequest(JObject item)
			{
                // Reads one property from the item and another from reqObj, using keys from
                // GetString, and compares their text ordinally; if either property is missing, the
                // indexer yields null and ToString throws NullReferenceException.
                return StringEquals(GetValue(item, GetString(4064)).ToString(), GetValue(reqObj, GetString(4014)).ToString());
			}

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime()
            {
                cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.SKGYHu7zJVJej();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysTrue()
			{
				bool flag = true;
				return flag;
			}

            [MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysFalse()
			{
                bool flag = false;
                return flag;
            }

			/// <summary>
			/// Returns the key text for a numeric identifier from
			/// btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9; GetValue casts the result to string.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetString(int e)
			{
                return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(e);
            }

            /// <summary>
            /// Returns null when the key is absent.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetValue(object e, object m)
			{
                return ((JObject)e)[(string)m];
            }

		/// <summary>
		/// Unlike the outer StringEquals, this uses the operator and so tolerates null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool StringEquals(object e, object m)
			{
                return (string)e == (string)m;
            }

			/// <summary>
			/// Must be assigned before MatchesRequest runs, or the cast JObject is null and
			/// indexing it throws.
			/// </summary>
			public JObject reqObj;
		}

		/// <summary>
		/// Same pattern as RequestMatcher, but compares against the JObject held in jsessionmsg;
		/// its constructor calls cm5BpMXVHxom1Gmhc2V after InitializeRuntime.
		/// </summary>
		private sealed class SessionMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SessionMatcher()
			{
                InitializeRuntime();
                cm5BpMXVHxom1Gmhc2V(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesSession(JObject item)
			{
                // Both sides are converted with ToString, so a numeric token and a string with the
                // same digits compare equal, e.g. 12 and "12".
                return StringEquals(GetValue(item, GetString(4064)).ToString(), GetValue(jsessionmsg, GetString(4014)).ToString());
			}

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime()
            {
                cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.SKGYHu7zJVJej();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysTrue()
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysFalse()
			{
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetString(int e)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(e);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetValue(object e, object m)
			{
				return ((JObject)e)[(string)m];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool StringEquals(object e, object m)
			{
				return (string)e == (string)m;
			}

			public JObject jsessionmsg;
		}

		/// <summary>
		/// Same comparison logic as SessionMatcher, with its own jsessionmsg field and a
		/// constructor that calls RBrFtNXpXTOjamA16x0.
		/// </summary>
		private sealed class SessionItemMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SessionItemMatcher()
			{
                InitializeRuntime();
                RBrFtNXpXTOjamA16x0(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesSession(JObject item)
			{
                // Fails with NullReferenceException when jsessionmsg is unset or either property
                // is absent.
                return StringEquals(GetValue(item, GetString(4064)).ToString(), GetValue(jsessionmsg, GetString(4014)).ToString());
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime()
            {
                cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.SKGYHu7zJVJej();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysTrue()
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysFalse()
			{
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetString(int e)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(e);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetValue(object e, object m)
			{
				return ((JObject)e)[(string)m];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool StringEquals(object e, object m)
			{
				return (string)e == (string)m;
			}

			public JObject jsessionmsg;
		}

		/// <summary>
		/// Compares an item property with the plain string in WeiboID instead of a second JObject;
		/// its constructor calls V9pxBX6AbTqF8V7dHFv after InitializeRuntime.
		/// </summary>
		private sealed class WeiboIdMatcher
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public WeiboIdMatcher()
			{
                InitializeRuntime();
                V9pxBX6AbTqF8V7dHFv(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal bool MatchesWeiboId(JObject item)
			{
                // The item side comes from ToString and is never null, so a null WeiboID makes
                // every item fail to match.
                return StringEquals(GetValue(item, GetString(4064)).ToString(), WeiboID);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void InitializeRuntime()
            {
                cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.SKGYHu7zJVJej();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysTrue()
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AlwaysFalse()
			{
				return false;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetString(int e)
			{
				return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(e);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetValue(object e, object m)
			{
				return ((JObject)e)[(string)m];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool StringEquals(object e, object m)
			{
				return (string)e == (string)m;
			}

            /// <summary>
            /// Set by the caller after construction and before MatchesWeiboId is used.
            /// </summary>
            public string WeiboID;
		}
    }
}
