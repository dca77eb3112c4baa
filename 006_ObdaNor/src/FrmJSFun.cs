/*
 * Exposes named functions to page script through a JSObject: window controls, opening links, a
 * queued request channel, a footer info push and a spreadsheet export request. GetData turns a
 * call's arguments into a TaskWorker, appends it to a static queue and starts the BackgroundWorker
 * if it is idle. bgw_DoWork reads the head item and dispatches on its first argument to
 * FrmJSAPI_Info. bgw_RunWorkerCompleted passes any result to the page's IframeCallBack, removes
 * the head and restarts the worker while items remain, so queued requests run one at a time in
 * arrival order.
 */
using Chromium.Remote.Event;
using Net.HtmlUI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

using ObdaNor.Model;
using ObviNor.Common;
namespace ObdaNor
{
    /// <summary>
    /// Each name registered in the constructor becomes callable from page script and runs the
    /// matching handler below against the main form.
    /// </summary>
    class FrmJSFun : JSObject
    {
        /// <summary>
        /// Drains taskWorkers one item per run, off the UI thread; its completion handler starts
        /// the next run.
        /// </summary>
        BackgroundWorker bgw;
        /// <summary>
        /// Window that the handlers act on, and the channel through which results reach the page
        /// via ExecuteJavascript.
        /// </summary>
        frmMain parentForm;
        internal FrmJSFun(frmMain parentForm)
        {
            bgw = new BackgroundWorker();
            // Stored as object, so every dispatch in bgw_DoWork casts it back to FrmJSAPI_Info.
            _info = new FrmJSAPI_Info();
            this.parentForm = parentForm;
            // The strings passed to AddFunction are the names page script calls, so renaming one
            // breaks the matching script.
            AddFunction("ShowDevTools").Execute += new CfrV8HandlerExecuteEventHandler(ShowDevTools);
            AddFunction("minWindow").Execute += new CfrV8HandlerExecuteEventHandler(minWindow);
            AddFunction("closeWindow").Execute += new CfrV8HandlerExecuteEventHandler(closeWindow);
            AddFunction("maxWindow").Execute += new CfrV8HandlerExecuteEventHandler(maxWindow);
            AddFunction("OpenUrl").Execute += new CfrV8HandlerExecuteEventHandler(OpenUrl);
            AddFunction("GetData").Execute += new CfrV8HandlerExecuteEventHandler(GetData);
            this.AddFunction("hostFrmMain").Execute += new CfrV8HandlerExecuteEventHandler(hostFrmMain);
            AddFunction("talkexcelall").Execute += new CfrV8HandlerExecuteEventHandler(Talkexcelall);
            bgw.WorkerSupportsCancellation = true;
            // Both handlers are wired here, before GetData can call RunWorkerAsync, so the first
            // queued request is processed and followed up.
            bgw.DoWork += new DoWorkEventHandler(bgw_DoWork);
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_RunWorkerCompleted);
        }
        /// <summary>
        /// Static, so it is shared by all FrmJSFun instances while each instance has its own bgw.
        /// The head is the request in progress and stays in the list until bgw_RunWorkerCompleted
        /// removes it.
        /// </summary>
        static List<TaskWorker> taskWorkers = new List<TaskWorker>();
        private object _info;
        private void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            List<string> args = null;
            string action;
            // With an empty queue the run ends with Result left null, so no callback reaches the
            // page.
            bool canRun = taskWorkers.Count > 0;
            if (!canRun)
            {
                return;
            }
            // Reads the head without removing it; removal happens in the completion handler, which
            // runs on the UI thread.
            TaskWorker taskWorker = taskWorkers[0];
            args = taskWorker.args;
            // The whole list, action name included, is handed to the API method. For example,
            // GetData("GetCompanyInfo", "x") yields args ["GetCompanyInfo", "x"].
            action = args[0];
            // An action that matches no case leaves Result null: the page gets no callback, but
            // the queue still advances.
            switch (action)
            {
                case "GetVisitorArchives":
                    e.Result = ((FrmJSAPI_Info)_info).GetVisitorArchives(args);
                    break;

                case "SetReportList":
                    ((FrmJSAPI_Info)_info).SetReportList(args);
                    break;

                case "SetCompanyBanner":
                    e.Result = ((FrmJSAPI_Info)_info).SetCompanyBanner(args);
                    break;

                case "deleteBindInfo":
                    e.Result = ((FrmJSAPI_Info)_info).deleteBindInfo(args);
                    break;

                case "SetCrad":
                    e.Result = ((FrmJSAPI_Info)_info).SetCrad(args);
                    break;

                case "GetReturnVisitFriendsInfor":
                    e.Result = ((FrmJSAPI_Info)_info).GetReturnVisitFriendsInfor(args);
                    break;

                case "SetInformation":
                    e.Result = ((FrmJSAPI_Info)_info).SetInformation(args);
                    break;

                case "GetGuidAndQrImg":
                    e.Result = ((FrmJSAPI_Info)_info).GetGuidAndQrImg(args);
                    break;

                case "SetFloatInfo":
                    e.Result = ((FrmJSAPI_Info)_info).SetFloatInfo(args);
                    break;

                case "GetCompanyInfo":
                    e.Result = ((FrmJSAPI_Info)_info).GetCompanyInfo(args);
                    break;

                case "GetChatWithPagingSyn":
                    e.Result = ((FrmJSAPI_Info)_info).GetChatWithPagingSyn(args);
                    break;

                case "UpSystemParaMessageInfor":
                    e.Result = ((FrmJSAPI_Info)_info).UpSystemParaMessageInfor(args);
                    break;

                case "GetSystemParaMessageInfor":
                    e.Result = ((FrmJSAPI_Info)_info).GetSystemParaMessageInfor(args);
                    break;

                case "SetImgURL":
                    e.Result = ((FrmJSAPI_Info)_info).SetImgURL(args);
                    break;

                case "GetMessage":
                    e.Result = ((FrmJSAPI_Info)_info).GetMessage(args);
                    break;

                case "QueryVisitFriendsInfor":
                    e.Result = ((FrmJSAPI_Info)_info).QueryVisitFriendsInfor(args);
                    break;

                case "editQrCodeInfo":
                    e.Result = ((FrmJSAPI_Info)_info).editQrCodeInfo(args);
                    break;

                case "SetAppletTopInfo":
                    e.Result = ((FrmJSAPI_Info)_info).SetAppletTopInfo(args);
                    break;

                case "GetHomeData":
                    e.Result = ((FrmJSAPI_Info)_info).GetHomeData(args);
                    break;

                case "GetSiteMessage":
                    e.Result = ((FrmJSAPI_Info)_info).GetSiteMessage(args);
                    break;

                case "GetMessageRed":
                    e.Result = ((FrmJSAPI_Info)_info).GetMessageRed(args);
                    break;

                case "InitQrCodeInfo":
                    e.Result = ((FrmJSAPI_Info)_info).InitQrCodeInfo(args);
                    break;

                case "StartBacthReturnVisit":
                    e.Result = ((FrmJSAPI_Info)_info).StartBacthReturnVisit(args);
                    break;

                case "GetCusInfor":
                    e.Result = ((FrmJSAPI_Info)_info).GetCusInfor(args);
                    break;

                case "GetOfflineMsg":
                    e.Result = ((FrmJSAPI_Info)_info).GetOfflineMsg(args);
                    break;

                case "GetReportList":
                    e.Result = ((FrmJSAPI_Info)_info).GetReportList(args);
                    break;

                case "downLoadImg"://下载图片
                    // Unlike the other cases, this call also receives the main form.
                    e.Result = ((FrmJSAPI_Info)_info).downLoadImg(args, (frmMain)parentForm);
                    break;

                case "DownLoadSDK":
                    // Runs on the worker thread and ignores args. An empty path skips the download
                    // and leaves Result null.
                    string path = (string)parentForm.SelectDirUrlMainData();
                    bool isEmptyPath = path.Length == 0;
                    //路径不为空执行
                    if (!isEmptyPath)
                    {
                        e.Result = ((FrmJSAPI_Info)_info).DownLoadSDK(path);
                    }
                    break;

                case "GetHistoryData":
                    e.Result = ((FrmJSAPI_Info)_info).GetHistoryData(args);
                    break;

                case "DownLoadVoiceSyn":
                    e.Result = ((FrmJSAPI_Info)_info).DownLoadVoiceSyn(args);
                    break;

                case "GetAysData":
                    e.Result = ((FrmJSAPI_Info)_info).GetAysData(args);
                    break;

                case "AddReturnVisitSyn":
                    e.Result = ((FrmJSAPI_Info)_info).AddReturnVisitSyn(args);
                    break;

                case "SetInFoByCid":
                    e.Result = ((FrmJSAPI_Info)_info).SetInFoByCid(args);
                    break;

                case "SetOpeningCompanyProfile":
                    e.Result = ((FrmJSAPI_Info)_info).SetOpeningCompanyProfile(args);
                    break;

                case "GetInFoByCid":
                    e.Result = ((FrmJSAPI_Info)_info).GetInFoByCid(args);
                    break;

                case "SetOpeningRemarks":
                    e.Result = ((FrmJSAPI_Info)_info).SetOpeningRemarks(args);
                    break;

                case "SetOpeningTelplay":
                    e.Result = ((FrmJSAPI_Info)_info).SetOpeningTelplay(args);
                    break;

                case "SetOpeningAddinWechat":
                    e.Result = ((FrmJSAPI_Info)_info).SetOpeningAddinWechat(args);
                    break;

                case "SetMessage":
                    e.Result = ((FrmJSAPI_Info)_info).SetMessage(args);
                    break;

                case "GetQrImgData":
                    e.Result = ((FrmJSAPI_Info)_info).GetQrImgData(args);
                    break;

                case "GetAysDataHead":
                    e.Result = ((FrmJSAPI_Info)_info).GetAysDataHead(args);
                    break;

                case "UpdateVisitorArchives":
                    e.Result = ((FrmJSAPI_Info)_info).UpdateVisitorArchives(args);
                    break;

                case "GetCusAuth":
                    e.Result = ((FrmJSAPI_Info)_info).GetCusAuth(args);
                    break;

                case "GetJurisdiction":
                    // The only action whose API call takes no arguments.
                    e.Result = ((FrmJSAPI_Info)_info).GetJurisdiction();
                    break;
            }
        }
        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // An exception thrown inside bgw_DoWork arrives here as e.Error rather than
                // propagating, so a failed request sends nothing to the page but is still removed
                // below.
                bool resultNotNull = e.Error == null && e.Result != null;
                bool cannext = false;
                string str = null;
                if (resultNotNull)
                {
                    str = e.Result.ToString();
                    // The result's text must be a JSON object for JObject.Parse. Formatting.None
                    // writes it on one line, and it is embedded as the argument literal of the
                    // script call.
                    JObject _j = JObject.Parse(str);
                    parentForm.ExecuteJavascript("IframeCallBack(" + _j.ToString(Formatting.None) + ")");
                }
                // The finished request is removed only now, after its callback, which keeps the
                // head in place while it runs.
                taskWorkers.RemoveAt(0);
                cannext = taskWorkers.Count > 0;
                // RunWorkerAsync can be called from this event because the worker is no longer
                // busy when RunWorkerCompleted fires. Items added by GetData during the run are
                // picked up here.
                if (cannext)
                {
                    //继续执行
                    bgw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSFun-bgw_RunWorkerCompleted:" + ex.ToString());
            }
        }

        /// <summary>
        /// Like the other window handlers, it does nothing when no parent form is set.
        /// </summary>
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            if (parentForm != null)
            {
                parentForm.ShowDevTools();
            }
        }

        private void minWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (parentForm != null)
            {
                parentForm.WindowState = FormWindowState.Minimized;
            }
        }

        private void closeWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (parentForm != null)
            {
                parentForm.Close();
            }
        }
        /// <summary>
        /// Toggles between Maximized and Normal. A minimized window goes to Maximized because only
        /// the Maximized state switches back.
        /// </summary>
        private void maxWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (parentForm != null)
            {
                if (parentForm.WindowState == FormWindowState.Maximized)
                {
                    parentForm.WindowState = FormWindowState.Normal;
                }
                else
                {
                    parentForm.WindowState = FormWindowState.Maximized;
                }
            }
        }
        /// <summary>
        /// <para>开启任务</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Any exception while building or queuing the request is logged, and nothing is
            // returned to the script.
            try
            {
                List<string> args;

                TaskWorker taskWorker = new TaskWorker();

                args = new List<string>();
                // Each V8 argument is converted with ToString, so numbers and objects arrive as
                // their string form. Element 0 is the action name read by bgw_DoWork.
                for (int i = 0; i < e.Arguments.Length; i++)
                {
                    var item = e.Arguments[i].ToString();
                    args.Add((string)item);
                }
                taskWorker.args = args;
                taskWorkers.Add(taskWorker);
                // When the worker is busy, the new item waits and the completion handler starts it
                // after the earlier items, which keeps first-in, first-out order.
                bool isAdd = bgw.IsBusy == false;
                if (isAdd)
                {
                    bgw.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSFun-GetData:" + ex.ToString());
            }
        }

        private void OpenUrl(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string url = e.Arguments[0].ToString();
            Uri uri;
            // Only absolute http or https URLs are handed to Process.Start; anything else is
            // ignored without any reply to the page.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(url);
            }
        }
        /// <summary>
        /// Pushes the site id and the authorization end time to the page's GetBottomInfoSyn. The
        /// JSON is written indented, which is still a valid object literal inside the script call.
        /// </summary>
        private void hostFrmMain(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jsInitData = new JObject();
            jsInitData.Add("siteid", LRPara.SITEID);
            jsInitData.Add("endtime", LRPara.AuthMaxTime);
            parentForm.ExecuteJavascript("GetBottomInfoSyn(" + jsInitData.ToString() + ")");
        }

        /// <summary>
        /// Takes the export list text as the first argument, asks where to save it, and queues a
        /// "GetTalkexcelall" task that carries the list and the chosen path.
        /// </summary>
        private void Talkexcelall(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject result = new JObject();
            string jalist;
            if (e.Arguments != null && e.Arguments.Length != 0)
            {
                jalist = e.Arguments[0].ToString();
                try
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    DateTime dtnow = DateTime.Now;
                    // The suggested name is the prefix, then a 14-digit yyyyMMddHHmmss timestamp,
                    // then ".xls", although the filter also offers .xlsx.
                    saveFileDialog.FileName = "历史记录" + dtnow.ToString("yyyyMMddHHmmss") + ".xls";
                    saveFileDialog.Filter = "Excel（*.xls）|*.xls|Excel（*.xlsx）|*.xlsx";
                    string path = "";
                    // A cancelled dialog leaves path as "", and the task is still queued with that
                    // empty filepath.
                    bool ok = saveFileDialog.ShowDialog() == DialogResult.OK;
                    if (ok)
                    {
                        path = saveFileDialog.FileName;
                    }
                    result.Add("jalist", jalist);
                    result.Add("filepath", path);
                    ModThreadBack request = new ModThreadBack();
                    request.TaskName = "GetTalkexcelall";
                    request.RequestPara = result.ToString();
                    // The export itself is carried out elsewhere, by the handler of the task queue
                    // for this task name.
                    PublicData.Instance.InitData.ProcessingTasks.AddTask(request);
                }
                catch (Exception ex)
                {
                    MyDebug.debug("导出excel任务异常", ex);
                    // Sends the result object as filled so far, possibly only partly, back to
                    // GetBottomInfoSyn.
                    parentForm.ExecuteJavascript("GetBottomInfoSyn(" + result.ToString() + ")");
                }
            }
            else
            {
                // With no arguments, an empty JSON object is sent to GetBottomInfoSyn and no task
                // is queued.
                parentForm.ExecuteJavascript("GetBottomInfoSyn(" + result.ToString() + ")");
            }

        }
    }
}
