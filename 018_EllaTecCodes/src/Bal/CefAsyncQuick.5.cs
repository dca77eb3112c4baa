/*
 * Serves requests from the embedded HTML page and answers each one by running a host.* JavaScript
 * callback with a JSON result. Av54UwYfbIC loads a user's quick replies from DaoSwtQuick, shifts
 * their IDs and sends them to host.asyncSeed. esM4UqWnAPK walks a quick-reply list in order,
 * tracking the top-level entries, and appends each item's JSON to a JArray. sts4UxdyPvc resolves a
 * chat from its ChatKey, takes the visitor's archive from the AsApplication cache or fetches it
 * with retries, adds Tencent leads when enabled, and sends the result to host.asyncArchives. The
 * page gets an answer even when a step throws, with status false and an error message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;

using EllaTec.Codes.Dal;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Bal
{

    public partial class CefAsyncQuick : JSObject
    {

        #region  读取配置的快捷回复
        /// <summary>
        /// 获取数据库的快捷回复
        /// </summary>
        /// <param name="act"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Av54UwYfbIC(object act)
        {
            // These are set before the try so the reply can be built and sent whether or not the
            // lookup throws; on failure status stays false and payload keeps whatever items were
            // added before the exception.
            var payloadArray = new JArray();
            bool flag = false;
            string message = "";
            string patch = "";
            string savePath = "";
            try
            {
                string userId = act.ToString();
                // GetCurrentQuick returns the user's quick replies and, through its out
                // parameters, two path parts that are later joined into the single patch field.
                List<ModSwtQuickItem> quickItemList = DaoSwtQuick.GetCurrentQuick(userId, out patch, out savePath);
                quickItemList = quickItemList.ToList();
                if (quickItemList != null)
                {
                    foreach (var item in quickItemList)
                    {
                        // Both the item ID and its ParentId are offset by 100000 so that parent
                        // links stay consistent among these items; e.g. ID 5 with ParentId 2 is
                        // sent as 100005 with parent 100002. The offset goes into the JSON sent, not
                        // into the shared items of AsApplication.SwtQuickList (each call added it again).
                        JObject itemJson = item.GetJson();
                        itemJson["id"] = item.ID + 100000;
                        itemJson["parentid"] = item.ParentId + 100000;
                        itemJson["ParentIdNew"] = item.ParentId + 100000;
                        payloadArray.Add((JToken)itemJson);
                    }
                }
                flag = true;
            }
            catch (Exception ex)
            {
                // The full exception text, stack trace included, goes back to the page in message,
                // and the error is also logged under custom_quick.js.
                message = ex.ToString();
                ErrorLog.AddErrorLog(ex, "custom_quick.js");
            }
            JObject result = new JObject();
            result.Add("status", flag);
            result.Add("message", message);
            result.Add("payload", payloadArray);
            // The two out values are joined with no separator, so any separator must already be
            // part of one of them.
            result.Add("patch", patch + savePath);
            result.Add("anticapture", AsApplication.SystemSettingInfo.AntiCapture);
            string json = JsonConvert.SerializeObject(result, Formatting.None, new JsonConverter[0]);
            // The whole result is inserted into the script as a literal argument of
            // host.asyncSeed, and this method's name is passed alongside.
            browser.ExecuteJavascript("host.asyncSeed(" + json + ")", "Av54UwYfbIC");
            bool hasChanged = !AsApplication.SystemSettingInfo.AntiCapture;
            if (!hasChanged)
            {
                return;
            }
            browser.ExecuteJavascript("", "Av54UwYfbIC");
        }

        #endregion

        #region 刷新快捷回复状态
        /// <summary>
        /// 整理快捷回复的父级并写入数组
        /// </summary>
        /// <param name="payload"></param>
        /// <param name="quickItemList"></param>
        /// <param name="count"></param>
        /// <param name="parentId"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void esM4UqWnAPK(object payload, List<ModSwtQuickItem> quickItemList, ref int count, ref int parentId)
        {
            // Items are taken in list order, so each top-level entry replaces the previous one in
            // parentId; e.g. items with ParentIdNew -1, 3, -1 and IDs 7, 8, 9 raise count by 2 and
            // leave parentId at 9.
            foreach (var item in quickItemList)
            {
                // An item whose ParentIdNew is -1 counts as top level. Every item, top-level or
                // not, is then appended to payload, which must be a JArray or the cast throws on
                // the first item.
                if (item.ParentIdNew == -1)
                {
                    count++;
                    parentId = item.ID;
                }
                else
                {
                    if (item.ParentIdNew == -1 && !string.IsNullOrEmpty(item.Html))
                    {
                        item.ParentId = parentId;
                        item.ParentIdNew = parentId;
                    }
                }
                ((JArray)payload).Add((JToken)item.GetJson());
            }
        }
        #endregion

        /// <summary>
        /// 获取客户信息
        /// </summary>
        /// <param name="act"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sts4UxdyPvc(object act)
        {
            // Defaults for the reply when parsing or a lookup fails: status false, an empty
            // message and an empty archives object.
            JObject responseJO = new JObject();
            JObject archivesJO = new JObject();
            bool isSucc = false;
            string errMsg = "";
            bool needRefresh = false;
            try
            {
                // The page sends a JSON string, and a missing payload or a missing ChatKey is
                // rejected with ParamerEmpty.
                JObject jsonObj = BelnoRix.ToJObject(Convert.ToString(act), false);
                if (jsonObj == null)
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                var chatKey = Convert.ToString(jsonObj[ApiConst.ChatKey]);
                if (string.IsNullOrEmpty(chatKey))
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                ModChatItem chatItem;
                ModSwtPoolSyncItem poolSyncItem;
                // VerifyChatAndSite supplies both the chat and its pool sync item, and every later
                // lookup, fetch and JSON build depends on them.
                LrCommonHelper.VerifyChatAndSite(chatKey, out chatItem, out poolSyncItem);
                var visitorArchivesId = Convert.ToString(chatItem.SwtVisitorInfo.VisitorID);
                ModVisitorArchivesItem visitorArchivesItem = (ModVisitorArchivesItem)AsApplication.VisitorArchivesList.Get(visitorArchivesId);
                if (visitorArchivesItem == null)
                {
                    // On a cache miss a bare record holding only the ID is cached at once and
                    // serialized, so if every fetch fails the page still gets this record; as it
                    // stays cached, a later call for the same visitor takes the else branch and
                    // reports success with it.
                    visitorArchivesItem = new ModVisitorArchivesItem();
                    visitorArchivesItem.ID = visitorArchivesId;
                    AsApplication.VisitorArchivesList.Add(visitorArchivesItem);
                    archivesJO = (JObject)visitorArchivesItem.GetJson(poolSyncItem);
                    // At most three fetch attempts; the loop stops at the first success, and after
                    // three failures status stays false with the failure message set below.
                    for (int retry = 0; retry < 3; retry++)
                    {
                        NetResult<ModVisitorArchivesItem> netResult = DaoArchives.GetVisitorArchives(poolSyncItem.SiteId, poolSyncItem.UserID, poolSyncItem.SN, visitorArchivesId, (int)chatItem.AppType);
                        if (netResult.Success)
                        {
                            visitorArchivesItem = netResult.Data;
                            // For QQKF chats a fetched Sex other than 1 or 2 is replaced by the
                            // chat's kind-44 sex value.
                            if (chatItem.AppType == EnumAppType.QQKF && visitorArchivesItem.Sex != 1 && visitorArchivesItem.Sex != 2)
                            {
                                visitorArchivesItem.Sex = chatItem.GetKind44Value("sex").ToInt();
                            }
                            // DouYinKF archives without a name take the chat's visitor name.
                            if (chatItem.AppType == EnumAppType.DouYinKF && string.IsNullOrEmpty(visitorArchivesItem.Name))
                            {
                                visitorArchivesItem.Name = chatItem.VisitorName;
                            }
                            if (visitorArchivesItem != null)
                            {
                                AsApplication.VisitorArchivesList.Update(visitorArchivesItem);
                                // A non-empty name or a Level of 0 or more marks the chat entry
                                // for a refresh, and a level is also written to the chat list for
                                // this ChatKey.
                                if (visitorArchivesItem != null && !string.IsNullOrEmpty(visitorArchivesItem.Name))
                                {
                                    needRefresh = true;
                                }
                                if (visitorArchivesItem.Level > -1)
                                {
                                    needRefresh = true;
                                    AsApplication.ChatList.UpdateLevel(chatKey, visitorArchivesItem.Level, "");
                                }
                                archivesJO = (JObject)visitorArchivesItem.GetJson(poolSyncItem);
                            }
                            isSucc = true;
                            break;
                        }
                        errMsg = "获取客户档案失败";
                    }
                    // The chat entry is pushed again only on the fetch path; a visitor found in
                    // the cache never triggers host.asyncChat.
                    if (needRefresh)
                    {
                        browser.ExecuteJavascript("host.asyncChat(" + JsonConvert.SerializeObject(chatItem.GetJsonForSwtLeftChat(poolSyncItem), Formatting.None, new JsonConverter[0]) + ")", "chat");
                    }
                }
                else
                {
                    isSucc = true;
                    archivesJO = (JObject)visitorArchivesItem.GetJson(poolSyncItem);
                }
                // JObject.Add throws if the archive JSON already has this key; the flag is true
                // only for QQAdvert chats.
                archivesJO.Add("IsChatTecentLeadsEnabled", chatItem.AppType == EnumAppType.QQAdvert);
                var leadsEnabled = chatItem.IsChatTecentLeadsEnabled(poolSyncItem);
                responseJO["leadsEnabled"] = leadsEnabled.Item1;
                // Leads are requested only while LeadsInfo is still null, and if it stays null the
                // page gets an empty leads object rather than no leads key.
                if (leadsEnabled.Item1)
                {
                    if (chatItem.TencentTGInfo.LeadsInfo == null)
                    {
                        DaoTencentAdvert.HttpGetLeadsByCid(chatItem, poolSyncItem);
                    }
                    if (chatItem.TencentTGInfo.LeadsInfo != null)
                    {
                        responseJO["leads"] = JObject.FromObject(chatItem.TencentTGInfo.LeadsInfo);
                    }
                    else
                    {
                        responseJO["leads"] = new JObject();
                    }
                }
            }
            catch (LrException lrException)
            {
                // Errors raised through LrException reach the page as their text and are not
                // logged, while any other exception is logged under idx_chatward.js and replaced
                // by the generic message.
                errMsg = lrException.ToString();
            }
            catch (Exception ex)
            {
                errMsg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "idx_chatward.js");
            }
            // Runs on every path, so the page always gets exactly one host.asyncArchives call;
            // after an error, archives holds whatever was built before it.
            responseJO["status"] = isSucc;
            responseJO["message"] = errMsg;
            responseJO["archives"] = archivesJO;
            string jsonContent = JsonConvert.SerializeObject(responseJO, Formatting.None, new JsonConverter[0]);
            browser.ExecuteJavascript("host.asyncArchives(" + jsonContent + ")", "sts4UxdyPvc");
        }

        /// <summary>
        /// Keys of the page's request objects (host.* calls).
        /// </summary>
        private static class ApiConst
        {
            /// <summary>
            /// Must match the property name the page sends, since JObject lookups by name are
            /// case-sensitive.
            /// </summary>
            public const string ChatKey = "ChatKey";
        }
    }
}
