/*
 * Starts or brings forward two helper programs for a logged-in account, and holds a file-lock
 * check and a platform-sign lookup. Both launch methods first check a file on disk with
 * IsFileLocked, then fetch the account from AsApplication.SwtTaskList and refuse when it is
 * missing or not allowed on this device. RunXiaoHSForm reuses or kills running LRXiaoHS processes,
 * then encrypts a JSON payload with LrPoint and appends it to a text file under the plugin folder.
 * RunSwtArchiveForm URL-encodes and encrypts a similar payload and passes it to BrariRel.exe as an
 * "lr_link" command-line argument. Failures come back as false plus a message in errorMsg.
 */
using System;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace EllaTec.Codes.Common
{
    public partial class AppSendParaUtil
    {
        /// <summary>
        /// 运行小红书客户端
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="frmmain"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunXiaoHSForm(String siteid, string userid, frmMain frmmain, out string errorMsg)
        {
            // Stays false on every early exit; only a reused window or a written command sets it
            // true.
            bool result = false;
            errorMsg = "";
            try
            {
                String strfile = Application.StartupPath + "/Plugin/LR_DownConfig/1_tool_exepath.txt";
                int trytimes = 0;

                // Runs at most twice: a busy but existing file gets one immediate retry with no
                // delay, and any other outcome breaks out or returns.
                while (true)
                {
                    if (IsFileLocked(strfile))
                    {
                        if (trytimes == 0)
                        {
                            if (System.IO.File.Exists(strfile))
                            {
                                // IsFileLocked also reports a missing file as locked, so existence
                                // is checked here to tell the two apart. A missing file fails at
                                // once, while an existing one is tried again.
                                trytimes = 1;
                            }
                            else
                            {
                                errorMsg = "程序文件丢失，请联系客服重新下载！";
                                break;
                            }
                        }
                        else
                        {
                            // The second time the file is still locked, no further retry is made.
                            errorMsg = "配置文件存储忙，请关闭辅助程序重试";
                            break;
                        }

                    }
                    else
                    {
                        // The account is looked up by the site and user pair; a null result means
                        // no login is held for it.
                        ModSwtPoolSyncItem item = AsApplication.SwtTaskList.Get(siteid, userid);

                        if (item == null)
                        {
                            errorMsg = "未登录：" + siteid + "账号未登录，请登录后重试!";
                            break;
                        }
                        else if (!item.SwtLoginResult.IsInCurrentDevice())
                        {
                            errorMsg = "不能在当前机器使用该账号，请联系客服修改允许使用的机器";
                            break;
                        }
                        else
                        {
                            // Every process named LRXiaoHS is examined. One opened for this same
                            // account is reused, and any other is killed.
                            Process[] processes = Process.GetProcesses();

                            foreach (Process pro in processes)
                            {
                                if (pro.ProcessName == EnumOtherAppName.LRXiaoHS.ToString())
                                {
                                    
                                     // The recorded owner is stored as SiteId concatenated with
                                     // UserID. For example, site "a1" with user "b2" must match
                                     // "a1b2" exactly.
                                     if


                                        (AsApplication.DicOtherAppOpenInfo.ContainsKey(EnumOtherAppName.LRXiaoHS.ToString())
                                            &&
                                        AsApplication.DicOtherAppOpenInfo[EnumOtherAppName.LRXiaoHS.ToString()]
                                        .Equals(item.SiteId + item.UserID))
                                    {
                                        IntPtr ptrfilemng = pro.MainWindowHandle;
                                        // MainWindowHandle is zero when the process has no main
                                        // window. Such a matching process is neither shown nor
                                        // killed, and the loop goes on to write a new command.
                                        if (ptrfilemng.ToInt64() > 0)
                                        {
                                            frmmain.ShowOtherAppWindow(ptrfilemng, true);
                                            result = true;
                                            return result;
                                        }
                                    }
                                    else
                                    {
                                        // Kill throws if the process cannot be ended. The outer
                                        // catch then reports the exception message.
                                        pro.Kill();
                                    }
                                }
                            }

                            // The caller's own main window handle goes into PlatID as its decimal
                            // string form.
                            Process process = Process.GetCurrentProcess();
                            JObject JoEncrypt = new JObject();
                            JoEncrypt.Add("PlatID", process.MainWindowHandle.ToString());
                            JoEncrypt.Add("SiteId", siteid);
                            JoEncrypt.Add("TID", item.SiteId);
                            JoEncrypt.Add("UID", item.UserID);
                            // LoginKey joins the application login name and the login type with an
                            // underscore. For example, name "X" and type 2 give "X_2".
                            JoEncrypt.Add("LoginKey", AppOpenConstant.ApplicationLoginName + "_" + item.LoginType);
                            JoEncrypt.Add("KindString0", string.Join(",", item.SwtLoginResult.ColorKind0));
                            JoEncrypt.Add("KindString1", string.Join(",", item.SwtLoginResult.ColorKind1));
                            JArray jaKinds = new JArray();
                            try
                            {
                                if (item.SwtLoginResult.ColorKind0 != null && item.SwtLoginResult.ColorKind0.Count() > 0)
                                {
                                    // Each ColorKind0 entry is paired with the ColorKind1 entry at
                                    // the same index. Pairs whose ColorKind1 value is blank are
                                    // dropped. For example, ["1","2"] with ["a",""] yields one
                                    // KindViews entry, CC2ID "1" with CC1IDS "a".
                                    foreach (string obj in item.SwtLoginResult.ColorKind0)
                                    {
                                        //获取右侧颜色id
                                        int ccidx = item.SwtLoginResult.ColorKind0.IndexOf(obj.ToString());
                                        string ccid;
                                        bool hasother = (ccidx > -1);
                                        if (hasother)
                                        {
                                            ccid = item.SwtLoginResult.ColorKind1[ccidx];
                                        }
                                        else
                                        {
                                            ccid = "";
                                        }
                                        bool popccid = !string.IsNullOrWhiteSpace(ccid);
                                        JObject JoKind = new JObject();
                                        JoKind.Add("CC2ID", obj);
                                        JoKind.Add("CC1IDS", ccid);
                                        JoKind.Add("Category", SwtVisitorTypeColorUtil.GetVisitorTypeNameByIndex(BelnoRix.ToInt(obj)));

                                        if (popccid)
                                        {
                                            jaKinds.Add(JoKind);
                                        }
                                    }
                                }
                                // Added only after the loop finishes. If anything in the loop
                                // throws, for example an index past the end of ColorKind1, the
                                // catch logs it and the payload is sent without a KindViews key.
                                JoEncrypt.Add("KindViews", jaKinds);
                            }
                            catch (Exception er)
                            {
                                ErrorLog.AddErrorLog(er, "分配聊天框开启");
                            }

                            // job stands nowhere: JoEncrypt.Add("DevShopId", item.SwtLoginResult.DevShopId);
                            // HasTimeOut is sent as 1 or 0 instead of a boolean.
                            // ModSwtPoolSyncItem.HasTimeOut stands nowhere: JoEncrypt.Add("HasTimeOut", item.HasTimeOut() ? 1 : 0);
                            // When the account has no XiaoHS permission entry, an empty object is
                            // sent so the helper always finds the FuncAuthItem key.
                            ModSwtFunctionAuthItem authitem = item.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.XiaoHS);
                            if (authitem == null)
                            {
                                JoEncrypt.Add("FuncAuthItem", new JObject());
                            }
                            else
                            {
                                JoEncrypt.Add("FuncAuthItem", JObject.FromObject(authitem));
                            }
                            // IsFuncInTime carries the IsAuth result separately from the
                            // FuncAuthItem object above.
                            JoEncrypt.Add("IsFuncInTime", item.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.XiaoHS));
                            JoEncrypt.Add("AppPath", Application.StartupPath);

                            // The JSON is serialized on one line before encryption. The app name
                            // and CurrentSystemKey are passed to LrPoint.EnString.
                            string eninfo = LrPoint.EnString(JoEncrypt.ToString(Formatting.None), EnumOtherAppName.LRXiaoHS.ToString(), EnumLrPointKey.CurrentSystemKey);
                            // The command is the login name, a carriage return, then the
                            // ciphertext.
                            string command = AppOpenConstant.ApplicationLoginName + "\r" + eninfo;

                            // AppendAllText adds to the end of the file and does not replace it,
                            // so commands that are never consumed accumulate.
                            System.IO.File.AppendAllText(strfile, command);

                            result = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception er)
            {
                // Any exception, including one from IsFileLocked that is not an IOException, ends
                // here with result false.
                errorMsg = er.Message;
                ErrorLog.AddErrorLog(er, "打开小红书聊天界面异常");
            }
            return result;
        }
        /// <summary>
        /// 调Archive
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="frmmain"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunSwtArchiveForm(String siteid, string userid, frmMain frmmain, out string errorMsg)
        {
            bool result = false;
            errorMsg = "";
            try
            {
                // BrariRel.exe is started directly (no tool launcher reads 4_tool_exepath.txt); the check below is on it.
                String strfile = Application.StartupPath + "/BrariRel.exe";

                // A missing file counts as locked. An existing but locked file is checked once
                // more at once. Either way, a file still failing gets the file-lost message.
                bool filelocked = IsFileLocked(strfile);
                if (filelocked && System.IO.File.Exists(strfile))
                {
                    filelocked = IsFileLocked(strfile);
                }

                if (filelocked)
                {
                    errorMsg = "程序文件丢失，请联系客服重新下载！";
                }
                else
                {
                    // The same account and device checks as in RunXiaoHSForm apply before any
                    // launch.
                    ModSwtPoolSyncItem item = AsApplication.SwtTaskList.Get(siteid, userid);

                    if (item == null)
                    {
                        errorMsg = "未登录：" + siteid + "账号未登录，请登录后重试!";
                    }
                    else if (!item.SwtLoginResult.IsInCurrentDevice())
                    {
                        errorMsg = "不能在当前机器使用该账号，请联系客服修改允许使用的机器";
                    }
                    else if (FindServiceWindow(frmmain, item, EnumOtherAppName.BrariRel.ToString()))
                    {
                        result = true;
                    }
                    else
                    {
                        JObject JoEncrypt = new JObject();
                        JoEncrypt.Add("PlatID", Process.GetCurrentProcess().MainWindowHandle.ToString());
                        JoEncrypt.Add("SiteId", siteid);
                        JoEncrypt.Add("TID", item.SiteId);
                        JoEncrypt.Add("UID", item.UserID);
                        JoEncrypt.Add("LoginKey", AppOpenConstant.ApplicationLoginName + "_" + item.LoginType);
                        JoEncrypt.Add("KindString0", string.Join(",", item.SwtLoginResult.ColorKind0));
                        JoEncrypt.Add("KindString1", string.Join(",", item.SwtLoginResult.ColorKind1));
                        // The keys BrariRel's Main reads; Visitors (visitor types paired with SendAppid) is not held here.
                        JoEncrypt.Add("SendAppid", JoEncrypt["PlatID"]);
                        JoEncrypt.Add("Siteid", siteid);
                        JoEncrypt.Add("Userid", item.UserID);
                        JoEncrypt.Add("SN", item.SN);
                        JoEncrypt.Add("Host", item.Host);
                        JoEncrypt.Add("Visitors", "");

                        // BrariRel decodes "lr_link <arg>" with its own LrPoint (link key, its IV), then URL-decodes.
                        string eninfo = global::BrariRel.Codes.Common.LrPoint.EnString(System.Web.HttpUtility.UrlEncode(JoEncrypt.ToString(Formatting.None)), "<LINK_KEY>");
                        string command = "lr_link " + eninfo;

                        // The exe path is the first argument and the command string is the second.
                        // Result becomes true once Process.Start returns, without checking whether
                        // the program keeps running.
                        Process.Start(strfile, command);

                        result = true;
                    }
                }
            }
            catch (Exception er)
            {
                errorMsg = er.Message;
                ErrorLog.AddErrorLog(er, "打开分配聊天框异常");
            }
            return result;
        }

        /// <summary>
        /// Whether the program file cannot be opened for reading while others may read it (another process is writing it,
        /// e.g. an update); a file that does not exist counts as locked too (RunSwtArchiveForm).
        /// </summary>
        private static bool IsFileLocked(string path)
        {
            // A missing path is treated as locked, so callers that need to tell the two apart must
            // call File.Exists themselves.
            if (!System.IO.File.Exists(path))
            {
                return true;
            }
            try
            {
                // Opening for read while allowing others only to read fails with IOException when
                // another handle holds write access or denies read sharing. Exceptions of other
                // types are not caught and reach the caller.
                using (System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    return false;
                }
            }
            catch (System.IO.IOException)
            {
                return true;
            }
        }

        /// <summary>
        /// Maps a helper program to the sign string sent for it. Seven values have their own
        /// strings, and every other value, including the ones listed just above default, gets the
        /// shared base string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String GetPlatformSign(EnumOtherAppName otherappname)
        {
            String result = "";
            switch (otherappname)
            {
                case EnumOtherAppName.BaiDuNMAM:
                    result = "JY_NJYP_BDJY" ;
                    break;

                case EnumOtherAppName.LeaveMsg:
                    result = "JY_NJYP_MSGJY" ;
                    break;

                case EnumOtherAppName.ALiOcpcTT:
                    result = "JY_NJYP_ALIJY";
                    break;
                case EnumOtherAppName.TouTiaoTT:
                    result = "JY_NJYP_TTJY";
                    break;
                case EnumOtherAppName.PeldetraRevisit:
                    result = "JY_NJYP_XSTJY";
                    break;

                case EnumOtherAppName.SouGouTT:
                    result = "JY_NJYP_SGKJY";
                    break;

                case EnumOtherAppName.TencentTT:
                    result = "JY_NJYP_TENCENTJY" ;
                    break;

                case EnumOtherAppName.LRKYJConfig:
                case EnumOtherAppName.LRBizWeChat:
                case EnumOtherAppName.SolmeRel:
                case EnumOtherAppName.BrariRel:
                case EnumOtherAppName.LRDouYinClient:
                case EnumOtherAppName.HistoryRecord:
                default:
                    result = "JY_NJYP";
                    break;
            }
            return result;
        }
    }
}
