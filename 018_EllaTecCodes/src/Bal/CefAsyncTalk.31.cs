/*
 * Hands an answer for a chat session to the custom-robot business logic on a background task. When
 * that logic reports failure, it shows an alert in the host form's page.
 */
using System;
using System.Media;
using System.Runtime;
using System.Timers;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Web;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using Chromium;			//chromium
using Chromium.Remote.Event;		//ProcessMessage
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Chromium.Remote;
using Newtonsoft.Json;
using EllaTec.Codes.DingZhi;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        #region 异步接口

        /// <summary>
        /// RPA返回类人的答案
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="info"></param>
        public void PushAnswerInfo(string sessionId, string info)
        {
            // The work runs on a task, so the method returns at once and gives the caller no
            // outcome.
            Task.Factory.StartNew(() =>
            {
                string message = "";
                bool isModified = false;
                try
                {
                    // Fetches the session's site info and discards the chat value; if this throws,
                    // the catch below logs it.
                    LrCommonHelper.VerifyChatAndSite(sessionId, out _, out ModSwtPoolSyncItem siteInfo);

                    bool isDingZhi = CYDENIXBusinessUtil.IsDingZhiRobot(siteInfo.SiteId);//确定是否是定制智能客服
                    if (isDingZhi)
                    {
                        // isModified is true when PushAnswerInfo returns false, and message then
                        // holds the alert text.
                        isModified = !CYDENIXBusinessUtil.PushAnswerInfo(info.ToJObject(false), out message);
                        if (isModified)
                        {
                            // Escaping keeps quotes in message from ending the single-quoted
                            // script literal.
                            _parentForm.ExecuteJavascript("alert('" + HttpUtility.JavaScriptStringEncode(message) + "')", "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only logged and never rethrown.
                    ErrorLog.AddErrorLog(ex, "PushAnswerInfo");
                }
            });
        }

        #endregion

    }
}
