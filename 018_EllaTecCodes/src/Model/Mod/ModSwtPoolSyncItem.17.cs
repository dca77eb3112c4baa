/*
 * Gathers static forwarding helpers for the pool sync item. Each one takes its operands as object
 * or as a plain value, casts them to the type the target needs, and performs a single call,
 * property read or write, indexer access or operator. No helper keeps state or touches instance
 * fields, so calling order only matters where the wrapped API itself needs it, as in the
 * DataSet/enumerator and JObject/JToken groups. The casts are the only checks: a wrong runtime
 * type throws InvalidCastException before the target runs, and a null passes the cast, so what
 * follows depends on the member used. The NoInlining attribute keeps the JIT from inlining any of
 * them, so each stays its own call and stack frame.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Threading;
using EllaTec.Codes.Http;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 池同步项目
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
    	/// <summary>
    	/// Casts both arguments to string and returns the verdict of PublicData.NoViewLocation
    	/// unchanged; a non-string argument throws InvalidCastException here, before that check
    	/// runs.
    	/// </summary>
    	[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsNoViewLocation (object a, object c)
		{
			return EllaTec.Codes.Common.SwtBusiness.PublicData.NoViewLocation ((string)a, (string)c);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetVisitorUserName (object a)
		{
			return ((ModSwtVisitorInfo)a).UserName;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object BuildGuestName (object a, object c, object e)
		{
			return CheckDataUtil.buildguestname ((string)a, (string)c, (string)e);
		}

		/// <summary>
		/// Forwards the two strings to CheckDataUtil and hands back its result as object, so
		/// callers cast it back to string themselves.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object MakeSystemNoticeHtml (object a, object c)
		{
			return CheckDataUtil.MakePopStyleSystemNoticeHtmlForChatMain ((string)a, (string)c);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static long GetLoginPurview (object a)
		{
			return ((ModSwtPoolLoginResult)a).Purview;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetJObjectValue (object a, object c)
		{
			// Reads a property by name; the JObject indexer returns null rather than throwing when
			// the property is absent, so the result must be tested before use.
			return ((JObject)a)[(string)c];
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetJTokenValue (object a, object c)
		{
			// The key stays an object, so the same helper can index a JObject by property name or
			// a JArray by int position; indexing a plain value token throws
			// InvalidOperationException.
			return ((JToken)a)[c];
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ToLowerText (object a)
		{
			// ToLower follows the current culture, so the result can differ by machine locale (the
			// Turkish dotted and dotless I, for example); a null string throws
			// NullReferenceException.
			return ((string)a).ToLower ();
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AddErrorLog (object a)
		{
			ErrorLog.AddLog ((string)a);
		}

		/// <summary>
		/// The argument goes to BelnoRix.ToBool uncast, so any object, including null or DBNull,
		/// reaches that method as it is.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool ToBoolValue (object a)
		{
			return BelnoRix.ToBool (a);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object NewGuid ()
		{
			return StringUtil.GetNewGuid ();
		}

		/// <summary>
		/// Returns the table's live column collection, so anything added through AddTableColumn or
		/// AddColumn changes the table itself.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetTableColumns (object a)
		{
			return ((DataTable)a).Columns;
		}

		/// <summary>
		/// Turns a runtime type handle into the Type object that AddTableColumn takes as the new
		/// column's data type.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static Type GetTypeFromHandle (RuntimeTypeHandle a)
		{
			return System.Type.GetTypeFromHandle (a);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object AddTableColumn (object a, object c, Type e)
		{
			return ((DataColumnCollection)a).Add ((string)c, e);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetDataSetTables (object a)
		{
			return ((DataSet)a).Tables;
		}

		/// <summary>
		/// A table already owned by another DataSet, or one whose name is already in this
		/// collection, is rejected with an exception instead of being shared.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AddTable (object a, object c)
		{
			((DataTableCollection)a).Add ((DataTable)c);
		}

		/// <summary>
		/// The string goes through Json.NET's conversion to JToken, so the result is a new
		/// string-valued JValue that SetJObjectValue can store.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object StringToJToken (object a)
		{
			return (JToken)(string)a;
		}

		/// <summary>
		/// Adds the property or replaces an existing one of the same name. The value is cast, not
		/// converted, to JToken, so a raw string or int must first pass through StringToJToken or
		/// IntToJToken or the cast throws InvalidCastException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetJObjectValue (object a, object c, object e)
		{
			((JObject)a)[(string)c] = (JToken)e;
		}

		/// <summary>
		/// Converts the int to an integer JValue, so 5 is written as the JSON number 5 rather than
		/// the string "5".
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object IntToJToken (int a)
		{
			return (JToken)a;
		}

		/// <summary>
		/// Reads the login result text; SetLoginResultText writes the same property, while
		/// IsLoginResultOK and IsLoginCdnHttp read separate flags of the same object.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetLoginResultText (object a)
		{
			return ((ModSwtPoolLoginResult)a).Result;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsLoginResultOK (object a)
		{
			return ((ModSwtPoolLoginResult)a).IsResultOK;
		}

		/// <summary>
		/// The key is passed as the enum value itself, so only the function list object is cast.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsFunctionAuth (object a, EnumSwtFunctionAuth key)
		{
			return ((ModSwtFunctionAuthList)a).IsAuth (key);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsLoginCdnHttp (object a)
		{
			return ((ModSwtPoolLoginResult)a).IsCdnHttp;
		}

		/// <summary>
		/// DateTime equality compares ticks only and ignores Kind, so a UTC value and a local value
		/// with the same clock reading count as equal; DateTimeEqual and DateTimeLessThan behave
		/// the same way.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool DateTimeNotEqual (DateTime a, DateTime c)
		{
			return a != c;
		}

		/// <summary>
		/// Returns a minus c, which is negative when c is later: 10:00 minus 09:30 gives +30
		/// minutes, and the reverse gives -30 minutes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static TimeSpan SubtractDateTime (DateTime a, DateTime c)
		{
			return a - c;
		}

		/// <summary>
		/// The site auth readers in this group each cast to ModSwtSiteAuthInfo and return one
		/// property; the operator count and purview text feed GetSiteVersion, and the start and
		/// expiry dates feed GetExpireDateDes.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetSiteOperatorCount (object a)
		{
			return ((ModSwtSiteAuthInfo)a).SiteOperatorCount;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetSiteWebdomain (object a)
		{
			return ((ModSwtSiteAuthInfo)a).SiteWebdomain;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetSitePurview (object a)
		{
			return ((ModSwtSiteAuthInfo)a).SitePurview;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetSiteVersion (object a, int siteoperatorcount)
		{
			return SwtPurviewUtil.GetSiteVersion ((string)a, siteoperatorcount);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetProductVersion ()
		{
			return Application.ProductVersion;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static DateTime GetSiteStartdate (object a)
		{
			return ((ModSwtSiteAuthInfo)a).SiteStartdate;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static DateTime GetSiteExpiredate (object a)
		{
			return ((ModSwtSiteAuthInfo)a).SiteExpiredate;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetExpireDateDes (DateTime siteStartdate, DateTime siteExpiredate)
		{
			return SwtPurviewUtil.GetExpireDateDes (siteStartdate, siteExpiredate);
		}

		/// <summary>
		/// A Thread can be started only once; a second Start on the same object throws
		/// ThreadStateException, even after the thread has finished and IsThreadAlive returns
		/// false.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void StartThread (object a)
		{
			((Thread)a).Start ();
		}

		/// <summary>
		/// Forwards the site id string to a site-specific match check; IsLanvoZaSite below does the
		/// same with another check, and both return the callee's bool untouched.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsCustomSiteMatch (object a)
		{
			return DingZhi.DRAVONIA.DRAVONIABusinessUtil.IsSiteMatch ((string)a);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsLanvoZaSite (object a)
		{
			return DingZhi.ZENNETEC.ZENNETECBusinessUtil.IsLvChongChong ((string)a);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsAutoDownHistory (object a)
		{
			return ((ModSystemSettingInfo)a).SystemParaSetting_autodownhistory;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsLoggerActivity ()
		{
			return TimestampHelper.IsLoggerActivity ();
		}

		/// <summary>
		/// Only the last argument is cast, to ModSwtPoolSyncItem; the download type and the time
		/// range pass through as typed values.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void StartDownHistory (EnumDownHistoryType _callForm, DateTime startTime, DateTime endTime, object a)
		{
			ModSwtDownHistory.StartDownload (_callForm, startTime, endTime, (ModSwtPoolSyncItem)a);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetLoginResultText (object a, object c)
		{
			((ModSwtPoolLoginResult)a).Result = (string)c;
		}

		/// <summary>
		/// Both string arguments go to the chat list in the order given, and the removal result
		/// comes back as object.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object RemoveSessionBySite (object a, object c, object e)
		{
			return ((ModChatList)a).RemoveSessionBySite ((string)c, (string)e);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ExitAllOtherApplication ()
		{
			AppSendParaUtil.ExitAllOtherApplication ();
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsThreadAlive (object a)
		{
			return ((Thread)a).IsAlive;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AbortThread (object a)
		{
			((Thread)a).Abort ();
		}

		/// <summary>
		/// The mode is stored as a plain int, so any number passes through here; what each value
		/// means is left to wwHttp.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetHttpPostMode (object a, int value)
		{
			((wwHttp)a).PostMode = value;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetHttpKeepAlive (object a, bool value)
		{
			((wwHttp)a).KeepAlive = value;
		}

		/// <summary>
		/// Blocks the calling thread for the given milliseconds: 0 only yields the rest of the time
		/// slice, -1 waits forever, and any other negative value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SleepThread (int a)
		{
			Thread.Sleep (a);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AddHttpPostKey (object a, object c, object e)
		{
			((wwHttp)a).AddPostKey ((string)c, (string)e);
		}

		/// <summary>
		/// Returns a copy with e characters removed from index c, so "abcdef" with 1 and 2 gives
		/// "adef"; a range past the end throws ArgumentOutOfRangeException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object RemoveText (object a, int c, int e)
		{
			return ((string)a).Remove (c, e);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetChatSiteID (object a)
		{
			return ((ModCurrentChatInfo)a).SiteID;
		}


		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsSeeInputting (object a)
		{
			return ((ModSystemSettingInfo)a).SystemParaSetting_see_inputting;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetChatInputID (object a)
		{
			return ((ModCurrentChatInfo)a).InputID;
		}

		/// <summary>
		/// Passes the URL string to wwHttp.GetUrlStream; IsHttpError and GetHttpErrorMsg read the
		/// same object's error state afterwards.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetHttpUrlStream (object a, object c)
		{
			return ((wwHttp)a).GetUrlStream ((string)c);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetWatcherUtil ()
		{
			return AsApplication.ellatecWatcherUtil;
		}

		/// <summary>
		/// Takes the object returned by GetWatcherUtil; the payload must already be a JObject,
		/// built for example with SetJObjectValue.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SendMsgToWatcher (object a, EllatecWatcherUtil.EnumAction action, object c)
		{
			((EllatecWatcherUtil)a).SendMsgToWatcher (action, (JObject)c);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsHttpError (object a)
		{
			return ((wwHttp)a).Error;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool DateTimeEqual (DateTime a, DateTime c)
		{
			return a == c;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool DateTimeLessThan (DateTime a, DateTime c)
		{
			return a < c;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetHttpErrorMsg (object a)
		{
			return ((wwHttp)a).ErrorMsg;
		}

		/// <summary>
		/// Overwrites the wwHttp error text; SetLoginResultErrorMsg below writes a separate field
		/// on the login result.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetHttpErrorMsg (object a, object c)
		{
			((wwHttp)a).ErrorMsg = (string)c;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetLoginResultErrorMsg (object a, object c)
		{
			((ModSwtPoolLoginResult)a).ResultErrorMsg = (string)c;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsLostConnectionWarning (object a)
		{
			return ((ModSwtSetting)a).Remind_LostConnection_ShowWarning;
		}


		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetChatInputMsgContent (object a)
		{
			return ((ModCurrentChatInfo)a).InputMsgContent;
		}

		/// <summary>
		/// The callback must already be a WaitCallback, since a cast cannot convert another
		/// delegate type; c becomes its state argument on a pool thread, and the bool tells whether
		/// it was queued.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool QueueUserWorkItem (object a, object c)
		{
			return ThreadPool.QueueUserWorkItem ((WaitCallback)a, c);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetHttpHeaders (object a)
		{
			return ((wwHttp)a).Headers;
		}

		/// <summary>
		/// NameValueCollection returns null for a missing key and joins several values stored under
		/// one key with commas.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetHeaderValue (object a, object c)
		{
			return ((System.Collections.Specialized.NameValueCollection)a)[(string)c];
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetRefreshHomeAuth (object a, bool value)
		{
			((ModSwtSiteAuthInfo)a).IsRefreshHomeAuth = value;
		}

		/// <summary>
		/// IsLoadAuthOK and IsRefreshHomeAuth only read flags; SetRefreshHomeAuth above is the
		/// writer of the second one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsLoadAuthOK (object a)
		{
			return ((ModSwtSiteAuthInfo)a).IsLoadAuthOK;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool IsRefreshHomeAuth (object a)
		{
			return ((ModSwtSiteAuthInfo)a).IsRefreshHomeAuth;
		}

		/// <summary>
		/// Start resumes a stopped Stopwatch without resetting it, so elapsed time adds up across
		/// Start and Stop pairs.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void StartStopwatch (object a)
		{
			((System.Diagnostics.Stopwatch)a).Start ();
		}

		/// <summary>
		/// Removes every row from every table but keeps tables, columns and relations, so the same
		/// schema can be filled again.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ClearDataSet (object a)
		{
			((DataSet)a).Clear ();
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ClearDataTable (object a)
		{
			((DataTable)a).Clear ();
		}

		/// <summary>
		/// Forwards the reader and flag to wwHttp.jieya_Stream and returns its result as object.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object DecompressStream (object a, object c, bool noz)
		{
			return ((wwHttp)a).jieya_Stream ((StreamReader)c, noz);
		}

		/// <summary>
		/// Length works only on seekable streams; a stream that cannot seek throws
		/// NotSupportedException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static long GetStreamLength (object a)
		{
			return ((Stream)a).Length;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int ToIntValue (object a)
		{
			return BelnoRix.ToInt (a);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static long ToLongValue (object a)
		{
			return BelnoRix.ToLong (a);
		}

		/// <summary>
		/// ReadLine returns null at end of input, which is how a read loop knows to stop; the line
		/// terminator is not part of the returned text.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ReadTextLine (object a)
		{
			return ((TextReader)a).ReadLine ();
		}

		/// <summary>
		/// Returns the XmlReadMode actually used, which, when Auto was asked for, tells whether a
		/// schema was read, inferred, or a diffgram was loaded.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static XmlReadMode ReadDataSetXml (object a, object c, XmlReadMode e)
		{
			return ((DataSet)a).ReadXml ((Stream)c, e);
		}

		/// <summary>
		/// InternalDataCollectionBase is the base of the table, column and row collections, so this
		/// one helper counts any of them.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetCollectionCount (object a)
		{
			return ((InternalDataCollectionBase)a).Count;
		}

		/// <summary>
		/// Valid positions run from 0 to Count minus 1; any other index throws
		/// IndexOutOfRangeException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetTableAt (object a, int c)
		{
			return ((DataTableCollection)a)[c];
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetTableRows (object a)
		{
			return ((DataTable)a).Rows;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object FormatDateTime (DateTime dateTime)
		{
			return BelnoRix.ToDateTimeFormat_YMDHMSFFFF_String (dateTime);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool ContainsColumn (object a, object c)
		{
			return ((DataColumnCollection)a).Contains ((string)c);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetColumnDefaultValue (object a, object c)
		{
			((DataColumn)a).DefaultValue = c;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AddColumn (object a, object c)
		{
			((DataColumnCollection)a).Add ((DataColumn)c);
		}

		/// <summary>
		/// Enumeration follows the usual IEnumerator order: call MoveEnumeratorNext first and read
		/// GetEnumeratorCurrent only while the last move returned true; changing the collection
		/// mid-loop breaks the enumerator.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetCollectionEnumerator (object a)
		{
			return ((InternalDataCollectionBase)a).GetEnumerator ();
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetEnumeratorCurrent (object a)
		{
			return ((System.Collections.IEnumerator)a).Current;
		}

		/// <summary>
		/// Writes a cell by column name; a name not in the table throws ArgumentException, and a
		/// value the column's type cannot take also fails.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetRowValue (object a, object c, object e)
		{
			((DataRow)a)[(string)c] = e;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool MoveEnumeratorNext (object a)
		{
			return ((System.Collections.IEnumerator)a).MoveNext ();
		}

		/// <summary>
		/// Any IDisposable can be passed; an object that does not implement it throws
		/// InvalidCastException before anything is disposed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void DisposeObject (object a)
		{
			((IDisposable)a).Dispose ();
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SaveSwtMessage (object a, object c)
		{
			SwtDebugUtil.SaveSwtMessage ((string)a, (DataSet)c);
		}

		/// <summary>
		/// Returns a DataRow array that is empty rather than null when no row matches the filter
		/// expression.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object SelectRows (object a, object c)
		{
			return ((DataTable)a).Select ((string)c);
		}

		/// <summary>
		/// Evaluates an aggregate such as Sum(x) over the rows matching the filter; over no rows
		/// most aggregates yield DBNull.Value, while Count yields 0.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ComputeTable (object a, object c, object e)
		{
			return ((DataTable)a).Compute ((string)c, (string)e);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetRowAt (object a, int c)
		{
			return ((DataRowCollection)a)[c];
		}

		/// <summary>
		/// An empty cell comes back as DBNull.Value, not null, so comparing the result with null
		/// does not detect it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetRowValue (object a, object c)
		{
			return ((DataRow)a)[(string)c];
		}

		/// <summary>
		/// Uses the current culture and throws rather than returning a default: FormatException for
		/// text like "12a", OverflowException beyond the Int32 range, and ArgumentNullException for
		/// null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int ParseInt (object a)
		{
			return int.Parse ((string)a);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static DateTime ToDateTimeValue (object a)
		{
			return BelnoRix.ToDateTime (a);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetIntListCount (object a)
		{
			return ((System.Collections.Generic.List<int>)a).Count;
		}

		/// <summary>
		/// Passes the string and all six flags straight through in the same order to
		/// StringUtil.GetStringFirstValue.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetStringFirstValue (object a, bool isnumber, bool isdouble, bool islowerletter, bool isupperletter, bool isxiahuaxian, bool ishengxian)
		{
			return StringUtil.GetStringFirstValue ((string)a, isnumber, isdouble, islowerletter, isupperletter, isxiahuaxian, ishengxian);
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetDefaultView (object a)
		{
			return ((DataTable)a).DefaultView;
		}

		/// <summary>
		/// DefaultView is one shared view per table, so a filter set here stays in force for every
		/// other user of that view until it is replaced; ViewToTable then copies only the visible
		/// rows into a new table.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetRowFilter (object a, object c)
		{
			((DataView)a).RowFilter = (string)c;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object ViewToTable (object a)
		{
			return ((DataView)a).ToTable ();
		}

		/// <summary>
		/// Clear empties the list in place and keeps its capacity, so every holder of the same list
		/// reference sees it empty.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void ClearStringList (object a)
		{
			((System.Collections.Generic.List<string>)a).Clear ();
		}

		/// <summary>
		/// Task.Factory is the shared default factory, so tasks it starts run on the default task
		/// scheduler.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetTaskFactory ()
		{
			return Task.Factory;
		}

		[System.Runtime.CompilerServices.MethodImpl (System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetTaskListCount (object a)
		{
			return ((System.Collections.Generic.List<Task>)a).Count;
		}
	}
}
