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
        /// Queues the scripted reply on a background task, unless this chat is still waiting for a
        /// knowledge-base answer; in that case nothing is queued and the waiting path decides what
        /// happens next.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void StartSendTuoGuanMsg(object chatItem, object swtItem, bool isSendMsg)
        {
            ProcessItemForSendMsg g = new ProcessItemForSendMsg();
            g.chatItem = (ModChatItem)chatItem;
            g.swtItem = (ModSwtPoolSyncItem)swtItem;
            g.isSendMsg = isSendMsg;
            try
            {
                bool isWaiting = ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)).IsWaitingForBaiduAI;
                if (!isWaiting)
                {
                    new TaskFactory().StartNew(new Action(g.SendMsg));
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading the script item or starting the task is logged here
                // and not rethrown, so one bad chat does not stop the caller's loop.
                ErrorLog.AddErrorLog(ex, (string)GetString(335262));
            }
        }

        /// <summary>
        /// Chooses the reply for one chat in a fixed order: knowledge-base wait, then branch
        /// script, then default script, then the no-answer setting. Each later source is tried only
        /// while the message is still empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SendTuoGuanMsg(object chatItem, object swtItem, bool isSendMsg)
        {
            WaitForBaiduAIItem g = new WaitForBaiduAIItem();
            g.chatItem = (ModChatItem)chatItem;
            string msg = "";

            // The wait happens only when the knowledge type is the AI knowledge base and a
            // cancellation source already exists. Without a source there is nothing that could end
            // the wait early, so the scripted path runs instead.
            if (GetKnowledgeType(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)) == ModRobotHuaShuItem.EnumRobotKnowledgeType.BaiduAIKnowledge
                && ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)).CancelTokenSourceForBaiduAIRobotMsg != null)
            {
                CancellationToken token = GetCancellationToken(((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)).CancelTokenSourceForBaiduAIRobotMsg);
                // Cancelling the source runs OnCanceled, which lets an AI answer that arrives
                // during the delay end the wait.
                token.Register(new Action(g.OnCanceled));

                string[] logParts = new string[6];
                logParts[0] = (string)GetString(496924);
                logParts[1] = (string)GetChatId(g.chatItem);
                logParts[2] = (string)GetString(496940);
                logParts[3] = (string)GetHuaShuKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem));
                logParts[4] = (string)GetString(171728);
                bool state = GetHuaShuState(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem));
                logParts[5] = state.ToString();
                WriteCustomLog(CustomLog.LogChannel.托管, ConcatTexts(logParts));

                ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)).IsWaitingForBaiduAI = true;
                // The wait is capped at SecondsToWaitForBaiduAIRobotMsg seconds; for example, 8
                // gives a delay of 8000 ms.
                Task waitTask = (Task)DelayTask(DaoRobot_BaiduAI.SecondsToWaitForBaiduAIRobotMsg * 1000, token);
                WriteCustomLog(CustomLog.LogChannel.托管, ConcatTwoTexts(GetString(496954), GetChatId(g.chatItem)));
                // This blocks the calling thread until the delay ends or the token is cancelled.
                WaitTask(waitTask);

                object huaShuItem = ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem);
                DateTime now = GetNow();
                // The next send is pushed back by the last step interval in seconds; for example,
                // an interval of 5 gives now plus 5000 ms. This path always returns without
                // sending anything itself.
                SetNextSendTime(huaShuItem, now.AddMilliseconds((double)(((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)).LastMsgInterval * 1000)));
                return;
            }

            if (HasText(GetBranchHuaShu(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem))))
            {
                SetHuaShuType(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem), ModRobotHuaShuItem.EnumHuaShuType.FenZhi);
                msg = (string)BuildReplyMsg(GetRobotConfig(swtItem), g.chatItem, GetBranchHuaShu(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)), GetHuaShuKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)));
            }

            if (IsEmptyText(msg) && HasText(GetDefaultHuaShu(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem))))
            {
                // The branch text is cleared when falling back to the default script, so a branch
                // that gave no message is not used again on the next turn.
                SetBranchHuaShu(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem), "");
                SetHuaShuType(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem), ModRobotHuaShuItem.EnumHuaShuType.Default);
                msg = (string)BuildReplyMsg(GetRobotConfig(swtItem), g.chatItem, GetDefaultHuaShu(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)), GetHuaShuKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)));
            }

            // The no-answer reply is used only when the caller asked to send and the chat has a
            // script key. Silent mode or AI-knowledge mode then drops it again.
            if (isSendMsg && IsEmptyText(msg) && HasText(GetHuaShuKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem))))
            {
                msg = (string)GetRobotSettingValue(swtItem, EnumRobotSettingKey.NoAnswerRecv);
                WriteDebug(ConcatThreeTexts(GetVisitorName(g.chatItem), GetString(496970), msg));
                if (ToBool(GetSilentSetting(swtItem)))
                {
                    msg = string.Empty;
                }
                if (GetKnowledgeType(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(g.chatItem)) == ModRobotHuaShuItem.EnumRobotKnowledgeType.BaiduAIKnowledge)
                {
                    msg = string.Empty;
                }
            }

            // An empty result means nothing is sent for this turn.
            if (!HasText(msg))
            {
                return;
            }
            SendSwtMsgTuoGuan((ModSwtPoolSyncItem)swtItem, g.chatItem, msg, null);
        }

        /// <summary>
        /// Tries the script steps in priority order: collecting visitor details while no phone is
        /// known, then asking for the phone, then the phone-obtained step. The first step that
        /// yields text wins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetStepMsgFromJson(object setting, object chatItem, object jsonText, object context)
        {
            string msg = "";
            if (HasText(jsonText))
            {
                JObject json = BelnoRix.ToJObject((string)jsonText, false);
                if (json != null)
                {
                    if (ContainsJsonKey(json, GetString(241376)) && !HasPhone(chatItem))
                    {
                        msg = GetStepMsg(setting, chatItem, EnumSendTGRobotStepType.XinXiCaiJi, JsonToString(GetJsonValue(json, GetString(241376))), context);
                    }

                    if (IsEmptyText(msg) && ContainsJsonKey(json, GetString(241394)))
                    {
                        if (!HasPhone(chatItem))
                        {
                            msg = GetStepMsg(setting, chatItem, EnumSendTGRobotStepType.GetPhone, JsonToString(GetJsonValue(json, GetString(241394))), context);
                        }
                        else
                        {
                            // When the phone is already known, the phone-asking step is marked
                            // complete so the script does not ask for it again.
                            CompleteStep(chatItem, EnumSendTGRobotStepType.GetPhone);
                        }
                    }

                    if (IsEmptyText(msg) && ContainsJsonKey(json, GetString(241414)) && HasPhone(chatItem))
                    {
                        msg = GetStepMsg(setting, chatItem, EnumSendTGRobotStepType.PhoneObtained, JsonToString(GetJsonValue(json, GetString(241414))), context);
                    }
                }
            }
            return msg;
        }

        /// <summary>
        /// Returns the first step item whose index is above the stored current index and advances
        /// that index. A stored index of 999 means the step is finished, and "" is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetStepMsg(object setting, object chatItem, EnumSendTGRobotStepType stepType, object stepItemsJson, object context)
        {
            string result;
            try
            {
                JArray items = BelnoRix.ToJArray((string)stepItemsJson, false);
                if (items != null && ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).GetCurrentIndex(stepType, (string)GetIndexKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem))) != 999)
                {
                    foreach (JToken item in items)
                    {
                        int index = TokenToInt(GetTokenValue(item, GetString(150556)));
                        if (index <= ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).GetCurrentIndex(stepType, (string)GetIndexKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem))))
                        {
                            continue;
                        }

                        // The last item is stored as 999 instead of its index, so the step counts
                        // as finished; for example, with 4 items, index 3 is stored as 999.
                        SetCurrentIndex(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), stepType, GetIndexKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)), index == GetTokenCount(items) - 1 ? 999 : index);
                        SetStepValue(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), TokenToValue(GetTokenValue(item, GetString(335312))));
                        object huaShuItem = ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem);
                        DateTime now = GetNow();
                        SetNextSendTime(huaShuItem, now.AddSeconds((double)TokenToNumber(GetTokenValue(item, GetString(335336)))));
                        ((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).LastMsgInterval = TokenToNumber(GetTokenValue(item, GetString(335336)));

                        // When the item's condition check holds, this item is skipped and the
                        // method calls itself for the next item. The index has already moved on,
                        // so each call advances and the recursion ends.
                        if (CheckStepCondition(setting, chatItem, stepType, item))
                        {
                            return GetStepMsg(setting, chatItem, stepType, stepItemsJson, context);
                        }

                        string chatText = (string)GetChatText(chatItem);
                        // Visitor text matching this fixed string is treated as empty, so it falls
                        // back to the plain message and is not placed into the template.
                        chatText = MatchesText(chatText, GetString(114496)) ? string.Empty : chatText;
                        string msg = string.Empty;

                        if (!IsBlank(chatText)
                            && GetTokenValue(item, GetString(335370)) != null
                            && !IsBlank(JsonToString(GetTokenValue(item, GetString(335370)))))
                        {
                            // The visitor's text is inserted into the item's template wherever the
                            // placeholder appears.
                            msg = (string)ReplaceText(JsonToString(GetTokenValue(item, GetString(335370))), GetString(118854), chatText);
                        }
                        else
                        {
                            msg = (string)JsonToString(GetTokenValue(item, GetString(120578)));
                            if (IsEmptyText(msg) && HasText(JsonToString(GetTokenValue(item, GetString(335370)))))
                            {
                                // An item that has only a template, with no usable visitor text,
                                // is logged and skipped.
                                WriteCustomLog(CustomLog.LogChannel.托管, FormatText(GetString(335408), new object[]
                                {
                                    GetIndexKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)),
                                    stepType,
                                    index,
                                    item.ToString(Formatting.None)
                                }));
                                return GetStepMsg(setting, chatItem, stepType, stepItemsJson, context);
                            }
                        }

                        // Reaching the last item ends the step. What happens next depends on the
                        // step type.
                        if (index == GetTokenCount(items) - 1)
                        {
                            if (stepType == EnumSendTGRobotStepType.XinXiCaiJi)
                            {
                                CompleteStep(chatItem, stepType);
                            }
                            else if (stepType == EnumSendTGRobotStepType.GetPhone)
                            {
                                // Phone collection may switch to another script group, up to the
                                // configured maximum. Resetting the index to -1 lets the new
                                // group's items start from index 0.
                                if (setting != null
                                    && IsAutoSwitchEnabled(setting)
                                    && GetSwitchCount(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)) < GetMaxSwitchCount(setting))
                                {
                                    ModChangeHuaShuDataByHuanJie_Single changeData = (ModChangeHuaShuDataByHuanJie_Single)BuildChangeHuaShuData(chatItem, ChangeHuaShuHuanJieModeEnum.AutoPoolTaoDian, stepType, GetHuaShuGroup(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)), context, false, false);
                                    ApplyChangeHuaShuData(changeData);
                                    SetCurrentIndex(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), stepType, GetIndexKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)), -1);
                                    object switchItem = ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem);
                                    SetSwitchCount(switchItem, GetSwitchCount(switchItem) + 1);
                                }
                                else
                                {
                                    CompleteStep(chatItem, stepType);
                                }
                            }
                            else if (stepType == EnumSendTGRobotStepType.PhoneObtained)
                            {
                                // Once the phone-obtained step is finished, the pending text is
                                // cleared.
                                SetPendingText(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), "");
                                WriteCustomLog(CustomLog.LogChannel.托管, GetString(335586));
                            }
                        }
                        return msg;
                    }
                }
                result = "";
            }
            catch (Exception ex)
            {
                // Errors, including bad JSON or token conversion failures, are logged and give an
                // empty message instead of being rethrown.
                ErrorLog.AddErrorLog(ex, (string)GetString(496982));
                result = "";
            }
            return result;
        }
    }
}
