/*
 * Runs a background polling loop that, about once per second while IsStart holds, counts chats in
 * several categories from the shared task, notice and chat lists. For each category it calls
 * SetJumpType to show or hide that category's indicator. SetJumpType builds a script string around
 * the category's integer value and passes it to ExecuteJavascript on t3bHeYFp26. Failures in
 * either method are logged rather than thrown, so the loop keeps polling.
 */
using System;
using System.Linq;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        /// <summary>
        /// 系统定时任务
        /// </summary>
        private static void RunSystemTask()
        {
            // The loop has no exit condition of its own; it ends only through the IsStart check at
            // the top of a pass.
            while (true)
            {
                try
                {
                    // The return leaves the whole task, not just this pass, so polling resumes
                    // only if RunSystemTask is started again.
                    if (!IsStart) { return; }
                    // The count starts at zero, so the MyChat indicator is hidden unless the
                    // counting below finds matching chats; the later blocks reuse this variable.
                    int chatcount = 0;
                    #region //坐席任务
                    var swtList = AsApplication.SwtTaskList.GetList();
                    #endregion
                    // With no seat tasks, no indicator is touched this pass, so each keeps
                    // whatever state it was last given.
                    if (swtList.Count > 0)
                    {
                        #region //我的会话
                        var list = AsApplication.NoticeMsgList.GetList();
                        // If either the notice list or t3bHeYFp26 is null, the whole MyChat block
                        // is skipped, including its SetJumpType call.
                        if (list != null && t3bHeYFp26 != null)
                        {
                            // Only new (unhandled) notices of notice type 14 count here.
                            var msgs = list.Where(o => o.IsNew && (int)o.NoticeType == 14).ToList();
                            if (msgs.Count > 0)
                            {
                                // While the MyChat page is already showing, chatcount stays 0, so
                                // the MyChat indicator is turned off below.
                                if (AsApplication.TalkPageSearchShowType != EnumPageShowChatType.MyChat)
                                {
                                    // The session IDs are taken from every notice in list, not
                                    // only the filtered msgs, which only decide whether counting
                                    // happens; for example, notices for sessions A, A and B give
                                    // the IDs A and B.
                                    var listSessionid = list.Select(o => o.SessionID).Distinct().ToList();
                                    if (listSessionid != null && listSessionid.Count > 0)
                                    {
                                        var msglist = AsApplication.ChatList.GetList().Where(o => listSessionid.Contains(o.SessionID)).ToList();
                                        if (msglist != null && msglist.Count > 0)
                                        {
                                            chatcount = msglist.Count;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // job stands nowhere: F5bfhoF6TDGt1n2ErtSf(t3bHeYFp26);
                            }
                            // Indicators are updated only when MAC_MODE is 2; in any other mode
                            // the counts are computed but no script is run.
                            if (AsApplication.SystemSettingInfo.MAC_MODE == 2)
                            {
                                SetJumpType(chatcount > 0, EnumPageShowChatType.MyChat);
                            }
                        }
                        #endregion

                        if (AsApplication.SystemSettingInfo.MAC_MODE == 2)
                        {
                            #region //等待接入
                            // Each block below follows one pattern: if its category page is the
                            // one showing, its indicator is hidden; otherwise it is shown when its
                            // count is above zero.
                            if (AsApplication.TalkPageSearchShowType != EnumPageShowChatType.WaitRecept)
                            {
                                // Waiting chats are those waiting for a response that are not
                                // yet accepted (chatting or transferred).
                                chatcount = AsApplication.ChatList.GetList().Where(o => o.Status == EnumChatState.WaitResponse && !(o.Status == EnumChatState.Chating || o.Status == EnumChatState.Transfered)).Count();
                                SetJumpType(chatcount > 0, EnumPageShowChatType.WaitRecept);
                            }
                            else
                            {
                                SetJumpType(false, EnumPageShowChatType.WaitRecept);
                            }
                            #endregion
                            #region //邀请会话
                            if (AsApplication.TalkPageSearchShowType != EnumPageShowChatType.InviteChat)
                            {
                                // A chat counts as an invite chat when its Operator matches the
                                // operatorid of any seat task.
                                var operators = swtList.Select(o => o.operatorid).ToList();
                                chatcount = AsApplication.ChatList.GetList().Where(o => operators.Contains(o.Operator)).Count();
                                SetJumpType(chatcount > 0, EnumPageShowChatType.InviteChat);
                            }
                            else
                            {
                                SetJumpType(false, EnumPageShowChatType.InviteChat);
                            }
                            #endregion
                            #region //访客聊天
                            if (AsApplication.TalkPageSearchShowType != EnumPageShowChatType.VisitingChat)
                            {
                                if (swtList.Count > 0)
                                {
                                    // Task site IDs are matched against each chat's AppID.
                                    var siteList = swtList.Select(o => o.SiteId).ToList();
                                    // Visitor chats are those on a listed site that are in a chat,
                                    // counted without copying the list.
                                    chatcount = EllaTec.Codes.Pool.AsApplication.ChatList.GetCountByExpression(o => siteList.Contains(o.AppID) && o.Status == EnumChatState.Chating);
                                }
                                SetJumpType(chatcount > 0, EnumPageShowChatType.VisitingChat);
                            }
                            else
                            {
                                SetJumpType(false, EnumPageShowChatType.VisitingChat);
                            }
                            #endregion
                            #region//机器人聊天
                            if (AsApplication.TalkPageSearchShowType != EnumPageShowChatType.RobotChat)
                            {
                                // Robot chats are counted across all chats by robot reception
                                // alone, not only the listed sites or operators.
                                chatcount = AsApplication.ChatList.GetList().Where(o => o.Status == EnumChatState.RobotReception).Count();
                                SetJumpType(chatcount > 0, EnumPageShowChatType.RobotChat);
                            }
                            else
                            {
                                SetJumpType(false, EnumPageShowChatType.RobotChat);
                            }
                            #endregion
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop falls through to the sleep, so one
                    // failed pass does not stop later passes.
                    ErrorLog.AddErrorLog(ex, oMrH7AF269CguWI7BrJZ(495706));
                }

                // The one-second pause runs after both normal and failed passes and blocks the
                // calling thread.
                System.Threading.Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// 设置跳转类型
        /// </summary>
        /// <param name="show"></param>
        /// <param name="chattype"></param>
        private static void SetJumpType(bool show, EnumPageShowChatType chattype)
        {
            try
            {
                var isshow = show;
                // Both branches send the same suffix and differ only in the prefix; a chat type
                // whose integer value is 3 produces the show or hide prefix, then "3", then the
                // suffix.
                if (isshow)
                {
                    t3bHeYFp26.ExecuteJavascript(string.Concat(oMrH7AF269CguWI7BrJZ(495776), ((int)chattype).ToString(), oMrH7AF269CguWI7BrJZ(11826)));
                }
                else
                {
                    t3bHeYFp26.ExecuteJavascript(string.Concat(oMrH7AF269CguWI7BrJZ(495830), ((int)chattype).ToString(), oMrH7AF269CguWI7BrJZ(11826)));
                }

            }
            catch (Exception ex)
            {
                // Script errors are logged and swallowed, so RunSystemTask goes on to the next
                // category without interruption.
                ErrorLog.AddErrorLog(ex, oMrH7AF269CguWI7BrJZ(495884));
            }
        }
    }
}
