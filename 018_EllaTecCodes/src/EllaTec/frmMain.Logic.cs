/*
 * Static helpers that read or write single settings, each through a parameter typed object that is
 * cast to the concrete model type inside the call. Most target ModSystemSettingInfo. A few target
 * ModLoginUserInfo, ModSwtSetting, the static SystemPara.IsAutoLogin flag, DaoSwtSetting or the
 * console. The class keeps no state of its own: each helper changes or reads only the instance it
 * is handed, except ApplyIsAutoLogin, which writes a static flag. Because the casts happen at run
 * time, a caller passing the wrong object gets an InvalidCastException rather than a compile
 * error. A null target passes the cast but throws NullReferenceException on the member access.
 */
using System;
using System.Runtime.CompilerServices;
using Net.HtmlUI;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Dal;

namespace EllaTec
{
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// NoInlining asks the JIT to keep each helper as its own call rather than folding its body
        /// into the caller. Every accessor below carries the same attribute. The getters return the
        /// field as stored, with no default applied and no validation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetContainerRight(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_ContainerRight;
        /// <summary>
        /// The obj argument must be a ModSystemSettingInfo or null. Any other type throws
        /// InvalidCastException before the property is read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetScrollAll(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_scroll_all;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetSeeInputting(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_see_inputting;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetCheckLeave(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_CheckLeave;
        /// <summary>
        /// The int is returned exactly as stored, with no clamping or unit conversion. A stored 0
        /// or negative value reaches the caller unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetLeaveTime(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_LeaveTime;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetCheckGoPubPool(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_CheckGoPubPool;
        /// <summary>
        /// This pairs with GetCheckGoPubPool above: the bool switch and this int are separate
        /// fields. Callers must read both to know whether the time applies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetGoPubPoolTime(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_GoPubPoolTime;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetHideAutoMsg(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_hideautomsg;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetLeaveMsgRemind(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_leavemsg_remind;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetLeaveMsgIsSound(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_leavemsg_issound;
        /// <summary>
        /// The result is a raw int code, not an enum. Callers compare it to whatever numbers the
        /// rest of the client assigns to each ordering.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChattingOrderKind(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_ChattingOrderKind;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetListColorStyle(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_ListColorStyle;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetNewchatOpenIntoTuoguanSwitch(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_Newchat_Open_Into_TuoguanSwitch;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetTuoguanRobotKnowledgeQuestionSwitch(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_tuoguanrobot_knowledgequestionswitch;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIntelligentReminderBulbVisible(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_IntelligentReminderBulbVisible;
        /// <summary>
        /// The property holds a string, since SetGuestsWaitTimeoutAutoReply casts its value to
        /// string. Here it comes back typed as object, so callers cast it back, and a null stored
        /// value stays null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGuestsWaitTimeoutAutoReply(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_GuestsWaitTimeoutAutoReply;
        /// <summary>
        /// From this getter onward, the Others_ fields are read. They live on the same
        /// ModSystemSettingInfo object as the SystemParaSetting_ fields, so one settings instance
        /// serves both groups.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetChatVisitorInfoIsOpend(object obj) => ((ModSystemSettingInfo)obj).Others_Chat_VisitorInfo_IsOpend;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetQuickReplayPositionIsRight(object obj) => ((ModSystemSettingInfo)obj).Others_QuickReplay_Position_IsRight;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetKeFuMsgPositionIsRight(object obj) => ((ModSystemSettingInfo)obj).Others_KeFuMsg_Position_IsRight;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetDefaultQuickReplayShowDetailInfo(object obj) => ((ModSystemSettingInfo)obj).Others_Default_QuickReplay_ShowDetailInfo;
        /// <summary>
        /// The value is returned as a plain int count or code. No bounds are checked here, so a
        /// caller that loops or schedules on it must handle 0 and negative values itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetAutoSyncSwtHistoryTimes(object obj) => ((ModSystemSettingInfo)obj).Others_AutoSync_SwtHistory_Times;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetFriendRules(object obj) => ((ModSystemSettingInfo)obj).Others_Friend_Rules;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetRefreshQuickReply(object obj) => ((ModSystemSettingInfo)obj).Others_Refresh_Quick_Reply;
        /// <summary>
        /// Despite the Is prefix, this returns an int rather than a bool. A caller must test it
        /// against specific numbers, not treat it as true or false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetIsDoubleClickSendQuick(object obj) => ((ModSystemSettingInfo)obj).Others_IsDoubleCickSendQuick;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsShowHuaXiang(object obj) => ((ModSystemSettingInfo)obj).Others_IsShowHuaXiang;
        /// <summary>
        /// The stored value is a string, as SetDefaultBrowser shows, but it is returned as object.
        /// A null or empty browser setting passes through without substitution.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDefaultBrowser(object obj) => ((ModSystemSettingInfo)obj).Others_DefaultBrowser;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChatWaitTimeType(object obj) => ((ModSystemSettingInfo)obj).Others_ChatWaitTimeType;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetWarnVoicePriority(object obj) => ((ModSystemSettingInfo)obj).Others_WarnVoice_Priority;
        /// <summary>
        /// This is also an int code, not a bool. The same holds for GetCloseFormType below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetIsShowChatListToolTip(object obj) => ((ModSystemSettingInfo)obj).Others_IsShowChatListToolTip;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCloseFormType(object obj) => ((ModSystemSettingInfo)obj).Others_CloseFormType;
        /// <summary>
        /// This reads a GlobalParaSetting_ field, a third group on the same settings object. The
        /// path comes back as object, and its string form is what SetCustomDataPath writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCustomDataPath(object obj) => ((ModSystemSettingInfo)obj).GlobalParaSetting_CustomEllaTecDataPath;
        /// <summary>
        /// The hot-key setting is returned as object without any cast. The caller must cast it to
        /// the property's declared type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHotKeys(object obj) => ((ModSystemSettingInfo)obj).GlobalParaSetting_HotKeys;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetShowCompleteFirstVisitTrack(object obj) => ((ModSystemSettingInfo)obj).SystemParaSetting_ShowCompleteFirstVisitTrack;
        /// <summary>
        /// Setters mirror the getters: they cast obj, then assign value directly. The stored field
        /// changes on the instance passed in, and nothing here saves it anywhere else.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHeadReminder(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_HeadReminder = value;
        /// <summary>
        /// Any int is accepted, including negative values. No mapping to a color is done here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetReminderColor(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Reminder_Color = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetQuickDefaultOpen(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Quick_DefaultOpen = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetQuickShowTree(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Quick_ShowTree = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFastAccept(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Fast_Accept = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoChatShowTip(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Auto_Chat_ShowTip = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoCannShowTip(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Auto_Cann_ShowTip = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoTalkInfoShowTip(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Auto_TalkInfo_ShowTip = value;
        /// <summary>
        /// The bool is assigned as given. Nothing in this helper starts or cancels a download.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoDownloadUpdatePack(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_autoDownloadUpdatePack = value;
        /// <summary>
        /// Unlike the other helpers, this takes the bool directly and sets the client-wide flag
        /// SystemPara.IsAutoLogin instead of a model object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ApplyIsAutoLogin(bool obj) => EllaTec.Codes.Pool.SystemPara.IsAutoLogin = obj;
        /// <summary>
        /// This accessor expects a ModLoginUserInfo, not the settings object. Passing a
        /// ModSystemSettingInfo here throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountUserID(object obj) => ((ModLoginUserInfo)obj).AccountUserID;
        /// <summary>
        /// This writes IsAutoLogin on a ModSwtSetting instance. That is separate from the static
        /// SystemPara.IsAutoLogin set by ApplyIsAutoLogin, so changing one leaves the other as it
        /// was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSwtIsAutoLogin(object obj, bool value) => ((ModSwtSetting)obj).IsAutoLogin = value;
        /// <summary>
        /// This reads back the same ModSwtSetting.IsAutoLogin property that SetSwtIsAutoLogin
        /// writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetSwtIsAutoLogin(object obj) => ((ModSwtSetting)obj).IsAutoLogin;
        /// <summary>
        /// The obj argument is cast to string, not to a model type, and passed with the flag to
        /// DaoSwtSetting.SavaAutoLoginForSetting. A non-string argument throws InvalidCastException
        /// before that call is reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveAutoLoginForSetting(object obj, bool isAutoLogin) => DaoSwtSetting.SavaAutoLoginForSetting((string)obj, isAutoLogin);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoDelEndedChat(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Auto_Del_EndedChat = value;
        /// <summary>
        /// The timeout is stored as given, with no minimum enforced. A value of 0 is accepted like
        /// any other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTransferTimeout(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Transfer_Timeout = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDoubleClickAction(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Double_Click_Action = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBlinkKind(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Blinkkind = value;
        /// <summary>
        /// The M and K variants below are separate int fields, set independently. Callers setting a
        /// mouse/key pair must call both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMouseCaptureM(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Mousecapture_m = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMouseCaptureK(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Mousecapture_k = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMouseFChatM(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Mousefchat_m = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMouseFChatK(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Mousefchat_k = value;
        /// <summary>
        /// The int is assigned without range checks, so a negative or zero timeout is stored as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetConnectionTimeout(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_ConnectionTimeout = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUseProxy(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_UseProxy = value;
        /// <summary>
        /// The value is cast to string. A null is stored as null, while a non-string object throws
        /// InvalidCastException. The other proxy string setters below behave the same way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProxyAddress(object obj, object value) => ((ModSystemSettingInfo)obj).SystemParaSetting_cProxyAddress = (string)value;
        /// <summary>
        /// The port is stored as any int. Values outside the TCP port range 0 to 65535 are not
        /// rejected here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProxyPort(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_cProxyPort = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProxyUsername(object obj, object value) => ((ModSystemSettingInfo)obj).SystemParaSetting_cProxyUsername = (string)value;
        /// <summary>
        /// The password is written into the settings object as the string given. This helper
        /// applies no encoding or transformation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProxyPassword(object obj, object value) => ((ModSystemSettingInfo)obj).SystemParaSetting_cProxyPassword = (string)value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetProxyDomain(object obj, object value) => ((ModSystemSettingInfo)obj).SystemParaSetting_cProxyDomain = (string)value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoDownHistory(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_autodownhistory = value;
        /// <summary>
        /// This is the write side of GetContainerRight. The getter/setter pairs that follow share a
        /// field, so a value set here is what the matching getter reads from the same instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetContainerRight(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_ContainerRight = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetScrollAll(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_scroll_all = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSeeInputting(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_see_inputting = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCheckLeave(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_CheckLeave = value;
        /// <summary>
        /// This pairs with SetCheckLeave: the switch and the time are distinct fields. Setting one
        /// does not change the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLeaveTime(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_LeaveTime = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCheckGoPubPool(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_CheckGoPubPool = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGoPubPoolTime(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_GoPubPoolTime = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHideAutoMsg(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_hideautomsg = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLeaveMsgRemind(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_leavemsg_remind = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLeaveMsgIsSound(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_leavemsg_issound = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChattingOrderKind(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_ChattingOrderKind = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetListColorStyle(object obj, int value) => ((ModSystemSettingInfo)obj).SystemParaSetting_ListColorStyle = value;
        /// <summary>
        /// This field differs from the one SetNewChatIntoTuoGuan writes below. The two are separate
        /// properties despite the similar names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewchatOpenIntoTuoguanSwitch(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_Newchat_Open_Into_TuoguanSwitch = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIntelligentReminderBulbVisible(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_IntelligentReminderBulbVisible = value;
        /// <summary>
        /// This writes SystemParaSetting_NewCHat_InTo_TuoGuan, not
        /// SystemParaSetting_Newchat_Open_Into_TuoguanSwitch. No getter here reads this field.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewChatIntoTuoGuan(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_NewCHat_InTo_TuoGuan = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTuoguanRobotKnowledgeQuestionSwitch(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_tuoguanrobot_knowledgequestionswitch = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsShowChatDetail(object obj, bool value) => ((ModSystemSettingInfo)obj).SystemParaSetting_IsShowChatDetail = value;
        /// <summary>
        /// The value is cast to string before assignment. GetGuestsWaitTimeoutAutoReply returns it
        /// again as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetGuestsWaitTimeoutAutoReply(object obj, object value) => ((ModSystemSettingInfo)obj).SystemParaSetting_GuestsWaitTimeoutAutoReply = (string)value;
        /// <summary>
        /// The argument is cast to string before Console.WriteLine(string) is called. A null prints
        /// an empty line, but any non-string object throws InvalidCastException instead of being
        /// converted with ToString.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteConsoleLine(object obj) => Console.WriteLine((string)obj);
        /// <summary>
        /// The Others_ setters write the same settings instance the Others_ getters read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatVisitorInfoIsOpend(object obj, bool value) => ((ModSystemSettingInfo)obj).Others_Chat_VisitorInfo_IsOpend = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetQuickReplayPositionIsRight(object obj, bool value) => ((ModSystemSettingInfo)obj).Others_QuickReplay_Position_IsRight = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetKeFuMsgPositionIsRight(object obj, bool value) => ((ModSystemSettingInfo)obj).Others_KeFuMsg_Position_IsRight = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDefaultQuickReplayShowDetailInfo(object obj, bool value) => ((ModSystemSettingInfo)obj).Others_Default_QuickReplay_ShowDetailInfo = value;
        /// <summary>
        /// The int is stored unchanged. GetAutoSyncSwtHistoryTimes returns it as written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoSyncSwtHistoryTimes(object obj, int value) => ((ModSystemSettingInfo)obj).Others_AutoSync_SwtHistory_Times = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatWaitTimeType(object obj, int value) => ((ModSystemSettingInfo)obj).Others_ChatWaitTimeType = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFriendRules(object obj, int value) => ((ModSystemSettingInfo)obj).Others_Friend_Rules = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRefreshQuickReply(object obj, int value) => ((ModSystemSettingInfo)obj).Others_Refresh_Quick_Reply = value;
        /// <summary>
        /// The int field is written as given. GetIsDoubleClickSendQuick returns it, so callers use
        /// the same number codes on both sides.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsDoubleClickSendQuick(object obj, int value) => ((ModSystemSettingInfo)obj).Others_IsDoubleCickSendQuick = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsShowHuaXiang(object obj, bool value) => ((ModSystemSettingInfo)obj).Others_IsShowHuaXiang = value;
        /// <summary>
        /// The string cast means only a string or null may be passed. The getter returns the value
        /// as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDefaultBrowser(object obj, object value) => ((ModSystemSettingInfo)obj).Others_DefaultBrowser = (string)value;
        /// <summary>
        /// This writes the GlobalParaSetting_ path field read by GetCustomDataPath. No directory
        /// check or normalization is done here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCustomDataPath(object obj, object value) => ((ModSystemSettingInfo)obj).GlobalParaSetting_CustomEllaTecDataPath = (string)value;
        /// <summary>
        /// This is the write side of GetWarnVoicePriority. The priority is stored as any int,
        /// without validation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetWarnVoicePriority(object obj, int value) => ((ModSystemSettingInfo)obj).Others_WarnVoice_Priority = value;
    }
}
