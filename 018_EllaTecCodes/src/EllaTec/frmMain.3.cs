/*
 * Rebuilds the browser's right-click menu on each Chromium context-menu event. Page context
 * supplies the first entries: an editable field, selected text, the media source URL and the link
 * URL. A JSON description held in Codes.Pool.AsApplication.Menu_SystemShowRightMenuDataInfo then
 * adds more. A type value in that description picks one of three branches; each looks up a chat
 * item and its sync task and gates entries on chat status, app type and operator rights, storing
 * chat details in Menu_SystemDataInfo. The description is cleared after use, a closing pass
 * removes back-to-back items of one marked type, and any exception is logged instead of rethrown.
 */
using Chromium.Event;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Chromium;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using System.Runtime.CompilerServices;


namespace EllaTec {
    public partial class frmMain : HtmlUIForm {

        /// <summary>
        /// 右键菜单显示前触发
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Browser_OnBeforeContextMenu(object sender, CfxOnBeforeContextMenuEventArgs args)
        {
            // Everything runs inside one try. An exception from any lookup, cast or menu call
            // stops the build at that point and leaves the items already added; the catch at the
            // end only logs.
            try
            {
                // Writes a custom log entry with a decoded message on every context-menu event,
                // before any menu work.
                AddCustomLog(this, DecodeString(14814));
                // The shared description string is parsed into a JObject. The null checks below
                // show it can come back null; then only the page-context entries and the debug
                // entry are built.
                JObject menuInfo = BelnoRix.ToJObject(Codes.Pool.AsApplication.Menu_SystemShowRightMenuDataInfo, false);
                // Short path: when the description's type key holds this decoded value, the
                // default menu is kept rather than rebuilt.
                if ((menuInfo != null) && StringEquals(ToObjectString(GetJObjectValue(menuInfo, DecodeString(14842))), DecodeString(14862)))
                {
                    // Only the item at position 1 of the default model is removed; every other
                    // default entry stays.
                    RemoveMenuItemAt(GetMenuModel(args), 1);
                    // Clearing is needed here because this path returns before the shared clearing
                    // further down. Without it, the next right-click would take this short path
                    // again.
                    Codes.Pool.AsApplication.Menu_SystemShowRightMenuDataInfo = "";
                    return;
                }
                // From here on the default entries are gone and every item is appended, so the
                // order of the code below is the order on screen.
                ClearMenu(GetMenuModel(args));
                // Item 114 is offered only when the clicked element is editable.
                if (IsEditable(GetMenuParams(args)))
                {
                    AddMenuItem(GetMenuModel(args), 114, DecodeString(14880));
                }
                // Item 113 needs selected text that IsNotEmpty accepts.
                if (IsNotEmpty(GetSelectionText(GetMenuParams(args))))
                {
                    AddMenuItem(GetMenuModel(args), 113, DecodeString(14888));
                }

                // Media entries need a non-empty source URL that does not contain the decoded
                // substring. A null or empty URL skips the whole switch.
                if (!string.IsNullOrEmpty(args.Params.SourceUrl) && !args.Params.SourceUrl.Contains(DecodeString(14896)))
                {
                    // Audio, File, Video and None share command id 39 and differ only in label.
                    // Image uses id 48 under its own test, and any other media type adds nothing.
                    switch (args.Params.MediaType)
                    {
                        case CfxContextMenuMediaType.Audio:
                            AddMenuItem(GetMenuModel(args), 39, DecodeString(14944));
                            break;

                        case CfxContextMenuMediaType.File:
                            AddMenuItem(GetMenuModel(args), 39, DecodeString(14960));
                            break;

                        case CfxContextMenuMediaType.Image:
                            // Reduced, the test passes when the URL contains any of the five
                            // configured server hosts, or its lower-cased form lacks the decoded
                            // substring, or it matches the decoded pattern. Example: a URL
                            // containing SWT_LKB_SERVER_HOST passes on the host alone, while a URL
                            // on none of the hosts passes only through the substring or pattern
                            // test. The host checks are case-sensitive; the substring check runs
                            // on ToLower.
                            if (!(!args.Params.SourceUrl.Contains(Codes.Pool.SystemPara.SWT_NEWFILESERVER_HOST) && !args.Params.SourceUrl.Contains(Codes.Pool.SystemPara.SWT_WKB_SERVER_HOST) && !args.Params.SourceUrl.Contains(Codes.Pool.SystemPara.SWT_LKB_SERVER_HOST) && !args.Params.SourceUrl.Contains(Codes.Pool.SystemPara.SWT_BDMA_SERVER_HOST) && !args.Params.SourceUrl.Contains(Codes.Pool.SystemPara.SWT_BDTT_SERVER_HOST) && (args.Params.SourceUrl.ToLower()).Contains(DecodeString(14976))) || Regex.IsMatch(args.Params.SourceUrl, DecodeString(15000)))
                            {
                                AddMenuItem(GetMenuModel(args), 48, DecodeString(15046));
                            }
                            break;

                        case CfxContextMenuMediaType.Video:
                            AddMenuItem(GetMenuModel(args), 39, DecodeString(15058));
                            break;

                        case CfxContextMenuMediaType.None:
                            AddMenuItem(GetMenuModel(args), 39, DecodeString(15074));
                            break;
                    }
                }
                // Item 38 needs a non-empty link URL matching the decoded pattern, compared
                // case-insensitively.
                if (IsNotEmpty(args.Params.LinkUrl) && Regex.IsMatch(args.Params.LinkUrl, DecodeString(15090), RegexOptions.IgnoreCase))
                {
                    AddMenuItem(GetMenuModel(args), 38, DecodeString(15114));
                }


                // All description-driven entries sit under this null check. A missing or
                // unparsable description skips them and also skips the clearing at the end of this
                // block.
                if (menuInfo != null)
                {
                    // Items 40 to 43 each follow their own flag key. A flag adds its item only
                    // when its text equals DecodeString(15156), the same value the branches below
                    // compare against.
                    if (StringEquals(ToObjectString(GetJObjectValue(menuInfo, DecodeString(15130))), DecodeString(15156)))
                    {
                        AddMenuItem(GetMenuModel(args), 40, DecodeString(15162));
                    }
                    if (StringEquals(ToObjectString(GetJObjectValue(menuInfo, DecodeString(15174))), DecodeString(15156)))
                    {
                        AddMenuItem(GetMenuModel(args), 41, DecodeString(15202));
                    }
                    if (StringEquals(ToObjectString(GetJObjectValue(menuInfo, DecodeString(15214))), DecodeString(15156)))
                    {
                        AddMenuItem(GetMenuModel(args), 42, DecodeString(15162));
                    }
                    if (StringEquals(ToObjectString(GetJObjectValue(menuInfo, DecodeString(15264))), DecodeString(15156)))
                    {
                        AddMenuItem(GetMenuModel(args), 43, DecodeString(15202));
                    }
                    // The type key then picks at most one of three branches through the else-if
                    // chain. A type matching none of them adds nothing more, but the description
                    // is still cleared.
                    if (StringEquals(ToObjectString(GetJObjectValue(menuInfo, DecodeString(14842))), DecodeString(15316)))
                    {
                        // Item 10 is added either way; only its label follows the IsFilterNullChat
                        // setting. Item 44 follows unconditionally.
                        if (Codes.Pool.AsApplication.SystemSettingInfo.IsFilterNullChat)
                        {
                            AddMenuItem(GetMenuModel(args), 10, DecodeString(15336));
                        }
                        else
                        {
                            AddMenuItem(GetMenuModel(args), 10, DecodeString(15354));
                        }
                        AddMenuItem(GetMenuModel(args), 44, DecodeString(15372));
                        // Chat id and account key come from the description. The account key later
                        // selects the sync task together with the chat's AppID.
                        string chatId = (string)ToObjectString(GetJObjectValue(menuInfo, DecodeString(6546)));
                        string accountKey = (string)ToObjectString(GetJObjectValue(menuInfo, DecodeString(15384)));
                        ModChatItem chat = (ModChatItem)Codes.Pool.AsApplication.ChatList.GetChatItem(chatId);
                        // A missing chat, or one with an empty SessionID, ends this branch after
                        // items 10 and 44, and Menu_SystemDataInfo is left untouched.
                        if ((chat != null) && !string.IsNullOrEmpty(chat.SessionID))
                        {
                            // With no sync task for this AppID and account key, the branch also
                            // ends here.
                            ModSwtPoolSyncItem task = Codes.Pool.AsApplication.SwtTaskList.Get(chat.AppID, accountKey);
                            if (task != null)
                            {
                                // Seven chat fields are serialized into the shared
                                // Menu_SystemDataInfo, with StartTime stored as a Unix timestamp
                                // through TimestampHelper. This happens before any rights check,
                                // so the data is stored even when no later entry qualifies.
                                JObject chatData = new JObject();
                                chatData[DecodeString(6546)] = chatId;
                                chatData[DecodeString(15384)] = accountKey;
                                chatData[DecodeString(9798)] = chat.AppID;
                                chatData[DecodeString(5740)] = chat.AppUserId;
                                chatData[DecodeString(15400)] = chat.Operator;
                                chatData[DecodeString(15420)] = TimestampHelper.DateTimeToUnix(chat.StartTime);
                                chatData[DecodeString(15446)] = chat.VisitorName;
                                Codes.Pool.AsApplication.Menu_SystemDataInfo = chatData.ToString();
                                // The menu type is read from its own key and parsed with
                                // BelnoRix.ToInt. Only 6, 2 and 3 change the entries below; any
                                // other value just leaves out the entries tied to them.
                                int menuType = BelnoRix.ToInt(ToObjectString(GetJObjectValue(menuInfo, DecodeString(15466))));
                                if (menuType == 6)
                                {
                                    // This check is negated: items 11 and 25 appear for an admin,
                                    // or when IsHasRight(k13) is false. The k49, k46, k38, k37 and
                                    // k36 checks have the same form, while k41, k15, k61 and k31
                                    // must be held.
                                    if (task.IsAdmin || !task.IsHasRight(EnumOperatorPurview.k13))
                                    {
                                        AddMenuItem(GetMenuModel(args), 11, DecodeString(15482));
                                        AddMenuItem(GetMenuModel(args), 25, DecodeString(15496));
                                    }
                                    // App-type gate for items 26 and 27: BDTG needs a Swt source,
                                    // SouGouTG needs a Chat_Swt source, and ByteDanceTG never
                                    // passes. Example: a SouGouTG chat with any other
                                    // SoGouTGInfo.SourceType gets neither item. Every type outside
                                    // those three passes this gate.
                                    if ((ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.BDTG || chat.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.Swt) && (ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.SouGouTG || chat.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt) && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.ByteDanceTG)
                                    {
                                        // SWT chats also need IsSupportInvite from the login
                                        // result to be exactly the string "1"; other app types
                                        // skip this check.
                                        if (ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.SWT || task.SwtLoginResult.IsSupportInvite == "1")
                                        {
                                            if (task.IsAdmin || !task.IsHasRight(EnumOperatorPurview.k49))
                                            {
                                                AddMenuItem(GetMenuModel(args), 26, DecodeString(15508));
                                            }
                                            if (task.IsAdmin || !task.IsHasRight(EnumOperatorPurview.k46))
                                            {
                                                AddMenuItem(GetMenuModel(args), 27, DecodeString(15520));
                                            }
                                        }
                                    }
                                }
                                // Item 28 depends only on menu type 2, with no rights check.
                                if (menuType == 2)
                                {
                                    AddMenuItem(GetMenuModel(args), 28, DecodeString(15532));
                                }
                                // Transfer and end entries need a status of Chating, Transfered or
                                // Transfering. The operator must not equal the decoded value
                                // DecodeString(6918), which the recall branch also tests.
                                if ((chat.Status == EnumChatState.Chating || chat.Status == EnumChatState.Transfered || chat.Status == EnumChatState.Transfering) && chat.Status != EnumChatState.RobotReception && !StringEquals(chat.Operator, DecodeString(6918)))
                                {
                                    // Comparing the operator with the task's UserID decides
                                    // ownership. Another operator's chat gets item 23 only for an
                                    // admin or a holder of k41; the owner always gets it.
                                    if (!StringEquals(chat.Operator, task.UserID))
                                    {
                                        if (task.IsAdmin || task.IsHasRight(EnumOperatorPurview.k41))
                                        {
                                            AddMenuItem(GetMenuModel(args), 23, DecodeString(15546));
                                        }
                                    }
                                    else
                                    {
                                        AddMenuItem(GetMenuModel(args), 23, DecodeString(15546));
                                        // Item 47 needs the Robot function authorization, plus
                                        // either the site setting IsRobotCanChat or the global
                                        // EnableSwtAutoTuoguanRobot. Its label follows the chat's
                                        // current IsTuoGuanRobot state.
                                        if (task.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot) && (task.SwtSettingInfo.IsRobotCanChat || Codes.Pool.AsApplication.SystemSettingInfo.EnableSwtAutoTuoguanRobot))
                                        {
                                            AddMenuItem(GetMenuModel(args), 47, chat.IsTuoGuanRobot ? DecodeString(15574) : DecodeString(15560));
                                        }
                                    }
                                    // Reduced, this is true when the app type is SWT, BDTG,
                                    // ByteDanceTG, SouGouTG, ALiOcpcTG, QQAdvert or Bilibili, or
                                    // when it is TG360 and either IsChat360() or IsChatSwt()
                                    // holds. Example: a Bilibili chat gives true, a WeChat chat
                                    // gives false, and a TG360 chat with both checks false gives
                                    // false.
                                    bool canEnd = !(ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.SWT && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.BDTG && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.ByteDanceTG && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.SouGouTG && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.ALiOcpcTG && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.QQAdvert && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.Bilibili && (ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.TG360 || !chat.TG360Info.IsChat360())) || (ModSwtPoolSyncItem.GetChatAppType(chat) == EnumAppType.TG360 && chat.TG360Info.IsChatSwt());
                                    if (canEnd)
                                    {
                                        // Item 46 always needs admin or k41, even when the agent
                                        // owns the chat, unlike item 23.
                                        if (task.IsAdmin || task.IsHasRight(EnumOperatorPurview.k41))
                                        {
                                            AddMenuItem(GetMenuModel(args), 46, DecodeString(15592));
                                        }
                                    }
                                }
                                // Item 24 needs menu type 3 and a status of Chating, OoChating or
                                // Transfered. Ownership is not checked in this branch.
                                if (menuType == 3 && (chat.Status == EnumChatState.Chating || chat.Status == EnumChatState.OoChating || chat.Status == EnumChatState.Transfered))
                                {
                                    if (task.IsAdmin || !task.IsHasRight(EnumOperatorPurview.k38))
                                    {
                                        AddMenuItem(GetMenuModel(args), 24, DecodeString(15606));
                                    }
                                }
                                // The current operator id is compared here, not the task's
                                // operator id used in the other ownership checks.
                                // GetChatFlag stands nowhere: if ((ModSwtPoolSyncItem.GetChatAppType(chat) == EnumAppType.BDTG || ModSwtPoolSyncItem.GetChatAppType(chat) == EnumAppType.ByteDanceTG || ModSwtPoolSyncItem.GetChatAppType(chat) == EnumAppType.SouGouTG || ModSwtPoolSyncItem.GetChatAppType(chat) == EnumAppType.TG360) && (chat.Status == EnumChatState.Chating && StringEquals(chat.Operator, Codes.Pool.AsApplication.UserInfo.AccountUserID)) && GetChatFlag(chat) == 1)
                                // {
                                    // AddMenuItem(GetMenuModel(args), 30, DecodeString(15620));
                                // }
                                if (task.IsAdmin || !task.IsHasRight(EnumOperatorPurview.k37))
                                {
                                    // Items 16, 33 and 34 do not depend on status or menu type, so
                                    // every chat that reaches this point gets at least items 33
                                    // and 34.
                                    AddMenuItem(GetMenuModel(args), 16, DecodeString(15634));
                                }
                                // This separator is added unconditionally. A repeat separator is
                                // dropped later only if its type name matches the decoded marker
                                // the closing pass compares.
                                args.Model.AddSeparator();
                                // IsHasRight gets a second argument of true here and for k61,
                                // unlike the one-argument calls above. Its effect is decided
                                // inside IsHasRight, so the two forms are not interchangeable
                                // without checking it.
                                if (task.IsHasRight(EnumOperatorPurview.k15, true))
                                {
                                    AddMenuItem(GetMenuModel(args), 15, DecodeString(15646));
                                }
                                if (task.IsHasRight(EnumOperatorPurview.k61, true))
                                {
                                    AddMenuItem(GetMenuModel(args), 12, DecodeString(15658));
                                }
                                // Items 33 and 34 are always added, with labels following IsTop
                                // and IsMsgNotice, so one id serves both directions of each
                                // toggle.
                                AddMenuItem(GetMenuModel(args), 33, chat.IsTop ? DecodeString(15684) : DecodeString(15670));
                                AddMenuItem(GetMenuModel(args), 34, chat.IsMsgNotice ? DecodeString(15720) : DecodeString(15702));
                                // canBlock is computed once and drives both the separator test and
                                // item 17.
                                bool canBlock = task.IsAdmin || !task.IsHasRight(EnumOperatorPurview.k36);
                                // Reduced, the separator is added when canBlock is true or the app
                                // type is SWT, BDTG, ByteDanceTG, SouGouTG, ALiOcpcTG or TG360.
                                // Example: a WeChat chat without block permission gets neither the
                                // separator nor item 17.
                                if (!(!canBlock && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.SWT && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.BDTG && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.ByteDanceTG && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.SouGouTG && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.ALiOcpcTG) || ModSwtPoolSyncItem.GetChatAppType(chat) == EnumAppType.TG360)
                                {
                                    args.Model.AddSeparator();
                                }
                                if (canBlock)
                                {
                                    AddMenuItem(GetMenuModel(args), 17, DecodeString(15738));
                                }
                                // Item 19 needs three things: site purview k22 in SitePV via
                                // SwtPurviewUtil.CheckSitePurview, an app type among SWT, BDTG,
                                // ByteDanceTG, SouGouTG, ALiOcpcTG or TG360, and the k31 right
                                // with a false argument.
                                if (SwtPurviewUtil.CheckSitePurview(task.SwtLoginResult.SitePV, EnumSitePurview.k22) && (!(ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.SWT && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.BDTG && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.ByteDanceTG && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.SouGouTG && ModSwtPoolSyncItem.GetChatAppType(chat) != EnumAppType.ALiOcpcTG) || ModSwtPoolSyncItem.GetChatAppType(chat) == EnumAppType.TG360))
                                {
                                    // Entry 49 is offered only while the chat has no clues. Entry
                                    // 19 needs only the k31 right.
                                    // GetClueCount stands nowhere: if (GetClueCount(chat) == 0 && task.IsHasRight(EnumOperatorPurview.k31, false))
                                    // {
                                        // AddMenuItem(GetMenuModel(args), 49, DecodeString(15752));
                                    // }
                                    if (task.IsHasRight(EnumOperatorPurview.k31, false))
                                    {
                                        AddMenuItem(GetMenuModel(args), 19, DecodeString(15764));
                                    }
                                }
                            }
                        }
                    }
                    else if (StringEquals(ToObjectString(GetJObjectValue(menuInfo, DecodeString(14842))), DecodeString(15782)))
                    {
                        // The second branch starts like the first, with item 10 under a
                        // setting-dependent label and item 44. The description supplies chat id
                        // and account key under the same keys.
                        if (Codes.Pool.AsApplication.SystemSettingInfo.IsFilterNullChat)
                        {
                            AddMenuItem(GetMenuModel(args), 10, DecodeString(15336));
                        }
                        else
                        {
                            AddMenuItem(GetMenuModel(args), 10, DecodeString(15354));
                        }
                        AddMenuItem(GetMenuModel(args), 44, DecodeString(15372));
                        string visitorChatId = (string)ToObjectString(GetJObjectValue(menuInfo, DecodeString(6546)));
                        string visitorAccountKey = (string)ToObjectString(GetJObjectValue(menuInfo, DecodeString(15384)));

                        ModChatItem visitorChat = (ModChatItem)Codes.Pool.AsApplication.ChatList.GetChatItem(visitorChatId);
                        // As in the first branch, a missing chat or empty SessionID ends the
                        // branch with nothing stored in Menu_SystemDataInfo.
                        if ((visitorChat != null) && !string.IsNullOrEmpty(visitorChat.SessionID))
                        {
                            // The sync task is found as in the first branch, by the chat's AppID
                            // and the account key from the description.
                            ModSwtPoolSyncItem visitorTask = Codes.Pool.AsApplication.SwtTaskList.Get(visitorChat.AppID, visitorAccountKey);
                            if (visitorTask != null)
                            {
                                // These are the same seven fields as the first branch in a
                                // different insertion order. JObject keeps insertion order, so the
                                // serialized text differs only in field order.
                                JObject visitorData = new JObject();
                                visitorData[DecodeString(6546)] = visitorChatId;
                                visitorData[DecodeString(9798)] = visitorChat.AppID;
                                visitorData[DecodeString(15384)] = visitorAccountKey;
                                visitorData[DecodeString(5740)] = visitorChat.AppUserId;
                                visitorData[DecodeString(15400)] = visitorChat.Operator;
                                visitorData[DecodeString(15420)] = TimestampHelper.DateTimeToUnix(visitorChat.StartTime);
                                visitorData[DecodeString(15446)] = visitorChat.VisitorName;
                                Codes.Pool.AsApplication.Menu_SystemDataInfo = visitorData.ToString();
                                // Here the invite entries 11, 25, 26 and 27 depend on Visiting
                                // status instead of a menu type, and get their own separator
                                // first.
                                if (visitorChat.Status == EnumChatState.Visiting)
                                {
                                    args.Model.AddSeparator();
                                    if (visitorTask.IsAdmin || !visitorTask.IsHasRight(EnumOperatorPurview.k13))
                                    {
                                        AddMenuItem(GetMenuModel(args), 11, DecodeString(15482));
                                        AddMenuItem(GetMenuModel(args), 25, DecodeString(15496));
                                    }
                                    if ((ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.BDTG || visitorChat.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.Swt) && (ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.SouGouTG || visitorChat.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt) && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.ByteDanceTG)
                                    {
                                        if (ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.SWT || visitorTask.SwtLoginResult.IsSupportInvite == "1")
                                        {
                                            if (visitorTask.IsAdmin || !visitorTask.IsHasRight(EnumOperatorPurview.k49))
                                            {
                                                AddMenuItem(GetMenuModel(args), 26, DecodeString(15508));
                                            }
                                            if (visitorTask.IsAdmin || !visitorTask.IsHasRight(EnumOperatorPurview.k46))
                                            {
                                                AddMenuItem(GetMenuModel(args), 27, DecodeString(15520));
                                            }
                                        }
                                    }
                                }
                                // This separator is unconditional, so a Visiting chat whose invite
                                // block added nothing ends up with two separators in a row.
                                args.Model.AddSeparator();
                                // Item 28 depends on WaitResponse status here, where the first
                                // branch used menu type 2.
                                if (visitorChat.Status == EnumChatState.WaitResponse)
                                {
                                    AddMenuItem(GetMenuModel(args), 28, DecodeString(15532));
                                }
                                // Items 23, 47 and 46 follow exactly the same rules as in the
                                // first branch.
                                if ((visitorChat.Status == EnumChatState.Chating || visitorChat.Status == EnumChatState.Transfered || visitorChat.Status == EnumChatState.Transfering) && visitorChat.Status != EnumChatState.RobotReception && !StringEquals(visitorChat.Operator, DecodeString(6918)))
                                {
                                    if (!StringEquals(visitorChat.Operator, visitorTask.UserID))
                                    {
                                        if (visitorTask.IsAdmin || visitorTask.IsHasRight(EnumOperatorPurview.k41))
                                        {
                                            AddMenuItem(GetMenuModel(args), 23, DecodeString(15546));
                                        }
                                    }
                                    else
                                    {
                                        AddMenuItem(GetMenuModel(args), 23, DecodeString(15546));
                                        if (visitorTask.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot) && (visitorTask.SwtSettingInfo.IsRobotCanChat || Codes.Pool.AsApplication.SystemSettingInfo.EnableSwtAutoTuoguanRobot))
                                        {
                                            AddMenuItem(GetMenuModel(args), 47, visitorChat.IsTuoGuanRobot ? DecodeString(15574) : DecodeString(15560));
                                        }
                                    }
                                    // Same reduction as canEnd above: one of the seven listed app
                                    // types, or TG360 with IsChat360() or IsChatSwt().
                                    bool visitorCanEnd = !(ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.SWT && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.BDTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.ByteDanceTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.SouGouTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.ALiOcpcTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.QQAdvert && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.Bilibili && (ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.TG360 || !visitorChat.TG360Info.IsChat360())) || (ModSwtPoolSyncItem.GetChatAppType(visitorChat) == EnumAppType.TG360 && visitorChat.TG360Info.IsChatSwt());
                                    if (visitorCanEnd)
                                    {
                                        if (visitorTask.IsAdmin || visitorTask.IsHasRight(EnumOperatorPurview.k41))
                                        {
                                            AddMenuItem(GetMenuModel(args), 46, DecodeString(15592));
                                        }
                                    }
                                }
                                // Entry 52 is for BDTG smart-consult sources only. The chat must
                                // be active or transferred and owned by the agent or seen by an
                                // admin. It must not be held by the given operator id, and its
                                // extra flag must equal the compared value.
                                // GetBdtgExtraFlag stands nowhere: if (ModSwtPoolSyncItem.GetChatAppType(visitorChat) == EnumAppType.BDTG && (visitorChat.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.ZhiNengZiXun || visitorChat.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.NewZhiNengZiXun) && (visitorChat.Status == EnumChatState.Chating || visitorChat.Status == EnumChatState.Transfered) && (visitorTask.IsAdmin || StringEquals(visitorChat.Operator, visitorTask.UserID)) && !StringEquals(visitorChat.Operator, DecodeString(6918)) && visitorChat.BaiduTuiGuangInfo != null && StringEquals(GetBdtgExtraFlag(visitorChat.BaiduTuiGuangInfo), DecodeString(15808)))
                                // {
                                    // AddMenuItem(GetMenuModel(args), 52, DecodeString(15814));
                                // }
                                // Entries 53 and 54 depend on the TG360 extra flag having
                                // different values. Entry 53 needs the form to be ready and not
                                // yet sent; entry 54 needs it ready and already sent.
                                // GetTg360ExtraFlag and IsTg360FormAllowed/Ready/Sent stand nowhere: if (ModSwtPoolSyncItem.GetChatAppType(visitorChat) == EnumAppType.TG360 && (visitorChat.Status == EnumChatState.Chating || visitorChat.Status == EnumChatState.Transfered) && (visitorTask.IsAdmin || StringEquals(visitorChat.Operator, visitorTask.UserID)) && !StringEquals(visitorChat.Operator, DecodeString(6918)) && visitorChat.TG360Info != null && StringEquals(GetTg360ExtraFlag(visitorChat.TG360Info), DecodeString(15808)))
                                // {
                                    // if (IsTg360FormAllowed(visitorChat))
                                    // {
                                        // if (IsTg360FormReady(visitorChat) && !IsTg360FormSent(visitorChat))
                                        // {
                                            // AddMenuItem(GetMenuModel(args), 53, DecodeString(15842));
                                        // }
                                    // }
                                // }
                                // GetTg360ExtraFlag and IsTg360FormAllowed/Ready/Sent stand nowhere: if (ModSwtPoolSyncItem.GetChatAppType(visitorChat) == EnumAppType.TG360 && (visitorChat.Status == EnumChatState.Chating || visitorChat.Status == EnumChatState.Transfered) && (visitorTask.IsAdmin || StringEquals(visitorChat.Operator, visitorTask.UserID)) && !StringEquals(visitorChat.Operator, DecodeString(6918)) && visitorChat.TG360Info != null && StringEquals(GetTg360ExtraFlag(visitorChat.TG360Info), DecodeString(15156)))
                                // {
                                    // if (IsTg360FormAllowed(visitorChat))
                                    // {
                                        // if (IsTg360FormReady(visitorChat) && IsTg360FormSent(visitorChat))
                                        // {
                                            // AddMenuItem(GetMenuModel(args), 54, DecodeString(15874));
                                        // }
                                    // }
                                // }
                                // In the visitor branch, entry 24 needs the agent to own the chat.
                                // The chat branch gates it on menu type 3 instead.
                                if (StringEquals(visitorChat.Operator, visitorTask.UserID) && (visitorChat.Status == EnumChatState.Chating || visitorChat.Status == EnumChatState.OoChating || visitorChat.Status == EnumChatState.Transfered))
                                {
                                    if (visitorTask.IsAdmin || !visitorTask.IsHasRight(EnumOperatorPurview.k38))
                                    {
                                        AddMenuItem(GetMenuModel(args), 24, DecodeString(15606));
                                    }
                                }
                                // GetChatFlag stands nowhere: if ((ModSwtPoolSyncItem.GetChatAppType(visitorChat) == EnumAppType.BDTG || ModSwtPoolSyncItem.GetChatAppType(visitorChat) == EnumAppType.ByteDanceTG || ModSwtPoolSyncItem.GetChatAppType(visitorChat) == EnumAppType.SouGouTG || ModSwtPoolSyncItem.GetChatAppType(visitorChat) == EnumAppType.TG360) && (visitorChat.Status == EnumChatState.Chating && StringEquals(visitorChat.Operator, Codes.Pool.AsApplication.UserInfo.AccountUserID)) && GetChatFlag(visitorChat) == 1)
                                // {
                                    // AddMenuItem(GetMenuModel(args), 30, DecodeString(15620));
                                // }
                                if (visitorTask.IsAdmin || !visitorTask.IsHasRight(EnumOperatorPurview.k37))
                                {
                                    // Item 16 uses the same negated k37 rule as the first branch,
                                    // independent of status.
                                    AddMenuItem(GetMenuModel(args), 16, DecodeString(15634));
                                }
                                args.Model.AddSeparator();
                                if (visitorTask.IsHasRight(EnumOperatorPurview.k15, true))
                                {
                                    AddMenuItem(GetMenuModel(args), 15, DecodeString(15646));
                                }
                                if (visitorTask.IsHasRight(EnumOperatorPurview.k61, true))
                                {
                                    AddMenuItem(GetMenuModel(args), 12, DecodeString(15658));
                                }
                                AddMenuItem(GetMenuModel(args), 33, visitorChat.IsTop ? DecodeString(15684) : DecodeString(15670));
                                AddMenuItem(GetMenuModel(args), 34, visitorChat.IsMsgNotice ? DecodeString(15720) : DecodeString(15702));
                                // The block rule and its separator test match the first branch.
                                bool visitorCanBlock = visitorTask.IsAdmin || !visitorTask.IsHasRight(EnumOperatorPurview.k36);
                                if (!(!visitorCanBlock && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.SWT && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.BDTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.ByteDanceTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.SouGouTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.ALiOcpcTG) || ModSwtPoolSyncItem.GetChatAppType(visitorChat) == EnumAppType.TG360)
                                {
                                    args.Model.AddSeparator();
                                }
                                if (visitorCanBlock)
                                {
                                    AddMenuItem(GetMenuModel(args), 17, DecodeString(15738));
                                }
                                // Reduced, this app-type test accepts SWT, BDTG, ByteDanceTG,
                                // SouGouTG, ALiOcpcTG, TG360 and also QQAdvert, one more type than
                                // the first branch. Site purview k22 and right k31 are still
                                // required for item 19.
                                if (SwtPurviewUtil.CheckSitePurview(visitorTask.SwtLoginResult.SitePV, EnumSitePurview.k22) && (!(ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.SWT && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.BDTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.ByteDanceTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.SouGouTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.ALiOcpcTG && ModSwtPoolSyncItem.GetChatAppType(visitorChat) != EnumAppType.TG360) || ModSwtPoolSyncItem.GetChatAppType(visitorChat) == EnumAppType.QQAdvert))
                                {
                                    // GetClueCount stands nowhere: if (GetClueCount(visitorChat) == 0 && visitorTask.IsHasRight(EnumOperatorPurview.k31, false))
                                    // {
                                        // AddMenuItem(GetMenuModel(args), 49, DecodeString(15752));
                                    // }
                                    if (visitorTask.IsHasRight(EnumOperatorPurview.k31, false))
                                    {
                                        AddMenuItem(GetMenuModel(args), 19, DecodeString(15764));
                                    }
                                }
                            }
                        }
                    }
                    else if (StringEquals(ToObjectString(GetJObjectValue(menuInfo, DecodeString(14842))), DecodeString(15906)) && IsNotEmpty(ToObjectString(GetJObjectValue(menuInfo, DecodeString(15928)))))
                    {
                        // The third branch needs its own type value plus a non-empty value under a
                        // second key. The type key is removed first, so Menu_SystemDataInfo
                        // receives every other incoming field as it is. This happens before the
                        // chat lookup, so it is stored even when no chat is found.
                        menuInfo.Remove(DecodeString(14842));
                        Codes.Pool.AsApplication.Menu_SystemDataInfo = menuInfo.ToString();
                        string recallChatId = (string)ToObjectString(GetJObjectValue(menuInfo, DecodeString(6546)));
                        ModChatItem recallChat = (ModChatItem)Codes.Pool.AsApplication.ChatList.GetChatItem(recallChatId);
                        if ((recallChat != null) && !string.IsNullOrEmpty(recallChat.SessionID))
                        {
                            // Unlike the other branches, the sync task is looked up with the
                            // chat's AppUserId as the second argument, not an account key from the
                            // description.
                            ModSwtPoolSyncItem recallTask = Codes.Pool.AsApplication.SwtTaskList.Get(recallChat.AppID, recallChat.AppUserId);
                            if (recallTask != null)
                            {
                                // A Terminated chat counts as closed unless its app type is
                                // WeChat, WKB, LKB, BDMA, TouTiao or DouYinKF; those types can
                                // still get item 32 after termination.
                                bool isClosedChat = recallChat.Status == EnumChatState.Terminated && !System.Linq.Enumerable.Contains<EnumAppType>(new EnumAppType[] { EnumAppType.WeChat, EnumAppType.WKB, EnumAppType.LKB, EnumAppType.BDMA, EnumAppType.TouTiao, EnumAppType.DouYinKF }, ModSwtPoolSyncItem.GetChatAppType(recallChat));
                                // Any one condition hides item 32: a closed chat; an Inviting
                                // chat; a Chating chat held by the decoded operator value without
                                // k58; a Visiting chat without k49; another operator's chat
                                // without k24; a Visiting BDTG chat whose source is not Swt, or
                                // SouGouTG not Chat_Swt; or a ReVisit ByteDanceTG chat with
                                // AwakeFlag and IsHasSendAwakeMsg both 1. Example: a Terminated
                                // WeChat chat the agent owns, where k49 is held, shows item 32.
                                bool hideRecall = isClosedChat
                                    || recallChat.Status == EnumChatState.Inviting
                                    || (recallChat.Status == EnumChatState.Chating && StringEquals(recallChat.Operator, DecodeString(6918)) && !recallTask.IsHasRight(EnumOperatorPurview.k58, true))
                                    || (recallChat.Status == EnumChatState.Visiting && !recallTask.IsHasRight(EnumOperatorPurview.k49, true))
                                    || (!StringEquals(recallChat.Operator, recallTask.UserID) && !StringEquals(recallChat.Operator, DecodeString(6918)) && !recallTask.IsHasRight(EnumOperatorPurview.k24, true))
                                    || (ModSwtPoolSyncItem.GetChatAppType(recallChat) == EnumAppType.BDTG && recallChat.Status == EnumChatState.Visiting && recallChat.BaiduTuiGuangInfo.SourceType != EnumBdtgSourceType.Swt)
                                    || (ModSwtPoolSyncItem.GetChatAppType(recallChat) == EnumAppType.SouGouTG && recallChat.Status == EnumChatState.Visiting && recallChat.SoGouTGInfo.SourceType != EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt)
                                    || (ModSwtPoolSyncItem.GetChatAppType(recallChat) == EnumAppType.ByteDanceTG && recallChat.Status == EnumChatState.ReVisit && recallChat.ByteDanceTuiGuangInfo.AwakeFlag == 1 && recallChat.ByteDanceTuiGuangInfo.IsHasSendAwakeMsg == 1);
                                if (!hideRecall)
                                {
                                    AddMenuItem(GetMenuModel(args), 32, DecodeString(15948));
                                }
                            }
                        }
                    }

                    // Clearing after any branch makes each description apply to one menu only. It
                    // is skipped when parsing returned null.
                    Codes.Pool.AsApplication.Menu_SystemShowRightMenuDataInfo = "";
                }

