/*
 * Reads the robot state of a chat and exchanges messages with the robot endpoint.
 * GetCurrentUseHuaShuParamInfo copies one of two sets of auto-message progress fields from a
 * chat's AutoMsgInfo into a new info object. The GetRobotQuDaoKind overloads map a chat to a small
 * integer kind; the string overload finds the chat by sid and then calls the ModChatItem overload.
 * JsonAutoMsgIndexFix passes three known arrays of a script JSON to JsonArrayIndexFix. The two
 * send methods post JSON to the address from LrMsgSender.GetRobotMsgUrl and read the data_null
 * flag of the reply.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Security.Policy;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
	public partial class DaoRobot
	{
		/// <summary>
		/// Returns null when the chat or its AutoMsgInfo is null. Otherwise it returns a new object
		/// with IsAutoMsgRobot set to 2 if AutoMsgStrID2 is non-blank, or to 1 if only AutoMsgStrID
		/// is. When neither ID is set, the fields keep the values the constructor gave them. An
		/// exception is logged, and whatever result holds at that point is returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ModTuoGuanRobotCurrentUseHuaShuInfo GetCurrentUseHuaShuParamInfo(ModChatItem chatItem)
		{
			ModTuoGuanRobotCurrentUseHuaShuInfo result = null;
			try
			{
				bool flag = chatItem != null && chatItem.AutoMsgInfo != null;
				if (flag)
				{
					result = new ModTuoGuanRobotCurrentUseHuaShuInfo();
					// The second slot is tested first, so when both IDs are filled the fields
					// ending in 2 are copied and the first slot is ignored.
					bool flag2 = !string.IsNullOrWhiteSpace(chatItem.AutoMsgInfo.AutoMsgStrID2);
					if (flag2)
					{
						result.IsAutoMsgRobot = 2;
						result.AutoMsgCurrentUseHuaShuStrId = chatItem.AutoMsgInfo.AutoMsgCurrentUseHuaShuStrId2;
						result.AutoMsgLastHuaShuStrIDByUse = chatItem.AutoMsgInfo.AutoMsgLastHuaShuStrIDByUse2;
						result.AutoMsgCurrentUseHuaShuContentIndex = chatItem.AutoMsgInfo.AutoMsgCurrentUseHuaShuContentIndex2;
						result.AutoMsgStrID = chatItem.AutoMsgInfo.AutoMsgStrID2;
						result.AutoMsgCurrentUseHuaShuShowIndex = chatItem.AutoMsgInfo.AutoMsgCurrentUseHuaShuShowIndex2;
						result.AutoMsgRealPageIndex = chatItem.AutoMsgInfo.AutoMsgRealPageIndex2;
						result.AutoMsgHuaShuIndex = chatItem.AutoMsgInfo.AutoMsgHuaShuIndex2;
					}
					else
					{
						bool flag3 = !string.IsNullOrWhiteSpace(chatItem.AutoMsgInfo.AutoMsgStrID);
						if (flag3)
						{
							result.IsAutoMsgRobot = 1;
							result.AutoMsgCurrentUseHuaShuStrId = chatItem.AutoMsgInfo.AutoMsgCurrentUseHuaShuStrId;
							result.AutoMsgLastHuaShuStrIDByUse = chatItem.AutoMsgInfo.AutoMsgLastHuaShuStrIDByUse;
							result.AutoMsgCurrentUseHuaShuContentIndex = chatItem.AutoMsgInfo.AutoMsgCurrentUseHuaShuContentIndex;
							result.AutoMsgStrID = chatItem.AutoMsgInfo.AutoMsgStrID;
							result.AutoMsgCurrentUseHuaShuShowIndex = chatItem.AutoMsgInfo.AutoMsgCurrentUseHuaShuShowIndex;
							result.AutoMsgRealPageIndex = chatItem.AutoMsgInfo.AutoMsgRealPageIndex;
							result.AutoMsgHuaShuIndex = chatItem.AutoMsgInfo.AutoMsgHuaShuIndex;
							bool flag4 = result.IsAutoMsgRobot == 1;
							if (flag4)
							{
								// If HuaShu is blank or already starts with "tXA", the copied
								// AutoMsgStrID is replaced by that literal.
								bool flag5 = string.IsNullOrWhiteSpace(result.HuaShu) || result.HuaShu.StartsWith("tXA");
								if (flag5)
								{
									result.AutoMsgStrID = "tXA";
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddLog("错误:DaoRobot.GetCurrentUseHuaShuParamInfo() 位置1,5fa6af53-e99e-4a57-9e30-03562147ada1 错误:" + "\r\n" + chatItem.AppID.ToSafeString() + chatItem.LastChatMessage + ex);
			}
			return result;
		}

		/// <summary>
		/// Finds the chat for sid through LrCommonHelper.VerifyChat and returns the kind from the
		/// ModChatItem overload. A blank sid or a chat that isn't found gives 0. cid is used only
		/// in the error log.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetRobotQuDaoKind(string cid, string sid)
		{
			int result = 0;
			try
			{
				bool flag = string.IsNullOrWhiteSpace(sid);
				if (flag)
				{
					return result;
				}
				ModChatItem modChatItem = null;
				LrCommonHelper.VerifyChat(sid, out modChatItem);
				bool flag2 = modChatItem == null;
				if (flag2)
				{
					return result;
				}
				result = GetRobotQuDaoKind(modChatItem);
			}
			catch (Exception ex)
			{
				ErrorLog.AddLog("错误:DaoRobot.GetRobotQuDaoKind() 5319f5a7-a518-453a-a3fd-b753b0755879" + "\r\n" + cid + sid + ex);
			}
			finally
			{
				// The finally block also runs after the early returns and turns any negative
				// result into 0, so callers only ever see 0 or more.
				bool flag3 = result < 0;
				if (flag3)
				{
					result = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns 0 for a null chat, a blank LastChatMessage or a source with no branch below.
		/// Each listed ChatMsgSource has its own test, and a site index of 999 passes every one of
		/// these tests without calling the chat check. For example, source 13 with site index 999
		/// gives 2 and skips ICBC_HasMsgType.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int GetRobotQuDaoKind(ModChatItem chatItem)
		{
			string siteId = string.Empty;
			string text = string.Empty;
			int result = 0;
			try
			{
				bool flag = chatItem == null;
				if (flag)
				{
					return result;
				}
				siteId = chatItem.AppID.ToSafeString();
				text = chatItem.LastChatMessage;
				bool flag2 = string.IsNullOrWhiteSpace(text);
				if (flag2)
				{
					return result;
				}
				// The enum is cast to int and compared with raw numbers. The sources map to kinds
				// as 3→1, 13→2, 14→4, 17→5, 16→6, 15→7, 21→8, 11→9, 20→10, 23→11, 7→12 and 22→13.
				int chatMsgSource = (int)chatItem.ChatMsgSource;
				int siteIndex = chatItem.SiteIndex;
				bool flag3 = chatMsgSource == 3;
				if (flag3)
				{
					bool flag4 = siteIndex == 999 || chatItem.IsXMall();
					if (flag4)
					{
						result = 1;
					}
				}
				else
				{
					bool flag5 = chatMsgSource == 13;
					if (flag5)
					{
						bool flag6 = siteIndex == 999 || chatItem.ICBC_HasMsgType();
						if (flag6)
						{
							result = 2;
						}
					}
					else
					{
						bool flag7 = chatMsgSource == 14;
						if (flag7)
						{
							bool flag8 = siteIndex == 999 || chatItem.Qunar_GetQunarChatType();
							if (flag8)
							{
								result = 4;
							}
						}
						else
						{
							bool flag9 = chatMsgSource == 17;
							if (flag9)
							{
								bool flag10 = siteIndex == 999 || chatItem.IsSubAccount() || chatItem.IsNotSiteAccount();
								if (flag10)
								{
									result = 5;
								}
							}
							else
							{
								bool flag11 = chatMsgSource == 16;
								if (flag11)
								{
									bool flag12 = siteIndex == 999 || chatItem.GetChatMessageHasAlipayOrderID();
									if (flag12)
									{
										result = 6;
									}
								}
								else
								{
									bool flag13 = chatMsgSource == 15;
									if (flag13)
									{
										bool flag14 = siteIndex == 999 || GetIsBuyerSource(chatItem.AppID.ToSafeString(), chatItem.LastChatMessage);
										if (flag14)
										{
											result = 7;
										}
									}
									else
									{
										bool flag15 = chatMsgSource == 21;
										if (flag15)
										{
											bool flag16 = siteIndex == 999 || chatItem.IsTmallMarket();
											if (flag16)
											{
												result = 8;
											}
										}
										else
										{
											bool flag17 = chatMsgSource == 11;
											if (flag17)
											{
												bool flag18 = siteIndex == 999 || GetHfHaiLaScene(siteId, text);
												if (flag18)
												{
													result = 9;
												}
											}
											else
											{
												bool flag19 = chatMsgSource == 20;
												if (flag19)
												{
													bool flag20 = siteIndex == 999 || chatItem.CheckChatHasMDDMiaoShaMsgBaseMsgID();
													if (flag20)
													{
														result = 10;
													}
												}
												else
												{
													bool flag21 = chatMsgSource == 23;
													if (flag21)
													{
														bool flag22 = siteIndex == 999 || GetSceneKindTSHuiHua(siteId, text);
														if (flag22)
														{
															result = 11;
														}
													}
													else
													{
														bool flag23 = chatMsgSource == 7;
														if (flag23)
														{
															// Source 7 has no test besides the site index, so it
															// gives 12 only for site index 999.
															bool flag24 = siteIndex == 999;
															if (flag24)
															{
																result = 12;
															}
														}
														else
														{
															bool flag25 = chatMsgSource == 22 && (siteIndex == 999 || chatItem.IsMaiDanFanBingKou());
															if (flag25)
															{
																result = 13;
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// This runs after the whole source chain, so site index 9 gives 3 whatever kind
				// was chosen above, even for sources with no branch. It is still skipped when the
				// message is blank, because that case returned earlier.
				bool flag26 = siteIndex == 9;
				if (flag26)
				{
					result = 3;
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddLog("错误:DaoRobot.GetRobotQuDaoKind() 68ba31a8-6954-4602-8832-88494aee73d7" + "\r\n" + siteId + text + ex);
			}
			finally
			{
				bool flag27 = result < 0;
				if (flag27)
				{
					result = 0;
				}
			}
			return result;
		}

		/// <summary>
		/// Parses the text as a JObject and passes each non-empty array among hua_shus, auto_msgs
		/// and auto_msgs_2 to JsonArrayIndexFix. The object is serialized again only if at least
		/// one array was passed; JObject.ToString uses indented formatting, so the layout can
		/// change. If no array qualifies, or parsing or the cast fails (for example on a top-level
		/// array), the input string is returned unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string JsonAutoMsgIndexFix(string strHuaShu)
		{
			string result = strHuaShu;
			try
			{
				bool flag = false;
				JObject jObject = (JObject)JsonConvert.DeserializeObject(strHuaShu);
				bool flag2 = jObject.ContainsKey("hua_shus");
				if (flag2)
				{
					JArray jArray = jObject["hua_shus"] as JArray;
					bool flag3 = jArray != null && jArray.Count > 0;
					if (flag3)
					{
						JsonArrayIndexFix(jArray);
						jObject["hua_shus"] = jArray;
						flag = true;
					}
				}
				bool flag4 = jObject.ContainsKey("auto_msgs");
				if (flag4)
				{
					JArray jArray2 = jObject["auto_msgs"] as JArray;
					bool flag5 = jArray2 != null && jArray2.Count > 0;
					if (flag5)
					{
						JsonArrayIndexFix(jArray2);
						jObject["auto_msgs"] = jArray2;
						flag = true;
					}
				}
				bool flag6 = jObject.ContainsKey("auto_msgs_2");
				if (flag6)
				{
					JArray jArray3 = jObject["auto_msgs_2"] as JArray;
					bool flag7 = jArray3 != null && jArray3.Count > 0;
					if (flag7)
					{
						JsonArrayIndexFix(jArray3);
						jObject["auto_msgs_2"] = jArray3;
						flag = true;
					}
				}
				if (flag)
				{
					result = jObject.ToString();
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		/// <summary>
		/// Joins "bot", the user server address from LrMsgSender and the site ID with pipe
		/// characters.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ReceiveBaiduAIRobotResponseDataUrl(string siteId)
		{
			return "bot|" + LrMsgSender.GetUserServerAddress() + "|" + siteId;
		}

		/// <summary>
		/// Expects a JObject. A blank site_id falls back to the account's site ID for the address
		/// only, while the posted object keeps its original site_id.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SendRobotMsg(object obj)
		{
			try
			{
				JObject jObject = (JObject)obj;
				string text = jObject["site_id"].Value<string>();
				bool flag = string.IsNullOrWhiteSpace(text);
				if (flag)
				{
					text = AsApplication.UserInfo.AccountSiteID;
				}
				// Add changes the caller's object. If the object already has robot_action_type,
				// Add throws and the catch logs the error before anything is posted.
				jObject.Add("robot_action_type", 1);
				string text2 = "";
				text2 = JsonConvert.SerializeObject(jObject, Formatting.None);
				string text3 = LrMsgSender.GetRobotMsgUrl(text);
				// The same variable text2 first holds the request body and then the reply. Each
				// call gets a new CookieContainer and the value 10000.
				text2 = Http.HttpUtil.SendHttpPost(text3, text2, new CookieContainer(), 10000);
				JObject jObject2 = BelnoRix.ToJObject(text2, true);
				// A reply whose data_null is not true is written to the log together with its
				// body.
				bool flag2 = !BelnoRix.ToBool(jObject2["data_null"]);
				if (flag2)
				{
					ErrorLog.AddLog("买到我了: 58d7bc82-6fd9-4b46-8304-740106e1b7cc" + "\r\n" + text2);
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "DaoRobot.SendRobotMsg() 67ef8cbd-887c-418b-9ff8-6d8edec1ffb1");
			}
		}

		/// <summary>
		/// Builds a payload from the collecter's site ID, highest content message ID and last
		/// content analyzer ID. It passes the payload through LrPoint.EnString with the current
		/// system key, stores the output under BaseMessages and posts it to the robot address for
		/// that site. Returns the reply's data_null flag. The result is false after any exception,
		/// and a false flag also logs the reply body.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool SendRobotMsgs(object collecter)
		{
			bool result = false;
			try
			{
				JObject content = new JObject();
				content["site_id"] = LocalData.GetSiteIdAsCollecter(collecter);
				content["content_msg_id"] = LocalData.GetMaxContentMsgIDAsCollecter(collecter);
				content["content_id"] = LocalData.GetLastContentAnalyzerIDAsCollecter(collecter);
				JObject jObject = new JObject();
				jObject["BaseMessages"] = LrPoint.EnString(JsonConvert.SerializeObject(content, Formatting.None), "DaoRobot_954987c2-1af4-4e40-94a3-3547d7f090b9", EnumLrPointKey.CurrentSystemKey);
				string text = Http.HttpUtil.SendHttpPost(LrMsgSender.GetRobotMsgUrl(LocalData.GetSiteIdAsCollecter(collecter)), JsonConvert.SerializeObject(jObject, Formatting.None));
				JObject jObject2 = BelnoRix.ToJObject(text, true);
				result = BelnoRix.ToBool(jObject2["data_null"]);
				bool flag = !result;
				if (flag)
				{
					ErrorLog.AddLog("DaoRobot.SendRobotMsgs()" + "\r\n" + text);
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "设置事件\0\0SendRobotMsgs(object a)1111");
			}
			return result;
		}
	}
}
