/*
 * Runs a single background worker that drains a first-in, first-out queue of named tasks. For each
 * task it calls a data-access method and sends the result to the page's "main-iframe" frame by
 * running a JavaScript callback there. AddTask, called from other threads, and the worker's
 * GetOneTask share m_List under m_Lock. SystemPara.Error is also shared: the "GetAuth" task sets
 * it, and while it is non-empty AddTask can reject tasks before they are queued. Callers must set
 * pForm before tasks run, then call StartThread, and may stop the worker with Exit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net.Sockets;

using System.Windows.Forms;
using Newtonsoft.Json;
using TalleRel.Model;
using TalleRel.Common;
using TalleRel.Dal;

namespace TalleRel.BusinessLogic
{
    public class ProcessingTasksThread
    {
        /// <summary>
        /// Guards every access to m_List. Only the writer side is ever taken, because both adding
        /// and taking a task change the list, so it behaves as a plain mutual-exclusion lock.
        /// </summary>
        private ReaderWriterLock m_Lock;

        /// <summary>
        /// The pending tasks in arrival order. New tasks go on the end and the worker takes them
        /// from index 0. There is no size limit, and duplicates are kept and run once each.
        /// </summary>
        private List<ModThreadBack> m_List;

        /// <summary>
        /// The main form whose Chromium browser receives every callback. It is read on each task,
        /// so a null value makes the script call throw inside the try blocks.
        /// </summary>
        public frmMain pForm { get; set; }
        /// <summary>
        /// Holds the one worker thread. It stays null until StartThread runs.
        /// </summary>
        private Thread th = null;

        public ProcessingTasksThread()
        {
            m_Lock = new ReaderWriterLock();
            m_List = new List<ModThreadBack>();
        }

        public void StartThread()
        {
           // Creates the thread only on the first call. Later calls return without starting a
           // second worker.
           if (this.th == null)
            {
                this.th = new Thread(this.AsyncTask);
                // As a background thread it does not keep the process alive after the foreground
                // threads end.
                this.th.IsBackground = true;
                this.th.Start();
            }
        }

        public void Exit()
        {
            try
            {
                if (this.th != null)
                {
                    // Stops the worker from outside. th is not reset to null afterwards, so a
                    // later StartThread call creates no new thread. Any exception from Abort is
                    // swallowed.
                    this.th.Abort();
                }
            }
            catch { }
        }

        public void AddTask(ModThreadBack modback)
        {
            try
            {
                // A timeout of -1 waits with no limit until the lock is free.
                m_Lock.AcquireWriterLock(-1);

                // This gate drops a task when three things hold at once: an error message is
                // stored, the task is not "GetAuth", and strLookHisAuth equals "0". "GetAuth" is
                // exempt so the check that sets or clears the error can still be queued.
                if(SystemPara.Error.Length>0 && modback.TaskName!= "GetAuth" && SystemPara.strLookHisAuth == "0")
                {
                    // JsonConvert.ToString with a single-quote delimiter turns the text into a
                    // quoted JavaScript string literal and escapes inner quotes. For example, an
                    // error x'y becomes 'x\'y', so the page gets UnifiedResponse('x\'y').
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("UnifiedResponse(" + JsonConvert.ToString(SystemPara.Error, '\'') + ")");
                    // The task is discarded, not queued. Returning from inside try still runs the
                    // finally block, so the lock is released.
                    return;
                }
                // Any exception raised while holding the lock, including one from the script call,
                // is swallowed, and the task is then not added.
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

        private ModThreadBack GetOneTask()
        {
            ModThreadBack modback = null;
            try
            {
                // A writer lock is needed here too, because taking a task removes it from the
                // shared list.
                m_Lock.AcquireWriterLock(-1);

                if (m_List.Count == 0)
                {
                    // An empty queue gives null, which the worker reads as "nothing to do". The
                    // finally block still releases the lock.
                    return null;
                }

                // The worker gets a copy made by the task's Clone method. The copy is taken before
                // removal, so if Clone throws, the task stays at the head and null is returned.
                modback = (ModThreadBack)m_List[0].Clone();

                // Removing index 0 shifts the remaining items forward. The next call then sees the
                // next-oldest task.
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

        /// <summary>
        /// 异步任务方法
        /// </summary>
        private void AsyncTask()
        {
               
                // The loop has no exit condition. It ends only when the thread is aborted or the
                // process exits.
                while (true)
                {
                    try
                    {
                        
                            //从队列里取出第一条任务
                            ModThreadBack modback = GetOneTask();
                            // When the queue is empty, the worker polls again after one second. A
                            // task added during that wait can sit unprocessed for up to a second.
                            if (modback == null)
                            {
                                Thread.Sleep(1000);
                                continue;
                            }

                            string result = "";

                            // Each branch below compares this name by exact, case-sensitive string
                            // equality. A name that matches no branch is taken off the queue and
                            // produces no callback.
                            string TaskName = modback.TaskName;

                            // The branches form a chain of separate if statements, not else-if.
                            // Each name is tested against every branch, and because the names
                            // differ, at most one branch runs.
                            if (TaskName == "GetCompanyInfo")
                            {
                                // Most results are pasted into the script unquoted, so each must
                                // already be a valid JavaScript expression such as JSON text. An
                                // empty result yields InitCallback(), a call with no argument.
                                result = DaoCompany.GetCompanyInfo();
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("InitCallback(" + result + ")");
                            }

                            if (TaskName == "SetAppletTopInfo")
                            {
                                result = DaoCompany.SetAppletTopInfo(modback.RequestPara);
                            // SetCompanyCallback is the shared reply for several company-setting
                            // tasks. The page cannot tell from the callback name which of them
                            // finished.
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + result + ")");
                            }
                            if (TaskName == "SetFirstMsg")
                            {
                                result = DaoCompany.SetFirstMsg(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + result + ")");
                            }
                            
                            if (TaskName == "SetCradPara")
                            {
                                result = DaoCompany.SetCradPara(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + result + ")");
                            }

                            if (TaskName == "SetBanner")
                            {
                                result = DaoCompany.SetBanner(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + result + ")");
                            }

                            if (TaskName == "SavePara")
                            {
                                // Parameter saves and reads each answer through their own
                                // Syn-prefixed callback.
                                result = DaoPara.SavePara(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynSavePara(" + result + ")");
                            }
                            if (TaskName == "GetPara")
                            {
                                result = DaoPara.GetPara(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetPara(" + result + ")");
                            }

                            if (TaskName == "CompanySetPara")
                            {
                                result = DaoCompany.SetPara(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + result + ")");
                            }

                            if (TaskName == "SetParas")
                            {
                                result = DaoCompany.SetParas(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + result + ")");
                            }

                            if (TaskName == "SelMessageRemarks")
                            {
                                result = DaoMessageRecordData.SelMessageRemarks(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynSelMessageRemarksback(" + result + ")");
                            }
                            if (TaskName == "GetPcpsPara")
                            {
                                // Makes the same DaoPara.GetPara call as "GetPara" but answers
                                // through a different callback, so the page can route the two
                                // requests separately.
                                result =  DaoPara.GetPara(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetPcpsPara(" + result + ")");
                            }

                            if (TaskName == "GetQrImgHis")
                            {
                                // "GetQrImgHis" and "GetQrImgData" run the same query and differ
                                // only in which page callback receives the result.
                                result = DaoAnalysisData.GetQrImgData(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetQrImgHisSyn(" + result + ")");
                            }
                            if (TaskName == "GetQrImgData")
                            {
                                result = DaoAnalysisData.GetQrImgData(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetQrImgDataSyn(" + result + ")");
                            }

                        if (TaskName == "SaveImg")
                            {
                                result = DaoSaveImg.SaveImg(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynSaveImg(" + result + ")");
                            }
                            if (TaskName == "ShowView")
                            {
                                result = DaoSaveImg.ShowView(modback.RequestPara);
                                // Unlike most branches, this result is quoted as a single-quoted
                                // string literal before it is passed. The text therefore does not
                                // need to be valid JavaScript on its own.
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynHasTGPageBack(" + JsonConvert.ToString(result, '\'') + ")");
                            }
                            if (TaskName == "DeleteCacheItem")
                            {
                                result = DaoReturnVisit.DeleteCacheItem(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynDeleteCacheItemback(" + result + ")");
                            }

                            if (TaskName == "DownLoadSDK")
                            {
                                // The form's directory selection is called from this worker
                                // thread. An empty string returned from it skips the download, and
                                // the page then gets no callback.
                                string hostpath = pForm.SelectDirUrlMainData();
                                if (hostpath.Length != 0)
                                {
                                    // The file name is joined to the chosen folder with a
                                    // backslash. The integer result from the download is passed to
                                    // the page as a bare number.
                                    int b = HttpUtil.DownFriendFile("https://files.example/ZoosWechatSDK.rar", hostpath + "\\ZoosWechatSDK.rar");
                                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("DownLoadSDKResult(" + b + ")");
                                }
                            }


                            if (TaskName == "GetSystemParaMessageInfor")
                            {
                                result = DaoMessageRecordData.GetSystemParaMessageInfor(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetSystemParaMessageInforback(" + result + ")");
                            }

                            if (TaskName == "UpSystemParaMessageInfor")
                            {
                                result = DaoMessageRecordData.UpSystemParaMessageInfor(modback.RequestPara);
                              pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynUpSystemParaMessageInforback(" + result + ")");
                            }

                            if (TaskName == "SynchroData")
                            {
                                // Synchronisation reads from DaoHomeData.GetCommpanyCusATalkMsg
                                // with the request parameters.
                                result = DaoHomeData.GetCommpanyCusATalkMsg(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynchroDataback(" + result + ")");
                            }
                            if (TaskName == "GetAysData")
                            {
                                result = DaoAnalysisData.GetAysData(modback.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetAysDataSyn(" + result + ")");
                            }

                            if (TaskName == "GetData")
                            {
                                // This query takes no request parameters. RequestPara is ignored
                                // for this task.
                                result = DaoAnalysisData.GetData();
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("AysGetDataSyn(" + result + ")");
                            }

                            if (TaskName == "GetChatWithPaging")
                            {
                                result = DaoHistorical.GetChatWithPaging(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("HistoryTableCallback(" + result + ")");
                            }

                            if (TaskName == "AteStartReturnVisit")
                            {
                                result = DaoReturnVisit.AteStartReturnVisit(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynAteStartReturnVisitback(" + result + ")");
                            }

                            if (TaskName == "GetHomeData")
                            {
                                result = DaoHomeData.InItGetData(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetHomeDataSyn(" + result + ")");
                            }

                            if (TaskName == "GetRobotAuth")
                            {
                                // The robot authorisation query also takes no request parameters.
                                result = DaoRobot.GetRobotAuth();
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SysGetRobotAuth(" + result + ")");
                            }
                            if (TaskName == "GetAuth")
                            {
                                // Stores the check result in the shared SystemPara.Error. A
                                // non-empty value makes AddTask start rejecting non-"GetAuth"
                                // tasks while strLookHisAuth is "0". An empty value lifts that
                                // rejection.
                                SystemPara.Error = AsycDataBLL.CheckLRIDIsQickApp();
                                // Uses the same single-quoted encoding as AddTask's rejection
                                // path, so the page receives UnifiedResponse with a string in both
                                // cases.
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("UnifiedResponse(" + JsonConvert.ToString(SystemPara.Error, '\'') + ")");
                            }

                            if (TaskName == "GetVisitorArchives")
                            {
                                // Visitor archive reads and updates go through DaoHistorical and
                                // answer through their own callbacks.
                                result = DaoHistorical.GetVisitorArchives(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetVisitorArchivesCallback(" + result + ")");
                            }

                            if (TaskName == "UpdateVisitorArchives")
                            {
                                result = DaoHistorical.UpdateVisitorArchives(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("UpdateVisitorArchivesCallback(" + result + ")");
                            }

                            if (TaskName == "GetMessageRecordData")
                            {
                                result = DaoMessageRecordData.GetMessageRecordData(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetMessageRecordDataSyn(" + result + ")");
                            }

                            if (TaskName == "UpdateMessageRecord")
                            {
                                result = DaoMessageRecordData.UpdateMessageRecord(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("UpdateMessageRecordSyn(" + result + ")");
                            }
                            if (TaskName == "BacthUpdateMessageRecord")
                            {
                                // The batch update has its own callback, separate from the
                                // single-record update above.
                                result = DaoMessageRecordData.BacthUpdateMessageRecord(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BacthUpdateMessageRecordSyn(" + result + ")");
                            }
                            if (TaskName == "InitBindInfoFrm")
                            {
                                result = DaoSetBindInfor.InitBindInfoFrm(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("initBindIndoFrmSyn(" + result + ")");
                            }

                            if (TaskName == "GetInFoByCid")
                            {
                                result = DaoHistorical.GetInFoByCid(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("InFoByCidCallback(" + result + ")");
                            }

                            // Record synchronisation answers through SynMessageRecordDataSyn.
                            if (TaskName == "SynMessageRecordData")
                            {
                                result = DaoMessageRecordData.SynMessageRecordData(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynMessageRecordDataSyn(" + result + ")");
                            }

                            if (TaskName == "AddReturnVisit")
                            {
                                // Adding a return visit goes through DaoHistorical, while the
                                // other return-visit tasks below use DaoReturnVisit.
                                result = DaoHistorical.AddReturnVisit(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetReturnVisitCallback(" + result + ")");
                            }

                            if (TaskName == "GetReturnVisitFriendsInfor")
                            {
                                result = DaoReturnVisit.GetReturnVisitFriendsInfor(modback.RequestPara);
                                this.pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetReturnVisitFriendsInforback(" + result + ")");
                            }
                            if (TaskName == "StartBacthReturnVisit")
                            {
                                result = DaoReturnVisit.StartBacthReturnVisit(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynStartBacthReturnVisitback(" + result + ")");
                            }
                            if (TaskName == "QueryReturnVisit")
                            {
                                result = DaoReturnVisit.Query(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynQueryReturnVisitDataback(" + result + ")");
                            }
                            // The name is all lower case, and the equality test is case-sensitive,
                            // so "SendSubscribe" would match nothing.
                            if (TaskName == "sendsubscribe")
                            {
                                result = DaoHistorical.SendSubscribe(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BtnSubscribeCallback(" + result + ")");
                            }
                            if (TaskName == "QuerySubscribe")
                            {
                                result = DaoReturnVisit.QuerySubscribe(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynQuerySubscribeDataback(" + result + ")");
                            }

                            if (TaskName == "GetAboutToExpireFormIdClient")
                            {

                                // The client list comes back through a Syn-prefixed callback like
                                // the other return-visit queries.
                                result = DaoReturnVisit.GetAboutToExpireFormIdClient(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetAboutToExpireFormIdClientback(" + result + ")");
                            }
                            if (TaskName == "GetTalkexcelall")
                            {
                                result = DaoHistorical.GetTalkexcelall(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("TalkexcelallCallback(" + result + ")");
                            }
                            if (TaskName == "BisJoinPublicityPage")
                            {
                                result = DaoPara.BisJoinPublicityPage(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynBisJoinPublicityPageback(" + result + ")");
                            }
                            if (TaskName == "SetInFoByCid")
                            {
                                result = DaoHistorical.SetInFoByCid(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetInFoByCidCallback(" + result + ")");
                            }

                            if (TaskName == "GetGuidAndQRCode")
                            {
                                // No request parameters are passed. The result is handed to
                                // GetGuidAndQRCodeCallback as returned.
                                result = DaoSetBindInfor.GetGuidAndQRCode();
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetGuidAndQRCodeCallback(" + result + ")");
                            }

                            if (TaskName == "SetBindInfo")
                            {
                                result = DaoSetBindInfor.SetBindInfo(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetBindInfoSyn(" + result + ")");
                            }
                            if (TaskName == "DeleteBindInfo")
                            {
                                result = DaoSetBindInfor.DeleteBindInfo(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("DeleteBindInfoSyn(" + result + ")");
                            }
                            // The two red-dot checks call separate DaoHomeData methods and have
                            // separate callbacks.
                            if (TaskName == "LevelMessageIfShowRedFDot")
                            {
                                result = DaoHomeData.LevelMessageIfShowRedFDot(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetLevelMessageIfShowRedFDotSyn(" + result + ")");
                            }
                            if (TaskName == "IfShowRedFDot")
                            {
                                result = DaoHomeData.IfShowRedFDot(modback.RequestPara);
                                pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetIfShowRedFDtSyn(" + result + ")");
                            }

                            // Every dequeued task is followed by a half-second pause, even when no
                            // branch matched. A steady stream of tasks is therefore handled at
                            // about two per second.
                            Thread.Sleep(500);
                        }
                    catch (Exception ds)
                    {
                    // A failure in any branch is logged and the loop continues. The failed task
                    // was already removed from the queue, so it is not retried, and the
                    // half-second pause is skipped for that round.
                    MyDebug.debug("处理任务异常", ds);
                }

            }
        }
    }
}
