/*
 * Sends a Markdown message to a group chat robot by posting JSON to a webhook endpoint with the
 * key appended. Callers pass the text and one of the key constants or any other key. The method
 * returns true only when the reply's errcode is 0, and it logs failures instead of throwing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using EllaTec.Codes.Http;

namespace EllaTec.Codes.Common
{
    public class QYWXRobot
    {
        /// <summary>
        /// 企业微信群，ChanPinCeShi-优化消息共享 机器人-WebHook
        /// </summary>
        public const string ChanPinCeShiYouHuaXiaoXiGongXiang = "YOUR_WEBHOOK_KEY_1";

        /// <summary> evrora</summary>
        public const string evrora = "YOUR_WEBHOOK_KEY_2";

        /// <summary> 微匠对象引用到对象实例</summary>
        public const string TorviMexDuiXiangYinYongDaoDuiXiangShiLi = "YOUR_WEBHOOK_KEY_3";

        /// <summary>
        /// The key is concatenated unescaped, so it must already be URL-safe.
        /// </summary>
        private static readonly string PostHttpsAndUrl = "https://qyapi.weixin.qq.com/cgi-bin/webhook/send?key=";

        /// <summary>发送 Markdown 类型消息</summary>
        /// <param name="key">机器人 WebHook key</param>
        public static bool SendRobotMsgMarkdown(string markdown, string key)
        {
            bool result = false;

            try
            {
                JObject json = new JObject();
                json["msgtype"] = "markdown";
                JObject markdown_json = new JObject();
                // The content is padded with one newline on each side.
                markdown_json["content"] = "" + Environment.NewLine + markdown + Environment.NewLine + "";
                json["markdown"] = markdown_json;

                JObject retJson = null;
                var retStr = HttpUtil.SendHttpPost(PostHttpsAndUrl + key, json.ToString(Formatting.None));
                retJson = retStr.ToJObject(true);

                // errcode is compared as text, so only a reply whose errcode reads "0" counts as
                // success.
                bool success = retJson["errcode"].ToObjectString() == "0";
                if (success)
                {
                    result = true;
                }
                else
                {
                    ErrorLog.AddLog("" + json.ToString() + Environment.NewLine + "QW WebHook:" + retStr);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from building, sending or parsing all end here, so the method returns
                // false instead of throwing.
                ErrorLog.AddErrorLog(ex, "SendRobotMsgMarkdown");
            }
            return result;
        }

    }
}
