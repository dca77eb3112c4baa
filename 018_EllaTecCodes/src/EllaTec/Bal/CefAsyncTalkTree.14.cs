/*
 * Provides one-line static adapters that take loosely typed object arguments, cast them to a
 * concrete type and do one thing with them: read or write one member, or make one call into a
 * framework, Newtonsoft.Json, CEF V8 or data-access method. Callers in the CefAsyncTalkTree
 * partial class pass values as object and get object, int, bool or an enum back, so the cast
 * inside each adapter is the only place an argument's type is checked. The adapters share no state
 * and do not depend on one another, so they can be called in any order. Setters change the
 * instance passed in rather than a copy. NoInlining keeps each adapter a separate call in the
 * JIT-compiled code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Chromium.Remote;
using Microsoft.CSharp.RuntimeBinder;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// The cast to ModSwtPoolSyncItem is the only type check: any other object throws
        /// InvalidCastException, and null passes the cast but makes the property read throw
        /// NullReferenceException. The other getters below that cast and then read a member behave
        /// the same way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetPoolItemUserID(object a)
        {
            return ((ModSwtPoolSyncItem)a).UserID;
        }

        /// <summary>
        /// Wraps a .NET string in a new CfrV8Value for the JavaScript side. The result is returned
        /// as object, so the caller gets no compile-time type on it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateV8String(object a)
        {
            return CfrV8Value.CreateString((string)a);
        }

        /// <summary>
        /// Writes into the ModCurrentChatInfo instance passed in, so the change is seen through
        /// every reference to that instance. The string is stored as given, with no check for null
        /// or empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCurrentChatSiteID(object a, object c)
        {
            ((ModCurrentChatInfo)a).SiteID = (string)c;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCurrentChatSessionID(object a, object c)
        {
            ((ModCurrentChatInfo)a).SessionID = (string)c;
        }

        /// <summary>
        /// The status is an int with no range check, so any value, including a negative one, is
        /// stored unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCurrentChatStatus(object a, int value)
        {
            ((ModCurrentChatInfo)a).Status = value;
        }

        /// <summary>
        /// Returns the stored rule value as it is, with no mapping to an enum or a default value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetOthersFriendRules(object a)
        {
            return ((ModSystemSettingInfo)a).Others_Friend_Rules;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsEmptyText(object a)
        {
            // The cast succeeds for null, so null handling is left to BelnoRix.IsEmpty.
            return BelnoRix.IsEmpty((string)a);
        }

        /// <summary>
        /// Reads the integer held by a CfrV8Value. A boxed int passed in place of the V8 value
        /// fails the cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetV8IntValue(object a)
        {
            return ((CfrV8Value)a).IntValue;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SplitText(object a, object c)
        {
            // Returns a string[] as object and keeps empty entries: "a,b,,c" split on ',' gives
            // four items, the third being "". If c is null, Split splits on white-space characters
            // instead.
            return ((string)a).Split((char[])c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int ToIntValue(object a)
        {
            // BelnoRix.ToInt receives the raw object without a cast, so any type can be passed.
            return BelnoRix.ToInt(a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetTextLength(object a)
        {
            // Counts UTF-16 code units, so a character outside the Basic Multilingual Plane counts
            // as 2. A null string throws NullReferenceException.
            return ((string)a).Length;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatArray(object a)
        {
            // Null elements count as empty, so {"a", null, "b"} gives "ab". A null array throws
            // ArgumentNullException.
            return string.Concat((string[])a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatFour(object a, object c, object e, object g)
        {
            // Null arguments become empty strings, so ("a", null, "b", "c") gives "abc". The four
            // parts are joined in the order given.
            return string.Concat((string)a, (string)c, (string)e, (string)g);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool QueueWorkItemWithState(object a, object c)
        {
            // The state object c is handed to the callback when it runs on a pool thread. The true
            // result means only that the work was queued, not that it has run, so the caller does
            // not wait for it.
            return ThreadPool.QueueUserWorkItem((WaitCallback)a, c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetDoubleClickAction(object a)
        {
            return ((ModSystemSettingInfo)a).SystemParaSetting_Double_Click_Action;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsPoolItemAdmin(object a)
        {
            return ((ModSwtPoolSyncItem)a).IsAdmin;
        }

        /// <summary>
        /// The enum value is passed through unchanged, and the permission decision is made entirely
        /// by SwtPurviewUtil.CheckOperatorPurview.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CheckPurview(object a, EnumOperatorPurview k)
        {
            return SwtPurviewUtil.CheckOperatorPurview((ModSwtPoolSyncItem)a, k);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetJsonValue(object a, object c, object e)
        {
            ((JObject)a)[(string)c] = (JToken)e;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetAutoChatShowTip(object a)
        {
            return ((ModSystemSettingInfo)a).SystemParaSetting_Auto_Chat_ShowTip;
        }

        /// <summary>
        /// Takes a bool directly, with no cast, so this adapter cannot fail on the argument's type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateV8Bool(bool a)
        {
            return CfrV8Value.CreateBool(a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetAutoCannShowTip(object a)
        {
            return ((ModSystemSettingInfo)a).SystemParaSetting_Auto_Cann_ShowTip;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetFastAccept(object a)
        {
            return ((ModSystemSettingInfo)a).SystemParaSetting_Fast_Accept;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetFastAcceptRobot(object a)
        {
            return ((ModSystemSettingInfo)a).SystemParaSetting_Fast_AcceptRobot;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatListItem(object a, object c)
        {
            // The key is cast to string. Whatever GetChatItem returns for that key, including any
            // not-found result, is passed on as object without a check.
            return ((ModChatList)a).GetChatItem((string)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatSessionID(object a)
        {
            return ((ModChatItem)a).SessionID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatAppID(object a)
        {
            return ((ModChatItem)a).AppID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatAppUserId(object a)
        {
            return ((ModChatItem)a).AppUserId;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetPoolListItem(object a, object c, object e)
        {
            // Both keys are strings, so passing them in the wrong order still compiles; they must
            // follow the order of ModSwtPoolSyncList.Get.
            return ((ModSwtPoolSyncList)a).Get((string)c, (string)e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddToJsonArray(object a, object c)
        {
            ((JArray)a).Add((JToken)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetLocalDataPath()
        {
            // Reads the static path on every call with no argument, so a caller gets the current
            // value rather than one captured earlier.
            return SystemPara.LocalDataPath;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetPoolItemSiteId(object a)
        {
            return ((ModSwtPoolSyncItem)a).SiteId;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool FolderExists(object a)
        {
            // Returns false instead of throwing when the path is null, empty or malformed, when it
            // names a file, or when the caller lacks permission.
            return Directory.Exists((string)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateFolder(object a)
        {
            // Creates any missing parent folders as well. It does not fail if the folder already
            // exists, and it returns the DirectoryInfo as object.
            return Directory.CreateDirectory((string)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int AddToArrayList(object a, object c)
        {
            // Returns the index the item landed at, so the first Add to an empty list returns 0
            // and Count becomes 1. ArrayList takes c as object, so any value, including null, is
            // accepted without a cast.
            return ((ArrayList)a).Add(c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetArrayListCount(object a)
        {
            return ((ArrayList)a).Count;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object SerializeToFile(object a, object c)
        {
            // The path comes first and the object second. The object is passed without a cast, so
            // its type is left to FileUtil.SerializeObjectToFile.
            return FileUtil.SerializeObjectToFile((string)a, c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void RemoveStringAt(object a, int c)
        {
            ((List<string>)a).RemoveAt(c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetCannUrlJson(object a)
        {
            return ((ModSwtCannUrlItem)a).GetJson();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool QueueWorkItem(object a)
        {
            // This overload gives the callback null as its state; QueueWorkItemWithState is the
            // one that passes a value through.
            return ThreadPool.QueueUserWorkItem((WaitCallback)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool StringEquals(object a, object c)
        {
            // The == operator compares string contents ordinally and never throws: two nulls are
            // equal, and null against "" is not. TextEquals below throws when its first argument
            // is null.
            return (string)a == (string)c;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSessionFilterText()
        {
            // Takes no arguments; the filter text comes entirely from SwtSessionFilterUtil.
            return SwtSessionFilterUtil.GetSessionFilterText();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetLoginSiteID(object a)
        {
            return ((ModLoginUserInfo)a).AccountSiteID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetLoginUserID(object a)
        {
            return ((ModLoginUserInfo)a).AccountUserID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddLog(object a, object c, EnumMainHandle mainHandle, PribeVan handleSub, object e, object g)
        {
            // The four strings sit around the two enum values: a and c go before mainHandle, and e
            // and g go after handleSub. Swapping two strings still compiles, so the order must
            // match DaoLogServer.AddLog.
            DaoLogServer.AddLog((string)a, (string)c, mainHandle, handleSub, (string)e, (string)g);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object IntToJToken(int a)
        {
            // The implicit conversion builds a new integer JValue, so 5 becomes the JSON number 5,
            // which can then go to AddToJsonArray or AddJsonProperty.
            return (JToken)a;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetOperatorStatesItem(object a, object c)
        {
            // Looks an operator up by a single string key. The result goes back as object and is
            // used with GetOperatorName or GetOperatorStates.
            return ((ModSwtOperatorStatesList)a).Get((string)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetOperatorName(object a)
        {
            return ((ModSwtOperatorStatesItem)a).OperatorName;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetOperatorStates(object a)
        {
            return ((ModSwtOperatorStatesItem)a).States;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddJsonProperty(object a, object c, object e)
        {
            ((JObject)a).Add((string)c, (JToken)e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetContainerCount(object a)
        {
            // Counts only direct children: the properties of a JObject or the items of a JArray.
            // For {"a":1,"b":[1,2]} the result is 2.
            return ((JContainer)a).Count;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetPoolItemID(object a)
        {
            return ((ModSwtPoolSyncItem)a).ID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetPoolItemListCount(object a)
        {
            return ((List<ModSwtPoolSyncItem>)a).Count;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToObjectString(object a)
        {
            // The raw object goes to BelnoRix.ToObjectString without a cast, so any type is
            // accepted here.
            return BelnoRix.ToObjectString(a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ThrowException(object a)
        {
            // Forwards the message text and returns the result of LrException.ThrowException as
            // object.
            return LrException.ThrowException((string)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetJsonValue(object a, object c)
        {
            // A missing key returns null without throwing. A key whose JSON value is null returns
            // a JValue of Null type, which is not a C# null, so the two cases need separate
            // checks.
            return ((JObject)a)[(string)c];
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCrossSiteID(object a, object c)
        {
            ((ModSwtCrossSiteItem)a).SiteID = (string)c;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCrossSiteRemark(object a, object c)
        {
            ((ModSwtCrossSiteItem)a).Remark = (string)c;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SaveCrossSite(object a, object c)
        {
            // Both arguments are strings and pass straight through in order; the saving is done
            // entirely by DaoSwtCrossSite.SaveCrossSite.
            DaoSwtCrossSite.SaveCrossSite((string)a, (string)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetExceptionMessage(object a)
        {
            // Returns only the outer exception's message; the text of any inner exceptions is not
            // included.
            return ((Exception)a).Message;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object BoolToJToken(bool a)
        {
            // Converts a bool into a new boolean JValue so it can be added to JObject or JArray
            // containers.
            return (JToken)a;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DeleteCrossSite(object a, object c)
        {
            ((ModSwtCrossSiteList)a).Delete((string)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetCrossSiteJson(object a)
        {
            return ((ModSwtCrossSiteItem)a).GetJson();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetSessionFilterSiteID(object a)
        {
            // Reads the site filter from the settings object, while GetSessionFilterText gets its
            // text from SwtSessionFilterUtil instead.
            return ((ModSystemSettingInfo)a).SessionFilter_SiteID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool TextContains(object a, object c)
        {
            // An ordinal, case-sensitive test: "Chat" does not contain "chat", an empty c always
            // gives true, and a null c throws ArgumentNullException.
            return ((string)a).Contains((string)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsOnlyShowFriendMyDepartment(object a, object c)
        {
            // The decision is made entirely by RENRELIXBusinessUtil.IsOnlyShowFrientMyDepert.
            return RENRELIXBusinessUtil.IsOnlyShowFrientMyDepert((string)a, (ModSwtPoolSyncItem)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsFunctionAuth(object a, EnumSwtFunctionAuth key)
        {
            // The key is an enum and needs no cast. Only the list object is cast, and the answer
            // comes from ModSwtFunctionAuthList.IsAuth.
            return ((ModSwtFunctionAuthList)a).IsAuth(key);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetPageType(object a)
        {
            return ((ModSystemSettingInfo)a).GlobalParaSetting_PageType;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetPoolItemState(object a)
        {
            return ((ModSwtPoolSyncItem)a).State;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsLoginResultOK(object a)
        {
            return ((ModSwtPoolLoginResult)a).IsResultOK;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsNotAdminShowLeave(object a)
        {
            // The single string is passed through unchanged, and the bool result comes from
            // RENRELIXBusinessUtil.
            return RENRELIXBusinessUtil.IsNotAdminShowLiKai((string)a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateArgumentInfo(CSharpArgumentInfoFlags a, object c)
        {
            // Builds one argument descriptor for a dynamic binder call site. The name may be null
            // for a positional argument, and the flags say how the binder treats the argument.
            return CSharpArgumentInfo.Create(a, (string)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToLowerText(object a)
        {
            // Uses the current culture's casing rules, so the result can differ between machines
            // for some letters, such as "I" under Turkish rules.
            return ((string)a).ToLower();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatTwo(object a, object c, object e)
        {
            // Placeholders are filled from c and e in order: "{0}:{1}" with "site" and 7 gives
            // "site:7". A null value formats as empty, and "{2}" throws FormatException.
            return string.Format((string)a, c, e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool JsonContainsKey(object a, object c)
        {
            // Returns true for a key whose JSON value is null, whereas GetJsonValue returns a
            // Null-typed JValue for that same key.
            return ((JObject)a).ContainsKey((string)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetChatItemListCount(object a)
        {
            // Reads the size of a List<ModChatItem>. A list of any other element type fails the
            // cast even when it holds the same objects.
            return ((List<ModChatItem>)a).Count;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static EnumChatState GetChatStatus(object a)
        {
            return ((ModChatItem)a).Status;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetLeftChatJson(object a, object c)
        {
            // The JSON is built by the chat item using the pool item passed as c. Both casts must
            // succeed before that method is called.
            return ((ModChatItem)a).GetJsonForSwtLeftChat((ModSwtPoolSyncItem)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object StringListToArray(object a)
        {
            // ToArray copies the items, so changes made to the list afterwards do not show in the
            // returned array.
            return ((List<string>)a).ToArray();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object JoinText(object a, object c)
        {
            // A null separator counts as empty, and null elements become empty: ("," , {"a", null,
            // "b"}) gives "a,,b".
            return string.Join((string)a, (string[])c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatOperator(object a)
        {
            return ((ModChatItem)a).Operator;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsCanTransfer(object a, object c, object e)
        {
            // The two strings are passed in RENRELIXBusinessUtil.IsCanTransfer's order, and
            // swapping them still compiles.
            return RENRELIXBusinessUtil.IsCanTransfer((string)a, (string)c, (ModSwtPoolSyncItem)e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool TransferChatForCurrentSite(object a, object c, object e)
        {
            // The pool item comes first and two strings follow, in the order of
            // DaoSwtServer.TransferChatForCurrentSite. The transfer result comes back as bool.
            return DaoSwtServer.TransferChatForCurrentSite((ModSwtPoolSyncItem)a, (string)c, (string)e);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static EnumAppType GetChatAppType(object a)
        {
            return ((ModChatItem)a).AppType;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatThree(object a, object c, object e, object g)
        {
            // Fills "{0}", "{1}" and "{2}" from c, e and g in that order. A placeholder numbered 3
            // or higher throws FormatException.
            return string.Format((string)a, c, e, g);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatVisitorInfo(object a)
        {
            return ((ModChatItem)a).SwtVisitorInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetVisitorID(object a)
        {
            return ((ModSwtVisitorInfo)a).VisitorID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatBusinessID(object a)
        {
            return ((ModChatItem)a).BusinessID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object StartTask(object a, object c)
        {
            // The returned Task is typed as object. The action runs on the factory's scheduler,
            // and an exception it throws is stored on the Task rather than thrown from this call.
            return ((TaskFactory)a).StartNew((Action)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void OperateTransferInfo(object a, object c, object e, object g, object i)
        {
            // Five strings pass straight through in order; exchanging any two still compiles, so
            // the order must match DaoACT_COMMON.operate_transferinfo.
            DaoACT_COMMON.operate_transferinfo((string)a, (string)c, (string)e, (string)g, (string)i);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetChatRobotReceive(object a)
        {
            return ((ModChatItem)a).RobotReceive;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool TransferChatForOtherSite(object a, object c, object e, object g, object i, object k)
        {
            // After the pool item come five strings in order. Unlike TransferChatForCurrentSite,
            // this overload also passes site-related values to DaoSwtServer.
            return DaoSwtServer.TransferChatForOtherSite((ModSwtPoolSyncItem)a, (string)c, (string)e, (string)g, (string)i, (string)k);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetProductVersion()
        {
            // Reads the version string that WinForms takes from the running application's assembly
            // attributes.
            return System.Windows.Forms.Application.ProductVersion;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SleepFor(int a)
        {
            // The value is in milliseconds. Zero gives up the rest of the time slice, -1 waits
            // forever, and any other negative value throws ArgumentOutOfRangeException.
            Thread.Sleep(a);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static DateTime GetChatOpenTime(object a)
        {
            return ((ModChatItem)a).OpenTime;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool SetChatType(object a, object c, object e, long ticks)
        {
            // The tick count is passed unchanged as a long, together with the pool item and two
            // strings.
            return DaoSwtServer.SetChatType((ModSwtPoolSyncItem)a, (string)c, (string)e, ticks);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatWeiboInfo(object a)
        {
            return ((ModChatItem)a).WeiboInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetWeiboReceiverID(object a)
        {
            // Used after GetChatWeiboInfo, which returns a chat's Weibo details. If the chat has
            // no such details, the null passes the cast and this read throws
            // NullReferenceException.
            return ((ModWeiboInfo)a).WeiboMsgReceiverID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetWeiboServerUrl(object a)
        {
            return ((ModWeiboInfo)a).WeiboServerUrl;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object InvokeRuntimeHelper(object a, object c, object e, object g, object i, object k, object l)
        {
            // Passes all seven arguments to the method it calls, in the same order and without
            // casts, and returns that method's result unchanged.
            return iiVHWbxpcFlIn0HKa0.XZs9tYRSutMrQHW4ww.k1CjTNrc0F(a, c, e, g, i, k, l);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool TextEquals(object a, object c)
        {
            // An ordinal comparison. A null first argument throws NullReferenceException, and a
            // null second argument returns false.
            return ((string)a).Equals((string)c);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetChatBaiduInfo(object a)
        {
            return ((ModChatItem)a).BaiduTuiGuangInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetQuDaoUid(object a)
        {
            // Chained after GetChatBaiduInfo. A null info object passes the cast and then throws
            // on this read; GetQuDaoSid below behaves the same way.
            return ((ModBaiDuTuiGuangInfo)a).QuDaoUid;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetQuDaoSid(object a)
        {
            return ((ModBaiDuTuiGuangInfo)a).QuDaoSid;
        }
    }
}
