/*
 * Exposes a set of named host functions to page script: each call is dispatched by name onto a
 * thread-pool worker. Depending on the name, the worker reads or updates shared SystemPara state,
 * drives WinForms windows, or runs script in the main browser. The last script argument is taken
 * as a sign, and many replies put it before a colon. Each reply is handed, together with
 * SetReturnValue and a value factory, to ca.Ext rather than written into retval. Window actions
 * look a form up by name and marshal onto its UI thread with Control.Invoke. A thrown exception is
 * logged through DaoLog.Ins, and then no reply is sent unless the case catches it and answers
 * anyway.
 */
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Chromium.Remote;
using Chromium.Remote.Event;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.ScreenLayout;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {
        public CefAsyncHome()
        {
           
        }
        public const string Name = "CefAsyncHome";

        public override string get_Name()
        {
            return Name;
        }

        /// <summary>
        /// Dispatches one script call by name. The work is queued on the thread pool, so this
        /// method returns at once without touching retval or exception. Each case that answers does
        /// so later, through ca.Ext. Cases index args by position and expect the caller to supply
        /// them. The sign is always the last element, so the leading arguments are args[0], args[1]
        /// and so on.
        /// </summary>
        public override void get_Function(string name, CfrV8Value obj, CfrV8Value[] args, CfrV8Value retval, string exception)
        {
            // Everything below runs on a pool thread, not on the browser or UI thread. That is why
            // window work goes through Control.Invoke and clipboard access needs its own STA
            // thread.
            ThreadPool.QueueUserWorkItem(delegate
            {
                // The caller's sign is the last argument. Many replies are built as sign + ':' +
                // payload, while some cases return a bare value or nothing.
                string sign = args[args.Length-1].StringValue;
                // An exception that escapes a case's own catch lands in the outer catch below,
                // which logs it; that case then sends no reply.
                try
                {
                    // A name that matches no case falls through the switch and does nothing, not
                    // even a reply.
                    switch (name)
                    {

                        case "GlobalAPPSynchronousInfo":

                            // Snapshot of the shared synchronous-info string, taken on this worker
                            // thread.
                            var estr = SystemPara.DataInfoSynchronous;

                            // The factory wraps its own parameter as a plain V8 string, with no
                            // sign prefix.
                            ca.Ext((SetReturnValue, sign, estr => CfrV8Value.CreateString(estr)));
                            break;
                        case "GlobalAPPSetFormWidth":
                            try
                            {
                                // Any exception here is swallowed by the empty catch below without
                                // logging, so the caller gets no reply.
                                var w = this.Browser.Width;
                                // A width of 0 or less sends no reply. A break inside the try
                                // still leaves the whole switch, not just the try.
                                if (w < 1)
                                {
                                    break;
                                }
                                // The reply is a bare integer, without the sign prefix.
                                ca.Ext((SetReturnValue, sign, w => CfrV8Value.CreateInt(w)));
                            }
                            catch
                            {

                            }
                            break;
                        case "GlobalAPPDataSyncDataServer":
                            try
                            {
                                // Formats SystemPara.SwtConfigChat_Data through DaoModFormat. A
                                // failure here or during serialization is logged under this case's
                                // name.
                                var c = DaoModFormat.Ins.FormatModToCfrV8Value(SystemPara.SwtConfigChat_Data);
                                // The factory JSON-serializes its parameter with Json.NET and
                                // prefixes the sign. For example, sign 7 and a value serializing
                                // to {"a":1} give the string 7:{"a":1}.
                                ca.Ext((
                                    SetReturnValue,
                                    sign,
                                    ch => CfrV8Value.CreateString(sign + ":" + JsonConvert.SerializeObject(ch))
                                ));
                            }
                            catch (Exception ex)
                            {
                                // Per-case logs put the timestamp, the case name and the full
                                // exception text into one entry at level 1. After such a failure
                                // no reply is sent.
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPDataSyncDataServer：*_*：" + ex.ToString(), 1);
                            }
                            break;
                        case "GlobalAPPGetFormatSwtPoolLists":
                            try
                            {
                                // Formats the shared pool list into its CfrV8Value shape before
                                // the reply is built.
                                var swtPoolLists = DaoModFormat.Ins.FormatModSwtPoolSyncListToCfrV8Value(SystemPara.SwtPoolLists);
                                // The reply shape is sign, colon, then the JSON of the factory's
                                // parameter.
                                ca.Ext((SetReturnValue, sign, swtPoolLists => CfrV8Value.CreateString(sign + ":" + JsonConvert.SerializeObject(swtPoolLists))));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetFormatSwtPoolLists：*_*：" + ex.ToString(), 1);
                            }

                            break;
                        case "GlobalAPPGetFormatSwtPoolFullLists":
                            try
                            {
                                // Same formatter and reply shape as the previous case, but fed
                                // SystemPara.SwtPoolFullLists instead of SwtPoolLists.
                                var swtPoolFullLists = DaoModFormat.Ins.FormatModSwtPoolSyncListToCfrV8Value(SystemPara.SwtPoolFullLists);
                                ca.Ext((SetReturnValue, sign, swtPoolFullLists => CfrV8Value.CreateString(sign + ":" + JsonConvert.SerializeObject(swtPoolFullLists))));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetFormatSwtPoolFullLists：*_*：" + ex.ToString(), 1);
                            }
                            break;
                        case "GlobalAPPGetFormatSwtFloatWinDataInfo":
                            try
                            {
                                // Formats the shared float-window data with its own DaoModFormat
                                // routine. The reply uses the same sign:JSON shape.
                                var swtFloatWinDataInfo = DaoModFormat.Ins.FormatModSwtFloatWinDataInfoToCfrV8Value(SystemPara.SwtFloatWinDataInfo);
                                ca.Ext((SetReturnValue, sign, swtFloatWinDataInfo => CfrV8Value.CreateString(sign + ":" + JsonConvert.SerializeObject(swtFloatWinDataInfo))));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetFormatSwtFloatWinDataInfo：*_*：" + ex.ToString(), 1);
                            }
                            break;
                        case "GlobalAPPGetFormatSwtTransferGroupLists":
                            try
                            {
                                // Transfer-group list formatter, with the same sign:JSON reply
                                // shape and the same logging on failure.
                                var swtTransferGroupLists = DaoModFormat.Ins.FormatModSwtTransferGroupItemListToCfrV8Value(SystemPara.SwtTransferGroupLists);
                                ca.Ext((SetReturnValue, sign, swtTransferGroupLists => CfrV8Value.CreateString(sign + ":" + JsonConvert.SerializeObject(swtTransferGroupLists))));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetFormatSwtTransferGroupLists：*_*：" + ex.ToString(), 1);
                            }
                            break;
                        case "GlobalAPPGetFormatSwtPoolCommonTransferGroupLists":
                            try
                            {
                                // Common transfer-group detail list formatter, following the same
                                // pattern as the cases above.
                                var swtPoolCommonTransferGroupLists = DaoModFormat.Ins.FormatModSwtPoolCommonTransferGroupDetailItemListToCfrV8Value(SystemPara.SwtPoolCommonTransferGroupLists);
                                ca.Ext((SetReturnValue, sign, swtPoolCommonTransferGroupLists
                                        =>
                                        CfrV8Value.CreateString(sign + ":" + JsonConvert.SerializeObject(swtPoolCommonTransferGroupLists))));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetFormatSwtPoolCommonTransferGroupLists：*_*：" + ex.ToString(), 1);
                            }
                            break;
                        case "GlobalAPPGetSwtVisitorToCef":
                            try
                            {
                                // Looks up one entry of the full pool list by the first two
                                // arguments, each passed through compile first.
                                var swtVisitorInfo = SystemPara.SwtPoolFullLists.Get(compile(args[0].StringValue), compile(args[1].StringValue));
                                // A missing entry replies with an empty string and no sign prefix.
                                // The break leaves the switch, so the formatting below is skipped.
                                if (swtVisitorInfo == null)
                                {
                                    ca.Ext((SetReturnValue, sign, swtVisitorInfo =>
                                        CfrV8Value.CreateString("")));
                                    break;
                                }
                                var swtPoolItem = DaoModFormat.Ins.FormatModSwtPoolSyncItemToCfrV8Value(swtVisitorInfo);
                                // A found entry replies as sign, colon and the JSON of the
                                // factory's parameter.
                                ca.Ext((SetReturnValue, sign, swtVisitorInfo =>
                                        CfrV8Value.CreateString(sign + ":" + JsonConvert.SerializeObject(swtVisitorInfo)))
                                    );
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetSwtVisitorToCef：*_*：" + ex.ToString(), 1);
                            }
                            break;
                        case "GlobalAPPGetWeatherInfoToCef":
                            // Passed on as a bare string, without the sign prefix.
                            var weatherInfo = SystemPara.CurrentWeatherInfoToCef;
                            ca.Ext((SetReturnValue, sign, weatherInfo => CfrV8Value.CreateString(weatherInfo)));
                            break;
                        case "GlobalAPPSetWindowsFullscreen":
                            // The argument count picks the mode. A lone argument, which can only
                            // be the sign, replies false. Three arguments act on a window. Any
                            // other count sends no reply at all.
                            switch (args.Length)
                            {
                                case 1:
                                    ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateBool(false)));
                                    break;
                                case 3:
                                    // The compiled first argument names the window; when no such
                                    // form exists the reply is false.
                                    var winform = appLrFormsUtil.GetWinFormByFormName(compile(args[0].StringValue));

                                    if (winform == null)
                                    {
                                        ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateBool(false)));
                                    }
                                    else
                                    {
                                        // Control.Invoke runs the delegate on the window's UI
                                        // thread and blocks this worker until it finishes, so true
                                        // is sent only after the change has run.
                                        winform.Invoke(new ManageForm.DelegateManageSetWindowsFullscreen(
                                        (args[1].BoolValue), (args[2].IntValue), winform));
                                        ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateBool(true)));
                                    }
                                    break;
                            }
                            break;
                        case "GlobalAPPGetWinFormStates":
                            // Bare integer from ScreenLayoutUtil, without the sign prefix.
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateInt(EllaTec.Codes.Common.ScreenLayout.ScreenLayoutUtil.GetWinFormStates())));
                            break;
                        // Both the set and get names fall through to the same read. The set name
                        // changes nothing and just returns the current SystemPara.NODE_UDID.
                        case "GlobalAPPSetNODEUDID":
                        case "GlobalAPPGetNODEUDID":
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(SystemPara.NODE_UDID)));
                            break;
                        case "GlobalAPPGetPageColorThemes":
                            // ToString takes a snapshot of the shared builder before the reply
                            // factory runs.
                            var sbInfo = SystemPara.Sb_PageColorThemes.ToString();
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sbInfo)));

                            break;
                        case "GlobalAPPGetSystemParaSettingSaveJson":
                            // Serializes the shared setting compactly, with no whitespace, and
                            // prefixes the sign.
                            var moinfo = SystemPara.SystemParaSetting.ToJObject().ToString(Formatting.None);
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + moinfo)));

                            break;
                        case "GlobalAPPGetPageColorTheme":
                            try
                            {
                                // Each getter below formats the shared setting afresh and reads
                                // one field. The two string fields reply with the sign prefix; the
                                // integer fields reply with a bare int built from the lambda's
                                // parameter.
                                var pageColorTheme = DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_PageColorTheme;
                                ca.Ext((SetReturnValue, sign, pageColorTheme => CfrV8Value.CreateString(sign + ":" + pageColorTheme)));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetPageColorTheme：*_*：" + ex.ToString(), 1);
                            }

                            break;
                        case "GlobalAPPGetPageColorThemeCustom":
                            try
                            {
                                var pageColorThemeCustom = DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_PageColorThemeCustom;
                                ca.Ext((SetReturnValue, sign, pageColorThemeCustom => CfrV8Value.CreateString(sign + ":" + pageColorThemeCustom)));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetPageColorThemeCustom：*_*：" + ex.ToString(), 1);
                            }

                            break;
                        case "GlobalAPPGetPageType":
                            try
                            {
                                var pageType = DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_PageType;
                                // Integer reply without the sign prefix; the same holds for the
                                // location, custom-open and font-size getters below.
                                ca.Ext((SetReturnValue, sign, pageType => CfrV8Value.CreateInt(pageType)));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetPageType：*_*：" + ex.ToString(), 1);
                            }
                            break;
                        case "GlobalAPPGetPageLocationType":
                            try
                            {
                                var pageLocationType = DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_PageLocationType;
                                ca.Ext((SetReturnValue, sign, pageLocationType => CfrV8Value.CreateInt(pageLocationType)));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetPageLocationType：*_*：" + ex.ToString(), 1);
                            }

                            break;
                        case "GlobalAPPGetPageColorThemeCustomOpen":
                            try
                            {
                                var pageColorThemeCustomOpen = DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_PageColorThemeCustomOpen;
                                ca.Ext((SetReturnValue, sign, pageColorThemeCustomOpen => CfrV8Value.CreateInt(pageColorThemeCustomOpen)));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetPageColorThemeCustomOpen：*_*：" + ex.ToString(), 1);
                            }
                            break;
                        case "GlobalAPPGetFontSize":
                            try
                            {
                                var fontSize = DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_FontSize;
                                ca.Ext((SetReturnValue, sign, fontSize => CfrV8Value.CreateInt(fontSize)));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetFontSize：*_*：" + ex.ToString(), 1);
                            }

                            break;
                        case "GlobalAPPGetInnerData":
                            #region  GlobalAPPGetInnerData
                            // Builds the startup payload from three shared lookups: the pool list,
                            // transfer groups keyed by site id, and common transfer groups keyed
                            // by group id. The references are taken once here, so every loop below
                            // reads the same objects.
                            var SwtPoolLists = SystemPara.SwtPoolLists;

                            var SwtTransferGroupLists = SystemPara.SwtTransferGroupLists;

                            var SwtPoolCommonTransferGroupLists = SystemPara.SwtPoolCommonTransferGroupLists;

                            var sbInner_ColorThemes = new StringBuilder();

                            // Copies the shared colour-theme builder's current text, so later
                            // changes to that builder do not alter this payload.
                            sbInner_ColorThemes.Append(SystemPara.Sb_PageColorThemes.ToString());

                            var systemParaSetting = SystemPara.SystemParaSetting;

                            ModSystemSettingInfo sysinfo;

                            // The first choice is a detached settings object: the setting becomes
                            // a JObject and is deserialized into a new ModSystemSettingInfo. If
                            // that fails, the error is logged and DaoModFormat's formatted view is
                            // used instead.
                            try
                            {
                                var JsonSettingsave = systemParaSetting.ToJObject();
                                sysinfo = JsonConvert.DeserializeObject<ModSystemSettingInfo>(JsonSettingsave.ToString());
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetInnerData：*_*：" + ex.ToString(), 1);
                                sysinfo = DaoModFormat.Ins.FormatModSystemSettingInfo(systemParaSetting);
                            }

                            var sbInner = new StringBuilder();

                            // Each setting becomes a key:"value" pair with a trailing comma,
                            // quoted as a string even when numeric. For example, FontSize 14 gives
                            // GlobalParaSetting_FontSize:"14",
                            sbInner.Append("GlobalParaSetting_PageColorTheme:\"" + sysinfo.GlobalParaSetting_PageColorTheme + "\",");
                            sbInner.Append("GlobalParaSetting_PageColorThemeCustom:\"" + sysinfo.GlobalParaSetting_PageColorThemeCustom + "\",");
                            sbInner.Append("GlobalParaSetting_PageType:\"" + sysinfo.GlobalParaSetting_PageType + "\",");
                            sbInner.Append("GlobalParaSetting_PageLocationType:\"" + sysinfo.GlobalParaSetting_PageLocationType + "\",");
                            sbInner.Append("GlobalParaSetting_PageColorThemeCustomOpen:\"" + sysinfo.GlobalParaSetting_PageColorThemeCustomOpen + "\",");
                            sbInner.Append("GlobalParaSetting_FontSize:\"" + sysinfo.GlobalParaSetting_FontSize + "\",");
                            sbInner.Append("GlobalParaSetting_DpiAwareness:\"" + sysinfo.GlobalParaSetting_DpiAwareness + "\",");
                            sbInner.Append("GlobalParaSetting_FormScaling:\"" + sysinfo.GlobalParaSetting_FormScaling + "\",");
                            sbInner.Append("GlobalParaSetting_CefZoomLevel:\"" + sysinfo.GlobalParaSetting_CefZoomLevel + "\",");
                            // Appends one block of script statements per pool entry, in the order
                            // the Values enumeration yields them.
                            foreach (var item in SwtPoolLists.Values)
                            {
                                // Formats the entry into the model used by the type switch, the
                                // transfer-group merge and the JSON below.
                                var modt = DaoModFormat.Ins.FormatModSwtPoolSyncItem(item);

                                // Any entry not flagged IsAdmin is set to type 4 whatever its own
                                // type was, so it lands in the Public branch of the switch below.
                                if (item.IsAdmin == false)
                                {
                                    modt.Type = "4";
                                }

                                // Transfer groups are attached only when the site has an entry in
                                // the transfer-group lookup. A site without one keeps whatever
                                // TransferGroupLists the formatter gave it.
                                if (SwtTransferGroupLists.ContainsKey(item.SiteId))
                                {
                                    foreach (var item2 in SwtTransferGroupLists[item.SiteId].TransferGroupLists.Values)
                                    {
                                        var modt2 =
                                            DaoModFormat.Ins.FormatModSwtPoolCommonTransferGroupDetailItem(item2);

                                        // Users of the matching common group are appended to the
                                        // detail item. A group id missing from the common lookup
                                        // leaves that item's user list as formatted.
                                        if (SwtPoolCommonTransferGroupLists.ContainsKey(item2.PoolCommonTransferGroupID))
                                        {
                                            foreach (var item3 in SwtPoolCommonTransferGroupLists[item2.PoolCommonTransferGroupID].GroupUserLists.Values)
                                            {
                                                var item4 = item3;

                                                modt2.GroupUserLists.Add(item4);
                                            }
                                        }

                                        // Stored under PoolCommonTransferGroupID, the same id used
                                        // for the common-group lookup above.
                                        modt.TransferGroupLists.Add(item2.PoolCommonTransferGroupID, modt2);
                                    }
                                }

                                // Serialized only after the groups are attached, so the JSON
                                // carries the merged transfer groups and their user lists.
                                var modt_Json = DaoModFormat.Ins.FormatModSwtPoolSyncItemToJObject(modt);


                                // Types 2, 3 and 4 each set a single global id and name pair; any
                                // other type adds nothing here. Statements are appended per entry,
                                // so when several entries share a type, the one appended last wins
                                // if the script runs in order.
                                switch (modt.Type)
                                {
                                    case "2":

                                        // SiteId is inserted raw between double quotes, whereas
                                        // Name goes through JsonConvert.ToString, which quotes and
                                        // escapes it. For example, a name He said "hi" becomes "He
                                        // said \"hi\"".
                                        sbInner.Append("lrSwtPool.Global.GlobalSolutionsId" + "=\"" + modt.SiteId + "\";");

                                        sbInner.Append("lrSwtPool.Global.GlobalSolutionsName" + "=" + JsonConvert.ToString(modt.Name) + ";");

                                        break;
                                    case "3":

                                        sbInner.Append("lrSwtPool.Global.GlobalCommonId" + "=\"" + modt.SiteId + "\";");

                                        sbInner.Append("lrSwtPool.Global.GlobalCommonName" + "=" + JsonConvert.ToString(modt.Name) + ";");

                                        break;
                                    case "4":

                                        sbInner.Append("lrSwtPool.Global.GlobalPublicId" + "=\"" + modt.SiteId + "\";");

                                        sbInner.Append("lrSwtPool.Global.GlobalPublicName" + "=" + JsonConvert.ToString(modt.Name) + ";");

                                        break;
                                }

                                // SiteId serves as a property name with dot access, so it is
                                // written unquoted; Name is escaped as a JSON string.
                                sbInner.Append("lrSwtPool.Global.SwtPoolLists." + item.SiteId + "=" + JsonConvert.ToString(item.Name) + ";");

                                sbInner.Append("lrSwtPool.Global.SwtPoolItemByLists." + item.SiteId + "=" + modt_Json.ToString(Formatting.None) + ";");

                                // Starts the site's field list as an empty array, which the loop
                                // below fills by SortID.
                                sbInner.Append("lrSwtPool.Global.SwtPoolItemFiledByLists." + item.SiteId + "=[]" + ";");


                                foreach (var item5 in modt.FiledLists)
                                {
                                    // Path of a field under its site. For example, site s1 and
                                    // code c_category give s1/c_category.
                                    var filedpath = modt.SiteId + "/" + item5.Code;



                                    // Fills the array slot given by SortID with the field's
                                    // display name. SortID values need not be contiguous, because
                                    // plain script array assignment allows gaps.
                                    sbInner.Append("lrSwtPool.Global.SwtPoolItemFiledByLists." + item.SiteId + "[" + item5.SortID + "]=" + JsonConvert.ToString(item5.Name) + ";");

                                    // Only the field whose code is exactly c_category also records
                                    // its Value, inserted raw between double quotes, as the site's
                                    // category default.
                                    if ("c_category".Equals(item5.Code))
                                    {
                                        sbInner.Append("lrSwtPool.Global.SwtPoolItemFiledCategoryDefaultValue." + item.SiteId + "=\"" + item5.Value + "\";");
                                    }

                                    // Keys the same array by the field name as a single-quoted
                                    // literal and maps it to visitor/ plus the path. For example,
                                    // name Phone in site s1 with code c_phone gives
                                    // ['s1']['Phone']='visitor/s1/c_phone'.
                                    sbInner.Append("lrSwtPool.Global.SwtPoolItemFiledByLists['" + item.SiteId + "'][" + JsonConvert.ToString(item5.Name, '\'') + "]='visitor/" + filedpath + "';");

                                    // Keys by the raw field code instead and maps it to the path
                                    // without the visitor/ prefix.
                                    sbInner.Append("lrSwtPool.Global.SwtPoolItemFiledByListsEN['" + item.SiteId + "']['" + item5.Code + "']='" + filedpath + "';");
                                }

                            }

                            // Wraps everything in one brace-delimited text of key:value pairs. The
                            // statements from sbInner and the colour-theme text are embedded as
                            // values without extra quoting.
                            var sbInnerdata = new StringBuilder();

                            sbInnerdata.Append("{");



                            sbInnerdata.Append("lrSwtPool.Global.SaveCType:\"4\",");

                            // Float-window state and the two robot texts are read from SystemPara
                            // at this moment and inserted raw between double quotes.
                            sbInnerdata.Append("lrSwtPool.Global.SwtFloatWindowCurCurrentID:\"" + SystemPara.SwtFloatWindowCurCurrentID + "\",");

                            sbInnerdata.Append("lrSwtPool.Global.SwtFloatWindowCurCurrentType:\"" + SystemPara.SwtFloatWindowCurCurrentType + "\",");

                            sbInnerdata.Append("lrSwtPool.Global.SwtFloatWindowCurCurrentTransferType:\"" + SystemPara.SwtFloatWindowCurCurrentTransferType + "\",");


                            sbInnerdata.Append("lrSwtPool.Global.GlobalSwtRobotText:\"" + SystemPara.SwtRobotText + "\",");

                            sbInnerdata.Append("lrSwtPool.Global.GlobalSwtRobotAutoWordText:\"" + SystemPara.SwtRobotAutoWordText + "\",");


                            sbInnerdata.Append("lrSwtPool.Global.GlobalSwtPoolSysteXiaoShou_Dic:" + sbInner.ToString() + ",");

                            sbInnerdata.Append("lrSwtPool.Global.GlobalXHstypeMoveSidCustomer_Dic:" + sbInner_ColorThemes.ToString() + ",");

                            // Last pair, with no trailing comma. The setting is serialized again
                            // here from the shared object, not from sysinfo.
                            sbInnerdata.Append("lrSwtPool.Global.GlobalInnerData:" + systemParaSetting.ToJObject().ToString(Formatting.None));

                            sbInnerdata.Append("}");

                            // The payload is pushed only by a call that finds the flag false. The
                            // flag is set before the script runs, so later calls build the string
                            // but push nothing. This case never answers through ca.Ext.
                            if (SystemPara.GlobalSubscriptionPushIniLoading == false)
                            {
                                SystemPara.GlobalSubscriptionPushIniLoading = true;

                                // JsonConvert.ToString with a single quote turns the whole payload
                                // into one script string literal, escaping its quotes and line
                                // breaks. That literal is passed with 'init' to SiteMessage_Mouse.
                                string shtml = "lrSWT.SiteMessage_Mouse('init'," + JsonConvert.ToString(sbInnerdata.ToString(), '\'') + ");";

                                ChromiumWebBrowser.I._browser.ExecuteJavascript(shtml);

                                // Issued in the same browser right after the init call.
                                ChromiumWebBrowser.I._browser.ExecuteJavascript("lrSwtPool.User.UpDateSoundBtn();");



                            }

                            #endregion
                            break;
                        case "GlobalAPPGetSystemSettingJson":
                            #region  GlobalAPPGetSystemSettingJson
                            // Repeats the GetInnerData build, but reads settings only through
                            // DaoModFormat's formatted view. Unlike that case, its settings list
                            // has no PageLocationType entry.
                            var SwtPoolLists2 = SystemPara.SwtPoolLists;
                            var SwtTransferGroupLists2 = SystemPara.SwtTransferGroupLists;
                            var SwtPoolCommonTransferGroupLists2 = SystemPara.SwtPoolCommonTransferGroupLists;
                            var sbInner_ColorThemes2 = SystemPara.Sb_PageColorThemes;
                            var systemParaSetting2 = SystemPara.SystemParaSetting;
                            ModSystemSettingInfo sysinfo2;
                            sysinfo2 = DaoModFormat.Ins.FormatModSystemSettingInfo(systemParaSetting2);
                            var sbInner2 = new StringBuilder();
                            sbInner2.Append("GlobalParaSetting_PageColorTheme:\"" + sysinfo2.GlobalParaSetting_PageColorTheme + "\",");
                            sbInner2.Append("GlobalParaSetting_PageColorThemeCustom:\"" + sysinfo2.GlobalParaSetting_PageColorThemeCustom + "\",");
                            sbInner2.Append("GlobalParaSetting_PageType:\"" + sysinfo2.GlobalParaSetting_PageType + "\",");
                            sbInner2.Append("GlobalParaSetting_PageColorThemeCustomOpen:\"" + sysinfo2.GlobalParaSetting_PageColorThemeCustomOpen + "\",");
                            sbInner2.Append("GlobalParaSetting_FontSize:\"" + sysinfo2.GlobalParaSetting_FontSize + "\",");
                            sbInner2.Append("GlobalParaSetting_DpiAwareness:\"" + sysinfo2.GlobalParaSetting_DpiAwareness + "\",");
                            sbInner2.Append("GlobalParaSetting_FormScaling:\"" + sysinfo2.GlobalParaSetting_FormScaling + "\",");
                            sbInner2.Append("GlobalParaSetting_CefZoomLevel:\"" + sysinfo2.GlobalParaSetting_CefZoomLevel + "\",");
                            // Same per-entry rules as in GetInnerData: non-admin entries become
                            // type 4, and transfer groups and their users are merged before the
                            // entry is serialized.
                            foreach (var item in SwtPoolLists2.Values)
                            {
                                var modt = DaoModFormat.Ins.FormatModSwtPoolSyncItem(item);
                                if (item.IsAdmin == false)
                                {
                                    modt.Type = "4";
                                }
                                if (SwtTransferGroupLists2.ContainsKey(item.SiteId))
                                {
                                    foreach (var item2 in SwtTransferGroupLists2[item.SiteId].TransferGroupLists.Values)
                                    {
                                        var modt2 = DaoModFormat.Ins.FormatModSwtPoolCommonTransferGroupDetailItem(item2);
                                        if (SwtPoolCommonTransferGroupLists2.ContainsKey(item2.PoolCommonTransferGroupID))
                                        {
                                            foreach (var item3 in SwtPoolCommonTransferGroupLists2[item2.PoolCommonTransferGroupID].GroupUserLists.Values)
                                            {
                                                var item4 = item3;
                                                modt2.GroupUserLists.Add(item4);
                                            }
                                        }
                                        modt.TransferGroupLists.Add(item2.PoolCommonTransferGroupID, modt2);
                                    }
                                }
                                var modt_Json = DaoModFormat.Ins.FormatModSwtPoolSyncItemToJObject(modt);
                                switch (modt.Type)
                                {
                                    case "2":
                                        sbInner2.Append("lrSwtPool.Global.GlobalSolutionsId" + "=\"" + modt.SiteId + "\";");
                                        sbInner2.Append("lrSwtPool.Global.GlobalSolutionsName" + "=" + JsonConvert.ToString(modt.Name) + ";");
                                        break;
                                    case "3":
                                        sbInner2.Append("lrSwtPool.Global.GlobalCommonId" + "=\"" + modt.SiteId + "\";");
                                        sbInner2.Append("lrSwtPool.Global.GlobalCommonName" + "=" + JsonConvert.ToString(modt.Name) + ";");
                                        break;
                                    case "4":
                                        sbInner2.Append("lrSwtPool.Global.GlobalPublicId" + "=\"" + modt.SiteId + "\";");
                                        sbInner2.Append("lrSwtPool.Global.GlobalPublicName" + "=" + JsonConvert.ToString(modt.Name) + ";");
                                        break;
                                }
                                sbInner2.Append("lrSwtPool.Global.SwtPoolLists." + item.SiteId + "=" + JsonConvert.ToString(item.Name) + ";");
                                sbInner2.Append("lrSwtPool.Global.SwtPoolItemByLists." + item.SiteId + "=" + modt_Json.ToString(Formatting.None) + ";");
                                sbInner2.Append("lrSwtPool.Global.SwtPoolItemFiledByLists." + item.SiteId + "=[]" + ";");
                                foreach (var item5 in modt.FiledLists)
                                {
                                    var filedpath = modt.SiteId + "/" + item5.Code;
                                    sbInner2.Append("lrSwtPool.Global.SwtPoolItemFiledByLists." + item.SiteId + "[" + item5.SortID + "]=" + JsonConvert.ToString(item5.Name) + ";");
                                    if ("c_category".Equals(item5.Code))
                                    {
                                        sbInner2.Append("lrSwtPool.Global.SwtPoolItemFiledCategoryDefaultValue." + item.SiteId + "=\"" + item5.Value + "\";");
                                    }
                                    sbInner2.Append("lrSwtPool.Global.SwtPoolItemFiledByLists['" + item.SiteId + "'][" + JsonConvert.ToString(item5.Name, '\'') + "]='visitor/" + filedpath + "';");
                                    sbInner2.Append("lrSwtPool.Global.SwtPoolItemFiledByListsEN['" + item.SiteId + "']['" + item5.Code + "']='" + filedpath + "';");
                                }
                            }
                            var sbInnerdata2 = new StringBuilder();

                            // Taken once. Its compact text is embedded below before the two extra
                            // keys are added, and the reply then serializes this same object with
                            // those keys.
                            var globalInnerData = systemParaSetting2.ToJObject();

                            sbInnerdata2.Append("{");
                            sbInnerdata2.Append("lrSwtPool.Global.SaveCType:\"4\",");
                            sbInnerdata2.Append("lrSwtPool.Global.GlobalSwtPoolSysteXiaoShou_Dic:" + sbInner2.ToString() + ",");
                            sbInnerdata2.Append("lrSwtPool.Global.GlobalInnerData:" + globalInnerData.ToString(Formatting.None));
                            sbInnerdata2.Append("}");
                            // JObject.Add throws if the setting already holds a property of that
                            // name. The outer catch then logs the error and no reply is sent.
                            globalInnerData.Add("XHLockAPPController_open", SystemPara.SwtChatLockScreenController);
                            globalInnerData.Add("ShieldCtrl_Alt_DeleteController_open", true);

                            #endregion
                            // JToken.ToString() with no arguments produces indented JSON, unlike
                            // the compact Formatting.None text used elsewhere in this method.
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + globalInnerData.ToString())));
                            break;
                        case "GlobalAPPSetPageColorThemeJson":
                            // A non-empty first argument is run verbatim as script in the main
                            // browser, and an empty one does nothing. No reply is sent.
                            if (string.IsNullOrEmpty(args[0].StringValue) == false) ChromiumWebBrowser.I._browser.ExecuteJavascript(args[0].StringValue);
                            break;
                        case "GlobalAPPSetPageColorThemeCustom":
                            // Each setter below assigns one field on the object that
                            // FormatModSystemSettingInfo returns for the shared setting, and none
                            // sends a reply. This string input passes through compile; the numeric
                            // setters read the V8 value directly.
                            DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_PageColorThemeCustom = compile(args[0].StringValue);
                            break;
                        case "GlobalAPPSetPageLocationType":
                            DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_PageLocationType = args[0].IntValue;
                            break;
                        case "GlobalAPPSetPageColorThemeCustomOpen":
                            DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_PageColorThemeCustomOpen = args[0].IntValue;
                            break;
                        case "GlobalAPPSetFontSize":
                            DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_FontSize = args[0].IntValue;
                            break;
                        case "GlobalAPPSetDpiAwareness":
                            DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_DpiAwareness = args[0].IntValue;
                            break;
                        case "GlobalAPPSetFormScaling":
                            // Scaling and zoom read DoubleValue, unlike the integer setters around
                            // them.
                            DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_FormScaling = args[0].DoubleValue;
                            break;
                        case "GlobalAPPSetCefZoomLevel":
                            DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_CefZoomLevel = args[0].DoubleValue;
                            break;
                        case "GlobalAPPSaveGlobalPara":
                            // Persists the global parameters through AppConfigClass. None of the
                            // setters here call this themselves.
                            AppConfigClass.SaveGlobalPara();
                            break;
                        case "GlobalAPPSetPageType":
                            DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_PageType = args[0].IntValue;
                            break;
                        case "GlobalAPPGetSwtVisitorByIDToCef":
                            try
                            {
                                // Same as GlobalAPPGetSwtVisitorToCef, but the lookup uses
                                // GetByXuNiID on the compiled first two arguments.
                                var swtVisitorInfo = SystemPara.SwtPoolFullLists.GetByXuNiID(compile(args[0].StringValue), compile(args[1].StringValue));
                                if (swtVisitorInfo == null)
                                {
                                    ca.Ext((SetReturnValue, sign, swtVisitorInfo =>
                                        CfrV8Value.CreateString("")));
                                    break;
                                }
                                var swtPoolItem = DaoModFormat.Ins.FormatModSwtPoolSyncItemToCfrV8Value(swtVisitorInfo);
                                ca.Ext((SetReturnValue, sign, swtVisitorInfo =>
                                        CfrV8Value.CreateString(sign + ":" + JsonConvert.SerializeObject(swtVisitorInfo)))
                                    );
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetSwtVisitorByIDToCef：*_*：" + ex.ToString(), 1);
                            }
                            break;
                        case "GlobalAPPGetSwtVisitorByMutiIDToCef":
                            try
                            {
                                // The GetByXuNiID result goes straight into the list-to-JObject
                                // formatter. A failure in either call is logged and sends no
                                // reply.
                                var swtVisitorInfo = DaoModFormat.Ins.FormatModSwtPoolSyncListToJObject(SystemPara.SwtPoolFullLists.GetByXuNiID(compile(args[0].StringValue), compile(args[1].StringValue)));
                                ca.Ext((SetReturnValue, sign, swtVisitorInfo => CfrV8Value.CreateString(sign + ":" + JsonConvert.SerializeObject(swtVisitorInfo))));
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetSwtVisitorByMutiIDToCef：*_*：" + ex.ToString(), 1);
                            }
                            break;

                        case "GlobalAPPIsFunctionAuth":
                            // Starts false, so a failed lookup or cast still replies false instead
                            // of leaving the caller without an answer.
                            var isauth = false;
                            try
                            {
                                // The second argument's integer is cast to EnumSwtFunctionAuth.
                                // Such a cast does not throw, even for values that match no
                                // member.
                                isauth = SystemPara.SwtFunctionAuthLists.IsAuth((EnumSwtFunctionAuth)args[1].IntValue);
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPIsFunctionAuth：*_*：" + ex.ToString(), 1);

                            }
                            ca.Ext((SetReturnValue, sign,
                                                    GlobalAPPIsFunctionAuth => CfrV8Value.CreateBool(isauth)));
                            break;
                        case "GlobalAPPGetRobotLists":
                            #region 机器人服务

                            // Builds one i-dropdown element per robot, with id and name
                            // HTML-encoded; with no robots the text stays empty.
                            var robotinfos = new StringBuilder();

                            foreach (var item in SystemPara.RobotInfos)
                            {
                                robotinfos.Append("<i-dropdown data-RobotID='" + WebUtility.HtmlEncode(item.Id) + "' class='dropdown_robotwenben' title='双击插入话语内容'>");
                                robotinfos.Append("<i class='chatToolIcon iconfont  icon-31'></i>");
                                robotinfos.Append("<b>" + WebUtility.HtmlEncode(item.Name) + "</b>");
                                robotinfos.Append("</i-dropdown>");
                            }
                            
                            // SerializeObject on a string yields a quoted, escaped JSON string, so
                            // the reply is sign:"<html>". An empty robot list gives sign:"".
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + JsonConvert.SerializeObject(robotinfos.ToString()))));

                            #endregion
                            break;
                        case "GlobalAPPGetRobotInfoByID":
                            // Always sent at the end, even when the id is unknown or an error
                            // occurs; it may then be empty or only partly filled.
                            CfrV8Value cv2 = CfrV8Value.CreateObject();

                            try
                            {
                                // The raw first argument is the lookup key, without compile.
                                if (SystemPara.RobotInfoDic.ContainsKey(args[0].StringValue))
                                {
                                    ModRobotItem item = SystemPara.RobotInfoDic[args[0].StringValue];

                                    CfrV8Value c2 = CfrV8Value.CreateObject();

                                    c2.SetValue("RobotInfosID", CfrV8Value.CreateString(item.Id), CfrV8PropertyAttribute.ReadOnly);

                                    c2.SetValue("RobotInfosName", CfrV8Value.CreateString(item.Name), CfrV8PropertyAttribute.ReadOnly);

                                    cv2.SetValue("RobotInfosItem", c2, CfrV8PropertyAttribute.ReadOnly);

                                    if (string.IsNullOrEmpty(item.Words) == false)
                                    {
                                        string wordStr = item.Words;

                                        // Visual Basic Strings.Split splits on the whole five-bar
                                        // delimiter. For example, Hi|||||Bye gives Hi and Bye, and
                                        // text without the delimiter gives one element.
                                        string[] wordParts = Strings.Split(wordStr, "|||||");

                                        // The array is sized to the parts, filled by index, and
                                        // attached only when Words is non-empty.
                                        CfrV8Value wordStrs = CfrV8Value.CreateArray(wordParts.Length);

                                        for (int i = 0; i < wordParts.Length; i++)
                                        {
                                            wordStrs.SetValue(i, CfrV8Value.CreateString(wordParts[i]));
                                        }

                                        cv2.SetValue("RobotInfosWords", wordStrs, CfrV8PropertyAttribute.ReadOnly);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                DaoLog.Ins.AddLog(DateTime.Now.ToString() + "GlobalAPPGetRobotInfoByID：*_*：" + ex.ToString(), 1);
                            }

                            ca.Ext((SetReturnValue, sign,
                                                   GlobalAPPIsFunctionAuth => cv2));
                            break;
                        case "GlobalAPPGetSound":
                            
                            // The configured sound time is turned into text and handed to
                            // try_js_getsound; its result follows the sign.
                            var stime = DaoModFormat.Ins.FormatModSystemSettingInfo(SystemPara.SystemParaSetting).GlobalParaSetting_SoundTime;
                            var content = try_js_getsound(stime.ToString());
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + content)));
                            break;
                        case "GlobalAPPSetForm1TopMost":
                            

                            // The compiled first argument names the form; when no such form exists
                            // the reply is false.
                            var cact = appLrFormsUtil.GetWinFormByFormName(compile(args[0].StringValue));
                            if (cact == null)
                            {
                                ca.Ext((SetReturnValue, sign, win => CfrV8Value.CreateBool(false)));
                                break;
                            }
                            // Runs the delegate on the form's UI thread with the second and third
                            // arguments as booleans, and blocks until it is done before replying
                            // true.
                            cact.Invoke((
                                new frmMain.DelegateSetForm1TopMost(
                                    (args[1].BoolValue)
                                    , (args[2].BoolValue)
                                    , (cact)
                                )));
                            ca.Ext((SetReturnValue, sign, win => CfrV8Value.CreateBool(true)));

                            break;
                        case "GlobalAPPSelectFileForOpen":
                            var cactSelectFileForOpen = appLrFormsUtil.GetWinFormByFormName(compile(args[0].StringValue));
                            if (cactSelectFileForOpen == null)
                            {
                                ca.Ext((SetReturnValue, sign, win => CfrV8Value.CreateString("")));
                                break;
                            }
                            // Invoke returns the delegate's result. A null result makes ToString
                            // throw, and the outer catch then logs the error with no reply.
                            var gpath = cactSelectFileForOpen.Invoke((
                                new frmMain.DelegateSelectFileForOpen(
                                    (cactSelectFileForOpen),
                                    (args[1].IntValue)
                                )));
                            ca.Ext((SetReturnValue, sign, win => CfrV8Value.CreateString(gpath.ToString())));
                            break;
                        case "GlobalAPPSelectFileForSave":
                            var cactSelectFileForSave = appLrFormsUtil.GetWinFormByFormName(compile(args[0].StringValue));
                            if (cactSelectFileForSave == null)
                            {
                                ca.Ext((SetReturnValue, sign, win => CfrV8Value.CreateString("")));
                                break;
                            }
                            // Same as the open-file case, with a third string argument passed to
                            // the save delegate.
                            var gpath2 = cactSelectFileForSave.Invoke((
                                new frmMain.DelegateSelectFileForSave(
                                    (cactSelectFileForSave),
                                    (args[1].IntValue),
                                    (args[2].StringValue)
                                )));
                            ca.Ext((SetReturnValue, sign, win => CfrV8Value.CreateString(gpath2.ToString())));
                            break;
                        case "GlobalAPPPicture":
                            
                            // Needs a form registered under the name ocr. Without it, the fixed
                            // failure text shaped {c:'0',d:'...'} is returned.
                            var ocr_win = appLrFormsUtil.GetWinFormByFormName("ocr");

                            if (ocr_win == null)
                            {
                                ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + "{c:'0',d:'" + "截图失败" + "'}")));
                                break;
                            }

                            // Invoke runs the capture on that form's thread. The as cast turns a
                            // non-string result into null, which is treated as failure.
                            var s1 = ocr_win.Invoke(new DelegateModSwtFloatWindowAction.ScreenShotSpecifiedArea(1,2))
                                as string;


                            if (string.IsNullOrEmpty(s1) == true)
                            {
                                ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + "{c:'0',d:'" + "截图失败" + "'}")));
                            }
                            else
                            {
                                // The success reply is real JSON, {"c":"1","d":...}, indented by
                                // JObject.ToString, whereas the failure text uses single quotes.
                                JObject json = new JObject();

                                json.Add("c", "1");

                                json.Add("d", s1);

                                ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + json.ToString())));
                            }
                            break;
                        case "GlobalAPPGetSysPhoto":
                            Image s2 = null;
                            // Clipboard access needs a single-threaded apartment, and pool threads
                            // are multi-threaded. So a dedicated STA thread reads the image, and
                            // Join waits for it.
                            var clipboardThread = new Thread(() => { s2 = Clipboard.GetImage(); });
                            clipboardThread.SetApartmentState(ApartmentState.STA);
                            clipboardThread.Start();
                            clipboardThread.Join();
                            // No image on the clipboard gives a reply of the sign and colon only.
                            if (s2 == null)
                            {
                                ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + "")));
                                break;
                            }
                            // A fresh GUID file name under DownLoadFilePath keeps repeated pastes
                            // from overwriting one another. The file is saved first and then read
                            // back as base64.
                            var newname = SystemPara.DownLoadFilePath + "/" + StringUtil.GetNewGuid() + ".png";
                            s2.Save(newname);
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + ImageUtil.GetBase64Image(newname))));
                            break;
                        case "GlobalAPPGetSource":
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + SystemPara.DownLoadFilePath)));
                            break;
                        case "GlobalAPPGetSystemVersionValue":
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + Application.ProductVersion)));
                            break;
                        case "GlobalAPPGetSystemWeatherValue":

                            // Only when a frmWeather form exists is its DelegatBtnMinClick
                            // delegate invoked and the bare sign returned; otherwise no reply is
                            // sent.
                            var winweather = appLrFormsUtil.GetWinFormByFormName("frmWeather");
                            if (winweather != null)
                            {
                                winweather.Invoke(new frmWeather.DelegatBtnMinClick(appLrFormsUtil.GetWinFormByFormName("frmWeather")));

                                ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign)));
                            }
                            break;
                        case "GlobalAPPFormatDateTimeByTicks":
                            // TryParse leaves 0 on bad input. The value is truncated to a tick
                            // count and then shifted back by 62135596800 seconds. A result before
                            // DateTime.MinValue, such as from tick 0, makes AddSeconds throw,
                            // which the outer catch logs with no reply.
                            double.TryParse(args[0].StringValue, out double ticksValue);
                            // 将时间戳转换为DateTime对象
                            DateTime dateTime = new DateTime(((Int64)ticksValue)).AddSeconds(-62135596800);
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + BelnoRix.ToDateTimeFormat_YMDXie_String(dateTime))));
                            break;
                        case "GlobalAPPGetTimeNowValue":
                            // Current local time through BelnoRix's YMDXie formatter; the next
                            // case differs only in using the YMD formatter.
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + BelnoRix.ToDateTimeFormat_YMDXie_String(DateTime.Now))));
                            break;
                        case "GlobalAPPGetTimeNowValue2":
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + BelnoRix.ToDateTimeFormat_YMD_String(DateTime.Now))));
                            break;
                        case "GlobalAPPScreenShort":
                            
                            // Hashes the call name plus the current time to the millisecond, then
                            // casts the unsigned hash to int, which wraps large values. For
                            // example, 3000000000 becomes -1294967296.
                            int hash_Scr = (int)HashUtil.ComputeStringHash(name + DateTime.Now.ToString("HHmmssfff"));
                            // The flag is set before ClickBtn starts the capture.
                            StringUtil.IsScreenshots = true;
                            new GlobalControlFloatWindowAction().ClickBtn(hash_Scr.ToString(), (int)EnumSwtActionScreenShotType.Scre, "4", 1);
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + "")));
                            break;
                        case "GlobalAPPGetHash":
                            
                            // Unsigned hash of the compiled argument, sent as decimal text.
                            uint hash = HashUtil.ComputeStringHash(compile(args[0].StringValue));
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + hash.ToString())));
                            break;
                        case "GlobalUpdateClient":
                            // Acts only when the manage form exists, and sends no reply either
                            // way.
                            var winparent = appLrFormsUtil.GetWinFormByFormName("manage");
                            if (winparent != null)
                            {
                                winparent.Invoke(new ManageForm.DelegateOpenUi(name, "客户端升级", 0, true, winparent));
                            }
                            break;
                        case "GlobalAPPOpenForm":
                            // This case and the next both hash the fixed text manage and call
                            // AddTabPanTableChates. They differ only in the last argument: 5 here
                            // and 0 below.
                            var hash3 = HashUtil.ComputeStringHash("manage");
                            new GlobalControlFloatWindowAction().AddTabPanTableChates(hash3.ToString(), 0, 5);
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":")));
                            break;
                        case "GlobalAPPShowInfoBalloonTip":
                            var hash2 = HashUtil.ComputeStringHash("manage");
                            new GlobalControlFloatWindowAction().AddTabPanTableChates(hash2.ToString(), 0, 0);
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":")));
                            break;
                        case "GlobalCOPYText":
                            // compile runs twice on the same argument, once for the clipboard and
                            // once for the echoed reply.
                            LrApplication.SetClipboardText(compile(args[0].StringValue));
                            ca.Ext((SetReturnValue, sign, retval => CfrV8Value.CreateString(sign + ":" + compile(args[0].StringValue))));
                            break;
                        case "GlobalPOSTAPPOpenForm":
                            // Opens or closes a form from five positional arguments. The form type
                            // is EnumFormType.Cef.GetHashCode(), which for an enum is derived from
                            // its underlying value. The fifth argument is passed without compile,
                            // and no reply is sent.
                            appLrFormsUtil.OpenOrCloseNewForm(compile(args[0].StringValue), compile(args[1].StringValue), compile(args[2].StringValue), args[3].IntValue, EnumFormType.Cef.GetHashCode(), args[4].StringValue);
                            break;
                        case "GlobalPOSTAPPOpenForm2":
                            // Nothing happens if no form has the compiled name. Otherwise the
                            // second compiled argument goes to InvokeWinFormByFormName, and no
                            // reply is sent.
                            var winform2 = appLrFormsUtil.GetWinFormByFormName(compile(args[0].StringValue));
                            if (winform2 == null)
                            {
                                break;
                            }
                            appLrFormsUtil.InvokeWinFormByFormName(winform2, compile(args[1].StringValue));
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Catches whatever a case did not handle itself. It logs through AddLogError
                    // without the timestamp and case-name prefix the per-case logs use, and the
                    // caller gets no reply.
                    DaoLog.Ins.AddLogError(e.ToString());
                }
                finally
                {
                }
            });
            

        }
    }
}
