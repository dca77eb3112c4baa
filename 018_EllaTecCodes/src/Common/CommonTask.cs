using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using System.Windows.Forms;
using EllaTec.Codes.Model;
using EllaTec.Codes.Pool;

using System.Security.Cryptography;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 常规的任务操作
    /// </summary>
    public partial class CommonTask
    {
        private static bool 已显示软件 = false;

        /// <summary>The main form the loops report to (RunSystemTask reads it; it stood in no piece).</summary>
        private static frmMain t3bHeYFp26;

        /// <summary>
        /// 是否执行任务。只有点击执行任务按钮的时候，此项才为True。
        /// </summary>
        public static bool IsStart = false;

        /// <summary>
        /// 注：依赖于系统参数，所以需要Sys_Para_Load方法执行之后执行此功能。 
        /// </summary>
        public static void InitTask(frmMain frmmain)
        {
            // A failure at any step is only logged, so the steps after it never run. Threads and
            // tasks started before the failure keep running.
            try
            {
                //初始化创建线程
                IsStart = true;

                t3bHeYFp26 = frmmain;
                EllaTec.Codes.Tasks.GuestsWaitReplyTimeoutAlertTask.Init(frmmain);

                // CreateRequestPayPageCodeInteraction(frmmain) and InitPlatformInteraction(frmmain) stand nowhere:
                // the background loops below are the ones that exist (CommonTask.2/.3/.5, EllaTec.CommonTask).

                // the periodic jobs (settings sync, version check, leaving messages, ...): CommonTask.2
                Thread dispatchthread = new Thread(new ThreadStart(Tick));
                dispatchthread.IsBackground = true;
                dispatchthread.Start();

                // the system task (my sessions, notices): CommonTask.3
                Thread orderthread = new Thread(new ThreadStart(RunSystemTask));
                orderthread.IsBackground = true;
                orderthread.Start();

                // hosting (托管) messages: CommonTask.5; Baidu smart-consult auto answers: EllaTec.CommonTask
                Task.Factory.StartNew(() => TuoGuanSendMsg());

                Task.Factory.StartNew(() => BaiduZNZX_AutoAnswer());

                #region 订制平台订单获取
                string[] dingZhiSites = new string[] { "20191108yk99" };
                // Only counts the configured tasks. The custom-site fetch job starts only if at
                // least one task's SiteId matches an entry in dingZhiSites. With no match, no job
                // is started.
                Boolean ExistsSites = AsApplication.SwtTaskList.GetCountByExpression(a => dingZhiSites.Contains(a.SiteId)) > 0;
                if (ExistsSites)
                {
                    // RunDingZhiSiteWork (the custom site's order fetch) stands nowhere: no job is started.
                }
                #endregion 

                //订单超时监控
                Thread timeoutthread = new Thread(new ThreadStart(GuestsWaitTimeoutBusiness));
                timeoutthread.IsBackground = true;
                timeoutthread.Start();

                // RunAfterTimeoutWork stands nowhere: GuestsWaitTimeoutBusiness above is the timeout job.

                // The HTTP tracker is set up last and only when SystemPara says to save to the
                // database. It depends on Sys_Para_Load having run.
                if (SystemPara.IsSaveHttpTrackerToDB)
                {
                    EllaTec.Codes.Tasks.AsyncHttpTrackerTask.Init(frmmain);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "InitTask");
            }
        }
    }
}
