/*
 * Exposes one script-callable function, GetRobotAuth, which queues a "GetRobotAuth" task with no
 * request parameter on the shared processing queue for later work.
 */
using Chromium.Remote.Event;
using TalleRel.Common;
using TalleRel.Model;
using Net.HtmlUI;

namespace TalleRel.BusinessLogic
{
    internal partial class RobotBLL:JSObject
    {
        private frmMain pForm;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parentForm"></param>
        internal RobotBLL(frmMain parentForm):base()
        {
            pForm = parentForm;

            JSFunction jsFunction1 = this.AddFunction("GetRobotAuth");
            jsFunction1.Execute += new CfrV8HandlerExecuteEventHandler(GetRobotAuth);
        }

        /// <summary>
        /// 获取机器人权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GetRobotAuth(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ModThreadBack modThreadBack = null;
            modThreadBack = new ModThreadBack();
            modThreadBack.TaskName = "GetRobotAuth";
            // No script argument is read, so RequestPara stays null. There is no try/catch here,
            // so an exception from AddTask reaches the caller of Execute.
            modThreadBack.RequestPara = null;
            PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);//加入到处理任务 (添加机器人权限)
        }
    }
}
