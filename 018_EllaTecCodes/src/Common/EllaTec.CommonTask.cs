/*
 * Runs background work for chats held in the shared AsApplication.ChatList, using the site and
 * user entries from AsApplication.SwtTaskList. One routine sends a template notice about chats
 * whose transfer time is set, but only inside an optional daily time window. A polling loop sends
 * one automatic reply when a visitor's last message has waited past a per-site delay. Another loop
 * queues a wait-timeout reply job every second. Both loops stop once CommonTask.IsStart reads
 * false, and they mark chats (ChatTransferTime, LastAutoAnswerTime) so a message is not acted on
 * twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;

using EllaTec;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Properties;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        /// <summary>
        /// Filters chats by site, user, status 8 and a transfer time other than DateTime.MaxValue,
        /// then sends a template message for each chat that passes the checks below.
        /// </summary>
        private static void ChatTransferTimeoutNotify(ModSwtPoolSyncItem swtItem, JObject settings, List<string> receivers)
        {
            ModChatList chatList = AsApplication.ChatList;
            List<ModChatItem> list = chatList.GetListByWhere(x => x.ChatTransferTime != DateTime.MaxValue && x.AppID == swtItem.SiteId && x.AppUserId == swtItem.UserID && (int)x.Status == 8);
            if (list.Count > 0)
            {
                bool inTime = true;
                // An empty window value leaves inTime true, so notices go out at any hour.
                string timeRange = BelnoRix.ToObjectString(settings[""]);
                if (BelnoRix.IsNotEmpty(timeRange))
                {
                    DateTime now = DateTime.Now;
                    string[] times = timeRange.Split(new string[] { "" }, StringSplitOptions.RemoveEmptyEntries);
                    DateTime beginTime = BelnoRix.ToDateTime(BelnoRix.ToDateTimeFormat_YMD_String(now) + "" + times[0]);
                    DateTime endTime = BelnoRix.ToDateTime(BelnoRix.ToDateTimeFormat_YMD_String(now) + "" + times[1]);
                    // A window that crosses midnight ends on the next day. For example, 22:00 to
                    // 06:00 gives an end of 06:00 tomorrow, so 23:00 today counts as inside the
                    // window.
                    if (beginTime > endTime)
                    {
                        endTime = endTime.AddDays(1d);
                    }
                    inTime = now >= beginTime && now <= endTime;
                }
                if (inTime)
                {
                    // The timeout is in seconds and is added to ChatTransferTime below.
                    int timeout = BelnoRix.ToInt(settings[""]);
                    foreach (ModChatItem chatItem in list)
                    {
                        if (!chatItem.IsShowChat(swtItem, true, false))
                        {
                            continue;
                        }
                        // Example: with timeout 60 and a transfer at 10:00:00, a check at 10:00:30
                        // goes on to notify, while a check at 10:01:30 skips the chat.
                        if (chatItem.ChatTransferTime.AddSeconds((double)timeout) < DateTime.Now)
                        {
                            continue;
                        }
                        if (receivers.Contains(""))
                        {
                            receivers.Add(chatItem.Operator);
                        }
                        // The code reads operators[1] and operators[2] from this split, so the
                        // field needs at least three '|'-separated parts.
                        string[] operators = chatItem.ChatTransferOperator.Split(new char[] { '|' });
                        JObject data = new JObject();
                        data[""] = "" + chatItem.AppID + "" + Environment.NewLine;
                        data[""] = string.Format("", timeout);
                        data[""] = chatItem.GetCName() + Environment.NewLine + chatItem.SwtVisitorInfo.VisitorID;
                        data[""] = "" + operators[1] + "" + operators[2] + "";
                        DaoServiceCenter.SendTemplateMsg(swtItem, "", 0, data.ToString(Newtonsoft.Json.Formatting.None), BelnoRix.ToListString<string>(receivers, ""), "", "", null, false);
                        // Setting MaxValue takes the chat out of the filter at the top, so it is
                        // notified only once.
                        chatItem.ChatTransferTime = DateTime.MaxValue;
                    }
                }
            }
        }

        public static void BaiduZNZX_AutoAnswer()
        {
            // Each pass rescans every chat, then sleeps one second, even after an error.
            while (true)
            {
                try
                {
                    if (!CommonTask.IsStart)
                    {
                        return;
                    }
                    List<ModSwtPoolSyncItem> list = AsApplication.SwtTaskList.GetList();
                    if ((list != null) && (list.Count > 0))
                    {
                        // One entry per distinct site, wait time and reply text; the lookup below
                        // takes the first entry for a site.
                        // (af<,,> was the decompiler's name of this anonymous type: site, wait, reply)
                        var source = (from x in list select new { SiteId = x.SiteId, WaitingTimes = BelnoRix.ToInt(x.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.AutoAnswer3_Time)), AnswerMsg = x.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.AutoAnswer3) }).Distinct().ToList();
                        ModChatList chatList = AsApplication.ChatList;
                        // Keeps chats with status 5 or 8, app type 3 and source type 2 that
                        // IsChatWithMe accepts.
                        List<ModChatItem> chatItems = chatList.GetListByWhere(C => (((int)C.Status == 5) || ((int)C.Status == 8)) && ((int)C.AppType == 3) && ((int)C.BaiduTuiGuangInfo.SourceType == 2) && C.IsChatWithMe()).ToList<ModChatItem>();
                        foreach (ModChatItem chatItem in chatItems)
                        {
                            // FirstOrDefault gives null when no pool entry matches both site and
                            // user, and that null is passed on to the reply call.
                            ModSwtPoolSyncItem swtItem = list.FirstOrDefault<ModSwtPoolSyncItem>(x => x.SiteId == chatItem.AppID && x.UserID == chatItem.AppUserId);
                            var answerSetting = source.FirstOrDefault(x => x.SiteId == chatItem.AppID);
                            // A site with no setting, a wait of zero or less, or an empty reply
                            // text gets no automatic answer.
                            if (answerSetting == null || answerSetting.WaitingTimes <= 0 || !BelnoRix.IsNotEmpty(answerSetting.AnswerMsg))
                            {
                                continue;
                            }
                            // Ignores message sources 0, 3 and 4 when finding the latest message.
                            ModChatMsgItem lastMsgItem = chatItem.MsgList.GetLastOrDefaultItem(x => (int)x.MsgSource != 0 && (int)x.MsgSource != 3 && (int)x.MsgSource != 4);
                            if (lastMsgItem == null)
                            {
                                continue;
                            }
                            // Goes on only when the visitor spoke last, as a normal message or a
                            // left telephone number.
                            if (lastMsgItem.MsgSource != EnumMsgSource.Visitor && lastMsgItem.MsgSource != EnumMsgSource.LeaveTelephone)
                            {
                                continue;
                            }
                            DateTime MsgTime = lastMsgItem.MsgTime;
                            // Example: with a 30-second wait and a visitor message at 10:00:00, a
                            // reply is sent from 10:00:30 on. It is sent only if that message is
                            // newer than the last automatic answer and the chat can currently take
                            // an operator message.
                            if ((MsgTime.AddSeconds((double)answerSetting.WaitingTimes) <= DateTime.Now) && (MsgTime > chatItem.LastAutoAnswerTime) && chatItem.IsChatCanSendOperatorMessage().Item1)
                            {
                                CommonTask.DealBaiduZNZX_AutoAnswer(swtItem, chatItem, answerSetting.AnswerMsg);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "百度智能客服 自动应答 质检任务错误 ");
                }
                Thread.Sleep(1000);
            }
        }

        private static void DealBaiduZNZX_AutoAnswer(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, string msg)
        {
            try
            {
                // Sending runs on a separate task so a slow send does not hold up the one-second
                // scan. Exceptions thrown inside the task are not caught by this block.
                // Stamped here so that the visitor message just answered gets one automatic reply (the scan above
                // compares the last message's time with it; nothing else set it).
                chatItem.LastAutoAnswerTime = DateTime.Now;
                Task.Factory.StartNew(() => CommonTask.SendMsgToSwtAndSyncBdtg(swtItem, chatItem, msg));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "");
            }
        }

        /// <summary>
        /// Sleeps before checking IsStart, so a stop takes effect within about one second.
        /// </summary>
        public static void GuestsWaitTimeoutBusiness()
        {
            while (true)
            {
                Thread.Sleep(1000);
                if (!CommonTask.IsStart)
                {
                    return;
                }
                // Each job is queued without waiting for the previous one, so jobs can overlap if
                // one takes longer than a second.
                ThreadPool.QueueUserWorkItem(new WaitCallback(CommonTask.GuestsWaitTimeoutAutoReply), "");
            }
        }
    }
}
