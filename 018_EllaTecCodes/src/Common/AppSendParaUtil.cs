// ImportFromDLL (SendMessage/FindWindow/SetForegroundWindow and COPYDATASTRUCT) stands in part 004 (CymeRia, referenced).
using ImportFromDLL = CymeRia.Code.ImportFromDLL;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class AppSendParaUtil
    {
        /// <summary>
        /// Passes parameters from this client to other desktop programs. SendToLRAppPara wraps an
        /// action and its text in a JSON envelope that also names this process's main window and
        /// id. It encrypts the envelope with the current system key and delivers it synchronously
        /// to another window by handle, logging failures instead of throwing them.
        /// RunSwtSettingForm checks that the SyvoNo program exists, that the site and user seat is
        /// registered with a successful login, and that the page type is accepted. If
        /// FindServiceWindow finds an existing window, that window is reused. Otherwise it gathers
        /// the seat, login and account values into one JSON object and launches SyvoNo with that
        /// object encrypted on the command line.
        /// </summary>
        private static string paraText;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SendToLRAppPara(string RecvWindowID, string action, string text)
        {
            try
            {
                // RecvWindowID is the receiving window's handle as decimal text. A non-numeric
                // value throws and is logged below, while a null string converts to 0 and gives a
                // zero handle.
                IntPtr intPtr = new IntPtr(Convert.ToInt32(RecvWindowID));
                // This window's handle is sent both as the message's wParam and, as text, under
                // CurrentSystemKey, so the receiver can identify the sender. It is zero if this
                // process has no main window.
                IntPtr mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
                JObject jObject2 = new JObject();
                jObject2.Add("action", action);
                jObject2.Add("text", text);
                // The caller's action and text nest under content, next to the sender's identity
                // fields, e.g. {"CurrentSystemKeyOri":…, "content":{"action":a,"text":t},
                // "CurrentSystemKey":"1234", "CurrentProcessId":…}.
                JObject jObject = new JObject();
                jObject.Add("CurrentSystemKeyOri", SystemPara.CurrentSystemKey);
                jObject.Add("content", jObject2);
                jObject.Add("CurrentSystemKey", mainWindowHandle.ToString());
                jObject.Add("CurrentProcessId", Process.GetCurrentProcess().Id);
                string text2 = StringUtil.ReplaceSpecialChar(jObject.ToString(Formatting.None, new JsonConverter[0]));
                var copydatastruct = default(ImportFromDLL.COPYDATASTRUCT);
                copydatastruct.cbData = Encoding.Default.GetBytes(text2).Length;
                // The payload is encrypted with SystemPara.CurrentSystemKey as key text, so the
                // receiving program has to hold the same key to read it.
                copydatastruct.lpData = LrPoint.EnString(text2, SystemPara.CurrentSystemKey, EnumLrPointKey.CurrentSystemKey);
                // SendMessage does not return until the target window has handled the message, so
                // this call blocks the caller for that time.
                ImportFromDLL.SendMessage(intPtr, 74, mainWindowHandle, ref copydatastruct);
            }
            catch (Exception ex)
            {
                // Any failure ends here, from a bad handle string to encryption or the send
                // itself. The method returns nothing, so callers cannot tell that nothing was
                // delivered.
                ErrorLog.AddErrorLog(ex, "发送同步消息失败");
            }
        }

        /// <summary>
        /// Returns true either when an existing window is found or after SyvoNo is started. On
        /// false, errorMsg holds the reason; on success it is empty. The checks run in order and
        /// stop at the first failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunSwtSettingForm(string siteid, string userid, frmMain frmmain, string pagetype, out string errorMsg)
        {
            bool result = false;
            errorMsg = "";
            try
            {
                // The program is looked up only in the client's own startup folder.
                string text = System.IO.Path.Combine(Application.StartupPath, "SyvoNo.exe");
                int num = 0;
                while (!File.Exists(text))
                {
                    // FileUtil.ReleaseAppFile (a copy of the program packed into the client) stands nowhere: a missing
                    // program is not released, so the first pass already answers that it does not exist.
                    if (num != 0 || true)
                    {
                        errorMsg = "微信配置程序不存在";
                        return false;
                    }
                    num = 1;
                }
                // The seat is looked up by the site and user pair, so both values must match a
                // registered task.
                ModSwtPoolSyncItem swtTaskItem = AsApplication.SwtTaskList.Get(siteid, userid);
                if (swtTaskItem == null)
                {
                    errorMsg = "站点 " + siteid + " 的任务不存在";
                    return false;
                }
                // A seat whose last login did not succeed is refused before any window is searched
                // for or any program is launched.
                if (!swtTaskItem.SwtLoginResult.IsResultOK)
                {
                    errorMsg = "当前站点登录状态无效";
                    return false;
                }
                // The page type is only checked when the site is not a marketing-data login. In
                // that case only "", "swtweblogin", "swtlogin" and "swtstatus" are accepted.
                // (AsApplication.GetRunSwtSettingFormMarketingDataTrsLogin stands nowhere: no seat here is such a login.)
                if (pagetype != "swtweblogin" && pagetype != "" && pagetype != "swtlogin" && pagetype != "swtstatus")
                {
                    errorMsg = "页面类型参数错误";
                    return false;
                }
                EnumOtherAppName enumOtherAppName = EnumOtherAppName.SyvoNo;
                // An already-open SyvoNo window for this seat is reused. In that case no second
                // process is started and none of the parameters below are built.
                if (FindServiceWindow(frmmain, swtTaskItem, enumOtherAppName.ToString()))
                {
                    return true;
                }
                // The helpers this list read its values through (TaskExtension, SiteGroupExtension, LrPoint.Get*,
                // ScanTaskForm) stand nowhere: each value comes from the seat, its login result or the signed-in
                // account; what nothing holds (proxy port, QR code, bound-site message) goes empty.
                JObject jObject = new JObject();
                jObject.Add("siteid", siteid);
                jObject.Add("swtserverhost", SystemPara.SWT_WXVERIFY_SERVER_HOST);
                jObject.Add("k2k_siteid", AsApplication.UserInfo.AccountSiteID);
                jObject.Add("k2k_userid", AsApplication.UserInfo.AccountUserID);
                jObject.Add("k2k_appid", SystemPara.WXVerify_AppID);
                jObject.Add("k2k_svwxverifyisconfignospec", Process.GetCurrentProcess().Handle.ToString());
                jObject.Add("k2k_svwxverifyconfigappurl", Convert.ToString(DateTime.Now));
                jObject.Add("proxyserverhost", swtTaskItem.Host);
                jObject.Add("proxyserverport", "");
                jObject.Add("swtloginresult", swtTaskItem.SwtLoginResult.Result);
                jObject.Add("swtloginresulttitle", swtTaskItem.SwtLoginResult.ResultErrorMsg);
                jObject.Add("swtqlogintime", Convert.ToString(swtTaskItem.ActionInfo.Logintime));
                jObject.Add("swtqexpiredate", Convert.ToString(swtTaskItem.SwtLoginResult.Expire));
                // An empty page type defaults to swtweblogin here, while the pagetype key below
                // keeps it empty. For example, pagetype "" gives k2k_invokesource "swtweblogin"
                // and pagetype "". A null page type never gets this far, because the check above
                // rejects it.
                jObject.Add("k2k_invokesource", string.IsNullOrEmpty(pagetype) ? "swtweblogin" : pagetype);
                jObject.Add("wxencode", 9);
                jObject.Add("k2k_siteidori", swtTaskItem.SiteId);
                jObject.Add("wxuserecode", AsApplication.UserInfo.AccountUserID);
                jObject.Add("wxuseracode", AsApplication.UserInfo.AccountRelationKey);
                jObject.Add("wxissuperuser", AsApplication.UserInfo.IsForcewxbind == 1);
                // Both multi-seat flags come from the same count. With two seats registered, this
                // is the JSON boolean true and ismoresite below is the string "True".
                jObject.Add("multipleuserstatus", AsApplication.SwtTaskList.GetList().Count > 1);
                jObject.Add("siteIsMarketingDataTrsLogin", "0");
                jObject.Add("wxqrbase64", "");
                jObject.Add("swtsiterestart", Convert.ToString(swtTaskItem.WxRestartSwtLoginx));
                jObject.Add("swtsiteverifyconfigappurl", (swtTaskItem.SwtLoginResult.IsResultOK ? 1 : 0));
                jObject.Add("wxuser", AsApplication.UserInfo.AccountUserID);
                jObject.Add("sitelocalini", Application.StartupPath);
                jObject.Add("swtsiteissuccess", swtTaskItem.SwtLoginResult.IsResultOK ? "1" : "0");
                jObject.Add("swtkey", swtTaskItem.SwtLoginResult.Result);
                jObject.Add("mainformvisible", frmmain.Visible);
                jObject.Add("bkpcsitemsg", "");
                // The keys SyvoNo's Program.LRParaInit reads (siteid above); values EllaTec does not hold go empty/0.
                jObject.Add("userid", userid);
                jObject.Add("isadmin", swtTaskItem.IsAdmin ? "1" : "0");
                jObject.Add("lrdata", SystemPara.LocalDataPath);
                jObject.Add("host", swtTaskItem.Host);
                jObject.Add("webShowHost", swtTaskItem.WebShowHost);
                jObject.Add("lrstartpath", Application.StartupPath);
                jObject.Add("sn", swtTaskItem.SN);
                jObject.Add("lng", "");
                jObject.Add("sitepv", "0");
                jObject.Add("cdn", swtTaskItem.SwtLoginResult.IsCdnHttp ? "1" : "0");
                jObject.Add("isyiaitaouser", "0");
                jObject.Add("operatorpurview", swtTaskItem.SwtLoginResult.Purview.ToString());
                jObject.Add("sendappid", Process.GetCurrentProcess().MainWindowHandle.ToString());
                jObject.Add("wxverify_appid", SystemPara.WXVerify_AppID);
                jObject.Add("swt_internal_server", "");
                jObject.Add("swt_wxverify_server_host", SystemPara.SWT_WXVERIFY_SERVER_HOST);
                jObject.Add("accountsn", "");
                jObject.Add("accountuserid", "");
                jObject.Add("isforcewxbind", "0");
                jObject.Add("kfverison", "");
                jObject.Add("ismoresite", (AsApplication.SwtTaskList.GetList().Count > 1).ToString());
                jObject.Add("pagetype", pagetype ?? "");
                jObject.Add("swt_archives_server_host", SystemPara.SWT_ARCHIVES_SERVER_HOST);
                jObject.Add("swt_securityprotection_host", SystemPara.SWT_SecurityProtection_HOST);
                jObject.Add("userpurview", swtTaskItem.SwtLoginResult.Purview.ToString());
                jObject.Add("userpurviewnew", swtTaskItem.SwtLoginResult.PurviewNewStr ?? "");
                // Debug.WriteLine is only compiled into builds with DEBUG defined, so release
                // builds do not write out the plain JSON.
                Debug.WriteLine("SwtSettingPara:" + jObject.ToString(Formatting.None, new JsonConverter[0]));
                string text2 = StringUtil.ReplaceSpecialChar(jObject.ToString(Formatting.None, new JsonConverter[0]));
                // The JSON is URL-encoded, then encrypted with the SyvoNo app name as key text
                // (SyvoNo decodes with 006's LRPoint, NewSwtKey = this CurrentSystemKey), and sent
                // as the second of the two arguments "lr <enc>" that SyvoNo's Main reads.
                string text3 = "lr " + LrPoint.EnString(System.Web.HttpUtility.UrlEncode(text2), enumOtherAppName.ToString(), EnumLrPointKey.CurrentSystemKey);
                // Process.Start returns once the process is launched, not when SyvoNo finishes, so
                // true means only that the launch was made.
                Process.Start(text, text3);
                result = true;
            }
            catch (Exception ex)
            {
                // result stays false here, because it is only set after a successful start. The
                // exception message becomes errorMsg and the full exception goes to the error log.
                errorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "打开微信配置窗口出错");
            }
            return result;
        }
    }
}
