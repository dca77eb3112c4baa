/*
 * Exposes functions that the embedded Chromium page can call from JavaScript and turns each call
 * into background work for the host form. The constructor registers every JavaScript name against
 * a handler. Most handlers do not answer the page directly: they pack a task name and a JSON or
 * empty parameter string into a ModThreadBack and queue it on the shared
 * PublicData.Instance.InitData.ProcessingTasks list, so any result reaches the page later through
 * whatever processes that queue. The two permission checks instead return a value to the page at
 * once. The only state held here is the parent form, used to show error messages in the
 * "main-iframe" frame.
 */
namespace TalleRel.BusinessLogic
{
    using TalleRel.Common;
    using TalleRel.Model;
    using Net.HtmlUI;
    using Net.HtmlUI;
    using Newtonsoft.Json.Linq;
    using System;

    /// <summary>
    /// Each AddFunction name is the identifier the page script calls, and the handler attached to
    /// its Execute event runs on that call.
    /// </summary>
    internal class HomeDataBLL : JSObject
    {
        /// <summary>
        /// Set in the constructor and used only in the catch blocks, to reach the browser frame
        /// that shows error messages.
        /// </summary>
        private frmMain pForm;

        internal HomeDataBLL(frmMain parentForm)
        {
            base.AddFunction("GetHomeData").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.GetHomeData);
            this.AddFunction("SynchroData").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.SynchroData);
            this.pForm = parentForm;
            this.AddFunction("CheckCompanyWhetherOpening").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.CheckCompanyWhetherOpening);
            this.AddFunction("CheckCompanyWhetherOpeningHistory").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.CheckCompanyWhetherOpeningHistory);
            this.AddFunction("DownLoadSDK").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(DownLoadSDK);
            this.AddFunction("IfShowRedFDot").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.IfShowRedFDot);
            this.AddFunction("LevelMessageIfShowRedFDot").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(this.LevelMessageIfShowRedFDot);
        }

        /// <summary>
        /// 获取首页数据
        /// </summary>
        public void GetHomeData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The date range is sent as JSON with the keys "starttime" and "endtime".
                JObject jObject1 = new JObject();
                ModThreadBack t = new ModThreadBack();
                string beginTime = string.Empty;
                string strEnd = string.Empty;

                #region 获取查询条件
                // With no arguments or an empty first argument, the range defaults to the whole
                // current day: "yyyy-MM-dd" to the same date plus " 23:59:00".
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    DateTime dt = DateTime.Now;
                    beginTime = dt.ToString("yyyy-MM-dd");   //起始时间 当天
                    strEnd = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:00";
                }
                else
                {
                    // The page is expected to pass start and end dates. The end date gets "
                    // 23:59:00" appended so that the whole last day is included. If only one
                    // argument is given, reading the second throws and the catch block runs.
                    beginTime = e.Arguments[0].ToString();
                    strEnd = e.Arguments[1].ToString() + " 23:59:00";
                }

                jObject1.Add("starttime", beginTime);
                jObject1.Add("endtime", strEnd);
                #endregion

                t.TaskName = "GetHomeData";
                t.RequestPara = jObject1.ToString();
                // Queuing the task is the last step, so a failure in building the parameters means
                // no task is added.
                PublicData.Instance.InitData.ProcessingTasks.AddTask(t);

            }
            catch(Exception ex)
            {
                // On any exception the error is logged and a message is shown in the page's
                // main-iframe instead of being returned.
                MyDebug.debug("添加获取首页数据任务异常", ex);
                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(页面初始化失败)");
            }
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        public void SynchroData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack t = new ModThreadBack();
            JObject jObject1 = new JObject();
            try
            {
                string beginTime = string.Empty, endTime = string.Empty;
                // Unlike GetHomeData, there is no default range. Both arguments are required and
                // are sent unchanged, with no time added to the end date. A missing argument ends
                // in the catch block.
                beginTime = e.Arguments[0].ToString();
                endTime = e.Arguments[1].ToString();
                jObject1.Add("starttime", beginTime);
                jObject1.Add("endtime", endTime);

                t.TaskName = "SynchroData";
                t.RequestPara = jObject1.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(t);
            }
            catch(Exception ex)
            {
                MyDebug.debug("同步数据异常", ex);
                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(para reeor)");
            }
        }

        /// <summary>
        /// 查询判断是否显示首页红点
        /// </summary>
        public void IfShowRedFDot(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack modThread = new ModThreadBack();
            modThread.TaskName = "IfShowRedFDot";
            // Sends an empty parameter string, whereas DownLoadSDK sends null.
            modThread.RequestPara = "";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(modThread);
        }

        /// <summary>
        /// 官方消息是否显示首页红点
        /// </summary>
        public void LevelMessageIfShowRedFDot(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack modThread = new ModThreadBack();
            modThread.TaskName = "LevelMessageIfShowRedFDot";
            modThread.RequestPara = "";
            PublicData.Instance.InitData.ProcessingTasks.AddTask(modThread);
        }

        /// <summary>
        /// 查询判断是否有权限
        /// </summary>
        private void CheckCompanyWhetherOpening(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Always returns SystemPara.Error as a string, whatever the arguments, without
            // checking anything.
            e.SetReturnValue(Chromium.Remote.CfrV8Value.CreateString(Common.SystemPara.Error));
        }

        /// <summary>
        /// 查询判断是否有权限 （历史记录）
        /// </summary>
        private void CheckCompanyWhetherOpeningHistory(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Returns the stored SystemPara.strLookHisAuth value as it is.
            e.SetReturnValue(SystemPara.strLookHisAuth);
        }

        /// <summary>
        /// 下载SDK
        /// </summary>
        public void DownLoadSDK(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack modThread = new ModThreadBack();
            modThread.TaskName = "DownLoadSDK";
            // No parameters are sent; the task name alone identifies the work.
            modThread.RequestPara = null;
            PublicData.Instance.InitData.ProcessingTasks.AddTask(modThread);
        }
    }
}
