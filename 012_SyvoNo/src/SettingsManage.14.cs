/*
 * Collects thin static adapters that take untyped object arguments, cast each one to the type its
 * operation needs, and forward to a single framework call, Json.NET call or project helper,
 * returning the result as object or as a primitive. The rest of the partial class can therefore
 * pass loosely typed values through these methods. Where a cast is made it is the only type check:
 * a wrong runtime type throws InvalidCastException, and a null receiver throws
 * NullReferenceException once a member is called on it. None of the methods keeps state of its
 * own; the nested collector holds two string lists that its methods fill together or one at a
 * time.
 */
using HistoryRecord.Common.Http;
using NPOIHelper = ObviNor.Common.NPOIHelper;
using ObdaNor;
using Net.HtmlUI;
using NPOI.SS.Formula.Functions;
using NPOI.SS.UserModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Windows.Forms;
using System.Linq.Expressions;
using Newtonsoft.Json.Converters;
using System.Collections;
using Microsoft.Win32; 
using C1.C1Zip;

namespace SyvoNo
{
    using ProcessMessageSender = SendProcessMessage;

    public partial class SettingsManage
    {
        internal static object GetExceptionMessage(object a)
        {
            // The cast throws InvalidCastException when a is not an Exception, before any message
            // is read.
            return ((System.Exception)a).Message;
        }

        internal static object ToUpperString(object a)
        {
            // ToUpper with no argument uses the current culture, so the same input can give
            // different results on machines with different locale settings.
            return ((string)a).ToUpper();
        }

        internal static bool StringEquals(object a, object b)
        {
            // Both operands are cast to string so that == compares text rather than object
            // references; two nulls compare equal, while null and an empty string do not.
            return (string)a == (string)b;
        }

        internal static object GetJPropertyName(object a)
        {
            return ((Newtonsoft.Json.Linq.JProperty)a).Name;
        }

        internal static bool IsNoLimitLengthSetting(object a)
        {
            return CheckData.JudgeNoLimitLengthSetting(a);
        }

        internal static object GetJPropertyValue(object a)
        {
            return ((Newtonsoft.Json.Linq.JProperty)a).Value;
        }

        internal static int GetStringLength(object a)
        {
            return ((string)a).Length;
        }

        internal static object UrlDecodeString(object a)
        {
            // Decodes exactly one level, turning + into a space and each %XX escape into its
            // character, so "%2541" becomes "%41" and not "A".
            return System.Web.HttpUtility.UrlDecode((string)a);
        }

        internal static object SplitString(object a, object b)
        {
            // Empty entries are kept, so "a,,b" split on ',' yields three items, the middle one
            // empty.
            return ((string)a).Split((char[])b);
        }

        internal static object CheckString(object a)
        {
            return CheckData.Check_String(a);
        }

        internal static bool MoveNextEnumerator(object a)
        {
            return ((System.Collections.IEnumerator)a).MoveNext();
        }

        internal static void DisposeObject(object a)
        {
            ((System.IDisposable)a).Dispose();
        }

        internal static object IntToJToken(int a)
        {
            // The implicit conversion wraps the int in a new integer JValue.
            return (Newtonsoft.Json.Linq.JToken)a;
        }

        internal static void AddJObjectProperty(object a, object b, object e)
        {
            ((Newtonsoft.Json.Linq.JObject)a).Add((string)b, (Newtonsoft.Json.Linq.JToken)e);
        }

        internal static bool QueueThreadPoolWorkItem(object a, object b)
        {
            // True only means the work item was queued; the callback runs later on a pool thread
            // with b as its state, so callers cannot assume it has finished when this returns.
            return System.Threading.ThreadPool.QueueUserWorkItem((System.Threading.WaitCallback)a, b);
        }

        internal static int GetJContainerCount(object a)
        {
            // Counts direct children only: properties of a JObject or elements of a JArray, with
            // nested tokens not counted.
            return ((Newtonsoft.Json.Linq.JContainer)a).Count;
        }

        internal static object DeepCloneJToken(object a)
        {
            // The whole token tree is copied, so later edits to the clone leave the source token
            // unchanged.
            return ((Newtonsoft.Json.Linq.JToken)a).DeepClone();
        }

        internal static bool RemoveJObjectProperty(object a, object b)
        {
            // Returns false, without throwing, when no property has that name.
            return ((Newtonsoft.Json.Linq.JObject)a).Remove((string)b);
        }

        internal static System.DateTime GetCurrentDateTime()
        {
            // Local time, not UTC, so comparisons with UTC values from elsewhere would be offset.
            return System.DateTime.Now;
        }

