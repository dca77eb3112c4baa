/*
 * Static wrappers that take and return plain object values, cast them to their concrete types, and
 * forward to one member each. Three groups: fill the two list-item models from a pool sync item;
 * string and regex helpers; and the steps of a WebRequest upload with a text response. The web
 * helpers must be called in order: create, configure, write the body, get the response, read it,
 * then close or abort. Any argument of the wrong runtime type throws InvalidCastException at the
 * cast, before the wrapped member runs.
 */
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoXiaoHS
    {
        /// <summary>
        /// Returns the sync item's list as object, so callers pass it back into ClearJykList, which
        /// casts it to PoolListBase of ModXiaoHSJykItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetJykList(object syncItem) => ((ModSwtPoolSyncItem)syncItem).XiaoHSJykList;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearJykList(object list) => ((PoolListBase<ModXiaoHSJykItem>)list).Clear();

        /// <summary>
        /// Each setter casts value with (string), so a null value is stored as null, while any
        /// non-string value throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetJykBisId(object item, object value) => ((ModXiaoHSJykItem)item).bisid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetJykUserId(object item, object value) => ((ModXiaoHSJykItem)item).userid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetJykTitle(object item, object value) => ((ModXiaoHSJykItem)item).title = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetJykId(object item, object value) => ((ModXiaoHSJykItem)item).jyk_id = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetJykImage(object item, object value) => ((ModXiaoHSJykItem)item).image = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetJykSubTitle(object item, object value) => ((ModXiaoHSJykItem)item).sub_title = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetJykLinkPlatform(object item, object value) => ((ModXiaoHSJykItem)item).link_platform = (string)value;

        /// <summary>
        /// Mirrors the list helpers above for the ByKos list; its item type has the same seven
        /// string fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetJykByKosList(object syncItem) => ((ModSwtPoolSyncItem)syncItem).XiaoHSJykByKosList;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearJykByKosList(object list) => ((PoolListBase<ModXiaoHSJykByKosItem>)list).Clear();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetByKosBisId(object item, object value) => ((ModXiaoHSJykByKosItem)item).bisid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetByKosUserId(object item, object value) => ((ModXiaoHSJykByKosItem)item).userid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetByKosTitle(object item, object value) => ((ModXiaoHSJykByKosItem)item).title = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetByKosImage(object item, object value) => ((ModXiaoHSJykByKosItem)item).image = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetByKosSubTitle(object item, object value) => ((ModXiaoHSJykByKosItem)item).sub_title = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetByKosLinkPlatform(object item, object value) => ((ModXiaoHSJykByKosItem)item).link_platform = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetByKosJykId(object item, object value) => ((ModXiaoHSJykByKosItem)item).jyk_id = (string)value;

        /// <summary>
        /// True for both null and the empty string, so callers cannot tell those two cases apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEmptyText(object text)
        {
            return string.IsNullOrEmpty((string)text);
        }

        /// <summary>
        /// Regex.Replace throws ArgumentNullException if input, pattern or replacement is null, and
        /// ArgumentException for an invalid pattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RegexReplace(object input, object pattern, object replacement)
        {
            return Regex.Replace((string)input, (string)pattern, (string)replacement);
        }

        /// <summary>
        /// Same as the overload above, but the options flags, such as IgnoreCase or Singleline,
        /// change how the pattern matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RegexReplace(object input, object pattern, object replacement, RegexOptions options)
        {
            return Regex.Replace((string)input, (string)pattern, (string)replacement, options);
        }

        /// <summary>
        /// Casts msg to string and returns the cleaned text from
        /// CleanMsgWithoutNoteAndStyleAndAcript.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CleanMessage(object msg)
        {
            return CleanMsgWithoutNoteAndStyleAndAcript((string)msg);
        }

        /// <summary>
        /// The implicit bool conversion gives a JValue of Boolean type, ready to assign into a
        /// JObject.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToJToken(bool value)
        {
            return (JToken)value;
        }

        /// <summary>
        /// Returns -1 when value is absent; this overload compares using the current culture. For
        /// example, "a.b.c" with "." gives 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int LastIndexOfText(object text, object value) => ((string)text).LastIndexOf((string)value);

        /// <summary>
        /// Throws ArgumentOutOfRangeException if startIndex is negative or startIndex plus length
        /// passes the end. Continuing the example, start 4 and length 1 on "a.b.c" gives "c".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SubstringOf(object text, int startIndex, int length) => ((string)text).Substring(startIndex, length);

        /// <summary>
        /// FileInfo.Length throws FileNotFoundException when the file does not exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetFileLength(object fileInfo) => ((FileInfo)fileInfo).Length;

        /// <summary>
        /// Returns the number of bytes read, which can be less than count; 0 means the end of the
        /// stream, so callers must loop until then.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadStream(object stream, object buffer, int offset, int count) => ((Stream)stream).Read((byte[])buffer, offset, count);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseStream(object stream) => ((Stream)stream).Close();

        /// <summary>
        /// WebRequest.Create picks the request subclass from the URL scheme, throwing
        /// NotSupportedException for an unknown scheme and UriFormatException for a malformed URL.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateWebRequest(object url)
        {
            return WebRequest.Create((string)url);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRequestMethod(object request, object method) => ((WebRequest)request).Method = (string)method;

        /// <summary>
        /// For an HTTP request this must be set before GetRequestStream, and the bytes written must
        /// then equal this length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetContentLength(object request, long length) => ((WebRequest)request).ContentLength = length;

        /// <summary>
        /// Timeout is in milliseconds and covers GetResponse and GetRequestStream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimeout(object request, int timeout) => ((WebRequest)request).Timeout = timeout;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHeaders(object request) => ((WebRequest)request).Headers;

        /// <summary>
        /// Headers is a WebHeaderCollection, which derives from NameValueCollection; for HTTP
        /// requests, adding a restricted header such as Content-Length here throws
        /// ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddHeader(object headers, object name, object value) => ((NameValueCollection)headers).Add((string)name, (string)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRequestStream(object request) => ((WebRequest)request).GetRequestStream();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteStream(object stream, object buffer, int offset, int count) => ((Stream)stream).Write((byte[])buffer, offset, count);

        /// <summary>
        /// Sends the request and blocks until the reply arrives; a timeout or an error status
        /// throws WebException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResponse(object request) => ((WebRequest)request).GetResponse();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetResponseStream(object response) => ((WebResponse)response).GetResponseStream();

        /// <summary>
        /// Encoding.UTF8 is a shared instance, so callers can use it to build a StreamReader over
        /// the response stream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUtf8Encoding()
        {
            return Encoding.UTF8;
        }

        /// <summary>
        /// Reads all remaining text, so a reader can be drained only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadToEnd(object reader) => ((TextReader)reader).ReadToEnd();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseReader(object reader) => ((TextReader)reader).Close();

        /// <summary>
        /// Abort cancels a pending request, for example after a timeout or a failed write.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AbortRequest(object request) => ((WebRequest)request).Abort();

        /// <summary>
        /// Closing the response also releases its stream and connection, so it must run even when
        /// reading fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseResponse(object response) => ((WebResponse)response).Close();
    }
}
