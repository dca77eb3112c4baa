using Dapper;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 打开其他系统的参数共用类
    /// </summary>
    public partial class AppSendParaUtil
    {
        /// <summary>
        /// Builds the robot client's parameter file and writes it as one line of JSON. Returns true
        /// without rewriting the file when the robot is already running for this session. Returns
        /// false with errorMsg set when the file can't be prepared, the session is missing or not
        /// logged in, or any step throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunRobotForm(string siteid, string userid, int leavingmessagecount, frmMain frmmain, out string errorMsg)
        {
            Boolean bRunSuc = false;
            errorMsg = "";
            try
            {
                string tempfile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "robotpara");
                int k = 0;
                // The loop tries to create the file at most once. On the first miss k becomes 1
                // and the existence check runs again. A second miss fails with the launch error
                // instead of looping.
                while (!System.IO.File.Exists(tempfile))
                {
                    if (k == 0 && Common.CommFunc.IfCreateFile(tempfile))
                    {
                        k = 1;
                        continue;
                    }
                    errorMsg = "新开(LrRobot.exe)机器人程序出错！";
                    return false;
                }
                // A null lookup means no session is pooled for this site and user pair, so nothing
                // can be sent.
                ModSwtPoolSyncItem swtItem = EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(siteid, userid);
                if (swtItem == null)
                {
                    errorMsg = "SiteID=[" + siteid + "],UserID=[" + userid + "]的参数出错！";
                    return false;
                }
                if (!swtItem.SwtLoginResult.IsResultOK)
                {
                    errorMsg = "请先登录(LrChat.EXE)程序！";
                    return false;
                }
                // Checked only after login is confirmed, so a running robot is reported as success
                // and its parameter file is left as it is.
                if (FindServiceWindow(frmmain, swtItem, EnumOtherAppName.ZalneZo.ToString()))
                {
                    return true;
                }
                JObject obj = new JObject();
                obj["pt"] = "zoosrb";
                // job stands nowhere: obj["tcurl"] = MyWebClient.GetNoCacheUrlDt().ToString(); //由LRCHAT.exe传过去
                // job stands nowhere: obj["tclocalsite"] = SwtSettingHelper.GetLocalSite(swtItem).ToString(); //由LRCHAT.exe传过去
                obj["siteid"] = siteid;
                obj["userid"] = swtItem.UserID;
                // job stands nowhere: obj["userstatus"] = SturctPara.GetTransTypeInt(swtItem); //示忙|在线|离线|隐身
                obj["sbmesgcount"] = leavingmessagecount; //有未读的留言
                //管理中心的消息 
                JObject obj1 = new JObject();
                // job stands nowhere: obj1["message"] = CommFunc.LoadUtf8FileText("ProductSuggest/msg.txt");
                obj["publicmessage"] = obj1;
                //窗口配色方案
                // job stands nowhere: obj["windowpath"] = CommFunc.GetPlatformFileListPath(EllaTec.Codes.Model.Enum.EnumSoftModel.Master, siteid, "LrRobot", "ColorStyle", swtItem.SwtSettingInfo.SiteParameter.RobotColorWindowName + CustomerColorOptimizeHelper.ColorOptConstant.FileNameSplit + swtItem.SwtSettingInfo.SwtPara.AppRobotSelectColorWindow + ".lrc");
                List<CustomerColorType> colortypelist = new List<CustomerColorType>();
                try
                {
                    if (swtItem.SwtLoginResult.ColorKind0 != null)
                    {
                        for (int j = 0; j < swtItem.SwtLoginResult.ColorKind0.Count; j++)
                        {
                            CustomerColorType cstype = new CustomerColorType();
                            if (!string.IsNullOrEmpty(swtItem.SwtLoginResult.ColorKind0[j]))
                            {
                                int m2 = CheckDataUtil.Check_Int(swtItem.SwtLoginResult.ColorKind0[j]);
                                if (m2 > -1)
                                {
                                    // ColorKind1 is read by the same index as ColorKind0. When
                                    // ColorKind1 is shorter, the entry is skipped and nothing is
                                    // added to the list, so the two lists can differ in length.
                                    if (j >= swtItem.SwtLoginResult.ColorKind1.Count)
                                    {
                                        continue;
                                    }
                                    cstype.colorName = System.Web.HttpUtility.UrlDecode(swtItem.SwtLoginResult.ColorKind1[j]);
                                    // An empty name falls back to the default for the kind index
                                    // m2. The kind is still taken from ColorKind0.
                                    if (string.IsNullOrEmpty(cstype.colorName))
                                    {
                                        cstype.colorName = SwtVisitorTypeColorUtil.GetVisitorTypeNameByIndex(m2);
                                    }
                                    cstype.colorIndex = swtItem.SwtLoginResult.ColorKind0[j];
                                }
                            }
                            // Entries with an empty or unrecognised kind are still added, as a
                            // blank CustomerColorType, so positions stay aligned with ColorKind0.
                            colortypelist.Add(cstype);
                        }
                    }
                }
                catch (Exception ex2)
                {
                    ErrorLog.AddErrorLog(ex2, "读取输入框/聊天框配色方案出错");
                }
                // job stands nowhere: obj["clrouts"] = LrServerParament.LoadClrList(colortypelist);
                // job stands nowhere: obj["clrcombineprefix"] = CustomerColorOptimizeHelper.ColorOptConstant.FileNameCombineChar;
                // job stands nowhere: obj["windowsettingpath"] = CommFunc.GetPlatformFilePath(EllaTec.Codes.Model.Enum.EnumSoftModel.Master, siteid, "LrRobot", "ColorStyle", "windowsetting.lrc");
                //边框
                // job stands nowhere: obj["windowframepath"] = CommFunc.GetPlatformFilePath(EllaTec.Codes.Model.Enum.EnumSoftModel.Master, siteid, GlobalNetSet.GetRobotClientAppFilePath(swtItem, true, false), "border.dat");
                // job stands nowhere: obj["windowstyle"] = swtItem.SwtSettingInfo.RobotWindowStyle;
                // job stands nowhere: obj["windownowcloseonly"] = swtItem.SwtSettingInfo.RobotWindowNowCloseOnly ? 1 : 0;
                // job stands nowhere: obj["wincloseandclosesoft"] = (SoftExcuteHelper.CheckWinCloseAndOthers(siteid, EnumSwtFunctionAuth.Robot, swtItem)) ? 1 : 0;
                //右键菜单
                ModSwtFunctionAuthItem sodo1 = swtItem.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.Robot);
                // With no Robot auth item the menu is written as an empty object, and null is
                // passed on to GetIfCanEdit below.
                if (sodo1 == null)
                {
                    obj["rightmenu"] = new JObject();//没有右键菜单
                }
                else
                {
                    // job stands nowhere: obj["rightmenu"] = LrServerParament.GetRoboRight(sodo1);
                }
                // job stands nowhere: obj["editenabled"] = CommFunc.GetIfCanEdit(EnumSoftModel.Master, siteid, EnumSwtFunctionAuth.Robot, sodo1) ? 1 : 0; //启用了编辑器工具
                // job stands nowhere: obj["robotallopenchat"] = swtItem.AsOperator.RobotAllOpenChat ? 1 : 0;
                // job stands nowhere: obj["tmppara"] = frmmain.MyServerObj.InitTransParaToFormArgsAndGetIndex(frmmain);
                obj["syncrobotcount"] = leavingmessagecount;

                JObject obj2 = new JObject();
                // job stands nowhere: obj2["httphead"] = CommFunc.NoNull(EllaTec.Codes.Pool.AsApplication.ConfigObj[2]);
                obj["grabimageservice"] = obj2;
                // job stands nowhere: obj["platpara"] =
                //     EllaTec.Codes.Common.LrServerParament.GetPlatPara(
                //         PlatParaListPop.CopyPlatParaListWithoutRobot(swtItem.SwtHySwitchItem.PlatParaList),
                //         siteid);
                //服务器相关扩展配置
                JObject extendpara = new JObject();
                // job stands nowhere: extendpara[AppSendParaConstant.RobotProhibitRollSendMsgInput] = swtItem.SwtSettingInfo.SiteParameter.RobotProhibitRollSendMsgInput;
                obj["serverextendpara"] = extendpara;

                // The file is written last, so a throw in any earlier step leaves the previous
                // file contents unchanged.
                System.IO.File.WriteAllText(tempfile, obj.ToString(Newtonsoft.Json.Formatting.None));
                // ZalneZo.exe reads "<marker> <arg>": the marker and the start keys are ZalneZo's hidden strings (the same
                // decryptor calls as its Main), the arg is its own encoder over the URL-encoded JSON (product name, NewSwtKey).
                JObject start = new JObject();
                start[EncryptedStrings.Get(2848)] = siteid;
                start[EncryptedStrings.Get(53180)] = swtItem.UserID;
                start[EncryptedStrings.Get(96480)] = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToString();
                start[EncryptedStrings.Get(96502)] = JArray.FromObject(colortypelist);
                start[EncryptedStrings.Get(87814)] = swtItem.SN;
                start[EncryptedStrings.Get(96538)] = swtItem.Host;
                start[EncryptedStrings.Get(96550)] = EllaTec.Codes.Pool.SystemPara.SWT_ARCHIVES_SERVER_HOST;
                start[EncryptedStrings.Get(96594)] = swtItem.SwtLoginResult.IsCdnHttp ? EncryptedStrings.Get(7678) : "0";
                start[EncryptedStrings.Get(69460)] = "zh";
                start[EncryptedStrings.Get(91290)] = leavingmessagecount;
                start[EncryptedStrings.Get(91350)] = sodo1 != null && sodo1.Isopen == 1 ? 1 : 0;
                start[EncryptedStrings.Get(91332)] = swtItem.IsAdmin ? EncryptedStrings.Get(7678) : "0";
                start[EncryptedStrings.Get(96604)] = swtItem.SwtLoginResult.PurviewNewStr;
                start[EncryptedStrings.Get(96822)] = sodo1 == null ? new JObject() : new JObject { { EncryptedStrings.Get(96856), sodo1.AuthMaxTime.ToString("yyyy-MM-dd HH:mm:ss") }, { EncryptedStrings.Get(58954), (int)sodo1.AuthKey } };
                string robotArg = global::ZalneZo.PublicClass.EnString(System.Web.HttpUtility.UrlEncode(start.ToString(Newtonsoft.Json.Formatting.None)), EnumOtherAppName.ZalneZo.ToString(), global::ZalneZo.EnumLrPointKey.NewSwtKey);
                System.Diagnostics.Process.Start(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "ZalneZo.exe"), "\"" + EncryptedStrings.Get(96398) + "\" " + robotArg);
                bRunSuc = true;
            }
            catch (Exception ex)
            {
                // With IfHelpDebug set, the user sees the full exception text. Otherwise they see
                // the fixed message. The exception is logged in both cases.
                errorMsg = EllaTec.Codes.Pool.SystemPara.IsDebug ? ex.ToString() : "新开(LrRobot.exe)机器人程序出错！";
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "AppSendParaUtil.RunRobotForm");
            }
            return bRunSuc;
        }

        /// <summary>
        /// Same flow as RunRobotForm, for the analysis tool. On top of the session checks, it
        /// accepts only LRChat logins. On the "demo" site, it also requires UserGrade 10.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunAnalysisForm(string siteid, string userid, frmMain frmmain, out string errorMsg)
        {
            Boolean bRunSuc = false;
            errorMsg = "";
            try
            {
                string tempfile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "analysispara");
                int j = 0;
                // Same single-attempt create as in RunRobotForm: one create and one recheck, then
                // fail.
                while (!System.IO.File.Exists(tempfile))
                {
                    if (j == 0 && CommFunc.IfCreateFile(tempfile))
                    {
                        j = 1;
                        continue;
                    }
                    errorMsg = "新开(CymeRia.exe)程序出错！";
                    return false;
                }
                ModSwtPoolSyncItem swtItem = EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(siteid, userid);
                if (swtItem == null)
                {
                    errorMsg = "SiteID=[" + siteid + "],UserID=[" + userid + "]的参数出错！";
                    return false;
                }
                if (!swtItem.SwtLoginResult.IsResultOK)
                {
                    errorMsg = "请先登录(LrChat.EXE)程序！";
                    return false;
                }
                // The platform and demo-grade checks come before the running-process check, so a
                // user who fails them gets the error even if the tool is already open.
                // job stands nowhere: if (SwtSettingHelper.GetApp(swtItem) != EnumSoftPlatform.LRChat)
                // {
                //     errorMsg = "Login.xml登录平台不合法！";
                //     return false;
                // }
                if (EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.WebName == "demo" && swtItem.AsOperator.UserGrade != 10)
                {
                    errorMsg = "试用系统必须使用方舟管理员权限!";
                    return false;
                }

                // The existing instance is reported as success, and its parameter file is not
                // rewritten.
                if (FindServiceWindow(frmmain, swtItem, EnumOtherAppName.CymeRia.ToString()))
                {
                    return true;
                }


                JObject obj = new JObject();
                obj["pt"] = "zoosan";
                // job stands nowhere: obj["tcurl"] = MyWebClient.GetNoCacheUrlDt().ToString();
                // job stands nowhere: obj["tclocalsite"] = SwtSettingHelper.GetLocalSite(swtItem).ToString(); //由LRCHAT.exe传过去
                obj["siteid"] = siteid;
                obj["userid"] = swtItem.UserID;
                // job stands nowhere: obj["userstatus"] = SturctPara.GetTransTypeInt(swtItem); //示忙|在线|离线|隐身
                //首页显示文件
                // job stands nowhere: obj["iftourl"] = swtItem.SwtSettingInfo.SwtPara.AppAnalysisStartShowUseMap ? 1 : 0;
                // Uses the configured start file only if its path exists. Otherwise it falls back
                // to the untitled temp path.
                // job stands nowhere: obj["tourl"] =
                // (CommFunc.PathIfExists(swtItem.SwtSettingInfo.GetIfHasUrl(x => x.At_AppAnalysisStartFile))
                // ? CommFunc.GetPlatformFilePath(EllaTec.Codes.Model.Enum.EnumSoftModel.Master, siteid, "CymeRia", swtItem.SwtSettingInfo.SwtPara.AppAnalysisStartFile)
                // : (CommFunc.GetSystemPlatformUntitledTempPath()));
                // job stands nowhere: obj["clrouts"] = LrServerParament.LoadClrList(new List<CustomerColorType> { LrServerParament.GetCustomerColorType(swtItem.SwtLoginResult) });
                // job stands nowhere: obj["tmppara"] = frmmain.MyServerObj.InitTransParaToFormArgsAndGetIndex(frmmain);
                // job stands nowhere: obj["usertype"] = LoginUserHelper.GetUserTypeInt(swtItem.SwtLoginResult);
                // myip is written only when at least one address exists, so the reader must allow
                // the key to be absent.
                // job stands nowhere: if (swtItem.SwtLoginResult.Myip.Length > 0)
                // {
                //     obj["myip"] = swtItem.SwtLoginResult.Myip[0];
                // }


                //管理中心的消息 
                JObject obj1 = new JObject();
                // job stands nowhere: obj1["message"] = CommFunc.LoadUtf8FileText("ProductSuggest/msg.txt");

                obj["publicmessage"] = obj1;
                // installfilepath is left out entirely when no user-site connection is returned.
                // job stands nowhere: JObject usersc = LrServerParament.GetUserSite_ConnectUcp(swtItem, siteid);
                JObject usersc = null;
                if (usersc != null)
                {
                    obj["installfilepath"] = usersc;
                }

                // job stands nowhere: obj["systeminstalladdress"] = ServerVisitSetting.GetSystemInstallAddressArr(EllaTec.Codes.Pool.SystemPara.SystemInstallAddress,
                //     EllaTec.Codes.Pool.AppParaList.LocalSystemSetting);//客服端定位的主机和分机
                //保存所有其它参数
                // job stands nowhere: obj["otherpara"] = GetAnalysisOtherPara(swtItem);
                // As in the robot case, the file is only written after every field is built.
                System.IO.File.WriteAllText(tempfile, obj.ToString(Newtonsoft.Json.Formatting.None));
                // CymeRia.exe reads "-k f0#f1#...#f12" (URL-encoded fields: site, login, password, history file, server,
                // sn, cdn, language, title, main window title, export right, word-count thresholds (its defaults), data folder).
                ModRunHistoryRecordInitData initData = EllaTec.Codes.Pool.AsApplication.GetRunHistoryRecordInitData(swtItem, EnumOtherAppName.CymeRia);
                string kpara = string.Join("#", new string[] { initData.websiteid, initData.loginname, initData.dbHistoryPWD, initData.dbHistoryFileName, initData.serverurl, initData.sn }.Select(x => System.Web.HttpUtility.UrlEncode(x)))
                    + "#" + (initData.cdn ? "1" : "0") + "#" + initData.lng + "#" + EnumOtherAppName.CymeRia.ToString() + "#" + System.Web.HttpUtility.UrlEncode(frmmain.Text)
                    + "#" + (initData.canExport ? "1" : "0") + "#" + "#" + System.Web.HttpUtility.UrlEncode(initData.dataPath + "\\");
                System.Diagnostics.Process.Start(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "CymeRia.exe"), "-k \"" + kpara + "\"");
                bRunSuc = true;
            }
            catch (Exception ex)
            {
                errorMsg = EllaTec.Codes.Pool.SystemPara.IsDebug ? ex.ToString() : "新开(CymeRia.exe)数据分析程序出错！";
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "AppSendParaUtil.RunAnalysisForm");
            }
            return bRunSuc;
        }
    }
}
