/*
 * Runs the client's background housekeeping loop, which wakes every three seconds until IsStart
 * turns false. Each pass compares timestamps and busy flags in SystemPara against the current time
 * to decide which periodic jobs are due, and hands most of them to the thread pool so the loop
 * itself is not held up. After the scheduled jobs it inspects the login state of every pooled
 * account and reports failures to the UI and the watcher. It then switches agent state on idle
 * time, returns waiting chats after a set time, and prunes or re-renders chats in the session
 * list. Any exception in a pass is logged and the loop carries on with the next pass.
 */
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Dapper;
using System.Data;
using System.Windows.Forms;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        /// <summary>
        /// Loops forever on the thread that calls it, so it must be started on its own thread. The
        /// only way out is IsStart turning false, which is checked three seconds after the previous
        /// pass has finished.
        /// </summary>
        private static void Tick()
        {
            // Counts passes, but stops at 10. The only reader is the leaving-message check, which
            // uses tickCount < 1 to force a fetch on the very first pass.
            int tickCount = 0;
            while (true)
            {
                // The sleep comes before the work, so the first pass runs three seconds after
                // start, and a long pass pushes the next one back.
                Thread.Sleep(3000);
                try
                {
                    // IsStart is read once per pass. If it turns false partway through a pass, the
                    // rest of that pass still runs, and the loop exits at the start of the next
                    // one.
                    if (!IsStart)
                    {
                        return;
                    }
                    // Saves action data inline on this thread about once a minute. The time is
                    // reset before the save, so a save that throws is still not retried until the
                    // next minute.
                    if (SystemPara.Save_Local_ActionTime.AddMinutes(1) < DateTime.Now)
                    {
                        SystemPara.Save_Local_ActionTime = DateTime.Now;
                        ActionDataInfoUtil.SaveActionData();
                    }
                    // A one-shot trigger: the time is set to DateTime.MaxValue before the work is
                    // queued, so the comparison stays false until other code sets a real time
                    // again.
                    if (SystemPara.Account_InsertActionTime < DateTime.Now)
                    {
                        SystemPara.Account_InsertActionTime = DateTime.MaxValue;
                        ThreadPool.QueueUserWorkItem(new WaitCallback(ActionDataInfoUtil.SaveLocalActionDataService), "");
                    }
                    // SystemSettingInfo is checked for null only here. The auto-away,
                    // auto-off-shelves and session-filter blocks further down read it without this
                    // guard.
                    if (AsApplication.SystemSettingInfo != null)
                    {
                        //获取系统配置信息
                        if (SystemPara.SystemSetting_LastGetTime < DateTime.Now && !SystemPara.IsSystemSettingGeting)
                        {
                            // The existing comment after this line explains why the flag is set
                            // and then cleared. The net effect is that the flag is always false
                            // when the version check below tests it.
                            SystemPara.IsSystemSettingGeting = true;
                            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(SyncSystemSetting), "");
                            // the flag the sync would clear at its end (ruling 2): cleared here so the version check below runs
                            SystemPara.IsSystemSettingGeting = false;
                        }
                        //检查是否需要更新包数据
                        if (!SystemPara.IsSystemSettingGeting && SystemPara.SystemSetting_LastGetTime != DateTime.MaxValue && SystemPara.LastCheckServiceVerTime.AddMinutes(30) < DateTime.Now)
                        {
                            // The timestamp is updated before the work is queued, so a slow or
                            // failing version check cannot be queued twice within 30 minutes.
                            SystemPara.LastCheckServiceVerTime = DateTime.Now;
                            ThreadPool.QueueUserWorkItem(new WaitCallback(VersionUpdateUtil.VerifyServiceVersion), "");
                        }
                    }
                    // Runs every 10 minutes, and also on the first pass because tickCount starts
                    // at 0. Unlike most blocks here, there is no busy flag, so a slow fetch can
                    // overlap the next one.
                    if (SystemPara.GetServiceLeavingMessageTime.AddMinutes(10) < DateTime.Now || tickCount < 1)
                    {
                        SystemPara.GetServiceLeavingMessageTime = DateTime.Now;
                        ThreadPool.QueueUserWorkItem(new WaitCallback(GetLeavingMessageTick), "");
                    }
                    // The refresh interval comes from PeldetraManager.baiduNMDataRefreshTime rather
                    // than a constant. The flag blocks re-entry until the refresh clears it.
                    if (SystemPara.NMAM_last_sync_auth_time.AddMinutes(PeldetraManager.baiduNMDataRefreshTime) < DateTime.Now && !SystemPara.NMAM_is_sync_auth)
                    {
                        // Both the flag and the time are set before queueing. A second refresh
                        // therefore needs the interval to have passed and the flag to have been
                        // cleared.
                        SystemPara.NMAM_is_sync_auth = true;
                        SystemPara.NMAM_last_sync_auth_time = DateTime.Now;
                        ThreadPool.QueueUserWorkItem(new WaitCallback(DaoBdtgServer.BaiduNMDataRefresh), "");
                    }
                    // This block does not update SyncRobotKnowledgeBase_LastTime. Once that time
                    // is 30 minutes old, only the ING flag keeps the sync from being queued again
                    // on every pass.
                    if (SystemPara.SyncRobotKnowledgeBase_LastTime.AddMinutes(30) < DateTime.Now && !SystemPara.SyncRobotKnowledgeBase_ING)
                    {
                        SystemPara.SyncRobotKnowledgeBase_ING = true;
                        ThreadPool.QueueUserWorkItem(new WaitCallback(DaoRobot.GetServiceKnowledgeBase), "");
                    }
                    if (SystemPara.GetSessionChatTime.AddMinutes(2) < DateTime.Now && !SystemPara.IsgetSessionChat)
                    {
                        // Only the flag is set here. Nothing is queued and GetSessionChatTime is
                        // left unchanged.
                        SystemPara.IsgetSessionChat = true;
                    }
                    // This block runs every tick while the sign-in date differs from today. Its
                    // calls run on this thread, and the block itself never changes LoginTime.
                    // GetForbidByIPAddressOrUserNumber is recorded afterwards.
                    if (AsApplication.UserInfo.LoginTime.Date != DateTime.Now.Date)
                    {
                        // job stands nowhere: DaoSwtServer.GetForbidByIPAddressOrUserNumber(null);
                        //读取直接查看聊天记录权限是否允许
                        // job stands nowhere: DaoServiceCenter.GetConverenceType();
                        //得到广告管理的广告集合,从数据库读取
                        // job stands nowhere: DaoSwtServer.GetAdsManageTable();
                        //更新指定状态列表的数量
                        // job stands nowhere: DaoSwtPoolSync.UpdateStateListCountTable(AsApplication.UserInfo, DateTime.Now);
                        SystemPara.GetForbidByIPAddressOrUserNumber = DateTime.Now;
                    }
                    // Function data syncs at most hourly. The busy flag stops a second sync from
                    // being queued while one is still running.
                    if (SystemPara.SyncFunctionData_Time.AddMinutes(60) < DateTime.Now && !SystemPara.SyncFunctionData_ING)
                    {
                        SystemPara.SyncFunctionData_ING = true;
                        ThreadPool.QueueUserWorkItem(new WaitCallback(SyncFunctionData), "");
                    }
                    if (SystemPara.GetOperationStateCountTime.AddMinutes(20) < DateTime.Now && !SystemPara.IsGetOperationStateCountIng)
                    {
                        SystemPara.IsGetOperationStateCountIng = true;
                        // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(GetOperationStateCount), "");
                        SystemPara.IsGetOperationStateCountIng = false;
                    }
                    if (SystemPara.AutoOpenConverenceTime.AddMinutes(20) < DateTime.Now && !SystemPara.AutoOpenConverenceIng)
                    {
                        SystemPara.AutoOpenConverenceIng = true;
                        // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(AutoOpenConverence), "");
                        SystemPara.AutoOpenConverenceIng = false;
                    }

                    // Only accounts flagged with M_IsLoginInitChat take part in the login report,
                    // the auto-away switch, the off-shelves return and the chat filtering below.
                    List<ModSwtPoolSyncItem> loginItems = AsApplication.SwtTaskList.GetListByWhere(x => x.M_IsLoginInitChat);
                    if (loginItems.Count > 0)
                    {
                        // These totals run across all login items. errorText is declared outside
                        // the loop, so text built for one item is still present when later items
                        // are handled, including in their notice logs and watcher messages.
                        int errorCount = 0;
                        int resultCount = 0;
                        string errorText = "";
                        foreach (ModSwtPoolSyncItem item in loginItems)
                        {
                            // resultCount counts items that have any login result text. It is
                            // later compared with the item total to build the 1/0 argument passed
                            // to the page scripts.
                            if (!string.IsNullOrEmpty(item.SwtLoginResult?.Result))
                            {
                                resultCount++;
                            }
                            // string.Concat turns a null Result into an empty string, so a missing
                            // login result never matches the error marker and never throws here.
                            if (string.Concat(item.SwtLoginResult?.Result).Contains(GetString(134140)))
                            {
                                errorCount++;
                                // Each matching item replaces errorText with its own trimmed
                                // result, so only the last matching item's result text is kept as
                                // the base message.
                                errorText = item.SwtLoginResult.Result.Trim();
                                // The form is shown at most once per item while the error
                                // persists, and only when it is hidden or minimised.
                                // M_IsErrorShown is reset when that item's result becomes empty,
                                // so a later failure shows it again.
                                if (!item.M_IsErrorShown && (!t3bHeYFp26.Visible || t3bHeYFp26.WindowState == FormWindowState.Minimized))
                                {
                                    item.M_IsErrorShown = true;
                                    t3bHeYFp26.ShowForm();
                                }
                            }
                            if (string.IsNullOrEmpty(item.SwtLoginResult?.Result))
                            {
                                item.M_IsErrorShown = false;
                            }
                            // Each of these checks appends a fixed phrase that includes the SiteId
                            // and UserID to errorText. Several markers in one result add several
                            // phrases.
                            if (string.Concat(item.SwtLoginResult?.Result).Contains(GetString(494584)))
                            {
                                errorText = string.Concat(new string[] { errorText, GetString(6442), item.SiteId, GetString(204826), item.UserID, GetString(494624) });
                            }
                            if (string.Concat(item.SwtLoginResult?.Result).Contains(GetString(135120)))
                            {
                                errorText = string.Concat(new string[] { errorText, GetString(6442), item.SiteId, GetString(204826), item.UserID, GetString(494650) });
                            }
                            if (string.Concat(item.SwtLoginResult?.Result).Contains(GetString(135154)))
                            {
                                errorText = string.Concat(new string[] { errorText, GetString(6442), item.SiteId, GetString(204826), item.UserID, GetString(494688) });
                            }
                            if (string.Concat(item.SwtLoginResult?.Result).Contains(GetString(135190)))
                            {
                                errorText = string.Concat(new string[] { errorText, GetString(6442), item.SiteId, GetString(204826), item.UserID, GetString(494726) });
                            }
                            if (string.Concat(item.SwtLoginResult?.Result).Contains(GetString(161592)))
                            {
                                errorText = string.Concat(new string[] { errorText, GetString(6442), item.SiteId, GetString(204826), item.UserID, GetString(494784) });
                            }
                            if (errorText.Length > 0)
                            {
                                // A login-exception notice is added only when the item has none
                                // yet. An existing entry keeps its original Data and Time, even if
                                // the error text has changed since.
                                ModServiceCenterNoticeLog noticeLog = item.serviceCenterNoticeLogs.LastOrDefault(x => x.NoticeType == EnumServiceCenterNoticeType.AccountLoginException);
                                if (noticeLog == null)
                                {
                                    noticeLog = new ModServiceCenterNoticeLog();
                                    noticeLog.Title = GetString(135528);
                                    noticeLog.NoticeType = EnumServiceCenterNoticeType.AccountLoginException;
                                    noticeLog.Time = DateTime.Now;
                                    noticeLog.Data = errorText;
                                    item.serviceCenterNoticeLogs.Add(noticeLog);
                                }
                            }
                            // The watcher is told about every item that has a result, on every
                            // pass. The action is login_failure whenever errorText is non-empty,
                            // which can include text left over from an earlier item.
                            if (!string.IsNullOrEmpty(item.SwtLoginResult?.Result) && AsApplication.ellatecWatcherUtil != null)
                            {
                                JObject watcherJson = new JObject();
                                watcherJson.Add(GetString(134020), 1);
                                watcherJson.Add(GetString(135442), string.Concat(item.SwtLoginResult?.Result));
                                watcherJson.Add(GetString(135466), errorText);
                                watcherJson.Add(GetString(33236), GetString(494826));
                                AsApplication.ellatecWatcherUtil.SendMsgToWatcher(errorText.Length > 0 ? EllatecWatcherUtil.EnumAction.login_failure : EllatecWatcherUtil.EnumAction.login_success, watcherJson);
                            }
                            // job stands nowhere: if (IsAlarmAccount(item.SiteId) && !string.IsNullOrEmpty(item.SwtLoginResult?.Result))
                            // {
                            //     PlayAlarmSound();
                            // }
                        }
                        // Reached when every login item matched the error marker. With three items
                        // and three errors this branch runs, and the script gets 1 only if all
                        // three also had result text.
                        if (loginItems.Count == errorCount)
                        {
                            // isLoginErrorShown limits this branch to one show-and-script per
                            // episode. It is cleared only by the all-clear branch below.
                            if (!isLoginErrorShown)
                            {
                                isLoginErrorShown = true;
                                t3bHeYFp26.ShowForm();
                                t3bHeYFp26.ExecuteJavascript(string.Format(GetString(494850), loginItems.Count == resultCount ? 1 : 0, errorText.Replace(GetString(134476), GetString(103102))));
                            }
                        }
                        else if (errorText.Length > 0)
                        {
                            // In the partial-failure case the form is shown only once, but the log
                            // entry and the script below run on every pass while the error text
                            // persists, which is roughly every three seconds.
                            if (!isLoginErrorShown)
                            {
                                isLoginErrorShown = true;
                                t3bHeYFp26.ShowForm();
                            }
                            ErrorLog.AddLog(GetString(494926) + errorText);
                            t3bHeYFp26.ExecuteJavascript(string.Format(GetString(494946), loginItems.Count == resultCount ? 1 : 0, errorText));
                        }
                        else
                        {
                            // No error text at all clears the shown flag, so a later failure can
                            // show the form again, and the clearing script runs on every pass.
                            isLoginErrorShown = false;
                            t3bHeYFp26.ExecuteJavascript(GetString(495020));
                        }
                    }

                    //空闲时自动切换坐席状态
                    if (AsApplication.SystemSettingInfo.AutoAwayEnabled)
                    {
                        // The idle time is in seconds and the setting is in minutes. With
                        // AutoAwayMinutes = 5, the switch happens once the idle time passes 300
                        // seconds.
                        uint idleSeconds = GetIdleSeconds();
                        if (idleSeconds > AsApplication.SystemSettingInfo.AutoAwayMinutes * 60)
                        {
                            if (loginItems != null)
                            {
                                foreach (ModSwtPoolSyncItem item in loginItems)
                                {
                                    // Items already in state 1 are skipped. If SetOperatorState
                                    // returns false, the item is left unchanged and is tried again
                                    // on the next idle pass.
                                    if (item.M_LoginState == 1)
                                    {
                                        continue;
                                    }
                                    if (!DaoSwtServer.SetOperatorState(item, 1))
                                    {
                                        continue;
                                    }
                                    // The template message goes out only when the item has a
                                    // notice-info entry with the matching ID. Otherwise the state
                                    // change still happens, just without a message.
                                    ModServiceCenterNoticeInfoItem noticeInfo = item.ServiceCenterNoticeInfoList.GetItem(x => x.ID == GetString(253086));
                                    if (noticeInfo != null)
                                    {
                                        JObject msgJson = new JObject();
                                        msgJson.Add(GetString(253738), string.Format(GetString(495060), item.SiteId, item.UserID, AsApplication.SystemSettingInfo.AutoAwayMinutes));
                                        msgJson.Add(GetString(253796), GetString(36294));
                                        msgJson.Add(GetString(253832), DateTime.Now.ToString());
                                        DaoServiceCenter.SendTemplateMsg(item, GetString(253086), 1, msgJson.ToString(Formatting.None), "", "", "", null, false);
                                    }
                                    // The local state is updated only after the server call has
                                    // succeeded, so the client and server do not disagree about
                                    // the state.
                                    AsApplication.SwtTaskList.SetLoginState(item.SiteId, item.UserID, 1, true);
                                    // Two scripts are sent with the same state: the first carries
                                    // the SiteId as interfaceEventKey and a second argument, and
                                    // the second carries an empty value under a different key.
                                    JObject json = new JObject();
                                    json.Add("isSuccess", true);
                                    json.Add("interfaceEventKey", item.SiteId);
                                    json.Add("loginById", 1);
                                    t3bHeYFp26.ExecuteJavascript(GetString(495154) + json.ToString(Formatting.None) + GetString(5840), GetString(13342));
                                    json = new JObject();
                                    json.Add("isSuccess", true);
                                    json.Add(GetString(12008), "");
                                    json.Add("loginById", 1);
                                    t3bHeYFp26.ExecuteJavascript(GetString(495154) + json.ToString(Formatting.None) + GetString(5840));
                                }
                            }
                        }
                        else
                        {
                            if (loginItems != null)
                            {
                                foreach (ModSwtPoolSyncItem item in loginItems)
                                {
                                    // Only items in state 1 that have IsAutoSwitchState set are
                                    // moved back to state 3 once the user is active again. Items
                                    // in state 1 without that flag are left alone.
                                    if (item.M_LoginState != 1 || !item.IsAutoSwitchState)
                                    {
                                        continue;
                                    }
                                    if (!DaoSwtServer.SetOperatorState(item, 3))
                                    {
                                        continue;
                                    }
                                    // The last argument is false here, while the switch to state 1
                                    // passes true. The two calls are otherwise the same, and the
                                    // update happens only after the server accepts state 3.
                                    AsApplication.SwtTaskList.SetLoginState(item.SiteId, item.UserID, 3, false);
                                    JObject json = new JObject();
                                    json.Add("isSuccess", true);
                                    json.Add("interfaceEventKey", item.SiteId);
                                    json.Add("loginById", 3);
                                    t3bHeYFp26.ExecuteJavascript(GetString(495154) + json.ToString(Formatting.None) + GetString(5840), GetString(13342));
                                    json = new JObject();
                                    json.Add("isSuccess", true);
                                    json.Add(GetString(12008), "");
                                    json.Add("loginById", 3);
                                    t3bHeYFp26.ExecuteJavascript(GetString(495154) + json.ToString(Formatting.None) + GetString(5840));
                                }
                            }
                        }
                    }

                    if (AsApplication.SystemSettingInfo.AutoOffShelvesChat)
                    {
                        // This block has its own try, so a failure while returning chats is logged
                        // and the cache, session-filter and no-reply blocks still run in the same
                        // pass.
                        try
                        {
                            if (loginItems != null)
                            {
                                foreach (ModSwtPoolSyncItem swtItem in loginItems)
                                {
                                    if (swtItem.M_LoginState != 1 || !swtItem.IsAutoSwitchState)
                                    {
                                        continue;
                                    }
                                    // Worked example: M_LoginStateTime 10:00 with
                                    // AutoOffShelvesMinutes 15 passes this check from 10:15
                                    // onwards. Before then the item is skipped.
                                    if (!(swtItem.M_LoginStateTime.AddMinutes(AsApplication.SystemSettingInfo.AutoOffShelvesMinutes) < DateTime.Now))
                                    {
                                        continue;
                                    }
                                    // Only chats that belong to this site and user and are still
                                    // WaitResponse are gathered. Their SessionIDs are joined into
                                    // a single separated string for one server call.
                                    List<ModChatItem> waitChats = AsApplication.ChatList.GetList().Where(o => o.AppID == swtItem.SiteId && o.AppUserId == swtItem.UserID && o.Status == EnumChatState.WaitResponse).ToList();
                                    if (waitChats == null || waitChats.Count <= 0)
                                    {
                                        continue;
                                    }
                                    string rebackError;
                                    // A failed return is logged with the error text from the
                                    // server. Nothing is marked as done, so the same chats are
                                    // tried again on the next pass.
                                    if (!DaoSwtServer.SetRebackWaitInvite(swtItem, string.Join(GetString(6568), waitChats.Select(o => o.SessionID)), out rebackError))
                                    {
                                        ErrorLog.AddLog(GetString(495226) + rebackError);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, GetString(495282));
                        }
                    }

                    //清理不在会话列表中的缓存文件
                    if (SystemPara.ChatCacheCheckTime.AddMinutes(10) < DateTime.Now)
                    {
                        foreach (ModSwtPoolSyncItem item in loginItems)
                        {
                            try
                            {
                                // job stands nowhere: string cachePath = GetChatCachePath(item.SiteId);
                                string cachePath = null;
                                if (cachePath != null && Directory.Exists(cachePath))
                                {
                                    string[] files = Directory.GetFiles(cachePath);
                                    for (int i = 0; i < files.Length; i++)
                                    {
                                        string filePath = files[i];
                                        FileInfo fileInfo = new FileInfo(filePath);
                                        // A cached file is kept only if its name without the
                                        // extension matches a live session. For example, "abc.txt"
                                        // is looked up as session "abc".
                                        if (AsApplication.ChatList.GetChatItem(fileInfo.Name.Replace(fileInfo.Extension, "")) == null)
                                        {
                                            File.Delete(filePath);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.AddErrorLog(ex, GetString(495320));
                            }
                        }
                    }

                    // One snapshot of the chat list is used both for removing ended chats and for
                    // the filter pass. Chats removed in the first step remain in this snapshot for
                    // the second.
                    List<ModChatItem> chatList = AsApplication.ChatList.GetList();
                    if (loginItems != null && loginItems.Count > 0 && chatList != null && chatList.Count > 0)
                    {
                        //移除已结束的会话
                        if (AsApplication.SystemSettingInfo.RemoveEndedChatMinutes > 0)
                        {
                            // With RemoveEndedChatMinutes = 30, Terminated and ReVisit chats whose
                            // EndTime is more than 30 minutes old are removed. An EndTime of
                            // DateTime.MinValue means no end time is set, and those chats are
                            // kept.
                            List<string> sessionIds = chatList.Where(o => (o.Status == EnumChatState.Terminated || o.Status == EnumChatState.ReVisit) && o.EndTime != DateTime.MinValue && o.EndTime < DateTime.Now.AddMinutes(-AsApplication.SystemSettingInfo.RemoveEndedChatMinutes)).Select(o => o.SessionID).ToList();
                            if (sessionIds.Count > 0)
                            {
                                // The chats are removed from the list first and then from the page
                                // with one script. The short sleep gives the page time to handle
                                // the script before the next step.
                                AsApplication.ChatList.RemoveSessionBySessionids(sessionIds);
                                t3bHeYFp26.ExecuteJavascript(GetString(95518) + BelnoRix.ToListString<string>(sessionIds, GetString(95570)) + GetString(11890), GetString(5848));
                                Thread.Sleep(500);
                            }
                        }
                        // Filtering runs only when auto-hide is set to 1 and at least one filter
                        // is configured. That means any of the five time or count filters is
                        // positive, or the terminated max count is above zero.
                        if (AsApplication.SystemSettingInfo.IsAutoHideChat == 1 && (!(AsApplication.SystemSettingInfo.SessionFilter_VisitingTime <= 0 && AsApplication.SystemSettingInfo.SessionFilter_TerminatedTime <= 0 && AsApplication.SystemSettingInfo.SessionFilter_WaitingMaxCount <= 0 && AsApplication.SystemSettingInfo.SessionFilter_VisitingMaxCount <= 0 && AsApplication.SystemSettingInfo.SessionFilter_RobotingMaxCount <= 0) || AsApplication.SystemSettingInfo.SessionFilter_TerminatedMaxCount > 0))
                        {
                            try
                            {
                                List<ModChatItem> chatItems = chatList.Where(o => o.Status == EnumChatState.Terminated || o.Status == EnumChatState.Visiting).ToList();
                                if (chatItems != null && chatItems.Count > 0)
                                {
                                    foreach (ModChatItem chatItem in chatItems)
                                    {
                                        // The half-second pause is taken for every chat, so a pass
                                        // with 20 matching chats spends about 10 seconds here
                                        // before the loop can tick again.
                                        Thread.Sleep(500);
                                        // The lookup passes null to IsShowChat when no login item
                                        // matches. A chat that should not be shown is hidden on
                                        // the page and gets no further checks.
                                        if (!chatItem.IsShowChat(loginItems.Where(x => x.SiteId == chatItem.AppID && x.UserID == chatItem.AppUserId).FirstOrDefault(), true, false))
                                        {
                                            t3bHeYFp26.ExecuteJavascript(GetString(143206) + chatItem.SessionID + GetString(495358), GetString(5848));
                                            continue;
                                        }
                                        ModSwtPoolSyncItem swtItem = AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId);
                                        if (swtItem == null || !swtItem.M_IsLoginInitChat)
                                        {
                                            continue;
                                        }
                                        // The counts are taken over chatItems, which holds only
                                        // the Terminated and Visiting chats selected above, not
                                        // the whole chat list.
                                        int waitResponseCount = chatItems.Count(o => o.Status == EnumChatState.WaitResponse);
                                        int visitingCount = chatItems.Count(o => o.Status == EnumChatState.Visiting);
                                        int terminatedCount = chatItems.Count(o => o.Status == EnumChatState.Terminated);
                                        int robotReceptionCount = chatItems.Count(o => o.Status == EnumChatState.RobotReception);
                                        // A category triggers a re-render when its limit is
                                        // positive and its count is between 1 and the limit. With
                                        // VisitingMaxCount 5 and 3 visiting chats, the chat is
                                        // redrawn.
                                        if ((AsApplication.SystemSettingInfo.SessionFilter_WaitingMaxCount > 0 && waitResponseCount > 0 && AsApplication.SystemSettingInfo.SessionFilter_WaitingMaxCount >= waitResponseCount)
                                            || (AsApplication.SystemSettingInfo.SessionFilter_VisitingMaxCount > 0 && visitingCount > 0 && AsApplication.SystemSettingInfo.SessionFilter_VisitingMaxCount >= visitingCount)
                                            || (AsApplication.SystemSettingInfo.SessionFilter_TerminatedMaxCount > 0 && terminatedCount > 0 && AsApplication.SystemSettingInfo.SessionFilter_TerminatedMaxCount >= terminatedCount)
                                            || (AsApplication.SystemSettingInfo.SessionFilter_RobotingMaxCount > 0 && robotReceptionCount > 0 && AsApplication.SystemSettingInfo.SessionFilter_RobotingMaxCount >= robotReceptionCount))
                                        {
                                            t3bHeYFp26.ExecuteJavascript(GetString(495404) + chatItem.GetJsonForSwtLeftChat(swtItem).ToString(Formatting.None) + GetString(5840), GetString(5848));
                                        }
                                        // SessionFilter_VisitingTime is in seconds. With 120, a
                                        // visiting chat whose last message came at 10:00:00 counts
                                        // as timed out from just after 10:02:00.
                                        if (chatItem.Status == EnumChatState.Visiting && AsApplication.SystemSettingInfo.SessionFilter_VisitingTime != 0
                                            && chatItem.LastMsgTime.AddSeconds(AsApplication.SystemSettingInfo.SessionFilter_VisitingTime) < DateTime.Now
                                            && chatItem.IsShowChat(swtItem, true, false))
                                        {
                                            // IsNoticed limits the timeout notice to one per chat.
                                            // It is raised for managers, or for operators whose
                                            // purview check for k20 returns false.
                                            if (!chatItem.IsNoticed && (swtItem.IsManager || !EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.k20)))
                                            {
                                                chatItem.IsNoticed = true;
                                                AsApplication.NoticeMsgList.Add(chatItem.AppID, chatItem.SessionID, EnumSwtNoticeMsgType.ChatTimeout, chatItem.SwtVisitorInfo.VisitorType == 1, GetString(495472) + DateTime.Now.Ticks.ToString(), null, GetString(495488));
                                                NoticeNewMsgUtil.NoticeMsg(t3bHeYFp26, swtItem);
                                            }
                                            t3bHeYFp26.ExecuteJavascript(GetString(495404) + chatItem.GetJsonForSwtLeftChat(swtItem).ToString(Formatting.None) + GetString(5840), GetString(5848));
                                        }
                                        // A terminated chat whose last message is older than
                                        // SessionFilter_TerminatedTime seconds gets the script
                                        // with the session ID. Its render is not refreshed here.
                                        if (chatItem.Status == EnumChatState.Terminated && AsApplication.SystemSettingInfo.SessionFilter_TerminatedTime != 0
                                            && chatItem.LastMsgTime.AddSeconds(AsApplication.SystemSettingInfo.SessionFilter_TerminatedTime) < DateTime.Now)
                                        {
                                            t3bHeYFp26.ExecuteJavascript(GetString(143206) + chatItem.SessionID + GetString(495534), GetString(5848));
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ErrorLog.AddErrorLog(ex, GetString(495580));
                            }
                        }
                    }

                    //未回复会话自动转接
                    if (loginItems != null && loginItems.Count > 0 && chatList != null && chatList.Count > 0)
                    {
                        foreach (ModSwtPoolSyncItem item in loginItems)
                        {
                            // The setting is read as two '|'-separated integers: the first is the
                            // no-reply time and the second is the transfer time.
                            int[] noReplyTimes = BelnoRix.ToIntArray(item.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.ChatNoReplyTransferedTime), 2, new char[] { '|' });
                            int noReplyTime = noReplyTimes[0];
                            int transferTime = noReplyTimes[1];
                            // A no-reply time of zero or less turns the feature off for that
                            // account.
                            if (noReplyTime <= 0)
                            {
                                continue;
                            }
                            if (item.NoReplyTransferMode == 1)
                            {
                                // job stands nowhere: TransferNoReplyChats(item, chatList, noReplyTime, transferTime);
                            }
                            else
                            {
                                // job stands nowhere: ReturnNoReplyChats(item, chatList, noReplyTime, transferTime);
                            }
                        }
                    }

                    // This alert task is queued on every pass, with no flag or time check, so it
                    // is handed to the pool about every three seconds.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(EllaTec.Codes.Tasks.GuestsWaitReplyTimeoutAlertTask.Tick), "");
                    // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateMessageReminder), "");
                    if (SystemPara.IsSaveHttpTrackerToDB)
                    {
                        // The HTTP tracker task is queued on every pass as long as
                        // IsSaveHttpTrackerToDB stays set.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(EllaTec.Codes.Tasks.AsyncHttpTrackerTask.Tick), "");
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends only the current pass. Later blocks are skipped for that
                    // pass, and the loop still sleeps and starts again.
                    ErrorLog.AddErrorLog(ex, GetString(495654));
                }
                // Stopping the count at 10 keeps it from overflowing in a long-running loop. Only
                // the difference between 0 and anything higher matters to the code.
                if (tickCount < 10)
                {
                    tickCount++;
                }
            }
        }
    }
}
