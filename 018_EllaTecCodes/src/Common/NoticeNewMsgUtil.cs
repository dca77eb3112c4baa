/*
 * Turns the notices gathered for one site into alerts on the main window. NoticeMsg reads each
 * notice category from Pool.AsApplication.NoticeMsgList and joins a line for every category whose
 * balloon setting is on into one balloon text. It then runs a priority chain that alerts a single
 * category with sound, flashing or opening the window, marking that category's lists shown and the
 * others not shown through SetDisplayResult. A second stage alerts new chats and guest messages
 * again under site-specific rules, then auto-cancelled transfers. The private helpers each read
 * one group of settings from swtItem.SwtSettingInfo and drive AudioPlayerUtil and frmMain.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 对新听众消息的各种通知处理类
    /// </summary>
    public class NoticeNewMsgUtil
    {
        /// <summary>
        /// 对新消息的各种通知处理
        /// </summary>
        /// <param name="m_ParentWindow">主窗体的对象引用</param>
        /// <param name="swtItem">站点对象</param>
        public static void NoticeMsg(frmMain m_ParentWindow, Model.Mod.ModSwtPoolSyncItem swtItem)
        {
            // The whole pass sits in one try, so a failure anywhere is logged and not rethrown.
            // Work done before the failure stays done, such as a balloon already shown or lists
            // already marked.
            try
            {
                #region  获取数据

                //新消息的会话对方访客人员的昵称 格式化参数
                var strFormat4NickName = Guid.NewGuid().ToString("P");

                //待通知的消息 提示内容
                string NoticeNewMsgInfo = "";

                //新聊天访问===============================
                var noticeList相关 = Pool.AsApplication.NoticeMsgList.GetNoticeList(EnumSwtNoticeMsgType.NewChats);
                // Each category that qualifies appends one line ending in \r\n to
                // NoticeNewMsgInfo. For example, 2 new chats and 3 guest messages, with both
                // balloon settings on, give two lines in that order. If no category qualifies, the
                // text stays empty and no balloon appears.
                if (noticeList相关.Count > 0)
                {
                    if (swtItem.SwtSettingInfo.Remind_NewChat_ShowBalloon)
                    {
                        // This counts every new-chat notice in the list, not only those not yet
                        // marked. Which of them count as pending is decided by GetNoticeList.
                        NoticeNewMsgInfo += string.Format("有 {0} 个新访客发起了对话。\r\n", noticeList相关.Count);
                    }
                }

                //机器人转给我的对话===============================
                var noticeList相关目标机器人 = Pool.AsApplication.NoticeMsgList.GetNoticeList(EnumSwtNoticeMsgType.NewRobotToMeChats);

                //机器人消息与提醒===============================
                var noticeList机器人 = Pool.AsApplication.NoticeMsgList.GetNoticeList(EnumSwtNoticeMsgType.NewRobotChats);
                // Robot messages add a balloon line only when their own balloon setting is on. The
                // list is still used below for the priority choice and the shown and not-shown
                // marks, whatever that setting is.
                if (noticeList机器人.Count > 0)
                {
                    if (swtItem.SwtSettingInfo.Remind_NewRobotChat_ShowBalloon)
                    {
                        NoticeNewMsgInfo += string.Format("有 {0} 个新机器人消息。\r\n", noticeList机器人.Count);
                    }
                }

                //============以下为有新消息===================================
                var newGuestMsgList = Pool.AsApplication.NoticeMsgList.GetNoticeList(EnumSwtNoticeMsgType.NewClientInfos);
                // The count and the balloon flag are tested together. With the flag off, guest
                // messages add no balloon line and no log entry, but they still take part in the
                // priority chain below.
                if (newGuestMsgList.Count > 0 && swtItem.SwtSettingInfo.Remind_GuestMsg_ShowBalloon)
                {
                    NoticeNewMsgInfo += string.Format("有 {0} 个访客消息。\r\n", newGuestMsgList.Count);

                    // The log entry starts with a header that states the message count. Each
                    // message is then appended as one angle-bracketed record.
                    StringBuilder strErrorLog = new StringBuilder(string.Format("有 {0} 个访客消息未提醒。未提醒原因:消息已读或检测间隔过长(超过站点限制时间)", newGuestMsgList.Count, strFormat4NickName));

                    foreach (var noticeItem in newGuestMsgList)
                    {
                        // Each record begins with the GUID tag for this pass, then session,
                        // message ID, creation time and event description. The same tag appears in
                        // the "sound played" log of NoticeMsg_OpenWindow_ForGuestMsg, so the two
                        // entries of one pass can be matched.
                        strErrorLog.AppendFormat("<{0} {1} {2} {3} {4}>", strFormat4NickName, noticeItem.SessionID, noticeItem.MsgId, noticeItem.CreateTime.ToString(), noticeItem.EventDescription);
                    }

                    // The entry is written to the new-message channel of CustomLog, once per pass
                    // in which guest-message balloons are enabled and messages exist.
                    CustomLog.AddLog(CustomLog.LogChannel.新消息通知, strErrorLog.ToString());
                }

                //待接进请求===============================
                var noticeList待接进 = Pool.AsApplication.NoticeMsgList.GetNoticeList(EnumSwtNoticeMsgType.NewTransfers);
                // Transfers and new invitations (the NewooChats list below) both check
                // Remind_Transfer_ShowBalloon. They show or hide their balloon lines together.
                if (noticeList待接进.Count > 0 && swtItem.SwtSettingInfo.Remind_Transfer_ShowBalloon)
                {
                    NoticeNewMsgInfo += string.Format("有 {0} 个访客发来聊天访问请求。\r\n", noticeList待接进.Count);
                }

                //新约访 ===============================
                var noticeList新约访 = Pool.AsApplication.NoticeMsgList.GetNoticeList(EnumSwtNoticeMsgType.NewooChats);
                if (noticeList新约访.Count > 0 && swtItem.SwtSettingInfo.Remind_Transfer_ShowBalloon)
                {
                    NoticeNewMsgInfo += string.Format("有 {0} 个访客发来邀请聊天请求。\r\n", noticeList新约访.Count);
                }

                //访客在线===============================
                var noticeList访客在线 = Pool.AsApplication.NoticeMsgList.GetNoticeList(EnumSwtNoticeMsgType.NewVisitors);
                // Visitor-online notices add a line only under Remind_NewVisitor_ShowBalloon.
                if (noticeList访客在线.Count > 0 && swtItem.SwtSettingInfo.Remind_NewVisitor_ShowBalloon)
                {
                    NoticeNewMsgInfo += string.Format("有 {0} 个访客已经进入。\r\n", noticeList访客在线.Count);
                }

                //发起对话===============================
                var noticeListPrvNoticeList = Pool.AsApplication.NoticeMsgList.GetNoticeList(EnumSwtNoticeMsgType.GuestLeaveContact);
                // GuestLeaveContact notices are split by IsRobot into a human list and a robot
                // list. Each list has its own balloon setting, sound and marking.
                var noticeListPrvNoticeList相关 = noticeListPrvNoticeList.Where(x => x.IsRobot == false).ToList();
                // The human part uses the guestmsg_contact settings. The robot part uses the
                // guestmsg_contact_robot settings.
                if (noticeListPrvNoticeList相关.Count > 0 && swtItem.SwtSettingInfo.guestmsg_contact_ShowBalloon)
                {
                    NoticeNewMsgInfo += string.Format("有 {0} 个访客发起对话。\r\n", noticeListPrvNoticeList相关.Count);
                }
                var noticeListPrvNoticeList机器人相关 = noticeListPrvNoticeList.Where(x => x.IsRobot == true).ToList();
                if (noticeListPrvNoticeList机器人相关.Count > 0 && swtItem.SwtSettingInfo.guestmsg_contact_robot_ShowBalloon)
                {
                    NoticeNewMsgInfo += string.Format("有 {0} 个访客呼叫机器人。\r\n", noticeListPrvNoticeList机器人相关.Count);
                }

                //自动取消对话===============================
                var noticeList自动取消对话 = Pool.AsApplication.NoticeMsgList.GetNoticeList(EnumSwtNoticeMsgType.AutoTimeoutTransfers);

                // The balloon is shown at most once per pass, with all the lines collected above.
                // Its timeout comes from Remind_ShowBalloon_Tip_Timeout.
                if (BelnoRix.IsNotEmpty(NoticeNewMsgInfo))
                {
                    // The balloon is raised through the main window's ShowBalloonTipDelegate,
                    // which receives the timeout and the joined text.
                    m_ParentWindow.ShowBalloonTipDelegate(swtItem.SwtSettingInfo.Remind_ShowBalloon_Tip_Timeout, NoticeNewMsgInfo);
                }

                #endregion

                #region 优先处理访客咨询机器人消息类型
                // Priority order: GuestLeaveContact, then new chats plus robot-to-me chats, then
                // robot messages, then invitations plus transfers, then guest messages, then
                // visitors. Only the first branch whose condition holds runs. For example, 1 robot
                // message and 2 guest messages take the robot branch, and the guest messages are
                // marked not shown.
                if (noticeListPrvNoticeList.Count > 0)
                {
                    // In this top branch the human and robot parts can both alert in the same
                    // pass, human first. Unlike the later branches, this branch marks no other
                    // category as not shown.
                    if (noticeListPrvNoticeList相关.Count > 0)
                    {
                        //播放声音 ====  自动打开窗口  ======
                        NoticeMsg_OpenWindow(m_ParentWindow, swtItem);

                        // Only the human sublist is marked, so robot GuestLeaveContact notices are
                        // untouched unless the next block handles them.
                        Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeListPrvNoticeList相关, true, DateTime.Now, "提示类型通知");
                    }
                    if (noticeListPrvNoticeList机器人相关.Count > 0)
                    {
                        //访客呼叫机器人 === 播放提示音 === 自动打开窗口
                        NoticeMsg_Robot_Other2(m_ParentWindow, swtItem);

                        Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeListPrvNoticeList机器人相关, true, DateTime.Now, "提示类型通知");
                    }
                }
                else if (noticeList相关.Count + noticeList相关目标机器人.Count > 0)
                {
                    //----------------已处理过提示并设置过提示次数，再次设置为已经提示过-------
                    NoticeMsg_NewChat_NewRobotChat_NewRobotToMe(noticeList相关.Count, noticeList相关目标机器人.Count, m_ParentWindow, swtItem);
                    // New chats and robot-to-me chats are marked shown together, since one alert
                    // covered both.
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关, true, DateTime.Now, "提示类型通知");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关目标机器人, true, DateTime.Now, "提示类型通知");

                    //设置未提示 本次为弱提示
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList机器人, false, DateTime.Now, "新机器人消息通知 比新人工消息 弱消息");
                    // Every lower-priority category is marked not shown, with a reason text for
                    // this pass. That includes robot messages, guest messages, transfers,
                    // invitations and visitors.
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(newGuestMsgList, false, DateTime.Now, "新机器人消息通知 比新人工消息 弱消息");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList待接进, false, DateTime.Now, "新机器人消息通知 比新人工消息 弱消息");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList新约访, false, DateTime.Now, "新机器人消息通知 比新人工消息 弱消息");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList访客在线, false, DateTime.Now, "新机器人消息通知 比新人工消息 弱消息");
                }
                else if (noticeList机器人.Count > 0)
                {
                    //机器人回复或即将转人工 === 播放提示音 === 闪烁任务栏 == 不自动打开
                    NoticeMsg_NewRobot(m_ParentWindow, swtItem);

                    // Robot messages are marked shown after their alert. Human chats and all lower
                    // categories are then marked not shown with their own reason text.
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList机器人, true, DateTime.Now, "提示类型通知");

                    //设置未提示 本次为弱提示
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关, false, DateTime.Now, "新机器人消息通知 新人工消息设置过为已弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关目标机器人, false, DateTime.Now, "新机器人消息通知 新人工消息设置过为已弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(newGuestMsgList, false, DateTime.Now, "新机器人消息通知 新人工消息设置过为已弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList待接进, false, DateTime.Now, "新机器人消息通知 新人工消息设置过为已弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList新约访, false, DateTime.Now, "新机器人消息通知 新人工消息设置过为已弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList访客在线, false, DateTime.Now, "新机器人消息通知 新人工消息设置过为已弱化");
                }
                else if (noticeList新约访.Count + noticeList待接进.Count > 0)
                {
                    //有 新约访问 === 闪烁显示任务栏 === 播放声音 === 自动打开窗口  ======
                    NoticeMsg_OpenWindow_ForMatchChat(m_ParentWindow, swtItem);
                    // Invitations and transfers share one alert, so both lists are marked shown
                    // together.
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList新约访, true, DateTime.Now, "提示类型通知");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList待接进, true, DateTime.Now, "提示类型通知");

                    // All other categories except GuestLeaveContact and auto-cancel are marked not
                    // shown here. That includes the higher-priority new-chat and robot lists,
                    // which are empty in this branch.
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关, false, DateTime.Now, "新匹配机器人消息 - 新人工消息通知已弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关目标机器人, false, DateTime.Now, "新匹配机器人消息 - 新人工消息通知已弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList机器人, false, DateTime.Now, "新匹配机器人消息 - 新人工消息通知已弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(newGuestMsgList, false, DateTime.Now, "新匹配机器人消息 - 新人工消息通知已弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList访客在线, false, DateTime.Now, "新匹配机器人消息 - 新人工消息通知已弱化");
                }
                else if (newGuestMsgList.Count > 0)
                {
                    //有 新访客消息 === 闪烁显示任务栏 === 播放声音 === 自动打开窗口  ======
                    NoticeMsg_OpenWindow_ForGuestMsg(m_ParentWindow, swtItem, strFormat4NickName);
                    // Guest messages reach this branch only when every higher category is empty.
                    // The tag is passed on so the sound log can be matched with the earlier
                    // message log.
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(newGuestMsgList, true, DateTime.Now, "提示类型通知");

                    // Each other category is marked not shown, but visitors are the only one that
                    // can be non-empty when this branch runs.
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关, false, DateTime.Now, "有新访客消息 比新访客消息弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关目标机器人, false, DateTime.Now, "有新访客消息 比新访客消息弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList机器人, false, DateTime.Now, "有新访客消息 比新访客消息弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList待接进, false, DateTime.Now, "有新访客消息 比新访客消息弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList新约访, false, DateTime.Now, "有新访客消息 比新访客消息弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList访客在线, false, DateTime.Now, "有新访客消息 比新访客消息弱化");
                }
                else if (noticeList访客在线.Count > 0)
                {
                    //有 新访客上线消息 === 闪烁任务栏 == 播放声音 ====   自动打开窗口  ======
                    NoticeMsg_NewVisitor(m_ParentWindow, swtItem);
                    // Visitors alert only when every other category in the chain is empty. The
                    // remaining lists are then marked not shown.
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList访客在线, true, DateTime.Now, "提示类型通知");

                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关, false, DateTime.Now, "有新访客上线消息 比新访客上线消息弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关目标机器人, false, DateTime.Now, "有新访客上线消息 比新访客上线消息弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList机器人, false, DateTime.Now, "有新访客上线消息 比新访客上线消息弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(newGuestMsgList, false, DateTime.Now, "有新访客上线消息 比新访客上线消息弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList待接进, false, DateTime.Now, "有新访客上线消息 比新访客上线消息弱化");
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList新约访, false, DateTime.Now, "有新访客上线消息 比新访客上线消息弱化");
                }
                #endregion
                #region 处理 正常级呼叫提示消息类型
                // This stage runs after the priority chain whichever branch was taken. The same
                // notices can therefore alert twice in one pass: once in the chain and once here.
                if (swtItem.SiteId == "HR2NO153928391" || swtItem.SiteId == "HJ7JM575128966")
                {
                    //这些站点所有消息都通知
                    if (noticeList相关.Count > 0)
                    {
                        // The robot-to-me count is passed as well, but new chats are known to be
                        // present here. The new-chat sound is therefore the one chosen.
                        NoticeMsg_NewChat_NewRobotChat_NewRobotToMe(noticeList相关.Count, noticeList相关目标机器人.Count, m_ParentWindow, swtItem);
                        // For the two listed sites, new chats and guest messages each get their
                        // own alert whenever present, and each list is then marked shown.
                        Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关, true, DateTime.Now, "提示类型通知");
                    }

                    if (newGuestMsgList.Count > 0)
                    {
                        // For these sites, guest messages alert independently of new chats, even
                        // when the chain already alerted them in the guest-message branch.
                        NoticeMsg_OpenWindow_ForGuestMsg(m_ParentWindow, swtItem, strFormat4NickName);
                        Pool.AsApplication.NoticeMsgList.SetDisplayResult(newGuestMsgList, true, DateTime.Now, "提示类型通知");
                    }
                }
                else
                {
                    // The condition is true when either count is positive, but the helper alerts
                    // only when both are. For example, 2 new chats and 0 guest messages give no
                    // alert here, yet the 2 chats are still marked shown.
                    if (noticeList相关.Count + newGuestMsgList.Count > 0)
                    {
                        // When both kinds are present, a single alert uses the guest-message
                        // settings.
                        NoticeMsg_OpenWindow_ForMatchChatOrGuestMsg(noticeList相关.Count, newGuestMsgList.Count, m_ParentWindow, swtItem, strFormat4NickName);
                        Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList相关, true, DateTime.Now, "提示类型通知");
                        Pool.AsApplication.NoticeMsgList.SetDisplayResult(newGuestMsgList, true, DateTime.Now, "提示类型通知");
                    }
                }

                // Auto-cancelled transfers are handled last and outside the priority chain. They
                // alert by sound whatever else happened in this pass.
                if (noticeList自动取消对话.Count > 0)
                {
                    // Only a sound is played, using the transfer settings, followed by marking the
                    // list shown.
                    NoticeMsg_AutoRemoveTransfers(m_ParentWindow, swtItem);
                    Pool.AsApplication.NoticeMsgList.SetDisplayResult(noticeList自动取消对话, true, DateTime.Now, "提示类型通知");
                }

                #endregion

            }
            catch (Exception ex)
            {
                // The error is logged with a fixed label and execution returns to the caller.
                // Nothing marks the remaining lists in this case.
                Common.ErrorLog.AddErrorLog(ex, "新消息通知-通用-异常");
            }
        }

        #region 通知消息推荐实现

        /// <summary>
        /// 访客发起对话提醒
        /// </summary>
        /// <param name="m_ParentWindow">主窗体的对象引用</param>
        /// <param name="swtItem">站点对象</param>
        private static void NoticeMsg_OpenWindow(frmMain m_ParentWindow, Model.Mod.ModSwtPoolSyncItem swtItem)
        {
            //播放声音提示
            if (swtItem.SwtSettingInfo.guestmsg_contact_PlaySound)
            {
                // A sound plays only when the play setting is on and BelnoRix.IsNotEmpty accepts
                // the configured sound. Otherwise auto-open can still run on its own.
                if (BelnoRix.IsNotEmpty(swtItem.SwtSettingInfo.guestmsg_contact_Sound))
                {
                    AudioPlayerUtil.Play(swtItem.SwtSettingInfo.guestmsg_contact_Sound);
                }
            }
            //自动打开窗口
            if (swtItem.SwtSettingInfo.guestmsg_contact_AutoOpen)
            {
                // Auto-open depends only on its own setting, independent of whether a sound
                // played. This helper never flashes the tray or taskbar.
                m_ParentWindow.ShowForm();
            }
        }

        /// <summary>
        /// 新机器人来访提醒
        /// </summary>
        /// <param name="m_ParentWindow"></param>
        /// <param name="swtItem"></param>
        private static void NoticeMsg_NewRobot(frmMain m_ParentWindow, Model.Mod.ModSwtPoolSyncItem swtItem)
        {
            //播放声音提示
            if (BelnoRix.IsNotEmpty(swtItem.SwtSettingInfo.Remind_NewRobotChat_Sound))
            {
                // The same two checks as in the other sound helpers apply, in reverse order. A
                // sound needs both a non-empty sound setting and the play flag.
                if (swtItem.SwtSettingInfo.Remind_NewRobotChat_PlaySound)
                {
                    AudioPlayerUtil.Play(swtItem.SwtSettingInfo.Remind_NewRobotChat_Sound);
                }
            }
            //启动任务栏闪烁
            if (swtItem.SwtSettingInfo.Remind_NewRobotChat_NotifyIconFlash)
            {
                // Tray-icon flashing and window flashing are separate settings, so none, one or
                // both can start. This helper never auto-opens the window.
                m_ParentWindow.StartNiTrayFlashDelegate();
            }
            if (swtItem.SwtSettingInfo.Remind_NewRobotChat_BarFlash)
            {
                m_ParentWindow.StartFlashWindow();
            }
        }

        /// <summary>
        /// 自动取消过期待接进请求
        /// </summary>
        /// <param name="m_ParentWindow">主窗体的对象引用</param>
        /// <param name="swtItem">站点对象</param>
        private static void NoticeMsg_AutoRemoveTransfers(frmMain m_ParentWindow, Model.Mod.ModSwtPoolSyncItem swtItem)
        {
            //播放声音提示
            if (swtItem.SwtSettingInfo.Remind_Transfer_PlaySound)
            {
                // Unlike NoticeMsg_OpenWindow, no emptiness check is made on the sound here before
                // calling Play.
                AudioPlayerUtil.Play(swtItem.SwtSettingInfo.Remind_Transfer_Sound);
            }
        }

        /// <summary>
        /// One alert for new chats and chats a robot handed over. The sound is picked by count: (1,
        /// 3) plays Remind_NewChat_Sound, (0, 3) plays Remind_NewRobotToMeChat_Sound, and (0, 0)
        /// plays nothing. Flashing and auto-open always follow the Remind_NewChat settings,
        /// whichever count triggered the call.
        /// </summary>
        private static void NoticeMsg_NewChat_NewRobotChat_NewRobotToMe(int NewChatCount, int NewRobotToMeCount, frmMain m_ParentWindow, Model.Mod.ModSwtPoolSyncItem swtItem)
        {
            //播放声音提示
            if (swtItem.SwtSettingInfo.Remind_NewChat_PlaySound)
            {
                // New chats win over robot-to-me chats, so only one sound plays even when both
                // counts are positive.
                if (NewChatCount > 0)
                {
                    AudioPlayerUtil.Play(swtItem.SwtSettingInfo.Remind_NewChat_Sound);
                }
                else if (NewRobotToMeCount > 0)
                {
                    AudioPlayerUtil.Play(swtItem.SwtSettingInfo.Remind_NewRobotToMeChat_Sound);
                }
            }
            //启动任务栏闪烁
            if (swtItem.SwtSettingInfo.Remind_NewChat_NotifyIconFlash)
            {
                // These steps do not depend on the counts, so they run even when both counts are
                // zero.
                m_ParentWindow.StartNiTrayFlashDelegate();
            }
            if (swtItem.SwtSettingInfo.Remind_NewChat_BarFlash)
            {
                m_ParentWindow.StartFlashWindow();
            }
            //自动打开窗口
            if (swtItem.SwtSettingInfo.Remind_NewChat_AutoOpen)
            {
                m_ParentWindow.ShowForm();
            }
        }

        /// <summary>
        /// 新约访及待接进请求提醒
        /// </summary>
        /// <param name="m_ParentWindow"></param>
        /// <param name="swtItem"></param>
        private static void NoticeMsg_OpenWindow_ForMatchChat(frmMain m_ParentWindow, Model.Mod.ModSwtPoolSyncItem swtItem)
        {
            //播放声音提示
            if (swtItem.SwtSettingInfo.Remind_Transfer_PlaySound)
            {
                // Invitations and transfers share the Remind_Transfer settings. The same sound is
                // also used for auto-cancelled transfers.
                AudioPlayerUtil.Play(swtItem.SwtSettingInfo.Remind_Transfer_Sound);
            }
            //启动任务栏闪烁
            if (swtItem.SwtSettingInfo.Remind_Transfer_NotifyIconFlash)
            {
                m_ParentWindow.StartNiTrayFlashDelegate();
            }
            if (swtItem.SwtSettingInfo.Remind_Transfer_BarFlash)
            {
                m_ParentWindow.StartFlashWindow();
            }
            //自动打开窗口
            if (swtItem.SwtSettingInfo.Remind_Transfer_AutoOpen)
            {
                // Auto-open comes after sound and flashing, each step controlled by its own
                // transfer setting.
                m_ParentWindow.ShowForm();
            }
        }

        /// <summary>
        /// 访客呼叫机器人 === 播放声音 ==== 自动打开窗口  ======
        /// </summary>
        /// <param name="m_ParentWindow"></param>
        /// <param name="swtItem"></param>
        private static void NoticeMsg_Robot_Other2(frmMain m_ParentWindow, Model.Mod.ModSwtPoolSyncItem swtItem)
        {
            //播放声音提示
            if (swtItem.SwtSettingInfo.guestmsg_contact_robot_PlaySound)
            {
                // The robot-contact alert mirrors NoticeMsg_OpenWindow but reads the
                // guestmsg_contact_robot settings. It has no flashing.
                if (BelnoRix.IsNotEmpty(swtItem.SwtSettingInfo.guestmsg_contact_robot_Sound))
                {
                    AudioPlayerUtil.Play(swtItem.SwtSettingInfo.guestmsg_contact_robot_Sound);
                }
            }
            //自动打开窗口
            if (swtItem.SwtSettingInfo.guestmsg_contact_robot_AutoOpen)
            {
                m_ParentWindow.ShowForm();
            }
        }

        /// <summary>
        /// A gate for the combined case in the second stage: it alerts only when both counts are
        /// positive. For example, (3, 1) alerts and (3, 0) returns at once.
        /// </summary>
        private static void NoticeMsg_OpenWindow_ForMatchChatOrGuestMsg(int MatchChatCount, int GuestMsgCount, frmMain m_ParentWindow, Model.Mod.ModSwtPoolSyncItem swtItem, string strFormat4NickName)
        {
            // A zero or negative count for either kind ends the method with no alert.
            if (MatchChatCount <= 0 || GuestMsgCount <= 0)
            {
                return;
            }

            //同时有新开始对话的请求和访客消息，采用 访客消息的设置
            NoticeMsg_OpenWindow_ForGuestMsg(m_ParentWindow, swtItem, strFormat4NickName);
        }

        /// <summary>
        /// 新访客上线提醒
        /// </summary>
        /// <param name="m_ParentWindow"></param>
        /// <param name="swtItem"></param>
        private static void NoticeMsg_NewVisitor(frmMain m_ParentWindow, Model.Mod.ModSwtPoolSyncItem swtItem)
        {
            //播放声音提示
            if (swtItem.SwtSettingInfo.Remind_NewVisitor_PlaySound)
            {
                // Visitor alerts read only the Remind_NewVisitor settings, each step on or off
                // independently.
                AudioPlayerUtil.Play(swtItem.SwtSettingInfo.Remind_NewVisitor_Sound);
            }
            //启动任务栏闪烁
            if (swtItem.SwtSettingInfo.Remind_NewVisitor_NotifyIconFlash)
            {
                m_ParentWindow.StartNiTrayFlashDelegate();
            }
            if (swtItem.SwtSettingInfo.Remind_NewVisitor_BarFlash)
            {
                m_ParentWindow.StartFlashWindow();
            }
            //自动打开窗口
            if (swtItem.SwtSettingInfo.Remind_NewVisitor_AutoOpen)
            {
                m_ParentWindow.ShowForm();
            }
        }

        /// <summary>
        /// 新访客消息提醒
        /// </summary>
        /// <param name="m_ParentWindow"></param>
        /// <param name="swtItem"></param>
        /// <param name="strFormat4NickName"></param>
        private static void NoticeMsg_OpenWindow_ForGuestMsg(frmMain m_ParentWindow, Model.Mod.ModSwtPoolSyncItem swtItem, string strFormat4NickName)
        {
            //播放声音提示
            if (swtItem.SwtSettingInfo.Remind_GuestMsg_PlaySound)
            {
                // The guest-message sound is played and then logged with the pass tag. No log is
                // written when the sound setting is off.
                AudioPlayerUtil.Play(swtItem.SwtSettingInfo.Remind_GuestMsg_Sound);
                // This entry shares its tag with the guest-message record log written in
                // NoticeMsg, when that log was made in the same pass.
                CustomLog.AddLog(CustomLog.LogChannel.新消息通知, "访客消息提示音已播放 " + strFormat4NickName);
            }
            //启动任务栏闪烁
            if (swtItem.SwtSettingInfo.Remind_GuestMsg_NotifyIconFlash)
            {
                // Guest messages have their own tray and window flash settings, separate from the
                // other categories.
                m_ParentWindow.StartNiTrayFlashDelegate();
            }
            if (swtItem.SwtSettingInfo.Remind_GuestMsg_BarFlash)
            {
                m_ParentWindow.StartFlashWindow();
            }
            //自动打开窗口
            if (swtItem.SwtSettingInfo.Remind_GuestMsg_AutoOpen)
            {
                // Auto-open for guest messages follows Remind_GuestMsg_AutoOpen. The combined
                // helper above reaches here too, so that case also follows it.
                m_ParentWindow.ShowForm();
            }
        }


        #endregion
    }
}
