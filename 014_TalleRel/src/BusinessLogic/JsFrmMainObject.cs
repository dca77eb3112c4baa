/*
 * Exposes named JavaScript functions to the page hosted in the main form's Chromium browser, so
 * the page can move the window and exchange site data with the host. The constructor binds each
 * name to a handler and keeps the form, which every handler casts back to frmMain. The window
 * handlers change the form directly. getSiteMessage and GetBottomInfoSyn build JSON from
 * SystemPara and push it into the page by running a script call with it as the argument.
 * GetConmmpanyBisOpen and SendOpenFunction answer through the call's return value, and a failed
 * data handler reports its error through the page's showMessage function.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using TalleRel.Common;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;

namespace TalleRel.BusinessLogic
{
    class JsFrmMainObject : JSObject
    {
        /// <summary>
        /// Stored as object, so each use needs a cast to frmMain; only the window handlers check it
        /// for null before using it.
        /// </summary>
        object pForm;

        #region 构造函数，初始化绑定后台函数
        /// <summary>
        /// 构造函数，传入父窗体，绑定供页面调用的后台函数
        /// </summary>
        /// <param name="parentForm"></param>
        internal JsFrmMainObject(frmMain parentForm)
        {
            // The page reaches each handler by the string given here, so the name and the page's
            // calls must match exactly, including the spelling of GetConmmpanyBisOpen.
            AddFunction("closeWindow").Execute += new CfrV8HandlerExecuteEventHandler(closeWindow);

            AddFunction("maxWindow").Execute += new CfrV8HandlerExecuteEventHandler(maxWindow);

            AddFunction("minWindow").Execute += new CfrV8HandlerExecuteEventHandler(minWindow);

            AddFunction("showDevTools").Execute += new CfrV8HandlerExecuteEventHandler(ShowDevTools);

            AddFunction("getSiteMessage").Execute += new CfrV8HandlerExecuteEventHandler(getSiteMessage);

            AddFunction("GetConmmpanyBisOpen").Execute += new CfrV8HandlerExecuteEventHandler(GetConmmpanyBisOpen);

            AddFunction("SendOpenFunction").Execute += new CfrV8HandlerExecuteEventHandler(SendOpenFunction);

            AddFunction("GetBottomInfoSyn").Execute += new CfrV8HandlerExecuteEventHandler(GetBottomInfoSyn);

            pForm = parentForm;
        }
        #endregion 
        #region 最小化窗口
        private void minWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                ((frmMain)pForm).WindowState = System.Windows.Forms.FormWindowState.Minimized;
            }
        }
        #endregion 
        #region 最大化或还原窗口
        private void maxWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                // Maximized becomes Normal; any other state, including Minimized, becomes
                // Maximized.
                if (((frmMain)pForm).WindowState == System.Windows.Forms.FormWindowState.Maximized)
                {
                    ((frmMain)pForm).WindowState = System.Windows.Forms.FormWindowState.Normal;//还原窗口
                }
                else
                {
                    ((frmMain)pForm).WindowState = System.Windows.Forms.FormWindowState.Maximized;//最大化窗口
                }
            }
        }
        #endregion 
        #region 关闭窗口
        private void closeWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                // The processing tasks are told to exit before the form is closed.
                PublicData.Instance.InitData.ProcessingTasks.Exit();

                ((frmMain)pForm).Close();
            }
        }
        #endregion

        #region 显示开发者工具
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                ((frmMain)pForm).ShowDevTools();
            }
        }
        #endregion

        #region 获取站点信息
        private void getSiteMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                JObject para = new JObject();

                // The JObject's ToString output is a JSON object, which is also a valid JavaScript
                // object literal, so the script becomes SynGetSiteMessage({ "siteid": ...,
                // "endtime": ..., "version": ... }) and runs only in the frame named main-iframe.
                para.Add("siteid", (JToken)SystemPara.Siteid);

                para.Add("endtime", (JToken)SystemPara.CompanyMsxTime);

                para.Add("version", SystemPara.Version);

                (((frmMain)pForm).Chromium.Browser.GetFrame("main-iframe")).ExecuteJavaScript("SynGetSiteMessage(" + para.ToString() + ")");

            }
            catch (Exception ex)
            {
                (((frmMain)pForm).Chromium).ExecuteJavascript("showMessage(" + Newtonsoft.Json.JsonConvert.ToString("获取站点信息失败" + ex.Message) + ")");
            }
        }
        #endregion
        #region 获取功能是否开通
        private void GetConmmpanyBisOpen(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The flag goes back to the page as the direct result of its call, with no script
                // round trip.
                e.SetReturnValue(SystemPara.BisSuccessOpenFunction);
            }
            catch (Exception ex)
            {
                (((frmMain)pForm).Chromium).ExecuteJavascript("showMessage(" + Newtonsoft.Json.JsonConvert.ToString("获取站点信息失败" + ex.Message) + ")");
            }
        }
        #endregion
        #region 申请开通功能
        private void SendOpenFunction(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Exactly two arguments are required: the contact name first, then the phone
                // number; with any other count nothing is sent and the page gets the message
                // string as the result.
                if (e.Arguments != null && e.Arguments.Length == 2)
                {
                    JObject o = new JObject();

                    o.Add("siteid", (JToken)SystemPara.Siteid);

                    o.Add("userid", (JToken)SystemPara.UserName);

                    // The apptype is a fixed value; only the contact fields come from the page.
                    o.Add("apptype", (JToken)"10013");

                    o.Add("linkman", (JToken)(((CfrV8Value[])e.Arguments)[0].StringValue));

                    o.Add("linkmanphone", (JToken)(((CfrV8Value[])e.Arguments)[1].StringValue));

                    // Formatting.None sends the payload as a single line, and the last argument
                    // passes the callback name along with the message name and payload.
                    AppSendParaUtil.SendToLRAppPara(SystemPara.SendappId, "sendopenfunctionmsg", o.ToString(Newtonsoft.Json.Formatting.None), "sendopenfunctionmsg_callback");

                    // An empty result means the request was handed on.
                    e.SetReturnValue("");
                }
                else
                {
                    e.SetReturnValue("参数不全！");
                }
            }
            catch (Exception ex)
            {
                (((frmMain)pForm).Chromium).ExecuteJavascript("showMessage(" + Newtonsoft.Json.JsonConvert.ToString("申请试用失败！" + ex.Message) + ")");
            }
        }
        #endregion
        #region 获取底部信息状态
        /// <summary>
        /// Builds the same payload as getSiteMessage, but runs the script through the browser
        /// control itself rather than in the main-iframe frame.
        /// </summary>
        private void GetBottomInfoSyn(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // JsonConvert.ToString in the catch turns the error text into a quoted, escaped
                // string literal, so quotes in the exception message cannot break the showMessage
                // call.
                JObject para = new JObject();

                para.Add("siteid", (JToken)SystemPara.Siteid);

                para.Add("endtime", (JToken)SystemPara.CompanyMsxTime);

                para.Add("version", SystemPara.Version);

                (((frmMain)pForm).Chromium).ExecuteJavascript("GetBottomInfoSyn(" + para.ToString() + ")");

            }
            catch (Exception ex)
            {
                (((frmMain)pForm).Chromium).ExecuteJavascript("showMessage(" + Newtonsoft.Json.JsonConvert.ToString("获取站点信息失败" + ex.Message) + ")");
            }
        }
        #endregion
    }
}
