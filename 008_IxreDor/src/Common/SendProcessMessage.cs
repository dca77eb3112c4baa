/*
 * Serializes a ProcessMessage to JSON, URL-encodes it and hands it to another window through the
 * Windows WM_COPYDATA message. The target handle is InitData.SendAppid parsed as an integer. The
 * payload pointer comes from LrPoint.EnString, and cbData is the UTF-16 byte length of the encoded
 * text, so "%7B" counts 6. Any failure is swallowed, including a null InitData or a non-numeric
 * id.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Text;
using System.Web;
namespace IxreDor.Common
{
    public class SendProcessMessage
    {
        private const int WM_COPYDATA = 0x004A;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Send(ProcessMessage pm)
        {
            try
            {
                Process[] allproc = Process.GetProcesses();
                IntPtr ptrFirst = (IntPtr)int.Parse(PublicData.Instance.InitData.SendAppid);
                IntPtr ptrSelf = Process.GetCurrentProcess().Handle;
                string query = HttpUtility.UrlEncode(Newtonsoft.Json.JsonConvert.SerializeObject(pm));
                ImportFromDLL.COPYDATASTRUCT cdata1;
                cdata1 = new ImportFromDLL.COPYDATASTRUCT();
                cdata1.cbData = Encoding.Unicode.GetBytes(query).Length;
                cdata1.lpData = LrPoint.EnString(query, xzy_Program.curhost2, 1);
                ImportFromDLL.SendMessage(ptrFirst, WM_COPYDATA, ptrSelf, ref cdata1);
            }
            catch (Exception ex)
            {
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
