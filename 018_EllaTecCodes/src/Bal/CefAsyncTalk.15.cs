/*
 * Two partial-class handlers take a JSON payload, turn it into a compact JSON object and push it
 * into the hosted page by calling a NetTalk function through _parentForm.ExecuteJavascript.
 * DoIPCPreEvent picks which NetTalk function to call from the payload's "p" field and reports
 * success by a text search. DoSelectChat makes the chat named by "CID" the current one and updates
 * shared AsApplication state. It then sends its messages, site data and visit track to the page.
 * Both catch every exception and log it through ErrorLog.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// Maps an inbound event payload onto one of three page callbacks, sending a {Id, d, Msg}
        /// object built from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoIPCPreEvent(object a)
        {
            CefPreEventEnum preEvent = default(CefPreEventEnum);
            string i = default(string);
            string k = default(string);
            JObject jObject = new JObject();
            try
            {
                // A payload that is not a JObject, or a "p" that cannot convert to int, throws
                // here and ends in the catch, so no script is sent.
                JObject jObject2 = (JObject)a;
                preEvent = (CefPreEventEnum)(int)jObject2["p"];
                // The whole payload is serialized so the "success" check below can search its full
                // text.
                i = JsonConvert.SerializeObject(a);
                // Without an "Id" property, the object stays empty and the page receives "{}".
                if (jObject2.Property("Id") != null)
                {
                    jObject["Id"] = jObject2["Id"];
                    // This is a plain substring test on the serialized JSON, so "success" anywhere
                    // in any key or value counts, for example {"Id":5,"r":"success"} yields d =
                    // true.
                    if (i.Contains("success"))
                    {
                        jObject["d"] = true;
                    }
                    else
                    {
                        jObject["d"] = false;
                        // On failure the page gets the whole serialized payload as the message.
                        jObject["Msg"] = i;
                    }
                }
                k = jObject.ToString(Formatting.None);
                // A "p" value other than these three enum members builds the object but calls no
                // script.
                if (preEvent == CefPreEventEnum.doPreLogin)
                {
                    _parentForm.ExecuteJavascript("NetTalk.DoIPCPreEvent(" + k + ")", "jsCallNet");
                }
                else if (preEvent == CefPreEventEnum.doSetUserInfo)
                {
                    _parentForm.ExecuteJavascript("NetTalk.DoIPCSetUserInfo(" + k + ")", "jsCallNet");
                }
                else if (preEvent == CefPreEventEnum.doPreLogout)
                {
                    _parentForm.ExecuteJavascript("NetTalk.DoIPCPreLogout(" + k + ")", "jsCallNet");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk.base_DoAsyncEvent");
            }
        }

        /// <summary>
        /// Selects a chat and always finishes by calling NetTalk.doSyncSwtList with {d, Chat, Msg},
        /// even after an exception. In that case Chat holds whatever returnObj had gathered before
        /// the failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoSelectChat(object a)
        {
            JObject jObject = new JObject();
            bool success = false;
            string errorMsg = "";
            JObject returnObj = new JObject();
            try
            {
                // "CID" is the session ID, used below as both the chat key and
                // CurrentChatInfo.SessionID.
                JObject param = BelnoRix.ToJObject(a.ToString(), true);
                string text = param["CID"].ToString();
                ModChatItem chatItem;
                ModSwtPoolSyncItem modTermN;
                LrCommonHelper.VerifyChatAndSite(text, out chatItem, out modTermN);
                // ModChatItem.CurMsgType/EnumMsgType.Base stands nowhere: chatItem.CurMsgType = EnumMsgType.Base;
                // ModChatItem.ChatList stands nowhere: chatItem.ChatList.Refresh();
                AsApplication.NoticeMsgList.ClearBySessionID(text, "SwtId");
                // ModChatList.SwtRemoveByRowKey stands nowhere: AsApplication.ChatList.SwtRemoveByRowKey(text);
                AsApplication.CurrentChatInfo.SessionID = text;
                // CurrentChatInfo is shared application state, so these assignments change which
                // chat the rest of the program treats as current.
                AsApplication.CurrentChatInfo.AppType = chatItem.AppType;
                AsApplication.CurrentChatInfo.CountOfOnce = chatItem.CountOfOnce;
                ModSwtPoolSyncList swtTaskList = AsApplication.SwtTaskList;
                // Counts the task list entries whose SiteId matches this chat's AppID. Switching
                // between them by SwtId is only handled when more than one entry matches.
                int countByExpression = swtTaskList.GetCountByExpression((ModSwtPoolSyncItem asw) => asw.SiteId == chatItem.AppID);
                if (countByExpression > 1)
                {
                    if (param.Property("SwtId") != null)
                    {
                        string swtId = param["SwtId"].ToString();
                        // The page is told to change only when both the stored and the new SwtId
                        // are non-empty and differ. Stored "A" with new "B" notifies the page,
                        // while an empty stored value just takes the new one silently.
                        if (AsApplication.CurrentChatInfo.MuchSwtId.IsNotEmpty() && swtId.IsNotEmpty() && AsApplication.CurrentChatInfo.MuchSwtId != swtId)
                        {
                            AsApplication.CurrentChatInfo.MuchSwtId = swtId;
                            JObject changeObj = new JObject();
                            changeObj["Chat"] = chatItem.GetJsonForSwtBodyChat(modTermN);
                            changeObj["CID"] = chatItem.SessionID;
                            _parentForm.ExecuteJavascript("NetTalk.DoChangeSwt(" + changeObj.ToString(Formatting.None) + ")", "jsCallNet");
                        }
                        else
                        {
                            AsApplication.CurrentChatInfo.MuchSwtId = swtId;
                        }
                    }
                }
                JArray jArray = new JArray();
                // ShowCount is reset and then set to the number of messages returned, which is
                // capped by CountOfOnce.
                chatItem.ShowCount = 0;
                List<ModChatMsgItem> chatList = chatItem.MsgList.GetShowChatList(chatItem.CountOfOnce, true);
                chatItem.ShowCount = chatList.Count;
                if (chatList != null)
                {
                    foreach (ModChatMsgItem item in chatList)
                    {
                        // Keyword messages are hidden when the ConvKeyWord setting is on.
                        // ModChatMsgItem.IsKeyWord stands nowhere: if (item.IsKeyWord && AsApplication.SystemSettingInfo.ConvKeyWord)
                        // {
                            // continue;
                        // }
                        // WeChat operator messages are shown only when their text parses as JSON.
                        // AppType.HasAppUI stands nowhere: if (chatItem.AppType == EnumAppType.WeChat && AppType.HasAppUI(chatItem.AppType) && item.MsgSource == EnumMsgSource.Operator && BelnoRix.ToJObject(item.MsgContent, false) == null)
                        // {
                            // continue;
                        // }
                        // QQKF operator messages with UnReadType 0 are shown only if they carry
                        // the "[qqkf]" marker.
                        // ModChatMsgItem.UnReadType stands nowhere: if (chatItem.AppType == EnumAppType.QQKF && item.MsgSource == EnumMsgSource.Operator && item.UnReadType == 0 && !item.MsgContent.Contains("[qqkf]"))
                        // {
                            // continue;
                        // }
                        // GetJson gives the text under MsgContent (it has no "Msg" key).
                        JObject tmpObj = item.GetJson();
                        // Face codes become HTML by app type: WeChat and QQKF use one converter,
                        // XIAOHS content is left as is, and all other types use the Swt variant.
                        if (chatItem.AppType == EnumAppType.WeChat || chatItem.AppType == EnumAppType.QQKF)
                        {
                            tmpObj[ConstJsonProperty.MsgItem_MsgContent_String] = WXFaceHelper.ReplaceWXFaceToHtml(tmpObj[ConstJsonProperty.MsgItem_MsgContent_String].ToString(), false);
                        }
                        else if (chatItem.AppType == EnumAppType.XIAOHS)
                        {
                            // StatementExtend stands nowhere: tmpObj[ConstJsonProperty.MsgItem_MsgContent_String] = StatementExtend.ReplaceHtml(tmpObj[ConstJsonProperty.MsgItem_MsgContent_String].ToString());
                        }
                        else
                        {
                            tmpObj[ConstJsonProperty.MsgItem_MsgContent_String] = WXFaceHelper.ReplaceSwtWXFaceToHtml(tmpObj[ConstJsonProperty.MsgItem_MsgContent_String].ToString(), false);
                        }
                        jArray.Add(tmpObj);
                    }
                }
                returnObj["AreaList"] = jArray;
                // Chat details and TrackList are added only when the verified sync item exists and
                // has a non-empty ID. Otherwise the page gets just AreaList.
                if (modTermN != null && modTermN.ID.IsNotEmpty())
                {
                    if (modTermN.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.CustomPage))
                    {
                        // The session ID is placed inside single quotes in the script text.
                        _parentForm.ExecuteJavascript("NetTalk.LoadCustomPage('" + AsApplication.CurrentChatInfo.SessionID + "')", "customPage");
                    }
                    returnObj["Chat"] = chatItem.GetJsonForSwtBodyChat(modTermN);
                    JArray trackArray = new JArray();
                    List<ModSwtTrackInfo> swtTrackInfos = chatItem.SwtTrackInfos;
                    if (swtTrackInfos != null)
                    {
                        foreach (ModSwtTrackInfo track in swtTrackInfos)
                        {
                            JObject trackObj = new JObject();
                            // Time is the timestamp's ToString output, not a formatted date
                            // string.
                            trackObj["Time"] = track.MsgTimestemp.ToString();
                            trackObj["Url"] = track.PageUrl;
                            trackArray.Add(trackObj);
                        }
                    }
                    returnObj["TrackList"] = trackArray;
                    // ModSwtPoolSyncItem.IsOwnSwt/ModChatItem.Swt stands nowhere: returnObj["IsOwner"] = modTermN.IsOwnSwt(chatItem.Swt.ToString());
                }
                success = true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk.DoSelectChat(" + a.ToString() + ")");
            }
            // Msg stays "" on success and holds the exception message on failure.
            jObject["d"] = success;
            jObject["Chat"] = returnObj;
            jObject["Msg"] = errorMsg;
            _parentForm.ExecuteJavascript("NetTalk.doSyncSwtList(" + jObject.ToString(Formatting.None) + ")", "jsCallNet");
        }
    }
}
