/*
 * Sends an automatic reply for an incoming chat item. ReceiveChat drops items that are not in
 * normal status or are of the wx service type, and hands web_swt items to the shared Functions
 * instance. For any other item it first tries SendByKeyWord against the keywords carried in the
 * received JSON. Only when no keyword matches does it run SendByTagAndMessage, which derives a tag
 * and sends its reply. Both paths read and rewrite the visitor archive's param5, a JSON list of
 * pending tags, and save it through UpdateArchive, so each pass sees the tags left by the one
 * before.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace  EllaTec.Codes.DingZhi.ZENNETEC 
{
    /// <summary>
    /// 自动回复语实现类
    /// </summary>
    public partial class ZENNETECBusinessUtil
    {
        /// <summary>
        /// 接受聊天通知
        /// </summary>
        public static void ReceiveChat(ModChatItem chatItem)
        {

            // The whole incoming item is written to debug output before any filtering, so ignored
            // items are logged too.
            Functions.OutDebugInfo(chatItem.ToJson());

            // Only items in the normal status go on; any other status ends handling with no reply.
            if (chatItem.MsgStatus != ModChatItem.EnumMsgStatus.normal)
                return;

            // Items of the wx service type get no automatic reply here.
            if (chatItem.ServiceType == EnumServiceType.wx)
            {
                return;
            }

            // web_swt items go to the shared Functions instance and skip both reply paths below.
            if (chatItem.AppType == ModChatItem.AppType.web_swt)
            {
                Functions.GetInstance().ReceiveChat(chatItem);
                return;
            }

            // If AppRecvData is JSON but not an object, the cast gives null, and SendByKeyWord
            // then reports no match.
            JObject joBody = JsonConvert.DeserializeObject(chatItem.AppRecvData) as JObject;

            //关键字触发
            if (SendByKeyWord(joBody, chatItem))
            {
                // A keyword match ends handling, so the tag-based reply runs only when no
                // expandKeyWord entry occurs in the message.
                return;
            }

            SendByTagAndMessage(chatItem);
        }

        #region 根据tag和最新消息自动回复

        /// <summary>
        /// 根据tag和最新消息自动回复
        /// </summary>
        /// <param name="chatItem"></param>
        static void SendByTagAndMessage(ModChatItem chatItem)
        {
            // Nothing is sent unless IsTagLocked reports true in its first item.
            if (!RequiredTags.Instance.IsTagLocked(chatItem).Item1)
            {
                return;
            }

            // The archive may be null, and then every param5 step below is skipped, but the reply
            // can still be sent.
            var archivesItem = AsApplication.VisitorArchivesList.Get(chatItem.SwtVisitorInfo.VisitorID);

            var swtItem = AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId);

            //防止回复数字
            int.TryParse(chatItem.MsgContent, out var result);
            // flag is true only for a message that parses as a positive integer, e.g. "3"; "0",
            // "-2" and "3a" leave it false.
            bool flag = result > 0;

            ModSendBody sendBody = GetSendBody(chatItem, archivesItem, swtItem);
            // This text joins the derived tag and the raw message with a full-width comma. It is
            // used only as the Before part of the jump log.
            string customerTag = sendBody.customerTag + "，" + chatItem.MsgContent;

            // sendFlag changes only in the branch where the re-checked tag equals the derived one,
            // and there it takes UpdateArchive's result.
            bool sendFlag = false;//发送状态

            if (archivesItem != null && archivesItem.param5 != null)
            {
                // param5 must hold a JSON string array; an empty array takes the else branch
                // below.
                var lastTags = JsonConvert.DeserializeObject<List<string>>(archivesItem.param5);
                if (lastTags.Count > 0)
                {
                    // GetResult weighs the stored tags against the current tag. It returns the tag
                    // to use and a message that is logged as the After part.
                    var tag_new=UpdateA_Tag.Instance.GetResult(chatItem,lastTags,sendBody.customerTag,out string tag_message);
                    // When the stored tags confirm the current tag, the list is written back and
                    // the archive is saved. The reply text is then replaced by the
                    // PinYinDictionaryHelper text for that tag.
                    if (tag_new == sendBody.customerTag)
                    {
                        archivesItem.param5 = JsonConvert.SerializeObject(lastTags);

                        sendFlag = UpdateArchive(swtItem, chatItem, archivesItem);

                        sendBody.customerTag = tag_new;
                        sendBody.customerMessage = PinYinDictionaryHelper.GetString(tag_new);
                    }
                    else if(tag_new=="-1")
                    {
                        archivesItem.param5 = JsonConvert.SerializeObject(new List<string>());//当当前语句不在tag列表时，清除tag列表

                        // sendBody keeps the derived tag and message here, so the reply below
                        // still uses them.
                        UpdateArchive(swtItem, chatItem, archivesItem);//归还正常回复语句
                    }
                    // The jump-check log is posted for every non-empty stored list, whichever
                    // branch ran.
                    string msgContent = $"【跳单识别】Before={customerTag}。After={tag_message}";
                    EllaTec.Codes.Dal.DaoACT_COMMON.CustomizedMsg(chatItem.AppID, chatItem.AppUserId, chatItem.SessionID, msgContent);
                }
                else
                {
                    if (sendBody.Mode==0 && flag)//纯数字回复，不记录tag
                    {

                    }
                    else
                    {
                        // The current tag becomes the only stored tag when IsRequire gives a
                        // non-empty part1 whose first element differs from it. A tag equal to
                        // part1[0] is not stored.
                        if (RequiredTags.Instance.IsRequire(sendBody.customerTag).part1.Count > 0 &&
                            sendBody.customerTag != RequiredTags.Instance.IsRequire(sendBody.customerTag).part1[0])
                        {
                            archivesItem.param5 = JsonConvert.SerializeObject(new List<string>() { sendBody.customerTag});
                            UpdateArchive(swtItem, chatItem, archivesItem);
                        }
                    }
                    
                }

                
            }

            // When part1 holds exactly one tag, the method returns before the removal and the send
            // below.
            if (RequiredTags.Instance.IsRequire(sendBody.customerTag).part1.Count == 1)
                return;

            if (archivesItem != null && archivesItem.param5 != null)
            {
                var lastTags = JsonConvert.DeserializeObject<List<string>>(archivesItem.param5);
                // If the reply tag is still pending, it is removed from the stored list and the
                // archive is saved in the same pass that sends its reply.
                if (lastTags.Count > 0 && lastTags.Contains(sendBody.customerTag))
                {
                    lastTags.Remove(sendBody.customerTag);
                    archivesItem.param5 = JsonConvert.SerializeObject(lastTags);

                    UpdateArchive(swtItem, chatItem, archivesItem);
                }
            }

            if (!sendFlag)//发送状态即为成功
            {
                // The send is skipped only when the confirmed-tag branch got true from
                // UpdateArchive.
                EllaTec.Codes.Dal.DaoACT_COMMON.CustomizedMsg(chatItem.AppID, chatItem.AppUserId, chatItem.SessionID, sendBody.customerTag, sendBody.customerMessage);
            }
        }

        #endregion

        #region 根据关键词自动回复

        /// <summary>
        /// 根据关键词自动回复
        /// </summary>
        /// <param name="joBody"></param>
        /// <param name="chatItem"></param>
        static bool SendByKeyWord(JObject joBody, ModChatItem chatItem)
        {
            // A match needs a non-null body, the task's param3 equal to "1" and an expandKeyWord
            // key.
            if (joBody != null && AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId).param3 == "1" && joBody.ContainsKey("expandKeyWord"))
            {
                // Entries are split on ';' and blank ones are dropped without trimming the rest.
                // For example, "价格;;地址 " gives "价格" and "地址 ".
                IEnumerable<string>  expandKeyWord = from y in joBody["expandKeyWord"].ToString().Split(';')
                                                                          where y.Trim() != ""
                                                                          select y;
                if (expandKeyWord.Count() > 0)
                {
                    // Matching is by plain substring: any keyword contained anywhere in the
                    // message counts.
                    if (expandKeyWord.Any((string x) => chatItem.MsgContent.Contains(x)))
                    {
                        // The tag starts as auto_key and the text as the "message" field. The
                        // branches below may replace them with part2 tags and the customerMessage
                        // field.
                        ModSendBody body = new ModSendBody
                        {
                            auto_key = joBody["auto_key"].ToString(),
                            personID = chatItem.AppUserId,
                            customerMessage = joBody["message"].ToString(),
                            customerTag = joBody["auto_key"].ToString()
                        };
                        string customerTag;
                        ModVisitorArchivesItem item = AsApplication.VisitorArchivesList.Get(chatItem.SwtVisitorInfo.VisitorID);
                        ModSwtPoolSyncItem item2 = AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId);
                        if (item != null && item.param5 != null)
                        {
                            // The longest matched keyword is chosen. With keywords "价格" and "价格表"
                            // and the message "价格表多少", both match and "价格表" is taken.
                            string expandKeyWord2 = (from x in expandKeyWord
                                                     where chatItem.MsgContent.Contains(x)
                                                     select x).OrderByDescending((string x) => x.Length)
                                                    .FirstOrDefault();
                            List<string> list = JsonConvert.DeserializeObject<List<string>>(item.param5);
                            if (list.Count > 0)
                            {
                                // With a non-empty stored list, the tag changes only when none of
                                // the IsRequire part1 tags is stored. If one is, the auto_key tag
                                // and message stay as they are.
                                if (!RequiredTags.Instance.IsRequire(body.customerTag).part1.Exists((string z) => list.Exists((string y) => y == z)))
                                {
                                    // If the longest keyword is in part2, it becomes the tag and
                                    // the only stored tag. Otherwise part2[0] is used and the
                                    // stored list is left unchanged.
                                    if (RequiredTags.Instance.IsRequire(body.customerTag).part2.Exists((string z) => z == expandKeyWord2))
                                    {
                                        body.customerTag = RequiredTags.Instance.IsRequire(body.customerTag).part2.Find((string z) => z == expandKeyWord2);
                                        customerTag = body.customerTag;
                                        item.param5 = JsonConvert.SerializeObject(new List<string> {customerTag});
                                        UpdateArchive(item2, chatItem, item);
                                        body.customerMessage = joBody["customerMessage"].ToString();
                                    }
                                    else
                                    {
                                        body.customerTag = RequiredTags.Instance.IsRequire(body.customerTag).part2[0];
                                        body.customerMessage = joBody["customerMessage"].ToString();
                                    }
                                }
                            }
                            else
                            {
                                // With an empty stored list, a keyword not in part2 is replaced by
                                // part2[0]. Either way the final tag is saved as the only stored
                                // tag.
                                if (!RequiredTags.Instance.IsRequire(body.customerTag).part2.Exists((string z) => z == expandKeyWord2))
                                {
                                    body.customerTag = RequiredTags.Instance.IsRequire(body.customerTag).part2[0];
                                    body.customerMessage = joBody["customerMessage"].ToString();
                                }
                                customerTag = body.customerTag;
                                item.param5 = JsonConvert.SerializeObject(new List<string> {customerTag});
                                PinYinDictionaryHelper.GetString(customerTag);
                                UpdateArchive(item2, chatItem, item);
                            }
                        }
                        // The tag and message are joined with two spaces for the log line.
                        customerTag = body.customerTag + "  " + body.customerMessage;
                        string text = "【命中关键字，自动回复", fieldName;
                        fieldName = (chatItem.IsForeigner ? "外文坐席" : "坐席");
                        // The log path is the Chat27 root, then a folder named AppID_seat type
                        // (the foreign seat when IsForeigner), then user name(ID), then the
                        // current short date.
                        FileLogHelper fileLogHelper = new FileLogHelper(new Path2(FileHelper.Chat27).Combine(chatItem.AppID + "_" + fieldName, chatItem.AppUserName + "(" + chatItem.AppUserId + ")").Combine(DateTime.Now.ToShortDateString()).GetFullName(), 1);
                        fileLogHelper.WriteLog("【" + chatItem.ReceptionistName + "：" + DateTime.Now.ToString() + "】" + text + customerTag + "】");
                        fileLogHelper.WriteLog("");
                        // Returning true stops ReceiveChat from running the tag-based reply, even
                        // when no archive was found.
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
