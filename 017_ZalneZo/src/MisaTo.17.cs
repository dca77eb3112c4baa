/*
 * Connects calls from the embedded browser page to HTTP endpoints that save and load settings.
 * Each V8 handler uses at most its first string argument and queues a matching Async method as a
 * work item through QueueWorkItem with a WaitCallback. The Async method builds the request, sends
 * it and parses the JSON reply. Some of these methods push the result back to the page through
 * ExecuteFrameScript on a named frame of pForm's browser. Requests carry the app name from
 * PublicData.Instance and a timestamp taken from the current UTC time. Exceptions are logged and
 * reported to the page as a serialized message wrapped in a script call.
 */
using System;
using HistoryRecord.Common.Http;
using System.Threading;
using System.Runtime.CompilerServices;
using Chromium.Remote.Event;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;

namespace ZalneZo
{
    partial class MisaTo : JSObject
	{
		

		/// <summary>
		/// 保存抖音平台入驻号参数
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSaveDYPublicpara(object param)
		{
			// Starts as an empty object, so an empty reply still gives the page an object and not
			// nothing.
			JObject jObject = new JObject();
			try
			{
				JObject publicobjec = new JObject();
				// param is converted with ToString, so a null param throws here and ends in the
				// catch block.
				AddJProperty(publicobjec, oEqucCEXUvltcbfSIih(21618), StringToJToken(param.ToString()));
				AddJProperty(publicobjec, oEqucCEXUvltcbfSIih(2886), StringToJToken(PublicData.Instance.APPName));
				AddJProperty(publicobjec, oEqucCEXUvltcbfSIih(2900), StringToJToken(TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString()));
				// The address given to SystemPara.GetApiUrl joins six parts in order: a looked-up
				// prefix, the startup path, the app name and the serial number sn, with looked-up
				// separators between them. AsyncGetDYPublic builds the same shape with a different
				// first part.
				string url = (string)SystemPara.GetApiUrl((string)ConcatArray(new string[]
				{
					(string)oEqucCEXUvltcbfSIih(26794),
					(string)System.Windows.Forms.Application.StartupPath,
					(string)oEqucCEXUvltcbfSIih(22174),
					(string)PublicData.Instance.APPName,
					(string)oEqucCEXUvltcbfSIih(22192),
					PublicData.Instance.sn
				}), oEqucCEXUvltcbfSIih(26888));
				// This is a blocking POST with a 30000 ms timeout, and its body is the JSON text
				// of publicobjec.
				string robot = HttpUtil.SendHttpPost(url, publicobjec.ToString(), 30000);
				// An empty reply is not parsed and leaves jObject as the empty object.
				bool flag = GetStringLength(robot) != 0;
				if (flag)
				{
					jObject = (JObject)ParseJObject(robot);
				}
				// The change is logged after the request whether or not a reply came back, but not
				// if an exception was thrown earlier.
				AddOperationLog(OperationType.XIUGAI, OperationContent.DOUYIN, "");
				// The reply's JSON text is placed between two looked-up script fragments and run
				// in the named frame, so the page receives the server's object as a script
				// argument.
				ExecuteFrameScript(GetBrowserFrame(GetChromiumBrowser(GetFormChromium(this.pForm)), oEqucCEXUvltcbfSIih(1634)), Concat3(oEqucCEXUvltcbfSIih(20886), jObject == null ? null : jObject.ToString(), oEqucCEXUvltcbfSIih(1700)));
			}
			catch (Exception ex)
			{
				// On failure the page is still called back through the same frame and closing
				// fragment, but with a different opening fragment and a serialized message.
				DebugMessageException(oEqucCEXUvltcbfSIih(20920), ex);
				ExecuteFrameScript(GetBrowserFrame(GetChromiumBrowser(GetFormChromium(this.pForm)), oEqucCEXUvltcbfSIih(1634)), Concat3(oEqucCEXUvltcbfSIih(1660), SerializeJson(oEqucCEXUvltcbfSIih(18976)), oEqucCEXUvltcbfSIih(1700)));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetDYPublic(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// The V8 arguments are ignored, and an empty string is queued as the work item state.
			QueueWorkItem(new WaitCallback(this.AsyncGetDYPublic), "");
		}

		/// <summary>
		/// 获取抖音平台入驻号参数
		/// </summary>
		/// <param name="param"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncGetDYPublic(object param)
		{
			JObject jObject = new JObject();
			try
			{
				// When the authorization check fails, the page gets a fixed script and no request
				// is sent.
				bool authData = this.GetAuthData((string)oEqucCEXUvltcbfSIih(26946));
				if (!authData)
				{
					ExecuteFrameScript(GetBrowserFrame(GetChromiumBrowser(GetFormChromium(this.pForm)), oEqucCEXUvltcbfSIih(1634)), oEqucCEXUvltcbfSIih(19762));
					return;
				}
				string url = (string)SystemPara.GetApiUrl((string)ConcatArray(new string[]
				{
					(string)oEqucCEXUvltcbfSIih(24176),
					(string)System.Windows.Forms.Application.StartupPath,
					(string)oEqucCEXUvltcbfSIih(22174),
					(string)PublicData.Instance.APPName,
					(string)oEqucCEXUvltcbfSIih(22192),
					PublicData.Instance.sn
				}), oEqucCEXUvltcbfSIih(26888));
				// Reply handling matches the save path, so empty text keeps the empty object.
				string text = (string)SendHttpGet(url);
				bool response = GetStringLength(text) != 0;
				if (response)
				{
					jObject = (JObject)ParseJObject(text);
				}
				ExecuteFrameScript(GetBrowserFrame(GetChromiumBrowser(GetFormChromium(this.pForm)), oEqucCEXUvltcbfSIih(1634)), Concat3(oEqucCEXUvltcbfSIih(21582), jObject == null ? null : jObject.ToString(), oEqucCEXUvltcbfSIih(1700)));
			}
			catch (Exception ex)
			{
				DebugMessageException(oEqucCEXUvltcbfSIih(20766), ex);
				ExecuteFrameScript(GetBrowserFrame(GetChromiumBrowser(GetFormChromium(this.pForm)), oEqucCEXUvltcbfSIih(1634)), Concat3(oEqucCEXUvltcbfSIih(1660), SerializeJson(oEqucCEXUvltcbfSIih(20786)), oEqucCEXUvltcbfSIih(1700)));
			}
		}

		/// <summary>
		/// 保存抖音华叔menu信息
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveDYHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			bool flag;
			// When APPName equals the looked-up value, the call is dropped: nothing is queued and
			// the page gets no reply.
			flag = string.Equals(PublicData.Instance.APPName, oEqucCEXUvltcbfSIih(18086));
			if (!flag)
			{
				param = string.Empty;
				// Only the first argument is used. When there are no arguments, or the first is
				// null or empty, an empty string is queued instead.
				if (e.Arguments.Length != 0 && GetV8StringValue(e.Arguments[0]) != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
				{
					param = GetV8StringValue(e.Arguments[0]).ToString();
				}
				QueueWorkItem(new WaitCallback(this.AsyncSaveDYHuaShuMsg), param);
			}
		}

		/// <summary>
		/// 保存抖音华数menu信息
		/// </summary>
		/// <param name="param"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSaveDYHuaShuMsg(object param)
		{
			JObject jObject = new JObject();
			string text;
			string menuId = "";
			try
			{
				// The parameter must be JSON object text, because anything else throws here and
				// goes to the catch block.
				JObject jObject2 = (JObject)ParseJObject(param.ToString());
				// The menu id field is taken out before encoding, so it goes only to the operation
				// log and is not sent. For example, an object with fields a=1 and the id set to m5
				// sends only a=1 and logs m5.
				bool flag2 = GetJProperty(jObject2, oEqucCEXUvltcbfSIih(18258)) != null;
				if (flag2)
				{
					menuId = GetJValue(jObject2, oEqucCEXUvltcbfSIih(18258)).ToString();
					RemoveJProperty(jObject2, oEqucCEXUvltcbfSIih(18258));
				}
				wwHttp httpHandler = new wwHttp();
				httpHandler.AddHeader(oEqucCEXUvltcbfSIih(2848), System.Windows.Forms.Application.StartupPath);
				// The rest of the object travels Base64-encoded in a request header, not in a
				// body.
				httpHandler.AddHeader(oEqucCEXUvltcbfSIih(2864), Base64Codex.Encode(jObject2.ToString()));
				httpHandler.AddHeader(oEqucCEXUvltcbfSIih(2886), PublicData.Instance.APPName);
				httpHandler.AddHeader(oEqucCEXUvltcbfSIih(2900), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string url = (string)SystemPara.GetApiUrl((string)oEqucCEXUvltcbfSIih(22352), oEqucCEXUvltcbfSIih(26888));
				text = (string)HandlerGetUrl(httpHandler, url);
				// Failures of the request are detected by asking the handler afterwards, not by
				// catching an exception.
				bool response = HandlerHasError(httpHandler);
				if (!response)
				{
					// A successful reply goes through Robot.Decrypt before it is parsed as JSON.
					jObject = (JObject)ParseJObject(Robot.Decrypt(text));
				}
				else
				{
					// On a request error, the result is built locally from a false flag and the
					// handler's error message.
					AddJProperty(jObject, oEqucCEXUvltcbfSIih(3162), BoolToJToken(false));
					AddJProperty(jObject, oEqucCEXUvltcbfSIih(3180), StringToJToken(HandlerErrorMsg(httpHandler)));
				}
				// menuId stays an empty string when the parameter had no id field.
				AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, menuId);
			}
			catch (Exception ex)
			{
				DebugMessage(Concat2(oEqucCEXUvltcbfSIih(26960), ex.ToString()));
				ExecuteFrameScript(GetBrowserFrame(GetChromiumBrowser(GetFormChromium(this.pForm)), oEqucCEXUvltcbfSIih(1634)), Concat3(oEqucCEXUvltcbfSIih(1660), SerializeJson(oEqucCEXUvltcbfSIih(18976)), oEqucCEXUvltcbfSIih(1700)));
			}
		}

		/// <summary>
		/// 抖音智能体单个分类语音话术同步接口
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesSpeech_DY(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			bool flag;
			flag = string.Equals(PublicData.Instance.APPName, oEqucCEXUvltcbfSIih(18086));
			if (!flag)
			{
				param = string.Empty;
				if (e.Arguments.Length != 0 && GetV8StringValue(e.Arguments[0]) != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
				{
					param = GetV8StringValue(e.Arguments[0]).ToString();
				}
				QueueWorkItem(new WaitCallback(this.AsyncSetCategoriesSpeech_DY), param);
			}
		}

		/// <summary>
		/// 抖音智能体单个分类语音话术同步接口
		/// </summary>
		/// <param name="param"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesSpeech_DY(object param)
		{
			JObject jObject = new JObject();
			string text;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.AddHeader(oEqucCEXUvltcbfSIih(2848), System.Windows.Forms.Application.StartupPath);
				// Unlike the menu save, the whole parameter text is encoded as given without being
				// parsed, so text that is not JSON is not rejected here.
				httpHandler.AddHeader(oEqucCEXUvltcbfSIih(2864), Base64Codex.Encode(param.ToString()));
				httpHandler.AddHeader(oEqucCEXUvltcbfSIih(2886), PublicData.Instance.APPName);
				httpHandler.AddHeader(oEqucCEXUvltcbfSIih(2900), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				// Only the endpoint part differs from the menu save request, and the headers are
				// built the same way.
				string url = (string)SystemPara.GetApiUrl((string)oEqucCEXUvltcbfSIih(22512), oEqucCEXUvltcbfSIih(26888));
				text = (string)HandlerGetUrl(httpHandler, url);
				bool response = HandlerHasError(httpHandler);
				if (!response)
				{
					jObject = (JObject)ParseJObject(Robot.Decrypt(text));
				}
				else
				{
					AddJProperty(jObject, oEqucCEXUvltcbfSIih(3162), BoolToJToken(false));
					AddJProperty(jObject, oEqucCEXUvltcbfSIih(3180), StringToJToken(HandlerErrorMsg(httpHandler)));
				}
			}
			catch (Exception ex)
			{
				// The exception text is appended to a looked-up prefix for the debug log before
				// the page is notified.
				DebugMessage(Concat2(oEqucCEXUvltcbfSIih(26996), ex.ToString()));
				ExecuteFrameScript(GetBrowserFrame(GetChromiumBrowser(GetFormChromium(this.pForm)), oEqucCEXUvltcbfSIih(1634)), Concat3(oEqucCEXUvltcbfSIih(1660), SerializeJson(oEqucCEXUvltcbfSIih(21414)), oEqucCEXUvltcbfSIih(1700)));
			}
		}

		/// <summary>
		/// 抖音智能体单个分类设置数据同步接口
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesData_DY(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string param;
			bool flag;
			// The gate and argument handling are the same as in SaveDYHuaShuMsg, and only the
			// queued worker differs.
			flag = string.Equals(PublicData.Instance.APPName, oEqucCEXUvltcbfSIih(18086));
			if (!flag)
			{
				param = string.Empty;
				if (e.Arguments.Length != 0 && GetV8StringValue(e.Arguments[0]) != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
				{
					param = GetV8StringValue(e.Arguments[0]).ToString();
				}
				QueueWorkItem(new WaitCallback(this.AsyncSetCategoriesData_DY), param);
			}
		}
	}
}
