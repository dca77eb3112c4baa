/*
 * Runs one background worker that empties a first-in-first-out queue of ModThreadBack tasks shared
 * with the page handlers. AddTask appends under a writer lock from any thread. The AsyncTask loop
 * takes the oldest task through GetOneTask, picks a DAO call by its TaskName, and pushes the
 * result into the "index8" frame by running a named JavaScript callback. pForm must be assigned
 * and StartThread called before queued tasks produce callbacks, and tasks run one at a time in
 * arrival order.
 */
using ObviNor.Common;
using ObviNor.Dal;
using ObviNor.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;

namespace ObviNor.BusinessLogic
{
    public class ProcessingTasksThread
    {
        private  frmMain _pForm;

        /// <summary>
        /// Each dispatch dereferences this form. If it is null, the resulting exception is logged
        /// by the loop, and the task, already removed from the queue, is lost.
        /// </summary>
        public frmMain pForm
        {
            get { return _pForm; }
            set { _pForm = value; }
        }

        /// <summary>
        /// Guards m_List. Both adding and taking use the writer lock, so reader locking is never
        /// used.
        /// </summary>
        private	ReaderWriterLock m_Lock ;
	    private Thread	th ;			    // 线程对象
	    private List<ModThreadBack>	m_List ;		// 使用任务类型列表

        public ProcessingTasksThread()
	    {
		    m_Lock = new ReaderWriterLock() ;
		    m_List = new List<ModThreadBack>() ;
	    }

        /// <summary>
        /// 线程启动
        /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartThread()
	    {
		    // Later calls do nothing once the thread exists. IsBackground lets the process exit
		    // even if Exit is never called.
		    if( th == null)
		    {
			    th = new Thread(new ThreadStart(AsyncTask)) ;
                th.IsBackground = true;
			    th.Start() ;
		    }
	    }

        /// <summary>
        /// 线程退出
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Exit()
        {
            try
            {
                if (th != null)
                {
                    // Abort raises a ThreadAbortException in the worker. The loop's catch cannot
                    // keep the thread running, because that exception is rethrown at the end of
                    // the catch block.
                    th.Abort();
                }
            }
            catch
            {
            }
        }

 
        /// <summary>
        ///处理任务加入
        /// </summary>
        /// <param name="modback"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTask(ModThreadBack modback)
        {
            try
            {
                // A timeout of -1 waits for the lock indefinitely.
                m_Lock.AcquireWriterLock(-1);
                m_List.Add(modback);
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 获取处理任务
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ModThreadBack GetOneTask()
        {
            ModThreadBack modback = null;
            try
            {
                m_Lock.AcquireWriterLock(-1);
                // The early return still passes through finally, so the lock is released on the
                // empty path too.
                if (m_List.Count == 0)
                    return null;
                // Index 0 holds the oldest task, which gives first-in-first-out order. The caller
                // receives the copy made by Clone, while the stored entry is removed.
                modback = m_List[0].Clone();
                m_List.RemoveAt(0);
            }
            catch (Exception)
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
            return modback;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncTask()
        {
            while (true)
            {
                /*定义返回任务*/
                try
                {
                    string strBack = "";
                    ModThreadBack modtask = GetOneTask();
                    if (modtask == null)
                    {
                        // While the queue is empty it is polled once a second, so a new task can
                        // wait up to a second before it starts.
                        Thread.Sleep(1000);
                        continue;
                    }
                    // There is no default case: an unknown task name is dropped silently and is
                    // still followed by the 500 ms pause.
                    switch (modtask.TaskName)
                    {
                        case "SynchroHisData":/*聊天收集同步*/
                            // Convert.ToDateTime parses with the current culture. A request
                            // without a comma makes SynchroDate[1] throw, and that is only logged,
                            // with no callback.
                            string[] SynchroDate = modtask.RequestPara.Split(',');
                            DateTime marStart = Convert.ToDateTime(SynchroDate[0]);
                            DateTime marEnd = Convert.ToDateTime(SynchroDate[1]);
                            strBack = DaoHistorical.SyncHistoryData(marStart, marEnd);
                            // The string result is JavaScript-encoded and wrapped in double
                            // quotes, so the page callback receives one string that it must parse
                            // itself.
                            pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("GetChatHistoryMessage(" + "\"" + HttpUtility.JavaScriptStringEncode(strBack) + "\")");
                            break;
                        case "GetArchive":/*获取档案*/
                            strBack = JsonConvert.SerializeObject(DaoArchive.GetArchive(modtask.RequestPara));
                            pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("GetArchiveCallBack(" + "\"" + HttpUtility.JavaScriptStringEncode(strBack) + "\"" + ")");
                            break;
                        case "UpdateArchive":/*保存档案*/
                            strBack = JsonConvert.SerializeObject(DaoArchive.UpdateArchive(modtask.RequestPara));
                            pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("UpdateArchiveCallBack(" + "\"" + HttpUtility.JavaScriptStringEncode(strBack) + "\"" + ")");
                            break;
                        case "GetHisData":/*获取历史数据: the page's own JSON of the search filters*/
                        case "GetChatWithPaging":/*查询聊天记录*/
                            strBack = DaoHistorical.GetChatWithPaging(modtask.RequestPara);
                            pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("GetChatWithPagingBack(" + "\"" + HttpUtility.JavaScriptStringEncode(strBack) + "\"" + ")");
                            break;
                        case "SetChatContent":/*修改聊天记录中的状态记录*/
                            strBack = DaoHistorical.SetChatContent(modtask.RequestPara);
                            pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("SetChatContentBack(" + "\"" + HttpUtility.JavaScriptStringEncode(strBack) + "\"" + ")");
                            break;
                        case "Talkexcelall":/*导出聊天记录方法*/
                            strBack = DaoHistorical.GetTalkexcelall (modtask.RequestPara);
                            // Here strBack is inserted without quotes, so GetTalkexcelall's result
                            // must already be valid JavaScript expression text, such as a JSON
                            // object. The same holds for the two cases below.
                            pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("TalkexcelallCallBack(" + strBack + ")");
                            break;
                        case "GetLeavingMessageAnalysis":/*获取历史留言递送情况*/
                            strBack = DaoHistorical.GetLeavingMessageAnalysis(modtask.RequestPara);
                            pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("GetLeavingMessageAnalysisCallBack(" + strBack + ")");
                            break;
                        case "GetChannelAnalysis":/*获取历史来源统计*/
                            strBack = DaoHistorical.GetChannelAnalysis(modtask.RequestPara);
                            pForm.Chromium.Browser.GetFrame("index8").ExecuteJavaScript("GetChannelAnalysisCallBack(" + strBack + ")");
                            break;
                    }
                    // The half-second pause after each task means tasks queued back to back start
                    // at least 500 ms apart.
                    Thread.Sleep(500);
                }
                catch (Exception ex)
                {
                    // Any failure, whether in parsing, the DAO or the browser call, is logged and
                    // the loop moves on to the next task; the failed task gets no callback.
                    MyDebug.debug("ProcessingTasksThread", ex);
                }
            }
        }

       
    }
}
