using System;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// The chat-taking rules of the settings that ModChatItem.IsShowChat asks (they read the seat and the chat list).
    /// </summary>
    public partial class ModSystemSettingInfo
    {
        /// <summary>
        /// Whether the chat may be served although it was taken on another server; this client holds no server
        /// address of a chat, so only the setting decides.
        /// </summary>
        public bool IsAllowWhenRemoteTalking(ModSwtPoolSyncItem swtItem, ModChatItem chat)
        {
            return !IsForbidRemoteTalking;
        }

        /// <summary>
        /// Whether the seat may serve the chat when it is at its chat limit (WTMax of its login) and the setting
        /// forbids going over it.
        /// </summary>
        public bool IsAllowWhenCapWarning(ModSwtPoolSyncItem swtItem, ModChatItem chat)
        {
            if (!IsForbidCapWarning || swtItem == null || swtItem.SwtLoginResult == null || swtItem.SwtLoginResult.WTMax <= 0)
            {
                return true;
            }
            int serving = EllaTec.Codes.Pool.AsApplication.ChatList.GetCountByWhere((Func<ModChatItem, bool>)(x =>
                x != chat && x.AppID == swtItem.SiteId && x.Operator == swtItem.UserID && x.Status == EllaTec.Codes.Model.Enum.EnumChatState.Chating));
            return serving < swtItem.SwtLoginResult.WTMax;
        }

        /// <summary>
        /// Whether the seat may serve one more mobile visitor under MaxMobileChatCount.
        /// </summary>
        public bool IsAllowWhenMobileLimit(ModSwtPoolSyncItem swtItem, ModChatItem chat)
        {
            if (MaxMobileChatCount <= 0 || swtItem == null || chat == null || chat.SwtVisitorInfo == null || !chat.SwtVisitorInfo.IsMobile())
            {
                return true;
            }
            int serving = EllaTec.Codes.Pool.AsApplication.ChatList.GetCountByWhere((Func<ModChatItem, bool>)(x =>
                x != chat && x.AppID == swtItem.SiteId && x.Operator == swtItem.UserID && x.Status == EllaTec.Codes.Model.Enum.EnumChatState.Chating
                && x.SwtVisitorInfo != null && x.SwtVisitorInfo.IsMobile()));
            return serving < MaxMobileChatCount;
        }

        /// <summary>
        /// Per-chat input settings of the ChatInputSetting node: LrPoint-encoded JSON array of {id: chatId, data: {key: value}}
        /// (CefAsyncTalk.6 SaveChatInputSetting); empty when nothing is saved.
        /// </summary>
        public string ChatInputSetting_ChatSettings { get; set; } = "";

        /// <summary>
        /// When each site's history was last synced: JSON array of {SiteId, LastHistorySyncTime}, saved in the Others node
        /// (DaoSwtDownHistory.HistorySyncTime).
        /// </summary>
        public string HistorySyncInfo { get; set; } = "";
    }
}
