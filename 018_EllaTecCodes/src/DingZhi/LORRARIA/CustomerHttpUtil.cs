/*
 * Posts a UTF-8 form-encoded body over HTTPS with the caller's cookie container and timeout, and
 * returns the response text. Every exception is caught, so callers get an empty string instead of
 * an exception and must treat empty as failure. An empty reply from a call that did succeed is
 * logged with its status code and body.
 */
using System;
using System.Net;
using System.Text;
using System.IO;

using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi.LORRARIA
{
    public class CustomerHttpUtil
    {
        /// <summary>
        /// User-Agent header for every request from SendHttpsPost; as a public static field,
        /// changing it affects all later calls.
        /// </summary>
        public static string DefultUserAgent = "mozilla/5.0 (compatible; msie 10.0; windows nt 6.1; wow64; trident/6.0)";

        public static string SendHttpsPost(string address, string body, CookieContainer cookies, int timeout)
        {
            string result = "";

            HttpWebRequest wbreq = null;

            HttpWebResponse wbrsp = null;

            #region trycatch

            try
            {
                // This setting is process-wide, so it also applies to any other request the
                // process makes afterwards.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                wbreq = (HttpWebRequest)WebRequest.Create(address);

                wbreq.Method = "POST";

                wbreq.ContentType = "application/x-www-form-urlencoded";

                wbreq.CookieContainer = cookies;

                wbreq.UserAgent = CustomerHttpUtil.DefultUserAgent;

                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body);

                // Length is the UTF-8 byte count, not the character count: the body "名=a" has 3
                // characters but 5 bytes.
                wbreq.ContentLength = bytes.Length;
                wbreq.Timeout = timeout;

                Stream postStream = wbreq.GetRequestStream();
                postStream.Write(bytes, 0, bytes.Length);
                postStream.Close();

                wbrsp = (HttpWebResponse)wbreq.GetResponse();

                System.IO.StreamReader sr = new System.IO.StreamReader(wbrsp.GetResponseStream(), Encoding.UTF8);

                result = sr.ReadToEnd();

                sr.Close();

                if (BelnoRix.IsEmpty(result))
                {
                    ErrorLog.AddLog(String.Format("访问接口返回为空 {0} status:{1} body:{2}", address, (int)wbrsp.StatusCode, body));
                }
            }
            catch (Exception ex)
            {
                // Failures for addresses containing registerCustomer are not logged, but the
                // method still returns an empty string for them.
                if (address.Contains("registerCustomer") == false)
                {
                    ErrorLog.AddErrorLog(ex, "https请求异常 " + address + "\r\n body: " + body);
                }
            }
            finally
            {
                if (wbreq != null) wbreq.Abort();

                if (wbrsp != null) wbrsp.Close();
            }

            #endregion

            return result;
        }
    }
}
