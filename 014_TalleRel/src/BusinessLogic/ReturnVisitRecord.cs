/*
 * Exposes seven functions to the page's JavaScript, each of which turns a script call into a
 * queued background task instead of doing the work itself. Every handler copies the first script
 * argument, as a string, into a new ModThreadBack, tags it with a fixed TaskName, and adds it to
 * the shared ProcessingTasks list, then returns at once. When building or queueing the task
 * throws, the handler logs the exception and shows the error text in the "main-iframe" frame
 * through its showMessage function. The handlers share no state apart from pForm and that queue.
 */
using Chromium;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using System;
using System.Runtime;
using System.Runtime.CompilerServices;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// 回访业务逻辑
    /// </summary>
    public partial class ReturnVisitRecord : JSObject
    {
        /// <summary>
        /// Stores the form, whose browser is used to report errors, and binds each handler to the
        /// Execute event of a script-visible function, so a script call runs the handler directly
        /// and gets control back as soon as the task is queued.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ReturnVisitRecord(frmMain parentForm)
        {
            InitBase();
            pForm = parentForm;

            // Each string is the exact function name the page's script calls, so renaming one here
            // changes what the page must call.
            AddFunction("Query").Execute += new CfrV8HandlerExecuteEventHandler(Query);
            AddFunction("QuerySubscribe").Execute += new CfrV8HandlerExecuteEventHandler(QuerySubscribe);
            AddFunction("GetReturnVisitFriendsInfor").Execute += new CfrV8HandlerExecuteEventHandler(GetReturnVisitFriendsInfor);
            AddFunction("StartBacthReturnVisit").Execute += new CfrV8HandlerExecuteEventHandler(StartBacthReturnVisit);
            AddFunction("GetAboutToExpireFormIdClient").Execute += new CfrV8HandlerExecuteEventHandler(GetAboutToExpireFormIdClient);
            AddFunction("AteStartReturnVisit").Execute += new CfrV8HandlerExecuteEventHandler(AteStartReturnVisit);
            AddFunction("DeleteCacheItem").Execute += new CfrV8HandlerExecuteEventHandler(DeleteCacheItem);
        }

        /// <summary>
        /// 查询二维码通知列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Query(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack modThreadBack = new Model.ModThreadBack();
                modThreadBack.TaskName = "QueryReturnVisit";
                // Only the first script argument is read; it is passed on unparsed. A call with no
                // arguments makes the index throw, which ends in the catch below and shows a
                // failure message instead of queueing anything.
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                //帐号检查之后所有业务操作必须异步处理
                Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);

            }
            catch (Exception ex)
            {
                Common.MyDebug.debug("添加保存二维码信息任务异常", ex);
                // SerializeObject turns the message into a quoted, escaped JSON string literal, so
                // quotes or line breaks in ex.Message cannot break the generated showMessage call.
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");

            }
        }

        /// <summary>
        /// 查询未备注的订阅模板消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QuerySubscribe(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack modThreadBack = new Model.ModThreadBack();
                // Same flow as Query; TaskName is the only field that differs between the tasks
                // these handlers put on the queue.
                modThreadBack.TaskName = "QuerySubscribe";
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                //帐号检查之后所有业务操作必须异步处理
                Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);

            }
            catch (Exception ex)
            {
                Common.MyDebug.debug("查询订阅消息任务异常", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");

            }
        }
        /// <summary>
        /// 获取超过指定时间未打电话好友
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetReturnVisitFriendsInfor(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack modThreadBack = new Model.ModThreadBack();
                // The argument string is queued as given, so any parameters for the friend lookup
                // must already be encoded in it by the page.
                modThreadBack.TaskName = "GetReturnVisitFriendsInfor";
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                //帐号检查之后所有业务操作必须异步处理
                Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);
            }
            catch (Exception ex)
            {
                Common.MyDebug.debug("获取准备回访好友信息任务异常", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");

            }
        }
        /// <summary>
        /// 启动回访
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartBacthReturnVisit(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack modThreadBack = new Model.ModThreadBack();
                // Starting the batch only queues the request; the page gets no result from this
                // call, only the error message if queueing fails.
                modThreadBack.TaskName = "StartBacthReturnVisit";
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                //帐号检查之后所有业务操作必须异步处理
                Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);
            }
            catch (Exception ex)
            {
                Common.MyDebug.debug("获取准备回访好友信息任务异常", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");

            }
        }


        /// <summary>
        /// 查询即将过期的formid人员
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetAboutToExpireFormIdClient(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack modThreadBack = new Model.ModThreadBack();
                // Failures here log a text of their own but show the page the same "查询失败" (query
                // failed) prefix as the other query handlers.
                modThreadBack.TaskName = "GetAboutToExpireFormIdClient";
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                //帐号检查之后所有业务操作必须异步处理
                Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);
            }
            catch (Exception ex)
            {
                Common.MyDebug.debug("即将过期的formid人员查询", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");

            }
        }
        /// <summary>
        /// 启动formid回访
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AteStartReturnVisit(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack modThreadBack = new Model.ModThreadBack();
                modThreadBack.TaskName = "AteStartReturnVisit";
                // As in the other handlers, the page's argument is not checked here; whatever
                // string it holds is queued as the request.
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                //帐号检查之后所有业务操作必须异步处理
                Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);
            }
            catch (Exception ex)
            {
                Common.MyDebug.debug("即将过期的formid人员回访", ex);
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("查询失败：" + ex.Message) + ")");

            }
        }

        /// <summary>
        /// 删除服务端缓存的即将过期数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteCacheItem(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Model.ModThreadBack modThreadBack = new Model.ModThreadBack();
                modThreadBack.TaskName = "DeleteCacheItem";
                // Deletion is requested by queueing like every other handler; the server-side
                // cache is not touched during this call.
                modThreadBack.RequestPara = e.Arguments[0].ToString();
                //帐号检查之后所有业务操作必须异步处理
                Common.PublicData.Instance.InitData.ProcessingTasks.AddTask(modThreadBack);
            }
            catch (Exception ex)
            {
                Common.MyDebug.debug("删除对应(即将过期的formid人员)服务端缓存", ex);
                // Unlike the other handlers, the message shown starts with "删除失败" (delete failed)
                // rather than "查询失败" (query failed).
                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showMessage(" + Newtonsoft.Json.JsonConvert.SerializeObject("删除失败：" + ex.Message) + ")");

            }
        }
    }
}
