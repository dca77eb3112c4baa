// ConvertTo stands in part 006 (ObdaNor, referenced): its IP, time and text conversions.
using ConvertTo = ObdaNor.ConvertTo;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Model;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 聊天/留言模型类
    /// ModChatItem
    /// </summary>
    public partial class ModChatItem
    {
        /// <summary>
        /// Every helper in this class takes its arguments as object and casts them to the concrete
        /// type, so an argument of another runtime type throws InvalidCastException at the cast;
        /// NoInlining keeps each helper as its own call instead of letting the JIT fold it into the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UrlEncode(object text)
        {
            // HttpUtility.UrlEncode encodes with UTF-8 and writes a space as '+', so "a b" becomes
            // "a+b"; UrlDecode below reverses that.
            return System.Web.HttpUtility.UrlEncode((string)text);
        }

        /// <summary>
        /// Each track getter from here to GetTrackReferTitle reads one ModSwtTrackInfo property; a
        /// null track passes the cast and then throws NullReferenceException on the property read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackPageReferrer(object track) => ((ModSwtTrackInfo)track).PageReferrer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackPageTitle(object track) => ((ModSwtTrackInfo)track).PageTitle;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackPageUrl(object track) => ((ModSwtTrackInfo)track).PageUrl;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackSearchUrl(object track) => ((ModSwtTrackInfo)track).SearchUrl;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackReferTitle(object track) => ((ModSwtTrackInfo)track).ReferTitle;

        /// <summary>
        /// The entry is looked up by the string key through ModVisitorArchivesList.Get; the key
        /// cast accepts null, and what comes back for an unknown key is decided by that list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorArchivesItem(object list, object key) => ((ModVisitorArchivesList)list).Get((string)key);

        /// <summary>
        /// Takes an entry such as GetVisitorArchivesItem returns; a null entry throws
        /// NullReferenceException on the read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorArchivesRemark(object item) => ((ModVisitorArchivesItem)item).Remark;

        /// <summary>
        /// Both arguments are cast to string before ObdaNor.ConvertTo.Contains is called, so
        /// non-string values throw InvalidCastException instead of being turned into text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ContainsText(object text, object value)
        {
            return ObdaNor.ConvertTo.Contains((string)text, (string)value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountUserID(object userInfo) => ((ModLoginUserInfo)userInfo).AccountUserID;

        /// <summary>
        /// The key keeps its EnumSwtFunctionAuth type, so only the list is cast; the answer comes
        /// from ModSwtFunctionAuthList.IsAuth.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsFunctionAuth(object authList, EllaTec.Codes.Model.Enum.EnumSwtFunctionAuth key) => ((ModSwtFunctionAuthList)authList).IsAuth(key);

        /// <summary>
        /// SessionFilter_AppType is the string that Get_IgnoreNoWordDelayTimeByType searches for
        /// "-1" or a type number when it picks its configuration key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFilterAppType(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_AppType;

        /// <summary>
        /// Casting null to string succeeds, so a null text throws NullReferenceException at Length
        /// instead of giving 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetTextLength(object text) => ((string)text).Length;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFilterSiteID(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_SiteID;

        /// <summary>
        /// The object-returning setting getters box whatever the SessionFilter property holds, so
        /// callers must cast the result back to that property's own type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFilterIgnoreWechatType(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_IgnoreWechatTtpe;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConvertExpression(object expression, System.Type type)
        {
            // Expression.Convert throws ArgumentNullException for a null expression or type and
            // InvalidOperationException when no conversion between the two types is defined.
            return System.Linq.Expressions.Expression.Convert((System.Linq.Expressions.Expression)expression, type);
        }

        /// <summary>
        /// Passing the declaring type handle lets MethodBase resolve a method declared on a generic
        /// type, which the single-handle overload rejects with ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMethodFromHandle(System.RuntimeMethodHandle method, System.RuntimeTypeHandle declaringType)
        {
            return System.Reflection.MethodBase.GetMethodFromHandle(method, declaringType);
        }

        /// <summary>
        /// Expression.Call needs a null instance for a static method and a non-null one for an
        /// instance method, and the arguments must be an Expression array with one element per
        /// parameter; a MethodBase from GetMethodFromHandle passes the MethodInfo cast only if it
        /// is not a constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CallExpression(object instance, object method, object arguments)
        {
            return System.Linq.Expressions.Expression.Call((System.Linq.Expressions.Expression)instance, (System.Reflection.MethodInfo)method, (System.Linq.Expressions.Expression[])arguments);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object NewArrayInitExpression(System.Type type, object initializers)
        {
            // Builds a one-dimensional array of the element type, filled from the initializers in
            // order; each initializer's type must be assignable to that element type.
            return System.Linq.Expressions.Expression.NewArrayInit(type, (System.Linq.Expressions.Expression[])initializers);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AndAlsoExpression(object left, object right)
        {
            // AndAlso evaluates the right operand only when the left is true, and OrElse below
            // only when the left is false; both operands must be bool expressions unless their
            // types define the operators.
            return System.Linq.Expressions.Expression.AndAlso((System.Linq.Expressions.Expression)left, (System.Linq.Expressions.Expression)right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object OrElseExpression(object left, object right)
        {
            return System.Linq.Expressions.Expression.OrElse((System.Linq.Expressions.Expression)left, (System.Linq.Expressions.Expression)right);
        }

        /// <summary>
        /// The cast is to List&lt;ModChatMsgItem&gt; exactly, so a List of any other element type
        /// throws InvalidCastException here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetMsgListCount(object list) => ((System.Collections.Generic.List<ModChatMsgItem>)list).Count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFilterIgnoreDouyinType(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_IgnoreDouyinTtpe;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFilterIgnoreKuaishouType(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_IgnoreKuaishouTtpe;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFilterIgnoreJuliangType(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_ignoreJuliangTtpe;

        /// <summary>
        /// Returns the bool itself, unlike the object-returning filter getters, so the caller has
        /// nothing to unbox.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetFilterIgnoreNoWord(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_IgnoreNoWord;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFilterIgnoreNoWordType(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_IgnoreNoWordType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNullOrWhiteSpace(object text)
        {
            // True for null, for an empty string and for a string of only white-space characters
            // such as " \t".
            return string.IsNullOrWhiteSpace((string)text);
        }

        /// <summary>
        /// Forwards to ModSystemSettingInfo.Get_IgnoreNoWordDelayTimeByType, which maps types 2 to
        /// 5 to configuration keys, falls back to the PC key when the AppType filter does not
        /// match, and reads the integer through ConfigUtilZoos.GetIntByKey.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetIgnoreNoWordDelayTime(object setting, int type) => ((ModSystemSettingInfo)setting).Get_IgnoreNoWordDelayTimeByType(type);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.DateTime GetNow()
        {
            // DateTime.Now is local time; the comparison helpers below look at ticks only, so
            // mixing it with UTC values shifts every result by the time-zone offset.
            return System.DateTime.Now;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatText(object format, object arg0, object arg1, object arg2)
        {
            // string.Format throws FormatException when the format names an index past the
            // supplied arguments, such as "{3}" here, and ArgumentNullException when the format is
            // null.
            return string.Format((string)format, arg0, arg1, arg2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatText(object format, object arg0, object arg1)
        {
            // Two-argument overload; a "{2}" in the format throws FormatException.
            return string.Format((string)format, arg0, arg1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetFilterShowVisitingOnly(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_ShowVisitingOnly;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetFilterVisitingTime(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_VisitingTime;

        /// <summary>
        /// DateTime comparison uses Ticks and ignores Kind, so a local and a UTC time with equal
        /// ticks are neither later nor earlier than each other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsLater(System.DateTime left, System.DateTime right)
        {
            return left > right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatText(object format, object arg0)
        {
            // One-argument overload; a null arg0 is formatted as an empty string.
            return string.Format((string)format, arg0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetFilterTerminatedTime(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_TerminatedTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEarlier(System.DateTime left, System.DateTime right)
        {
            return left < right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetFilterMaxCumulativeVisiteCount(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_MaxCumulativeVisiteCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetVisiteCounts(object visitor) => ((ModSwtVisitorInfo)visitor).VisiteCounts;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetFilterVisitMinTime(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_VisitMinTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.TimeSpan Subtract(System.DateTime left, System.DateTime right)
        {
            // Gives left minus right, negative when right is later; for example 10:05 minus 10:00
            // is a TimeSpan of 5 minutes, whose TotalSeconds is 300.
            return left - right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetFilterVisitMaxTime(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_VisitMaxTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFilterIPs(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_IPs;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFilterAdvancedFilter(object setting) => ((ModSystemSettingInfo)setting).SessionFilter_AdvancedFilter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ToInt(object value)
        {
            // This converter and the two below forward their value to BelnoRix as it is, so their
            // handling of null or unparsable input is decided there.
            return BelnoRix.ToInt(value);
        }

        /// <summary>
        /// Uses JToken's object indexer: on a JObject a string key gives the property's value, or
        /// null when the property is absent, while on a JValue it throws InvalidOperationException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTokenValue(object token, object key) => ((JToken)token)[key];

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToObjectString(object value)
        {
            return BelnoRix.ToObjectString(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ToBool(object value)
        {
            return BelnoRix.ToBool(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorInfo1(object visitor) => ((ModSwtVisitorInfo)visitor).Info1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorInfo0(object visitor) => ((ModSwtVisitorInfo)visitor).Info0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorFromLink(object visitor) => ((ModSwtVisitorInfo)visitor).FromLink;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorSearchKey(object visitor) => ((ModSwtVisitorInfo)visitor).SearchKey;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatText(object parts)
        {
            // string.Concat treats null elements as empty and throws ArgumentNullException for a
            // null array, so { "a", null, "b" } gives "ab".
            return string.Concat((string[])parts);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UrlDecode(object text)
        {
            // UrlDecode turns '+' into a space and %XX sequences into UTF-8 characters, so
            // "a+b%21" becomes "a b!".
            return System.Web.HttpUtility.UrlDecode((string)text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackText(object track) => ((ModSwtTrackInfo)track).TrackText;

        /// <summary>
        /// Returns the same StringBuilder, so calls can be chained; appending a null string adds
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendText(object builder, object text) => ((System.Text.StringBuilder)builder).Append((string)text);

        /// <summary>
        /// Message holds only this exception's own text, without inner exceptions or the stack
        /// trace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object exception) => ((System.Exception)exception).Message;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object IntToToken(int value)
        {
            // The int converts implicitly to an integer JValue; this converter and the bool, long
            // and string ones below make tokens for SetJsonValue, AddJsonValue and
            // AddJsonArrayItem.
            return (JToken)value;
        }

        /// <summary>
        /// The JObject indexer replaces any property of the same name, whereas AddJsonValue below
        /// throws ArgumentException for a name that already exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetJsonValue(object json, object key, object value) => ((JObject)json)[(string)key] = (JToken)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StringToToken(object value)
        {
            return (JToken)(string)value;
        }

        /// <summary>
        /// AwakeFlag starts at 0 in ModByteDanceTGInfo, so an info whose flag was not written gives
        /// 0 here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetByteDanceAwakeFlag(object info) => ((ModByteDanceTGInfo)info).AwakeFlag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetBaiDuAwakeFlag(object info) => ((ModBaiDuTuiGuangInfo)info).AwakeFlag;

        /// <summary>
        /// JObject.Add throws ArgumentException when the name already exists, so each key can be
        /// added only once; SetJsonValue overwrites instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddJsonValue(object json, object key, object value) => ((JObject)json).Add((string)key, (JToken)value);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPoolSyncID(object item) => ((ModSwtPoolSyncItem)item).ID;

        /// <summary>
        /// The count comes from ModChatMsgList.GetNoReadCount; this helper only casts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetNoReadCount(object list) => ((ModChatMsgList)list).GetNoReadCount();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object BoolToToken(bool value)
        {
            return (JToken)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentChatSessionID(object chatInfo) => ((ModCurrentChatInfo)chatInfo).SessionID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveHtmlTag(object text)
        {
            return EllaTec.Codes.Common.StringUtil.RemoveHtmlTag((string)text);
        }

        /// <summary>
        /// StartsWith(string) compares using the current culture, throws ArgumentNullException for
        /// a null value and returns true for an empty value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StartsWithText(object text, object value) => ((string)text).StartsWith((string)value);

        /// <summary>
        /// Frame 0 is the most recent frame recorded when the caller built the StackTrace, so this
        /// helper's own frame is not among the frames.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetStackFrame(object stackTrace, int index) => ((System.Diagnostics.StackTrace)stackTrace).GetFrame(index);

        /// <summary>
        /// Clear sets Count to 0 but keeps the list's capacity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearMsgList(object list) => ((System.Collections.Generic.List<ModChatMsgItem>)list).Clear();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMsgID(object msg) => ((ModChatMsgItem)msg).MsgID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.DateTime GetMsgTime(object msg) => ((ModChatMsgItem)msg).MsgTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.EnumMsgSource GetMsgSource(object msg) => ((ModChatMsgItem)msg).MsgSource;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChatWaitTimeType(object setting) => ((ModSystemSettingInfo)setting).Others_ChatWaitTimeType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long ToInt64(double value)
        {
            // Convert.ToInt64 rounds to the nearest integer with ties going to even, so 2.5
            // becomes 2 and 3.5 becomes 4; NaN and values outside the long range throw
            // OverflowException, and with Floor applied first 2.7 becomes 2.
            return System.Convert.ToInt64(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long DateTimeToUnix(System.DateTime time)
        {
            return EllaTec.Codes.Common.TimestampHelper.DateTimeToUnix(time);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LongToToken(long value)
        {
            return (JToken)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsVisitorMobile(object visitor) => ((ModSwtVisitorInfo)visitor).IsMobile();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsVisitorAdvertLink(object visitor) => ((ModSwtVisitorInfo)visitor).IsAdvertLink();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetVisitorType(object visitor) => ((ModSwtVisitorInfo)visitor).VisitorType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorTypeColor(int index)
        {
            return EllaTec.Codes.Common.SwtVisitorTypeColorUtil.GetVisitorTypeColorByIndex(index);
        }

        /// <summary>
        /// string.Replace throws ArgumentException for an empty oldValue and ArgumentNullException
        /// for a null one, and a null newValue removes every match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceText(object text, object oldValue, object newValue) => ((string)text).Replace((string)oldValue, (string)newValue);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChatKindID(object kind) => ((ModSwtChatKindItem)kind).ID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatKindJson(object kind) => ((ModSwtChatKindItem)kind).GetJson();

        /// <summary>
        /// JArray.Add appends at the end, so the items keep the order in which they are added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddJsonArrayItem(object array, object item) => ((JArray)array).Add((JToken)item);

        /// <summary>
        /// The url and keyWord are cast to string and matched by
        /// ModSwtKeyWordLevelList.GetByUrlAndKeyWord; GetKeyWordLevelIcons then reads Icons from
        /// the item it returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetKeyWordLevel(object list, object url, object keyWord) => ((ModSwtKeyWordLevelList)list).GetByUrlAndKeyWord((string)url, (string)keyWord);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetKeyWordLevelIcons(object item) => ((ModSwtKeyWordLevelItem)item).Icons;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsVisitorCanSendVideo(object visitor) => ((ModSwtVisitorInfo)visitor).IsCanSendVideo();

        /// <summary>
        /// This getter and the two below return their enum values typed, not boxed, each from its
        /// own platform info class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.EnumSoGouTG.EnumSoGouTGSourceType GetSoGouSourceType(object info) => ((ModSoGouTGInfo)info).SourceType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.EnumShenMaTG.EnumShenMaTGSourceType GetShenMaSourceType(object info) => ((ModShenMaTGInfo)info).SourceType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.Enum360TG.Enum360TGSourceType Get360SourceType(object info) => ((Mod360TGInfo)info).SourceType;

        /// <summary>
        /// AwakeExpiration defaults to DateTime.MinValue in ModBaiDuTuiGuangInfo, so IsNotEqual
        /// against DateTime.MinValue tells whether it now differs from that default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.DateTime GetBaiDuAwakeExpiration(object info) => ((ModBaiDuTuiGuangInfo)info).AwakeExpiration;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNotEqual(System.DateTime left, System.DateTime right)
        {
            return left != right;
        }

        /// <summary>
        /// The flag is written on the info object itself, so every holder of the same
        /// ModBaiDuTuiGuangInfo sees the new value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBaiDuAwakeFlag(object info, int value) => ((ModBaiDuTuiGuangInfo)info).AwakeFlag = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToMonthDayHourMinuteString(System.DateTime dateTime)
        {
            return BelnoRix.ToDateTimeFormat_MDHM_String(dateTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Floor(double value)
        {
            // Math.Floor rounds toward negative infinity, so 2.7 gives 2 and -2.3 gives -3; the
            // result is still a double, which ToInt64 converts exactly when it is within the long
            // range.
            return System.Math.Floor(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int CheckInt(object value)
        {
            return EllaTec.Codes.Common.CheckDataUtil.Check_Int(value);
        }

        /// <summary>
        /// This getter and the next return strings that start as string.Empty and stay so until
        /// they are filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetIsBaiduNingMengAiMei(object info) => ((ModBaiDuTuiGuangInfo)info).IsBaiduNingMengAiMei;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaiduNingMengAiMeiSourceType(object info) => ((ModBaiDuTuiGuangInfo)info).BaiduNingMengAiMeiSourceType;

        /// <summary>
        /// IconDisplay defaults to false, so an icon object whose display was never switched on
        /// reports false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetBaiduRobotIconDisplay(object icon) => ((ModBaiduRobotIcon)icon).IconDisplay;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetReleasedBaiduRobot(object item) => ((ModBaiduRobotInfoItem)item).ReleasedBaiduRobot;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool Is360TGVisitor(object chatItem)
        {
            // Hands the whole chat item to TG360Manager.Is360TGVisitor_360ChatNew and returns its
            // answer unchanged.
            return EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360ChatNew((ModChatItem)chatItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetReleasedQuDaoRobot(object item) => ((ModelQuDaoRobotInfoItem)item).releasedqudaorobot;

        /// <summary>
        /// The ByteDance counterparts of the Baidu wake helpers: AwakeExpiration starts at
        /// DateTime.MinValue, while AwakeFlag, ReVisitIntervalTime and IsHasSendAwakeMsg start at
        /// 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.DateTime GetByteDanceAwakeExpiration(object info) => ((ModByteDanceTGInfo)info).AwakeExpiration;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetByteDanceAwakeFlag(object info, int value) => ((ModByteDanceTGInfo)info).AwakeFlag = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetByteDanceReVisitIntervalTime(object info) => ((ModByteDanceTGInfo)info).ReVisitIntervalTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetByteDanceIsHasSendAwakeMsg(object info) => ((ModByteDanceTGInfo)info).IsHasSendAwakeMsg;

        /// <summary>
        /// Remove throws ArgumentOutOfRangeException when startIndex or count is negative or their
        /// sum passes the end; "abcdef" with 1 and 2 gives "adef".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveText(object text, int startIndex, int count) => ((string)text).Remove(startIndex, count);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Decrypt(object text, object key)
        {
            // The text and the key are cast to string and passed as they are to LREncrypt.Decrypt.
            return EllaTec.Codes.Common.SwtHost.LREncrypt.Decrypt((string)text, (string)key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPoolSyncUserID(object item) => ((ModSwtPoolSyncItem)item).UserID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsCanUtilizeSecurityProtection(object item, EllaTec.Codes.Model.Enum.EnumAppType appType)
        {
            // Casts the pool item and passes it with the app type to DaoSwtSecurityProtection, the
            // only helper here that calls into the data layer.
            return EllaTec.Codes.Dal.DaoSwtSecurityProtection.IsCanUtilizeSecurityProtection((ModSwtPoolSyncItem)item, appType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorTypeName(object visitor) => ((ModSwtVisitorInfo)visitor).VisitorTypeName;
    }
}
