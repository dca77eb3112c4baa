/*
 * Relays requests from the embedded browser page to a remote KS web API on thread-pool threads.
 * The JavaScript-bound handlers read the first call argument as a string, fall back to an empty
 * string, and queue a matching worker, so the V8 call returns at once. Each worker shown builds a
 * POST form with token, URL-encoded data, user id and machine address, and sends it to a path
 * under the KSApi_URL base. On a client error it records IsSuccess false; otherwise it parses the
 * reply as a JSON object. Any exception is logged and shown as a tip in the page's "main" frame.
 */
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using HistoryRecord.Common.Http;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Threading;
using System.Web;

namespace ZalneZo
{
    internal partial class MisaTo : JSObject
    {
		/// <summary>
		/// Runs on a pool thread, so param arrives as object; its ToString text is URL-encoded and
		/// sent as the "data" field to the speech private/set path.
		/// </summary>
		private void AsyncSetPrivatePublicCategoriesSpeechKSData(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			string text2;
			bool flag;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.KeepAlive = true;
				httpHandler.AddPostKey("token", SystemPara.GetToken());
				httpHandler.AddPostKey("data", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddPostKey("userid", SystemPara.GetUserId());
				httpHandler.AddPostKey("machine", config.loginConfig.PCMac);
				text2 = string.Format("{0}/api/ks/speech/private/set", System.Configuration.ConfigurationManager.AppSettings["KSApi_URL"] ?? "https://api.example");
				text = httpHandler.GetUrl(text2);
				// IsError is read only after GetHtml returns. In that case the body is not parsed,
				// and only the client's error text is recorded (under StatusCode: the HTTP client gives no status code).
				flag = httpHandler.Error;
				if (flag)
				{
					jobject.Add("IsSuccess", false);
					jobject.Add("StatusCode", httpHandler.ErrorMsg);
				}
				else
				{
					// Trim drops surrounding whitespace before parsing. A reply that is not a JSON
					// object makes the parse or the cast throw, which lands in the catch below.
					jobject = (JObject)JsonConvert.DeserializeObject(text.Trim());
				}
			}
			catch (Exception ex)
			{
				// The full exception text goes to the debug log, then a fixed tip is shown through
				// showTip. JavaScriptStringEncode keeps quotes in the message from breaking the
				// single-quoted script literal.
				MyDebug.debug("UploadUnregisteredPublicDomainSpeechskData==>" + ex.ToString());
				((frmMain)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Format("showTip('{0}','{1}');", HttpUtility.JavaScriptStringEncode("发生异常，请查看Log日志"), "温馨提示"));
			}
		}
		/// <summary>
		/// Does nothing when the app name is "LiteApp". Otherwise the first argument is handed to
		/// the delete worker, which posts it unchanged.
		/// </summary>
		private void DelPrivatePublicCategoriesSpeechKSData(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string tid;
			if (PublicData.Instance.APPName == "LiteApp")
			{
				return;
			}
			tid = string.Empty;
			// The length test guards the index. A null StringValue or empty text leaves tid as
			// string.Empty, and that empty value is still queued and posted.
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				tid = e.Arguments[0].StringValue.ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelPrivatePublicCategoriesSpeechKSData), tid);
		}
		private void AsyncDelPrivatePublicCategoriesSpeechKSData(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			string text2;
			bool flag;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.KeepAlive = true;
				httpHandler.AddPostKey("token", SystemPara.GetToken());
				httpHandler.AddPostKey("data", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddPostKey("userid", SystemPara.GetUserId());
				httpHandler.AddPostKey("machine", config.loginConfig.PCMac);
				text2 = string.Format("{0}/api/ks/speech/private/del", System.Configuration.ConfigurationManager.AppSettings["KSApi_URL"] ?? "https://api.example");
				text = httpHandler.GetUrl(text2);
				flag = httpHandler.Error;
				if (flag)
				{
					jobject.Add("IsSuccess", false);
					jobject.Add("StatusCode", httpHandler.ErrorMsg);
				}
				else
				{
					jobject = (JObject)JsonConvert.DeserializeObject(text.Trim());
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug("DelPrivatePublicCategoriesSpeechKSData==>" + ex.ToString());
				((frmMain)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Format("showTip('{0}','{1}');", HttpUtility.JavaScriptStringEncode("发生异常，请查看Log日志"), "温馨提示"));
			}
		}
		/// <summary>
		/// Same gate and argument handling as the delete handler. The value is posted to the
		/// huashu/switch path.
		/// </summary>
		private void SetKSHuaShuSwitch(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			if (PublicData.Instance.APPName == "LiteApp")
			{
				return;
			}
			param = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				param = e.Arguments[0].StringValue.ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetKSHuaShuSwitch), param);
		}
		private void AsyncSetKSHuaShuSwitch(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			string text2;
			bool flag;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.KeepAlive = true;
				httpHandler.AddPostKey("token", SystemPara.GetToken());
				httpHandler.AddPostKey("data", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddPostKey("userid", SystemPara.GetUserId());
				httpHandler.AddPostKey("machine", config.loginConfig.PCMac);
				text2 = string.Format("{0}/api/ks/huashu/switch", System.Configuration.ConfigurationManager.AppSettings["KSApi_URL"] ?? "https://api.example");
				text = httpHandler.GetUrl(text2);
				flag = httpHandler.Error;
				if (flag)
				{
					jobject.Add("IsSuccess", false);
					jobject.Add("StatusCode", httpHandler.ErrorMsg);
				}
				else
				{
					jobject = (JObject)JsonConvert.DeserializeObject(text.Trim());
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug("UploadUnregisteredPublicDomainSpeechskData==>" + ex.ToString());
				((frmMain)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Format("showTip('{0}','{1}');", HttpUtility.JavaScriptStringEncode("发生异常，请查看Log日志"), "温馨提示"));
			}
		}
		/// <summary>
		/// param must be JSON object text: the parse result is cast to JObject before anything is
		/// posted, so other input throws into the catch.
		/// </summary>
		private void AsyncSetPrivatePublicCategoriesKSData(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			JObject jobject2;
			try
			{
				jobject2 = (JObject)JsonConvert.DeserializeObject(param.ToString());
				// A RootElement entry is written to the operation log as a modification record. It
				// is removed from the object first, so the data posted below no longer contains
				// it.
				if (jobject2["RootElement"] != null)
				{
					string content = jobject2["RootElement"].ToString();
					jobject2.Remove("RootElement");
					OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, content);
				}
				wwHttp httpHandler = new wwHttp();
				httpHandler.KeepAlive = true;
				httpHandler.AddPostKey("token", SystemPara.GetToken());
				httpHandler.AddPostKey("data", HttpUtility.UrlEncode(jobject2.ToString()));
				httpHandler.AddPostKey("userid", SystemPara.GetUserId());
				httpHandler.AddPostKey("machine", config.loginConfig.PCMac);
				string text2 = string.Format("{0}/api/ks/private/set", System.Configuration.ConfigurationManager.AppSettings["KSApi_URL"] ?? "https://api.example");
				text = httpHandler.GetUrl(text2);
				bool flag = httpHandler.Error;
				if (flag)
				{
					jobject.Add("IsSuccess", false);
					jobject.Add("StatusCode", httpHandler.ErrorMsg);
				}
				else
				{
					jobject = (JObject)JsonConvert.DeserializeObject(text.Trim());
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug("AsyncSetPrivatePublicCategoriesKSData==>" + ex.ToString());
				((frmMain)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript(string.Format("showTip('{0}','{1}');", HttpUtility.JavaScriptStringEncode("发生异常，请查看Log日志"), "温馨提示"));
			}
		}
		/// <summary>
		/// Unlike the other handlers here, this one has no LiteApp gate. It always queues
		/// AsyncSaveDYPublicpara with the first argument or an empty string.
		/// </summary>
		private void SaveDYPublicpara(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				param = e.Arguments[0].StringValue.ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveDYPublicpara), param);
		}
	}
}
