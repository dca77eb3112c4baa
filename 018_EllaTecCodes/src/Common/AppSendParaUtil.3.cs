/*
 * Launches two companion desktop programs, ZenteTo.exe and ObdaNor.exe, for a logged-in operator,
 * handing each a JSON parameter set built from that operator's pooled session. Both methods here
 * look the operator up in AsApplication.SwtTaskList by site and user id. They stop with an error
 * message when no entry is found or the login result is not OK. Otherwise they either bring a
 * running instance to the front, or build the JSON, pass it through LrPoint.EnString, write it to
 * a .chat file under SystemPara.LocalDataPath and start the program. The bool return reports
 * success, and on failure errorMsg holds the reason and the exception goes to ErrorLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Web;
using System.Runtime.InteropServices;
using Net.HtmlUI;
using EllaTec.Codes;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Dapper;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Common
{
    #region App对话框参数传递


    public partial class AppSendParaUtil
    {

      

        /// <summary> 运行微博管理界面参数初始化
        /// </summary>
        /// <param name="siteid">站点编号</param>
        /// <param name="userid">操作员用户编号</param>
        /// <param name="errorMsg">提示消息</param>
        /// <returns>是/否 成功执行</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool RunWBForm(string siteid, string userid, frmMain frmmain, out string errorMsg)
        {
            // The while(true) loop runs only once because every path ends in a break, so break
            // acts as an early exit to the single return at the end, with result still false on
            // the error paths.
            Boolean result = false;
            errorMsg = "";
            while (true)
            {
                try
                {
                    string filePathName = SystemPara.LocalDataPath + "\\WeiBoManage.chat";
                    // A missing parameter file is created here; ZenteTo.exe reads it below.
                    if (!File.Exists(filePathName))
                    {
                        File.WriteAllText(filePathName, "");
                    }

                    // Null means no pooled session exists for this site and user pair; the lookup
                    // has to come first because every JSON field below is read from this item.
                    EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem modswtitem = AsApplication.SwtTaskList.Get(siteid, userid);
                    if (modswtitem == null)
                    {
                        errorMsg = "没能在站点:" + siteid + " 找到操作员:";
                        break;
                    }
                    if (!modswtitem.SwtLoginResult.IsResultOK)
                    {
                        errorMsg = "请先对当前操作员登录";
                        break;
                    }
                  
                    //第四步：检测微博管理大窗体如果已打开则激活
                    if(FindServiceWindow(frmmain, modswtitem, EnumOtherAppName.ZenteTo.ToString()))
                    {
                        // When FindServiceWindow reports the window as already open, success is
                        // returned without rewriting the parameter file or starting another
                        // process.
                        result = true;
                        break;
                    }

                    // Keys are added with JObject.Add, which throws on a repeated name; such an
                    // exception lands in the catch below and the program is not started.
                    JObject jobj = new JObject();           
                    jobj.Add("chatsoft", modswtitem.SwtSoftware);
                    jobj.Add("datakey", modswtitem.SwtDataKey);
                    jobj.Add("bbsroot", modswtitem.SwtBbsRoot);
                    jobj.Add("version", 11); //微博管理对话框参数格式版本
                    // bbsid carries this process's main window handle as a decimal string; it is
                    // zero when the process has no main window.
                    jobj.Add("bbsid", Process.GetCurrentProcess().MainWindowHandle.ToString());
                    jobj.Add("userid", modswtitem.UserID);
                    jobj.Add("loginresult", modswtitem.SwtLoginResult.IsResultOK ? 1 : 0);
                    // A Guid of zero is replaced by a fixed fallback value, so this field is never
                    // sent as 0.
                    jobj.Add("guid", modswtitem.SwtLoginResult.Guid == 0L ? 65467L : modswtitem.SwtLoginResult.Guid);
                    jobj.Add("cpu", modswtitem.SwtCpu);
                    jobj.Add("lastlogintime", AsApplication.LastLoginTime);
                    JArray jarycolor = new JArray();
                    List<EllaTec.Codes.Model.Mod.ModSwtChatKindItem> ListColorKind = modswtitem.ChatKindList.GetList();
                    // colorlist is a real JSON array with one object per chat kind item, built
                    // with JObject.FromObject; a null or empty list still yields an empty array
                    // rather than a missing key.
                    if (ListColorKind != null && ListColorKind.Count() > 0)
                    {
                        foreach (EllaTec.Codes.Model.Mod.ModSwtChatKindItem mod in ListColorKind)
                        {
                            jarycolor.Add(JObject.FromObject(mod));
                        }
                    }
                    jobj.Add("colorlist", jarycolor);

                    // Options holds whatever SwtPurviewUtil.CheckOperatorPurview returns for this
                    // operator and EnumOperatorPurview.k16.
                    jobj.Add("Options", SwtPurviewUtil.CheckOperatorPurview(modswtitem, EnumOperatorPurview.k16));
                    jobj.Add("isadmin", modswtitem.IsAdmin ? 1 : 0);
                    ModSwtFunctionAuthItem modswtfunauth = modswtitem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.WeiBo);
                    // Without a WeiBo entry in the function auth list, funauth is an empty object
                    // rather than null, while funauthresult below still comes from IsAuth.
                    if (modswtfunauth == null)
                    {
                        jobj.Add("funauth", new JObject());
                    }
                    else
                    {
                        jobj.Add("funauth", modswtfunauth.GetJson());
                    }
                    jobj.Add("funauthresult", modswtitem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.WeiBo));

                    #region 客户端分组相关
                    jobj.Add("ugid", frmmain.GetUserGroupInfoJobj());
                    #endregion

                    // The compact JSON text is passed through LrPoint.EnString with the target
                    // app's name and the current system key, and only that result is stored on
                    // disk.
                    string jsonpara = JsonConvert.SerializeObject(jobj, Newtonsoft.Json.Formatting.None);
                    string filecontent = LrPoint.EnString(jsonpara, EnumOtherAppName.ZenteTo.ToString(), EnumLrPointKey.CurrentSystemKey);

                    // The file is overwritten on each launch, so its content matches the session
                    // looked up in this call.
                    File.WriteAllText(filePathName, filecontent);
                    // ZenteTo.exe takes the parameter file's path as its one argument.
                    Process.Start(System.IO.Path.Combine(Application.StartupPath, "ZenteTo.exe"), "\"" + filePathName + "\"");
                    // Success here only means Process.Start returned; a missing exe or a failure
                    // to start throws and is reported through the catch.
                    result = true;
                }
                catch (Exception ex)
                {
                    // The exception text goes back to the caller and result stays false.
                    errorMsg = ex.Message;
                    ErrorLog.AddErrorLog(ex, "运行微博管理界面参数初始化 运行错误");
                }
                break;
            }

            return result;
        }

        /// <summary> 运行秘语客户端界面参数初始化
        /// </summary>
        /// <param name="siteid">站点编号</param>
        /// <param name="userid">操作员用户编号</param>
        /// <param name="leavingmessagecount">留言数量</param>
        /// <param name="errorMsg">提示消息</param>
        /// <returns>是/否 成功执行</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool RunBDMAForm(string siteid, string userid, int leavingmessagecount, frmMain frmmain, out string errorMsg)
        {
            Boolean result = false;
            errorMsg = "";
            try
            {
                string filePathName = SystemPara.LocalDataPath + "\\BDChat.chat";
                // A missing parameter file is created here; ObdaNor.exe is started with the same text below.
                if (!File.Exists(filePathName))
                {
                    File.WriteAllText(filePathName, "");
                }

                EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem modswtitem = AsApplication.SwtTaskList.Get(siteid, userid);
                if (modswtitem == null)
                {
                    errorMsg = "没能在站点:" + siteid + " 找到操作员:";
                    return false;
                }
                if (!modswtitem.SwtLoginResult.IsResultOK)
                {
                    errorMsg = "请先对当前操作员登录";
                    return false;
                }

                // Every running process is scanned, and only those whose name equals ObdaNor are
                // handled.
                System.Diagnostics.Process[] myProcesses = System.Diagnostics.Process.GetProcesses();

                foreach (System.Diagnostics.Process p in myProcesses)
                {
                    if (p.ProcessName != EnumOtherAppName.ObdaNor.ToString()) continue;

                    // A running ObdaNor counts as open for this operator only when the entry
                    // stored under its name in DicOtherAppOpenInfo equals SwtSoftware followed by
                    // SwtDataKey, e.g. software "a" with key "b" needs the entry "ab"; any other
                    // ObdaNor instance is killed so a fresh one can start with this operator's
                    // parameters.
                    if (AsApplication.DicOtherAppOpenInfo.ContainsKey(EnumOtherAppName.ObdaNor.ToString()) && AsApplication.DicOtherAppOpenInfo[EnumOtherAppName.ObdaNor.ToString()] == (modswtitem.SwtSoftware + modswtitem.SwtDataKey)) //已打开
                    {
                        IntPtr ptr = p.MainWindowHandle;

                        // A zero handle means the matching process has no main window; it is then
                        // neither shown nor killed, the loop goes on, and a new instance is
                        // started below.
                        if (ptr.ToInt64() > 0)
                        {
                            //进行窗体的激活
                            frmmain.ShowOtherAppWindow(ptr, true);

                            return true;//窗体已打开
                        }
                    }
                    else
                    {
                        p.Kill();
                    }
                }

                JObject jobj = new JObject();
                jobj.Add("bbsid", Process.GetCurrentProcess().MainWindowHandle.ToString());
                jobj.Add("chatsoft", modswtitem.SwtSoftware);
                jobj.Add("datakey", modswtitem.SwtDataKey);
                jobj.Add("userid", modswtitem.UserID);
                // Unlike RunWBForm, this payload uses version 5 and also sends the process id.
                jobj.Add("version", 5);
                // JObject keys are case-sensitive, so LoginResult (the login result's ToString
                // text) and loginresult (1 or 0) are separate entries, as are LeavingMessageCount
                // and leavingmessagecount further down.
                jobj.Add("LoginResult", modswtitem.SwtLoginResult.ToString());
                jobj.Add("lastlogintime", AsApplication.LastLoginTime);
                jobj.Add("loginresult", modswtitem.SwtLoginResult.IsResultOK ? 1 : 0);
                jobj.Add("LeavingMessageCount", leavingmessagecount);
                jobj.Add("pid", Process.GetCurrentProcess().Id);
                jobj.Add("isadmin", modswtitem.IsAdmin ? 1 : 0);
                List<EllaTec.Codes.Model.Mod.CustomerColorType> listcolor = new List<EllaTec.Codes.Model.Mod.CustomerColorType>();

                // Errors while building the colour list are only logged: entries added before the
                // failure are kept and the launch goes on.
                try
                {
                    if (modswtitem.SwtLoginResult.ColorKind0 != null)
                    {
                        EllaTec.Codes.Model.Mod.CustomerColorType mc;
                        int guid;
                        for (int i = 0; i < modswtitem.SwtLoginResult.ColorKind0.Count(); i++)
                        {
                            mc = new EllaTec.Codes.Model.Mod.CustomerColorType();
                            // Empty codes, and values below zero, are still added as an empty
                            // CustomerColorType so list positions match ColorKind0.
                            if (!string.IsNullOrEmpty(modswtitem.SwtLoginResult.ColorKind0[i]))
                            {
                                // Convert.ToInt32 throws on a code that is not a whole number,
                                // which ends the loop through the inner catch.
                                guid = Convert.ToInt32(modswtitem.SwtLoginResult.ColorKind0[i]);
                                if (guid > -1)
                                {
                                    // Names are URL-decoded and read from ColorKind1 at the same
                                    // index, so ColorKind1 needs at least as many items as
                                    // ColorKind0; a shorter list throws and is caught by the inner
                                    // catch.
                                    mc.colorName = HttpUtility.UrlDecode(modswtitem.SwtLoginResult.ColorKind1[i]);
                                    if (string.IsNullOrEmpty(mc.colorName))
                                    {
                                        // When no name is given, the default name of the kind
                                        // number is used.
                                        mc.colorName = SwtVisitorTypeColorUtil.GetVisitorTypeNameByIndex(guid);
                                    }
                                    // colorIndex keeps the original code string, e.g. "3", not the
                                    // parsed number.
                                    mc.colorIndex = modswtitem.SwtLoginResult.ColorKind0[i];
                                }
                            }

                            listcolor.Add(mc);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "构建颜色转换为颜色错误");
                }

                // Here colorlist is a JSON string nested inside the payload, not a JSON array as
                // in RunWBForm.
                jobj.Add("colorlist", JsonConvert.SerializeObject(listcolor));

                //角色相关
                ModSwtFunctionAuthItem modswtfunauth = modswtitem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.BaiDuXiaoChengXu);

                // A missing BaiDuXiaoChengXu entry gives an empty funauth and an empty
                // swtfunctionauth object, and issuccessopenfunction is then 0.
                if (modswtfunauth == null)
                {
                    jobj.Add("funauth", new JObject());
                }
                else
                {
                    jobj.Add("funauth", modswtfunauth.GetJson());
                }

                jobj.Add("funauthresult", modswtitem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.BaiDuXiaoChengXu));
                // The keys ObdaNor's Main reads (siteid, userid, sn, sendappid, leavingmessagecount, swtfunctionauth{isopen,authmaxtime}, isadmin, issuccessopenfunction).
                jobj.Add("siteid", siteid);
                jobj.Add("sn", modswtitem.SN);
                jobj.Add("sendappid", Process.GetCurrentProcess().MainWindowHandle.ToString());
                jobj.Add("leavingmessagecount", leavingmessagecount);
                // authmaxtime is sent as the text produced by
                // BelnoRix.ToDateTimeFormat_YMD_String, next to the raw Isopen value.
                jobj.Add("swtfunctionauth", modswtfunauth == null ? new JObject() : new JObject { { "isopen", modswtfunauth.Isopen }, { "authmaxtime", BelnoRix.ToDateTimeFormat_YMD_String(modswtfunauth.AuthMaxTime) } });
                // issuccessopenfunction is 1 only when the entry exists and its Isopen value is 1.
                jobj.Add("issuccessopenfunction", modswtfunauth != null && modswtfunauth.Isopen == 1 ? 1 : 0);

                #region 客户端分组相关
                jobj.Add("ugid", frmmain.GetUserGroupInfoJobj());
                #endregion

                string jsonpara = JsonConvert.SerializeObject(jobj, Newtonsoft.Json.Formatting.None);
                // ObdaNor URL-decodes after decrypting, so the JSON is URL-encoded first.
                string filecontent = LrPoint.EnString(HttpUtility.UrlEncode(jsonpara), EnumOtherAppName.ObdaNor.ToString(), EnumLrPointKey.CurrentSystemKey);

                // The same encoded text is written to BDChat.chat and also passed on the command
                // line after the literal word lrnew, so the file and the argument carry identical
                // content.
                File.WriteAllText(filePathName, filecontent);
                Process.Start(System.IO.Path.Combine(Application.StartupPath, "ObdaNor.exe"), "lrnew " + filecontent);
                result = true;
            }
            catch (Exception ex)
            {
                // The exception text goes back to the caller and result stays false; errors
                // already caught by the inner colour-list catch never reach here.
                errorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "秘语客户端进行运行传参调用错误");
            }

            return result;
        }

    }
    #endregion

}
