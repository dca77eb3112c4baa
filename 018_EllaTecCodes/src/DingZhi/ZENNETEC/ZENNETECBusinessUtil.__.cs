/*
 * Sends a related-image request tied to the visitor's latest chat. SendRelatedImage goes on only
 * when the newest visitor message passes a 60-second time check. It then takes the last itemtype 1
 * entry from the received msgs array. SendRelatedImage2 reads the send settings from GetSendBody
 * and needs param3 equal to "1" and a label name in param4. It builds the request, with
 * GetMessageParams supplying the fields copied from the message's itemcode, and posts it through
 * RelatedMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    /// <summary>
    /// 自动回复语实现类
    /// </summary>
    public partial class ZENNETECBusinessUtil
    {
        /// <summary>
        /// 根据最新聊天发送图片
        /// </summary>
        public static void SendRelatedImage(ModChatItem chatItem)
        {
            // Only visitor messages count; with none, nothing is sent.
            List<ModChatMsgItem> source = (from x in chatItem.AppChatData
                                           where x.MsgType == EnumMsgType.visitor
                                           select x).ToList();
            if (source.Count > 0)
            {
                bool inTime;
                if (source.Count > 1)
                {
                    // With two or more visitor messages, the last must come within 60 seconds of
                    // the one before. For example, 10:00:00 then 10:00:50 passes, while 10:00:00
                    // then 10:01:05 does not.
                    inTime = source[source.Count - 2].MsgTime.AddSeconds(60.0) >= source[source.Count - 1].MsgTime;
                }
                else
                {
                    // A single visitor message passes unless its time is more than 60 seconds
                    // after now.
                    inTime = DateTime.Now.AddSeconds(60.0) >= source[source.Count - 1].MsgTime;
                }
                if (inTime)
                {
                    // This picks the last msgs entry with itemtype 1. It is null when there is
                    // none, and SendRelatedImage2 then uses default values.
                    JObject joMessage = (from x in JObject.Parse(chatItem.AppRecvData)["msgs"] as JArray
                                         select x as JObject into x
                                         where (int)x["itemtype"] == 1
                                         select x).LastOrDefault();
                    SendRelatedImage2(chatItem, joMessage);
                }
            }
        }
        #region
        static void SendRelatedImage2(ModChatItem chatItem, JObject joMessage)
        {
            ModSendBody sendBody = GetSendBody(chatItem);
            // Together these checks let only a param3 of exactly "1" go on.
            if (string.IsNullOrEmpty(sendBody.param3) || !(sendBody.param3 == "1"))
            {
                return;
            }
            // param4 becomes the request's LabelName; if it is null or empty, nothing is sent.
            string param = sendBody.param4;
            if (!string.IsNullOrEmpty(param))
            {
                string s;
                int itemtype;
                int resindex;
                List<KeyValuePair<string, string>> messageParams;
                if (joMessage != null)
                {
                    s = joMessage["itemtype"].ToString();
                    itemtype = int.Parse(s);
                    resindex = int.Parse(joMessage["resindex"].ToString());
                    messageParams = GetMessageParams(joMessage);
                    // For app_jshgkj, a negative itemtype is raised to 0 before it goes into
                    // ExtParams.
                    if (chatItem.AppType == ModChatItem.AppType.app_jshgkj && itemtype < 0)
                    {
                        itemtype = 0;
                    }
                }
                else
                {
                    // Without a message, itemtype and resindex are 0 and slef_resindex is "-1".
                    s = "0";
                    itemtype = 0;
                    resindex = 0;
                    messageParams = new List<KeyValuePair<string, string>>
                    {
          new KeyValuePair<string, string>("slef_resindex", "-1")
                    };
                }
                // itemtype and resindex travel as strings in ExtParams, apart from the itemcode
                // fields in MessageParams.
                List<KeyValuePair<string, string>> extParams = new List<KeyValuePair<string, string>>
                {
        new KeyValuePair<string, string>("itemtype", itemtype.ToString()),
        new KeyValuePair<string, string>("resindex", resindex.ToString())
                };
                // The request is marked strRelatedImage and tied to the chat's session and unique
                // ID. Its ParamData pairs the app and user with the send body's autoId, invitID
                // and tag.
                ModSendRequestItem modSendRequestItem = new ModSendRequestItem();
                modSendRequestItem.AppType = chatItem.AppType;
                modSendRequestItem.ResType = chatItem.ServiceType.ToString();
                modSendRequestItem.Receptionist = sendBody.receptionist;
                modSendRequestItem.MsgType = ModSendRequestItem.EnumMsgType.strRelatedImage;
                modSendRequestItem.SessionKey = chatItem.SessionID;
                modSendRequestItem.UniqueID = chatItem.UniqueID;
                modSendRequestItem.ParamData = new ModParamData
                {
                    AppId = chatItem.AppID,
                    AutoId = sendBody.autoId,
                    ExtParams = extParams,
                    InvitID = sendBody.invitID,
                    MessageParams = messageParams,
                    PersonId = chatItem.AppUserId,
                    ServiceTag = sendBody.customerTag
                };
                modSendRequestItem.LabelName = param;
                // The request is blocked only when the archive's param11 is "1" and the service
                // type is the enum's zero value; either condition alone lets it through.
                if (AsApplication.VisitorArchivesList.Get(ModVisitorArchivesItem.GetVisitorId2(chatItem.AppID, chatItem.AppUserId)).param11 != "1" || chatItem.ServiceType != default(EnumServiceType))
                {
                    EllaTec.Codes.Dal.DaoACT_COMMON.RelatedMessage(modSendRequestItem);
                }
            }
        }

        /// <summary>
        /// Copies the listed itemcode keys that are present into the list, in this fixed order,
        /// with values cast to string. Keys that are absent are left out.
        /// </summary>
        static List<KeyValuePair<string, string>> GetMessageParams(JObject joMessage)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            if (((JObject)joMessage["itemcode"]).ContainsKey("title"))
            {
                list.Add(new KeyValuePair<string, string>("title", (string)joMessage["itemcode"]["title"]));
            }
            if (((JObject)joMessage["itemcode"]).ContainsKey("keyword"))
            {
                list.Add(new KeyValuePair<string, string>("keyword", (string)joMessage["itemcode"]["keyword"]));
            }
            if (((JObject)joMessage["itemcode"]).ContainsKey("imgurl"))
            {
                list.Add(new KeyValuePair<string, string>("imgurl", (string)joMessage["itemcode"]["imgurl"]));
            }
            if (((JObject)joMessage["itemcode"]).ContainsKey("relation_txt"))
            {
                list.Add(new KeyValuePair<string, string>("relation_txt", (string)joMessage["itemcode"]["relation_txt"]));
            }
            if (((JObject)joMessage["itemcode"]).ContainsKey("relation_url"))
            {
                list.Add(new KeyValuePair<string, string>("relation_url", (string)joMessage["itemcode"]["relation_url"]));
            }
            if (((JObject)joMessage["itemcode"]).ContainsKey("jump_type"))
            {
                list.Add(new KeyValuePair<string, string>("jump_type", (string)joMessage["itemcode"]["jump_type"]));
            }
            if (((JObject)joMessage["itemcode"]).ContainsKey("original_url"))
            {
                list.Add(new KeyValuePair<string, string>("original_url", (string)joMessage["itemcode"]["original_url"]));
            }
            if (((JObject)joMessage["itemcode"]).ContainsKey("source_name"))
            {
                list.Add(new KeyValuePair<string, string>("source_name", (string)joMessage["itemcode"]["source_name"]));
            }
            // slef_resindex is the name of itemcode's first property with "resindex" removed. For
            // example, "resindex2" gives "2", and a name without "resindex" is kept whole.
            list.Add(new KeyValuePair<string, string>("slef_resindex", ((JProperty)joMessage["itemcode"].First).Name.Replace("resindex", "")));
            return list;
        }
        #endregion
    }
}
