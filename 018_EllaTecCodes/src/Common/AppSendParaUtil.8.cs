/*
 * Hands a chat session over to an external client by writing a control file, CurrentSystem.txt,
 * next to the executable. Each method first checks that the file is absent. It then looks up the
 * site and user session in AsApplication.SwtTaskList and requires the session's SalerId to equal
 * the current login id. After that it builds a JObject payload, serializes it, passes it through
 * LrPoint.EnString and appends it to the file behind a "CreateOrderWindowIndex=" prefix. A method
 * returns false with a message in errorMsg when a check fails or an exception is caught, and
 * returns true once the file is written or when an already open client is detected.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Dapper;
using System.IO;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Management;

namespace EllaTec.Codes.Common
{
    public partial class AppSendParaUtil
    {
        /// <summary>
        /// Builds and writes the WeChat client payload. Returns true without writing anything when
        /// DicOtherAppOpenInfo already holds the LRBizWeChat key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunWeChatForm(string siteid, string userid, int leavingmessagecount, frmMain frmmain, out string errorMsg)
        {
            // result stays false on every failure path, so callers have to read errorMsg to learn
            // which check stopped the handoff.
            bool result = false;
            errorMsg = "";
            try
            {
                //写一个文件，程序一启动的时候删除这个文件，如果存在这个文件，则本系统提示“当前已经有一个客服系统正在运行”
                string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "CurrentSystem.txt");
                bool blag = false;
                // The loop body runs at most once: it is entered only when the file is missing or
                // IsFileLocked returns false, and both branches break. Traced through, blag ends
                // true only when the file does not exist. An existing file, locked or not, leaves
                // blag false and produces the "already running" message. Short-circuit evaluation
                // means IsFileLocked is called only when the file exists.
                while (!(File.Exists(path) && IsFileLocked(path)))
                {
                    if (File.Exists(path) == false)
                    {
                        blag = true;
                        break;
                    }
                    if (blag == false)
                    {
                        break;
                    }
                }

                if (blag == false)
                {
                    errorMsg = "当前已经存在一个客服系统正在运行，请关闭原来的客服系统后，再次进行尝试";
                }
                else
                {
                    // A null result means there is no pooled session for this siteid and userid
                    // pair, which is reported as a released session.
                    ModSwtPoolSyncItem model = AsApplication.SwtTaskList.Get(siteid, userid);
                    if (model == null)
                    {
                        errorMsg = string.Format("当前系统已经退出,原因：直接帐号【{0}】的会话已经被释放", siteid);
                    }
                    else
                    {
                        //检查当前值班坐席
                        if (!(model.SwtLoginResult.SalerId ?? "").Equals(AsApplication.CurrentAloneLoginId))
                        {
                            // Reached when SalerId differs from CurrentAloneLoginId. A null
                            // SalerId is compared as "", so it passes only if the current login id
                            // is also the empty string.
                            errorMsg = "为不影响客户使用，您的坐席正在切换，请稍后再试";
                        }
                        else
                        {
                            // This early return leaves errorMsg empty and does not touch the
                            // control file, so the caller sees success without a new payload being
                            // written.
                            if (AsApplication.DicOtherAppOpenInfo.ContainsKey(EnumOtherAppName.LRBizWeChat.ToString()))
                            {
                                return true;
                            }
                            JObject newdata = new JObject();
                            // The timestamp is TimestampHelper.DateTimeToUnix applied to local
                            // time. mainhandle is this process's main window handle converted to a
                            // string.
                            newdata["timestamp"] = TimestampHelper.DateTimeToUnix(DateTime.Now);
                            newdata["mainhandle"] = Process.GetCurrentProcess().MainWindowHandle.ToString();
                            newdata["dtGrade"] = model.SwtLoginResult.DtGrade.ToString();
                            newdata["siteid"] = siteid;
                            newdata["userid"] = userid;
                            newdata["mycode"] = AsApplication.CurrentAloneLoginId;
                            newdata["leavingmessagecount"] = leavingmessagecount;
                            // The boolean TwoClientWeiXin is sent as 1 or 0 rather than as a JSON
                            // boolean.
                            newdata["twoclientweixin"] = (model.SwtLoginResult.TwoClientWeiXin ? 1 : 0);//0-公众号发起，1：微信第三方发起接待
                            //权限（不同的内容用逗号隔开），枚举类型
                            if (model.SwtLoginResult.PurviewNew != null)
                            {
                                // purview falls back to 0 both when PurviewNew is null and when it
                                // lacks the WeChat key. Otherwise the stored value is cast to int.
                                if (model.SwtLoginResult.PurviewNew.ContainsKey(EnumSwtFunctionAuth.WeChat.ToString()))
                                {
                                    newdata["purview"] = (int)model.SwtLoginResult.PurviewNew[EnumSwtFunctionAuth.WeChat.ToString()];
                                }
                                else
                                {
                                    newdata["purview"] = 0;
                                }
                            }
                            else
                            {
                                newdata["purview"] = 0;
                            }
                            //客户颜色（根据 UserColorKind0，UserColor1组合：黄色，黄色，黄色|红色，紫色，红色）颜色：EnumRgbColorName.Yellow颜色值：EnumRgbColorValue.Yellow
                            JArray arrkindcolor = new JArray();
                            try
                            {
                                // A null or empty ColorKind0 skips the loop and leaves colors as
                                // an empty array.
                                if (model.SwtLoginResult.ColorKind0 != null && model.SwtLoginResult.ColorKind0.Count > 0)
                                {
                                    //根据顺序应该用1和2来表示颜色的种类(省去其中的空格和|)
                                    foreach (string kind in model.SwtLoginResult.ColorKind0)
                                    {
                                        //没有取到值，客户端则显示白色
                                        string glcolor = "";
                                        //判断1还是2
                                        var index = model.SwtLoginResult.ColorKind0.IndexOf(kind.ToString());
                                        // IndexOf returns the first match, so duplicate kinds
                                        // share the first kind's ColorKind1 value. For example,
                                        // ColorKind0 ["A","A"] with ColorKind1 ["1","2"] yields
                                        // two entries, both with grlx "1".
                                        bool hasvalue = index > -1;
                                        if (index > -1)
                                        {
                                            // ColorKind1 is read at the same position as
                                            // ColorKind0. If it is shorter or null, the exception
                                            // goes to the catch below.
                                            glcolor = model.SwtLoginResult.ColorKind1[index].ToString();
                                        }
                                        else
                                        {
                                            glcolor = "";
                                        }
                                        if (hasvalue)
                                        {
                                            JObject jsobj = new JObject();

                                            // grlx is left out for blank values while color is
                                            // always set. For example, kind "A" with an empty
                                            // ColorKind1 entry gives {"color":"A"}.
                                            if (!string.IsNullOrWhiteSpace(glcolor))
                                            {
                                                jsobj["grlx"] = glcolor;
                                            }
                                            jsobj["color"] = kind;
                                            arrkindcolor.Add(jsobj);
                                        }
                                    }
                                }
                                // This assignment runs only after the loop finishes, so an
                                // exception inside the loop leaves the payload with no colors key
                                // at all.
                                newdata["colors"] = arrkindcolor;
                            }
                            catch (Exception ex)
                            {
                                // The color error is logged and swallowed, and the rest of the
                                // payload is still built and written.
                                ErrorLog.AddErrorLog(ex, "处理微信客户端的客户颜色发生错误");
                            }
                            // A missing WeChat auth item is sent as an empty object, so the
                            // SwtFunctionAuth key is always present.
                            ModSwtFunctionAuthItem swtfunctionauthitem = model.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.WeChat);
                            if (swtfunctionauthitem == null)
                            {
                                newdata["SwtFunctionAuth"] = new JObject();
                            }
                            else
                            {
                                newdata["SwtFunctionAuth"] = swtfunctionauthitem.GetJson();
                            }
                            // AppOpenCloseInfo stands nowhere: newdata["wmswitch"] = AppOpenCloseInfo.ReadSwitch(siteid, EnumSwtFunctionAuth.WeChat, swtfunctionauthitem);

                            string json2 = JsonConvert.SerializeObject(newdata, Newtonsoft.Json.Formatting.None);
                            // LrPoint.EnString receives the compact JSON, the LRBizWeChat name and
                            // CurrentSystemKey. The "CreateOrderWindowIndex=" prefix stays outside
                            // the string it returns.
                            string fileInner2 = "CreateOrderWindowIndex=" + LrPoint.EnString(json2, EnumOtherAppName.LRBizWeChat.ToString(), EnumLrPointKey.CurrentSystemKey);

                            // The file was found absent above, so AppendAllText creates it holding
                            // just this one entry. No line break is added after it.
                            File.AppendAllText(path, fileInner2);

                            // result becomes true only after the write has succeeded; an exception
                            // from AppendAllText leaves it false.
                            result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The raw exception message is handed back in errorMsg, and the error is also
                // logged.
                errorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "运行微信内部窗口发生错误");
            }
            return result;
        }
        /// <summary>
        /// 启动头条和抖音小程序
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="leavingmessagecount"></param>
        /// <param name="frmmain"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool RunTouTiaoDouYinXiaoChengXuForm(string siteid, string userid, int leavingmessagecount, frmMain frmmain, out string errorMsg)
        {
            // Runs the same file check, session lookup and seat check as RunWeChatForm. Unlike it,
            // this method scans running processes before building the payload and adds apptype,
            // twoclientdouyin and the form handle.
            bool result = false;
            errorMsg = "";
            try
            {
                //写一个文件，程序一启动的时候删除这个文件，如果存在这个文件，则本系统提示“当前已经有一个客服系统正在运行”
                string controlIndex = Path.Combine(System.Windows.Forms.Application.StartupPath, "CurrentSystem.txt");
                bool blag = false;
                while (!(File.Exists(controlIndex) && IsFileLocked(controlIndex)))
                {
                    if (File.Exists(controlIndex) == false)
                    {
                        blag = true;
                        break;
                    }
                    if (blag == false)
                    {
                        break;
                    }
                }

                if (blag == false)
                {
                    errorMsg = "当前已经存在一个客服系统正在运行，请关闭原来的客服系统后，再次进行尝试";
                }
                else
                {
                    ModSwtPoolSyncItem model = AsApplication.SwtTaskList.Get(siteid, userid);
                    if (model == null)
                    {
                        errorMsg = string.Format("当前系统已经退出,原因：直接帐号【{0}】的会话已经被释放", siteid);
                    }
                    else
                    {
                        //检查当前值班坐席
                        if (!(model.SwtLoginResult.SalerId ?? "").Equals(AsApplication.CurrentAloneLoginId))
                        {
                            errorMsg = "为不影响客户使用，您的坐席正在切换，请稍后再试";
                        }
                        else
                        {
                            #region 检测抖音或头条客户端是否已经启动，如果是当前帐号打开的，则显示该窗口
                            // Every process named SolmeRel is examined. One whose
                            // DicOtherAppOpenInfo entry equals siteid concatenated with userid and
                            // that has a positive window handle is brought forward, and every
                            // non-matching one is killed. A matching process with no positive
                            // handle is left running, and the scan goes on.
                            Process[] processes = Process.GetProcesses();
                            // When the process list is empty the scan is skipped and the payload
                            // is built straight away.
                            if (processes.Length > 0)
                            {
                                foreach (var p in processes)
                                {
                                    if (p.ProcessName == EnumOtherAppName.SolmeRel.ToString())
                                    {
                                        if (AsApplication.DicOtherAppOpenInfo.ContainsKey(EnumOtherAppName.SolmeRel.ToString())
                                            && AsApplication.DicOtherAppOpenInfo[EnumOtherAppName.SolmeRel.ToString()].Equals(siteid + userid))
                                        {
                                            IntPtr windowsHandle = p.MainWindowHandle;
                                            if (windowsHandle.ToInt64() > 0)
                                            {
                                                // ShowOtherAppWindow is called with true on the existing
                                                // window, and the method returns at once without
                                                // touching the control file.
                                                frmmain.ShowOtherAppWindow(windowsHandle, true);
                                                result = true;
                                                return result;
                                            }
                                        }
                                        else
                                        {
                                            // Kill is called inside the loop. An exception from it
                                            // goes to the outer catch, which stops the handoff
                                            // before any file is written.
                                            p.Kill();
                                        }
                                    }
                                }
                            }
                            #endregion
                            JObject newdata = new JObject();
                            // The payload carries two handles: mainhandle, this process's main
                            // window handle as a string, and handle, this form's own handle as an
                            // int.
                            newdata["mainhandle"] = Process.GetCurrentProcess().MainWindowHandle.ToString();
                            newdata["mycode"] = AsApplication.CurrentAloneLoginId;
                            newdata["siteid"] = siteid;
                            // apptype is the constant 10 on every call, and WeChat payloads do not
                            // include it.
                            newdata["apptype"] = 10;
                            newdata["userid"] = userid;
                            newdata["dtGrade"] = model.SwtLoginResult.DtGrade.ToString();
                            // TwoClientDouYin and TwoClientWeiXin are both sent as 1 or 0. Unlike
                            // the WeChat payload, this one has no timestamp, purview or colors
                            // keys.
                            newdata["twoclientdouyin"] = (model.SwtLoginResult.TwoClientDouYin ? 1 : 0);
                            newdata["leavingmessagecount"] = leavingmessagecount;
                            newdata["twoclientweixin"] = (model.SwtLoginResult.TwoClientWeiXin ? 1 : 0);//0-公众号发起（微信内部窗口），1：微信第三方或内部抖音或头条发起接待（内部窗口）
                            newdata["handle"] = frmmain.Handle.ToInt32();
                            //这里是把当前窗口句柄传过去
                            var swtfunctionauthitem = model.SwtFunctionAuthList.Get(EnumSwtFunctionAuth.TouTiaoDouYinXiaoChengXu);
                            // A missing TouTiaoDouYinXiaoChengXu auth item is sent as an empty
                            // object rather than being left out.
                            if (swtfunctionauthitem == null)
                            {
                                newdata["SwtFunctionAuth"] = new JObject();
                            }
                            else
                            {
                                newdata["SwtFunctionAuth"] = swtfunctionauthitem.GetJson();
                            }
                            // AppOpenCloseInfo stands nowhere: newdata["wmswitch"] = AppOpenCloseInfo.ReadSwitch(siteid, EnumSwtFunctionAuth.TouTiaoDouYinXiaoChengXu, swtfunctionauthitem);
                            string json2 = JsonConvert.SerializeObject(newdata, Newtonsoft.Json.Formatting.None);
                            // Encrypted with the SolmeRel name, unlike the WeChat payload.
                            string fileInner2 = "CreateOrderWindowIndex=" + LrPoint.EnString(json2, EnumOtherAppName.SolmeRel.ToString(), EnumLrPointKey.CurrentSystemKey);
                            // This appends to a file that was found absent above, so it creates
                            // the file with a single entry and no trailing line break.
                            File.AppendAllText(controlIndex, fileInner2);
                            result = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from p.Kill, from the handle conversion and from the file write all
                // arrive here, and each leaves result false.
                errorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "运行抖音头条内部窗口发生错误");
            }
            return result;
        }

    }
}
