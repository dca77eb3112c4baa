/*
 * Lets script handlers in the embedded browser start server checks without blocking the UI thread.
 * Each Set handler reads the first script argument as a string and queues the matching Asyn worker
 * on the thread pool. Each worker posts JSON with the user id, that string as LoginMac, IsModify
 * false, ErrCode "0" and a timestamp, and then writes the reply to the debug log. Nothing is
 * returned to the script or stored on the object. The Tecent and Bilibili workers differ only in
 * base URL, path and log labels.
 */
using System.Web;
using System.Windows.Forms;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;

namespace ZalneZo
{
	internal partial class BaiduAISettings : JSObject
	{
		private void SetTecentRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string arg = string.Empty;
			// Only the first argument is used and any others are ignored; a missing or empty first
			// argument leaves arg as string.Empty, so the worker never gets null.
			if (e.Arguments.Length != 0 && e.Arguments[0].ToString() != null && e.Arguments[0].ToString() != "")
			{
				arg = e.Arguments[0].ToString();
			}
			// Queuing returns at once, so the V8 callback does not wait out the 30-second HTTP
			// timeout.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsynSetTecentRobotPackageTypeData), arg);
		}

		private void AsynSetTecentRobotPackageTypeData(object param)
		{
			string text2 = "";
			JObject jobject = new JObject();
			try
			{
				jobject.Add("UserName", SystemPara.GetUserId());
				jobject.Add("LoginMac", param.ToString());
				jobject.Add("IsModify", false.ToString());
				jobject.Add("ErrCode", "0");
				// The timestamp uses the current culture's default format, with any slashes turned
				// into dashes; the same form is used in the log lines.
				jobject.Add("Time", DateTime.Now.ToLocalTime().ToString().Replace('/', '-'));
				string text = JsonConvert.SerializeObject(jobject, Formatting.None, new JsonConverter[0]);
				string url = SystemPara.Tecent_URL + "/api/TecentRobot";
				// The timeout is 30000 ms.
				string content = HttpUtil.SendHttpPost(url, text, 30000);
				// An empty reply is only logged. A null reply would throw on Length and end up in
				// the catch below.
				if (content.Length == 0)
				{
					MyDebug.debug(string.Concat(new string[]
					{
						"&&&【服务端检测有效性结果】",
						SystemPara.GetUserId(),
						",",
						DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
						",结果：无返回"
					}));
				}
				else
				{
					JObject jobject2 = (JObject)JsonConvert.DeserializeObject(content);
					// bool.Parse accepts only "True" or "False" in any case. Another value throws
					// FormatException, and a missing key throws on the null token; both are caught
					// below.
					bool flag = !bool.Parse(jobject2["IsModify"].ToString());
					if (flag)
					{
						// An ErrCode of "false" is logged as "2067"; any other ErrCode is logged
						// as sent.
						bool flag2 = jobject2["ErrCode"].ToString() == "false";
						if (flag2)
						{
							text2 = "2067";
						}
						else
						{
							text2 = jobject2["ErrCode"].ToString();
						}
						MyDebug.debug(string.Concat(new string[]
						{
							"&&&【服务端检测有效性结果】",
							SystemPara.GetUserId(),
							",",
							DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
							",结果：",
							text2
						}));
					}
					else
					{
						MyDebug.debug(string.Concat(new string[]
						{
							"&&&【服务端检测有效性结果】",
							SystemPara.GetUserId(),
							",",
							DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
							",修改规则：",
							jobject2["IsModify"].ToString()
						}));
					}
				}
			}
			catch (Exception ex)
			{
				// Every failure, including network and JSON errors, is only logged, so no
				// exception escapes the pool thread.
				MyDebug.debug("【腾讯响应请求服务器验证是否有效】" + ex.ToString());
			}
		}

		private void SetBilibiliRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string arg = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].ToString() != null && e.Arguments[0].ToString() != "")
			{
				arg = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsynSetBilibiliRobotPackageTypeData), arg);
		}

		/// <summary>
		/// Follows the same steps as the Tecent worker, but posts to Bilibili_URL plus
		/// "/api/bilibiliRobot" and uses bilibili log labels.
		/// </summary>
		private void AsynSetBilibiliRobotPackageTypeData(object param)
		{
			string text2 = "";
			JObject jobject = new JObject();
			try
			{
				jobject.Add("UserName", SystemPara.GetUserId());
				jobject.Add("LoginMac", param.ToString());
				jobject.Add("IsModify", false.ToString());
				jobject.Add("ErrCode", "0");
				jobject.Add("Time", DateTime.Now.ToLocalTime().ToString().Replace('/', '-'));
				string text = JsonConvert.SerializeObject(jobject, Formatting.None, new JsonConverter[0]);
				string url = SystemPara.Bilibili_URL + "/api/bilibiliRobot";
				string content = HttpUtil.SendHttpPost(url, text, 30000);
				if (content.Length == 0)
				{
					MyDebug.debug(string.Concat(new string[]
					{
						"&&&【服务端检测有效性结果】",
						SystemPara.GetUserId(),
						",",
						DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
						",bilibili结果：无返回"
					}));
				}
				else
				{
					JObject jobject2 = (JObject)JsonConvert.DeserializeObject(content);
					bool flag = !bool.Parse(jobject2["IsModify"].ToString());
					if (flag)
					{
						bool flag2 = jobject2["ErrCode"].ToString() == "false";
						if (flag2)
						{
							text2 = "2067";
						}
						else
						{
							text2 = jobject2["ErrCode"].ToString();
						}
						MyDebug.debug(string.Concat(new string[]
						{
							"&&&【服务端检测有效性结果】",
							SystemPara.GetUserId(),
							",",
							DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
							",bilibili结果：",
							text2
						}));
					}
					else
					{
						MyDebug.debug(string.Concat(new string[]
						{
							"&&&【服务端检测有效性结果】",
							SystemPara.GetUserId(),
							",",
							DateTime.Now.ToLocalTime().ToString().Replace('/', '-'),
							",bilibili修改规则：",
							jobject2["IsModify"].ToString()
						}));
					}
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug("【bilibili响应请求服务器验证是否有效】" + ex.ToString());
			}
		}

		private void SetTTRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string arg = string.Empty;
			// Applies the same first-argument check as the other handlers, only stored in a local
			// before the branch.
			bool flag = e.Arguments.Length != 0 && e.Arguments[0].ToString() != null && e.Arguments[0].ToString() != "";
			if (flag)
			{
				arg = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsynSetTTRobotPackageTypeData), arg);
		}
	}
}
