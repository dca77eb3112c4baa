/*
 * Handles page calls from the embedded Chromium browser for keyword and category changes and batch
 * keyword deletion. Each method posts a compact JSON body carrying the shared user id to an
 * endpoint under SystemPara.WTBotUrl, with a 30000 ms timeout. It then reads the reply's flag and
 * message members into a flag/message result. Handlers that use a worker check their arguments and
 * queue an Asyn method on the thread pool, and results reach the page by running a named callback
 * in the "main" frame of pForm's browser.
 */
using System;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using Chromium.Remote.Event;
using Newtonsoft.Json;

namespace ZalneZo 
{ 
	internal partial class Keyword : Net.HtmlUI.JSObject 
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsynChangePubCategories(object param)
		{
			JObject ret_jobj = new JObject();
			string msg = "";
			bool bFlag = false;

			JObject jobj = new JObject();
			// The param must be JSON object text with a KeyWord member. This parse runs before the
			// try, so its exceptions are not caught below.
			JObject param_obj = JObject.Parse(param.ToString());

			string tpdName = param_obj["KeyWord"].ToString();
			jobj.Add("user_id", PublicData.Instance.InitData.Userid);
			jobj.Add("KeyWord", tpdName);
			// Formatting.None gives a single-line body such as {"user_id":...,"KeyWord":"abc"}.
			string postData = jobj.ToString(Formatting.None);
			try
			{
				string postUrl = SystemPara.WTBotUrl + "change_pub_categories/";
				string result = HttpUtil.SendHttpPost(postUrl, postData, 30000);
				// An empty reply counts as a server error: bFlag stays false and msg gets the
				// error text.
				bool boolVar = result.Length == 0;

				if (!boolVar)
				{
					JObject retobj = JObject.Parse(result);
					// A missing flag member or a value that is neither "True" nor "False" throws
					// here and lands in the catch.
					if (!Convert.ToBoolean(retobj["flag"].ToString()))
					{
						MyDebug.debug("操作失败: " + retobj["message"].ToString());
						if (retobj["message"].ToString().Contains(""))
						{
							msg = "系统错误!";
						}
						else
						{
							msg = "更改失败!";
						}
					}
					else
					{
						bFlag = true;
					}
				}
				else
				{
					MyDebug.debug("服务端返回为空!");
					msg = "系统发生错误！";
				}
			}
			catch (Exception ex)
			{
				// On an exception msg stays empty, so the result carries only flag false.
				bFlag = false;
				MyDebug.debug("修改词库优化关键词失败!" + ex.ToString());
			}

			ret_jobj.Add("flag", bFlag);
			ret_jobj.Add("message", msg);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ChangeListCategories(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
		{
			string rank_desc = string.Empty; 
			// Only a non-empty first argument queues work; otherwise nothing runs and the page
			// gets no callback.
			if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				rank_desc = e.Arguments[0].StringValue;
				ThreadPool.QueueUserWorkItem(new WaitCallback(AsynChangeListCategories), rank_desc);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsynChangeListCategories(object param)
		{
			JObject ret_jobj = new JObject();
			string msg = "";
			bool bFlag = false;

			JObject jobj = new JObject(); 		
			// The worker parses the queued string as JSON and reads its categories member, so the
			// page must pass JSON object text.
			JObject param_obj = JObject.Parse(param.ToString());

			string tpdName = param_obj["categories"].ToString();
			jobj.Add("user_id", PublicData.Instance.InitData.Userid);
			jobj.Add("categories", tpdName);
			string postData = jobj.ToString(Formatting.None);
			try
			{
				string postUrl = SystemPara.WTBotUrl + "search_stat/";
				string result = HttpUtil.SendHttpPost(postUrl, postData, 30000);
				bool boolVar = result.Length == 0;

				if (!boolVar)
				{
					JObject retobj = JObject.Parse(result);
					if (!Convert.ToBoolean(retobj["flag"].ToString()))
					{
						MyDebug.debug("操作失败: " + retobj["message"].ToString());
						if (retobj["message"].ToString().Contains(""))
						{
							msg = "系统错误!";
						}
						else
						{
							msg = "更改失败!";
						}
					}
					else
					{
						bFlag = true;
					}
				}
				else
				{
					MyDebug.debug("服务端返回为空!");
					msg = "系统发生错误！";
				}
			}
			catch (Exception ex)
			{
				bFlag = false;
				MyDebug.debug("修改词库优化关键词失败!" + ex.ToString());						
			}

			// ret_jobj is inserted as an object literal into the script text, e.g.
			// changeListCategoriesCallback({"flag":true,"message":""}). The script runs from the
			// worker thread.
			ret_jobj.Add("flag", bFlag);
			ret_jobj.Add("message", msg);
			((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("changeListCategoriesCallback(" + ret_jobj?.ToString() + ")");
		}

		//获得的词库关键词
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetAllIncludeKeyword(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e) 
		{
			string daima = string.Empty; 
			// The state is an empty string, and the handler returns as soon as the work is queued.
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetAllIncludeKeyword), daima); 

		}

		/// <summary>
		/// Runs synchronously on the handler's thread, blocking for up to the 30000 ms post
		/// timeout.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BatchDeleteOrderKeyWord(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e) 
		{

			JObject jobj = new JObject(); 
			bool bFlag = false;
			string KeywordsId = ""; string strKeywordsId = string.Empty;
			try 
			{ 
				if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
				{
					strKeywordsId = e.Arguments[0].ToString();
				}

				// With no argument strKeywordsId stays empty, so this parse throws and the catch
				// skips the callback.
				JArray retArry = JArray.Parse(strKeywordsId);

				JObject retObj = new JObject();
				retObj.Add("user_id", PublicData.Instance.InitData.Userid);
				// The array is sent as a compact JSON string inside KeyWord, such as "[1,2]", not
				// as a nested array.
				retObj.Add("KeyWord", retArry.ToString(Formatting.None));

				string postUrl = SystemPara.WTBotUrl + "delete_keyword/";
				string result = HttpUtil.SendHttpPost(postUrl, retObj.ToString(Formatting.None), 30000);
				JObject json = JObject.Parse(result);

				if (!Convert.ToBoolean(json["flag"].ToString()))
				{
					MyDebug.debug("操作失败: " + json["message"].ToString());
					// On failure the server's message is passed to the page.
					KeywordsId = json["message"].ToString();
				}
				else
				{ 
					bFlag = true; 
				}

				jobj.Add("flag", (bFlag));
				jobj.Add("message", (KeywordsId));

				// The log entry is written for any parsed reply, whether it succeeded or failed.
				OperationLog.AddOperationLog(OperationType.SHANCHU, OperationContent.SIYOUZHISHIKU, "");

				((Net.HtmlUI.HtmlUIForm)pForm).Chromium.Browser.GetFrame("main").ExecuteJavascript("batchDeleteOrderKeyWordCallback(" + jobj?.ToString() + ")");
			}
			catch (Exception ex) { 
				// Errors are only logged here, so the page gets no callback.
				MyDebug.debug("批量删除关键词失败:" + ex.ToString()); 
			}

		}



	}
}
