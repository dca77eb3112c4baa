using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
	/// <summary>
	/// The two members of DaoRobot.4.cs that the kept code calls (DaoRobot_BaiduAI, CefAsyncTalk.14, DaoTuoGuanServer.3),
	/// copied unchanged from that piece, which stays out of the build (another product's robot pieces that nothing calls).
	/// </summary>
	public partial class DaoRobot
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ReceiveBaiduAIRobotResponseDataUrl(string siteId)
		{
			// Builds a pipe-separated value, not a URL; a siteId containing "|" would add an extra
			// field.
			// LrMsgSender stands nowhere: return "bot|" + LrMsgSender.GetUserServerAddress() + "|" + siteId;
			return null;
		}

		/// <summary>
		/// obj must be a JObject carrying "site_id"; any other object fails the cast and is only
		/// logged.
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
					// The fallback site id only picks the target address; the posted body keeps
					// the blank "site_id".
					text = AsApplication.UserInfo.AccountSiteID;
				}
				// JObject.Add throws when the key already exists, so passing the same object twice
				// ends in the catch block.
				jObject.Add("robot_action_type", 1);
				string text2 = "";
				text2 = JsonConvert.SerializeObject(jObject, Formatting.None);
				// LrMsgSender stands nowhere: string text3 = LrMsgSender.GetRobotMsgUrl(text);
				string text3 = null;
				// Posts with a fresh cookie container and a 10000 ms timeout.
				text2 = Http.HttpUtil.SendHttpPost(text3, text2, new CookieContainer(), 10000);
				JObject jObject2 = BelnoRix.ToJObject(text2, true);
				// A reply whose "data_null" is not true is reported as a robot message along with
				// the raw response.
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
	}
}
