// ImportFromDLL (SendMessage/FindWindow/SetForegroundWindow and COPYDATASTRUCT) stands in part 004 (CymeRia, referenced).
using ImportFromDLL = CymeRia.Code.ImportFromDLL;
using Chromium.Event;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.ScreenLayout;
using EllaTec.Codes.Dal;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EllaTec
{
    /// <summary>
    /// 框架
    /// </summary>
    public partial class frmMain : HtmlUIForm
    {


        /// <summary>
        /// 立即下载消息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowDownloadMessage()
        {
            // The try with an empty catch swallows every exception, from reading the task list to
            // running the script, so a failure leaves the page unchanged and the caller is never
            // told.
            try
            {

                // Only UserInfo values 1, 2 and 3 pick a page script. Any other value runs none,
                // and the task list below is still pushed to the page. (Nothing calls this method;
                // the download-task members it reads stand nowhere in this version.)
                // a number-valued AsApplication.UserInfo stands nowhere: if (AsApplication.UserInfo == 1)
                // {
                    // ExecuteJavascript(Encoding.UTF8.GetString(Convert.FromBase64String("d2luNzYuZ2V0X01lc3NhZ2UoKTs=")));
                // }
                // else if (AsApplication.UserInfo == 2)
                // {
                    // ExecuteJavascript(Encoding.UTF8.GetString(Convert.FromBase64String("d2luOS5nZXRfTWVzc2FnZSgpOw==")));
                // }
                // else if (AsApplication.UserInfo == 3)
                // {
                    // ExecuteJavascript(Encoding.UTF8.GetString(Convert.FromBase64String("d2luMTAuZ2V0X01lc3NhZ2UoKTs=")));
                // }

                //显示到网页中
                string downMsg = "";

                // GetList yields a List of ModSwtPoolSyncItem that is walked once. An empty list
                // skips the loop, so downMsg stays empty.
                List<ModSwtPoolSyncItem> list = AsApplication.SwtTaskList.GetList();

                foreach (var item in list)
                {
                    // msg is reset for each task, so one task's state text never carries over into
                    // the next.
                    string msg = "";

                    // State codes: 0 is completed, 1 is downloading, 2 is queued. Code 3 and any
                    // unknown code show no state text, but the title and progress are still
                    // listed.
                    // ModSwtPoolSyncItem.GetStateInt stands nowhere: bool isDown = item.GetStateInt() == 1;
                    bool isDown = false;
                    // ModSwtPoolSyncItem.GetStateInt stands nowhere: bool isWait = item.GetStateInt() == 2;
                    bool isWait = false;
                    // ModSwtPoolSyncItem.GetStateInt stands nowhere: bool isStop = item.GetStateInt() == 3;
                    bool isStop = false;
                    // ModSwtPoolSyncItem.GetStateInt stands nowhere: bool isCompleted = item.GetStateInt() == 0;
                    bool isCompleted = false;
                    // The checks run in the order completed, downloading, queued, stopped. If more
                    // than one flag were true, the earliest wins. With all four false, the final
                    // else leaves msg empty.
                    if (isCompleted)
                    {
                        msg = "已完成";
                    }
                    else if (isDown)
                    {
                        msg = "下载中";
                    }
                    else if (isWait)
                    {
                        msg = "排队中";
                    }
                    else if (isStop)
                    {
                        // This branch and the final else both set an empty string, so a stopped
                        // task and a task in an unknown state show the same.
                        msg = "";
                    }
                    else
                    {
                        msg = "";
                    }
                    // Each task adds one "<p>" block with title, progress and state text separated
                    // by three spaces. For example, a task titled A at progress 50 that is
                    // downloading adds "<p>A   进度：50   下载中".
                    // ModSwtPoolSyncItem.GetTitle/GetProgress stand nowhere: downMsg += "<p>" +
                    //             item.GetTitle() + "   " +
                    //             "进度：" + item.GetProgress() + "   " +
                    //             msg;
                }

                // JsonConvert.ToString wraps downMsg in double quotes and escapes quotes,
                // backslashes and control characters, so the argument is a valid JavaScript string
                // literal. For example, an empty downMsg produces MessageHtml(""), and a title
                // containing a quote cannot end the literal early.
                ExecuteJavascript("MessageHtml(" + JsonConvert.ToString(downMsg) + ")");
            }
            catch { }
        }


        /// <summary>
        /// Calls QoCqgXCa54BvGANvuai.WcUDqECQubBHMLEqbUb.yn0ZXrWzArOxm with no arguments. Any
        /// exception it throws reaches the caller unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void InitializeRuntime() => QoCqgXCa54BvGANvuai.WcUDqECQubBHMLEqbUb.yn0ZXrWzArOxm();


        /// <summary>
        /// Every call returns null, so callers get no object back from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetSharedObject()
        {
            // An obfuscator runtime call (onwTac2aep, standing nowhere): its runtime shares
            // nothing here.
            return null;
        }


        /// <summary>
        /// Like the helpers below, it takes object and casts it. A value of the wrong type throws
        /// InvalidCastException, and a null control throws NullReferenceException on the property
        /// access. Setting MinimumSize above the current size makes Windows Forms grow the control
        /// to fit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetMinimumSize(object control, Size size) => ((Control)control).MinimumSize = size;


        /// <summary>
        /// Returns the form's ContextMenuHandler as object. AddContextMenuCommandHandler and
        /// AddBeforeContextMenuHandler take this value and cast it back to CfxContextMenuHandler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetContextMenuHandler(object form) => ((HtmlUIForm)form).ContextMenuHandler;


        /// <summary>
        /// The callback must be a CfxOnContextMenuCommandEventHandler, or the cast throws. Each
        /// call adds one more subscriber, so adding the same callback twice makes it run twice per
        /// command.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void AddContextMenuCommandHandler(object handler, object callback) => ((CfxContextMenuHandler)handler).OnContextMenuCommand += (CfxOnContextMenuCommandEventHandler)callback;


        /// <summary>
        /// The callback must be a CfxOnBeforeContextMenuEventHandler. Its event args are the
        /// CfxOnBeforeContextMenuEventArgs that GetMenuModel and GetMenuParams read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void AddBeforeContextMenuHandler(object handler, object callback) => ((CfxContextMenuHandler)handler).OnBeforeContextMenu += (CfxOnBeforeContextMenuEventHandler)callback;


        /// <summary>
        /// Returns the form's RequestHandler as object, which AddResourceResponseHandler casts back
        /// to CfxRequestHandler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetRequestHandler(object form) => ((HtmlUIForm)form).RequestHandler;


        /// <summary>
        /// Subscribes a CfxOnResourceResponseEventHandler. Its event args feed GetResponseRequest
        /// and GetResponse below. Each call adds another subscriber.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void AddResourceResponseHandler(object handler, object callback) => ((CfxRequestHandler)handler).OnResourceResponse += (CfxOnResourceResponseEventHandler)callback;


        /// <summary>
        /// Returns the form's ChromiumBrowser as object. GetGlobalObject, GetGlobalObjectForFrame,
        /// GetBrowserHost and ExecuteBrowserJavascript all take this value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetChromium(object form) => ((HtmlUIForm)form).Chromium;


        /// <summary>
        /// GlobalObject is cast to JSObject by AddJsProperty and AddJsFunction, which attach script
        /// members to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetGlobalObject(object browser) => ((ChromiumBrowser)browser).GlobalObject;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object DecryptString(int id)
        {
            // Passes id to gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo and returns its
            // result as object, so callers must cast it themselves.
            return gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
        }


        /// <summary>
        /// Both name and property are cast first. A non-string name or a non-JSProperty value
        /// throws InvalidCastException before the object is touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void AddJsProperty(object jsObject, object name, object property) => ((JSObject)jsObject).Add((string)name, (JSProperty)property);


        /// <summary>
        /// Works like GetGlobalObject but for the frame named frameName. frameName is cast to
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetGlobalObjectForFrame(object browser, object frameName) => ((ChromiumBrowser)browser).GlobalObjectForFrame((string)frameName);


        /// <summary>
        /// Returns the new JSFunction as object. AddExecuteHandler attaches the .NET callback that
        /// runs when the page calls it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object AddJsFunction(object jsObject, object name) => ((JSObject)jsObject).AddFunction((string)name);


        /// <summary>
        /// The callback receives CfrV8HandlerExecuteEventArgs. Inside it, GetArguments reads what
        /// the page passed, and CreateV8String with SetReturnValue sends a string back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void AddExecuteHandler(object function, object callback) => ((JSFunction)function).Execute += (CfrV8HandlerExecuteEventHandler)callback;


        /// <summary>
        /// Returns the DPI awareness setting as a plain int; this helper gives its values no
        /// meaning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetDpiAwareness(object settings) => ((ModSystemSettingInfo)settings).GlobalParaSetting_DpiAwareness;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsRuntimeDpiAwareness()
        {
            return EllaTec.Codes.Common.ScreenLayout.MonitorUtil.IsRuntimeDpiAwareness();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object ScreenFromControl(object control)
        {
            // Screen.FromControl returns the screen that holds the largest part of the control, or
            // the nearest screen if the control lies on none.
            return Screen.FromControl((Control)control);
        }


        /// <summary>
        /// Reading Handle creates the window handle if it does not exist yet, so this call can have
        /// that side effect on a control that has not been shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal IntPtr GetHandle(object control) => ((Control)control).Handle;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object ScreenFromHandle(IntPtr handle)
        {
            // Picks a screen the same way as ScreenFromControl but from a raw window handle, such
            // as one from GetHandle.
            return Screen.FromHandle(handle);
        }


        /// <summary>
        /// Size is a struct, so the caller gets a copy. Changing the copy does nothing until it is
        /// passed back through SetFormSize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal Size GetFormSize(object form) => ((Form)form).Size;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetControlName(object control) => ((Control)control).Name;


        /// <summary>
        /// Together with GetLayoutHeight, returns the width and height stored in a FormLayoutInfo,
        /// the kind of values SetFormSize applies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetLayoutWidth(object layout) => ((FormLayoutInfo)layout).FormWidth;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetLayoutHeight(object layout) => ((FormLayoutInfo)layout).FormHeight;


        /// <summary>
        /// Windows Forms clamps the assigned size to the form's MinimumSize and MaximumSize. To go
        /// below the current minimum, lower it with SetMinimumSize first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetFormSize(object form, Size size) => ((Form)form).Size = size;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetMonitorDeviceName(object monitor) => ((MonitorInfo)monitor).DeviceName;


        /// <summary>
        /// Counts entries in a List of MonitorInfo. Any other collection type throws on the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetMonitorCount(object monitors) => ((List<MonitorInfo>)monitors).Count;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal Size GetMinimumSize(object control) => ((Control)control).MinimumSize;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal DialogResult ShowMessage(object text)
        {
            // MessageBox.Show with only text shows an OK button and blocks the calling thread
            // until the box is closed.
            return MessageBox.Show((string)text);
        }


        /// <summary>
        /// ToLower uses the current culture, so results can differ with system locale. A null text
        /// throws NullReferenceException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object ToLowerText(object text) => ((string)text).ToLower();


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object Concat3(object first, object second, object third)
        {
            // string.Concat treats a null argument as an empty string, so Concat3("a", null, "b")
            // returns "ab".
            return string.Concat((string)first, (string)second, (string)third);
        }


        /// <summary>
        /// Runs script through the ChromiumBrowser. ExecuteFormJavascript below runs it through the
        /// HtmlUIForm instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void ExecuteBrowserJavascript(object browser, object script) => ((ChromiumBrowser)browser).ExecuteJavascript((string)script);


        /// <summary>
        /// Returns a constant. With NoInlining, each call stays a real call and the JIT does not
        /// fold the value into the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool AlwaysTrue() => true;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool AlwaysFalse() => false;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object CreateV8String(object text)
        {
            // Wraps a .NET string as a CfrV8Value, the type SetReturnValue expects.
            return CfrV8Value.CreateString((string)text);
        }


        /// <summary>
        /// value must be a CfrV8Value, such as one from CreateV8String. It becomes the result the
        /// page receives from the called function.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetReturnValue(object args, object value) => ((CfrV8HandlerExecuteEventArgs)args).SetReturnValue((CfrV8Value)value);


        /// <summary>
        /// Counts a Dictionary of FormLayoutInfo keyed by string. Zero means no entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetLayoutCount(object layouts) => ((Dictionary<string, FormLayoutInfo>)layouts).Count;


        /// <summary>
        /// BrowserHost is the CfxBrowserHost that SetZoomLevel and NotifyScreenInfoChanged cast
        /// back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetBrowserHost(object browser) => ((ChromiumBrowser)browser).BrowserHost;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal double GetLayoutZoomLevel(object layout) => ((FormLayoutInfo)layout).CefZoomLevel;


        /// <summary>
        /// In CEF, a zoom level of 0 is the default scale. GetLayoutZoomLevel supplies a value of
        /// this kind from a FormLayoutInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetZoomLevel(object host, double zoomLevel) => ((CfxBrowserHost)host).ZoomLevel = zoomLevel;


        /// <summary>
        /// Tells the browser that screen properties changed so it reads them again, for example
        /// after the form moves to a monitor with a different DPI.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void NotifyScreenInfoChanged(object host) => ((CfxBrowserHost)host).NotifyScreenInfoChanged();


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsLoggerActivity()
        {
            return TimestampHelper.IsLoggerActivity();
        }


        /// <summary>
        /// Arguments holds the CfrV8Value values the page passed to the function, returned here as
        /// object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetArguments(object args) => ((CfrV8HandlerExecuteEventArgs)args).Arguments;


        /// <summary>
        /// SelectToken takes a JSONPath such as "data.id". It returns null when nothing matches and
        /// throws when more than one token matches, so callers must check for null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object SelectToken(object token, object path) => ((JToken)token).SelectToken((string)path);


        /// <summary>
        /// Append returns the same StringBuilder, so calls can be chained. A null text appends
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object AppendText(object builder, object text) => ((StringBuilder)builder).Append((string)text);


        /// <summary>
        /// Counts a List of JToken. Any other list type throws on the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetTokenCount(object tokens) => ((List<JToken>)tokens).Count;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void AddCustomLog(object sender, object text)
        {
            // sender is passed as given, and only text is cast to string.
            CustomLog.AddLog(sender, (string)text);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SaveConsoleLog(object title, object text)
        {
            // Both title and text are cast to string before they reach DaoAuditLog.ConsoleSaveLog.
            DaoAuditLog.ConsoleSaveLog((string)title, (string)text);
        }


        /// <summary>
        /// SiteID is the value IsDbtSiteMatch and IsPgtSiteMatch cast to string, so it must be a
        /// string or null there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetSiteId(object chatInfo) => ((ModCurrentChatInfo)chatInfo).SiteID;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsDbtSiteMatch(object siteId)
        {
            return BRIBETIXBusinessUtil.IsSiteMatch((string)siteId);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsPgtSiteMatch(object siteId)
        {
            // siteId is cast to string, so a non-string value throws before
            // PGT98595596BusinessUtil is reached.
            return PGT98595596BusinessUtil.IsSiteMatch((string)siteId);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void ReportDbtError(object token)
        {
            // token must be a JToken, or the cast throws before BRIBETIXBusinessUtil.ReportError
            // runs.
            BRIBETIXBusinessUtil.ReportError((JToken)token);
        }


        /// <summary>
        /// Request is the CfxRequest that GetRequestUrl reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetResponseRequest(object args) => ((CfxOnResourceResponseEventArgs)args).Request;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetRequestUrl(object request) => ((CfxRequest)request).Url;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetResponse(object args) => ((CfxOnResourceResponseEventArgs)args).Response;


        /// <summary>
        /// Status is the HTTP status code, such as 200 for success or 404 for not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetResponseStatus(object response) => ((CfxResponse)response).Status;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetPageType(object settings) => ((ModSystemSettingInfo)settings).GlobalParaSetting_PageType;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object SerializeObject(object value)
        {
            // Serializes with default settings, so a null value becomes the text "null".
            return JsonConvert.SerializeObject(value);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object Concat4(object first, object second, object third, object fourth)
        {
            // Like Concat3, a null part counts as empty, so Concat4("a", null, "b", "c") returns
            // "abc".
            return string.Concat((string)first, (string)second, (string)third, (string)fourth);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void AddErrorLogOneDay(object text)
        {
            ErrorLog.AddLogOneDay((string)text);
        }


        /// <summary>
        /// The JObject indexer returns null when key is missing instead of throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetJObjectValue(object jObject, object key) => ((JObject)jObject)[(string)key];


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object ToObjectString(object value)
        {
            // value is passed uncast, so any object reaches BelnoRix.ToObjectString.
            return BelnoRix.ToObjectString(value);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetSyncItem(object list, object key, object value) => ((ModSwtPoolSyncList)list).Get((string)key, (string)value);


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal long ToLongZero(object value)
        {
            // value is passed uncast, so any object type reaches BelnoRix.ToLongZero.
            return BelnoRix.ToLongZero(value);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool DatesDiffer(DateTime first, DateTime second)
        {
            // DateTime inequality compares Ticks only and ignores Kind, so a UTC and a local value
            // with the same ticks count as equal.
            return first != second;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal RuntimeTypeHandle GetTypeHandle(int token)
        {
            // Turns token into a RuntimeTypeHandle through
            // KSC1dxCGkK6KMKgoBcL.VyGbwECgjHK0ZusDd6E.Ss3ZXrFs88Uqh. GetTypeFromHandle then gives
            // the Type that ParseEnum takes.
            return KSC1dxCGkK6KMKgoBcL.VyGbwECgjHK0ZusDd6E.Ss3ZXrFs88Uqh(token);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal Type GetTypeFromHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object ParseEnum(Type enumType, object value)
        {
            // Enum.Parse is case-sensitive here. It throws ArgumentException if enumType is not an
            // enum or value names no member, and it also accepts a numeric string or
            // comma-separated names.
            return System.Enum.Parse(enumType, (string)value);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void StartDownloadHistory2(EnumDownHistoryType _callForm, DateTime startTime, DateTime endTime, object item)
        {
            // The item is cast to ModSwtPoolSyncItem, so any other object throws before the
            // download starts. ModSwtDownHistory2 (a second version of ModSwtDownHistory with the
            // same entry points) stays out of the build as a repeat: the built one runs (ruling 9).
            ModSwtDownHistory.StartDownload(_callForm, startTime, endTime, (ModSwtPoolSyncItem)item);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void StartDownloadHistory(EnumDownHistoryType _callForm, DateTime startTime, DateTime endTime, object item)
        {
            // Makes the same call as StartDownloadHistory2, so either entry point behaves the
            // same.
            ModSwtDownHistory.StartDownload(_callForm, startTime, endTime, (ModSwtPoolSyncItem)item);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void StartDownloadBaiduQuality(EnumDownBaiduQualityDataType _callForm, DateTime startTime, DateTime endTime, object item)
        {
            // item must be a ModSwtPoolSyncItem, or the cast throws before
            // ModSwtDownBaiduQuality.StartDownload runs.
            ModSwtDownBaiduQuality.StartDownload(_callForm, startTime, endTime, (ModSwtPoolSyncItem)item);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetFormBorderStyle(object form, FormBorderStyle style) => ((Form)form).FormBorderStyle = style;


        /// <summary>
        /// Bounds covers the whole monitor, while GetWorkingArea below leaves out taskbars and
        /// docked toolbars.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal Rectangle GetScreenBounds(object screen) => ((Screen)screen).Bounds;


        /// <summary>
        /// For a top-level form, Location is in screen coordinates, so a point from GetScreenBounds
        /// or GetWorkingArea can be used directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void SetFormLocation(object form, Point location) => ((Form)form).Location = location;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetPrimaryScreen()
        {
            // PrimaryScreen is returned as object, ready for GetScreenBounds or GetWorkingArea.
            return Screen.PrimaryScreen;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal Rectangle GetWorkingArea(object screen) => ((Screen)screen).WorkingArea;


        /// <summary>
        /// Returns a mouse-capture setting as a plain int; this helper gives its values no meaning.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetMouseCaptureM(object settings) => ((ModSystemSettingInfo)settings).SystemParaSetting_Mousecapture_m;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetMouseCaptureK(object settings) => ((ModSystemSettingInfo)settings).SystemParaSetting_Mousecapture_k;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetMouseChatM(object settings) => ((ModSystemSettingInfo)settings).SystemParaSetting_Mousefchat_m;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal int GetMouseChatK(object settings) => ((ModSystemSettingInfo)settings).SystemParaSetting_Mousefchat_k;


        /// <summary>
        /// Runs script through the HtmlUIForm. ExecuteBrowserJavascript runs it on a
        /// ChromiumBrowser instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal void ExecuteFormJavascript(object form, object script) => ((HtmlUIForm)form).ExecuteJavascript((string)script);


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool StringEquals(object first, object second)
        {
            // The string == operator compares by value, ordinal and case-sensitive. Two nulls are
            // equal, and null never equals an empty string.
            return (string)first == (string)second;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetMenuModel(object args) => ((CfxOnBeforeContextMenuEventArgs)args).Model;


        /// <summary>
        /// index is zero-based, and the bool reports whether an item was removed. Each removal
        /// shifts later items down, so removing several items by index should start from the
        /// highest index.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool RemoveMenuItemAt(object model, int index) => ((CfxMenuModel)model).RemoveAt(index);


        /// <summary>
        /// Clear removes every item, after which AddMenuItem can build the menu again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool ClearMenu(object model) => ((CfxMenuModel)model).Clear();


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetMenuParams(object args) => ((CfxOnBeforeContextMenuEventArgs)args).Params;


        /// <summary>
        /// IsEditable is true when the menu was opened on an editable field, such as a text box.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsEditable(object menuParams) => ((CfxContextMenuParams)menuParams).IsEditable;


        /// <summary>
        /// commandId is the id OnContextMenuCommand reports when this item is chosen, so it must
        /// match the id the command handler checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool AddMenuItem(object model, int commandId, object label) => ((CfxMenuModel)model).AddItem(commandId, (string)label);


        /// <summary>
        /// Returns the text selected when the menu opened, which may be empty; IsNotEmpty can test
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal object GetSelectionText(object menuParams) => ((CfxContextMenuParams)menuParams).SelectionText;


        [MethodImpl(MethodImplOptions.NoInlining)]
        static internal bool IsNotEmpty(object text)
        {
            // text is cast to string, so a non-string value throws before BelnoRix.IsNotEmpty
            // runs.
            return BelnoRix.IsNotEmpty((string)text);
        }

    }

}
