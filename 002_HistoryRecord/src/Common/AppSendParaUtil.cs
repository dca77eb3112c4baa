/*
 * Sends a command to another window through WM_COPYDATA. SendToLRAppPara first checks the
 * receiving window with IsSwtWindowRunning. It then finds this application's own window by a title
 * built from the exe title, website id and login name, or falls back to the current process's main
 * window. The action, text, own handle and callback name are packed into JSON, URL-encoded, passed
 * through LrPoint.EnString and sent with SendMessage. Exceptions in the send path are logged, not
 * rethrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HistoryRecord.Common;

namespace HistoryRecord.Common
{
    public class AppSendParaUtil
    {
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="RecvWindowID"></param>
        /// <param name="action"></param>
        /// <param name="text"></param>
        /// <param name="callbackfunction"></param>
        public static void SendToLRAppPara(string RecvWindowID, string action, string text,string callbackfunction)
        {
            try
            {
                //验证窗口的存在性
                IsSwtWindowRunning(RecvWindowID,action);

                // RecvWindowID holds the receiving window's handle as a decimal number, so
                // "263514" becomes IntPtr 263514. A non-numeric or out-of-range value throws
                // FormatException or OverflowException, already in IsSwtWindowRunning, and is
                // caught below.
                var swtIDptr = new IntPtr(int.Parse(RecvWindowID));
                //暂时只获取主窗口标题,以后需要再处理
                int recsWinId = (int)ImportFromDLL.FindWindow(null, (PublicClass.GetExeTitle() + "_" + PublicData.Instance.HistoryInitData.websiteid + "_" + PublicData.Instance.HistoryInitData.loginname)); ;
                if (recsWinId == 0)
                {
                    var processSBrow = Process.GetCurrentProcess();
                    recsWinId = (int)processSBrow.MainWindowHandle;
                }
                //重构ws返回的是Json对象
                JObject recsJsonObj = new JObject();
                recsJsonObj["action"] = action;
                recsJsonObj["text"] = text;


                JObject jsObjSend = new JObject();
                jsObjSend.Add("result", "normalaction");
                jsObjSend.Add("recs", recsJsonObj);
                // The handle goes out as a decimal string. The same handle is also passed as
                // wParam in SendMessage, the slot where WM_COPYDATA carries the sending window.
                jsObjSend.Add("recswinid", recsWinId.ToString());
                jsObjSend.Add("callbackfunction", callbackfunction);        //回调方法名

                //加密
                string encstr = LRHistoryRecordExtend.Common.LrPoint.EnString(HttpUtility.UrlEncode(jsObjSend.ToString(Formatting.None)), PublicData.Instance.HistoryInitData.MainAppProductName, LRHistoryRecordExtend.Common.EnumLrPointKey.CurrentSystemKey);
                ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
                // cbData is the UTF-16 byte count, two bytes per character, so a 50-character
                // string gives 100.
                cds.cbData = Encoding.Unicode.GetBytes(encstr).Length;
                cds.lpData = encstr;

                ImportFromDLL.SendMessage(swtIDptr, (int)ImportFromDLL.WmEnum.WM_COPYDATA, new IntPtr(recsWinId), ref cds);
            }
            catch (Exception ex)
            {
                Logger.debug("发送消息出错:", ex);
            }
        }

        /// <summary>
        /// 验证窗口的存在
        /// </summary>
        /// <param name="RecvWindowID"></param>
        /// <param name="action"></param>
        public static void IsSwtWindowRunning(string RecvWindowID, string action)
        {
            string[] swtactions = { "W_CCAcceptOrder", "NORW_ZTGMK", "W_CCCustomerProfile", "W_CCEvaluateListen", 
                                    "W_CCFetchHistory", "W_CCInQueue", "W_CCInvite", "W_CCReleaseOrder", "W_CCSessionManage", 
                                    "W_CCStartChat","W_CCMessageBox","W_CCInviteMember","W_CCSkillPackSandBoxTime"};
            //是否为短信窗口发送消息
            if (!ImportFromDLL.IsWindow(new IntPtr(int.Parse(RecvWindowID))))
            {
                // An invalid target window raises a notice only when the action is one of these
                // thirteen names. Any other action passes without a message.
                if (swtactions.Contains(action))
                {
                    MessageBox.Show("当前" + PublicData.Instance.HistoryInitData.MainAppName + "窗口已被关闭!");
                    return;
                }
            }
        }
    }
}
