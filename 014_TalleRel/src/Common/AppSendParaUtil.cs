/*
 * Builds JSON messages that describe this application and an action, and pushes them to another
 * process. The first overload wraps them in a ProcessMessage handed to SendProcessMessage.Send.
 * The second packs URL-encoded JSON into a COPYDATASTRUCT and calls SendMessage on a
 * caller-supplied window handle. Both overloads only log exceptions through MyDebug, so callers
 * get no failure signal.
 */
extern alias ObviNorExe;
using ImportFromDLL = ObviNorExe::ObviNor.Common.ImportFromDLL;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using System;
using IxreDor.Common;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;  //导入与系统通讯有关的函数库
using System.Web;
namespace TalleRel.Common
{
	internal class AppSendParaUtil
	{
		public static void SendToLRAppPara(object action)
		{
			try
			{
				//动作JSON
				JObject actionJson = new JObject();
				// The cast requires action to be a string; any other type throws, and the catch
				// below only logs it.
				actionJson["action"] = new JValue((string)action);
				JObject appJson = new JObject();
				appJson.Add("siteid", new JValue(SystemPara.Siteid));
				appJson.Add("userid", new JValue(SystemPara.UserName));
				appJson.Add("apptype", new JValue(5));
				appJson.Add("appname", new JValue("TalleRel"));
				appJson.Add("formid", new JValue(Process.GetCurrentProcess().MainWindowHandle.ToInt32()));
				// The app description is serialized to compact text and stored as a string value,
				// so the receiver gets JSON nested inside a string.
				actionJson["text"] = new JValue(appJson.ToString(Formatting.None, new JsonConverter[0]));
				ProcessMessage processMessage = new ProcessMessage();
				processMessage.msgtype = "TalleRel";
				processMessage.msgtext = JsonConvert.SerializeObject(actionJson);
				processMessage.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
				SendProcessMessage.Send(processMessage);
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex.Message);
			}
		}

		public static void SendToLRAppPara(object RecvWindowID, object action, object text, string callbackfunction = "")
		{
			try
			{
				// RecvWindowID must be a string holding a decimal integer; otherwise parsing
				// throws and nothing is sent.
				IntPtr intPtr = new IntPtr(int.Parse((string)RecvWindowID));
				IntPtr intPtr2 = ImportFromDLL.FindWindow(null, "微客宝");
				// The located window handle is rebuilt from its decimal text and used both as
				// sendid and as the wParam of SendMessage.
				IntPtr intPtr3 = new IntPtr(int.Parse(intPtr2.ToString()));
				//动作JSON
				JObject jObject = new JObject();
				jObject["action"] = new JValue((string)action);
				jObject["text"] = new JValue((string)text);
				JObject jObject2 = new JObject();
				jObject2.Add("msgtype", new JValue("TalleRel"));
				// Unlike the first overload, msgtext here is a nested JSON object rather than a
				// serialized string.
				jObject2.Add("msgtext", jObject);
				jObject2.Add("sendid", new JValue(intPtr3.ToString()));
				jObject2.Add("callbackfunction", new JValue(callbackfunction));
				MyDebug.debug("AppSendParaUtil SendToLRAppPara :" + jObject2.ToString(Formatting.None, new JsonConverter[0]));
				string text2 = HttpUtility.UrlEncode(jObject2.ToString(Formatting.None, new JsonConverter[0]));
				ImportFromDLL.COPYDATASTRUCT val = default(ImportFromDLL.COPYDATASTRUCT);
				// cbData counts the UTF-16 bytes of the URL-encoded text.
				val.cbData = Encoding.Unicode.GetBytes(text2).Length;
				val.lpData = LrPoint.EnString(text2, "EllaTec", false);
				// SendMessage is synchronous and blocks until the target window has handled the
				// message.
				ImportFromDLL.SendMessage(intPtr, 74, intPtr3, ref val);
			}
			catch (Exception ex)
			{
				MyDebug.debug("AppSendParaUtil SendToLRAppPara Error:" + ex.Message);
			}
		}
	}
}
