/*
 * Asks the hosted robot service for the next scripted reply to a visitor message and writes the
 * parsed reply back into the chat's robot script state. GetTuoGuanRobotHuaShuNew collects visitor
 * and chat details from chatItem. It then decides whether a branch may be entered and which
 * process id to send, calls RequestTuoGuanRobotHuaShu, and parses the JSON it returns. Every read
 * and write of script state goes through the object that
 * ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem) returns, so that state carries over between
 * calls for the same chat. The returned boolean is the request's own result, and no later parsing
 * step changes it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal;

public partial class DaoRobot
{
	/// <summary>
	/// The method returns false only when the request reports failure. A successful request with an
	/// empty body, a response whose success flag is false, and a fully parsed response all return
	/// true.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public static bool GetTuoGuanRobotHuaShuNew(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, string msg)
	{
		// These visitor and chat details are passed unchanged to the request further down.
		string visitorKey = (string)GetVisitorKey(GetVisitor(chatItem));
		string chatId = (string)GetChatId(chatItem);
		int chatIndex = GetChatIndex(chatItem);
		string chatTitle = (string)GetChatTitle(chatItem);
		string visitorName = (string)GetVisitorName(GetVisitor(chatItem));
		string question = (string)GetQuestionText(msg);
		string lastQuestion = null;
		// Only messages whose TYPE is Visitor are counted, so a chat with no visitor messages
		// sends 0.
		int visitorMsgCount = ((ModChatMsgList)GetMsgList(chatItem)).GetCount((ModChatMsgItem p) => p.TYPE == EnumMsgSource.Visitor);
		// The last and current script keys are compared once, before any state changes, and
		// branching stays allowed only when they match.
		bool isSameHuaShu = CompareHuaShu(GetLastHuaShuKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)), GetCurrentHuaShuKey(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)));
		bool allowFenZhi = true;
		// When the cap on switched branches is on, a FenZhiCount of 0 or less means no cap. With a
		// cap of 3 and FenZhiTimes already 3, branching is refused and the refusal is logged.
		if (SystemPara.IsOpenTuoGuanRobotSwitchedFenZhiCountFunc)
		{
			int fenZhiCount = ToInt(GetRobotSetting(swtItem, EnumRobotSettingKey.FenZhiCount));
			if (fenZhiCount > 0 && GetFenZhiTimes(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)) >= fenZhiCount)
			{
				allowFenZhi = false;
				CustomLog.Log(CustomLog.LogChannel.托管, string.Format((string)GetText(238914), (object)fenZhiCount, (object)GetFenZhiTimes(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem))));
			}
		}
		// A changed script key disables branching even when the cap would allow it.
		if (!isSameHuaShu)
		{
			allowFenZhi = false;
		}
		string processId = "";
		// An item already of type FenZhi resends its current process id. Otherwise, if branching
		// is allowed, the id stays empty. If it is not allowed, the last process id is sent
		// instead.
		if (GetHuaShuType(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)) == ModRobotHuaShuItem.EnumHuaShuType.FenZhi)
		{
			processId = (string)GetProcessId(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem));
			CustomLog.Log(CustomLog.LogChannel.托管, GetText(239018) + processId);
		}
		else if (allowFenZhi)
		{
			CustomLog.Log(CustomLog.LogChannel.托管, (string)GetText(239078));
		}
		else
		{
			processId = (string)GetLastProcessId(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem));
		}
		string userName = (string)GetUserName(chatItem);
		string responseText = string.Empty;
		DateTime responseTime = DateTime.MinValue;
		ModTuoGuanRobotCurrentUseHuaShuInfo tuoGuanRobotCurrentUseHuaShuInfo = (ModTuoGuanRobotCurrentUseHuaShuInfo)GetCurrentUseHuaShuInfo(chatItem);
		bool result = RequestTuoGuanRobotHuaShu(GetSwtAccount(swtItem), visitorKey, chatId, chatIndex, chatTitle, visitorName, question, processId, lastQuestion, visitorMsgCount, allowFenZhi, userName, tuoGuanRobotCurrentUseHuaShuInfo, ref responseText, ref responseTime);
		// A failed request, or a successful one with no body, ends here without touching the
		// script state.
		if (!result || string.IsNullOrEmpty(responseText))
		{
			return result;
		}
		JObject json = BelnoRix.ToJObject(responseText, true);
		// When the response flag read under this key converts to false, the body is logged and the
		// request's result (true at this point) is returned, with the state left unchanged.
		if (!ToBool(json[GetText(9620)]))
		{
			LogError(GetText(239446) + responseText);
			return result;
		}
		// The knowledge type is updated only when the field exists and its text parses as an
		// EnumRobotKnowledgeType name or number. Any other value leaves the previous type in
		// place.
		if (json[GetText(239122)] != null)
		{
			ModRobotHuaShuItem.EnumRobotKnowledgeType knowledgeType;
			if (System.Enum.TryParse<ModRobotHuaShuItem.EnumRobotKnowledgeType>(json[GetText(239122)].ToString(), out knowledgeType))
			{
				SetKnowledgeType(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), knowledgeType);
			}
		}
		// AnswerJson and AnswerList are both taken from the same token text, so the raw text and
		// the parsed list describe the same answers.
		SetAnswerJson(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), GetTokenText(json[GetText(239152)]));
		((ModRobotHuaShuItem)ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)).AnswerList = JsonConvert.DeserializeObject<List<ModRobotHuaShu_AnswerItem>>((string)GetTokenText(json[GetText(239152)]));
		SetDirectReply(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), GetTokenText(json[GetText(239170)]));
		// Info, branch and process-id handling run only when no direct reply came back. With a
		// direct reply, the earlier info and branch fields keep their values.
		if (string.IsNullOrEmpty(GetDirectReply(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem))))
		{
			SetInfoJson(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), FormatJsonText(GetTokenText(json[GetText(239190)])));
			// Each info field is set only when its key is present, so a partial info object
			// updates just those fields and leaves the rest as they were.
			if (!string.IsNullOrEmpty(GetInfoJson(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem))))
			{
				JObject info = json[GetText(239190)] as JObject;
				if (info != null)
				{
					if (info[GetText(87982)] != null)
					{
						SetInfoIndex(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), info[GetText(87982)].Value<int>());
					}
					if (info[GetText(239218)] != null)
					{
						SetInfoEnabled(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), info[GetText(239218)].Value<bool>());
					}
					if (info[GetText(239242)] != null)
					{
						SetInfoFinished(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), info[GetText(239242)].Value<bool>());
					}
					if (info[GetText(239266)] != null)
					{
						SetInfoStep(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), info[GetText(239266)].Value<int>());
					}
					if (info[GetText(239288)] != null)
					{
						SetInfoTarget(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), info[GetText(239288)].Value<string>());
					}
					if (info[GetText(239304)] != null)
					{
						SetInfoTitle(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), info[GetText(239304)].Value<string>());
					}
					if (info[GetText(239326)] != null)
					{
						SetInfoContent(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), info[GetText(239326)].Value<string>());
					}
					if (info[GetText(239350)] != null)
					{
						SetInfoRemark(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), info[GetText(239350)].Value<string>());
					}
				}
			}
			// The branch object uses the same field keys as the info object. Its target is held in
			// a local first so it can be adjusted before it is stored.
			SetBranchJson(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), FormatJsonText(GetTokenText(json[GetText(239384)])));
			if (!string.IsNullOrEmpty(GetBranchJson(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem))))
			{
				JObject branch = json[GetText(239384)] as JObject;
				// An empty branch object is still stored as JSON text but updates no fields.
				if (branch != null && branch.Count > 0)
				{
					if (branch[GetText(87982)] != null)
					{
						SetBranchIndex(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), branch[GetText(87982)].Value<int>());
					}
					if (branch[GetText(239218)] != null)
					{
						SetBranchEnabled(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), branch[GetText(239218)].Value<bool>());
					}
					if (branch[GetText(239242)] != null)
					{
						SetBranchFinished(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), branch[GetText(239242)].Value<bool>());
					}
					if (branch[GetText(239266)] != null)
					{
						SetBranchStep(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), branch[GetText(239266)].Value<int>());
					}
					string branchTarget = string.Empty;
					if (branch[GetText(239288)] != null)
					{
						branchTarget = branch[GetText(239288)].Value<string>();
					}
					if (branch[GetText(239304)] != null)
					{
						SetBranchTitle(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), branch[GetText(239304)].Value<string>());
					}
					if (branch[GetText(239326)] != null)
					{
						SetBranchContent(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), branch[GetText(239326)].Value<string>());
					}
					if (branch[GetText(239350)] != null)
					{
						SetBranchRemark(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), branch[GetText(239350)].Value<string>());
					}
					// In BranchMode 1, a missing target is replaced by the same fixed text that a
					// matching target already holds.
					if (GetBranchMode(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)) == 1 && (string.IsNullOrEmpty(branchTarget) || branchTarget == (string)GetText(36630)))
					{
						branchTarget = (string)GetText(36630);
					}
					// The current target moves to PreviousBranchTarget before the new one is
					// written, which keeps one step of history.
					SetPreviousBranchTarget(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), GetBranchTarget(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)));
					SetBranchTarget(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), branchTarget);
				}
			}
			// A non-empty process id in the response switches the item to FenZhi. An empty one
			// clears LastProcessId, InfoTarget and all info fields instead.
			string newProcessId = (string)GetTokenText(json[GetText(239400)]);
			if (HasText(newProcessId))
			{
				SetProcessId(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), newProcessId);
				// When the returned id equals the non-empty id that was sent, the branch fields
				// are reset and the flow restarts on this process. LastProcessId and InfoTarget
				// take the id, the step statuses are reset, and FenZhiTimes grows by one. For
				// example, 2 becomes 3, which with a FenZhiCount of 3 blocks branching on the next
				// call.
				if (newProcessId == processId)
				{
					SetPreviousBranchTarget(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
					SetBranchTarget(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
					SetBranchJson(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
					SetBranchIndex(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), 0);
					SetBranchEnabled(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), false);
					SetBranchFinished(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), false);
					SetBranchStep(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), 0);
					SetBranchTitle(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
					SetBranchContent(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
					SetBranchRemark(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
					SetLastProcessId(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), GetProcessId(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)));
					SetInfoTarget(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), newProcessId);
					SetHuaShuType(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), ModRobotHuaShuItem.EnumHuaShuType.FenZhi);
					// With MsgStopGetInfo on and a non-empty message, the XinXiCaiJi step is set
					// to 999 rather than -1. GetPhone and PhoneObtained are set to -1 in both
					// cases.
					if (ToBool(GetRobotSetting(swtItem, EnumRobotSettingKey.MsgStopGetInfo)) && HasText(msg))
					{
						SetStepStatus(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), EnumSendTGRobotStepType.XinXiCaiJi, GetProcessId(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)), 999);
					}
					else
					{
						SetStepStatus(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), EnumSendTGRobotStepType.XinXiCaiJi, GetProcessId(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)), -1);
					}
					SetStepStatus(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), EnumSendTGRobotStepType.GetPhone, GetProcessId(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)), -1);
					SetStepStatus(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), EnumSendTGRobotStepType.PhoneObtained, GetProcessId(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem)), -1);
					object fenZhiItem = ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem);
					int fenZhiTimes = GetFenZhiTimes(fenZhiItem);
					SetFenZhiTimes(fenZhiItem, fenZhiTimes + 1);
					// WaitCount is reset to 0 only when the account's option is on.
					if (IsSwtOptionOn(GetSwtOption(swtItem)))
					{
						SetWaitCount(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), 0);
					}
				}
				else
				{
					// A different process id changes only the type, and the branch fields parsed
					// above are kept.
					SetHuaShuType(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), ModRobotHuaShuItem.EnumHuaShuType.FenZhi);
				}
			}
			else
			{
				SetLastProcessId(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
				SetInfoTarget(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
				SetInfoJson(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
				SetInfoIndex(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), 0);
				SetInfoEnabled(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), false);
				SetInfoFinished(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), false);
				SetInfoStep(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), 0);
				SetInfoTitle(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
				SetInfoContent(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
				SetInfoRemark(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), string.Empty);
			}
		}
		// This check runs after parsing whether or not a direct reply came back. For a chat with
		// status 1 whose account contains this text, the stored branch JSON is cleared.
		if (GetChatStatus(chatItem) == 1 && ContainsText(GetSwtAccount(swtItem), GetText(239420)))
		{
			SetBranchJson(ModSwtPoolSyncItem.GetChatRobotHuaShuInfo(chatItem), "");
		}
		return result;
	}
}
