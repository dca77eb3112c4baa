/*
 * Builds JSON messages and delivers them to another application's window through WM_COPYDATA, and
 * turns a fixed set of emoji into HTML image tags. The one-argument SendToLRAppPara packs the
 * site, user and own window handle into a ProcessMessage and hands it to SendProcessMessage.Send.
 * The four-argument overload builds its envelope itself, URL-encodes it, passes it through
 * LrPoint.EnString and sends it straight to the window handle it is given. Failures in both
 * overloads are caught and only logged.
 */
extern alias ObviNorExe;
using ImportFromDLL = ObviNorExe::ObviNor.Common.ImportFromDLL;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using System;
using System.Collections.Generic;

namespace IxreDor.Common
{
    class AppSendParaUtil
    {
        /// <summary>
        /// 发送到LR应用程序的参数
        /// </summary>
        /// <param name="action"></param>
        public static void SendToLRAppPara(object action)
        {
            try
            {
                Newtonsoft.Json.Linq.JObject msgtext = new Newtonsoft.Json.Linq.JObject();
                // A non-string action throws here; the catch below logs the message and nothing is
                // sent.
                msgtext["action"] = (string)action;

                Newtonsoft.Json.Linq.JObject data = new Newtonsoft.Json.Linq.JObject();
                data.Add("siteid", TalleRel.Common.SystemPara.Siteid);
                data.Add("userid", TalleRel.Common.SystemPara.UserName);
                data.Add("apptype", 9);
                data.Add("appname", "SolmeRel");
                // MainWindowHandle is zero when the process has no main window, so formid would
                // then be 0.
                data.Add("formid", System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToInt32());//自己系统的formid
                // data is stored as a compact JSON string rather than a nested object, so the
                // receiver must parse text a second time.
                msgtext["text"] = data.ToString(Newtonsoft.Json.Formatting.None);

                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "SolmeRel";
                // msgtext is serialized here, and Send serializes the whole ProcessMessage once
                // more and URL-encodes it.
                pm.msgtext = Newtonsoft.Json.JsonConvert.SerializeObject(msgtext);
                pm.sendid = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToString();

                SendProcessMessage.Send(pm);
            }
            catch (Exception ex)
            {

                TalleRel.Common.MyDebug.debug(ex.Message);
            }
        }       
        /// <summary>
        /// 发送到LR应用程序的参数
        /// </summary>
        /// <param name="action"></param>
        public static void SendToLRAppPara(object RecvWindowID, object action, object text, string callbackfunction="")
        {
            try
            {
                // RecvWindowID must be a string holding a decimal Int32; anything else throws and
                // is only logged.
                IntPtr RecvWindowIDPtr = new IntPtr(int.Parse((string)RecvWindowID));
                // FindWindow returns zero when no window has that title, and sendid then becomes
                // "0".
                IntPtr HWND = (IntPtr)(ImportFromDLL.FindWindow(null, "头条抖音小程序"));
                IntPtr SendWindowIDPtr = new IntPtr(int.Parse(HWND.ToString()));
                Newtonsoft.Json.Linq.JObject msgtext = new Newtonsoft.Json.Linq.JObject();

                msgtext["action"] = (string)action;
                msgtext["text"] = (string)text;

                Newtonsoft.Json.Linq.JObject aa = new Newtonsoft.Json.Linq.JObject();
                aa.Add("msgtype", "SolmeRel");
                // Unlike the one-argument overload, msgtext is nested as a JSON object and the
                // envelope bypasses ProcessMessage.
                aa.Add("msgtext", msgtext);
                aa.Add("sendid", SendWindowIDPtr.ToString());
                aa.Add("callbackfunction", callbackfunction);


                TalleRel.Common.MyDebug.debug("AppSendParaUtil SendToLRAppPara:" + aa.ToString(Newtonsoft.Json.Formatting.None));

                // URL-encoding reduces the payload to ASCII characters before LrPoint.EnString
                // receives it.
                string outstring = System.Web.HttpUtility.UrlEncode(aa.ToString(Newtonsoft.Json.Formatting.None));

                ImportFromDLL.COPYDATASTRUCT cpd = new ImportFromDLL.COPYDATASTRUCT();
                cpd.lpData = LrPoint.EnString(outstring, "YOUR_ENCRYPTION_KEY", false);
                // cbData is the UTF-16 byte count of the URL-encoded text, e.g. 10 characters give
                // 20.
                cpd.cbData = System.Text.Encoding.Unicode.GetBytes(outstring).Length;

                // 74 is WM_COPYDATA; SendMessage blocks until the receiving window has handled the
                // message.
                ImportFromDLL.SendMessage(RecvWindowIDPtr, 74, SendWindowIDPtr, ref cpd);
             
            }
            catch (Exception ex)
            {

                TalleRel.Common.MyDebug.debug("AppSendParaUtil SendToLRAppPara Error:" + ex.Message);
            }
        }
    }
    class EmojiHelper
    {
        /// <summary>
        /// Maps each supported emoji to a relative image path; the inserted tags contain no emoji
        /// key, so one replacement never triggers another.
        /// </summary>
        static Dictionary<string, string> dicEmoji = new Dictionary<string, string>() { { "😊", "../emoji/1.png" }, { "😍", "../emoji/2.png" }, { "😉", "../emoji/3.png" }, { "😃", "../emoji/4.png" }, { "😁", "../emoji/5.png" }, { "😝", "../emoji/6.png" }, { "😘", "../emoji/7.png" }, { "😚", "../emoji/8.png" }, { "😷", "../emoji/9.png" }, { "😏", "../emoji/10.png" }, { "😣", "../emoji/11.png" }, { "😥", "../emoji/12.png" }, { "😜", "../emoji/13.png" }, { "😲", "../emoji/14.png" }, { "👽", "../emoji/15.png" }, { "😭", "../emoji/16.png" }, { "😡", "../emoji/17.png" }, { "😌", "../emoji/18.png" } };
        public static string GetEmojiString(object sourceStr)
        {
            // Null or empty input returns an empty string; a non-string object throws
            // InvalidCastException, which is not caught here.
            bool flag_notEmoji = string.IsNullOrEmpty((string)sourceStr);
            if (flag_notEmoji == true)
            {
                return "";
            }

            foreach (KeyValuePair<string, string> item in dicEmoji)
            {
                string tempsre = string.Format("<img src='{0}' style='width:20px' />", item.Value);
                // Replaces every occurrence, e.g. "hi😊" becomes "hi<img src='../emoji/1.png'
                // style='width:20px' />".
                sourceStr = ((string)sourceStr).Replace(item.Key, tempsre);
            }
            return (string)sourceStr;
        }
    }
}
