/*
 * Builds a JSON message from an action, a text, the handle of the window titled "登录界面" and a
 * callback name. It URL-encodes the message, passes it through LrPoint.EnString with a fixed key,
 * and sends it with WM_COPYDATA to the window whose handle the caller gives. Any exception is
 * caught and logged.
 */
using ImportFromDLL = ObviNor.Common.ImportFromDLL;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using System.Web;

namespace ZenteTo.Common
{
    class AppSendParaUtil
    {
        public static void SendToLRAppPara(object RecvWindowID, object action, object text, object callbackfunction)
        {
            try
            {
                // A null or empty target handle sends nothing, and a non-string argument fails its
                // cast and is logged.
                if (string.IsNullOrEmpty((string)RecvWindowID)) return;

                var WM_COPYDATA = 0x004A;
                // The receiver handle arrives as decimal text, so "1234" becomes handle 1234, and
                // non-numeric text throws.
                var recvWindowID = (IntPtr)int.Parse((string)RecvWindowID);
                var hwndDest = (IntPtr)ImportFromDLL.FindWindow(null, "登录界面");
                int hwndDestInt = (int)hwndDest;

                JObject wbPara = new JObject();
                wbPara["Action"] = (string)action;
                wbPara["Text"] = (string)text;

                JObject para = new JObject();
                para.Add("PartnerWindowID", "105039");
                para.Add("FeiweiPara", wbPara);
                para.Add("WindowID", hwndDestInt.ToString());
                para.Add("JsCallbackFunction", (string)callbackfunction);

                string para_send_str = LrPoint.EnString(HttpUtility.UrlEncode(para.ToString(Formatting.None, new JsonConverter[0])), "mohajing&feinifbkiln*-)#vfdffd", EnumLrPointKey.CurrentSystemKey);

                var t = new ImportFromDLL.COPYDATASTRUCT();
                // cbData counts UTF-16 bytes, two per character here, so a payload of 10
                // characters gives 20.
                t.cbData = Encoding.Unicode.GetBytes(para_send_str).Length;
                t.lpData = para_send_str;

                ImportFromDLL.SendMessage(recvWindowID, WM_COPYDATA, (IntPtr)hwndDestInt, ref t);
            }
            catch (Exception eeeee)
            {
                Loger.ErrLog("发送消息异常:", eeeee.ToString());
            }
        }
    }
}
