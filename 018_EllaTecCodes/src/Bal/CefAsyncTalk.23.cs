using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Bal
{
	public partial class CefAsyncTalk : JSObject
	{
		/// <summary>
		/// Reads "Key" from the page's JSON, checks the chat and site, then tries the platform
		/// handlers in order. The first match replies through jsTalkBack and returns. Only chats
		/// that match none of them reach the generic notice path below.
		/// </summary>
		private void Cef_TransferVisitor_CallJS(object a)
		{
			JObject jObject = new JObject();
			bool flag = false;
			string text = "";
			try
			{
				JObject jObject2 = ((string)a).ToJObject(true);
				string key = (string)jObject2["Key"];
				if (key.IsEmpty())
				{
					// An empty key is rejected before lookup, so the page gets the "parameter
					// empty" message rather than a failed lookup.
					throw new LrException(LrErrorMsg.ParamerEmpty);
				}
				LrCommonHelper.VerifyChatAndSite(key, out ModChatItem modChatItem, out ModSwtPoolSyncItem modSwtPoolSyncItem);
				// A sub-account holding purview k100 is refused here, before any platform call is
				// made.
				if (modSwtPoolSyncItem != null && !modSwtPoolSyncItem.IsAdmin && EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(modSwtPoolSyncItem, EnumOperatorPurview.k100))
				{
					throw new LrException("技术支持专属");
				}
				// For hosted robot chats, the robot takeover is registered first. The robot's
				// pending follow-up questions are cleared only if that call succeeds, so queued
				// questions are not asked after the transfer.
				if (modChatItem.IsTuoGuanRobot)
				{
					if (DaoACT_COMMON.swt_tuoguanrobot(modChatItem.AppID, modChatItem.AppUserId, modChatItem.Operator, modChatItem.SessionID, "", "", "", "", "", 99999999))
					{
						DaoSwtServer.SwtReceviceData(modChatItem.AppID, modChatItem.AppUserId, key, "", out text);
						modChatItem.LastActiveTime = DateTime.Now;
						modChatItem.RobotHuaShuInfo.FollowUpQuestions.Clear();
					}
				}
				// The order of these checks matters. A chat that fits several conditions is
				// handled only by the first one, and later branches never run for it.
				if (modChatItem.AppType == EnumAppType.BDTG && (modChatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.NewZhiNengZiXun || modChatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.BaiduBox))
				{
					// SearchWordLpC stands nowhere: flag = SearchWordLpC.Search_GetJson(modChatItem.uid, modChatItem.userid, modChatItem.SwtVisitorInfo.VisitorID, key, modSwtPoolSyncItem.cgobjectid());
					// These early replies carry the handler's own result. The errmsg is still
					// empty here unless the robot step above set it.
					jObject.Add(LrDict.result, flag);
					jObject.Add(LrDict.errmsg, text);
					_parentForm.ExecuteJavascript("jsTalkBack" + jObject.ToString(Formatting.None) + "", "");
					return;
				}
				if (modChatItem.AppType == EnumAppType.SouGouTG && modChatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
				{
					// Post_SoGouZnzx_Info stands nowhere: JObject obj = new JObject
					// {
						// {
							// LrDict.uid,
							// modChatItem.uid
						// },
						// {
							// LrDict.aid,
							// modChatItem.SwtVisitorInfo.VisitorID
						// },
						// {
							// LrDict.Key,
							// key
						// },
						// {
							// LrDict.sefrom_account,
							// (string)modChatItem.SoGouTGInfo.sefrom_account
						// },
						// {
							// LrDict.pageKey,
							// modSwtPoolSyncItem.cgobjectid()
						// },
						// {
							// LrDict.puserid,
							// modChatItem.userid
						// }
					// };
					// JObject value = obj;
					// flag = Post_SoGouZnzx_Info(value);
					jObject.Add(LrDict.result, flag);
					jObject.Add(LrDict.errmsg, text);
					_parentForm.ExecuteJavascript("jsTalkBack" + jObject.ToString(Formatting.None) + "", "");
					return;
				}
				if (modChatItem.AppType == EnumAppType.ALiOcpcTG && modChatItem.ShenMaTGInfo.SourceType == EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX)
				{
					// PostData_ShenmaTG_Alsc_Pool stands nowhere: ShenMaTGTransferInfo shenMaTGTransferInfo = new ShenMaTGTransferInfo();
					// shenMaTGTransferInfo.searchEngine = modChatItem.uid;
					// shenMaTGTransferInfo.accountId = modChatItem.SwtVisitorInfo.VisitorID;
					// shenMaTGTransferInfo.userKey = key;
					// shenMaTGTransferInfo.alsc_click_id = modChatItem.ShenMaTGInfo.alsc_click_id;
					// shenMaTGTransferInfo.alsc_gid = modChatItem.ShenMaTGInfo.alsc_gid;
					// shenMaTGTransferInfo.pageKey = modSwtPoolSyncItem.cgobjectid();
					// ShenMaTGTransferInfo t = shenMaTGTransferInfo;
					// flag = PostData_ShenmaTG_Alsc_Pool(t);
					jObject.Add(LrDict.result, flag);
					jObject.Add(LrDict.errmsg, text);
					_parentForm.ExecuteJavascript("jsTalkBack" + jObject.ToString(Formatting.None) + "", "");
					return;
				}
				if (modChatItem.AppType == EnumAppType.TG360 && modChatItem.TG360Info.SourceType == Enum360TG.Enum360TGSourceType.Chat_360)
				{
					// Post_360Jlkf_Info stands nowhere: JObject obj2 = new JObject
					// {
						// {
							// LrDict.uid,
							// modChatItem.uid
						// },
						// {
							// LrDict.aid,
							// modChatItem.SwtVisitorInfo.VisitorID
						// },
						// {
							// LrDict.Key,
							// key
						// },
						// {
							// LrDict.pageKey,
							// modSwtPoolSyncItem.cgobjectid()
						// },
						// {
							// LrDict.puserid,
							// modChatItem.userid
						// }
					// };
					// JObject value2 = obj2;
					// flag = Post_360Jlkf_Info(value2);
					jObject.Add(LrDict.result, flag);
					jObject.Add(LrDict.errmsg, text);
					_parentForm.ExecuteJavascript("jsTalkBack" + jObject.ToString(Formatting.None) + "", "");
					return;
				}
				if (modChatItem.AppType == EnumAppType.ByteDanceTG)
				{
					// Post_TG_ToutiaoAPI_Common_Pool stands nowhere: flag = Post_TG_ToutiaoAPI_Common_Pool(modChatItem.uid, modChatItem.userid, modChatItem.SwtVisitorInfo.VisitorID, key, modChatItem.ToutiaoInfo.AppKey, modChatItem.ToutiaoInfo.AppSecret, modSwtPoolSyncItem.cgobjectid());
					jObject.Add(LrDict.result, flag);
					jObject.Add(LrDict.errmsg, text);
					_parentForm.ExecuteJavascript("jsTalkBack" + jObject.ToString(Formatting.None) + "", "");
					return;
				}
				// ModChatItem.Purview_ZiXun_ShengYiBao stands nowhere: if (modChatItem.Purview_ZiXun_ShengYiBao())
				// {
					// flag = ShengYiBao_SendToRiLi_Info(modSwtPoolSyncItem, modChatItem.SwtVisitorInfo.VisitorID, modChatItem.pagecodes, modChatItem.ShengYiBaoInfo.UserKey, modChatItem.ShengYiBaoInfo.AppKey);
					// jObject.Add(LrDict.result, flag);
					// jObject.Add(LrDict.errmsg, text);
					// _parentForm.ExecuteJavascript("jsTalkBack" + jObject.ToString(Formatting.None) + "", "");
					// return;
				// }
				// ModChatItem.Robot_LandingPage_Action stands nowhere: if (modChatItem.Robot_LandingPage_Action())
				// {
					// flag = Robot_LandingPage_Action(modSwtPoolSyncItem, modChatItem.SwtVisitorInfo.VisitorID, modChatItem.pagecodes, modChatItem.RobotLandingPage.Key, modChatItem.RobotLandingPage.ReText);
					// jObject.Add(LrDict.result, flag);
					// jObject.Add(LrDict.errmsg, text);
					// _parentForm.ExecuteJavascript("jsTalkBack" + jObject.ToString(Formatting.None) + "", "");
					// return;
				// }
				if (LandPageManage.IsLandPageVisitor(modChatItem))
				{
					// When the landing-page switch is off, this branch still replies and returns,
					// with result false. The chat never falls through to the generic notice.
					if (LandPageManage.isUseLPChangeToRobot)
					{
						flag = DaoLandPageServer.CSReceiveTransferRobot(modChatItem.AppID, modChatItem.SwtVisitorInfo.VisitorID, key, modSwtPoolSyncItem.SyncUID, modChatItem.AppUserId);
					}
					jObject.Add(LrDict.result, flag);
					jObject.Add(LrDict.errmsg, text);
					_parentForm.ExecuteJavascript("jsTalkBack" + jObject.ToString(Formatting.None) + "", "");
					return;
				}
				string label = "";
				if (modChatItem.SwtVisitorInfo.IsMobile())
				{
					// ModChatItem.isBiaoGeRobot stands nowhere: if (modChatItem.isBiaoGeRobot())
					// {
						// label = "";
					// }
					// else
					// {
						// label = "";
					// }
				}
				else
				{
					// ModChatItem.isBiaoGeRobot stands nowhere: if (modChatItem.isBiaoGeRobot())
					// {
						// label = "";
					// }
					// else
					// {
						// label = "";
					// }
				}
				bool flag2 = false;
				// With pivotype 1, the node pivot is tried first. Only if it fails does the chat
				// drop to the URL notice below, because flag2 stays false.
				if (modChatItem.pivotype == 1)
				{
					// SwtNodePivotsProcess stands nowhere: if (SwtNodePivotsProcess(modSwtPoolSyncItem.SwtName, key, modChatItem.SwtVisitorInfo.VisitorID))
					// {
						// flag2 = true;
						// flag = true;
					// }
					// else
					// {
						// text = "";
					// }
				}
				// This runs for pivotype 0 or a failed pivot. Any other pivotype whose pivot never
				// ran also has flag2 false, so it lands here too.
				if (modChatItem.pivotype == 0 || !flag2)
				{
					// Visitor-supplied fields are HTML-encoded before being placed into the
					// markup. The uid and nickname lookup are inserted as they are.
					// DaoSwtServer.SendURL stands nowhere: string content = string.Concat(new string[]
					// {
						// "<font color=\"#ee5625\">",
						// PubConstant.Instance.GetSwtUserNickName(modChatItem.uid),
						// "</font>",
						// label,
						// "&nbsp;&nbsp;<font color=\"#828282\">",
						// modChatItem.uid,
						// "&nbsp;",
						// WebUtility.HtmlEncode(modChatItem.pagecodes),
						// "",
						// WebUtility.HtmlEncode(modChatItem.SwtVisitorInfo.VisitorID),
						// "",
						// WebUtility.HtmlEncode(modChatItem.SwtVisitorInfo.CName),
						// "",
						// label,
						// "",
						// WebUtility.HtmlEncode(modChatItem.Visitor.countryName).ToHtmlNbsp().ToHtmlNbsp(),
						// " <br/>",
						// WebUtility.HtmlEncode(modChatItem.Visitor.countryAddress).ToHtmlNbsp().ToHtmlNbsp(),
						// " <br/>",
						// WebUtility.HtmlEncode(modChatItem.Visitor.countryAddress).ToHtmlNbsp().ToHtmlNbsp(),
						// "</font>"
					// });
					// Up to three sends are made, each followed by a 100 ms pause on failure. The
					// worst case is three calls and about 300 ms of sleep on this thread. After
					// the last failure, text keeps that attempt's error.
					// DaoSwtServer.SendURL stands nowhere: for (int i = 0; i < 3; i++)
					// {
						// if (DaoSwtServer.SendURL(modSwtPoolSyncItem, key, content, out text))
						// {
							// flag = true;
							// break;
						// }
						// Thread.Sleep(100);
					// }
				}
				// The template notice goes out only after a successful transfer, whether by pivot
				// or by URL. It also needs the pool item to hold a "SwtServiceYunWeiAIPair" entry.
				if (flag)
				{
					// ModSwtPoolSyncItem.Get_ModInfo stands nowhere: ModServiceCenterNoticeInfoItem modServiceCenterNoticeInfoItem = (ModServiceCenterNoticeInfoItem)modSwtPoolSyncItem.Get_ModInfo("SwtServiceYunWeiAIPair");
					// if (modServiceCenterNoticeInfoItem != null)
					// {
						// JObject jObject4 = new JObject();
						// jObject4.Add("title", "|" + modSwtPoolSyncItem.SwtName + "门店营销转换");
						// jObject4.Add("url", "http://aibang.huodong.tg.swt.360.cn/baike/danye?from=invite&type=418");
						// jObject4.Add("picUrl", modChatItem.imgdomain + "" + modChatItem.SwtVisitorInfo.VisitorID);
						// The current time stamp is added to the landing-page value, so every
						// notice gets a distinct value.
						// jObject4.Add("lp", string.Concat(new string[]
						// {
							// "",
							// modSwtPoolSyncItem.cgobjectid(),
							// "",
							// TimestampHelper.DateTimeToUnix(DateTime.Now).ToString(),
							// ""
						// }));
						// DaoServiceCenter.SendTemplateMsg(modSwtPoolSyncItem, "SwtServiceYunWeiAIPair", 1, jObject4.ToString(Formatting.None), "", "", "", null, false);
					// }
				}
			}
			catch (LrException ex)
			{
				// An LrException message goes to the page as it stands. Any other exception sends
				// only the generic error text and is logged.
				text = ex.Message;
			}
			catch (Exception ex2)
			{
				text = LrErrorMsg.Error;
				ErrorLog.AddErrorLog(ex2, "Cef_BaiDu_NM_Upload_CallJS");
			}
			// Only the fall-through path and the exception paths reach this reply. The platform
			// branches have already replied and returned.
			jObject.Add(LrDict.result, flag);
			jObject.Add(LrDict.errmsg, text);
			_parentForm.ExecuteJavascript("jsTalkBack" + jObject.ToString(Formatting.None) + "", "");
		}

		/// <summary>
		/// Fetches stored upload data for the given id and date, then replies through
		/// jsTalkAutoMail instead of jsTalkBack, so the page handles it in a separate callback.
		/// </summary>
		private void Cef_BaiDu_NM_Upload_CallJS_Auto(object a)
		{
			JObject jObject = new JObject();
			bool flag = false;
			string text = "";
			try
			{
				JObject jObject2 = ((string)a).ToJObject(true);
				string key = (string)jObject2["Key"];
				// The id is converted with ToIntLrS before lookup and echoed back as is, so the
				// page can match the reply to its request.
				int num2 = ((string)jObject2["id"]).ToInt();
				string text2 = (string)jObject2["dt"];
				string intmode = (string)jObject2["intmode"];
				if (key.IsEmpty())
				{
					throw new LrException(LrErrorMsg.ParamerEmpty);
				}
				LrCommonHelper.VerifyChatAndSite(key, out ModChatItem modChatItem, out ModSwtPoolSyncItem modSwtPoolSyncItem);
				jObject.Add(LrDict.id, num2);
				// info is added even when the fetch reports an error. The page should rely on
				// result, not on whether info is present.
				jObject.Add(LrDict.info, DaoBdtgServer.GetBaiduNMData(modSwtPoolSyncItem, 2, num2, text2, 1, intmode, out text));
				// Success is judged only by the error text being empty, not by the data returned.
				flag = text.IsEmpty();
			}
			catch (LrException ex)
			{
				text = ex.Message;
			}
			catch (Exception ex2)
			{
				text = LrErrorMsg.Error;
				ErrorLog.AddErrorLog(ex2, "Cef_BaiDu_NM_Upload_CallJS_Auto");
			}
			jObject.Add(LrDict.result, flag);
			jObject.Add(LrDict.errmsg, text);
			_parentForm.ExecuteJavascript("jsTalkAutoMail" + jObject.ToString(Formatting.None) + "", "");
		}
	}
}
