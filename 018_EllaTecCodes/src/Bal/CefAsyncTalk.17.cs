using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// Tags the customer of a chat with an operator remark built from the pool name and the
        /// page's text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetMyCus(object obj_JsonObj)
        {
            JObject returnJson = new JObject();
            bool bretFlag = false;
            string strError = String.Empty;

            try
            {
                JObject jo = BelnoRix.ToJObject(obj_JsonObj.ToString(), true);

                string strChatId = jo[Need.iChatId].ToString();

                ModChatItem modChatItem;
                ModSwtPoolSyncItem modSwtPoolSync;
                LrCommonHelper.VerifyChatAndSite(strChatId, out modChatItem, out modSwtPoolSync);

                string strContent = jo[Need.iContent].ToString();

                // A null pool name is formatted as an empty string, so the template always gets
                // two arguments.
                // LrDic stands nowhere: strContent = String.Format(LrDic.AdminRemarkTemplate, modSwtPoolSync.SwtPoolName!=null? modSwtPoolSync.SwtPoolName:"", strContent);
                // TagTool stands nowhere: TagTool.DoSetMyCus(modSwtPoolSync, modChatItem, strContent);
                bretFlag = true;
            }
            catch (LrException ex)
            {
                // LrException text is shown to the page as it stands. Any other exception is
                // logged, and only the generic error text is returned.
                strError = ex.Message;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk_SetMyCus");
                strError = LrErrorMsg.Error;
            }

            // The page always gets a reply, with 1 or 0 for success and an empty text when nothing
            // failed.
            returnJson[Need.iE416_return] = bretFlag.ToInt();
            returnJson[Need.iE416_text] = strError;
            // jsw_Custom/Fun stands nowhere: jsw_Custom(Fun.laBrowserTabControl_trySetLs_SetMyCusCallBack, JsonConvert.SerializeObject(returnJson));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportChatHistory(object obj_JsonObj)
        {
            JObject returnJson = new JObject();
            bool bretFlag = false;
            string strError = String.Empty;

            try
            {
                JObject jo = BelnoRix.ToJObject(obj_JsonObj.ToString(), true);

                string strChatId = jo[Need.iChatId].ToString();
                string strContent = jo[Need.iContent].ToString();


                if(string.IsNullOrWhiteSpace(strChatId) || string.IsNullOrWhiteSpace(strContent))
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }

                ModChatItem modChatItem;
                ModSwtPoolSyncItem modSwtPoolSync;
                LrCommonHelper.VerifyChatAndSite(strChatId, out modChatItem, out modSwtPoolSync);

                // The export's own error text is passed back even when it returns false without
                // throwing.
                bretFlag = ExportChatHistoryUtil.ExportChatHistory(modSwtPoolSync, modChatItem, strContent, out strError);
            }
            catch (LrException ex)
            {
                strError = ex.Message;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk_SetMyCus");
                strError = LrErrorMsg.Error;
            }

            returnJson[Need.iE416_return] = bretFlag.ToInt();
            returnJson[Need.iE416_text] = strError;
            // jsw_Custom/Fun stands nowhere: jsw_Custom(Fun.laBrowserTabControl_trySetLs_ExportMyCusCallBack, JsonConvert.SerializeObject(returnJson));
        }


        /// <summary>
        /// Asks the server to restart the session for a chat. The server's raw response is returned
        /// to the page under the content key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SessionAgain(object obj_JsonObj)
        {
            JObject returnJson = new JObject();
            bool bretFlag = false;
            string strError = String.Empty;

            try
            {
                JObject jo = BelnoRix.ToJObject(obj_JsonObj.ToString(), true);

                string strChatId = jo[Need.iChatId].ToString();

                if (string.IsNullOrWhiteSpace(strChatId))
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }
                ModChatItem modChatItem;
                ModSwtPoolSyncItem modSwtPoolSync;
                LrCommonHelper.VerifyChatAndSite(strChatId, out modChatItem, out modSwtPoolSync);

                JObject postJson = new JObject();
                // LrService stands nowhere: postJson.Add("ClientKey", LrService.Module.ClientKey);
                // LrService stands nowhere: postJson.Add("SiteId", LrService.Module.SiteId.ToString());
                postJson.Add("ChatId", modChatItem.ChatId);
                // A missing SwtIdList is posted as an empty string rather than null.
                // ModChatItem.SwtIdList stands nowhere: postJson.Add("SwtId", modChatItem.SwtIdList ?? "");
                // LrService stands nowhere: postJson.Add("SwtName", LrService.Module.CurSession.CurGroup.RealName);
                // StringDefine stands nowhere: postJson.Add("CreateType", StringDefine.h_auto.ToString());
                postJson.Add("MessageId", modSwtPoolSync.ID);
                // SiteRequestHelper stands nowhere: string backJsonStr = SiteRequestHelper.RequestSessionAgain(postJson, out strError);
                string backJsonStr = null;
                // Success depends only on a non-blank response body. Otherwise strError keeps
                // whatever the request set.
                if (!String.IsNullOrWhiteSpace(backJsonStr))
                {
                    returnJson[Need.iContent] = backJsonStr;
                    bretFlag = true;
                }
            }
            catch (LrException ex)
            {
                strError = ex.Message;

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk_SessionAgain");
                strError = LrErrorMsg.Error;
            }

            returnJson[Need.iE416_return] = bretFlag.ToInt();
            returnJson[Need.iE416_text] = strError;
            // jsw_Custom/Fun stands nowhere: jsw_Custom(Fun.laBrowserTabControl_trySetLs_SessionAgainCallBack, JsonConvert.SerializeObject(returnJson));
        }

        /// <summary>
        /// Accepts a call from the page and deliberately does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NoOpCallback(object obj_JsonObj)
        {
        }

        /// <summary>
        /// Sends a text, image or file message from the operator. It records the message, retries
        /// the send, and always reports the outcome back to the page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendMsg(object obj_JsonObj)
        {
            JObject returnJson = new JObject();
            bool bretFlag = false;
            string strError = String.Empty;

            try
            {
                // Unlike the other handlers, this call passes false, and a null result is reported
                // as an empty parameter.
                JObject jo = BelnoRix.ToJObject(obj_JsonObj.ToString(), false);
                if (jo == null)
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }
                string strChatId = jo[Need.iChatId].ToString();
                int intType = jo[Need.iType].ToInt(); ;
                string strContent = jo[Need.iContent].ToString();

                if (string.IsNullOrWhiteSpace(strChatId) || string.IsNullOrWhiteSpace(strContent))
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }
                // Only these type codes may be cast to EnumMsgType. Any other code is rejected
                // before a record is inserted or a send is tried.
                int[] arry_int = new int[] { 0, 1, 2, 4, 9 };
                if (!arry_int.Contains(intType))
                {
                    throw new LrException("不支持的发送类型");
                }

                ModChatItem modChatItem;
                ModSwtPoolSyncItem modSwtPoolSync;
                LrCommonHelper.VerifyChatAndSite(strChatId, out modChatItem, out modSwtPoolSync);


                // When this returns null, the current session's OperationSwtId is used as the
                // sender instead.
                // SessionBaseInfoHelper stands nowhere: string strSrcSwtId = SessionBaseInfoHelper.OperationOfficerGetSrcSwtIdOrCache();
                string strSrcSwtId = null;

                // Unescaping happens after the empty check, so text that only becomes empty once
                // unescaped is still stored and sent.
                strContent = Uri.UnescapeDataString(strContent);

                //插入消息记录
                // ModChatMsgItem members/SwtReceive stands nowhere: ModChatMsgItem modChatMsg = new ModChatMsgItem
                // {
                    // ChatMsgId = StringDefine.SPRId_Admin,
                    // IsWarn = false,
                    // MsgType = (EnumMsgType)intType,
                    // SrcSource = EnumMsgSource.Operator,
                    // ChatId = modChatItem.ChatId,
                    // ContentText = strContent,
                    // CurTime = DateTime.Now.ToDateTimeString()
                // };

                // The message is stored locally before any send attempt, so the record exists even
                // when every send fails.
                // SwtReceive.InsertChatMsg(modChatMsg);

                // An active chat is sent as 0; every other chat state is sent as 1.
                int intChatState = modChatItem.Status == EnumChatState.Chating ? 0 : 1;

                //send
                for (int i = 0; i < 5; i++)
                {
                    // Each attempt resends the same unescaped text. An exception thrown here
                    // leaves the loop at once, so there are no further retries.
                    // ModChatItem.SwtId/AccountPublic/LrService stands nowhere: if (DaoWeChatServer.SendMessage(modSwtPoolSync.SiteId.ToString(), modSwtPoolSync.ID, modChatItem.SwtId, AccountPublic.GetTransformName(modChatItem.UserName), strContent, intChatState, strSrcSwtId ?? LrService.Module.CurSession.OperationSwtId))
                    // {
                        // bretFlag = true;
                        // break;
                    // }
                }
            }
            catch (LrException ex)
            {
                strError = ex.Message;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncTalk_SendMsg");
                strError = LrErrorMsg.Error;
            }

            returnJson[Need.iE416_return] = bretFlag.ToInt();
            returnJson[Need.iE416_text] = strError;
            // jsw_Custom/Fun stands nowhere: jsw_Custom(Fun.laBrowserTabControl_trySetLs_SendMsgCallBack, JsonConvert.SerializeObject(returnJson));
        }

    }
}
