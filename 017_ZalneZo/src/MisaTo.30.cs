/*
 * Calls from the Chromium page reach the handler methods here, which read the first V8 argument as
 * a JSON string and queue a matching worker on the thread pool, so the HTTP request runs off the
 * V8 callback thread. Each handler does nothing when PublicData.Instance.APPName contains
 * "coreType". Each worker posts userId, the URL-encoded message, token and a timestamp to an
 * endpoint under SystemPara.Briretro_360URL, then parses the URL-decoded reply into a JObject. Any
 * exception is logged through MyDebug and reported to the page by calling showErrorMsg in the
 * "core_main" frame.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace ZalneZo
{
	internal partial class MisaTo : JSObject
	{

		/// <summary>
		/// Worker for save.ashx; param is the JSON text queued by a handler, and the result is
		/// built in jObject but not passed back to the page here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSaveHuaShuMsg_360(object param)
		{
			JObject jObject = new JObject();
			string vontToString = string.Empty;
			string text = string.Empty;
			try
			{
				JObject jObject2 = (JObject)JsonConvert.DeserializeObject(param.ToString());
				// The "vontToString" entry is taken out so its value goes only to the operation
				// log and the remaining object is what the server receives.
				bool flag = jObject2["vontToString"] != null;
				if (flag)
				{
					text = jObject2["vontToString"].ToString();
					jObject2.Remove("vontToString");
				}
				wwHttp hh = new wwHttp();
				hh.AddPostKey("userId", SystemPara.GetUserId());
				hh.AddPostKey("hsmessage", HttpUtility.UrlEncode(jObject2.ToString()));
				hh.AddPostKey("token", SystemPara.GetToken());
				// The timestamp is UTC ticks (100-nanosecond units since 0001-01-01), sent as a
				// decimal string.
				hh.AddPostKey("timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				string url = SystemPara.Briretro_360URL + "save.ashx";
				vontToString = hh.GetUrl(url);
				// On a request error jObject holds success false plus the error text; otherwise it
				// is replaced by the decoded server reply.
				if (hh.Error)
				{
					jObject.Add("success", false);
					jObject.Add("error", hh.ErrorMsg);
				}
				else
				{
					jObject = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(vontToString));
				}
				// The log entry is written whether or not the request reported an error, as long
				// as nothing threw; text stays empty when the key was absent.
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, text);
			}
			catch (Exception ex)
			{
				// Also reached when param is not a JSON object, for example an empty string, since
				// the cast or the key lookup then throws.
				MyDebug.debug(ex);
				((frmMain)pForm).Chromium.Browser.GetFrame("core_main").ExecuteJavaScript("showErrorMsg('" + HttpUtility.JavaScriptStringEncode("Operation failed") + "');");
			}
		}

		/// <summary>
		/// Handler whose worker posts to TokenSave.ashx.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Domain360HuaShuMsgConfigData(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string json;
			bool flag;
			flag = PublicData.Instance.APPName.Contains("coreType");
			if (flag)
			{
				return;
			}
			// Falls back to an empty string when there is no usable first argument; the worker
			// then ends in its catch block.
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				json = e.Arguments[0].StringValue;
			}
			else
			{
				json = string.Empty;
			}
			ThreadPool.QueueUserWorkItem(AsyncDomain360HuaShuMsgConfigData, json);
		}

		/// <summary>
		/// Same flow as the save.ashx worker, but posts to TokenSave.ashx and logs under
		/// YUMINGHUASHU.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncDomain360HuaShuMsgConfigData(object param)
		{
			JObject jObject = new JObject();
			string vontToString = string.Empty;
			string text = string.Empty;
			try
			{
				JObject jObject2 = (JObject)JsonConvert.DeserializeObject(param.ToString());
				bool num = jObject2["vontToString"] != null;
				if (num)
				{
					text = jObject2["vontToString"].ToString();
					jObject2.Remove("vontToString");
				}
				wwHttp hh = new wwHttp();
				hh.AddPostKey("userId", SystemPara.GetUserId());
				hh.AddPostKey("hsmessage", HttpUtility.UrlEncode(jObject2.ToString()));
				hh.AddPostKey("token", SystemPara.GetToken());
				hh.AddPostKey("timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				string url = SystemPara.Briretro_360URL + "TokenSave.ashx";
				vontToString = hh.GetUrl(url);
				if (hh.Error)
				{
					jObject.Add("success", false);
					jObject.Add("error", hh.ErrorMsg);
				}
				else
				{
					jObject = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(vontToString));
				}
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.YUMINGHUASHU, text);
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				((frmMain)pForm).Chromium.Browser.GetFrame("core_main").ExecuteJavaScript("showErrorMsg('" + HttpUtility.JavaScriptStringEncode("Operation failed") + "');");
			}
		}

		/// <summary>
		/// Handler whose worker posts to TokenDel.ashx, with the same coreType gate and argument
		/// fallback.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DelDomain360HuaShuMsgConfigData(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string json;
			bool flag;
			flag = PublicData.Instance.APPName.Contains("coreType");
			if (flag)
			{
				return;
			}
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				json = e.Arguments[0].StringValue;
			}
			else
			{
				json = string.Empty;
			}
			ThreadPool.QueueUserWorkItem(AsyncDelDomain360HuaShuMsgConfigData, json);
		}

		/// <summary>
		/// Unlike the save workers, param is sent as-is without parsing or removing "vontToString",
		/// and no operation log is written.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncDelDomain360HuaShuMsgConfigData(object param)
		{
			JObject jObject = new JObject();
			string vontToString = string.Empty;
			try
			{
				wwHttp hH = new wwHttp();
				hH.AddPostKey("userId", SystemPara.GetUserId());
				hH.AddPostKey("hsmessage", HttpUtility.UrlEncode(param.ToString()));
				hH.AddPostKey("token", SystemPara.GetToken());
				hH.AddPostKey("timestamp", DateTime.Now.ToUniversalTime().Ticks.ToString());
				string url = SystemPara.Briretro_360URL + "TokenDel.ashx";
				vontToString = hH.GetUrl(url);
				if (hH.Error)
				{
					jObject.Add("success", false);
					jObject.Add("error", hH.ErrorMsg);
				}
				else
				{
					jObject = (JObject)JsonConvert.DeserializeObject(HttpUtility.UrlDecode(vontToString));
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				((frmMain)pForm).Chromium.Browser.GetFrame("core_main").ExecuteJavaScript("showErrorMsg('" + HttpUtility.JavaScriptStringEncode("Operation failed") + "');");
			}
		}

		/// <summary>
		/// Handler with the same gate and argument fallback, queuing AsyncSave360KeyWordHuaShuMsg.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Save360KeyWordHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string json;
			bool flag;
			flag = PublicData.Instance.APPName.Contains("coreType");
			if (flag)
			{
				return;
			}
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				json = e.Arguments[0].StringValue;
			}
			else
			{
				json = string.Empty;
			}
			ThreadPool.QueueUserWorkItem(AsyncSave360KeyWordHuaShuMsg, json);
		}
	}
}
