/*
 * Exposes a JavaScript object named "asyncHome" to pages in the embedded Chromium browser, and
 * registers every callback that object offers inside the constructor. Each callback reads its
 * arguments from the V8 event and queries shared application state through Global, such as the
 * chat list, the agent's site sync list and the current site config. It hands the page a bool, an
 * int or a compact JSON string through SetReturnValue. Some handlers store their input or result
 * in the public properties at the bottom, so those values persist between calls on the same
 * instance. The averaging handlers read wait-time records from the class's user_ReceiveChatCount
 * and agent_ReceiveChatCount collections.
 */
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;
#pragma warning disable CS0618

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {
		/// <summary>
		/// Kept so that editMsg can reach the shortcut-key chat API when the page calls it later.
		/// </summary>
		private CefAsyncHandGlobal _asyncHandGlobal;

		public CefAsyncHome(CefAsyncHandGlobal asyncHandGlobal) : base("asyncHome")
        {
			this._asyncHandGlobal = asyncHandGlobal;
			
			// Forwards the first argument to the WPF side as a "UI_CMD_OPENCHAT|<arg>" message and
			// always reports true. The message is only posted, so true does not mean the chat
			// actually opened.
			this.defFun(false, "chatAdd", delegate (CfrV8HandlerExecuteEventArgs e)
            {
                Global.UIPostMsg2WPF("UI_CMD_OPENCHAT|" + e.Arguments[0].ToString());
                e.SetReturnValue(CfrV8Value.CreateBool(true));
            });
			this.defFun(false, "enableOperatorSiteIds", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				try
				{
					// Invoke runs the assignment on the main form's thread rather than the browser
					// callback thread. Any exception, including a missing argument, is swallowed,
					// and no return value is set.
					Global.MainForm.Invoke(new Action(() =>
					{
						Global.ModAgentSite.SiteID_OnlyRead = e.Arguments[0].ToString();
					}));
				}
				catch (Exception)
				{
				}
			});
			this.defFun(false, "getConfig", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				// Serializes the whole config as unindented JSON so the page can parse it in one
				// step.
				e.SetReturnValue(CfrV8Value.CreateString(Config.Serializer.ToString(Formatting.None, new JsonConverter[0])));
			});
			this.defFun(false, "getRsConnect", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				e.SetReturnValue(CfrV8Value.CreateString(Global.ModAgentSite.RsConnect.ToString(Formatting.None, new JsonConverter[0])));
			});
			this.defFun(false, "getChat", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				string text = e.Arguments[0].ToString();
				// An unknown chat ID gives the page an empty string instead of JSON, so callers
				// must check for "" before parsing.
				ModChatItem chatItem = Global.ModChatList.GetChatItem(text);
				if (chatItem == null)
				{
					e.SetReturnValue(CfrV8Value.CreateString(""));
				}
				else
				{
					e.SetReturnValue(CfrV8Value.CreateString(chatItem.ToString(Formatting.None, null)));
				}
			});
			this.defFun(false, "getSiteConfig", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				string siteId = e.Arguments[0].ToString();
				// The config item name acts as a second lookup key next to the site ID. The
				// collection GetByXuNiID returns is then indexed by the second page argument to
				// pick one sync item.
				string beforeName_CustomUiItem = Global.SwtSysConfigManager.GetCurAgent_SiteConfigItem().BeforeName_CustomUiItem;
				ModSwtPoolSyncItem byXuNiID = Global.ModAgentSite.SiteSyncList.GetByXuNiID(siteId, beforeName_CustomUiItem)[e.Arguments[1].ToString()];
                JObject jObject = new JObject();
                jObject["siteid"] = siteId;
				jObject["Name_Operator"] = byXuNiID.Name_Operator;
				// OperatorList is stored as its string form, not as a nested JSON value.
				jObject["OperatorList"] = byXuNiID.OperatorList.ToString();
                jObject["WaitResponseMSeconds"] = byXuNiID.WaitResponseMSeconds;
				string value = jObject.ToString(Formatting.None, new JsonConverter[0]);
				e.SetReturnValue(CfrV8Value.CreateString(value));
			});
			this.defFun(false, "getMaxWaitResponseMSeconds", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				string siteId = e.Arguments[0].ToString();
				// A null config name is turned into "" so the lookup always receives a non-null
				// key.
				string text = Global.SwtSysConfigManager.GetCurAgent_SiteConfigItem().BeforeName_CustomUiItem;
				if (string.IsNullOrEmpty(text))
				{
					text = "";
				}
				List<ModSwtOperatorStatesItem> allStates = Global.ModAgentSite.SiteSyncList.GetByXuNiID(siteId, text).AllStates;
				// With no operator states there is nothing to take a maximum over, and Max would
				// throw on an empty list, so 0 is returned instead.
				if (allStates.Count == 0)
				{
					e.SetReturnValue(CfrV8Value.CreateInt(0));
					return;
				}
				// Returns the largest WaitResponseMSeconds across all operator states, for example
				// 3000 and 5000 give 5000.
				int value = allStates.Max((ModSwtOperatorStatesItem o) => o.WaitResponseMSeconds);
				e.SetReturnValue(CfrV8Value.CreateInt(value));
			});
			this.defFun(false, "getInviteMaxWaitResponseMSeconds", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				string siteId = e.Arguments[0].ToString();
				string text = Global.SwtSysConfigManager.GetCurAgent_SiteConfigItem().BeforeName_CustomUiItem;
				if (string.IsNullOrEmpty(text))
				{
					text = "";
				}
				List<ModSwtOperatorStatesItem> allStates = Global.ModAgentSite.SiteSyncList.GetByXuNiID(siteId, text).AllStates;
				if (allStates.Count == 0)
				{
					e.SetReturnValue(CfrV8Value.CreateInt(0));
					return;
				}
				// The setting is in seconds and is multiplied by 1000 for the page, so a maximum
				// of 15 returns 15000.
				int value = allStates.Max((ModSwtOperatorStatesItem o) => o.ViewOnInviting_MinIntervalSeconds) * 1000;
				e.SetReturnValue(CfrV8Value.CreateInt(value));
			});
			this.defFun(false, "getPingNum", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				string siteId = e.Arguments[0].ToString();
				string text = Global.SwtSysConfigManager.GetCurAgent_SiteConfigItem().BeforeName_CustomUiItem;
				if (string.IsNullOrEmpty(text))
				{
					text = "";
				}
				List<ModSwtOperatorStatesItem> allStates = Global.ModAgentSite.SiteSyncList.GetByXuNiID(siteId, text).AllStates;
				if (allStates.Count == 0)
				{
					e.SetReturnValue(CfrV8Value.CreateInt(0));
					return;
				}
				// Same pattern as the invite handler, but for the transfer interval: a maximum of
				// 8 seconds returns 8000.
				int value = allStates.Max((ModSwtOperatorStatesItem o) => o.ViewOnTransfered_ResponseMinIntervalSeconds) * 1000;
				e.SetReturnValue(CfrV8Value.CreateInt(value));
			});
			this.defFun(false, "getChatListCount", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				// The requested app type is also written to the appType property, so it stays
				// available after the call.
				appType = (int) e.Arguments[0].IntValue;
				ModChatItem[] source;
				// Codes 0 to 7 each select one app type. Any other code skips the app filter and
				// keeps only chats in the Chating or Transfered state.
				switch (appType)
				{
					case 0:
					source = Global.ModChatList.GetList().Where(o => o.AppType == EnumAppType.WB).ToArray();
					break;
					case 1:
					source = Global.ModChatList.GetList().Where(o => o.AppType == EnumAppType.LKB).ToArray();
					break;
					case 2:
					source = Global.ModChatList.GetList().Where(o => o.AppType == EnumAppType.WKB).ToArray();
					break;
					case 3:
					source = Global.ModChatList.GetList().Where(o => o.AppType == EnumAppType.BDMA).ToArray();
					break;
					case 4:
					source = Global.ModChatList.GetList().Where(o => o.AppType == EnumAppType.WeChat).ToArray();
					break;
					case 5:
					source = Global.ModChatList.GetList().Where(o => o.AppType == EnumAppType.TouTiao).ToArray();
					break;
					case 6:
					source = Global.ModChatList.GetList().Where(o => o.AppType == EnumAppType.BDTG).ToArray();
					break;
					case 7:
					source = Global.ModChatList.GetList().Where(o => o.AppType == EnumAppType.ByteDanceTG).ToArray();
					break;
					default:
					source = Global.ModChatList.GetList().Where((ModChatItem o) => o.State == EnumChatState.Chating || o.State == EnumChatState.Transfered).ToArray();
					break;
				}
				// Counts the selected chats that contain no message from an operator. For example,
				// if 3 chats are selected and one already has an operator reply, the result is 2.
				int value = source.Where((ModChatItem o) => o.Messages.GetList().Count((ModChatMsgItem p) => p.Source == EnumMsgSource.Operator) == 0).Count();
				e.SetReturnValue(CfrV8Value.CreateInt(value));
			});
			this.defFun(false, "getAutoAcceptChat", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				// Uses the same 0 to 7 app-type codes as getChatListCount. The default case
				// differs: it keeps chats waiting for a response that are not commands and pass
				// IsShowChat.
				int num = (int) e.Arguments[0].IntValue;
                ModChatItem[] source;
                switch (num)
				{
					case 0:
					// Each branch sorts by LocationTime_LatestEditChat descending, so the most
					// recently edited chat comes first in the returned array.
					source = (from o in Global.ModChatList.GetList()
						where o.AppType == EnumAppType.WB
						orderby o.LocationTime_LatestEditChat descending
						select o).ToArray<ModChatItem>();
					break;
					case 1:
					source = (from o in Global.ModChatList.GetList()
						where o.AppType == EnumAppType.LKB
						orderby o.LocationTime_LatestEditChat descending
						select o).ToArray<ModChatItem>();
					break;
					case 2:
					source = (from o in Global.ModChatList.GetList()
						where o.AppType == EnumAppType.WKB
						orderby o.LocationTime_LatestEditChat descending
						select o).ToArray<ModChatItem>();
					break;
					case 3:
					source = (from o in Global.ModChatList.GetList()
						where o.AppType == EnumAppType.BDMA
						orderby o.LocationTime_LatestEditChat descending
						select o).ToArray<ModChatItem>();
					break;
					case 4:
					source = (from o in Global.ModChatList.GetList()
						where o.AppType == EnumAppType.WeChat
						orderby o.LocationTime_LatestEditChat descending
						select o).ToArray<ModChatItem>();
					break;
					case 5:
					source = (from o in Global.ModChatList.GetList()
						where o.AppType == EnumAppType.TouTiao
						orderby o.LocationTime_LatestEditChat descending
						select o).ToArray<ModChatItem>();
					break;
					case 6:
					source = (from o in Global.ModChatList.GetList()
						where o.AppType == EnumAppType.BDTG
						orderby o.LocationTime_LatestEditChat descending
						select o).ToArray<ModChatItem>();
					break;
					case 7:
					source = (from o in Global.ModChatList.GetList()
						where o.AppType == EnumAppType.ByteDanceTG
						orderby o.LocationTime_LatestEditChat descending
						select o).ToArray<ModChatItem>();
					break;
					default:
					source = (from o in Global.ModChatList.GetList()
						where o.State == EnumChatState.WaitResponse && !o.IsCmd && o.IsShowChat(null, true, false)
						orderby o.LocationTime_LatestEditChat descending
						select o).ToArray<ModChatItem>();
					break;
				}
                JArray jArray = new JArray();
				foreach (ModChatItem modChatItem in source)
				{
					// Command chats are skipped here as well, because the app-type branches above
					// do not filter them out.
					if (!modChatItem.IsCmd)
					{
						JObject jObject = new JObject();
						jObject["ChatID"] = modChatItem.ChatID;
						jObject["SessionID"] = modChatItem.SessionID;
						jObject["UserID"] = modChatItem.UserID;
						// Only identifying and display fields are sent, one JSON object per chat.
						jObject["VisitorName"] = modChatItem.GetBestVisitorName(null, true, false);
						jObject["SourceText"] = modChatItem.GetVisitorSource();
						jArray.Add(jObject);
					}
				}
                string value = jArray.ToString(Formatting.None, new JsonConverter[0]);
				e.SetReturnValue(CfrV8Value.CreateString(value));
			});
			this.defFun(false, "Config_StateColor", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				JObject jObject = new JObject();
				string siteId = e.Arguments[0].ToString();
				string siteOperatorName = e.Arguments[1].ToString();
				ModSwtOperatorStatesItem curStatesCfg = Global.ModAgentSite.SiteSyncList.GetByXuNiID(siteId, siteOperatorName).CurStatesCfg;
				// When the state config has no client colour entries, one default entry is added
				// to the shared config itself. The page therefore always receives at least one
				// colour, and the default stays in the config afterwards.
				if (curStatesCfg.AllClientConfigs.Count == 0)
				{
					curStatesCfg.AllClientConfigs.Add(new ModSwtOperatorStatesItem.AppItem("ColorConfig_1", "kefu0", 15263976, 15263976, EnumChatState.InqueueRelease.Name_EnumChatState()));
				}
				int num = 0;
				foreach (ModSwtOperatorStatesItem.AppItem appItem in curStatesCfg.AllClientConfigs)
				{
					JObject colorItem = new JObject();
					colorItem["ColorConfig_Key"] = appItem.Key;
					colorItem["ColorConfig_BackColor"] = appItem.BackColor;
					colorItem["ColorConfig_ForeColor"] = appItem.ForeColor;
					colorItem["ColorConfig_Title"] = appItem.Title;
					// Keys are numbered by position, so two entries produce "ColorConfig_0" and
					// "ColorConfig_1".
					jObject.Add("ColorConfig_" + num, colorItem);
					num++;
				}
				string value = jObject.ToString(Formatting.None, new JsonConverter[0]);
				e.SetReturnValue(CfrV8Value.CreateString(value));
			});
			this.defFun(false, "transSessionToUserName", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				string siteId = e.Arguments[0].ToString();
				string sessionId = e.Arguments[1].ToString();
				e.SetReturnValue(CfrV8Value.CreateString(""));
			});
			this.defFun(false, "GetVisitorTypeName", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				// The page passes an integer index here, but GetVisitorTypeColor receives a
				// string.
				int index = e.Arguments[0].IntValue;
				string visitorTypeNameByIndex = SwtVisitorTypeColorUtil.GetVisitorTypeNameByIndex(index);
				e.SetReturnValue(CfrV8Value.CreateString(visitorTypeNameByIndex));
			});
			this.defFun(false, "GetVisitorTypeColor", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				string str = e.Arguments[0].StringValue;
				string visitorTypeColorByIndex = SwtVisitorTypeColorUtil.GetVisitorTypeColorByIndex(str);
				e.SetReturnValue(CfrV8Value.CreateString(visitorTypeColorByIndex));
			});
			this.defFun(false, "getChatAvgWaitResponse", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				string siteConfigName = e.Arguments[0].StringValue;
				// An empty first argument falls back to the current agent's config name, and a
				// null name becomes "". The result is the key into each item's
				// All_ReceiveChatCount.
				if (BelnoRix.IsEmpty(siteConfigName))
				{
					siteConfigName = Global.SwtSysConfigManager.GetCurAgent_SiteConfigItem().BeforeName_CustomUiItem;
					if (BelnoRix.IsEmpty(siteConfigName))
					{
						siteConfigName = "";
					}
				}
				DateTime now = DateTime.Now;
				double totalWaitSeconds = 0.0;
				this.jsonArray1 = new JArray();
				// Walks the user collection from its last index to its first. Each dictionary is
				// copied with ToArray before it is enumerated.
				for (int i = this.user_ReceiveChatCount.Count - 1; i >= 0; i--)
				{
					foreach (KeyValuePair<string, ModAvgCalculateDataItem> userPair in this.user_ReceiveChatCount[i].ToArray())
					{
						foreach (KeyValuePair<string, ModAvgCalculateDataItem> chatPair in userPair.Value.All_ReceiveChatCount[siteConfigName].ToArray())
						{
							// Only the day-of-month parts are compared. Of each matching record,
							// only the last entry in All is used, and only when its WaitSeconds is
							// positive.
							if (chatPair.Value.Date.Day == now.Day)
							{
								ModAvgCalculateOneItem userLastItem = chatPair.Value.All[chatPair.Value.All.Count - 1];
								if (userLastItem.WaitSeconds > 0.0)
								{
									JObject jObject = new JObject();
									jObject["ChatKey"] = chatPair.Key;
									jObject["Date"] = BelnoRix.ToDateTimeFormat_YMDHMSFFFF_String(userLastItem.Date);
									jObject["WaitSeconds"] = userLastItem.WaitSeconds;
									this.jsonArray1.Add(jObject);
									totalWaitSeconds += userLastItem.WaitSeconds;
								}
							}
						}
					}
				}
				this.jsonArray2 = new JArray();
				// The agent records are processed the same way as the user records and add to the
				// same running total.
				for (int j = this.agent_ReceiveChatCount.Count - 1; j >= 0; j--)
				{
					foreach (KeyValuePair<string, ModAvgCalculateDataItem> agentPair in this.agent_ReceiveChatCount[j].ToArray())
					{
						foreach (KeyValuePair<string, ModAvgCalculateDataItem> agentChatPair in agentPair.Value.All_ReceiveChatCount[siteConfigName].ToArray())
						{
							if (agentChatPair.Value.Date.Day == now.Day)
							{
								ModAvgCalculateOneItem agentLastItem = agentChatPair.Value.All[agentChatPair.Value.All.Count - 1];
								if (agentLastItem.WaitSeconds > 0.0)
								{
									JObject agentItem = new JObject();
									agentItem["ChatKey"] = agentChatPair.Key;
									agentItem["Date"] = BelnoRix.ToDateTimeFormat_YMDHMSFFFF_String(agentLastItem.Date);
									agentItem["WaitSeconds"] = agentLastItem.WaitSeconds;
									this.jsonArray2.Add(agentItem);
									totalWaitSeconds += agentLastItem.WaitSeconds;
								}
							}
						}
					}
				}
				this.jsonArray3 = new JArray();
				int itemCount = this.jsonArray1.Count() + this.jsonArray2.Count();
				JObject avgItem = new JObject();
				// Both arrays count toward the divisor, and Math.Max(1, ...) keeps an empty result
				// at 0 instead of dividing by zero. For example, waits of 30 and 50 seconds give
				// 40. The value is wrapped in a one-element array.
				avgItem["AvgWaitSeconds"] = BelnoRix.ToInt(totalWaitSeconds / (double)Math.Max(1, itemCount));
				this.jsonArray3.Add(avgItem);
				string value = this.jsonArray3.ToString(Formatting.None, new JsonConverter[0]);
				e.SetReturnValue(CfrV8Value.CreateString(value));
			});
			this.defFun(false, "getUserRequestAvgWaitResponse", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				e.SetReturnValue(CfrV8Value.CreateString(""));
			});
			this.defFun(false, "getAgentStatusAvgWaitResponse", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				string emptyAgentId = string.Empty;
				string agentId = Global.ModOperatorStateInfo.AgentId;
				string operatorID_InStore;
				// An empty operatorName_SiteConfig selects the operator's store ID as the ChatKey;
				// any other value selects the nickname store ID.
				if (operatorName_SiteConfig == "")
				{
					operatorID_InStore = Global.ModOperatorStateInfo.OperatorID_InStore;
				}
				else
				{
					operatorID_InStore = Global.ModOperatorStateInfo.OperatorNickID_InStore;
				}
				// The agentStatuses_AgentId property is reset to an empty string on every call.
				agentStatuses_AgentId = emptyAgentId;
				this.jsonArray7 = new JArray();
				int totalWaitSeconds = 0;
				int itemCount = 0;
				for (int k = this.agent_ReceiveChatCount.Count - 1; k >= 0; k--)
				{
					ModAvgCalculateDataItem modAvgCalculateDataItem;
					// Only the current agent's entry is read from each agent dictionary. The last
					// value of its All_ReceiveChatCount for the configured key is used, and only
					// when that key holds at least one record.
					if (this.agent_ReceiveChatCount[k].TryGetValue(agentId, out modAvgCalculateDataItem) && modAvgCalculateDataItem.All_ReceiveChatCount[operatorName_SiteConfig].Count > 0)
					{
						ModAvgCalculateOneItem lastItem = modAvgCalculateDataItem.All_ReceiveChatCount[operatorName_SiteConfig].Values.ElementAt(modAvgCalculateDataItem.All_ReceiveChatCount[operatorName_SiteConfig].Count - 1);
						// The wait time is converted to an int before it is summed. The average is
						// therefore computed from whole seconds, for example 10.6 and 20.2 are
						// summed as whole seconds.
						int waitSeconds = BelnoRix.ToInt((double)lastItem.WaitSeconds);
						if (lastItem.WaitSeconds > 0.0)
						{
							JObject item = new JObject();
							item["ChatKey"] = operatorID_InStore;
							item["Date"] = BelnoRix.ToDateTimeFormat_YMDHMSFFFF_String(lastItem.Date);
							item["WaitSeconds"] = waitSeconds;
							this.jsonArray7.Add(item);
							totalWaitSeconds += waitSeconds;
							itemCount++;
						}
					}
				}
				this.jsonArray8 = new JArray();
				JObject avgItem = new JObject();
				// Math.Max(1, itemCount) makes the average 0 when no record qualifies; otherwise
				// it is the rounded mean in seconds.
				avgItem["AvgWaitSeconds"] = BelnoRix.ToInt((double)totalWaitSeconds / (double)Math.Max(1, itemCount));
				this.jsonArray8.Add(avgItem);
				string value = this.jsonArray8.ToString(Formatting.None, new JsonConverter[0]);
				e.SetReturnValue(CfrV8Value.CreateString(value));
			});
			this.defFun(false, "getAllHistoryOperatorAvgWaitResponse", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				DateTime now = DateTime.Now;
				// Computes one average per time-mark entry, reading each agent's records under the
				// key held in chatAvgWaitResponseSearch_SiteCfg. Only records dated on today's day
				// of month are counted.
				for (int i = Global.SwtChatObjPoolTimeMark.SwtChatObjPoolTimeMarkItem_Agent.Count - 1; i >= 0; i--)
				{
					int totalWaitSeconds = 0;
					int chatCount = 0;
					JArray operatorArray = new JArray();
					foreach (KeyValuePair<string, ModAvgCalculateDataItem> agentPair in Global.SwtChatObjPoolTimeMark.SwtChatObjPoolTimeMarkItem_Agent[i].ToArray())
					{
						foreach (KeyValuePair<string, ModAvgCalculateDataItem> operatorPair in agentPair.Value.All_ReceiveChatCount[this.chatAvgWaitResponseSearch_SiteCfg].ToArray())
						{
							if (operatorPair.Value.Date.Day == now.Day)
							{
								ModAvgCalculateOneItem lastItem = operatorPair.Value.All[operatorPair.Value.All.Count - 1];
								JObject operatorItem = JObject.FromObject(new
								{
									OperatorName = operatorPair.Key,
									ChatTimes = operatorPair.Value.ValidChatCount,
									Date = lastItem,
									WaitResponseSeconds = lastItem.WaitSeconds
								});
								// The wait is read back from the JSON object as an int, so
								// fractional seconds are dropped before summing.
								totalWaitSeconds += (int)operatorItem["WaitResponseSeconds"];
								chatCount++;
							}
						}
					}
					JObject avgItem = JObject.FromObject(new
					{
						AvgWaitSeconds = BelnoRix.ToInt((double)totalWaitSeconds / (double)Math.Max(1, chatCount))
					});
					operatorArray.Add(avgItem);
					// Results are appended to jsonArray6, which this handler does not recreate, so
					// its contents accumulate across calls on the same instance.
					this.jsonArray6.Add(operatorArray);
					BelnoRix.ClearAndDispose<JToken>(operatorArray);
				}
				string value = this.jsonArray6.ToString(Formatting.None, new JsonConverter[0]);
				e.SetReturnValue(CfrV8Value.CreateString(value));
			});
			this.defFun(false, "editMsg", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				string content = string.Empty;
				try
				{
					content = e.Arguments[0].ToString();
					// Empty content returns false without calling the chat API.
					if (BelnoRix.IsEmpty(content))
					{
						e.SetReturnValue(CfrV8Value.CreateBool(false));
					}
					else
					{
						string extraContent = string.Empty;
						string fileName = string.Empty;
						// The second to fourth arguments are optional: extra content, a file name,
						// and a numeric multimedia flag that defaults to None when absent.
						if (e.Arguments.Length > 1)
						{
							extraContent = e.Arguments[1].ToString();
						}
						if (e.Arguments.Length > 2)
						{
							fileName = e.Arguments[2].ToString();
						}
						EnumMultimediaMsg flag = EnumMultimediaMsg.None;
						if (e.Arguments.Length > 3)
						{
							flag = (EnumMultimediaMsg)BelnoRix.ToInt(e.Arguments[3].ToString());
						}
						// The page receives the IsEditSuccess value from the auto-reply API's edit
						// of the input content.
						e.SetReturnValue(CfrV8Value.CreateBool(this._asyncHandGlobal.AHShortCutsKeys.Chat.SwtChatAPI_AutoReplyMsg.Edit_InputContent(content, extraContent, fileName, flag).IsEditSuccess));
					}
				}
				catch (Exception ex)
				{
					// The log entry records the page URL, the attempted content and the full
					// exception. The page then receives false rather than an exception.
					string logText = string.Format("{0}-{1}\r\n--------------\r\n{2}\r\n--------------------------------------------", new object[]
					{
						e.Frame.Url,
						content,
						ex.ToString()
					});
					ErrorLog.AddLog(logText);
					e.SetReturnValue(CfrV8Value.CreateBool(false));
				}
			});
			this.defFun(false, "getSessionFilterJson", delegate (CfrV8HandlerExecuteEventArgs e)
			{
				e.SetReturnValue(CfrV8Value.CreateString(SwtSessionFilterUtil.GetSessionFilterJson()));
			});
		}
		/// <summary>
		/// Holds the last app-type code passed to getChatListCount.
		/// </summary>
		public int appType
		{
			get;
			set;
		}

		public string agentStatuses_AgentId
		{
			get;
			set;
		}

		/// <summary>
		/// Used as the All_ReceiveChatCount key by getAllHistoryOperatorAvgWaitResponse; that
		/// handler does not set it.
		/// </summary>
		public string chatAvgWaitResponseSearch_SiteCfg
		{
			get;
			set;
		}

		/// <summary>
		/// Read by getAgentStatusAvgWaitResponse as the All_ReceiveChatCount key; whether it is
		/// empty decides which stored operator ID becomes the ChatKey.
		/// </summary>
		public string operatorName_SiteConfig
		{
			get;
			set;
		}

		public bool IsChangeShowOrHideChat
		{
			get;
			set;
		}

		/// <summary>
		/// Together with jsonArray2 and jsonArray3, holds the user records, agent records and
		/// average built by the most recent getChatAvgWaitResponse call.
		/// </summary>
		public JArray jsonArray1
		{
			get;
			set;
		}

		public JArray jsonArray2
		{
			get;
			set;
		}

		public JArray jsonArray3
		{
			get;
			set;
		}

		public JArray jsonArray4
		{
			get;
			set;
		}

		public JArray jsonArray5
		{
			get;
			set;
		}

		public JArray jsonArray6
		{
			get;
			set;
		}

		/// <summary>
		/// Together with jsonArray8, holds the records and average from the most recent
		/// getAgentStatusAvgWaitResponse call.
		/// </summary>
		public JArray jsonArray7
		{
			get;
			set;
		}

		public JArray jsonArray8
		{
			get;
			set;
		}

		public JArray jsonArray9
		{
			get;
			set;
		}

		public JArray jsonArray10
		{
			get;
			set;
		}

		public JArray jsonArray11
		{
			get;
			set;
		}
	}
}
