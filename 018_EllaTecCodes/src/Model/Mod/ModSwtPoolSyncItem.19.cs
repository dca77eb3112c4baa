/*
 * Gives other code static, loosely typed entry points into the chat, visitor, robot-script,
 * promotion-info and settings models, and into several utility classes. Most methods take their
 * inputs as object and cast each one to the concrete type the target expects. Each then reads a
 * property, assigns a property or forwards the call. Reference results come back typed as object,
 * so the caller must cast them back. The class holds no state of its own: every effect lands on
 * the objects passed in or inside the called utility. Every method carries NoInlining, so each
 * stays a separate call frame instead of being merged into its callers. A wrong runtime type
 * raises InvalidCastException at the cast, before the target is touched.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi.VELNENO;
using EllaTec.Codes.DingZhi.GARRIREN;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common.SwtBusiness;
using EllaTec.Codes.DingZhi.ZENNETEC;
using EllaTec.Codes.Queues;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.ShenMaTG;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 用于同步二级缓存
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// Removes HTML tags through BelnoRix. The string result comes back typed as object, so
        /// callers cast it to string before use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RemoveHtmlTag(object text)
        {
            // A null argument passes through the cast as null. A non-string argument throws
            // InvalidCastException here.
            return BelnoRix.RemoveHtmlTag((string)text);
        }

        /// <summary>
        /// Reports whether the text holds a phone number, as StringUtil decides. The bool is
        /// returned directly, not boxed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsContainsPhone(object text)
        {
            return EllaTec.Codes.Common.StringUtil.IsContainsPhone((string)text);
        }

        /// <summary>
        /// Companion to IsContainsPhone that delegates to the StringUtil robot-letters check
        /// instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsContainsRobotLettersPhone(object text)
        {
            return EllaTec.Codes.Common.StringUtil.IsContainsRobotLettersPhone((string)text);
        }

        /// <summary>
        /// Forwards to the chat's VisirorLeavingPhone with pool site, kind, session id, visitor id
        /// and time, in that positional order. The int and the DateTime pass through without a
        /// cast, so only the object arguments can fail on type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void VisitorLeavingPhone(object chat, object poolSite, int kind, object sessionId, object visitorId, DateTime time) => ((ModChatItem)chat).VisirorLeavingPhone((ModSwtPoolSyncItem)poolSite, kind, (string)sessionId, (string)visitorId, time);

        /// <summary>
        /// Assigns the flag directly on the chat instance, so every holder of that same chat
        /// reference sees the new value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsLeavingPhoneTurely(object chat, bool value) => ((ModChatItem)chat).IsLeavingPhoneTurely = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsNeedVisitorMsg(object huaShu, bool value) => ((ModRobotHuaShuItem)huaShu).IsNeedVisitorMsg = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsTuoGuanRobot(object chat) => ((ModChatItem)chat).IsTuoGuanRobot;

        /// <summary>
        /// SetIsCanAutoTuoGuanRobot and SetHuaShuState further down both write to the same
        /// ModRobotHuaShuItem passed in. The order of the two calls does not matter, because they
        /// touch different properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsCanAutoTuoGuanRobot(object huaShu, bool value) => ((ModRobotHuaShuItem)huaShu).IsCanAutoTuoGuanRobot = value;

        /// <summary>
        /// DateTime is a value type, so the chat keeps its own copy and later changes to the
        /// caller's variable do not reach it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLastTuoGuanRobotShiftTime(object chat, DateTime value) => ((ModChatItem)chat).LastTuoGuanRobotShiftTime = value;

        /// <summary>
        /// Empties the follow-up question list in place, so every holder of this list reference
        /// sees it empty afterwards. An already empty list stays as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearFollowUpQuestions(object list) => ((List<ModRobotHuaShu_Answer_FollowUpQuestion>)list).Clear();

        /// <summary>
        /// Delegates to the chat's own IsChatWithMe, so the rule that decides the answer sits on
        /// ModChatItem, not here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsChatWithMe(object chat) => ((ModChatItem)chat).IsChatWithMe();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHuaShuState(object huaShu, EllaTec.Codes.Model.Enum.HuaShuStateEnum value) => ((ModRobotHuaShuItem)huaShu).HuaShuState = value;

        /// <summary>
        /// Reads the lowercase isstopspeechkeys member from the robot settings object and returns
        /// it as a plain bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsStopSpeechKeys(object settings) => ((ModSwtRobotSettingsInfo)settings).isstopspeechkeys;

        /// <summary>
        /// Returns the list's Count. An empty list gives 0, and a null reference throws
        /// NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringListCount(object list) => ((List<string>)list).Count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsVELNENOSiteMatch(object siteId)
        {
            // The site id is cast to string and passed to VELNENOBusinessUtil unchanged. The bool
            // it returns is the whole answer.
            return EllaTec.Codes.DingZhi.VELNENO.VELNENOBusinessUtil.IsSiteMatch((string)siteId);
        }

        /// <summary>
        /// Returns the chat's RobotAutoReply as object. ResetRobotAutoReplyMsgList accepts that
        /// value back and casts it to ModRobotAutoReply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRobotAutoReply(object chat) => ((ModChatItem)chat).RobotAutoReply;

        /// <summary>
        /// Calls ResetMsgList on the auto-reply object. Because the object is reached through the
        /// chat, the chat's view of it changes as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetRobotAutoReplyMsgList(object autoReply) => ((ModRobotAutoReply)autoReply).ResetMsgList();

        /// <summary>
        /// Promotion source types come back as their own enum types for each info class here, so
        /// callers compare them without any cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.EnumBdtgSourceType GetBaiDuTuiGuangSourceType(object info) => ((ModBaiDuTuiGuangInfo)info).SourceType;

        /// <summary>
        /// Read-only probe. GetStopRobotAutoMsgFlag and SetStopRobotAutoMsgFlag read and write a
        /// separate stop flag on the same chat.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsHasSWTSettingAutoMsgFlag(object chat) => ((ModChatItem)chat).IsHasSWTSettingAutoMsgFlag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetStopRobotAutoMsgFlag(object chat) => ((ModChatItem)chat).StopRobotAutoMsgFlag;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetStopRobotAutoMsgFlag(object chat, bool value) => ((ModChatItem)chat).StopRobotAutoMsgFlag = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckIsBaiduZhiNengTiRobot(object chat)
        {
            // Passes the chat to DaoBdtgServer and returns its verdict unchanged.
            return EllaTec.Codes.Dal.DaoBdtgServer.CheckIsBaiduZhiNengTiRobot((ModChatItem)chat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SetCurrentQuDaoSidVisitorMsgCountInfoData(object chat)
        {
            // Although it takes only the chat, it returns the bool that
            // PublicClass.SetCurrentQuDaoSidVisitorMsgCountInfoData yields, so callers can branch
            // on it.
            return EllaTec.Codes.Common.SwtBusiness.PublicClass.SetCurrentQuDaoSidVisitorMsgCountInfoData((ModChatItem)chat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.EnumSoGouTG.EnumSoGouTGSourceType GetSoGouTGSourceType(object info) => ((ModSoGouTGInfo)info).SourceType;

        /// <summary>
        /// Returns the stored sid as object. If the info object is of the wrong type, the cast
        /// throws before any read happens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouZNZXSGSid(object info) => ((ModSoGouTGInfo)info).SoGouZNZXSGSid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.EnumShenMaTG.EnumShenMaTGSourceType GetShenMaTGSourceType(object info) => ((ModShenMaTGInfo)info).SourceType;

        /// <summary>
        /// The SetShenMaStopMsg setters each fill one ShenMaTGStopRobotAutoMsg field: siteid,
        /// visitorid, sessionid, alisid, aliuid, stopautomsgtype and loginname. Fields not set keep
        /// whatever the message already held.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaStopMsgSiteId(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGStopRobotAutoMsg)msg).siteid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaStopMsgVisitorId(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGStopRobotAutoMsg)msg).visitorid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaStopMsgSessionId(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGStopRobotAutoMsg)msg).sessionid = (string)value;

        /// <summary>
        /// Returned as object. Passing it to a ShenMa setter works only if the runtime value is a
        /// string or null, because those setters cast their value to string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetShenMaZNZXSGSid(object info) => ((ModShenMaTGInfo)info).ShenMaZNZXSGSid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaStopMsgAliSid(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGStopRobotAutoMsg)msg).alisid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetShenMaZNZXSGUid(object info) => ((ModShenMaTGInfo)info).ShenMaZNZXSGUid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaStopMsgAliUid(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGStopRobotAutoMsg)msg).aliuid = (string)value;

        /// <summary>
        /// The value is cast to string, so stopautomsgtype is stored as text rather than as an
        /// enum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaStopMsgStopAutoMsgType(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGStopRobotAutoMsg)msg).stopautomsgtype = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaStopMsgLoginName(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGStopRobotAutoMsg)msg).loginname = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.EnumTencentTG.EnumTencentTGSourceType GetTencentTGSourceType(object info) => ((ModTencentTGInfo)info).SourceType;

        /// <summary>
        /// Looks up an entry in ModSwtPoolSyncList by two strings, passed in this order, and
        /// returns whatever Get yields, typed as object. Swapping first and second changes the
        /// lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPoolSyncItem(object list, object first, object second) => ((ModSwtPoolSyncList)list).Get((string)first, (string)second);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTencentZNZXSGUid(object info) => ((ModTencentTGInfo)info).TencentZNZXSGUid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTencentZNZXSGSid(object info) => ((ModTencentTGInfo)info).TencentZNZXSGSid;

        /// <summary>
        /// Forwards the pool site and five strings to DaoTencentAdvert by position. The names arg1
        /// to arg5 carry no meaning here, so the argument order must match that method's
        /// parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SendStopRobotAutoMsgForTXAdvertTGZNZX(object poolSite, object arg1, object arg2, object arg3, object arg4, object arg5)
        {
            return EllaTec.Codes.Dal.DaoTencentAdvert.SendStopRobotAutoMsgForTXAdvertTGZNZX((ModSwtPoolSyncItem)poolSite, (string)arg1, (string)arg2, (string)arg3, (string)arg4, (string)arg5);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.EnumBilibiliTG.EnumBilibiliTGSourceType GetBilibiliTGSourceType(object info) => ((ModBilibiliTGInfo)info).SourceType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBilibiliZNZXSGUid(object info) => ((ModBilibiliTGInfo)info).BilibiliZNZXSGUid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBilibiliZNZXSGSid(object info) => ((ModBilibiliTGInfo)info).BilibiliZNZXSGSid;

        /// <summary>
        /// Returns the 360 info source type as its enum. Is360TGVisitor_360Chat below works from
        /// the chat instead of the info object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EllaTec.Codes.Model.Enum.Enum360TG.Enum360TGSourceType Get360TGSourceType(object info) => ((Mod360TGInfo)info).SourceType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool Is360TGVisitor_360Chat(object chat)
        {
            // Delegates to TG360Manager with the chat and passes the bool straight through.
            return EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360Chat((ModChatItem)chat);
        }

        /// <summary>
        /// RobotState is read as an int from the chat and returned as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetRobotState(object chat) => ((ModChatItem)chat).RobotState;

        /// <summary>
        /// Casts the queue and the request to their concrete types, then enqueues through
        /// AddDelayRequest. The queue object is shared with every other holder of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddZENNETECDelayRequest(object queue, object request) => ((EllaTec.Codes.DingZhi.ZENNETEC.ZENNETECDelayRequestQueue)queue).AddDelayRequest((EllaTec.Codes.Queues.HttpRequestItem)request);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsJALVONEXSiteMatch(object siteId)
        {
            return EllaTec.Codes.DingZhi.JALVONEXBusinessUtil.IsSiteMatch((string)siteId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool JALVONEXParsingGuestMessages(object poolSite, object chat, object text)
        {
            // Hands the site, the chat and the raw visitor text to
            // JALVONEXBusinessUtil.ParsingGuestMessages and returns its bool.
            return EllaTec.Codes.DingZhi.JALVONEXBusinessUtil.ParsingGuestMessages((ModSwtPoolSyncItem)poolSite, (ModChatItem)chat, (string)text);
        }

        /// <summary>
        /// Builds the archives JSON for the given pool site. The result is typed object, so the
        /// caller casts it to the type GetJson actually returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorArchivesJson(object archives, object poolSite) => ((ModVisitorArchivesItem)archives).GetJson((ModSwtPoolSyncItem)poolSite);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTencentLeadsInfo(object info) => ((ModTencentTGInfo)info).LeadsInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TokenFromObject(object value)
        {
            // Converts any value to a Json.NET JToken using the default serializer. The token
            // comes back typed as object, so callers cast it to JToken or a subclass.
            return Newtonsoft.Json.Linq.JToken.FromObject(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsGARRIRENSiteMatch(object siteId)
        {
            return EllaTec.Codes.DingZhi.GARRIREN.GARRIRENBusinessUtil.IsSiteMatch((string)siteId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLastAutoMsgInfo(object chat) => ((ModChatItem)chat).LastAutoMsgInfo;

        /// <summary>
        /// Reads the chat's Operators. SetOperators further down writes the same property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOperators(object chat) => ((ModChatItem)chat).Operators;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGou_P(object info) => ((ModSoGouTGInfo)info).SoGou_P;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGou_VID(object info) => ((ModSoGouTGInfo)info).SoGou_VID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGou_XRKID(object info) => ((ModSoGouTGInfo)info).SoGou_XRKID;

        /// <summary>
        /// The SetShenMaMsg setters do for ShenMaTGMsg what the stop-message setters do for the
        /// stop message: one field per call. They cover siteid, loginname, visitorid, sessionid,
        /// aliuid, alisid, msgtype, msgkind, swtmsgid and content.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaMsgSiteId(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg)msg).siteid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaMsgLoginName(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg)msg).loginname = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaMsgVisitorId(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg)msg).visitorid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaMsgSessionId(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg)msg).sessionid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaMsgAliUid(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg)msg).aliuid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaMsgAliSid(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg)msg).alisid = (string)value;

        /// <summary>
        /// msgtype and msgkind are both stored as strings, so a numeric code must be turned into
        /// text by the caller before it is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaMsgMsgType(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg)msg).msgtype = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaMsgMsgKind(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg)msg).msgkind = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaMsgSwtMsgId(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg)msg).swtmsgid = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaMsgContent(object msg, object value) => ((EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg)msg).content = (string)value;

        /// <summary>
        /// Calls SetMsgRead on the whole message list object rather than on a single message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatMsgRead(object msgList) => ((ModChatMsgList)msgList).SetMsgRead();

        /// <summary>
        /// The DateTime is a value and needs no cast. The text formatted by BelnoRix returns typed
        /// as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToDateTimeFormat_HMS_String(DateTime dateTime)
        {
            return BelnoRix.ToDateTimeFormat_HMS_String(dateTime);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatMsgIsTuoGuanHuifu(object msgList) => ((ModChatMsgList)msgList).SetIsTuoGuanHuifu();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime ParseDateTime(object text)
        {
            // DateTime.Parse uses the current culture. Null throws ArgumentNullException and
            // unreadable text throws FormatException, so callers must pass text this culture
            // accepts.
            return DateTime.Parse((string)text);
        }

        /// <summary>
        /// Targets the message with the given id in the list. isrobot passes through as a plain
        /// bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatMsgIsRobot(object msgList, object msgId, bool isrobot) => ((ModChatMsgList)msgList).SetIsRobot((string)msgId, isrobot);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLoginServerKinds(object loginResult) => ((ModSwtPoolLoginResult)loginResult).ServerKinds;

        /// <summary>
        /// GetChatServerKind and SetChatServerKind read and write the same ServerKind. The setter
        /// casts to string, so a non-string value throws before anything is assigned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatServerKind(object chat) => ((ModChatItem)chat).ServerKind;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatServerKind(object chat, object value) => ((ModChatItem)chat).ServerKind = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFenPeiChatTimeForAutoTransferTuoGuan(object chat, DateTime value) => ((ModChatItem)chat).FenPeiChatTimeForAutoTransferTuoGuan = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsChangeOperator(object chat, bool value) => ((ModChatItem)chat).IsChangeOperator = value;

        /// <summary>
        /// SetOperator and SetOperators write two separate properties. Updating one leaves the
        /// other as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOperator(object chat, object value) => ((ModChatItem)chat).Operator = (string)value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOperators(object chat, object value) => ((ModChatItem)chat).Operators = (string)value;

        /// <summary>
        /// Forwards three strings and a time to ModChatList.UpdateOperator by position. arg1 to
        /// arg3 must follow that method's parameter order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateChatListOperator(object chatList, object arg1, object arg2, object arg3, DateTime newtime) => ((ModChatList)chatList).UpdateOperator((string)arg1, (string)arg2, (string)arg3, newtime);

        /// <summary>
        /// Clears notice messages by session id and notice type. The extra string arg is passed
        /// unchanged as the third argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearNoticeMsgBySessionIDAndType(object noticeList, object sessionId, EllaTec.Codes.Model.Enum.EnumSwtNoticeMsgType noticemsgtype, object arg) => ((ModSwtNoticeMsgList)noticeList).ClearBySessionIDAndNoticeMsgType((string)sessionId, noticemsgtype, (string)arg);

        /// <summary>
        /// The ModByteDanceTGInfo getters from here to GetByteDanceSID each return one property as
        /// object. None of them change the info object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceCurrentVisitorRecvCSID(object info) => ((ModByteDanceTGInfo)info).CurrentVisitorRecvCSID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceCurrentVisitorRecvCSNickName(object info) => ((ModByteDanceTGInfo)info).CurrentVisitorRecvCSNickName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceCurrentVisitorRecvCSAvatarUrl(object info) => ((ModByteDanceTGInfo)info).CurrentVisitorRecvCSAvatarUrl;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceCID(object info) => ((ModByteDanceTGInfo)info).ByteDanceCID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetByteDanceSID(object info) => ((ModByteDanceTGInfo)info).ByteDanceSID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPELDETRAVisitor(object chat)
        {
            // Delegates to PeldetraManager with the chat and returns its bool.
            return EllaTec.Codes.Common.PeldetraManager.IsPELDETRAVisitor((ModChatItem)chat);
        }

        /// <summary>
        /// Reads one of two new-chat switches on ModSystemSettingInfo.
        /// GetNewChatOpenIntoTuoGuanSwitch reads the other, and the two are independent properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewChatIntoTuoGuan(object settings) => ((ModSystemSettingInfo)settings).SystemParaSetting_NewCHat_InTo_TuoGuan;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewChatOpenIntoTuoGuanSwitch(object settings) => ((ModSystemSettingInfo)settings).SystemParaSetting_Newchat_Open_Into_TuoguanSwitch;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsChatStartWithVisitorMessage(object chat) => ((ModChatItem)chat).IsChatStartWithVisitorMessage;

        /// <summary>
        /// Writes IsTuoGuanRobot, the same property GetIsTuoGuanRobot reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsTuoGuanRobot(object chat, bool value) => ((ModChatItem)chat).IsTuoGuanRobot = value;

        /// <summary>
        /// GetVisiteCounts and SetVisiteCounts read and write the same int, so an increment takes a
        /// get and then a set. For example, 3 is read and 4 is written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetVisiteCounts(object visitor) => ((ModSwtVisitorInfo)visitor).VisiteCounts;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisiteCounts(object visitor, int value) => ((ModSwtVisitorInfo)visitor).VisiteCounts = value;

        /// <summary>
        /// This reads IPFrom1 on the visitor, which is separate from the IPFrom1 that
        /// GetIPItemIPFrom1 reads on an IP library item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVisitorIPFrom1(object visitor) => ((ModSwtVisitorInfo)visitor).IPFrom1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CheckLngKey(object key)
        {
            // Runs the key through LanguageUtil.CheckLngKey and returns the result as object. It
            // can serve as the lng argument of GetIPItemByIPAndLng only if it is a string at
            // runtime.
            return EllaTec.Codes.Common.LanguageUtil.CheckLngKey((string)key);
        }

        /// <summary>
        /// Looks up an IP item by IP text and language key. The object result can be passed to
        /// GetIPItemID, GetIPItemIPFrom1 and GetIPItemIPFrom2, which each cast it back to
        /// ModSwtIPItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetIPItemByIPAndLng(object ipList, object ip, object lng) => ((ModSwtIPList)ipList).GetIPItemByIPAndLng((string)ip, (string)lng);

        /// <summary>
        /// Reads ID as an int. A null item throws NullReferenceException here rather than returning
        /// 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetIPItemID(object ipItem) => ((ModSwtIPItem)ipItem).ID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetIPItemIPFrom1(object ipItem) => ((ModSwtIPItem)ipItem).IPFrom1;

        /// <summary>
        /// IPFrom2 is read on its own, without touching IPFrom1. Neither getter changes the item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetIPItemIPFrom2(object ipItem) => ((ModSwtIPItem)ipItem).IPFrom2;
    }
}
