using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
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
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetRobotTemplateHuaShuData_JL(object param)
		{
			JObject oData = new JObject();
			string text = string.Empty;
			try
			{
				// The payload must be a JSON object holding both the oPointData and CompanyName
				// keys. A missing key makes ToString throw, which is reported through the catch
				// block.
				JObject jObject = (JObject)JsonConvert.DeserializeObject(param.ToString());
				string oPointData = jObject[Web.JLData.oPointData].ToString();
				HttpHandler httpHandler = new HttpHandler();
				httpHandler.HttpType = 2;
				httpHandler.isHttps = true;
				// The four headers are added in the same order in every variant. Three come from
				// the shared public data and only CompanyName comes from the page payload.
				httpHandler.HttpHeaders.Add(Web.JLData.Version, PublicMethod.GetSiteVersion(ClassPublic.GetPublicDataStatic()));
				httpHandler.HttpHeaders.Add(Web.JLData.CompanyName, jObject[Web.JLData.CompanyName].ToString());
				httpHandler.HttpHeaders.Add(Web.JLData.CurrentSiteUrl, PublicMethod.GetCurrentSiteUrl(ClassPublic.GetPublicDataStatic()));
				httpHandler.HttpHeaders.Add(Web.JLData.VersionConfig, PublicMethod.GetVersionConfig(PublicMethod.GetVersion(ClassPublic.GetPublicDataStatic())).ToString());
				// Only this variant sends a fixed UId of 0 and UserType=1. oPointData is appended
				// as is, without form encoding.
				string content = "passwordData=" + oPointData + "&UId=" + "0" + "&UserType=1";
				// The cmd pair is joined with '&', so RobotSetShotUrl must already carry a query
				// string, as in base?x=y&cmd=<HuaShuData>.
				text = (string)httpHandler.HttpWebRequest(string.Concat(new string[]
				{
					Web.JLData.RobotSetShotUrl,
					"&",
					"cmd",
					"=",
					Web.JLData.HuaShuData
				}), content);
				// On a non-OK status the body is not parsed. A rows=false object with the
				// handler's message is built instead.
				if (httpHandler.HttpStatusCode != ClassPublic.HttpStatusCode.OK)
				{
					oData.Add("rows", Convert.ToBoolean(false));
					oData.Add("message", httpHandler.GetMessage());
				}
				else
				{
					// A successful body must be a JSON object. An array or other token fails the
					// cast and lands in the catch block.
					oData = (JObject)JsonConvert.DeserializeObject(text);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("一键下线失败！" + ex);
				// The host form is reached only through reflection. It must expose an HtmlInstance
				// property whose object has an ExecuteFunction(string, object[]) method. The inner
				// array passes that same instance first, then the setHuaShuDataOver tag and the
				// failure result.
				this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null).GetType().InvokeMember("ExecuteFunction", BindingFlags.InvokeMethod, null, this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null), new object[]
				{
					"fnCallBackKeTangLogin",
					new object[]
					{
						this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null),
						"setHuaShuDataOver",
						Json.CallbackReturn(false, "一键下线失败！")
					}
				});
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRobotTemplateHuaShuData_ShenMa(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// In the JiangSu edition this handler returns before queuing anything, so the page
			// gets no callback of any kind.
			if (((PublicData)ClassPublic.GetPublicDataStatic()).APPName == "JiangSu")
			{
				return;
			}
			string text = string.Empty;
			// With no usable first argument the payload stays empty, so the worker's parse yields
			// no object and falls through to the failure dialog and callback.
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				text = e.Arguments[0].StringValue;
			}
			// The request runs on a thread-pool thread so the V8 handler returns at once. The
			// dialog and page callback in the worker are therefore raised off the UI thread.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_ShenMa), text);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetRobotTemplateHuaShuData_ShenMa(object param)
		{
			JObject oData = new JObject();
			string text = string.Empty;
			try
			{
				JObject jObject = (JObject)JsonConvert.DeserializeObject(param.ToString());
				string oPointData = jObject[Web.JLData.oPointData].ToString();
				HttpHandler httpHandler = new HttpHandler();
				httpHandler.HttpType = 2;
				httpHandler.isHttps = true;
				httpHandler.HttpHeaders.Add(Web.JLData.Version, PublicMethod.GetSiteVersion(ClassPublic.GetPublicDataStatic()));
				httpHandler.HttpHeaders.Add(Web.JLData.CompanyName, jObject[Web.JLData.CompanyName].ToString());
				httpHandler.HttpHeaders.Add(Web.JLData.CurrentSiteUrl, PublicMethod.GetCurrentSiteUrl(ClassPublic.GetPublicDataStatic()));
				httpHandler.HttpHeaders.Add(Web.JLData.VersionConfig, PublicMethod.GetVersionConfig(PublicMethod.GetVersion(ClassPublic.GetPublicDataStatic())).ToString());
				// Unlike the JL variant, only passwordData is posted, to the fixed ShenMa_URL.
				string content = "passwordData=" + oPointData;
				text = (string)httpHandler.HttpWebRequest(SystemPara.ShenMa_URL, content);
				if (httpHandler.HttpStatusCode != ClassPublic.HttpStatusCode.OK)
				{
					oData.Add("rows", Convert.ToBoolean(false));
					oData.Add("message", httpHandler.GetMessage());
				}
				else
				{
					oData = (JObject)JsonConvert.DeserializeObject(text);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("一键下线失败！" + ex);
				this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null).GetType().InvokeMember("ExecuteFunction", BindingFlags.InvokeMethod, null, this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null), new object[]
				{
					"fnCallBackKeTangLogin",
					new object[]
					{
						this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null),
						"setHuaShuDataOver",
						Json.CallbackReturn(false, "一键下线失败！")
					}
				});
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRobotTemplateHuaShuData_XHS(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (((PublicData)ClassPublic.GetPublicDataStatic()).APPName == "JiangSu")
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
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetRobotTemplateHuaShuData_XHS(object param)
		{
			JObject oData = new JObject();
			string text = string.Empty;
			try
			{
				JObject jObject = (JObject)JsonConvert.DeserializeObject(param.ToString());
				string oPointData = jObject[Web.JLData.oPointData].ToString();
				HttpHandler httpHandler = new HttpHandler();
				httpHandler.HttpType = 2;
				httpHandler.isHttps = true;
				httpHandler.HttpHeaders.Add(Web.JLData.Version, PublicMethod.GetSiteVersion(ClassPublic.GetPublicDataStatic()));
				httpHandler.HttpHeaders.Add(Web.JLData.CompanyName, jObject[Web.JLData.CompanyName].ToString());
				httpHandler.HttpHeaders.Add(Web.JLData.CurrentSiteUrl, PublicMethod.GetCurrentSiteUrl(ClassPublic.GetPublicDataStatic()));
				httpHandler.HttpHeaders.Add(Web.JLData.VersionConfig, PublicMethod.GetVersionConfig(PublicMethod.GetVersion(ClassPublic.GetPublicDataStatic())).ToString());
				// Same body shape as the ShenMa variant, posted to XHS_URL.
				string content = "passwordData=" + oPointData;
				text = (string)httpHandler.HttpWebRequest(SystemPara.XHS_URL, content);
				if (httpHandler.HttpStatusCode != ClassPublic.HttpStatusCode.OK)
				{
					oData.Add("rows", Convert.ToBoolean(false));
					oData.Add("message", httpHandler.GetMessage());
				}
				else
				{
					oData = (JObject)JsonConvert.DeserializeObject(text);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("一键下线失败！" + ex);
				this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null).GetType().InvokeMember("ExecuteFunction", BindingFlags.InvokeMethod, null, this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null), new object[]
				{
					"fnCallBackKeTangLogin",
					new object[]
					{
						this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null),
						"setHuaShuDataOver",
						Json.CallbackReturn(false, "一键下线失败！")
					}
				});
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRobotTemplateHuaShuData_Bilibili(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if (((PublicData)ClassPublic.GetPublicDataStatic()).APPName == "JiangSu")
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
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetRobotTemplateHuaShuData_Bilibili(object param)
		{
			JObject oData = new JObject();
			string text = string.Empty;
			try
			{
				JObject jObject = (JObject)JsonConvert.DeserializeObject(param.ToString());
				string oPointData = jObject[Web.JLData.oPointData].ToString();
				HttpHandler httpHandler = new HttpHandler();
				httpHandler.HttpType = 2;
				httpHandler.isHttps = true;
				httpHandler.HttpHeaders.Add(Web.JLData.Version, PublicMethod.GetSiteVersion(ClassPublic.GetPublicDataStatic()));
				httpHandler.HttpHeaders.Add(Web.JLData.CompanyName, jObject[Web.JLData.CompanyName].ToString());
				httpHandler.HttpHeaders.Add(Web.JLData.CurrentSiteUrl, PublicMethod.GetCurrentSiteUrl(ClassPublic.GetPublicDataStatic()));
				httpHandler.HttpHeaders.Add(Web.JLData.VersionConfig, PublicMethod.GetVersionConfig(PublicMethod.GetVersion(ClassPublic.GetPublicDataStatic())).ToString());
				// Same body shape as the ShenMa variant, posted to Bilibili_URL.
				string content = "passwordData=" + oPointData;
				text = (string)httpHandler.HttpWebRequest(SystemPara.Bilibili_URL, content);
				if (httpHandler.HttpStatusCode != ClassPublic.HttpStatusCode.OK)
				{
					oData.Add("rows", Convert.ToBoolean(false));
					oData.Add("message", httpHandler.GetMessage());
				}
				else
				{
					oData = (JObject)JsonConvert.DeserializeObject(text);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("一键下线失败！" + ex);
				this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null).GetType().InvokeMember("ExecuteFunction", BindingFlags.InvokeMethod, null, this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null), new object[]
				{
					"fnCallBackKeTangLogin",
					new object[]
					{
						this.pForm.GetType().GetProperty("HtmlInstance").GetValue(this.pForm, null),
						"setHuaShuDataOver",
						Json.CallbackReturn(false, "一键下线失败！")
					}
				});
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetRobotTemplateHuaShuData_WXPublic(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// The edition check comes before argument parsing, so JiangSu skips the WXPublic
			// upload whatever the page sends.
			if (((PublicData)ClassPublic.GetPublicDataStatic()).APPName == "JiangSu")
			{
				return;
			}
			string text = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				text = e.Arguments[0].StringValue;
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetRobotTemplateHuaShuData_WXPublic), text);
		}
	}
}
