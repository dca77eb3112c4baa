/*
 * These handlers load and save settings for the current site on behalf of an embedded web page.
 * Each one posts a JSON request to a URL taken from app settings, with a literal fallback, and
 * parses the reply as a JObject. It then hands the reply to a script run in one named frame of the
 * form's Chromium browser. The three load methods first ask GetAuthData for a permission; on
 * refusal they run an empty script and send no request. The save methods send param's text as the
 * new value and write an operation log entry. Any exception is logged and turned into an error
 * script call.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ZalneZo
{
	internal partial class MisaTo : JSObject
	{
		/// <summary>
		/// Needs the permission check to pass before it posts the site id, the token from
		/// SystemPara and a timestamp.
		/// </summary>
		private void AsyncGetRobotpara(object param)
		{
			// Starting with an empty object means an empty reply still reaches the page as "{}"
			// rather than as nothing.
			JObject jobject = new JObject();
			bool flag = false;
			try
			{
				string text = string.Empty;
				if (this.GetAuthData("该试6"))
				{
					JObject jobject2 = new JObject();
					jobject2.Add("绒绝擔擛", PublicData.Instance.InitData.Siteid);
					jobject2.Add("绌市撤", SystemPara.GetToken());
					// DateTime ticks count 100-nanosecond steps, so the timestamp is a long digit
					// string that differs on each call.
					jobject2.Add("漖膖落滣潅漢潹潥漋潦浉", DateTime.Now.ToUniversalTime().Ticks.ToString());
					// If the app setting is absent, the ?? operator falls back to the literal URL.
					text = (System.Configuration.ConfigurationManager.AppSettings["是谨韫郈"] ?? "瀩曬潼滋深潦滓潨滦湩滓湩澄潟濄瀊濷漯澄");
					string text2 = HttpUtil.SendHttpPost(text, jobject2.ToString(), 30000);
					flag = text2.Length != 0;
					if (flag)
					{
						// A reply that parses to a JSON array or a value fails this cast with
						// InvalidCastException, which the catch below handles like a network
						// error.
						jobject = (JObject)JsonConvert.DeserializeObject(text2);
					}
					((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("漼滄浰浈色漐潹潄浌渌淰涼" + (jobject == null ? null : jobject.ToString()) + "籆籆");
				}
				else
				{
					((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("");
				}
			}
			catch (Exception ex)
			{
				// Every exception, whether from the network, the parse or the script call, is
				// logged (Tip.Warn, not in the repo) and also reported to the page. The page is never left waiting.
				MyDebug.debug("温狥狆獐暌獩", ex);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("温狥狆獐暌獩" + JsonConvert.SerializeObject("獐蚎满渴炀濩") + "籆籆");
			}
		}

		/// <summary>
		/// Unlike the load methods, no permission check is made here. Whatever param.ToString()
		/// returns is sent as-is, so a null param throws and ends in the catch.
		/// </summary>
		private void AsyncSaveRobotpara(object param)
		{
			JObject jobject = new JObject();
			bool flag = false;
			try
			{
				string text = string.Empty;
				JObject jobject2 = new JObject();
				jobject2.Add("绒绝擔擛", PublicData.Instance.InitData.Siteid);
				jobject2.Add("滘灤瀩浛潹潥潨滦潨漿瀮", param.ToString());
				jobject2.Add("绌市撤", SystemPara.GetToken());
				jobject2.Add("漖膖落滣潅漢潹潥漋潦浉", DateTime.Now.ToUniversalTime().Ticks.ToString());
				text = (System.Configuration.ConfigurationManager.AppSettings["是谨韫"] ?? "瀩曬潼滋深潦滓潨滦湩滓湩澄潟濄瀊濷漯澄");
				string text2 = HttpUtil.SendHttpPost(text, jobject2.ToString(), 30000);
				flag = text2.Length != 0;
				if (flag)
				{
					jobject = (JObject)JsonConvert.DeserializeObject(text2);
				}
				// The log entry is written after the post returns but before the page is told, so
				// a failed post records nothing.
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.KUAIYINGYONG, "");
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("演湃浄潥涠漷潥诣" + (jobject == null ? null : jobject.ToString()) + "籆籆");
			}
			catch (Exception ex)
			{
				MyDebug.debug("温狥狆獐暌獩", ex);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("温狥狆獐暌獩" + JsonConvert.SerializeObject("獐蚎满渴炀濩") + "籆籆");
			}
		}

		/// <summary>
		/// Asks for a single named key through ModParameter instead of the token-and-timestamp body
		/// used for the robot settings.
		/// </summary>
		private void AsyncGetKYLpara(object param)
		{
			JObject jobject = new JObject();
			bool flag = false;
			try
			{
				string text = string.Empty;
				if (this.GetAuthData("諥崁淑漉慠潊"))
				{
					text = (System.Configuration.ConfigurationManager.AppSettings["諥崁淑漉"] ?? "潧濵湁漉潡潤潃濸濵濼漄潦浉");
					string text2 = HttpUtil.SendHttpPost(text, JsonConvert.SerializeObject(new ModParameter
					{
						keys = new string[] { "漼濽滄漡滗漉浰滦湩激潣漨消滦浉" },
						siteid = PublicData.Instance.InitData.Siteid
					}), 30);
					flag = text2.Length != 0;
					if (flag)
					{
						jobject = (JObject)JsonConvert.DeserializeObject(text2);
					}
					((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("漼滄浰浈色漐潹潄浌渌淰涼" + (jobject == null ? null : jobject.ToString()) + "籆籆");
				}
				else
				{
					((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("");
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug("温狥狆獐暌獩", ex);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("温狥狆獐暌獩" + JsonConvert.SerializeObject("獐蚎满渴炀濩") + "籆籆");
			}
		}

		/// <summary>
		/// Saves one key/value pair through ModSetCompanyInfoRquest; the key is the same one
		/// AsyncGetKYLpara reads.
		/// </summary>
		private void AsyncSaveKYLpara(object param)
		{
			JObject jobject = new JObject();
			bool flag = false;
			try
			{
				string text = string.Empty;
				List<ModSetCompanyInfoType> settings = new List<ModSetCompanyInfoType>();
				ModSetCompanyInfoRquest revdata = new ModSetCompanyInfoRquest
				{
					siteid = PublicData.Instance.InitData.Siteid,
					settings = settings
				};
				// The list was already attached to revdata, and it is the same list object, so
				// this item is still part of the serialized request.
				settings.Add(new ModSetCompanyInfoType
				{
					key = "漼濽滄漡滗漉浰滦湩激潣漨消滦浉",
					value = param.ToString()
				});
				text = (System.Configuration.ConfigurationManager.AppSettings["諥崁淑漉"] ?? "潧濵湁漉潡潤潃濸濵濼漄潦浉");
				string text2 = HttpUtil.SendHttpPost(text, JsonConvert.SerializeObject(revdata), 30000);
				flag = text2.Length != 0;
				if (flag)
				{
					jobject = (JObject)JsonConvert.DeserializeObject(text2);
				}
				// The entry is logged under TOUTIAODOUYIN.
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.TOUTIAODOUYIN, "");
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("演湃浄潥涠漷潥诣" + (jobject == null ? null : jobject.ToString()) + "籆籆");
			}
			catch (Exception ex)
			{
				MyDebug.debug("温狥狆獐暌獩", ex);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("温狥狆獐暌獩" + JsonConvert.SerializeObject("獐蚎满渴炀濩") + "籆籆");
			}
		}

		/// <summary>
		/// Follows AsyncGetKYLpara step for step. It uses its own permission name and a different
		/// fallback URL, but the same app-settings key and the same requested key.
		/// </summary>
		private void AsyncGetWKBpara(object param)
		{
			JObject jobject = new JObject();
			bool flag = false;
			try
			{
				string text = string.Empty;
				if (this.GetAuthData("諥重淑滩凄諆濸满湡慢瀈浘滨淦"))
				{
					text = (System.Configuration.ConfigurationManager.AppSettings["諥崁淑漉"] ?? "漱湩滓湩澄潟潡濽滄滩滦");
					string param2 = HttpUtil.SendHttpPost(text, JsonConvert.SerializeObject(new ModParameter
					{
						keys = new string[] { "漼濽滄漡滗漉浰滦湩激潣漨消滦浉" },
						siteid = PublicData.Instance.InitData.Siteid
					}), 30);
					// For example, an empty reply leaves jobject as the empty object, and the page
					// receives "{}".
					flag = param2.Length != 0;
					if (flag)
					{
						jobject = (JObject)JsonConvert.DeserializeObject(param2);
					}
					((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("漼滄浰浈色漐潹潄浌渌淰涼" + (jobject == null ? null : jobject.ToString()) + "籆籆");
				}
				else
				{
					((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("");
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug("温狥狆獐暌獩", ex);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("温狥狆獐暌獩" + JsonConvert.SerializeObject("獐蚎满渴炀濩") + "籆籆");
			}
		}

		/// <summary>
		/// Saves the same key as AsyncSaveKYLpara, using this file's second fallback URL.
		/// </summary>
		private void AsyncSaveWKBpara(object param)
		{
			JObject jobject = new JObject();
			bool flag = false;
			try
			{
				string text = string.Empty;
				List<ModSetCompanyInfoType> settings = new List<ModSetCompanyInfoType>();
				ModSetCompanyInfoRquest revdata = new ModSetCompanyInfoRquest
				{
					siteid = PublicData.Instance.InitData.Siteid,
					settings = settings
				};
				settings.Add(new ModSetCompanyInfoType
				{
					key = "漼濽滄漡滗漉浰滦湩激潣漨消滦浉",
					value = param.ToString()
				});
				text = (System.Configuration.ConfigurationManager.AppSettings["諥崁淑漉"] ?? "漱湩滓湩澄潟潡濽滄滩滦");
				string text2 = HttpUtil.SendHttpPost(text, JsonConvert.SerializeObject(revdata), 30000);
				flag = text2.Length != 0;
				if (flag)
				{
					jobject = (JObject)JsonConvert.DeserializeObject(text2);
				}
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("演湃浄潥涠漷潥诣" + (jobject == null ? null : jobject.ToString()) + "籆籆");
				// Here the log comes after the script call, so an exception from the script skips
				// the log entry.
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.WEIXINXIAOCHENGXU, "");
			}
			catch (Exception ex)
			{
				MyDebug.debug("温狥狆獐暌獩", ex);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("淋浄滦浉滦").ExecuteJavascript("温狥狆獐暌獩" + JsonConvert.SerializeObject("獐蚎满渴炀濩") + "籆籆");
			}
		}

	}
}
