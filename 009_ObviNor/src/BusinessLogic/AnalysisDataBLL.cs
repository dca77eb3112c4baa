/*
 * Exposes script-callable functions to a Chromium-hosted page through a JSObject, binding each
 * registered name to a handler on this class. The date handlers answer at once with strings built
 * from the local clock. The two analysis handlers pass the page's request text to the shared
 * background task queue and return nothing to the script.
 */
using System;
using System.Windows.Forms;

using Net.HtmlUI;
using Chromium.Remote;
using Chromium.Remote.Event;

using ObviNor.Common;
using ObviNor.Model;

namespace ObviNor.BusinessLogic
{
    class AnalysisDataBLL : JSObject
    {
        private frmMain pForm = null;
        internal AnalysisDataBLL(frmMain parentForm)
            : base()
        {
            this.pForm = parentForm;
            // The strings are the names visible to script; "LastMonthDate" is bound to
            // GetLastMonthDate, so the script name differs from the method name.
            this.AddFunction("GetWeekDate").Execute += GetWeekDate;
            this.AddFunction("GetNowMonthDate").Execute += GetNowMonthDate;
            this.AddFunction("LastMonthDate").Execute += GetLastMonthDate;

            this.AddFunction("GetLeavingMessageAnalysis").Execute += GetLeavingMessageAnalysis;
            this.AddFunction("GetChannelAnalysis").Execute += GetChannelAnalysis;
        }

        /// <summary>
        /// Queues a ModThreadBack tagged with this task name and carrying the first argument's
        /// text. Nothing is queued when arguments are missing or that text is empty, and no value
        /// is returned to the script either way.
        /// </summary>
        public void GetLeavingMessageAnalysis(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    ModThreadBack mod = new ModThreadBack();
                    mod.TaskName = "GetLeavingMessageAnalysis";//获取留言统计
                    mod.RequestPara = e.Arguments[0].ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(mod);
                }
            }
        }
        public void GetChannelAnalysis(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments != null && e.Arguments.Length > 0)
            {
                if (!string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    ModThreadBack mod = new ModThreadBack();
                    mod.TaskName = "GetChannelAnalysis";//获取渠道统计
                    mod.RequestPara = e.Arguments[0].ToString();
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(mod);
                }
            }
        }

        public void GetNowDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(DateTime.Now.ToString("yyyy-MM-dd"));
        }
        public void GetWeekDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Seven days before the local current date, zero-padded as year-month-day.
            e.SetReturnValue(DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd"));
        }
        public void GetNowMonthDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(DateTime.Now.ToString("yyyy-MM"));
        }
        public void GetLastMonthDate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Only year and month are printed, so the day clamping of AddMonths has no effect, and
            // in January the result rolls back to December of the prior year.
            e.SetReturnValue(DateTime.Now.AddMonths(-1).ToString("yyyy-MM"));
        }
    }
}
