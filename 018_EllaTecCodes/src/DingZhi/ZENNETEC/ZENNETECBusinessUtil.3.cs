/*
 * Builds the leave-contact payload for a XiaoHongShu chat and decides how it is sent.
 * XiaoHongShuLeaveContact requires a visitor nickname or name, fills a ModSendBody from the chat,
 * the visitor archive and the message list, and calls FillVisitorContact to set a platform uid and
 * search the chat for a contact value. The body is then copied into a JObject. If the contact or
 * the uid is blank, the serialized JSON is returned as an HttpRequestItem for the caller to post.
 * If both are present, SendLeaveContact runs on a background task and null is returned.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Queues;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public partial class ZENNETECBusinessUtil
    {
        /// <summary>
        /// 小红书发送留联
        /// </summary>
        public static HttpRequestItem XiaoHongShuLeaveContact(ModChatItem chatItem, string text)
        {
            // Null is returned both when the visitor has no name and when the send is handed to
            // the background task.
            HttpRequestItem httpRequestItem = null;
            // A visitor with neither a nickname nor a name skips the whole build.
            bool isSend = !string.IsNullOrEmpty(chatItem.SwtVisitorInfo.NickName) || !string.IsNullOrEmpty(chatItem.SwtVisitorInfo.Name);
            if (isSend)
            {
                ModSendBody sendBody = new ModSendBody();
                sendBody.visitorId = chatItem.VisId;
                sendBody.send_time = chatItem.VisTime.ToString("yyyy-MM-dd HH:mm:ss");
                sendBody.adviser_name = chatItem.ServiceName;
                sendBody.chatType = "XIAOHS";
                sendBody.platform = chatItem.AppType.ToString();
                // Sets uid and looks for a contact in the chat; the visitor's own Contact field
                // below is used only if nothing was found.
                FillVisitorContact(chatItem, sendBody);
                if (string.IsNullOrWhiteSpace(sendBody.visitor_phone))
                {
                    sendBody.visitor_phone = chatItem.SwtVisitorInfo.Contact;
                }
                sendBody.conversation_id = chatItem.ConversationId;
                // Nickname wins over name, so NickName "" with Name "Li" gives "Li".
                sendBody.visitorName = string.IsNullOrEmpty(chatItem.SwtVisitorInfo.NickName) ? chatItem.SwtVisitorInfo.Name : chatItem.SwtVisitorInfo.NickName;
                // The archive is looked up by the conversation's UserKey, and its VisId is
                // appended to the server domain to form the link; without an archive the link is
                // the bare domain.
                var archivesItem = AsApplication.VisitorArchivesList.GetItem(chatItem.ConversationInfo.UserKey);
                if (archivesItem != null)
                {
                    sendBody.link = string.Concat(Evn.SERVER_DOMAIN, archivesItem.VisId);
                }
                else
                {
                    sendBody.link = string.Concat(Evn.SERVER_DOMAIN, "");
                }
                // Keeps only five fields of each message, which become an array of objects in the
                // body.
                var orignTxtContentList = chatItem.MsgList.GetList().Select(l => new { l.MsgSource, l.MsgType, l.MsgContent, l.MsgTime, l.MsgOperator }).ToList();
                sendBody.chatRecord = JArray.FromObject(orignTxtContentList);

                // The keys are written out one by one and remark is always empty; this same object
                // is serialized into the request and also passed to SendLeaveContact.
                JObject joBody = new JObject();
                joBody.Add("visitorId", sendBody.visitorId);
                joBody.Add("visitorName", sendBody.visitorName);
                joBody.Add("platform", sendBody.platform);
                joBody.Add("chatType", sendBody.chatType);
                joBody.Add("remark", "");
                joBody.Add("adviser_name", sendBody.adviser_name);
                joBody.Add("conversation_id", sendBody.conversation_id);
                joBody.Add("send_time", sendBody.send_time);
                joBody.Add("visitor_phone", sendBody.visitor_phone);
                joBody.Add("visitor_source_type", sendBody.visitor_source_type);
                joBody.Add("sender", sendBody.sender);
                joBody.Add("link", sendBody.link);
                joBody.Add("uid", sendBody.uid);
                joBody.Add("chatRecord", sendBody.chatRecord);

                // A blank contact and a blank uid both build the same request to the
                // sendMessageQueue endpoint; the direct send below runs only when both values are
                // present.
                if (string.IsNullOrWhiteSpace(sendBody.visitor_phone))
                {
                    httpRequestItem = new HttpRequestItem();
                    httpRequestItem.ChatId = chatItem.ChatId;
                    httpRequestItem.VisId = chatItem.VisId;
                    httpRequestItem.Url = Evn.SERVER_DOMAIN + "m2o/message/sendMessageQueue";
                    httpRequestItem.Token = Evn.Token;
                    httpRequestItem.PostJson = JsonConvert.SerializeObject(joBody, Formatting.None);
                    // TimeOut is an absolute local time 30 seconds after the request is built, not
                    // a duration.
                    httpRequestItem.TimeOut = DateTime.Now.AddSeconds(30);
                }
                else if (string.IsNullOrWhiteSpace(sendBody.uid))
                {
                    httpRequestItem = new HttpRequestItem();
                    httpRequestItem.ChatId = chatItem.ChatId;
                    httpRequestItem.VisId = chatItem.VisId;
                    httpRequestItem.Url = Evn.SERVER_DOMAIN + "m2o/message/sendMessageQueue";
                    httpRequestItem.Token = Evn.Token;
                    httpRequestItem.PostJson = JsonConvert.SerializeObject(joBody, Formatting.None);
                    httpRequestItem.TimeOut = DateTime.Now.AddSeconds(30);
                }
                else
                {
                    // The caller does not wait for this task; chatItem, sendBody and joBody are
                    // read later on another thread.
                    new TaskFactory().StartNew(() => SendLeaveContact(chatItem, sendBody, archivesItem, joBody));
                    httpRequestItem = null;
                }
            }
            return httpRequestItem;
        }

        private static void FillVisitorContact(ModChatItem chatItem, ModSendBody sendBody)
        {
            string logInfo = string.Empty;
            // The uid comes from a platform-specific extension key; app types not listed leave uid
            // unchanged.
            switch (chatItem.AppType)
            {
                case EnumAppType.DouYin:
                case EnumAppType.DouYinKF:
                    sendBody.uid = chatItem.GetExtValue("douyin_uid");
                    break;
                case EnumAppType.XIAOHS:
                    sendBody.uid = chatItem.GetExtValue("xhs_uid");
                    break;
                case EnumAppType.KUAISHOU:
                    sendBody.uid = chatItem.GetExtValue("ks_uid");
                    break;
            }
            try
            {
                // Runs the platform-specific lookup first; XIAOHS has no case here, so it goes
                // straight to the general search below.
                if (string.IsNullOrEmpty(sendBody.visitor_phone))
                {
                    switch (chatItem.AppType)
                    {
                        case EnumAppType.DouYin:
                            sendBody.visitor_phone = GetContactFromChat(chatItem, "wechat");
                            if (string.IsNullOrWhiteSpace(sendBody.visitor_phone))
                            {
                                logInfo = "contact not found: " + chatItem.ConversationInfo.Title;
                            }
                            break;
                        case EnumAppType.DouYinKF:
                            sendBody.visitor_phone = GetContactFromChat(chatItem, "wechat");
                            if (string.IsNullOrWhiteSpace(sendBody.visitor_phone))
                            {
                                logInfo = "contact not found: " + chatItem.ConversationInfo.Title;
                            }
                            break;
                        case EnumAppType.KUAISHOU:
                            sendBody.visitor_phone = GetContactFromChat(chatItem, "phone");
                            if (string.IsNullOrWhiteSpace(sendBody.visitor_phone) && chatItem.ContactList != null && chatItem.ContactList.Count > 0)
                            {
                                sendBody.visitor_phone = chatItem.ContactList.Count.ToString();
                            }
                            if (string.IsNullOrWhiteSpace(sendBody.visitor_phone))
                            {
                                logInfo = "contact not found: " + chatItem.ConversationInfo.Title;
                            }
                            break;
                    }
                }
                // General search order is wechat, then phone, then qq; each step runs only while
                // the value is still empty, so the first non-empty result is kept.
                if (string.IsNullOrEmpty(sendBody.visitor_phone))
                {
                    sendBody.visitor_phone = GetContactFromChat(chatItem, "wechat");
                }
                if (string.IsNullOrEmpty(sendBody.visitor_phone))
                {
                    sendBody.visitor_phone = GetContactFromChat(chatItem, "phone");
                }
                if (string.IsNullOrEmpty(sendBody.visitor_phone))
                {
                    sendBody.visitor_phone = GetContactFromChat(chatItem, "qq");
                }
            }
            catch (Exception ex)
            {
                // logInfo holds the conversation title only if a platform case had already found
                // nothing; after logging, the method returns with whatever was set before the
                // exception.
                ErrorLog.AddErrorLog(ex, "fill visitor contact error: " + logInfo);
            }
        }
    }
}
