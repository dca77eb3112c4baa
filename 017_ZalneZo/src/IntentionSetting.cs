/*
 * Exposes intention management to the page running in the embedded Chromium browser. Each
 * registered JavaScript function sends a request to a path under SystemPara.WTBotUrl and reports
 * back by running a nowObjApp callback in the frame named MainFrame. Every handler builds a
 * compact JSON body, usually carrying the site id as action, posts it, and turns the reply into a
 * status and message object, with data added for the two list reads. Fetching the intention list
 * and adding an intention move the HTTP work off the handler thread, while the other handlers post
 * inline. An exception inside a handler's try block is logged and reported through
 * nowObjApp.errorCallBack instead.
 */
using Chromium.Remote;
using ZalneZo.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using Net.HtmlUI;
using System.Threading.Tasks;
namespace ZalneZo
{
	/// <summary>
	/// Binds each page-visible function name to one handler; page script calls these names, so
	/// renaming one here breaks the matching call in the page.
	/// </summary>
	internal class IntentionSetting : Net.HtmlUI.JSObject
	{
		/// <summary>
		/// Held as object and cast to HtmlUIForm at every callback site, so the casts require the
		/// form given to the constructor to be an HtmlUIForm.
		/// </summary>
		private object pForm;
		internal IntentionSetting(frmMain parentForm)
		{
			this.pForm = parentForm;
			// Each handler is attached to the Execute event of its added function;
			// intention_getist maps to the template list read and intention_import to the import
			// request.
			this.AddFunction("intention_get").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.GetIntention);
			this.AddFunction("intention_add").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.AddIntention);
			this.AddFunction("intention_upd").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.UpdIntention);
			this.AddFunction("intention_del").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.DelIntention);
			this.AddFunction("intention_batchdel").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.BatchDelIntention);
			this.AddFunction("intention_getist").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.GetIntentionTmp);
			this.AddFunction("intention_import").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.ImportIntentionTmp);
		}
		/// <summary>
		/// Takes the first argument as a string only when one exists and its text is non-empty,
		/// otherwise an empty string, and queues AsyncGetIntention on the thread pool with it, so
		/// the handler returns without waiting for the HTTP reply.
		/// </summary>
		private void GetIntention(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
		{
			string strIntentionPara = string.Empty;
			if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				strIntentionPara = e.Arguments[0].StringValue;
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncGetIntention), strIntentionPara);
		}
		/// <summary>
		/// Runs on a pool thread; the request body holds only the action field with the site id,
		/// serialized without indentation.
		/// </summary>
		private void AsyncGetIntention(object para)
		{
			JObject jObject1 = new JObject();
			JArray jArray = new JArray();
			bool flag = false;
			string strErr = "";
			try
			{
				JObject jObject = new JObject();
				jObject.Add("action", PublicData.Instance.InitData.Siteid);
				string str2 = jObject.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
				string str3 = HttpUtil.SendHttpPost(string.Concat(SystemPara.WTBotUrl, "/testitem/getintention"), str2, 30000);
				// An empty reply counts as a failed send: status stays false and data stays the
				// empty array created above.
				if (str3.Length == 0)
				{
					MyDebug.debug("发送请求无效");
					strErr = "发送请求无效";
				}
				else
				{
					JObject jResult = JObject.Parse(str3);
					// bool.Parse accepts the JToken text True or False; a missing status field
					// makes the indexer return null, the ToString call throws, and control lands
					// in the catch with the generic error callback.
					if (!bool.Parse(jResult["status"].ToString()))
					{
						MyDebug.debug(string.Concat("发送代理的返回信息：", jResult["message"].ToString()));
						// Only this one server message is passed through unchanged; any other
						// failure text is replaced by a fixed local message, so other server
						// messages never reach the page.
						if (jResult["message"].ToString() == "无代理可以使用")
						{
							strErr = "无代理可以使用";
						}
						else
						{
							strErr = "路由获取代理失败";
						}
					}
					else
					{
						// The data field is re-parsed from its text, so it must be a JSON array;
						// an object or scalar there throws and ends in errorCallBack.
						jArray = JArray.Parse(jResult["data"].ToString());
						flag = true;
					}
				}
				jObject1.Add("status", flag);
				jObject1.Add("message", strErr);
				// The result object is concatenated directly into the script as a JavaScript
				// object literal, so the page receives status, message and data in one argument.
				jObject1.Add("data", jArray);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.getIntentionCallBack(", jObject1.ToString(), ");"));
			}
			catch (Exception exception)
			{
				// The error text goes through JsonConvert.SerializeObject so it arrives as a
				// quoted, escaped JavaScript string literal.
				MyDebug.debug(exception);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.errorCallBack(", JsonConvert.SerializeObject("获取意图失败"), ");"));
			}
		}
		/// <summary>
		/// Moves the whole add request onto a Task: it fills a fresh AddIntentionTask with the
		/// parsed argument and empty result state, then starts Run without awaiting it.
		/// </summary>
		private void AddIntention(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
		{
			AddIntentionTask task = new AddIntentionTask();
			task.owner = this;
			// A null, missing or empty first argument ends the call silently, so the page gets no
			// callback at all.
			if (e.Arguments == null || e.Arguments.Length == 0 || BelnoRix.IsEmpty(e.Arguments[0].StringValue))
			{
				return;
			}
			task.jmBack = new JObject();
			task.bRet = false;
			task.strErr = "";
			// Parsing happens here on the handler thread, outside any try block, so text that is
			// not valid JSON raises in the handler and Run never starts.
			task.joPara = JObject.Parse(e.Arguments[0].ToString());
			Task.Factory.StartNew(new Action(task.Run));
		}
		/// <summary>
		/// Runs the modify request inline on the handler thread. The fields username, password,
		/// site, intention and author must all be present in the argument; a missing one makes the
		/// indexer return null and its ToString call throw, ending in errorCallBack.
		/// </summary>
		private void UpdIntention(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
		{
			JObject jObject1 = new JObject();
			bool flag = false;
			string strErr = "";
			if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				return;
			}
			// As in the add handler, this parse sits outside the try block, so invalid JSON raises
			// here without any callback.
			JObject jObject = JObject.Parse(e.Arguments[0].ToString());
			try
			{
				string str1 = jObject["username"].ToString();
				string str2 = jObject["password"].ToString();
				string str3 = jObject["site"].ToString();
				string str4 = jObject["intention"].ToString();
				string str5 = jObject["author"].ToString();
				JObject jObject2 = new JObject();
				jObject2.Add("action", PublicData.Instance.InitData.Siteid);
				jObject2.Add("site", str3);
				jObject2.Add("username", str1);
				jObject2.Add("password", str2);
				jObject2.Add("author", str5);
				jObject2.Add("intention", str4);
				string str6 = jObject2.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
				string str7 = HttpUtil.SendHttpPost(string.Concat(SystemPara.WTBotUrl, "/testitem/modifyintention"), str6, 30000);
				if (str7.Length == 0)
				{
					MyDebug.debug("发送请求无效");
					strErr = "发送请求无效";
				}
				else
				{
					JObject jResult = JObject.Parse(str7);
					if (!bool.Parse(jResult["status"].ToString()))
					{
						MyDebug.debug(string.Concat("发送代理的返回信息：", jResult["message"].ToString()));
						if (jResult["message"].ToString() == "无代理可以使用")
						{
							strErr = "无代理可以使用";
						}
						else
						{
							strErr = "路由获取代理失败";
						}
					}
					else
					{
						flag = true;
					}
				}
				// The operation log entry is written whether or not the server reported success,
				// and before the page callback runs.
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.YITU, "");
				jObject1.Add("status", flag);
				jObject1.Add("message", strErr);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.updIntentionCallBack(", jObject1.ToString(), ");"));
			}
			catch (Exception exception)
			{
				MyDebug.debug(exception);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.errorCallBack(", JsonConvert.SerializeObject("操作失败"), ");"));
			}
		}
		/// <summary>
		/// Deletes one intention identified by its site and intention fields, both of which the
		/// argument must carry. The request runs inline, and a failed status with an unmatched
		/// message is reported with a different fixed text than the one the read handlers use.
		/// </summary>
		private void DelIntention(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
		{
			JObject jObject = new JObject();
			bool flag = false;
			string strErr = "";
			if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				return;
			}
			JObject jObject1 = JObject.Parse(e.Arguments[0].ToString());
			try
			{
				string str = jObject1["site"].ToString();
				string strIntention = jObject1["intention"].ToString();
				JObject jObject2 = new JObject();
				jObject2.Add("action", PublicData.Instance.InitData.Siteid);
				jObject2.Add("site", str);
				jObject2.Add("intention", strIntention);
				string str1 = jObject2.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
				string str2 = HttpUtil.SendHttpPost(string.Concat(SystemPara.WTBotUrl, "/testitem/delintention"), str1, 30000);
				if (str2.Length == 0)
				{
					MyDebug.debug("发送请求无效");
					strErr = "发送请求无效";
				}
				else
				{
					JObject jObject3 = JObject.Parse(str2);
					if (!bool.Parse(jObject3["status"].ToString()))
					{
						MyDebug.debug(string.Concat("发送代理的返回信息：", jObject3["message"].ToString()));
						if (jObject3["message"].ToString() == "无代理可以使用")
						{
							strErr = "无代理可以使用";
						}
						else
						{
							strErr = "删除代理失败";
						}
					}
					else
					{
						flag = true;
					}
				}
				// Logged with XIUGAI, the same type the update uses, and written regardless of the
				// flag.
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.YITU, "");
				jObject.Add("status", flag);
				jObject.Add("message", strErr);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.delIntentionCallBack(", jObject.ToString(), ");"));
			}
			catch (Exception exception)
			{
				MyDebug.debug(exception);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.errorCallBack(", JsonConvert.SerializeObject("操作失败"), ");"));
			}
		}
		/// <summary>
		/// Expects the first argument to be a JSON array; JArray.Parse runs inside the try, so
		/// anything else is reported through errorCallBack.
		/// </summary>
		private void BatchDelIntention(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
		{
			JObject jObject1 = new JObject();
			bool flag = false;
			string strErr = "";
			string str2 = string.Empty;
			if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				return;
			}
			str2 = e.Arguments[0].ToString();
			try
			{
				JArray jArray1 = JArray.Parse(str2);
				JObject jObject3 = new JObject();
				jObject3.Add("action", PublicData.Instance.InitData.Siteid);
				// The array is sent as a string field, not as a nested array: for input
				// [{"site":"a"}] the body becomes {"action":...,"data":"[{\"site\":\"a\"}]"}, so
				// the array is encoded twice.
				jObject3.Add("data", jArray1.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]));
				string str3 = jObject3.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
				string str4 = HttpUtil.SendHttpPost(string.Concat(SystemPara.WTBotUrl, "/testitem/batchdelintention"), str3, 30000);
				if (str4.Length == 0)
				{
					MyDebug.debug("发送请求无效");
					strErr = "发送请求无效";
				}
				else
				{
					JObject jResult = JObject.Parse(str4);
					if (!bool.Parse(jResult["status"].ToString()))
					{
						MyDebug.debug(string.Concat("发送代理的返回信息：", jResult["message"].ToString()));
						if (jResult["message"].ToString() == "无代理可以使用")
						{
							strErr = "无代理可以使用";
						}
						else
						{
							strErr = "删除代理失败";
						}
					}
					else
					{
						flag = true;
					}
				}
				OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.YITU, "");
				jObject1.Add("status", flag);
				// Shares delIntentionCallBack with the single delete, so the page cannot tell the
				// two results apart by callback name.
				jObject1.Add("message", strErr);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.delIntentionCallBack(", jObject1.ToString(), ");"));
			}
			catch (Exception exception)
			{
				MyDebug.debug(exception);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.errorCallBack(", JsonConvert.SerializeObject("操作失败"), ");"));
			}
		}
		/// <summary>
		/// Fetches the template list inline with an empty request body, so unlike the other
		/// requests no site id is sent. On success the parsed data array is returned; otherwise
		/// data is an empty array.
		/// </summary>
		private void GetIntentionTmp(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
		{
			JObject jObject1 = new JObject();
			JArray jArray = new JArray();
			bool flag = false;
			string strErr = "";
			try
			{
				string str1 = HttpUtil.SendHttpPost(string.Concat(SystemPara.WTBotUrl, "/testitem/getintentiontmp"), "", 30000);
				if (str1.Length == 0)
				{
					MyDebug.debug("发送请求无效");
					strErr = "发送请求无效";
				}
				else
				{
					JObject jResult = JObject.Parse(str1);
					if (!bool.Parse(jResult["status"].ToString()))
					{
						MyDebug.debug(string.Concat("发送代理的返回信息：", jResult["message"].ToString()));
						if (jResult["message"].ToString() == "无代理可以使用")
						{
							strErr = "无代理可以使用";
						}
						else
						{
							strErr = "路由获取代理失败";
						}
					}
					else
					{
						jArray = JArray.Parse(jResult["data"].ToString());
						flag = true;
					}
				}
				// Here data is added before status and message, the reverse of the key order in
				// AsyncGetIntention.
				jObject1.Add("data", jArray);
				jObject1.Add("status", flag);
				jObject1.Add("message", strErr);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.getIntentionTmpCallBack(", jObject1.ToString(), ");"));
			}
			catch (Exception exception)
			{
				MyDebug.debug(exception);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.errorCallBack(", JsonConvert.SerializeObject("操作失败"), ");"));
			}
		}
		/// <summary>
		/// Posts only the site id to the import path and reports status and message, with no data,
		/// through importIntentionTmpCallBack; an unmatched failure message is replaced by its own
		/// fixed text.
		/// </summary>
		private void ImportIntentionTmp(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
		{
			JObject jObject1 = new JObject();
			bool flag = false;
			string strErr = "";
			try
			{
				JObject jObject2 = new JObject();
				jObject2.Add("action", PublicData.Instance.InitData.Siteid);
				string str = jObject2.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
				string str1 = HttpUtil.SendHttpPost(string.Concat(SystemPara.WTBotUrl, "/testitem/getimportintention"), str, 30000);
				if (str1.Length == 0)
				{
					MyDebug.debug("发送请求无效");
					strErr = "发送请求无效";
				}
				else
				{
					JObject jResult = JObject.Parse(str1);
					if (!bool.Parse(jResult["status"].ToString()))
					{
						MyDebug.debug(string.Concat("发送代理的返回信息：", jResult["message"].ToString()));
						if (jResult["message"].ToString() == "无代理可以使用")
						{
							strErr = "无代理可以使用";
						}
						else
						{
							strErr = "意图检测未知异常";
						}
					}
					else
					{
						flag = true;
					}
				}
				jObject1.Add("status", flag);
				jObject1.Add("message", strErr);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.importIntentionTmpCallBack(", jObject1.ToString(), ");"));
			}
			catch (Exception exception)
			{
				MyDebug.debug(exception);
				((HtmlUIForm)this.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.errorCallBack(", JsonConvert.SerializeObject("操作失败"), ");"));
			}
		}
		/// <summary>
		/// Carries one add request's input and result between the handler and the Task. The handler
		/// must set joPara, jmBack and owner before Run starts, because Run dereferences all three.
		/// Each call gets its own instance, so concurrent adds share no result state.
		/// </summary>
		private sealed class AddIntentionTask
		{
			public JObject joPara;
			public string strErr;
			public bool bRet;
			public JObject jmBack;
			/// <summary>
			/// Gives the nested task access to the private pForm of the IntentionSetting that
			/// created it.
			/// </summary>
			public IntentionSetting owner;
			internal void Run()
			{
				try
				{
					// Reads username, password, site and author; a missing field throws inside the
					// try and the page gets errorCallBack. Unlike the update request, no intention
					// field is read or sent.
					string strUserName = this.joPara["username"].ToString();
					string strPassword = this.joPara["password"].ToString();
					string strSite = this.joPara["site"].ToString();
					string strAuthor = this.joPara["author"].ToString();
					JObject jObject = new JObject();
					jObject.Add("action", PublicData.Instance.InitData.Siteid);
					jObject.Add("site", strSite);
					jObject.Add("username", strUserName);
					jObject.Add("password", strPassword);
					jObject.Add("author", strAuthor);
					string str = jObject.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
					string str1 = HttpUtil.SendHttpPost(string.Concat(SystemPara.WTBotUrl, "/testitem/addintention"), str, 30000);
					if (str1.Length == 0)
					{
						MyDebug.debug("发送请求无效");
						this.strErr = "发送请求无效";
					}
					else
					{
						JObject jResult = JObject.Parse(str1);
						if (!bool.Parse(jResult["status"].ToString()))
						{
							MyDebug.debug(string.Concat("发送代理的返回信息：", jResult["message"].ToString()));
							if (jResult["message"].ToString() == "无代理可以使用")
							{
								this.strErr = "无代理可以使用";
							}
							else
							{
								this.strErr = "路由获取代理失败";
							}
						}
						else
						{
							this.bRet = true;
						}
					}
					// Logged with TIANJIE rather than the XIUGAI used by update and delete, and
					// written regardless of bRet.
					OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.YITU, "");
					// jmBack starts empty for each task, so these two Add calls cannot collide
					// with existing keys; JObject.Add throws on a duplicate property name.
					this.jmBack.Add("status", this.bRet);
					this.jmBack.Add("message", this.strErr);
					((HtmlUIForm)this.owner.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.addIntentionCallBack(", this.jmBack.ToString(), ");"));
				}
				catch (Exception exception)
				{
					MyDebug.debug(exception);
					((HtmlUIForm)this.owner.pForm).Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("nowObjApp.errorCallBack(", JsonConvert.SerializeObject("操作失败"), ");"));
				}
			}
		}
	}
}
