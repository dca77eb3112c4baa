/*
 * Builds a JSON message from an action, text and callback name, URL-encodes it, passes it through
 * LRPoint.EnString and sends it to another window with SendMessage. The target and source window
 * handles both arrive as decimal strings. Any parse or send failure is caught and only logged.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Web;
using Newtonsoft.Json;
using ObviNor.Common;

namespace ObdaNor
{
	public class AppSendParaUtil
	{
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]public static void SendToLRAppPara(string RecvWindowID,string action,string text,string callbackfunction=""){
			//调用客户端支持插件,接收消息
			try {
				int jdInt32;
				// A non-numeric or out-of-range ID makes int.Parse throw, so the catch below logs
				// the error and nothing is sent.
				jdInt32=int.Parse(RecvWindowID);
				IntPtr ptrUrl = (System.IntPtr)jdInt32;  //目标窗口句柄
				// This handle fills sendid and is also passed as the message's wParam.
				IntPtr m_OurHandle=(System.IntPtr)int.Parse(SystemPara.CurrentAppid);// 源窗口的指针
				
				JObject subJsonPara=new JObject();//json数据定义
				subJsonPara["action"]=action;////wxgl,cpgl,crjh,user,    callback/module
				subJsonPara["text"]=text;
				
				JObject jsonDataPara=new JObject();//json数据定义
				jsonDataPara.Add("msgtype",Application.ProductName);
				jsonDataPara.Add("msgtext",subJsonPara);
				jsonDataPara.Add("sendid",m_OurHandle.ToString());
				jsonDataPara.Add("callbackfunction",callbackfunction);//当为module时,表示需要打开的模块,
				// formid is this process's main window handle, distinct from sendid.
				jsonDataPara.Add("formid",(int)Process.GetCurrentProcess().MainWindowHandle);
				MyDebug.debug("AppSendParaUtil SendToLRAppPara"+ jsonDataPara.ToString(Formatting.None));
				string  strQueryPara=jsonDataPara.ToString(Formatting.None);
				strQueryPara=HttpUtility.UrlEncode(strQueryPara);
				ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
				// cbData is the UTF-16 byte count of the URL-encoded text, so 10 characters give
				// 20.
				cds.cbData = System.Text.Encoding.Unicode.GetBytes(strQueryPara).Length;
				cds.lpData = LRPoint.EnString(strQueryPara,"PLACEHOLDER_KEY",EnumLrPointKey.OldSwtKey); 
				ImportFromDLL.SendMessage(ptrUrl, 74, m_OurHandle, ref cds);// WM_COPYDATA
			} catch (Exception ex) {
				MyDebug.debug("AppSendParaUtil SendToLRAppPara Error:"+ ex.Message);
			}
		}
		
	}
}
