/*
 * Converts tracking records and saved chat histories into request payloads and posts them as JSON
 * to two endpoints under CustomerHttpUtil.ServerHost. UploadCustomerTrackInfo maps each track
 * record to a TrackItem, drops one of each pair of records that share a message timestamp, and
 * posts the list to customer_track. UploadHistoryChatInfo parses a JSON string and turns each
 * text, file, image or notice message into a MsgItem, with a second item for files. It then posts
 * the wrapped list to msg_track. Both methods log the payload before posting, and they share no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    public static partial class DRAVONIABusinessUtil
    {
        /// <summary>
        /// 上传返回消息
        /// </summary>
        public static void UploadCustomerTrackInfo(List<ModSwtTrackInfo> lst_track)
        {
            #region 赋值数据
            // Each field is copied as is, except SearchKey, which comes from GetSearchKey, and
            // TrackTime, which Convert.ToDateTime parses from TimeText; an unparsable text throws
            // a FormatException that is not caught here, so nothing is posted.
            List<TrackItem> lst = (from x in lst_track
                                   select new TrackItem()
                                   {
                                       SyncType = x.SyncType,
                                       GroupID = x.GroupID,
                                       SiteId = x.SiteId,
                                       cid = x.cid,
                                       sid = x.sid,
                                       SyncTimestamp = x.SyncTimestamp,
                                       SyncTime = x.SyncTime,
                                       OpenTimestamp = x.OpenTimestamp,
                                       PageUrl = x.PageUrl,
                                       PageReferrer = x.PageReferrer,
                                       PageTitle = x.PageTitle,
                                       ReferTitle = x.ReferTitle,
                                       Explain = x.Explain,
                                       SearchUrl = x.SearchUrl,
                                       SearchKey = x.GetSearchKey(),
                                       TrackTime = Convert.ToDateTime(x.TimeText),
                                       TrackTimestemp = x.MsgTimestemp
                                   }).ToList();
            #endregion

            #region 清理同一时间的记录。
            // Groups by message timestamp and keeps only groups with two or more items; ToList
            // takes a snapshot, so the loop below can remove items from lst without changing the
            // sequence it walks.
            var dic_repeat = (from x in lst
                              group x by x.TrackTimestemp into g
                              where g.Count() > 1
                              select g).ToList();

            foreach (var one in dic_repeat)
            {
                // Only the first two items of each group are compared, so in a group of three or
                // more, one item is removed and the rest stay.
                TrackItem obj1 = one.ToList<TrackItem>()[0];
                TrackItem obj2 = one.ToList<TrackItem>()[1];
                // Keeps the item with the smaller SyncTimestamp: with 100 and 200, obj2 (200) is
                // removed; on a tie, obj1 is removed and obj2 is kept.
                if (obj1.SyncTimestamp < obj2.SyncTimestamp)
                {
                    lst.Remove(obj2);
                }
                else
                {
                    lst.Remove(obj1);
                }
                LogError.Info("重复1,id1=" + obj1.sid + ",obj2.sid=" + obj2.sid + ",obj1.SourceUrl=" + obj1.PageUrl + ",obj1.SourceUrl=" + obj2.PageUrl);
            }

            #endregion
            LogError.Info("三方监测上传的数据：" + JsonConvert.SerializeObject(lst));
            CustomerHttpUtil.HttpPost(CustomerHttpUtil.ServerHost + "index.php/Api/DingZhi/customer_track", "json", JsonConvert.SerializeObject(lst));
        }

        /// <summary>
        /// 上传历史聊天记录
        /// </summary>
        public static void UploadHistoryChatInfo(string chatinfo)
        {

            // Only the LeaveMessage property of the parsed object is read; its cid, ChatList,
            // ComHost and other members feed every item built below.
            LeaveMessageModel l_obj = JObject.Parse(chatinfo)["LeaveMessage"].ToObject<LeaveMessageModel>();
            List<MsgItem> LisMsg = new List<MsgItem>();

            l_obj.LsMessage.ForEach(chat_msg =>
            {
                // The cast sits outside the try block below, so a failure here is not caught by it
                // and ends the whole upload.
                ModChatMsgItem item = (ModChatMsgItem)chat_msg;
                // Messages of any other type produce no item.
                if (item.MsgType == EnumMsgType.MsgTxt || item.MsgType == EnumMsgType.MsgFile || item.MsgType == EnumMsgType.MsgImage || item.MsgType == EnumMsgType.MsgNotice)
                {
                    // The key names the chat and the sender: when MsgUser is "0", "LR_" plus the
                    // operator is used instead, so cid 12 with operator 7 gives "CID12KeFuIDLR_7"
                    // before GetMd5Value hashes it.
                    string calcKey = "CID" + l_obj.cid + "KeFuID" + (item.MsgUser == "0" ? "LR_" + item.MsgOperator : item.MsgUser);
                    // MsgSource is "1" for alert or operator-info messages and "0" otherwise;
                    // MsgType is "2" for images and "1" for the rest; both content branches
                    // replace "../files/" with ComHost; HTMLSnippet keeps the raw content only for
                    // text messages.
                    MsgItem msgitem = new MsgItem()
                    {
                        cKey = BaseSignHttpUtil.GetMd5Value(calcKey),
                        MsgTime = item.MsgTime,
                        MsgSource = ((item.MsgSource == EnumMsgSource.MsgAlert || item.MsgSource == EnumMsgSource.MsgOperInfo)) ? "1" : "0",
                        MsgType = item.MsgType == EnumMsgType.MsgImage ? "2" : "1",
                        MsgOperator = item.MsgOperator,
                        MsgContent = item.MsgType == EnumMsgType.MsgImage ? (item.MsgContent.Replace("../files/", l_obj.ComHost)) : (item.MsgContent.Replace("../files/", l_obj.ComHost)),
                        HTMLSnippet = (item.MsgType == EnumMsgType.MsgTxt) ? item.MsgContent : "",
                        AppUserID = l_obj.Url,
                        MsgId = item.Id.ToString(),
                        ChatId = l_obj.ChatId
                    };
                    LisMsg.Add(msgitem);

                    //如果消息类型是发送的文件，则需要发送一条文件消息数据
                    try
                    {
                        // The try covers only the extra file item; the main item is already in
                        // LisMsg, so an error here is logged and the loop goes on with the next
                        // message.
                        if (item.MsgType == EnumMsgType.MsgFile)
                        {

                            // Default file type, used when the pattern does not match.
                            string filetype = "普通文件";
                            Regex regex = new Regex(@"\[file=(.+)\](.+)\[/file\]");
                            Match match = regex.Match(item.MsgContent);
                            if (match.Groups[2].Success)
                            {
                                filetype = item.MsgContent.Substring(match.Groups[1].Index + match.Groups[1].Length + 1 + 5, match.Groups[2].Index - 1 - match.Groups[1].Index - match.Groups[1].Length - 5);
                            }
                            // The second item has MsgType "0" and the same key, time, source and
                            // id as the first, but an empty AppUserID.
                            MsgItem msgitem2 = new MsgItem()
                            {
                                cKey = BaseSignHttpUtil.GetMd5Value(calcKey),
                                MsgTime = item.MsgTime,
                                MsgSource = ((item.MsgSource == EnumMsgSource.MsgAlert || item.MsgSource == EnumMsgSource.MsgOperInfo)) ? "1" : "0",
                                MsgType = "0",
                                MsgOperator = item.MsgOperator,
                                MsgContent = item.MsgContent,
                                HTMLSnippet = "",
                                AppUserID = "",
                                MsgId = item.Id.ToString(),
                                ChatId = l_obj.ChatId
                            };
                            // The content set in the initializer is cleared, and the file type
                            // goes in OperatorMsgType instead.
                            msgitem2.Attachment = "";
                            msgitem2.MsgContent = "";
                            msgitem2.OperatorMsgType = filetype;
                            LisMsg.Add(msgitem2);

                            // Finds the message with the previous Id in the same chat; if its
                            // content matches the file pattern, the text from six characters past
                            // the start of the second group becomes the attachment.
                            ModChatItem chatitem = l_obj.ChatList.GetChatItem(item.cid);
                            int Id = chatitem.MsgList.GetMsgById(item.Id - 1).Id;
                            ModChatMsgItem tempitem = chatitem.MsgList.GetMsgById(Id);
                            match = regex.Match(tempitem.MsgContent);

                            if (match.Groups[2].Success)
                            {
                                msgitem2.Attachment = tempitem.MsgContent.Substring(match.Groups[2].Index + 6);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.ErrExc(ex);
                    }
                }
            });
            MsgModel l_request_obj = new MsgModel()
            {
                cid = l_obj.cid,
                sid = l_obj.sid,
                SiteId = l_obj.SiteId,
                SyncType = ((l_obj.LeaveType == "4" ? "5" : l_obj.LeaveType)),
                OpenTimestamp = l_obj.OpenTimestamp,
                SyncTime = l_obj.SyncTime,
                MsgList = LisMsg
            };

            LogError.Info("上传对话数据：" + JsonConvert.SerializeObject(l_request_obj));
            // The request is posted even when LisMsg is empty.
            CustomerHttpUtil.HttpPost(CustomerHttpUtil.ServerHost + "index.php/Api/DingZhi/msg_track", "json", JsonConvert.SerializeObject(l_request_obj));
        }

    }
}
