/*
 * Sends HTTP requests through HttpWebRequest and returns the response body as UTF-8 text. The GET
 * and JSON POST helpers each build a new request with its own empty cookie container. They catch
 * every exception and return an empty string, so a failed call and an empty body look the same to
 * the caller. The file upload builds the whole multipart/form-data body in memory before it opens
 * the request stream, and on failure it logs the error and returns null. No state is shared
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace ObviNo.Codes.Common
{
    public class HttpUtil
    {
        #region 使用Get提交数据到指定的web地址
        /// <summary>
        /// http   Get请求
        /// </summary>
        /// <param name="address">请求地址</param>
        /// <returns></returns>
        public static string SendHttpGet(string address)
        {
            // Stays empty if any step throws, and that empty string is what the caller then
            // receives.
            string responseStr = "";
            HttpWebRequest myReq = null;
            HttpWebResponse response=null;
            try
            {
                // A fresh container per call means no cookies carry over from earlier requests to
                // this one.
                CookieContainer ck=new CookieContainer();
                myReq = (HttpWebRequest)WebRequest.Create(address);
                myReq.CookieContainer = ck;
                myReq.AllowAutoRedirect = true;
                // The limit is fixed at 5000 ms; the overload below lets the caller choose it.
                myReq.Timeout = 5000;
                response = (HttpWebResponse)myReq.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                responseStr = reader.ReadToEnd();
                reader.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Runs after both success and failure, and checks for null because the exception
                // may come before the request or response exists.
                if (myReq != null) myReq.Abort();
                if (response != null) response.Close();
            }
            return responseStr;
        }
        /// <summary>
        /// http   Get请求
        /// </summary>
        /// <param name="address">请求地址</param>
        /// <param name="timeout">超时时间(单位毫秒)</param>
        /// <returns></returns>
        public static string SendHttpGet(string address, int timeout)
        {
            string responseStr = "";
            HttpWebRequest myReq = null;
            HttpWebResponse response = null;
            try
            {
                CookieContainer ck = new CookieContainer();
                myReq = (HttpWebRequest)WebRequest.Create(address);
                myReq.CookieContainer = ck;
                myReq.AllowAutoRedirect = true;
                // Given in milliseconds; for example, 2000 gives up after 2 seconds, and the catch
                // then turns the timeout into an empty result.
                myReq.Timeout = timeout;
                response = (HttpWebResponse)myReq.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                responseStr = reader.ReadToEnd();
                reader.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (myReq != null) myReq.Abort();
                if (response != null) response.Close();
            }
            return responseStr;
        }
        #endregion
        #region 使用POST提交数据到指定的web地址
        /// <summary>
        /// Http  Post请求
        /// </summary>
        /// <param name="address"></param>
        /// <param name="body"></param>
        /// <returns></returns>
        public static string SendHttpPost(string address, string body)
        {
            string responseStr = "";
            HttpWebRequest myReq = null;
            HttpWebResponse response = null;
            try
            {
                myReq = (HttpWebRequest)WebRequest.Create(address);
                myReq.Method = "post";
                myReq.ContentType = "application/json";
                CookieContainer ck = new CookieContainer();
                myReq.CookieContainer = ck;
                // ContentLength counts bytes, not characters, and a non-ASCII character such as
                // "中" takes 3 bytes in UTF-8. It must be set before GetRequestStream is called.
                byte[] postData = Encoding.UTF8.GetBytes(body);
                myReq.ContentLength = postData.Length;
                // Allows 30 seconds, longer than the 5 seconds of the default GET.
                myReq.Timeout = 30000;
                Stream outputStream = myReq.GetRequestStream();
                outputStream.Write(postData, 0, postData.Length);
                outputStream.Close();
                // The output stream is closed first, so the whole body has been written before the
                // response is requested.
                response = (HttpWebResponse)myReq.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                responseStr = reader.ReadToEnd().ToString();
                reader.Close();
            }
            catch (Exception ex)
            {
            }
            finally
            {
                if (myReq != null) myReq.Abort();
                if (response != null) response.Close();
            }
            return responseStr;
        }
        #endregion
        #region 上传文件
        public static string PostFile(string strUrl,string filePath)
        {
            try
            {
                string responseStr = "";
                MemoryStream postData = new MemoryStream();
                HttpWebRequest myReq =(HttpWebRequest)WebRequest.Create(strUrl);
                // Each call gets a different boundary from the current tick count in hex; for
                // example, ticks of 255 give 27 dashes followed by "ff". Each part starts with
                // "--" plus the boundary, and the closing line adds a trailing "--".
                string boundary = "---------------------------"+DateTime.Now.Ticks.ToString("x");
                byte[] startBytes = Encoding.ASCII.GetBytes("--"+boundary+"\r\n");
                byte[] endBytes = Encoding.ASCII.GetBytes("--"+boundary+"--\r\n");
                postData.Write(startBytes,0,startBytes.Length);
                myReq.Method = "post";
                myReq.Timeout = 10000;
                myReq.ContentType = "multipart/form-data;boundary="+boundary;
                // If the file can't be opened, the exception goes to the catch below, which logs
                // it and returns null.
                FileStream file=new FileStream(filePath, FileMode.Open, FileAccess.Read);
                // The sent file name is whatever follows the last backslash, so "C:\data\a.txt"
                // becomes "a.txt". A path with no backslash gives LastIndexOf -1, then
                // Remove(0,0), which keeps the whole path.
                string fileText=string.Format("Content-Disposition: form-data;name=\"{0}\";filename=\"{1}\"\r\nContent-Type:application/octet - stream\r\n\r\n", "file", filePath.Remove(0,filePath.LastIndexOf('\\')+1));
                byte[] fileTextBytes = Encoding.UTF8.GetBytes(fileText);
                postData.Write(fileTextBytes, 0, fileTextBytes.Length);
                byte[] buffer=new byte[1024];
                int bytesRead=0;
                // Copies the file in 1024-byte chunks until Read returns 0 at end of file.
                while((bytesRead=file.Read(buffer, 0, buffer.Length))!=0)
                {
                    postData.Write(buffer, 0, bytesRead);
                }
                // The CRLF separates the file bytes from the closing boundary line.
                string lineEndString = "\r\n";
                fileTextBytes = Encoding.UTF8.GetBytes(lineEndString);
                postData.Write(fileTextBytes, 0, fileTextBytes.Length);
                file.Close();
                postData.Write(endBytes, 0, endBytes.Length);
                // The length is only known once the whole body is buffered, which is why it is
                // assembled in a MemoryStream first.
                myReq.ContentLength = postData.Length;
                Stream stream= myReq.GetRequestStream();
                // Rewinds to the start, because after the writes the position is at the end and
                // Read would copy nothing.
                postData.Position = 0;
                byte[] byte1=new byte[postData.Length];
                postData.Read(byte1, 0, byte1.Length);
                postData.Close();
                stream.Write(byte1,0,byte1.Length);
                stream.Close();
                using (HttpWebResponse response = (HttpWebResponse)myReq.GetResponse())
                {
                    using(Stream stream2= response.GetResponseStream())
                    {
                        buffer=new byte[1024];
                        // Reads the response in 1024-byte chunks until the stream returns 0.
                        while ((bytesRead = stream2.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            responseStr += Encoding.UTF8.GetString(buffer, 0, bytesRead);
                        }                  
                    }
                    response.Close();
                }
                return responseStr;
            }
            catch (Exception ex)
            {
                // Passes the exception, URL and file path to the error log, then returns null,
                // unlike the GET and POST helpers, which return an empty string.
                ErrorLog.AddErrorLog(ex, string.Format("上传文件出错，地址:{0},文件路径:{1}",strUrl,filePath));
                return null;
            }
        }
        #endregion
    }
}
