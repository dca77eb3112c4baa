/*
 * Five entry points each take a JSON text, parse it into a JObject, read a fixed set of fields by
 * keys obtained from GetText, and pass those values on to a sender method along with owner and
 * state. Every method follows the same path: empty input, a null or empty object, or a missing
 * required field stops the call before anything is sent. Any exception is caught and written to
 * the log with a prefix specific to that method, and it is never rethrown. The bool-returning
 * variants report the sender's result, or false on every early exit and on every caught exception;
 * SubmitRecord and ResubmitRecord discard it.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Dal
{
	public partial class Dao360TGServerPlus
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool TrySubmitRecord(object jsonData, object owner, object state)
		{
			// result is assigned only from SendRecord, so every early return and every caught
			// exception leaves it false.
			bool result = false;
			try
			{
				// ToText is applied to jsonData twice, once for this emptiness check and once
				// again for parsing.
				if (IsEmpty(ToText(jsonData)))
				{
					return result;
				}
				// If ParseJson yields a non-null value that is not a JObject, this cast throws
				// InvalidCastException, which the catch below logs, and the method returns false.
				JObject obj = (JObject)ParseJson(ToText(jsonData));
				if (obj == null || GetCount(obj) == 0)
				{
					return result;
				}
				// Each field is read with GetToken and then converted by ToText. Only the first,
				// second and ninth values are checked afterwards, so the others reach SendRecord
				// as they are, even if empty.
				string text = (string)ToText(GetToken(obj, GetText(33612)));
				string text2 = (string)ToText(GetToken(obj, GetText(6546)));
				string text3 = (string)ToText(GetToken(obj, GetText(98794)));
				string text4 = (string)ToText(GetToken(obj, GetText(98814)));
				string text5 = (string)ToText(GetToken(obj, GetText(98928)));
				string text6 = (string)ToText(GetToken(obj, GetText(98954)));
				string text7 = (string)ToText(GetToken(obj, GetText(139922)));
				string text8 = (string)ToText(GetToken(obj, GetText(100130)));
				string text9 = (string)ToText(GetToken(obj, GetText(20844)));
				string text10 = (string)ToText(GetToken(obj, GetText(100396)));
				// The first two fields are required by all five methods; this one also requires
				// the ninth.
				if (IsEmpty(text) || IsEmpty(text2))
				{
					return result;
				}
				if (IsEmpty(text9))
				{
					return result;
				}
				result = SendRecord(text, text2, text3, text4, text5, text6, text7, text8, text9, text10, owner, state);
			}
			catch (Exception ex)
			{
				// The log entry is a fixed prefix joined with the error text, so a failure shows
				// up only in the log and in the false return value.
				WriteLog(Concat(GetText(207438), GetErrorText(ex).ToString()));
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SubmitRecord(object jsonData, object owner, object state)
		{
			try
			{
				// This body matches TrySubmitRecord step for step, but it has no return value, so
				// callers cannot tell a skipped record from a failed send.
				if (IsEmpty(ToText(jsonData)))
				{
					return;
				}
				JObject obj = (JObject)ParseJson(ToText(jsonData));
				if (obj == null || GetCount(obj) == 0)
				{
					return;
				}
				string text = (string)ToText(GetToken(obj, GetText(33612)));
				string text2 = (string)ToText(GetToken(obj, GetText(6546)));
				string text3 = (string)ToText(GetToken(obj, GetText(98794)));
				string text4 = (string)ToText(GetToken(obj, GetText(98814)));
				string text5 = (string)ToText(GetToken(obj, GetText(98928)));
				string text6 = (string)ToText(GetToken(obj, GetText(98954)));
				string text7 = (string)ToText(GetToken(obj, GetText(139922)));
				string text8 = (string)ToText(GetToken(obj, GetText(100130)));
				string text9 = (string)ToText(GetToken(obj, GetText(20844)));
				string text10 = (string)ToText(GetToken(obj, GetText(100396)));
				if (IsEmpty(text) || IsEmpty(text2))
				{
					return;
				}
				if (IsEmpty(text9))
				{
					return;
				}
				// The bool that SendRecord returns is dropped here.
				SendRecord(text, text2, text3, text4, text5, text6, text7, text8, text9, text10, owner, state);
			}
			catch (Exception ex)
			{
				WriteLog(Concat(GetText(207562), GetErrorText(ex).ToString()));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResubmitRecord(object jsonData, object owner, object state)
		{
			try
			{
				// This body is the same as SubmitRecord; the two differ only in the log prefix
				// written on failure.
				if (IsEmpty(ToText(jsonData)))
				{
					return;
				}
				JObject obj = (JObject)ParseJson(ToText(jsonData));
				if (obj == null || GetCount(obj) == 0)
				{
					return;
				}
				string text = (string)ToText(GetToken(obj, GetText(33612)));
				string text2 = (string)ToText(GetToken(obj, GetText(6546)));
				string text3 = (string)ToText(GetToken(obj, GetText(98794)));
				string text4 = (string)ToText(GetToken(obj, GetText(98814)));
				string text5 = (string)ToText(GetToken(obj, GetText(98928)));
				string text6 = (string)ToText(GetToken(obj, GetText(98954)));
				string text7 = (string)ToText(GetToken(obj, GetText(139922)));
				string text8 = (string)ToText(GetToken(obj, GetText(100130)));
				string text9 = (string)ToText(GetToken(obj, GetText(20844)));
				string text10 = (string)ToText(GetToken(obj, GetText(100396)));
				if (IsEmpty(text) || IsEmpty(text2))
				{
					return;
				}
				if (IsEmpty(text9))
				{
					return;
				}
				SendRecord(text, text2, text3, text4, text5, text6, text7, text8, text9, text10, owner, state);
			}
			catch (Exception ex)
			{
				WriteLog(Concat(GetText(207706), GetErrorText(ex).ToString()));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool TrySubmitShortRecord(object jsonData, object owner, object state)
		{
			// flag stays false unless SendShortRecord returns a value, just as result does in
			// TrySubmitRecord.
			bool flag = false;
			try
			{
				if (IsEmpty(ToText(jsonData)))
				{
					return flag;
				}
				JObject obj = (JObject)ParseJson(ToText(jsonData));
				if (obj == null || GetCount(obj) == 0)
				{
					return flag;
				}
				// The short variant reads six fields, including one key that no other method here
				// reads, and it omits several keys used by TrySubmitRecord.
				string text = (string)ToText(GetToken(obj, GetText(33612)));
				string text2 = (string)ToText(GetToken(obj, GetText(6546)));
				string text3 = (string)ToText(GetToken(obj, GetText(98814)));
				string text4 = (string)ToText(GetToken(obj, GetText(98928)));
				string text5 = (string)ToText(GetToken(obj, GetText(100344)));
				string text6 = (string)ToText(GetToken(obj, GetText(100396)));
				// Only the first two fields are required here; there is no check corresponding to
				// the ninth-field check in TrySubmitRecord.
				if (IsEmpty(text) || IsEmpty(text2))
				{
					return flag;
				}
				flag = SendShortRecord(text, text2, text3, text4, text5, text6, owner, state);
			}
			catch (Exception ex)
			{
				WriteLog(Concat(GetText(207856), GetErrorText(ex).ToString()));
			}
			return flag;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool TrySubmitExtendedRecord(object jsonData, object owner, object state)
		{
			bool result = false;
			try
			{
				if (IsEmpty(ToText(jsonData)))
				{
					return result;
				}
				JObject obj = (JObject)ParseJson(ToText(jsonData));
				if (obj == null || GetCount(obj) == 0)
				{
					return result;
				}
				// The extended variant reads eleven fields, and most of their keys are not read by
				// TrySubmitRecord.
				string text = (string)ToText(GetToken(obj, GetText(33612)));
				string text2 = (string)ToText(GetToken(obj, GetText(6546)));
				string text3 = (string)ToText(GetToken(obj, GetText(98814)));
				string text4 = (string)ToText(GetToken(obj, GetText(98898)));
				string text5 = (string)ToText(GetToken(obj, GetText(98928)));
				string text6 = (string)ToText(GetToken(obj, GetText(98954)));
				string text7 = (string)ToText(GetToken(obj, GetText(98774)));
				string text8 = (string)ToText(GetToken(obj, GetText(98754)));
				string text9 = (string)ToText(GetToken(obj, GetText(98718)));
				string text10 = (string)ToText(GetToken(obj, GetText(98734)));
				string text11 = (string)ToText(GetToken(obj, GetText(98976)));
				// Only the first two of the eleven values are checked; the other nine may be empty
				// when passed to SendExtendedRecord.
				if (IsEmpty(text) || IsEmpty(text2))
				{
					return result;
				}
				result = SendExtendedRecord(text, text2, text3, text4, text5, text6, text7, text8, text9, text10, text11, owner, state);
			}
			catch (Exception ex)
			{
				// Each method uses a distinct log prefix, so a log entry shows which entry point
				// failed.
				WriteLog(Concat(GetText(207980), GetErrorText(ex).ToString()));
			}
			return result;
		}
	}
}
