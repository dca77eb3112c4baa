/*
 * Each nested helper builds one result or test and, where it answers the page, sends it back as
 * one JSON object inside an ExecuteJavascript call on the owner's browser. pl lists the operators
 * of one site who pass a department filter, and pm marks a chat contact for one kind of chat. po
 * holds a shared instance with pass-through string methods and tests that split messages by
 * source, and pq tests whether a quick item is a direct child of a captured item. Callers must set
 * each helper's public fields before calling its method.
 */
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using static EllaTec.Codes.Pool.AsApplication;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncQuick : JSObject
    {
        private sealed partial class pl
        {
            /// <summary>
            /// Compared with each pool item's SiteId by ordinal string inequality, so an empty or
            /// differently cased id matches no item.
            /// </summary>
            public string siteId;
            public CefAsyncQuick blb;

            /// <summary>
            /// Builds the reply from the first pool item whose SiteId equals siteId, then sends it
            /// whether or not the lookup threw.
            /// </summary>
            internal void blc()
            {
                JObject re = new JObject();
                JArray operators = new JArray();
                Boolean result = false;
                string message = "";
                try
                {
                    List<ModSwtPoolSyncItem> list = SwtTaskList.GetList();
                    foreach (ModSwtPoolSyncItem item in list)
                    {
                        if (item.SiteId != siteId)
                        {
                            continue;
                        }
                        List<ModSwtOperatorStatesItem> operate = item.SwtOperatorList.GetList();
                        foreach (ModSwtOperatorStatesItem sokInfo in operate)
                        {
                            // Operators that fail the department filter are left out of the list.
                            if (!RENRELIXBusinessUtil.IsOnlyShowFrientMyDepert(sokInfo.OperatorName, item))
                            {
                                continue;
                            }
                            JObject js = new JObject();
                            // Source joins the pool item's ID and the operator name with no
                            // separator, so ID 7 and name "Ann" give "7Ann".
                            js["Source"] = item.ID + sokInfo.OperatorName;
                            js["Destination"] = sokInfo.OperatorName;
                            operators.Add(js);
                        }
                        // Only the first matching pool item is used, so any later item with the
                        // same SiteId is ignored.
                        break;
                    }
                    // Set even when no site matched, so success can come with an empty operator
                    // array.
                    result = true;
                }
                catch (Exception ex)
                {
                    // Operators added before the failure stay in the reply, next to the exception
                    // text.
                    message = ex.Message;
                    ErrorLog.AddErrorLog(ex, ReadString(665106));
                }
                re.Add("ActionResult", result);
                re.Add("Message", message);
                re.Add(ReadString(639772), operators);
                // This call sits outside the try, so a null blb throws to the caller and is not
                // logged.
                blb.browser.ExecuteJavascript(ReadString(665164) + re.ToString(Formatting.None) + ReadString(5840), ReadString(13412));
            }

            private static string ReadString(int id)
            {
                return (string)gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
            }
        }

        private sealed class pm
        {
            /// <summary>
            /// Used to look up both the chat and its site, and both are read straight after the
            /// lookup.
            /// </summary>
            public string sessionId;
            public CefAsyncQuick bld;

            /// <summary>
            /// 点击标记联系人
            /// </summary>
            internal void ble()
            {
                Boolean result = false;
                string message = "";
                try
                {
                    ModChatItem chatInfo;
                    ModSwtPoolSyncItem site;
                    LrCommonHelper.VerifyChatAndSite(sessionId, out chatInfo, out site);
                    ModVisitorArchivesItem visitor = VisitorArchivesList.Get(chatInfo.SwtVisitorInfo.VisitorID);
                    if (chatInfo.AppType == EnumAppType.QQAdvert && chatInfo.TencentTGInfo.SourceType == EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX)
                    {
                        // The visitor record must exist before any of its contact fields are read.
                        if (visitor == null || visitor.ID.IsEmpty())
                        {
                            LrException.ThrowException(ReadString(665216));
                        }
                        if (visitor.Mobile.IsEmpty() && visitor.WXCode.IsEmpty() &&
                            visitor.QQ.IsEmpty() && visitor.Email.IsEmpty())
                        {
                            LrException.ThrowException(ReadString(665240));  //访客信息表该条记录的【手机】/【微信】/【邮箱】/【QQ】不能全为空
                        }
                        string aduid = chatInfo.TencentTGInfo.TencentAduserid;
                        // Status goes out as the enum's numeric value in text, so a status whose
                        // value is 2 is sent as "2".
                        string status = ((int)chatInfo.Status).ToString();
                        string sgUid = chatInfo.TencentTGInfo.TencentZNZXSGUid;
                        string adid = chatInfo.TencentTGInfo.TencentZNZXSGSid;
                        // The ad position id is always sent empty.
                        string adPosId = string.Empty;
                        result = DaoTencentAdvert.MarkChatContact(site, chatInfo.SwtVisitorInfo.VisitorID, chatInfo.SessionID, sgUid, adid, aduid, status, adPosId, visitor.Name,
                            visitor.Mobile, visitor.WXCode, visitor.QQ, visitor.Email);
                    }
                    else
                    {
                        result = true;
                    }
                    message = result ? "标记联系人成功" : "标记联系人失败";
                }
                catch (LrException ex)
                {
                    // Messages from LrException are shown as they are, while any other exception
                    // is logged and replaced by the generic error text; in both cases result stays
                    // false.
                    message = ex.Message;
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "CefAsyncQuick.MarkChatContact");
                    message = LrErrorMsg.Error;
                }

                JObject re = new JObject();
                re["ActionResult"] = result;
                re["Message"] = message;
                bld.browser.ExecuteJavascript(ReadString(665370) + re.ToString(Formatting.None) + ReadString(5840), ReadString(13412));
            }

            private static string ReadString(int id)
            {
                return (string)gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
            }
        }

        [Serializable]
        private sealed class po
        {
            /// <summary>
            /// bli is a shared instance, and blj to blm start null until assigned; their types
            /// match bln to blq.
            /// </summary>
            public static readonly po bli = new po();
            public static Func<string, string> blj;
            public static Func<string, string> blk;
            public static Func<ModChatMsgItem, bool> bll;
            public static Func<ModChatMsgItem, bool> blm;

            internal string bln(string o) => o;

            internal string blo(string o) => o;

            /// <summary>
            /// True only for messages from the visitor; blq is its operator counterpart.
            /// </summary>
            internal bool blp(ModChatMsgItem o) => o.MsgSource == EnumMsgSource.Visitor;

            internal bool blq(ModChatMsgItem o) => o.MsgSource == EnumMsgSource.Operator;
        }

        private sealed class pq
        {
            public ModSwtQuickItem item;

            /// <summary>
            /// item must be set first; the test matches only direct children whose ParentId equals
            /// item.ID.
            /// </summary>
            internal bool blr(ModSwtQuickItem x) => x.ParentId == item.ID;
        }
    }
}
