/*
 * Bridge methods that answer script calls with JSON objects. GetProfileInfo, GetChatKindInfoNew
 * and GetChatKindInfo each return a "state"/"data" object in which "data" is a JSON string, with a
 * fallback of total and results when there is nothing or an error. UpdateVisitorArchives builds a
 * visitor record from the caller's "requestjsondata" and the PublicData session values, posts it,
 * and wraps the raw reply through Result. CreateQuickTalkFile writes a DataTable to a text file,
 * one line per row.
 */
using HistoryRecord.Common.Http;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using ZenteTo.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenteTo
{
	internal partial class FrmJavaScriptAPI
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateQuickTalkFile(string filepath, DataTable dt)
		{
			try
			{
				// The file is deleted first so that the writer always starts from an empty file.
				if (File.Exists(filepath))
				{
					File.Delete(filepath);
				}
				StreamWriter streamWriter = new StreamWriter(filepath);
				char value = ' ';
				foreach (DataRow dataRow in dt.Rows)
				{
					string text = $"{dataRow[0]}";
					// Columns after the first are joined with a single space: a row of "a", "b",
					// "c" becomes the line "a b c". Null cells give empty text, so a row of "a",
					// null, "c" becomes "a  c".
					for (int num = 1; num < dt.Columns.Count; num++)
					{
						text = text + value + $"{dataRow[num]}";
					}
					streamWriter.WriteLine(text);
				}
				streamWriter.Flush();
				streamWriter.Close();
			}
			catch (Exception ex)
			{
				// Any failure, including a path that cannot be written, is logged and not
				// rethrown, so the caller cannot tell whether the file was written.
				Loger.ErrLog("FrmJavaScriptAPI.CreateQuickTalkFile异常", ex.ToString());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetProfileInfo(List<string> args)
		{
			JObject jObject = new JObject();
			try
			{
				// args[1] must hold a JSON object. If it is missing or cannot be parsed, the catch
				// runs before "state" is set, so the reply then has only "data".
				JObject jObject2 = JObject.Parse(args[1]);
				jObject["state"] = (JToken)"success";
				string text = GetLocalData.GetProfileInfo(jObject2);
				if (!string.IsNullOrEmpty(text))
				{
					jObject["data"] = (JToken)text;
				}
				else
				{
					JObject jObject3 = new JObject();
					jObject3["total"] = (JToken)"0";
					jObject3["results"] = (JToken)"[]";
					// "results" holds the text "[]", not an empty array. ToString() indents its
					// output, and on a platform whose newline is \r\n, Replace removes those
					// breaks but leaves the indent spaces.
					jObject["data"] = (JToken)((object)jObject3).ToString().Replace("\r\n", "");
				}
			}
			catch (Exception ex)
			{
				JObject jObject4 = new JObject();
				jObject4["total"] = (JToken)"0";
				// The error text goes back to the script inside "results".
				jObject4["results"] = (JToken)("err:" + ex.Message);
				jObject["data"] = (JToken)((object)jObject4).ToString().Replace("\r\n", "");
				Loger.ErrLog("FrmJavaScriptAPI.GetProfileInfo异常", ex.ToString());
			}
			return jObject;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetChatKindInfoNew(List<string> keys)
		{
			JObject jObject = new JObject();
			try
			{
				jObject["state"] = (JToken)"success";
				string text = GetLocalData.GetChatKind();
				if (!string.IsNullOrEmpty(text))
				{
					jObject["data"] = (JToken)text;
				}
				else
				{
					JObject jObject2 = new JObject();
					jObject2["total"] = (JToken)"0";
					jObject2["results"] = (JToken)"[]";
					jObject["data"] = (JToken)((object)jObject2).ToString().Replace("\r\n", "");
				}
			}
			catch (Exception ex)
			{
				JObject jObject3 = new JObject();
				jObject3["total"] = (JToken)"0";
				jObject3["results"] = (JToken)"err";
				jObject["data"] = (JToken)((object)jObject3).ToString().Replace("\r\n", "");
				Loger.ErrLog("FrmJavaScriptAPI.GetChatKind异常", ex.Message);
			}
			return jObject;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetChatKindInfo(List<string> args)
		{
			JObject jObject = new JObject();
			JObject jObject2 = new JObject();
			// "state" is set before the try block, so it reads "success" even when the catch runs.
			jObject["state"] = (JToken)"success";
			try
			{
				// Here "total" is the number 0, while the other methods send the text "0".
				jObject2["total"] = (JToken)0;
				jObject2["results"] = (JToken)PublicData.Chatkind;
				jObject["data"] = (JToken)((object)jObject2).ToString().Replace("\r\n", "");
			}
			catch (Exception ex)
			{
				JObject jObject3 = new JObject();
				jObject3["total"] = (JToken)0;
				jObject3["results"] = (JToken)("err:" + ex.Message);
				jObject["data"] = (JToken)((object)jObject3).ToString().Replace("\r\n", "");
				Loger.ErrLog("FrmJavaScriptAPI.GetChatKindInfo异常", ex.ToString());
			}
			return jObject;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public JObject UpdateVisitorArchives(JObject objArgs)
		{
			string text = "";
			try
			{
				JObject jObject = new JObject();
				string pwd = "ARCHIVES_SERVER_KEY";
				int accessType = 2;
				string lrId = PublicData.LrID;
				string loginName = PublicData.LoginName;
				string sn = PublicData.SN;
				jObject["pwd"] = (JToken)pwd;
				JObject visitor = new JObject();
				visitor["username"] = (JToken)loginName;
				visitor["sn"] = (JToken)sn;
				visitor["lrid"] = (JToken)lrId;
				// If "requestjsondata" is absent, indexing it throws, the catch runs, and the
				// method returns an empty "data".
				visitor["uid"] = (JToken)Convert.ToString(objArgs["requestjsondata"]["uid"]);
				visitor["visitor"] = (JToken)Convert.ToString(objArgs["requestjsondata"]["value"]);
				visitor["accesstype"] = (JToken)accessType;
				visitor["recfrom"] = (JToken)Convert.ToString(objArgs["requestjsondata"]["recfrom"]);
				visitor["city"] = (JToken)Convert.ToString(objArgs["requestjsondata"]["city"]);
				visitor["usercode"] = (JToken)Convert.ToString(objArgs["requestjsondata"]["usercode"]);
				visitor["userid"] = (JToken)Convert.ToString(objArgs["requestjsondata"]["userid"]);
				visitor["name"] = (JToken)loginName;
				visitor["pickup_point"] = (JToken)Convert.ToString(objArgs["requestjsondata"]["pickup_point"]);
				jObject["json"] = (JToken)LrPoint.EnString(visitor.ToString(Formatting.None), pwd, EnumLrPointKey.ArchivesServer);
				// The post is given 10000, passed as the last argument to SendHttpPost.
				text = ObviNor.Common.HttpUtil.SendHttpPost(PublicData.SwtArchivesHost + "/ManageServer/GetVisitorInformations", jObject.ToString(Formatting.None), 10000);
				// A reply that is not a JSON object makes the cast throw. Because text is already
				// set by then, the raw reply is still returned.
				JObject obj = (JObject)JsonConvert.DeserializeObject(text);
				if (obj != null && obj.Property("status") != null)
				{
					// The "status" value is compared in its string form with "true". Replies that
					// lack "status" are logged too, under a different message.
					if (Convert.ToString(obj["status"]) != "true")
					{
						Loger.Debug("上传客户返回:" + lrId + "," + Convert.ToString(objArgs["username"]) + "," + text, "");
					}
				}
				else
				{
					Loger.Debug("保存档案返回:" + lrId + "," + Convert.ToString(objArgs["username"]) + "," + text, "");
				}
			}
			catch (Exception ex)
			{
				Loger.ErrLog(ex, "转接客户上传档案异常\r\n", "");
			}
			// Whether the call succeeded or failed, the caller always gets an object with "method"
			// and "data", where "data" is the raw reply, or empty if the post never finished.
			return Result("UpdateVisitorArchives", text);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private JObject Result(string method, string data)
		{
			JObject jObject = new JObject();
			jObject["method"] = (JToken)method;
			jObject["data"] = (JToken)data;
			return jObject;
		}
	}
}
