/*
 * Fetches per-issue records from the configured host and turns them into items stored on a shared
 * sync entry. Each method first finds that entry by site id and user id in the shared task list.
 * It then POSTs the site id, encrypted, and parses the reply's "list" array. Only entries in each
 * record's nested "01" array become items. The two Temp methods clear their target list before
 * refilling it and report success. getXiaoHSLuoDi takes its keys from a JSON argument and appends
 * to QList without clearing it first.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
	public partial class DaoXiaoHS
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool getXiaoHSLiuZiTemp(string siteid, string userid)
		{
			bool result;
			try
			{
				// A null result means no sync entry exists for this pair, so the method returns
				// false without making a request.
				ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
				if (modSwtPoolSyncItem == null)
				{
					result = false;
				}
				else
				{
					JObject jobject = new JObject();
					// Only the encrypted site id is sent; the user id is used just for the local
					// lookup.
					jobject["code"] = Common.SwtHost.LREncrypt.Encrypt(siteid, SystemPara.EncryptKey);
					string text = SystemPara.SWT_XiaoHS_HOST;
					string loadContext = Http.HttpUtil.SendHttpPost(text, jobject.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]), new CookieContainer(), 10000);

					// An empty reply is thrown so that the outer catch logs it and returns false.
					// At that point LiuZiList has not been cleared, so its earlier contents
					// survive.
					if (string.IsNullOrEmpty(loadContext))
					{
						throw new Exception("下载返回空值");
					}
					JObject @object = BelnoRix.ToJObject(loadContext);
					// The list is cleared only after a non-empty reply arrives. If parsing fails
					// later, the list is left partly filled.
					modSwtPoolSyncItem.LiuZiList.Clear();
					for (int i = 0; i < @object["list"].Count(); i++)
					{
						// Records without a ball_color key add nothing.
						if (@object["list"][i]["ball_color"] != null)
						{
							// The record's nested "list" is turned back into a string and parsed
							// again as its own object.
							JObject object2 = BelnoRix.ToJObject(@object["list"][i]["list"].ToString());
							try
							{
								// Only the "01" key is read. If it is missing or malformed, the
								// inner catch logs the error and this record adds nothing more,
								// but later records are still processed.
								JToken[] array = object2["01"].ToArray<JToken>();
								int num = 0;
								while (num < array.Length)
								{
									// A non-object entry makes this cast throw. Items already
									// added from this record stay in the list.
									JObject jobject2 = (JObject)array[num];
									ModXiaoHSLiuZiItem modXiaoHSLiuZiItem = new ModXiaoHSLiuZiItem();
									modXiaoHSLiuZiItem.siteid = siteid;
									// Every item from one record shares that record's "expect"
									// value as its issue.
									modXiaoHSLiuZiItem.issue = @object["list"][i]["expect"].ToString();
									modXiaoHSLiuZiItem.bs = jobject2["Times"].ToString();
									modXiaoHSLiuZiItem.hit = jobject2["is_hit"].ToString();
									modXiaoHSLiuZiItem.target = jobject2["target"].ToString();
									modSwtPoolSyncItem.LiuZiList.Add(modXiaoHSLiuZiItem);
									num++;
								}
							}
							catch (Exception ex)
							{
								ErrorLog.AddErrorLog(ex, "SWT_XiaoHS_HOST.Temp.getXiaoHSLiuZiTemp");
							}
						}
					}
					// The result is true even when some records failed inside the inner catch.
					result = true;
				}
			}
			catch (Exception ex2)
			{
				ErrorLog.AddErrorLog(ex2, "SWT_XiaoHS_HOST.Temp.getXiaoHSLiuZi");
				result = false;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void getXiaoHSLuoDi(object obj)
		{
			try
			{
				// A null parse result ends the call quietly, with no log entry.
				JObject jobject = ((string)obj.ToString()).ToJObject(false);
				if (jobject == null)
				{
					return;
				}
				// If "code" or "userid" is missing, this line throws and the outer catch logs it.
				string text = jobject["code"].ToString();
				string text2 = jobject["userid"].ToString();
				// The "code" field plays the role that siteid plays in the Temp methods.
				ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(text, text2);
				if (modSwtPoolSyncItem == null)
				{
					return;
				}
				JObject jobject2 = new JObject();
				jobject2["code"] = Common.SwtHost.LREncrypt.Encrypt(text, SystemPara.EncryptKey);
				string text3 = SystemPara.SWT_XiaoHS_HOST;
				string loadContext = Http.HttpUtil.SendHttpPost(text3, jobject2.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]), new CookieContainer(), 10000);

				if (string.IsNullOrEmpty(loadContext))
				{
					throw new Exception("下载返回空值");
				}
				JObject @object = BelnoRix.ToJObject(loadContext);
				// QList is not cleared here, so items from each call are added after whatever is
				// already there.
				for (int i = 0; i < @object["list"].Count(); i++)
				{
					if (@object["list"][i]["ball_color"] != null)
					{
						JObject object2 = BelnoRix.ToJObject(@object["list"][i]["list"].ToString());
						try
						{
							JToken[] array = object2["01"].ToArray<JToken>();
							for (int j = 0; j < array.Length; j++)
							{
								JObject jobject3 = (JObject)array[j];
								ModXiaoHSLuoDiItem modXiaoHSLuoDiItem = new ModXiaoHSLuoDiItem();
								modXiaoHSLuoDiItem.siteid = text;
								modXiaoHSLuoDiItem.issue = @object["list"][i]["expect"].ToString();
								modXiaoHSLuoDiItem.cn = jobject3["color_name"].ToString();
								modXiaoHSLuoDiItem.name = jobject3["pea_id"].ToString();
								modXiaoHSLuoDiItem.ci = jobject3["color_id"].ToString();
								modXiaoHSLuoDiItem.hit = jobject3["is_hit"].ToString();
								modXiaoHSLuoDiItem.num = jobject3["pea_num"].ToString();
								modSwtPoolSyncItem.QList.Add(modXiaoHSLuoDiItem);
							}
						}
						catch (Exception ex)
						{
							// The inner and outer catches use the same log tag, so only the
							// exception itself tells which level failed.
							ErrorLog.AddErrorLog(ex, "SWT_XiaoHS_HOST.Temp.getXiaoHSLuoDi");
						}
					}
				}
			}
			catch (Exception ex2)
			{
				ErrorLog.AddErrorLog(ex2, "SWT_XiaoHS_HOST.Temp.getXiaoHSLuoDi");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool getXiaoHSLuoDiTemp(string siteid, string userid)
		{
			bool result;
			try
			{
				ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
				if (modSwtPoolSyncItem == null)
				{
					result = false;
				}
				else
				{
					JObject jobject = new JObject();
					jobject["code"] = Common.SwtHost.LREncrypt.Encrypt(siteid, SystemPara.EncryptKey);
					string text = SystemPara.SWT_XiaoHS_HOST;
					string loadContext = Http.HttpUtil.SendHttpPost(text, jobject.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]), new CookieContainer(), 10000);

					if (string.IsNullOrEmpty(loadContext))
					{
						throw new Exception("下载返回空值");
					}
					JObject @object = BelnoRix.ToJObject(loadContext);
					// Unlike getXiaoHSLuoDi, this replaces QList's contents. The clear happens
					// only after a non-empty reply.
					modSwtPoolSyncItem.QList.Clear();
					for (int i = 0; i < @object["list"].Count(); i++)
					{
						if (@object["list"][i]["ball_color"] != null)
						{
							JObject object2 = BelnoRix.ToJObject(@object["list"][i]["list"].ToString());
							try
							{
								JToken[] array = object2["01"].ToArray<JToken>();
								for (int j = 0; j < array.Length; j++)
								{
									JObject jobject2 = (JObject)array[j];
									ModXiaoHSLuoDiItem modXiaoHSLuoDiItem = new ModXiaoHSLuoDiItem();
									modXiaoHSLuoDiItem.siteid = siteid;
									modXiaoHSLuoDiItem.issue = @object["list"][i]["expect"].ToString();
									modXiaoHSLuoDiItem.cn = jobject2["color_name"].ToString();
									modXiaoHSLuoDiItem.name = jobject2["pea_id"].ToString();
									modXiaoHSLuoDiItem.ci = jobject2["color_id"].ToString();
									modXiaoHSLuoDiItem.hit = jobject2["is_hit"].ToString();
									modXiaoHSLuoDiItem.num = jobject2["pea_num"].ToString();
									modSwtPoolSyncItem.QList.Add(modXiaoHSLuoDiItem);
								}
							}
							catch (Exception ex)
							{
								ErrorLog.AddErrorLog(ex, "SWT_XiaoHS_HOST.Temp.getXiaoHSLuoDi");
							}
						}
					}
					// True means the request and outer parse succeeded. Individual records may
					// still have been skipped or cut short.
					result = true;
				}
			}
			catch (Exception ex2)
			{
				ErrorLog.AddErrorLog(ex2, "SWT_XiaoHS_HOST.Temp.getXiaoHSLuoDiTemp");
				result = false;
			}
			return result;
		}
	}
}
