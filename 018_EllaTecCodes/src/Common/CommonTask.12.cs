/*
 * Sends a service message for a chat through DaoSwtServer and, only if that succeeds, stamps the
 * chat's send times. For chats of app type BDTG it then builds a JSON payload and queues it on the
 * thread pool for DaoBdtgServer.SendTgMessage. The channel sid comes from the chat's tuiguang
 * info. If that is empty, it is taken from the last entry of a JSON sid list, which may itself be
 * rebuilt from the visitor's URL-decoded Info3 through PeldetraManager.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        // 发送客服消息到商务通，并同步到百度推广
        private static void SendMsgToSwtAndSyncBdtg(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, string msg)
        {
            string sendMsg = msg;
            string swtMsg;
            string errMsg;
            string swtMsgId;
            // sendMsg is passed by ref, so the call may change the text; swtMsg and swtMsgId are
            // outputs used in the sync payload below.
            bool isSend = DaoSwtServer.SendMsgToSwt(swtItem, chatItem.SessionID, ref sendMsg, null, true, out swtMsg, out errMsg, out swtMsgId);
            if (!isSend)
            {
                // On a failed send the chat item is left untouched and nothing is synced.
                return;
            }

            chatItem.ChatTransferTime = DateTime.MaxValue;
            chatItem.ServiceLastSendTime = DateTime.Now;

            // 只有百度推广访客需要同步
            if (chatItem.AppType != EnumAppType.BDTG)
            {
                return;
            }

            // The text returned by the server takes priority; otherwise the possibly rewritten
            // sendMsg is used.
            string content = string.IsNullOrEmpty(swtMsg) ? sendMsg : swtMsg;
            string quDaoSid = chatItem.BaiduTuiGuangInfo.QuDaoSid;
            try
            {
                // 没有渠道sid时，从sid列表或访客信息中取最后一个
                if (string.IsNullOrEmpty(quDaoSid))
                {
                    string sidListJson = chatItem.BaiduTuiGuangInfo.QuDaoSidList;
                    // The sentinel "str_98890" is handled the same as an empty list, so the
                    // visitor's Info3 is tried instead.
                    if (string.IsNullOrEmpty(sidListJson) || sidListJson == "str_98890")
                    {
                        string info3 = chatItem.SwtVisitorInfo.Info3;
                        if (!string.IsNullOrEmpty(info3))
                        {
                            info3 = HttpUtility.UrlDecode(info3);
                        }

                        if (!string.IsNullOrEmpty(info3))
                        {
                            List<string> ssidValues = PeldetraManager.GetBaiduSSIDValuesFromExplain(info3);
                            if (ssidValues != null && ssidValues.Count > 0)
                            {
                                // Re-serializing to JSON lets the same deserialize step below
                                // handle both sources.
                                sidListJson = JsonConvert.SerializeObject(ssidValues);
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(sidListJson) && sidListJson != "str_98890")
                    {
                        // Malformed JSON throws here and is swallowed by the empty catch, so
                        // quDaoSid keeps whatever value it had.
                        List<string> sidList = JsonConvert.DeserializeObject<List<string>>(sidListJson);
                        if (sidList != null && sidList.Count > 0)
                        {
                            // For a list ["a","b","c"] this picks "c".
                            quDaoSid = sidList[sidList.Count - 1];
                        }
                    }
                }
            }
            catch
            {
            }

            // The finished JObject becomes the state object of a thread-pool work item, so this
            // method returns before the sync runs and never observes its outcome.
            var jObject = new JObject();
            jObject["key_30964"] = content;
            jObject["key_9798"] = chatItem.AppID;
            jObject["key_33612"] = chatItem.SwtVisitorInfo.VisitorID;
            jObject["key_6546"] = chatItem.SessionID;
            // job stands nowhere: jObject["key_37210"] = (string)ReadTuiGuangValue(chatItem.BaiduTuiGuangInfo);
            jObject["key_5756"] = (int)chatItem.Status;
            // job stands nowhere: jObject["key_24054"] = (string)ReadChatValue(chatItem);
            jObject["key_100130"] = 3;
            // job stands nowhere: jObject["key_139902"] = (string)ReadTuiGuangExtraValue(chatItem.BaiduTuiGuangInfo);
            jObject["key_98696"] = swtItem.SyncUID;
            jObject["key_5740"] = chatItem.AppUserId;
            jObject["key_139922"] = swtMsgId;
            jObject["key_136006"] = string.Empty;
            jObject["key_363572"] = quDaoSid;
            jObject["key_363594"] = "str_15808";

            // 异步同步到百度推广
            ThreadPool.QueueUserWorkItem(new WaitCallback(DaoBdtgServer.SendTgMessage), jObject);
        }
    }
}
