/*
 * Wraps an action and a text in a JSON envelope, encrypts it with LrPoint.EnString and delivers it
 * to another window with a WM_COPYDATA SendMessage, taking the receiving window handle as a
 * decimal string. The two overloads differ in the envelope's instanceId and requestid, whether the
 * JSON is URL-encoded first, the key argument given to EnString, and how failures are reported.
 * Neither keeps state between calls.
 */
using ObviNo.Codes.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Windows.Forms;

namespace ObviNo.Codes.Common
{
    class AppSendParaUtil
    {
        private const int WM_COPYDATA = 0x4A;

        private const string ApiEncryptKey = "API_ENCRYPT_KEY_PLACEHOLDER";

        /// <summary>
        /// With exactly three arguments, C# binds a call here rather than to the overload whose
        /// callback is optional.
        /// </summary>
        public static void SendToLRAppPara(object RecvWindowID, object action, object text)
        {
            try
            {
                // A null or empty handle string means there is no receiver, so nothing is sent; a
                // non-string argument throws InvalidCastException, which the catch logs.
                var str = string.IsNullOrEmpty((string)RecvWindowID);

                if (str)
                {
                    return;
                }

                // For example "1234" gives handle 0x4D2; non-numeric text throws FormatException.
                var iRecvWindowID = int.Parse((string)RecvWindowID);
                IntPtr hwndRecv = (IntPtr)iRecvWindowID;

                // requestid carries this process's handle, not a window handle.
                IntPtr hwndSender = Process.GetCurrentProcess().Handle;

                //构建json包
                JObject jData = new JObject();
                jData["action"] = (string)action;
                jData["text"] = (string)text;

                var jObj = new JObject();
                jObj.Add("instanceId", ApiEncryptKey);
                jObj.Add("data", jData);
                jObj.Add("requestid", hwndSender.ToString());

                var rtext = LrPoint.EnString(jObj.ToString(Newtonsoft.Json.Formatting.None), ApiEncryptKey, EnumLrPointKey.CurrentSystemKey);

                ImportFromDLL.COPYDATASTRUCT cd = new ImportFromDLL.COPYDATASTRUCT();
                var rtextbyte = Encoding.Unicode.GetBytes(rtext);
                // Encoding.Unicode is UTF-16, so this is twice the character count.
                cd.cbData = rtextbyte.Length;
                cd.lpData = rtext;

                ImportFromDLL.SendMessage(hwndRecv, WM_COPYDATA, hwndSender, ref cd);
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so callers never see a failure.
                ErrorLog.AddErrorLog(e, "发送数据到平台（api参数）失败！");
            }
        }

        public static void SendToLRAppPara(object RecvWindowID, object action, object text, string callbackfunction = "")
        {
            try
            {
                // There is no empty check here, so a missing handle ends in the message box below.
                IntPtr hwndRecv = (IntPtr)int.Parse((string)RecvWindowID);

                // PublicData.CurrentAppid must hold a decimal integer string, or parsing throws.
                IntPtr hwndSender = (IntPtr)int.Parse((string)PublicData.CurrentAppid);

                JObject jData = new JObject();
                jData["action"] = (string)action;
                jData["text"] = (string)text;

                var jObj = new JObject();
                jObj.Add("instanceId", Application.ProductName);
                jObj.Add("data", jData);
                jObj.Add("requestid", hwndSender.ToString());
                jObj.Add("callbackfunction", callbackfunction);

                // The compact JSON is URL-encoded before it is encrypted.
                string str = HttpUtility.UrlEncode(jObj.ToString(Newtonsoft.Json.Formatting.None));

                ImportFromDLL.COPYDATASTRUCT cd = new ImportFromDLL.COPYDATASTRUCT();
                var rtextbyte = Encoding.Unicode.GetBytes(str);
                cd.cbData = rtextbyte.Length;
                cd.lpData = LrPoint.EnString(str, ApiEncryptKey, 0);
                ImportFromDLL.SendMessage(hwndRecv, WM_COPYDATA, hwndSender, ref cd);
            }
            catch (Exception e)
            {
                // Failures are shown to the user instead of being logged.
                MessageBox.Show(e.Message);
            }
        }
    }
}
