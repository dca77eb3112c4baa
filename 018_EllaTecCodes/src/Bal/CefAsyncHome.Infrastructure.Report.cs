using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// The search-SSID reports of the promotion chats (CefAsyncHome.Infrastructure's page functions PreTaskJob,
    /// GetChatSearchSSIDExplainJob and GetChatSearchSSIDExplainJobJustUpdate): they stood in no piece and are written
    /// from their callers; the senders post to the channel's server as the channel notices do (Dal/ChannelNotice,
    /// ruling 4): the Baidu report to SystemPara.SWT_BDTG_SERVER_HOST, the 360 report to SWT_360TG_SERVER_HOST, each
    /// at the path named after the sender.
    /// </summary>
    public partial class CefAsyncHome
    {
        // Key names of the reports (the names stand nowhere else; their values are the names) and texts that stand nowhere
        // (placeholders, as the other hidden texts).
        private const string ResultCodeKey = "ResultCodeKey";
        private const string ResultSuccessValue = "#ResultSuccessValue";
        private const string BaiduSsidSendFailedText = "#BaiduSsidSendFailedText";
        private const string Qh360SsidSendFailedText = "#Qh360SsidSendFailedText";
        private const string ChatServerKey = "ChatServerKey";
        private static string ChatIdKey() { return "ChatIdKey"; }
        private static string ProviderKey() { return "ProviderKey"; }
        private static string SummaryValueKey() { return "SummaryValueKey"; }
        private static string SsidKey() { return "SsidKey"; }

        /// <summary>
        /// True for the chats whose search SSID is reported: the three page functions pass the chat's app type by name, the
        /// first goes on with the Baidu promotion data (BaiduTuiGuangInfo), the other two with the 360 promotion data
        /// (TG360Info), so the two promotion types pass.
        /// </summary>
        private static bool ShouldQuickVerifySytData(string appType)
        {
            return appType == EnumAppType.BDTG.ToString() || appType == EnumAppType.TG360.ToString();
        }

        /// <summary>
        /// The 360 report of a chat with the SSID given (GetChatSearchSSIDExplainJobJustUpdate gives "": no lookup): the same
        /// payload and sender as GetChatSearchSSIDExplain's.
        /// </summary>
        private void ReadySetAudit(ModChatItem modChatItem, ModSwtPoolSyncItem syncItem, string ssid)
        {
            try
            {
                var jsonObject = new JObject();
                jsonObject[ChatIdKey()] = modChatItem.SessionID;
                jsonObject[ProviderKey()] = (int)modChatItem.AppType;
                jsonObject[SummaryValueKey()] = modChatItem.SummaryValue;
                jsonObject[SsidKey()] = ssid;
                jsonObject[(ChatServerKey)] = syncItem.Host;
                if (!SendSearchSSID2JOBMode(jsonObject, syncItem.SyncSecondText, syncItem.ChannelNo))
                {
                    mainForm.ShowBalloonTipDelegate(3000, Qh360SsidSendFailedText);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CefAsyncHome -> ReadySetAudit");
            }
        }

        /// <summary>
        /// Reports a Baidu promotion chat's search SSID (site account, token, app type, chat id, SSID) to the Baidu promotion
        /// server; its JSON answer, or null when none came (one retry).
        /// </summary>
        private static JObject SendBaiduSearchSSID(string account, string token, EnumAppType appType, string chatId, string ssid)
        {
            var body = new JObject { ["account"] = account, ["token"] = token, ["apptype"] = (int)appType, ["chatid"] = chatId, ["ssid"] = ssid };
            string answer = EllaTec.Codes.Dal.ChannelNotice.Send(SystemPara.SWT_BDTG_SERVER_HOST + "/SendBaiduSearchSSID", body.ToString(Formatting.None), "CefAsyncHome/SendBaiduSearchSSID");
            return answer == null ? null : BelnoRix.ToJObject(answer, false);
        }

        /// <summary>
        /// Reports a 360 promotion chat's search SSID to the 360 promotion server with the seat's sync text and channel
        /// number; true when the server answered.
        /// </summary>
        private static bool SendSearchSSID2JOBMode(JObject jsonObject, string syncSecondText, string channelNo)
        {
            string url = SystemPara.SWT_360TG_SERVER_HOST + "/SendSearchSSID2JOBMode?SyncSecondText=" + Uri.EscapeDataString(syncSecondText ?? "")
                + "&ChannelNo=" + Uri.EscapeDataString(channelNo ?? "");
            return EllaTec.Codes.Dal.ChannelNotice.Post(url, jsonObject.ToString(Formatting.None), "CefAsyncHome/SendSearchSSID2JOBMode");
        }
    }
}
