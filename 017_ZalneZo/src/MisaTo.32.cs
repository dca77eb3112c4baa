/*
 * JavaScript-callable handlers on a Chromium-bound object, each of which hands one page request to
 * a background HTTP call. Each sync handler leaves at once when the application name contains the
 * marker string, otherwise takes the first argument as text and queues its paired Async method on
 * the thread pool. The worker builds a request whose headers come from the shared PublicData and
 * SystemPara state plus that text. It then fetches the URL and turns the reply, or the handler's
 * error message, into a JObject. Exceptions are caught and written to the debug log.
 */
using HistoryRecord.Common.Http;
using System;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;

namespace ZalneZo
{
	internal partial class MisaTo : JSObject
	{
		/// <summary>
		/// Called from page script with CEF arguments; it queues the work so the callback returns
		/// without waiting for the network.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelCategoriesSpeech_360(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string text = string.Empty;
			// When the application name contains this marker, nothing is queued and no request is
			// sent.
			bool flag = PublicData.Instance.APPName.Contains("三类代理");
			if (flag)
			{
				return;
			}
			text = string.Empty;
			// Any missing, null, empty or whitespace-only first argument leaves text as
			// string.Empty, so the worker still runs with an empty SID.
			flag = e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString());
			if (flag)
			{
				text = e.Arguments[0].ToString();
			}
			// The thread pool passes text as the object param, which the worker turns back into a
			// string with ToString.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelCategoriesSpeech_360), text);
		}

		/// <summary>
		/// Runs on a thread-pool thread, so the identity values read from PublicData and SystemPara
		/// are the ones current when it runs, not when it was queued.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncDelCategoriesSpeech_360(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.KeepAlive = true;
				httpHandler.AddHeader("CompanyID", PublicData.Instance.InitData.Siteid);
				// HttpUtility.UrlEncode escapes the SID for a header value, for example "a b"
				// becomes "a+b", and an empty SID stays empty.
				httpHandler.AddHeader("SID", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddHeader("UserID", SystemPara.GetUserId());
				httpHandler.AddHeader("ActiveID", SystemPara.GetToken());
				string url = string.Format("API216", SystemPara.Briretro_360URL);
				text = httpHandler.GetUrl(url);
				// Error is read straight after GetUrl, so it describes this request only.
				bool flag = httpHandler.Error;
				if (!flag)
				{
					// A body that parses to something other than a JSON object, such as an array,
					// fails this cast and is handled by the catch below.
					jobject = (JObject)JsonConvert.DeserializeObject(text);
				}
				else
				{
					// On a transport error, the object holds false and the handler's message in
					// place of a parsed reply.
					jobject.Add("MsgBodyCharSet", false);
					jobject.Add("MsgStatusCode", httpHandler.ErrorMsg);
				}
			}
			catch (Exception ex)
			{
				// Request, parse and cast failures are logged here and do not reach the page or
				// the thread pool.
				MyDebug.debug(ex);
				MyDebug.debug(string.Concat("操作提示：", "#DelCategoriesSpeechFailed", "。"));
			}
		}

		/// <summary>
		/// Same gate, argument handling and queuing as the speech delete handler, paired with a
		/// different worker.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelCategoriesData_360(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string text = string.Empty;
			bool flag = PublicData.Instance.APPName.Contains("三类代理");
			if (flag)
			{
				return;
			}
			text = string.Empty;
			flag = e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString());
			if (flag)
			{
				text = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelCategoriesData_360), text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncDelCategoriesData_360(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.KeepAlive = true;
				httpHandler.AddHeader("CompanyID", PublicData.Instance.InitData.Siteid);
				httpHandler.AddHeader("SID", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddHeader("UserID", SystemPara.GetUserId());
				httpHandler.AddHeader("ActiveID", SystemPara.GetToken());
				// Only the format string differs from the other workers; the headers and reply
				// handling are the same.
				string url = string.Format("API217", SystemPara.Briretro_360URL);
				text = httpHandler.GetUrl(url);
				bool flag = httpHandler.Error;
				if (!flag)
				{
					jobject = (JObject)JsonConvert.DeserializeObject(text);
				}
				else
				{
					jobject.Add("MsgBodyCharSet", false);
					jobject.Add("MsgStatusCode", httpHandler.ErrorMsg);
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				MyDebug.debug(string.Concat("操作提示：", "#OperationFailed", "。"));
			}
		}

		/// <summary>
		/// Same pattern again: gate on the application name, take the first argument, queue the
		/// paired worker.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetZhiHuiBaoSwitchData_360(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string text = string.Empty;
			bool flag = PublicData.Instance.APPName.Contains("三类代理");
			if (flag)
			{
				return;
			}
			text = string.Empty;
			flag = e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString());
			if (flag)
			{
				text = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetZhiHuiBaoSwitchData_360), text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetZhiHuiBaoSwitchData_360(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.KeepAlive = true;
				httpHandler.AddHeader("CompanyID", PublicData.Instance.InitData.Siteid);
				httpHandler.AddHeader("SID", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddHeader("UserID", SystemPara.GetUserId());
				httpHandler.AddHeader("ActiveID", SystemPara.GetToken());
				string url = string.Format("API218", SystemPara.Briretro_360URL);
				text = httpHandler.GetUrl(url);
				bool flag = httpHandler.Error;
				if (!flag)
				{
					jobject = (JObject)JsonConvert.DeserializeObject(text);
				}
				else
				{
					jobject.Add("MsgBodyCharSet", false);
					jobject.Add("MsgStatusCode", httpHandler.ErrorMsg);
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				MyDebug.debug(string.Concat("操作提示：", "#OperationFailed", "。"));
			}
		}

		/// <summary>
		/// Same argument handling as the previous handler, but queues its own worker with a
		/// separate format string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetZhiHuiBaoSwitchData_360New(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string text = string.Empty;
			bool flag = PublicData.Instance.APPName.Contains("三类代理");
			if (flag)
			{
				return;
			}
			text = string.Empty;
			flag = e.Arguments.Length != 0 && e.Arguments[0] != null && !string.IsNullOrWhiteSpace(e.Arguments[0].ToString());
			if (flag)
			{
				text = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetZhiHuiBaoSwitchData_360New), text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetZhiHuiBaoSwitchData_360New(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.KeepAlive = true;
				httpHandler.AddHeader("CompanyID", PublicData.Instance.InitData.Siteid);
				httpHandler.AddHeader("SID", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddHeader("UserID", SystemPara.GetUserId());
				httpHandler.AddHeader("ActiveID", SystemPara.GetToken());
				string url = string.Format("API219", SystemPara.Briretro_360URL);
				text = httpHandler.GetUrl(url);
				bool flag = httpHandler.Error;
				if (!flag)
				{
					jobject = (JObject)JsonConvert.DeserializeObject(text);
				}
				else
				{
					jobject.Add("MsgBodyCharSet", false);
					jobject.Add("MsgStatusCode", httpHandler.ErrorMsg);
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				MyDebug.debug(string.Concat("操作提示：", "#OperationFailed", "。"));
			}
		}

		/// <summary>
		/// This handler does no application-name check and ignores the page arguments.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetData_Tecent(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// An empty string is always passed as the work item's state.
			string param = string.Empty;
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncGetData_Tecent), param);
		}

	}
}
