/*
 * Exposes four functions to the page script in the embedded Chromium browser: reading, setting and
 * deleting bind records on the push server, and making a new Guid. The constructor wires each
 * function by a name from Constants. When the page calls one, its handler reads the string
 * arguments, calls the SimpleForward endpoint with the site id and a method parameter, and reports
 * back by running a script in the frame named "window". Each reply script joins a function-name
 * constant, an argument and a closing constant, so the page must define the matching callbacks.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model.Jsons;
using IxreDor.Model.Jsons.SetBindInfo;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;

namespace IxreDor.BusinessLogic
{
    class SetBindInfoBLL : JSObject
    {
        /// <summary>
        /// Main form that owns the browser; every handler reaches the "window" frame through it to
        /// run its reply script.
        /// </summary>
        private frmMain pForm;

        /// <summary>
        /// Only the four names added here can be called from the page, and each maps to exactly one
        /// handler below.
        /// </summary>
        internal SetBindInfoBLL(frmMain parentForm)
        {
            pForm = parentForm;
            //初始化绑定设置表单
            AddFunction(Constants.initBindInfoFrmName).Execute += new CfrV8HandlerExecuteEventHandler(InitBindInfoFrm);
            //设置绑定信息
            AddFunction(Constants.setBindInfoName).Execute += new CfrV8HandlerExecuteEventHandler(SetBindInfo);
            //删除绑定信息
            AddFunction(Constants.deleteBindInfoName).Execute += new CfrV8HandlerExecuteEventHandler(DeleteBindInfo);
            //获取Guid
            AddFunction(Constants.getGuidName).Execute += new CfrV8HandlerExecuteEventHandler(GetGuid);
        }

        /// <summary>
        /// Sends the first argument as the POST body with method=bind. When the reply's success
        /// field reads true, it moves the page to the bind form with the second argument and
        /// reports success; any other reply or any exception reports failure.
        /// </summary>
        private void SetBindInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                string ordersn = "";
                // Default used when no usable first argument arrives; the POST body then stays
                // empty and the page receives the string "true".
                string uid = "true";
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    {
                        ordersn = e.Arguments[0].ToString();
                        uid = e.Arguments[1].ToString();
                    }
                }
                string url = PublicData.Instance.InitData.QuickApp_TuiSong_Server_URL + "api/SimpleForward.ashx?";
                url += "siteid=" + PublicData.Instance.InitData.WebSiteID + "&method=bind";
                string paramdata = HttpUtil.SendHttpPost(url, ordersn);
                // The reply is parsed as a JSON object and judged only by the text of its success
                // field; a missing field throws and lands in the catch, which reports failure.
                var jo = (JObject)JsonConvert.DeserializeObject(paramdata);
                if (jo["success"].ToString().Equals("true"))
                {
                    // Two scripts run in order: first the page moves to the bind form with uid as
                    // a quoted JSON string, then the result callback receives the success text.
                    pForm.Chromium.Browser.GetFrame("window").ExecuteJavaScript(Constants.goToBindInfoFrmName + JsonConvert.SerializeObject(uid) + Constants.half_EndJsRuleName);
                    pForm.Chromium.Browser.GetFrame("window").ExecuteJavaScript(Constants.callbackBindInfoResultName + JsonConvert.SerializeObject(Constants.callBackBindInfoSuccessStr) + Constants.half_EndJsRuleName);
                }
                else
                {
                    pForm.Chromium.Browser.GetFrame("window").ExecuteJavaScript(Constants.callbackBindInfoResultName + JsonConvert.SerializeObject(Constants.callBackBindInfoFailedStr) + Constants.half_EndJsRuleName);
                }
            }
            catch (Exception ex)
            {
                // The failure callback runs before logging, so the page hears about the error even
                // if logging fails.
                pForm.Chromium.Browser.GetFrame("window").ExecuteJavaScript(Constants.callbackBindInfoResultName + JsonConvert.SerializeObject(Constants.callBackBindInfoFailedStr) + Constants.half_EndJsRuleName);
                ErrorLog.AddDebug("SetBindInfoBLL SetBindInfo", ex);
            }
        }

        /// <summary>
        /// 初始化设置模块绑定数据列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InitBindInfoFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Default flag for the page callback. Whatever replaces it is spliced into the
                // script unquoted after a comma, so the argument must be a valid script expression
                // such as true or false.
                string para = "true";
                if (e.Arguments != null && e.Arguments.Length != 0)
                {
                    if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    {
                        para = e.Arguments[0].ToString();
                    }
                }

                //获取服务端数据
                string url = PublicData.Instance.InitData.QuickApp_TuiSong_Server_URL + "api/SimpleForward.ashx?";
                url += "siteid=" + PublicData.Instance.InitData.WebSiteID;
                url += "&editionid=" + PublicClass.editionid;
                url += "&method=getbind";
                // Uses GET with method=getbind and the edition id; a blank reply skips the
                // callback entirely, and the page gets no message.
                string serverData = HttpUtil.SendHttpGet(url);
                if (!string.IsNullOrWhiteSpace(serverData))
                {
                    var retModel = JsonConvert.DeserializeObject<BindInfoRequestResultModel>(serverData);
                    // Only errcode 0 sends the data to the page. A non-zero code also leaves the
                    // page without any reply, unlike the catch path, which runs the failure
                    // script.
                    if (retModel.errcode == 0)
                    {
                        pForm.Chromium.Browser.GetFrame("window").ExecuteJavaScript(Constants.callBackBindInfoDataName + JsonConvert.SerializeObject(retModel.data) + "," + para + Constants.half_EndJsRuleName);
                    }
                }
            }
            catch (Exception ex)
            {
                pForm.Chromium.Browser.GetFrame("window").ExecuteJavaScript(Constants.initFrmShowFailedMsgName);
                ErrorLog.AddDebug(Constants.initBindInfoFrmName, ex);
            }
        }

        /// <summary>
        /// 删除绑定记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteBindInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // With this empty default, the unbind URL ends with uid= and no value.
            string para = "";
            if (e.Arguments != null && e.Arguments.Length != 0)
            {
                if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    para = e.Arguments[0].ToString();
                }
            }
            string url = PublicData.Instance.InitData.QuickApp_TuiSong_Server_URL + "api/SimpleForward.ashx?";
            url += "siteid=" + PublicData.Instance.InitData.WebSiteID + "&method=unbind&uid=" + para;
            // For unbind, the uid travels in the query string and the POST body is empty.
            string paramdata = HttpUtil.SendHttpPost(url, "");
            var jo = (JObject)JsonConvert.DeserializeObject(paramdata);
            // Same success check as SetBindInfo, but the page receives the delete success or
            // failure texts.
            if (jo["success"].ToString().Equals("true"))
            {
                pForm.Chromium.Browser.GetFrame("window").ExecuteJavaScript(Constants.callbackBindInfoResultName + JsonConvert.SerializeObject(Constants.callBackDeleteSuccessStr) + Constants.half_EndJsRuleName);
                // After a successful delete, a second script from Constants runs once the success
                // text has been sent.
                pForm.Chromium.Browser.GetFrame("window").ExecuteJavaScript(Constants.specialOperationAfterDeleteBindName);
            }
            else
            {
                pForm.Chromium.Browser.GetFrame("window").ExecuteJavaScript(Constants.callbackBindInfoResultName + JsonConvert.SerializeObject(Constants.callBackDeleteFailedStr) + Constants.half_EndJsRuleName);
            }
        }

        /// <summary>
        /// 获取Guid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetGuid(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Format N gives 32 hex digits with no hyphens; a fresh value is made on each call and
            // nothing is stored.
            pForm.Chromium.Browser.GetFrame("window").ExecuteJavaScript(Constants.callBackGuidResultName + JsonConvert.SerializeObject(Guid.NewGuid().ToString("N")) + Constants.half_EndJsRuleName);
        }
    }
}
