/*
 * Starts one of two companion executables for a logged-in site and user, or reuses a window of
 * theirs that is already open, and checks whether a function is listed in
 * AsApplication.SystemSettingInfo.OtherUnDisplayFunList. Each launcher finds the executable in the
 * startup folder and picks the ObjectMode 1 task for the site and user from
 * AsApplication.SwtTaskList, which must have a SwtLoginResult. It then asks FindServiceWindow
 * whether a window recorded in AsApplication.DicOtherAppOpenInfo is still alive. Only when none is
 * found does it build a JObject of session values, encrypt it with an LrPoint.EnString variant and
 * pass it after "-p ". Failures return false with errorMsg, and caught exceptions are logged, not
 * rethrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class AppSendParaUtil
    {
        private static int GetOtherWinFormSortNum(string siteId, EnumSwtFunctionAuth functiontype, ModSwtPoolSyncItem swtLoginInfo)
        {
            // 0 means not listed and 1 means listed; 0 is also what comes back after any
            // exception.
            var result = 0;
            try
            {
                var kindInfoList = BelnoRix.ToJArray(AsApplication.SystemSettingInfo.OtherUnDisplayFunList, false);
                // Only an ObjectMode 1 login whose UserId equals SystemHelper.AppBuildId counts as
                // the current application; a null login always takes the lookup branch.
                // job stands nowhere: var isCurrentApp = swtLoginInfo != null && swtLoginInfo.ObjectMode == 1 && swtLoginInfo.UserID == SystemHelper.AppBuildId;
                var isCurrentApp = false;
                if (isCurrentApp)
                {
                    for (int i = 0; i < kindInfoList.Count; i++)
                    {
                        if (kindInfoList[i]["SiteId"].ToString() == siteId && (int)kindInfoList[i]["functiontype"] == (int)functiontype)
                        {
                            kindInfoList.Remove(kindInfoList[i]);
                            break;
                        }
                    }
                    AsApplication.SystemSettingInfo.OtherUnDisplayFunList = kindInfoList.ToString(Formatting.None);
                    AppConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.Others);
                }
                else
                {
                    // Returns 1 on the first entry whose "SiteId" string and integer
                    // "functiontype" both match. An entry without either key throws inside the
                    // loop, which lands in the catch with result still 0.
                    for (int i = 0; i < kindInfoList.Count; i++)
                    {
                        if (kindInfoList[i]["SiteId"].ToString() == siteId && (int)kindInfoList[i]["functiontype"] == (int)functiontype)
                        {
                            result = 1;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are only logged, so a corrupt setting string reads as "not listed" rather
                // than failing the caller.
                ErrorLog.AddErrorLog(e, "获取其他窗口配置异常");
            }
            return result;
        }

        /// <summary>
        /// Returns true only when a window stored for this app, site and user still belongs to a
        /// running process. In that case the handle is passed to frmmain.ShowOtherAppWindow.
        /// swtLoginInfo must be non-null; both callers check it first.
        /// </summary>
        private static bool FindServiceWindow(frmMain frmmain, ModSwtPoolSyncItem swtLoginInfo, string appName)
        {
            bool result = false;
            if (string.IsNullOrEmpty(appName))
            {
                return result;
            }
            // The key concatenates the three values without separators, e.g. "ObviNor" + "S1" +
            // "U2" gives "ObviNorS1U2".
            var appKey = appName + swtLoginInfo.SiteId + swtLoginInfo.UserID;
            // A missing key, or a stored value of zero or less, means no window is known, so the
            // caller goes on to start a new process.
            if (!AsApplication.DicOtherAppOpenInfo.ContainsKey(appKey) || Convert.ToInt32(AsApplication.DicOtherAppOpenInfo[appKey]) <= 0)
            {
                return result;
            }
            var handle = new IntPtr(Convert.ToInt32(AsApplication.DicOtherAppOpenInfo[appKey]));

            // Scans every process rather than trusting the stored handle. A stale handle, or a
            // window whose title no longer equals appName exactly, is not matched.
            var lrProcess = Process.GetProcesses();
            foreach (var item in lrProcess)
            {
                if (item.MainWindowTitle == appName && item.MainWindowHandle == handle)
                {
                    frmmain.ShowOtherAppWindow(handle, true);
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 运行管理中心
        /// </summary>
        /// <param name="siteid">单位id</param>
        /// <param name="userid">用户id</param>
        /// <returns></returns>
        public static bool RunServiceCenterForm(string siteid, string userid, frmMain frmmain, out string errorMsg)
        {
            var result = false;
            errorMsg = "";
            try
            {
                // The executable is expected directly in the application's startup directory.
                var runlrpath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "EllaTec.SystemServiceCenter.exe");
                var isReleased = false;
                // When the file is absent, the method fails at once with the "file missing"
                // message and does not start anything.
                while (!File.Exists(runlrpath))
                {
                    // job stands nowhere: if (isReleased || !CommonProcessHelper.ReleaseAppFile(runlrpath))
                    {
                        errorMsg = "管理中心程序文件不存在";
                        return result;
                    }
                    isReleased = true;
                }
                // Only the first ObjectMode 1 task matching both siteid and userid is used; a
                // duplicate entry is ignored.
                var swtLoginInfo = AsApplication.SwtTaskList.GetListByWhere(l => l.ObjectMode == 1 && l.SiteId == siteid && l.UserID == userid).FirstOrDefault();
                var hasAuth = swtLoginInfo != null;
                if (!hasAuth)
                {
                    errorMsg = $"{siteid}-该单位在进程未开启，无法发起操作请求";
                    return result;
                }
                // A task can exist for the site without a login result; that is reported as "not
                // logged in".
                if (swtLoginInfo.SwtLoginResult == null)
                {
                    errorMsg = "该单位机构未登录";
                    return result;
                }

                // A live window is reused, and true is returned without sending any parameters.
                if (FindServiceWindow(frmmain, swtLoginInfo, EnumOtherAppName.DorreBex.ToString()))
                {
                    return true;
                }

                // "UserId" carries this process's main window handle as text, not a user id, while
                // "ProcessId" carries this process's id.
                JObject parms = new JObject
                {
                    { "UserId",Process.GetCurrentProcess().MainWindowHandle.ToString() },
                    { "SiteId",swtLoginInfo.SiteId},
                    { "UserName",swtLoginInfo.SwtLoginResult.OName},
                    { "SiteName",swtLoginInfo.SwtName},
                    // ClientCommunicationHelper stands nowhere: { "DeviceId",ClientCommunicationHelper.GetDeviceManagerUUId()},
                    // job stands nowhere: { "UseSqliteToClient",swtLoginInfo.UseSqliteToClient ? 1 : 0},
                    { "ProcessId",Process.GetCurrentProcess().Id.ToString()},
                    { "SN",swtLoginInfo.SN},
                    { "IsAdmin",swtLoginInfo.IsAdmin ? 1 : 0},
                    { "LrDataPath",SystemPara.LocalDataPath},
                    { "MainAppVersion",System.Windows.Forms.Application.ProductVersion}
                };
                // The parameter JSON, including the user name and local data path, is written to
                // the log in plain text before encryption.
                ErrorLog.AddLog("------------ open form para:" + parms.ToString(Formatting.None));

                // The compact JSON is UTF-8 encoded and Base64 encoded, then encrypted by
                // LrPoint.EnString with the DorreBex name and CurrentSystemKey.
                string json = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(parms.ToString(Formatting.None)));
                string startPara = "-p " + LrPoint.EnString(json, EnumOtherAppName.DorreBex.ToString(), EnumLrPointKey.CurrentSystemKey);
                ErrorLog.AddLog("------------ open form cmd:" + startPara);
                // Process.Start does not wait for the child, so true only means the launch call
                // returned without throwing.
                Process.Start(runlrpath, startPara);

                result = true;
            }
            catch (Exception e)
            {
                // errorMsg receives the full exception text, including the stack trace.
                errorMsg = e.ToString();
                ErrorLog.AddErrorLog(e, "菜单操作异常");
            }
            return result;
        }

        public static bool RunFormSystemForm(string siteid, string userid, frmMain frmmain, out string errorMsg)
        {
            var result = false;
            errorMsg = "";
            try
            {
                // The form system is started from "ObviNor.exe" in the startup directory, under
                // the same rules as the service center.
                var runlrpath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "ObviNor.exe");
                var isReleased = false;
                while (!File.Exists(runlrpath))
                {
                    // job stands nowhere: if (isReleased || !CommonProcessHelper.ReleaseAppFile(runlrpath))
                    {
                        errorMsg = "表单系统程序文件不存在";
                        return result;
                    }
                    isReleased = true;
                }

                var swtLoginInfo = AsApplication.SwtTaskList.GetListByWhere(l => l.ObjectMode == 1 && l.SiteId == siteid && l.UserID == userid).FirstOrDefault();
                if (swtLoginInfo == null)
                {
                    errorMsg = $"{siteid}-该单位在进程未开启，无法发起操作请求";
                    return result;
                }
                else if (swtLoginInfo.SwtLoginResult == null)
                {
                    errorMsg = "该单位机构未登录";
                    return result;
                }
                else
                {
                    if (FindServiceWindow(frmmain, swtLoginInfo, EnumOtherAppName.ObviNor.ToString()))
                    {
                        return true;
                    }
                    // One entry is added per ColorKind0 element, so list positions line up with
                    // ColorKind0 indexes.
                    List<CustomerColorType> customerColorList = new List<CustomerColorType>();

                    try
                    {
                        if (swtLoginInfo.SwtLoginResult.ColorKind0 != null)
                        {
                            for (var i = 0; i < swtLoginInfo.SwtLoginResult.ColorKind0.Count(); i++)
                            {
                                var colorcode = swtLoginInfo.SwtLoginResult.ColorKind0[i];
                                CustomerColorType customerColor = new CustomerColorType();
                                if (!string.IsNullOrWhiteSpace(colorcode))
                                {
                                    // Unparsable codes become -1, and parsed negative codes such
                                    // as "-5" also fail the > -1 test. Their entries stay empty.
                                    var colorNum = int.TryParse(colorcode, out var colorParsed) ? colorParsed : -1;
                                    if (colorNum > -1)
                                    {
                                        // The name is taken from ColorKind1 at the same index. A
                                        // shorter ColorKind1 or a null element throws, and the
                                        // list keeps only the entries built so far.
                                        customerColor.colorName = swtLoginInfo.SwtLoginResult.ColorKind1[i].ToString();
                                        if (string.IsNullOrEmpty(customerColor.colorName))
                                        {
                                            // An empty name falls back to the code as six hex
                                            // digits. For example, code "255" gives "#0000FF".
                                            customerColor.colorName = "#" + colorNum.ToString("X6");
                                        }
                                        customerColor.colorIndex = colorcode;
                                    }
                                }
                                customerColorList.Add(customerColor);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // A colour error is logged and the launch continues with the partial list.
                        ErrorLog.AddErrorLog(e, "转颜色工具");
                    }

                    // The colours are sent twice: "CustomerColorType" is the list serialized by
                    // JsonConvert, and "CustomerTypeList" is a compact JArray of colorIndex and
                    // colorName. Both are strings inside the JSON.
                    JObject parms = new JObject
    {
        { "UserId",Process.GetCurrentProcess().MainWindowHandle.ToString() },
        { "SiteId",swtLoginInfo.SiteId},
        { "UserName",swtLoginInfo.SwtLoginResult.OName},
        { "SiteName",swtLoginInfo.SwtName},
        // ClientCommunicationHelper stands nowhere: { "DeviceId",ClientCommunicationHelper.GetDeviceManagerUUId()},
        // job stands nowhere: { "UseSqliteToClient",swtLoginInfo.UseSqliteToClient ? 1 : 0},
        { "CustomerColorType", JsonConvert.SerializeObject(customerColorList)},
        // job stands nowhere: { "SiteBigJson", AsApplication.SiteBigJson},
        { "IsSwtLogin",swtLoginInfo.SwtLoginResult.IsResultOK ? 1 : 0},
        // job stands nowhere: { "CmdType",swtLoginInfo.CmdType},
        { "SysFunctionAuth",swtLoginInfo.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.FormSystem) is ModSwtFunctionAuthItem formAuth?JObject.FromObject(formAuth):new JObject()},
        // The keys ObviNor's Main reads; isMfjgMzfz (报到即挂号 1 / 分诊再挂号 0) is not held here and goes as 0.
        { "siteid",swtLoginInfo.SiteId},
        { "sn",swtLoginInfo.SN},
        { "sendappid",Process.GetCurrentProcess().MainWindowHandle.ToString()},
        { "from",swtLoginInfo.SwtName},
        { "error",SystemPara.LocalDataPath + "\\"},
        { "cdnhttp",swtLoginInfo.SwtLoginResult.IsCdnHttp ? "true" : "false"},
        { "SWT_SERVER_HOST",swtLoginInfo.Host},
        { "CustomerTypeList",new JArray(customerColorList.Select(c => new JObject { { "colorIndex", c.colorIndex }, { "colorName", c.colorName } })).ToString(Formatting.None)},
        { "SwtArchivesServerurl",SystemPara.SWT_ARCHIVES_SERVER_HOST},
        { "Medicinestation",swtLoginInfo.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.FormSystem) is ModSwtFunctionAuthItem msAuth?new JObject { { "expdate", msAuth.AuthMaxTime.ToString("yyyy-MM-dd") }, { "isjk", msAuth.Isopen } }.ToString(Formatting.None):""},
        { "isMfjgMzfz","0"}
    };
                    // ObviNor URL-decodes after decrypting with its own LrPoint (key "ObviNor", its IV), so both are used here.
                    var pathjson = System.Web.HttpUtility.UrlEncode(parms.ToString(Formatting.None));
                    // Unlike the service center, the JSON is URL-encoded instead of
                    // Base64-encoded, and EnString gets only the app name, with no EnumLrPointKey.
                    var startPara = "-p " + global::ObviNor.Common.LrPoint.EnString(pathjson, EnumOtherAppName.ObviNor.ToString());
                    Process.Start(runlrpath, startPara);

                    // True is returned once Process.Start returns; nothing is added to
                    // DicOtherAppOpenInfo here.
                    result = true;
                }
            }
            catch (Exception e)
            {
                // As in RunServiceCenterForm, the caller gets the whole exception text, and the
                // log entry uses the same menu-operation message.
                errorMsg = e.ToString();
                ErrorLog.AddErrorLog(e, "菜单操作异常");
            }
            return result;
        }
    }
}
