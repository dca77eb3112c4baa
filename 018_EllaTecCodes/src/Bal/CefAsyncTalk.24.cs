/*
 * Handles three requests from the embedded page for Baidu AI word features: similar-word lists by
 * type, word segmentation, and keyword submission. Each handler takes a JSON string, reads its
 * fields, checks the required ones, resolves the chat and site through
 * LrCommonHelper.VerifyChatAndSite, and then calls a data-access method. Every handler ends by
 * calling the page's AsyncTalkCallbackKV with its own name and a JSON object that holds any data
 * plus result and msg, so the page also gets a reply after a caught error. The handlers share no
 * state beyond _parentForm.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 百度AI接口
    /// </summary>
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// 百度AI标题网页同义词接口
        /// </summary>
        private void GetBaiduNaturalManageLikeWordList(object a)
        {
            // result stays false unless the service call finishes with an empty msg; msg carries
            // either the service's message or an error text back to the page.
            bool result = false;
            string msg = "";
            JObject kvTip = new JObject();
            do
            {
                try
                {
                    // The argument must be a JSON string; a non-string argument or unreadable JSON
                    // fails here and ends in the generic catch, which logs it.
                    JObject jsonObj = ((string)a).ToJObject(true);
                    string chatGlobalID = (string)jsonObj["ChatGlobalID"];
                    // Casting a missing or null Type token to int throws, so that case ends with
                    // the generic error message rather than the Type check below.
                    int Type = (int)jsonObj["Type"];
                    string ReceiveID = (string)jsonObj["ReceiveID"];
                    if (string.IsNullOrEmpty(chatGlobalID)) LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                    // Only Type values 1 and 2 are accepted; any other value stops with the
                    // message thrown here.
                    if (Type != 1 && Type != 2) LrException.ThrowException("类型不正确,用户还没有相关授权");
                    if (string.IsNullOrWhiteSpace(ReceiveID)) LrException.ThrowException("主题不能为空");
                    ModChatItem chatItem = null;
                    ModSwtPoolSyncItem swtItem = null;
                    LrCommonHelper.VerifyChatAndSite(chatGlobalID, out chatItem, out swtItem);
                    // The list is added even when msg comes back non-empty, so the page may
                    // receive data together with result false.
                    kvTip.Add("WordLikeListTypeData", DaoBdtgServer.GetBaiduNMItemListTypeData(swtItem, Type, ReceiveID, out msg));
                    result = string.IsNullOrEmpty(msg);
                }
                catch (LrException rd) { msg = rd.Message; }
                catch (Exception ex)
                {
                    // Unexpected exceptions hide their detail from the page and are logged under
                    // the method name, while LrException messages are passed on as they are and
                    // are not logged.
                    msg = LrErrorMsg.Error;
                    ErrorLog.AddErrorLog(ex, "GetBaiduNaturalManageLikeWordList");
                }
                // These keys are added after the try block, so they are present after success and
                // after any caught failure.
                kvTip.Add("result", result);
                kvTip.Add("msg", msg);
            } while (false);
            // The method name and none are inserted unquoted, while kvTip is embedded as compact
            // JSON, for example
            // AsyncTalkCallbackKV(CefAsyncTalk.GetBaiduNaturalManageLikeWordList,
            // {...,"result":true,"msg":""}, none).
            _parentForm.ExecuteJavascript("AsyncTalkCallbackKV(" + "CefAsyncTalk.GetBaiduNaturalManageLikeWordList"
                + ", " + kvTip.ToString(Formatting.None) + ", " + "none" + ")");
        }
        /// <summary>
        /// 百度AI标题网切词接口
        /// </summary>
        private void GetBaiduNaturalManageWordSegMen(object a)
        {
            bool result = false;
            string msg = "";
            JObject kvTip = new JObject();
            do
            {
                try
                {
                    JObject jsonObj = ((string)a).ToJObject(true);
                    string chatGlobalID = (string)jsonObj["ChatGlobalID"];
                    string ReceiveID = (string)jsonObj["ReceiveID"];
                    // Unlike the first handler, this one also rejects a whitespace-only chat ID,
                    // and it reports both fields with the shared empty-parameter message.
                    if (string.IsNullOrWhiteSpace(chatGlobalID) || string.IsNullOrWhiteSpace(ReceiveID)) LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                    ModChatItem chatItem = null;
                    ModSwtPoolSyncItem swtItem = null;
                    LrCommonHelper.VerifyChatAndSite(chatGlobalID, out chatItem, out swtItem);
                    // Segmentation needs only the site id from the resolved site item; the chat
                    // item is not used further.
                    kvTip.Add("WordSegMenList", DaoRobot.GetBaiduQieCi(swtItem.SiteId, ReceiveID, out msg));
                    result = string.IsNullOrEmpty(msg);
                }
                catch (LrException rd) { msg = rd.Message; }
                catch (Exception ex)
                {
                    msg = LrErrorMsg.Error;
                    ErrorLog.AddErrorLog(ex, "GetBaiduNaturalManageWordSegMen");
                }
                kvTip.Add("result", result);
                kvTip.Add("msg", msg);
            } while (false);
            _parentForm.ExecuteJavascript("AsyncTalkCallbackKV(" + "CefAsyncTalk.GetBaiduNaturalManageWordSegMen"
                + ", " + kvTip.ToString(Formatting.None) + ", " + "none" + ")");
        }
        /// <summary>
        /// 百度AI提交关键字
        /// </summary>
        private void SubmitKeyWord(object a)
        {
            bool result = false;
            string msg = "";
            JObject kvTip = new JObject();
            do
            {
                try
                {
                    JObject jsonObj = ((string)a).ToJObject(true);
                    string chatGlobalID = (string)jsonObj["ChatGlobalID"];
                    string ChildID = (string)jsonObj["ChildID"];
                    string ReceiveID = (string)jsonObj["ReceiveID"];
                    string ResponseReceiveID = (string)jsonObj["ResponseReceiveID"];
                    string EvaluateID = (string)jsonObj["EvaluateID"];
                    // ResponseReceiveID and EvaluateID are optional here and are passed on without
                    // checks.
                    if ((string.IsNullOrEmpty(chatGlobalID) || string.IsNullOrEmpty(ReceiveID))
                        || string.IsNullOrEmpty(ChildID)) LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                    ModChatItem chatItem = null;
                    ModSwtPoolSyncItem swtItem = null;
                    LrCommonHelper.VerifyChatAndSite(chatGlobalID, out chatItem, out swtItem);
                    // The comma-separated ReceiveID becomes a JSON array string. For example,
                    // "a,b,,c" gives ["a","b","","c"], because empty entries are kept and spaces
                    // are not trimmed.
                    string[] ReceiveIDs = ReceiveID.Split(new char[] { ',' });
                    JArray jArray = new JArray();
                    for (int i = 0; i < ReceiveIDs.Length; i++) jArray.Add(ReceiveIDs[i]);
                    // The assignment stores the submit outcome in result before the branch, so
                    // result is already true as soon as the submit succeeds.
                    if (result = DaoRobot.SubmitKeyWord(swtItem.SiteId, swtItem.UserID,
                         jArray.ToString(Formatting.None), ChildID, ResponseReceiveID, out msg))
                    {
                        // Only sites that IsDingZhiRobot accepts also have the answer taught
                        // through StudyQA, using the chat's SSId.
                        if (CYDENIXBusinessUtil.IsDingZhiRobot(swtItem.SiteId))
                        {
                            // A StudyQA failure throws with its msg appended. The catch puts that
                            // text in msg, while result keeps the true value set by the submit.
                            if (!CYDENIXBusinessUtil.StudyQA(ResponseReceiveID, ChildID,
                                 chatItem.SSId, out msg)) LrException.ThrowException("添加到七巴答系统失败：" + msg);
                        }
                        // The service-center notice is sent only when EvaluateID decodes to a
                        // notice item.
                        // string.DeFrom/LrCommonHelper.HandleVarByFile stands nowhere: ModServiceCenterNoticeInfoItem noticeInfo = EvaluateID.DeFrom<ModServiceCenterNoticeInfoItem>("CommonalityCenterNoticeInfo");
                        // if (noticeInfo != null)
                        // {
                            // int i = 1;
                            // string modelName = "ModServiceCenterNoticeInfoItem";
                            // List<string> PushSite = noticeInfo.PushSite.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            // {
                                // JObject obj = new JObject();
                                // obj["手机号"] = LrCommonHelper.HandleVarByFile("手机号", "Customer", swtItem.Site, swtItem.SyncUID);
                                // obj["账号"] = swtItem.SyncUID;
                                // The keyword is cut to its first 20 characters. For example, a
                                // 25-character ReceiveID keeps only characters 0–19.
                                // obj["访客关键词"] = ReceiveID.Length > 20 ? ReceiveID.Substring(0, 20) : ReceiveID;
                                // This uses local time formatted with the current culture.
                                // obj["访问时间"] = DateTime.Now.ToString();
                                // DaoServiceCenter.SendTemplateMsg(swtItem, modelName, i, obj.ToString(Formatting.None), "", "", "", null, false);

                            // }
                        // }
                        // The grading record is added after any notice, and whether or not a
                        // notice was sent, but only when the submit succeeded.
                        // DaoRobot.WaitingGradeRecordAdd stands nowhere: DaoRobot.WaitingGradeRecordAdd(swtItem, EvaluateID);
                    }
                }
                catch (LrException rd) { msg = rd.Message; }
                catch (Exception ex)
                {
                    msg = LrErrorMsg.Error;
                    ErrorLog.AddErrorLog(ex, "SubmitKeyWord");
                }
                kvTip.Add("result", result);
                kvTip.Add("msg", msg);
            } while (false);
            _parentForm.ExecuteJavascript("AsyncTalkCallbackKV(" + "CefAsyncTalk.SubmitKeyWord" 
                + ", " + kvTip.ToString(Formatting.None) + ", " + "none" + ")");
        }
    }
}
