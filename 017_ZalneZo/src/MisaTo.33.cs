/*
 * Connects page-script calls to a remote service at SystemPara.Tecent_URL for reading and writing
 * settings. Each V8 handler reads its first argument as a string and passes it to a thread-pool
 * worker, so the HTTP call runs off the calling thread. Each worker sends the token, the user id
 * and a UTC timestamp as headers. Any payload goes into a Data header encrypted by Robot.Encrypt,
 * and the reply is decrypted by Robot.Decrypt and parsed as JSON. Every caught exception is
 * reported by calling onError in the frame named oResult, reached through pForm.
 */
using HistoryRecord.Common.Http;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
	internal partial class MisaTo : JSObject
	{

		/// <summary>
		/// Fetches data and passes it to onGetData_Tecent in the oResult frame; sender is not read.
		/// On an HTTP error the page gets an object with b_result false and s_result holding the
		/// error message. Otherwise it gets the decrypted reply with AuthMaxTime added.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncGetData_Tecent(object sender)
		{
			string text = string.Empty;
			JObject jobject = new JObject();
			try
			{
				wwHttp hp = new wwHttp();
				hp.AddHeader("Authorization", SystemPara.GetToken());
				hp.AddHeader("UserId", SystemPara.GetUserId());
				// The timestamp is taken from the current time converted to UTC, so it does not
				// depend on the machine's time zone.
				hp.AddHeader("Timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string strURL = string.Format("{0}/tecent/getdata", SystemPara.Tecent_URL);
				text = (string)hp.GetUrl(strURL);
				if (hp.Error)
				{
					jobject["b_result"] = false;
					jobject["s_result"] = hp.ErrorMsg;
				}
				else
				{
					// If the decrypted text is the JSON literal null, jobject becomes null and the
					// next line throws. Control then goes to the catch, which reports onError.
					jobject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(text));
					jobject["AuthMaxTime"] = SystemPara.AuthMaxTime;
				}
				CfrFrame frame = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("oResult");
				// The JSON text is spliced into the call as a raw object literal, so the script
				// function receives an object rather than a string.
				frame.ExecuteJavaScript("onGetData_Tecent(" + ((jobject == null) ? null : jobject.ToString()) + ")", string.Empty, 0);
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				CfrFrame frame = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("oResult");
				// Passing true wraps the encoded message in quotes, which yields a valid
				// JavaScript string literal.
				frame.ExecuteJavaScript("onError(" + HttpUtility.JavaScriptStringEncode("Failed to load data.", true) + ")", string.Empty, 0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetData_Tecent(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string strjson;
			// An argument that is missing, has a null StringValue or prints as empty becomes an
			// empty string, which the worker still tries to parse.
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				strjson = e.Arguments[0].StringValue;
			}
			else
			{
				strjson = string.Empty;
			}
			// The handler returns immediately; the worker does the network call and reports back
			// to the page itself.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetData_Tecent), strjson);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetData_Tecent(object para)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			string text2 = string.Empty;
			try
			{
				// An empty string deserializes to null, so the indexer below throws and the catch
				// reports onError.
				JObject jobject2 = (JObject)JsonConvert.DeserializeObject(para.ToString());
				if (jobject2["oUserData"] != null)
				{
					text2 = jobject2["oUserData"].ToString();
					// oUserData is removed before encryption, so it is not sent to the server. It
					// is kept only as the text for the operation log.
					jobject2.Remove("oUserData");
				}
				wwHttp hp = new wwHttp();
				hp.AddHeader("Authorization", SystemPara.GetToken());
				hp.AddHeader("Data", Robot.Encrypt(jobject2.ToString()));
				hp.AddHeader("UserId", SystemPara.GetUserId());
				hp.AddHeader("Timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string strURL = string.Format("{0}/tecent/setdata", SystemPara.Tecent_URL);
				text = (string)hp.GetUrl(strURL);
				if (hp.Error)
				{
					jobject["b_result"] = false;
					jobject["s_result"] = hp.ErrorMsg;
				}
				else
				{
					jobject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(text));
				}
				// This call comes after the if/else, so the log entry is written whether the HTTP
				// call failed or succeeded.
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.TENGXUNGUANGGAO, text2);
				CfrFrame frame = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("oResult");
				// If jobject is null, the concatenation produces onSetData_Tecent() with no
				// argument.
				frame.ExecuteJavaScript("onSetData_Tecent(" + ((jobject == null) ? null : jobject.ToString()) + ")", string.Empty, 0);
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				CfrFrame frame = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("oResult");
				frame.ExecuteJavaScript("onError(" + HttpUtility.JavaScriptStringEncode("Failed to save data.", true) + ")", string.Empty, 0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetTecentHuaShuSwitch(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string text;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				text = e.Arguments[0].StringValue;
			}
			else
			{
				text = string.Empty;
			}
			// The same argument rules as SetData_Tecent apply: invalid input becomes an empty
			// string before it is queued.
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetTecentHuaShuSwitch), text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSetTecentHuaShuSwitch(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			try
			{
				wwHttp hp = new wwHttp();
				hp.AddHeader("Authorization", SystemPara.GetToken());
				// The whole argument string is encrypted as it is, without being parsed and
				// without oUserData being removed.
				hp.AddHeader("Data", Robot.Encrypt(param.ToString()));
				hp.AddHeader("UserId", SystemPara.GetUserId());
				hp.AddHeader("Timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string strURL = string.Format("{0}/tecent/setswitch", SystemPara.Tecent_URL);
				text = (string)hp.GetUrl(strURL);
				if (hp.Error)
				{
					jobject["b_result"] = false;
					jobject["s_result"] = hp.ErrorMsg;
				}
				else
				{
					jobject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(text));
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				CfrFrame frame = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("oResult");
				frame.ExecuteJavaScript("onError(" + HttpUtility.JavaScriptStringEncode("Failed to save data.", true) + ")", string.Empty, 0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveTecentHuaShuMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string strjson;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				strjson = e.Arguments[0].StringValue;
			}
			else
			{
				strjson = string.Empty;
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSaveHuaShuMsg_Tecent), strjson);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsyncSaveHuaShuMsg_Tecent(object param)
		{
			JObject jobject = new JObject();
			string text = string.Empty;
			string text2 = string.Empty;
			try
			{
				// As in AsyncSetData_Tecent, an empty string ends in the catch path, because the
				// parsed object is null.
				JObject jobject2 = (JObject)JsonConvert.DeserializeObject(param.ToString());
				if (jobject2["oUserData"] != null)
				{
					text2 = jobject2["oUserData"].ToString();
					jobject2.Remove("oUserData");
				}
				wwHttp hp = new wwHttp();
				hp.AddHeader("Authorization", SystemPara.GetToken());
				hp.AddHeader("Data", Robot.Encrypt(jobject2.ToString()));
				hp.AddHeader("UserId", SystemPara.GetUserId());
				hp.AddHeader("Timestamp", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
				string strURL = string.Format("{0}/tecent/savehuashu", SystemPara.Tecent_URL);
				text = (string)hp.GetUrl(strURL);
				if (hp.Error)
				{
					jobject["b_result"] = false;
					jobject["s_result"] = hp.ErrorMsg;
				}
				else
				{
					jobject = (JObject)JsonConvert.DeserializeObject(Robot.Decrypt(text));
				}
				// The log entry is written after both the error and success branches and uses
				// oUserData as its text, or an empty string when that key is absent.
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.MORENHUASHU, text2);
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				CfrFrame frame = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("oResult");
				frame.ExecuteJavaScript("onError(" + HttpUtility.JavaScriptStringEncode("Failed to save data.", true) + ")", string.Empty, 0);
			}
		}
	}
}
