/*
 * Sends chat messages, customer-info updates and end-of-chat requests for a ModChatItem to the
 * QQKF system server at SystemPara.SWT_QQKF_SYSTEMSERVER. SendMessage builds a wwHttp form post,
 * attaches a file for msgType 2 and 3, and reads the reply's code and data fields. The other two
 * methods post a compact JSON body encoded by LrPoint.EnString through HttpUtil.SendHttpPost.
 * Every method catches exceptions and writes them to ErrorLog instead of throwing. Failed replies
 * are either logged or returned as text.
 */
using Newtonsoft.Json.Linq;
using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public class DaoQQKf
    {
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="chatItem"></param>
        /// <param name="oname"></param>
        /// <param name="msgType"></param>
        /// <param name="content"></param>
        /// <param name="chatId"></param>
        /// <returns></returns>
        public static string SendMessage(ModChatItem chatItem, string oname, int msgType, string content, out string chatId)
        {
            // Holds the failure text to return. It stays empty when the server answers code 0, and
            // also when an exception is caught and logged.
            string tunnel = "";
            // The out parameter is set before the try so that it has a value on every path,
            // including the catch.
            chatId = "";
            try
            {
                var handler = new wwHttp();
                handler.PostMode = 2;
                handler.AddPostKey("appId", chatItem.AppID);
                handler.AddPostKey("businessId", chatItem.BusinessID);
                handler.AddPostKey("sessionId", chatItem.SessionID);
                handler.AddPostKey("oname", oname);
                handler.AddPostKey("visitorId", chatItem.SwtVisitorInfo.VisitorID);
                handler.AddPostKey("senderId", chatItem.GetKind44Value("senderId"));
                handler.AddPostKey("msgType", msgType.ToString());
                handler.AddPostKey("content", content);
                // For msgType 2, content is also sent as a file under the same "content" key. A
                // string with the wav base64 data-URI prefix is first written to a temp file; any
                // other string is used directly as a file path.
                if (msgType == 2)
                {
                    if (content.StartsWith("data:audio/wav;base64,"))
                    {
                        //base64内容先保存为临时文件再上传
                        var wavPath = SwtLRDataPathHelper.GetTempImagePath(chatItem.AppID);
                        // A fresh GUID name keeps concurrent sends for the same AppID from
                        // overwriting each other's temp file.
                        var wavName = StringUtil.GetNewGuid() + ".wav";
                        var wavFile = wavPath + wavName;
                        ImageUtil.SaveBase64Image(wavFile, content);
                        handler.AddPostFile("content", wavFile);
                    }
                    else
                    {
                        handler.AddPostFile("content", content);
                    }
                }
                if (msgType == 3)
                {
                    //语音，wav转换为amr后上传
                    var amrFile = content.Substring(0, content.LastIndexOf(".")) + ".amr";
                    FfmpegUtil.WavToAmr(content, amrFile);
                    handler.AddPostFile("content", amrFile);
                }

                string jsonMsg = handler.GetUrl(SystemPara.SWT_QQKF_SYSTEMSERVER + "/api/wx/sendMessage");
                JObject jOdata = jsonMsg.ToJObject(false);
                // An unparsable reply is reported with the generic failure text.
                if (jOdata == null)
                {
                    tunnel = "发送失败";
                }
                else if (jOdata["code"].ToInt() != 0)
                {
                    // When the code is nonzero, the server's data text becomes the returned
                    // message, with a fallback to the generic text if that is empty.
                    tunnel = jOdata["data"].ToString();
                    if (tunnel.IsEmpty())
                    {
                        tunnel = "发送失败";
                    }
                }
                else
                {
                    // On code 0, data carries the id of the sent chat message.
                    chatId = jOdata["data"].ToObjectString();
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "DaoQQKf.SendMessage");
            }
            return tunnel;
        }

        /// <summary>
        /// 更新客户信息
        /// </summary>
        /// <param name="chatItem"></param>
        /// <param name="jOdata"></param>
        public static void UpdateCustomerInfo(ModChatItem chatItem, JObject jOdata)
        {
            try
            {
                // The caller's JObject is modified in place. JObject.Add throws if appId,
                // businessId or visitorId already exist, so the caller must not set them.
                jOdata.Add("appId", chatItem.AppID);
                jOdata.Add("businessId", chatItem.BusinessID);
                jOdata.Add("visitorId", chatItem.SwtVisitorInfo.VisitorID);
                // The JSON is serialised without indentation before encoding, so the body is a
                // single compact string.
                string data = LrPoint.EnString(jOdata.ToString(Newtonsoft.Json.Formatting.None), "LRPOINT_KEY_PLACEHOLDER", EnumLrPointKey.QQKF);
                string jsonMsg = HttpUtil.SendHttpPost(SystemPara.SWT_QQKF_SYSTEMSERVER + "/api/wx/updateCustomerInfo", data);
                JObject jOnewdata = jsonMsg.ToJObject(false);
                // A failure here is only logged. The caller gets no result back.
                if (jOnewdata == null || jOnewdata["code"].ToInt() != 0)
                {
                    ErrorLog.AddLog("更新客户信息失败：" + jsonMsg);
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "DaoQQKf.UpdateCustomerInfo");
            }
        }

        /// <summary>
        /// 从本方退出
        /// </summary>
        /// <param name="chatItem"></param>
        public static void EndChat(ModChatItem chatItem)
        {
            try
            {
                var jOdata = new JObject();
                jOdata.Add("appId", chatItem.AppID);
                jOdata.Add("businessId", chatItem.BusinessID);
                string data = LrPoint.EnString(jOdata.ToString(Newtonsoft.Json.Formatting.None), "LRPOINT_KEY_PLACEHOLDER", EnumLrPointKey.QQKF);

                // The session is identified by the URL path. The encoded body carries only appId
                // and businessId.
                string jsonMsg = HttpUtil.SendHttpPost(SystemPara.SWT_QQKF_SYSTEMSERVER + "/api/wx/endChat/" + chatItem.SessionID, data);
                var jOnewdata = jsonMsg.ToJObject(false);
                if (jOnewdata == null || jOnewdata["code"].ToInt() != 0)
                {
                    ErrorLog.AddLog("结束会话失败：" + jsonMsg);
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "DaoQQKf.EndChat");
            }
        }
    }
}
