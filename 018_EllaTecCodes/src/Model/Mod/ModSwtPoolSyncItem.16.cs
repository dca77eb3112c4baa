/*
 * Most of these static helpers take their arguments as object, cast them to a concrete model,
 * string, collection or Json.NET type, and then read or write one property or make one call to a
 * string, date, JSON or helper-class method. The helpers keep no state of their own. Any state
 * they touch lives in the model objects passed in, so the caller decides the order of reads and
 * writes. Every method is marked NoInlining, so the JIT keeps each one as a separate call instead
 * of folding it into the caller. Because the casts are explicit, an argument of the wrong runtime
 * type throws InvalidCastException, while a null model argument passes the cast and fails only
 * when a member is accessed on it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using EllaTec.Codes.Model.Enum;
namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// The value must be a string or null. A null passes the cast and reaches the setter as
        /// null, while any other type throws InvalidCastException before the setter runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisitorSearchKey(object visitor, object value) => ((ModSwtVisitorInfo)visitor).SearchKey = (string)value;

        /// <summary>
        /// Writes the same property that GetUseBaiduKeyWordFlag reads. The bool arrives unboxed, so
        /// no cast can fail on the value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUseBaiduKeyWordFlag(object info, bool value) => ((ModBaiDuTuiGuangInfo)info).IsUseBaiduKeyWordFlag = value;

        /// <summary>
        /// Uses string's != operator, which compares characters ordinally and case-sensitively
        /// rather than comparing references. For example, "A" and "a" give true, two nulls give
        /// false, and null against "" gives true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringNotEquals(object left, object right)
        {
            return (string)left != (string)right;
        }

        /// <summary>
        /// The property value is returned typed as object, so the caller must cast it back before
        /// using it as its real type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorFromLink(object visitor) => ((ModSwtVisitorInfo)visitor).FromLink;

        /// <summary>
        /// The url is cast to string and handed unchanged to CheckDataUtil.GetSearchKey. What
        /// counts as a search key is decided there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSearchKeyFromUrl(object url)
        {
            return EllaTec.Codes.Common.CheckDataUtil.GetSearchKey((string)url);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetUseBaiduKeyWordFlag(object info) => ((ModBaiDuTuiGuangInfo)info).IsUseBaiduKeyWordFlag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetHasDealKeyWordAutoReply(object info) => ((ModBaiDuTuiGuangInfo)info).IsHasDealKeyWordAutoReply;

        /// <summary>
        /// The enum comes back as its own type rather than as object, so the caller needs no cast
        /// or unboxing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.EnumChatState GetChatStatus(object chat) => ((ModChatItem)chat).Status;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaiduInstruction(object info) => ((ModBaiDuTuiGuangInfo)info).BaiduInstruction;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateBaiduPromotionInfo(object text)
        {
            // Only the string cast happens here. The returned object is whatever
            // PeldetraManager.CreateSWTBDTGShuoMingInfo builds from the text.
            return EllaTec.Codes.Common.PeldetraManager.CreateSWTBDTGShuoMingInfo((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatMsgList(object chat) => ((ModChatItem)chat).MsgList;

        /// <summary>
        /// The cast targets exactly List&lt;ModChatMsgItem&gt;, so another IList implementation or
        /// a list of another element type throws InvalidCastException. A null list passes the cast
        /// and then fails on Count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChatMsgCount(object list) => ((System.Collections.Generic.List<ModChatMsgItem>)list).Count;

        /// <summary>
        /// The index is passed unchanged to EncodedStrings.Get and its result is returned as
        /// object. Which text a given index yields is defined entirely by EncodedStrings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DecodeString(int index)
        {
            return EncodedStrings.Get(index);
        }

        /// <summary>
        /// string.Concat treats null as empty, so ConcatTwo(null, "x") returns "x" and two nulls
        /// return "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatTwo(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatSearchKey(object chat) => ((ModChatItem)chat).GetSearchKey();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMsgContent(object msg) => ((ModChatMsgItem)msg).MsgContent;

        /// <summary>
        /// Contains(string) compares ordinally and case-sensitively. An empty value returns true,
        /// and a null value throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringContains(object text, object value) => ((string)text).Contains((string)value);

        /// <summary>
        /// IndexOf(string) uses the current culture's comparison. It returns -1 when the value is
        /// absent and 0 for an empty value; for example, ("abc", "c") returns 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int StringIndexOf(object text, object value) => ((string)text).IndexOf((string)value);

        /// <summary>
        /// startIndex plus length must fall within the text, or ArgumentOutOfRangeException is
        /// thrown. For example, ("key=abc", 4, 3) returns "abc". A -1 taken from StringIndexOf and
        /// used as startIndex also throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StringSubstring(object text, int startIndex, int length) => ((string)text).Substring(startIndex, length);

        /// <summary>
        /// The cast targets exactly Dictionary&lt;string, string&gt;, so a dictionary with other
        /// type arguments throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDictionaryCount(object dictionary) => ((System.Collections.Generic.Dictionary<string, string>)dictionary).Count;

        /// <summary>
        /// The enum key is passed by value to ModSwtSetting.ContainsKey. What counts as present is
        /// decided by that method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SettingContainsKey(object setting, EllaTec.Codes.Model.Enum.EnumSwtSettingParaKey key) => ((ModSwtSetting)setting).ContainsKey(key);

        /// <summary>
        /// Returns whatever GetSwtKeySettingsInfo yields for the key, typed as object. Its result
        /// for a key that is absent is decided by ModSwtSetting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSettingInfo(object setting, EllaTec.Codes.Model.Enum.EnumSwtSettingParaKey key) => ((ModSwtSetting)setting).GetSwtKeySettingsInfo(key);

        /// <summary>
        /// Replace is ordinal and replaces every occurrence. For example, ("a-b-c", "-", "")
        /// returns "abc". A null newValue removes the matches, a null oldValue throws
        /// ArgumentNullException and an empty oldValue throws ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StringReplace(object text, object oldValue, object newValue) => ((string)text).Replace((string)oldValue, (string)newValue);

        /// <summary>
        /// Only the format is cast, and the three arguments are formatted through their own
        /// ToString. For example, ("{0}:{1}:{2}", 1, 2, 3) returns "1:2:3". A null format throws
        /// ArgumentNullException, and a placeholder above {2} throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatThree(object format, object arg0, object arg1, object arg2)
        {
            return string.Format((string)format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Writes the same MsgContent that GetMsgContent reads, so reading, rewriting with
        /// StringReplace or FormatThree and writing back is a read-then-set sequence on one
        /// message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMsgContent(object msg, object value) => ((ModChatMsgItem)msg).MsgContent = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMsgJson(object msg) => ((ModChatMsgItem)msg).GetJson();

        /// <summary>
        /// This is a reference cast, not Json.NET's implicit conversion, so the item must already
        /// be a JToken. Passing a raw string or number throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToJArray(object array, object item) => ((Newtonsoft.Json.Linq.JArray)array).Add((Newtonsoft.Json.Linq.JToken)item);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentChatSessionId(object current) => ((ModCurrentChatInfo)current).SessionID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatSessionId(object chat) => ((ModChatItem)chat).SessionID;

        /// <summary>
        /// This is the exact negation of StringNotEquals: for the same two inputs the two helpers
        /// always return opposite results, with the same ordinal and null rules.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object left, object right)
        {
            return (string)left == (string)right;
        }

        /// <summary>
        /// JContainer.Count counts properties for a JObject and elements for a JArray. Either type
        /// passes the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetJContainerCount(object container) => ((Newtonsoft.Json.Linq.JContainer)container).Count;

        /// <summary>
        /// JObject.Add throws ArgumentException when the name is already present, so each property
        /// name can be added only once per object. The value must already be a JToken.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddToJObject(object obj, object name, object value) => ((Newtonsoft.Json.Linq.JObject)obj).Add((string)name, (Newtonsoft.Json.Linq.JToken)value);

        /// <summary>
        /// Formatting.None gives compact output and Formatting.Indented spreads the JSON over
        /// several lines. The converters must be a JsonConverter[] and are applied while writing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object JTokenToString(object token, Newtonsoft.Json.Formatting formatting, object converters) => ((Newtonsoft.Json.Linq.JToken)token).ToString(formatting, (Newtonsoft.Json.JsonConverter[])converters);

        /// <summary>
        /// As with ConcatTwo, each null part counts as empty, so (null, "a", null) returns "a".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatThree(object first, object second, object third)
        {
            return string.Concat((string)first, (string)second, (string)third);
        }

        /// <summary>
        /// The enum key selects the entry from ModSwtFunctionAuthList.Get, and the entry is
        /// returned as object. GetFunctionAuthIsOpen and GetFunctionAuthMaxTime then read that
        /// entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFunctionAuth(object list, EllaTec.Codes.Model.Enum.EnumSwtFunctionAuth key) => ((ModSwtFunctionAuthList)list).Get(key);

        /// <summary>
        /// Isopen is an int, not a bool, so the caller compares it against a number.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetFunctionAuthIsOpen(object item) => ((ModSwtFunctionAuthItem)item).Isopen;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.DateTime GetFunctionAuthMaxTime(object item) => ((ModSwtFunctionAuthItem)item).AuthMaxTime;

        /// <summary>
        /// DateTime.Now is local time. DateTime comparison ignores Kind, so comparing it with a UTC
        /// value through IsLater compares clock readings only.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.DateTime GetNow()
        {
            return System.DateTime.Now;
        }

        /// <summary>
        /// The comparison is strict, so equal times return false. For example, 10:00 against 09:59
        /// on the same day returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLater(System.DateTime left, System.DateTime right)
        {
            return left > right;
        }

        /// <summary>
        /// SitePV is returned as a long, ready to pass straight to CheckSitePurview.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetSitePV(object loginResult) => ((ModSwtPoolLoginResult)loginResult).SitePV;

        /// <summary>
        /// Both arguments are passed by value to SwtPurviewUtil.CheckSitePurview. How the long and
        /// the enum are matched is decided there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckSitePurview(long sitepv, EllaTec.Codes.Model.Enum.EnumSitePurview p)
        {
            return EllaTec.Codes.Common.SwtPurviewUtil.CheckSitePurview(sitepv, p);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHasDealKeyWordAutoReply(object info, bool value) => ((ModBaiDuTuiGuangInfo)info).IsHasDealKeyWordAutoReply = value;

        /// <summary>
        /// This wrapper forwards to StringUtil.GetUrlParam, while GetUrlParam forwards to
        /// CheckDataUtil.GetUrlParam. The two are separate implementations and need not return the
        /// same result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUrlParamByStringUtil(object url, object name)
        {
            return EllaTec.Codes.Common.StringUtil.GetUrlParam((string)url, (string)name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMd5Value(object text)
        {
            // The text is cast to string and hashed by PeldetraManager.GetMd5Value, and its result
            // is returned as object.
            return EllaTec.Codes.Common.PeldetraManager.GetMd5Value((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorFirstUrl(object visitor) => ((ModSwtVisitorInfo)visitor).FirstURL;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetKeyWordAutoReplySent(object chat) => ((ModChatItem)chat).IsKeyWordAutoReplaySent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorInfo3(object visitor) => ((ModSwtVisitorInfo)visitor).Info3;

        /// <summary>
        /// Only the format is cast. A null format throws ArgumentNullException, and any placeholder
        /// other than {0} throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatOne(object format, object arg0)
        {
            return string.Format((string)format, arg0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisitorInfo3(object visitor, object value) => ((ModSwtVisitorInfo)visitor).Info3 = (string)value;

        /// <summary>
        /// The cast targets exactly List&lt;ModSwtTrackInfo&gt;. The track getters and SetTrackText
        /// below each act on one ModSwtTrackInfo from such a list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetTrackCount(object list) => ((System.Collections.Generic.List<ModSwtTrackInfo>)list).Count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackText(object track) => ((ModSwtTrackInfo)track).TrackText;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackPageReferrer(object track) => ((ModSwtTrackInfo)track).PageReferrer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackPageUrl(object track) => ((ModSwtTrackInfo)track).PageUrl;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEmptyString(object text)
        {
            // The text is cast to string and tested by BelnoRix.IsEmpty, which decides what counts
            // as empty.
            return BelnoRix.IsEmpty((string)text);
        }

        /// <summary>
        /// A startIndex equal to the text's length returns "", and a larger or negative one throws
        /// ArgumentOutOfRangeException. For example, ("abcdef", 2) returns "cdef".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StringSubstringFrom(object text, int startIndex) => ((string)text).Substring(startIndex);


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTrackText(object track, object value) => ((ModSwtTrackInfo)track).TrackText = (string)value;

        /// <summary>
        /// The item must be an instance of ModSwtPoolSyncItem itself, because
        /// SwtPurviewUtil.CheckOperatorPurview takes that type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckOperatorPurview(object item, EllaTec.Codes.Model.Enum.EnumOperatorPurview purview)
        {
            return EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview((ModSwtPoolSyncItem)item, purview);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorCName(object visitor) => ((ModSwtVisitorInfo)visitor).CName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaiduLocation(object info) => ((ModBaiDuTuiGuangInfo)info).Location;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToObjectString(object value)
        {
            // The value is forwarded without any cast, so this helper accepts any type, and
            // BelnoRix.ToObjectString decides how it becomes text.
            return BelnoRix.ToObjectString(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChatCid(object chat) => ((ModChatItem)chat).Cid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisitorCName(object visitor, object value) => ((ModSwtVisitorInfo)visitor).CName = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorInfo1(object visitor) => ((ModSwtVisitorInfo)visitor).Info1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UrlEncode(object text)
        {
            // HttpUtility.UrlEncode turns spaces into '+' and other unsafe characters into UTF-8
            // percent escapes. For example, "a b" becomes "a+b", and a null input returns null.
            return System.Web.HttpUtility.UrlEncode((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatNewTime(object chat, System.DateTime value) => ((ModChatItem)chat).NewTime = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisitorIPFrom3(object visitor, object value) => ((ModSwtVisitorInfo)visitor).IPFrom3 = (string)value;

        /// <summary>
        /// The values must be a string[], and a null separator acts as "". For example, (",", {"a",
        /// "b"}) returns "a,b".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object JoinStrings(object separator, object values)
        {
            return string.Join((string)separator, (string[])values);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisitorInfo1(object visitor, object value) => ((ModSwtVisitorInfo)visitor).Info1 = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CompareStrings(object left, object right)
        {
            // The comparison is culture-sensitive and returns a negative number, zero or a
            // positive number. A null string sorts before any non-null string.
            return string.Compare((string)left, (string)right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToDateTimeFormatMDHMS(System.DateTime dateTime)
        {
            return BelnoRix.ToDateTimeFormat_MDHMS_String(dateTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatArray(object values)
        {
            // Null elements count as empty, but a null array throws ArgumentNullException.
            return string.Concat((string[])values);
        }

        /// <summary>
        /// Both strings are passed to ModChatItem.ModifiedIPlocation in the given order, and its
        /// return value comes back as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ModifyIPLocation(object chat, object first, object second) => ((ModChatItem)chat).ModifiedIPlocation((string)first, (string)second);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.EnumAppType GetChatAppType(object chat) => ((ModChatItem)chat).AppType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetIsSendKFInfoToBaidu(object chat) => ((ModChatItem)chat).IsSendKFInfoToBaidu;

        /// <summary>
        /// Always returns the constant true. ReturnFalse below always returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnTrue() => true;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnFalse() => false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatWindow(object chat, EllaTec.Codes.Model.Enum.EnumChatWindowType value) => ((ModChatItem)chat).ChatWindow = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckIsValidKeyWord(object keyWord)
        {
            return EllaTec.Codes.Common.SwtBusiness.PublicClass.CheckIsValidKeyWord((string)keyWord);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisitorLastSearchKey(object visitor, object value) => ((ModSwtVisitorInfo)visitor).LastSearchKey = (string)value;

        /// <summary>
        /// The flag is an int, not a bool, and GetUseThirdKeyWordFlag reads back the same int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUseThirdKeyWordFlag(object visitor, int value) => ((ModSwtVisitorInfo)visitor).IsUseThirdKeyWordFlag = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetUseThirdKeyWordFlag(object visitor) => ((ModSwtVisitorInfo)visitor).IsUseThirdKeyWordFlag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPeldetraVisitorChannel(object text)
        {
            return EllaTec.Codes.Common.PeldetraManager.GetPeldetraVisitorChannel((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetAwakeFlag(object info) => ((ModBaiDuTuiGuangInfo)info).AwakeFlag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ToIntZero(object value)
        {
            // The value is forwarded uncast to BelnoRix.ToIntZero, which decides the number that
            // any input converts to.
            return BelnoRix.ToIntZero(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAwakeFlag(object info, int value) => ((ModBaiDuTuiGuangInfo)info).AwakeFlag = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBaiduUid(object info, object value) => ((ModBaiDuTuiGuangInfo)info).BaiduUID = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaiduUid(object info) => ((ModBaiDuTuiGuangInfo)info).BaiduUID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatQudaoCookie(object chat) => ((ModChatItem)chat).qudaoCookie;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetQuDaoUid(object info, object value) => ((ModBaiDuTuiGuangInfo)info).QuDaoUid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAdUserId(object info) => ((ModBaiDuTuiGuangInfo)info).AdUserID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAdUserId(object info, object value) => ((ModBaiDuTuiGuangInfo)info).AdUserID = (string)value;


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PeldetraVisitorExplanBefore(bool encodeType, bool isLandingPage)
        {
            // The two bools are passed in the order encodeType, then isLandingPage. Swapping them
            // at the call site compiles without error but changes the meaning.
            return EllaTec.Codes.Common.PeldetraManager.PeldetraVisitorExplan_SWTZX_Before(encodeType, isLandingPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetThirdNoticeForSwt(object chat, object value) => ((ModChatItem)chat).ThirdNoticeForSwt = (string)value;

        /// <summary>
        /// All twelve object arguments are cast to string and forwarded by position, with the bools
        /// at positions three, four and fifteen. A non-string argument throws InvalidCastException
        /// before PeldetraManager is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PeldetraVisitorExplanAfter(object arg1, object arg2, bool isHistoryUse, bool encodeType, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, bool isLandingPage)
        {
            return EllaTec.Codes.Common.PeldetraManager.PeldetraVisitorExplan_SWTZX_After((string)arg1, (string)arg2, isHistoryUse, encodeType, (string)arg3, (string)arg4, (string)arg5, (string)arg6, (string)arg7, (string)arg8, (string)arg9, (string)arg10, (string)arg11, (string)arg12, isLandingPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPeldetraVisitorSwt(object chat)
        {
            // The chat must be a ModChatItem. The decision is made entirely in
            // PeldetraManager.IsPELDETRAVisitor_SWT.
            return EllaTec.Codes.Common.PeldetraManager.IsPELDETRAVisitor_SWT((ModChatItem)chat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBaiduInstruction(object info, object value) => ((ModBaiDuTuiGuangInfo)info).BaiduInstruction = (string)value;


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatTwo(object format, object arg0, object arg1)
        {
            return string.Format((string)format, arg0, arg1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatFour(object first, object second, object third, object fourth)
        {
            return string.Concat((string)first, (string)second, (string)third, (string)fourth);
        }

        /// <summary>
        /// StartsWith(string) uses the current culture's comparison. An empty value returns true,
        /// and a null value throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringStartsWith(object text, object value) => ((string)text).StartsWith((string)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHrefFromALabel(object html)
        {
            // The html is cast to string, and PeldetraManager.GetHrefValueFromALabel extracts the
            // href from the anchor markup.
            return EllaTec.Codes.Common.PeldetraManager.GetHrefValueFromALabel((string)html);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUrlParam(object url, object name)
        {
            return EllaTec.Codes.Common.CheckDataUtil.GetUrlParam((string)url, (string)name);
        }

        /// <summary>
        /// LastIndexOf(string) uses the current culture's comparison and returns -1 when the value
        /// is absent. For example, ("a/b/c", "/") returns 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int StringLastIndexOf(object text, object value) => ((string)text).LastIndexOf((string)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckIsUseKeyWordAutoReply(object first, object second)
        {
            // Both strings are forwarded in order to PublicData.CheckIsUseKeyWordAutoReply, which
            // makes the decision.
            return EllaTec.Codes.Common.SwtBusiness.PublicData.CheckIsUseKeyWordAutoReply((string)first, (string)second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetHideAutoMsg(object setting) => ((ModSystemSettingInfo)setting).SystemParaSetting_hideautomsg;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DateTimeToString(System.DateTime t, object format)
        {
            // The format is cast to string and handed with the time to
            // CheckDataUtil.DateTime_ToString, which produces the text.
            return EllaTec.Codes.Common.CheckDataUtil.DateTime_ToString(t, (string)format);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStartupPath()
        {
            // Application.StartupPath is the directory of the running executable, returned without
            // a trailing separator. It needs a Windows Forms reference.
            return System.Windows.Forms.Application.StartupPath;
        }

        /// <summary>
        /// Unlike the other chat getters, this one calls the GetCName method rather than reading a
        /// property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatCName(object chat) => ((ModChatItem)chat).GetCName();
    }
}
