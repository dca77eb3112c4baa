/*
 * Handlers invoked from page JavaScript through the V8 bridge take a chat id as their first
 * argument, look the chat up, and act only when ShouldQuickVerifySytData accepts the chat's
 * AppType. PreTaskJob drives GetBaiduSearchSSIDExplain, GetChatSearchSSIDExplainJob drives
 * GetChatSearchSSIDExplain, and the JustUpdate handler passes straight to ReadySetAudit. Both
 * explain methods resolve an ID from the chat's stored QuDaoSid, then the last entry of its
 * QuDaoSidList JSON, then values parsed from its summary. They send it to a server and show a
 * three-second balloon tip on failure. Every exception is written to ErrorLog instead of reaching
 * the script.
 */
using Net.HtmlUI;
using EllaTec.Codes.Model.Mod;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Chromium.Remote.Event;
using EllaTec.Codes.Common;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Dal;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {
        /// <summary>
        /// Handler for the first path, which needs only the chat record and not a sync item; the
        /// seat token is looked up later from AppID and AppUserId.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]


        private void PreTaskJob(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string chatId;
            ModChatItem modChatItem;
            try
            {
                // A missing, empty or null first argument returns an empty string to the script;
                // every other exit leaves the return value unset.
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].StringValue))
                {
                    e.SetReturnValue("");
                    return;
                }
                chatId = e.Arguments[0].StringValue;
                modChatItem = AsApplication.ChatList.GetChatItem(chatId);
                // Chats that are not found, or whose AppType is rejected, are skipped without any
                // message.
                if (modChatItem != null && ShouldQuickVerifySytData(modChatItem.AppType.ToString()))
                {
                    GetBaiduSearchSSIDExplain(modChatItem);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome -> PreTaskJob");
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]


        private void GetChatSearchSSIDExplainJob(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string chatId;
            ModChatItem modChatItem;
            ModSwtPoolSyncItem syncItem;
            try
            {
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].StringValue))
                {
                    e.SetReturnValue("");
                    return;
                }
                chatId = e.Arguments[0].StringValue;
                // Fills both the chat and its sync item from the id; either may come back null,
                // and this path needs both.
                LrCommonHelper.VerifyChatAndSite(chatId, out modChatItem, out syncItem);
                if (modChatItem == null || !ShouldQuickVerifySytData(modChatItem.AppType.ToString()))
                {
                    return;
                }
                // The sync item supplies the host, SyncSecondText and ChannelNo used for the send,
                // so without it nothing is sent.
                if (syncItem == null)
                {
                    return;
                }
                GetChatSearchSSIDExplain(modChatItem, syncItem);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome -> GetChatSearchSSIDExplainJob");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetChatSearchSSIDExplainJobJustUpdate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string chatId;
            ModChatItem modChatItem;
            ModSwtPoolSyncItem syncItem;
            try
            {
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].StringValue))
                {
                    e.SetReturnValue("");
                    return;
                }
                chatId = e.Arguments[0].StringValue;
                // Uses the same lookup and checks as GetChatSearchSSIDExplainJob, but skips ID
                // resolution entirely.
                LrCommonHelper.VerifyChatAndSite(chatId, out modChatItem, out syncItem);
                if (modChatItem == null || !ShouldQuickVerifySytData(modChatItem.AppType.ToString()))
                {
                    return;
                }
                if (syncItem == null)
                {
                    return;
                }
                // Hands the chat and sync item to ReadySetAudit with an empty string as the third
                // argument.
                ReadySetAudit(modChatItem, syncItem,"");
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome -> GetChatSearchSSIDExplainJob");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetBaiduSearchSSIDExplain(ModChatItem modChatItem)
        {
            try
            {
                // A null or empty summary, or one starting with "(empty)", sends nothing at all.
                if (!string.IsNullOrEmpty(modChatItem.SummaryValue) && (!modChatItem.SummaryValue.StartsWith("(empty)")))
                {
                    // A stored QuDaoSid wins outright; the list and summary are consulted only
                    // when it is empty.
                    string explain = modChatItem.BaiduTuiGuangInfo.QuDaoSid;
                    List<string> ssidValuesFromExplain;
                    try
                    {
                        if (string.IsNullOrEmpty(explain))
                        {
                            string ssidValues = modChatItem.BaiduTuiGuangInfo.QuDaoSidList;
                            // A list that is empty, or equal to what DecodeString(98890) returns,
                            // counts as no list, so the summary is parsed instead.
                            if (string.IsNullOrEmpty(ssidValues) || ssidValues == DecodeString(98890))
                            {
                                var value = modChatItem.SummaryValue;
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // Trimming turns a whitespace-only summary into an empty one,
                                    // which is then not parsed.
                                    value = value.Trim();
                                }
                                if (!string.IsNullOrEmpty(value))
                                {
                                    ssidValuesFromExplain = PeldetraManager.GetBaiduSSIDValuesFromExplain(value);
                                    if ((ssidValuesFromExplain != null) && (ssidValuesFromExplain.Count > 0))
                                    {
                                        // Parsed values are serialized to JSON so that the
                                        // stored-list case and the parsed case share the decode
                                        // step below.
                                        ssidValues = JsonConvert.SerializeObject(ssidValuesFromExplain);
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(ssidValues) && ssidValues != DecodeString(98890))
                            {
                                // Malformed JSON throws into the empty catch, which leaves explain
                                // at its stored value.
                                ssidValuesFromExplain = JsonConvert.DeserializeObject<List<string>>(ssidValues);
                                if ((ssidValuesFromExplain != null) && (ssidValuesFromExplain.Count > 0))
                                {
                                    // The last entry is taken: for the list ["a","b","c"], explain
                                    // becomes "c".
                                    explain = ssidValuesFromExplain[ssidValuesFromExplain.Count - 1];
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                    // This runs even when no ID was found, so the server receives an empty or null
                    // ID for the chat.
                    // The chat's site account and token are its site id (AppID) and the sign-in token (SN) of its seat.
                    JObject resultJson = SendBaiduSearchSSID(modChatItem.AppID, AsApplication.SwtTaskList.Get(modChatItem.AppID, modChatItem.AppUserId)?.SN, modChatItem.AppType, modChatItem.SessionID, explain);
                    // The send counts as failed when there is no reply, no result code, or a code
                    // other than ResultSuccessValue.
                    if (resultJson == null || resultJson[ResultCodeKey] == null || resultJson[ResultCodeKey].ToString() != ResultSuccessValue)
                    {
                        mainForm.ShowBalloonTipDelegate(3000, BaiduSsidSendFailedText);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome -> GetBaiduSearchSSIDExplain");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetChatSearchSSIDExplain(ModChatItem modChatItem, ModSwtPoolSyncItem syncItem)
        {
            try
            {
                // A null summary ends the method before the 360 info is read.
                if (modChatItem.SummaryValue==null)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(modChatItem.SummaryValue) && (!modChatItem.SummaryValue.StartsWith("(empty)")))
                {
                    // Resolution mirrors GetBaiduSearchSSIDExplain but reads TG360Info and parses
                    // with Dao360TGServerPlus. For example, an empty QuDaoSid and list plus a
                    // summary parsing to ["x","y"] give "y".
                    string explain = modChatItem.TG360Info.QuDaoSid;
                    List<string> ssidValuesFromExplain;
                    try
                    {
                        if (string.IsNullOrEmpty(explain))
                        {
                            string ssidValues = modChatItem.TG360Info.QuDaoSidList;
                            if (string.IsNullOrEmpty(ssidValues) || ssidValues == DecodeString(98890))
                            {
                                var value = modChatItem.SummaryValue;
                                if (!string.IsNullOrEmpty(value))
                                {
                                    value = value.Trim();
                                }
                                if (!string.IsNullOrEmpty(value))
                                {
                                    // The parsed values go through the same serialize-then-decode
                                    // step as in the first path.
                                    ssidValuesFromExplain = Dao360TGServerPlus.GetQuDaoSSIDValuesFromExplain(value);
                                    if ((ssidValuesFromExplain != null) && (ssidValuesFromExplain.Count > 0))
                                    {
                                        ssidValues = JsonConvert.SerializeObject(ssidValuesFromExplain);
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(ssidValues) && ssidValues != DecodeString(98890))
                            {
                                ssidValuesFromExplain = JsonConvert.DeserializeObject<List<string>>(ssidValues);
                                if ((ssidValuesFromExplain != null) && (ssidValuesFromExplain.Count > 0))
                                {
                                    explain = ssidValuesFromExplain[ssidValuesFromExplain.Count - 1];
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                    // The payload carries the session id, the numeric AppType, the summary, the
                    // resolved ID (possibly empty) and the sync item's host.
                    var jsonObject = new JObject();
                    jsonObject[ChatIdKey()] = modChatItem.SessionID;
                    jsonObject[ProviderKey()] = (int)modChatItem.AppType;
                    // The summary sent is the chat's own summary, the text parsed above.
                    jsonObject[SummaryValueKey()] = modChatItem.SummaryValue;
                    jsonObject[SsidKey()] = explain;
                    jsonObject[(ChatServerKey)] = syncItem.Host;
                    // The sync item's SyncSecondText and ChannelNo go with the payload; a false
                    // result is the only failure signal here.
                    bool result = SendSearchSSID2JOBMode(jsonObject, syncItem.SyncSecondText, syncItem.ChannelNo);
                    if (!result)
                    {
                        // Thrown exceptions skip this tip and are only logged by the outer catch.
                        mainForm.ShowBalloonTipDelegate(3000, Qh360SsidSendFailedText);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome -> GetChatSearchSSIDExplain");
            }
        }
    }

}