                // When SystemPara.IsDebug is set, item 36 is appended after all description
                // entries.
                if (Codes.Pool.SystemPara.IsDebug)
                {
                    // The separator is added only when the menu already has items, so a menu
                    // holding only the debug entry does not start with a separator.
                    if (args.Model.Count > 0)
                    {
                        args.Model.AddSeparator();
                    }
                    AddMenuItem(GetMenuModel(args), 36, DecodeString(12168));
                }

                // Closing pass: an item is marked when both it and the item before it have a type
                // name equal to DecodeString(15960). Example: matching items at indexes 3, 4 and 5
                // mark 4 and 5 and keep 3.
                List<int> duplicateIndexes = new List<int>();
                string previousType = "";
                for (int i = 0; i < args.Model.Count; i++)
                {
                    CfxMenuItemType itemType = args.Model.GetTypeAt(i);
                    if (StringEquals(previousType, DecodeString(15960)) && StringEquals(itemType.ToString(), previousType))
                    {
                        duplicateIndexes.Add(i);
                    }
                    previousType = itemType.ToString();
                }
                // Removing from the highest index down keeps the other marked indexes valid.
                // Removing 4 first would shift the item at 5 down to 4, and the wrong item would
                // go.
                duplicateIndexes.Reverse();
                foreach (int index in duplicateIndexes)
                {
                    RemoveMenuItemAt(GetMenuModel(args), index);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with a decoded context string and swallowed, so the
                // browser still shows whatever menu was built up to the failure.
                ErrorLog.AddErrorLog(ex, DecodeString(15982));
            }
        }
    }
}
