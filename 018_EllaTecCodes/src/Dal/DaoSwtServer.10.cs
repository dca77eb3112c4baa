/*
 * Static forwarding helpers, each taking loosely typed object arguments, casting them to one
 * concrete type and returning a single property, setter, library call or method of DaoSwtServer or
 * another class. None of them keeps state, so they can be called in any order. A value of the
 * wrong runtime type fails its cast with InvalidCastException, and a null receiver fails at the
 * member access. Some helpers are built to be chained: GetTaskFactory into StartTask,
 * GetHttpHeaders into GetHeaderValue, and ResolveTypeHandle with GetTypeFromHandle and the
 * Create...Expression methods, which together can assemble a predicate tree such as x => x.Member
 * == constant.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Http;
using EllaTec.Codes.JsonEntity.DouYin;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Properties;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
	public partial class DaoSwtServer
	{
		internal static long GetLoginCannTick(object a)
		{
			return ((ModSwtPoolLoginResult)a).CannTick;
		}

		internal static void CallRemoveQuickFile(object a, object c)
		{
			DaoSwtQuick.RemoveQuickFile((string)a, (string)c);
		}

		internal static bool CallIsQuickLianXiang(object a)
		{
			return NID95408643BusinessUtil.IsQuickCydaRia((string)a);
		}

		internal static object GetLoginSidKind(object a)
		{
			return ((ModSwtPoolLoginResult)a).SidKind;
		}

		internal static void CallInitChatKind(object a, object c, object e)
		{
			DaoSwtChatKind.InitChatKind((string)a, (string)c, (string)e);
		}

		internal static object GetLoginKeyWordLevel(object a)
		{
			return ((ModSwtPoolLoginResult)a).KeyWordLevel;
		}

		internal static void CallInitKeyWordLevelData(object a, object c, object e)
		{
			DaoSwtKeyWordLevel.InitData((string)a, (string)c, (string)e);
		}

		internal static object GetLoginFriends(object a)
		{
			return ((ModSwtPoolLoginResult)a).Friends;
		}

		/// <summary>
		/// With RemoveEmptyEntries, "a,,b" split on ',' gives ["a","b"]; with None it gives
		/// ["a","","b"], the same result SplitString produces because that overload applies no
		/// options.
		/// </summary>
		internal static object SplitWithOptions(object a, object c, StringSplitOptions e)
		{
			return ((string)a).Split((char[])c, e);
		}

		/// <summary>
		/// Only a List&lt;string&gt; passes the cast; a list of any other element type throws
		/// InvalidCastException, even when it is empty.
		/// </summary>
		internal static int GetListCount(object a)
		{
			return ((List<string>)a).Count;
		}

		internal static void ClearList(object a)
		{
			((List<string>)a).Clear();
		}

		/// <summary>
		/// IndexOf(string) compares using the current culture, returns -1 when c is absent and 0
		/// when c is empty; for "abc" and "c" the result is 2.
		/// </summary>
		internal static int StringIndexOf(object a, object c)
		{
			return ((string)a).IndexOf((string)c);
		}

		internal static object GetTaskFactory()
		{
			return Task.Factory;
		}

		/// <summary>
		/// Starts c at once on the factory passed in, such as the one from GetTaskFactory, and
		/// returns the running Task so a caller can wait on it or ignore it.
		/// </summary>
		internal static object StartTask(object a, object c)
		{
			return ((TaskFactory)a).StartNew((Action)c);
		}

		internal static void CallInitFunctionAuth(object a)
		{
			DaoSwtFunctionAuth.InitFunctionAuth(a);
		}

		internal static bool IsFunctionAuth(object a, EnumSwtFunctionAuth key)
		{
			return ((ModSwtFunctionAuthList)a).IsAuth(key);
		}

		/// <summary>
		/// Turns an integer token into a type handle through KSC1dxCGkK6KMKgoBcL; the handle can
		/// then go to GetTypeFromHandle to obtain the Type that CreateParameterExpression and
		/// CreateConvertExpression take.
		/// </summary>
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			return KSC1dxCGkK6KMKgoBcL.VyGbwECgjHK0ZusDd6E.Ss3ZXrFs88Uqh(token);
		}

		internal static Type GetTypeFromHandle(RuntimeTypeHandle a)
		{
			return Type.GetTypeFromHandle(a);
		}

		/// <summary>
		/// The name c only labels the parameter and may be null; the resulting ParameterExpression
		/// is the root from which Property and Field expressions hang.
		/// </summary>
		internal static object CreateParameterExpression(Type a, object c)
		{
			return Expression.Parameter(a, (string)c);
		}

		internal static object GetMethodFromHandle(RuntimeMethodHandle a)
		{
			return MethodBase.GetMethodFromHandle(a);
		}

		/// <summary>
		/// Expression.Property with a MethodInfo requires a property accessor, so c must be a
		/// getter such as one obtained through GetMethodFromHandle; an ordinary method throws
		/// ArgumentException.
		/// </summary>
		internal static object CreatePropertyExpression(object a, object c)
		{
			return Expression.Property((Expression)a, (MethodInfo)c);
		}

		/// <summary>
		/// Converting lets both sides of CreateEqualExpression share one type, for example an int
		/// member against an int? constant, because Equal throws InvalidOperationException when no
		/// equality operator exists for the two operand types.
		/// </summary>
		internal static object CreateConvertExpression(object a, Type c)
		{
			return Expression.Convert((Expression)a, c);
		}

		/// <summary>
		/// Passing the type explicitly keeps a null value typed; a value not assignable to c throws
		/// ArgumentException.
		/// </summary>
		internal static object CreateConstantExpression(object a, Type c)
		{
			return Expression.Constant(a, c);
		}

		internal static object CreateEqualExpression(object a, object c)
		{
			return Expression.Equal((Expression)a, (Expression)c);
		}

		internal static int GetAuthItemIsopen(object a)
		{
			return ((ModSwtFunctionAuthItem)a).Isopen;
		}

		internal static bool ToBool(object a)
		{
			return BelnoRix.ToBool(a);
		}

		internal static int GetAuthItemAuthCount(object a)
		{
			return ((ModSwtFunctionAuthItem)a).AuthCount;
		}

		internal static DateTime GetAuthItemAuthMaxTime(object a)
		{
			return ((ModSwtFunctionAuthItem)a).AuthMaxTime;
		}

		internal static object GetAuthItemAuthOther(object a)
		{
			return ((ModSwtFunctionAuthItem)a).AuthOther;
		}

		internal static object GetTempImagePath(object a)
		{
			return SwtLRDataPathHelper.GetTempImagePath((string)a);
		}

		/// <summary>
		/// With c true the directory and everything below it is removed; with c false a non-empty
		/// directory throws IOException, and a missing one throws DirectoryNotFoundException either
		/// way.
		/// </summary>
		internal static void DeleteDirectory(object a, bool c)
		{
			Directory.Delete((string)a, c);
		}

		internal static object GetSyncItemLng(object a)
		{
			return ((ModSwtPoolSyncItem)a).Lng;
		}

		internal static bool IsSiteOnlyNad(object a)
		{
			return DingZhiBusinessUtil.JudgeSiteId_Only_NAD((ModSwtPoolSyncItem)a);
		}

		internal static bool IsSiteOnlyNcg(object a)
		{
			return DingZhiBusinessUtil.JudgeSiteId_Only_NCG((ModSwtPoolSyncItem)a);
		}

		internal static bool IsSiteOnlyNcu(object a)
		{
			return DingZhiBusinessUtil.JudgeSiteId_Only_NCU((ModSwtPoolSyncItem)a);
		}

		internal static object GetSyncItemSiteId(object a)
		{
			return ((ModSwtPoolSyncItem)a).SiteId;
		}

		internal static bool IsDbtSiteMatch(object a)
		{
			return BRIBETIXBusinessUtil.IsSiteMatch((string)a);
		}

		internal static bool IsPgtSiteMatch(object a)
		{
			return PGT98595596BusinessUtil.IsSiteMatch((string)a);
		}

		internal static object GetDefaultSettings()
		{
			return Settings.Default;
		}

		internal static object GetSettingsLng(object a)
		{
			return ((Settings)a).lng;
		}

		/// <summary>
		/// Because c is typed object, the single-argument overload is bound even when c is an
		/// array, so "{0}" renders the array as one value and "{1}" throws FormatException;
		/// "{0}.png" with 5 gives "5.png".
		/// </summary>
		internal static object FormatString(object a, object c)
		{
			return string.Format((string)a, c);
		}

		internal static object GetSyncItemUserId(object a)
		{
			return ((ModSwtPoolSyncItem)a).UserID;
		}

		/// <summary>
		/// Returns true once a is queued on the thread pool; a null callback throws
		/// ArgumentNullException instead of returning false.
		/// </summary>
		internal static bool QueueWorkItem(object a)
		{
			return ThreadPool.QueueUserWorkItem((WaitCallback)a);
		}

		internal static object GetSyncItemDouYinAuth(object a)
		{
			return ((ModSwtPoolSyncItem)a).DouYinAuth;
		}

		internal static object CallHttpGetDouYinAccountInfo(object a)
		{
			return DaoDouYinHistory.HttpGetDouYinAccountInfo((string)a);
		}

		/// <summary>
		/// c must be a DouYinAuth or null; any other type throws InvalidCastException before the
		/// property is touched.
		/// </summary>
		internal static void SetSyncItemDouYinAuth(object a, object c)
		{
			((ModSwtPoolSyncItem)a).DouYinAuth = (DouYinAuth)c;
		}

		internal static object GetSwtKeySettingsInfo(object a, EnumSwtSettingParaKey key)
		{
			return ((ModSwtSetting)a).GetSwtKeySettingsInfo(key);
		}

		internal static object SplitString(object a, object c)
		{
			return ((string)a).Split((char[])c);
		}

		internal static object StartTaskAction(object a, object c)
		{
			return ((TaskFactory)a).StartNew((Action)c);
		}

		/// <summary>
		/// A property name that the object lacks yields null rather than an exception, so callers
		/// can test the result for null.
		/// </summary>
		internal static object GetJObjectValue(object a, object c)
		{
			return ((JObject)a)[(string)c];
		}

		internal static object ToObjectString(object a)
		{
			return BelnoRix.ToObjectString(a);
		}

		internal static bool GetLoginIsCdnHttp(object a)
		{
			return ((ModSwtPoolLoginResult)a).IsCdnHttp;
		}

		internal static object GetSyncItemSN(object a)
		{
			return ((ModSwtPoolSyncItem)a).SN;
		}

		internal static object GetSyncItemHost(object a)
		{
			return ((ModSwtPoolSyncItem)a).Host;
		}

		internal static object GetSyncItemCdnQuery(object a)
		{
			return ((ModSwtPoolSyncItem)a).GetCdnQuery();
		}

		internal static object GetHttpHeaders(object a)
		{
			return ((wwHttp)a).Headers;
		}

		/// <summary>
		/// A missing header yields null, and a header stored with several values comes back as one
		/// comma-separated string.
		/// </summary>
		internal static object GetHeaderValue(object a, object c)
		{
			return ((NameValueCollection)a)[(string)c];
		}

		/// <summary>
		/// These setters fill a ModSwtSiteAuthInfo, the type that CallSetSwtAuthInfo hands to
		/// SetSwtAuthInfo together with two strings.
		/// </summary>
		internal static void SetAuthIsLoadAuthOK(object a, bool value)
		{
			((ModSwtSiteAuthInfo)a).IsLoadAuthOK = value;
		}

		internal static void SetAuthSitePurview(object a, object c)
		{
			((ModSwtSiteAuthInfo)a).SitePurview = (string)c;
		}

		internal static DateTime ToDateTime(object a)
		{
			return BelnoRix.ToDateTime(a);
		}

		internal static void SetAuthSiteExpiredate(object a, DateTime value)
		{
			((ModSwtSiteAuthInfo)a).SiteExpiredate = value;
		}

		internal static void SetAuthSiteStartdate(object a, DateTime value)
		{
			((ModSwtSiteAuthInfo)a).SiteStartdate = value;
		}

		internal static void SetAuthSiteOperatorCount(object a, int value)
		{
			((ModSwtSiteAuthInfo)a).SiteOperatorCount = value;
		}

		/// <summary>
		/// Removes the given characters from both ends only, never from the middle, so "/a/b/"
		/// trimmed by '/' gives "a/b".
		/// </summary>
		internal static object TrimChars(object a, object c)
		{
			return ((string)a).Trim((char[])c);
		}

		internal static void SetAuthSiteWebdomain(object a, object c)
		{
			((ModSwtSiteAuthInfo)a).SiteWebdomain = (string)c;
		}

		internal static void CallSetSwtAuthInfo(object a, object c, object e, object g)
		{
			((ModSwtPoolSyncList)a).SetSwtAuthInfo((string)c, (string)e, (ModSwtSiteAuthInfo)g);
		}

		/// <summary>
		/// Count is the number of properties for a JObject and of items for a JArray; both pass the
		/// JContainer cast.
		/// </summary>
		internal static int GetJContainerCount(object a)
		{
			return ((JContainer)a).Count;
		}

		/// <summary>
		/// c must lie between 0 and Count-1, the bound that GetJContainerCount supplies when
		/// looping over the array.
		/// </summary>
		internal static object GetJArrayItem(object a, int c)
		{
			return ((JArray)a)[c];
		}

		/// <summary>
		/// Returns the string StringUtil produces, unlike NewGuid, which returns a System.Guid
		/// value.
		/// </summary>
		internal static object GetNewGuidString()
		{
			return StringUtil.GetNewGuid();
		}

		internal static void CallSaveBase64Image(object a, object c)
		{
			ImageUtil.SaveBase64Image((string)a, (string)c);
		}

		internal static bool GetLoginIsFileUploadUrlSwt(object a)
		{
			return ((ModSwtPoolLoginResult)a).IsFileUploadUrlSwt;
		}

		internal static bool CallAddPostFile(object a, object c, object e)
		{
			return ((wwHttp)a).AddPostFile((string)c, (string)e);
		}

		internal static object CallUploadNewFileServer(object a, int filetype, object c)
		{
			return UploadNewFileServer((ModSwtPoolSyncItem)a, filetype, (string)c);
		}

		/// <summary>
		/// Replaces every occurrence, case-sensitively; an empty c throws ArgumentException, and a
		/// null e deletes the matches.
		/// </summary>
		internal static object ReplaceString(object a, object c, object e)
		{
			return ((string)a).Replace((string)c, (string)e);
		}

		internal static object CheckString(object a)
		{
			return CheckDataUtil.Check_String(a);
		}

		internal static int GetTotalReplayMsgCount(object a)
		{
			return ((ModCurrentChatInfo)a).TotalReplayMsgCount;
		}

		internal static void SetTotalReplayMsgCount(object a, int value)
		{
			((ModCurrentChatInfo)a).TotalReplayMsgCount = value;
		}

		internal static object GetExceptionMessage(object a)
		{
			return ((Exception)a).Message;
		}

		internal static object CallGetChangYongFilePath(object a, object c)
		{
			return SystemPara.GetChangYongFilePath((string)a, (string)c);
		}

		/// <summary>
		/// Name is the last path segment, so a\b\c.txt gives c.txt; a DirectoryInfo also passes
		/// this cast.
		/// </summary>
		internal static object GetFileSystemName(object a)
		{
			return ((FileSystemInfo)a).Name;
		}

		/// <summary>
		/// With e false an existing destination throws IOException; with e true it is overwritten.
		/// </summary>
		internal static void CopyFile(object a, object c, bool e)
		{
			File.Copy((string)a, (string)c, e);
		}

		internal static object GetLoginFileUploadUrl(object a)
		{
			return ((ModSwtPoolLoginResult)a).FileUploadUrl;
		}

		/// <summary>
		/// Reading Length for a file that does not exist throws FileNotFoundException.
		/// </summary>
		internal static long GetFileLength(object a)
		{
			return ((FileInfo)a).Length;
		}

		internal static object GetChatOperator(object a)
		{
			return ((ModChatItem)a).Operator;
		}

		internal static bool CallAcceptTransferChat(object a, object c, object e)
		{
			return AcceptTransferChat((ModSwtPoolSyncItem)a, (string)c, (string)e);
		}

		internal static object GetChatAppID(object a)
		{
			return ((ModChatItem)a).AppID;
		}

		internal static object GetChatAppUserId(object a)
		{
			return ((ModChatItem)a).AppUserId;
		}

		internal static object GetChatSessionID(object a)
		{
			return ((ModChatItem)a).SessionID;
		}

		internal static Guid NewGuid()
		{
			return Guid.NewGuid();
		}

		internal static object GetChatVisitorInfo(object a)
		{
			return ((ModChatItem)a).SwtVisitorInfo;
		}

		internal static object GetVisitorID(object a)
		{
			return ((ModSwtVisitorInfo)a).VisitorID;
		}

		internal static object GetFieldFromHandle(RuntimeFieldHandle a)
		{
			return FieldInfo.GetFieldFromHandle(a);
		}

		/// <summary>
		/// Field counterpart of CreatePropertyExpression, where c is a FieldInfo such as one from
		/// GetFieldFromHandle and a is the owning instance expression.
		/// </summary>
		internal static object CreateFieldExpression(object a, object c)
		{
			return Expression.Field((Expression)a, (FieldInfo)c);
		}

		/// <summary>
		/// OrElse and AndAlso both need boolean operands, such as the results of
		/// CreateEqualExpression, and evaluate the right side only when the left does not already
		/// decide the result.
		/// </summary>
		internal static object CreateOrElseExpression(object a, object c)
		{
			return Expression.OrElse((Expression)a, (Expression)c);
		}

		internal static object CreateAndAlsoExpression(object a, object c)
		{
			return Expression.AndAlso((Expression)a, (Expression)c);
		}

		internal static object GetOperatorStates(object a, object c)
		{
			return ((ModSwtOperatorStatesList)a).Get((string)c);
		}

		internal static int GetOperatorStatesValue(object a)
		{
			return ((ModSwtOperatorStatesItem)a).States;
		}

		internal static bool CallTransferChatForCurrentSite(object a, object c, object e)
		{
			return TransferChatForCurrentSite((ModSwtPoolSyncItem)a, (string)c, (string)e);
		}

		internal static void CallLogOutAutoTransfer(object a)
		{
			LogOutAutoTransfer((ModSwtPoolSyncItem)a);
		}

		/// <summary>
		/// A c equal to the length returns an empty string and a larger c throws
		/// ArgumentOutOfRangeException; "abcd" from 2 gives "cd".
		/// </summary>
		internal static object SubstringFrom(object a, int c)
		{
			return ((string)a).Substring(c);
		}

		/// <summary>
		/// Ordinal, case-sensitive comparison; a null c returns false, while a null a throws
		/// NullReferenceException.
		/// </summary>
		internal static bool StringEquals(object a, object c)
		{
			return ((string)a).Equals((string)c);
		}

		internal static void SetSyncItemState(object a, int value)
		{
			((ModSwtPoolSyncItem)a).State = value;
		}
	}
}
