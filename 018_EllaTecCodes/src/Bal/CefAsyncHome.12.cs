/*
 * Connects the embedded Chromium page to the desktop chat client. Handlers receive V8 calls from
 * JavaScript, and helper methods build JSON from a chat item and its pool sync entry, then return
 * results to the page through mainForm.ExecuteJavascript. SyncGuestSourceInfo works out a channel
 * id for a new SWT guest, from the 360 info or from the visitor's explain text, and assembles a
 * guest record. LoadChatMessages filters and formats the messages shown for a chat and adds SWT
 * track and guest details. The window handlers flip or reapply the top-most flag stored in
 * AsApplication.SystemSettingInfo, and ExecStartTask hands a seat ID to a thread-pool worker.
 */
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {
        /// <summary>
        /// Acts only for SWT chats whose guest is in chat, new and not yet synced; any other chat
        /// item leaves the method without effect. The remark is copied into the record unchanged.
        /// </summary>
        private void SyncGuestSourceInfo(ModChatItem chatItem, ModSwtPoolSyncItem syncItem, string remark)
        {
            try
            {
                if (chatItem.AppType == EnumAppType.SWT)
                {
                    if (chatItem.IsInChat && chatItem.IsNewGuest && !chatItem.IsSynced)
                    {
                        // The direct QuDaoSid comes first; the list-based fallback below runs only
                        // when it is null or empty.
                        string ssid = chatItem.TG360Info?.QuDaoSid;
                        // Any failure inside this block, such as malformed list JSON or a null
                        // TG360Info or SwtVisitorInfo, is swallowed, and the record is still built
                        // with whatever ssid held at that point.
                        try
                        {
                            if (string.IsNullOrEmpty(ssid))
                            {
                                string ssidListJson = chatItem.TG360Info.QuDaoSidList;
                                // When the stored list is empty or equals the compared sentinel
                                // string, the visitor's Info3 explain text is used as a second
                                // source.
                                if (string.IsNullOrEmpty(ssidListJson) || ssidListJson == DecodeString(98890))
                                {
                                    string explain = chatItem.SwtVisitorInfo.Info3;
                                    if (!string.IsNullOrEmpty(explain))
                                    {
                                        // Info3 is URL-decoded before parsing; decoding can leave
                                        // an empty string, hence the second emptiness check.
                                        explain = HttpUtility.UrlDecode(explain);
                                    }
                                    if (!string.IsNullOrEmpty(explain))
                                    {
                                        List<string> ssidValues = Dao360TGServerPlus.GetQuDaoSSIDValuesFromExplain(explain);
                                        if (ssidValues != null && ssidValues.Count > 0)
                                        {
                                            // The extracted values are serialized to JSON so that
                                            // both sources go through the same deserialize step
                                            // below.
                                            ssidListJson = JsonConvert.SerializeObject(ssidValues);
                                        }
                                    }
                                }
                                if (!string.IsNullOrEmpty(ssidListJson) && ssidListJson != DecodeString(98890))
                                {
                                    List<string> ssidList = JsonConvert.DeserializeObject<List<string>>(ssidListJson);
                                    if (ssidList != null && ssidList.Count > 0)
                                    {
                                        // The last entry wins: for a list ["a","b","c"], ssid
                                        // becomes "c".
                                        ssid = ssidList[ssidList.Count - 1];
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        // The record carries visitor ID, visitor name, search key, the resolved
                        // ssid (null if none was found), first URL and remark.
                        JObject guestInfo = new JObject();
                        guestInfo.Add(DecodeString(33612), chatItem.SwtVisitorInfo.VisitorID);
                        guestInfo.Add(DecodeString(6546), chatItem.VisitorName);
                        guestInfo.Add(DecodeString(98794), chatItem.SwtVisitorInfo.SearchKey);
                        guestInfo.Add(DecodeString(98814), ssid);
                        guestInfo.Add(DecodeString(98928), chatItem.SwtVisitorInfo.FirstURL);
                        guestInfo.Add(DecodeString(100344), remark);
                        // PushToSwtPool stands nowhere (nothing is pushed, so the page is told the push failed): bool pushed = PushToSwtPool(guestInfo, syncItem.SwtAccount, syncItem.PoolServer);
                        bool pushed = false;
                        if (!pushed)
                        {
                            mainForm.ExecuteJavascript(DecodeString(633080), DecodeString(13452));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                ErrorLog.AddLog(DecodeString(633198) + ex.Message);
            }
        }

        /// <summary>
        /// Always sends one result object, with success flag, data and error text, to the page,
        /// even after an exception, so the page callback runs in every case. Data holds the
        /// messages and, for chats with an SWT account, the body chat JSON, the track list and
        /// whether the sync item already holds the guest.
        /// </summary>
        private void LoadChatMessages(ModChatItem chatItem, ModSwtPoolSyncItem syncItem)
        {
            JObject result = new JObject();
            bool success = false;
            string errorMessage = "";
            JObject data = new JObject();
            try
            {
                JArray messages = new JArray();
                // The count is reset first so that it stays 0 if GetShowChatList throws. It is
                // then set to the count before filtering, so skipped messages still count.
                chatItem.ShowMsgCount = 0;
                List<ModChatMsgItem> msgList = chatItem.ChatMsgList.GetShowChatList(chatItem.ShowMsgIndex, true);
                chatItem.ShowMsgCount = msgList.Count;
                if (msgList != null)
                {
                    foreach (ModChatMsgItem msg in msgList)
                    {
                        // Recalled messages are dropped only while the HideRecalledMessage setting
                        // is on.
                        if (msg.IsCheHui && AsApplication.SystemSettingInfo.HideRecalledMessage)
                        {
                            continue;
                        }
                        // For WeChat chats of the sites that hide SWT's automatic messages
                        // (WechatHideSwtAutoMsg), operator messages whose content does not parse as
                        // JSON are left out of the display list.
                        if (chatItem.AppType == EnumAppType.WeChat && EllaTec.Codes.DingZhi.WechatHideSwtAutoMsg.IsHideSwtAutoMsg(chatItem.AppID) && msg.MsgSource == EnumMsgSource.Operator && BelnoRix.ToJObject(msg.MsgContent, false) == null)
                        {
                            continue;
                        }
                        // For QQKF chats, operator text messages are kept only when their content
                        // contains the marker string checked here.
                        if (chatItem.AppType == EnumAppType.QQKF && msg.MsgSource == EnumMsgSource.Operator && msg.MsgType == EnumMsgType.Text && !msg.MsgContent.Contains(DecodeString(118092)))
                        {
                            continue;
                        }
                        JObject msgJson = msg.GetJson();
                        // The content field has face codes replaced with HTML. WeChat and QQKF
                        // share one converter, XIAOHS has its own, and every other app type uses
                        // the SWT variant.
                        if (chatItem.AppType == EnumAppType.WeChat || chatItem.AppType == EnumAppType.QQKF)
                        {
                            msgJson[DecodeString(120578)] = WXFaceHelper.ReplaceWXFaceToHtml(msgJson[DecodeString(120578)].ToString(), false);
                        }
                        else if (chatItem.AppType == EnumAppType.XIAOHS)
                        {
                            msgJson[DecodeString(120578)] = XiaoHSHelper.ReplaceFaceToHtml(msgJson[DecodeString(120578)].ToString());
                        }
                        else
                        {
                            msgJson[DecodeString(120578)] = WXFaceHelper.ReplaceSwtWXFaceToHtml(msgJson[DecodeString(120578)].ToString(), false);
                        }
                        messages.Add(msgJson);
                    }
                }
                data.Add(DecodeString(633318), messages);
                // The SWT extras are added only when a sync item with a non-empty account exists;
                // otherwise data holds just the messages.
                if (syncItem != null && !string.IsNullOrEmpty(syncItem.SwtAccount))
                {
                    if (syncItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.CustomPage))
                    {
                        // The session ID comes from AsApplication.CurrentChatInfo, not from
                        // chatItem. It is JavaScript-string-encoded so that quotes or backslashes
                        // in it cannot break the script literal.
                        mainForm.ExecuteJavascript(DecodeString(633342) + HttpUtility.JavaScriptStringEncode(AsApplication.CurrentChatInfo.SessionID) + DecodeString(13828), DecodeString(13496));
                    }
                    data.Add(DecodeString(99316), chatItem.GetJsonForSwtBodyChat(syncItem));
                    JArray tracks = new JArray();
                    List<ModSwtTrackInfo> trackInfos = chatItem.SwtTrackInfos;
                    if (trackInfos != null)
                    {
                        foreach (ModSwtTrackInfo track in trackInfos)
                        {
                            JObject trackJson = new JObject();
                            // Page URLs are URL-decoded for display; the time text is passed
                            // through unchanged.
                            trackJson[DecodeString(99342)] = HttpUtility.UrlDecode(track.PageUrl);
                            trackJson[DecodeString(99366)] = track.TimeText;
                            tracks.Add(trackJson);
                        }
                    }
                    data.Add(DecodeString(99386), tracks);
                    data.Add(DecodeString(633376), syncItem.ContainsGuest(chatItem.SwtVisitorInfo.VisitorID));
                }
                // Set only after every step above completes. On an exception, data may be partly
                // filled and is still sent with success false.
                success = true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                ErrorLog.AddErrorLog(ex, DecodeString(633408));
            }
            result.Add(DecodeString(9620), success);
            result.Add(DecodeString(99316), data);
            result.Add(DecodeString(12008), errorMessage);
            // The result is serialized without indentation and embedded directly in the script
            // call.
            mainForm.ExecuteJavascript(DecodeString(633542) + result.ToString(Formatting.None) + DecodeString(5840), DecodeString(13452));
        }

        private void CefAsyncHome_ExecSendPersonalMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(CefAsyncHome_ExecSendPersonalMessage_QQ));
        }

        /// <summary>
        /// Toggles the top-most flag, saves the system settings node, applies the flag to the form
        /// and returns the new value to JavaScript. On any exception it returns false instead.
        /// </summary>
        private void CefAsyncHome_ExecSwitchWindowTopMost(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost = !AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost;
                AccountConfigClass.SaveSystemSettingInfoItem(EnumAppConfigNodeType.SystemParaSetting);
                mainForm.TopMost = AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost;
                // When a maximized window becomes top-most, its border is switched to FixedSingle
                // and the window is re-maximized so its bounds match the new border.
                if (mainForm.TopMost && mainForm.WindowState == FormWindowState.Maximized)
                {
                    mainForm.FormBorderStyle = FormBorderStyle.FixedSingle;
                    ResetMaximizedWindow(mainForm.Handle);
                }
                e.SetReturnValue(CfrV8Value.CreateBool(AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, DecodeString(624540));
                e.SetReturnValue(CfrV8Value.CreateBool(false));
            }
        }

        /// <summary>
        /// Re-applies the stored flag to the form without toggling or saving it, and returns no
        /// value to JavaScript.
        /// </summary>
        private void CefAsyncHome_ExecApplyWindowTopMost(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                mainForm.TopMost = AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, DecodeString(624564));
            }
        }

        private void CefAsyncHome_ExecStartTask(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Calls without a string first argument are ignored.
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
            {
                return;
            }
            // The ID is passed as the work item's state and cast back in the lambda. Because the
            // start runs on a thread-pool thread, the V8 callback returns without waiting for it.
            string argument = e.Arguments[0].StringValue;
            // the seat of that ID starts its task under the main window (ModSwtPoolSyncList.StartTask, as DaoLoginServer does after a login)
            ThreadPool.QueueUserWorkItem(new WaitCallback(state => AsApplication.SwtTaskList.StartTask((string)state, mainForm)), argument);
        }

        private void CefAsyncHome_ExecStartOtherTask(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0].StringValue == null)
            {
                return;
            }
            string argument = e.Arguments[0].StringValue;
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(StartOtherTask), argument);
        }

        /// <summary>
        /// A maximized window whose border was just changed keeps its old maximized bounds; it is
        /// restored and maximized again so that the bounds fit the new border.
        /// </summary>
        private static void ResetMaximizedWindow(IntPtr handle)
        {
            // A handle that belongs to no Form in this process gives null, and nothing is changed.
            Form form = Control.FromHandle(handle) as Form;
            if (form != null && form.WindowState == FormWindowState.Maximized)
            {
                // Assigning Maximized to an already maximized form changes nothing, so the form is
                // set to Normal first to make the second assignment recompute the bounds.
                form.WindowState = FormWindowState.Normal;
                form.WindowState = FormWindowState.Maximized;
            }
        }
    }
}