        internal static object DeserializeJsonObject(object a)
        {
            // With no target type the result depends on the text: a JSON object comes back as a
            // JObject and an array as a JArray, so callers must cast according to what they
            // expect.
            return Newtonsoft.Json.JsonConvert.DeserializeObject((string)a);
        }

        internal static object GetJObjectValue(object a, object b)
        {
            // A missing property name yields null rather than an exception.
            return ((Newtonsoft.Json.Linq.JObject)a)[(string)b];
        }

        internal static bool CheckBoolValue(object a)
        {
            return CheckData.Check_Bool(a);
        }

        internal static object StringToJToken(object a)
        {
            return (Newtonsoft.Json.Linq.JToken)(string)a;
        }

        internal static int ParseStringToInt(object a)
        {
            // Convert.ToInt32 returns 0 for a null string but throws FormatException for empty or
            // non-numeric text and OverflowException beyond the Int32 range; ParseInt throws for
            // null as well.
            return System.Convert.ToInt32((string)a);
        }

        internal static object GetPC(int authkey)
        {
            return LRAuthCache.GetPC(authkey);
        }

        internal static bool ToBooleanValue(object a)
        {
            // Convert.ToBoolean on an object returns false for null, parses "true" or "false" in
            // any letter case, and treats any nonzero number as true.
            return System.Convert.ToBoolean(a);
        }

        internal static object ParseJArray(object a)
        {
            // Throws JsonReaderException when the text is not a JSON array; ParseJObject does the
            // same for text that is not an object.
            return Newtonsoft.Json.Linq.JArray.Parse((string)a);
        }

        internal static object GetJArrayItem(object a, int b)
        {
            // An index outside the array throws ArgumentOutOfRangeException.
            return ((Newtonsoft.Json.Linq.JArray)a)[b];
        }

        internal static object ParseJObject(object a)
        {
            return Newtonsoft.Json.Linq.JObject.Parse((string)a);
        }

        internal static object SerializeObjectWithFormatting(object a, Newtonsoft.Json.Formatting b)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(a, b);
        }

        internal static object JTokenToStringWithConverters(object a, Newtonsoft.Json.Formatting b, object e)
        {
            // The converters in e are applied while writing, so the same token can render
            // differently from its plain ToString.
            return ((Newtonsoft.Json.Linq.JToken)a).ToString(b, (Newtonsoft.Json.JsonConverter[])e);
        }

        internal static object SendHttpPostRequest(object a, object b, bool isUseGlobalDefaultWebProxy)
        {
            return HttpUtil.SendHttpPost((string)a, (string)b, isUseGlobalDefaultWebProxy);
        }

        internal static bool ParseBool(object a)
        {
            // Accepts only "true" or "false" in any case, with surrounding whitespace allowed;
            // "1", "yes" or null throw.
            return bool.Parse((string)a);
        }

        internal static object FormatString(object a, object b, object e, object i)
        {
            // Exactly three arguments are supplied, so a placeholder such as {3} in the format
            // string throws FormatException.
            return string.Format((string)a, b, e, i);
        }

        internal static void SetJObjectValue(object a, object b, object e)
        {
            ((Newtonsoft.Json.Linq.JObject)a)[(string)b] = (Newtonsoft.Json.Linq.JToken)e;
        }

        internal static object GetJTokenItem(object a, object b)
        {
            // On a JObject the key b is a property name and on a JArray an integer index; a plain
            // JValue has no children and throws InvalidOperationException.
            return ((Newtonsoft.Json.Linq.JToken)a)[b];
        }

        internal static System.DateTime ParseDateTime(object a)
        {
            // Parsing follows the current culture's date format, so text such as "03/04/2020" can
            // mean different days on different machines.
            return System.Convert.ToDateTime((string)a);
        }

        internal static bool IsFirstDateLater(System.DateTime a, System.DateTime b)
        {
            // Strictly later: equal times return false, and the comparison ignores DateTimeKind.
            return a > b;
        }

        internal static object JArrayFromObject(object a)
        {
            return Newtonsoft.Json.Linq.JArray.FromObject(a);
        }

        internal static object ConcatFourStrings(object a, object b, object e, object i)
        {
            // Null parts are treated as empty strings instead of throwing.
            return string.Concat((string)a, (string)b, (string)e, (string)i);
        }

        internal static object GetUrlStream2(object a, object b)
        {
            return ((wwHttp)a).GetUrlStream((string)b);
        }

        internal static object DecompressStream(object a, object b, bool noz)
        {
            return ((wwHttp)a).jieya_Stream((System.IO.StreamReader)b, noz);
        }

