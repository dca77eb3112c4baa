/*
 * Lets the page's script start return-visit work: the constructor registers six script-callable
 * functions on this JSObject, each bound to a handler below. Every handler copies the script's
 * first argument as a string into a ModThreadBack, tags it with a task name and adds it to the
 * shared PublicData.Instance.InitData.ProcessingTasks queue, so the work is done by whatever
 * consumes that queue, not here. If building or queuing the task throws, the handler logs it and
 * calls showMessage in the "main-iframe" frame through the parent form kept in pForm.
 */
using Chromium.Remote.Event;
using TalleRel.Common;
using TalleRel.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Converters;
using System.Data.SQLite;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// 回访记录
    /// </summary>
    public partial class ReturnVisitRecord : JSObject
    {
        //构造函数
        internal ReturnVisitRecord(frmMain parentForm) : base()
        {
            // The form is kept so the catch blocks can reach its Chromium browser and report
            // errors to the page.
            pForm = parentForm;

            // The string passed to AddFunction is the name the page's script calls, so renaming it
            // here breaks those calls.
            var jsFunction1 = this.AddFunction("Query");
            jsFunction1.Execute += new CfrV8HandlerExecuteEventHandler(Query);

            var jsFunction2 = this.AddFunction("GetReturnVisitFriendsInfor");
            jsFunction2.Execute += new CfrV8HandlerExecuteEventHandler(GetReturnVisitFriendsInfor);

            var jsFunction3 = this.AddFunction("StartBacthReturnVisit");
            jsFunction3.Execute += new CfrV8HandlerExecuteEventHandler(StartBacthReturnVisit);

            ///获取即将过期的FormId的人员
            var jsFunction6 = this.AddFunction("GetAboutToExpireFormIdClient");
            // Method-group form, the same as the explicit delegate construction used above.
            jsFunction6.Execute += GetAboutToExpireFormIdClient;

            ///添加即将过期的formId人员的回访
            var jsFunction4 = this.AddFunction("AteStartReturnVisit");
            jsFunction4.Execute += AteStartReturnVisit;

            ///删除服务端缓存本次即将过期的formlId人员
            var jsFunction5 = this.AddFunction("DeleteCacheItem");
            jsFunction5.Execute += DeleteCacheItem;
        }

        /// <summary>
        /// 查询回访记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Query(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The handler sets no return value, so the script gets nothing back from the call
                // itself; it only learns of failures through showMessage.
                ModThreadBack modThreadBack = new ModThreadBack();
                // If the script calls with no arguments, indexing Arguments[0] throws, which the
                // catch below turns into a "查询失败" message.
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                modThreadBack.TaskName = "QueryReturnVisit";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);//加入到处理任务
            }
            catch (Exception ex)
            {
                MyDebug.debug("添加保存二维码信息任务异常", ex);
                // SerializeObject makes the text a quoted, escaped JavaScript string, so a quote
                // in ex.Message cannot break the call: a"b becomes showMessage("查询失败：a\"b").
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");
            }
        }

        /// <summary>
        /// 查询准备回访好友信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetReturnVisitFriendsInfor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack modThreadBack = new ModThreadBack();
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                // The same argument string as Query is queued; only the task name tells the
                // consumer which work to do.
                modThreadBack.TaskName = "GetReturnVisitFriendsInfor";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);//加入到处理任务
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取准备回访好友信息任务异常", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");
            }
        }

        /// <summary>
        /// 开始批量回访
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartBacthReturnVisit(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack modThreadBack = new ModThreadBack();
                // TaskName and RequestPara may be set in either order; both only need to be set
                // before AddTask.
                modThreadBack.TaskName = "StartBacthReturnVisit";
                modThreadBack.RequestPara = e.Arguments[0].ToString();

                PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);//加入到处理任务
            }
            catch (Exception ex)
            {
                MyDebug.debug("获取准备回访好友信息任务异常", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");
            }
        }

        /// <summary>
        /// 查询即将过期的formId人员
        /// </summary>
        private void GetAboutToExpireFormIdClient(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack modThreadBack = new ModThreadBack();
                modThreadBack.TaskName = "GetAboutToExpireFormIdClient";
                // The argument is queued unparsed, so its format is checked only by the task's
                // consumer.
                modThreadBack.RequestPara = e.Arguments[0].ToString();

                PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);//加入到处理任务
            }
            catch (Exception ex)
            {
                MyDebug.debug("即将过期的formid人员查询", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");
            }
        }

        /// <summary>
        /// 回访本次查询即将过期的formId的人员
        /// </summary>
        private void AteStartReturnVisit(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack modThreadBack = new ModThreadBack();
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                // Queues the return visit for the people found by the GetAboutToExpireFormIdClient
                // task.
                modThreadBack.TaskName = "AteStartReturnVisit";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);//加入到处理任务
            }
            catch (Exception ex)
            {
                MyDebug.debug("即将过期的formid人员回访", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");
            }
        }

        /// <summary>
        /// 删除服务端缓存(即将过期的FormId人员)
        /// </summary>
        private void DeleteCacheItem(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                ModThreadBack modThreadBack = new ModThreadBack();
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                // Queues removal of the server-side cache of the people about to expire.
                modThreadBack.TaskName = "DeleteCacheItem";
                PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);//加入到处理任务
            }
            catch (Exception ex)
            {
                MyDebug.debug("删除对应(即将过期的formid人员)服务端缓存", ex);
                // This is the only handler whose error text starts with "删除失败" instead of "查询失败".
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + JsonConvert.SerializeObject("删除失败：" + ex.Message) + ")");
            }
        }
    }
}
