using System;
using System.Diagnostics;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace ZalneZo
{
    /// <summary>Sends a ProcessMessage to the companion window (start data sendappid) by WM_COPYDATA, encoded as
    /// frmMain.WndProc decodes what comes back.</summary>
    public class SendProcessMessage
    {
        public static void Send(ProcessMessage pm)
        {
            try
            {
                IntPtr hwnd = new IntPtr(PublicData.Instance.InitData.Sendappid);
                string msg = HttpUtility.UrlEncode(JsonConvert.SerializeObject(pm));
                ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
                cds.cbData = Encoding.Unicode.GetBytes(msg).Length;
                cds.lpData = PublicClass.EnString(msg, "DESTRING_KEY_PLACEHOLDER", EnumLrPointKey.OldSwtKey);
                ImportFromDLL.SendMessage(hwnd, ImportFromDLL.WM_COPYDATA, Process.GetCurrentProcess().Handle, ref cds);
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }
    }
}
