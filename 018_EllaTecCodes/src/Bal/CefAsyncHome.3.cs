/*
 * Handlers with the ChromiumFX V8 execute signature that let page script query and drive the
 * desktop host: each reads its inputs from c.Arguments and, where it answers, hands a V8 bool or
 * string back through c.SetReturnValue. Most read or write shared application state on
 * AsApplication (the SWT task list, system settings, a menu data string) or the main form's window
 * state. Handlers that open folders, open files or download run that work on the thread pool and
 * return at once with no value set.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Chromium.Remote;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {
        private void JSHasSwtFunctionAuth(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // Exactly three arguments are required, but only the first two are null-checked; the
            // function name in the third is read as given.
            if (c.Arguments.Length != 3 || c.Arguments[0].Value == null || c.Arguments[1].Value == null)
            {
                c.SetReturnValue(CfrV8Value.CreateBool(false));
                return;
            }

            string mechanism = c.Arguments[0].StringValue;
            string swtName = c.Arguments[1].StringValue;
            string functionName = c.Arguments[2].StringValue;
            // The task is looked up by mechanism and SWT name together; a null result means no
            // such task is loaded, and script gets false.
            ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(mechanism, swtName);
            bool have = modSwtPoolSyncItem == null;
            if (have)
            {
                c.SetReturnValue(CfrV8Value.CreateBool(false));
                return;
            }

            bool AuthEnumItem = false;
            // Each known name maps to the enum member of the same spelling, e.g. "WeChat" checks
            // EnumSwtFunctionAuth.WeChat. The match is case-sensitive, so "wechat" falls to the
            // default.
            switch (functionName)
            {
                case "QuickApp":
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.QuickApp);
                    break;
                case "WeiXinXiaoChengXu":
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.WeiXinXiaoChengXu);
                    break;
                case "TouTiaoDouYinXiaoChengXu": //字节跳动小程序事件（抖音）
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.TouTiaoDouYinXiaoChengXu);
                    break;
                case "QQKF"://QQ客服
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.QQKF);
                    break;
                case "KuaiShou":
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.KuaiShou);
                    break;
                case "DouYin":
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.DouYin);
                    break;
                case "XiaoHS":
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.XiaoHS);
                    break;
                case "WeiBo":
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.WeiBo);
                    break;
                case "BaiDuXiaoChengXu":
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.BaiDuXiaoChengXu);
                    break;
                case "Robot":
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.Robot);
                    break;
                case "FormSystem":
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.FormSystem);
                    break;
                case "WeChat":
                    AuthEnumItem = modSwtPoolSyncItem.SwtFunctionAuthList.IsAuth(Model.Enum.EnumSwtFunctionAuth.WeChat);
                    break;
                default:
                    // Any name not listed, such as "Foo", is treated as authorised and returns
                    // true.
                    AuthEnumItem = true;
                    break;
            }
            c.SetReturnValue(CfrV8Value.CreateBool(AuthEnumItem));
        }

        private void JSIsMaximized(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // Only the Maximized state counts; Normal and Minimized both give false.
            c.SetReturnValue(CfrV8Value.CreateBool(mainForm.WindowState == FormWindowState.Maximized));
        }

        private void JSOpenMenuSwtNameList(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            string menuSwtNameList = null;
            if (c.Arguments.Length == 0 || c.Arguments[0].Value == null)
            {
                return;
            }

            menuSwtNameList = c.Arguments[0].StringValue;
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(YLL4RM5foAW), menuSwtNameList);
        }

        private void JSAddActionInfo(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            int actionInfoType = 0;
            string paramName = "";
            string paramValue = "";
            // Both extra parameters are read only when exactly three arguments arrive; with one or
            // two they stay empty strings and the action is still saved.
            bool flag = c.Arguments.Length == 3;
            // Convert.ToInt32 turns a null value into 0, so a missing, null or zero action type
            // all leave without recording anything.
            bool flag2 = c.Arguments.Length == 0 || Convert.ToInt32(c.Arguments[0].Value) == 0;
            if (flag2)
            {
                return;
            }

            actionInfoType = Convert.ToInt32(c.Arguments[0].Value);
            if (flag)
            {
                paramName = c.Arguments[1].StringValue;
                paramValue = c.Arguments[2].StringValue;
            }

            try
            { 
                // The integer is cast straight to EnumActionInfoType without a range check, so the
                // caller's number must match an enum member. A failed save is logged rather than
                // raised, and script receives no return value either way.
                ActionDataInfoUtil.SaveCountData(paramName, paramValue, Model.Enum.EnumExeName.EllaTec, (Model.Enum.EnumActionInfoType)actionInfoType);
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "WebBrowserChromium.CefAsyncHome.iUQ4Rkpgkv0:addParamNameAlert");
            }
        }

        private void JSRunBackgroundTask(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(qF24aTs16Oc));
        }

        private void JSOpenFolder(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            string foldPath = "";
            if (c.Arguments.Length == 0 || c.Arguments[0].Value == null)
            {
                return;
            }

            foldPath = c.Arguments[0].Value.ToString();
            // The path is passed as the work item's state, so the handler returns to the renderer
            // before the directory is opened.
            ThreadPool.QueueUserWorkItem(new WaitCallback(state => FileUtil.OpenDirectory((string)state)), foldPath);
        }

        private void JSAllowChatInviteOnline(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            bool flag = false;
            try
            {
                var departmentList = AsApplication.SwtTaskList.GetList();
                // The first task whose operator has the k35 purview ends the loop with true.
                // Because flag is reassigned on each pass, null entries and tasks without the
                // purview leave it false, and an empty list returns false.
                foreach (var item in departmentList)
                {
                    bool flag2 = item == null;
                    flag = !flag2 && EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(item, Model.Enum.EnumOperatorPurview.k35);
                    if (flag)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "AsAsyncHome.CefAsyncHome.JSAllowChatInviteOnline");
            }

            c.SetReturnValue(CfrV8Value.CreateBool(flag));
        }

        private void JSGetSystemParamNames(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // The hashtable is serialized to a JSON object string, so script must parse it itself;
            // a null table serializes to the text "null".
            string item = JsonConvert.SerializeObject(AsApplication.SystemSettingInfo.SystemParamNameHashtable);
            c.SetReturnValue(CfrV8Value.CreateString(item));
        }

        private void JSRunBackgroundRefresh(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(Tiq4RBsS3Fi));
        }

        private void JSOpenFile(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            string filePath = "";
            bool flag = c.Arguments.Length != 0 && c.Arguments[0].Value != null;
            if (!flag)
            {
                return;
            }

            filePath = c.Arguments[0].Value.ToString();
            // The full path is split before opening, e.g. "C:\docs\report.pdf" becomes directory
            // "C:\docs" and file name "report.pdf". This runs on a pool thread, so the split
            // happens after the handler has returned.
            ThreadPool.QueueUserWorkItem(new WaitCallback(state => FileUtil.OpenFile(System.IO.Path.GetDirectoryName((string)state), System.IO.Path.GetFileName((string)state))), filePath);
        }

        private void JSSetSystemShowRightMenuDataInfo(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            // Any non-null first argument is stored as its ToString text, replacing the previous
            // value; with no argument, or a null one, the stored value is left unchanged.
            bool flag = c.Arguments.Length != 0 && c.Arguments[0].Value != null;
            if (flag)
            {
                // Nothing is returned to script, so the caller cannot tell whether the value was
                // stored.
                AsApplication.Menu_SystemShowRightMenuDataInfo = c.Arguments[0].Value.ToString();
            }
        }

        private void JSDownloadFile(object a, global::Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs c)
        {
            string fileUrl = "";
            bool flag = c.Arguments.Length != 0 && c.Arguments[0].Value != null;
            if (!flag)
            {
                return;
            }

            // The URL is taken as the argument's ToString text and is not checked here.
            fileUrl = c.Arguments[0].Value.ToString();
            // JsDownloadFile receives the URL as its state object on a pool thread, so the
            // download runs after this handler has returned and no result reaches script.
            ThreadPool.QueueUserWorkItem(new WaitCallback(JsDownloadFile), fileUrl);
        }
    }
}
