/*
 * Handles chat events for a small set of site ids. IsSiteMatch recognises those sites and, as a
 * side effect, turns on the process-wide flag for saving HTTP tracker data to the database.
 * OnChatStateChanged works out an EnumChatState and, depending on the state, posts event models
 * and forwards the chat and its track through helper calls. The ChatLog handlers resolve a session
 * id to chat and site items through LrCommonHelper.VerifyChatAndSite. They then either build a
 * leave-message record from regex matches or start a state object's work on a background task, so
 * the caller does not wait.
 */
using System;
using System.Threading;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Collections.Concurrent;
using System.Web;
using System.Management;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Resources;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    public static partial class DRAVONIABusinessUtil
    {
        private static string _replaceFrom;
        private static string _replaceTo;
        private static string _matchPattern;
        private static string _keyPattern;
        private static string _valuePattern;
        private static string _siteKey;
        private static string[] _keyNames;
        private static string[] _valueNames;

        /// <summary>
        /// Returns true when siteId equals one of three values: two literals and one fetched
        /// through ppx7qXmc1oRPs2mivpNt(187744). A match also sets a global flag that nothing here
        /// ever resets.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSiteMatch(string siteId)
        {
            if ("120886" == siteId || "182394" == siteId || ppx7qXmc1oRPs2mivpNt(187744) == siteId)
            {
                // The check skips the write to the shared flag when it is already true.
                if (!EllaTec.Codes.Pool.SystemPara.IsSaveHttpTrackerToDB)
                {
                    EllaTec.Codes.Pool.SystemPara.IsSaveHttpTrackerToDB = true;
                }
                return true;
            }
            return false;
        }

        #region Track
        /// <summary>
        /// When text is given, it takes precedence over the chat item's own state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OnChatStateChanged(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, DateTime time, string kind = null, string text = null)
        {
            // Every occurrence of a fixed string is removed before parsing, not just a leading
            // one.
            if (text != null) { text = text.Replace(ppx7qXmc1oRPs2mivpNt(6568), ""); }
            EnumChatState chatstate;
            // Enum.TryParse fails on null or unknown text, and in that case the state is derived
            // from chatItem instead. Numeric strings also parse, even if they name no defined
            // member.
            if (!System.Enum.TryParse(text, out chatstate))
            {
                chatstate = OA0NKXmcINOtMyIhaqEA(chatItem);
            }
            // Inviting, WaitResponse, Transfering and Transfered do nothing. A state not listed
            // falls through to the end of the method.
            switch (chatstate)
            {
                case EnumChatState.Inviting:
                    return;
                case EnumChatState.Visiting:
                    oBjk61mcuRqKV8MoV7ah(FillEventModel(chatItem, ppx7qXmc1oRPs2mivpNt(15156), ""));
                    return;
                case EnumChatState.WaitResponse:
                    return;
                case EnumChatState.Chating:
                    // The chat is forwarded and the chat model sent only when UEaVoymcSL4sohZ60751
                    // accepts the item. The event model is posted in either case.
                    if (UEaVoymcSL4sohZ60751(chatItem))
                    {
                        HttpSendChatToTransferService(chatItem, false);
                        q9Ad1elAUi(FillChatModel(chatItem, swtItem, kind, text));
                    }
                    oBjk61mcuRqKV8MoV7ah(FillEventModel(chatItem, ppx7qXmc1oRPs2mivpNt(18296), ""));
                    return;
                case EnumChatState.Transfering:
                    return;
                case EnumChatState.Transfered:
                    return;
                case EnumChatState.Terminated:
                    oBjk61mcuRqKV8MoV7ah(FillEventModel(chatItem, ppx7qXmc1oRPs2mivpNt(36206), ""));
                    if (UEaVoymcSL4sohZ60751(chatItem))
                    {
                        HttpSendChatToTransferService(chatItem, false);
                        // Blocks the calling thread for half a second between forwarding the chat
                        // and reading its track list.
                        Thread.Sleep(500);
                        var track = (TrackModel)chatItem;
                        if (track != null && track.TrackList != null)
                        {
                            // Any two entries sharing a UTime trigger the renumbering below.
                            var hasDupes = track.TrackList.GroupBy(x => x.UTime).Any(g => g.Count() > 1);
                            if (hasDupes)
                            {
                                LogHelper.Info(ppx7qXmc1oRPs2mivpNt(187770) + JsonConvert.SerializeObject(track));
                                // Entry i is shifted by i*1000, so order is kept and every entry
                                // after the first moves. For example, three entries all at 5000
                                // become 5000, 6000 and 7000.
                                for (var i = 0; i < track.TrackList.Count; ++i)
                                {
                                    var trackitem = track.TrackList[i];
                                    trackitem.UTime = trackitem.UTime + i * 1000L;
                                }
                                LogHelper.Info("在线轨迹1=>" + JsonConvert.SerializeObject(track));
                            }
                        }
                        // Reached whether or not the timestamps were changed.
                        oR2SYumcO2TmUJKyAeJL(track);
                    }
                    break;
            }
        }
        #endregion

        #region ChatLog
        /// <summary>
        /// The casts throw InvalidCastException for non-string objects. StartNew queues state.ajd
        /// on the default scheduler, and any exception it raises is not observed here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DispatchChatLog(object sessionId, int kind, object text, int id, DateTime time)
        {
            var state = new gm();
            state.sessionid = (string)sessionId;
            state.kind = kind;
            state.text = (string)text;
            state.id = id;
            state.time = time;
            new TaskFactory().StartNew(state.ajd);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleLeaveMessageLog(object sessionId, string content, int id, DateTime time)
        {
            ModChatItem chatItem;
            ModSwtPoolSyncItem swtItem;
            EllaTec.Codes.Common.LrCommonHelper.VerifyChatAndSite((string)sessionId, out chatItem, out swtItem);
            // Exits only when UEaVoymcSL4sohZ60751 rejects the item and CommPrivacy returns a
            // non-empty string. If either check passes, processing continues.
            if (!UEaVoymcSL4sohZ60751(chatItem) && "" != EllaTec.Codes.Common.LrCommonHelper.CommPrivacy(chatItem))
            {
                return;
            }
            // Only one leading character is dropped, and only when content starts with the fixed
            // string.
            if (content.StartsWith(ppx7qXmc1oRPs2mivpNt(6568)))
            {
                content = content.Substring(1);
            }
            // The four replacements run in order, so each one sees the output of the previous one.
            content = content.Replace(ppx7qXmc1oRPs2mivpNt(187820), ppx7qXmc1oRPs2mivpNt(187830))
                .Replace(ppx7qXmc1oRPs2mivpNt(187840), ppx7qXmc1oRPs2mivpNt(187852))
                .Replace(ppx7qXmc1oRPs2mivpNt(187864), ppx7qXmc1oRPs2mivpNt(187878))
                .Replace(ppx7qXmc1oRPs2mivpNt(187892), ppx7qXmc1oRPs2mivpNt(187908));
            // Captures the single non-whitespace character just before a dot that is followed by
            // one of the listed suffixes. The suffix is not anchored, so "ab.comx" also matches,
            // with group 1 being "b".
            var pattern = "([^ \\f\\n\\r\\t\\v])\\.(com|net|cn|edu|kr|ru|tk|us|tv|pk|eu|info|asia|shop|co|xyz|top|ws|biz|cc|mobi|tel|vip|xin|gg|so|me|online|in|org|mx|tw|jp|xxx|name|win|hk|pro|tm|io|xn--fiqs8s|sh|tv|xn--fiq64b|im|cm|ac|sc|la|gov|jobs|pub|museum|center|bz|fm|wang|live|video|th|br|club|club|team|art|biz|gold|care|pro|life|應用|top|club|group|mba|卡塔尔|мон|בישראל|ah|ga|gm|bj|tj|xj|tc|nf|dz|my|vu|lk|nr|ls|lc|gg|je|sy|kz|ki|aw|al|gw|ai|sx|qa|1|bv|om|cf|tn|es|am|ua|ve|vg|cg|ng|sn|ly|cd|cs|sj|ye|cl|md|tokyo|到香港|net|top|live|sm|io|cz|io|top|net|xyz|top|date|work|site";
            var json = new JObject();
            var matches = Regex.Matches(content, pattern);
            foreach (Match match in matches)
            {
                // Only that one captured character is passed on, for example "c" from "abc.com".
                var matchText = match.Groups[1].ToString();
                // Key and value are each computed from the same character, paired with a different
                // fixed string.
                var key = (string)hu6nRNmcsx3OSDngkwge(ppx7qXmc1oRPs2mivpNt(187968), matchText);
                var value = (string)hu6nRNmcsx3OSDngkwge(ppx7qXmc1oRPs2mivpNt(188000), matchText);
                if (!string.IsNullOrWhiteSpace(key) && !string.IsNullOrWhiteSpace(value))
                {
                    // If a key repeats, JObject.Add throws ArgumentException and the whole method
                    // stops.
                    json.Add(key, value);
                }
            }

            // The JSON is passed on even when it is empty. The record is queued only when
            // AutoLeavMsg returns one.
            var leavemessage = (LeaveMessageModel)EllaTec.Codes.Common.LrCommonHelper.AutoLeavMsg(chatItem, swtItem, json, time);
            if (leavemessage != null)
            {
                EllaTec.Codes.Common.LrCommonHelper.AddLeavMegQueue(leavemessage);
            }
        }

        /// <summary>
        /// Returns "" unless KSfk5bmiHSaQxtySoBFH reports a hit. Otherwise it joins the inner text
        /// of every anchor whose href equals url exactly: two links to "x" with texts "A" and "B"
        /// give "AB". Because ".*?" does not cross line breaks, an anchor split over lines is
        /// missed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetLinkText(object url, string html)
        {
            string result;
            var found = DRAVONIABusinessUtil.KSfk5bmiHSaQxtySoBFH(html, url);
            if (found)
            {
                var linkPattern = "<a.*?href=\"" + url + "\">(.*?)</a>";
                result = "";
                MatchCollection matches = Regex.Matches(html, linkPattern);
                foreach (Match m in matches)
                {
                    result += m.Groups[1].ToString();
                }
                return result;
            }
            else
            {
                var empty = "";
                return empty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleFilteredChatLog(object sessionId, string content, int id, DateTime time)
        {
            var state = new gn();
            // Content that starts with none of the six fixed prefixes returns before any lookup.
            if (!(content.StartsWith(ppx7qXmc1oRPs2mivpNt(188094))
                || content.StartsWith(ppx7qXmc1oRPs2mivpNt(188120))
                || content.StartsWith(ppx7qXmc1oRPs2mivpNt(188146))
                || content.StartsWith(ppx7qXmc1oRPs2mivpNt(188180))
                || content.StartsWith(ppx7qXmc1oRPs2mivpNt(188228))
                || content.StartsWith(ppx7qXmc1oRPs2mivpNt(188258))))
            {
                return;
            }
            // The out targets are fields of the state object, so the background task reads the
            // same chat and site items.
            EllaTec.Codes.Common.LrCommonHelper.VerifyChatAndSite((string)sessionId, out state.chatItem, out state.swtItem);
            if (UEaVoymcSL4sohZ60751(state.chatItem))
            {
                new TaskFactory().StartNew(state.aje);
            }
        }

        /// <summary>
        /// Does no filtering on content and starts state.ajf only when UEaVoymcSL4sohZ60751 accepts
        /// the chat item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleActionChatLog(object sessionId, object content, int id, DateTime time)
        {
            var state = new go();
            EllaTec.Codes.Common.LrCommonHelper.VerifyChatAndSite((string)sessionId, out state.chatItem, out state.swtItem);
            if (UEaVoymcSL4sohZ60751(state.chatItem))
            {
                new TaskFactory().StartNew(state.ajf);
            }
        }

        /// <summary>
        /// Same lookup-and-start pattern as above, running state.ajg.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HandleGeneralChatLog(object sessionId, object content, int id, DateTime time)
        {
            var state = new gp();
            EllaTec.Codes.Common.LrCommonHelper.VerifyChatAndSite((string)sessionId, out state.chatItem, out state.swtItem);
            if (UEaVoymcSL4sohZ60751(state.chatItem))
            {
                new TaskFactory().StartNew(state.ajg);
            }
        }
        #endregion
    }
}