        internal static System.Data.XmlReadMode ReadDataSetXml(object a, object b)
        {
            // The returned mode tells which read mode ReadXml actually applied to the stream.
            return ((System.Data.DataSet)a).ReadXml((System.IO.Stream)b);
        }

        internal static void CloseStream(object a)
        {
            ((System.IO.Stream)a).Close();
        }

        internal static void AcceptDataSetChanges(object a)
        {
            ((System.Data.DataSet)a).AcceptChanges();
        }

        internal static object GetCdnQuery()
        {
            return CommonClass.CdnQuery();
        }

        internal static object BoolToJToken(bool a)
        {
            return (Newtonsoft.Json.Linq.JToken)a;
        }

        internal static void AddJArrayItem(object a, object b)
        {
            ((Newtonsoft.Json.Linq.JArray)a).Add((Newtonsoft.Json.Linq.JToken)b);
        }

        internal static object ReadLineFromReader(object a)
        {
            return ((System.IO.TextReader)a).ReadLine();
        }

        internal static void CloseTextReader(object a)
        {
            ((System.IO.TextReader)a).Close();
        }

        internal static object AppendStringBuilder(object a, object b)
        {
            // Returns the same builder that was passed in, which allows chained appends.
            return ((System.Text.StringBuilder)a).Append((string)b);
        }

        internal static object AppendFormatStringBuilder(object a, object b, object e, object i)
        {
            // Only two format arguments are passed, so the format string may use {0} and {1} only.
            return ((System.Text.StringBuilder)a).AppendFormat((string)b, e, i);
        }

        internal static void WriteLineToWriter(object a, object b)
        {
            ((System.IO.TextWriter)a).WriteLine((string)b);
        }

        internal static void FlushWriter(object a)
        {
            ((System.IO.TextWriter)a).Flush();
        }

        internal static bool CompressStreamTo(object a, object b)
        {
            return ZipClass.CompressStream((System.IO.Stream)a, (System.IO.Stream)b);
        }

        internal static bool AddPostZipFile2(object a, object b, object e)
        {
            return ((wwHttp)a).AddPostZipFile((string)b, (System.IO.Stream)e);
        }

        internal static System.Guid NewGuid()
        {
            return System.Guid.NewGuid();
        }

        internal static void SetSaveFile(object a, object b)
        {
            ((NPOIHelper)a).SaveFile = (string)b;
        }

        internal static int ParseInt(object a)
        {
            // int.Parse throws on null, empty or non-numeric text, unlike ParseStringToInt, which
            // maps null to 0.
            return int.Parse((string)a);
        }

        internal static void WriteToCell2(object a, object b, int row, int col, object e)
        {
            ((NPOIHelper)a).WriteToCell((string)b, row, col, (string)e);
        }

        internal static void SaveAsFile2(object a)
        {
            ((NPOIHelper)a).SaveAsFile();
        }

        internal static void LogException(object a)
        {
            MyDeBug.debug((System.Exception)a);
        }

        internal static bool FileExists(object a)
        {
            return System.IO.File.Exists((string)a);
        }

        internal static bool AddPostFile2(object a, object b, object e)
        {
            return ((wwHttp)a).AddPostFile((string)b, (string)e);
        }

        internal static bool StringContains(object a, object b)
        {
            // Contains with a string argument is an ordinal, case-sensitive match.
            return ((string)a).Contains((string)b);
        }

        internal static int IndexOfChar(object a, char b)
        {
            // Returns -1 when the character is absent, and passing that straight to SubstringOf
            // would throw.
            return ((string)a).IndexOf(b);
        }

        internal static object SubstringOf(object a, int b, int e)
        {
            // The second number is a length, not an end index: "abcdef" with 2 and 3 gives "cde",
            // and a range past the end throws ArgumentOutOfRangeException.
            return ((string)a).Substring(b, e);
        }

        internal static object ConcatStringArray(object a)
        {
            // Null elements in the array count as empty strings.
            return string.Concat((string[])a);
        }

        internal static void CloseTextWriter(object a)
        {
            ((System.IO.TextWriter)a).Close();
        }

        internal static object GetMd5(object a)
        {
            return LRPoint.GetMD5((string)a);
        }

