/*
 * Static forwarding helpers for the ModSwtPoolSyncItem partial class. Most take their targets as
 * object, cast them to a concrete model, list, settings or library type, and then read a property,
 * write a property, or call one method on it. Results come back typed as object or as a plain
 * value type, so one helper's output can feed another. For example, a MatchCollection from
 * RegexMatches goes into GetMatchCount and GetMatchAt, and a Unix time from ToUnixTime goes into
 * SetTrackMsgTimestemp. The helpers keep no fields of their own.
 */
using System;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System.Text.RegularExpressions;
using EllaTec.Codes.DingZhi.ZENNETEC;
using EllaTec.Codes.Dal;
using System.Drawing.Printing;
using Newtonsoft.Json;

namespace EllaTec.Codes.Model.Mod {
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// Each accessor casts its object argument to the concrete model type before touching the
        /// member. Passing any other type throws InvalidCastException at the cast. A null target
        /// passes the cast but then throws NullReferenceException on member access.
        /// </summary>
        internal static object GetIpItemIP3(object a)
        {
            return ((ModSwtIPItem)a).IP3;
        }
        internal static object GetIpItemIP4(object a)
        {
            return ((ModSwtIPItem)a).IP4;
        }
        internal static object GetIpItemLng(object a)
        {
            return ((ModSwtIPItem)a).Lng;
        }
        /// <summary>
        /// (string)c is a reference cast, so a null value is stored as null, while a non-string
        /// value throws InvalidCastException; the same holds for every string setter here.
        /// </summary>
        internal static void SetVisitorIPFrom1(object a, object c)
        {
            ((ModSwtVisitorInfo)a).IPFrom1 = (string)c;
        }
        internal static void SetVisitorIPFrom2(object a, object c)
        {
            ((ModSwtVisitorInfo)a).IPFrom2 = (string)c;
        }
        internal static object GetVisitorIPFrom2(object a)
        {
            return ((ModSwtVisitorInfo)a).IPFrom2;
        }
        internal static void SetTuiGuangPeldetra(object a, object c)
        {
            ((ModBaiDuTuiGuangInfo)a).Peldetra = (string)c;
        }
        /// <summary>
        /// AppendLine returns the same StringBuilder instance, so the result can be passed back in
        /// as a to chain appends; a null line appends only the line terminator.
        /// </summary>
        internal static object AppendBuilderLine(object a, object c)
        {
            return ((System.Text.StringBuilder)a).AppendLine((string)c);
        }
        /// <summary>
        /// Returns whatever nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.WkIXKsTsB9 yields, typed as
        /// object; the other GetRuntimeObject methods follow the same pattern with different
        /// members of that class.
        /// </summary>
        internal static object GetRuntimeObjectA()
        {
            return global::nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.WkIXKsTsB9();
        }
        /// <summary>
        /// Returns DateTime directly rather than object, so no unboxing is needed; it pairs with
        /// SetChatLastTrackTime to read and then rewrite the same field.
        /// </summary>
        internal static global::System.DateTime GetChatLastTrackTime(object a)
        {
            return ((ModChatItem)a).LastTrackTime;
        }
        internal static object GetWechatTrack(object a, object c)
        {
            return VELRETIABusinessUtil.GetWechatTrack((string)a, (string)c);
        }
        /// <summary>
        /// Hands the DateTime to BelnoRix and returns its string result as object, so callers cast
        /// it back, for example before passing it to SetTrackTimeText.
        /// </summary>
        internal static object FormatDateTimeFull(global::System.DateTime dateTime)
        {
            return BelnoRix.ToDateTimeFormat_YMDHMS_String(dateTime);
        }
        internal static void SetTrackTimeText(object a, object c)
        {
            ((ModSwtTrackInfo)a).TimeText = (string)c;
        }
        internal static object FormatDateOnly(global::System.DateTime dateTime)
        {
            return BelnoRix.ToDateTimeFormat_YMD_String(dateTime);
        }
        /// <summary>
        /// The long result matches the parameter of SetTrackMsgTimestemp, so a timestamp can flow
        /// from here into a track record without conversion.
        /// </summary>
        internal static long ToUnixTime(global::System.DateTime time)
        {
            return TimestampHelper.DateTimeToUnix(time);
        }
        internal static void SetTrackMsgTimestemp(object a, long value)
        {
            ((ModSwtTrackInfo)a).MsgTimestemp = value;
        }
        /// <summary>
        /// TrackTotalCount is static on SystemPara, so its value is shared by every caller in the
        /// process. An increment through these helpers is a read via this method followed by a
        /// separate write via SetTrackTotalCount, for example reading 41 and writing 42.
        /// </summary>
        internal static int GetTrackTotalCount()
        {
            return SystemPara.TrackTotalCount;
        }
        internal static void SetTrackTotalCount(int value)
        {
            SystemPara.TrackTotalCount = value;
        }
        /// <summary>
        /// TrackCount is held per chat item, unlike the process-wide total above; GetChatTrackCount
        /// and SetChatTrackCount form a read-then-write pair.
        /// </summary>
        internal static int GetChatTrackCount(object a)
        {
            return ((ModChatItem)a).TrackCount;
        }
        internal static void SetChatTrackCount(object a, int value)
        {
            ((ModChatItem)a).TrackCount = value;
        }
        /// <summary>
        /// The URL is cast to string and forwarded unchanged to PeldetraManager, whose bool result
        /// is returned as is.
        /// </summary>
        internal static bool IsBaiduAppMsgCenterUrl(object a)
        {
            return PeldetraManager.CheckIsBaiduAppMsgCenterUrl((string)a);
        }
        internal static void SetChatLastTrackTime(object a, global::System.DateTime value)
        {
            ((ModChatItem)a).LastTrackTime = value;
        }
        internal static void SetTrackPageUrl(object a, object c)
        {
            ((ModSwtTrackInfo)a).PageUrl = (string)c;
        }
        internal static void SetTrackPageReferrer(object a, object c)
        {
            ((ModSwtTrackInfo)a).PageReferrer = (string)c;
        }
        internal static void SetTrackPageTitle(object a, object c)
        {
            ((ModSwtTrackInfo)a).PageTitle = (string)c;
        }
        internal static void SetTrackReferTitle(object a, object c)
        {
            ((ModSwtTrackInfo)a).ReferTitle = (string)c;
        }
        internal static void SetTrackExplain(object a, object c)
        {
            ((ModSwtTrackInfo)a).Explain = (string)c;
        }
        internal static void SetTrackSearchUrl(object a, object c)
        {
            ((ModSwtTrackInfo)a).SearchUrl = (string)c;
        }
        internal static object GetSearchEngine(object a)
        {
            return SwtLandPageUtil.GetSearchEngine((string)a);
        }
        internal static void SetVisitorFromLink(object a, object c)
        {
            ((ModSwtVisitorInfo)a).FromLink = (string)c;
        }
        /// <summary>
        /// The three arguments after the chat item are cast to string and passed positionally, so
        /// the caller's order must match the parameters of GetKeyWordAutoReplayText.
        /// </summary>
        internal static object GetChatKeyWordAutoReplayText(object a, object c, object e, object g)
        {
            return ((ModChatItem)a).GetKeyWordAutoReplayText((string)c, (string)e, (string)g);
        }
        internal static void SetChatIsLandPageVisitor(object a, bool value)
        {
            ((ModChatItem)a).IsLandPageVisitor = value;
        }
        internal static void SetChatRobotReceive(object a, int value)
        {
            ((ModChatItem)a).RobotReceive = value;
        }
        internal static void SetChatRobotReceiveInWaitAnswer(object a, bool value)
        {
            ((ModChatItem)a).RobotReceiveInWaitAnswer = value;
        }
        internal static void SetChatHasSwtSettingAutoMsgFlag(object a, bool value)
        {
            ((ModChatItem)a).IsHasSWTSettingAutoMsgFlag = value;
        }
        /// <summary>
        /// Both advert checks receive the whole ModChatItem rather than one field, so QQAdvertUtil
        /// can read whatever it needs from the chat.
        /// </summary>
        internal static bool IsTXAdvertVisitorSwtChat(object a)
        {
            return QQAdvertUtil.IsTXAdvertVisitor_SWTChat((ModChatItem)a);
        }
        internal static bool IsTXAdvertVisitorZnzx(object a)
        {
            return QQAdvertUtil.IsTXAdvertVisitor_ZNZX((ModChatItem)a);
        }
        internal static object GetVisitorInfo0(object a)
        {
            return ((ModSwtVisitorInfo)a).Info0;
        }
        internal static void SetVisitorInfo0(object a, object c)
        {
            ((ModSwtVisitorInfo)a).Info0 = (string)c;
        }
        internal static object GetVisitorInfo4(object a)
        {
            return ((ModSwtVisitorInfo)a).Info4;
        }
        internal static void SetVisitorInfo4(object a, object c)
        {
            ((ModSwtVisitorInfo)a).Info4 = (string)c;
        }
        internal static void SetVisitorFirstUrl(object a, object c)
        {
            ((ModSwtVisitorInfo)a).FirstURL = (string)c;
        }
        internal static object GetChatXinXiCaiJiInfo(object a)
        {
            return ((ModChatItem)a).XinXiCaiJiInfo;
        }
        internal static void SetChatXinXiCaiJiInfo(object a, object c)
        {
            ((ModChatItem)a).XinXiCaiJiInfo = (string)c;
        }
        internal static object GetChatKuaiShouTGInfo(object a)
        {
            return ((ModChatItem)a).KuaiShouTGInfo;
        }
        internal static void InitKuaiShouFromKind8(object a, object c)
        {
            ((ModKuaiShouTGInfo)a).InitFromKind8((string)c);
        }
        internal static void SetVisitorEditCname(object a, int value)
        {
            ((ModSwtVisitorInfo)a).EditCname = value;
        }
        /// <summary>
        /// The pool sync item arrives as object and is cast back to ModSwtPoolSyncItem, so a caller
        /// can hand in the current instance without knowing its static type.
        /// </summary>
        internal static void BuildChatCnName(object a, object c)
        {
            ((ModChatItem)a).BuildCnName((ModSwtPoolSyncItem)c);
        }
        internal static int GetVisitorEditCname(object a)
        {
            return ((ModSwtVisitorInfo)a).EditCname;
        }
        /// <summary>
        /// The two strings, the int flag and the timestamp are forwarded in this order to
        /// UpdateSwtCustomerCName; the int and DateTime are typed parameters, so nothing is
        /// unboxed.
        /// </summary>
        internal static void UpdateChatListCName(object a, object c, object e, int editcnameflag, global::System.DateTime newtime)
        {
            ((ModChatList)a).UpdateSwtCustomerCName((string)c, (string)e, editcnameflag, newtime);
        }
        internal static void SetVisitorAdminNote(object a, object c)
        {
            ((ModSwtVisitorInfo)a).AdminNote = (string)c;
        }
        internal static void UpdateChatListAdminNote(object a, object c, object e)
        {
            ((ModChatList)a).UpdateSwtCustomerAdminNote((string)c, (string)e);
        }
        internal static void UpdateChatListIsMini(object a, object c, bool ismini)
        {
            ((ModChatList)a).UpdateIsMini((string)c, ismini);
        }
        internal static object GetTrackPageTitle(object a)
        {
            return ((ModSwtTrackInfo)a).PageTitle;
        }
        internal static bool GetChatIsMini(object a)
        {
            return ((ModChatItem)a).IsMini;
        }
        /// <summary>
        /// Settings.Default is returned as object. GetSettingsWebsiteId casts it back to
        /// EllaTec.Properties.Settings, so the two are used together to read websiteid.
        /// </summary>
        internal static object GetDefaultSettings()
        {
            return global::EllaTec.Properties.Settings.Default;
        }
        internal static object GetSettingsWebsiteId(object a)
        {
            return ((global::EllaTec.Properties.Settings)a).websiteid;
        }
        internal static object GetRuntimeObjectB()
        {
            return global::nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.AG3XSa5Dn5();
        }
        internal static object GetLastUrl(object a)
        {
            return SwtLandPageUtil.GetLastUrl((string)a);
        }
        internal static object GetRuntimeObjectC()
        {
            return global::nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.jSjXm7DMQL();
        }
        internal static void SetChatLng(object a, object c)
        {
            ((ModChatItem)a).Lng = (string)c;
        }
        internal static void UpdateChatListSwtSessionId(object a, object c, object e)
        {
            ((ModChatList)a).UpdateLkb_Swt_Sessionid((string)c, (string)e);
        }
        /// <summary>
        /// Whatever GetChatItemByVisitorID returns for the visitor id, including null if the list
        /// yields it, is passed back typed as object.
        /// </summary>
        internal static object GetChatItemByVisitorId(object a, object c)
        {
            return ((ModChatList)a).GetChatItemByVisitorID((string)c);
        }
        internal static void SetVisitorId(object a, object c)
        {
            ((ModSwtVisitorInfo)a).VisitorID = (string)c;
        }
        internal static void SetVisitorType(object a, int value)
        {
            ((ModSwtVisitorInfo)a).VisitorType = value;
        }
        internal static int GetVisitorType(object a)
        {
            return ((ModSwtVisitorInfo)a).VisitorType;
        }
        internal static object GetVisitorTypeName(object a)
        {
            return ((ModSwtVisitorInfo)a).VisitorTypeName;
        }
        internal static void UpdateChatListColors(object a, object c, int colors, object e)
        {
            ((ModChatList)a).UpdateSwtCustomerColors((string)c, colors, (string)e);
        }
        /// <summary>
        /// Regex.Matches throws ArgumentNullException when the input or pattern is null, and
        /// ArgumentException for an invalid pattern. The returned collection is evaluated lazily,
        /// so reading Count through GetMatchCount forces every match to be found.
        /// </summary>
        internal static object RegexMatches(object a, object c, global::System.Text.RegularExpressions.RegexOptions e)
        {
            return global::System.Text.RegularExpressions.Regex.Matches((string)a, (string)c, e);
        }
        internal static int GetMatchCount(object a)
        {
            return ((global::System.Text.RegularExpressions.MatchCollection)a).Count;
        }
        /// <summary>
        /// The indexer throws ArgumentOutOfRangeException outside 0 to Count minus 1; with Count 3,
        /// only indexes 0, 1 and 2 are valid.
        /// </summary>
        internal static object GetMatchAt(object a, int c)
        {
            return ((global::System.Text.RegularExpressions.MatchCollection)a)[c];
        }
        /// <summary>
        /// Match derives from Capture, so a Match taken from GetMatchAt can be passed here to get
        /// its full matched text.
        /// </summary>
        internal static object GetCaptureValue(object a)
        {
            return ((global::System.Text.RegularExpressions.Capture)a).Value;
        }
        /// <summary>
        /// The static object.Equals returns true when both are null or the same reference, and
        /// false when only one is null. Otherwise it calls a.Equals(c), so two strings compare by
        /// content.
        /// </summary>
        internal static bool ObjectEquals(object a, object c)
        {
            return object.Equals(a, c);
        }
        internal static void SetVisitorLastOName(object a, object c)
        {
            ((ModSwtVisitorInfo)a).LastOName = (string)c;
        }
        internal static void UpdateChatListLastOName(object a, object c, object e)
        {
            ((ModChatList)a).UpdateSwtCustomerLastOName((string)c, (string)e);
        }
        internal static void SetChatSuspectedLeavingPhone(object a, bool value)
        {
            ((ModChatItem)a).SuspectedLeavingPhone = value;
        }
        /// <summary>
        /// The string is handed to BelnoRix for URL decoding and the decoded result is returned as
        /// object.
        /// </summary>
        internal static object UrlDecode(object a)
        {
            return BelnoRix.ToUrlDecode((string)a);
        }
        internal static object GetRemindCopyWxSound(object a)
        {
            return ((ModSwtSetting)a).Remind_CopyWxSound;
        }
        /// <summary>
        /// IndexOf(string, int) compares using the current culture and returns -1 when nothing is
        /// found. It throws ArgumentNullException for a null c and ArgumentOutOfRangeException when
        /// e is below 0 or past the length. For example, "abcabc", "c", 3 gives 5.
        /// </summary>
        internal static int IndexOfFrom(object a, object c, int e)
        {
            return ((string)a).IndexOf((string)c, e);
        }
        internal static void SetChatLastRefuseTime(object a, global::System.DateTime value)
        {
            ((ModChatItem)a).LastRefuseTime = value;
        }
        internal static void SetChatTransferTime(object a, global::System.DateTime value)
        {
            ((ModChatItem)a).ChatTransferTime = value;
        }
        internal static void SetChatTransferOperator(object a, object c)
        {
            ((ModChatItem)a).ChatTransferOperator = (string)c;
        }
        internal static object GetRuntimeObjectD()
        {
            return global::nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.MnXIpL2xTw();
        }
        /// <summary>
        /// AutoTransferCount is read here and written by SetChatAutoTransferCount, so changing it
        /// takes two separate calls.
        /// </summary>
        internal static int GetChatAutoTransferCount(object a)
        {
            return ((ModChatItem)a).AutoTransferCount;
        }
        internal static void SetChatAutoTransferCount(object a, int value)
        {
            ((ModChatItem)a).AutoTransferCount = value;
        }
        /// <summary>
        /// The cast targets BaseChannelTG, so any object whose type derives from it is accepted,
        /// and the same holds for SetChannelAgentName.
        /// </summary>
        internal static object GetChannelAgentName(object a)
        {
            return ((BaseChannelTG)a).ChannelAgentName;
        }
        internal static bool GetRobotIconDisplay(object a)
        {
            return ((ModBaiduRobotIcon)a).IconDisplay;
        }
        internal static void SetRobotIconDisplay(object a, bool value)
        {
            ((ModBaiduRobotIcon)a).IconDisplay = value;
        }
        internal static void SetArchivesBaiduLingYinUrl(object a, object c)
        {
            ((ModVisitorArchivesItem)a).BaiduLingYinUrl = (string)c;
        }
        /// <summary>
        /// Both the list and the item are cast, so the item must be a ModVisitorArchivesItem or the
        /// cast throws before Update runs.
        /// </summary>
        internal static void UpdateArchivesList(object a, object c)
        {
            ((ModVisitorArchivesList)a).Update((ModVisitorArchivesItem)c);
        }
        internal static void SetArchivesId(object a, object c)
        {
            ((ModVisitorArchivesItem)a).ID = (string)c;
        }
        internal static void SetTuiGuangQuDaoSid(object a, object c)
        {
            ((ModBaiDuTuiGuangInfo)a).QuDaoSid = (string)c;
        }
        internal static object GetTuiGuangQuDaoSidList(object a)
        {
            return ((ModBaiDuTuiGuangInfo)a).QuDaoSidList;
        }
        /// <summary>
        /// JsonConvert.SerializeObject uses default settings here and turns a null argument into
        /// the text "null"; since SetTuiGuangQuDaoSidList takes a string, a serialized value can be
        /// stored there.
        /// </summary>
        internal static object SerializeToJson(object a)
        {
            return JsonConvert.SerializeObject(a);
        }
        internal static void SetTuiGuangQuDaoSidList(object a, object c)
        {
            ((ModBaiDuTuiGuangInfo)a).QuDaoSidList = (string)c;
        }
        internal static bool IsPeldetraVisitorZnzx(object a)
        {
            return PeldetraManager.IsPELDETRAVisitor_ZNZX((ModChatItem)a);
        }
        internal static void SetChannelAgentName(object a, object c)
        {
            ((BaseChannelTG)a).ChannelAgentName = (string)c;
        }
        /// <summary>
        /// BaiduRobotInfo is returned typed as object; callers must cast it to its concrete type
        /// before use.
        /// </summary>
        internal static object GetChatBaiduRobotInfo(object a)
        {
            return ((ModChatItem)a).BaiduRobotInfo;
        }
    }
}
