/*
 * Handles calls from the embedded Chromium page and from its resource responses, using
 * application-wide state held on AsApplication: user info, saved screen layouts, the current chat,
 * the sync task pool and system settings. Each V8 handler reads its input from the first
 * JavaScript argument, a JSON string, or from shared state. It answers either by setting the
 * call's return value or by running a script back in the page through ExecuteJavascript. The two
 * download handlers take a JObject holding "Url", "MoudleDomain" and two tick counts, find the
 * matching pool item and start the chosen download. Each handler catches its own exceptions; some
 * log them and some drop them silently.
 */
using Chromium.Event;
using Dapper;
using Microsoft.Win32;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Chromium;
using Chromium.Remote.Event;
using Chromium.Remote;
using EllaTec.Codes.Common.ScreenLayout;
using static EllaTec.Codes.Common.OSVersionUtil;

namespace EllaTec {
    public partial class frmMain : HtmlUIForm {

        #region
        /// <summary>
        /// Returns the application's OS version to the page as the integer value of its enum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void callH5GetOSisWin10(object sender, CfrV8HandlerExecuteEventArgs e) {
            try {
                e.SetReturnValue(CfrV8Value.CreateInt((int)AsApplication.OSVersion));
            }
            catch (Exception ex) {
                ErrorLog.AddErrorLog(ex, "callH5GetOSisWin10 0006");
                // On any failure the page still gets a number, EnumOSVersion.Unknown, so the
                // script always receives a return value.
                e.SetReturnValue(CfrV8Value.CreateInt((int)EnumOSVersion.Unknown));
            }
        }
        #endregion

        #region
        /// <summary>
        /// The layout this window has now (size, place and screen), for the account signed in.
        /// </summary>
        private EllaTec.Codes.Common.ScreenLayout.FormLayoutInfo RealScreenLayout
        {
            // Each read builds a new FormLayoutInfo from the signed-in account and this form, so
            // the result reflects the window's current size and position.
            get { return new EllaTec.Codes.Common.ScreenLayout.FormLayoutInfo(AsApplication.UserInfo.AccountSiteID, AsApplication.UserInfo.AccountUserID, this); }
        }

