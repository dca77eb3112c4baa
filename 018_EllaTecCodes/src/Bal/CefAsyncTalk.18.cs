/*
 * Answers the page's asynchronous chat-poll request for one chat and returns the result to the
 * page as a JavaScript call. onasyncTalk parses the JSON parameter, checks the chat id against the
 * current chat, and resolves the chat and its site. Any unshown live messages are serialized with
 * face-emoji codes converted to HTML. When there are none, permitted operators get history rows
 * from a DataTable, where each row's user type and name markers decide the name, label and text of
 * the message item built. After file links are substituted into matching records, the success
 * flag, error text and records go to the page's OnRecievedAsyncTalk.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtBusiness;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// Passed to GetMsgItem as the user type, in place of the Operator value, for operator
        /// history rows whose name carries the invite marker.
        /// </summary>
        private const int InviteOperatorUserType = 1999;

        /// <summary>
        /// The JIT keeps this method as a separate frame and does not inline it into its callers.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]

        private void onasyncTalk(object param)
        {
            // Response envelope that is always sent at the end, on success or failure, with the
            // success flag, the error text and the records.
            JObject head = new JObject();
            // Collects the message JSON objects for the page. Anything added before an exception
            // is still sent, with Success false.
            JArray records = new JArray();
            // Maps a file key from a robot file event to its link. Only history rows fill it.
            // After all rows are built, each key's placeholder is replaced in the record whose
            // MsgId matches.
            Dictionary<string, string> baiduGetNewFileList = new Dictionary<string, string>();
            // Stays false unless every step in the try block finishes.
            bool success = false;
            string errMsg = "";
            try
            {
                // A null param throws here, and the general catch turns that into the generic
                // error message.
                JObject requestJson = BelnoRix.ToJObject(param.ToString(), true);
                // A ChatId sent as an empty string or a JSON null converts to "", so the next
                // check rejects it as an empty parameter.
                string chatId = requestJson[ParamConst.ChatId].ToString();
                if (string.IsNullOrEmpty(chatId))
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }
                // The mismatch check applies only when a current chat with a session id exists.
                // With no current chat, any id passes on to verification.
                if (AsApplication.CurrentChatInfo != null
                    && AsApplication.CurrentChatInfo.SessionID != null
                    && AsApplication.CurrentChatInfo.SessionID != chatId)
                {
                    // Logs the requested id together with the current session id before rejecting
                    // the request, so a mismatch can be traced.
                    ErrorLog.AddLog("请求异步聊天时会话ID:" + chatId +" AsApplication.CurrentChatInfo.GetSiteId:"+ AsApplication.CurrentChatInfo.SessionID);
                    throw new LrException(LrErrorMsg.ParamerError);
                }

                ModChatItem chatItem;
                ModSwtPoolSyncItem site;
                // Resolves the chat item and its site from the id through out parameters. Both are
                // used unchecked below.
                LrCommonHelper.VerifyChatAndSite(chatId, out chatItem, out site);

                // Reads the messages not yet shown, starting from the chat's ShowMsgIndex.
                List<ModChatMsgItem> list =
                    chatItem.MsgList.GetShowChatList(chatItem.ShowMsgIndex, false);
                // Moves the index forward by the number returned, so the next poll starts after
                // these items. With an index of 10 and 3 new messages, the next call starts at 13.
                // An empty list leaves the index unchanged.
                chatItem.ShowMsgIndex = chatItem.ShowMsgIndex + list.Count;
                // With no new live messages the method falls back to building items from history
                // rows.
                if (list.Count == 0)
                {
                    // Admins and operators with purview k8 pass. Anyone else gets an LrException,
                    // and its text reaches the page as the error message.
                    if (!site.IsAdmin && !EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(site, EnumOperatorPurview.k8))
                    {
                        throw new LrException("当前访客无权限主动拉聊");
                    }
                    // ModChatItem.GetMsgHistoryDt stands nowhere: DataTable dt = chatItem.GetMsgHistoryDt(site);
                    DataTable dt = null;
                    // Rows are processed only when the table exists and has rows. Otherwise
                    // records stays empty and the call still succeeds.
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        // Rows are handled in table order, and each one adds at most one record.
                        foreach (DataRow dataRow in dt.Rows)
                        {
                            // userType and sendid must parse as integers. A non-numeric or empty
                            // value throws FormatException, and the outer catch then fails the
                            // whole response rather than skipping the row.
                            int uType = int.Parse(dataRow["userType"].ToString());
                            string sendname = dataRow["sendname"].ToString();
                            int sendId = int.Parse(dataRow["sendid"].ToString());
                            // Parsed with the current culture, so the stored text has to match
                            // that culture's date format.
                            DateTime sendTime = DateTime.Parse(dataRow["sendTime"].ToString());
                            // Passed to GetMsgItem. The admin html-content case and the robot
                            // branches set it to true.
                            bool isReadCircle = false;
                            string content = dataRow["msgContent"].ToString();
                            // Starts as a fresh item, so a branch that builds nothing leaves this
                            // default. It reaches records only if its MsgType is above zero.
                            ModChatMsgItem p1 = new ModChatMsgItem();
                            string msg;
                            // User types that match no case keep the default item.
                            switch (uType)
                            {
                                case (int)EnumMsgUserType.Client:
                                    // For WB chats, a name containing the line marker is blanked
                                    // before the client item is built.
                                    if (chatItem.AppType == EnumAppType.WB
                                        && sendname.Contains("@#$%line%$#@"))
                                    {
                                        sendname = (string)"";
                                    }
                                    p1 = site.GetMsgItem(uType, sendname, content, sendId.ToString(), sendTime, chatItem, false, EnumMsgType.Text, false);
                                    break;
                                case (int)EnumMsgUserType.Operator:

                                    // The name is left-trimmed and then loses as many leading
                                    // characters as the marker is long. The rest becomes the name
                                    // under the invite user type.
                                    if (sendname.Contains(PeldetraConst.OperatorInvite))
                                    {
                                        sendname = sendname.TrimStart().Remove(0, PeldetraConst.OperatorInvite.Length);
                                        p1 = site.GetMsgItem(InviteOperatorUserType, sendname, content, sendId.ToString(), sendTime, chatItem, false, EnumMsgType.Text, false);
                                        // Ends the operator case here, so invite rows skip the
                                        // time handling below.
                                        break;
                                    }
                                    // True for admins or for operators holding purview k54.
                                    bool isShowTime =
                                        site.IsAdmin ||
                                        EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(site, EnumOperatorPurview.k54);
                                    // ChatUtil/ModSwtVisitorInfo.AppVirtualType stands nowhere: sendname = ChatUtil.AparseMsgTime(sendname, sendTime, chatItem.SwtVisitorInfo.AppVirtualType, isShowTime);
                                    p1 = site.GetMsgItem(uType, sendname, content, sendId.ToString(), sendTime, chatItem, false, EnumMsgType.Text, false);
                                    break;
                                // For admin rows, the content argument is the label passed to
                                // GetMsgItem.
                                case (int)EnumMsgUserType.Admin:
                                    // An admin row with no content gets the fixed html-content
                                    // label and is flagged for the read circle.
                                    if (string.IsNullOrEmpty(content))
                                    {
                                        content = (string)"html内容";
                                        isReadCircle = true;
                                    }
                                    else
                                    {
                                        // ModChatItem.SetLastAdminMsgTime stands nowhere: chatItem.SetLastAdminMsgTime(DateTime.Now);
                                    }
                                    // Strips the kf_img1 token from the admin name before the item
                                    // is built.
                                    sendname = sendname.Replace("((kf_img1))", "");
                                    p1 = site.GetMsgItem(uType, sendname, content, sendId.ToString(), sendTime, chatItem, isReadCircle, EnumMsgType.Text, false);
                                    break;
                                // For these rows the name holds a system or robot marker. The
                                // branches below turn it into display text in msg, and an item is
                                // built only if msg ends up non-empty.
                                case (int)EnumMsgUserType.Other:
                                    // Reset per row, so text left over from an earlier row cannot
                                    // leak into this one.
                                    msg = string.Empty;
                                    // An exact match on this internal marker leaves the case
                                    // without an item.
                                    if (sendname == PeldetraConst.Info_SetUserNameById)
                                    {
                                        // 客户端内部消息 不显示
                                        break;
                                    }
                                    // For file send and receive markers, the row content (not the
                                    // name) goes into the file tip format.
                                    if (sendname.Equals(PeldetraConst.Info_AdminReceiceFile) || sendname.Equals(PeldetraConst.Info_AdminSendFile))
                                    {
                                        msg = string.Format(PeldetraConst.Tips_FileInfo, content);
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_SetOperator))
                                    {
                                        // Replace removes every occurrence of the marker, and Trim
                                        // then drops the spacing around the operator name.
                                        msg = string.Format(PeldetraConst.Tips_SetOperator, sendname.Replace(PeldetraConst.Info_SetOperator, "").Trim());
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_SetGroup))
                                    {
                                        msg = string.Format(PeldetraConst.Tips_SetGroup, sendname.Replace(PeldetraConst.Info_SetGroup, "").Trim());
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_TransferOperator))
                                    {
                                        // After the transfer marker is removed, the rest decides
                                        // between a transfer to an operator, to a group, or to
                                        // another target.
                                        msg = sendname.Replace(PeldetraConst.Info_TransferOperator, "");
                                        if (msg.StartsWith(PeldetraConst.Info_TransferToOperator))
                                        {
                                            // msg starts with the marker, so IndexOf returns 0 and
                                            // this drops the first three characters. For example,
                                            // "abcLi" becomes "Li".
                                            msg = msg.Substring(msg.IndexOf(PeldetraConst.Info_TransferToOperator) + 3);
                                            // Builds the tip from the head, the visitor's name,
                                            // the to-operator text, the target and the closing
                                            // text.
                                            msg = string.Concat(new string[] { PeldetraConst.Tips_TransferHead, chatItem.VisitorName, PeldetraConst.Tips_TransferToOperator, msg, PeldetraConst.Tips_TransferEnd });
                                        }
                                        else if (msg.StartsWith(PeldetraConst.Info_TransferToGroup))
                                        {
                                            // Drops the first four characters. The trailing
                                            // whitespace and then any trailing '|' are trimmed, so
                                            // "abcdSales| " ends as "Sales".
                                            msg = msg.Substring(msg.IndexOf(PeldetraConst.Info_TransferToGroup) + 4);
                                            msg = string.Concat(PeldetraConst.Tips_TransferToGroup, msg.TrimEnd().TrimEnd(new char[] { '|' }), PeldetraConst.Tips_TransferEnd);
                                        }
                                        else
                                        {
                                            // Any other transfer target uses the to-other text
                                            // around the visitor's name.
                                            msg = string.Concat(new string[] { PeldetraConst.Tips_TransferHead, chatItem.VisitorName, PeldetraConst.Tips_TransferToOther, msg, PeldetraConst.Tips_TransferEnd });
                                        }
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_BackSetGroup))
                                    {
                                        // Unlike the operator and group cases, no Trim is applied,
                                        // so spacing around the value stays in the tip.
                                        msg = string.Format(PeldetraConst.Tips_BackSetGroup, sendname.Replace(PeldetraConst.Info_BackSetGroup, ""));
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_InviteOperator))
                                    {
                                        // The invite marker is removed and the remaining text
                                        // fills the invite tip, without trimming.
                                        msg = string.Format(PeldetraConst.Tips_InviteOperator, sendname.Replace(PeldetraConst.Info_InviteOperator, ""));
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_OperatorNotice))
                                    {
                                        // The notice name sits between the first and second
                                        // separators, and the notice text follows the second. For
                                        // "N|Li|hello" with '|' as the separator, firstIndex is 1
                                        // and secondIndex is 4, giving the name "Li" and the text
                                        // "hello".
                                        int firstIndex = sendname.IndexOf(PeldetraConst.InfoSeparator);
                                        // If there is no second separator, secondIndex is -1 and
                                        // Substring throws. The outer catch then fails the whole
                                        // response.
                                        int secondIndex = sendname.IndexOf(PeldetraConst.InfoSeparator, firstIndex + 1);
                                        string noticeName = sendname.Substring(firstIndex + 1, secondIndex - firstIndex - 1);
                                        string noticeText = sendname.Remove(0, secondIndex + 1);
                                        msg = string.Format(PeldetraConst.Tips_OperatorNotice, noticeName, noticeText.Trim());
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_SystemNotice))
                                    {
                                        // The system notice text fills the tip format as it
                                        // stands, untrimmed.
                                        msg = string.Format(PeldetraConst.Tips_SystemNotice, sendname.Replace(PeldetraConst.Info_SystemNotice, ""));
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_VisitorNotice))
                                    {
                                        // The visitor notice text is trimmed before formatting.
                                        msg = string.Format(PeldetraConst.Tips_VisitorNotice, sendname.Replace(PeldetraConst.Info_VisitorNotice, "").Trim());
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_TransferChat))
                                    {
                                        // Needs at least three '|'-separated parts and uses the
                                        // second and third. With fewer parts msg stays empty and
                                        // no item is built.
                                        var transferParts = sendname.Split('|');
                                        if (transferParts.Length >= 3)
                                        {
                                            msg = string.Format(PeldetraConst.Tips_TransferChat, transferParts[1], transferParts[2]);
                                        }
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_Ignore))
                                    {
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.Info_TransferOperatorOperator))
                                    {
                                        // Needs at least three '|'-separated parts. parts[1] and
                                        // parts[2] fill the second and fourth format slots.
                                        var parts = sendname.Split('|');
                                        if (parts.Length >= 3)
                                        {
                                            // The third slot takes the first integer parsed from
                                            // the site's ChatNoReplyTransferedTime setting, which
                                            // is split on '|' and expects two values. The first
                                            // slot takes the row's send time.
                                            msg = string.Format("[系统提示] 时间:{0},工号[{1}]的客服超时未接,会话转接给工号[{2}]的客服\n会话来自:{3}",
                                                sendTime.ToString(),
                                                parts[1],
                                                BelnoRix.ToIntArray(site.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.ChatNoReplyTransferedTime), 2, new char[] { '|' })[0],
                                                parts[2]);
                                        }
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.botName))
                                    {
                                        // The send time is recorded even when the text is hidden.
                                        // So with HideXRobotQA set, the chat's robot time moves
                                        // forward but no item is built.
                                        if (sendname.StartsWith(PeldetraConst.botWelocomeBack))
                                        {
                                            chatItem.LastRobotSendTime = sendTime;

                                            var info = sendname.Replace(PeldetraConst.botWelocomeBack, "");

                                            // Removes a fixed inquiry tag from the text. Replace
                                            // strips every occurrence, not only the leading one.
                                            if (info.StartsWith("[发送询问]")) info = info.Replace("[发送询问]", "");

                                            if (!AsApplication.SystemSettingInfo.HideXRobotQA) msg = info;

                                            // Shown as an admin message whose label is the robot
                                            // display label, flagged for the read circle.
                                            uType = (int)EnumMsgUserType.Admin;
                                            // PeldetraManager.RobotShowName stands nowhere: content = PeldetraManager.RobotShowName;
                                            content = "#PeldetraManager.RobotShowName";
                                            isReadCircle = true;
                                        }
                                        else if (sendname.StartsWith(PeldetraConst.botShowSuggest))
                                        {
                                            chatItem.LastRobotSendTime = sendTime;

                                            // The suggestion text after the marker becomes the
                                            // message unless robot Q&A is hidden.
                                            var suggests = sendname.Replace(PeldetraConst.botShowSuggest, "");

                                            if (!AsApplication.SystemSettingInfo.HideXRobotQA) msg = suggests;

                                            uType = (int)EnumMsgUserType.Admin;
                                            content = "html内容";
                                            isReadCircle = true;
                                        }
                                        else if (sendname.StartsWith(PeldetraConst.botTransfterCallBack))
                                        {
                                            // The callback time is recorded before the visibility
                                            // check, so a hidden callback still updates
                                            // LastRobotSendTime.
                                            chatItem.LastRobotSendTime = sendTime;

                                            // The transfer callback also marks the bot invite
                                            // state on the chat. This happens even when its text
                                            // is hidden.
                                            // ModChatItem.SetTransBotInviteState stands nowhere: chatItem.SetTransBotInviteState(true);

                                            if (!AsApplication.SystemSettingInfo.HideXRobotQA) msg = sendname.Replace(PeldetraConst.botTransfterCallBack, "");

                                            uType = (int)EnumMsgUserType.Admin;
                                            content = "html内容";
                                            isReadCircle = true;
                                        }
                                        else if (sendname.StartsWith(PeldetraConst.botReply))
                                        {
                                            chatItem.LastRobotSendTime = sendTime;

                                            // Strips the reply marker, the reply tag and the agent
                                            // name from the text. The original sendname is still
                                            // tested for the agent name further down.
                                            var reply = sendname.Replace(PeldetraConst.botReply, "").Replace(PeldetraConst.botReplyTag, "").Replace(PeldetraConst.botAgent.zhengName, "");

                                            if (!AsApplication.SystemSettingInfo.HideXRobotQA) msg = reply;

                                            uType = (int)EnumMsgUserType.Admin;
                                            // Default label for robot replies. The steps below may
                                            // replace it.
                                            content = PeldetraManager.baiduAutoMsgName;
                                            isReadCircle = true;

                                            // The agent-name and label logic runs whenever the
                                            // reply is non-empty, even when HideXRobotQA keeps msg
                                            // empty.
                                            if (!string.IsNullOrEmpty(reply))
                                            {
                                                var agentName = string.Empty;
                                                try
                                                {
                                                    var hiddenInfo = string.Empty;
                                                    // Fills hiddenInfo by reference from the span marked
                                                    // with the hidden-info tag. The agent-name start and
                                                    // end markers are then stripped to leave the bare
                                                    // name.
                                                    CheckDataUtil.CleanMsgWithNotDisplayInfoUseSpanInHiddenInfo(reply, PeldetraConst.botHiddenInfoTag, ref hiddenInfo);
                                                    if (!string.IsNullOrEmpty(hiddenInfo))
                                                    {
                                                        agentName = hiddenInfo.Replace(PeldetraConst.botAgentNameStart, "").Replace(PeldetraConst.botAgentNameEnd, "").Trim();
                                                    }
                                                    // An agent name stored on the chat takes precedence
                                                    // over the one read from the hidden info in the
                                                    // reply.
                                                    // ModChatItem.GetRobotAgentInfo stands nowhere: if (chatItem.GetRobotAgentInfo() != null
                                                        // && !string.IsNullOrEmpty(chatItem.GetRobotAgentInfo().AgentName))
                                                    // {
                                                        // agentName = chatItem.GetRobotAgentInfo().AgentName.Replace(PeldetraConst.botAgentNameStart, "").Replace(PeldetraConst.botAgentNameEnd, "").Trim();
                                                    // }
                                                }
                                                catch
                                                { }

                                                // Checked against the unmodified sendname, because
                                                // reply had the agent name removed.
                                                if (sendname.Contains(PeldetraConst.botAgent.zhengName))
                                                {
                                                    content = PeldetraManager.baiduRobotZhiNengTiMsgName;
                                                }

                                                // Falls back to the default reply label if the
                                                // chosen one is empty.
                                                if (string.IsNullOrEmpty(content))
                                                {
                                                    content = PeldetraManager.baiduAutoMsgName;
                                                }

                                                // The agent name is added to the label only when the
                                                // channel switch is on and a name was found.
                                                // Otherwise the plain label is used.
                                                if (PublicData.IsShowQuDaoAgentRobotNameFuncSwitch
                                                    && !string.IsNullOrEmpty(agentName))
                                                {
                                                    content = string.Format(PeldetraConst.botAgentNameFormat, content, agentName);
                                                }
                                            }
                                        }
                                        else if (sendname.StartsWith(PeldetraConst.botsogouMan))
                                        {
                                            // Handled like the other robot replies, with the sogou
                                            // marker and tag stripped and the sogou label applied.
                                            chatItem.LastRobotSendTime = sendTime;

                                            var temp = sendname.Replace(PeldetraConst.botsogouMan, "").Replace(PeldetraConst.botSogouTag, "");

                                            if (!AsApplication.SystemSettingInfo.HideXRobotQA)
                                                msg = temp;

                                            uType = (int)EnumMsgUserType.Admin;
                                            content = SoGouTGManage.sogouAutoMsgName;
                                            isReadCircle = true;
                                        }
                                        else if (sendname.StartsWith(PeldetraConst.botShenman))
                                        {
                                            // Same pattern for this robot, with its own marker,
                                            // tag and label.
                                            chatItem.LastRobotSendTime = sendTime;

                                            var temp = sendname.Replace(PeldetraConst.botShenman, "").Replace(PeldetraConst.botShenmaTag, "");

                                            if (!AsApplication.SystemSettingInfo.HideXRobotQA)
                                                msg = temp;

                                            uType = (int)EnumMsgUserType.Admin;
                                            // ShenMaTGManage.ShenMaAutoMsgName stands nowhere: content = ShenMaTGManage.ShenMaAutoMsgName;
                                            content = "#ShenMaTGManage.ShenMaAutoMsgName";
                                            isReadCircle = true;
                                        }
                                        else if (sendname.StartsWith(PeldetraConst.botAIininiName))
                                        {
                                            // Event rows build no item, because msg is never set.
                                            // Exceptions while parsing them are swallowed.
                                            if (sendname.StartsWith(PeldetraConst.botAIininiNameEvent))
                                            {
                                                try
                                                {
                                                    var eventInfo = sendname.Replace(PeldetraConst.botAIininiNameEvent, "");
                                                    if (!string.IsNullOrEmpty(eventInfo))
                                                    {
                                                        var agentName = string.Empty;
                                                        var eventParts = eventInfo.Split('|');
                                                        // The agent name is the sixth '|'-separated field,
                                                        // with the start and end markers removed. At least
                                                        // six parts are needed.
                                                        if (eventParts != null && eventParts.Length != 0 && eventParts.Length > 5)
                                                        {
                                                            agentName = eventParts[5].Trim().Replace(PeldetraConst.botAgentNameStart, "").Replace(PeldetraConst.botAgentNameEnd, "").Trim();
                                                        }
                                                        // ModChatItem.GetRobotAgentInfo stands nowhere: if (!string.IsNullOrEmpty(agentName)
                                                            // && chatItem.GetRobotAgentInfo() != null
                                                            // && chatItem.GetRobotAgentInfo().AgentName != agentName)
                                                        // {
                                                            // chatItem.GetRobotAgentInfo().AgentName = agentName;
                                                        // }
                                                    }
                                                }
                                                catch
                                                { }
                                            }
                                            else if (sendname.StartsWith(PeldetraConst.botAIininiNameFileEvent))
                                            {
                                                try
                                                {
                                                    // A file event carries the key, name and token in
                                                    // the sixth, seventh and eighth '|'-separated
                                                    // fields. A missing field stays empty.
                                                    var fileInfo = sendname.Replace(PeldetraConst.botAIininiNameFileEvent, "");
                                                    if (!string.IsNullOrEmpty(fileInfo))
                                                    {
                                                        var fileKey = string.Empty;
                                                        var fileName = string.Empty;
                                                        var fileToken = string.Empty;
                                                        var fileParts = fileInfo.Split('|');
                                                        if (fileParts != null && fileParts.Length != 0)
                                                        {
                                                            if (fileParts.Length > 5) fileKey = fileParts[5].Trim();
                                                            if (fileParts.Length > 6) fileName = fileParts[6].Trim();
                                                            if (fileParts.Length > 7) fileToken = fileParts[7].Trim();
                                                        }
                                                        // A link is considered only when both the key and
                                                        // the token are present.
                                                        if (!string.IsNullOrEmpty(fileKey) && !string.IsNullOrEmpty(fileToken))
                                                        {
                                                            // The dictionary rejects a duplicate key. Add
                                                            // throws, the surrounding catch swallows it, and
                                                            // only the first link for that key is kept.
                                                            // PeldetraManager.GetNewFileUrl stands nowhere: baiduGetNewFileList.Add(fileKey, PeldetraManager.GetNewFileUrl(fileKey, fileName, fileToken));
                                                        }
                                                    }
                                                }
                                                catch
                                                { }
                                            }
                                        }
                                        else if (sendname.StartsWith(PeldetraConst.botAIininiNameDebugInfo))
                                        {
                                            // Debug rows show their fourth '|'-separated field,
                                            // and the user type is set to 0. No HideXRobotQA check
                                            // applies here.
                                            var info = sendname.Replace(PeldetraConst.botAIininiNameDebugInfo, "");
                                            if (!string.IsNullOrEmpty(info))
                                            {
                                                var array = info.Split(new char[] { '|' });
                                                if (array.Length > 3)
                                                {
                                                    msg = array[3].Trim();
                                                }
                                                // uType becomes 0 whenever the info text is
                                                // non-empty, even if there are too few fields to set
                                                // msg.
                                                uType = 0;
                                            }
                                        }
                                        else if (sendname.StartsWith(PeldetraConst.botAIininiNameDelayEvent))
                                        {
                                            // Delay rows show their second '|'-separated field,
                                            // again with the user type set to 0.
                                            var info = sendname.Replace(PeldetraConst.botAIininiNameDelayEvent, "");
                                            if (!string.IsNullOrEmpty(info))
                                            {
                                                var array = info.Split(new char[] { '|' });
                                                if (array.Length > 1)
                                                {
                                                    msg = array[1].Trim();
                                                }
                                                uType = 0;
                                            }
                                        }
                                        else if (sendname.StartsWith(PeldetraConst.botAIininiNameEntryEvent) || sendname.StartsWith(PeldetraConst.botAIininiNameInviteEvent))
                                        {
                                        }
                                        else
                                        {
                                            // Any other robot row shows its text with the robot
                                            // marker removed, under user type 0.
                                            msg = sendname.Replace(PeldetraConst.botName, "");
                                            uType = 0;
                                        }
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.botQQKFName))
                                    {
                                        // These markers are handled only for QQKF and QQAdvert
                                        // chats. For other app types msg stays empty.
                                        if (chatItem.AppType == EnumAppType.QQKF)
                                        {
                                            // The StartsWith test guarantees the prefix, so
                                            // Substring by its length removes the marker exactly.
                                            var tmp = sendname.Substring(PeldetraConst.botQQKFName.Length);
                                            if (!string.IsNullOrEmpty(tmp))
                                            {
                                                // Invite events keep msg empty, so no item is built.
                                                // The label still defaults to the system message
                                                // name when content is empty.
                                                if (tmp.StartsWith(PeldetraConst.botQQKFInviteEvent))
                                                {
                                                    if (String.IsNullOrEmpty(content))
                                                    {
                                                        // PeldetraManager.qqKFSystemMsgName stands nowhere: content = PeldetraManager.qqKFSystemMsgName;
                                                        content = "#PeldetraManager.qqKFSystemMsgName";
                                                    }
                                                    msg = string.Empty;
                                                    isReadCircle = false;
                                                }
                                                else if (tmp.StartsWith(PeldetraConst.botQQKFSearchEvent))
                                                {
                                                    // The search marker is cut off, and the remaining
                                                    // text becomes the message when it is non-empty.
                                                    tmp = tmp.Substring(PeldetraConst.botQQKFSearchEvent.Length);
                                                    if (!string.IsNullOrEmpty(tmp))
                                                    {
                                                        // The helper can rewrite the text, the user type and
                                                        // the label by reference. The label falls back to
                                                        // the system message name when it comes back empty.
                                                        // QQKFUtil stands nowhere: QQKFUtil.GetKFContentInfo(ref tmp, ref uType, ref content);
                                                        if (String.IsNullOrEmpty(content))
                                                        {
                                                            // PeldetraManager.qqKFSystemMsgName stands nowhere: content = PeldetraManager.qqKFSystemMsgName;
                                                            content = "#PeldetraManager.qqKFSystemMsgName";
                                                        }
                                                        msg = tmp;
                                                        isReadCircle = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // QQKFUtil stands nowhere: QQKFUtil.GetKFContentInfo(ref tmp, ref uType, ref content);
                                                    if (String.IsNullOrEmpty(content))
                                                    {
                                                        // PeldetraManager.qqKFSystemMsgName stands nowhere: content = PeldetraManager.qqKFSystemMsgName;
                                                        content = "#PeldetraManager.qqKFSystemMsgName";
                                                    }
                                                    // Any other QQKF text is shown as it stands, with
                                                    // the system label when content is empty.
                                                    msg = tmp;
                                                    isReadCircle = false;
                                                }
                                            }
                                        }
                                        else if (chatItem.AppType == EnumAppType.QQAdvert)
                                        {
                                            // For QQAdvert, a leading search marker is removed if
                                            // present before the text is parsed.
                                            var tmp = sendname.Substring(PeldetraConst.botQQKFName.Length);
                                            if (!string.IsNullOrEmpty(tmp))
                                            {
                                                if (tmp.StartsWith(PeldetraConst.botQQKFSearchEvent))
                                                {
                                                    tmp = tmp.Substring(PeldetraConst.botQQKFSearchEvent.Length);
                                                }

                                                var isAdvert = false;
                                                if (!string.IsNullOrEmpty(tmp))
                                                {
                                                    // Fills msg, the user type and the label by
                                                    // reference from the remaining text.
                                                    QQAdvertUtil.GetKFContentInfo(true, tmp, ref uType, ref msg, ref content, ref isAdvert);
                                                }
                                                // The label falls back to the system message name
                                                // even when the text was empty and nothing was
                                                // parsed.
                                                if (String.IsNullOrEmpty(content))
                                                {
                                                    // PeldetraManager.qqKFSystemMsgName stands nowhere: content = PeldetraManager.qqKFSystemMsgName;
                                                    content = "#PeldetraManager.qqKFSystemMsgName";
                                                }
                                                isReadCircle = false;
                                            }
                                        }
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.botAPPType))
                                    {
                                        // An app-type row shows a guess message when text follows
                                        // the marker, and an unknown-type message when it does
                                        // not.
                                        var tmp = sendname.Replace(PeldetraConst.botAPPType, "").Trim();
                                        if (!string.IsNullOrEmpty(tmp))
                                        {
                                            // PeldetraManager.AppTypeGuessFormat/RobotShowName stands nowhere: msg = string.Format(PeldetraManager.AppTypeGuessFormat, PeldetraManager.RobotShowName, tmp);
                                            msg = string.Format("#PeldetraManager.AppTypeGuessFormat", "#PeldetraManager.RobotShowName", tmp);
                                        }
                                        else
                                        {
                                            // PeldetraManager.AppTypeUnknownFormat/RobotShowName stands nowhere: msg = string.Format(PeldetraManager.AppTypeUnknownFormat, PeldetraManager.RobotShowName);
                                            msg = string.Format("#PeldetraManager.AppTypeUnknownFormat", "#PeldetraManager.RobotShowName");
                                        }
                                    }
                                    else if (sendname.StartsWith(PeldetraConst.botDouYinKF))
                                    {
                                        // Handled only for DouYinKF chats. Line breaks become
                                        // <br/>. "\r\n" is replaced first, so a CRLF turns into
                                        // one tag rather than leaving a stray "\r".
                                        if (chatItem.AppType == EnumAppType.DouYinKF)
                                        {
                                            msg = sendname.Replace(PeldetraConst.botDouYinKF, "").Replace("\r\n", "<br/>").Replace("\n", "<br/>");
                                        }
                                    }
                                    // In this case msg is passed in the position that the other
                                    // cases fill with sendname, and content carries the label.
                                    if (!string.IsNullOrEmpty(msg))
                                        p1 = site.GetMsgItem(uType, msg, content, sendId.ToString(), sendTime, chatItem, isReadCircle, EnumMsgType.Text, false);
                                    break;
                            }
                            // Only items with a MsgType above zero are sent, which filters out the
                            // default item left by rows that built nothing.
                            if (p1 != null && (int)p1.MsgType > 0)
                            {
                                records.Add(p1.GetJson());
                            }
                        }
                    }

                }
                else
                {
                    // Live messages are sent as JSON in list order.
                    foreach (ModChatMsgItem item in list)
                    {
                        // When robot Q&A is hidden, live messages that the client sends to the
                        // service are skipped.
                        // ChatUtil stands nowhere: if (ChatUtil.IsClientSendService(item) && AsApplication.SystemSettingInfo.HideXRobotQA)
                        // {
                            // continue;
                        // }
                        JObject o = item.GetJson();
                        // WeChat chats use the WeChat face conversion. All other app types use the
                        // Swt variant. Both rewrite the Content field in place.
                        bool isWx = chatItem.AppType == EnumAppType.WeChat;
                        if (isWx)
                        {
                            o[ParamConst.Content] = WXFaceHelper.ReplaceWXFaceToHtml(o[ParamConst.Content].ToString(), false);
                        }
                        else
                        {
                            o[ParamConst.Content] = WXFaceHelper.ReplaceSwtWXFaceToHtml(o[ParamConst.Content].ToString(), false);
                        }
                        records.Add(o);
                    }
                }
                // Only the history path fills this map, so it is empty whenever live messages were
                // found.
                if (baiduGetNewFileList.Count > 0)
                {
                    foreach (KeyValuePair<string, string> item in baiduGetNewFileList)
                    {
                        try
                        {
                            // Finds the first record whose MsgId equals the file key. A record
                            // with no MsgId before the match makes the lookup throw, and the empty
                            // catch then skips that key.
                            var jt = records.FirstOrDefault(dy => ((string)dy[ParamConst.MsgId]).ToString() == item.Key);
                            if (jt != null)
                            {
                                // The placeholder is built from the holder format, the tag and the
                                // key. Every occurrence of it in the record's content is replaced
                                // by the link.
                                var fileHolder = string.Format(PeldetraConst.NewFileHolderFormat, PeldetraConst.NewFileHolderTag, item.Key);
                                jt[ParamConst.Content] = jt[ParamConst.Content].ToString().Replace(fileHolder, item.Value);
                            }
                        }
                        catch 
                        {
                        }
                    }
                }
                // Reached only after all records and file links have been processed.
                success = true;
            }
            catch (LrException exp)
            {
                // The business-error text goes back to the page unchanged and is not logged here.
                errMsg = exp.Message;
            }
            catch (Exception exp)
            {
                // Unexpected failures are logged under the async-chat label, and the page receives
                // the generic error text.
                ErrorLog.AddErrorLog(exp, "请求异步聊天");
                errMsg = LrErrorMsg.Error;
            }
            head[ParamConst.Success] = success;
            head[ParamConst.Msg] = errMsg;
            head[ParamConst.Records] = records;
            // Runs on success and failure alike. The script is the callback name followed directly
            // by the compact single-line JSON and ParamConst.JsCallEnd.
            _parentForm.ExecuteJavascript(string.Concat("OnRecievedAsyncTalk", head.ToString(Formatting.None), ParamConst.JsCallEnd), ((string)"json"));
        }
    }
}