        internal static object SerializeObject(object a)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(a);
        }

        internal static object GetCurrentProcess()
        {
            return System.Diagnostics.Process.GetCurrentProcess();
        }

        internal static System.IntPtr GetMainWindowHandle(object a)
        {
            // IntPtr.Zero is returned when the process has no main window.
            return ((System.Diagnostics.Process)a).MainWindowHandle;
        }

        internal static void SendProcessMessage(object a)
        {
            ProcessMessageSender.Send((ProcessMessage)a);
        }

        internal static object GetBaiduSecurityData()
        {
            return PeldetraManager.MisaToSecurityData_Get();
        }

        internal static object GetJObjectProperty(object a, object b)
        {
            return ((Newtonsoft.Json.Linq.JObject)a).Property((string)b);
        }

        internal static object SetBaiduSecurityData(object a)
        {
            return PeldetraManager.MisaToSecurityData_Set((string)a);
        }

        internal static object ToStringValue(object a)
        {
            // Convert.ToString returns an empty string for null rather than null.
            return System.Convert.ToString(a);
        }

        internal static object GetBaiduCommonConfig(object a)
        {
            return PeldetraManager.Para_MisaToCommonConfigData((string)a);
        }

        internal static object GetChannelCommonConfig(object a)
        {
            return SyvoNo.code.para.LRSecurityProtectionManage.Para_ChannelCommonConfigData((string)a);
        }

        internal static object GetTengXunCommonConfig(object a)
        {
            return PeldetraManager.Para_TengXunCommonConfigData((string)a);
        }

        internal static object GetOffLineDomainData(object a)
        {
            return PeldetraManager.Para_OffLineDomainDZData((string)a);
        }

        internal static object AddOffLineDomainData(object a)
        {
            return PeldetraManager.Para_AddOffLineDomainDZData((string)a);
        }

        internal static object ChangeOffLineDomainData(object a)
        {
            return PeldetraManager.Para_ChangeOffLineDomainDZData((string)a);
        }

        internal static object DeleteOffLineDomainData(object a)
        {
            return PeldetraManager.Para_DeleteOffLineDomainDZData((string)a);
        }

        internal static void SetHttpTimeout(object a, int value)
        {
            ((wwHttp)a).Timeout = value;
        }

        internal static object GetProductVersion()
        {
            // Read from the entry assembly's version attributes at run time.
            return System.Windows.Forms.Application.ProductVersion;
        }

        internal static object ToLowerString(object a)
        {
            return ((string)a).ToLower();
        }

        internal static object CleanStartEndChars(object a, object b)
        {
            return CheckData.CleanStartEndChar(a, b);
        }

        internal static object SplitStringWithOptions(object a, object b, System.StringSplitOptions e)
        {
            // With RemoveEmptyEntries, "a,,b" split on ',' yields only "a" and "b".
            return ((string)a).Split((char[])b, e);
        }

        internal static object ReplaceString(object a, object b, object e)
        {
            // An empty search string b throws ArgumentException, and a null replacement e removes
            // every occurrence.
            return ((string)a).Replace((string)b, (string)e);
        }

        internal static object CommonUrlDecode(object a, int maxDecodeCount)
        {
            return CheckData.CommonUrlDecodeFunction(a, maxDecodeCount);
        }

        internal static bool EndsWithString(object a, object b)
        {
            // EndsWith with a string argument is culture-sensitive, unlike the ordinal Contains
            // check above.
            return ((string)a).EndsWith((string)b);
        }

        internal static bool IsIntegerValue(object a)
        {
            return CheckData.IsInteger(a);
        }

        internal static int CheckInt(object a)
        {
            return CheckData.Check_Int(a);
        }

        internal static int GetDictionaryCount(object a)
        {
            // The cast requires exactly Dictionary<string, string>; any other dictionary type
            // throws InvalidCastException.
            return ((System.Collections.Generic.Dictionary<string, string>)a).Count;
        }

        internal static object JoinStrings(object a, object b)
        {
            // A null separator is treated as empty, so the parts are joined with nothing between
            // them.
            return string.Join((string)a, (string[])b);
        }

        /// <summary>
        /// Holds two string lists that the add methods fill; both lists must be assigned before any
        /// add method runs, because the methods never create them.
        /// </summary>
        private sealed class DualListCollector
        {
            public System.Collections.Generic.List<string> key1;
            public System.Collections.Generic.List<string> key2;
            /// <summary>
            /// Delegate slots for string callbacks; nothing shown here assigns or invokes them.
            /// </summary>
            public System.Action<string> BothListsWriter;
            public System.Action<string> Key2Writer;
            public System.Action<string> Key1Writer;

            internal void AddToBothLists(string o)
            {
                // The same string goes into both lists, so a value added twice appears twice in
                // each, and insertion order is kept.
                key1.Add(o);
                key2.Add(o);
            }

            internal void AddToKey2List(string o)
            {
                key2.Add(o);
            }

            internal void AddToKey1List(string o)
            {
                key1.Add(o);
            }
        }
    }
}
