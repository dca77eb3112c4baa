/*
 * Starts the desktop client: it initializes Chromium, registers an embedded resource scheme, fills
 * the shared static settings in PublicData and PublicClass with defaults, and then overwrites them
 * from a JSON launch argument. The site ID read from that argument must be set before anything
 * else, because every local database path is built from PublicClass.currentSiteId. Next, the
 * per-site database files are checked and upgraded, their data is cleared once per install through
 * marker files, a named mutex passes control to an already running copy, and background sync
 * threads start before frmMain runs. A bad or missing launch argument stops startup, while later
 * failures are only logged.
 */
using IxreDor.BusinessLogic;
using IxreDor.Common;
using IxreDor.Model;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace IxreDor
{
    static partial class Program
    {

        /// <summary>
        /// Win32 imports used by RaiseOtherProcess to bring an existing instance's window to the
        /// front.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        static extern bool IsIconic(IntPtr hWnd); // 判断窗口是不是最小化了

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool isload = false;    //用于判断是否调试模式
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // If Chromium fails to initialize, Main falls through and ends without showing any
            // window.
            if (HtmlUILauncher.InitializeChromium())
            {
                HtmlUILauncher.RegisterEmbeddedScheme(Assembly.GetExecutingAssembly(), S_L[1]);//注册内部路径
                PublicData.Instance.InitData = new FastAppInitData();
                // IsDebug is fixed to false here, so the message box below is never shown on this
                // path.
                PublicData.Instance.InitData.IsDebug = false;
                // These assignments are defaults; a valid launch argument replaces the site ID and
                // the database value below.
                PublicData.Instance.InitData.WebSiteID = "YOUR_WEBSITE_ID";
                PublicClass.currentSiteId = PublicData.Instance.InitData.WebSiteID;
                PublicClass.chatAndMsgDbFileName = "FastChatAndMsg.db";
                PublicClass.clientsDbFileName = "FastClientsTemp.db";
                PublicClass.customsMassDbFileName = "FastCustomsMassData.db";
                PublicClass.swtHistoryDBPw = "YOUR_HISTORY_DB_PASSWORD";
                PublicClass.IsSuccessOpenFunction = "";
                if (PublicData.Instance.InitData.IsDebug)
                {
                    System.Windows.Forms.MessageBoxButtons messButton = System.Windows.Forms.MessageBoxButtons.OKCancel;
                    System.Windows.Forms.DialogResult dr = System.Windows.Forms.MessageBox.Show(ebt, "LREasy", messButton);
                }

                try
                {
                    // isload is set false just above, so the launch argument check runs on every
                    // start.
                    if (isload == false)
                    {
                        // There must be at least two arguments, and the first must equal S_L[11]
                        // exactly; the second carries the encoded settings.
                        if (args != null && 1 < args.Length && string.Compare(args[0], S_L[11]) == 0)
                        {
                            // The second argument goes through LrPoint.DeString, then URL
                            // decoding, then JSON parsing; a failure at any stage is caught below
                            // and ends startup.
                            var m = JObject.Parse(HttpUtility.UrlDecode(LrPoint.DeString(args[1], S_L[10], 1)));
                            ErrorLog.AddDebug(S_L[12]);//客户端登录入口：
                            // The log gets a copy with the S_L[15] and S_L[18] keys removed, which
                            // are the same keys later read into sn and swtHistoryDBPw, so those
                            // two values stay out of the log.
                            var logParams = (JObject)m.DeepClone();
                            logParams.Remove(S_L[15]);
                            logParams.Remove(S_L[18]);
                            ErrorLog.AddLogOneDay(S_L[13] + logParams.ToString(Newtonsoft.Json.Formatting.None));//挡住的密文=====-
                            // ConvertTo converts each JSON token; a key missing from the object is
                            // indexed as null before conversion.
                            PublicData.Instance.InitData.WebSiteID = ConvertTo.ToObjectString(m[S_L[7]]);
                            PublicClass.currentSiteId = PublicData.Instance.InitData.WebSiteID;
                            PublicData.Instance.InitData.LoginName = ConvertTo.ToObjectString(m[S_L[8]]);
                            PublicData.Instance.InitData.SendAppid = ConvertTo.ToObjectString(m[S_L[14]]);
                            PublicData.Instance.InitData.sn = ConvertTo.ToObjectString(m[S_L[15]]);
                            PublicData.Instance.InitData.Swt_ServerURL = ConvertTo.ToObjectString(m[S_L[16]]);
                            // cdnhttp is true only when the S_L[17] value converts to exactly 1;
                            // any other number leaves it false.
                            PublicClass.cdnhttp = (ConvertTo.ToInt(m[S_L[17]]) == 1) ? true : false;
                            PublicClass.swtHistoryDBPw = ConvertTo.ToObjectString(m[S_L[18]]);
                            PublicClass.isAdmin = ConvertTo.ToObjectString(m[S_L[19]]);
                            PublicClass.IsSuccessOpenFunction = ConvertTo.ToObjectString(m[S_L[23]]);
                            PublicData.Instance.InitData.leavingmessagecount = ConvertTo.ToInt(m[S_L[2]]);

                            //增加数据文件里面的字段 IsAllocate【默认：0】
                            PublicClass.chatAndMsgDbFileName = "FastChatAndMsg.db";
                            PublicClass.clientsDbFileName = "FastClientsTemp.db";
                            PublicClass.customsMassDbFileName = "FastCustomsMassData.db";
                        }
                        else
                        {
                            // Without a valid launch argument, the user sees an error and Main
                            // returns before any database work or the main form.
                            MessageBox.Show(IE_t + S_L[20], D_t + S_L[22], MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            Application.Exit();
                            return;
                        }
                    }
                }
                catch (Exception ev_t)
                {
                    // Any exception while reading the argument is shown in full, and Main returns
                    // without starting the client.
                    MessageBox.Show(S_L[24] + ev_t.ToString());
                    return;
                }

                //写日志
                try
                {
                    ErrorLog.AddDebug(F_t + PublicClass.currentSiteId);//当前客服ID：
                }
                catch
                {
                }
                try
                {
                    // Each local database file sits under a folder named from currentSiteId plus
                    // s48, so this must run after the site ID has been set.
                    UpdateLocalTempDBStructure.IsExitornot(PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + s48, PublicClass.customsMassDbFileName));
                    UpdateLocalTempDBStructure.IsExitornotBack(PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + s48, PublicClass.clientsDbFileName));
                    UpdateLocalTempDBStructure.IsExitornotBackCom(PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + s48, PublicClass.chatAndMsgDbFileName));
                }
                catch (Exception ex)
                {
                    // A failure here is logged only; startup goes on to ExecOtherFunction and the
                    // main form.
                    ErrorLog.AddDebug(sbb_t, ex);//后台数据库更新：
                }

                try
                {
                    ExecOtherFunction();
                }
                catch (Exception e)
                {
                    ErrorLog.AddDebug(sf_t, e);//执行其它功能出错：
                };

                try
                {
                    System.Windows.Forms.Application.Run(new frmMain());
                }
                catch (Exception ex)
                {
                    ErrorLog.AddDebug(sm_t, ex);//frmMain出错：
                }
            }
        }
        /// <summary>
        /// Upgrades and resets the local databases, then either hands off to a running instance or
        /// starts the background sync threads.
        /// </summary>
        private static void ExecOtherFunction()
        {//执行一些操作
            string strClientsStu = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + s48, PublicClass.clientsDbFileName);//客户端数据库路径
            string strTordeLioStu = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + s48, PublicClass.chatAndMsgDbFileName);//客户端数据库路径
            string strCusMassStu = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + s48, PublicClass.customsMassDbFileName);//客户端数据库路径
            PublicClass.isfirst = true;
            // Each list of fields to check is built by joining string constants; every database
            // file gets its own list.
            string modifyFieldInfo = s72;
            modifyFieldInfo += s73;
            modifyFieldInfo += s83;
            modifyFieldInfo += s84;
            string modifyFieldInfoError = s85;
            modifyFieldInfoError += s86;
            modifyFieldInfoError += s87;
            string modifyFieldInfoLeaveMsg = s88;
            modifyFieldInfoLeaveMsg += s89;
            modifyFieldInfoLeaveMsg += s90;//需要更新的字段
            // All three checks must pass (&& stops at the first failure) before any schema update
            // runs.
            if (PublicClass.CheckDbFile(PublicClass.currentSiteId, PublicClass.clientsDbFileName, modifyFieldInfoError) &&
                PublicClass.CheckDbFile(PublicClass.currentSiteId, PublicClass.chatAndMsgDbFileName, modifyFieldInfo) &&
                PublicClass.CheckDbFile(PublicClass.currentSiteId, PublicClass.customsMassDbFileName, modifyFieldInfoLeaveMsg))
            {
                UpdateLocalTempDBStructure.UpdateClientDB(strClientsStu);
                UpdateLocalTempDBStructure.UpdateFastAppDB(strTordeLioStu);
                UpdateLocalTempDBStructure.UpdateCusMassDB(strCusMassStu);
            }
            else
            {
                // On an early return, the first-use clearing, the single-instance mutex and both
                // background threads are all skipped, yet Main still runs frmMain.
                return;
            }

            //判断该客服第一次使用客户端，如果是第一次，则清空数据
            string mark = S_L[25];
            string firstMark = S_L[26];
            // firstPath sits under the user's Personal folder, formatted with the site ID, so the
            // marker files are kept per site.
            string firstPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format(S_L[27], PublicClass.currentSiteId + S_L[28]);
            //如果有客户端数据库，循环一次清空所有数据
            if (File.Exists(strClientsStu))
            {
                string firstClient = firstPath + firstMark;
                // The marker file's absence means this is the first run for the site; creating it
                // makes the three-database clear below happen only once.
                if (!File.Exists(firstClient))
                {
                    // If mark is not empty, the file it names in the same folder is deleted before
                    // the new marker is created.
                    if (mark.Length > 0) File.Delete(firstPath + mark);
                    File.Create(firstClient);
                    UpdateLocalTempDBStructure.ClearClientsData(strClientsStu);
                    UpdateLocalTempDBStructure.ClearFastAppData(strTordeLioStu);
                    UpdateLocalTempDBStructure.ClearCusMassData(strCusMassStu);
                }
            }
            string dbMessMark = S_L[29];
            // This is built the same way as firstPath, so both markers sit in the same folder.
            string firstMessPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format(S_L[27], PublicClass.currentSiteId + S_L[28]);
            //如果有聊天信息数据库，循环一次清空所有数据
            if (File.Exists(strTordeLioStu))
            {
                string fastAppMess = firstMessPath + dbMessMark;
                // Like the first marker, but it only clears the chat message data, and only once
                // per site.
                if (!File.Exists(fastAppMess))
                {
                    File.Create(fastAppMess);
                    UpdateLocalTempDBStructure.ClearFastAppDataMess(strTordeLioStu);
                }
            }
            // The path is published through PublicClass for use elsewhere; this method does not
            // create the file.
            string isReadPath = firstMessPath + "/isReadPath.txt";
            PublicClass.isReadSwtTrackPath = isReadPath;

            Mutex run;
            bool b;
            // The mutex is named after the product name; b is false when another process already
            // owns it.
            run = new Mutex(true, System.Windows.Forms.Application.ProductName, out b);
            if (b == false)
            {
                // When an instance is already running, its window is brought forward and this
                // process asks the message loop to exit.
                RaiseOtherProcess();
                System.Windows.Forms.Application.Exit();
            }
            else
            {
                // Both workers are background threads, so they do not keep the process alive after
                // the main form closes.
                Thread thread = new Thread(delegate()
                {
                    new AsycDataBLL().AutoHistoryData();
                });
                thread.IsBackground = true;
                thread.Start();

                Thread thread2 = new Thread(delegate ()
                {
                    //每日自动统计上一天的访客人数(插入或是直接更新该日期所在的月份的那条数据)
                    string time = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";  //用于检查上一天是否统计了，没有统计就自动进行统计和显示
                    DateTime now_time = DateTime.Now;
                    // DaysInMonth gives the last day, for example 30 in a 30-day month, so
                    // monthLastDate is that day at 23:59:59.
                    DateTime monthLastDateObj = new DateTime(now_time.Year, now_time.Month, DateTime.DaysInMonth(now_time.Year, now_time.Month));
                    string monthLastDate = Convert.ToDateTime(monthLastDateObj).ToString("yyyy-MM-dd") + " 23:59:59"; //else直接检查当前月份即可
                    ClientVisitBLL.AutoSycnAllVisitData(time, monthLastDate);
                    ClientVisitBLL.AutoSycnAllVisitDataSub(time, monthLastDate, 0, r, 0, 0);
                    ClientVisitBLLWeek.AutoSycnAllVisitData();
                });

                thread2.IsBackground = true;
                thread2.Start();
            }
        }

        /// <summary>
        /// Finds another process with the same name as this one and brings its main window to the
        /// foreground.
        /// </summary>
        public static void RaiseOtherProcess()
        { //切换到已运行的程序
            int code, current;
            current = Process.GetCurrentProcess().Id; // 当前进程ID；
            Process[] AP = Process.GetProcesses();// 获取所有的进程。
            foreach (Process RunP in Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName))
            {
                // The current process also matches its own name, so it is skipped by ID.
                if (current == RunP.Id)
                    continue;
                IntPtr t = RunP.MainWindowHandle;
                // A minimized window is first restored with 9 (the Win32 SW_RESTORE value) so that
                // focusing it has a visible effect.
                if (IsIconic(t))
                {
                    ShowWindowAsync(t, code = 9);
                }
                SetForegroundWindow(t);
                // Only the first other matching process is raised; the loop stops after it.
                break;
            }
        }

    }
}
