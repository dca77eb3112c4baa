/*
 * Connects a page hosted in Chromium to native code. The constructor registers named functions on
 * this JSObject. The page's GetData calls run one at a time on a single BackgroundWorker, and
 * calls that arrive while it is busy wait in a static first-in-first-out list. bgw_DoWork chooses
 * an action from the first argument and mostly hands off to FrmJavaScriptAPI.
 * bgw_RunWorkerCompleted passes any result to the page's CallBack function and then starts the
 * next waiting call. The other registered functions answer synchronously through SetReturnValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using System.Diagnostics;
using ZenteTo.Common;

namespace ZenteTo
{
    class FrmJavaScriptFun : JSObject
    {
        /// <summary>
        /// The single worker for this instance, so only one GetData request runs at a time; later
        /// requests go into taskworker.
        /// </summary>
        BackgroundWorker bgw;
        /// <summary>
        /// Typed as object, so every use in bgw_DoWork casts it back to FrmJavaScriptAPI.
        /// </summary>
        object frmAPI;
        /// <summary>
        /// Holds the frmMain passed in, but it is cast to HtmlUIForm for script calls and to Form
        /// for window state, so the form must be both.
        /// </summary>
        object parentForm;
        /// <summary>
        /// The pending-request queue. Items are added at the end and taken from index 0. Because
        /// the field is static, every instance of this class shares it.
        /// </summary>
        static List<TaskWorker> taskworker;
        SynData synData;


        /// <summary>
        /// The strings given to AddFunction are the names the page uses to call each handler. The
        /// worker is given its DoWork and completion handlers before the page can send any request.
        /// </summary>
        internal FrmJavaScriptFun(frmMain parentForm)
        {
            this.parentForm = parentForm;
            this.AddFunction("GetData").Execute += new CfrV8HandlerExecuteEventHandler(GetData);
            bgw = new BackgroundWorker(); 
            frmAPI = new FrmJavaScriptAPI();
            bgw.DoWork += new DoWorkEventHandler(bgw_DoWork);
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_RunWorkerCompleted);
            bgw.WorkerSupportsCancellation = true;

            this.AddFunction("ShowDevTools").Execute += new CfrV8HandlerExecuteEventHandler(ShowDevTools);

            this.AddFunction("ApplyTestUse").Execute += new CfrV8HandlerExecuteEventHandler(ApplyTestUse);
           

            this.AddFunction("GetConfigInfo").Execute += new CfrV8HandlerExecuteEventHandler(GetConfigInfo);

            this.AddFunction("IsShowDevTool").Execute += new CfrV8HandlerExecuteEventHandler(IsShowDevTool);
            

            synData = new SynData(parentForm);


            this.AddFunction("OpenUrl").Execute += new CfrV8HandlerExecuteEventHandler(OpenUrl);
        
        }


         #region 静态构造函数
         /// <summary>
         /// Creates the shared queue once, before any instance can queue into it.
         /// </summary>
         static FrmJavaScriptFun()
         {
             taskworker = new List<TaskWorker>();
         }
        #endregion 


        #region 修改是否显示错误信息接口
        /// <summary>
        /// IsDebugType is only ever set to true here, and only while a debugger is attached.
        /// Without a debugger, the value already in PublicData is returned unchanged.
        /// </summary>
        private void IsShowDevTool(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool isShow=Debugger.IsAttached;
            if (isShow)
            {
                PublicData.IsDebugType = Debugger.IsAttached;
            }
            e.SetReturnValue(CfrV8Value.CreateBool(PublicData.IsDebugType));
        }
        #endregion

        #region 获取配置信息接口
        /// <summary>
        /// Returns JSON text, not an object. RUF_BrowserType is true once the current time is later
        /// than PublicData.AuthMaxtime.
        /// </summary>
        private void GetConfigInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject obj = new JObject();
            obj.Add("RUF_AuthEffectType", PublicData.Permission);
            obj.Add("RUF_BrowserType", DateTime.Now > PublicData.AuthMaxtime);
            e.SetReturnValue(CfrV8Value.CreateString(obj.ToString()));
        }
        #endregion

        private void RunSynData()
        {
            synData.RunSynData();
        }

        #region 应用测试版
        /// <summary>
        /// Returns a status string synchronously. An empty string only means the request was passed
        /// to AppSendParaUtil; it does not carry any reply to the request.
        /// </summary>
        private void ApplyTestUse(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Exactly two arguments are required. Any other count returns RUF_ParaError before the
            // client check is made.
            if (e.Arguments == null || e.Arguments.Length != 2)
            {
                e.SetReturnValue(CfrV8Value.CreateString("RUF_ParaError"));
                return;
            }

            if (!PublicData.IsNewClient)
            {
                e.SetReturnValue(CfrV8Value.CreateString("RUF_NotNewClient"));
                return;
            }

            JObject obj = new JObject();
            obj.Add("RUF_CompanyID", (string)PublicData.LrID);
            obj.Add("RUF_UserName", (string)PublicData.LoginName);
            obj.Add("RUF_ApplyType", "ApplyTestUse");
            obj.Add("RUF_Para1", e.Arguments[0].StringValue);
            obj.Add("RUF_Para2", e.Arguments[1].StringValue);
            // The payload is serialised without indentation before it is sent.
            AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "ApplyTestUse", obj.ToString(Formatting.None), "ApplyTestUse");
            e.SetReturnValue(CfrV8Value.CreateString(""));
        }

        /// <summary>
        /// Runs on the worker thread when bgw_DoWork receives its key, and it leaves e.Result null.
        /// The page therefore gets this data only through the lowercase callback function, never
        /// through CallBack.
        /// </summary>
        internal void UpdateAppInfo(List<string> args)
        {
            JObject Param = new JObject();
            Param["RUF_HandlerKey"] = "GetAppInfo";
            JObject ParamRUF_NSpara = new JObject();
            ParamRUF_NSpara["RUF_CompanyID"] = (string)PublicData.LrID;
            // The expiry is sent as a year and month joined by the Chinese year and month
            // characters, with no day or time.
            ParamRUF_NSpara["RUF_AuthMaxtime"] = PublicData.AuthMaxtime.ToString("yyyy年MM月");
            ParamRUF_NSpara["RUF_ClientVersion"] = Application.ProductVersion;
            ParamRUF_NSpara["RUF_LoginName"] = (string)PublicData.LoginName;
            ParamRUF_NSpara["RUF_IsNewClient"] = PublicData.IsNewClient;
            ParamRUF_NSpara["RUF_IsShowApplyInfo"] = PublicData.IsShowApplyInfo;
            ParamRUF_NSpara["RUF_ApplyInfoState"] = PublicData.ApplyInfoState;


            Param["RUF_NSpara"] = ParamRUF_NSpara.ToString().Replace("\\", "");

            ((HtmlUIForm)parentForm).ExecuteJavascript("callback(" + ParamRUF_NSpara + ");");
        }
        #endregion
        #region 最小（化）、最大（化）、关闭窗体
        /// <summary>
        /// args[1] must be JSON holding RUF_BtnType. Unknown values do nothing, and parse errors
        /// are logged instead of thrown.
        /// </summary>
        internal void SetWindow(List<string> args)
        {
            try
            {
                JObject obj = JObject.Parse(args[1]);
                string btnType = obj["RUF_BtnType"].ToString();
                switch (btnType)
                {
                    case "SYF_WindowState_Min":
                        // SetWindow is called from bgw_DoWork on a worker thread, so each window
                        // change goes through Invoke to run on the form's own thread.
                        if (parentForm != null)
                            ((Form)parentForm).Invoke(new Action(() => { ((Form)parentForm).WindowState = FormWindowState.Minimized; }));
                        break;
                    case "SYF_WindowState_Max":
                        if (parentForm != null)
                        {
                            // Acts as a toggle. A maximized window is restored and resized to 80%
                            // of the primary screen's working area; for example, 1920x1040 becomes
                            // 1536x832. Any other state is maximized.
                            if (((Form)parentForm).WindowState == FormWindowState.Maximized)
                            {
                                ((Form)parentForm).Invoke(new Action(() =>
                                {
                                    ((Form)parentForm).WindowState = FormWindowState.Normal;// 应用程序窗体恢复到正常状态
                                    ((Form)parentForm).Width = (int)Math.Round(Screen.PrimaryScreen.WorkingArea.Width * 0.8);
                                    ((Form)parentForm).Height = (int)Math.Round(Screen.PrimaryScreen.WorkingArea.Height * 0.8);
                                }));
                            }
                            else
                            {
                                ((Form)parentForm).Invoke(new Action(() => { ((Form)parentForm).WindowState = FormWindowState.Maximized; }));
                            }
                        }
                        break;
                    case "SYF_WindowState_Close":
                        if (parentForm != null)
                            ((Form)parentForm).Invoke(new Action(() => { ((Form)parentForm).Close(); }));
                        break;
                }
            }
            catch (Exception ex)
            {
                Loger.ErrLog("内部异常", ex.Message);
            }
        }
        #endregion

        #region  回调函数
        /// <summary>
        /// Runs after each worker job. It first sends any result to the page, then starts the next
        /// queued request, so the queue drains one request per completion.
        /// </summary>
        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            // bgw_DoWork catches every exception, so e.Error stays null and reading e.Result here
            // does not throw.
            bool hasnext = false;
            // Jobs that set no result, fail, or have an unknown key leave Result null, and nothing
            // is sent to the page for them.
            if (e.Result != null)
            {


                // The handlers answer JObjects in their own forms ({CallBackApiName, CallBackArgs}, {Success, Data},
                // {resultcode, retdata}) or JSON text; none carries RUF_HandlerKey, so none reached the page:
                // those are handed to CallBack as they are.
                JToken result = e.Result is string text ? JToken.Parse(text) : JToken.FromObject(e.Result);
                JObject obj = result as JObject;

                // Only results carrying RUF_HandlerKey get the wrapped form; everything else falls
                // to the plain branch.
                bool requestSuccess = obj != null && obj.Property("RUF_HandlerKey") != null;
                if (requestSuccess)
                {
                    ((HtmlUIForm)parentForm).ExecuteJavascript("CallBack(" + "{RUF_CompanyID:" + obj["RUF_HandlerKey"] + ", RUF_TransferJson:'" + obj["RUF_NSpara"].ToString().Replace(@"\", @"\\") + "'}" + ");");
                }
                else
                {
                    ((HtmlUIForm)parentForm).ExecuteJavascript("CallBack(" + result.ToString(Formatting.None) + ");");
                }

            }

            // By the time this handler runs, the worker no longer reports busy, so the GetData
            // call below can start the next request straight away.
            hasnext = taskworker.Count > 0;

            if (hasnext)
            {

                GetData();
            }

        }
        #endregion

        #region 显示开发工具
        /// <summary>
        /// Does nothing if there is no parent form.
        /// </summary>
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (parentForm != null)
                ((HtmlUIForm)parentForm).ShowDevTools();
        }
        #endregion

        #region 执行接口请求
        /// <summary>
        /// Expects at least one queued item and is only called after checking the count. If the
        /// worker is busy, the item stays queued until the next completion.
        /// </summary>
        private void GetData()
        {
            if (!bgw.IsBusy)
            {
                List<string> args = taskworker[0].args;
                taskworker.RemoveAt(0);
                bgw.RunWorkerAsync(args);
            }
        }

        /// <summary>
        /// The page's entry point for worker jobs. Each argument's ToString text becomes one list
        /// entry, and the first entry is the key that bgw_DoWork switches on.
        /// </summary>
        void GetData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                List<string> l = new List<string>();

                var jspara = e.Arguments;

                #region 请求调用


                for (int i = 0; i < jspara.Length; i++)
                {
                    var para = jspara[i];
                    l.Add(para.ToString());
                }

                #endregion


                // An idle worker starts at once. Otherwise the request is appended to the shared
                // queue and bgw_RunWorkerCompleted picks it up later.
                if (!bgw.IsBusy)
                {
                    bgw.RunWorkerAsync(l);
                }
                else
                {
                    TaskWorker t = new TaskWorker();
                    t.args = l;
                    taskworker.Add(t);
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Only absolute http or https addresses are passed to Process.Start. Any other text, a
        /// relative path, or another scheme returns without doing anything.
        /// </summary>
        void OpenUrl(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(e.Arguments[0].ToString(), UriKind.Absolute, out uri))
                    return;
                if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                    return;
                System.Diagnostics.Process.Start(uri.AbsoluteUri); 
            }
            catch {

            }

        }


        #region 执行接口请求线程
        /// <summary>
        /// Runs on a worker thread. Whatever a case stores in e.Result is what
        /// bgw_RunWorkerCompleted sends to the page. With no arguments, args[0] throws, the
        /// exception is caught below, and the result stays null.
        /// </summary>
        void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                List<string> args = (List<string>)e.Argument;
                string resultFunKey = args[0];
                switch (resultFunKey)
                {
                   
                    case "3CE2B413517B0C2BCED12346FAF4C085":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetCustomerList(args);
                        break;
                    case "BA0FC6E888595669A08B79F577DFE506":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetQuickTalkData(args);
                        break;
                    // Window commands produce no result; SetWindow does its own marshalling to the
                    // form's thread.
                    case "SYF_SendMsg_UI_SY":
                        SetWindow(args);
                        break;
                    case "RUF_protocol=10009":
                        // Served by the static CommonClass, not by frmAPI.
                        e.Result = CommonClass.GetFensiTypeInfoFromServer();
                        break;
                    case "SYF_WorkStat_UI_SY":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).ExportExcelData(args);
                        break;
                    case "317B3FB242AA1203E289E193EE0C12C1":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetHistoryArgs(args);
                        break;
                    case "SYF_WorkStat_ReplyStatistics__SY":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).RecvMsgTypeConfig(args);
                        break;
                    case "SYF_WorkStat_ContactList_SY":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).ExportExcelHistoryData(args);
                        break;
                    case "SYF_ProfileInfo":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).PublishMenuList(args);
                        break;
                    case "SYF_WorkStat_ContactList_UI_SY":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).ExportHtmlHistoryData(args);
                        break;
                    case "SYS_LoadVoice":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).PlayVoice(args);
                        break;
                    // The data reaches the page directly from UpdateAppInfo, so no result is set.
                    case "RUF_ArticlesManage_Show_UI_SY":
                        UpdateAppInfo(args);
                        break;
                    case "LRF_Modify_CuCompanyName":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).BindWeibo(args);
                        break;
                    case "f766b3d1d0de89d2c894368d3763382f":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).LoadVoice(args);
                        break;
                    // Starts an immediate sync through synData and returns nothing to the page.
                    case "18E214EED09E012FF80A82CFB408A491":
                        synData.SynDataNow();
                        break;
                    case "0891798b9906dcc6040ce385493cc693":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetMsgListMore(args);
                        break;
                    case "d53a26fd80de122ae3becad19bcc5137":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).ArticlesManage(args);
                        break;
                    case "SYS_GetArticlesAndImages":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetAutoMsgArticlesAndImages(args);
                        break;  
                    // The outcome of the offline-flag update is not returned, so the page gets no
                    // CallBack for this key.
                    case "updateKfState":
                        ((FrmJavaScriptAPI)frmAPI).UpdateOfflineFlag(args);
                        break;
                    case "LRF_CuCompanyListNew":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetMsgList(args);
                        break;
                    case "LRF_SYSendHsitory":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).SetReceiveKF(args);
                        break;
                    case "SYF_PostWeiboMsg":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).SendMsg(args);
                        break;
                    case "LRF_GetChatKindInfo":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetChatKindInfo(args);
                        break;
                    case "SYF_DelMsg":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).SendDeleteComment(args);
                        break;
                    case "E748ABD9D297DA393AC333BE4AC00A3E":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetFriends(args);
                        break;
                    // This case and UpgradeDomain ignore the request arguments.
                    case "SYF_GetServiceDomin":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetServiceDomin();
                        break;
                    case "UpgradeDomain":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetServiceDominRefresh();
                        break;
                    case "RUF_Station_ThePGC_SY":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetFirstCustomersInfo(args);
                        break;
                    case "88311232985DEE034E44BBFD23B39055":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetProfileInfo(args);
                        break;
                    case "SYF_GetAllCustomerLists":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetAllCustomersInfo(args);
                        break;
                    case "SYF_WorkStat_Statistics_SY":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetStatisticsData(args);
                        break;
                    case "SYF_WorkStat_Status":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetStatisticsStatusData(args);
                        break;
                    // Writes a log entry and sets no result.
                    case "d70b8a0e5bc4fd2f2ad2889f11adcae0":
                        ((FrmJavaScriptAPI)frmAPI).WriteLog(args);
                        break;
                    case "RUF_StationSeetingsManage_Show_SY":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).SetSimpleName(args);
                        break;
                    case "LRF_SYUpdateUser":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).SetCustomerInfo(args);
                        break;
                    case "LRF_SaveRecomKeyWord":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).SetAutoReplyList(args);
                        break;
                    case "LRF_GetRecomKeyWord":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetAutoReplyList(args);
                        break;
                    case "LRF_StatisticalInformationShow":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetHistoryList(args);
                        break;
                    case "SYF_UnbindWeibo":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).UnbindWeibo(args);
                        break;
                    case "LRF_Modify_CuCompanyTypeName_Alter":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).SetStatisticsData(args);
                        break;
                    case "LRF_GetFensiTypeInfoNew":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetFensiTypeInfoNew(args);
                        break;
                    case "LRF_GetWeiboList":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetWeiboList();
                        break;
                    case "SYF_GetDailyReport":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetDailyData(args);
                        break;
                    case "AF1051BC612DC8079A2B25DAF5A1F1CC":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).GetOperators(args);
                        break;
                    case "E9FED872314CB59E6F1CB1CF3FB87EE3":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).WeiboDetailInfoConfig(args);
                        break;
                    case "SYF_BindUserConfig_Get":
                        e.Result = ((FrmJavaScriptAPI)frmAPI).WeiboAutoMsgFlagConfig(args);
                        break;
                    // Unrecognised keys are ignored, and the completion handler then just moves on
                    // to the queue.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                string exit = ex.Message.ToString();
            }
        }
        #endregion
    }
}
