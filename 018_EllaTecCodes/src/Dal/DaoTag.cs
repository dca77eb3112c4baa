/*
 * Fetches the third-party tag record for one site and user. The argument is parsed as JSON, and
 * the matching sync item is looked up in the shared task list. A request carrying the encrypted
 * tag, id and site id is then posted to the archives server, with retries. The decrypted reply is
 * stored back on the task list, and when the site passes the ZENNETEC check it also initialises
 * RequiredTags.Instance. Failures end in a log entry or a plain return, and exceptions are caught
 * and logged.
 */
using System;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi.ZENNETEC;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 第三方的标签
    /// </summary>
    public class DaoTag
    {
        /// <summary>
        /// Sent as the appcode and also passed as the key name when encrypting the request data.
        /// </summary>
        private const string LrCode = "LR_CLIENT";

        public static void InitTag(object obj)
        {
            try
            {
                //
                JObject myResult = BelnoRix.ToJObject(BelnoRix.ToObjectString(obj), false);
                if (myResult == null)
                {
                    return;
                }
                // The seat as its one caller, DaoSwtServer.InitLoginData, hands it on ("siteId"/"userId").
                string webSiteId = BelnoRix.ToObjectString(myResult["siteId"]);
                string tagData = BelnoRix.ToObjectString(myResult["userId"]);
                //
                ModSwtPoolSyncItem myTag = AsApplication.SwtTaskList.Get(webSiteId, tagData);
                // Without a stored item that has a site id there is no SN to send, so nothing is
                // requested.
                if (myTag == null || BelnoRix.IsEmpty(myTag.SiteId))
                {
                    return;
                }

                string url = "";
                // At most four posts are made: i runs 0 to 3 and a non-empty reply breaks out at
                // once. After the fourth empty reply (i = 3 > 2) the loop logs and stops with url
                // still empty, and the parse check below then handles it.
                for (int i = 0; ; i++)
                {
                    // The body is rebuilt on each attempt, and each post gets a fresh cookie
                    // container.
                    JObject root = new JObject();
                    root["appcode"] = LrCode;
                    JObject myData = new JObject();
                    myData["tag"] = tagData;
                    myData["id"] = myTag.SN;
                    myData["websiteid"] = webSiteId;
                    root["data"] = LrPoint.EnString(myData.ToString(Formatting.None), LrCode, EnumLrPointKey.ArchivesServer);
                    //POST 请求
                    url = HttpUtil.SendHttpPost(SystemPara.SWT_ARCHIVES_SERVER_HOST + "/Lr/GetTagById", root.ToString(Formatting.None), new CookieContainer(), 30000);
                    if (!BelnoRix.IsEmpty(url))
                    {
                        break;
                    }
                    if (i > 2)
                    {
                        ErrorLog.AddLog("请求标签无返回：" + webSiteId);
                        break;
                    }
                }
                //
                JObject jUrl = BelnoRix.ToJObject(url, false);
                if (jUrl == null || !jUrl.ContainsKey("code"))
                {
                    ErrorLog.AddLog("请求标签结果异常：" + webSiteId + "，返回：" + url);
                    return;
                }
                // Only code "0000" counts as success.
                if (BelnoRix.ToObjectString(jUrl["code"]) != "0000")
                {
                    ErrorLog.AddLog("请求标签失败：" + webSiteId + "，返回：" + url);
                    return;
                }
                //
                string deData = LrPoint.DeString(BelnoRix.ToObjectString(jUrl["data"]), webSiteId, EnumLrPointKey.ArchivesServer);
                JObject myBack = BelnoRix.ToJObject(deData, false);
                if (myBack == null)
                {
                    return;
                }
                // Stored under the same site and user pair used for the lookup above.
                AsApplication.SwtTaskList.SetTagData(webSiteId, tagData, myBack);
                if (ZENNETECBusinessUtil.IsLvChongChong(webSiteId))
                {
                    RequiredTags.Instance.Init(myBack);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoTag.InitTag");
            }
        }
    }
}
