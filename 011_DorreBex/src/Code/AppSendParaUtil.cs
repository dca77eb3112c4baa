/*
 * Packs an action and text into a JSON envelope and delivers it to another window as a WM_COPYDATA
 * message through ImportFromDLL.SendMessage. Each overload parses the receiver handle from a
 * decimal string, nests action and text under "Action", adds a sender title and a callback id, and
 * passes the JSON through LrPoint.EnString before sending. The first overload logs errors through
 * ErrorLog, while the second shows them in a message box and also carries a callback function
 * name.
 */
using DorreBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Web;
using DorreBex.Code;

namespace DorreBex.Code
{
    public class AppSendParaUtil
    {
        /// <summary>
        /// 发送参数
        /// </summary>
        /// <param name="RecvWindowID">接收窗口句柄</param>
        /// <param name="action">1. 覱摦僐乕僪</param>
        /// <param name="text">恾嶳偺僷僗</param>
        public static void SendToLRAppPara(string RecvWindowID, string action, string text)
        {
            try
            {
                // A null or empty handle makes this overload do nothing, whereas the four-argument
                // overload lets int.Parse throw and reports that in a message box.
                if (string.IsNullOrEmpty(RecvWindowID))
                {
                    return;
                }

                // Only decimal text is accepted: "1234" becomes handle 1234, and non-numeric or
                // out-of-range input throws into the catch below.
                IntPtr ptrWnd = new IntPtr(int.Parse(RecvWindowID));
                IntPtr ptrCopyDataWnd = Process.GetCurrentProcess().Handle;

                JObject jObject = new JObject();
                jObject["action"] = action;
                jObject["text"] = text;

                JObject copyDataString = new JObject();
                copyDataString.Add("WinTitle", "DorreBex");
                copyDataString.Add("Action", jObject);
                copyDataString.Add("callbackid", ptrCopyDataWnd.ToString());

                string strCopyData = System.Web.HttpUtility.UrlEncode(copyDataString.ToString(Formatting.None));
                strCopyData = LrPoint.EnString(copyDataString.ToString(Formatting.None), "DorreBex");

                ImportFromDLL.COPYDATASTRUCT cds;
                cds.dwData = 0;
                cds.cbData = System.Text.Encoding.Unicode.GetBytes(strCopyData).Length;
                cds.lpData = strCopyData;

                ImportFromDLL.SendMessage(ptrWnd, ImportFromDLL.WM_COPYDATA, ptrCopyDataWnd, ref cds);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "轝怣僷儔儊乕僞");
            }
        }

        /// <summary>
        /// A call with three arguments binds to the overload above, because C# prefers the
        /// candidate that needs no default value; this one runs only when callbackfunction is
        /// passed.
        /// </summary>
        public static void SendToLRAppPara(string RecvWindowID, string action, string text, string callbackfunction = "")
        {
            try
            {
                // 曪奆墖偺僴儞僪儖
                IntPtr ptrWnd = new IntPtr(int.Parse(RecvWindowID));
                // 偙偒傜偺僴儞僪儖
                IntPtr ptrCopyDataWnd = new IntPtr(int.Parse(AsApplication.CurrentAppid));

                //曟抶
                JObject jObject = new JObject();
                jObject["action"] = action;
                jObject["text"] = text;

                //恀抧捠抲
                JObject copyDataString = new JObject();
                copyDataString.Add("WinTitle", Application.ProductName);
                copyDataString.Add("Action", jObject);
                copyDataString.Add("callbackid", ptrCopyDataWnd.ToString());
                copyDataString.Add("callbackfunction", callbackfunction);


                //僟乕僞搑拞
                string strCopyData = System.Web.HttpUtility.UrlEncode(copyDataString.ToString(Formatting.None));

                // DLL僀儞僨僢僋僗
                ImportFromDLL.COPYDATASTRUCT cds;
                cds.dwData = 0;
                cds.cbData = System.Text.Encoding.Unicode.GetBytes(strCopyData).Length;
                cds.lpData = LrPoint.EnString(strCopyData, "DorreBex");

                //彂偒崬傒
                ImportFromDLL.SendMessage(ptrWnd, ImportFromDLL.WM_COPYDATA, ptrCopyDataWnd, ref cds);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
