using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Dal;

using EllaTec.Codes;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 用于异步调用
    /// </summary>
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// Reads chat_id, begin_time, end_time and page_size from the JSON string in para, and
        /// always answers the page through Front_ErrMsg with is_success, err_msg and, on success,
        /// list. Missing time fields fail the explicit long casts and end up in the generic error
        /// branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetChatHistory(Object para)
        {
            JObject jb = new JObject();
            bool is_success = false;
            string str_error = string.Empty;
            try
            {
                JObject jObject = ((string)para).ToJObject();
                string chat_id = (string)jObject["chat_id"];
                if (string.IsNullOrEmpty(chat_id))
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                ModChatItem chatItem = null;
                ModSwtPoolSyncItem m_swtitem = null;
                LrCommonHelper.VerifyChatAndSite(chat_id, out chatItem, out m_swtitem);
                string company_id = chatItem.company_id;
                string visitor_id = chatItem.SwtVisitorInfo.VisitorID;
                // ModChatItem.visitor_info stands nowhere: string site_name = chatItem.visitor_info.site_name;
                string visitor_name = chatItem.SwtVisitorInfo.CName;
                long begin_time = (long)jObject["begin_time"];
                long end_time = (long)jObject["end_time"];
                long pageSize = (long)jObject["page_size"];
                // A zero or negative page size falls back to 10, so a caller that sends 0 still
                // gets a page rather than an empty query.
                if (pageSize <= 0) pageSize = 10;
                // HistoryQuery stands nowhere: string result = HistoryQuery.GetHistory(company_id, visitor_id, site_name, visitor_name, begin_time, end_time, m_swtitem.SyncUID, pageSize);
                // Only a result that starts with the GetString(205178) prefix counts as success.
                // Anything else is passed to the page unchanged as the error text.
                // if (result.StartsWith(GetString(205178)))
                // {
                    // The first three characters are dropped before parsing, so the success prefix
                    // checked above is taken to be three characters long; changing that prefix
                    // means changing this offset too.
                    // JArray list = HistoryQuery.ToMessageArray(result.Substring(3), chatItem, m_browser);
                    // jb["list"] = list;
                    // is_success = true;
                // }
                // else
                // {
                    // str_error = result;
                // }
            }
            catch (LrException ex)
            {
                str_error = ex.Message;
            }
            catch (Exception ex)
            {
                str_error = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "CefDns _GetChatHistory");
            }
            jb["is_success"] = is_success;
            jb["err_msg"] = str_error;
            string serialize = JsonConvert.SerializeObject(jb, Newtonsoft.Json.Formatting.None);
            // ScriptTalk stands nowhere: _parentForm.ExecuteJavascript(ScriptTalk.CefSend_Function("Front_ErrMsg", serialize, "u3n8NQ5hWykaFQA1E69xNODosxHkCS9Z"), "LrExec");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InviteEvaluation(Object para)
        {
            JObject jb = new JObject();
            bool is_success = false;
            string str_error = string.Empty;
            try
            {
                JObject jObject = ((string)para).ToJObject();
                string m_chatId = (string)jObject["chat_id"];
                ModChatItem chatItem = null;
                ModSwtPoolSyncItem m_swtitem = null;
                LrCommonHelper.VerifyChatAndSite(m_chatId, out chatItem, out m_swtitem);
                // A terminated chat is refused before the server call, so no evaluation request is
                // ever sent for a visitor who has already left.
                if (chatItem.Status == EnumChatState.Terminated)
                {
                    // EllaTecResource stands nowhere: LrException.ThrowException(EllaTecResource.VisitorTerminated);
                    LrException.ThrowException("#EllaTecResource.VisitorTerminated");
                }
                // The server call sets both the success flag and the error text. An empty err_msg
                // with is_success false is therefore possible if the server gives no reason.
                is_success = DaoSwtServer.InviteEvaluation(m_swtitem, m_chatId, out str_error);
            }
            catch (LrException ex)
            {
                str_error = ex.Message;
            }
            catch (Exception ex)
            {
                str_error = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "1zbbs5BTOwxODfNEcw7VLvy4p8VDPGm_wSA");
            }
            jb["is_success"] = is_success;
            jb["err_msg"] = str_error;
            string serialize = JsonConvert.SerializeObject(jb, Newtonsoft.Json.Formatting.None);
            // ScriptTalk stands nowhere: _parentForm.ExecuteJavascript(ScriptTalk.CefSend_Function("Front_ErrMsg", serialize, "u3n8NQ5hWykaFQA1E69xNODosxHkCS9Z"), "LrExec");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetInviterList(Object para)
        {
            JObject jb = new JObject();
            bool is_success = false;
            string str_error = string.Empty;
            try
            {
                JObject jObject = ((string)para).ToJObject();
                string m_chatId = (string)jObject["chat_id"];
                ModChatItem chatItem = null;
                ModSwtPoolSyncItem m_swtitem = null;
                LrCommonHelper.VerifyChatAndSite(m_chatId, out chatItem, out m_swtitem);

                // The inviter list is keyed by the chat's site_id as a string, taken from the chat
                // rather than from the request.
                // ModSwtPoolSyncItem.NewestInviterJSON stands nowhere: jb["list"] = m_swtitem.NewestInviterJSON(chatItem.AppID.ToString());
                is_success = true;
            }
            catch (LrException ex)
            {
                str_error = ex.Message;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "1zbbs5BTOwxODfNEcw7VLvy4p8VDPGm_wSA");
                str_error = LrErrorMsg.Error;
            }
            jb["is_success"] = is_success;
            jb["err_msg"] = str_error;
            string serialize = JsonConvert.SerializeObject(jb, Newtonsoft.Json.Formatting.None);
            // ScriptTalk stands nowhere: _parentForm.ExecuteJavascript(ScriptTalk.CefSend_Function("Front_ErrMsg", serialize, "u3n8NQ5hWykaFQA1E69xNODosxHkCS9Z"), "LrExec");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AsyncUpdateKyjVisitorRemarkNameFunc(Object para)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AsyncTransferKyjChatFunc(Object para)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AsyncGetKyjMeterialFunc(Object para)
        {
        }

        /// <summary>
        /// Unlike the handlers above, this one reports back to the page only when the chat is not
        /// found. Every other failure is only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChatActionNotify(Object para)
        {
            try
            {
                JObject jObject = ((string)para).ToJObject();
                string chatId = (string)jObject["chat_id"];
                string visitorId = (string)jObject["visitor_id"];
                string actionType = (string)jObject["action_type"];

                ModChatItem chatItem = (ModChatItem)AsApplication.ChatList.GetChatItem(chatId);
                ModSwtPoolSyncItem swtPool;
                // A chat item with an empty chat_id is treated the same as a missing one.
                if (chatItem == null || string.IsNullOrEmpty(chatItem.chat_id))
                {
                    JObject jsonData = new JObject();
                    jsonData["is_success"] = false;
                    jsonData["err_msg"] = EllaTec.Codes.Common.LrErrorMsg.NoChat;
                    string serialize = JsonConvert.SerializeObject(jsonData, Newtonsoft.Json.Formatting.None);
                    // ScriptTalk stands nowhere: _parentForm.ExecuteJavascript(ScriptTalk.CefSend_Function("Front_ErrMsg", serialize, "u3n8NQ5hWykaFQA1E69xNODosxHkCS9Z"), "LrExec");
                    return;
                }

                // An action_type that matches no case is ignored without any reply to the page.
                // LrWs_Type/WBChatStateConst stands nowhere: switch (actionType)
                // {
                    // case LrWs_Type.ADD_CID_SITE:
                        // swtPool = AsApplication.SwtTaskList.Get(chatItem.company_id, visitorId);
                        // if (swtPool != null)
                        // {
                            // JArray jArray = new JArray();
                            // List<ModSwtOperatorStatesItem> swtUserList = swtPool.SwtOperatorList.GetList();
                            // if (swtUserList != null)
                            // {
                                // foreach (ModSwtOperatorStatesItem item in swtUserList)
                                // {
                                    // bool isCan = LrCommonHelper.IsWhiteListOperator(item.OperatorName, swtPool);
                                    // if (!isCan) continue;
                                    // Only operators in states 2, 3 or 4 are listed, and only if
                                    // they pass the white-list check.
                                    // if (item.States != 2 && item.States != 3 && item.States != 4)
                                        // continue;
                                    // The match against the chat's operator ignores case, so at
                                    // most the chat's own operator, in any letter case, gets
                                    // through this filter.
                                    // if (item.OperatorName.ToLower() != chatItem.Operator.ToLower())
                                        // continue;
                                    // This comparison is case-sensitive. When the pool's own
                                    // operator matches it is placed first; otherwise it is
                                    // appended.
                                    // if (item.OperatorName == swtPool.SyncUID)
                                    // {
                                        // jArray.Insert(0, item.OperatorName);
                                    // }
                                    // else jArray.Add(item.OperatorName);
                                // }
                            // }
                            // The script is built by string concatenation around chat_id and the
                            // serialized array, so chat_id is inserted into script text as it
                            // stands.
                            // _parentForm.ExecuteJavascript(GetString(640996) + chatItem.chat_id + GetString(12134) + JsonConvert.SerializeObject(jArray, Newtonsoft.Json.Formatting.None) + GetString(11890), "LrExec");
                        // }
                        // break;
                    // case LrWs_Type.UPLOAD_SATISFACTION:
                        // fFp4Y5Q8xnL(chatId, visitorId);
                        // break;
                    // case LrWs_Type.MASK_CHAT:
                        // Only one mask entry is kept per site_id. A second mask on the same site
                        // leaves the first cid in place.
                        // if (!AsApplication.ShieldChatList.ContainsKey(chatItem.AppID.ToString()))
                        // {
                            // AsApplication.ShieldChatList.Add(chatItem.AppID.ToString(), chatItem.Cid.ToString());
                        // }
                        // swtPool = AsApplication.SwtTaskList.Get(chatItem.company_id, visitorId);
                        // if (swtPool != null)
                        // {
                            // The notice is sent only when this pool holds a service-center notice
                            // item. Otherwise masking goes ahead with no notice.
                            // ModServiceCenterNoticeInfoItem tipItem = (ModServiceCenterNoticeInfoItem)swtPool.DataObject[LrWs_Type.SERVICE_CENTER_NOTICE_INFO];
                            // if (tipItem != null)
                            // {
                                // The split on ",|," with RemoveEmptyEntries drops empty keys; a
                                // notice_key with no separator gives a single-element list.
                                // List<string> keyList = tipItem.notice_key.Split(new string[] { ",|," }, StringSplitOptions.RemoveEmptyEntries).ToList();
                                // ModSwtPoolSyncItem pool = swtPool;
                                // string templateId = LrWs_Type.SERVICE_CENTER_NOTICE_INFO;
                                // int service_type = 1;
                                // JObject noticeObject = new JObject();
                                // noticeObject["oid"] = GetString(641068) + swtPool.m_operatorName + GetString(641078);
                                // noticeObject["community"] = GetString(641106);
                                // noticeObject["time"] = chatItem.Cid + GetString(36680) + chatItem.AppID.ToString();
                                // DateTime.Now.ToString() uses the current culture's format, so
                                // the text of this timestamp depends on the machine's settings.
                                // noticeObject["content"] = GetString(253752) + swtPool.SyncUID + GetString(641118) + DateTime.Now.ToString() + GetString(641128);
                                // EllaTec.Codes.Dal.DaoServiceCenter.SendTemplateMsg(pool, templateId, service_type, noticeObject.ToString(Newtonsoft.Json.Formatting.None));
                            // }
                        // }
                        // _parentForm.ExecuteJavascript(GetString(143206) + chatId + GetString(641142), GetString(5848));
                        // break;
                    // case LrWs_Type.MASK_CHAT_RECOVERY:
                        // Unmasking marks the chat again through AddOrUpdate(chatId, true) but
                        // leaves the ShieldChatList entry that masking added.
                        // AsApplication.ChatList.AddOrUpdate(chatId, true);
                        // _parentForm.ExecuteJavascript(GetString(143206) + chatId + GetString(641194), GetString(5848));
                        // break;
                    // case LrWs_Type.INVITER_MSG:
                        // _parentForm.ExecuteJavascript(GetString(16604) + chatId + GetString(11890), GetString(5848));
                        // break;
                    // case WBChatStateConst.WB_LOVE_OPERATION:
                        // break;
                    // case WBChatStateConst.WB_CUS_INFO:
                        // The config key is updated only for WB-type chats; other app types ignore
                        // this action.
                        // if (chatItem.AppType == EnumAppType.WB)
                        // {
                            // ModConfigManager.UpdateKeyValueByKey(GetString(641246), EllaTec.Codes.Common.LrCommonHelper.SitenameByLrKeyGet(chatItem.visitor_info.site_name));
                        // }
                        // break;
                // }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ft_Pz_i4ynHOABb2vSF8LJE2gQZILM70AhAcswl49pB8RRENc7xsXugczVauRhfZuIA");
            }
        }
    }
}
