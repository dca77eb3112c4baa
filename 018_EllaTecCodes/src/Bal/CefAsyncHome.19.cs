/*
 * Answers a call from page script with a yes/no permission check for the operator behind a chat.
 * The handler reads a chat id and a right name, looks up the chat, then picks the sync item to
 * check: it uses the current chat info when more than one task shares the chat's site, and
 * otherwise looks it up by the chat's own AppID and AppUserId. The right name is then mapped to an
 * EnumOperatorPurview flag, and admins pass most checks. Any failed step leaves the answer false,
 * and the result is always handed back to the script as a V8 boolean.
 */
using System;
using System.Windows;
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using EllaTec.Codes;

using Net.HtmlUI;
using System.Security.Cryptography;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using System.Net.NetworkInformation;
using Dapper;
using EllaTec.Codes.Dal;
using Chromium.Remote.Event;
using Chromium.Remote;
using System.Data.SQLite;
using System.Web.Security;
using Microsoft.VisualBasic;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {
        private sealed partial class ng
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void bej(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
            {
                // The default is false, so bad arguments, an unknown chat, no matching sync item,
                // an unlisted right name or a caught exception all give the script false.
                bool allowed = false;
                try
                {
                    // Exactly two arguments are needed, and both must be non-empty strings. Any
                    // other call shape skips the lookup and returns false.
                    if (e.Arguments.Length == 2
                        && !string.IsNullOrEmpty(e.Arguments[0].StringValue)
                        && !string.IsNullOrEmpty(e.Arguments[1].StringValue))
                    {
                        string chatId = e.Arguments[0].StringValue;
                        string rightName = e.Arguments[1].StringValue;
                        ModChatItem chatItem = AsApplication.ChatList.GetChatItem(chatId);
                        if (chatItem != null)
                        {
                            ModSwtPoolSyncItem item = null;
                            // Counts the tasks whose SiteId equals the chat's AppID. Only when
                            // more than one task shares that site is the ambiguity settled through
                            // the current chat info. With a count of 0 or 1, the chat's own ids
                            // are used.
                            int sameSiteCount = AsApplication.SwtTaskList.GetCountByExpression(x => x.SiteId == chatItem.AppID);
                            if (sameSiteCount > 1 && !string.IsNullOrEmpty(JsonConvert.SerializeObject(AsApplication.CurrentChatInfo)))
                            {
                                // The current chat info is turned into JSON and parsed back, so it
                                // can be read by key whatever its runtime type. If the site_id or
                                // app_id key is missing, the indexer returns null and ToString
                                // throws. That exception lands in the catch and the result is
                                // false.
                                JObject chatInfo = JObject.Parse(JsonConvert.SerializeObject(AsApplication.CurrentChatInfo));
                                item = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(chatInfo["site_id"].ToString(), chatInfo["app_id"].ToString());
                            }

                            // This is the fallback when the shared-site branch did not run or
                            // found no item. The lookup then uses the chat's AppID and AppUserId.
                            if (item == null)
                            {
                                item = AsApplication.SwtTaskList.Get(chatItem.AppID, chatItem.AppUserId);
                            }

                            if (item != null)
                            {
                                // Two rules shape the cases. IsAdmin grants every right except
                                // IsSpeakAllow and IsShowUploadFile. For k10, k41, k54 and k55,
                                // having the flag grants the right. For every other flag, having
                                // it denies the right.
                                switch (rightName)
                                {
                                    case "IsSpeakAllow":
                                        // This right ignores admin status and depends only on the
                                        // login result being a number above zero. For example, "1"
                                        // gives true and "0" gives false. A value that cannot be
                                        // converted throws and ends as false.
                                        allowed = Convert.ToInt32(item.SwtLoginResult) > 0;
                                        break;
                                    case "ContactReq":
                                        allowed = item.IsAdmin || item.IsHasRight(EnumOperatorPurview.k10);
                                        break;
                                    case "IfReceiveURL":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k13);
                                        break;
                                    case "ContactXferStop":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k15);
                                        break;
                                    case "IsInitiateGrpAllow":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k17);
                                        break;
                                    case "IsReceiveAllow":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k20);
                                        break;
                                    case "IfReceiveFile":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k24);
                                        break;
                                    case "IsSilenceAllow":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k27);
                                        break;
                                    case "IsGroupQuitAllow":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k29);
                                        break;
                                    case "IsGroupKickAllow":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k30);
                                        break;
                                    case "IfLimitReceiveFile":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k36);
                                        break;
                                    case "IsGroupTitleAllow":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k38);
                                        break;
                                    case "IfReceivePic":
                                        allowed = item.IsAdmin || item.IsHasRight(EnumOperatorPurview.k41);
                                        break;
                                    case "IfReceive":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k43);
                                        break;
                                    case "IfReceivePolite":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k46);
                                        break;
                                    case "ContactStop":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k49);
                                        break;
                                    case "IsContactAllow":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k50);
                                        break;
                                    case "IsInviteAllow":
                                        allowed = item.IsAdmin || item.IsHasRight(EnumOperatorPurview.k54);
                                        break;
                                    case "IsShowDownloadRight":
                                        allowed = item.IsAdmin || item.IsHasRight(EnumOperatorPurview.k55);
                                        break;
                                    case "IfAllowDelnum":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k60);
                                        break;
                                    case "IsAddtoGrpAllow":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k63);
                                        // The flag and admin result is overridden when the chat's
                                        // AppUserId equals the operator's own UserID. In that case
                                        // the right is always granted.
                                        if (chatItem.AppUserId == item.UserID)
                                        {
                                            allowed = true;
                                        }
                                        break;
                                    case "IsDirectAddGrpAllow":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k58);
                                        break;
                                    case "IsShowUploadDir":
                                        allowed = item.IsAdmin || !item.IsHasRight(EnumOperatorPurview.k100);
                                        break;
                                    case "IsShowUploadFile":
                                        // This is the only check that uses the two-argument
                                        // IsHasRight overload with true. It is also not widened by
                                        // IsAdmin.
                                        allowed = item.IsHasRight(EnumOperatorPurview.k101, true);
                                        break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed, so the script still gets an answer.
                    // The answer is false unless allowed was already set before the throw.
                    ErrorLog.AddErrorLog(ex, "CefAsyncHome.cs-e.OnJSObjectExecuted");
                }

                // This runs on every path, including after an exception, so the script call never
                // ends without a boolean return value.
                e.SetReturnValue(CfrV8Value.CreateBool(allowed));
            }
        }
    }
}
