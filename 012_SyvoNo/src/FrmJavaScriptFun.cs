/*
 * Exposes named functions to the page shown in frmMain's Chromium browser and routes them to
 * window actions, sound recording, a month-by-month login-log download and a queued background
 * dispatcher. Most page requests go through GetData, which appends the call's arguments to a
 * static task list and starts the BackgroundWorker if it is idle. bgw_DoWork reads the head task
 * and uses its first argument to pick a method on one of the helper API objects.
 * bgw_RunWorkerCompleted sends any result back through IframeCallBack, removes the head and
 * restarts the worker while tasks remain, so queued calls run one at a time in arrival order. The
 * login-log download runs on a thread-pool thread and answers through GetUse_logdlCallBack. Sound
 * saving runs inline and answers through IframeCallBack.
 */
using HistoryRecord.Common.Http;
using ObdaNor;
using Chromium;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace SyvoNo
{
    /// <summary>
    /// Object handed to the browser host; the constructor binds page-visible names to handlers
    /// through AddFunction, and each handler receives the page's call arguments in
    /// CfrV8HandlerExecuteEventArgs.
    /// </summary>
    class FrmJavaScriptFun : JSObject
    {

        /// <summary>
        /// Single worker per instance that drains taskWorkers; it only ever runs one task at a
        /// time, which is what keeps the head of the list equal to the task in progress.
        /// </summary>
        BackgroundWorker bgw = new BackgroundWorker();
        /// <summary>
        /// Helper objects that do the real work for each request type; bgw_DoWork chooses among
        /// them by the first argument of a task, and these instances are reused for every task.
        /// </summary>
        FrmJavaScriptAPI_Pub pubAPI = new FrmJavaScriptAPI_Pub();
        FrmJSAPI_Para _Para = new FrmJSAPI_Para();
        FrmJSAPI_Self _Self = new FrmJSAPI_Self();
        FrmJSAPI_Dialog _dialog = new FrmJSAPI_Dialog();
        FrmJSAPI_Sys _sys = new FrmJSAPI_Sys();
        FrmJSAPI_Dm _dm = new FrmJSAPI_Dm();

        /// <summary>
        /// Owning window; it is used for window-state changes, as the target for ExecuteJavascript
        /// callbacks, and is passed into handlers that need a parent form for dialogs.
        /// </summary>
        frmMain parentForm;

        /// <summary>
        /// Static, so the queue is shared by every FrmJavaScriptFun instance; an entry stays at
        /// index 0 while it is processed and is removed only in bgw_RunWorkerCompleted.
        /// </summary>
        static List<TaskWorker> taskWorkers = new List<TaskWorker>();

        /// <summary>
        /// Registers the page-callable names and wires the worker events; the handlers must be
        /// attached before GetData can call RunWorkerAsync.
        /// </summary>
        internal FrmJavaScriptFun(frmMain parentForm)
        {
            try
            {
                this.parentForm = parentForm;
                // The string passed to AddFunction is the name the page calls; it may differ from
                // the C# method name, for example Sys_Getlogdenglu maps to SysGetLogdenglu.
                this.AddFunction("maxWindow").Execute += maxWindow;
                this.AddFunction("minWindow").Execute += minWindow;
                this.AddFunction("closeWindow").Execute += closeWindow;
                this.AddFunction("OpenUrl").Execute += OpenUrl;
                this.AddFunction("ShowDevTools").Execute += ShowDevTools;
                // GetData is the generic entry point: the page passes a request type plus
                // arguments, and the type is resolved later in bgw_DoWork rather than here.
                this.AddFunction("GetData").Execute += GetData;
                bgw.DoWork += bgw_DoWork;
                bgw.RunWorkerCompleted += bgw_RunWorkerCompleted;
                // Cancellation is enabled on the worker, but the dispatch loop in bgw_DoWork does
                // not check CancellationPending.
                bgw.WorkerSupportsCancellation = true;
                this.AddFunction("SaveSoundrecording").Execute += SaveSoundrecording;
                this.AddFunction("CancelSoundrecording").Execute += CancelSoundrecording;
                this.AddFunction("BeginSoundrecording").Execute += BeginSoundrecording;
                this.AddFunction("Sys_Getlogdenglu").Execute += SysGetLogdenglu;

            }
            catch (Exception ex)
            {
                // A failure part-way through leaves only the functions registered before it
                // available to the page; it is logged and not rethrown.
                MyDeBug.debug("FrmJavaScriptFun:" + ex.ToString());
            }

        }


        /// <summary>
        /// Runs on the worker thread and handles exactly one task, the one at index 0, without
        /// removing it. Methods that return a value store it in e.Result, which must be a JSON
        /// string that bgw_RunWorkerCompleted can read as a RecordResult. Cases that call a method
        /// without assigning e.Result leave it null, so no callback reaches the page for them.
        /// </summary>
        private void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                List<string> args;
                // An empty queue ends the work with a null result.
                bool hasTask = taskWorkers.Count > 0;
                if (!hasTask)
                {
                    return;
                }
                TaskWorker task = taskWorkers[0];
                args = task.args;
                // The first page argument is the request type; the rest of the list, including
                // that first element, is passed whole to the chosen method, so handlers index
                // their own parameters from position 1.
                string type = args[0];
                // Unknown request types fall to the default case and produce no result, so the
                // page gets no callback for them.
                switch (type)
                {
                    case "GetAllConfig":
                        // Typical shape: the helper builds the full JSON reply text, including the
                        // method name the page should be called back with.
                        e.Result = pubAPI.GetAllConfig(args);
                        break;
                    // These calls are made for their side effects only; e.Result stays null.
                    case "GetLng":
                        pubAPI.GetLng(args);
                        break;
                    case "GetNewSn":
                        pubAPI.GetNewSn();
                        break;
                    case "Self_GetFriendName":
                        e.Result = _Self.SelfGetFriendName(args);
                        break;
                    case "Self_SetFriendName":
                        e.Result = _Self.SelfSetFriendName(args);
                        break;
                    case "Self_SetSendUrlList":
                        _Self.SelfSetSendUrlList(args);
                        break;
                    case "Self_GetSendUrlList":
                        e.Result = _Self.SelfGetSendUrlList(args);
                        break;
                    case "Self_SetInviMsgList":
                        _Self.SelfSetInviMsgList(args);
                        break;
                    case "Self_GetInviMsgList":
                        e.Result = _Self.SelfGetInviMsgList(args);
                        break;
                    case "Self_GetSendFileList":
                        e.Result = _Self.SelfGetSendFileList(args);
                        break;
                    case "Self_DelSendFileList":
                        e.Result = _Self.SelfDelSendFileList(args);
                        break;
                    case "Self_GetUseParameters":
                        _Self.SelfGetUseParameters(args);
                        break;
                    case "Self_SetUseParameters":
                        _Self.SelfSetUseParameters(args);
                        break;
                    case "Para_GetSettings":
                        e.Result = _Para.ParaGetSettings(args);
                        break;
                    // The Ym variant uses the same settings method as Para_GetSettings, so both
                    // types give identical results for the same arguments.
                    case "Para_YmGetSettings":
                        e.Result = _Para.ParaGetSettings(args);
                        break;
                    case "Para_SetSettings":
                        e.Result = _Para.ParaSetSettings(args);
                        break;
                    case "Para_Set_visitortype":
                        _Para.Self_Set_visitortype(args);
                        break;
                    case "Sys_UpdOperatorsCells":
                        e.Result = _sys.SysUpdOperatorsCells(args);
                        break;
                    case "Sys_GetEngine":
                        e.Result = _sys.SysGetEngine(args);
                        break;
                    case "Sys_SetEngine":
                        e.Result = _sys.SysSetEngine(args);
                        break;
                    case "Para_GetDaySummary":
                        e.Result = _Para.ParaGetDaySummary(args);
                        break;
                    case "Para_ExportSummary":
                        // Handlers that may show file or save dialogs are given the parent form
                        // cast to frmMain.
                        e.Result = _Para.ParaExportSummary(args, (frmMain)parentForm);
                        break;
                    case "Para_GetPageTitle":
                        e.Result = _Para.ParaGetPageTitle(args);
                        break;
                    case "Para_SetPageTitle":
                        e.Result = _Para.ParaSetPageTitle(args);
                        break;
                    case "Para_GetSwtchatip":
                        _Para.ParaGetSwtchatip(args);
                        break;
                    // Fixed probe: looks up the purview for the hard-coded enum name k40 against
                    // LRPara.SITEPV, ignoring any page arguments.
                    case "test":
                        {
                            string sitetype = "k40";
                            // Enum.Parse with ignoreCase true accepts the name in any letter case;
                            // the enum value is then widened to long for GetPurview.
                            SitePurview siteType = (SitePurview)Enum.Parse(typeof(SitePurview), sitetype, true);
                            long cqr = (long)siteType;
                            e.Result = pubAPI.GetPurview(LRPara.SITEPV, cqr);
                            break;
                        }
                    case "Para_SitePurview":
                        {
                            // The second page argument names the SitePurview member; Enum.Parse
                            // throws for a name that is not a member, which is caught below and
                            // leaves e.Result null.
                            string sitetype = args[1];
                            SitePurview siteType = (SitePurview)Enum.Parse(typeof(SitePurview), sitetype, true);
                            long cqr = (long)siteType;
                            e.Result = pubAPI.GetPurview(LRPara.SITEPV, cqr);
                            break;
                        }
                    case "Para_GetDepartment_Personnel":
                        e.Result = _Para.ParaGetDepartment_Personnel(args);
                        break;
                    case "Para_GeAuthDataInfo_GetData":
                        e.Result = _Para.ParaGeAuthDataInfo_GetData(args);
                        break;
                    case "Para_AuthDataInfo_Save":
                        e.Result = _Para.ParaAuthDataInfo_Save(args);
                        break;
                    case "Para_GetUser":
                        e.Result = _Para.ParaGetUser(args);
                        break;
                    case "Para_UpdateUser":
                        e.Result = _Para.ParaUpdateUser(args);
                        break;
                    case "Para_AddUser":
                        e.Result = _Para.ParaAddUser(args);
                        break;
                    case "Para_DeleteUser":
                        e.Result = _Para.ParaDeleteUser(args);
                        break;
                    case "Para_GetOperators":
                        e.Result = _Para.ParaGetOperators(args);
                        break;
                    case "Para_ImportVisitor":
                        e.Result = _Para.ParaImportVisitor(args, (frmMain)parentForm);
                        break;
                    case "Para_GetCustomerRecvDomain":
                        e.Result = _Para.ParaGetCustomerRecvDomain(args);
                        break;
                    case "Para_UpdCustomerRecvDomain":
                        e.Result = _Para.ParaUpdCustomerRecvDomain(args);
                        break;
                    case "Para_AddCustomerRecvDomain":
                        e.Result = _Para.ParaAddCustomerRecvDomain(args);
                        break;
                    case "Para_DelCustomerRecvDomain":
                        e.Result = _Para.ParaDelCustomerRecvDomain(args);
                        break;
                    case "Para_GetCustomerCards":
                        e.Result = _Para.ParaGetCustomerCards(args);
                        break;
                    case "Sys_SetDistribution":
                        e.Result = _sys.SysSetDistribution(args);
                        break;
                    case "Sys_GetDistribution":
                        e.Result = _sys.SysGetDistribution(args);
                        break;
                    case "Para_MisaToSecurityData_Get":
                        e.Result = _Para.ParaMisaToSecurityData_Get(args);
                        break;
                    case "Para_MisaToSecurityData_Set":
                        e.Result = _Para.ParaMisaToSecurityData_Set(args);
                        break;
                    case "Para_MisaToCommonConfigData":
                        e.Result = _Para.Para_MisaToCommonConfigData(args);
                        break;
                    case "Para_TengXunCommonConfigData":
                        e.Result = _Para.Para_TengXunCommonConfigData(args);
                        break;
                    case "Para_ChannelCommonConfigData":
                        e.Result = _Para.Para_ChannelCommonConfigData(args);
                        break;
                    // The Self_ sound-recording types are queued variants of the direct
                    // BeginSoundrecording, CancelSoundrecording and SaveSoundrecording functions
                    // registered in the constructor.
                    case "Self_SaveSoundrecording":
                        e.Result = _Self.SaveSoundrecording(args);
                        break;
                    case "Self_BeginSoundrecording":
                        _Self.BeginSoundrecording(args);
                        break;
                    case "Self_CancelSoundrecording":
                        _Self.CancelSoundrecording(args);
                        break;
                    case "Sys_GetOperstor":
                        e.Result = _sys.SysGetOperstor(args);
                        break;
                    case "Sys_SetOperstor":
                        // The extra braces around break do not change flow; this case ends like
                        // the others.
                        e.Result = _sys.SysSetOperstor(args);
                        {
                            break;
                        }
                    case "Para_WXBindRequest":
                        _Para.ParaWXBindRequest(args, (frmMain)parentForm);
                        break;
                    case "Para_WXBindRequest_Old":
                        _Para.ParaWXBindRequest_Old(args, (frmMain)parentForm);
                        break;
                    case "Para_UpdateUserWX":
                        e.Result = _Para.ParaUpdateUserWX(args);
                        break;
                    case "Para_UpdateAccounWxBind":
                        e.Result = _Para.UpdateAccounWxBind(args);
                        break;
                    case "Para_GetLKBAuth":
                        e.Result = _Para.ParaGetLKBAuth(args);
                        break;
                    case "Sys_GetConfigAddress":
                        e.Result = _sys.SysGetConfigAddress(args, (frmMain)parentForm);
                        break;
                    case "Sys_ConfigAddressAmendment":
                        e.Result = _sys.SysGetConfigAddressAmendment(args);
                        break;
                    case "Sys_GetRobotInviteCount":
                        e.Result = _sys.SysGetRobotInviteCount(args);
                        break;
                    case "SetRobotSetting":
                        e.Result = _Para.ParaSetRobotSetting(args);
                        break;
                    case "GetRobotSetting":
                        e.Result = _Para.ParaGetRobotSetting(args);
                        break;
                    case "Sys_ExportQuickReply":
                        e.Result = _sys.SysExportQuickReply(args, (frmMain)parentForm);
                        break;
                    case "Sys_Getlog":
                        e.Result = _sys.SysGetLog(args);
                        break;
                    case "Sys_Getlogdengluexport":
                        e.Result = _sys.SysGetLogdengluExport(args, (frmMain)parentForm);
                        break;
                    case "Sys_DeleteTags":
                        e.Result = _sys.SysDeleteTags(args);
                        break;
                    case "Sys_SetTags":
                        e.Result = _sys.SysSetTags(args);
                        break;
                    case "Sys_GetTags":
                        e.Result = _sys.SysGetTags(args);
                        break;
                    case "Sys_DeleteTagsGroup":
                        e.Result = _sys.SysDeleteTagsGroup(args);
                        break;
                    case "Sys_UpdateTags":
                        e.Result = _sys.SysUpdateTags(args);
                        break;
                    case "Sys_UpdateTagsGroup":
                        e.Result = _sys.SysUpdateTagsGroup(args);
                        break;
                    case "Sys_OrderGroup":
                        e.Result = _sys.SysOrderGroup(args);
                        break;
                    case "Sys_SetTagsGroup":
                        e.Result = _sys.SysSetTagsGroup(args);
                        break;
                    case "Sys_Upddepartment":
                        e.Result = _sys.SysUpddepartment(args);
                        break;
                    case "Sys_Adddepartment":
                        e.Result = _sys.SysAdddepartment(args);
                        break;
                    case "Sys_Deldepartment":
                        e.Result = _sys.SysDeldepartment(args);
                        break;
                    case "Sys_SetEngineExport":
                        e.Result = _sys.SysSetEngineExport(args, (frmMain)parentForm);
                        break;
                    case "Sys_SetEngineImport":
                        e.Result = _sys.SysSetEngineImport(args, (frmMain)parentForm);
                        break;
                    case "Sys_ExitUser":
                        e.Result = _sys.SysExitUser(args);
                        break;
                    case "Sys_SetPermission":
                        e.Result = _sys.SysSetPermission(args);
                        break;
                    case "Sys_GetPermission":
                        e.Result = _sys.SysGetPermission(args);
                        break;
                    case "Sys_GetQuickReply":
                        _sys.SysGetQuickReply(args);
                        break;
                    case "Sys_GetConfigAddress_Jurisdiction":
                        // The permission check is fixed to SitePurview.k36 for this request type.
                        e.Result = _sys.SysGetPermissionone(args, SitePurview.k36);
                        break;
                    case "dialog_UpdPicture":
                        e.Result = _dialog.UpdPicture(args, (frmMain)parentForm);
                        break;
                    case "dialog_SetLandingPageInfo":
                        e.Result = _dialog.SetLandingPageInfo(args);
                        break;
                    case "dialog_GetLandingPageInfo":
                        e.Result = _dialog.GetLandingPageInfo(args);
                        break;
                    case "SysSetRobotInviteCount":
                        e.Result = _sys.SysSetRobotInviteCount(args);
                        break;
                    case "Sys_GetInviteCount":
                        e.Result = _sys.SysGetInviteCount(args);
                        break;
                    case "Sys_SetInviteCount":
                        e.Result = _sys.SysSetInviteCount(args);
                        break;
                    case "Self_GetDialogueTtpe":
                        e.Result = _Self.GetDialogueTtpe(args);
                        break;
                    case "Self_SetDialogueTtpe":
                        e.Result = _Self.SetDialogueTtpe(args);
                        break;
                    case "Sys_AddUserNameAndPwd":
                        e.Result = _sys.SysAddUserNameAndPwd(args);
                        break;
                    case "Sys_UpdUserNameAndPwd":
                        e.Result = _sys.SysUpdUserNameAndPwd(args);
                        break;
                    case "Sys_DelUserNameAndPwd":
                        e.Result = _sys.SysDelUserNameAndPwd(args);
                        break;
                    case "Sys_GetUserNameOnline":
                        e.Result = _sys.GetUserNameOnline(args);
                        break;
                    case "Sys_AddOffLineDomainDZ":
                        e.Result = _sys.SysAddOffLineDomainDZ(args);
                        break;
                    case "Sys_DelOffLineDomainDZ":
                        e.Result = _sys.SysDelOffLineDomainDZ(args);
                        break;
                    case "Sys_ChangeOffLineDomainDZ":
                        e.Result = _sys.SysChangeOffLineDomainDZ(args);
                        break;
                    case "Sys_OffLineDomainDZ":
                        e.Result = _sys.SysOffLineDomainDZ(args);
                        break;
                    case "Sys_UpdIp_mac":
                        e.Result = _sys.SysUpdip_mac(args);
                        break;
                    case "SysUpdlogin_time":
                        e.Result = _sys.SysUpdlogin_time(args);
                        break;
                    case "Self_GetBackups":
                        e.Result = _Self.GetBackups(args);
                        break;
                    case "Para_SaveSettingsDomain":
                        e.Result = _Para.ParaSaveSettingsDomain(args);
                        break;
                    case "Para_GetAuthData":
                        e.Result = _Para.ParaGetAuthData(args);
                        break;
                    case "Para_SetAuthData":
                        e.Result = _Para.ParaSetAuthData(args);
                        break;
                    case "LogGetdata":
                        e.Result = _sys.LogGetdata(args);
                        break;
                    case "Para_SaveBindDomain":
                        e.Result = _Para.ParaBindDomain_Save(args);
                        break;
                    case "Self_GetAutoAnswer":
                        e.Result = _Self.SelfGetAutoAnswer(args);
                        break;
                    case "Self_SetAutoAnswer":
                        e.Result = _Self.SelfSetAutoAnswer(args);
                        break;
                    case "Para_Getflowing":
                        e.Result = _Para.ParaGetflowing(args);
                        break;
                    case "Para_EndALL":
                        e.Result = _Para.ParaEndALL(args);
                        break;
                    case "Para_QrCodeTokenListRequest":
                        e.Result = _Para.ParaQrCodeTokenListRequest(args);
                        break;
                    case "Para_BindAdminBind":
                        e.Result = _Para.ParaBindAdminBind(args);
                        break;
                    case "Para_BindAdminSendCode":
                        e.Result = _Para.ParaBindAdminSendCode(args);
                        break;
                    case "Para_GetNickname":
                        e.Result = _Para.ParaGetNickname(args);
                        break;
                    case "Para_GetBindState":
                        e.Result = _Para.ParaGetBindState(args);
                        break;
                    case "Para_DeleteWXBind":
                        e.Result = _Para.ParaDeleteWXBind(args);
                        break;
                    case "Para_DelWechat":
                        e.Result = _Para.ParaDelWechat(args);
                        break;
                    case "Para_CreateQrcode":
                        e.Result = _Para.ParaCreateQrcode(args);
                        break;
                    case "Sys_ImportQuickReply":
                        e.Result = _sys.SysImportQuickReply(args, (frmMain)parentForm);
                        break;
                    case "Sys_ImportKYLQuickReply":
                        e.Result = _sys.Sys_ImportKYLQuickReply(args, (frmMain)parentForm);
                        break;
                    case "Para_OAuthDelBind":
                        e.Result = _Para.ParaOAuthDelBind(args);
                        break;
                    case "Para_OAuthEditBind":
                        e.Result = _Para.ParaOAuthEditBind(args);
                        break;
                    case "Para_OAuthGetBindLogsRequest":
                        e.Result = _Para.ParaOAuthGetBindLogsRequest(args);
                        break;
                    case "Sys_ImportKSTQuickReply":
                        e.Result = _sys.SysImportKSTQuickReply1(args, (frmMain)parentForm);
                        break;
                    case "Sys_Updmaxocount":
                        e.Result = _sys.SysUpdmaxocount(args);
                        break;
                    case "CheckLog":
                        e.Result = _sys.SysCheckLog(args);
                        break;
                    case "Sys_SetQuickReply":
                        e.Result = _sys.SysSetQuickReply(args);
                        break;
                    case "Para_UploadImage":
                        e.Result = _Para.ParaUploadImage(args);
                        break;
                    case "SendBroadcastCommand":
                        e.Result = _Para.ParaSWTSyncsettings(args);
                        break;
                    case "Self_PlaySound":
                        pubAPI.PlaySound(args);
                        break;
                    case "Self_PlaySoundpath":
                        e.Result = pubAPI.PlaySoundpath(args);
                        break;
                    case "Self_SelectOpenFile":
                        e.Result = _Self.SelectOpenFile(args,(frmMain) parentForm);
                        break;
                    case "Self_OpenFile":
                        _Self.OpenFile(args, (frmMain)parentForm);
                        break;
                    case "Self_SoundOpenFile":
                        e.Result = _Self.SoundOpenFile(args, (frmMain)parentForm);
                        break;
                    case "Para_OpenImgFile":
                        e.Result = _Para.OpenImgFile(args, (frmMain)parentForm);
                        break;
                    case "Self_SetRestore":
                        e.Result = _Self.SetRestore(args);
                        break;
                    case "Self_EditPass":
                        e.Result = _Self.SelfEditPass(args);
                        break;
                    case "Sys_Logexport":
                        e.Result = _sys.SysLogExport(args, (frmMain)parentForm);
                        break;
                    case "Para_SetChatType":
                        _Para.Para_SetChatType(args);
                        break;
                    case "Self_ResetAppConfigFile":
                        _Self.SelfResetAppConfigFile(args);
                        break;
                    case "Self_GetSoundType":
                        e.Result = _Self.GetSoundType(args);
                        break;
                    case "Self_SetSoundType":
                        _Self.SetSoundType(args);
                        break;
                    case "Para_PResetPwd":
                        e.Result = _Para.ParaResetPwd(args);
                        break;
                    case "DmGetMakecode":
                        e.Result = _dm.DmGetMakecode(args);
                        break;
                    case "DelUserNameToServiceCenter":
                        e.Result = _sys.ToServiceCenterrRemoveData(args);
                        break;
                    case "EditUserNameToServiceCenter":
                        e.Result = _sys.ToServiceCenterEditData(args);
                        break;
                    case "AddPubOperationLog":
                        pubAPI.AddPubOperationLog(args);
                        break;
                    case "Sys_GetConfigAddress_tabControl_Jurisdiction":
                        // Two-level permission check using the fixed values SitePurview.k33,
                        // operatorkind.k56 and operatorkind.k2.
                        e.Result = _sys.SysGetPermissiontwo(args, SitePurview.k33, operatorkind.k56, operatorkind.k2);
                        break;
                    default:
                        break;
                }


            }
            catch (Exception ex)
            {
                // Any exception from a helper ends the task with a null result; the completion
                // handler still runs and moves on to the next queued task.
                MyDeBug.debug("FrmJavaScriptFun-bgw_DoWork:" + ex.ToString());
            }
        }
        /// <summary>
        /// Runs when the worker finishes and turns the task's JSON reply into an IframeCallBack
        /// call, then dequeues and restarts the worker.
        /// </summary>
        private void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // A null result means the task produced nothing for the page, so only the dequeue
                // and restart below happen.
                if (e.Result != null)
                {
                    RecordResult resultData = JsonConvert.DeserializeObject<RecordResult>(e.Result.ToString());
                    // Strips the current page-language suffix from keys in the Data text. With
                    // PageLng "xx", the text "title_xx":"A" becomes "title":"A", name_xx: becomes
                    // name:, and "v_exx": becomes "v":. Other language variants are left
                    // untouched.
                    resultData.Data = resultData.Data.Replace("_" + SystemPara.PageLng + "\"", "\"").Replace("_" + SystemPara.PageLng + ":", ":").Replace("_e" + SystemPara.PageLng + "\":", "\":");
                    // Data must parse as a JSON object after the rewrite; it is then re-serialized
                    // so the page receives a literal object as the second argument.
                    JObject data = JObject.Parse(resultData.Data);
                    // Method from the result names the page-side callback that IframeCallBack
                    // should dispatch to.
                    parentForm.ExecuteJavascript("IframeCallBack('" + resultData.Method + "'," + JsonConvert.SerializeObject(data) + ")");

                }
                // Removing the head only now keeps index 0 equal to the task just finished; the
                // RemoveAt must come before the count check so that a last task leaves the queue
                // empty.
                taskWorkers.RemoveAt(0);
                bool hasTask = taskWorkers.Count > 0;
                if (hasTask)
                {
                    // Chains the next task; this is how queued requests run strictly one after
                    // another.
                    bgw.RunWorkerAsync();
                }

            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJavaScriptFun-bgw_RunWorkerCompleted:" + ex.ToString());
            }

        }

        #region 窗口方法
        /// <summary>
        /// Opens the browser developer tools of the parent form; does nothing if there is no
        /// parent.
        /// </summary>
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (parentForm != null)
                ((frmMain)parentForm).ShowDevTools();

        }
        /// <summary>
        /// Takes one JSON string argument describing the login-log search and passes it on.
        /// Missing, null or empty input becomes an empty string.
        /// </summary>
        private void SysGetLogdenglu(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string para;
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                para = string.Empty;
            }
            else
            {
                para = e.Arguments[0].StringValue;
            }
            // The download loop can issue one HTTP request per month, so it is run on a
            // thread-pool thread and does not occupy the queued worker.
            ThreadPool.QueueUserWorkItem(AsyncSysGetLogdenglu, para);
        }
       

        /// <summary>
        /// Downloads login logs from the server month by month between dtBegin and dtEnd, stores
        /// them locally, then runs a local search and reports it to the page through
        /// GetUse_logdlCallBack. Each failure path reports success false and returns at once; the
        /// finally block still closes the response reader on those returns.
        /// </summary>
        private void AsyncSysGetLogdenglu(object para)
        {
            // Flags success for the final report; it stays true unless a failure path sets it to
            // false.
            bool ret = true;

            JObject result = new JObject();
            JObject data = new JObject();
            Log log = new Log();
            string errormsg = string.Empty;
            string siteid = string.Empty;
            bool hasSite = LRPara.SITEID != "";
            if (hasSite)
            {
                // The first three characters of LRPara.SITEID are dropped before the id is
                // encrypted into the request; an empty site id is sent as empty text.
                siteid = LRPara.SITEID.Remove(0, 3);
            }
            StreamReader sr = null;
            try
            {
                // Expects fields dtBegin, dtEnd, operatorname and loginip in the JSON parameter.
                JObject paras = JObject.Parse(para.ToString());
                // Fixed to login, so the login-specific lines below are always written.
                string type = "login";
                DateTime dtBegin = CheckData.Check_DateTime(paras["dtBegin"].ToString());
                DateTime dtEnd = CheckData.Check_DateTime(paras["dtEnd"].ToString());
                // Check_DateTime yielding DateTime.MinValue is treated as an invalid date, and no
                // download is attempted.
                if (dtBegin == DateTime.MinValue || dtEnd == DateTime.MinValue)
                {
                    ret = false;
                    result.Add("success", false);
                    
                    parentForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetUse_logdlCallBack(" + data + ")");
                    return;
                }
                while (dtBegin <= dtEnd || (dtBegin.Year == dtEnd.Year && dtBegin.Month <= dtEnd.Month))
                {
                    // Each request is keyed to the first day of its month, and the ticks of that
                    // date are what is encrypted below.
                    dtBegin = new DateTime(dtBegin.Year, dtBegin.Month, 1);
                    // A new wwHttp is created on every pass, so the RESET branch below never
                    // runs.
                    wwHttp httpH = null;
                    if (httpH == null)
                    {
                        httpH = new wwHttp();
                        // Timeout is set to 180 and keep-alive is on for the monthly requests.
                        httpH.Timeout = 180;
                        httpH.PostMode = 2;
                        httpH.KeepAlive = true;
                    }
                    else
                    {
                        httpH.AddPostKey("RESET", "");
                    }
                    // Builds a line-based request body: encrypted site id, encrypted month ticks,
                    // the log type, two fields from the local download record and the serial
                    // number, in that order.
                    MemoryStream ms = new MemoryStream();
                    using (StreamWriter writer = new StreamWriter(ms))
                    {
                        writer.WriteLine(LRPoint.Encrypt(siteid, SystemPara.EncryptKey));
                        writer.WriteLine(LRPoint.Encrypt(dtBegin.Ticks.ToString(), SystemPara.EncryptKey));
                        writer.WriteLine(type);
                        // Log.GetDownTicks supplies the local download record for the month; a
                        // null record aborts the whole download with success false.
                        object[] loginlog = (object[])Log.GetDownTicks(dtBegin);
                        if (loginlog == null)
                        {
                            ret = false;
                            result.Add("success", false);
                           
                            parentForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetUse_logdlCallBack(" + result + ")");
                            return;
                        }
                        if (type == "login")
                        {
                            // Elements 6 and 5 of the record are written in that order; the server
                            // reads this body by line position.
                            writer.WriteLine(loginlog[6]);
                            writer.WriteLine(loginlog[5]);
                        }
                        writer.WriteLine(LRPara.SN);
                        // Flush pushes the writer's buffered text into ms before it is compressed;
                        // without it the compressed body could be empty or cut short.
                        writer.Flush();

                        MemoryStream newms = new MemoryStream();
                        ZipClass.CompressStream(ms, newms);

                        // The compressed body is attached as post file d while the writer, and
                        // with it ms, are still open.
                        httpH.AddPostZipFile("d", newms);
                    }

                    string url =LRPara.SWT_SERVER_HOST+"oc/LoadLoginList1.aspx";

                    // CdnQuery appends a query string to the URL; the reader is kept in sr so the
                    // finally block can close the last one.
                    sr = httpH.GetUrlStream(url + CommonClass.CdnQuery());
                    if (httpH.Error)
                    {
                        ret = false;
                        result.Add("success", false);
                        
                        parentForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetUse_logdlCallBack(" + result + ")");
                        return;
                    }
                    // The server reports status in response header r; a missing header counts as a
                    // failure.
                    string r = httpH.Headers["r"];
                    if (string.IsNullOrEmpty(r))
                    {
                        ret = false;
                        result.Add("success", false);
                        
                        parentForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetUse_logdlCallBack(" + result + ")");
                        return;
                    }
                    // Only statuses ending in " ok" or " finished" are accepted; any other status
                    // aborts the loop with success false.
                    if (r.EndsWith(" ok") || r.EndsWith(" finished"))
                    {
                        // jieya_Stream turns the response into a MemoryStream; an empty stream
                        // saves nothing for that month but the loop continues.
                        MemoryStream mems = (MemoryStream)httpH.jieya_Stream(sr, false);
                        if (mems.Length > 0)
                        {
                            Log.savelogins(mems);
                            // Only an exact "login ok" status updates the local download tick,
                            // using header values l and d.
                            if (r == "login ok")
                            {
                                Log.updatelogintick(dtBegin, CheckData.Check_Int(httpH.Headers["l"]), CheckData.Check_Long(httpH.Headers["d"]));

                            }
                        }

                    }
                    else
                    {
                        ret = false;
                        result.Add("success", false);
                        
                        parentForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("GetUse_logdlCallBack(" + result + ")");
                        return;
                    }
                    dtBegin = dtBegin.AddMonths(1);
                }

                // dtBegin was changed by the loop, so both dates are read again before the local
                // search covers the requested range.
                dtBegin = CheckData.Check_DateTime(paras["dtBegin"].ToString());
                dtEnd = CheckData.Check_DateTime(paras["dtEnd"].ToString());
                // The search is filtered by operatorname and loginip from the request, and its
                // JObject becomes the data sent to the page.
                data = (JObject)Log.SearchLocal1(dtBegin, dtEnd, paras["operatorname"].ToString(), paras["loginip"].ToString());

            }
            catch (Exception ex)
            {
                // An exception leaves ret as it was, so the final report carries the data gathered
                // before the failure.
                errormsg = ex.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysGetLog:" + ex.ToString());
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
            // Reached after a full run or after an exception; the early-return failure paths never
            // reach here.
            result.Add("success", ret);
            result.Add("data", data);
            // This final report goes to the frame named _iframe.
            parentForm.Chromium.Browser.GetFrame("_iframe").ExecuteJavaScript("GetUse_logdlCallBack(" + result + ")");

        }

        #region 窗口大小缩放移动
        /// <summary>
        /// 最小化窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void minWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Minimizes the owning form; the JS arguments are ignored.
            try
            {
                if (parentForm != null)
                {
                    ((System.Windows.Forms.Form)parentForm).WindowState = FormWindowState.Minimized;
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJavaScriptFun-minWindow:" + ex.ToString());
            }

        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Closes the owning form; exceptions during close are logged only.
            try
            {
                if (parentForm != null)
                {
                    System.Windows.Forms.Form frm2 = (System.Windows.Forms.Form)parentForm;
                    frm2.Close();

                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJavaScriptFun-closeWindow:" + ex.ToString());
            }
        }

        /// <summary>
        /// 最大化窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void maxWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Toggle: a maximized window returns to Normal, and any other state, including
            // Minimized, becomes Maximized.
            bool ifMax;
            try
            {
                if (parentForm != null)
                {
                    ifMax = parentForm.WindowState == FormWindowState.Maximized;
                    if (ifMax)
                    {
                        ((System.Windows.Forms.Form)parentForm).WindowState = FormWindowState.Normal;
                    }
                    else
                    {
                        ((System.Windows.Forms.Form)parentForm).WindowState = FormWindowState.Maximized;
                    }

                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJavaScriptFun-maxWindow:" + ex.ToString());
            }


        }

        #endregion

        #endregion

        /// <summary>
        /// Queues a request for bgw_DoWork. Every JS argument is turned into a string in order, so
        /// the first one, the request type, lands at index 0. The call returns to the page at once;
        /// results arrive later through IframeCallBack.
        /// </summary>
        private void GetData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            List<string> list_para;
            int i;
            string param;

            try
            {

                TaskWorker task = new TaskWorker();
                list_para = new List<string>();
                for (i = 0; i < e.Arguments.Length; i++)
                {
                    param = e.Arguments[i].ToString();
                    list_para.Add(param);

                }
                task.args = list_para;
                // Appending before the busy check means a call made while the worker runs is
                // picked up by the completion handler's restart instead of a second start.
                taskWorkers.Add(task);
                bool ifBusy = bgw.IsBusy;
                // RunWorkerAsync throws if the worker is already running, so it is started only
                // when idle.
                if (!ifBusy)
                {
                    bgw.RunWorkerAsync();

                }

            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJavaScriptFun-GetData:" + ex.ToString());
            }

        }
        /// <summary>
        /// Opens a link with the system's default handler, but only for absolute http or https
        /// URLs; anything else is ignored without a message.
        /// </summary>
        private void OpenUrl(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                string url = e.Arguments[0].ToString();
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                {
                    // Process.Start with a URL string hands it to the shell, which opens the
                    // default browser.
                    Process.Start(url);
                }
            }
            catch (Exception ex)
            {
                // Shows a "failed to open browser" message to the user, then logs the error.
                MessageBox.Show("打开浏览器失败！");
                MyDeBug.debug("FrmJavaScriptFun-OpenUrl:" + ex.Message);
            }
        }
        /// <summary>
        /// Starts a new recording after cancelling any current one; the cancel has its own try so a
        /// cancel failure does not stop the new recording.
        /// </summary>
        public void BeginSoundrecording(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                try
                {
                    RecordSound.Cancel();
                }
                catch (Exception ex)
                {
                    MyDeBug.debug("FrmJavaScriptFun-BeginSoundrecording:" + ex.ToString());
                }
                RecordSound.BeginRecordSound();
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJavaScriptFun-BeginSoundrecording:" + ex.ToString());
            }
        }
        /// <summary>
        /// Cancels the current recording; errors are logged only.
        /// </summary>
        public void CancelSoundrecording(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                RecordSound.Cancel();
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJavaScriptFun-CancelSoundrecording:" + ex.ToString());
            }
        }
        /// <summary>
        /// Saves the current recording, uploads it and reports through IframeCallBack with method
        /// SaveSoundrecordingCallBack. The reply has success, errormsg and, on an upload result of
        /// 0, path. The first argument selects the action, and a missing or empty one becomes an
        /// empty string.
        /// </summary>
        public void SaveSoundrecording(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string path;
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                path = string.Empty;
            }
            else
            {
                path = e.Arguments[0].ToString();
            }
            JObject result = new JObject();
            // errormsg codes set below are "0" when no save is done, "1" when the saved file is
            // missing and "2" when it is too large.
            string ret = string.Empty;
            bool ifsuccess = false;
            try
            {
                // Argument values 0 and 1 skip saving and report errormsg "0" with success false.
                // Any other integer saves and uploads. A non-numeric or empty argument makes
                // int.Parse throw, which lands in the catch, so the page gets success false.
                if (int.Parse(path) == 0 || path == "" || int.Parse(path) == 1)
                {
                    ret = "0";
                }
                else
                {
                    string filepath = RecordSound.SaveRecordSound();
                    if (!File.Exists(filepath))
                    {
                        ret = "1";
                    }
                    // FileInfo.Length throws for a file that does not exist, so a missing file
                    // also ends in the catch with errormsg "1".
                    FileInfo file = new FileInfo(filepath);
                    long size = file.Length;
                    // Size limit is 30721111 bytes; above it errormsg becomes "2", while the
                    // upload below still runs and success reflects only the upload result.
                    bool toobig = size > 30721111;
                    if (toobig)
                    {
                        ret = "2";
                    }
                    string url = string.Empty;
                    if (!string.IsNullOrEmpty(filepath))
                    {
                        NameValueCollection nvc = new NameValueCollection();
                        // The upload reply is JSON; result "0" means success, and filepath is
                        // URL-decoded and appended to the voice-file host to form the returned
                        // path.
                        string msg = RecordSound.UploadFileForAutoAnswer(filepath, nvc);
                        JObject upload = (JObject)JsonConvert.DeserializeObject(msg);
                        string code = upload["result"].ToString();
                        if (code.Equals("0"))
                        {
                            ifsuccess = true;
                            url = "https://voicefile.example" + HttpUtility.UrlDecode(upload["filepath"].ToString());
                            result.Add("path", url);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJavaScriptFun-CancelSoundrecording:" + ex.ToString());
            }

            // Always sent, even after an exception, so the page gets one callback for each save
            // request.
            result["success"] = ifsuccess;
            result["errormsg"] = ret;
            parentForm.ExecuteJavascript("IframeCallBack('SaveSoundrecordingCallBack'," + JsonConvert.SerializeObject(result) + ")");

        }

    }
}
