/*
 * Exposes named functions to page JavaScript through a CEF JSObject, and each one links a page
 * action to server calls and to shared application caches. A few handlers answer at once through
 * the V8 return value: the admin flags, the bound operators and the robots by type. The others
 * report back by running script in the main form's iframe, built from a key, a JSON result from
 * BuildResult and a payload. Webhook robot handlers call ServiceCenterServer.WebHookServer on the
 * calling thread, while the operator, QR code and notice-setting handlers do their server call
 * inside a Task and report from that task. LoadWebHookList rebuilds AsApplication.CacheWebHookList
 * and LoadOperatorList fills binding fields into AsApplication.CacheOperatorList;
 * GetNoticeSetting, GetBoundOperators and GetRobotsByType then read whatever those loads left
 * there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using DorreBex.Code;
using DorreBex.Code.Common;
using DorreBex.Code.Common.OperationLogs;
using DorreBex.Code.Models;
using DorreBex.Plugin.MimeVelHook.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorreBex.Code
{
    /// <summary>
    /// Every page-callable function is registered in the constructor, and the page calls it by the
    /// name passed to AddFunction.
    /// </summary>
    public class CefAsyncHome : JSObject
    {
        /// <summary>
        /// Set once in the constructor and used by every callback path, because results that are
        /// not returned directly reach the page only through its ExecuteIframeJavascript.
        /// </summary>
        private frmMain mainForm;
        /// <summary>
        /// Each AddFunction call creates a page-visible function under the name that ugw3VfykfS
        /// returns, and its Execute event is wired on the next line, so a script call runs the
        /// attached handler or delegate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CefAsyncHome(frmMain frmMain)
        {
            this.mainForm = frmMain;
            JSFunction isAdminFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3432));
            isAdminFunc.Execute += delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                // Synchronous answer: the script gets the bool as the call's own value, with no
                // iframe callback involved.
                e.SetReturnValue(CfrV8Value.CreateBool(AsApplication.IsAdmin));
            };
            JSFunction isMinusVersionFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3450));
            isMinusVersionFunc.Execute += delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                e.SetReturnValue(CfrV8Value.CreateBool(AsApplication.IsMinusVersion));
            };
            JSFunction loadOperatorListFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3482));
            // Handlers attached as instance methods all share mainForm for their replies. Handlers
            // attached as inline delegates, like the two above, use only static application state.
            loadOperatorListFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.LoadOperatorList);
            JSFunction getBoundOperatorsFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3530));
            getBoundOperatorsFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.GetBoundOperators);
            JSFunction getRobotsByTypeFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3564));
            getRobotsByTypeFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.GetRobotsByType);
            JSFunction unbindOperatorFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3606));
            unbindOperatorFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.UnbindOperator);
            JSFunction getBindQrcodeFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3624));
            getBindQrcodeFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.GetBindQrcode);
            JSFunction getNoticeSettingFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3646));
            getNoticeSettingFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.GetNoticeSetting);
            JSFunction saveNoticeSettingFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3692));
            saveNoticeSettingFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.SaveNoticeSetting);
            JSFunction sendTestNoticeFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3738));
            sendTestNoticeFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.SendTestNotice);
            JSFunction sendTestRobotNoticeFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3772));
            sendTestRobotNoticeFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.SendTestRobotNotice);
            JSFunction loadWebHookListFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3816));
            loadWebHookListFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.LoadWebHookList);
            JSFunction addWebHookRobotFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3850));
            addWebHookRobotFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.AddWebHookRobot);
            JSFunction updateWebHookRobotFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3876));
            updateWebHookRobotFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.UpdateWebHookRobot);
            JSFunction deleteWebHookRobotFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3908));
            deleteWebHookRobotFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.DeleteWebHookRobot);
            JSFunction testWebHookRobotFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3940));
            testWebHookRobotFunc.Execute += new CfrV8HandlerExecuteEventHandler(this.TestWebHookRobot);
            JSFunction openRobotHelpFunc = base.AddFunction(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3968));
            // Opens a help page in the external browser for one robot type. It has no return value
            // and no callback, so the page gets no confirmation.
            openRobotHelpFunc.Execute += delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                // With no argument the delegate returns silently: no browser opens and nothing is
                // logged.
                if (e.Arguments == null || e.Arguments.Length == 0)
                {
                    return;
                }
                try
                {
                    int intValue = e.Arguments[0].IntValue;
                    // The int is cast to the enum with no range check. Any integer is accepted,
                    // and values outside the named members go to the default branch.
                    EnumWebHookRobotType enumWebHookRobotType = (EnumWebHookRobotType)intValue;
                    string text = string.Empty;
                    switch (enumWebHookRobotType)
                    {
                        case EnumWebHookRobotType.WxWork:
                            text = y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14100);
                            break;
                        case EnumWebHookRobotType.DingTalk:
                            text = y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14204);
                            break;
                        case EnumWebHookRobotType.FeiShu:
                            text = y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14308);
                            break;
                        // Any other type value, for example 7, falls back to the same string used
                        // for WxWork.
                        default:
                            text = y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14100);
                            break;
                    }
                    // The browser is opened only when the chosen string has content.
                    if (!string.IsNullOrEmpty(text))
                    {
                        NetUtil.OpenBrowser(text);
                    }
                }
                catch (Exception ex)
                {
                    // Errors from reading the argument or opening the browser are logged and
                    // swallowed, so the script call itself does not fail.
                    ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14412));
                }
            };
        }

        /// <summary>
        /// Reloads the webhook robot cache from the server on the calling thread, then optionally
        /// reports the active robots to the page. The first argument, when it equals the compared
        /// string, turns off the page callback, so callers can refresh the cache without a page
        /// reply.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadWebHookList(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            // Defaults to replying. Only a first argument that equals the compared string
            // suppresses the callback; no argument, or any other value, keeps it on.
            bool needCallBack = true;
            if (args.Arguments != null && args.Arguments.Length != 0 && args.Arguments[0].StringValue == y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3996))
            {
                needCallBack = false;
            }
            try
            {
                // The cache is cleared before the fetch. If GetList fails or throws, it stays
                // empty, so GetRobotsByType and GetNoticeSetting find no robots until a later load
                // succeeds.
                AsApplication.CacheWebHookList.Clear();
                // GetList reports success and a message in the tuple and hands the robots back
                // through the out list, which is read only when Item1 is true.
                Tuple<bool, string> tuple = ServiceCenterServer.WebHookServer.GetList(out var list);
                if (tuple.Item1)
                {
                    foreach (MWebHookRobot item in list)
                    {
                        AsApplication.CacheWebHookList.Add(item);
                    }
                }
                if (tuple.Item1)
                {
                    // The cache keeps every robot the server returned, including deleted ones, but
                    // only those with IsDeleted false are serialized for the page.
                    string value = JsonConvert.SerializeObject(AsApplication.CacheWebHookList.GetListByWhere((MWebHookRobot o) => o.IsDeleted == false));
                    // The script is the key fragment, the result JSON and a closing fragment, and
                    // the serialized robot list travels as the separate second argument.
                    if (needCallBack) mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4028) + BuildResult(true, "") + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), value);
                    return;
                }
                // On failure the payload is an empty string and the message is the server's Item2
                // text.
                if (needCallBack) mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4028) + BuildResult(false, tuple.Item2) + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), "");
            }
            catch (Exception ex)
            {
                // An exception is only logged, with no callback, so a page waiting on this reply
                // receives nothing.
                ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4082));
            }
        }

        /// <summary>
        /// Creates a robot from JSON sent by the page and reports the outcome through
        /// CallbackAddRobot. It does not touch CacheWebHookList, so the page must call
        /// LoadWebHookList again to see the new robot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddWebHookRobot(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            // A missing or empty JSON argument returns silently with no callback.
            if (args.Arguments == null || args.Arguments.Length == 0 || BelnoRix.IsEmpty(args.Arguments[0].StringValue))
            {
                return;
            }
            try
            {
                string stringValue = args.Arguments[0].StringValue;
                // Newtonsoft returns null for the JSON literal null, which leads to the not-parsed
                // branch below. Malformed JSON throws instead and lands in the catch.
                MWebHookRobot mWebHookRobot = JsonConvert.DeserializeObject<MWebHookRobot>(stringValue);
                if (mWebHookRobot != null)
                {
                    // These fields are overwritten whatever the page sent: the current site, the
                    // local creation time, status 1 and not deleted.
                    mWebHookRobot.SiteID = AsApplication.SiteID;
                    mWebHookRobot.CreatedTime = DateTime.Now;
                    mWebHookRobot.RobotStatus = 1;
                    mWebHookRobot.IsDeleted = false;
                    Tuple<bool, string> tuple = ServiceCenterServer.WebHookServer.Add(mWebHookRobot);
                    if (tuple.Item1)
                    {
                        // Success is reported before the operation log is written. If logging
                        // throws, the catch sends a second, failing callback after this one.
                        CallbackAddRobot(true, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4130));
                        // Chooses the robot type label for the log text: WxWork uses 4168,
                        // DingTalk 4158, FeiShu 4148 and any other value 4142. Update and Delete
                        // use the same chain.
                        string text = ((mWebHookRobot.RobotType == EnumWebHookRobotType.WxWork) ? y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4168) : ((mWebHookRobot.RobotType == EnumWebHookRobotType.DingTalk) ? y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4158) : ((mWebHookRobot.RobotType != EnumWebHookRobotType.FeiShu) ? y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4142) : y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4148))));
                        LogSystemService.AddOperationLog(PubOperationContent.账号绑定_群机器人, JObject.FromObject(mWebHookRobot), y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4182) + AsApplication.UserID + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4192) + text + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4202) + mWebHookRobot.RobotName + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4214));
                    }
                    else
                    {
                        // The failure message is a fixed prefix followed by the server's own
                        // message from Item2.
                        CallbackAddRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4224) + tuple.Item2);
                    }
                }
                else
                {
                    // Reached when the JSON parsed to null, for example the literal null.
                    CallbackAddRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4238));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4268));
                // The exception message is appended to a fixed prefix, so the page sees the raw
                // error text.
                CallbackAddRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4308) + ex.Message);
            }
        }

        /// <summary>
        /// Sends the page's robot to the server as a replacement. Unlike Add, SiteID and
        /// CreatedTime come from the page unchanged, while RobotStatus is forced to 1. The local
        /// cache is not refreshed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateWebHookRobot(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            if (args.Arguments == null || args.Arguments.Length == 0 || BelnoRix.IsEmpty(args.Arguments[0].StringValue))
            {
                return;
            }
            try
            {
                string stringValue = args.Arguments[0].StringValue;
                MWebHookRobot mWebHookRobot = JsonConvert.DeserializeObject<MWebHookRobot>(stringValue);
                mWebHookRobot.RobotStatus = 1;
                if (mWebHookRobot != null)
                {
                    Tuple<bool, string> tuple = ServiceCenterServer.WebHookServer.Update(mWebHookRobot);
                    if (tuple.Item1)
                    {
                        // The success callback comes before the operation log, in the same order
                        // as in AddWebHookRobot.
                        CallbackUpdateRobot(true, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4332));
                        string text = ((mWebHookRobot.RobotType == EnumWebHookRobotType.WxWork) ? y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4168) : ((mWebHookRobot.RobotType == EnumWebHookRobotType.DingTalk) ? y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4158) : ((mWebHookRobot.RobotType != EnumWebHookRobotType.FeiShu) ? y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4142) : y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4148))));
                        // The log text has the same layout as in AddWebHookRobot, with a different
                        // fragment after the user ID.
                        LogSystemService.AddOperationLog(PubOperationContent.账号绑定_群机器人, JObject.FromObject(mWebHookRobot), y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4182) + AsApplication.UserID + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4344) + text + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4202) + mWebHookRobot.RobotName + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4214));
                    }
                    else
                    {
                        // The failure message is a fixed prefix followed by the server's message.
                        CallbackUpdateRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4354) + tuple.Item2);
                    }
                }
                else
                {
                    CallbackUpdateRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4368));
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then reported to the page with its message.
                ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4398));
                CallbackUpdateRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4444) + ex.Message);
            }
        }

        /// <summary>
        /// Passes the whole deserialized robot to the server's Delete call, not just an ID, so the
        /// page must send the robot's full JSON. The cache keeps its old entry until the next
        /// LoadWebHookList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteWebHookRobot(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            // A missing or empty JSON argument returns with no callback.
            if (args.Arguments == null || args.Arguments.Length == 0 || BelnoRix.IsEmpty(args.Arguments[0].StringValue))
            {
                return;
            }
            try
            {
                string stringValue = args.Arguments[0].StringValue;
                MWebHookRobot mWebHookRobot = JsonConvert.DeserializeObject<MWebHookRobot>(stringValue);
                if (mWebHookRobot != null)
                {
                    Tuple<bool, string> tuple = ServiceCenterServer.WebHookServer.Delete(mWebHookRobot);
                    if (tuple.Item1)
                    {
                        // Success is reported before the log, so a failure while logging adds a
                        // second, failing callback.
                        CallbackDeleteRobot(true, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4468));
                        string text = ((mWebHookRobot.RobotType == EnumWebHookRobotType.WxWork) ? y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4168) : ((mWebHookRobot.RobotType == EnumWebHookRobotType.DingTalk) ? y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4158) : ((mWebHookRobot.RobotType != EnumWebHookRobotType.FeiShu) ? y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4142) : y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4148))));
                        LogSystemService.AddOperationLog(PubOperationContent.账号绑定_群机器人, JObject.FromObject(mWebHookRobot), y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4182) + AsApplication.UserID + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4480) + text + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4202) + mWebHookRobot.RobotName + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4214));
                    }
                    else
                    {
                        // The server's reason is appended to a fixed prefix.
                        CallbackDeleteRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4490) + tuple.Item2);
                    }
                }
                else
                {
                    CallbackDeleteRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4504));
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then reported to the page with its message.
                ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4534));
                CallbackDeleteRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4580) + ex.Message);
            }
        }

        /// <summary>
        /// Asks the server to send a test message through the given robot, which need not be saved
        /// yet. The result goes to the page through CallbackTestRobot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TestWebHookRobot(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            if (args.Arguments == null || args.Arguments.Length == 0 || BelnoRix.IsEmpty(args.Arguments[0].StringValue))
            {
                return;
            }
            try
            {
                string stringValue = args.Arguments[0].StringValue;
                MWebHookRobot mWebHookRobot = JsonConvert.DeserializeObject<MWebHookRobot>(stringValue);
                if (mWebHookRobot != null)
                {
                    // SiteID is filled in only when the page left it empty, so a site sent by the
                    // page is kept.
                    if (BelnoRix.IsEmpty(mWebHookRobot.SiteID))
                    {
                        mWebHookRobot.SiteID = AsApplication.SiteID;
                    }
                    // Nothing is logged as an operation here, unlike add, update and delete.
                    Tuple<bool, string> tuple = ServiceCenterServer.WebHookServer.TestRobot(mWebHookRobot);
                    if (tuple.Item1)
                    {
                        CallbackTestRobot(true, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4604));
                    }
                    else
                    {
                        // The failure message is a fixed prefix followed by the server's message.
                        CallbackTestRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4628) + tuple.Item2);
                    }
                }
                else
                {
                    CallbackTestRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4642));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4672));
                // The exception message is appended to a fixed prefix and reported to the page.
                CallbackTestRobot(false, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4714) + ex.Message);
            }
        }

        /// <summary>
        /// Fetches operator binding data from the server on a worker task and merges it into the
        /// operator cache. It then optionally sends every cached operator to the page, sorted by
        /// name. The first-argument switch works as in LoadWebHookList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadOperatorList(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            bool needCallBack = true;
            if (args.Arguments != null && args.Arguments.Length != 0 && args.Arguments[0].StringValue == y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(3996))
            {
                needCallBack = false;
            }
            // The handler returns to V8 at once with no return value, and all later work and the
            // callback run on the task's thread.
            Task.Factory.StartNew(delegate
            {
                bool success = false;
                string message = "";
                JArray jArray = new JArray();
                try
                {
                    // On success content holds the server's JSON array. On failure it holds the
                    // error text, which becomes the message below.
                    success = ServiceCenterServer.LrclientAPI(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14454), "", out var content);
                    if (success)
                    {
                        // Sends the login info to the other application on every successful load,
                        // before the response is parsed.
                        SendLoginInfoToApp();
                        JArray jArray2 = BelnoRix.ToJArray(content, true);
                        for (int i = 0; i < jArray2.Count; i++)
                        {
                            // Rows whose name field is empty are skipped.
                            string oname = BelnoRix.ToObjectString(jArray2[i][y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14482)]);
                            if (BelnoRix.IsEmpty(oname))
                            {
                                continue;
                            }
                            // Only operators already present in the cache are updated. Server rows
                            // for unknown names are ignored, and the cache is never extended here.
                            CacheOperatorItem item = AsApplication.CacheOperatorList.GetItem((CacheOperatorItem oo) => oo.Oname == oname);
                            if (item == null || BelnoRix.IsEmpty(item.Oname))
                            {
                                continue;
                            }
                            // The five binding fields are overwritten from the server row, and a
                            // missing Subscribe becomes 0 through ToIntZero.
                            item.ID = BelnoRix.ToObjectString(jArray2[i][y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(6606)]);
                            item.OpenId = BelnoRix.ToObjectString(jArray2[i][y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14496)]);
                            item.NickName = BelnoRix.ToObjectString(jArray2[i][y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14512)]);
                            item.HeadImgUrl = BelnoRix.ToObjectString(jArray2[i][y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14532)]);
                            item.Subscribe = BelnoRix.ToIntZero(jArray2[i][y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14556)]);
                        }
                        // The whole cache is sent, not just matched rows. With A and B cached and
                        // only A returned, A is refreshed, B keeps its earlier values, and both
                        // are listed, A first.
                        List<CacheOperatorItem> list = AsApplication.CacheOperatorList.GetList().OrderBy((CacheOperatorItem o) => o.Oname).ToList();
                        foreach (CacheOperatorItem item2 in list)
                        {
                            JObject jObject = BelnoRix.ToJObject(BelnoRix.ToCamelCaseJsonString(item2), false);
                            // Every operator entry gets the same flag set to true before it is
                            // added.
                            jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14578)] = true;
                            jArray.Add(jObject);
                        }
                    }
                    else
                    {
                        // On failure the array stays empty, so the callback sends "[]" together
                        // with the error message.
                        message = content;
                    }
                }
                catch (Exception ex2)
                {
                    ErrorLog.AddErrorLog(ex2, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14594));
                    message = ex2.Message;
                }
                // The callback fires even after a failure or an exception, unless the first
                // argument turned it off.
                if (needCallBack)
                {
                    mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14642) + BuildResult(success, message) + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), jArray.ToString(Formatting.None));
                }
            });
        }

        /// <summary>
        /// Records this program's window handle in AsApplication.CurrentAppid, then sends the site
        /// and user IDs as JSON to the application that AsApplication.SendAppid names, and writes
        /// the sent text to the log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendLoginInfoToApp()
        {
            // Falls back to a window-title lookup when the main handle's string matches the
            // compared value or is empty.
            AsApplication.CurrentAppid = Process.GetCurrentProcess().MainWindowHandle.ToString();
            if (AsApplication.CurrentAppid == y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1522) || BelnoRix.IsEmpty(AsApplication.CurrentAppid))
            {
                AsApplication.CurrentAppid = ImportFromDLL.FindWindow(null, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1170)).ToString();
            }
            JObject jObject = new JObject();
            jObject.Add(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1376), AsApplication.SiteID);
            jObject.Add(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1392), AsApplication.UserID);
            // The message goes to SendAppid, not to CurrentAppid. CurrentAppid is only stored here
            // for other code to read.
            AppSendParaUtil.SendToLRAppPara(AsApplication.SendAppid, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4738), jObject.ToString(Formatting.None), y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1556));
            // The log line is formatted with the target ID and the same compact JSON that was
            // sent.
            ErrorLog.AddLogAppendClassLine(string.Format(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4778), AsApplication.SendAppid, jObject.ToString(Formatting.None)));
        }

        /// <summary>
        /// Unbinds one operator on a worker task. The argument is the binding ID that
        /// LoadOperatorList stored in CacheOperatorItem.ID. The reply always goes back through the
        /// iframe with an empty payload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnbindOperator(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            if (args.Arguments == null || args.Arguments.Length == 0 || BelnoRix.IsEmpty(args.Arguments[0].StringValue))
            {
                return;
            }
            // The ID is read on the calling thread and captured by the task.
            string id = args.Arguments[0].StringValue;
            Task.Factory.StartNew(delegate
            {
                bool flag = false;
                string empty = string.Empty;
                try
                {
                    // Sends {"id": ...} in camel case, and content is read only as error text on
                    // failure.
                    flag = ServiceCenterServer.LrclientAPI(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14708), BelnoRix.ToCamelCaseJsonString(new { id }), out var content);
                    if (flag)
                    {
                        // The cache is searched by binding ID, so unbinding works only after
                        // LoadOperatorList has filled IDs.
                        CacheOperatorItem item = AsApplication.CacheOperatorList.GetItem((CacheOperatorItem oo) => oo.ID == id);
                        if (item != null && BelnoRix.IsNotEmpty(item.Oname))
                        {
                            // Clears all four binding strings and Subscribe but keeps the operator
                            // in the cache. With OpenId now empty, GetBoundOperators no longer
                            // lists it.
                            item.ID = item.OpenId = item.NickName = item.HeadImgUrl = string.Empty;
                            item.Subscribe = 0;
                        }
                        LogSystemService.AddOperationLog(PubOperationContent.账号绑定_微信公众号, null, string.Concat(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4182), item.Oname, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14726)));
                    }
                    else
                    {
                        empty = content;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14708));
                    empty = ex.Message;
                }
                // Always reports back, whether the call succeeded, failed or threw.
                mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14748) + BuildResult(flag, empty) + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), "");
            });
        }

        /// <summary>
        /// Asks the server for a binding QR code for one operator name on a worker task. It records
        /// the returned ID and state, then passes the server's object to the page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetBindQrcode(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            if (args.Arguments == null || args.Arguments.Length == 0 || BelnoRix.IsEmpty(args.Arguments[0].StringValue))
            {
                return;
            }
            string bindOname = args.Arguments[0].StringValue;
            Task.Factory.StartNew(delegate
            {
                bool flag = false;
                string empty = string.Empty;
                JObject jObject = new JObject();
                try
                {
                    // Sends {"bindOname": ...} in camel case.
                    flag = ServiceCenterServer.LrclientAPI(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14784), BelnoRix.ToCamelCaseJsonString(new { bindOname }), out var content);
                    if (flag)
                    {
                        jObject = BelnoRix.ToJObject(content, true);
                        // A new record is added for every successful request, so asking twice for
                        // one name leaves two entries in CacheQrcodeStateList.
                        AsApplication.CacheQrcodeStateList.Add(new CacheQrcodeStateItem
                        {
                            ID = BelnoRix.ToObjectString(jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(6606)]),
                            State = BelnoRix.ToInt(jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(6614)]),
                            bindOname = bindOname
                        });
                    }
                    else
                    {
                        empty = content;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14784));
                    empty = ex.Message;
                }
                // The payload is the server's object on success and "{}" on failure.
                mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14806) + BuildResult(flag, empty) + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), jObject.ToString(Formatting.None));
            });
        }

        /// <summary>
        /// Loads one notice setting by nid on a worker task. It turns each comma-separated list
        /// inside it into a JSON string of matching cache entries before passing the object to the
        /// page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetNoticeSetting(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            // Exactly one non-empty argument is required; any other count returns with no
            // callback.
            if (args.Arguments == null || args.Arguments.Length != 1 || BelnoRix.IsEmpty(args.Arguments[0].StringValue))
            {
                return;
            }
            string nid = args.Arguments[0].StringValue;
            Task.Factory.StartNew(delegate
            {
                bool flag = false;
                string empty = string.Empty;
                JObject jObject = new JObject();
                try
                {
                    // Uses ToJsonStrWithDeraultWay rather than the camel-case helper the other
                    // requests use.
                    flag = ServiceCenterServer.LrclientAPI(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14846), BelnoRix.ToJsonStrWithDeraultWay(new { nid }), out var content);
                    if (flag)
                    {
                        jObject = BelnoRix.ToJObject(content, true);
                        // This field holds operator names separated by commas, and it is replaced
                        // by the matching cached operators.
                        string text = BelnoRix.ToObjectString(jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1788)]);
                        if (BelnoRix.IsNotEmpty(text))
                        {
                            JArray jArray = new JArray();
                            // Split does not trim, so "A, B" yields " B", which matches no Oname
                            // and is dropped.
                            string[] array = text.Split(',');
                            foreach (string name in array)
                            {
                                // Names that are not in the operator cache are left out without
                                // notice.
                                CacheOperatorItem item = AsApplication.CacheOperatorList.GetItem((CacheOperatorItem o) => o.Oname == name);
                                if (item != null && BelnoRix.IsNotEmpty(item.Oname))
                                {
                                    jArray.Add(BelnoRix.ToJObject(BelnoRix.ToCamelCaseJsonString(item), false));
                                }
                            }
                            // Stored as a JSON string inside the object, not as a nested array, so
                            // the page has to parse it a second time.
                            jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1788)] = jArray.ToString(Formatting.None);
                        }
                        else
                        {
                            // An empty list is replaced by the fixed value from ugw3VfykfS(14900),
                            // used for every empty list here.
                            jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1788)] = y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14900);
                        }
                        // The raw comma text is kept under a separate key, so the page gets both
                        // the names and the resolved entries.
                        jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14908)] = text;
                        // Adds the flag as false when the server's object lacks it.
                        if (jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14936)] == null)
                        {
                            jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14936)] = false;
                        }
                        // Resolves robot IDs against CacheWebHookList. Deleted or inactive robots
                        // still in the cache are included here and in the next list.
                        string text2 = BelnoRix.ToObjectString(jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14960)]);
                        if (BelnoRix.IsNotEmpty(text2))
                        {
                            JArray jArray2 = new JArray();
                            string[] array2 = text2.Split(',');
                            foreach (string id in array2)
                            {
                                MWebHookRobot item2 = AsApplication.CacheWebHookList.GetItem(x => x.ID == id);
                                if (item2 != null)
                                {
                                    jArray2.Add(BelnoRix.ToJObject(BelnoRix.ToCamelCaseJsonString(item2), false));
                                }
                            }
                            jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14960)] = jArray2.ToString(Formatting.None);
                        }
                        else
                        {
                            jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14960)] = y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14900);
                        }
                        string text3 = BelnoRix.ToObjectString(jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14988)]);
                        if (BelnoRix.IsNotEmpty(text3))
                        {
                            JArray jArray3 = new JArray();
                            string[] array3 = text3.Split(',');
                            foreach (string id2 in array3)
                            {
                                MWebHookRobot item3 = AsApplication.CacheWebHookList.GetItem(x => x.ID == id2);
                                if (item3 != null)
                                {
                                    jArray3.Add(BelnoRix.ToJObject(BelnoRix.ToCamelCaseJsonString(item3), false));
                                }
                            }
                            jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14988)] = jArray3.ToString(Formatting.None);
                        }
                        else
                        {
                            jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14988)] = y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14900);
                        }
                        // Unlike the two lists above, this one keeps only robots that are not
                        // deleted and have status 1.
                        string text4 = BelnoRix.ToObjectString(jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(15020)]);
                        if (BelnoRix.IsNotEmpty(text4))
                        {
                            JArray jArray4 = new JArray();
                            string[] array4 = text4.Split(',');
                            foreach (string id3 in array4)
                            {
                                MWebHookRobot item4 = AsApplication.CacheWebHookList.GetItem((MWebHookRobot x) => x.ID == id3 && !x.IsDeleted && x.RobotStatus == 1);
                                if (item4 != null)
                                {
                                    jArray4.Add(BelnoRix.ToJObject(BelnoRix.ToCamelCaseJsonString(item4), false));
                                }
                            }
                            jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(15020)] = jArray4.ToString(Formatting.None);
                        }
                        else
                        {
                            jObject[y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(15020)] = y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(14900);
                        }
                    }
                    else
                    {
                        // On failure the payload stays "{}" and the message carries the server's
                        // text.
                        empty = content;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(15048));
                    empty = ex.Message;
                }
                // Always reports back, after a success, a failure or a caught exception.
                mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(15094) + BuildResult(flag, empty) + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), jObject.ToString(Formatting.None));
            });
        }

        /// <summary>
        /// Saves a notice setting on a worker task. Arguments are positional: nid, operators and
        /// sendWhere are required, then sendInTurn and the WxWork, DingTalk and FeiShu robot lists
        /// are optional in that order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveNoticeSetting(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            // Fewer than three arguments returns with no callback.
            if (args.Arguments == null || args.Arguments.Length < 3)
            {
                return;
            }
            string nid = args.Arguments[0].StringValue;
            string operators = args.Arguments[1].StringValue;
            string sendWhere = args.Arguments[2].StringValue;
            bool sendInTurn = false;
            string wxworkRobots = "";
            string dingtalkRobots = "";
            string feishuRobots = "";
            // Each optional argument is read only when present. With four arguments, for example,
            // sendInTurn comes from the page and all three robot lists stay empty strings.
            if (args.Arguments.Length > 3) sendInTurn = args.Arguments[3].BoolValue;
            if (args.Arguments.Length > 4) wxworkRobots = args.Arguments[4].StringValue;
            if (args.Arguments.Length > 5) dingtalkRobots = args.Arguments[5].StringValue;
            if (args.Arguments.Length > 6) feishuRobots = args.Arguments[6].StringValue;
            Task.Factory.StartNew(delegate
            {
                bool flag = false;
                string empty = string.Empty;
                JObject jObject = new JObject();
                try
                {
                    // The anonymous object's property names become the JSON keys of the request.
                    var request = new
                    {
                        nid,
                        operators,
                        sendWhere,
                        sendInTurn,
                        wxworkRobots,
                        dingtalkRobots,
                        feishuRobots
                    };
                    // The full request is written to the log before it is sent.
                    ErrorLog.AddLog(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(15158) + BelnoRix.ToJsonStrWithDeraultWay(request));
                    string requestStr = BelnoRix.ToJsonStrWithDeraultWay(request);
                    flag = ServiceCenterServer.LrclientAPI(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(15178), requestStr, out var resource);
                    if (!flag)
                    {
                        empty = resource;
                    }
                    else
                    {
                        // The operation log takes nid as its first argument and records only nid,
                        // operators and sendWhere, not the robot lists.
                        LogSystemService.AddOperationLog(nid, JObject.FromObject(new { nid, operators, sendWhere }), null);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(15178));
                    empty = ex.Message;
                }
                // jObject is never filled, so the payload is always "{}", and only the result JSON
                // tells success from failure.
                mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(15232) + BuildResult(flag, empty) + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), jObject.ToString(Formatting.None));
            });
        }

        /// <summary>
        /// Forwards a test notice to the other application named by SendAppid and returns. There is
        /// no server call and no page callback; errors are only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendTestNotice(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            // Exactly two arguments are required; other counts return silently.
            if (args.Arguments == null || args.Arguments.Length != 2)
            {
                return;
            }
            string nid = args.Arguments[0].StringValue;
            string message = args.Arguments[1].StringValue;
            try
            {
                // Carries site, user, the nid, the message text and a flag set to true.
                JObject jObject = new JObject
                {
                    [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1376)] = AsApplication.SiteID,
                    [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1392)] = AsApplication.UserID,
                    [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4878)] = nid,
                    [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4888)] = message,
                    [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4900)] = true
                };
                AppSendParaUtil.SendToLRAppPara(AsApplication.SendAppid, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4916), jObject.ToString(Formatting.None));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4950));
            }
        }

        /// <summary>
        /// Builds the same JSON layout as SendTestNotice, with the first argument in the nid field.
        /// It sends it under a different command key, so only the key separates the two requests.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendTestRobotNotice(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            if (args.Arguments == null || args.Arguments.Length != 2)
            {
                return;
            }
            string text = args.Arguments[0].StringValue;
            string message = args.Arguments[1].StringValue;
            try
            {
                JObject jObject = new JObject
                {
                    [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1376)] = AsApplication.SiteID,
                    [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1392)] = AsApplication.UserID,
                    [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4878)] = text,
                    [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4888)] = message,
                    [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4900)] = true
                };
                AppSendParaUtil.SendToLRAppPara(AsApplication.SendAppid, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4984), jObject.ToString(Formatting.None));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(5028));
            }
        }

        /// <summary>
        /// Returns synchronously a JSON array string of cached operators that have an OpenId,
        /// sorted by Oname. It reflects only what LoadOperatorList and UnbindOperator last left in
        /// the cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetBoundOperators(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            JArray jArray = new JArray();
            try
            {
                List<CacheOperatorItem> list = AsApplication.CacheOperatorList.GetList().OrderBy((CacheOperatorItem o) => o.Oname).ToList();
                foreach (CacheOperatorItem item in list)
                {
                    if (BelnoRix.IsNotEmpty(item.OpenId))
                    {
                        jArray.Add(BelnoRix.ToJObject(BelnoRix.ToCamelCaseJsonString(item), false));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(5072));
            }
            // Something is always returned. After an exception it is whatever was collected so
            // far, possibly "[]".
            args.SetReturnValue(CfrV8Value.CreateString(jArray.ToString(Formatting.None)));
        }

        /// <summary>
        /// Returns synchronously the active, not-deleted robots of one type from the webhook cache
        /// as a JSON array string, oldest first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetRobotsByType(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            // With no argument the handler returns without setting a value.
            if (args.Arguments == null || args.Arguments.Length == 0)
            {
                return;
            }
            int robotType = args.Arguments[0].IntValue;
            JArray jArray = new JArray();
            try
            {
                // The numeric argument is compared with the enum's integer value. Robots created
                // at 10:00 and 09:00 of that type come back with the 09:00 one first.
                List<MWebHookRobot> list = AsApplication.CacheWebHookList.GetList()
                    .Where(o => !o.IsDeleted && o.RobotStatus == 1 && robotType == (int)o.RobotType)
                    .OrderBy(o => o.CreatedTime).ToList();
                foreach (MWebHookRobot item in list)
                {
                    jArray.Add(BelnoRix.ToJObject(BelnoRix.ToCamelCaseJsonString(item), false));
                }
            }
            catch (Exception ex)
            {
                // The requested type is appended to the log text, and the array collected so far
                // is still returned.
                ErrorLog.AddErrorLog(ex, y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(5106) + robotType);
            }
            args.SetReturnValue(CfrV8Value.CreateString(jArray.ToString(Formatting.None)));
        }

        /// <summary>
        /// Builds the compact JSON result that every iframe callback here embeds, with a success
        /// flag, a message and a data field. Every call here passes two arguments, so data is
        /// always an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string BuildResult(bool success, string message, string data = "")
        {
            return new JObject
            {
                [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1770)] = success,
                [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(5172)] = message,
                [y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(4888)] = data
            }.ToString(Formatting.None);
        }

        /// <summary>
        /// Add, update and delete all reply under the same script key, 5186, so the page handles
        /// their results in one place. Only CallbackTestRobot uses a different key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CallbackAddRobot(bool success, string message)
        {
            mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(5186) + BuildResult(success, message) + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), "");
        }

        /// <summary>
        /// Produces exactly the same script as CallbackAddRobot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CallbackUpdateRobot(bool success, string message)
        {
            mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(5186) + BuildResult(success, message) + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), "");
        }

        /// <summary>
        /// Produces exactly the same script as CallbackAddRobot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CallbackDeleteRobot(bool success, string message)
        {
            mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(5186) + BuildResult(success, message) + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), "");
        }

        /// <summary>
        /// The only robot callback with its own key, so the page can tell test results apart from
        /// add, update and delete results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CallbackTestRobot(bool success, string message)
        {
            mainForm.ExecuteIframeJavascript(y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(5230) + BuildResult(success, message) + y6oeWD2TEUtVhX8AAa.r945aRIEoKsW5knkqx.ugw3VfykfS(1320), "");
        }
    }
}
