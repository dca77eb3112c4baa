/*
 * Thin static adapters that take loosely typed object arguments, cast them to concrete types, and
 * forward to one property, method or library call. The types include JSON tokens, chat and script
 * models, expression trees, tasks and strings. Each adapter is marked NoInlining, so every call
 * keeps its own stack frame instead of being folded into the caller by the JIT. No adapter holds
 * state of its own, but the setters write members of SystemPara or of the item passed in. A wrong
 * runtime type fails at the cast with InvalidCastException, and a null target fails at the member
 * access with NullReferenceException.
 */
using System;
using System.Reflection.Emit;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using System.Data.SqlClient;
using Dapper;
using System.Linq.Expressions;
using System.Timers;
using System.Threading.Tasks;
using EllaTec.Codes.DingZhi.VELNENO;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model;
using Timer = System.Timers.Timer;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using Task = System.Threading.Tasks.Task;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
		/// <summary>
		/// Writes the SyncDouYinVideo_LastTime member of SystemPara, so later readers in the
		/// process see this time; no lock is taken around the write.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSyncDouYinVideoLastTime(DateTime value)
		{
		    EllaTec.Codes.Pool.SystemPara.SyncDouYinVideo_LastTime = value;
		}

		/// <summary>
		/// JObject.ContainsKey checks only top-level property names, so a nested path such as "a.b"
		/// is not found. A first argument that is not a JObject throws InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool JObjectContainsKey(object a, object c){
		return ((Newtonsoft.Json.Linq.JObject)a).ContainsKey((string)c);
		}

		/// <summary>
		/// The JObject string indexer returns null for a missing property instead of throwing, so
		/// callers must test the result, or check JObjectContainsKey first, before using the token.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object JObjectGetItem(object a, object c){
		return ((Newtonsoft.Json.Linq.JObject)a)[(string)c];
		}

		/// <summary>
		/// The value is passed on uncast, so any type is accepted here and the conversion is left
		/// to BelnoRix.ToObjectString.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ToObjectString(object a){
		return BelnoRix.ToObjectString(a);
		}

		/// <summary>
		/// HttpUtility.UrlEncode uses UTF-8 and turns spaces into '+', so "a b&amp;c" becomes
		/// "a+b%26c"; a null string yields null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object UrlEncode(object a){
		return System.Web.HttpUtility.UrlEncode((string)a);
		}

		/// <summary>
		/// A single write of SyncNotice_LastTime on SystemPara, in the same pattern as the other
		/// time setters here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSyncNoticeLastTime(DateTime value)
		{
		    EllaTec.Codes.Pool.SystemPara.SyncNotice_LastTime = value;
		}

		/// <summary>
		/// Reads Others_FunctionData from a ModSystemSettingInfo; a null settings object throws at
		/// the property access.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetOthersFunctionData(object a){return ((EllaTec.Codes.Model.Mod.ModSystemSettingInfo)a).Others_FunctionData;}

		/// <summary>
		/// Uses the default JsonConvert settings, so the output is compact with no indentation;
		/// SerializeObjectFormatted is the variant that takes a Formatting value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SerializeObject(object a){
		return Newtonsoft.Json.JsonConvert.SerializeObject(a);
		}

		/// <summary>
		/// The string cast lets null through to ErrorLog.AddLogOneDay, but any non-string argument
		/// throws before anything is logged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddErrorLogOneDay(object a){
		 ErrorLog.AddLogOneDay((string)a); 
		}

		/// <summary>
		/// Requires a JArray; a JObject or any other token kind throws InvalidCastException before
		/// DaoAccount is reached.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void UpdateFunctionData(object a){
		EllaTec.Codes.Dal.DaoAccount.UpdateFunctionData((Newtonsoft.Json.Linq.JArray)a); 
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object DownLoadBigImagePath(object a){
		return EllaTec.Codes.Pool.SystemPara.DownLoadBigImagePath((string)a);
		}

		/// <summary>
		/// Directory.Exists returns false rather than throwing for null, empty or malformed paths
		/// and when access is denied, so false does not prove the directory is absent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool DirectoryExists(object a){
		return Directory.Exists((string)a);
		}

		/// <summary>
		/// Accepts any FileSystemInfo, so both FileInfo and DirectoryInfo work; CreationTime is
		/// reported in local time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DateTime GetCreationTime(object a){return ((System.IO.FileSystemInfo)a).CreationTime;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSyncClearImageTime(DateTime value)
		{
		    EllaTec.Codes.Pool.SystemPara.SyncClearImage_Time = value;
		}

		/// <summary>
		/// Task.Delay treats -1 as an infinite wait and throws ArgumentOutOfRangeException for any
		/// other negative value. The task is returned without waiting, so the caller must wait on
		/// it, for example with WaitTask.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Delay(int milliseconds){
		return System.Threading.Tasks.Task.Delay(milliseconds);
		}

		/// <summary>
		/// Task.Wait blocks the calling thread until the task ends. A faulted or cancelled task
		/// rethrows wrapped in AggregateException, and a wait on a UI thread stalls the message
		/// loop for the whole delay.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WaitTask(object a){((System.Threading.Tasks.Task)a).Wait(); return;}

		/// <summary>
		/// OrElse builds a short-circuit OR in which the right operand is evaluated only when the
		/// left is false. Both nodes must be boolean-typed or define a suitable operator, otherwise
		/// Expression throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionOrElse(object a,object c){
		return System.Linq.Expressions.Expression.OrElse((System.Linq.Expressions.Expression)a,(System.Linq.Expressions.Expression)c);
		}

		/// <summary>
		/// AndAlso is the short-circuit AND: the right operand runs only when the left is true,
		/// with the same operand-type rule as OrElse.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionAndAlso(object a,object c){
		return System.Linq.Expressions.Expression.AndAlso((System.Linq.Expressions.Expression)a,(System.Linq.Expressions.Expression)c);
		}

		/// <summary>
		/// Passing the declaring type handle lets this resolve methods declared on generic types,
		/// which the single-argument overload rejects.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMethodFromHandle(RuntimeMethodHandle a, RuntimeTypeHandle c)
		{
		    return System.Reflection.MethodBase.GetMethodFromHandle(a, c);
		}

		/// <summary>
		/// With a null MethodInfo, Expression.Add uses the built-in addition for the operand types.
		/// Otherwise the node calls that static method on both operands, so passing
		/// string.Concat(string, string) joins two string expressions.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionAdd(object a,object c,object e){
		return System.Linq.Expressions.Expression.Add((System.Linq.Expressions.Expression)a,(System.Linq.Expressions.Expression)c,(MethodInfo)e);
		}

		/// <summary>
		/// Expression.Not is a logical negation for bool operands and a bitwise complement for
		/// integer operands, so one wrapper yields !x or ~x depending on the node type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionNot(object a){
		return System.Linq.Expressions.Expression.Not((System.Linq.Expressions.Expression)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool Is360TGVisitor360ChatNew(object a){
		return EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360ChatNew((EllaTec.Codes.Model.Mod.ModChatItem)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsAllowKFAutoMsgCheck(object a){
		return EllaTec.Codes.Dal.Dao360TGServerPlus.IsAllowKFAutoMsgCheck((EllaTec.Codes.Model.Mod.ModChatItem)a);
		}

		/// <summary>
		/// This getter and the ones like it read one member of the cast item and return reference
		/// members typed as object, leaving the caller to cast again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMsgList(object a){return ((EllaTec.Codes.Model.Mod.ModChatItem)a).MsgList;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRobotHuaShuInfo(object a){return ((EllaTec.Codes.Model.Mod.ModChatItem)a).RobotHuaShuInfo;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool GetIsCanAutoTuoGuanRobot(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).IsCanAutoTuoGuanRobot;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DateTime GetFenPeiChatTimeForAutoTransferTuoGuan(object a){
		return ((EllaTec.Codes.Model.Mod.ModChatItem)a).FenPeiChatTimeForAutoTransferTuoGuan;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetOperator(object a){
		return ((EllaTec.Codes.Model.Mod.ModChatItem)a).Operator;
		}

		/// <summary>
		/// Because c is typed object, overload resolution picks string.Format(string, object), so
		/// an object[] passed here fills only {0}, as one value. FormatStringArgs spreads an array
		/// across {0}, {1} and so on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatString(object a, object c){
		return string.Format((string)a, c);
		}

		/// <summary>
		/// Writes the IsTuoGuanRobot flag on the chat item, the same flag that GetIsTuoGuanRobot
		/// reads back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetIsTuoGuanRobot(object a, bool value)
		{
		    ((EllaTec.Codes.Model.Mod.ModChatItem)a).IsTuoGuanRobot = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLastTuoGuanRobotShiftTime(object a, DateTime value)
		{
		    ((EllaTec.Codes.Model.Mod.ModChatItem)a).LastTuoGuanRobotShiftTime = value;
		}

		/// <summary>
		/// Getters for value-type members, such as enums, DateTime, bool and int, return them
		/// unboxed, unlike the object-returning getters.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static EllaTec.Codes.Model.Enum.EnumMsgSource GetMsgSource(object a){return ((EllaTec.Codes.Model.Mod.ModChatMsgItem)a).MsgSource;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.DateTime GetMsgTime(object a){return ((EllaTec.Codes.Model.Mod.ModChatMsgItem)a).MsgTime;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSwtVisitorInfo(object a){return ((EllaTec.Codes.Model.Mod.ModChatItem)a).SwtVisitorInfo;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVisitorID(object a){return ((EllaTec.Codes.Model.Mod.ModSwtVisitorInfo)a).VisitorID;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMsgID(object a){return ((EllaTec.Codes.Model.Mod.ModChatMsgItem)a).MsgID;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.DateTime GetClientSideTime(object a){return ((EllaTec.Codes.Model.Mod.ModChatMsgItem)a).ClientSideTime;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMsgContent(object a){return ((EllaTec.Codes.Model.Mod.ModChatMsgItem)a).MsgContent;}

		/// <summary>
		/// Casting c to object[] lets each element fill its own placeholder: "{0}-{1}" with {"a",
		/// 1} gives "a-1". Fewer elements than placeholders throws FormatException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatStringArgs(object a, object c){
		return string.Format((string)a, (object[])c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object RemoveHtmlTag(object a){
		return BelnoRix.RemoveHtmlTag((string)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetIsNeedRequestHuaShu(object a, bool value)
		{
		    ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).IsNeedRequestHuaShu = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetRequestHuaShuText(object a, object c)
		{
		    ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).RequestHuaShuText = (string)c;
		}

		/// <summary>
		/// The string cast accepts null, but any other non-string value throws before the member is
		/// written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetRequestHuaShuId(object a, object c){((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).RequestHuaShuId = (string)c; return;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static EllaTec.Codes.Model.Enum.HuaShuStateEnum GetHuaShuState(object a){
		return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).HuaShuState;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool GetIsInputingSendMsg(object a){
		return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).IsInputingSendMsg;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool GetIsGetNumber(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).IsGetNumber;}

		/// <summary>
		/// Requires exactly List&lt;ModChatMsgItem&gt;, so an array or another collection type
		/// throws InvalidCastException. The same holds for GetAnswerListCount and
		/// GetFollowUpQuestionListCount.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetMsgListCount(object a){return ((System.Collections.Generic.List<EllaTec.Codes.Model.Mod.ModChatMsgItem>)a).Count;}

		/// <summary>
		/// Forwards the enum key unchanged to the item's own GetRobotSettingInfo and returns its
		/// result untyped.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRobotSettingInfo(object a, EllaTec.Codes.Model.Enum.EnumRobotSettingKey enumKey){
		return ((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a).GetRobotSettingInfo(enumKey);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSearchKey(object a){
		return ((EllaTec.Codes.Model.Mod.ModChatItem)a).GetSearchKey();
		}

		/// <summary>
		/// string.ToLower uses the current culture, so the result can depend on the machine locale,
		/// as with the Turkish dotted I; a null string throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ToLower(object a){return ((string)a).ToLower();}

		/// <summary>
		/// Casts c to string and hands key, text and index unchanged to the item's SetCurrentIndex.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCurrentIndex(object a, EllaTec.Codes.Model.Enum.EnumSendTGRobotStepType key, object c, int index)
		{
		    ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).SetCurrentIndex(key, (string)c, index);
		}

		/// <summary>
		/// The first argument goes to CustomLog.AddDevLog uncast; only the second must be a string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddDevLog(object a, object c){
		CustomLog.AddDevLog(a, (string)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool GetIsNeedRequestHuaShu(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).IsNeedRequestHuaShu;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ToIntZero(object a){
		return BelnoRix.ToIntZero(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetGetHuaShuTimes(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).GetHuaShuTimes;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCName(object a){
		return ((EllaTec.Codes.Model.Mod.ModChatItem)a).GetCName();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRequestHuaShuText(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).RequestHuaShuText;}

		/// <summary>
		/// This setter and GetGetHuaShuTimes share one counter. An increment is a separate read and
		/// write with nothing locking between them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetGetHuaShuTimes(object a, int value)
		{
		    ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).GetHuaShuTimes = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetNewFenZhiId(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).NewFenZhiId;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetOldFenZhiId(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).OldFenZhiId;}

		/// <summary>
		/// Writes the SendTime member that GetSendTime reads back, and IsLater can compare that
		/// value against another time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSendTime(object a, DateTime value)
		{
		    ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).SendTime = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAnswers(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).Answers;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetAnswerListCount(object a){return ((System.Collections.Generic.List<EllaTec.Codes.Model.Mod.ModRobotHuaShu_AnswerItem>)a).Count;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFollowUpQuestion(object a){
		return ((EllaTec.Codes.Model.Mod.ModRobotHuaShu_AnswerItem)a).GetFollowUpQuestion();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool GetKnowledgeQuestionSwitch(object a){
		return ((EllaTec.Codes.Model.Mod.ModSystemSettingInfo)a).SystemParaSetting_tuoguanrobot_knowledgequestionswitch;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetFollowUpQuestionListCount(object a){
		return ((System.Collections.Generic.List<EllaTec.Codes.Model.Mod.ModRobotHuaShu_Answer_FollowUpQuestion>)a).Count;
		}

		/// <summary>
		/// Formatting.Indented spreads the JSON over several lines, while Formatting.None gives the
		/// same compact text as SerializeObject.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object SerializeObjectFormatted(object a, Newtonsoft.Json.Formatting c){
		return Newtonsoft.Json.JsonConvert.SerializeObject(a, c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool GetIsTuoGuanRobot(object a){return ((EllaTec.Codes.Model.Mod.ModChatItem)a).IsTuoGuanRobot;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetQuestion(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShu_Answer_FollowUpQuestion)a).Question;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.DateTime GetSendTime(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).SendTime;}

		/// <summary>
		/// The comparison is strict, so equal times give false. DateTime comparison looks only at
		/// Ticks and ignores Kind, so a UTC and a local value are compared as raw numbers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsLater(DateTime a,DateTime c){
		return a>c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool GetIsNeedVisitorMsg(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).IsNeedVisitorMsg;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetNeedToCc(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).NeedToCc;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetIsCanAutoTuoGuanRobot(object a, bool value)
		{
		    ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).IsCanAutoTuoGuanRobot = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetNeedToCc(object a, object c)
		{
		    ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).NeedToCc = (string)c;
		}

		/// <summary>
		/// Clear empties the list in place, so every holder of the same list reference sees it
		/// empty afterwards.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ClearFollowUpQuestionList(object a){
		((System.Collections.Generic.List<EllaTec.Codes.Model.Mod.ModRobotHuaShu_Answer_FollowUpQuestion>)a).Clear();
		return;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsSiteMatch(object a){
		return EllaTec.Codes.DingZhi.VELNENO.VELNENOBusinessUtil.IsSiteMatch((string)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetRobotAutoReply(object a){return ((EllaTec.Codes.Model.Mod.ModChatItem)a).RobotAutoReply;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsAutoReplyReady(object a){return ((EllaTec.Codes.Model.Mod.ModRobotAutoReply)a).IsReady();}

		/// <summary>
		/// Expression.Convert throws when no conversion exists between the node's type and c.
		/// Boxing a value type to object is allowed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionConvert(object a, System.Type c){
		return System.Linq.Expressions.Expression.Convert((System.Linq.Expressions.Expression)a, c);
		}

		/// <summary>
		/// Expression.Equal needs both operands of one type or a defined equality operator, which
		/// is why one side may need ExpressionConvert first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ExpressionEqual(object a,object c){
		return System.Linq.Expressions.Expression.Equal((System.Linq.Expressions.Expression)a,(System.Linq.Expressions.Expression)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetNextAutoReplyMsg(object a, object c){
		return ((EllaTec.Codes.Model.Mod.ModRobotAutoReply)a).GetNextAutoReplyMsg((EllaTec.Codes.Model.Mod.ModChatMsgItem)c);
		}

		/// <summary>
		/// StartNew queues the action on the factory's scheduler and returns at once. An exception
		/// thrown by the action stays inside the returned task until something waits on it or reads
		/// it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object StartNewTask(object a, object c){
		return ((System.Threading.Tasks.TaskFactory)a).StartNew((System.Action)c);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static EllaTec.Codes.Model.Mod.ModRobotHuaShuItem.EnumRobotKnowledgeType GetKnowledgeType(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).KnowledgeType;}

		/// <summary>
		/// Every token read from the same source observes a later Cancel on that source.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.Threading.CancellationToken GetCancellationToken(object a){return ((System.Threading.CancellationTokenSource)a).Token;}

		/// <summary>
		/// If the token is cancelled before the time elapses, the task ends Canceled, and WaitTask
		/// on it throws AggregateException holding TaskCanceledException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object DelayWithCancellation(int milliseconds, System.Threading.CancellationToken cancellationToken){
		return System.Threading.Tasks.Task.Delay(milliseconds, cancellationToken);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFenZhiHuaShu(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).FenZhiHuaShu;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCurrentHuaShuType(object a, EllaTec.Codes.Model.Mod.ModRobotHuaShuItem.EnumHuaShuType value)
		{
		    ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).CurrentHuaShuType = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSwtRobotSettings(object a){return ((EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem)a).SwtRobotSettings;}

		/// <summary>
		/// The string cast means a non-string argument throws before BelnoRix.IsEmpty is called.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEmpty(object a){
		return BelnoRix.IsEmpty((string)a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetHuaShu(object a){return ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).HuaShu;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetNewFenZhiId(object a, object c)
		{
		    ((EllaTec.Codes.Model.Mod.ModRobotHuaShuItem)a).NewFenZhiId = (string)c;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetServerKind(object a){return ((EllaTec.Codes.Model.Mod.ModChatItem)a).ServerKind;}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool GetIsLeavingPhone(object a){return ((EllaTec.Codes.Model.Mod.ModChatItem)a).IsLeavingPhone;}
    }
}
