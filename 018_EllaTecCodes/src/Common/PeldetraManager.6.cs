/*
 * Decides whether customer-service messages and automatic tips may be sent in a chat, and prepares
 * reply text for it. The two allow checks share one gate: only BDTG chats of the two ZhiNengZiXun
 * source types whose private-setting source parameters contain a PELDETRA flag are judged, and all
 * other chats pass. Any exception in these checks also lets the message pass. The auto-message
 * check calls IsPELDETRAVisitor_ZNZX, which in turn first requires IsPELDETRAVisitor, so those
 * three form one chain. The other two helpers work on strings: one pulls distinct text snippets
 * out of an explanation block with a configured regex, and one rewrites keyword auto-reply markup
 * using per-account settings from the task pool.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using EllaTec.Codes.Common.SwtBusiness;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 小思特客户端专用管理
    /// </summary>
    public partial class PeldetraManager
    {

        /// <summary>
        /// Returns true to allow a manual customer-service message. For a flagged chat the result
        /// follows the IsOpenKfAutoTip switch, and then a minimum visitor-message count if one is
        /// set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAllowKFMsgCheck(ModChatItem chatItem)
        {
            // Allowed by default; only BDTG smart-consult chats whose source parameters carry an
            // PELDETRA flag can be refused.
            bool isTure = true;
            try
            {
                // A null chat skips every check and keeps the default of true.
                bool isCheck = chatItem != null;

                if (isCheck)
                {
                    bool isZnzx = false;
                    if (chatItem.AppType == EnumAppType.BDTG)
                    {
                        // If BaiDuTuiGuangInfo is null here, the exception is caught below and the
                        // message is allowed.
                        EnumBdtgSourceType sourceType = chatItem.BaiDuTuiGuangInfo.SourceType;
                        isZnzx = sourceType == EnumBdtgSourceType.ZhiNengZiXun
                            || sourceType == EnumBdtgSourceType.NewZhiNengZiXun;
                    }

                    if (isZnzx)
                    {
                        var setting = chatItem.PrivateSetting;

                        // Either flag found anywhere in _FromParamsNoDeal marks the chat. A null
                        // setting or an empty parameter string leaves the message allowed.
                        bool isPeldetraParam = setting != null
                            && !string.IsNullOrEmpty(setting._FromParamsNoDeal)
                            && (setting._FromParamsNoDeal.Contains(UiShowStringDef.PeldetraFromFlag1)
                                || setting._FromParamsNoDeal.Contains(UiShowStringDef.PeldetraFromFlag2));

                        if (isPeldetraParam)
                        {
                            // With the auto-tip switch off, the message is refused outright and no
                            // count is taken.
                            isTure = setting.IsOpenKfAutoTip;

                            //在线客服-自动提示
                            bool isCanReMsg = isTure && setting.KfAutoTipHasReplayCount > 0;

                            // A threshold of zero or less turns the count rule off, so the switch
                            // alone decides.
                            if (isCanReMsg)
                            {
                                int currentSidSendCount = 0;

                                // PublicClass.GetCurrentQuDaoSidVisitorMsgCount is tried first;
                                // when it reports failure, the count is rebuilt from the chat's
                                // message list.
                                bool isGetCount = PublicClass.GetCurrentQuDaoSidVisitorMsgCount(
                                    chatItem,
                                    ref currentSidSendCount);

                                if (!isGetCount)
                                {
                                    // The fallback count includes visitor, evaluation,
                                    // left-telephone and left-message entries, so any of these
                                    // moves the chat toward the threshold.
                                    currentSidSendCount = chatItem.MsgList.GetCountByExpression(x =>
                                        x.MsgSource == EnumMsgSource.Visitor
                                        || x.MsgSource == EnumMsgSource.Evaluate
                                        || x.MsgSource == EnumMsgSource.LeaveTelephone
                                        || x.MsgSource == EnumMsgSource.LeaveMsg);
                                }

                                // Example: with KfAutoTipHasReplayCount at 3, two counted messages
                                // refuse the message, while three or more allow it.
                                if (currentSidSendCount < setting.KfAutoTipHasReplayCount)
                                {
                                    isTure = false;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure in the checks errs toward sending the message.
                isTure = true;
            }

            return isTure;
        }

        /// <summary>
        /// Returns true to allow an automatic message. Flag1 is tested before Flag2, so when both
        /// flags are present only the switch decides and the visitor rule is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAllowKFAutoMsgCheck(ModChatItem chatItem)
        {
            bool isTure = true;
            try
            {
                bool isCheck = chatItem != null;

                if (isCheck)
                {
                    bool isZnzx = false;
                    // Non-BDTG chats, and BDTG chats of other source types, keep the default of
                    // true.
                    if (chatItem.AppType == EnumAppType.BDTG)
                    {
                        EnumBdtgSourceType sourceType = chatItem.BaiDuTuiGuangInfo.SourceType;
                        isZnzx = sourceType == EnumBdtgSourceType.ZhiNengZiXun
                            || sourceType == EnumBdtgSourceType.NewZhiNengZiXun;
                    }

                    if (isZnzx)
                    {
                        var setting = chatItem.PrivateSetting;

                        // Without settings or source parameters, or with neither flag present, the
                        // automatic message is allowed.
                        if (setting != null && !string.IsNullOrEmpty(setting._FromParamsNoDeal))
                        {
                            if (setting._FromParamsNoDeal.Contains(UiShowStringDef.PeldetraFromFlag1))
                            {
                                isTure = setting.IsOpenKfAutoTip;
                            }
                            else if (setting._FromParamsNoDeal.Contains(UiShowStringDef.PeldetraFromFlag2))
                            {
                                isTure = setting.IsOpenKfAutoTip;
                                if (isTure)
                                {
                                    // Flag2 sources also need an PELDETRA ZNZX visitor; otherwise the
                                    // auto message is refused even with the switch on.
                                    isTure = IsPELDETRAVisitor_ZNZX(chatItem);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // As in IsAllowKFMsgCheck, an exception such as a null BaiDuTuiGuangInfo results
                // in allowing the message.
                isTure = true;
            }

            return isTure;
        }

        /// <summary>
        /// Collects the distinct text pieces matched by the configured ExplainPRegex pattern, in
        /// first-seen order. It returns an empty list for null, empty or fully stripped input.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetBaiduRobotChatTypeValuesFromExplain(string sourceData)
        {
            List<string> messages = new List<string>();
            try
            {
                if (string.IsNullOrEmpty(sourceData)) { return messages; }
                // Known marker strings and doubled line breaks are removed before matching, so
                // they never show up as snippets.
                sourceData = sourceData
                    .Replace(UiShowStringDef.EndKfAutoBusy, "")
                    .Replace(UiShowStringDef.EndKfAutoFree, "")
                    .Replace(UiShowStringDef.KfAutoMsgType1, "")
                    .Replace(UiShowStringDef.KfAutoMsgType2, "")
                    .Replace(UiShowStringDef.KfAutoMsgType3, "")
                    .Replace("<br/><br/>", "");

                if (string.IsNullOrEmpty(sourceData)) { return messages; }

                if (!string.IsNullOrEmpty(sourceData))
                {
                    string pRegex = ModAppUtilsConstValue.Instance.ExplainPRegex;
                    // The pattern comes from shared configuration and is compiled on each call,
                    // ignoring case.
                    Regex regex = new Regex(pRegex, RegexOptions.IgnoreCase);
                    MatchCollection matches = regex.Matches(sourceData);

                    foreach (Match match in matches)
                    {
                        // A failure on one match skips only that match; the rest are still
                        // processed.
                        try
                        {
                            // Group 0 is the whole match, so any capture groups in the pattern are
                            // ignored.
                            string pContent = match.Groups[0].Value;

                            if (!string.IsNullOrEmpty(pContent))
                            {
                                // Matches that become empty after RemoveHtmlTag are dropped.
                                pContent = pContent.RemoveHtmlTag();

                                if (!string.IsNullOrEmpty(pContent))
                                {
                                    // A linear Contains check keeps duplicates out, so identical
                                    // texts from separate matches appear once.
                                    if (!messages.Contains(pContent))
                                    {
                                        messages.Add(pContent);
                                    }
                                }
                            }

                        }
                        catch
                        {
                        }
                    }
                }

            }
            catch
            {
            }

            // On an exception, the list built so far is returned, which may be empty.
            return messages;
        }

        /// <summary>
        /// True for any BDTG chat; otherwise true for a chat whose BDTG share data carries a
        /// non-empty XMsgFromNo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPELDETRAVisitor(ModChatItem chatItem)
        {
            bool isTure = false;
            try
            {
                bool isCheck = chatItem != null;

                if (isCheck)
                {
                    //百度推广访客
                    if (!isTure)
                    {
                        // Every BDTG chat counts as an PELDETRA visitor without further checks.
                        if (chatItem.AppType == EnumAppType.BDTG)
                        {
                            isTure = true;
                        }
                    }

                    //带来源编号的访客
                    if (!isTure)
                    {
                        // If GetBDTGShare throws or returns null, the resulting exception is
                        // caught and false is returned.
                        if (!string.IsNullOrEmpty(chatItem.GetBDTGShare().XMsgFromNo))
                        {
                            isTure = true;
                        }
                    }
                }

            }
            catch
            {

            }

            // Any error counts as not an PELDETRA visitor.
            return isTure;
        }

        /// <summary>
        /// True only for visitors already accepted by IsPELDETRAVisitor that either use the
        /// BaiduChatWindow or have an XMsgAdSource starting with BdAdWz or BdAdWz2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPELDETRAVisitor_ZNZX(ModChatItem chatItem)
        {
            bool isTure = false;
            try
            {
                bool isCheck = chatItem != null;

                // Both rules below require an PELDETRA visitor first.
                if (isCheck && IsPELDETRAVisitor(chatItem))
                {
                    //百度聊天窗口
                    if (!isTure)
                    {
                        if (chatItem.ChatWindow == EnumChatWindowType.BaiduChatWindow)
                        {
                            isTure = true;
                        }
                    }

                    //来源广告
                    if (!isTure)
                    {
                        // A null XMsgAdSource throws here, and the catch makes the result false.
                        if (chatItem.GetBDTGShare().XMsgAdSource.StartsWith(UiShowStringDef.BdAdWz)
                            || chatItem.GetBDTGShare().XMsgAdSource.StartsWith(UiShowStringDef.BdAdWz2))
                        {
                            isTure = true;
                        }
                    }
                }

            }
            catch
            {
            }

            return isTure;
        }

        /// <summary>
        /// Rewrites keyword auto-reply markup in sourceData using the account's KeyWordAutoReplay
        /// setting, returning the original text when nothing applies. isReplaceValue reports
        /// whether any match was replaced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceKeyWordAutoReplyInfo(string siteId, string userId, string sourceData, string keyword, ref bool isReplaceValue)
        {
            string emReValue = string.Empty;
            // This is cleared before the try, so every exit path, including exceptions, leaves it
            // false unless a replacement was made.
            isReplaceValue = false;
            try
            {
                emReValue = sourceData;
                // A null keyword throws on Trim, and the catch then returns sourceData unchanged.
                keyword = keyword.Trim().ToLower();

                // The task item for this site and user holds the settings. A missing entry, or an
                // item of another type, leaves the text as it is.
                ModSwtPoolSyncItem taskItem = AsApplication.SwtTaskList.Get(siteId, userId) as ModSwtPoolSyncItem;

                if (taskItem != null)
                {
                    if (!string.IsNullOrEmpty(sourceData))
                    {
                        if (!string.IsNullOrEmpty(keyword))
                        {
                            string orContent = taskItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.KeyWordAutoReplay) as string;

                            if (!string.IsNullOrEmpty(orContent))
                            {
                                // Each '=' in the setting is a placeholder. Filled with the
                                // lowered keyword it gives the inserted content; filled with the
                                // integer of EnumJsFunc.MRQueryFuncKeySplit it gives the search
                                // pattern.
                                string keywordContent = orContent.Replace("=", keyword);
                                string tomp9 = orContent.Replace("=", $"{(int)EnumJsFunc.MRQueryFuncKeySplit}");

                                string regex = $"{tomp9}";
                                string replace = $"$2{keywordContent}$3";

                                Regex reg = new Regex(regex, RegexOptions.IgnoreCase);

                                //匹配修改
                                MatchCollection mc = reg.Matches(sourceData);

                                if (mc != null && mc.Count > 0)
                                {
                                    // Each matched text is replaced at all of its occurrences in
                                    // the result text through string.Replace.
                                    foreach (Match m in mc)
                                    {
                                        try
                                        {
                                            string mtValue = m.Groups[0].Value;
                                            if (!string.IsNullOrEmpty(mtValue))
                                            {
                                                emReValue = emReValue.Replace(mtValue, replace);
                                                isReplaceValue = true;
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
                // On any error the result falls back to the untouched input, and any replacements
                // already made are discarded.
                emReValue = sourceData;
            }

            return emReValue;
        }
    }
}
