/*
 * Static forwarding helpers that take every argument as object, cast it to the concrete type the
 * target needs, and then read one member of a model, set one property, call one instance method,
 * run a string operation, or pass the values to a method of CheckDataUtil, LanguageUtil,
 * ZENNELIABusinessUtil or PeldetraManager. Most results come back boxed as object; only the bool,
 * int, DateTime, enum and void helpers return a typed value or nothing. A wrong runtime type makes
 * a cast throw InvalidCastException, and a null receiver of a member access throws
 * NullReferenceException. Because every parameter is object, the compiler cannot catch swapped or
 * mistyped arguments, so each caller must pass values in the documented order.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using EllaTec.Codes.ChatSQL0020Model;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Properties;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        /// <summary>
        /// The argument must be a List&lt;DomainGroup&gt; or a subclass of it; any other
        /// collection, such as an array of DomainGroup, fails the cast rather than being counted.
        /// </summary>
        internal static int GetDomainGroupCount(object groups)
        {
            return ((List<DomainGroup>) groups).Count;
        }

        internal static object GetLoginResultOName(object result)
        {
            return ((ModSwtPoolLoginResult) result).OName;
        }

        internal static bool GetIsGroupDomain(object cache)
        {
            return ((FunctionGroupDomainCache) cache).IsGroupDomain;
        }

        /// <summary>
        /// The property is written on the cache instance passed in, so every other holder of that
        /// reference sees the new value.
        /// </summary>
        internal static void SetIsGroupDomain(object cache, bool value)
        {
            ((FunctionGroupDomainCache) cache).IsGroupDomain = value;
        }

        /// <summary>
        /// String concatenation treats a null operand as empty, so "ab" and null give "ab" and two
        /// nulls give an empty string; nothing here throws on null as long as both casts succeed.
        /// </summary>
        internal static object ConcatStrings(object first, object second)
        {
            return (string) first + (string) second;
        }

        /// <summary>
        /// Trim removes white space from both ends, so "  ab \t" becomes "ab". A null text throws
        /// NullReferenceException.
        /// </summary>
        internal static object TrimString(object text)
        {
            return ((string) text).Trim();
        }

        /// <summary>
        /// Contains is ordinal and case-sensitive. An empty value always yields true, and a null
        /// value throws ArgumentNullException.
        /// </summary>
        internal static bool StringContains(object text, object value)
        {
            return ((string) text).Contains((string) value);
        }

        /// <summary>
        /// Like every VisitorSQLiteParameterModel reader in this class, this casts the model and
        /// returns one member unchanged, with no defaulting, so a null model throws and a null
        /// member comes back as null.
        /// </summary>
        internal static object GetPm1Lng(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_lng;
        }

        /// <summary>
        /// Only the cast happens here; any checking or mapping of the language key is done by
        /// LanguageUtil.CheckLngKey.
        /// </summary>
        internal static object CheckLngKey(object lng)
        {
            return LanguageUtil.CheckLngKey((string) lng);
        }

        internal static object GetPm1Refer(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_refer;
        }

        /// <summary>
        /// The comparison uses the current thread culture, so the order of two strings can differ
        /// between cultures. It returns a negative, zero or positive number, a null sorts before
        /// any non-null string, and two nulls compare as 0.
        /// </summary>
        internal static int CompareStrings(object first, object second)
        {
            return string.Compare((string) first, (string) second, StringComparison.CurrentCulture);
        }

        internal static object GetSearchKey(object url)
        {
            return CheckDataUtil.GetSearchKey((string) url);
        }

        /// <summary>
        /// Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
        /// counts as 2. A null text throws NullReferenceException.
        /// </summary>
        internal static int GetStringLength(object text)
        {
            return ((string) text).Length;
        }

        internal static object DecodeUrl(object url)
        {
            return CheckDataUtil.DecodeURL2((string) url);
        }

        /// <summary>
        /// The == operator on strings is ordinal and case-sensitive: "A" and "a" are unequal, two
        /// nulls are equal, and null differs from an empty string.
        /// </summary>
        internal static bool StringEquals(object first, object second)
        {
            return (string) first == (string) second;
        }

        internal static object GetSearchEngine(object url)
        {
            return CheckDataUtil.GetSearchEngine((string) url);
        }

        internal static object GetPm1SearchKey(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_searchkey;
        }

        internal static object GetPm1Ip(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_ip;
        }

        internal static object GetPm1IpFrom(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_ipfrom;
        }

        internal static object GetPm1IpFrom1(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_ipfrom1;
        }

        internal static object GetPm1Os(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_os;
        }

        internal static object GetPm1Resolution(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_resolution;
        }

        internal static object GetPm1Monitor(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_monitor;
        }

        internal static object GetPm1Browser(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_browser;
        }

        internal static object GetPm1Cpv(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_cpv;
        }

        internal static object GetPm1FirstVisit(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_firstvisit;
        }

        internal static object GetPm1LastVisit(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_lastvisit;
        }

        internal static object GetPm1VisitCount(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_visitcount;
        }

        internal static object GetPm1PvCount(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_pvcount;
        }

        internal static object GetPm1TimeZone(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_timezone;
        }

        /// <summary>
        /// Static string.Equals gives the same result as StringEquals above, ordinal with null
        /// equal to null, and never throws on null.
        /// </summary>
        internal static bool StringsEqual(object first, object second)
        {
            return string.Equals((string) first, (string) second);
        }

        /// <summary>
        /// Unlike most helpers here, the result is returned as a typed DateTime rather than boxed
        /// into object.
        /// </summary>
        internal static DateTime DateToLocalTime(object date)
        {
            return CheckDataUtil.Date_ToLocalTime((string) date);
        }

        internal static object GetPm1UserAgent(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_useragent;
        }

        /// <summary>
        /// ToObjectString is called as an extension method, so a null value is handed to it rather
        /// than failing at this call; what comes back for null depends on that method.
        /// </summary>
        internal static object ObjectToString(object value)
        {
            return value.ToObjectString();
        }

        /// <summary>
        /// Returns a typed bool taken straight from CheckDataUtil.IsMobile, so callers can branch
        /// on it without unboxing.
        /// </summary>
        internal static bool IsMobile(object userAgent)
        {
            return CheckDataUtil.IsMobile((string) userAgent);
        }

        internal static object GetPm2VMobile(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm2_vmobile;
        }

        internal static bool IsSiteIdMatch(object siteId)
        {
            return ZENNELIABusinessUtil.IsSiteIdMatch((string) siteId);
        }

        /// <summary>
        /// Replace is ordinal and replaces every occurrence, so "a-b-c" with "-" and "" gives
        /// "abc". A null oldValue throws ArgumentNullException, an empty oldValue throws
        /// ArgumentException, and a null newValue removes the matches.
        /// </summary>
        internal static object ReplaceString(object text, object oldValue, object newValue)
        {
            return ((string) text).Replace((string) oldValue, (string) newValue);
        }

        /// <summary>
        /// The values must actually be a string[]; a List&lt;string&gt; fails the cast. A null
        /// separator counts as empty, and null elements become empty text, so "," with {"a", null,
        /// "b"} gives "a,,b".
        /// </summary>
        internal static object JoinStrings(object separator, object values)
        {
            return string.Join((string) separator, (string[]) values);
        }

        internal static object GetPm1Explain(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_explain;
        }

        internal static object GetPm1UserName(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_username;
        }

        internal static object GetPm1UserNote(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_usernote;
        }

        internal static object GetPm1UserId(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_userid;
        }

        internal static object CheckUserId(object userId)
        {
            return CheckDataUtil.CheckUserID((string) userId);
        }

        internal static object GetPm1EndTime(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_endtime;
        }

        internal static object GetPm2ServerKind(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm2_ServerKind;
        }

        internal static object GetPm2LastOperator(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm2_lastoperator;
        }

        internal static object GetPm1NoteKind(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_notekind;
        }

        internal static object GetPm2Operators1(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm2_Operators1;
        }

        internal static object GetPm2YatSiteId(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm2_yatsiteid;
        }

        internal static object GetPm2YatChatId(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm2_yatchatid;
        }

        internal static object GetPm2SidKind(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm2_sidkind;
        }

        internal static object GetPm2Yiaitao(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm2_yiaitao;
        }

        internal static object GetPm2Jdwd(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm2_jdwd;
        }

        internal static object GetPeldetraId(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_id;
        }

        /// <summary>
        /// The value is passed through without a cast, so any object type reaches Check_String.
        /// </summary>
        internal static object CheckString(object value)
        {
            return CheckDataUtil.Check_String(value);
        }

        /// <summary>
        /// Both the URL and the parameter name are cast to string; how a missing parameter is
        /// reported depends on CheckDataUtil.GetUrlParam.
        /// </summary>
        internal static object GetUrlParam(object url, object name)
        {
            return CheckDataUtil.GetUrlParam((string) url, (string) name);
        }

        internal static object GetExtendField3(object model)
        {
            return ((VisitorSQLiteParameterModel) model).extendfield3;
        }

        internal static object GetPeldetraSource(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_source;
        }

        internal static object GetPeldetraConstellatory(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_constellatory;
        }

        /// <summary>
        /// Only the source is cast; isLandingPage is already a bool and goes through unchanged.
        /// </summary>
        internal static object GetPeldetraVisitorSourceName(object source, bool isLandingPage)
        {
            return PeldetraManager.GetPeldetraVisitorSourceName((string) source, isLandingPage);
        }

        internal static object GetPeldetraBuyKey(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_buykey;
        }

        internal static object GetPeldetraQueryKey(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_querykey;
        }

        internal static object GetPeldetraTuiGuangId(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_tuiGuangID;
        }

        internal static object GetPeldetraKeywordId(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_keywordid;
        }

        internal static object GetPeldetraRagin(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_ragin;
        }

        internal static object GetPeldetraVisitorChannel(object value)
        {
            return PeldetraManager.GetPeldetraVisitorChannel((string) value);
        }

        internal static object GetPeldetraHobby(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_hobby;
        }

        internal static object GetIpv6(object model)
        {
            return ((VisitorSQLiteParameterModel) model).ipv6;
        }

        internal static bool IsBaiduAppMsgCenterUrl(object url)
        {
            return PeldetraManager.CheckIsBaiduAppMsgCenterUrl((string) url);
        }

        internal static object GetPm1FirstUrl(object model)
        {
            return ((VisitorSQLiteParameterModel) model).pm1_firstURl;
        }

        internal static object GetPeldetraConsumeLevel(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_consumeleve;
        }

        internal static object GetBaiduTGProductKindName(object first, object second)
        {
            return PeldetraManager.GetBaiduTGProductKindName((string) first, (string) second);
        }

        internal static object GetPeldetraIntentionality(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_intentionality;
        }

        internal static object GetBaiduTGSourceKindName(object value)
        {
            return PeldetraManager.GetBaiduTGSourceKindName((string) value);
        }

        internal static object GetPeldetraVisitorAwakeInfo(object value)
        {
            return PeldetraManager.GetPeldetraVisitorAwakeInfo((string) value);
        }

        internal static object GetPeldetraGender(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_gender;
        }

        internal static object GetPeldetraAge(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_age;
        }

        /// <summary>
        /// This reads a ModelBaiduRobotInfoItem, not the visitor parameter model, so passing a
        /// VisitorSQLiteParameterModel here throws InvalidCastException.
        /// </summary>
        internal static object GetBaiduRobotType(object item)
        {
            return ((ModelBaiduRobotInfoItem) item).baidurobottype;
        }

        internal static object GetPeldetraEducation(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_education;
        }

        internal static object GetPeldetraIndustry(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_industry;
        }

        internal static object GetPeldetraFollowContent(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_followcontent;
        }

        internal static object GetPeldetraJobPosition(object model)
        {
            return ((VisitorSQLiteParameterModel) model).peldetra_jobposition;
        }

        internal static object GetExtendField11(object model)
        {
            return ((VisitorSQLiteParameterModel) model).extendfield11;
        }

        internal static object GetExtendField4(object model)
        {
            return ((VisitorSQLiteParameterModel) model).extendfield4;
        }

        internal static object GetExtendField5(object model)
        {
            return ((VisitorSQLiteParameterModel) model).extendfield5;
        }

        internal static object GetExtendField6(object model)
        {
            return ((VisitorSQLiteParameterModel) model).extendfield6;
        }

        internal static object GetExtendField7(object model)
        {
            return ((VisitorSQLiteParameterModel) model).extendfield7;
        }

        internal static object GetExtendField8(object model)
        {
            return ((VisitorSQLiteParameterModel) model).extendfield8;
        }

        internal static object GetExtendField9(object model)
        {
            return ((VisitorSQLiteParameterModel) model).extendfield9;
        }

        /// <summary>
        /// The three arguments are not cast and are boxed as they are. "{0}-{1}-{2}" with 1, 2, 3
        /// gives "1-2-3", a null argument renders as empty, a placeholder such as {3} throws
        /// FormatException, and a null format throws ArgumentNullException.
        /// </summary>
        internal static object FormatString3(object format, object arg0, object arg1, object arg2)
        {
            return string.Format((string) format, arg0, arg1, arg2);
        }

        /// <summary>
        /// The eight values are cast to string and passed on in the same positions. Because all of
        /// them are object, swapping two at a call site compiles silently and changes which field
        /// the explanation uses.
        /// </summary>
        internal static object PeldetraVisitorExplainAfter(bool encodeType, object value1, object value2, object value3, object value4, object value5, object value6, object value7, object value8, bool isLandingPage)
        {
            return PeldetraManager.PeldetraVisitorExplan_SWTZX_After(encodeType, (string) value1, (string) value2, (string) value3, (string) value4, (string) value5, (string) value6, (string) value7, (string) value8, isLandingPage);
        }

        /// <summary>
        /// The separators must be a string[]. "a,,b" split on {","} gives {"a", "", "b"} with
        /// StringSplitOptions.None, and {"a", "b"} with RemoveEmptyEntries.
        /// </summary>
        internal static object SplitString(object text, object separators, StringSplitOptions options)
        {
            return ((string) text).Split((string[]) separators, options);
        }

        /// <summary>
        /// Only placeholder {0} is valid here; a format containing {1} throws FormatException
        /// because just one argument is supplied.
        /// </summary>
        internal static object FormatString(object format, object arg0)
        {
            return string.Format((string) format, arg0);
        }

        /// <summary>
        /// AppendFormat changes the builder in place and returns that same instance, so the result
        /// can be chained or ignored.
        /// </summary>
        internal static object AppendFormat(object builder, object format, object arg0)
        {
            return ((StringBuilder) builder).AppendFormat((string) format, arg0);
        }

        internal static bool IsNeedDealKeyWordByBaiduInfo(object value)
        {
            return PeldetraManager.CheckIsNeedDealKeyWordByBaiduInfo((string) value);
        }

        internal static object GetCol4(object model)
        {
            return ((VisitorSQLiteParameterModel) model).col4;
        }

        /// <summary>
        /// The parse runs on the instance passed in and returns nothing. Any values it sets can
        /// only be read back from that instance afterwards, for example through
        /// GetByteDanceSourceType.
        /// </summary>
        internal static void ParseByteDanceTGInfo(object info, object param)
        {
            ((ModByteDanceTGInfo) info).ParseDataToModelFromKeShiParam((string) param);
        }

        /// <summary>
        /// The enum is returned typed, not boxed, and is read as it currently stands on the
        /// instance.
        /// </summary>
        internal static EnumByteDanceSourceType GetByteDanceSourceType(object info)
        {
            return ((ModByteDanceTGInfo) info).SourceType;
        }
    }
}
