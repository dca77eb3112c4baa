/*
 * Handlers called from page script through the V8 bridge read their inputs from
 * CfrV8HandlerExecuteEventArgs, and some answer through args.SetReturnValue. SwitchChat and
 * SetCurrentChat write the chosen site ID and unique group into the shared
 * AsApplication.CurrentChatInfo. GetSiteSetting reads one per-site value out of
 * AsApplication.SystemSettingInfo. ExecutePoolAction turns a comma-separated request into either a
 * tip or a script call on _parentForm, with ShowTip as the common path for on-page messages and
 * every string value placed into built script passed through JsEncode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Chromium.Remote;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Common;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;
using System.Threading;
using Microsoft.VisualBasic;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {

        #region 发送消息

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SwitchChat(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            string swtId = null;
            string uniqueGroup = null;
            try
            {
                // Anything other than exactly two arguments, or a null string in either one,
                // leaves the chat state unchanged and sets no return value.
                if (args.Arguments.Length == 2)
                {
                    if (args.Arguments[0].StringValue != null && args.Arguments[1].StringValue != null)
                    {
                        swtId = args.Arguments[0].StringValue;
                        // The second argument is Base64 of code page 936 bytes; it is stored
                        // exactly as sent, and only the decoded text goes back to script.
                        uniqueGroup = args.Arguments[1].StringValue;

                        // CurrentChatInfo is updated before the Base64 decode, so a malformed
                        // group still switches the current chat even though the catch then returns
                        // an empty string.
                        AsApplication.CurrentChatInfo.SiteID = swtId;
                        AsApplication.CurrentChatInfo.UniqueGroup = uniqueGroup;
                        // ModChatList.ChangeUniqueGroup stands nowhere: AsApplication.ChatList.ChangeUniqueGroup(swtId, uniqueGroup);

                        args.SetReturnValue(CfrV8Value.CreateString(System.Text.Encoding.GetEncoding(936).GetString(Convert.FromBase64String(uniqueGroup))));
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when Convert.FromBase64String throws FormatException or any other step
                // fails; script then receives an empty string rather than no value.
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk-SendData-10");
                args.SetReturnValue(CfrV8Value.CreateString(""));
            }
        }

        /// <summary>
        /// Same state update as SwitchChat but with no decode and no return value; only the first
        /// argument is null-checked, so a null second argument is stored as a null UniqueGroup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCurrentChat(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            if (args.Arguments.Length != 2)
            {
                return;
            }
            if (null != args.Arguments[0].StringValue)
            {
                AsApplication.CurrentChatInfo.SiteID = args.Arguments[0].StringValue;
                AsApplication.CurrentChatInfo.UniqueGroup = args.Arguments[1].StringValue;
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void lrWebkit011Click(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            string argument = null;
            // Returns without a value when there is no argument or the first argument's
            // StringValue is null; any further arguments are ignored.
            if (args.Arguments.Length == 0 || args.Arguments[0].StringValue == null)
            {
                return;
            }
            argument = args.Arguments[0].StringValue;
            // Work runs on a pool thread so the script call returns at once; the handler never
            // sets a return value.
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(lrWebkit011Click1), argument);
        }

        /// <summary>
        /// Same argument guard as lrWebkit011Click.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void lrWebkit012Click(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            string argument = null;
            if (args.Arguments.Length == 0 || args.Arguments[0].StringValue == null)
            {
                return;
            }
            argument = args.Arguments[0].StringValue;
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(lrWebkit012Click1), argument);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void lrWebkit013Click(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            string argument = null;
            if (args.Arguments.Length == 0 || args.Arguments[0].StringValue == null)
            {
                return;
            }
            argument = args.Arguments[0].StringValue;
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(lrWebkit013Click1), argument);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void lrWebkit014Click(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            string argument = null;
            if (args.Arguments.Length == 0 || args.Arguments[0].StringValue == null)
            {
                return;
            }
            argument = args.Arguments[0].StringValue;
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(lrWebkit014Click1), argument);
        }

        /// <summary>
        /// Splits one comma-separated argument into fields, resolves the chat and pool entry from
        /// the sixth field, and reports the outcome either as a tip or as a script call carrying
        /// the encoded fields and result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecutePoolAction(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            string data = string.Empty;
            if (args.Arguments == null || args.Arguments.Length == 0)
            {
                return;
            }
            if (string.IsNullOrEmpty(args.Arguments[0].ToString()))
            {
                return;
            }
            data = args.Arguments[0].ToString();
            // The argument must hold at least six comma-separated fields, and index 3 is never
            // read; for example "a,b,c,d,e,f" gives part0 "a", part1 "b", part2 "c", part4 "e" and
            // part5 "f". Fewer fields throw IndexOutOfRangeException here, before the try, so no
            // tip is shown for that case.
            string part0 = data.Split(',')[0];
            string part1 = data.Split(',')[1];
            string part2 = data.Split(',')[2];
            string part4 = data.Split(',')[4];
            string part5 = data.Split(',')[5];
            string result = string.Empty;

            try
            {
                ModChatItem chatItem;
                ModSwtPoolSyncItem poolItem;
                // part5 is handed to LrCommonHelper.VerifyChatAndSite, which fills chatItem and
                // poolItem through its out parameters.
                LrCommonHelper.VerifyChatAndSite(part5, out chatItem, out poolItem);
                // ApiBusiness stands nowhere: result = ApiBusiness.SwtPoolRequest("", poolItem, part0, part1);
                // An empty or null result falls to the final else and only shows a tip; every
                // non-empty result is routed to a tip or a script call below.
                if (!string.IsNullOrEmpty(result))
                {
                    if (result == "" || result == "")
                    {
                        ShowTip("", 3000);
                    }
                    else if (result == "")
                    {
                        result = "";
                        // The script call gets part2, then the result with leading and trailing
                        // pipe characters trimmed ("|x|y|" becomes "x|y"), then part4; the branch
                        // below also appends part0.
                        _parentForm.ExecuteJavascript(string.Concat(new string[] { "", JsEncode(part2), "", JsEncode(result.Trim('|')), "", JsEncode(part4), "" }), "");
                    }
                    else if (result.Contains(""))
                    {
                        ShowTip(result, 3000);
                    }
                    else
                    {
                        _parentForm.ExecuteJavascript(string.Concat(new string[] { "", JsEncode(part2), "", JsEncode(result.Trim('|')), "", JsEncode(part4), "", JsEncode(part0), "" }), "");
                    }
                }
                else
                {
                    ShowTip("", 3000);
                }
            }
            catch (Exception ex)
            {
                // Any exception inside the try ends in a tip plus an error log entry; ShowTip
                // swallows its own failures, so this catch cannot throw again from that call.
                ShowTip("", 3000);
                ErrorLog.AddErrorLog(ex, "");
            }
        }

        /// <summary>
        /// Builds one script call from the JsEncode'd message and the duration written as decimal
        /// digits; any exception from ExecuteJavascript is discarded, so callers can use it inside
        /// catch blocks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTip(string message, int duration = 3000)
        {
            try
            {
                _parentForm.ExecuteJavascript(string.Concat(new string[] { "", JsEncode(message), "", duration.ToString(), "" }), "");
            }
            catch (Exception)
            {
            }
        }

        private static string JsEncode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\'': sb.Append("\\'"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\u2028': sb.Append("\\u2028"); break;
                    case '\u2029': sb.Append("\\u2029"); break;
                    case '<': sb.Append("\\u003c"); break;
                    case '>': sb.Append("\\u003e"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void lrWebkit015Click(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            string argument = null;
            if (args.Arguments.Length == 0 || args.Arguments[0].StringValue == null)
            {
                return;
            }
            argument = args.Arguments[0].StringValue;
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(lrWebkit015Click1), argument);
        }

        /// <summary>
        /// Takes a chat ID and a setting key, maps the chat to its AppID, and returns that key's
        /// value from the matching site entry in the stored settings; every missing input,
        /// unmatched site or exception yields an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetSiteSetting(object sender, CfrV8HandlerExecuteEventArgs args)
        {
            string swtId = null;
            string key = null;
            if (args.Arguments.Length != 2 || args.Arguments[0].StringValue == null || args.Arguments[1].StringValue == null)
            {
                args.SetReturnValue(CfrV8Value.CreateString(""));
                return;
            }
            swtId = args.Arguments[0].StringValue;
            key = args.Arguments[1].StringValue;
            // SiteSettings is checked before LrPoint.DeString is called, so an empty store answers
            // at once without any parsing.
            if (string.IsNullOrWhiteSpace(swtId) || string.IsNullOrWhiteSpace(AsApplication.SystemSettingInfo.SiteSettings) || string.IsNullOrWhiteSpace(key))
            {
                args.SetReturnValue(CfrV8Value.CreateString(""));
                return;
            }

            try
            {
                // The stored settings pass through LrPoint.DeString with the account user ID and
                // EnumLrPointKey.CurrentSystemKey before they are parsed as JSON.
                string settings = LrPoint.DeString(AsApplication.SystemSettingInfo.SiteSettings, AsApplication.UserInfo.AccountUserID, EnumLrPointKey.CurrentSystemKey);
                ModChatItem chatItem = AsApplication.ChatList.GetChatItem(swtId);
                if (chatItem == null)
                {
                    args.SetReturnValue(CfrV8Value.CreateString(""));
                    return;
                }
                string siteId = chatItem.AppID;
                // The substring test is a quick pre-check; a siteId that appears only inside some
                // other value passes it and is then turned away by the exact comparison in the
                // loop.
                if (string.IsNullOrWhiteSpace(siteId) || !settings.Contains(siteId))
                {
                    args.SetReturnValue(CfrV8Value.CreateString(""));
                    return;
                }
                string value = "";
                JArray items = BelnoRix.ToJArray(settings, true);
                // Only the first entry whose field equals siteId is read, and the loop breaks
                // there even when that entry lacks the key, leaving value empty.
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i][""].ToString() == siteId)
                    {
                        JObject setting = BelnoRix.ToJObject(items[i][""].ToString(), false);
                        if (setting != null && ((IDictionary<string, JToken>)setting).ContainsKey(key))
                        {
                            value = setting[key].ToString();
                        }
                        break;
                    }
                }
                args.SetReturnValue(CfrV8Value.CreateString(value));
            }
            catch (Exception ex)
            {
                // Parse or lookup failures are logged, and script still receives an empty string.
                ErrorLog.AddErrorLog(ex, "");
                args.SetReturnValue(CfrV8Value.CreateString(""));
            }
        }
    }
}
