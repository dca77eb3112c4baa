/*
 * Lets browser JavaScript start background requests and receive their results. Each V8 handler
 * reads its optional first argument and queues a worker on the thread pool. The worker posts JSON
 * to a remote endpoint or downloads a string, then reads the reply's success flag, data and
 * message fields. The AI workers report back by running a script in a named frame of the main
 * form's Chromium browser, while the package-type worker only writes to the debug log.
 */
using System.Web;
using System.Windows.Forms;
using System;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading;
using System.Net;
namespace ZalneZo
{
    partial class BaiduAISettings : JSObject
    {
        /// <summary>
        /// The param argument is not read. The flag is only set once DownloadString returns, so a
        /// failed download reaches the catch branch instead of sending a false flag.
        /// </summary>
        private void GetAsyncAIModesNew(object param)
        {
            JObject jObject = new JObject();
            bool flag = false;
            string str1 = "";
            string str2 = "";
            string url = GetString(7472);
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    webClient.Headers.Add(GetString(7560), GetString(7584));
                    str2 = webClient.DownloadString(url);
                    flag = true;
                }
                jObject.Add(GetString(3162), flag);
                jObject.Add(GetString(6922), str2);
                // str1 is never assigned, so the message field is always empty here.
                jObject.Add(GetString(3180), str1);
                ((frmMain)pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(GetString(7606) + jObject.ToString() + GetString(1700));
            }
            catch (Exception ex)
            {
                // JsonConvert.ToString turns the fixed error text into a quoted, escaped
                // JavaScript string literal before it is put into the script.
                MyDebug.debug(GetString(7450) + ex.ToString());
                ((frmMain)pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(GetString(1660) + JsonConvert.ToString(GetString(6988)) + GetString(1700));
            }
        }

		#region 普通调用
		private void SendAITestMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string strMsg = "";
			// A missing, null or empty first argument leaves strMsg as "", which the worker then
			// fails to parse and reports through its catch branch.
			if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				strMsg = e.Arguments[0].ToString();
			}
			// The V8 callback returns at once, and the HTTP round trip runs on a pool thread.
			ThreadPool.QueueUserWorkItem(SendAsyncAITestMsg, strMsg);
		}

		/// <summary>
		/// 异步发送AI测试消息
		/// </summary>
		private void SendAsyncAITestMsg(object param)
		{
			JObject jResult = new JObject();
			bool Success = false;
			string BaiduErrmsg = "";
			string WTBotResData = "";
			try
			{
				JObject jParam = (JObject)JsonConvert.DeserializeObject(param.ToString());
				// Calling ToString and then parsing again accepts the config either as a nested
				// object or as a string holding JSON; a missing key throws and ends in the catch
				// branch.
				JObject jConfig = (JObject)JsonConvert.DeserializeObject(jParam[GetString(7030)].ToString());
				string strType = jParam[GetString(6722)].ToString();
				JObject jData = new JObject();
				jData.Add(GetString(2848), SystemPara.GetUserId());
				jData.Add(GetString(7030), jConfig);
				jData.Add(GetString(6722), strType);
				jData.Add(GetString(7650), GetString(7678));
				string strData = JsonConvert.SerializeObject(jData);
				///第三方AI验证
				string WTBotResStr = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + GetString(7684), strData, 30000);
				// An empty reply counts as a failure with a fixed message, and no JSON parsing is
				// tried.
				if (WTBotResStr.Length == 0)
				{
					MyDebug.debug(GetString(6864));
					BaiduErrmsg = GetString(3026);
				}
				else
				{
					JObject jWTBotResStr = (JObject)JsonConvert.DeserializeObject(WTBotResStr);
					// Convert.ToBoolean only accepts text such as "True" or "False"; any other
					// value throws, and the catch branch handles it.
					if (!Convert.ToBoolean(jWTBotResStr[GetString(3162)].ToString()))
					{
						MyDebug.debug(GetString(7156) + jWTBotResStr[GetString(3180)].ToString());
						// One specific server message is mapped to its own text; every other
						// failure gets a generic text rather than the server's wording.
						if (jWTBotResStr[GetString(3180)].ToString() == GetString(3194))
						{
							BaiduErrmsg = GetString(3212);
						}
						else
						{
							BaiduErrmsg = GetString(7178);
						}
					}
					else
					{
						WTBotResData = jWTBotResStr[GetString(6922)].ToString();
						Success = true;
					}
				}
				// The script always receives the same three keys, and the data field is empty
				// unless Success is true.
				jResult.Add(GetString(3162), Success);
				jResult.Add(GetString(6922), WTBotResData);
				jResult.Add(GetString(3180), BaiduErrmsg);
				((frmMain)pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(GetString(7784) + jResult.ToString() + GetString(1700));
			}
			catch (Exception ex)
			{
				MyDebug.debug(GetString(7254) + ex.ToString());
				((frmMain)pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(GetString(1660) + JsonConvert.ToString(GetString(7276)) + GetString(1700));
			}
		}
		#endregion

		#region APP后台调用
		private void SetXHSRobotPackageTypeData(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string strMsg = "";
			if (e.Arguments.Length > 0 && e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				strMsg = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(AsynSetXHSRobotPackageTypeData, strMsg);
		}

		/// <summary>
		/// Nothing is sent back to the browser; every outcome, exceptions included, only goes to
		/// the debug log.
		/// </summary>
		private void AsynSetXHSRobotPackageTypeData(object param)
		{
			JObject jResult = new JObject();
			string BaiduErrmsg = "";
			try
			{
				jResult.Add(GetString(2848), SystemPara.GetUserId());
				jResult.Add(GetString(2864), param.ToString());
				jResult.Add(GetString(2886), SystemPara.GetUserId());
				jResult.Add(GetString(2900), Application.ProductVersion.ToString());
				string str1 = JsonConvert.SerializeObject(jResult);
				string str2 = HttpUtil.SendHttpPost(SystemPara.XHS_URL + GetString(7828), str1, 30000);
				if (str2.Length == 0)
				{
					BaiduErrmsg = GetString(3026);
					// Replacing '/' with '-' keeps the local date text free of slashes in the log
					// line.
					MyDebug.debug(GetString(3068) + SystemPara.GetUserId() + GetString(3078) + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + GetString(7902));
				}
				else
				{
					JObject jObject = (JObject)JsonConvert.DeserializeObject(str2);
					if (!Convert.ToBoolean(jObject[GetString(3162)].ToString()))
					{
						if (jObject[GetString(3180)].ToString() == GetString(3194))
						{
							BaiduErrmsg = GetString(3212);
						}
						else
						{
							// Unlike the AI test, this path keeps the server's own message for
							// unmapped failures.
							BaiduErrmsg = jObject[GetString(3180)].ToString();
						}
						MyDebug.debug(GetString(3068) + SystemPara.GetUserId() + GetString(3078) + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + GetString(7968) + BaiduErrmsg);
					}
					else
					{
						MyDebug.debug(GetString(3068) + SystemPara.GetUserId() + GetString(3078) + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + GetString(7994) + jObject[GetString(3162)].ToString());
					}
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(GetString(3068) + SystemPara.GetUserId() + GetString(3078) + DateTime.Now.ToLocalTime().ToString().Replace('/', '-') + GetString(8020) + ex.ToString() + GetString(4016));
			}
		}
		#endregion
	}
}
