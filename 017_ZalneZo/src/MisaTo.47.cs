/*
 * Static pass-through helpers for the MisaTo class. Each one takes its arguments as object, casts
 * them to a concrete type and makes a single call into the runtime, Newtonsoft.Json, the Chromium
 * browser wrapper, System.Net or a project helper. Reference results come back as object, so
 * callers must cast again. The helpers share no state, but several are meant to be called as a
 * chain. One chain goes assembly, then name, then version. Another goes form, then browser, then
 * frame, then script. A third builds a web request, writes its body and reads the response.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Timer = System.Windows.Forms.Timer;
using Net.HtmlUI;
using Chromium;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Reflection;
using HistoryRecord.Common.Http;

namespace ZalneZo
{
    partial class MisaTo : Net.HtmlUI.JSObject
    {
        #region 加固工具生成的方法
        /// <summary>
        /// Returns the assembly that contains this class, because GetExecutingAssembly reports the
        /// assembly of the method that calls it. Feed the result to GetAssemblyName and then to
        /// GetAssemblyVersion to get the version.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetExecutingAssembly() {
          return Assembly.GetExecutingAssembly();
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAssemblyName(object assembly) => ((Assembly)assembly).GetName();
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAssemblyVersion(object assemblyName) => ((AssemblyName)assemblyName).Version;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object arg) {
          return string.Format((string)format, arg);
        }
        /// <summary>
        /// These three work on the same wwHttp instance passed in. Error and ErrorMsg only read
        /// properties of that handler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object HandlerGetUrl(object handler, object url) => ((wwHttp)handler).GetUrl((string)url);
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool HandlerHasError(object handler) => ((wwHttp)handler).Error;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object HandlerErrorMsg(object handler) => ((wwHttp)handler).ErrorMsg;
        /// <summary>
        /// Plain string concatenation, so a null operand counts as empty: Concat2("a", null) gives
        /// "a". If either argument is not a string, the cast throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Concat2(object first, object second) {
          return (string)first + (string)second;
        }
        /// <summary>
        /// The cast picks which MyDebug.debug overload runs: the string one here, the Exception one
        /// in DebugException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DebugMessage(object message) {
          MyDebug.debug((string)message);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DebugException(object exception) {
          MyDebug.debug((Exception)exception);
        }
        /// <summary>
        /// JObject.Parse throws JsonReaderException when the text is not a JSON object, for example
        /// a bare array "[1]".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ParseJObject(object json) {
          return JObject.Parse((string)json);
        }
        /// <summary>
        /// Property returns null when the name is absent, and the indexer in GetJValue also yields
        /// null. Neither throws for a missing key.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetJProperty(object obj, object name) => ((JObject)obj).Property((string)name);
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetJValue(object obj, object name) => ((JObject)obj)[(string)name];
        /// <summary>
        /// Returns false, not an exception, when no property of that name exists.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool RemoveJProperty(object obj, object name) => ((JObject)obj).Remove((string)name);
        /// <summary>
        /// Only the text is cast; the operation type and content enums pass straight through.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddOperationLog(OperationType type, OperationContent content, object text) {
          OperationLog.AddOperationLog(type, content, (string)text);
        }
        /// <summary>
        /// Uses Newtonsoft's implicit conversion, so true becomes a boolean JValue that serialises
        /// as true, not "true".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object BoolToJToken(bool value) {
          return (JToken)value;
        }
        /// <summary>
        /// JObject.Add throws ArgumentException if a property with the same name is already
        /// present. To replace a value, call RemoveJProperty first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddJProperty(object obj, object name, object value) => ((JObject)obj).Add((string)name, (JToken)value);
        /// <summary>
        /// The string cast comes first, so Newtonsoft's string-to-JToken conversion is the one that
        /// runs. A non-string argument throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object StringToJToken(object value) {
          return (JToken)(string)value;
        }
        /// <summary>
        /// Decodes percent escapes and treats '+' as a space, so "a%20b+c" becomes "a b c".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object UrlDecode(object value) {
          return HttpUtility.UrlDecode((string)value);
        }
        /// <summary>
        /// Step one of the script chain: form, then Chromium wrapper (GetChromiumBrowser), then
        /// CfxBrowser, then the named frame (GetBrowserFrame), then ExecuteFrameScript.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFormChromium(object form) => ((Net.HtmlUI.HtmlUIForm)form).Chromium;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChromiumBrowser(object chromium) => ((Net.HtmlUI.ChromiumBrowser)chromium).Browser;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetBrowserFrame(object browser, object name) => ((CfxBrowser)browser).GetFrame((string)name);
        /// <summary>
        /// Uses JsonConvert defaults: no indentation and no custom converters.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SerializeJson(object value) {
          return JsonConvert.SerializeObject(value);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Concat3(object first, object second, object third) {
          return (string)first + (string)second + (string)third;
        }
        /// <summary>
        /// Runs the given JavaScript source in the frame obtained through GetBrowserFrame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ExecuteFrameScript(object frame, object code) => ((CfxFrame)frame).ExecuteJavaScript((string)code);
        /// <summary>
        /// The callback must already be a WaitCallback or the cast fails. The state object is
        /// handed to it on a pool thread, and the return value reports whether queuing succeeded.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool QueueWorkItem(object callback, object state) {
          return ThreadPool.QueueUserWorkItem((WaitCallback)callback, state);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetV8StringValue(object v8Value) => ((Chromium.Remote.CfrV8Value)v8Value).StringValue;
        /// <summary>
        /// Throws NullReferenceException on a null string, unlike the concatenation helpers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object value) => ((string)value).Length;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DebugMessageException(object message, object exception) {
          MyDebug.debug((string)message, (Exception)exception);
        }
        /// <summary>
        /// These setters assign public fields on request models one at a time. Each cast must match
        /// the model type exactly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetParameterKeys(object parameter, object keys) => ((ModParameter)parameter).keys = (string[])keys;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetParameterSiteId(object parameter, object siteId) => ((ModParameter)parameter).siteid = (string)siteId;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCompanyInfoTypeKey(object infoType, object key) => ((ModSetCompanyInfoType)infoType).key = (string)key;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCompanyInfoTypeValue(object infoType, object value) => ((ModSetCompanyInfoType)infoType).value = (string)value;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCompanyInfoRequestSiteId(object request, object siteId) => ((ModSetCompanyInfoRquest)request).siteid = (string)siteId;
        /// <summary>
        /// ToUpper with no arguments uses the current culture, so results for letters such as 'i'
        /// depend on the thread's culture.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToUpperString(object value) => ((string)value).ToUpper();
        /// <summary>
        /// Convert.ToInt32(string) returns 0 for null and 12 for "12". It throws FormatException
        /// for "abc" and OverflowException for values beyond the Int32 range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int ToInt32(object value) {
          return Convert.ToInt32((string)value);
        }
        /// <summary>
        /// The converters argument must be a JsonConverter array. Formatting.Indented gives
        /// multi-line output, Formatting.None a single line.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object JTokenToString(object token, Formatting formatting, object converters) => ((JToken)token).ToString(formatting, (JsonConverter[])converters);
        /// <summary>
        /// The web request chain starts here: create, set method, content type, length, timeout and
        /// proxy, then GetRequestStream, WriteStream, CloseStream, GetResponse, GetResponseStream,
        /// ReadToEnd and the close calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateWebRequest(object url) {
          return WebRequest.Create((string)url);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetRequestMethod(object request, object method) => ((WebRequest)request).Method = (string)method;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetRequestContentType(object request, object contentType) => ((WebRequest)request).ContentType = (string)contentType;
        /// <summary>
        /// Set ContentLength from GetEncodedBytes(...).Length, not from the string length. "é" is
        /// one char but two UTF-8 bytes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetUtf8Encoding() {
          return Encoding.UTF8;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetEncodedBytes(object encoding, object text) => ((Encoding)encoding).GetBytes((string)text);
        /// <summary>
        /// For HTTP requests, ContentLength must be set before GetRequestStream is called, or an
        /// InvalidOperationException follows.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetRequestContentLength(object request, long length) => ((WebRequest)request).ContentLength = length;
        /// <summary>
        /// The timeout is in milliseconds, so 30000 waits thirty seconds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetRequestTimeout(object request, int timeout) => ((WebRequest)request).Timeout = timeout;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetRequestProxy(object request, object proxy) => ((WebRequest)request).Proxy = (IWebProxy)proxy;
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetRequestStream(object request) => ((WebRequest)request).GetRequestStream();
        /// <summary>
        /// Writes count bytes starting at offset. Passing 0 and the full array length sends the
        /// whole encoded body.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void WriteStream(object stream, object buffer, int offset, int count) => ((System.IO.Stream)stream).Write((byte[])buffer, offset, count);
        /// <summary>
        /// Closing the request stream finishes the body before GetResponse reads the reply.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CloseStream(object stream) => ((System.IO.Stream)stream).Close();
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetResponse(object request) => ((WebRequest)request).GetResponse();
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetResponseStream(object response) => ((WebResponse)response).GetResponseStream();
        /// <summary>
        /// Takes any TextReader, so the caller wraps the response stream in a reader itself.
        /// CloseReader then releases it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ReadToEnd(object reader) => ((System.IO.TextReader)reader).ReadToEnd();
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CloseReader(object reader) => ((System.IO.TextReader)reader).Close();
        /// <summary>
        /// Abort and CloseResponse free the connection when a request is given up or its response
        /// is done with.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AbortRequest(object request) => ((WebRequest)request).Abort();
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CloseResponse(object response) => ((WebResponse)response).Close();
        /// <summary>
        /// bool.Parse ignores case and surrounding whitespace, so " TRUE " is true. "1" or "yes"
        /// throws FormatException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ParseBool(object value) {
          return bool.Parse((string)value);
        }
        /// <summary>
        /// Convert.ToBoolean(object) returns false for null, treats any non-zero number as true,
        /// and parses strings like bool.Parse.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ToBoolean(object value) {
          return Convert.ToBoolean(value);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ParseJArray(object json) {
          return JArray.Parse((string)json);
        }
        /// <summary>
        /// For a JArray this is the element count, for a JObject the property count: "[1,2,3]"
        /// gives 3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetContainerCount(object container) => ((JContainer)container).Count;
        /// <summary>
        /// Null entries in the array count as empty strings, but a null array throws
        /// ArgumentNullException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatArray(object values) {
          return string.Concat((string[])values);
        }
        /// <summary>
        /// Delegates the GET to HttpUtil and returns its result as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SendHttpGet(object url) {
          return HttpUtil.SendHttpGet((string)url);
        }
        #endregion
    }
}
