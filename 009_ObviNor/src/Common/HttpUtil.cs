/*
 * Performs blocking HTTP calls with HttpWebRequest. It offers GET and POST helpers that return the
 * whole response body as a UTF-8 string, a POST that returns the raw response stream, and two
 * helpers that copy a response body into a local file. It also lists the cookies held in a
 * CookieContainer by reflection. The string-returning helpers swallow every exception and return
 * an empty string, so an empty result can mean either failure or an empty body. Each request is
 * built, sent and torn down inside its own method, and no state is shared between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

namespace ObviNor.Common
{
    public class HttpUtil
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpGet(string address)
        {
            // Stays empty if anything below throws, including a non-HTTP address for which the
            // 'as' cast gives null.
            string strResoult = "";
            HttpWebRequest request = null;
            HttpWebResponse myResponse = null;
            try
            {
                // A fresh container per call lets cookies set by a redirect response be sent on
                // the followed request, but nothing persists after the method returns.
                CookieContainer cookieContainer = new CookieContainer();
                request = WebRequest.Create(address) as HttpWebRequest;
                request.CookieContainer = cookieContainer;
                request.AllowAutoRedirect = true;
                // Timeout bounds GetResponse, not the ReadToEnd that follows.
                request.Timeout = 5000;//毫秒为单位，表示等待的时间为5秒
                myResponse = (HttpWebResponse)request.GetResponse();
                // The body is decoded as UTF-8 whatever charset the server declares.
                StreamReader sr = new StreamReader(myResponse.GetResponseStream(), Encoding.UTF8);
                strResoult = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception)
            {

            }
            finally
            {
                // Abort and Close run on both success and failure and release the connection. Both
                // are guarded because either object stays null if creation or GetResponse failed.
                if (request != null)
                    request.Abort();
                if (myResponse != null)
                    myResponse.Close();
            }

            return strResoult;
        }


        /// <summary>
        /// Same as the one-argument overload, except that the caller supplies the timeout in
        /// milliseconds, e.g. 15000 for 15 seconds.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpGet(string address, int timeout)
        {
            string strResoult = "";
            HttpWebRequest request = null;
            HttpWebResponse myResponse = null;
            try
            {
                CookieContainer cookieContainer = new CookieContainer();
                request = WebRequest.Create(address) as HttpWebRequest;
                request.CookieContainer = cookieContainer;
                request.AllowAutoRedirect = true;
                request.Timeout = timeout;//毫秒为单位
                myResponse = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(myResponse.GetResponseStream(), Encoding.UTF8);
                strResoult = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception)
            {

            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (myResponse != null)
                    myResponse.Close();
            }

            return strResoult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HttpPost(string url, string data)
        {
            string resultStr = string.Empty;
            try
            {
                // No Timeout is set here, so HttpWebRequest's default of 100 seconds applies.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                // The data string is sent as-is, so the caller must URL-encode it, e.g.
                // "a=1&b=x%20y".
                req.ContentType = "application/x-www-form-urlencoded";
                byte[] postData = Encoding.UTF8.GetBytes(data);
                // ContentLength is the UTF-8 byte count, not the character count: "é=1" is 3
                // characters but 4 bytes.
                req.ContentLength = postData.Length;
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                    stream.Close();
                }

                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                Stream stream1 = resp.GetResponseStream();
                using (StreamReader reader = new StreamReader(stream1, Encoding.UTF8))
                {
                    resultStr = reader.ReadToEnd();
                }

                return resultStr;
            }
            catch (Exception)
            {

                // Empty on any failure, including a null data string, which makes GetBytes throw.
                return resultStr;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpPost(string address, string body)
        {
            string strResoult = "";
            HttpWebRequest request = null;
            HttpWebResponse myResponse = null;
            try
            {
                request = WebRequest.Create(address) as HttpWebRequest;
                request.Method = "POST";//使用post方式发送数据
                request.ContentType = "application/json;charset=UTF-8";//定义内容类型
                CookieContainer cookieContainer = new CookieContainer();
                request.CookieContainer = cookieContainer;
                byte[] payload = Encoding.UTF8.GetBytes(body);
                // ContentLength and Timeout must be set before GetRequestStream is called. Setting
                // them afterwards throws InvalidOperationException, which the catch turns into an
                // empty result.
                request.ContentLength = payload.Length;
                request.Timeout = 5000;//毫秒为单位，表示等待的时间为5秒
                Stream writer = request.GetRequestStream();
                writer.Write(payload, 0, payload.Length);
                writer.Close();
                myResponse = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(myResponse.GetResponseStream(), Encoding.UTF8);
                strResoult = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception)
            {

            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (myResponse != null)
                    myResponse.Close();
            }

            return strResoult;
        }

        /// <summary>
        /// Identical to the two-argument overload, except that TimeLeng, in milliseconds, replaces
        /// the fixed 5000.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SendHttpPost(string address, string body, int TimeLeng)
        {
            string strResoult = "";
            HttpWebRequest request = null;
            HttpWebResponse myResponse = null;
            try
            {
                request = WebRequest.Create(address) as HttpWebRequest;
                request.Method = "POST";//使用post方式发送数据
                request.ContentType = "application/json;charset=UTF-8";//定义内容类型
                CookieContainer cookieContainer = new CookieContainer();
                request.CookieContainer = cookieContainer;
                byte[] payload = Encoding.UTF8.GetBytes(body);
                request.ContentLength = payload.Length;
                request.Timeout = TimeLeng;//毫秒为单位
                Stream writer = request.GetRequestStream();
                writer.Write(payload, 0, payload.Length);
                writer.Close();
                myResponse = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(myResponse.GetResponseStream(), Encoding.UTF8);
                strResoult = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception)
            {

            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (myResponse != null)
                    myResponse.Close();
            }

            return strResoult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Cookie> GetAllCookies(CookieContainer cc)
        {
            List<Cookie> lstCookies = new List<Cookie>();

            // Reads the container's non-public m_domainTable field, a Hashtable keyed by domain.
            // Each value holds a non-public m_list SortedList that maps paths to
            // CookieCollections, and every cookie in every collection is flattened into one list.
            // Nothing is caught, so a null container, or a runtime whose CookieContainer lacks
            // these fields, throws to the caller.
            Hashtable table = (Hashtable)cc.GetType().InvokeMember("m_domainTable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField, null, cc, new object[] { });

            foreach (object pathList in table.Values)
            {
                SortedList lstCookieCol = (SortedList)pathList.GetType().InvokeMember("m_list", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetField, null, pathList, new object[] { });
                foreach (CookieCollection colCookies in lstCookieCol.Values)
                    foreach (Cookie c in colCookies)
                        lstCookies.Add(c);
            }
            return lstCookies;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Stream PostMoths(string url, string param)
        {
            // Stays null if building the request, sending it or getting the response fails.
            Stream result = null;
            HttpWebRequest req = null;
            HttpWebResponse resp = null;
            try
            {
                string strURL = url;
                req = (HttpWebRequest)WebRequest.Create(strURL);//创建httpWebRequest对象
                req.Method = "POST";
                req.ContentType = "application/json";

                string paraUrlCoded = param;
                byte[] payload;
                payload = System.Text.Encoding.UTF8.GetBytes(paraUrlCoded);
                req.ContentLength = payload.Length;
                // The 10-second limit covers opening the request stream and getting the response,
                // not reading the returned stream.
                req.Timeout = 10000;//毫秒为单位，表示等待的时间为10秒
                Stream writer = req.GetRequestStream();
                writer.Write(payload, 0, payload.Length);
                writer.Close();
                resp = (HttpWebResponse)req.GetResponse();
                // The caller owns this stream. It stays tied to the open response, and closing it
                // releases the connection.
                result = resp.GetResponseStream();
            }
            catch (Exception)
            {

            }
            finally
            {

            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HttpDownloadFile(string url, string path)
        {
            // No exception handling here: network and file errors propagate to the caller.
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream resStream = response.GetResponseStream();
            //   创建本地文件写入流 
            Stream stream = new FileStream(path, FileMode.Create);
            byte[] bArr = new byte[1024];
            // Copies 1 KB at a time until Read returns 0 at the end of the body. If each read
            // fills the buffer, a 2,500-byte body takes three writes of 1024, 1024 and 452 bytes.
            int size = resStream.Read(bArr, 0, (int)bArr.Length);
            while (size > 0)
            {
                stream.Write(bArr, 0, size);
                size = resStream.Read(bArr, 0, (int)bArr.Length);
            }
            stream.Close();
            resStream.Close();
            // Returns the path it was given, unchanged.
            return path;

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int DownFriendFile(string url, string targetpath)
        {
            // Result flag: stays 0 unless the whole body has been written, then becomes 1.
            int res = 0;
            HttpWebRequest req = null;
            HttpWebResponse res1 = null;
            try
            {
                req = (HttpWebRequest)WebRequest.Create(url);
                // Redirects are not followed: a 3xx reply is returned as the response, and its own
                // body is what gets saved.
                req.AllowAutoRedirect = false;

                // A 60-second limit on getting the response; the copy loop is not bounded by it.
                req.Timeout = 60000;
                res1 = (HttpWebResponse)req.GetResponse();

                Stream ss = res1.GetResponseStream();
                byte[] buf = new byte[10 * 1024];
                int size = 0;
                FileStream fs;
                fs = new FileStream(targetpath, FileMode.Create, FileAccess.ReadWrite);
                size = ss.Read(buf, 0, buf.Length);
                while (size > 0)
                {
                    fs.Write(buf, 0, size);
                    size = ss.Read(buf, 0, buf.Length);
                    // Pauses 10 ms after each read, which caps the pace. With full 10 KB reads, a
                    // 1 MB body needs 103 reads and spends about a second sleeping.
                    System.Threading.Thread.Sleep(10);
                }


                fs.Close();
                ss.Close();
                res = 1;

            }
            catch (Exception e)
            {
                // Failures, including timeouts and error status codes, are passed to MyDebug.debug
                // and leave the result at 0.
                MyDebug.debug("GetAsyncData Exception" + e.Message + e.Source + e.StackTrace);

            }
            finally
            {
                // Runs on every path, so the connection is released even when the copy fails
                // midway.
                if (req != null)
                    req.Abort();
                if (res1 != null)
                    res1.Close();
            }
            return res;
        }
    }
}
