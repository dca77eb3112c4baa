/*
 * Runs jobs requested by the desktop form one at a time on a dedicated worker thread and writes
 * each outcome back into the embedded browser page as script calls. AddTask stamps a job with a
 * fresh id, appends it to a shared list under a reader-writer lock and releases a semaphore.
 * ThreadInter waits on that semaphore while the list is empty, peeks at the head, dispatches on
 * TaskName in ExecCommonTask and only then removes the job, so jobs finish in the order they were
 * added. StartThread must supply the main form first, since every case drives its Chromium
 * control; EndThread aborts the worker.
 */
using IxreDor.BusinessLogic;
using IxreDor.Common;
using IxreDor.Model.Jsons.GetParameter;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;


/// <summary>
/// Holds one job list and one worker. Create it, call StartThread with the form, then call AddTask
/// from any thread. Jobs added before StartThread stay in the list and run once the worker starts,
/// because the worker only waits when the list is empty.
/// </summary>
public class SystemBackgroundThread
{
    /// <summary>
    /// Counts AddTask calls that no wait has consumed yet. It starts at 0, so the worker blocks
    /// until the first job arrives, and its maximum of int.MaxValue keeps Release from throwing
    /// SemaphoreFullException in normal use. It is only waited on when the list is empty, so its
    /// count can run ahead of the list length; later waits then return at once, as traced in
    /// GetOneTask.
    /// </summary>
    private Semaphore m_Semaphore;
    /// <summary>
    /// Guards m_List. AddTask and RemoveTask take the write side, and GetOneTask takes the read
    /// side while it peeks at the head.
    /// </summary>
    private System.Threading.ReaderWriterLockSlim m_Lock;
    /// <summary>
    /// Pending jobs in arrival order. AddTask appends at the end, the worker reads index 0, and
    /// RemoveTask drops the job after it has run, so the job being executed stays at the head until
    /// its finally block.
    /// </summary>
    private List<ModThreadBack> m_List;

    /// <summary>
    /// The worker started by StartThread. EndThread aborts whichever thread was stored here last.
    /// </summary>
    private Thread m_Thread;
    /// <summary>
    /// Form whose Chromium control receives every script call. It is null until StartThread, so
    /// ExecCommonTask can only run usefully after it has been set.
    /// </summary>
    private IxreDor.frmMain FrmMain;

    /// <summary>
    /// Only allocates the empty list, the lock and the semaphore; no thread exists until
    /// StartThread is called.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public SystemBackgroundThread()
    {
        m_Semaphore = new Semaphore(0, int.MaxValue);
        m_Lock = new System.Threading.ReaderWriterLockSlim();
        m_List = new List<ModThreadBack>();
    }

    /// <summary>
    /// 添加普通IO任务
    /// --注：线程安全
    /// </summary>
    /// <param name="item"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void AddTask(ModThreadBack item)
    {
        // Jobs with a null or empty name are dropped silently: no log entry, no id and no
        // semaphore release. ExecCommonTask dispatches only on TaskName, so a blank name could
        // reach nothing but the default branch.
        if (item == null || item.TaskName == null || item.TaskName.Length == 0) return;

        try
        {
            m_Lock.EnterWriteLock();

            // Each queued job gets a new 32-character hexadecimal id (the "N" format has no
            // hyphens), which replaces any id the caller set. RemoveTask still finds the job
            // through List.Remove, not through this id.
            item.ID = System.Guid.NewGuid().ToString("N");
            m_List.Add(item);

            // Releases one permit per added job. It happens inside the write lock, so the job is
            // already in the list when the worker wakes.
            m_Semaphore.Release();
        }
        catch (Exception ex)
        {
            ErrorLog.AddDebug("线程添加普通IO任务错误:" + ex.Message);
        }
        finally
        {
            m_Lock.ExitWriteLock();
        }
    }
    /// <summary>
    /// Peeks at the oldest job without removing it. It returns null when woken with nothing queued,
    /// and ThreadInter treats that as a reason to loop. The job stays listed until the finally
    /// block in ExecCommonTask calls RemoveTask.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private ModThreadBack GetOneTask()
    {
        ModThreadBack OneTask = null;
        try
        {
            // Only an empty list leads to a wait, so a busy queue is drained without touching the
            // semaphore.
            if (m_List.Count == 0)
            {
                // Blocks indefinitely until AddTask releases a permit. Because non-empty reads
                // skip the wait, unused permits accumulate. For example, three jobs added while
                // the worker is busy leave a count of 3. After all three run, the next three calls
                // pass the wait immediately, find the list empty and return null, and only the
                // fourth call blocks.
                m_Semaphore.WaitOne(); //无任务则等待
            }

            // The read lock keeps the head from changing under a concurrent AddTask or RemoveTask
            // while it is read.
            m_Lock.EnterReadLock();

            // Second emptiness check, made under the lock. This is the path that returns null
            // after an unused permit, and the finally block still releases the read lock.
            if (m_List.Count == 0) return OneTask;

            // Index 0 is the oldest job, which gives first-in first-out order.
            OneTask = m_List[0]; //取第0个
        }
        catch (Exception ex)
        {
            ErrorLog.AddDebug("取线程任务错误:" + ex.Message);
        }
        finally
        {
            m_Lock.ExitReadLock();
        }

        return OneTask;
    }
    /// <summary>
    /// Drops a finished job under the write lock. It must run only after the job's case has
    /// completed; until then GetOneTask keeps returning that same job as the head.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void RemoveTask(ModThreadBack item)
    {
        try
        {
            m_Lock.EnterWriteLock();

            // List.Remove deletes the first element that Equals the job and returns false without
            // error if nothing matches.
            m_List.Remove(item);
        }
        catch (Exception ex)
        {
            ErrorLog.AddDebug("从线程任务管理中移除出错:" + ex.Message);
        }
        finally
        {
            m_Lock.ExitWriteLock();
        }
    }

