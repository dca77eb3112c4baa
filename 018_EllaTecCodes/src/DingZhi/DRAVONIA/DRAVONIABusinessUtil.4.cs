/*
 * Posts chat, message, track, leave-message and event payloads as JSON to the transfer server at
 * CustomerHttpUtil.ServerHost and reads the JSON reply's code field to judge success. Messages
 * depend on the chat record. HttpSendMsgWithDefaultVisitor first checks whether
 * HttpSendChatModelWithDefaultVisitor has already flagged the chat item's DingZhiJTokenDictionary
 * under a fixed GUID key. If the chat still cannot be sent, the messages are parked under
 * "MsgStackInfo". A later call sends them ahead of the new ones. Most failures go to ErrorLog, and
 * the Tuple-returning methods also return a notice text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    public static partial class DRAVONIABusinessUtil
    {
        /// <summary>
        /// Converts the chat item's fields into request values and passes them, with the site tag
        /// for its SerialProxyId, to TransferHttpUtil.HttpInvoke_SwtClientChatInfo; ischeckresend
        /// is passed through unchanged.
        /// </summary>
        public static void HttpSendChatToTransferService(ModChatItem chatItem, bool ischeckresend = false)
        {

            string result = null;

            // 调用客户内部服务（JSON格式）

            string client_wxuin = TransferHttpUtil.ClientWxuinFormatValueToRequestValue(chatItem.ClientWxuin);
            string send_wxuin = TransferHttpUtil.SendWxuinFormatValueToRequestValue(chatItem.SendWxuin);          
            // A null or empty order id is sent as an empty string, never as null.
            string waimaiorderid_id = !string.IsNullOrEmpty(chatItem.WaimaiOrderId) ? chatItem.WaimaiOrderId : string.Empty;
            EnumChatState chatState = chatItem.Status;
            // Times are written in 24-hour form, so 2:05 pm becomes "14:05:00" after the date
            // part.
            string createTime = chatItem.CreateTime.ToString("yyyy-MM-dd HH:mm:ss");
            long clientWxuinId = chatItem.ClientWxuin.GetId();
            string created_at = chatItem.CreateTime.ToString("yyyy-MM-dd HH:mm:ss");
            // The chat state enum is sent as its underlying integer value.
            result = TransferHttpUtil.HttpInvoke_SwtClientChatInfo(client_wxuin, send_wxuin, waimaiorderid_id, (int)chatState, createTime, clientWxuinId, created_at, SiteNameEngine.GetSiteTag(chatItem.SerialProxyId), ischeckresend);
        }
        /// <summary>
        /// 向外部服务发送chatModel,成功后在对应聊天中记录已发送标记
        /// </summary>
        /// <param name="chatModel"></param>
        private static Tuple<bool, string> HttpSendChatModelWithDefaultVisitor(object chatModel)
        {
            // This combined url only appears in notice and log texts; HttpPost takes the host and
            // path separately.
            string url = CustomerHttpUtil.ServerHost + TransferHttpUtil.url_chatInfo;
            string result = CustomerHttpUtil.HttpPost(CustomerHttpUtil.ServerHost, TransferHttpUtil.url_chatInfo, JsonConvert.SerializeObject(chatModel));
            bool isSuccess = false;
            string noticeMsg = "";
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    // A reply that is not JSON, or lacks a "code" or "message" field, throws here
                    // or below and lands in the catch, so isSuccess stays false.
                    JObject json = JObject.Parse(result);
                    if (json["code"].ToString() == TransferHttpUtil.result_isSuccess)
                    {
                        isSuccess = true;
                    }
                    else
                    {
                        ErrorLog.AddLog($"发送通知服务错误:{json["message"].ToString()}");
                        noticeMsg = string.Format(TransferHttpUtil.result_isError_format, url, json["message"].ToString());
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, $"发送通知服务错误！接口:{url};发送内容:{JsonConvert.SerializeObject(chatModel)};反馈内容:{result}");
                    noticeMsg = $"{url}接口执行出错:{ex.Message}";
                }
            }
            else
            {
                noticeMsg = $"{url}接口没有正确返回值";
            }
            // The chat is flagged only after a success reply; chatModel must be a ChatModel, since
            // its sid is read through a cast.
            if (isSuccess)
            {
                ModChatItem chatItem;
                LrCommonHelper.VerifyChat(((ChatModel)chatModel).sid, out chatItem);
                if (chatItem != null)
                {
                    // The dictionary is created lazily, so each reader and writer of it must make
                    // this null check first.
                    if (chatItem.DingZhiJTokenDictionary == null)
                    {
                        chatItem.DingZhiJTokenDictionary = new ConcurrentDictionary<string, JToken>();
                    }
                    // HttpSendMsgWithDefaultVisitor only tests whether this key exists, so the
                    // stored value true is never read.
                    chatItem.DingZhiJTokenDictionary["1485c98e-c0f8-42ad-987d-678d387502ed"] = JToken.FromObject(true);
                }
            }
            return new Tuple<bool, string>(isSuccess, noticeMsg);
        }

        /// <summary>
        /// Null models are skipped, and a non-success reply is only logged; the caller gets no
        /// result.
        /// </summary>
        public static void HttpSendTrack(TrackModel trackModel)
        {
            bool trackModelHasValue = trackModel != null;
            if (trackModelHasValue == false) return;
            //可用属性才发送
            string json = TransferHttpUtil.HttpPost(CustomerHttpUtil.ServerHost, TransferHttpUtil.url_Track, JsonConvert.SerializeObject(trackModel));
            bool jsonHasValue = !string.IsNullOrEmpty(json);
            if (jsonHasValue)
            {
                JObject jo = JObject.Parse(json);
                bool isSuccess = jo[TransferHttpUtil.result_code].ToString() == TransferHttpUtil.result_isSuccess;
                if (isSuccess == false)
                {
                    ErrorLog.AddLog($"{Convert.ToString("发送跟踪服务错误:")}{jo[TransferHttpUtil.result_message].ToString()}".ToString());

                }
            }
        }

        /// <summary>
        /// Sends a message batch only once the chat record is known to be on the server, and parks
        /// messages when it is not.
        /// </summary>
        public static void HttpSendMsgWithDefaultVisitor(MsgModel msgModel)
        {
            string seqid_json = string.Empty;
            if (msgModel == null)
            {
                return;
            }
            ModChatItem chatItem;
            ModSwtPoolSyncItem swtPoolSyncItem;
            // Both the chat and its site pool item must be found by Sid, since FillChatModel needs
            // both.
            LrCommonHelper.VerifyChatAndSite(msgModel.Sid, out chatItem, out swtPoolSyncItem);

            //如果chatItem对应的对象为空,就不发送聊天消息
            if (chatItem == null || swtPoolSyncItem == null)
            {
                return;
            }
            if (chatItem.DingZhiJTokenDictionary == null)
            {
                chatItem.DingZhiJTokenDictionary = new ConcurrentDictionary<string, JToken>();
            }
            // Presence of the GUID key means an earlier chat post succeeded, so the chat is not
            // posted again.
            bool isChatModelSent = chatItem.DingZhiJTokenDictionary.ContainsKey("1485c98e-c0f8-42ad-987d-678d387502ed");
            //聊天信息未发送成功过时,先发送聊天信息,失败时重试一次
            if (isChatModelSent == false)
            {
                bool result = false;
                // At most two attempts are made. If the first fails and the second succeeds,
                // result becomes true and the loop ends.
                for (int retryCount = 0; retryCount < 2 && result == false; retryCount++)
                {
                    // The model is rebuilt for each attempt from the current chat and site state.
                    ChatModel chatModel = FillChatModel(chatItem, swtPoolSyncItem, null, null);
                    Tuple<bool, string> chatModelTuple = HttpSendChatModelWithDefaultVisitor(chatModel);
                    result = chatModelTuple.Item1;
                }

                //如果没有真正通知成功,那么就需要缓存起来
                if (result == false)
                {
                    try
                    {
                        // The current batch is stored as JSON under "MsgStackInfo", replacing
                        // whatever was stored there.
                        chatItem.DingZhiJTokenDictionary["MsgStackInfo"] = JToken.FromObject(msgModel.MsgList);
                        seqid_json = "messageId:" + chatItem.JoinProLableList(msgModel.MsgList);
                        ErrorLog.AddLog($"{Convert.ToString("DVTMsgId:")}{seqid_json}".ToString());

                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "dvtmsgdup");
                    }
                    // The messages are not sent now; they wait for a later call that finds the
                    // chat flagged.
                    return;
                }
            }

            //如果有缓存的消息,那么就一起发送
            bool isMsgStackInfo = chatItem.DingZhiJTokenDictionary.ContainsKey("MsgStackInfo");
            if (isMsgStackInfo == true)
            {
                // The key may remain with a null value after being cleared below, hence the
                // null-conditional read.
                List<MsgItem> msgItemList = chatItem.DingZhiJTokenDictionary["MsgStackInfo"]?.ToObject<List<MsgItem>>();
                bool hasMsg = msgItemList != null && msgItemList.Count > 0;
                if (hasMsg)
                {
                    // Cached messages come first, then the new ones: cached [a,b] plus new [c]
                    // gives [a,b,c].
                    List<MsgItem> rsetMsgItemList = new List<MsgItem>();
                    rsetMsgItemList.AddRange(msgItemList);
                    rsetMsgItemList.AddRange(msgModel.MsgList);
                    msgModel.MsgList = rsetMsgItemList;
                }
                // The value is set to null rather than removed, so ContainsKey stays true; the
                // null read and the count check above make that a no-op later.
                chatItem.DingZhiJTokenDictionary["MsgStackInfo"] = null;
            }
            // The success flag and notice text returned by HttpSendMsg are not used on this path.
            HttpSendMsg(msgModel);
        }
        /// <summary>
        /// Returns (isSuccess, noticeMsg). A null model gives (false, empty) without any request.
        /// </summary>
        public static Tuple<bool, string> HttpSendMsg(MsgModel msgModel)
        {
            bool isSuccess = false;
            string noticeMsg = string.Empty;

            string url = CustomerHttpUtil.ServerHost + TransferHttpUtil.url_msgInfo;
            if (msgModel != null)
            {
                string json = CustomerHttpUtil.HttpPost(CustomerHttpUtil.ServerHost, TransferHttpUtil.url_msgInfo, JsonConvert.SerializeObject(msgModel));
                try
                {
                    if (!string.IsNullOrEmpty(json))
                    {
                        JObject jo = JObject.Parse(json);
                        if (jo[TransferHttpUtil.result_code].ToString() == TransferHttpUtil.result_isSuccess)
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            ErrorLog.AddLog($"{Convert.ToString("发送消息服务错误:")}{jo[TransferHttpUtil.result_message].ToString()}".ToString());
                            noticeMsg = string.Format(TransferHttpUtil.result_isError_format, url, jo[TransferHttpUtil.result_message].ToString());
                        }
                    }
                    else
                    {
                        // An empty reply counts as failure with a notice built from the url and
                        // TransferHttpUtil.result_isNoValue_Extend.
                        noticeMsg = $"{url}{TransferHttpUtil.result_isNoValue_Extend}";
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, $"{Convert.ToString("发送异常！接口:")}{url}{Convert.ToString(";发送内容:")}{JsonConvert.SerializeObject(msgModel)}{Convert.ToString(";反馈内容:")}{json}");
                    noticeMsg = $"{url}{TransferHttpUtil.result_isError_format_Extend}{ex.Message}";
                }
            }
            return new Tuple<bool, string>(isSuccess, noticeMsg);
        }

        /// <summary>
        /// There is no null check on the model, and an empty reply is ignored; only a parsed
        /// non-success code is logged.
        /// </summary>
        public static void HttpSendLeaveMessage(LeaveMessageModel model)
        {
            string json = TransferHttpUtil.HttpPost(CustomerHttpUtil.ServerHost, TransferHttpUtil.url_chatMessage, JsonConvert.SerializeObject(model));
            bool jsonHasValue = !string.IsNullOrEmpty(json);
            if (jsonHasValue)
            {
                JObject jo = JObject.Parse(json);
                bool isSuccess = jo[TransferHttpUtil.result_code].ToString() == TransferHttpUtil.result_isSuccess;
                if (isSuccess == false)
                {
                    ErrorLog.AddLog($"{Convert.ToString("发送留言服务错误:")}{jo[TransferHttpUtil.result_message].ToString()}".ToString());
                }
            }
        }
        /// <summary>
        /// Success here means the reply has "event_code" equal to "100", not the result_code field
        /// used by the other senders; any exception is caught and logged.
        /// </summary>
        public static void HttpSendEvent(EventModel eventModel)
        {
            bool eventModelHasValue = eventModel != null;
            if (eventModelHasValue == false) return;
            try
            {
                string json = TransferHttpUtil.HttpPost(CustomerHttpUtil.ServerHost, TransferHttpUtil.url_event, JsonConvert.SerializeObject(eventModel));
                bool jsonHasValue = !string.IsNullOrEmpty(json);
                if (jsonHasValue)
                {
                    JObject jo = JObject.Parse(json);
                    bool isSuccess = jo.ContainsKey("event_code") && jo["event_code"].ToString() == "100";
                    if (isSuccess == false)
                    {
                        ErrorLog.AddLog($"{Convert.ToString("发送留言服务错误:")}{jo[TransferHttpUtil.result_message].ToString()}".ToString());

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "发送通用事项服务错误");
            }
        }
    }
}
