/*
 * Fetches DouYin account auth data, a paged list of conversations and the messages of one
 * conversation from the service at SystemPara.SWT_DOUYINKF_HOST. Each of the three static methods
 * builds a compact JSON body with JObject, posts it through HttpUtil.SendHttpPost, writes the
 * request and response to the DouYin dev log, and deserializes a non-empty response into its
 * result type. The methods share no state and none depends on another being called first. A null
 * or empty response gives null, and any exception is written to the error log and also gives null.
 */
using System;
using EllaTec.Codes.Pool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using System.Data.SQLite;
using EllaTec.Codes.Model.Mod;
using Dapper;
using EllaTec.Codes.JsonEntity.DouYin;
using EllaTec.Codes.Http;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 抖音账号历史消息
    /// </summary>
    public class DaoDouYinHistory
    {
        /// <summary>
        /// 获取抖音账号登录信息 Cookie 和 AccessToken
        /// </summary>
        /// <returns></returns>
        public static DouYinAuth HttpGetDouYinAccountInfo(string siteId)
        {
            // Failures in building, sending or deserializing all end in the catch below, so
            // callers get null instead of an exception and must check for it.
            try
            {
                JObject jo = new JObject();
                jo.Add("siteId", (JToken)"");
                jo.Add("guestAPI", (JToken)1);
                jo.Add("operatorAPI", (JToken)10);
                jo.Add("AccountID", (JToken)siteId);
                // Formatting.None gives a single-line body, e.g. siteId "abc" becomes
                // {"siteId":"","guestAPI":1,"operatorAPI":10,"AccountID":"abc"}.
                string formatedHistory = jo.ToString(Formatting.None);

                string url = SystemPara.SWT_DOUYINKF_HOST + "/safe/getAuthInfo";
                string responseContent = HttpUtil.SendHttpPost(url, formatedHistory);
                // Both log lines run only after the POST returns, so a request that throws is
                // recorded only by the error log in the catch.
                CustomLog.AddDevLog(CustomLog.LogChannel.抖音, "getAuthInfo请求参数 ： " + formatedHistory);
                CustomLog.AddDevLog(CustomLog.LogChannel.抖音, "getAuthInfo返回参数 ： " + responseContent);
                if (!string.IsNullOrEmpty(responseContent))
                {
                    // Malformed JSON throws here and is caught, while JSON that parses but lacks
                    // some fields gives an object whose missing members keep their defaults.
                    return JsonConvert.DeserializeObject<DouYinAuth>(responseContent);
                }
                return null;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $@"交互应用HTTP-HttpGetDouYinAccountInfo异常发生");
            }

            return null;
        }

        /// <summary>
        /// 获取抖音账号历史消息列表
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="dyid"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public static DouYinHistoryChat HttpGetDouYinHistory(string siteId, string dyid, string cid, int pageSize = 10, int pageIndex = 1, DateTime? startTime = null, DateTime? endTime = null)
        {
            try
            {
                // With no bounds given, the window runs from six months ago to now, e.g. a call at
                // 12:00 sends a startTime six months earlier at 12:00 and an endTime of 12:00,
                // both in local time.
                if (startTime == null)
                {
                    startTime = DateTime.Now.AddMonths(-6);
                }
                if (endTime == null)
                {
                    endTime = DateTime.Now;
                }

                // Only the time window, cid, dyid, the paging values and siteId (sent as vid)
                // carry data; every profile-filter key is always sent as an empty string.
                JObject jo = new JObject()
                {

                    { "startTime", (JToken)startTime.Value.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "endTime", (JToken)endTime.Value.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "cid", (JToken)cid },
                    { "id", (JToken)dyid },
                    { "nickname", (JToken)"" },
                    { "custom_nickname", (JToken)"" },
                    { "screen_name", (JToken)"" },
                    { "city", (JToken)"" },
                    { "z_platform", (JToken)"" },
                    { "z_language", (JToken)"" },
                    { "z_name", (JToken)"" },
                    { "pageSize", (JToken) pageSize},
                    { "pageIndex", (JToken) pageIndex},
                    { "vid", (JToken) siteId },
                };
                string url = SystemPara.SWT_DOUYINKF_HOST + "/cs/getOrderList";
                string formatedHistory = jo.ToString(Formatting.None);

                string responseContent = HttpUtil.SendHttpPost(url, formatedHistory);
                CustomLog.AddDevLog(CustomLog.LogChannel.抖音, "getOrderList请求参数 ： " + formatedHistory);
                CustomLog.AddDevLog(CustomLog.LogChannel.抖音, "getOrderList返回参数 ： " + responseContent);
                if (!string.IsNullOrEmpty(responseContent))
                {
                    return JsonConvert.DeserializeObject<DouYinHistoryChat>(responseContent);
                }
                return null;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $@"交互应用HTTP-HttpGetDouYinHistory异常发生");
            }
            return null;
        }

        /// <summary>
        /// 获取抖音账号具体会话消息历史消息列表
        /// </summary>
        /// <param name="siteId"></param>
        /// <param name="cid"></param>
        /// <param name="sid"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static DouYinChatMsg HttpGetDouYinChatMsg(string siteId, string cid, string sid, DateTime? startTime = null, DateTime? endTime = null)
        {
            try
            {
                if (startTime == null)
                {
                    startTime = DateTime.Now;
                }
                if (endTime == null)
                {
                    endTime = DateTime.Now.AddMonths(-6);
                }
                //cid=cid_BKdnkGpaZf&itime=1657704709&sid=true
                if (cid.Contains("itime"))
                {
                    cid = cid.Split('&')[0];
                }

                JObject jo = new JObject()
                {
                    { "cid", (JToken)cid },
                    { "s", (JToken)sid },
                    { "startTime", (JToken)startTime.Value.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "endTime", (JToken)endTime.Value.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "vid", (JToken) siteId },
                };
                string url = SystemPara.SWT_DOUYINKF_HOST + "/cs/getCidHistoryList";
                string formatedHistory = jo.ToString(Formatting.None);

                string responseContent = HttpUtil.SendHttpPost(url, formatedHistory);
                CustomLog.AddDevLog(CustomLog.LogChannel.抖音, "getCidHistoryList请求参数 ： " + formatedHistory);
                CustomLog.AddDevLog(CustomLog.LogChannel.抖音, "getCidHistoryList返回参数 ： " + responseContent);
                if (!string.IsNullOrEmpty(responseContent))
                {
                    return JsonConvert.DeserializeObject<DouYinChatMsg>(responseContent);
                }
                return null;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $@"交互应用HTTP-HttpGetDouYinChatMsg异常发生");
            }
            return null;
        }

    }
}
