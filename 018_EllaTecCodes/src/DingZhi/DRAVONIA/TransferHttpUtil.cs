/*
 * Sends JSON bodies by POST to the DRAVONIA endpoints on a fixed server host: one reports chat
 * state and one polls for sync messages. Each public call builds a JObject, serializes it without
 * indentation and passes it to HttpPost. HttpPost adds a fresh nonce and the static key and
 * secret, then calls the inherited HttpPost2. Both callers log any exception and return null.
 */
using System;
using System.Web;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
	public class TransferHttpUtil : BaseSignHttpUtil
	{

		/// <summary>
		/// HttpPost reads these public static fields on every call, so changing them affects all
		/// later requests.
		/// </summary>
		public static string api_key = "YOUR_API_KEY";
		public static string api_secret = "YOUR_API_SECRET";

		private static string _ServerHost = "http://api.example:51018";

		public static string ServerHost
		{
			get
			{
				return _ServerHost;
			}
		}


		public const string chatInfoApiUrl = "/Api/DRAVONIA/SwtClientChatInfo.ashx";

		/// <summary>
		/// 发起post请求上报聊天信息
		/// </summary>
		/// <returns>服务器端响应的json文本</returns>
		public static string HttpInvoke_SwtClientChatInfo(string siteid, string cid, string sid, int chatstate, string visittime, long visittimestamp, string openchattime, string customname, bool ischeckresend = false)
		{
			try
			{
				Newtonsoft.Json.Linq.JObject jop = new Newtonsoft.Json.Linq.JObject();
				jop["siteid"] = siteid;
				jop["cid"] = cid;
				jop["sid"] = sid;
				jop["chatstate"] = chatstate;
				jop["visittime"] = visittime;
				jop["visittimestamp"] = visittimestamp;
				jop["openchattime"] = openchattime;
				jop["customname"] = customname;
				jop["ischeckresend"] = ischeckresend;
				string result = HttpPost(ServerHost + "/Api/DRAVONIA/SwtClientChatInfo.ashx", jop.ToString(Newtonsoft.Json.Formatting.None));
				// The raw response text is returned unparsed; null means an exception was caught
				// and logged.
				return result;
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "TransferHttpUtil-HttpInvoke_SwtClientChatInfo");
				return null;
			}
		}

		public const string syncMsgApiUrl = "/Api/DRAVONIA/SwtClientSyncMsg.ashx";

		/// <summary>
		/// 发起post请求使用轮询方式从云客服拉取客户信息
		/// </summary>
		/// <returns>服务器端响应的json文本</returns>
		public static TransferSyncMsgResponse HttpInvoke_SwtClientSyncMsg(string siteid, string customname)
		{
			try
			{
				Newtonsoft.Json.Linq.JObject jop = new Newtonsoft.Json.Linq.JObject();

				jop["siteid"] = siteid;
				jop["customname"] = customname;

				string result = HttpPost(ServerHost + "/Api/DRAVONIA/SwtClientSyncMsg.ashx", jop.ToString(Newtonsoft.Json.Formatting.None));
				// A response with no text gives null, the same as a caught exception, and a JSON
				// parse failure lands in the catch.
				if (result.IsNotEmpty())
				{
					var item = Newtonsoft.Json.JsonConvert.DeserializeObject<TransferSyncMsgResponse>(result); ;
					return item;
				}
				else
				{
					return null;
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "TransferHttpUtil-HttpInvoke_SwtClientSyncMsg");
				return null;
			}
		}

		/// <summary>
		/// 发起post请求
		/// </summary>
		/// <returns></returns>
		public static string HttpPost(string url, string body)
		{
			string nonce = null;
			string sign;

			Guid guid = Guid.NewGuid();
			// The "N" format gives 32 hex digits with no hyphens, and each request gets a new
			// value.
			nonce = guid.ToString("N");

			sign = HttpPost2(url, body, nonce, api_key, api_secret);

			return sign;
		}

	}
}
