/*
 * Reads the tracking-source text that comes with a chat message and applies it to the chat. It
 * marks the chat as BDTG, passes the first source segment to chat.BaiDuTuiGuangInfo and takes a
 * keyword from its pipe-separated fields. When PeldetraManager.isOpenReplaceSWTZXKeyWord is on,
 * that keyword can become Customer.ToSend, fill pending auto-reply messages and track contents,
 * and trigger a keyword auto-reply message. It then merges SendKeywords into Customer.Keywords and
 * fills or rewrites the customer's area and address from the tracked location. For real-time
 * messages it may finally call SetInterceptOtherBDTGUser. All state is shared through the chat
 * object and static settings, and catch blocks at several levels end a step silently, so changes
 * made before a failure stay in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// NoInlining keeps this method as its own stack frame. siteIndex is only passed on to
        /// SetInterceptOtherBDTGUser. msgId is the prefix of the ids of every message added here.
        /// time is stamped on those messages and compared with SiteLoginTime at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessBdtgSource(int siteIndex, string sourceText, int msgId, DateTime time, string fromUser, ModChatItem chat, bool isRealTime)
        {
            try
            {
                string source = string.Empty;
                // RemoveEmptyEntries drops empty segments, so only the first non-empty one is
                // used: "a<sep><sep>b" gives "a". If the text holds only separators, the array is
                // empty and the raw sourceText is used unchanged.
                string[] sources = sourceText.Split(new char[] { PeldetraManager.CurrentBaiduTGInfo66Split }, StringSplitOptions.RemoveEmptyEntries);
                if (sources != null && sources.Length != 0)
                {
                    source = sources[0];
                }
                else
                {
                    source = sourceText;
                }
                // Set before the emptiness check, so even an empty source marks the chat as BDTG,
                // and the intercept check at the end still sees that type.
                chat.AppType = EnumAppType.BDTG;
                if (source.IsNotEmpty())
                {
                    // Only the first two fields matter. For " kw | plan" the keyword is "kw". For
                    // " | plan" the first field trims to empty, so "plan" is used instead.
                    string[] parts = source.Split(new char[] { '|' });
                    // Receives the whole segment, not only the parsed fields. The later steps read
                    // SendKeywords, Location and DicPeldetraAndWordInfo from this same
                    // BaiDuTuiGuangInfo object.
                    chat.BaiDuTuiGuangInfo.SetSource(source, EnumBdtgSourceType.Swt, chat.Referrer);
                    if (chat.BaiDuTuiGuangInfo != null)
                    {
                        string value = string.Empty;
                        string text2 = string.Empty;
                        if (parts.Length != 0)
                        {
                            value = parts[0].Trim();
                        }
                        if (parts.Length > 1)
                        {
                            text2 = parts[1].Trim();
                            // The second field only fills in when the first is empty. A non-empty
                            // first field always wins.
                            if (text2.IsNotEmpty() && string.IsNullOrEmpty(value))
                            {
                                value = text2;
                            }
                        }
                        // This flag gates the auto-reply block further down. It becomes true only
                        // when the feature is on, a customer exists, the keyword is non-empty, the
                        // message list is loaded, no keyword reply has been made yet and
                        // HaoyouLabelInitFlag is at least 3.
                        bool hasKeyWordToReply = false;
                        if (PeldetraManager.isOpenReplaceSWTZXKeyWord)
                        {
                            if (chat.Customer != null)
                            {
                                // An empty ToSend always takes the new keyword. A different
                                // existing ToSend is replaced only when the customer's Label
                                // yields no label text, so customers with a label keep their
                                // current ToSend.
                                if (string.IsNullOrWhiteSpace(Convert.ToString(chat.Customer.ToSend)))
                                {
                                    if (value.IsNotEmpty())
                                    {
                                        chat.Customer.ToSend = value;
                                        // IsKeyWordSet records that ToSend was taken from this
                                        // source.
                                        chat.BaiDuTuiGuangInfo.IsKeyWordSet = true;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(value))
                                    {
                                        if (Convert.ToString(chat.Customer.ToSend) != value)
                                        {
                                            bool hasLabel = false;
                                            string customerLabel = Convert.ToString(chat.Customer.Label);
                                            if (!string.IsNullOrEmpty(customerLabel))
                                            {
                                                string labelText = customerLabel.GetLabelText();
                                                if (!string.IsNullOrWhiteSpace(labelText))
                                                {
                                                    hasLabel = true;
                                                }
                                            }
                                            if (!hasLabel)
                                            {
                                                chat.Customer.ToSend = value;
                                                chat.BaiDuTuiGuangInfo.IsKeyWordSet = true;
                                            }
                                        }
                                    }
                                }
                                // The flag is checked against the parsed keyword, but the reply
                                // built later uses Customer.ToSend. On a labelled customer these
                                // can differ. With HaoyouLabelInitFlag 2 no reply is planned; with
                                // 3 or more it is.
                                if (value.IsNotEmpty() && chat.BaiDuTuiGuangInfo.IsLoadMsgList && !chat.BaiDuTuiGuangInfo.IsKeyWordReplied)
                                {
                                    if (!(chat.HaoyouLabelInitFlag < 3))
                                    {
                                        hasKeyWordToReply = true;
                                    }
                                }
                            }
                        }
                        // This trimmed value is used twice: for the description message just below
                        // and for merging into Customer.Keywords further down.
                        string sendKeywords = chat.BaiDuTuiGuangInfo.SendKeywords.Trim();
                        if (sendKeywords.IsNotEmpty())
                        {
                            string shuoMing = sendKeywords.ToHtmlText();
                            // The description text is converted to HTML first and looked up in the
                            // message list. The message is added only when no match exists, so
                            // processing the same chat again does not duplicate it.
                            List<ModChatMsgItem> tGShuoMingMsg = chat.MsgList.GetTGShuoMingMsg(shuoMing);
                            if (tGShuoMingMsg == null || tGShuoMingMsg.Count == 0)
                            {
                                // The new message id is msgId followed by a fixed suffix, which
                                // ties it to the message that carried the source.
                                string mesgForReturn = string.Concat(msgId.ToString(), GetString(130672));
                                addUserMsg(0, shuoMing, fromUser, mesgForReturn, time, chat, false, EnumMsgType.Text, "", false);
                            }
                        }
                        chat.MsgList.UpdateTrackMsgKeyword(chat.LabelName);
                        if (PeldetraManager.isOpenReplaceSWTZXKeyWord)
                        {
                            try
                            {
                                // Rewrites auto-reply messages still waiting for a keyword. Each
                                // one's first label is cut at the separator and looked up in
                                // DicPeldetraAndWordInfo. Messages with no label, no entry, an empty
                                // keyword or no configured reply text are left unchanged.
                                List<ModChatMsgItem> notDealMsgs = chat.MsgList.GetTGNotDealKeyWordAutoReplyMsg();
                                if (notDealMsgs != null && notDealMsgs.Count > 0)
                                {
                                    // Collects the JSON form of every message rewritten in the
                                    // loop. It is sent to the page only if this chat is the one on
                                    // screen.
                                    JArray replies = new JArray();
                                    foreach (ModChatMsgItem msgItem in notDealMsgs)
                                    {
                                        try
                                        {
                                            string firstLabel = string.Empty;
                                            // The label comes back through the ref parameter. It
                                            // stays empty when the content has none, and the
                                            // message is then skipped.
                                            PeldetraManager.GetFirstALabelFromText(msgItem.MsgContent, ref firstLabel);
                                            if (!firstLabel.IsNotEmpty())
                                            {
                                                continue;
                                            }
                                            string labelSeparator = GetString(130680);
                                            if (firstLabel.Contains(labelSeparator))
                                            {
                                                // Only the text before the first separator is kept
                                                // as the lookup key. "tag1" followed by the
                                                // separator and more text becomes "tag1".
                                                firstLabel = firstLabel.Substring(0, firstLabel.IndexOf(labelSeparator));
                                            }
                                            if (!firstLabel.IsNotEmpty())
                                            {
                                                continue;
                                            }
                                            if (chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo == null || chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo.Count <= 0)
                                            {
                                                continue;
                                            }
                                            if (!chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo.ContainsKey(firstLabel))
                                            {
                                                continue;
                                            }
                                            string keyWord = chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo[firstLabel].Trim();
                                            if (!keyWord.IsNotEmpty())
                                            {
                                                continue;
                                            }
                                            string reply = string.Empty;
                                            // The reply template is read only when the
                                            // KeyWordAutoReplay bool setting is on. Otherwise
                                            // reply stays empty and the message is skipped.
                                            if (SwtSettingInfo.GetBoolValue(EnumSwtSettingParaKey.KeyWordAutoReplay))
                                            {
                                                reply = SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.KeyWordAutoReplay);
                                            }
                                            if (!reply.IsNotEmpty())
                                            {
                                                continue;
                                            }
                                            // The template's placeholder token is replaced by the
                                            // keyword. The result is framed by a fixed prefix, the
                                            // label and a fixed separator. MsgContent is
                                            // overwritten in memory whether or not the page is
                                            // later updated.
                                            reply = reply.Replace(GetString(118854), keyWord);
                                            reply = string.Concat(GetString(130720), firstLabel, GetString(130888), reply);
                                            msgItem.MsgContent = reply;
                                            // Only messages that reach this point go into the
                                            // update sent to the page. A failure inside one
                                            // message skips just that message.
                                            replies.Add(msgItem.ToJObject());
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    // The page is updated only when this chat is the one currently
                                    // open. For other chats the edited MsgContent stays in memory
                                    // only.
                                    if (AsApplication.CurrentChatInfo.ChatId.IsNotEmpty() && AsApplication.CurrentChatInfo.ChatId == chat.ChatId)
                                    {
                                        if (replies != null && replies.Count > 0)
                                        {
                                            JObject jobject = new JObject();
                                            jobject.Add(GetString(130900), replies);
                                            // The replies array is stored under one key of a JSON
                                            // object. That JSON is placed between a fixed script
                                            // prefix and suffix and run through ExecuteJavaScript.
                                            ExecuteJavaScript(string.Concat(GetString(130932), JsonConvert.SerializeObject(jobject, Formatting.None), GetString(5840)), GetString(13452));
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        if (PeldetraManager.isOpenReplaceSWTZXKeyWord)
                        {
                            if (hasKeyWordToReply)
                            {
                                bool hasAuth = false;
                                ModSwtFunctionAuthItem swtFunctionAuthItem = SwtFunctionAuthList.FirstOrDefault((ModSwtFunctionAuthItem X) => X.swtFunctionAuth == EnumSwtFunctionAuth.KeyWordsAutoReplay);
                                // Access is granted in one of two ways. The first is a
                                // KeyWordsAutoReplay entry with bitwise type whose oprValue bits
                                // are all set in CurrentLoginVersionOprArea: oprValue 6 with area
                                // 7 gives 6 & 7 = 6 and passes, while area 5 gives 4 and fails.
                                // The second is a PurviewSwt value that includes k41.
                                if ((swtFunctionAuthItem != null && swtFunctionAuthItem.oprType == EnumSwtFunctionAuthOprType.bitwise && (((int)swtFunctionAuthItem.oprValue) & CurrentLoginVersionOprArea) == ((int)swtFunctionAuthItem.oprValue)) || (SwtLoginResult.PurviewSwt & EnumSitePurview.k41) == EnumSitePurview.k41)
                                {
                                    hasAuth = true;
                                }
                                if (hasAuth)
                                {
                                    // chat.Customer is non-null here, because hasKeyWordToReply
                                    // can only be true when a customer existed.
                                    if (chat.Customer.ToSend.IsNotEmpty())
                                    {
                                        string reply = string.Empty;
                                        if (SwtSettingInfo.GetBoolValue(EnumSwtSettingParaKey.KeyWordAutoReplay))
                                        {
                                            reply = SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.KeyWordAutoReplay);
                                        }
                                        if (reply.IsNotEmpty())
                                        {
                                            // The count flag is set as soon as a reply template
                                            // exists, even if the type check further down keeps
                                            // the message from being added.
                                            chat.BaiDuTuiGuangInfo.IsNeedIncreaseKeyWordAutoReplayCount = true;
                                            reply = reply.Replace(GetString(118854), chat.Customer.ToSend.Trim());
                                            string mesgForReturn = string.Concat(msgId.ToString(), GetString(130988));
                                            string webLabel = "";
                                            string replyPrefix = GetString(130720);
                                            bool labelFound = false;
                                            // The web label is taken from the part of Label after
                                            // one marker. If that fails, it comes from the part of
                                            // Remark after another marker. Both tries need Label
                                            // to contain a first marker. If no label is found,
                                            // webLabel stays empty and the reply has only the
                                            // prefix and separator.
                                            if (chat.Customer.Label.IsNotEmpty() && chat.Customer.Label.Contains(GetString(130996)))
                                            {
                                                if (chat.Customer.Label.Contains(GetString(37210)))
                                                {
                                                    string labelPart = chat.Customer.Label.SubstringAfter(GetString(37210));
                                                    if (labelPart.IsNotEmpty())
                                                    {
                                                        webLabel = labelPart.GetWebLabel();
                                                        labelFound = true;
                                                    }
                                                }
                                                if (!labelFound)
                                                {
                                                    if (chat.Customer.Remark.IsNotEmpty() && chat.Customer.Remark.Contains(GetString(131020)))
                                                    {
                                                        string remarkPart = chat.Customer.Remark.SubstringAfter(GetString(131020));
                                                        if (remarkPart.IsNotEmpty())
                                                        {
                                                            webLabel = remarkPart.GetWebLabel();
                                                            labelFound = true;
                                                        }
                                                    }
                                                }
                                            }
                                            reply = string.Concat(replyPrefix, webLabel, GetString(130888), reply);
                                            // The auto-reply is added as a type 3 message only
                                            // when the chat's message list is not loaded yet and
                                            // the KeyWordAutoReplayType setting equals one fixed
                                            // value.
                                            if (!chat.IsLoadMessageList && SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.KeyWordAutoReplayType) == GetString(15156))
                                            {
                                                addUserMsg(3, reply, GetString(104072), mesgForReturn, time, chat, false, EnumMsgType.Text, "", false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Keywords grow by appending a separator and the new value. Empty Keywords
                        // are simply set, possibly to an empty string. The check is a substring
                        // check: with Keywords "ab", a new keyword "a" is treated as present and
                        // not appended.
                        if (chat.Customer.Keywords.IsNotEmpty())
                        {
                            if (sendKeywords.IsNotEmpty())
                            {
                                if (!chat.Customer.Keywords.Contains(sendKeywords))
                                {
                                    chat.Customer.Keywords = string.Concat(chat.Customer.Keywords, string.Concat(GetString(131038), sendKeywords));
                                }
                            }
                        }
                        else
                        {
                            chat.Customer.Keywords = sendKeywords;
                        }
                        if (PeldetraManager.isOpenReplaceSWTZXKeyWord)
                        {
                            try
                            {
                                // Track contents are edited only after the message list is loaded,
                                // and only when track entries exist.
                                if (chat.BaiDuTuiGuangInfo.IsLoadMsgList && chat.SwtTrackInfos != null && chat.SwtTrackInfos.Count > 0)
                                {
                                    string marker = GetString(131056);
                                    foreach (ModSwtTrackInfo trackInfo in chat.SwtTrackInfos)
                                    {
                                        try
                                        {
                                            string content = trackInfo.Content;
                                            string labelWhere = trackInfo.LabelWhere.Trim();
                                            string trackLabel = trackInfo.Label.Trim();
                                            if (string.IsNullOrEmpty(labelWhere) || string.IsNullOrEmpty(content))
                                            {
                                                continue;
                                            }
                                            // A track entry without the marker is skipped. The
                                            // placeholder is the text after the marker up to the
                                            // end token, or to the end of the content if there is
                                            // no end token.
                                            int markerIndex = content.IndexOf(marker);
                                            if (!(markerIndex > -1))
                                            {
                                                continue;
                                            }
                                            string fromMarker = content.Substring(markerIndex);
                                            string afterMarker = fromMarker.Substring(marker.Length);
                                            int endIndex = afterMarker.IndexOf(GetString(96092));
                                            string placeholder;
                                            if (endIndex > -1)
                                            {
                                                // Taking endIndex characters after the marker
                                                // matches the index found in afterMarker. For
                                                // content "pre" + marker + "abc" + end token, the
                                                // placeholder is "abc".
                                                placeholder = fromMarker.Substring(marker.Length, endIndex);
                                            }
                                            else
                                            {
                                                placeholder = afterMarker;
                                            }
                                            if (!placeholder.IsNotEmpty())
                                            {
                                                continue;
                                            }
                                            string keyWord = string.Empty;
                                            bool keyWordFound = false;
                                            bool canReplace = true;
                                            // If labelWhere contains the marker and already has
                                            // non-blank label text, the entry is left alone. If
                                            // labelWhere lacks the marker, canReplace stays true
                                            // with no keyword, so only the fallback branch below
                                            // can apply.
                                            if (labelWhere.Contains(GetString(130996)))
                                            {
                                                string labelText = labelWhere.GetLabelText().Trim().Trim();
                                                if (!string.IsNullOrWhiteSpace(labelText))
                                                {
                                                    canReplace = false;
                                                }
                                                if (canReplace)
                                                {
                                                    bool labelMatched = false;
                                                    string labelPart = string.Empty;
                                                    if (labelWhere.Contains(GetString(37210)))
                                                    {
                                                        labelPart = labelWhere.SubstringAfter(GetString(37210));
                                                    }
                                                    // The part of labelWhere after its marker is tried
                                                    // first. labelMatched becomes true once the key
                                                    // exists, even when the stored keyword is blank. A
                                                    // blank value therefore blocks the trackLabel
                                                    // fallback.
                                                    if (labelPart.IsNotEmpty())
                                                    {
                                                        string webLabel = labelPart.GetWebLabel();
                                                        if (webLabel.IsNotEmpty() && chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo != null && chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo.Count > 0 && chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo.ContainsKey(webLabel))
                                                        {
                                                            labelMatched = true;
                                                            keyWord = chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo[webLabel].Trim();
                                                            if (keyWord.IsNotEmpty())
                                                            {
                                                                keyWordFound = true;
                                                            }
                                                        }
                                                    }
                                                    // The fallback reads the part of the entry's own
                                                    // Label after another marker and looks it up in the
                                                    // same dictionary.
                                                    if (!labelMatched && trackLabel.IsNotEmpty() && trackLabel.Contains(GetString(131020)))
                                                    {
                                                        string trackLabelPart = trackLabel.SubstringAfter(GetString(131020));
                                                        if (trackLabelPart.IsNotEmpty())
                                                        {
                                                            string webLabel = trackLabelPart.GetWebLabel();
                                                            if (webLabel.IsNotEmpty() && chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo != null && chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo.Count > 0 && chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo.ContainsKey(webLabel))
                                                            {
                                                                keyWord = chat.BaiDuTuiGuangInfo.DicPeldetraAndWordInfo[webLabel].Trim();
                                                                if (keyWord.IsNotEmpty())
                                                                {
                                                                    keyWordFound = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            if (!canReplace)
                                            {
                                                continue;
                                            }
                                            if (keyWordFound)
                                            {
                                                // Replace swaps every occurrence of the placeholder
                                                // text in Content, not only the one after the
                                                // marker. The marker and end token remain.
                                                trackInfo.Content = trackInfo.Content.Replace(placeholder, keyWord);
                                            }
                                            else if (placeholder.Contains(GetString(114496)) || placeholder.Contains(GetString(114520)) || placeholder.Contains(GetString(110338)))
                                            {
                                                string toSend = Convert.ToString(chat.Customer.ToSend);
                                                if (string.IsNullOrEmpty(toSend))
                                                {
                                                    toSend = value;
                                                }
                                                if (toSend.IsNotEmpty())
                                                {
                                                    trackInfo.Content = trackInfo.Content.Replace(placeholder, toSend);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failure on one track entry is logged, and the loop
                                            // goes on with the next.
                                            ErrorLog.AddErrorLog(ex, GetString(131084));
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        // Location may be applied when the user is an admin or lacks operator
                        // purview k29.
                        bool canEditLocation = IsAdmin || !HasOperatorPurview(EnumOperatorPurview.k29);
                        // An empty Area becomes the short location, a separator and the ChannelId:
                        // location "X" with channel 5 gives "X", separator, "5". Without edit
                        // rights the location part is empty, so Area starts with the separator.
                        if (string.IsNullOrEmpty(chat.Customer.Area))
                        {
                            try
                            {
                                string location = string.Empty;
                                if (canEditLocation)
                                {
                                    location = chat.BaiDuTuiGuangInfo.Location.GetShortLocation().Trim();
                                }
                                chat.Customer.Area = string.Concat(location, GetString(101484), chat.ChannelId.ToString());
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            // A non-empty Area is only revised when the user may edit locations
                            // and the update flag is on.
                            if (canEditLocation && PeldetraManager.IsOpenUpdateLocationUseBaiduDataFlag_SWT)
                            {
                                try
                                {
                                    if (chat.BaiDuTuiGuangInfo.Location.IsNotEmpty())
                                    {
                                        string location = chat.BaiDuTuiGuangInfo.Location.Trim();
                                        // Address is read as space-separated parts. Part 1 is the
                                        // city and part 2 must equal
                                        // UpdateLocationUseBaiduDataInstruction. Addresses with
                                        // fewer than three parts are never changed.
                                        string[] addressParts = Convert.ToString(chat.Customer.Address).Split(new char[] { ' ' });
                                        if (addressParts != null && addressParts.Length > 2)
                                        {
                                            string city = addressParts[1].Trim();
                                            bool needUpdate = false;
                                            if (string.IsNullOrEmpty(city))
                                            {
                                                needUpdate = true;
                                            }
                                            else if (string.IsNullOrEmpty(addressParts[2]) || addressParts[2].Trim() != PeldetraManager.UpdateLocationUseBaiduDataInstruction || (city != location && !city.Contains(location)))
                                            {
                                                needUpdate = true;
                                            }
                                            if (needUpdate)
                                            {
                                                addressParts[1] = location.ToSafeText();
                                                addressParts[2] = PeldetraManager.UpdateLocationUseBaiduDataInstruction.ToSafeText();
                                                chat.UpdateTime = time;
                                                chat.Customer.City = location;
                                                // Only parts 1 and 2 are replaced. The parts are
                                                // joined with a fixed separator string, and City and
                                                // UpdateTime are changed with them.
                                                chat.Customer.Address = string.Join(GetString(24254), addressParts);
                                                // Area is changed only if it still equals the old
                                                // city, the separator and the channel, that is, the
                                                // form built above. A hand-edited Area is kept.
                                                if (string.Compare(Convert.ToString(chat.Customer.Area), string.Concat(city, GetString(101484), Convert.ToString(chat.ChannelId))) == 0)
                                                {
                                                    chat.Customer.Area = string.Concat(location, GetString(101484), Convert.ToString(chat.ChannelId));
                                                }
                                                // The type 61 location-change message is added only
                                                // when the city really differed. An update caused
                                                // only by a missing instruction adds no message.
                                                // chat.ChangeLocation(city, location) supplies the
                                                // chat argument.
                                                if (city != location && !city.Contains(location))
                                                {
                                                    string mesgForReturn = string.Concat(msgId.ToString(), GetString(131112));
                                                    addUserMsg(61, string.Concat(new string[] { time.ToString(), GetString(131120), city, GetString(131142), location }), GetString(104072), mesgForReturn, time, chat.ChangeLocation(city, location), false, EnumMsgType.Text, "", false);
                                                }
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
                }
                // Runs even when the source was empty. It requires a real-time message stamped
                // after SiteLoginTime, a BDTG chat and a PlatformType other than 1.
                if (isRealTime && time > SiteLoginTime && chat.AppType == EnumAppType.BDTG && !(chat.PlatformType == 1))
                {
                    SetInterceptOtherBDTGUser(chat, msgId, isRealTime, siteIndex);
                }
            }
            catch
            {
            }
        }
    }
}
