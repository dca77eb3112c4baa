/*
 * Sends a ProcessMessage to another window through WM_COPYDATA. The message is serialized to JSON,
 * URL-encoded and passed through LRPoint.EnString, and the resulting string goes in the copy-data
 * structure. Any exception is logged and swallowed.
 */
using ObdaNor;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Text;
using System.Web;

namespace SyvoNo
{
    /// <summary>
    /// 发送消息给进程（系统管理器、网页监控器、二次开发进程等）
    /// </summary>
    public class SendProcessMessage
    {
        /// <summary>
        /// 进程间发送菜单执行消息
        /// </summary>
        /// <param name="pm">需发送的进程消息</param>
        public static void Send(ProcessMessage pm)
        {
            try
            {
                Process[] temp = Process.GetProcesses();
                // The value of LRPara.SWT_APPID is used directly as the destination window handle.
                IntPtr ptrWnd = new IntPtr(LRPara.SWT_APPID);
                ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
                IntPtr fromWindow = Process.GetCurrentProcess().Handle;
                string s = JsonConvert.SerializeObject(pm);
                // URL encoding turns spaces into '+' and non-ASCII characters into %XX escapes
                // before the string is passed on.
                s = HttpUtility.UrlEncode(s);
                cds.dwData = 0;
                cds.cbData = Encoding.Unicode.GetBytes(s).Length;
                cds.lpData = LRPoint.EnString(s, SystemPara.ProcessName, EnumLrPointKey.NewSwtKey);
                // SendMessage blocks until the target window has handled the message, and its
                // return value is ignored.
                ImportFromDLL.SendMessage(ptrWnd, ImportFromDLL.WM_COPYDATA, fromWindow, ref cds);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("SettingsManage-AddQrCode:" + ex.ToString());
            }
        }
    }
    public class ProcessMessage
    {
        public string msgtype;
        public string msgtext;
        public string sendid;
        public string callbackfunction;
    }
}
