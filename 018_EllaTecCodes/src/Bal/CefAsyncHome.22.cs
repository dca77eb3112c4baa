/*
 * Gives the settings code, the Json.NET handling, the expression-tree building and the chat-pool
 * lookups thin static entry points that all take loosely typed arguments. Each method in Accessors
 * casts its object arguments to the one concrete type it expects and then forwards to a single
 * property, library or helper call. A wrong argument type therefore fails at the cast with
 * InvalidCastException before any state changes. The SessionFilter and Others setters only change
 * the ModSystemSettingInfo instance passed to them; saving goes separately through
 * SaveSystemSettingInfo. SiteIdMatcher keeps one siteid string and tests ModSwtPoolSyncItem
 * objects against it by value.
 */
namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : Net.HtmlUI.JSObject
    {
        private sealed partial class Accessors
        {
            /// <summary>
            /// Casts the first argument to ModSystemSettingInfo and the second to string, then
            /// assigns. A null second argument passes the string cast and is stored as null, while
            /// a non-string such as a boxed int throws. Every string setter below follows the same
            /// cast-then-assign pattern.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterAppType(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_AppType = (string)_p2;
            }
            /// <summary>
            /// A null first argument is not caught by the cast, because casting null to a class
            /// type succeeds. The failure comes at the assignment, as a NullReferenceException.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterSiteID(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_SiteID = (string)_p2;
            }
            /// <summary>
            /// JToken's indexer takes object, so the key can be a property name or a boxed int
            /// index. On a JObject a missing property name yields null rather than an exception,
            /// and the child token comes back boxed as object.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetTokenItem(object _p1, object _p2)
            {
                return ((global::Newtonsoft.Json.Linq.JToken)_p1)[_p2];
            }
            /// <summary>
            /// Returns whatever BelnoRix.ToBool makes of the raw value. This lets a caller turn a
            /// loosely typed value into the bool that the flag setters below take.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool ToBool(object val)
            {
                return BelnoRix.ToBool(val);
            }
            /// <summary>
            /// The flag already arrives as bool, so the only cast here that can fail is the one on
            /// the settings object.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterIgnoreNoWord(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_IgnoreNoWord = value;
            }
            /// <summary>
            /// Stores the flag as given and touches no related property. Any pairing with
            /// SessionFilter_OnlyShowMyChatType has to be kept by the caller.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterOnlyShowMyChat(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_OnlyShowMyChat = value;
            }
            /// <summary>
            /// Stores the string as is; nothing here checks it against the OnlyShowMyChat flag set
            /// just above.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterOnlyShowMyChatType(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_OnlyShowMyChatType = (string)_p2;
            }
            /// <summary>
            /// Plain bool assignment; other settings are not cleared or adjusted when this one
            /// changes.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterOnlyShowLeavePhoneChat(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_OnlyShowLeavePhoneChat = value;
            }
            /// <summary>
            /// String cast and assign; the text is not validated here.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterIgnoreNoWordType(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_IgnoreNoWordType = (string)_p2;
            }
            /// <summary>
            /// The delay time is held as a string, not a number. Nothing here parses it, so "30"
            /// and "abc" are both stored unchanged.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterIgnoreNoWordDelayTime(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_IgnoreNoWordDelayTime = (string)_p2;
            }
            /// <summary>
            /// Reads the same string back, boxed as object. It returns null if null was stored, so
            /// a caller that parses it must handle that case.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetSessionFilterIgnoreNoWordDelayTime(object _p1)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_IgnoreNoWordDelayTime;
            }
            /// <summary>
            /// The property written is SessionFilter_IgnoreWechatTtpe, so a text search for this
            /// method's name will not reach the property.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterIgnoreWechatType(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_IgnoreWechatTtpe = (string)_p2;
            }
            /// <summary>
            /// Writes SessionFilter_IgnoreDouyinTtpe; it uses the same string cast and assign as
            /// the other type setters.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterIgnoreDouyinType(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_IgnoreDouyinTtpe = (string)_p2;
            }
            /// <summary>
            /// Writes SessionFilter_IgnoreKuaishouTtpe with the same string cast.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterIgnoreKuaishouType(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_IgnoreKuaishouTtpe = (string)_p2;
            }
            /// <summary>
            /// The target property begins with a lower-case "ignore", unlike its neighbours; a
            /// case-sensitive search must match that spelling.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterIgnoreJuliangType(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_ignoreJuliangTtpe = (string)_p2;
            }
            /// <summary>
            /// Writes SessionFilter_IgnoreXiaoHSTtpe with the same string cast.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterIgnoreXiaoHSType(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_IgnoreXiaoHSTtpe = (string)_p2;
            }
            /// <summary>
            /// Bool assignment; it does not change the visit time or count limits set below.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterShowVisitingOnly(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_ShowVisitingOnly = value;
            }
            /// <summary>
            /// Stores the int unchecked. Nothing here keeps VisitMinTime at or below VisitMaxTime,
            /// so any ordering between the two must be kept by the caller.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterVisitMinTime(object _p1, int value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_VisitMinTime = value;
            }
            /// <summary>
            /// Stores the upper visit time as given; a value below VisitMinTime is accepted here.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterVisitMaxTime(object _p1, int value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_VisitMaxTime = value;
            }
            /// <summary>
            /// Forwards the raw value to BelnoRix.ToIntZero and returns its int. This gives a
            /// caller the int that the numeric setters below require.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int ToIntZero(object val)
            {
                return BelnoRix.ToIntZero(val);
            }
            /// <summary>
            /// The count limits are stored as given; a negative or zero value is not rejected at
            /// this level.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterWaitingMaxCount(object _p1, int value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_WaitingMaxCount = value;
            }
            /// <summary>
            /// Same unchecked int assignment as the other count limits.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterTerminatedMaxCount(object _p1, int value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_TerminatedMaxCount = value;
            }
            /// <summary>
            /// Same unchecked int assignment as the other count limits.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterVisitingMaxCount(object _p1, int value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_VisitingMaxCount = value;
            }
            /// <summary>
            /// Same unchecked int assignment as the other count limits.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterRobotingMaxCount(object _p1, int value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_RobotingMaxCount = value;
            }
            /// <summary>
            /// The time value is stored as a plain int; no unit conversion or range check happens
            /// here.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterTerminatedTime(object _p1, int value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_TerminatedTime = value;
            }
            /// <summary>
            /// Same plain int assignment as TerminatedTime.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterVisitingTime(object _p1, int value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_VisitingTime = value;
            }
            /// <summary>
            /// Stores the cumulative visit limit unchanged.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterMaxCumulativeVisiteCount(object _p1, int value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_MaxCumulativeVisiteCount = value;
            }
            /// <summary>
            /// Each SetIsFirstAddApptype method writes its bool to its own Others_IsFirstAddApptype
            /// property only, so setting one leaves the others as they were.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetIsFirstAddApptype14(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).Others_IsFirstAddApptype14 = value;
            }
            /// <summary>
            /// Writes only Others_IsFirstAddApptype15.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetIsFirstAddApptype15(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).Others_IsFirstAddApptype15 = value;
            }
            /// <summary>
            /// Writes only Others_IsFirstAddApptype16.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetIsFirstAddApptype16(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).Others_IsFirstAddApptype16 = value;
            }
            /// <summary>
            /// Writes only Others_IsFirstAddApptype17.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetIsFirstAddApptype17(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).Others_IsFirstAddApptype17 = value;
            }
            /// <summary>
            /// Writes only Others_IsFirstAddApptype18.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetIsFirstAddApptype18(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).Others_IsFirstAddApptype18 = value;
            }
            /// <summary>
            /// Writes only Others_IsFirstAddApptype20.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetIsFirstAddApptype20(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).Others_IsFirstAddApptype20 = value;
            }
            /// <summary>
            /// Writes only Others_IsFirstAddApptype21.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetIsFirstAddApptype21(object _p1, bool value)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).Others_IsFirstAddApptype21 = value;
            }
            /// <summary>
            /// The advanced filter is kept as one string; this method does no parsing or splitting.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterAdvancedFilter(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_AdvancedFilter = (string)_p2;
            }
            /// <summary>
            /// The IP list is stored as a single string, and any separator format is left to
            /// whoever reads it.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetSessionFilterIPs(object _p1, object _p2)
            {
                ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p1).SessionFilter_IPs = (string)_p2;
            }
            /// <summary>
            /// Takes no settings argument and simply calls AppConfigClass.SaveSystemSettingInfo.
            /// Edits made through the setters above are saved only if they were made on the
            /// instance that class persists.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SaveSystemSettingInfo()
            {
                global::EllaTec.Codes.Common.AppConfigClass.SaveSystemSettingInfo();
            }
            /// <summary>
            /// Returns the text from SwtSessionFilterUtil.GetSessionFilterText, boxed as object.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetSessionFilterText()
            {
                return global::EllaTec.Codes.Common.SwtSessionFilterUtil.GetSessionFilterText();
            }
            /// <summary>
            /// Casts to StringBuilder and reads its character count; any other type throws at the
            /// cast.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int GetBuilderLength(object _p0)
            {
                return ((global::System.Text.StringBuilder)_p0).Length;
            }
            /// <summary>
            /// string.Concat treats a null argument as empty, so Concat(null, "a") gives "a" rather
            /// than throwing.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object Concat(object _p0, object _p1)
            {
                return string.Concat((string)_p0, (string)_p1);
            }
            /// <summary>
            /// Reads AccountSiteID from a ModLoginUserInfo and returns it boxed.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetAccountSiteID(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModLoginUserInfo)_p0).AccountSiteID;
            }
            /// <summary>
            /// Reads AccountUserID from the same login user type.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetAccountUserID(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModLoginUserInfo)_p0).AccountUserID;
            }
            /// <summary>
            /// Casts the four object arguments to string before calling DaoLogServer.AddLog. Nulls
            /// pass through, but a non-string argument throws at the cast, so in that case nothing
            /// is logged at all.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void AddLog(object _p1, object _p2, global::EllaTec.Codes.Model.Enum.EnumMainHandle mainHandle, global::EllaTec.Codes.Model.Enum.PribeVan handleSub, object _p5, object _p6)
            {
                global::EllaTec.Codes.Dal.DaoLogServer.AddLog((string)_p1, (string)_p2, mainHandle, handleSub, (string)_p5, (string)_p6);
            }
            /// <summary>
            /// string.IsNullOrEmpty returns true both for null and for a zero-length string; any
            /// other type throws at the cast first.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool IsNullOrEmpty(object _p0)
            {
                return string.IsNullOrEmpty((string)_p0);
            }
            /// <summary>
            /// Both operands are cast to string first, so == compares characters ordinally rather
            /// than references. Two separate string objects holding "12" compare equal, and null ==
            /// null is true.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool StringEquals(object _p0, object _p1)
            {
                return (string)_p0 == (string)_p1;
            }
            /// <summary>
            /// Windows Forms clipboard calls need an STA thread and throw ThreadStateException
            /// otherwise. The one-argument SetDataObject also does not keep the data after the
            /// application exits.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void SetClipboardData(object _p0)
            {
                global::System.Windows.Forms.Clipboard.SetDataObject(_p0);
            }
            /// <summary>
            /// Passes the int token to KSC1dxCGkK6KMKgoBcL.VyGbwECgjHK0ZusDd6E.Ss3ZXrFs88Uqh and
            /// returns the handle it yields. Together with GetTypeFromHandle below this turns a
            /// token into a Type.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static global::System.RuntimeTypeHandle ResolveTypeHandle(int token)
            {
                return KSC1dxCGkK6KMKgoBcL.VyGbwECgjHK0ZusDd6E.Ss3ZXrFs88Uqh(token);
            }
            /// <summary>
            /// Type.GetTypeFromHandle returns null for a default (empty) handle, so callers should
            /// not assume a non-null Type.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static global::System.Type GetTypeFromHandle(global::System.RuntimeTypeHandle _p0)
            {
                return global::System.Type.GetTypeFromHandle(_p0);
            }
            /// <summary>
            /// Builds a named ParameterExpression of the given type; the name may be null. Along
            /// with the Property, Field, Constant, Equal, Convert, AndAlso and OrElse wrappers,
            /// this lets a caller assemble a comparison expression tree one node at a time.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ParameterExpression(global::System.Type _p0, object _p1)
            {
                return global::System.Linq.Expressions.Expression.Parameter(_p0, (string)_p1);
            }
            /// <summary>
            /// Returns a MethodBase boxed as object. PropertyExpression later casts it to
            /// MethodInfo, so a constructor handle would fail at that cast.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetMethodFromHandle(global::System.RuntimeMethodHandle _p0)
            {
                return global::System.Reflection.MethodBase.GetMethodFromHandle(_p0);
            }
            /// <summary>
            /// Expression.Property with a MethodInfo treats the method as a property accessor. A
            /// method that is not a get or set accessor makes the library throw ArgumentException.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object PropertyExpression(object _p0, object _p1)
            {
                return global::System.Linq.Expressions.Expression.Property((global::System.Linq.Expressions.Expression)_p0, (global::System.Reflection.MethodInfo)_p1);
            }
            /// <summary>
            /// The value must be assignable to the given type, otherwise Expression.Constant throws
            /// ArgumentException. A null value is allowed only for a reference or nullable type.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ConstantExpression(object _p0, global::System.Type _p1)
            {
                return global::System.Linq.Expressions.Expression.Constant(_p0, _p1);
            }
            /// <summary>
            /// Resolves the field handle to a FieldInfo, boxed so it can be passed to
            /// FieldExpression.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetFieldFromHandle(global::System.RuntimeFieldHandle _p0)
            {
                return global::System.Reflection.FieldInfo.GetFieldFromHandle(_p0);
            }
            /// <summary>
            /// For a static field the instance expression is null; for an instance field it must be
            /// an expression of the declaring type.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object FieldExpression(object _p0, object _p1)
            {
                return global::System.Linq.Expressions.Expression.Field((global::System.Linq.Expressions.Expression)_p0, (global::System.Reflection.FieldInfo)_p1);
            }
            /// <summary>
            /// Expression.Equal throws InvalidOperationException when the two operand types have no
            /// equality operator between them. ConvertExpression can bring them to a common type
            /// first.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object EqualExpression(object _p0, object _p1)
            {
                return global::System.Linq.Expressions.Expression.Equal((global::System.Linq.Expressions.Expression)_p0, (global::System.Linq.Expressions.Expression)_p1);
            }
            /// <summary>
            /// Reads FrontSiteidUserid from a ModCurrentChatInfo.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetFrontSiteidUserid(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModCurrentChatInfo)_p0).FrontSiteidUserid;
            }
            /// <summary>
            /// JObject.Parse throws JsonReaderException on malformed text, and also when the root
            /// is not an object, such as the text "[1]".
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ParseJObject(object _p0)
            {
                return global::Newtonsoft.Json.Linq.JObject.Parse((string)_p0);
            }
            /// <summary>
            /// GetValue(string) does an exact, case-sensitive name match and returns null for a
            /// missing property.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetJObjectValue(object _p0, object _p1)
            {
                return ((global::Newtonsoft.Json.Linq.JObject)_p0).GetValue((string)_p1);
            }
            /// <summary>
            /// Forwards the two strings to ModSwtPoolSyncList.Get; whatever it returns, including
            /// null, is passed back boxed.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetSyncItem(object _p0, object _p1, object _p2)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModSwtPoolSyncList)_p0).Get((string)_p1, (string)_p2);
            }
            /// <summary>
            /// Reads AppUserId from a ModChatItem.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetAppUserId(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatItem)_p0).AppUserId;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static uint ComputeStringHash(object _p0)
            {
                // the compiler's string-switch hash (FNV-1a over the UTF-16 chars); null hashes to 0
                string text = (string)_p0;
                // A null string keeps the hash at 0, so null has a fixed, known hash.
                uint hash = 0;
                if (text != null)
                {
                    hash = 2166136261u;
                    for (int i = 0; i < text.Length; i++)
                    {
                        // The char is XORed into the hash before the multiply, and uint arithmetic
                        // keeps only the low 32 bits in the default unchecked context. Different
                        // strings can give the same value, so a match on the hash alone does not
                        // prove the strings are equal.
                        hash = (text[i] ^ hash) * 16777619u;
                    }
                }
                return hash;
            }
            /// <summary>
            /// Reads UploadSize from a ModSwtPoolLoginResult.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetUploadSize(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModSwtPoolLoginResult)_p0).UploadSize;
            }
            /// <summary>
            /// Reads the IsAdmin flag; CheckOperatorPurview below takes the same ModSwtPoolSyncItem
            /// type, so both checks can run on one item.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool GetIsAdmin(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)_p0).IsAdmin;
            }
            /// <summary>
            /// Casts to ModSwtPoolSyncItem and passes the purview enum to
            /// SwtPurviewUtil.CheckOperatorPurview, returning its answer unchanged.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool CheckOperatorPurview(object _p0, global::EllaTec.Codes.Model.Enum.EnumOperatorPurview k)
            {
                return global::EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview((global::EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)_p0, k);
            }
            /// <summary>
            /// Reads Operator from a ModChatItem.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetOperator(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatItem)_p0).Operator;
            }
            /// <summary>
            /// Reads UserID from a pool sync item, not from a chat item.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetUserID(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)_p0).UserID;
            }
            /// <summary>
            /// Reads SessionID from a ModChatItem.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetSessionID(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatItem)_p0).SessionID;
            }
            /// <summary>
            /// Calls the GetCName method on the chat item rather than reading a property, so any
            /// work that method does runs on each call.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetCName(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatItem)_p0).GetCName();
            }
            /// <summary>
            /// Reads the custom page color theme from the settings object.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetPageColorThemeCustom(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p0).GlobalParaSetting_PageColorThemeCustom;
            }
            /// <summary>
            /// JObject.Add throws ArgumentException if the object already has a property with that
            /// name, so a name can be added only once.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void AddJObjectProperty(object _p0, object _p1, object _p2)
            {
                ((global::Newtonsoft.Json.Linq.JObject)_p0).Add((string)_p1, (global::Newtonsoft.Json.Linq.JToken)_p2);
            }
            /// <summary>
            /// Returns the theme-open setting as an int, with no conversion.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int GetPageColorThemeCustomOpen(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModSystemSettingInfo)_p0).GlobalParaSetting_PageColorThemeCustomOpen;
            }
            /// <summary>
            /// The implicit int-to-JToken conversion wraps the number in a JValue. An int such as
            /// the theme-open setting can then be handed to AddJObjectProperty.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ToJToken(int _p0)
            {
                return (global::Newtonsoft.Json.Linq.JToken)_p0;
            }
            /// <summary>
            /// Returns -1 when the substring is absent. For "a/b/c" and "/" it returns 3, and
            /// Substring with 3 + 1 then gives "c".
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int LastIndexOf(object _p0, object _p1)
            {
                return ((string)_p0).LastIndexOf((string)_p1);
            }
            /// <summary>
            /// A start index beyond the string length throws ArgumentOutOfRangeException. So does
            /// passing the -1 from a failed LastIndexOf directly.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object Substring(object _p0, int _p1)
            {
                return ((string)_p0).Substring(_p1);
            }
            /// <summary>
            /// For "a/b/c" with start 0 and length 3 this yields "a/b". A range running past the
            /// end throws ArgumentOutOfRangeException.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object Substring(object _p0, int _p1, int _p2)
            {
                return ((string)_p0).Substring(_p1, _p2);
            }
            /// <summary>
            /// Forwards the two strings to ResourceLoader.LoadText and returns its text boxed.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object LoadText(object _p0, object _p1)
            {
                return global::EllaTec.Codes.Common.ResourceLoader.LoadText((string)_p0, (string)_p1);
            }
            /// <summary>
            /// Both operands must be bool-typed expressions, and the right side is evaluated only
            /// when the left is true.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object AndAlsoExpression(object _p0, object _p1)
            {
                return global::System.Linq.Expressions.Expression.AndAlso((global::System.Linq.Expressions.Expression)_p0, (global::System.Linq.Expressions.Expression)_p1);
            }
            /// <summary>
            /// Wraps the expression in a conversion to the given type. This is used to align
            /// operand types before Equal or the logical combinators.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object ConvertExpression(object _p0, global::System.Type _p1)
            {
                return global::System.Linq.Expressions.Expression.Convert((global::System.Linq.Expressions.Expression)_p0, _p1);
            }
            /// <summary>
            /// Both operands must be bool-typed, and the right side is evaluated only when the left
            /// is false.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object OrElseExpression(object _p0, object _p1)
            {
                return global::System.Linq.Expressions.Expression.OrElse((global::System.Linq.Expressions.Expression)_p0, (global::System.Linq.Expressions.Expression)_p1);
            }
            /// <summary>
            /// HttpUtility.UrlEncode encodes as UTF-8 and turns spaces into "+", so "a b&amp;c"
            /// becomes "a+b%26c". A null input returns null.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object UrlEncode(object _p0)
            {
                return global::System.Web.HttpUtility.UrlEncode((string)_p0);
            }
            /// <summary>
            /// Three-string form of Concat; null parts count as empty.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object Concat(object _p0, object _p1, object _p2)
            {
                return string.Concat((string)_p0, (string)_p1, (string)_p2);
            }
            /// <summary>
            /// Reads the int States from an operator states item.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int GetStates(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModSwtOperatorStatesItem)_p0).States;
            }
            /// <summary>
            /// Reads OperatorName from the same operator states type.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetOperatorName(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModSwtOperatorStatesItem)_p0).OperatorName;
            }
            /// <summary>
            /// The explicit JToken-to-int conversion throws when the token is null or holds a value
            /// that cannot convert to an integer.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int TokenToInt(object _p0)
            {
                return (int)(global::Newtonsoft.Json.Linq.JToken)_p0;
            }
            /// <summary>
            /// A null token gives null. An object or array token cannot be converted to string and
            /// throws ArgumentException.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object TokenToString(object _p0)
            {
                return (string)(global::Newtonsoft.Json.Linq.JToken)_p0;
            }
            /// <summary>
            /// Reads StartTime from a ModChatItem; DateTime is a value type, so no null case
            /// arises.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static global::System.DateTime GetStartTime(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatItem)_p0).StartTime;
            }
            /// <summary>
            /// Returns the chat's Status as its enum type, so it can be compared without a cast.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static global::EllaTec.Codes.Model.Enum.EnumChatState GetStatus(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatItem)_p0).Status;
            }
            /// <summary>
            /// Reads IsRemove from a ModChatItem.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool GetIsRemove(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatItem)_p0).IsRemove;
            }
            /// <summary>
            /// Returns the chat's MsgList boxed as object.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetMsgList(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatItem)_p0).MsgList;
            }
            /// <summary>
            /// Casts to ModChatMsgList and calls its GetNoReadCount; any other type throws at the
            /// cast.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static int GetNoReadCount(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatMsgList)_p0).GetNoReadCount();
            }
            /// <summary>
            /// Reads MsgSource from a single message item, not from the chat.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static global::EllaTec.Codes.Model.Enum.EnumMsgSource GetMsgSource(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatMsgItem)_p0).MsgSource;
            }
            /// <summary>
            /// Reads MsgOperator from a message item.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetMsgOperator(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatMsgItem)_p0).MsgOperator;
            }
            /// <summary>
            /// Reads IsRobot from a message item.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool GetIsRobot(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatMsgItem)_p0).IsRobot;
            }
            /// <summary>
            /// Returns the chat's AppType as its enum type.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static global::EllaTec.Codes.Model.Enum.EnumAppType GetAppType(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModChatItem)_p0).AppType;
            }
        }
        private sealed partial class SiteIdMatcher
        {
            /// <summary>
            /// Set by the caller after construction. If it is never set it stays null, and Matches
            /// then accepts only items whose SiteId is also null.
            /// </summary>
            public string siteid;
            /// <summary>
            /// Runs Initialize and then passes the new instance to dwToGg7eyOBjx544wHJ9. At both
            /// calls siteid is still null, because the constructor takes no site id.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public SiteIdMatcher()
            {
                Initialize();
                dwToGg7eyOBjx544wHJ9(this);
            }
            /// <summary>
            /// The obfuscator runtime hook the constructor calls on the new instance; it is not in the
            /// repo and does nothing here (obfuscator runtime calls get do-nothing stand-ins).
            /// </summary>
            internal static void dwToGg7eyOBjx544wHJ9(object instance)
            {
            }
            /// <summary>
            /// GetSiteId's boxed result is cast to string and compared with == by value, so "12"
            /// matches another "12" instance. A null item throws NullReferenceException, and the
            /// bool-returning signature lets the method serve as a Predicate or Func delegate.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal bool Matches(global::EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem o)
            {
                return (string)GetSiteId(o) == siteid;
            }
            /// <summary>
            /// This is static but called from the constructor, so it runs again for each new
            /// matcher rather than once per type.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void Initialize()
            {
                QoCqgXCa54BvGANvuai.WcUDqECQubBHMLEqbUb.yn0ZXrWzArOxm();
            }
            /// <summary>
            /// Returns a constant and reads no state.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool ReturnTrue()
            {
                return true;
            }
            /// <summary>
            /// Returns a constant and reads no state.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static bool ReturnFalse()
            {
                return false;
            }
            /// <summary>
            /// Casts to ModSwtPoolSyncItem and returns its SiteId boxed; Matches casts it back to
            /// string for the comparison.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static object GetSiteId(object _p0)
            {
                return ((global::EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)_p0).SiteId;
            }
        }
    }
}
