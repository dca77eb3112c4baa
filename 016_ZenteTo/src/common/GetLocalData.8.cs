/*
 * Reads and updates customer profile records through DataAccessSqlite, and wraps many .NET calls
 * as helpers that take and return object. GetProfileInfo pulls two keys from a request object,
 * formats them into query text and returns the first result table as JSON through OutRet.
 * UpdateCustomerInfo builds a batch of statements in a StringBuilder and runs it with one
 * ExecuteSql call; an insert carrying a fresh Guid goes first when Exists finds no record. All
 * literal text pieces come from DecodeString by numeric id, and each value passes through
 * EscapeSqlValue before it is formatted in. The object-typed helpers cast their arguments, so a
 * wrong type throws InvalidCastException.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
namespace ZenteTo.Common
{
	internal partial class GetLocalData
	{
		public static string GetProfileInfo(object reqObj)
		{
			string profileJson = string.Empty;
			// A missing key makes GetJsonValue return null, and the ToString call then throws
			// NullReferenceException.
			string userKey = EscapeSqlValue(GetJsonValue(reqObj, DecodeString(10042)).ToString());
			string customerKey = EscapeSqlValue(GetJsonValue(reqObj, DecodeString(4268)).ToString());
			DataAccessSqlite dataAccess = new DataAccessSqlite();
			DataSet dataSet = dataAccess.Query((string)string.Format((string)DecodeString(189524), userKey, customerKey), null);
			// Only a result with no tables at all takes the error path; a table with zero rows is
			// still serialized below.
			if (dataSet.Tables.Count == 0)
			{
				return OutRet.JsonResult((string)DecodeString(1776), null, (string)DecodeString(151690));
			}
			profileJson = JsonConvert.SerializeObject(dataSet.Tables[0], PublicData.JsonSetting1);
			return OutRet.JsonResultData((string)DecodeString(5194), profileJson, string.Empty, 0L, 0, 0);
		}

		public static string UpdateCustomerInfo(object obj)
		{
			// The user key comes from the outer request object, while the customer key is read
			// from the nested customer object.
			string userKey = EscapeSqlValue(ToObjectString(GetJsonValue(obj, DecodeString(10042))));
			object customerData = GetJsonValue(obj, DecodeString(5902));
			string customerKey = EscapeSqlValue(ToObjectString(GetJsonValue(customerData, DecodeString(15146))));
			StringBuilder fieldsBuilder = new StringBuilder();
			StringBuilder sqlBuilder = new StringBuilder();
			// Each token is cast to JProperty, so customerData must be a JObject; a null
			// customerData fails when it is iterated.
			foreach (JToken token in (IEnumerable<JToken>)customerData)
			{
				JProperty property = (JProperty)(object)token;
				string name = (string)property.Name;
				int fieldTextId;
				// Only the ten recognized property names add a fragment; every other property is
				// skipped by the continue below.
				if (name == (string)DecodeString(190772))
				{
					fieldTextId = 191086;
				}
				else if (name == (string)DecodeString(15250))
				{
					fieldTextId = 191018;
				}
				else if (name == (string)DecodeString(190670))
				{
					fieldTextId = 190848;
				}
				else if (name == (string)DecodeString(15212))
				{
					fieldTextId = 191058;
				}
				else if (name == (string)DecodeString(190756))
				{
					fieldTextId = 191038;
				}
				else if (name == (string)DecodeString(190702))
				{
					fieldTextId = 190956;
				}
				else if (name == (string)DecodeString(6728))
				{
					fieldTextId = 190922;
				}
				else if (name == (string)DecodeString(15372))
				{
					fieldTextId = 190812;
				}
				else if (name == (string)DecodeString(6786))
				{
					fieldTextId = 190888;
				}
				else if (name == (string)DecodeString(190730))
				{
					fieldTextId = 190988;
				}
				else
				{
					continue;
				}
				// Each fragment is the field text, then the escaped value, then a separator text,
				// all appended into one string.
				AppendText(fieldsBuilder, string.Concat(DecodeString(fieldTextId), EscapeSqlValue(property.Value), DecodeString(68322)));
			}
			DataAccessSqlite dataAccess = new DataAccessSqlite();
			// When no record matches the customer and user keys, an insert with a new Guid is
			// queued ahead of the update, so the update in the same batch has a row to change.
			if (!dataAccess.Exists((string)string.Format((string)DecodeString(191120), customerKey, userKey)))
			{
				Guid newId = Guid.NewGuid();
				AppendText(sqlBuilder, string.Format((string)DecodeString(191268), newId.ToString(), userKey, customerKey));
			}
			// The collected field fragments sit between two fixed texts, and the customer key and
			// user key are the format arguments, in that order.
			AppendText(sqlBuilder, string.Format((string)string.Concat(DecodeString(191426), fieldsBuilder.ToString(), DecodeString(191490)), customerKey, userKey));
			// The presence checks below run on a reparsed copy of the same content. The JObject
			// indexer returns null only when a key is absent; a key whose JSON value is null still
			// passes the check.
			JObject customerObject = (JObject)JObject.Parse(customerData.ToString());
			if (GetJsonValue(customerObject, DecodeString(6728)) != null)
			{
				string tagValue = EscapeSqlValue(ToObjectString(GetJsonValue(customerData, DecodeString(6728))));
				string firstSql = (string)string.Format((string)DecodeString(191648), tagValue, customerKey, userKey);
				string secondSql = (string)string.Format((string)DecodeString(191854), tagValue, customerKey, userKey);
				AppendText(sqlBuilder, firstSql);
				AppendText(sqlBuilder, secondSql);
			}
			if (GetJsonValue(customerObject, DecodeString(15372)) != null && GetJsonValue(customerObject, DecodeString(190670)) != null)
			{
				// The two escaped values are joined by a separator text, and the same combined
				// value is used in both statements.
				string combined = (string)string.Concat(EscapeSqlValue(ToObjectString(GetJsonValue(customerData, DecodeString(15372)))), DecodeString(2014), EscapeSqlValue(ToObjectString(GetJsonValue(customerData, DecodeString(190670)))));
				string firstSql = (string)string.Format((string)DecodeString(192036), combined, customerKey, userKey);
				string secondSql = (string)string.Format((string)DecodeString(192222), combined, customerKey, userKey);
				AppendText(sqlBuilder, firstSql);
				AppendText(sqlBuilder, secondSql);
			}
			if (GetJsonValue(customerObject, DecodeString(190772)) != null)
			{
				string value = EscapeSqlValue(ToObjectString(GetJsonValue(customerObject, DecodeString(190772))));
				AppendText(sqlBuilder, string.Format((string)DecodeString(192392), value, customerKey, userKey));
			}
			// All queued statements run in one call, and the result text depends only on whether
			// the affected count is zero.
			int affected = dataAccess.ExecuteSql(sqlBuilder.ToString());
			if (affected == 0)
			{
				return (string)DecodeString(1776);
			}
			return (string)DecodeString(192556);
		}

		/// <summary>
		/// Runs once before the first static member is used; it creates the stopwatch but does not
		/// start it.
		/// </summary>
		static GetLocalData()
		{
			_watchForEveryUpdate = new Stopwatch();
		}

		private static string EscapeSqlValue(object value)
		{
			// Doubles each single quote, so O'Brien becomes O''Brien. A null value returns null
			// rather than an empty string.
			return value == null ? null : value.ToString().Replace("'", "''");
		}

		internal static object DecodeString(int id)
		{
			return btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}

		internal static object GetTables(object dataSet) => ((DataSet)dataSet).Tables;

		/// <summary>
		/// DataTableCollection and DataRowCollection both derive from InternalDataCollectionBase,
		/// so this counts tables or rows.
		/// </summary>
		internal static int GetCount(object collection) => ((InternalDataCollectionBase)collection).Count;

		internal static object GetTable(object tables, int index) => ((DataTableCollection)tables)[index];

		internal static object GetJsonSettings()
		{
			return PublicData.JsonSetting1;
		}

		internal static object SerializeObject(object value, object settings)
		{
			return JsonConvert.SerializeObject(value, (JsonSerializerSettings)settings);
		}

		internal static object GetRows(object table) => ((DataTable)table).Rows;

		internal static object GetCollectionEnumerator(object collection) => ((InternalDataCollectionBase)collection).GetEnumerator();

		/// <summary>
		/// Valid only after a MoveNext call has returned true.
		/// </summary>
		internal static object GetCurrent(object enumerator) => ((global::System.Collections.IEnumerator)enumerator).Current;

		internal static object GetRowItem(object row, int index) => ((DataRow)row)[index];

		/// <summary>
		/// A null separator array makes string.Split split on whitespace.
		/// </summary>
		internal static object SplitString(object text, object separators) => ((string)text).Split((char[])separators);

		internal static bool IsNullOrEmpty(object text)
		{
			return string.IsNullOrEmpty((string)text);
		}

		internal static bool MoveNext(object enumerator) => ((global::System.Collections.IEnumerator)enumerator).MoveNext();

		internal static void DisposeObject(object disposable) => ((IDisposable)disposable).Dispose();

		/// <summary>
		/// Returns null for an absent key. A non-JObject argument throws InvalidCastException.
		/// </summary>
		internal static object GetJsonValue(object jsonObject, object key) => ((JObject)jsonObject)[(string)key];

		internal static object ToObjectString(object value)
		{
			return ConvertTo.ToObjectString(value);
		}

		internal static object TrimString(object text) => ((string)text).Trim();

		internal static object FormatString(object format, object arg)
		{
			return string.Format((string)format, arg);
		}

		internal static int ToInt(object value)
		{
			return ConvertTo.ToInt(value);
		}

		internal static object GetMultipleConditionValue(object value)
		{
			return GetMultipleCondition(value);
		}

		/// <summary>
		/// Returns the same builder, so calls can be chained.
		/// </summary>
		internal static object AppendText(object builder, object text) => ((StringBuilder)builder).Append((string)text);

		internal static object GetAllCompanyIDsValue()
		{
			return GetAllCompanyIDs();
		}

		internal static object AppendFormatTwo(object builder, object format, object arg0, object arg1) => ((StringBuilder)builder).AppendFormat((string)format, arg0, arg1);

		internal static object AppendFormatOne(object builder, object format, object arg0) => ((StringBuilder)builder).AppendFormat((string)format, arg0);

		/// <summary>
		/// Throws NullReferenceException when text is null. StringEqualsOperator below returns a
		/// result for null inputs instead of throwing.
		/// </summary>
		internal static bool StringEquals(object text, object other) => ((string)text).Equals((string)other);

		internal static object FormatStringArray(object format, object args)
		{
			return string.Format((string)format, (object[])args);
		}

		internal static DateTime ToDateTime(object value)
		{
			return ConvertTo.ToDateTime(value);
		}

		internal static bool StringEqualsOperator(object text, object other)
		{
			return (string)text == (string)other;
		}

		internal static bool GetNoPreviewViewHistory()
		{
			return PublicData.NoPerviewViewHistory;
		}

		internal static bool ParseBool(object text)
		{
			// Accepts only "true" or "false", ignoring case and surrounding white space. Any other
			// text throws FormatException, and null throws ArgumentNullException.
			return bool.Parse((string)text);
		}

		internal static object ConcatStrings(object first, object second)
		{
			return string.Concat((string)first, (string)second);
		}

		internal static object AppendFormatArray(object builder, object format, object args) => ((StringBuilder)builder).AppendFormat((string)format, (object[])args);

		internal static int GetLength(object builder) => ((StringBuilder)builder).Length;
	}
}
