using System;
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesSpeech_Bilibili(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			// An empty argument list, a null first argument and any text
			// CheckText.IsNullEmptyOrFull rejects all become an empty string. The worker can
			// therefore call param.ToString() without a null check.
			if (e.Arguments.Length == 0 || e.Arguments[0] == null || CheckText.IsNullEmptyOrFull(e.Arguments[0].ToString()))
			{
				param = string.Empty;
			}
			else
			{
				param = e.Arguments[0].ToString();
			}
			// The request runs on a thread-pool thread, so the V8 handler returns to the page at
			// once instead of blocking on the network call. The page data travels as the work
			// item's state object.
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesSpeech_Bilibili), param);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesSpeech_Bilibili(object param)
		{
			JObject jObject = new JObject();
			string response = string.Empty;
			try
			{
				HttpHandler httpHandler = new HttpHandler();
				httpHandler.SetMethod(HttpMethodType.POST);
				httpHandler.SetIgnoreCheck(active: true);
				// Both session tokens are read at request time, so a request built after a token
				// refresh uses the new values.
				httpHandler.SetHttpHeader("X-CSRF-TOKEN", DT_Bilibili.dT_BilibiliSpeechInfo.X_CSRF_TOKEN);
				// The page's data is sent in a header rather than a body. It is URL-encoded
				// because header values cannot carry raw non-ASCII text or line breaks.
				httpHandler.SetHttpHeader("Sync-Method", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.SetHttpHeader("Cross-domainToken", DT_Bilibili.dT_BilibiliSpeechInfo.Cross_DomainToken);
				// These are UTC ticks, counted in 100-nanosecond units since 0001-01-01, so one
				// second adds 10,000,000 to the value.
				httpHandler.SetHttpHeader("Sync-Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				// SystemPara.Bilibili_URL fills the {0} placeholder of the endpoint template.
				string url = string.Format(AddIn.Address.Bilibili.SPEECH_SETCATEGORIES_URL, SystemPara.Bilibili_URL);
				response = httpHandler.GetResponseString(url);
				// HasError is read only after GetResponseString has finished. In that case the
				// result object records Success as false and carries the handler's error text
				// instead of a parsed reply.
				bool isError = httpHandler.HasError;
				if (isError)
				{
					jObject.Add("Success", false);
					jObject.Add("Response", httpHandler.ErrorMessage);
				}
				else
				{
					// The backend answer is URL-decoded before parsing. A body that is not a JSON
					// object makes JObject.Parse throw, which lands in the catch below.
					jObject = JObject.Parse(HttpUtility.UrlDecode(response));
				}
			}
			catch (Exception ex)
			{
				ExceptionUtil.Handle(ex);
				// This runs on the pool thread. The form behind pForm is resolved here to reach
				// its MisaToUI and show the failure notice.
				JsDelegate.Handle(pForm.BratatoToCSharpObject<MisaToForm>().MisaToUI, "ShowStatusMessage", "操作失败,请截图联系技术人员", msgType.错误);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetZhiHuiBaoSwitchData_BilibiliNew(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			if (e.Arguments.Length == 0 || e.Arguments[0] == null || CheckText.IsNullEmptyOrFull(e.Arguments[0].ToString()))
			{
				param = string.Empty;
			}
			else
			{
				param = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetZhiHuiBaoSwitchData_BilibiliNew), param);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetZhiHuiBaoSwitchData_BilibiliNew(object param)
		{
			JObject jObject = new JObject();
			string response = string.Empty;
			try
			{
				HttpHandler httpHandler = new HttpHandler();
				httpHandler.SetMethod(HttpMethodType.POST);
				httpHandler.SetIgnoreCheck(active: true);
				httpHandler.SetHttpHeader("X-CSRF-TOKEN", DT_Bilibili.dT_BilibiliSpeechInfo.X_CSRF_TOKEN);
				httpHandler.SetHttpHeader("Sync-Method", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.SetHttpHeader("Cross-domainToken", DT_Bilibili.dT_BilibiliSpeechInfo.Cross_DomainToken);
				httpHandler.SetHttpHeader("Sync-Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				string url = string.Format(AddIn.Address.Bilibili.ZHIHUIBAOSWITCHDATA_URL, SystemPara.Bilibili_URL);
				response = httpHandler.GetResponseString(url);
				bool isError = httpHandler.HasError;
				if (isError)
				{
					jObject.Add("Success", false);
					jObject.Add("Response", httpHandler.ErrorMessage);
				}
				else
				{
					jObject = JObject.Parse(HttpUtility.UrlDecode(response));
				}
			}
			catch (Exception ex)
			{
				// For the switch-data request, an exception is only passed to ExceptionUtil. No
				// notice is shown to the page.
				ExceptionUtil.Handle(ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesData_Bilibili(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			if (e.Arguments.Length == 0 || e.Arguments[0] == null || CheckText.IsNullEmptyOrFull(e.Arguments[0].ToString()))
			{
				param = string.Empty;
			}
			else
			{
				param = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesData_Bilibili), param);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesData_Bilibili(object param)
		{
			JObject jObject = new JObject();
			string response = string.Empty;
			try
			{
				HttpHandler httpHandler = new HttpHandler();
				httpHandler.SetMethod(HttpMethodType.POST);
				httpHandler.SetIgnoreCheck(active: true);
				httpHandler.SetHttpHeader("X-CSRF-TOKEN", DT_Bilibili.dT_BilibiliSpeechInfo.X_CSRF_TOKEN);
				httpHandler.SetHttpHeader("Sync-Method", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.SetHttpHeader("Cross-domainToken", DT_Bilibili.dT_BilibiliSpeechInfo.Cross_DomainToken);
				httpHandler.SetHttpHeader("Sync-Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				string url = string.Format(AddIn.Address.Bilibili.SETCATEGORIES_URL, SystemPara.Bilibili_URL);
				response = httpHandler.GetResponseString(url);
				bool isError = httpHandler.HasError;
				if (isError)
				{
					jObject.Add("Success", false);
					jObject.Add("Response", httpHandler.ErrorMessage);
				}
				else
				{
					jObject = JObject.Parse(HttpUtility.UrlDecode(response));
				}
			}
			catch (Exception ex)
			{
				ExceptionUtil.Handle(ex);
				JsDelegate.Handle(pForm.BratatoToCSharpObject<MisaToForm>().MisaToUI, "ShowStatusMessage", "操作失败,请截图联系技术人员", msgType.错误);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelCategoriesSpeech_Bilibili(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			if (e.Arguments.Length == 0 || e.Arguments[0] == null || CheckText.IsNullEmptyOrFull(e.Arguments[0].ToString()))
			{
				param = string.Empty;
			}
			else
			{
				param = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncDelCategoriesSpeech_Bilibili), param);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncDelCategoriesSpeech_Bilibili(object param)
		{
			JObject jObject = new JObject();
			string response = string.Empty;
			try
			{
				HttpHandler httpHandler = new HttpHandler();
				httpHandler.SetMethod(HttpMethodType.POST);
				httpHandler.SetIgnoreCheck(active: true);
				httpHandler.SetHttpHeader("X-CSRF-TOKEN", DT_Bilibili.dT_BilibiliSpeechInfo.X_CSRF_TOKEN);
				httpHandler.SetHttpHeader("Sync-Method", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.SetHttpHeader("Cross-domainToken", DT_Bilibili.dT_BilibiliSpeechInfo.Cross_DomainToken);
				httpHandler.SetHttpHeader("Sync-Timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				string url = string.Format(AddIn.Address.Bilibili.DELCATEGORIES_URL, SystemPara.Bilibili_URL);
				response = httpHandler.GetResponseString(url);
				bool isError = httpHandler.HasError;
				if (isError)
				{
					jObject.Add("Success", false);
					jObject.Add("Response", httpHandler.ErrorMessage);
				}
				else
				{
					jObject = JObject.Parse(HttpUtility.UrlDecode(response));
				}
			}
			catch (Exception ex)
			{
				ExceptionUtil.Handle(ex);
				JsDelegate.Handle(pForm.BratatoToCSharpObject<MisaToForm>().MisaToUI, "ShowStatusMessage", "操作失败,请截图联系技术人员", msgType.错误);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelCategoriesData_Bilibili(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			if (e.Arguments.Length == 0 || e.Arguments[0] == null || CheckText.IsNullEmptyOrFull(e.Arguments[0].ToString()))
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
