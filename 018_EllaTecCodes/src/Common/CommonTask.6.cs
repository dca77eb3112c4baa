/*
 * Decides on and sends the next automatic hosted reply for one chat session, off the calling
 * thread. StartSendTuoGuanMsg checks the chat's wait flag and hands the work to SendTuoGuanMsg.
 * SendTuoGuanMsg either holds an AI answer window open or takes a message from the branch script,
 * then from the default script. Each script is a JSON object of step arrays: GetStepMsgFromJson
 * picks the step from whether the visitor has left a phone number, and GetStepMsg returns that
 * step's next unsent item. All progress lives in the robot script object that
 * ModSwtPoolSyncItem.GetChatRobotHuaShuInfo returns for the chat, and 999 marks a step as
 * finished.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        /// <summary>
        /// Entry point that gates the send. While the chat is flagged as waiting for an AI answer,
        /// the call does nothing, so no scripted message is queued during that window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StartSendTuoGuanMsg(object chatItem, object swtItem, bool isSendMsg)
        {
            try
            {
                bool isWaiting = ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).IsWaitingForBaiduAI;
                if (!isWaiting)
                {
                    // The send runs on a thread-pool task, so the caller returns at once. Because
                    // StartNew only schedules the work, exceptions thrown inside SendTuoGuanMsg do
                    // not reach the catch below.
                    new TaskFactory().StartNew(() => SendTuoGuanMsg(chatItem, swtItem, isSendMsg));
                }
            }
            catch (Exception ex)
            {
                // Only failures in reading the flag or in scheduling the task land here; they are
                // logged and not rethrown.
                ErrorLog.AddErrorLog(ex, (string)GetString(335262));
            }
        }

        /// <summary>
        /// Produces at most one message per call. Script progress and the next send time are
        /// written to the chat's robot script object as side effects, even when nothing ends up
        /// being sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SendTuoGuanMsg(object chatItem, object swtItem, bool isSendMsg)
        {
            ModChatItem chat = (ModChatItem)chatItem;
            string msg = "";

            // The AI path is taken only when the knowledge type is AI and a cancellation source
            // exists. It never sends a scripted message; it only opens the wait window and moves
            // the send time.
            if (GetKnowledgeType(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)) == ModRobotHuaShuItem.EnumRobotKnowledgeType.BaiduAIKnowledge
                && ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).CancelTokenSourceForBaiduAIRobotMsg != null)
            {
                CancellationToken token = GetCancellationToken(((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).CancelTokenSourceForBaiduAIRobotMsg);
                // Cancelling the source (an AI answer arrived) ends the delay and clears the
                // waiting flag (the closure's OnCanceled, which stands nowhere, written as that).
                token.Register(() => ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).IsWaitingForBaiduAI = false);

                // Six parts are joined for the hosted-channel log: fixed labels alternate with the
                // session id, the request text and the current script state.
                string[] logParts = new string[6];
                logParts[0] = (string)GetString(496924);
                logParts[1] = chat.SessionID;
                logParts[2] = (string)GetString(496940);
                logParts[3] = (string)GetRequestHuaShuText(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat));
                logParts[4] = (string)GetString(171728);
                HuaShuStateEnum state = GetHuaShuState(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat));
                logParts[5] = state.ToString();
                CustomLog.AddLog(CustomLog.LogChannel.托管, string.Concat(logParts));

                ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).IsWaitingForBaiduAI = true;
                // The configured wait is in seconds and is converted to milliseconds, so a setting
                // of 8 gives an 8000 ms delay tied to the token.
                Task waitTask = (Task)DelayWithCancellation(DaoRobot_BaiduAI.SecondsToWaitForBaiduAIRobotMsg * 1000, token);
                CustomLog.AddLog(CustomLog.LogChannel.托管, string.Concat(GetString(496954), chat.SessionID));
                WaitTask(waitTask);

                object huaShuItem = ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat);
                DateTime now = DateTime.Now;
                // The next send time is the current time plus the last item's interval.
                // LastMsgInterval is in seconds and is scaled to milliseconds, so an interval of 5
                // gives now + 5000 ms.
                SetSendTime(huaShuItem, now.AddMilliseconds((double)(((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).LastMsgInterval * 1000)));
                return;
            }

            // The branch script takes priority. When it yields a message, the default script is
            // never consulted.
            if (BelnoRix.IsNotEmpty((string)((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).FenZhiHuaShu))
            {
                ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).CurrentHuaShuType = ModRobotHuaShuItem.EnumHuaShuType.FenZhi;
                msg = (string)GetStepMsgFromJson(GetSwtRobotSettings(swtItem), chat, ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).FenZhiHuaShu, GetRequestHuaShuText(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)));
            }

            // Falling back to the default script also clears the branch script and switches the
            // type to Default. A later call therefore starts from the default script and does not
            // retry the branch.
            if (string.IsNullOrEmpty((string)msg) && BelnoRix.IsNotEmpty((string)((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).HuaShu))
            {
                ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).FenZhiHuaShu = "";
                ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).CurrentHuaShuType = ModRobotHuaShuItem.EnumHuaShuType.Default;
                msg = (string)GetStepMsgFromJson(GetSwtRobotSettings(swtItem), chat, ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)).HuaShu, GetRequestHuaShuText(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)));
            }

            // The configured no-answer reply is used only when sending was requested, both scripts
            // produced nothing, and the visitor did send request text.
            if (isSendMsg && string.IsNullOrEmpty((string)msg) && BelnoRix.IsNotEmpty((string)GetRequestHuaShuText(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat))))
            {
                msg = (string)((ModSwtPoolSyncItem)swtItem).GetRobotSettingInfo(EnumRobotSettingKey.NoAnswerRecv);
                ErrorLog.AddLog(string.Concat(chat.VisitorName, GetString(496970), msg));
                // job stands nowhere: if (BelnoRix.ToBool(GetSilentSetting(swtItem)))
                // {
                //     msg = string.Empty;
                // }
                if (GetKnowledgeType(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chat)) == ModRobotHuaShuItem.EnumRobotKnowledgeType.BaiduAIKnowledge)
                {
                    // Under AI knowledge the no-answer reply is blanked, so the early return below
                    // ends the call without sending anything.
                    msg = string.Empty;
                }
            }

            // An empty result from any path ends the call here, so only a non-empty message
            // reaches the send call.
            if (!BelnoRix.IsNotEmpty((string)msg))
            {
                return;
            }
            DaoTuoGuanServer.SendSwtMsgTuoGuan((ModSwtPoolSyncItem)swtItem, chat, msg, null);
        }

        /// <summary>
        /// Tries three steps in a fixed order, each only while the previous ones gave an empty
        /// message. An empty text, or a parse that yields null, returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetStepMsgFromJson(object setting, object chatItem, object jsonText, object context)
        {
            string msg = "";
            if (BelnoRix.IsNotEmpty((string)jsonText))
            {
                JObject json = BelnoRix.ToJObject((string)jsonText, false);
                if (json != null)
                {
                    // The info-collection step applies only while the visitor has not left a phone
                    // number.
                    if (json.ContainsKey((string)GetString(241376)) && !((ModChatItem)chatItem).IsLeavingPhone)
                    {
                        msg = GetStepMsg(setting, chatItem, EnumSendTGRobotStepType.XinXiCaiJi, (json[(string)GetString(241376)]).ToString(Formatting.None), context);
                    }

                    if (string.IsNullOrEmpty((string)msg) && json.ContainsKey((string)GetString(241394)))
                    {
                        // Once a phone number has been left, the get-phone step is marked finished
                        // (999) for the current branch id instead of being asked again.
                        if (!((ModChatItem)chatItem).IsLeavingPhone)
                        {
                            msg = GetStepMsg(setting, chatItem, EnumSendTGRobotStepType.GetPhone, (json[(string)GetString(241394)]).ToString(Formatting.None), context);
                        }
                        else
                        {
                            ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).SetCurrentIndex(EnumSendTGRobotStepType.GetPhone, ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).CurrentFenZhiId, 999);
                        }
                    }

                    // The phone-obtained step applies only after a phone number has been left, so
                    // it is the counterpart of the two steps above.
                    if (string.IsNullOrEmpty((string)msg) && json.ContainsKey((string)GetString(241414)) && ((ModChatItem)chatItem).IsLeavingPhone)
                    {
                        msg = GetStepMsg(setting, chatItem, EnumSendTGRobotStepType.PhoneObtained, (json[(string)GetString(241414)]).ToString(Formatting.None), context);
                    }
                }
            }
            return msg;
        }

        /// <summary>
        /// Walks a step's JSON array and returns the first item past the stored index for this step
        /// and branch id. It also moves that index forward, sets the next send time and records the
        /// item's interval. Any exception is logged and yields an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetStepMsg(object setting, object chatItem, EnumSendTGRobotStepType stepType, object stepItemsJson, object context)
        {
            string result;
            try
            {
                JArray items = BelnoRix.ToJArray((string)stepItemsJson, false);
                // A stored index of 999 means the step is finished, so the method returns an empty
                // string at once.
                if (items != null && ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).GetCurrentIndex(stepType, ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).CurrentFenZhiId) != 999)
                {
                    foreach (JToken item in items)
                    {
                        // Each item carries its own index field. Items are matched by that field,
                        // not by their position in the array.
                        int index = BelnoRix.ToInt(item[(string)GetString(150556)]);
                        // Items at or below the stored index were already sent. With a stored
                        // index of 0, item 0 is skipped and item 1 is chosen.
                        if (index <= ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).GetCurrentIndex(stepType, ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).CurrentFenZhiId))
                        {
                            continue;
                        }

                        // The index is stored before the text is chosen, so the recursion below
                        // always moves on. An item whose index equals Count - 1 stores 999: with 3
                        // items, index 2 finishes the step.
                        SetCurrentIndex(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), stepType, ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).CurrentFenZhiId, index == items.Count - 1 ? 999 : index);
                        // job stands nowhere: SetStepValue(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), (string)item[(string)GetString(335312)]);
                        object huaShuItem = ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem);
                        DateTime now = DateTime.Now;
                        // The item's interval field is read as whole seconds. It sets the next
                        // send time and is also kept as LastMsgInterval, which the AI wait path
                        // uses afterwards.
                        SetSendTime(huaShuItem, now.AddSeconds((double)BelnoRix.ToInt(item[(string)GetString(335336)])));
                        ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).LastMsgInterval = BelnoRix.ToInt(item[(string)GetString(335336)]);

                        // When the item's condition check holds, this item is skipped and the
                        // method calls itself for the next item. The index has already moved on,
                        // so each call advances and the recursion ends.
                        // job stands nowhere: if (CheckStepCondition(setting, chatItem, stepType, item))
                        // {
                        //     return GetStepMsg(setting, chatItem, stepType, stepItemsJson, context);
                        // }

                        // job stands nowhere: string chatText = (string)GetChatText(chatItem);
                        string chatText = null;
                        // A chat text equal to this fetched string is treated as no text, which
                        // forces the plain-text branch below.
                        chatText = chatText == (string)GetString(114496) ? string.Empty : chatText;
                        string msg = string.Empty;

                        // The template field is used only when there is non-blank chat text. Its
                        // placeholder is replaced with that text.
                        if (!string.IsNullOrWhiteSpace((string)chatText)
                            && item[(string)GetString(335370)] != null
                            && !string.IsNullOrWhiteSpace((string)(string)item[(string)GetString(335370)]))
                        {
                            msg = ((string)item[(string)GetString(335370)]).Replace((string)GetString(118854), chatText);
                        }
                        else
                        {
                            // Otherwise the plain text field is used.
                            msg = (string)(string)item[(string)GetString(120578)];
                            if (string.IsNullOrEmpty((string)msg) && BelnoRix.IsNotEmpty((string)(string)item[(string)GetString(335370)]))
                            {
                                CustomLog.AddLog(CustomLog.LogChannel.托管, string.Format((string)GetString(335408), new object[]
                                {
                                    ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).CurrentFenZhiId,
                                    stepType,
                                    index,
                                    item.ToString(Formatting.None)
                                }));
                                // An item with only a template and no chat text is logged and
                                // skipped by recursing. Example: with items 0, 1, 2 and a stored
                                // index of 0, item 1 is skipped and item 2 is chosen and stores
                                // 999. If the skipped item was the last one, the 999 check ends
                                // the recursion with an empty string.
                                return GetStepMsg(setting, chatItem, stepType, stepItemsJson, context);
                            }
                        }

                        // Handling after the last item: info collection and get-phone close the
                        // step with 999, and phone-obtained writes a log entry.
                        if (index == items.Count - 1)
                        {
                            if (stepType == EnumSendTGRobotStepType.XinXiCaiJi)
                            {
                                ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).SetCurrentIndex(stepType, ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).CurrentFenZhiId, 999);
                            }
                            else if (stepType == EnumSendTGRobotStepType.GetPhone)
                            {
                                // Phone collection may switch to another script group, up to the
                                // configured maximum. Resetting the index to -1 lets the new
                                // group's items start from index 0.
                                // job stands nowhere: if (setting != null
                                //     && IsAutoSwitchEnabled(setting)
                                //     && ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).SwitchedFenZhiCount < GetMaxSwitchCount(setting))
                                // {
                                //     ModChangeHuaShuDataByHuanJie_Single changeData = ((ModChatItem)chatItem).BuildChangeHuaShuDataByHuanJie_Single(ChangeHuaShuHuanJieModeEnum.AutoPoolTaoDian, stepType, ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).NewHuaShuDataID, (string)context, false, false);
                                //     DaoRobot.Change_HuaShuData_ByHuanJieInterface(changeData);
                                //     SetCurrentIndex(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), stepType, ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).CurrentFenZhiId, -1);
                                //     object switchItem = ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem);
                                //     ((ModRobotHuaShuItem)switchItem).SwitchedFenZhiCount++;
                                // }
                                // else (kept: the step finishes, as when auto switching is off)
                                {
                                    ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).SetCurrentIndex(stepType, ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).CurrentFenZhiId, 999);
                                }
                            }
                            else if (stepType == EnumSendTGRobotStepType.PhoneObtained)
                            {
                                // Once the phone-obtained step is finished, the pending text is
                                // cleared.
                                // job stands nowhere: SetPendingText(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), "");
                                CustomLog.AddLog(CustomLog.LogChannel.托管, GetString(335586));
                            }
                        }
                        // Returns inside the loop, so each call yields at most one item's text.
                        return msg;
                    }
                }
                // Reached when the array is null, the step is finished, or no item lies past the
                // stored index.
                result = "";
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, (string)GetString(496982));
                result = "";
            }
            return result;
        }
    }
}
