/*
 * Sends an "unanswered visitor message" template notice for each live chat that has a pending
 * notice id matching nid and belongs to the given site and agent. It does so only inside an
 * optional daily time window and only once the flagged message is older than a configured number
 * of seconds. SendChatTemplateMsg builds a short preview and a title for each chat, then calls
 * DaoServiceCenter.SendTemplateMsg with the recipient list. It then clears the chat's pending id.
 * GetLastChatMsgList supplies a message history array only for WB chats.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using System.Web;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        /// <summary>
        /// tempFindUserIDList is the recipient list and is changed in place: the loop may append
        /// operator ids to it, so later chats in the same call, and the caller, see the grown list.
        /// </summary>
        private static void SendChatTemplateMsg(ModSwtPoolSyncItem swtItem, string nid, JObject runResult, List<string> tempFindUserIDList)
        {
            //获取可转移的会话
            ModChatList chatItemList = Pool.AsApplication.ChatList;
            // Only chats whose pending notice id contains nid, whose AppID equals the site, whose
            // Operator equals the agent and which are still chatting are candidates.
            List<ModChatItem> tempChatList = chatItemList.GetListByWhere(m => m.NeedSendTemplateNoticeInfoId.Contains(nid)
                    && m.AppID == swtItem.SiteId
                    && m.Operator == swtItem.UserID
                    && m.IsChatting);
            if (tempChatList.Count > 0)
            {
                //是否开启
                bool isOpen = true;
                // The window setting comes from runResult. When it is empty, isOpen stays true and
                // notices go out at any time of day.
                string templateNoticeInfoOpenTime = BelnoRix.ToObjectString(((JObject)runResult)[EnumSetting.templateNoticeInfoOpenTime.ToString()]);
                if (BelnoRix.IsNotEmpty(templateNoticeInfoOpenTime))
                {
                    DateTime nowDate = DateTime.Now;
                    // The window is expected as "start-end", for example "22:00-06:00". Both parts
                    // are appended to today's date, so onArr must have at least two entries.
                    string[] onArr = templateNoticeInfoOpenTime.Split(new string[]{"-"}, StringSplitOptions.RemoveEmptyEntries);
                    DateTime openDate = BelnoRix.ToDateTime(BelnoRix.ToDateTimeFormat_YMD_String(nowDate) + " " + onArr[0]);
                    DateTime closeDate = BelnoRix.ToDateTime(BelnoRix.ToDateTimeFormat_YMD_String(nowDate) + " " + onArr[1]);
                    // Handles windows that pass midnight. With "22:00-06:00", open is today 22:00
                    // and close would be today 06:00, which is earlier. Close therefore moves to
                    // tomorrow 06:00, and a run at 23:00 is inside the window.
                    if (openDate > closeDate)
                    {
                        closeDate = closeDate.AddDays(1);
                    }
                   
                    isOpen = nowDate >= openDate && nowDate <= closeDate;
                }

                if (!isOpen) return;



                // This is the delay in seconds that a flagged message must age before the notice
                // is sent.
                int templateNoticeInfoTime = BelnoRix.ToInt(((JObject)runResult)[EnumSetting.templateNoticeInfoTime.ToString()]);
                foreach (var chatItem in tempChatList)
                {
                    // Chats that IsShowChat rejects for this agent are skipped without touching
                    // their pending id.
                    if (!chatItem.IsShowChat(swtItem, true))
                    {
                        continue;
                    }
                    // The pending id is split on '|', and the second segment is taken as the
                    // URL-encoded message id. An id without '|' has no index 1.
                    string msgid = chatItem.NeedSendTemplateNoticeInfoId.Split('|')[1];
                    ModChatMsgList msgItemList = chatItem.MsgList;
                    ModChatMsgItem chatMsgItem = msgItemList.GetItem(m => m.MsgID == HttpUtility.UrlDecode(msgid));
                    if (chatMsgItem != null)
                    {
                        //计算时间过了
                        if (chatMsgItem.MsgTime.AddSeconds(templateNoticeInfoTime) > DateTime.Now)
                        {
                            continue;
                        }

                        // When the list carries the OnLine marker, the chat's own operator is
                        // added as a recipient. This happens once per sent chat, so repeated
                        // operators may appear.
                        if (tempFindUserIDList.Contains(EnumSwtActKind.OnLine.ToString()))
                        {
                            tempFindUserIDList.Add(chatItem.Operator);
                        }
                        //这里开始发送了
                        string msgContent = "";
                        string msgType = "20";

                        JArray msgJArray = null;

                        // The nid picks the preview. NotSendMsg uses plain text with history.
                        // runDataPack uses "title*amount" from JSON, with type 10017 and history.
                        // sendTratementFree uses text or an image placeholder, with type 50. Any
                        // other nid leaves the content empty, the type at "20" and no history.
                        if (nid == EnumSetting.NotSendMsg.ToString())
                        {
                            //历史记录
                            msgContent = BelnoRix.RemoveHtmlTag(chatMsgItem.MsgContent_RemoveFormat(chatItem.AppType));
                            msgType = "20";
                            msgJArray = GetLastChatMsgList(chatItem);
                        }
                        else if (nid == EnumSetting.runDataPack.ToString())
                        {
                            JObject jsonObj = BelnoRix.ToJObject(chatMsgItem.MsgContent, false);
                            // If the content does not parse as JSON, the preview stays empty and
                            // no history is attached.
                            if (jsonObj != null)
                            {
                                msgContent = BelnoRix.ToObjectString(jsonObj["title"]) + "*" + BelnoRix.ToObjectString(jsonObj["amount"]);
                                msgType = "10017";
                                msgJArray = GetLastChatMsgList(chatItem);
                            }
                        }
                        else if (nid == EnumSetting.sendTratementFree.ToString())
                        {
                            if (chatMsgItem.MsgType == EnumMsgType.Image)
                            {
                                msgContent = "[图片]";
                            }
                            else if (chatMsgItem.MsgContent.ToLower().Contains("andoridapp://procedure") && (chatMsgItem.MsgContent.ToLower().Contains("availabilitysetting") || chatMsgItem.MsgContent.ToLower().Contains("availabilityform")))
                            {
                                msgContent = "[图片]";
                            }
                            else
                            {
                                msgContent = BelnoRix.RemoveHtmlTag(chatMsgItem.MsgContent);
                            }
                            msgType = "50";
                        }

                        //因为现在全媒体获取不到老接口那个图片了就进行下处理吧
                        if (chatItem.AppType == EnumAppType.WeChat)
                        {
                            // For WeChat chats, the preview set above is replaced using the JSON
                            // message_type. Unknown types give an empty preview. If parsing
                            // throws, the error is logged and the earlier preview is kept.
                            try
                            {
                                var msgContentJObject = BelnoRix.ToJObject(chatMsgItem.MsgContent, true);
                                string msgContentType = BelnoRix.ToObjectString(msgContentJObject[TalkMessageEnum.message_type.ToString()]).ToLower();
                                switch (msgContentType)
                                {
                                    case TalkMessageEnum.text:
                                        msgContent = BelnoRix.ToObjectString(msgContentJObject[TalkMessageEnum.data.ToString()]);
                                        msgContent = WXFaceHelper.ReplaceWXFaceToHtml(msgContent, true);
                                        msgContent = StringUtil.GetShowLastMsg(msgContent,false);
                                        break;
                                    case TalkMessageEnum.img:
                                        msgContent = "[图片]";
                                        break;
                                    case TalkMessageEnum.file:
                                        msgContent = "[文件]";
                                        break;
                                    case TalkMessageEnum.wxapp:
                                        msgContent = "[小程序]";
                                        break;
                                    case TalkMessageEnum.emotion:
                                        msgContent = "[表情]";
                                        break;
                                    case TalkMessageEnum.video:
                                        msgContent = "[视频]";
                                        break;
                                    case TalkMessageEnum.position:
                                        msgContent = "[位置]";
                                        break;
                                    case TalkMessageEnum.miniprogrampage:
                                        msgContent = "[小程序]";
                                        break;
                                    default:
                                        msgContent = "";
                                        break;
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.AddErrorLog(ex, "找小程序的问题导致的错误判定:" + msgContent);
                            }
                        }

                        //回复消息
                        string visitorId = chatItem.SwtVisitorInfo.VisitorID;
                        // Recipients are passed as one comma-joined string. The app type is passed
                        // as its numeric value in text form. msgJArray is null unless a branch
                        // above built a history.
                        DaoServiceCenter.SendTemplateMsg(swtItem, nid, 0, JsonConvert.SerializeObject(new
                        {
                            Title = (string.Format("访客\"{0}\"打开消息通知未回复，请及时关注", msgType, templateNoticeInfoTime, Environment.NewLine)),
                            CustomerName = chatItem.GetCName(),
                            MsgContent = msgContent,
                            tfc_parameter = "产品ID:" + chatItem.AppID + Environment.NewLine + "访客ID:" + visitorId + Environment.NewLine + "客服ID:" + chatItem.Operator + Environment.NewLine
                        })
                        , BelnoRix.ToListString(tempFindUserIDList, ","), chatItem.SessionID, ((int)chatItem.AppType).ToString(), msgJArray);

                        // Clearing the pending id means the chat no longer matches the filter on
                        // later runs for any non-empty nid, so each flagged message triggers one
                        // notice.
                        chatItem.NeedSendTemplateNoticeInfoId = "";
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for any app type other than WB, so callers pass no history for those chats.
        /// </summary>
        private static JArray GetLastChatMsgList(ModChatItem chatItem)
        {
            JArray result = null;
            if (chatItem.AppType != EnumAppType.WB)
            {
                return result;
            }

            result = new JArray();
            //获取历史记录
            var tempList = chatItem.MsgList.GetListByWhere(m => (int)m.MsgSource == 1 || (int)m.MsgSource == 2);
            foreach (var tempItem in tempList)
            {
                try
                {
                    // Each entry's text is read from the "text" property of its JSON content.
                    string tempContent = BelnoRix.ToJObject(tempItem.MsgContent)[TalkMessageEnum.text.ToString()].ToString();
                    result.Add(JToken.FromObject(new
                    {
                        UserID = tempItem.MsgOperator,
                        SendTime = tempItem.MsgTime,
                        MsgType = (int)tempItem.MsgType,
                        MsgContent = tempContent,
                        MsgSource = ""
                    }));
                }
                catch (Exception)
                {
                    // A message whose content throws while being read is dropped, and the rest of
                    // the history is still built. A WB chat with no readable messages yields an
                    // empty array, not null.
                    continue;
                }

            }

            return result;
        }
    }
}
