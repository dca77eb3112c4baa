/*
 * Adapter methods that take loosely typed object arguments, cast them to concrete types and
 * forward to one property, instance method or static helper, returning the result as object or a
 * primitive. The targets include chat items, sync items, StringBuilder, DataSet and DataTable,
 * FileSystemInfo, strings, regular expressions and DouYin and XiaoHS history entries. The methods
 * keep no state of their own, so each result depends only on the arguments and on what the
 * forwarded member does. A wrong runtime type throws InvalidCastException at the cast, before the
 * target runs. A null passes through each cast, and it throws only when an instance member is then
 * called on it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Net.HtmlUI;
using EllaTec.Codes.Bal;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.JsonEntity.DouYin;
using EllaTec.Codes.JsonEntity.XiaoHS;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Bal {
    public partial class CefAsyncTalk : JSObject {
        /// <summary>
        /// NoInlining keeps each adapter as its own call frame. This one casts the first argument
        /// to a sync item and the third to a string, passes them with the file type code to
        /// DaoSwtServer.UploadNewFileServer, and returns that result boxed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object UploadNewFileServer(object a, int filetype, object c) {
            return EllaTec.Codes.Dal.DaoSwtServer.UploadNewFileServer((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a, filetype, (string)c);
        }
        /// <summary>
        /// Extension includes the leading dot, so "a.mp3" gives ".mp3", and a name without a dot
        /// gives an empty string. The cast targets the shared base class, so a FileInfo and a
        /// DirectoryInfo are both accepted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFileExtension(object a) => ((System.IO.FileSystemInfo)a).Extension;
        /// <summary>
        /// Returns the same builder instance that received the text, so the result can be cast back
        /// and appended to again. A null string appends nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendText(object a, object c) => ((System.Text.StringBuilder)a).Append((string)c);
        /// <summary>
        /// Uses composite formatting with two values: "{0}-{1}" with 3 and 7 appends "3-7". A
        /// placeholder above {1}, or unbalanced braces, throws FormatException and leaves that
        /// append undone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormatTwo(object a, object c, object e, object g) => ((System.Text.StringBuilder)a).AppendFormat((string)c, e, g);
        /// <summary>
        /// Single-value form of the two-value append above, so the format may only reference {0}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AppendFormatOne(object a, object c, object e) => ((System.Text.StringBuilder)a).AppendFormat((string)c, e);
        /// <summary>
        /// Parsing follows the current culture, so the same text can give different results on
        /// machines with other regional settings. Unparseable text throws FormatException, and null
        /// throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime ParseDateTime(object a) {
            return System.DateTime.Parse((string)a);
        }
        /// <summary>
        /// Stores the time exactly as passed, with no change to its Kind or range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFenPeiChatTimeForAutoTransferOperator(object a, System.DateTime value) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).FenPeiChatTimeForAutoTransferOperator = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAMarkUrl(object a) {
            return EllaTec.Codes.Common.CheckDataUtil.GetAMarkUrl((string)a);
        }
        /// <summary>
        /// Writes the integer flag straight to the chat item, with no range check here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsTransferedWarn(object a, int value) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).IsTransferedWarn = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMsgRead(object a) => ((EllaTec.Codes.Model.Mod.ModChatMsgList)a).SetMsgRead();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearNoticeBySessionID(object a, object c, object e) => ((EllaTec.Codes.Model.Mod.ModSwtNoticeMsgList)a).ClearBySessionID((string)c, (string)e);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearHistoryChatLoadID(object a, object c) => ((EllaTec.Codes.Model.Mod.ModChatList)a).ClearHistoryChatLoadID((string)c);
        /// <summary>
        /// Reads the same FrontSiteidUserid property that the setter below writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFrontSiteidUserid(object a) => ((EllaTec.Codes.Model.Mod.ModCurrentChatInfo)a).FrontSiteidUserid;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFrontSiteidUserid(object a, object c) => ((EllaTec.Codes.Model.Mod.ModCurrentChatInfo)a).FrontSiteidUserid = (string)c;
        /// <summary>
        /// The chat item builds the JSON itself, with the sync item passed in as context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetJsonForSwtBodyChat(object a, object c) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).GetJsonForSwtBodyChat((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)c);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetShowMsgIndex(object a, int value) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).ShowMsgIndex = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetShowMsgIndex(object a) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).ShowMsgIndex;
        /// <summary>
        /// The cast is to the exact closed type List&lt;ModChatMsgItem&gt;. Generic lists are
        /// invariant, so a list with any other element type throws InvalidCastException instead of
        /// returning a count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChatMsgItemCount(object a) => ((System.Collections.Generic.List<EllaTec.Codes.Model.Mod.ModChatMsgItem>)a).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsSystemAutoMsg(object a) => ((EllaTec.Codes.Model.Mod.ModChatMsgItem)a).IsSystemAutoMsg;
        /// <summary>
        /// Returns the setting flag as stored. The auto-message checks around it only read values
        /// and change nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetHideAutoMsgSetting(object a) => ((EllaTec.Codes.Model.Mod.ModSystemSettingInfo)a).SystemParaSetting_hideautomsg;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsHideSwtAutoMsg(object a) {
            return EllaTec.Codes.DingZhi.WechatHideSwtAutoMsg.IsHideSwtAutoMsg((string)a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static EnumMsgSource GetMsgSource(object a) => ((EllaTec.Codes.Model.Mod.ModChatMsgItem)a).MsgSource;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReplaceFaceToHtml(object a) {
            return EllaTec.Codes.Common.XiaoHSHelper.ReplaceFaceToHtml((string)a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackText(object a) => ((EllaTec.Codes.Model.Mod.ModSwtTrackInfo)a).TrackText;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTrackTimeText(object a) => ((EllaTec.Codes.Model.Mod.ModSwtTrackInfo)a).TimeText;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsShowForm(object a, object c) => ((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a).IsShowForm((string)c);
        /// <summary>
        /// Only forwards the string to SwtLRDataPathHelper. This adapter creates no file or
        /// directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTempVoicePath(object a) {
            return EllaTec.Codes.Common.SwtLRDataPathHelper.GetTempVoicePath((string)a);
        }
        /// <summary>
        /// Each audio adapter from here to PlayAudio forwards its string arguments unchanged and
        /// returns the helper's bool or int. None of them checks that an earlier step succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool DownLoadVideoFile(object a, object c) {
            return EllaTec.Codes.Dal.DaoSwtVoice.DownLoadVideoFile((string)a, (string)c);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool Mp3ToWav(object a, object c) {
            return EllaTec.Codes.Common.FfmpegUtil.Mp3ToWav((string)a, (string)c);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetWavTime(object a) {
            return EllaTec.Codes.Common.AudioPlayerUtil.GetWavTime((string)a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool PlayAudio(object a) {
            return EllaTec.Codes.Common.AudioPlayerUtil.Play((string)a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVideoToText(object a) => ((EllaTec.Codes.Model.Mod.ModChatMsgItem)a).VideoToText;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBaiDuAppKey(object a) => ((EllaTec.Codes.Model.Mod.ModSwtPoolLoginResult)a).GetBaiDuAppKey();
        /// <summary>
        /// The message list updates the entry identified by the first string. The second string is
        /// the value stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVideoToText(object a, object c, object e) => ((EllaTec.Codes.Model.Mod.ModChatMsgList)a).SetVideoToText((string)c, (string)e);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool NoticeSwtServiceVideoToText(object a, object c, object e, object g) {
            return EllaTec.Codes.Dal.DaoSwtVoice.NoticeSwtServiceVideoToText((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a, (string)c, (string)e, (string)g);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVideoTimeLength(object a, object c, int videotimelength) => ((EllaTec.Codes.Model.Mod.ModChatMsgList)a).SetVideoTimeLength((string)c, videotimelength);
        /// <summary>
        /// Name is the last path segment with its extension, so "C:\t\a.mp3" gives "a.mp3".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetFileName(object a) => ((System.IO.FileSystemInfo)a).Name;
        /// <summary>
        /// Takes a double, so an integer or long byte count converts implicitly at the call site
        /// before it reaches StringUtil.GetZiJieToKB.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetZiJieToKB(double size) {
            return EllaTec.Codes.Common.StringUtil.GetZiJieToKB(size);
        }
        /// <summary>
        /// CreationTime is in local time. For a path that does not exist it returns a fixed default
        /// time instead of throwing, so callers cannot tell a missing file apart by an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static System.DateTime GetFileCreationTime(object a) => ((System.IO.FileSystemInfo)a).CreationTime;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConvertBigImgToAtag(object a) {
            return EllaTec.Codes.Common.StringUtil.ConvertBigImgToAtag((string)a);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetIsAdmin(object a) => ((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a).IsAdmin;
        /// <summary>
        /// The purview value is passed as the enum itself, so no cast can fail on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckOperatorPurview(object a, EnumOperatorPurview k) {
            return EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a, k);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatHistoryByVisitorID(object a, object c) {
            return EllaTec.Codes.Dal.DaoSwtDownHistory.GetChatHistoryByVisitorID((EllaTec.Codes.Model.Mod.ModChatItem)a, (EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)c);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTableRows(object a) => ((System.Data.DataTable)a).Rows;
        /// <summary>
        /// InternalDataCollectionBase is the base of the row, column and table collections. This
        /// single adapter therefore counts rows, columns or tables, depending on what is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetCollectionCount(object a) => ((System.Data.InternalDataCollectionBase)a).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCollectionEnumerator(object a) => ((System.Data.InternalDataCollectionBase)a).GetEnumerator();
        /// <summary>
        /// Per the IEnumerator contract, MoveNext must have returned true before Current is read.
        /// Reading it before the first MoveNext, or after a false result, is not valid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnumeratorCurrent(object a) => ((System.Collections.IEnumerator)a).Current;
        /// <summary>
        /// Looks the cell up by column name. A name that is not in the table throws
        /// ArgumentException, and a database null comes back as DBNull.Value, not null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetRowValue(object a, object c) => ((System.Data.DataRow)a)[(string)c];
        /// <summary>
        /// A null string throws NullReferenceException here instead of returning 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStringLength(object a) => ((string)a).Length;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object HidePhoneNumberForChatContent(object a, System.DateTime vend_time, object c, bool canViewPhoneNum) {
            return EllaTec.Codes.Common.StringUtil.HidePhoneNumberForChatContent((string)a, vend_time, (string)c, canViewPhoneNum);
        }
        /// <summary>
        /// Uses the static ordinal comparison: two nulls are equal, while null and "" are not. Case
        /// matters, so "A" and "a" differ.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object a, object c) {
            return string.Equals((string)a, (string)c);
        }
        /// <summary>
        /// The single-string overload compares with the current culture. It returns -1 when the
        /// text is absent and 0 when the search string is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int StringIndexOf(object a, object c) => ((string)a).IndexOf((string)c);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToUrlDecode(object a) {
            return BelnoRix.ToUrlDecode((string)a);
        }
        /// <summary>
        /// An empty or null char array trims whitespace instead of nothing. Otherwise only the
        /// listed characters are removed from both ends.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object TrimChars(object a, object c) => ((string)a).Trim((char[])c);
        /// <summary>
        /// Searches from index e onward. An e equal to the length is allowed and finds nothing,
        /// while anything larger throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int StringIndexOfFrom(object a, object c, int e) => ((string)a).IndexOf((string)c, e);
        /// <summary>
        /// The third argument is a length, not an end index: "abcdef" with 2 and 3 gives "cde".
        /// Running past the end throws ArgumentOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Substring(object a, int c, int e) => ((string)a).Substring(c, e);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToDateTimeFormatHms(System.DateTime dateTime) {
            return BelnoRix.ToDateTimeFormat_HMS_String(dateTime);
        }
        /// <summary>
        /// Array covariance lets a string[] pass the object[] cast. A placeholder index at or
        /// beyond the array length throws FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object a, object c) {
            return string.Format((string)a, (object[])c);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetNewTime(object a, System.DateTime value) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).NewTime = value;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsHasSWTSettingAutoMsgFlag(object a, bool value) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).IsHasSWTSettingAutoMsgFlag = value;
        /// <summary>
        /// The cast is to the base class, so the name can be read on any instance derived from
        /// BaseChannelTG.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChannelAgentName(object a) => ((EllaTec.Codes.Model.Mod.BaseChannelTG)a).ChannelAgentName;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetChannelAgentName(object a, object c) => ((EllaTec.Codes.Model.Mod.BaseChannelTG)a).ChannelAgentName = (string)c;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DealVisitorMsgCiteMsgInfo(object a, object c, object e) {
            return EllaTec.Codes.Common.CheckDataUtil.DealVisitorMsgCiteMsgInfo((string)a, (string)c, (string)e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDouYinVisitorExplanInfo(object a) {
            return EllaTec.Codes.Dal.DaoDouYinKF.VisitorExplanInfo((string)a);
        }
        /// <summary>
        /// Returns false once the sequence is exhausted. Loops must test this before each read
        /// through GetEnumeratorCurrent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MoveNext(object a) => ((System.Collections.IEnumerator)a).MoveNext();
        /// <summary>
        /// An object that does not implement IDisposable throws InvalidCastException instead of
        /// being skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object a) => ((System.IDisposable)a).Dispose();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDictionaryCount(object a) => ((System.Collections.Generic.Dictionary<string, string>)a).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDouYinAuth(object a) => ((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a).DouYinAuth;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetKind44Info(object a) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).Kind44Info;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetOpenTime(object a) => ((EllaTec.Codes.Model.Mod.ModChatItem)a).OpenTime;
        /// <summary>
        /// Like the other list counters, this works only for the exact element type named in the
        /// cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDouYinHistoryCount(object a) => ((System.Collections.Generic.List<EllaTec.Codes.JsonEntity.DouYin.DouYinHistoryChatItem>)a).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDouYinBisid(object a) => ((EllaTec.Codes.JsonEntity.DouYin.DouYinHistoryChatItem)a).bisid;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDouYinCid(object a) => ((EllaTec.Codes.JsonEntity.DouYin.DouYinHistoryChatItem)a).cid;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDouYinSid(object a) => ((EllaTec.Codes.JsonEntity.DouYin.DouYinHistoryChatItem)a).sid;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetDouYinStartTime(object a) => ((EllaTec.Codes.JsonEntity.DouYin.DouYinHistoryChatItem)a).starttime;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetDouYinEndTime(object a) => ((EllaTec.Codes.JsonEntity.DouYin.DouYinHistoryChatItem)a).endtime;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetDouYinMsgCount(object a) => ((System.Collections.Generic.List<EllaTec.Codes.JsonEntity.DouYin.DouYinChatMsgItem>)a).Count;
        /// <summary>
        /// The DouYin entry converts itself into the shared chat message model. The XiaoHS
        /// counterpart below does the same for its own entry type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object DouYinMsgToModChatMsgItem(object a) => ((EllaTec.Codes.JsonEntity.DouYin.DouYinChatMsgItem)a).ToModChatMsgItem();
        /// <summary>
        /// The first argument is passed through as object with no cast, so any value is accepted
        /// there. Only the message must be a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddDevLog(object a, object c) {
            EllaTec.Codes.Common.CustomLog.AddDevLog(a, (string)c);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetXiaoHSHistoryCount(object a) => ((System.Collections.Generic.List<EllaTec.Codes.JsonEntity.XiaoHS.XiaoHSHistoryChatItem>)a).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetXiaoHSEid(object a) => ((EllaTec.Codes.JsonEntity.XiaoHS.XiaoHSHistoryChatItem)a).Eid;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetXiaoHSCid(object a) => ((EllaTec.Codes.JsonEntity.XiaoHS.XiaoHSHistoryChatItem)a).Cid;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetXiaoHSSid(object a) => ((EllaTec.Codes.JsonEntity.XiaoHS.XiaoHSHistoryChatItem)a).Sid;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetXiaoHSStartTime(object a) => ((EllaTec.Codes.JsonEntity.XiaoHS.XiaoHSHistoryChatItem)a).StartTime;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetXiaoHSEndTime(object a) => ((EllaTec.Codes.JsonEntity.XiaoHS.XiaoHSHistoryChatItem)a).EndTime;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetXiaoHSMsgCount(object a) => ((System.Collections.Generic.List<EllaTec.Codes.JsonEntity.XiaoHS.XiaoHSChatMsgItem>)a).Count;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object XiaoHSMsgToModChatMsgItem(object a) => ((EllaTec.Codes.JsonEntity.XiaoHS.XiaoHSChatMsgItem)a).ToModChatMsgItem();
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetHistoryLastSyncInfo(object a) => ((EllaTec.Codes.Model.Mod.ModSystemSettingInfo)a).Others_History_LastSyncInfo;
        /// <summary>
        /// Search type and both times go through uncast, so only the chat and sync items can fail
        /// the casts here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetChatHistoryTab(int searchtype, DateTime starttime, DateTime endtime, object a, object c) {
            return EllaTec.Codes.Dal.DaoSwtDownHistory.GetChatHistoryTab(searchtype, starttime, endtime, (EllaTec.Codes.Model.Mod.ModChatItem)a, (EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)c);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDataSetTables(object a) => ((System.Data.DataSet)a).Tables;
        /// <summary>
        /// Selects a table by position. An index outside 0 to Count-1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTableAt(object a, int c) => ((System.Data.DataTableCollection)a)[c];
        /// <summary>
        /// The second argument is a regex pattern and the third a replacement in which $1 and
        /// similar refer to groups. Pattern \s+ with " " turns "a  b" into "a b".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RegexReplace(object a, object c, object e) {
            return System.Text.RegularExpressions.Regex.Replace((string)a, (string)c, (string)e);
        }
        /// <summary>
        /// With RemoveEmptyEntries, "a,,b" split on ',' gives "a" and "b". With None it keeps the
        /// empty middle entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object SplitString(object a, object c, StringSplitOptions e) => ((string)a).Split((char[])c, e);
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPhoneNumber(object a) {
            return EllaTec.Codes.Common.StringUtil.IsPhoneNumber((string)a);
        }
        /// <summary>
        /// The returned collection is filled lazily. Reading Count through GetMatchCount forces the
        /// whole input to be scanned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object RegexMatches(object a, object c, System.Text.RegularExpressions.RegexOptions e) {
            return System.Text.RegularExpressions.Regex.Matches((string)a, (string)c, e);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetMatchCount(object a) => ((System.Text.RegularExpressions.MatchCollection)a).Count;
        /// <summary>
        /// Reverses the list in place and returns nothing, so every holder of this list sees the
        /// new order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ReverseDouYinHistory(object a) => ((System.Collections.Generic.List<EllaTec.Codes.JsonEntity.DouYin.DouYinHistoryChatItem>)a).Reverse();
    }
}
