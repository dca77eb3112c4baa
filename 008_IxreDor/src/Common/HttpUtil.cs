/*
 * Sends blocking HTTP GET and form-encoded POST requests with HttpWebRequest and returns the
 * response body read as UTF-8 text. SendHttpGet, SendHttpPost and SendHttpPostNew share one
 * pattern: build the request with a fresh cookie container, read the whole response, then abort
 * the request and close the response in finally, and turn any failure into an empty string without
 * logging it. HttpPost instead reports failures through ErrorLog.AddDebug and keeps the default
 * timeout. GetAllCookies reads a CookieContainer's private fields by reflection to list every
 * cookie it holds.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;

namespace IxreDor.Common
{
    public class HttpUtil
    {
        /// <summary>
        /// 连接一个Get类型的http请求
        /// 将Http响应结果以字符串返回
        /// </summary>
        /// <param name="address">请求的URL</param>
        /// <returns>请求响应的字符串形式</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpGet(string address)
        {
            // This is returned unchanged when creating the request, sending it or reading the
            // response fails, so callers cannot tell an error from an empty body.
            string result = "";
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            try
            {
                // 提交GET的請求回應內容
                CookieContainer cookie = new CookieContainer();
                httpWebRequest = (HttpWebRequest)WebRequest.Create(address);
                // Because the container is new on each call, cookies set during redirects within
                // this request are kept, but nothing carries over between calls.
                httpWebRequest.CookieContainer = cookie;
                httpWebRequest.AllowAutoRedirect = true;
                // Timeout is in milliseconds, so 5000 allows five seconds for the response.
                httpWebRequest.Timeout = 5000;
                // GetResponse throws WebException for 4xx and 5xx status codes, so the body of a
                // 404 or 500 response is not returned; the catch leaves result empty.
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                StreamReader sr1 = new StreamReader(httpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                result = sr1.ReadToEnd();
                sr1.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // These run on success and failure alike to release the connection; the response
                // is still null when GetResponse threw.
                if (httpWebRequest != null)
                    httpWebRequest.Abort();
                if (httpWebResponse != null)
                    httpWebResponse.Close();
            }
            return result;
        }

        /// <summary>
        /// 连接一个Get类型的http请求
        /// 将Http响应结果以字符串返回
        /// </summary>
        /// <param name="address">请求的URL</param>
        /// <returns>请求响应的字符串形式</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpGet(string address, int timeout)
        {
            string result = "";
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            try
            {
                // 提交GET的請求回應內容
                CookieContainer cookie = new CookieContainer();
                httpWebRequest = (HttpWebRequest)WebRequest.Create(address);
                httpWebRequest.CookieContainer = cookie;
                httpWebRequest.AllowAutoRedirect = true;
                // The caller chooses the timeout in milliseconds; otherwise this overload behaves
                // like the five-second one.
                httpWebRequest.Timeout = timeout;
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                StreamReader sr1 = new StreamReader(httpWebResponse.GetResponseStream(), System.Text.Encoding.UTF8);
                result = sr1.ReadToEnd();
                sr1.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (httpWebRequest != null)
                    httpWebRequest.Abort();
                if (httpWebResponse != null)
                    httpWebResponse.Close();
            }
            return result;
        }

        /// <summary>
        /// 连接一个Post类型的http请求
        /// 将http响应结果以字符串返回
        /// </summary>
        /// <param name="url">请求的URL</param>
        /// <param name="data">提交参数 例如：userName=li&pwd=123</param>
        /// <returns>请求响应的字符串形式</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HttpPost(string url, string data)
        {
            string result = string.Empty;
            try
            {
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must be the UTF-8 byte count, not the character count: "pwd=密" is
                // 5 characters but 7 bytes.
                byte[] requestBytes = Encoding.UTF8.GetBytes(data);
                request.ContentLength = requestBytes.Length;
                //设置请求流
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(requestBytes, 0, requestBytes.Length);
                    reqStream.Close();
                }
                //接收服务器返回的请求
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream receiveStream = response.GetResponseStream();
                using (StreamReader sr = new StreamReader(receiveStream, Encoding.UTF8))
                {
                    result = sr.ReadToEnd();
                }
                return result;
            }
            catch (Exception ex)
            {
                // The exception details go to fastInfoLog.txt. Result is still empty here, because
                // it is only assigned after a complete read that returns at once.
                ErrorLog.AddDebug("Http POST请求异常", ex);
                return result;
            }
        }

        /// <summary>
        /// 发送HTTP POST请求
        /// </summary>
        /// <param name="address">请求地址</param>
        /// <param name="body">请求参数</param>
        /// <returns>处理结果</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpPost(string address, string body)
        {
            string result = "";
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            try
            {
                httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(address);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                CookieContainer cookie = new CookieContainer();
                httpWebRequest.CookieContainer = cookie;
                byte[] bodyBytes = Encoding.UTF8.GetBytes(body);
                httpWebRequest.ContentLength = bodyBytes.Length;
                // The five-second limit applies to both GetRequestStream and GetResponse.
                httpWebRequest.Timeout = 5000;
                // The whole body is written and the stream closed before GetResponse, which then
                // sends the complete request.
                Stream httpStream = httpWebRequest.GetRequestStream();
                httpStream.Write(bodyBytes, 0, bodyBytes.Length);
                httpStream.Close();
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                StreamReader sr1 = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
                result = sr1.ReadToEnd();
                sr1.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (httpWebRequest != null)
                    httpWebRequest.Abort();
                if (httpWebResponse != null)
                    httpWebResponse.Close();
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpPostNew(string address, string body)
        {
            string result = "";
            HttpWebRequest httpWebRequest = null;
            HttpWebResponse httpWebResponse = null;
            try
            {
                httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(address);
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                CookieContainer cookie = new CookieContainer();
                httpWebRequest.CookieContainer = cookie;
                byte[] bodyBytes = Encoding.UTF8.GetBytes(body);
                httpWebRequest.ContentLength = bodyBytes.Length;
                // This method matches SendHttpPost except for the ten-second timeout.
                httpWebRequest.Timeout = 10000;
                Stream httpStream = httpWebRequest.GetRequestStream();
                httpStream.Write(bodyBytes, 0, bodyBytes.Length);
                httpStream.Close();
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                StreamReader sr1 = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
                result = sr1.ReadToEnd();
                sr1.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (httpWebRequest != null)
                    httpWebRequest.Abort();
                if (httpWebResponse != null)
                    httpWebResponse.Close();
            }
            return result;
        }

        /// <summary>
        /// 获取所有cookie列表
        /// </summary>
        /// <param name="cc"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Cookie> GetAllCookies(CookieContainer cc)
        {
            List<Cookie> lstCookies = new List<Cookie>();
            // The lookup depends on the private field names inside the runtime's CookieContainer;
            // if those names differ, InvokeMember throws instead of returning an empty list.
            Hashtable table = (Hashtable)cc.GetType().InvokeMember("m_domainTable",
                         BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, cc, new object[] { });

            foreach (object pathList in table.Values)
            {
                // Each domain entry keeps a SortedList of CookieCollection values, and all of them
                // are flattened into one list, so two domains holding three cookies each yield six
                // entries.
                SortedList lstCookieCol = (SortedList)pathList.GetType().InvokeMember("m_list",
                        BindingFlags.NonPublic | BindingFlags.GetField
                        | BindingFlags.Instance, null, pathList, new object[] { });
                foreach (CookieCollection colCookies in lstCookieCol.Values)
                    foreach (Cookie c in colCookies) lstCookies.Add(c);
            }
            return lstCookies;
        }
    }
}
