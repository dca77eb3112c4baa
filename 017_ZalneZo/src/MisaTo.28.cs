/*
 * Script calls from the embedded Chromium page arrive on the V8 handlers, and each handler turns
 * its first argument into a string and hands it to a thread-pool worker. Each worker sends one GET
 * request to a path under SystemPara.Bilibili_URL. The request carries the CSRF token, the user
 * id, a UTC tick timestamp and the URL-encoded argument as headers. A successful body is
 * URL-decoded and parsed as JSON, while an HTTP error is folded into a Success/Response object
 * instead. Exceptions are logged, and the category workers also post an error notice to the page
 * through frmMain.
 */
using System;
using HistoryRecord.Common.Http;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
	internal partial class MisaTo : JSObject
	{

		/// <summary>
		/// Runs when the page calls the bound function and does not wait for the request, so
		/// nothing is returned to the script and the work continues on a pool thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesSpeech_Bilibili(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			// An empty argument list, a null first argument and any text
			// blank text (spaces, full-width ones too) all become an empty string. The worker can
			// therefore call param.ToString() without a null check.
			if (e.Arguments.Length == 0 || e.Arguments[0] == null || string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
			{
				param = string.Empty;
			}
			else
			{
				param = e.Arguments[0].ToString();
			}
			// QueueUserWorkItem passes param as the state object, which the worker receives as its
			// object argument.
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesSpeech_Bilibili), param);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesSpeech_Bilibili(object param)
		{
			JObject jObject = new JObject();
			string response = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.AddHeader("X-CSRF-TOKEN", SystemPara.GetToken());
				// UrlEncode keeps the header value within ASCII: a space becomes "+" and each
				// non-ASCII character becomes %XX bytes of its UTF-8 form, so "a b" is sent as
				// "a+b", and an empty param sends an empty header value.
				httpHandler.AddHeader("Sync-Method", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddHeader("Cross-domainToken", SystemPara.GetUserId());
				// Ticks count 100-nanosecond units in UTC, so two requests one second apart differ
				// by 10,000,000, and the value is sent as plain decimal digits.
				httpHandler.AddHeader("Sync-Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				// The endpoint table (AddIn.Address.Bilibili) is not in the repo: each address is the
				// constant's name, lower case, as a path on SystemPara.Bilibili_URL.
				string url = SystemPara.Bilibili_URL + "speech_setcategories";
				response = httpHandler.GetUrl(url);
				// Error is read only after GetUrl returns, so it reflects this request.
				bool isError = httpHandler.Error;
				if (isError)
				{
					// On HTTP failure the result holds Success false and the handler's ErrorMsg
					// under Response instead of a parsed body.
					jObject.Add("Success", false);
					jObject.Add("Response", httpHandler.ErrorMsg);
				}
				else
				{
					// The body is URL-decoded before parsing, so "%7B%7D" parses as an empty
					// object, and text that is not a JSON object after decoding throws and lands
					// in the catch below.
					jObject = JObject.Parse(HttpUtility.UrlDecode(response));
				}
			}
			catch (Exception ex)
			{
				// Any exception from header setup, the request or parsing is logged here first.
				MyDebug.debug(ex);
				// This runs on the pool thread; the failure notice goes to the page.
				((frmMain)pForm).ExecuteJavascript("ShowStatusMessage(" + JsonConvert.SerializeObject("操作失败,请截图联系技术人员") + ", \"错误\")");
			}
		}

		/// <summary>
		/// Uses the same argument rules as SetCategoriesSpeech_Bilibili: no argument, null or blank
		/// text becomes an empty string before it is queued.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetZhiHuiBaoSwitchData_BilibiliNew(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			if (e.Arguments.Length == 0 || e.Arguments[0] == null || string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
			{
				param = string.Empty;
			}
			else
			{
				param = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetZhiHuiBaoSwitchData_BilibiliNew), param);
		}

		/// <summary>
		/// Follows the same header and request sequence, on the zhihuibaoswitchdata path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetZhiHuiBaoSwitchData_BilibiliNew(object param)
		{
			JObject jObject = new JObject();
			string response = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.AddHeader("X-CSRF-TOKEN", SystemPara.GetToken());
				httpHandler.AddHeader("Sync-Method", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddHeader("Cross-domainToken", SystemPara.GetUserId());
				httpHandler.AddHeader("Sync-Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				string url = SystemPara.Bilibili_URL + "zhihuibaoswitchdata";
				response = httpHandler.GetUrl(url);
				bool isError = httpHandler.Error;
				if (isError)
				{
					jObject.Add("Success", false);
					jObject.Add("Response", httpHandler.ErrorMsg);
				}
				else
				{
					jObject = JObject.Parse(HttpUtility.UrlDecode(response));
				}
			}
			catch (Exception ex)
			{
				// Unlike the category workers, a failure here is only logged, and the page gets no
				// status message.
				MyDebug.debug(ex);
			}
		}

		/// <summary>
		/// Normalizes the first argument the same way and queues AsyncSetCategoriesData_Bilibili
		/// with it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesData_Bilibili(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			if (e.Arguments.Length == 0 || e.Arguments[0] == null || string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
			{
				param = string.Empty;
			}
			else
			{
				param = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesData_Bilibili), param);
		}

		/// <summary>
		/// Uses the same headers and error handling as the speech worker, but on the setcategories
		/// path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesData_Bilibili(object param)
		{
			JObject jObject = new JObject();
			string response = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.AddHeader("X-CSRF-TOKEN", SystemPara.GetToken());
				httpHandler.AddHeader("Sync-Method", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddHeader("Cross-domainToken", SystemPara.GetUserId());
				httpHandler.AddHeader("Sync-Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				string url = SystemPara.Bilibili_URL + "setcategories";
				response = httpHandler.GetUrl(url);
				bool isError = httpHandler.Error;
				if (isError)
				{
					jObject.Add("Success", false);
					jObject.Add("Response", httpHandler.ErrorMsg);
				}
				else
				{
					jObject = JObject.Parse(HttpUtility.UrlDecode(response));
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				((frmMain)pForm).ExecuteJavascript("ShowStatusMessage(" + JsonConvert.SerializeObject("操作失败,请截图联系技术人员") + ", \"错误\")");
			}
		}

		/// <summary>
		/// Normalizes the argument the same way and queues the delcategories worker.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelCategoriesSpeech_Bilibili(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			if (e.Arguments.Length == 0 || e.Arguments[0] == null || string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
			{
				param = string.Empty;
			}
			else
			{
				param = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDelCategoriesSpeech_Bilibili), param);
		}

		/// <summary>
		/// Sends the request to the delcategories path, and failures are both logged and announced
		/// on the page.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncDelCategoriesSpeech_Bilibili(object param)
		{
			JObject jObject = new JObject();
			string response = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.AddHeader("X-CSRF-TOKEN", SystemPara.GetToken());
				httpHandler.AddHeader("Sync-Method", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddHeader("Cross-domainToken", SystemPara.GetUserId());
				httpHandler.AddHeader("Sync-Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				string url = SystemPara.Bilibili_URL + "delcategories";
				response = httpHandler.GetUrl(url);
				bool isError = httpHandler.Error;
				if (isError)
				{
					jObject.Add("Success", false);
					jObject.Add("Response", httpHandler.ErrorMsg);
				}
				else
				{
					jObject = JObject.Parse(HttpUtility.UrlDecode(response));
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				((frmMain)pForm).ExecuteJavascript("ShowStatusMessage(" + JsonConvert.SerializeObject("操作失败,请截图联系技术人员") + ", \"错误\")");
			}
		}

		/// <summary>
		/// Applies the same normalization, and the resulting string is handed to
		/// AsyncDelCategoriesData_Bilibili on the pool.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelCategoriesData_Bilibili(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			if (e.Arguments.Length == 0 || e.Arguments[0] == null || string.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
			{
				param = string.Empty;
			}
			else
			{
				param = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDelCategoriesData_Bilibili), param);
		}
	}
}
