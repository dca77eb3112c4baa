/*
 * These handlers run when JavaScript in the embedded Chromium browser calls into MisaTo. Each one
 * reads an optional string argument and hands it to a thread-pool worker, except that it returns
 * at once when the app name is "ShenMa". The worker posts the data to SystemPara.ShenMa_URL along
 * with the user id (encrypted, under both "lrscuid" and "cuid") and a UTC timestamp. A successful
 * reply is passed through SystemPara.ToDBC and parsed as a JSON object. An HTTP error becomes a
 * State=false/Code object, and any exception is logged and shown as an alert in the browser's
 * "main" frame.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;
using Chromium;
using Chromium.Remote;
using Net.HtmlUI;
using System.Windows.Forms;
using System.Threading;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace ZalneZo
{
	internal partial class MisaTo : JSObject
	{

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesSpeech_ShenMa(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// The handler stops here and queues nothing when the app name is exactly "ShenMa".
			bool isPackage = ((PublicData)PublicData.Instance).APPName == "ShenMa";
			if (isPackage)
			{
				return;
			}
			string data = string.Empty;
			// The worker still runs when there are no arguments, when StringValue is null or when
			// the text is empty, and then it posts an empty string.
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				data = e.Arguments[0].StringValue.ToString();
			}
			// The handler returns before the request is sent, and the worker runs on a pool thread
			// with only the queued string.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetCategoriesSpeech_ShenMa), data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesSpeech_ShenMa(object param)
		{
		    JObject jobject = new JObject();
		    string text = string.Empty;
		    try
		    {
		        wwHttp httpHandler = new wwHttp();
		        // The same encrypted user id goes under two keys, so both are built from a single
		        // SystemPara.GetUserId value.
		        httpHandler.AddPostKey("lrscuid", Robot.Encrypt(SystemPara.GetUserId()));
		        httpHandler.AddPostKey("data", HttpUtility.UrlEncode(param.ToString()));
		        httpHandler.AddPostKey("cuid", Robot.Encrypt(SystemPara.GetUserId()));
		        // The timestamp comes from the current time converted to UTC, so the local time
		        // zone does not affect it.
		        httpHandler.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
		        // The configured "ShenMa_URL" (appSettings) overrides the built-in default.
		        string url = SystemPara.ShenMa_URL;
		        // GetUrl sends every key added above and returns the raw reply text, which is read
		        // only after the Error flag is checked.
		        text = (string)httpHandler.GetUrl(url);
		        bool isError = httpHandler.Error;
		        if (!isError)
		        {
		            // The cast to JObject throws if the reply is valid JSON but not an object,
		            // such as an array, and that exception is caught below.
		            jobject = (JObject)JsonConvert.DeserializeObject(SystemPara.ToDBC(text));
		        }
		        else
		        {
		            // On an HTTP failure, a reply of the same shape is built by hand from the
		            // handler's ErrorMsg.
		            jobject.Add("State", false);
		            jobject.Add("Code", httpHandler.ErrorMsg);
		        }
		    }
		    catch (Exception ex)
		    {
		        // Parsing and cast failures also end here, so the user sees the same
		        // network-failure alert for a bad reply as for a dropped connection.
		        MyDebug.debug(ex);
		        ((frmMain)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("AlertInfo(\"" + HttpUtility.JavaScriptStringEncode("请求失败，请检查网络连接！") + "\",\"错误\")");
		    }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesData_ShenMa(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			bool isPackage = ((PublicData)PublicData.Instance).APPName == "ShenMa";
			if (isPackage)
			{
				return;
			}
			string data = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				data = e.Arguments[0].StringValue.ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetCategoriesData_ShenMa), data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesData_ShenMa(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			string content = string.Empty;
			try
			{
				// The parameter must be a JSON object, and invalid text or any other JSON value
				// throws before anything is sent.
				JObject dataObject = (JObject)JsonConvert.DeserializeObject(param.ToString());
				bool hasData = dataObject.Property("Data") != null;
				if (hasData)
				{
					// The "Data" property is logged, not sent. For example, {"Id":1,"Data":"hi"}
					// logs hi as a modification entry and posts {"Id":1}.
					content = dataObject["Data"].ToString();
					dataObject.Remove("Data");
					OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, content);
				}
				wwHttp httpHandler = new wwHttp();
				httpHandler.AddPostKey("lrscuid", Robot.Encrypt(SystemPara.GetUserId()));
				// The object is serialized again after "Data" is removed, so the posted text need
				// not match the input's formatting.
				httpHandler.AddPostKey("data", HttpUtility.UrlEncode(dataObject.ToString()));
				httpHandler.AddPostKey("cuid", Robot.Encrypt(SystemPara.GetUserId()));
				httpHandler.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string url = SystemPara.ShenMa_URL;
				text = (string)httpHandler.GetUrl(url);
				bool isError = httpHandler.Error;
				if (!isError)
				{
					jobject = (JObject)JsonConvert.DeserializeObject(SystemPara.ToDBC(text));
				}
				else
				{
					jobject.Add("State", false);
					jobject.Add("Code", httpHandler.ErrorMsg);
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				((frmMain)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("AlertInfo(\"" + HttpUtility.JavaScriptStringEncode("请求失败，请检查网络连接！") + "\",\"错误\")");
			}
		}

		/// <summary>
		/// This handler follows the same guard-then-queue pattern, and its worker posts the
		/// argument unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelCategoriesSpeech_ShenMa(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			bool isPackage = ((PublicData)PublicData.Instance).APPName == "ShenMa";
			if (isPackage)
			{
				return;
			}
			string data = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				data = e.Arguments[0].StringValue.ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelCategoriesSpeech_ShenMa), data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncDelCategoriesSpeech_ShenMa(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.AddPostKey("lrscuid", Robot.Encrypt(SystemPara.GetUserId()));
				httpHandler.AddPostKey("data", HttpUtility.UrlEncode(param.ToString()));
				httpHandler.AddPostKey("cuid", Robot.Encrypt(SystemPara.GetUserId()));
				httpHandler.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string url = SystemPara.ShenMa_URL;
				text = (string)httpHandler.GetUrl(url);
				bool isError = httpHandler.Error;
				if (!isError)
				{
					jobject = (JObject)JsonConvert.DeserializeObject(SystemPara.ToDBC(text));
				}
				else
				{
					jobject.Add("State", false);
					jobject.Add("Code", httpHandler.ErrorMsg);
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				((frmMain)this.pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("AlertInfo(\"" + HttpUtility.JavaScriptStringEncode("请求失败，请检查网络连接！") + "\",\"错误\")");
			}
		}

		/// <summary>
		/// This handler follows the same pattern and hands its argument to
		/// AsyncDelCategoriesData_ShenMa.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelCategoriesData_ShenMa(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			bool isPackage = ((PublicData)PublicData.Instance).APPName == "ShenMa";
			if (isPackage)
			{
				return;
			}
			string text = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				text = e.Arguments[0].StringValue.ToString();
			}
			// The queued string is empty when no usable argument was passed.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelCategoriesData_ShenMa), text);
		}
	}
}
