/*
 * Asks a remote authorization service whether the configured site has the robot entry with key
 * 10009 open and unexpired. It returns the result as a JSON string with success, bisopen and error
 * fields. The request's cid is the upper-cased site id, and its info holds that key sent through
 * LrPoint.EnString.
 */
extern alias ObviNorExe;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using TalleRel.Common;
using TalleRel.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
namespace TalleRel.Dal
{ 
	public class DaoRobot
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetRobotAuth()
		{
			JObject jObject = new JObject();
			bool value = false;
			string text = "";
			bool isOpen = false;
			try
			{
				string siteId = SystemPara.Siteid.ToUpper();
				JObject jObject2 = new JObject();
				jObject2.Add("cid", siteId);
				JObject jObject3 = new JObject();
				jObject3.Add("akey", "10009");
				jObject2.Add("info", LrPoint.EnString(jObject3.ToString(Formatting.None, new JsonConverter[0]), siteId, "YOUR_INFO_KEY", false));
				string text2 = "";
				HttpWebRequest httpWebRequest = null;
				HttpWebResponse httpWebResponse = null;
				// Any network or read failure is swallowed here, leaving text2 empty so the
				// timeout message below is reported.
				try
				{
					httpWebRequest = (HttpWebRequest)WebRequest.Create(SystemPara.ServerUrl("http://auth.vendor.example/api/open.ashx?action=getpc"));
					httpWebRequest.Method = "POST";
					httpWebRequest.ContentType = "application/json";
					byte[] bytes = Encoding.UTF8.GetBytes(jObject2.ToString(Formatting.None, new JsonConverter[0]));
					httpWebRequest.ContentLength = (long)bytes.Length;
					httpWebRequest.Timeout = 10000;
					httpWebRequest.Proxy = null;
					Stream requestStream = httpWebRequest.GetRequestStream();
					requestStream.Write(bytes, 0, bytes.Length);
					requestStream.Close();
					httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
					StreamReader streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
					text2 = streamReader.ReadToEnd();
					streamReader.Close();
				}
				catch
				{
				}
				finally
				{
					// The request and response are released even when the exchange threw.
					if (httpWebRequest != null)
						httpWebRequest.Abort();
					if (httpWebResponse != null)
						httpWebResponse.Close();
				}
				if (text2.Length > 0)
				{
					JObject jObject4 = JObject.Parse(text2);
					// When the service reports failure, success stays false and error stays empty.
					if (bool.Parse(jObject4["success"].ToString()))
					{
						string text3 = jObject4["list"].ToString();
						JArray jArray = JArray.Parse(text3);
						try
						{
							if (jArray.Count == 0)
							{
								text = "未开通机器人权限，请联系客服人员";
							}
							else
							{
								// Once an entry matches, isOpen is never reset. Every non-matching
								// entry still overwrites text, so a list of [open 10009, expired
								// other key] yields bisopen true alongside an error message.
								for (int num = 0; num < jArray.Count; num++)
								{
									if (jArray[num]["akey"].ToString() == "10009"
										&& jArray[num]["isopen"].ToString() == "1"
										&& DateTime.Now < DateTime.Parse(jArray[num]["maxtime"].ToString().Replace("T", " ")))
									{
										isOpen = true;
									}
									else
									{
										text = "未开通或已过期，请联系客服人员！";
									}
								}
							}
						}
						catch (Exception ex)
						{
							MyDebug.debug("GetRobotAuth Error:" + ex.ToString());
						}
						// This is reached even if the loop threw, so success only means the
						// service answered with success true.
						value = true;
					}
				}
				else
				{
					text = "操作超时，请检查网络！";
				}
			}
			catch (Exception ex2)
			{
				MyDebug.debug("GetRobotAuth Error1:" + ex2.ToString());
			}
			jObject.Add("success", value);
			jObject.Add("bisopen", isOpen);
			jObject.Add("error", text);
			return jObject.ToString();
		}
	}
}
