/*
 * These methods pass requests from the embedded Chromium page to a remote server on thread-pool
 * threads. Each V8 handler returns at once when the app name equals a fixed loaded string.
 * Otherwise it takes the first argument's string, or an empty string, and queues the matching
 * Async worker. Each worker posts four form keys (user id, encrypted payload, token and a UTC
 * timestamp) to a URL made by formatting a loaded template with SystemPara.Briretro_360URL. It
 * then builds an error object from the handler's error fields, or decrypts and parses the reply;
 * the handlers set no return value for the JavaScript caller.
 */
using HistoryRecord.Common.Http;
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote.Event;
using ZalneZo.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace ZalneZo
{
	internal partial class MisaTo : JSObject
	{
		/// <summary>
		/// Parses param as a JSON object. If it holds the key from LoadString(18258), that value is
		/// copied into text2 and removed, so it stays out of the encrypted payload and goes only to
		/// the operation log. The log entry is written after the request, whether or not the
		/// request reported an error. A thrown exception skips the log entry and is written only to
		/// debug output; the page is not notified.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSave360KeyWordHuaShuMsg(object param)
		{
			JObject joobject = new JObject();
			string text = string.Empty;
			string text2 = string.Empty;
			try
			{
				JObject joobject2 = (JObject)JsonConvert.DeserializeObject(param.ToString());
				bool flag = joobject2.GetValue(LoadString(18258)) != null;
				if (flag)
				{
					text2 = joobject2[LoadString(18258)].ToString();
					joobject2.Remove(LoadString(18258));
				}
				wwHttp httpHandler = new wwHttp();
				httpHandler.PostMode = 2;
				httpHandler.AddPostKey(LoadString(2848), SystemPara.GetUserId());
				httpHandler.AddPostKey(LoadString(2864), Robot.Encrypt(joobject2.ToString()));
				httpHandler.AddPostKey(LoadString(2886), SystemPara.GetToken());
				// The timestamp is taken from the current time converted to UTC, so it does not
				// depend on the machine's time zone.
				httpHandler.AddPostKey(LoadString(2900), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string url = string.Format(LoadString(32806), SystemPara.Briretro_360URL);
				text = httpHandler.GetUrl(url);
				// Error is checked before decrypting, so a failed request gives an object with the
				// loaded status key set to false plus the error message, and no decryption of the
				// failed body is tried.
				bool flag2 = httpHandler.Error;
				if (flag2)
				{
					joobject.Add(LoadString(3162), false);
					joobject.Add(LoadString(3180), httpHandler.ErrorMsg);
				}
				else
				{
					// The cast to JObject throws if the decrypted reply is not a JSON object; the
					// catch below handles that.
					joobject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(text));
				}
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GUANJIANCIHUASHU, text2);
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
			}
		}

		/// <summary>
		/// An argument is used only if one exists, its StringValue is not null and its text is not
		/// empty; otherwise an empty string is queued. Queuing lets the V8 callback return without
		/// waiting for the network call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Delete360KeyWordHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (string.Equals(PublicData.Instance.APPName, LoadString(18086)))
			{
				return;
			}
			string arg = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				arg = e.Arguments[0].StringValue;
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelete360KeyWordHuaShuMsg), arg);
		}

		/// <summary>
		/// Encrypts and posts param as raw text without parsing it, so any string, including empty,
		/// is sent.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncDelete360KeyWordHuaShuMsg(object param)
		{
			JObject joobject = new JObject();
			string text = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.PostMode = 2;
				httpHandler.AddPostKey(LoadString(2848), SystemPara.GetUserId());
				httpHandler.AddPostKey(LoadString(2864), Robot.Encrypt(param.ToString()));
				httpHandler.AddPostKey(LoadString(2886), SystemPara.GetToken());
				httpHandler.AddPostKey(LoadString(2900), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string url = string.Format(LoadString(32930), SystemPara.Briretro_360URL);
				text = httpHandler.GetUrl(url);
				bool flag = httpHandler.Error;
				if (flag)
				{
					joobject.Add(LoadString(3162), false);
					joobject.Add(LoadString(3180), httpHandler.ErrorMsg);
				}
				else
				{
					joobject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(text));
				}
			}
			catch (Exception ex)
			{
				// After the debug log, runs a script in the frame named by LoadString(1634). The
				// script is made from three loaded strings joined in order, and the call is made
				// from the thread-pool thread.
				MyDebug.debug(ex);
				((frmMain)this.pForm).Chromium.Browser.GetFrame(LoadString(1634)).ExecuteJavaScript(string.Concat(LoadString(1660), LoadString(21414), LoadString(1700)));
			}
		}

		/// <summary>
		/// Uses the same app-name guard and argument rule as the delete handler, written as a
		/// negated flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesSpeech_360(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			bool flag = string.Equals(PublicData.Instance.APPName, LoadString(18086));
			if (!flag)
			{
				string arg = string.Empty;
				if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
				{
					arg = e.Arguments[0].StringValue;
				}
				ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetCategoriesSpeech_360), arg);
			}
		}

		/// <summary>
		/// Works like the delete worker, with a different URL template from LoadString(33054).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesSpeech_360(object param)
		{
			JObject joobject = new JObject();
			string text = string.Empty;
			try
			{
				wwHttp httpHandler = new wwHttp();
				httpHandler.PostMode = 2;
				httpHandler.AddPostKey(LoadString(2848), SystemPara.GetUserId());
				httpHandler.AddPostKey(LoadString(2864), Robot.Encrypt(param.ToString()));
				httpHandler.AddPostKey(LoadString(2886), SystemPara.GetToken());
				httpHandler.AddPostKey(LoadString(2900), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string url = string.Format(LoadString(33054), SystemPara.Briretro_360URL);
				text = httpHandler.GetUrl(url);
				bool flag = httpHandler.Error;
				if (flag)
				{
					joobject.Add(LoadString(3162), false);
					joobject.Add(LoadString(3180), httpHandler.ErrorMsg);
				}
				else
				{
					joobject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(text));
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				((frmMain)this.pForm).Chromium.Browser.GetFrame(LoadString(1634)).ExecuteJavaScript(string.Concat(LoadString(1660), LoadString(21414), LoadString(1700)));
			}
		}

		/// <summary>
		/// Uses the same guard and argument rule as the other handlers and queues the category data
		/// worker.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetCategoriesData_360(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (!string.Equals(PublicData.Instance.APPName, LoadString(18086)))
			{
				string arg = string.Empty;
				if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
				{
					arg = e.Arguments[0].StringValue;
				}
				ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetCategoriesData_360), arg);
			}
		}

		/// <summary>
		/// Unlike the keyword save worker, this one writes the operation log before the request and
		/// only when the removed key was present. The entry therefore stays even if the request
		/// then fails.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesData_360(object param)
		{
			JObject joobject = new JObject();
			string text = string.Empty;
			string text2 = string.Empty;
			try
			{
				JObject joobject2 = (JObject)JsonConvert.DeserializeObject(param.ToString());
				bool flag = joobject2.GetValue(LoadString(18258)) != null;
				if (flag)
				{
					text2 = joobject2[LoadString(18258)].ToString();
					joobject2.Remove(LoadString(18258));
					OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, text2);
				}
				wwHttp httpHandler = new wwHttp();
				httpHandler.PostMode = 2;
				httpHandler.AddPostKey(LoadString(2848), SystemPara.GetUserId());
				httpHandler.AddPostKey(LoadString(2864), Robot.Encrypt(joobject2.ToString()));
				httpHandler.AddPostKey(LoadString(2886), SystemPara.GetToken());
				httpHandler.AddPostKey(LoadString(2900), TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string url = string.Format(LoadString(33170), SystemPara.Briretro_360URL);
				text = httpHandler.GetUrl(url);
				bool flag2 = httpHandler.Error;
				if (flag2)
				{
					joobject.Add(LoadString(3162), false);
					joobject.Add(LoadString(3180), httpHandler.ErrorMsg);
				}
				else
				{
					joobject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(text));
				}
			}
			catch (Exception ex)
			{
				// Uses message string 22892 in the script, where the other workers use 21414.
				MyDebug.debug(ex);
				((frmMain)this.pForm).Chromium.Browser.GetFrame(LoadString(1634)).ExecuteJavaScript(string.Concat(LoadString(1660), LoadString(22892), LoadString(1700)));
			}
		}

	}
}
