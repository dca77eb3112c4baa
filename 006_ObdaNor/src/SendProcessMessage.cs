using System;
using System.Diagnostics;
using System.Web;
using Newtonsoft.Json;
using ObviNor.Common;

namespace ObdaNor
{
    /// <summary>
    /// Sends a ProcessMessage to the host client window (LRPara.SWT_APPID) by WM_COPYDATA, encrypted
    /// as frmMain.WndProc reads the host client's messages ("EllaTec", OldSwtKey).
    /// </summary>
    public class SendProcessMessage
    {
        public static void Send(ProcessMessage pm)
        {
            try
            {
                string msg = HttpUtility.UrlEncode(JsonConvert.SerializeObject(pm));
                ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
                cds.cbData = System.Text.Encoding.Unicode.GetBytes(msg).Length;
                cds.lpData = LRPoint.EnString(msg, "EllaTec", EnumLrPointKey.OldSwtKey);
                ImportFromDLL.SendMessage(new IntPtr(LRPara.SWT_APPID), ImportFromDLL.WM_COPYDATA, Process.GetCurrentProcess().MainWindowHandle, ref cds);
            }
            catch (Exception ex)
            {
                MyDebug.debug("SendProcessMessage:" + ex.Message);
            }
        }
    }
}
