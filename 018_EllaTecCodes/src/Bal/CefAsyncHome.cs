/*
 * Handles calls from the page's JavaScript into the host for the task-running page; each handler
 * reads its arguments from the CfrV8HandlerExecuteEventArgs. Three handlers only hand work to the
 * thread pool and set no return value, so any result has to reach the page by some other route.
 * The rest build their answer synchronously and return it through e.SetReturnValue: a bool, the
 * title, or a compact JSON string. The theme handler also pushes custom theme text to the page
 * once per process, guarded by the shared SystemPara.IsLoadCustomTheme flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using Chromium.Remote;
using Chromium.Remote.Event;

using Net.HtmlUI;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {
        #region TaskRunning页面

        #region GetSwtPoolValue 获取交易列表
        /// <summary>
        /// 获取交易实时情况
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetSwtPoolValue(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string strType = null;
            // Work is queued only when a first argument with a string value exists; with no
            // argument, or a non-string one, the call does nothing.
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null)
            {
                strType = e.Arguments[0].StringValue;
                // The method group resolves to the overload that takes an object state, so strType
                // travels as the callback state and the handler returns at once.
                ThreadPool.QueueUserWorkItem(GetSwtPoolValue, strType);
            }
        }
        #endregion


        #region SetDownOrCloseSwt 隐藏或关闭交易
        /// <summary>
        /// 隐藏或关闭交易
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetDownOrCloseSwt(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Any arguments from the page are ignored; the pooled call gets no state.
            ThreadPool.QueueUserWorkItem(ReturnSwtFromPool);
        }
        #endregion

        #region IsSwtAccountRoot 判断账号是否为root账号
        /// <summary>
        /// 判断账号是否为root账号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void IsSwtAccountRoot(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Unlike GetSwtPoolValue, this handler queues work even without an argument, passing
            // string.Empty as the state in that case.
            string strType = string.Empty;
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null)
            {
                strType = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(IsSwtAccountRoot, strType);
        }
        #endregion

        #region GetVersionInfo 获取版本信息
        /// <summary>
        /// 获取版本信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GetVersionInfo(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            JArray jArray = new JArray();
            try
            {
                // The file is read in full on the calling thread; a missing or unreadable file
                // throws and is handled by the catch below.
                string strVersion = File.ReadAllText(System.Windows.Forms.Application.StartupPath + "");
                jArray = BelnoRix.ToJArray(strVersion, false);
                // Formatting.None keeps the JSON on one line, so the page receives a compact
                // string.
                e.SetReturnValue(CfrV8Value.CreateString(jArray.ToString(Formatting.None)));
            }
            catch (Exception ex)
            {
                // On failure the error is only logged and no return value is set, so the page gets
                // no string from this call.
                ErrorLog.AddErrorLog(ex, "CefAsyncHome->GetVersionInfo");
            }
        }
        #endregion

        #region GetWebTitle 获取页面信息
        /// <summary>
        /// 获取页面信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetWebTitle(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // The title is returned as is, with no try/catch around it, unlike the neighbouring
            // handlers.
            e.SetReturnValue(CfrV8Value.CreateString(wbC.Title));
        }
        #endregion

        #region IsStartSWT 检查程序是否启动
        /// <summary>
        /// 检查程序是否启动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void IsStartSWT(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            bool isStartSWT = false;
            try
            {
                // The first argument is indexed without a length check; with no arguments the
                // resulting exception is caught below and the page gets false.
                ModSwtPoolSyncItem task = AsApplication.SwtTaskList.GetValue(e.Arguments[0].StringValue, "");
                if (task != null && task.SwtRobotSettingInfo != null && task.SwtRobotSettingInfo.ContainsKey(EnumRobotSettingKey.IsOpen.ToString()))
                {
                    // The stored IsOpen setting is converted with Convert.ToBoolean; a value it
                    // cannot parse throws, is logged, and leaves false as the result.
                    isStartSWT = Convert.ToBoolean(task.SwtRobotSettingInfo[EnumRobotSettingKey.IsOpen.ToString()]);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome->IsStartSWT");
            }
            e.SetReturnValue(CfrV8Value.CreateBool(isStartSWT));
        }
        #endregion

        #region GetRunInfoAndTheme 获取运行信息和主题信息
        /// <summary>
        /// 获取运行信息和主题信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetRunInfoAndTheme(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            JObject jObject = new JObject();
            try
            {
                // Allowlist of themes the page may receive; any other stored name, for example one
                // of a theme no longer offered, falls back to DefaultTheme below.
                List<string> notOpenThemes = new List<string> { TypeTheme.DefaultTheme, TypeTheme.BlueTheme, TypeTheme.FanceTheme, TypeTheme.GreenTheme, TypeTheme.MintTheme, TypeTheme.PeacockTheme, TypeTheme.RedTheme};
                if(notOpenThemes.Contains(AsApplication.SystemSettingInfo.Theme))
                {
                    jObject["Theme"] = AsApplication.SystemSettingInfo.Theme;
                }
                else
                {
                    jObject["Theme"] = TypeTheme.DefaultTheme;
                }
                jObject["ThemeColor"] = AsApplication.SystemSettingInfo.ThemeColor;
                jObject["TradeDesktop"] = AsApplication.SystemSettingInfo.TradeDesktop;
                jObject["ApiDesktop"] = AsApplication.SystemSettingInfo.ApiDesktop;
                jObject["IsShowTradeShortcutKeyList"] = AsApplication.SystemSettingInfo.IsShowTradeShortcutKeyList;
                jObject["IsShowSwitchTaskShortcutKeyList"] = AsApplication.SystemSettingInfo.IsShowSwitchTaskShortcutKeyList;
                // 自定义主题设置
                if (!SystemPara.IsLoadCustomTheme)
                {
                    try
                    {
                        // Custom theme text is built only when the shortcut-list setting equals 1
                        // and ThemeColor is non-empty and contains "Other"; otherwise the page is
                        // told to load an empty custom theme.
                        if (AsApplication.SystemSettingInfo.IsShowTradeShortcutKeyList == 1
                        && AsApplication.SystemSettingInfo.ThemeColor.Length > 0
                        && AsApplication.SystemSettingInfo.ThemeColor.Contains("Other"))
                        {
                            System.Text.StringBuilder sbTheme = new System.Text.StringBuilder();
                            // ThemeColor is parsed as a JSON object whose properties are the names
                            // and values placed into the template lines.
                            JObject themeJObject = BelnoRix.ToJObject(AsApplication.SystemSettingInfo.ThemeColor, false);
                            string[] themeLines = File.ReadAllLines(System.Windows.Forms.Application.StartupPath + "");
                            // For each property the template is scanned from the top. A line that
                            // contains the name marker either turns appending on or ends the scan
                            // for this property. Later lines are appended with the placeholder
                            // replaced by the property value.
                            foreach (var item in themeJObject.Properties())
                            {
                                bool isAppend = false;
                                for (int ri = 0; ri < themeLines.Length; ri++)
                                {
                                    string strLine = themeLines[ri];
                                    // Properties with an empty value add nothing, because every
                                    // line is skipped for them.
                                    if (string.IsNullOrEmpty(item.Value.ToString()))
                                    {
                                        continue;
                                    }
                                    if (strLine.Contains("" + item.Name))
                                    {
                                        isAppend = strLine.Contains("" + item.Name + "");
                                        if (!isAppend)
                                        {
                                            break;
                                        }
                                    }
                                    else if (isAppend)
                                    {
                                        sbTheme.Append(strLine.Replace("" + item.Name + "", item.Value.ToString()));
                                    }
                                }
                            }
                            // front-end调用
                            if (sbTheme.Length > 0)
                            {
                                // The built text is placed inside single quotes in the script
                                // string, so it reaches the page as one string literal argument.
                                wbC.ExecuteJavascript("LoadCustomTheme('" + sbTheme.ToString() + "')");
                            }
                            else
                            {
                                wbC.ExecuteJavascript("LoadCustomTheme('')");
                            }
                        }
                        else
                        {
                            // front-end调用
                            wbC.ExecuteJavascript("LoadCustomTheme('')");
                        }
                    }
                    catch { }
                    SystemPara.IsLoadCustomTheme = true;
                }



                // These debug and logging flags are set only on the success path; the fallback
                // object in the catch block does not include them.
                jObject["IsOpenDebug"] = AsApplication.SystemSettingInfo.IsOpenDebug;
                jObject["IsLogCommLog"] = AsApplication.SystemSettingInfo.IsCommTCPRecord;
                jObject["IsLogDepthData"] = AsApplication.SystemSettingInfo.IsLogDepthData;


            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome->GetRunInfoAndTheme");
                // On error the partly filled object is replaced with safe display defaults:
                // DefaultTheme, an empty theme colour and desktop, the shortcut lists hidden, and
                // ApiDesktop set to 1.
                jObject = new JObject();
                jObject["Theme"] = TypeTheme.DefaultTheme;
                jObject["ThemeColor"] = "";
                jObject["TradeDesktop"] = "";
                jObject["IsShowTradeShortcutKeyList"] = 0;
                jObject["ApiDesktop"] = 1;
                jObject["IsShowSwitchTaskShortcutKeyList"] = 0;
            }
            // A result is always returned, either the filled settings object or the fallback,
            // serialised on one line.
            e.SetReturnValue(CfrV8Value.CreateString(jObject.ToString(Formatting.None)));
        }
        #endregion
        #endregion

    }
}
