/*
 * Exposes native handlers to JavaScript running in a Chromium page, each receiving the V8 call
 * arguments through CfrV8HandlerExecuteEventArgs. Simple lookups answer synchronously with
 * e.SetReturnValue, while slower work is passed as state to ThreadPool callbacks so the JS call
 * returns at once. InterfaceLoginSwt, SavePluginSettings and GetSiteInfo do not return a value to
 * the caller; each builds a JSON object with "success" and "msg" and pushes it back through
 * webChat.SendJsMessage, wrapped between two GetString fragments. Shared state comes from
 * AsApplication (SystemSettingInfo, SwtTaskList, UserInfo) and the webChat instance.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using Chromium.Remote.Event;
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
        /// <summary>
        /// 用来处理同步操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshTask(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // IsExecuteRefresh selects the mode: -1 answers the JS caller directly, 0 refreshes
            // through webChat, and 1 posts a script message. Any other value sets no return value
            // and does nothing.
            if (AsApplication.SystemSettingInfo.IsExecuteRefresh == -1)
            {
                e.SetReturnValue(CefCommonMethod.JsResultObject(GetString(626640)));
                return;
            }
            if (AsApplication.SystemSettingInfo.IsExecuteRefresh == 0)
            {
                // Mode 0 returns without a value, so the JS side receives undefined.
                webChat.SwtMsgRefresh();
                return;
            }
            if (AsApplication.SystemSettingInfo.IsExecuteRefresh == 1)
            {
                webChat.SendJsMessage(GetString(626656));
            }
        }

        /// <summary>
        /// 清理缓存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearCache(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The JS arguments are ignored and no return value is set; the whole reset is
            // delegated to CacheTest.
            var obj = new CacheTest();
            obj.RestartCacheAndUI();//进行清理客户缓存

        }

        /// <summary>
        /// 根据等级获取
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetRemindRule(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            int level = 0;
            // A missing or negative level ends the call without SetReturnValue, so the script gets
            // no result rather than an error object.
            if (e.Arguments.Length == 0 || Convert.ToInt32(e.Arguments[0]) < 0)
            {
                return;
            }
            else
            {
                level = Convert.ToInt32(e.Arguments[0]);
            }
            e.SetReturnValue(CefCommonMethod.JsResultObject(webChat.GetAppSettingRemindSet(level)));

        }

        /// <summary>
        /// Uses the same level check as GetRemindRule, then reads the second argument as a type
        /// string and passes both to GetAppSettingRemindSetToWeb.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetRemindRuleList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            int level = 0;
            string type = string.Empty;
            if (e.Arguments.Length == 0 || Convert.ToInt32(e.Arguments[0]) < 0)
            {
                return;
            }
            else
            {
                level = Convert.ToInt32(e.Arguments[0]);
            }
            type = CefCommonMethod.JsArgAsString(e.Arguments[1]);
            e.SetReturnValue(CefCommonMethod.JsResultObject(webChat.GetAppSettingRemindSetToWeb(level, type)));

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessTextArgument(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string text = null;
            // Empty or whitespace-only text is dropped silently.
            if (e.Arguments.Length == 0 || StringCheckHelper.IsNullOrWhiteSpace(CefCommonMethod.JsArgAsString(e.Arguments[0])))
            {
                return;
            }
            text = CefCommonMethod.JsArgAsString(e.Arguments[0]);
            // The text is queued as the WaitCallback state, so ProcessTextArgumentCallback runs on
            // a pool thread after this handler has already returned to JavaScript.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessTextArgumentCallback), text);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessOtherTextArgument(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string text = null;
            if (e.Arguments.Length == 0 || StringCheckHelper.IsNullOrWhiteSpace(CefCommonMethod.JsArgAsString(e.Arguments[0])))
            {
                return;
            }
            text = CefCommonMethod.JsArgAsString(e.Arguments[0]);
            // Identical to ProcessTextArgument, except that the queued callback is
            // ProcessOtherTextArgumentCallback.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessOtherTextArgumentCallback), text);
        }

        /// <summary>
        /// 获取地址栏地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetDomain(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string jsDomain = string.Empty;
            // Only a null string is rejected here, unlike the text handlers, so an empty domain
            // string is still queued to ProcessDomain.
            if (e.Arguments.Length == 0 || CefCommonMethod.JsArgAsString(e.Arguments[0]) == null)
            {
                return;
            }
            jsDomain = CefCommonMethod.JsArgAsString(e.Arguments[0]).ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessDomain), jsDomain);
        }

        /// <summary>
        /// 更改状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetWorkStatus(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            int type = 0;
            // Values from -1 upward are accepted. For example, -2 returns immediately, while 2
            // skips the offline step and is only queued.
            if (e.Arguments.Length == 0 || Convert.ToInt32(e.Arguments[0]) < -1)
            {
                return;
            }
            type = Convert.ToInt32(e.Arguments[0]);
            if (type == -1 || type == 0)
            {
                // For -1 and 0, OutLine runs synchronously on the calling thread. This guarantees
                // the user is taken offline before SetWorkStatusCallback receives the type.
                WebChatHelper.OutLine(AsApplication.UserInfo.LoginCode, AsApplication.UserInfo.UserName, webChat);
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(SetWorkStatusCallback), type);

        }

        /// <summary>
        /// Assembles an address from the server properties and the first sync task. Only the
        /// success flag and message are sent to the page; the assembled address is not placed in
        /// the JSON.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InterfaceLoginSwt(JObject jserverProperties)
        {
            JObject json = new JObject();
            bool isSuccess = false;
            string msg = "";
            try
            {
                List<ModSwtPoolSyncItem> swtTask = AsApplication.SwtTaskList.GetList();
                // swtTask[0] is read below, so at least one sync task must exist. An empty list is
                // raised as a parameter exception and handled by the LrException catch.
                if (swtTask.Count == 0)
                {
                    LrCommonHelper.RaiseParamException("");
                }
                // Segments are appended in a fixed order, each a GetString prefix followed by a
                // value and then AccountBal.GetOpenUserUrlParma(). The last segment has no
                // trailing parameter.
                string webApiPostUrl = GetString(626704) + jserverProperties["Sign"].ObjectToString() + AccountBal.GetOpenUserUrlParma();
                webApiPostUrl = webApiPostUrl + GetString(39258) + swtTask[0].SiteId + AccountBal.GetOpenUserUrlParma();
                webApiPostUrl = webApiPostUrl + GetString(626744) + SwtManager.GetLocalNewSwtAddress() + AccountBal.GetOpenUserUrlParma();
                webApiPostUrl = webApiPostUrl + GetString(626754) + Config.LocalPluginName + AccountBal.GetOpenUserUrlParma();
                webApiPostUrl = webApiPostUrl + GetString(626770) + jserverProperties["OldVserionUrlRight"].ObjectToString() + AccountBal.GetOpenUserUrlParma();
                webApiPostUrl = webApiPostUrl + GetString(626806) + jserverProperties["ServerReferrers"].ObjectToString() + AccountBal.GetOpenUserUrlParma();
                webApiPostUrl = webApiPostUrl + GetString(626850) + jserverProperties["ShortMessage"].ObjectToString() + AccountBal.GetOpenUserUrlParma();
                webApiPostUrl = webApiPostUrl + GetString(626886) + jserverProperties[GetString(30964)].ObjectToString();
                // The "http" prefix test is the only success criterion.
                if (webApiPostUrl.StartsWith("http"))
                {
                    isSuccess = true;
                }
                else
                {
                    msg = GetString(626972);
                }
            }
            catch (LrException err)
            {
                // LrException messages are passed to the page as they are, without logging.
                msg = GetLrExceptionMessage(err);
            }
            catch (Exception ex)
            {
                // Any other exception is both reported and written to the error log under this
                // method's name.
                msg = GetLrExceptionMessage(ex);
                ErrorLog.AddErrorLog(ex, "InterfaceLoginSwt");
            }
            json.SetJsonValue("success", isSuccess);
            json.SetJsonValue("msg", msg);

            // The result JSON is serialised without indentation and placed between an opening
            // fragment specific to this method and the closing fragment shared with the other
            // result senders.
            webChat.SendJsMessage(GetString(627072) + json.ToString(Formatting.None) + GetString(5840));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SavePluginSettings(JObject jsonObj)
        {
            JObject json = new JObject();
            bool isOk = false;
            string msg = "";
            try
            {
                var code = jsonObj["Code"].ObjectToString();
                int fromWeb = jsonObj["FromWeb"].IntParseOrDefault();
                // Code must be non-blank, and FromWeb must be exactly 0 or 1. Any other parsed
                // value raises a parameter error.
                if (StringCheckHelper.IsNullOrWhiteSpace(code) || (1 != fromWeb && 0 != fromWeb))
                {
                    LrCommonHelper.RaiseParamException(LrErrorMsg.ParamerEmpty);
                }
                ModChatItem modAccountInfo;
                ModSwtPoolSyncItem modSite;
                // Resolves the chat account and the site for the code through out parameters. Both
                // are needed for the save call.
                LrCommonHelper.VerifyChatAndSite(code, out modAccountInfo, out modSite);
                // The serial depends on the source. With fromWeb 0, AccountSerial is sent
                // converted to a string; with fromWeb 1, TicketSerialOldVersion is sent instead.
                if (LrCommonHelper.SavePluginSettingsToWeb(modSite, code, fromWeb,
                    fromWeb == 0 ? modAccountInfo.AccountSerial.ObjectToString() : modAccountInfo.TicketSerialOldVersion))
                {
                    isOk = true;
                }
                else
                {
                    // A false result from the save is reported with its own message and is not
                    // treated as an exception.
                    msg = GetString(627144);
                }
            }
            catch (LrException err)
            {
                msg = GetLrExceptionMessage(err);
            }
            catch (Exception err)
            {
                // Unexpected errors show the page only the generic LrErrorMsg.Error, while the
                // full exception goes to the log.
                msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(err, "SavePluginSettings");
            }
            json.SetJsonValue("success", isOk);
            json.SetJsonValue("msg", msg);
            webChat.SendJsMessage(GetString(627202) + json.ToString(Formatting.None) + GetString(5840));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetSiteInfo(string siteId)
        {
            JObject json = new JObject();
            bool isOk = false;
            string msg = "";
            try
            {
                ModSwtPoolSyncList swtTaskList = AsApplication.SwtTaskList;
                // Finds the site whose SiteId equals the argument exactly, comparing as ordinal
                // strings.
                ModSwtPoolSyncItem modSite = swtTaskList.GetItem(x => x.SiteId == siteId);
                if (modSite == null)
                {
                    LrCommonHelper.RaiseParamException(GetString(33572));
                }
                // The whole site model is serialised with JToken.FromObject under a GetString key.
                // When the site is missing this key is absent and success stays false.
                json.SetJsonValue(GetString(245984), JToken.FromObject(modSite));
                isOk = true;
            }
            catch (LrException err)
            {
                msg = GetLrExceptionMessage(err);
            }
            catch (Exception err)
            {
                msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(err, "SavePluginSettings");
            }
            json.SetJsonValue("success", isOk);
            json.SetJsonValue("msg", msg);
            // The opening fragment differs from the other two senders, which lets the page tell
            // the replies apart.
            webChat.SendJsMessage(GetString(627258) + json.ToString(Formatting.None) + GetString(5840));
        }

    }
}
