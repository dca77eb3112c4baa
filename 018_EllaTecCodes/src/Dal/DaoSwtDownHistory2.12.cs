/*
 * A set of static adapter methods that take loosely typed object arguments, cast them to concrete
 * types and forward to a helper, a model member or a .NET call. Covered are ad-source helpers
 * (PeldetraManager, SoGouTGManage, ShenMaTGManage, TG360Manager, Dao360TGServerPlus,
 * QQAdvertUtil), model getters and setters, and string, regex, date, JSON and database calls. Each
 * wrapper is marked NoInlining, so the JIT keeps it as its own call rather than folding it into
 * callers. Every cast is checked at runtime: a wrong type throws InvalidCastException, and a null
 * model reaching a member access throws NullReferenceException. The regex enumeration wrappers
 * must be called in a set order.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory2
    {
        /// <summary>
        /// Casting null to string succeeds, so a null url reaches the manager as null; a non-string
        /// object throws before the manager runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckIsBaiduAppMsgCenterUrl(object url)
        {
            return PeldetraManager.CheckIsBaiduAppMsgCenterUrl((string)url);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaiduTGProductKindName(object adKey, object keyword)
        {
            return PeldetraManager.GetBaiduTGProductKindName((string)adKey, (string)keyword);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaiduTGSourceKindName(object note)
        {
            return PeldetraManager.GetBaiduTGSourceKindName((string)note);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPeldetraVisitorAwakeInfo(object note)
        {
            return PeldetraManager.GetPeldetraVisitorAwakeInfo((string)note);
        }

        /// <summary>
        /// Reads a field straight off the item; a null item throws NullReferenceException rather
        /// than returning null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaiduRobotType(object item) => ((ModelBaiduRobotInfoItem)item).baidurobottype;

        /// <summary>
        /// Example: format "{0}/{1}/{2}" with 1, "a", true gives "1/a/True"; a placeholder above
        /// {2} throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object arg0, object arg1, object arg2)
        {
            return string.Format((string)format, arg0, arg1, arg2);
        }

        /// <summary>
        /// The ten arguments are forwarded in declared order, so callers must supply the ids in
        /// exactly this sequence; the two bools arrive unboxed and need no cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PeldetraVisitorExplanSwtzxAfter(bool encodeType, object computerMac, object uniqueId, object siteId, object keSiteId, object pageId, object kpId, object kwId, object topicId, bool isLandingPage)
        {
            return PeldetraManager.PeldetraVisitorExplan_SWTZX_After(encodeType, (string)computerMac, (string)uniqueId, (string)siteId, (string)keSiteId, (string)pageId, (string)kpId, (string)kwId, (string)topicId, isLandingPage);
        }

        /// <summary>
        /// Example: "a,,b" with separators {","} gives ["a","","b"] under None and ["a","b"] under
        /// RemoveEmptyEntries; the string[] comes back typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SplitString(object text, object separators, StringSplitOptions options) => ((string)text).Split((string[])separators, options);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object arg0)
        {
            return string.Format((string)format, arg0);
        }

        /// <summary>
        /// Returns the same StringBuilder it was given, so a caller can keep appending to the
        /// returned reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormat(object builder, object format, object arg) => ((StringBuilder)builder).AppendFormat((string)format, arg);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckIsNeedDealKeyWordByBaiduInfo(object note)
        {
            return PeldetraManager.CheckIsNeedDealKeyWordByBaiduInfo((string)note);
        }

        /// <summary>
        /// Returns nothing; any result of the parse stays on the model instance passed in, which
        /// the ByteDance getters below read from.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseByteDanceKeShiParam(object model, object param) => ((ModByteDanceTGInfo)model).ParseDataToModelFromKeShiParam((string)param);

        /// <summary>
        /// The enum is returned by value, so no cast is needed on the way out, unlike the
        /// object-typed getters that follow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EnumByteDanceSourceType GetByteDanceSourceType(object model) => ((ModByteDanceTGInfo)model).SourceType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceUserReferPageTitle(object model) => ((ModByteDanceTGInfo)model).ByteDanceUserReferPageTitle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceCID(object model) => ((ModByteDanceTGInfo)model).ByteDanceCID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceSID(object model) => ((ModByteDanceTGInfo)model).ByteDanceSID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceUserName(object model) => ((ModByteDanceTGInfo)model).ByteDanceUserName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceDeviceInfo(object model) => ((ModByteDanceTGInfo)model).ByteDanceDeviceInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceUserGenderName(object model) => ((ModByteDanceTGInfo)model).ByteDanceUserGenderName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceUserAvatarUrl(object model) => ((ModByteDanceTGInfo)model).ByteDanceUserAvatarUrl;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceConsultID(object model) => ((ModByteDanceTGInfo)model).ByteDanceConsultID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceAdvertiserID(object model) => ((ModByteDanceTGInfo)model).ByteDanceAdvertiserID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceCreativeID(object model) => ((ModByteDanceTGInfo)model).ByteDanceCreativeID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDancePlanID(object model) => ((ModByteDanceTGInfo)model).ByteDancePlanID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceUserRegion(object model) => ((ModByteDanceTGInfo)model).ByteDanceUserRegion;

        /// <summary>
        /// Like the ByteDance parse above, this only acts on the given model, and the SoGou getters
        /// below read from that same instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseSoGouVisitorInfoParam(object model, object param) => ((ModSoGouTGInfo)model).ParseDataToModelFromSoGouVisitorInfoParamForSWT((string)param);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSoGouTGVisitor(object model) => ((ModSoGouTGInfo)model).IsSoGouTGVisitor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouQueryKeyWord(object model) => ((ModSoGouTGInfo)model).SoGouQueryKeyWord;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouBuyKeyWord(object model) => ((ModSoGouTGInfo)model).SoGouBuyKeyWord;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouChannelName(object model) => ((ModSoGouTGInfo)model).SoGouChannelName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouAduserid(object model) => ((ModSoGouTGInfo)model).SoGouAduserid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouRegion(object model) => ((ModSoGouTGInfo)model).SoGouRegion;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouKeyWordID(object model) => ((ModSoGouTGInfo)model).SoGouKeyWordID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouIP(object model) => ((ModSoGouTGInfo)model).SoGouIP;

        /// <summary>
        /// Forwards the seven string fields in this fixed order; swapping two of them would not be
        /// caught because all share the string type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SoGouVisitorExplanInfo(bool encodeType, object queryKeyWord, object buyKeyWord, object channelName, object aduserid, object region, object keyWordId, object ip, bool isLandingPage)
        {
            return SoGouTGManage.SoGouVisitorExplanInfo(encodeType, (string)queryKeyWord, (string)buyKeyWord, (string)channelName, (string)aduserid, (string)region, (string)keyWordId, (string)ip, isLandingPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckIsNeedDealKeyWordBySoGouInfo(object note)
        {
            return SoGouTGManage.CheckIsNeedDealKeyWordBySoGouInfo((string)note);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouTGVisitorSourceName(object note, bool isLandingPage)
        {
            return SoGouTGManage.GetTGVisitorSourceName((string)note, isLandingPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouChannelNameByChannelType(object note)
        {
            return SoGouTGManage.GetChannelNameByChannelType((string)note);
        }

        /// <summary>
        /// Same method name as the SoGou variant above but a different manager, so the caller must
        /// pick the wrapper matching the visitor's source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetShenMaChannelNameByChannelType(object note)
        {
            return ShenMaTGManage.GetChannelNameByChannelType((string)note);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Get360TGVisitorSourceName(object note, bool isLandingPage)
        {
            return TG360Manager.GetTGVisitorSourceName((string)note, isLandingPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckIsNeedDealKeyWordByQuDaoInfo(object note)
        {
            return Dao360TGServerPlus.CheckIsNeedDealKeyWordByQuDaoInfo((string)note);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetQuDaoRobotType(object item) => ((ModelQuDaoRobotInfoItem)item).qudaorobottype;

        /// <summary>
        /// Convert.ToChar on a string needs exactly one character: "x" gives 'x', while "" or "xy"
        /// throws FormatException and null throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static char ToChar(object text)
        {
            return Convert.ToChar((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckIsNeedDealKeyWordByTencentInfo(object sourceInfo)
        {
            return QQAdvertUtil.CheckIsNeedDealKeyWordByTencentInfo((string)sourceInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTencentTGVisitorSourceName(object sourceInfo, bool isLandingPage)
        {
            return QQAdvertUtil.GetTGVisitorSourceName((string)sourceInfo, isLandingPage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsTXAdvertVisitor(object first, object second)
        {
            return QQAdvertUtil.IsTXAdvertVisitor((string)first, (string)second);
        }

        /// <summary>
        /// Uses the culture-sensitive string overload; returns -1 when value is absent and 0 when
        /// value is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int IndexOf(object text, object value) => ((string)text).IndexOf((string)value);

        /// <summary>
        /// Example: "abcdef" with start 2 and length 3 gives "cde"; start plus length past the end
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Substring(object text, int startIndex, int length) => ((string)text).Substring(startIndex, length);

        /// <summary>
        /// The value is passed on uncast, so the conversion rules are entirely those of
        /// CheckDataUtil.Check_Decimal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal CheckDecimal(object value)
        {
            return CheckDataUtil.Check_Decimal(value);
        }

        /// <summary>
        /// Returns the affected-row count reported by the provider; the command's connection must
        /// already be open or the provider throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ExecuteNonQuery(object command) => ((DbCommand)command).ExecuteNonQuery();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetAuthIsOpen(object item) => ((ModSwtFunctionAuthItem)item).Isopen;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetAuthMaxTime(object item) => ((ModSwtFunctionAuthItem)item).AuthMaxTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetNow()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Strict comparison: equal times give false. DateTime comparison uses ticks only, so Kind
        /// (local versus UTC) is ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLater(DateTime first, DateTime second)
        {
            return first > second;
        }

        /// <summary>
        /// The long site value read here is the form CheckSitePurview below takes as its first
        /// argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetSitePV(object loginResult) => ((ModSwtPoolLoginResult)loginResult).SitePV;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckSitePurview(long sitepv, EnumSitePurview purview)
        {
            return SwtPurviewUtil.CheckSitePurview(sitepv, purview);
        }

        /// <summary>
        /// Pairs with GetSwtKeySettingsInfo below; checking the key first lets callers avoid asking
        /// for settings under a key the setting does not hold.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ContainsSettingKey(object setting, EnumSwtSettingParaKey key) => ((ModSwtSetting)setting).ContainsKey(key);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSwtKeySettingsInfo(object setting, EnumSwtSettingParaKey key) => ((ModSwtSetting)setting).GetSwtKeySettingsInfo(key);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNotEmpty(object text)
        {
            return BelnoRix.IsNotEmpty((string)text);
        }

        /// <summary>
        /// Parses with the current culture, so the same text can read differently on another
        /// machine; bad text throws FormatException and null throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime ParseDateTime(object text)
        {
            return DateTime.Parse((string)text);
        }

        /// <summary>
        /// Spaces become "+" and reserved characters are percent-encoded as UTF-8, e.g. "a b&amp;c"
        /// gives "a+b%26c"; null returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UrlEncode(object text)
        {
            return HttpUtility.UrlEncode((string)text);
        }

        /// <summary>
        /// Null entries count as empty: {"a", null, "b"} gives "ab"; a null array throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatStrings(object values)
        {
            return string.Concat((string[])values);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetLength(object text) => ((string)text).Length;

        /// <summary>
        /// A start equal to the length returns an empty string; a start beyond it throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Substring(object text, int startIndex) => ((string)text).Substring(startIndex);

        /// <summary>
        /// An invalid pattern throws ArgumentException here, but the matches themselves are found
        /// lazily as the collection is enumerated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RegexMatches(object input, object pattern)
        {
            return Regex.Matches((string)input, (string)pattern);
        }

        /// <summary>
        /// Starts the enumeration protocol used by the next wrappers: call MoveNext and only read
        /// GetCurrent while it returned true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMatchEnumerator(object matches) => ((MatchCollection)matches).GetEnumerator();

        /// <summary>
        /// Current is typed object; for a MatchCollection enumerator it holds a Match, which the
        /// group and capture wrappers below accept through their base types.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrent(object enumerator) => ((IEnumerator)enumerator).Current;

        /// <summary>
        /// Match derives from Group, so a whole match can be tested here as well as a numbered or
        /// named group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsGroupSuccess(object group) => ((Group)group).Success;

        /// <summary>
        /// Capture is the base of Group and Match, so this reads either; an unsuccessful group
        /// yields an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCaptureValue(object capture) => ((Capture)capture).Value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNext(object enumerator) => ((IEnumerator)enumerator).MoveNext();

        /// <summary>
        /// DateTime equality compares ticks only, so a local and a UTC value with the same ticks
        /// count as the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSameTime(DateTime first, DateTime second)
        {
            return first == second;
        }

        /// <summary>
        /// Uses the given Regex instance with its own options, unlike the static pattern-string
        /// call in RegexReplacePattern.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool RegexIsMatch(object regex, object input) => ((Regex)regex).IsMatch((string)input);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveHtmlTag(object text)
        {
            return BelnoRix.RemoveHtmlTag((string)text);
        }

        /// <summary>
        /// The replacement may hold substitutions such as "$1", which insert captured groups rather
        /// than literal text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RegexReplace(object regex, object input, object replacement) => ((Regex)regex).Replace((string)input, (string)replacement);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckBool(object value)
        {
            return CheckDataUtil.Check_Bool(value);
        }

        /// <summary>
        /// Uses Json.NET default settings; a null value serializes to the text "null".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object arg0, object arg1)
        {
            return string.Format((string)format, arg0, arg1);
        }

        /// <summary>
        /// The string overload of EndsWith is culture-sensitive, not ordinal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool EndsWith(object text, object value) => ((string)text).EndsWith((string)value);

        /// <summary>
        /// Builds the regex from the pattern string on each call, relying on the static Regex
        /// cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RegexReplacePattern(object input, object pattern, object replacement)
        {
            return Regex.Replace((string)input, (string)pattern, (string)replacement);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ToBool(object value)
        {
            return BelnoRix.ToBool(value);
        }

        /// <summary>
        /// Each ChatRecord setter in this group changes the record in place and returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatAmendtime(object record, DateTime value) => ((ChatRecord)record).Amendtime = value;

        /// <summary>
        /// Example: "42" and " 42 " give 42 since surrounding whitespace is allowed; "4.2" or ""
        /// throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ParseInt(object text)
        {
            return int.Parse((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatKind(object record, int value) => ((ChatRecord)record).Kind = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatOperator(object record, object value) => ((ChatRecord)record).Operator = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatText(object record, object value) => ((ChatRecord)record).Text = (string)value;

        /// <summary>
        /// The four content arguments are passed on uncast, leaving their handling to
        /// CheckDataUtil.MakeChatHtml.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object MakeChatHtml(int kind, object first, object second, object third, object fourth)
        {
            return CheckDataUtil.MakeChatHtml(kind, first, second, third, fourth);
        }

        /// <summary>
        /// The six arguments are three flag-and-count pairs, forwarded in that interleaved order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateBaiduNMDataForDB(bool isContainNMProduct, int nmProductCount, bool isContainNMCoupon, int nmCouponCount, bool isContainNMAnLi, int nmAnLiCount)
        {
            return PeldetraManager.CreateBaiduNMDataForDB(isContainNMProduct, nmProductCount, isContainNMCoupon, nmCouponCount, isContainNMAnLi, nmAnLiCount);
        }

        /// <summary>
        /// Both this flag and CheckOperatorPurview below read the same sync item type, so one item
        /// can feed both checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAdmin(object syncItem) => ((ModSwtPoolSyncItem)syncItem).IsAdmin;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckOperatorPurview(object syncItem, EnumOperatorPurview purview)
        {
            return SwtPurviewUtil.CheckOperatorPurview((ModSwtPoolSyncItem)syncItem, purview);
        }
    }
}