        /// <summary>
        /// Gives the page a layout built from a saved layout and the window's current one. If
        /// nothing is saved, no return value is set at all.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void callH5GetScreenLayout(object sender, CfrV8HandlerExecuteEventArgs e) {
            try {
                if (AsApplication.psScreenLayout != null && AsApplication.psScreenLayout.Count > 0) {
                    // Only the first saved entry is used, even when the collection holds layouts
                    // for several accounts.
                    KeyValuePair<string, EllaTec.Codes.Common.ScreenLayout.FormLayoutInfo> keyValuePair = AsApplication.psScreenLayout.FirstOrDefault();
                    bool flag2 = keyValuePair.Value != null && this.RealScreenLayout != null;
                    if (flag2) {
                        e.SetReturnValue(ScreenLayoutUtil.GetScreenLayoutInfo(keyValuePair.Value, this.RealScreenLayout));
                        // Runs only after a layout has been returned, so the real width and height
                        // are recorded just when the page has been given a layout.
                        ResolutionUtil.SetRealWH(base.Handle);
                    }
                }
            }
            catch (Exception ex) {
                // No return value is set here, so the script receives nothing rather than a
                // partial layout.
                ErrorLog.AddErrorLog(ex, "callH5GetScreenLayout 0005");
            }
        }
        #endregion

        #region H5
        /// <summary>
        /// H5
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void callI1(object sender, CfrV8HandlerExecuteEventArgs e) {
            try {
                // Only the first argument is read, as a JSON string holding "sessionid" and
                // "CloudList".
                bool flag = IsLoggerActivity() && e.Arguments.Length != 0;
                if (flag) {
                    JObject jobject = JsonConvert.DeserializeObject<JObject>(e.Arguments[0].StringValue);
                    JToken jsession = jobject["sessionid"];
                    JToken jtoken = jobject["CloudList"];
                    // Values() yields the children of the CloudList token. A missing "CloudList"
                    // or "sessionid" key gives a null token and a NullReferenceException, which
                    // the empty catch swallows.
                    List<JToken> list = jtoken.Values().ToList<JToken>();
                    StringBuilder stringBuilder = new StringBuilder();
                    // Example: a sessionid of "s1" with a CloudList of ["a","b"] gives
                    // "s1a<br/>b". The session id is followed directly by the first entry, and
                    // "<br/>" goes only between entries.
                    stringBuilder.Append(jsession.ToString());
                    int i = 0;
                    while (i < list.Count) {
                        if (i > 0) {
                            stringBuilder.Append("<br/>");
                        }
                        stringBuilder.Append(list[i].ToString());
                        i++;
                    }
                    // JsonConvert.ToString wraps the text as a quoted, escaped JavaScript string
                    // literal, so quotes or line breaks in the data cannot break the script call.
                    ExecuteJavascript("U1.chatMessage.appendSessionDetailsHistory(" + JsonConvert.ToString(stringBuilder.ToString()) + ")");
                }
            }
            catch (Exception) {
            }
        }
        #endregion

        #region H5
        /// <summary>
        /// H5
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void callI2(object sender, CfrV8HandlerExecuteEventArgs e) {
            // Builds the same text as callI1 but places it on the clipboard instead of sending it
            // to the page. It does nothing unless IsLoggerActivity is true and an argument was
            // passed.
            try {
                bool flag = IsLoggerActivity() && e.Arguments.Length != 0;
                if (flag) {
                    JObject jobject = JsonConvert.DeserializeObject<JObject>(e.Arguments[0].StringValue);
                    JToken jsession = jobject["sessionid"];
                    JToken jtoken = jobject["CloudList"];
                    List<JToken> list = jtoken.Values().ToList<JToken>();
                    StringBuilder stringBuilder = new StringBuilder();
                    // The layout matches callI1: the session id, then the entries separated by
                    // "<br/>".
                    stringBuilder.Append(jsession.ToString());
                    int i = 0;
                    while (i < list.Count) {
                        if (i > 0) {
                            stringBuilder.Append("<br/>");
                        }
                        stringBuilder.Append(list[i].ToString());
                        i++;
                    }
                    // Clipboard access in Windows Forms needs an STA thread, and this callback may
                    // run on another thread: CopyContent sets it on the UI thread.
                    CopyContent(stringBuilder.ToString());
                }
            }
            catch (Exception) {
            }
        }
        #endregion

        #region H5
        /// <summary>
        /// H5
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void callI(object sender, CfrV8HandlerExecuteEventArgs e) {
            // Any failure, such as invalid JSON or a missing key, is dropped silently. In that
            // case getChatList is not called either.
            try {
                bool flag = e.Arguments.Length != 0;
                if (flag) {
                    JObject jobject = JsonConvert.DeserializeObject<JObject>(e.Arguments[0].StringValue);
                    JToken jtoken = jobject["CloudList"];
                    // The cloud list is taken only when the current visitor list
                    // (CurrentChatInfo.TotalVisitor) is null or empty, so an existing local list is
                    // never overwritten; the page is told to refresh either way.
                    bool flag2 = AsApplication.CurrentChatInfo.TotalVisitor == null || AsApplication.CurrentChatInfo.TotalVisitor.Count == 0;
                    if (flag2) {
                        // Each cloud entry is stored as its string form, replacing the null or
                        // empty list.
                        AsApplication.CurrentChatInfo.TotalVisitor = jtoken.Values().Select(x => x.ToString()).ToList();
                    }
                    // The page re-reads the chat list after every call that has an argument,
                    // whether or not the list was replaced.
                    ExecuteJavascript("getChatList()");
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// H5,
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void callUDinitSDK(object sender, CfxOnResourceResponseEventArgs e) {
            // Reacts to a resource response by checking whether it came from one of the pool's
            // configured domains.
            try {
                // Only pool items with DocCount above zero take part. Their WaiFangDomain values
                // form the list of URLs to watch.
                List<string> list = AsApplication.SwtTaskList.GetList().Where((ModSwtPoolSyncItem o) => o.SwtSettingInfo.DocCount > 0).Select(xu => xu.SwtSettingInfo.WaiFangDomain).ToList();
                // This is an exact string comparison against the full request URL. A URL that
                // differs in any way, such as a path, query or trailing slash, is ignored.
                bool flag = list.Contains(e.Request.Url);
                if (flag) {
                    // Only status 200 counts as success. Any other status, including other 2xx
                    // codes, runs the false timer task.
                    bool flag2 = e.Response.Status == 200;
                    if (flag2) {
                        ExecuteJavascript("jupaperlactivity_timer_task()");
                    }
                    else {
                        ExecuteJavascript("jupaperlactivityfalse_timer_task()");
                    }
                }
            }
            catch (Exception ex) {
                ErrorLog.AddErrorLog(ex, "callUDinitSDK ");
            }
        }
        #endregion

        #region
        /// <summary>
        /// Returns one of two fixed tags, chosen by the XiaZaimuLucId setting: 1 selects the
        /// environment-variable message, and any other value selects "com.swt.browser".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetBrowserTag() {
            bool flag = AsApplication.SystemSettingInfo.XiaZaimuLucId == 1;
            string result;
            if (flag) {
                result = "You can select your browser by setting Environment Variable - SPIDER_BROWSER";
            }
            else {
                result = "com.swt.browser";
            }
            return result;
        }
        #endregion

        #region
        /// <summary>
        /// The key of the account (user id) beside "Url" (the site id) in the download data.
        /// </summary>
        private const string Key_MoudleDomain = "MoudleDomain";

        /// <summary>
        /// URL
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleDownLoadXMLByHttp(JObject jb, string M) {
            // The JSON gives the pool item's two keys and a time range, and M names the download
            // type. Any parse or lookup error is logged under this tag.
            try {
                ErrorLog.AddLog("SWTw2" + jb["Url"] + "-" + M);
                JToken jn = jb["Url"];
                string platfrom = (string)ToObjectString(jn);
                JToken jd = jb[Key_MoudleDomain];
                string domain = (string)ToObjectString(jd);
                JToken jtime = jb["DocTypeInitTime"];
                // A null value reads as 0, which the range check below then
                // rejects.
                long initTime = ToLongZero(jtime);
                JToken test = jb["DocTypeEndTime"];
                long endTime = ToLongZero(test);
                DateTime dtEnd;
                // The values are read as DateTime ticks, not Unix seconds. Zero gives
                // DateTime.MinValue, and a negative value throws and lands in the catch.
                DateTime dtInit = new DateTime(initTime);
                dtEnd = new DateTime(endTime);
                ModSwtPoolSyncItem mspsi = AsApplication.SwtTaskList.Get(platfrom, domain);
                // M must be an EnumDownHistoryType name. It is parsed before the range check, so
                // an unknown name fails even when the dates would be rejected.
                EnumDownHistoryType downType = (EnumDownHistoryType)ParseEnum(typeof(EnumDownHistoryType), M);
                // Both ticks must be greater than zero. For example, an init time of 0 leaves
                // dtInit at MinValue, and no download starts.
                if (dtInit > DateTime.MinValue && dtEnd > DateTime.MinValue) {
                    // TimestampHelper.IsLoggerActivity picks the downloader, as in
                    // CefAsyncAccounts; both receive the same type, range and pool item.
                    if (IsLoggerActivity()) {
                        StartDownloadHistory2(downType, dtInit, dtEnd, mspsi);
                    }
                    else {
                        StartDownloadHistory(downType, dtInit, dtEnd, mspsi);
                    }
                }
            }
            catch (Exception e) {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(e, "HandleDownLoadXMLByHttp 0004");
            }
        }

        /// <summary>
        /// Follows the same steps as HandleDownLoadXMLByHttp, but M selects an
        /// EnumDownBaiduQualityDataType. There is no IsLoggerActivity branch: only
        /// StartDownloadBaiduQuality is used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleDownLoadFormsByHttp(JObject jb, string M) {
            try {
                ErrorLog.AddLog("SWTw3" + jb["Url"] + "-" + M);
                JToken jn = jb["Url"];
                string platfrom = (string)ToObjectString(jn);
                JToken jd = jb[Key_MoudleDomain];
                string domain = (string)ToObjectString(jd);
                JToken jtime = jb["DocTypeInitTime"];
                long initTime = ToLongZero(jtime);
                JToken end = jb["DocTypeEndTime"];
                long endTime = ToLongZero(end);
                DateTime dtEnd;
                DateTime dtInit = new DateTime(initTime);
                dtEnd = new DateTime(endTime);

                ModSwtPoolSyncItem mspsi = AsApplication.SwtTaskList.Get(platfrom, domain);
                if (dtInit > DateTime.MinValue && dtEnd > DateTime.MinValue) {
                    // The enum is parsed inside the date check, so an invalid M only throws once
                    // both ticks are positive.
                    StartDownloadBaiduQuality((EnumDownBaiduQualityDataType)ParseEnum(typeof(EnumDownBaiduQualityDataType), M), dtInit, dtEnd, mspsi);
                }
            }
            catch (Exception e) {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(e, "HandleDownLoadXMLByHttp 0004");
            }
        }
        #endregion
    }
}
