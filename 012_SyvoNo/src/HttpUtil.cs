/*
 * Wraps blocking HTTP GET and POST calls built on HttpWebRequest, plus a reflection helper that
 * flattens a CookieContainer into a list. Each request method builds its own request, optionally
 * bypasses the system proxy, reads the whole response as UTF-8 text and returns it. Failures never
 * reach the caller: every exception is written to MyDeBug.debug and the method returns an empty
 * string. The request and response are released in finally on both the success and failure paths.
 * The methods share no state with each other, so calls can come in any order.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace SyvoNo
{
    public class HttpUtil
    {
        /// <summary>
        /// 发送GET请求
        /// </summary>
        /// <param name="address">请求URL</param>
        /// <param name="isUseGlobalDefaultWebProxy">是否使用全局windows默认代理</param>
        /// <returns>返回结果</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SendHttpGet(string address, bool isUseGlobalDefaultWebProxy)
        {
            // Stays empty unless the whole body is read, so a DNS error, a timeout or a
            // non-success status (which GetResponse raises as WebException) returns "" just as an
            // empty body would.
            string data = string.Empty;
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            try
            {
                // The container is new for each call, so cookies set by the server last only
                // within this request, for example across the redirects allowed below, and are not
                // carried into later calls.
                CookieContainer Cookie = new CookieContainer();// 使许用的Get、Post方法使用相同的session
                httpWebRequest = (HttpWebRequest)WebRequest.Create(address);
                httpWebRequest.CookieContainer = Cookie;//添加cookies以便使用withcredencte时能在头中有cookies
                httpWebRequest.AllowAutoRedirect = true;
                // HttpWebRequest.Timeout is in milliseconds and bounds GetResponse; reading the
                // response stream falls under ReadWriteTimeout instead.
                httpWebRequest.Timeout = 5000;
                if (!isUseGlobalDefaultWebProxy)
                {
                    // A null proxy connects straight to the server; leaving Proxy untouched keeps
                    // WebRequest.DefaultWebProxy.
                    httpWebRequest.Proxy = null;//需要与web服务器直接连接时从此修改
                }
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                // The body is decoded as UTF-8 whatever charset the response declares.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    data = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug(string.Format("HttpUtil.SendHttpGet Exception:{0} address={1}", ex.Message, address));
            }
            finally
            {
                if (httpWebRequest != null)
                    httpWebRequest.Abort();
                // The response is null when GetResponse threw, hence the checks; closing it
                // returns the connection to the pool.
                if (httpWebResponse != null)
                    httpWebResponse.Close();
            }
            return data;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SendHttpGet(string address, int timeout, bool isUseGlobalDefaultWebProxy)
        {
            string data = string.Empty;
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            try
            {
                CookieContainer Cookie = new CookieContainer();// 使许用的Get、Post方法使用相同的session
                httpWebRequest = (HttpWebRequest)WebRequest.Create(address);
                httpWebRequest.CookieContainer = Cookie;//添加cookies以便使用withcredencte时能在头中有cookies
                httpWebRequest.AllowAutoRedirect = true;
                // Same flow as the overload above, except the caller sets the millisecond limit
                // instead of the fixed 5000.
                httpWebRequest.Timeout = timeout;
                if (!isUseGlobalDefaultWebProxy)
                {
                    httpWebRequest.Proxy = null;//需要与web服务器直接连接时从此修改
                }
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (System.IO.StreamReader sr = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    data = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug(string.Format("HttpUtil.SendHttpGet Exception:{0} address={1} timeout={2}", ex.Message, address, timeout));
            }
            finally
            {
                if (httpWebRequest != null)
                    httpWebRequest.Abort();
                if (httpWebResponse != null)
                    httpWebResponse.Close();
            }
            return data;
        }
        /// <summary>
        /// 发送POST请求
        /// </summary>
        /// <param name="address">请求URL</param>
        /// <param name="body">请求数据</param>
        /// <param name="isUseGlobalDefaultWebProxy">是否使用全局windows默认代理</param>
        /// <returns>返回结果</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SendHttpPost(string address, string body, bool isUseGlobalDefaultWebProxy)
        {
            string data = string.Empty;
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(address);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json;charset=UTF-8";
                CookieContainer Cookie = new CookieContainer();// 使许用的Get、Post方法使用相同的session
                httpWebRequest.CookieContainer = Cookie;//添加cookies以便使用withcredencte时能在头中有cookies
                // ContentLength must count bytes, not characters: for the body {"a":"中"}, Length
                // is 9 but UTF-8 yields 11 bytes because 中 takes three. A null body throws here
                // and ends in the catch.
                byte[] requestBytes = Encoding.UTF8.GetBytes(body);
                // Must be set before GetRequestStream, and exactly this many bytes must be
                // written.
                httpWebRequest.ContentLength = requestBytes.Length;
                httpWebRequest.Timeout = 5000;

                if (!isUseGlobalDefaultWebProxy)
                {
                    httpWebRequest.Proxy = null;//需要与web服务器直接连接时从此修改
                }
                // The stream is closed before GetResponse so that the request body is complete
                // when the response is requested.
                Stream requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(requestBytes, 0, requestBytes.Length);
                requestStream.Close();
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (System.IO.StreamReader sr = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    data = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                // The full request body goes into the log alongside the address.
                MyDeBug.debug(string.Format("HttpUtil.SendHttpPost Exception:{0} address={1} body={2}", ex.Message, address, body));
            }
            finally
            {
                if (httpWebRequest != null)
                    httpWebRequest.Abort();
                if (httpWebResponse != null)
                    httpWebResponse.Close();
            }
            return data;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SendHttpPost(string address, string body, Dictionary<string, string> dicHeaders, bool isUseGlobalDefaultWebProxy)
        {
            string data = "";
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            try
            {
                httpWebRequest = (HttpWebRequest)WebRequest.Create(address);
                httpWebRequest.Method = "POST";
                // A null dictionary, or a header name that HttpWebRequest reserves for its own
                // properties, throws and lands in the catch, so no request is sent and "" comes
                // back.
                foreach (string key in dicHeaders.Keys)
                {
                    httpWebRequest.Headers.Add(key, dicHeaders[key]);
                }
                httpWebRequest.ContentType = "application/json;charset=UTF-8";
                CookieContainer Cookie = new CookieContainer();// 使许用的Get、Post方法使用相同的session
                httpWebRequest.CookieContainer = Cookie;//添加cookies以便使用withcredencte时能在头中有cookies
                // From here on the steps match the three-argument overload: a UTF-8 byte count, a
                // 5000 ms timeout, the optional proxy bypass, then the write and the read.
                byte[] requestBytes = Encoding.UTF8.GetBytes(body);
                httpWebRequest.ContentLength = requestBytes.Length;
                httpWebRequest.Timeout = 5000;
                if (!isUseGlobalDefaultWebProxy)
                {
                    httpWebRequest.Proxy = null;//需要与web服务器直接连接时从此修改
                }
                Stream requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(requestBytes, 0, requestBytes.Length);
                requestStream.Close();
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using (System.IO.StreamReader sr = new System.IO.StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8))
                {
                    data = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug(string.Format("HttpUtil.SendHttpPost Exception:{0} address={1} body={2}", ex.Message, address, body));
            }
            finally
            {
                if (httpWebRequest != null)
                    httpWebRequest.Abort();
                if (httpWebResponse != null)
                    httpWebResponse.Close();
            }
            return data;
        }
        /// <summary>
        /// 获取请求的 Cookies
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<Cookie> GetAllCookies(CookieContainer cc)
        {
            List<Cookie> lstCookies = new List<Cookie>();

            // Reads the private field m_domainTable through reflection. This only works on
            // runtimes whose CookieContainer has that field, and a missing field throws to the
            // caller because there is no catch here.
            Hashtable table = (Hashtable)cc.GetType().InvokeMember("m_domainTable",
                BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance,
                null,
                cc,
                new object[] { });

            // Each value is a per-domain object whose private m_list holds that domain's cookies
            // keyed by path.
            foreach (object pathList in table.Values)
            {
                SortedList lstCookieCol = (SortedList)pathList.GetType().InvokeMember("m_list",
                    BindingFlags.NonPublic | BindingFlags.GetField
                    | BindingFlags.Instance, null, pathList, new object[] { });
                // Each entry of the sorted list is the CookieCollection for one path, so the
                // result holds every cookie across all domains and paths.
                foreach (CookieCollection colCookies in lstCookieCol.Values)
                    foreach (Cookie c in colCookies) lstCookies.Add(c);
            }

            return lstCookies;
        }

    }
}
