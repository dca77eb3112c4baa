/*
 * Exposes home-page operations to the embedded Chromium page as named JavaScript functions and
 * turns each call into a queued background task. The constructor starts the upload thread, keeps
 * the parent form and binds each script-visible name to one handler. Most handlers only build a
 * ModThreadBack with a task name and a request string and add it to the shared ProcessingTasks
 * queue in PublicData; none of them waits for the work to finish. The exception is
 * CheckCompanyWhetherOpening, which answers the script directly.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using TalleRel.Common;
using TalleRel.Model;
using Net.HtmlUI;
using Chromium.Remote;
using Chromium.Remote.Event;
using System.Runtime.CompilerServices;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// Instances act as a script-side object: each function added in the constructor becomes
    /// callable from page script under the given name.
    /// </summary>
    class HomeDataBLL : JSObject
    {
        /// <summary>
        /// Gets or sets the form.
        /// </summary>
        object pForm;
        /// <summary>
        /// Initializes a new instance of the <see cref="HomeDataBLL"/> class.
        /// </summary>
        /// <param name="parentForm">The parent form.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal HomeDataBLL(frmMain parentForm)
        {
            // Runs before the field is set and before any function is bound, so the upload thread
            // is started even if a later binding fails.
            RunUploadFilesThread();
            pForm = parentForm;
            // The string passed to AddFunction is the name page script must call; renaming the
            // method does not change it.
            this.AddFunction("GetHomeData").Execute += new CfrV8HandlerExecuteEventHandler(this.GetHomeData);
            this.AddFunction("SynchroData").Execute += new CfrV8HandlerExecuteEventHandler(this.SynchroData);
            this.AddFunction("IfShowRedFDot").Execute += new CfrV8HandlerExecuteEventHandler(this.IfShowRedFDot);
            this.AddFunction("LevelMessageIfShowRedFDot").Execute += new CfrV8HandlerExecuteEventHandler(this.LevelMessageIfShowRedFDot);
            this.AddFunction("CheckCompanyWhetherOpening").Execute += new CfrV8HandlerExecuteEventHandler(this.CheckCompanyWhetherOpening);
            this.AddFunction("DownLoadSDK").Execute += new CfrV8HandlerExecuteEventHandler(this.DownLoadSDK);
        }
        /// <summary>
        /// 获取首页数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetHomeData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                string starttime = string.Empty;
                string endtime = string.Empty;
                ModThreadBack task;
                JObject requestPara;

                // Custom range applies only when a first argument exists and is non-empty;
                // otherwise the method falls back to today.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    starttime = e.Arguments[0].ToString();
                    // Reads a second argument whenever the first is present; with only one
                    // argument the index fails and the catch block reports the error.
                    endtime = e.Arguments[1].ToString() + " 23:59:00";
                }
                else
                {
                    // Example: with no arguments both ends use today's yyyy-MM-dd text, and the
                    // end gets " 23:59:00" appended, so the range covers today up to 23:59.
                    DateTime time = DateTime.Now;
                    starttime = time.ToString("yyyy-MM-dd");
                    endtime = (time.ToString("yyyy-MM-dd") + " 23:59:00");
                }
                // Serialized to a JSON string below because RequestPara carries text, not an
                // object.
                requestPara = new JObject();
                requestPara.Add("starttime", starttime);
                requestPara.Add("endtime", endtime);
                
                task = new ModThreadBack();
                task.TaskName = "GetHomeData";
                task.RequestPara = requestPara.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
            }
            catch (Exception ex)
            {
                // Any failure while reading arguments or queuing is logged and shown in the page's
                // main-iframe frame instead of reaching the script.
                MyDebug.debug("添加获取首页数据任务异常", ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(页面初始化失败)");
            }
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SynchroData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack task = new ModThreadBack();
            JObject requestPara = new JObject();
            try
            {
                string starttime = string.Empty;
                string endtime = string.Empty;

                // Unlike GetHomeData there is no fallback and no " 23:59:00" suffix: both
                // arguments must be supplied and are sent as given.
                starttime = e.Arguments[0].ToString();
                endtime = e.Arguments[1].ToString();

                requestPara.Add("starttime", starttime);
                requestPara.Add("endtime", endtime);

                task.TaskName = "SynchroData";
                task.RequestPara = requestPara.ToString();
                PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
            }
            catch (Exception ex)
            {
                MyDebug.debug("同步数据异常", ex);
                 
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(para reeor)");
            }
        }

        /// <summary>
        /// 判断是否显示提示小红点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IfShowRedFDot(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack task = new ModThreadBack();

            task.TaskName = "IfShowRedFDot";
            // This task needs no parameters, so an empty string is queued.
            task.RequestPara = "";

            PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
        }

        /// <summary>
        /// 判断是否显示提示小红点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LevelMessageIfShowRedFDot(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack task = new ModThreadBack();

            // Same pattern as IfShowRedFDot, differing only in the task name the queue receives.
            task.TaskName = "LevelMessageIfShowRedFDot";
            task.RequestPara = "";

            PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
        }


        /// <summary>
        /// Checks the company whether opening.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="CfrV8HandlerExecuteEventArgs"/> instance containing the event data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckCompanyWhetherOpening(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Checks nothing: every call returns SystemPara.Error to the script synchronously.
            e.SetReturnValue(SystemPara.Error);
        }

        /// <summary>
        /// 下载SDK
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownLoadSDK(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack task = new ModThreadBack();
            task.TaskName = "DownLoadSDK";
            // Unlike the red-dot tasks, which queue an empty string, this one queues null as its
            // request.
            task.RequestPara = null;

            PublicData.Instance.InitData.ProcessingTasks.AddTask(task);
        }

        /// <summary>
        /// RunUploadFilesThread
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunUploadFilesThread()
        {
            // Static, so it can be called without an instance; the constructor calls it on every
            // construction.
            UploadFilesThread.Instance.RunThread();
        }
    }
}
