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
            // Runs as a periodic timer callback; any exception is logged rather than rethrown, so
            // one bad chat or setting stops only this pass and the next tick runs again.
            try
            {
                var itemArray = AsApplication.SwtTaskList.GetList();
                if (itemArray == null || itemArray.Count() == 0) return;
                if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.GuestsWaitTimeoutAutoReply)) return;
                #region 取值
                //　　　存储中存空　
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply == null)
                {
                    // On the first pass the JSON setting is only parsed and cached, and the method
                    // returns; replies start from the next tick. The cached copy is not rebuilt
                    // here when the JSON text changes later.
                    AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply = JsonConvert.DeserializeObject<GuestsWaitTimeoutAutoReplySetting>(AsApplication.SystemSettingInfo.GuestsWaitTimeoutAutoReply);
                    return;
                }
                #endregion
                // When no chat source is switched on, the OR filter below would stay "false" and
                // match nothing, so leave early.
                if (!AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsBaiduTuiGuang && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType6 && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType13 && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsLandPage && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType4 && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsTencentTG && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsRobotReceive && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsShenMaTG && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsSoGouTG && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType2 && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType5 && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsTG360 && !AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType11)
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

                // Base condition: status 5 or 8 and the chat is with the current user. The source
                // conditions below are ORed together and then ANDed onto this.
                Expression<Func<ModChatItem, bool>> w = x => (x.Status == 5 || x.Status == 8) && x.IsChatWithMe();
                // Seed of the OR chain. Starting from false means only the sources switched on can
                // match.
                Expression<Func<ModChatItem, bool>> o = x => false;
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsBaiduTuiGuang)
                {
                    // For this source, only source types 1 and 2 qualify; the other sources below
                    // accept only source type 1.
                    o = o.Or(x => x.AppType == 3 && (x.BaiduTuiGuangInfo.SourceType == 2 || x.BaiduTuiGuangInfo.SourceType == 1));
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType13)
                {
                    o = o.Or(x => (int)x.AppType == 13);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsSoGouTG)
                {
                    o = o.Or(x => x.AppType == 14 && x.SoGouTGInfo.SourceType == 1);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsShenMaTG)
                {
                    o = o.Or(x => x.AppType == 15 && x.ShenMaTGInfo.SourceType == 1);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsTencentTG)
                {
                    o = o.Or(x => x.AppType == 16 && x.TencentTGInfo.SourceType == 1);
                }
                // IsBilibiliTG adds its filter here but is not part of the early-exit check above,
                // so it cannot be the only source switched on.
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsBilibiliTG)
                {
                    o = o.Or(x => x.AppType == 22 && x.BilibiliTGInfo.SourceType == 1);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsTG360)
                {
                    o = o.Or(x => x.AppType == 17 && x.TG360Info.SourceType == 1);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType2)
                {
                    o = o.Or(x => (int)x.AppType == 2);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType4)
                {
                    o = o.Or(x => (int)x.AppType == 4);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType5)
                {
                    o = o.Or(x => (int)x.AppType == 5);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType6)
                {
                    o = o.Or(x => (int)x.AppType == 6);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsAppType11)
                {
                    o = o.Or(x => (int)x.AppType == 11);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsRobotReceive)
                {
                    o = o.Or(x => x.RobotReceive == 1);
                }
                if (AsApplication.SystemSettingInfo.Memory_GuestsWaitTimeoutAutoReply.IsLandPage)
                {
                    o = o.Or(x => LandPageManage.IsLandPageVisitor(x) == true);
                }
                w = w.And(o);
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
                        // A 360 visitor in the 360 chat window with the 360 auto reply turned off
                        // is skipped, so no timeout reply goes to that window.
                        is360 = chatItem.AppType == EnumAppType.TG360 && chatItem.GetBussSubclassByChatWindowType() == EnumChatWindowType.Chat360ChatWindow;
                        if (is360 && chatItem.IsChatWithChatWindow() && !chatItem.Is360AutoReplyOpen())
                        {
                            continue;
                        }
                        //找对应时间内容
                        swtItem = itemArray.FirstOrDefault(x => x.SiteId == chatItem.AppID);
                        var wTimeAndContFirst = waitTimeAndContnetArray.FirstOrDefault(x => x.SiteId == chatItem.AppID);
                        // A site with no settings entry, or a wait time of zero or less (including
                        // text that does not parse), gets no timeout reply.
                        if (wTimeAndContFirst == null || wTimeAndContFirst.WaitingTimes <= 0) continue;
                        answer = wTimeAndContFirst.AnswerMsg;
                        if (string.IsNullOrEmpty(answer)) continue;
                        // Use the newest real message and ignore system, tip and note entries, so
                        // those never restart or satisfy the wait.
                        msgItem = chatItem.MsgList.GetLastOrDefaultItem(x => x.MsgSource != EnumMsgSource.SystemMsg && x.MsgSource != EnumMsgSource.Tips && x.MsgSource != EnumMsgSource.Note);
                        if (msgItem == null) continue;
                        // Reply only while the last real message came from the visitor or a left
                        // telephone number; a staff reply ends the wait.
                        if (msgItem.MsgSource != EnumMsgSource.Visitor && msgItem.MsgSource != EnumMsgSource.LeaveTelephone) continue;
                        t = msgItem.MsgTime;
                        // Example: a message added at 10:00:00 with a wait time of 30 seconds
                        // becomes due after 10:00:30.
                        if (!(t.AddSeconds(wTimeAndContFirst.WaitingTimes) < DateTime.Now))
                        {
                            continue;
                        }
                        // Messages from before the chat was accepted do not count. Comparing
                        // against the recorded message id means one visitor message triggers at
                        // most one reply, even though this runs on every tick.
                        if (!(t > chatItem.AcceptTime) || msgItem.MsgID == chatItem.WaitTimeoutReplyMsgId)
                        {
                            continue;
                        }
                        appType = chatItem.AppType;
                        value = appType.ToString();
                        keyWord = chatItem.Keyword;
                        // Text without "&" is sent to every visitor. Text with "&" holds two
                        // variants: the first for visitors without a keyword, the second for
                        // visitors with one.
                        if (!answer.Contains("&"))
                        {
                            answer = ReplaceParameterCharChatWindow(answer, keyWord, ref swtItem);
                            SendAnswerMsg(swtItem, chatItem, answer, value);
                        }
                        else
                        {
                            // RemoveEmptyEntries drops empty parts, so "a&" yields one element; a
                            // visitor with a keyword then makes waitMsg[1] throw, and the catch
                            // below ends the whole pass.
                            waitMsg = answer.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
                            if (string.IsNullOrEmpty(keyWord))
                            {
                                SendAnswerMsg(swtItem, chatItem, ReplaceParameterCharChatWindow(waitMsg[0], keyWord, ref swtItem), value);
                            }
                            else
                            {
                                SendAnswerMsg(swtItem, chatItem, ReplaceParameterCharChatWindow(waitMsg[1], keyWord, ref swtItem), value);
                            }
                        }
                        // Record the answered message so the next tick does not send again for it.
                        // This line is reached only after the send call returns without throwing.
                        chatItem.WaitTimeoutReplyMsgId = msgItem.MsgID;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "定时自动回复超时客人等待时间内消息--异常");
            }
        }
    }
}
