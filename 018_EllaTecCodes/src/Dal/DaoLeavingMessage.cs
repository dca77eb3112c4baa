/*
 * Both static methods post to a remote leaving-message API and read a JSON reply whose "message"
 * field is "0" on success. GetLeavingMessageCount encrypts the site ids with LrPoint.EnString
 * under the app key, posts them and returns the reply's "data" as a JArray. SetReadLeavingMessage
 * builds a JSON object with id, enterprise and site name, encrypts and posts it, and returns
 * nothing. Neither method throws: failures are only logged.
 */
using Newtonsoft.Json.Linq;
using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 留言数据操作类
    /// </summary>
    public class DaoLeavingMessage
    {
        /// <summary>
        /// 获取留言数据信息
        /// </summary>
        /// <param name="siteids"></param>
        /// <returns></returns>
        public static JArray GetLeavingMessageCount(string siteids)
        {
            // This stays empty unless the reply reports "0", so callers get an empty array when
            // the reply is rejected or an exception occurs.
            JArray ja = new JArray();
            try
            {
                string strUrl = string.Format(LrData.Path_API_URL + "{0}", LrData.Path_Api_LeavingMessage_Get);
                string key = LrData.Path_Appkey;
                string CurrentSystemKey = LrPoint.EnString(siteids, key, EllaTec.Codes.Model.Enum.EnumLrPointKey.CurrentSystemKey);
                ErrorLog.AddLogOneDay("获取留言数据，站点：" + siteids + "，地址：" + strUrl + "，参数：" + CurrentSystemKey);
                // The body is the encoded site-id string itself, not a JSON object, and the
                // timeout is 30000 ms.
                string resJson = HttpUtil.SendHttpPost(strUrl, CurrentSystemKey, null, 30000);
                ErrorLog.AddLogOneDay("获取留言数据的结果：" + resJson);

                JObject jo = BelnoRix.ToJObject(resJson, true);
                string message = BelnoRix.ToObjectString(jo["message"]);
                // Any other value is treated as a failure and only logged, leaving the array
                // empty.
                if (message != "0")
                {
                    ErrorLog.AddLog("获取留言数据的结果1：" + resJson);
                }
                else
                {
                    ja = BelnoRix.ToJArray(BelnoRix.ToObjectString(jo["data"]), true);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, LrData.Path_API_URL+"get_leaving.aspx");
            }
            return ja;
        }

        /// <summary>
        /// 设置留言为已读
        /// </summary>
        /// <param name="obj"></param>
        public static void SetReadLeavingMessage(object obj)
        {
            try
            {
                // The parameter is typed object, so an argument that is not a JObject throws here
                // and is handled by the catch below.
                JObject jo = (JObject)obj;
                int iId = BelnoRix.ToInt(jo["id"]);
                string enterpriseId = BelnoRix.ToObjectString(jo["enterpriseId"]);
                string siteidsName = BelnoRix.ToObjectString(jo["siteidsName"]);

                string resUrl = LrData.Path_API_URL + LrData.Path_Api_LeavingMessage_Set;
                string key = LrData.Path_Appkey;
                JObject joData = new JObject();
                joData["id"] = iId;
                joData["enterprise_id"] = enterpriseId;
                joData["siteids_name"] = siteidsName;

                // The compact JSON string, with its keys renamed to snake_case, is what gets
                // encrypted and sent.
                string reqJson = joData.ToString(Newtonsoft.Json.Formatting.None);
                string resJson = HttpUtil.SendHttpPost(resUrl, LrPoint.EnString(reqJson, key, EllaTec.Codes.Model.Enum.EnumLrPointKey.CurrentSystemKey), null, 30000);
                JObject joRes = BelnoRix.ToJObject(resJson, true);
                string message = BelnoRix.ToObjectString(joRes["message"]);
                // A rejected update shows up only in this log entry, because the method returns
                // nothing to the caller.
                if (message != "0")
                {
                    ErrorLog.AddLog("设置留言已读的结果1：" + resJson);
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, LrData.Path_API_URL+"set_read_leaving.aspx");
            }
        }
    }
}
