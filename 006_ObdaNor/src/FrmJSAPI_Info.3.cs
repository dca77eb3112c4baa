/*
 * Handles requests from page script for visitor archives, return visits, voice playback and
 * company info. Each method that takes a List<string> reads its JSON payload from args[1] and
 * always returns an envelope of the form {"action": "<Name>CallBack", "text": "<serialized inner
 * object>"}. The static helpers post to the archives server: an outer {"act", "info"} object
 * carries the inner fields after they pass through LRPoint.EnString, and a reply counts as
 * successful only when its resultcode is "0". All requests take their site and user identity from
 * the shared LRPara values.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Media;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObviNor.Common;

namespace ObdaNor
{
	internal partial class FrmJSAPI_Info
	{
		/// <summary>
		/// Returns the archive for one visitor, or an empty string on any failure. On success the
		/// reply's "info" goes through LRPoint.DeString with SITEID as its second argument. Each
		/// failure path is logged, not thrown, so callers only need to check for empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string HttpGetVisitorArchives(object visitor_id)
		{
			var result = string.Empty;
			var text = string.Empty;
			try
			{
				var jobject = new JObject();
				jobject.Add("act", "get");
				var jobject2 = new JObject();
				jobject2.Add("userid", LRPara.USERID);
				jobject2.Add("sn", LRPara.SN);
				jobject2.Add("siteid", LRPara.SITEID);
				jobject2.Add("id", new JValue(visitor_id));
				jobject2.Add("apptype", "6");
				jobject.Add("info", LRPoint.EnString(jobject2.ToString(Formatting.None), "get"));
				var text2 = HttpUtil.SendHttpPost(LRPara.SwtArchivesServerurl + "api/swtapi.ashx", jobject.ToString(Formatting.None));
				var flag = string.IsNullOrEmpty(text2);
				var flag2 = !flag;
				if (flag2)
				{
					var jobject3 = (JObject)JsonConvert.DeserializeObject(text2);
					var flag3 = jobject3 != null && jobject3.ContainsKey("resultcode");
					if (flag3)
					{
						// The token is compared through ToString, so a numeric 0 and a string "0"
						// both pass.
						var flag4 = jobject3["resultcode"].ToString() == "0";
						if (flag4)
						{
							result = LRPoint.DeString(jobject3["info"].ToString(), LRPara.SITEID);
						}
						else
						{
							text = "resultcode";
						}
					}
					else
					{
						text = "joResult is null";
					}
				}
				else
				{
					text = "http result is null";
				}
				// text is set only on a failure branch, so nothing is logged on success.
				var flag5 = !string.IsNullOrEmpty(text);
				if (flag5)
				{
					MyDebug.debug("HttpGetVisitorArchives:" + text);
				}
			}
			catch (Exception e)
			{
				MyDebug.debug("HttpGetVisitorArchives:", e);
			}
			return result;
		}

		/// <summary>
		/// Parses args[1] into an UpdateVisitorArchivesRequest and sends it, trying at most twice.
		/// A parse error ends in the catch and leaves success false, yet the callback envelope is
		/// still returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string UpdateVisitorArchives(List<string> args)
		{
			var jobject = new JObject();
			var jobject2 = new JObject();
			var success = false;
			try
			{
				var jobject3 = JObject.Parse(args[1]);
				var updateVisitorArchivesRequest2 = JsonConvert.DeserializeObject<UpdateVisitorArchivesRequest>(jobject3.ToString());
				// HttpUpdateVisitorArchives catches its own exceptions and returns false, so a
				// thrown error on the first call also leads to the single retry.
				var flag = HttpUpdateVisitorArchives(updateVisitorArchivesRequest2);
				var flag2 = !flag;
				if (flag2)
				{
					flag = HttpUpdateVisitorArchives(updateVisitorArchivesRequest2);
				}
				success = flag;
			}
			catch (Exception ex)
			{
				MyDebug.debug("FrmJSAPI_Info_SetInFoByCid" + ex.ToString());
			}
			jobject2.Add("success", success);
			jobject.Add("action", "UpdateVisitorArchivesCallBack");
			jobject.Add("text", jobject2.ToString(Formatting.None, new JsonConverter[0]));
			return jobject.ToString(Formatting.None, new JsonConverter[0]);
		}

		/// <summary>
		/// getModel must be an UpdateVisitorArchivesRequest. Any other type makes the cast throw,
		/// which is caught, so the method returns false. Some request fields go out under different
		/// keys: tag is sent as "tags" and address as "adress".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool HttpUpdateVisitorArchives(object getModel)
		{
			var success = false;
			var text = string.Empty;
			try
			{
				var jobject = new JObject();
				var jobject2 = new JObject();
				jobject.Add("act", "update");
				jobject2.Add("apptype", "6");
				jobject2.Add("userid", LRPara.USERID);
				jobject2.Add("sn", LRPara.SN);
				jobject2.Add("siteid", LRPara.SITEID);
				UpdateVisitorArchivesRequest updateVisitorArchivesRequest = (UpdateVisitorArchivesRequest)getModel;
				jobject2.Add("id", updateVisitorArchivesRequest.id);
				jobject2.Add("name", updateVisitorArchivesRequest.name);
				jobject2.Add("mobile", updateVisitorArchivesRequest.mobile);
				jobject2.Add("wxcode", updateVisitorArchivesRequest.wxcode);
				jobject2.Add("guishuoperator", updateVisitorArchivesRequest.guishuoperator);
				jobject2.Add("remark", updateVisitorArchivesRequest.remark);
				jobject2.Add("qq", updateVisitorArchivesRequest.qq);
				jobject2.Add("email", updateVisitorArchivesRequest.email);
				jobject2.Add("tags", updateVisitorArchivesRequest.tag);
				jobject2.Add("age", updateVisitorArchivesRequest.age);
				jobject2.Add("adress", updateVisitorArchivesRequest.address);
				jobject2.Add("sex", updateVisitorArchivesRequest.sex);
				jobject2.Add("visitortype", updateVisitorArchivesRequest.visitortype);
				// The current USERID is sent both as the owner ("userid") and as the editor
				// ("updateoperator").
				jobject2.Add("updateoperator", LRPara.USERID);
				jobject.Add("info", LRPoint.EnString(jobject2.ToString(Formatting.None), "update"));
				var text2 = HttpUtil.SendHttpPost(LRPara.SwtArchivesServerurl + "api/swtapi.ashx", jobject.ToString(Formatting.None));
				var flag = string.IsNullOrEmpty(text2);
				var flag2 = !flag;
				if (flag2)
				{
					var jobject3 = (JObject)JsonConvert.DeserializeObject(text2);
					var flag3 = jobject3 != null && jobject3.ContainsKey("resultcode");
					if (flag3)
					{
						var flag4 = jobject3["resultcode"].ToString() == "0";
						if (flag4)
						{
							success = true;
						}
						else
						{
							text = "resultcode";
						}
					}
					else
					{
						text = "joResult is null";
					}
				}
				else
				{
					text = "http result is null";
				}
				var flag5 = !string.IsNullOrEmpty(text);
				if (flag5)
				{
					MyDebug.debug("HttpGetVisitorArchives:" + text);
				}
			}
			catch (Exception ex)
			{
				text = ex.ToString();
				MyDebug.debug("HttpUpdateVisitorArchives:", ex);
			}
			return success;
		}

		/// <summary>
		/// Reads title, content, cid and huifangcount from args[1] and posts a return-visit push
		/// for the site. If the server reports success, the local tb_clients row for that cid is
		/// updated with the mark1 and huifangcount the server returns. A missing key in args[1]
		/// throws into the outer catch, so huifang and message stay empty.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string AddReturnVisitSyn(List<string> args)
		{
			var jobject = new JObject();
			var jobject2 = new JObject();
			var empty = string.Empty;
			var empty2 = string.Empty;
			try
			{
				var jobject3 = JObject.Parse(args[1]);
				var text = jobject3["title"].ToString();
				var text2 = jobject3["content"].ToString();
				var text3 = jobject3["cid"].ToString();
				var text4 = jobject3["mark1"].ToString();
				var maxticks = (Convert.ToInt32(jobject3["huifangcount"].ToString()) + 1).ToString();
				// Ticks count 100-nanosecond intervals and are sent as a decimal string in the
				// "maxticks" field.
				var ticks = DateTime.Now.Ticks.ToString();
				var jobject4 = new JObject();
				jobject4.Add("siteid", LRPara.SITEID);
				jobject4.Add("title", text);
				jobject4.Add("content", text2);
				jobject4.Add("cid", text3);
				jobject4.Add("maxticks", ticks);
				jobject4.Add("username", LRPara.USERID);
				var text5 = LRPara.ServerUrl("https://miniapp.service.example/api/AppletService.ashx?action=pushservice");
				var text6 = HttpUtil.SendHttpPost(text5, jobject4.ToString());
				// An empty reply sets the timeout message. The following parse then throws into
				// the outer catch, so that text is what goes back as "message".
				var flag = text6.Length == 0;
				if (flag)
				{
					empty = "添加回访超时";
				}
				jobject2 = JObject.Parse(text6);
				var flag2 = Convert.ToBoolean(jobject2["success"]);
				if (flag2)
				{
					// The local database update has its own try, so a SQLite error does not stop
					// the server's message from reaching the reply.
					try
					{
						empty2 = jobject2["huifangon"].ToString();
						var dataPath = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "tb_clients.config");
						var sqliteConnection = new SQLiteConnection("data source=" + dataPath);
						sqliteConnection.Open();
						var sqliteCommand = new SQLiteCommand(sqliteConnection);
						// The query is parameterized. Zero affected rows means no client has this
						// cid, which is logged and not treated as an error.
						sqliteCommand.CommandText = "update tb_clients set mark1=@mark1,huifangcount=@huifangcount where cid=@cid";
						sqliteCommand.Parameters.AddWithValue("@mark1", jobject2["mark1"].ToString());
						sqliteCommand.Parameters.AddWithValue("@huifangcount", jobject2["huifangcount"].ToString());
						sqliteCommand.Parameters.AddWithValue("@cid", text3);
						var num = sqliteCommand.ExecuteNonQuery();
						var flag3 = num <= 0;
						if (flag3)
						{
							MyDebug.debug("更新tb_clients表mark1字段失败（function：AddReturnVisit）");
						}
						sqliteConnection.Close();
					}
					catch (Exception arg)
					{
						MyDebug.debug("更新本地tb_clients表异常（function：AddReturnVisit）：" + arg);
					}
					// On success, "message" carries whatever the server put in "error".
					empty = jobject2["error"].ToString();
				}
				else
				{
					empty = "回访失败：" + jobject2["error"].ToString();
					MyDebug.debug("回访失败：" + jobject2["error"].ToString());
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug("FrmJSAPI_Info_AddReturnVisitSyn" + ex.ToString());
			}
			// jobject2 is the server's parsed reply when parsing succeeded, so these keys are
			// added alongside the server's own fields.
			jobject2.Add("huifang", empty2);
			jobject2.Add("message", empty);
			jobject.Add("action", "AddReturnVisitSynCallBack");
			jobject.Add("text", jobject2.ToString(Formatting.None, new JsonConverter[0]));
			return jobject.ToString(Formatting.None, new JsonConverter[0]);
		}

		/// <summary>
		/// Downloads the audio file named in args[1] into StartupPath\Audio\&lt;USERID&gt; and
		/// plays it. "success" is added only if the download and playback finish without throwing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string DownLoadVoiceSyn(List<string> args)
		{
			var jobject = new JObject();
			var jobject2 = new JObject();
			var empty = string.Empty;
			try
			{
				var text3 = System.Web.HttpUtility.UrlDecode(args[1].ToString()).Replace("\\", "/");
				// Takes the text after the last '/'. For example, "a/b/c.wav" gives "c.wav". With
				// no slash, LastIndexOf returns -1, so the whole string is kept.
				var text = text3.Substring(text3.LastIndexOf("/") + 1, text3.Length - text3.LastIndexOf("/") - 1);
				var text4 = System.Windows.Forms.Application.StartupPath + "\\Audio\\" + LRPara.USERID;
				var text2 = text4 + "\\" + text;
				var flag2 = !Directory.Exists(text4);
				if (flag2)
				{
					Directory.CreateDirectory(text4);
				}
				HttpDownloadFile(text3, text2);
				SoundPlayer player2 = new SoundPlayer();
				player2.SoundLocation = text2;
				// PlaySync blocks the calling thread until playback ends, so the callback is
				// returned only after the sound has finished.
				player2.PlaySync();
				jobject2.Add("success", true);
			}
			catch (Exception arg)
			{
				MyDebug.debug("FrmJSAPI_Info_DownLoadVoiceSyn" + arg);
			}
			jobject2.Add("message", empty);
			jobject.Add("action", "DownLoadVoiceSynCallBack");
			jobject.Add("text", jobject2.ToString(Formatting.None, new JsonConverter[0]));
			return jobject.ToString(Formatting.None, new JsonConverter[0]);
		}

		/// <summary>
		/// Makes two posts, one for the user's card ("personal") and one for a fixed list of site
		/// parameter keys ("enterprise"). A request whose response is empty leaves an empty object
		/// under its key.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetCompanyInfo(List<string> args)
		{
			var jobject = new JObject();
			var flag = false;
			var flag2 = false;
			var flag3 = false;
			var jobject2 = new JObject();
			try
			{
				var jobject3 = new JObject();
				jobject3.Add("siteid", LRPara.SITEID);
				jobject3.Add("userid", LRPara.USERID);
				var url = LRPara.ServerUrl("https://miniapp.service.example/api/MnSettings.ashx?action=getcard");
				var text = HttpUtil.SendHttpPost(url, jobject3.ToString());
				var jobject4 = new JObject();
				var flag4 = text != "";
				if (flag4)
				{
					jobject4 = JObject.Parse(text);
					flag2 = true;
				}
				var keys = new string[]
				{
					"applettopinfo",
					"banner",
					"companyprofile",
					"addinwechat",
					"telplay",
					"getinformation",
					"title",
					"keywords",
					"description",
					"releasedate",
					"articletitle",
					"image",
					"keyword",
					"addinwechattips",
					"floatinfo",
					"locationkeyword",
					"isshowlocation"
				};
				var modParameter = new ModParameter();
				modParameter.keys = keys;
				modParameter.siteid = LRPara.SITEID;
				var json = JsonConvert.SerializeObject(modParameter);
				var url2 = LRPara.ServerUrl("https://miniapp.service.example/api/MnSettings.ashx?action=getpara");
				var text2 = HttpUtil.SendHttpPost(url2, json);
				var jobject5 = new JObject();
				var flag5 = text2 != "";
				if (flag5)
				{
					jobject5 = JObject.Parse(text2);
					flag3 = true;
				}
				// Both responses must be non-empty. For example, a card reply with text and an
				// empty parameter reply give success false and "enterprise": {}.
				var flag6 = flag2 && flag3;
				if (flag6)
				{
					flag = true;
				}
				jobject2.Add("personal", jobject4);
				jobject2.Add("enterprise", jobject5);
				jobject2.Add("success", flag);
			}
			catch (Exception arg)
			{
				MyDebug.debug("FrmJSAPI_Info_GetCompanyInfo" + arg);
			}
			// If an exception occurs before the keys are added, "text" is an empty object.
			jobject.Add("action", "GetCompanyInfoCallBack");
			jobject.Add("text", jobject2.ToString(Formatting.None, new JsonConverter[0]));
			return jobject.ToString(Formatting.None, new JsonConverter[0]);
		}
	}
}
