/*
 * Serves four page requests on CefAsyncHome. Each one does its work inside a single-pass do/while
 * with a try/catch, then ends by calling ExecuteJavaScriptAsync with _callbackFunc and a JSON
 * reply holding a success flag and a message. Heartbeat_GetData walks the logged-in entries in
 * SwtTaskList and returns, for each entry, the operators that pass several filters.
 * SwitchConsultationKFState waits briefly for a talk to exist and then sends service-center
 * notices. MaliciousVisitor_Set and MaliciousVisitor_Remove resolve the chat and site from the
 * visitor's ctalkID, add or delete a protection record through DaoSwtSecurityProtection, and on
 * success update the chat flag, the block state and the service log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.SecurityProtection;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Bal
{
    #region 心跳异步查询(全局方法)

    /// <summary>
    /// 心跳异步查询 - 从 SwtTaskList 直接读取客服/访客数据
    /// </summary>
    public partial class CefAsyncHome : JSObject
    {
        /// <summary>
        /// 心跳异步查询
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Heartbeat_GetData(object e1)
        {
            // The result fields start as failure, an empty message and an empty array, so a caught
            // exception still produces a well-formed reply.
            JObject result = new JObject();
            bool requestResult = false;
            string requestMessage = "";
            JArray ListRow = new JArray();
            var callback = "";

            // The do/while runs exactly once, and the result is filled in after the try/catch
            // whether or not an exception occurred.
            do
            {
                try
                {
                    // 从全局缓存直接取已登录用户
                    var list = SwtTaskList.GetList();
                    // A null list is not treated as an error: the reply then has requestResult
                    // true and an empty row array.
                    if (list != null)
                    {
                        foreach (var swtItem in list)
                        {
                            // Entries without a login result or with an empty CertificationResult
                            // are skipped, as are entries with no operators.
                            if (swtItem.SwtLoginResult == null) continue;
                            if (string.IsNullOrEmpty(swtItem.SwtLoginResult.CertificationResult)) continue;
                            var operatorList = swtItem.SwtOperatorList.GetList();
                            if (operatorList == null || operatorList.Count == 0) continue;
                            // The chat list is read again for each site entry and is used only by
                            // the new-message filter below.
                            var listChat = ChatList.GetList();

                            // 排序: 等待时长降序，最后接待时间升序
                            operatorList = operatorList
                                .OrderByDescending(o => o.LatestReceptionTime)
                                .ThenBy(o => o.LatestReceptionTimeLocal)
                                .ToList();

                            // The ordering above uses LatestReceptionTime descending and breaks
                            // ties by LatestReceptionTimeLocal ascending, and operatorRow keeps
                            // that order.
                            var operatorRow = new JArray();
                            foreach (var operatorItem in operatorList)
                            {
                                // An operator is kept only when DatabaseSwt.Equals returns true
                                // for it and this entry.
                                bool isChanged = !DatabaseSwt.Equals(operatorItem.UserID, swtItem);
                                if (isChanged) continue;
                                // The operator whose UserID matches the entry's own ZTalkID,
                                // compared case-insensitively, is left out, so an entry "Abc"
                                // excludes operator "abc".
                                if (operatorItem.UserID.ToLower() == swtItem.ZTalkID.ToLower()) continue;

                                // An operator is also dropped while any chat for the same company,
                                // site and ZTalkID, with UserIDReal equal to the operator's
                                // TalkID, has HasNewMessageForTalk set; the match uses TalkID
                                // while the row reports UserID.
                                var hasNewMessage = listChat.Where(t => t.CompanyIDReal == swtItem.SwtLoginResult.CompanyID
                                                                     && t.SiteIDReal == swtItem.SwtLoginResult.SiteID
                                                                     && t.UserIDReal == operatorItem.TalkID
                                                                     && t.ZTalkID == swtItem.ZTalkID
                                                                     && t.HasNewMessageForTalk == true).Count() > 0;
                                if (hasNewMessage) continue;

                                // The doc ID is the plain concatenation of SiteIDReal and UserID,
                                // so site 12 and user "abc" give "12abc".
                                var row = new JObject
                                {
                                    [Define.RESULT_DOC_ID] = string.Concat(swtItem.SiteIDReal, operatorItem.UserID),
                                    [Define.RESULT_DOC_USER_ID] = operatorItem.UserID,
                                    [Define.RESULT_DOC_OP_STATE] = operatorItem.OperatorState
                                };
                                operatorRow.Add(row);
                            }
                            // Entries whose operators were all filtered out add no group, so the
                            // array holds only groups with at least one row.
                            if (operatorRow.Count > 0)
                            {
                                var json = new JObject
                                {
                                    [Define.RESULT_DOC_COMPANY_ID] = swtItem.CompanyIDReal.ToString(),
                                    [Define.RESULT_DOC_ZTALK_ID] = swtItem.ZTalkID,
                                    [Define.RESULT_DOC_NEW_OP_TALK] = operatorRow
                                };
                                ListRow.Add(json);
                            }
                        }
                    }
                    // Reached only when the whole walk finishes; if an exception stops it midway,
                    // requestResult stays false but ListRow still holds any groups added before
                    // the failure.
                    requestResult = true;
                }
                catch (Exception ex)
                {
                    requestMessage = ex.Message;
                    ErrorLog.AddErrorLog(ex, "CefAsyncHome.Heartbeat_GetData");
                }

                result.Add(Define.RESULT_DOC_REQUEST_RESULT, requestResult);
                result.Add(Define.RESULT_DOC_REQUEST_MESSAGE, requestMessage);
                result.Add(Define.RESULT_DOC_ObjectResult, ListRow);
                // Unlike the other methods, this reply is wrapped by Define.AjaxCallbackPackage
                // rather than passed to a named page function.
                callback = Define.AjaxCallbackPackage(result.ToString(Formatting.None));
            } while (0 == 1);

            ExecuteJavaScriptAsync(_callbackFunc, callback);
        }

        /// <summary>
        /// 确认会话后推送服务中心通知
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SwitchConsultationKFState(object e1)
        {
            JObject result = new JObject();
            bool requestResult = false;
            string requestMessage = "";

            do
            {
                try
                {
                    // e1 must carry a JSON string; a null e1 throws on ToString and lands in the
                    // general catch.
                    var objItem = BelnoRix.ToJObject(e1.ToString(), true);
                    string objtalkID = objItem.GetValue("talkID")?.ToString();
                    string objcompanyID = objItem.GetValue("companyID")?.ToString();
                    string objztalkID = objItem.GetValue("ztalkID")?.ToString();

                    // A missing talkID and a missing companyID or ztalkID are reported with
                    // different localized messages.
                    if (string.IsNullOrEmpty(objtalkID))
                    { Define.CallBackException(Language.Srt("LocationCause26")); }

                    if (string.IsNullOrEmpty(objcompanyID) || string.IsNullOrEmpty(objztalkID))
                    { Define.CallBackException(Language.Srt("LocationCause27")); }

                    //查询客服
                    ModSwtPoolSyncItem swt = SwtTaskList.GetCacheByZTalkID(objcompanyID, objztalkID) as ModSwtPoolSyncItem;
                    // The site is looked up in SwtTaskList by companyID and ztalkID, and the {xxx}
                    // placeholder in the message is replaced with the company ID.
                    if (swt == null)
                    { Define.CallBackException(Language.Srt("OpenTalking2000Hint9").Replace("{xxx}", objcompanyID)); }

                    // The talk may not be visible yet, so its existence is checked up to five
                    // times with a 100 ms sleep after each miss, about half a second in all; if it
                    // never appears, requestResult stays false and no notice is sent.
                    int tryCount = 0;
                    while (tryCount < 5)
                    {
                        if (BelnoRix.ExistsTalk(swt, objtalkID, swt.CompanyIDReal))
                        {
                            // requestResult becomes true as soon as the talk exists, even when no
                            // notice setting is found or no notice is sent.
                            requestResult = true;
                            ModServiceCenterNoticeInfoItem setting = DaoServiceCenter.GetNoticeInfo(swt, "xgzx") as ModServiceCenterNoticeInfoItem;
                            if (setting != null)
                            {
                                // NoticeTypes is a comma list: entry "0" triggers a template
                                // message of type 0, and any other remaining entries together
                                // trigger one message of type 1. For "0,2,3" both messages are
                                // sent, for "2,3" only the type 1 message, and for "0" only type
                                // 0.
                                List<string> noticeTypes = setting.NoticeTypes.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                if (noticeTypes.Contains("0"))
                                {
                                    JObject content = new JObject();
                                    content["type"] = "notice";
                                    // The content talkID joins CompanyIDReal and ZTalkID with an
                                    // underscore, so 5 and "kf01" give "5_kf01".
                                    content["talkID"] = swt.CompanyIDReal.ToString() + "_" + swt.ZTalkID;
                                    DaoServiceCenter.SendTemplateMsg(swt, "xgzx", 0, content.ToString(Formatting.None), objtalkID, "", "", null, false);
                                    noticeTypes.Remove("0");
                                }
                                if (noticeTypes.Count > 0)
                                {
                                    JObject content = new JObject();
                                    content["type"] = "notice";
                                    content["talkID"] = swt.CompanyIDReal.ToString() + "_" + swt.ZTalkID;
                                    DaoServiceCenter.SendTemplateMsg(swt, "xgzx", 1, content.ToString(Formatting.None), objtalkID, "", "", null, false);
                                }
                            }
                            // Leaves the retry loop once the talk has been found, so the notices
                            // go out only once.
                            break;
                        }
                        tryCount++;
                        Thread.Sleep(100);
                    }
                }
                catch (LrException ex)
                {
                    // An LrException's message goes to the page as is; any other exception is
                    // logged and the page gets the generic LrErrorMsg.Error text instead.
                    requestMessage = ex.Message;
                }
                catch (Exception ex)
                {
                    requestMessage = LrErrorMsg.Error;
                    ErrorLog.AddErrorLog(ex, "CefLocCommunicationsExpandSeat.QueryLatestReceptionTime");
                }

                result.Add(Define.RESULT_DOC_REQUEST_RESULT, requestResult);
                result.Add(Define.RESULT_DOC_REQUEST_MESSAGE, requestMessage);
            } while (0 == 1);

            // The page receives this result through f_SwitchConsultationKFState_Callback.
            ExecuteJavaScriptAsync(_callbackFunc, "f_SwitchConsultationKFState_Callback(" + result.ToString(Formatting.None) + ")");
        }

        /// <summary>
        /// 设置恶意访客
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MaliciousVisitor_Set(object e1)
        {
            JObject result = new JObject();
            bool requestResult = false;
            string requestMessage = "";

            do
            {
                try
                {
                    var objItem = BelnoRix.ToJObject(e1.ToString(), true);
                    // minute defaults to 1 when absent, and 1 means protection starting now with
                    // no end, since the end is set to DateTime.MaxValue.
                    var objminute = objItem.GetValue("minute")?.Value<int>() ?? 1;
                    var objstartTime = objItem.GetValue("startTime")?.ToString();
                    var objendTime = objItem.GetValue("endTime")?.ToString();
                    string objztalkID = objItem.GetValue("ztalkID")?.ToString();
                    string objctalkID = objItem.GetValue("ctalkID")?.ToString();
                    string ip = objItem.GetValue("ip")?.ToString();

                    ModChatItem objChat;
                    ModSwtPoolSyncItem swt;
                    // VerifyChatAndSite fills both the chat and its site from ctalkID. A missing
                    // chat is reported before the site check, because the site message needs
                    // objChat to supply the company ID.
                    LrCommonHelper.VerifyChatAndSite(objctalkID, out objChat, out swt);
                    if (objChat == null)
                    { Define.CallBackException(Define.ERROR_TJ_DL_1007); }
                    if (swt == null)
                    { Define.CallBackException(Language.Srt("OpenTalking2000Hint9").Replace("{xxx}", objChat.CompanyIDReal.ToString())); }

                    MaliciousVisitor vs = new MaliciousVisitor(objChat);
                    if (objminute == 1)
                    {
                        vs.SafetyProtectionStartTime = DateTimeHelper.GetCurrentTime();
                        vs.SafetyProtectionEndTime = DateTime.MaxValue;
                    }
                    else
                    {
                        // Any other minute value selects the explicit times and is not itself used
                        // as a duration. A missing or unparsable startTime falls back to now, and
                        // a missing or unparsable endTime to DateTime.MaxValue, so minute 30 with
                        // no endTime also never expires.
                        DateTime staTime;
                        if (DateTime.TryParse(objstartTime, out staTime))
                            vs.SafetyProtectionStartTime = staTime;
                        else
                            vs.SafetyProtectionStartTime = DateTimeHelper.GetCurrentTime();

                        DateTime endTime;
                        if (DateTime.TryParse(objendTime, out endTime))
                            vs.SafetyProtectionEndTime = endTime;
                        else
                            vs.SafetyProtectionEndTime = DateTime.MaxValue;
                    }

                    // IP comes straight from the request and is assigned after the times.
                    vs.IP = ip;

                    // The store call returns a success flag and a message, and both go directly
                    // into the reply.
                    var kv = DaoSwtSecurityProtection.Set(swt, vs);
                    requestResult = kv.Item1;
                    requestMessage = kv.Item2;

                    if (requestResult)
                    {
                        // The chat flag is set before UpdateSwtMaliciousVisitor, so that call
                        // receives the chat already marked.
                        objChat.IsSafetyProtection = true;
                        UpdateSwtMaliciousVisitor(objChat, swt);

                        // The block call gets the site's ZTalkID in two argument positions and
                        // passes vs.SYS_MESSAGE, the same text used in the log entry below.
                        DaoACT_COMMON.BlockMaliciousVisitor(swt.CompanyIDReal.ToString(), swt.ZTalkID, objctalkID, swt.ZTalkID, objChat.GetCurrentUrl(), vs.SYS_MESSAGE);

                        // The log text fills the localized template with the visitor's ctalkID,
                        // the requested ztalkID and SYS_MESSAGE.
                        string message = string.Format(Language.Srt("OpenTalking2000Hint1"), objctalkID, objztalkID, vs.SYS_MESSAGE);
                        LogService.AddLogService(swt.CompanyIDReal.ToString(), swt.ZTalkID, EnumMainHandle.EllaTec, PribeVan.SetMaliciousVisitor, message, message);
                    }

                }
                catch (LrException ex)
                {
                    requestMessage = ex.Message;
                }
                catch (Exception ex)
                {
                    requestMessage = LrErrorMsg.Error;
                    ErrorLog.AddErrorLog(ex, "CefLocRetrieval.MaliciousVisitor_Set");
                }

                result.Add(Define.RESULT_DOC_REQUEST_RESULT, requestResult);
                result.Add(Define.RESULT_DOC_REQUEST_MESSAGE, requestMessage);
            } while (0 == 1);

            // The page receives this result through f_MaliciousVisitorSetCallback.
            ExecuteJavaScriptAsync(_callbackFunc, "f_MaliciousVisitorSetCallback(" + result.ToString(Formatting.None) + ")");
        }

        /// <summary>
        /// 取消恶意访客
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MaliciousVisitor_Remove(object e1)
        {
            JObject result = new JObject();
            bool requestResult = false;
            string requestMessage = "";

            do
            {
                try
                {
                    var objItem = BelnoRix.ToJObject(e1.ToString(), true);
                    string objctalkID = objItem.GetValue("ctalkID")?.ToString();
                    string objztalkID = objItem.GetValue("ztalkID")?.ToString();

                    ModChatItem objChat;
                    ModSwtPoolSyncItem swt;
                    LrCommonHelper.VerifyChatAndSite(objctalkID, out objChat, out swt);
                    if (objChat == null)
                    { Define.CallBackException(Define.ERROR_TJ_DL_1007); }
                    if (swt == null)
                    { Define.CallBackException(Language.Srt("OpenTalking2000Hint9").Replace("{xxx}", objChat.CompanyIDReal.ToString())); }

                    MaliciousVisitor vs = new MaliciousVisitor(objChat);

                    // Removal deletes the record for a MaliciousVisitor built only from the chat,
                    // with no times or IP set on it.
                    var kv = DaoSwtSecurityProtection.DeleteByCID(swt, vs);
                    requestResult = kv.Item1;
                    requestMessage = kv.Item2;

                    if (requestResult)
                    {
                        // Mirrors the set path in the same order: clear the flag, update, then
                        // make the block call, here with an empty message where the set path
                        // passes SYS_MESSAGE.
                        objChat.IsSafetyProtection = false;
                        UpdateSwtMaliciousVisitor(objChat, swt);

                        DaoACT_COMMON.BlockMaliciousVisitor(swt.CompanyIDReal.ToString(), swt.ZTalkID, objctalkID, swt.ZTalkID, objChat.GetCurrentUrl(), "");
                        // This log entry fills its template with the visitor's ctalkID and the
                        // chat's UserName.
                        string message = string.Format(Language.Srt("OpenTalking2000Hint5"), objctalkID, objChat.UserName);
                        LogService.AddLogService(swt.CompanyIDReal.ToString(), swt.ZTalkID, EnumMainHandle.EllaTec, PribeVan.SetMaliciousVisitor, message, message);
                    }

                }
                catch (LrException ex)
                {
                    requestMessage = ex.Message;
                }
                catch (Exception ex)
                {
                    requestMessage = LrErrorMsg.Error;
                    ErrorLog.AddErrorLog(ex, "CefLocRetrieval.MaliciousVisitor_Set");
                }

                result.Add(Define.RESULT_DOC_REQUEST_RESULT, requestResult);
                result.Add(Define.RESULT_DOC_REQUEST_MESSAGE, requestMessage);
            } while (0 == 1);

            // The page receives this result through f_MaliciousVisitorRemoveCallback.
            ExecuteJavaScriptAsync(_callbackFunc, "f_MaliciousVisitorRemoveCallback(" + result.ToString(Formatting.None) + ")");
        }
    }
    #endregion
}
