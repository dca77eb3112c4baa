/*
 * Answers the embedded page's request for a chat's history. It parses the JSON argument, checks
 * the site code and chat ID, verifies the chat and site, and fills an array through an Add call
 * that takes the chat ID and the verified items. After success or any caught failure, it logs and
 * then sends the page a success flag, the chat ID, a message and the array.
 */
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : JSObject
    {
        /// <summary>
        /// 获取消息标签页的聊天历史记录。
        /// </summary>
        /// <param name="para">包含站点代码和聊天ID的JSON字符串。</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AsyncGetChatHistoryMsgTab(object para)
        {
            string returnMsg = "";
            // Declared outside the loop so the reply can echo whatever chat ID was read before a
            // failure.
            string chatId = "";
            bool success = false;

            // The body runs exactly once, because it ends with an unconditional break.
            while (true)
            {
                JObject jobject = new JObject();
                JArray loadChatHistory = new JArray();

                try
                {
                    // A non-string argument fails this cast and is reported as the generic error
                    // by the second catch.
                    var jobj = ((string)para).ToJObject(true);
                    string siteCode = (string)jobj[LrParam.siteCode];
                    chatId = (string)jobj[LrParam.chatId];
                    string chatType = (string)jobj[LrParam.chatType];
                    string customerId = (string)jobj[LrParam.customerId];

                    // A missing site code or chat ID becomes an LrException, so its message
                    // reaches the page unchanged.
                    if (string.IsNullOrEmpty(siteCode) || string.IsNullOrEmpty(chatId))
                    {
                        throw new LrException(LrErrorMsg.ParamerEmpty);
                    }

                    // 验证聊天和站点
                    LrCommonHelper.VerifyChatAndSite(siteCode, out ModChatItem item, out ModSwtPoolSyncItem sync);

                    EnumAppType appType = item.AppType;

                    // 添加聊天历史记录
                    loadChatHistory.Add(chatId, item, sync);

                    success = true;
                }
                catch (LrException ex)
                {
                    returnMsg = ex.Message;
                }
                catch (Exception ex)
                {
                    // Unexpected exceptions are logged, and the page receives only the generic
                    // error text.
                    returnMsg = LrErrorMsg.Error;
                    ErrorLog.AddErrorLog(ex, "AsyncGetChatHistoryMsgTab");
                }

                jobject[LrResult.success] = success;
                jobject[LrParam.chatId] = chatId;
                jobject[LrResult.msg] = returnMsg;
                jobject[LrResult.data] = loadChatHistory;

                CustomLog.WriteLog(CustomLog.LogChannel.抖音, "AsyncGetChatHistoryMsgTab result:" + jobject.ToJsonString());

                CallBackFunction("OnAsyncGetChatHistoryMsgTab", jobject.ToJsonString());

                break;
            }
        }
    }
}
