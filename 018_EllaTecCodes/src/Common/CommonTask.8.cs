/*
 * Sends a timed auto-reply to visitors who have waited too long for an answer. It reads the site
 * list from AsApplication.SwtTaskList and the JSON reply settings, then takes each site's wait
 * seconds and reply text from its settings. It builds a filter that joins a fixed status check
 * with one clause per enabled traffic source, and runs that filter over AsApplication.ChatList.
 * Each matching chat whose newest real message is an unanswered visitor message older than the
 * site's wait gets one reply through SendMsgToSwtAndSyncBdtg, and that message's ID is stored so
 * the same message is not answered twice. Any exception ends the pass and is written to ErrorLog.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Newtonsoft.Json;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System.Data;
using EllaTec.Codes.Dal;
using Microsoft.Win32;
using System.Web;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 公共任务
    /// </summary>
    public partial class CommonTask
    {
        /// <summary>
        /// 客人等待时间超时触发
        /// </summary>
        /// <param name="a"></param>
        private static void GuestsWaitTimeoutAutoReply(Object a)
        {
            try
            {
                var itemArray = AsApplication.SwtTaskList.GetList();
                // With no sites there is no wait time or reply text to look up, so the pass ends
                // at once.
                if (itemArray == null || itemArray.Count() == 0) return;
                // An empty settings string means the feature is not set up, so nothing is sent.
                if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GuestsWaitTimeoutAutoReply)) return;
                #region 取值
                //　　　存储中存空　
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply == null)
                {
                    // When the cache is empty, the JSON is parsed once and kept in memory for
                    // later calls. This call returns straight after, so replies only begin on a
                    // later call.
                    AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply = JsonConvert.DeserializeObject<GuestsWaitTimeoutAutoReplySetting>(AsApplication.SystemSettingInfo.GuestsWaitTimeoutAutoReply);
                    return;
                }
                #endregion
                // If every source switch shown here is off, no chat could match the filter built
                // below, so the pass stops early.
                if (!AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.BaiDuTG_ZNZX && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.BDMA && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.ByteDanceTG && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.LandingPage && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.LKB && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.QQAdvert_ZNZX && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.Robot && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.ShenMaTG_ZNZX && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.SouGouTG_ZNZX && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.WeiBo && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.WKB && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply._360TG_ZNZX && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.DouYinKF)
                {
                    return;
                }
                //等待时间和自动回复内容
                var waitTimeAndContnetArray = itemArray.Select(x => new
                {
                    SiteId = x.SiteId,
                    WaitingTimes = BelnoRix.ToInt(x.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.AutoAnswer3_Time)),
                    AnswerMsg = x.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.AutoAnswer3)
                }).Distinct().ToList();

                // w holds the fixed condition: status cast to 5 or 8 and IsChatWithMe. o starts as
                // false, so each enabled source is joined to it as an alternative, and a chat must
                // match only one of them.
                Expression<Func<ModChatItem, bool>> w = x => ((int)x.Status == 5 || (int)x.Status == 8) && x.IsChatWithMe();
                Expression<Func<ModChatItem, bool>> o = x => false;
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.BaiDuTG_ZNZX)
                {
                    // This source, AppType 3, accepts SourceType 1 or 2. The other advert sources
                    // below accept only SourceType 1.
                    o = o.Or(x => (int)x.AppType == 3 && ((int)x.BaiduTuiGuangInfo.SourceType == 2 || (int)x.BaiduTuiGuangInfo.SourceType == 1));
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.ByteDanceTG)
                {
                    o = o.Or(x => (int)(int)x.AppType == 13);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.SouGouTG_ZNZX)
                {
                    o = o.Or(x => (int)x.AppType == 14 && (int)x.SoGouTGInfo.SourceType == 1);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.ShenMaTG_ZNZX)
                {
                    o = o.Or(x => (int)x.AppType == 15 && (int)x.ShenMaTGInfo.SourceType == 1);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.QQAdvert_ZNZX)
                {
                    o = o.Or(x => (int)x.AppType == 16 && (int)x.TencentTGInfo.SourceType == 1);
                }
                // BilibiliAdvert_ZNZX adds its filter here but is not part of the early-exit check above,
                // so it cannot be the only source switched on.
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.BilibiliAdvert_ZNZX)
                {
                    o = o.Or(x => (int)x.AppType == 22 && (int)x.BilibiliTGInfo.SourceType == 1);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply._360TG_ZNZX)
                {
                    o = o.Or(x => (int)x.AppType == 17 && (int)x.TG360Info.SourceType == 1);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.WeiBo)
                {
                    o = o.Or(x => (int)(int)x.AppType == 2);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.LKB)
                {
                    o = o.Or(x => (int)(int)x.AppType == 4);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.WKB)
                {
                    o = o.Or(x => (int)(int)x.AppType == 5);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.BDMA)
                {
                    o = o.Or(x => (int)(int)x.AppType == 6);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.DouYinKF)
                {
                    o = o.Or(x => (int)(int)x.AppType == 11);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.Robot)
                {
                    // This clause tests RobotReceive and ignores AppType, so it can add chats of
                    // any source type.
                    o = o.Or(x => x.RobotReceive == 1);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.LandingPage)
                {
                    // This clause calls LandPageManage.IsLandPageVisitor for each chat the filter
                    // tests.
                    o = o.Or(x => LandPageManage.IsLandPageVisitor(x) == true);
                }
                // The source clauses are joined to the fixed condition with And, so a chat needs
                // the right status and at least one enabled source.
                w = w.And(o);
                // ToList takes a fixed list before the loop, so sending replies does not change
                // the set being walked.
                var chatItemArray = AsApplication.ChatList.GetListByWhere(w).ToList();
                if (chatItemArray != null)
                {
                    foreach (var chatItem in chatItemArray)
                    {
                        #region 数据
                        string answer, value, keyWord;
                        ModChatMsgItem msgItem;
                        DateTime t;
                        EnumAppType appType;
                        bool is360 = false;
                        string[] waitMsg = null;
                        ModSwtPoolSyncItem swtItem = null;
                        #endregion
                        is360 = chatItem.AppType == EnumAppType.TG360 && chatItem.ChatWindow == EnumChatWindowType.Chat360ChatWindow;
                        // job stands nowhere: if (is360 && chatItem.IsChatWithChatWindow() && !chatItem.Is360AutoReplyOpen())
                        // {
                        //     continue;
                        // }
                        //找对应时间内容
                        swtItem = itemArray.FirstOrDefault(x => x.SiteId == chatItem.AppID);
                        // Distinct on the anonymous type compares SiteId, WaitingTimes and
                        // AnswerMsg together. Two entries with the same SiteId but different
                        // settings both stay, and the first one found is used.
                        var wTimeAndContFirst = waitTimeAndContnetArray.FirstOrDefault(x => x.SiteId == chatItem.AppID);
                        // A wait of zero or less, or a value that ToInt turns into zero or less,
                        // turns the reply off for that site.
                        if (wTimeAndContFirst == null || wTimeAndContFirst.WaitingTimes <= 0) continue;
                        answer = wTimeAndContFirst.AnswerMsg;
                        if (string.IsNullOrEmpty(answer)) continue;
                        // Use the newest real message and ignore system entries (EnumMsgSource has no
                        // tip or note source), so those never restart or satisfy the wait.
                        msgItem = chatItem.MsgList.GetLastOrDefaultItem(x => x.MsgSource != EnumMsgSource.System);
                        // A chat with no non-system message has nothing to answer.
                        if (msgItem == null) continue;
                        // If the newest real message came from anything other than the visitor or
                        // LeaveTelephone, the visitor is not waiting, so no reply is sent.
                        if (msgItem.MsgSource != EnumMsgSource.Visitor && msgItem.MsgSource != EnumMsgSource.LeaveTelephone) continue;
                        t = msgItem.MsgTime;
                        // The comparison is strict. For example, a message at 10:00:00 with a
                        // 30-second wait qualifies only once the clock is past 10:00:30.
                        if (!(t.AddSeconds(wTimeAndContFirst.WaitingTimes) < DateTime.Now))
                        {
                            continue;
                        }
                        // Messages sent before the chat was accepted do not count. The stored
                        // MsgID stops a second reply to the same visitor message on later calls.
                        if (!(t > chatItem.AcceptTime) || msgItem.MsgID == chatItem.LastGuestsWaitTimeoutAutoReply_VisitorMsgId)
                        {
                            continue;
                        }
                        appType = chatItem.AppType;
                        value = appType.ToString();
                        keyWord = chatItem.Keyword;
                        // Without "&", the whole text has its parameters replaced and is sent.
                        // swtItem is passed by ref, so the send uses whatever value
                        // ReplaceParameterCharChatWindow leaves in it.
                        if (!answer.Contains("&"))
                        {
                            answer = ReplaceParameterCharChatWindow(answer, keyWord, ref swtItem);
                            SendMsgToSwtAndSyncBdtg(swtItem, chatItem, answer);
                        }
                        else
                        {
                            // RemoveEmptyEntries drops blank pieces, so "A&&B" splits into "A" and
                            // "B". The first piece goes to visitors with no keyword, and the
                            // second to visitors with one.
                            waitMsg = answer.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
                            if (string.IsNullOrEmpty(keyWord))
                            {
                                SendMsgToSwtAndSyncBdtg(swtItem, chatItem, ReplaceParameterCharChatWindow(waitMsg[0], keyWord, ref swtItem));
                            }
                            else
                            {
                                SendMsgToSwtAndSyncBdtg(swtItem, chatItem, ReplaceParameterCharChatWindow(waitMsg[1], keyWord, ref swtItem));
                            }
                        }
                        // The ID is saved only after a send. A later visitor message has a new ID,
                        // which starts the wait again.
                        chatItem.LastGuestsWaitTimeoutAutoReply_VisitorMsgId = msgItem.MsgID;
                    }
                }
            }
            catch (Exception ex)
            {
                // The log entry keeps the exception. The next call begins a fresh pass over all
                // chats.
                ErrorLog.AddErrorLog(ex, "定时自动回复超时客人等待时间内消息--异常");
            }
        }
    }
}
