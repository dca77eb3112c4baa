using System;
using System.Collections.Generic;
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
        private static void GetChatItemValue(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string result = "";
            // Missing or empty chat id returns an empty string rather than throwing, so page
            // scripts always receive a string.
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].StringValue))
            {
                e.SetReturnValue(CfrV8Value.CreateString(""));
                return;
            }
            string chatId = e.Arguments[0].StringValue;
            try
            {
                ModChatItem item = AsApplication.ChatList.GetChatItem(chatId);
                if (item != null && !string.IsNullOrEmpty(item.LastMessage))
                {
                    string prefix = "";
                    // The result is the unread count as text, and stays empty when the chat is
                    // unknown or has no last message.
                    result = prefix + item.UnreadCount;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetChatItemValue error:" + e.Arguments[0].StringValue);
            }
            e.SetReturnValue(CfrV8Value.CreateString(result));
        }

        private static void GetFaceDomainInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // On failure nothing is returned to the script, so the call yields undefined.
            try
            {
                e.SetReturnValue(CfrV8Value.CreateString(SystemPara.FaceDomainInfo));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome system info error");
            }
        }

        private static void GetSystemSetting(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Returned as compact JSON text, for example
                // {"soundEnabled":true,"autoReplyEnabled":false}; the page must parse it.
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
                // The separator only counts past index 0; a value starting with "|" is passed
                // whole as the name with an empty prefix. Example: "img|a.png" gives prefix "img"
                // and name "a.png".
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
                string path = CommonHelper.GetFullPath(prefix, name);
                e.SetReturnValue(CfrV8Value.CreateString(path));
            }
            catch (Exception ex)
            {
                // On failure the script still gets an empty path instead of no return value.
                ErrorLog.AddErrorLog(ex, "GetResolvedPath error:" + e.Arguments[0].StringValue);
                e.SetReturnValue(CfrV8Value.CreateString(string.Empty));
            }
        }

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
                    // The operator argument is optional; when missing or empty, the operator comes
                    // from the first task item whose SiteId matches.
                    if (e.Arguments.Length > 1 && !string.IsNullOrEmpty(e.Arguments[1].StringValue))
                    {
                        oname = e.Arguments[1].StringValue;
                    }
                    if (string.IsNullOrEmpty(oname))
                    {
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
            if (!string.IsNullOrEmpty(siteid) && !string.IsNullOrEmpty(oname))
            {
                // Statuses 5 and 8 are the ones counted as waiting; the same pair is used in the
                // per-site loop below, so change both together.
                count = AsApplication.ChatList.GetCountByExpression(p => p.AppID == siteid && p.Operator == oname && ((int)p.Status == 5 || (int)p.Status == 8));
            }
            else
            {
                // Without both a site and an operator, the result is the sum over every task item,
                // each counted with its own site and operator.
                List<ModSwtPoolSyncItem> swtList = AsApplication.SwtTaskList.GetNewInstanceList();
                foreach (ModSwtPoolSyncItem swtItem in swtList)
                {
                    count = count + AsApplication.ChatList.GetCountByExpression(p => p.AppID == swtItem.SiteId && p.Operator == swtItem.UserID && ((int)p.Status == 5 || (int)p.Status == 8));
                }
            }
            e.SetReturnValue(CfrV8Value.CreateInt(count));
        }

        private static string GetSwtItemKey(ModSwtPoolSyncItem o)
        {
            // Key is site id and lower-cased user id joined by "|", so user ids differing only in
            // case share one key; a null UserID throws.
            return o.SiteId + "|" + o.UserID.ToLower();
        }

        private static int GetOperatorState(ModSwtOperatorStatesItem o)
        {
            return o.State;
        }

        private static string GetOperatorName(ModSwtOperatorStatesItem o)
        {
            return o.OperatorName;
        }

        private static bool IsFriendOnline(JToken friend)
        {
            // Only status 1 counts as online; a missing status throws on the cast.
            return (int)friend["status"] == 1;
        }

        private static string GetFriendName(JToken friend)
        {
            return (string)friend["name"];
        }

        private static DateTime GetChatTime(ModChatItem p)
        {
            return p.CreateTime;
        }
    }
}
