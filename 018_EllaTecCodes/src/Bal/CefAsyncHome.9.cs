/*
 * Opens the form that a JSON request from the embedded page names for one pooled account, then
 * reports the outcome back to the page. The request text is parsed, the account item is looked up
 * by SWTNO and NickName, and it must hold a successful login. For a set of app keys, a WeChat bind
 * and verify step runs first. Each switch case posts a "url-Form:" message with a form number, may
 * record a function click, and calls an AppSendParaUtil runner that returns success and sets the
 * error text. Exceptions become the error text and are logged, and the result is posted as
 * "url-AsyncResult:" JSON.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi.ZENNETEC;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
	public partial class CefAsyncHome : JSObject
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RunAsyncUrlAction(object jsonArg)
		{
			JObject result = new JObject();
			bool isSuccess = false;
			// Starts empty, so a success is reported with an empty ErrorMsg unless the runner sets
			// one through its out parameter.
			string errorMsg = "";
			try
			{
				// Concatenating with "" turns a null argument into an empty string before parsing.
				JObject jobject = BelnoRix.ToJObject(jsonArg + "", false);
				// Appending "" to the indexer result yields an empty string for a missing key
				// rather than null, which the empty checks below rely on.
				string swtNo = jobject["SWTNO"] + "";
				string nickName = jobject["NickName"] + "";
				string formCaption = jobject["FormCaption"] + "";
				// A missing FuncSysID passes null to Convert.ToInt32, which gives 0; a non-numeric
				// value throws and ends in the catch below.
				int funcSysId = Convert.ToInt32(jobject["FuncSysID"]);
				// The app key that drives the switch is read from the IsSuccessful field.
				string appName = jobject["IsSuccessful"] + "";
				// Both values are required; the throw is caught below, so the page receives this
				// message with ReturnValue false.
				if (string.IsNullOrEmpty(swtNo) || string.IsNullOrEmpty(appName))
				{
					throw new Exception("无效的应用名称与订单编号");
				}
				// The pool is keyed by both SWTNO and NickName, so the same SWTNO with another
				// NickName finds a different item or none.
				ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(swtNo, nickName);
				if (modSwtPoolSyncItem == null)
				{
					throw new Exception("无效的账户对象" + swtNo);
				}
				if (!modSwtPoolSyncItem.SwtLoginResult.IsResultOK)
				{
					throw new Exception("该账户尚未登录，请稍后再试");
				}
				// These eight keys each also have a switch case; no other key goes through the
				// bind and verify step.
				bool needRobotBind = appName == "xhsrump" || appName == "hshsrump" || appName == "qtgzh" || appName == "xstpool"
					|| appName == "toutiaott" || appName == "souguott" || appName == "alitt" || appName == "ocpctg360";
				if (needRobotBind)
				{
					// ModSwtPoolSyncList.IsSwtAccountPauseServices stands nowhere (no paused state of a seat stands in the repo): the seat
					// counts as not paused, so the bind check stays in force. Original: AsApplication.SwtTaskList.IsSwtAccountPauseServices(modSwtPoolSyncItem)
					bool isPauseServices = false;
					// Only seats whose LoginMode is "1" are checked for a bound WeChat client.
					if (modSwtPoolSyncItem.SwtLoginResult.LoginMode == "1" && !isPauseServices)
					{
						if (WxAuthHelper.GetNickName(swtNo, nickName) == "")
						{
							// Cancel returns straight away, skipping the final PostMessage, so the
							// page gets no AsyncResult for this request.
							DialogResult dialogResult = MessageBox.Show("该设备没有绑定微信客户端，请点击确定后参与设备配置，谢谢", "操作提醒", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
							if (dialogResult != DialogResult.OK)
							{
								return;
							}
							// After the bind window, the nickname is read again; if it is still
							// empty, the request fails with the message below.
							mainForm.ShowWXBind(swtNo, nickName, true);
							if (WxAuthHelper.GetNickName(swtNo, nickName) == "")
							{
								throw new Exception("该设备没有绑定微信客户端，请点击立即生成机器人您的微信，谢谢");
							}
						}
					}
					if (modSwtPoolSyncItem.SwtLoginResult.LoginMode == "1" && !isPauseServices)
					{
						mainForm.ShowVerify(swtNo, nickName, "", true);
					}
					// This repeats the conditions above, so for a LoginMode "1" seat in this group
					// the request ends in this exception after ShowVerify. Only other login modes
					// reach the switch for these keys.
					if (modSwtPoolSyncItem.SwtLoginResult.LoginMode == "1" && !isPauseServices)
					{
						throw new Exception("该设备没有绑定微信客户端，请点击确定后参与设备配置，谢谢");
					}
				}
				// For example, form 14 with swtNo "A1" and nickName "N" posts
				// "url-Form:14_nickname:A1, AppSendPara:N".
				Action<int> postStartForm = formNo => mainForm.PostMessage("url-Form:" + formNo.ToString() + "_nickname:" + swtNo + ", AppSendPara:" + nickName);
				switch (appName)
				{
				case "cehuirump":
					postStartForm(14);
					isSuccess = AppSendParaUtil.RunSwtSettingForm(swtNo, nickName, mainForm, formCaption, out errorMsg);
					break;
				case "quickapp":
					postStartForm(15);
					// The click is recorded before the runner, so it is counted even if the form
					// then fails.
					modSwtPoolSyncItem.SwtFunctionDataList.UpdateClick(EnumSwtFunctionAuth.QuickApp);
					isSuccess = AppSendParaUtil.RunQuickAppForm(swtNo, nickName, funcSysId, mainForm, out errorMsg);
					break;
				case "wxxcx":
					postStartForm(16);
					modSwtPoolSyncItem.SwtFunctionDataList.UpdateClick(EnumSwtFunctionAuth.WeiXinXiaoChengXu);
					isSuccess = AppSendParaUtil.RunWeiXinXiaoChengXuForm(swtNo, nickName, funcSysId, mainForm, out errorMsg);
					break;
				case "bdx":
					postStartForm(17);
					modSwtPoolSyncItem.SwtFunctionDataList.UpdateClick(EnumSwtFunctionAuth.BaiDuXiaoChengXu);
					isSuccess = AppSendParaUtil.RunBDMAForm(swtNo, nickName, funcSysId, mainForm, out errorMsg);
					break;
				case "WeiBo":
					postStartForm(18);
					modSwtPoolSyncItem.SwtFunctionDataList.UpdateClick(EnumSwtFunctionAuth.WeiBo);
					isSuccess = AppSendParaUtil.RunWBForm(swtNo, nickName, mainForm, out errorMsg);
					break;
				case "robotsoft":
					try
					{
						// A failure in posting or recording the click is only logged; the finally
						// block still opens the robot form.
						try
						{
							postStartForm(19);
							modSwtPoolSyncItem.SwtFunctionDataList.UpdateClick(EnumSwtFunctionAuth.Robot);
						}
						catch (Exception ex)
						{
							ErrorLog.AddErrorLog(ex, "添加微信Ai机器人自定意向问题");
						}
					}
					finally
					{
						isSuccess = AppSendParaUtil.RunRobotForm(swtNo, nickName, funcSysId, mainForm, out errorMsg);
					}
					break;
				case "xhsrump":
					postStartForm(11);
					isSuccess = AppSendParaUtil.RunHistoryForm(swtNo, nickName, EnumOtherAppName.HistoryRecord, mainForm, out errorMsg);
					break;
				case "xstpool":
					postStartForm(32);
					isSuccess = AppSendParaUtil.RunHistoryForm(swtNo, nickName, EnumOtherAppName.PeldetraRevisit, mainForm, out errorMsg);
					break;
				case "qtgzh":
					postStartForm(34);
					isSuccess = AppSendParaUtil.RunHistoryForm(swtNo, nickName, EnumOtherAppName.BaiDuNMAM, mainForm, out errorMsg);
					break;
				case "toutiaott":
					postStartForm(38);
					isSuccess = AppSendParaUtil.RunHistoryForm(swtNo, nickName, EnumOtherAppName.TouTiaoTT, mainForm, out errorMsg);
					break;
				case "souguott":
					postStartForm(39);
					isSuccess = AppSendParaUtil.RunHistoryForm(swtNo, nickName, EnumOtherAppName.SouGouTT, mainForm, out errorMsg);
					break;
				case "alitt":
					postStartForm(40);
					isSuccess = AppSendParaUtil.RunHistoryForm(swtNo, nickName, EnumOtherAppName.ALiOcpcTT, mainForm, out errorMsg);
					break;
				case "ocpctg360":
					postStartForm(44);
					isSuccess = AppSendParaUtil.RunHistoryForm(swtNo, nickName, EnumOtherAppName.OcpcTG360, mainForm, out errorMsg);
					break;
				case "tctt":
					postStartForm(41);
					isSuccess = AppSendParaUtil.RunHistoryForm(swtNo, nickName, EnumOtherAppName.TencentTT, mainForm, out errorMsg);
					break;
				case "bilibilitg":
					postStartForm(48);
					isSuccess = AppSendParaUtil.RunHistoryForm(swtNo, nickName, EnumOtherAppName.BilibiliTG, mainForm, out errorMsg);
					break;
				case "myformswt":
					// The note count is cleared both on the item and in the pool list before the
					// leave-message history opens.
					modSwtPoolSyncItem.SwtLoginResult.NoteCounts = 0;
					AsApplication.SwtTaskList.UpdateLeavingMessageCount(swtNo, 0);
					isSuccess = AppSendParaUtil.RunHistoryForm(swtNo, nickName, EnumOtherAppName.LeaveMsg, mainForm, out errorMsg);
					// In this case the notices are posted after the runner, and the Message notice
					// comes before the form number.
					mainForm.PostMessage("url-Message, _appname:" + appName + ", AppSendPara:" + swtNo + ", AppSendPara:" + nickName);
					postStartForm(13);
					break;
				case "hshsrump":
					postStartForm(12);
					isSuccess = AppSendParaUtil.RunAnalysisForm(swtNo, nickName, mainForm, out errorMsg);
					break;
				case "toutiaodyxcxsw":
					postStartForm(33);
					modSwtPoolSyncItem.SwtFunctionDataList.UpdateClick(EnumSwtFunctionAuth.TouTiaoDouYinXiaoChengXu);
					isSuccess = AppSendParaUtil.RunTouTiaoDouYinXiaoChengXuForm(swtNo, nickName, funcSysId, mainForm, out errorMsg);
					break;
				case "dyxcxsw":
					postStartForm(35);
					isSuccess = AppSendParaUtil.RunSwtArchiveForm(swtNo, nickName, mainForm, out errorMsg);
					break;
				case "wxfw":
					postStartForm(36);
					modSwtPoolSyncItem.SwtFunctionDataList.UpdateClick(EnumSwtFunctionAuth.WeChat);
					isSuccess = AppSendParaUtil.RunWeChatForm(swtNo, nickName, funcSysId, mainForm, out errorMsg);
					break;
				case "Createwxserver":
					postStartForm(42);
					isSuccess = AppSendParaUtil.RunServiceCenterForm(swtNo, nickName, mainForm, out errorMsg);
					break;
				case "dy":
					postStartForm(37);
					modSwtPoolSyncItem.SwtFunctionDataList.UpdateClick(EnumSwtFunctionAuth.DouYin);
					isSuccess = AppSendParaUtil.RunDouYinForm(swtNo, nickName, mainForm, out errorMsg);
					break;
				case "ks":
					postStartForm(46);
					modSwtPoolSyncItem.SwtFunctionDataList.UpdateClick(EnumSwtFunctionAuth.KuaiShou);
					isSuccess = AppSendParaUtil.RunKwaiForm(swtNo, nickName, mainForm, out errorMsg);
					break;
				case "hs":
					postStartForm(47);
					modSwtPoolSyncItem.SwtFunctionDataList.UpdateClick(EnumSwtFunctionAuth.XiaoHS);
					isSuccess = AppSendParaUtil.RunXiaoHSForm(swtNo, nickName, mainForm, out errorMsg);
					break;
				case "wdt":
					postStartForm(43);
					isSuccess = AppSendParaUtil.RunFormSystemForm(swtNo, nickName, mainForm, out errorMsg);
					break;
				case "qqkf":
					postStartForm(45);
					isSuccess = AppSendParaUtil.RunQQKFSystemForm(swtNo, nickName, mainForm, out errorMsg);
					break;
				case "newxhsrump":
					// Only seats passing this check get the settings dialog, yet the case reports
					// success either way.
					if (ZENNETECBusinessUtil.IsLvChongChong(swtNo))
					{
						if (modSwtPoolSyncItem != null)
						{
							// Whether the dialog opens in admin mode comes from the account item.
							SettingForm settingForm = new SettingForm(modSwtPoolSyncItem.IsAdmin);
							if (mainForm != null)
							{
								// Invoke runs the modal dialog on the UI thread of mainForm, and
								// this call waits until it closes.
								mainForm.Invoke(new Action(() => settingForm.ShowDialog(mainForm)));
							}
						}
						else
						{
							MessageBox.Show("账户信息无效，无法打开设置", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
					}
					isSuccess = true;
					break;
				default:
					// An unknown key leaves isSuccess false, and this text is sent back.
					errorMsg = "未知的url操作";
					break;
				}
			}
			catch (Exception ex2)
			{
				// The exception text replaces any runner error. A success flag already set stays
				// true if a later step throws.
				errorMsg = ex2.Message;
				ErrorLog.AddErrorLog(ex2, "async回调问题");
			}
			result.Add("ReturnValue", isSuccess);
			result.Add("ErrorMsg", errorMsg);
			// Formatting.None keeps the JSON on one line inside the message string, e.g.
			// {"ReturnValue":false,"ErrorMsg":"..."}.
			string json = result.ToString(Formatting.None);
			mainForm.PostMessage("url-AsyncResult:" + json);
		}
	}
}
