/*
 * Keeps the list of chat channels that have timeout auto-replies turned on, and passes an
 * auto-reply message to the main form's JavaScript for sending. Init must run before
 * SendAutoReply, because the message goes out through the stored frmMain; if it has not run, the
 * call throws and the exception is only logged. RefreshSettings rebuilds chatChannels from a JSON
 * setting, and SendAutoReply sends only when the chat says an operator message may be sent.
 */
using System;
using System.Collections.Generic;
using Dapper;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using System.Data;
using EllaTec.Codes.Http;
using System.Linq;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 客户超时未发言自动回复
    /// </summary>
    public class DaoGuestsWaitTimeoutAutoReplyServer
    {
        private static frmMain mainForm;

        public static void Init(frmMain frmmain)
        {
            //主界面
            mainForm = frmmain;
        }

        /// <summary>
        /// Holds the channel keys whose setting is true; RefreshSettings replaces the whole list,
        /// and if parsing fails the previous list stays in place.
        /// </summary>
        public static List<string> chatChannels = new List<string>();

        public static void RefreshSettings()
        {
            try
            {
                string setting = AsApplication.SystemSettingInfo.SystemParaSetting_GuestsWaitTimeoutAutoReply;
                // The setting is a JSON object mapping channel name to bool, e.g.
                // {"A":true,"B":false} gives chatChannels ["A"]; a null setting or the JSON null
                // throws and is caught.
                Dictionary<string, bool> gcw = JsonConvert.DeserializeObject<Dictionary<string, bool>>(setting);

                chatChannels = gcw.Where(x => x.Value).Select(x => x.Key).ToList();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $@"保存客服自动回复异常发生");
            }
        }

        public static void SendAutoReply(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, string msg, string channelName)
        {
            try
            {
                // Only Item1 of the returned tuple decides here; when it is false the method
                // returns without sending anything.
                switch (chatItem.IsChatCanSendOperatorMessage().Item1)
                {
                    case true:
                        JObject jObject = new JObject();
                        jObject.Add("Type", (JToken)"SendMessage");
                        jObject.Add("Content", (JToken)msg);
                        jObject.Add("SessionId", (JToken)msg);

                        var jsonChat = new JObject();
                        jsonChat.Add("SessionID", (JToken)chatItem.SessionID);
                        jsonChat.Add("idsServers", (JToken)swtItem.ID);
                        // The AppType enum is cast to int so the JSON carries its number rather
                        // than its name.
                        jsonChat.Add("R_AppType", (JToken)(int)chatItem.AppType);
                        jsonChat.Add("R_IsRobot", (JToken)0);

                        jsonChat.Add("R_Contents", new JArray { jObject });

                        // The JSON is placed unquoted in the script text, so the call to
                        // syncSendServerChatMessageResult gets it as an object literal.
                        mainForm.ExecuteJavascript($"syncSendServerChatMessageResult({jsonChat.ToString(Formatting.None)})", "SendAutoReply");
                        break;
                    case false:
                        return;
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $@"客服超时未发言自动回复发生异常");
            }
        }
    }
}
