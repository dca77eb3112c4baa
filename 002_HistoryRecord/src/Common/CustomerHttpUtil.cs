using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace HistoryRecord.Common
{
    /// <summary>
    /// The customised sites' HTTP calls, written from their callers (SwtDataUploadJob posts visits, chats, tracks and leave
    /// messages to serverHost + "/SWT/Up..."; HistoryApiJSObject posts archives to the site's own address). 018 holds
    /// helpers of these names in DingZhi/ (out of its build).
    /// </summary>
    public static class CustomerHttpUtil
    {
        /// <summary>The customised site's server: appSettings key CustomerHttpUtil_serverHost, else the history server of the start data.</summary>
        public static string serverHost =>
            (ConfigurationManager.AppSettings["CustomerHttpUtil_serverHost"] ?? PublicData.Instance.HistoryInitData.serverurl ?? "").TrimEnd('/');

        /// <summary>POSTs a JSON body; the reply text, "" when the request fails (logged).</summary>
        public static string HttpPost(string url, string body)
        {
            try
            {
                using (var client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    return client.UploadString(url, body);
                }
            }
            catch (Exception ex)
            {
                Logger.debug("CustomerHttpUtil.HttpPost " + url, ex);
                return "";
            }
        }

        /// <summary>POSTs a form body with the given cookies and timeout (ms); the reply text, "" when the request fails (logged).</summary>
        public static string SendHttpsPost(string address, string body, CookieContainer cookies, int timeout)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(address);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.CookieContainer = cookies;
                request.Timeout = timeout;
                var bytes = Encoding.UTF8.GetBytes(body);
                request.ContentLength = bytes.Length;
                using (var stream = request.GetRequestStream()) stream.Write(bytes, 0, bytes.Length);
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                Logger.debug("CustomerHttpUtil.SendHttpsPost " + address, ex);
                return "";
            }
        }
    }

    /// <summary>The LORRARIA customised site (HistoryApiJSObject posts its archives through CustomerHttpUtil.SendHttpsPost).</summary>
    public static class LORRARIABusinessUtil
    {
        /// <summary>Whether the site is the LORRARIA one: its id is "1" (the same rule as 018's DingZhi/LORRARIA helper).</summary>
        public static bool IsSiteMatch(string siteId) => siteId == "1";
    }
}
