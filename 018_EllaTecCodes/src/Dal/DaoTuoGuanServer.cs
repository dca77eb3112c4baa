/*
 * Queues an automatic reply for a chat session after a configured delay, or, for sessions using
 * the AI knowledge type, first waits a fixed number of seconds in a background task that a newer
 * call for the same chat item can cut short. State passes through the chat item's RobotHuaShuInfo:
 * the message is stored in FenZhiHuaShu, and the send action reads it back from there rather than
 * from its argument. Each call cancels the token source left by the previous call on the same chat
 * item and installs its own. When the background task runs and the knowledge-type check fails, it
 * builds a message from the branch or default script and re-enters this method with it.
 */
using System;
using EllaTec.Codes.Model.Mod;
using System.Data.SQLite;
using EllaTec.Codes.Model.Enum;
using System.Threading.Tasks;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi.VELNENO;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 托管服务类，处理托管服务相关的业务逻辑
    /// </summary>
    public partial class DaoTuoGuanServer
    {
        /// <summary>
        /// 发送SWT托管消息
        /// </summary>
        /// <param name="swtItem">SWT池同步项</param>
        /// <param name="chatItem">聊天项</param>
        /// <param name="msg">要发送的消息</param>
        /// <param name="chatId">会话ID，默认为空</param>
        public static void SendSwtMsgTuoGuan(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, string msg, string chatId = "")
        {
            // Returns before any state on the chat item is touched when automatic replies are
            // switched off; the same flag is checked again before starting work, inside the send
            // action and before queueing, so a shutdown midway stops the send.
            // SocketLocalServer stands nowhere: if (SocketLocalServer.NotRuningAutoMsg) { return; }

            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            ModTuoGuanRobotAutoMsg waitSendMsgInfo = new ModTuoGuanRobotAutoMsg()
            {
                SwtItem = swtItem,
                ChatItem = chatItem,
                MsgForSend = msg
            };

            waitSendMsgInfo.MsgSource = chatItem.RobotHuaShuInfo.RequestHuaShuText;

            // Delay in milliseconds before queuing. It is zero when the script text is the literal
            // "{暂时不回复}"; otherwise it is the DelatTime setting converted with ToInt.
            var yanshi = chatItem.RobotHuaShuInfo.HuaShu == "{暂时不回复}" ? 0 : swtItem.GetRobotSettingInfo(EnumRobotSettingKey.DelatTime).ToInt();

            // The send action reads the text back from this field. A later call that overwrites it
            // therefore changes what an earlier, still pending action queues.
            chatItem.RobotHuaShuInfo.FenZhiHuaShu = msg;

            // The stopwatch is started here and stopped inside the send action, so time spent
            // before the action runs counts toward the delay.
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();
            // SocketLocalServer stands nowhere: if (SocketLocalServer.NotRuningAutoMsg) { return; }
            // DaoRobot_QieRuGuanLi_BaiDu stands nowhere: DaoRobot_QieRuGuanLi_BaiDu.StartRuning();

            Action<ModTuoGuanRobotAutoMsg> actionSend = (item) =>
            {
                // SocketLocalServer stands nowhere: if (SocketLocalServer.NotRuningAutoMsg) { return; }
                stopwatch.Stop();
                double milliseconds = stopwatch.Elapsed.TotalMilliseconds;
                // Only the rest of the delay is slept. For example, with a delay of 3000 and 1200
                // ms already elapsed, the thread sleeps 1800 ms. If more than the delay has
                // passed, it does not sleep at all.
                if (milliseconds < yanshi)
                {
                    System.Threading.Thread.Sleep((int)(yanshi - milliseconds));
                }

                string originalMsg = item.ChatItem.RobotHuaShuInfo.FenZhiHuaShu;
                if (string.IsNullOrEmpty(originalMsg))
                {
                    return;
                }
                item.MsgForSend = originalMsg;

                // The message is queued only when the new branch id still equals the current one.
                // Otherwise the action ends without queuing.
                if (item.ChatItem.RobotHuaShuInfo.NewFenZhiId == item.ChatItem.RobotHuaShuInfo.CurrentFenZhiId)
                {
                    if (item.ChatItem.RobotHuaShuInfo.HuaShu != "暂时不回复")
                    {
                        BuildMessageServer.DaoWaitSendMsgList.AddWaitSendMsg(item);
                        // The text is already in the wait-send list when the "&nbsp;" replacement
                        // runs, so the log below records the replaced text.
                        item.MsgForSend = item.MsgForSend.Replace("&nbsp;", " ");
                        // DebugLog stands nowhere: DebugLog.AddApiPerformanceLog(0, "托管服务收到回复", JsonHelper.ObjToStr(item));
                        // LogForLunXunFaSong stands nowhere: LogForLunXunFaSong(item.ChatItem.RobotHuaShuInfo.HuaShu, item.ChatItem.SessionID);
                    }
                    else
                    {
                        // LogForLunXunFaSong stands nowhere: LogForLunXunFaSong("暂时不回复", item.ChatItem.SessionID);
                    }
                }
            };

            System.Threading.CancellationTokenSource cancellationTokenSource = new System.Threading.CancellationTokenSource();

            // Cancelling the earlier source stops a pending AI wait started by a previous call for
            // this chat item. The new source then becomes the one the background task reads.
            chatItem.RobotHuaShuInfo.CancelTokenSourceForBaiduAIRobotMsg?.Cancel();
            chatItem.RobotHuaShuInfo.CancelTokenSourceForBaiduAIRobotMsg = cancellationTokenSource;

            bool isSendMsg;
            // Only AI-knowledge sessions go through the background task. All other sessions run
            // the send action on the calling thread.
            if (chatItem.RobotHuaShuInfo.KnowledgeType == ModRobotHuaShuItem.EnumRobotKnowledgeType.BaiduAIKnowledge)
            {
                // This is true when the NoAnswerRecv setting holds the text "发送". It decides below
                // whether the no-answer text may be used.
                isSendMsg = swtItem.GetRobotSettingInfo(EnumRobotSettingKey.NoAnswerRecv) == "发送";

                Task task = Task.Factory.StartNew(() =>
                {
                    string msgForSend = "";

                    // The knowledge type is checked again when the task runs, since the chat item
                    // may have changed after the call. The token is read from the chat item, so it
                    // belongs to whichever source is current at that moment.
                    if (chatItem.RobotHuaShuInfo.KnowledgeType == ModRobotHuaShuItem.EnumRobotKnowledgeType.BaiduAIKnowledge
                        && chatItem.RobotHuaShuInfo.CancelTokenSourceForBaiduAIRobotMsg != null)
                    {
                        System.Threading.CancellationToken cancelToken = chatItem.RobotHuaShuInfo.CancelTokenSourceForBaiduAIRobotMsg.Token;
                        cancelToken.Register(() =>
                        {
                            CustomLog.AddDevLog(CustomLog.LogChannel.托管, "DaoTuoGuanServer cancelToken==" + chatItem.SessionID);
                        });

                        CustomLog.AddDevLog(CustomLog.LogChannel.托管, "" + chatItem.SessionID + "" + chatItem.RobotHuaShuInfo.RequestHuaShuText + "" + chatItem.RobotHuaShuInfo.IsNeedRequestHuaShu.ToString());

                        chatItem.RobotHuaShuInfo.IsWaitingForBaiduAI = true;

                        // A cancel during the delay makes Wait throw an AggregateException inside
                        // the task, so the SendTime update below is skipped. The exception stays
                        // in the task and does not reach the caller.
                        Task delayTask = Task.Delay(DaoRobot_BaiduAI.SecondsToWaitForBaiduAIRobotMsg * 1000, cancelToken);
                        delayTask.Wait();

                        CustomLog.AddDevLog(CustomLog.LogChannel.托管, "" + chatItem.SessionID);

                        // Sets the next send time LastMsgInterval seconds from now. For example,
                        // an interval of 5 gives now plus 5000 ms.
                        chatItem.RobotHuaShuInfo.SendTime = DateTime.Now.AddMilliseconds(chatItem.RobotHuaShuInfo.LastMsgInterval * 1000);
                        return;
                    }

                    // The branch script is tried first. The default script is used only when the
                    // branch one yields an empty message, and in that case the branch id is
                    // cleared.
                    if (BelnoRix.IsNotEmpty(chatItem.RobotHuaShuInfo.FenZhiHuaShu))
                    {
                        chatItem.RobotHuaShuInfo.CurrentHuaShuType = ModRobotHuaShuItem.EnumHuaShuType.FenZhi;
                        msgForSend = CommonTask.GetStepMsgFromJson(swtItem.SwtRobotSettings, chatItem, chatItem.RobotHuaShuInfo.FenZhiHuaShu, chatItem.RobotHuaShuInfo.RequestHuaShuText);
                    }

                    if (BelnoRix.IsEmpty(msgForSend) && BelnoRix.IsNotEmpty(chatItem.RobotHuaShuInfo.HuaShu))
                    {
                        chatItem.RobotHuaShuInfo.NewFenZhiId = "";
                        chatItem.RobotHuaShuInfo.CurrentHuaShuType = ModRobotHuaShuItem.EnumHuaShuType.Default;
                        msgForSend = CommonTask.GetStepMsgFromJson(swtItem.SwtRobotSettings, chatItem, chatItem.RobotHuaShuInfo.HuaShu, chatItem.RobotHuaShuInfo.RequestHuaShuText);
                    }

                    // The no-answer text is sent only if a request text exists. It is blanked
                    // again for sites matched by VELNENOBusinessUtil and for AI-knowledge
                    // sessions.
                    if (isSendMsg && BelnoRix.IsEmpty(msgForSend) && BelnoRix.IsNotEmpty(chatItem.RobotHuaShuInfo.RequestHuaShuText))
                    {
                        msgForSend = swtItem.GetRobotSettingInfo(EnumRobotSettingKey.NoAnswerRecv);
                        ErrorLog.AddLog(chatItem.ServerKind + "" + msgForSend);

                        if (VELNENOBusinessUtil.IsSiteMatch(swtItem.SiteId))
                        {
                            msgForSend = string.Empty;
                        }

                        if (chatItem.RobotHuaShuInfo.KnowledgeType == ModRobotHuaShuItem.EnumRobotKnowledgeType.BaiduAIKnowledge)
                        {
                            msgForSend = string.Empty;
                        }
                    }

                    if (BelnoRix.IsNotEmpty(msgForSend))
                    {
                        // Re-enters this method with the built text and a null chat id. The branch
                        // taken there is again chosen by the chat item's knowledge type at that
                        // time.
                        SendSwtMsgTuoGuan(swtItem, chatItem, msgForSend, null);
                    }
                });
            }
            else
            {
                // Runs synchronously, so the caller blocks during any remaining delay. The
                // MsgForSend set here is replaced inside the action by FenZhiHuaShu, which holds
                // msg.
                actionSend(new ModTuoGuanRobotAutoMsg()
                {
                    ChatItem = chatItem,
                    SwtItem = swtItem,
                    MsgForSend = chatItem.RobotHuaShuInfo.HuaShu
                });
            }
        }

    }
}
