/*
 * Bridges page script in the embedded Chromium view to the company slogan setting. The constructor
 * registers two script-callable functions whose handlers only queue a ModThreadBack task on the
 * shared background thread and return at once. The static server methods read or write the single
 * key COMPANY_SLOGAN for the site ID held in PublicData, and they turn any exception into a logged
 * null or empty-string result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium.Remote;
using Chromium;
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model.Jsons.SetCompanyInfo;
using IxreDor.Model.Jsons.SetParameter;

namespace IxreDor.BusinessLogic
{
    /// <summary>
    /// 对象  目的：实现js调用.net的功能   
    /// </summary>
    class SetCompanyFristMsg : JSObject
    {
        private frmMain pForm;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parentForm">界面主类</param>
        internal SetCompanyFristMsg(frmMain parentForm)
        {
            pForm = parentForm;
            // 添加调用方法
            AddFunction("demo_setParemeterValue").Execute += new CfrV8HandlerExecuteEventHandler(SetFristMessage); //设置公司第一条信息
            AddFunction("demo_getParameterValue").Execute += new CfrV8HandlerExecuteEventHandler(InitFrm); //初始化第一条信息
         }


        /// <summary>
        /// 设置公司第一条信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetFristMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Only the first script argument is used, converted with ToString; any further
            // arguments are ignored.
            string valueParameterValue = e.Arguments[0].ToString();
          
            ModThreadBack apimm = new ModThreadBack();
            // TaskName must match the dispatcher's case in SystemBackgroundThread.
            apimm.TaskName = "SetAutomaticFollowUpMessage";
            apimm.Para = valueParameterValue;
            // Nothing is written back to e, so the script gets no result from this call.
            PublicData.Instance._SystemBackgroundThread.AddTask(apimm);
        }

        /// <summary>
        /// 设置公司第一条信息 服务器调用
        /// </summary>
        /// <param name="param">第一条信息</param>
        /// <returns>服务器返回结果，失败时为 null</returns>
        public static SetParaResultModel SetFristMessageServer(string param)
        {
            try
            {
                List<SetParameterInfoTypeAndValue> lspInfo = new List<SetParameterInfoTypeAndValue>();
                // For param "Welcome" the request carries one setting, COMPANY_SLOGAN = "Welcome",
                // for the current site.
                lspInfo.Add(new SetParameterInfoTypeAndValue() { key = "COMPANY_SLOGAN", value = param });
                SetParameterRquestModel smm = new SetParameterRquestModel() { siteid = PublicData.Instance.InitData.WebSiteID, settings = lspInfo };
                return ServiceHelper.SetParameter(smm);
            }
            catch (Exception ex)
            {
                // The log entry uses the script function name, and callers must check for null.
                ErrorLog.AddDebug("demo_setParemeterValue", ex); return null;
            }
        }

        /// <summary>
        /// 初始化第一条信息事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InitFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Reading needs no input, so the task carries an empty parameter.
            string valueParameterValue = "";
            ModThreadBack mm = new ModThreadBack();
            mm.TaskName = "GetFristMessage";
            mm.Para = valueParameterValue;
            PublicData.Instance._SystemBackgroundThread.AddTask(mm);
        }

        /// <summary>
        /// 初始化第一条信息
        /// </summary>
        /// <returns>第一条信息</returns>
        public static string InitFrmServer()
        {
            try
            {
                string[] lsKeys = new string[] { "COMPANY_SLOGAN" };
                return ServiceHelper.GetParameter(PublicData.Instance.InitData.WebSiteID, lsKeys);
            }
            catch (Exception ex)
            {
                // A failure gives "", which looks the same as an empty slogan.
                ErrorLog.AddDebug("demo_getParameterValue", ex); return "";
            }
        }
    }
}
