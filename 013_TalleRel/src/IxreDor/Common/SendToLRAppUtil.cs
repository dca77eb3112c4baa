/*
 * Serializes a ProcessMessage to JSON, URL-encodes it, passes it through LrPoint.EnString and
 * delivers it with a synchronous WM_COPYDATA SendMessage to the handle held in
 * SystemPara.SendappId. ProcessMessage is the plain field container that the serializer turns into
 * msgtype, msgtext, sendid and callbackfunction properties.
 */
extern alias ObviNorExe;
using ImportFromDLL = ObviNorExe::ObviNor.Common.ImportFromDLL;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using TalleRel.Common;
using System;

namespace IxreDor.Common
{
    public class SendProcessMessage
    {
        public static void Send(ProcessMessage pm)
        {
            try
            {                System.Diagnostics.Process[] pp = System.Diagnostics.Process.GetProcesses();
                string a = Newtonsoft.Json.JsonConvert.SerializeObject(pm);
                string b = System.Web.HttpUtility.UrlEncode(a);

                IntPtr formWidnow = IntPtr.Zero;
                // SendappId must parse as an Int32; its value is used directly as the destination
                // window handle, and a parse failure is only logged.
                int processid = int.Parse(SystemPara.SendappId);
                IntPtr p0 = (IntPtr)processid;
                System.Diagnostics.Process FForm = System.Diagnostics.Process.GetCurrentProcess();
                // Process.Handle is the current process's handle, not a window handle, and it is
                // sent as wParam.
                formWidnow = FForm.Handle;
                
                //构架COPYDATASTRUCT结构体
                ImportFromDLL.COPYDATASTRUCT cpd = new ImportFromDLL.COPYDATASTRUCT();
                cpd.lpData = LrPoint.EnString(b, "YOUR_ENCRYPTION_KEY", false);

                cpd.cbData = System.Text.Encoding.Unicode.GetBytes(b).Length;
                //发消息WM_COPYDATA = 74
                {
                    ImportFromDLL.SendMessage(p0, 74, formWidnow, ref cpd);
                }
                return;

            }
            catch (Exception ex2)
            {

                MyDebug.debug("ObdaNor-SendProcessMessage:" + ex2.ToString());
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