    /// <summary>
    /// Call this once the form exists. It stores the form and starts a new thread running
    /// ThreadInter. A thread created this way is a foreground thread, so it keeps the process alive
    /// until EndThread aborts it. Each call starts another worker and replaces m_Thread.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void StartThread(IxreDor.frmMain _frmMain)
    {
        FrmMain = _frmMain;
        m_Thread = new Thread(this.ThreadInter);
        m_Thread.Start();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void EndThread()
    {
        if (m_Thread != null)
        {
            // Aborts the worker so its endless loop stops. If StartThread has not been called,
            // m_Thread is null and nothing happens.
            m_Thread.Abort();
        }
    }
    /// <summary>
    /// 线程处理函数
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void ThreadInter()
    {
        // Runs until the thread is aborted. Each pass takes at most one job, and an exception from
        // one job is logged together with its name, so the loop continues with the next job.
        while (true)
        {
            ModThreadBack OneTask = null;
            try
            {
                OneTask = GetOneTask();
                // Null means the semaphore woke the worker while the list was empty. Looping back
                // leads straight to the next wait.
                if (OneTask == null)
                {
                    continue;
                }
                ExecCommonTask(OneTask); //普通线程项目
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("ThreadInter:" + ex.Message + "," + (OneTask == null ? "" : OneTask.TaskName));
            }
        }
    }
    /// <summary>
    /// 执行普通线程任务
    /// </summary>
    /// <param name="taskItem"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private void ExecCommonTask(ModThreadBack taskItem)
    {
        // Almost every case follows the same shape. It hides the page's loading indicator through
        // the control's own ExecuteJavascript, calls one business-logic method with the job's Para
        // (and Para1 where needed), then calls a function in the frame named "main" with the
        // outcome. Text reaches the page through JsonConvert.SerializeObject, which turns a .NET
        // string into a quoted, escaped JavaScript string literal.
        try
        {
            // String switch matching is an ordinal, case-sensitive comparison. An unknown or null
            // TaskName falls to the default branch.
            switch (taskItem.TaskName)
            {
                case "UpdateCompanyBaseInfo"://服务器端个性化详细信息数据保存
                    // The loading indicator is hidden before the server call starts, not after it
                    // finishes.
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    bool SuccessNums = true;
                    // The call assigns the out flag, so its initial true is always overwritten.
                    // The save counts as successful only when a result comes back, its success
                    // field is true and the out flag is true; if any one of these fails, the
                    // failure toast is shown.
                    var CompanyInfoModel = SetCompanyInfo.SetCompanyDetailInfoServer(taskItem.Para, out SuccessNums);
                    if (CompanyInfoModel != null && CompanyInfoModel.success && SuccessNums)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess('保存成功');");
                    }
                    else
                    {
                        // SerializeObject wraps the message in escaped double quotes. This gives
                        // the same call shape as the single-quoted literal in the success branch.
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    break;
                case "UpdateCompanyBaseInfoYM"://域名
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    bool SuccessNumsYM = true;
                    var CompanyInfoModelYM = SetCompanyInfo.SetCompanyDetailInfoYMServer(taskItem.Para, out SuccessNumsYM);
                    if (CompanyInfoModelYM != null && CompanyInfoModelYM.success && SuccessNumsYM)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess('保存成功');");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    break;
                case "SetCompanyTalkOrSetParameter"://客服
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    bool SuccessNumsTalk = true;
                    var CompanyInfoTalkModel = SetCompanyInfo.SetCompanyTalkorSetServer(taskItem.Para, out SuccessNumsTalk);
                    if (CompanyInfoTalkModel != null && CompanyInfoTalkModel.success && SuccessNumsTalk)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess('保存成功');");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    break;
                case "SetCompanyRobotInfo"://服务器端AI管家数据保存
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    bool SuccessNumsrob = true;
                    var CompanyRobInfoModel = SetCompanyInfo.SetCompanyRobotInfoServer(taskItem.Para, out SuccessNumsrob);
                    if (CompanyRobInfoModel != null && CompanyRobInfoModel.success && SuccessNumsrob)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("上传成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    break;
                case "InitCompanyBaseInfo"://初始化商家信息数据
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // The reply is JSON text. A reply that is not a JSON object makes the JObject
                    // cast throw, which lands in the outer catch; an empty reply shows the
                    // load-failure toast instead.
                    var FrmLoad = SetCompanyInfo.InitFrmTalkorSet();
                    if (!string.IsNullOrEmpty(FrmLoad))
                    {
                        var jsonFrmLoad = (JObject)JsonConvert.DeserializeObject(FrmLoad);
                        // Convert.ToBoolean reads the success token. A missing success key yields
                        // null, which converts to false and takes the failure branch.
                        if (Convert.ToBoolean(jsonFrmLoad["success"]))
                        {

                            // Bundles shared settings from PublicClass with the raw reply.
                            // messageinfo holds the reply as a string, so the page receives it as
                            // text inside the object and has to parse it itself.
                            JObject obj = new JObject();
                            obj.Add("quickpara", PublicClass.quickpara);
                            obj.Add("XYLDOMAINURL", PublicClass.bratatoDoMainUrl);
                            obj.Add("ISSBShowBRATATODiv", PublicClass.isShowBratatoDiv);
                            obj.Add("editionid", PublicClass.editionid);
                            obj.Add("messageinfo", FrmLoad);


                            // The JObject is concatenated as its JSON text, which the page
                            // evaluates directly as an object literal. Other cases instead use the
                            // JSON.parse pattern.
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmCbtCompany(" + obj + ");");
                            FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess('加载商家信息失败');");
                        }
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess('加载商家信息失败');");
                    }
                    break;
                case "SetIconUploadImageInfo"://上传图标
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    bool SuccessNumsUpload = true;
                    // Uses the same three-part success test as the save cases. After the toast,
                    // initCompanyPage refreshes the page, and the finally block calls it a second
                    // time.
                    var CompanyInfoUploadModel = IconBLL.SetSetIconMessageServer(taskItem.Para, out SuccessNumsUpload);
                    if (CompanyInfoUploadModel != null && CompanyInfoUploadModel.success && SuccessNumsUpload)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("上传成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "SetCysUploadImageInfo"://上传常用语附件
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    bool SuccessNumCyUpload = true;
                    var CompanyInfoCyUploadModel = IconBLL.SetUpdeteIconMessageServer(taskItem.Para, out SuccessNumCyUpload);
                    if (CompanyInfoCyUploadModel != null && CompanyInfoCyUploadModel.success && SuccessNumCyUpload)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "DeleteIconMessageInfo"://删除图标
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    bool SuccessNumsDelete = true;
                    var CompanyInfoDeleteModel = IconBLL.SetDeleteIconInfoServer(taskItem.Para, out SuccessNumsDelete);
                    if (CompanyInfoDeleteModel != null && CompanyInfoDeleteModel.success && SuccessNumsDelete)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("删除成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("删除失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "SetIconInfo"://设置图标
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // A plain bool from the call decides the result. It is reported as
                    // setReturnValue(1) or setReturnValue(0) rather than as a toast.
                    var SetSettingInfo = Setting.SetbettingServer(taskItem.Para);
                    if (SetSettingInfo)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("setReturnValue(" + 1.ToString() + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("setReturnValue(" + 0.ToString() + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "SetServerSetting"://个性化设置 域名修改
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SetSerVerInfo = Setting.SetDoMainUrlServer(taskItem.Para);
                    if (SetSerVerInfo)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "InitCompanyInfo"://获取服务器端个性化设置信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // The reply text is encoded twice on its way to the page. SerializeObject
                    // makes it a string literal, and JSON.parse in the page turns it back into an
                    // object, so the reply never has to be valid JavaScript on its own.
                    var INITFRM = SetCompanyInfo.InitFrmServer();
                    if (!string.IsNullOrEmpty(INITFRM))
                    {
                        var jsonFrmInitFrm = (JObject)JsonConvert.DeserializeObject(INITFRM);
                        if (Convert.ToBoolean(jsonFrmInitFrm["success"]))
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackServer(JSON.parse(" + JsonConvert.SerializeObject(INITFRM) + "));");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("加载公司信息失败") + ");");
                        }
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("加载公司信息失败") + ");");
                    }
                    break;
                case "InitCompanyInfoYM"://获取服务器域名
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var INITFRMYM = SetCompanyInfo.InitFrmServerYM();
                    if (!string.IsNullOrEmpty(INITFRMYM))
                    {
                        var jsonFrmInitFrm = (JObject)JsonConvert.DeserializeObject(INITFRMYM);
                        if (Convert.ToBoolean(jsonFrmInitFrm["success"]))
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackServer(JSON.parse(" + JsonConvert.SerializeObject(INITFRMYM) + "));");
                        }
                        else
                        {
                            // Success here goes to callBackServer, the same callback the
                            // company-info case uses, while failures go to a separate
                            // callBackYMServer.
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackYMServer(" + JsonConvert.SerializeObject("加载域名信息失败") + ");");
                        }

                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackYMServer(" + JsonConvert.SerializeObject("加载域名信息失败") + ");");
                    }
                    break;
                case "InitCompanyInfoRobot"://获取服务器端AI管家
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var INITFRMRob = SetCompanyInfo.InitFrmServerRobot();
                    if (!string.IsNullOrEmpty(INITFRMRob))
                    {
                        var jsonFrmInitFrm = (JObject)JsonConvert.DeserializeObject(INITFRMRob);
                        if (Convert.ToBoolean(jsonFrmInitFrm["success"]))
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackServer(JSON.parse(" + JsonConvert.SerializeObject(INITFRMRob) + "));");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackServerRobot(" + JsonConvert.SerializeObject("加载AI管家信息失败") + ");");
                        }
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackServerRobot(" + JsonConvert.SerializeObject("加载AI管家信息失败") + ");");
                    }
                    break;
                case "SetAutomaticFollowUpMessage"://自动回复界面设置
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var setfristMsg = SetCompanyFristMsg.SetFristMessageServer(taskItem.Para);
                    if (setfristMsg != null)
                    {
                        if (setfristMsg.success)
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("上传成功") + ");");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                        }

                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    break;
                case "InitIconInfo"://获取服务器端商品库存信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var INITICONFRM = IconBLL.InitIconInfoFrmServer();
                    if (!string.IsNullOrEmpty(INITICONFRM))
                    {
                        // The reply must be a JSON array. A non-empty array goes to
                        // callBackTransFmMessage and an empty array calls
                        // callBackTransFmMessageNull. An empty string shows the load-failure
                        // message, and any other JSON shape throws at the cast and is logged by
                        // the outer catch.
                        JArray INITICONFRMJson = (JArray)JsonConvert.DeserializeObject(INITICONFRM);
                        if (INITICONFRMJson.Count > 0)
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackTransFmMessage(JSON.parse(" + JsonConvert.SerializeObject(INITICONFRM) + "));");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackTransFmMessageNull();");
                        }
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmSearchLogNull(" + JsonConvert.SerializeObject("加载商品库存信息失败") + ");");
                    }
                    break;
                case "GetFristMessage"://获取服务器端设置
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var INITFMsg = SetCompanyFristMsg.InitFrmServer();
                    // The typed result is read straight away. A reply that does not deserialize,
                    // or has no first list entry, throws here or on the next line and ends in the
                    // catch.
                    GetParameterResult fList = JsonConvert.DeserializeObject<GetParameterResult>(INITFMsg);
                    // Only the first entry's firstmsg is used. A blank message is treated as
                    // missing, and the built-in greeting is shown as a toast instead.
                    if (fList.success && (!string.IsNullOrWhiteSpace(fList.list[0].firstmsg)))
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackMsgIniFm(" + JsonConvert.SerializeObject(fList.list[0].firstmsg) + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("您好，欢迎光临本公司，请问想咨询什么产品？") + ");");
                    }
                    break;
                case "InitDoctorInstruction"://获取服务器端医嘱信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var INITDoctorInstructionFrm = SetDoctorInstruction.InitDoctorInstructionFrmServer();
                    var taskPara = taskItem.Para;
                    if (!string.IsNullOrEmpty(INITDoctorInstructionFrm))
                    {
                        JObject INITICONFRMJson = (JObject)JsonConvert.DeserializeObject(INITDoctorInstructionFrm);
                        if (Convert.ToBoolean(INITICONFRMJson["success"]))
                        {
                            // content[0] supplies doctortype and content[1] supplies isopen. The
                            // conditional maps whitespace-only text to "", so "  " and "" behave
                            // the same.
                            var doctorType = string.IsNullOrWhiteSpace((INITICONFRMJson["content"][0]["doctortype"]).ToString()) ? "" : (INITICONFRMJson["content"][0]["doctortype"]).ToString();
                            var isOpen = string.IsNullOrWhiteSpace((INITICONFRMJson["content"][1]["isopen"]).ToString()) ? "" : (INITICONFRMJson["content"][1]["isopen"]).ToString();
                            if (string.IsNullOrWhiteSpace(doctorType))
                            {
                                // When no doctor type is stored yet, only the open flag is passed
                                // to the page.
                                FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmLoad_DoctorType(" + JsonConvert.SerializeObject(isOpen) + ");");
                            }
                            else
                            {
                                // doctorType is itself JSON text that the page parses. It is
                                // passed together with the job's Para and the open flag as three
                                // arguments.
                                FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackTransFmMessage(JSON.parse(" + JsonConvert.SerializeObject(doctorType) + ")," + JsonConvert.SerializeObject(taskPara) + "," + JsonConvert.SerializeObject(isOpen) + ");");
                            }

                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmInsertMsg(" + JsonConvert.SerializeObject("加载卡片信息失败") + ");");
                        }
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmInsertMsg(" + JsonConvert.SerializeObject("加载卡片信息失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "InsertDoctorMessage"://插入医嘱信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    bool SuccessNumsDoctorMsgInsert = true;
                    // Only the returned bool decides which message is shown; the out flag is not
                    // consulted here.
                    bool DoctorMsgInsert = SetDoctorInstruction.SetDoctorMessageServer(taskItem.Para, taskItem.Para1, out SuccessNumsDoctorMsgInsert);
                    if (DoctorMsgInsert)
                    {
                        // Para1 carries the doctor type as JSON text. It is stored in the page
                        // global _DoctorType, so later page actions see the saved value without a
                        // reload.
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("_DoctorType=(JSON.parse(" + JsonConvert.SerializeObject(taskItem.Para1) + "));");
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("上传成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }

                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "UpDateDoctorMessage"://修改医嘱信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    bool SuccessNumsDoctorMsgUpDate = true;
                    bool DoctorMsgUpDate = SetDoctorInstruction.SetUpdeteDoctorMessageServer(taskItem.Para, taskItem.Para1, out SuccessNumsDoctorMsgUpDate);
                    if (DoctorMsgUpDate)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("_DoctorType=(JSON.parse(" + JsonConvert.SerializeObject(taskItem.Para1) + "));");
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmInsertMsg(" + JsonConvert.SerializeObject("保存成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmInsertMsg(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }

                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "DeleteDoctorMessage"://删除医嘱信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SuccessNumsDoctorDelete = true;
                    var DoctorDelete = SetDoctorInstruction.SetDeleteDoctorInfoServer(taskItem.Para, out SuccessNumsDoctorDelete);
                    if (DoctorDelete)
                    {
                        // After a successful delete, the page global _DoctorType is reset to 0.
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("_DoctorType=(" + 0.ToString() + ");");
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmInsertMsg(" + JsonConvert.SerializeObject("删除成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmInsertMsg(" + JsonConvert.SerializeObject("删除失败") + ");");
                    }

                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "SetAutomaticFollowUpInfo"://自动回复界面设置
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SuccessNumsAuto = true;
                    var autoMsg = AutoReply.SetSetAutoMessageServer(taskItem.Para, out SuccessNumsAuto);
                    if (autoMsg != null && autoMsg.success && SuccessNumsAuto)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("上传成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "InitReplyInfo"://获取服务器端首次聊天设置
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var INITRep = AutoReply.InitReplyInfoFrmServer();
                    if (!string.IsNullOrEmpty(INITRep))
                    {
                        JArray INITICONFRMJson = (JArray)JsonConvert.DeserializeObject(INITRep);
                        if (INITICONFRMJson.Count > 0)
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackTransFmMessage(JSON.parse(" + JsonConvert.SerializeObject(INITRep) + "));");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackTransFmMessageNull();");
                        }
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmSearchLogNull(" + JsonConvert.SerializeObject("加载商品库存信息失败") + ");");
                    }
                    break;
                case "DeleteReplyInfo"://删除AI管家的配置信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SuccessReplyNums = true;
                    // The delete result is not reported. The page only learns that the job
                    // finished through the refresh calls.
                    var ReplyResult = AutoReply.SetDeleteReplyInfoServer(taskItem.Para, out SuccessReplyNums);
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "SetUpAutomaticFollowUpInfo"://自动回复编辑界面设置
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SuccessNumsUp = true;
                    var autoupMsg = AutoReply.SetUpdeteAutoMessageServer(taskItem.Para, out SuccessNumsUp);
                    if (autoupMsg != null && autoupMsg.success && SuccessNumsUp)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "CustomsMassSms"://车厘子模式群发
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SuccessCustomsMassSms = IxreDor.BusinessLogic.ClientVisitBLL.AddCustomsMassSnys(taskItem.Para);
                    if (SuccessCustomsMassSms != null && SuccessCustomsMassSms.success)
                    {
                        // sendTime records the moment of the successful send as 14 digits in
                        // yyyyMMddHHmmss form.
                        PublicClass.sendTime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                        if (PublicClass.currentSiteId != "smartkeysite")
                        {
                            // The resync window starts at midnight today and ends at 23:59:59 on
                            // the last day of this month. For example, on the 17th of a 30-day
                            // month it runs from the 17th at 000000 to the 30th at 235959.
                            // DaysInMonth supplies the last day, including 29 in a leap February.
                            var lrids = System.DateTime.Now.ToString("yyyyMMdd") + "000000";
                            var lride = System.DateTime.Now;

                            var miy = new DateTime(lride.Year, lride.Month, System.DateTime.DaysInMonth(lride.Year, lride.Month));
                            var lride1 = (System.Convert.ToDateTime(miy).ToString("yyyyMMdd")).ToString() + "235959";

                            // Resyncs the visit data for that window, then the sub data and the
                            // weekly detail data, before reporting success. A site whose id equals
                            // "smartkeysite" skips these three calls.
                            ClientVisitBLL.AutoSycnAllVisitData(lrids, lride1);
                            ClientVisitBLL.AutoSycnAllVisitDataSub(lrids, lride1, 0, "0", 0, 1);
                            ClientVisitBLLWeek.AutoSycnAllVisitDataDetail(0, "0");
                        }
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("groupMassSuccess('1');");
                    }
                    else
                    {
                        // A null result is handled differently from a failed one. It records
                        // sendTime, runs CheckLRIDIsQickApp (whose out value is not read
                        // afterwards) and tells the page through TSNotOpenAppSmartKey.
                        if (SuccessCustomsMassSms == null)
                        {
                            PublicClass.sendTime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                            var chatLogid = 0;
                            AsycDataBLL.CheckLRIDIsQickApp(out chatLogid);
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TSNotOpenAppSmartKey();");
                        }
                        else
                        {
                            // One specific server error text, stating that no customer matched, is
                            // still reported to the page as '1'. Every other error reports '0'.
                            if (SuccessCustomsMassSms.error == "没有符合条件的客户！！")
                            {
                                FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("groupMassSuccess('1');");
                            }
                            else
                            {
                                FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("groupMassSuccess('0');");
                            }
                        }
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "CustomsMassWeekSms"://车厘子模式单个群发
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // Para is parsed first. Its task.week field is a comma-separated list of day
                    // digits, for example "1,3,5".
                    var TPara = JObject.Parse(taskItem.Para.ToString());
                    // The sync call must succeed before any limit is checked. A failed sync ends
                    // the case early; because the return happens inside the try, the finally block
                    // still refreshes the page and dequeues the job.
                    if (!ClientVisitBLLWeek.AutoSycnAllVisitData())
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("clientVisitBLLWeekError();");
                        return;
                    }
                    // Only entries in state "0" count toward the limit. Two or more of them refuse
                    // the new job with result '0'.
                    var WeekMassListSO = ClientVisitBLLWeek.SearchCustomsMassInfo().Where(o => o.state == "0").ToList();
                    if (WeekMassListSO.Count >= 2)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("groupMassWeekSuccess('0');");
                        return;
                    }
                    /************************如果同样的时间都只有一个任务才可以继续 注入同一个时间可以有任务2条以上***************************************/
                    var TWeekArr = ((string)TPara["task"]["week"]).Split(',');
                    // For each requested day, countID counts the listed entries whose week text
                    // contains that day digit, found with an IndexOf substring search. The count
                    // restarts at zero for every day.
                    for (int i = 0; i < TWeekArr.ToArray().Length; i++)
                    {
                        var countID = 0;
                        foreach (var item in WeekMassListSO)
                        {
                            if (JObject.Parse(item.taskinfo.ToString())["week"].ToString().IndexOf(TWeekArr[i]) >= 0)
                            {
                                countID = countID + 1;
                            }
                            // The limit test runs after each entry is examined, so the case stops
                            // at the first day that reaches two matches.
                            if (countID >= 2)
                            {
                                var ToWeekStr = "";
                                // Day digits follow the DayOfWeek numbering, 0 for Sunday through
                                // 6 for Saturday. Any other text leaves the name empty. The page
                                // then receives result '1' together with that day name.
                                if (TWeekArr[i] == "0")
                                {
                                    ToWeekStr = "星期日";
                                }
                                else if (TWeekArr[i] == "1")
                                {
                                    ToWeekStr = "星期一";
                                }
                                else if (TWeekArr[i] == "2")
                                {
                                    ToWeekStr = "星期二";
                                }
                                else if (TWeekArr[i] == "3")
                                {
                                    ToWeekStr = "星期三";
                                }
                                else if (TWeekArr[i] == "4")
                                {
                                    ToWeekStr = "星期四";
                                }
                                else if (TWeekArr[i] == "5")
                                {
                                    ToWeekStr = "星期五";
                                }
                                else if (TWeekArr[i] == "6")
                                {
                                    ToWeekStr = "星期六";
                                }
                                FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("groupMassWeekSuccess('1','" + ToWeekStr + "');");
                                return;
                            }


                        }
                    }
                    /********************************ON 注入同一个时间可以有任务2条以上********************************************/
                    var SuccessCustomsMassWeekSms = ClientVisitBLLWeek.AddCustomsWeekMassSnys(taskItem.Para);
                    // This page uses three result codes: '0' means too many pending entries, '1'
                    // means a day is already taken, and '2' means the job was added. On success
                    // the list and its details are resynced before reporting.
                    if (SuccessCustomsMassWeekSms != null && SuccessCustomsMassWeekSms.success)
                    {
                        ClientVisitBLLWeek.AutoSycnAllVisitData();
                        ClientVisitBLLWeek.AutoSycnAllVisitDataDetail(0, "0");
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("groupMassWeekSuccess('2');");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("clientVisitBLLWeekError();");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "CustomsMassWeekOpenCloseSms"://车厘子模式群发 状态修改
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // Toggles the state of a weekly job. On success the list is resynced and the
                    // page receives groupMassSuccess('1').
                    var SuccessCustomsMassWeekOpenCloseSms = ClientVisitBLLWeek.UpdateCustomsWeekMassSnys(taskItem.Para);
                    if (SuccessCustomsMassWeekOpenCloseSms != null && SuccessCustomsMassWeekOpenCloseSms.success)
                    {
                        ClientVisitBLLWeek.AutoSycnAllVisitData();
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("groupMassSuccess('1');");
                    }
                    else
                    {
                        // The null check comes before error is read, so a missing result reports
                        // '0'. The specific error saying the entry is being processed on the
                        // server reports '1'.
                        if (SuccessCustomsMassWeekOpenCloseSms != null && SuccessCustomsMassWeekOpenCloseSms.error == "此条信息正在处理处于服务端，不反修改状态！")
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TSWeekOpenCloseSmsErrors('1');");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TSWeekOpenCloseSmsErrors('0');");
                        }

                    }
                    // This case ends with a second hideLoading call; the page refresh comes only
                    // from the finally block.
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    break;
                case "SyncCustomsWeekList"://车厘子模式群发 状态更新
                    // Runs a sync with no page callback; the page sees only the refresh from the
                    // finally block.
                    ClientVisitBLLWeek.AutoSycnAllVisitData();
                    break;
                case "LoadStatisticData"://获取反馈表的反馈值 横着  WeekBase统计信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var WeekDateInfo = IxreDor.BusinessLogic.GetChatBLL.GetStatisticDataServer(taskItem.Para);
                    // An empty reply triggers initStatisticNoData. Otherwise the reply text is
                    // passed through the string-literal and JSON.parse route.
                    if (string.IsNullOrEmpty(WeekDateInfo))
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initStatisticNoData();");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initStatisticDataF(JSON.parse(" + JsonConvert.SerializeObject(WeekDateInfo) + "));");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "LoadPagePhoneStatistic"://获取反馈表的反馈值  竖着
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // Builds one entry per calendar day from startdate to enddate inclusive, each
                    // shaped {statisticsdate: yyyyMMdd, statisticsdetail: [six counters]}. Days
                    // without server data are filled with zeros, so the page receives a range with
                    // no gaps.
                    var jsonStatistic = new JArray();
                    var jsonDate = new JObject();
                    var jsonDetail = new JObject();
                    var jsonArryDetail = new JArray();
                    var WeekDateStatistic = IxreDor.BusinessLogic.GetChatBLL.GetPhoneStatisticDataServer(taskItem.Para);
                    // Para must be a JSON object with startdate and enddate. The end date has its
                    // hyphens removed before conversion, while the start date is converted as
                    // given.
                    var TPDate = JObject.Parse(taskItem.Para);
                    var SDate = Convert.ToString(TPDate["startdate"]);
                    var EDate = Convert.ToString(TPDate["enddate"]).Replace("-", "");
                    var DateTimeStart = Convert.ToDateTime(SDate);
                    var DateTimeEnd = Convert.ToDateTime(EDate);
                    // When there is no result at all, every day in the range is emitted with zero
                    // counters; a range from the 1st to the 3rd yields three entries. Compare
                    // returns a value above zero once the start passes the end, which stops the
                    // loop.
                    if (WeekDateStatistic == null)
                    {
                        while (System.DateTime.Compare(DateTimeStart, DateTimeEnd) <= 0)
                        {
                            //>0开始时间 大于结束时间
                            //<0开始时间 小于结束时间
                            //=0 开始时间 等于结束时间
                            jsonDate = new JObject();
                            jsonDetail = new JObject();
                            jsonArryDetail = new JArray();
                            jsonDate.Add("statisticsdate", DateTimeStart.ToString("yyyyMMdd"));
                            jsonDetail.Add("clicksavephone", 0);
                            jsonDetail.Add("onsend", 0);
                            jsonDetail.Add("httpok", 0);
                            jsonDetail.Add("httpfail", 0);
                            jsonDetail.Add("feedbackok", 0);
                            jsonDetail.Add("feedbackfail", 0);
                            jsonArryDetail.Add(jsonDetail);
                            jsonDate.Add("statisticsdetail", jsonArryDetail);
                            jsonStatistic.Add(jsonDate);
                            DateTimeStart = DateTimeStart.AddDays(1);
                        }
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initStatisticDataF(" + jsonStatistic + ");");
                    }
                    else
                    {
                        // Merge walk over the server rows, advancing one day per pass. A row whose
                        // statisticsdate equals the current day is copied and consumed; otherwise
                        // a zero day is emitted. Rows must be in ascending date order inside the
                        // range, because a row is consumed only when the day counter reaches its
                        // date.
                        var m = 0;
                        while (m < WeekDateStatistic.Count)
                        {
                            jsonDate = new JObject();
                            jsonDetail = new JObject();
                            jsonArryDetail = new JArray();

                            if ((((string)WeekDateStatistic[m]["statisticsdate"]).ToString() == DateTimeStart.ToString("yyyyMMdd")))
                            {
                                jsonDate.Add("statisticsdate", ((string)WeekDateStatistic[m]["statisticsdate"]).ToString());
                                // Server counters are copied as strings, while gap days use
                                // numeric zeros, so the page receives both kinds of value.
                                jsonDetail.Add("clicksavephone", ((string)WeekDateStatistic[m]["clicksavephone"]).ToString());
                                jsonDetail.Add("onsend", ((string)WeekDateStatistic[m]["onsend"]).ToString());
                                jsonDetail.Add("httpok", ((string)WeekDateStatistic[m]["httpok"]).ToString());
                                jsonDetail.Add("httpfail", ((string)WeekDateStatistic[m]["httpfail"]).ToString());
                                jsonDetail.Add("feedbackok", ((string)WeekDateStatistic[m]["feedbackok"]).ToString());
                                jsonDetail.Add("feedbackfail", ((string)WeekDateStatistic[m]["feedbackfail"]).ToString());
                                jsonArryDetail.Add(jsonDetail);
                                jsonDate.Add("statisticsdetail", jsonArryDetail);
                                m++;
                            }
                            else
                            {
                                jsonDate.Add("statisticsdate", DateTimeStart.ToString("yyyyMMdd"));
                                jsonDetail.Add("clicksavephone", 0);
                                jsonDetail.Add("onsend", 0);
                                jsonDetail.Add("httpok", 0);
                                jsonDetail.Add("httpfail", 0);
                                jsonDetail.Add("feedbackok", 0);
                                jsonDetail.Add("feedbackfail", 0);
                                jsonArryDetail.Add(jsonDetail);
                                jsonDate.Add("statisticsdetail", jsonArryDetail);
                            }
                            jsonStatistic.Add(jsonDate);
                            // The day always advances, whether or not a row matched. After the
                            // loop it points one day past the last entry.
                            DateTimeStart = Convert.ToDateTime(DateTimeStart.ToString()).AddDays(1);

                        }
                        // Steps back to the last emitted day so the padding loop below can start
                        // from it. Example: for a range from the 1st to the 5th with rows for the
                        // 2nd and 3rd, the walk emits the 1st (zeros), the 2nd and the 3rd; the
                        // counter ends on the 4th and is moved back to the 3rd.
                        DateTimeStart = DateTimeStart.AddDays(-1);

                        if (DateTimeStart < DateTimeEnd)
                        {
                            // Each pass advances first and then emits, so the end day itself is
                            // included. Continuing the example, the 4th and 5th are added, giving
                            // five entries in total.
                            while (DateTimeStart != DateTimeEnd)
                            {
                                DateTimeStart = Convert.ToDateTime(DateTimeStart.ToString()).AddDays(1);
                                jsonDate = new JObject();
                                jsonDetail = new JObject();
                                jsonArryDetail = new JArray();
                                jsonDate.Add("statisticsdate", DateTimeStart.ToString("yyyyMMdd"));
                                jsonDetail.Add("clicksavephone", 0);
                                jsonDetail.Add("onsend", 0);
                                jsonDetail.Add("httpok", 0);
                                jsonDetail.Add("httpfail", 0);
                                jsonDetail.Add("feedbackok", 0);
                                jsonDetail.Add("feedbackfail", 0);
                                jsonArryDetail.Add(jsonDetail);
                                jsonDate.Add("statisticsdetail", jsonArryDetail);
                                jsonStatistic.Add(jsonDate);
                            }
                        }

                        // An empty server list is answered with initStatisticNoDataF rather than a
                        // zero-filled table, unlike the null case above.
                        if (WeekDateStatistic.Count > 0)
                        {

                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initStatisticDataF(" + jsonStatistic + ");");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initStatisticNoDataF();");
                        }
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "LoadPageWakeUpStatistic":
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var jsonStatistic1 = new JArray();
                    var jsonDate1 = new JObject();
                    var jsonDetail1 = new JObject();
                    var jsonArryDetail1 = new JArray();
                    // Uses the same day-by-day merge as the phone statistics. Each day carries a
                    // detaillist holding a single cli entry instead of six counters, and days
                    // without a row get an empty cli.
                    var WakeUpDateStatistic = IxreDor.BusinessLogic.GetChatBLL.GetPhoneWakeStatisticDataServer(taskItem.Para);
                    var WakeUpTPDate = JObject.Parse(taskItem.Para);
                    var WakeUpSDate = Convert.ToString(WakeUpTPDate["startdate"]);
                    var WakeUpEDate = Convert.ToString(WakeUpTPDate["enddate"]).Replace("-", "");
                    var WakeUpDateTimeStart = Convert.ToDateTime(WakeUpSDate);
                    var WakeUpDateTimeEnd = Convert.ToDateTime(WakeUpEDate);
                    // The null test is on the parsed Para, not the server result, which is an
                    // empty list when the server cannot be read: every day then shows no figures.
                    if (WakeUpTPDate == null || WakeUpDateStatistic.Count == 0)
                    {
                        while (System.DateTime.Compare(WakeUpDateTimeStart, WakeUpDateTimeEnd) <= 0)
                        {
                            jsonDate1 = new JObject();
                            jsonArryDetail1 = new JArray();
                            jsonDetail1 = new JObject();
                            jsonDate1.Add("statisticsdate", WakeUpDateTimeStart.ToString("yyyyMMdd"));
                            jsonDetail1.Add("cli", "");

                            jsonArryDetail1.Add(jsonDetail1);
                            jsonDate1.Add("detaillist", jsonArryDetail1);
                            jsonStatistic1.Add(jsonDate1);
                            WakeUpDateTimeStart = WakeUpDateTimeStart.AddDays(1);
                        }
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initStatisticDataF(" + jsonStatistic1 + ");");
                    }
                    else
                    {
                        var m = 0;
                        while (m < WakeUpDateStatistic.Count)
                        {
                            jsonDate1 = new JObject();
                            jsonArryDetail1 = new JArray();
                            jsonDetail1 = new JObject();

                            if ((((string)WakeUpDateStatistic[m]["statisticsdate"]).ToString() == WakeUpDateTimeStart.ToString("yyyyMMdd")))
                            {
                                jsonDate1.Add("statisticsdate", ((string)WakeUpDateStatistic[m]["statisticsdate"]).ToString());
                                // The cli value joins the row's cli text with its clicount text
                                // into one display string.
                                jsonDetail1.Add("cli", ((string)WakeUpDateStatistic[m]["cli"]).ToString() + "(" + ((string)WakeUpDateStatistic[m]["clicount"]).ToString());

                                jsonArryDetail1.Add(jsonDetail1);
                                jsonDate1.Add("detaillist", jsonArryDetail1);
                                jsonStatistic1.Add(jsonDate1);
                                m++;
                            }
                            else
                            {
                                jsonDate1.Add("statisticsdate", WakeUpDateTimeStart.ToString("yyyyMMdd"));
                                jsonDetail1.Add("cli", "");

                                jsonArryDetail1.Add(jsonDetail1);
                                jsonDate1.Add("detaillist", jsonArryDetail1);
                                jsonStatistic1.Add(jsonDate1);
                            }
                            //>0开始时间 大于结束时间
                            //<0开始时间 小于结束时间
                            //=0 开始时间 等于结束时间
                            WakeUpDateTimeStart = Convert.ToDateTime(WakeUpDateTimeStart.ToString()).AddDays(1);

                        }
                        // Same step back and padding up to the end date as in the phone
                        // statistics.
                        WakeUpDateTimeStart = WakeUpDateTimeStart.AddDays(-1);

                        if (WakeUpDateTimeStart < WakeUpDateTimeEnd)
                        {
                            while (WakeUpDateTimeStart != WakeUpDateTimeEnd)
                            {
                                WakeUpDateTimeStart = Convert.ToDateTime(WakeUpDateTimeStart.ToString()).AddDays(1);
                                jsonDate1 = new JObject();
                                jsonArryDetail1 = new JArray();
                                jsonDetail1 = new JObject();

                                jsonDate1.Add("statisticsdate", WakeUpDateTimeStart.ToString("yyyyMMdd"));
                                jsonDetail1.Add("cli", "");
                                jsonArryDetail1.Add(jsonDetail1);
                                jsonDate1.Add("detaillist", jsonArryDetail1);
                                jsonStatistic1.Add(jsonDate1);
                            }
                        }

                        if (WakeUpDateStatistic.Count > 0)
                        {

                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initStatisticDataF(" + jsonStatistic1 + ");");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("initStatisticNoDataF();");
                        }
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "SetWeixinExcelMessage":
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SetWeixinExcelMessageInfo = IxreDor.BusinessLogic.GetChatBLL.SetExcelMessageServer(taskItem.Para, taskItem.Para1);
                    // The result string is compared with the words SetExcelMessageServer returns,
                    // "成功" and "失败"; any other value ("已锁定") shows no toast at all.
                    if (SetWeixinExcelMessageInfo == "成功")
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + Newtonsoft.Json.JsonConvert.SerializeObject("导出成功,请到C:\\WeixinCrm_ExportFile目录下查看,文件名称:客户管理列表报表") + ");");
                    }
                    else if (SetWeixinExcelMessageInfo == "失败")
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + Newtonsoft.Json.JsonConvert.SerializeObject("导出失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "SetWeixinExcelGaoMessage":
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SetWeixinExcelGaoMessageInfo = IxreDor.BusinessLogic.GetChatBLL.SetExcelGaoMessageServer(taskItem.Para, taskItem.Para1);
                    // This export compares the reply against "OK" and "Error". Any other reply
                    // shows no toast, and only the page refresh follows.
                    if (SetWeixinExcelGaoMessageInfo == "OK")
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + Newtonsoft.Json.JsonConvert.SerializeObject("导出成功,请到C:\\WeixinCrm_ExportFile目录下查看,文件名称:客户管理列表报表") + ");");
                    }
                    else if (SetWeixinExcelGaoMessageInfo == "Error")
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + Newtonsoft.Json.JsonConvert.SerializeObject("导出失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "CheckInitCustomsMssList"://加载车厘子列表
                    var TCFPara = JObject.Parse(taskItem.Para.ToString());
                    // The loading indicator is hidden only when isrefreshdata is 1. A missing key
                    // converts from null to 0 and leaves the indicator showing.
                    if (System.Convert.ToInt32(TCFPara["isrefreshdata"]) == 1)
                    {
                        FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    }
                    var CustomsMassInfoLoad = IxreDor.BusinessLogic.ClientVisitBLL.InitCustomsMassInfo(taskItem.Para);
                    if (!string.IsNullOrEmpty(CustomsMassInfoLoad))
                    {
                        var SwitchInfo = JObject.Parse(CustomsMassInfoLoad);
                        var CustomsMassList = JArray.Parse(SwitchInfo["content"].ToString());
                        // currentIndex is a zero-based page number. With currentIndex 2 and
                        // pageSize 10, Skip and Take select items 20 to 29 of content. totalCount
                        // and showrobot are forwarded as strings.
                        var NowPage = System.Convert.ToInt32(SwitchInfo["currentIndex"]);
                        var NowSize = System.Convert.ToInt32(SwitchInfo["pageSize"]);
                        var NowTotal = SwitchInfo["totalCount"].ToString();
                        var ModelOnline = JArray.Parse(SwitchInfo["deviceonline"].ToString());
                        var DevideOnline = SwitchInfo["showrobot"].ToString();

                        // deviceonline is always read from its start, up to pageSize entries,
                        // whatever the page number.
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmCustomsMass(" + JsonConvert.SerializeObject(CustomsMassList.Skip(NowPage * NowSize).Take(NowSize)) + "," + JsonConvert.SerializeObject(NowTotal) + "," + JsonConvert.SerializeObject(ModelOnline.Skip(0).Take(NowSize)) + "," + JsonConvert.SerializeObject(DevideOnline) + ");");
                    }
                    else
                    {
                        // An empty reply still answers the page, with an empty toast text.
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "CheckInitChatLogMssList"://加载聊天LOG记录列表-客户标签
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // The first load in this process runs AutoCommentDataList once, clears the
                    // shared flag, then pauses the worker for 3 seconds. There is only one worker,
                    // so every queued job waits through that pause.
                    if (PublicClass.isfirst)
                    {
                        var AsycJobp = new AsycDataBLL();
                        AsycJobp.AutoCommentDataList();
                        PublicClass.isfirst = false;
                        Thread.Sleep(3000);
                    }
                    var CustomsMassInfoLogLoad = IxreDor.BusinessLogic.ClientVisitBLL.GetMessageRecordData(taskItem.Para);
                    if (!string.IsNullOrEmpty(CustomsMassInfoLogLoad))
                    {
                        var SwitchsearjtagInfo = JObject.Parse(CustomsMassInfoLogLoad);
                        // GetMessageRecordData answers {Result, Data, Records, Count}: the rows are the
                        // "Records" array and the total is "Count".
                        var CustomsMassLogList = (JArray)SwitchsearjtagInfo["Records"];
                        // Count is read as text. A value of "0" adds a further 500 ms pause before
                        // the page is answered.
                        string OnTotalLog = (string)SwitchsearjtagInfo["Count"];
                        if (OnTotalLog == "0")
                        {
                            Thread.Sleep(500);
                        }
                        // Records is inlined as its JSON array text and evaluated directly. The
                        // count goes through JSON.parse instead, which turns the text "25" into
                        // the number 25.
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmSearchLog(" + CustomsMassLogList + ",JSON.parse(" + JsonConvert.SerializeObject(OnTotalLog) + "));");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmSearchLogNull(" + JsonConvert.SerializeObject("") + ");");

                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "CheckInitChatLogMssListGao"://加载聊天LOG记录列表-客户标签高分
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    if (PublicClass.isfirst)
                    {
                        var HeavenGao = new AsycDataBLL();
                        HeavenGao.AutoCommentDataList();
                        PublicClass.isfirst = false;
                        Thread.Sleep(3000);
                    }
                    var CustomsMassInfoLogLoadGao = IxreDor.BusinessLogic.ClientVisitBLL.GetMessageRecordData(taskItem.Para);
                    if (!string.IsNullOrEmpty(CustomsMassInfoLogLoadGao))
                    {
                        var SwitchsearjtagInfo = JObject.Parse(CustomsMassInfoLogLoadGao);
                        var CustomsMassLogList = (JArray)SwitchsearjtagInfo["Records"];
                        string OnTotalLog = (string)SwitchsearjtagInfo["Count"];
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmSearchLog(" + CustomsMassLogList + ",JSON.parse(" + JsonConvert.SerializeObject(OnTotalLog) + "));");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmSearchLogNull(" + JsonConvert.SerializeObject("") + ");");

                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()"); break;
                case "CheckInitChatLogGaoMssList"://加载客户信息-高分
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // Uses the high-score query and sends the answer the same way. This case ends
                    // with hideLoading and leaves the refresh to the finally block.
                    var CustomsMassInfoHigh = IxreDor.BusinessLogic.ClientVisitBLL.GetMessageRecordDataGao(taskItem.Para);
                    if (!string.IsNullOrEmpty(CustomsMassInfoHigh))
                    {
                        var SwitchHigh = JObject.Parse(CustomsMassInfoHigh);
                        var CustomsMassLogHigh = (JArray)SwitchHigh["Records"];
                        string OnTotalHigh = (string)SwitchHigh["Count"];

                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmSearchLog(" + CustomsMassLogHigh + ",JSON.parse(" + JsonConvert.SerializeObject(OnTotalHigh) + "));");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmSearchLogNull(" + JsonConvert.SerializeObject("") + ");");

                    }
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();"); break;
                case "GetCommentMainSubUserName":
                    // Runs the call alone; the page sees only the refresh from the finally block.
                    IxreDor.BusinessLogic.ClientVisitBLL.GetCommentMainSub();
                    break;
                case "InitRedPacketReplyInfo"://获取服务器端红包回复信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // Uses the same array handling as the reply list, except that an empty reply
                    // shows a toast instead of calling callBackFrmSearchLogNull.
                    var INITRepRedPacket = RedPacketReply.InitReplyInfoFrmServer();
                    if (!string.IsNullOrEmpty(INITRepRedPacket))
                    {
                        JArray INITICONFRMJson = (JArray)JsonConvert.DeserializeObject(INITRepRedPacket);
                        if (INITICONFRMJson.Count > 0)
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackTransFmMessage(JSON.parse(" + JsonConvert.SerializeObject(INITRepRedPacket) + "));");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackTransFmMessageNull();");
                        }
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("加载商品库存信息失败") + ");");
                    }
                    break;
                case "DeleteRedPacketReplyInfo"://删除红包回复的配置信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SuccessRedReplyNums = true;
                    // The delete result is not reported; only the refresh calls follow.
                    var RedReplyResult = RedPacketReply.SetDeleteRedInfoServer(taskItem.Para, out SuccessRedReplyNums);
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "SetRedPacketFollowUpMessage"://红包回复界面设置
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SuccessRedNums = true;
                    // Counts as success only when the result is present, its success field is true
                    // and the out flag is true.
                    var redMsg = RedPacketReply.SetSetRedMessageServer(taskItem.Para, out SuccessRedNums);
                    if (redMsg != null && redMsg.success && SuccessRedNums)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("上传成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "AddCommentDataRed"://添加黑名单
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // Blacklist results reuse the mass-send callbacks: success calls
                    // groupMassSuccess('1'), and failure calls TSWeekOpenCloseSmsErrors('0').
                    var SuccessNumsRed = IxreDor.BusinessLogic.ClientVisitBLL.AddBlackMenu(taskItem.Para);
                    if (SuccessNumsRed != null && SuccessNumsRed.success)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("groupMassSuccess('1');");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TSWeekOpenCloseSmsErrors('0');");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "LoadPageBlack"://获取黑名单信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var jsonPara = JObject.Parse(taskItem.Para);
                    // The paging values come from Para. A missing key converts to 0, so a missing
                    // pageSize returns an empty page.
                    var jsonpageSize = System.Convert.ToInt32(jsonPara["pageSize"]);
                    var jsoncurrentIndex = System.Convert.ToInt32(jsonPara["currentIndex"]);
                    var INITBlackInfo = IxreDor.BusinessLogic.ClientVisitBLL.InitBlackInfoFrmServer(taskItem.Para);
                    if (!string.IsNullOrEmpty(INITBlackInfo))
                    {
                        JArray INITDoctorInstructionFrmJson = (JArray)JsonConvert.DeserializeObject(INITBlackInfo);
                        // The whole list is fetched and then paged locally. For example, with 40
                        // rows, currentIndex 1 and pageSize 15, rows 15 to 29 are sent and the
                        // total is passed as the quoted text '40'.
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmCustomsMass(" + JsonConvert.SerializeObject((INITDoctorInstructionFrmJson.Skip(jsoncurrentIndex * jsonpageSize).Take(jsonpageSize))) + ",'" + (INITDoctorInstructionFrmJson.Count).ToString() + "');");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackFrmSearchLogNull(" + JsonConvert.SerializeObject("暂无名单") + ");");
                    }
                    break;
                case "DelectBlankPage"://删除黑名单
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var successArry = true;
                    // Only the result's success field chooses between deleteBackBlack and
                    // deleteBackError; the out flag is not read.
                    var SuccessNumsBlack = IxreDor.BusinessLogic.ClientVisitBLL.SetDeleteBlackServer(taskItem.Para, out successArry);
                    if (SuccessNumsBlack != null && SuccessNumsBlack.success)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("deleteBackBlack();");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("deleteBackError();");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "InitGuessLikeReplyInfo"://获取服务器端猜你喜欢回复信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    // Same array handling as the red-packet list: a non-empty array, an empty
                    // array and an empty reply each call a different page function.
                    var INITRepGuessLike = GuessLikeReply.InitReplyInfoFrmServer();
                    if (!string.IsNullOrEmpty(INITRepGuessLike))
                    {
                        JArray INITICONFRMJson = (JArray)JsonConvert.DeserializeObject(INITRepGuessLike);
                        if (INITICONFRMJson.Count > 0)
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackTransFmMessage(JSON.parse(" + JsonConvert.SerializeObject(INITRepGuessLike) + "));");
                        }
                        else
                        {
                            FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("callBackTransFmMessageNull();");
                        }
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("加载商品库存信息失败") + ");");
                    }
                    break;
                case "DeleteGuessLikeReplyInfo"://删除猜你喜欢回复的配置信息
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SuccessGuessLikeReplyNums = true;
                    // The delete result is not reported; the page learns that the job finished
                    // only through the refresh calls.
                    var GuessLikeReplyResult = GuessLikeReply.SetDeleteGuessInfoServer(taskItem.Para, out SuccessGuessLikeReplyNums);
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                case "SetGuessLikeFollowUpMessage"://猜你喜欢回复界面设置
                    FrmMain.Chromium.ExecuteJavascript("hideLoading();");
                    var SuccessGuessLikeNums = true;
                    var guessLikeMsg = GuessLikeReply.SetGuessMessageServer(taskItem.Para, out SuccessGuessLikeNums);
                    if (guessLikeMsg != null && guessLikeMsg.success && SuccessGuessLikeNums)
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("上传成功") + ");");
                    }
                    else
                    {
                        FrmMain.Chromium.Browser.GetFrame("main").ExecuteJavaScript("TsSendSuccess(" + JsonConvert.SerializeObject("保存失败") + ");");
                    }
                    FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
                    break;
                // Unknown names are only logged. The job is still removed by the finally block.
                default:
                    ErrorLog.AddDebug("不存在任务无法执行");
                    break;
            }
        }
        catch (Exception ex)
        {
            // Unlike the other handlers, this one logs ex.ToString(), which includes the stack
            // trace. Exceptions thrown inside a case stop here and do not reach ThreadInter.
            ErrorLog.AddDebug("线程执行普通错误:" + ex.ToString());
        }
        finally
        {
            // Runs after every job, including early returns and failures. Cases that already
            // called initCompanyPage therefore trigger it twice.
            FrmMain.Chromium.ExecuteJavascript("initCompanyPage()");
            // Dequeuing here, after execution, is what lets GetOneTask move on. Without it the
            // head job would be returned and run again on every pass.
            RemoveTask(taskItem);
        }
    }
}
