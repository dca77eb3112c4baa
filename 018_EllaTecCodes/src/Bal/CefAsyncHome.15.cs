// ConvertTo stands in part 006 (ObdaNor, referenced): its IP, time and text conversions.
using ConvertTo = ObdaNor.ConvertTo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.DingZhi.ZENNETEC;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using System.IO;
using System.Data;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using System.Web;

namespace EllaTec.Codes.Bal
{
	public partial class CefAsyncHome : JSObject
	{
		/// <summary>
		/// Gives the rest of CefAsyncHome a set of static forwarding helpers. Each takes its inputs
		/// as object, casts each one to the concrete type the target expects, and then performs one
		/// property read, one field write, one library call or one data-access call. No helper
		/// keeps state or checks its inputs. A wrong runtime type fails with InvalidCastException
		/// at the cast, and a null instance fails with NullReferenceException at the member access,
		/// while a null passed where only a string is expected goes through to the callee. Each
		/// helper is marked NoInlining, so it stays a separate frame on the call stack. The helpers
		/// cover expression-tree building, Json.NET token access, string, URL and file utilities,
		/// and reads and writes on chat, visitor, login and mark models.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionField(object a, object c)
		{
			// Expression.Field accepts a null instance expression only when the FieldInfo is
			// static; for an instance field the expression's type must declare the field, or
			// ArgumentException is thrown.
			return Expression.Field((Expression)a, (FieldInfo)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionEqual(object a, object c)
		{
			// Expression.Equal throws InvalidOperationException when the two operand types have no
			// equality operator, so operands of differing types must be brought to one type, for
			// example with ExpressionConvert below, before this call.
			return Expression.Equal((Expression)a, (Expression)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool JObjectContainsKey(object a, object c)
		{
			// ContainsKey matches the property name exactly and case-sensitively, and looks only
			// at direct properties of this object, never nested ones.
			return ((JObject)a).ContainsKey((string)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChatAppID(object a)
		{
			return ((ModChatItem)a).AppID;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool SetSwtVisitorType(object a, object c, object e, object g, object i)
		{
			// Returns whatever DaoSwtServer reports; a first argument that is not a
			// ModSwtPoolSyncItem fails at the cast before any server call is made.
			return DaoSwtServer.SetVisitorType((ModSwtPoolSyncItem)a, (string)c, (string)e, (string)g, (string)i);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static EnumAppType GetChatAppType(object a)
		{
			return ((ModChatItem)a).AppType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSyncItemUserID(object a)
		{
			return ((ModSwtPoolSyncItem)a).UserID;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChatWeiboInfo(object a)
		{
			return ((ModChatItem)a).WeiboInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetWeiboMsgReceiverID(object a)
		{
			return ((ModWeiboInfo)a).WeiboMsgReceiverID;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetWeiboServerUrl(object a)
		{
			return ((ModWeiboInfo)a).WeiboServerUrl;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StringEquals(object a, object c)
		{
			// string.Equals(string) is ordinal and case-sensitive; a null first argument throws
			// NullReferenceException, while a null second argument yields false.
			return ((string)a).Equals((string)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChatAppUserId(object a)
		{
			return ((ModChatItem)a).AppUserId;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChatSessionID(object a)
		{
			return ((ModChatItem)a).SessionID;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static EnumChatState GetChatStatus(object a)
		{
			return ((ModChatItem)a).Status;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChatBaiduTuiGuangInfo(object a)
		{
			return ((ModChatItem)a).BaiduTuiGuangInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetQuDaoUid(object a)
		{
			return ((ModBaiDuTuiGuangInfo)a).QuDaoUid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetQuDaoSid(object a)
		{
			return ((ModBaiDuTuiGuangInfo)a).QuDaoSid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetQuDaoSidList(object a)
		{
			return ((ModBaiDuTuiGuangInfo)a).QuDaoSidList;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChatSoGouTGInfo(object a)
		{
			return ((ModChatItem)a).SoGouTGInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static EnumSoGouTG.EnumSoGouTGSourceType GetSoGouSourceType(object a)
		{
			return ((ModSoGouTGInfo)a).SourceType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSoGouZNZXSGUid(object a)
		{
			return ((ModSoGouTGInfo)a).SoGouZNZXSGUid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSoGouZNZXSGSid(object a)
		{
			return ((ModSoGouTGInfo)a).SoGouZNZXSGSid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChatShenMaTGInfo(object a)
		{
			return ((ModChatItem)a).ShenMaTGInfo;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static EnumShenMaTG.EnumShenMaTGSourceType GetShenMaSourceType(object a)
		{
			return ((ModShenMaTGInfo)a).SourceType;
		}

		/// <summary>
		/// First of a run of setters that each fill a single ShenMaTGMark field with no validation;
		/// any field not set keeps whatever value the object already held.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkSiteId(object a, object c)
		{
			((ShenMaTGMark)a).siteid = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkVisitorId(object a, object c)
		{
			((ShenMaTGMark)a).visitorid = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkSessionId(object a, object c)
		{
			((ShenMaTGMark)a).sessionid = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetShenMaZNZXSGSid(object a)
		{
			return ((ModShenMaTGInfo)a).ShenMaZNZXSGSid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkAliSid(object a, object c)
		{
			((ShenMaTGMark)a).alisid = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetShenMaZNZXSGUid(object a)
		{
			return ((ModShenMaTGInfo)a).ShenMaZNZXSGUid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkAliUid(object a, object c)
		{
			((ShenMaTGMark)a).aliuid = (string)c;
		}

		/// <summary>
		/// markkind is stored as a plain int with no range check.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkKind(object a, int value)
		{
			((ShenMaTGMark)a).markkind = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkId(object a, object c)
		{
			((ShenMaTGMark)a).markid = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkName(object a, object c)
		{
			((ShenMaTGMark)a).markname = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkState(object a, object c)
		{
			((ShenMaTGMark)a).state = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkChatKind(object a, object c)
		{
			((ShenMaTGMark)a).chatkind = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMarkLoginName(object a, object c)
		{
			((ShenMaTGMark)a).loginname = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChatBusinessID(object a)
		{
			return ((ModChatItem)a).BusinessID;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SetDouYinVisitorType(object a, object c, object e, object g)
		{
			// Unlike SetSwtVisitorType, all four values here are strings, and the DaoDouYinKF
			// result is handed back as object.
			return DaoDouYinKF.SetVisitorType((string)a, (string)c, (string)e, (string)g);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SleepThread(int a)
		{
			// The argument is in milliseconds: 0 gives up the rest of the time slice, -1
			// (Timeout.Infinite) blocks indefinitely, and any other negative value throws
			// ArgumentOutOfRangeException; called on the UI thread it freezes the window for that
			// long.
			Thread.Sleep(a);
		}

		/// <summary>
		/// VisitorType and VisitorTypeName are written by separate setters, and neither updates the
		/// other.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetVisitorTypeValue(object a, int value)
		{
			((ModSwtVisitorInfo)a).VisitorType = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetVisitorTypeName(object a, object c)
		{
			((ModSwtVisitorInfo)a).VisitorTypeName = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetVisitorTypeValue(object a)
		{
			return ((ModSwtVisitorInfo)a).VisitorType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVisitorTypeName(object a)
		{
			return ((ModSwtVisitorInfo)a).VisitorTypeName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void UpdateSwtCustomerColors(object a, object c, int colors, object e)
		{
			((ModChatList)a).UpdateSwtCustomerColors((string)c, colors, (string)e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetJsonForSwtLeftChat(object a, object c)
		{
			// Builds the JSON from this chat item together with the given pool sync item; a second
			// argument of another type fails at the cast.
			return ((ModChatItem)a).GetJsonForSwtLeftChat((ModSwtPoolSyncItem)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsLoginResultOK(object a)
		{
			return ((ModSwtPoolLoginResult)a).IsResultOK;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void JArrayAdd(object a, object c)
		{
			((JArray)a).Add((JToken)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetOperatorStatesCount(object a)
		{
			// The cast requires exactly List<ModSwtOperatorStatesItem>; an array or any other
			// collection of those items throws InvalidCastException.
			return ((List<ModSwtOperatorStatesItem>)a).Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLoginFriends(object a)
		{
			return ((ModSwtPoolLoginResult)a).Friends;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SplitString(object a, object c)
		{
			// A null or empty separator array splits on whitespace; adjacent separators produce
			// empty entries, so "a,,b" split on ',' gives "a", "" and "b".
			return ((string)a).Split((char[])c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetOperatorName(object a)
		{
			return ((ModSwtOperatorStatesItem)a).OperatorName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsOnlyShowFrientMyDepert(object a, object c)
		{
			// The answer comes entirely from RENRELIXBusinessUtil; this wrapper only casts the key
			// string and the pool item.
			return RENRELIXBusinessUtil.IsOnlyShowFrientMyDepert((string)a, (ModSwtPoolSyncItem)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSyncItemID(object a)
		{
			return ((ModSwtPoolSyncItem)a).ID;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetOperatorStates(object a)
		{
			return ((ModSwtOperatorStatesItem)a).States;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetJContainerCount(object a)
		{
			// For a JArray this is the number of elements; for a JObject it is the number of
			// properties.
			return ((JContainer)a).Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetJArrayItem(object a, int c)
		{
			// The index must lie in 0..Count-1; for example, index 3 on a three-element array
			// throws ArgumentOutOfRangeException.
			return ((JArray)a)[c];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetJTokenItem(object a, object c)
		{
			// The object indexer needs a string key on a JObject and an int on a JArray; a JObject
			// returns null for a missing key rather than throwing.
			return ((JToken)a)[c];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearStringList(object a)
		{
			((List<string>)a).Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionAndAlso(object a, object c)
		{
			// AndAlso evaluates the right operand only when the left is true, and OrElse below
			// evaluates it only when the left is false; both need boolean operands or matching
			// user-defined operators.
			return Expression.AndAlso((Expression)a, (Expression)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionConvert(object a, Type c)
		{
			// Throws InvalidOperationException when no conversion exists from the expression's
			// type to c; widening an int expression to long or boxing it to object is allowed.
			return Expression.Convert((Expression)a, c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionOrElse(object a, object c)
		{
			return Expression.OrElse((Expression)a, (Expression)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsNullOrEmptyString(object a)
		{
			// True for null and "", but false for whitespace such as " ".
			return string.IsNullOrEmpty((string)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LogOutTransferToFriend(object a, object c)
		{
			DaoSwtServer.LogOutTransferToFriend((ModSwtPoolSyncItem)a, (string)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LogOutAutoTransfer(object a)
		{
			DaoSwtServer.LogOutAutoTransfer((ModSwtPoolSyncItem)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetChatItemCount(object a)
		{
			// Like the other count helpers, the cast must match the exact generic list type, here
			// List<ModChatItem>.
			return ((List<ModChatItem>)a).Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ConvertToContains(object a, object c)
		{
			return ConvertTo.Contains((string)a, (string)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVisitorCName(object a)
		{
			return ((ModSwtVisitorInfo)a).CName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVisitorUserName(object a)
		{
			return ((ModSwtVisitorInfo)a).UserName;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChatMsgList(object a)
		{
			return ((ModChatItem)a).MsgList;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetChatMsgCount(object a)
		{
			return ((List<ModChatMsgItem>)a).Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetTrackInfoCount(object a)
		{
			return ((List<ModSwtTrackInfo>)a).Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChatKind44Info(object a)
		{
			return ((ModChatItem)a).Kind44Info;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVisitorInfo1(object a)
		{
			return ((ModSwtVisitorInfo)a).Info1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetChatCid(object a)
		{
			return ((ModChatItem)a).Cid;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFileUploadUrl(object a)
		{
			return ((ModSwtPoolLoginResult)a).FileUploadUrl;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StringContains(object a, object c)
		{
			// Ordinal search: an empty second argument always gives true, and a null one throws
			// ArgumentNullException.
			return ((string)a).Contains((string)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool StringEndsWith(object a, object c)
		{
			// EndsWith(string) compares using the current culture rather than ordinal rules, so
			// the result can depend on the machine's culture; an empty suffix always matches.
			return ((string)a).EndsWith((string)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object UrlDecode(object a)
		{
			// Decodes '+' and %XX sequences as UTF-8, so "a%20b+c" becomes "a b c"; a null input
			// returns null.
			return HttpUtility.UrlDecode((string)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int StringLastIndexOf(object a, object c)
		{
			// Culture-sensitive search that returns the start index of the last match, or -1 when
			// there is none; "a/b/c" searched for "/" gives 3.
			return ((string)a).LastIndexOf((string)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object StringSubstring(object a, int c)
		{
			// Returns the text from index c to the end: "a/b/c" with 4 gives "c", and c equal to
			// the length gives ""; a negative or larger c throws ArgumentOutOfRangeException.
			return ((string)a).Substring(c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool FileExists(object a)
		{
			// File.Exists never throws; it returns false for null, empty or malformed paths, for
			// directories and for files the process cannot access.
			return File.Exists((string)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetMsgIsDownLoad(object a, object c)
		{
			((ModChatMsgList)a).SetIsDownLoad((string)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void OpenDirectoryAndSelectedFile(object a)
		{
			FileUtil.OpenDirectoryAndSelectedFile((string)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLoginResultText(object a)
		{
			return ((ModSwtPoolLoginResult)a).Result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLoginResultHW(object a)
		{
			return ((ModSwtPoolLoginResult)a).HW;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsWxLogin(object a)
		{
			return ((ModSwtPoolSyncItem)a).IsWxLogin;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetWxNickName(object a, object c)
		{
			// Both strings are passed straight to WxAuthHelper.GetNickName, and its result is
			// returned as object.
			return WxAuthHelper.GetNickName((string)a, (string)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowMessageBox(object a, object c, MessageBoxButtons e, MessageBoxIcon g)
		{
			// Blocks the calling thread until the user closes the box, then returns the button
			// that was pressed.
			return MessageBox.Show((string)a, (string)c, e, g);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatStrings(object a)
		{
			// Null elements count as empty, so {"a", null, "b"} gives "ab"; a null array throws
			// ArgumentNullException.
			return string.Concat((string[])a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void UpdateFunctionClick(object a, EnumSwtFunctionAuth fa)
		{
			((ModFunctionDataList)a).UpdateClick(fa);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetNoteCounts(object a, int value)
		{
			((ModSwtPoolLoginResult)a).NoteCounts = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void UpdateLeavingMessageCount(object a, object c, int count)
		{
			((ModSwtPoolSyncList)a).UpdateLeavingMessageCount((string)c, count);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsLanvoZa(object a)
		{
			// The result comes solely from ZENNETECBusinessUtil.IsLvChongChong for the given
			// string.
			return ZENNETECBusinessUtil.IsLvChongChong((string)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ControlInvoke(object a, object c)
		{
			// Control.Invoke runs the delegate on the thread that owns the control's handle and
			// blocks the caller until it finishes. It returns the delegate's return value, or null
			// for a void delegate. It throws InvalidOperationException if the handle has not been
			// created, and it supplies no arguments, so the delegate must take none.
			return ((Control)a).Invoke((Delegate)c);
		}
	}
}
