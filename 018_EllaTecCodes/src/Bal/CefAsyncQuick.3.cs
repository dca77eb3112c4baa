/*
 * Handles a page request to submit an archive for a chat. It reads a chat key and a
 * temporary-archive JSON string from the request, looks up the chat and its sync item, builds a
 * payload, and posts it to a URL taken from that item's settings. The post route depends on the
 * chat's AppID: one branch for BRIBETIX sites, one for LORRARIA sites using an HTTPS helper, and a
 * default branch. The result goes back to the page by running a script in the embedded browser.
 * That script carries a success flag and a message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Windows.Forms;
using EllaTec.Codes.Bal;
using EllaTec.Codes.Common;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncQuick : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Runs one submit request end to end and reports back through the browser instead of
        /// returning a value. The parameter must be text that parses as a JSON object containing
        /// both lookup keys.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SubmitArchiveWorker(object parameter)
        {
            JObject jsonObj;
            string temporarchiveGuid;
            string param;
            JObject JObjReturn;
            bool IsSuccess;
            string t;

            jsonObj = (JObject)JsonConvert.DeserializeObject(parameter.ToString());
            param = jsonObj[(string)WeFur97HD5CH6wsUByW8(6546)].ToString();
            temporarchiveGuid = jsonObj[(string)WeFur97HD5CH6wsUByW8(9946)].ToString();
            JObjReturn = new JObject();

            IsSuccess = false;
            t = string.Empty;
            try
            {
                ModChatItem modChatItem = AsApplication.ChatList.GetChatItem(param);
                if (modChatItem == null)
                {
                    t = (string)WeFur97HD5CH6wsUByW8(654482);
                }
                ModSwtPoolSyncItem modSwtPoolSyncItem = AsApplication.SwtTaskList.Get(modChatItem.AppID, modChatItem.AppUserId);
                if (modSwtPoolSyncItem == null)
                {
                    t = (string)WeFur97HD5CH6wsUByW8(654498);
                }
                // The temporary archive is optional. When it is empty, no refusal check is made
                // and the raw empty value is still passed on to GetSubmitValue.
                if (!String.IsNullOrEmpty(temporarchiveGuid))
                {
                    JObject JObjTemp = (JObject)JsonConvert.DeserializeObject(temporarchiveGuid);
                    // The submit is refused only when the temporary archive has this key and its
                    // string value converts to true. A value that is neither "true" nor "false"
                    // makes Convert.ToBoolean throw, which lands in the outer catch.
                    if (JObjTemp.ContainsKey((string)WeFur97HD5CH6wsUByW8(33054)) && Convert.ToBoolean((string)JObjTemp[(string)WeFur97HD5CH6wsUByW8(33054)]) && !String.IsNullOrEmpty((string)JObjTemp[(string)WeFur97HD5CH6wsUByW8(33054)]))
                    {
                        t = (string)WeFur97HD5CH6wsUByW8(654514);
                    }
                }
                if (String.IsNullOrEmpty(t))
                {
                    ModSubmitArchive ModObj = new ModSubmitArchive();
                    // The payload is built from the sync item, the chat and the raw
                    // temporary-archive string. It is serialized again for each post and log call
                    // below.
                    JObject TianBaoValue = ModObj.GetSubmitValue(modSwtPoolSyncItem, modChatItem, temporarchiveGuid);
                    // The target URL comes from the sync item's own settings, so each app can post
                    // to a different endpoint.
                    string FullPostUrl = modSwtPoolSyncItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.SubmitArchiveUrl);
                    string HttpResult = "";

                    if (BRIBETIXBusinessUtil.IsSiteMatch(modChatItem.AppID))
                    {
                        // Both checks must be false before the page gets an immediate refusal; if
                        // either one passes, the submit goes ahead.
                        // lGPx2Q7qWX2Q8FHlZonx and xhUs4L7qrjWgIA182I1s stand nowhere (their checks count as not passed, so the refusal stays in force):
                        // if (!lGPx2Q7qWX2Q8FHlZonx(modChatItem) && !xhUs4L7qrjWgIA182I1s(modSwtPoolSyncItem))
                        bool isChatAllowed = false, isSeatAllowed = false;
                        if (!isChatAllowed && !isSeatAllowed)
                        {
                            // This early reply sets its own flag and message and returns at once.
                            // The shared reply at the end is therefore skipped and the page gets
                            // exactly one answer.
                            JObjReturn[(string)WeFur97HD5CH6wsUByW8(9620)] = false;
                            JObjReturn[(string)WeFur97HD5CH6wsUByW8(12008)] = (string)WeFur97HD5CH6wsUByW8(654534);
                            browser.ExecuteJavascript(string.Format((string)WeFur97HD5CH6wsUByW8(138766), JsonConvert.SerializeObject(JObjReturn), WeFur97HD5CH6wsUByW8(5840)), WeFur97HD5CH6wsUByW8(13412));
                            return;
                        }
                        string retTX = "";
                        if (modChatItem.DingZhiDictionary != null && modChatItem.DingZhiDictionary.ContainsKey((string)WeFur97HD5CH6wsUByW8(654558)))
                        {
                            // lnlWb87qYbUH2QyVtT0c stands nowhere: retTX = (string)lnlWb87qYbUH2QyVtT0c(JsonConvert.SerializeObject(TianBaoValue));
                            // An ordinal match means the same content was already accepted for
                            // this chat, so nothing is posted again.
                            if (String.CompareOrdinal(retTX, modChatItem.DingZhiDictionary[(string)WeFur97HD5CH6wsUByW8(654558)]) == 0) {
                                // A fresh object is used so the duplicate reply carries only the
                                // flag and this message.
                                JObjReturn = new JObject();
                                JObjReturn[(string)WeFur97HD5CH6wsUByW8(9620)] = false;
                                JObjReturn[(string)WeFur97HD5CH6wsUByW8(12008)] = (string)WeFur97HD5CH6wsUByW8(654594);
                                browser.ExecuteJavascript(string.Format((string)WeFur97HD5CH6wsUByW8(138766), JsonConvert.SerializeObject(JObjReturn), WeFur97HD5CH6wsUByW8(5840)), WeFur97HD5CH6wsUByW8(13412));
                                return;
                            }
                        }
                        // DA8GNs7qZEXEblUSEYyp and ModChatItem.ChatCAAS stand nowhere: CustomLog.AddLog(CustomLog.LogChannel.北京清析, (string)WeFur97HD5CH6wsUByW8(654612) + DA8GNs7qZEXEblUSEYyp(modChatItem.ChatCAAS) + (string)WeFur97HD5CH6wsUByW8(48466) + JsonConvert.SerializeObject(TianBaoValue));
                        // The out argument overwrites retTX, so what gets stored below is the
                        // value SendHttpPost hands back, not the one computed before the
                        // comparison. The timeout is 10000 ms.
                        // BRIBETIX_HttpUtil stands nowhere (the post goes through HttpUtil as in the other branch; its out value stands nowhere, retTX keeps its value):
                        // HttpResult = BRIBETIX_HttpUtil.SendHttpPost(FullPostUrl, (string)JsonConvert.SerializeObject(TianBaoValue), new CookieContainer(), 10000, out retTX);
                        HttpResult = EllaTec.Codes.Http.HttpUtil.SendHttpPost(FullPostUrl, (string)JsonConvert.SerializeObject(TianBaoValue), new CookieContainer(), 10000);
                        JObject jsonRet = HttpResult.ToJObject(true);
                        if ((string)jsonRet[(string)WeFur97HD5CH6wsUByW8(135442)] == (string)WeFur97HD5CH6wsUByW8(175482))
                        {//提交成功
                            if (!String.IsNullOrEmpty(retTX))
                            {
                                // The dictionary is created on first use, so chats that never had
                                // a stored value still get one after a successful post.
                                if (modChatItem.DingZhiDictionary == null)
                                    modChatItem.DingZhiDictionary = new System.Collections.Generic.Dictionary<string, string>();

                                modChatItem.DingZhiDictionary[(string)WeFur97HD5CH6wsUByW8(654558)] = retTX;
                            }
                        }
                    }
                    else if (EllaTec.Codes.DingZhi.LORRARIA.LORRARIABusinessUtil.IsSiteMatch(modChatItem.AppID))
                    {
                        HttpResult = EllaTec.Codes.DingZhi.LORRARIA.CustomerHttpUtil.SendHttpsPost(FullPostUrl, (string)JsonConvert.SerializeObject(TianBaoValue), new CookieContainer(), 10000);
                    }
                    else
                    {//其 他
                        if (SystemPara.IsDebug)
                        {
                            // Logs the URL and full payload only in debug mode, since the payload
                            // carries the chat's submitted data.
                            ErrorLog.AddLog((string)WeFur97HD5CH6wsUByW8(654628) + FullPostUrl + (string)WeFur97HD5CH6wsUByW8(186906) + (string)JsonConvert.SerializeObject(TianBaoValue));
                        }

                        string modChatItem2 = modChatItem.AppID;
                        if (modChatItem2 == (string)WeFur97HD5CH6wsUByW8(654652)
                            || modChatItem2 == (string)WeFur97HD5CH6wsUByW8(654678)
                            || modChatItem2 == (string)WeFur97HD5CH6wsUByW8(654704)
                            || modChatItem2 == (string)WeFur97HD5CH6wsUByW8(654730)
                            || modChatItem2 == (string)WeFur97HD5CH6wsUByW8(176038))
                        {
                            // SecurityProtocol is a process-wide static, so setting it for these
                            // five AppIDs also applies to every later connection made by the
                            // process, including other apps' posts.
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                        }
                        HttpResult = EllaTec.Codes.Http.HttpUtil.SendHttpPost(FullPostUrl, (string)JsonConvert.SerializeObject(TianBaoValue), new CookieContainer(), 10000);
                    }

                    if (!String.IsNullOrEmpty(HttpResult))
                    {
                        try
                        {
                            JObject jsonRet = HttpResult.ToJObject(true);
                            // Success is decided only by this one status field matching the
                            // expected value. Any other value, including a missing field, counts
                            // as a failure.
                            if ((string)jsonRet[(string)WeFur97HD5CH6wsUByW8(135442)] == (string)WeFur97HD5CH6wsUByW8(175482))
                            {//交单成功
                                t = (string)WeFur97HD5CH6wsUByW8(180162);
                                IsSuccess = true;
                            }
                            else
                            {
                                // The failure message is filled with the response's status field
                                // and a second field, so the page sees the server's own code and
                                // text.
                                t = String.Format((string)WeFur97HD5CH6wsUByW8(180176), (string)jsonRet[(string)WeFur97HD5CH6wsUByW8(135442)], (string)jsonRet[(string)WeFur97HD5CH6wsUByW8(135466)]);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Parse errors on the response are logged here and replaced with a
                            // fixed message. IsSuccess stays false.
                            ErrorLog.AddErrorLog(ex, (string)WeFur97HD5CH6wsUByW8(180212));
                            t = (string)WeFur97HD5CH6wsUByW8(180304);
                        }
                    }
                    else
                    {
                        t = (string)WeFur97HD5CH6wsUByW8(180392);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookups, payload building or posting overwrites whatever
                // t held with this generic message, and IsSuccess stays false.
                t = (string)WeFur97HD5CH6wsUByW8(654756);
                ErrorLog.AddErrorLog(ex, (string)WeFur97HD5CH6wsUByW8(654790));
            }

            // The flag and message are written whether or not the keys already exist. The reply
            // then always carries both fields.
            if (JObjReturn.ContainsKey((string)WeFur97HD5CH6wsUByW8(9620)))
                JObjReturn[(string)WeFur97HD5CH6wsUByW8(9620)] = IsSuccess;
            else
                JObjReturn.Add((string)WeFur97HD5CH6wsUByW8(9620), IsSuccess);

            if (JObjReturn.ContainsKey((string)WeFur97HD5CH6wsUByW8(12008)))
                JObjReturn[(string)WeFur97HD5CH6wsUByW8(12008)] = t;
            else
                JObjReturn.Add((string)WeFur97HD5CH6wsUByW8(12008), t);

            // The serialized result is placed into a script template and run in the browser, the
            // same call used by the two early replies above.
            browser.ExecuteJavascript(string.Format((string)WeFur97HD5CH6wsUByW8(138766), JsonConvert.SerializeObject(JObjReturn), WeFur97HD5CH6wsUByW8(5840)), WeFur97HD5CH6wsUByW8(13412));
        }
    }
}
