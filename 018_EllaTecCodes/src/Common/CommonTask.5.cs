/*
 * Runs a background loop that, about once a second, finds sites with global robot hosting switched
 * on and moves their eligible chats into robot hosting, then drives the robot's replies in chats
 * already hosted. The first phase flags unhosted chats in one of two ways. A chat with no visitor
 * messages is flagged once its session has been open longer than a set delay. Otherwise it is
 * flagged once its latest visitor entry has waited longer than a set number of seconds, and that
 * text is stored as a pending question. The second phase sends opening lines, answers pending
 * questions, sends due follow-up questions and calls StartSendTuoGuanMsg, and ends hosting when
 * the chat's command becomes "End". Both phases share state through each chat's RobotHuaShuInfo,
 * and the loop returns once IsStart is false.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {

        /// <summary>
        /// 智能客服托管自动发送消息
        /// </summary>
        private static void TuoGuanSendMsg()
        {
            while (true)
            {
                // The pause sits before the try block, so every pass waits one second, including
                // passes skipped by continue and passes that end in an exception.
                Thread.Sleep(1000);
                try
                {
                    // The stop check returns from the method rather than breaking, which ends the
                    // worker; it is checked only once per pass, so a pass already under way runs
                    // to its end.
                    if (!IsStart)
                        return;

                    //获取可托管的网点配置
                    var objLst = AsApplication.SwtTaskList.GetListByWhere(p =>
                        AsApplication.SystemSettingInfo.SystemParaSetting_NewCHat_InTo_TuoGuan
                        && p.GetSettingValue_RobotGlobalTrusteeship()
                        && p.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot));
                    // With no qualifying site there is nothing to host, and the pass is skipped
                    // until the next second.
                    if (objLst == null || objLst.Count() == 0)
                        continue;

                    // Only chats in these three states are considered by either phase, and the
                    // visitor-source list decides both what counts as visitor activity and which
                    // last message can trigger hosting.
                    var chatStates = new List<EnumChatState> { EnumChatState.Chating, EnumChatState.Transfered, EnumChatState.Transfering };
                    var visitorMsgSources = new List<EnumMsgSource> { EnumMsgSource.Visitor, EnumMsgSource.LeaveMsg, EnumMsgSource.LeaveTelephone };
                    //当前可托管的座席账号
                    var accountsTG = objLst.Select(o => o.Accounts).ToList();
                    //获取此网点对应账号设置
                    var robotAccsSetting = objLst.Select(o => new { SiteId = o.SiteId, Times = o.GetRobotSettingInfo(EnumRobotSettingKey.TotruSteeship).ToInt(), NoAnswerTimes = o.GetRobotSettingInfo(EnumRobotSettingKey.ToTrusteeshipKeFuNoAnswer).ToInt(), ToCustomerFirstMsg = o.GetRobotSettingInfo(EnumRobotSettingKey.ToCustomerFirstMsg).ToBool() }).Distinct().ToList();

                    #region 将托管状态更改为托管中
                    //获取未托管的会话列表
                    var chatLst = AsApplication.ChatList.GetListByWhere(p =>
                        chatStates.Contains(p.Status)
                        && accountsTG.Contains(p.AppID + p.Operator)
                        && !p.IsTuoGuanRobot
                    ).ToList();
                    // Each chat flagged here has IsTuoGuanRobot set, so it also matches the
                    // hosted-chat query further down in this same pass and drops out of this query
                    // on later passes.
                    foreach (var chatItem in chatLst)
                    {
                        string msg;
                        // Chats already in standing hosting are skipped unless their script
                        // reports IsHuaShuBuFu.
                        // job stands nowhere: if (chatItem.IsSwtChangBaiTuoGuan() && !chatItem.IsHuaShuBuFu())
                        //     continue;

                        int visitorMsgCount = ((EllaTec.Codes.Model.Mod.ModChatMsgList)chatItem.ChatMsgList).GetCountByExpression(p => visitorMsgSources.Contains(p.MsgSource));
                        // Chats with no visitor messages and an enabled script are timed from
                        // session start instead of from a last message. This branch always ends
                        // with continue, so such chats never reach the no-answer logic below.
                        if (visitorMsgCount == 0 && chatItem.RobotHuaShuInfo.IsEnabled)
                        {
                            //没有访客消息记录,按会话开始时间判断
                            var times = robotAccsSetting.First(o => o.SiteId == chatItem.AppID).Times;
                            if (times <= 0)
                                continue;
                            // Times is in seconds; for example, with Times = 30 and a chat started
                            // at 10:00:00, hosting can begin only after 10:00:30.
                            if (!(chatItem.StartTime.AddSeconds(times) < DateTime.Now))
                                continue;
                            if (!chatItem.IsChatCanTuoGuan().Item1)
                                continue;
                            // The marker text carries the delay, for example
                            // "InTo_Group_UserGlobalID30" when Times is 30.
                            var isReviceMsg = DaoACT_COMMON.swt_tuoguanrobot(chatItem.AppID, chatItem.GlobalId, chatItem.ServerId, chatItem.Operator, "InTo_Group_UserGlobalID" + $"{times}", "", "", "", "", 99999999);
                            // The in-memory flag and the status update are applied only when the
                            // database call reports a change, so a chat that was not switched
                            // stays in the unhosted list and is tried again next pass.
                            if (isReviceMsg)//如果值改变，会触发触发器
                            {
                                chatItem.IsTuoGuanRobot = true;
                                DaoSwtServer.SwtReceviceData(chatItem.AppID, chatItem.GlobalId, chatItem.Operator, "Set_Status_To_TuoGuanRobot" + $"{times}", out msg);//触发后会更新im_chatlist中 托管状态 
                                chatItem.LastTuoGuanTime = DateTime.Now;
                            }
                            continue;
                        }

                        //取会话最后一条消息
                        var newMsg = chatItem.ChatMsgList.GetList().Where(x => x.MsgSource != EnumMsgSource.Operator
                            && x.MsgSource != EnumMsgSource.Track
                            && x.MsgSource != EnumMsgSource.FormSystem
                            && x.MsgSource != EnumMsgSource.Evaluate).LastOrDefault();
                        if (newMsg == null)
                            continue;

                        var noAnswerTimes = robotAccsSetting.First(o => o.SiteId == chatItem.AppID).NoAnswerTimes;
                        bool toCustomerFirstMsg = robotAccsSetting.First(o => o.SiteId == chatItem.AppID).ToCustomerFirstMsg;
                        // In first-message mode, only chats with exactly one message of source
                        // Visitor qualify. Leave-message and leave-telephone entries do not count
                        // toward that number.
                        if (toCustomerFirstMsg)
                        {
                            //仅在访客首条消息时托管
                            int msgCount_visitor = ((EllaTec.Codes.Model.Mod.ModChatMsgList)chatItem.ChatMsgList).GetCountByExpression(p => p.MsgSource == EnumMsgSource.Visitor);
                            if (msgCount_visitor != 1)
                                continue;
                        }

                        // A zero or negative no-answer delay switches this trigger off for the
                        // site.
                        if (noAnswerTimes <= 0)
                            continue;
                        if (!visitorMsgSources.Contains(newMsg.MsgSource))
                            continue;
                        DateTime lastRevice = newMsg.MsgTime;
                        // For example, with NoAnswerTimes = 60 and a last visitor message at
                        // 10:00:00, the chat qualifies only after 10:01:00.
                        if (!(lastRevice.AddSeconds(noAnswerTimes) < DateTime.Now))
                            continue;
                        if (!chatItem.IsChatCanTuoGuan().Item1)
                            continue;

                        //检查此账号对应的会话是否已回复,若未回复则将托管状态设置为托管中
                        var isChanged = DaoACT_COMMON.swt_tuoguanrobot(chatItem.AppID, chatItem.GlobalId, chatItem.ServerId, chatItem.Operator, "InTo_Group_UserGlobalID" + $"{noAnswerTimes}", "", "", "", "", 99999999);
                        if (!isChanged)
                            continue;

                        // Setting the local flag keeps the cached chat in step with the database,
                        // so the next pass no longer sees the chat as unhosted.
                        chatItem.IsTuoGuanRobot = true;
                        DaoSwtServer.SwtReceviceData(chatItem.AppID, chatItem.GlobalId, chatItem.Operator, "Set_Status_To_TuoGuanRobot" + $"{noAnswerTimes}", out msg);//触发后会更新im_chatlist中 托管状态 
                        chatItem.LastTuoGuanTime = DateTime.Now;
                        CustomLog.AddLog(CustomLog.LogChannel.托管, string.Format(toCustomerFirstMsg
                            ? "TuoGuan first msg: times={0} operator={1} status={2} msgId={3} time={4} type={5} content={6}"
                            : "TuoGuan no answer: times={0} operator={1} status={2} msgId={3} time={4} type={5} content={6}",
                            new object[] { noAnswerTimes, chatItem.Operator, chatItem.Status.ToString(), newMsg.MsgID, newMsg.MsgTime, newMsg.MsgType, newMsg.MsgContent }));

                        // If nothing remains after tags are stripped, the chat stays hosted but no
                        // pending question is recorded for the robot to answer.
                        var question = newMsg.MsgContent.RemoveHtmlTag();
                        if (string.IsNullOrEmpty(question))
                            continue;
                        // These three fields hand the question to the hosted-chat loop below,
                        // which picks it up through HasNewQuestion and then clears that flag.
                        chatItem.RobotHuaShuInfo.HasNewQuestion = true;
                        chatItem.RobotHuaShuInfo.Question = question;
                        chatItem.RobotHuaShuInfo.QuestionMsgId = newMsg.MsgID;
                    }
                    #endregion

                    //获取托管中的会话列表
                    var tuoGuanChatLst = AsApplication.ChatList.GetListByWhere(p =>
                        chatStates.Contains(p.Status)
                        && accountsTG.Contains(p.AppID + p.Operator)
                        && p.IsTuoGuanRobot
                    ).ToList();
                    foreach (var chatItem in tuoGuanChatLst)
                    {
                        string msg;
                        if (!chatItem.IsChatCanSendOperatorMessage().Item1)
                            continue;
                        if (chatItem.RobotHuaShuInfo.HuaShuState == HuaShuStateEnum.Pause)
                            continue;

                        // Site settings are matched by the same AppID plus Operator key that
                        // selected the chat, so every hosted chat in this list has a matching
                        // site.
                        var swtInfo = objLst.First(o => o.Accounts == chatItem.AppID + chatItem.Operator);
                        if (swtInfo == null || chatItem.RobotHuaShuInfo.IsFinished)
                            continue;
                        if (!chatItem.RobotHuaShuInfo.IsInit)
                        {
                            // job stands nowhere: InitRobotHuaShu(swtInfo, chatItem);
                        }

                        #region 开场白
                        // The opening runs only while the visitor has sent nothing and the opening
                        // index is not 999, the value stored once the last opening line is sent.
                        var visitorMsgs = chatItem.ChatMsgList.GetListByWhere(p => visitorMsgSources.Contains(p.MsgSource));
                        if (visitorMsgs.Count == 0
                            && chatItem.RobotHuaShuInfo.GetCurrentIndex(EnumSendTGRobotStepType.KaiChangBai, "") != 999)//没有访客消息记录
                        {
                            string keyWordFirstMsg = swtInfo.GetRobotSettingInfo(EnumRobotSettingKey.KeyWordFirstMsg);
                            string firstMsg = swtInfo.GetRobotSettingInfo(EnumRobotSettingKey.FirstMsg);
                            var firstMsgLst = new List<string>();
                            if (!string.IsNullOrEmpty(chatItem.Keyword) && chatItem.Keyword.Trim() != "" && !string.IsNullOrEmpty(keyWordFirstMsg))
                            {
                                var keyword = chatItem.Keyword;
                                // Entries are separated by "|", empty entries are dropped and each
                                // "{0}" takes the chat keyword. For example, "Hi {0}|More on {0}"
                                // with keyword "loans" gives two lines.
                                firstMsgLst = keyWordFirstMsg.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Replace("{0}", keyword)).ToList();
                            }
                            else if (!string.IsNullOrEmpty(firstMsg))
                            {
                                firstMsgLst = firstMsg.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries).ToList();
                            }

                            if (firstMsgLst.Count > 0 && chatItem.RobotHuaShuInfo.GetCurrentIndex(EnumSendTGRobotStepType.KaiChangBai, "") < firstMsgLst.Count - 1)
                            {
                                for (int i = 0; i < firstMsgLst.Count; i++)
                                {
                                    if (i > chatItem.RobotHuaShuInfo.GetCurrentIndex(EnumSendTGRobotStepType.KaiChangBai, ""))
                                    {
                                        var sendMsg = firstMsgLst[i];
                                        chatItem.RobotHuaShuInfo.SetCurrentIndex(EnumSendTGRobotStepType.KaiChangBai, "", i == firstMsgLst.Count - 1 ? 999 : i);
                                        CustomLog.AddLog(CustomLog.LogChannel.托管, "KaiChangBai:" + sendMsg);
                                        DaoTuoGuanServer.SendSwtMsgTuoGuan(swtInfo, chatItem, sendMsg, null);
                                        break;
                                    }
                                }
                                // This break leaves the loop over hosted chats, not just the inner
                                // loop, so the remaining hosted chats are handled on a later pass.
                                break;
                            }
                        }
                        #endregion

                        #region 底部机器人话术
                        // The flag becomes true only when a new question arrived but no push text
                        // was configured, and it is passed on to StartSendTuoGuanMsg.
                        bool b = false;

                        if (chatItem.RobotHuaShuInfo.HasNewQuestion)
                        {
                            var domainStrTime = swtInfo.GetRobotSettingInfo(EnumRobotSettingKey.DomainStrTime).ToInt();
                            // The wait applies only before a chat's first script operation.
                            // Because it sleeps on this worker thread, every other chat waits too;
                            // for example, a DomainStrTime of 5 stalls the whole loop for five
                            // seconds.
                            if (chatItem.RobotHuaShuInfo.RobotHuaShuOpeCount == 0 && domainStrTime > 0)
                            {
                                Thread.Sleep(domainStrTime * 1000);
                                ErrorLog.AddLog(string.Format("Wait_RobotHuaShu_Time_={0} send={1}", chatItem.Operator, chatItem.CustomID, domainStrTime));
                            }
                            // job stands nowhere: DaoRobot.GetTuoGuanRobotHuaShuNew(swtInfo, chatItem, chatItem.RobotHuaShuInfo.Question);
                            chatItem.RobotHuaShuInfo.RobotHuaShuOpeCount++;
                            chatItem.RobotHuaShuInfo.HasNewQuestion = false;
                            // When the question is new, SendTime is moved one minute into the
                            // past, so the SendTime check further down does not hold back the
                            // reply.
                            if (chatItem.RobotHuaShuInfo.QuestionMsgId != chatItem.RobotHuaShuInfo.LastQuestionMsgId)
                                chatItem.RobotHuaShuInfo.SendTime = DateTime.Now.AddMinutes(-1);

                            string sendStr = null;
                            bool isSendStr = false;
                            if (!string.IsNullOrEmpty(chatItem.RobotHuaShuInfo.Wait_RobotHuaShu_Time))
                            {
                                // The setting is read as a JSON array, and only the "Send" value
                                // of the first element is used as push text.
                                JArray sendJarray = (JArray)BelnoRix.ToJArray(chatItem.RobotHuaShuInfo.Wait_RobotHuaShu_Time, false);
                                if (sendJarray != null && sendJarray.Count > 0)
                                {
                                    sendStr = (string)((dynamic)sendJarray.ElementAt(0))["Send"];
                                    isSendStr = !string.IsNullOrEmpty(sendStr);
                                }
                            }

                            if (isSendStr)
                            {
                                //主动推送的话术 先立即发送
                                DaoTuoGuanServer.SendSwtMsgTuoGuan(swtInfo, chatItem, sendStr, null);

                                // After a push, the first answer's follow-up question is queued
                                // only when the system setting allows it. The follow-up block
                                // below sends it once its ScheduledSendTime has passed.
                                if (chatItem.RobotHuaShuInfo.AnswerList != null && chatItem.RobotHuaShuInfo.AnswerList.Count > 0)
                                {
                                    ModRobotHuaShu_Answer_FollowUpQuestion UpLink = chatItem.RobotHuaShuInfo.AnswerList[0].GetFollowUpQuestion();
                                    if (UpLink != null && AsApplication.SystemSettingInfo.SystemParaSetting_CHat_New_FirstAddUpLink)
                                        chatItem.RobotHuaShuInfo.FollowUpQuestions.Add(UpLink);
                                }
                            }
                            else
                            {
                                b = true;
                            }
                        }
                        #endregion

                        #region 发送追问

                        //发送追问
                        if (chatItem.RobotHuaShuInfo.FollowUpQuestions != null && chatItem.RobotHuaShuInfo.FollowUpQuestions.Count > 0)
                        {
                            // The due items are copied with ToList, so removing sent items from
                            // FollowUpQuestions inside the loop does not disturb the enumeration.
                            var fqList = chatItem.RobotHuaShuInfo.FollowUpQuestions.Where(x => x.ScheduledSendTime <= DateTime.Now).ToList();
                            foreach (var fq in fqList)
                            {
                                // Each follow-up has its own try block, so one failed send does
                                // not stop the others. Because Remove comes after the send, a
                                // follow-up whose send throws stays queued and is tried again on
                                // the next pass.
                                try
                                {
                                    ErrorLog.AddLog("SendFollowUpQuestion" + JsonConvert.SerializeObject(fq, Formatting.None));
                                    // A follow-up for a chat that is no longer in progress is
                                    // removed without being sent.
                                    if (chatItem.IsInChat)
                                        DaoTuoGuanServer.SendSwtMsgTuoGuan(swtInfo, chatItem, fq.Question, null);
                                    chatItem.RobotHuaShuInfo.FollowUpQuestions.Remove(fq);
                                }
                                catch (Exception ex)
                                {
                                    ErrorLog.AddErrorLog(ex, "SendTuoGuanQuestion");
                                }
                            }
                        }
                        #endregion

                        //机器人话术发送问题
                        if (chatItem.RobotHuaShuInfo.SendTime > DateTime.Now || chatItem.RobotHuaShuInfo.IsSending)
                            continue;

                        #region 机器人发送话术
                        StartSendTuoGuanMsg(chatItem, swtInfo, b);

                        if (chatItem.RobotHuaShuInfo.Command == "End")
                        {
                            // Hosting ends only if the database call reports a change. On success
                            // the script is disabled, the status goes back to the operator, and
                            // the command and queued follow-ups are cleared so nothing more is
                            // sent for this chat.
                            if (DaoACT_COMMON.swt_tuoguanrobot(chatItem.AppID, chatItem.GlobalId, chatItem.ServerId, chatItem.Operator, "Out_Group_UserGlobalID", "", "", "", "", 99999999))
                            {
                                chatItem.RobotHuaShuInfo.IsEnabled = false;
                                DaoSwtServer.SwtReceviceData(chatItem.AppID, chatItem.GlobalId, chatItem.Operator, "Set_Status_To_Operator", out msg);
                                chatItem.LastTuoGuanTime = DateTime.Now;
                                chatItem.RobotHuaShuInfo.Command = "";
                                chatItem.RobotHuaShuInfo.FollowUpQuestions.Clear();
                            }
                        }
                        #endregion

                        // AI replies are added after the scripted steps and answer the latest
                        // visitor or leave-message entry.
                        // job stands nowhere: if (swtInfo.AiReply.ToBool() && chatItem.AiSession.IsAvailable())
                        if (swtInfo.AiReply.ToBool())
                        {
                            var lastVisitorMsg = chatItem.ChatMsgList.GetLastOrDefaultItem(x => x.MsgSource == EnumMsgSource.Visitor || x.MsgSource == EnumMsgSource.LeaveMsg);
                            if (lastVisitorMsg != null)
                            {
                                // job stands nowhere: var aiAnswer = chatItem.AiSession.GetAnswer(lastVisitorMsg);
                                string aiAnswer = null;
                                if (!string.IsNullOrEmpty(aiAnswer))
                                {
                                    CustomLog.AddLog(CustomLog.LogChannel.托管, "AiAnswer:" + aiAnswer);
                                    DaoTuoGuanServer.SendSwtMsgTuoGuan(swtInfo, chatItem, aiAnswer, null);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception abandons the rest of the current pass, including chats not yet
                    // handled, but the outer loop keeps running and the next pass starts after the
                    // one-second pause.
                    ErrorLog.AddErrorLog(ex, "TuoGuanSendMsg");
                }
            }
        }

    }
}
