/*
 * Static adapter methods that take values typed as object, cast them to model, command or string
 * types, and return a field or the result of a call, mostly boxed back to object. They let other
 * members of this partial class read model fields and call library helpers without naming those
 * types. A cast to a class type throws InvalidCastException when the value has another runtime
 * type. A null model passes the cast but throws NullReferenceException on member access. Most
 * methods are single expressions with no state of their own; only GetNow reads outside state, the
 * current clock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using EllaTec.Codes.ChatSQL0020Model;
using EllaTec.Codes.Common;
using Dapper;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using System.Text.RegularExpressions;
using System.Web;
namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        /// <summary>
        /// Reads one field of a VisitorSQLiteParameterModel. The return type is object, so a
        /// value-type field comes back boxed and the caller must cast or unbox it to the exact
        /// field type.
        /// </summary>
        internal static object GetVisitorExtendField1(object model) => ((VisitorSQLiteParameterModel)model).extendfield1;
        internal static object GetVisitorExtendField2(object model) => ((VisitorSQLiteParameterModel)model).extendfield2;
        /// <summary>
        /// Reads from ModByteDanceTGInfo with the same cast-then-read pattern as the visitor
        /// getters around it. The visitor and ByteDance getters are interleaved here, but each one
        /// depends only on its own argument.
        /// </summary>
        internal static object GetByteDanceUserReferPageTitle(object model) => ((ModByteDanceTGInfo)model).ByteDanceUserReferPageTitle;
        internal static object GetVisitorPeldetraExtendField1(object model) => ((VisitorSQLiteParameterModel)model).peldetra_extendfield1;
        internal static object GetByteDanceCID(object model) => ((ModByteDanceTGInfo)model).ByteDanceCID;
        internal static object GetVisitorPeldetraExtendField2(object model) => ((VisitorSQLiteParameterModel)model).peldetra_extendfield2;
        internal static object GetByteDanceSID(object model) => ((ModByteDanceTGInfo)model).ByteDanceSID;
        internal static object GetVisitorPeldetraExtendField3(object model) => ((VisitorSQLiteParameterModel)model).peldetra_extendfield3;
        internal static object GetByteDanceUserName(object model) => ((ModByteDanceTGInfo)model).ByteDanceUserName;
        internal static object GetVisitorPeldetraExtendField4(object model) => ((VisitorSQLiteParameterModel)model).peldetra_extendfield4;
        internal static object GetByteDanceDeviceInfo(object model) => ((ModByteDanceTGInfo)model).ByteDanceDeviceInfo;
        internal static object GetVisitorPeldetraExtendField5(object model) => ((VisitorSQLiteParameterModel)model).peldetra_extendfield5;
        internal static object GetByteDanceUserGenderName(object model) => ((ModByteDanceTGInfo)model).ByteDanceUserGenderName;
        internal static object GetVisitorPeldetraExtendField6(object model) => ((VisitorSQLiteParameterModel)model).peldetra_extendfield6;
        internal static object GetByteDanceUserAvatarUrl(object model) => ((ModByteDanceTGInfo)model).ByteDanceUserAvatarUrl;
        internal static object GetVisitorPeldetraExtendField7(object model) => ((VisitorSQLiteParameterModel)model).peldetra_extendfield7;
        internal static object GetByteDanceConsultID(object model) => ((ModByteDanceTGInfo)model).ByteDanceConsultID;
        internal static object GetVisitorPeldetraExtendField8(object model) => ((VisitorSQLiteParameterModel)model).peldetra_extendfield8;
        internal static object GetByteDanceAdvertiserID(object model) => ((ModByteDanceTGInfo)model).ByteDanceAdvertiserID;
        internal static object GetVisitorPeldetraExtendField9(object model) => ((VisitorSQLiteParameterModel)model).peldetra_extendfield9;
        internal static object GetByteDanceCreativeID(object model) => ((ModByteDanceTGInfo)model).ByteDanceCreativeID;
        internal static object GetVisitorPeldetraExtendField10(object model) => ((VisitorSQLiteParameterModel)model).peldetra_extendfield10;
        internal static object GetByteDancePlanID(object model) => ((ModByteDanceTGInfo)model).ByteDancePlanID;
        internal static object GetByteDanceUserRegion(object model) => ((ModByteDanceTGInfo)model).ByteDanceUserRegion;
        internal static object GetVisitorExtendField12(object model) => ((VisitorSQLiteParameterModel)model).extendfield12;
        internal static object GetVisitorExtendField13(object model) => ((VisitorSQLiteParameterModel)model).extendfield13;
        internal static object GetVisitorExtendField19(object model) => ((VisitorSQLiteParameterModel)model).extendfield19;
        /// <summary>
        /// Returns nothing: the cast model runs its own parse method on the string, so any effect
        /// is on that model instance. A non-string param throws InvalidCastException before parsing
        /// starts, while a null param reaches the parse method as a null string.
        /// </summary>
        internal static void ParseSoGouVisitorInfo(object model, object param) => ((ModSoGouTGInfo)model).ParseDataToModelFromSoGouVisitorInfoParamForSWT((string)param);
        internal static bool IsSoGouTGVisitor(object model) => ((ModSoGouTGInfo)model).IsSoGouTGVisitor;
        internal static object GetSoGouQueryKeyWord(object model) => ((ModSoGouTGInfo)model).SoGouQueryKeyWord;
        internal static object GetSoGouBuyKeyWord(object model) => ((ModSoGouTGInfo)model).SoGouBuyKeyWord;
        internal static object GetSoGouChannelName(object model) => ((ModSoGouTGInfo)model).SoGouChannelName;
        internal static object GetSoGouAduserid(object model) => ((ModSoGouTGInfo)model).SoGouAduserid;
        internal static object GetSoGouRegion(object model) => ((ModSoGouTGInfo)model).SoGouRegion;
        internal static object GetSoGouKeyWordID(object model) => ((ModSoGouTGInfo)model).SoGouKeyWordID;
        internal static object GetSoGouIP(object model) => ((ModSoGouTGInfo)model).SoGouIP;
        /// <summary>
        /// Each object argument is cast to string before forwarding, so a null still arrives as
        /// null and a non-string throws. The two bool flags pass through unchanged.
        /// </summary>
        internal static object SoGouVisitorExplanInfo(bool encodeType, object queryKeyWord, object buyKeyWord, object channelName, object aduserid, object region, object keyWordId, object ip, bool isLandingPage) => SoGouTGManage.SoGouVisitorExplanInfo(encodeType, (string)queryKeyWord, (string)buyKeyWord, (string)channelName, (string)aduserid, (string)region, (string)keyWordId, (string)ip, isLandingPage);
        internal static bool CheckIsNeedDealKeyWordBySoGouInfo(object text) => SoGouTGManage.CheckIsNeedDealKeyWordBySoGouInfo((string)text);
        internal static object GetSoGouTGVisitorSourceName(object text, bool isLandingPage) => SoGouTGManage.GetTGVisitorSourceName((string)text, isLandingPage);
        internal static object GetSoGouChannelNameByChannelType(object channelType) => SoGouTGManage.GetChannelNameByChannelType((string)channelType);
        internal static object GetShenMaChannelNameByChannelType(object channelType) => ShenMaTGManage.GetChannelNameByChannelType((string)channelType);
        internal static object GetTG360VisitorSourceName(object text, bool isLandingPage) => TG360Manager.GetTGVisitorSourceName((string)text, isLandingPage);
        internal static bool CheckIsNeedDealKeyWordByQuDaoInfo(object text) => Dao360TGServerPlus.CheckIsNeedDealKeyWordByQuDaoInfo((string)text);
        internal static object GetQuDaoRobotType(object model) => ((ModelQuDaoRobotInfoItem)model).qudaorobottype;
        /// <summary>
        /// Convert.ToChar(string) needs a string of exactly one character: "A" gives 'A', "AB" or
        /// "" throws FormatException, and null throws ArgumentNullException.
        /// </summary>
        internal static char ToChar(object text) => Convert.ToChar((string)text);
        internal static bool CheckIsNeedDealKeyWordByTencentInfo(object text) => QQAdvertUtil.CheckIsNeedDealKeyWordByTencentInfo((string)text);
        internal static object GetTencentTGVisitorSourceName(object text, bool isLandingPage) => QQAdvertUtil.GetTGVisitorSourceName((string)text, isLandingPage);
        internal static bool IsTXAdvertVisitor(object first, object second) => QQAdvertUtil.IsTXAdvertVisitor((string)first, (string)second);
        /// <summary>
        /// String.IndexOf(string) compares using the current culture and returns -1 when search is
        /// absent. An empty search returns 0, and a null text or search throws.
        /// </summary>
        internal static int IndexOfString(object text, object search) => ((string)text).IndexOf((string)search);
        /// <summary>
        /// Takes length characters from startIndex, so ("abcdef", 2, 3) gives "cde". Asking past
        /// the end, such as ("abcdef", 2, 5), throws ArgumentOutOfRangeException.
        /// </summary>
        internal static object SubstringRange(object text, int startIndex, int length) => ((string)text).Substring(startIndex, length);
        internal static object GetLrdePid(object model) => ((LRDESQLiteParameterModel)model).pm6_pid;
        internal static object GetLrdeSiteId(object model) => ((LRDESQLiteParameterModel)model).pm6_siteid;
        internal static object GetLrdeM0(object model) => ((LRDESQLiteParameterModel)model).pm6_m0;
        /// <summary>
        /// Unlike the getters, this returns a decimal directly, so no unboxing is needed; any
        /// conversion rule belongs to CheckDataUtil.Check_Decimal.
        /// </summary>
        internal static decimal CheckDecimal(object value) => CheckDataUtil.Check_Decimal(value);
        internal static object GetLrdeM1(object model) => ((LRDESQLiteParameterModel)model).pm6_m1;
        internal static object GetLrdeP1(object model) => ((LRDESQLiteParameterModel)model).pm6_p1;
        internal static object GetLrdeR1(object model) => ((LRDESQLiteParameterModel)model).pm6_r1;
        internal static object GetLrdeSkey(object model) => ((LRDESQLiteParameterModel)model).pm6_skey;
        internal static object GetLrdeDc(object model) => ((LRDESQLiteParameterModel)model).pm6_dc;
        /// <summary>
        /// Casts to the DbCommand base class, so any ADO.NET command type, including an
        /// SQLiteCommand, is accepted. The result is the affected-row count reported by the
        /// provider.
        /// </summary>
        internal static int ExecuteNonQuery(object command) => ((System.Data.Common.DbCommand)command).ExecuteNonQuery();
        internal static int GetAuthItemIsopen(object model) => ((ModSwtFunctionAuthItem)model).Isopen;
        /// <summary>
        /// Returned as DateTime, not object, so it can go straight into IsLaterThan without
        /// unboxing.
        /// </summary>
        internal static DateTime GetAuthItemMaxTime(object model) => ((ModSwtFunctionAuthItem)model).AuthMaxTime;
        /// <summary>
        /// Local time from the system clock; comparing it with a stored time assumes that time is
        /// also local, because DateTime comparison ignores Kind.
        /// </summary>
        internal static DateTime GetNow() => DateTime.Now;
        /// <summary>
        /// Strict comparison: equal values return false. For example, IsLaterThan(GetNow(),
        /// maxTime) becomes true only once the clock has passed maxTime, not at that exact instant.
        /// </summary>
        internal static bool IsLaterThan(DateTime first, DateTime second) => first > second;
        internal static long GetSitePV(object model) => ((ModSwtPoolLoginResult)model).SitePV;
        internal static bool CheckSitePurview(long sitepv, EnumSitePurview p) => SwtPurviewUtil.CheckSitePurview(sitepv, p);
        /// <summary>
        /// Only tests for the key; the value is read separately through GetSwtKeySettingsInfo on
        /// the same setting and key.
        /// </summary>
        internal static bool SettingContainsKey(object setting, EnumSwtSettingParaKey key) => ((ModSwtSetting)setting).ContainsKey(key);
        internal static object GetSwtKeySettingsInfo(object setting, EnumSwtSettingParaKey key) => ((ModSwtSetting)setting).GetSwtKeySettingsInfo(key);
        internal static bool IsNotEmpty(object text) => BelnoRix.IsNotEmpty((string)text);
        /// <summary>
        /// DateTime.Parse uses the current culture, so the same text can parse differently on
        /// machines with other regional settings. Unparseable text throws FormatException and null
        /// throws ArgumentNullException.
        /// </summary>
        internal static DateTime ParseDateTime(object text) => DateTime.Parse((string)text);
        /// <summary>
        /// HttpUtility.UrlEncode uses UTF-8 and writes spaces as '+', so "a b" becomes "a+b". A
        /// null input returns null.
        /// </summary>
        internal static object UrlEncode(object text) => HttpUtility.UrlEncode((string)text);
        /// <summary>
        /// The argument must be a string[]; null elements count as empty strings, so {"a", null,
        /// "b"} gives "ab". A null array throws ArgumentNullException.
        /// </summary>
        internal static object ConcatStrings(object values) => string.Concat((string[])values);
        internal static object GetRobotTipQuestion(object model) => ((RobotTipsSQLiteParameterModel)model).pm5_question;
        internal static object GetRobotTipAnswer(object model) => ((RobotTipsSQLiteParameterModel)model).pm5_answer;
        internal static object GetChatWordPid(object model) => ((ChatWordsSQLiteParameterModel)model).pm4_pid;
        internal static object GetChatWordCid(object model) => ((ChatWordsSQLiteParameterModel)model).pm4_cid;
        internal static object GetChatWordSid(object model) => ((ChatWordsSQLiteParameterModel)model).pm4_sid;
        internal static object GetChatWordCsvid(object model) => ((ChatWordsSQLiteParameterModel)model).pm4_csvid;
        internal static object GetVisitorCsvid(object model) => ((VisitorSQLiteParameterModel)model).pm1_csvid;
        internal static object GetChatWordKind(object model) => ((ChatWordsSQLiteParameterModel)model).pm4_kind;
        internal static object GetChatWordAmendTime(object model) => ((ChatWordsSQLiteParameterModel)model).pm4_amendtime;
        internal static object GetChatWordOperator(object model) => ((ChatWordsSQLiteParameterModel)model).pm4_operator;
        internal static object GetChatWordText(object model) => ((ChatWordsSQLiteParameterModel)model).pm4_text;
        internal static object GetRobotTipPid(object model) => ((RobotTipsSQLiteParameterModel)model).pm5_pid;
        internal static object GetRobotTipVtime(object model) => ((RobotTipsSQLiteParameterModel)model).pm5_vtime;
        internal static object GetRobotTipTip(object model) => ((RobotTipsSQLiteParameterModel)model).pm5_tip;
        /// <summary>
        /// A startIndex equal to the string length returns an empty string. One greater than the
        /// length throws ArgumentOutOfRangeException.
        /// </summary>
        internal static object SubstringFrom(object text, int startIndex) => ((string)text).Substring(startIndex);
        /// <summary>
        /// Regex.Matches returns a MatchCollection that is filled lazily as it is enumerated, so a
        /// bad pattern throws ArgumentException here, but matching work happens during enumeration.
        /// </summary>
        internal static object RegexMatches(object input, object pattern) => Regex.Matches((string)input, (string)pattern);
        /// <summary>
        /// The enumerator is returned as object, so callers must cast it to IEnumerator to call
        /// MoveNext before GetEnumeratorCurrent.
        /// </summary>
        internal static object GetMatchEnumerator(object matches) => ((System.Text.RegularExpressions.MatchCollection)matches).GetEnumerator();
        /// <summary>
        /// Current is only valid after MoveNext has returned true; on a MatchCollection enumerator
        /// it yields a Match boxed as object.
        /// </summary>
        internal static object GetEnumeratorCurrent(object enumerator) => ((IEnumerator)enumerator).Current;
    }
}
