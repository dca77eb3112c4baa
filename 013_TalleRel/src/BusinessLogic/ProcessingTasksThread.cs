/*
 * Runs one background worker that drains a first-in, first-out queue of ModThreadBack requests.
 * For each request it calls the data-access method that matches TaskName and sends the result back
 * to the page by executing a JavaScript callback in the frame named main-iframe of pForm's
 * browser. Callers enqueue with AddTask, and the worker dequeues with GetOneTask; both take the
 * writer side of m_Lock, so only one thread touches m_List at a time. The shared static
 * SystemPara.Error links the two sides: a GetAuth task sets it, and while it is non-empty AddTask
 * answers every other task with an error callback instead of queueing it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// pForm has to be set before the first AddTask call or dequeued task, because neither method
    /// checks it for null before reaching the browser.
    /// </summary>
    public class ProcessingTasksThread
    {
        /// <summary>
        /// Guards m_List. Only the writer lock is ever taken, with an infinite timeout (-1), so it
        /// acts as a plain mutual-exclusion lock between AddTask callers and the worker.
        /// </summary>
        private ReaderWriterLock m_Lock;
        /// <summary>
        /// 线程
        /// </summary>
        private Thread th;

        /// <summary>
        /// Pending requests in arrival order: AddTask appends at the end and GetOneTask removes
        /// index 0.
        /// </summary>
        private List<Model.ModThreadBack> m_List;

        /// <summary>
        /// Main form whose embedded browser receives every callback; the DownLoadSDK task also asks
        /// it for a target folder.
        /// </summary>
        public frmMain pForm { get; set; }

        public ProcessingTasksThread()
        {
            m_Lock = new ReaderWriterLock();
            m_List = new List<Model.ModThreadBack>();
        }
        /// <summary>
        /// 启动线程
        /// </summary>
        public void StartThread()
        {
            // Repeated calls do nothing: only the first call creates and starts the worker.
            if (th == null)
            {
                th = new Thread(AsyncTask);
                // A background thread does not keep the process alive once the foreground threads
                // have ended.
                th.IsBackground = true;
                th.Start();
            }
        }
        /// <summary>
        /// 退出线程
        /// </summary>
        public void Exit()
        {
            try
            {
                if (th != null)
                {
                    // Abort raises ThreadAbortException inside AsyncTask. Its catch block logs it,
                    // but the runtime rethrows it after the catch, so the endless loop ends. Any
                    // exception from Abort itself is swallowed here.
                    th.Abort();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Queues one request unless an authorization error is recorded. Example: with
        /// SystemPara.Error set, a SavePara request is dropped and the page receives
        /// UnifiedResponse with that error text, while a GetAuth request is still queued so
        /// authorization can run again.
        /// </summary>
        public void AddTask(TalleRel.Model.ModThreadBack modback)
        {
            try
            {
                // The lock is taken before the error check, so the rejection callback below runs
                // while the lock is held and the worker cannot dequeue in the meantime.
                m_Lock.AcquireWriterLock(-1);
                // A null Error or a null pForm would throw here. The catch below swallows that
                // exception and the task is not queued, so the caller never learns of the failure.
                if (TalleRel.Common.SystemPara.Error.Length > 0 && (!modback.TaskName.Equals("GetAuth")))
                {
                    // The error text is placed inside single quotes, so it goes through JsString
                    // to keep quotes and line breaks from ending the literal early.
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("UnifiedResponse('" + JsString(TalleRel.Common.SystemPara.Error) + "')");
                    // Returning inside try still runs the finally block, so the writer lock is
                    // released.
                    return;
                }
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

        private static string JsString(string s)
        {
            if (s == null)
            {
                // Null gives an empty literal rather than an exception.
                return "";
            }
            // The input length is only an initial capacity; escapes make the output longer.
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default:
                        // U+2028 and U+2029 end a string literal in older JavaScript engines.
                        // Escaping angle brackets keeps markup such as a closing tag out of the
                        // produced text.
                        if (c < 0x20 || c == '\u2028' || c == '\u2029' || c == '<' || c == '>')
                        {
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Removes and returns a clone of the oldest queued request, or returns null when the queue
        /// is empty; the worker treats null as nothing to do.
        /// </summary>
        private TalleRel.Model.ModThreadBack GetOneTask()
        {
            TalleRel.Model.ModThreadBack modback=null;
            try
            {
                m_Lock.AcquireWriterLock(-1);
                // The early return still releases the lock through finally.
                if (m_List.Count == 0)
                {
                    return null;
                }
                // The clone is taken before RemoveAt, so if cloning throws, the item stays queued,
                // null is returned, and the next poll meets the same item again.
                modback = (TalleRel.Model.ModThreadBack)m_List[0].Clone();
                m_List.RemoveAt(0);
                                                
            }
            catch (Exception e1)
            {
                
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
            return modback;

        }
        /// <summary>
        /// Worker loop: polls the queue, dispatches one request by TaskName, then sleeps. Most
        /// branches cast the data-access result to string and splice it unquoted into the callback
        /// call, so that result has to be a valid JavaScript expression such as JSON text. Only
        /// ShowView and GetAuth pass plain text, escaped with JsString inside quotes.
        /// </summary>
        private void AsyncTask()
        {
            TalleRel.Model.ModThreadBack m = null;
            string tmp;
            string taskName;
            // The loop has no exit condition; it ends only when the thread is aborted or the
            // process ends.
            while (true)
            {
                try
                {
                    tmp = "";
                    m = GetOneTask();
                    if (m == null)
                    {
                        // When the queue is empty the worker waits one second before polling
                        // again, so a newly added task can wait up to about a second before it
                        // starts.
                        Thread.Sleep(1000);
                        continue;
                    }
                    
                    taskName = m.TaskName;
                    // Each case pairs one data-access call with one page callback, and the page
                    // function name has to match exactly. A name not listed falls to default and
                    // is dropped without any reply.
                    switch (taskName)
                    {
                        case "GetSystemParaMessageInfor":
                            tmp = (string)TalleRel.Dal.DaoMessageRecordData.GetSystemParaMessageInfor(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetSystemParaMessageInforback(" + tmp + ")");
                            break;
                        case "SavePara":
                            tmp = (string)TalleRel.Dal.DaoPara.SavePara(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynSavePara(" + tmp + ")");
                            break;
                        case "UpdateMessageRecord":
                            tmp = (string)TalleRel.Dal.DaoMessageRecordData.UpdateMessageRecord(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("UpdateMessageRecordSyn(" + tmp + ")");
                            break;
                        // GetPcpsPara and GetPara run the same DaoPara.GetPara call and differ
                        // only in the callback that receives the result.
                        case "GetPcpsPara":
                            tmp = (string)TalleRel.Dal.DaoPara.GetPara(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetPcpsPara(" + tmp + ")");
                            break;
                        case "GetPara":
                            tmp = (string)TalleRel.Dal.DaoPara.GetPara(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetPara(" + tmp + ")");
                            break;
                        case "GetTalkexcelall":
                            tmp = (string)TalleRel.Dal.DaoHistorical.GetTalkexcelall(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("TalkexcelallCallback(" + tmp + ")");
                            break;
                        case "UpdateVisitorArchives":
                            tmp = (string)TalleRel.Dal.DaoHistorical.UpdateVisitorArchives(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("UpdateVisitorArchivesCallback(" + tmp + ")");
                            break;
                        case "GetGuidAndQRCode":
                            tmp = (string)TalleRel.Dal.DaoSetBindInfor.GetGuidAndQRCode(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetGuidAndQRCodeCallback(" + tmp + ")");
                            break;
                        case "SetInFoByCid":
                            tmp = (string)TalleRel.Dal.DaoHistorical.SetInFoByCid(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetInFoByCidCallback(" + tmp + ")");
                            break;
                        case "SetBindInfo":
                            tmp = (string)TalleRel.Dal.DaoSetBindInfor.SetBindInfo(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetBindInfoSyn(" + tmp + ")");
                            break;
                        case "DeleteBindInfo":
                            tmp = (string)TalleRel.Dal.DaoSetBindInfor.DeleteBindInfo(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("DeleteBindInfoSyn(" + tmp + ")");
                            break;
                        case "GetCompanyAppid":
                            tmp = (string)TalleRel.Dal.DaoCompany.GetCompanyAppid(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetCompanyAppid(" + tmp + ")");
                            break;
                        case "DeleteCacheItem":
                            tmp = (string)TalleRel.Dal.DaoReturnVisit.DeleteCacheItem(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynDeleteCacheItemback(" + tmp + ")");
                            break;
                        case "UpSystemParaMessageInfor":
                            tmp = (string)TalleRel.Dal.DaoMessageRecordData.UpSystemParaMessageInfor(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynUpSystemParaMessageInforback(" + tmp + ")");
                            break;
                        case "GetChatWithPaging":
                            tmp = (string)TalleRel.Dal.DaoHistorical.GetChatWithPaging(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("HistoryTableCallback(" + tmp + ")");
                            break;
                        // GetAuth replaces the shared error and reports it. A non-empty value
                        // makes AddTask reject all later tasks except GetAuth; a zero-length value
                        // lets them through again.
                        case "GetAuth":
                            TalleRel.Common.SystemPara.Error = AsycDataBLL.CheckLRIDIsQickApp();
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("UnifiedResponse('" + JsString(TalleRel.Common.SystemPara.Error) + "')");
                            break;
                        // SetParas, CompanySetPara, SetFirstMsg, SetCradPara, SetBanner and
                        // SetAppletTopInfo all report to SetCompanyCallback, so the callback name
                        // alone does not tell the page which setter finished.
                        case "SetParas":
                            tmp = (string)TalleRel.Dal.DaoCompany.SetParas(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + tmp + ")");
                            break;
                        case "CompanySetPara":
                            tmp = (string)TalleRel.Dal.DaoCompany.SetPara(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + tmp + ")");
                            break;
                        case "SetFirstMsg":
                            tmp = (string)TalleRel.Dal.DaoCompany.SetFirstMsg(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + tmp + ")");
                            break;
                        case "SetCradPara":
                            tmp = (string)TalleRel.Dal.DaoCompany.SetCradPara(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + tmp + ")");
                            break;
                        case "SetBanner":
                            tmp = (string)TalleRel.Dal.DaoCompany.SetBanner(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + tmp + ")");
                            break;
                        case "SetAppletTopInfo":
                            tmp = (string)TalleRel.Dal.DaoCompany.SetAppletTopInfo(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetCompanyCallback(" + tmp + ")");
                            break;
                        case "QueryReturnVisit":
                            tmp = (string)TalleRel.Dal.DaoReturnVisit.Query(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynQueryReturnVisitDataback(" + tmp + ")");
                            break;
                        case "GetInFoByCid":
                            tmp = (string)TalleRel.Dal.DaoHistorical.GetInFoByCid(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("InFoByCidCallback(" + tmp + ")");
                            break;
                        case "GetHomeData":
                            tmp = (string)TalleRel.Dal.DaoHomeData.InItGetData(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetHomeDataSyn(" + tmp + ")");
                            break;
                        case "SynchroData":
                            tmp = (string)TalleRel.Dal.DaoHomeData.GetCommpanyCusATalkMsg(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynchroDataback(" + tmp + ")");
                            break;
                        case "GetReturnVisitFriendsInfor":
                            tmp = (string)TalleRel.Dal.DaoReturnVisit.GetReturnVisitFriendsInfor(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetReturnVisitFriendsInforback(" + tmp + ")");  
                            break;
                        case "GetAboutToExpireFormIdClient":
                            tmp = (string)TalleRel.Dal.DaoReturnVisit.GetAboutToExpireFormIdClient(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynGetAboutToExpireFormIdClientback(" + tmp + ")");
                            break;
                        case "StartBacthReturnVisit":
                            tmp = (string)TalleRel.Dal.DaoReturnVisit.StartBacthReturnVisit(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynStartBacthReturnVisitback(" + tmp + ")");
                            break;
                        // GetCompanyInfo takes no request parameters; RequestPara is ignored for
                        // this task.
                        case "GetCompanyInfo":
                            tmp = (string)TalleRel.Dal.DaoCompany.GetCompanyInfo();
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("InitCallback(" + tmp + ")");
                            break;
                        case "BisJoinPublicityPage":
                            tmp = (string)TalleRel.Dal.DaoPara.BisJoinPublicityPage(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynBisJoinPublicityPageback(" + tmp + ")");
                            break;
                        case "GetMessageRecordData":
                            tmp = (string)TalleRel.Dal.DaoMessageRecordData.GetMessageRecordData(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetMessageRecordDataSyn(" + tmp + ")");
                            break;
                        case "SynMessageRecordData":
                            tmp = (string)TalleRel.Dal.DaoMessageRecordData.SynMessageRecordData(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynMessageRecordDataSyn(" + tmp + ")");
                            break;
                        case "InitBindInfoFrm":
                            tmp = (string)TalleRel.Dal.DaoSetBindInfor.InitBindInfoFrm(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("initBindIndoFrmSyn(" + tmp + ")");
                            break;
                        case "SaveImg":
                            tmp = (string)TalleRel.Dal.DaoSaveImg.SaveImg(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynSaveImg(" + tmp + ")");
                            break;
                        case "AddReturnVisit":
                            tmp = (string)TalleRel.Dal.DaoHistorical.AddReturnVisit(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SetReturnVisitCallback(" + tmp + ")");
                            break;
                        case "GetAysData":
                            tmp = (string)TalleRel.Dal.DaoAnalysisData.GetAysData(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetAysDataSyn(" + tmp + ")");
                            break;
                        case "AteStartReturnVisit":
                            tmp = (string)TalleRel.Dal.DaoReturnVisit.AteStartReturnVisit(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynAteStartReturnVisitback(" + tmp + ")"); 
                            break;
                        case "GetVisitorArchives":
                            tmp = (string)TalleRel.Dal.DaoHistorical.GetVisitorArchives(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetVisitorArchivesCallback(" + tmp + ")");
                            break;
                        case "LevelMessageIfShowRedFDot":
                            tmp = (string)TalleRel.Dal.DaoHomeData.LevelMessageIfShowRedFDot(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetLevelMessageIfShowRedFDotSyn(" + tmp + ")");
                            break;
                        case "GetQrImgData":
                            tmp = (string)TalleRel.Dal.DaoAnalysisData.GetQrImgData(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetQrImgDataSyn(" + tmp + ")");
                            break;
                        // Uses the same GetQrImgData call as the case above; only the callback
                        // differs.
                        case "GetQrImgHis":
                            tmp = (string)TalleRel.Dal.DaoAnalysisData.GetQrImgData(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetQrImgHisSyn(" + tmp + ")");
                            break;
                        case "SelMessageRemarks":
                            tmp = (string)TalleRel.Dal.DaoMessageRecordData.SelMessageRemarks(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SynSelMessageRemarksback(" + tmp + ")");
                            break;
                        // Unlike most other results, this one is treated as plain text: it is
                        // escaped and wrapped in quotes before being passed to showerror.
                        case "ShowView":
                            tmp = (string)TalleRel.Dal.DaoSaveImg.ShowView(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("showerror('" + JsString(tmp) + "')");
                            break;
                        case "BacthUpdateMessageRecord":
                            tmp = (string)TalleRel.Dal.DaoMessageRecordData.BacthUpdateMessageRecord(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("BacthUpdateMessageRecordSyn(" + tmp + ")");
                            break;
                        // The form is asked for a target folder. A zero-length answer means no
                        // download and no callback to the page.
                        case "DownLoadSDK":
                            string dir = (string)pForm.SelectDirUrlMainData();
                            if (dir.Length == 0)
                            {
                                break;
                            }
                            // The file name is joined to the folder with a backslash, e.g. C:\Out
                            // gives C:\Out\DYAppletsSDK.rar. The integer returned by
                            // DownFriendFile is passed unchanged to DownLoadSDKResult.
                            int result = TalleRel.Common.HttpUtil.DownFriendFile("https://sdk.vendor.example/DYAppletsSDK.rar", dir + "\\DYAppletsSDK.rar");
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("DownLoadSDKResult(" + result.ToString() + ")");
                            break;
                        // GetData, like GetRobotAuth below, takes no request parameters.
                        case "GetData":
                            tmp = (string)TalleRel.Dal.DaoAnalysisData.GetData();
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("AysGetDataSyn(" + tmp + ")");
                            break;
                        case "IfShowRedFDot":
                            tmp = (string)TalleRel.Dal.DaoHomeData.IfShowRedFDot(m.RequestPara);
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetIfShowRedFDtSyn(" + tmp + ")");
                            break;
                        case "GetRobotAuth":
                            tmp = (string)TalleRel.Dal.DaoRobot.GetRobotAuth();
                            pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("SysGetRobotAuth(" + tmp + ")");
                            break;
                        // Unknown task names are ignored silently.
                        default:
                            break;
                    }

                    // The worker pauses after every handled task, including ignored ones, so at
                    // most about two tasks start per second even when the queue is full.
                    Thread.Sleep(500);
                }
                catch (Exception e)
                {
                    // A failure in one task is logged and the loop goes on to the next poll. The
                    // failed task is not retried, its page callback is not sent, and the 500 ms
                    // pause above is skipped.
                    TalleRel.Common.MyDebug.debug("处理任务异常",e);
                }
            }
        }

    }
}
