/*
 * Extracts contact details from chat text and reads keyword-tagged values from a visitor's info
 * string, using a set of object-typed helper wrappers. GetContactInfo splits the text with one
 * regex and keeps each piece that at least one of seven further patterns matches in full, logging
 * each step through WriteLog. The patterns and strings come from GetResource once, in the static
 * constructor, which the runtime runs before any static member is used, so every caller shares
 * them. The wrappers take and return object and cast inside, so a wrong argument type surfaces as
 * an InvalidCastException at the call.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public partial class ZENNETECBusinessUtil
    {
        /// <summary>
        /// The cast to string happens inside the try, so a non-string argument and any failure of
        /// the custom log both go to the error log instead of reaching the caller.
        /// </summary>
        private static void WriteLog(object message)
        {
            try
            {
                CustomLog.AddLog(CustomLog.LogChannel.evrora, (string)message);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, (string)GetResource(196658));
            }
        }

        /// <summary>
        /// Returns the accepted pieces formatted one after another. It returns an empty string when
        /// the text holds any of three resource strings or when the split pattern finds nothing.
        /// The text must not be null, since the first Contains dereferences it.
        /// </summary>
        public static string GetContactInfo(string text)
        {
            string input;

            //包含链接的内容不做处理
            if (Contains(text, GetResource(139180)) || Contains(text, GetResource(169472)) || Contains(text, GetResource(139160)))
            {
                input = string.Empty;
                return input;
            }

            // The pattern in _cacheValue3 is set in the static constructor, so it is in place before
            // the first call.
            MatchCollection matches = Regex.Matches(text, _cacheValue3);

            if (matches.Count <= 0)
            {
                input = string.Empty;
                return input;
            }

            StringBuilder builder = new StringBuilder();

            // Pieces are appended in match order, and within one piece in the order of the seven
            // checks below.
            for (int index = 0; index < matches.Count; index++)
            {
                string matchText = (string)GetCaptureValue(matches[index]);

                // The split pattern can yield zero-length matches. These are skipped before
                // logging, so they neither log nor reach the seven checks.
                if (IsNullOrEmpty(matchText))
                {
                    continue;
                }

                WriteLog(string.Concat(GetResource(196534), index.ToString(), GetResource(196544), matchText));

                // Regex.Match gives an empty Value on no match, which can never equal the
                // non-empty piece. So a check passes only when that pattern's first match spans
                // the whole piece. The checks run _cacheValue8, 9, 10, 5, 4, 7 and 6, in that
                // order.
                string firstValue = Regex.Match(matchText, _cacheValue8).Value;
                string secondValue = Regex.Match(matchText, _cacheValue9).Value;
                string thirdValue = Regex.Match(matchText, _cacheValue10).Value;
                string fourthValue = Regex.Match(matchText, _cacheValue5).Value;
                string fifthValue = Regex.Match(matchText, _cacheValue4).Value;
                string sixthValue = Regex.Match(matchText, _cacheValue7).Value;
                string seventhValue = Regex.Match(matchText, _cacheValue6).Value;

                // The seven checks are independent ifs, not else-ifs. A piece that two patterns
                // match in full is logged twice and appended twice with the same format.
                if (string.Equals(firstValue, matchText))
                {
                    WriteLog(string.Concat(GetResource(196552), firstValue));
                    builder.AppendFormat((string)GetResource(196564), matchText);
                }

                if (string.Equals(secondValue, matchText))
                {
                    WriteLog(string.Concat(GetResource(196576), secondValue));
                    builder.AppendFormat((string)GetResource(196564), matchText);
                }

                if (string.Equals(thirdValue, matchText))
                {
                    WriteLog(string.Concat(GetResource(196586), thirdValue));
                    builder.AppendFormat((string)GetResource(196564), matchText);
                }

                if (string.Equals(fourthValue, matchText))
                {
                    WriteLog(string.Concat(GetResource(196598), fourthValue));
                    builder.AppendFormat((string)GetResource(196564), matchText);
                }

                if (string.Equals(fifthValue, matchText))
                {
                    WriteLog(string.Concat(GetResource(196612), fifthValue));
                    builder.AppendFormat((string)GetResource(196564), matchText);
                }

                if (string.Equals(sixthValue, matchText))
                {
                    WriteLog(string.Concat(GetResource(196628), sixthValue));
                    builder.AppendFormat((string)GetResource(196564), matchText);
                }

                if (string.Equals(seventhValue, matchText))
                {
                    WriteLog(string.Concat(GetResource(196642), seventhValue));
                    builder.AppendFormat((string)GetResource(196564), matchText);
                }
            }

            string joined = builder.ToString();

            // Exactly one trailing character is dropped whenever the joined text contains that
            // resource string anywhere; the last character itself is not inspected. For a joined
            // text of length 12, Substring(0, 11) keeps the first 11 characters.
            if (Contains(joined, GetResource(95570)))
            {
                input = (string)Substring(joined, 0, joined.Length - 1);
            }
            else
            {
                input = joined;
            }

            return input;
        }

        /// <summary>
        /// Returns an empty string unless the chat item, its visitor info and Info3 are all present
        /// and Info3 holds the keyword. The keyword must not be null, because string.Contains
        /// rejects null. The visitor info is read again for each check rather than kept in a local.
        /// </summary>
        private static string GetExpandValue(object chatItem, object expandKeyWord)
        {
            string keyWord = (string)expandKeyWord;

            string result = string.Empty;

            if (chatItem != null
                && GetSwtVisitorInfo(chatItem) != null
                && GetInfo3(GetSwtVisitorInfo(chatItem)) != null
                && Contains(GetInfo3(GetSwtVisitorInfo(chatItem)), keyWord))
            {
                // The resource replacement runs on the whole of Info3 before the split on '^',
                // while the keyword check above ran on the unreplaced text. For example, leaving
                // the replacement aside, Info3 "a^id42^id7" with keyword "id" splits into "a",
                // "id42" and "id7".
                string[] items = ((string)Replace(GetInfo3(GetSwtVisitorInfo(chatItem)), GetResource(195258), GetResource(171196))).Split(new char[]
                {
                    '^'
                });

                // Only the first segment that carries the keyword is used. Later segments that
                // carry the same keyword are ignored.
                string item = items.Where(segment => segment.Contains(keyWord)).FirstOrDefault<string>();

                // Continuing the example, "id42" is chosen and yields "42".
                if (IsNotEmpty(item))
                {
                    // Every occurrence of the keyword is removed from the item, not only the
                    // leading one, and the rest is trimmed.
                    result = ((string)Replace(item, keyWord, "")).Trim();
                }
            }

            return result;
        }

        public ZENNETECBusinessUtil()
        {
            hZ20Q7mWur85K3aD8Ni2();
            pj6OBbmWSp2I15KbXVqt(this);
        }

        #region 静态构造函数
        /// <summary>
        /// Fills every shared field once per type load, before any static member runs. _cacheValue3
        /// is the split pattern of GetContactInfo, and _cacheValue4 to _cacheValue10 are its seven
        /// whole-piece patterns. _useDefaultSql starts false.
        /// </summary>
        static ZENNETECBusinessUtil()
        {
            hZ20Q7mWur85K3aD8Ni2();
            _useDefaultSql = false;
            _configSql = (string)GetResource(196688);
            _cacheValue1 = (string)GetResource(196806);
            _cacheValue2 = (string)GetResource(196914);
            _cacheValue3 = (string)GetResource(169598);
            _cacheValue4 = (string)GetResource(199096);
            _cacheValue5 = (string)GetResource(199146);
            _cacheValue6 = (string)GetResource(199172);
            _cacheValue7 = (string)GetResource(199222);
            _cacheValue8 = (string)GetResource(169668);
            _cacheValue9 = (string)GetResource(169732);
            _cacheValue10 = (string)GetResource(169770);
        }
        #endregion


        #region CommonMethod

        /// <summary>
        /// Every resource string in this class comes through here as object. Callers cast the
        /// result to string, so a non-string resource throws at the cast.
        /// </summary>
        internal static object GetResource(int id) => gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);

        internal static bool AlwaysTrue() => true;

        internal static bool AlwaysFalse() => false;

        /// <summary>
        /// Both lowercase helpers call string.ToLower() with the current culture, so some letters
        /// can map differently under different cultures.
        /// </summary>
        internal static object ToLower(object text) => ((string)text).ToLower();

        internal static object ToLowerCase(object text) => ((string)text).ToLower();

        /// <summary>
        /// string.Contains compares ordinally, while StartsWith and IndexOf below use the current
        /// culture, so the two kinds of lookup can disagree on the same text.
        /// </summary>
        internal static bool Contains(object text, object value) => ((string)text).Contains((string)value);

        /// <summary>
        /// The ModChatItem getters cast and then read one member. A null chat item throws
        /// NullReferenceException, and an object of another type throws InvalidCastException.
        /// </summary>
        internal static EllaTec.Codes.Model.Enum.EnumAppType GetAppType(object chatItem) => ((EllaTec.Codes.Model.Mod.ModChatItem)chatItem).AppType;

        internal static bool IsNotEmpty(object text) => BelnoRix.IsNotEmpty((string)text);

        internal static object RegexMatch(object input, object pattern) => System.Text.RegularExpressions.Regex.Match((string)input, (string)pattern);

        internal static bool IsGroupSuccess(object group) => ((System.Text.RegularExpressions.Group)group).Success;

        internal static object GetGroups(object match) => ((System.Text.RegularExpressions.Match)match).Groups;

        internal static object GetGroup(object groups, int index) => ((System.Text.RegularExpressions.GroupCollection)groups)[index];

        internal static object GetCaptureValue(object capture) => ((System.Text.RegularExpressions.Capture)capture).Value;

        internal static bool StartsWith(object text, object value) => ((string)text).StartsWith((string)value);

        internal static object RemoveHtmlTag(object text)
        {
            return BelnoRix.RemoveHtmlTag((string)text);
        }

        internal static object GetContactInfoOf(object text)
        {
            return ZENNETECBusinessUtil.GetContactInfo((string)text);
        }

        /// <summary>
        /// True for null or an empty string; whitespace-only text counts as content.
        /// </summary>
        internal static bool IsNullOrEmpty(object text)
        {
            return string.IsNullOrEmpty((string)text);
        }

        internal static object GetSessionId(object chatItem) => ((EllaTec.Codes.Model.Mod.ModChatItem)chatItem).SessionID;

        /// <summary>
        /// The ModSendBody setters cast the value to string. A null value is stored as null, and
        /// any non-string value throws.
        /// </summary>
        internal static void SetSid(object body, object value) => ((ModSendBody)body).sid = (string)value;

        internal static System.DateTime GetFirstTime(object chatItem) => ((EllaTec.Codes.Model.Mod.ModChatItem)chatItem).FirstTime;

        internal static void SetCustomerGetTime(object body, object value) => ((ModSendBody)body).customerGetTime = (string)value;

        internal static object GetSearchKey(object chatItem) => ((EllaTec.Codes.Model.Mod.ModChatItem)chatItem).GetSearchKey();

        internal static void SetCustomerIntroduction(object body, object value) => ((ModSendBody)body).customerIntroduction = (string)value;

        internal static void SetLbbtech(object body, object value) => ((ModSendBody)body).lbbtech = (string)value;

        internal static void SetChannelName(object body, object value) => ((ModSendBody)body).channelName = (string)value;

        internal static object GetSwtVisitorInfo(object chatItem) => ((EllaTec.Codes.Model.Mod.ModChatItem)chatItem).SwtVisitorInfo;

        internal static object GetVisitorId(object visitorInfo) => ((EllaTec.Codes.Model.Mod.ModSwtVisitorInfo)visitorInfo).VisitorID;

        internal static object GetArchivesItem(object archivesList, object key) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesList)archivesList).Get((string)key);

        internal static object GetRequiredTags()
        {
            return RequiredTags.Instance;
        }

        internal static object GetTag(object archivesItem) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)archivesItem).Tag;

        internal static object GetRequiredTagName(object requiredTags, object tag) => ((RequiredTags)requiredTags).GetRequiredTagName((string)tag);

        internal static void SetCustomerTag(object body, object value) => ((ModSendBody)body).customerTag = (string)value;

        internal static object GetMsgList(object chatItem) => ((EllaTec.Codes.Model.Mod.ModChatItem)chatItem).MsgList;

        /// <summary>
        /// JArray.FromObject serializes the value with the default serializer and throws when the
        /// result is not a JSON array, so a message list must serialize as a collection. SetMsgList
        /// expects exactly this result.
        /// </summary>
        internal static object ToJArray(object value)
        {
            return Newtonsoft.Json.Linq.JArray.FromObject(value);
        }

        internal static void SetMsgList(object body, object value) => ((ModSendBody)body).msgList = (Newtonsoft.Json.Linq.JArray)value;

        internal static object GetInfo3(object visitorInfo) => ((EllaTec.Codes.Model.Mod.ModSwtVisitorInfo)visitorInfo).Info3;

        /// <summary>
        /// Returns -1 when the value is absent. Passing -1 to SubstringFrom or Substring throws
        /// ArgumentOutOfRangeException, so callers must check the result first.
        /// </summary>
        internal static int IndexOf(object text, object value) => ((string)text).IndexOf((string)value);

        internal static object SubstringFrom(object text, int startIndex) => ((string)text).Substring(startIndex);

        internal static object Substring(object text, int startIndex, int length) => ((string)text).Substring(startIndex, length);

        /// <summary>
        /// Replaces every occurrence, not only the first. An empty oldValue throws
        /// ArgumentException, and a null newValue removes the matches.
        /// </summary>
        internal static object Replace(object text, object oldValue, object newValue) => ((string)text).Replace((string)oldValue, (string)newValue);

        internal static void SetExpandId(object body, object value) => ((ModSendBody)body).expandId = (string)value;

        internal static object GetAppId(object chatItem) => ((EllaTec.Codes.Model.Mod.ModChatItem)chatItem).AppID;

        internal static object GetAppUserId(object chatItem) => ((EllaTec.Codes.Model.Mod.ModChatItem)chatItem).AppUserId;

        internal static object GetPoolSyncItem(object poolSyncList, object first, object second) => ((EllaTec.Codes.Model.Mod.ModSwtPoolSyncList)poolSyncList).Get((string)first, (string)second);

        #endregion


    }
}
