/*
 * Recognises the BRAVINO site id and turns incoming query text into indented JSON object text.
 * ParseKind33 expects URL-encoded Base64 of a JSON object, while ParseKind44 expects the JSON
 * object itself. Both log the input and return an empty string when any step throws.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Web;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// 智能机器人
    /// </summary>
    public class BRAVINOBusinessUtil
    {
        public const bool IsDebug = false;
        public const string CustomSiteId = "BRAVINO";

        /// <summary>
        /// 是否是定制机器人站点
        /// </summary>
        /// <param name="siteId"></param>
        /// <returns></returns>
        public static bool IsCustom(string siteId)
        {
            return siteId == BRAVINOBusinessUtil.CustomSiteId;
        }

        /// <summary>
        /// 数据解析类型33
        /// </summary>
        /// <param name="text">查询参数</param>
        /// <returns>查詢 答案JSON</returns>
        public static string ParseKind33(string text)
        {
            try
            {
                // URL escapes are removed first so that StringUtil.Base64Decode receives the plain
                // Base64 text.
                string data = HttpUtility.UrlDecode(text);
                data = StringUtil.Base64Decode(data);
                // JObject.Parse throws for anything but a JSON object, such as an array, which
                // sends the input to the catch; ToString then re-serializes the object with
                // indentation.
                JObject json = JObject.Parse(data);
                return json.ToString();
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "parse  int 11 err:" + text);
                return string.Empty;
            }

        }

        /// <summary>
        /// 数据解析类型44
        /// </summary>
        /// <param name="text">查询参数</param>
        /// <returns>查詢 答案JSON</returns>
        public static string ParseKind44(string text)
        {
            try
            {
                JObject data = JObject.Parse(text);
                return data.ToString();
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "parse  int 44 err:" + text);
                return string.Empty;
            }

        }
    }
}
