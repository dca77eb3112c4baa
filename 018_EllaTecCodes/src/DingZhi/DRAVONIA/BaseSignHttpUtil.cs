/*
 * Signs and posts JSON bodies to DRAVONIA endpoints on behalf of the logged-in user. GetSign
 * hashes the body together with the request id and API credentials into a lowercase MD5 hex
 * string. HttpPost and HttpPost2 both append that signature, the application version, the site id
 * and the account to the URL as query parameters before posting. HttpPost wraps the outcome in a
 * JObject. HttpPost2 returns the raw response text and, for sync-message URLs, queues a tracking
 * record into a shared application cache list.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    /// <summary>
    /// Abstract base, so the protected helpers are reached through derived classes.
    /// </summary>
    public abstract class BaseSignHttpUtil
    {
        /// <summary>
        /// The signature is the MD5 of the plain concatenation body + uniqid + api_key +
        /// api_secret, so the argument order matters. If hashing fails, GetMd5Value returns an
        /// empty string and the request carries an empty sign.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string GetSign(string body, string uniqid,string api_key,string api_secret)
        {
            {
                try
                {
                    return GetMd5Value(body + uniqid + api_key + api_secret);
                }
                catch (Exception)
                {

                    throw;
                }
                
            }
        }

        /// <summary>
        /// Always returns an object with a boolean "success". "httpResult" holds the response text
        /// only when that text is non-empty. "httpException" holds the message when the call
        /// throws. An empty response yields success false with neither extra key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static JObject HttpPost(string url,string body,string uniqid,string api_key,string api_secret)
        {
            JObject dataObject = new JObject();
            bool success = false;
            {
                try
                {
                    String version = Application.ProductVersion;
                    ModLoginUserInfo userInfo = AsApplication.UserInfo;
                    String site_id = userInfo.AccountSiteID;
                    String account = userInfo.AccountUserID;
                    String sign = GetSign(body,uniqid,api_key, api_secret);
                    // Query parameters are appended as-is in the order uniqid, sign, version,
                    // site_id, account. A URL that already has a query string would get a second
                    // '?'.
                    url = url + "?uniqid=" + uniqid + "&sign=" + sign + "&version=" + version + "&site_id=" + site_id + "&account=" + account;

                    String s = HttpUtil.SendHttpPost(url, body);
                    bool isSuccessed = !string.IsNullOrEmpty(s);
                    if (isSuccessed)
                    {
                        success = true;
                        dataObject.Add("httpResult", s);
                    }

                }
                catch (Exception e)
                {
                    success = false;
                    dataObject.Add("httpException", e.Message);
                    // The logged URL is the rewritten one, so it includes the signature and
                    // account parameters.
                    CustomLog.AddLog(CustomLog.LogChannel.DRAVONIA, "HttpPost URL=" + url + "; data=" + body + ";" + e.ToString());
                }

            }
            dataObject.Add("success", success);
            return dataObject;
        }

        /// <summary>
        /// Returns the response text, or an empty string when anything in the request path throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string HttpPost2(string url, string body, string uniqid, string api_key, string api_secret)
        {
            string result = "";
            HttpTrackerModel httpTracker = null;
            // Decided from the bare URL before the query string is appended.
            bool isSyncMsg = isSyncMsgUrl(url);
            {
                try
                {
                    String version = Application.ProductVersion;
                    ModLoginUserInfo userInfo = AsApplication.UserInfo;
                    String site_id = userInfo.AccountSiteID;
                    String account = userInfo.AccountUserID;
                    String sign = GetSign(body, uniqid, api_key, api_secret);
                    url = url + "?uniqid=" + uniqid + "&sign=" + sign + "&version=" + version + "&site_id=" + site_id + "&account=" + account;

                    if (isSyncMsg)
                    {
                        httpTracker = new HttpTrackerModel();
                        httpTracker.siteId = site_id;
                        httpTracker.operatorName = account;
                        httpTracker.req = body;
                        httpTracker.url = url;
                        // The body must be a JSON object here, because cid and sid are read from
                        // it for the tracker. A parse failure jumps to the catch and no request is
                        // sent.
                        JObject jObject = JObject.Parse(body);
                        if (jObject != null)
                        {
                            httpTracker.cid = jObject["cid"].ToObjectString();
                            httpTracker.sid = jObject["sid"].ToObjectString();
                        }
                            
                    }

                    // The response time is stamped after the call returns, so it reflects when the
                    // reply arrived.
                    result = HttpUtil.SendHttpPost(url, body);
                    if (isSyncMsg)
                    {
                        httpTracker.resp = result;
                        httpTracker.resp_time = DateTime.Now;
                    }

                }
                catch (Exception e)
                {
                    if (isSyncMsg)
                    {
                        httpTracker.extended_field3 = e.Message;
                        httpTracker.extended_field4 = e.StackTrace;
                    }
                        
                    ErrorLog.AddErrorLog(e, "HttpPost URL=" + url + "; data=" + body);
                }
                finally
                {
                    // The tracker is queued even when the request failed, carrying the exception
                    // details, as long as it was created.
                    if (isSyncMsg && httpTracker != null)
                    {
                        // For the by-cid sync call, a tracker is cached only when the response has
                        // at least one non-null list among currentaccountdatalist,
                        // waitanswerdatalist and waitchecksidlist. A null or empty reply is
                        // therefore not recorded.
                        if (httpTracker.url_path.Contains("TransferSyncMsgByCid"))
                        {
                            TransferSyncMsgResponse response = httpTracker.resp == null ? null : JsonConvert.DeserializeObject<TransferSyncMsgResponse>(httpTracker.resp);
                            if (response != null && response.data != null)
                            {
                                if (response.data.currentaccountdatalist != null ||
                                    response.data.waitanswerdatalist != null ||
                                    response.data.waitchecksidlist != null)
                                {
                                    AsApplication.cacheHttpTrackerList.AppendItem(httpTracker);
                                }
                            }
                        }
                        else
                        {
                            AsApplication.cacheHttpTrackerList.AppendItem(httpTracker);
                        }
                    }
                    
                }
            }
             
            return result;
        }

        /// <summary>
        /// Returns true when the URL contains "TransferSyncMsg" anywhere, which covers each of the
        /// more specific names checked after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool isSyncMsgUrl(String url)
        {
            
            if (url.Contains("TransferSyncMsg"))
            {
                return true;
            }
            else if (url.Contains("TransferSyncMsgByCid"))
            {
                return true;
            }
            else if (url.Contains("TransferSyncMsgByTid"))
            {
                return true;
            }
            else if (url.Contains("TransferSyncMsgByLoop"))
            {
                return true;
            }
            else if (url.Contains("TransferSyncMsgByAFTP"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes and formats the 16-byte digest as 32 lowercase hex characters.
        /// For example, BitConverter gives "9E-10-7D-…", which becomes "9e107d…" once the dashes
        /// are removed and the text is lowercased.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMd5Value(String sInput)
        {
            try
            {
                byte[] source = Encoding.UTF8.GetBytes(sInput);
                byte[] md5Data;
                md5Data = ((HashAlgorithm)CryptoConfig.CreateFromName("MD5")).ComputeHash(source);
                return BitConverter.ToString(md5Data).Replace("-", "").ToLower();
            }
            catch
            {
                // Any failure, including a null input, yields an empty string rather than an
                // exception.
                return string.Empty;
            }
        }
    }
}
