// ImportFromDLL (SendMessage/FindWindow/SetForegroundWindow and COPYDATASTRUCT) stands in part 004 (CymeRia, referenced).
using ImportFromDLL = CymeRia.Code.ImportFromDLL;
using EllaTec.Codes.Common;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Dal;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Data.SQLite;
using Dapper;
using Net.HtmlUI;
using EllaTec.Codes.Model.Mod;
using System.Threading.Tasks;
using EllaTec.Codes.JsonEntity.SecurityProtection;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {
        /// <summary>
        /// Thin static adapters let callers that hold only untyped object references reach app,
        /// chat, visitor, settings, logging, form and task members. Each method casts its object
        /// arguments to one concrete type and makes a single call or property access. It returns
        /// the result boxed as object unless the return type is bool, int, IntPtr or an enum. No
        /// wrapper keeps state or checks input, so a wrong runtime type throws InvalidCastException
        /// at the cast, a null instance target throws NullReferenceException, and a null string
        /// passes its cast unchanged. NoInlining keeps every wrapper a separate call that the JIT
        /// does not fold into its caller, and this first one deletes the app config file through
        /// AppConfigClass.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void DeleteAppConfig() => AppConfigClass.DeleteAppConfigFile();
        /// <summary>
        /// The only work here is the cast to ModSwtPoolSyncItem; state goes through unchanged and
        /// the bool comes straight from DaoSwtServer, so a non-sync-item argument fails before any
        /// server call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool SetOperatorState(object syncItem, int state) { return DaoSwtServer.SetOperatorState((ModSwtPoolSyncItem)syncItem, state); }
        /// <summary>
        /// Both script and argument must be strings or null; any other type throws at the cast, and
        /// a non-frmMain form throws before any JavaScript is queued.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void ExecuteMainFormJavascript(object mainForm, object script, object argument) => ((frmMain)mainForm).ExecuteJavascript((string)(script), (string)(argument));
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void RestartAsApplication() => AsApplication.Restart();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void ExitAsApplication() => AsApplication.Exit();
        /// <summary>
        /// Stores any int in LoginStatus with no range check; which values are meaningful is
        /// decided by the code that reads the property.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetLoginStatus(object userInfo, int value) => ((ModLoginUserInfo)userInfo).LoginStatus = value;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetMainFormTrayMenuState(object mainForm, int state) => ((frmMain)mainForm).SetTrayMenuCurrentState(state);
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetMainFormTrayIcon(object mainForm) => ((frmMain)mainForm).SetTrayIcon();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool StringIsNotEmpty(object getusername) { return ((string)getusername).IsNotEmpty(); }
        /// <summary>
        /// The path comes back boxed as object, so a caller that passes it on to SaveBase64Image
        /// relies on that wrapper's cast back to string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetTempImagePath(object fileName) { return SwtLRDataPathHelper.GetTempImagePath((string)(fileName)); }
        /// <summary>
        /// Both arguments are cast to string, so p is the target path and base64Str the encoded
        /// image text; decoding and writing happen inside ImageUtil.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SaveBase64Image(object p, object base64Str) { ImageUtil.SaveBase64Image((string)(p), (string)(base64Str)); }
        /// <summary>
        /// Environment.OSVersion is returned boxed as an OperatingSystem instance;
        /// GetOSVersionString below expects exactly that object to read its VersionString.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetEnvironmentOSVersion() { return Environment.OSVersion; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetOSVersionString(object operatingSystem) => ((OperatingSystem)(operatingSystem)).VersionString;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetSyncItemLng(object syncItem) => ((ModSwtPoolSyncItem)(syncItem)).Lng;
        /// <summary>
        /// oldchatid and senderid are both object, so swapping them still compiles; they reach
        /// DaoSwtServer.OperatoToOperatoChat in this order only.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool OperatorToOperatorChat(object syncItem, object oldchatid, object senderid) { return DaoSwtServer.OperatoToOperatoChat((ModSwtPoolSyncItem)(syncItem), (string)(oldchatid), (string)(senderid)); }
        /// <summary>
        /// Returns the DAO result as object; GetNoticeReceiveOperator below casts its input to
        /// ModServiceCenterNoticeInfoItem, so it only accepts an item of that type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetServiceCenterNotice(object syncItem, object receiveoperator) { return DaoServiceCenter.GetModServiceCenterNotice((ModSwtPoolSyncItem)(syncItem), (string)(receiveoperator)); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetNoticeReceiveOperator(object noticeItem) => ((ModServiceCenterNoticeInfoItem)(noticeItem)).ReceiveOperator;
        /// <summary>
        /// mainSplitArr must be a string[], and options decides whether empty pieces survive:
        /// splitting "a||b" on "|" gives a, empty, b with None but only a and b with
        /// RemoveEmptyEntries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object SplitString(object contentemojiunicode, object mainSplitArr, StringSplitOptions options) => ((string)(contentemojiunicode)).Split((string[])(mainSplitArr), options);
        /// <summary>
        /// The cast is to List&lt;string&gt; exactly, so an array or another IList implementation
        /// throws InvalidCastException instead of returning a count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static int GetStringListCount(object list) => ((List<string>)(list)).Count;
        /// <summary>
        /// BeginTime and ExpirationTime are set by separate calls, and nothing here checks that the
        /// expiration falls after the begin time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetVisitorBeginTime(object visitor, DateTime value) => ((MaliciousVisitor)visitor).BeginTime = value;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetVisitorExpirationTime(object visitor, DateTime value) => ((MaliciousVisitor)visitor).ExpirationTime = value;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetVisitorBlockReason(object visitor, object reason) => ((MaliciousVisitor)(visitor)).BlockReason = (string)(reason);
        /// <summary>
        /// Paired with the getter below; the flag lives on the ModChatItem itself, so every holder
        /// of the same chat item sees the change.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetChatSecurityProtectionBlocked(object chatItem, bool value) => ((ModChatItem)(chatItem)).SecurityProtectionBlocked = value;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool GetChatSecurityProtectionBlocked(object chatItem) => ((ModChatItem)(chatItem)).SecurityProtectionBlocked;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetVisitorBlockReason(object visitor) => ((MaliciousVisitor)(visitor)).BlockReason;
        /// <summary>
        /// arg0 is the composite format and arg1..arg3 fill {0}..{2}; a placeholder beyond {2}
        /// throws FormatException, and a null argument formats as empty text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object FormatString(object arg0, object arg1, object arg2, object arg3) { return string.Format((string)(arg0), arg1, arg2, arg3); }
        /// <summary>
        /// The four object arguments must be strings or null, while mainHandle and handleSub are
        /// typed and pass through unchanged to DaoLogServer.AddLog.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void AddServerLog(object account, object visitorId, EnumMainHandle mainHandle, PribeVan handleSub, object recvid, object content)
        { DaoLogServer.AddLog((string)(account), (string)(visitorId), mainHandle, handleSub, (string)(recvid), (string)(content)); }
        /// <summary>
        /// Overload for two values: FormatString("{0}-{1}", "a", 1) casts "{0}-{1}" to the format
        /// and returns "a-1" boxed as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object FormatString(object arg0, object arg1, object arg2) { return string.Format((string)(arg0), arg1, arg2); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetSyncItemLeftTipJson(object syncItem) => ((ModSwtPoolSyncItem)(syncItem)).GetLeftTipJson();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetChatLeftTipJson(object chatItem) => ((ModChatItem)(chatItem)).GetJsonForSwtLeftTipChat();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static int GetSystemTrackTotalCount() { return SystemPara.TrackTotalCount; }
        /// <summary>
        /// Expression.Not gives a logical not for a bool operand and a bitwise complement for an
        /// integral one; it throws InvalidOperationException when the operand type defines neither.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object ExpressionNot(object exp) { return System.Linq.Expressions.Expression.Not((System.Linq.Expressions.Expression)(exp)); }
        /// <summary>
        /// RuntimeHelpers.InitializeArray copies the static data behind fieldHandle into values;
        /// the array's element type and length must match that data block or the runtime throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void InitializeArrayData(object values, RuntimeFieldHandle fieldHandle) { System.Runtime.CompilerServices.RuntimeHelpers.InitializeArray((Array)(values), fieldHandle); }
        /// <summary>
        /// This and the next five getters read one int setting each, for the visitor and operator
        /// side of the JiJia, JiaoHao and YiBan history chat types.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static int GetHistoryChatTypeJiJiaVisitor(object setting) => ((ModSwtSetting)(setting)).HistoryChatType_JiJiaVisitor;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static int GetHistoryChatTypeJiJiaOperator(object setting) => ((ModSwtSetting)(setting)).HistoryChatType_JiJiaOperator;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static int GetHistoryChatTypeJiaoHaoVisitor(object setting) => ((ModSwtSetting)(setting)).HistoryChatType_JiaoHaoVisitor;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static int GetHistoryChatTypeJiaoHaoOperator(object setting) => ((ModSwtSetting)(setting)).HistoryChatType_JiaoHaoOperator;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static int GetHistoryChatTypeYiBanVisitor(object setting) => ((ModSwtSetting)(setting)).HistoryChatType_YiBanVisitor;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static int GetHistoryChatTypeYiBanOperator(object setting) => ((ModSwtSetting)(setting)).HistoryChatType_YiBanOperator;
        /// <summary>
        /// Single-value overload, where the format may only use {0}; the three FormatString
        /// overloads are told apart purely by argument count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object FormatString(object format, object arg0) { return string.Format((string)(format), arg0); }
        /// <summary>
        /// chatId is cast to string and the lookup is left to ModChatList.GetChatItem, whose result
        /// comes back untyped as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetChatItemFromList(object chatList, object chatId) => ((ModChatList)(chatList)).GetChatItem((string)(chatId));
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool CheckIsHasReleasedBaiduZhiNengTiRobot(object chatItem) { return DaoBdtgServer.CheckIsHasReleasedBaiduZhiNengTiRobot((ModChatItem)(chatItem)); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetVisitorInfo3(object visitorInfo) => ((ModSwtVisitorInfo)(visitorInfo)).Info3;
        /// <summary>
        /// JsonConvert.SerializeObject runs with default settings, so a null argument yields the
        /// text "null" rather than an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object SerializeToJson(object visitorBaiduGeTiInfo_procTime) { return JsonConvert.SerializeObject(visitorBaiduGeTiInfo_procTime); }
        /// <summary>
        /// JObject.Property returns null when no property with that name exists, so callers must
        /// test the result before casting it to JProperty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetJObjectProperty(object jObject, object name) => ((JObject)(jObject)).Property((string)(name));
        /// <summary>
        /// The value reaches CheckDataUtil.Check_String uncast, so any type may be passed and the
        /// conversion rules are those of Check_String.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object CheckString(object value) { return CheckDataUtil.Check_String(value); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool Is360TGVisitor360ChatNew(object chatItem) { return EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360ChatNew((ModChatItem)(chatItem)); }
        /// <summary>
        /// These QuDao robot checks all take the same ModChatItem and only differ in which
        /// Dao360TGServerPlus test they forward to.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool CheckIsCanReleaseQuDaoZhiNengKFRobot(object chatItem) { return Dao360TGServerPlus.CheckIsCanReleaseQuDaoZhiNengKFRobot((ModChatItem)(chatItem)); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool CheckIsHasReleasedQuDaoZhiNengKFRobot(object chatItem) { return Dao360TGServerPlus.CheckIsHasReleasedQuDaoZhiNengKFRobot((ModChatItem)(chatItem)); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetTG360Info(object chatItem) => ((ModChatItem)(chatItem)).TG360Info;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetQuDaoCookie(object chatItem) => ((ModChatItem)(chatItem)).qudaoCookie;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool CheckIsQuDaoZhiNengKFRobot(object chatItem) { return Dao360TGServerPlus.CheckIsQuDaoZhiNengKFRobot((ModChatItem)(chatItem)); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool CheckQuDaoZhiNengKFRobotStateByServerData(object chatItem) { return Dao360TGServerPlus.CheckQuDaoZhiNengKFRobotStateByServerData((ModChatItem)(chatItem)); }
        /// <summary>
        /// obj is cast to string before logging, so a non-string message throws
        /// InvalidCastException instead of being written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void AddErrorLog(object obj) { ErrorLog.AddLog((string)(obj)); }
        /// <summary>
        /// Paired with GetShowMsgIndex; the index is stored on the chat item as given, with no
        /// bounds check against its message count.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetShowMsgIndex(object chatItem, int value) => ((ModChatItem)(chatItem)).ShowMsgIndex = value;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static int GetShowMsgIndex(object chatItem) => ((ModChatItem)(chatItem)).ShowMsgIndex;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool IsSystemAutoMsg(object c) => ((ModChatMsgItem)(c)).IsSystemAutoMsg;
        /// <summary>
        /// Reads the hide-auto-message switch from ModSystemSettingInfo; IsSystemAutoMsg above and
        /// IsHideSwtAutoMsg below test the message itself and its content.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool GetHideAutoMsgSetting(object c) { return ((ModSystemSettingInfo)(c)).SystemParaSetting_hideautomsg; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool IsHideSwtAutoMsg(object content) { return WechatHideSwtAutoMsg.IsHideSwtAutoMsg((string)(content)); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static EnumMsgSource GetMsgSource(object msgItem) => ((ModChatMsgItem)(msgItem)).MsgSource;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetMsgContent(object msgItem) => ((ModChatMsgItem)(msgItem)).MsgContent;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static EnumMsgType GetMsgType(object msgItem) => ((ModChatMsgItem)(msgItem)).MsgType;
        /// <summary>
        /// GetJson's result is returned as object, like MsgContent above, while MsgSource and
        /// MsgType come back as their enum types.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetMsgJson(object msgItem) => ((ModChatMsgItem)(msgItem)).GetJson();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object ReplaceFaceToHtml(object databody) { return XiaoHSHelper.ReplaceFaceToHtml((string)(databody)); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetCurrentChatSessionID(object currentChat) => ((ModCurrentChatInfo)(currentChat)).SessionID;
        /// <summary>
        /// visitor is cast to ModSwtPoolSyncItem, so it must be a pool sync item even though the
        /// parameter name differs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetJsonForSwtBodyChat(object chatItem, object visitor) => ((ModChatItem)(chatItem)).GetJsonForSwtBodyChat((ModSwtPoolSyncItem)(visitor));
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetTrackText(object trackInfo) => ((ModSwtTrackInfo)(trackInfo)).TrackText;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetTrackTimeText(object trackInfo) => ((ModSwtTrackInfo)(trackInfo)).TimeText;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetChatItemLng(object chatItem) => ((ModChatItem)(chatItem)).Lng;
        /// <summary>
        /// formName is cast to string and the check is made by the sync item's IsShowForm.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool IsSyncItemShowForm(object syncItem, object formName) => ((ModSwtPoolSyncItem)(syncItem)).IsShowForm((string)(formName));
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool GetIsTopMostSetting(object c) { return ((ModSystemSettingInfo)(c)).SystemParaSetting_IsTopMost; }
        /// <summary>
        /// Changes only the in-memory setting; nothing here writes it out, which
        /// SaveSystemSettingInfoItem does separately for a chosen node type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetIsTopMostSetting(object settingInfo, bool value) => ((ModSystemSettingInfo)(settingInfo)).SystemParaSetting_IsTopMost = value;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SaveSystemSettingInfoItem(EnumAppConfigNodeType appconfignodetype) { AppConfigClass.SaveSystemSettingInfoItem(appconfignodetype); }
        /// <summary>
        /// Sets the WinForms TopMost property on any Form, not just frmMain; the saved setting
        /// above is not touched.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetFormTopMost(object form, bool value) => ((Form)(form)).TopMost = value;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static bool GetFormTopMost(object form) => ((Form)(form)).TopMost;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetFormBorderStyle(object form, FormBorderStyle style) => ((Form)(form)).FormBorderStyle = style;
        /// <summary>
        /// Reading Control.Handle creates the native window if the control does not have one yet.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static IntPtr GetControlHandle(object control) => ((Control)(control)).Handle;
        /// <summary>
        /// Returns the shared Task.Factory boxed as object, meant to be fed to StartNewTask, which
        /// casts it back to TaskFactory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetDefaultTaskFactory() { return Task.Factory; }
        /// <summary>
        /// action must be a plain Action delegate; StartNew schedules it on the factory's scheduler
        /// and returns the running Task, where any exception the action throws is stored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object StartNewTask(object taskFactory, object action) => ((TaskFactory)(taskFactory)).StartNew((Action)(action));
        /// <summary>
        /// jSEvaluator must be an HtmlUIForm or a subclass, otherwise the cast throws before any
        /// dev tools window is opened.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void ShowFormDevTools(object jSEvaluator) => ((Net.HtmlUI.HtmlUIForm)(jSEvaluator)).ShowDevTools();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetQuickAccessButtonsSettings(object ObjForm1) => ((ModSystemSettingInfo)(ObjForm1)).SystemParaSetting_UserDefined_QuickAccessButtons_Settings;
        /// <summary>
        /// value must be a string or null; it replaces the stored quick-access text in memory only.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void SetQuickAccessButtonsSettings(object settingInfo, object value) => ((ModSystemSettingInfo)(settingInfo)).SystemParaSetting_UserDefined_QuickAccessButtons_Settings = (string)(value);
        /// <summary>
        /// siteId is cast to string, and the count from DaoLeavingMessage comes back boxed as
        /// object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static object GetLeavingMessageCount(object siteId) { return DaoLeavingMessage.GetLeavingMessageCount((string)(siteId)); }
        /// <summary>
        /// NoteCounts is returned as an int straight from the login result with no extra lookup.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static int GetNoteCounts(object loginResult) => ((ModSwtPoolLoginResult)(loginResult)).NoteCounts;
    }
}
