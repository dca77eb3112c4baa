/*
 * Registers one script-callable function, GetRobotAuth, which queues a "GetRobotAuth" task with no
 * request parameter on the shared ProcessingTasks list and returns at once.
 */
using Chromium;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace TalleRel.BusinessLogic
{
    partial class RobotBLL: JSObject
    {
        object pForm = null;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal RobotBLL(frmMain parentForm)
        {
            InitBase();
            pForm = parentForm;
            AddFunction("GetRobotAuth").Execute += new CfrV8HandlerExecuteEventHandler(GetRobotAuth);
        }
        /// <summary>
        /// 获取当前客户端通知情况
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetRobotAuth(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Unlike the return-visit handlers there is no try/catch, so an exception while
            // queueing leaves the Execute handler instead of being shown on the page; any script
            // arguments are ignored.
            Model.ModThreadBack modThreadBack = null;
            modThreadBack = new Model.ModThreadBack();
            modThreadBack.TaskName = "GetRobotAuth";
            modThreadBack.RequestPara = null;
            //帐号检查之后所有业务操作必须异步处理
            Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);
        }


    }
}
