/*
 * Sends an action and its parameters to another window as JSON. The first overload puts the site
 * ID and login name from PublicData into a ProcessMessage and passes it to SendProcessMessage. The
 * second builds its own JSON, URL-encodes it, runs it through LrPoint.EnString and sends it with
 * SendMessage in a COPYDATASTRUCT to a window whose handle arrives as a decimal string. Both
 * overloads log any exception and never throw.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using IxreDor.Model;
using IxreDor.Dal;
using System.Windows.Forms;
using IxreDor.Common;
using System.Diagnostics;
using System.Web;

namespace IxreDor.Common
{
    class AppSendParaUtil
    {
        public static void SendToLRAppPara(string action )
        {
            //json包括action，para

            try
            {
                JObject jpara = new JObject();
                jpara["action"] = action;



                JObject jparamain = new JObject();
                jparamain.Add("webSiteID", PublicData.Instance.InitData.WebSiteID);
                jparamain.Add("loginName", PublicData.Instance.InitData.LoginName);
                jparamain.Add("ClientType", 4);
                jparamain.Add("ClientVersion", "addsavemsg");
                // para holds the inner object as a compact JSON string, so the outer message
                // carries it as escaped text rather than as a nested object.
                jpara["para"] = jparamain.ToString(Newtonsoft.Json.Formatting.None);



                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "addsavemsg";

                pm.msgtext = Newtonsoft.Json.JsonConvert.SerializeObject(jpara);
                // The current process's main window handle identifies the sender; it is zero when
                // the process has no main window.
                pm.sendid = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToString();

                SendProcessMessage.Send(pm);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("发送启动参数到病人端出错", ex);
            }
        }

        public static void SendToLRAppPara(string RecvWindowID, string action, string text,string callbackfunction="")
        {

            try
            {
                // int.Parse throws on a non-numeric or out-of-range ID; the catch below logs it
                // and nothing is sent.
                IntPtr RecvWindow = (IntPtr)int.Parse(RecvWindowID); 
               
                IntPtr SendWindowHandle = (IntPtr)int.Parse(  System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToString());  //取客户端窗体句柄

                JObject jobp = new JObject();
                jobp["action"] = action;
                jobp["para"] = text;
                JObject job = new JObject();
                job.Add("action","addsavemsg");
                // Unlike the first overload, para here is a nested object, and the whole JSON text
                // is URL-encoded below before it is passed on.
                job.Add("para",jobp);
                job.Add("sendid", SendWindowHandle.ToString());  //本窗体值
                job.Add("CallBackFunction", callbackfunction);
                
                string str =HttpUtility.UrlEncode( job.ToString( Newtonsoft.Json.Formatting.None));

                ImportFromDLL.COPYDATASTRUCT cds;
                cds = new ImportFromDLL.COPYDATASTRUCT();
                // cbData is counted from the UTF-16 bytes of the URL-encoded text.
                cds.cbData = Encoding.Unicode.GetBytes(str).Length;
              cds.lpData =  LrPoint.EnString(str,  "TORDELIO", 0);

                ImportFromDLL.SendMessage(RecvWindow, 0x004A, SendWindowHandle, ref cds);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("发送启动参数到病人端出错", ex);
            }

        }

    }
}
