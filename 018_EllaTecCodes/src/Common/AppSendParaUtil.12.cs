/*
 * Launches a companion helper executable named after EnumOtherAppName.ObdaRa and builds the
 * parameters handed to it. The static constructor sets a local cache folder, and killWEProcess
 * uses that folder to restore the executable into the startup directory when it is missing.
 * RunQQKFSystemForm checks that the site and user have a logged-in session and returns early if
 * FindServiceWindow reports the tool already open. Otherwise it serializes session, color-label
 * and permission data to JSON, URL-encodes and encrypts it, and starts the executable with it.
 * GetAppParam builds a similar JObject with different key names for callers that pass the
 * parameters themselves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class AppSendParaUtil
    {
        /// <summary>
        /// 客服工具的本地缓存目录
        /// </summary>
        /// <summary>The cache folder from which killWEProcess copies the client (set in the static constructor).</summary>
        private static string Ha3jcubURC;

        /// <summary>
        /// Sets the cache path once, before any static member runs, so killWEProcess always has a
        /// folder to look in.
        /// </summary>
        static AppSendParaUtil()
        {
            Ha3jcubURC = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\qqlinks";
        }

        /// <summary>
        /// 启动QQ客服工具
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool RunQQKFSystemForm(string siteid, string userid, frmMain frmmain, out string errorMsg)
        {
            // Result stays false on every early return; only a successful launch or an already
            // open window sets it to true.
            bool bFlag = false;
            errorMsg = "";

            try
            {
                string WEClientFilePath = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, EllaTec.Codes.Model.Enum.EnumOtherAppName.ObdaRa + ".exe");
                int i = 0;
                // Makes at most one restore attempt: on the first pass i is 0, so killWEProcess
                // runs; if the file is still absent on the second pass, i is 1 and the method
                // fails.
                while (!File.Exists(WEClientFilePath))
                {
                    if (i != 0 || !killWEProcess(WEClientFilePath))
                    {
                        errorMsg = "关闭微信客服依赖工具失败";
                        return bFlag;
                    }
                    i = 1;
                }

                // The session must exist and report a successful login before anything is
                // launched.
                var loginInfo = AsApplication.SwtTaskList.Get(siteid, userid);
                if (loginInfo == null)
                {
                    errorMsg = "未在请求平台中找到站点" + siteid + "对应的账号！";
                    return bFlag;
                }
                if (loginInfo.SwtLoginResult.IsResultOK == false)
                {
                    errorMsg = "账户未登录，请在「客服主程序」登录后再打开此工具";
                    return bFlag;
                }

                // An already open window counts as success, so no second instance is started.
                bool isOpen = FindServiceWindow(frmmain, loginInfo, EnumOtherAppName.ObdaRa.ToString());
                //已经打开
                if (isOpen == true)
                {
                    bFlag = true;
                    return bFlag;
                }

                //色彩库标记
                #region 读取色彩库标记 Purview
                List<CustomerColorType> liStColor = new List<CustomerColorType>();
                try
                {
                    if (loginInfo.SwtLoginResult.ColorKind0 != null)
                    {
                        // One entry is added for every ColorKind0 item, including blank or
                        // negative ones, which stay default, so positions in the list keep
                        // matching positions in ColorKind0.
                        for (int k = 0; k < loginInfo.SwtLoginResult.ColorKind0.Count; k++)
                        {
                            CustomerColorType stCol0 = new CustomerColorType();
                            bool bfound = string.IsNullOrEmpty(loginInfo.SwtLoginResult.ColorKind0[k]);
                            if (bfound == false)
                            {
                                int colIndex = CheckDataUtil.Check_Int(loginInfo.SwtLoginResult.ColorKind0[k]);
                                if (colIndex > -1)
                                {
                                    // Reads ColorKind1 at the same index k; if ColorKind1 is
                                    // shorter, the exception is logged below and the list keeps
                                    // only the entries built so far.
                                    stCol0.colorName = HttpUtility.UrlDecode(loginInfo.SwtLoginResult.ColorKind1[k]);
                                    if (string.IsNullOrEmpty(stCol0.colorName))
                                    {
                                        stCol0.colorName = SwtVisitorTypeColorUtil.GetVisitorTypeNameByIndex(colIndex);
                                    }
                                    stCol0.colorIndex = loginInfo.SwtLoginResult.ColorKind0[k];
                                }
                            }

                            liStColor.Add(stCol0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A color-parsing failure is only logged, and the launch still goes ahead with
                    // a partial or empty list.
                    ErrorLog.AddErrorLog(ex, "RunQQKFSystemForm");
                }
                #endregion


                #region 获取色彩库相关
                JObject jo = new JObject();
                // VersionNo carries this process's main window handle as a decimal string, not a
                // version number.
                // The keys are named as ObdaRa's Main reads them (SendAppid, SiteID, UserID, SN, IsAdmin, MainServerHost, ArchivesHost, AuthInfo).
                jo.Add("SendAppid", Process.GetCurrentProcess().MainWindowHandle.ToString());

                jo.Add("SiteID", loginInfo.SiteId);
                jo.Add("UserID", loginInfo.UserID);
                jo.Add("SN", loginInfo.SN);
                jo.Add("IsAdmin", loginInfo.IsAdmin ? 1 : 0);
                // The color list goes in as a JSON string nested inside the outer JSON, not as an
                // array.
                jo.Add("SequenceNoRemark", JsonConvert.SerializeObject(liStColor));
                jo.Add("ArchivesHost", SystemPara.SWT_ARCHIVES_SERVER_HOST);
                jo.Add("MainServerHost", loginInfo.Host);
                jo.Add("SwtSecurityProtectionHost", SystemPara.SWT_SecurityProtection_HOST);

                //账号的权限
                var qqkfAuth = loginInfo.SwtFunctionAuthList.Get(Model.Enum.EnumSwtFunctionAuth.QQKF) as ModSwtFunctionAuthItem;
                // AuthInfo is also a serialized string: "{}" when the account has no QQKF entry,
                // otherwise IsAuth (true only when Isopen is 1) and AuthMaxTime formatted as
                // yyyy-MM-dd HH:mm:ss.
                jo.Add("AuthInfo", qqkfAuth == null ? "{}" : new JObject { { "IsAuth", qqkfAuth.Isopen == 1 }, { "AuthMaxTime", qqkfAuth.AuthMaxTime.ToString("yyyy-MM-dd HH:mm:ss") } }.ToString(Newtonsoft.Json.Formatting.None));
                string strpara = jo.ToString(Newtonsoft.Json.Formatting.None);
                Console.WriteLine("微信客服工具启动参数已生成，长度：" + strpara.Length);

                //加密传参
                string encStr = HttpUtility.UrlEncode(strpara);
                // The JSON is URL-encoded first, so the encryption step receives only ASCII text.
                // It is then encrypted with the application name and the current system key.
                string ssw = LrPoint.EnString(encStr, EnumOtherAppName.ObdaRa.ToString(), EnumLrPointKey.CurrentSystemKey);
                // ObdaRa reads two arguments: "Auth" and the encrypted parameters.
                string finalEncodeStr = $"Auth {ssw}";
                // The helper is started with two space-separated arguments, the literal Auth and
                // the encrypted string; the method does not wait for it to exit.
                Process.Start(WEClientFilePath, finalEncodeStr);
                #endregion

                bFlag = true;
            }
            catch (Exception ex)
            {

                // Any exception in path building, lookup, encryption or Process.Start ends up
                // here, and its message becomes the error text.
                errorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "RunQQKFSystemForm");
            }
            return bFlag;
        }


        /// <summary>
        /// 从本地缓存目录复制客户端程序到运行目录
        /// </summary>
        private static bool killWEProcess(object _strMiniFilePath)
        {
            bool rs = false;
            try
            {
                // Returns false without copying when the cache folder does not exist.
                if (!Directory.Exists(Ha3jcubURC))
                {
                    Console.WriteLine("缓存目录不存在：" + Ha3jcubURC);
                    return false;
                }

                string strFileExe = (string)_strMiniFilePath;
                int pos = strFileExe.LastIndexOf("\\");
                // Substring keeps the leading backslash, so strname is the file name prefixed with
                // a separator. A path with no backslash gives pos -1 and throws, which the catch
                // turns into false.
                string strname = strFileExe.Substring(pos);
                FileInfo fileinfo = new FileInfo(Ha3jcubURC + "\\" + strname);
                bool hasfile_fe = fileinfo.Exists == true;
                if (hasfile_fe == false)
                {
                    Console.WriteLine("缓存文件不存在：" + Ha3jcubURC + "\\" + strname);
                    return false;
                }

                // CopyTo does not overwrite, and the caller only reaches this point when the
                // target does not exist.
                fileinfo.CopyTo(strFileExe);

                rs = true;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "killWEProcess");
                rs = false;
            }
            return rs;
        }

        /// <summary>
        /// 获取启动应用程序额外携带的参数
        /// </summary>
        public static object GetAppParam(string appName)
        {
            // The empty object is the result for an unknown application, a missing session or any
            // exception.
            JObject jo = new JObject();

            try
            {
                var loginInfo = AsApplication.SwtTaskList.Get(AsApplication.UserInfo.AccountSiteID, AsApplication.UserInfo.AccountUserID);

                // Only ObdaRa gets parameters, and only when the current account's session is
                // found.
                if (loginInfo != null && appName == EnumOtherAppName.ObdaRa.ToString())
                {
                    JObject joParam = new JObject();
                    // The keys differ from RunQQKFSystemForm: Token holds SN, SequenceNoRemark is
                    // always empty, and FunctionAuthInfo is a nested object from GetJson rather
                    // than a string.
                    joParam.Add("VersionNo", Process.GetCurrentProcess().MainWindowHandle.ToString());
                    joParam.Add("SiteId", loginInfo.SiteId);
                    joParam.Add("UserId", loginInfo.UserID);
                    joParam.Add("Token", loginInfo.SN);
                    joParam.Add("IsAdmin", loginInfo.IsAdmin ? 1 : 0);
                    joParam.Add("SequenceNoRemark", "");
                    joParam.Add("SwtArchivesServerHost", SystemPara.SWT_ARCHIVES_SERVER_HOST);
                    joParam.Add("SwtSecurityProtectionHost", SystemPara.SWT_SecurityProtection_HOST);

                    //账号的权限
                    joParam.Add("FunctionAuthInfo", loginInfo.SwtFunctionAuthList.Get(Model.Enum.EnumSwtFunctionAuth.QQKF) == null ? new JObject() : loginInfo.SwtFunctionAuthList.Get(Model.Enum.EnumSwtFunctionAuth.QQKF).GetJson());
                    jo = joParam;
                }
            }
            catch (Exception)
            {

            }
            // Returned as object, but it is always a JObject, either empty or holding the ObdaRa
            // parameters.
            return jo;
        }
    }
}
