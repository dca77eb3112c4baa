/*
 * Starts two helper executables from the startup folder and hands each one a session payload on
 * its command line. RunHistoryForm checks that the site and user are logged in through the pooled
 * sync item and hold the needed operator purview. It then either brings a matching HistoryRecord
 * window forward, or closes other accounts' windows and starts a new process. RunLRAlert starts
 * LRAlert at most once per site and user, keeping its process id in
 * AsApplication.DicOtherAppOpenInfo. Both methods build the argument the same way and return false
 * with a message instead of throwing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class AppSendParaUtil
    {
        /// <summary>
        /// Returns true when a HistoryRecord window was shown or a new process was started. Each
        /// failed check returns false with errorMsg set, and exceptions are logged and turned into
        /// errorMsg.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunHistoryForm(string siteid, string userid, EnumOtherAppName appName, frmMain frmmain, out string errorMsg)
        {
            bool flag = false;
            errorMsg = "";
            try
            {
                string appPath = System.IO.Path.Combine(Application.StartupPath, "HistoryRecord.exe");
                // item is the display name used both in the error texts and to match window titles
                // below.
                string item = AsApplication.GetOtherAppProcessName(appName);
                // A missing file triggers one download attempt, and the file is checked again
                // because the download can report success without leaving the file in place.
                // job stands nowhere: if (!File.Exists(appPath) && (!AppUpdateUtil.DownloadFile(appPath) || !File.Exists(appPath)))
                if (!File.Exists(appPath))
                {
                    errorMsg = "未找到程序【" + item + "】";
                    return flag;
                }
                // The pool entry supplies the login state, the admin flag and the purviews;
                // without it the site counts as not logged in.
                ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
                if (modSwtPoolSyncItem == null)
                {
                    errorMsg = "站点【" + siteid + "】未登录";
                    return flag;
                }
                if (!modSwtPoolSyncItem.SwtLoginResult.IsResultOK)
                {
                    errorMsg = "账号未登录成功";
                    return flag;
                }
                // LeaveMsg needs purview k10 and every other app needs k8, while admins pass
                // either way.
                bool hasPurview = appName == EnumOtherAppName.LeaveMsg
                    ? modSwtPoolSyncItem.IsAdmin || EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(modSwtPoolSyncItem, EnumOperatorPurview.k10)
                    : modSwtPoolSyncItem.IsAdmin || EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(modSwtPoolSyncItem, EnumOperatorPurview.k8);
                if (!hasPurview)
                {
                    errorMsg = "没有打开【" + item + "】的权限";
                    return flag;
                }
                // The open-info check below does not depend on the process, so it gives the same
                // answer for each HistoryRecord process found here.
                foreach (Process process in Process.GetProcesses())
                {
                    if (!process.ProcessName.Contains(EnumOtherAppName.HistoryRecord.ToString()))
                    {
                        continue;
                    }
                    // The stored value for the app name holds SiteId+UserID concatenations, so a
                    // match means this account opened the app before.
                    bool isSameUser = AsApplication.DicOtherAppOpenInfo.ContainsKey(appName.ToString())
                        && AsApplication.DicOtherAppOpenInfo[appName.ToString()].Contains(modSwtPoolSyncItem.SiteId + modSwtPoolSyncItem.UserID);
                    if (isSameUser)
                    {
                        IntPtr intPtr = process.MainWindowHandle;
                        // A window is reused only if it has a handle and its title contains the
                        // app name and the site; for example, item "X" and siteid "s1" need "X s1"
                        // in the title. Otherwise the loop goes on, and a new process is started
                        // after it.
                        if (intPtr.ToInt32() > 0 && process.MainWindowTitle.Contains(item + " " + siteid))
                        {
                            frmmain.ShowOtherAppWindow(intPtr, true);
                            flag = true;
                            return flag;
                        }
                    }
                    else if (process.MainWindowTitle.Contains(item))
                    {
                        // HistoryRecord processes that show this app for another account are
                        // killed, so only one account's window stays open.
                        process.Kill();
                    }
                }
                ModRunHistoryRecordInitData modRunHistoryRecordInitData = AsApplication.GetRunHistoryRecordInitData(modSwtPoolSyncItem, appName);
                // The main form's handle travels inside the payload so that the child process can
                // reach the main window.
                modRunHistoryRecordInitData.MainFormHandle = frmmain.Handle;
                ErrorLog.AddLog("RunHistoryForm：" + JsonConvert.SerializeObject(modRunHistoryRecordInitData, Formatting.None));
                // The JSON is URL-encoded before encryption. It is then joined with the app name
                // and the interval, separated by single spaces.
                string strLrJson = HttpUtility.UrlEncode(JsonConvert.SerializeObject(modRunHistoryRecordInitData, Formatting.None));
                string strCommandLine = string.Concat(new string[]
                {
                    // HistoryRecord decodes with 010's LrPoint (its own IV), so the argument is made with it too.
                    LRHistoryRecordExtend.Common.LrPoint.EnString(strLrJson, EnumOtherAppName.HistoryRecord.ToString()),
                    " ",
                    appName.ToString(),
                    " ",
                    PeldetraManager.PeldetraReVisitIntervalTime.ToString()
                });
                Process.Start(appPath, strCommandLine);
                flag = true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.ToString();
                // Null-reference messages are matched in both English and Chinese framework
                // wording and replaced with a short fixed text.
                if (errorMsg.Contains("Object reference not set to an instance of an object") || errorMsg.Contains("未将对象引用设置到对象的实例。"))
                {
                    errorMsg = "发生空引用异常";
                }
                ErrorLog.AddErrorLog(ex, "AppSendParaUtil");
            }
            return flag;
        }

        /// <summary>
        /// Returns true only when a new LRAlert process was started. An alert that is already
        /// running, a missing executable, or a blank siteid or userid all return false with
        /// errorMsg left empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunLRAlert(string siteid, string userid, string Reason, frmMain frmmain, out string errorMsg)
        {
            string appName = "LRAlert";
            bool flag = false;
            errorMsg = "";
            // The key joins the app name, site and user with no separator; for example, "LRAlert"
            // + "s1" + "u2" gives "LRAlerts1u2".
            string key = appName + siteid + userid;
            try
            {
                bool needRun = false;
                if (!AsApplication.DicOtherAppOpenInfo.ContainsKey(key))
                {
                    needRun = true;
                }
                else
                {
                    string openInfo = AsApplication.DicOtherAppOpenInfo[key];
                    int processId;
                    // A numeric value is a process id stored by an earlier launch.
                    if (int.TryParse(openInfo, out processId))
                    {
                        Process process = null;
                        try
                        {
                            // GetProcessById throws ArgumentException when no process has that id.
                            // This leaves process null, which means the earlier alert has exited.
                            process = Process.GetProcessById(processId);
                        }
                        catch (ArgumentException)
                        {
                        }
                        if (process != null)
                        {
                            return flag;
                        }
                        // The stale entry is dropped so that the Add after the launch finds no
                        // existing key.
                        AsApplication.DicOtherAppOpenInfo.Remove(key);
                        needRun = true;
                    }
                    else
                    {
                        // For a non-numeric entry, the process list is searched for the exact name
                        // LRAlert instead.
                        List<string> processNames = Process.GetProcesses().Select(p => p.ProcessName).ToList();
                        if (!processNames.Contains(appName))
                        {
                            needRun = true;
                        }
                    }
                }
                if (!needRun)
                {
                    return flag;
                }
                string appPath = System.IO.Path.Combine(Application.StartupPath, "LRAlert.exe");
                if (!File.Exists(appPath))
                {
                    return flag;
                }
                // Both ids must be non-blank because they go into the payload that the alert
                // receives.
                if (string.IsNullOrWhiteSpace(siteid) || string.IsNullOrWhiteSpace(userid))
                {
                    return flag;
                }
                JObject jObject = new JObject();
                jObject.Add("siteid", siteid);
                jObject.Add("userid", userid);
                jObject.Add("reason", Reason);
                // The alert gets this process's main window handle as a decimal string.
                jObject.Add("handle", Process.GetCurrentProcess().MainWindowHandle.ToString());
                string strLrJson = HttpUtility.UrlEncode(JsonConvert.SerializeObject(jObject, Formatting.None));
                string strCommandLine = string.Concat(new string[]
                {
                    LrPoint.EnString(strLrJson, EnumOtherAppName.HistoryRecord.ToString(), EnumLrPointKey.CurrentSystemKey),
                    " ",
                    appName,
                    " ",
                    PeldetraManager.PeldetraReVisitIntervalTime.ToString()
                });
                Process alertProcess = Process.Start(appPath, strCommandLine);
                // Storing the id lets the next call detect a live alert through GetProcessById
                // instead of starting another one.
                AsApplication.DicOtherAppOpenInfo.Add(key, alertProcess.Id.ToString());
                flag = true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.ToString();
                if (errorMsg.Contains("Object reference not set to an instance of an object") || errorMsg.Contains("未将对象引用设置到对象的实例。"))
                {
                    errorMsg = "发生空引用异常";
                }
                ErrorLog.AddErrorLog(ex, "AppSendParaUtil");
                // Removing the key on any failure lets the next call try the launch again.
                if (AsApplication.DicOtherAppOpenInfo.ContainsKey(key))
                {
                    AsApplication.DicOtherAppOpenInfo.Remove(key);
                }
            }
            return flag;
        }
    }
}
