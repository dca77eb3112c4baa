/*
 * Static helpers over the shared AsApplication chat and task lists. They answer three questions:
 * whether a url already appears in any open chat, which chat item (and optionally which site sync
 * item) a session id resolves to, and what contact fields a visitor's leave-message text holds.
 * The two guards report a missing chat or site through LrException.ThrowException. GetLeaveMessage
 * accepts two text layouts. For the free-text layout it calls the private MatchLeaveValue once per
 * label, threading each field's value through so that the first label found is kept.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public class LrCommonHelper
    {
        /// <summary>
        /// Whether the url is already known to the client (CefAsyncHome.8 JsSearchRepeat, beside JsSearchNew which searches
        /// the open chats): true when a chat of AsApplication.ChatList has it as its visitor's first url or as a track's
        /// page url; false for an empty url.
        /// </summary>
        public static bool IsRepeatUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            foreach (ModChatItem chat in AsApplication.ChatList.GetList())
            {
                if (chat.SwtVisitorInfo != null && string.Equals(chat.SwtVisitorInfo.FirstURL, url, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                // Null track entries are skipped rather than dereferenced.
                if (chat.SwtTrackInfos != null && chat.SwtTrackInfos.Any(t => t != null && string.Equals(t.PageUrl, url, StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VerifyChatAndSite(string sessionid, out ModChatItem chatItem, out ModSwtPoolSyncItem swtItem)
        {
            // A chat item that exists but carries an empty SessionID counts as missing and is
            // reported with LrErrorMsg.NoChat.
            chatItem = AsApplication.ChatList.GetChatItem(sessionid);
            if (chatItem == null || BelnoRix.IsEmpty(chatItem.SessionID))
            {
                LrException.ThrowException(LrErrorMsg.NoChat);
            }
            // The site sync item is keyed by the chat's AppID and AppUserId, so it is looked up
            // after the chat. A missing item or an empty SiteId is reported as LrErrorMsg.NoSite
            // followed by the AppID, e.g. NoSite + "42".
            swtItem = AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId);

            if (swtItem == null || BelnoRix.IsEmpty(swtItem.SiteId))
            {
                LrException.ThrowException(LrErrorMsg.NoSite + chatItem.AppID);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VerifyChat(string sessionid, out ModChatItem chatItem)
        {
            // The same chat check as VerifyChatAndSite, without the site lookup.
            chatItem = AsApplication.ChatList.GetChatItem(sessionid);
            if (chatItem == null || BelnoRix.IsEmpty(chatItem.SessionID))
            {
                LrException.ThrowException(LrErrorMsg.NoChat);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject GetLeaveMessage(string text)
        {
             try
             {
                // All seven fields start empty and are always written to the result, so a field
                // the text lacks comes back as an empty string.
                string email = "";
                String nickname = "";
                String qq = "";
                String weixin = "";
                String phone = "";
                String address = "";
                String reason = "";

                JObject leaveMsgItem = new JObject();

                // Text beginning with "~proto-" (case ignored for this test) is read line by line,
                // and any other text is searched for labels anywhere. A null text throws here and
                // ends in the catch.
                if (text.ToLower().StartsWith("~proto-"))
                {
                    // Lines split on Environment.NewLine only. If the text uses another line
                    // break, it stays one line and only a field at its start can match.
                    String[] texts = text.Split(new string[] {Environment.NewLine}, StringSplitOptions.None);

                    for(int i=0;i< texts.Length;i++)
                    {
                        // Every trimmed line is tested against every label, so a later line with
                        // the same label overwrites the earlier value.
                        String s = texts[i].Trim();

                        if(s.StartsWith("~proto-昵称～"))
                        {
                            nickname = s.Replace("~proto-昵称～", "");
                        }
                        // Phone and reason lines carry no "~proto-" marker. Substring(4) drops the
                        // four characters of "手机号：", so "手机号：12345" yields "12345".
                        if (s.StartsWith("手机号："))
                        {
                            phone = s.Substring(4);
                        }
                        if (s.StartsWith("~proto-QQ～"))
                        {
                            qq = s.Replace("~proto-QQ～", "");
                        }
                        if (s.StartsWith("~proto-微信～"))
                        {
                            weixin = s.Replace("~proto-微信～", "");
                        }
                        if (s.StartsWith("~proto-email～"))
                        {
                            email = s.Replace("~proto-email～", "");
                        }
                        if (s.StartsWith("~proto-住址～"))
                        {
                            address = s.Replace("~proto-住址～", "");
                        }
                        if (s.StartsWith("留言原因："))
                        {
                            // Substring(5) drops the five characters of "留言原因：", including the
                            // full-width colon.
                            reason = s.Substring(5);
                        }
                    }
                }
                else
                {
                    // Each field tries its synonym labels in order. MatchLeaveValue returns an
                    // already non-empty value unchanged, so the first label that matches wins.
                    nickname = MatchLeaveValue(text, nickname, "~proto-昵称～", null, null);
                    nickname = MatchLeaveValue(text, nickname, "~proto-姓名～", null, null);
                    nickname = MatchLeaveValue(text, nickname, "~proto-称呼～", null, null);
                    nickname = MatchLeaveValue(text, nickname, "~proto-name～", null, null);

                    phone = MatchLeaveValue(text, phone, "~proto-手机～", null, null);
                    phone = MatchLeaveValue(text, phone, "~proto-电话～", null, null);
                    phone = MatchLeaveValue(text, phone, "~proto-联系电话～", null, null);
                    phone = MatchLeaveValue(text, phone, "~proto-phone～", null, null);

                    qq = MatchLeaveValue(text, qq, "~proto-QQ～", null, null);
                    qq = MatchLeaveValue(text, qq, "~proto-QQ号～", null, null);
                    qq = MatchLeaveValue(text, qq, "~proto-QQ号码～", null, null);
                    qq = MatchLeaveValue(text, qq, "~proto-腾讯QQ～", null, null);

                    // The field word is removed after HTML tags are stripped, so a leftover "微信"
                    // does not stay in the id.
                    weixin = MatchLeaveValue(text, weixin, "~proto-微信～", null, "微信");
                    weixin = MatchLeaveValue(text, weixin, "~proto-微信号～", null, "微信号");
                    weixin = MatchLeaveValue(text, weixin, "~proto-weixin～", null, "weixin");
                    weixin = MatchLeaveValue(text, weixin, "~proto-wechat～", null, "wechat");

                    email = MatchLeaveValue(text, email, "~proto-email～", " ", null);
                    email = MatchLeaveValue(text, email, "~proto-邮箱～", " ", null);
                    email = MatchLeaveValue(text, email, "~proto-E-mail～", " ", null);
                    email = MatchLeaveValue(text, email, "~proto-电子邮箱～", " ", null);

                    address = MatchLeaveValue(text, address, "~proto-住址～", null, null);
                    address = MatchLeaveValue(text, address, "~proto-地址～", null, null);
                    address = MatchLeaveValue(text, address, "~proto-联系地址～", null, null);
                    address = MatchLeaveValue(text, address, "~proto-address～", null, null);

                    // The reason is whatever follows the last "~proto-leavereason" marker. Without
                    // a marker, Split returns the whole text as its single part, so the entire
                    // message becomes the reason.
                    String[] parts = text.Split(new string[] { "~proto-leavereason" }, StringSplitOptions.None);
                    reason = StringUtil.RemoveHtmlTag(parts[parts.Length - 1]);
                    // Only the first separator that the reason starts with is handled. Splitting
                    // on it and joining the pieces after the first removes that separator, e.g.
                    // "～call me" becomes "call me".
                    foreach (String prefix in new String[] { "～", "：", ":" })
                    {
                        if (reason.StartsWith(prefix))
                        {
                            reason = String.Concat(reason.Split(new string[] { prefix }, StringSplitOptions.None).Skip(1));
                            break;
                        }
                    }
                }

                // Email is stored under "msgemail", while the other keys match their field names.
                leaveMsgItem.Add("nickname", nickname);
                leaveMsgItem.Add("phone", phone);
                leaveMsgItem.Add("qq", qq);
                leaveMsgItem.Add("weixin", weixin);
                leaveMsgItem.Add("msgemail", email);
                leaveMsgItem.Add("address", address);
                leaveMsgItem.Add("leavereason", reason);

                return leaveMsgItem;
             }
             catch (Exception e)
             {
                 // Any failure is logged with the input text and returned to the caller as null
                 // rather than rethrown.
                 ErrorLog.AddErrorLog(e, "textContect:" + text);
                 return null;
             }
        }

        /// <summary>
        /// Returns value as is when it is already non-empty. Otherwise it extracts the text after
        /// label, which is found only when a line end or "&lt;br&gt;" follows it.
        /// </summary>
        private static string MatchLeaveValue(string text, string value, string label, string removeText, string removeAfterText)
        {
            if (!BelnoRix.IsEmpty(value))
            {
                return value;
            }

            // The escaped label is matched ignoring case, and the lazy group stops at the first
            // "<br>", "\n" or "\r\n". Only the first match is used, and a label at the very end of
            // the text with no terminator is not found.
            MatchCollection match = Regex.Matches(text, Regex.Escape(label) + "(.*?)((<br>)|\n|\r\n)", RegexOptions.IgnoreCase);
            if (match.Count == 0)
            {
                return value;
            }

            // The match still contains its terminator, so "~proto-QQ～12345<br>" becomes
            // "12345<br>" here before RemoveHtmlTag runs.
            String found = match[0].Value.Replace(label, "");
            if (!String.IsNullOrEmpty(removeText))
            {
                // The removal strings are applied as plain substring replacements, every
                // occurrence at once.
                found = found.Replace(removeText, "");
            }
            found = StringUtil.RemoveHtmlTag(found);
            if (!String.IsNullOrEmpty(removeAfterText))
            {
                found = found.Replace(removeAfterText, "");
            }
            return found;
        }
    }
}
