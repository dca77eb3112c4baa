/*
 * Exposes native functions to a Chromium page through a JSObject whose constructor registers every
 * handler by name. Two kinds exist: direct handlers run during the page's call and answer by
 * setting a return value, while worker functions only queue work on the thread pool and answer
 * later through their own page callbacks. The direct handlers here read shared application state
 * (the chat list, the task list, system parameters and settings) and turn it into strings or
 * numbers for the page. Failures are mostly logged and answered with an empty or default value
 * rather than thrown back to the page.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Chromium;
using Chromium.Remote;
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
        /// The main window: the handlers answer the page through it.
        /// </summary>
        private frmMain mainForm;

        /// <summary>
        /// Built once by the main window, which puts it on the page; each function is put on the
        /// page under its handler's name.
        /// </summary>
        public CefAsyncHome(frmMain parentForm)
        {
            // The form is stored before any function is registered, so it is already set when a
            // handler first runs.
            this.mainForm = parentForm;
            // CefAsyncHome.20.cs
            this.AddFunction("GetChatItemValue").Execute += GetChatItemValue;
            this.AddFunction("GetFaceDomainInfo").Execute += GetFaceDomainInfo;
            this.AddFunction("GetSystemSetting").Execute += GetSystemSetting;
            this.AddFunction("GetResolvedPath").Execute += GetResolvedPath;
            this.AddFunction("GetWaitingChatCount").Execute += GetWaitingChatCount;
            // CefAsyncHome.3.cs
            this.AddFunction("JSHasSwtFunctionAuth").Execute += this.JSHasSwtFunctionAuth;
            this.AddFunction("JSIsMaximized").Execute += this.JSIsMaximized;
            this.AddFunction("JSOpenMenuSwtNameList").Execute += this.JSOpenMenuSwtNameList;
            this.AddFunction("JSAddActionInfo").Execute += this.JSAddActionInfo;
            this.AddFunction("JSRunBackgroundTask").Execute += this.JSRunBackgroundTask;
            this.AddFunction("JSOpenFolder").Execute += this.JSOpenFolder;
            this.AddFunction("JSAllowChatInviteOnline").Execute += this.JSAllowChatInviteOnline;
            this.AddFunction("JSGetSystemParamNames").Execute += this.JSGetSystemParamNames;
            this.AddFunction("JSRunBackgroundRefresh").Execute += this.JSRunBackgroundRefresh;
            this.AddFunction("JSOpenFile").Execute += this.JSOpenFile;
            this.AddFunction("JSSetSystemShowRightMenuDataInfo").Execute += this.JSSetSystemShowRightMenuDataInfo;
            this.AddFunction("JSDownloadFile").Execute += this.JSDownloadFile;
            // CefAsyncHome.12.cs
            this.AddFunction("CefAsyncHome_ExecSendPersonalMessage").Execute += this.CefAsyncHome_ExecSendPersonalMessage;
            this.AddFunction("CefAsyncHome_ExecSwitchWindowTopMost").Execute += this.CefAsyncHome_ExecSwitchWindowTopMost;
            this.AddFunction("CefAsyncHome_ExecApplyWindowTopMost").Execute += this.CefAsyncHome_ExecApplyWindowTopMost;
            this.AddFunction("CefAsyncHome_ExecStartTask").Execute += this.CefAsyncHome_ExecStartTask;
            this.AddFunction("CefAsyncHome_ExecStartOtherTask").Execute += this.CefAsyncHome_ExecStartOtherTask;
            // CefAsyncHome.13.cs
            this.AddFunction("OnParaRequest").Execute += this.OnParaRequest;
            this.AddFunction("OnShowDevTools").Execute += this.OnShowDevTools;
            this.AddFunction("OnSwtAppConfigReadState").Execute += this.OnSwtAppConfigReadState;
            this.AddFunction("OnContentRequest").Execute += this.OnContentRequest;
            this.AddFunction("OnGetSystemSetting").Execute += this.OnGetSystemSetting;
            this.AddFunction("OnSystemSetting").Execute += this.OnSystemSetting;
            this.AddFunction("OnGetKeywordLib").Execute += this.OnGetKeywordLib;
            this.AddFunction("OnBaseInit").Execute += this.OnBaseInit;
            // Unlike its neighbours, this one runs on a pool thread, so the page gets no value
            // back from the call itself.
            this.AddWorkerFunction("LoadGlobalTasks", this.LoadGlobalTasks);
            // CefAsyncHome.Infrastructure.cs
            this.AddFunction("PreTaskJob").Execute += this.PreTaskJob;
            this.AddFunction("GetChatSearchSSIDExplainJob").Execute += this.GetChatSearchSSIDExplainJob;
            this.AddFunction("GetChatSearchSSIDExplainJobJustUpdate").Execute += this.GetChatSearchSSIDExplainJobJustUpdate;
            // CefAsyncHome.7.cs: the workers answer through setSiteidUserSetsCallback, getSiteidUserSetsCallback, saveSiteidUserSetsCallback
            this.AddWorkerFunction("OnSetSiteidUserSets", this.OnSetSiteidUserSets);
            this.AddWorkerFunction("OnGetSiteidUserSets", this.OnGetSiteidUserSets);
            this.AddWorkerFunction("OnSaveSiteidUserSets", this.OnSaveSiteidUserSets);
            // CefAsyncHome.8.cs: the workers answer through LRJS.callbackJsSearchNew, callbackJsSearchRepeat, callbackJsDownloadFile, callbackHomeSiteList/callbackChatSiteList
            this.AddWorkerFunction("JsSearchNew", this.JsSearchNew);
            this.AddWorkerFunction("JsSearchRepeat", this.JsSearchRepeat);
            this.AddWorkerFunction("JsDownloadFile", this.JsDownloadFile);
            this.AddWorkerFunction("JsGetSiteList", this.JsGetSiteList);
            // CefAsyncHome.9.cs: starts the other parts; answers through mainForm.PostMessage("url-AsyncResult:...")
            this.AddWorkerFunction("RunAsyncUrlAction", this.RunAsyncUrlAction);
        }

        /// <summary>
        /// Puts a thread-pool worker on the page: the page's first argument (its JSON text, or "")
        /// is handed to the worker on a pool thread, and the worker answers through its own page
        /// callback.
        /// </summary>
        private void AddWorkerFunction(string name, WaitCallback worker)
        {
            // Every call adds a separate page function. The handler sets no return value, so the
            // page learns the outcome only through the worker's callback.
            this.AddFunction(name).Execute += (sender, e) =>
            {
                // Only the first argument is read and any further arguments are ignored. With no
                // arguments the value is null, which the next line turns into "", so a worker
                // never receives null.
                string argument = (e.Arguments != null && e.Arguments.Length > 0) ? e.Arguments[0].StringValue : null;
                ThreadPool.QueueUserWorkItem(worker, argument ?? "");
            };
        }

        /// <summary>
        /// Answers with the chat's unread count as text (for example "3") when the chat exists and
        /// has a non-empty LastMsgInfo. In every other case, including a missing chat, it answers
        /// "".
        /// </summary>
        private static void GetChatItemValue(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string result = "";
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].StringValue))
            {
                e.SetReturnValue(CfrV8Value.CreateString(""));
                return;
            }
            string chatId = e.Arguments[0].StringValue;
            try
            {
                ModChatItem item = AsApplication.ChatList.GetChatItem(chatId);
                if (item != null && !string.IsNullOrEmpty(item.LastMsgInfo))
                {
                    string prefix = "";
                    // The prefix is empty, so the result is just the count's text.
                    result = prefix + item.UnreadCount;
                }
            }
            catch (Exception ex)
            {
                // After a failure, result still holds "" and that is what the page receives.
                ErrorLog.AddErrorLog(ex, "GetChatItemValue error:" + e.Arguments[0].StringValue);
            }
            e.SetReturnValue(CfrV8Value.CreateString(result));
        }

        /// <summary>
        /// Passes the face domain text straight through. If reading it throws, the error is logged
        /// and no return value is set.
        /// </summary>
        private static void GetFaceDomainInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                e.SetReturnValue(CfrV8Value.CreateString(SystemPara.FaceDomainInfo));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome system info error");
            }
        }

        /// <summary>
        /// Answers with compact JSON such as {"soundEnabled":true,"autoReplyEnabled":false}. On an
        /// exception it only logs and sets no return value.
        /// </summary>
        private static void GetSystemSetting(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                JObject setting = new JObject();
                setting.Add("soundEnabled", AsApplication.SystemSettingInfo.SoundEnabled);
                setting.Add("autoReplyEnabled", AsApplication.SystemSettingInfo.AutoReplyEnabled);
                e.SetReturnValue(CfrV8Value.CreateString(setting.ToString(Formatting.None)));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome system info error");
            }
        }

        /// <summary>
        /// Turns "prefix|name" into a path under LocalDataPath, for example "img|a.png" becomes
        /// LocalDataPath\img\a.png. It answers "" for a missing argument or on any exception.
        /// </summary>
        private static void GetResolvedPath(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].StringValue))
            {
                e.SetReturnValue(CfrV8Value.CreateString(string.Empty));
                return;
            }
            try
            {
                string prefix = "";
                string name = "";
                string value = e.Arguments[0].StringValue;
                // Requiring the index to be above 0 means a leading "|" is not a separator:
                // "|a.png" goes whole into name. Only the first "|" splits, so "a|b|c" gives
                // prefix "a" and name "b|c".
                bool hasSeparator = value.IndexOf("|") > 0;
                if (hasSeparator)
                {
                    name = value.Substring(value.IndexOf("|") + 1);
                    prefix = value.Substring(0, value.IndexOf("|"));
                }
                else
                {
                    name = value;
                }
                // With no separator the prefix stays empty, so the name sits directly under
                // LocalDataPath.
                string path = System.IO.Path.Combine(SystemPara.LocalDataPath, prefix, name);
                e.SetReturnValue(CfrV8Value.CreateString(path));
            }
            catch (Exception ex)
            {
                // Any exception from the split or the combine ends up here and is answered with an
                // empty string.
                ErrorLog.AddErrorLog(ex, "GetResolvedPath error:" + e.Arguments[0].StringValue);
                e.SetReturnValue(CfrV8Value.CreateString(string.Empty));
            }
        }

        /// <summary>
        /// Counts chats in status 5 or 8. With a site id and an operator it counts that pair only.
        /// Otherwise it sums the count for every task item's site and user pair.
        /// </summary>
        private static void GetWaitingChatCount(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            int count = 0;
            string siteid = string.Empty;
            string oname = string.Empty;
            if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].StringValue))
            {
                try
                {
                    siteid = e.Arguments[0].StringValue;
                    // The second argument, when present and non-empty, names the operator directly
                    // and skips the task-list lookup.
                    if (e.Arguments.Length > 1 && !string.IsNullOrEmpty(e.Arguments[1].StringValue))
                    {
                        oname = e.Arguments[1].StringValue;
                    }
                    if (string.IsNullOrEmpty(oname))
                    {
                        // The task item whose SiteId matches supplies the operator as its UserID.
                        ModSwtPoolSyncItem swtItem = AsApplication.SwtTaskList.GetItem(p => p.SiteId == siteid);
                        if (swtItem != null)
                        {
                            oname = swtItem.UserID;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            // A site id whose operator cannot be found also falls through to the else branch. It
            // then counts across all task items, not just that site.
            if (!string.IsNullOrEmpty(siteid) && !string.IsNullOrEmpty(oname))
            {
                // Operator is compared with ==, which is ordinal and case-sensitive, unlike the
                // lowercased key built by GetSwtItemKey.
                count = AsApplication.ChatList.GetCountByExpression(p => p.AppID == siteid && p.Operator == oname && ((int)p.Status == 5 || (int)p.Status == 8));
            }
            else
            {
                List<ModSwtPoolSyncItem> swtList = AsApplication.SwtTaskList.GetNewInstanceList();
                foreach (ModSwtPoolSyncItem swtItem in swtList)
                {
                    // Each task item adds its own count, so two items with the same site and user
                    // would add that pair twice.
                    count = count + AsApplication.ChatList.GetCountByExpression(p => p.AppID == swtItem.SiteId && p.Operator == swtItem.UserID && ((int)p.Status == 5 || (int)p.Status == 8));
                }
            }
            e.SetReturnValue(CfrV8Value.CreateInt(count));
        }

        /// <summary>
        /// Builds a key of the form "site|user" with the user lowercased, for example SiteId "s1"
        /// and UserID "Bob" give "s1|bob". A null UserID throws.
        /// </summary>
        private static string GetSwtItemKey(ModSwtPoolSyncItem o)
        {
            return o.SiteId + "|" + o.UserID.ToLower();
        }

        private static int GetOperatorState(ModSwtOperatorStatesItem o)
        {
            return o.States;
        }

        private static string GetOperatorName(ModSwtOperatorStatesItem o)
        {
            return o.OperatorName;
        }

        /// <summary>
        /// Only status 1 counts as online. A missing or non-numeric status makes the cast throw
        /// instead of returning false.
        /// </summary>
        private static bool IsFriendOnline(JToken friend)
        {
            return (int)friend["status"] == 1;
        }

        private static string GetFriendName(JToken friend)
        {
            // A missing "name" gives null rather than throwing.
            return (string)friend["name"];
        }

        private static DateTime GetChatTime(ModChatItem p)
        {
            return p.CreateTime;
        }
    }
}
