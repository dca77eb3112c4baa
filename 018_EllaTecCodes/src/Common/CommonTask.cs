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

                MainForm = frmmain;

                // This runs on the caller's thread before any background work is started.
                CreateRequestPayPageCodeInteraction(frmmain);//常规公用的方法

                InitPlatformInteraction(frmmain);

                Thread dispatchthread = new Thread(new ThreadStart(RunDispatchMonitor));
                ThreadHelp.SetThreadDefaultX2(dispatchthread, true);
                dispatchthread.Start();

                Thread orderthread = new Thread(new ThreadStart(RunOrderMonitor));
                ThreadHelp.SetThreadDefaultX2(orderthread, true);
                orderthread.Start();

                Task.Factory.StartNew(() => RunSyncWork());

                Task.Factory.StartNew(() => RunPoolWork());

                #region 订制平台订单获取
                string[] dingZhiSites = new string[] { "20191108yk99" };
                // Only counts the configured tasks. The custom-site fetch job starts only if at
                // least one task's SiteId matches an entry in dingZhiSites. With no match, no job
                // is started.
                Boolean ExistsSites = AsApplication.SwtTaskList.GetCountByExpression(a => dingZhiSites.Contains(a.SiteId)) > 0;
                if (ExistsSites)
                {
                    Task.Factory.StartNew(() => RunDingZhiSiteWork());
                }
                #endregion 

                //订单超时监控
                Thread timeoutthread = new Thread(new ThreadStart(GuestsWaitTimeoutBusiness));
                ThreadHelp.SetThreadDefaultX2(timeoutthread, true);
                timeoutthread.Start();

                Task.Factory.StartNew(RunAfterTimeoutWork);

                // The HTTP tracker is set up last and only when SystemPara says to save to the
                // database. It depends on Sys_Para_Load having run.
                if (SystemPara.IsSaveHttpTrackerToDB)
                {
                    InitHttpTracker(frmmain);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "InitTask");
            }
        }
    }
}
