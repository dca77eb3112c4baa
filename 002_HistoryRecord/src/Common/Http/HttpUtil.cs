/*
 * Sends HTTP requests through HttpWebRequest and returns the whole response body as a UTF-8
 * string. GET and POST each come in a blocking form and an async form, which runs the same
 * blocking steps inside Task.Factory.StartNew; the two-argument POST forwards to the cookie-aware
 * overload. Each method builds its request, reads the full reply, then in finally aborts the
 * request and closes any response. WebException failures yield an empty string, or false for
 * GetHeadInfo; the POST methods and GetHeadInfo also catch and log any other exception. Timeouts
 * are given in milliseconds.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Threading.Tasks;
using HistoryRecord.Common.Extensions;

namespace HistoryRecord.Common.Http {
    public class HttpUtil {
        /// <summary>
        /// Browser-style user-agent string set on every GET and POST request; the HEAD request in
        /// GetHeadInfo does not set it.
        /// </summary>
        public static String DefultUserAgent = "Mozilla/5.0 (Windows NT 6.1) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/46.0.2490.86 Safari/537.36";

        /// <summary>
        /// Http－Get获取方法（异步方式）
        /// </summary>
        /// <param name="address"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static async Task<string> SendHttpGetAsync(string address, int timeout) {

            // Declared outside the lambda so the finally block inside it can reach them; each call
            // captures its own pair.
            HttpWebRequest request = null;
            HttpWebResponse response = null;

            var strRet = string.Empty;
            // StartNew runs the blocking GetResponse and ReadToEnd on a thread-pool thread, so the
            // awaiting caller is not held up; the lambda's return value becomes strRet.
            strRet = await Task.Factory.StartNew<string>(() => {
                string myrStr = string.Empty;
                try {
                    request = (HttpWebRequest)WebRequest.Create(address);
                    request.UserAgent = DefultUserAgent;
                    request.AllowAutoRedirect = true;
                    // Timeout is in milliseconds and limits the wait in GetResponse.
                    request.Timeout = timeout;

                    response = (HttpWebResponse)request.GetResponse();
                    // The body is always decoded as UTF-8, whatever charset the server declares.
                    StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    myrStr = sr.ReadToEnd();
                    sr.Close();
                } catch (WebException) {
                } finally {
                    // 执行close
                    if (request != null) request.Abort();
                    // Runs on success and on failure; when GetResponse threw, response is still
                    // null and only the request is aborted.
                    if (response != null) response.Close();
                }
                // After a WebException (timeout, name failure, or a non-success status, which
                // HttpWebRequest raises this way) myrStr is still empty, so callers cannot tell a
                // failure from an empty body.
                return myrStr;
            });

            return strRet;
        }

        /// <summary>
        /// Http--Get获取方式
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static string SendHttpGet(string address, int timeout) {
            string rStr = String.Empty;

            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try {
                request = (HttpWebRequest)WebRequest.Create(address);
                request.UserAgent = DefultUserAgent;
                request.AllowAutoRedirect = true;
                request.Timeout = timeout;
                response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                rStr = sr.ReadToEnd();
                sr.Close();
            } catch (WebException ex) {
                // response is non-null only when GetResponse returned and a later step, such as
                // reading the stream, threw, so a failure inside GetResponse itself is not logged.
                if (response != null) {
                    Logger.debug("http get error " + ex.Message + " for addr " + address);
                }
            } finally {
                // 执行close
                if (request != null) request.Abort();
                if (response != null) response.Close();
            }

            return rStr;
        }

        /// <summary>
        /// Http--Post发送异步方式
        /// </summary>
        /// <param name="address"></param>
        /// <param name="body"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static async Task<string> SendHttpPostAsync(string address, string body, int timeout = 60000) {
            // Same pattern as SendHttpGetAsync, with a request body written before the response is
            // read.
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            var strRet = string.Empty;

            strRet = await Task.Factory.StartNew<string>(() => {
                var myrStr = string.Empty;
                try {
                    request = (HttpWebRequest)WebRequest.Create(address);
                    request.Method = "POST";
                    // The body is sent as given, so the caller must pass an already form-encoded
                    // string such as a=1&b=2.
                    request.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
                    request.UserAgent = DefultUserAgent;
                    byte[] requestByte = Encoding.UTF8.GetBytes(body);
                    // ContentLength must be the byte count, not the character count: for example a
                    // body of "名=1" is 3 characters but 5 UTF-8 bytes.
                    request.ContentLength = requestByte.Length;
                    request.Timeout = timeout;
                    var reqStream = request.GetRequestStream();
                    reqStream.Write(requestByte, 0, requestByte.Length);
                    // Closing the request stream finishes the upload, which has to happen before
                    // GetResponse.
                    reqStream.Close();

                    response = (HttpWebResponse)request.GetResponse();
                    StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    myrStr = sr.ReadToEnd();
                    sr.Close();
                } catch (Exception ex) {
                    // Any exception, including the ArgumentNullException from GetBytes on a null
                    // body, is logged and swallowed, and the task returns an empty string.
                    Logger.debug("[SendHttpPost异步]", ex);
                } finally {
                    // 执行close
                    if (request != null) request.Abort();
                    if (response != null) response.Close();
                }
                return myrStr;
            });
            return strRet;
        }

        /// <summary>
        /// Http--Post发送同步方式
        /// </summary>
        /// <param name="address"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static string SendHttpPost(string address, string body) {
            // Uses no cookie container and a 60000 ms timeout.
            return SendHttpPost(address, body, null, 60000);
        }

        /// <summary>
        /// Http--Post发送同步方式
        /// </summary>
        /// <param name="address"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static string SendHttpPost(string address, string body, CookieContainer cookies, int timeout) {
            String rStr = "";

            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try {
                request = (HttpWebRequest)WebRequest.Create(address);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded;charset=utf-8";
                // With null no cookies are kept; passing the same container to several calls
                // carries cookies from one response to the next request.
                request.CookieContainer = cookies;
                request.UserAgent = DefultUserAgent;
                byte[] requestByte = Encoding.UTF8.GetBytes(body);
                request.ContentLength = requestByte.Length;
                request.Timeout = timeout;
                //out
                Stream outStream = request.GetRequestStream();
                outStream.Write(requestByte, 000, requestByte.Length);
                outStream.Close();
                response = (HttpWebResponse)request.GetResponse();

                StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                rStr = sr.ReadToEnd();
                sr.Close();

                // An empty reply that raised no exception is logged with the address, the numeric
                // status code and the request body.
                if (rStr.IsEmpty()) {
                    Logger.debug(String.Format("SERVER {0} protocol error : {1} => post body size : {2} ", address, (int)response.StatusCode, body));
                }
            } catch (Exception ex) {
                Logger.debug("发生异常 " + address + " " + body, ex);
            } finally {
                // 执行close
                if (request != null) request.Abort();
                if (response != null) response.Close();
            }

            return rStr;
        }


        /// <summary>
        /// 获取http请求头信息
        /// </summary>
        /// <param name="url">文件url</param>
        /// <param name="ContentLength">出参,文件Content-Length信息</param>
        /// <param name="ContentType">出参，文件Content-Type信息</param>
        /// <param name="timeout">超时时间</param>
        /// <returns>成功或失败</returns>
        public static bool GetHeadInfo(string url, out int ContentLength, out string ContentType, int timeout = 200) {
            bool bRet = false;
            // -1 means the Content-Length header was missing; 0 means it was present but did not
            // parse, e.g. "abc" or "3000000000", which exceeds int range.
            ContentLength = -1;
            ContentType = "";

            HttpWebRequest myReq = null;
            HttpWebResponse myResp = null;
            try {
                myReq = (HttpWebRequest)WebRequest.Create(url);
                myReq.Method = "HEAD";
                // The default of 200 ms is short, so slow servers lead to a timeout WebException
                // and a false result.
                myReq.Timeout = timeout;
                using (myResp = (HttpWebResponse)myReq.GetResponse()) {
                    // Only 200 counts as success; another 2xx such as 204 returns false with the
                    // out values left at their defaults.
                    if (myResp.StatusCode == System.Net.HttpStatusCode.OK) {
                        string length = myResp.Headers["Content-Length"];
                        if (!string.IsNullOrEmpty(length)) {
                            int Content_Length;
                            if (int.TryParse(length, out Content_Length)) ContentLength = Content_Length;
                            else ContentLength = 0;
                        }

                        string type = myResp.ContentType;
                        if (!string.IsNullOrEmpty(type)) {
                            ContentType = type;
                        }

                        bRet = true;
                    }
                }
            } catch (WebException) {
            } catch (Exception e) {
                // A WebException returns false without logging; other exceptions are logged, such
                // as a UriFormatException for a malformed url, or an InvalidCastException when the
                // scheme yields a request that is not an HttpWebRequest.
                Logger.debug("HttpUtil_GetHeadInfo() error:" + e.ToString());
            } finally {
                if (myReq != null) {
                    myReq.Abort();
                }
                if (myResp != null) {
                    myResp.Close();
                }
            }

            // True only when a 200 response was received, even if both headers were absent.
            return bRet;
        }


    }
}
