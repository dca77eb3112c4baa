/*
 * Wraps HttpWebRequest for the program's server calls. There are synchronous GET and JSON POST
 * helpers that return the response body as a UTF-8 string, a POST that hands back the raw response
 * stream, two helpers that copy a response into a local file, and a reflection-based reader that
 * flattens a CookieContainer into a list. Every request URI comes from passing the caller's
 * address through SystemPara.ServerUrl. The string helpers catch every exception and return an
 * empty string, so a failed call looks the same as an empty body. Each string helper builds its
 * own CookieContainer, so cookies never carry over between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace TalleRel.Common
{
    public class HttpUtil
    {
        /// <summary>
        /// GET with a fixed 5000 ms timeout; otherwise identical to the overload that takes a
        /// timeout.
        /// </summary>
        public static string SendHttpGet(string address)
        {
            string result = "";
            HttpWebRequest rq = null;
            HttpWebResponse rsp = null;
            try
            {
                var rqCookie = new CookieContainer();

                rq = (HttpWebRequest)WebRequest.Create(SystemPara.ServerUrl(address));

                rq.CookieContainer = rqCookie;//设置cookie
                rq.AllowAutoRedirect = true;//自动重定向

                // Timeout bounds the wait in GetResponse, so a server that answers after 5 seconds
                // makes the call throw and return "".
                rq.Timeout = 5000;//单位毫秒
                rsp = (HttpWebResponse)rq.GetResponse();

                // The body is decoded as UTF-8 whatever charset the server declares.
                var read = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
                result = read.ReadToEnd();
                read.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                // This finally block runs on success too: the body has already been read by then,
                // so Abort and Close only release the request and its connection.
                if (rq != null)
                {
                    rq.Abort();
                }
                if (rsp != null)
                {
                    rsp.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// timeout is in milliseconds. A negative value other than -1 makes the Timeout setter
        /// throw ArgumentOutOfRangeException, which the catch turns into "".
        /// </summary>
        public static string SendHttpGet(string address, int timeout)
        {
            string result = "";
            HttpWebRequest rq = null;
            HttpWebResponse rsp = null;
            try
            {
                var rqCookie = new CookieContainer();

                rq = (HttpWebRequest)WebRequest.Create(SystemPara.ServerUrl(address));

                rq.CookieContainer = rqCookie;//设置cookie
                rq.AllowAutoRedirect = true;//自动重定向

                rq.Timeout = timeout;//单位毫秒
                rsp = (HttpWebResponse)rq.GetResponse();

                var read = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
                result = read.ReadToEnd();
                read.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (rq != null)
                {
                    rq.Abort();
                }
                if (rsp != null)
                {
                    rsp.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the other POST helpers, this one sets no Timeout, so the HttpWebRequest default
        /// of 100000 ms applies. It also sets no cookie container.
        /// </summary>
        public static string HttpPost(string url, string data)
        {
            string backdata = string.Empty;

            try
            {
                //请求编码方式
                var encoding = Encoding.UTF8;

                //创建请求
                var hwr = (HttpWebRequest)HttpWebRequest.Create(SystemPara.ServerUrl(url));

                //设置请求方式和类型
                hwr.Method = "POST";
                // The Content-Type names UTF-8 to match the bytes sent. ContentLength is set from
                // the byte count, not the character count, so a body of one "é" is sent with
                // length 2.
                hwr.ContentType = "application/json;charset=utf-8";

                //组装请求数据
                var buffer = encoding.GetBytes(data);

                //设置请求数据长度
                hwr.ContentLength = buffer.Length;

                //获取输出流句柄
                using (var execStream = hwr.GetRequestStream())
                {
                    //用输出流写入设置的字节数组并设置长度
                    execStream.Write(buffer, 0, buffer.Length);
                    execStream.Close();
                }

                //获取请求响应
                var response = (HttpWebResponse)hwr.GetResponse();

                //获取响应流句柄
                var respStream = response.GetResponseStream();

                // Disposing the reader closes the response stream. No finally block closes the
                // response when an exception is caught.
                using (var sReader = new StreamReader(respStream, encoding))
                {
                    //用响应流读取文本字符
                    backdata = sReader.ReadToEnd();
                }
            }
            catch (Exception)
            {
            }
            return backdata;
        }

        /// <summary>
        /// JSON POST with a 5000 ms timeout. The header carries no charset, but the body is always
        /// sent as UTF-8 bytes.
        /// </summary>
        public static string SendHttpPost(string address, string body)
        {
            string result = "";
            HttpWebRequest rq = null;
            HttpWebResponse rsp = null;
            try
            {
                rq = (HttpWebRequest)WebRequest.Create(SystemPara.ServerUrl(address));
                rq.Method = "POST";//POST方式
                rq.ContentType = "application/json";
                var rqCookie = new CookieContainer();

                rq.CookieContainer = rqCookie;//设置cookie

                // The length must be taken from these bytes; a mismatched ContentLength makes the
                // write or the request fail.
                byte[] byteArray = Encoding.UTF8.GetBytes(body);//字符型转换为字节

                rq.ContentLength = byteArray.Length;//设置长度

                // The timeout covers both GetRequestStream and GetResponse below.
                rq.Timeout = 5000;//单位毫秒

                Stream stream = rq.GetRequestStream();
                stream.Write(byteArray, 0, byteArray.Length);
                stream.Close();

                rsp = (HttpWebResponse)rq.GetResponse();

                var read = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
                result = read.ReadToEnd();
                read.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (rq != null)
                {
                    rq.Abort();
                }
                if (rsp != null)
                {
                    rsp.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Same as the three-argument version except that TimeLeng, in milliseconds, replaces the
        /// fixed 5000.
        /// </summary>
        public static string SendHttpPost(string address, string body, int TimeLeng)
        {
            string result = "";
            HttpWebRequest rq = null;
            HttpWebResponse rsp = null;
            try
            {
                rq = (HttpWebRequest)WebRequest.Create(SystemPara.ServerUrl(address));
                rq.Method = "POST";//POST方式
                rq.ContentType = "application/json";
                var rqCookie = new CookieContainer();

                rq.CookieContainer = rqCookie;//设置cookie

                byte[] byteArray = Encoding.UTF8.GetBytes(body);//字符型转换为字节

                rq.ContentLength = byteArray.Length;//设置长度

                rq.Timeout = TimeLeng;//单位毫秒

                Stream stream = rq.GetRequestStream();
                stream.Write(byteArray, 0, byteArray.Length);
                stream.Close();

                rsp = (HttpWebResponse)rq.GetResponse();

                var read = new StreamReader(rsp.GetResponseStream(), Encoding.UTF8);
                result = read.ReadToEnd();
                read.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (rq != null)
                {
                    rq.Abort();
                }
                if (rsp != null)
                {
                    rsp.Close();
                }
            }

            return result;
        }

        //获取cookie
        public static List<Cookie> GetAllCookies(CookieContainer cc)
        {
            // Uses reflection on non-public fields because CookieContainer has no public way to
            // list cookies across all domains. A null cc throws NullReferenceException at
            // cc.GetType().
            List<Cookie> lstCookies = new List<Cookie>();

            // m_domainTable is read as a Hashtable; each of its values is a per-domain object
            // holding that domain's cookies grouped by path.
            Hashtable table = (Hashtable)cc.GetType().InvokeMember("m_domainTable",

                System.Reflection.BindingFlags.NonPublic |

                System.Reflection.BindingFlags.GetField |

                System.Reflection.BindingFlags.Instance,

                null,

                cc,

                new object[] { });

            foreach (object pathList in table.Values)
            {
                // Each per-domain object's m_list is a SortedList whose values are
                // CookieCollection instances, one per path.
                SortedList lstCookieCol = (SortedList)pathList.GetType().InvokeMember("m_list",

                    System.Reflection.BindingFlags.NonPublic |

                    System.Reflection.BindingFlags.GetField |

                    System.Reflection.BindingFlags.Instance,

                    null,

                    pathList,

                    new object[] { });

                // Cookies are added in table order with no de-duplication, so the result is a flat
                // list of every stored cookie.
                foreach (CookieCollection colCookies in lstCookieCol.Values)

                    foreach (Cookie c in colCookies) lstCookies.Add(c);
            }

            return lstCookies;
        }

        /// <summary>
        /// Returns the open response stream, or null if anything fails. The caller must check for
        /// null and close the stream, which stays tied to the response that is not closed here.
        /// </summary>
        public static Stream PostMoths(string url, string param)
        {
            Stream stream = null;

            HttpWebRequest httpWebRequest = null;
            try
            {
                //请求编码方式
                Encoding encoding = Encoding.UTF8;

                string mUrl = url;
                httpWebRequest = (HttpWebRequest)WebRequest.Create(SystemPara.ServerUrl(mUrl));
                httpWebRequest.Method = "POST";
                // 设置请求Content-Type
                httpWebRequest.ContentType = "application/json;charset=UTF-8";
                // 设置请求的数据
                string ps = param;

                byte[] data = encoding.GetBytes(ps);
                httpWebRequest.ContentLength = data.Length;
                // 10000 ms limit on obtaining the request stream and the response.
                httpWebRequest.Timeout = 10000;
                Stream dataStream = httpWebRequest.GetRequestStream();
                dataStream.Write(data, 0, data.Length);
                dataStream.Close();
                HttpWebResponse response = (HttpWebResponse)httpWebRequest.GetResponse();
                stream = response.GetResponseStream();
            }
            catch (Exception)
            {
            }
            finally
            {
                httpWebRequest = null;
            }

            return stream;
        }

        /// <summary>
        /// Has no try block, so network and file errors propagate to the caller. On success it
        /// returns the same path it was given.
        /// </summary>
        public static string HttpDownloadFile(string url, string path)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(SystemPara.ServerUrl(url));
            HttpWebResponse rsp = (HttpWebResponse)request.GetResponse();
            Stream stream = rsp.GetResponseStream();
            // FileMode.Create truncates an existing file at path before writing.
            Stream sw = new FileStream(path, FileMode.Create);
            int ReadLength = 0;
            byte[] btArray = new byte[1024];
            // Each read takes up to 1024 bytes and the loop writes exactly the count returned, so
            // a 2500-byte body might arrive as 1024, 1024 and 452, then 0 ends the loop.
            ReadLength = stream.Read(btArray, 0, btArray.Length);

            while (ReadLength > 0)
            {
                sw.Write(btArray, 0, ReadLength);
                ReadLength = stream.Read(btArray, 0, btArray.Length);
            }
            sw.Close();
            stream.Close();
            return path;
        }

        /// <summary>
        /// 根据路径和文件名称下载文件
        /// </summary>
        /// <param name="url">路径</param>
        /// <param name="targetpath">本地文件地址+文件名称</param>
        /// <returns></returns>
        public static int DownFriendFile(string url, string targetpath)
        {
            int downresult = 0;
            HttpWebRequest hr = null;
            HttpWebResponse hp = null;
            try
            {
                hr = (HttpWebRequest)WebRequest.Create(SystemPara.ServerUrl(url));
                // Redirects are not followed, so a 3xx reply is returned by GetResponse as is, and
                // its body is what gets copied.
                hr.AllowAutoRedirect = false;
                // A 60 second limit, longer than the other helpers, for the request and the start
                // of the response.
                hr.Timeout = 60000;
                hp = (HttpWebResponse)hr.GetResponse();
                Stream re = hp.GetResponseStream();
                byte[] bt = new byte[10240];
                int readcount = 0; //每次读取字节数组

                // FileMode.Create replaces any existing file at targetpath.
                FileStream fs = new FileStream(targetpath, FileMode.Create, FileAccess.ReadWrite);
                readcount = re.Read(bt, 0, bt.Length); //读出字节数组

                while (readcount > 0)
                {
                    fs.Write(bt, 0, readcount);
                    readcount = re.Read(bt, 0, bt.Length);
                    // Pauses 10 ms after each chunk of up to 10240 bytes. A 1 MB file needs about
                    // 103 chunks, adding roughly 1 second.
                    System.Threading.Thread.Sleep(10);
                }
                fs.Close();
                re.Close();
                downresult = 1;
            }
            catch (Exception ex)
            {
                // The message joins the exception text, its source and its stack trace with no
                // separators.
                MyDebug.debug("下载文件异常："+ex.Message + ex.Source + ex.StackTrace);
            }
            finally
            {
                if (hr != null)
                {
                    hr.Abort();
                }
                if (hp != null)
                {
                    hp.Close();
                }
            }
            return downresult;
        }
    }
}
