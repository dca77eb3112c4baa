/*
 * Wraps single field reads and writes, casts and calls into data-access, logging, string, regex,
 * threading and Json.NET code in small static methods that take and return object. Callers
 * elsewhere in the partial class use these wrappers to reach ModSendBody, ModVisitorArchivesItem,
 * ModSwtPoolSyncItem, ModChatItem and HttpRequestItem through untyped values. Each wrapper casts
 * its arguments to the exact type it expects, so a non-null argument of the wrong type throws
 * InvalidCastException inside the wrapper, not at the caller. Every method here is marked
 * NoInlining, so each stays a separate frame rather than being merged into its caller by the JIT.
 * The methods keep no state; the nested class gr holds one ModChatItem field.
 */
using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Web.Caching;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model;
using EllaTec.Codes.Http;
using EllaTec.Codes.Queues;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public partial class ZENNETECBusinessUtil
    {
        /// <summary>
        /// Returns AccountId as int rather than object, so no boxing happens; a null argument
        /// passes the cast and then throws NullReferenceException on the field read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetKuaiShouAccountId(object a) => ((EllaTec.Codes.Model.Mod.ModKuaiShouTGInfo)a).AccountId;

        /// <summary>
        /// When the value read here is a non-null ModKuaiShouTGInfo, it can be passed straight to
        /// GetKuaiShouAccountId; when it is null, that getter throws NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetKuaiShouTGInfo(object a) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).KuaiShouTGInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAccountName(object a, object c) => ((ModSendBody)a).accountName = (string)c;

        /// <summary>
        /// Like the other XiaoHongShu getters below, this reads one field of a
        /// ModXiaoHongShuTGInfo, which can come from GetXiaoHongShuTGInfo on a chat item; a null
        /// info object throws NullReferenceException here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAduserId(object a) => ((EllaTec.Codes.Model.Mod.ModXiaoHongShuTGInfo)a).AduserId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWeChatNumber(object a) => ((EllaTec.Codes.Model.Mod.ModXiaoHongShuTGInfo)a).WeChatNumber;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLeaveContact(object a) => ((EllaTec.Codes.Model.Mod.ModXiaoHongShuTGInfo)a).LeaveContact;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetXiaoHongShuTGInfo(object a) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).XiaoHongShuTGInfo;

        /// <summary>
        /// Uses Json.NET's implicit bool conversion, which yields a boolean JValue; callers get it
        /// back as object and hand it to SetJObjectValue or AddJObjectProperty, which cast it to
        /// JToken again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object BoolToJToken(bool a) => (JToken)a;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object a) => ((System.Exception)a).Message;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNetResultErrorMsg(object a) => ((EllaTec.Codes.Common.NetResult)a).ErrorMsg;

        /// <summary>
        /// The first argument must be the archive item and the second the pool sync item; swapping
        /// them fails the casts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArchivesJson(object a, object c) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)a).GetJson((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)c);

        /// <summary>
        /// Argument order is pool item, then three strings, and is passed to
        /// DaoSwtDownHistory.UpdateVisitorInfo unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateVisitorInfo(object a, object c, object e, object g) {
            EllaTec.Codes.Dal.DaoSwtDownHistory.UpdateVisitorInfo((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a, (string)c, (string)e, (string)g);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisitorNoteName(object a) {
            EllaTec.Codes.Dal.DaoSwtServer.SetVisitorNoteName(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArchivesId(object a) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)a).ID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArchivesRemark(object a) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)a).Remark;

        /// <summary>
        /// The JObject indexer replaces the value when the property name already exists and adds it
        /// otherwise, so repeated calls with one key keep only the last value; AddJObjectProperty
        /// instead throws on a duplicate name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetJObjectValue(object a, object c, object e) => ((Newtonsoft.Json.Linq.JObject)a)[(string)c] = (Newtonsoft.Json.Linq.JToken)e;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object NoticeSwtServerUpdateArchives(object a, object c, object e) {
            return EllaTec.Codes.Dal.DaoArchives.NoticeSwtServerUpdateArchives((string)a, (EllaTec.Codes.Model.Mod.ModChatItem)c, (EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)e);
        }
        /// <summary>
        /// handleSub is already typed as EnumArchivesHandleSub, so it needs no cast; only the two
        /// strings and the archive item are cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddUpdateArchivesLog(object a, object c, EllaTec.Codes.Model.Enum.EnumArchivesHandleSub handleSub, object e) {
            EllaTec.Codes.Dal.DaoLogServer.AddUpdateArchivesLog((string)a, (string)c, handleSub, (EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)e);
        }

        /// <summary>
        /// Reads Success from the non-generic NetResult; for a
        /// NetResult&lt;ModVisitorArchivesItem&gt; use IsArchivesResultSuccess, which casts to that
        /// generic type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNetResultSuccess(object a) => ((EllaTec.Codes.Common.NetResult)a).Success;

        /// <summary>
        /// apptype travels as a plain int; the next four arguments must be strings and the last an
        /// archive item, in the order DaoArchives.UpdateVisitorArchives takes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UpdateVisitorArchives(int apptype, object a, object c, object e, object g, object i) {
            return EllaTec.Codes.Dal.DaoArchives.UpdateVisitorArchives(apptype, (string)a, (string)c, (string)e, (string)g, (EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)i);
        }

        /// <summary>
        /// Forwards to the class's UpdateArchive with arguments cast to pool item, chat item and
        /// archive item in that order; the result comes back as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RunUpdateArchive(object a, object c, object e) {
            return UpdateArchive((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a, (EllaTec.Codes.Model.Mod.ModChatItem)c, (EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArchivesParam5(object a) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)a).param5;

        /// <summary>
        /// Hands the archive item to ModVisitorArchivesList.Update; the list is the first argument
        /// and the item the second.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateArchivesList(object a, object c) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesList)a).Update((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)c);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetArchivesTag(object a, object c) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)a).Tag = (string)c;

        /// <summary>
        /// Separator first, array second: "," with {"a","b"} gives "a,b"; a null separator counts
        /// as empty and a null array throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object JoinStrings(object a, object c) {
            return string.Join((string)a, (string[])c);
        }

        /// <summary>
        /// Null elements are treated as empty strings, so {"a", null, "b"} gives "ab".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatArray(object a) {
            return string.Concat((string[])a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetTagId(object a) => ((EllaTec.Codes.Model.Mod.ModSwtTag)a).id;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SendCustomizedMsg(object a, object c, object e, object g) {
            EllaTec.Codes.Dal.DaoACT_COMMON.CustomizedMsg((string)a, (string)c, (string)e, (string)g);
        }

        /// <summary>
        /// Any null part counts as empty, so "x", null, "y", "z" gives "xyz".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatFour(object a, object c, object e, object g) {
            return string.Concat((string)a, (string)c, (string)e, (string)g);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTagName(object a) => ((EllaTec.Codes.Model.Mod.ModSwtTag)a).name;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool HasRequiredTags(object a, object c) => ((RequiredTags)a).HasRequiredTags((string)c);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddCustomLog(object a, object c) {
            EllaTec.Codes.Common.CustomLog.AddLog(a, (string)c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatCName(object a) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).GetCName();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetArchivesName(object a, object c) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)a).Name = (string)c;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArchivesName(object a) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)a).Name;
        /// <summary>
        /// The static object.Equals returns true for two nulls and false when only one is null;
        /// otherwise it calls the first argument's Equals, so boxed numbers and strings compare by
        /// value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ObjectEquals(object a, object c) {
            return object.Equals(a, c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetArchivesSex(object a, int value) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)a).Sex = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ToIntZero(object a) {
            return BelnoRix.ToIntZero(a);
        }

        /// <summary>
        /// The second argument is cast to string and passed as the key to
        /// ModChatItem.GetKind44Value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetKind44Value(object a, object c) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).GetKind44Value((string)c);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetArchivesSex(object a) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)a).Sex;

        /// <summary>
        /// Needs the generic NetResult&lt;ModVisitorArchivesItem&gt;; a non-generic NetResult
        /// should go through IsNetResultSuccess.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsArchivesResultSuccess(object a) => ((EllaTec.Codes.Common.NetResult<EllaTec.Codes.Model.Mod.ModVisitorArchivesItem>)a).Success;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPoolItemSN(object a) => ((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a).SN;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPoolItemUserId(object a) => ((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a).UserID;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetArchivesId(object a, object c) => ((EllaTec.Codes.Model.Mod.ModVisitorArchivesItem)a).ID = (string)c;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCustomerProvince(object a) => ((ModSendBody)a).customerProvince;

        /// <summary>
        /// Split with a char array keeps empty entries, so "a,,b" split on ',' yields "a", "" and
        /// "b"; a null or empty separator array splits on white-space instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SplitString(object a, object c) => ((string)a).Split((char[])c);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddErrorLogOneDay(object a) {
            EllaTec.Codes.Common.ErrorLog.AddLogOneDay((string)a);
        }

        /// <summary>
        /// A null string passes the cast and then throws NullReferenceException when Length is
        /// read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object a) => ((string)a).Length;

        /// <summary>
        /// Input comes first and pattern second; an invalid pattern throws ArgumentException here,
        /// while the matching itself runs lazily when GetMatchCount or GetMatchAt first reads the
        /// collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RegexMatches(object a, object c) {
            return System.Text.RegularExpressions.Regex.Matches((string)a, (string)c);
        }

        /// <summary>
        /// Reading Count makes the collection run the regex over the whole input.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetMatchCount(object a) => ((System.Text.RegularExpressions.MatchCollection)a).Count;

        /// <summary>
        /// The index must lie between 0 and Count minus one, or ArgumentOutOfRangeException is
        /// thrown; for a collection of 3 matches, indexes 0, 1 and 2 are valid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMatchAt(object a, int c) => ((System.Text.RegularExpressions.MatchCollection)a)[c];

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCustomerProvince(object a, object c) => ((ModSendBody)a).customerProvince = (string)c;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCustomerCity(object a, object c) => ((ModSendBody)a).customerCity = (string)c;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToObjectString(object a) {
            return BelnoRix.ToObjectString(a);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatTwo(object a, object c) {
            return string.Concat((string)a, (string)c);
        }

        /// <summary>
        /// timepm goes through as a bool; the remaining arguments are the pool item and three
        /// strings, in the order SwtLandPageUtil.GetSwtSessionInfo takes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSwtSessionInfo(object a, object c, bool timepm, object e, object g) {
            return EllaTec.Codes.Common.SwtLandPageUtil.GetSwtSessionInfo((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a, (string)c, timepm, (string)e, (string)g);
        }

        /// <summary>
        /// Lets callers tell a missing property from one that holds JSON null, since
        /// GetJObjectValue returns C# null only when the key is absent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool JObjectContainsKey(object a, object c) => ((Newtonsoft.Json.Linq.JObject)a).ContainsKey((string)c);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetJObjectValue(object a, object c) => ((Newtonsoft.Json.Linq.JObject)a)[(string)c];
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPoolItemSiteId(object a) => ((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a).SiteId;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorInfo1(object a) => ((EllaTec.Codes.Model.Mod.ModSwtVisitorInfo)a).Info1;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorIPFrom1(object a) => ((EllaTec.Codes.Model.Mod.ModSwtVisitorInfo)a).IPFrom1;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorIPFrom2(object a) => ((EllaTec.Codes.Model.Mod.ModSwtVisitorInfo)a).IPFrom2;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatCurrentUrl(object a) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).GetCurrentUrl();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSendBodyUrl(object a, object c) => ((ModSendBody)a).url = (string)c;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCustomerTel(object a, object c) => ((ModSendBody)a).customerTel = (string)c;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExpandId(object a) => ((ModSendBody)a).expandId;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSid(object a) => ((ModSendBody)a).sid;
        /// <summary>
        /// The implicit string conversion wraps the text in a string JValue so it can be stored
        /// through AddJObjectProperty or SetJObjectValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StringToJToken(object a) => (JToken)(string)a;
        /// <summary>
        /// JObject.Add throws ArgumentException when a property with that name already exists,
        /// unlike SetJObjectValue, which overwrites it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddJObjectProperty(object a, object c, object e) => ((Newtonsoft.Json.Linq.JObject)a).Add((string)c, (JToken)e);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCustomerGetTime(object a) => ((ModSendBody)a).customerGetTime;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCustomerIntroduction(object a) => ((ModSendBody)a).customerIntroduction;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCustomerTel(object a) => ((ModSendBody)a).customerTel;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCustomerCity(object a) => ((ModSendBody)a).customerCity;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountName(object a) => ((ModSendBody)a).accountName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChannelName(object a) => ((ModSendBody)a).channelName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSendBodyUrl(object a) => ((ModSendBody)a).url;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCustomerTag(object a) => ((ModSendBody)a).customerTag;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsEmptyString(object a) => BelnoRix.IsEmpty((string)a);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRequestSiteId(object a, object c) => ((EllaTec.Codes.Queues.HttpRequestItem)a).SiteId = (string)c;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRequestSessionId(object a, object c) => ((EllaTec.Codes.Queues.HttpRequestItem)a).SessionId = (string)c;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRequestMethod(object a, object c) => ((EllaTec.Codes.Queues.HttpRequestItem)a).Method = (string)c;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRequestUrl(object a, object c) => ((EllaTec.Codes.Queues.HttpRequestItem)a).Url = (string)c;
        /// <summary>
        /// Formatting.None gives compact JSON and Formatting.Indented gives multi-line output; the
        /// third argument is cast to JsonConverter[] and applied during writing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object JTokenToString(object a, Newtonsoft.Json.Formatting c, object e) => ((Newtonsoft.Json.Linq.JToken)a).ToString(c, (JsonConverter[])e);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRequestContent(object a, object c) => ((EllaTec.Codes.Queues.HttpRequestItem)a).Content = (string)c;
        /// <summary>
        /// DateTime.Now is local time, not UTC, so values passed on to SetRequestScheduledTime or
        /// SetTimeTag carry the machine's local clock.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.DateTime GetNow() => System.DateTime.Now;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRequestScheduledTime(object a, System.DateTime value) => ((EllaTec.Codes.Queues.HttpRequestItem)a).ScheduledTime = value;
        /// <summary>
        /// StartNew queues the Action on the factory's scheduler and returns at once with the Task
        /// as object; an exception thrown by the Action is kept in that Task and does not reach
        /// this caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StartNewTask(object a, object c) => ((System.Threading.Tasks.TaskFactory)a).StartNew((Action)c);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsTagsReady(object a) => ((RequiredTags)a).IsTagsReady;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetKeywordTaggingService() => KeywordTaggingService.Instance;

        private sealed partial class gr {
            /// <summary>
            /// The constructor does not assign this field, so it stays null until a caller sets it.
            /// </summary>
            public EllaTec.Codes.Model.Mod.ModChatItem chatItem;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public gr() {
                // This parameterless call runs first, then the next call receives the new
                // instance; chatItem is still null during both.
                NuFh8b7Egwqk00nZAxNc();
                duiRRQ7EeciNXDf7as8o(this);
            }
        }

        /// <summary>
        /// Trim removes leading and trailing white-space only, so "  a b  " becomes "a b"; a null
        /// string throws NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimString(object a) => ((string)a).Trim();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnsureRuntimeInitialized() {
            QoCqgXCa54BvGANvuai.WcUDqECQubBHMLEqbUb.yn0ZXrWzArOxm();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDevLog(object a, object c) {
            EllaTec.Codes.Common.CustomLog.AddDevLog(a, (string)c);
        }

        /// <summary>
        /// Returns the same StringBuilder so calls can be chained; with only one argument, a format
        /// such as "{1}" throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormat(object a, object c, object e) => ((System.Text.StringBuilder)a).AppendFormat((string)c, e);

        /// <summary>
        /// String == compares ordinally and case-sensitively, so "A" and "a" differ, and two nulls
        /// count as equal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object a, object c) => (string)a == (string)c;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatOne(object a, object c) {
            // "{0}-x" with 5 gives "5-x"; a null argument formats as an empty string.
            return string.Format((string)a, c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatTwo(object a, object c, object e) {
            // "{0}/{1}" with "a" and 3 gives "a/3"; a placeholder index above 1 throws
            // FormatException.
            return string.Format((string)a, c, e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool RegexIsMatch(object a, object c) {
            // Input first, pattern second; the pattern may match anywhere unless it is anchored,
            // so "ab12" with \d+ is true.
            return System.Text.RegularExpressions.Regex.IsMatch((string)a, (string)c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Sleep(int a) {
            // Blocks the calling thread for the given number of milliseconds; 0 gives up the rest
            // of the time slice, -1 waits forever and any other negative value throws
            // ArgumentOutOfRangeException.
            System.Threading.Thread.Sleep(a);
        }

        /// <summary>
        /// Throws JsonReaderException when the text is not a JSON object, for example "[1]" or
        /// malformed text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ParseJObject(object a) => JObject.Parse((string)a);
        /// <summary>
        /// isDengDai takes a plain int, so no boxing happens on the way in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsDengDai(object a, int value) => ((ModSendBody)a).isDengDai = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTimeTag(object a, System.DateTime value) => ((ModSendBody)a).timeTag = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SendHttpPost(object a, object c, object e, int timeout) {
            // The four arguments go to HttpUtil.SendHttpPost in the same order, with the third
            // cast to CookieContainer and timeout passed on unchanged.
            return EllaTec.Codes.Http.HttpUtil.SendHttpPost((string)a, (string)c, (System.Net.CookieContainer)e, timeout);
        }
    }
}
