/*
 * Bridges an HTML page in an embedded Chromium browser to the desktop side of a chat-history
 * viewer. Each CEF_* handler takes a call from page JavaScript (arguments in
 * CfrV8HandlerExecuteEventArgs) and reads or changes the shared PublicData.Instance state. It
 * answers either with SetReturnValue or by calling page functions through ExecuteJavascript or
 * PublicClass.ExecuteJS. Data downloads are not done here: requests go to a separate main process
 * through AppSendParaUtil.SendToLRAppPara, and results come back later as WM_COPYDATA messages
 * that WndProc decodes and dispatches on their "cmd" field. Load registers the window and asks for
 * the first data, FormClosed saves the chosen report, and IsSyncData plus SyncDataStopwatch carry
 * sync state between the request methods and WndProc. Local queries and database repairs go
 * through the IDal given to the constructor, against SQLite history files.
 */
using V_visitors = HistoryRecord.Model.SqliteModel.Chart.V_visitors;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Chromium.Remote;
using Chromium.Remote.Event;
using Dapper;
using HistoryRecord.Common;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Common.Enums;
using HistoryRecord.Common.Utils;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.Enum;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.LeaveMsg;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Services;
using HistoryRecord.Services.ServicesInterfaces;
using LRHistoryRecordExtend.DbFix;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HistoryRecord
{
    /// <summary>
    /// 史海回访界面
    /// </summary>
    public partial class HistoryFrm : HtmlUIForm
    {
        /// <summary>
        /// Data-access object for the whole form, set once in the constructor. It adds report
        /// categories, runs batched UPDATE statements, runs paged and sorted visitor queries,
        /// counts distinct visitors, looks up hidden phone numbers, and repairs the visitors table
        /// and the V_visitors view.
        /// </summary>
        private readonly IDal HttpBll;

        /// <summary>
        /// 服务未授权提示是否已显示
        /// </summary>
        private bool unauthorizedMsgShown;
        /// <summary>
        /// 当前的渲染进程
        /// </summary>
        private CfrV8Context currentRenderContext;
        /// <summary>
        /// DoUIJS任务
        /// </summary>
        private Task taskDoUIJS;
        /// <summary>
        /// Created anew at the start of every DoGetLeaveMsg run, replacing the previous one. It is
        /// read by the cancel handler, which checks for null because no run may have started yet.
        /// </summary>
        private CancellationTokenSource tokenSource;
        /// <summary>
        /// Becomes true only at the end of InitMainDataGridView, after the main process has been
        /// told about this window. Until then HistoryFrm_Resize ignores every resize, so without a
        /// main process id the page never hears about window-state changes.
        /// </summary>
        private bool needUpdateUnReadNumWhenFormActivated = false;

        /// <summary>
        /// Default construction uses a new Dal; the overload below lets another IDal be supplied
        /// instead.
        /// </summary>
        public HistoryFrm() : this(new Dal())
        {
        }

        /// <summary>
        /// The data-access object is stored before InitializeComponent wires the Load, Resize and
        /// FormClosed events.
        /// </summary>
        public HistoryFrm(IDal httpBll)
        {
            this.HttpBll = httpBll;
            InitializeComponent();
        }

        /// <summary>
        /// 通信
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CEFTempVisitRemoveDataHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // Starts as false so the page still gets a boolean, false, when ClearAll throws.
            var task = false;
            try
            {
                // Clears the shared list of temporarily removed visitors; the bool it returns is
                // passed straight back to the page.
                task = PublicData.Instance.TempRemoveVisitors.ClearAll();
            }
            catch (Exception exception)
            {
                Logger.debug("回访更换后清理临时记录列表数据失败", exception);
            }
            // The value goes back synchronously as the JavaScript call's return value.
            e.SetReturnValue(CfrV8Value.CreateBool(task));


        }

        /// <summary>
        /// 通信
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CEFInitDataHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // Switches the active account. The page passes JSON with websiteid and loginname, and
            // it must match an entry in SwtSiteList on both fields; otherwise nothing changes and
            // the page gets no InitData call.
            try
            {
                // A missing, empty or non-JSON first argument does nothing here; a parse failure
                // lands in the catch and is only logged.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // The previous account key is captured before HistoryInitData is replaced, and
                    // is used only in the dev log below.
                    var oldInitDataStr = PublicData.Instance.HistoryInitData.websiteid + "," + PublicData.Instance.HistoryInitData.loginname + "";

                    var para = e.Arguments[0].ToString();
                    var jo = JObject.Parse(para);

                    // Both fields must match. If the JSON lacks either key, ToString on the
                    // missing token throws inside the lambda and the catch logs it.
                    var temp = PublicData.Instance.SwtSiteList.FirstOrDefault(x => x.websiteid == jo["websiteid"].ToString() && x.loginname == jo["loginname"].ToString());
                    if (temp != null)
                    {
                        // A sync started for the previous account is told to stop before the
                        // account data is replaced, so later progress messages are not taken for
                        // the new account.
                        if (PublicData.Instance.IsSyncData)//强制关闭同步数据
                        {
                            StopSyncData();
                        }


                        var newInitDataStr = temp.websiteid + "," + temp.loginname + "";

                        Logger.AddDevLog("oldData [" + oldInitDataStr + "],newData [" + newInitDataStr + "]");
                        // Every other handler and WndProc reads HistoryInitData, so from here on
                        // they all work with the new account.
                        PublicData.Instance.HistoryInitData = temp;
                        // Adds the placeholder entries to the new account's customer-type and
                        // chat-category lists.
                        AddTableColumn();

                        var title = PublicClass.GetExeTitle();
                        // The window title has the same format as in HistoryFrm_Load: exe title,
                        // then the site id in brackets, then the login name.
                        this.Text = title + "  客服：[" + PublicData.Instance.HistoryInitData.websiteid + "] " + PublicData.Instance.HistoryInitData.loginname + "";

                        // Brings the process's main window to the front after the switch.
                        ImportFromDLL.SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
                        Logger.debug("切换帐号：" + PublicData.Instance.HistoryInitData.websiteid + "," + PublicData.Instance.HistoryInitData.loginname + "");
                        // Checks that the stored password opens the new account's history
                        // database. If it does not, the repairer is called with the
                        // missing-encryption-key error kind, the path and the password.
                        var dbPath = DBConn.GetLRDataPath(PublicData.Instance.HistoryInitData.websiteid, PublicData.Instance.HistoryInitData.dbHistoryFileName);
                        var check = DbExceptionRepairer.CheckPWD(dbPath, PublicData.Instance.HistoryInitData.dbHistoryPWD);
                        if (!check) { DbExceptionRepairer.DBExceptionHandler(LRHistoryRecordExtend.Common.DbExceptionMessage.no_database_encrypte_key, dbPath, PublicData.Instance.HistoryInitData.dbHistoryPWD); };

                        // An account with no operators asks the main process for a relogin.
                        // WndProc handles the reply command LRHisExportData_Return and fills
                        // operatorList from it.
                        if (temp.operatorList == null || temp.operatorList.Count == 0)
                        {
                            JObject jsonMsg = new JObject{
                                 { "websiteid",PublicData.Instance.HistoryInitData.websiteid },
                                { "loginname",PublicData.Instance.HistoryInitData.loginname },
                                { "appType",PublicData.Instance.AppType.ToString()},
                            };
                            AppSendParaUtil.SendToLRAppPara(PublicData.Instance.HistoryInitData.swtMainProcessId, EnumDownHistoryType.ReLogin.ToString(), jsonMsg.ToString(Newtonsoft.Json.Formatting.None), "LRHisExportData_Return");
                        }
                        // Missing tag data is requested the same way. The reply
                        // PeldetraUpdateTagInfoByReportName_Return sets tagInfo in WndProc.
                        if (temp.tagInfo == null)
                        {
                            JObject jsonMsg = new JObject{
                                 { "websiteid",PublicData.Instance.HistoryInitData.websiteid },
                                { "loginname",PublicData.Instance.HistoryInitData.loginname },
                                { "appType",PublicData.Instance.AppType.ToString()},
                            };
                            AppSendParaUtil.SendToLRAppPara(PublicData.Instance.HistoryInitData.swtMainProcessId, EnumDownHistoryType.ReloadTagData.ToString(), jsonMsg.ToString(Newtonsoft.Json.Formatting.None), "PeldetraUpdateTagInfoByReportName_Return");
                        }
                        // The page's own JSON is echoed back to InitData right away. The two
                        // requests above are asynchronous, so the page can get InitData before
                        // operatorList or tagInfo arrive.
                        ExecuteJavascript(@"InitData(" + jo.ToString(Newtonsoft.Json.Formatting.None) + ")");
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.debug(@"eve_404_web.执行初始化报错", ex);
            }
        }

        /// <summary>
        /// Adds a "请选择" ("please select") entry to customerTypeList and to chatCategoryList. Each
        /// entry is added only when its list already has items and has no entry of that name yet,
        /// so calling this again on every account switch adds no duplicates. An empty list gets no
        /// placeholder, and a null list throws and is only logged.
        /// </summary>
        private static void AddTableColumn()
        {
            try
            {
                var _color_name = "请选择";
                if (PublicData.Instance.HistoryInitData.customerTypeList.Count > 0 && !PublicData.Instance.HistoryInitData.customerTypeList.Any(x => x.colorName == _color_name))
                {
                    var item = new CustomerColorType();
                    // The placeholder gets Int32.MaxValue as its colorIndex, written as a string
                    // because that field is a string here.
                    item.colorIndex = Int32.MaxValue.ToString(); item.colorName = _color_name;
                    PublicData.Instance.HistoryInitData.customerTypeList.Add(item);
                }

                var _kind_name = "请选择";
                if (PublicData.Instance.HistoryInitData.chatCategoryList.Count > 0 && !PublicData.Instance.HistoryInitData.chatCategoryList.Any(x => x.Name == _kind_name))
                {
                    var item = new ModSwtChatKindItem();
                    // The category placeholder uses Int32.MaxValue for both its ID and its
                    // IconIndex.
                    item.ID = Int32.MaxValue; item.Name = _kind_name; item.IconIndex = Int32.MaxValue;
                    PublicData.Instance.HistoryInitData.chatCategoryList.Add(item);
                }
            }
            catch (Exception ex)
            {
                Logger.debug("添加默认静态列出错:" + ex.ToString());
            }

        }

        /// <summary>
        /// 显示留言界面
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CEFShowLeaveMsgHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // The outer try/finally makes sure UpdateSearchWhereSucceed reaches the page whether
            // the inner block succeeds, fails, or fails while reporting ShowLeaveMsgFail.
            try
            {
                try
                {
                    // The loading flag is set and cleared back to back, so it is already false
                    // when the data below is sent.
                    ExecuteJavascript("UpdateLeaveMsgLoadingFlag(true)");

                    ExecuteJavascript("UpdateLeaveMsgLoadingFlag(false)");

                    // 显示留言表格
                    var httpGetLeaveMsgJsonOutput = new JObject();

                    // Filled with one {websiteid, loginname} object for each site in SwtSiteList,
                    // in list order.
                    var websiteid = new JArray();

                    HttpGetLeaveMsg_json_input Param = new HttpGetLeaveMsg_json_input();

                    Param.statTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                    Param.endTime = System.DateTime.Now;

                    // With two sites the payload looks like {"searchDetail":{current
                    // site},"websiteids":[{site1},{site2}]}, where searchDetail is always the
                    // active account.
                    foreach (var temp in PublicData.Instance.SwtSiteList)
                    {
                        websiteid.Add(new JObject { ["websiteid"] = temp.websiteid, ["loginname"] = temp.loginname });
                    }
                    httpGetLeaveMsgJsonOutput.Add("searchDetail",
                       new JObject { ["websiteid"] = PublicData.Instance.HistoryInitData.websiteid, ["loginname"] = PublicData.Instance.HistoryInitData.loginname });
                    httpGetLeaveMsgJsonOutput.Add("websiteids", websiteid);
                    // Serialised with Formatting.None so the whole object fits inline in one
                    // JavaScript call.
                    ExecuteJavascript(@"ShowLeaveMsgSuccess(" + httpGetLeaveMsgJsonOutput.ToString(Newtonsoft.Json.Formatting.None) + ")");

                }
                catch (Exception)
                {
                    ExecuteJavascript(@"ShowLeaveMsgFail()");
                    Logger.debug("CheckLeaveMsgAuth 执行出错！");
                }
            }
            finally
            {
                ExecuteJavascript("UpdateSearchWhereSucceed()");

            }
        }

        /// <summary>
        /// 检查是否有导出数据权限
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CEFCheckExportDataAuthHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Returns the result of the k39 purview check as a JavaScript boolean. If the
                // check throws, the catch sets no return value.
                e.SetReturnValue(CfrV8Value.CreateBool(PublicData.Instance.CheckPurview(EnumOperatorPurview.k39)));
            }
            catch (Exception ex)
            {
                Logger.debug(@"eve_404_CheckExportDataAuth.检查是否可导出数据运行出错", ex);
            }
        }

        /// <summary>
        /// 检查是否有统计报表权限
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CEFCheckViewChartAuthHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Same pattern as the export check, but for the k17 purview.
                e.SetReturnValue(CfrV8Value.CreateBool(PublicData.Instance.CheckPurview(EnumOperatorPurview.k17)));
            }
            catch (Exception ex)
            {
                Logger.debug(@"eve_420_CheckViewChartAuth.检测是否可执行统计报表运行出错", ex);
            }
        }

        /// <summary>
        /// 检查是否管理员
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CEFCheckIsAdminHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Reads isAdmin from the active account.
                e.SetReturnValue(CfrV8Value.CreateBool(PublicData.Instance.HistoryInitData.isAdmin));
            }
            catch (Exception ex)
            {
                Logger.debug(@"eve_404_CheckIsAdmin.执行出错", ex);
                // Unlike the two purview checks, a failure here still answers, with false.
                e.SetReturnValue(CfrV8Value.CreateBool(false));
            }
        }
        #region 其他函数

        /// <summary>
        /// 获取当前进程
        /// </summary>
        /// <returns></returns>
        public CfrV8Context GetCEFRenderProcess()
        {
            // Returns the stored render context as it is; the field stays null until something
            // assigns it.
            return currentRenderContext;
        }

        /// <summary>
        /// 窗体加载情况
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HistoryFrm_Load(object sender, EventArgs e)
        {
            // Sets the title from the account that is current when the form loads;
            // CEF_CEFInitDataHandler rewrites it on each switch.
            string title = PublicClass.GetExeTitle();
            this.Text = title + "  客服：[" + PublicData.Instance.HistoryInitData.websiteid + "] " +
                        PublicData.Instance.HistoryInitData.loginname + "";

            // Only the HistoryRecord application type restores the report chosen in the last
            // session; other types start with the default filters.
            if (PublicData.Instance.AppType == OtherAppType.HistoryRecord)
            {
                try
                {
                    // Read from user settings, where HistoryFrm_FormClosed saved it on the
                    // previous exit.
                    string defaultReport = Properties.Settings.Default.DefaultReportName;
                    // In the minus version, a saved report from the excluded list is dropped. The
                    // empty string then skips the whole restore block.
                    if (PublicData.Instance.HistoryInitData.IsMinusVersion && ComReportConfig.MinusExcludedReportNames.Contains(defaultReport))
                    {
                        defaultReport = "";
                    }
                    if (!string.IsNullOrEmpty(defaultReport))
                    {
                        PublicData.Instance.DefaultReportName = defaultReport;
                        Logger.debug("historyform恢复上次退出的报表配置" + defaultReport);
                        // Item2 of the tuple becomes defaultReportType. A null tuple leaves that
                        // setting alone.
                        Tuple<int, int> t = PublicClass.GetSearchConditionByReportName(PublicData.Instance.DefaultReportName);
                        if (t != null)
                            PublicData.Instance.HisSearchFilters.defaultReportType = t.Item2;
                        // A non-empty saved search condition is deserialised and replaces the
                        // whole HisSearchFilters object.
                        string searchCondition = ComReportConfig.GetSearchConditionByReportName(defaultReport);
                        if (!string.IsNullOrEmpty(searchCondition))
                            PublicData.Instance.HisSearchFilters = JsonConvert.DeserializeObject<HistoryRecord.Model.Jsons.SaveSearch.SearchFiltersModel>(searchCondition);
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("恢复上次退出的报表配置失败", ex);
                }
            }
            // Runs after the filters are restored, so the main process is registered and asked for
            // data only once the report choice is known.
            InitMainDataGridView();
            ImportFromDLL.SetForegroundWindow(Process.GetCurrentProcess().MainWindowHandle);
        }

        /// <summary>
        /// 窗体关闭情况
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HistoryFrm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Mirror of the restore in HistoryFrm_Load: only HistoryRecord saves
            // DefaultReportName, and a failed save is only logged.
            if (PublicData.Instance.AppType == OtherAppType.HistoryRecord)
            {
                try
                {
                    Properties.Settings.Default.DefaultReportName = PublicData.Instance.DefaultReportName;
                    Properties.Settings.Default.Save();
                    Logger.debug("保存退出时报表配置(" + PublicData.Instance.DefaultReportName + ")");
                }
                catch (Exception ex)
                {
                    Logger.debug("保存退出时报表配置失败", ex);
                }
            }
        }
        #endregion 测试，其他函数

        #region Windows消息函数
        /// <summary>
        /// Windows message id that WndProc checks to recognise data sent by the main process.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(int hWnd, int Msg, int wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// Sequential layout matches the Win32 COPYDATASTRUCT: a pointer-sized tag, a byte count
        /// and a data pointer. lpData is marshalled as an ANSI string, and WndProc reads it back
        /// with Message.GetLParam.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        /// <summary>
        /// 通知主程序界面已加载，请求所需数据
        /// </summary>
        private void InitMainDataGridView()
        {
            // Without a main process id there is nobody to ask. So there is no registration, no
            // data request, no resize forwarding (the flag stays false) and no parent-process
            // watch.
            if (string.IsNullOrEmpty(PublicData.Instance.HistoryInitData.swtMainProcessId))
                return;

            var type = PublicData.Instance.AppType.ToString();
            // The registration payload carries the account, the application type, and this
            // process's main window handle cast to int.
            JObject para = new JObject{
                { "websiteid", PublicData.Instance.HistoryInitData.websiteid },
                { "loginname", PublicData.Instance.HistoryInitData.loginname },
                { "appType", type },
                { "windowHandle", (int)Process.GetCurrentProcess().MainWindowHandle },
            };
            AppSendParaUtil.SendToLRAppPara(PublicData.Instance.HistoryInitData.swtMainProcessId, "RegisterHistoryWindow", para.ToString(Newtonsoft.Json.Formatting.None), string.Empty);

            // One payload is reused for the next requests. Each request names the reply command
            // that WndProc handles: LRHisExportData_Return fills operatorList,
            // PeldetraUpdateTagInfoByReportName_Return fills tagInfo, and LRHisSiteList_Return
            // replaces and filters SwtSiteList.
            JObject jsonMsg = new JObject{
                { "websiteid", PublicData.Instance.HistoryInitData.websiteid },
                { "loginname", PublicData.Instance.HistoryInitData.loginname },
                { "appType", PublicData.Instance.AppType.ToString() },
            };
            AppSendParaUtil.SendToLRAppPara(PublicData.Instance.HistoryInitData.swtMainProcessId, EnumDownHistoryType.ReLogin.ToString(), jsonMsg.ToString(Newtonsoft.Json.Formatting.None), "LRHisExportData_Return");
            AppSendParaUtil.SendToLRAppPara(PublicData.Instance.HistoryInitData.swtMainProcessId, EnumDownHistoryType.ReloadTagData.ToString(), jsonMsg.ToString(Newtonsoft.Json.Formatting.None), "PeldetraUpdateTagInfoByReportName_Return");
            AppSendParaUtil.SendToLRAppPara(PublicData.Instance.HistoryInitData.swtMainProcessId, "ReloadSiteList", jsonMsg.ToString(Newtonsoft.Json.Formatting.None), "LRHisSiteList_Return");
            // The friends list is requested only when the site id is the string "0". Its reply
            // command is the WndProc case that splits the "|" separated list into Friends.
            if (PublicData.Instance.HistoryInitData.websiteid == "0")
            {
                AppSendParaUtil.SendToLRAppPara(PublicData.Instance.HistoryInitData.swtMainProcessId, "ReloadFriendsList", jsonMsg.ToString(Newtonsoft.Json.Formatting.None), "LRHistoryRecordSyncLRData-处理好友列表");
            }

            // From this point HistoryFrm_Resize forwards maximise and restore to the page.
            needUpdateUnReadNumWhenFormActivated = true;
            Logger.AddDevLog("历史记录界面加载完成,已通知主程序");
            PublicClass.ExecuteJS("BeforeInitMainDataGridView()", this);

            int parentPid;
            // The parent-process watch is skipped in the development environment and when
            // parentProcessId is empty or not an integer.
            if (!PublicData.Instance.IsDevelopEnvironment && PublicData.Instance.HistoryInitData.parentProcessId.Length > 0 && int.TryParse(PublicData.Instance.HistoryInitData.parentProcessId, out parentPid))
            {
                // A System.Timers.Timer fires every 1000 ms on a thread-pool thread and is never
                // stopped, so the check repeats until the application exits.
                var timer = new System.Timers.Timer(1000d);
                timer.Elapsed += (s, args) => CheckParentProcess(parentPid);
                timer.Start();
            }
        }

        /// <summary>
        /// 父进程退出后同时退出
        /// </summary>
        /// <param name="parentPid"></param>
        private static void CheckParentProcess(int parentPid)
        {
            try
            {
                // GetProcessById throws ArgumentException when no process with that id is running.
                // That is the only signal used here to exit the application.
                Process.GetProcessById(parentPid);
            }
            catch (ArgumentException)
            {
                Logger.debug(string.Format("父进程{0}已退出,{1}随之退出", parentPid, PublicData.Instance.AppTypeName));
                Application.Exit();
            }
        }

        /// <summary>
        /// Runs at the start of every grid load. It resets the malicious-visit rules, clears the
        /// ipfrom filter, and in revisit mode forces peldetraGender to 1 and turns displayCue on.
        /// Any failure is logged and the load goes on with the filters as they were.
        /// </summary>
        private void InitMaliceVisitRules()
        {
            try
            {
                PublicClass.InitMaliceVisitRules();
                PublicData.Instance.HisDyRecordsFilters.ipfrom = null;
                if (PublicData.Instance.IsPeldetraRevisit)
                {
                    PublicData.Instance.HisSearchFilters.peldetraGender = 1;
                    PublicData.Instance.HisSearchFilters.displayCue = true;
                }
            }
            catch (Exception ex)
            {
                Logger.debug("历史记录未查询过,重置恶意访客规则失败", ex);
            }
        }

        /// <summary>
        /// 保存报表分类
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CEFSaveReportCategoryHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // Makes the report named by the page the default. A missing or empty argument still
            // goes through, with the empty string as the report name.
            try
            {
                string para = string.Empty;
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    para = e.Arguments[0].ToString();
                // Stored before any other step, so HistoryFrm_FormClosed saves this name even if a
                // later step throws.
                PublicData.Instance.DefaultReportName = para;
                HttpBll.AddReportCategory(para);
                // SetDefaultReport returns the report's model, and its searchCondition decides
                // which of the three branches below runs.
                var currentModel = ComReportConfig.SetDefaultReport(para);
                // In all three branches (a condition that parses, a condition that parses to null,
                // no condition) HisSearchFilters is replaced, and the simple report gets the fixed
                // peldetraConsumeleve value. Only the first branch tells the page about a date
                // range.
                if (!string.IsNullOrEmpty(currentModel.searchCondition))
                {
                    var scObject = JsonConvert.DeserializeObject<HistoryRecord.Model.Jsons.SaveSearch.SearchFiltersModel>(currentModel.searchCondition);
                    if (scObject != null)
                    {
                        //处理极速版支持20度
                        if (PublicData.Instance.DefaultReportName.Equals(ComReportConfig.SimpleReportName))
                            scObject.peldetraConsumeleve = "1048575";

                        PublicData.Instance.HisSearchFilters = scObject;
                        // The saved search_date_type is turned into a date value for the page.
                        var searchDate = PublicClass.GetSearchDateType(scObject.search_date_type);
                        // When searchDate is null, ?.ToString() yields null and the call becomes
                        // UpdateSearchWhereAfterGenerateDefaultReport() with no argument.
                        PublicClass.ExecuteJS("UpdateSearchWhereAfterGenerateDefaultReport(" + searchDate?.ToString() + ")", this);
                    }
                    else//无有效的搜索条件
                    {
                        scObject = new HistoryRecord.Model.Jsons.SaveSearch.SearchFiltersModel();
                        //处理极速版支持20度
                        if (PublicData.Instance.DefaultReportName.Equals(ComReportConfig.SimpleReportName))
                            scObject.peldetraConsumeleve = "1048575";

                        PublicData.Instance.HisSearchFilters = scObject;
                    }
                }
                else//无有效的搜索条件
                {
                    var scObject = new HistoryRecord.Model.Jsons.SaveSearch.SearchFiltersModel();
                    //处理极速版支持20度
                    if (PublicData.Instance.DefaultReportName.Equals(ComReportConfig.SimpleReportName))
                        scObject.peldetraConsumeleve = "1048575";
                    PublicData.Instance.HisSearchFilters = scObject;
                }
            }
            catch (Exception ex)
            {
                Logger.debug("SaveReportCategory 执行出错！", ex);
            }
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="type">0:关闭,1:成功,2:错误,3:询问,4:警告,7:加载动画,8:换肤方案,9:快速跳转,91:快速聊天</param>
        public void ShowMsgBox(string msg, int type)
        {
            // The message goes through JsonConvert so quotes, backslashes and line breaks become a
            // valid JavaScript string literal. For example, say "hi" becomes "say \"hi\"".
            PublicClass.ExecuteJS("ShowMsgBox(" + JsonConvert.SerializeObject(msg) + "," + type.ToString() + ")", this);
        }

        /// <summary>
        /// 取消正在进行的访问任务
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>

        private void CEF_CEFHistoryRecordReadMessageHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Only raises the signal. The loop in DoGetLeaveMsg checks it before each item and
                // stops taking new ones, requests already in flight finish, and the UPDATE
                // statements collected so far are still executed.
                if (tokenSource != null)
                {
                    tokenSource.Cancel();
                }
            }
            catch (Exception ex)
            {
                Logger.debug("取消访问历史记录任务出错", ex);
            }
        }

        #region 恶意访客判断

        /// <summary>
        /// Turns the reply text of one revisit request into a (webType, content) pair. Empty text
        /// gives (null, "CustomUserMultiplayer"). Text starting with "M" is kept whole as content.
        /// Text starting with "J" is parsed as JSON. Anything else gets the same default as empty
        /// text. The pair is shown on the page and also written to the visitor's textResult.
        /// </summary>
        private Tuple<string, string> DealMalicePara(string para)
        {
            try
            {
                if (string.IsNullOrEmpty(para))
                {
                    return new Tuple<string, string>(null, "CustomUserMultiplayer");
                }
                else if (para.StartsWith("M"))
                {
                    return new Tuple<string, string>(null, para);
                }
                else if (para.StartsWith("J"))//JSON
                {
                    // Substring(3) drops the leading "J" and the two characters after it, and the
                    // rest is URL-decoded before parsing.
                    para = HttpUtility.UrlDecode(para.Substring(3));
                    var jo = JObject.Parse(para);
                    // When AdvertiserType equals the literal compared here, the result is
                    // ("peldetra", "CustomUserMultiplayer"). For any other value webType is null
                    // and content is the JSON's websiteType; a missing key throws and takes the
                    // catch path.
                    var webType = jo["AdvertiserType"].ToString().Equals("baidu") ? "peldetra" : null;
                    var ocpc = jo["AdvertiserType"].ToString().Equals("baidu") ? "CustomUserMultiplayer" : jo["websiteType"].ToString();
                    return new Tuple<string, string>(webType, ocpc);
                }
                return new Tuple<string, string>(null, "CustomUserMultiplayer");
            }
            catch (Exception ex)
            {
                Logger.debug("解析沟通界面处理恶意访客的信息出错", ex);
                // A parse failure does not stop the loop that called this. The exception message
                // becomes the content, so it reaches both the page and the stored textResult.
                return new Tuple<string, string>(null, ex.Message);
            }
        }

        #endregion 恶意访客判断

        /// <summary>
        /// Starts DoGetLeaveMsg on a thread-pool task and returns at once. The task is stored in
        /// taskDoUIJS, and the two search handlers check it to refuse a new search while a run is
        /// still going.
        /// </summary>
        private void CEF_GetLeaveMsg(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    var para = e.Arguments[0].ToString();
                    taskDoUIJS = Task.Factory.StartNew(() => DoGetLeaveMsg(para));
                }
            }
            catch (Exception ex)
            {
                Logger.debug("GetLeaveMsg 启动任务出错", ex);
            }
        }

        private void DoGetLeaveMsg(string para)
        {
            // Runs one revisit request for each visitor in the page's JSON. The JSON needs
            // revisitContent, current, and customLevelList, a list of objects with visitid. It
            // sends progress to the page after every item and saves all results in one SQL batch
            // at the end.
            var resultObj = new JObject();
            try
            {
                // A new source for each run, so a cancel from the page reaches only the newest
                // run.
                tokenSource = new CancellationTokenSource();

                var jsonObject = JObject.Parse(para);
                var revisitContent = jsonObject["revisitContent"].ToString();

                var canSleep = CheckData.Check_Int(jsonObject["current"]);

                // When current is 2, the page's list is replaced by every visitid that matches the
                // current search, from QueryAllHisCustomLevel.
                if (canSleep == 2)
                {
                    jsonObject["customLevelList"] = QueryAllHisCustomLevel();
                }

                resultObj["Progress"] = new JObject();
                resultObj["accessFailIds"] = new JObject();
                var iFailedCount = 0;
                var iCurrent = 0;
                // The total is fixed before the loop and used as the denominator below. An empty
                // list means the loop body never runs, so there is no division by zero.
                var iTotalCount = jsonObject["customLevelList"].Count();
                var sqls = new StringBuilder();
                Parallel.ForEach(jsonObject["customLevelList"], new ParallelOptions() { MaxDegreeOfParallelism = 2 }, (item, state) =>
                {
                    if (tokenSource.IsCancellationRequested)
                    {
                        state.Stop();
                    }
                    else
                    {
                        // The request runs outside the lock, so two network calls can overlap;
                        // only the bookkeeping after it is serialised.
                        var str = PeldetraManager.RequestRevisitResult(item, revisitContent);

                        // JObject, StringBuilder and the counters are not safe for concurrent use,
                        // so all shared updates and the page push happen under this one lock.
                        lock (resultObj)
                        {
                            resultObj["visittime"] = item["visitid"].ToString();
                            resultObj["Progress"]["total"] = iTotalCount;
                            // The pre-increment inside the lock gives a strict running count. With
                            // 10 items, the third to finish reports current 3 and total 10,
                            // whichever visitor it was.
                            resultObj["Progress"]["current"] = ++iCurrent;
                            var deal = DealMalicePara(str);
                            resultObj["accessFailIds"]["failed"] = iFailedCount;
                            resultObj["accessFailIds"]["success"] = iCurrent - iFailedCount;
                            // Formatted with the "p" percent format, which multiplies by 100 and,
                            // by default, shows two decimals with a percent sign.
                            resultObj["accessFailIds"]["percentPeldetra"] = ((double)(iTotalCount - iFailedCount) / iTotalCount).ToString("p");
                            resultObj["accessFailIds"]["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            resultObj["accessFailIds"]["webType"] = deal.Item1;
                            resultObj["accessFailIds"]["content"] = deal.Item2;
                            resultObj["accessFailIds"]["revisitContent"] = revisitContent;
                            // The whole resultObj is sent again after every item, so the page
                            // always gets the latest totals together with the last visitor's
                            // details.
                            PublicClass.ExecuteJS(@"UpdateGetLeavMsgData(" + resultObj?.ToString() + ")", this);
                            // Stored as webType|content|time. A null webType becomes empty, giving
                            // for example "|CustomUserMultiplayer|yyyy-MM-dd HH:mm:ss".
                            var textResult = deal.Item1 + "|" + deal.Item2 + "|" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            // Single quotes in both values are doubled so they stay inside the SQL
                            // string literals. Each statement ends with a semicolon so they can be
                            // joined into one batch.
                            var sql = string.Format("UPDATE visitors set textResult='{0}' WHERE visitid='{1}';", textResult.Replace("'", "''"), item["visitid"].ToString().Replace("'", "''"));
                            sqls.Append(sql);
                        }
                    }
                });

                // All UPDATE statements run in one call to the history database after the loop,
                // including after a cancel. An exception before this line, such as one in the
                // loop, skips the batch, and the catch only logs it.
                HttpBll.ExecuteUpdateSql(SWTDBType.历史记录, sqls.ToString(), new DynamicParameters());
            }
            catch (Exception ex)
            {
                Logger.debug("GetLeaveMsg 执行出错", ex);
            }
        }

        /// <summary>
        /// Selects only visitid from visitors, using the WHERE clause built from the current search
        /// filters. It maps the rows to output DTOs and round-trips them through JSON into a JArray
        /// whose items carry visitid, which DoGetLeaveMsg reads. Returns null if anything fails.
        /// </summary>
        private JArray QueryAllHisCustomLevel()
        {
            JArray ja = null;
            try
            {
                var whereString = PublicClass.BuildStringSearchCondition();
                var sql = "Select visitid from visitors " + whereString;
                // .Result blocks until the query finishes. This method is called from the
                // DoGetLeaveMsg background task, not from the CEF callback.
                var list = HttpBll.GetList<V_visitors>(SWTDBType.历史记录, sql, new DynamicParameters()).Result;
                var listDtos = AutoMapper.Mapper.Map<List<HistoryRecord.Model.SqliteModel.Chart.V_visitors>, List<V_visitorsOutputDto>>(list);
                var jsonString = JsonConvert.SerializeObject(listDtos);
                ja = JArray.Parse(jsonString);
            }
            catch (Exception ex)
            {
                Logger.debug("查询所有请求失败", ex);
            }
            return ja;
        }

        /// <summary>
        /// 获取选择的时间段
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_GetSearchWhereSqlHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // The checks run in order. A blocked time window resets the page's refresh state and
            // closes loading. A running revisit task shows a wait message. Only then is the date
            // range read and the download requested.
            try
            {
                if (!IsTimeAllowAccessHis())
                {
                    PublicClass.ExecuteJS("HideAllRefreshTipIcon()", this);
                    PublicClass.ExecuteJS("UpdateSearchWhereSucceed()", this);
                    PublicClass.ExecuteJS("CloseLoading()", this);
                    return;
                }
                if (taskDoUIJS != null && !taskDoUIJS.IsCompleted)
                {
                    PublicClass.ExecuteJS("HideAllRefreshTipIcon()", this);
                    PublicClass.ExecuteJS("UpdateSearchWhereSucceed()", this);
                    PublicClass.ExecuteJS("ShowMsgBox(\"当前有访问历史记录正在进行,请稍等一会！\",2)", this);
                    return;
                }

                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // The argument is "start,end". Each part goes through DateTime.Parse with the
                    // current culture. A missing second part or a bad date throws, and the catch
                    // only logs it.
                    string[] para = e.Arguments[0].ToString().Split(',');
                    DateTime _start = DateTime.Parse(para[0]);
                    DateTime _end = DateTime.Parse(para[1]);
                    PublicClass.ExecuteJS("UpdateSwtHisSyncDataProcessBarStatus_Start()", this);
                    DoCefSyncRefreshDataForMainGridView(_start, _end);
                }
            }
            catch (Exception ex)
            {
                Logger.debug(@"Web 获取时间段查询出错", ex);
            }
        }

        /// <summary>
        /// 刷新剩余时间
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_GetRefreshRemainingTimeHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Whatever the handler's name suggests, it only asks the main process to stop the
                // running sync.
                StopSyncData();
            }
            catch (Exception ex)
            {
                Logger.debug(@"获取最新历史出错", ex);
            }
        }

        /// <summary>
        /// 获取选择的时间段，同步数据质量
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_GetSearchWhereSqlForBaiduQualityHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // Same gating as CEF_GetSearchWhereSqlHandler. A blocked time window also calls
            // UpdateBaiduQualitySearchSucceed and does not call CloseLoading, and a valid range
            // starts the data-quality download instead of the history download.
            try
            {
                if (!IsTimeAllowAccessHis())
                {
                    PublicClass.ExecuteJS("HideAllRefreshTipIcon()", this);
                    PublicClass.ExecuteJS("UpdateSearchWhereSucceed()", this);
                    PublicClass.ExecuteJS("UpdateBaiduQualitySearchSucceed()", this);
                    return;
                }
                if (taskDoUIJS != null && !taskDoUIJS.IsCompleted)
                {
                    PublicClass.ExecuteJS("HideAllRefreshTipIcon()", this);
                    PublicClass.ExecuteJS("UpdateSearchWhereSucceed()", this);
                    PublicClass.ExecuteJS("ShowMsgBox(\"当前有访问历史记录正在进行,请稍等一会！\",2)", this);
                    return;
                }

                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    string[] para = e.Arguments[0].ToString().Split(',');
                    DateTime _start = DateTime.Parse(para[0]);
                    DateTime _end = DateTime.Parse(para[1]);
                    PublicClass.ExecuteJS("UpdateSwtHisSyncDataProcessBarStatus_Start()", this);
                    DoCefSyncBaiduQualityData(_start, _end);
                }
            }
            catch (Exception ex)
            {
                Logger.debug(@"Web 获取时间段查询出错", ex);
            }
        }

        /// <summary>
        /// 播放语音
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_PlayVoiceHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // The page passes JSON with a URL-encoded "url". Everything after the last "/" is the
            // file name, and the cached copy is the same name with a .wav extension in the audio
            // folder. For example, .../x.amr gives the file name x.amr, the local file <audio
            // folder>\x.wav and the page element id x_img.
            var url = string.Empty;
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                var para = e.Arguments[0].ToString();
                var jo = JObject.Parse(para);
                url = HttpUtility.UrlDecode(jo["url"].ToString());
            }
            var voicePath = AudioPlayer.GetAduioFolderPath();
            var fileName = url.Substring(url.LastIndexOf("/") + 1, url.Length - url.LastIndexOf("/") - 1);
            var fullPath = voicePath + "\\" + fileName;
            var localWavFilePath = fullPath.Substring(0, fullPath.LastIndexOf(".")) + ".wav";
            var imgid = fileName.Substring(0, fileName.LastIndexOf(".")) + "_img";
            // Playback runs on a background task so the JavaScript call returns at once. PlayVoice
            // reports start and end to the page itself.
            Task.Factory.StartNew(() => PlayVoice(url, voicePath, localWavFilePath, imgid));
        }

        /// <summary>
        /// Plays a voice file and tells the page when it starts and ends. A .wav already in the
        /// audio folder is reused; otherwise it is downloaded and transcoded first. Any exception
        /// is only logged, so the page may get no end notification.
        /// </summary>
        private void PlayVoice(string url, string voicePath, string localWavFilePath, string imgid)
        {
            bool success = true;
            try
            {
                if (!File.Exists(localWavFilePath))
                {
                    success = AudioPlayer.DownLoadAndTranscodeVoicePackageAudioFile(url, voicePath, localWavFilePath);
                }
                if (success)
                {
                    PublicClass.ExecuteJS("VoicePlayStart(" + JsonConvert.SerializeObject(imgid) + ")", this);
                    // The duration in seconds is read before playing, because the end notification
                    // depends on it.
                    int seconds = AudioPlayer.GetWavTime(localWavFilePath);
                    success = AudioPlayer.PlayAudio(localWavFilePath);
                    // The thread sleeps for the clip's length so VoicePlayEnd comes after
                    // playback. A 7-second clip sends the end about 7 seconds after the start.
                    Thread.Sleep(seconds * 1000);
                    PublicClass.ExecuteJS("VoicePlayEnd(" + JsonConvert.SerializeObject(imgid) + ")", this);
                }
                else
                {
                    // A failed download ends the page's playing state at once and shows a "voice
                    // download failed" message with type 2.
                    PublicClass.ExecuteJS("VoicePlayEnd(" + JsonConvert.SerializeObject(imgid) + ")", this);
                    PublicClass.ExecuteJS("UpdateLoadExternalHisDataButtonAfterLoadExternalHisData(" + JsonConvert.SerializeObject("语音下载失败") + ",2)", this);
                }
            }
            catch (Exception ex)
            {
                Logger.debug(ex?.ToString() ?? "");
            }
        }

        /// <summary>
        /// 语音转文字
        /// </summary>
        private async Task<bool> SpeechToTextAsync(string audioRecordPath, string url, string localWavFilePath, string textDivId)
        {
            // The key is read on the calling thread, before the background task starts.
            var baiDuAppKey = PublicData.Instance.HistoryInitData.baiDuAppKey;
            return await Task.Factory.StartNew(() =>
            {
                var isSuccess = false;
                var strConvert = "";
                // The recording is downloaded and transcoded only when no .wav with that name
                // exists yet.
                if (!File.Exists(localWavFilePath))
                {
                    isSuccess = AudioPlayer.DownLoadAndTranscodeVoicePackageAudioFile(url, audioRecordPath, localWavFilePath);
                }
                var token = PublicClass.GetSpeeachTextToken(baiDuAppKey);
                var result = PublicClass.SpeechToText(localWavFilePath, token);
                var jo = JObject.Parse(result);
                // Only an err_msg of exactly "success." counts. Then the first entry of result is
                // the text, and the local .wav is deleted afterwards, so the next conversion of
                // the same URL downloads it again.
                if (jo["err_msg"].ToString().Equals("success."))
                {
                    strConvert = jo["result"][0].ToString();
                    File.Delete(localWavFilePath);
                }
                else
                {
                    strConvert = "语音转换失败";
                    isSuccess = false;
                }
                // Quotes are stripped from the id before it is serialised into the SetVoiceText
                // call.
                textDivId = textDivId.Replace("\"", "");
                PublicClass.ExecuteJS("SetVoiceText(" + JsonConvert.SerializeObject(textDivId) + "," + JsonConvert.SerializeObject(strConvert) + ")", this);
                return isSuccess;
            });
        }

        /// <summary>
        /// 语音转文字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void CEF_SpeechToTextHandler(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Needs two arguments: the URL-encoded audio URL and the id of the page element that
            // shows the text. Quotes are stripped from both.
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                var url = HttpUtility.UrlDecode(e.Arguments[0].ToString());
                url = url.Replace("\"", "");
                var textDivId = e.Arguments[1].ToString();
                textDivId = textDivId.Replace("\"", "");
                try
                {
                    var audioPath = AudioPlayer.GetAduioFolderPath();
                    var fileName = url.Substring(url.LastIndexOf("/") + 1, url.Length - url.LastIndexOf("/") - 1);
                    // Uses Path.Combine, while PlayVoice joins with a backslash. Both give the
                    // same file in the audio folder, so the two features share cached .wav files.
                    var fullPath = Path.Combine(audioPath, fileName);
                    var localWavFilePath = fullPath.Substring(0, fullPath.LastIndexOf(".")) + ".wav";
                    // async void: the CEF callback returns at this await, and later failures are
                    // caught by the surrounding try.
                    var success = await SpeechToTextAsync(audioPath, url, localWavFilePath, textDivId);
                    if (success)
                    {
                        Logger.debug("语音转文字成功:" + localWavFilePath);
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("语音转文字出错:" + ex?.ToString());
                }
            }
        }

        /// <summary>
        /// 加载表格数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void CEF_GetMainGridDataHandler(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Each table load first resets the malicious-visit rules and, in revisit mode, resets
            // the page's search conditions.
            InitMaliceVisitRules();
            if (PublicData.Instance.IsPeldetraRevisit)
                PublicClass.ExecuteJS("ResetPeldetraSearchCondition()", this);
            var para = string.Empty;
            int pageIndex, pageSize, refreshType;
            // Used when the page sends no argument: from midnight today to exactly one day from
            // now.
            var startTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));
            var endTime = DateTime.Now.AddDays(1);
            try
            {
                try
                {
                    // The argument order is pageIndex, pageSize, endTime, startTime, refreshType,
                    // sortProperty, sortDirection, scrollLeft, with the end time before the start
                    // time. A failed TryParse sets that bound to DateTime.MinValue, because out
                    // parameters are always overwritten.
                    if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    {
                        para = e.Arguments[0].ToString();
                        pageIndex = int.Parse(para.Split(',')[0]);
                        pageSize = int.Parse(para.Split(',')[1]);
                        DateTime.TryParse(para.Split(',')[2], out endTime);
                        DateTime.TryParse(para.Split(',')[3], out startTime);
                        refreshType = int.Parse(para.Split(',')[4]);
                    }
                    else
                    {
                        refreshType = 1;
                        pageIndex = 1;
                        pageSize = 50;
                    }
                    // Sort settings and horizontal scroll are kept in PublicData, so later loads
                    // and exports use the same ordering.
                    PublicData.Instance.SortProperty = para.Split(',')[5];
                    PublicData.Instance.SortDirection = para.Split(',')[6];
                    PublicData.Instance.ScrollLeft = Convert.ToInt32(para.Split(',')[7]);
                    PublicClass.ExecuteJS("UpdateLeaveMsgLoadingFlag(false)", this);

                    var subReportName = PublicClass.GetSubReprortNmaeOfDefaultReportName();
                    var condition = PublicClass.GetSearchConditionByReportName(PublicData.Instance.DefaultReportName);
                    // The WHERE clause combines the date range with the chosen report's condition.
                    // Note the order: Item2 is passed before Item1.
                    var whereSql = PublicClass.InitHisWhereSql(endTime, startTime, condition.Item2, condition.Item1);

                    var result = await HttpBll.GetListWithPageAndSort<V_visitors>(SWTDBType.历史记录, "V_visitors", whereSql, pageIndex, pageSize, PublicData.Instance.SortProperty, PublicData.Instance.SortDirection);
                    // The distinct-visitor count uses the same WHERE clause as the page query, so
                    // both numbers describe the same set of rows.
                    var distinctCount = await HttpBll.GetDistinctVisitorsCountBysql(whereSql);
                    var list = result.Item1.ToList();
                    var totalCount = result.Item2;
                    // Ceiling division. For example, 101 rows with a page size of 50 give (101 +
                    // 49) / 50 = 3 pages.
                    var pageCount = (totalCount + pageSize - 1) / pageSize;
                    // A page past the end, for example after a narrower filter, is reloaded as
                    // page 1. With zero rows, pageCount is 0, so the query always runs a second
                    // time.
                    if (pageCount < pageIndex)
                    {
                        pageIndex = 1;
                        result = await HttpBll.GetListWithPageAndSort<V_visitors>(SWTDBType.历史记录, "V_visitors", whereSql, pageIndex, pageSize, PublicData.Instance.SortProperty, PublicData.Instance.SortDirection);
                        list = result.Item1.ToList();
                        totalCount = result.Item2;
                        pageCount = (totalCount + pageSize - 1) / pageSize;
                    }

                    var listDtos = AutoMapper.Mapper.Map<List<V_visitors>, List<V_visitorsOutputDto>>(list);
                    var tableJson = GetHisTableData.GetJsonDataForMainTable(listDtos, totalCount, pageSize, pageCount, distinctCount, pageIndex, refreshType, PublicData.Instance.DefaultReportName);
                    // The title is report name, then sub-report name unless that is "无" (none),
                    // then the filter description. For example "Report-Sub-filters", or
                    // "Report-filters" when there is no sub-report.
                    var title = string.Concat(PublicData.Instance.DefaultReportName, "-", subReportName.Equals("无") ? "" : subReportName + "-", PublicClass.GetSerachFilterInstruction());
                    // An empty result adds the "(无数据)" ("no data") suffix to the title.
                    var noData = totalCount > 0 ? "" : "(无数据)";
                    var titleJson = new JObject { { "title", title + noData }, { "reportName", PublicData.Instance.DefaultReportName } }.ToString(Newtonsoft.Json.Formatting.None);
                    // CRLF pairs are removed so the JSON can be pasted into one JavaScript
                    // statement.
                    tableJson = tableJson.Replace("\r\n", "");
                    PublicClass.ExecuteJS("LoadMainTableData(" + tableJson + ")", this);
                    PublicClass.ExecuteJS("SetReportTitle(" + titleJson + ")", this);
                }
                catch (Exception ex)
                {
                    PublicClass.ExecuteJS("ShowLeaveMsgFail()", this);
                    Logger.debug("加载表格数据出错", ex);
                }
            }
            finally
            {
                // Always tells the page the search is finished, including after a failure reported
                // with ShowLeaveMsgFail.
                PublicClass.ExecuteJS("UpdateSearchWhereSucceed()", this);
            }
        }

        /// <summary>
        /// 获取隐藏的号码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void CEF_GetHiddenTelHandler(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The argument is "tel_id,endtick,rowId,type,columnName". Without it nothing runs, not
            // even the finally.
            var para = string.Empty;
            var rowId = string.Empty;
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                var input = new global::HistoryRecord.Model.Jsons.HistoryFrm.HttpGetHiddenTel_json_input();
                para = e.Arguments[0].ToString();
                input.tel_id = para.Split(',')[0];
                input.endtick = para.Split(',')[1];
                rowId = para.Split(',')[2];
                input.type = para.Split(',')[3];
                var columnName = para.Split(',')[4];
                var result = string.Empty;
                try
                {
                    try
                    {
                        PublicClass.ExecuteJS("UpdateLeaveMsgLoadingFlag(false)", this);
                        result = await HttpBll.HttpGetHiddenTel(input);
                        if (!string.IsNullOrEmpty(result))
                        {
                            Logger.AddDevLog("获取隐藏号码:" + JsonConvert.SerializeObject(input, Newtonsoft.Json.Formatting.None) + ",结果:" + result);
                            // Reply codes: "-1" or "0" show a retry message. "1" writes the
                            // no-permission text into the cell. A reply containing "M" is shown as
                            // a message. Any other reply is the number itself, written into the
                            // cell.
                            if (result == "-1" || result == "0")
                            {
                                ShowMsgBox("获取号码失败,请稍后再试", 2);
                            }
                            else if (result == "1")
                            {
                                // The "|" is added and then removed by TrimEnd, so the cell shows
                                // "无权限查看" ("no permission to view").
                                result = "无权限查看|";
                                // rowId goes into the script without quoting, so the page must
                                // send it as a JavaScript literal such as a number.
                                PublicClass.ExecuteJS("ShowHiddenTel(" + rowId + "," + JsonConvert.SerializeObject(result.TrimEnd('|')) + "," + JsonConvert.SerializeObject(columnName) + ")", this);
                            }
                            else if (result.Contains("M"))
                            {
                                ShowMsgBox(result, 2);
                            }
                            else
                            {
                                // A trailing "|" is trimmed, so "X|" is shown as "X". The tel id
                                // and type are passed back so the page can identify the number.
                                PublicClass.ExecuteJS("ShowHiddenTel(" + rowId + "," + JsonConvert.SerializeObject(result.TrimEnd('|')) + "," + JsonConvert.SerializeObject(columnName) + "," + JsonConvert.SerializeObject(input.tel_id) + "," + JsonConvert.SerializeObject(input.type) + ")", this);
                            }
                        }
                        else
                        {
                            Logger.debug("获取隐藏号码:" + JsonConvert.SerializeObject(input, Newtonsoft.Json.Formatting.None) + ",结果:" + result);
                            // An empty reply is reported as a failure for users who have the old
                            // k16 purview, and as missing permission for everyone else.
                            if (PublicData.Instance.CheckOldPurview(EnumOperatorPurview.k16))
                            {
                                ShowMsgBox("获取号码失败,请稍后再试", 2);
                            }
                            else
                            {
                                ShowMsgBox("您没有查看号码的权限", 2);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowMsgBox("获取号码出错", 2);
                        Logger.debug("获取隐藏号码出错", ex);
                    }
                }
                finally
                {
                    PublicClass.ExecuteJS("UpdateSearchWhereSucceed()", this);
                }
            }
        }

        /// <summary>
        /// 设置导出按钮是否可见
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CheckCanExportHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Passes 0 when export is allowed and 1 when it is not.
                // CEF_CheckDebugButtonHandler uses the same encoding.
                PublicClass.ExecuteJS("UpdateExportButtonVisible(" + (PublicData.Instance.HistoryInitData.canExport ? 0 : 1).ToString() + ")", this);
            }
            catch (Exception ex)
            {
                Logger.debug(@"获取是否可导出数据出错", ex);
            }
        }

        /// <summary>
        /// 获取可导出的数据
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CEFLRHistoryRecordExportDataHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                JObject jo = new JObject();
                jo.Add("canExport", PublicData.Instance.HistoryInitData.canExport);
                // hasServerUrl is true exactly when submitArchivesServerurl is non-empty.
                jo.Add("hasServerUrl", string.IsNullOrEmpty(PublicData.Instance.HistoryInitData.submitArchivesServerurl) ? false : true);

                PublicClass.ExecuteJS("ExportDataSetButtonVisible(" + jo?.ToString() + ")", this);
            }
            catch (Exception ex)
            {
                Logger.debug(@"获取是否有导出数据的权限错误", ex);
            }
        }

        /// <summary>
        /// 保存用户自定义表格宽度
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CEFSaveDynamicRowWidthHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            var task = string.Empty;
            try
            {
                // The argument is "columnName,width". A width that is not an integer throws, and
                // the catch only logs it.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    task = e.Arguments[0].ToString();
                    string para1 = (task.Split(','))[0];
                    int para2 = int.Parse((task.Split(','))[1]);
                    ComReportConfig.EditDynamicRowWidthByName(para1, para2);
                }
            }
            catch (Exception ex)
            {
                Logger.debug(@"保存用户自定义表格宽度错误", ex);
            }
        }

        /// <summary>
        /// 转发,保存查询客户端
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CEFQueryClientTypeHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // A missing argument sets visitorType to 0. A non-numeric one throws before the
                // assignment, so the filter keeps its old value.
                int para = 0;
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    para = int.Parse(e.Arguments[0].ToString());
                PublicData.Instance.HisSearchFilters.visitorType = para;
            }
            catch (Exception ex)
            {
                Logger.debug(@"QueryClientType 执行出错！", ex);
            }
        }

        #endregion Windows消息函数

        /// <summary>
        /// 启用扩展
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_PadsHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Sends a UseOtherApp request for the active account and app type, with no reply
                // command named.
                var type = PublicData.Instance.AppType.ToString();
                JObject para = new JObject { { "websiteid", PublicData.Instance.HistoryInitData.websiteid }, { "loginname", PublicData.Instance.HistoryInitData.loginname }, { "appType", type } };
                AppSendParaUtil.SendToLRAppPara(PublicData.Instance.HistoryInitData.swtMainProcessId, EnumDownHistoryType.UseOtherApp.ToString(), para.ToString(Newtonsoft.Json.Formatting.None), "");
            }
            catch (Exception ex)
            {
                Logger.debug(@"通知主程序启动其他应用---", ex);
            }
        }

        /// <summary>
        /// 打开浏览器
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private async void CEF_GetOpenBrowserHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Returns when there is no argument or its string value is null. A null Arguments
                // array throws here and is only logged.
                if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
                    return;
                var para = e.Arguments[0].StringValue.ToString();
                // The URL-decoded address is opened on a background task, so the CEF callback is
                // not held while the browser starts.
                await Task.Factory.StartNew(() =>
                {
                    PublicClass.OpenBrowser(HttpUtility.UrlDecode(para));
                });
            }
            catch (Exception ex)
            {
                Logger.debug("打开浏览器出错", ex);
            }
        }

        /// <summary>
        /// 获取其他应用需要的数据
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_GetSpBiDataHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                JObject returnData = new JObject();
                returnData.Add("appType", PublicData.Instance.AppType.ToString());
                returnData.Add("websiteid", PublicData.Instance.HistoryInitData.websiteid);
                returnData.Add("loginname", PublicData.Instance.HistoryInitData.loginname);
                returnData.Add("lrAppVersion", PublicClass.GetApplicationVersionNum());
                returnData.Add("lrToolAppTime", PublicData.Instance.HistoryInitData.lastSyncHisTime);
                var libMsg = false;
                // Round-trips AppType through its name to get the enum value compared below.
                var type = (OtherAppType)Enum.Parse(typeof(OtherAppType), PublicData.Instance.AppType.ToString());
                if (type == OtherAppType.TouTiaoTT)
                {
                    var flag = true;
                    var libMsgDateTime = DateTime.MaxValue;
                    if (flag) { if (libMsgDateTime < System.DateTime.Now) { libMsg = true; } } else { libMsg = true; }
                }
                returnData.Add("libMsg", libMsg);
                // The object is serialised with JsonConvert and passed inline to
                // SetLrHistoryRecordData.
                PublicClass.ExecuteJS("SetLrHistoryRecordData(" + JsonConvert.SerializeObject(returnData) + ")", this);
            }
            catch (Exception ex)
            {
                Logger.debug(@"获取其他应用需要的数据失败", ex);
            }
        }

        /// <summary>
        /// 复制功能
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_ClipboardCopyHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The page sends the text URL-encoded. It is decoded before copying, so "a%20b" is
                // copied as "a b".
                string para = e.Arguments[0].StringValue;//要复制的内容
                // Clipboard.SetText throws on a null or empty string, so copying nothing shows the
                // error box.
                Clipboard.SetText(HttpUtility.UrlDecode(para));
                ShowMsgBox("复制成功", 1);
            }
            catch (Exception ex)
            {
                Logger.debug(@"复制内容的时候出错", ex);
                ShowMsgBox("执行出错啦", 7);
            }
        }

        /// <summary>
        /// 调试按钮功能
        /// </summary>
        /// <param name="a"></param>
        /// <param name="e"></param>
        private void CEF_CheckDebugButtonHandler(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Calls the browser control directly. It passes "0" when IsShowDebugButton is true
                // and "1" when it is false.
                Chromium.ExecuteJavascript("UpdateButtonVisible(" + (PublicData.Instance.IsShowDebugButton ? "0" : "1") + ")");
            }
            catch (Exception ex)
            {
                Logger.debug(@"隐藏调试按钮失败", ex);
            }
        }

        /// <summary>
        /// Standard designer disposal: owned components first, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryFrm));
            SuspendLayout();
            // 
            // HistoryFrm
            // 
            ClientSize = new System.Drawing.Size(1195, 611);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MinimumSize = new System.Drawing.Size(1060, 650);
            Name = "HistoryFrm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "聊天记录查看器";
            WindowState = System.Windows.Forms.FormWindowState.Maximized;
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(HistoryFrm_FormClosed);
            Load += new System.EventHandler(HistoryFrm_Load);
            Resize += new System.EventHandler(HistoryFrm_Resize);
            ResumeLayout(false);
        }

        /// <summary>
        /// Receives results from the main process. Only WM_COPYDATA is decoded; other messages go
        /// straight to the base class. base.WndProc sits inside the try, so an exception in any
        /// case below also skips it for that message.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            try
            {
                if (m.Msg == WM_COPYDATA)
                {
                    #region 处理消息

                    // Copies the unmanaged COPYDATASTRUCT from lParam, which gives the lpData
                    // string.
                    var msg = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
                    // lpData is passed through LrPoint.DeString, with the main app's product name
                    // and the current system key, then URL-decoded and parsed. The result is an
                    // envelope whose "data" holds "cmd" and "msg".
                    var jo = JObject.Parse(HttpUtility.UrlDecode(LRHistoryRecordExtend.Common.LrPoint.DeString(msg.lpData, PublicData.Instance.HistoryInitData.MainAppProductName, LRHistoryRecordExtend.Common.EnumLrPointKey.CurrentSystemKey)));

                    var joData = JObject.Parse(PublicClass.ToObjectString(jo["data"]));

                    var cmd = joData["cmd"].ToString();
                    var para = joData["msg"].ToString();

                    var msgPara = new JObject();
                    // An empty msg leaves msgPara as an empty object. A case that then reads a key
                    // throws, and the outer catch logs it.
                    if (!string.IsNullOrEmpty(para))
                        msgPara = JObject.Parse(PublicClass.ToObjectString(para));

                    #region 历史记录接收消息

                    switch (cmd)
                    {
                        case "LRHistoryRecordSyncLRData-成功":
                            // value is the progress percentage; RefreshProgressBar clamps it to
                            // 0..100.
                            RefreshProgressBar(int.Parse(msgPara["value"].ToString()), msgPara["msg"].ToString());
                            break;

                        case "LRHistoryRecordSyncBaiduQualityData-成功":
                            RefreshProgressBar_BaiduQuality(int.Parse(msgPara["value"].ToString()), msgPara["msg"].ToString());
                            break;

                        // History sync finished. The page is told, the sync flag is cleared and
                        // the stopwatch stops. Then, unless data quality is turned off in personal
                        // settings, the three listed app types ask the page to start the
                        // data-quality sync, which chains the two downloads.
                        case "LRHistoryRecordSyncLRData-完成":

                            //结束同步
                            FinishSyncLRData();
                            //将该标记设为未同步状态
                            PublicData.Instance.IsSyncData = false;
                            //停止秒表
                            SyncDataStopwatch.Stop();
                            //是否 启用企业承载度
                            if (!PublicData.Instance.PersonalUsageSettingsModel.disabled_baidu_quality)
                            {
                                switch (PublicData.Instance.AppType)
                                {
                                    case OtherAppType.HistoryRecord:
                                    case OtherAppType.PeldetraRevisit:
                                    case OtherAppType.BaiDuNMAM:
                                        PublicClass.ExecuteJS($@"BeforeSyncBaiduQualityData()", this);
                                        break;

                                    default: break;
                                }
                            }
                            else { Logger.AddDevLog("停止获取数据质量状态（用户开启）"); }

                            break;

                        // The data-quality sync has its own completion case. It does the same
                        // cleanup without chaining anything further.
                        case "LRHistoryRecordSyncBaiduQualityData-完成":
                            //结束同步
                            FinishSyncBaiduQualityData();
                            //将该标记设为未同步状态
                            PublicData.Instance.IsSyncData = false;
                            //停止秒表
                            SyncDataStopwatch.Stop();
                            break;

                        case "LRHistoryRecordSyncLRData-停止":
                            PublicClass.ExecuteJS($@"UpdateLRHistoryRecordSyncLRData_Stop()", this);

                            //将该标记设为未同步状态
                            PublicData.Instance.IsSyncData = false;
                            //停止秒表
                            SyncDataStopwatch.Stop();
                            break;

                        // Handled only once per form lifetime. Later unauthorised messages are
                        // ignored completely, so they neither clear IsSyncData nor stop the
                        // stopwatch.
                        case "LRHistoryRecordSyncLRData-服务未授权":
                            if (!unauthorizedMsgShown)
                            {
                                //将该标记设为未同步状态
                                PublicData.Instance.IsSyncData = false;
                                //停止秒表
                                SyncDataStopwatch.Stop();
                                unauthorizedMsgShown = true;
                                PublicClass.ExecuteJS($@"HideAllRefreshTipIcon()", this);
                                PublicClass.ExecuteJS($@"UpdateSearchWhereSucceed()", this);
                                ShowMsgBox(msgPara["msg"].ToString(), 2);
                            }
                            break;

                        // The message needs msgPara.websiteid for the text. A failure in this case
                        // is caught here so it does not end up in the outer catch.
                        case "LRHistoryRecordSyncLRData-余额不足":
                            try
                            {
                                //结束同步
                                FinishSyncLRData();
                                //将该标记设为未同步状态
                                PublicData.Instance.IsSyncData = false;
                                //停止秒表
                                SyncDataStopwatch.Stop();
                                //发送消息给界面
                                ShowMsgBox("该网站【" + msgPara["websiteid"].ToString() + "】无权限,已超过免费查询时间(当天/近30天数据免费)", 2);
                            }
                            catch (Exception ex)
                            {
                                Logger.debug("出错了啊!", ex);
                            }
                            break;

                        case "LRHistoryRecordSyncLRData-停止且返回数据":
                            //将该标记设为未同步状态
                            PublicData.Instance.IsSyncData = false;
                            //停止秒表
                            SyncDataStopwatch.Stop();
                            PublicClass.ExecuteJS($@"HideAllRefreshTipIcon()", this);
                            PublicClass.ExecuteJS($@"UpdateSearchWhereSucceed()", this);
                            ShowMsgBox(msgPara["msg"].ToString(), 2);
                            break;

                        case "LRHistoryRecordSyncLRData-处理IP列表":
                            // msg is read as a byte array, which Json.NET decodes from a base64
                            // string. It is decompressed with ZipClass.ExpandString and
                            // deserialised into the IP list.
                            var data = msgPara["msg"].ToObject<byte[]>();
                            PublicData.Instance.HistoryInitData.ipList = JsonConvert.DeserializeObject<List<IPItem>>(ZipClass.ExpandString(data));
                            break;

                        case "LRHisExportData_Return":
                            // Reply to the ReLogin request sent from InitData and
                            // InitMainDataGridView.
                            var operators = JsonConvert.DeserializeObject<List<string>>(msgPara["operatorList"].ToString());
                            PublicData.Instance.HistoryInitData.operatorList = operators;
                            break;

                        case "PeldetraUpdateTagInfoByReportName_Return":
                            // Reply to the ReloadTagData request; this is the reply that fills
                            // tagInfo.
                            PublicData.Instance.HistoryInitData.tagInfo = JObject.Parse(msgPara["tagInfo"].ToString());
                            break;

                        case "LRHistoryRecordSyncLRData-接收到标记信息结果":
                            try
                            {
                                // Backslashes are stripped from the serialised object before it is
                                // passed to SetTagAck. Errors are swallowed without a log.
                                base.ExecuteJavascript("SetTagAck(" + Common.CheckData.Check_String(msgPara).Replace(@"\", "") + ")");
                            }
                            catch { }
                            break;

                        case "LRHistoryRecordSyncLRData-处理好友列表":
                            try
                            {
                                var txt = msgPara["list"].ToString();
                                // Empty parts are dropped, so "a||b|" gives the friends a and b.
                                var txts = txt.Split('|');
                                List<string> fs = new List<string>();
                                fs.AddRange(txts.Where(x => !string.IsNullOrEmpty(x)).ToArray());
                                PublicData.Instance.HistoryInitData.Friends = fs;
                                Logger.AddDevLog("Friends,解析成功:" + JsonConvert.SerializeObject(PublicData.Instance.HistoryInitData.Friends));
                            }
                            catch (Exception ex)
                            {
                                Logger.AddDevLog("Friends,解析出错:" + ex.ToString());
                            }
                            break;

                        case "LRHistoryRecordSyncLRData-启用其他应用返回":
                            try
                            {
                                Logger.AddDevLog("启用其他应用 返回:" + msgPara?.ToString());
                                var appType = msgPara["appType"].ToString();
                                var appPara = msgPara["para"];
                                // Adds or overwrites the parameters stored for that app type, so
                                // the latest reply wins.
                                if (PublicData.Instance.HistoryInitData.OtherAppParams.ContainsKey(appType))
                                    PublicData.Instance.HistoryInitData.OtherAppParams[appType] = appPara;
                                else
                                    PublicData.Instance.HistoryInitData.OtherAppParams.Add(appType, appPara);
                            }
                            catch (Exception ex)
                            {
                                Logger.AddDevLog("OtherApp,解析出错:" + ex.ToString());
                            }
                            break;

                        case "LRHistoryRecordSyncLRData-其他应用执行结果返回":
                            break;

                        // The site list is replaced as a whole and then filtered in place. After
                        // each RemoveAt, i-- keeps the index on the element that moved into the
                        // freed slot.
                        case "LRHisSiteList_Return":
                            PublicData.Instance.SwtSiteList = JsonConvert.DeserializeObject<List<HistoryRecordInitData>>(msgPara["siteList"].ToString());
                            Logger.AddDevLog("更新站点列表:" + JsonConvert.SerializeObject(PublicData.Instance.SwtSiteList.Select(x => x.websiteid + "," + x.loginname)));
                            for (int i = 0; i < PublicData.Instance.SwtSiteList.Count; i++)
                            {
                                var site = PublicData.Instance.SwtSiteList[i];
                                // The LeaveMsg app keeps a site only for admins or the k28
                                // purview. Every other app type needs admin or k10.
                                if (PublicData.Instance.AppType == OtherAppType.LeaveMsg && !site.isAdmin && !site.CheckOperatorPurview("k28"))
                                {
                                    Logger.AddDevLog("网站[" + site.websiteid + "]无留言权限,已移除");
                                    PublicData.Instance.SwtSiteList.RemoveAt(i);
                                    i--;
                                }
                                else if (PublicData.Instance.AppType != OtherAppType.LeaveMsg && !site.isAdmin && !site.CheckOperatorPurview("k10"))
                                {
                                    Logger.AddDevLog("网站[" + site.websiteid + "]无历史记录权限,已移除");
                                    PublicData.Instance.SwtSiteList.RemoveAt(i);
                                    i--;
                                }
                                else if (PublicData.Instance.AppType != OtherAppType.LeaveMsg && site.websiteid != PublicData.Instance.HistoryInitData.websiteid)
                                {
                                    var dbPath = DBConn.GetLRDataPath(site.websiteid, site.dbHistoryFileName);
                                    var connectionString = DBConn.GetSQLiteConnectionString(dbPath, site.dbHistoryPWD);
                                    Logger.AddDevLog("检查数据库:" + dbPath);
                                    try
                                    {
                                        DbExceptionRepairer.ScanDbFile(connectionString);
                                        HttpBll.FixDBTable_visitors(connectionString);
                                        HttpBll.FixDBView_V_visitors(connectionString);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.debug("修复数据库出错", ex);
                                    }
                                }
                            }
                            break;
                    }

                    #endregion 历史记录接收消息

                    #endregion 处理消息
                }

                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                Logger.debug("解析主程序消息出错:" + ex.ToString());
            }
        }

        #region 2021年11月26日
        /// <summary>
        /// Returns false when the current time falls inside any configured stop window, and true
        /// otherwise. It also returns true when there are no windows, an entry cannot be parsed, or
        /// any error occurs.
        /// </summary>
        private bool IsTimeAllowAccessHis()
        {
            Logger.AddDevLog("eve_IsTimeAllowAccessHis_HAVE");

            bool flag = true;
            try
            {
                if (PublicData.Instance.HistoryInitData.historyTimeStopShare == null || PublicData.Instance.HistoryInitData.historyTimeStopShare.Count() == 0)
                {
                    flag = true;
                }
                else
                {
                    var ndt = DateTime.Now;
                    var ndShareTime = PublicData.Instance.HistoryInitData.historyTimeStopShare;

                    if (ndShareTime != null && ndShareTime.Count > 0)
                    {
                        foreach (var time in ndShareTime)
                        {
                            try
                            {
                                int hs = int.Parse(time.sHour);
                                int ms = int.Parse(time.sMinute);
                                int he = int.Parse(time.eHour);
                                int me = int.Parse(time.eMinute);

                                // Start and end are both placed on today's date, so each window is
                                // compared only by time of day within one day. The bounds are
                                // inclusive: with 12:00-13:30, both 12:00 and 13:30 are blocked.
                                var start = new DateTime(ndt.Year, ndt.Month, ndt.Day, hs, ms, 0);
                                var end = new DateTime(ndt.Year, ndt.Month, ndt.Day, he, me, 0);
                                if (start <= ndt && ndt <= end)
                                {
                                    Logger.debug($@"{start}-{end}-用户{PublicData.Instance.HistoryInitData.websiteid};{PublicData.Instance.HistoryInitData.loginname}不允许访问历史记录！");
                                    return false;
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.debug(@"时间转换出异常" + ex.ToString());
                                flag = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.debug(@"判定允许访问历史出错" + ex.ToString());
                flag = true;
            }
            return flag;
        }

        private void DoCefSyncRefreshDataForMainGridView(DateTime _start, DateTime _end)
        {
            try
            {
                // An empty process id leaves 0, which means single-file mode. Then no request is
                // sent: the sync is reported finished and external data is marked loaded.
                int swtMainAppProcessId = 0;
                if (!string.IsNullOrEmpty(PublicData.Instance.HistoryInitData.swtMainProcessId))
                {
                    swtMainAppProcessId = Convert.ToInt32(PublicData.Instance.HistoryInitData.swtMainProcessId);
                }
                if (swtMainAppProcessId == 0)
                { //走单文件模式
                    FinishSyncLRData();
                    PublicClass.ExecuteJS("UpdateLoadExternalHisDataButtonAfterLoadExternalHisData(" + JsonConvert.SerializeObject(ExternalHisLoadStatus.DataLoaded) + ")", this);
                    return;
                }

                JObject para1 = new JObject();
                // The range goes over as DateTime tick counts written as strings, which keeps it
                // independent of date formats.
                para1.Add("starttime", _start.Ticks.ToString());
                para1.Add("endtime", _end.Ticks.ToString());
                para1.Add("websiteid", PublicData.Instance.HistoryInitData.websiteid);
                para1.Add("loginname", PublicData.Instance.HistoryInitData.loginname);
                string hisType = string.Empty;
                // Each application type has its own download command, named from
                // EnumDownHistoryType.
                switch (PublicData.Instance.AppType)
                {
                    case OtherAppType.HistoryRecord:
                        hisType = EnumDownHistoryType.LRHistoryRecordSyncLRData.ToString();
                        break;

                    case OtherAppType.PeldetraRevisit:
                        hisType = EnumDownHistoryType.LRHistoryRecordSyncLRDataForPeldetra.ToString();
                        break;

                    case OtherAppType.BaiDuNMAM:
                        hisType = EnumDownHistoryType.LRHistoryRecordSyncLRDataForNM.ToString();
                        break;

                    case OtherAppType.TouTiaoTT:
                        hisType = EnumDownHistoryType.LRHistoryRecordSyncLRDataForTT.ToString();
                        break;

                    case OtherAppType.SouGouTT:
                        hisType = EnumDownHistoryType.LRHistoryRecordSyncLRDataForSG.ToString();
                        break;

                    case OtherAppType.ALiOcpcTT:
                        hisType = EnumDownHistoryType.LRHistoryRecordSyncLRDataForALiOcpc.ToString();
                        break;

                    case OtherAppType.OcpcTG360:
                        hisType = EnumDownHistoryType.LRHistoryRecordSyncLRDataFor360Ocpc.ToString();
                        break;

                    case OtherAppType.TencentTT:
                        hisType = EnumDownHistoryType.LRHisSyncLRDataForTencentTG.ToString();
                        break;
                    case OtherAppType.BilibiliTG:
                        hisType = EnumDownHistoryType.LRHisSyncLRDataForBilibiliTG.ToString();
                        break;
                    default: break;
                }
                AppSendParaUtil.SendToLRAppPara(swtMainAppProcessId.ToString(), hisType, para1.ToString(Newtonsoft.Json.Formatting.None), string.Empty);
                Logger.debug(string.Format("向进程{0}-发起数据下载请求-开始时间:{1},结束时间:{2},业务类型{3}", swtMainAppProcessId.ToString(), _start.ToString(), _end.ToString(), PublicData.Instance.AppType.ToString()));
                // Set after the request is sent. It is cleared by the completion, stop and error
                // cases in WndProc, or by StopSyncData.
                PublicData.Instance.IsSyncData = true;

                PublicClass.ExecuteJS("UpdateSwtHisSyncDataProcessBarStatus_Start()", this);
            }
            catch (Exception ex)
            {
                Logger.debug("向主程序发送请求时出错！", ex);
            }
        }

        /// <summary>
        /// 通知主程序停止同步数据
        /// </summary>
        private void StopSyncData()
        {
            // In single-file mode there is no main process to tell, so the sync is reported
            // finished and external data loaded, just as when starting.
            try
            {
                int swtMainProcessId = 0;
                if (!string.IsNullOrEmpty(PublicData.Instance.HistoryInitData.swtMainProcessId))
                {
                    swtMainProcessId = int.Parse(PublicData.Instance.HistoryInitData.swtMainProcessId);
                }
                if (swtMainProcessId == 0)
                { //走单文件模式
                    FinishSyncLRData();
                    PublicClass.ExecuteJS("UpdateLoadExternalHisDataButtonAfterLoadExternalHisData(" + JsonConvert.SerializeObject(ExternalHisLoadStatus.DataLoaded) + ")", this);
                    return;
                }

                JObject para1 = new JObject();
                para1.Add("websiteid", PublicData.Instance.HistoryInitData.websiteid);
                para1.Add("loginname", PublicData.Instance.HistoryInitData.loginname);
                // The stop time is added as a DateTime token, so it is serialised in Json.NET's
                // ISO date form.
                para1.Add("stopTime", DateTime.Now);
                AppSendParaUtil.SendToLRAppPara(swtMainProcessId.ToString(), EnumDownHistoryType.ForceStopSync.ToString(), para1.ToString(Newtonsoft.Json.Formatting.None), string.Empty);
                // Cleared at once, without waiting for a reply from the main process.
                PublicData.Instance.IsSyncData = false;
                PublicClass.ExecuteJS("UpdateSwtHisSyncDataProcessBarStatus_Start()", this);
            }
            catch (Exception ex)
            {
                Logger.debug("向主程序发送请求时出错！", ex);
            }
        }

        /// <summary>
        /// 通知主程序同步数据质量
        /// </summary>
        private void DoCefSyncBaiduQualityData(DateTime _start, DateTime _end)
        {
            try
            {
                int swtMainAppProcessId = 0;
                if (!string.IsNullOrEmpty(PublicData.Instance.HistoryInitData.swtMainProcessId))
                {
                    swtMainAppProcessId = int.Parse(PublicData.Instance.HistoryInitData.swtMainProcessId);
                }
                if (swtMainAppProcessId == 0)
                { //走单文件模式
                    FinishSyncLRData();
                    PublicClass.ExecuteJS("UpdateLoadExternalHisDataButtonAfterLoadExternalHisData(" + JsonConvert.SerializeObject(ExternalHisLoadStatus.DataLoaded) + ")", this);
                    return;
                }

                JObject para1 = new JObject();
                para1.Add("starttime", _start.Ticks.ToString());
                para1.Add("endtime", _end.Ticks.ToString());
                para1.Add("websiteid", PublicData.Instance.HistoryInitData.websiteid);
                para1.Add("loginname", PublicData.Instance.HistoryInitData.loginname);
                string qualityType = "";
                // Only three application types have a data-quality command. Any other type leaves
                // qualityType empty and returns below, without sending and without setting
                // IsSyncData.
                switch (PublicData.Instance.AppType)
                {
                    case OtherAppType.HistoryRecord:
                        qualityType = EnumDownBaiduQualityDataType.LRHistoryRecordSyncBaiduQualityData.ToString();
                        break;

                    case OtherAppType.PeldetraRevisit:
                        qualityType = EnumDownBaiduQualityDataType.LRHistoryRecordSyncBaiduQualityDataForPeldetra.ToString();
                        break;

                    case OtherAppType.BaiDuNMAM:
                        qualityType = EnumDownBaiduQualityDataType.LRHistoryRecordSyncBaiduQualityDataForNM.ToString();
                        break;
                }
                if (string.IsNullOrEmpty(qualityType))
                {
                    Logger.debug("当前应用类型[" + PublicData.Instance.AppType.ToString() + "]不支持同步数据质量");
                    return;
                }
                AppSendParaUtil.SendToLRAppPara(swtMainAppProcessId.ToString(), qualityType, para1.ToString(Newtonsoft.Json.Formatting.None), string.Empty);
                Logger.debug(string.Format("向进程{0}-发起数据质量下载请求-开始时间:{1},结束时间:{2}", swtMainAppProcessId, _start, _end));
                PublicData.Instance.IsSyncData = true;
                PublicClass.ExecuteJS("UpdateSwtHisSyncDataProcessBarStatus_Start()", this);
            }
            catch (Exception ex)
            {
                Logger.debug("向主程序发送请求时出错！", ex);
            }
        }

        /// <summary>
        /// 结束同步数据
        /// </summary>
        public void FinishSyncLRData()
        {
            PublicClass.ExecuteJS(@"AfterSyncLRData()", this);
        }

        /// <summary>
        /// 结束同步数据
        /// </summary>
        public void FinishSyncBaiduQualityData()
        {
            // Sends the page the same AfterSyncLRData call as FinishSyncLRData.
            PublicClass.ExecuteJS(@"AfterSyncLRData()", this);
        }

        /// <summary>
        /// 刷新进度条
        /// </summary>
        /// <param name="nValue">进度值</param>
        /// <param name="strMsg">对应的消息</param>
        public void RefreshProgressBar(int nValue, string strMsg)
        {
            // Clamps to 0..100. For example, -5 becomes 0 and 130 becomes 100.
            nValue = (nValue < 0 ? 0 : nValue);
            nValue = (nValue > 100 ? 100 : nValue);

            // The message is passed through SyncDataStopwatch.ReworkMessage before it reaches the
            // page. The data-quality variant below skips this step.
            strMsg = SyncDataStopwatch.ReworkMessage(strMsg);

            PublicClass.ExecuteJS(@"NotifyLRHistoryRecordSyncLRData_Finished(" + nValue.ToString() + "," + JsonConvert.SerializeObject(strMsg) + ")", this);
        }

        public void RefreshProgressBar_BaiduQuality(int nValue, string strMsg)
        {
            // Same clamp as RefreshProgressBar; the message is passed on unchanged.
            nValue = (nValue < 0 ? 0 : nValue);
            nValue = (nValue > 100 ? 100 : nValue);

            PublicClass.ExecuteJS(@"NotifyLRHistoryRecordSyncBaiduQualityData_Finished(" + nValue.ToString() + "," + JsonConvert.SerializeObject(strMsg) + ")", this);
        }
        #endregion 2021年11月26日 新增的函数

        /// <summary>
        /// 窗体大小改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HistoryFrm_Resize(object sender, EventArgs e)
        {
            // Nothing is forwarded before InitMainDataGridView has registered the window.
            if (!needUpdateUnReadNumWhenFormActivated)
            {
                return;
            }

            // Only maximised and normal states are reported; minimising sends nothing.
            if (WindowState == FormWindowState.Maximized)
            {
                PublicClass.ExecuteJS($@"HistoryWindowState_Maximized()", this);
            }
            else if (WindowState == FormWindowState.Normal)
            {
                PublicClass.ExecuteJS($@"HistoryWindowState_Restorted()", this);
            }
        }
    }
}
