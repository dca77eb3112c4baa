/*
 * Takes calls from page JavaScript through Chromium V8 handlers and posts per-platform HuaShu data
 * to a server on a worker thread. Each Set handler shown returns at once when the app name is
 * JiangSu. Otherwise it takes the first call argument as a JSON string and queues its Async
 * counterpart on the thread pool, so the browser callback is not blocked by the request. Each
 * Async method parses that JSON, posts its point data with version, company and site headers to a
 * platform URL, then records either the handler's error or the parsed reply. Any exception shows a
 * message box and reports failure to the page through fnCallBackKeTangLogin.
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using HistoryRecord.Common.Http;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Reflection;
using System.Web;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Threading;
namespace ZalneZo
{
	internal partial class MisaTo : JSObject
	{
		/// <summary>
		/// Runs on a thread-pool thread. param is the string queued by a Set handler, for example
		/// {"#oPointData":"abc","#CompanyName":"X"}, which posts passwordData=abc with a company
		/// header of X.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetRobotTemplateHuaShuData_JL(object param)
		{
			// Holds the result: either a rows=false/message pair built from the handler's error or
			// the server's parsed reply.
			JObject oData = new JObject();
			string text = string.Empty;
			try
			{
				// An empty param parses to null, so the indexer on the next line throws and
				// control goes to the catch. A JSON array or scalar fails the JObject cast in the
				// same way.
				JObject jObject = (JObject)JsonConvert.DeserializeObject(param.ToString());
				string oPointData = jObject["#oPointData"].ToString();
				wwHttp httpHandler = new wwHttp();
				// PostMode is set before any post key is added, and the same value is used by
				// every variant here.
				httpHandler.PostMode = 2;
				// Version and site address come from the shared PublicData singleton, while the
				// company name comes from the caller's JSON.
				httpHandler.AddHeader("#Version", PublicData.Instance.MainAppVersion);
				httpHandler.AddHeader("#CompanyName", jObject["#CompanyName"].ToString());
				httpHandler.AddHeader("#CurrentSiteUrl", PublicData.Instance.serverurl);
				httpHandler.AddHeader("#VersionConfig", PublicData.Instance.MainAppVersion);
				// Only this variant sends a fixed UId of 0 and UserType=1.
				httpHandler.AddPostKey("passwordData", oPointData);
				httpHandler.AddPostKey("UId", "0");
				httpHandler.AddPostKey("UserType", "1");
				// The cmd pair is joined with '&', so RobotSetShotUrl must already carry a query
				// string, as in base?x=y&cmd=<HuaShuData>. The names and the address come from a table
				// (Web.JLData) that is not in the repo: placeholders, so this request ends in the catch.
				text = httpHandler.GetUrl(string.Concat(new string[]
				{
					"#RobotSetShotUrl",
					"&",
					"cmd",
					"=",
					"#HuaShuData"
				}));
				// On a failed request (a non-OK status) the body is not parsed. A rows=false object with the
				// handler's message is built instead.
				if (httpHandler.Error)
				{
					oData.Add("rows", Convert.ToBoolean(false));
					oData.Add("message", httpHandler.ErrorMsg);
				}
				else
				{
					// A reply that is not a JSON object throws an InvalidCastException here, which
					// the catch below handles like any other failure.
					oData = (JObject)JsonConvert.DeserializeObject(text);
				}
			}
			catch (Exception ex)
			{
				// MessageBox.Show is called from the worker thread and blocks it until the box is
				// closed, so the page callback below runs only after that.
				MessageBox.Show("一键下线失败！" + ex);
				// The page's fnCallBackKeTangLogin gets the setHuaShuDataOver tag and the failure
				// result (the form's HtmlInstance.ExecuteFunction and Json.CallbackReturn are not in the repo).
				((frmMain)this.pForm).ExecuteJavascript("fnCallBackKeTangLogin(\"setHuaShuDataOver\", " + new JObject { ["success"] = false, ["msg"] = "一键下线失败！" }.ToString(Newtonsoft.Json.Formatting.None) + ")");
			}
		}
		/// <summary>
		/// V8 entry point for the ShenMa variant.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRobotTemplateHuaShuData_ShenMa(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (PublicData.Instance.APPName == "JiangSu")
			{
				return;
			}
			string text = string.Empty;
			// The argument is used only when it exists and has a non-empty string value. Otherwise
			// the empty string is queued, which leads the worker into its catch path.
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				text = e.Arguments[0].StringValue;
			}
			// Queuing makes the V8 callback return at once. The worker reports back to the page
			// only when it fails.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_ShenMa), text);
		}
		/// <summary>
		/// Same flow as the JL worker, but without the UId and UserType keys. It posts to the fixed
		/// SystemPara.ShenMa_URL instead of a built query string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetRobotTemplateHuaShuData_ShenMa(object param)
		{
			JObject oData = new JObject();
			string text = string.Empty;
			try
			{
				JObject jObject = (JObject)JsonConvert.DeserializeObject(param.ToString());
				string oPointData = jObject["#oPointData"].ToString();
				wwHttp httpHandler = new wwHttp();
				httpHandler.PostMode = 2;
				httpHandler.AddHeader("#Version", PublicData.Instance.MainAppVersion);
				httpHandler.AddHeader("#CompanyName", jObject["#CompanyName"].ToString());
				httpHandler.AddHeader("#CurrentSiteUrl", PublicData.Instance.serverurl);
				httpHandler.AddHeader("#VersionConfig", PublicData.Instance.MainAppVersion);
				httpHandler.AddPostKey("passwordData", oPointData);
				text = httpHandler.GetUrl(SystemPara.ShenMa_URL);
				if (httpHandler.Error)
				{
					oData.Add("rows", Convert.ToBoolean(false));
					oData.Add("message", httpHandler.ErrorMsg);
				}
				else
				{
					// On success the reply replaces oData completely, so its shape is whatever the
					// server returns.
					oData = (JObject)JsonConvert.DeserializeObject(text);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("一键下线失败！" + ex);
				((frmMain)this.pForm).ExecuteJavascript("fnCallBackKeTangLogin(\"setHuaShuDataOver\", " + new JObject { ["success"] = false, ["msg"] = "一键下线失败！" }.ToString(Newtonsoft.Json.Formatting.None) + ")");
			}
		}
		/// <summary>
		/// V8 entry point for the XHS variant, with the same JiangSu guard and argument rule as the
		/// ShenMa handler.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRobotTemplateHuaShuData_XHS(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (PublicData.Instance.APPName == "JiangSu")
			{
				return;
			}
			string text = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				text = e.Arguments[0].StringValue;
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_XHS), text);
		}
		/// <summary>
		/// Worker for XHS. It differs from the ShenMa worker only in the target URL.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetRobotTemplateHuaShuData_XHS(object param)
		{
			JObject oData = new JObject();
			string text = string.Empty;
			try
			{
				JObject jObject = (JObject)JsonConvert.DeserializeObject(param.ToString());
				string oPointData = jObject["#oPointData"].ToString();
				wwHttp httpHandler = new wwHttp();
				httpHandler.PostMode = 2;
				httpHandler.AddHeader("#Version", PublicData.Instance.MainAppVersion);
				httpHandler.AddHeader("#CompanyName", jObject["#CompanyName"].ToString());
				httpHandler.AddHeader("#CurrentSiteUrl", PublicData.Instance.serverurl);
				httpHandler.AddHeader("#VersionConfig", PublicData.Instance.MainAppVersion);
				httpHandler.AddPostKey("passwordData", oPointData);
				// SystemPara.XHS_URL is used as given, and no query parameters are appended.
				text = httpHandler.GetUrl(SystemPara.XHS_URL);
				if (httpHandler.Error)
				{
					oData.Add("rows", Convert.ToBoolean(false));
					oData.Add("message", httpHandler.ErrorMsg);
				}
				else
				{
					oData = (JObject)JsonConvert.DeserializeObject(text);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("一键下线失败！" + ex);
				((frmMain)this.pForm).ExecuteJavascript("fnCallBackKeTangLogin(\"setHuaShuDataOver\", " + new JObject { ["success"] = false, ["msg"] = "一键下线失败！" }.ToString(Newtonsoft.Json.Formatting.None) + ")");
			}
		}
		/// <summary>
		/// V8 entry point for the Bilibili variant. A call with no arguments still queues work,
		/// passing an empty string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRobotTemplateHuaShuData_Bilibili(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (PublicData.Instance.APPName == "JiangSu")
			{
				return;
			}
			string text = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				text = e.Arguments[0].StringValue;
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_Bilibili), text);
		}
		/// <summary>
		/// Worker for Bilibili, following the same parse, post and branch steps as the other
		/// workers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetRobotTemplateHuaShuData_Bilibili(object param)
		{
			JObject oData = new JObject();
			string text = string.Empty;
			try
			{
				JObject jObject = (JObject)JsonConvert.DeserializeObject(param.ToString());
				string oPointData = jObject["#oPointData"].ToString();
				wwHttp httpHandler = new wwHttp();
				httpHandler.PostMode = 2;
				httpHandler.AddHeader("#Version", PublicData.Instance.MainAppVersion);
				httpHandler.AddHeader("#CompanyName", jObject["#CompanyName"].ToString());
				httpHandler.AddHeader("#CurrentSiteUrl", PublicData.Instance.serverurl);
				httpHandler.AddHeader("#VersionConfig", PublicData.Instance.MainAppVersion);
				httpHandler.AddPostKey("passwordData", oPointData);
				// The request goes to SystemPara.Bilibili_URL, and the error flag is read right
				// after this call returns.
				text = httpHandler.GetUrl(SystemPara.Bilibili_URL);
				if (httpHandler.Error)
				{
					oData.Add("rows", Convert.ToBoolean(false));
					oData.Add("message", httpHandler.ErrorMsg);
				}
				else
				{
					oData = (JObject)JsonConvert.DeserializeObject(text);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("一键下线失败！" + ex);
				((frmMain)this.pForm).ExecuteJavascript("fnCallBackKeTangLogin(\"setHuaShuDataOver\", " + new JObject { ["success"] = false, ["msg"] = "一键下线失败！" }.ToString(Newtonsoft.Json.Formatting.None) + ")");
			}
		}
		/// <summary>
		/// V8 entry point for the WXPublic variant, with the same JiangSu guard and argument rule
		/// as the other handlers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRobotTemplateHuaShuData_WXPublic(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (PublicData.Instance.APPName == "JiangSu")
			{
				return;
			}
			string text = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				text = e.Arguments[0].StringValue;
			}
			// Hands the argument text to AsyncSetRobotTemplateHuaShuData_WXPublic on a thread-pool
			// thread.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_WXPublic), text);
		}
	}
}
