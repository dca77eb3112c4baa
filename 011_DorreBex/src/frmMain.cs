/*
 * Main browser-hosted window: it exposes window controls to page JavaScript, reports startup and
 * exit to another process through AppSendParaUtil, and receives WM_COPYDATA messages carrying
 * encoded JSON. WinForms runs the constructor, then Load, which may start a parent-process
 * watchdog, then Shown, which announces readiness with the work id frmSetOperatorList. WndProc's
 * switch handles that same work id by refilling AsApplication.CacheOperatorList, the cache devForm
 * displays. When AsApplication.ShowDebugTool is set, a custom context menu offers a
 * developer-tools item that opens both the browser's dev tools and devForm.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using DorreBex.Code;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Chromium.Event;
using Newtonsoft.Json.Serialization;
using System.Diagnostics;
using System.Timers;
using Chromium.Remote;

namespace DorreBex
{
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// The page objects (no page name stands in the code, so no address is loaded), then the QR-code poll.
        /// </summary>
        public frmMain()
        {
            InitializeComponent();
            // These registrations make CefAsyncHome and the MinWindow and MaxWindow functions
            // callable from page JavaScript; the two functions are handled by MinWindow_Execute
            // and MaxWindow_Execute below.
            GlobalObject.Add("CefAsyncHome", new CefAsyncHome(this));
            GlobalObject.AddFunction("MinWindow").Execute += MinWindow_Execute;
            GlobalObject.AddFunction("MaxWindow").Execute += MaxWindow_Execute;
            TaskPool.Init(this);
        }

        private void HtmlUIForm_ShowingContextMenu(object sender, CfxOnBeforeContextMenuEventArgs e)
        {
            // Clearing drops the browser's default entries, so the developer-tools item is the
            // only one that can appear.
            e.Model.Clear();

            //鼠标右键菜单
            if (AsApplication.ShowDebugTool)
            {
                if (e.Model.Count > 0) e.Model.AddSeparator();
                // Command id 300003 must match the case in HtmlUIForm_ContextMenuCommand, or
                // choosing the item does nothing.
                e.Model.AddItem(300003, "开发者工具");
            }

        }

        private void HtmlUIForm_ContextMenuCommand(object sender, CfxOnContextMenuCommandEventArgs e)
        {
            try
            {
                switch (e.CommandId)
                {
                    case 300003:
                        ShowDevTools();//开发者工具
                        // The dev tools open on any 300003 command, but devForm opens only while
                        // ShowDebugTool is still set.
                        if (AsApplication.ShowDebugTool)
                        {
                            var dev = new devForm(this);
                            dev.Show();
                        }
                        break;
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "HtmlUIForm_ContextMenuCommand");
            }
        }

        /// <summary>
        /// 高级表达式执行js
        /// </summary>
        /// <param name="execjs"></param>
        /// <param name="data"></param>
        public void ExecuteIframeJavascript(string execjs, string data = "")
        {
            // Wraps the call in a JavaScript try/catch so a missing or failing page function is
            // silently ignored. Example: execjs "onData" with data a"b becomes
            // try{onData("a\"b")}catch(e){}; with empty data it becomes try{onData()}catch(e){}.
            try
            {
                if (data.IsEmpty())
                {
                    ExecuteJavascript("try{" + execjs + "()}catch(e){}");
                }
                else
                {
                    // JavaScriptStringEncode escapes quotes and control characters so data cannot
                    // break out of the double-quoted argument.
                    ExecuteJavascript("try{" + execjs + "(\"" + HttpUtility.JavaScriptStringEncode(data) + "\")}catch(e){}");
                }
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "ExecuteIframeJavascript");
            }
        }

        /// <summary>
        /// 启动完成后发起一个c# 执行作业。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_Shown(object sender, EventArgs e)
        {
            //执行完成后发消息
            JObject res = new JObject();
            res["siteId"] = AsApplication.SiteID;
            res["userId"] = AsApplication.UserID;
            // The raw main window handle is sent here, before the FindWindow fallback below runs.
            res["appId"] = (int)Process.GetCurrentProcess().MainWindowHandle;
            res["workId"] = "frmMain_Shown";
            AppSendParaUtil.SendToLRAppPara(AsApplication.SendAppid, CsDefihe.GenerateCsCompletedResult, res.ToString(Formatting.None));

            //存放当前程序的appid  
            AsApplication.CurrentAppid = Process.GetCurrentProcess().MainWindowHandle.ToString();
            if (AsApplication.CurrentAppid == "0" || AsApplication.CurrentAppid.IsEmpty())
            {
                // The fallback looks the window up by its title, which must stay equal to the Text
                // set in the designer.
                AsApplication.CurrentAppid = ImportFromDLL.FindWindow(null, "mimevel2_0_c#").ToString();
            }


            //告诉web，我连接好服务器了，现在可以发送数据给我了。
            JObject data = new JObject();
            data.Add("siteId", AsApplication.SiteID);
            data.Add("userId", AsApplication.UserID);
            // The fourth argument is the work id that WndProc's switch later recognises.
            AppSendParaUtil.SendToLRAppPara(AsApplication.SendAppid, CsDefihe.ServiceOK, data.ToString(Formatting.None), "frmSetOperatorList");

        }


        /// <summary>
        /// 强占摄像头的时候调用这个
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            //软件重启时候摄像头抢占用！！！！！这个不能去掉。
            JObject res = new JObject();
            res.Add("siteId", AsApplication.SiteID);
            res.Add("userId", AsApplication.UserID);
            res.Add("workId", "frmMain_Shown");
            // Sent on every close, including restarts, so the other process learns that this one
            // is exiting.
            AppSendParaUtil.SendToLRAppPara(AsApplication.SendAppid, "SoftExit", res.ToString(Formatting.None));
        }

        /// <summary>
        /// 接收其他进程发来的消息
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // The message body is decoded with LrPoint.DeString and URL-decoded, then parsed as
            // JSON; its content field is itself a JSON string that is parsed again to get workId
            // and metaData.
            if (m.Msg == CsDefihe.WM_COPYDATA)
            {
                COPYDATASTRUCT cdata = new COPYDATASTRUCT();
                Type mytype = cdata.GetType();
                // GetLParam copies the sender's structure into COPYDATASTRUCT, whose field order
                // must match the Win32 layout.
                cdata = (COPYDATASTRUCT)m.GetLParam(mytype);
                try
                {
                    JObject aimjson = BelnoRix.ToJObject(HttpUtility.UrlDecode(LrPoint.DeString(cdata.lpData, BelnoRix.ItdoDC)), true);
                    string aimsiteId = BelnoRix.ToObjectString(aimjson["siteId"]);
                    JObject contentjson = BelnoRix.ToJObject(BelnoRix.ToObjectString(aimjson["content"]), true);
                    string workId = ((JToken)contentjson["workId"]).ToString();
                    string metaData = ((JToken)contentjson["metaData"]).ToString();
                    string appId = BelnoRix.ToObjectString(aimjson["appId"]);
                    string action = BelnoRix.ToObjectString(aimjson["action"]);
                    JObject response = new JObject();//发送给web的数据包
                    string doCallBack = "";//需要执行改函数
                    // Only frmSetOperatorList is handled; any other workId is consumed without
                    // effect.
                    switch (workId)
                    {
                        case "frmSetOperatorList":
                            {
                                try
                                {

                                    response = BelnoRix.ToJObject(metaData, true);
                                    if (BelnoRix.ToBool(response["success"]))
                                    {
                                        JArray datalist = BelnoRix.ToJArray(BelnoRix.ToObjectString(response["data"]), true);
                                        if (datalist.Count() > 0)
                                        {
                                            // The cache is cleared only when the reply holds at
                                            // least one entry, so an empty data array leaves the
                                            // previous operators in place.
                                            AsApplication.CacheOperatorList.Clear();
                                        }
                                        List<CacheOperatorItem> list = AsApplication.CacheOperatorList.GetList();

                                        ErrorLog.AddLogAppendClassLine(string.Format("收到API返回数据 :{0}", aimjson.ToString()));
                                        // Example: data ["a","","b"] clears the cache, skips the
                                        // empty string and adds a and b. Names already found in
                                        // the list from GetList are also skipped.
                                        for (var i = 0; i < datalist.Count; i++)
                                        {
                                            String oname = BelnoRix.ToObjectString(datalist[i]);
                                            if (oname.IsEmpty())
                                            {
                                                continue;
                                            }
                                            if (list.Any(x => x.Oname == oname))
                                            {
                                                continue;
                                            }
                                            AsApplication.CacheOperatorList.Add(
                                                 new CacheOperatorItem()
                                                 {
                                                     Oname = BelnoRix.ToObjectString(datalist[i])
                                                 });
                                        }
                                    }
                                    else
                                    {
                                        ErrorLog.AddLog("操作设定失败!" + response?.ToString());
                                    }
                                }
                                catch (Exception err)
                                {
                                    ErrorLog.AddErrorLog(err, "frmSetOperatorList");
                                }
                            }
                            break;
                    }
                    if (BelnoRix.IsNotEmpty(doCallBack))
                    {
                        //执行回调函数
                        ExecuteIframeJavascript(doCallBack);
                    }
                    // Returning here keeps a parsed WM_COPYDATA message from reaching
                    // base.WndProc; if parsing throws, the message falls through to the base
                    // handler instead.
                    return;
                }
                catch (Exception err)
                {
                    ErrorLog.AddErrorLog(err, "如果是JSON 则无法解析出结果");
                }
            }
            else if (m.Msg == ImportFromDLL.WM_MOVE)
            {
                // The host exists only once the browser has been created, so moves before that are
                // not forwarded.
                if (Chromium.BrowserHost != null)
                    Chromium.BrowserHost.NotifyMoveOrResizeStarted();
            }

            try
            {
                // Exceptions from the form's own message processing are logged rather than passed
                // up the message loop.
                base.WndProc(ref m);
            }
            catch (Exception err)
            {
                ErrorLog.AddErrorLog(err, "WndProc");
            }
        }

        /// <summary>
        /// 父进程结束时退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_Load(object sender, EventArgs e)
        {
            //如果该进程存在父进程 开启心跳检测
            if (AsApplication.ParentProcessId.Length > 0) {
                int parentPid;
                // A parent id that is not numeric starts no watchdog, so the process then keeps
                // running regardless of its parent.
                if (!int.TryParse(AsApplication.ParentProcessId,out parentPid))
                    return;

                //创建1000ms的定时器 使用Timer类
                System.Timers.Timer aTimer = new System.Timers.Timer(1000);

                //到达时间的时候执行事件；
                aTimer.Elapsed += (sender_2, e_2) => IsParentProcessAlive(parentPid);

                //是否执行System.Timers.Timer.Elapsed事件；
                aTimer.Start();
            }            
        }

        /// <summary>
        /// Runs once a second on a thread-pool thread of System.Timers.Timer. GetProcessById throws
        /// ArgumentException when no process with that id is running, and that exception alone
        /// triggers logging and Application.Exit.
        /// </summary>
        private static void IsParentProcessAlive(int pid)
        {
            try
            {
                Process parentProcess = Process.GetProcessById(pid);
            }
            catch (ArgumentException)
            {
                // 进程 ID 不存在的处理
                ErrorLog.AddLog($"父进程 ID {pid} 不存在,退出进程.");

                // 处理逻辑
                Application.Exit();
            }

        }

        /// <summary>
        /// 最小化窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinWindow_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Called from page JavaScript as MinWindow, registered in the constructor.
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// 最大化/还原窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaxWindow_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The return value tells the page the new state: 1 means now maximized and 0 means
            // restored to normal.
            if (WindowState == FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Normal;
                e.SetReturnValue(CfrV8Value.CreateInt(0));
            }
            else
            {
                WindowState = FormWindowState.Maximized;
                e.SetReturnValue(CfrV8Value.CreateInt(1));
            }
        }


        #region 模块call 

        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT that WM_COPYDATA points to. lpData is marshalled as an
        /// ANSI null-terminated string, and WndProc never reads cbData.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            /// <summary>
            /// 应用程序自定义传递值
            /// </summary>
            public IntPtr dwData;
            /// <summary>
            /// 传递字符串的长度
            /// </summary>
            public int cbData;
            /// <summary>
            ///  准备传递值的指针
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        #endregion  


    }
}
