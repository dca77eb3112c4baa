/*
 * Handlers called from page script for Xiaohongshu category and switch settings hand their single
 * string argument to thread-pool workers, so the browser callback returns without waiting on the
 * network. Each worker posts the user id, token, a current timestamp and that argument as "id" to
 * the get_txt_list endpoint under SystemPara.XHS_URL. A successful reply is decrypted with
 * Robot.Decrypt before being parsed into a JObject, and a transport error becomes a JObject with
 * resCode false and the error text. Any exception is logged and the page's startLov() script is
 * run.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Data;
using ZalneZo;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Runtime.CompilerServices;

using Chromium;
using Newtonsoft.Json.Linq;
using Chromium.Remote.Event;
using Chromium.Remote;
using Chromium.Event;
using Net.HtmlUI;

namespace ZalneZo
{
	internal partial class MisaTo : JSObject   // 小红书
	{

		//*  异步抓取小红书 文章类型
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesSpeech_XHS(object param)
		{
			// Runs on a pool thread; param is the string queued by the matching handler.
			JObject jObject = null;
			string result = string.Empty;
			try
			{
				jObject = new JObject();
				wwHttp http = new wwHttp();
				http.AddPostKey("userid", SystemPara.GetUserId());
				http.AddPostKey("id", param.ToString());
				http.AddPostKey("token", SystemPara.GetToken());
				http.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now).ToString());
				string url = string.Format("{0}/wx_one/shareapi/czhihui_category/get_txt_list", SystemPara.XHS_URL);
				result = http.GetUrl(url);
				// http.Error separates a failed request from a reply; only a reply is decrypted
				// and parsed.
				if (!http.Error)
				{
					jObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
				}
				else
				{
					jObject.Add("resCode", false);
					jObject.Add("resMsg", http.ErrorMsg);
				}
			}
			catch (Exception ex)
			{
				// Exceptions from parsing land here too, such as a decrypted body that is not a
				// JSON object and fails the JObject cast.
				MyDebug.debug("Exception 抓取小红书 文章类型 全部获取：\r\n" + ex);
				((frmMain)pForm).ExecuteJavascript("startLov()");
			}
		}
		//*  修改小红书分组信息
		[MethodImpl(MethodImplOptions.NoInlining)]  // 设置分组信息  // 文章类型
		private void SetCategoriesData_XHS(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// When the app name is "DisabledApp" the call is dropped and no worker is queued.
			if (PublicData.Instance.APPName == "DisabledApp")
				return;

			string idArt = string.Empty;
			// With no argument, or a null or empty first argument, idArt stays empty and the
			// worker still runs with "".
			if (e.Arguments.Length != 0)
			{
				if (e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
					idArt = e.Arguments[0].ToString();
			}

			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesData_XHS), (object)idArt);
		}

		//*  异步修改小红书分组信息
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetCategoriesData_XHS(object param)
		{
			JObject jObject = null;
			string result = string.Empty;
			try
			{
				jObject = new JObject();
				// The argument must be a JSON object; an empty string parses to null, so GetValue
				// below throws and the catch path runs.
				JObject jsComObject = (JObject)JsonConvert.DeserializeObject(param.ToString());
				string ids = "";
				// When "idx" is present its value is logged as an edit and removed, so the server
				// receives the object without it.
				if (jsComObject.GetValue("idx") != null)
				{
					ids = jsComObject.GetValue("idx").ToString();
					jsComObject.Remove("idx");
					OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, ids);
				}
				wwHttp http = new wwHttp();
				http.AddPostKey("userid", SystemPara.GetUserId());
				// The remaining object is sent as its JSON text in the "id" field.
				http.AddPostKey("id", jsComObject.ToString());
				http.AddPostKey("token", SystemPara.GetToken());
				http.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now).ToString());
				string url = string.Format("{0}/wx_one/shareapi/czhihui_category/get_txt_list", SystemPara.XHS_URL);
				result = http.GetUrl(url);
				if (!http.Error)
				{
					jObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
				}
				else
				{
					jObject.Add("resCode", false);
					jObject.Add("resMsg", http.ErrorMsg);
				}
			}
			catch (Exception ex)
			{
				// Logged with its own label so it can be told apart from the other workers.
				MyDebug.debug("Exception 小红书修改分组信息：\r\n" + ex);
				((frmMain)pForm).ExecuteJavascript("startLov()");
			}
		}
		//*  修改小红书置灰开关状态
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetZhiHuiBaoSwitchData_XHS(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// Same guard and argument handling as SetCategoriesData_XHS.
			if (PublicData.Instance.APPName == "DisabledApp")
				return;

			string idArt = string.Empty;
			if (e.Arguments.Length != 0)
			{
				if (e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
					idArt = e.Arguments[0].ToString();
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetZhiHuiBaoSwitchData_XHS), (object)idArt);
		}
		//*  异步修改小红书置灰开关状态数据
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetZhiHuiBaoSwitchData_XHS(object param)
		{
			JObject jObject = null;
			string result = string.Empty;
			try
			{
				jObject = new JObject();
				wwHttp http = new wwHttp();
				http.AddPostKey("userid", SystemPara.GetUserId());
				// The raw argument string is sent as-is, with no JSON parsing.
				http.AddPostKey("id", param.ToString());
				http.AddPostKey("token", SystemPara.GetToken());
				http.AddPostKey("timestamp", TimeHelper.GetTimeStamp(DateTime.Now).ToString());
				string url = string.Format("{0}/wx_one/shareapi/czhihui_category/get_txt_list", SystemPara.XHS_URL);
				result = http.GetUrl(url);
				if (!http.Error)
				{
					jObject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(result));
				}
				else
				{
					jObject.Add("resCode", false);
					jObject.Add("resMsg", http.ErrorMsg);
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug("Exception 小红书修改置灰开关状态获取数据：\r\n" + ex);
				((frmMain)pForm).ExecuteJavascript("startLov()");
			}
		}
		//*  修改小红书私域公域 分类设置
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetPrivatePublicCategoriesXHSData(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (PublicData.Instance.APPName == "DisabledApp")
				return;

			string idArt = string.Empty;
			if (e.Arguments.Length != 0)
			{
				if (e.Arguments[0] != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
					idArt = e.Arguments[0].ToString();
			}
			// The argument is passed to AsyncSetPrivatePublicCategoriesXHSData on a pool thread.
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesXHSData), (object)idArt);
		}
	} // end class
}// end namespace
