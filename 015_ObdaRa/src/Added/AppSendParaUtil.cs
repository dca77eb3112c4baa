using System;
using System.Diagnostics;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObdaRa.Code
{
    /// <summary>
    /// 向主程序（EllaTec）发送 WM_COPYDATA 消息
    /// </summary>
    public class AppSendParaUtil
    {
        public static void SendToLRAppPara(string RecvWindowID, string action, string text, string callbackfunction = "")
        {
            try
            {
                IntPtr target = (IntPtr)int.Parse(RecvWindowID);
                JObject subJsonPara = new JObject();
                subJsonPara["action"] = action;
                subJsonPara["text"] = text;
                JObject jsonDataPara = new JObject();
                jsonDataPara.Add("msgtype", Application.ProductName);
                jsonDataPara.Add("msgtext", subJsonPara);
                jsonDataPara.Add("sendid", AsApplication.Config.CurrentAppid);
                jsonDataPara.Add("callbackfunction", callbackfunction);
                jsonDataPara.Add("formid", (int)Process.GetCurrentProcess().MainWindowHandle);
                string strQueryPara = HttpUtility.UrlEncode(jsonDataPara.ToString(Formatting.None));
                ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
                cds.lpData = MyPoint.EnString(strQueryPara, StaticConst.LrStaticConst.EncryptKey);
                cds.cbData = System.Text.Encoding.Default.GetBytes(cds.lpData).Length + 1;
                ImportFromDLL.SendMessage(target, ImportFromDLL.WM_COPYDATA, IntPtr.Zero, ref cds);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "AppSendParaUtil.SendToLRAppPara");
            }
        }
    }
}
