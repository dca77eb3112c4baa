/*
 * Gives the rest of ModSwtPoolSyncItem a flat set of static entry points for reading and writing
 * fields of chat, visitor, channel and settings models, and for calling helpers in the Common,
 * Dal, DingZhi and Pool namespaces. Nearly every method takes its targets as object, casts each
 * argument to the concrete type it needs, then does a single property access or a single forwarded
 * call, so callers can carry the models around as object. The casts hold the type rules: a wrong
 * type throws InvalidCastException, a null target passes the cast but throws
 * NullReferenceException on member access, and a null string argument is simply forwarded as null.
 * Every method is marked NoInlining, so the JIT keeps each one as its own call instead of folding
 * it into the caller.
 */
using System;
using System.Collections.Generic;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetSoGouInstruction(object a, object c) => ((ModSoGouTGInfo)a).SoGouInstruction = (string)c;

        /// <summary>
        /// Reads back what SetSoGouInstruction stored, typed as object, so a caller that needs the
        /// text has to cast it to string again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSoGouInstruction(object a) => ((ModSoGouTGInfo)a).SoGouInstruction;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateSoGouShuoMingInfo(object a)
        {
            // Forwards the string unchanged to SoGouTGManage; whatever that method builds is
            // handed back as object, so the caller must cast it before using any of its members.
            return EllaTec.Codes.Common.SoGouTGManage.CreateSWTSoGouTGShuoMingInfo((string)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CheckNeedDealKeyWordBySoGouInfo(object a)
        {
            // The decision is made entirely inside SoGouTGManage; this wrapper only narrows the
            // argument to string and passes the bool result straight back.
            return EllaTec.Codes.Common.SoGouTGManage.CheckIsNeedDealKeyWordBySoGouInfo((string)a);
        }

        /// <summary>
        /// The flag arrives as a real bool rather than as object, so only the cast of a can fail
        /// here; GetIsUseSoGouKeyWordFlag below reads the same property back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetIsUseSoGouKeyWordFlag(object a, bool value) => ((ModSoGouTGInfo)a).IsUseSoGouKeyWordFlag = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetIsUseSoGouKeyWordFlag(object a) => ((ModSoGouTGInfo)a).IsUseSoGouKeyWordFlag;

        /// <summary>
        /// Reads the flag written by SetIsHasDealKeyWordAutoReply on the same ModSoGouTGInfo; the
        /// two are a get/set pair over one property.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetIsHasDealKeyWordAutoReply(object a) => ((ModSoGouTGInfo)a).IsHasDealKeyWordAutoReply;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetIsHasDealKeyWordAutoReply(object a, bool value) => ((ModSoGouTGInfo)a).IsHasDealKeyWordAutoReply = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSoGouMd5Value(object a)
        {
            // The input string is passed through as is, and the value SoGouTGManage.GetMd5Value
            // returns comes back untyped as object.
            return EllaTec.Codes.Common.SoGouTGManage.GetMd5Value((string)a);
        }

        /// <summary>
        /// The three strings c, e and g reach the parse method in that exact order and it fills
        /// fields of the ModSoGouTGInfo in a; because all three share one type, a call site that
        /// swaps them still compiles and is not caught here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ParseSoGouVisitorInfoParam(object a, object c, object e, object g) => ((ModSoGouTGInfo)a).ParseDataToModelFromSoGouVisitorInfoParamForZNZX((string)c, (string)e, (string)g);

        /// <summary>
        /// Same three-string order rule as the SoGou parser above, but a must be a ModShenMaTGInfo;
        /// any other object throws InvalidCastException before parsing starts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ParseShenMaVisitorInfoParam(object a, object c, object e, object g) => ((ModShenMaTGInfo)a).ParseDataToModelFromShenMaVisitorInfoParamForZNZX((string)c, (string)e, (string)g);

        /// <summary>
        /// Casts c to string and stores it on the ModShenMaTGInfo; GetShenMaRegion below reads a
        /// different property of that same type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetShenMaRobotInfo(object a, object c) => ((ModShenMaTGInfo)a).ShenMaRobotInfo = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetShenMaRegion(object a) => ((ModShenMaTGInfo)a).ShenMaRegion;

        /// <summary>
        /// Uid and Sid are separate properties of Mod360TGInfo, and each of these two setters
        /// writes only its own one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Set360QuDaoUid(object a, object c) => ((Mod360TGInfo)a).QuDaoUid = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Set360QuDaoSid(object a, object c) => ((Mod360TGInfo)a).QuDaoSid = (string)c;

        /// <summary>
        /// IPV6 is read and written through ModSwtVisitorInfo, the same type GetVisitorID casts to,
        /// so one visitor object serves all three accessors.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetVisitorIPV6(object a) => ((ModSwtVisitorInfo)a).IPV6;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetVisitorIPV6(object a, object c) => ((ModSwtVisitorInfo)a).IPV6 = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CheckNeedDealKeyWordByQuDaoInfo(object a)
        {
            // Unlike the SoGou, Tencent and Bilibili checks, this keyword check lives in the Dal
            // class Dao360TGServerPlus; the string is forwarded unchanged and its bool returned.
            return EllaTec.Codes.Dal.Dao360TGServerPlus.CheckIsNeedDealKeyWordByQuDaoInfo((string)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetVisitorID(object a) => ((ModSwtVisitorInfo)a).VisitorID;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Get360QuDaoAccountId(object a) => ((Mod360TGInfo)a).QuDaoAccountId;

        /// <summary>
        /// Pairs with Get360QuDaoAccountId above; a null c clears the stored account id.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Set360QuDaoAccountId(object a, object c) => ((Mod360TGInfo)a).QuDaoAccountId = (string)c;

        /// <summary>
        /// c must be a ModelQuDaoRobotInfoItem or null; GetChatQuDaoRobotInfo below returns the
        /// same property, and that returned item is what SetReleasedQuDaoRobot expects as its a.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatQuDaoRobotInfo(object a, object c) => ((ModChatItem)a).QuDaoRobotInfo = (ModelQuDaoRobotInfoItem)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CheckIsQuDaoZhiNengKFRobot(object a)
        {
            // Both this check and CheckQuDaoZhiNengKFRobotState hand the whole ModChatItem to
            // Dao360TGServerPlus rather than a single string, so the Dal side decides from
            // whatever chat fields it reads.
            return EllaTec.Codes.Dal.Dao360TGServerPlus.CheckIsQuDaoZhiNengKFRobot((ModChatItem)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CheckQuDaoZhiNengKFRobotState(object a)
        {
            return EllaTec.Codes.Dal.Dao360TGServerPlus.CheckQuDaoZhiNengKFRobotStateByServerData((ModChatItem)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatQuDaoRobotInfo(object a) => ((ModChatItem)a).QuDaoRobotInfo;

        /// <summary>
        /// Writes the lowercase releasedqudaorobot field of the robot info item, for example the
        /// item obtained from GetChatQuDaoRobotInfo on the same chat.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetReleasedQuDaoRobot(object a, object c) => ((ModelQuDaoRobotInfoItem)a).releasedqudaorobot = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool Is360TGVisitorChatNew(object a)
        {
            // Forwards the chat to TG360Manager and returns its bool unchanged.
            return EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360ChatNew((ModChatItem)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool InitQuDaoSidVisitorMsgCountInfo(object a)
        {
            // Forwards the chat to PublicClass in SwtBusiness; the bool it returns is passed back
            // without interpretation.
            return EllaTec.Codes.Common.SwtBusiness.PublicClass.InitCurrentQuDaoSidVisitorMsgCountInfoData((ModChatItem)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatQuDaoCookie(object a, object c) => ((ModChatItem)a).qudaoCookie = (string)c;

        /// <summary>
        /// The four Tencent setters that start here each cast c to string and write one property of
        /// ModTencentTGInfo, so a null c stores null in that property only.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTencentQueryKeyWord(object a, object c) => ((ModTencentTGInfo)a).TencentQueryKeyWord = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTencentBuyKeyWord(object a, object c) => ((ModTencentTGInfo)a).TencentBuyKeyWord = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTencentZNZXSGUid(object a, object c) => ((ModTencentTGInfo)a).TencentZNZXSGUid = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTencentZNZXSGSid(object a, object c) => ((ModTencentTGInfo)a).TencentZNZXSGSid = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CheckNeedDealKeyWordByTencentInfo(object a)
        {
            // The Tencent keyword check lives in QQAdvertUtil; only the string is passed, so
            // nothing on the ModTencentTGInfo is consulted here.
            return EllaTec.Codes.Common.QQAdvertUtil.CheckIsNeedDealKeyWordByTencentInfo((string)a);
        }

        /// <summary>
        /// Same c, e, g order rule as the other visitor-info parsers, with a cast to
        /// ModTencentTGInfo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ParseTencentVisitorInfoParam(object a, object c, object e, object g) => ((ModTencentTGInfo)a).ParseDataToModelFromTencentVisitorInfoParamForZNZX((string)c, (string)e, (string)g);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTencentAduserid(object a, object c) => ((ModTencentTGInfo)a).TencentAduserid = (string)c;

        /// <summary>
        /// The Bilibili members from here down to SetBilibiliAduserid mirror the Tencent ones field
        /// for field, but cast to ModBilibiliTGInfo, so a ModTencentTGInfo passed here throws
        /// InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBilibiliQueryKeyWord(object a, object c) => ((ModBilibiliTGInfo)a).BilibiliQueryKeyWord = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBilibiliBuyKeyWord(object a, object c) => ((ModBilibiliTGInfo)a).BilibiliBuyKeyWord = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBilibiliZNZXSGUid(object a, object c) => ((ModBilibiliTGInfo)a).BilibiliZNZXSGUid = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBilibiliZNZXSGSid(object a, object c) => ((ModBilibiliTGInfo)a).BilibiliZNZXSGSid = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CheckNeedDealKeyWordByBilibiliInfo(object a)
        {
            // The Bilibili check lives in BilibiliAdvertUtil and, like the Tencent one, sees only
            // the string.
            return EllaTec.Codes.Common.BilibiliAdvertUtil.CheckIsNeedDealKeyWordByBilibiliInfo((string)a);
        }

        /// <summary>
        /// Parses the three strings into the ModBilibiliTGInfo in the order c, e, g.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ParseBilibiliVisitorInfoParam(object a, object c, object e, object g) => ((ModBilibiliTGInfo)a).ParseDataToModelFromBilibiliVisitorInfoParamForZNZX((string)c, (string)e, (string)g);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBilibiliAduserid(object a, object c) => ((ModBilibiliTGInfo)a).BilibiliAduserid = (string)c;

        /// <summary>
        /// The enum is returned as its own type, so callers can compare it to EnumChatWindowType
        /// values without unboxing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static EnumChatWindowType GetChatWindow(object a) => ((ModChatItem)a).ChatWindow;

        /// <summary>
        /// The second argument has to be a ModSwtPoolSyncItem, the type this file belongs to; the
        /// chat's GetJsonForSwtBodyChat builds the result and it is returned as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatJsonForSwtBody(object a, object c) => ((ModChatItem)a).GetJsonForSwtBodyChat((ModSwtPoolSyncItem)c);

        /// <summary>
        /// time and heartbeat pass through as typed values while c and e are cast to string in that
        /// order; the bool from SetFirstResponseTime is returned unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool SetChatFirstResponseTime(object a, object c, DateTime time, bool heartbeat, object e) => ((ModChatItem)a).SetFirstResponseTime((string)c, time, heartbeat, (string)e);

        /// <summary>
        /// Customer-specific site check. Only the string goes through; the site rules live in
        /// PELVIFENBusinessUtil.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsPELVIFENSiteMatch(object a)
        {
            return EllaTec.Codes.DingZhi.PELVIFEN.PELVIFENBusinessUtil.IsSiteMatch((string)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object QueryStringToNameValueCollection(object a)
        {
            // The query string goes to BelnoRix unchanged. GetNameValue below expects the result
            // to be a NameValueCollection.
            return BelnoRix.QueryStringConvertToNameValueCollection((string)a);
        }

        /// <summary>
        /// NameValueCollection.Get returns null when the key is absent and, when a key holds
        /// several values, joins them with commas, so a key stored with values 1 and 2 comes back
        /// as "1,2".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetNameValue(object a, object c) => ((System.Collections.Specialized.NameValueCollection)a).Get((string)c);

        /// <summary>
        /// Returns the chat's DingZhiData as object; SetChatDingZhiData below writes the same
        /// property and accepts only a JObject or null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatDingZhiData(object a) => ((ModChatItem)a).DingZhiData;

        /// <summary>
        /// patientID takes the int directly; together with SetPatientTelephone this fills a
        /// PatientModel that JObjectFromObject can then turn into a JObject for SetChatDingZhiData.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetPatientID(object a, int value) => ((EllaTec.Codes.DingZhi.PELVIFEN.Model.PatientModel)a).patientID = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetPatientTelephone(object a, object c) => ((EllaTec.Codes.DingZhi.PELVIFEN.Model.PatientModel)a).telephone = (string)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object JObjectFromObject(object a)
        {
            // JObject.FromObject serializes a with a default JsonSerializer; an object that
            // serializes to an array or a primitive throws ArgumentException instead of returning.
            return Newtonsoft.Json.Linq.JObject.FromObject(a);
        }

        /// <summary>
        /// A c that is not a JObject throws InvalidCastException, so a model has to pass through
        /// JObjectFromObject first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatDingZhiData(object a, object c) => ((ModChatItem)a).DingZhiData = (Newtonsoft.Json.Linq.JObject)c;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsNullOrWhiteSpace(object a)
        {
            // True for null, empty or whitespace-only text such as "  \t"; a non-string a throws
            // InvalidCastException rather than returning false.
            return string.IsNullOrWhiteSpace((string)a);
        }

        /// <summary>
        /// Pairs with GetChatVisitorLastWordTime further down; both touch VisitorLastWordTime on
        /// the same ModChatItem.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatVisitorLastWordTime(object a, DateTime value) => ((ModChatItem)a).VisitorLastWordTime = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetChatRobotReceiveInWaitAnswer(object a) => ((ModChatItem)a).RobotReceiveInWaitAnswer;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatIsInvited(object a, bool value) => ((ModChatItem)a).IsInvited = value;

        /// <summary>
        /// NewTime and StateChangeTime read here are the same two kinds of value that
        /// UpdateChatListNewTime passes to the chat list, so a caller can copy them from a chat
        /// into the list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static DateTime GetChatNewTime(object a) => ((ModChatItem)a).NewTime;

        /// <summary>
        /// The state arrives as an EnumChatState value, so no cast is needed for it, only for a.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatStatus(object a, EllaTec.Codes.Model.Enum.EnumChatState value) => ((ModChatItem)a).Status = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static DateTime GetChatStateChangeTime(object a) => ((ModChatItem)a).StateChangeTime;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddErrorLogOneDay(object a)
        {
            // The message text is forwarded unchanged to ErrorLog.AddLogOneDay; a non-string
            // argument throws InvalidCastException before anything is logged.
            EllaTec.Codes.Common.ErrorLog.AddLogOneDay((string)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetChatQQKFHuiFangCount(object a) => ((ModChatItem)a).QQKFHuiFangCount;

        /// <summary>
        /// Reads Peldetra from ModBaiDuTuiGuangInfo as object; SetBaiDuAwakeExpiration casts to
        /// that same type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetBaiDuPeldetra(object a) => ((ModBaiDuTuiGuangInfo)a).Peldetra;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static DateTime GetChatVisitorLastWordTime(object a) => ((ModChatItem)a).VisitorLastWordTime;

        /// <summary>
        /// This AwakeExpiration belongs to ModBaiDuTuiGuangInfo and is separate from the one
        /// SetByteDanceAwakeExpiration writes on ModByteDanceTGInfo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBaiDuAwakeExpiration(object a, DateTime value) => ((ModBaiDuTuiGuangInfo)a).AwakeExpiration = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static DateTime GetChatOpenTime(object a) => ((ModChatItem)a).OpenTime;

        /// <summary>
        /// The ByteDance accessors below cast to ModByteDanceTGInfo, so the object returned here
        /// works with them only when this property holds that type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatByteDanceTuiGuangInfo(object a) => ((ModChatItem)a).ByteDanceTuiGuangInfo;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetByteDanceAwakeFlag(object a) => ((ModByteDanceTGInfo)a).AwakeFlag;

        /// <summary>
        /// ChatTime is read and written through this pair on the same ModChatItem.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static DateTime GetChatTime(object a) => ((ModChatItem)a).ChatTime;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatTime(object a, DateTime value) => ((ModChatItem)a).ChatTime = value;

        /// <summary>
        /// AwakeFlag, ReVisitIntervalTime and IsHasSendAwakeMsg are plain ints set directly on the
        /// ModByteDanceTGInfo, with no range check here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetByteDanceAwakeFlag(object a, int value) => ((ModByteDanceTGInfo)a).AwakeFlag = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetByteDanceReVisitIntervalTime(object a, int value) => ((ModByteDanceTGInfo)a).ReVisitIntervalTime = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetByteDanceAwakeExpiration(object a, DateTime value) => ((ModByteDanceTGInfo)a).AwakeExpiration = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetByteDanceIsHasSendAwakeMsg(object a, int value) => ((ModByteDanceTGInfo)a).IsHasSendAwakeMsg = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetChatIsInvited(object a) => ((ModChatItem)a).IsInvited;

        /// <summary>
        /// c and e are both strings and reach UpdateSwtCustomerVisitorID in that order, followed by
        /// newtime; swapping them at a call site is not detected here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void UpdateChatListSwtCustomerVisitorID(object a, object c, object e, DateTime newtime) => ((ModChatList)a).UpdateSwtCustomerVisitorID((string)c, (string)e, newtime);

        /// <summary>
        /// IsTransferedWarn is an int, not a bool, so callers pass whatever numeric value the chat
        /// uses.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatIsTransferedWarn(object a, int value) => ((ModChatItem)a).IsTransferedWarn = value;

        /// <summary>
        /// StartNew queues the Action and returns its Task as object; an exception thrown inside
        /// the action is captured in that Task instead of reaching this caller, and a c that is not
        /// exactly an Action throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object StartNewTask(object a, object c) => ((System.Threading.Tasks.TaskFactory)a).StartNew((Action)c);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsLORRARIASiteMatch(object a)
        {
            // The LORRARIA site rule sits in LORRARIABusinessUtil; only the string is passed in.
            return EllaTec.Codes.DingZhi.LORRARIA.LORRARIABusinessUtil.IsSiteMatch((string)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetChatIsLeavingPhone(object a) => ((ModChatItem)a).IsLeavingPhone;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static DateTime GetChatVisitEndTime(object a) => ((ModChatItem)a).VisitEndTime;

        /// <summary>
        /// Both chat list updates find their entry by the string c and pass the DateTime values
        /// through unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void UpdateChatListVisitEndTime(object a, object c, DateTime visitendtime) => ((ModChatList)a).UpdateVisitEndTime((string)c, visitendtime);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void UpdateChatListNewTime(object a, object c, DateTime newtime, DateTime statechangetime) => ((ModChatList)a).UpdateNewTime((string)c, newtime, statechangetime);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsZENNELIASiteIdMatch(object a)
        {
            // ZENNELIABusinessUtil sits directly in the DingZhi namespace and is asked through
            // IsSiteIdMatch rather than IsSiteMatch like the other two site checks.
            return EllaTec.Codes.DingZhi.ZENNELIABusinessUtil.IsSiteIdMatch((string)a);
        }

        /// <summary>
        /// Looks up an archive item by the string key c; the item returned is what
        /// GetArchiveRemark, GetArchiveMobile and GetArchiveName expect as their argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetVisitorArchive(object a, object c) => ((ModVisitorArchivesList)a).Get((string)c);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetArchiveRemark(object a) => ((ModVisitorArchivesItem)a).Remark;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetArchiveMobile(object a) => ((ModVisitorArchivesItem)a).Mobile;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetArchiveName(object a) => ((ModVisitorArchivesItem)a).Name;

        /// <summary>
        /// Removes every entry but keeps the same Dictionary instance, so other holders of that
        /// reference see it empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ClearDictionary(object a) => ((Dictionary<string, string>)a).Clear();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static DateTime GetCalibrateClockTime()
        {
            // CalibrateClockTime is a static member of AsApplication, so a value written through
            // SetCalibrateClockTime is what every later call here returns, across all chats.
            return EllaTec.Codes.Pool.AsApplication.CalibrateClockTime;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCalibrateClockTime(DateTime value)
        {
            EllaTec.Codes.Pool.AsApplication.CalibrateClockTime = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatLastAutoMsgInfo(object a, object c) => ((ModChatItem)a).LastAutoMsgInfo = (string)c;

        /// <summary>
        /// The tick value is handled as a long in both directions, so no boxing or cast is involved
        /// for it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static long GetChatVisitorFirstMsgTimeTick(object a) => ((ModChatItem)a).VisitorFirstMsgTimeTick;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatVisitorFirstMsgTimeTick(object a, long value) => ((ModChatItem)a).VisitorFirstMsgTimeTick = value;

        /// <summary>
        /// Writes FenPeiChatTimeForAutoTransferOperator, whose name differs from this method's, so
        /// search for the property name when tracing where it is read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetChatFenPeiTimeForAutoTransfer(object a, DateTime value) => ((ModChatItem)a).FenPeiChatTimeForAutoTransferOperator = value;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool HasHtmlTag(object a)
        {
            // This and the three SwtAntiInjectionUtil wrappers below only narrow the text to
            // string; all rules for detecting or converting markup live in that utility.
            return EllaTec.Codes.Common.SwtAntiInjectionUtil.HasHtmlTag((string)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ImgTagConvert(object a, bool needUrlDecode)
        {
            // needUrlDecode is forwarded unchanged alongside the text, and the converted result is
            // returned as object.
            return EllaTec.Codes.Common.SwtAntiInjectionUtil.ImgTagConvert((string)a, needUrlDecode);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object IsolateCefSensitiveWords(object a)
        {
            return EllaTec.Codes.Common.SwtAntiInjectionUtil.IsolateCefSensitiveWords((string)a);
        }

        /// <summary>
        /// Length counts UTF-16 code units, so "a" followed by one emoji outside the basic plane
        /// gives 3; a null a throws NullReferenceException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object a) => ((string)a).Length;

        /// <summary>
        /// Reads a single bool setting from ModSwtSetting, the only settings type this file casts
        /// to.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetRemindGuestMsgRobotPlaySound(object a) => ((ModSwtSetting)a).Remind_GuestMsg_Robot_PlaySound;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object TextConvert(object a, bool needUrlDecode)
        {
            // Same shape as ImgTagConvert: text and needUrlDecode go in, the converted string
            // comes back as object.
            return EllaTec.Codes.Common.SwtAntiInjectionUtil.TextConvert((string)a, needUrlDecode);
        }

        /// <summary>
        /// Returns the chat's Lkb_Swt_Sessionid as object, so callers cast it to its real type
        /// before use.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatLkbSwtSessionid(object a) => ((ModChatItem)a).Lkb_Swt_Sessionid;
    }
}
