/*
 * Watches open chats for visitors whose latest message has waited longer than the site's
 * configured limit, and raises a single alert. Tick reads per-site wait settings from the task
 * list and keeps sites with a positive wait. It then loads chats for those sites that are in
 * status 5 or 8 and are with the current agent, and finds each chat's last counted message. When
 * that message comes from a visitor or a telephone-leave entry, has aged past the limit, and no
 * agent send or earlier auto-reply covers it, the alert plays a sound, may show the main form, and
 * calls a page script. Init must run before any alerting Tick.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Tasks
{
    public static class GuestsWaitReplyTimeoutAlertTask
    {
        /// <summary>
        /// Tick uses this form reference when it alerts, so it must already be set by Init.
        /// </summary>
        private static frmMain _frmMain;

        public static void Init(frmMain fm)
        {
            _frmMain = fm;
        }

        /// <summary>
        /// 检测访客等待排队客服人工应答超时（不计机器人自动回复后客服仍未真正回复的机会）
        /// </summary>
        public static void Tick(object obj)
        {
            // Any exception is caught and logged, and the current tick ends there.
            try
            {
                #region 获取等待超时设置

                var swtTaskList = AsApplication.SwtTaskList.GetList();
                if (swtTaskList == null || swtTaskList.Count == 0)
                {
                    return;
                }

                // Each task becomes its site id, reminder sound and parsed timeout setting, and
                // sites whose WaitingSeconds is zero or less are dropped.
                var list = swtTaskList
                    .Select(x => new
                    {
                        x.SiteId,
                        Remind_GuestMsg_Sound = x.SwtSettingInfo.Remind_GuestMsg_Sound,

                        VReplyTimeoutSetting = new GuestsWaitReplyTimeoutSetting(x.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.VReplyTimeout_share).ToString())
                    })
                    .Where(x => x.VReplyTimeoutSetting.WaitingSeconds > 0)
                    .Distinct()
                    .ToList();

                #endregion

                #region 错误示范 只判断访客最后一条消息是否超时 而不是业务上的没有机会回复

                var targetSiteIds = list.Select(x => x.SiteId).ToArray();

                // Status is compared as an integer, and AppID must be one of the sites that kept a
                // positive wait.
                Expression<Func<ModChatItem, bool>> predChatList = x => targetSiteIds.Contains(x.AppID) && ((int)x.Status == 5 || (int)x.Status == 8);
                predChatList = predChatList.And(x => x.IsChatWithMe());

                var chatList = AsApplication.ChatList.GetListByWhere(predChatList).ToList();

                if (chatList == null)
                {
                    return;
                }

                for (int i = 0; i < chatList.Count; i++)
                {
                    ModChatItem chatItem = chatList[i];

                    // If two settings share a site id, the first one in the list is used.
                    var setting = list.FirstOrDefault(x => x.SiteId == chatItem.AppID);
                    if (setting == null)
                    {
                        continue;
                    }

                    if (setting.VReplyTimeoutSetting.WaitingSeconds <= 0)
                    {
                        continue;
                    }

                    // System, retracted and Root messages, and those with the system operator
                    // name, are skipped so they neither start nor reset the wait.
                    // A retracted message is one marked IsCheHui; the system form message (FormSystem)
                    // is the one EnumMsgSource holds for the root source.
                    Expression<Func<ModChatMsgItem, bool>> predMsg64 = x => x.MsgSource != EnumMsgSource.System;
                    predMsg64 = predMsg64
                        .And(x => !x.IsCheHui)
                        .And(x => x.MsgSource != EnumMsgSource.FormSystem)
                        .And(x => x.MsgOperator != "系统");

                    var lastMsg = chatItem.MsgList.GetLastOrDefaultItem(predMsg64);
                    if (lastMsg == null)
                    {
                        continue;
                    }

                    // A last counted message from an agent means the visitor is not waiting, so
                    // the chat is skipped.
                    if (lastMsg.MsgSource != EnumMsgSource.Visitor && lastMsg.MsgSource != EnumMsgSource.LeaveTelephone)
                    {
                        continue;
                    }

                    /* 到时间 */
                    DateTime stamp = lastMsg.ClientSideTime;

                    // Example: with WaitingSeconds 60 and a message stamped 10:00:00, the chat is
                    // skipped until DateTime.Now reaches 10:01:00.
                    if (stamp.AddSeconds(setting.VReplyTimeoutSetting.WaitingSeconds) > DateTime.Now)
                    {
                        continue;
                    }

                    /* 游客在访客等待回复超时之后有继续说话 发话之后即刻恢复计时 */
                    
                    //自动触发访客等待回复超时的客服回复索引ID

                    if (chatItem.ServiceLastSendTime >= stamp)
                    {
                        // An agent send at or after the visitor's message counts as an answer, so
                        // no alert is raised.
                        continue;
                    }
                    else if (chatItem.LastGuestsWaitTimeoutAutoReply_VisitorMsgId == lastMsg.MsgID)
                    {
                        // An auto-reply was already triggered for this same visitor message. A
                        // newer visitor message has a different MsgID and makes the chat eligible
                        // again.
                        continue;
                    }

                    // Shielded visitors, looked up by VisitorID, get no alert on this tick but are
                    // checked again on later ticks.
                    bool isShield = AsApplication.ShieldChatList.ContainsKey(chatItem.SwtVisitorInfo.VisitorID);
                    if (isShield)
                    {
                        //继续计时但是不提示
                        continue;
                    }

                    /* 窗体无法置前推送提示 还是需要顶置 不然对一些企业来说还是没有用 */
                    {
                        // The sound and the window display are each controlled by their own
                        // setting flag being positive.
                        if (setting.VReplyTimeoutSetting.PlayReminderSound > 0)
                        {
                            AudioPlayerUtil.Play(setting.Remind_GuestMsg_Sound);
                        }

                        if (setting.VReplyTimeoutSetting.AutoDisplayWindow > 0)
                        {
                            bool isTopmost = _frmMain.TopMost;

                            // The form is only brought up when it is not already topmost.
                            if (!isTopmost)
                            {
                                _frmMain.ShowForm();
                            }
                        }

                        _frmMain.ExecuteJavascript("VReply_Timeout_OnTimeout();");
                        // Returning after the first alert means at most one chat alerts per tick.
                        // The remaining chats are reached on later ticks.
                        return;
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // The error is recorded under this class's name.
                ErrorLog.AddErrorLog(ex, nameof(GuestsWaitReplyTimeoutAlertTask));
            }
        }
    }
}
