/*
 * Sends blocking HTTP requests through HttpWebRequest and returns the response body as a string,
 * turning failures into an empty string (or false) instead of exceptions. Every method has the
 * same shape: build the request, optionally write a UTF-8 body, read the whole response as UTF-8,
 * then abort the request and close the response in a finally block. The POST variants log failures
 * through ErrorLog. One overload instead reports failure through ref parameters. The only shared
 * state is the static user-agent string, which most of the requests send.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Net.HtmlUI;
using System.Threading;
using EllaTec.Codes.Common;
using Microsoft.CSharp;

namespace EllaTec.Codes.Http
{
    public class HttpUtil
    {
        /// <summary>
        /// Public, mutable and static, so assigning it changes the User-Agent of every later
        /// request from the methods that read it, across all threads.
        /// </summary>
        public static string DefultUserAgent = "Mozilla/5.0";
        /// <summary>
        /// Performs a GET that follows redirects. The timeout is in milliseconds, so the default is
        /// three seconds. Every exception is swallowed and yields an empty string, including the
        /// WebException that GetResponse throws for error statuses, so callers cannot tell an empty
        /// body from a failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpGet(string address, CookieContainer cookies, int timeout = 3000)
        {
            var txt = string.Empty;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                var cont = cookies;
                request = (HttpWebRequest)WebRequest.Create(address);
                // With a null container, response cookies are not captured. Passing the same
                // container to later calls carries cookies set here into those requests.
                request.CookieContainer = cont;
                request.UserAgent = DefultUserAgent;
                request.AllowAutoRedirect = true;
                request.Timeout = timeout;
                response = (HttpWebResponse)request.GetResponse();
                // Always decodes as UTF-8, whatever charset the response declares.
                var stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                txt = stream.ReadToEnd();
                stream.Close();
            }
            catch
            {
            }
            finally
            {
                // Both cleanup steps run even when the try failed partway, which is why each
                // variable is null-checked first.
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
                request = null; response = null;
            }
            return txt;
        }
        /// <summary>
        /// Sends no cookies and uses a ten-second timeout. C# prefers a candidate that needs no
        /// omitted optional argument, so this binds to the four-parameter overload rather than the
        /// one with headers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpPost(string address, string body)
        {
            return SendHttpPost(address, body, null, 10000);
        }
        /// <summary>
        /// Posts the body as JSON. ContentLength must be set before GetRequestStream is called, so
        /// the body is encoded first. A null body makes GetBytes throw, and that is caught and
        /// logged like any other failure, returning an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpPost(string address, string body, CookieContainer cookies, int timeout)
        {
            string txt = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(address);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.CookieContainer = cookies;
                request.UserAgent = DefultUserAgent;
                var newStringBytes = Encoding.UTF8.GetBytes(body);
                request.ContentLength = newStringBytes.Length;
                request.Timeout = timeout;
                var newStream = request.GetRequestStream();
                newStream.Write(newStringBytes, 0, newStringBytes.Length);
                newStream.Close();
                response = (HttpWebResponse)request.GetResponse();
                var stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                txt = stream.ReadToEnd();
                stream.Close();
                // A response that arrives but that BelnoRix.IsEmpty judges empty is still
                // returned. It is logged with its numeric status code so the empty reply can be
                // traced.
                if (BelnoRix.IsEmpty(txt))
                    ErrorLog.AddLog(string.Format("SendHttpPost失败:URL={0};HttpStatusCode={1};body={2}", address, (int)response.StatusCode, body));
            }
            catch (Exception ex)
            {
                // Failures for addresses containing "/LR.ashx" are not logged. All others are
                // logged with the URL and body joined into the context string.
                if (!address.Contains("/LR.ashx"))
                    ErrorLog.AddErrorLog(ex, "/Gateway.ashx?url=" + address + "&body=" + body);
            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
            }
            return txt;
        }
        /// <summary>
        /// Same steps as the four-parameter overload, plus caller-supplied headers. If Headers.Add
        /// rejects a header, for example one that HttpWebRequest exposes as a property, the
        /// exception is caught and logged and an empty string is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpPost(string address, string body, CookieContainer cookies, int timeout, Dictionary<string, string> headers = null)
        {
            string txt = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(address);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.CookieContainer = cookies;
                request.UserAgent = DefultUserAgent;
                var newStringBytes = Encoding.UTF8.GetBytes(body);
                request.ContentLength = newStringBytes.Length;
                request.Timeout = timeout;
                // A null or empty dictionary adds nothing, so the request matches the
                // four-parameter overload.
                if (headers != null && headers.Count > 0)
                {
                    foreach (var header in headers)
                        request.Headers.Add(header.Key, header.Value);
                }
                var newStream = request.GetRequestStream();
                newStream.Write(newStringBytes, 0, newStringBytes.Length);
                newStream.Close();
                response = (HttpWebResponse)request.GetResponse();
                var stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                txt = stream.ReadToEnd();
                stream.Close();
                if (BelnoRix.IsEmpty(txt))
                    ErrorLog.AddLog(string.Format("SendHttpPost失败:URL={0};HttpStatusCode={1};body={2}", address, (int)response.StatusCode, body));
            }
            catch (Exception ex)
            {
                if (!address.Contains("/LR.ashx"))
                    ErrorLog.AddErrorLog(ex, "/Gateway.ashx?url=" + address + "&body=" + body);
            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
            }
            return txt;
        }

        /// <summary>
        /// Performs the same steps as the four-parameter SendHttpPost. The scheme comes only from
        /// the address, and no TLS setting is made here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpsPost(string address, string body, CookieContainer cookies, int timeout)
        {
            string txt = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(address);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.CookieContainer = cookies;
                request.UserAgent = DefultUserAgent;
                var newStringBytes = Encoding.UTF8.GetBytes(body);
                request.ContentLength = newStringBytes.Length;
                request.Timeout = timeout;
                var newStream = request.GetRequestStream();
                newStream.Write(newStringBytes, 0, newStringBytes.Length);
                newStream.Close();
                response = (HttpWebResponse)request.GetResponse();
                var stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                txt = stream.ReadToEnd();
                stream.Close();
                if (BelnoRix.IsEmpty(txt))
                    ErrorLog.AddLog(string.Format("SendHttpPost失败:URL={0};HttpStatusCode={1};body={2}", address, (int)response.StatusCode, body));
            }
            catch (Exception ex)
            {
                if (!address.Contains("/LR.ashx"))
                    ErrorLog.AddErrorLog(ex, "/Gateway.ashx?url=" + address + "&body=" + body);
            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
            }
            return txt;
        }

        /// <summary>
        /// 2020/1/6  新增返回错误码
        /// </summary>
        /// <param name="address"></param>
        /// <param name="body"></param>
        /// <param name="timeout"></param>
        /// <param name="contentType"></param>
        /// <param name="isUseGlobalDefaultWebProxy"></param>
        /// <param name="isRecordLog"></param>
        /// <param name="isHasHttpError">是否出现Http异常</param>
        /// <param name="httpStatusCode">Http状态码</param>
        /// <param name="httpErrorMsg">Http异常信息</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpPost(string address, string body, int timeout, string contentType, bool isUseGlobalDefaultWebProxy, bool isRecordLog, ref bool isHasHttpError, ref string httpStatusCode, ref string httpErrorMsg)
        {
            // Unlike the other POSTs, the timeout here is in seconds and the content type can be
            // chosen. No cookies or User-Agent are sent, and failures are reported through the ref
            // outputs as well as optionally logged.
            string txt = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            // Resets the outputs first, so a caller that reuses its variables never sees values
            // left from an earlier call.
            isHasHttpError = false;
            httpStatusCode = string.Empty;
            httpErrorMsg = string.Empty;
            try
            {
                // Zero or negative falls back to 30 seconds. For example, 0 becomes 30, which
                // becomes 30000 ms below.
                if (timeout <= 0)
                {
                    timeout = 30;
                }
                if (string.IsNullOrEmpty(contentType))
                {
                    contentType = "application/json";
                }
                request = (HttpWebRequest)WebRequest.Create(address);
                request.Method = "POST";
                request.ContentType = contentType;
                var newStringBytes = Encoding.UTF8.GetBytes(body);
                request.ContentLength = newStringBytes.Length;
                // Converts seconds to the milliseconds HttpWebRequest expects. For example, 5
                // becomes 5000.
                request.Timeout = 1000 * timeout;
                var newStream = request.GetRequestStream();
                newStream.Write(newStringBytes, 0, newStringBytes.Length);
                newStream.Close();
                response = (HttpWebResponse)request.GetResponse();
                var stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                txt = stream.ReadToEnd();
                stream.Close();
            }
            catch (WebException ex)
            {
                // An HTTP error status arrives here as a WebException. When the server sent a
                // reply, its body becomes the error message.
                isHasHttpError = true;
                txt = string.Empty;
                if (ex.Response != null)
                {
                    try
                    {
                        // Keeping the error response in the outer variable lets the logging below
                        // and the finally block read its status code and close it.
                        response = (HttpWebResponse)ex.Response;
                        StreamReader stream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                        httpErrorMsg = stream.ReadToEnd();
                        stream.Close();
                    }
                    catch
                    {
                    }
                }
                // Timeouts, name-resolution failures and unreadable error bodies leave no body
                // text, so the exception message is used instead.
                if (string.IsNullOrEmpty(httpErrorMsg))
                {
                    httpErrorMsg = ex.Message;
                }
                // Logging sits in its own try, so an exception while building the message cannot
                // escape this catch.
                if (isRecordLog)
                {
                    try
                    {
                        string httpStatusCodeName = string.Empty;
                        string securityProtocol = string.Empty;
                        // The response is non-null here only when the server returned an error
                        // reply that was captured above.
                        bool isHasResponse = response != null;
                        if (isHasResponse)
                        {
                            httpStatusCodeName = string.Format("{0}({1})", response.StatusCode.ToString(), (int)response.StatusCode);
                        }
                        var sp = ServicePointManager.SecurityProtocol;
                        securityProtocol = sp.ToString();
                        ErrorLog.AddLog(string.Format("\r\nSendHttpPost报错。\r\n\t这个异常信息：{0}\r\n\tURL：{1}\r\n\tbody：{2}\r\n\t请求超时时间：{3}秒\r\n\tHttpStatusCode：{4}\r\n\tProtocol：{5}\r\n\tHttpWebException：{6}\r\n\tStackTrace：{7}\r\n\t再往下是内部异常及ResponseBody（如果状态码不是OK且无法获取ResponseBody则会重试）：{8}", ex.Message, address, body, timeout, httpStatusCodeName, ex.StackTrace, ex.InnerException != null ? ex.InnerException.Message : string.Empty, ex.InnerException != null ? ex.InnerException.StackTrace : string.Empty, securityProtocol));
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Handles failures outside the web stack, such as a null body in GetBytes or an
                // address that WebRequest.Create rejects. No response exists in this case, so
                // httpStatusCode stays empty.
                isHasHttpError = true;
                txt = string.Empty;
                httpErrorMsg = ex.Message;
                if (isRecordLog)
                {
                    ErrorLog.AddLog(string.Format("\r\nSendHttpPost出现异常。\r\n\t这个异常信息：{0}\r\n\tURL：{1}\r\n\tbody：{2}\r\n\tTimeout：{3}", ex.Message, address, body, timeout));
                }
            }
            finally
            {
                try
                {
                    // Filled in the finally block so it is set both on success and on an HTTP
                    // error reply, for example "NotFound(404)".
                    bool isResponseNotNull = response != null;
                    if (isResponseNotNull)
                    {
                        httpStatusCode = string.Format("{0}({1})", response.StatusCode.ToString(), (int)response.StatusCode);
                    }
                }
                catch
                { }
                // Each cleanup step has its own try, so an exception from Abort cannot prevent the
                // response from being closed.
                if (request != null)
                {
                    try
                    {
                        request.Abort();
                        request = null;
                    }
                    catch
                    { }
                }
                if (response != null)
                {
                    try
                    {
                        response.Close();
                        response = null;
                    }
                    catch
                    { }
                }
            }
            return txt;
        }
        /// <summary>
        /// Sends a HEAD request with a millisecond timeout, 200 by default. It returns true only
        /// for a 200 OK reply. ContentLength stays -1 and ContentType stays empty unless the reply
        /// carries those headers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetHeadInfo(string url, out int ContentLength, out string ContentType, int timeout = 200)
        {
            bool txt = false;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            ContentLength = -1;
            ContentType = "";
            try
            {
                request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "HEAD";
                request.Timeout = timeout;
                // res and response refer to the same object. The inner finally disposes it, and
                // the outer finally closes it through the other variable.
                var res = response = (HttpWebResponse)request.GetResponse();
                try
                {
                    var sucess = response.StatusCode == HttpStatusCode.OK;
                    if (sucess)
                    {
                        // A missing Content-Length header leaves the out value at -1. A present
                        // one is converted by BelnoRix.ToIntZero.
                        var length = res.Headers[HttpResponseHeader.ContentLength];
                        var isLength = !string.IsNullOrEmpty(length);
                        if (isLength)
                        {
                            ContentLength = BelnoRix.ToIntZero(length);
                        }
                        var type = res.ContentType;
                        var isType = !string.IsNullOrEmpty(type);
                        if (isType)
                        {
                            ContentType = type;
                        }
                        // Success depends only on the status code, so true can come back with
                        // either out value still at its default.
                        txt = true;
                    }
                }
                finally { if (res != null) ((IDisposable)res).Dispose(); }
            }
            catch (WebException)
            {
            }
            catch (Exception ex)
            {
                // WebExceptions, which cover error statuses and timeouts, are caught silently
                // above and give false. Any other exception is logged before false is returned.
                ErrorLog.AddErrorLog(ex, "GetHeadInfo记录");
            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
                request = null;
                response = null;
            }
            return txt;
        }
    }
}
