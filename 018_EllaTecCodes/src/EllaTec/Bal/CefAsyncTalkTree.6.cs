/*
 * Two handlers take a JSON argument from the embedded page, store its search key in shared
 * application state and echo it to the page through IsChatNewMessages. Each then walks the chat
 * list and pairs every chat with a pool entry by AppID and AppUserId. Chats with no paired entry,
 * or that IsShowChat rejects, are dropped. GetChatTree returns a sorted, optionally paged flat
 * array. GetPageChatTree returns search results grouped by seat ID and answers at once with an
 * empty result when the key is empty. Both answer the page through a JavaScript callback carrying
 * isLoad, Code and Value, whether or not the work fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using Net.HtmlUI;

namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree : JSObject
    {
        #region 聊天树型列表

        /// <summary>
        /// 获取聊天列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetChatTree(object para)
        {
            // Start time, used only for the timing line written to the page console at the end.
            DateTime date1 = DateTime.Now;

            JObject jSuccess = new JObject();
            JArray itemTalks = new JArray();
            bool success = false;
            string error = "";
            string sJson = "";
            try
            {
                // Defaults when the page sends no NoCache: pageSize 0 means no paging, and isClear
                // 0 leaves the current chat untouched.
                int pageIndex = 0;
                int pageSize = 0;
                int isClear = 0;

                List<ModSwtPoolSyncItem> list;
                List<ModChatItem> newItems;

                try
                {
                    // TalkPageSearchKey, pageIndex and pageSize must all be present, since reading
                    // a missing property yields null and the call on it throws. NoCache is
                    // optional. Any such failure ends up in the outer catch, so the page receives
                    // isLoad false.
                    var obj = BelnoRix.ToJObject(para.ToString(), true);
                    AsApplication.TalkPageSearchSessionKey = obj["TalkPageSearchKey"].ToString();
                    AsApplication.TalkPageSearchSessionKeyEditTime = DateTime.Now;

                    // The key goes through ToScriptArgument so it lands in the script as a
                    // JavaScript literal. The edit time is inserted between single quotes in the
                    // default DateTime text format.
                    this.mainForm.ExecuteJavascript(string.Format("IsChatNewMessages('',{0},'','{1}')",
                        ToScriptArgument(AsApplication.TalkPageSearchSessionKey), AsApplication.TalkPageSearchSessionKeyEditTime));

                    pageIndex = obj["pageIndex"].ToObject<int>();
                    pageSize = obj["pageSize"].ToObject<int>();

                    if (obj.Property("NoCache") != null)
                        isClear = obj["NoCache"].ToObject<int>();
                }
                catch (Exception exc)
                {
                    // The exception is rethrown as a plain Exception whose message is the full
                    // original text, which the outer catch then logs and reports in Code.
                    throw new Exception(exc.ToString());
                }

                // Chained assignment: ChatKey is set to the empty string, and IsShow then takes
                // that same empty string.
                if (isClear == 1)
                    AsApplication.CurrentChatInfo.IsShow = AsApplication.CurrentChatInfo.ChatKey = "";

                list = AsApplication.SwtTaskList.GetList();
                // ModChatItem.IsKefu stands nowhere (nothing of this version marks a chat as a colleague chat, so the
                // filter kept every chat): newItems = AsApplication.ChatList.GetNewInstanceList().Where(o => !o.IsKefu()).ToList();
                newItems = AsApplication.ChatList.GetNewInstanceList().ToList();

                if (newItems != null && newItems.Count() > 0)
                {
                    //进行聊天状态排序
                    newItems = newItems.OrderBy(o => ((o.Status == EnumChatState.Terminated || o.Status == EnumChatState.SessionEnd) ? 1 : 0)).ThenBy(o => o.LastMsgTime).ToList();

                    if (pageSize > 0)
                    {
                        // Pages are zero-based. For example, pageIndex 2 with pageSize 20 skips 40
                        // chats and takes chats 41 to 60. Paging happens before the seat and
                        // visibility checks, so a page can come back with fewer than pageSize
                        // items.
                        newItems = newItems.Skip(pageSize * pageIndex).Take(pageSize).ToList();
                    }

                    // Per-status counters checked against the system settings: i for Chating, pi
                    // for WaitResponse, n for Terminated and m for RobotReception.
                    var i = 0;
                    var pi = 0;
                    var n = 0;
                    var m = 0;
                    foreach (ModChatItem chatItem in newItems)
                    {
                        // A chat is listed only when a pool entry is its seat: the one signed in with the chat's
                        // AppID and AppUserId (as IsShowChat finds it; TalkKey/customerServiceKey1/2 are set
                        // nowhere). Chats with no match, or whose match has an empty ID, are skipped.
                        var jw = list.Where(o => o.SiteId == chatItem.AppID && o.UserID == chatItem.AppUserId).FirstOrDefault();

                        if (jw == null || string.IsNullOrEmpty(jw.ID))
                            continue;

                        if (!chatItem.IsShowChat(jw, true, false))
                            continue;

                        //聊天内容输出
                        if (chatItem.Status == EnumChatState.Chating && i < AsApplication.SystemSettingInfo.SessionFilter_VisitingMaxCount)
                        {
                            itemTalks.Add(chatItem.GetJsonForSwtLeftChat(jw));
                            i++;
                        }
                        else if (chatItem.Status == EnumChatState.WaitResponse && pi < AsApplication.SystemSettingInfo.SessionFilter_WaitingMaxCount)
                        {
                            itemTalks.Add(chatItem.GetJsonForSwtLeftChat(jw));
                            pi++;
                        }
                        else if (chatItem.Status == EnumChatState.Terminated && n < AsApplication.SystemSettingInfo.SessionFilter_TerminatedMaxCount)
                        {
                            itemTalks.Add(chatItem.GetJsonForSwtLeftChat(jw));
                            n++;
                        }
                        else if (chatItem.Status == EnumChatState.RobotReception && m < AsApplication.SystemSettingInfo.SessionFilter_RobotingMaxCount)
                        {
                            itemTalks.Add(chatItem.GetJsonForSwtLeftChat(jw));
                            m++;
                        }
                        else
                        {
                            // Reached for any other status, such as SessionEnd, and for a counted
                            // status whose counter has reached its setting. The chat is still
                            // added here, without touching any counter.
                            itemTalks.Add(chatItem.GetJsonForSwtLeftChat(jw));
                        }
                    }
                }

                success = true;
            }
            catch (Exception exc)
            {
                error = exc.ToString();
                ErrorLog.AddErrorLog(exc, "GetChatTree");
            }

            var endDate = DateTime.Now;

            // The default DateTime format shows whole seconds only, so short runs log the same
            // start and end time.
            this.mainForm.ExecuteJavascript(string.Concat("console.log('GetChatTree: ", date1.ToString(), " - ", endDate.ToString(), "');"));

            // Code is empty on success and holds the exception text on failure. After a failure,
            // Value keeps whatever items were added before the exception.
            jSuccess.Add("isLoad", success);
            jSuccess.Add("Code", error);
            jSuccess.Add("Value", itemTalks);

            sJson = jSuccess.ToString(Formatting.None);

            // The compact JSON object text is also a valid JavaScript object literal, so it is
            // passed to the callback as is.
            this.mainForm.ExecuteJavascript("GetChatTreeCallback(" + sJson + ")");
        }

        /// <summary>
        /// 获取聊天列表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetPageChatTree(object data)
        {
            // sendData is the reply envelope; jSuccess maps each seat ID to the array of its
            // matching chats.
            JObject sendData = new JObject();
            JObject jSuccess = new JObject();
            bool success = false;
            string error = "";
            try
            {
                List<ModSwtPoolSyncItem> list;
                List<ModChatItem> newItems;

                try
                {
                    var pObj = BelnoRix.ToJObject(data.ToString(), true);

                    AsApplication.TalkPageSearchSessionKey = pObj["TalkPageSearchKey"].ToString();
                    AsApplication.TalkPageSearchSessionKeyEditTime = DateTime.Now;

                    this.mainForm.ExecuteJavascript(string.Format("IsChatNewMessages('',{0},'','{1}')",
                        ToScriptArgument(AsApplication.TalkPageSearchSessionKey), AsApplication.TalkPageSearchSessionKeyEditTime));

                    if (!string.IsNullOrEmpty(AsApplication.TalkPageSearchSessionKey))
                    {
                        var state = new StringBuilder();

                        // The filter goes to the server's operation log only when a key is set,
                        // wrapped in square brackets.
                        DaoLogServer.AddLog(
                            AsApplication.UserInfo.AccountSiteID,
                            AsApplication.UserInfo.AccountUserID,
                            EnumMainHandle.EllaTec,
                            PribeVan.SetSessionFilter,
                            "[" + AsApplication.TalkPageSearchSessionKey + "]",
                            state != null ? state.ToString() : ""
                            );
                    }

                    // With no key, nothing is logged and the reply goes out at once. Since success
                    // is still false at this point, the page gets isLoad false with an empty Code
                    // and an empty Value.
                    if (string.IsNullOrEmpty(AsApplication.TalkPageSearchSessionKey))
                    {
                        sendData.Add("isLoad", success);
                        sendData.Add("Code", error);
                        sendData.Add("Value", jSuccess);

                        this.mainForm.ExecuteJavascript("GetPageChatTreeCallback(" + sendData.ToString(Formatting.None) + ")");
                        return;
                    }
                }
                catch (Exception exc)
                {
                    throw new Exception(exc.ToString());
                }

                // A chat with no seat is skipped before any group is made, so such chats never
                // create a key.
                list = AsApplication.SwtTaskList.GetList();
                // Searches the whole chat list rather than a new-instance copy, with no sorting or
                // paging.
                // ModChatItem.IsKefu stands nowhere (see GetChatTree): newItems = AsApplication.ChatList.GetList().Where(o => !o.IsKefu()).ToList();
                newItems = AsApplication.ChatList.GetList().ToList();

                if (newItems != null && newItems.Count() > 0)
                {
                    foreach (ModChatItem chatItem in newItems)
                    {
                        // The chat's seat, as in GetChatTree (TalkKey/customerServiceKey1/2 are set nowhere).
                        var jw = list.Where(o => o.SiteId == chatItem.AppID && o.UserID == chatItem.AppUserId).FirstOrDefault();

                        if (jw == null || string.IsNullOrEmpty(jw.ID))
                            continue;

                        // Results are grouped into one array per tree key (the seat's ID, the id of its
                        // tree node). The group is created before the visibility check, so a key can
                        // appear with an empty array.
                        if (jSuccess[jw.ID] == null)
                            jSuccess.Add(jw.ID, new JArray());

                        // The third argument is true here and false in GetChatTree. It is the only
                        // difference in how the two handlers call IsShowChat.
                        if (!chatItem.IsShowChat(jw, true, true))
                            continue;

                        //聊天内容输出
                        JObject item = (JObject)chatItem.GetJsonForSwtLeftChat(jw);
                        // The cast requires GetJsonForSwtLeftChat to return an object; anything
                        // else throws and is reported through Code. The matching fields are joined
                        // with commas, so fields A and B become "A,B".
                        item.Add("SearchMatchingField", string.Join(",", chatItem.GetSearchMatchingField().ToArray()));
                        (jSuccess[jw.ID] as JArray).Add(item);
                    }
                }

                success = true;
            }
            catch (Exception exc)
            {
                error = exc.ToString();
                ErrorLog.AddErrorLog(exc, "GetPageChatTree");
            }

            // On failure, Value still holds the groups built before the exception.
            sendData.Add("isLoad", success);
            sendData.Add("Code", error);
            sendData.Add("Value", jSuccess);

            this.mainForm.ExecuteJavascript("GetPageChatTreeCallback(" + sendData.ToString(Formatting.None) + ")");
        }

        /// <summary>
        /// Turns a string into a JavaScript argument. Text that parses as a JSON token is emitted
        /// as that token in compact form. For example, 42 stays the number 42 and {"a": 1} becomes
        /// {"a":1}. DateParseHandling.None keeps date-like strings from being converted into dates
        /// on the way through.
        /// </summary>
        private static string ToScriptArgument(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    // Unquoted text such as abc fails to parse, throws JsonReaderException and
                    // falls through to the quoting below.
                    using (var reader = new JsonTextReader(new StringReader(value)) { DateParseHandling = DateParseHandling.None })
                    {
                        return JToken.ReadFrom(reader).ToString(Formatting.None);
                    }
                }
                catch (JsonReaderException)
                {
                }
            }
            // Empty input and text that is not JSON both become a quoted, escaped JSON string: abc
            // becomes "abc", and the empty string becomes "".
            return JsonConvert.ToString(value);
        }

        #endregion
    }
}
