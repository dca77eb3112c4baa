/*
 * Static helpers of the pool sync item class, each taking its operands as object, casting them to
 * a concrete type and doing one operation: a call, a property read, a property write or a
 * comparison. Reference results come back as object, so callers cast again. Every helper is marked
 * NoInlining, so the JIT keeps each as its own call frame. The helpers share no state and need no
 * call order. Only GetSiteId touches a ModSwtPoolSyncItem, and only the one passed in. The groups
 * cover waiting on tasks, reading a sync response, filling in a chat item, operator states,
 * notices, files and string handling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Model.Enum;
using System.Diagnostics;
using System.IO;
using EllaTec.Codes.Common;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.DingZhi.DRAVONIA;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 分配池的对象池项(同步消息)
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// ToArray copies the list, so a later ClearTaskList on the same list does not empty an
        /// array already handed to WaitAllTasks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TaskListToArray(object list) => ((List<Task>)list).ToArray();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WaitAllTasks(object tasks)
        {
            // Blocks the calling thread until every task ends. An empty array returns at once, and
            // a faulted or cancelled task surfaces as an AggregateException after all tasks
            // finish.
            Task.WaitAll((Task[])tasks);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearTaskList(object list) => ((List<Task>)list).Clear();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object args)
        {
            // args must really be an object[]. For example, format "{0}-{1}" with { "a", 1 } gives
            // "a-1", and a placeholder index beyond the array throws FormatException.
            return string.Format((string)format, (object[])args);
        }

        /// <summary>
        /// Read and write pair for the same NoteCounts property of the login result, so a caller
        /// can read, adjust and store the count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetLoginNoteCounts(object login) => ((ModSwtPoolLoginResult)login).NoteCounts;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLoginNoteCounts(object login, int value) => ((ModSwtPoolLoginResult)login).NoteCounts = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetLeaveMsgRemind(object setting) => ((ModSystemSettingInfo)setting).SystemParaSetting_leavemsg_remind;

        /// <summary>
        /// Returns the form's current state, for example FormWindowState.Minimized while the window
        /// sits on the taskbar.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FormWindowState GetWindowState(object form) => ((Form)form).WindowState;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ShowMainForm(object form) => ((frmMain)form).ShowForm();

        /// <summary>
        /// The item passed in is cast, not the class itself, so a null item throws
        /// NullReferenceException here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSiteId(object item) => ((ModSwtPoolSyncItem)item).SiteId;

        /// <summary>
        /// Strips only the given characters from both ends: ",a,b," trimmed with { ',' } gives
        /// "a,b". A null or empty char array makes Trim strip white space instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimChars(object text, object chars) => ((string)text).Trim((char[])chars);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetLeaveMsgIsSound(object setting) => ((ModSystemSettingInfo)setting).SystemParaSetting_leavemsg_issound;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLeaveMsgSound(object setting) => ((ModSystemSettingInfo)setting).SystemParaSetting_leavemsg_sound;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void PlaySoundFile(object path)
        {
            // The path reaches the player unchanged, so a null argument is passed on as null
            // rather than throwing at the cast.
            AudioPlayerUtil.Play((string)path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void NoticeNewMsg(object form, object item)
        {
            NoticeNewMsgUtil.NoticeMsg((frmMain)form, (ModSwtPoolSyncItem)item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetControlVisible(object control) => ((Control)control).Visible;

        /// <summary>
        /// Both ids go to the notice list as strings, so notices are matched by site and session
        /// together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearNoticeBySessionId(object list, object siteId, object sessionId) => ((ModSwtNoticeMsgList)list).ClearBySessionID((string)siteId, (string)sessionId);

        /// <summary>
        /// DateTime comparison looks at ticks only and ignores Kind. A local time and a UTC time
        /// with equal ticks therefore count as equal and return true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsGreaterOrEqual(DateTime left, DateTime right)
        {
            return left >= right;
        }

        /// <summary>
        /// Stop freezes the elapsed time without resetting it. GetElapsedMilliseconds keeps
        /// returning the same value afterwards, and IsStopwatchRunning returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StopStopwatch(object stopwatch) => ((Stopwatch)stopwatch).Stop();

        /// <summary>
        /// ElapsedMilliseconds is whole milliseconds, truncated: 1.9 ms of running reads as 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static long GetElapsedMilliseconds(object stopwatch) => ((Stopwatch)stopwatch).ElapsedMilliseconds;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsStopwatchRunning(object stopwatch) => ((Stopwatch)stopwatch).IsRunning;

        /// <summary>
        /// Close releases the stream through Dispose, so any further read or write on it throws
        /// ObjectDisposedException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseStream(object stream) => ((Stream)stream).Close();

        /// <summary>
        /// These four setters each fill one field of a notice log entry: Nid, NoticeType, Time and
        /// Data. Fields not set keep whatever the entry already held.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNoticeLogNid(object log, object nid) => ((ModServiceCenterNoticeLog)log).Nid = (string)nid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNoticeLogType(object log, EnumServiceCenterNoticeType value) => ((ModServiceCenterNoticeLog)log).NoticeType = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNoticeLogTime(object log, DateTime value) => ((ModServiceCenterNoticeLog)log).Time = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNoticeLogData(object log, object data) => ((ModServiceCenterNoticeLog)log).Data = (string)data;

        /// <summary>
        /// Message is never null for framework exceptions. Source and StackTrace can be null, for
        /// example StackTrace on an exception that was created but never thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object ex) => ((Exception)ex).Message;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionSource(object ex) => ((Exception)ex).Source;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetExceptionStackTrace(object ex) => ((Exception)ex).StackTrace;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object InvokeSwtClientSyncMsg(object url, object data)
        {
            // Posts the data string to the given url and returns the parsed reply as object. The
            // reply is read with GetSyncResponseStatus and GetSyncResponseData below.
            return TransferHttpUtil.HttpInvoke_SwtClientSyncMsg((string)url, (string)data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDevLog(object source, object message)
        {
            // Only the message is cast. The source goes through as a plain object, so any value,
            // including null, is accepted for it.
            CustomLog.AddDevLog(source, (string)message);
        }

        /// <summary>
        /// The status and data accessors are independent; data is returned whatever the status is.
        /// A null data object makes the three list getters below throw NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetSyncResponseStatus(object response) => ((TransferSyncMsgResponse)response).status;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSyncResponseData(object response) => ((TransferSyncMsgResponse)response).data;

        /// <summary>
        /// The three getters read the lists of one sync data object: current account data,
        /// waiting-to-answer data and sids waiting for checking.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCurrentAccountDataList(object data) => ((TransferSyncMsgData)data).currentaccountdatalist;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWaitAnswerDataList(object data) => ((TransferSyncMsgData)data).waitanswerdatalist;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWaitCheckSidList(object data) => ((TransferSyncMsgData)data).waitchecksidlist;

        /// <summary>
        /// Looks the chat up by session id in the chat list given. What a missing session yields
        /// depends on GetChatItem.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatItem(object chatList, object sessionId) => ((ModChatList)chatList).GetChatItem((string)sessionId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatDataSid(object item) => ((ChatDataItem)item).sid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatDataRobotMsgs(object item) => ((ChatDataItem)item).robotmsgs;

        /// <summary>
        /// The two getters read one robot message. SetRobotMsgText writes its text back into that
        /// same object, so the caller's instance changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRobotMsgText(object robotMsg) => ((Robotmsg)robotMsg).msg;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRobotMsgAttachment(object robotMsg) => ((Robotmsg)robotMsg).attachment;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetRobotMsgText(object robotMsg, object text) => ((Robotmsg)robotMsg).msg = (string)text;

        /// <summary>
        /// The state, the current-user flag and the bool result go straight to and from the
        /// operator states list; the helper adds no logic of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SetOperatorState(object list, object operatorId, int state, int iscurrentuserid) => ((ModSwtOperatorStatesList)list).SetOperatorState((string)operatorId, state, iscurrentuserid);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetOperatorName(object list, object operatorId, object name) => ((ModSwtOperatorStatesList)list).SetOperatorName((string)operatorId, (string)name);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetLoginFriends(object login) => ((ModSwtPoolLoginResult)login).Friends;

        /// <summary>
        /// Friends is stored as a string, so the cast throws InvalidCastException if anything other
        /// than a string or null is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLoginFriends(object login, object friends) => ((ModSwtPoolLoginResult)login).Friends = (string)friends;

        /// <summary>
        /// Returns the states item for one operator id. The three getters below then read its name,
        /// States and IsCurrentUserID from that item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOperatorStatesItem(object list, object operatorId) => ((ModSwtOperatorStatesList)list).Get((string)operatorId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetOperatorName(object item) => ((ModSwtOperatorStatesItem)item).OperatorName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetOperatorStates(object item) => ((ModSwtOperatorStatesItem)item).States;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetOperatorIsCurrentUserId(object item) => ((ModSwtOperatorStatesItem)item).IsCurrentUserID;


        /// <summary>
        /// For example, "ABC" against "abc" with OrdinalIgnoreCase returns true. A null text throws
        /// NullReferenceException, while a null other simply returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEqualsWithComparison(object text, object other, StringComparison comparison) => ((string)text).Equals((string)other, comparison);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLoginTel(object login, object tel) => ((ModSwtPoolLoginResult)login).TEL = (string)tel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLoginSitePV(object login, long value) => ((ModSwtPoolLoginResult)login).SitePV = value;

        /// <summary>
        /// The comparison mode decides case and culture handling. A null prefix throws
        /// ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringStartsWith(object text, object prefix, StringComparison comparison) => ((string)text).StartsWith((string)prefix, comparison);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object EncryptString(object text, object key)
        {
            // Key and text both go through as strings, and the encrypted string is returned boxed
            // as object.
            return LREncrypt.Encrypt((string)text, (string)key);
        }

        /// <summary>
        /// Keeps the characters before startIndex: "abc;" with 3 gives "abc". A negative index
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StringRemove(object text, int startIndex) => ((string)text).Remove(startIndex);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object StringTrim(object text) => ((string)text).Trim();

        /// <summary>
        /// With no StringComparison argument, EndsWith compares by the current culture rather than
        /// ordinally.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEndsWith(object text, object suffix) => ((string)text).EndsWith((string)suffix);

        /// <summary>
        /// The setters from here to SetChatRobotAutoReply each write one property of a ModChatItem.
        /// They can be called in any order, and each leaves the other properties untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatEndChatType(object chat, EnumEndChatType value) => ((ModChatItem)chat).EndChatType = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatAppId(object chat, object appId) => ((ModChatItem)chat).AppID = (string)appId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatAppUserId(object chat, object appUserId) => ((ModChatItem)chat).AppUserId = (string)appUserId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatSessionId(object chat, object sessionId) => ((ModChatItem)chat).SessionID = (string)sessionId;

        /// <summary>
        /// Cid is an int and the time setters take DateTime, so these values pass by value with no
        /// cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatCid(object chat, int value) => ((ModChatItem)chat).Cid = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatFirstTime(object chat, DateTime value) => ((ModChatItem)chat).FirstTime = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatOpenTime(object chat, DateTime value) => ((ModChatItem)chat).OpenTime = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatServiceLastSendTime(object chat, DateTime value) => ((ModChatItem)chat).ServiceLastSendTime = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatVisitorLastSendTime(object chat, DateTime value) => ((ModChatItem)chat).VisitorLastSendTime = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatIsInChat(object chat, bool value) => ((ModChatItem)chat).IsInChat = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatStateChangeTime(object chat, DateTime value) => ((ModChatItem)chat).StateChangeTime = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatKeyWordAutoReplaySent(object chat, bool value) => ((ModChatItem)chat).IsKeyWordAutoReplaySent = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatRobotAutoReply(object chat, object reply) => ((ModChatItem)chat).RobotAutoReply = (ModRobotAutoReply)reply;

        /// <summary>
        /// The function-auth value goes unchanged to the function data list's UpdateChat.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateFunctionChat(object list, EnumSwtFunctionAuth fa) => ((ModFunctionDataList)list).UpdateChat(fa);

        /// <summary>
        /// Each TGInfo getter returns the info object held by the chat, and the matching setter
        /// changes SourceType on that object in place. A chat whose info is null makes the setter
        /// throw NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatTencentTGInfo(object chat) => ((ModChatItem)chat).TencentTGInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTencentTGSourceType(object info, EnumTencentTG.EnumTencentTGSourceType value) => ((ModTencentTGInfo)info).SourceType = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatIsCanHuiFang(object chat, bool value) => ((ModChatItem)chat).IsCanHuiFang = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatBilibiliTGInfo(object chat) => ((ModChatItem)chat).BilibiliTGInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBilibiliTGSourceType(object info, EnumBilibiliTG.EnumBilibiliTGSourceType value) => ((ModBilibiliTGInfo)info).SourceType = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatTG360Info(object chat) => ((ModChatItem)chat).TG360Info;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTG360SourceType(object info, Enum360TG.Enum360TGSourceType value) => ((Mod360TGInfo)info).SourceType = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatSoGouTGInfo(object chat) => ((ModChatItem)chat).SoGouTGInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSoGouTGSourceType(object info, EnumSoGouTG.EnumSoGouTGSourceType value) => ((ModSoGouTGInfo)info).SourceType = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatShenMaTGInfo(object chat) => ((ModChatItem)chat).ShenMaTGInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShenMaTGSourceType(object info, EnumShenMaTG.EnumShenMaTGSourceType value) => ((ModShenMaTGInfo)info).SourceType = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatAppId(object chat) => ((ModChatItem)chat).AppID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatRobotHuaShuCachePath(object appId)
        {
            // Builds the cache path from the chat's AppID. GetChatAppId above reads that id from a
            // chat item.
            return SystemPara.GetChatRobitHuaShuCachePath((string)appId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool FileExists(object path)
        {
            // File.Exists never throws: a null, malformed or unreadable path gives false.
            return File.Exists((string)path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DeleteFile(object path)
        {
            // Deleting a file that does not exist does not throw, but a missing directory in the
            // path raises DirectoryNotFoundException.
            File.Delete((string)path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDataFromFile(object path)
        {
            // Returns whatever FileUtil reads from the path, boxed as object for the caller to
            // cast.
            return FileUtil.GetDataFromFile((string)path);
        }

        /// <summary>
        /// SetChatRobotHuaShuInfo and GetChatRobotHuaShuInfo share the chat's RobotHuaShuInfo
        /// property. SetHuaShuIsInputingSendMsg changes a flag on the item the getter returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatRobotHuaShuInfo(object chat, object info) => ((ModChatItem)chat).RobotHuaShuInfo = (ModRobotHuaShuItem)info;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatRobotHuaShuInfo(object chat) => ((ModChatItem)chat).RobotHuaShuInfo;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetHuaShuIsInputingSendMsg(object info, bool value) => ((ModRobotHuaShuItem)info).IsInputingSendMsg = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetChatIsMsgNotice(object chat) => ((ModChatItem)chat).IsMsgNotice;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatIsNewVisitorAlreadyNotice(object chat, bool value) => ((ModChatItem)chat).IsNewVisitorAlreadyNotice = value;

        /// <summary>
        /// RobotReceive is an int on the chat item, returned as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChatRobotReceive(object chat) => ((ModChatItem)chat).RobotReceive;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChatIsStartWithVisitorMessage(object chat, bool value) => ((ModChatItem)chat).IsChatStartWithVisitorMessage = value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatOperator(object chat) => ((ModChatItem)chat).Operator;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsOperatorOnlineNotice(object operatorId)
        {
            // Passes the operator id unchanged and returns the bool from WELRIRELBusinessUtil.
            return WELRIRELBusinessUtil.IsOperatorOnlineNotice((string)operatorId);
        }

        /// <summary>
        /// Marks one message, chosen by message id, in the chat's message list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMsgIsCheHui(object msgList, object msgId) => ((ModChatMsgList)msgList).SetIsCheHui((string)msgId);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object BoolToJToken(bool value)
        {
            // The implicit conversion wraps the bool in a Boolean JValue, so true serialises as
            // JSON true.
            return (JToken)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNumber(object text)
        {
            // The text is passed as a string, and the bool comes straight from BelnoRix.IsNumber.
            return BelnoRix.IsNumber((string)text);
        }

        /// <summary>
        /// maxid is passed as an int, and the list's return value is handed back as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SetIsVisitorReadKfMsg(object msgList, int maxid) => ((ModChatMsgList)msgList).SetIsVisitorReadKfMsg(maxid);

        /// <summary>
        /// Fills the info object from the parameter string. The getters that follow read the fields
        /// of that same object, so they reflect the last parse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ParseSoGouVisitorInfo(object info, object param) => ((ModSoGouTGInfo)info).ParseDataToModelFromSoGouVisitorInfoParamForSWT((string)param);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsSoGouTGVisitor(object info) => ((ModSoGouTGInfo)info).IsSoGouTGVisitor;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouQueryKeyWord(object info) => ((ModSoGouTGInfo)info).SoGouQueryKeyWord;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouBuyKeyWord(object info) => ((ModSoGouTGInfo)info).SoGouBuyKeyWord;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouChannelName(object info) => ((ModSoGouTGInfo)info).SoGouChannelName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouAduserid(object info) => ((ModSoGouTGInfo)info).SoGouAduserid;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouRegion(object info) => ((ModSoGouTGInfo)info).SoGouRegion;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouKeyWordID(object info) => ((ModSoGouTGInfo)info).SoGouKeyWordID;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouIP(object info) => ((ModSoGouTGInfo)info).SoGouIP;

        /// <summary>
        /// Reads AppUserId, the counterpart of SetChatAppUserId above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatAppUserId(object chat) => ((ModChatItem)chat).AppUserId;

        /// <summary>
        /// Forwards all eleven arguments in order, the two bools unchanged and the rest cast to
        /// string. A null object casts to a null string without throwing, so nulls reach
        /// SoGouTGManage as they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSoGouVisitorExplanInfo(bool encodeType, object queryKeyWord, object buyKeyWord, object channelName, object aduserid, object region, object keyWordId, object ip, object param1, object param2, bool isLandingPage)
        {
            return SoGouTGManage.SoGouVisitorExplanInfo(encodeType, (string)queryKeyWord, (string)buyKeyWord, (string)channelName, (string)aduserid, (string)region, (string)keyWordId, (string)ip, (string)param1, (string)param2, isLandingPage);
        }
    }
}
