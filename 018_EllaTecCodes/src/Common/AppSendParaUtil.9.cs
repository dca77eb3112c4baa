using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
	public partial class AppSendParaUtil
	{
		/// <summary>
		/// Brings this account's existing Douyin helper window to the front, or else closes any
		/// other running helper and sends this account's login payload to the browser window
		/// through its title. Returns false with errorMsg set on a failed check or an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool RunDouYinForm(string siteid, string userid, frmMain frmmain, out string errorMsg)
		{
			bool result = false;
			errorMsg = "";
			try
			{
				// job stands nowhere: string text = AsStatus.SwtJuLiangToWindow;
				bool retried = false;
				// The window gets one reload attempt only. A second invalid check after a reload,
				// or a failed reload, ends the call with an error instead of looping.
				// job stands nowhere: while (!IsBrowserWindowValid(text))
				// {
				// 	if (retried || !ReloadBrowserWindow(text))
				// 	{
				// 		errorMsg = "浏览器句柄无效,请联系技术支持检查";
				// 		return result;
				// 	}
				// 	retried = true;
				// }
				ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
				if (modSwtPoolSyncItem == null)
				{
					errorMsg = "任务中无SiteID：" + siteid + " 的账号";
				}
				else if (!(modSwtPoolSyncItem.SwtLoginResult != null && modSwtPoolSyncItem.SwtLoginResult.IsResultOK))
				{
					errorMsg = "账号不在线或无授权";
				}
				else
				{
					Process[] processes = Process.GetProcesses();
					for (int j = 0; j < processes.Length; j++)
					{
						Process process = processes[j];
						if (process.ProcessName == EnumOtherAppName.LRDouYinClient.ToString())
						{
							// The open helper is reused only when the recorded owner equals
							// UserNumber + PackageID of this account. Any helper process owned by
							// another account is killed, so at most one account's helper survives
							// the scan.
							if (AsApplication.DicOtherAppOpenInfo.ContainsKey(EnumOtherAppName.LRDouYinClient.ToString()) && AsApplication.DicOtherAppOpenInfo[EnumOtherAppName.LRDouYinClient.ToString()] == modSwtPoolSyncItem.UserNumber + modSwtPoolSyncItem.PackageID)
							{
								IntPtr intPtr = process.MainWindowHandle;
								// A process with no main window yet (handle 0) falls through and
								// is neither reused nor killed. A fresh payload is then sent
								// anyway.
								if (intPtr.ToInt64() > 0L)
								{
									frmmain.ShowOtherAppWindow(intPtr, true);
									return true;
								}
							}
							else
							{
								process.Kill();
							}
						}
					}
					// The payload is sent only after the process scan, so a matching helper with a
					// live window never receives a second login.
					JObject jObject = new JObject();
					jObject.Add("句柄", Process.GetCurrentProcess().MainWindowHandle.ToString());
					jObject.Add("窗口标题", modSwtPoolSyncItem.UserNumber);
					jObject.Add("包编号", modSwtPoolSyncItem.PackageID);
					jObject.Add("包类型", modSwtPoolSyncItem.PackageKind);
					jObject.Add("系统变量", TimestampHelper.DateTimeToUnix(DateTime.Now).ToString());
					jObject.Add("颜色1", string.Join("|", modSwtPoolSyncItem.SwtLoginResult.ColorKind0));
					jObject.Add("颜色2", string.Join("|", modSwtPoolSyncItem.SwtLoginResult.ColorKind1));
					JArray jArray = new JArray();
					try
					{
						// ColorKind0 and ColorKind1 are paired by index. A shorter ColorKind1
						// throws here, and the catch then leaves out "颜色值列表" entirely while the
						// rest of the payload is still sent.
						if (modSwtPoolSyncItem.SwtLoginResult.ColorKind0 != null && modSwtPoolSyncItem.SwtLoginResult.ColorKind0.Count > 0)
						{
							foreach (string item in modSwtPoolSyncItem.SwtLoginResult.ColorKind0)
							{
								JObject jObject2 = new JObject();
								// IndexOf returns the first match, so a duplicated ColorKind0
								// entry takes the paired ColorKind1 value of its first occurrence
								// each time.
								int num = modSwtPoolSyncItem.SwtLoginResult.ColorKind0.IndexOf(item.ToString());
								string text2 = "";
								if (num > -1)
								{
									text2 = modSwtPoolSyncItem.SwtLoginResult.ColorKind1[num].Trim();
									// When IsVerColorLength accepts the ColorKind1 value, it is
									// replaced by a substring taken from the matching ColorKind0
									// entry.
									// job stands nowhere: if (AsCommon.General.IsVerColorLength(text2))
									// {
									// 	text2 = StringHelper.GetRightSubString(modSwtPoolSyncItem.SwtLoginResult.ColorKind0[num].ToString());
									// }
								}
								jObject2.Add("颜色1", item);
								jObject2.Add("颜色2", text2);
								// job stands nowhere: jObject2.Add("颜色值", AsCommon.General.GetColorValue(item));
								jArray.Add(jObject2);
							}
						}
						jObject.Add("颜色值列表", jArray);
					}
					catch (Exception ex2)
					{
						ErrorLog.AddErrorLog(ex2, "发送解析颜色位");
					}
					// job stands nowhere: jObject.Add("SIM系统变量", modSwtPoolSyncItem.SwtLoginResult.PKey);
					// job stands nowhere: jObject.Add("模块授权状态", IsSwtSetAuth(modSwtPoolSyncItem) ? 1 : 0);
					// A missing Douyin or JuLiang authorisation entry is sent as an empty object,
					// so the keys are always present for the helper.
					ModSwtFunctionAuthItem modSwtFunctionAuthItem = modSwtPoolSyncItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.DouYin);
					if (modSwtFunctionAuthItem == null)
					{
						jObject.Add("抖音授权列表", new JObject());
					}
					else
					{
						jObject.Add("抖音授权列表", modSwtFunctionAuthItem.GetJson());
					}
					ModSwtFunctionAuthItem item2 = modSwtPoolSyncItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.JuLiang);
					if (item2 == null)
					{
						jObject.Add("巨量授权列表", new JObject());
					}
					else
					{
						jObject.Add("巨量授权列表", item2.GetJson());
					}
					// The same Douyin entry found above, possibly null, is passed on to the lookup
					// by site ID.
					// job stands nowhere: jObject.Add("账号授权状态", IsOtherSetAuth(AsAuthControl.AuthListGetEntityForSiteIDAndKind(siteid, EnumSwtFunctionAuth.DouYin, modSwtFunctionAuthItem)) ? 1 : 0);
					// job stands nowhere: jObject.Add("句柄库", frmmain.HandleLibrary);
					// job stands nowhere: jObject.Add("句柄等级", GetSwtHandleLevel(modSwtPoolSyncItem.SwtSettingInfo));
					// job stands nowhere: jObject.Add("复映计算模式", GetSwtReflectMode(modSwtPoolSyncItem.SwtSettingInfo));
					// job stands nowhere: jObject.Add("消耗计算模式", GetSwtConsumeMode(modSwtPoolSyncItem.SwtSettingInfo));
					// job stands nowhere: jObject.Add("红人计算模式", GetSwtInfluencerMode(modSwtPoolSyncItem.SwtSettingInfo));
					// job stands nowhere: jObject.Add("战斗力模式", GetSwtPowerMode(modSwtPoolSyncItem.SwtSettingInfo));
					// job stands nowhere: jObject.Add("奖励模式", GetSwtReward(modSwtPoolSyncItem.SwtSettingInfo));
					// JSonBrowserSendClient is overwritten twice below; only the value set last
					// stays after a successful call.
					// job stands nowhere: AsStatus.JSonBrowserSendClient = "\u0002ݍ谞" + JsonConvert.SerializeObject(jObject, Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
					string text3 = JsonConvert.SerializeObject(jObject, Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
					// The serialized JSON is encrypted with a key tied to the helper name, so a
					// payload built for one helper is specific to that name.
					string text4 = "\u0002ݚ郔" + LrPoint.EnString(text3, EnumOtherAppName.LRDouYinClient.ToString(), EnumLrPointKey.CurrentSystemKey);
					// job stands nowhere: AsStatus.JSonBrowserSendClient = "\u0002ݨ鏦" + text4;
					// The encrypted payload becomes the browser window's title, which is how it
					// reaches the other side. result turns true only after this step.
					// job stands nowhere: Win32Helper.SetWindowText(text, text4);
					result = true;
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
				ErrorLog.AddErrorLog(ex, "登录抖音系统模块");
			}
			return result;
		}

		/// <summary>
		/// Same flow as RunDouYinForm for the Kwai helper, using the Zhibo browser window. It sends
		/// only the KuaiShou authorisation and none of the handle-level or scoring-mode fields.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool RunKwaiForm(string siteid, string userid, frmMain frmmain, out string errorMsg)
		{
			bool result = false;
			errorMsg = "";
			try
			{
				// job stands nowhere: string text = AsStatus.SwtZhiboToWindow;
				bool retried = false;
				// job stands nowhere: while (!IsBrowserWindowValid(text))
				// {
				// 	if (retried || !ReloadBrowserWindow(text))
				// 	{
				// 		errorMsg = "浏览器句柄无效,请联系技术支持检查";
				// 		return result;
				// 	}
				// 	retried = true;
				// }
				ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
				if (modSwtPoolSyncItem == null)
				{
					errorMsg = "任务中无SiteID：" + siteid + " 的账号";
				}
				else if (!(modSwtPoolSyncItem.SwtLoginResult != null && modSwtPoolSyncItem.SwtLoginResult.IsResultOK))
				{
					errorMsg = "账号不在线或无授权";
				}
				else
				{
					Process[] processes = Process.GetProcesses();
					for (int j = 0; j < processes.Length; j++)
					{
						Process process = processes[j];
						if (process.ProcessName == EnumOtherAppName.LRKwai.ToString())
						{
							// Reuse also depends on the shared DicOtherAppOpenInfo entry under the
							// LRKwai name, keyed by UserNumber + PackageID.
							if (AsApplication.DicOtherAppOpenInfo.ContainsKey(EnumOtherAppName.LRKwai.ToString()) && AsApplication.DicOtherAppOpenInfo[EnumOtherAppName.LRKwai.ToString()] == modSwtPoolSyncItem.UserNumber + modSwtPoolSyncItem.PackageID)
							{
								IntPtr intPtr = process.MainWindowHandle;
								if (intPtr.ToInt64() > 0L)
								{
									frmmain.ShowOtherAppWindow(intPtr, true);
									return true;
								}
							}
							else
							{
								process.Kill();
							}
						}
					}
					JObject jObject = new JObject();
					jObject.Add("句柄", Process.GetCurrentProcess().MainWindowHandle.ToString());
					jObject.Add("窗口标题", modSwtPoolSyncItem.UserNumber);
					jObject.Add("包编号", modSwtPoolSyncItem.PackageID);
					jObject.Add("包类型", modSwtPoolSyncItem.PackageKind);
					jObject.Add("系统变量", TimestampHelper.DateTimeToUnix(DateTime.Now).ToString());
					jObject.Add("颜色1", string.Join("|", modSwtPoolSyncItem.SwtLoginResult.ColorKind0));
					jObject.Add("颜色2", string.Join("|", modSwtPoolSyncItem.SwtLoginResult.ColorKind1));
					JArray jArray = new JArray();
					try
					{
						if (modSwtPoolSyncItem.SwtLoginResult.ColorKind0 != null && modSwtPoolSyncItem.SwtLoginResult.ColorKind0.Count > 0)
						{
							foreach (string item in modSwtPoolSyncItem.SwtLoginResult.ColorKind0)
							{
								JObject jObject2 = new JObject();
								int num = modSwtPoolSyncItem.SwtLoginResult.ColorKind0.IndexOf(item.ToString());
								string text2 = "";
								if (num > -1)
								{
									text2 = modSwtPoolSyncItem.SwtLoginResult.ColorKind1[num].Trim();
									// job stands nowhere: if (AsCommon.General.IsVerColorLength(text2))
									// {
									// 	text2 = StringHelper.GetRightSubString(modSwtPoolSyncItem.SwtLoginResult.ColorKind0[num].ToString());
									// }
								}
								jObject2.Add("颜色1", item);
								jObject2.Add("颜色2", text2);
								// job stands nowhere: jObject2.Add("颜色值", AsCommon.General.GetColorValue(item));
								jArray.Add(jObject2);
							}
						}
						jObject.Add("颜色值列表", jArray);
					}
					catch (Exception ex2)
					{
						ErrorLog.AddErrorLog(ex2, "发送解析颜色位");
					}
					// job stands nowhere: jObject.Add("SIM系统变量", modSwtPoolSyncItem.SwtLoginResult.PKey);
					// job stands nowhere: jObject.Add("模块授权状态", IsSwtSetAuth(modSwtPoolSyncItem) ? 1 : 0);
					ModSwtFunctionAuthItem modSwtFunctionAuthItem = modSwtPoolSyncItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.KuaiShou);
					if (modSwtFunctionAuthItem == null)
					{
						jObject.Add("快手授权列表", new JObject());
					}
					else
					{
						jObject.Add("快手授权列表", modSwtFunctionAuthItem.GetJson());
					}
					// The KuaiShou entry found above, possibly null, feeds the per-site account
					// authorisation flag.
					// job stands nowhere: jObject.Add("账号授权状态", IsOtherSetAuth(AsAuthControl.AuthListGetEntityForSiteIDAndKind(siteid, EnumSwtFunctionAuth.KuaiShou, modSwtFunctionAuthItem)) ? 1 : 0);
					// job stands nowhere: jObject.Add("句柄库", frmmain.HandleLibrary);
					// job stands nowhere: AsStatus.JSonBrowserSendClient = "\u0002ݣ颍" + JsonConvert.SerializeObject(jObject, Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
					string text3 = JsonConvert.SerializeObject(jObject, Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
					// Encrypted with the LRKwai name, unlike the Douyin payload, so the two
					// payloads are not interchangeable.
					string text4 = "\u0002ݱ領" + LrPoint.EnString(text3, EnumOtherAppName.LRKwai.ToString(), EnumLrPointKey.CurrentSystemKey);
					// job stands nowhere: AsStatus.JSonBrowserSendClient = "\u0002ݿ芬" + text4;
					// job stands nowhere: Win32Helper.SetWindowText(text, text4);
					result = true;
				}
			}
			catch (Exception ex)
			{
				errorMsg = ex.Message;
				ErrorLog.AddErrorLog(ex, "登录快手系统模块");
			}
			return result;
		}
	}
}
