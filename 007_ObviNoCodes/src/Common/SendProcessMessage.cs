/*
 * Sends a ProcessMessage to another window. It serializes the message to JSON, URL-encodes it,
 * passes it through LrPoint.EnString with the "encrypt" mode, and delivers it via WM_COPYDATA. The
 * target handle comes from PublicData.SendAppid, and the sender's process handle goes in wParam.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Web;
using Newtonsoft.Json;
using ObviNo.Codes.Common;
namespace ObviNo.Codes.Common
{
    public class SendProcessMessage
    {
        /// <summary>
        /// 想进程发送消息
        /// </summary>
        /// <param name="pm"></param>
        public static void Send(ProcessMessage pm)
        {
            IntPtr hwnd = IntPtr.Zero;
            IntPtr exewnd = IntPtr.Zero;
            ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();

            //先获取进程集合
            try
            {
                Process[] process = Process.GetProcesses();
                // SendAppid must hold the target handle as decimal digits. int.Parse throws on
                // empty or non-numeric text, and any exception is swallowed, so the caller sees no
                // failure.
                hwnd = new IntPtr(int.Parse(PublicData.SendAppid));
                exewnd = Process.GetCurrentProcess().Handle;

                //消息内容编码UTF-8，防止中文乱码
                string strMsg = JsonConvert.SerializeObject(pm);
                string msg = HttpUtility.UrlEncode(strMsg);
                // cbData counts UTF-16 bytes of the URL-encoded text, two per character: "a%20b"
                // gives 10.
                cds.cbData = System.Text.Encoding.Unicode.GetBytes(msg).Length;
                cds.lpData = LrPoint.EnString(msg,"encrypt", EnumLrPointKey.OldSwtKey);

                // SendMessage waits until the target window has handled the message.
                ImportFromDLL.SendMessage(hwnd, ImportFromDLL.WM_COPYDATA, exewnd, ref cds);
            }
            catch (Exception ex)
            {
               
            }
        }
    }
}
