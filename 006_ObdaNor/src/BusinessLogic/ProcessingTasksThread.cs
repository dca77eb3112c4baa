/*
 * Queues background work items and runs them one at a time on a single background thread, handing
 * each result back to the browser page hosted in pForm. Callers enqueue with AddTask from any
 * thread, and AsyncTask takes items in first-in, first-out order through GetOneTask; both sides
 * share one lock over m_List. StartThread must run, and pForm must be set, before queued work can
 * complete.
 */
using System;
using System.Collections.Generic;
using ObdaNor.Model;
using System.Threading;
using Net.HtmlUI;
using Chromium;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObdaNor.Dal;
using ObviNor.Common;

namespace ObdaNor.BusinessLogic
{
    public class ProcessingTasksThread
    {
        /// <summary>
        /// Only writer locks are taken, so this works as a plain mutual-exclusion lock over m_List.
        /// </summary>
        private ReaderWriterLock m_Lock;
        private Thread th;
        private List<ModThreadBack> m_List;
        public frmMain pForm { get; set; }
        public ProcessingTasksThread()
        {
            m_Lock = new ReaderWriterLock();
            m_List = new List<ModThreadBack>();
        }
        public void StartThread()
        {
            // Repeat calls do nothing once the worker exists, so each instance starts at most one
            // worker.
            if (th == null)
            {
                th = new Thread(new ThreadStart(AsyncTask));
                th.IsBackground = true;
                th.Start();
            }
        }
        public void Exit()
        {
            try
            {
                bool a = th != null;
                if (a)
                {
                    th.Abort();
                }
            }
            catch { }
        }
        public void AddTask(ModThreadBack modback)
        {
            try
            {
                // A timeout of -1 waits without limit.
                this.m_Lock.AcquireWriterLock(-1);
                m_List.Add(modback);
            }
            catch { }
            finally
            {
                this.m_Lock.ReleaseWriterLock();
            }
        }
        private ModThreadBack GetOneTask()
        {
            ModThreadBack modback = null;
            try
            {
                // A writer lock is taken even for the read, because the head item is removed in
                // the same locked step.
                this.m_Lock.AcquireWriterLock(-1);
                if (m_List.Count == 0)
                {
                    return null;
                }
                // The caller gets the object returned by Clone on the head item, and the queued
                // entry is then removed.
                modback = (ModThreadBack)m_List[0].Clone();

                m_List.RemoveAt(0);
            }
            catch (Exception e)
            {
            }
            finally
            {
                this.m_Lock.ReleaseWriterLock();
            }

            return modback;
        }
        private void AsyncTask()
        {
            while (true)
            {
                try
                {
                    // Drains the queue with a 500 ms pause after each task; once it is empty, the
                    // loop breaks and the outer loop waits 1000 ms before polling again.
                    while (true)
                    {
                        ModThreadBack modback = GetOneTask();
                        if (modback != null)
                        {
                            string resultJson = "";
                            string taskname = modback.TaskName;
                            // Only this task name does any work; items with any other name are
                            // dequeued and dropped.
                            if (taskname == "GetTalkexcelall")
                            {
                                resultJson = DaoHistorical.GetTalkexcelall(modback.RequestPara);                                
                                // resultJson is the text of a JSON object, so it is pasted
                                // directly into the script as the callback's argument.
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("TalkexcelallCallback(" + resultJson + ")");                            
                            }
                        }
                        else
                        {
                            break;
                        }
                        Thread.Sleep(500);
                    }
                    Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                    // Failures are logged and the outer loop resumes polling, so one bad task does
                    // not stop the worker.
                    MyDebug.debug("处理任务异常", e);
                }
            }
        }
    }
}
