/*
 * Launches two companion executables from the application's startup folder once the given site and
 * user have a successful login in the shared AsApplication.SwtTaskList pool. Each launcher reads
 * the pooled seat item and requires a function-authorization entry for its feature. It then packs
 * login, authorization and session values into one JSON object, turns it into an argument string
 * with an LrPoint EnString call, and passes that string to Process.Start. The quick-app launcher
 * retries the pool lookup once after a five-second wait. The mini-program launcher looks the item
 * up once and first kills a running process whose name matches the path stored in
 * AsApplication.DicOtherAppOpenInfo. Both return true only after Process.Start returns, report
 * failures through errorMsg, and catch and log any exception.
 */
extern alias IxreDorExe;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 应用程序传参工具
    /// 
    /// 该类主要用于将应用程序内部参数进行打包，并打开对应的应用程序。
    /// 运行应用程序时，应检查登陆状态，并设置快速应用授权信息。
    /// </summary>
    public partial class AppSendParaUtil
    {
        /// <summary>
        /// 运行系统快速应用程序
        /// </summary>
        /// <param name="siteid">站点编码</param>
        /// <param name="userid">用户编码</param>
        /// <param name="leavingmessagecount">留言条数</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>是否运行成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunQuickAppForm(string siteid, string userid, int leavingmessagecount, frmMain frmmain, out string errorMsg)
        {
            // Stays false on every path that does not reach Process.Start, including a missing
            // pool item and a missing authorization entry.
            bool isRunWeight = false;
            errorMsg = "";
            try
            {
                string fullFilePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "IxreDor.exe");
                // When the executable is missing, no pool lookup is made and the method returns
                // false with the file-missing message.
                if (System.IO.File.Exists(fullFilePath))
                {
                    //查询登陆状态
                    int tryNum = 0;
                    string notLoginReason = "#LrPoint.LoginResultSimpleToNotLoginReason";//未登录原因
                    ModSwtPoolSyncItem modSwtPoolSyncItem;
                    // Runs at most two lookups: with tryNum 0 and then 1. If both return null, the
                    // loop waits twice, about ten seconds in all, and then returns false with
                    // errorMsg still empty.
                    while (tryNum <= 1)
                    {
                        modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
                        if (modSwtPoolSyncItem != null)
                        {
                            // A seat whose login did not succeed ends the wait at once; retrying only helps
                            // when the item is absent.
                            if (modSwtPoolSyncItem.SwtLoginResult == null || !modSwtPoolSyncItem.SwtLoginResult.IsResultOK)
                            {
                                errorMsg = notLoginReason;
                                break;
                            }
                            else
                            {
                                JObject jobject = new JObject();
                                jobject.Add(Houyi.CBase.LEAVINGMESSAGECOUNT, leavingmessagecount);
                                // The USERID key carries the whole login result serialized to a
                                // JSON object by JToken.FromObject, while USERNAME carries the
                                // item's UserID.
                                jobject.Add(Houyi.CBase.USERID, JToken.FromObject(modSwtPoolSyncItem.SwtLoginResult));
                                jobject.Add(Houyi.CBase.USERNAME, modSwtPoolSyncItem.UserID);
                                jobject.Add(Houyi.CBase.ALIASNAME, modSwtPoolSyncItem.AliasName);
                                jobject.Add(Houyi.CBase.LANDID, modSwtPoolSyncItem.LandKey);
                                jobject.Add(Houyi.CBase.IS_USER_AUTO_SCREEN, (modSwtPoolSyncItem.IsAutoScreen ? 1 : 0));
                                jobject.Add(Houyi.CBase.LANDNAME, Convert.ToString(modSwtPoolSyncItem.LoginUserKey));
                                jobject.Add(Houyi.CBase.STATUS, modSwtPoolSyncItem.M_LoginState);
                                // The cast throws InvalidCastException if the list returns another
                                // item type; the catch below turns that into errorMsg.
                                ModSwtFunctionAuthItem modSwtFunctionAuthItem = (ModSwtFunctionAuthItem)modSwtPoolSyncItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.QuickApp);

                                // Without a QuickApp entry the loop ends with no process started,
                                // so the caller gets false and an empty errorMsg.
                                if (modSwtFunctionAuthItem == null)
                                {
                                    jobject.Add(Houyi.CBase.FUNCTIONAUTH, "");
                                    isRunWeight = false;
                                    break;
                                }

                                jobject.Add(Houyi.CBase.FUNCTIONAUTH, modSwtFunctionAuthItem.ToString());
                                // The keys IxreDor's Main reads are hidden strings of IxreDor (its S_L table), written as their
                                // placeholders: #7 site, #8 login, #14 window handle, #15 sn, #16 server, #17 cdn, #18 history-DB
                                // password, #19 admin, #23 opened function, #2 leaving messages.
                                ModRunHistoryRecordInitData quickInit = AsApplication.GetRunHistoryRecordInitData(modSwtPoolSyncItem, EnumOtherAppName.IxreDor);
                                // Indexer assignment adds the key or replaces an existing one,
                                // whereas JObject.Add throws ArgumentException on a duplicate
                                // name, which the catch block would report.
                                jobject["#7"] = siteid;
                                jobject["#8"] = userid;
                                jobject["#14"] = Process.GetCurrentProcess().MainWindowHandle.ToString();
                                jobject["#15"] = modSwtPoolSyncItem.SN;
                                jobject["#16"] = modSwtPoolSyncItem.Host;
                                // The value types differ by key: #17 is the number 1 or 0, #19 is
                                // the string "1" or "0", and #23 is "1" or an empty string, so the
                                // receiver must read each one as written.
                                jobject["#17"] = quickInit.cdn ? 1 : 0;
                                jobject["#18"] = quickInit.dbHistoryPWD;
                                jobject["#19"] = modSwtPoolSyncItem.IsAdmin ? "1" : "0";
                                jobject["#23"] = modSwtFunctionAuthItem.Isopen == 1 ? "1" : "";
                                jobject["#2"] = leavingmessagecount;

                                DateTime? ExpireDate = null;
                                // Only siteid is lowercased before the comparison with
                                // Houyi.CBase.AutoPlayer.
                                if (siteid.ToLower() != Houyi.CBase.AutoPlayer)
                                {
                                    // For any other site the end date is 1001 minutes (16 h 41
                                    // min) before now; called at 12:00, it becomes 19:19 on the
                                    // previous day, formatted with Houyi.CBase.Date_Format.
                                    DateTime t = DateTime.Now.AddMinutes(-1001);
                                    ExpireDate = t;
                                }
                                if (ExpireDate != null)
                                {
                                    jobject.Add(Houyi.CBase.EndDate, Convert.ToDateTime(ExpireDate).ToString(Houyi.CBase.Date_Format));
                                }
                                else
                                {
                                    // The AutoPlayer site gets the literal "-" instead of a date.
                                    jobject.Add(Houyi.CBase.EndDate, "-");
                                }
                                jobject.Add(Houyi.CBase.FlowName, string.Empty);
                                jobject.Add(Houyi.CBase.TaskID, string.Empty);
                                jobject.Add(Houyi.CBase.TaskName, string.Empty);
                                jobject.Add(Houyi.CBase.TaskDesc, string.Empty);
                                jobject.Add(Houyi.CBase.RoleName, string.Empty);
                                // Serializes compactly with no custom converters, so the JSON has
                                // no line breaks before it is URL-encoded.
                                string jsonPara = jobject.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
                                // The encryption key name is the enum name of LRZOOS_EXE. The
                                // receiving tool must decrypt with the same name, so renaming the
                                // enum member changes the parameter.
                                // IxreDor reads two arguments, the marker (#11) and the URL-encoded JSON made with its own
                                // LrPoint (key #10, IV type 1; extern alias IxreDorExe: its LrPoint is in the global namespace).
                                string runPara = IxreDorExe::LrPoint.EnString(System.Web.HttpUtility.UrlEncode(jsonPara), "#10", 1);
                                // The marker is wrapped in quotes while runPara is appended as is,
                                // so the child process sees them as separate arguments.
                                Process.Start(fullFilePath, "\"#11\" " + runPara);
                                isRunWeight = true;
                            }
                            // Reached only after a launch, so the loop never sleeps or looks the
                            // item up again once a process has started.
                            break;
                        }

                        // 每5秒检查一次权限信息，如果登陆了也可以继续运行。
                        System.Threading.Thread.Sleep(5000);
                        tryNum++;
                    }
                }
                else
                {
                    // The error text is the concatenation of two message keys; the method then
                    // returns false.
                    errorMsg = "#LrPoint.AppName.LRZOOS_EXE" + "#Other.ExistsFileFail";
                }
            }
            catch (Exception ex)
            {
                // The caller gets only the exception message, while ErrorLog receives the full
                // exception together with the app-name key.
                errorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "#LrPoint.AppName.LRZOOS_EXE" + "#Other.ExistsFileStr");
            }
            // True means Process.Start returned without throwing, not that the child process
            // finished its own startup.
            return isRunWeight;
        }



        /// <summary>
        /// 运行微信小程序
        /// </summary>
        /// <param name="siteid">站点编码</param>
        /// <param name="userid">用户编码</param>
        /// <param name="leavingmessagecount">留言条数</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns>是否运行成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunWeiXinXiaoChengXuForm(string siteid, string userid, int leavingmessagecount, frmMain frmmain, out string errorMsg)
        {
            bool isRunOtherForm = false;
            errorMsg = "";
            try
            {
                string fullFilePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "TalleRel.exe");
                if (System.IO.File.Exists(fullFilePath))
                {
                    Process[] processList = null;
                    Process oldProcess = null;
                    // A single lookup with no retry; a null item goes straight to the
                    // network-error message below.
                    ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(siteid, userid);
                    if (modSwtPoolSyncItem != null)
                    {
                        bool isRunning = false;
                        // Scans every process on the machine and stops at the first one whose name
                        // matches, so at most one instance is killed.
                        processList = Process.GetProcesses();//获取进程信息
                        for (int i = 0; i < processList.Length; ++i)
                        {
                            Process process = processList[i];
                            if (AsApplication.DicOtherAppOpenInfo.ContainsKey(EnumOtherAppName.TalleRel.ToString()))
                            {
                                // The configured path is normalized to forward slashes and its
                                // last segment is taken; for example, "C:\Apps\TalleRel" yields
                                // "TalleRel". String.Equals compares it with Process.ProcessName,
                                // which omits the ".exe" extension, in a case-sensitive, ordinal
                                // way.
                                if (process.ProcessName.Equals(AsApplication.DicOtherAppOpenInfo[EnumOtherAppName.TalleRel.ToString()].Replace("\\", "/").Split('/')[(AsApplication.DicOtherAppOpenInfo[EnumOtherAppName.TalleRel.ToString()].Replace("\\", "/").Split('/').Length - 1)]))
                                {
                                    oldProcess = process;
                                    isRunning = true;
                                    break;
                                }
                            }
                        }

                        if (isRunning)
                        {
                            // Kill can throw, for example when the process has already exited; the
                            // catch block then sets errorMsg and nothing is launched.
                            oldProcess.Kill();
                        }

                        //查询登陆状态
                        int tryNum = 0;
                        // The item is non-null here and every branch inside breaks, so the body
                        // runs exactly once and tryNum stays 0.
                        while (tryNum <= 1)
                        {
                            if (modSwtPoolSyncItem != null)
                            {
                                // A null login result is treated the same as a failed login.
                                if (modSwtPoolSyncItem.SwtLoginResult == null || !modSwtPoolSyncItem.SwtLoginResult.IsResultOK)
                                {
                                    errorMsg = "无法启动微信小程序，登录程序.exe未登录，请先登录";
                                    break;
                                }
                                else
                                {
                                    JObject jobject = new JObject();
                                    jobject.Add(Houyi.CBase.USERID, JToken.FromObject(modSwtPoolSyncItem.SwtLoginResult));
                                    jobject.Add(Houyi.CBase.USERNAME, modSwtPoolSyncItem.UserID);
                                    jobject.Add(Houyi.CBase.ALIASNAME, modSwtPoolSyncItem.AliasName);
                                    jobject.Add(Houyi.CBase.LANDNAME, Convert.ToString(modSwtPoolSyncItem.LoginUserKey));
                                    jobject.Add(Houyi.CBase.LEAVINGMESSAGECOUNT, leavingmessagecount);
                                    jobject.Add(Houyi.CBase.LANDID, modSwtPoolSyncItem.LandKey);
                                    jobject.Add(Houyi.CBase.STATUS, modSwtPoolSyncItem.M_LoginState);
                                    jobject.Add(Houyi.CBase.IS_USER_AUTO_SCREEN, (modSwtPoolSyncItem.IsAutoScreen ? 1 : 0));
                                    // As in RunQuickAppForm, a wrong item type throws
                                    // InvalidCastException, and a null entry leaves errorMsg empty
                                    // with a false result.
                                    ModSwtFunctionAuthItem modSwtFunctionAuthItem = (ModSwtFunctionAuthItem)modSwtPoolSyncItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.WeiXinXiaoChengXu);
                                    if (modSwtFunctionAuthItem == null)
                                    {
                                        jobject.Add(Houyi.CBase.FUNCTIONAUTH, "");
                                        isRunOtherForm = false;
                                        break;
                                    }

                                    jobject.Add(Houyi.CBase.FUNCTIONAUTH, modSwtFunctionAuthItem.ToString());
                                    // The keys TalleRel's Main reads from its second argument.
                                    jobject["siteid"] = siteid;
                                    // Process.MainWindowHandle returns IntPtr.Zero when the
                                    // process has no main window, which is sent as "0".
                                    jobject["sendappid"] = Process.GetCurrentProcess().MainWindowHandle.ToString();
                                    jobject["sn"] = modSwtPoolSyncItem.SN;
                                    jobject["userid"] = userid;
                                    jobject["lrdata"] = SystemPara.LocalDataPath;
                                    // authmaxtime keeps only year, month and day in yyyy-MM-dd
                                    // form, dropping the time of day.
                                    jobject["swtfunctionauth"] = new JObject { { "isopen", modSwtFunctionAuthItem.Isopen }, { "authmaxtime", modSwtFunctionAuthItem.AuthMaxTime.ToString("yyyy-MM-dd") } };
                                    jobject["isadmin"] = modSwtPoolSyncItem.IsAdmin ? 1 : 0;
                                    jobject["leavingmessagecount"] = leavingmessagecount;
                                    // Unlike the "#23" key in RunQuickAppForm, a closed function
                                    // is sent here as "0" rather than an empty string.
                                    jobject["issuccessopenfunction"] = modSwtFunctionAuthItem.Isopen == 1 ? "1" : "0";

                                    DateTime? ExpireDate = null;
                                    // Same end-date rule as RunQuickAppForm: 1001 minutes before
                                    // now for any site other than AutoPlayer, "-" for AutoPlayer.
                                    if (siteid.ToLower() != Houyi.CBase.AutoPlayer)
                                    {
                                        DateTime t = DateTime.Now.AddMinutes(-1001);
                                        ExpireDate = t;
                                    }
                                    if (ExpireDate != null)
                                    {
                                        jobject.Add(Houyi.CBase.EndDate, Convert.ToDateTime(ExpireDate).ToString(Houyi.CBase.Date_Format));
                                    }
                                    else
                                    {
                                        jobject.Add(Houyi.CBase.EndDate, "-");
                                    }

                                    // Here the compact JSON is encoded directly, with no
                                    // URL-encoding step before EnString.
                                    string jsonPara = jobject.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
                                    // The key name is the executable name from the configured
                                    // path, not an enum name as in RunQuickAppForm. A missing
                                    // dictionary entry throws here and is caught below.
                                    // TalleRel decodes its second argument with 009's LrPoint and the exe name "TalleRel" as key.
                                    string runPara = global::ObviNor.Common.LrPoint.EnString(jsonPara, EnumOtherAppName.TalleRel.ToString());

                                    // The first argument is the enum name "TalleRel" and the
                                    // second is the encoded parameter string, separated by one
                                    // space.
                                    Process.Start(fullFilePath, EnumOtherAppName.TalleRel.ToString() + " " + runPara);
                                    isRunOtherForm = true;
                                }
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Reached when the pool has no item for this site and user; the method
                        // returns false without killing any running process.
                        errorMsg = "无法启动微信小程序，登录程序.exe网络异常，请检查，请先登录。";
                    }
                }
                else
                {
                    // Same two-key error text as RunQuickAppForm, using the TalleRel app-name key.
                    errorMsg = "#LrPoint.AppName.TalleRel" + "#Other.ExistsFileFail";
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "#LrPoint.AppName.TalleRel" + "#Other.ExistsFileStr");
            }
            // True only when the kill step, if any, and Process.Start both completed without an
            // exception.
            return isRunOtherForm;
        }

    }
}
