/*
 * Static adapters let callers that hold only object references read and write fields of the
 * chat-history model types. Each method casts its arguments to one concrete type (V_visitors,
 * VisitorInfo, TrackInfo, ChatRecord, ChatRecordForHtml, ChatRecordContent, HtmlModelForSystem,
 * ModDetailedInformationDataListForHtml or ModSwtPoolSyncItem). It then reads one member, writes
 * one member, or forwards to a CheckDataUtil helper or a framework call. Getters return object and
 * setters take object, so a value read from a V_visitors field can be passed, optionally through
 * one of the conversion helpers, straight to the matching VisitorInfo setter. No state is kept
 * here: each call works only on the references passed in, and an argument of the wrong runtime
 * type surfaces as an InvalidCastException from the cast.
 */
using System;
using System.Data.SQLite;
using Dapper;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Common;


namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory2
    {
        /// <summary>
        /// The cast to V_visitors means a null argument throws NullReferenceException on the field
        /// read, and any other type throws InvalidCastException. Every V_visitors getter below
        /// behaves the same way.
        /// </summary>
        internal static object GetVisitorsCid(object visitor)
        {
            return ((V_visitors)visitor).cid;
        }

        /// <summary>
        /// The (string) cast lets null through and stores null, but a boxed non-string throws
        /// InvalidCastException, so callers must turn numbers or dates into text before using any
        /// VisitorInfo setter.
        /// </summary>
        internal static void SetInfoCid(object info, object value)
        {
            ((VisitorInfo)info).cid = (string)value;
        }

        /// <summary>
        /// Forwards the raw value, without a cast, to CheckDataUtil.Chatkind_toString. The result
        /// is returned as object so it can go directly into SetInfoChatkind, which accepts it only
        /// if it is a string or null.
        /// </summary>
        internal static object ChatkindToString(object value)
        {
            return CheckDataUtil.Chatkind_toString(value);
        }

        internal static void SetInfoChatkind(object info, object value)
        {
            ((VisitorInfo)info).chatkind = (string)value;
        }

        /// <summary>
        /// Same forwarding pattern as ChatkindToString, producing the value for SetInfoStartkind.
        /// </summary>
        internal static object StartkindToString(object value)
        {
            return CheckDataUtil.Startkind_toString(value);
        }

        internal static void SetInfoStartkind(object info, object value)
        {
            ((VisitorInfo)info).startkind = (string)value;
        }

        /// <summary>
        /// Same forwarding pattern, producing the value for SetInfoEndkind.
        /// </summary>
        internal static object EndkindToString(object value)
        {
            return CheckDataUtil.Endkind_toString(value);
        }

        internal static void SetInfoEndkind(object info, object value)
        {
            ((VisitorInfo)info).endkind = (string)value;
        }

        /// <summary>
        /// Returns the field as object whatever its declared type, so it must hold a string or null
        /// to pass through SetInfoPingjia without an exception.
        /// </summary>
        internal static object GetVisitorsPingjia(object visitor)
        {
            return ((V_visitors)visitor).pingjia;
        }

        internal static void SetInfoPingjia(object info, object value)
        {
            ((VisitorInfo)info).pingjia = (string)value;
        }

        /// <summary>
        /// Returns the field as object; a caller that needs it as a date must unbox or convert it.
        /// </summary>
        internal static object GetVisitorsEndtime(object visitor)
        {
            return ((V_visitors)visitor).endtime;
        }

        /// <summary>
        /// All three arguments are cast before delegating, so name and text must be strings or null
        /// and syncItem a ModSwtPoolSyncItem or null. The order is name, then text, then the sync
        /// item, and whether null is accepted is decided by
        /// CheckDataUtil.HidePhoneNumberForVisitorName.
        /// </summary>
        internal static object HidePhoneNumberForVisitorName(object name, object text, object syncItem)
        {
            return CheckDataUtil.HidePhoneNumberForVisitorName((string)name, (string)text, (ModSwtPoolSyncItem)syncItem);
        }

        internal static void SetInfoCname(object info, object value)
        {
            ((VisitorInfo)info).cname = (string)value;
        }

        internal static object GetVisitorsUsername(object visitor)
        {
            return ((V_visitors)visitor).username;
        }

        internal static void SetInfoUsername(object info, object value)
        {
            ((VisitorInfo)info).username = (string)value;
        }

        internal static object GetVisitorsUsernote(object visitor)
        {
            return ((V_visitors)visitor).usernote;
        }

        internal static object GetVisitorsAdminnote(object visitor)
        {
            return ((V_visitors)visitor).adminnote;
        }

        /// <summary>
        /// Only a string or null may be passed. Any other object throws InvalidCastException before
        /// CheckDataUtil.ConvertToLi runs.
        /// </summary>
        internal static object ConvertToLi(object value)
        {
            return CheckDataUtil.ConvertToLi((string)value);
        }

        internal static void SetInfoAdminnote(object info, object value)
        {
            ((VisitorInfo)info).adminnote = (string)value;
        }

        /// <summary>
        /// Like the peldetra_source and extendfield3 pairs after it, this pair has no conversion
        /// helper between getter and setter, so the V_visitors value goes straight to VisitorInfo
        /// and must already be a string or null.
        /// </summary>
        internal static object GetVisitorsColornames(object visitor)
        {
            return ((V_visitors)visitor).colornames;
        }

        internal static void SetInfoColornames(object info, object value)
        {
            ((VisitorInfo)info).colornames = (string)value;
        }

        internal static object GetVisitorsPeldetraSource(object visitor)
        {
            return ((V_visitors)visitor).peldetra_source;
        }

        internal static void SetInfoPeldetraSource(object info, object value)
        {
            ((VisitorInfo)info).peldetra_source = (string)value;
        }

        internal static object GetVisitorsExtendfield3(object visitor)
        {
            return ((V_visitors)visitor).extendfield3;
        }

        internal static void SetInfoExtendfield3(object info, object value)
        {
            ((VisitorInfo)info).extendfield3 = (string)value;
        }

        /// <summary>
        /// searchkey comes back as object, so callers can test it with IsNullOrWhiteSpace, which
        /// takes object, without a separate cast.
        /// </summary>
        internal static object GetTrackSearchkey(object track)
        {
            return ((TrackInfo)track).searchkey;
        }

        /// <summary>
        /// A null value casts to null and yields true, as does an empty or all-whitespace string. A
        /// non-string object throws InvalidCastException instead of returning false.
        /// </summary>
        internal static bool IsNullOrWhiteSpace(object value)
        {
            return string.IsNullOrWhiteSpace((string)value);
        }

        internal static object GetTrackRefer(object track)
        {
            return ((TrackInfo)track).refer;
        }

        /// <summary>
        /// Only syncItem is cast. The three integers pass through unchanged in the order kind,
        /// vwordscount, owordscount, so swapping the two counts would silently change the result.
        /// </summary>
        internal static int GetChatkindToInt(int kind, int vwordscount, int owordscount, object syncItem)
        {
            return CheckDataUtil.GetChatkind_toInt(kind, vwordscount, owordscount, (ModSwtPoolSyncItem)syncItem);
        }

        /// <summary>
        /// Returns DateTime rather than object, so time comparisons need no unboxing.
        /// </summary>
        internal static DateTime GetTrackVtime(object track)
        {
            return ((TrackInfo)track).vtime;
        }

        /// <summary>
        /// Casts track and syncItem and forwards them to this class's GetTrackDataForHtml. thetime
        /// and thetime0 keep that order and are already DateTime, so they need no cast.
        /// </summary>
        internal static object CallGetTrackDataForHtml(object track, DateTime thetime, DateTime thetime0, object syncItem)
        {
            return GetTrackDataForHtml((TrackInfo)track, thetime, thetime0, (ModSwtPoolSyncItem)syncItem);
        }

        /// <summary>
        /// Of the ChatRecord getters, Vtime and Endtime return DateTime and Kind returns int, while
        /// Text, wsid, wcid, Sessionid, Sid, Operator and Cname return object.
        /// </summary>
        internal static DateTime GetRecordVtime(object record)
        {
            return ((ChatRecord)record).Vtime;
        }

        internal static object GetRecordText(object record)
        {
            return ((ChatRecord)record).Text;
        }

        internal static object GetRecordWsid(object record)
        {
            return ((ChatRecord)record).wsid;
        }

        internal static object GetRecordWcid(object record)
        {
            return ((ChatRecord)record).wcid;
        }

        internal static object GetRecordSessionid(object record)
        {
            return ((ChatRecord)record).Sessionid;
        }

        /// <summary>
        /// ChatRecordForHtml has both a getter and a setter for Sessionid, so a caller can read
        /// back what was assigned; the setter accepts only a string or null.
        /// </summary>
        internal static object GetHtmlRecordSessionid(object record)
        {
            return ((ChatRecordForHtml)record).Sessionid;
        }

        internal static void SetHtmlRecordSessionid(object record, object value)
        {
            ((ChatRecordForHtml)record).Sessionid = (string)value;
        }

        internal static object GetHtmlRecordVisitorEndtime(object record)
        {
            return ((ChatRecordForHtml)record).VisitorEndtime;
        }

        internal static DateTime GetRecordEndtime(object record)
        {
            return ((ChatRecord)record).Endtime;
        }

        /// <summary>
        /// VisitorEndtime here is text, while GetRecordEndtime returns a DateTime. A caller copying
        /// one to the other must format the date first, because passing the boxed DateTime would
        /// throw InvalidCastException.
        /// </summary>
        internal static void SetHtmlRecordVisitorEndtime(object record, object value)
        {
            ((ChatRecordForHtml)record).VisitorEndtime = (string)value;
        }

        internal static object GetRecordSid(object record)
        {
            return ((ChatRecord)record).Sid;
        }

        internal static object GetRecordOperator(object record)
        {
            return ((ChatRecord)record).Operator;
        }

        internal static int GetRecordKind(object record)
        {
            return ((ChatRecord)record).Kind;
        }

        internal static object GetRecordCname(object record)
        {
            return ((ChatRecord)record).Cname;
        }

        /// <summary>
        /// The ChatRecordContent setters take typed DateTime, int and bool values where the target
        /// is not text, so only Text, Operator and Guestname go through a string cast.
        /// </summary>
        internal static void SetContentAmendtime(object content, DateTime value)
        {
            ((ChatRecordContent)content).Amendtime = value;
        }

        internal static void SetContentKind(object content, int value)
        {
            ((ChatRecordContent)content).Kind = value;
        }

        internal static void SetContentText(object content, object value)
        {
            ((ChatRecordContent)content).Text = (string)value;
        }

        internal static void SetContentOperator(object content, object value)
        {
            ((ChatRecordContent)content).Operator = (string)value;
        }

        internal static void SetContentGuestname(object content, object value)
        {
            ((ChatRecordContent)content).Guestname = (string)value;
        }

        internal static void SetContentOfflinemsg(object content, bool value)
        {
            ((ChatRecordContent)content).Offlinemsg = value;
        }

        internal static void SetHtmlRecordChatDate(object record, object value)
        {
            ((ChatRecordForHtml)record).ChatDate = (string)value;
        }

        internal static void SetHtmlRecordVisitorType(object record, int value)
        {
            ((ChatRecordForHtml)record).VisitorType = value;
        }

        /// <summary>
        /// Every HtmlModelForSystem setter takes an int, so averages or ratios must already be
        /// reduced to whole numbers, for example with ToDecimal and Floor below.
        /// </summary>
        internal static void SetSourceUrl(object model, int value)
        {
            ((HtmlModelForSystem)model).Source_Url = value;
        }

        internal static void SetSourceSearchEngines(object model, int value)
        {
            ((HtmlModelForSystem)model).Source_SearchEngines = value;
        }

        internal static void SetSourceExternalLinksEnter(object model, int value)
        {
            ((HtmlModelForSystem)model).Source_ExternalLinksEnter = value;
        }

        internal static void SetChatEffectNoChat(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatEffect_NoChat = value;
        }

        internal static void SetChatEffectInvalid(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatEffect_Invalid = value;
        }

        internal static void SetChatEffectNormal(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatEffect_Normal = value;
        }

        internal static void SetChatEffectGood(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatEffect_Good = value;
        }

        internal static void SetChatEffectVeryGood(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatEffect_VeryGood = value;
        }

        internal static void SetChatStatisticsActiveDialogue(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatStatistics_ActiveDialogue = value;
        }

        internal static void SetChatStatisticsGuestSendInformation(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatStatistics_GuestSendInformation = value;
        }

        /// <summary>
        /// Convert.ToDecimal of an int is exact, which lets a division such as ToDecimal(7) / 2
        /// produce 3.5 rather than the integer result 3.
        /// </summary>
        internal static decimal ToDecimal(int value)
        {
            return Convert.ToDecimal(value);
        }

        /// <summary>
        /// Math.Floor on a decimal rounds toward negative infinity, so 3.5 becomes 3 and -3.5
        /// becomes -4. The result is still decimal and needs an explicit conversion before it can
        /// reach an int setter.
        /// </summary>
        internal static decimal Floor(decimal value)
        {
            return Math.Floor(value);
        }

        /// <summary>
        /// Convert.ToInt32 on a string returns 0 for null, throws FormatException for text such as
        /// "12a", and throws OverflowException for values outside the int range such as
        /// "3000000000". A non-string object fails earlier with InvalidCastException.
        /// </summary>
        internal static int ToInt32(object value)
        {
            return Convert.ToInt32((string)value);
        }

        internal static void SetChatStatisticsEveryConversation(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatStatistics_EveryConversation = value;
        }

        internal static void SetChatStatisticsSingleDialogue(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatStatistics_SingleDialogue = value;
        }

        internal static void SetChatStatisticsSmallDialogue(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatStatistics_SmallDialogue = value;
        }

        internal static void SetChatStatisticsSentInformation(object model, int value)
        {
            ((HtmlModelForSystem)model).ChatStatistics_SentInformation = value;
        }

        internal static void SetInvitationAcceptInvitation(object model, int value)
        {
            ((HtmlModelForSystem)model).Invitation_AcceptInvitation = value;
        }

        internal static void SetInvitationRefusingInvitation(object model, int value)
        {
            ((HtmlModelForSystem)model).Invitation_RefusingInvitation = value;
        }

        internal static void SetVisitAccumulativeTime(object model, int value)
        {
            ((HtmlModelForSystem)model).Visit_AccumulativeTime = value;
        }

        internal static void SetVisitAccumulativePageTime(object model, int value)
        {
            ((HtmlModelForSystem)model).Visit_AccumulativePageTime = value;
        }

        internal static void SetVisitAverageEachTimePageTime(object model, int value)
        {
            ((HtmlModelForSystem)model).Visit_AverageEachTimePageTime = value;
        }

        internal static void SetVisitLargePages(object model, int value)
        {
            ((HtmlModelForSystem)model).Visit_LargePages = value;
        }

        internal static void SetVisitSmallPages(object model, int value)
        {
            ((HtmlModelForSystem)model).Visit_SmallPages = value;
        }

        /// <summary>
        /// Stores the model reference itself rather than a copy, so setters applied to the same
        /// HtmlModelForSystem afterwards are still visible through the list. A null value is stored
        /// as null.
        /// </summary>
        internal static void SetHtmlDataForSystem(object list, object value)
        {
            ((ModDetailedInformationDataListForHtml)list).HtmlDataForSystem = (HtmlModelForSystem)value;
        }

        /// <summary>
        /// firstvisit is copied as text: if the visitor field holds a non-string such as a
        /// DateTime, SetInfoFirstvisit throws.
        /// </summary>
        internal static object GetVisitorsFirstvisit(object visitor)
        {
            return ((V_visitors)visitor).firstvisit;
        }

        internal static void SetInfoFirstvisit(object info, object value)
        {
            ((VisitorInfo)info).firstvisit = (string)value;
        }

        internal static object GetVisitorsLastvisit(object visitor)
        {
            return ((V_visitors)visitor).lastvisit;
        }

        /// <summary>
        /// Unlike the other visitor accessors, this writes back into the V_visitors record, so
        /// later reads through GetVisitorsLastvisit on the same object see the new string.
        /// </summary>
        internal static void SetVisitorsLastvisit(object visitor, object value)
        {
            ((V_visitors)visitor).lastvisit = (string)value;
        }

        /// <summary>
        /// visitcount and pvcount are stored as strings, so numeric counts must be formatted before
        /// these setters are called.
        /// </summary>
        internal static void SetInfoVisitcount(object info, object value)
        {
            ((VisitorInfo)info).visitcount = (string)value;
        }

        internal static void SetInfoPvcount(object info, object value)
        {
            ((VisitorInfo)info).pvcount = (string)value;
        }

        internal static void SetInfoIp(object info, object value)
        {
            ((VisitorInfo)info).ip = (string)value;
        }

        internal static object GetVisitorsIpfrom(object visitor)
        {
            return ((V_visitors)visitor).ipfrom;
        }

        internal static void SetInfoIpfrom(object info, object value)
        {
            ((VisitorInfo)info).ipfrom = (string)value;
        }

        /// <summary>
        /// Lng is read from the sync item rather than from the visitor record, and it is returned
        /// as object without conversion.
        /// </summary>
        internal static object GetSyncItemLng(object syncItem)
        {
            return ((ModSwtPoolSyncItem)syncItem).Lng;
        }

        /// <summary>
        /// GetInfoIpfrom and GetInfoIpfrom1 read back from VisitorInfo, so a caller can inspect the
        /// values after SetInfoIpfrom and SetInfoIpfrom1 have stored them.
        /// </summary>
        internal static object GetInfoIpfrom(object info)
        {
            return ((VisitorInfo)info).ipfrom;
        }

        internal static object GetVisitorsIpfrom1(object visitor)
        {
            return ((V_visitors)visitor).ipfrom1;
        }

        internal static void SetInfoIpfrom1(object info, object value)
        {
            ((VisitorInfo)info).ipfrom1 = (string)value;
        }

        internal static object GetInfoIpfrom1(object info)
        {
            return ((VisitorInfo)info).ipfrom1;
        }

        /// <summary>
        /// resolution is copied with no conversion step, so the V_visitors value must be a string
        /// or null for SetInfoResolution.
        /// </summary>
        internal static object GetVisitorsResolution(object visitor)
        {
            return ((V_visitors)visitor).resolution;
        }

        internal static void SetInfoResolution(object info, object value)
        {
            ((VisitorInfo)info).resolution = (string)value;
        }

        /// <summary>
        /// Takes a typed int, so the caller must extract the colour depth as an integer first. The
        /// result of CheckDataUtil.ColorDepthTostring is handed back as object.
        /// </summary>
        internal static object ColorDepthToString(int colorDepth)
        {
            return CheckDataUtil.ColorDepthTostring(colorDepth);
        }

        internal static void SetInfoMonitorDescribe(object info, object value)
        {
            ((VisitorInfo)info).monitorDescribe = (string)value;
        }

        internal static void SetInfoLngDisplayName(object info, object value)
        {
            ((VisitorInfo)info).lngdispalyname = (string)value;
        }

        internal static object GetVisitorsTimezone(object visitor)
        {
            return ((V_visitors)visitor).timezone;
        }

        /// <summary>
        /// Forwards the raw value without a cast, so whatever GetVisitorsTimezone returns can be
        /// passed straight in; the output must be a string or null to satisfy SetInfoTimezone.
        /// </summary>
        internal static object TimeZoneToString(object value)
        {
            return CheckDataUtil.TimeZonetoString(value);
        }

        internal static void SetInfoTimezone(object info, object value)
        {
            ((VisitorInfo)info).timezone = (string)value;
        }

        /// <summary>
        /// os and browser are plain copies with no conversion step: each is read from V_visitors
        /// and stored by the matching VisitorInfo setter, which throws on a non-string value.
        /// </summary>
        internal static object GetVisitorsOs(object visitor)
        {
            return ((V_visitors)visitor).os;
        }

        internal static void SetInfoOs(object info, object value)
        {
            ((VisitorInfo)info).os = (string)value;
        }

        internal static object GetVisitorsBrowser(object visitor)
        {
            return ((V_visitors)visitor).browser;
        }

        internal static void SetInfoBrowser(object info, object value)
        {
            ((VisitorInfo)info).browser = (string)value;
        }
    }
}
