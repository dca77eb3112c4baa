/*
 * Handles chat calls from the embedded browser page: searching sessions for a text filter, reading
 * and deleting entries of the shielded-session dictionary, and saving a tooltip setting. Each
 * handler takes its argument as an object holding JSON text and works on the shared application
 * state under Pool.AsApplication: ChatList, ShieldChatList and SystemSettingInfo. It replies by
 * calling mainForm.ExecuteJavascript with a script built from fixed fragments. The search, list
 * and delete handlers build a JObject with Result and ErrorMessage, serialize it with Json.NET and
 * splice it into that script, so the page gets a reply on success and on failure. The search
 * handler does its scanning through the static segment method, calling it once or twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote.Event;
using Net.HtmlUI;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EllaTec.Bal
{

    /// <summary>
    /// 聊天功能
    /// </summary>
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// 搜索指定账号发送的消息
        /// </summary>
        /// <param name="valiables"></param>
        private void SearchUnamesMsgs(object valiables)
        {
            // These defaults mean the page receives Result false and an empty ErrorMessage unless
            // a session is found or an exception sets the message.
            JObject TJobj = new JObject();
            bool flag = false;
            string ErrorMessage = "";
            try
            {
                JObject paraJobj = EllaTec.Codes.BelnoRix.ToJObject(Convert.ToString(valiables), false);
                // A missing or unparsable argument raises LrException, whose message goes back to
                // the page unchanged and is not logged.
                if (paraJobj == null)
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }

                string Filters = (string)paraJobj["Filters"];
                string currentSessionId = (string)paraJobj["SessionID"];
                bool IsFilterReceptionWord = ((bool)BelnoRix.ToBool(paraJobj["IsFilterReceptionWord"]));
                bool IsFilterVisitorWord = ((bool)BelnoRix.ToBool(paraJobj["IsFilterVisitorWord"]));
                bool IsFilterOfflineWord = ((bool)BelnoRix.ToBool(paraJobj["IsFilterOfflineWord"]));
                List<ModChatItem> CMchatItemList = EllaTec.Codes.Pool.AsApplication.ChatList.GetList();
                ModChatItem chatItem = EllaTec.Codes.Pool.AsApplication.ChatList.GetList().Where(o => o.SessionID == currentSessionId).FirstOrDefault();
                // This holds the index of the current session, not a count; it is 0 when the
                // session is not in the list, so the first pass then covers the whole list.
                int ChatListCount = chatItem == null ? 0 : CMchatItemList.IndexOf(chatItem);
                // The first pass starts at the current session's index, so that session is checked
                // first. Example: with 5 items and the current one at index 3, indexes 3 and 4 are
                // scanned here.
                string sessionId = SearchUnamesMsgsSegmentMethod(Filters, IsFilterReceptionWord, IsFilterVisitorWord, IsFilterOfflineWord, CMchatItemList, ChatListCount, CMchatItemList.Count());//搜索从指定列到末尾
                if (string.IsNullOrEmpty(sessionId))
                {
                    // The pass wraps around to the part before the current session. In the
                    // example, that is indexes 0, 1 and 2. When the index is 0, this range is
                    // empty.
                    sessionId = SearchUnamesMsgsSegmentMethod(Filters, IsFilterReceptionWord, IsFilterVisitorWord, IsFilterOfflineWord, CMchatItemList, 0, ChatListCount);//搜索从开头到指定列
                }
                // Result becomes true only when one of the passes returned a non-empty SessionID,
                // and SessionID is added to the reply only in that case.
                if (EllaTec.Codes.BelnoRix.IsNotEmpty(sessionId))
                {
                    flag = true;
                    TJobj["SessionID"] = sessionId;
                }
            }
            catch (LrException ex)
            {
                ErrorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are logged as well as reported, unlike LrException, which
                // carries a message meant for the page.
                ErrorMessage = ex.Message;
                ErrorLog.AddErrorLog(ex, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(101086));
            }

            TJobj["Result"] = flag;
            TJobj["ErrorMessage"] = ErrorMessage;
            var d = JsonConvert.SerializeObject(TJobj);

            // The serialized reply is placed between two fixed script fragments. The three
            // handlers that send a result object share the same suffix and second argument.
            this.mainForm.ExecuteJavascript(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(101582) + d + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5840), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5848));
        }

        /// <summary>
        /// 搜索方法次级方法
        /// </summary>
        /// <param name="Filters"></param>
        /// <param name="IsFilterReceptionWord"></param>
        /// <param name="IsFilterVisitorWord"></param>
        /// <param name="IsFilterOfflineWord"></param>
        /// <param name="CMchatItemList"></param>
        /// <param name="Begin"></param>
        /// <param name="End"></param>
        /// <returns></returns>
        private static string SearchUnamesMsgsSegmentMethod(string Filters, bool IsFilterReceptionWord, bool IsFilterVisitorWord, bool IsFilterOfflineWord, List<ModChatItem> CMchatItemList, int Begin, int End)
        {

            try
            {
                // Scans the half-open range Begin to End and returns the first matching session.
                // The checks are tried in order: visitor fields, message contents, then decoded
                // Info1.
                for (int i = Begin; i < End; i++)
                {
                    ModChatItem mcit = CMchatItemList[i];

                    // The three visitor fields are joined before matching, so a filter can match
                    // across a field boundary. For example, CName "ab" and UserName "cd" match the
                    // filter "bc". An empty filter matches every item.
                    if (IsFilterVisitorWord && (mcit.SwtVisitorInfo.CName + mcit.SwtVisitorInfo.UserName + mcit.SwtVisitorInfo.VisitorID).Contains(Filters))
                    {
                        return mcit.SessionID;
                    }
                    if (IsFilterReceptionWord)
                    {
                        List<ModChatMsgItem> ml = mcit.MsgList.GetList();
                        // Each message of the session is tested, and the first message containing
                        // the filter ends the whole search.
                        foreach (ModChatMsgItem m in ml)
                        {
                            if (m.MsgContent.Contains(Filters))
                            {
                                return mcit.SessionID;
                            }
                        }
                    }
                    if (IsFilterOfflineWord)
                    {
                        // Info1 is URL-decoded first, so "%E4..." style or '+'-encoded text is
                        // compared in readable form.
                        if (HttpUtility.UrlDecode(mcit.SwtVisitorInfo.Info1).Contains(Filters))
                        {
                            return mcit.SessionID;
                        }

                    }
                }

                return string.Empty;
            }

            catch (Exception ex)
            {
                // Any exception, such as string.Contains throwing on a null filter, ends this pass
                // with an empty result. The caller may still run its second pass.
                ErrorLog.AddErrorLog(ex, "【Error】CefRefAsyncManagerChatList.");
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取屏蔽列表
        /// </summary>
        /// <param name="a"></param>
        private void GetShieldChatList(object a)
        {

            JObject TJobj = new JObject();

            bool flag = false;
            string ErrorMessage = "";
            JArray SessionIDArray = new JArray();
            try
            {
                // Keys are session IDs. Values are a fallback label used when no live chat item
                // supplies a visitor UID.
                Dictionary<string, string> ShieldChatList = EllaTec.Codes.Pool.AsApplication.ShieldChatList;

                foreach (var sessionid in ShieldChatList)
                {
                    JObject jObj = new JObject();
                    jObj["SessionID"] = sessionid.Key;
                    ModChatItem chatItem = EllaTec.Codes.Pool.AsApplication.ChatList.GetChatItem(sessionid.Key);
                    // The live visitor UID is preferred. The stored dictionary value is used when
                    // the session is no longer in ChatList or its UID is empty.
                    jObj["data"] = chatItem == null || string.IsNullOrEmpty(chatItem.SwtVisitorInfo.SwtVisitorUID) ? sessionid.Value : chatItem.SwtVisitorInfo.SwtVisitorUID;
                    SessionIDArray.Add(jObj);
                }
                // Result is true even for an empty dictionary, in which case Data is an empty
                // array.
                flag = true;
            }

            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                ErrorLog.AddErrorLog(ex, "【Error】CefRefAsyncManagerOptions.GetShieldChatList: ");
            }

            TJobj["Result"] = flag;
            TJobj["ErrorMessage"] = ErrorMessage;
            // Data is attached after the catch, so entries built before an exception are still
            // sent, together with Result false.
            TJobj["Data"] = SessionIDArray;
            var d = JsonConvert.SerializeObject(TJobj);



            this.mainForm.ExecuteJavascript(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(101816) + d + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5840), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5848));
        }

        /// <summary>
        /// 删除屏蔽列表
        /// </summary>
        /// <param name="a"></param>
        private void DelShieldChatList(object a)
        {
            JObject TJobj = new JObject();
            bool flag = false;
            string ErrorMessage = "";
            JObject inObj = null;
            try
            {
                inObj = EllaTec.Codes.BelnoRix.ToJObject(Convert.ToString(a), false);
                if (inObj == null)
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }

                string sessionids = (string)inObj["SessionIDs"];
                if (string.IsNullOrEmpty(sessionids))
                {
                    throw new LrException(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(100594));
                }
                // IDs are split on commas only and are not trimmed, so " b" does not match a
                // stored "b".
                string[] sessionidArr = sessionids.Split(new char[] { ',' });

                foreach (string pSessionID in sessionidArr)
                {
                    // Empty pieces are skipped, so "a,,b" removes only a and b.
                    if (!string.IsNullOrEmpty(pSessionID))
                    {
                        // IDs that are not in the dictionary are ignored, so Result stays true
                        // even when nothing was removed.
                        if (EllaTec.Codes.Pool.AsApplication.ShieldChatList.ContainsKey(pSessionID))
                        {
                            EllaTec.Codes.Pool.AsApplication.ShieldChatList.Remove(pSessionID);
                        }
                    }
                }
                flag = true;
            }
            catch (LrException ex)
            {
                ErrorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                // Unlike the search handler, unexpected exceptions here reply with the generic
                // LrErrorMsg.Error text and keep the exception message for the log only.
                ErrorMessage = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "【Error】CefRefAsyncManagerOptions.SetShieldChatList: ");
            }

            TJobj["Result"] = flag;
            TJobj["ErrorMessage"] = ErrorMessage;
            var d = JsonConvert.SerializeObject(TJobj);

            this.mainForm.ExecuteJavascript(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(102000) + d + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5840), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5848));
        }

        /// <summary>
        /// 值改变
        /// </summary>
        /// <param name="a"></param>
        private void ConfigChange(object a)
        {
            try
            {
                // A null argument runs a fixed script and returns without touching or saving any
                // setting.
                if (a == null)
                {
                    this.mainForm.ExecuteJavascript(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(102064), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5848));
                    return;
                }

                JObject jsonObj = EllaTec.Codes.BelnoRix.ToJObject(a.ToString(), true);
                // The flag becomes true only when the property's text equals one fixed literal,
                // and any other value sets it false. If the key is missing, the indexer yields
                // null and ToString throws, so the catch block runs and the setting is not
                // changed.
                EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Others_IsShowSessionToolTip = jsonObj["isShowSessionToolTip"].ToString() == gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(15156);
                // The setting is persisted before the page is told, so a failure in saving skips
                // the success script and runs the error script instead.
                AppConfigClass.SaveSystemSettingInfo();
                // The page receives 0 when tooltips are shown and 1 when they are hidden.
                this.mainForm.ExecuteJavascript(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(102334) + (EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Others_IsShowSessionToolTip ? 0 : 1).ToString() + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(102588), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5848));
            }
            catch (Exception ex)
            {
                // Any failure in parsing, reading the key or saving runs this fixed error script
                // and is logged.
                this.mainForm.ExecuteJavascript(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(102598), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5848));
                ErrorLog.AddErrorLog(ex, "【Error】CefRefAsyncManagerOptions.ConfigChange");
            }

        }

        private void Init(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // InitThread runs on a pool thread, so this handler returns without waiting for it.
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(InitThread));
        }

    }


}
