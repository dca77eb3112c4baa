/*
 * Handles requests from the embedded page to load older chat history for one conversation and
 * answers each with a JSON object carrying result, err and res. Each handler parses the incoming
 * JSON string, reads clientinfo and resolves the chat item and its pool sync item through
 * LrCommonHelper.VerifyChatAndSite. Remote history needs super permission or the k8 operator
 * purview. The first two handlers page through locally held messages using the chat item's
 * LoadedMsgCount and, once none are left, query a one-month remote window whose bounds they record
 * in HistoryChatLoadIDList, so repeated calls walk backwards in time. The third takes a page index
 * and a time range and can report a last recorded time for the site cookie from a system setting.
 */
using System;
using System.Linq;
using Net.HtmlUI;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.JsonEntity.DouYin;
using EllaTec.Codes.JsonEntity.XiaoHS;
using System.Windows.Forms;
using EllaTec.Codes.JsonEntity;
using System.Data.SQLite;
using System.Media;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model;
using Newtonsoft.Json.Serialization;
namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk:JSObject
    {
        /// <summary>
        /// The argument is cast to String, so a non-string argument throws InvalidCastException,
        /// which the general handler turns into LrErrorMsg.Error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SyncDouYinKFHistoryMsg(object objClient)
        {
            // boolResult becomes true only if the try block runs to its end; every exit path still
            // builds and logs the response below.
            JObject objRootRes = new JObject();
            JArray arrData = new JArray();
            Boolean boolResult = false;
            String strErr = "";
            try
            {
                JObject objData = BelnoRix.ToJObject((String)objClient, true);
                string clientinfo = (string)objData[JsonAppCmdKey.clientinfo];
                if (string.IsNullOrEmpty(clientinfo))
                {
                    // If this raises an LrException, its message becomes err in the response, not
                    // a logged error.
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                ModChatItem item;
                ModSwtPoolSyncItem ModSwtPoolSyncItem;
                // Both out values come back from clientinfo; the rest of the method reads message
                // state and history bounds from item and the cookie and permissions from
                // ModSwtPoolSyncItem.
                LrCommonHelper.VerifyChatAndSite(clientinfo, out item, out ModSwtPoolSyncItem);
                if (ModSwtPoolSyncItem == null || item.AppType != EnumAppType.DouYinKF)
                {
                    boolResult = false;
                    strErr = LrErrorMsg.AppTypeIsDifferent;
                }
                // LoadedMsgCount is the offset into the local list, and adding the returned count
                // moves it on: from 0 with 20 messages returned it becomes 20, and the next call
                // asks from 20.
                var listhist = item.MsgList.GetShowChatList(item.LoadedMsgCount, false);
                item.LoadedMsgCount += listhist.Count;
                // Only an exhausted local list leads to a remote request, so the permission check
                // applies to remote loading only.
                if (listhist.Count == 0)
                {
                    if (!ModSwtPoolSyncItem.IsSuperPermission && !EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(ModSwtPoolSyncItem, EnumOperatorPurview.k8))
                    {
                        LrException.ThrowException(LrErrorMsg.NotHasPermission);
                    }
                    string msguid = "";
                    string anchorinfokey = "";
                    // Both bounds start at DateTime.MaxValue and are overwritten in either branch
                    // below before the request.
                    DateTime min = DateTime.MaxValue;
                    DateTime max = DateTime.MaxValue;
                    // Without a contact or a dyfakewxid entry, msguid stays the empty string and
                    // is sent as is.
                    if (item.Contact != null && item.Contact.ContainsKey("dyfakewxid"))
                    {
                        msguid = item.Contact["dyfakewxid"].ToString();
                    }

                    // When the notice key carries a query string, only the part before the first
                    // '&' is used as the anchor key.
                    // ModChatItem.BindingCrowd stands nowhere: if (item.BindingCrowd.GetFirstUserItem().noticekey.Contains("?"))
                    // {
                        // anchorinfokey = item.BindingCrowd.GetFirstUserItem().noticekey.Split('&')[0];
                    // }
                    // else
                    // {
                        // anchorinfokey = item.BindingCrowd.GetFirstUserItem().noticekey;
                    // }
                    // HistoryChatLoadIDList records the lower bound of each month already fetched.
                    // The first call covers LastMsgTime minus one month up to LastMsgTime; later
                    // calls start from the last stored bound. For example, a last message at
                    // 2024-05-20 gives 2024-04-20..2024-05-20, then 2024-03-20..2024-04-20. The
                    // bound is stored before the request, so a failed request is not retried.
                    if (item.HistoryChatLoadIDList.Count == 0)
                    {
                        max = item.LastMsgTime;
                        // AddMonths clamps to the last valid day, so a max on the 31st after a
                        // 30-day month gives a min on the 30th.
                        min = max.AddMonths(-1);
                        // The bound is stored as text with DateTime.ToString under the current
                        // culture and parsed back by ToDateTime on the next call.
                        item.HistoryChatLoadIDList.Add(min.ToString());
                    }
                    else
                    {
                        max = item.HistoryChatLoadIDList.Last().ToDateTime();
                        min = max.AddMonths(-1);
                        item.HistoryChatLoadIDList.Add(min.ToString());
                    }
                    // The same pool item cookie is sent with the two fixed numeric arguments 100
                    // and 1 and the computed window.
                    var result = DaoDouYinHistory.HttpGetDouYinHistory(ModSwtPoolSyncItem.cookie_douyin_web, msguid, anchorinfokey, 100, 1, min, max);
                    // A null result or an empty list skips the loop; a null result is still logged
                    // below, serialized by Json.NET as null.
                    if (result != null && result.list.Count > 0)
                    {
                        foreach (var row in result.list)
                        {
                            // DouYinHistoryChatItem.conversation_shortid/conversation_id/ticket/min_index/max_index stands nowhere: var resultmsg = DaoDouYinHistory.HttpGetDouYinChatMsg(row.conversation_shortid, row.conversation_id, row.ticket, row.min_index, row.max_index);
                            // if (resultmsg != null && resultmsg.msg != null && resultmsg.msg.Count > 0)
                            // {
                                // foreach (var o in resultmsg.msg)
                                // {
                                    // arrData.Add(o.InverseMsgItemToJObject());
                                // }
                            // }
                        }
                    }
                    CustomLog.AddLog(CustomLog.LogChannel.抖音, "同步抖音会话聊天记录result=" + JsonConvert.SerializeObject(result));
                    // Adds the count of remotely returned rows to the offset, so they are counted
                    // with the local ones.
                    item.LoadedMsgCount += arrData.Count;
                }
                boolResult = true;
            }
            catch (LrException dx)
            {
                // LrException messages reach the page unchanged; any other exception is logged and
                // replaced by the generic LrErrorMsg.Error.
                strErr = dx.Message;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "同步抖音会话聊天记录");
                strErr = LrErrorMsg.Error;
            }
            // The res key is added even on failure, so the page always receives an array, empty if
            // nothing was loaded.
            objRootRes.Add(JsonAppCmdKey.result, boolResult);
            objRootRes.Add("err", strErr);
            objRootRes.Add("res", arrData);
            // Formatting.None keeps the logged response on one line.
            CustomLog.AddLog(CustomLog.LogChannel.抖音, "同步抖音会话聊天记录JsError=" + objRootRes.ToString(Formatting.None));
            // MimeVelHelper stands nowhere: MimeVelHelper.DoAction(Form1.MainForm.webAll.AppKey(), JsonColumnL.COBJ.Key, EnumJsAppCmd.DouYinKFSyncHisMsgCb, objRootRes.ToString(Formatting.None), JsonApp.CbMethodName);
        }

        /// <summary>
        /// Follows the same flow as the handler above, but reads crmFromUid from the contact, uses
        /// a month-start window and the number 10, and does not log its response.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SyncXiaoHSHistoryMsg(object objClient)
        {
            JObject objRootRes = new JObject();
            JArray arrData = new JArray();
            Boolean boolResult = false;
            String strErr = "";
            try
            {
                JObject objData = BelnoRix.ToJObject((String)objClient, true);
                string clientinfo = (string)objData[JsonAppCmdKey.clientinfo];
                if (string.IsNullOrEmpty(clientinfo))
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                ModChatItem item;
                ModSwtPoolSyncItem ModSwtPoolSyncItem;
                LrCommonHelper.VerifyChatAndSite(clientinfo, out item, out ModSwtPoolSyncItem);
                if (item.AppType != EnumAppType.XIAOHS)
                {
                    boolResult = false;
                    strErr = LrErrorMsg.AppTypeIsDifferent;
                }
                // Shares LoadedMsgCount paging with the handler above: the offset grows by each
                // batch returned.
                var listhist = item.MsgList.GetShowChatList(item.LoadedMsgCount, false);
                item.LoadedMsgCount += listhist.Count;
                if (listhist.Count == 0)
                {
                    if (!ModSwtPoolSyncItem.IsSuperPermission && !EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(ModSwtPoolSyncItem, EnumOperatorPurview.k8))
                    {
                        LrException.ThrowException(LrErrorMsg.NotHasPermission);
                    }
                    string msguid = "";
                    string anchorinfokey = "";
                    DateTime min = DateTime.MaxValue;
                    DateTime max = DateTime.MaxValue;
                    // msguid stays empty when the contact or its crmFromUid entry is absent.
                    if (item.Contact != null && item.Contact.ContainsKey("crmFromUid"))
                    {
                        msguid = item.Contact["crmFromUid"].ToString();
                    }

                    // ModChatItem.BindingCrowd stands nowhere: anchorinfokey = item.BindingCrowd.GetFirstUserItem().noticekey;
                    // On the first call the window runs from the first day of LastMsgTime's month
                    // up to LastMsgTime, for example 2024-05-01..2024-05-20. Later calls take the
                    // previous month up to one second before the stored bound, for example
                    // 2024-04-01..2024-04-30 23:59:59, so the boundary instant is not loaded
                    // twice.
                    if (item.HistoryChatLoadIDList.Count == 0)
                    {
                        max = item.LastMsgTime;
                        // Building the date from year and month drops the time of day, so a
                        // LastMsgTime at 14:30 on day 20 gives min at midnight on day 1.
                        min = new DateTime(max.Year, max.Month, 1);
                        item.HistoryChatLoadIDList.Add(min.ToString());
                    }
                    else
                    {
                        max = item.HistoryChatLoadIDList.Last().ToDateTime();
                        // min is taken from the stored bound before max is moved back, so the
                        // window starts a full month before that bound.
                        min = max.AddMonths(-1);
                        max = max.AddSeconds(-1);
                        item.HistoryChatLoadIDList.Add(min.ToString());
                    }
                    // This request also passes cookie_douyin_web from the pool sync item.
                    var result = DaoXiaoHS.HttpGetXiaoHSHistory(ModSwtPoolSyncItem.cookie_douyin_web, msguid, anchorinfokey, 10, 1, min, max);
                    if (result != null && result.list.Count > 0)
                    {
                        foreach (var row in result.list)
                        {
                            // XiaoHSHistoryChatItem.pur_uid/xsec_token/cust_uid/min_msg_tm/max_msg_tm stands nowhere: var resultmsg = DaoXiaoHS.HttpGetXiaoHSChatMsg(row.pur_uid, row.xsec_token, row.cust_uid, row.min_msg_tm, row.max_msg_tm);
                            // if (resultmsg != null && resultmsg.msg != null && resultmsg.msg.Count > 0)
                            // {
                                // foreach (var o in resultmsg.msg)
                                // {
                                    // arrData.Add(o.InverseXiaoHSChatMsgItemToJObject());
                                // }
                            // }
                        }
                    }
                    // As above, rows returned remotely are added to the local offset.
                    item.LoadedMsgCount += arrData.Count;
                }
                boolResult = true;
            }
            catch (LrException dx)
            {
                strErr = dx.Message;
            }
            catch (Exception ex)
            {
                // The generic message is sent to the page while the full exception goes only to
                // the error log.
                ErrorLog.AddErrorLog(ex, "同步小红书会话消息");
                strErr = LrErrorMsg.Error;
            }
            objRootRes.Add(JsonAppCmdKey.result, boolResult);
            objRootRes.Add("err", strErr);
            objRootRes.Add("res", arrData);
            // MimeVelHelper stands nowhere: MimeVelHelper.DoAction(Form1.MainForm.webAll.AppKey(), JsonColumnL.COBJ.Key, EnumJsAppCmd.DouYinKFSyncHisMsgCb, objRootRes.ToString(Formatting.None), JsonApp.CbMethodName);
        }

        /// <summary>
        /// Unlike the two handlers above, it does no app type check and no local paging; the page
        /// supplies the page index and time range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SyncChatHistoryMsg(object objClient)
        {
            JObject objRootRes = new JObject();
            JArray arrData = new JArray();
            Boolean boolResult = false;
            String strErr = "";
            // These defaults only matter if parsing fails before they are overwritten.
            Int32 pageIndex = 0;
            DateTime startTime = DateTime.Now;
            DateTime endTime = DateTime.Now;
            try
            {
                JObject objData = BelnoRix.ToJObject((String)objClient, true);
                string clientinfo = (string)objData[JsonAppCmdKey.clientinfo];
                // A missing or non-numeric pageindex or an unparsable time throws here, before the
                // clientinfo check, so the caller gets the exception message instead of
                // ParamerEmpty.
                pageIndex = (int)objData[JsonAppCmdKey.pageindex];
                startTime = objData[JsonAppCmdKey.starttime].ToDateTime();
                endTime = objData[JsonAppCmdKey.endtime].ToDateTime();
                if (string.IsNullOrEmpty(clientinfo))
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                ModChatItem item;
                ModSwtPoolSyncItem ModSwtPoolSyncItem;
                LrCommonHelper.VerifyChatAndSite(clientinfo, out item, out ModSwtPoolSyncItem);
                // The permission check comes before any setting lookup, so a caller without rights
                // receives no lasttime.
                if (!ModSwtPoolSyncItem.IsSuperPermission && !EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(ModSwtPoolSyncItem, EnumOperatorPurview.k8))
                {
                    LrException.ThrowException(LrErrorMsg.NotHasPermission);
                }
                // HistoryCookieTimes is read as a JSON array of entries with cookie and time keys,
                // matched against this site's cookie.
                if (!string.IsNullOrEmpty(AsApplication.SystemSettingInfo.HistoryCookieTimes))
                {
                    try
                    {
                        JArray arrSetting = BelnoRix.ToJArray(AsApplication.SystemSettingInfo.HistoryCookieTimes, true);
                        for (int index = 0; index < arrSetting.Count; index++)
                        {
                            // ToString on a missing cookie key throws a NullReferenceException,
                            // which the empty catch below absorbs.
                            if (arrSetting[index][JsonAppCmdKey.cookie].ToString() == ModSwtPoolSyncItem.cookie_douyin_web)
                            {
                                // lasttime goes into the response ahead of result; the break keeps
                                // a single match, since a second Add of the same key would throw.
                                objRootRes.Add(JsonAppCmdKey.lasttime, arrSetting[index][JsonAppCmdKey.time].ToDateTime().ToString());
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // GetHistoryChatByBalUtil stands nowhere: GetHistoryChatByBalUtil.LoadHistory(arrData, pageIndex, startTime, endTime, item, ModSwtPoolSyncItem);
                boolResult = true;
            }
            catch (LrException e)
            {
                strErr = e.Message;
            }
            catch (Exception ex)
            {
                // Here the raw exception message reaches the page, whereas the other two handlers
                // send LrErrorMsg.Error.
                strErr = ex.Message;
                ErrorLog.AddErrorLog(ex, "同步会话聊天消息");
            }
            objRootRes.Add(JsonAppCmdKey.result, boolResult);
            objRootRes.Add("err", strErr);
            objRootRes.Add("res", arrData);
            // Logs the complete response, including lasttime when present.
            CustomLog.AddLog(CustomLog.LogChannel.抖音, "同步会话聊天记录=" + objRootRes.ToString(Formatting.None));
            // MimeVelHelper stands nowhere: MimeVelHelper.DoAction(Form1.MainForm.webAll.AppKey(), JsonColumnL.COBJ.Key, EnumJsAppCmd.DouYinKFWebSyncHisMsgCb, objRootRes.ToString(Formatting.None), JsonApp.CbMethodName);
        }
    }
}
