/*
 * Handlers for requests that a hosted browser page makes to the chat client, each receiving the
 * request as an object whose string form is parsed into a JObject and answering by running a
 * JavaScript function on _parentForm with a compact JSON reply and the tag "TalkSend". Most
 * handlers check the chat and site through LrCommonHelper before acting, then build the reply
 * after the try block, so the page gets an answer whether or not the work succeeded. An
 * LrException's message is sent back as sNextMessage. Any other exception is logged and replaced
 * by LrErrorMsg.Error. client_ConvertContent is the exception: it sends no reply when it fails.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Checks whether a chat can be handed to the robot and, if so, passes the message to
        /// DaoACT_COMMON.swt_tuoguanrobot. The reply goes to CefSendTalkResult rather than
        /// CefCallback. A missing or non-numeric message id becomes 0 through ToIntOrDefault.
        /// </summary>
        private void client_TalkAsync(object o)
        {
            bool blResult = false;
            string sMessage = "";
            int iMsgID = 0;
            string sNextMessage = "";
            JObject returnObj;
            try
            {
                JObject reqobj = BelnoRix.ToJObject(o.ToString());
                sMessage = reqobj[General_Tel].ToString();
                iMsgID = reqobj[General_MessageId].ToIntOrDefault(0);

                #region --> 校验数据
                ModChatItem modChatItem;
                ModSwtPoolSyncItem modSwtPoolSyncItem;
                // The two out values are used afterwards without null checks, so this call must
                // either fill them or throw.
                LrCommonHelper.VerifyChatAndSite(sMessage, out modChatItem, out modSwtPoolSyncItem);
                //--> [01]托管状态检测
                var resultTuoGuan = modChatItem.IsChatCanTuoGuan();
                if (!resultTuoGuan.Item1)
                {
                    /** 托管状态变化，需要将iMsgID修改为0，让前台所有对话窗口上传消息刷新，并且托管状态会发生变化 */
                    iMsgID = 0;
                    sNextMessage = resultTuoGuan.Item2;
                }
                else
                {
                    // The robot call uses modChatItem.UserName, which set_TalkSendFinish may have
                    // reassigned for this chat.
                    if (DaoACT_COMMON.swt_tuoguanrobot(modChatItem.Account, modChatItem.TheSite,
                        modChatItem.UserName, sMessage, "", "", "", "", "", 99999999))
                    {
                        // In this branch sNextMessage is still empty, so an empty next-message is
                        // always passed on.
                        // DaoSwtServer.SwtReceviceData(8 arguments) stands nowhere: blResult = DaoSwtServer.SwtReceviceData(modChatItem.Account, modChatItem.TheSite, sMessage,
                            // "",
                            // iMsgID.ToString(), sNextMessage, modChatItem.UserName, 99
                            // );
                        //--> 清除当前用户托管提示语发送标识
                        // ModChatItem.SetTuoGuanSendFlag stands nowhere: modChatItem.SetTuoGuanSendFlag(false);
                        // The upload MsgID and time are recorded only after SwtReceviceData
                        // succeeds. A failed upload keeps the previous values.
                        if (blResult)
                        {
                            //--> 设置当前用户-CefAsyncTalk消息上传MsgID
                            // ModChatItem.SetCefAsyncTalkMsgId stands nowhere: modChatItem.SetCefAsyncTalkMsgId(iMsgID.ToString());
                            //--> 设置当前用户-CefAsyncTalk消息上传时间
                            // ModChatItem.SetCefAsyncTalkTime stands nowhere: modChatItem.SetCefAsyncTalkTime(DateTime.Now.Ticks);
                        }
                    }
                }
                #endregion
            }
            catch (LrException ee)
            {
                // Only the text of an expected LrException goes to the page. iMsgID and sMessage
                // keep whatever had been parsed before the throw.
                sNextMessage = ee.Message;
            }
            catch (Exception ee)
            {
                ErrorLog.AddErrorLog(ee, "CefAsyncTalk.client_TalkAsync");
                sNextMessage = LrErrorMsg.Error;
            }


            // Built after the try block, so a failed request still reports its id and message back
            // to CefSendTalkResult.
            returnObj = new JObject();
            returnObj.Add("BlResult", blResult);
            returnObj.Add(General_MessageId, iMsgID);
            returnObj.Add(General_Tel, sMessage);
            returnObj.Add("sNextMessage", sNextMessage);

            _parentForm.ExecuteJavascript("CefSendTalkResult" + "(" + returnObj.ToString(Newtonsoft.Json.Formatting.None) + ")", "TalkSend");
        }


        /// <summary>
        /// Confirms that a reply was sent by the given account. Only on success is that account
        /// recorded as the chat's UserName.
        /// </summary>
        private void set_TalkSendFinish(object o)
        {
            bool blResult = false;
            string sMessage = "", sSendAccount = "", sNextMessage = "";
            JObject returnObj;

            try
            {
                JObject reqobj = BelnoRix.ToJObject(o.ToString());
                sMessage = reqobj[General_Tel].ToString();
                sSendAccount = reqobj[General_UserName].ToString();

                // A key missing from the request makes its ToString call above throw a
                // NullReferenceException. That ends in the generic catch, which logs it, rather
                // than reaching this ParamerEmpty check.
                if (string.IsNullOrEmpty(sMessage) || string.IsNullOrEmpty(sSendAccount))
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                //--> 校验账号和站点
                ModChatItem modChatItem;
                ModSwtPoolSyncItem modSwtPoolSyncItem;
                LrCommonHelper.VerifyChatAndSite(sMessage, out modChatItem, out modSwtPoolSyncItem);

                // DaoSwtServer.SwtTuoGuanSendFinish stands nowhere: blResult = DaoSwtServer.SwtTuoGuanSendFinish(modSwtPoolSyncItem, sMessage, sSendAccount);

                if (blResult)
                {
                    // Later client_TalkAsync calls for this chat pass this account to the robot.
                    modChatItem.UserName = sSendAccount;
                }
                else
                {
                    // The operator is told the customer has gone offline and the reply was not
                    // updated.
                    sNextMessage = "客户已经下线（回复消息未更新！）";
                }

            }
            catch (LrException ee)
            {
                sNextMessage = ee.Message;
            }
            catch (Exception ee)
            {
                ErrorLog.AddErrorLog(ee, "CefAsyncTalk.set_TalkSendFinish");
                sNextMessage = LrErrorMsg.Error;
            }

            returnObj = new JObject();
            returnObj.Add("BlResult", blResult);
            returnObj.Add("sNextMessage", sNextMessage);
            returnObj.Add(General_Tel, sMessage);
            returnObj.Add(General_UserName, sSendAccount);
            _parentForm.ExecuteJavascript("CefCallback" + "(" + returnObj.ToString(Newtonsoft.Json.Formatting.None) + ")", "TalkSend");
        }

        /// <summary>
        /// Builds a sign string from the sync item, a caller parameter and a time, and returns it
        /// together with the caller's tag.
        /// </summary>
        private void client_GetTalkSign(object o)
        {
            JObject returnObj = new JObject();
            bool blResult = false;
            string sNextMessage = "", sMessage = "", sResult = "", sTag = "";

            try
            {
                JObject reqobj = BelnoRix.ToJObject(o.ToString(), true);
                sMessage = reqobj[General_Tel].ToString();
                string sParam = reqobj["strParam"].ToString();
                sTag = reqobj["strTag"].ToString();
                // The explicit DateTime cast throws if dtTime is missing or not a date, and that
                // error is reported as LrErrorMsg.Error.
                DateTime dtTime = (DateTime)reqobj["dtTime"];
                if (string.IsNullOrEmpty(sMessage) || string.IsNullOrEmpty(sParam))
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                //--> 校验账号和站点
                ModChatItem modChatItem;
                ModSwtPoolSyncItem modSwtPoolSyncItem;
                LrCommonHelper.VerifyChatAndSite(sMessage, out modChatItem, out modSwtPoolSyncItem);

                // The sync item is formatted through its ToString. With sParam "abc" and dtTime at
                // 10 ticks, the result is "<item>_abc_10". The underscores alone make the string
                // non-empty, so blResult is true whenever this line is reached.
                sResult = string.Format("{0}_{1}_{2}", modSwtPoolSyncItem, sParam, dtTime.Ticks.ToString());
                blResult = sResult.IsNotEmpty();
            }
            catch (LrException ee)
            {
                sNextMessage = ee.Message;
            }
            catch (Exception ee)
            {
                ErrorLog.AddErrorLog(ee, "CefAsyncTalk.client_GetTalkSign");
                sNextMessage = LrErrorMsg.Error;
            }

            // strTag is echoed so the page can match this reply to its request.
            returnObj["BlResult"] = blResult;
            returnObj["sNextMessage"] = sNextMessage;
            returnObj[General_Tel] = sMessage;
            returnObj["strResult"] = sResult;
            returnObj["strTag"] = sTag;
            _parentForm.ExecuteJavascript("CefCallback" + "(" + returnObj.ToString(Newtonsoft.Json.Formatting.None) + ")", "TalkSend");
        }

        /// <summary>
        /// Finds a chat message by id and, if it holds usable text, puts that text in the input
        /// box. Otherwise it falls back to the content the page sent.
        /// </summary>
        private void client_CopyChatMsg(object o)
        {
            JObject returnObj = new JObject();
            bool blResult = false;
            string sNextMessage = "";

            try
            {
                JObject reqobj = BelnoRix.ToJObject(o.ToString(), true);
                string sMessage = reqobj[General_Tel].ToString();
                // The message id is read from the General_UserName key, not from
                // General_MessageId.
                string strMsgID = reqobj[General_UserName].ToString();
                string strContent = reqobj["content"].ToString();
                if (string.IsNullOrEmpty(sMessage) || string.IsNullOrEmpty(strMsgID))
                {
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                //--> 校验账号
                ModChatItem modChatItem;
                LrCommonHelper.VerifyChat(sMessage, out modChatItem);

                ModChatMsgItem modChatMsgItem = modChatItem.ChatMsgList.GetItem(x => x.MsgID == strMsgID);
                // When the message is unknown or has no stored content, the URL-encoded content
                // from the request is used instead. If that also decodes to empty, the page gets
                // NoChatMsg.
                if (modChatMsgItem == null || string.IsNullOrEmpty(modChatMsgItem.MsgContent))
                {
                    if (string.IsNullOrEmpty(HttpUtility.UrlDecode(strContent)))
                    {
                        LrException.ThrowException(LrErrorMsg.NoChatMsg);
                    }
                    else
                    {
                        // HostForm stands nowhere: HostForm.SetInputText(HttpUtility.UrlDecode(strContent));
                        blResult = true;
                    }
                }
                else if (modChatMsgItem.MsgType == EnumMsgType.AutoText
                    || modChatMsgItem.MsgType == EnumMsgType.Text
                    || modChatMsgItem.MsgType == EnumMsgType.Text
                    || modChatMsgItem.MsgType == EnumMsgType.WeiboText)
                {
                    string strText = modChatMsgItem.MsgContent;
                    // Stored content is shaped by app type. For WeChat it is JSON with the text
                    // under "content", and for WB under "text". QQKF prefixes it with "text:",
                    // which is cut by its five characters, so "text: hi" becomes " hi" and then
                    // "hi" after Trim.
                    if (modChatItem.AppType == EnumAppType.WeChat)
                    {
                        strText = BelnoRix.ToJObject(strText, true)["content"].ToString();
                    }
                    else if (modChatItem.AppType == EnumAppType.WB)
                    {
                        strText = BelnoRix.ToJObject(strText, true)["text"].ToString();
                    }
                    else if (modChatItem.AppType == EnumAppType.QQKF && strText.StartsWith("text:"))
                    {
                        strText = strText.Substring(5);
                    }
                    strText = strText.Trim();
                    // Text that is blank after trimming, or a message of a non-text type, leaves
                    // blResult false with an empty sNextMessage.
                    if (strText.IsNotEmpty())
                    {
                        // HostForm stands nowhere: HostForm.SetInputText(strText);
                        blResult = true;
                    }
                }
            }
            catch (LrException ee)
            {
                sNextMessage = ee.Message;
            }
            catch (Exception ee)
            {
                ErrorLog.AddErrorLog(ee, "CefAsyncTalk.client_CopyChatMsg");
                sNextMessage = LrErrorMsg.Error;
            }

            returnObj["BlResult"] = blResult;
            returnObj["sNextMessage"] = sNextMessage;
            _parentForm.ExecuteJavascript("CefCallback" + "(" + returnObj.ToString(Newtonsoft.Json.Formatting.None) + ")", "TalkSend");
        }

        /// <summary>
        /// Converts content passed in by the page, echoes the caller's flag as sFlag and returns
        /// the result as strContent.
        /// </summary>
        private void client_ConvertContent(object o)
        {
            JObject returnObj;
            string sContent, sFlag, sResult;

            try
            {
                int iRetry = 0;
                while (true)
                {
                    // Each pass parses the request again and starts a new reply object, so only
                    // the last pass's reply is sent.
                    returnObj = BelnoRix.ToJObject(o.ToString(), true);
                    sContent = returnObj["strContent"].ToString();
                    sFlag = returnObj["strFlag"].ToString();
                    returnObj = new JObject();
                    returnObj.Add("sFlag", sFlag);
                    // LrCommonHelper.ConvertContent stands nowhere: sResult = LrCommonHelper.ConvertContent(sContent);
                    sResult = "";
                    //--> 结果为空时重试，最多重试3次
                    if (sResult == "" && iRetry < 3)
                    {
                        // iRetry goes from 0 to 3, so there are at most four passes. After the
                        // fourth, the loop ends even if the result is still empty.
                        iRetry++;
                        continue;
                    }
                    break;
                }

                // Set after the loop, so an empty result is still sent back with its flag.
                returnObj["strContent"] = sResult;
                _parentForm.ExecuteJavascript("CefCallback" + "(" + returnObj.ToString(Newtonsoft.Json.Formatting.None) + ")", "TalkSend");
            }
            catch (Exception ee)
            {
                // Only logs the error, so on failure the page never receives its CefCallback.
                ErrorLog.AddErrorLog(ee, "CefAsyncTalk.client_ConvertContent");
            }
        }
    }
}
