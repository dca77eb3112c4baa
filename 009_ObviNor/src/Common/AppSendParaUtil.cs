/*
 * Builds JSON commands for the "LR" workstation and passes them to another process. The first
 * overload puts the action and a para string (site id, user name, this process's main window
 * handle) into a ProcessMessage for SendProcessMessage. The second nests action and text in para,
 * URL-encodes the JSON and sends it by WM_COPYDATA to the window whose handle is given. Both catch
 * every exception and only log it, so callers see no failure.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Web;

namespace ObviNor.Common
{
    internal class AppSendParaUtil
    {
        public static void SendToLRAppPara(string action)
        {
            try
            {
                MyDebug.debug("" + (int)Process.GetCurrentProcess().MainWindowHandle);
                JObject pf = new JObject();
                pf["action"] = action;

                JObject jjh = new JObject();

                jjh.Add("siteid", SystemPara.Siteid);
                jjh.Add("username", SystemPara.UserName);
                jjh.Add("clientwinid", (int)Process.GetCurrentProcess().MainWindowHandle);
                jjh.Add("workstation", "LR");

                // para is stored as a serialized JSON string rather than a nested object, so the
                // receiver has to parse it a second time.
                pf["para"] = jjh.ToString(Newtonsoft.Json.Formatting.None);
                ProcessMessage Message = new ProcessMessage();
                Message.msgtype = "LR";
                Message.msgtext = JsonConvert.SerializeObject(pf);
                Message.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
                SendProcessMessage.Send(Message);
            }
            catch (Exception e1)
            {
                MyDebug.debug(e1.Message);
            }
        }

        public static void SendToLRAppPara(string RecvWindowID, string action, string text, string callbackfunction = "")
        {
            try
            {
                // RecvWindowID must be a decimal integer string; any other text makes int.Parse
                // throw, and the catch only logs it.
                IntPtr MainFormWinId = new IntPtr(int.Parse(RecvWindowID));
                // FindWindow matches on window title alone; if no window has that title it returns
                // zero, and WinID 0 is still sent.
                int WinID = int.Parse(ImportFromDLL.FindWindow(null, SystemPara.Siteid + "业务报告").ToString());

                JObject para = new JObject();
                para["action"] = action;
                para["text"] = text;

                JObject Pf = new JObject();
                Pf.Add("workstation", "LR");
                Pf.Add("para", para);                                       //发送参数
                Pf.Add("clientwinid", WinID.ToString());                    //客户端id
                Pf.Add("callbackfunction", callbackfunction);
                string parastr = HttpUtility.UrlEncode(Pf.ToString(Newtonsoft.Json.Formatting.None));
                ImportFromDLL.COPYDATASTRUCT copyData = new ImportFromDLL.COPYDATASTRUCT();
                // The size counts UTF-16 bytes, two per character, so a 10-character encoded
                // string gives 20.
                copyData.cbData = System.Text.Encoding.Unicode.GetBytes(parastr).Length;
                copyData.lpData = LrPoint.EnString(parastr, "LRWINID", false);
                // SendMessage waits until the receiving window has handled the message, and wParam
                // carries WinID.
                ImportFromDLL.SendMessage(MainFormWinId, ImportFromDLL.WM_COPYDATA, new IntPtr(WinID), ref copyData);
            }
            catch (Exception ee)
            {
                MyDebug.debug("发送指令错误-" + ee.Message);
            }
        }
    }
}
