using System;
using System.Diagnostics;
using System.Web;
using Newtonsoft.Json;

namespace ObviNor.Common
{
    /// <summary>Sends a ProcessMessage to the host client window (SystemPara.SendappId) by WM_COPYDATA.</summary>
    public class SendProcessMessage
    {
        public static void Send(ProcessMessage pm)
        {
            try
            {
                IntPtr hwnd = new IntPtr(int.Parse(SystemPara.SendappId));
                string msg = HttpUtility.UrlEncode(JsonConvert.SerializeObject(pm));
                ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
                cds.cbData = System.Text.Encoding.Unicode.GetBytes(msg).Length;
                cds.lpData = LrPoint.EnString(msg, SystemPara.Key);
                ImportFromDLL.SendMessage(hwnd, ImportFromDLL.WM_COPYDATA, Process.GetCurrentProcess().Handle, ref cds);
            }
            catch (Exception ex)
            {
                MyDebug.debug("SendProcessMessage", ex);
            }
        }
    }
}
