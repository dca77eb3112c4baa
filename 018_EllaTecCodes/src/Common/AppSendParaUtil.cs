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
        private static string paraText;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SendToLRAppPara(string RecvWindowID, string action, string text)
        {
            try
            {
                // RecvWindowID must be a decimal window handle that fits in Int32. Any other value
                // throws, and the catch below only logs it.
                IntPtr intPtr = new IntPtr(Convert.ToInt32(RecvWindowID));
                // This is zero when the process has no visible main window. The message still goes
                // out with a zero sender handle.
                IntPtr mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
                JObject jObject2 = new JObject();
                jObject2.Add("action", action);
                jObject2.Add("text", text);
                JObject jObject = new JObject();
                // The window with the handle in RecvWindowID gets both the system key and this
                // process's main window handle and process id.
                jObject.Add("CurrentSystemKeyOri", SystemPara.CurrentSystemKey);
                jObject.Add("content", jObject2);
                jObject.Add("CurrentSystemKey", mainWindowHandle.ToString());
                jObject.Add("CurrentProcessId", Process.GetCurrentProcess().Id);
                string text2 = StringUtil.ReplaceSpecialChar(jObject.ToString(Formatting.None, new JsonConverter[0]));
                var copydatastruct = default(ImportFromDLL.COPYDATASTRUCT);
                // cbData is the byte length of the plain JSON in the default ANSI code page, taken
                // before encryption. Whatever lpData points to after EnString is not what gets
                // measured here.
                copydatastruct.cbData = Encoding.Default.GetBytes(text2).Length;
                copydatastruct.lpData = LrPoint.EnString(text2, SystemPara.CurrentSystemKey, EnumLrPointKey.CurrentSystemKey);
                // 74 is WM_COPYDATA. SendMessage blocks until the receiving window has handled it,
                // so the data handed over only has to stay valid for the length of this call.
                ImportFromDLL.SendMessage(intPtr, 74, mainWindowHandle, ref copydatastruct);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "发送同步消息失败");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunSwtSettingForm(string siteid, string userid, frmMain frmmain, string pagetype, out string errorMsg)
        {
            bool result = false;
            errorMsg = "";
            try
            {
                string text = Application.StartupPath + "\\SyvoNo.exe";
                int num = 0;
                // The loop runs at most twice. If the exe is missing, one release is tried. If the
                // file is still missing after that, or the release fails, the method returns
                // false.
                while (!File.Exists(text))
                {
                    if (num != 0 || !FileUtil.ReleaseAppFile(text))
                    {
                        errorMsg = "微信配置程序不存在";
                        return false;
                    }
                    num = 1;
                }
                ModSwtPoolSyncItem swtTaskItem = AsApplication.SwtTaskList.GetSwtTaskItem(siteid, userid);
                if (swtTaskItem == null)
                {
                    errorMsg = "站点 " + siteid + " 的任务不存在";
                    return false;
                }
                if (!TaskExtension.IsSwtLoginResultValid(swtTaskItem.SwtLoginResult))
                {
                    errorMsg = "当前站点登录状态无效";
                    return false;
                }
                // The page type is only checked when the site is not a marketing-data login. In
                // that case only "", "swtweblogin", "swtlogin" and "swtstatus" are accepted.
                if (!AsApplication.GetRunSwtSettingFormMarketingDataTrsLogin(swtTaskItem) && pagetype != "swtweblogin" && pagetype != "" && pagetype != "swtlogin" && pagetype != "swtstatus")
                {
                    errorMsg = "页面类型参数错误";
                    return false;
                }
                EnumOtherAppName enumOtherAppName = EnumOtherAppName.SyvoNo;
                // If the settings program is already running for this task, it is brought forward
                // and true is returned. No new process is started and no parameters are sent.
                if (SendMessageToTargetApp.ActivateExistApp(frmmain, swtTaskItem, enumOtherAppName.ToString()))
                {
                    return true;
                }
                JObject jObject = new JObject();
                jObject.Add("siteid", siteid);
                jObject.Add("swtserverhost", SystemPara.SWT_WXVERIFY_SERVER_HOST);
                jObject.Add("k2k_siteid", LrPoint.GetSiteid());
                jObject.Add("k2k_userid", LrPoint.GetUserid());
                jObject.Add("k2k_appid", SystemPara.WXVerify_AppID);
                jObject.Add("k2k_svwxverifyisconfignospec", Process.GetCurrentProcess().Handle.ToString());
                jObject.Add("k2k_svwxverifyconfigappurl", Convert.ToString(DateTime.Now));
                jObject.Add("proxyserverhost", SiteGroupExtension.GetSwtLoginxctorHost(swtTaskItem));
                jObject.Add("proxyserverport", SiteGroupExtension.GetSwtLoginxctorPort(swtTaskItem));
                jObject.Add("swtloginresult", TaskExtension.GetSwtLoginResult(swtTaskItem.SwtLoginResult));
                jObject.Add("swtloginresulttitle", TaskExtension.GetSwtLoginResultTitle(swtTaskItem.SwtLoginResult));
                jObject.Add("swtqlogintime", Convert.ToString(SiteGroupExtension.GetSwtLastLoginTime(swtTaskItem)));
                jObject.Add("swtqexpiredate", Convert.ToString(SiteGroupExtension.GetSwtExpireDate(swtTaskItem)));
                // An empty or null page type is sent as "swtweblogin".
                jObject.Add("k2k_invokesource", StringUtil.OutIsNullOrEmpty(pagetype) ? "swtweblogin" : pagetype);
                jObject.Add("wxencode", 9);
                jObject.Add("k2k_siteidori", SiteGroupExtension.GetOriSiteid(swtTaskItem));
                jObject.Add("wxuserecode", TaskExtension.WXuserEncode(AsApplication.UserInfo));
                jObject.Add("wxuseracode", TaskExtension.WXUserACcode(AsApplication.UserInfo));
                jObject.Add("wxissuperuser", TaskExtension.IsWxSuperUser(AsApplication.UserInfo));
                // This is true only when more than one task is in the shared task list.
                jObject.Add("multipleuserstatus", AsApplication.SwtTaskList.GetList().Count > 1);
                jObject.Add("siteIsMarketingDataTrsLogin", Convert.ToInt32(AsApplication.GetRunSwtSettingFormMarketingDataTrsLogin(swtTaskItem)).ToString());
                // A zero QR code value is sent as an empty string, not as "0".
                jObject.Add("wxqrbase64", (TaskExtension.GetWxQrCode(swtTaskItem.SwtLoginResult) == 0L) ? "" : TaskExtension.GetWxQrCode(swtTaskItem.SwtLoginResult).ToString());
                jObject.Add("swtsiterestart", Convert.ToString(swtTaskItem.WxRestartSwtLoginx));
                jObject.Add("swtsiteverifyconfigappurl", (TaskExtension.IsAllowLogin(swtTaskItem.SwtLoginResult) ? 1 : 0));
                jObject.Add("wxuser", LrPoint.GetUserName());
                jObject.Add("sitelocalini", Application.StartupPath);
                jObject.Add("swtsiteissuccess", TaskExtension.IsSwtLoginSuccess(swtTaskItem.SwtLoginResult) ? "1" : "0");
                jObject.Add("swtkey", TaskExtension.GetSwtLoginResult(swtTaskItem.SwtLoginResult).ToString());
                jObject.Add("mainformvisible", frmmain.Visible);
                jObject.Add("bkpcsitemsg", ScanTaskForm.BindSiteitemMsg(LrPoint.GetBkpcSiteid(), SiteGroupExtension.GetSwtLoginxctorHost(swtTaskItem)));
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
                Debug.WriteLine("SwtSettingPara:" + jObject.ToString(Formatting.None, new JsonConverter[0]));
                string text2 = StringUtil.ReplaceSpecialChar(jObject.ToString(Formatting.None, new JsonConverter[0]));
                // The JSON is URL-encoded, then encrypted with the SyvoNo app name as key text
                // (SyvoNo decodes with 006's LRPoint, NewSwtKey = this CurrentSystemKey), and sent
                // as the second of the two arguments "lr <enc>" that SyvoNo's Main reads.
                string text3 = "lr " + LrPoint.EnString(System.Web.HttpUtility.UrlEncode(text2), enumOtherAppName.ToString(), EnumLrPointKey.CurrentSystemKey);
                // A true result only means Process.Start returned without throwing. It does not
                // mean the settings window came up.
                Process.Start(text, text3);
                result = true;
            }
            catch (Exception ex)
            {
                // The exception message is what reaches the caller. The log entry records the full
                // exception.
                errorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "打开微信配置窗口出错");
            }
            return result;
        }
    }
}
